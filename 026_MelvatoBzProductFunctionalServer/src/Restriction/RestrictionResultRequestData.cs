using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Machine;

namespace Melvato.BzProduct.Functional.ServerInterface.Restriction
{
    /// <summary>
    /// 動作制限抑止ログ（セキュリティオペレーションログ） 
    /// </summary>
    public class SecurityOperationLog
    {
        /// <summary>
        ///　コンストラクタ
        /// </summary>
        public SecurityOperationLog()
        {
            // Starts the list empty so keys can be appended without a null check.
            ExInfoDic = new List<SecurityOperationLogKey>();
        }

        /// <summary>
        /// 機能ID
        /// </summary>
        public long? FunctionalId { get; set; }

        /// <summary>
        /// 判定　ReferencesId
        /// </summary>
        public int? ReferencesId { get; set; }

        /// <summary>
        /// 送信日時<term>DateTime? YYYY-MM-DD-HH:mm:ss.FFFFFF+HH:mm</term>
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// 結果CODE UI16:操作失敗,UI17:操作成功,ID32:info,ID33:warning,ID34:error,ID35:critical,NW16:通信失敗
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 操作ログ情報ディクショナリ
        /// </summary>
        [RequestXmlAttribute("ex_info_dic", HasChild = true)]
        public List<SecurityOperationLogKey> ExInfoDic { get; set; }

    }

    /// <summary>
    /// 動作制限抑止ログ（セキュリティオペレーションログ情報） 
    /// </summary>
    public class SecurityOperationLogKey
    {
        /// <summary>
        ///　コンストラクタ
        /// </summary>
        public SecurityOperationLogKey()
        {
            // Starts the value list empty so one key can collect several values before it is sent.
            SecurityOperationLogExList = new List<SecurityOperationLogEx>();
        }

        /// <summary>
        /// ディクショナリのキー
        /// 操作ログ情報キー
        /// </summary>
        public string ExInfoKey { get; set; }

        /// <summary>
        /// 操作ログ情報数値
        /// </summary>
        [RequestXmlAttribute("security_operation_log_ex", HasChild = true)]
        public List<SecurityOperationLogEx> SecurityOperationLogExList { get; set; }

    }

    /// <summary>
    /// 動作制限抑止ログ（セキュリティオペレーションログ情報値情報） 
    /// </summary>
    public class SecurityOperationLogEx
    {
        /// <summary>
        /// 文字列 String<term>"WIN-PCXP"</term>
        /// </summary>
        public String StringValue { get; set; }

        /// <summary>
        /// 数値 Int<term>3407</term>
        /// </summary>
        public Int32? NumValue { get; set; }

    }

    /// <summary>
    /// オペレーティングシステムアカウント情報 
    /// </summary>
    public class OsAccountInfoData
    {
        /// <summary>
        /// OS アカウント ID
        /// </summary>
        public string OsAccountSid { get; set; }

        /// <summary>
        /// OS アカウント ロック状況
        /// </summary>
        public string OsAccountLockStatus { get; set; }

        /// <summary>
        /// OS アカウント ロック判定
        /// </summary>
        public string OsAccountLockFlag { get; set; }

    }

    /// <summary>
    /// 動作制限結果 リクエストデータクラス
    /// </summary>
    [Serializable]
    public class RestrictionResultRequestData : BzBaseData
    {
        /// <summary>
        /// 動作制限結果の種別（Type）。セキュリティ操作（ロックアウト、ロック解除）の結果は 9 で、
        /// 結果コードは StatusString（MachineStateDefine.SecurityOperationStatus の2桁表記）で送る。
        /// </summary>
        public enum RestrictionResultType
        {
            SECURITYOPERATIONRESULT = 9,
        }

        /// <summary>
        /// 動作制限結果の状態（Status）。セキュリティ操作の結果報告では 0。
        /// </summary>
        public enum RestrictionResultStatus
        {
            SECURITYOPERATIONSUCCESSED = 0,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RestrictionResultRequestData()
        {
            // Starts Type and Status at -1 while Mode and InetsecMode start at 0. ClearInData
            // instead sets all four to -1, so a cleared instance differs from a new one in Mode
            // and InetsecMode.
            this.Type = -1;
            this.Status = -1;
            this.Mode = 0;
            this.InetsecMode = 0;
            // The log list starts empty. ClearInData empties this same list rather than replacing
            // it.
            this.securityOperationLogList = new List<SecurityOperationLog>();
        }

        /// <summary>
        /// Uses the runtime type name, so a subclass reports its own name rather than this class's
        /// name.
        /// </summary>
        protected override string GetDataModelName()
        {
            return this.GetType().Name;
        }

        // 受信した結果を規定値に戻す
        protected override void ClearInData()
        {
            // Resets the received values to -1. StatusString, location and DeviceId are left as
            // they were.
            this.Type = -1;
            this.Status = -1;
            this.Mode = -1;
            this.InetsecMode = -1;
            // Clear() empties the list in place, so any other reference to this list sees it
            // emptied too.
            this.securityOperationLogList.Clear();
        }

        /// <summary>
        /// 種別
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 状態
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 状態文字列
        /// </summary>
        public string StatusString { get; set; }

        /// <summary>
        /// モード
        /// </summary>
        public int? Mode { get; set; }

        /// <summary>
        /// 位置情報
        /// </summary>
        public LocationRequestData location { get; set; }

        /// <summary>
        /// Inetsecモード
        /// </summary>
        public int? InetsecMode { get; set; }

        /// <summary>
        /// セキュリティオペレーションログリスト
        /// </summary>
        [RequestXmlAttribute("security_operation_log", HasChild = true)]
        public List<SecurityOperationLog> securityOperationLogList { get; set; }

        /// <summary>
        /// 機器ID
        /// </summary>
        public string DeviceId { get; set; }
    }
}
