using System;
using System.IO;

namespace Melvato.Util.Filter
{
    /// <summary>
    /// Files and folders whose time (creation, last access or last write) lies between two times,
    /// both included. A null bound leaves that side open: (LastWriteTime, null, limit) keeps the
    /// files not written since limit.
    /// </summary>
    public class FileTimeFilter : FileFilter
    {
        private readonly FileTimeComparison comparison;
        private readonly DateTime? from;
        private readonly DateTime? to;

        public FileTimeFilter(FileTimeComparison comparison, DateTime? from, DateTime? to)
        {
            this.comparison = comparison;
            this.from = from;
            this.to = to;
        }

        public override bool Match(FileSystemInfo item)
        {
            if (item == null || !item.Exists)
            {
                return false;
            }
            DateTime time;
            switch (comparison)
            {
                case FileTimeComparison.CreationTime:
                    time = item.CreationTime;
                    break;
                case FileTimeComparison.LastAccessTime:
                    time = item.LastAccessTime;
                    break;
                default:
                    time = item.LastWriteTime;
                    break;
            }
            if (from.HasValue && time < from.Value)
            {
                return false;
            }
            if (to.HasValue && time > to.Value)
            {
                return false;
            }
            return true;
        }
    }
}
