using System;
using System.IO;
using System.Text.RegularExpressions;
using Melvato.Util.Text;

namespace Melvato.Util.Filter
{
    /// <summary>
    /// Files and folders whose name matches a wildcard pattern (* and ?), case ignored.
    /// </summary>
    public class FileNameFilter : FileFilter
    {
        private readonly Regex regex;

        public FileNameFilter(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                throw new ArgumentNullException();
            }
            this.regex = new Regex(pattern.WildcardToRegexPattern(), RegexOptions.IgnoreCase);
        }

        public override bool Match(FileSystemInfo item)
        {
            return item != null && regex.IsMatch(item.Name);
        }
    }
}
