using System;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>通信データ（NcBaseData）の解析に失敗した場合にスローされる例外</summary>
    public class NcNetDataException : NcNetworkException
    {
        public NcNetDataException(string message) : base(message)
        {
        }

        public NcNetDataException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
