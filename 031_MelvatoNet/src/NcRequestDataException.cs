using System;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>処理依頼（NcRequest）のデータが処理できない場合にスローされる例外</summary>
    public class NcRequestDataException : NcNetworkException
    {
        public NcRequestDataException(string message) : base(message)
        {
        }

        public NcRequestDataException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
