/*
 * Builds upload requests for the server and sends them with the inherited HttpUpload. Most public
 * methods only set a command name, and sometimes request values, on a ServerRequestArgument before
 * passing a file list on. Operation logs take a longer path: they are split into binary and text
 * groups, packed into size-limited batch files in a shared work folder, optionally 7z-compressed
 * into one archive, sent, and on success the sources are deleted or moved aside, all under a
 * static lock. Alerts are checked against the management policy, written as one-record CSVs and
 * concatenated into a temporary file for sending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Melvato.BzProduct.Common;
using static Melvato.BzProduct.Common.Alert;
using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;
namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// アップロード関数インターフェース
    /// </summary>
	public class UploadIF:BzBaseServerIF
	{
        /// <summary>
        /// Function name sent with every command here except the HOPE alert, which uses its own
        /// function name.
        /// </summary>
        private const string FUNCTION_NAME = "upload";
        /// <summary>
        /// Instance field, so the policy value is read once when each UploadIF is constructed. It
        /// prefixes both the binary batch files and the 7z archive made in UploadDtktLog.
        /// </summary>
        private string TMP_7Z_PREFIX = NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLogFinish") + "_";
        /// <summary>
        /// Prefix for the text batch files made by CreateUploadDtkTextLog, which keeps their names
        /// apart from the binary batches in the same work folder.
        /// </summary>
        private string TMP_BZAG_OPEL_PREFIX = "BZAG_OAS_";
        /// <summary>
        /// Suffix shared by both kinds of batch file. Together with a millisecond timestamp it
        /// forms names such as prefix + "20240101120000123" + this suffix.
        /// </summary>
        private const string TMP_DAT_EXT = "_union.DAT";
        private const string TMP_7Z_EXT = ".7z";
        /// <summary>
        /// Static, so the lock holds across every UploadIF instance in the process. Every instance
        /// shares one work folder that UploadDtktLog empties, fills and uploads from.
        /// </summary>
        private static object lockUploadOperation = new object();

		//
		// UploadIF
		//

		/// <summary>
        /// イベントログ情報ファイルを送信します。
        /// </summary>
        /// <param name="fileList">イベントログファイル一覧</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadEventLog(List<string> fileList)
        {
            // Command-only request with no request dictionary; the files go to HttpUpload
            // unchanged.
            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_EVENT_LOG";
            return HttpUpload(requestArgument, fileList);
		}

		/// <summary>
        /// インベントリ情報ファイルを送信します。
        /// </summary>
        /// <param name="fileList">インベントリ情報ファイル一覧</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadInventry(List<string> fileList)
        {
            // Same shape as UploadEventLog; only the command name differs.
            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_INVENTORY";
            return HttpUpload(requestArgument, fileList);
		}

		/// <summary>
        /// ソフトウェア情報ファイルを送信します。
        /// </summary>
        /// <param name="fileList">ソフトウェア情報ファイル一覧</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadSoftware(List<string> fileList)
        {
            // Same shape as UploadEventLog; only the command name differs.
            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_SOFTWARE";
            return HttpUpload(requestArgument, fileList);
		}

		/// <summary>
        /// レジストリー情報ファイルを送信します。
        /// </summary>
        /// <param name="fileList">レジストリー情報ファイル一覧</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadRegistry(List<string> fileList)
        {
            // Same shape as UploadEventLog; only the command name differs.
            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_REGISTRY";
            return HttpUpload(requestArgument, fileList);
		}

        /// <summary>
        /// 操作ログファイルの送信処理を行います。
        /// </summary>
        /// <param name="fileList">操作ログファイルのリスト</param>
        /// <param name="uploadUnit">分割サイズ（byte）</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadDtktLog(List<string> fileList, int uploadUnit, int uploadCount, int uploadWebAppUnit, int uploadWebAppCount, bool isDeleteFile)
        {
            // uploadUnit and uploadCount limit the binary batches (bytes per batch, number of
            // batches). uploadWebAppUnit and uploadWebAppCount do the same for the text batches,
            // with the unit counted in characters. isDeleteFile decides whether sent sources are
            // removed.
            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_OPE_LOG";
            // Read before the policy dictionary is re-initialised below, so the flag comes from
            // whatever state the dictionary already holds. 1 means compressed sending is allowed;
            // the fallback is also 1.
            int uploadCompressFlg = BzManagePolicyDic.GetPolicyValueAsInt("DtkLogUploadCompress", "1", "Value", 1);
            BzResponse response = null;
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "UploadDtktLog start");
            NcLogger.Trace(mb, "DTKログのアップロードする際の圧縮送信フラグ：[{0}]", uploadCompressFlg.ToString());
            // Threshold in bytes: once the combined size of the batch files exceeds it, they are
            // packed into a 7z archive. This default stays when the policy cannot be reloaded.
            int uploadCompressSize = 2048000;
            //運用ポリシーからパッキング圧縮サイズを取得
            try
            {
                // The size is read only if both Terminate and Initialize succeed. Any exception is
                // logged and the 2048000 default is kept, so a policy problem never stops the
                // upload.
                if (BzManagePolicyDic.Terminate() && BzManagePolicyDic.Initialize(NcComponent.Agent, false))
                {
                    uploadCompressSize = BzManagePolicyDic.GetPolicyValueAsInt("DtkLogUploadCompressSize", "1", "Value", uploadCompressSize);
                }
            }
            catch (Exception ex)
            {
                // Logged only; processing goes on with the default threshold.
                NcLogger.Error(mb, "操作ログのアップロードで例外発生。{0}", ex.ToString());
            }

            //作業用フォルダの取得
            string uploadFolderPath = createUploadWorkPath();

            //移動リスト（不正ファイル）
            List<string> lstMoveFile = new List<string>();
            //削除リスト（不正ファイル以外）
            List<string> lstDeleteFile = new List<string>();
            //DTKログリスト
            List<string> lstUplDtk = new List<string>();
            //URLログリスト
            List<string> lstUplUrl = new List<string>();
            //DTK送信ファイルパスリスト
            List<string> dtkUploadFilePathList = new List<string>();
            //URL送信ファイルパスリスト
            List<string> urlUploadFilePathList = new List<string>();

            // The outer try makes sure the work folder is emptied again after every exit path,
            // including the early null returns inside the lock.
            try
            {
                // Serialises the whole clear–build–send sequence. Without it, a second call could
                // delete or add batch files while this one is still compressing or sending them.
                lock (lockUploadOperation)
                {
                    //作業フォルダの初期化
                    try
                    {
                        // Clears batch files and archives left over from an earlier run, so only
                        // this run's files can be picked up.
                        var workDir = Directory.GetFiles(uploadFolderPath);
                        foreach (var file in workDir)
                        {
                            FileUtil.DeleteFile(file);
                            NcLogger.Information(mb, "操作ログ登録の一時ファイルを削除。ファイルパス：{0}", file);
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Error(mb, "操作ログの登録一時ファイルの削除中に例外が発生。処理を中断する。{0}", ex.Message);
                        // Nothing is sent when leftovers cannot be cleared. The finally block
                        // below still attempts the cleanup again.
                        return null;
                    }

                    //送信対象の操作ログを、DTKログとURL履歴で分ける
                    foreach (string filePath in fileList)
                    {
                        // Rebuilds just the file name with its extension, so the policy file names
                        // below are compared without the directory.
                        string fileName = FileUtil.GetFileNameWithoutExtension(filePath)
                            + FileUtil.GetExtension(filePath);

                        // && binds tighter than ||. A file counts as a binary operation log when
                        // it is not the live operation-log name but contains the finished
                        // operation-log name, or when it is not the live prohibition-log name but
                        // contains the finished prohibition-log name. Every other file goes to the
                        // text group.
                        if (fileName.CompareTo(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLog")) != 0
                            && fileName.Contains(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/OperationLogFinish"))
                            || fileName.CompareTo(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/ProhibitionLog")) != 0
                            && fileName.Contains(NcPolicy.GetValue("/DTK/Agent/ProductInfo/FileName/ProhibitionLogFinish")))
                            //↓操作ログファイル
                        {
                            // continue skips the text-group add below, so each path lands in
                            // exactly one group.
                            lstUplDtk.Add(filePath);
                            continue;
                        }
                        //↓WEBアプリケーションログファイル
                        lstUplUrl.Add(filePath);
                    }

                    #region -DTKログ関連処理-
                    // Initialised empty so the count in the success log below works even when
                    // there were no binary logs.
                    List<string> lstDelUpldDtk = new List<string>();
                    if (lstUplDtk.Count > 0)
                    {
                        // Returns the batch file paths. The out lists give the sources packed into
                        // batches (to delete after success) and the sources that failed the format
                        // check (to move aside).
                        dtkUploadFilePathList = CreateUploadDtktLog(lstUplDtk, 
                            uploadUnit, 
                            uploadCount,
                            uploadFolderPath,
                            out lstDelUpldDtk,
                            out lstMoveFile);
                        // Only sources that were really packed are queued for deletion. Files past
                        // the batch limit stay in place for a later run.
                        lstDeleteFile.AddRange(lstDelUpldDtk);
                    }
                    #endregion

                    #region -URLログ関連処理-
                    // Initialised empty for the same reason as the binary list: the success log
                    // reads its count.
                    List<string> lstDelUpldUrl = new List<string>();
                    if (lstUplUrl.Count > 0)
                    {
                        // Text logs produce no move list; every source that existed and was read
                        // is queued for deletion.
                        urlUploadFilePathList = CreateUploadDtkTextLog(lstUplUrl,
                            uploadWebAppUnit,
                            uploadWebAppCount,
                            uploadFolderPath,
                            out lstDelUpldUrl);
                        lstDeleteFile.AddRange(lstDelUpldUrl);
                    }
                    #endregion

                    // Both builders produced nothing, for example because all files were missing
                    // or invalid. null is returned and no request is made, so callers must accept
                    // a null response.
                    if (dtkUploadFilePathList.Count == 0 && urlUploadFilePathList.Count == 0)
                    {
                        NcLogger.Information(mb, "アップロードファイルなしのため、処理を終了する。");
                        return null;
                    }

                    List<string> uploadFileList = new List<string>();
                    if (uploadCompressFlg == 1)
                    {   //圧縮送信

                        // Single archive name for this run; millisecond precision keeps it apart
                        // from batch files made moments earlier.
                        string fileList7Z = FileUtil.JoinPathName(uploadFolderPath, TMP_7Z_PREFIX + DateTime.Now.ToString("yyyyMMddHHmmssfff") + TMP_7Z_EXT);

                        //圧縮ファイルへのパッキングをするかしないかの判定
                        bool isCompress = false;
                        // Running total of batch file sizes, binary first, then text. The loop
                        // stops at the first file that pushes it past the threshold. Example:
                        // threshold 2048000 with binary batches of 1500000 and 700000 bytes gives
                        // 2200000 after the second, so compression is chosen without looking at
                        // the text batches.
                        long compressedFileSize = 0;
                        //操作ログの
                        foreach (string dtklogFileFullpath in dtkUploadFilePathList)
                        {
                            compressedFileSize += FileUtil.GetFileSize(dtklogFileFullpath);
                            if (compressedFileSize > uploadCompressSize)
                            {
                                //閾値を超えているので転送圧縮
                                isCompress = true;
                                break;
                            }
                        }
                        // Text batches are only added to the total when the binary ones alone
                        // stayed under the threshold.
                        if (!isCompress)
                        {
                            foreach (string urllogFileFullpath in urlUploadFilePathList)
                            {
                                compressedFileSize += FileUtil.GetFileSize(urllogFileFullpath);
                                if (compressedFileSize > uploadCompressSize)
                                {
                                    //閾値を超えているので転送圧縮
                                    isCompress = true;
                                    break;
                                }
                            }
                        }
                        NcLogger.Trace(mb, "転送圧縮送信フラグ：[{0}]", isCompress);

                        // Every batch file is passed to Compress7Zip with the same archive path.
                        // The request then carries only the archive.
                        if (isCompress)
                        {
                            foreach (string dtklogFileFullpath in dtkUploadFilePathList)
                            {
                                //圧縮
                                if (!CompressUtil.Compress7Zip(dtklogFileFullpath, fileList7Z))
                                {
                                    // A failed compression abandons the run with null. No sources
                                    // are deleted, so they are picked up again next time.
                                    NcLogger.Error(mb, "圧縮処理に失敗。uploadFolderPath:{0} outputTmpPath:{1}", dtklogFileFullpath, fileList7Z);
                                    return null;
                                }
                            }
                            foreach (string urllogFileFullpath in urlUploadFilePathList)
                            {
                                //圧縮
                                if (!CompressUtil.Compress7Zip(urllogFileFullpath, fileList7Z))
                                {
                                    NcLogger.Error(mb, "圧縮処理に失敗。uploadFolderPath:{0} outputTmpPath:{1}", urllogFileFullpath, fileList7Z);
                                    return null;
                                }
                            }
                            // The archive stands in for all the batch files; the batch files
                            // themselves are not sent.
                            uploadFileList.Add(fileList7Z);
                        }
                        else
                        {
                            // The flag is lowered to 0 so the "compression" value in the request
                            // matches the plain batch files actually sent.
                            uploadCompressFlg = 0;
                            uploadFileList.AddRange(dtkUploadFilePathList);
                            uploadFileList.AddRange(urlUploadFilePathList);
                            NcLogger.Trace(mb, "圧縮送信フラグを非圧縮に変更：[{0}]", uploadCompressFlg);
                        }
                    }
                    else
                    {
                        //非圧縮
                        uploadFileList.AddRange(dtkUploadFilePathList);
                        // With compression switched off by policy, all batch files go as they are
                        // and the flag stays 0.
                        uploadFileList.AddRange(urlUploadFilePathList);
                    }

                    //ファイルのアップロード
                    try
                    {
                        NcLogger.Trace(mb, "送信前の圧縮送信フラグ：[{0}]", uploadCompressFlg);
                        // The server is told through "compression" whether the payload is the 7z
                        // archive (1) or plain batch files (0).
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("compression", uploadCompressFlg);
                        requestArgument.RequestDic = dic;

                        // A non-empty operation-log URL redirects this one request to that server.
                        // ResetServerInfo in the finally block below undoes it, so later requests
                        // on this instance use the normal target again.
                        string downloadUrl = BzEnvironment.GetDtklogUploadUrl();
                        if (downloadUrl != string.Empty) base.SetServerInfo(downloadUrl, 0);
                        // If this throws, response stays null and the catch below only logs. A
                        // null response can therefore mean an exception as well as "nothing to
                        // send".
                        response = HttpUpload(requestArgument, uploadFileList);
                        if (response.IsSuccess())
                        {
                            // Counts are "packed / found" for each group. Example: 3/5 means two
                            // binary files were missing, invalid, or left over by the batch limit.
                            NcLogger.Information(mb, "操作ログファイル登録 DTKログ:{0}/{1} URL履歴:{2}/{3}", lstDelUpldDtk.Count, lstUplDtk.Count, lstDelUpldUrl.Count, lstUplUrl.Count);
                            //成功時、送信したキャッシュファイルを削除
                            if (isDeleteFile)
                            {
                                foreach (string file in lstDeleteFile)
                                {
                                    try
                                    {
                                        // A file may already be gone. Each deletion is guarded on
                                        // its own, so one failure does not stop the rest.
                                        if (FileUtil.ExistFile(file))
                                        {
                                            FileInfo fileInfo = new FileInfo(file);
                                            NcLogger.Information(mb, "操作ログの登録に成功したファイルを削除。ファイルパス：{0}, 更新日時：{1}, ファイルサイズ：{2} byte", file, fileInfo.LastWriteTime.ToString("yyyy/MM/dd hh:mm:ss.fff"), fileInfo.Length);
                                            FileUtil.DeleteFile(file);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        NcLogger.Error(mb, "登録に成功した操作ログの削除中に例外が発生。{0}", ex.Message);
                                    }
                                }
                            }
                            //送信できないファイルを移動
                            foreach (string file in lstMoveFile)
                            {
                                try
                                {
                                    if (FileUtil.ExistFile(file))
                                    {
                                        NcLogger.Information(mb, "不正な操作ログを移動。ファイルパス：{0}⇒{1}", file
                                            , FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName
                                            , FileUtil.GetFileNameWithoutExtension(file)
                                            + FileUtil.GetExtension(file)));
                                        FileUtil.MoveFile(file, FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName
                                            , FileUtil.GetFileNameWithoutExtension(file)
                                            + FileUtil.GetExtension(file)));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    NcLogger.Error(mb, "不正な操作ログの移動中に例外が発生。{0}", ex.Message);
                                }
                            }
                        }
                        else
                        {
                            NcLogger.Error(mb, "操作ログファイル転送失敗");
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Error(mb, "操作ログのアップロードで例外発生。{0}", ex.ToString());
                    }
                    finally
                    {
                        // Runs whether the upload succeeded, failed or threw, so a redirected
                        // server address never outlives this call.
                        base.ResetServerInfo();
                    }
                }
            }
            finally
            {
                //作業フォルダの初期化
                lock (lockUploadOperation)
                try
                {
                    // Runs on every exit from the outer try. The lock is taken again because the
                    // first one was released when its block ended. Removes this run's batch files
                    // and archive so they cannot be mixed into the next run.
                    var workDir = Directory.GetFiles(uploadFolderPath);
                    foreach (var file in workDir)
                    {
                        FileUtil.DeleteFile(file);
                        NcLogger.Information(mb, "操作ログ登録の一時ファイルを削除。ファイルパス：{0}", file);
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Error(mb, "操作ログ登録の一時ファイルの削除中に例外が発生。{0}", ex.Message);
                }
                NcLogger.Trace(mb, "UploadDtktLog end");
            }
            // Null after an early exit or an upload exception; otherwise the HttpUpload result,
            // whether success or failure.
            return response;
        }

        /// <summary>
        /// DTKログファイル作成
        /// </summary>
        /// <param name="binayFileList"></param>
        /// <param name="uploadUnit"></param>
        /// <param name="uploadCount"></param>
        /// <param name="uploadFolderPath"></param>
        /// <returns></returns>
        private List<string> CreateUploadDtktLog(
            List<string> binayFileList,
            int uploadUnit,
            int uploadCount,
            string uploadFolderPath,
            out List<string> lstDelUpldDtk,
            out List<string> lstMoveFile)
        {
            // Concatenates valid binary logs into batch files of at least uploadUnit bytes, except
            // the last one, and stops once uploadCount batches exist. Example with uploadUnit 1000
            // and files of 600, 500 and 300 bytes: after the second file the buffer holds 1100
            // bytes and is written as batch one, then the last file is written alone as batch two
            // of 300 bytes.
            MethodBase mb = MethodBase.GetCurrentMethod();
            // バッファサイズつもり
            int partPosition = 0;
            // 送信する操作ログファイルのサイズつもり
            byte[] arrayReadBuffer = null;
            // 送信した操作ログファイルのサイズつもり
            byte[] arrayOutBuffer = new byte[0];
            // 送信したファイルのパス
            List<string> lstLocalTmpPath = new List<string>();
            // 操作ログファイル
            // 送信した操作ログファイルのパス
            lstDelUpldDtk = new List<string>();
            // Both out lists are assigned before the loop, so the caller gets empty lists even
            // when the input is empty or uploadCount is 0.
            lstMoveFile = new List<string>();

            // partPosition equals arrayOutBuffer.Length throughout, because the buffer is resized
            // by exactly each file's length and both are reset together after a flush.
            for (int i = 0; i < binayFileList.Count; i++)
            {
                //アップロードファイル作成数が上限でストップ
                if (lstLocalTmpPath.Count >= uploadCount)
                {
                    // This check runs only at the top of an iteration, just after a flush has
                    // emptied the buffer, so no buffered bytes are dropped. The remaining files
                    // are not listed for deletion and stay for a later run.
                    NcLogger.Information(mb, "操作ログファイルのアップロードファイル数が上限({0})に達したため、アップロードファイル作成処理を中断。", lstLocalTmpPath.Count);
                    break;
                }

                //ファイル結合開始
                NcLogger.Trace(mb, "禁止ログ/操作ログの処理開始:{0}", binayFileList[i]);
                //送信対象操作ログファイルが存在しない場合
                if (!FileUtil.ExistFile(binayFileList[i]))
                {
                    NcLogger.Information(mb, "アップロード対象リストのファイルが存在しません。ファイル名：{0}", binayFileList[i]);
                    // When the last listed file is missing but earlier files are still buffered,
                    // the jump writes them out. Otherwise they would be lost when the loop ends.
                    if (i == binayFileList.Count - 1 && partPosition > 0) goto flushBatch;
                    continue;
                }

                using (FileStream fs = new FileStream(binayFileList[i], FileMode.Open, FileAccess.Read))
                {
                    // The whole file is loaded so it can be checked as a sequence of header and
                    // body records before being added to the batch.
                    arrayReadBuffer = new byte[fs.Length];
                    fs.Read(arrayReadBuffer, 0, arrayReadBuffer.Length);
                }

                // Files that fail the record check are kept out of the batch and handed back for
                // moving.
                if (!CheckDTKLogFormat(arrayReadBuffer))
                {
                    //不正ファイル
                    lstMoveFile.Add(binayFileList[i]);
                    NcLogger.Information(mb, "不正ファイルのため除外：[{0}]byte、ファイル名：[{1}]", arrayReadBuffer.Length, binayFileList[i]);
                    // Same last-file flush as above, for a last file that is invalid.
                    if (i == binayFileList.Count - 1 && partPosition > 0) goto flushBatch;
                    continue;
                }

                //削除リストへ
                lstDelUpldDtk.Add(binayFileList[i]);

                // Grows the buffer by this file's length, then copies the file at the old end
                // (partPosition). Files keep their input order inside a batch.
                Array.Resize(ref arrayOutBuffer, arrayOutBuffer.Length + arrayReadBuffer.Length);
                arrayReadBuffer.CopyTo(arrayOutBuffer, partPosition);
                partPosition += arrayReadBuffer.Length;

                NcLogger.Information(mb, "転送バッファに追加：[{0}]byte、ファイル名：[{1}]", arrayReadBuffer.Length, binayFileList[i]);
                NcLogger.Trace(mb, "★uploadList.count:[{0}]、localPath:[{1}]、arrayReadBuffer.Length:[{2}]、arrayOutBuffer.Length:[{3}]、partPosition:[{4}]、limitFileSize:[{5}]、i:[{6}]、filePath.Count:[{7}]"
                    , lstLocalTmpPath.Count, binayFileList[i], arrayReadBuffer.Length, arrayOutBuffer.Length, partPosition, uploadUnit, i, binayFileList.Count);

                //バッファが分割上限を超えた場合（最終ファイルの場合も）は、送信ファイルを作成する
                flushBatch:
                if (partPosition >= uploadUnit || i == binayFileList.Count - 1)
                {
                    //送信ファイルを作成
                    string localTmpPath = FileUtil.JoinPathName(uploadFolderPath, TMP_7Z_PREFIX + DateTime.Now.ToString("yyyyMMddHHmmssfff") + TMP_DAT_EXT);
                    // Names carry only millisecond precision, so two flushes within one
                    // millisecond would collide. Sleeping 1 ms and rebuilding the name repeats
                    // until the name is unused.
                    while (FileUtil.ExistFile(localTmpPath))
                    {
                        //重複していた場合は、ファイル名を変えて、処理を継続するため、改めて、ローカルファイルのパスを作り変え。
                        NcLogger.Trace(mb, "既にファイルが存在するため、別名保存します。localTmpPath:[{0}]", localTmpPath);
                        ThreadUtil.Sleep(1);
                        localTmpPath = FileUtil.JoinPathName(uploadFolderPath, TMP_7Z_PREFIX + DateTime.Now.ToString("yyyyMMddHHmmssfff") + TMP_DAT_EXT);
                    }
                    NcLogger.Information(mb, "転送バッファ計：[{0}]byte", partPosition);
                    NcLogger.Trace(mb, "★localTmpPath = {0}", localTmpPath);
                    // The path was just checked to be unused, so Append creates a new file holding
                    // exactly this batch.
                    using (FileStream fsWrite = new FileStream(localTmpPath, FileMode.Append, FileAccess.Write))
                    {
                        using (BinaryWriter bnyWrite = new BinaryWriter(fsWrite))
                        {
                            bnyWrite.Write(arrayOutBuffer);
                        }
                    }

                    lstLocalTmpPath.Add(localTmpPath);

                    // Resetting both values starts the next batch empty and keeps partPosition
                    // equal to the buffer length.
                    partPosition = 0;
                    arrayOutBuffer = new byte[0];
                }
            }
            return lstLocalTmpPath;

        }

        /// <summary>
        /// DTKログファイル作成
        /// </summary>
        /// <param name="fileList"></param>
        /// <param name="uploadWebAppUnit"></param>
        /// <param name="uploadWebAppCount"></param>
        /// <param name="uploadFolderPath"></param>
        /// <returns></returns>
        private List<string> CreateUploadDtkTextLog(
            List<string> fileList, 
            int uploadWebAppUnit, 
            int uploadWebAppCount, 
            string uploadFolderPath,
            out List<string> lstDelUpldUrl)
        {
            // Text counterpart of CreateUploadDtktLog. Each source is read as CSV and its records
            // are re-emitted one per line, with fields joined by commas, into batches flushed at
            // uploadWebAppUnit characters or at the last file. Example with a unit of 100: files
            // giving 60 and 50 characters make one 110-character batch.
            MethodBase mb = MethodBase.GetCurrentMethod();
            // バッファサイズつもり
            StringBuilder _sbLog = new StringBuilder();
            // 送信した操作ログファイルのパス
            List<string> lstLocalTmpPath = new List<string>();
            // 操作ログファイル
            // 送信した操作ログファイルのパス
            lstDelUpldUrl = new List<string>();

            // No format check applies here. Every existing file is read and queued for deletion.
            for (int i = 0; i < fileList.Count; i++)
            {
                //アップロードファイル作成数が上限でストップ
                if (lstLocalTmpPath.Count >= uploadWebAppCount)
                {
                    // As in the binary builder, the limit is tested only right after a flush, so
                    // buffered text is never dropped.
                    NcLogger.Information(mb, "WEBアプリケーション起動ログファイルのアップロードファイル数が上限({0})に達したため、アップロードファイル作成処理を中断。", lstLocalTmpPath.Count);
                    break;
                }

                //ファイル結合開始
                NcLogger.Trace(mb, "WEBアプリケーション起動ログの処理開始:{0}", fileList[i]);
                //送信対象操作ログファイルが存在しない場合
                if (!FileUtil.ExistFile(fileList[i]))
                {
                    NcLogger.Information(mb, "アップロード対象リストのファイルが存在しません。ファイル名：{0}", fileList[i]);
                    // Flushes text still buffered from earlier files when the last listed file is
                    // missing.
                    if (i == fileList.Count - 1 && _sbLog.Length > 0) goto flushTextBatch;
                    continue;
                }

                // 結合ファイルに書き込み
                using (CsvFileReader reader = new CsvFileReader(new StreamReader(fileList[i])))
                {
                    //読み込み試行行数　CSVの行数と同じにする
                    for (int j = 0; j < reader.NumberOfLines; j++)
                    {
                        // A null record is skipped, which keeps the loop bounded by NumberOfLines.
                        List<string> lst = reader.ReadCsvLine();
                        if (lst == null) continue;

                        foreach (string str in lst)
                        {
                            _sbLog.Append(str);
                            _sbLog.Append(",");
                        }
                        // Drops the comma appended after the last field, so a record such as a,b,c
                        // comes out as "a,b,c".
                        _sbLog.Remove(_sbLog.Length - 1, 1);
                        _sbLog.AppendLine("");
                    }
                }

                //削除リストへ
                lstDelUpldUrl.Add(fileList[i]);

                //バッファが分割上限を超えた場合（最終ファイルの場合も）は、送信ファイルを作成する
                flushTextBatch:
                if (_sbLog.Length >= uploadWebAppUnit || i == fileList.Count - 1)
                {
                    //送信ファイルを作成
                    string localTmpPath = FileUtil.JoinPathName(uploadFolderPath, TMP_BZAG_OPEL_PREFIX + DateTime.Now.ToString("yyyyMMddHHmmssfff") + TMP_DAT_EXT);
                    // Same 1 ms retry as the binary builder, with this builder's own prefix.
                    while (FileUtil.ExistFile(localTmpPath))
                    {
                        //重複していた場合は、ファイル名を変えて、処理を継続するため、改めて、ローカルファイルのパスを作り変え。
                        NcLogger.Trace(mb, "既にファイルが存在するため、別名保存します。localTmpPath:[{0}]", localTmpPath);
                        ThreadUtil.Sleep(1);
                        localTmpPath = FileUtil.JoinPathName(uploadFolderPath, TMP_BZAG_OPEL_PREFIX + DateTime.Now.ToString("yyyyMMddHHmmssfff") + TMP_DAT_EXT);
                    }
                    NcLogger.Information(mb, "転送バッファ計：[{0}]byte", _sbLog.Length);
                    NcLogger.Trace(mb, "★localTmpPath = {0}", localTmpPath);
                    // Appends to the freshly chosen, unused path, so the file holds only this
                    // batch.
                    using (StreamWriter fsWrite = new StreamWriter(localTmpPath, true))
                    {
                        fsWrite.Write(_sbLog.ToString());
                    }

                    lstLocalTmpPath.Add(localTmpPath);

                    // Clears the builder for the next batch; this also resets the size compared
                    // with the unit.
                    _sbLog.Length = 0;
                }
            }
            return lstLocalTmpPath;
        }

        /// <summary>
        /// 処理対象のDTKログのチェック
        /// </summary>
        /// <param name="arrayReadBuffer"></param>
        /// <returns></returns>
        private bool CheckDTKLogFormat(byte[] arrayReadBuffer)
        {
            // Walks the buffer as records, each a 163-byte header whose last 4 bytes give the body
            // length, read by BitConverter in the machine's byte order. The buffer is valid only
            // when the records end exactly at its end. Example: a 200-byte buffer whose header
            // ends with 37 is valid, because 163 + 37 = 200.
            int length = arrayReadBuffer.Length;
            int pos = 0;
            int headerSize = 163;
            // Buffers of 163 bytes or less never enter the loop and are rejected, so a header with
            // no body is never valid.
            while (pos + headerSize < length)
            {
                // ポジションずらし
                pos += headerSize;
                // ボディサイズ取得
                int bodySize = BitConverter.ToInt32(arrayReadBuffer, pos - 4);
                //ボディ分ずらす
                pos += bodySize;
                // ヘッダ+ボディが一致したら
                if (pos == length)
                {
                    return true;
                }
                // A non-positive size or a body running past the end rejects the whole file.
                if (bodySize <= 0 || pos > length)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "DTKログボディサイズ：{0}", bodySize);
                    return false;
                    // ボディサイズが0なら不正なのでfalse
                    // ポジションが長さ超えることはないので一応
                }
            }
            //　不正で抜けてきたらfalse
            return false;
        }  // メソッドの終了
        
        /// <summary>
        /// セキュリティ対策結果ファイルを、サーバーへ送信します。
        /// </summary>
        /// <param name="filePathList">セキュリティ対策結果ファイルパス</param>
        /// <param name="decrypt">暗号化されたファイルを復元するか</param>
        /// <param name="isDeleteFile">送信が成功したファイルを削除するか</param>
        /// <param name="deviceId">デバイスID。他の情報から取得できない場合のみ指定する。</param>
        /// <returns>BZResponse</returns>
        private BzResponse UploadSecurityResult(List<string> filePathList, bool decrypt, bool isDeleteFile, string deviceId)
        {
            // Each entry in filePathList is treated as a directory and all of its files are sent.
            // With decrypt set, the decrypted copies (same base name, .xml extension, same
            // directory) are sent instead of the originals. The list that collects them is the
            // upload list, and with decrypt set it also lists the copies to remove.
            List<string> deleteFileList = new List<string>();
            foreach (var logFilePath in filePathList)
            {
                // GetFiles returns an array taken before the loop, so decrypted copies written
                // into the same directory are not visited again.
                foreach (var logFile in Directory.GetFiles(logFilePath))
                {
                    if (decrypt)
                    {
                        var encryptLogfileName = FileUtil.GetFileNameWithoutExtension(logFile) + ".xml";
                        var encryptLogfile = FileUtil.JoinPathName(logFilePath, encryptLogfileName);
                        NcCoding.DecryptOfFile(logFile, encryptLogfile);
                        deleteFileList.Add(encryptLogfile);
                    }
                    else
                    {
                        deleteFileList.Add(logFile);
                    }
                }
            }


            Dictionary<string, object> dic = new Dictionary<string, object>();
            // device_id is sent only when given; otherwise the request dictionary stays empty.
            if (!string.IsNullOrEmpty(deviceId))
            {
                dic.Add("device_id", deviceId);
            }

            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_SECURITY_RESULT";
            requestArgument.RequestDic = dic;
            try
            {
                var ret = HttpUpload(requestArgument, deleteFileList);
                // The directories themselves, with their original files, are removed only when the
                // upload succeeded and isDeleteFile is set.
                if (ret.IsSuccess() & isDeleteFile)
                {
                    foreach (var file in filePathList)
                    {
                        FileUtil.DeleteDirectory(file);
                    }
                }
                return ret;
            }
            finally
            {
                // Decrypted copies are removed on every exit, including a failed or throwing
                // upload. Without decrypt, the list holds the originals and nothing is deleted
                // here.
                if (decrypt)
                {
                    foreach (var delFile in deleteFileList)
                    {
                        FileUtil.DeleteFile(delFile);
                    }
                }
            }
        }

        /// <summary>
        /// セキュリティ対策結果ファイルを、サーバーへ送信します。
        /// </summary>
        /// <param name="filePathList">セキュリティ対策結果ファイルパス</param>
        /// <param name="decrypt">暗号化されたファイルを復元するか</param>
        /// <param name="isDeleteFile">送信が成功したファイルを削除するか</param>
        /// <returns>BZResponse</returns>
        public BzResponse UploadSecurityResult(List<string> filePathList, bool decrypt, bool isDeleteFile)
        {
            // Convenience overload without a device ID.
            return UploadSecurityResult(filePathList, decrypt, isDeleteFile, null);
        }

        /// <summary>
        /// セキュリティ対策結果ファイルを、サーバーへ送信します。
        /// </summary>
        /// <param name="filePath">セキュリティ対策結果ファイルパス</param>
        /// <param name="decrypt">暗号化されたファイルを復元するか</param>
        /// <param name="isDeleteFile">送信が成功したファイルを削除するか</param>
        /// <param name="deviceId">デバイスID。他の情報から取得できない場合のみ指定する。</param>
        /// <returns>BZResponse</returns>
        public BzResponse UploadSecurityResult(string filePath, bool decrypt, bool isDeleteFile, string deviceId)
        {
            // Wraps a single directory in a list for the main overload.
            List<string> filePathList = new List<string>();
            filePathList.Add(filePath);
            return UploadSecurityResult(filePathList, decrypt, isDeleteFile, deviceId);
        }

        /// <summary>
        /// セキュリティ対策結果ファイルを、サーバーへ送信します。
        /// </summary>
        /// <param name="filePath">セキュリティ対策結果ファイルパス</param>
        /// <param name="decrypt">暗号化されたファイルを復元するか</param>
        /// <param name="isDeleteFile">送信が成功したファイルを削除するか</param>
        /// <returns>BZResponse</returns>
        public BzResponse UploadSecurityResult(string filePath, bool decrypt, bool isDeleteFile)
        {
            // Single directory, no device ID.
            List<string> filePathList = new List<string>();
            filePathList.Add(filePath);
            return UploadSecurityResult(filePathList, decrypt, isDeleteFile, null);
        }

        /// <summary>
        /// アラートの送信
        /// </summary>
        /// <param name="file">送信ファイル</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadAlert(string file)
        {
            // Wraps one alert file so it goes through the same concatenation path as a list.
            List<string> fileList = new List<string>();
            fileList.Add(file);
            return UploadAlert(fileList);
        }
        
        /// <summary>
        /// アラートの送信
        /// </summary>
        /// <param name="fileList">送信ファイル一覧</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadAlert(List<string> fileList)
        {
            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_ALERT";
            // Seven fractional digits make name collisions unlikely. CreateAlertFile opens it with
            // CreateNew, which throws if the file already exists.
            string AlertFile = NcEnvironment.MakeTempFilePath(string.Format("AlertList_{0}.csv", DateTime.Now.ToString("yyyyMMddHHmmssfffffff")));
            try
            {
                // List.Sort sorts the caller's list in place. Alert file names carry a sortable
                // timestamp, so the combined file comes out in time order for names made by
                // CreateAlertCsv.
                fileList.Sort();
                CreateAlertFile(fileList, AlertFile);
                List<string> uploadFiles = new List<string>();
                uploadFiles.Add(AlertFile);

                // Only the combined file is sent; the individual alert files are left untouched
                // here.
                return HttpUpload(requestArgument, uploadFiles);
            }
            finally
            {
                //テンポラリファイルの削除
                if (FileUtil.ExistFile(AlertFile))
                {
                    // Removed whether the upload succeeded, failed or threw.
                    FileUtil.DeleteFile(AlertFile);
                }
            }
		}

        /// <summary>
        /// アラート送信時にテンポラリファイルを作成
        /// </summary>
        /// <param name="fileList">アラートファイル一覧</param>
        /// <param name="alertFile">作成するテンポラリファイル</param>
        private void CreateAlertFile(List<string> fileList, string alertFile)
        {
            //ファイルを重ねるだけ
            using (FileStream fs = new FileStream(alertFile, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                // Contents are copied verbatim with no separator inserted, so records stay apart
                // only through each file's own trailing line break. Encoding.UTF8 makes the writer
                // emit a byte-order mark at the start of the combined file.
                foreach (string file in fileList)
                {
                    using (StreamReader sr = new StreamReader(file, Encoding.UTF8))
                    {
                        // StreamReader drops any byte-order mark of an input file, so marks do not
                        // pile up inside the combined file.
                        string txt = sr.ReadToEnd();
                        sw.Write(txt);
                    }
                }
            }
        }

        /// <summary>
        /// nullのバイトか判定
        /// </summary>
        /// <param name="b">byte</param>
        /// <returns>bool</returns>
        private static bool IsNullByte(byte b)
        {
            // True only for the zero byte.
            if (b == (byte)0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// アラートCSV文字列の作成
        /// </summary>
        /// <param name="alert">アラートデータ</param>
        /// <returns>string</returns>
        public string CreateAlertCsv(AlertData alert)
        {
            // Writes one alert as a single-record CSV under ProgramData and returns its path. It
            // returns an empty string when the policy suppresses the alert, so callers must treat
            // an empty string as "no file".
            MethodBase method = MethodBase.GetCurrentMethod();

            //制限無しフラグでなければ、
            if (alert.AlreadyCheckPolycyFlag == false
                && ConfirmRegistAlertAndChangeAlertKind(alert)!=true)
            {
                NcLogger.Information(method, "アラート発行が運用ポリシーで抑止されているため発行しませんでした。");
                return string.Empty;
            }

            // Same folder for every alert. The directory is created on first use.
            string PrefFolderPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, @"Pref\Alert\Upload");

            if (!FileUtil.ExistDirectory(PrefFolderPath))
            {
                FileUtil.CreateDirectory(PrefFolderPath);
            }


            //アラートファイル名を作成
            string Alertcsvfile = string.Format("Alert_{0}.{1}", DateTime.Now.ToString("yyyyMMddHHmmssfffffff"), "csv");

            string itemPath = FileUtil.JoinPathName(PrefFolderPath, Alertcsvfile);
            //アラートファイルを作成
            using (CsvFileWriter csv = new CsvFileWriter(itemPath, Encoding.UTF8))
            {

                #region csv出力

                List<string> lines = new List<string>();

                // The device ID must stay the first column: FillDeviceIdToAlertCsv fills the value
                // at index 0 when it is empty.
                lines.Add(alert.DeviceId);
                lines.Add(string.Empty); //GroupId
                lines.Add(string.Empty); //MyNcId
                lines.Add(alert.PcName); //DeviceName
                // Enums are written as their integer values.
                lines.Add(((int)alert.OccurrenceType).ToString()); //発生機能
                lines.Add(((int)alert.SendMeansFlag).ToString());
                lines.Add(string.Empty);
                lines.Add(string.Empty);
                lines.Add(((int)alert.KindCode).ToString()); //アラート種別　レベル
                lines.Add(ServerIFUtil.ConvertDateTimeToString(alert.AlertDate)); //AgDBDateTime
                lines.Add(alert.AbstractMsgCode);
                lines.Add(alert.AbstractMsgDetailCode);
                // Line breaks are removed from the message so the record stays on one CSV line.
                lines.Add(Regex.Replace(alert.AbstractMsg, @"[\r\n]", ""));
                lines.Add(alert.AttachmentFile);
                // 16 columns in all, written as one record.
                lines.Add((alert.IsLatest)?"1":"0"); // IsLatest
                string USERID = OsInformation.GetActiveUserName();
                lines.Add(USERID);  // 操作者

                csv.WriteCsvLine(lines);
                #endregion

            }
            NcLogger.Trace(method, "アラートCSV作成：{0}", itemPath);

            return itemPath;
        }

        /// <summary>
        /// アラートCSVにDeviceIdを埋め込み
        /// </summary>
        /// <remarks>
        /// 登録管理の設定取り込み処理中に発生したアラートは
        /// DeviceIDが空にセットされています。
        /// Upload時にアラートCSVを再編集し、DeviceIDを埋め込みます。
        /// </remarks>
        /// <param name="csvFileList">アラートCSVの一覧</param>
        public void FillDeviceIdToAlertCsv(List<string> csvFileList)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Without a device ID of its own, nothing can be filled in, so every file is left
            // unchanged.
            var myDeviceId = BzEnvironment.GetMyDeviceID();
            if (string.IsNullOrEmpty(myDeviceId))
            {
                return;
            }
            foreach (string path in csvFileList)
            {
                bool isModified = false;
                List<List<string>> lstCsvFilePart = new List<List<string>>();
                // Only the first record is read, matching the one-record files CreateAlertCsv
                // writes. When it is rewritten, the file holds just that record.
                using (CsvFileReader csvReader = new CsvFileReader(path, Encoding.UTF8))
                {
                    var lst = csvReader.ReadCsvLine();
                    // Only an empty first column is replaced; files that already carry a device ID
                    // are never rewritten.
                    if(lst.Count>0 && string.IsNullOrEmpty(lst[0]))
                    {
                        lst[0] = myDeviceId;
                        isModified = true;
                    }
                    lstCsvFilePart.Add(lst);
                }
                if (isModified)
                {
                    using (CsvFileWriter csvWriter = new CsvFileWriter(path, Encoding.UTF8))
                    {
                        foreach (var item in lstCsvFilePart)
                        {
                            csvWriter.WriteCsvLine(item);
                        }
                    }
                    NcLogger.Information(method, "アラートCSVへのデバイスID埋め込みを実施:{0}", path);
                }
            }
        }

        /// <summary>
        /// アラートのKindとアラート発行しないかを確認し、場合により変更
        /// </summary>
        /// <param name="ardt">アラートデータ</param>
        /// <returns>アラートに発行するかどうか</returns>
        private bool ConfirmRegistAlertAndChangeAlertKind(AlertData ardt)
        {
            // Decides whether an alert is issued and through which means. It sets SendMeansFlag on
            // the alert and returns false only when neither alert nor mail is chosen.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "ConfirmRegistAlertAndChangeAlertKind start");

            bool registAlert = false;  //アラート発行するかどうか
            bool sendMail = false;   //アラート発行時にメール送信するかどうか

            try
            {
                if (!string.IsNullOrEmpty(ardt.AbstractMsgCode))
                {
                    //サーバー用では登録情報が存在しないので登録する。
                    BzManagePolicyDic.Initialize(NcEnvironment.MyNcComponent, true);

                    BzMPDicAlertlInfo alertInfo = BzManagePolicyDic.GetAlertInfo(ardt.AbstractMsgCode);
                    if (alertInfo == null)
                    {   // ポリシーが読めないときと存在しないときはアラート発行する。
                        NcLogger.Trace(method, "運用ポリシー(辞書)にアラート発行設定が存在しないのでアラートは発行します。MessageId={0}", ardt.AbstractMsgCode);
                        // A missing dictionary entry means the alert is issued.
                        // GetRegistAlertValueAndChangeAlertKind then skips the policy lookup,
                        // because it only runs that lookup when the flag is still false.
                        registAlert = true;
                    }

                    if (!BzManagePolicy.IsInitialized)
                    {
                        NcLogger.Warning(method,
                            "運用ポリシーが初期化されていない状態でアラート登録情報にポリシーIDとポリシーバージョンが指定されていないので、" +
                            "判断不能なためアラートを発行しました。");
                        // Returns before the mapping below, so SendMeansFlag keeps the value the
                        // alert already had.
                        return true;
                    }

                    // 運用ポリシーを読んで値取得。
                    GetRegistAlertValueAndChangeAlertKind(ref registAlert, ref sendMail, alertInfo, ardt);
                }
                else
                {
                    NcLogger.Trace(method, "要約メッセージコード(MessageId)が未指定のため無条件にアラートを発行します。");
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Warning(method, "アラートの発行とメール送信判定で例外が発生したのでアラートを無条件に発行します。");

                //例外が発生した場合は無条件にアラートを発行する
                registAlert = true;
            }
            finally
            {
                NcLogger.Trace(method, "ConfirmRegistAlertAndChangeAlertKind end");
            }

            //結果をもとにアラートの送信手段フラグを設定
            if (registAlert && sendMail)
            {
                ardt.SendMeansFlag = SendMeans.Alert | SendMeans.Mail;
            }
            else if (registAlert)
            {
                ardt.SendMeansFlag = SendMeans.Alert;
            }
            else if (sendMail)
            {
                ardt.SendMeansFlag = SendMeans.Mail;
            }
            else
            {
                NcLogger.Trace(method, "ConfirmRegistAlertAndChangeAlertKind return false");
                return false;
            }

            NcLogger.Trace(method, "ConfirmRegistAlertAndChangeAlertKind return true. ardt.SendMeansFlg:{0}", ardt.SendMeansFlag);
            return true;
        }

        /// <summary>
        /// アラート発行可否の値を運用ポリシーから取得する
        /// </summary>
        /// <param name="alertRegistFlag">アラート発行するかどうか</param>
        /// <param name="mailSendFlag">アラートに伴うメールを送信するかどうか</param>
        /// <param name="alertRegistConfigData">アラート登録設定辞書から取得した1つのアラートの登録設定</param>
        /// <param name="ardt">アラート要求</param>
        /// <returns>なし</returns>
        private void GetRegistAlertValueAndChangeAlertKind(
            ref bool alertRegistFlag, ref bool mailSendFlag, BzMPDicAlertlInfo alertRegistConfigData, AlertData ardt)
        {
            // Looked up once so every debug message below is built only when debug logging is on.
            bool isDebug = NcLogger.ValidDebug();
            MethodBase method = MethodBase.GetCurrentMethod();

            // Runs only when the caller found a dictionary entry and left the flag false. A flag
            // that is already true skips both the alert-key read and any change to the alert
            // level.
            if (!alertRegistFlag)
            {
                //アラート発行フラッグがfalseで返ってきている場合のみ、実際にアラートが発行されないかを確認する。
                try
                {
                    if (!string.IsNullOrEmpty(alertRegistConfigData.AlertRegistKey))
                    {
                        // The policy value under the entry's key decides the flag. An empty key
                        // means the alert is always issued.
                        alertRegistFlag = BzManagePolicy.GetPolicyValueAsBool(alertRegistConfigData.AlertRegistKey);
                        if (!alertRegistFlag)
                        {
                            if (isDebug)
                            {
                                NcLogger.Debug(method, "運用ポリシーでアラートを発行しない設定となっているため発行しません。MessageId={0}", ardt.AbstractMsgCode);
                            }
                        }
                    }
                    else
                    {
                        if (isDebug)
                        {
                            NcLogger.Debug(method, "辞書のアラート発行の設定キーが設定なのでアラートを犯行します。MessageId={0}", ardt.AbstractMsgCode);
                        }
                        alertRegistFlag = true; //辞書で指定がされていない場合は必ずアラートを作成する。
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.WriteException(ex);
                    NcLogger.Warning(method, "アラートの発行判定(AlertRegistKey)で例外が発生したのでアラートを無条件に発行します。");

                    //例外が発生した場合は無条件にアラートを発行する
                    alertRegistFlag = true;
                }

                try
                {
                    if (!string.IsNullOrEmpty(alertRegistConfigData.AlertLevelKey))
                    {
                        int alertRegstLevel = BzManagePolicy.GetPolicyValueAsInt(alertRegistConfigData.AlertLevelKey);
                        // Negative levels leave KindCode unchanged. Other values go through
                        // EnumUtil.Parse, falling back to Kind.Info.
                        if (alertRegstLevel >= 0)
                        {
                            ardt.KindCode = EnumUtil.Parse<Kind>(alertRegstLevel, Kind.Info);
                            if (isDebug)
                            {
                                NcLogger.Debug(method, "運用ポリシーでアラート発行レベルが変更(PGでの呼び出しから)されているので変更します。MessageId={0}, alertLevel={1}", ardt.AbstractMsgCode, alertRegstLevel);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    //不正なアラートレベルの場合は変更しない
                }
            }

            try
            {
                // Read whenever a mail key exists, independent of the alert decision above, so
                // mail can be chosen even when the alert itself is suppressed.
                if (!string.IsNullOrEmpty(alertRegistConfigData.MailSendKey))
                {
                    mailSendFlag = BzManagePolicy.GetPolicyValueAsBool(alertRegistConfigData.MailSendKey);
                    if (!mailSendFlag)
                    {
                        NcLogger.Trace(method, "運用ポリシーでメールを送信しない設定となっているため送信しません。 MessageId={0}", ardt.AbstractMsgCode);
                    }
                }

            }
            catch (Exception)
            {
                //メール送信通知設定の場合は特に何もしない
            }

            if (isDebug)
            {
                NcLogger.Debug(method, "GetRegistAlertValueAndChangeAlertKind end MessageId={0}, alertRegistFlag={1}, mailSendFlag={2}", ardt.AbstractMsgCode, alertRegistFlag, mailSendFlag);
            }
        }

        /// <summary>
        /// ローカルのパーセットファイルをアップロードします。
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="agentVersion">エージェントバージョン</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadPerset(string deviceId, string agentVersion)
        {
            // Looks up the local Perset.inf path in the registry under HKEY_LOCAL_MACHINE, value
            // name "infPath". A missing file or an exception yields a failed BzResponse with a
            // message instead of a request. Only an existing file is passed to the list overload.
            List<string> lstPath = new List<string>();
            MethodBase mb = MethodBase.GetCurrentMethod();

            string regSystemPathKey = NcPolicy.GetValue("/Installer/RegistryKey/ITRInstall");
            string infPath = "infPath";

            BzResponse retBzResponse = new BzResponse();

            try
            {
                // The key path comes from NcPolicy; the value read is the file's full path.
                string regInfPath = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, regSystemPathKey, infPath);
                NcLogger.Trace(mb, "ローカルのPerset.inf格納先：{0}", regInfPath);

                if (FileUtil.ExistFile(regInfPath))
                {
                    lstPath.Add(regInfPath);
                }
                else
                {
                    //存在しない場合はエラーメッセージを返却
                    string errMsg = string.Format("ローカルのPerset.infが見つかりません。：{0}", regInfPath);
                    retBzResponse.MessageList.Add(errMsg);
                    retBzResponse.Result = false;
                    // A failed response is returned without contacting the server; the caller
                    // reads the reason from MessageList.
                    return retBzResponse;
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(mb, "Perset.infのアップロード処理で例外発生。");
                NcLogger.Error(ex);

                retBzResponse.Result = false;
                retBzResponse.MessageList.Add("Perset.infのアップロード処理でエラーが発生しました。");
                return retBzResponse;
            }

            // Reached only when the file exists.
            return UploadPerset(deviceId, agentVersion, lstPath);
        }

        /// <summary>
        /// パーセットファイルのアップロード
        /// </summary>
        /// <param name="fileList">アップロード対象のファイルリスト</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadPerset(string deviceId, string agentVersion, List<string> fileList)
        {
            // device_id and agent_version are always added, unlike the security upload, which
            // omits an empty device ID.
            Dictionary<string, object> dicRequest = new Dictionary<string, object>();
            dicRequest.Add("device_id", deviceId);
            dicRequest.Add("agent_version", agentVersion);

            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.RequestDic = dicRequest;
            requestArgument.CommandName = "UPLOAD_PERSET";
            return HttpUpload(requestArgument, fileList);
        }

		/// <summary>
        /// エージェントログファイルを送信します。
        /// </summary>
        /// <param name="fileList">エージェントログファイル一覧</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadAgentLog(List<string> fileList)
        {
            // Command-only request, like the other simple uploads.
            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_AGENT_LOG";
            return HttpUpload(requestArgument, fileList);
		}
		
		/// <summary>
        /// エージェントログファイルを送信します。
        /// （送信するエージェントログファイルが1つの場合に使用）
        /// </summary>
        /// <param name="file">エージェントログファイル</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadAgentLog(string file)
        {
            // Wraps one file for the list overload.
            List<string> fileList = new List<string>();
            fileList.Add(file);
            return UploadAgentLog(fileList);
        }

        /// <summary>
        /// HOPEアラートの送信を行います。
        /// </summary>
        /// <param name="file">送信ファイル</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadHopeAlert(string file)
        {
            //引数で渡されたファイルをリストに格納する
            List<string> fileList = new List<string>();
            // Only the display name below depends on file being usable; the list is built first
            // either way.
            fileList.Add(file);

            //送信結果画面で表示するためにファイル名を渡す
            string sendFile = "";

            if (string.IsNullOrEmpty(file))
            {
                // ファイル未指定の場合、空の文字列を渡す
            }
            else
            {
                //ファイル名を作成する
                try
                {
                    // Only the file name part is sent, for the server's result screen. Any failure
                    // leaves the empty string.
                    sendFile = System.IO.Path.GetFileName(file);
                }
                catch (Exception)
                {
                    //ファイル名の取得に失敗した場合、空の文字列を渡す
                }
            }

            BzResponse response = UploadHopeAlert(fileList, sendFile);
            return response;

        }

        /// <summary>
        /// HOPEアラートの送信を行います。
        /// </summary>
        /// <param name="fileList">送信ファイル</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadHopeAlert(List<string> fileList, string sendFileName)
        {

            ServerRequestArgument requestArgument = new ServerRequestArgument();
            // Unlike every other request here, this uses its own function name instead of
            // FUNCTION_NAME.
            requestArgument.FunctionName = "hope";
            requestArgument.CommandName = "HOPE_ALERTER_UPLOAD_ALERT";

            Dictionary<string, object> requestDic = new Dictionary<string, object>();

            //送信失敗、送信完了の表示用にファイル名を渡す
            if (sendFileName == null)
            {
                // null becomes an empty string, so send_file is always present in the request.
                sendFileName = "";
            }
            requestDic.Add("send_file", sendFileName);
            requestArgument.RequestDic = requestDic;

            return HttpUpload(requestArgument, fileList);
        }

        /// <summary>
        /// ユーザーが管理対象外のファイルの状態を送信します。
        /// </summary>
        /// <param name="fileList">送信ファイル一覧</param>
        /// <returns>BzResponse</returns>
        public BzResponse UploadResearchLog(List<string> fileList)
        {

            // Command-only request with no request dictionary.
            ServerRequestArgument requestArgument = new ServerRequestArgument();
            requestArgument.FunctionName = FUNCTION_NAME;
            requestArgument.CommandName = "UPLOAD_RESEARCH_LOG";

            return HttpUpload(requestArgument, fileList);
        }


        /// <summary>
        /// アップロード用の作業フォルダパスを取得し、無い場合は作成する。
        /// </summary>
        /// <returns>作業フォルダパス</returns>
        private static string createUploadWorkPath()
        {
            // Returns the shared work folder (ProgramData, then Pref, then Upload) and creates it
            // on first use. All UploadDtktLog calls use this same folder, which is why they share
            // a static lock.
            MethodBase mb = MethodBase.GetCurrentMethod();

            string prefPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref");
            string upLoadWorkPath = FileUtil.JoinPathName(prefPath, @"\Upload");

            // Creation happens only when the path is absent; an existing folder is returned as it
            // is, together with any files in it.
            if (!FileUtil.Exists(upLoadWorkPath))
            {
                FileUtil.CreateDirectory(upLoadWorkPath);
                NcLogger.Information(mb, "アップロード作業パスを作成:{0}", upLoadWorkPath);
            }

            return upLoadWorkPath;
        }
    }
}
