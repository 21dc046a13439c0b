namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（ブラックリストアプリケーション）
    /// </summary>
    public class BzMPDicBlackListApplication {

        /// <summary>
        /// The package key is the snake-case "package_name", unlike the other keys.
        /// </summary>
        public const string CODE = "Code";
        public const string PACKAGE_NAME = "package_name";
        public const string VALID = "Valid";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicBlackListApplication() { }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="package_name">パッケージ名</param>
        /// <param name="valid">有効/無効</param>
        public BzMPDicBlackListApplication(int code, string package_name, bool valid) {
            // One entry holds one package name.
            Code = code;
            Package_name = package_name;
            Valid = valid;
        }

        #region プロパティ
        /// <summary>
        /// 識別コードを表す整数を取得または設定する
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// パッケージ名を表す文字列を取得または設定する
        /// </summary>
        public string Package_name { get; set; }

        /// <summary>
        /// 有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }
        #endregion
    }
}
