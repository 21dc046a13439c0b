namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>一時変更フィールド動作</summary>
    public enum eOneTimeAction
    {
        NONE = 0,
        ONETIME = 1,
    }
}
