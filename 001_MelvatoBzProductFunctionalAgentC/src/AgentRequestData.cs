/*
 * Bundles one AgentRequest, the list of target agents and a wait flag into a single serializable
 * payload. Serialization writes a version byte, then a presence marker for the request followed by
 * its bytes through the request's internal hook. The list is written the same way, and the wait
 * flag comes last. Deserialization reads the same sequence and builds fresh objects for any part
 * marked present.
 */
using Melvato.BzProduct.Common;
using Melvato.Net;
using System;
using System.IO;

namespace Melvato.BzProduct.Functional.AgentController
{
    #region AgentRequestDataクラス
    /// <summary>
    /// AgentRequestData
    /// </summary>
    [Serializable]
    public class AgentRequestData : NcBaseData
    {
        protected override string GetDataModelName() { return "AgentRequestData"; }

        #region プロパティ
        /// <summary>
        /// エージェント要求情報
        /// </summary>
        public AgentRequest Request { get; set; }

        /// <summary>
        /// エージェント情報リスト
        /// </summary>
        public AgentInfoList List { get; set; }

        /// <summary>
        /// 同期可否
        /// </summary>
        public bool IsWait { get; set; }

        /// <summary>
        /// ターゲット数
        /// </summary>
        public int TargetCount
        {
            get
            {
                // Without a list there are zero targets rather than an exception.
                if (this.List != null)
                {
                    return List.Count;
                }
                return 0;
            }
        }
        #endregion

        #region Privateメソッド
        protected override void ClearInData()
        {
            Request = null;
            List = null;
            IsWait = false;
        }

        protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
        {
            // Version
            bwriter.Write((byte)1);

            // Marker 48 means no request follows and 49 means request bytes follow; the list uses
            // 64 and 65 in the same way.
            if (Request == null)
            {
                bwriter.Write((byte)48);
            }
            else
            {
                bwriter.Write((byte)49);
                Request.SerializationData(ms, bwriter);
            }

            if (List == null)
            {
                bwriter.Write((byte)64);
            }
            else
            {
                bwriter.Write((byte)65);
                List.SerializationData(ms, bwriter);
            }

            WriteBool(bwriter, this.IsWait);
        }

        protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
        {
            // Version
            breader.ReadByte();

            // Requestデータ
            if (breader.ReadByte() == 48)
            {
                // Only the exact absent marker counts as absent; any other byte is read as a
                // present request.
                Request = null;
            }
            else
            {
                // A fresh instance is needed so that the request's deserializer adds attributes to
                // an empty map.
                Request = new AgentRequest();
                Request.DeserializationData(ms, breader);
            }

            // Listデータ
            if (breader.ReadByte() == 64)
            {
                List = null;
            }
            else
            {
                List = new AgentInfoList();
                List.DeserializationData(ms, breader);
            }

            IsWait = ReadBool(breader);
            return null;
        }

        protected override int GetGuessDataLengthOfSerialization()
        {
            // Adds one byte for the version to each present part's own guess, so an empty payload
            // gives an estimate of 1 byte.
            return 1
                + (Request == null ? 0 : Request.GetGuessDataLength())
                + (List == null ? 0 : ((NcBaseData)List).GetGuessDataLength())
                ;
        }
        #endregion

        #region Publicメンバ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AgentRequestData() : base() {}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ar">エージェント要求情報</param>
        /// <param name="aglist">エージェント情報リスト</param>
        /// <param name="isWait">同期可否</param>
        public AgentRequestData(AgentRequest ar, AgentInfoList aglist, bool isWait)
        {
            // Stores the given objects directly, so later changes to ar or aglist show up in this
            // payload.
            this.Request = ar;
            this.List = aglist;
            this.IsWait = isWait;
        }
        #endregion
    }
    #endregion
}
