using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Employee
{
    /// <summary>
    /// 担当者情報
    /// </summary>
    public class EmployeeInfoResponseData
    {
        /// <summary>
        /// 担当者番号
        /// </summary>
        public Int64 EmployeeNo { get; set; }

        /// <summary>
        /// 担当者コード
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// 担当者名
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// グループ番号
        /// </summary>
        public Int64 GpNo { get; set; }

        /// <summary>
        /// グループ名
        /// </summary>
        public string GpName { get; set; }
    }
}
