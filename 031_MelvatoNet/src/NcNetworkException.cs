using System;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>ネットワーク通信で発生する例外の基底クラス</summary>
    public class NcNetworkException : NcException
    {
        public NcNetworkException(string message) : base(message)
        {
        }

        public NcNetworkException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
