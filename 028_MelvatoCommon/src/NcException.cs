using System;

using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// Nebula共通フレームワーク内で発生する例外の基底クラスです。
    /// </summary>
    public class NcException : Exception
    {
        /// <summary>
        /// 再試行可能フラグ
        /// </summary>
        private bool retryAbleFlag = true;

        /// <summary>
        /// リトライ処理が可能かどうかを設定します。
        /// </summary>
        public bool RetryAbleFlag
        {
            // Defaults to true, so every exception counts as retryable unless a thrower clears it.
            set
            {
                retryAbleFlag = value;
            }
            get
            {
                return retryAbleFlag;
            }
        }

        /// <summary>
        /// Nebulaで発生する共通フレームワーク内の例外クラスです。
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        public NcException(string message) : base(message)
        {
        }

        /// <summary>
        /// Nebulaで発生する共通フレームワーク内の例外クラスです。
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="innerException">内部例外オブジェクト
        /// </param>
        public NcException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }

}
