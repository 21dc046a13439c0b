using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--資産基本情報（機器詳細情報 McDetailData の一部）
    //-------------------------------------------------------------------------
    public class AssetInfoData
    {
        /// <summary>	備考 </summary>
        public string Memo { get; set; }
    }
}
