namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// 管理センターのグループマスタ（GET_MC_GROUP）のレスポンス
    /// </summary>
    public class McGroupResponseData
    {
        /// <summary>組織グループID（0：未設定）</summary>
        public long OrgId { get; set; }

        /// <summary>設置グループID（0：未設定）</summary>
        public long InsId { get; set; }
    }
}
