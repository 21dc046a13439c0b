/*
 * Uploads alert files and Perset.inf change logs to the server, collects finished DTK log files,
 * calls functions exported by the native NcLibc.dll, and stores option and license values from
 * periodic-report responses. NotifyAlertUploadFailed updates the static alert retry counter,
 * interval and stop flag, and UploadAlert deletes local alert files only after the server accepts
 * them, so failed files stay for the next call. Every native wrapper checks the static ncLibC
 * handle, which only LoadNcLibCLibrary sets, and looks up its export by name on each call;
 * FreeNcLibCLibrary sets the handle back to zero. SaveTenantOption and CheckTenantOptionInfo both
 * store options through SaveOptionInfo and use the cached _tempPIC to decide when
 * CheckProductOption runs again.
 */
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Auth;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.Net;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Management;

namespace Melvato.BzProduct.Process.Agent
{
    public partial class AgentManager
    {
        #region Alertアップロードエラー再送

        /// <summary>
        /// Alertアップロードのリトライ回数を設定する。
        /// </summary>
        public static void NotifyAlertUploadFailed()
        {

            // -10が設定されている場合は、設定を初期化する。
            if (alertUploadErrorRetryStopCount == -10)
            {
                // When the counter holds the -10 marker, InitAlertUploadRetryStop resets it and
                // execution falls through to the range check below, so the reset and the first
                // counted attempt happen in the same call. The trace adds one to the counter, so a
                // counter of 5 is logged as a maximum of 6.
                InitAlertUploadRetryStop();
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "NotifyAlertUploadFailed() 設定を初期化 UploadRetryMax = {0}", alertUploadErrorRetryStopCount + 1);
            }

            // ポリシーで定義したリトライ回数を超えていない場合
            if (alertUploadErrorRetryStopCount > 0)
            {
                // The interval is stored one below the policy value: the default 10 is kept as 9.
                // The next trace adds one again so the log shows the policy value itself.
                alertUploadErrorRetryInterval = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Retry/AlertUploadRetryInterval", 10) - 1;
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "AlertUploadRetryIntervalのポリシー値:{0}", alertUploadErrorRetryInterval+1);
                int retryMax = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Retry/AlertUploadRetryMax", 6);
                // The attempt number is the policy maximum minus the counter before it is
                // decremented. With AlertUploadRetryMax at 6 and the counter at 5 the log reads 1
                // of 6, at counter 4 it reads 2 of 6, and so on until the counter reaches 0.
                NcLogger.Information(MethodBase.GetCurrentMethod(), "NotifyAlertUploadFailed() Alertアップロードを実施（実施回数：{0}回／{1}回）", retryMax - alertUploadErrorRetryStopCount, retryMax);
                // Each call with a positive counter uses up one attempt and clears the stop flag.
                // Once the counter is 0 or below, and not -10, the else branch sets the flag and
                // leaves the counter unchanged.
                alertUploadErrorRetryStopCount--;
                alertUploadErrorRetryStopFlag = false;
            }
            else
            {
                // ポリシーで定義したリトライ回数を超えた場合
                alertUploadErrorRetryStopFlag = true;
                // The counter is not touched here, so every later call lands in this branch again
                // until the counter is set back to -10 or to a value above 0.
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "NotifyAlertUploadFailed()  Alertアップロードリトライ回数の上限となったため、次回定期報告時にアップロードを行う");

            }

        }
        #endregion

        #region アラートデータアップロード
        /// <summary>
        /// Discards the web-error detail and returns only the success flag of the overload below.
        /// </summary>
        public static bool UploadAlert()
        {
            var isWebError = false;
            return UploadAlert(out isWebError);
        }



        /// <summary>
        /// Works in two phases: alert files held on the VDI backup server are sent first, then the
        /// files in the local Pref\Alert\Upload directory. Only the local phase sets the return
        /// value and isWebError. A failed or throwing backup phase is logged, and the method goes
        /// on to the local files. A true result also covers the case where there was nothing to
        /// send.
        /// </summary>
        public static bool UploadAlert(out bool isWebError)
        {
            isWebError = false;
            var mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "UploadAlert() 処理を開始。");
            var uploadIf = new UploadIF();
            // VDI環境で実行している場合は退避先のアラートを収集
            if (BzEnvironment.IsVdiEnvironment())
            {
                try
                {
                    // The finally block calls DisconnectBackupServer even when ConnectBackupServer
                    // returns false or throws, so every VDI call ends with a disconnect attempt.
                    if (VDIDataControlLogic.ConnectBackupServer())
                    {
                        List<string> backupAlertFilePathList = VDIDataControlLogic.GetBackupAlertFiles();
                        if (backupAlertFilePathList.Count > 0)
                        {
                            // The device ID is written into the backup CSV files before they are
                            // sent. Local files get the same step below, but only in VDI
                            // environments.
                            uploadIf.FillDeviceIdToAlertCsv(backupAlertFilePathList);
                            if (uploadIf.UploadAlert(backupAlertFilePathList).IsSuccess())
                            {
                                NcLogger.Information(mb, "UploadAlert() 退避先アラートのアップロードに成功");
                                // Backup files are deleted only after the server accepts the whole
                                // batch. If the upload fails they remain on the backup server for
                                // the next call.
                                foreach (var path in backupAlertFilePathList)
                                {
                                    FileUtil.DeleteFile(path);
                                }
                            }
                            else
                            {
                                NcLogger.Trace(mb, "UploadAlert() 退避先アラートのアップロードに失敗");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the backup phase are logged and swallowed here, so they never
                    // change the result of the local phase.
                    NcLogger.Error(ex);
                }
                finally
                {
                    VDIDataControlLogic.DisconnectBackupServer();
                }
            }

            try
            {
                // Agent内のアラートアップロードディレクトリのパスを取得
                string alertUploadPath = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\Alert\Upload";

                // ディレクトリが存在しない場合は処理を抜ける
                if (!FileUtil.ExistDirectory(alertUploadPath))
                {
                    NcLogger.Trace(mb, "UploadAlert() アップロード対象のディレクトリが存在しないため何もしない。");
                    // A missing directory counts as success: true is returned with isWebError
                    // still false, because there is nothing to upload.
                    return true;
                }

                // ディレクトリ内のファイルをすべて取得する
                string[] filePaths = Directory.GetFiles(alertUploadPath);
                // ファイルが格納されていない場合、処理を抜ける
                if (filePaths == null || filePaths.Length == 0)
                {
                    NcLogger.Trace(mb, "UploadAlert() アップロード対象のファイルが存在しないため何もしない。");
                    return true;
                }

                //List<string>に変換
                List<string> filePathList = new List<string>();
                // filePaths holds only the top-level files of the directory, because
                // Directory.GetFiles without a SearchOption does not look into subdirectories. All
                // of them go to the server together in one request.
                filePathList.AddRange(filePaths);

                // In VDI environments the device ID is written into the local CSV files before the
                // upload. Outside VDI the files are sent as they are.
                if (BzEnvironment.IsVdiEnvironment())
                {
                    // デバイスIDをCSVに書き込む
                    uploadIf.FillDeviceIdToAlertCsv(filePathList);
                }

                //サーバ通知メソッドを実行し、結果を格納する。
                BzResponse result = uploadIf.UploadAlert(filePathList);

                //成功した場合
                if (result.IsSuccess())
                {
                    //ローカルファイルを削除
                    foreach (string path in filePathList)
                    {
                        // Files are deleted only after success. A failed upload leaves every file
                        // in place, and the next call sends them again together with any new ones.
                        FileUtil.DeleteFile(path);
                    }

                    return true;
                }

                //何らかの原因で失敗した場合
                NcLogger.Trace(mb, "UploadAlert() アラートのファイルアップロードに失敗");
                // IsAbortedError decides whether the caller sees this failure as a web error. Any
                // other rejection returns false with isWebError left false.
                isWebError = result.IsAbortedError();
                return false;

            }
            catch (Exception e)
            {
                NcLogger.Error(mb, "UploadAlert() 処理の実行中に例外が発生。内容：{0}", e.Message);
                // An exception, for example while listing the directory, returns false with
                // isWebError still false, and the files stay for the next call.
                return false;
            }
        }
        #endregion

        #region Perset
        /// <summary>
        /// Perset.infの更新ログ情報をアップロードし、必要に応じ更新/設定を行う。
        /// </summary>
        /// <returns>true:アップロード成功、false:未実施または失敗</returns>
        public static bool UploadPersetLogs()
        {
            var ret = false;
            var mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "UploadPersetLogs() 処理を開始。");

            var uploadIf = new UploadIF();
            try
            {
                string persetPath = "";
                // The upload happens only when CheckPersetUpdate reports a change. That method
                // also returns the Perset.inf path, which is needed below to record the file's
                // timestamp.
                if (CheckPersetUpdate(out persetPath))
                {
                    // アップロード
                    BzResponse response = uploadIf.UploadPerset(BzEnvironment.GetMyDeviceID(), BzEnvironment.GetMyVersion().ToViewString());
                    if (response.IsSuccess())
                    {
                        try
                        {
                            // The file's last write time is stored in the same yyyy/MM/dd HH:mm:ss
                            // format that CheckPersetUpdate compares against, so later calls see
                            // no change until the file is written again. If this registry write
                            // fails the upload still counts as a success, and the next call
                            // uploads again because the stored value did not change.
                            string fileLastUpdate = File.GetLastWriteTime(persetPath).ToString("yyyy/MM/dd HH:mm:ss");
                            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "PersetLastUpdate", fileLastUpdate);
                        }
                        catch (Exception setEx)
                        {
                            NcLogger.Error(mb, "UploadPersetLogs() Perset.infの最終更新日時を保存する処理に失敗。内容：{0}", setEx.Message);
                        }
                        NcLogger.Information(mb, "UploadPersetLogs() Perset.infの更新に成功。");
                        ret = true;
                    }
                    else
                    {
                        NcLogger.Error(mb, "UploadPersetLogs() Perset.infの更新に失敗。内容：{0}", response.GetMessage(""));
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(mb, "UploadPersetLogs() 処理の実行中に例外が発生。内容：{0}", ex.Message);
            }
            // ret stays false when nothing changed, when the server rejects the upload, or when an
            // exception occurs, so a false result alone does not say which case it was.
            return ret;
        }

        /// <summary>
        /// Perset.infの更新有無と保管場所を判定する。
        /// </summary>
        /// <param name="persetPath">Perset.inf格納先パス</param>
        /// <returns>true:更新あり、false:更新なし</returns>
        private static bool CheckPersetUpdate(out string persetPath)
        {
            var mb = MethodBase.GetCurrentMethod();
            // persetPath is cleared first so it has a defined value on every return, including the
            // exception path.
            persetPath = "";
            try
            {
                // IT推進員情報からPerset.inf格納先取得
                string registrySubKey = NcPolicy.GetValue("/Installer/RegistryKey/ITRInstall");
                string registryValue = "infPath";
                // The value read from infPath is used as a file path: it is checked with ExistFile
                // and its last write time is read below.
                string persetFolder = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, registrySubKey, registryValue);
                // The path is handed back even when the file turns out to be missing, in which
                // case the method returns false.
                persetPath = persetFolder;
                NcLogger.Trace(mb, "ローカルのPerset.inf格納先：{0}", persetFolder);
                if (!FileUtil.ExistFile(persetFolder))
                {
                    NcLogger.Trace(mb, "CheckPersetUpdate() Perset.infが存在しません。");
                    return false;
                }
                // Perset.infの更新日時を取得
                string registryLastWriteTime = "";
                if (RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "PersetLastUpdate"))
                {
                    registryLastWriteTime = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "PersetLastUpdate");
                }
                // Timestamps are compared as strings at one-second resolution, so a rewrite within
                // the same second as the stored time counts as unchanged. A missing registry value
                // leaves an empty string, which never equals a formatted time, so an existing file
                // is reported as updated when nothing has been stored yet.
                string fileLastWriteTime = File.GetLastWriteTime(persetFolder).ToString("yyyy/MM/dd HH:mm:ss");
                NcLogger.Trace(mb, "レジストリの最終更新日時：{0}", registryLastWriteTime);
                NcLogger.Trace(mb, "ファイルの最終更新日時：{0}", fileLastWriteTime);
                if (registryLastWriteTime == fileLastWriteTime)
                {
                    NcLogger.Trace(mb, "CheckPersetUpdate() Perset.infは更新されていません。");
                    return false;
                }
                else
                {
                    //レジストリに更新日時が登録されていない場合や、ファイルの更新日時と異なる場合、更新があったと判定
                    NcLogger.Trace(mb, "CheckPersetUpdate() Perset.infは更新されています。");
                    return true;
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(mb, "CheckPersetUpdate() 処理の実行中に例外が発生。内容：{0}", ex.Message);
                // Any exception reports no update, so UploadPersetLogs skips the upload for that
                // call.
                return false;
            }
        }

        #endregion

        #region DTKログ作成/取得

        /// <summary>
        /// DTKのログを作成する。
        /// </summary>
        /// <param name="kind">作成対象のログ</param>
        /// <returns>作成したログのパス</returns>
        public static List<string> MakeDTKLogs(DTKLogKind kind, string workPath)
        {
            // ログの取得先
            string logPath = workPath + @"\SAVE";
            // Returns null, not an empty list, when the SAVE directory is missing. If files exist
            // but none match and no BZAG_OPELOG files are found, an empty list is returned
            // instead.
            if (!FileUtil.ExistDirectory(logPath))
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "MakeDTKLogs() DTKログの格納先がみつかりません。");
                return null;
            }
            // ログファイルのみ取得
            string[] files = Directory.GetFiles(logPath, "*", SearchOption.AllDirectories);
            // Files at any depth under SAVE count here. An empty tree returns null before the
            // BZAG_OPELOG folder is checked, so those logs are not collected in that case either.
            if (files.Length == 0)
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "MakeDTKLogs() ログが出力されていない。");
                return null;
            }

            // 編集対象のファイルを抽出
            List<KeyValuePair<string, DateTime>> fileUpdateList = new List<KeyValuePair<string, DateTime>>();
            // Each file is paired with its LastWriteTime so the list can be ordered by age at the
            // end. A file is taken when its name differs from the policy's plain log file name and
            // contains the policy's finish marker, so the file named exactly as the plain log is
            // left out.
            foreach (string file in files)
            {
                // ファイル名取得
                string fileName = Path.GetFileName(file);
                // 操作ログ(終了したもの)
                if (kind == DTKLogKind.Operation)
                {
                    // 操作ログ情報のファイル名
                    if (fileName.CompareTo(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLog")) != 0 &&
                        fileName.Contains(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLogFinish")))
                    {
                        FileInfo fi = new FileInfo(file);
                        KeyValuePair<string, DateTime> ret = new KeyValuePair<string, DateTime>(file, fi.LastWriteTime);
                        fileUpdateList.Add(ret);
                    }
                }
                else if (kind == DTKLogKind.Prohibition)
                {
                    // 禁止ログ情報のファイル名
                    if (fileName.CompareTo(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/ProhibitionLog")) != 0 &&
                        fileName.Contains(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/ProhibitionLogFinish")))
                    {
                        FileInfo fi = new FileInfo(file);
                        KeyValuePair<string, DateTime> ret = new KeyValuePair<string, DateTime>(file, fi.LastWriteTime);
                        fileUpdateList.Add(ret);
                    }
                }
                else if (kind == DTKLogKind.All)
                {
                    // 操作ログ情報のファイル名
                    if (fileName.CompareTo(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLog")) != 0 &&
                        fileName.Contains(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLogFinish")))
                    {
                        // For All, the operation test runs first and the prohibition test runs
                        // only in the else branch, so a file that matches both is added once.
                        FileInfo fi = new FileInfo(file);
                        KeyValuePair<string, DateTime> ret = new KeyValuePair<string, DateTime>(file, fi.LastWriteTime);
                        fileUpdateList.Add(ret);
                    }
                    // 禁止ログ情報のファイル名
                    else if (fileName.CompareTo(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/ProhibitionLog")) != 0 &&
                        fileName.Contains(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/ProhibitionLogFinish")))
                    {
                        FileInfo fi = new FileInfo(file);
                        KeyValuePair<string, DateTime> ret = new KeyValuePair<string, DateTime>(file, fi.LastWriteTime);
                        fileUpdateList.Add(ret);
                    }
                }
            }

            // 禁止ログ以外の場合は、BZAG_OPELOGのログも追加で取得
            if (kind != DTKLogKind.Prohibition)
            {
                // For every kind except Prohibition, all files at any depth under
                // ProgramData\Pref\BZAG_OPELOG are added without a name filter. If that folder is
                // missing it is skipped.
                logPath = Path.Combine(NcEnvironment.ProgramDataDirectoryPathName, string.Format(@"Pref\BZAG_OPELOG\"));
                if (FileUtil.ExistDirectory(logPath))
                {
                    // ログファイルのみ取得
                    files = null;
                    files = Directory.GetFiles(logPath, "*", SearchOption.AllDirectories);
                    if (files.Length > 0)
                    {
                        foreach (string file in files)
                        {
                            FileInfo fi = new FileInfo(file);
                            KeyValuePair<string, DateTime> ret = new KeyValuePair<string, DateTime>(file, fi.LastWriteTime);
                            fileUpdateList.Add(ret);
                        }
                    }
                }
            }
            // ログの出力時刻でソート
            fileUpdateList.Sort((a, b) => a.Value.CompareTo(b.Value));

            // 古いログから抽出
            List<string> srcFiles = new List<string>();
            // After the ascending sort by LastWriteTime the oldest file comes first. List.Sort is
            // not stable, so files with equal times may come in any order. Only the paths are
            // returned, without their times.
            foreach (KeyValuePair<string, DateTime> src in fileUpdateList)
            {
                srcFiles.Add(src.Key);
            }
            return srcFiles;
        }

        #endregion

        #region NcLibCネイティブライブラリのロード、アンロード
        /// <summary>
        /// Loads NcLibc.dll and runs its BZNL_Initialize export. The module handle is kept in the
        /// static ncLibC, which every wrapper below checks before calling into the DLL. A call made
        /// while the DLL is already loaded returns true without initializing again.
        /// </summary>
        public static bool LoadNcLibCLibrary()
        {
            var mb = MethodBase.GetCurrentMethod();
            if (ncLibC != IntPtr.Zero)
            {
                NcLogger.Information(mb, "既にDLLがロードされています。");
                return true;
            }
            ncLibC = LoadLibrary("NcLibc.dll");
            // A failed LoadLibrary leaves ncLibC at zero, so the wrappers below report the DLL as
            // not loaded.
            if (ncLibC == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLのロードに失敗しました。");
                return false;
            }
            IntPtr proc = GetProcAddress(ncLibC, "BZNL_Initialize");
            if (proc == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLに関数が見つかりません。");
                // When the export is missing, or BZNL_Initialize returns nonzero, the library is
                // freed and the handle reset. A later call then tries a full load again instead of
                // finding a module that was loaded but not initialized.
                FreeLibrary(ncLibC);
                ncLibC = IntPtr.Zero;
                return false;
            }
            BZNL_Initialize_Delegate func = (BZNL_Initialize_Delegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(BZNL_Initialize_Delegate));
            var ret = func();
            // Only a return value of 0 from BZNL_Initialize counts as success.
            if (ret != 0)
            {
                NcLogger.Error(mb, "初期化処理に失敗しました。");
                FreeLibrary(ncLibC);
                ncLibC = IntPtr.Zero;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Calls BZNL_Terminate if the DLL exports it, then frees the module even if that export is
        /// missing. The handle is reset to zero so that LoadNcLibCLibrary can load again and the
        /// wrappers stop calling into the freed module.
        /// </summary>
        public static void FreeNcLibCLibrary()
        {
            var mb = MethodBase.GetCurrentMethod();
            if (ncLibC == IntPtr.Zero)
            {
                NcLogger.Information(mb, "DLLがロードされていません。");
                return;
            }
            IntPtr proc = GetProcAddress(ncLibC, "BZNL_Terminate");
            if (proc != IntPtr.Zero)
            {
                BZNL_Terminate_Delegate func = (BZNL_Terminate_Delegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(BZNL_Terminate_Delegate));
                func();
            }
            FreeLibrary(ncLibC);
            ncLibC = IntPtr.Zero;
        }
        #endregion

        #region プロセスパイプ:開始要求
        /// <summary>
        /// Starts target with param through the BZNL_CreateProcessAtActiveSessionW export, passing
        /// isWait through unchanged. ret is -500 when the DLL is not loaded and -505 when the
        /// export is missing, and both cases return false. Otherwise the return value and ret both
        /// come from the native function.
        /// </summary>
        public static bool CreateProcessAtActiveSession(string target, string param, bool isWait, out int ret)
        {
            var mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "CreateProcessAtActiveSession() Start.");

            ret = 0;
            if (ncLibC == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLがロードされていません。");
                ret = -500;
                return false;
            }
            IntPtr proc = GetProcAddress(ncLibC, "BZNL_CreateProcessAtActiveSessionW");
            if (proc == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLに関数が見つかりません。");
                ret = -505;
                return false;
            }
            BZNL_CreateProcessAtActiveSession_Delegate func = (BZNL_CreateProcessAtActiveSession_Delegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(BZNL_CreateProcessAtActiveSession_Delegate));
            return func(target, param, isWait, out ret);
        }

        /// <summary>
        /// 呼び出し元プロセスが、対象プロセスの終了を同期的に待つが、親プロセスを継続する場合は
        /// このメソッドを使用する
        /// </summary>
        /// <param name="target">実行したいファイル</param>
        /// <param name="param">コマンドライン引数</param>
        /// <param name="processHandle">対象プロセスのプロセスハンドル</param>
        /// <returns></returns>
        public static int CreateProcessAtActiveSessionWaitParent(string target, string param, out IntPtr processHandle)
        {
            var mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "CreateProcessAtActiveSessionWaitParent() Start.");

            // processHandle starts as a zero handle so it has a defined value on the error
            // returns. The result is 0 on success, -500 when the DLL is not loaded, -505 when the
            // export is missing, and -70 when the native call returns false.
            processHandle = new IntPtr();

            if (ncLibC == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLがロードされていません。");
                return -500;
            }

            IntPtr proc = GetProcAddress(ncLibC, "BZNL_CreateProcessAtActiveSessionWaitParentW");
            if (proc == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLに関数が見つかりません。");
                return -505;
            }

            BZNL_CreateProcessAtActiveSessionWP_Delegate func = (BZNL_CreateProcessAtActiveSessionWP_Delegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(BZNL_CreateProcessAtActiveSessionWP_Delegate));

            if (func(target, param, out processHandle))
            {
                NcLogger.Information(mb, "BZNL_CreateProcessAtActiveSessionWaitParentW() Success.");
                return 0;
            }
            else
            {
                NcLogger.Error(mb, "BZNL_CreateProcessAtActiveSessionWaitParentW() Error.");
                return -70;
            }
        }
        #endregion

        #region アイドル時間
        /// <summary>
        /// time is set to zero first, so a false return caused by a missing DLL or export leaves it
        /// at 0. Otherwise the value and the result come straight from BZNL_GetUntilShutdownTime,
        /// with no unit conversion here.
        /// </summary>
        public static bool GetUntilShutdownTime(out ulong time)
        {
            var mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "GetUntilShutdownTime() Start.");

            time = 0;
            if (ncLibC == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLがロードされていません。");
                return false;
            }
            IntPtr proc = GetProcAddress(ncLibC, "BZNL_GetUntilShutdownTime");
            if (proc == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLに関数が見つかりません。");
                return false;
            }
            BZNL_GetUntilShutdownTime func = (BZNL_GetUntilShutdownTime)Marshal.GetDelegateForFunctionPointer(proc, typeof(BZNL_GetUntilShutdownTime));
            return func(out time);
        }
        #endregion

        #region スクリーンセーバー
        /// <summary>
        /// スクリーンセーバーが稼働中かどうか。
        /// </summary>
        /// <returns>true:稼働中, false:稼働していない or 不明</returns>
        public static bool IsScreenSaver()
        {
            // A missing DLL and a missing export both return false, the same value as a screen
            // saver that is not running; only the error log tells these cases apart.
            var mb = MethodBase.GetCurrentMethod();
            if (ncLibC == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLがロードされていません。");
                return false;
            }
            IntPtr proc = GetProcAddress(ncLibC, "BZNL_IsScreenSaver");
            if (proc == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLに関数が見つかりません。");
                return false;
            }
            BZNL_IsScreenSaver func = (BZNL_IsScreenSaver)Marshal.GetDelegateForFunctionPointer(proc, typeof(BZNL_IsScreenSaver));
            return func();
        }
        #endregion

        /// <summary>
        /// 退勤時間を取得する (日本時間)。昼休み無視。
        /// </summary>
        /// <param name="formatTime">HH:mm (5文字)</param>
        /// <returns></returns>
        public static bool GetDateTime2Event(ref string formatTime)
        {
            var mb = MethodBase.GetCurrentMethod();

            // 初期化
            formatTime = string.Empty;

            //DLLがロードされていない場合
            if (ncLibC == IntPtr.Zero)
            {
                // formatTime has already been cleared, so every early false return leaves it
                // empty. On the native path the string is passed by ref, and its content is
                // whatever BZNL_GetDateTime2Event leaves in it.
                NcLogger.Error(mb, "DLLがロードされていません。");
                return false;
            }

            //DLL中の関数のアドレスを取得する
            IntPtr proc = GetProcAddress(ncLibC, "BZNL_GetDateTime2Event");

            //関数が見つからない場合
            if (proc == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLに関数が見つかりません。");
                return false;
            }

            //別ドメイン内（アンマネージコード）の関数として扱えるように、delegate型にキャストする
            BZNL_GetDateTime2Event func = (BZNL_GetDateTime2Event)Marshal.GetDelegateForFunctionPointer(proc, typeof(BZNL_GetDateTime2Event));

            //DLL中の関数を実行する
            return func(ref formatTime);
        }


        /// <summary>
        /// 管理者権限を所持しているか判定
        /// </summary>
        /// <returns>true:あり / false:なし</returns>
        public static bool IsAdminUser()
        {
            var mb = MethodBase.GetCurrentMethod();

            // A missing DLL or export returns false, so callers see a user without admin rights
            // rather than an error.
            if (ncLibC == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLがロードされていません。");
                return false;
            }
            IntPtr proc = GetProcAddress(ncLibC, "BZNL_IsAdminUser");
            if (proc == IntPtr.Zero)
            {
                NcLogger.Error(mb, "DLLに関数が見つかりません。");
                return false;
            }
            BZNL_IsAdminUser func = (BZNL_IsAdminUser)Marshal.GetDelegateForFunctionPointer(proc, typeof(BZNL_IsAdminUser));
            return func();
        }

        #region プロパティ

        /// <summary>
        /// 状態情報送信の送信リトライ間隔
        /// </summary>
        public static int TransRate { get; set; }

        /// <summary>
        /// 状態送信間隔
        /// </summary>
        public static int StateInterval { get; set; }

        /// <summary>
        /// USB接続情報チェック間隔
        /// </summary>
        public static int CheckUsbInterval { get; set; }

        #endregion プロパティ

        /// <summary>
        /// テナント内契約の解約時に該当バージョンであれば有効とする。
        /// </summary>
        /// <returns></returns>
        public static bool IsTenantEnd()
        {
            // Passes straight through to BzEnvironment.IsTenantEnd; nothing is cached here.
            return BzEnvironment.IsTenantEnd();
        }

        #region NotifyServer

        #region サーバ送信

        /// <summary>
        /// ROCodeをEnvironmentRespceに保存する。
        /// </summary>
        /// <param name="roCode">ROCODE</param>
        private static void SaveROCode(string roCode)
        {
            // EVに保存する
            BzEnvironment.SetROCode(roCode);
        }

        /// <summary>
        /// LLCodeを設定し、ParmExに書き込みを行う。
        /// </summary>
        /// <param name="llCode">[14Byte固定]NCLL(NetCommunityLicenseLevel) = ライセンス管理用数値（00000000000000-99999999999999）</param>
        private static void SaveLLCode(string llcode)
        {
            // A null code is replaced by an empty string only for the padding below. SetLLCode
            // still receives the argument exactly as it was passed.
            string strLLcode = (llcode == null) ? string.Empty : llcode;

            //LLCodeをEVとParmEXに設定
            BzEnvironment.SetLLCode(llcode);

            //13桁になるように必要なだけ先頭に"@"0x40を足す
            try
            {
                // Codes shorter than 13 characters are left-padded with '@': "12345" gets eight
                // '@' in front to reach 13, and a null or empty code becomes thirteen '@'. Codes
                // of 13 or more characters are written unchanged, because the loop bound 13 -
                // Length is then zero or negative.
                if (strLLcode.Length != 13)
                {
                    //必要な@の数を決定
                    string zeroString = string.Empty;
                    for (int i = 0; i < 13 - strLLcode.Length; i++)
                    {
                        zeroString += "@";
                    }

                    //上記で取得した枚数だけ@を追加する
                    strLLcode = zeroString + strLLcode;
                }

                //不要ないプロセスの作成が発生するので、EVではなくParmExに書き込む処理
                int nfw = ConfigManager.GetBzConfig().SC_SetNFWData(130, Encoding.ASCII.GetBytes(strLLcode));
                // The padded code goes to SC_SetNFWData as ASCII bytes, where Encoding.ASCII turns
                // any non-ASCII character into '?'. A nonzero result is only logged, because the
                // method returns nothing.
                if (nfw != 0)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SaveLLCode() LLCodeをParmExに保存する処理に失敗。結果：{0}", nfw);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SaveLLCode() LLCODEをParmExに保存する際に例外が発生。内容：{0}", e.Message);
            }

        }

        /// <summary>
        /// LLType情報の内容をレジストリに保存する
        /// </summary>
        /// <param name="lltype">LLType情報</param>
        private static void SaveLLType(string lltype)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            string value = string.Empty;
            // A null or empty value falls back to "0", so the LLTYPE registry value always
            // receives some value. A registry failure is logged and swallowed.
            if (!string.IsNullOrEmpty(lltype))
            {
                value = lltype;
                NcLogger.Trace(mb, "LLType({0})を使用する。", value);
            }
            else
            {
                value = "0";
                NcLogger.Trace(mb, "LLType(デフォルト:0)を使用する。");
            }

            try
            {
                RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LLTYPE", value);
                NcLogger.Trace(mb, "LLType:{0}", value);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SaveLLType() LLTypeをレジストリに保存する際に例外が発生。内容：{0}", ex.Message);
            }
        }

        /// <summary>
        /// UsbDetectionAutoPermit情報の内容をレジストリに保存する
        /// </summary>
        /// <param name="mode">UsbDetectionAutoPermit情報</param>
        private static void SaveUsbDetectionAutoPermit(bool permit)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            string value = string.Empty;

            if (permit)
            {
                // The flag is stored in the registry as the string "1" or "0".
                value = "1";
                NcLogger.Trace(mb, "UsbDetectionAutoPermit 使用可能USBの自動登録を行なう。");
            }
            else
            {
                value = "0";
                NcLogger.Trace(mb, "UsbDetectionAutoPermit 使用可能USBの自動登録を行わない。");
            }

            // レジストリから取得識別値
            string get_value = string.Empty;
            try
            {
                // The current registry value is read and traced before the write. A failed read is
                // logged and does not stop the write below.
                get_value = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "UsbDetectionAutoPermit");
                NcLogger.Trace(mb, "UsbDetectionAutoPermit:Get={0}", get_value);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SaveUsbDetectionAutoPermit() UsbDetectionAutoPermitがレジストリから読み込めないため初期値を使用します。内容：{0}", ex.Message);
                get_value = "0";
            }

            // レジストリに保存
            try
            {
                RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "UsbDetectionAutoPermit", value);
                NcLogger.Trace(mb, "UsbDetectionAutoPermit:Set={0}", value);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SaveUsbDetectionAutoPermit() UsbDetectionAutoPermitをレジストリに保存する際に例外が発生。内容：{0}", ex.Message);
            }
        }


        #endregion サーバ送信

        #region オールインフォメーション

        /// <summary>定期報告幸速情報</summary>
        /// <returns>OK/NG</returns>
        public static NcResponse NotifyServerAllInfo()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "NotifyServerAllInfo() 処理を開始。");
            // IsConnecting is set before the thread starts. NotifyMachineStateInformation runs on
            // the thread named NotifyServerManagerThread, and the method returns a success
            // response (true, 0) without waiting for the outcome.
            BlibDataManger.IsConnecting = true;
            NcManager.RunThread("NotifyServerManagerThread", NotifyServerManager.NotifyMachineStateInformation);
            return new NcResponse(true, 0);
        }

        /// <summary>
        /// オールインフォメーションで受け取ったテナントオプションを保存
        /// </summary>
        /// <param name="response">定期報告応答情報</param>
        public static NcResponse SaveTenantOption(PeriodicActivationResponse response)
        {
            // The steps run in order inside one try: service options, the display option list, the
            // ROCode, the USB flag, refreshing ProductInfo, CheckProductOption, and finally
            // caching the PIC. Any exception skips the remaining steps and returns (false, -1000).
            try
            {
                // テナントオプション情報を保存する
                BzTenantOption.SaveOption(response.ServiceOptionList);
                // 各オプション情報を保存
                SaveOptionInfo(response);

                //ROCODEの入っている変数がnullでない場合場合
                if (!String.IsNullOrEmpty(response.RoCode) && RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, NcPolicy.GetValue("/Installer/RegistryKey/HelpDeskMELRIRABase/Agent")))
                {
                    // レジストリにROCODEの内容を格納する
                    SaveROCode(response.RoCode);
                }

                // USBの自動検出モードの内容をレジストリに保存する
                SaveUsbDetectionAutoPermit(response.UsbDetectionAutoPermitFlag);

                // BzProductをサーバーのものに更新する。
                BlibDataManger.ProductInfo = BzEnvironment.GetMyBzProductInfo();

                // 有償会員であるかの判定
                CheckProductOption();
                // _tempPIC records the PIC that CheckProductOption last ran for.
                // CheckTenantOptionInfo compares against it to decide whether to run the check
                // again.
                _tempPIC = BlibDataManger.ProductInfo.PIC;

                return new NcResponse(true, 0);
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                return new NcResponse(false, -1000);
            }
        }
        #endregion オールインフォメーション

        #region 定期報告

        /// <summary>
        /// 受け取ったテナントオプション情報をチェックして、変わっていたら保存しなおす
        /// </summary>
        /// <param name="response"></param>
        public static void CheckTenantOptionInfo(PeriodicActivationResponse response)
        {
            // Unlike SaveTenantOption, this method has no try/catch, so an exception from any step
            // other than the notice send reaches the caller and skips the later steps.
            // SaveOptionInfo and the USB flag are written on every call. The ROCode is written
            // only when IsROCodeChanged reports a change and the installer policy's registry key
            // exists.
            var mb = MethodBase.GetCurrentMethod();

            // テナントオプション情報の更新を確認する（Agentの文言だけ診断修正になった場合等の参照用）
            bool isChanged = BzTenantOption.IsOpitonChanged(response.ServiceOptionList);
            // Only a change reported by IsOpitonChanged saves the service option list again and
            // sends notice 1150. Failures while sending the notice are ignored, so the remaining
            // steps still run.
            if (isChanged)
            {
                // テナントオプション情報を保存する
                BzTenantOption.SaveOption(response.ServiceOptionList);
                try
                {
                    //オプション変更イベント送出
                    AgentInternalNoticeEvent.Send(NcNoticeMessage.NoticeLevel.Info, 1150, "OptionChange Event.");
                }
                catch
                {
                    // ignore
                }
            }

            // 各オプション情報を保存
            SaveOptionInfo(response);

            //ROCodeに内容があり、かつ前回値と比べて異なる場合
            if (BzEnvironment.IsROCodeChanged(response.RoCode) &&
                RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, NcPolicy.GetValue("/Installer/RegistryKey/HelpDeskMELRIRABase/Agent")))
            {
                // レジストリにROCODEの内容を格納する
                SaveROCode(response.RoCode);
            }

            // 変更フラグがたっているか or 初回起動後 or ITP.NET画面で変更があった(agt製品化からの戻り辺り)
            if (isChanged || string.IsNullOrEmpty(_tempPIC))
            {
                // 製品情報を更新
                BlibDataManger.ProductInfo = BzEnvironment.GetMyBzProductInfo();

                // ITP.NET画面で変更（agt製品化からの戻り辺り）
                if (string.IsNullOrEmpty(_tempPIC) || _tempPIC.CompareTo(BlibDataManger.ProductInfo.PIC)  != 0)
                {
                    // 有償会員であるかの判定
                    CheckProductOption();
                    // Reached only when no PIC is cached yet or the refreshed PIC differs from the
                    // cached one. An option change with an unchanged PIC refreshes ProductInfo
                    // without running CheckProductOption again.
                    _tempPIC = BlibDataManger.ProductInfo.PIC;
                }
            }
            else
            {
                // With no option change and a PIC already cached, ProductInfo keeps its previous
                // value.
                NcLogger.Trace(mb, "オプション情報に変更は無し");
            }

            // USBの自動検出モードの内容をレジストリに保存する
            SaveUsbDetectionAutoPermit(response.UsbDetectionAutoPermitFlag);

            // DTKログアップロードURLが変わっていれば保存する
            if (BzEnvironment.IsDtklogUploadUrlChanged(response.DtklogUploadUrl))
            { BzEnvironment.SetDtklogUploadUrl(response.DtklogUploadUrl); }
        }

        /// <summary>
        /// 製品が、ハードウェア(RO) or ソフトウェア(MO) or いずれもか(BO)、管理対象かと、オプションが保存されているかを保存する
        /// </summary>
        /// <param name="response"></param>
        // 各オプション情報を保存
        private static void SaveOptionInfo(PeriodicActivationResponse response)
        {
            // The list is rebuilt from scratch on every call. The display names mapped from the
            // service option codes come first, then the other product display entries from
            // BzEnvironment, and SaveOptionInfoToParmEx receives the whole list.
            BdGenericList<BdStringData> displayOptionList = new BdGenericList<BdStringData>();

            // bzProdductOptionList(レスポンスで受け取った情報は、防疫４用のコードなため、IsOpitonChanged内と同じように、コードから表示文言に変換して保存しなおす必要がある)
            foreach (var epoEventUrl in BzTenantOption.GetDisplayOptionNameList(response.ServiceOptionList))
            {
                displayOptionList.Add(new BdStringData(epoEventUrl));
            }

            foreach (var otherOptionInfo in BzEnvironment.GetMyProductDisplayInfoOther())
            {
                displayOptionList.Add(new BdStringData(otherOptionInfo));
            }

            SaveOptionInfoToParmEx(displayOptionList);
        }

        #endregion 定期報告

        #endregion NotifyServer
    }
}
