/*
 * Holds one resource record received from the server: install settings, commands to run before and
 * after the install with their error handling, and a list of files. It derives from BzBaseData and
 * fills in two overrides. The model name comes from the runtime type, and ClearInData resets each
 * field it lists to a fixed empty value. ResFileInfo describes one file of the resource, with its
 * paths, attribute, hash and size. The size is an Int32, which caps it at 2,147,483,647 bytes.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Resource
{
    /// <summary>
    /// SerializableAttribute is not inherited, so a subclass of this type needs its own attribute
    /// to be serialized by the runtime formatters.
    /// </summary>
    [System.Serializable]
    public class ResourceResponseData : BzBaseData
    {
        protected override string GetDataModelName()
        {
            // Uses the runtime type name, so a subclass reports its own class name rather than
            // "ResourceResponseData".
            return this.GetType().Name;
        }

        // 受信した結果を規定値に戻す
        protected override void ClearInData()
        {
            // Integer fields reset to Int32.MinValue instead of 0, so a cleared value can be told
            // apart from a received 0 by comparing it against Int32.MinValue.
            this.ResId = Int32.MinValue;
            // String fields reset to String.Empty rather than null, so after a clear they can be
            // compared or measured without a null check.
            this.ResName = String.Empty;
            this.ResType = String.Empty;
            this.ResRegistUser = String.Empty;
            // Dates reset to DateTime.MinValue, which is also default(DateTime), so a cleared date
            // and a date that was never set look the same.
            this.ResRegistDay = DateTime.MinValue;
            this.ResInstallAbleDay = DateTime.MinValue;
            this.ResComment = String.Empty;
            this.Url = String.Empty;
            this.FileResType = String.Empty;
            this.UncPath = String.Empty;
            this.RebootFlg = String.Empty;
            this.StoreFlg = String.Empty;
            this.ConfirmFlg = String.Empty;
            this.InstallType = String.Empty;
            this.UpdateDay = DateTime.MinValue;
            this.UpdateUserId = String.Empty;
            this.ResConnectUse = String.Empty;
            this.ResConnectAccount = String.Empty;
            this.ResConnectPassword = String.Empty;
            this.ResSilentInstFlag = String.Empty;
            this.ResExecType = String.Empty;
            this.ResBeforeExec = String.Empty;
            this.ResBeforeErrorFlag = String.Empty;
            // The before and after error codes use the same Int32.MinValue marker; check for it
            // before treating the value as a real return code.
            this.ResBeforeErrorCode = Int32.MinValue;
            this.ResAfterExec = String.Empty;
            this.ResAfterErrorFlag = String.Empty;
            this.ResAfterErrorCode = Int32.MinValue;
            // Uses the same Int32.MinValue marker as ResId, so an id of 0 can still be told apart
            // from a cleared value.
            this.LearningManagementId = Int32.MinValue;
            // The only bool that is reset; false is also its default value.
            this.LearningEndFlag = false;
            // Replaces the list with a new empty one rather than clearing it, so a caller still
            // holding the old list keeps its file entries.
            this.ResFileInfoList = new List<ResFileInfo>();
        }       

        /// <summary>
        /// リソースID
        /// </summary>
        public Int32 ResId { get; set; }

        /// <summary>
        /// リソース名
        /// </summary>
        public String ResName { get; set; }

        /// <summary>
        /// リソース種別
        /// </summary>
        public String ResType { get; set; }

        /// <summary>
        /// 登録者
        /// </summary>
        public String ResRegistUser { get; set; }

        /// <summary>
        /// 登録日
        /// </summary>
        public DateTime ResRegistDay { get; set; }

        /// <summary>
        /// インストール可能日
        /// </summary>
        public DateTime ResInstallAbleDay { get; set; }

        /// <summary>
        /// コメント
        /// </summary>
        public String ResComment { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        public String Url { get; set; }

        /// <summary>
        /// ファイル型区分
        /// </summary>
        public String FileResType { get; set; }

        /// <summary>
        /// UNCパス
        /// </summary>
        public String UncPath { get; set; }
        
        /// <summary>
        /// 再起動要求
        /// </summary>
        public String RebootFlg { get; set; }

        public String StoreFlg { get; set; }

        public String ConfirmFlg { get; set; }

        public String ConfirmKey { get; set; }

        public String InstallType { get; set; }
        
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime UpdateDay { get; set; }

        /// <summary>
        /// 更新者ユーザID
        /// </summary>
        public String UpdateUserId { get; set; }

        /// <summary>
        /// 接続に必要な情報を使用するかどうか
        /// </summary>
        public String ResConnectUse { get; set; }

        /// <summary>
        /// 接続に必要となるアカウント
        /// </summary>
        public String ResConnectAccount { get; set; }

        /// <summary>
        /// 接続に必要なアカウントのパスワード
        /// </summary>
        public String ResConnectPassword { get; set; }

        /// <summary>
        /// サイレント実行ファイル
        /// </summary>
        public String ResSilentInstFlag { get; set; }

        /// <summary>
        /// 業務前実行或いは業務後実行
        /// </summary>
        public String ResExecType { get; set; }

        /// <summary>
        /// 業務前実行
        /// </summary>
        public String ResBeforeExec { get; set; }

        /// <summary>
        /// 業務前実行異常時の動作方法
        /// </summary>
        public String ResBeforeErrorFlag { get; set; }

        /// <summary>
        /// 業務前異常時の復帰条件異常コード
        /// </summary>
        public Int32 ResBeforeErrorCode { get; set; }

        /// <summary>
        /// 業務後実行
        /// </summary>
        public String ResAfterExec { get; set; }

        /// <summary>
        /// 業務後実行異常時の動作方法
        /// </summary>
        public String ResAfterErrorFlag { get; set; }

        /// <summary>
        /// 業務後異常時の復帰条件異常コード
        /// </summary>
        public Int32 ResAfterErrorCode { get; set; }        

        /// <summary>
        /// 学習管理ID
        /// </summary>
        public Int32 LearningManagementId { get; set; }

        /// <summary>
        /// 学習終了フラグ
        /// </summary>
        public bool LearningEndFlag { get; set; }

        /// <summary>
        /// ファイル情報リスト
        /// </summary>
        [ResponseXmlList("res_file_info_list")]
        public List<ResFileInfo> ResFileInfoList { get; set; }
    }

    /// <summary>
    /// ファイル情報
    /// </summary>
    public class ResFileInfo
    {
        /// <summary>
        ///リソースファイル番号
        /// </summary>
        public Int32 ResFileNo { get; set; }

        /// <summary>
        /// リソース種別
        /// </summary>
        public String ResType { get; set; }

        /// <summary>
        /// リソースファイル種別
        /// </summary>
        public String ResFileType { get; set; }

        /// <summary>
        /// リソース配布元ファイル名称
        /// </summary>
        public String ResSrcFilePath { get; set; }

        /// <summary>
        /// リソース配布先ファイル名称
        /// </summary>
        public String ResDestFilePath { get; set; }

        /// <summary>
        /// 最終更新日時
        /// </summary>
        public DateTime ResFileLastUpdateDate { get; set; }
        
        /// <summary>
        /// ファイル属性
        /// </summary>
        public Int32 ResFileAttribute { get; set; }

        /// <summary>
        /// リソースサイズ
        /// </summary>
        public Int32 ResFileSize { get; set; }

        /// <summary>
        /// ファイルHASH 
        /// </summary>
        public String ResFileHash { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        public String ResUrl { get; set; }

    }
}
