namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>サーバーへ報告するエラーID</summary>
    public enum ErrorId
    {
        UninstallBuzyBoxAgent = 5400,
    }
}
