/*
 * Turns server-side inventory plans and function-state requests into actions on this agent:
 * menu-enable and notice events, log collection, portal message boxes, environment updates and
 * managed-policy reloads. ExecInventoryPlan asks the server whether this machine has an active
 * inventory. It sends a menu event and then decides, from the common inventory policy and the
 * shared _isInvNotified flag, which inventory notice to raise. The action helpers take an
 * McFunctionStateResponseData row, usually one picked by SearchCurrentData. They launch a program
 * in the active session and then write the row back through UpdMcFunctionState. Web failures pass
 * up as isWebError after SetNotifyServerManager records the response or message.
 */
namespace Melvato.BzProduct.Process.Agent
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.IO;

    using Melvato.Common;
    using Melvato.Util;
    using Melvato.BzProduct.Common;
    using Melvato.BzProduct.Functional.ServerInterface.Environment;
    using Melvato.BzProduct.Functional.ServerInterface.Interface;
    using Melvato.BzProduct.Functional.ServerInterface.Inventory;
    using Melvato.BzProduct.Functional.ManagePolicy;
    using Melvato.BzProduct.Functional.ServerInterface.ManagePolicy;
    using static Melvato.BzProduct.Process.Agent.BlibDataManger;

    /// <summary>
    /// 管理サーバ通知処理を司るマネージャクラス
    /// </summary>
    public static partial class NotifyServerManager
    {
        /// <summary>
        /// 棚卸し種類、実行モードの表示用文字列を作成する。
        /// </summary>
        /// <param name="repairType">復元種類</param>
        /// <param name="repairMode">実行モード</param>
        /// <param name="szType">棚卸し種類：　離席防止警告　拡張[離席防止警告]　駐在値[外出中]　Perset版棚卸し</param>
        /// <param name="szMode">実行モード：　停止　再起動　今すぐ矯正　利用中矯正　選択矯正　スキャン　復元スキャン</param>
        public static void BzRecoveryDefineFormatter(int repairType, int repairMode, ref string szType, ref string szMode)
        {
            // 復元種類判定
            switch (repairType)
            {
                // The repair type sets szType; most types then fall through to the mode switch.
                // When repairType matches no case, szType keeps whatever the caller passed in.
                case (int)BzRecoveryDefine.RepairType.RepairTypeBZ:
                    szType = NcMessage.GetMessage("RUA-0117"); //請 - 矯正
                    break;
                case (int)BzRecoveryDefine.RepairType.RepairTypePerset:
                    szType = NcMessage.GetMessage("RUA-0116"); //棚 - 卸
                    break;
                case (int)BzRecoveryDefine.RepairType.RepairTypePersetWol:
                    szType = NcMessage.GetMessage("RUA-0102"); //Perset版棚卸し
                    // For both Perset WOL types, the mode text is the type text, and the method
                    // returns early so the mode switch below never overwrites it.
                    szMode = szType;
                    return ;
                case (int)BzRecoveryDefine.RepairType.RepairTypePersetWolETS:
                    szType = NcMessage.GetMessage("RUA-0144"); //Perset版遠隔接続
                    szMode = szType;
                    return ;

                // The label is composed from two messages. For example, with message values "X"
                // and "Y", szType becomes "X(Y)".
                case (int)BzRecoveryDefine.RepairType.RepairTypeETS_FROM_BZCNT:
                    szType = string.Format("{0}({1})", NcMessage.GetMessage("RUA-0116"), NcMessage.GetMessage("RUA-0146")); // 棚卸し(遠隔接続)
                    break;
            }

            // 復元モード判定
            switch (repairMode)
            {
                // The mode is mapped whenever the type switch did not return early, including when
                // the type was unknown. For example, RepairTypeBZ with Reboot yields the RUA-0117
                // text and the RUA-0103 text. Logon and Action_Logon share the same message key.
                case (int)BzRecoveryDefine.RepairMode.Stop:               // 停止
                    szMode = NcMessage.GetMessage("RUA-0100"); //　停止
                    break;
                case (int)BzRecoveryDefine.RepairMode.Reboot:             // 再起動
                    szMode = NcMessage.GetMessage("RUA-0103"); //　再起動
                    break;
                case (int)BzRecoveryDefine.RepairMode.Hurry:              // 今すぐ矯正
                    szMode = NcMessage.GetMessage("RUA-0104"); //　即時矯正
                    break;
                case (int)BzRecoveryDefine.RepairMode.Logon:              // 利用中矯正
                    szMode = NcMessage.GetMessage("RUA-0105"); //　更新[OS 起動中]
                    break;
                case (int)BzRecoveryDefine.RepairMode.Dialog:             // 選択矯正
                    szMode = NcMessage.GetMessage("RUA-0106"); //　選択[OS 起動中]
                    break;
                case (int)BzRecoveryDefine.RepairMode.Logoff:             // ログオフ時更新
                    szMode = NcMessage.GetMessage("RUA-0107"); //　ログオフ時更新
                    break;
                case (int)BzRecoveryDefine.RepairMode.Action_Scan:        // 実行アクション (スキャン)
                    szMode = NcMessage.GetMessage("RUA-0108"); //　スキャン
                    break;
                case (int)BzRecoveryDefine.RepairMode.Action_Logon:       // 実行アクション (起動中更新)
                    szMode = NcMessage.GetMessage("RUA-0105"); //　更新[OS 起動中]
                    break;
                case (int)BzRecoveryDefine.RepairMode.Action_FixReboot:       // 実行アクション (再起動要)
                    szMode = NcMessage.GetMessage("RUA-0109"); //　矯正 (再起動)
                    break;
                case (int)BzRecoveryDefine.RepairMode.Report:             // 報告
                    szMode = NcMessage.GetMessage("RUA-0110"); //　状態報告
                    break;
                case (int)BzRecoveryDefine.RepairMode.Model_10:             // ネットワーク更新
                    szMode = NcMessage.GetMessage("RUA-0147"); //　ネットワーク更新
                    break;
                case (int)BzRecoveryDefine.RepairMode.Action_Normal:      // 実行アクション (通常)
                    szMode = NcMessage.GetMessage("RUA-0101"); //　今すぐ
                    break;
                case (int)BzRecoveryDefine.RepairMode.PersetWol:           // Perset版棚卸し停止/再起動
                    szMode = NcMessage.GetMessage("RUA-0102"); //　Perset版棚卸し
                    break;
                case (int)BzRecoveryDefine.RepairMode.PersetWolETS:         // Perset版棚卸し遠隔接続
                    szMode = NcMessage.GetMessage("RUA-0144"); //　Perset版遠隔接続
                    break;
                // Any mode value without a case, including values outside the enum, gets the
                // generic fallback message, so szMode is always assigned on this path.
                default: 
                    szMode = NcMessage.GetMessage("RUA-0145"); //　未定義
                    break;
            }
        }

        /// <summary>
        /// 棚卸し計画を実施する。
        /// </summary>
        /// <param name="isSchAction">呼ばれる場所はスケジューラ区分</param>
        /// <param name="isWebError">WebAPI処理通信エラーかの判定[true:Web障害発生： false：Web通信成功]</param>
        private static void ExecInventoryPlan(bool isSchAction, out bool isWebError) 
        {
            #region 変数宣言
            System.Reflection.MethodBase mBase = System.Reflection.MethodBase.GetCurrentMethod();

            // Starts as the menu-disabling event. It stays that way when the server reports agent
            // status 0 or any other unhandled status, so the event sent after the query still
            // tells the tray what to do.
            BlibDataManger.AGENT_EVENTID eventID = BlibDataManger.AGENT_EVENTID.DisabelInvMenu;    // エージェントが送信するイベント
            #endregion 変数宣言

            #region 初期化処理
            // Cleared before the try block so callers see false on every path that does not hit a
            // web error, including exceptions.
            isWebError = false;
            #endregion 初期化処理

            #region メイン処理
            try
            {
                bool isDisplayFlag = false;

                InventoryPlanData invPlanData = new InventoryPlanData();
                InventoryInfoResponseData resInvPlanData = new InventoryInfoResponseData();
                InventoryIF invIF = new InventoryIF();

                #region HasActiveInvPlanOfMachineの引数設定
                InventoryInfoRequestData request = new InventoryInfoRequestData();
                // Type 1 together with this device's ID asks the server for the inventory state of
                // this machine.
                request.Type = 1;
                request.Mcid = BzEnvironment.GetMyDeviceID();
                #endregion HasActiveInvPlanOfMachineの引数設定

                // アクティブ棚卸し情報を取得
                var response = invIF.GetInventoryInfo(request);
                // A null, failed or empty response skips the status decision entirely. eventID
                // then keeps its disabling default, and the web-error check below decides whether
                // to stop.
                if (response != null && response.IsSuccess() && response.HasData())
                {
                    resInvPlanData = (InventoryInfoResponseData)response.ResultData;
                    invPlanData = resInvPlanData.InventoryPlanData;

                    // Statuses 1 and 2 enable some inventory menu. A plan for this machine picks
                    // EnableAllInvMenu or EnableThisInvMenu depending on OtherFlag. With no plan,
                    // status 1 enables all menus and status 2 enables only the other-machine menu.
                    if(resInvPlanData.InventoryAgentStatus == 1 || resInvPlanData.InventoryAgentStatus == 2)
                    {
                        if (invPlanData != null)
                        {
                            // 棚卸し計画があり期間内の場合、フラグ：オン共通
                            isDisplayFlag = true;

                            if (invPlanData.OtherFlag == "1")
                            {
                                // 全台棚卸しの場合、フラグ：オン変更
                                isDisplayFlag = true;
                                eventID = BlibDataManger.AGENT_EVENTID.EnableAllInvMenu;
                            }
                            else
                            {
                                // フラグ：オン変更
                                isDisplayFlag = true;
                                eventID = BlibDataManger.AGENT_EVENTID.EnableThisInvMenu;
                            }
                        }
                        else if (resInvPlanData.InventoryAgentStatus == 1)
                        {
                            // 他台棚卸しの場合、AGENT-0016
                            //　フラグ：オン変更
                            //「棚卸し実施」メニュー有効化
                            //有効化が必要なメニュー：「すべて」
                            isDisplayFlag = true;
                            eventID = BlibDataManger.AGENT_EVENTID.EnableAllInvMenu;
                        }
                        else
                        {
                            // それ以外の場合、AGENT-0015
                            //　「棚卸し実施」メニュー有効化
                            //有効化が必要なメニュー：「他のマシンの棚卸」
                            eventID = BlibDataManger.AGENT_EVENTID.EnableOtherInvMenu;
                        }

                        // Status 2 always ends with isDisplayFlag false, even when a plan was
                        // found. The menu event is still sent, but no notice is shown.
                        if (resInvPlanData.InventoryAgentStatus == 2)
                        {
                            //「棚卸し実施」メニューを有効化しても、Agentによる更新処理は行わない（サーバからの更新を待つ）
                            isDisplayFlag = false;
                        }
                    }
                    else if (resInvPlanData.InventoryAgentStatus != 0)
                    {
                        NcLogger.Error(mBase, "ExecInventoryPlan() HasActiveInvPlanOfMachineの結果が不明。エラーコード：{0}", response.StatusCode);
                    }
                }
                else
                {
                    NcLogger.Error(mBase, "ExecInventoryPlan() HasActiveInvPlanOfMachineの処理に失敗。");
                }

                // A web failure returns before the menu event is sent, and it flags the caller
                // through isWebError after SetNotifyServerManager records the response.
                if (response != null && response.IsWebError())
                {
                    NcLogger.Error(mBase, "ExecInventoryPlan() HasActiveInvPlanOfMachineの処理に失敗。エラーコード：{0}", response.StatusCode);
                    SetNotifyServerManager(response);
                    isWebError = true;
                    return;
                }

                // Sent on every path that gets this far, including failed queries. In that case it
                // carries the disabling default.
                AgentInternalNoticeEvent.Send(
                    NcNoticeMessage.NoticeLevel.CHECK,
                    (int)eventID,
                    string.Format("ExecInventoryPlan() Event. EventID = {0}", eventID));

                // Notices need a display-enabled plan. Status 1 with no plan sets the flag but
                // still stops here because invPlanData is null.
                if (!isDisplayFlag || invPlanData == null)
                {
                    return;
                }

                // No notice is raised when nobody is logged on, or when BzTray.exe from the
                // program directory is not running. The menu event above has still been sent.
                if (OsInformation.GetLogonUserName() == null)
                {
                    // ログオンしていない
                    return;
                }

                if (!ProcessUtil.IsExists(NcEnvironment.MakeProgramFilePath("BzTray.exe"), StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                bool isDispRenindMsg = false;

                // 離席防止警告表示有無を判定する。
                response = new ManagePolicyIF().GetCommonPolicyInventry();
                string strTimeoutMsg = "";
                int isInfoDisplay = 0;
                InventoryCondition invCond = new InventoryCondition();

                // From here the common inventory policy decides between a reminder notice, a plain
                // information notice, or nothing. _isInvNotified suppresses repeats across calls.
                if (response.IsSuccess() && response.HasData())
                {
                    string policyValue = "";
                    invCond = (InventoryCondition)response.ResultData;
                    policyValue = invCond.UseReminder;
                    if (string.IsNullOrEmpty(policyValue))
                    {
                        NcLogger.Information(mBase, "催促通知なし");
                    }
                    else if (string.Compare(policyValue, "1", true) == 0)
                    {
                        // Reminders are on only when UseReminder equals "1", compared
                        // case-insensitively. Any other non-empty value behaves like an empty one.
                        isDispRenindMsg = true;
                    }

                    if (isDispRenindMsg)
                    {
                        // 通知レベルが1の場合、残日数計算
                        int invCountday = 7;

                        // The default window is 7 days when RemindTime is empty. A non-numeric
                        // RemindTime makes int.Parse throw, which lands in the catch block below.
                        if (response.IsSuccess())
                        {
                            string policyValue2 = invCond.RemindTime;
                            if (!string.IsNullOrEmpty(policyValue2))
                            {
                                invCountday = int.Parse(policyValue2);
                            }
                        }
                        else
                        {
                            NcLogger.Error(mBase, "INV_REM_RemindTimeの取得に失敗");
                            return;
                        }

                        DateTime dispToday = DateTime.Today;
                        if (response.ServerDateTime != null)
                        {
                            NcLogger.Trace(mBase, "督促通知期間をサーバの日時で比較");
                            // Server time, when the response carries it, replaces the local date
                            // so the window does not depend on the client clock.
                            dispToday = (DateTime)response.ServerDateTime;
                        }

                        // Y=(bz_inv_plans["_Inv_E-Date"] - (sys_env["_INV_REM_CNT-DAY"])) - System.Date 
                        DateTime invEndDate = new DateTime(invPlanData.InventoryEndDate.Year, invPlanData.InventoryEndDate.Month, invPlanData.InventoryEndDate.Day);

                        // The end date is cut to midnight before the window is checked. Example:
                        // end date the 20th with RemindTime 7 gives the 13th. If today is the
                        // 10th, 13th > 10th, so it is outside the window and the reminder is
                        // dropped. On the 13th or later, the reminder stays.
                        if (invEndDate.AddDays(-1 * invCountday) > dispToday)
                        {
                            NcLogger.Information(mBase, "督促通知期間外");
                            isDispRenindMsg = false;
                        }

                        // Even when the window check above has just cleared the reminder, the
                        // timing and timeout steps below still run. With timing 0 and a notice
                        // already sent, the method returns here without a further notice.
                        int remindTiming = 0;
                        string policyValue3 = invCond.RemindTiming;
                        if (!string.IsNullOrEmpty(policyValue3))
                        {
                            remindTiming = int.Parse(policyValue3);
                        }

                        // 通知タイミングが起動時点の場合、かつ、通知済である。
                        if (remindTiming == 0 && _isInvNotified == true)
                        {
                            NcLogger.Information(mBase, "INV_REM_RemindTiming = [" + remindTiming + "], _isInvNotified = [" + _isInvNotified + "]");
                            return;
                        }

                        // The value is passed as the text of the timeout event. It falls back to
                        // "false" when the policy is empty.
                        strTimeoutMsg = BzManagePolicy.GetPolicyValue("IN_RE_CNL_Alert");
                        if (string.IsNullOrEmpty(strTimeoutMsg))
                        {
                            strTimeoutMsg = "false";
                        }
                    }
                    else
                    {
                        // 通知レベルが０の場合、通知済
                        if (_isInvNotified == true)
                        {
                            // Without reminders, only one notice is raised until _isInvNotified is
                            // reset elsewhere.
                            NcLogger.Information(mBase, "_isInvNotified = [" + _isInvNotified + "]");
                            return;
                        }
                    }

                    // 棚卸し開始通知表示有無を判定する。
                    string policyValue4 = invCond.InfoDisplay;
                    // An empty InfoDisplay keeps 0, which selects the truncated information notice
                    // below. A non-numeric value throws into the catch block.
                    if (!string.IsNullOrEmpty(policyValue4))
                    {
                        isInfoDisplay = int.Parse(policyValue4);
                    }
                }
                else
                {
                    NcLogger.Error(mBase, "GetCommonPolicyの処理に失敗");

                    // Only a web-level failure of the policy query sets isWebError. Any other
                    // failure just logs and returns.
                    if (response.IsWebError())
                    {
                        SetNotifyServerManager(response);
                        isWebError = true;
                    }
                    return;
                }

                // Exactly one of three events is raised: a reminder, an information notice, or an
                // only-message notice. Each of them marks _isInvNotified.
                if (isDispRenindMsg == true)
                {
                    AgentInternalNoticeEvent.Send(
                        NcNoticeMessage.NoticeLevel.CHECK,
                        (int)AGENT_EVENTID.BzAgentTimeoutMessage,
                        strTimeoutMsg);
                    _isInvNotified = true;
                    
                }
                else if (isInfoDisplay == 0)
                {
                    string invTitle = invPlanData.InventoryTitle;
                    string invMessage = invPlanData.InventoryMessage;
    

                    // 棚卸し情報通知
                    // INV_NOT_NOTAION　=　0の場合、棚卸し情報を通知する。
                    // 棚卸し開始日
                    // 棚卸し終了日
                    int maxsize = NcPolicy.GetValueAsInt("InventoryManager/Settings/MaxLength", 30);
                    // Title and message are each cut to the policy length, 30 by default, and the
                    // truncation suffix message is appended. Example: a 40-character title becomes
                    // its first 30 characters plus that suffix.
                    if (invTitle.Length > maxsize)
                    {
                        invTitle = invTitle.Substring(0, maxsize) + NcMessage.GetMessage("RUA-7004");
                    }
                    if(invMessage.Length > maxsize)
                    {
                        invMessage = invMessage.Substring(0, maxsize) + NcMessage.GetMessage("RUA-7004");
                    }
                    string operationTime = NcCultureInfo.GetDateFormat(NcCultureInfo.DatePattern.CRYPTED_YMDHM);
                    // The payload is tab-separated in this order: title, start, end, message. The
                    // start and end use the culture date pattern fetched above.
                    string messageText = invTitle + "\t" +
                        invPlanData.InventoryStartDate.ToString(operationTime) + "\t" +
                        invPlanData.InventoryEndDate.ToString(operationTime) + "\t" +
                        invMessage;

                    AgentInternalNoticeEvent.Send(
                        NcNoticeMessage.NoticeLevel.CHECK,
                        (int)AGENT_EVENTID.BzAgentInventoryMessage,
                        messageText);

                    _isInvNotified = true;
                }
                else
                {
                    // With InfoDisplay non-zero, the same tab-separated layout is sent without
                    // truncation under a different event ID.
                    string operationTime = NcCultureInfo.GetDateFormat(NcCultureInfo.DatePattern.CRYPTED_YMDHM);
                    string messageText =
                        invPlanData.InventoryTitle + "\t" +
                        invPlanData.InventoryStartDate.ToString(operationTime) + "\t" +
                        invPlanData.InventoryEndDate.ToString(operationTime) + "\t" +
                        invPlanData.InventoryMessage;
           

                    AgentInternalNoticeEvent.Send(
                        NcNoticeMessage.NoticeLevel.CHECK,
                        (int)AGENT_EVENTID.BzAgentOnlyMessage,
                        messageText);

                    _isInvNotified = true;
                }
            }
            catch (Exception e)
            {
                // On any exception, the last eventID is resent so the tray still gets a menu
                // state. The finally block then runs on every exit, including the early returns
                // above.
                NcLogger.WriteException(e);
                AgentInternalNoticeEvent.Send(
                    NcNoticeMessage.NoticeLevel.CHECK,
                    (int)eventID,
                    "ExecInventoryPlanD() Event.");
            }
            finally
            {
                // WMIの後始末
                OsInformation.DisposeManagementClass();
            }
            #endregion メイン処理
        }

        /// <summary>
        /// Persetオンラインの棚卸し可否を判定する
        /// </summary>
        /// <param name="inventoryFlag">棚卸し状態(ServerIFで返却されたフラグ)</param>
        /// <param name="invPlanData">棚卸し計画情報</param>
        /// <returns>[true：棚卸し計画を開始、false：棚卸しを開始しない]</returns>
        private static bool CheckPerset(int inventoryFlag, InventoryPlanData invPlanData)
        {
            #region 変数宣言
            // Perset inventory runs only for flag 1. For flag 1, it returns true when the local
            // Perset.inf is missing or older than the plan start. Otherwise it records the
            // inventory as done on the server and returns false.
            System.Reflection.MethodBase mBase = System.Reflection.MethodBase.GetCurrentMethod();
            #endregion 変数宣言

            #region メイン処理
            if (inventoryFlag == 1)
            {
                string persetPath = "";
                try
                {
                    // Perset.infのパスを取得する
                    // Installerポリシーキーを取得する
                    string itrInstallKey = NcPolicy.GetValue("/Installer/RegistryKey/ITRInstall");
                    string itrInstallRegInfPathName = "infPath";

                    // The registry key path comes from the installer policy, and the value name is
                    // infPath. Any exception while reading it makes the method return false.
                    persetPath = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, itrInstallKey, itrInstallRegInfPathName);

                    NcLogger.Trace(mBase, "ローカルのPerset.inf格納先：{0}", persetPath);
                }
                catch (Exception e)
                {
                    NcLogger.Error(mBase, "Perset.infの格納先取得処理でエラーが発生。");
                    NcLogger.Error(e);
                    return false;
                }

                // A missing file, including one at an empty path, means no Perset inventory has
                // happened yet, so the inventory is started.
                if (FileUtil.ExistFile(persetPath) == false)
                {
                    NcLogger.Trace(mBase, "Perset.infが存在しないため、Perset版の棚卸しを実行する。");
                    return true;
                }

                // 棚卸し開始日からPerset.infの最終更新日を参照し棚卸しが必要か判定する。
                if (File.GetLastWriteTime(persetPath) < invPlanData.InventoryStartDate)
                {
                    // Example: a plan starting on the 1st with Perset.inf last written on the 28th
                    // of the previous month returns true. A file written on the 2nd falls through
                    // to the completion update below.
                    NcLogger.Trace(mBase, "棚卸し期間中にPerset.infが更新されていないため、Perset版の棚卸しを実行する。");
                    return true;
                }

                // 棚卸し実施済みにする
                UpdateInvData(invPlanData.InventoryNo);
                // The boolean from UpdateInvData is not checked, so this path returns false
                // whether or not the server update succeeded.
                NcLogger.Trace(mBase, "棚卸し期間中にPerset.infが更新されているため、Perset版の棚卸しを実行せず棚卸し指示を完了する");
                return false;
            }

            NcLogger.Trace(mBase, "アクティブな棚卸しが存在しないため、Perset版の棚卸しを実行しない。棚卸しフラグ：{0}", inventoryFlag);
            return false;
            #endregion メイン処理
        }

        /// <summary>
        /// 棚卸し完了開始/テキスト反映開始または完了時の処理
        /// </summary>
        /// <param name="inventoryNo">棚卸し情報番号</param>
        /// <returns>true：正常、false：異常</returns>
        private static bool UpdateInvData(long inventoryNo)
        {
            #region 変数宣言
            System.Reflection.MethodBase mBase = System.Reflection.MethodBase.GetCurrentMethod();
            #endregion 変数宣言


            #region メイン処理
            // Builds a history record that marks the given inventory with flag 3 and the current
            // local time. Both the uploading device and the target device are this machine.
            InventoryHistoryRequestData param = new InventoryHistoryRequestData();
            param.InventoryNo = inventoryNo;
            param.InventoryFlg = 3;
            param.AssetId = BzEnvironment.GetMyAssetNo();
            param.InventoryDate = DateTime.Now;
            param.UploadDeviceId = BzEnvironment.GetMyDeviceID();
            param.TargetDeviceId = BzEnvironment.GetMyDeviceID();

            InventoryIF inventoryIF = new InventoryIF();
            // Returns false when the server reports an error, true otherwise. No exception
            // handling is done here.
            if (inventoryIF.UpdateInventoryHistory(param).IsError())
            {
                NcLogger.Error(mBase, "棚卸し情報更新処理に失敗しました。");
                return false;
            }
            NcLogger.Trace(mBase, "棚卸し情報更新処理が完了しました。");
            return true;
            #endregion メイン処理
        }

        /// <summary>
        /// マシン機能状態取得
        /// </summary>
        /// <param name="fcid">機能状態FCID</param>
        /// <returns>取得結果データ</returns>
        public static List<McFunctionStateResponseData> SearchMachineFunctionState(long fcid)
        {
            #region メイン処理
            MachineIF machineIF = new MachineIF();
            var response = machineIF.GetMcFunctionState(fcid);

            // Null covers both a failed call and a successful call with no data, so callers cannot
            // tell them apart.
            if (response.IsSuccess() && response.HasData())
            {
                return (List<McFunctionStateResponseData>)response.ResultData;
            }
            else
            {
                return null;
            }
            #endregion メイン処理
        }

        /// <summary>
        /// 対象で実行すべきデータを探します。
        /// </summary>
        /// <param name="scheduleId">スケジュールID</param>
        /// <param name="fcId">機能状態FCID</param>
        /// <returns></returns>
        public static McFunctionStateResponseData SearchCurrentData(int scheduleId, long fcId)
        {
            #region メイン処理
            MethodBase mBase = MethodBase.GetCurrentMethod();

            // 機能状態データを取得
            // 全台リクエストが返却されます。
            List<McFunctionStateResponseData> mcFunctionStateResponseDatas = SearchMachineFunctionState(fcId);
            // Null from the search is returned unchanged. A non-null but empty list falls through
            // the loop and also returns null.
            if (mcFunctionStateResponseDatas == null)
            {
                //エラーが発生したのでnullで抜けます。
                return null;
            }

            // リクエスト元をチェックして、取得します。
            foreach (McFunctionStateResponseData mfsData in mcFunctionStateResponseDatas)
            {
                // 全台リクエスト、またはスケジュールIDが異なる場合
                if (mfsData.RequestId == 1 || mfsData.ReferencesId != scheduleId)
                {
                    // キャンセル状態は除外
                    if (mfsData.AggregationState == (int)MachineStateDefine.AggregationStateCode.Cancel)
                    {
                        continue;
                    }
                }

                // The first row is returned unless it is a cancelled row that is either an
                // all-machine request (RequestId 1) or belongs to another schedule. Example: with
                // scheduleId 5, a cancelled row with ReferencesId 5 and RequestId 2 is returned,
                // while a cancelled row with ReferencesId 6 is skipped.
                return mfsData;
            }

            return null;

            #endregion メイン処理
        }

        /// <summary>
        /// スケジュールやマシン機能に対しての停止が可能かどうかの判定
        /// </summary>
        /// <param name="functionID">判定する機能のID</param>
        /// <param name="AggregationState">機能状態の状態</param>
        /// <returns>true：停止を行う、false：停止を行わない</returns>
        private static bool isCanAction(long functionID, int AggregationState)
        {
            // Checks run in this order: the subsystem status query, no active subsystem, installer
            // family, update-integration family, distribution family, then the backup state query.
            // Any query failure or exception yields false.
            MethodBase mBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mBase, "isCanAction() 処理を開始。機能ID = {0}, 状態 = {1}", functionID, AggregationState);

            try
            {
                BzConfig.UseBzConfig bzConfig = ConfigManager.GetBzConfig();

                // 動作中機能の取得
                int actionID = 0;
                // A non-zero result means the status could not be read. The method refuses rather
                // than guessing.
                int result = bzConfig.SC_CheckSubSystemStatus(ref actionID);
                if (result != 0)
                {
                    // サブ機能ステータスの取得に失敗。
                    NcLogger.Error(mBase, "isCanAction() サブ機能の動作中判定に失敗。結果：{0}", result);
                    return false;
                }

                // サブ機能動作無し。
                if (actionID == 0)
                {
                    NcLogger.Information(mBase, "isCanAction() ParmExに動作中フラグが存在しないため実行可能。状態：{0}", result);
                    // actionID 0 is the only case, besides the distribution-cancel exception
                    // below, that returns true.
                    return true;
                }

                // インストーラ系
                if (actionID == (int)BzIForFMTypeDefine.BzIFor.AppDelivery_BuildBoot ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.AppDelivery_Build ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.AppDelivery_Installing ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.AppDelivery_Log ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.AppDelivery_Retrieval)
                {
                    // インストーラ関係は停止不可
                    NcLogger.Error(mBase, "isCanAction() インストーラ機能が動作中のため実行できない。状態：{0}", actionID);
                    return false;
                }

                // WU連携系
                if (actionID == (int)BzIForFMTypeDefine.BzIFor.Windows_Op ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.WU_Check ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.WU_Synchro ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.WU_NRunSynchro)
                {
                    // WU連携は停止不可
                    NcLogger.Error(mBase, "isCanAction() WU連携機能が動作中のため実行できない。状態：{0}", actionID);
                    return false;
                }

                // 資源配付系
                if (actionID == (int)BzIForFMTypeDefine.BzIFor.SoftDistribution_ModeNormal ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.Apply_Status ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.Apply_AllCancel ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.Apply_CyclicChk ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.SoftDistribution_ModeHeavy ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.SoftDistribution_ModeRealSense ||
                    actionID == (int)BzIForFMTypeDefine.BzIFor.QImage_Set)
                {
                    // 資源配付処理中は停止不可
                    if (actionID == (int)BzIForFMTypeDefine.BzIFor.SoftDistribution_ModeNormal &&
                        functionID == (long)AGENT_FUNCTION_FC.STOP_RESOURCE_APPLICATION &&
                        AggregationState != (int)MachineStateDefine.AggregationStateCode.Cancel)
                    {
                        // A normal-mode distribution may be interrupted only by a
                        // stop-resource-application request whose state is not Cancel. Every other
                        // distribution ID, or any other function, is refused.
                        NcLogger.Information(mBase, "isCanAction() 資源配付中にキャンセル命令が発行されたため実行可能。状態：{0}", actionID);
                        return true;
                    }

                    NcLogger.Error(mBase, "isCanAction() 資源配付機能が動作中のため実行できない。状態：{0}", actionID);
                    return false;
                }

                // バックアップ系
                uint State = 0;
                // Reached only when an active subsystem matched none of the listed families. The
                // backup state is checked first so its log message is distinct.
                result = bzConfig.SC_GetLCMState(ref State);
                if (result != 0)
                {
                    // サブ機能ステータスの取得に失敗。
                    NcLogger.Error(mBase, "isCanAction() バックアップ状態の取得に失敗。結果：{0}", result);
                    return false;
                }

                if (State != 0)
                {
                    NcLogger.Error(mBase, "isCanAction() バックアップ処理が実行中のため実行できない。状態：{0}", result);
                    return false;
                }

                // それ以外はすべて△処理中はエラー
                NcLogger.Error(mBase, "isCanAction() サブ機能が動作中のため実行できない。状態：{0}", actionID);
                // Even with no backup running, an active subsystem not listed above still blocks
                // the action.
                return false;
            }
            catch (Exception e)
            {
                // 何においてもエラーが発生した場合は実行不可能
                NcLogger.Error(mBase, "isCanAction() 処理の実行中に例外が発生。内容：{0}", e.Message);
                return false;
            }
        }
        #region アクション部分
        /// <summary>
        /// bizProduct関係のアクションを実施します。
        /// </summary>
        /// <param name="mfsData">機能状態情報</param>
        /// <returns>アクション実行が成功し、状態報告が成功した場合</returns>
        private static bool BzProductAction(McFunctionStateResponseData mfsData)
        {
            #region 初期化部分
            MethodBase mBase = MethodBase.GetCurrentMethod();
            bool ret = false;
            #endregion 初期化部分

            // ReferencesId selects the collection scope passed to UploadLog. The unknown-ID case
            // logs an error and falls back to the same arguments as ID 10, so a log is still
            // collected.
            switch (mfsData.ReferencesId)
            {
                case 10:    // ログ採取（通常）
                    // 3.2.0の出力オプションを踏襲
                    ret = ExecuteLogUpload(mfsData, "-c -cm n");
                    break;
                case 15:    // ログ採取（通常＋ネットワーク）
                    // 3.2.0の出力オプションを踏襲
                    ret = ExecuteLogUpload(mfsData, "-c -cm nw");
                    break;
                case 50:    // ログ採取（全情報）
                    // 3.2.0の出力オプションを踏襲
                    ret = ExecuteLogUpload(mfsData, "-c -cm a");
                    break;
                default:
                    NcLogger.Error(mBase, "BzProductAction() 想定しない外部実行IDが指定されたため通常モードで採取する。ID = {0}", mfsData.ReferencesId);
                    ret = ExecuteLogUpload(mfsData, "-c -cm n");
                    break;
            }

            // The return value is whatever ExecuteLogUpload returned. It is true only when the
            // process started and the state update succeeded.
            return ret;
        }

        /// <summary>
        /// UploadLogを起動します。
        /// </summary>
        /// <param name="mfsData">機能状態情報</param>
        /// <param name="args">起動引数</param>
        /// <returns>
        ///     true  成功
        ///     false 失敗
        /// </returns>
        private static bool ExecuteLogUpload(McFunctionStateResponseData mfsData, string args)
        {
            # region 初期化処理
            bool ret = false;
            MethodBase mBase = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mBase, "ExecuteLogUpload() 処理を開始。");
            #endregion 初期化処理

            #region ログアップロード機構の停止
            // ログアップロード機構を停止
            // 実行中の場合にアップロードが失敗する場合があるため停止する
            try
            {
                // Running UploadLog instances are killed before a new one is launched. Any failure
                // while doing so is logged and ignored, so the launch is still attempted.
                if (ProcessUtil.IsExists("UploadLog", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (System.Diagnostics.Process proc in System.Diagnostics.Process.GetProcessesByName("UploadLog"))
                    {
                        proc.Kill();
                    }
                }
            }
            catch (Exception e)
            {
                // エラーが発生しても前処理として実行するだけのため握りつぶす
                NcLogger.Error(mBase, "ExecuteLogUpload() UploadLogのプロセスを停止中に例外が発生。内容：{0}", e.Message);
            }
            #endregion ログアップロード機構の停止

            #region ログアップロード機構の起動
            // UploadLog.exeのフルパスを作成する。
            string exePath = NcEnvironment.MakeProgramFilePath("UploadLog.exe");

            // A missing executable returns false without touching the function-state row.
            if (FileUtil.ExistFile(exePath) == false)
            {
                NcLogger.Error(mBase, "ExecuteLogUpload() ログアップロード機構が存在しないため、終了。パス：{0}", exePath);
                return ret;
            }

            // ログ採取機構を起動する
            int processID = 0;
            // The uploader runs in the active user session. processID is logged as the result on
            // both failure and success.
            if (!AgentManager.CreateProcessAtActiveSession(exePath, args, false, out processID))
            {
                NcLogger.Error(mBase, "ExecuteLogUpload() ログ採取機構の実行に失敗。結果：{0}", processID);
                return ret;
            }
            #endregion ログアップロード機構の起動

            #region ログ採取成功時の処理
            // The passed-in mfsData is changed in place to CorrectionCompleted, so the caller sees
            // the new state even when the server update below fails.
            NcLogger.Information(mBase, "ExecuteLogUpload() ログ採取機構の実行に成功。結果：{0}", processID);
            
            // ログ取得状態を是正完了にする
            mfsData.AggregationState = (int)MachineStateDefine.AggregationStateCode.CorrectionCompleted;  // 99:是正完了

            // 機能状態テーブルを更新する
            FunctionStateRequestData requestData = new FunctionStateRequestData();
            // Every field of the row is copied back so that the server record changes only in its
            // status.
            requestData.FuncNo = mfsData.FunctionalId;
            requestData.RunProcNo = mfsData.ReferencesId;
            requestData.ReqNo = mfsData.RequestId;
            requestData.SchFlag = mfsData.IsRequestScheduler;
            requestData.FcContent = mfsData.StateMessage;
            requestData.FcStatus = mfsData.AggregationState;
            requestData.FcFlag1 = mfsData.FcFlag1;
            requestData.FcFlag2 = mfsData.FcFlag2;
            requestData.FcInfo = mfsData.FcInformation;

            var response = new EnvironmentIF().UpdMcFunctionState(requestData);
            // Returns true only when the server accepts the update. A failed update returns false
            // even though the upload was started, and no web-error flag is raised here.
            if (response.IsSuccess())
            {
                NcLogger.Information(mBase, "ExecuteLogUpload() 機能状態テーブルの更新に成功。");
                return true;
            }

            NcLogger.Error(mBase, "ExecuteLogUpload() ログ採取は完了したが機能状態テーブルの更新に失敗。結果：{0}", response.StatusCode);
            #endregion ログ採取成功時の処理

            return ret;
        }

        /// <summary>
        /// 管理者ポータルからのWeb表示依頼を実施します。
        /// </summary>
        /// <param name="mfsData">機能状態テーブルの情報</param>
        /// <param name="isWebError">WebAPI処理通信エラーかの判定[true:Web障害発生： false：Web通信成功]</param>
        /// <returns>
        ///     true  成功
        ///     false 失敗
        /// </returns>
        private static bool WebPortalAction(McFunctionStateResponseData mfsData, out bool isWebError)
        {
            bool ret = true;
            isWebError = false;

            try
            {
                // 左記以外の組み合わせ 状態コードを参照
                switch (mfsData.ReferencesId)
                {
                    // Only ID 700 is handled. It is the only path that can set isWebError.
                    case 700:   // メッセージを直接表示する
                        ret = NotifyPortalMessage(mfsData, out isWebError);
                        break;
                    default:    // 未処理
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "WebPortalAction() 想定しない外部実行IDが指定されました。ID = {0}", mfsData.ReferencesId);
                        break;
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "WebPortalAction() 管理者ポータル処理実行中に例外が発生。例外：{0}", e.Message);
            }
            return ret;
        }

        /// <summary>
        /// 管理者ポータルからのメッセージ表示依頼を実施します。
        /// </summary>
        /// <param name="mfsData">機能状態テーブルの情報</param>
        /// <param name="isWebError">WebAPI処理通信エラーかの判定[true:Web障害発生： false：Web通信成功]</param>
        /// <returns>公開票が取得できた場合 true /失敗(機能明細名称が取得できていない) false</returns>
        private static bool NotifyPortalMessage(McFunctionStateResponseData mfsData, out bool isWebError)
        {
            MethodBase mBase = MethodBase.GetCurrentMethod();

            // メッセージ表示する機構のパスを作る
            string dispExePath = NcEnvironment.MakeProgramFilePath("DispMsg.exe");

            isWebError = false;

            // Double quotes are backslash-escaped so the text stays inside the quoted /TITLE and
            // /MSG arguments. For example, the title A"B is passed as A\"B. Line breaks in the
            // message are converted by ReplaceCRLF.
            string title = mfsData.StateMessage.Replace("\"", "\\\"");
            string msg = StringUtil.ReplaceCRLF(mfsData.FcInformation.Replace("\"", "\\\"")); // 改行が維持できないので変換

            string argMsg = string.Format(" /TITLE \"{0}\" /MSG \"{1}\" /ICON INFORMATION /BTNOK", title, msg);

            int processID = 0;
            // If the launch fails, the function-state row is left untouched and false is returned.
            if (!AgentManager.CreateProcessAtActiveSession(dispExePath, argMsg, false, out processID))
            {
                NcLogger.Error(mBase, "NotifyPortalMessage() 管理者ポータルからのメッセージ表示に失敗。結果：{0}", processID);
                return false;
            }

            // ログ取得状態を是正完了にする
            mfsData.AggregationState = (int)MachineStateDefine.AggregationStateCode.CorrectionCompleted;  // 99:是正完了

            // As in ExecuteLogUpload, the status change on mfsData is made in place before the
            // server is updated.
            NcLogger.Information(mBase, "NotifyPortalMessage() 管理者ポータルからのメッセージ表示に成功。");

            //機能状態更新のAPI部分以外のアクションが実施完了したため、機能状態更新を呼ぶ。
            // 機能状態テーブルを更新する
            FunctionStateRequestData requestData = new FunctionStateRequestData();
            requestData.FuncNo = mfsData.FunctionalId;
            requestData.RunProcNo = mfsData.ReferencesId;
            requestData.ReqNo = mfsData.RequestId;
            requestData.SchFlag = mfsData.IsRequestScheduler;
            requestData.FcContent = mfsData.StateMessage;
            requestData.FcStatus = mfsData.AggregationState;
            requestData.FcFlag1 = mfsData.FcFlag1;
            requestData.FcFlag2 = mfsData.FcFlag2;
            requestData.FcInfo = mfsData.FcInformation;
            
            var response = new EnvironmentIF().UpdMcFunctionState(requestData);
            if (response.IsSuccess())
            {
                NcLogger.Information(mBase, "NotifyPortalMessage() 機能状態テーブルの更新に成功。");
                return true;
            }
            else
            {
                NcLogger.Error(mBase, "NotifyPortalMessage() メッセージ表示は完了したが機能状態テーブルの更新に失敗。結果：{0}", response.StatusCode);
                // Only a web-level failure flags isWebError. Any other update failure just returns
                // false.
                if (response.IsWebError())
                {
                    SetNotifyServerManager(response);
                    isWebError = true;
                }
            }

            return false;
        }

        /// <summary>
        /// 環境更新の更新処理を実施する。
        /// </summary>
        /// <returns>
        ///     true  成功
        ///     false 失敗
        /// </returns>
        private static bool EnvironmentUpdateAction()
        {
            #region 初期化処理
            MethodBase mBase = MethodBase.GetCurrentMethod();
            #endregion 初期化処理

            // Agentの環境規定オプションによる復元機能を取得する
            BzConfig.BzClientData bzClientData = ConfigManager.GetBzClientData(false);
            // Runs only when the local client data reports RepairType 4 or 2. Any other value
            // returns false without raising an event.
            if (bzClientData.Information.RepairType != 4
                && bzClientData.Information.RepairType != 2)
            {
                NcLogger.Information(mBase, "EnvironmentUpdateAction() 環境規定オプションによる復元機能が有効なため環境更新は実行しない。");
                return false;
            }

            #region エージェントから通知を実行

            // 環境更新実施し、終了時のメッセージ通知はサーバで実行
            NcLogger.Information(mBase, "EnvironmentUpdateAction() 環境更新の適用命令が存在するため、環境更新を実行します。");

            // 初期値はこのメソッドは実態がServerからのリクエストが存在したら必ず動くことが目的なので、
            // ServerがRequestする場合のイベントを発行し続ける
            AgentInternalNoticeEvent.Send(NcNoticeMessage.NoticeLevel.CHECK,
                                            (int)AGENT_EVENTID.ExecuteEnvironmentUpdate,
                                            "ExecuteEnvironmentUpdate Event.");
            #endregion End エージェントから通知を実行

            // Returns true once the event is sent. The environment update itself happens wherever
            // that event is handled.
            return true;
        }

        /// <summary>
        /// 運用ポリシー関係アクション実施
        /// </summary>
        /// <param name="mfsData">機能状態が保持するデータ</param>
        /// <param name="isWebError">WebAPI処理通信エラーかの判定[true:Web障害発生： false：Web通信成功]</param>
        /// <returns></returns>
        private static bool ManagePolicyAction(McFunctionStateResponseData mfsData, out bool isWebError)
        {
            //未定義の場合はサーバに通知しなくても問題ない
            bool ret = true;
            // Cleared before the switch so unhandled IDs and exceptions report no web error.
            isWebError = false;

            try
            {
                // 左記以外の組み合わせ 状態コードを参照
                switch (mfsData.ReferencesId)
                {
                    // Only ID 10 is handled. An exception from it is logged and turned into false.
                    case 10:    // ポリシー配信
                        ret = ApplyPolicyFile(mfsData, out isWebError);
                        break;
                    default:    // 未処理
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "ManagePolicyAction() 想定しない外部実行IDが指定されました。ID = {0}", mfsData.ReferencesId);
                        break;
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ManagePolicyAction() 運用ポリシー処理実行中に例外が発生。例外：{0}", e.Message);
                ret = false;
            }
            return ret;
        }


        /// <returns>
        ///     true  成功
        ///     false 失敗
        /// </returns>
        internal static bool ApplyPolicyFileKicker(McFunctionStateResponseData mfsData)
        {
            // Lets internal callers apply a policy without handling the web-error flag. That flag
            // is discarded, so only the boolean result remains.
            bool isWebError = false;
            return ApplyPolicyFile(mfsData, out isWebError);
        }
        /// <summary>
        /// 対象の運用ポリシーにいる機能に対して、運用ポリシーの取得を実施し、運用ポリシーを再構築する。
        /// </summary>
        /// <param name="mfsData">機能状態テーブルの情報</param>
        /// <param name="isWebError">WebAPI処理通信エラーかの判定[true:Web障害発生： false：Web通信成功]</param>
        /// <returns>
        ///     true  成功
        ///     false 失敗
        /// </returns>
        private static bool ApplyPolicyFile(McFunctionStateResponseData mfsData, out bool isWebError)
        {
            #region 初期化処理
            // Runs in three steps: remove the currently held managed policy, download the one
            // named by FcFlag1 and FcInformation, then apply whatever PolicyId and PolicyVersion
            // BlibDataManger holds. Finally, it asks the server to delete the matching
            // function-state rows.
            MethodBase mBase = MethodBase.GetCurrentMethod();
            string errorMsg = "";
            isWebError = false;
            NcLogger.Trace(mBase, "ApplyPolicyFile() 運用ポリシーID = {0}、ポリシーバージョン = {1}", mfsData.FcFlag1, mfsData.FcInformation);
            #endregion 初期化処理


            #region 運用ポリシーファイルの取得を実施
            // 既に取得しているポリシは消してから取得する。
            MPFileControl.DeleteManagedPolicy(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion, true);

            // A failed download returns false before anything is applied. isWebError carries the
            // download's own result, but SetNotifyServerManager is not called here.
            if (NotifyServerManager.GetManagePolicyFile(mfsData.FcFlag1, mfsData.FcInformation, out isWebError, out errorMsg))
            {
                NcLogger.Trace(mBase, "ApplyPolicyFile() 運用ポリシーの取得に成功。");
            }
            else
            {
                NcLogger.Error(mBase, "ApplyPolicyFile() 運用ポリシー関連のファイル取得に失敗。");
                return false;
            }
            #endregion


            #region 運用ポリシーを再構築
            // The arguments are read from BlibDataManger after the download, not from mfsData, so
            // the applied policy is whatever that state holds at this point.
            NotifyServerManager.ApplyPolicy(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);
            
            NcLogger.Information(mBase, "ApplyPolicyFile() 運用ポリシーの適用に成功。ポリシーID = {0}、ポリシーバージョン = {1}", BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);
            #endregion 運用ポリシーを再構築

            EnvironmentIF environmentIF = new EnvironmentIF();
            //運用ポリシー対象の動作中の機能で全機能完了を判定し、機能状態情報を削除する。

            var response = environmentIF.DelMcFunctionState(1800, 10);
            // Returns false on any deletion error and flags isWebError only for web-level
            // failures. The policy has already been applied by then.
            if (response.IsError())
            {
                if (response.IsWebError())
                {
                    SetNotifyServerManager(response);
                    isWebError = true;
                }
                return false;
            }

            return true;
        }
        /// <summary>
        /// 運用ポリシーを再構築するために呼び出します。
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyVersion">ポリシーバージョン</param>
        /// <param name="isWebError">WebAPI処理通信エラーかの判定[true:Web障害発生： false：Web通信成功]</param>
        /// <param name="errorMsg">引数に指定するメッセージに格納されて利用するメッセージ</param>
        /// <returns>
        ///     true  成功
        ///     false 失敗
        /// </returns>
        private static bool GetManagePolicyFile(long policyId, string policyVersion, out bool isWebError, out string errorMsg)
        {
            #region 運用ポリシーダウンロード
            // Delegates to IsCanUseManagePolicy with its third argument set to true. The result
            // and both out values pass through unchanged.
            return IsCanUseManagePolicy(policyId, policyVersion, true, out isWebError, out errorMsg);
            #endregion
        }

        /// <summary>
        /// BzManagePolicyDic.dataファイルのダウンロードと
        /// 辞書テーブルキャッシュを再初期化する
        /// </summary>
        /// <param name="isWebError">WebAPI処理通信エラーかの判定[true:Web障害発生： false：Web通信成功]</param>
        private static void GetManagePolicyDicFile(out bool isWebError)
        {
            #region 変数宣言
            MethodBase mBase = MethodBase.GetCurrentMethod();
            string errorMsg = "";
            isWebError = false;
            #endregion 変数宣言

            #region 運用ポリシーダウンロード
           // The dictionary is reset before the download attempt and reset again only when a newer
           // file was actually downloaded.
           BzManagePolicyDic.Terminate();
           BzManagePolicyDic.Initialize(AGENT_COMPONENT_ID.COMPONENT_ID_AGENT, true);

            try
            {
                if (MPFileControl.DownloadManagedPolicyDicIfUpdated(out isWebError, out errorMsg))
                {
                    // 辞書のキャッシュを再初期化する
                   BzManagePolicyDic.Terminate();
                   BzManagePolicyDic.Initialize(AGENT_COMPONENT_ID.COMPONENT_ID_AGENT, true);
                }

                // WebAPI処理通信エラーかの判定
                if (isWebError)
                {
                    // A web error is recorded from the error message text rather than from a
                    // response object.
                    SetNotifyServerManager(errorMsg);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed. isWebError keeps whatever the download had
                // set before the throw.
                NcLogger.Error(mBase, "GetManagePolicyDicFile() 運用ポリシー辞書ファイルをダウンロードする処理で例外が発生。内容：{0}", e.Message);
            }
            #endregion 運用ポリシーダウンロード
        }
        /// <summary>
        /// 運用ポリシーに適用するときに呼び出す。
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyVersion">ポリシーバージョン</param>
        public static void ApplyPolicy(long policyId, string policyVersion)
        {
            // Calls the three-argument overload with its last argument false.
            ApplyPolicy(policyId, policyVersion, false);
        }
        #endregion #region アクション部分
    }
}
