using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using Melvato.BzProduct.Functional.ServerInterface.Restriction;
using Melvato.Common;
using Melvato.Util.Security;
using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// サーバからの通知を処理します。
    /// </summary>
    public static partial class NotifyServerManager
    {
        #region ロック解除

        /// <summary>
        /// Unlocks the accounts listed in lock file line 2, removes the release account, and on
        /// full success rewrites the lock file and reports type 9 to the server. Returns true only
        /// when ret is 0 and a domain was not detected. The failure message is shown after the
        /// writer lock is released.
        /// </summary>
        private static bool UnlockBody(McFunctionStateResponseData mfsData)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "UnlockBody() call...");
            var datPath = BzEnvironment.MakeManagePath(LOCK_DAT);
            var csvPath = BzEnvironment.MakeManagePath(LOCK_CSV);

            List<string> logline1 = null;
            List<string> logline2 = null;
            int ret = 0;
            bool entNetflag = false;
            string error = "";
            DateTime dt = DateTime.Now; //SecurityOperationLog Date項目用时间                    

            string adminUser = null;
            try
            {
                // Both policy reads are wrapped so that a missing or undecryptable value leaves
                // adminUser null instead of aborting the unlock. The password result is discarded.
                adminUser = NcCoding.DecryptPolicyValue(BzManagePolicy.GetPolicyValue("WinLocalLockBaseConfig_User", false));
                NcCoding.DecryptPolicyValue(BzManagePolicy.GetPolicyValue("WinLocalLockBaseConfig_Password", false));
            }
            catch
            {
            }

            IWindowsOperateController controller = BzEnvironment.GetWindowsOperateController();

            try
            {
                // The writer lock is held from the lock file read until after the server report,
                // so a parallel delete or wipe cannot interleave its own read-modify-write of the
                // lock file.
                lockObj.AcquireWriterLock(-1);

                // Lock.dat読み込み
                List<string> data = ReadLockDatFile(datPath, out ret);
                // Line 1 keeps empty fields so that fixed indexes stay in place. Line 2 drops
                // empty entries, so a trailing comma or a blank line yields an empty account list.
                logline1 = new List<string>(data[0].Split(','));
                logline2 = new List<string>(data[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

                // A non-empty domain name marks enterprise mode. The cached logon count is
                // restored here, and entNetflag makes the unlock count as failed.
                if (StringUtil.IsNotNull(IPGlobalProperties.GetIPGlobalProperties().DomainName))
                {
                    string ENT = NcMessage.GetMessage("RUA-6517"); // 企業環境利用モード
                    NcLogger.Warning(mb, ENT);
                    entNetflag = true;
                    try
                    {
                        // An empty field 14 falls back to the quoted value 10, so the INF line is
                        // never written with a blank value from an empty field.
                        if (string.IsNullOrEmpty(logline1[14]))
                        {//を防ぐ
                            logline1[14] = "\"" + 10 + "\"";
                        }
                        try
                        {
                            StringBuilder sb = new StringBuilder();
                            // ログオン失敗回数のカウンタをクリアする[レジストリ]
                            sb.AppendLine("[Version]");
                            sb.AppendLine("signature=\"$CHICAGO$\"");
                            sb.AppendLine("[Registry Values]");
                            // {0} is filled by string.Format below. A stored "(null)" becomes an
                            // empty value instead of the literal text.
                            sb.AppendLine("MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\CachedLogonsCount=1,{0}");

                            string filePath = BzEnvironment.MakeManagePath(EXPORT_INF);
                            string filePath2 = BzEnvironment.MakeManagePath("LockData\\melrira.sdb");

                            // Any stale INF is removed first so CreateFile writes a fresh
                            // template.
                            if (FileUtil.ExistFile(filePath))
                            {
                                FileUtil.DeleteFile(filePath, 3, 1000);
                            }
                            FileUtil.CreateFile(filePath, string.Format(sb.ToString(), logline1[14] == "(null)" ? "" : logline1[14]), Encoding.Default);

                            System.Diagnostics.Process proc = new System.Diagnostics.Process();
                            proc.StartInfo.FileName = System.IO.Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                            proc.StartInfo.Arguments = "/configure /db \"" + filePath2 + "\" /cfg \"" + filePath + "\" /verbose";
                            proc.StartInfo.RedirectStandardOutput = true;
                            proc.StartInfo.UseShellExecute = false;
                            proc.StartInfo.CreateNoWindow = true;
                            proc.Start();
                            // Waits at most 10 seconds. The exit code is not checked, so a SecEdit
                            // failure is never reflected in ret.
                            proc.WaitForExit(10000);

                            // The INF and the SecEdit database are kept only when debug logging is
                            // on, for inspection.
                            if (!NcLogger.ValidDebug())
                            {
                                FileUtil.DeleteFile(filePath, 3, 1000);
                                FileUtil.DeleteFile(filePath2, 3, 1000);
                            }
                        }
                        catch (Exception e)
                        { NcLogger.Warning(mb, e.Message); }
                    }
                    catch (Exception e)
                    { NcLogger.Warning(mb, e.Message); }
                }

                // No locked accounts means nothing to unlock. ret stays at its value from
                // ReadLockDatFile, and entNetflag forces a false return.
                if ((logline2 == null) || (logline2 != null && logline2.Count == 0))
                {
                    NcLogger.Trace(mb, "UnlockBody() ロック対象アカウント無し");
                    entNetflag = true;
                }
                else if (logline2 != null && logline2.Count > 0)
                {
                    // Any negative result from Unlock skips the release account deletion and goes
                    // straight to failure handling.
                    ret = controller.Unlock(ref error, logline2.ToArray());

                    if (ret >= 0)
                    {
                        // リリースユーザー削除
                        if (logline1[13] == "0" && !string.IsNullOrEmpty(logline1[12]))
                        {
                            NcLogger.Trace(mb, "UnlockBody() Account for release delete.");
                            var proc = new System.Diagnostics.Process();
                            proc.StartInfo.CreateNoWindow = true;
                            proc.StartInfo.Arguments = string.Format("USER \"{0}\" /DELETE", logline1[12].Replace("\"", ""));
                            proc.StartInfo.FileName = System.IO.Path.Combine(Environment.SystemDirectory, "net.exe");
                            proc.StartInfo.RedirectStandardOutput = true;
                            proc.StartInfo.UseShellExecute = false;
                            // The process is waited for, at most 10 seconds, before the existence
                            // check below.
                            proc.Start();
                            proc.WaitForExit(10000);
                            proc.Dispose();
                            if (!IsUnlockAccountDelete(controller, logline1[12]))
                            {
                                ret = -4;   // 一時 or リリースアカウント削除に失敗
                            }
                        }
                        else
                        {
                            ret = -4;   // 一時 or リリースアカウント削除に失敗
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(adminUser) || string.IsNullOrEmpty(logline1[12]))
                {
                    // With the conditions above, this branch is reached only when logline2 is
                    // null. It yields -3 if neither account exists or any user lacks both flag
                    // bits 0x0002 and 0x0010.
                    var userPropertys = controller.GetUserProperties(controller.GetAllUserName());

                    if (!userPropertys.Exists(x => x["Name"].ToString() == adminUser || x["Name"].ToString() == logline1[12])
                        || userPropertys.Exists(x => ((int)x["UserFlags"] & 0x0002) != 0x0002 && ((int)x["UserFlags"] & 0x0010) != 0x0010))
                    {
                        ret = -3;  // admin削除に失敗
                    }
                }
                else
                {
                    ret = -999; // 未知のエラー
                }

                //ロック解除失敗時
                if (ret < 0 && error.Length != 0)
                {
                    NcLogger.Error(mb, "UnlockBody() Failed.");
                    foreach (string errorLine in error.Split('|'))
                    {
                        NcLogger.Error(mb, errorLine);
                    }
                }

                // Only an exact 0 updates the file, so the "4" branch of the next ternary is never
                // taken.
                if (ret == 0)
                {
                    // 解除出来たらロックファイルを更新する
                    logline1[0] = ret < 0 ? "4" : "3";  // 自由解除可能
                    logline1[2] = "1";			        // ロック解除実施済み
                    logline1[13] = "";                  //リリース用アカウントＵＩＤ
                    logline1[12] = "";                  //リリース用アカウント

                    //クリアしたユーザのデータを不明化する
                    if (logline1[5] == "0")
                    {
                        logline1[6] = "";
                        logline1[4] = "0";
                    }

                    if (logline1[9] == "0")
                    {
                        logline1[10] = "";
                        logline1[8] = "0";
                    }

                    //元に戻したら、企業環境利用モードの字段をクリアする。
                    logline1[14] = "";
                    // 解除出来たら配列をクリアする
                    logline2.Clear();

                    // Both lines are rewritten together, and the cleared account list leaves line
                    // 2 empty.
                    WriteLockDatFile(csvPath, datPath, new List<string>() { string.Join(",", logline1.ToArray()), string.Join(",", logline2.ToArray()) });
                }
                else
                {
                    // ユーザーが残っている場合でも、adminを解除する。
                    // admin解除失敗してもResultは失敗扱いにしない。
                    if (controller.Unlock(ref error, new string[] { adminUser }) < 0 && error.Length != 0)
                    {
                        NcLogger.Error(mb, "UnlockBody() AdminUser Unlock Failed.");
                        foreach (string errorLine in error.Split('|'))
                        {
                            NcLogger.Error(mb, errorLine);
                        }
                    }
                }

                //解禁の実行結果を著改サーバに送る
                try
                {
                    if (mfsData != null)
                    {
                        RestrictionResultRequestData info = new RestrictionResultRequestData();
                        info.Type = 9;
                        info.Status = 0;    //0 無効
                        // Unlock report codes: "09" for failure and "08" for success. A positive
                        // ret is reported as success.
                        info.StatusString = ret < 0 ? "09" : "08";
                        SecurityOperationLog securityOperationLog = new SecurityOperationLog();
                        securityOperationLog.FunctionalId = mfsData.FunctionalId;
                        securityOperationLog.ReferencesId = mfsData.ReferencesId;
                        securityOperationLog.Date = dt;
                        securityOperationLog.Status = ret < 0 ? "09" : "08";
                        securityOperationLog.UserName = Environment.MachineName;
                        info.securityOperationLogList.Add(securityOperationLog);

                        RestrictionUpdate(info);
                    }
                }
                catch (Exception e)
                { NcLogger.Error(e); }
            }
            finally
            {
                lockObj.ReleaseWriterLock();
            }

            NcLogger.Trace(mb, "UnlockBody() ReturnCode = {0}", ret);
            // The dialog is shown after the lock is released, so the user prompt does not block
            // other lock file writers.
            string disp = UnlockFailureMessage(ret);
            if (!string.IsNullOrEmpty(disp))
            {
                DispMsg(disp);
            }

            // 企業環境利用モードにおいて遠隔操作サーバからのロック解除要求は常に失敗として扱う
            return (ret == 0) && (entNetflag == false);
        }
        /// <summary>
        /// Returns false only when the release user still exists and has neither flag bit 0x0002
        /// (disabled) nor 0x0010 (locked out). A missing user counts as deleted.
        /// </summary>
        private static bool IsUnlockAccountDelete(IWindowsOperateController controller, string releaseUser)
        {
            var userPropertys = controller.GetUserProperties(controller.GetAllUserName());
            if (userPropertys.Exists(x => x["Name"].ToString() == releaseUser))
            {
                if (userPropertys.Exists(x => x["Name"].ToString() == releaseUser && ((int)x["UserFlags"] & 0x0002) != 0x0002 && ((int)x["UserFlags"] & 0x0010) != 0x0010))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the message in the active user session through DispMsg.exe. Failure is logged
        /// only. A quote in the message would break the /MSG argument.
        /// </summary>
        private static void DispMsg(string message)
        {
            System.Reflection.MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "DispMsg() message = {0}", message);

            string title = string.Format("[{0}] - {1}", NcProperty.GetProperty("Product.DisplayName"), NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "RUA-6604"));
            string fileName = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
            string args = string.Format(" /TITLE \"{0}\" /MSG \"{1}\" /ICON INFORMATION /BTNOK", title, message);
            int ret = 0;

            if (AgentManager.CreateProcessAtActiveSession(fileName, args, true, out ret))
            {
                NcLogger.Trace(mb, "DispMsg() メッセージ表示に成功。");
                return;
            }

            NcLogger.Error(mb, "DispMsg() メッセージ表示に失敗。結果：{0}", ret);
        }

        /// <summary>
        /// -3 maps to the admin account message, -4 to the temporary account message, any other
        /// negative to the generic one. Zero or positive returns null, so no dialog is shown.
        /// </summary>
        private static string UnlockFailureMessage(int ret)
        {
            string message = null;
            var cultureInfo = NcCultureInfo.CurrentCulture;
            if (ret == -3)
            {
                message = NcMessage.GetMessage(cultureInfo, "RUA-6601");    // 管理アカウント削除時にエラー発生
            }
            else if (ret == -4)
            {
                message = NcMessage.GetMessage(cultureInfo, "RUA-6602");    // 一時アカウント削除時にエラー発生
            }
            else if (ret < 0)
            {
                message = NcMessage.GetMessage(cultureInfo, "RUA-6603");    // ロック解除処理異常終了
            }
            return message;
        }

        #endregion

        #region データ消去

        /// <summary>
        /// Deletes the configured folders, writes a timestamped result CSV, records the outcome in
        /// lock file fields 4 to 7, and reports type 10. Returns true for any ret other than 0.
        /// </summary>
        private static bool DeleteBody(McFunctionStateResponseData mfsData)
        {
            System.Reflection.MethodBase mb = MethodBase.GetCurrentMethod();
            List<string> deleteResult = new List<string>();

            NcLogger.Trace(mb, "DeleteBody() call...");

            bool ncLoggerTraceLevel = NcLogger.ValidDebug();

            int ret = 0;
            System.IO.Stream resultStream = null;
            DateTime dt = DateTime.Now;

            var datPath = BzEnvironment.MakeManagePath(LOCK_DAT);
            var csvPath = BzEnvironment.MakeManagePath(LOCK_CSV);
            var reultPath = BzEnvironment.MakeManagePath(DELETE_RESULT_CSV, dt.ToString(DELETE_RESULT_FORMAT));

            string error = "";

            List<string> deleteDirectoyPath = null;
            // Without server data the paths come from local policy. A policy failure leaves the
            // list null, and ToArray then throws inside the try below, which sets ret to a failure.
            if (mfsData == null)
            {//高グループ端末設定(グループ無効)
                try
                {
                    var value = BzManagePolicy.GetPolicyValues("DeleteFunctionDirectoryPath");
                    if (value != null)
                    {
                        deleteDirectoyPath = new List<string>(value);
                        if (ncLoggerTraceLevel)
                        {
                            foreach (var dpath in value)
                            {
                                NcLogger.Debug(mb, "[Policy]DeletePath = {0}", dpath);
                            }
                        }
                    }
                }
                catch
                {
                    NcLogger.Warning(mb, "GetPolicyValues() fails.");
                }
            }
            else
            {//高グループ端末設定(グループ有効)
                deleteDirectoyPath = new List<string>();
                if (mfsData.ExExistFlag == "1")
                {
                    // Server-supplied paths are de-duplicated while keeping first-seen order.
                    foreach (var ex in mfsData.MfStateExList.FindAll(data => { return data.MfKey.Equals("DeletePath"); }))
                    {
                        if (!deleteDirectoyPath.Contains(ex.MfValue))
                            deleteDirectoyPath.Add(ex.MfValue);
                    }
                    if (ncLoggerTraceLevel)
                    {
                        deleteDirectoyPath.ForEach(x => NcLogger.Debug(mb, "[MfStatus]DeletePath = {0}", x));
                    }
                }
            }

            try
            {
                if (!Directory.Exists(System.IO.Path.GetDirectoryName(reultPath)))
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(reultPath));

                deleteObj.AcquireWriterLock(-1);
                // 結果ファイルのストリームを開く(3回試行)
                // 既に存在する場合は、場合は1秒待つ
                for (int retry = 3; resultStream == null && retry > 0; retry--)
                {
                    if (!File.Exists(reultPath))
                    {
                        resultStream = File.Open(reultPath, FileMode.OpenOrCreate, FileAccess.Write);
                    }
                    else
                    {
                        Thread.Sleep(1000);
                        dt = DateTime.Now;
                        reultPath = BzEnvironment.MakeManagePath(DELETE_RESULT_CSV, dt.ToString(DELETE_RESULT_FORMAT));
                    }
                }

                if (resultStream == null)
                {
                    // If no free name is found, the delete still runs, but its CSV output is
                    // discarded.
                    resultStream = Stream.Null;
                }
                else
                {
                    NcLogger.Trace(mb, "DeleteResult.csv create! {0}", reultPath);
                }

                // ret convention used below: negative means failure, 0 means deleted, 1 means
                // nothing to delete.
                ret = BzEnvironment.GetWindowsOperateController().Delete(resultStream, ref deleteResult, ref error, deleteDirectoyPath.ToArray());
                if (ret < 0)
                {
                    NcLogger.Error(mb, "DeleteBody() Failed.");
                }
            }
            catch (Exception ex)
            { NcLogger.Error(ex); ret = -1; }
            finally
            {
                // The delete lock is released before the lock file is touched. The two locks are
                // therefore never held together.
                deleteObj.ReleaseWriterLock();
                if (resultStream != null && resultStream.CanWrite)
                    resultStream.Close();
            }

            try
            {
                lockObj.AcquireWriterLock(-1);

                // Lock.dat読み込み
                List<string> data1 = ReadLockDatFile(datPath);
                List<string> logline1 = new List<string>(data1[0].Split(','));     // Lock.datのLine1を配列に格納
                List<string> logline2 = new List<string>(data1[1].Split(','));     // Lock.datのLine2を配列に格納

                logline1[4] = ret < 0 ? "2" : "1"; //データ削除処理結果
                // Mapping from ret to field 5: 1 gives "1", 0 gives "0", and anything else gives
                // "2". For example, ret -2 gives field 4 "2" and field 5 "2".
                logline1[5] = ret == 1 ? "1" : ret == 0 ? "0" : "2"; //削除対象なしの場合
                logline1[6] = mfsData != null ? "1" : "0";              // 無効の場合
                // Stored as DateTime.ToBinary, which keeps the DateTimeKind so the value
                // round-trips through FromBinary.
                logline1[7] = dt.ToBinary().ToString(); //データ削除処理完了日時

                WriteLockDatFile(csvPath, datPath, new List<string>() { string.Join(",", logline1.ToArray()), string.Join(",", logline2.ToArray()) });
            }
            finally
            {
                lockObj.ReleaseWriterLock();
            }

            //データ消去の実行結果を著改サーバに送る
            try
            {
                if (mfsData == null)
                {
                    NcLogger.Trace(mb, "DeleteBody() mfsData = null");
                    // Local policy runs are reported under FunctionalId 5500 and ReferencesId 300,
                    // because the server needs an identity for the log.
                    mfsData = new McFunctionStateResponseData();
                    mfsData.FunctionalId = 5500L;
                    mfsData.ReferencesId = 300;
                }

                if (mfsData != null)
                {
                    RestrictionResultRequestData info = new RestrictionResultRequestData();
                    info.Type = 10;
                    info.Status = 0;    //0 無効

                    // A blank status string is sent when ret is positive, meaning there was
                    // nothing to delete.
                    info.StatusString = ret < 0 ? "3" : ret == 0 ? "2" : " ";
                    SecurityOperationLog securityOperationLog = new SecurityOperationLog();
                    securityOperationLog.FunctionalId = mfsData.FunctionalId;
                    securityOperationLog.ReferencesId = mfsData.ReferencesId;
                    securityOperationLog.Date = dt;
                    securityOperationLog.Status = info.StatusString;
                    securityOperationLog.UserName = Environment.MachineName;
                    info.securityOperationLogList.Add(securityOperationLog);

                    SecurityOperationLogKey securityOperationLogKey = new SecurityOperationLogKey();
                    securityOperationLogKey.ExInfoKey = "DeletePath";
                    securityOperationLog.ExInfoDic.Add(securityOperationLogKey);

                    List<SecurityOperationLogEx> ex = securityOperationLogKey.SecurityOperationLogExList;
                    int statusCode = 0;
                    int lastStatusCode = 0;
                    int cnt = 0;

                    if (deleteResult != null && deleteResult.Count > 0)
                    {
                        foreach (var l in deleteResult)
                        {
                            // Each result line is tab-separated. values[0] is a status code and
                            // values[2] is a path, so a line with fewer than 3 fields throws and
                            // skips the whole report.
                            var values = l.Split(new string[] { "\t" }, StringSplitOptions.None);
                            NcLogger.Trace(mb, "[{0}/{1}][{2}]", cnt, deleteResult.Count, l);

                            // Code "9" only advances the counter and is not reported.
                            if ("9" == values[0])
                            {//カウントのみ終了した
                                cnt++;
                                continue;
                            }

                            if (values[0] == "1")
                            { //警告
                                if (lastStatusCode == 0)
                                    lastStatusCode = 1;
                            }
                            else if (values[0] == "2")
                            { //エラー
                                if (lastStatusCode != 2)
                                    lastStatusCode = 2;
                            }

                            // 判子
                            if ("0" == values[0])
                            {//正常　⇒　でも、lastStatusCodeの状態から
                                statusCode = 0;
                            }
                            else if ("1" == values[0])
                            {//警告　⇒　強制
                                statusCode = 1;
                            }
                            else if ("2" == values[0])
                            {//エラー　⇒　エラー
                                statusCode = 2;
                            }
                            else if ("3" == values[0])
                            {//スキップ　⇒　正常
                                statusCode = 0;
                            }
                            else
                            {//その他　⇒　対象外
                                continue;
                            }

                            SecurityOperationLogEx exStatus = new SecurityOperationLogEx();
                            exStatus.NumValue = statusCode;
                            exStatus.StringValue = values[2].Trim();
                            ex.Add(exStatus);
                            cnt++;
                        }

                    }

                    RestrictionUpdate(info);
                }
            }
            catch (Exception ex)
            { NcLogger.Error(ex); }

            return (ret == 0) ? false : true;
        }

        #endregion

        #region データ抹消

        /// <summary>
        /// Wipes the encrypted volumes, records the outcome in lock file fields 8 to 11, and
        /// reports type 11. Returns true only when ret is 0.
        /// </summary>
        private static bool WipeBody(McFunctionStateResponseData mfsData)
        {
            System.Reflection.MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "WipeBody() call...");

            int ret = 0;

            var datPath = BzEnvironment.MakeManagePath(LOCK_DAT);
            var csvPath = BzEnvironment.MakeManagePath(LOCK_CSV);

            string error = "";

            // Despite the name, this is true whenever server data is present.
            bool isFunctionalInvalid = (mfsData != null) ? true : false; //機能が無効？

            try
            {
                lockObj.AcquireWriterLock(-1);

                // Lock.dat読み込み
                List<string> data1 = ReadLockDatFile(datPath);     // Lock.datを配列に格納
                // The wipe runs under the lock file writer lock, so the lock is held for the whole
                // wipe.
                ret = BzEnvironment.GetWindowsOperateController().Wipe(ref error);

                // エラー記録
                if (ret != 0 && error.Length > 0)
                {
                    foreach (string errorLine in error.Split('|'))
                    {
                        NcLogger.Error(mb, errorLine);
                    }
                }
                else if (ret == 1)
                {
                    NcLogger.Warning(mb, "The encryption volume was not found.");
                }

                DateTime dt = DateTime.Now;

                List<string> logline1 = new List<string>(data1[0].Split(','));     // Lock.datのLine1を配列に格納
                List<string> logline2 = new List<string>(data1[1].Split(','));     // Lock.datのLine2を配列に格納
                logline1[8] = (ret != 0) ? "2" : "1"; //データ抹消処理結果
                logline1[9] = "0";               //データ削除対象なし  ここではしない
                logline1[10] = isFunctionalInvalid ? "1" : "0";            //抹消対象機器製作物なし  機能無効ならば0
                logline1[11] = dt.ToBinary().ToString(); //データ抹消処理完了日時

                WriteLockDatFile(csvPath, datPath, new List<string>() { string.Join(",", logline1.ToArray()), string.Join(",", logline2.ToArray()) });


                //データ抹消の実行結果を著改サーバに送る
                try
                {
                    RestrictionResultRequestData info = new RestrictionResultRequestData();
                    info.Type = 11;
                    info.Status = 0;    //0 無効
                    // Status pairs depend on the source: local runs use 0/1 and server runs use
                    // 2/3, with the higher value meaning failure.
                    info.StatusString = (mfsData == null) ? (ret != 0) ? "1" : "0"
                                                          : (ret != 0) ? "3" : "2";

                    SecurityOperationLog securityOperationLog = new SecurityOperationLog();
                    if (mfsData == null)
                    {
                        // Local runs use ReferencesId 200, which is distinct from the 300 used by
                        // local delete.
                        securityOperationLog.FunctionalId = 5500L;
                        securityOperationLog.ReferencesId = 200;
                    }
                    else
                    {
                        securityOperationLog.FunctionalId = mfsData.FunctionalId;
                        securityOperationLog.ReferencesId = mfsData.ReferencesId;
                    }
                    securityOperationLog.Date = dt;
                    securityOperationLog.Status = (mfsData == null) ? (ret != 0) ? "1" : "0"
                                                                    : (ret != 0) ? "3" : "2";
                    securityOperationLog.UserName = Environment.MachineName;
                    info.securityOperationLogList.Add(securityOperationLog);

                    RestrictionUpdate(info);
                }
                catch (Exception ex)
                { NcLogger.Error(ex); }

                // The return happens inside try, and finally still releases the lock.
                return (ret == 0) ? true : false;
            }
            finally
            {
                lockObj.ReleaseWriterLock();
            }
        }

        #endregion

    }
}
