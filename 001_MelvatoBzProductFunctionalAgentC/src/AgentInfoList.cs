/*
 * Serializable list of AgentInfo entries built on NcBaseDataList. It adds a way to reset run state
 * between uses, plus internal hooks that let AgentRequestData write and read the list inside its
 * own byte stream.
 */
using Melvato.Net;
using System;
using System.Collections.Generic;
using System.IO;

namespace Melvato.BzProduct.Functional.AgentController
{
    #region AgentInfoListクラス
    /// <summary>
    /// AgentInfoList
    /// </summary>
    [Serializable]
    public class AgentInfoList : NcBaseDataList<AgentInfo>
    {
        #region Privateメソッド
        /// <summary>
        /// Uses the runtime type name, so a subclass reports its own name rather than
        /// AgentInfoList.
        /// </summary>
        protected override string GetDataModelName() { return this.GetType().Name; }

        protected override void ClearInData()
        {
            base.ClearInData();
        }
        #endregion

        #region Publicメンバ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AgentInfoList() : base() { }

        /// <summary>
        /// 列挙からのコンストラクタ
        /// </summary>
        /// <param name="values">データ列挙</param>
        public AgentInfoList(IEnumerable<AgentInfo> values) : base(values) { }

        /// <summary>
        /// 実行状態のクリア
        /// </summary>
        public void ClearRunState()
        {
            foreach (AgentInfo aginfo in this)
            {
                // Each agent goes back to the Request state with no response, so the list can be
                // sent again without stale results.
                aginfo.SetState(AgentInfo.RunState.Request);
                aginfo.Response = null;
            }
        }


        internal void SerializationData(MemoryStream ms, BinaryWriter bwriter)
        {
            SerializationDataToBytes(ms,bwriter);
        }
        internal void DeserializationData(MemoryStream ms, BinaryReader breader)
        {
            DeserializationBytesToData(ms, breader);
        }
        #endregion
    }
    #endregion
}
