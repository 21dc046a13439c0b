namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// グループパス取得（GET_GROUP_PATH）のレスポンス
    /// </summary>
    public class GroupPathResponseListData
    {
        /// <summary>グループパス</summary>
        public string GroupPath { get; set; }
    }
}
