/*
 * Describes an installer download. The tenant number and the initialize token are bound to request
 * XML elements, while the download kind and the tool number carry no XML attribute.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class InstallerDownloadRequest
    {
        [RequestXmlAttribute("tenant_no", NonRequestConvert = true)]
        public int TenantNo { get; set; }

        /// <summary>
        /// 認証状態の初期化トークン
        /// </summary>
        [RequestXmlAttribute("initialize_token")]
        public string InitializeToken { get; set; }

        /// <summary>
        /// Members take implicit values by order, 0 then 1, so reordering or inserting members
        /// changes the stored numbers.
        /// </summary>
        public enum DOWNLOAD_TYPE
        {
            INSTALLER_MAIN_MODULE, // 対象アプリのメインモジュール: /tools/710/zip/ (0)
            INSTALLER_DEFINITION, // 対象アプリのデファイン: /installer/ (1)
        }

        public DOWNLOAD_TYPE Type { get; set; }

        /// <summary>
        /// 配布ツールNo
        /// </summary>
        public long ToolNo { get; set; }
    }
}
