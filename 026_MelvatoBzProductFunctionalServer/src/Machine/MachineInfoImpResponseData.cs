using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{

    //-------------------------------------------------------------------------
    //--機器情報取込用
    //-------------------------------------------------------------------------
    public class MachineInfoImpResponseData
    {
        /// <summary>
        /// 機器ID
        /// </summary>
        public string DeviceId{get;set;}

        /// <summary>
        /// 複製元機器ID
        /// </summary>
        public int SrcMcid { get; set; }

        /// <summary>
        /// 登録日
        /// </summary>
        public DateTime SrcUpdateDate { get; set; }
    }


}
