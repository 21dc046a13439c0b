namespace Melvato.Common
{
    /// <summary>
    /// SMTP設定データ
    /// </summary>
    public class SmtpConfigData
    {
        #region メンバ変数

        /// <summary>
        /// メール送信済みフラグ（未使用）
        /// </summary>
        private bool mailSent;

        /// <summary>
        /// SMTPサーバ名
        /// </summary>
        private string smtpServer;

        /// <summary>
        /// ポート番号
        /// </summary>
        private int smtpPort = 25;

        /// <summary>
        /// ユーザ認証フラグ
        /// </summary>
        private bool defaultCredentials;

        /// <summary>
        /// SMTP認証ユーザー名
        /// </summary>
        private string username;

        /// <summary>
        /// SMTP認証用パスワード
        /// </summary>
        private string password;

        /// <summary>
        /// 送信者名
        /// </summary>
        private string from;

        #endregion メンバ変数

        #region プロパティ

        /// <summary>
        /// メール送信済みフラグ
        /// </summary>
        public bool MailSent
        {
            get { return this.mailSent; }
            set { this.mailSent = value; }
        }

        /// <summary>
        /// SMTPサーバ名
        /// </summary>
        public string SmtpServer
        {
            // NcMailSender compares this value to DEFAULT_SMTP_SEVERNAME to decide whether to skip
            // sending.
            get { return smtpServer; }
            set { smtpServer = value; }
        }

        /// <summary>
        /// ポート番号
        /// </summary>
        public int SmtpPort
        {
            // Defaults to 25, but SmtpConfigReader stores 0 when the port setting is missing or
            // not numeric.
            get { return smtpPort; }
            set { smtpPort = value; }
        }

        /// <summary>
        /// ユーザ認証フラグ
        /// </summary>
        public bool DefaultCredentials
        {
            // When false, no credentials are set on the client and the password is never
            // decrypted.
            get { return defaultCredentials; }
            set { defaultCredentials = value; }
        }

        /// <summary>
        /// SMTP認証ユーザー名
        /// </summary>
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// SMTP認証用パスワード
        /// </summary>
        public string Password
        {
            // Holds decrypted plain text after reading. It is null when the setting is empty or
            // decryption failed.
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// 送信者名
        /// </summary>
        public string From
        {
            // Parsed by MailAddress for every message, so it must be a valid address.
            get { return from; }
            set { from = value; }
        }
        #endregion プロパティ
    }
}
