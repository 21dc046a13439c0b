using System;

namespace Melvato.Util.IO
{
    /// <summary>
    /// One entry found by DirectoryEnumerator.
    /// </summary>
    public class Win32FileSystemInfo
    {
        internal Win32FileSystemInfo(string path, DateTime lastWriteTime)
        {
            this.Path = path;
            this.Name = System.IO.Path.GetFileName(path);
            this.LastWriteTime = lastWriteTime;
        }

        /// <summary>File name without folder.</summary>
        public string Name { get; private set; }

        /// <summary>Full path.</summary>
        public string Path { get; private set; }

        /// <summary>Local time of the last write.</summary>
        public DateTime LastWriteTime { get; private set; }
    }
}
