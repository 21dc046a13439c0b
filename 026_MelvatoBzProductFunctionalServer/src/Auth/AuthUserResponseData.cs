/*
 * Reads the user authentication reply from XML: the tenant number, an initialize token, an update
 * server URL, an agent checksum and a list of deployment tools.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class AuthUserResponseData
    {
        public AuthUserResponseData()
        {
            // The list starts empty, so a new instance never holds null here.
            DeploymentTool = new List<Auth.DeploymentTool>();
        }

        [ResponseXmlAttribute("tenant_no")]
        public int TenantNo { get; set; }

        [ResponseXmlAttribute("initialize_token")]
        public string InitializeToken { get; set; }

        [ResponseXmlAttribute("update_server_url")]
        public string UpdateServerUrl { get; set; }

        [ResponseXmlAttribute("check_sum_agent")]
        public string CheckSumAgent { get; set; }

        [ResponseXmlListAttribute("deployment_tool_info")]
        public List<Auth.DeploymentTool> DeploymentTool { get; set; }
    }
}
