namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 処理IDs
    /// </summary>
    public enum BzProcessCode
    {
        //サーバ
        /// <summary>
        /// 基本処理
        /// </summary>
        ServerBasicProcessing = 300,
        /// <summary>
        /// 拡張処理基盤
        /// </summary>
        ServerExpansionProcessBase = 310,
        //コンソール
        /// <summary>
        /// 基本処理
        /// </summary>
        ConsoleBasicProcessing = 400,
        /// <summary>
        /// 拡張処理基盤
        /// </summary>
        ConsoleExpansionProcessBase = 410,
        //エージェント
        /// <summary>
        /// 基本処理
        /// </summary>
        AgentBasicProcessing = 500,
        /// <summary>
        /// 拡張処理基盤
        /// </summary>
        AgentExpansionProcessBase = 510,      
    }

}
