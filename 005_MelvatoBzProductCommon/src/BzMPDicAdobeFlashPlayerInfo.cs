namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（Adobe Flash Player）
    /// </summary>
    public class BzMPDicAdobeFlashPlayerInfo {

        /// <summary>
        /// Field-name keys; this entry adds Android name and version to the four version parts.
        /// </summary>
        public const string CODE = "Code";
        public const string MAJOR = "Major";
        public const string MINOR = "Minor";
        public const string BUILD = "Build";
        public const string REVISION = "Revision";
        public const string ANDROIDNAME = "AndroidName";
        public const string ANDROIDVERSION = "AndroidVersion";
        public const string VALID = "Valid";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicAdobeFlashPlayerInfo() { }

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
        public BzMPDicAdobeFlashPlayerInfo(int code, string major, string minor, string build, string revision,
            string androidName, string androidVersion, bool valid) {
            // The Android fields are stored beside the version parts of the same entry.
            Code = code;
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            AndroidName = androidName;
            AndroidVersion = androidVersion;
            Valid = valid;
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
        #endregion
    }
}
