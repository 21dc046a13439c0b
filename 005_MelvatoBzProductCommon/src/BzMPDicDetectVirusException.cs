/*
 * Holds one detected-virus exclusion entry: up to five detected virus names, alert and mail flags,
 * an alert level and an enabled flag. The parameterless constructor gives every field a non-null
 * starting value, while the ten-argument constructor stores the caller's values unchanged.
 */
namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（ウイルス除外情報）
    /// </summary>
    public class BzMPDicDetectVirusException {

        /// <summary>
        /// Each constant is spelled exactly like one of the ten properties, one key per property.
        /// </summary>
        public const string CODE = "Code";
        public const string MESSAGE1 = "Message1";
        public const string MESSAGE2 = "Message2";
        public const string MESSAGE3 = "Message3";
        public const string MESSAGE4 = "Message4";
        public const string MESSAGE5 = "Message5";
        public const string SENDALERT = "SendAlert";
        public const string ALERTLEVEL = "AlertLevel";
        public const string SENDMAIL = "SendMail";
        public const string VALID = "Valid";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicDetectVirusException() {
            // Defaults make a usable entry: all five names are empty strings rather than null,
            // SendAlert is true, AlertLevel is 3, SendMail is false and Valid is true. An entry
            // built this way therefore sends alerts but not mail until a caller changes the flags.
            Code = 0;
            Message1 = string.Empty;
            Message2 = string.Empty;
            Message3 = string.Empty;
            Message4 = string.Empty;
            Message5 = string.Empty;
            SendAlert = true;
            AlertLevel = 3;
            SendMail = false;
            Valid = true;
        }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="message1">検出ウイルス名１</param>
        /// <param name="message2">検出ウイルス名２</param>
        /// <param name="message3">検出ウイルス名３</param>
        /// <param name="message4">検出ウイルス名４</param>
        /// <param name="message5">検出ウイルス名５</param>
        /// <param name="sendalert">アラート送信フラグ</param>
        /// <param name="alertlevel">アラートレベル</param>
        /// <param name="sendmail">メール送信フラグ</param>
        /// <param name="valid">有効/無効</param>
        public BzMPDicDetectVirusException(int code, string message1, string message2, string message3, string message4, string message5,
                        bool sendalert, int alertlevel, bool sendmail, bool valid) {
            // Every argument is stored as passed, with no range check on alertlevel and no null
            // check on the messages, so null names stay null here. Unlike the parameterless
            // constructor, this one applies no defaults.
            Code = code;
            Message1 = message1;
            Message2 = message2;
            Message3 = message3;
            Message4 = message4;
            Message5 = message5;
            SendAlert = sendalert;
            AlertLevel = alertlevel;
            SendMail = sendmail;
            Valid = valid;
        }

        #region プロパティ
        /// <summary>
        /// 識別コードを表す整数を取得または設定する
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 検出ウイルス名１を表す文字列を取得または設定する
        /// </summary>
        public string Message1 { get; set; }

        /// <summary>
        /// 検出ウイルス名２を表す文字列を取得または設定する
        /// </summary>
        public string Message2 { get; set; }

        /// <summary>
        /// 検出ウイルス名３を表す文字列を取得または設定する
        /// </summary>
        public string Message3 { get; set; }

        /// <summary>
        /// 検出ウイルス名４を表す文字列を取得または設定する
        /// </summary>
        public string Message4 { get; set; }

        /// <summary>
        /// 検出ウイルス名５を表す文字列を取得または設定する
        /// </summary>
        public string Message5 { get; set; }

        /// <summary>
        /// アラート送信フラグを表すboolを取得または設定する
        /// </summary>
        public bool SendAlert { get; set; }

        /// <summary>
        /// アラートレベルを表す整数を取得または設定する
        /// </summary>
        public int AlertLevel { get; set; }

        /// <summary>
        /// メール送信フラグを表すboolを取得または設定する
        /// </summary>
        public bool SendMail { get; set; }

        /// <summary>
        /// 有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }
        #endregion
    }
}
