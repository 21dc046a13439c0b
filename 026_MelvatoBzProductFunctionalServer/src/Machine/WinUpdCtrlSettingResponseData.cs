using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--Windows Update 制御設定（GET_DEVICE_WINDOWSUPDATE_CONTROL_SETTING）
    //-------------------------------------------------------------------------
    public class WinUpdCtrlSettingResponseData
    {
        /// <summary>	WSUS制御 機器有効フラグ </summary>
        public string WsusControlMachineEnableFlag { get; set; }
        /// <summary>	機能更新プログラム適用フラグ </summary>
        public string FunctionRenewalProgramApplyFlag { get; set; }
        /// <summary>	機能更新プログラム適用延期日数 </summary>
        public string FunctionRenewalProgramApplyPostponeDays { get; set; }
        /// <summary>	配信の最適化設定フラグ </summary>
        public string DelivaryOptimizationSettingFlag { get; set; }
        /// <summary>	他のPCからのダウンロード有効フラグ </summary>
        public string OtherPcDownloadEnableFlag { get; set; }
        /// <summary>	配信の最適化：ピア選択の制限 </summary>
        public string DoRestrictPeerSelectionBy { get; set; }
        /// <summary>	配信の最適化：最大アップロード帯域幅 </summary>
        public string DoMaxUploadBandwidth { get; set; }
        /// <summary>	配信の最適化：最大バックグラウンド帯域幅（％） </summary>
        public string DoPercentageMaxBackgroundBandwidth { get; set; }
        /// <summary>	配信の最適化：最大フォアグラウンド帯域幅（％） </summary>
        public string DoPercentageMaxForegroundBandwidth { get; set; }
        /// <summary>	配信の最適化：月間アップロードデータ上限 </summary>
        public string DoMonthlyUploadDataCap { get; set; }
        /// <summary>	機能更新の対象バージョン情報 </summary>
        public string FeatureUpdateTargetVersionInfo { get; set; }
    }
}
