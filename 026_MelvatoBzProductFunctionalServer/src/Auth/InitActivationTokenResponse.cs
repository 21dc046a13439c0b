/*
 * Holds the result of the initial activation token check. Only the service option list carries an
 * XML mapping; the result flag, the accept mode and the input permission flags have none and are
 * filled by code.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class InitActivationTokenResponse
    {
        public InitActivationTokenResponse()
        {
            // The list starts empty, so a new instance never holds null here.
            ServiceOptionList = new List<TenantServiceOption>();
        }

        public bool ResultFlag { get; set; }

        /// <summary>
        /// サービスオプションリスト
        /// </summary>
        [ResponseXmlListAttribute("service_option")]
        public List<TenantServiceOption> ServiceOptionList { get; set; }

        /// <summary>
        /// The accept mode is a plain int with no values defined here.
        /// </summary>
        public int AgentInitConfigAcceptMode { get; set; }
        public bool LocationFlag { get; set; }               // 設置場所入力可否フラグ
        public bool UserNameFlag { get; set; }               // 利用者情報入力可否フラグ
        public bool ExecUserFlag { get; set; }               // 使用ユーザ情報入力可否フラグ
        public bool UseStateFlag { get; set; }               // 利用状態入力可否フラグ
        public bool MemoFlag { get; set; }                   // 備考入力可否フラグ
        public bool EmployeeCodeFlag { get; set; }           // 社員コード入力可否フラグ
        public bool EmployeeNameFlag { get; set; }           // 社員名入力可否フラグ
    }
}
