namespace Melvato.Util.IO
{
    /// <summary>
    /// Characters and names of the INI file format read and written by IniFile.
    /// </summary>
    public static class IniFileFormat
    {
        /// <summary>Characters that start a comment (a comment line or the rest of a value line).</summary>
        public static readonly char[] COMMENT_PREFIX = { ';', '#' };

        /// <summary>First character of a section line.</summary>
        public const char SECTION_PREFIX = '[';

        /// <summary>Last character of a section line.</summary>
        public const char SECTION_SEFFIX = ']';

        /// <summary>Characters that part a key from its value.</summary>
        public static readonly char[] KEY_VALUE_DELIMITER = { '=', ':' };

        /// <summary>Characters that part a key from its value when a colon belongs to the key or value.</summary>
        public static readonly char[] KEY_VALUE_DELIMITER_EXCEPT_COLON = { '=' };

        /// <summary>Quote around a value whose blanks must be kept.</summary>
        public const string MAGIC_QUOTE = "\"";

        /// <summary>Section and key naming a file whose contents are merged in: [Include] Path=...</summary>
        public static readonly string[] INCLUDE_PATH = { "Include", "Path" };
    }
}
