using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--機器情報レスポンス用(簡素な情報)
    //-------------------------------------------------------------------------
    public class MachineSimpleResponseData
    {
        /// <summary>	機器ID </summary>
        [ResponseXmlAttribute("device_id")]
        public string Mcid { get; set; }
        /// <summary>	OS種別 </summary>
        public int OsKind { get; set; }
        /// <summary>	資産ID </summary>
        public string AssetId { get; set; }
        /// <summary>	資産番号 </summary>
        public Int64 AssetNo { get; set; }
        /// <summary>	端末名 </summary>
        public string PcName { get; set; }
        /// <summary>	ユーザ名 </summary>
        public string McUserName { get; set; }
        /// <summary>	備考 </summary>
        public string Memo { get; set; }
        /// <summary>	ディレクトリポリシー番号 </summary>
        public Int64 MngplNo { get; set; }
        /// <summary>	ディレクトリポリシー名 </summary>
        public string MngplName { get; set; }
        /// <summary>	ディレクトリポリシーバージョン </summary>
        public string MngplVersion { get; set; }
        /// <summary>	利用状態コード </summary>
        public string UseStatusCode { get; set; }
        /// <summary>	利用状態 </summary>
        public string UseStatus { get; set; }
        /// <summary>	登録者 </summary>
        public string Registrant { get; set; }

        /// <summary> 組織グループ番号 </summary>
        public Int64 OrgGroupId { set; get; }
        /// <summary> 組織グループ名 </summary>
        public string OrgGroupName { set; get; }
        /// <summary> 設置グループID </summary>
        public Int64 InsGroupId { set; get; }
        /// <summary> 設置グループ名 </summary>
        public string InsGroupName { set; get; }
        /// <summary> 担当者番号 </summary>
        public Int64 EmployeeNo { set; get; }
        /// <summary> 担当者コード </summary>
        public string EmployeeCode { set; get; }
        /// <summary> 担当者名 </summary>
        public string EmployeeName { set; get; }
    }
}
