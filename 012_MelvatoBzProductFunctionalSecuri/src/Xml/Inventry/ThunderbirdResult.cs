using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// Product結果構造体(Thunderbird)
    /// </summary>
    [Serializable()]
    public class ThunderbirdResult : ProductResult
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThunderbirdResult() : base() { }
    };
}
