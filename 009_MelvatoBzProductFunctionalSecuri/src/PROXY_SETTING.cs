/*
 * Holds one proxy configuration as plain fields: a type code, address and port strings for each
 * protocol, a flag for sharing the HTTP proxy, and an auto-config URL.
 */
using Newtonsoft.Json;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    struct PROXY_SETTING
    {
        public int proxyType;
        public string httpAddress;
        public string httpPortNum;
        public string httpsAddress;
        public string httpsPortNum;
        public string ftpAddress;
        public string ftpPortNum;
        public string socksAddress;
        public string socksPortNum;
        public bool shareHttpProxy;
        public string autoConfigUrl;
    }
}
