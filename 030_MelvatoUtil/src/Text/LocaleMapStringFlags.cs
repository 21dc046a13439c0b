using System;

namespace Melvato.Util.Text
{
    /// <summary>
    /// Mapping of StringExtensions.ToString(LocaleMapStringFlags): the LCMAP_* flags of LCMapString.
    /// </summary>
    [Flags]
    public enum LocaleMapStringFlags : uint
    {
        None = 0,
        LowerCase = 0x00000100,
        UpperCase = 0x00000200,
        SortKey = 0x00000400,
        ByteReverse = 0x00000800,
        Hiragana = 0x00100000,
        Katakana = 0x00200000,
        HalfWidth = 0x00400000,
        FullWidth = 0x00800000,
        LinguisticCasing = 0x01000000,
        SimplifiedChinese = 0x02000000,
        TraditionalChinese = 0x04000000,
    }
}
