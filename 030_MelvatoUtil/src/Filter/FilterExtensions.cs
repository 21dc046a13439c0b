using System.IO;

namespace Melvato.Util.Filter
{
    /// <summary>
    /// Combines conditions given as IFilter.
    /// </summary>
    public static class FilterExtensions
    {
        public static FileFilter And(this IFilter<FileSystemInfo> filter, IFilter<FileSystemInfo> other)
        {
            return new FileFilter.LogicalFileFilter(filter, other, FileFilter.LogicalFileFilter.Operation.And);
        }

        public static FileFilter Or(this IFilter<FileSystemInfo> filter, IFilter<FileSystemInfo> other)
        {
            return new FileFilter.LogicalFileFilter(filter, other, FileFilter.LogicalFileFilter.Operation.Or);
        }

        public static FileFilter Not(this IFilter<FileSystemInfo> filter)
        {
            return new FileFilter.LogicalFileFilter(filter, null, FileFilter.LogicalFileFilter.Operation.Not);
        }
    }
}
