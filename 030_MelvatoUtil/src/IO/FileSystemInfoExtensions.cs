using System;
using System.Collections.Generic;
using System.IO;
using Melvato.Util.Filter;

namespace Melvato.Util.IO
{
    /// <summary>
    /// File and folder helpers on FileSystemInfo.
    /// </summary>
    public static class FileSystemInfoExtensions
    {
        /// <summary>The files of the folder that meet the condition (a null condition takes all).</summary>
        public static FileInfo[] GetFiles(this DirectoryInfo directory, IFilter<FileSystemInfo> filter)
        {
            return GetFiles(directory, filter, SearchOption.TopDirectoryOnly);
        }

        /// <summary>The files of the folder (and its subfolders) that meet the condition.</summary>
        public static FileInfo[] GetFiles(this DirectoryInfo directory, IFilter<FileSystemInfo> filter, SearchOption option)
        {
            List<FileInfo> result = new List<FileInfo>();
            foreach (FileInfo file in directory.GetFiles("*", option))
            {
                if (filter == null || filter.Match(file))
                {
                    result.Add(file);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The full path with the case of each name as stored on disk. A missing file throws
        /// FileNotFoundException, a missing folder DirectoryNotFoundException.
        /// </summary>
        public static string GetRealPathName(this FileSystemInfo info)
        {
            if (!info.Exists)
            {
                if (info is FileInfo)
                {
                    throw new FileNotFoundException(info.FullName);
                }
                throw new DirectoryNotFoundException(info.FullName);
            }
            DirectoryInfo parent = (info is FileInfo) ? ((FileInfo)info).Directory : ((DirectoryInfo)info).Parent;
            if (parent == null)
            {
                // A root: drive letters are shown in upper case.
                return info.FullName.ToUpperInvariant();
            }
            string parentPath = GetRealPathName(parent);
            foreach (FileSystemInfo entry in parent.GetFileSystemInfos())
            {
                if (string.Equals(entry.Name, info.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return Path.Combine(parentPath, entry.Name);
                }
            }
            return Path.Combine(parentPath, info.Name);
        }
    }
}
