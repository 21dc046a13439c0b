using System;

namespace Melvato.Common
{
    /// <summary>
    /// <para>異常終了などのエラー情報を示すクラスです。</para>
    /// <para>異常終了と判断する場合、Exit コードは 0 以外の任意のコードとすること。</para>
    /// </summary>
    public class AbnormalEndException : NcException
    {
        /// <summary>
        /// Callers use this as the process exit code; 0 must not be used for an abnormal end.
        /// </summary>
        private int exitCode;

        /// <summary>
        /// プロセスを終了する場合は、異常終了、正常終了、処理続行の判定なので、コードを保持する。
        /// </summary>
        /// <param name="code">プロセス終了コード</param>
        /// <param name="message">メッセージ</param>
        public AbnormalEndException(int code, string message) : base(message)
        {
            exitCode = code;
        }

        /// <summary>
        /// プロセスを終了する場合は、異常終了、正常終了、処理続行の判定なので、コードを保持する。
        /// </summary>
        /// <param name="code">プロセス終了コード</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">内部例外オブジェクト</param>
        public AbnormalEndException(int code, string message, Exception innerException) : base(message, innerException)
        {
            exitCode = code;
        }

        /// <summary>
        /// 終了コードを取得する処理。
        /// </summary>
        public int ExitCode
        {
            get
            {
                return exitCode;
            }
        }

    }
}
