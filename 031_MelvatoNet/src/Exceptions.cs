/*
 * Defines three network exception types for a lost connection, a protocol error and an error that
 * stops further operation. Each derives from NcNetworkException and adds no state of its own, so a
 * caller can catch the shared base or one specific kind.
 */
using System;

namespace Melvato.Net
{
    /// <summary>ネットワークが切れた場合にスローされる例外</summary>
    public class NcNetworkDisconnectedException : NcNetworkException
    {
        public NcNetworkDisconnectedException(string message) : base(message)
        {
        }
        /// <summary>
        /// Hands the lower-level exception to the base constructor together with the message.
        /// </summary>
        public NcNetworkDisconnectedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>プロトコルエラーが発生した場合にスローされる例外</summary>
    public class NcNetworkProtocolException : NcNetworkException
    {
        public NcNetworkProtocolException(string message) : base(message)
        {
        }
        public NcNetworkProtocolException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
    /// <summary>継続動作に支障が生じる致命的なエラーが発生した場合にスローされる例外</summary>
    public class NcNetworkFatalException : NcNetworkException
    {
#pragma warning disable CS1591 // 非表示の XML コメントがありません
        public NcNetworkFatalException(string message) : base(message)
#pragma warning restore CS1591 // 非表示の XML コメントがありません
        {
        }
#pragma warning disable CS1591 // 非表示の XML コメントがありません
        public NcNetworkFatalException(string message, Exception innerException) : base(message, innerException)
#pragma warning restore CS1591 // 非表示の XML コメントがありません
        {
        }
    }
}
