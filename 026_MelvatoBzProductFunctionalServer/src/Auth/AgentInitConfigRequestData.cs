/*
 * Carries the request for agent initial configuration, with each mapped property bound to an XML
 * element name by RequestXmlAttribute. It repeats the request fields of AgentInitConfigData and
 * adds the tenant number, the initialize token, the disk serial and a MAC address list sent as
 * child elements. The secondary group number is a nullable long while the primary one is a plain
 * long, so only the secondary one can be left unset rather than 0. AcceptDate has no XML attribute
 * and so is tied to no element.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    /// <summary>
    /// One instance makes one request. All members are plain auto-properties, so unset strings stay
    /// null, unset numbers stay 0 and unset dates stay DateTime.MinValue.
    /// </summary>
    public class AgentInitConfigRequestData
    {
        /// <summary>
        /// As in the other request classes, the tenant number is the one property marked
        /// NonRequestConvert.
        /// </summary>
        [RequestXmlAttribute("tenant_no", NonRequestConvert = true)]
        public int TenantNo { get; set; }

        /// <summary>
        /// The element name initialize_token matches the token returned in AuthDeviceResponseData
        /// and AuthUserResponseData.
        /// </summary>
        [RequestXmlAttribute("initialize_token")]
        public string InitializeToken { get; set; }

        /// <summary>
        /// AgentInitConfigResponseData reads an element of the same name, asset_id, from the reply.
        /// </summary>
        [RequestXmlAttribute("asset_id")]
        public string AssetId { get; set; }

        /// <summary>
        /// ※リクエスト必須。クライアント端末が生成する管理GUIDを渡してください。
        /// 管理コンソール上は、管理GUID項目に表示される
        /// </summary>
        [RequestXmlAttribute("guid")]
        public string Guid { get; set; }

        /// <summary>
        /// 管理対象資産一意IDが重複したときに
        /// 同時に更新する場合にリクエストに含む
        /// </summary>
        [RequestXmlAttribute("asset_id_update")]
        public string AssetIdUpdate { get; set; }

        /// <summary>
        /// 管理対象のOSにログインしているユーザのアカウント名
        /// </summary>
        [RequestXmlAttribute("user_name")]
        public string UserName { get; set; }

        /// <summary>
        /// 資産登録日時。yyyy/M/d HH:mm:ss形式で"登録日時"を取得して渡して下さい。
        /// 管理コンソール上は、
        /// [資産登録日]項目 → yyyy年M月d日 HH:mm
        /// [受付日]項目 → yyyy年M月d日 HH:mm
        /// </summary>
        [RequestXmlAttribute("regist_date")]
        public DateTime RegistDate { get; set; }

        /// <summary>
        /// ※
        /// プライマリグループのグループNoを渡してください。
        /// レスポンスでは、
        /// 管理対象資産が属しているプライマリグループのグループNoを返却してくる
        /// </summary>
        [RequestXmlAttribute("sy_gp_no")]
        public long SyGpNo { get; set; }

        /// <summary>
        /// セカンダリグループのグループNoを渡してください。
        /// </summary>
        [RequestXmlAttribute("se_gp_no")]
        public long? SeGpNo { get; set; }

        /// <summary>
        /// ※リクエスト必須。資産が管理対象のOSで動作している端末かどうか
        /// </summary>
        [RequestXmlAttribute("accept_flag")]
        public string AcceptFlag { get; set; }

        /// <summary>
        /// The terminal name is sent as given, with no length or character check here.
        /// </summary>
        [RequestXmlAttribute("pc_name")]
        public string PcName { get; set; }

        /// <summary>
        /// ユーザ操作によるOSログイン状態のユーザユーザ名
        /// </summary>
        [RequestXmlAttribute("exec_user_name")]
        public string ExecUserName { get; set; }

        /// <summary>
        /// OSログイン状態のユーザ（=管理対象資産の利用者）とNetAttest EPS端末情報パックを
        /// インストールした端末のログオンユーザが同一かのフラグ
        /// </summary>
        [RequestXmlAttribute("exec_user_same_flag")]
        public string ExecUserSameFlag { get; set; }

        /// <summary>
        /// 受付日時。yyyy/M/d HH:mm:ss形式で"受付日時"を取得して渡して下さい。
        /// </summary>
        [RequestXmlAttribute("reject_date")]
        public DateTime RejectDate { get; set; }

        /// <summary>
        /// 承認日時
        /// </summary>
        public DateTime AcceptDate { get; set; }

        /// <summary>
        /// ※利用ステータスの管理コード
        /// </summary>
        [RequestXmlAttribute("use_status_cd")]
        public string UseStatusCode { get; set; }

        /// <summary>
        /// The status text goes out next to its code in use_status_cd, and the two strings are not
        /// checked against each other here.
        /// </summary>
        [RequestXmlAttribute("use_status")]
        public string UseStatus { get; set; }

        /// <summary>
        /// The property is named Messsage but is bound to the element message, because the XML name
        /// comes from the attribute argument and not from the property name.
        /// </summary>
        [RequestXmlAttribute("message")]
        public string Messsage { get; set; }

        /// <summary>
        /// 資産管理登録時にID変更できる備考を受け付けられるが、
        /// 初期構成時には使用しない時に使用する
        /// </summary>
        [RequestXmlAttribute("memo")]
        public string Memo { get; set; }

        /// <summary>
        /// 社員No
        /// </summary>
        [RequestXmlAttribute("employee_no")]
        public long EmployeeNo { get; set; }

        /// <summary>
        /// 社員コード
        /// </summary>
        [RequestXmlAttribute("employee_cd")]
        public string EmployeeCode { get; set; }

        /// <summary>
        /// 社員名
        /// </summary>
        [RequestXmlAttribute("employee_name")]
        public string EmployeeName { get; set; }

        /// <summary>
        /// ハードウェアシリアル(DriveNo=0)
        /// </summary>
        [RequestXmlAttribute("hdd_serial_no")]
        public string HddSerialNo { get; set; }

        /// <summary>
        /// 端末に割り当てられたMACアドレスリスト
        /// </summary>
        [RequestXmlAttribute("mac_address", HasChild=true)]
        public List<string> MacAddress { get; set; }

        /// <summary>
        /// 資産一意IDの自動採番の有効（1：自動、0：手動）
        /// </summary>
        [RequestXmlAttribute("asset_id_numbering_flag")]
        public string AssetIdNumberingFlag { get; set; }

        /// <summary>
        /// 資産一意ID自動採番プレフィックス
        /// </summary>
        [RequestXmlAttribute("asset_id_prefix")]
        public string AssetIdPrefix { get; set; }

        /// <summary>
        /// クローニングモード(CloneToolMode.noneなど)
        /// </summary>
        [RequestXmlAttribute("cloning_mode")]
        public string CloningMode { get; set; }
    }
}
