using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Melvato.Util
{
    /// <summary>
    /// Locale settings of the system.
    /// </summary>
    public static class LocaleInformation
    {
        [DllImport("kernel32.dll")]
        private static extern int GetSystemDefaultLCID();

        /// <summary>
        /// The system locale (GetSystemDefaultLCID); where there is no kernel32, the installed UI culture.
        /// </summary>
        public static CultureInfo SystemLocale()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                try
                {
                    return new CultureInfo(GetSystemDefaultLCID());
                }
                catch (Exception)
                {
                }
            }
            return CultureInfo.InstalledUICulture;
        }
    }
}
