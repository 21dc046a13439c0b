namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
    //-------------------------------------------------------------------------
    //--機器機能状態拡張情報用
    //-------------------------------------------------------------------------
    public class MachineFunctionStateExData
    {
        /// <summary> キー </summary>
        public string MfKey { get; set; }
        /// <summary> インデックス </summary>
        public int MfIndex { get; set; }
        /// <summary> 値 </summary>
        public string MfValue { get; set; }
    }
}
