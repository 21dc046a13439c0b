namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェントの定数</summary>
    public static class BzConst
    {
        /// <summary>パスを受け取るバッファのサイズ(文字数)</summary>
        public const int BZ_MAX_PATH_BUF_SIZE = 1024;
    }
}
