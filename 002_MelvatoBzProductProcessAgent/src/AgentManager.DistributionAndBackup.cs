/*
 * Handles agent requests that launch helper programs, list USB devices, and read or write
 * distribution, mode and LCM backup settings. Each request handler casts the NcRequest payload to
 * the data type it expects. It then calls a process launcher (CreateProcessAtActiveSession or
 * ProcessUtil.RunWindowProgram), an action helper (BackUpAction, ClientSettingAction,
 * LCMRestoreAction) or a UseBzConfig method obtained from ConfigManager.GetBzConfig, and turns the
 * integer result into an NcResponse of a success flag and a code. Multi-step handlers stop at the
 * first non-zero result, so steps already completed stay in effect. Most handlers catch
 * exceptions, log them and answer with NCERR_UNKNOWN.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Melvato.BzProduct.Process.Agent
{
    public partial class AgentManager
    {
        /// <summary>
        /// Builds the USB device list as wrappers. Retry count and interval come from policy and
        /// are passed to MPUtil.GetDeviceInfo. A null list from that call gives a null return,
        /// which callers must treat as failure. An empty list gives an empty wrapper list.
        /// Otherwise each UsbDeviceInfo is copied field by field into a UsbDeviceInfoWrapper.
        /// </summary>
        public static List<UsbDeviceInfoWrapper> GetUsbDeviceInfo()
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            // Policy defaults apply when the keys are absent: 2 retries and an interval of 10, in
            // whatever unit GetDeviceInfo uses for its interval.
            int detectRetryTimes = NcPolicy.GetValueAsInt("/Agent/AgentLibConfig/UsbDetectRetryTimes", 2);
            int detectRetryInterval = NcPolicy.GetValueAsInt("/Agent/AgentLibConfig/UsbDetectRetryInterval", 10);
            NcLogger.Information(thisMethod, "GetUsbDeviceInfo() ポリシーからの取得情報 リトライ回数：{0} リトライ間隔：{1}", detectRetryTimes, detectRetryInterval);

            // Starting from an empty list means an exception from GetDeviceInfo leaves the list
            // empty rather than null. A thrown lookup therefore returns an empty result, not the
            // null failure value.
            List<UsbDeviceInfo> usbDeviceList = new List<UsbDeviceInfo>();
            try
            {
                // サイズゼロのUSB機器情報の取得処理はスキップして送信する
                usbDeviceList = MPUtil.GetDeviceInfo(detectRetryTimes, detectRetryInterval, false);
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
            }

            // Reached only when GetDeviceInfo itself returned null. A thrown exception does not
            // reach this branch.
            if (usbDeviceList == null)
            {
                NcLogger.Error(thisMethod, "GetUsbDeviceInfo() USBデバイス情報一覧の取得に失敗しました。");
                return null;
            }

            if (usbDeviceList.Count == 0)
            {
                return new List<UsbDeviceInfoWrapper>();
            }

            // The time is read once before the loop, so every wrapper in one call carries the same
            // timestamp.
            DateTime dateTime = DateTime.Now;
            List<UsbDeviceInfoWrapper> listInfo = new List<UsbDeviceInfoWrapper>();
            foreach (UsbDeviceInfo info in usbDeviceList)
            {

                // Every wrapper is created with UsbAction.DisConnect, whatever state the device is
                // in.
                listInfo.Add(new UsbDeviceInfoWrapper(info.VenderName,
                                                    info.VenderId,
                                                    info.ProductName,
                                                    info.ProductId,
                                                    info.SerialNo,
                                                    info.DeviceInfo,
                                                    info.DeviceType,
                                                    info.InstanceId,
                                                    info.InstanceSerial,
                                                    UsbDeviceInfoWrapper.UsbAction.DisConnect,
                                                    dateTime)
                            );
            }
            return listInfo;
        }

        /// <summary>
        /// Runs an arbitrary executable named in an NcStringDictionaryData payload that carries a
        /// path, arguments, a wait flag and a system flag. The path must be non-empty and must
        /// exist as a file. Which launcher runs depends on OsInformation.IsLonghornKernel() and the
        /// system flag. The two launchers report results differently, so success is judged per
        /// branch before the NcResponse is built.
        /// </summary>
        internal static NcResponse ExecProcess(NcRequest req)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            try
            {
                if (req.HasData() == false)
                {
                    return new NcResponse(false, (int)NcError.NCERR_TCP_PARAM_NO_DATA);
                }
                new NcStringDictionaryData();
                // The cast and the bool.Parse calls below throw when the payload has another type
                // or a flag is missing or not "True"/"False". The catch turns such an exception
                // into NCERR_UNKNOWN.
                NcStringDictionaryData rd = (NcStringDictionaryData)req.GetData();

                // exe実行パス取得
                string execPath = rd.GetValue(CommonUIKey.Key_ExecPath);

                // 引数取得
                string args = rd.GetValue(CommonUIKey.Key_Args);

                // 完了まで待機するか否か
                bool isWait = bool.Parse(rd.GetValue(CommonUIKey.Key_IsWait));

                // システム作成フラグ
                bool execSystem = bool.Parse(rd.GetValue(CommonUIKey.Key_ExecSystem));

                // 実行パスが空の場合
                if (string.IsNullOrEmpty(execPath) == true)
                {
                    // The empty check runs before the file check, so a null or empty path yields
                    // NCERR_EXEC_CLIENT_PATH_INVALID rather than PATH_NOTEXIST.
                    NcLogger.Error(thisMethod, "ExecProgram() execPath is NullOrEmpty. execPath = {0}", execPath);

                    // 失敗
                    return new NcResponse(false, (int)NcError.NCERR_EXEC_CLIENT_PATH_INVALID);
                }

                // ファイルチェック
                if (FileUtil.ExistFile(execPath) == false)
                {
                    NcLogger.Error(thisMethod, "ExecProgram() execPath is not exist. execPath = {0}", execPath);
                    return new NcResponse(false, (int)NcError.NCERR_EXEC_CLIENT_PATH_NOTEXIST);
                }

                // 引数がnullの場合、省略可能とみなす
                if (args == null)
                {
                    // A null argument string is replaced by an empty one, so neither launcher
                    // receives null. A value that is already empty passes through unchanged.
                    args = "";
                }

                int nResult = 0;
                bool isSuccess = false;

                // This branch is taken only when IsLonghornKernel() is true and execSystem is
                // false. Every other combination uses ProcessUtil.RunWindowProgram with execSystem
                // passed through.
                if (OsInformation.IsLonghornKernel() && execSystem == false)
                {
                    // アクティブなセッションでexe実行
                    if (CreateProcessAtActiveSession(execPath,
                                            args,
                                            isWait,
                                            out nResult) == true)
                    {
                        // Success here depends only on the boolean returned by
                        // CreateProcessAtActiveSession. nResult is sent back unchanged in either
                        // case.
                        isSuccess = true;
                    }
                }
                else
                {
                    // アクティブなセッションでexe実行
                    nResult = ProcessUtil.RunWindowProgram(execPath,
                                                        args,
                                                        isWait,
														null,
                                                        execSystem,
                                                        false);

                    // ２重化する場合は実行中のプログラムが終了するまでnResultに返らない
                    // ２重化しない場合はexe実行に成功しているかどうかのresultが返る

                    if (isWait)
                    {
                        // With isWait true, RunWindowProgram's return counts as success only when
                        // it is 0. For example, a return of 3 produces a failure response carrying
                        // 3.
                        if (nResult == 0)
                        {
                            isSuccess = true;
                        }
                    }
                    else
                    {
                        // With isWait false, a positive return means the start succeeded. It is
                        // then reset so the success response carries 0. For example, 1234 gives
                        // success with code 0, while 0 or -5 gives failure with that same value.
                        if (nResult > 0)
                        {
                            isSuccess = true;
                            nResult = 0;
                        }
                    }
                }

                // exe実行に成功しているかの結果を返す
                if (isSuccess == true)
                {
                    // 成功
                    NcLogger.Information(thisMethod, "Execute Program is Success.[{0}]", nResult);
                    // On the active-session path, this success code is whatever nResult the
                    // launcher returned, not necessarily 0.
                    return new NcResponse(true, nResult);
                }
                else
                {
                    // 失敗
                    NcLogger.Error(thisMethod, "Execute Program is Error.[{0}]", nResult);
                    // execPathの起動に失敗しました。
                    return new NcResponse(false, nResult);
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN);
            }
            finally
            {
                // The finally block also runs after the early validation returns, so the
                // management class is disposed on every exit from the try.
                OsInformation.DisposeManagementClass();
            }
        }

        /// <summary>
        /// Launches the executable named by a BdStringData payload in the active session, with no
        /// arguments and without waiting. There is no try/catch here, so a wrong payload type or a
        /// launcher exception propagates to the caller.
        /// </summary>
        internal static NcResponse ExecAgentUpdate(NcRequest req)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            NcLogger.Trace(thisMethod, "ExecAgentUpdate() 処理を開始。");

            if (req.HasData() == false)
            {
                NcLogger.Error(thisMethod, "ExecAgentUpdate() 必須データが不足しています。");
                // The same IllegalParam code is used for a missing payload and for an empty path.
                return new NcResponse(false, (int)eResultAgent.IllegalParam);
            }

            string exeFilePath = ((BdStringData)req.GetData()).StringValue;
            if (string.IsNullOrEmpty(exeFilePath))
            {
                NcLogger.Error(thisMethod, "ExecAgentUpdate() 必須データに空 or nullが指定されました。");
                return new NcResponse(false, (int)eResultAgent.IllegalParam);
            }

            int result = 0;
            // With isWait false, success depends only on the launch. The success response always
            // carries 0, and result is reported only on failure.
            if (CreateProcessAtActiveSession(exeFilePath, "", false, out result) == true)
            {
                NcLogger.Information(thisMethod, "ExecAgentUpdate() 「{0}」の実行に成功。", exeFilePath);
                return new NcResponse(true, 0);
            }
            else
            {
                NcLogger.Error(thisMethod, "ExecAgentUpdate() 「{0}」の実行に失敗。結果：{1}", exeFilePath, result);
                return new NcResponse(false, result);
            }
        }

        /// <summary>
        /// Starts resource distribution in the background after several checks. ResApply.exe must
        /// not already be running, the subsystem status check must succeed within 10 tries, and the
        /// reported status must be neither an installer state nor a WindowsUpdate state. Once these
        /// pass, the config file name from the BdStringData payload is handed to
        /// ExecuteResApplyThread on a new thread. The response only reports that the thread was
        /// started, not how the distribution ended.
        /// </summary>
        internal static NcResponse RunResApply(NcRequest req)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            // Exceptions anywhere in the checks or in the thread start are caught below and
            // answered with NCERR_UNKNOWN plus a message text.
            NcLogger.Debug(thisMethod, "RunResApply() 処理を開始。");
            try
            {

                // 既にResApplyが実行中の場合は、失敗とする
                if (ProcessUtil.IsExists(NcEnvironment.MakeProgramFilePath("ResApply.exe"), System.StringComparison.OrdinalIgnoreCase))
                {
                    NcLogger.Warning(thisMethod, "RunResApply() ResApplyは既に実行されています。");
                    return new NcResponse(false, (int)NcError.NCERR_EXEC_ALREADY_EXISTS);
                }

                int result = 0;
                int forExtOperat = 0;
                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                // Up to 10 tries, with a 500 ms sleep after each failed try, including the last
                // one. The worst case therefore waits about 5 s. forExtOperat is passed by ref,
                // and only the value left by the final call is checked below.
                for (int i = 0; i < 10; i++)
                {
                    result = bzConfig.SC_CheckSubSystemStatus(ref forExtOperat);
                    if (result == 0)
                    {
                        break;
                    }
                    Thread.Sleep(500);
                }
                // LCM関連状態取得が失敗したら
                if (result != 0)
                {
                    // After 10 non-zero results the request fails with the checksubsystem error
                    // code, and the last result appears only in the log.
                    NcLogger.Warning(thisMethod, "RunResApply() サブ機能の動作状態を確認する処理に失敗。結果：{0}", result);
                    return new NcResponse(false, (int)NcError.NCERR_SC_FAILD_CHECKSUBSYSTEM_STATUS);
                }
                // インストーラ関連の処理中なら中止
                if ((forExtOperat == (int)CommonUIKey.eForExtOperat.rc_Install)
                    || (forExtOperat == (int)CommonUIKey.eForExtOperat.rc_ModeUpdate_UpdateAfter)
                    || (forExtOperat == (int)CommonUIKey.eForExtOperat.rc_Install_AutoUpdate)
                    || (forExtOperat == (int)CommonUIKey.eForExtOperat.rc_Install_SmpMulti)
                    || (forExtOperat == (int)CommonUIKey.eForExtOperat.rc_ModeUpdate_AfterUpdate_PingSuccEnd))
                {
                    NcLogger.Warning(thisMethod, "RunResApply() インストーラ関連の処理が動作中のため、資源配付機能は実行しません。状態：{0}", forExtOperat);
                    return new NcResponse(false, (int)NcError.NCERR_RDT_OTHER_PROCESS_IS_RUNNING);
                }
                // WindowsUpdate実行中なら中止
                if ((forExtOperat == (int)CommonUIKey.eForExtOperat.rc_WUClientRun)
                    || (forExtOperat == (int)CommonUIKey.eForExtOperat.rc_WURstClientRun)
                    || (forExtOperat == (int)CommonUIKey.eForExtOperat.rc_WUAsynchRun)
                    || (forExtOperat == (int)CommonUIKey.eForExtOperat.rc_WURstAsynchRun))
                {
                    NcLogger.Warning(thisMethod, "RunResApply() WindowsUpdate機能が実行中のため、資源配付機能は実行できません。");
                    return new NcResponse(false, (int)NcError.NCERR_RDT_OTHER_PROCESS_IS_RUNNING);
                }

                // 個別定義ファイル名の取得
                string configFile = ((BdStringData)req.GetData()).StringValue;

                // 資源配付処理スレッドを開始
                NcManager.RunThread("ExecuteResApply", ExecuteResApplyThread, configFile);

                // 資源配付処理の起動に成功
                return new NcResponse(true, 0);
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                // Unlike the other failure responses in this method, this one also carries a
                // message string.
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, "例外が発生しました。");
            }
        }

        #region 資源配付設定
        /// <summary>
        /// 資源配付設定を更新する。
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns>NcResponse:応答</returns>
        internal static NcResponse UpdateJobSetting(NcRequest req)
        {
            // Writes every key/value pair of an NcStringDictionaryData payload into the
            // FormSetting section of ResourceManagerProperty.ini under the ProgramData Env folder.
            // Each pair is written by a separate WriteValue call. An exception partway through
            // leaves the earlier pairs written and returns NCERR_UNKNOWN. An empty dictionary
            // writes nothing and returns success.
            String sectionName = "FormSetting";
            String filePath = NcEnvironment.ProgramDataDirectoryPathName + "\\Env\\ResourceManagerProperty.ini";

            try
            {
                // データが渡っているかチェック
                if (false == req.HasData())
                {
                    // データなしエラー
                    return new NcResponse(
                        false,
                        (int)NcError.NCERR_TCP_PARAM_NO_DATA,
                        CErrorMessage.E9001NoData);
                }

                NcStringDictionaryData data = (NcStringDictionaryData)req.GetData();

                String key = string.Empty;
                String value = string.Empty;


                // Pairs are written in the dictionary's enumeration order. Later writes to a key
                // replace earlier ones in the file.
                Dictionary<String, String>.Enumerator dicEnumerator = data.Value.GetEnumerator();

                while (dicEnumerator.MoveNext())
                {
                    key = (String)dicEnumerator.Current.Key;
                    value = (String)dicEnumerator.Current.Value;

                    // Keys and values are written as given, with no checks on names or contents.
                    IniConfigFile.WriteValue(filePath, sectionName, key, value);
                }

                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "UpdateJobSetting() Error.");
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }

        }
        #endregion

        #region お知らせページへの切替
        /// <summary>
        /// 切替前モード情報を保存する
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns>NcResponse:応答</returns>
        internal static NcResponse SetBeforeMode(NcRequest req)
        {
            // Restores the mode saved before a switch, driven by a BdBoolData cancel flag. The
            // steps run in order: load the client environment data, read the backed-up mode byte,
            // adjust the data according to RepairType, then write the whole BzClientData back. A
            // failure in either read returns that read's result before anything is written.
            try
            {
                // データが渡っているかチェック
                if (false == req.HasData())
                {
                    // データなしエラー
                    return new NcResponse(
                        false,
                        (int)NcError.NCERR_TCP_PARAM_NO_DATA,
                        CErrorMessage.E9001NoData);
                }

                // 要求からの取得
                BdBoolData data = (BdBoolData)req.GetData();
                // The cancel flag is used only in the SECURE repair branch.
                bool cancel = data.BoolValue;

                NcLogger.Information(MethodBase.GetCurrentMethod(), "SetBeforeMode() Start. isApplyCancel = {0}", cancel.ToString());


                int result = (int)NcError.NCERR_NOERROR;

                // クライアント環境設定情報の取得
                BzClientData bzClientData = ConfigManager.GetBzClientData(true, out result);
                // GetBzClientData reports failure through the out result. Any non-zero value is
                // returned as the response code.
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_GetLCMSetting_Direct() Error.[{0}]", result);
                    return new NcResponse(false, result);
                }

                // モードバックアップデータの取得
                byte mode = 0;
                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                // The backed-up mode is returned through ref mode, which stays 0 if the call does
                // not set it.
                result = bzConfig.SC_GetModeBackupData(ref mode);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_GetModeBackupData() Error.[{0}]", result);
                    return new NcResponse(false, result);
                }
                NcLogger.Information(MethodBase.GetCurrentMethod(), "SC_GetModeBackupData() result is {0}", mode.ToString());


                // 修復種別と資源配付の種別から表示するモードを判定する
                NcLogger.Information(MethodBase.GetCurrentMethod(), "SetBeforeMode() RepairType is {0}", bzClientData.Information.RepairType);
                // STANDARD restores the mode and marks OneTimeAction as ONETIME. SECURE restores
                // the mode unless no default environment exists. FORCE restores the mode unless it
                // is TYPE_REBUILD_MODE. Any other RepairType changes nothing, but the data is
                // still written back below.
                switch (bzClientData.Information.RepairType)
                {
                    case (int)eRepairType.STANDARD:
                        {
                            // 標準修復
                            // OneTimeActionを1にする
                            bzClientData.Information.Mode = mode;
                            bzClientData.Information.OneTimeAction = (int)eOneTimeAction.ONETIME;
                            break;
                        }
                    case (int)eRepairType.SECURE:
                        {
                            // セキュアブート修復
                            // デフォルト環境が存在しない場合は切戻しはできない
                            if (bzClientData.MultiEnv.DefaultEnv == (int)-1)
                            {
                                // This return comes before SC_SetClientEnv_Direct, so the stored
                                // client data is left unchanged.
                                return new NcResponse(false, (int)NcError.NCERR_RDT_CANNOT_RETURN_MODE);
                            }
                            // クライアント環境設定のモードに切戻し前モードを設定
                            bzClientData.Information.Mode = mode;
                            // キャンセル情報が取れる場合はMPポイントにデフォルトのMPを設定する
                            if (cancel == false)
                            {
                                // MEPoint is reset to 1 only when cancel is false. With cancel
                                // true, the existing MEPoint is kept.
                                bzClientData.MultiEnv.MEPoint = 1;
                            }
                            break;
                        }
                    case (int)eRepairType.FORCE:
                        {
                            // 強制修復
                            // クライアント環境設定のモードに切戻し前モードを設定
                            if (mode != (int)eMode.TYPE_REBUILD_MODE)
                                bzClientData.Information.Mode = mode;
                            // When the saved mode is TYPE_REBUILD_MODE, the current Mode stays in
                            // place and only the unchanged data is written back.
                            break;
                        }
                }

                result = bzConfig.SC_SetClientEnv_Direct(bzClientData);
                // NCERR_SC_FAILD_UNDER_SETTING_TIME is treated like success. Both values are
                // logged as success and fall through to a code-0 response.
                if ((result == (int)NcError.NCERR_NOERROR) || (result == (int)NcError.NCERR_SC_FAILD_UNDER_SETTING_TIME))
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "SetBeforeMode() SC_SetClientEnv_Direct Success.");
                }


                // 定時更新中によるエラーはエラーにしない
                if ((result != (int)NcError.NCERR_NOERROR)
                    && (result != (int)NcError.NCERR_SC_FAILD_UNDER_SETTING_TIME))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_SetClientEnv_Direct() Error.[{0}]", result);
                    return new NcResponse(false, result);
                }

                // The code is 0 even when the write returned the under-setting-time code, so
                // callers cannot tell the two cases apart.
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SetBeforeMode() Error.");
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
        }
        #endregion

        #region DTRバックアップ処理
        /// <summary>
        /// DTRバックアップ処理の実行
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns></returns>
        internal static NcResponse ExecDtrBackup(NcRequest req)
        {
            // Passes the BdStringData command to BackUpAction with isWait false and the third
            // argument true. The response's success flag is true only when the result is
            // NCERR_NOERROR, and the code is that result.
            bool isSuccess = false;
            try
            {
                //String command
                BdStringData request = new BdStringData();
                // The cast and the StringValue read happen inside the try, so a missing or
                // mistyped payload ends in the NCERR_UNKNOWN response.
                request = (BdStringData)req.GetData();
                String command = request.StringValue;

                //Response
                int result = BackUpAction(command, false, true);
                if (result == (int)NcError.NCERR_NOERROR)
                {
                    isSuccess = true;
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Execute LCMBackup.exe is Success.[{0}]", result);
                }
                else
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "Execute LCMBackup.exe is Error.[{0}]", result);
                }
                return new NcResponse(isSuccess, result);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                // isSuccess is sent as the flag. It is true only if the exception happened after
                // the result check succeeded, for example during logging.
                return new NcResponse(isSuccess, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
        }
        #endregion

        #region DTRクライアント設定処理
        /// <summary>
        /// DTRクライアント設定処理の実行
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns></returns>
        internal static NcResponse ExecDtrClientSetting(NcRequest req)
        {
            // Passes the BdStringData command to ClientSettingAction without waiting. The response
            // carries that result as its code and is successful only when the result is
            // NCERR_NOERROR.
            bool isSuccess = false;
            try
            {
                //String command
                BdStringData request = new BdStringData();
                request = (BdStringData)req.GetData();
                // The command string is passed on unchanged. Its format is decided by
                // ClientSettingAction.
                String command = request.StringValue;

                //Response
                int result = ClientSettingAction(command, false);
                if (result == (int)NcError.NCERR_NOERROR)
                {
                    isSuccess = true;
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Execute ClientSetting.exe is Success.[{0}]", result);
                }
                else
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "Execute ClientSetting.exe is Error.[{0}]", result);
                }
                return new NcResponse(isSuccess, result);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(isSuccess, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
        }
        #endregion

        /// <summary>
        /// AegisRegistClient.exe実行拡張メソッド
        /// </summary>
        /// <param name="req">NcRequest</param>
        /// <returns></returns>
        internal static NcResponse ExecAegisRegistClient(NcRequest req)
        {
            // Runs AegisRegistClient.exe from the program folder in the active session.
            // StringValue1 of the NcStringStringData payload is the argument string, and
            // StringValue2 selects waiting. Success requires both a successful launch and an
            // nResult of 0.
            bool isSuccess = false;

            try
            {
                NcStringStringData request = (NcStringStringData)req.GetData();

                string execPath = Melvato.Common.NcEnvironment.MakeProgramFilePath("AegisRegistClient.exe");

                //パラメタを確認
                bool isWait = false;
                // Only the exact string "1" turns waiting on. Values such as "true", " 1" or null
                // leave isWait false.
                if (request.StringValue2 == "1")
                {
                    isWait = true;
                }

                int nResult = 0;

                //アクティブセッションでAegisRegistClient.exeを実行する
                if (CreateProcessAtActiveSession(execPath,
                                                request.StringValue1,
                                                isWait,
                                                out nResult) == true)
                {
                    // A launched process with a non-zero nResult yields a failure response
                    // carrying that value.
                    if (nResult == 0)
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "ExecAegisRegistClient() Success.");
                        return new NcResponse(true, 0);

                    }
                    else
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "ExecAegisRegistClient() Error,[{0}]", nResult);
                        return new NcResponse(false, nResult);
                    }
                }
                else
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "ExecAegisRegistClient() CreateProcessAtActiveSession Error.");
                    // The literal -999 marks a failed launch, as distinct from a launch that
                    // returned a non-zero nResult.
                    return new NcResponse(false, -999);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                // isSuccess is never set to true in this method, so this response always reports
                // failure.
                return new NcResponse(isSuccess, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
        }
        /// <summary>
        /// LCMRestore.exe実行拡張メソッド
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns></returns>
        internal static NcResponse ExecLCMRestore(NcRequest req)
        {
            // Passes StringValue1 of the NcStringStringData payload to LCMRestoreAction, with
            // waiting enabled only when StringValue2 is exactly "1". The response is successful
            // only when the action returns NCERR_NOERROR, and it carries that result as its code.
            bool isSuccess = false;
            try
            {
                // 指定LCMBackToolパスと取得したLCMファイルパスで資源配付設定情報
                // 起動用のexe(LCMRestore.exe)実行
                //パラメタ
                NcStringStringData request = (NcStringStringData)req.GetData();

                //パラメタを確認
                bool isWait = false;
                if (request.StringValue2 == "1")
                {
                    isWait = true;
                }
                //Response
                int result = LCMRestoreAction(request.StringValue1, isWait);

                // Any non-zero result, including codes from the restore program, is passed through
                // unchanged as the failure code.
                if (result == (int)NcError.NCERR_NOERROR)
                {
                    isSuccess = true;
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Execute LCMRestore.exe is Success.[{0}]", result);
                }
                else
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "Execute LCMRestore.exe is Error.[{0}]", result);
                }
                return new NcResponse(isSuccess, result);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(isSuccess, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
        }

        /// <summary>
        /// DTRバックアップ処理の実行 for PC再生成通知
        /// </summary>
        /// <param name="command">string:呼出し引数</param>
        /// <param name="isWait">bool:完了待ちフラグ</param>
        /// <returns></returns>
        public static bool DtrBackupStart(string command, bool isWait)
        {
            // Backup entry point that returns a boolean instead of an NcResponse. The command goes
            // to BackUpAction with the caller's wait flag. The build-center flag is true unless
            // the command is exactly " /SETTING". On failure the result code is only logged, so
            // callers see just false.
            bool isBuildCenter = true;
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            // 設定は構築センターに実行依頼しない
            if (string.Compare(command, " /SETTING") == 0)
            {
                // string.Compare with two arguments is case-sensitive and needs the leading space.
                // "/SETTING" or " /setting" therefore still runs with isBuildCenter true.
                isBuildCenter = false;
            }

            // Returns true only for NCERR_NOERROR. Every other result returns false after logging.
            int result = BackUpAction(command, isWait, isBuildCenter);
            if (result == (int)NcError.NCERR_NOERROR)
            {
                NcLogger.Information(thisMethod, "DtrBackupStart() 処理に成功。実行引数：{0}", command);
                return true;
            }
            else
            {
                NcLogger.Error(thisMethod, "DtrBackupStart() 処理に失敗。結果：{0}、実行引数：{1}", result, command);
            }
            return false;
        }

        #region LCM関連(ConnectOperation)
        /// <summary>
        /// LCMバックアップ状態の取得
        /// </summary>
        /// <returns>正常時：OK / 異常時：error</returns>
        internal static NcResponse GetLCMBackupState()
        {
            // Reads five LCM backup values in a fixed order: state, error, max number, index and
            // name/path data. The first non-zero result is returned without data. On success all
            // five go back as strings in a BdGenericList in that same order, and callers read them
            // by position.
            StringBuilder namePath = new StringBuilder();
            try
            {

                // The numeric values start at 0 and are filled by ref. Each one is read only if
                // the previous read succeeded.
                uint state = 0;
                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                int result = bzConfig.SC_GetLCMState(ref state);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "GetLCMBackupState() SC_GetLCMState Error. ParmEXからの取得処理に失敗。");
                    return new NcResponse(false, result);
                }

                uint error = 0;
                result = bzConfig.SC_GetLCMError(ref error);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "GetLCMBackupState() SC_GetLCMError Error. ParmEXからの取得処理に失敗。");
                    return new NcResponse(false, result);
                }

                uint max = 0;
                result = bzConfig.SC_GetLCMMaxno(ref max);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "GetLCMBackupState() SC_GetLCMMaxno Error. ParmEXからの取得処理に失敗。");
                    return new NcResponse(false, result);
                }

                uint index = 0;
                result = bzConfig.SC_GetLCMIndex(ref index);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "GetLCMBackupState() SC_GetLCMIndex Error. ParmEXからの取得処理に失敗。");
                    return new NcResponse(false, result);
                }

                // The name/path text is appended into the StringBuilder created at the top, which
                // the finally block later clears.
                result = bzConfig.SC_GetLCMData(ref namePath);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "GetLCMBackupState() SC_GetLCMData Error. ParmEXからの取得処理に失敗。");
                    return new NcResponse(false, result);
                }

                // The position order is state, error, max, index, namePath. Changing it breaks any
                // reader that indexes the list.
                BdGenericList<BdStringData> res = new BdGenericList<BdStringData>();
                res.Add(new BdStringData(state.ToString()));
                res.Add(new BdStringData(error.ToString()));
                res.Add(new BdStringData(max.ToString()));
                res.Add(new BdStringData(index.ToString()));
                res.Add(new BdStringData(namePath.ToString()));
                return new NcResponse(true, (int)NcError.NCERR_NOERROR, res);
            }
            catch (Exception ex)
            {
                // This catch only logs the exception text through Error and does not call
                // WriteException as the other handlers do.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetLCMBackupState() Exception = {0}", ex.ToString());
                // その他の例外
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
            finally
            {
                // The builder is cleared after the response has been built. ToString has already
                // copied its text into a new string, so the response is not affected.
                namePath.Length = 0;
                namePath = null;
            }
        }

        /// <summary>
        /// LCMバックアップ状態の設定
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns>OK / Error</returns>
        internal static NcResponse SetLCMBackupState(NcRequest req)
        {
            // Writes the LCM backup fields from an NcStringDictionaryData payload, in order: state
            // from "seq", then error, max, index and data from the CLcmBackupKey keys. Each write
            // stops the sequence on a non-zero result, leaving the earlier fields already written.
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Debug(thisMethod, "[BL]SetLCMBackupState() Start.");
            if (req.HasData() == false)
            {
                // Commandがないので。。。
                return new NcResponse(false, (int)NcError.NCERR_TCP_PARAM_NO_DATA);
            }

            NcStringDictionaryData rd = new NcStringDictionaryData();
            // This cast runs outside the try block, so a payload of another type throws out of the
            // method instead of reaching the catch below.
            rd = (NcStringDictionaryData)req.GetData();

            try
            {
                uint state = 0;
                // A missing or non-numeric value makes TryParse set state to 0, and 0 is still
                // written. For example, "abc" or "-1" store 0. The warning logs that 0, not the
                // original text.
                if (!uint.TryParse(rd.GetValue("seq"), out state))
                {
                    //処理が止まるわけではないのでログだけ仕込んでおく
                    NcLogger.Warning(thisMethod, "TryParse Error. req = {0}", state);
                }

                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                int result = bzConfig.SC_SetLCMState(state);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(thisMethod, "SC_SetLCMState() Error.[{0}]", result);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }

                uint error = 0;
                // The same rule applies: a parse failure writes 0 as the error value.
                if (!uint.TryParse(rd.GetValue(CLcmBackupKey.Data_Err), out error))
                {
                    //処理が止まるわけではないのでログだけ仕込んでおく
                    NcLogger.Warning(thisMethod, "TryParse Error. error = {0}", error);
                }
                result = bzConfig.SC_SetLCMError(error);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(thisMethod, "SC_SetLCMError() Error.[{0}]", result);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }

                uint max = 0;
                // An unparsable max value is written as 0.
                if (!uint.TryParse(rd.GetValue(CLcmBackupKey.Data_Max), out max))
                {
                    //処理が止まるわけではないのでログだけ仕込んでおく
                    NcLogger.Warning(thisMethod, "TryParse Error. error = {0}", max);
                }
                result = bzConfig.SC_SetLCMMaxno(max);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(thisMethod, "SC_SetLCMMaxno() Error.[{0}]", result);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }

                uint index = 0;
                // An unparsable index value is written as 0.
                if (!uint.TryParse(rd.GetValue(CLcmBackupKey.Data_Index), out index))
                {
                    //処理が止まるわけではないのでログだけ仕込んでおく
                    NcLogger.Warning(thisMethod, "TryParse Error. error = {0}", index);
                }
                result = bzConfig.SC_SetLCMIndex(index);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(thisMethod, "SC_SetLCMIndex() Error.[{0}]", result);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }

                String data = String.Empty;
                data = rd.GetValue(CLcmBackupKey.Data_Data);
                // The literal "empty" marks cleared data and is replaced by an empty string before
                // the write. Any other value, including null from a missing key, is passed as is.
                if (data == "empty")
                {
                    // 情報が削除されているので、空で設定する
                    data = "";
                }
                result = bzConfig.SC_SetLCMData(data);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(thisMethod, "SC_SetLCMData() Error.[{0}] value = {1}", result, data);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }
                // result is NCERR_NOERROR here, so the success code is 0.
                return new NcResponse(true, result);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
        }

        /// <summary>
        /// LCMバックアップ対象設定の取得(ConnectOperation経由)
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns>NcResponse:応答</returns>
        internal static NcResponse GetLCMSetting(NcRequest req)
        {
            // Hands the BdStringData payload string to SC_GetLCMSetting. The response carries only
            // the result code and no data. On failure it adds the E0201ParmEXSetErr message.
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Debug(thisMethod, "[BL]GetLCMSetting() Start.");
            if (req.HasData() == false)
            {
                // Commandがないので。。。
                return new NcResponse(false,
                    (int)NcError.NCERR_TCP_PARAM_NO_DATA,
                    "必要なデータが指定されていません。");
            }

            BdStringData rd = new BdStringData();
            // The cast is outside the try block, so a wrong payload type propagates as an
            // exception.
            rd = (BdStringData)req.GetData();
            try
            {
                String recieveBuf = rd.StringValue;
                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                // The payload string is passed as the recieveBuf argument, and its contents are
                // interpreted by SC_GetLCMSetting.
                int result = bzConfig.SC_GetLCMSetting(recieveBuf);
                if (result == (int)NcError.NCERR_NOERROR)
                {
                    return new NcResponse(true, result);
                }
                else
                {
                    NcLogger.Error(thisMethod, "SC_GetLCMSetting() Error.[{0}]", result);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
        }

        /// <summary>
        /// LCMバックアップ対象設定の取得（直接処理）
        /// </summary>
        /// <returns>資源設定</returns>
        internal static NcResponse GetLCMSettingDirect()
        {
            // Reads the LCM setting text directly into a StringBuilder. The size limit passed is
            // BzConst.BZ_MAX_PATH_BUF_SIZE. On success the text is returned as a BdStringData in
            // the response.
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Debug(thisMethod, "[BL]GetLCMSetting_Direct() Start.");

            StringBuilder buffer = new StringBuilder();
            try
            {
                //データ取得
                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                // The buffer size is cast to uint for the call. The text is taken from the buffer
                // only when the result is NCERR_NOERROR.
                int result = bzConfig.SC_GetLCMSetting_Direct(buffer, (uint)BzConst.BZ_MAX_PATH_BUF_SIZE);
                if (result == (int)NcError.NCERR_NOERROR)
                {
                    BdStringData res = new BdStringData(buffer.ToString());
                    return new NcResponse(true, result, res);
                }
                else
                {
                    NcLogger.Error(thisMethod, "GetLCMSetting_Direct() Error.[{0}]", result);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
            finally
            {
                // Clearing the builder in finally runs after the success response has already
                // copied the text out with ToString.
                buffer.Length = 0;
                buffer = null;
            }
        }

        /// <summary>
        /// LCMバックアップ対象設定の更新(ConnectOperation経由)
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns>NcResponse:応答</returns>
        internal static NcResponse SetLCMSetting(NcRequest req)
        {
            // Passes the BdStringData payload string to SC_SetLCMSetting and returns its result as
            // the code. Unlike the neighbouring setters, neither the failure response nor the
            // exception response carries a message.
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Debug(thisMethod, "[BL]SetLCMSetting() Start.");
            if (req.HasData() == false)
            {
                // Commandがないので。。。
                return new NcResponse(false, (int)NcError.NCERR_TCP_PARAM_NO_DATA);
            }

            BdStringData rd = new BdStringData();
            // The cast runs before the try, so a wrong payload type is not caught here.
            rd = (BdStringData)req.GetData();

            try
            {
                String sendBuf = rd.StringValue;
                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                // Both the success response and the failure response carry the config layer's
                // result as their code.
                int result = bzConfig.SC_SetLCMSetting(sendBuf);
                if (result == (int)NcError.NCERR_NOERROR)
                {
                    return new NcResponse(true, result);
                }
                else
                {
                    NcLogger.Error(thisMethod, "SC_SetLCMSetting() Error.[{0}]", result);
                    return new NcResponse(false, result);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN);
            }
        }

        /// <summary>
        /// LCMバックアップ中に持つ認可関連情報（日付）の取得
        /// </summary>
        /// <returns> 取得した日付 </returns>
        internal static NcResponse GetLCMBackupDate()
        {
            // Reads the stored LCM backup date text into a StringBuilder and returns it as a
            // BdStringData. A non-zero read result is returned without data and with the
            // E0201ParmEXSetErr message.
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Debug(thisMethod, "[BL]GetLCMBackupDate() Start.");

            StringBuilder buffer = new StringBuilder();
            try
            {
                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                // The text is filled into buffer, and only the string copy made by ToString is
                // kept in the response.
                int result = bzConfig.SC_GetLCMBackupDate(buffer);
                if (result != (int)NcError.NCERR_NOERROR)
                {
                    NcLogger.Error(thisMethod, "SC_GetLCMBackupDate() Error.[{0}]", result);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }
                BdStringData res = new BdStringData();
                res.StringValue = buffer.ToString();

                return new NcResponse(true, (int)NcError.NCERR_NOERROR, res);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
            finally
            {
                // Clearing here does not affect res, because StringValue already holds a separate
                // string.
                buffer.Length = 0;
                buffer = null;
            }
        }

        /// <summary>
        /// LCMバックアップ中に持つ認可関連情報（日付）の設定
        /// </summary>
        /// <param name="req">NcRequest:要求</param>
        /// <returns>NcResponse:応答</returns>
        internal static NcResponse SetLCMBackupDate(NcRequest req)
        {
            // Stores the LCM backup date from a BdStringData payload. A null or empty string is
            // rejected with NCERR_TCP_PARAM_NO_PARAMETER before the config layer is called. Any
            // other string is passed through unvalidated.
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Debug(thisMethod, "[BL]SetLCMBackupDate() Start.");
            if (req.HasData() == false)
            {
                // Commandがないので。。。
                return new NcResponse(false,
                    (int)NcError.NCERR_TCP_PARAM_NO_DATA,
                    "必要なデータが指定されていません。");
            }

            BdStringData rd = new BdStringData();
            rd = (BdStringData)req.GetData();

            try
            {
                String sendBuf = rd.StringValue;

                // This check is separate from the HasData test above. A payload that is present
                // but holds an empty string also ends here.
                if (String.IsNullOrEmpty(sendBuf))
                {
                    return new NcResponse(false, (int)NcError.NCERR_TCP_PARAM_NO_PARAMETER, CErrorMessage.E9005Parameter);
                }

                UseBzConfig bzConfig = ConfigManager.GetBzConfig();
                // The date text is handed over unchanged, and its format is enforced, if at all,
                // by SC_SetLCMBackupDate.
                int result = bzConfig.SC_SetLCMBackupDate(sendBuf);
                if (result == (int)NcError.NCERR_NOERROR)
                {
                    return new NcResponse(true, result);
                }
                else
                {
                    NcLogger.Error(thisMethod, "SC_SetLCMBackupDate() Error.[{0}]", result);
                    return new NcResponse(false, result, CErrorMessage.E0201ParmEXSetErr);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, (int)NcError.NCERR_UNKNOWN, CErrorMessage.E9999Unknown);
            }
        }
        #endregion
    }
}
