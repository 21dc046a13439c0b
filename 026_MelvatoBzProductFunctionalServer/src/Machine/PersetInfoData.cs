/*
 * Holds a machine's initialization information together with section and key name constants for
 * it. The constants name two sections, Input and Result, and one key per field; the properties
 * hold the matching values as strings, apart from the int MCID. No reading or writing happens in
 * this class, so callers must pair each key with its property themselves.
 */
using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    /// <summary>
    /// 端末初期化情報要求クラス
    /// </summary>
    public class PersetInfoData
    {

        /// <summary>
        /// Section names; the key constants below are not tied to either section in code.
        /// </summary>
        public const String INFFILE_SECTION_INPUT = "Input";
        public const String INFFILE_SECTION_RESULT = "Result";

        /// <summary>
        /// Each key string here equals the name of the property holding its value, e.g.
        /// "EmployeeNum" and EmployeeNum, with the two exceptions noted below.
        /// </summary>
        public const String INFKEY_EMPLOYEENUM = "EmployeeNum";
        public const String INFKEY_EMPLOYEENAME = "EmployeeName";
        /// <summary>
        /// The key text is "FindId" while the property is FindID; the two differ in case.
        /// </summary>
        public const String INFKEY_FINDID = "FindId";
        public const String INFKEY_USERNUM = "UserNum";
        public const String INFKEY_USERNAME = "UserName";
        public const String INFKEY_MANAGENUM = "ManageNum";
        public const String INFKEY_FJTYPEFLAG = "FjTypeFlag";
        public const String INFKEY_PROPERTYTYPE = "PropertyType";
        /// <summary>
        /// No property in this class holds the PropertyCode value.
        /// </summary>
        public const String INFKEY_PROPERTYCODE = "PropertyCode";
        public const String INFKEY_SERIALNUM = "SerialNum";
        public const String INFKEY_PRODUCTNUM = "ProductNum";
        public const String INFKEY_USAGETYPE = "UsageType";
        /// <summary>
        /// Its property UpdateDate is a String, unlike the DateTime update fields in McInfoData.
        /// </summary>
        public const String INFKEY_UPDATEDATE = "UpdateDate";

        /// <summary>
        /// This group matches PcType, ComputerName and ErrorCode, the properties declared after
        /// UpdateDate.
        /// </summary>
        public const String INFKEY_PCTYPE = "PcType";
        public const String INFKEY_COMPUTERNAME = "ComputerName";
        public const String INFKEY_ERRORCODE = "ErrorCode";

        private DateTime RegistDate { get; set; }

        /// <summary>
        /// 端末ID
        /// </summary>
        public int MCID{get;set;}

        /// <summary>
        /// プログラムバージョン
        /// </summary>
        public String ProgramVersion { get; set; }

        /// <summary>
        /// 資産番号（社員番号）
        /// </summary>
        public String EmployeeNum { get; set; }

        /// <summary>
        /// 資産名義
        /// </summary>
        public String EmployeeName { get; set; }

        /// <summary>
        /// 端末発見ID
        /// </summary>
        public String FindID { get; set; }

        /// <summary>
        /// ユーザ番号
        /// </summary>
        public String UserNum { get; set; }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public String UserName { get; set; }

        /// <summary>
        /// 管理番号
        /// </summary>
        public String ManageNum { get; set; }

        /// <summary>
        /// 機番付属属性フラグ
        /// </summary>
        public String FjTypeFlag { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public String PropertyType { get; set; }

        /// <summary>
        /// シリアル番号
        /// </summary>
        public String SerialNum { get; set; }

        /// <summary>
        /// 型番
        /// </summary>
        public String ProductNum { get; set; }

        /// <summary>
        /// 採用業務区分
        /// </summary>
        public String UsageType { get; set; }

        /// <summary>
        /// 更新日
        /// </summary>
        public String UpdateDate { get; set; }

        /// <summary>
        /// PC種類
        /// </summary>
        public String PcType { get; set; }

        /// <summary>
        /// コンピュータ名
        /// </summary>
        public String ComputerName { get; set; }

        /// <summary>
        /// エラーコード
        /// </summary>
        public String ErrorCode { get; set; }
    }
}
