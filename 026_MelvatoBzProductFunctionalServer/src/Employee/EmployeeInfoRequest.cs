using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Employee
{
    /// <summary>
    /// 担当者情報要求データ
    /// </summary>
    public class EmployeeInfoRequest
    {
        /// <summary>
        /// 検索条件
        /// </summary>
        public EmployeeDefine.SERACH_CONDITION Condition { get; set; }
        /// <summary>
        /// グループ
        /// </summary>
        public Int64 GpNo { get; set; }
        /// <summary>
        /// 担当者コード
        /// </summary>
        public string EmployeeCode { get; set; }
        /// <summary>
        /// 担当者名
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// 初期化情報取込用トークン
        /// </summary>
        public string InitializeToken { get; set; }

        /// <summary>
        /// テナント番号
        /// </summary>
        public int? TenantNo { get; set; }
    }
}
