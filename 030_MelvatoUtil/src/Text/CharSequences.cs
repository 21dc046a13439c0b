namespace Melvato.Util.Text
{
    /// <summary>
    /// Escape forms of StringExtensions.Escape/Unescape.
    /// </summary>
    public enum CharSequences
    {
        /// <summary>Each character as \uXXXX.</summary>
        Unicode,

        /// <summary>Base64 of the UTF-16LE bytes.</summary>
        Base64,
    }
}
