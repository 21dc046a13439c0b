using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--資産基本情報の追加情報の一覧（MachineIF.GetAssetInfoExData の結果）
    //-------------------------------------------------------------------------
    [Serializable]
    public class AssetInfoExDataList : BzBaseData
    {
        /// <summary>
        /// The list starts empty, never null.
        /// </summary>
        public AssetInfoExDataList()
        {
            assetInfoExList = new List<AssetInfoExData>();
        }

        /// <summary>
        /// Returns the runtime type name, as the other server-interface data classes do.
        /// </summary>
        protected override string GetDataModelName()
        {
            return this.GetType().Name;
        }

        // 受信した結果を規定値に戻す
        protected override void ClearInData()
        {
            this.assetInfoExList = new List<AssetInfoExData>();
        }

        /// <summary>	追加情報一覧 </summary>
        public List<AssetInfoExData> assetInfoExList { get; set; }
    }
}
