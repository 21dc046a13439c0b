/*
 * Serializable data model holding the agent's processing state on top of BzBaseData, which takes
 * its model name and clearing behaviour from the two overrides.
 */
using System;

namespace Melvato.BzProduct.Functional.QuickUpdate
{
    /// <summary>
    /// エージェントの状態を保持するクラス
    /// </summary>
    [Serializable()]
    public class AgentStatus : Common.BzBaseData
    {
        #region プロパティ
        /// <summary>
        /// エージェントの処理状態
        /// </summary>
        public AgentProcessStatus ProcessStatus { get; set; }

        #endregion


        /// <summary>
        /// エージェントの処理状態定義
        /// </summary>
        public enum AgentProcessStatus
        {
            /// <summary>
            /// As the first and only member, NoAnything is 0, the default of ProcessStatus on a new
            /// instance.
            /// </summary>
            NoAnything  // 何もしていない
        }

        /// <summary>
        /// オブジェクト名取得
        /// </summary>
        protected override string GetDataModelName()
        {
            return "AgentStatus";
        }

        /// <summary>
        /// 保持しているデータをクリア
        /// </summary>
        protected override void ClearInData()
        {
            // Resets to the only state defined.
            ProcessStatus = AgentProcessStatus.NoAnything;
        }
    }
}
