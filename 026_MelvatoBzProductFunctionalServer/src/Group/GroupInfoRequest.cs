namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// グループ情報取得（GET_GROUP）の要求データ。
    /// TargetGroupId は Condition によって意味が異なる。
    /// </summary>
    public class GroupInfoRequest
    {
        /// <summary>
        /// グループ一覧取得条件
        /// </summary>
        public GroupDefine.SERACH_CONDITION Condition { get; set; }

        /// <summary>
        /// 取得対象グループID（Condition 指定により意味異なる）
        /// </summary>
        public long TargetGroupId { get; set; }

        /// <summary>
        /// 初期化トークン（AccessTokenなら不要）
        /// </summary>
        public string InitializeToken { get; set; }

        /// <summary>
        /// テナント№（AccessTokenなら不要）
        /// </summary>
        public int? TenantNo { get; set; }

        /// <summary>
        /// 未所属フラグ（null は false とみなされる）
        /// </summary>
        public bool? UnknownGroupFlag { get; set; }
    }
}
