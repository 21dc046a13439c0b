/*
 * Holds one agent initial-configuration record that works in both directions. Properties with
 * RequestXmlAttribute give the XML element names for the outgoing request, and the group name and
 * secondary group properties with ResponseXmlAttribute are read back from the reply.
 * IsAgentInitData and AcceptDate carry no XML attribute, so only code sets and reads them. Nothing
 * here checks the values the property docs mark as required, so callers must fill them before
 * sending. AcceptFlagText derives display text from AcceptFlag on each read, and OutputDebugData
 * dumps most fields to the debug log when debug logging is on.
 */
using System;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Util;
using System.Globalization;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    /// <summary>
    /// エージェント初期構成リクエスト情報、および、結果返却を担当するクラス
    /// ※Getで取得プロパティは、結果返却モードのみ値を持つプロパティとなる
    /// 　 Setを公開しているデータは、リクエストするにあたり必ず値を設定してもらう
    /// </summary>
    public class AgentInitConfigData
    {
        /// <summary>
        /// エージェント初期構成データかどうか
        /// </summary>
        public bool IsAgentInitData { get; set; }

        #region リクエスト情報

        /// <summary>
        /// 受付フラグが受付中（1)の場合リクエストに含む
        /// </summary>
        [RequestXmlAttribute("asset_id")]
        public string AssetId { get; set; }

        /// <summary>
        /// ※リクエスト必須。クライアント端末が生成する管理GUIDを渡してください。
        /// 　管理コンソール上は、管理GUID項目に表示される
        /// </summary>
        [RequestXmlAttribute("guid")]
        public string Guid { get; set; }

        /// <summary>
        /// 管理対象資産一意IDが重複したときに同時に更新する場合にリクエストに含む必要がある
        /// </summary>
        [RequestXmlAttribute("asset_id_update")]
        public string AssetIdUpdate { get; set; }

        /// <summary>
        /// 管理対象のOSにログインしているユーザのアカウント名
        /// ※RejectDateに値が存在する場合は必須。
        ///   資産登録時に管理対象PCで使用したアカウント名を渡してください。
        /// </summary>
        [RequestXmlAttribute("user_name")]
        public string UserName { get; set; }

        /// <summary>
        /// RejectDateに値が存在する場合は必須。
        /// 資産登録日時。yyyy/M/d HH:mm:ss形式で"登録日時"を取得して渡してください。
        /// 管理コンソール上は、<br />
        /// [資産登録日]項目 → yyyy年M月d日 HH:mm<br />
        /// [受付日]項目 → yyyy年M月d日 HH:mm
        /// </summary>
        [RequestXmlAttribute("regist_date")]
        public DateTime RegistDate { get; set; }

        /// <summary>
        /// ※リクエスト時は必須。プライマリグループのグループNoを渡してください
        /// 　レスポンスでは、管理対象資産が属している前回のプライマリグループのグループNoを返却してくる
        /// </summary>
        [RequestXmlAttribute("sy_gp_no")]
        public long SyGpNo { get; set; }

        /// <summary>
        /// ※リクエスト必須。資産が管理対象のOSで動作している端末かどうか
        /// </summary>
        [RequestXmlAttribute("accept_flag")]
        public string AcceptFlag { get; set; }

        /// <summary>
        /// ※リクエスト必須。管理対象OSが動作している端末名
        /// </summary>
        [RequestXmlAttribute("pc_name")]
        public string PcName { get; set; }

        /// <summary>
        /// ユーザ操作によるOSログイン状態のユーザユーザ名
        /// </summary>
        [RequestXmlAttribute("exec_user_name")]
        public string ExecUserName { get; set; }

        /// <summary>
        /// OSログイン状態のユーザ（=管理対象資産の利用者）と
        /// NetAttest EPS端末情報パックをインストールした端末のログオンユーザが同一かのフラグ
        /// </summary>
        [RequestXmlAttribute("exec_user_same_flag")]
        public string ExecUserSameFlag { get; set; }

        /// <summary>
        /// RejectDateに値が存在する場合は必須。
        /// 受付日時。yyyy/M/d HH:mm:ss形式で"受付日時"を取得して渡してください。
        /// </summary>
        [RequestXmlAttribute("reject_date")]
        public DateTime RejectDate { get; set; }

        /// <summary>
        /// 承認日時
        /// </summary>
        public DateTime AcceptDate { get; set; }

        /// <summary>
        /// ※リクエスト必須。利用ステータスの管理コード
        /// </summary>
        [RequestXmlAttribute("use_status_cd")]
        public string UseStatusCode { get; set; }

        /// <summary>
        /// ※リクエスト必須。利用ステータス
        /// </summary>
        [RequestXmlAttribute("use_status")]
        public string UseStatus { get; set; }

        /// <summary>
        /// ※リクエスト必須。管理サーバにより識別されたAssetId。
        /// </summary>
        [RequestXmlAttribute("device_id")]
        public string DeviceId { get; set; }

        /// <summary>
        /// ※リクエスト必須
        /// </summary>
        [RequestXmlAttribute("message")]
        public string Message { get; set; }

        /// <summary>
        /// 受付時に、受付コンソールに表示する備考。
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
        #endregion
        #region レスポンス情報

        /// <summary>
        /// プライマリグループのグループ名称。<br />
        /// 端末配布機能を使用にする場合のみ有効になる。
        /// </summary>
        [ResponseXmlAttribute("sy_gp_name")]
        public string SyGpName { get; set; }

        /// <summary>
        /// セカンダリグループのグループNo<br />
        /// 端末配布機能を使用にする場合のみ有効になる。
        /// </summary>
        [ResponseXmlAttribute("se_gp_no")]
        public long SeGpNo { get; set; }

        /// <summary>
        /// セカンダリグループのグループ名称。<br />
        /// 端末配布機能を使用にする場合のみ有効になる。
        /// </summary>
        [ResponseXmlAttribute("se_gp_name")]
        public string SeGpName { get; set; }

        /// <summary>
        /// 受付フラグの表示テキスト
        /// </summary>
        public string AcceptFlagText
        {
            // Nothing is cached: each read calls BzMessageUtil.GetInitConfigAcceptFlagText again
            // with the current AcceptFlag, so the text follows any later change to the flag. With
            // no setter and no XML attribute, this property is never filled from a response.
            get
            {
                // A null or unknown AcceptFlag is passed through unchanged, and BzMessageUtil
                // alone decides what text comes back for it.
                return BzMessageUtil.GetInitConfigAcceptFlagText(AcceptFlag);
            }
        }

        #endregion
        /// <summary>
        /// デバッグログ
        /// </summary>
        public void OutputDebugData()
        {
            // The current method is captured once and passed to every Debug call, so each log line
            // is tagged with OutputDebugData as its source.
            MethodBase method = MethodInfo.GetCurrentMethod();
            // When debug logging is off the whole block is skipped, so none of the formatting and
            // ToString calls below run in normal operation.
            if (NcLogger.ValidDebug())
            {
                // String fields go through StringUtil.GetDebugString rather than straight into the
                // format, so one helper decides how null or empty values are rendered on every
                // line.
                NcLogger.Debug(method, "OutputDebugData AssetId={0}", StringUtil.GetDebugString(this.AssetId));
                NcLogger.Debug(method, "OutputDebugData PcName={0}", StringUtil.GetDebugString(this.PcName));
                // Only RegistDate is formatted here with a fixed pattern and the invariant
                // culture, so this log line does not change with the thread culture. The pattern
                // pads month and day to two digits, unlike the yyyy/M/d form the request expects.
                NcLogger.Debug(method, "OutputDebugData RegistDate={0}", this.RegistDate.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo));
                // The GUID is logged through the same helper; the docs require it for the request,
                // but an empty value is still written here rather than rejected.
                NcLogger.Debug(method, "OutputDebugData GUID={0}", StringUtil.GetDebugString(this.Guid));
                NcLogger.Debug(method, "OutputDebugData MESSAGE={0}", StringUtil.GetDebugString(this.Message));
                // The raw AcceptFlag code is logged, not AcceptFlagText, so this line shows the
                // value that is actually sent.
                NcLogger.Debug(method, "OutputDebugData AcceptFlag={0}", StringUtil.GetDebugString(AcceptFlag));
                NcLogger.Debug(method, "OutputDebugData SyGpName={0}", StringUtil.GetDebugString(this.SyGpName));
                NcLogger.Debug(method, "OutputDebugData SeGpName={0}", StringUtil.GetDebugString(this.SeGpName));
                // Group numbers are long values, so ToString never yields null, and an unset group
                // number reaches GetDebugString as the text 0.
                NcLogger.Debug(method, "OutputDebugData SyGpNo={0}", StringUtil.GetDebugString(this.SyGpNo.ToString()));
                NcLogger.Debug(method, "OutputDebugData SeGpNo={0}", StringUtil.GetDebugString(this.SeGpNo.ToString()));
                NcLogger.Debug(method, "OutputDebugData UserName={0}", StringUtil.GetDebugString(this.UserName));
                NcLogger.Debug(method, "OutputDebugData ExecUserName={0}", StringUtil.GetDebugString(this.ExecUserName));
                NcLogger.Debug(method, "OutputDebugData ExecUserSameFlag={0}", StringUtil.GetDebugString(this.ExecUserSameFlag));
                NcLogger.Debug(method, "OutputDebugData UseStatusCode={0}", StringUtil.GetDebugString(this.UseStatusCode));
                NcLogger.Debug(method, "OutputDebugData UseStatus={0}", StringUtil.GetDebugString(this.UseStatus));
                NcLogger.Debug(method, "OutputDebugData AssetIdUpdate={0}", StringUtil.GetDebugString(this.AssetIdUpdate));
                // RejectDate and AcceptDate use DateUtil.GetDebugString instead of the fixed
                // pattern used for RegistDate, so that helper decides how an unset
                // DateTime.MinValue appears.
                NcLogger.Debug(method, "OutputDebugData RejectDate={0}", DateUtil.GetDebugString(this.RejectDate));
                NcLogger.Debug(method, "OutputDebugData AcceptDate={0}", DateUtil.GetDebugString(this.AcceptDate));
                NcLogger.Debug(method, "OutputDebugData Memo={0}", StringUtil.GetDebugString(this.Memo));
                // EmployeeNo is handled like the group numbers: it is converted with ToString
                // first, so a never-set number is logged from the text 0.
                NcLogger.Debug(method, "OutputDebugData EmployeeNo={0}", StringUtil.GetDebugString(this.EmployeeNo.ToString()));
                NcLogger.Debug(method, "OutputDebugData EmployeeCode={0}", StringUtil.GetDebugString(this.EmployeeCode));
                NcLogger.Debug(method, "OutputDebugData EmployeeName={0}", StringUtil.GetDebugString(this.EmployeeName));
                NcLogger.Debug(method, "OutputDebugData AssetIdNumberingFlag={0}", StringUtil.GetDebugString(this.AssetIdNumberingFlag));
                NcLogger.Debug(method, "OutputDebugData AssetIdPrefix={0}", StringUtil.GetDebugString(this.AssetIdPrefix));
                // The lines are written out by hand, not built by reflection, so a new property
                // shows in the log only if a line for it is added here. IsAgentInitData and
                // DeviceId, for instance, have no line.
                NcLogger.Debug(method, "OutputDebugData CloningMode={0}", StringUtil.GetDebugString(this.CloningMode));
            }
        }
    }
}
