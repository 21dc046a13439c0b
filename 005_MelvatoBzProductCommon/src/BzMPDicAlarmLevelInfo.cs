namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// セキュリティ診断モジュールプロパティ設定テーブルユーザー定義辞書 アラートレベル情報
    /// </summary>
    public class BzMPDicAlarmLevelInfo
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";
        /// <summary>
        /// ﾒｯｾｰｼﾞID
        /// </summary>
        public const string MESSAGEID = "MessageID";
        /// <summary>
        /// レベル
        /// </summary>
        public const string LEVEL = "Level";
        /// <summary>
        /// カテゴリ
        /// </summary>
        public const string CATEGORY = "Category";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicAlarmLevelInfo()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicAlarmLevelInfo(int code, string messageID, int level, string category)
        {
            // Category is assigned before Level, the reverse of the parameter order; the order has
            // no effect.
            Code = code;
            MessageID = messageID;
            Category = category;
            Level = level;
        }

        /// <summary>
        /// Level is an int, while MessageID and Category are strings.
        /// </summary>
        public int Code { get; set; }
        public string MessageID { get; set; }
        public string Category { get; set; }
        public int Level { get; set; }
    }
}
