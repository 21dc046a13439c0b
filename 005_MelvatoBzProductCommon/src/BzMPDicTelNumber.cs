namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// Skype for Business アップデートモジュールプロパティ設定テーブルユーザー定義辞書情報
    /// </summary>
    public class BzMPDicTelNumber
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// 緊急電話番号
        /// </summary>
        public const string NUMBER = "number";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicTelNumber()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicTelNumber(int code, string number, bool valid)
        {
            // The number is kept as a string, so leading zeros and symbols are preserved.
            Code = code;
            Number = number;
            Valid = valid;
        }

        public int Code { get; set; }
        /// <summary>
        /// Its key constant is the lowercase "number", unlike the capitalised keys around it, so
        /// lookups by this name must match that case.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool Valid { get; set; }
    }

}
