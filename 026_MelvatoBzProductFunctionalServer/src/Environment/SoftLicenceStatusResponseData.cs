/*
 * Wraps the device software license status entries of a response, bound to the
 * mc_soft_license_status element name.
 */
using Melvato.BzProduct.Common;
using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
    //-------------------------------------------------------------------------
    //--マシンソフトウェアライセンス状態用
    //-------------------------------------------------------------------------
    /// <summary>
    /// マシンソフトウェアライセンス状態レスポンスデータ
    /// </summary>
	public class SoftLicenceStatusResponseData
	{
        /// <summary>
        /// The list starts empty, so a response with no entries reads as zero items rather than
        /// null.
        /// </summary>
        public SoftLicenceStatusResponseData()
        {
            //--- 初期化
            mcSoftLicenseStatusDataList = new List<McSoftLicenseStatusData>();
        }

        /// <summary>
        /// 機器ソフトウェアライセンス状態配列
        /// </summary>
        [ResponseXmlList("mc_soft_license_status")]
        public List<McSoftLicenseStatusData> mcSoftLicenseStatusDataList { set; get; }
	}
}
