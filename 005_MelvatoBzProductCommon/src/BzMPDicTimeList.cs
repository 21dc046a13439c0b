namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 時間設定モジュールプロパティ設定テーブルユーザー定義辞書時刻リスト情報
    /// </summary>
    public class BzMPDicTimeList
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// 時
        /// </summary>
        public const string HOUR = "Hour";

        /// <summary>
        /// 分
        /// </summary>
        public const string MINUTES = "Minutes";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicTimeList()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicTimeList(int code, int hour, int minutes, bool valid)
        {
            // Hour and minutes are stored as given; nothing enforces 0 to 23 or 0 to 59.
            Code = code;
            Hour = hour;
            Minutes = minutes;
            Valid = valid;
        }

        /// <summary>
        /// Code identifies the row, while Hour and Minutes together form the listed time.
        /// </summary>
        public int Code { get; set; }
        public int Hour { get; set; }
        public int Minutes { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool Valid { get; set; }
    }
}
