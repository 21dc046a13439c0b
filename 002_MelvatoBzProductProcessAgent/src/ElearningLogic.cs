using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

using Melvato.Common;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.Util.Security;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Elearning;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.ServerInterface.ManagePolicy;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// eラーニング機能のエージェントロジックのクラス。
    /// </summary>
    internal class ElearningLogic
    {
        #region 定数

        /// <summary>
        /// 受講管理作業ファイル名
        /// </summary>
        private const string LEARNING_WK_CSV_FILE_NAME = "WkCourceManagement_LMS.csv";

        /// <summary>
        /// 受講管理作業ファイル名
        /// </summary>
        private const string LEARNING_WK_FILE_NAME = "WkCourceManagement_LMS.pdzx";

        /// <summary>
        /// 作業ファイル名
        /// </summary>
        private const string WK_LOG_LAST_UPLOAD_CSV = "wkLogLastUpload.csv";

        /// <summary>
        /// 作業ファイル名
        /// </summary>
        private const string WK_LOG_LAST_UPLOAD_PDZX = "wkLogLastUpload.pdzx";

        /// <summary>
        /// eラーニングのアンインストール判定を行う項目数
        /// </summary>
        private const int LEARNING_LMS_ITEM_COUNT = 13;

        #endregion

        #region プロパティ

        #endregion

        #region フィールド

        #endregion

        #region コンストラクタ

        #endregion

        #region メソッド

        #region 受講情報割当処理

        /// <summary>
        /// 受講情報の割当処理を行う
        /// </summary>
        /// <param name="learningManagementId">受講管理ID</param>
        public static void CourseInfoAllocation(int learningManagementId)
        {
            // The out value is discarded here, so callers that need to tell a communication
            // failure from other failures must use the two-argument overload.
            bool isWebError = false;
            CourseInfoAllocation(learningManagementId, out isWebError);
        }

        /// <summary>
        /// 受講情報の割当処理を行う
        /// </summary>
        /// <param name="learningManagementId">受講管理ID</param>
        /// <param name="isWebError">Web異常が発生したかどうか</param>
        public static void CourseInfoAllocation(int learningManagementId, out bool isWebError)
        {
            // The steps run in a fixed order: feature check, MELRIRA download into a per-ID
            // folder, LMS download into temp, merge or creation of the local LMS file, then
            // removal of function-state 5800 records. isWebError becomes true only when a server
            // response reports a web error; plain failures and caught exceptions leave it false
            // and only write a log.
            System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(MethodBase, "CourseInfoAllocation() Start");

            // Set first so that every return path leaves the out parameter assigned, including the
            // early return when the feature is not installed.
            isWebError = false;

            // eラーニング機能がインストールされているか確認する。
            if (!BzEnvironment.UseElerningFunction())
            {
                NcLogger.Information(MethodBase, "eラーニング機能(LMS)がインストールされていないため、処理を中断");
                return;
            }

            // 作業用パスの作成
            string tempCsvFilePath = NcEnvironment.MakeTempFilePath(LEARNING_WK_CSV_FILE_NAME);
            // Both work paths are handed to the merge, which deletes them when it finishes; the
            // create branch reuses only the CSV path.
            string tempWkFilePath = NcEnvironment.MakeTempFilePath(LEARNING_WK_FILE_NAME);

            // ダウンロードした受講管理ファイル(LMS)格納パス
            string downloadLMSFilePath = NcEnvironment.MakeTempFilePath("CourceManagementLMS.pdzx");

            // 受講管理ファイルのダウンロード先フォルダパス
            string downloadFilePath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\Learning\\Contents", learningManagementId.ToString());
            // The MELRIRA file is written into ProgramData Pref\Learning\Contents\<ID> and stays
            // there after this method, unlike the LMS download, which goes to temp and is deleted
            // in finally.
            string downloadMELRIRAFilePathName = FileUtil.JoinPathName(downloadFilePath, "CourceManagement.pdzx");

            // もしフォルダがなかったら、フォルダ作成する
            if (FileUtil.ExistDirectory(downloadFilePath) == false)
            {
                // The folder has to exist before the download is given a path inside it.
                FileUtil.CreateDirectory(downloadFilePath);
            }

            // ローカルに保存された受講管理ファイルパス
            string oldFilePath = FileUtil.JoinPathName(
                                    FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\LMS")
                                    , "CourceManagementLMS.pdzx");

            try
            {

                ElearningIF elearning = new ElearningIF();

                // 1.共通ドライブから受講管理ファイル(MELRIRA)を取得
                NcLogger.Information(MethodBase, "受講管理IDが{0}の受講管理ファイル(MELRIRA)ダウンロードを開始",
                    learningManagementId);

                // This step gates the rest: if it does not succeed, the LMS file is never fetched
                // and the local LMS record is left unchanged.
                BzResponse response = elearning.GetCourseManagementFile(ElearningIF.FileClass.MELRIRA, learningManagementId, downloadMELRIRAFilePathName);

                // The web-error test comes before the general success test so that the server
                // manager is notified and the caller can tell this case apart from other failures.
                if (response.IsWebError())
                {
                    NcLogger.Error(MethodBase, "受講管理ファイル(MELRIRA)のダウンロードに失敗。結果：{0}、エラー内容：{1}",
                        response.StatusCode, response.GetMessage(string.Empty));
                    NotifyServerManager.SetNotifyServerManager(response);
                    isWebError = true;
                    return;
                }
                else if (!response.IsSuccess())
                {
                    NcLogger.Error(MethodBase, "受講管理ファイル(MELRIRA)のダウンロードに失敗");
                    return;
                }

                // 2.共通ドライブから受講管理(LMS)ファイルを取得
                NcLogger.Information(MethodBase, "受講管理IDが{0}の受講管理ファイル(LMS)のダウンロードを開始", learningManagementId);

                // Unlike the MELRIRA call, this result is only tested for success, so a web error
                // here is handled like any other failure and does not set isWebError.
                if (elearning.GetCourseManagementFile(ElearningIF.FileClass.LMS, learningManagementId,
                    downloadLMSFilePath).IsSuccess())
                {
                    // oldFilePath is the long-lived local LMS record; the downloaded file only
                    // ever updates it and is then discarded in finally.
                    if (FileUtil.ExistFile(oldFilePath))
                    {
                        // 3.ダウンロードした受講管理ファイル(LMS)を既存の受講管理(LMS)ファイルとマージ
                        // 既存ファイルが存在すれば、ダウンロードした受講管理(LMS)ファイルとマージする。
                        NcLogger.Information(MethodBase, "既存の受講管理ファイル(LMS)が存在するためマージ処理を行う");
                        // On merge failure the method returns before the function-state records
                        // are deleted, so the server side is left as it was.
                        if (MergeCourseManagementFile(oldFilePath, downloadLMSFilePath, tempCsvFilePath, tempWkFilePath) == false)
                        {
                            // 失敗したら、処理を抜ける。
                            return;
                        }
                    }
                    else
                    {
                        NcLogger.Information(MethodBase, "既存の受講管理ファイル(LMS)が存在しないため作成を行う");
                        // 既存ファイルが存在しない場合、ダウンロードした受講管理(LMS)ファイルを普通にコピー。
                        // 作業用CSVファイル名は同じなので、共通にする
                        try
                        {
                            // 読み込みファイルストリーム
                            using (Stream readStream = NcCoding.DecryptOfFileAes128(downloadLMSFilePath, NcCoding.SecretKeyPlace.Local))
                            {
                                // Only the first line of the downloaded file is read, so a newly
                                // created local file holds exactly one record; the merge branch
                                // likewise uses only the first downloaded row.
                                using (StreamReader readSReader = new StreamReader(readStream, Encoding.UTF8))
                                {
                                    string line = readSReader.ReadLine();
                                    // UTF8Encoding(false) writes no byte-order mark, the same
                                    // encoding the merge writer uses, so both branches produce
                                    // files in one encoding.
                                    File.WriteAllText(tempCsvFilePath, line, new UTF8Encoding(false));
                                }
                            }

                            // CSVファイル暗号化。
                            NcCoding.EncryptOfFileAes128(tempCsvFilePath, oldFilePath);
                        }
                        finally
                        {
                            // The plain CSV is removed whether or not encryption succeeded, so
                            // only the encrypted copy remains.
                            DeleteFileSafety(tempCsvFilePath);
                        }

                        // Everyoneに権限を付与する。(後でクライアントから書き込む場合があるため)
                        NcLogger.Information(MethodBase, "受講管理ファイル(LMS)　\"Everyone\"に権限を付与");
                        // This rule is added only when the local file is first created here; the
                        // merge branch overwrites the existing file in place instead.
                        var access = new FileSystemAccessRule(new NTAccount("everyone"), FileSystemRights.FullControl, AccessControlType.Allow);
                        var acl = File.GetAccessControl(oldFilePath);
                        acl.AddAccessRule(access);
                        File.SetAccessControl(oldFilePath, acl);
                    }

                    // 4.受講情報割当(Func_no=5800)の開始行の前で、下記の通り機能状態を削除
                    //   Func_noが5800
                    //   かつ、更新値１に受講管理IDが入っていること
                    NcLogger.Information(MethodBase, "機能状態テーブルから受講情報割当(func_no=5800)のレコードを削除");

                    EnvironmentIF envIf = new EnvironmentIF();
                    // This runs only after the local LMS file has been merged or created, so the
                    // server's 5800 state for this ID is cleared only once the local copy reflects
                    // the download.
                    BzResponse delResponse = envIf.DelMcFunctionState(5800, learningManagementId);
                    // Only a web error is acted on; any other unsuccessful result falls through
                    // and the method ends normally.
                    if (delResponse.IsWebError())
                    {
                        NcLogger.Error(MethodBase, "機能状態テーブルから受講情報割当のレコードの削除に失敗");
                        NotifyServerManager.SetNotifyServerManager(delResponse);
                        isWebError = true;
                        return;
                    }
                }
                else
                {
                    NcLogger.Error(MethodBase, "受講管理ファイル(LMS)のダウンロードに失敗");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers of either overload never see
                // them, and isWebError keeps the value it already had.
                NcLogger.Error(MethodBase, "受講情報の割当処理に失敗:{0}", ex);
                return;
            }
            finally
            {
                // The finally block runs on every return inside the try, including the early
                // failures, so the temp LMS download is always removed.
                NcLogger.Information(MethodBase, "ダウンロードした受講管理(LMS)ファイルを削除:{0}", downloadLMSFilePath);
                //　ダウンロードした受講管理(LMS)ファイルを削除する
                DeleteFileSafety(downloadLMSFilePath);
            }
        }

        /// <summary>
        /// 受講管理ファイルをマージ処理する
        /// </summary>
        /// <param name="oldPath">マージ先受講管理ファイル</param>
        /// <param name="newPath">マージ元受講管理ファイル</param>
        /// <param name="wkCsvPath">作業用CSVファイル</param>
        /// <param name="wkPdzxPath">作業用PDZXファイル</param>
        /// <returns>true：マージ成功、false：マージ失敗</returns>
        private static bool MergeCourseManagementFile(string oldPath, string newPath, string wkCsvPath, string wkPdzxPath)
        {
            // Rewrites the local LMS file with one record replaced or added. Local rows are copied
            // in order. A row whose first column (the course-management ID) equals that of the
            // first downloaded row is replaced by the downloaded row. If no row matched, the
            // downloaded row is appended at the end. Example: local IDs 3 and 7 with downloaded ID
            // 7 give 3 (local) then 7 (downloaded); downloaded ID 9 gives 3, 7, 9. Any exception
            // before the final copy returns false and leaves the local file unchanged.
            System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(MethodBase, "MergeCourseManagementFile() Start");

            try
            {
                // マージ先ファイルを開く。
                NcLogger.Information(MethodBase, "既存の受講管理ファイル(LMS)読み込み開始");
                using (Stream oldStream = NcCoding.DecryptOfFileAes128(oldPath, NcCoding.SecretKeyPlace.Local))
                {
                    using (CsvFileReader oldRCsvr = new CsvFileReader(new StreamReader(oldStream, Encoding.UTF8)))
                    {
                        // マージ元作業用ファイルを開く。
                        NcLogger.Information(MethodBase, "ダウンロードした受講管理ファイル(LMS)読み込み開始");
                        using (Stream newStream = NcCoding.DecryptOfFileAes128(newPath, NcCoding.SecretKeyPlace.Local))
                        {
                            using (CsvFileReader newRCsvr = new CsvFileReader(new StreamReader(newStream, Encoding.UTF8)))
                            {
                                // マージ用作業ファイルを開く。
                                using (CsvFileWriter rCsvW = new CsvFileWriter(wkCsvPath, new UTF8Encoding(false)))
                                {
                                    rCsvW.IsForciblyEnclose = true;
                                    rCsvW.IsNotOutputLastNewLine = true;                // 最終行は改行なし

                                    // マージしたかどうかのフラグ
                                    bool flag = false;

                                    List<string> oldItem = null;
                                    // ダウンロードしたファイルの行を取得
                                    List<string> downloadItem = newRCsvr.ReadCsvLine();

                                    // If the download has no rows, downloadItem is null and the
                                    // first index on it throws, which the catch turns into false;
                                    // this holds even when the local file is empty too.
                                    while ((oldItem = oldRCsvr.ReadCsvLine()) != null)
                                    {
                                        // This is ordinal string equality, so IDs written
                                        // differently, such as with leading zeros, count as
                                        // different records; every local row with the matching ID
                                        // is replaced, so duplicates stay duplicated.
                                        if (oldItem[0] == downloadItem[0])
                                        {
                                            // 受講管理IDが同じ
                                            List<string> mergeItem = new List<string>();

                                            // Exactly columns 0 to 10 are copied. Extra columns
                                            // are dropped, and a row with fewer than 11 columns
                                            // throws ArgumentOutOfRangeException, which fails the
                                            // whole merge.
                                            mergeItem.Add(downloadItem[0]);
                                            mergeItem.Add(downloadItem[1]);
                                            mergeItem.Add(downloadItem[2]);
                                            mergeItem.Add(downloadItem[3]);
                                            mergeItem.Add(downloadItem[4]);
                                            mergeItem.Add(downloadItem[5]);
                                            mergeItem.Add(downloadItem[6]);
                                            mergeItem.Add(downloadItem[7]);
                                            mergeItem.Add(downloadItem[8]);
                                            mergeItem.Add(downloadItem[9]);
                                            mergeItem.Add(downloadItem[10]);

                                            NcLogger.Information(MethodBase, "既存のファイルとダウンロードしたファイルの両方に存在する受講管理IDのデータため、ダウンロードしたファイルのデータをマージ用作業ファイルへ出力：{0}",
                                                                 downloadItem[0]);

                                            // 新しい情報をマージ用作業ファイルに格納する
                                            rCsvW.WriteCsvLine(mergeItem);

                                            // ダウンロードした情報をマージ用作業ファイルに格納したフラグ
                                            flag = true;

                                        }
                                        else
                                        {
                                            List<string> existsdItem = new List<string>();

                                            // The same 11-column rule applies to local rows, so
                                            // one short local row also aborts the merge.
                                            existsdItem.Add(oldItem[0]);
                                            existsdItem.Add(oldItem[1]);
                                            existsdItem.Add(oldItem[2]);
                                            existsdItem.Add(oldItem[3]);
                                            existsdItem.Add(oldItem[4]);
                                            existsdItem.Add(oldItem[5]);
                                            existsdItem.Add(oldItem[6]);
                                            existsdItem.Add(oldItem[7]);
                                            existsdItem.Add(oldItem[8]);
                                            existsdItem.Add(oldItem[9]);
                                            existsdItem.Add(oldItem[10]);

                                            NcLogger.Information(MethodBase, "既存のファイルにのみ存在する受講管理IDのデータため、既存のファイルのデータをマージ用作業ファイルへ出力：{0}",
                                                                 oldItem[0]);

                                            rCsvW.WriteCsvLine(existsdItem);
                                        }
                                    }

                                    // 既存のファイルに同じ受講管理IDがなかったので最後に書き込みを行う
                                    if (flag == false)
                                    {
                                        // flag is still false only when no local row matched,
                                        // which includes the case of a local file with no rows.
                                        List<string> addItem = new List<string>();

                                        addItem.Add(downloadItem[0]);
                                        addItem.Add(downloadItem[1]);
                                        addItem.Add(downloadItem[2]);
                                        addItem.Add(downloadItem[3]);
                                        addItem.Add(downloadItem[4]);
                                        addItem.Add(downloadItem[5]);
                                        addItem.Add(downloadItem[6]);
                                        addItem.Add(downloadItem[7]);
                                        addItem.Add(downloadItem[8]);
                                        addItem.Add(downloadItem[9]);
                                        addItem.Add(downloadItem[10]);

                                        NcLogger.Information(MethodBase, "ダウンロードしたファイルにのみ存在する受講管理IDのデータため、ダウンロードしたファイルのデータをマージ用作業ファイルへ出力：{0}",
                                                             downloadItem[0]);

                                        rCsvW.WriteCsvLine(addItem);
                                    }
                                }
                            }
                        }
                    }
                } // マージ先ファイルを閉じる。

                // 作業用CSVファイルを暗号化する
                NcLogger.Information(MethodBase, "マージ処理が完了したので作業用ファイルの暗号化を行う");
                // Encryption and the copy must come after the using blocks, because oldPath is one
                // of their open inputs and is the file the copy replaces. Writing to work files
                // first means a failure during merging never leaves a half-written local file.
                NcCoding.EncryptOfFileAes128(wkCsvPath, wkPdzxPath);

                // 作業用PDZXファイルを受講管理(LMS)ファイルパスへコピー
                File.Copy(wkPdzxPath, oldPath, true);
                NcLogger.Information(MethodBase, "マージ用作業ファイル:{0} → 受講管理(LMS)ファイル:{1}へコピー", wkPdzxPath, oldPath);
            }
            catch (System.Exception ex)
            {
                NcLogger.Error(MethodBase, "受講情報(LMS)のマージ処理に失敗：{0}", ex);
                return false;
            }
            finally
            {
                // Both work files are removed on success and on failure alike, so the plain CSV
                // never stays in the temp area after a call.
                NcLogger.Information(MethodBase, "作業用ファイルの削除:{0}、{1}", wkPdzxPath, wkCsvPath);
                DeleteFileSafety(wkPdzxPath);   // 作業用PDZX。
                DeleteFileSafety(wkCsvPath);    // 作業用CSV。
            }

            return true;
        }

        /// <summary>
        /// 指定パスのファイルを安全に削除する。
        /// </summary>
        /// <param name="file_path">ファイルパス。</param>
        private static void DeleteFileSafety(string file_path)
        {
            // A missing file is skipped, and any deletion exception is logged instead of thrown,
            // so finally blocks can call this without replacing the original outcome with a new
            // exception.
            System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                if (FileUtil.ExistFile(file_path) == true)
                {
                    FileUtil.DeleteFile(file_path);
                    NcLogger.Trace(MethodBase, "File.Delete：{0}", file_path);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
            }

        }

        #endregion

        #region 蓄積ログアップロード

        /// <summary>
        /// 蓄積ログ送信処理を行う。
        /// </summary>
        /// <returns>true:成功、false：失敗</returns>

        public static bool UpdAllocationLog()
        {
            // Returns true and does nothing when Pref\LMS is absent. The mutex is held while the
            // upload-state file is read and the upload CSV and request are built. It is released
            // for the network upload, taken again only to write the new upload state, and released
            // in finally on every path. Any false result stops the later steps, so the
            // learning-state send is reached only when every earlier step succeeded.
            System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(MethodBase, "UpdAllocationLog() Start");

            string lmsPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\LMS");
            string lmsLastLogPath = FileUtil.JoinPathName(lmsPath, "LogLastUpload.pdzx");
            // The upload file goes in temp and is deleted in finally; whether it exists after
            // AccumulationLogUploadProcess tells whether there are new rows to send.
            string chikusekilog = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, "chikusekilogupload.csv");
            MutexUtil lmsMutexUtil = new MutexUtil();

            // MinValue means no previous upload is recorded, which makes
            // AccumulationLogUploadProcess take every accumulated row.
            DateTime logTime = DateTime.MinValue;
            string lastDate = null;
            string lastTime = null;
            // Becomes true only after a successful upload, and it decides whether
            // ElearningUninstallProcess may delete the folder.
            bool upLogFlag = false;

            try
            {
                if (FileUtil.ExistDirectory(lmsPath))
                {
                    NcLogger.Information(MethodBase, "プログラムデータ\\Pref\\LMSフォルダが存在するので蓄積ログのアップロード処理を開始");

                    // PDZX(受講)アップロード状態ファイルの読み込みを行う
                    if (!lmsMutexUtil.CreateLmsMutex())
                    {
                        // If the mutex cannot be taken, nothing is read or sent in this run.
                        return false;
                    }

                    if (FileUtil.ExistFile(lmsLastLogPath))
                    {
                        NcLogger.Information(MethodBase, "蓄積ログアップロード状態ファイルの読み込み");

                        using (Stream readStream = NcCoding.DecryptOfFileAes128(lmsLastLogPath, NcCoding.SecretKeyPlace.Local))
                        {
                            using (CsvFileReader rCsvr = new CsvFileReader(new StreamReader(readStream, Encoding.UTF8)))
                            {
                                List<string> rowItem = rCsvr.ReadCsvLine();

                                // Only the first row is used; an empty state file leaves logTime
                                // at MinValue, so all accumulated rows are uploaded.
                                if (rowItem != null)
                                {
                                    // The two fields are joined without a separator, so the text
                                    // must be an eight-digit date directly followed by
                                    // HH:mm:ss.fff. Any other shape throws FormatException and
                                    // ends the run through the catch.
                                    logTime = DateTime.ParseExact(rowItem[0] + rowItem[1], "yyyyMMddHH:mm:ss.fff", null);
                                    NcLogger.Trace(MethodBase, "蓄積ログアップロード状態ファイルからログ日時(yyyyMMdd HH:mm:ss.fff)を取得：{0}",
                                                   logTime);
                                }
                            }
                        }
                    }

                    // AccumulationLogUploadProcess fills this with course IDs marked "1" for
                    // deletion, and CreateLearningState then reads it to set CourseDeleteState.
                    Dictionary<string, string> deleteList = new Dictionary<string, string>();

                    // 蓄積ログを読み込み、鯖に渡すデータを作る。データが0でなければ、PDZXのセットへアップロード用ファイルを作成する
                    if (!AccumulationLogUploadProcess(logTime, chikusekilog, ref deleteList, ref lastDate, ref lastTime))
                    {
                        return false;
                    }

                    // アップロード対象が0件でなければ、PDZXにセットする作業のため　排他処理を解除

                    // 受講状況登録用のデータを作成
                    LearningStateInfoRequestData reqData = new LearningStateInfoRequestData();

                    // This still runs under the mutex, so the learning master is read in the same
                    // locked span as the accumulated log.
                    if (!CreateLearningState(ref reqData, deleteList))
                    {
                        return false;
                    }

                    // The mutex is released before the network call, so the upload does not hold
                    // the lock.
                    lmsMutexUtil.ReleaseLmsMutex();

                    // アップロード用ファイルをアップロード
                    ElearningIF accumulateUp = new ElearningIF();
                    // The file is absent when no accumulated log exists or no row is newer than
                    // the stored timestamp. In that case neither the upload nor the state-file
                    // update happens, but the learning-state send below still runs.
                    if(FileUtil.ExistFile(chikusekilog))
                    {
                        NcLogger.Information(MethodBase, "蓄積ログアップロード用ファイルが存在するのでアップロードを行う");
                        if (accumulateUp.UploadAccumulationLog(chikusekilog).IsSuccess())
                        {
                            NcLogger.Information(MethodBase, "蓄積ログアップロード用ファイルのアップロードに成功");
                            upLogFlag = true;
                        }
                        else
                        {
                            NcLogger.Error(MethodBase, "蓄積ログアップロード用ファイルのアップロードに失敗");
                            // Returning before the state file is updated keeps the stored
                            // timestamp where it was, so the same rows are selected again on the
                            // next run.
                            return false;
                        }

                        // アップロードが成功していたら、PDZX(受講)アップロード状態ファイル更新・作成
                        // アップロード用鯖側で結果を待てないため、排他処理を行う
                        if (!lmsMutexUtil.CreateLmsMutex())
                        {
                            return false;
                        }

                        // lastDate and lastTime come from the last row written into the upload
                        // file, so the next run selects only rows strictly later than that row.
                        if (!UpdLogLastUpload(lmsLastLogPath, lastDate, lastTime))
                        {
                            NcLogger.Error(MethodBase, "蓄積ログアップロード状態ファイル更新・作成に失敗");
                            return false;
                        }

                        lmsMutexUtil.ReleaseLmsMutex();

                    }

                    // 蓄積ログがなくても、受講状況登録は行う
                    // 受講状況登録を行う
                    NcLogger.Information(MethodBase, "受講状況登録を行う");
                    // The result of this call is not examined, so the method's return value
                    // reflects only the earlier steps.
                    accumulateUp.UpdLearningState(reqData);

                    // アップロードに成功しておらず、かつ、eラーニングがアンインストールされていたら、
                    // プログラムデータ\Pref\LMSを削除する
                    ElearningUninstallProcess(upLogFlag, lmsPath);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(MethodBase, "蓄積ログのアップロードに関連する処理に失敗:{0}", e);
                return false;
            }
            finally
            {
                //　蓄積ログアップロード用ファイル削除処理
                DeleteFileSafety(chikusekilog);
                // This runs on every exit from the try, so the temp upload file is deleted and the
                // mutex released even after early returns.
                lmsMutexUtil.ReleaseLmsMutex();
            }

            return true;
        }

        /// <summary>
        /// 蓄積ログアップロード用処理
        /// </summary>
        /// <param name="logDate">出力日時</param>
        /// <param name="accumulationLogUploadPath">蓄積ログアップロード用ファイルパス</param>
        /// <param name="otherLogFlag">削除フラグ用リスト</param>
        /// <param name="lastDate">最後に取得した蓄積ログの日付</param>
        /// <param name="lastTime">最後に取得した蓄積ログの時間</param>
        /// <returns>true: 成功、 false: 失敗</returns>
        public static bool AccumulationLogUploadProcess(DateTime logDate, string accumulationLogUploadPath,
                                                        ref Dictionary<string, string> otherLogFlag,
                                                        ref string lastDate, ref string lastTime)
        {
            // Returns true without writing anything when chikusekilog.pdzx is absent. A row is
            // kept when no previous upload is recorded or when its timestamp is strictly later
            // than logDate. Kept rows are copied field by field into the upload CSV in file order,
            // and lastDate and lastTime end at the last kept row in that order, which is not
            // necessarily the latest time. Every row, kept or not, is also checked for the delete
            // marker.
            System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(MethodBase, "AccumulationLogUploadProcess() Start");

            // 蓄積ログがあれば、鯖へ送られるデータを作成する
            string userChikusekilog = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\LMS",
                                                            "chikusekilog.pdzx");

            if (FileUtil.ExistFile(userChikusekilog))
            {
                NcLogger.Information(MethodBase, "蓄積ログが存在するため蓄積ログアップロード用ファイルの作成を行う");

                try
                {
                    List<List<string>> uploadLogList = new List<List<string>>();

                    NcLogger.Information(MethodBase, "蓄積ログの読み込み開始:{0}", userChikusekilog);
                    using (Stream readStream = NcCoding.DecryptOfFileAes128(userChikusekilog, NcCoding.SecretKeyPlace.Local))
                    {
                        using (CsvFileReader rCsvr = new CsvFileReader(new StreamReader(readStream, Encoding.UTF8)))
                        {
                             List<string> rowItem;
                             while ((rowItem = rCsvr.ReadCsvLine()) != null)
                             {
                                 List<string> uploadItem= new List<string>();

                                 //　前回のアップロード時から更新されているかチェック
                                 if (logDate != DateTime.MinValue)
                                 {
                                     // The format is the same as the state file's: the first two
                                     // columns must form an eight-digit date followed directly by
                                     // HH:mm:ss.fff, or the whole build fails and returns false.
                                     DateTime time = DateTime.ParseExact(rowItem[0] + rowItem[1], "yyyyMMddHH:mm:ss.fff", null);
                                     NcLogger.Trace(MethodBase, "蓄積ログからログ日時(yyyyMMdd HH:mm:ss.fff)を取得：{0}",
                                                   time);

                                     // The test is strictly greater, so a row whose timestamp
                                     // equals the stored one is treated as already uploaded.
                                     if (time > logDate)
                                     {
                                         NcLogger.Trace(MethodBase, "蓄積ログアップロード状態ファイル:{0} > 蓄積ログ:{1}", logDate, time);
                                         
                                         foreach (string item in rowItem)
                                         {
                                             uploadItem.Add(item);
                                         }

                                         uploadLogList.Add(uploadItem);

                                         // この時間までのデータをアップロードするため残す
                                         lastDate = rowItem[0];
                                         lastTime = rowItem[1];
                                     }
                                 }
                                 else
                                 {
                                     foreach (string item in rowItem)
                                     {
                                         uploadItem.Add(item);
                                     }

                                     uploadLogList.Add(uploadItem);

                                     // この時間までのデータをアップロードするため残す
                                     lastDate = rowItem[0];
                                     lastTime = rowItem[1];
                                 }

                                 // 受講管理マスタの削除フラグの判定用
                                 // 「未受講」レコードで項目「(削除フラグ判定用)処理」に「d」かつ、項目「削除フラグ判定用（処理対象数）」が「02」を満たすレコードの場合、
                                 // このレコードの項目「(削除フラグ判定用)情報内容/処理内容」の値（コースID）は削除対象
                                 if ((rowItem[2] == "O") && (rowItem[3] == "02" && rowItem[4] == "d"))
                                 {
                                     // This check runs for every row, including rows older than
                                     // the stored timestamp, so deletions that were already
                                     // uploaded still flag the course. A repeated course ID just
                                     // overwrites the same key with "1".
                                     NcLogger.Information(MethodBase, "コースID[{0}]は削除", rowItem[5]);
                                     otherLogFlag[rowItem[5]] = "1";
                                 }
                             }
                        }
                    }

                    // 残ったlistをCSVに吐き出す
                    NcLogger.Information(MethodBase, "蓄積ログアップロード用ファイルに出力するデータの件数:{0}件", uploadLogList.Count);

                    // With no kept rows the upload file is not created, which UpdAllocationLog
                    // treats as nothing to upload.
                    if (uploadLogList.Count > 0)
                    {
                        NcLogger.Information(MethodBase, "蓄積ログアップロード用に出力するデータ件数が1件以上なので、蓄積ログアップロード用ファイルを作成");
                        using (CsvFileWriter rCsvW = new CsvFileWriter(accumulationLogUploadPath, Encoding.UTF8))
                        {
                            rCsvW.IsForciblyEnclose = true;

                            foreach (List<string> csvData in uploadLogList)
                            {
                                rCsvW.WriteCsvLine(csvData);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    NcLogger.Error(MethodBase, "蓄積ログアップロード用ファイル作成に失敗:{0}", e);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 受講状況登録用データを作成する
        /// </summary>
        /// <param name="reqData">受講状況登録用データ</param>
        /// <param name="otherLogFlag">蓄積ログにある削除対象一覧データ</param>
        /// <returns>true: 成功、 false: 失敗</returns>
         public static bool CreateLearningState(ref LearningStateInfoRequestData reqData, Dictionary<string, string> otherLogFlag)
            {
                // Reads the learning master jyukoumaster.pdzx and turns each row with enough
                // columns into one LearningStateInfoData. The columns map as follows: 0 is the ID,
                // 7 the course state, 8 the completion date (yyyyMMdd, only if non-empty), 9 the
                // learning state, 10 the test result and 11 the question-answer state. Any
                // exception, including a parse failure on one row, makes the whole build return
                // false.
                System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();
                NcLogger.Trace(MethodBase, "CreateLearningState() Start");

                string userJyukouMasterMdbPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName,
                                                                        "Pref\\LMS", "jyukoumaster.pdzx");
                try
                {
                    // 受講マスタを読み込んで、データを引っ張る
                    NcLogger.Information(MethodBase, "受講マスタの読み込み:{0}", userJyukouMasterMdbPath);

                    using (Stream readStream = NcCoding.DecryptOfFileAes128(userJyukouMasterMdbPath, NcCoding.SecretKeyPlace.Local))
                    {
                        using (CsvFileReader rCsvr = new CsvFileReader(new StreamReader(readStream, Encoding.UTF8)))
                        {
                            List<string> rowItem;

                            NcLogger.Information(MethodBase, "受講状況登録用のデータ作成を開始");
                            List<LearningStateInfoData> list = new List<LearningStateInfoData>();

                             while ((rowItem = rCsvr.ReadCsvLine()) != null)
                             {
                                 // LEARNING_LMS_ITEM_COUNT (13) is a minimum: shorter rows are
                                 // logged and skipped, and longer rows are accepted.
                                 if (rowItem.Count < LEARNING_LMS_ITEM_COUNT)
                                 {
                                     // カラム数が不足しているので、次の行へ
                                     NcLogger.Error(MethodBase, "受講マスタの項目が不足しています。項目数：{0}", rowItem.Count);
                                     continue;
                                 }

                                 NcLogger.Information(MethodBase, "受講マスタからデータ取得。受講管理ID:{0}", rowItem[0]);

                                 // 受講状況登録用データ作成
                                 var learningState = new LearningStateInfoData();

                                 // int.Parse throws on a non-numeric ID, which fails the whole
                                 // request instead of skipping just this row.
                                 learningState.LearningManagementId = int.Parse(rowItem[0]);
                                 learningState.LearningState = rowItem[9];
                                 learningState.TestPassOrFail = rowItem[10];
                                 learningState.QuestionAnswerState = rowItem[11];
                                 learningState.CourseState = rowItem[7];

                                 if (!string.IsNullOrEmpty(rowItem[8]))
                                 {
                                     learningState.CourseCompleteDate = DateTime.ParseExact(rowItem[8], "yyyyMMdd", null);
                                 }

                                 // The lookup uses the master row's first column as a string, so
                                 // it must match the column-5 text from the accumulated log
                                 // exactly; a missing key gives "0".
                                 if (otherLogFlag.ContainsKey(rowItem[0]))
                                 {
                                     learningState.CourseDeleteState = otherLogFlag[rowItem[0]];
                                 }
                                 else
                                 {
                                     learningState.CourseDeleteState = "0";
                                 }

                                 // セキュリティ診断教育NG情報ファイルの読み込み
                                 string ngCancellationPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\Learning", "NgCancellation.pdz");

                                 // The NG file is reopened and scanned from the top for every
                                 // master row, and the first line whose ID equals this one wins;
                                 // with no match, the NG date and reason stay unset.
                                 if (FileUtil.ExistFile(ngCancellationPath))
                                 {
                                     NcLogger.Information(MethodBase, "セキュリティ診断教育NG情報ファイルの読み込み:{0}", ngCancellationPath);

                                     // This file is read with DecryptOfFile instead of the AES-128
                                     // local-key variant used for the Pref\LMS files.
                                     using (Stream readSttream = NcCoding.DecryptOfFile(ngCancellationPath))
                                     {
                                         using (CsvFileReader csvr = new CsvFileReader(new StreamReader(readSttream, Encoding.UTF8)))
                                         {
                                             List<string> ngCancellationRowItem;
                                             while ((ngCancellationRowItem = csvr.ReadCsvLine()) != null)
                                             {
                                                 NcLogger.Trace(MethodBase, "NG情報ファイル.受講管理ID={0},受講マスタ.受講管理ID={1}",
                                                     ngCancellationRowItem[0], rowItem[0]);

                                                 // IDs are compared as integers here, so "007" and
                                                 // "7" match, unlike the string comparisons used for
                                                 // the delete flags and the merge.
                                                 if (int.Parse(ngCancellationRowItem[0]) == int.Parse(rowItem[0]))
                                                 {
                                                     NcLogger.Information(MethodBase, "セキュリティ診断教育NG情報ファイルからNG解除日付:{0}とNG解除理由:{1}を取得",
                                                        ngCancellationRowItem[1], ngCancellationRowItem[2]);

                                                     // The NG date uses a yyyy/MM/dd HH:mm:ss format,
                                                     // unlike the compact date formats in the other
                                                     // files; text in another shape throws and fails the
                                                     // whole build.
                                                     learningState.NgCancellationDate = DateTime.ParseExact(ngCancellationRowItem[1], "yyyy/MM/dd HH:mm:ss", null);
                                                     learningState.NgCancellationReason = ngCancellationRowItem[2];
                                                     break;
                                                 }
                                             }
                                         }
                                     }
                                 }

                                 list.Add(learningState);
                                 // The same list object is assigned on every row, so after the
                                 // loop reqData holds all accepted rows; if no row is accepted,
                                 // LearningSate is never assigned here.
                                 reqData.LearningSate = list;
                             }
                        }
                    }
                }
                catch(Exception e)
                {
                    NcLogger.Error(MethodBase, "受講状況登録用データの作成に失敗:{0}", e);
                    return false;
                }
                return true;
            }

        /// <summary>
        /// PDZX(受講)アップロード状態ファイル更新・作成を行う
        /// </summary>
        /// <param name="logPath">PDZX(受講)アップロード状態ファイルのパス</param>
        /// <param name="date">アップロードした蓄積ログの最後の日付</param>
        /// <param name="time">アップロードした蓄積ログの最後の時間</param>
        /// <returns>true: 成功、 false: 失敗</returns>
        public static bool UpdLogLastUpload(string logPath, string date, string time)
        {
            // Writes one CSV line holding the date and time, encrypts it, copies it over the state
            // file and grants Everyone full control on it. Exceptions are caught and logged inside
            // this method.
            System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(MethodBase, "UpdLogLastUpload() Start");

            // 作業用パスの作成
            string tempCsvPath = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, WK_LOG_LAST_UPLOAD_CSV);
            string tempPdzxPath = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, WK_LOG_LAST_UPLOAD_PDZX);

            try
            {
                NcLogger.Information(MethodBase, "蓄積ログアップロード状態ファイルの更新・作成を行う");

                // This writer uses Shift_JIS while the reader in UpdAllocationLog decodes UTF-8;
                // the digits, colons and dot in these fields are ASCII, which both encodings store
                // as the same bytes.
                using (CsvFileWriter writeCsv = new CsvFileWriter(tempCsvPath, Encoding.GetEncoding("Shift_JIS")))
                {
                    // The file is a single line with no trailing newline, and UpdAllocationLog
                    // reads only its first row.
                    writeCsv.IsNotOutputLastNewLine = true;

                    NcLogger.Information(MethodBase, "最後に出力した蓄積ログの日付({0})と時間({1})を設定", date, time);
                    List<string> headItem = new List<string>();

                    // 日付
                    headItem.Add(date);
                    // 時間
                    headItem.Add(time);

                    writeCsv.WriteCsvLine(headItem);

                }

                // 作業用CSVファイルを暗号化する
                NcLogger.Information(MethodBase, "蓄積ログアップロード状態ファイルの暗号化");
                // The data is written to temp first and then copied with overwrite, so the state
                // file is replaced only after a complete encrypted copy exists.
                NcCoding.EncryptOfFileAes128(tempCsvPath, tempPdzxPath);

                // 作業用PDZXファイルを蓄積ログアップロード用ファイルパスへコピー
                File.Copy(tempPdzxPath, logPath, true);
                NcLogger.Information(MethodBase, "作業用PDZXファイル:{0}→蓄積ログアップロード用ファイルパス:{1}へコピー", tempPdzxPath, logPath);

                // Everyoneに権限を付与する。(後でクライアントから書き込む場合があるため)
                NcLogger.Information(MethodBase, "蓄積ログアップロード状態ファイル　\"Everyone\"に権限を付与");
                // The rule is applied after every update, not only when the file is first created
                // as in CourseInfoAllocation.
                var access = new FileSystemAccessRule(new NTAccount("everyone"), FileSystemRights.FullControl, AccessControlType.Allow);
                var acl = File.GetAccessControl(logPath);
                acl.AddAccessRule(access);
                File.SetAccessControl(logPath, acl);
            }
            catch (System.Exception ex)
            {
                NcLogger.Error(MethodBase, "蓄積ログアップロード状態ファイルの更新・作成処理に失敗しました。{0}", ex);
            }
            finally
            {
                // Both work files are removed on every path, so the plain CSV does not stay in
                // temp.
                NcLogger.Information(MethodBase, "作業用ファイルの削除:{0}、{1}", tempCsvPath, tempPdzxPath);

                //　蓄積ログアップロード状態ファイル作業用削除処理
                DeleteFileSafety(tempCsvPath);
                DeleteFileSafety(tempPdzxPath);
            }

            return true;
        }

        /// <summary>
        /// eラーニングのアンインストールを考慮した処理
        /// </summary>
        /// <param name="updFlag">学習ログアップロードの成功したかどうか</param>
        /// <param name="lmsPath">プログラムデータ\Pref\LMSのパス</param>
        public static void ElearningUninstallProcess(bool updFlag, string lmsPath)
        {
            // installCheck is true when the registry reports no value kind for EnableLearning
            // under the application key. The LMS folder is deleted recursively only when three
            // things hold: no upload succeeded in this run, installCheck is true, and
            // Pref\LMS\Contents does not exist. If Contents is still present, only a warning is
            // logged.
            System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(MethodBase, "ElearningUninstallProcess() Start");

            // (学習ログアップロードが成功している OR レジストリキーが存在する)ならlmsパス以下をなにもしないで処理を終了
            // それ以外はlmsパス以下を削除

            bool installCheck= RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.HKLocalMachine,
                                                                      NcEnvironment.AppBaseRegistryKey,
                                                                      "EnableLearning").Equals(RegistryUtil.ValueKind.None);

            if (updFlag == false && installCheck == true)
            {
                NcLogger.Information(MethodBase, "蓄積ログアップロード用ファイルがアップロードされていない、且つ、eラーニングがアンストールされている");

                string contentsPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\LMS\\Contents");

                if (FileUtil.ExistDirectory(contentsPath))
                {
                    NcLogger.Warning(MethodBase, "eラーニングがアンインストールされているのにContentsフォルダが残っています。");
                }
                else
                {
                    NcLogger.Information(MethodBase, "EnableLearningキーが存在するため、プログラムデータ\\Pref\\LMSフォルダを削除");
                    try
                    {
                        // The recursive delete removes the state file, accumulated log and master
                        // along with the folder, so later UpdAllocationLog calls return early
                        // because the folder is missing.
                        Directory.Delete(lmsPath, true);
                    }
                    catch (Exception e)
                    {
                        // A deletion failure is logged and not rethrown, so UpdAllocationLog still
                        // returns true.
                        NcLogger.Error(MethodBase, "LMSフォルダの削除に失敗しました。{0}", e);
                    }
                }
            }
        }

        /// <summary>
        /// 表示期間閾値取得
        /// </summary>
        public static void SaveContentDisplayPeriod()
        {
            // Requests one system-condition policy item with the keys set below. On a successful
            // response with data, it writes the first result's Value1 as a DWORD named
            // ElearningContentDisplayPeriod under HKLM. An unsuccessful or empty response leaves
            // the registry as it was.
            System.Reflection.MethodBase MethodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(MethodBase, "SaveContentDisplayPeriod() Start");

            try
            {
                //管理ポリシーを行取得
                ManagePolicyIF managePolicyIF = new ManagePolicyIF();
                SystemConditionRequest reqSysPolicy = new SystemConditionRequest();

                SystemConditionRequestItem sysPolicy = new SystemConditionRequestItem();
                sysPolicy.FixKey = "10071";
                sysPolicy.VarKey1 = "1";
                sysPolicy.VarKey2 = "1";
                reqSysPolicy.ItemList.Add(sysPolicy);
                BzResponse response = managePolicyIF.GetSystemConditionPolicy(reqSysPolicy);
                if (response.IsSuccess() && response.HasData())
                {
                    // ResultData must be a List<SystemConditionResponse> for this cast to succeed,
                    // and only its first entry is read; any other type throws and is caught below.
                    var item = (List<SystemConditionResponse>)response.ResultData;
                    // uint.Parse rejects negative or non-numeric text and values above 4294967295;
                    // the exception is caught below and no registry write happens.
                    uint periodValue = uint.Parse(item[0].Value1);
                    NcLogger.Information(MethodBase, "システム運用条件マスタからコンテンツ削除後の表示期間閾値の取得に成功:{0}", periodValue);

                    //閾値が取得できたら、レジストリに登録しておく
                    RegistryUtil.SetDword(RegistryUtil.Hkey.HKLocalMachine, NcEnvironment.AppBaseRegistryKey,
                                          "ElearningContentDisplayPeriod", periodValue);
                }
            }
            catch (Exception e)
            {
                // Errors go to WriteException and are not rethrown, so the caller receives no
                // failure signal.
                NcLogger.WriteException("コンテンツ削除後の表示期間閾値に失敗", e);
            }
        }

        #endregion

        #endregion
    }
}
