/*
 * Builds an SmtpConfigData from the template sender address and from policy attributes under
 * /MailSettings/Smtp/Network. A missing host yields null unless errorIgnoreFlag is set. A port
 * that does not parse is logged and stored as 0. The password is decrypted with PasswordUtil only
 * when credentials are enabled, and a failed decryption is logged and leaves Password unset. Any
 * other failure is logged and rethrown.
 */
using System;
using System.Reflection;

namespace Melvato.Common
{
    /// <summary>
    /// SMTP設定ファイル読込共通部品
    /// </summary>
    public static class SmtpConfigReader
    {
        #region メソッド

        /// <summary>
        /// メール送信設定値読込・デフォルト値は取得できなかった値がnull
        /// 通常はこれを使用
        /// </summary>
        /// <returns>メール送信設定値</returns>
        public static SmtpConfigData ReadCofig()
        {
            // Normal use treats a missing host as an error and returns null for it.
            return ReadCofig(false);
        }

        /// <summary>
        /// メール送信設定値読込・デフォルト値はエラーが発生しても処理を継続する場合
        /// 主にデバッグ用途に使用する
        /// </summary>
        /// <param name="errorIgnoreFlag">true:エラー無視</param>
        /// <returns>メール送信設定値</returns>
        public static SmtpConfigData ReadCofig(bool errorIgnoreFlag)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ReadCofig start");

            SmtpConfigData smtpConfigData = new SmtpConfigData();

            // Boolean.Parse below throws on a missing or non-boolean defaultCredentials value. The
            // catch at the end logs that exception and rethrows it.
            try
            {
                smtpConfigData.From = MailTemplateUtil.GetFromAddress();

                // SMTP名
                smtpConfigData.SmtpServer = NcPolicy.GetAttributeValue("/MailSettings/Smtp/Network", "host");

                // SMTP認証の使用
                smtpConfigData.DefaultCredentials = Boolean.Parse(NcPolicy.GetAttributeValue("/MailSettings/Smtp/Network", "defaultCredentials"));

                // SMTPユーザ名
                smtpConfigData.Username = NcPolicy.GetAttributeValue("/MailSettings/Smtp/Network", "userName");

                // ポート番号
                int port;
                // TryParse leaves port at 0 on failure, and the next line stores it anyway,
                // replacing the default of 25. For example, "abc" yields SmtpPort 0.
                if (!Int32.TryParse(NcPolicy.GetAttributeValue("/MailSettings/Smtp/Network", "port"), out port))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SMTPサーバのポートが指定されていないか、数値ではありません。");
                }

                smtpConfigData.SmtpPort = port;

                // SMTPサーバ未設定はnullを返却
                if (String.IsNullOrEmpty(smtpConfigData.SmtpServer) && !errorIgnoreFlag)
                {
                    // The host is checked only after From, credentials, user name and port have
                    // been read. With errorIgnoreFlag true, the object is returned even when the
                    // host is empty.
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SMTPサーバが指定されていません。");
                    return null;
                }

                //SMTPパスワード
                // SMTP認証の使用設定の場合のみ暗号を解除する
                if (smtpConfigData.DefaultCredentials)
                {
                    // SMTPパスワード
                    string passWord = NcPolicy.GetAttributeValue("/MailSettings/Smtp/Network", "password");
                    // A decryption failure is caught here, so an unreadable password does not stop
                    // the rest of the settings from being returned.
                    try
                    {
                        //パスワードを格納している場合のみ復号化する
                        if (!String.IsNullOrEmpty(passWord))
                        {
                            // Empty or missing passwords are skipped and Password stays null.
                            // Otherwise the decrypted text replaces the stored hex.
                            PasswordUtil.DecryptData(ref passWord);
                            smtpConfigData.Password = passWord;
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.WriteException(ex);
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "パスワードの複合化に失敗");
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SmtpConfigReder.ReadCofig fail");
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            return smtpConfigData;
        }

        #endregion
    }
}
