/*
 * Defines the numeric order codes sent to agents, grouped by range: basic 1000s, vPro 1200s,
 * normal operations from 2010 to 4010 plus 9900 and 9990, and report and command requests in the
 * 8000s. Each member has a Description attribute, which VProControlAdapter returns as the failure
 * message for codes it does not handle. Some names are aliases that share a value, so converting
 * such a number back gives one enum value equal to both names. A switch cannot list both names as
 * separate cases.
 */
using System;
using Melvato.Util.ExtensionAttributes;

namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// エージェント制御の制御コード.
    /// </summary>
    [Serializable]
    public enum AgentControlCode : int
    {
        #region （基本）：1000～を使用
        /// <summary>
        /// Every value is explicit, and adapters compare request.OrderCode against int casts of
        /// these members. Renumbering a member changes which requests match it.
        /// </summary>
        [Description("疎通確認")]
        Ping = 1001,
        [Description("電源ＯＮ")]
        PowerOn = 1002,
        [Description("スクリプト実行")]
        RunScript = 1101,
        #endregion

        #region ［vPro］：1200～を使用
        /// <summary>
        /// These four codes are the only ones VProControlAdapter dispatches to controller calls.
        /// </summary>
        [Description("電源ＯＮ(vPro)")]
        VProPowerOn = 1201,
        [Description("電源ＯＦＦ(vPro)")]
        VProPowerOff = 1202,
        [Description("電源リセット(vPro)")]
        VProPowerReset = 1203,
        [Description("vProの情報取得")]
        VproInfo = 1204,
        #endregion

        #region （通常）
        [Description("再起動")]
        Reboot = 2010,
        [Description("シャットダウン")]
        ShutDown = 2020,
        /// <summary>電源OFF (= ShutDown)</summary>
        [Description("シャットダウン")]
        PowerOff = ShutDown,
        /// <summary>電源OFF（全台）: Kaoru 系エージェントだけが受け付ける</summary>
        [Description("シャットダウン")]
        PowerOffAll = 2021,
        [Description("スタンバイ")]
        Standby = 2030,
        [Description("ログオン")]
        Logon = 2500,
        [Description("ログオフ")]
        Logoff = 2510,
        [Description("チェックディスク")]
        CheckDisk = 2520,
        [Description("OS切換え")]
        ChangeOS = 3010,
        /// <summary>OS切換え (= ChangeOS)</summary>
        [Description("OS切換え")]
        ChgOs = ChangeOS,
        [Description("次回起動環境の切換え")]
        ChangeBootEnv = 3020,
        [Description("簡易環境設定画面の起動予約")]
        ReserveBootSimpleEnvDlg = 3025,
        [Description("瞬間復元の環境取得")]
        GetClientEnv = 3030,
        [Description("瞬間復元の環境設定")]
        SetClientEnv = 3040,
        [Description("瞬間復元のモード変更")]
        ChangeOsQuickRecoveryMode = 3050,
        [Description("パスワードの変更")]
        ChangePassword = 3120,
        [Description("メッセージ送信")]
        DisplayMessage = 3130,
        [Description("WindowsUpdate連携指示")]
        DoWindowsUpdate = 3140,
        [Description("WindowsUpdate連携のキャンセル")]
        CancelWindowsUpdate = 3150,
        [Description("バックアップ指示")]
        DoBackup = 3170,
        [Description("バックアップのキャンセル")]
        CancelBackup = 3180,
        [Description("資源配付適用指示")]
        DoSoftwareDistribution = 4000,
        [Description("資源配付適用キャンセル")]
        CancelSoftwareDistribution = 4010,
        [Description("機能状態の初期化")]
        FunctionStatusReset = 9900,
        [Description("機能状態の完了")]
        FunctionStatusClose = 9990,
        /// <summary>
        /// This code is declared after 9990 but belongs to the 8000 range. Source order has no
        /// effect because every value is set explicitly.
        /// </summary>
        [Description("状態通知")]
        RequestReport = 8001,
        /// <summary>状態通知 (= RequestReport)</summary>
        [Description("状態通知")]
        RequestPing = RequestReport,
        [Description("再認証")]
        RequestReAuthentication = 8002,
        [Description("クイックアップデート開始")]
        StartQuickUpdate = 8003,
        [Description("インベントリ再報告")]
        RequestUseInfoCollect = 8004,
        [Description("コマンド実行")]
        RunCommand = 8102,
        [Description("サービス状態変更")]
        ChangeServiceState = 8103,
        [Description("サービス状態変更(下位互換)")]
        ChangeServiceStateBC = 8104,
        #endregion
    }
}
