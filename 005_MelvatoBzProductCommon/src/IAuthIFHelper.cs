using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 認証通信用ヘルパーインターフェイス定義
    /// エージェント本体が外部から利用するインターフェイス
    /// </summary>
    public interface IAuthIFHelper
    {
        /// <summary>
        /// ローカル公開インターフェイスを設定する
        /// </summary>
        /// <param name="agentLocalControl">エージェント本体が外部に公開するインターフェイス</param>
        void SetAgentLocalControl(IAgentLocalControl agentLocalControl);

        /// <summary>
        /// 再認証実行
        /// </summary>
        /// <returns>実行結果</returns>
        bool Reactivation();

        /// <summary>
        /// 新規デバイス認証通信を実行し、結果がtrueならばConfigをレジストリに書き込む。
        /// </summary>
        /// <returns>サーバーからの応答</returns>
        BzResponse AuthDevice();

        /// <summary>
        /// 定期アクティベーションを実行し、結果がtrueならばConfigをレジストリに書き込む。
        /// </summary>
        /// <returns>サーバーからの応答</returns>
        BzResponse PeriodicActivation();
    }
}
