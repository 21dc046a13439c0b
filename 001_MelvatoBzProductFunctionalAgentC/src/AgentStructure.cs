/*
 * Declares shared enums and delegate types used for agent control: repair modes, quick-recovery
 * actions, message-send types, button types and service states, plus two parameterless void
 * delegates. All enums except SERVICE_STATE carry Serializable. StopAgentControl is visible only
 * inside its assembly, while ForcedStopCommunication is public.
 */
using System;
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.Util.Iterator;

namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// 修復モード.
    /// </summary>
    [Serializable]
    public enum RepairMode_RCHMODE
    {
        /// <summary>
        /// The two negative values sit below the 0..12 range of concrete repair modes.
        /// </summary>
        MODE_FROM_CONSOLE = -2,
        MODE_NONE = -1,
        /// <summary>
        /// This is an alias with the same value as MODE_NONE (-1), so the two cannot be told apart
        /// once stored.
        /// </summary>
        RCH_NOT_ASSIGN = MODE_NONE,
        MODE_RECOVERY_EVERYTIME = 0,    //毎回修復
        MODE_UPDATE = 1,
        MODE_RECOVERY_EVERYDAY = 2,   //毎日修復
        /// <summary>
        /// The seven weekday modes are consecutive from Sunday (3) through Saturday (9). A
        /// Sunday-first day offset is therefore the value minus 3, as in Wednesday: 6 − 3 = 3.
        /// </summary>
        MODE_RECOVERY_SUNDAY = 3,   //毎日曜日修復
        MODE_RECOVERY_MONDAY = 4,   //毎月曜日修復
        MODE_RECOVERY_TUESDAY = 5,   //毎火曜日修復
        MODE_RECOVERY_WEDNESDAY = 6,   //毎水曜日修復
        MODE_RECOVERY_THURSDAY = 7,   //毎木曜日修復
        MODE_RECOVERY_FRIDAY = 8,   //毎金曜日修復
        MODE_RECOVERY_SATURDAY = 9,   //毎土曜日修復
        /// <summary>
        /// Values 10 to 12 follow directly after the weekday block, leaving no gaps from 0 to 12.
        /// </summary>
        MODE_RECOVERY_MANUAL = 10,  //手動修復
        MODE_RECOVERY_NOINSTALL = 11,  //修復したらアンインストール
        MODE_RECOVERY_NODRIVER = 12,  //修復ドライバ削除
    }

    /// <summary>
    /// 瞬間復元の処理区分.
    /// </summary>
    [Serializable]
    public enum OsQuickRecoveryAction
    {
        #region 通常ユーザー
        /// <summary>瞬間復元の復元モード（復元する）</summary>
        RecoveryMode = 101,
        /// <summary>瞬間復元のアップデートモード（復元しない）</summary>
        UpdateMode = 102,
        /// <summary>瞬間復元のアップデートモード（復元しない*修復なし）</summary>
        UpdateMode_NoRepair = 103,
        /// <summary>瞬間復元のノーマルモード（何もしない）</summary>
        NoRecoveryMode = 104,
        #endregion
        #region PE管理者
        /// <summary>強制復元（修復ドライバ実行）</summary>
        ForceRecovery = 201,
        /// <summary>復元ポイント作成（修復ドライバ実行）</summary>
        SetRecoveryPoint = 202,
        #endregion
    }

    /// <summary>
    /// メッセージ送信タイプ.
    /// </summary>
    [Serializable]
    public enum SendMessageType
    {
        /// <summary>指定時間後消える</summary>
        CloseAfterSpecifiedTime = 0,
        /// <summary>手動で消す</summary>
        CloseManualOperation = 1,
        /// <summary>シャットダウンする</summary>
        ShutDown = 2,
        /// <summary>再起動する</summary>
        Reboot = 3,
        /// <summary>キャンセル可能シャットダウンする</summary>
        CancelableShutDown = 4,
        /// <summary>キャンセル可能再起動する</summary>
        CancelableReboot = 5,
    }

    /// <summary>
    /// 選択ボタン.
    /// </summary>
    [Serializable]
    public enum BTN_TYPE
    {
        /// <summary>なし</summary>
        NONE = 0,  //なし
        /// <summary>OKキャンセル</summary>
        OKCANCEL = 1,   //OK/キャンセル
    }

    /// <summary>デリゲート</summary>
    internal delegate void StopAgentControl();

    /// <summary>強制的通信停止</summary>
    public delegate void ForcedStopCommunication();

    /// <summary>サービスの状態</summary>
    public enum SERVICE_STATE
    {
        /// <summary>開始</summary>
        Start = 0,
        /// <summary>停止</summary>
        Stop = 1,
        /// <summary>アンインストール</summary>
        Uninstall = 2,
        /// <summary>再起動</summary>
        Reboot = 3
    }
}
