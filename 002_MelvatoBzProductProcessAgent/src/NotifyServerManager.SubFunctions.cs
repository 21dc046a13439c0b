/*
 * Processes instructions that the server returns in the machine state response and runs the
 * periodic update and sub-module steps for the agent. ExecSubFunction walks the function state
 * entries, handles only those with AggregationState 10 that isCanAction approves, and routes each
 * by FunctionalId to a handler. Handlers that report a communication error through an out flag end
 * the walk at once, and the flag passes back to the caller. The log enhancement and file operation
 * log methods share class-level driver and status fields, which they refresh before and after any
 * driver install. UpdateProperty and ExecSubModule run their steps in a fixed order and return at
 * the first web error.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using Melvato.BzProduct.Functional.ServerInterface.Restriction;
using Melvato.BzProduct.Functional.ServerInterface.Inventory;
using Melvato.BzProduct.Functional.ServerInterface.Security;
using Melvato.BzProduct.Functional.ServerInterface.ManagePolicy;
using Melvato.BzProduct.Property;
using Melvato.BzProduct.Functional.ServerInterface.Elearning;

namespace Melvato.BzProduct.Process.Agent
{
    public static partial class NotifyServerManager
    {
        /// <summary>
        /// 詳細処理を行います。
        /// </summary>
        /// <param name="mcData">取得した機能状態データ</param>
        /// <param name="isWebError">通信エラー有無</param>
        private static void ExecSubFunction( McStateResponseData mcData, out bool isWebError )
        {
            // Captured once so that every log call in the loop names this method.
            MethodBase methodBase = MethodBase.GetCurrentMethod();
            NcLogger.Trace( methodBase, "ExecSubFunction() 処理を開始。" );

            // Assigned before the loop so the out parameter is false when no handler reports an
            // error; a handler that does report one returns with it left true.
            isWebError = false;

            // Makes EnvironmentUpdateAction run at most once per call, even when several pending
            // entries carry the environment update id.
            bool executedEnvUpdate = false;
            bool hasInstruction = false;

            // Each element is one function state entry; the loop ends early only through a return
            // after a web error.
            foreach ( McFunctionStateResponseData mcFunctionStateData in mcData.MfStatusDic )
            {
                // Only entries whose AggregationState is exactly 10 are handled; all others are
                // skipped without logging.
                if ( mcFunctionStateData.AggregationState != 10 )
                {
                    continue;
                }

                // Set before the isCanAction check, so an entry that is rejected still counts and
                // suppresses the "no instruction" log at the end.
                if ( !hasInstruction )
                {
                    hasInstruction = true;
                }

                // isCanAction gets both the function id and the state; a rejected entry is logged
                // as an error and the loop moves on to the next entry.
                if ( !isCanAction(mcFunctionStateData.FunctionalId,mcFunctionStateData.AggregationState) )
                {
                    NcLogger.Error( methodBase, "ExecSubFunction() 該当機能は実行できる状態ではないので、処理しない。機能ID = {0}", mcFunctionStateData.FunctionalId );
                    continue;
                }
                // Each case ends in continue. Cases whose handler has an isWebError output return
                // at once when it is true, so the remaining entries wait for a later call.
                switch ( mcFunctionStateData.FunctionalId )
                {
                    case (long)Melvato.BzProduct.Property.WebPortal.MyFunctionId.REMOTE:
                    {
                        // 端末管理・リモート制御の場合は、リモート操作関数を呼ぶ。
                        NcLogger.Information( methodBase, "ExecSubFunction() 管理者ポータルからの命令が存在するため処理します。" );
                        // WebPortalAction writes isWebError directly, so the caller sees the
                        // handler's own error result.
                        WebPortalAction( mcFunctionStateData, out isWebError );
                        if ( isWebError )
                        {
                            return;
                        }
                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.ManagePolicy.MyFunctionId.MP:
                    {
                        // 運用ポリシーの場合は、運用ポリシーを適用する。
                        NcLogger.Information( methodBase, "ExecSubFunction() 運用ポリシーの適用命令が存在するため、運用ポリシーを適用します。" );
                        ManagePolicyAction( mcFunctionStateData, out isWebError );
                        if ( isWebError )
                        {
                            return;
                        }
                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.Hope.MyFunctionId.PC健康ダイヤグ設定:
                    {
                        // 個別命令で処理する。
                        NcLogger.Information( methodBase, "ExecSubFunction() 個別命令を処理します。" );
                        // BzProductAction has no error output, so the loop always goes on after
                        // it.
                        BzProductAction( mcFunctionStateData );
                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.WinUpdCtrl.MyFunctionId.KiouKensaManagement:
                    {
                        // Windows更新支援の機能更新プログラムの適用制御の場合は、Windows更新支援関数を呼ぶ。
                        NcLogger.Information( methodBase, "ExecSubFunction() Windows10更新支援機能-機能更新プログラムの適用制御の命令が存在する。" );
                        // The three Windows update cases differ only in which WinUpdCtrlLogic
                        // entry point they call; each one stops the loop on a web error.
                        WinUpdCtrlLogic.InstructWinUpdCtrl( mcFunctionStateData, out isWebError);
                        if ( isWebError )
                        {
                            return;
                        }
                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.WinUpdCtrl.MyFunctionId.HinsituKensaManagement:
                    {
                        // Windows更新支援の品質更新プログラムの適用制御の場合は、Windows更新支援関数を呼ぶ。
                        NcLogger.Information( methodBase, "ExecSubFunction() Windows10更新支援機能-品質更新プログラムの適用制御の命令が存在する。" );
                        WinUpdCtrlLogic.InstructQualityWinUpdCtrl( mcFunctionStateData, out isWebError);
                        if ( isWebError )
                        {
                            return;
                        }
                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.WinUpdCtrl.MyFunctionId.KiouKensaUpdate:
                    {
                        // Windows更新支援の更新プログラムの適用指示の場合は、Windows更新支援関数を呼ぶ。
                        NcLogger.Information( methodBase, "ExecSubFunction() Windows10更新支援機能-更新プログラムの適用指示の命令が存在する。" );
                        WinUpdCtrlLogic.InstructForceWinUpdCtrl( mcFunctionStateData, out isWebError);
                        if ( isWebError )
                        {
                            return;
                        }
                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.Os.MyFunctionId.LogKyoukaOption:
                    {
                        // ログ強化オプションの有効化/無効化命令が存在する場合は、ログ強化オプションの有効化/無効化関数を呼ぶ。
                        NcLogger.Information( methodBase, "ExecSubFunction() ログ強化オプションの有効化/無効化の命令が存在する。" );
                        // Only FcFlag1 from the entry is passed on; LogEnhanceAction also
                        // refreshes the shared file operation log status fields.
                        LogEnhanceAction(mcFunctionStateData.FcFlag1 ,out isWebError);
                        if ( isWebError )
                        {
                            return;
                        }
                        continue;
                    }
                    // The literal id 5500 selects the Windows operation handler. Its reboot result
                    // is ignored here, and the log line is written only after the handler returns.
                    case 5500L:
                    {
                        // Windows操作・Lockout・Unlock・Delete・Wipe
                        WindowsOperateAction( mcFunctionStateData );
                        NcLogger.Information( methodBase, "ExecSubFunction() Windowsリモート指示命令が存在する。" );
                        continue;
                    }
                    // Inventory instructions are only logged; no handler runs.
                    case (long)Melvato.BzProduct.Property.Inventory.MyFunctionId.Inventory:
                    {
                        // 棚卸しの場合も何もしない。
                        NcLogger.Information( methodBase, "ExecSubFunction() 棚卸しの命令が存在する。" );
                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.Autoupdate.MyFunctionId.EnvironmentUpdate:
                    {
                        // 仮想マシン及びシンクライアントの場合は対象外
                        if ( BzEnvironment.IsVdiEnvironment() || BzEnvironment.IsThinClientEnvironment() )
                        {
                            // On VDI or thin client machines a not-applicable report is sent for
                            // every such entry, because executedEnvUpdate is neither checked nor
                            // set on this path.
                            ReportSoftwareDistributionNotApplicable( out isWebError );
                            if ( isWebError )
                            {
                                return;
                            }
                            continue;
                        }
                        // A second environment update entry in the same response is skipped
                        // without logging.
                        if ( executedEnvUpdate )
                        {
                            continue;
                        }
                        EnvironmentUpdateAction();
                        executedEnvUpdate = true;
                        continue;
                    }
                    case 4700L:
                    {
                        // クライアントアップデート
                        UpdateManager updateManager = new UpdateManager();
                        // A new UpdateManager is built for each entry. The information log is
                        // written only when the download and update report no web error.
                        updateManager.DownloadModuleAndUpdate( out isWebError );
                        if ( isWebError )
                        {
                            return;
                        }
                        NcLogger.Information( methodBase, "ExecSubFunction() クライアントアップデートの命令が存在する。" );
                        continue;
                    }
                    case 5400L:
                    {
                        // エージェントアンインストール指示
                        ExecUninstallAgent( mcFunctionStateData );
                        NcLogger.Information( methodBase, "ExecSubFunction() アンインストール指示命令が存在する。" );
                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.EnvironmentSetting.MyFunctionId.AssetNoChange:
                    {
                        // 資産管理番号変更
                        ChangeAssetNo( mcFunctionStateData, out isWebError );
                        if ( isWebError )
                        {
                            return;
                        }
                        NcLogger.Information( methodBase, "ExecSubFunction() 資産管理番号変更の命令が存在する。" );

                        continue;
                    }
                    case (long)Melvato.BzProduct.Property.Hope.MyFunctionId.PC健康ダイヤグオプション:
                    {
                        // 業務ポリシー更新指示
                        NcLogger.Information( methodBase, "ExecSubFunction() 業務ポリシーの更新命令が存在するため、業務ポリシーを更新します。" );
                        // The business policy update has no error output, so the loop always
                        // continues after it.
                        HopeOptionLogic.BusinessPolicyAction( mcFunctionStateData );
                        continue;
                    }
                   case (long)Melvato.BzProduct.Property.Elearning.MyFunctionId.ProgressInformation:
                    {
                        // 受講情報割当
                        NcLogger.Information( methodBase, "ExecSubFunction() 受講情報割当の命令が存在する。" );
                        // Only ReferencesId is passed, so the course allocation depends on that id
                        // alone and not on the entry's other fields.
                        ElearningLogic.CourseInfoAllocation( mcFunctionStateData.ReferencesId, out isWebError );
                        if ( isWebError )
                        {
                            return;
                        }
                        continue;
                    }
                    default:
                    {
                        // Unknown function ids are logged at information level, not as errors, and
                        // the loop continues.
                        NcLogger.Information( methodBase, "ExecSubFunction() 処理対象外のためログだけ記録する。機能ID = {0}"
                                               , mcFunctionStateData.FunctionalId );
                        continue;
                    }
                }
            }

            // This runs only when the loop finished without an early return, and it logs only when
            // no entry had AggregationState 10.
            if ( !hasInstruction )
            {
                NcLogger.Information( methodBase, "ExecSubFunction() 機能状態テーブルに命令が存在しません。" );
            }
        }
        
        /// <summary>
        /// ログ強化オプションの有効化/無効化結果
        /// </summary>
        /// <param name="fcFlag1"></param>
        /// <param name="isWebError">通信エラー有無</param>
        private static void LogEnhanceAction(int fcFlag1,out bool isWebError)
        {
            // Used only for the closing trace, because no start trace is written here.
            MethodBase getter = MethodBase.GetCurrentMethod();
            //ファイル操作ログのドライバ状態を取得する。
            string pdStateFileOpeLog = GetPdFuncOpeAndUsage();
            //ドライバステータスを取得
            fileOpeLogDriverStatus = GetFileOpeLogDriverStatus();
            //ステータスからドライバインストール
            if (pdStateFileOpeLog == ((int)FileOpeLogPDState.PDState.SETTING).ToString())
            {
                if (fileOpeLogDriverStatus == ((int)FileOperationLogDriverState.状態.指示待 ) .ToString())
                {
                    InstallFileOpeLogDriver();
                }
            }
            // The add-on setting is passed as a string, while the results come back as ints and
            // are stored as strings.
            int addOnTmp = NcEnvironment.GetAddOnSetting();
            bool WorkstationAsyncCollectOption = BzTenantOption.IsOptionAvailable( BzTenantOption.Option.WorkstationAsyncCollectOption );
            // isWebError comes straight from ApplyFileOpeLogInstruction and reaches
            // ExecSubFunction whatever isApplied is.
            bool isApplied = FileOperationLogLogic.ApplyFileOpeLogInstruction( fcFlag1, pdStateFileOpeLog, fileOpeLogDriverStatus, addOnTmp.ToString(),WorkstationAsyncCollectOption, out int tempResult, out int hbAddOn, out isWebError );
            if ( isApplied )
            {
                // Both shared fields are set together from the out values. On failure both are
                // cleared to null rather than kept, so a failed apply wipes the previous status.
                FileOperationLogStatus = tempResult.ToString();
                AddOnStatus = hbAddOn.ToString();
            }
            else
            {
                FileOperationLogStatus = null;
                AddOnStatus = null;
            }
            NcLogger.Trace( getter, "LogEnhanceAction() 処理を終了する。isFileOperationLogStatus:{0}", new object[] { isApplied } );

        }
        /// <summary>
        /// ファイル操作ログ機能の有効化/無効化状態を更新する。
        /// </summary>
        private static void updateFileOperationLogStatus()
        {
            MethodBase getter = MethodBase.GetCurrentMethod();
            NcLogger.Trace( getter, "updateFileOperationLogStatus() 処理を開始する。" );
            // Follows the same read, conditional install and apply pattern as LogEnhanceAction,
            // but the status comes from the stored instruction state instead of an instruction
            // flag.
            string pdStateFileOpeLog = GetPdFuncOpeAndUsage();
            fileOpeLogDriverStatus = GetFileOpeLogDriverStatus();
            //有効状態で指示受け取り可能ならドライバインストール
            if (pdStateFileOpeLog == ((int)FileOpeLogPDState.PDState.SETTING).ToString())
            {
                if (fileOpeLogDriverStatus == ((int)FileOperationLogDriverState.状態.指示待) .ToString())
                {
                    InstallFileOpeLogDriver();
                }
            }
            // ●ファイル操作ログ機能の操作指示状態を取得する。
            string fileOpeLogInstructionStatus = GetFileOpeLogInstructionStatus();
            bool WorkstationAsyncCollectOption = BzTenantOption.IsOptionAvailable( BzTenantOption.Option.WorkstationAsyncCollectOption );
            int addOnTmp = NcEnvironment.GetAddOnSetting();

            // On success the string results are stored as they are; on failure both fields become
            // null, as in LogEnhanceAction.
            if (FileOperationLogLogic.updateFileOperationLogStatus(pdStateFileOpeLog, fileOpeLogInstructionStatus, fileOpeLogDriverStatus, addOnTmp.ToString(),WorkstationAsyncCollectOption, out string tempResult, out string tempAddOn))
            {
                FileOperationLogStatus = tempResult;
                AddOnStatus = tempAddOn;
            }
            else
            {
                FileOperationLogStatus = null;
                AddOnStatus = null;
            }

            NcLogger.Trace( getter, "updateFileOperationLogStatu() 処理を終了する。" );
        }
        /// <summary>
        /// ファイル操作ログドライバのインストールを行う。
        /// </summary>
        private static void InstallFileOpeLogDriver()
        {
            //インストーラを実行し、ドライバのインストールを開始
            bool rslt = FileOperationLogLogic.InstallFileOpeLogDriver();
            // The status is re-read after the installer so the shared field is current. An
            // abnormal driver state counts as failure even when the installer returned true.
            fileOpeLogDriverStatus = GetFileOpeLogDriverStatus();
            if (fileOpeLogDriverStatus == ((int)FileOperationLogDriverState.状態.状態異常 ) .ToString())
            {
                rslt = false;
            }
            // Success records both the install and instruction states as INDUCT_ONGOING. Failure
            // deletes both, so later checks find no install in progress.
            if (rslt)
            {
                BzEnvironment.SetFileOperationInstallStatus((int)FileOpeLogInstallState.InstallStatus.INDUCT_ONGOING);
                BzEnvironment.SetFileOpeLogInstructionStatus((int)FileOpeLogInstructionState.OperationStatus.INDUCT_ONGOING);
            }
            else
            {
                BzEnvironment.DeleteFileOperationInstallStatus();
                BzEnvironment.DeleteFileOpeLogInstructionStatus();
            }
        }

        /// <summary>
        /// 指定された操作の処理を行います。
        /// </summary>
        /// <param name="mfsData">Interrupt機能状態の内容一個分</param>
        /// <returns>動作結果TRUE:リブートを試みる必要あり、 FALSE:リブートを試みる必要なし</returns>
        private static bool WindowsOperateAction( McFunctionStateResponseData mfsData )
        {
            // Kept for the log calls on the skip and unknown-id paths.
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            // Windows操作|Lockoutの動作
            bool needReboot = false;

            // ReferencesId picks the action; FunctionalId has already been matched by
            // ExecSubFunction.
            switch ( mfsData.ReferencesId )
            {
                case (int)Melvato.BzProduct.Property.Security.ExternalActionId.Lockout:
                {
                    // 仮想マシンの場合は対象外
                    if ( BzEnvironment.IsVdiEnvironment() )
                    {
                        NcLogger.Information( methodBase, "WindowsOperateAction() Lockout 仮想マシンのため実行しません" );

                        // On VDI the lockout is not run. Instead a result with the virtual machine
                        // type, CommandReception status and Remote mode is sent through
                        // RestrictionUpdate, with one log entry naming this machine.
                        RestrictionResultRequestData data = new RestrictionResultRequestData
                                                        {
                                                            Type = (int)Melvato.BzProduct.Property.Restriction.StandardPolicyHeadType.仮想マシン
                                                          , Status = (int)Melvato.BzProduct.Property.Restriction.RestrictionStatus.CommandReception
                                                          , StatusString = Melvato.BzProduct.Property.Restriction.ParamStatusString.仮想マシンのため実行できない
                                                          , Mode = (int?)Melvato.BzProduct.Property.Restriction.RestrictionMode.Remote
                                                        };
                        var log = new SecurityOperationLog();
                        log.FunctionalId = mfsData.FunctionalId;
                        log.ReferencesId = mfsData.ReferencesId;
                        log.Date         = DateTime.Now;
                        log.Status       = Melvato.BzProduct.Property.Restriction.ParamStatusString.仮想マシンのため実行できない;
                        log.UserName     = Environment.MachineName;
                        data.securityOperationLogList.Add( log );
                        RestrictionUpdate( data );

                        // Skip paths return false before the reboot check, so a skipped action
                        // never reboots.
                        return false;
                    }
                    // LockoutBody decides whether a reboot follows.
                    needReboot = LockoutBody( mfsData );
                    break;
                }
                case (int)Melvato.BzProduct.Property.Security.ExternalActionId.Unlock:
                {
                    // Unlock has no VDI check and always runs its body.
                    needReboot = UnlockBody( mfsData );
                    break;
                }
                case (int)Melvato.BzProduct.Property.Security.ExternalActionId.Delete:
                {
                    // 仮想マシンの場合は対象外
                    if ( BzEnvironment.IsVdiEnvironment() )
                    {
                        NcLogger.Information( methodBase, "WindowsOperateAction() Delete 仮想マシンのため実行しません" );

                        // The Delete skip report uses the literal type 10, sets no Mode, and casts
                        // FunctionalId to int for the log entry.
                        RestrictionResultRequestData data =
                                new RestrictionResultRequestData
                                {
                                    Type         = 10
                                  , Status       = (int)Melvato.BzProduct.Property.Restriction.RestrictionStatus.CommandReception
                                  , StatusString = Melvato.BzProduct.Property.Restriction.ParamStatusString.BZスキップ
                                };
                        var log = new SecurityOperationLog();
                        log.FunctionalId = (int)mfsData.FunctionalId;
                        log.ReferencesId = mfsData.ReferencesId;
                        log.Date         = DateTime.Now;
                        log.Status       = Melvato.BzProduct.Property.Restriction.ParamStatusString.BZスキップ;
                        log.UserName     = Environment.MachineName;
                        data.securityOperationLogList.Add( log );
                        RestrictionUpdate( data );

                        return false;
                    }
                    needReboot = DeleteBody( mfsData );
                    break;
                }
                case (int)Melvato.BzProduct.Property.Security.ExternalActionId.Wipe:
                {
                    // 仮想マシン及びシンクライアントの場合は対象外
                    if ( BzEnvironment.IsVdiEnvironment() || BzEnvironment.IsThinClientEnvironment() )
                    {
                        NcLogger.Information( methodBase, "WindowsOperateAction() Wipe 仮想マシンまたはシンクライアントのため実行しません" );

                        RestrictionResultRequestData data =
                                new RestrictionResultRequestData
                                {
                                    Type         = (int)Melvato.BzProduct.Property.Restriction.StandardPolicyHeadType.抹消
                                  , Status       = (int)Melvato.BzProduct.Property.Restriction.RestrictionStatus.CommandReception
                                  , StatusString = Melvato.BzProduct.Property.Restriction.ParamStatusString.BZスキップ
                                };
                        var log = new SecurityOperationLog();
                        log.FunctionalId = mfsData.FunctionalId;
                        log.ReferencesId = mfsData.ReferencesId;
                        log.Date         = DateTime.Now;
                        log.Status       = Melvato.BzProduct.Property.Restriction.ParamStatusString.BZスキップ;
                        log.UserName     = Environment.MachineName;
                        data.securityOperationLogList.Add( log );
                        RestrictionUpdate( data );

                        return false;
                    }
                    needReboot = WipeBody( mfsData );
                    break;
                }
                default:
                {
                    // An unknown action id is logged as an error, and needReboot stays false, so
                    // no reboot follows.
                    NcLogger.Error( methodBase, "WindowsOperateAction() 想定しない外部実行IDが指定されました。ID = {0}"
                                  , mfsData.ReferencesId );
                    break;
                }
            }

            if ( needReboot )
            {
                // A reboot is requested with "LOCAL" only when the chosen body returned true.
                AgentManager.Reboot( "LOCAL" );
            }

            return needReboot;
        }

        /// <summary>
        /// エージェントアンインストール指示の処理を行います。
        /// </summary>
        /// <param name="mfsData">Interrupt機能状態の内容一個分</param>
        private static void ExecUninstallAgent( McFunctionStateResponseData mfsData )
        {
            // The uninstall notice is sent before the server call, so it goes out even if deleting
            // the state entry fails.
            AgentInternalNoticeEvent.Send( NcNoticeMessage.NoticeLevel.Information
                                         , (int)ErrorId.UninstallBuzyBoxAgent
                                         , NcMessage.GetMessage( "RUA-6015" )
                                         );

            // 機能状態テーブルの削除処理を実行
            var environmentIf = new EnvironmentIF();
            // Removes the function state entry for this FunctionalId and ReferencesId pair.
            BzResponse response = environmentIf.DelMcFunctionState(
                                                                     mfsData.FunctionalId,
                                                                     mfsData.ReferencesId
                                                                    );
            // A null response and an error response both go through logging, but only a non-null
            // web error is passed to SetNotifyServerManager. The caller gets no error flag either
            // way.
            if ( response == null || response.IsError() )
            {
                if ( response != null && response.IsWebError()) {
                    SetNotifyServerManager(response);
                }
                if ( response == null )
                {
                    NcLogger.Error( MethodBase.GetCurrentMethod(),
                                    "ApplyPolicyFile() 機能状態テーブルの更新処理(エージェントアンインストール指示)に失敗しました。"
                                  );
                }
                else
                {
                    NcLogger.Error( MethodBase.GetCurrentMethod(),
                                    "ApplyPolicyFile() 機能状態テーブルの更新処理(エージェントアンインストール指示)に失敗しました。結果：{0}"
                                  , response.StatusCode );
                }

                return;
            }
        }

        /// <summary>
        /// 資産管理番号変更の処理を行います。
        /// </summary>
        /// <param name="mfsData">Interrupt機能状態の内容一個分</param>
        /// <param name="isWebError">通信エラー結果</param>
        private static void ChangeAssetNo( McFunctionStateResponseData mfsData, out bool isWebError )
        {
            MethodBase methodBase = MethodBase.GetCurrentMethod();
            // Preset so that the early return and the non-web failure paths report no
            // communication error.
            isWebError = false;
            // Only the AssetNoChange external id is handled. Any other id logs a warning and
            // returns without deleting the state entry.
            if ( mfsData.ReferencesId != (int)Melvato.BzProduct.Property.EnvironmentSetting.ExternalActionId.AssetNoChange )
            {
                NcLogger.Warning( methodBase, "ChangeAssetNo() 想定しない外部実行IDが指定されました。ID = {0}", mfsData.ReferencesId );
                return;
            }

            // An empty asset number is logged and not applied, but the state entry below is still
            // deleted.
            if ( String.IsNullOrEmpty( mfsData.FcInformation ) )
            {
                NcLogger.Error( MethodBase.GetCurrentMethod(), "資産管理番号変更で指定された資産管理番号が空です" );
            }
            else
            {
                NcLogger.Information( MethodBase.GetCurrentMethod(), "資産管理番号変更:{0}", new object[] { mfsData.FcInformation } );
                // The current number is read before it is overwritten and then saved as the old
                // one. For example, current "A1" with instruction "B2" leaves asset "B2" and old
                // "A1".
                string oldAssetNo = BzEnvironment.GetMyAssetNo();
                BzEnvironment.SetAssetNo( mfsData.FcInformation );
                BzEnvironment.SetOldAssetNo( oldAssetNo );
            }

            // 機能状態管理テーブルの削除処理を実行
            var environmentIf = new EnvironmentIF();
            BzResponse response = environmentIf.DelMcFunctionState( mfsData.FunctionalId, mfsData.ReferencesId );

            // A web error here sets isWebError, which makes ExecSubFunction return and leaves
            // later entries unprocessed.
            if ( response.IsError() )
            {
                NcLogger.Error( MethodBase.GetCurrentMethod(), "ChangeAssetNo() 機能状態管理テーブルの削除処理に失敗しました。" );

                if ( response.IsWebError() )
                {
                    SetNotifyServerManager( response );
                    isWebError = true;
                }
            }
        }

        /// <summary>
        /// サーバからの適用パラメータを更新します。
        /// </summary>
        /// <param name="mcId">端末情報ID</param>
        /// <param name="mcData">状態取得処理の結果Data</param>
        /// <param name="isSchAction">スケジュール動作実施フラグ</param>
        /// <param name="isWebError">通信エラー</param>
        private static void UpdateProperty ( string mcId, McStateResponseData mcData, bool isSchAction ,out bool isWebError)
        {
            // Preset so an exception raised before any step sets the flag leaves it false.
            isWebError = false;

            // The whole sequence is inside one try; an exception is logged and swallowed, and
            // isWebError keeps whatever was last assigned.
            try
            {
                // The management policy dictionary comes first; a web error there skips every
                // later step, including the connection settings.
                GetManagePolicyDicFile(out isWebError);
                if (isWebError)
                {
                    return;
                }
                //デバイス情報取得
                //セキュリティ、資産ならデバイス情報取得
                if( BzEnvironment.UseFunctional( "DTK" ) ) {
                    NcLogger.Trace( MethodBase.GetCurrentMethod(), "UpdateProperty() セキュリティ・資産管理オプションが付いているため、DTK関連情報の更新を実行" );
                    AgentManager.UpdateDTKInfo( mcId );
                }
                else {
                    NcLogger.Trace( MethodBase.GetCurrentMethod(), "UpdateProperty() セキュリティ・資産管理オプションが付いていないため、DTK関連情報の更新を行わない" );
                }

                // ユニバーサル診断XML作成
                AgentManager.CreateUniversalDiagnosisXml( out BzResponse netResponse40038 );
                // Only a non-null web error response aborts; other failures of the diagnosis XML
                // step let the sequence continue.
                if ( netResponse40038 != null && netResponse40038.IsWebError() )
                {
                    isWebError = true;
                    return;
                }
                UpdateManager updateManager = new UpdateManager();
                // This call fills in AutoUpdateEnabled, so it must run before the check below.
                updateManager.GetUpdateSetting(out isWebError);
                if ( isWebError )
                {
                    NcLogger.Warning( MethodBase.GetCurrentMethod(), "GetUpdateSetting() 共通ポリシー取得に失敗しました。" );
                    return;
                }

                // 自動アップデートの設定値が有効ならば自動アップデートを実施
                if ( updateManager.AutoUpdateEnabled )
                {
                    NcLogger.Information( MethodBase.GetCurrentMethod(), "アップデート＝自動" );

                    // 端末登録フラグを取得
                    int deviceRegistFlg = 0;

                    try
                    {
                        // The DeviceRegist DWORD is consumed: when it is On it is reset to Off in
                        // the registry, but the local copy keeps On for this run's decision.
                        if ( RegistryUtil.Exists( RegistryUtil.Hkey.localMachine, NcEnvironment.AppBaseRegistryKey, "DeviceRegist" ) )
                        {
                            deviceRegistFlg = ( int )RegistryUtil.GetDword( RegistryUtil.Hkey.localMachine, NcEnvironment.AppBaseRegistryKey, "DeviceRegist" );

                            // 端末登録フラグが1なら0を設定
                            if ( deviceRegistFlg == ( int )DeviceRegistFlag.アップデート.On )
                            {
                                RegistryUtil.SetDword( RegistryUtil.Hkey.localMachine, NcEnvironment.AppBaseRegistryKey, "DeviceRegist", ( uint )DeviceRegistFlag.アップデート.Off );
                            }
                        }
                    }
                    catch
                    {
                        // Any registry exception leaves the local flag at 0.
                        deviceRegistFlg = 0;
                    }

                    // DEVREG2タイマー実行時のみ端末登録フラグの内容に合わせて自動アップデートの実施を制御
                    if ( ( !isSchAction ) || ( deviceRegistFlg != ( int )DeviceRegistFlag.アップデート.On ) )
                    {
                        // Reset so that the result reflects only this download attempt.
                        isWebError = false;
                        updateManager.DownloadModuleAndUpdate(out isWebError);
                        if ( isWebError )
                        {
                            return;
                        }
                    }
                    else
                    {
                        NcLogger.Information( MethodBase.GetCurrentMethod(), "タイマー実行かつ端末登録フラグが{0}なので、自動アップデートを実行しない", ( int )DeviceRegistFlag.アップデート.On );
                    }
                }

                // 取得した機能状態データをチェック
                if ( mcData != null )
                {
                   // Connection settings are applied only when a state response exists and no
                   // earlier step ended the method.
                   ApplyConnectSetting( mcData );
                }
            }
            catch ( Exception ex )
            {
                NcLogger.Error( MethodBase.GetCurrentMethod(), "UpdateProperty() サーバからの適用パラメータを更新する際に例外が発生。内容：{0}", new object[] { ex.Message } );
            }
        }
        /// <summary>
        /// 接続パラメータを取得する。
        /// </summary>
        /// <param name="mcData">状態定期連絡の結果</param>
        private static void ApplyConnectSetting( McStateResponseData mcData )
        {
            // Missing keys default to 0, which the checks below treat differently for each
            // setting.
            int debugMode = mcData.GetStateInfoAsInt( "FR_DEBUGMODE", 0 );
            int interval = mcData.GetStateInfoAsInt( "FR_INTERVAL", 0 );
            int transferRate = mcData.GetStateInfoAsInt( "FR_TRANSFER_RATE", 0 );

            // A debug mode of 0 or less leaves the current logging mode unchanged.
            if ( debugMode > 0 )
            {
                NcManager.LoggingControlMode = debugMode;
            }
            // The value is scaled by 1000: FR_INTERVAL 60 gives 60000, while 30 or less leaves the
            // interval unchanged.
            if ( interval > 30 )
            {
                AgentManager.StateInterval = interval * 1000;
            }
            // Zero is accepted, so a response without FR_TRANSFER_RATE sets TransRate to 0 through
            // the default.
            if ( transferRate >= 0 )
            {
                AgentManager.TransRate = transferRate;
            }
        }

        /// <summary>
        /// 子モジュールの動作を行います。
        /// </summary>
        /// <param name="isSchAction">スケジュール動作実施フラグ</param>
        /// <param name="isWebError">通信エラー有無</param>
        private static void ExecSubModule ( bool isSchAction,out bool isWebError )
        {
			// Preset because inventory may be skipped and the first call that sets the flag might
			// not run.
			isWebError = false;
            if (BzEnvironment.UseFunctional("INV"))
            {
                // The inventory plan runs only when the INV functional is enabled.
                ExecInventoryPlan( isSchAction, out isWebError );
                if ( isWebError )
                {
                    return;
                }
            }
            // Settings sending and file upload always run, in that order, and each web error skips
            // all later steps.
            SendSoftInvMenuSetting(out isWebError);
            if ( isWebError )
            {
                return;
            }
            AgentManager.FileUpload(out isWebError);
            if ( isWebError )
            {
                return;
            }
			
			// 業務ポリシー
            if ( BzTenantOption.IsHopeOptionAvailable() )
            {
                HopeOptionLogic.DownloadBusinessPolicy();
            }
            // eラーニング
            if ( BzTenantOption.IsElearningOptionAvailable() )
            {
                ElearningLogic.SaveContentDisplayPeriod();
            }
        }

        /// <summary>
        /// 端末上の状態情報を収集してサーバに状況を送信する。
        /// </summary>
        /// <returns>true:成功, false:失敗</returns>
        public static bool NotifyServerOnlyInfo()
        {
            // Delegates to NotifyMachineStateInformation with the argument false and returns its
            // result.
            return NotifyMachineStateInformation( false );
        }
    }
}
