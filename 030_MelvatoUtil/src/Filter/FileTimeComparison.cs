namespace Melvato.Util.Filter
{
    /// <summary>
    /// Which time of a file FileTimeFilter compares.
    /// </summary>
    public enum FileTimeComparison
    {
        CreationTime,
        LastAccessTime,
        LastWriteTime,

        /// <summary>The last write time.</summary>
        Last = LastWriteTime,

        /// <summary>The last write time.</summary>
        Later = LastWriteTime,
    }
}
