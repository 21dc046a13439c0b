using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// Product結果構造体(Becky!)
    /// </summary>
    [Serializable()]
    public class BeckyResult : ProductResult
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BeckyResult() : base() { }
    };
}
