using System.Collections.Generic;
using System.IO;

namespace Melvato.Util.IO
{
    /// <summary>
    /// Enumerates the entries of a folder one by one, without reading the whole list first.
    /// </summary>
    public static class DirectoryEnumerator
    {
        /// <summary>
        /// The files of the folder (not of its subfolders) whose name matches the wildcard pattern; nothing
        /// when the folder does not exist.
        /// </summary>
        public static IEnumerable<Win32FileSystemInfo> EnumerateFiles(string path, string searchPattern)
        {
            if (!Directory.Exists(path))
            {
                yield break;
            }
            foreach (string file in Directory.EnumerateFiles(path, searchPattern ?? "*", SearchOption.TopDirectoryOnly))
            {
                yield return new Win32FileSystemInfo(Path.GetFullPath(file), File.GetLastWriteTime(file));
            }
        }
    }
}
