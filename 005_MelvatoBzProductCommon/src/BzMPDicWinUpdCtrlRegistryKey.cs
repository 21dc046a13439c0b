/*
 * Describes one registry setting managed for Windows Update control. It holds the Windows 10
 * version and display version the setting applies to, a key ID, the hive, key path and value name,
 * and a default plus two alternative values. All of these are strings apart from the int code, and
 * each string constant equals its property name. Clone gives a separate copy that callers can
 * change without touching the original.
 */
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// Windows Update制御プログラムプロパティ設定テーブルユーザー定義辞書 レジストリキー管理情報
    /// </summary>
    public class BzMPDicWinUpdCtrlRegistryKey
    {
        /// <summary>
        /// 管理番号
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// Win10OSバージョン
        /// </summary>
        public const string WIN10OSVERSION = "Win10OsVersion";

        /// <summary>
        /// Win10ディスプレイバージョン
        /// </summary>
        public const string DISPLAYVERSION = "DisplayVersion";

        /// <summary>
        /// キーID
        /// </summary>
        public const string KEYID = "KeyId";

        /// <summary>
        /// レジストリハイブ
        /// </summary>
        public const string HIVE = "Hive";

        /// <summary>
        /// レジストリキー名
        /// </summary>
        public const string REGISTRYKEY = "RegistryKey";

        /// <summary>
        /// レジストリ値名
        /// </summary>
        public const string VALUENAME = "ValueName";

        /// <summary>
        /// デフォルト値
        /// </summary>
        public const string DEFAULTVALUE = "DefaultValue";

        /// <summary>
        /// 値に相当する設定値①
        /// </summary>
        public const string VALUE1 = "Value1";

        /// <summary>
        /// 値に相当する設定値②
        /// </summary>
        public const string VALUE2 = "Value2";

        public BzMPDicWinUpdCtrlRegistryKey()
        {
        }

        /// <summary>
        /// Assigns all ten properties directly; the hive and values are not checked or converted.
        /// </summary>
        public BzMPDicWinUpdCtrlRegistryKey(int code, string win10OsVersion, string displayVersion, string keyId, string hive, string registryKey, string valueName, string defaultValue, string value1, string value2)
        {
            Code = code;
            Win10OsVersion = win10OsVersion;
            DisplayVersion = displayVersion;
            KeyId = keyId;
            Hive = hive;
            RegistryKey = registryKey;
            ValueName = valueName;
            DefaultValue = defaultValue;
            Value1 = value1;
            Value2 = value2;
        }

        public int Code { get; set; }
        public string Win10OsVersion { get; set; }
        public string DisplayVersion { get; set; }
        public string KeyId { get; set; }
        /// <summary>
        /// Kept as text, so the hive name is not matched to a registry root here.
        /// </summary>
        public string Hive { get; set; }
        public string RegistryKey { get; set; }
        public string ValueName { get; set; }
        public string DefaultValue { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        /// <summary>
        /// MemberwiseClone makes a shallow copy. Because every property is an int or an immutable
        /// string, setting a property on the copy leaves the original unchanged. That would no
        /// longer hold if a mutable reference-type property were added.
        /// </summary>
        public BzMPDicWinUpdCtrlRegistryKey Clone()
        {
            return (BzMPDicWinUpdCtrlRegistryKey)this.MemberwiseClone();
        }
    }
}
