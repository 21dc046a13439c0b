/*
 * Receives the server's answer to the accepted step of agent initial configuration, with each
 * property read from the XML element named in its ResponseXmlAttribute. Every value arrives as a
 * string, flags included, so any parsing is left to the caller.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class AgentInitConfigAcceptedResponseData
    {
        /// <summary>
        /// AgentInitConfigData.AcceptFlagText turns a string flag of this kind into display text
        /// through BzMessageUtil.
        /// </summary>
        [ResponseXmlAttribute("accept_flag")]
        public string AcceptFlag { get; set; }

        [ResponseXmlAttribute("message")]
        public string Message { get; set; }

        [ResponseXmlAttribute("device_id")]
        public string DeviceId { get; set; }

        [ResponseXmlAttribute("asset_id_update")]
        public string AssetIdUpdate { get; set; }

        /// <summary>
        /// PC編集機能による記号入り正規表現。PC編集機能使用可能な場合のみ
        /// </summary>
        [ResponseXmlAttribute("a1")]
        public string A1 { get; set; }

        /// <summary>
        /// PC編集機能による記号不可正規表現。PC編集機能使用可能な場合のみ
        /// </summary>
        [ResponseXmlAttribute("a2")]
        public string A2 { get; set; }

        /// <summary>
        /// アプリ終了のときに必要
        /// </summary>
        [ResponseXmlAttribute("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// ロケール。ポリシー失敗メッセージの言語を決める。
        /// </summary>
        [ResponseXmlAttribute("locale")]
        public string Locale { get; set; }
    }
}
