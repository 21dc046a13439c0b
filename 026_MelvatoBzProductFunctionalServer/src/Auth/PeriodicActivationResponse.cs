/*
 * Holds the periodic activation reply, read from XML through ResponseXmlAttribute, and plugs into
 * BzBaseData and IPeriodicActivationResponse. The constructor creates the service option list, and
 * ClearInData resets every property this class declares, so any property added later must also be
 * reset there.
 */
using System;
using Melvato.BzProduct.Common;
using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    // プロファイル：現行MDM+AgentLib + VirtualAgent
    [Serializable()]
    public class PeriodicActivationResponse : BzBaseData, IPeriodicActivationResponse
    {
        public PeriodicActivationResponse()
        {
            ServiceOptionList = new List<TenantServiceOption>();
        }

        protected override string GetDataModelName()
        {
            // nameof gives the fixed text PeriodicActivationResponse, so unlike a name built from
            // GetType it stays the same for a subclass.
            return nameof(PeriodicActivationResponse);
        }

        protected override void ClearInData()
        {
            AccessToken = null;
            RoCode = null;
            CorpId = null;
            LaplinkMode = null;
            // The list is emptied in place rather than replaced, so anything else holding the same
            // list sees it empty. This relies on the constructor having made it non-null.
            ServiceOptionList.Clear();
            // false is the bool default, matching a fresh instance.
            UsbDetectionAutoPermitFlag = false;
            DtklogUploadUrl = null;
        }

        [ResponseXmlAttribute("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// 電子登録番号
        /// </summary>
        [ResponseXmlAttribute("ro_cd")]
        public string RoCode { get; set; }
        /// <summary>
        /// 法人番号
        /// </summary>
        [ResponseXmlAttribute("corp_id")]
        public string CorpId { get; set; }

        /// <summary>
        /// ラプリンク実行モード
        /// </summary>
        [ResponseXmlAttribute("laplink_mode")]
        public string LaplinkMode { get; set; }

        /// <summary>
        /// テナント契約オプション
        /// </summary>
        [ResponseXmlListAttribute("service_option")]
        public List<TenantServiceOption> ServiceOptionList { get; set; }

        /// <summary>
        /// USBポリシー自動通過フラグ
        ///  (true : 自動通過する / false : 通過しない)
        /// </summary>
        [ResponseXmlAttribute("usb_detection_auto_permit_flag")]
        public bool UsbDetectionAutoPermitFlag { get; set; }

        /// <summary>
        /// ログ定期収集アップロードURL
        /// </summary>
        [ResponseXmlAttribute("dtklog_upload_url")]
        public string DtklogUploadUrl { get; set; }
    }
}
