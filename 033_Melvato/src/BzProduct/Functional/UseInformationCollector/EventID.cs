namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// イベント情報の種別のうち、利用情報収集が自ら追加するもの
    /// (エージェントから取得したイベントは、エージェントの種別をそのまま使う)
    /// </summary>
    enum EventID
    {
        /// <summary>エージェントに保存されたイベント件数が上限を超えたことを示す警告</summary>
        EVTINFO_WARNING = 9999,
    }
}
