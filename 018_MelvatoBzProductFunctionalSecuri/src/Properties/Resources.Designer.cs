namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Properties
{
    /// <summary>
    /// Strings of LansaTraMenu (Properties/Resources.resx).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Melvato.BzProduct.Functional.SecurityCheck.Offline.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>LansaTra Menu</summary>
        internal static string AppTitle
        {
            get { return ResourceManager.GetString("AppTitle", resourceCulture); }
        }

        /// <summary>LansaTra Menu - Error</summary>
        internal static string ErrTitle
        {
            get { return ResourceManager.GetString("ErrTitle", resourceCulture); }
        }

        /// <summary>The folder of this program cannot be written to. Copy the tool to a writable folder (for example a USB memory or the desktop) and start it again.</summary>
        internal static string ErrFolderWritePermission
        {
            get { return ResourceManager.GetString("ErrFolderWritePermission", resourceCulture); }
        }

        /// <summary>LansaTra.exe was not found in this folder or its subfolders.</summary>
        internal static string ErrExeFileNotFound
        {
            get { return ResourceManager.GetString("ErrExeFileNotFound", resourceCulture); }
        }

        /// <summary>LansaTra.exe could not be started.</summary>
        internal static string ErrCannotStart
        {
            get { return ResourceManager.GetString("ErrCannotStart", resourceCulture); }
        }
    }
}
