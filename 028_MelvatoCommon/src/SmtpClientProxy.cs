/*
 * Builds one MailMessage per call, addressed to every given recipient, with ISO-2022-JP body and
 * subject encoding. It sends the message through a new SmtpClient configured from the assigned
 * SmtpConfigData. Send blocks and hands the message back for the caller to dispose. AsyncSend
 * starts SendAsync with the message as user state and returns at once; the static
 * SendCompletedCallback later logs the outcome and disposes the message. SmtpConfigData must be
 * set before either send, because the server, port, credentials and sender address are all read
 * from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace Melvato.Common
{
    /// <summary>
    /// SmtpClientでやりくり困難なのでこれである程度のmail送信方法をインスタンス化して
    /// その機構を使用して送信する
    /// </summary>
    public class SmtpClientProxy : ISmtpClientProxy
    {
        #region メンバ変数

        /// <summary>
        /// エンコーディング
        /// </summary>
        internal static readonly string ENCODING = "iso-2022-jp";

        /// <summary>
        /// smtp設定データ
        /// </summary>
        protected SmtpConfigData smtpConfigData;

        /// <summary>
        /// Shared by all instances and overwritten by each AsyncSend, so the callback reports the
        /// start time of the most recent asynchronous send.
        /// </summary>
        private static AsyncSendResult _asyncResult;
        #endregion メンバ変数

        #region プロパティ

        /// <summary>
        /// SMTP設定データ
        /// </summary>
        public SmtpConfigData SmtpConfigData
        {
            get { return this.smtpConfigData; }
            set { this.smtpConfigData = value; }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// SMTPクライアントを作成する
        /// </summary>
        /// <returns>作成したSMTPクライアント</returns>
        protected virtual SmtpClient CreateSmtpClient()
        {
            // A new client is created for every send, using the host and port from the settings.
            var smtpClient = new SmtpClient(this.smtpConfigData.SmtpServer, smtpConfigData.SmtpPort);

            // ユーザー認証有り
            if (this.smtpConfigData.DefaultCredentials == true)
            {
                smtpClient.Credentials = new NetworkCredential(this.smtpConfigData.Username, this.smtpConfigData.Password);
                smtpClient.EnableSsl = false;
            }

            // 非同期でのSMTPクライアント処理に例外が発生した際のハンドラー設定
            smtpClient.SendCompleted += SendCompletedCallback;

            return smtpClient;
        }

        /// <summary>
        /// 非同期でメールを送信する
        /// </summary>
        /// <param name="mailBody">mailBody</param>
        /// <param name="mailSubject">mailSubject</param>
        /// <param name="toMailArray">toMailArray</param>
        /// <returns>送信結果List</returns>
        public IList<MailMessage> AsyncSend(String mailBody, String mailSubject, IList<string> toMailArray)
        {
            MailMessage message;
            var result = new List<MailMessage>();

            this.CreateMailMessage(mailBody, mailSubject, toMailArray, out message);
            // Records the start time before sending so that the callback can report it.
            _asyncResult = this.CreateAsyncResult();
            // Passing the message as userState is how the static callback finds the message to
            // dispose.
            this.CreateSmtpClient().SendAsync(message, message);

            // The caller receives a message that may still be in transit. NcMailSender leaves
            // these messages for the callback to dispose.
            result.Add(message);
            return result;
        }

        /// <summary>
        /// 同期でメールを送信する
        /// </summary>
        /// <param name="mailBody">mailBody</param>
        /// <param name="mailSubject">mailSubject</param>
        /// <param name="toMailArray">toMailArray</param>
        /// <returns>送信結果List</returns>
        public IList<MailMessage> Send(String mailBody, String mailSubject, IList<string> toMailArray)
        {
            MailMessage message;
            var result = new List<MailMessage>();

            this.CreateMailMessage(mailBody, mailSubject, toMailArray, out message);
            // Blocks until the send finishes. SMTP failures surface to the caller as
            // SmtpException, and the message is not disposed here.
            this.CreateSmtpClient().Send(message);

            result.Add(message);
            return result;
        }

        /// <summary>
        /// メールメッセージを作成する
        /// </summary>
        /// <param name="mailBody">メール本文</param>
        /// <param name="mailSubject">メールの件名</param>
        /// <param name="toMailArray">送信先メールアドレス</param>
        /// <param name="message">作成したメールメッセージ</param>
        private void CreateMailMessage(string mailBody, string mailSubject, IList<string> toMailArray, out MailMessage message)
        {
            // 指定エンコーディングを取得
            var encoding = Encoding.GetEncoding(ENCODING);

            // 送信元
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "mailFrom=" + this.smtpConfigData.From);
            // MailAddress throws FormatException for a malformed sender address, which aborts the
            // send before any connection is made.
            var from = new MailAddress(this.smtpConfigData.From);

            // メッセージの作成
            message = new MailMessage();
            message.From = from;

            // Toアドレスを指定
            foreach (string to in toMailArray)
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "toAddress=" + to);
                // Each address becomes one To entry. A single malformed address throws
                // FormatException and aborts the whole message.
                var toMailAddress = new MailAddress(to);
                message.To.Add(toMailAddress);
            }

            // A custom header, which also appears in NcMailSender's logged result strings.
            message.Headers.Add("X-Mailer", "Notification Service Mailer");

            // 本分を設定
            message.Body = mailBody;

            // 本文エンコーディング
            message.BodyEncoding = encoding;

            // 件名設定
            message.Subject = mailSubject;

            // 件名エンコーディング
            message.SubjectEncoding = encoding;
        }

        /// <summary>
        /// メール送信async処理開始時間を記録
        /// </summary>
        private AsyncSendResult CreateAsyncResult()
        {
            // Stores only the start time, as DateTime.Now, so the log lines can be matched to the
            // moment a send began.
            return new AsyncSendResult
            {
                StartTime = DateTime.Now
            };
        }

        /// <summary>
        /// メール送信非同期処理完了時呼び出しメソッド
        /// </summary>
        /// <param name="sender">送信したメールメッセージ</param>
        /// <param name="e">結果のargs</param>
        private static void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            // @security ASYNC_Disposeに修正
            var message = (MailMessage)e.UserState;
            // A cancellation is logged first, and the error check below runs independently of it.
            if (e.Cancelled)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "start time = " + _asyncResult.StartTime.ToString() + " Cancelled");
            }

            // Failures in the background send are only logged here. The caller has already been
            // told the send succeeded.
            if (e.Error != null)
            {
                NcLogger.WriteException(e.Error);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "start time = " + _asyncResult.StartTime.ToString() + " Error");
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "start time = " + _asyncResult.StartTime.ToString() + " Successed");
            }

            // Disposes the message carried as user state on every outcome.
            message.Dispose();
        }

        #endregion メソッド
    }
}
