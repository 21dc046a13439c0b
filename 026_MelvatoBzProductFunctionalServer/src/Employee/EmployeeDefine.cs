using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Employee
{
    /// <summary>
    /// 担当者情報定義ソース
    /// </summary>
    public class EmployeeDefine
    {
        /// <summary>
        /// 担当者一覧検索条件
        /// </summary>
        public enum SERACH_CONDITION
        {
            /// <summary>
            /// These values are fixed codes rather than ordinals, so a new condition needs its own
            /// distinct number and the existing ones must not change.
            /// </summary>
            EMPLOYEE_BY_GROUP = 100, //グループを指定した検索
            EMPLOYEE_BY_EMPLOYEE = 200, //担当者名を指定した検索
            // Other spellings used by callers.
            GROUPNO_SEARCH = EMPLOYEE_BY_GROUP,
            EMPLOCDE_NAME_SEARCH = EMPLOYEE_BY_EMPLOYEE,
        }
    }
}
