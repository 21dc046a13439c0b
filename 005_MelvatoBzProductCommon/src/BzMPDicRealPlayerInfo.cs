namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// RealPlayer　アップデートモジュールプロパティ設定テーブルユーザー定義辞書バージョン情報
    /// </summary>
    public class BzMPDicRealPlayerInfo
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
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicRealPlayerInfo()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicRealPlayerInfo(int code, string major, string minor, string build, string revision, bool valid)
        {
            // Every argument is stored as given; nothing here checks that the version parts are
            // numeric or non-null.
            Code = code;
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            Valid = valid;
        }

        /// <summary>
        /// Major, Minor, Build and Revision are strings, so any ordering between versions is left
        /// to the code that reads them.
        /// </summary>
        public int Code { get; set; }
        public string Major { get; set; }
        public string Minor { get; set; }
        public string Build { get; set; }
        public string Revision { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool Valid { get; set; }
    }
}
