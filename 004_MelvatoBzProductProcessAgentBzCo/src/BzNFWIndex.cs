using System;

namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    /// <summary>
    /// ParmEx の NFW データ領域の位置 (SC_GetNFWData / SC_SetNFWData の pos)。
    /// </summary>
    public enum BzNFWIndex : int
    {
        // エージェント自己再起動を実施した日付 (MMDD)
        AgentReboot = 0,
        // OS起動中に状態報告が実行できていない回数 (5桁)
        NotifyCount = 1,
        // セキュリティチェックを前回実行した年月日とスケジュール時刻 (yyyymmddhhmm)
        SecuLastExecTime = 2,
        // ウイルスチェックに関するアラートを最後に発行した日時 (yyyyMMddHHmmss, UTF-16)
        VirusMailTime = 3,
    }
}
