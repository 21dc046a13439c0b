using System;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>通信が強制中断（DoForcedCancellation）された場合にスローされる例外</summary>
    public class NcNetworkCancelException : NcNetworkException
    {
        public NcNetworkCancelException() : base("The communication was cancelled.")
        {
            // 中断は再試行しても同じ結果になる
            RetryAbleFlag = false;
        }
    }
}
