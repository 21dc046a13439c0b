using System.Collections.Generic;

namespace Melvato.Net
{
    /// <summary>
    /// 接続相手の認証処理。NcCommunicationServer.AuthenticationConnectedPartnerMethod に設定すると、
    /// 認証要求（Protocol/Certification）ごとに呼び出され、成功の応答を返した相手だけが認証済みになる。
    /// </summary>
    /// <param name="ncp">接続相手</param>
    /// <param name="cerInfo">相手が送ってきた認証情報</param>
    /// <returns>認証結果の応答（エラーの応答はそのまま相手に返される）</returns>
    public delegate NcResponse AuthenticationConnectedPartner(NcConnectedPartner ncp, Dictionary<string, string> cerInfo);
}
