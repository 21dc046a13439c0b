namespace Melvato.Net
{
    /// <summary>
    /// 非同期受信が完了した（または失敗した）ときに呼び出されるコールバック。
    /// 引数は受信開始時に渡したオブジェクト。
    /// </summary>
    /// <param name="args">受信開始時に渡したオブジェクト</param>
    public delegate void CompletedRecivedData(object args);
}
