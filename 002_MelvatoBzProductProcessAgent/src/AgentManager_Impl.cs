/*
 * Static helpers of the agent manager that call server interfaces, write alerts and manage local
 * processes, named mutexes and configuration, each reporting its outcome as a success flag with a
 * numeric code. Several helpers build on one another: sending an alert goes through a server time
 * query, a CSV file built from AlertData and an upload, and the pre-uninstall sequence sends such
 * an alert before optionally deleting the machine record and, in a finally step, the agent initial
 * configuration. Named mutexes created on request are kept open in a shared dictionary under a
 * lock until they are closed by name. The USB exclusion list is swapped in atomically, and USB
 * detection alerts are handed to a worker thread so the request returns at once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Melvato.BzProduct.Common;
using static Melvato.BzProduct.Common.Alert;
using Kind = Melvato.BzProduct.Common.Alert.Kind;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using System.Reflection;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// AgentManagerのメンバクラス
    /// </summary>
    public partial class AgentManager
    {
        /// <summary>
        /// 資産管理情報を保存する処理を実行。（別スレッド）
        /// </summary>
        /// <param name="o"></param>
        private static void SetAssetInfoExDataBody(object o)
        {
            // Runs on a worker thread and replaces the extended asset information as a whole:
            // every existing entry for the asset is deleted first, then the items of both lists
            // are inserted again. The argument must be a list of two lists, index 0 the added
            // items and index 1 the modified ones; any other shape throws inside the try and is
            // only logged. The first failed insert stops the run, and items already inserted stay
            // in place.
            var method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "SetAssetInfoExDataBody() 処理を開始。");
            try
            {
                var genericList = (BdGenericList<BdGenericList<AssetInfoExData>>)o;
                BdGenericList<AssetInfoExData> add = genericList[0];
                BdGenericList<AssetInfoExData> mod = genericList[1];

                var machineIF = new MachineIF();
                var assetNo = GetAssetNo(machineIF);
                // An asset number of zero means the lookup failed, and nothing is deleted or
                // inserted in that case.
                if (assetNo == 0L)
                {
                    NcLogger.Error(method, "SetAssetInfoExDataBody() 資産管理IDの取得に失敗。");
                    return;
                }

                // 拡張情報の削除
                var response = machineIF.DelAssetInfoExData(assetNo);
                // A detail status of 107 from the delete is not treated as a failure, so the
                // inserts still go ahead.
                if (response.IsError() && (response.DetailStatusCode != 107))
                {
                    // Web-level errors are also passed to NotifyServerManager, so the failure is
                    // reported beyond this log line.
                    if (response.IsWebError())
                    {
                        NotifyServerManager.SetNotifyServerManager(response);
                    }
                    NcLogger.Error(method, "SetAssetInfoExDataBody() 拡張情報の削除処理に失敗。結果：{0}, 内容：{1}",
                        response.StatusCode, response.GetMessage(""));
                    return;
                }

                foreach (AssetInfoExData elem in add)
                {
                    // Items with a null or empty value are skipped, so they are not sent after the
                    // delete.
                    if (!string.IsNullOrEmpty(elem.AssetValue))
                    {
                        // Every item is stamped with the asset number fetched above, whatever it
                        // held before.
                        elem.AssetNo = assetNo;
                        response = machineIF.InsAssetInfoExData(elem);
                        if (response.IsError())
                        {
                            if (response.IsWebError())
                            {
                                NotifyServerManager.SetNotifyServerManager(response);
                            }
                            NcLogger.Error(method, "SetAssetInfoExDataBody() 拡張情報の追加に失敗しました。結果：{0}", response.StatusCode);
                            return;
                        }
                    }
                }

                // Modified items are inserted with the same call as added ones, because the delete
                // above has already removed their earlier rows.
                foreach (AssetInfoExData elem in mod)
                {
                    if (!string.IsNullOrEmpty(elem.AssetValue))
                    {
                        elem.AssetNo = assetNo;
                        response = machineIF.InsAssetInfoExData(elem);
                        if (response.IsError())
                        {
                            if (response.IsWebError())
                            {
                                NotifyServerManager.SetNotifyServerManager(response);
                            }
                            NcLogger.Error(method, "SetAssetInfoExDataBody() 拡張情報の追加に失敗しました。結果：{0}", response.StatusCode);
                            return;
                        }
                    }
                }
                NcLogger.Information(method, "SetAssetInfoExDataBody() 拡張情報の保存に成功。");
            }
            catch (Exception e)
            {
                NcLogger.Error(method, "SetAssetInfoExDataBody() 処理の実行中に例外が発生。内容：{0}", e.Message);
            }
        }


        /// <summary>
        /// LLCODEを取得する
        /// </summary>
        internal static NcResponse GetLLCode()
        {
            //読み取った値を格納する変数
            byte[] temp = new byte[18];

            // オフラインライセンスの設定状態を取得
            var response = ConfigManager.GetBzConfig().SC_GetNFWData(130, out temp, 18);
            // Reads 18 bytes of setting 130 through the configuration interface, and a nonzero
            // result is returned as a failed response that carries that code. If no bytes come
            // back, the value from BzEnvironment is used. Otherwise the bytes up to the first zero
            // byte are read as ASCII, cut to 13 characters and stripped of every '@'. For example,
            // 15 ASCII bytes followed by a zero give i = 15, and only the first 13 of those
            // characters are kept.
            if (response != 0)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(),
                    "GetLLCode() ParmEXからLLCODEを取得する処理に失敗。結果：{0}", response);
                return new NcResponse(false, response);
            }

            if ((temp == null) || (temp.Length == 0))
            {
                var tempStr = BzEnvironment.GetLLCode();
                return new NcResponse(true, 0, new BdStringData(tempStr));
            }

            // NULLが現れたらその前までを文字列として変換
            int i = 0;
            for (; i < temp.Length; i++)
            {
                if (0 == temp[i])
                {
                    break;
                }
            }
            var s = Encoding.ASCII.GetString(temp, 0, i).Substring(0, 13).Replace("@", "");
            return new NcResponse(true, 0, new BdStringData(s));
        }

        /// <summary>
        /// Shortest overload: it passes isAlready = false and falls through to the overload that
        /// adds the zero date.
        /// </summary>
        public static bool AleartNotification(string code, string msg, SendMeans flg, Kind level, ref int resultCode)
        {
            return AleartNotification(code, msg, flg, level, ref resultCode, false);
        }
        /// <summary>
        /// AlertDataをサーバー送信する。
        /// </summary>
        /// <returns>結果</returns>
        public static bool AleartNotification(string code, string msg, SendMeans flg, Kind level, ref int resultCode, bool isAlready)
        {
            // new DateTime(0) is the marker for "no alert date given", so the full overload uses
            // the server or local time instead.
            var setDate = new DateTime(0);
            return AleartNotification(code, msg, flg, level, ref resultCode, setDate, isAlready, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// AlertDataをサーバー送信する。
        /// </summary>
        /// <returns>結果</returns>
        public static bool AleartNotification(string code, string msg, SendMeans flg, Kind level, ref int resultCode, DateTime setDate, bool isAlready)
        {
            // The four trailing strings are passed as empty, so the host name falls back to the
            // asset number.
            return AleartNotification(code, msg, flg, level, ref resultCode, setDate, isAlready, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// AlertDataをサーバー送信する。
        /// </summary>
        /// <returns>結果</returns>
        public static bool AleartNotification(string code, string msg, SendMeans flg, Kind level, ref int resultCode, DateTime setDate, bool isAlready, string systemCode, string monitaringCode, string errorKbn, string hostName)
        {
            // Builds one AlertData, writes it to a CSV file and uploads that file. resultCode is
            // reset to 0 and then set to -450 when standalone or when the server time cannot be
            // read, -1400 when the upload fails, -1401 when that failure is a web error, and -1000
            // on an exception. A successful upload sets it back to 0, even after -450. If no CSV
            // path is produced, the method returns true without uploading, and resultCode keeps
            // whatever value it has at that point.
            resultCode = 0;
            try
            {
                var bzServerIf = new BzBaseServerIF();

                var sysTime = new DateTime();
                // In standalone mode there is no server to send to, so the method returns at once
                // without building anything.
                if (BlibDataManger.IsStandAlone)
                {
                    resultCode = -450;
                    return false;
                }

                var response = bzServerIf.GetServerDate();
                // A failed server time query does not stop the alert: the local clock is used and
                // -450 is recorded in resultCode.
                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "AleartNotification() ConnectServer Error.");
                    resultCode = -450;
                    sysTime = DateTime.Now;
                }
                else
                {
                    sysTime = (DateTime)response.ServerDateTime;
                }
                

                var data = new AlertData();
                data.DeviceId = BzEnvironment.GetMyDeviceID();
                // An empty host name makes the asset number serve as the PC name.
                data.PcName = string.IsNullOrEmpty(hostName) ? BzEnvironment.GetMyAssetNo() : hostName;
                data.OccurrenceType = OccurrenceType.BzAgent;
                data.SendMeansFlag = flg;
                data.KindCode = level;

                NcLogger.Trace(MethodBase.GetCurrentMethod(), string.Format("AleartNotification() flg={0} SendMeansFlg={1}", flg, data.SendMeansFlag));

                // An explicit date wins over the server time only when it differs from the
                // zero-tick marker.
                if (setDate != new DateTime(0))
                {
                    data.AlertDate = setDate;
                }
                else
                {
                    data.AlertDate = sysTime;
                }
                // An empty message, or one equal to the default-culture text for the code, is
                // replaced by the text for the tenant's culture, so the alert is written in the
                // tenant's language.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), code);
                }
                else if (msg == NcMessage.GetMessage(code))
                {
                    msg = NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), code);
                }
                // Messages are capped at 4096 characters; a 5000-character message keeps its first
                // 4096 characters and loses the last 904.
                if (msg.Length > 4096)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "AleartNotificationThread() Cut to 4096 characters. msg.Length = {0}", msg.Length);
                    msg = msg.Remove(4096);
                }
                data.AbstractMsg = msg;
                data.AbstractMsgCode = code;
                data.AlreadyCheckPolycyFlag = isAlready;

                var uploadIf = new UploadIF();
                var path = uploadIf.CreateAlertCsv(data);

                if (!string.IsNullOrEmpty(path))
                {
                    //アラート送信リクエスト
                    response = uploadIf.UploadAlert(path);
                    // The CSV file is deleted only after a successful upload, so a failed upload
                    // leaves it on disk.
                    if (response.IsSuccess())
                    {
                        FileUtil.DeleteFile(path);
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "AleartNotificationThread() UploadAlert Success. " +
                                                                            "code = {0}, sendMeans = {1}, alertKind = {2}",
                            code, flg, level);
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "AleartNotificationThread() UploadAlert Success. message = {0}", response.GetMessage(""));
                        resultCode = 0;
                        return true;
                    }

                    resultCode = -1400;
                    if (response.IsWebError())
                    {
                        NotifyServerManager.SetNotifyServerManager(response);
                        resultCode = -1401;
                    }
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "AleartNotificationThread() UploadAlert Error.[{0}]",
                        response.StatusCode);
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "AleartNotificationThread() UploadAlert Error. message = {0}", response.GetMessage(""));
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                resultCode = -1000;
                return false;
            }
        }

        /// <summary>
        /// ファイルを削除します
        /// </summary>
        public static NcResponse DeleteFile(NcRequest req)
        {
            // Deletes the path carried as string data. A missing file still counts as success, a
            // request with no data gets -45, and an exception gets -1000.
            if (!req.HasData())
            {
                return new NcResponse(false, -45);
            }

            var data = (BdStringData)req.GetData();
            var filePath = data.StringValue;
            try
            {
                if (FileUtil.ExistFile(filePath))
                {
                    FileUtil.DeleteFile(filePath);
                }
                return new NcResponse(true, 0);
            }
            catch (Exception e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "DeleteFile() 処理の実行中に例外が発生。内容：{0}", e.Message);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// グローバルオブジェクトの存在を確認
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static NcResponse CheckGlobalObject(NcRequest req)
        {
            // Tests whether a named mutex exists by opening it and closing the handle at once.
            // Both outcomes return a successful response, so callers must tell them apart by code:
            // -405 when it exists, -410 when it does not. Other exceptions give a failed response
            // with -1000.
            if (!req.HasData())
            {
                return new NcResponse(false, -45);
            }

            var data = (BdStringData)req.GetData();

            try
            {
                Mutex.OpenExisting(data.StringValue).Close();
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "CheckGlobalObject() {0} is exist.", data.StringValue);
                return new NcResponse(true, -405);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "CheckGlobalObject() {0} is not exist.", data.StringValue);
                return new NcResponse(true, -410);
            }
            catch (Exception exption)
            {
                NcLogger.WriteException(exption);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// 作成したグローバルオブジェクトの保持先
        /// </summary>
        private static readonly Dictionary<string, Mutex> _createdGlobalObjects = new Dictionary<string, Mutex>();

        /// <summary>
        /// グローバルオブジェクトを作成
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static NcResponse CreateGlobalObject(NcRequest req)
        {
            // Creates or opens the named mutex without taking ownership and keeps its handle in
            // _createdGlobalObjects, so the named object stays in existence after this call
            // returns. Asking again for the same name closes the earlier handle and stores the new
            // one, so each name holds at most one handle. The dictionary is locked because
            // requests can arrive on different threads.
            if (!req.HasData())
            {
                return new NcResponse(false, -45);
            }

            var data = (BdStringData)req.GetData();

            try
            {
                var mu = new Mutex(false, data.StringValue);
                lock (_createdGlobalObjects)
                {
                    Mutex old;
                    if (_createdGlobalObjects.TryGetValue(data.StringValue, out old))
                    {
                        old.Close();
                    }
                    _createdGlobalObjects[data.StringValue] = mu;
                }
                return new NcResponse(true, 0);
            }
            catch (Exception exption)
            {
                NcLogger.WriteException(exption);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "CreateGlobalObject() Error.");
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// グローバルオブジェクトを閉じる
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static NcResponse CloseGlobalObject(NcRequest req)
        {
            // Opening the existing mutex first makes the call fail with -1000 when no object of
            // that name exists. The temporary handle is then closed, and the stored handle, if
            // any, is closed and removed, which releases this process's hold on the name.
            if (!req.HasData())
            {
                return new NcResponse(false, -45);
            }

            var data = (BdStringData)req.GetData();

            try
            {
                var mu = Mutex.OpenExisting(data.StringValue);
                mu.Close();
                lock (_createdGlobalObjects)
                {
                    Mutex held;
                    if (_createdGlobalObjects.TryGetValue(data.StringValue, out held))
                    {
                        held.Close();
                        _createdGlobalObjects.Remove(data.StringValue);
                    }
                }
                return new NcResponse(true, 0);
            }
            catch (Exception exption)
            {
                NcLogger.WriteException(exption);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "CreateGlobalObject() Error.");
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// タスクトレイを終了
        /// </summary>
        internal static NcResponse TrayEnd()
        {
            // Ends the BzTray.exe process, found by its full program path compared without regard
            // to case. If it is not running, the method returns success at once. Otherwise it
            // sends internal notice event 510 and checks the process list every 2 seconds. There
            // is no retry limit, so the method returns only once the process is gone or an
            // exception is thrown.
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "TrayEnd() Start.");

            try
            {
                //タスクトレイが起動しているか確認。
                string wkeystr = NcEnvironment.MakeProgramFilePath("BzTray.exe");
                if(!ProcessUtil.IsExists(wkeystr, StringComparison.OrdinalIgnoreCase))
                {
                    return new NcResponse(true, 0);
                }

                AgentInternalNoticeEvent.Send(NcNoticeMessage.NoticeLevel.Information, 510,
                    "TrayEnd() Event.");


                //プロセスがなくなるまで待機。
                while (true)
                {
                    if(!ProcessUtil.IsExists(wkeystr, StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                    Thread.Sleep(2000);
                }
                return new NcResponse(true, 0);
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                return new NcResponse(false, -1000);
            }
        }


        /// <summary>
        /// カーソル変更
        /// </summary>
        internal static NcResponse ShowWaitCursor()
        {
            // Launches DispMsg.exe in the active user session with the RUA-0090 title, the
            // RUA-0091 message and the /PSTATE switch. The result code from the process creation
            // is returned on success and on failure alike.
            var method = MethodBase.GetCurrentMethod();
            NcLogger.Debug(method, "ShowWaitCursor() Start.");

            try
            {
                var createResult = 0;

                //処理中_画面ダイアログ表示
                var strKey = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
                var title = NcMessage.GetMessage("RUA-0090");
                var parameter = string.Format(" /TITLE {0} /MSG {1} /PSTATE",
                    title,
                    NcMessage.GetMessage("RUA-0091"));
                if (CreateProcessAtActiveSession(strKey, parameter, false, out createResult))
                {
                    return new NcResponse(true, createResult);
                }
                NcLogger.Error(method, "CreateProcessAtActiveSession() Error.[{0}]", createResult);
                return new NcResponse(false, createResult);
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// DispMsgをクローズ
        /// </summary>
        internal static NcResponse CloseDispMsg(string title)
        {
            // Asks DispMsg.exe to close the window with the given title by launching it again with
            // /CLOSE. It tries up to 5 times, waiting 200 ms after each launch, and succeeds only
            // when no DispMsg.exe process at that path remains. If one still remains after about a
            // second of waiting, it returns -560. The finally block logs the last process creation
            // result on every exit path.
            var method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "CloseDispMsg() 処理を開始。");

            int createResult = 0;
            try
            {
                var isClosed = false;
                var dispMsgPath = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
                var param = string.Format(" /CLOSE {0}", title);
                for (int i = 0; i < 5; i++)
                {
                    CreateProcessAtActiveSession(dispMsgPath, param, false, out createResult);
                    Thread.Sleep(200);

                    if (!ProcessUtil.IsExists(dispMsgPath, StringComparison.OrdinalIgnoreCase))
                    {
                        isClosed = true;
                        break;
                    }
                }
                if (isClosed)
                {
                    return new NcResponse(true, 0);
                }
                else
                {
                    return new NcResponse(false, -560);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(method, "CloseDispMsg() 処理中に例外が発生。結果：{0}", e.Message);
                return new NcResponse(false, -1000);
            }
            finally
            {
                NcLogger.Trace(method, "CloseDispMsg() DispMsgのクローズを実施。結果：{0}", createResult);
            }
        }

        /// <summary>
        /// アンインストール前の確認処理を実施

        /// </summary>
        /// <returns></returns>
        internal static NcResponse ExecUninstallAlert()
        {
            // Runs the steps before uninstall in a fixed order: VDI backup cleanup, the RUA-0348
            // alert, the check that the management policy has been downloaded, the Windows Update
            // registry restore and, if the policy allows it, deletion of the machine record. A
            // failed alert is only logged and does not stop the later steps.
            var method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "ExecUninstallAlert() 処理を開始。");
            try
            {
                try
                {
                    // Vdi環境
                    if (BzEnvironment.IsVdiEnvironment())
                    {
                        DeleteVdiBackupData();
                    }

                    //アラート発行処理
                    var result = 0;
                    if (!AleartNotification("RUA-0348", null, SendMeans.SendOnly, Kind.Error, ref result))
                    {
                        NcLogger.Error(method, "ExecUninstallAlert() アンインストール状態をアラート発行する処理に失敗。結果：{0}", result);
                    }
                    else
                    {
                        NcLogger.Trace(method, "ExecUninstallAlert() アンインストール状態をアラート発行する処理に成功。");
                    }

                    //機器削除処理
                    if (!IsDownloadedManagePolicyFile())
                    {
                        NcLogger.Error(method, "ExecUninstallAlert() 運用ポリシーが読み込めないため、端末情報の削除は行わない。");
                        return new NcResponse(false, -602);
                    }

                    NcLogger.Information(method, "ExecUninstallAlert() WindowsUpdate支援対応 機能更新プログラムの適用制御指示 レジストリのリストア");
                    WinUpdCtrlLogic.RestoreRegWinUpdCtrlAll();

                    //端末情報の削除フラグを取得。
                    if (BzManagePolicy.GetPolicyValueAsBool("PC_AC_ACP_DeleteMachineData"))
                    {
                        NcLogger.Information(method, "ExecUninstallAlert() 端末情報の削除フラグが有効なため、削除処理を実行します。");
                        var res = new NcResponse();
                        var machineIf = new MachineIF();
                        BzResponse madMcResult;
                        // On VDI the record is named by the VDI GUID and the machine name as well
                        // as the device ID, and otherwise by the device ID alone.
                        if (BzEnvironment.IsVdiEnvironment())
                        {
                            // VDI環境
                            madMcResult = machineIf.DelMcInfo(BzEnvironment.GetMyDeviceID(), BzEnvironment.GetVdiGuid(), System.Environment.MachineName);
                        }
                        else
                        {
                            madMcResult = machineIf.DelMcInfo(BzEnvironment.GetMyDeviceID());
                        }

                        // The response data is read back with int.Parse of its text, and a failed
                        // or empty response is mapped to integer data 0.
                        if (madMcResult.IsSuccess() && (madMcResult.HasData()))
                        {
                            NcLogger.Information(method, "ExecUninstallAlert() 対象機器を削除する処理に成功。");
                            res = new NcResponse(new BdIntData(int.Parse(madMcResult.ResultData.ToString())));
                        }
                        else
                        {
                            //戻り値が無効の場合は、デフォルト値(固定)を設定する
                            NcLogger.Error(method, "ExecUninstallAlert() 対象機器を削除する処理に失敗。結果：{0}", madMcResult.StatusCode);
                            res = new NcResponse((BdIntData)0);    //失敗したときは戻り値の初期値(0)を返す
                        }
                        return res;
                    }
                    NcLogger.Information(method, "ExecUninstallAlert() 端末情報の削除フラグが無効なため、削除処理を実行しません。");
                    return new NcResponse(true, 0);
                }
                finally
                {
                    // The agent initial configuration is deleted on every exit from the inner
                    // block, early returns included, and any exception it throws is discarded so
                    // the result above is not replaced.
                    try
                    {
                        DeleteBzAgInitConig();
                    }
                    catch (Exception)
                    {
                        ;
                    }
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(method, "ExecUninstallAlert() 処理の実行中に例外が発生。内容：{0}", e.Message);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// VDI環境退避先データの削除
        /// </summary>
        private static void DeleteVdiBackupData()
        {
            // Gets the asset IDs that share this VDI GUID and machine name, and deletes their
            // backup data only when the list has at least one entry. Exceptions are logged and not
            // passed on, so the uninstall sequence continues.
            try
            {
                // 同一サーバ資産ID一覧を取得
                var machineIf = new MachineIF();
                var idListOnSameVdiResult = machineIf.GetAssetIdListOnSameVdi(BzEnvironment.GetVdiGuid(), System.Environment.MachineName);

                // 同一GUIDの退避先のフォルダを削除
                if (idListOnSameVdiResult.IsSuccess() && idListOnSameVdiResult.HasData())
                {
                    var idList = (List<string>)idListOnSameVdiResult.ResultData;
                    if (idList.Count > 0)
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "退避先データの削除を実行");
                        VDIDataControlLogic.DeleteBackupData(idList);
                    }
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
            }
        }

        /// <summary>
        /// エージェント初期設定適用情報を削除
        /// </summary>
        public static void DeleteBzAgInitConig()
        {
            // Deletes the server-side agent initial configuration only when two things hold: the
            // registration date in the registry parses exactly as yyyy/MM/dd HH:mm:ss, and the
            // accept flag is "1". A missing or differently formatted value leaves the date at
            // DateTime.MinValue, which skips the server call.
            string strRegRegistDate = null;
            DateTime regRegistDate = DateTime.MinValue;
            try
            {
                strRegRegistDate = Util.RegistryUtil.GetString(RegistryUtil.Hkey.HKeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRegistDate");
                NcLogger.Debug(null, "DeleteBzAgInitConig regRegistDateStr ={0}", strRegRegistDate);
                regRegistDate = DateTime.ParseExact(strRegRegistDate, "yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                ;
            }

            string bzAgInitConigAcceptFlag = BzEnvironment.GetBzAgInitConfigAcceptFlag();
            if (regRegistDate != DateTime.MinValue)
            {
                if (bzAgInitConigAcceptFlag == "1")
                {


                    AuthIF authIF = new AuthIF();
                    BzResponse mdInitConfigResult = authIF.DelAgentInitConfig(BzEnvironment.GetMyTenantNo(), regRegistDate, BzEnvironment.GetGUID(), "");
                    // A null response is treated the same as an error response, and an empty
                    // string is logged in place of a message.
                    if (mdInitConfigResult == null || mdInitConfigResult.IsError())
                    {
                        NcLogger.Error(null, "エージェント初期設定の削除が失敗しました。{0}", mdInitConfigResult == null ? System.String.Empty : mdInitConfigResult.GetMessage(System.String.Empty));
                    }
                    else
                    {
                        NcLogger.Error(null, "エージェント初期設定の削除が成功しました。");
                    }

                }

            }
        }

        /// <summary>
        /// 指定したドライブ文字を取得
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string ConvertToDriveLetter(int num)
        {
            // Turns a zero-based index into a lowercase drive root by adding 97 ('a'). For
            // example, 2 becomes 99, which is 'c', and the result is "c:\". Values above 26 return
            // an empty string.
            if (num > 26)
            {
                return string.Empty;
            }

            num += 97;
            return ((char)num).ToString() + ":\\";
        }

        /// <summary>
        /// A null list means the fetch failed, so the current exclusion list is kept. Any non-null
        /// list, even an empty one, replaces it through Interlocked.Exchange, so readers see either
        /// the whole old list or the whole new one. The initialized flag is set in both cases.
        /// </summary>
        internal static void SetDetectUsb(List<BzMPDicDTKUSBList> lst)
        {
            if ((lst != null) && (lst.Count != 0))
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "SetDetectUsb() USB検知除外リストの登録件数：{0}件", lst.Count);
            }

            if (lst != null)
            {
                Interlocked.Exchange(ref _lstDetectUsb, lst);
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "SetDetectUsb() USB検知除外リストの取得エラーのため、更新しない。");
            }
            initializedDetectUsbFlag = true;
        }

        /// <summary>
        /// USB検知エージェントアラート
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        internal static NcResponse AlertUSBDetection(NcRequest req)
        {
            // Validates the request, then hands the list to a worker thread and returns code 0 at
            // once. Because of that, the outcome of the alert itself never reaches the caller.
            if (!req.HasData())
            {
                return new NcResponse(false, -45);
            }

            var data = (BdGenericList<BdStringData>)req.GetData();
            if ((data == null) || (data.Count == 0))
            {
                return new NcResponse(false, -45);
            }

            //アラート発行をスレッドで実行
            NcManager.RunThread("AlertUSBDetection", AlertUSBDetectionMain, data);

            return new NcResponse(true, 0);
        }

        /// <summary>
        /// USB検知ログをアラートに発行するメイン処理
        /// </summary>
        /// <param name="usbInfo">通信データ</param>
        private static void AlertUSBDetectionMain(object usbInfo)
        {
            // Expects exactly 6 entries, in this order: vendor ID, product ID, vendor name,
            // product name, action, and a sixth string that is passed through unchanged. Any other
            // count is logged and dropped.
            var method = MethodBase.GetCurrentMethod();
            var data = (BdGenericList<BdStringData>)usbInfo;

            if (data.Count != 6)
            {
                NcLogger.Error(method, "AlertUSBDetectionMain() パラメーターが不足しています。");
                return;
            }
            var vendorId = data[0].StringValue;
            var productId = data[1].StringValue;
            var vendorName = data[2].StringValue;
            var productName = data[3].StringValue;
            var action = EnumUtil.Parse<UsbDeviceInfoWrapper.UsbAction>(data[4].StringValue);

            var vId = 0;
            var pId = 0;
            // Both IDs must parse as decimal integers; "1234" gives 1234, while text with hex
            // letters fails the parse and the alert is not sent.
            if (!int.TryParse(vendorId, out vId))
            {
                NcLogger.Error(method, "AlertUSBDetectionBody() ベンダーIDに数値変換できない異常な値が指定されています。値：{0}", vendorId);
                return;
            }
            if (!int.TryParse(productId, out pId))
            {
                NcLogger.Error(method, "AlertUSBDetectionBody() 製品IDに数値変換できない異常な値が指定されています。値：{0}", productId);
                return;
            }

            AlertUSBDetectionBody(vId, pId, vendorName, productName, action, data[5].StringValue, true);
        }
    }
}
