namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（Adobe Reader）
    /// </summary>
    public class BzMPDicAdobeReaderInfo {

        /// <summary>
        /// Field-name keys; this entry adds Classic and Publisher to the Flash Player key set.
        /// </summary>
        public const string CODE = "Code";
        public const string MAJOR = "Major";
        public const string MINOR = "Minor";
        public const string BUILD = "Build";
        public const string REVISION = "Revision";
        public const string ANDROIDNAME = "AndroidName";
        public const string ANDROIDVERSION = "AndroidVersion";
        public const string VALID = "Valid";
        public const string CLASSIC = "Classic";
        public const string PUBLISHER = "Publisher";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicAdobeReaderInfo() { }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="major">メジャーバージョン</param>
        /// <param name="minor">マイナーバージョン</param>
        /// <param name="build">ビルドバージョン</param>
        /// <param name="revision">リビジョンバージョン</param>
        /// <param name="androidName">Android名称</param>
        /// <param name="androidVersion">Androidバージョン</param>
        /// <param name="valid">有効/無効</param>
        /// <param name="classic">クラシックC4ft</param>
        /// <param name="publisher">パブリッシャ</param>
        public BzMPDicAdobeReaderInfo(int code, string major, string minor, string build, string revision,
            string androidName, string androidVersion, bool valid, bool classic, string publisher) {
            // Classic is a flag, while Publisher is free text.
            Code = code;
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            AndroidName = androidName;
            AndroidVersion = androidVersion;
            Valid = valid;
            // Classic is the only flag here apart from Valid.
            Classic = classic;
            Publisher = publisher;
        }
        #region プロパティ
        /// <summary>
        /// 識別コードを表す整数を取得または設定する
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// メジャーバージョンを表す文字列を取得または設定する
        /// </summary>
        public string Major { get; set; }

        /// <summary>
        /// マイナーバージョンを表す文字列を取得または設定する
        /// </summary>
        public string Minor { get; set; }

        /// <summary>
        /// ビルドバージョンを表す文字列を取得または設定する
        /// </summary>
        public string Build { get; set; }

        /// <summary>
        /// リビジョンバージョンを表す文字列を取得または設定する
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// AndroidNameを表す文字列を取得または設定する
        /// </summary>
        public string AndroidName { get; set; }

        /// <summary>
        /// AndroidVersionを表す文字列を取得または設定する
        /// </summary>
        public string AndroidVersion { get; set; }

        /// <summary>
        /// 有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// クラシックC4ftを表すBooleanを取得または設定する
        /// </summary>
        public bool Classic { get; set; }

        /// <summary>
        /// パブリッシャを表す文字列を取得または設定する
        /// </summary>
        public string Publisher { get; set; }
        #endregion
    }
}
