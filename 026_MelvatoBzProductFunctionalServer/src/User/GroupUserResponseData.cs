namespace Melvato.BzProduct.Functional.ServerInterface.User
{
    /// <summary>
    /// グループユーザー一覧取得（GET_GROUP_USER_LIST）のレスポンス（1件分）。
    /// 応答XMLの項目のうち、プロパティを持つものだけが設定される。
    /// </summary>
    public class GroupUserResponseData
    {
    }
}
