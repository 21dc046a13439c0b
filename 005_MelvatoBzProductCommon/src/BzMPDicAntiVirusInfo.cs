/*
 * Holds one antivirus product entry as plain data: a product code, publisher and product names,
 * display strings, version text and limits, a support date, Android equivalents and two flags.
 * Instances are filled either by the parameterless constructor plus setters or by the
 * sixteen-argument constructor, which stores every argument unchanged. No member reads or compares
 * these values, so version and date strings are kept exactly as given.
 */
namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（AntiVirus）
    /// </summary>
    public class BzMPDicAntiVirusInfo {

        /// <summary>
        /// Each constant is spelled exactly like one property of this class, sixteen keys for
        /// sixteen properties, so a key can be matched to a property by name.
        /// </summary>
        public const string CODE = "Code";
        public const string PUBLISHER = "Publisher";
        public const string PRODUCTNAME = "ProductName";
        public const string DISPLAYNAME = "DisplayName";
        public const string PUBLISHERNAME = "PublisherName";
        public const string DISPLAYVERSION = "DisplayVersion";
        public const string PRODUCTVERSION = "ProductVersion";
        public const string SUPPORTLIMITDATE = "SupportLimitDate";
        public const string ANDROIDNAME = "AndroidName";
        public const string ANDROIDDISPLAYNAME = "AndroidDisplayName";
        public const string ANDROIDVERSION = "AndroidVersion";
        public const string VALID = "Valid";
        /// <summary>
        /// The upper and lower version limits are only key names here; this class stores the limit
        /// values as strings and never compares them against ProductVersion.
        /// </summary>
        public const string VERSIONUPPERLIMIT = "VersionUpperLimit";
        public const string VERSIONLOWERLIMIT = "VersionLowerLimit";
        public const string PRODUCTVERSIONFORMAT = "ProductVersionFormat";
        public const string AUTOUPDATE = "AutoUpdate";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicAntiVirusInfo() { }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="publisher">発行元</param>
        /// <param name="productName">製品名</param>
        /// <param name="displayName">表示名称</param>
        /// <param name="publisherName">発行元の名称</param>
        /// <param name="displayVersion">表示するバージョン</param>
        /// <param name="productVersion">製品バージョン</param>
        /// <param name="supportLimitDate">サポート期限日</param>
        /// <param name="androidName">Android名称</param>
        /// <param name="androidDisplayNmae">Android表示名称</param>
        /// <param name="androidVersion">Androidバージョン</param>
        /// <param name="valid">有効/無効</param>
        public BzMPDicAntiVirusInfo(int code, string publisher, string productName, string displayName, string publisherName,
            string displayVersion, string productVersion, string supportLimitDate, string androidName,
            string androidDisplayNmae, string androidVersion, bool valid, string versionUpperLimit, string versionLowerLimit, string productVersionFormat, bool autoUpdate) {
            // Arguments are assigned with no null or format checks, so null strings stay null. The
            // parameterless constructor instead leaves every string null, Code at 0, and Valid and
            // AutoUpdate false.
            Code = code;
            // The constructor takes publisher as its second argument and productName as its third,
            // which is the reverse of the order the properties are declared in below; callers must
            // follow the parameter order, because swapping the two strings still compiles.
            Publisher = publisher;
            ProductName = productName;
            DisplayName = displayName;
            PublisherName = publisherName;
            DisplayVersion = displayVersion;
            ProductVersion = productVersion;
            SupportLimitDate = supportLimitDate;
            AndroidName = androidName;
            AndroidDisplayName = androidDisplayNmae;
            AndroidVersion = androidVersion;
            Valid = valid;
            // versionUpperLimit, versionLowerLimit, productVersionFormat and autoUpdate follow
            // valid at the end of the parameter list, so any positional call has to supply all
            // sixteen values in this order.
            VersionUpperLimit = versionUpperLimit;
            VersionLowerLimit = versionLowerLimit;
            ProductVersionFormat = productVersionFormat;
            AutoUpdate = autoUpdate;
        }

        #region プロパティ
        /// <summary>
        /// 識別コードを表す整数を取得または設定する
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 製品名を表す文字列を取得または設定する
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 発行元を表す文字列を取得または設定する
        /// </summary>
        public string Publisher { get; set; }

        /// <summary>
        /// 表示名称を表す文字列を取得または設定する
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// 発行元の名称を表す文字列を取得または設定する
        /// </summary>
        public string PublisherName { get; set; }

        /// <summary>
        /// 表示するバージョンを表す文字列を取得または設定する
        /// </summary>
        public string DisplayVersion { get; set; }

        /// <summary>
        /// 製品バージョンを表す文字列を取得または設定する
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// サポート期限日を表す文字列を取得または設定する
        /// </summary>
        public string SupportLimitDate { get; set; }

        /// <summary>
        /// AndroidNameを表す文字列を取得または設定する
        /// </summary>
        public string AndroidName { get; set; }

        /// <summary>
        /// Android表示名称を表す文字列を取得または設定する
        /// </summary>
        public string AndroidDisplayName { get; set; }

        /// <summary>
        /// AndroidVersionを表す文字列を取得または設定する
        /// </summary>
        public string AndroidVersion { get; set; }

        /// <summary>
        /// 有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// バージョン上限値を表す文字列を取得または設定する
        /// </summary>
        public string VersionUpperLimit { get; set; }

        /// <summary>
        /// バージョン下限値を表す文字列を取得または設定する
        /// </summary>
        public string VersionLowerLimit { get; set; }

        /// <summary>
        /// バージョン形式を表す文字列を取得または設定する
        /// </summary>
        public string ProductVersionFormat { get; set; }

        /// <summary>
        /// ウイルス対策製品自動アップデートを表すBooleanを取得または設定する
        /// </summary>
        public bool AutoUpdate { get; set; }
        #endregion
    }
}
