/*
 * Carries the request for the accepted step of agent initial configuration, with each property
 * bound to an XML element name by RequestXmlAttribute. The network interfaces go as a nested list
 * of NicInfoRequestData, marked HasChild so each entry becomes a child element.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class AgentInitConfigAcceptedRequestData
    {
        /// <summary>
        /// Only the tenant number is marked NonRequestConvert, the same marking TenantNo gets in
        /// the other request classes.
        /// </summary>
        [RequestXmlAttribute("tenant_no", NonRequestConvert = true)]
        public int TenantNo { get; set; }

        /// <summary>
        /// 初期化トークン
        /// </summary>
        [RequestXmlAttribute("initialize_token")]
        public string InitializeToken { get; set; }

        [RequestXmlAttribute("guid")]
        public string Guid { get; set; }

        /// <summary>
        /// 資産登録日時。yyyy/M/d HH:mm:ss形式で渡してください。
        /// VirtualAgentのGetProductVesionのResponseDataに含まれる資産登録日を渡せばOK。
        /// </summary>
        [RequestXmlAttribute("regist_date")]
        public DateTime RegistDate { get; set; }

        /// <summary>
        /// ハードウエアシリアル(DriveNo=0)
        /// </summary>
        [RequestXmlAttribute("hdd_serial_no")]
        public string HddSerialNo { get; set; }

        /// <summary>
        /// ネットワークインターフェース情報
        /// </summary>
        [RequestXmlAttribute("nic_info", HasChild = true)]
        public List<NicInfoRequestData> NicInfoList { get; set; }
    }
}
