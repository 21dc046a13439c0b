using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    /// <summary>
    /// 提供する行動の共通基底.
    /// </summary>
    public interface IAgentBehaviour
    {
        /// <summary>
        /// 動作名を取得する。
        /// </summary>
        string Name { get; }

        /// <summary>エージェントへの要求</summary>
        /// <remarks>
        /// [Do]実行条件を添えて、エージェントに行うべき行動を要求する。
        /// </remarks>
        AgentRequest How { get; set; }

        /// <summary>エージェント一覧</summary>
        /// <remarks>
        /// [Who]送信先データを提供する。
        /// </remarks>
        AgentInfoList Who { get; set; }

        /// <summary>必要な情報を設定する</summary>
        /// <param name="request"><see cref="AgentRequest"/></param>
        void Initialize(ref AgentRequest request);

        /// <summary>送信処理</summary>
        /// <remarks>
        /// [Does]実際にエージェントに送る。
        /// </remarks>
        NcResponse Execute();
    }
}
