using System;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    /// <summary>
    /// ParmEx の NFW データ領域ごとのバイト数 (終端の 0 を含む)。
    /// </summary>
    public static class BzNFWDataSize
    {
        // "MMDD"
        public const int AgentReboot = 8;
        // "00000"
        public const int NotifyCount = 8;
        // "yyyymmddhhmm"
        public const int SecuLastExecTime = 16;
        // "yyyyMMddHHmmss" (UTF-16, 28 バイト)
        public const int VirusMailTime = 32;
        // 前回PC名・電源イベント時刻などの文字列を受け取るバッファの最小サイズ
        public const int Min_PowerPolicy = 256;
    }
}
