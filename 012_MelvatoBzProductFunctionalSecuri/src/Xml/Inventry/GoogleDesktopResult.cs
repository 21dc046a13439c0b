using System;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// Product結果構造体(GoogleDesktop)
    /// </summary>
    [Serializable()]
    public class GoogleDesktopResult
    {
        /// <summary>
        /// 結果   true:正常取得, false:異常
        /// </summary>
        [XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// MessageId
        /// </summary>
        [XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// インストールの有無
        /// </summary>
        [XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// 有効状態のGD関連サービスの数です
        /// </summary>
        [XmlElement("EnabledServices")]
        public int EnabledServices { get; set; }
    };

}
