/*
 * Starts LansaTra.exe from somewhere under the current directory, but first sets the UI culture
 * and checks that the current directory can be written to. Main calls ChangeUICulture first so
 * that every later message box loads its resource strings in that culture. It then runs
 * FolderWritePermission, GetTargetFile and RunProgram in that order, and any failure shows a
 * message and ends. The launcher returns as soon as the process has started and does not wait for
 * it.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Properties;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    /// <summary>
    /// LansaTraMenu
    /// </summary>
    static class LansaTraMenu
    {
        /// <summary>
        /// GetTargetFile looks for this name in the "Program Files" subfolder first, then anywhere
        /// below the current directory.
        /// </summary>
        private const string TARGET_NAME = "LansaTra.exe";
        /// <summary>
        /// Base name of the probe file that FolderWritePermission creates and then deletes.
        /// </summary>
        public const string WRITEFILE = "WRITEFILE";

        [STAThread]
        static void Main()
        {
            // This must run before any MessageBox so the resource lookups use the chosen UI
            // culture.
            ChangeUICulture();

            if (!FolderWritePermission(Environment.CurrentDirectory.ToString()))
            {
                MessageBox.Show(Properties.Resources.ErrFolderWritePermission, Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The catch also covers exceptions from GetTargetFile's recursive search, such as a
            // subfolder that cannot be read, and reports them as a start failure.
            try
            {
                string targetfile = GetTargetFile();
                if (targetfile == null)
                {
                    MessageBox.Show(Properties.Resources.ErrExeFileNotFound, Properties.Resources.ErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                if (!RunProgram(targetfile))
                {
                    MessageBox.Show(Properties.Resources.ErrCannotStart, Properties.Resources.ErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.ErrCannotStart, Properties.Resources.ErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static bool RunProgram(string prgfile)
        {
            try
            {
                FileInfo finfo = new FileInfo(prgfile);
                ProcessStartInfo pInfo = new ProcessStartInfo(prgfile);
                pInfo.ErrorDialog = false;
                // The file is started directly as an executable rather than through the shell.
                pInfo.UseShellExecute = false;
                pInfo.LoadUserProfile = false;
                // The child process runs in the executable's own folder, so its relative paths
                // resolve there and not in the launcher's directory.
                pInfo.WorkingDirectory = finfo.Directory.FullName;
                Process proc = Process.Start(pInfo);
                // A null process counts as a failed start.
                return proc != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieve target executable file path
        /// </summary>
        /// <returns></returns>
        private static string GetTargetFile()
        {
            // For example, a current directory C:\App gives C:\App\Program Files\LansaTra.exe.
            string targetfile = Path.Combine(Environment.CurrentDirectory, "Program Files", TARGET_NAME);
            if (File.Exists(targetfile))
            {
                return targetfile;
            }

            string[] result = Directory.GetFiles(Environment.CurrentDirectory, TARGET_NAME, SearchOption.AllDirectories);

            // When nothing matches, GetFiles returns an empty array, and the first match is used
            // otherwise.
            if (result == null || result.Length == 0)
            {
                return null;
            }
            else
            {
                return result[0];
            }
        }

        /// <summary>
        /// Use to check the access permisson of specific folder
        /// </summary>
        /// <param name="path">folder path</param>
        /// <returns>True if the folder is writable, otherwise False</returns>
        public static bool FolderWritePermission(string path)
        {
            DirectoryInfo info = new DirectoryInfo(path);
            // A folder that does not exist counts as not writable.
            if (!info.Exists) return false;

            string fileName = WRITEFILE;
            int index = 0;

            // check the same filename?
            while (File.Exists(Path.Combine(path, fileName)))
            {
                // The counter is appended to the already grown name, so the names tried are
                // WRITEFILE, WRITEFILE0, WRITEFILE01, WRITEFILE012 and so on.
                fileName += index;
                index++;
            }

            // obtain a filename
            string fullPath = Path.Combine(path, fileName);

            // A failure to either create or delete the probe file makes the folder count as not
            // writable.
            try
            {
                // create a temp file
                using (FileStream creater = File.Create(fullPath)) { if (creater != null) creater.Close(); }

                // delete temp file
                File.Delete(fullPath);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private static void ChangeUICulture()
        {
            string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            // zh-CN gets the Simplified Chinese resources, and every other zh culture, such as
            // zh-HK, gets zh-TW.
            if (language == "zh")
            {
                CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo("zh-CN");
                if (CultureInfo.CurrentCulture.LCID == culture.LCID)
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                }
                else
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("zh-TW");
                }
            }
            else if (language == "ja")
            {
                // Do nothing, using default resource file.
            }
            else if (language == "en")
            {
                // Do nothing, using default resource file.
            }
            else
            {
                // Languages other than zh, ja and en fall back to en-US, while ja and en keep the
                // current UI culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            }
        }
    }
}
