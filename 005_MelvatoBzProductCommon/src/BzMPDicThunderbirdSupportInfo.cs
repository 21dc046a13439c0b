namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// Thunderbird アップデートモジュールプロパティ設定テーブルユーザー定義辞書バージョン情報
    /// </summary>
    public class BzMPDicThunderbirdSupportInfo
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
        /// Minor
        /// </summary>
        public const string MINOR = "Minor";

        /// <summary>
        /// Build
        /// </summary>
        public const string BUILD = "Build";

        /// <summary>
        /// Revision
        /// </summary>
        public const string REVISION = "Revision";

        /// <summary>
        /// ESR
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
        public BzMPDicThunderbirdSupportInfo()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicThunderbirdSupportInfo(int code, string major, string minor, string build, string revision, bool esr, bool valid)
        {
            // The constructor has no parameter for a target file name even though a TARGETFILENAME
            // key is declared, and the class has no matching property.
            Code = code;
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            Esr = esr;
            Valid = valid;
        }

        /// <summary>
        /// The version parts are strings; comparing them as numbers needs parsing by the caller.
        /// </summary>
        public int Code { get; set; }
        public string Major { get; set; }
        public string Minor { get; set; }
        public string Build { get; set; }
        public string Revision { get; set; }
        /// <summary>
        /// Esr is a flag on the same record, so one version can be listed both with and without ESR
        /// under different codes.
        /// </summary>
        public bool Esr { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool Valid { get; set; }
    }
}
