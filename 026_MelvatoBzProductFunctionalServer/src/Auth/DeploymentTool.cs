/*
 * One deployment tool entry, with its number and name read from the tool_no and tool_nm response
 * elements.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class DeploymentTool
    {
        [ResponseXmlAttribute("tool_no")]
        public long ToolNo { get; set; }

        [ResponseXmlAttribute("tool_nm")]
        public string ToolName { get; set; }
    }
}
