using System;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>中継（サブサーバ）経由の通信へ切り替える必要がある場合にスローされる例外</summary>
    public class NcRelayException : NcNetworkException
    {
        public NcRelayException(string message) : base(message)
        {
        }

        public NcRelayException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
