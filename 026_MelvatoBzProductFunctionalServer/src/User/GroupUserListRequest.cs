namespace Melvato.BzProduct.Functional.ServerInterface.User {
    /// <summary>
    /// TargetGroupId and Hierarchy are interpreted according to Condition. UnknownGroupFlag applies
    /// only to CATEGORY_LIST, and a null value counts as false.
    /// </summary>
    public class GroupUserListRequest {

        /// <summary>
        /// グループユーザ一覧取得条件タイプ
        /// </summary>
        public enum SERACH_CONDITION {
            /// <summary>
            /// カテゴリ一覧
            /// </summary>
            CATEGORY_LIST = 100,

            /// <summary>
            /// 指定したグループIDの配下一覧
            /// </summary>
            UNDER_GROUPID = 200,

            /// <summary>
            /// 指定したグループIDの配下一覧（全階層）
            /// </summary>
            UNDER_GROUPID_ALL = 300,

            /// <summary>
            /// 指定したグループIDの情報一覧
            /// </summary>
            GROUP_INFO = 400,
        }

        /// <summary>
        /// グループユーザ一覧取得条件
        /// </summary>
        public SERACH_CONDITION Condition { get; set; }

        /// <summary>
        /// 取得対象グループID（Condition 指定により意味異なる）
        /// ※ 1：全グループを対象とする
        /// ※ -1：管理ユーザ既定グループを対象とする
        /// </summary>
        public long TargetGroupId { get; set; }

        /// <summary>
        /// 取得対象グループの階層（Condition 指定により意味異なる）
        /// </summary>
        public int Hierarchy { get; set; }

        /// <summary>
        /// ユーザトークン（AccessTokenなら不要）
        /// エージェンスから使用する際は、Ini参照で透過的に対応が出来る（※ 個別指定したい場合のみ指定する）
        /// Aginetから使用する場合など、WebAPI直接参照する場合は、指定する必要あり。
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// 初期化トークン（AccessTokenなら不要）
        /// 現状、初期化トークンは利用しないのでセットしないで良い。
        /// </summary>
        public string InitializeToken { get; set; }

        /// <summary>
        /// テナント№（AccessTokenなら不要）
        /// エージェンスから使用する際は、Ini参照で透過的に対応が出来る（※ 個別指定したい場合のみ指定する）
        /// Aginetから使用する場合など、WebAPI直接参照する場合は、指定する必要あり。
        /// </summary>
        public int? TenantNo { get; set; }

        /// <summary>
        /// ユーザ未所属フラグ
        /// ※ null 可だが、未指定の場合、false と判断される。
        /// true：取得対象のグループ配下のユーザだけでなく、未所属ユーザも取得する。
        /// false（既定値）：取得対象のグループ配下のユーザのみ取得する。
        /// Conditionに CATEGORY_LIST を指定した場合に使用する。
        /// </summary>
        public bool? UnknownGroupFlag { get; set; }
    }
}
