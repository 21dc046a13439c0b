using System;
using System.IO;
using System.Reflection;

namespace Melvato.Util
{
    /// <summary>
    /// 7-Zip archives, made and opened with the 7-Zip command line program: 7z.exe (or 7za.exe) beside
    /// the program, else 7z/7za on the PATH.
    /// </summary>
    public static class CompressUtil
    {
        private static readonly string[] SEVEN_ZIP_NAMES = { "7z.exe", "7za.exe", "7z", "7za" };

        /// <summary>
        /// Adds the file (or folder) to the 7z archive (created when missing). False on failure.
        /// </summary>
        public static bool Compress7Zip(string sourcePath, string archivePath)
        {
            return Run(string.Format("a -t7z -y \"{0}\" \"{1}\"", archivePath, sourcePath));
        }

        /// <summary>
        /// Extracts the 7z archive into the folder. False on failure.
        /// </summary>
        public static bool Uncompress7Zip(string archivePath, string outputDirectory)
        {
            return Run(string.Format("x -y \"-o{0}\" \"{1}\"", outputDirectory, archivePath));
        }

        private static bool Run(string args)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            string program = FindSevenZip();
            if (program == null)
            {
                NcUtilLogger.Error(mb, "CompressUtil: 7-Zip program not found.");
                return false;
            }
            int code = ProcessUtil.RunConsoleProgram(program, args, true);
            if (code != 0)
            {
                NcUtilLogger.Error(mb, "CompressUtil: {0} {1} ended with {2}.", program, args, code);
                return false;
            }
            return true;
        }

        private static string FindSevenZip()
        {
            string dir = ProcessUtil.GetProgramStoredPathName();
            foreach (string name in SEVEN_ZIP_NAMES)
            {
                string path = Path.Combine(dir, name);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            string pathVar = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            foreach (string folder in pathVar.Split(Path.PathSeparator))
            {
                if (folder.Length == 0)
                {
                    continue;
                }
                foreach (string name in SEVEN_ZIP_NAMES)
                {
                    string path = Path.Combine(folder, name);
                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }
            return null;
        }
    }
}
