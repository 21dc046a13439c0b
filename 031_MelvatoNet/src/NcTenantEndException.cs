using System;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>契約（テナント）が終了しているためサーバが接続を受け付けない場合にスローされる例外</summary>
    public class NcTenantEndException : NcNetworkException
    {
        public NcTenantEndException(string message) : base(message)
        {
            // 契約終了は再試行しても解消しない
            RetryAbleFlag = false;
        }
    }
}
