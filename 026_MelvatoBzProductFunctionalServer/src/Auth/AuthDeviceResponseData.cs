/*
 * Reads the device authentication reply from XML: an initialize token, the tenant number and two
 * settings. The configuration mode and the auto-assign flag arrive as plain ints, so their
 * meanings exist only in the property docs, and nothing here rejects a value outside them.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class AuthDeviceResponseData
    {
        /// <summary>
        /// 端末認証後に利用する初期化トークン
        /// </summary>
        [ResponseXmlAttribute("initialize_token")]
        public string InitializeToken { get; set; }

        /// <summary>
        /// テナント番号
        /// </summary>
        [ResponseXmlAttribute("tenant_no")]
        public int TenantNo { get; set; }

        /// <summary>
        /// エージェント初期化モード (0:初期化なし / 1:コンソール表示モード/ 2:自動承認モード)
        /// </summary>
        [ResponseXmlAttribute("agent_init_config_mode")]
        public int AgentInitConfigMode { get; set; }

        /// <summary>
        /// 資産一意IDの自動採番の有効（1：自動、0：手動）
        /// </summary>
        [ResponseXmlAttribute("asset_id_auto_assign_flag")]
        public int AssetidAutoAssignmentFlag { get; set; }
    }
}
