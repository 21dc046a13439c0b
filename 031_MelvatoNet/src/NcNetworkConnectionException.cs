using System;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>サーバとの接続（セッション確立）に失敗した場合にスローされる例外</summary>
    public class NcNetworkConnectionException : NcNetworkException
    {
        public NcNetworkConnectionException(string message) : base(message)
        {
        }

        public NcNetworkConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
