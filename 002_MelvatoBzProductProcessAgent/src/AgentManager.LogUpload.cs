/*
 * Sends the agent's locally collected log files to the server through UploadIF, and keeps
 * retry-throttling counters for DTK prohibition-log and alert uploads. For the inventory, software
 * and registry kinds, each new CSV is first compared with its same-named copy in a sibling ".prev"
 * folder. Unchanged files are moved there without being sent, and files sent successfully replace
 * their .prev copy, so the next run compares against the last uploaded version. Security check
 * results are sent one result folder at a time, and DTK logs, optionally with VDI backup-server
 * copies, are sent with batch limits read from policy. For DTK logs, a failure notification arms
 * an interval that the TryOk check counts down, and after the policy maximum of failures a stop
 * flag blocks attempts until the matching reset method runs.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;

using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Interface;

using System.IO.Compression;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace Melvato.BzProduct.Process.Agent
{
    public partial class AgentManager
    {
        /// <summary>
        /// ログをサーバへアップロードする
        /// </summary>
        /// <param name="kind">アップロード対象の種別</param>
        /// <param name="isWebError">異常原因</param>
        /// <returns></returns>
        private static bool UploadUseInfoLogs(UploadFileKind kind, out bool isWebError)
        {
            // Stays false unless a failed upload response reports an aborted request through
            // IsAbortedError.
            isWebError = false;
            try
            {
                // Debug処理を出力する
                MethodBase me = MethodInfo.GetCurrentMethod();
                NcLogger.Trace(me, "UploadUseInfoLogs() 処理を開始。ファイル種別：{0}", kind.ToString());

                // Stays empty for Event logs, which are never compared, so prevDir is only used by
                // the three compared kinds.
                string uploadDir = "";                  // アップロード対象のディレクトリ名
                string prevDir = "";                    // 同上（、ただしサーバへアップロード済のもの）
                string filePath = "";                   // ファイルパスフル
                // Number of leading lines ignored when comparing; only Inventory sets it, to 1.
                int skipLine = 0;                       // 比較時にスキップする行数
                bool isSame = false;

                //
                // アップロード対象のログの決定
                //
                switch (kind)
                {
                    // Each kind maps to its own folder under the Pref directory of the program
                    // data path.
                    case UploadFileKind.Event:
                        uploadDir = NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\Event";
                        break;

                    case UploadFileKind.Inventory:
                        uploadDir = NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\Inventory";
                        skipLine = 1;
                        break;

                    case UploadFileKind.Software:
                        uploadDir = NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\Software";
                        break;

                    case UploadFileKind.Registry:
                        uploadDir = NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\Registry";
                        break;
                }
                //
                // インベントリログ、ソフトウェアログ、レジストリログのみ，アップロードリストを作る
                // アップロード前のファイルと比べ，同一の場合はアップロードしない
                // アップロードリストは，アップロード済のファイルを .prev ディレクトリに移して
                // 次回以降もアップロード済のファイルを保持することでファイル比較に対応している
                //
                if ((kind == UploadFileKind.Software) ||
                    (kind == UploadFileKind.Inventory) ||
                    (kind == UploadFileKind.Registry))
                {
                    // ファイル比較の対象となるファイルのディレクトリ
                    prevDir = uploadDir + ".prev";

                    // アップロード対象外のファイルを削除
                    DeleteNoneTargetFile(uploadDir);

                    // アップロード対象外のファイルを削除(アップロード済みファイル)
                    DeleteNoneTargetFile(prevDir);

                    // CreateDirectory returns the .prev folder whether it already exists or is
                    // created now, so prevFiles can always be listed; the upload folder itself may
                    // be missing, hence the Exists check on the next lines.
                    DirectoryInfo di = new DirectoryInfo(uploadDir);
                    DirectoryInfo prev_di = Directory.CreateDirectory(prevDir);

                    List<FileInfo> uploadFiles = new List<FileInfo>(di.Exists ? di.GetFiles("*.*") : new FileInfo[0]);
                    List<FileInfo> prevFiles = new List<FileInfo>(prev_di.GetFiles("*.*"));

                    if (uploadFiles != null && prevFiles != null)
                    {
                        NcLogger.Trace(me, "UploadUseInfoLogs() ファイル数：({0}/{1})", uploadFiles.Count, prevFiles.Count);
                    }
                    // ファイル更新日時の昇順で並べる
                    uploadFiles.Sort((x, y) => x.LastWriteTime.CompareTo(y.LastWriteTime));
                    prevFiles.Sort((x, y) => x.LastWriteTime.CompareTo(y.LastWriteTime));

                    // Each current file is compared only with the uploaded file of the same name,
                    // ignoring case; a file with no counterpart stays in the upload folder and is
                    // sent as new.
                    foreach (FileInfo fi in uploadFiles)
                    {
                        foreach (FileInfo pfi in prevFiles)
                        {
                            if (string.Compare(fi.Name, pfi.Name, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // The comparer depends on the kind: registry files use the CSV
                                // record comparer, inventory the line comparer that skips the
                                // header line and tolerates small disk-size changes, and software
                                // a plain line-by-line match.
                                if (kind == UploadFileKind.Registry)
                                {
                                    // 比較処理はレジストリの固定フォーマットにあわせて，レジストリ用の比較処理を使う
                                    isSame = LogCompareForReg(fi.FullName, pfi.FullName);
                                }
                                else if (kind == UploadFileKind.Inventory)
                                {
                                    // インベントリは取得日時の1行を読み飛ばす
                                    isSame = LogCompareInventry(fi.FullName, pfi.FullName, skipLine);
                                }
                                else
                                {
                                    isSame = CompareFile(fi.FullName, pfi.FullName);
                                }

                                if (isSame)
                                {
                                    // ファイル内容が同一であるならアップロードリストからは消す
                                    NcLogger.Information(me, "UploadUseInfoLogs() ファイルに変更が無いため、アップロードしない：{0}", fi.Name);


                                    // prevファイルに残っている古い同名ファイルを削除
                                    FileUtil.DeleteFile(pfi.FullName);

                                    // Moving the unchanged file onto the .prev path takes it out
                                    // of the upload folder, so the later Directory.GetFiles call
                                    // no longer lists it and it is not sent; the .prev copy now
                                    // holds the newest content.
                                    FileUtil.MoveFile(fi.FullName, pfi.FullName);
                                }
                            }
                        }
                    }
                }

                //
                // アップロードのディレクトリチェック
                //
                bool isNoTarget = false;                    // アップロード対象が無いフラグ（チェック用）

                // アップロード対象のログディレクトリが存在しない場合は、正常終了として扱う
                if (!FileUtil.ExistDirectory(uploadDir))
                {
                    NcLogger.Trace(me, "UploadUseInfoLogs() アップロード対象のディレクトリが存在しないため、何もしない。");
                    isNoTarget = true;
                }

                // The folder is listed only after the comparison step, so for compared kinds
                // fileList holds only new or changed files; if every file matched its .prev copy
                // the list is empty and the no-target path runs.
                string[] fileList = isNoTarget ? new string[0] : Directory.GetFiles(uploadDir);

                // アップロード対象が無い場合は、正常終了として扱う
                if ((fileList == null) || (fileList.Length == 0))
                {
                    NcLogger.Trace(me, "UploadUseInfoLogs() アップロード対象のファイルが存在しないため、何もしない。");
                    isNoTarget = true;
                }

                // アップロード対象が無い場合は、正常終了として扱う
                if (isNoTarget)
                {
                    // インベントリログの場合は、取得日時を設定する
                    if (UploadFileKind.Inventory == kind)
                    {
                        // Even with nothing to send, an Inventory run reports the current local
                        // time to the server as the last inventory time; the response is only
                        // logged and the method returns true either way.
                        NcLogger.Trace(me, "UploadUseInfoLogs() インベントリ取得日時の設定 開始");

                        // サーバへインベントリ情報取得日時の更新
                        EnvironmentIF envIF = new EnvironmentIF();
                        DateTime setDateTime = DateTime.Now;

                        //設定指定時刻のログを追加
                        NcLogger.Trace(me, "UploadUseInfoLogs() インベントリ取得日時の設定時刻:{0} [DeviceID:{1}]",
                            setDateTime.ToString(), BzEnvironment.GetMyDeviceID());

                        BzResponse response = envIF.UpdInventryLastTime(setDateTime);

                        //結果のログを追加
                        NcLogger.Trace(me, "UploadUseInfoLogs() インベントリ取得日時の設定 終了 {0}", response.IsWebError() ? "失敗" : "成功");
                    }
                    return true;
                }

                //
                // アップロード
                //
                // ファイルリストをアップロードする
                List<string> uploadFileList = new List<string>();
                uploadFileList.AddRange(fileList);

                UploadIF uploadIf = new UploadIF();
                BzResponse bzResponse = null;

                // Dispatches to the UploadIF call for the kind, passing the whole file list in one
                // call.
                switch (kind)
                {
                    case UploadFileKind.Event:
                        bzResponse = uploadIf.UploadEventLog(uploadFileList);
                        break;

                    case UploadFileKind.Inventory:
                        bzResponse = uploadIf.UploadInventry(uploadFileList);
                        break;

                    case UploadFileKind.Software:
                        bzResponse = uploadIf.UploadSoftware(uploadFileList);
                        break;

                    case UploadFileKind.Registry:
                        bzResponse = uploadIf.UploadRegistry(uploadFileList);
                        break;
                }

                // ファイルの処理 成功
                if (bzResponse.IsSuccess())
                {
                    NcLogger.Information(me, "UploadUseInfoLogs() ファイルのアップロードに成功。種別：{0}", kind.ToString());

                    // アップロードしたファイルを削除する
                    foreach (string filename in fileList)
                    {
                        // The list was taken before the upload, so each file is checked again and
                        // one that is already gone is skipped.
                        if (FileUtil.ExistFile(filename))
                        {
                            if ((kind == UploadFileKind.Software) ||
                                (kind == UploadFileKind.Inventory) ||
                                (kind == UploadFileKind.Registry))
                            {
                                // アップロード済みのファイルをprev以下に移動する
                                // 新しいファイル名で以前のファイルを上書きする
                                string prevFileName = FileUtil.JoinPathName(prevDir, Path.GetFileName(filename));

                                // Delete-then-move replaces the earlier uploaded copy, so .prev
                                // keeps one file per name: the version last sent successfully.
                                if (FileUtil.ExistFile(prevFileName))
                                {
                                    FileUtil.DeleteFile(prevFileName);
                                }
                                FileUtil.MoveFile(filename, prevFileName);
                            }
                            else
                            {
                                // イベントログ等は前のファイルとの比較は行わないので、単に削除するのみ
                                FileUtil.DeleteFile(filename);
                            }
                        }
                    }

                    return true;
                }
                // ファイルの処理　失敗
                else
                {
                    NcLogger.Error(me, "UploadUseInfoLogs() " +
                        "ファイルのアップロードに失敗。種別：{0}、結果：{1}",
                        kind.ToString(), bzResponse.StatusCode);

                    // Only an aborted request marks a web error; other failing statuses return
                    // false with isWebError still false.
                    isWebError = bzResponse.IsAbortedError();

                    // エラーのため、アップロードしていないファイルは削除する
                    foreach (string filename in fileList)
                    {
                        // On failure every listed file is deleted, sent or not, and .prev is left
                        // unchanged, so the next run compares fresh files with the last
                        // successfully sent versions.
                        if (FileUtil.ExistFile(filename))
                        {
                            FileUtil.DeleteFile(filename);
                        }
                    }

                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception while listing, comparing, moving or uploading ends the run with
                // false and no log entry; files already moved stay where they are.
                return false;
            }
        }

        /// <summary>
        /// CSV出力対象にならないファイルを削除する。<(例：csvファイルとdll、exe実行ファイル等が混在する場合があるので、全体をチェックする必要がある)>
        /// </summary>
        /// <param name="path">チェック対象のディレクトリパス</param>
        private static void DeleteNoneTargetFile(string path)
        {
            // 正規表現の準備
            Regex reg = new Regex(@"(.+)(\d\d\d\d\d\d\d\d)_(\d\d\d\d\d\d)(\.(?i)[csv])");

            if (!FileUtil.ExistDirectory(path))
            {
                return;
            }

            // A file is kept only if the pattern matches somewhere in its name (at least one
            // character, eight digits, an underscore, six digits, then an extension part) and the
            // name also contains this device's ID; anything else in the folder is deleted.
            string[] fileList = Directory.GetFiles(path);

            if (fileList != null)
            {
                // The device ID is read once per call and checked as a plain substring of each
                // file name.
                string deviceID = BzEnvironment.GetMyDeviceID();
                foreach (string filename in fileList)
                {
                    // ファイル名のチェック
                    string fileName = Path.GetFileName(filename);

                    // 合致しない場合は削除する
                    if (!reg.IsMatch(fileName) || !fileName.Contains(deviceID))
                    {
                        // 取得機器以外のログ情報本体の削除
                        try
                        {
                            // This runs on both the upload and .prev folders, so files that fail
                            // the check never take part in the comparison.
                            NcLogger.Information(MethodInfo.GetCurrentMethod(), "アップロード対象外のファイルを削除:{0}", fileName);
                            FileUtil.DeleteFile(filename);
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(MethodInfo.GetCurrentMethod(), "DeleteNoneTargetFile() ファイルの削除に失敗:{0}", filename);
                            NcLogger.WriteException(ex);
                            // A failed delete is logged and the loop goes on; that file stays in
                            // the folder.
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// インベントリログの比較に特化している
        /// インベントリログの先頭行は取得日時を示しているため，
        /// 比較には使わない。このため skipLine 行をskipして比較を行っている。
        /// </summary>
        /// <param name="file1">比較対象ファイル１</param>
        /// <param name="file2">比較対象ファイル２</param>
        /// <param name="skipLine">比較時にスキップする行数</param>
        /// <returns>比較ファイルに変化が無い場合にtrue</returns>
        private static bool LogCompareInventry(string file1, string file2, int skipLine)
        {
            // Returns true when the two inventory CSVs match after the first skipLine lines. Rows
            // whose id column (index 4) is equal and a multiple of 1000 are not compared. Rows
            // with id 3003 count as equal when their size column (index 6) differs by at most the
            // HddCompareThreshold policy value. All other rows must match exactly, and every row
            // pair must have equal string length to be compared at all.
            MethodBase me = MethodInfo.GetCurrentMethod();
            NcLogger.Trace(me, "LogCompare() 処理を開始。ファイル：{0}/{1} skip:{2}", file1, file2, skipLine.ToString());

            // The same path means the same file, so it is reported unchanged without being opened.
            if (file1 == file2)
            {
                return true;
            }

            string line1 = null;
            string line2 = null;

            StreamReader sr1 = null;
            StreamReader sr2 = null;
            try
            {
            sr1 = new StreamReader(file1, Encoding.GetEncoding("utf-8"));
            NcLogger.Trace(me, "LogCompare() ファイル１オープン成功 {0}", file1);

            sr2 = new StreamReader(file2, Encoding.GetEncoding("utf-8"));
            NcLogger.Trace(me, "LogCompare() ファイル２オープン成功 {0}", file2);

            if (skipLine < 0 || sr1 == null || sr2 == null)
            {
                sr1.Close();
                sr2.Close();
                return false;
            }

            // 最初の1行をskipする
            line1 = sr1.ReadLine();
            line2 = sr2.ReadLine();
            int row1 = 0;
            for (; row1 < skipLine; row1++)
            {
                NcLogger.Trace(me, "LogCompare() スキップ。行：{0}/{1}", line1.ToString(), line2.ToString());
                line1 = sr1.ReadLine();
                line2 = sr2.ReadLine();
            }
            NcLogger.Trace(me, "LogCompare() skip：{0}", row1.ToString());

            // Starts true, so two files that end together after the skipped lines count as
            // unchanged; row1 only numbers rows for the log messages.
            bool isSame = true;
            row1 = skipLine;
            // Tolerance is in the units of the size column after its MB suffix is removed. It
            // defaults to 999 when the policy has no value, and a negative value is clamped to 0,
            // which means an exact match.
            int suppressHddSize = BzManagePolicyDic.GetPolicyValueAsInt("HddCompareThreshold", "1",
                "Value", 999);
            NcLogger.Trace(me, "LogCompare() HDD を同容量とみなす閾値 {0}", suppressHddSize.ToString());
            if (suppressHddSize < 0)
            {
                suppressHddSize = 0;
            }

            // suppressHddSize is at least 0 here and does not change inside the loop, so the loop
            // ends only through break or return; each pass handles one pair of lines.
            while (suppressHddSize >= 0)
            {
                row1++;
                // 比較
                if (line1 == null && line2 == null)
                {
                    break;
                }
                // One file ended before the other, so the row counts differ and the files count as
                // changed.
                if (line1 == null || line2 == null)
                {
                    // 行の数が一致しない
                    isSame = false;
                    NcLogger.Debug(me, "LogCompare() 行数違い。行[{0}]", row1.ToString());
                    break;
                }
                // Lines of different length count as changed without being parsed, so the id and
                // size relaxations below apply only when both lines have the same length.
                if (line1.Length == line2.Length)
                {
                    // 行同士の比較
                    List<string> columns1;
                    List<string> columns2;
                    try
                    {
                        // CsvUtil splits each line into fields; a line that cannot be split makes
                        // the whole comparison return false.
                        columns1 = CsvUtil.CsvToList(line1);
                        columns2 = CsvUtil.CsvToList(line2);
                    }
                    catch (Exception)
                    {
                        NcLogger.Error(me, "LogCompare() csv をRow分割に失敗");
                        sr1.Close();
                        sr2.Close();
                        return false;
                    }

                    NcLogger.Debug(me, "LogCompare() id:{0}, mod:{1}", columns1[4], columns2[4]);

                    // レジストリの取得時刻の行は比較をスキップする
                    int id1;
                    int id2;
                    try
                    {
                        // Column 4 is read as an integer row id. An id that cannot be parsed fails
                        // the comparison when skipLine is above 0; with skipLine 0, the ids are
                        // set to the unequal values 1 and 2, so the row falls through to the exact
                        // string match.
                        id1 = int.Parse(columns1[4]);
                        id2 = int.Parse(columns2[4]);
                    }
                    catch (Exception)
                    {
                        // skipLine が 0 以上ならインベントリ。
                        // 2行目以降で csv が途中から不正となるのは異常。
                        // skipLine が 0 の場合は Registory。
                        // レジストリは csv が不正な場合があるので比較をスキップする。
                        if (0 < skipLine)
                        {
                            NcLogger.Error(me, "LogCompare() csv をRow分割に失敗");
                            sr1.Close();
                            sr2.Close();
                            return false;
                        }
                        id1 = 1;
                        id2 = 2;
                    }

                    // Equal ids that are multiples of 1000, for example 3000, mark rows that are
                    // passed over without comparing their content.
                    if (0 < skipLine &&
                        5 <= columns1.Count &&
                        5 <= columns2.Count &&
                        id1 == id2 &&
                        id1 % 1000 == 0)
                    {
                        line1 = sr1.ReadLine();
                        line2 = sr2.ReadLine();
                        continue;
                    }
                    else if (0 < skipLine &&
                        3003 == Int32.Parse(columns1[4]) &&
                        3003 == Int32.Parse(columns2[4]))
                    {
                        // Example: "120,000 MB" becomes 120000 once spaces and the MB suffix are
                        // removed and thousands separators are allowed. With the default tolerance
                        // of 999, a new value of 120500 lies in 119001..120999 and counts as
                        // unchanged, while 121500 does not.
                        int hdd1 = int.Parse(
                            Regex.Replace(columns1[6], " *[mM][bB]", ""),
                            NumberStyles.AllowThousands);
                        int hdd2 = int.Parse(
                            Regex.Replace(columns2[6], " *[mM][bB]", ""),
                            NumberStyles.AllowThousands);

                        if (hdd1 - suppressHddSize <= hdd2 && hdd2 <= hdd1 + suppressHddSize)
                        {
                            NcLogger.Information(me, "LogCompare() HDD 同容量とみなす {0}:{1} 差:{2}以内", hdd1, hdd2, suppressHddSize);
                            line1 = sr1.ReadLine();
                            line2 = sr2.ReadLine();
                            continue;
                        }
                        else
                        {
                            NcLogger.Information(me, "LogCompare() HDD 同容量とみなさない {0}:{1} 差:{2}より大きい", hdd1, hdd2, suppressHddSize);
                            isSame = false;
                            break;
                        }
                    }
                    else
                    {
                        NcLogger.Debug(me, "LogCompare() 比較。行[{2}]：{0}/{1}", line1, line2, row1.ToString());

                        // Every other row must match character for character.
                        if (line1.ToString().Equals(line2.ToString()))
                        {
                            line1 = sr1.ReadLine();
                            line2 = sr2.ReadLine();
                            continue;
                        }
                        else
                        {
                            NcLogger.Debug(me, "LogCompare() 行違い。行[{0}]", row1.ToString());
                            isSame = false;
                            break;
                        }
                    }
                }
                else
                {
                    isSame = false;
                    break;
                }
            }
            sr1.Close();
            sr2.Close();

            return isSame;
            }
            catch (Exception ex)
            {
                // Any exception that reaches here means the files count as different, so the
                // inventory is uploaded; the finally block closes whichever readers were opened.
                NcLogger.Error(me, "LogCompare() ファイルの読み込みに失敗したためファイル相違と判断({0}/{1})", file1, file2);
                NcLogger.WriteException(ex);
                return false;
            }
            finally
            {
                if (sr1 != null)
                    sr1.Close();
                if (sr2 != null)
                    sr2.Close();
            }
        }

        /// <summary>
        /// レジストリログの内容を比較する。
        /// 強制アップロードフラグがセットされている場合は相違と判断する。
        /// </summary>
        /// <param name="file1">比較対象ファイル１</param>
        /// <param name="file2">比較対象ファイル２</param>
        /// <returns>比較ファイルに変化が無い場合にtrue</returns>
        private static bool LogCompareForReg(string file1, string file2)
        {
            // Compares two registry CSV files record by record with CsvFileReader. They count as
            // the same only if line counts, field counts and every field match. A "Check" record
            // whose second field is "0" in the first file, the newly collected one, forces a
            // difference so that the file is uploaded.
            MethodBase me = MethodInfo.GetCurrentMethod();

            NcLogger.Trace(me, "LogCompareForReg() 処理を開始。ファイル:{0}/{1}", file1, file2);

            // csvを読み取りクラス。
            Util.CsvFileReader reader1 = null;
            Util.CsvFileReader reader2 = null;

            try
            {
                // 「ファイル１」のreader
                reader1 = new Util.CsvFileReader(file1, Util.FileUtil.Encode.UTF8);
                // 「ファイル２」のreader
                reader2 = new Util.CsvFileReader(file2, Util.FileUtil.Encode.UTF8);

                // Different line counts are decided before any record is read.
                if (reader1.NumberOfLines != reader2.NumberOfLines)
                {
                    NcLogger.Trace(me, "LogCompareForReg() ファイル内容が相違(ファイル行数{0}/{1})。",
                        reader1.NumberOfLines, reader2.NumberOfLines);
                    return false;
                }

                List<string> rec_file1 = null;
                List<string> rec_file2 = null;

                // 両ファイルからcsvのレコードを一行ずつ読み込む。
                while ((rec_file1 = reader1.ReadCsvLine()) != null &&
                       (rec_file2 = reader2.ReadCsvLine()) != null)
                {
                    // Check records are never compared with the other file; they only decide the
                    // forced upload, so a Check record with any other value is passed over.
                    if (rec_file1[0] == "Check")
                    {
                        if (rec_file1[1] == "0")
                        {
                            NcLogger.Information(me, "LogCompareForReg() 強制アップロードフラグがセットされているため、比較せずにアップロード");
                            return false;
                        }
                    }
                    else
                    {
                        // Field counts must match before the fields are compared, which also keeps
                        // rec_file2[i] in range in the loop below.
                        if (rec_file1.Count != rec_file2.Count)
                        {
                            NcLogger.Information(me, "LogCompareForReg() カラム数が異なるためファイル相違と判断します({0}=>{1}件 {2}=>{3}件)。",
                                    Path.GetFileName(file1), rec_file1.Count,Path.GetFileName(file2), rec_file2.Count);
                            return false;
                        }

                        for (int i = 0; i < rec_file1.Count; i++)
                        {
                            if (rec_file1[i] != rec_file2[i])
                            {
                                NcLogger.Trace(me, "LogCompareForReg() ファイル内容が相違(ファイル内容 {0}/{1})。",
                                    rec_file1[i], rec_file2[i]);
                                return false;
                            }
                        }
                    }
                }

                NcLogger.Trace(me, "LogCompareForReg() ファイル内容が一致。");
                // Reaching here means every record pair matched and no forced-upload flag was
                // found.
                return true;
            }
            catch (Exception ex)
            {
                // A read failure counts as a change, so the file is uploaded; both readers are
                // disposed in finally.
                NcLogger.Error(me, "LogCompareForReg() ファイルの読み込みに失敗したためファイル相違と判断します({0}/{1})",
                    Path.GetFileName(file1), Path.GetFileName(file2));
                NcLogger.WriteException(ex);
                return false;
            }
            finally
            {
                if (reader1 != null)
                    reader1.Dispose();
                if (reader2 != null)
                    reader2.Dispose();
            }
        }

        /// <summary>
        /// ファイルの内容を比較
        /// </summary>
        /// <param name="file1">比較対象ファイル１</param>
        /// <param name="file2">比較対象ファイル２</param>
        /// <returns>比較ファイルに変化が無い場合にtrue</returns>
        private static bool CompareFile(string file1, string file2)
        {
            // Debug処理を出力する
            MethodBase me = MethodInfo.GetCurrentMethod();
            // Exact line-by-line comparison used for Software logs: true only when both files have
            // the same number of lines and every pair of lines is equal.
            NcLogger.Trace(me, "CompareFile() 処理を開始。ファイル:{0}/{1}", file1, file2);

            try
            {
                string line1;
                string line2;

                using (StreamReader sr1 = new StreamReader(file1, FileUtil.Encode.UTF8))
                {
                    using (StreamReader sr2 = new StreamReader(file2, FileUtil.Encode.UTF8))
                    {
                        // Each pass reads one line from each file; the loop breaks when file1 ends
                        // or file2 ends, and returns false at the first pair that differs.
                        while (true)
                        {
                            line1 = sr1.ReadLine();
                            line2 = sr2.ReadLine();

                            if (line1 == null)
                            {
                                break;
                            }

                            if (line2 != null)
                            {
                                if (line1 == line2)
                                {
                                    continue;
                                }

                                return false;
                            }

                            break;
                        }

                        // Both must be null, meaning both files ended together; for example, file1
                        // with 3 lines and file2 with 4 stops with line1 null and line2 holding
                        // the fourth line, which gives false.
                        if (line1 == null && line2 == null)
                        {
                            return true;
                        }

                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Open or read failures are logged and reported as a difference, so the file is
                // uploaded.
                NcLogger.Error(me, "CompareFile() ファイルの読み込みに失敗したためファイル相違と判断({0}/{1})", file1, file2);
                NcLogger.WriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// セキュリティ関連のファイルをサーバへアップロードする
        /// </summary>
        /// <param name="isWebError">異常原因</param>
        /// <returns></returns>
        private static bool UploadSecurityLogs(out bool isWebError)
        {
            isWebError = false;
            // Starts true, so a missing or empty folder and exceptions caught below still report
            // success; only a failed upload response sets it to false.
            bool isSuccess = true;
            MethodBase me = MethodInfo.GetCurrentMethod();
            NcLogger.Trace(me, "UploadSecurityLogs() 処理を開始。");

            try
            {
                // Each subfolder of this directory holds one security check result.
                string uploadDir = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\CheckResult\Upload";

                // アップロード対象のログディレクトリが存在しない場合は、正常終了として扱う
                if (!FileUtil.ExistDirectory(uploadDir))
                {
                    NcLogger.Trace(me, "UploadSecurityLogs() アップロード対象のディレクトリが存在しないため何もしない。");
                    return true;
                }

                // アップロードするフォルダ名を取得
                string[] directoryList = Directory.GetDirectories(uploadDir);

                // アップロード対象が無い場合は、正常終了として扱う
                if ((directoryList == null) || (directoryList.Length == 0))
                {
                    NcLogger.Information(me, "UploadSecurityLogs() アップロード対象のファイルが存在しないため何もしない。");
                    return true;
                }

                UploadIF uploadIf = new UploadIF();

                //ユーザログ取得完了してるか
                List<string> dirList1 = new List<string>();
                // Only folders holding exactly two files are treated as complete and sent; the
                // rest are left untouched for a later run.
                foreach (string directory in directoryList)
                {
                    if (Directory.GetFiles(directory).Length == 2)
                    {
                        dirList1.Add(directory);
                    }
                }

                // ユーザログからのアップロードのみ
                if (dirList1.Count > 0)
                {
                    BzResponse bzResponse = uploadIf.UploadSecurityResult(dirList1, false, true);

                    if (bzResponse.IsSuccess())
                    {

                        // 送信時間を保存
                        try
                        {
                            //サーバへ送った時刻を取得して、レジストリへ保存
                            string sendTime = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.None, NcCultureInfo.TimePattern.None);
                            // The send time is stored as SecResultUploadTime under the agent's
                            // HKLM key, formatted with the pattern from NcCultureInfo; a failure
                            // here is logged but does not turn the upload into a failure.
                            RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "SecResultUploadTime", DateTime.Now.ToString(sendTime));
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(me, "UploadSecurityLogs() " +
                                "セキュリティ結果の送信時間を保存する処理に失敗。内容：{0}", ex.Message);
                        }

                        NcLogger.Information(me,
                            "UploadSecurityLogs() セキュリティ関連のファイルアップロードに成功。");
                    }
                    else
                    {
                        // As with the other uploads, isWebError reflects only an aborted request.
                        isWebError = bzResponse.IsAbortedError();
                        isSuccess = false;

                        NcLogger.Error(me,
                            "UploadSecurityLogs() セキュリティ関連のファイルアップロードに失敗}");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the current isSuccess is returned, which is still
                // true unless the upload response had already failed.
                NcLogger.Error(me, "UploadSecurityLogs() 処理の実行中に例外が発生。内容：{0}", ex.Message);
            }

            return isSuccess;
        }

        /// <summary>禁止ログをアップロードの試行が可能か</summary>
        public static bool IsDtkProhibitionLogUploadTryOk()
        {
            // Checked before each DTK prohibition-log upload attempt: it returns false while the
            // stop flag is set. Otherwise each call made while the interval is positive uses up
            // one step and returns false, and the call that finds the interval at 0 returns true.
            // For example, after a failure sets the interval to 9, nine calls return false and the
            // tenth returns true.
            MethodBase me = MethodInfo.GetCurrentMethod();

            // 抑制中なら何もしない
            if (dtkProhibitionLogUploadErrorRetryStopFlag)
            {
                NcLogger.Trace(me, "IsDtkProhibitionLogUploadTryOk() 完全停止中");
                return false;
            }
            // アップロードまでの実施回数を満たしていない
            else if (dtkProhibitionLogUploadErrorRetryInterval > 0)
            {
                NcLogger.Trace(me, "IsDtkProhibitionLogUploadTryOk() アップロードリトライまで {0} 回", dtkProhibitionLogUploadErrorRetryInterval);
                dtkProhibitionLogUploadErrorRetryInterval--;
                return false;
            }

            NcLogger.Trace(me, "IsDtkProhibitionLogUploadTryOk() アップロードOK");
            return true;
        }

        /// <summary>禁止ログをアップロードの　完全停止までの試行回数の初期化</summary>
        private static void InitDTKProhibitionLogUploadRetryStop()
        {
            int retryStop = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Retry/DTKProhibitionLogUploadRetryMax", 6);
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "DTKProhibitionLogUploadRetryMaxのポリシー値:{0}", retryStop);
            // RetryMax is the total number of attempts; storing RetryMax - 1 makes the stop count
            // the number of further failures that still arm an interval. The default of 6 gives 5.
            dtkProhibitionLogUploadErrorRetryStopCount = retryStop - 1;
            dtkProhibitionLogUploadErrorRetryStopFlag = false;
        }

        /// <summary>禁止ログをアップロードの　リトライカウントのリセット</summary>
        public static void ResetDtkUploadRetryParams()
        {
            MethodBase me = MethodInfo.GetCurrentMethod();
            // Clears the pending interval so the next TryOk check returns true, then reloads the
            // maximum from policy and clears the stop flag.
            dtkProhibitionLogUploadErrorRetryInterval = 0;
            InitDTKProhibitionLogUploadRetryStop();
            NcLogger.Trace(me, "ResetDtkUploadRetryParams() カウンターをリセット UploadRetryMax = {0}", dtkProhibitionLogUploadErrorRetryStopCount + 1);
        }

        /// <summary>禁止ログをアップロードの　リトライカウント更新</summary>
        public static void NotifyDtkUploadFailed()
        {
            MethodBase me = MethodInfo.GetCurrentMethod();

            // This code treats -10 as "not yet initialized", so the first failure loads RetryMax
            // from policy before counting.
            if (dtkProhibitionLogUploadErrorRetryStopCount == -10) // 初回実行
            {
                InitDTKProhibitionLogUploadRetryStop();
                NcLogger.Trace(me, "NotifyDtkUploadFailed() 設定を初期化 UploadRetryMax = {0}", dtkProhibitionLogUploadErrorRetryStopCount + 1);
            }

            // 完全リトライ停止はしていない
            if (dtkProhibitionLogUploadErrorRetryStopCount > 0)
            {
                // Each counted failure makes the next RetryInterval - 1 TryOk checks return false
                // (9 with the default of 10) and uses up one remaining retry.
                dtkProhibitionLogUploadErrorRetryInterval = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Retry/DTKProhibitionLogUploadRetryInterval", 10) - 1;
                NcLogger.Trace(me, "DTKProhibitionLogUploadRetryIntervalのポリシー値：{0}", dtkProhibitionLogUploadErrorRetryInterval + 1);
                int retryStop = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Retry/DTKProhibitionLogUploadRetryMax", 6);
                // The logged attempt number is RetryMax minus the remaining count; with RetryMax
                // 6, the first failure logs attempt 1 of 6.
                NcLogger.Information(me, "NotifyDtkUploadFailed() DTK禁止ログのアップロードを実施（実施回数：{0}回／{1}回）", retryStop - dtkProhibitionLogUploadErrorRetryStopCount, retryStop);
                dtkProhibitionLogUploadErrorRetryStopCount--;
                dtkProhibitionLogUploadErrorRetryStopFlag = false;
            }
            // リトライ回数を満たしたので完全リトライ停止
            else
            {
                // With RetryMax 6, five failures bring the count from 5 down to 0 and the sixth
                // sets the stop flag. The interval is not armed again, and TryOk stays false until
                // ResetDtkUploadRetryParams runs.
                dtkProhibitionLogUploadErrorRetryStopFlag = true;
                NcLogger.Warning(me, "NotifyDtkUploadFailed() DTK禁止ログアップロードリトライ回数の上限となったため、次回定期報告時にアップロードを行う");
            }
        }

        /// <summary>
        /// DTKログをサーバへアップロードする
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        public static bool UploadDTKLogs(DTKLogKind kind)
        {
            // Overload for callers that do not need the web-error flag; the flag is discarded.
            bool isWebError = false;
            return UploadDTKLogs(kind, out isWebError);
        }

        /// <summary>
        /// DTKログをサーバへアップロードする
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="isWebError">異常原因</param>
        /// <returns></returns>
        public static bool UploadDTKLogs(DTKLogKind kind, out bool isWebError)
        {
            isWebError = false;

            // Debug処理を出力する
            MethodBase me = MethodInfo.GetCurrentMethod();
            NcLogger.Trace(me, "UploadDTKLogs() 処理を開始。種別：{0}", kind.ToString());

            // DTK機能を使用しているかどうかのチェック
            if (!DoDtkProcess())
            {
                // DTK integration being off counts as success, so callers see nothing to retry.
                NcLogger.Information(me, "UploadDTKLogs():DTK連携無効のためスキップ");

                // DTK機能を使用していない場合は、正常終了として扱う
                return true;
            }

            NcLogger.Information(me, "UploadDTKLogs():DTK連携有効");

            // インストールディレクトリ名、LogKeeperディレクトリ名（退避先サーバー）
            string installDir = "";
            string logKeeperDir = "";

            // DTKのインストールチェック
            if (!IsInstalledDTK(ref installDir, ref logKeeperDir))
            {
                // DTK not being installed is also treated as success; installDir, filled in here,
                // is passed on to MakeDTKLogs.
                return true;
            }

            // 転送ファイル数
            int UPLOAD_UNIT = 10;

            // 転送バッファ閾値
            int UPLOAD_FILE_SIZE = 4096000;



            // 転送ファイル数(WEBアプリログ)
            int WEB_UPLOAD_UNIT = 100;

            // 転送バッファ閾値(WEBアプリログ)
            int WEB_UPLOAD_FILE_SIZE = 204800;

            try
            {
                // The defaults above stay in effect if reloading the policy dictionary throws; the
                // values are read only when Terminate and Initialize for NcComponent.LogTransfer
                // both return true.
                if (BzManagePolicyDic.Terminate() &&
                    BzManagePolicyDic.Initialize(NcComponent.LogTransfer, false))
                {
                    // 転送ファイル数
                    UPLOAD_UNIT = BzManagePolicyDic.GetPolicyValueAsInt("DtkLogUploadUnitV44", "1", "Value", UPLOAD_UNIT);
                    // 転送バッファ閾値
                    UPLOAD_FILE_SIZE = BzManagePolicyDic.GetPolicyValueAsInt("DtkLogUploadFileSizeV44", "1", "Value", UPLOAD_FILE_SIZE);
                    // 転送ファイル数(WEBアプリログ)
                    WEB_UPLOAD_UNIT = BzManagePolicyDic.GetPolicyValueAsInt("DtkLogWebAppUploadUnit", "1", "Value", WEB_UPLOAD_UNIT);
                    // 転送バッファ閾値(WEBアプリログ)
                    WEB_UPLOAD_FILE_SIZE = BzManagePolicyDic.GetPolicyValueAsInt("DtkLogWebAppUploadFileSize", "1", "Value", WEB_UPLOAD_FILE_SIZE);
                }
            }
            catch (Exception)
            {
            }

            // 取得した値をログに出力しておく
            NcLogger.Trace(me, "転送バッファ閾値：[{0}]byte", UPLOAD_FILE_SIZE);
            // The values are passed to UploadIF as the transfer buffer thresholds and file counts,
            // with separate limits for web application logs; the defaults are 4096000 bytes and 10
            // files, and 204800 bytes and 100 files.
            NcLogger.Trace(me, "転送バッファ閾値(Webアプリ起動ログ)：[{0}]byte", WEB_UPLOAD_FILE_SIZE);
            NcLogger.Trace(me, "転送ファイル数：[{0}]", UPLOAD_UNIT);
            NcLogger.Trace(me, "転送ファイル数(Webアプリ起動ログ)：[{0}]", WEB_UPLOAD_UNIT);

            UploadIF uploadIf = new UploadIF();

            // Only the All kind on a VDI machine also sends DTK logs kept on the backup server.
            // That upload's result is only logged and affects neither the return value nor
            // isWebError.
            if (kind == DTKLogKind.All)
            {
                NcLogger.Trace(me, "UploadDTKLogs() DTKLogKind.All");
                if (BzEnvironment.IsVdiEnvironment())
                {
                    try
                    {
                        if (VDIDataControlLogic.ConnectBackupServer())
                        {
                            List<string> backupList = VDIDataControlLogic.GetBackupDtkLogFiles();
                            if (backupList.Count > 0)
                            {
                                if (uploadIf.UploadDtktLog(backupList, UPLOAD_FILE_SIZE, UPLOAD_UNIT, WEB_UPLOAD_FILE_SIZE, WEB_UPLOAD_UNIT, true).IsSuccess())
                                {
                                    NcLogger.Information(me, "UploadDTKLogs() 退避先DTKログのアップロードに成功");
                                }
                                else
                                {
                                    NcLogger.Error(me, "UploadDTKLogs() 退避先DTKログのアップロードに失敗");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Error(ex);
                    }
                    finally
                    {
                        // Runs even when ConnectBackupServer returned false or threw, so the
                        // backup connection is always released before local logs are collected.
                        VDIDataControlLogic.DisconnectBackupServer();
                    }
                }
            }

            // アップロード対象のDTKログを取得する
            List<string> uploadLogList = MakeDTKLogs(kind,installDir);

            // 「DTK」のログ取得時にエラーの場合は失敗扱いとして処理完了
            if (uploadLogList == null)
            {
                // A null list from MakeDTKLogs marks a collection error and is reported as
                // failure, unlike an empty list, which counts as success.
                return false;
            }

            // アップロード対象のDTKログが存在しない場合は、正常終了として扱う
            if (uploadLogList.Count == 0)
            {
                NcLogger.Trace(me, "UploadDTKLogs() アップロード対象のDTKログが存在しないため、何もしない。");
                return true;
            }

            BzResponse bzResponse = uploadIf.UploadDtktLog(uploadLogList, UPLOAD_FILE_SIZE, UPLOAD_UNIT, WEB_UPLOAD_FILE_SIZE, WEB_UPLOAD_UNIT, true);


            // ファイルの処理　成功
            if (bzResponse.IsSuccess())
            {
                NcLogger.Trace(me, "UploadDTKLogs() DTKログのアップロードに成功");
                return true;
            }
            // ファイルの処理　失敗
            else
            {
                NcLogger.Trace(me, "UploadDTKLogs() DTKログのアップロードに失敗。結果：{0}、内容：{1}",
                    bzResponse.StatusCode, bzResponse.GetMessage(""));
                // Files are left as they are on failure; only the aborted-request flag is reported
                // to the caller.
                isWebError = bzResponse.IsAbortedError();
                return false;
            }
        }

        /// <summary>アラートをアップロードの試行が可能か</summary>
        public static bool IsAlertUploadTryOk()
        {
            // Works like the DTK gate, over the alert counters: the stop flag is checked first,
            // then the interval countdown, which is used up one step per call.
            MethodBase me = MethodInfo.GetCurrentMethod();

            // 抑制中なら何もしない
            if (alertUploadErrorRetryStopFlag)
            {
                NcLogger.Trace(me, "IsAlertUploadTryOk() 完全停止中");
                return false;
            }
            // アップロードまでの実施回数を満たしていない
            else if (alertUploadErrorRetryInterval > 0)
            {
                NcLogger.Trace(me, "IsAlertUploadTryOk() アップロードリトライまで {0} 回", alertUploadErrorRetryInterval);
                alertUploadErrorRetryInterval--;
                return false;
            }

            NcLogger.Trace(me, "IsAlertUploadTryOk() アップロードOK");
            return true;
        }

        /// <summary>アラートをアップロードの　完全停止までの試行回数の初期化</summary>
        private static void InitAlertUploadRetryStop()
        {
            int retryStop = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Retry/AlertUploadRetryMax", 6);
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "AlertUploadRetryMaxのポリシー値:{0}", retryStop);
            // Stored as RetryMax - 1, mirroring the DTK counters; the default of 6 gives 5.
            alertUploadErrorRetryStopCount = retryStop - 1;
            alertUploadErrorRetryStopFlag = false;
        }

        /// <summary>アラートをアップロードの　リトライカウントのリセット</summary>
        public static void ResetAlertUploadRetryParams()
        {
            MethodBase me = MethodInfo.GetCurrentMethod();
            // Resets both alert counters and clears the stop flag, so the next IsAlertUploadTryOk
            // call returns true.
            alertUploadErrorRetryInterval = 0;
            InitAlertUploadRetryStop();
            NcLogger.Trace(me, "ResetAlertUploadRetryParams() カウンターをリセット UploadRetryMax = {0}", alertUploadErrorRetryStopCount + 1);
        }

    }
}
