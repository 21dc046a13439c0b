/*
 * Gathers the full detail of one device in a response: its machine and asset records, an extra
 * asset map, and lists of NIC, status and group link entries, plus a policy name kept for logging.
 */
using Melvato.BzProduct.Common;
using System.Collections.Generic;


namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--機器詳細情報用
    //-------------------------------------------------------------------------
    /// <summary>
    /// 機器情報レスポンスデータ
    /// </summary>
	public class McDetailData
	{

        /// <summary>
        /// The three lists start empty; AssetInfoExData is not created and stays null until
        /// assigned.
        /// </summary>
        public McDetailData()
        {
            //--- 初期化
            NicInfoList = new List<NicInfoData>();

            McStatusDataList = new List<MachineStatusData>();

            GroupLinkList = new List<GroupLinkData>();

        }

        /// <summary>
        /// 適用したポリシー名(Log用)
        /// </summary>
        public string PolicyName { get; set; }

        /// <summary>
        /// 機器ID
        /// </summary>
        public string DeviceId
        {
            // Derived, with no setter: it returns MachineInfoData.Mcid, or null when no machine
            // record is set, so set MachineInfoData to change it.
            get
            {
                if (MachineInfoData != null)
                {
                    return MachineInfoData.Mcid;
                }

                return null;
            }
        }


        public McInfoData MachineInfoData { set; get; }
        public AssetInfoData AssetInfoData { set; get; }

        public Dictionary<string, string> AssetInfoExData { set; get; }

        /// <summary>
        /// NIC情報配列
        /// </summary>
        [ResponseXmlList("nic_info")]
        public List<NicInfoData> NicInfoList { set; get; }

        /// <summary>
        /// 機器ステータス管理情報配列
        /// </summary>
        [ResponseXmlList("mc_status_data")]
        public List<MachineStatusData> McStatusDataList { set; get; }

        /// <summary>
        /// グループ参照情報配列
        /// </summary>
        [ResponseXmlList("group_link")]
        public List<GroupLinkData> GroupLinkList { set; get; }
    }
}
