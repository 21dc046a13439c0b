using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--機器情報登録/認証なしリクエスト用
    //-------------------------------------------------------------------------
    public class AddMcWithoutAuthRequestData
    {


        /// <summary>
        /// These strings default to empty rather than null, so an unset value is still sent as an
        /// empty value. The nullable numbers, the other strings and NicInfoDataList are not
        /// initialised and stay null until set.
        /// </summary>
        public AddMcWithoutAuthRequestData()
        {
            AssetId = string.Empty;
            Registrant = string.Empty;
            PcName = string.Empty;
            // RiHaderNumber is named this way on purpose to match the spelling used in
            // OsStateRequestData and MachineStatusData.
            RiHaderNumber = string.Empty;
            ManufacturerName = string.Empty;
        }

        /// <summary>
        /// 資産ID
        /// </summary>
        public string AssetId { set; get; }

        /// <summary>
        /// 設定グループ番号(未指定時は設定しない)
        /// </summary>
        public long? SetGpNo { get; set; }

        /// <summary>
        /// 登録者
        /// </summary>
        public string Registrant { get; set; }

        /// <summary>
        /// OS種別
        /// </summary>
        public int? OsKind { set; get; }
        /// <summary>
        /// 機器名
        /// </summary>
        public string PcName { set; get; }

        /// <summary>
        /// シリアル番号
        /// </summary>
        public string RiHaderNumber { set; get; }
        /// <summary>
        /// 製造元
        /// </summary>
        public string ManufacturerName { set; get; }
        /// <summary>
        /// グループ番号
        /// </summary>
        public long? GpNo { get; set; }
        /// <summary>
        /// グループカテゴリ番号
        /// </summary>
        public long? GpCategoryNo { get; set; }

        /// <summary>
        /// 利用用途
        /// </summary>
        public string HowToUse { set; get; }

        /// <summary>
        /// OS名
        /// </summary>
        public string OsName { set; get; }

        /// <summary>
        /// クローン元機器ID
        /// </summary>
        public int? SrcMcid { get; set; }
        /// <summary>
        /// クローン元登録日
        /// </summary>
        public DateTime SrcUpdateDate { get; set; }

        //--- ネットワーク情報
        [RequestXmlAttribute("nic_info_data", HasChild = true)]
        public List<NicInfoDataRequestData> NicInfoDataList { get; set; }

        /// <summary>
        /// 機器区分
        /// </summary>
        public string machineType { get; set; }

        /// <summary>
        /// VDI情報
        /// </summary>
        public string VdiGuid { get; set; }

    }
}
