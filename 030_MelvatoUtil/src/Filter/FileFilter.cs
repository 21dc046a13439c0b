using System;
using System.IO;

namespace Melvato.Util.Filter
{
    /// <summary>
    /// Condition on files and folders. Conditions combine with And, Or and Not.
    /// </summary>
    public abstract class FileFilter : IFilter<FileSystemInfo>
    {
        /// <summary>True when the file or folder meets the condition.</summary>
        public abstract bool Match(FileSystemInfo item);

        /// <summary>Both conditions.</summary>
        public FileFilter And(IFilter<FileSystemInfo> other)
        {
            return new LogicalFileFilter(this, other, LogicalFileFilter.Operation.And);
        }

        /// <summary>Either condition.</summary>
        public FileFilter Or(IFilter<FileSystemInfo> other)
        {
            return new LogicalFileFilter(this, other, LogicalFileFilter.Operation.Or);
        }

        /// <summary>The opposite condition.</summary>
        public FileFilter Not()
        {
            return new LogicalFileFilter(this, null, LogicalFileFilter.Operation.Not);
        }

        internal sealed class LogicalFileFilter : FileFilter
        {
            internal enum Operation { And, Or, Not }

            private readonly IFilter<FileSystemInfo> left;
            private readonly IFilter<FileSystemInfo> right;
            private readonly Operation operation;

            internal LogicalFileFilter(IFilter<FileSystemInfo> left, IFilter<FileSystemInfo> right, Operation operation)
            {
                if (left == null || (right == null && operation != Operation.Not))
                {
                    throw new ArgumentNullException();
                }
                this.left = left;
                this.right = right;
                this.operation = operation;
            }

            public override bool Match(FileSystemInfo item)
            {
                switch (operation)
                {
                    case Operation.And:
                        return left.Match(item) && right.Match(item);
                    case Operation.Or:
                        return left.Match(item) || right.Match(item);
                    default:
                        return !left.Match(item);
                }
            }
        }
    }
}
