/*
 * Proxy settings serialized inside the Proxy element. A new instance starts with UseProxy 0 and
 * port 8080, and XmlSerializer keeps those values when the element is missing.
 */
using System;
namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml
{
    [System.Serializable]
    public class LansaTraXmlProxy
    {
        public LansaTraXmlProxy()
        {
            UseProxy = 0;
            // default setting.
            ProxyURLPort = 8080;
        }
        /// <summary>
        /// Use Proxy
        /// </summary>
        public int UseProxy { get; set; }
        public int UseIE { get; set; }
        public string ProxyURL { get; set; }
        public int ProxyURLPort { get; set; }
        public string ProxyUser { get; set; }
        public string ProxyPassword { get; set; }
    }
}
