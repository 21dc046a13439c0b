/*
 * Holds one alert-key entry: a management code, the target message ID, and the key names for alert
 * registration, alert level and mail sending, with a string constant naming each field. The
 * constant values equal the property names, MESSAGEID included, whose value is "TargetMessageID"
 * rather than "MessageID".
 */
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// セキュリティ診断モジュールプロパティ設定テーブルユーザー定義辞書アラートキー情報
    /// </summary>
    public class BzMPDicAlertlInfo
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// アラート登録キー
        /// </summary>
        public const string ALERT_REGIST_KEY = "AlertRegistKey";

        /// <summary>
        /// アラート登録レベルキー
        /// </summary>
        public const string ALERT_LEVEL_KEY = "AlertLevelKey";

        /// <summary>
        /// メール送信キー
        /// </summary>
        public const string MAIL_SEND_KEY = "MailSendKey";

        /// <summary>
        /// ﾒｯｾｰｼﾞID
        /// </summary>
        public const string MESSAGEID = "TargetMessageID";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicAlertlInfo()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicAlertlInfo(int code, string messageID, string alertKey, string alertLevelKey)
        {
            Code = code;
            // The messageID argument goes into TargetMessageID, the property that the MESSAGEID
            // key names.
            TargetMessageID = messageID;
            AlertRegistKey = alertKey;
            AlertLevelKey = alertLevelKey;
        }

        public int Code { get; set; }
        public string AlertRegistKey { get; set; }
        public string AlertLevelKey { get; set; }
        /// <summary>
        /// The four-argument constructor does not set this, so it stays null until it is assigned
        /// through the setter.
        /// </summary>
        public string MailSendKey { get; set; }

        public string TargetMessageID { get; set; }
    }
}
