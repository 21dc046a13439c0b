namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（BIOS適用除外機種）
    /// </summary>
    public class BzMPDicBiosExcModel {

        /// <summary>
        /// Field-name keys for one excluded model entry.
        /// </summary>
        public const string CODE = "Code";
        public const string MODEL = "Model";
        public const string EXPLANATION = "Explanation";
        public const string VALID = "Valid";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicBiosExcModel() { }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="model">機種</param>
        /// <param name="explanation">説明</param>
        /// <param name="valid">有効/無効</param>
        public BzMPDicBiosExcModel(int code, string model, string explanation, bool valid) {
            // Each entry pairs one model with a description and an enabled flag.
            Code = code;
            Model = model;
            Explanation = explanation;
            Valid = valid;
        }

        #region プロパティ
        /// <summary>
        /// 識別コードを表す整数を取得または設定する
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 機種を表す文字列を取得または設定する
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 説明を表す文字列を取得または設定する
        /// </summary>
        public string Explanation { get; set; }

        /// <summary>
        /// 有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }
        #endregion
    }
}
