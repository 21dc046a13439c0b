/*
 * Exception type derived from NcUtilException that carries a message, optionally together with the
 * exception that caused it; both constructors only pass their arguments on to the base class.
 */
using System;

namespace Melvato.Util {
    public class NcInvalidArgumentException : NcUtilException {
        /// <summary>
        /// メッセージを指定したインスタンスを生成するコンストラクターです。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public NcInvalidArgumentException(string message) : base(message) {
        }

        /// <summary>
        /// メッセージと原因を表す例外を指定したインスタンスを生成するコンストラクターです。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        /// <param name="innerException">エラーの原因となった例外。</param>
        public NcInvalidArgumentException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
