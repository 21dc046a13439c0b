using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--資産基本情報の追加情報（GET/INS/UPD/DEL_ASSET_INFO_EX_DATA）
    //-------------------------------------------------------------------------
    [Serializable]
    public class AssetInfoExData : BzBaseData
    {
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
            this.AssetNo = 0;
            this.AssetKey = String.Empty;
            this.AssetKeyName = String.Empty;
            this.AssetValue = String.Empty;
            this.InfoExFlag = String.Empty;
        }

        /// <summary>	資産番号 </summary>
        public long AssetNo { get; set; }
        /// <summary>	資産キー </summary>
        public string AssetKey { get; set; }
        /// <summary>	資産キー名称 </summary>
        public string AssetKeyName { get; set; }
        /// <summary>	値 </summary>
        public string AssetValue { get; set; }
        /// <summary>	追加情報フラグ </summary>
        public string InfoExFlag { get; set; }
    }
}
