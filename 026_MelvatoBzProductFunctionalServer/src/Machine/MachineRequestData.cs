/*
 * Carries the inputs of a machine registration or update request as settable properties, with no
 * logic of its own. Only NicInfoList carries a RequestXml attribute, naming "nic_info" and marking
 * it as having child elements.
 */
using Melvato.BzProduct.Common;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Melvato.BzProduct.Functional.ServerInterface.Auth;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    public class MachineRequestData
    {
        public String AssetIdUpd { set; get; }
        /// <summary>
        /// Nullable, so leaving it unset (null) stays distinct from a group ID of 0.
        /// </summary>
        public long? SecchiGroupId { set; get; }
        public String MachineName { set; get; }
        public String UseStatusCode { set; get; }
        public String UseStatus { set; get; }
        public String Memo { set; get; }
        public String Imei { set; get; }
        public String Tel { set; get; }
        public String Serial { set; get; }
        public String Uuid { set; get; }
        public String HddSerialNo { set; get; }
        /// <summary>
        /// Value type with no initializer, so it reads 0 unless the caller sets it.
        /// </summary>
        public Int32 TenantNo { set; get; }
        public String InitializeToken { set; get; } = null;
        public String UserName { set; get; } = null;
        public String ExecUserName { set; get; } = null;
        public long? SyozokuGroupNo { set; get; } = null;
        [RequestXml("nic_info", HasChild =true)]
        public List<NicInfoRequestData> NicInfoList{ set;get;}
        public bool UpgradeFlag { set; get; } = false;
        public long EmployeeNo { set; get; } = 0;
        public String MachineType { set; get; } = null;
        public String VdiGuid { set; get; } = null;
        public String GpDistName { set; get; } = null;
        public String AssetIdNumberingFlag { set; get; } = null;
        /// <summary>
        /// 指定する場合はAssetIdNumberingFlagを1にしないとエラー
        /// </summary>
        public String AssetIdPrefix { set; get; } = null;
        public String CloningMode { set; get; } = null;
        /// <summary>
        /// Separate from NicInfoList and also null by default; setting one does not fill the other.
        /// </summary>
        public List<String> MacAddress { set; get; } = null;
    }
}
