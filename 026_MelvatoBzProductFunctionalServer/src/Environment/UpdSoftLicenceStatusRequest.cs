/*
 * Request that sends a batch of device software license status entries for update, each one a
 * McSoftLicenseStatusData.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
    //-------------------------------------------------------------------------
    //--機器ソフトライセンス状態更新リクエスト用
    //-------------------------------------------------------------------------
    /// <summary>
    /// 機器ソフトライセンス状態更新リクエスト
    /// </summary>
    public class UpdSoftLicenceStatusRequest
    {
        /// <summary>
        /// Creating the list here lets callers Add entries without assigning one first.
        /// </summary>
        public UpdSoftLicenceStatusRequest()
        {
            //--- 初期化
            ItemList = new List<McSoftLicenseStatusData>();

        }
        /// <summary>
        /// Serialized under mc_soft_license_status with HasChild set, the same form the other
        /// list-valued requests use.
        /// </summary>
        [RequestXmlAttribute("mc_soft_license_status", HasChild = true)]
        public List<McSoftLicenseStatusData> ItemList { set; get; }
    }


}
