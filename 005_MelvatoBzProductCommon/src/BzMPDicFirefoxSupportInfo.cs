namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// Firefox アップデートモジュールプロパティ設定テーブルユーザー定義辞書バージョン情報
    /// </summary>
    public class BzMPDicFirefoxSupportInfo
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// メジャーバージョン
        /// </summary>
        public const string MAJOR = "Major";

        /// <summary>
        /// マイナーバージョン
        /// </summary>
        public const string MINOR = "Minor";

        /// <summary>
        /// ビルドバージョン
        /// </summary>
        public const string BUILD = "Build";

        /// <summary>
        /// リビジョンバージョン
        /// </summary>
        public const string REVISION = "Revision";

        /// <summary>
        /// ESRバージョンフラグ
        /// </summary>
        public const string ESR = "Esr";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// 対象ファイル名
        /// </summary>
        public const string TARGETFILENAME = "TargetFileName";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicFirefoxSupportInfo()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicFirefoxSupportInfo(int code, string major, string minor, string build, string revision, bool esr, bool valid)
        {
            // The layout matches the Thunderbird record; the constructor sets no target file name
            // either.
            Code = code;
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            Esr = esr;
            Valid = valid;
        }

        /// <summary>
        /// Version parts are strings, so "10" and "9" sort as text unless the reader parses them.
        /// </summary>
        public int Code { get; set; }
        public string Major { get; set; }
        public string Minor { get; set; }
        public string Build { get; set; }
        public string Revision { get; set; }
        /// <summary>
        /// Esr marks an ESR line, which lets one major version appear both as ESR and non-ESR.
        /// </summary>
        public bool Esr { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool Valid { get; set; }
    }
}
