/*
 * Provides file helpers that report the expected failures as int codes from the constants below,
 * instead of throwing. SetAcl reads the access rules of a file or folder and adds each requested
 * rule that has no exact match under CompareAcl. It writes the security descriptor back only when
 * something was added. ReplaceFile deletes the destination and moves the source over it through
 * ReplaceFileEx, which retries. When that reports failure or throws, ReplaceFile registers a
 * replace-on-reboot through CallMoveFileEx and MoveFileEx. The static computerName is shared
 * state: SetAcl fills it on first need and prefixes it to identities whose entry asks for a
 * machine name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Runtime.InteropServices;

using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// Melvato / 独自 実装に使用するファイルユーティリティ群
    /// </summary>
    public static class FileCopyUtil
    {
        /// <summary>
        /// 処理成功
        /// </summary>
        public const int ERR_SUCCESS = 0;
        /// <summary>
        /// アクセスリストを設定するコンピュータ名
        /// </summary>
        public static string computerName;

        /// <summary>ERR_ACCESS</summary>
        public const int ERR_ACCESS = -3005;
        /// <summary>ERR_ADD_RECORD</summary>
        public const int ERR_ADD_RECORD = -1104;
        /// <summary>ERR_APPLY_EXECUTING</summary>
        public const int ERR_APPLY_EXECUTING = -1117;
        /// <summary>ERR_CANCELED</summary>
        public const int ERR_CANCELED = -1202;
        /// <summary>ERR_CHECK_SIGNATURE</summary>
        public const int ERR_CHECK_SIGNATURE = -2011;
        /// <summary>ERR_COUNTER_INCREMENT</summary>
        public const int ERR_COUNTER_INCREMENT = -1112;
        /// <summary>ERR_DB_ACCESS</summary>
        public const int ERR_DB_ACCESS = -1111;
        /// <summary>ERR_DB_CONNECT</summary>
        public const int ERR_DB_CONNECT = -1110;
        /// <summary>ERR_DB_DEADLOCK</summary>
        public const int ERR_DB_DEADLOCK = -1114;
        /// <summary>ERR_DELETE_RECODE</summary>
        public const int ERR_DELETE_RECODE = -1105;
        /// <summary>ERR_DIFFFIND_FAILED</summary>
        public const int ERR_DIFFFIND_FAILED = -2004;
        /// <summary>ERR_DIR_NOTEXIST</summary>
        public const int ERR_DIR_NOTEXIST = 2009;
        /// <summary>ERR_EXIST_CONTAINERNAME</summary>
        public const int ERR_EXIST_CONTAINERNAME = -1109;
        /// <summary>ERR_EXIST_OFFLIME</summary>
        public const int ERR_EXIST_OFFLIME = -1116;
        /// <summary>ERR_EXIST_RESOURCENAME</summary>
        public const int ERR_EXIST_RESOURCENAME = -1113;
        /// <summary>ERR_FILE_WRITE</summary>
        public const int ERR_FILE_WRITE = -1203;
        /// <summary>ERR_FILEIO</summary>
        public const int ERR_FILEIO = -3004;
        /// <summary>ERR_FILELISTDB_INCORRECT</summary>
        public const int ERR_FILELISTDB_INCORRECT = -2016;
        /// <summary>ERR_FILETRANS_EXCEPTION</summary>
        public const int ERR_FILETRANS_EXCEPTION = -2015;
        /// <summary>ERR_INTERNALERROR</summary>
        public const int ERR_INTERNALERROR = -1199;
        /// <summary>ERR_INVALID_PARM</summary>
        public const int ERR_INVALID_PARM = -1115;
        /// <summary>ERR_MAKETMPFILE_FAILED</summary>
        public const int ERR_MAKETMPFILE_FAILED = -2003;
        /// <summary>ERR_MOVEFILE_EX_FAILED</summary>
        public const int ERR_MOVEFILE_EX_FAILED = 2010;
        /// <summary>ERR_NO_NETWORKINFO</summary>
        public const int ERR_NO_NETWORKINFO = -2007;
        /// <summary>ERR_NOPAH</summary>
        public const int ERR_NOPAH = -3002;
        /// <summary>ERR_NORECORD</summary>
        public const int ERR_NORECORD = -1108;
        /// <summary>ERR_NOTEXIST_CONTAINER_ID</summary>
        public const int ERR_NOTEXIST_CONTAINER_ID = -1102;
        /// <summary>ERR_NOTEXIST_ID</summary>
        public const int ERR_NOTEXIST_ID = -1100;
        /// <summary>ERR_NOTEXIST_MACHINEID</summary>
        public const int ERR_NOTEXIST_MACHINEID = -1101;
        /// <summary>ERR_NOTEXIST_RESOURCE_ID</summary>
        public const int ERR_NOTEXIST_RESOURCE_ID = -1103;
        /// <summary>ERR_REGIST_TASK_FAILED</summary>
        public const int ERR_REGIST_TASK_FAILED = -2008;
        /// <summary>ERR_REGSVR32_REG_FAILED</summary>
        public const int ERR_REGSVR32_REG_FAILED = -2012;
        /// <summary>ERR_REGSVR32_UNREG_FAILED</summary>
        public const int ERR_REGSVR32_UNREG_FAILED = -2013;
        /// <summary>ERR_ERR_REMOTEFILE_OPERATE_FAILED</summary>
        public const int ERR_REMOTEFILE_OPERATE_FAILED = -2014;
        /// <summary>ERR_REMOTING</summary>
        public const int ERR_REMOTING = -2005;
        /// <summary>ERR_SERVER_SESSION_DISCONNECT</summary>
        public const int ERR_SERVER_SESSION_DISCONNECT = -2017;
        /// <summary>ERR_SET_ACL_FAILED</summary>
        public const int ERR_SET_ACL_FAILED = -2002;
        /// <summary>ERR_SOCKET</summary>
        public const int ERR_SOCKET = -2006;
        /// <summary>ERR_STATE</summary>
        public const int ERR_STATE = -1107;
        /// <summary>ERR_UNKNOWN</summary>
        public const int ERR_UNKNOWN = -999;
        /// <summary>ERR_UPDATE_RECODE</summary>
        public const int ERR_UPDATE_RECODE = -1106;
        /// <summary>ERR_UPDATEINFO_LOADFAILED</summary>
        public const int ERR_UPDATEINFO_LOADFAILED = -2000;
        /// <summary>ERR_UPDATEINFO_SAVEFAILED</summary>
        public const int ERR_UPDATEINFO_SAVEFAILED = -2001;
        /// <summary>RET_EXIST_CONTAINER</summary>
        public const int RET_EXIST_CONTAINER = 1;
        /// <summary>RET_NOTEXIST_CONTAINER</summary>
        public const int RET_NOTEXIST_CONTAINER = 0;
        /// <summary>ERROR_DISK_FULL</summary>
        private const int ERROR_DISK_FULL = 0x70;

        /// <summary>
        /// ファイルおよびフォルダの移動および名前の変更
        /// </summary>
        private const uint MOVEFILE_REPLACE_EXISTING = 0x00000001;
        /// <summary>
        /// ファイルおよびフォルダの移動および名前の変更
        /// </summary>
        private const uint MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004;

        #region 解放のためのインポート

        /// <summary>
        /// 解放のためのインポート
        /// </summary>
        /// <param name="existingFileName">解放するファイル名</param>
        /// <param name="newFileName">解放先のファイル名</param>
        /// <param name="flags">フラグ</param>
        /// <returns>成否</returns>
        [DllImport("KERNEL32.DLL", EntryPoint = "MoveFileEx")]
        private static extern bool MoveFileEx(
            string existingFileName,
            string newFileName,
            uint flags);

        #endregion 解放のためのインポート

        #region SetAcl

        /// <summary>
        /// アクセスリスト情報を設定する
        /// </summary>
        /// <param name="targetPath">ターゲットパス</param>
        /// <param name="aclDataList">アクセス情報リスト</param>
        /// <param name="isDir">ターゲットパスがフォルダ名であるかどうか</param>
        /// <returns>エラーコード</returns>
        public static int SetAcl(string targetPath, System.Collections.Generic.List<FileAclBaseData> aclDataList, bool isDir)
        {
            // Each log call passes the current method so that entries can be traced to SetAcl. The
            // target path is logged at start so that a later error entry can be tied to it.
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "SetAcl()開始 targetPath={0}",
                new object[] { targetPath });

            // err starts as ERR_SUCCESS and changes only in the catch blocks below. Any exception
            // type not caught there leaves SetAcl unhandled.
            int err = 0;

            try
            {
                // Only the DirectoryInfo/DirectorySecurity pair or the FileInfo/FileSecurity pair
                // is assigned, chosen by isDir. Every later use checks the same isDir flag, so the
                // unassigned pair is never dereferenced.
                DirectoryInfo di = null;
                FileInfo fi = null;
                DirectorySecurity ds = null;
                FileSecurity fs = null;
                AuthorizationRuleCollection rules = null;

                // ディレクトリと判断した場合
                if (isDir)
                {
                    di = new DirectoryInfo(targetPath);
                    ds = di.GetAccessControl();
                    // GetAccessRules(true, true, NTAccount) returns explicit and inherited rules,
                    // with identities as account names in domain\name form. CompareAcl relies on
                    // that form when it compares identities as strings.
                    rules = ds.GetAccessRules(true, true, typeof(NTAccount));
                }
                else
                {
                    // ファイルと判断した場合
                    fi = new FileInfo(targetPath);
                    fs = fi.GetAccessControl();
                    rules = fs.GetAccessRules(true, true, typeof(NTAccount));
                }

                bool isAddAuthority;
                bool isUpdated = false;
                string rightsString = string.Empty;

                // 強制リセットされた場合は、コンピュータ名を工場値で設定しておく。
                if (string.IsNullOrEmpty(computerName))
                {
                    // computerName is public and static. Once filled it is reused by every later
                    // call, and any caller may overwrite it.
                    computerName = OsInformation.GetComputerName();
                }

                // Each entry is checked against the rules read before any additions. A rule added
                // earlier in this same call is therefore not found when a later entry in
                // aclDataList duplicates it.
                foreach (FileAclBaseData baseData in aclDataList)
                {
                    // 権限を付加コード
                    isAddAuthority = false;
                    // rightsString is set from this entry's identity before the inner loop, so the
                    // rule added below uses it even when the target has no rules at all.
                    rightsString = baseData.IsRemovedComputerName ? computerName + @"\" + baseData.IdentityReference : baseData.IdentityReference;
                    // When the target has no rules, this loop does not run, isAddAuthority stays
                    // false, and the entry's rule is added.
                    foreach (FileSystemAccessRule targetRule in rules)
                    {
                        // IdentityReference is rewritten to the qualified name only for the
                        // CompareAcl call. Both exits from this iteration restore the saved value,
                        // so the caller's list comes back unchanged.
                        string backupResourceId = baseData.IdentityReference;

                        // コンピュータの名前を付与する必要がある場合
                        if (baseData.IsRemovedComputerName)
                        {
                            // For example, computerName "PC01" and IdentityReference "Users" give
                            // "PC01\Users". This is the form GetAccessRules reports for a local
                            // account.
                            rightsString = computerName + @"\" + baseData.IdentityReference;
                            baseData.IdentityReference = rightsString;
                        }
                        else
                        {
                            rightsString = baseData.IdentityReference;
                        }

                        // アクセスコントロールリストを比較
                        if (CompareAcl(baseData, targetRule))
                        {
                            // True here means an equal rule already exists, so the add step below
                            // is skipped for this entry.
                            isAddAuthority = true;
                            baseData.IdentityReference = backupResourceId;
                            break;
                        }

                        // Without this restore, the next iteration would prefix the name again and
                        // compare "PC01\PC01\Users".
                        baseData.IdentityReference = backupResourceId;
                    }

                    // Reached with isAddAuthority false when no rule matched or when the target
                    // has no rules.
                    if (isAddAuthority == false)
                    {
                        try
                        {
                            // アクセスコントロールリストにルールを追加
                            FileSystemAccessRule rule = new FileSystemAccessRule(rightsString,
                                                                                 baseData.FileSystemRights,
                                                                                 baseData.InheritanceFlags,
                                                                                 baseData.PropagationFlags,
                                                                                 baseData.AccessControlType);
                            // The identity is logged before AddAccessRule, so a warning that
                            // follows can be matched to the rule that was attempted.
                            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "FileSystemAccessRule new ResourceId:{0}", new object[] { rightsString });

                            if (isDir)
                            {

                                ds.AddAccessRule(rule);
                            }
                            else
                            {
                                fs.AddAccessRule(rule);
                            }
                            // isUpdated is set only after an add that did not throw. If every
                            // entry matched or every add failed, nothing is written back to the
                            // target.
                            isUpdated = true;
                        }
                        catch (Exception ex)
                        {
                            // リソースIDが存在しない場合に例外が起きるようなので、その場合は警告として残しておくだけにする。
                            NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "アクセスコントロールリスト追加時例外 ResourceId:{0}, MSG:{1}", new object[] { rightsString, ex.Message });
                        }
                    }
                }
                // Writing only when updated means that a call where every entry already exists
                // leaves the security descriptor untouched.
                if (isUpdated)
                {
                    if (isDir)
                    {
                        // フォルダに対してアクセスコントロールリストプロパティを適応
                        di.SetAccessControl(ds);
                    }
                    else
                    {
                        // ファイルに対してアクセスコントロールリストプロパティを適応
                        fi.SetAccessControl(fs);
                    }
                }
            }
            catch (PrivilegeNotHeldException ex)
            {
                // Missing privileges and denied access both map to ERR_SET_ACL_FAILED. The
                // exception is also written to the log.
                err = ERR_SET_ACL_FAILED;
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "SetAcl()でPrivilegeNotHeldException例外");
                NcLogger.WriteException(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                err = ERR_SET_ACL_FAILED;
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "SetAcl()でUnauthorizedAccessException例外");
                NcLogger.WriteException(ex);
            }
            catch (PlatformNotSupportedException)
            {
                // この例外はエラーにはしない
                err = ERR_SUCCESS;
                // On platforms without ACL support the call reports success and only a trace entry
                // is written.
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "SetAcl()でPlatformNotSupportedException例外");
            }
            catch (IOException ex)
            {
                // An IOException, such as one for a target that does not exist, maps to
                // ERR_FILEIO.
                err = ERR_FILEIO;
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "SetAcl()でIOException例外");
                NcLogger.WriteException(ex);
            }

            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "SetAcl()終了");
            // Returns ERR_SUCCESS (0) or the code chosen by the matching catch block.
            return err;
        }

        #endregion SetAcl

        #region ReplaceFile

        /// <summary>
        /// ファイルを置き換える(.Net Framework Api)
        /// </summary>
        /// <param name="srcFilePath">置き換え元ファイルパス名</param>
        /// <param name="destFilePath">置き換え先ファイルパス名</param>
        /// <param name="moveFileExCalled">MoveFileExの呼出有無</param>
        /// <returns>0正常終了</returns>
        public static int ReplaceFile(string srcFilePath, string destFilePath, out bool moveFileExCalled)
        {
            // Both paths are logged first, so the error entries that follow can be tied to this
            // replacement.
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "ReplaceFile() src={0}, dest={1}", new object[] { srcFilePath, destFilePath });
            // moveFileExCalled becomes true only when the reboot fallback is needed.
            moveFileExCalled = false;
            // result stays 0 unless CallMoveFileEx runs.
            int result = 0;

            try
            {
                try
                {
                    // The existing destination is deleted first, because File.Move inside
                    // ReplaceFileEx fails when the destination already exists.
                    if (File.Exists(destFilePath))
                    {
                        // 読み取り専用等を解除しないと削除できない場合がある
                        File.SetAttributes(destFilePath, FileAttributes.Normal);

                        // A failure here does not stop the replacement. It is logged by the catch
                        // below, and ReplaceFileEx tries the delete again.
                        File.Delete(destFilePath);
                    }
                    else if (Directory.Exists(destFilePath))
                    {
                        NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "同じ名前のフォルダが存在します（置換不可）: {0}", new object[] { destFilePath });
                        // A folder at the destination is never replaced. This return skips the
                        // move and the reboot fallback, because the finally block skips the move
                        // for a folder and the MoveFileEx branch below is not reached.
                        return ERR_NOPAH;
                    }
                }
                catch (Exception ex)
                {
                    // 何かがつかんじゃっているだけの場合を除外する
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "ReplaceFile() is fails.");
                    // The exception is logged and swallowed, so the finally block still attempts
                    // the move.
                    NcLogger.WriteException(ex);
                }
                finally
                {
                    // ReplaceFileEx gets 3 attempts, 1000 ms apart. Each failure sleeps before the
                    // next count, so a locked destination can hold this call for about 3 seconds
                    // before the reboot fallback.
                    if (!Directory.Exists(destFilePath))
                    {
                        // ReplaceFileEx returns true on success. Its negation therefore requests
                        // the MoveFileEx fallback exactly when the move did not succeed.
                        moveFileExCalled = !(ReplaceFileEx(srcFilePath, destFilePath, 3, 1000));
                    }
                }
            }
            catch (IOException ex)
            {
                // リトライして、置き換えられない。
                // 再起動して置き換えを行う。
                moveFileExCalled = true;
                // This catch receives IOExceptions thrown from the finally block. These include
                // the wrapper that ReplaceFileEx throws for unexpected exceptions and errors from
                // its final File.Copy.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "ReplaceFile()でIOException");
                NcLogger.WriteException(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                // An UnauthorizedAccessException from the final File.Copy in ReplaceFileEx also
                // falls back to a replace at reboot.
                moveFileExCalled = true;
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "ReplaceFile()でUnauthorizedAccessException");
                NcLogger.WriteException(ex);
            }

            // Runs after a failed move or a caught exception, but not after the
            // folder-at-destination return.
            if (moveFileExCalled)
            {
                // MoveFileExを使って不明状態を回避する。
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "Call MoveFileEx(): {0} -> {1}", new object[] { srcFilePath, destFilePath });

                // CallMoveFileEx always sets moveFileExCalled to true. A result of 0 together with
                // true means the replacement is pending until the next reboot, and
                // ERR_MOVEFILE_EX_FAILED means even that registration failed.
                result = CallMoveFileEx(srcFilePath, destFilePath, out moveFileExCalled);
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "CallMoveFileEx() result = {0}", new object[] { result });
            }

            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "ReplaceFile()終了 result={0}", new object[] { result });
            // Without the fallback, result is 0 whether or not the move succeeded, so success is
            // shown by moveFileExCalled being false.
            return result;

        }

        /// <summary>
        /// ファイルを置き換える(MoveFileEx)
        /// </summary>
        /// <param name="srcFile">置き換え元ファイル名</param>
        /// <param name="destFile">置き換え先ファイル名(nullならば削除）</param>
        /// <param name="callMoveFileExFlag">MoveFileExの呼出有無</param>
        /// <returns>0:正常終了,0以外：エラー</returns>
        private static int CallMoveFileEx(string srcFile, string destFile, out bool callMoveFileExFlag)
        {
            // Set unconditionally, so the caller's out flag reads true after any call to this
            // method.
            callMoveFileExFlag = true;
            int result = ERR_SUCCESS;

            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "MoveFileEx()コール");

            bool moveResult = true;
            // With a destination, the flags ask MoveFileEx to overwrite an existing file and to
            // defer the move until the next reboot.
            if (destFile != null)
            {
                moveResult = MoveFileEx(srcFile, destFile.ToString(),
                                                    MOVEFILE_REPLACE_EXISTING | MOVEFILE_DELAY_UNTIL_REBOOT);

            }
            else
            {
                // With no new name and the delay flag, MoveFileEx registers srcFile for deletion
                // at the next reboot.
                moveResult = MoveFileEx(srcFile, destFile,
                                                    MOVEFILE_DELAY_UNTIL_REBOOT);
            }

            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "MoveFileEx() result = {0}", new object[] { moveResult });
            // ERR_MOVEFILE_EX_FAILED is positive, unlike most codes here, so only a nonzero test
            // catches it and a test for a negative result does not.
            if (!moveResult)
            {
                result = ERR_MOVEFILE_EX_FAILED;

                NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "MoveFileEx失敗 srcFile={0}, destFile={1}", new object[] { srcFile, destFile });
            }
            else
            {
                if (destFile != null)
                {
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "MoveFileEx[コピー登録] srcFile={0}, destFile={1}", new object[] { srcFile, destFile });
                }
                else
                {
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "MoveFileEx[削除登録] File={0}", new object[] { srcFile });
                }
            }

            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "CallMoveFileEx() result = {0}", new object[] { result });
            // ERR_SUCCESS means the deferred move or delete was registered, not that it has
            // happened.
            return result;
        }

        /// <summary>
        /// ファイル置き換え(拡張)
        /// </summary>
        /// <param name="srcFileName">ソースファイル名</param>
        /// <param name="destFileName">ディストネーションファイル名</param>
        /// <param name="limit">リトライ回数</param>
        /// <param name="interval">次のリトライまでの時間(msec)</param>
        /// <returns>成否</returns>
        private static bool ReplaceFileEx(string srcFileName, string destFileName, int limit, int interval)
        {
            // retValue turns true only after File.Move completes without throwing.
            bool retValue = false;
            int retryCount = 0;

            // A limit of 0 or less still gives one attempt.
            limit = Math.Max(1, limit);
            // The loop ends after a success, after limit failed attempts, or through the disk-full
            // break.
            while (retValue == false && retryCount < limit)
            {
                try
                {
                    // File.Move fails when the destination exists, so the destination is deleted
                    // first on each attempt.
                    if (File.Exists(destFileName))
                    {
                        File.Delete(destFileName);
                    }
                    File.Move(srcFileName, destFileName);
                    // Reached only when the move finished without throwing.
                    retValue = true;
                }
                catch (IOException ex)
                {
                    // The last Win32 error code is read only to compare it with ERROR_DISK_FULL
                    // and to include it in the log line.
                    int error = Marshal.GetLastWin32Error();
                    retValue = false;

                    if (error == ERROR_DISK_FULL)
                    {
                        // 30GB以上の容量のファイルをリトライしてもファイルを置き換えられない。
                        // 実験結果では、File.Copyを実行した場合に最初にエラー発生した。
                        NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "ディスクに十分な空き領域が無いため処理を中止");
                        // A full disk stops retrying at once, with no sleep and no final
                        // File.Copy, and the method returns false.
                        retryCount = limit;
                        break;
                    }

                    // File.Moveに失敗した場合はリトライする。
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "[{0}回目] {1}:{2} {3} -> {4}",
                        retryCount + 1, error, ex.Message, srcFileName, destFileName);
                    // An interval of 0 or less retries without pausing.
                    if (interval > 0)
                    {
                        Thread.Sleep(interval);
                    }
                    ++retryCount;

                    // After the last failed move, File.Copy overwrites the destination. retValue
                    // stays false, so the method returns false even when the copy succeeds. An
                    // exception from File.Copy leaves this method.
                    if (retryCount == limit)
                    {
                        // リトライの最後はコピーしてみる
                        File.Copy(srcFileName, destFileName, true);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Denied access is retried the same way as an IOException, but without the
                    // disk-full check.
                    int error = Marshal.GetLastWin32Error();
                    retValue = false;
                    // NFMイベントログにUnauthorizedAccessExceptionエラーがでないように
                    // 変更 
                    // 変更後のエラーは、処理失敗だが原因はイベントログに表示されない。
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "[{0}回目] {1}:{2} {3} -> {4}",
                        retryCount + 1, error, ex.Message, srcFileName, destFileName);
                    if (interval > 0)
                    {
                        Thread.Sleep(interval);
                    }
                    ++retryCount;

                    if (retryCount == limit)
                    {
                        // リトライの最後はコピーしてみる
                        File.Copy(srcFileName, destFileName, true);
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception ends the retries.
                    retValue = false;
                    retryCount = limit;
                    // Wrapping the exception as an IOException, with the original as inner
                    // exception, sends it to the IOException catch in ReplaceFile and so to the
                    // reboot fallback.
                    throw new IOException(ex.Message, ex);
                }
            }

            // True only when File.Move succeeded on some attempt.
            return retValue;
        }

        #endregion ReplaceFile

        #region AclチェックメソッドCompareAcl

        /// <summary>
        /// アクセスリストの比較
        /// </summary>
        /// <param name="srcData">比較元データ</param>
        /// <param name="destData">比較先データ</param>
        /// <returns>true:一致, false:不一致</returns>
        public static bool CompareAcl(FileAclBaseData srcData, FileSystemAccessRule destData)
        {
            if (destData.IdentityReference.ToString() != srcData.IdentityReference)
            {
                return false;
            }

            // Rights must be equal, not merely covering: an existing rule with more rights than
            // the entry still counts as a mismatch.
            if (destData.FileSystemRights != srcData.FileSystemRights)
            {
                return false;
            }

            if (destData.InheritanceFlags != srcData.InheritanceFlags)
            {
                return false;
            }

            if (destData.PropagationFlags != srcData.PropagationFlags)
            {
                return false;
            }

            if (destData.AccessControlType != srcData.AccessControlType)
            {
                return false;
            }

            // The rules include inherited ones. An entry with IsInherited false therefore never
            // matches an inherited rule, even an otherwise equal one, and SetAcl adds an explicit
            // copy.
            if (destData.IsInherited != srcData.IsInherited)
            {
                return false;
            }

            // All six properties matched.
            return true;
        }

        #endregion AclチェックメソッドCompareAcl
    }
}
