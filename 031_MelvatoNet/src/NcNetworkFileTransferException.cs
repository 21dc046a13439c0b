using System;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>ファイル転送に失敗した場合にスローされる例外</summary>
    public class NcNetworkFileTransferException : NcNetworkException
    {
        public NcNetworkFileTransferException(string message) : base(message)
        {
        }

        public NcNetworkFileTransferException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
