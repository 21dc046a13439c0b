/*
 * Reads the asset ID and the cloning auto-numbering error flag from response XML elements named by
 * ResponseXmlAttribute.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class AgentInitConfigResponseData
    {
        [ResponseXmlAttribute("asset_id")]
        public string AssetId { get; set; }

        [ResponseXmlAttribute("cloning_auto_num_err_flag")]
        public string CloningAutoNumErrFlag { get; set; }
    }
}
