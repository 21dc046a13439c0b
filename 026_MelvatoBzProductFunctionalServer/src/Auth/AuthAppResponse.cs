/*
 * Reads the application authentication reply from XML: a token for later server calls, the tenant
 * number and a list of tenant service options. No constructor creates that list, so it stays null
 * until assigned.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class AuthAppResponse
    {
        /// <summary>
        /// 認証サーバへの通信に使用するトークン
        /// </summary>
        [ResponseXmlAttribute("app_token")]
        public string AppToken { get; set; }

        /// <summary>
        /// テナント番号<br />
        /// ※管理対象端末用の通信IFのお馴染み
        /// </summary>
        [ResponseXmlAttribute("tenant_no")]
        public int TenantNo { get; set; }

        /// <summary>
        /// テナント契約オプション
        /// </summary>
        [ResponseXmlListAttribute("service_option")]
        public List<TenantServiceOption> ServiceOptionList { get; set; }
    }
}
