namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    using System;
    using System.Collections.Generic;
    using Melvato.BzProduct.Common;

    /// <summary>
    /// クライアント台帳登録リクエストデータ
    /// </summary>
    public class UpdMcWithoutAuthRequestData
    {
        #region DeviceId

        /// <summary>端末固有ID</summary>
        public string DeviceId { get; set; }

        #endregion DeviceId

        #region OsKind

        /// <summary>OS種別</summary>
        public int OsKind { get; set; }

        #endregion OsKind

        #region PcName

        /// <summary>PC名</summary>
        public string PcName { get; set; }

        #endregion PcName

        #region RiHaderNumber

        /// <summary>筐体番号</summary>
        public string RiHaderNumber { get; set; }

        #endregion RiHaderNumber

        #region ManufacturerName

        /// <summary>製造元名</summary>
        public string ManufacturerName { get; set; }

        #endregion ManufacturerName

        #region HowToUse

        /// <summary>使用状況ステータスコード</summary>
        public string HowToUse { get; set; }

        #endregion HowToUse

        #region OsName

        /// <summary>OS名</summary>
        public string OsName { get; set; }

        /// <summary>初期登録元台帳ID</summary>
        public int? SrcMcid { get; set; }

        /// <summary>元台帳更新日時（初期登録用）</summary>
        public DateTime SrcUpdateDate { get; set; }

        #endregion OsName

        #region AssetId

        /// <summary>資産ID</summary>
        public string AssetId { get; set; }

        #endregion AssetId

        #region NIC情報

        /// <summary>NIC情報リスト</summary>
        [RequestXml("nic_info_data", HasChild = true)]
        public List<NicInfoDataRequestData> NicInfoDataList { get; set; }

        #endregion NIC情報

        #region マシンタイプ

        /// <summary>マシンタイプ</summary>
        public string MachineType { get; set; }

        #endregion マシンタイプ

        #region VDIのuuid

        /// <summary>VDIのuuid</summary>
        public string VdiGuid { get; set; }

        #endregion VDIのuuid
    }
}
