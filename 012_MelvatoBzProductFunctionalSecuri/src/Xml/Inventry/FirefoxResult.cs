using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// Product結果構造体(Firefox)
    /// </summary>
    [Serializable()]
    public class FirefoxResult : ProductResult
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FirefoxResult() : base() { }
    };
}
