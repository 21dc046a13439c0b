/*
 * Backs up and restores this agent's data for a virtual desktop, using a network share whose path
 * is stored in the registry. SaveVdiData copies policy-listed files, logs and an exported registry
 * hive to a per-user folder on that share. At logon, RestoreVdiData retries RestoreVdiDataMain,
 * which either copies Env, Pref and the hive back or, when no saved hive exists, wipes local data,
 * clears the identity values and runs activation again. The static restore flag ties the two paths
 * together: until a restore succeeds, SaveVdiData runs the restore again instead of saving. Every
 * share operation connects first and disconnects in a finally block.
 */
namespace Melvato.BzProduct.Process.Agent
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using Melvato.BzProduct.Common;
    using Melvato.BzProduct.Functional.ServerInterface.Auth;
    using Melvato.BzProduct.Functional.ServerInterface.Interface;
    using Melvato.BzProduct.Functional.ServerInterface.Util;
    using Melvato.Common;
    using Melvato.Net;
    using Melvato.Util;
    using Melvato.Util.Security;
    using Melvato.Util.Util;

    /// <summary>
    /// VDI関連の機能を実装します。
    /// </summary>
    public class VDIDataControlLogic
    {
        #region プロパティ

        /// <summary>
        /// 外部データリスト 取得用XPath。
        /// </summary>
        private const string ExternalDataListPath = "/Virtual/Agent/ExternalDataList/ExternalData";

        /// <summary>
        /// 外部ログリスト 取得用XPath。
        /// </summary>
        private const string ExternalLogListPath = "/Virtual/Agent/ExternalLogList/ExternalLog";

        /// <summary>
        /// 外部データ レジストリ情報 取得用XPath。
        /// </summary>
        private const string ExternalRegListPath = "/Virtual/Agent/ExternalRegList/ExternalReg";

        /// <summary>
        /// 外部データ バックアップ処理 リトライ回数 取得用XPath。
        /// </summary>
        private const string DataSaveRetryCnt = "/Virtual/Agent/ExternalDataSaveRetry";

        /// <summary>
        /// 外部データ リストア処理 リトライ回数 取得用XPath。
        /// </summary>
        private const string DataRestoreRetryCnt = "/Virtual/Agent/ExternalDataRestoreRetry";

        /// <summary>
        /// 復元前にクリアするデータリスト取得用XPath。
        /// </summary>
        private const string DeleteDataListPath = "/Virtual/Agent/DeleteDataList/DeleteData";

        /// <summary>
        /// 外部データ用ルートフォルダ名。
        /// </summary>
        private const string EXTERNAL_ROOT_FOLDER = "IT Policy Navi";

        /// <summary>
        /// VDI データ制御用排他オブジェクト。
        /// </summary>
        private static object vdiDataControl = new object();

        /// <summary>
        /// リストア完了フラグ。<br />
        /// 起動時の復元が完了していない場合には null とする。
        /// </summary>
        private static bool? restoreCompleted = null;

        /// <summary>
        /// リストアスレッド用排他オブジェクト。
        /// </summary>
        private static object lockRestoreCompleted = new object();

        /// <summary>
        /// リストア完了フラグのプロパティ値を取得または設定する。
        /// </summary>
        private static bool IsRestoreCompleted
        {
            // Both null (no restore has run yet) and false read as false, so callers cannot tell
            // "not yet attempted" from "attempted and not finished"; only an explicitly stored
            // true returns true. Reads take no lock.
            get
            {
                return restoreCompleted.HasValue && restoreCompleted.Value;
            }

            set
            {
                // Only writes take the lock; the getter reads the nullable field directly.
                lock (lockRestoreCompleted)
                {
                    restoreCompleted = value;
                }
            }
        }
        #endregion

        #region publicメソッド
        /// <summary>
        /// データ退避処理。
        /// </summary>
        /// <param name="DataSaveFlg">データ退避フラグ</param>
        /// <param name="LogSaveFlg">ログ退避フラグ</param>
        /// <param name="RegSaveFlg">レジストリ退避フラグ</param>
        /// <returns></returns>
        public static NcResponse SaveVdiData(bool DataSaveFlg, bool LogSaveFlg, bool RegSaveFlg)
        {
            // Result codes come from the paths below: no share configured gives a default
            // response; lock busy gives (true, -11005); no logged-on user gives (true, 0); connect
            // failure gives (false, -11001); any exception gives (false, -1000). Every return
            // after TryEnter sits inside the try block, so finally always disconnects and releases
            // the lock.
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "SaveVdiData() Start.");

            // ﾚｼﾞｽﾄﾘから取得した退避先指定が未指定の場合は何もせず返す。
            if (HasExternalProgramDataPath() == false)
            {
                // This return comes before TryEnter, so no lock is held and no Monitor.Exit is
                // needed.
                NcLogger.Trace(mb, "外部データパス指定なし");
                return new NcResponse();
            }

            // TryEnter does not block. If another save already holds the lock, this call returns
            // at once and does not queue; the success flag is true while the code -11005 marks the
            // skip.
            if (!System.Threading.Monitor.TryEnter(vdiDataControl))
            {
                NcLogger.Trace(mb, "SaveVdiData() TryEnter(vdiDataControl) is false.");
                return new NcResponse(true, -11005);
            }

            try
            {
                // Null when the registry share path is empty or no user is logged on; see
                // MakeExternalProgramDataPath.
                string externalSavePath = MakeExternalProgramDataPath();
                if (string.IsNullOrEmpty(externalSavePath))
                {
                    NcLogger.Trace(mb, "ログインユーザが存在しないため、退避は行わない");
                    // Although this return comes before ConnectBackupServer, the finally block
                    // still calls DisconnectBackupServer and releases the lock.
                    return new NcResponse(true, 0);
                }

                // 退避先サーバの接続処理実行
                if (ConnectBackupServer() == false)
                {
                    // エラー終了
                    return new NcResponse(false, -11001);
                }

                // Also true when restoreCompleted is still null, so the first save in a process
                // where the logon restore did not finish runs the restore path instead of saving
                // any data.
                if (IsRestoreCompleted == false)
                {
                    // ログオン時に復元処理が成功しなかった場合、復元を再実行する
                    NcLogger.Information(mb, "起動時の復元が完了していないため、再実行");
                    // An empty device ID leads to the master-image branch. Activation runs first;
                    // if it fails, a default response is returned and the flag stays false, so the
                    // next call tries again.
                    if (string.IsNullOrEmpty(BzEnvironment.GetMyDeviceID()))
                    {
                        // DeviceID取得不能：マスターイメージ
                        if (Activation() == false)
                        {
                            return new NcResponse();
                        }

                        // The boolean from SaveVdiRegistry does not affect the flag: the restore
                        // is marked complete even if the hive export failed.
                        SaveVdiRegistry(externalSavePath);
                        IsRestoreCompleted = true;
                        return new NcResponse();
                    }
                    else
                    {
                        // DeviceID取得可能
                        NcResponse ncRes = RestoreData(externalSavePath);
                        // Only a successful RestoreData sets the flag. A failed response is
                        // returned unchanged, and the following call retries the restore.
                        if (ncRes.IsSuccess())
                        {
                            IsRestoreCompleted = true;
                        }

                        return ncRes;
                    }
                }
                else
                {
                    // データ退避
                    if (DataSaveFlg)
                    {
                        // Reads the index attribute of every ExternalData node. DataSave uses each
                        // index to look up that entry's other attributes.
                        string[] dataSaveList = NcPolicy.GetAttributeValues(ExternalDataListPath, "index");
                        if ((dataSaveList != null) && (dataSaveList.Length > 0))
                        {
                            DataSave(externalSavePath, ExternalDataListPath, dataSaveList);
                            NcLogger.Trace(mb, "VDI データ退避 完了");
                        }
                    }

                    // ログ退避
                    if (!string.IsNullOrEmpty(BzEnvironment.GetMyDeviceID()) && LogSaveFlg)
                    {
                        // Logs are saved only when a device ID exists, even when LogSaveFlg is
                        // set.
                        string[] logSaveList = NcPolicy.GetAttributeValues(ExternalLogListPath, "index");
                        if ((logSaveList != null) && (logSaveList.Length > 0))
                        {
                            // ログ退避
                            DataSave(externalSavePath, ExternalLogListPath, logSaveList);
                            NcLogger.Information(mb, "VDI ログ退避 完了");
                        }
                    }

                    // レジストリ退避
                    if (RegSaveFlg)
                    {
                        // The hive is exported on every call that has the flag set, independent of
                        // the data and log steps.
                        SaveVdiRegistry(externalSavePath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the save steps ends the whole call with -1000. Later steps in
                // the same call are skipped.
                NcLogger.Error(mb, "データ退避処理で例外が発生：{0}", ex.Message);
                NcLogger.Error(ex);
                return new NcResponse(false, -1000);
            }
            finally
            {
                // This runs on every exit after the lock was taken, including paths where
                // ConnectBackupServer was never called or failed.
                DisconnectBackupServer();

                NcLogger.Trace(mb, "排他を開放");
                // Pairs with the successful TryEnter above. Without it, every later save would
                // return -11005.
                System.Threading.Monitor.Exit(vdiDataControl);
            }

            // Reached only after the normal save branch runs to its end.
            return new NcResponse(true, 0);
        }

        /// <summary>
        /// レジストリを退避先にファイルで保存。
        /// </summary>
        /// <param name="externalSavePath">外部データディレクトリパス</param>
        private static bool SaveVdiRegistry(string externalSavePath)
        {
            // Exports HKLM\AppBaseRegistryKey with "reg save" to a local temp file, then copies it
            // to externalSavePath\dstpath\file using the first ExternalRegList entry. With no
            // entry, it returns false without trying. Returns true on the first attempt that
            // succeeds.
            MethodBase mb = MethodBase.GetCurrentMethod();

            // ポリシー情報取得
            string regSaveFile = NcPolicy.GetAttributeValue(ExternalRegListPath, "index");

            if (!string.IsNullOrEmpty(regSaveFile))
            {
                // The root key string that both reg save and reg restore use, e.g. "HKLM\"
                // followed by the agent's base key.
                string regRootName = string.Format("HKLM\\{0}", NcEnvironment.AppBaseRegistryKey);
                string dstPath = NcPolicy.GetAttributeValue(ExternalRegListPath, "index", regSaveFile, "dstpath");
                string regSaveList = NcPolicy.GetAttributeValue(ExternalRegListPath, "index", regSaveFile, "file");
                // The hive is written to the local temp directory first and copied to the share
                // afterwards.
                string saveTempPath = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, regSaveList);
                string saveToPath = FileUtil.JoinPathName(externalSavePath, dstPath, regSaveList);
                // 3 is passed as the default when the policy has no value. Because the loop runs
                // while retryMax >= retryCnt, the default gives up to 4 attempts (counts 0 to 3).
                // There is no delay between attempts.
                int retryMax = NcPolicy.GetValueAsInt(DataSaveRetryCnt, 3);

                int retryCnt = 0;
                while (retryMax >= retryCnt)
                {
                    try
                    {
                        // 格納フォルダなかったら作る
                        if (FileUtil.Exists(Path.GetDirectoryName(saveToPath)) == false)
                        {
                            // The destination folder is checked on each attempt, so a folder
                            // removed between attempts is created again.
                            FileUtil.CreateDirectory(Path.GetDirectoryName(saveToPath));
                        }

                        // レジストリ退避
                        string command = "reg";
                        // The /y switch lets reg overwrite an existing temp file without
                        // prompting.
                        string args = string.Format(" save \"" + regRootName + "\" \"" + saveTempPath + "\" /y");

                        // レジストリをファイルで保存
                        int regSaveStatus = ProcessUtil.RunConsoleProgram(command, args);
                        // An exit code of 0 means success. Any other value counts as a failed
                        // attempt.
                        NcLogger.Information(mb, "reg save コマンド実行結果：{0}", regSaveStatus);

                        // レジストリ保存成功
                        if (regSaveStatus == 0)
                        {
                            // The copy happens only after a zero exit code, so the share never
                            // receives a partial export from a failed run.
                            FileUtil.CopyFile(saveTempPath, saveToPath);

                            NcLogger.Information(mb, "VDI レジストリ退避 完了");

                            // コピーが終わったら削除
                            if (FileUtil.Exists(saveTempPath))
                            {
                                // The local temp copy is removed once it has been copied to the
                                // share.
                                FileUtil.DeleteFile(saveTempPath);
                            }
                            return true;
                        }
                        else
                        {
                            NcLogger.Information(mb, "ディレクトリ退避処理 リトライ回数{0}回", retryCnt);
                            // 失敗時
                            NcLogger.Error(mb, "レジストリ退避処理に失敗");
                            // A non-zero exit code uses up one attempt. The loop then tries again
                            // at once.
                            retryCnt++;

                            // エラーの場合でゴミが残るとなんか困るので
                            if (FileUtil.Exists(saveTempPath))
                            {
                                // Removes the temp file after a failed export so the next attempt
                                // starts from nothing.
                                FileUtil.DeleteFile(saveTempPath);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from folder creation, reg or the copy also uses one
                        // attempt. On this path the temp file is not deleted here; the next
                        // attempt's /y overwrites it.
                        NcLogger.Error(mb, "レジストリ退避処理で例外が発生：{0}", ex.Message);
                        NcLogger.Error(ex);
                        retryCnt++;
                        NcLogger.Information(mb, "ディレクトリ退避処理 リトライ回数{0}回", retryCnt);
                    }
                }
            }

            // Reached when no registry entry is configured or all attempts failed.
            return false;
        }

        /// <summary>
        /// 各データを退避先にコピー・移動する。
        /// </summary>
        /// <param name="externalSavePath">外部データディレクトリパス</param>
        /// <param name="externalDataListPath">対象ポリシーリストパス</param>
        /// <param name="dataSaveList">退避リスト</param>
        public static void DataSave(string externalSavePath, string externalDataListPath, string[] dataSaveList)
        {
            // For each index, reads srcpath, dstpath, filetype, file, copytype and nodeviceidtype
            // for that entry. An entry is processed when a device ID exists, or otherwise only
            // when nodeviceidtype is not "0". The variables are declared outside the loop and
            // overwritten on each pass.
            MethodBase mb = MethodBase.GetCurrentMethod();
            string srcPath = string.Empty;
            string dstPath = string.Empty;
            string filetype = string.Empty;
            string fileNm = string.Empty;
            string copyType = string.Empty;
            string nodevice = string.Empty;
            string saveToPath = string.Empty;

            foreach (string dataSaveAfter in dataSaveList)
            {
                srcPath = NcPolicy.GetAttributeValue(externalDataListPath, "index", dataSaveAfter, "srcpath");
                dstPath = NcPolicy.GetAttributeValue(externalDataListPath, "index", dataSaveAfter, "dstpath");
                filetype = NcPolicy.GetAttributeValue(externalDataListPath, "index", dataSaveAfter, "filetype");
                fileNm = NcPolicy.GetAttributeValue(externalDataListPath, "index", dataSaveAfter, "file");
                copyType = NcPolicy.GetAttributeValue(externalDataListPath, "index", dataSaveAfter, "copytype");
                nodevice = NcPolicy.GetAttributeValue(externalDataListPath, "index", dataSaveAfter, "nodeviceidtype");

                // 退避：DeviceIDあり
                // 退避：DeviceIDなし、NoDeviceIDTypeが0以外のみ
                if (!string.IsNullOrEmpty(BzEnvironment.GetMyDeviceID()) || nodevice != "0")
                {
                    // "0" is a directory copied recursively and "1" is a single file. Any other
                    // filetype falls through the switch and the entry is skipped.
                    switch (filetype)
                    {
                        // ディレクトリ
                        case "0":

                            // Inside a switch nested in foreach, continue moves on to the next
                            // policy entry.
                            if (FileUtil.Exists(srcPath) == false)
                            {
                                NcLogger.Trace(mb, "{0}が存在しないため処理対象外", srcPath);
                                continue;
                            }

                            // 再帰的にディレクトリ内のファイルを取得
                            string[] recursiveFiles = Directory.GetFiles(srcPath, "*", SearchOption.AllDirectories);
                            // An existing directory with no files in any subfolder is skipped.
                            if ((recursiveFiles == null) || (recursiveFiles.Length == 0))
                            {
                                NcLogger.Trace(mb, "{0}配下にバックアップ対象のファイルが存在しないため処理対象外", srcPath);
                                continue;
                            }

                            List<String> backupTargetList = new List<String>();

                            // The "restriction" entry keeps only finished log files; every other
                            // directory entry backs up every file.
                            if (dataSaveAfter == "restriction")
                            {
                                // 禁止操作ログ
                                foreach (string targetFile in recursiveFiles)
                                {
                                    string fname = Path.GetFileName(targetFile);

                                    // 出力中のログ以外で、完了済みログの名前を含むものを移動対象とする
                                    if ((string.Compare(fname, NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLog")) != 0 &&
                                        fname.Contains(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLogFinish")))
                                        || (string.Compare(fname, NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/ProhibitionLog")) != 0 &&
                                        fname.Contains(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/ProhibitionLogFinish"))))
                                    {
                                        // A file is included if its name is not the active log's
                                        // name and contains the matching finished-name fragment,
                                        // checked for operation logs and for prohibition logs. For
                                        // example, with active name "op.log" and fragment
                                        // "op_end", the file "op.log" is left out and
                                        // "1_op_end.log" is included.
                                        backupTargetList.Add(targetFile);
                                    }
                                }

                                // If no finished logs qualify, the entry is skipped, and the
                                // pruning below does not run for it.
                                if (backupTargetList.Count == 0)
                                {
                                    NcLogger.Trace(mb, "{0}配下にバックアップ対象のファイルが存在しないため処理対象外", srcPath);
                                    continue;
                                }
                            }
                            else
                            {
                                // Every file found recursively is taken for non-restriction
                                // entries.
                                backupTargetList.AddRange(recursiveFiles);
                            }

                            foreach (string targetFile in backupTargetList)
                            {
                                // 退避元からの相対パスを計算
                                string relativePath = targetFile.Substring(srcPath.Length);

                                // Substring removes the srcPath prefix. For src "C:\d" and file
                                // "C:\d\sub\a.txt", relativePath is "\sub\a.txt", which is passed
                                // to JoinPathName unchanged. It is empty only when the file path
                                // equals srcPath, and then the file name is used.
                                if (string.IsNullOrEmpty(relativePath))
                                {
                                    // 相対パスが空なら、ファイル名のみ
                                    saveToPath = FileUtil.JoinPathName(externalSavePath, dstPath, Path.GetFileName(targetFile));
                                }
                                else
                                {
                                    // 相対パスがあるなら、そのまま結合
                                    saveToPath = FileUtil.JoinPathName(externalSavePath, dstPath, relativePath);
                                }

                                // copyType picks copy, move, or move with a timestamped name; see
                                // CopyTypeProcess.
                                CopyTypeProcess(targetFile, saveToPath, externalSavePath, dstPath, copyType);
                            }

                            // Pruning runs only in copy mode. In the move modes the source files
                            // are gone after the move, so DeleteFileInSavePath would treat every
                            // backup as orphaned and delete it.
                            if (copyType == "0")
                            {
                                DeleteFileInSavePath(externalSavePath, srcPath, dstPath);
                            }

                            // Ends this entry's directory case; the foreach continues with the
                            // next entry.
                            break;

                        // 単一ファイル
                        case "1":
                            // The single-file source is srcpath plus the file attribute. The file
                            // is saved under the same name in dstpath, with no existence check
                            // before CopyTypeProcess.
                            string saveFromFilePath = FileUtil.JoinPathName(srcPath, fileNm);
                            saveToPath = FileUtil.JoinPathName(externalSavePath, dstPath, fileNm);
                            CopyTypeProcess(saveFromFilePath, saveToPath, externalSavePath, dstPath, copyType);

                            break;
                    }
                }
            }

            // The method returns nothing, so failures inside CopyTypeProcess are only visible in
            // the log.
            return;
        }

        /// <summary>
        /// 退避先にコピー・移動する。
        /// </summary>
        /// <param name="saveFromPath">コピー対象ファイルパス</param>
        /// <param name="saveToPath">コピー先ファイルパス</param>
        /// <param name="externalSavePath">退避先ディレクトリパス</param>
        /// <param name="dstPath">退避先相対ディレクトリパス</param>
        /// <param name="copyType">退避ポリシー(コピー/移動)情報</param>
        public static void CopyTypeProcess(string saveFromPath, string saveToPath, string externalSavePath, string dstPath, string copyType)
        {
            // Creates the destination folder, then tries the operation up to retryMax+1 times (4
            // with the default 3) with no delay. When the last attempt fails, the exception is
            // only logged, so callers cannot detect the failure.
            MethodBase mb = MethodBase.GetCurrentMethod();

            // 格納フォルダなかったら作る
            if (FileUtil.Exists(Path.GetDirectoryName(saveToPath)) == false)
            {
                FileUtil.CreateDirectory(Path.GetDirectoryName(saveToPath));
            }

            // Uses the same retry policy value as SaveVdiRegistry.
            int retryMax = NcPolicy.GetValueAsInt(DataSaveRetryCnt, 3);
            int retryCnt = 0;
            while (retryMax >= retryCnt)
            {
                try
                {
                    // An unknown copyType matches no case. It reaches the success break and does
                    // nothing.
                    switch (copyType)
                    {
                        // コピー
                        case "0":

                            // Copies only when the backup is missing or its last write time is
                            // earlier than the source's. For example, a source changed at 10:05
                            // with a backup from 10:00 is copied; a backup also at 10:05 is
                            // skipped.
                            if ((FileUtil.Exists(saveToPath) == false) ||
                                (File.GetLastWriteTime(saveToPath) < File.GetLastWriteTime(saveFromPath)))
                            {
                                NcLogger.Trace(mb, "コピー:{0} → {1}", new string[] { saveFromPath, saveToPath });
                                FileUtil.CopyFile(saveFromPath, saveToPath);
                            }
                            else
                            {
                                NcLogger.Trace(mb, "コピー対象外：{0} → {1}", new string[] { saveFromPath, saveToPath });
                            }

                            break;

                        // 移動（移動先に同名ファイルがあれば削除してから移動）
                        case "1":
                            // Deletes an existing target first, so the move replaces an older
                            // backup of the same name.
                            if (FileUtil.Exists(saveToPath))
                            {
                                FileUtil.DeleteFile(saveToPath);
                            }

                            NcLogger.Trace(mb, "移動：{0} → {1}", new string[] { saveFromPath, saveToPath });
                            FileUtil.MoveFile(saveFromPath, saveToPath);

                            break;

                        // The target name becomes a 17-digit local timestamp (year to
                        // milliseconds), an underscore, then the original file name, e.g. "<17
                        // digits>_a.log".
                        case "2":

                            // (日時 + "_" + 元のファイル名)に変名して移動
                            string newFileNm = string.Empty;

                            newFileNm = StringUtil.Format("{0:yyyyMMddHHmmssfff}_{1}", DateTime.Now, Path.GetFileName(saveFromPath));

                            // saveToPath is rebuilt from externalSavePath and dstPath only, so any
                            // subfolder from directory mode is dropped and the file lands directly
                            // in dstPath.
                            saveToPath = FileUtil.JoinPathName(externalSavePath, dstPath, newFileNm);

                            // The name changes every millisecond, so a clash needs the same file
                            // name within the same millisecond.
                            if (FileUtil.Exists(saveToPath))
                            {
                                FileUtil.DeleteFile(saveToPath);
                            }

                            NcLogger.Trace(mb, "移動(変名あり)：{0} → {1}", new string[] { saveFromPath, saveToPath });
                            FileUtil.MoveFile(saveFromPath, saveToPath);

                            break;
                    }

                    // 成功
                    break;
                }
                catch (Exception ex)
                {
                    // 失敗
                    NcLogger.Warning(mb, "データコピー・移動処理で例外発生：{0}  対象ファイル：{1}", ex.Message, saveFromPath);
                    // Logs the attempt number before it is incremented. The loop ends once
                    // retryCnt exceeds retryMax.
                    NcLogger.Information(mb, "データコピー・移動処理 リトライ回数{0}回", retryCnt);
                    retryCnt++;
                }
            }
        }

        /// <summary>
        /// 端末データ側に存在しない、退避先側にのみ存在するファイルを見つけた場合に退避先側のファイルを削除する。
        /// </summary>
        /// <param name="externalSavePath">退避先ディレクトリパス</param>
        /// <param name="srcPath">退避元から見た対象ディレクトリパス</param>
        /// <param name="dstPath">退避先から見た対象ディレクトリパス</param>
        private static void DeleteFileInSavePath(string externalSavePath, string srcPath, string dstPath)
        {
            // Lists every file under externalSavePath\dstPath and maps each one back to srcPath by
            // its relative path. Backup files whose source no longer exists are deleted, and the
            // folder that held such a file is removed once it has no files left. Each failure is
            // logged and the loop continues.
            MethodBase mb = MethodBase.GetCurrentMethod();

            string dataDir = string.Empty;
            string collPath = string.Empty;

            // The backup-side root that matches srcPath on the device.
            dataDir = FileUtil.JoinPathName(externalSavePath, dstPath);

            // Returns quietly when nothing has been backed up for this entry yet.
            if (FileUtil.ExistDirectory(dataDir) == false)
            {
                return;
            }

            // ディレクトリ配下の退避したファイルリストを取得
            string[] targetFileList = Directory.GetFiles(dataDir, "*", SearchOption.AllDirectories);

            if ((targetFileList == null) || (targetFileList.Length == 0))
            {
                return;
            }

            foreach (string savefile in targetFileList)
            {
                // 退避先ディレクトリからの相対パスを取得
                string relativeFileName = savefile.Substring(dataDir.Length);

                // ファイル名のみならファイル名そのまま、ディレクトリがあった場合はファイルの親ディレクトリの名前も使用
                if (string.IsNullOrEmpty(relativeFileName))
                {
                    // Used only when the listed path equals dataDir itself; the file name is then
                    // joined onto srcPath.
                    collPath = FileUtil.JoinPathName(srcPath, Path.GetFileName(savefile));
                }
                else
                {
                    // For dataDir "X\Logs" and backup "X\Logs\sub\a.txt", the relative part
                    // "\sub\a.txt" is joined onto srcPath to find the source file.
                    collPath = FileUtil.JoinPathName(srcPath, relativeFileName);
                }

                // Deletes only when the backup file is present and its source counterpart is
                // missing.
                if (FileUtil.ExistFile(savefile) && (FileUtil.ExistFile(collPath) == false))
                {
                    // 退避先だけに存在するファイルは削除
                    NcLogger.Information(mb, "退避先だけに存在するファイルを削除:{0}", savefile);
                    bool removeFlg = false;

                    try
                    {
                        FileUtil.DeleteFile(savefile);

                        removeFlg = true;
                    }
                    catch (Exception ex)
                    {
                        // A failed delete leaves removeFlg false, so the folder check below is
                        // skipped for this file.
                        NcLogger.Error(mb, "退避先だけに存在するファイル削除時に例外発生：{0}", ex.Message);
                    }

                    if (removeFlg)
                    {
                        string saveFileDir = Path.GetDirectoryName(savefile);
                        // Only the immediate parent folder is checked, one level, and only after a
                        // successful file delete.
                        if (FileUtil.ExistFilesInDirectory(saveFileDir) == false)
                        {
                            NcLogger.Trace(mb, "退避先の空になったフォルダを削除:{0}", saveFileDir);

                            try
                            {
                                FileUtil.DeleteDirectory(saveFileDir);
                                removeFlg = true;
                            }
                            catch (Exception ex)
                            {
                                // A failed folder delete is logged as a warning and does not stop
                                // the loop.
                                NcLogger.Warning(mb, "退避先の空になったフォルダ削除時に例外発生：{0}", ex.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// データ復元処理。
        /// </summary>
        /// <returns>リスポンスクラス</returns>
        public static NcResponse RestoreVdiData()
        {
            // Calls RestoreVdiDataMain up to retryMax+1 times (4 by default) and returns the first
            // success. If every failure carried -11001 (share connection failed), it clears the
            // identity registry values and runs activation as a fallback. When all attempts fail,
            // the registry completion flag is still written.
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "RestoreVdiData() Start.");
            // Clears any earlier true so that SaveVdiData does not save until this restore
            // succeeds.
            IsRestoreCompleted = false;

            // リトライ回数と待機時間指定
            int retryMax = NcPolicy.GetValueAsInt("/Virtual/Agent/FullRestoreRetry", 3);
            // Wait time in seconds; the default is 5.
            int retryWaitTime = NcPolicy.GetValueAsInt("/Virtual/Agent/FullRestoreRetryWait", 5);

            int retryCnt = 0;
            // Stays true only while every failure so far was -11001. One other code turns it off
            // for good.
            bool resCheckFlg = true;
            NcResponse ncRes = null;

            while (retryMax >= retryCnt)
            {
                ncRes = RestoreVdiDataMain();
                if (ncRes.IsSuccess())
                {
                    return ncRes;
                }

                if (ncRes.GetResultCode() != -11001)
                {
                    resCheckFlg = false;
                }

                // 指定時間待機
                Thread.Sleep(retryWaitTime * 1000);

                // The sleep also happens after the last failure. With the defaults that is 4 waits
                // of 5 s, at least 20 s before giving up.
                NcLogger.Information(mb, "全復元処理 リトライ回数：{0}", retryCnt);
                retryCnt++;
            }

            // リトライした限界値でエラーだった場合
            NcLogger.Warning(mb, "リトライ最大回数まで復元処理に失敗");

            // 戻り値が常に「退避先への接続エラー」だった場合はアクティベーションを行う
            if (ncRes != null && resCheckFlg)
            {
                // ncRes is null only if retryMax is negative, because the loop then never runs; in
                // that case the fallback is skipped and null is returned.
                NcLogger.Information(mb, "退避先への接続エラーのため、アクティベーションを行う");

                try
                {
                    // Activation's result is not checked, and IsRestoreCompleted stays false. The
                    // next SaveVdiData will therefore try the restore again.
                    ClearRegistry();

                    Activation();
                }
                catch (Exception ex)
                {
                    NcLogger.Error(ex);
                }
            }

            // Written whatever the outcome, so the registry flag shows that the logon restore has
            // ended, not that it succeeded. The in-memory IsRestoreCompleted tracks success.
            SetRegistryRestoreCompleteFlag();

            return ncRes;
        }

        /// <summary>
        /// データ復元処理メイン。
        /// </summary>
        /// <returns>リスポンスクラス</returns>
        private static NcResponse RestoreVdiDataMain()
        {
            // Possible outcomes: no share configured (wipe, clear, activate, default response); no
            // logged-on user (-11004); connect failure (-11001); no saved hive (master-image
            // reset); otherwise RestoreData. Any exception gives -1000.
            MethodBase mb = MethodBase.GetCurrentMethod();

            try
            {
                if (HasExternalProgramDataPath() == false)
                {
                    NcLogger.Information(mb, "外部データパス指定なし");

                    // On this path Activation's result is not checked and IsRestoreCompleted is
                    // not set, although the registry flag is written.
                    DeleteMasterImageData();
                    ClearRegistry();
                    Activation();

                    SetRegistryRestoreCompleteFlag();

                    return new NcResponse();
                }

                string externalRestorePath = MakeExternalProgramDataPath();
                if (string.IsNullOrEmpty(externalRestorePath))
                {
                    NcLogger.Warning(mb, "ログインユーザが存在しないため、復元は行わない");

                    // -11004 is not -11001, so this failure turns off the fallback activation in
                    // RestoreVdiData.
                    return new NcResponse(false, -11004);
                }

                // 退避先サーバの接続処理実行
                if (ConnectBackupServer() == false)
                {
                    return new NcResponse(false, -11001);
                }

                // A fixed relative path decides the branch, independent of the ExternalRegList
                // policy entry that SaveVdiRegistry and RestoreData use.
                if (FileUtil.Exists(FileUtil.JoinPathName(externalRestorePath, "Reg\\RegSave.hiv")) == false)
                {
                    // 退避したレジストリがない場合はマスターイメージ端末
                    try
                    {
                        // データを完全に消してから処理を続ける
                        DeleteMasterImageData();

                        // DeviceID等のレジストリを削る
                        ClearRegistry();

                        // The saved hive is written only after activation succeeds.
                        if (Activation())
                        {
                            // Writes the newly activated registry to the share. Later restores
                            // choose their branch by checking for Reg\RegSave.hiv.
                            SaveVdiRegistry(externalRestorePath);

                            // Left false when Activation fails, so the next SaveVdiData retries
                            // it. Skipped if an exception is thrown above; the finally still
                            // writes the registry flag, and the catch turns the exception into
                            // -1000 so that it is retried.
                            IsRestoreCompleted = true;
                        }
                    }
                    finally
                    {
                        // Runs even if a step above throws, before the exception reaches the outer
                        // catch.
                        SetRegistryRestoreCompleteFlag();
                        NcLogger.Information(mb, "復元完了フラグに1を設定");
                    }
                }
                else
                {
                    // 保存したファイルの復元
                    NcResponse ncRes = RestoreData(externalRestorePath);
                    // The flag and the registry marker are set only on success. A failed response
                    // goes back to RestoreVdiData, which retries.
                    if (ncRes.IsSuccess())
                    {
                        IsRestoreCompleted = true;

                        SetRegistryRestoreCompleteFlag();
                    }

                    return ncRes;
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(mb, "データ復元処理で例外発生：{0}", ex.Message);
                NcLogger.Error(ex);
                // -1000 is not -11001, so any exception here also turns off the fallback
                // activation.
                return new NcResponse(false, -1000);
            }
            finally
            {
                // Also runs on the no-share path, where DisconnectBackupServer returns early
                // because the path is empty.
                DisconnectBackupServer();
            }

            // Reached only from the master-image path; IsRestoreCompleted stays false if
            // Activation failed.
            return new NcResponse(true, 0);
        }

        /// <summary>
        /// データ復元処理サブメソッド。
        /// </summary>
        /// <param name="ExternalRestorePath">外部データパス</param>
        /// <returns>リスポンスクラス</returns>
        private static NcResponse RestoreData(string ExternalRestorePath)
        {
            // Steps run in order: Env files, Pref files, the registry hive, then the policy ID and
            // version are written back. The first failing step returns -11003 and the later steps
            // are skipped.
            MethodBase mb = MethodBase.GetCurrentMethod();

            // 復元前のポリシー情報を退避
            bool managePolicyApply = true;

            // If this fails, only the final ParamEx and ManagePolicyInfo write is skipped; the
            // restore still goes ahead.
            if (!AgentManager.GetPreviousInitPolicyData())
            {
                NcLogger.Information(mb, "ParamExから復元前のポリシーID、バージョンを退避に失敗");
                managePolicyApply = false;
            }

            // The maximum number of retries, not attempts: every loop that uses it allows
            // retryCnt+1 tries.
            int retryCnt = NcPolicy.GetValueAsInt(DataRestoreRetryCnt, 3);

            // env
            if (!EnvRestore(ExternalRestorePath, retryCnt, "Env"))
            {
                return new NcResponse(false, -11003);
            }

            // pref
            if (!PrefRestore(ExternalRestorePath, retryCnt, "Pref"))
            {
                return new NcResponse(false, -11003);
            }

            // レジストリ復元
            string regSaveFile = NcPolicy.GetAttributeValue(ExternalRegListPath, "index");
            // A fixed local temp name. reg restore reads this local copy, not the file on the
            // share.
            string regSaveRstFile = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, "RegSave.hiv");

            string regRstFilePath = string.Empty;

            if (!string.IsNullOrEmpty(regSaveFile))
            {
                string regRootName = string.Format("HKLM\\{0}", NcEnvironment.AppBaseRegistryKey);
                string dstPath = NcPolicy.GetAttributeValue(ExternalRegListPath, "index", regSaveFile, "dstpath");
                string regRstList = NcPolicy.GetAttributeValue(ExternalRegListPath, "index", regSaveFile, "file");
                // Built the same way as the save target in SaveVdiRegistry, so a hive saved with
                // the same policy entry is found here.
                regRstFilePath = FileUtil.JoinPathName(ExternalRestorePath, dstPath, regRstList);
                int retryCnt1 = 0;
                while (retryCnt >= retryCnt1)
                {
                    try
                    {
                        // ファイルが存在しないなら何もしない
                        if (FileUtil.Exists(regRstFilePath) == false)
                        {
                            NcLogger.Trace(mb, "{0}配下にバックアップ対象のファイルが存在しないため処理対象外", regRstFilePath);
                            // A missing backup hive ends the loop with retryCnt1 unchanged, so it
                            // does not count as an error.
                            break;
                        }

                        NcLogger.Trace(mb, "レジストリ復元処理 リトライ回数：{0}", retryCnt1);

                        FileUtil.CopyFile(regRstFilePath, regSaveRstFile);

                        // 出力用コマンド
                        string command = "reg";
                        // reg restore loads the saved hive over the agent's base key.
                        string args = string.Format(" restore \"" + regRootName + "\" \"" + regSaveRstFile + "\"");

                        NcLogger.Trace(mb, "レジストリ復元コマンド：{0}", string.Format("{0} {1}", command, args));
                        int regSaveStatus = ProcessUtil.RunConsoleProgram(command, args);
                        NcLogger.Information(mb, "reg restore コマンド実行結果：{0}", regSaveStatus);

                        // コマンドの実行(return値：0 成功)
                        if (regSaveStatus == 0)
                        {
                            NcLogger.Information(mb, "仮想端末 レジストリ復元 成功");

                            if (FileUtil.Exists(regSaveRstFile))
                            {
                                FileUtil.DeleteFile(regSaveRstFile);
                            }

                            break;
                        }
                        else
                        {
                            NcLogger.Information(mb, "ディレクトリ復元処理 リトライ回数{0}回", retryCnt1);

                            // 失敗時
                            NcLogger.Error(mb, "レジストリ復元処理に失敗");
                            // A non-zero exit uses up one attempt with no delay, and the temp copy
                            // stays until the next copy overwrites it.
                            retryCnt1++;
                        }
                    }
                    catch (Exception)
                    {
                        // Exceptions use up an attempt without being logged.
                        retryCnt1++;
                    }
                }

                // リトライ回数超えたエラーとする
                if (retryCnt < retryCnt1)
                {
                    // retryCnt1 goes past retryCnt only after retryCnt+1 failures. With 3,
                    // failures at counts 0 through 3 make it 4, which is greater than 3, so -11003
                    // is returned.
                    return new NcResponse(false, -11003);
                }
            }

            // 退避に成功していたらParamExに退避データを復元する
            if (managePolicyApply)
            {
                // Stores the policy ID and version held in BlibDataManger into ParamEx.
                NotifyServerManager.SaveParmExManagePolicyInfo(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);

                // ManagePolicyInfoをレジストリに書き込む
                string applyPolicyManage = BlibDataManger.PolicyId.ToString() + "#" + BlibDataManger.PolicyVersion;
                // Written as "id#version", e.g. ID 12 and version 3 give "12#3". Because this runs
                // after the hive restore, it overwrites whatever ManagePolicyInfo the restored
                // hive contained.
                RegistryUtil.SetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "ManagePolicyInfo", applyPolicyManage);
            }

            return new NcResponse(true, 0);
        }

        /// <summary>
        /// マスターイメージ端末で復元対象データを削除する。
        /// </summary>
        private static void DeleteMasterImageData()
        {
            // For each DeleteDataList entry whose srcpath exists: directory entries have every
            // file deleted recursively while the folders stay, and single-file entries delete
            // srcpath itself. Each failed delete is logged and the loop continues. Other filetype
            // values are ignored.
            MethodBase mb = MethodBase.GetCurrentMethod();

            NcLogger.Information(mb, "DeleteDataListに指定されているデータ削除を実施");
            string[] deleteDataList = NcPolicy.GetAttributeValues(DeleteDataListPath, "index");
            // Each index selects one entry's srcpath and filetype.
            foreach (string deleteAfter in deleteDataList)
            {
                string srcPath = NcPolicy.GetAttributeValue(DeleteDataListPath, "index", deleteAfter, "srcpath");
                string filetype = NcPolicy.GetAttributeValue(DeleteDataListPath, "index", deleteAfter, "filetype");

                if (FileUtil.Exists(srcPath))
                {
                    switch (filetype)
                    {
                        // ディレクトリ
                        case "0":
                            // 再帰的にディレクトリ内のファイルを取得
                            string[] recursiveFiles = Directory.GetFiles(srcPath, "*", SearchOption.AllDirectories);

                            // Only files are deleted; the empty folder tree is left in place.
                            foreach (string saveFile in recursiveFiles)
                            {
                                try
                                {
                                    FileUtil.DeleteFile(saveFile);
                                }
                                catch (Exception ex)
                                {
                                    NcLogger.Error(mb, "ファイル削除時に例外発生：{0}", ex.Message);
                                }
                            }

                            break;

                        // 単一ファイル
                        case "1":

                            try
                            {
                                FileUtil.DeleteFile(srcPath);
                            }
                            catch (Exception ex)
                            {
                                NcLogger.Error(mb, "ファイル削除時に例外発生：{0}", ex.Message);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// VDI用に使うレジストリを初期化
        /// </summary>
        private static void ClearRegistry()
        {
            // 資産管理番号
            RegistryUtil.SetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "AssetNo", string.Empty);

            // デバイスID
            RegistryUtil.SetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "DeviceID", string.Empty);

            // Bz起動状態を1にして起動する
            RegistryUtil.SetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRunFlag", "1");
            // All values are written as strings, one after another. If one write throws, the
            // values already written stay changed.
            RegistryUtil.SetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag", "0");
            RegistryUtil.SetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRegistDate", string.Empty);

            // アクセストークン
            RegistryUtil.SetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "AccessToken", string.Empty);

            // Reached only when every write above succeeded.
            NcLogger.Information(MethodBase.GetCurrentMethod(), "DeviceID等のレジストリをクリア");
        }

        /// <summary>
        /// アクティベーションを行う。
        /// </summary>
        /// <returns>成功したらTrue、失敗でFalse</returns>
        private static bool Activation()
        {
            // Runs a chain in order: AuthDevice, then the init-token check with the tenant and
            // token it returned, then UpdMc, then PeriodicActivation, then saving the tenant
            // options. The first error returns false, and true comes back only if every step
            // succeeds. Each ResultData is cast to the type expected at that step.
            AuthIFHelper authIfHelper = new AuthIFHelper();

            BzResponse boot = authIfHelper.AuthDevice();

            if (boot.IsError())
            {
                return false;
            }

            AuthDeviceResponseData authDeviceResponseData = (AuthDeviceResponseData)boot.ResultData;

            AuthIF authIf = new AuthIF();

            // Uses the tenant number and initialize token from the AuthDevice result.
            boot = authIf.IsInitActivationToken(authDeviceResponseData.TenantNo, authDeviceResponseData.InitializeToken);

            if (boot.IsError())
            {
                return false;
            }

            // InitActivationToken
            InitActivationTokenResponse initActivationTokenResponse = (InitActivationTokenResponse)boot.ResultData;

            // Whether the AD link option is in the tenant's service list; the value is passed on
            // to UpdMc.
            bool isAdOptionEnableFlag = BzTenantOption.IsOptionAvailable(BzTenantOption.Option.AD_LINK, initActivationTokenResponse.ServiceOptionList);

            // UpdMc
            boot = BzEnvironment.GetBzAgIniConfigLogic().UpdMc(authDeviceResponseData.AgentInitConfigMode, authDeviceResponseData.InitializeToken, isAdOptionEnableFlag, null);

            // An empty result counts as failure here as well as an error.
            if (boot.IsError() || !boot.HasData())
            {
                return false;
            }

            // PeriodicActivation
            boot = authIfHelper.PeriodicActivation();

            // PeriodicActivation must return data, because it is cast and stored in the next step.
            if (boot.IsError() || !boot.HasData())
            {
                return false;
            }

            // テナントオプションをレジストリに書く
            if (AgentManager.SaveTenantOption((PeriodicActivationResponse)boot.ResultData).IsError())
            {
                // Fails activation when the tenant options cannot be written to the registry.
                return false;
            }

            return true;
        }

        /// <summary>
        /// フォルダ単位のコピー処理をリトライ付きで行う。
        /// </summary>
        /// <param name="externalRestorePath">退避先から復元先のパス</param>
        /// <param name="retryCnt">リトライ回数</param>
        /// <param name="folderName">フォルダ種別</param>
        /// <returns>成功条件：リトライ回数以内 OR リストアするフォルダがない</returns>
        public static bool EnvRestore(string externalRestorePath, int retryCnt, string folderName)
        {
            // Copies every file under externalRestorePath\folderName into ProgramData\folderName
            // by file name only, so subfolders are flattened. Of two files with the same name, the
            // one enumerated later wins. Each file gets retryCnt+1 attempts with no delay; the
            // first file that runs out ends the method with false, and the remaining files are not
            // copied.
            MethodBase mb = MethodBase.GetCurrentMethod();

            // 退避先のパス
            string backupPath = FileUtil.JoinPathName(externalRestorePath, folderName);

            // 退避先のフォルダがなければ何もせず抜ける
            if (FileUtil.Exists(backupPath) == false)
            {
                // A missing backup folder counts as success.
                return true;
            }

            // 復元先のパス
            string restorePath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, folderName);

            // 退避先のファイルリスト取得
            string[] allFiles = Directory.GetFiles(backupPath, "*", SearchOption.AllDirectories);

            // ファイル一覧が空のとき(ディレクトリはあるけどファイルは存在しない)
            if ((allFiles == null) || (allFiles.Length == 0))
            {
                NcLogger.Trace(mb, "{0}配下に復元対象のファイルが存在しないため処理対象外", backupPath);
                return true;
            }

            foreach (string backupFile in allFiles)
            {
                int retryNum = 0;
                // Only the file name is kept; the path below backupPath is dropped.
                string copyDstPath = FileUtil.JoinPathName(restorePath, Path.GetFileName(backupFile));

                while (retryCnt >= retryNum)
                {
                    try
                    {
                        NcLogger.Trace(mb, "Envフォルダ復元処理　リトライ回数：{0}", retryNum);

                        // コピー
                        FileUtil.CopyFile(backupFile, copyDstPath);
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Warning(mb, "Envフォルダ復元失敗 復元元:{0}　復元先:{1}", backupFile, copyDstPath);
                        NcLogger.Warning(ex);
                        retryNum++;

                        // continue goes back to the while test, which ends the loop once retryNum
                        // passes retryCnt.
                        continue;
                    }

                    // 成功
                    break;
                }

                // リトライ回数以上だったら失敗
                if (retryCnt < retryNum)
                {
                    NcLogger.Warning(mb, "Envフォルダ復元処理 リトライ回数以上失敗");
                    // Files already copied stay restored, and later files are skipped.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// フォルダ単位のコピー処理をリトライ付きで行う。
        /// </summary>
        /// <param name="externalRestorePath">退避先から復元先のパス</param>
        /// <param name="retryCnt">リトライ回数</param>
        /// <param name="folderName">フォルダ種別</param>
        /// <returns>成功条件：リトライ回数以内 OR リストアするフォルダがない</returns>
        public static bool PrefRestore(string externalRestorePath, int retryCnt, string folderName)
        {
            // Like EnvRestore, but it keeps the path relative to backupPath, creates missing
            // subfolders, and skips some output files. Each file gets retryCnt+1 attempts, and the
            // first exhausted file returns false.
            MethodBase mb = MethodBase.GetCurrentMethod();

            // 退避先のパス
            string backupPath = FileUtil.JoinPathName(externalRestorePath, folderName);

            // フォルダがなければ何もせず抜ける
            if (FileUtil.Exists(backupPath) == false)
            {
                return true;
            }

            // 復元先のパス
            string restorePath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, folderName);

            // 再帰的にディレクトリ内のファイルを取得
            string[] recursiveFiles = Directory.GetFiles(backupPath, "*", SearchOption.AllDirectories);

            // ファイル一覧が空のとき(ディレクトリはあるけどファイルは存在しない)
            if ((recursiveFiles == null) || (recursiveFiles.Length == 0))
            {
                NcLogger.Trace(mb, "{0}配下に復元対象のファイルが存在しないため処理対象外", backupPath);
                return true;
            }

            foreach (string saveFile in recursiveFiles)
            {
                // 出力ログは復元対象外として扱う
                string targetFilename = Path.GetFileName(saveFile);

                // A prefix match, so names such as "AlertList.csv.1" are skipped as well.
                if (targetFilename.StartsWith("AlertList.csv") || targetFilename.StartsWith("BZAG_OAS"))
                {
                    continue;
                }

                int retryNum = 0;

                // 復元元からの相対パスを計算
                string relativePath = saveFile.Substring(backupPath.Length);

                // relativePath usually starts with a separator; for example "\sub\x.dat" is joined
                // onto the ProgramData Pref folder.
                string copyDstPath = FileUtil.JoinPathName(restorePath, relativePath);

                while (retryCnt >= retryNum)
                {
                    try
                    {
                        NcLogger.Trace(mb, "Prefデータ復元処理　リトライ回数：{0}", retryNum);

                        // 格納フォルダなかったら作る
                        if (FileUtil.Exists(Path.GetDirectoryName(copyDstPath)) == false)
                        {
                            // Creates the subfolder that mirrors the backup layout before the
                            // copy.
                            FileUtil.CreateDirectory(Path.GetDirectoryName(copyDstPath));
                        }

                        // 新規追加するのを上書きするかもしれないのでコピー
                        FileUtil.CopyFile(saveFile, copyDstPath);
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Warning(mb, "Prefフォルダ復元失敗 復元元:{0}　復元先:{1}", saveFile, copyDstPath);
                        NcLogger.Warning(ex);
                        retryNum++;
                        continue;
                    }

                    // 成功
                    break;
                }

                // リトライ回数以上だったら失敗
                if (retryCnt < retryNum)
                {
                    NcLogger.Warning(mb, "Prefフォルダ復元処理 リトライ回数以上失敗");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Agent用設定データ格納ディレクトリパスを作成して返す。ログインユーザがいない場合はNullを返す
        /// </summary>
        /// <returns>Agent用設定データ格納ディレクトリパス</returns>
        public static string MakeExternalProgramDataPath()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            // レジストリに格納されている外部データ格納先を取得
            string externalProgramDataPath = GetRegistryExternalProgramDataPath();

            // ログインユーザ取得(ドメイン除く)
            string loginUser = UserInformation.CurrentUserName();
            if (string.IsNullOrEmpty(externalProgramDataPath) || string.IsNullOrEmpty(loginUser))
            {
                // Returns null, not an empty string. Callers test it with IsNullOrEmpty.
                return null;
            }

            // IndexOf returns -1 when there is no backslash, so +1 gives 0 and the whole name is
            // kept.
            string currentUser = loginUser.Substring(loginUser.IndexOf("\\") + 1);
            string externalSavePath = FileUtil.JoinPathName(FileUtil.JoinPathName(externalProgramDataPath, EXTERNAL_ROOT_FOLDER, currentUser), "Agent");
            return externalSavePath;
        }

        /// <summary>
        /// 退避先サーバへの接続を行いBoolを返す。
        /// </summary>
        /// <returns>接続成功ならTrue、失敗でFalse</returns>
        public static bool ConnectBackupServer()
        {
            // Reads the share path and the encrypted user and password from the registry and
            // decrypts the non-empty ones, then connects with WNetAddConnection2Call. Registry
            // read errors leave the credential null rather than failing. Any other exception
            // returns false.
            MethodBase mb = MethodBase.GetCurrentMethod();

            string externalProgramDataPath = GetRegistryExternalProgramDataPath();
            if (string.IsNullOrEmpty(externalProgramDataPath))
            {
                return false;
            }

            // サーバ接続認証情報を取得
            try
            {
                string externalAuthUser;
                try
                {
                    // A failed read is treated as "no user" instead of aborting the connection.
                    externalAuthUser = RegistryUtil.GetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "ExternalAuthUser");
                }
                catch
                {
                    externalAuthUser = null;
                }

                if (!string.IsNullOrEmpty(externalAuthUser))
                {
                    // Decryption runs only on non-empty values; an exception here goes to the
                    // outer catch and returns false.
                    externalAuthUser = NcCoding.DecryptOfStringAes128(externalAuthUser);
                }

                string externalAuthPassword;
                try
                {
                    externalAuthPassword = RegistryUtil.GetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "ExternalAuthPassword");
                }
                catch
                {
                    externalAuthPassword = null;
                }

                if (!string.IsNullOrEmpty(externalAuthPassword))
                {
                    externalAuthPassword = NcCoding.DecryptOfStringAes128(externalAuthPassword);
                }

                // The share path is the connection target; the method returns this call's result.
                bool retValueWNetAddConnection2 = WNetAddConnection2Util.WNetAddConnection2Call(externalProgramDataPath, externalAuthUser, externalAuthPassword);

                if (retValueWNetAddConnection2 == true)
                {
                    NcLogger.Information(mb, "データ退避先サーバ認証に成功");
                }
                else
                {
                    NcLogger.Error(mb, "データ退避先サーバ認証に失敗");
                }

                return retValueWNetAddConnection2;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 退避先サーバから切断する
        /// </summary>
        public static void DisconnectBackupServer()
        {
            // Cancels the connection to the share. A non-zero return is logged as a warning and
            // exceptions are logged, so this method never throws and is fit for finally blocks.
            MethodBase mb = MethodBase.GetCurrentMethod();
            string externalProgramDataPath = GetRegistryExternalProgramDataPath();
            if (string.IsNullOrEmpty(externalProgramDataPath))
            {
                return;
            }

            try
            {
                // 0 means the connection was cancelled. Any other value is only logged.
                int retValueWNetAddConnection2 = WNetAddConnection2Util.WNetCancelConnection2Call(externalProgramDataPath);
                if (retValueWNetAddConnection2 != 0)
                {
                    NcLogger.Warning(mb, "データ退避先サーバ接続を切断する処理に失敗。");
                }
                else
                {
                    NcLogger.Information(mb, "データ退避先サーバ接続の切断処理に成功");
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(mb, "データ退避先サーバ切断エラー：{0}", ex.Message);
            }
        }

        /// <summary>
        /// 退避した禁止操作端末ログファイルを取得する。
        /// </summary>
        /// <returns>退避した禁止操作端末ログファイル</returns>
        public static List<string> GetBackupDtkLogFiles()
        {
            // Lists the top-level files in the backup folders of the "restriction" and
            // "urlhistory" entries, with no subfolders. It does not call ConnectBackupServer. With
            // no user or share it returns an empty list.
            MethodBase mb = MethodBase.GetCurrentMethod();
            List<string> backupFiles = new List<string>();

            string externalSavePath = MakeExternalProgramDataPath();
            if (string.IsNullOrEmpty(externalSavePath))
            {
                NcLogger.Information(mb, "外部データパス指定なし");
                return backupFiles;
            }

            // Fixed entry indexes; each one's dstpath is looked up in the ExternalDataList policy.
            string[] dataSaveList = { "restriction", "urlhistory" };
            foreach (string saveFile in dataSaveList)
            {
                string dstPath = NcPolicy.GetAttributeValue(ExternalDataListPath, "index", saveFile, "dstpath");

                string sDirPath = FileUtil.JoinPathName(externalSavePath, dstPath);

                if (FileUtil.ExistDirectory(sDirPath))
                {
                    // 禁止操作端末ログ退避ファイル取得
                    string[] files = Directory.GetFiles(sDirPath, "*", SearchOption.TopDirectoryOnly);
                    // Full paths on the share are returned.
                    backupFiles.AddRange(files);
                }
            }

            return backupFiles;
        }

        /// <summary>
        /// 退避したアラートファイルを取得する。
        /// </summary>
        /// <returns>退避したアラートファイル</returns>
        public static List<string> GetBackupAlertFiles()
        {
            // Same as GetBackupDtkLogFiles, but for the single "alertlist" entry.
            MethodBase mb = MethodBase.GetCurrentMethod();
            List<string> backupFiles = new List<string>();

            string externalSavePath = MakeExternalProgramDataPath();
            if (string.IsNullOrEmpty(externalSavePath))
            {
                NcLogger.Information(mb, "外部データパス指定なし");
                return backupFiles;
            }

            // The backup folder comes from the dstpath of the "alertlist" entry.
            string dstPath = NcPolicy.GetAttributeValue(ExternalDataListPath, "index", "alertlist", "dstpath");

            string sDirPath = FileUtil.JoinPathName(externalSavePath, dstPath);

            if (FileUtil.ExistDirectory(sDirPath))
            {
                // アラートファイル退避ファイル取得
                string[] files = Directory.GetFiles(sDirPath, "*", SearchOption.TopDirectoryOnly);
                backupFiles.AddRange(files);
            }

            return backupFiles;
        }

        /// <summary>
        /// 退避先の指定ユーザのデータを削除する。
        /// </summary>
        /// <param name="assetIdList">削除対象の資産管理番号のリスト</param>
        /// <returns>削除成功 : True / 削除失敗 : False</returns>
        public static bool DeleteBackupData(List<string> assetIdList)
        {
            // Connects to the share and deletes <share>\EXTERNAL_ROOT_FOLDER\<assetId> for each
            // ID. A failed delete sets the result to false but later IDs are still tried. Returns
            // true when no share is configured or every existing folder was deleted.
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "DeleteBackupData Start");
            try
            {
                string externalSavePath = GetRegistryExternalProgramDataPath();
                // No configured share means nothing to delete, which counts as success.
                if (string.IsNullOrEmpty(externalSavePath))
                {
                    NcLogger.Information(mb, "外部データパス指定なし");
                    return true;
                }

                // 退避先サーバの接続処理実行
                if (ConnectBackupServer() == false)
                {
                    // finally still calls DisconnectBackupServer after this return.
                    return false;
                }

                bool dellRet = true;
                foreach (var assetId in assetIdList)
                {
                    // The folder is named by asset ID, unlike MakeExternalProgramDataPath, which
                    // names it by user.
                    string delTargetPath = FileUtil.JoinPathName(externalSavePath, EXTERNAL_ROOT_FOLDER, assetId);

                    // 退避フォルダがあったら削除をやっちゃう
                    if (FileUtil.Exists(delTargetPath))
                    {
                        NcLogger.Information(mb, "外部データパス資産管理番号={0}の削除を実行", assetId);
                        try
                        {
                            FileUtil.DeleteDirectory(delTargetPath);
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(mb, "外部データパスのユーザディレクトリ削除で例外が発生：{0}", ex.Message);
                            NcLogger.Error(ex);
                            dellRet = false;
                        }
                    }
                }

                return dellRet;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return false;
            }
            finally
            {
                // Runs after every return above, including the early true when no share is
                // configured.
                DisconnectBackupServer();
            }
        }

        /// <summary>
        /// レジストリから外部データ格納先を取得する。
        /// </summary>
        /// <returns>退避先指定情報(取得できない場合は空文字列)</returns>
        private static string GetRegistryExternalProgramDataPath()
        {
            // 外部データ格納先取得
            try
            {
                // Any exception from the registry read is turned into an empty string, so callers
                // only need IsNullOrEmpty.
                return RegistryUtil.GetString(
                    RegistryUtil.Hkey.HkeyLocalMachine,
                    NcEnvironment.AppBaseRegistryKey,
                    "ExternalProgramDataPath");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 外部データ格納先がレジストリで指定されているか判別する
        /// </summary>
        /// <returns>外部データ格納パスが有効ならTrue</returns>
        public static bool HasExternalProgramDataPath()
        {
            // Only checks that a value is present; it does not check whether the share can be
            // reached.
            return string.IsNullOrEmpty(GetRegistryExternalProgramDataPath()) == false;
        }

        /// <summary>
        /// 復元完了フラグの登録。
        /// </summary>
        private static void SetRegistryRestoreCompleteFlag()
        {
            // リストア完了レジストリ登録
            RegistryUtil.SetDword(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "RestoreCompleteFlag", 1);
        }
        #endregion
    }
}
