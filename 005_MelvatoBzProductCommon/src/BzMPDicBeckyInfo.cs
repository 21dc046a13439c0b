namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（Becky!）
    /// </summary>
    public class BzMPDicBeckyInfo {

        /// <summary>
        /// Field-name keys that match the properties of the same name.
        /// </summary>
        public const string CODE = "Code";
        public const string MAJOR = "Major";
        public const string MINOR = "Minor";
        public const string BUILD = "Build";
        public const string REVISION = "Revision";
        public const string VALID = "Valid";
        public const string TARGETFILENAME = "TargetFileName";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicBeckyInfo() { }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="major">メジャーバージョン</param>
        /// <param name="minor">マイナーバージョン</param>
        /// <param name="build">ビルドバージョン</param>
        /// <param name="revision">リビジョンバージョン</param>
        /// <param name="valid">有効/無効</param>
        /// <param name="targetFile">評価対象ファイル</param>
        public BzMPDicBeckyInfo(int code, string major, string minor, string build, string revision, bool valid, string targetFile) {
            // The target file names the file whose version is checked for this entry.
            Code = code;
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            TargetFileName = targetFile;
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
        /// 評価の有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// 評価対象ファイルを表す文字列を取得または設定する
        /// </summary>
        public string TargetFileName { get; set; }
        #endregion
    }
}
