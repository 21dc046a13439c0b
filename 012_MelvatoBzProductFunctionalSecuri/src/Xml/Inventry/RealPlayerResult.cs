using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// Product結果構造体(RealPlayer)
    /// </summary>
    [Serializable()]
    public class RealPlayerResult : ProductResult
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RealPlayerResult() : base() { }
    };
}
