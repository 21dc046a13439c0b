using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// グループ情報定義ソース
    /// </summary>
    public class GroupDefine
    {
        /// <summary>
        /// グループ一覧取得条件タイプ（サーバへは数値で送信される）
        /// </summary>
        public enum SERACH_CONDITION
        {
            /// <summary>
            /// カテゴリ一覧
            /// </summary>
            CATEGORY_LIST = 100,

            /// <summary>
            /// 指定したグループIDの直系の配下一覧
            /// </summary>
            UNDER_GROUPID = 200,

            /// <summary>
            /// 指定したグループIDの配下一覧（全階層）
            /// </summary>
            UNDER_GROUPID_ALL = 300,

            /// <summary>
            /// 指定したグループIDの情報
            /// </summary>
            GROUP_INFO = 400,

            /// <summary>
            /// 指定したグループ番号の直系の配下一覧（UNDER_GROUPID の別名）
            /// </summary>
            TARGETNO = UNDER_GROUPID,
        }
    }
}
