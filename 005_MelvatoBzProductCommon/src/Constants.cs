namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// サーバー通信完了時に呼び出されるデリゲート
    /// </summary>
    public delegate void DownloadCompletedHandler(BzResponse response);
    /// <summary>
    /// サーバー通信中の状態を確認する為のデリゲート
    /// </summary>
    public delegate void DownloadProgressHandler(long totalSize, long currentSize, ref bool canceled);
}
