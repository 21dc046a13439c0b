namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// スクリーンセーバーチェックモジュールプロパティ設定テーブルユーザー定義辞書スクリーンセーバー除外機種情報
    /// </summary>
    public class BzMPDicScreenSaverExcModel
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// 機種
        /// </summary>
        public const string MODEL = "Model";

        /// <summary>
        /// 説明
        /// </summary>
        public const string EXPLANATION = "Explanation";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicScreenSaverExcModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicScreenSaverExcModel(int code, string model, string explanation, bool valid)
        {
            // Model and explanation are stored unchanged; matching a model against a machine
            // happens elsewhere.
            Code = code;
            Model = model;
            Explanation = explanation;
            Valid = valid;
        }

        /// <summary>
        /// Code is an int, while the key names above are the string field names the table uses.
        /// </summary>
        public int Code { get; set; }
        public string Model { get; set; }
        public string Explanation { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool Valid { get; set; }
    }
}
