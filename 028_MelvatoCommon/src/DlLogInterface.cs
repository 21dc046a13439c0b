using System;

namespace Melvato.Common
{
    /// <summary>
    /// ログ出力インターフェース
    /// </summary>
    public interface ILogWriter : IDisposable
    {
        /// <summary>
        /// ログ書き込み処理
        /// </summary>
        /// <param name="data">ログデータ</param>
        void Write(LogData data);

        /// <summary>
        /// ログ書き込み処理（軽量気ログ出力）
        /// </summary>
        /// <param name="mess">メッセージ</param>
        void Write(string mess);

        /// <summary>
        /// バッファに出力した情報をフラッシュする
        /// </summary>
        void Flush();
        
        /// <summary>
        /// Inform traceability version.
        /// </summary>
        void TraceInformation();
    }

    /// <summary>
    /// 操作ログ出力インターフェース
    /// </summary>
    public interface IOpeLogWriter : IDisposable
    {
        /// <summary>
        /// 操作ログ書き込み処理
        /// </summary>
        /// <param name="data">操作ログデータ</param>
        void Write(OpeLogData data);

        /// <summary>
        /// 操作ログ書き込み処理（軽量気ログ出力）
        /// </summary>
        /// <param name="mess">メッセージ</param>
        void Write(string mess);

        /// <summary>
        /// 操作ログ情報をフラッシュする
        /// </summary>
        void Flush();
    }
}
