/*
 * Uploads the results of security checks that were run offline to the server, one result folder at
 * a time, and records an outcome per folder. ExecuteProcess first reads a UTF-16 list of folder
 * paths and merges the McRelation association data from every folder under the shared Result
 * folder. It then authenticates, and for each folder it maps the folder-name MCID to an asset
 * number, resolves or registers the server device ID and checks the offline flag against the
 * system policy. After that it rewrites the device ID into a working copy and uploads it, then
 * optionally uploads inventory/software CSVs and raises an alert. The uploadIF and isOverwrite
 * fields are filled in before the per-folder loop and read inside it. Once the try block is
 * entered, its finally block removes the working folder, writes the association files back with
 * upload dates and writes UploadResultFile.tmp beside the list file.
 */
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.BzProduct.Functional.ServerInterface.Security;
using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Util;
using Melvato.BzProduct.Functional.ServerInterface;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Functional.SmartOperationManager.Common;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.IO;
using Melvato.Util.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using RegistryUtil = Melvato.Util.RegistryUtil;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// Command-line program built on BzAppProgram; the overrides below supply its name, options,
    /// component and run mode, and ExecuteProcess does the work.
    /// </summary>
    class BzSecUpload : BzAppProgram
    {

        /// <summary>
        /// Values given to programExitCode: -1 when the run stops before any folder is handled (no
        /// usable association data or failed authentication), 1 after a folder's check, MCID
        /// change, upload or CSV upload fails, and 0 otherwise.
        /// </summary>
        enum UPLOAD_EXIT_CODE : int
        {
            EXIT_ANY_ERROR = -1,
            EXIT_NO_ERROR = 0,
            EXIT_ANY_ERROR_WITH_DATA = 1
        }

        /// <summary>
        /// Per-folder codes written as the third field of each UploadResultFile.tmp line; 1 and 2
        /// come from the pre-upload check, 3 from a failed security-result upload or a failed
        /// alert, 4 to 6 from the CSV step, and -1 from failures reading the folder's files or the
        /// server's machine data.
        /// </summary>
        enum UPLOAD_RESULT_CODE : int
        {
            ANY_ERROR = -1,
            RESULT_NO_ERROR = 0,
            RESULT_NOT_EXIST_ASSET_NO = 1,
            RESULT_OVERWRITE_OFFLINE_CHECK = 2,
            RESULT_FAILURE_UPLOAD = 3,
            RESULT_FAILURE_UPLOAD_INVENTORY = 4,
            RESULT_FAILURE_UPLOAD_SOFTWARE = 5,
            RESULT_FAILURE_UPLOAD_INVENTORY_AND_SOFTWARE = 6
        }

        /// <summary>
        /// Chooses the CSV file pattern, the upload call and the failure code that
        /// UploadUseInfoLogsBody and KindToErrorResult use.
        /// </summary>
        enum UPLOAD_CSV_KIND : int
        {
            UPLOAD_CSV_INVENTORY = 0,
            UPLOAD_CSV_SOFTWARE
        }

        const string SYSTEM_COMMON_POLICY_OFFLINE_OVERWRITE_CHECK = "SYS_SEC_OfflineOverwriteCheck";
        /// <summary>
        /// Filled by InitializeSystemPolicy before the folder loop and read only by
        /// CheckOfflineFlag; it becomes true when the policy cannot be read.
        /// </summary>
        private bool isOverwrite = false;

        /// <summary>
        /// Keys under which AddArgument registers the options; ExecuteProcess queries argSupporter
        /// with the same keys.
        /// </summary>
        const string ARGUMENT_TARGET = "target";
        const string ARGUMENT_NOTDELETE = "NotDelete";
        const string ARGUMENT_CHECK = "check";
        const string ARGUMENT_OFFLINENOCHECK = "OfflineNoCheck";

        /// <summary>
        /// File name that uploadOfflineItrFile looks for in the result folder derived from an
        /// upload path.
        /// </summary>
        const string PERSET_INF_NAME = "Perset.inf";

        /// <summary>
        /// Created inside ExecuteProcess's try block; UploadUseInfoLogsBody, IssueOfflineCheckAlert
        /// and uploadOfflineItrFile all call through it, so they only work once that assignment has
        /// run.
        /// </summary>
        private UploadIF uploadIF = null;
        [STAThread]
        static void Main(string[] args)
        {
            // Entry point: builds the program object and passes the raw command-line arguments to
            // the inherited RunProcess.
            BzSecUpload program = new BzSecUpload();
            program.RunProcess(args);
        }

        protected override AppProgramParameter GetAppProgramParameter()
        {
            // Settings returned to the base program class: a program name, a function description,
            // no usage help and SingleExecution set to true.
            AppProgramParameter programParameter = new Melvato.Common.AppProgramParameter();
            programParameter.ProgramName = "BzSecUpload";
            programParameter.ProgramFunctionName = "オフラインチェック結果アップロード";
            programParameter.IsUsageHelp = false;
            programParameter.SingleExecution = true;
            return programParameter;
        }

        protected override void AddArgument(ArgumentSupporter argSupporter)
        {
            // The base options are registered first so they stay available; /target is the only
            // option that takes a value (the path of the folder list file), the rest are plain
            // switches.
            base.AddArgument(argSupporter);
            argSupporter.AddParameterWithValue(ARGUMENT_TARGET, "/target");
            argSupporter.AddParameter(ARGUMENT_NOTDELETE, "/notdelete");
            argSupporter.AddParameter(ARGUMENT_CHECK, "/check");
            argSupporter.AddParameter(ARGUMENT_OFFLINENOCHECK, "/offlinenocheck");
        }


        protected override NcComponent GetNcComponent()
        {
            return NcComponent.オフラインセキュリティチェック;
        }

        protected override RunMode GetRunMode()
        {
            return RunMode.RUNS_IN_CONTENT;
        }

        protected override void ExecuteProcess()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // Without /target nothing is processed, and programExitCode keeps whatever value it
            // had before this method ran.
            if (argSupporter.CheckOption(ARGUMENT_TARGET))
            {
                string target = argSupporter.GetOptionValue(ARGUMENT_TARGET);
                // An empty value or a path that is not an existing file raises the SEC-6269
                // invalid-argument exception instead of setting an exit code.
                if (string.IsNullOrEmpty(target) || !FileUtil.ExistFile(target))
                {
                    throw new NcInvalidArgumentException(NcMessage.GetMessage("SEC-6269"));
                }

                // Starts at 0 and is only raised to 1 by per-folder failures in the loop below.
                programExitCode = (int)UPLOAD_EXIT_CODE.EXIT_NO_ERROR;
                // Later steps index targetList[0] for the Result base path, so the list file must
                // contain at least one non-empty line.
                List<string> targetList = LoadTargetListFile(target);
                NcLogger.Trace(method, "アップロード対象フォルダ数：{0}", targetList.Count);

                //資産管理番号関連付けファイルの存在チェック
                Dictionary<string, Dictionary<string, object>> dicMcRelationIni = LoadMcRelationIni(targetList[0]);
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "資産管理番号関連付けファイルを読み込み完了");
                // A null result means some folder under Result has neither McRelation.pdz nor
                // McRelation.ini; an empty result means no entries were read. Either way the run
                // stops with -1 before authenticating and writes no result file.
                if (dicMcRelationIni == null || dicMcRelationIni.Count == 0)
                {
                    NcLogger.Error(method, "旧バージョンのオフラインモジュールの診断結果はMCIDのため、アップロード不可");
                    programExitCode = (int)UPLOAD_EXIT_CODE.EXIT_ANY_ERROR;
                    return;
                }

                //サーバー接続認証
                BzResponse response = new AuthIFHelper().AuthApp();
                // On an authentication error the server's message is written to
                // BzSecUploadError.txt through CreateErrorFile and the run ends with -1; the
                // try/finally has not started yet, so no result file or association update
                // happens.
                if (response.IsError())
                {
                    programExitCode = (int)UPLOAD_EXIT_CODE.EXIT_ANY_ERROR;
                    CreateErrorFile(response);
                    return;
                }

                //アップロードファイル作成用フォルダ作成
                string uploadDir = MakeUploadFileDirectory(target.Substring(0, target.LastIndexOf("\\")));

                // The working folder created above is an "upload" folder beside the list file, so
                // target must contain a backslash for that Substring. This list gets one entry per
                // handled folder and is written out in the finally block, even when a later step
                // throws.
                List<UploadResultData> resultDataList = new List<UploadResultData>();

                try
                {
                    // Must exist before any upload, CSV or alert call in the loop.
                    uploadIF = new Melvato.BzProduct.Functional.ServerInterface.Interface.UploadIF();

                    //1.結果ファイルを読み込む
                    Dictionary<string, SecResultXml> dicSecResult = LoadSecResultXml(targetList);
                    // Only folders whose result XML loaded become keys here; the parsed objects
                    // are not used again, because ChangeMcid reads each folder's files a second
                    // time.
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "診断結果ファイルの読み込み完了");

                    //2.システム共通ポリシー(SYS_SEC_OfflineOverwriteCheck)を取得
                    InitializeSystemPolicy();

                    //2.結果ファイルを処理
                    var argNoDelete = argSupporter.CheckOption(ARGUMENT_NOTDELETE);//NotDelete引数を取得してはいるが、処理は特にしない。
                    // With /check every listed folder is checked and recorded, but nothing is
                    // renamed or uploaded.
                    bool isCheckParam = false;
                    if (argSupporter.CheckOption(ARGUMENT_CHECK))
                    {
                        isCheckParam = true;
                    }
                    bool isOfflineNoCheckParam = false;
                    if (argSupporter.CheckOption(ARGUMENT_OFFLINENOCHECK))
                    {
                        isOfflineNoCheckParam = true;
                    }

                    // Passed to CheckBeforeUpload as isNoCheckOffline: when true, an unknown asset
                    // number is not registered on the server and the offline-flag check is
                    // skipped. /offlinenocheck sets it but still lets uploads run.
                    bool isCheckOnlyParam = false;
                    if (isCheckParam || isOfflineNoCheckParam)
                    {
                        isCheckOnlyParam = true;
                    }

                    // Without /check, folders whose result XML failed to load are skipped with no
                    // log entry and no line in the result file.
                    foreach (string path in targetList)
                    {
                        if (dicSecResult.ContainsKey(path) || isCheckParam)
                        {
                            //2-1.アップロード対象チェック
                            string mcid = string.Empty;
                            // mcid is the ID from the folder name and the key into
                            // dicMcRelationIni, realMCID is the device ID the server knows, and
                            // assetno links the two.
                            string realMCID = string.Empty;
                            string assetno = string.Empty;
                            // CheckBeforeUpload rethrows its exceptions. For example, a folder
                            // MCID missing from the merged association data throws
                            // KeyNotFoundException, which ends the whole loop; the finally block
                            // still writes the results gathered so far.
                            UploadResultData resultData = CheckBeforeUpload(path, dicMcRelationIni, out mcid, out realMCID, out assetno, isCheckOnlyParam);
                            // With /check a failing check does not end the folder here.
                            if (resultData.ResultCode != (int)UPLOAD_RESULT_CODE.RESULT_NO_ERROR && !isCheckParam)
                            {
                                NcLogger.Error(method, "アップロードを中止しました。path=[{0}] 資産管理番号=[{1}]", path, assetno);
                                resultDataList.Add(resultData);
                                programExitCode = (int)UPLOAD_EXIT_CODE.EXIT_ANY_ERROR_WITH_DATA;
                            }
                            else
                            {
                                // In /check mode the entry is recorded with whatever code the
                                // check produced, and the folder is left alone.
                                if (isCheckParam)
                                {
                                    resultDataList.Add(resultData);
                                    continue;
                                }

                                //2-2.MCIDを差し替え
                                string uploadPath = string.Empty;
                                // ChangeMcid writes a copy of the folder's data with realMCID as
                                // the device ID into uploadDir and returns, in uploadPath, the
                                // folder that gets uploaded.
                                UPLOAD_RESULT_CODE ret = ChangeMcid(path, realMCID, assetno, uploadDir, out uploadPath);
                                if (ret != UPLOAD_RESULT_CODE.RESULT_NO_ERROR)
                                {
                                    NcLogger.Error(method, "アップロードを中止しました。path=[{0}] 資産管理番号=[{1}]", path, assetno);
                                    //プログラム処理結果の登録
                                    resultData.ResultCode = (int)ret;
                                    resultDataList.Add(resultData);
                                    programExitCode = (int)UPLOAD_EXIT_CODE.EXIT_ANY_ERROR_WITH_DATA;
                                }
                                else
                                {
                                    //2-3.アップロード
                                    BzResponse response1 = uploadIF.UploadSecurityResult(uploadPath,false,false,realMCID);
                                    // A failed security-result upload records code 3 and moves on;
                                    // for that folder no CSVs are sent, no upload date is set and
                                    // no alert is raised.
                                    if (response1.IsError())
                                    {

                                        NcLogger.Error(method, "アップロードに失敗しました。path=[{0} 資産管理番号=[{1}]", path, assetno);
                                        resultData.ResultCode = (int)UPLOAD_RESULT_CODE.RESULT_FAILURE_UPLOAD;
                                        resultDataList.Add(resultData);
                                        programExitCode = (int)UPLOAD_EXIT_CODE.EXIT_ANY_ERROR_WITH_DATA;
                                    }
                                    else
                                    {
                                        NcLogger.Trace(method, "セキュリティチェック結果のアップロードに成功しました。path=[{0}] 資産管理番号=[{1}] 機器管理ID=[{2}]", path, assetno, realMCID);
                                        // CSVs are only sent when the management policy enables
                                        // offline acquisition. A CSV failure records codes 4 to 6
                                        // and continues, so the upload date and alert are skipped
                                        // even though the security result was already uploaded.
                                        if (BzManagePolicyUtil.DoOfflineAcquire() == true)
                                        {
                                            // CSVファイルのアップロード処理
                                            ret = UploadUseInfoLogs(path, realMCID);

                                            if (ret != UPLOAD_RESULT_CODE.RESULT_NO_ERROR)
                                            {
                                                NcLogger.Error(method, "インベントリ情報/ソフトウェア情報のアップロードに失敗しました。path=[{0}] 資産管理番号=[{1}] 機器管理ID=[{2}]", path, assetno, realMCID);
                                                resultData.ResultCode = (int)ret;
                                                resultDataList.Add(resultData);
                                                programExitCode = (int)UPLOAD_EXIT_CODE.EXIT_ANY_ERROR_WITH_DATA;
                                                continue;
                                            }
                                            else
                                            {
                                                NcLogger.Trace(method, "インベントリ情報/ソフトウェア情報のアップロードに成功しました。path=[{0}] 資産管理番号=[{1}] 機器管理ID=[{2}]", path, assetno, realMCID);
                                            }
                                        }

                                        //アップロード成功
                                        dicMcRelationIni[mcid]["UPLOADDATE"] = DateTime.Now;
                                        // The UPLOADDATE set just above stays in memory until
                                        // UpdateMcRelationIni writes it in the finally block.
                                        // Because it is set before the alert, an alert failure
                                        // still leaves the date recorded. With /offlinenocheck,
                                        // every successfully uploaded device also gets an alert.
                                        if (isOfflineNoCheckParam)
                                        {
                                            //アラート発行
                                            if (!IssueOfflineCheckAlert(realMCID))
                                            {
                                                NcLogger.Error(method, "アラート発行に失敗しました。path=[{0} 資産管理番号=[{1}]", path, assetno);
                                                // An alert failure is recorded with code 3 but,
                                                // unlike the other failures, leaves programExitCode
                                                // as it was.
                                                resultData.ResultCode = (int)UPLOAD_RESULT_CODE.RESULT_FAILURE_UPLOAD;
                                                resultDataList.Add(resultData);
                                                continue;
                                            }
                                        }
                                        // Success entries keep RESULT_NO_ERROR, set by
                                        // CheckBeforeUpload.
                                        resultDataList.Add(resultData);
                                        NcLogger.Information(method, "アップロードに成功しました。path=[{0} 資産管理番号=[{1}]", path, assetno);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    //アップロード用フォルダ削除
                    if (FileUtil.ExistDirectory(uploadDir))
                    {
                        // The working folder goes whether or not the uploads succeeded, so the
                        // rewritten copies do not outlast the run.
                        FileUtil.DeleteDirectory(uploadDir);
                    }

                    //関連付けファイルの書き込み
                    UpdateMcRelationIni(targetList[0], dicMcRelationIni);

                    // The association files are written back just above, before the result file.
                    // The result file lands next to the list file, e.g. target "C:\Off\list.txt"
                    // gives "C:\Off\UploadResultFile.tmp".
                    string resultExportPath = target.Substring(0, target.LastIndexOf("\\"));
                    string resultFilePath = FileUtil.JoinPathName(resultExportPath, "UploadResultFile.tmp");
                    CreateUploadResultFile(resultFilePath, resultDataList);
                }
            }
        }

        /// <summary>
        /// Sends both CSV kinds for one folder and folds the two outcomes into one code; the
        /// software CSV is tried even when the inventory CSV fails.
        /// </summary>
        private UPLOAD_RESULT_CODE UploadUseInfoLogs(string path, string realMcid)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();

            // フォルダ名を取得する
            string folderName = path.Substring(path.LastIndexOf(@"\") + 1);

            // folderName is only used in this trace line.
            NcLogger.Trace(method, "UploadUseInfoLogs:folderName={0}", folderName);

            UPLOAD_RESULT_CODE resultCodeInventory;
            UPLOAD_RESULT_CODE resultCodeSoftware;

            // 7 and 11 are the row widths at which UploadUseInfoLogsBody appends one empty field
            // to a row for that kind.
            resultCodeInventory = UploadUseInfoLogsBody(path, realMcid, UPLOAD_CSV_KIND.UPLOAD_CSV_INVENTORY, 7);
            resultCodeSoftware = UploadUseInfoLogsBody(path, realMcid, UPLOAD_CSV_KIND.UPLOAD_CSV_SOFTWARE, 11);

            // Example: inventory fails with 4 and software fails with 5 gives 6; only inventory
            // failing gives 4; only software failing gives 5; both succeeding, or both having no
            // file, gives 0.
            if (resultCodeInventory != UPLOAD_RESULT_CODE.RESULT_NO_ERROR && resultCodeSoftware != UPLOAD_RESULT_CODE.RESULT_NO_ERROR)
                return UPLOAD_RESULT_CODE.RESULT_FAILURE_UPLOAD_INVENTORY_AND_SOFTWARE;

            if (resultCodeInventory != UPLOAD_RESULT_CODE.RESULT_NO_ERROR)
                return resultCodeInventory;

            if (resultCodeSoftware != UPLOAD_RESULT_CODE.RESULT_NO_ERROR)
                return resultCodeSoftware;

            return UPLOAD_RESULT_CODE.RESULT_NO_ERROR;
        }

        /// <summary>
        /// Takes the newest CSV of the given kind in the folder, writes a copy with every row's
        /// first field set to realMcid and the MCID part of the file name replaced, swaps that copy
        /// in under the new name, and uploads it. Exceptions are caught and reported as the kind's
        /// failure code.
        /// </summary>
        private UPLOAD_RESULT_CODE UploadUseInfoLogsBody(
                            string path, string realMcid, UPLOAD_CSV_KIND kind, int columnCount)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();
            try
            {
                NcLogger.Information(method, "CSVアップロード処理開始:kind={0}, mcid：{1}", kind.ToString(), realMcid);
                string oldInventoryName = null;
                switch (kind)
                {
                    case UPLOAD_CSV_KIND.UPLOAD_CSV_INVENTORY:
                        oldInventoryName = GetInvFileName(path, "INVENTORY_*.csv");
                        break;
                    case UPLOAD_CSV_KIND.UPLOAD_CSV_SOFTWARE:
                        oldInventoryName = GetInvFileName(path, "SOFTWARE_*.csv");
                        break;
                    default:
                        NcLogger.Error(method, "引数kindの値が不正:{0}", kind);
                        return UPLOAD_RESULT_CODE.ANY_ERROR;
                }
                // No matching file counts as success, so a folder without CSVs does not fail the
                // upload.
                if (oldInventoryName == null)
                {
                    NcLogger.Information(method, "アップロード対象のCSVファイルがありません:kind={0}", kind.ToString());
                    return UPLOAD_RESULT_CODE.RESULT_NO_ERROR;
                }

                // ChangeInvFileName works on the bare name; both names are joined with the folder
                // path only afterwards.
                string newInventoryName = ChangeInvFileName(realMcid, oldInventoryName);
                oldInventoryName = FileUtil.JoinPathName(path, oldInventoryName);
                newInventoryName = FileUtil.JoinPathName(path, newInventoryName);
                NcLogger.Trace(method, "oldInventoryName={0}", oldInventoryName);
                NcLogger.Trace(method, "newInventoryName={0}", newInventoryName);

                NcLogger.Trace(method, "mcid書き換え処理 (1)");
                // The rewritten rows go to a randomly named file in the same folder, so the source
                // is not changed while it is being read and the final MoveFile stays within one
                // folder.
                string tempFileName = FileUtil.JoinPathName(path, Path.GetRandomFileName());

                CsvFileReader cr = null;
                CsvFileWriter cw = null;
                try
                {
                    // Both files are read and written as UTF-8; the finally block closes them
                    // before the temp file is moved, even when reading a row throws.
                    cr = new CsvFileReader(oldInventoryName, Encoding.UTF8);
                    cw = new CsvFileWriter(tempFileName, Encoding.UTF8);
                    List<string> inventoryData;
                    while ((inventoryData = cr.ReadCsvLine()) != null)
                    {
                        // The first field of every row is replaced, including any header row.
                        // Example with columnCount 7: a row [M1,a,b,c,d,e,f] and realMcid R9
                        // becomes [R9,a,b,c,d,e,f,""]. Rows of any other width keep their width.
                        inventoryData[0] = realMcid.ToString();
                        if (inventoryData.Count == columnCount)
                        {
                            inventoryData.Add("");
                        }
                        cw.WriteCsvLine(inventoryData);
                    }
                }
                finally
                {
                    if (cr != null)
                        cr.Close();
                    if (cw != null)
                        cw.Close();
                }

                NcLogger.Trace(method, "mcid書き換え処理 (2)");
                // Any file that already has the new name is removed first so the move can take
                // that name. If the removal fails, the temp file is deleted and the exception goes
                // to the outer catch, which returns the kind's failure code.
                if (FileUtil.ExistFile(newInventoryName))
                {
                    try
                    {
                        FileUtil.DeleteFile(newInventoryName);
                    }
                    catch (Exception e)
                    {
                        FileUtil.DeleteFile(tempFileName);
                        throw e;
                    }
                }
                FileUtil.MoveFile(tempFileName, newInventoryName);

                NcLogger.Trace(method, "mcid書き換え処理 (3)");
                // When the file name already carried realMcid, the old and new names are the same,
                // and the file that was just moved must not be deleted. A failed delete of the old
                // file is only logged.
                if (FileUtil.ExistFile(oldInventoryName)
                        && oldInventoryName != newInventoryName)
                {
                    try
                    {
                        FileUtil.DeleteFile(oldInventoryName);
                    }
                    catch (Exception e)
                    {
                        NcLogger.Warning(method, "mcid書き換え前のファイル削除に失敗しましたがアップロード処理を継続します。file={0} message={1}", 
                                        oldInventoryName, e.Message);
                    }
                }

                NcLogger.Information(method, "CSVアップロード開始");
                // Only the single rewritten file is uploaded for this kind.
                List<string> fileList = new List<string>();
                fileList.Add(newInventoryName);
                BzResponse response = null;
                switch (kind)
                {
                    case UPLOAD_CSV_KIND.UPLOAD_CSV_INVENTORY:
                        response = uploadIF.UploadInventry(fileList);
                        break;
                    case UPLOAD_CSV_KIND.UPLOAD_CSV_SOFTWARE:
                        response = uploadIF.UploadSoftware(fileList);
                        break;
                }
                // A response that is not a success maps to 4 for inventory or 5 for software
                // through KindToErrorResult.
                if (!response.IsSuccess())
                {
                    NcLogger.Error(method, "CSVアップロードに失敗。kind={0}, mcid：{1}", kind.ToString(), realMcid);
                    return KindToErrorResult(kind);
                }
                NcLogger.Information(method, "CSVアップロードに成功。kind={0}, mcid：{1}", kind.ToString(), realMcid);
                return UPLOAD_RESULT_CODE.RESULT_NO_ERROR;
            }
            catch (Exception e)
            {
                // Any exception in the steps above, including failed reads, moves or uploads, ends
                // up here and becomes the kind's failure code instead of propagating to
                // ExecuteProcess.
                NcLogger.Error(method, "CSVアップロード処理中に例外発生:kind={0}, message={1}", kind.ToString(), e.Message);
                NcLogger.Error(e);
                return KindToErrorResult(kind);
            }
        }

        /// <summary>
        /// Maps a CSV kind to its upload failure code; an unexpected kind is logged and mapped to
        /// -1.
        /// </summary>
        private UPLOAD_RESULT_CODE KindToErrorResult(UPLOAD_CSV_KIND kind)
        {
            if (kind == UPLOAD_CSV_KIND.UPLOAD_CSV_INVENTORY)
            {
                return UPLOAD_RESULT_CODE.RESULT_FAILURE_UPLOAD_INVENTORY;
            }
            else if (kind == UPLOAD_CSV_KIND.UPLOAD_CSV_SOFTWARE)
            {
                return UPLOAD_RESULT_CODE.RESULT_FAILURE_UPLOAD_SOFTWARE;
            }
            else
            {
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "引数kindの値が不正:{0}", kind);
                return UPLOAD_RESULT_CODE.ANY_ERROR;
            }
        }

        /// <summary>
        /// Returns the bare name of the matching file with the latest LastWriteTime, or null if
        /// none matches. Example: INVENTORY_a.csv written at 10:00 and INVENTORY_b.csv at 11:00
        /// gives INVENTORY_b.csv; on equal times the file enumerated first is kept, because the
        /// comparison is strictly greater.
        /// </summary>
        private string GetInvFileName(string path, string searchPattern)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            string invFileName = null;
            DateTime time = DateTime.MinValue;
            foreach (Win32FileSystemInfo winFileSystemInfo 
                        in DirectoryEnumerator.EnumerateFiles(path, searchPattern))
            {
                if (winFileSystemInfo.LastWriteTime > time)
                {
                    invFileName = winFileSystemInfo.Name;
                    time = winFileSystemInfo.LastWriteTime;
                }
            }

            NcLogger.Trace(method, "UploadUseInfoLogs:oldInventoryName={0}", invFileName);

            return invFileName;
        }

        /// <summary>
        /// Splits the name without its extension on '_', puts realMcid in place of the second part
        /// and joins the parts again. Example: "INVENTORY_M1_X" with realMcid R9 becomes
        /// "INVENTORY_R9_X", then the extension returned by FileUtil.GetExtension is appended. A
        /// name with no '_' comes back unchanged.
        /// </summary>
        private string ChangeInvFileName(string realMcid,
                                    string oldFileName)
        {
            var method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "ChangeInvFileName:oldInventoryName={0}", oldFileName);

            if (oldFileName == null)
                return null;

            // ファイルの拡張子を取得する
            string fileNameExtension = FileUtil.GetExtension(oldFileName);

            // ファイル名の拡張子を除いた名称を取得する
            string fileNameWithoutExtension
                    = FileUtil.GetFileNameWithoutExtension(oldFileName);

            // ファイル名をMcIDで分割する
            string[] splitFileName = fileNameWithoutExtension.Split(new char[] { '_' });

            // 新しいファイル名を作成する
            string newFileName = "";
            // Only the part at index 1 is replaced; parts after it, including ones that contain
            // the old MCID, are copied as they are.
            for (int loop = 0; loop < splitFileName.Length; loop++)
            {
                // 初回以外は「_」で結合する
                if (loop > 0)
                    newFileName += "_";

                // mcidの場合、RealMcidに置き換える
                if (loop == 1)
                {
                    newFileName = string.Format("{0}{1}", newFileName, realMcid);
                }
                // 元のファイル名を追加する
                else
                {
                    newFileName = string.Format("{0}{1}", newFileName, splitFileName[loop]);
                }
            }

            newFileName += fileNameExtension;

            NcLogger.Trace(method, "ChangeInvFileName:newInventoryName={0}", newFileName);
            return newFileName;
        }


        /// <summary>
        /// リストファイルを読み込む
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private List<string> LoadTargetListFile(string file)
        {
            List<string> fileList = new List<string>();

            // StreamReader reads the list as UTF-16 (Encoding.Unicode) unless a byte order mark
            // says otherwise. Empty lines are dropped, but lines that hold only whitespace and
            // repeated lines are kept.
            using (var sr = new System.IO.StreamReader(file, Encoding.Unicode))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        fileList.Add(line);
                    }
                }
            }

            return fileList;
        }

        /// <summary>
        /// 診断結果XMLファイルを読み込む
        /// </summary>
        /// <param name="pathList"></param>
        /// <returns></returns>
        private Dictionary<string, SecResultXml> LoadSecResultXml(List<string> pathList)
        {
            // Keys are the folder paths exactly as listed; folders whose XML fails to load are
            // left out.
            Dictionary<string, SecResultXml> dicSecurityResultXml = new Dictionary<string, SecResultXml>();

            foreach (string path in pathList)
            {
                SecResultXml xml;
                if (LoadSecResultXml(path, out xml))
                {
                    // Dictionary.Add throws ArgumentException when the same path is listed twice
                    // and both loads succeed.
                    dicSecurityResultXml.Add(path, xml);
                }
            }

            return dicSecurityResultXml;
        }

        /// <summary>
        /// 診断結果XMLファイルを読み込み
        /// </summary>
        /// <param name="path"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        private bool LoadSecResultXml(string path,out SecResultXml xml)
        {
            // If BzSecResult.pdz exists it is decrypted to BzSecResult.xml first, so its content
            // wins over a plain XML already in the folder. The decrypted copy is deleted after a
            // successful load; a plain XML that was there without a .pdz is left in place.
            string xmlPath = FileUtil.JoinPathName(path, "BzSecResult.xml");
            string encryptXmlPath = FileUtil.JoinPathName(path, "BzSecResult.pdz");
            bool isEncrypt = false;

            if (FileUtil.ExistFile(encryptXmlPath))
            {
                NcCoding.DecryptOfFile(encryptXmlPath, xmlPath);
                isEncrypt = true;
            }

            //XMLファイルの読み込み
            if (!SecurityResultManager.LoadResultXMLFile(xmlPath, out xml))
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "診断結果XMLファイルの読み込みに失敗:{0}", xmlPath);
                return false;
            }

            if (isEncrypt && FileUtil.ExistFile(xmlPath))
            {
                FileUtil.DeleteFile(xmlPath);
            }

            return true;
        }


        /// <summary>
        /// 収集結果XMLファイルを読み込む
        /// </summary>
        /// <param name="path"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        private bool LoadSecInventryXml(string path, out InventryXml xml)
        {
            // Same decrypt, load and delete sequence as for the result XML, applied to
            // BzSecInventry.pdz/.xml; ChangeMcid is its only caller.
            string xmlPath = FileUtil.JoinPathName(path, "BzSecInventry.xml");
            string encryptXmlPath = FileUtil.JoinPathName(path, "BzSecInventry.pdz");
            bool isEncrypt = false;

            if (FileUtil.ExistFile(encryptXmlPath))
            {
                NcCoding.DecryptOfFile(encryptXmlPath, xmlPath);
                isEncrypt = true;
            }

            //XMLファイルの読み込み
            if (!SecurityCollectManager.LoadInventryFile(xmlPath, out xml))
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "収集結果XMLファイルの読み込みに失敗:{0}", xmlPath);
                return false;
            }

            if (isEncrypt && FileUtil.ExistFile(xmlPath))
            {
                FileUtil.DeleteFile(xmlPath);
            }

            return true;
        }

        /// <summary>
        /// 資産情報テーブルを読み込み
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private Dictionary<string, Dictionary<string, object>> LoadMcRelationIni(string path)
        {
            //資産管理番号関連付けファイルを世代ディレクトリごとに走査する
            //resultのパスから末尾にResultがあったら除いてセットする
            var targetDirList = Directory.GetDirectories(path.Substring(0, path.LastIndexOf("\\Result")) + "\\Result\\");

            //Result配下のフォルダ毎にMcRelation.pdzからini読込して
            //合体する
            Dictionary<string, Dictionary<string, object>> dicMcRelationIni = new Dictionary<string, Dictionary<string, object>>();

            // The base is everything before the last "\Result" in the first target path plus
            // "\Result\". For example, "D:\Off\Result\A001\M1_x" gives "D:\Off\Result\", and every
            // subfolder there must hold an association file. A path without "\Result" makes the
            // Substring throw. ReadMcRelationIniFile fills the same dictionary on each pass, so
            // entries from all subfolders end up merged under their MCID keys.
            foreach (var dicName in targetDirList)
            {
                string encryptIniPath = FileUtil.JoinPathName(dicName, "McRelation.pdz");
                string decryptIniPath = FileUtil.JoinPathName(dicName, "McRelation.ini");
                bool isDecrypt = false;

                if (FileUtil.ExistFile(encryptIniPath))
                {
                    NcCoding.DecryptOfFile(encryptIniPath, decryptIniPath);
                    isDecrypt = true;
                }

                if (FileUtil.ExistFile(decryptIniPath))
                {
                    ManageMcRelationIni.ReadMcRelationIniFile(decryptIniPath, dicMcRelationIni);
                }
                else
                {
                    // One subfolder without either file makes the whole load return null, which
                    // ExecuteProcess treats as old-format data; decrypted files from earlier
                    // subfolders have already been removed by then.
                    return null;
                }

                if (isDecrypt)
                {
                    FileUtil.DeleteFile(decryptIniPath);
                }
            }
            return dicMcRelationIni;
        }

        /// <summary>
        /// 資産情報テーブル関連付けファイルを更新する
        /// </summary>
        /// <param name="path"></param>
        private void UpdateMcRelationIni(string path, Dictionary<string, Dictionary<string, object>> dicMcRelationIni)
        {
            //アップロードしたものの関連付けファイルを取得して書き換える

            //resultパスの文字列加工
            var resultPath = path.Substring(0, path.LastIndexOf("\\Result"));
            // Each merged entry is written back to Result\<ASSETNO>\ under the same base path that
            // LoadMcRelationIni used, so the target path must again contain "\Result".
            resultPath += "\\Result\\";

            foreach (var mcid in dicMcRelationIni.Keys)
            {
                // Every entry needs a string ASSETNO, which also names the subfolder the file is
                // written to.
                var assetno = (string)dicMcRelationIni[mcid]["ASSETNO"];
                var dirDest = FileUtil.JoinPathName(resultPath, assetno);
                string encryptIniPath = FileUtil.JoinPathName(dirDest, "McRelation.pdz");
                string decryptIniPath = FileUtil.JoinPathName(dirDest, "McRelation.ini");

                if (FileUtil.ExistFile(encryptIniPath))
                {
                    FileUtil.DeleteFile(encryptIniPath);
                }
                if (FileUtil.ExistFile(decryptIniPath))
                {
                    FileUtil.DeleteFile(decryptIniPath);
                }

                // The old .pdz and .ini are removed and rebuilt from this one MCID's entry, then
                // encrypted to .pdz, and the plaintext .ini is deleted. When several MCIDs share
                // an ASSETNO folder, the file ends up holding the one written last.
                ManageMcRelationIni.WriteIniFile(decryptIniPath, mcid, dicMcRelationIni[mcid]);

                NcCoding.EncryptOfFile(decryptIniPath, encryptIniPath);
                if (FileUtil.ExistFile(decryptIniPath))
                {
                    FileUtil.DeleteFile(decryptIniPath);
                }
            }
        }

        /// <summary>
        /// Fills isOverwrite from the common offline policy; it always returns true and
        /// ExecuteProcess ignores the return value.
        /// </summary>
        private bool InitializeSystemPolicy()
        {
            BzResponse ret = new ManagePolicyIF().GetCommonPolicySecOffline();

            if (ret.IsError() || !ret.HasData())
            {
                //システム共通ポリシー(SYS_SEC_OfflineOverwriteCheck)が存在しない場合
                isOverwrite = true;
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "システム共通ポリシー(SYS_SEC_OfflineOverwriteCheck)が存在しません。");
            }
            else
            {
                // When the policy is present, its boolean value is used as returned by the server.
                isOverwrite = (bool)ret.ResultData;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "システム共通ポリシー(SYS_SEC_OfflineOverwriteCheck):{0}", isOverwrite);

            return true;
        }

        /// <summary>
        /// Resolves one folder into an UploadResultData: the MCID from the folder name, the asset
        /// number, machine type and PC name from the association data, the server device ID, the
        /// machine's user and policy details, and unless isNoCheckOffline the offline-flag result.
        /// The first failing step's code is returned in ResultCode.
        /// </summary>
        private UploadResultData CheckBeforeUpload(string path, Dictionary<string, Dictionary<string, object>> dicIniData,
                                                    out string mcid, out string realMCID, out string assetNo, bool isNoCheckOffline)
        {
            try
            {

                UploadResultData resultData = new UploadResultData();
                resultData.ResultCode = (int)UPLOAD_RESULT_CODE.RESULT_NO_ERROR;

                //機器情報
                string userName = "";
                long policyID = 0;
                string policyName = "";
                string policyVersion = "";

                //フォルダ名を取得
                string[] directoryNames = path.Substring(path.LastIndexOf("\\") + 1).Split('_');

                //詳細の取得に必要なMCIDを取得
                mcid = directoryNames[0];
                // The MCID is the part of the folder name before the first '_', e.g.
                // "...\A001\M123_OS_SID" gives M123. These lookups throw KeyNotFoundException when
                // that MCID, or its ASSETNO, MACHINETYPE or PCNAME key, is missing.
                assetNo = (string)dicIniData[mcid]["ASSETNO"];

                string machineType = (string)dicIniData[mcid]["MACHINETYPE"];
                string pcName = (string)dicIniData[mcid]["PCNAME"];

                resultData.MCID = mcid;
                resultData.AssetNo = assetNo;

                //1.資産管理番号からキー抽出処理
                UPLOAD_RESULT_CODE retCode = GetMCIDFromAssetNo(assetNo, machineType, pcName, out realMCID, isNoCheckOffline);
                // On failure realMCID may still be empty, and the entry carries only MCID, asset
                // number and the code.
                if (retCode != UPLOAD_RESULT_CODE.RESULT_NO_ERROR)
                {
                    resultData.ResultCode = (int)retCode;
                    return resultData;
                }

                //2.機器情報取得処理
                retCode = GetMachineInfoFromMCID(realMCID, assetNo, out userName, out policyID, out policyName, out policyVersion); ;
                // Machine details are copied into the entry before the code is checked, so a
                // failed lookup still records the empty defaults.
                resultData.UserName = userName;
                resultData.PolicyID = policyID;
                resultData.PolicyName = string.Empty;
                // Only the part before the last "_Windows" is kept, e.g. "Standard_Windows10"
                // gives "Standard"; a name without "_Windows" is recorded as empty.
                if (!string.IsNullOrEmpty(policyName))
                {
                    int index = policyName.LastIndexOf("_Windows");
                    if (index >= 0)
                        resultData.PolicyName = policyName.Substring(0, index);
                }

                resultData.PolicyVersion = policyVersion;
                if (retCode != UPLOAD_RESULT_CODE.RESULT_NO_ERROR)
                {
                    resultData.ResultCode = (int)retCode;
                    return resultData;
                }

                // Skipping the flag check leaves ResultCode at RESULT_NO_ERROR.
                if (isNoCheckOffline)
                {
                    //オフラインチェックを行わない
                    return resultData;
                }

                //3.オフラインフラグチェック処理
                retCode = CheckOfflineFlag(realMCID);
                // The flag check's code becomes the entry's final code, including
                // RESULT_OVERWRITE_OFFLINE_CHECK.
                resultData.ResultCode = (int)retCode;
                return resultData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Asks the server for device IDs by asset number. If none exist and this is not a
        /// check-only run, it registers a new device and returns its ID. If one exists, it takes
        /// the first ID and updates that device's machine type, PC name and, when available,
        /// virtual-environment GUID. Every failure is reported as RESULT_NOT_EXIST_ASSET_NO.
        /// </summary>
        private UPLOAD_RESULT_CODE GetMCIDFromAssetNo(string assetNo, string machineType, string pcName, out string realMCID, bool isNoCheckOffline)
        {
            realMCID = "";
            List<string> lst = new List<string>();
            lst.Add(assetNo);
            MachineIF machineIF = new MachineIF();
            BzResponse response = machineIF.GetDeviceidByAssetId(lst);

            // An error response or a response without data is treated as an unknown asset number
            // and nothing is created.
            if (response.IsError() || !response.HasData())
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "資産管理番号が存在しません。(1):[{0}]", assetNo);
                return UPLOAD_RESULT_CODE.RESULT_NOT_EXIST_ASSET_NO;
            }
            List<string> deviceid = (List<string>)response.ResultData;
            // An empty list means the asset number is not registered on the server.
            if (deviceid.Count == 0)
            {
                //レスポンスが0件かつ、オンラインのアップロード鍵からの実行
                if (!isNoCheckOffline)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "資産管理番号が存在しません。作成します。:[{0}]", assetNo);

                    var addRequestdata = new AddMcWithoutAuthRequestData();
                    addRequestdata.OsKind = 0;
                    addRequestdata.AssetId = assetNo;
                    addRequestdata.machineType = machineType;
                    addRequestdata.Registrant = "7"; //機器登録者の情報
                    addRequestdata.PcName = pcName;
                    //VDI対応
                    if( "2" == machineType )
                    {
                        try
                        {
                            // When machineType is "2", VdiGuid is read from HKLM under the agent
                            // base key; if the read throws, only a warning is logged and the
                            // request is sent without it.
                            string vdiGuid = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, BzEnvironment.getAgentBasekey(), "VdiGuid");
                            addRequestdata.VdiGuid = vdiGuid;
                        }
                        catch( Exception )
                        {
                            NcLogger.Warning(MethodBase.GetCurrentMethod(), "オンライン版のレジストリから仮想環境GUIDを取できませんでした");
                        }
                    }

                    response = machineIF.AddMcWithoutAuth(addRequestdata);

                    // The new device ID comes back as ResultData and becomes realMCID.
                    if (response.IsSuccess() && response.HasData())
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "資産管理番号が存在しません。作成しました。:[{0}]", assetNo);
                        realMCID = (string)response.ResultData;
                        return UPLOAD_RESULT_CODE.RESULT_NO_ERROR;
                    }
                    else
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "資産管理番号が存在しません。作成に失敗しました。:[{0}]", assetNo);
                        NcLogger.Error(MethodBase.GetCurrentMethod(), response.GetMessage(","));
                        return UPLOAD_RESULT_CODE.RESULT_NOT_EXIST_ASSET_NO;
                    }
                }
                else
                {
                    //オフラインチェックの時もエラー
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "資産管理番号が存在しません。(3):[{0}]", assetNo);
                    return UPLOAD_RESULT_CODE.RESULT_NOT_EXIST_ASSET_NO;
                }
            }
            // When several devices share the asset number, only the first ID returned is used.
            realMCID = deviceid[0];

            // Mcガベージを回避するためMCの情報を更せん
            var req = new UpdMcWithoutAuthRequestData();
            req.DeviceId = realMCID;
            req.OsKind = 0;
            req.MachineType = machineType;
            req.PcName = pcName;

            //VDI対応
            if( "2" == machineType )
            {
                try
                {
                    // Same registry read as in the registration branch above; a failure leaves
                    // req.VdiGuid unset.
                    string vdiGuid = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, BzEnvironment.getAgentBasekey(), "VdiGuid");
                    req.VdiGuid = vdiGuid;
                }
                catch( Exception )
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "オンライン版のレジストリから仮想環境GUIDを取できませんでした");
                }
            }

            response = machineIF.UpdMcWithoutAuth(req);

            // A failed update is reported as code 1 even though the device was found, and realMCID
            // is still returned filled.
            if (response.IsError())
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "機器情報の更新に失敗しました。DeviceID={0}、MachineType{1}", realMCID, machineType );
                return UPLOAD_RESULT_CODE.RESULT_NOT_EXIST_ASSET_NO;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "機器情報を更新しました。DeviceID={0}、MachineType={1}", realMCID, machineType);

            return UPLOAD_RESULT_CODE.RESULT_NO_ERROR;
        }

        /// <summary>
        /// Reads the device's summary from the server and returns its user name and management
        /// policy number, name and version; on error all outputs keep their empty or zero defaults
        /// and -1 is returned.
        /// </summary>
        private UPLOAD_RESULT_CODE GetMachineInfoFromMCID(string realMCID,
                                            string assetNo,
                                            out string userName, out long policyId, out string policyName, out string policyVersion)
        {
            userName = "";
            policyId = 0;
            policyName = "";
            policyVersion = "";

            BzResponse response = new MachineIF().GetSingleMcSimpleData(realMCID);

            if (response.IsError() || !response.HasData())
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "機器簡易情報の取得に失敗[{0}]", assetNo);
                return UPLOAD_RESULT_CODE.ANY_ERROR;
            }
            MachineSimpleResponseData data = (MachineSimpleResponseData)response.ResultData;
            userName = data.McUserName;
            // The policy number is cast to int before being stored in the long output.
            policyId = (int)data.MngplNo;
            policyName = data.MngplName;
            policyVersion = data.MngplVersion;

            return UPLOAD_RESULT_CODE.RESULT_NO_ERROR;
        }

        /// <summary>
        /// Fails with RESULT_OVERWRITE_OFFLINE_CHECK when the server's security result info cannot
        /// be read, or when its OfflineFlag is "0" while isOverwrite is true. For example,
        /// OfflineFlag "0" with the policy missing (isOverwrite true) gives code 2, and OfflineFlag
        /// "0" with the policy false gives 0.
        /// </summary>
        private UPLOAD_RESULT_CODE CheckOfflineFlag(string mcid)
        {
            BzResponse response = new SecurityIF().GetSecurityResultInfo(mcid);

            if(response.IsError() || ! response.HasData())
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "CheckOfflineFlag 取得失敗");
                return UPLOAD_RESULT_CODE.RESULT_OVERWRITE_OFFLINE_CHECK;
            }

            SecurityResultInfoResponseData data = (SecurityResultInfoResponseData)response.ResultData;

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "device_id = [{0}] OfflineFlg = [{1}]", data.DeviceId, data.OfflineFlag);

            if( data.OfflineFlag == "0" && isOverwrite == true )
            {
                return UPLOAD_RESULT_CODE.RESULT_OVERWRITE_OFFLINE_CHECK;
            }
            return UPLOAD_RESULT_CODE.RESULT_NO_ERROR;
        }

        /// <summary>
        /// Loads the folder's result and inventory XML, sets the inventory's DeviceId to the server
        /// MCID, saves both for offline upload under uploadDir with the asset number, and builds
        /// the upload path from them. A load failure returns -1 with an empty uploadPath.
        /// </summary>
        private UPLOAD_RESULT_CODE ChangeMcid(string path, string mcid, string assetNo, string uploadDir,
                                        out string uploadPath)
        {
            //診断結果XMLファイルの読み込み
            SecResultXml resultXml;
            if (!LoadSecResultXml(path, out resultXml))
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "診断結果ファイルの読み込みに失敗しました。");
                uploadPath = "";
                return UPLOAD_RESULT_CODE.ANY_ERROR;
            }

            //収集情報XMLファイルの読み込み
            InventryXml invenXml;
            if (!LoadSecInventryXml(path, out invenXml))
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "収集情報ファイルの読み込みに失敗しました。");
                uploadPath = "";
                return UPLOAD_RESULT_CODE.ANY_ERROR;
            }

            // The device ID set here is also used in the upload path below.
            invenXml.CommonInventry.DeviceId = mcid;

            string uploadFileDir = uploadDir;
            SecurityCollectManager mgr = new SecurityCollectManager();
            mgr.InventryXml = invenXml;
            mgr.ResultUploadXml = resultXml;
            mgr.SaveInventryFileForOffline(uploadFileDir, assetNo);

            //renameの時の送信パスを作成
            uploadPath = FileUtil.JoinPathName(uploadFileDir,
                string.Format("Result\\{0}\\Upload\\{1}_{2}_{3}", assetNo, invenXml.CommonInventry.DeviceId, invenXml.CommonInventry.OsId, invenXml.CommonInventry.SID));

            return UPLOAD_RESULT_CODE.RESULT_NO_ERROR;
        }

        /// <summary>
        /// Recreates an empty "upload" folder under rootPath, deleting whatever an earlier run left
        /// behind.
        /// </summary>
        private string MakeUploadFileDirectory(string rootPath)
        {
            string dir = FileUtil.JoinPathName(rootPath, "upload");
            if (FileUtil.ExistDirectory(dir))
            {
                FileUtil.DeleteDirectory(dir);
            }
            FileUtil.CreateDirectory(dir);

            return dir;
        }

        //処理結果をメモリにため、当サービス終了時にファイルに保存する
        private bool CreateUploadResultFile(string filePath, List<UploadResultData> resultList)
        {
            // Any earlier result file is replaced. Each entry becomes one line of seven
            // comma-separated fields, e.g. "M1,A001,0,user1,12,Standard,1.0", and the file is
            // written in UTF-16 (Encoding.Unicode). It always returns true.
            if (FileUtil.ExistFile(filePath))
            {
                FileUtil.DeleteFile(filePath);
            }
            StringBuilder line = new StringBuilder();
            foreach (UploadResultData result in resultList)
            {
                line.Append(string.Format("{0},{1},{2},{3},{4},{5},{6}",
                    result.MCID, result.AssetNo, result.ResultCode, result.UserName, result.PolicyID, result.PolicyName, result.PolicyVersion));

                line.AppendLine();   //e.o.lは筐体が違っても"\r\n"で良い
            }

            //ファイル生成
            FileUtil.CreateFile(filePath, line.ToString(), Encoding.Unicode);

            return true;
        }

        /// <summary>
        /// アラート情報送信処理
        /// </summary>
        /// <returns></returns>
        private bool IssueOfflineCheckAlert(string mcid)
        {
            // Fetches the device's detail data, builds an error alert with message SEC-0140, turns
            // it into a CSV through uploadIF and uploads it. It returns true only when the upload
            // succeeds; every other outcome, including exceptions, returns false.
            try
            {
                BzResponse response = new MachineIF().GetMcDetailData(mcid, "", "");

                if (response.IsError() || !response.HasData())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "マシン情報の取得に失敗[{0}]", response.GetMessage(""));
                    return false;
                }

                McDetailData detailData = (McDetailData)response.ResultData;

                //送信するアラート情報をセット
                AlertData data = new AlertData();
                data.DeviceId = mcid;
                // The alert's PcName field is filled with the machine's asset number.
                data.PcName = detailData.MachineInfoData.AssetNo.ToString();
                data.OccurrenceType = Melvato.BzProduct.Common.Alert.OccurrenceType.所属しているセキュリティポリシーの旧バージョン;
                data.SendMeansFlag = Melvato.BzProduct.Common.Alert.SendMeans.管理者;
                data.KindCode = Melvato.BzProduct.Common.Alert.Kind.error;
                data.AlertDate = DateTime.Now;
                data.AbstractMsg = NcMessage.GetMessage("SEC-0140"); //カスタマイズ文言です。
                data.AbstractMsgCode = "SEC-0140"; //カスタマイズ文言です。
                data.AlreadyCheckPolycyFlag = true;
                data.AbstractMsgDetailCode = "";
                data.AttachmentFile = "";

                // CreateAlertCsv returns a file path; an empty result means nothing is sent and
                // the method returns false.
                string csv = uploadIF.CreateAlertCsv(data);

                if (!string.IsNullOrEmpty(csv))
                {
                    response = uploadIF.UploadAlert(csv);

                    // The CSV file is deleted only after a successful upload; after a failure it
                    // stays where CreateAlertCsv put it.
                    if (response.IsSuccess())
                    {
                        //成功したら、CSV削除
                        FileUtil.DeleteFile(csv);
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "アラート発行に成功");
                        return true;
                    }
                    else
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "アラート発行に失敗");
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                // Exceptions are logged and turned into false, so the caller records a failure
                // instead of stopping the loop.
                NcLogger.WriteException(e);
                return false;
            }
        }

        /// <summary>
        /// オフラインIT-R変更
        /// </summary>
        /// <returns></returns>
        private BzResponse uploadOfflineItrFile(string uploadPath,string realMcid)
        {
            // IT-R連携 スタンドアロン版で診断を行った場合は、結果をアップロードできないため、送信先へそのまま送信する
            // 宛先：resultに存在するファイル(資産管理番号によってフォルダわけされているかも)
            // 送信：オンライン版の診断と同様にアップロード処理を行う
	        // uploadPath (同じフォルダにあるPerset.infの場所を知りたい)

            var resultPath = uploadPath;
            const string STRING_UPLOAD =  "Upload";
            int nIndex = uploadPath.LastIndexOf(STRING_UPLOAD);
            // The last occurrence of "Upload" is used; when it is not found, or appears at index
            // 0, the path is kept unchanged and a warning is logged.
            if( 0 < nIndex ) {
		        resultPath = uploadPath.Substring(0,nIndex) + uploadPath.Substring(nIndex + STRING_UPLOAD.Length + 1 );
	        }
            else
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "パスの中にUploadがありません");
            }

	        NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 オフラインIT-R連携用ファイルの送信を行います resultPath={0} realMcid={1}", resultPath,realMcid);

            // Starts from a fresh response; it is returned with Result false when Perset.inf is
            // missing, and returned unchanged when the upload throws.
            var response = new BzResponse();
	        string pathPersetInf = FileUtil.JoinPathName(resultPath, PERSET_INF_NAME);
	        if (!FileUtil.ExistFile(pathPersetInf) )
	        {
                response.Result = false;
		        NcLogger.Warning(MethodBase.GetCurrentMethod(), "IT-R連携 ファイルが見つかりません localfile={0}",pathPersetInf);
		        return response;
	        }

	        try
	        {
                List<string> list = new List<string>();
                list.Add(pathPersetInf);
                // Sends Perset.inf for realMcid together with this program's version string from
                // BzEnvironment.
                response = uploadIF.UploadPerset(realMcid, BzEnvironment.GetMyVersion().ToViewString(), list);
	        }
	        catch (Exception e)
	        {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "IT-R連携 オフラインIT-R連携用ファイルの送信に失敗しました。{0},{1},{2}", realMcid, BzEnvironment.GetMyVersion().ToViewString(), pathPersetInf);
                NcLogger.WriteException(e);
                return response;
	        }

	        return response;
        }

        //エラー時に当てるテキストファイルを作成
        private void CreateErrorFile(BzResponse response)
        {
            // Writes the server's error text to BzSecUploadError.txt in the temp folder, but only
            // for an error response with a non-empty message; a failed write is logged and not
            // thrown.
            if (response.IsError())
            {
                string errorMessage = ServerIFUtil.GetErrorMessage(response);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    string filepath = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, "BzSecUploadError.txt");
                    try
                    {

                        // Overwrites any earlier error file and writes the text in UTF-16
                        // (Encoding.Unicode).
                        File.WriteAllText(filepath, errorMessage, Encoding.Unicode);
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "エラーメッセージファイルを作成");
                    }
                    catch (Exception e)
                    {
                        NcLogger.WriteException("エラーメッセージファイルの作成に失敗", e);
                    }
                }
            }
        }
    }
}
