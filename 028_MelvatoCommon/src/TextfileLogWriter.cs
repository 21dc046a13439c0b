/*
 * Writes log lines to a UTF-8 text file and shifts it into numbered backups once it grows past a
 * size limit. The constructor reads settings through LogManager keys, picks the first writable
 * folder among the configured, alternative and temp paths, counts existing backups and opens the
 * file for appending; unless installing, it also starts a background thread that prunes excess and
 * aged files after a delay. Write and Flush reopen the stream when needed, and a size check runs
 * after every write when PrecisionSwitch is on, or otherwise only on Flush, and may call
 * ReplaceLogFile to close, shift and reopen. RotateLogFiles runs at most once per instance and
 * shares logOperateLock with ReplaceLogFile.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;
using Melvato.Util;
using Melvato.Util.Filter;
using Melvato.Util.Date;
using Melvato.Util.IO;

namespace Melvato.Common
{
    /// <summary>
    /// テキストファイル形式ログ出力クラス
    /// </summary>
    public class TextfileLogWriter : NcObject, ILogWriter, IDisposable
    {
        #region fields
        /// <summary>
        /// 最大ログファイルバックアップ数
        /// </summary>
        private const int MAXLOGCOUNT = 999;
        /// <summary>
        /// 最大バックアップ数
        /// </summary>
        private int maxBackupCount = 10;
        /// <summary>
        /// 現在の最大バックアップ数
        /// </summary>
        private int currentMaxBackupCount;
        /// <summary>
        /// 現在書き込み中のファイルのパス
        /// </summary>
        private string currentLogFilePath;
        /// <summary>
        /// 現在使用中のファイルストリーム
        /// </summary>
        private StreamWriter currentLogWriter;

        /// <summary>
        /// ストリームのバッファサイズ
        /// </summary>
        private int buffSize = 5120;
        /// <summary>
        /// ストリームの最大ファイルサイズ
        /// </summary>
        private int maxFileSize = 5242880;
        /// <summary>
        /// ログファイル名の最大保存日数
        /// </summary>
        private int maxBackupDay = 365 * 3;
        /// <summary>
        /// ファイルサイズチェックの行数
        /// </summary>
        private int lineCountOfFileSizeCheck = 1;
        /// <summary>
        /// 現在書き込み済みの行数
        /// </summary>
        private volatile int currentWriteLineCount = -1;

        /// <summary>
        /// 書き込む時プロセスIDを指定する。
        /// </summary>
        private bool isWithProcessId;
        /// <summary>
        /// 書き込む時に日時を指定する。
        /// </summary>
        private bool isWithDateTime;
        /// <summary>
        /// 自動フラッシュするかどうかの指定
        /// </summary>
        private bool isStreamAutoFlush;
        /// <summary>
        /// ログのプロパティ名 値としてログファイルのパスを格納している。
        /// </summary>
        private string logPropertyName;
        /// <summary>
        /// サイズチェックが緩慢かどうか
        /// </summary>
        private bool isPrecisionSwitch;

        /// <summary>
        /// 共有書き込みかどうか
        /// </summary>
        private bool isShareWrite;
        /// <summary>
        /// 読み書きロック
        /// </summary>
        ReaderWriterLock rwLock;
        /// <summary>
        /// 書き込みロックの待機時間（ミリ秒）
        /// </summary>
        private int rwLockWait = 2000;

        /// <summary>
        /// Serializes the delete and move work of RotateLogFiles (cleaning thread or Dispose) and
        /// ReplaceLogFile (writer thread), so backup indices are not shifted and deleted at the
        /// same time.
        /// </summary>
        private readonly object logOperateLock = new object();
        /// <summary>
        /// ログローテート済みかどうか
        /// </summary>
        private bool alreadyRotated;
        #endregion

        #region Constructor
        /// <summary>
        /// デフォルトのコンストラクタ
        /// </summary>
        private TextfileLogWriter()
            : base()
        {
        }

        /// <summary>
        /// ファイナライザ
        /// </summary>
        ~TextfileLogWriter()
        {
            // Passes false, so the stream is closed but RotateLogFiles is not run from the
            // finalizer.
            Dispose(false);
        }

        /// <summary>
        /// 外部から利用できるコンストラクタ
        /// </summary>
        /// <param name="name"></param>
        public TextfileLogWriter(string name)
            :this()
        {
            // Must be set before loadProperties, because every property key is built from this
            // name.
            logPropertyName = name;

            // Also decides currentLogFilePath, which FindCurrentMaxLogCount and OpenLogFile below
            // depend on, so this call has to come first.
            loadProperties();

            // Highest existing backup index in the chosen folder, later used by ReplaceLogFile and
            // RotateLogFiles to know how far to shift or delete.
            currentMaxBackupCount = FindCurrentMaxLogCount();

            // Marking the instance as already rotated while installing means RotateLogFiles
            // returns at once for its whole life, so neither the cleaning thread nor Dispose
            // removes files.
            alreadyRotated = NcManager.StartupMode == NcManager.StartupModeType.Installing;

            if (!alreadyRotated)
            {
                // The thread sleeps first, so pruning happens one or two minutes after start-up
                // rather than blocking construction.
                RunCleaningThread();
            }

            // Its result is ignored here; a failed open leaves IsAvailable false, and Write or
            // Flush try again later.
            OpenLogFile();
        }
        #endregion

        /// <summary>
        /// 書き込み可能かどうか
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                // False once Dispose has set the writer to null, which is what makes Write and
                // Flush reopen the file.
                return currentLogWriter != null &&
                    currentLogWriter.BaseStream != null && currentLogWriter.BaseStream.CanWrite;
            }
        }
        
        #region Method
        /// <summary>
        /// 動作に必要なプロパティ値の読み込み
        /// </summary>
        private void loadProperties()
        {
            // Every setting below falls back to the current field value as default when its key is
            // absent.
            var appName = NcEnvironment.AppProgramName;
            // The configured count goes through Range(0, MAXLOGCOUNT).Constraints, keeping it
            // within the three-digit backup suffix that MakeLogFileName produces.
            maxBackupCount
                = new Melvato.Util.Range<int>(0, MAXLOGCOUNT).Constraints(LogManager.GetLogPropertyAsInt(
                propertyKey(logPropertyName, appName, "MaxBackupCount"), maxBackupCount));

            //期間を1日から５年までの期間で指定可能とする
            maxBackupDay
                = new Melvato.Util.Range<int>(1 * 1, 365 * 5).Constraints(LogManager.GetLogPropertyAsInt(
                propertyKey(logPropertyName, appName, "MaxBackupDay"), maxBackupDay));

            // Read as a byte unit; the default 5242880 is 5 × 1024 × 1024 bytes.
            maxFileSize = LogManager.GetLogPropertyAsByteUnit(propertyKey(logPropertyName, appName, "MaxFileSize"), maxFileSize);

            //最小サイズは100KB
            if (maxFileSize < 1024 * 100)
            {
                // Anything below 102400 bytes is raised to it, so a tiny setting cannot force a
                // rotation after almost every line.
                maxFileSize = 1024 * 100;
            }
          
            // How many size-check calls pass between actual file-size checks; see
            // IfReplaceLogIsSizeOver.
            lineCountOfFileSizeCheck
                = new Melvato.Util.Range<int>(1, 1000).Constraints(LogManager.GetLogPropertyAsInt(
                propertyKey(logPropertyName, appName, "LineCountOfSizeCheck"), lineCountOfFileSizeCheck));

            //出力先のバッファサイズ
            buffSize = LogManager.GetLogPropertyAsByteUnit(
                    propertyKey(logPropertyName, appName, "StreamBufferSize"), buffSize);

            //0以下はデフォルトのバッファサイズ
            if (buffSize <= 0)
            {
                // Zero tells OpenLogFile to use the FileStream and StreamWriter constructors
                // without a buffer size.
                buffSize = 0;
            }

            isStreamAutoFlush = LogManager.GetLogPropertyAsBool(
                propertyKey(logPropertyName, appName, "StreamAutoFlush"), isStreamAutoFlush);

            isPrecisionSwitch = LogManager.GetLogPropertyAsBool(
                                propertyKey(logPropertyName, appName, "PrecisionSwitch"), isPrecisionSwitch);

            isWithProcessId = LogManager.GetLogPropertyAsBool(
                propertyKey(logPropertyName, appName, "WithProcessId"), isWithProcessId);
            
            isWithDateTime = LogManager.GetLogPropertyAsBool(
                propertyKey(logPropertyName, appName, "WithDateTime"), isWithDateTime);

            //共有書き込みかどうか
            isShareWrite = LogManager.GetLogPropertyAsBool(
                propertyKey(logPropertyName, appName, "ShareWrite"), isShareWrite);

            //共有書き込み用ロック
            if (isShareWrite)
            {
                // The lock exists only in shared-write mode; Write and Flush treat a null rwLock
                // as "no locking".
                rwLock = new System.Threading.ReaderWriterLock();

                rwLockWait = LogManager.GetLogPropertyAsInt(
                    propertyKey(logPropertyName, appName, "ShareWrite.Wait"), rwLockWait);

                //設定値が0以下の場合は無期限に待機する
                if (rwLockWait <= 0)
                {
                    // -1 is Timeout.Infinite for AcquireWriterLock, so a zero or negative setting
                    // waits without limit.
                    rwLockWait = -1;
                }
            }

            // The WithProcessId and WithDateTime flags were read above; they must be set before
            // MakeLogFileName is called here, since they decide the file name.
            string defPath = null;
            if (OsInformation.IsAdminProcess())
            {
                if (appName == "AgentSetup")
                {
                    defPath = LogManager.GetLogProperty(propertyKey(logPropertyName, appName, "FilePath.Installer"));
                }
                else
                {
                    defPath = LogManager.GetLogProperty(propertyKey(logPropertyName, appName, "FilePath"));
                }

            }
            else
            {
                //一般ユーザーの場合の出力先
                defPath = LogManager.GetLogProperty(propertyKey(logPropertyName, appName, "FilePath(NotAdmin)"));
            }

            // The setting holds a folder; index 0 gives the live file name inside it, for example
            // "<app>.log" in plain naming mode.
            currentLogFilePath = MakeLogFileName(defPath, 0);

            // CanWriteFile also creates the folder if missing, so each fallback below may leave an
            // empty folder behind when the write test fails.
            if (!CanWriteFile(currentLogFilePath))
            {
                //出力先として指定されているフォルダに書き込めなければ、代替パスを使用する。
                defPath = LogManager.GetLogProperty(propertyKey(logPropertyName, appName, "AlternativePath"));

                currentLogFilePath = MakeLogFileName(defPath, 0);

                if (!CanWriteFile(currentLogFilePath))
                {
                    //Temporaryフォルダを出力先とする。
                    defPath = NcEnvironment.ExpandMacro("%temp%");

                    currentLogFilePath = MakeLogFileName(defPath, 0);

                    // After configured, alternative and %temp% paths all fail, construction fails
                    // with this exception instead of producing a writer with no target.
                    if (!CanWriteFile(currentLogFilePath))
                    {
                        //ログを出力するディレクトリが特定できない。

                        throw new NcFileOperationException("The log output destination is not correctly specified. ");
                    }
                }
            }
        }

        /// <summary>
        /// ファイルに書き込み可能か。
        /// </summary>
        /// <param name="path">書き込みたいファイルのパス</param>
        /// <returns></returns>
        private bool CanWriteFile(string path)
        {
            try
            {
                // ファイルのパスにあるディレクトリ（フォルダ）を取得。
                // それが存在しない場合は作成する。

                var dir = FileUtil.GetParentDirectoryOfFilePath(path);
                // Creating the parent folder here is what lets a first run succeed where the log
                // folder does not exist yet.
                if (!FileUtil.ExistDirectory(dir))
                {
                    FileUtil.CreateDirectory(dir);
                }

                //上記のディレクトリが作成できて書き込み可能であるか。
                return FileUtil.CanWriteFile(path);
            }
            catch (Exception)
            {

            }
            // Any exception from creating the folder or testing the file counts as not writable,
            // which sends loadProperties to its next fallback.
            return false;
        }

        /// <summary>
        /// プロパティのキーを作成する。
        /// </summary>
        /// <param name="typeName">型名</param>
        /// <param name="appName">アプリケーション名</param>
        /// <param name="key">キー名称</param>
        /// <returns>キー文字列</returns>
        private string propertyKey(string typeName, string appName, string key)
        {
            // Example: name "Trace", app "agent", key "MaxFileSize" gives
            // "Logger.Trace.agent.MaxFileSize".
            var defKey = String.Format("Logger.{0}.{1}.{2}", typeName, appName, key);
            if (!LogManager.ContailsKey(defKey))
            {
                // Without an app-specific entry the shared key is used, e.g.
                // "Logger.Trace.MaxFileSize"; it is returned even if that key is absent too, and
                // the getters then yield their default.
                return defKey.Replace("." + appName, "");
            }
            return defKey;
        }

        /// <summary>
        /// トレース情報
        /// </summary>
        public void TraceInformation()
        {
            // Dumps the effective settings after loading, so the clamped and fallback values can
            // be checked in the trace log.
            var method = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "ログ出力情報: ファイル名={0}",
                currentLogFilePath
                );

            NcLogger.Trace(method, "              共有書き込み={0}, 書き込みロック獲得待機時間={1}ミリ秒",
                isShareWrite ? "有" : "無", rwLockWait
                );

            NcLogger.Trace(method, "              制御キー名={0}, バックアップ数={1}",
                logPropertyName, maxBackupCount
                );

            // PrecisionSwitch true is labelled 緩慢 and false 精密 here.
            NcLogger.Trace(method, "              保存日数={0}, 切り替えタイミング={1}, 日時指定={2}",
                maxBackupDay, isPrecisionSwitch ? "緩慢" : "精密", isWithDateTime
                );

            NcLogger.Trace(method, "              最大ファイルサイズ={0:N0}byte, バッファサイズ={1:N0}byte, AutoFlushモード~{2}",
                maxFileSize, buffSize, isStreamAutoFlush
                );

            NcLogger.Trace(method, "              現在の最大バックアップ数={0}ファイル", 
                currentMaxBackupCount
                );

            NcLogger.Trace(method, "              プロセスID指定={0}",
                isWithProcessId
                );
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="data"></param>
        public void Write(LogData data)
        {
            //ログデータオブジェクトがnullなら処理しない
            if (data == null)
            {
                return;
            }

            // The stream is null after a rotation that failed to reopen or after Dispose; each
            // write tries to reopen before giving up.
            if (!IsAvailable)
            {
                //日時指定ならファイル名を作り直して出力先にする
                if (isWithDateTime)
                {
                    // In date-time naming a fresh timestamped name is made, so a reopened stream
                    // starts a new file instead of appending to the old one.
                    currentLogFilePath = MakeLogFileName(Path.GetDirectoryName(currentLogFilePath), 0);
                }
                if (!OpenLogFile())
                    return;
            }

            try
            {
                // The writer lock is taken only if this thread does not already hold it, and is
                // released in finally.
                if (rwLock != null && !rwLock.IsWriterLockHeld)
                {
                    rwLock.AcquireWriterLock(rwLockWait);
                }

                //出力
                currentLogWriter.WriteLine(data.ToString());
            }
            catch
            {
                //注意）ログ出力できなくても
                try
                {
                    // A failed first attempt, including a timed-out AcquireWriterLock, leads to
                    // one retry without the lock; if that also fails the line is dropped silently.
                    currentLogWriter.WriteLine(data.ToString());
                }
                catch
                {
                }
            }
            finally
            {
                // Runs even when acquisition failed, and IsWriterLockHeld keeps it from calling
                // ReleaseWriterLock without holding the lock.
                if (rwLock != null && rwLock.IsWriterLockHeld)
                {
                    rwLock.ReleaseWriterLock();
                }
            }

            // With PrecisionSwitch on, the size check follows every line; with it off, only Flush
            // checks the size.
            if (isPrecisionSwitch)
            {
                IfReplaceLogIsSizeOver();
            }
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="msg"></param>
        public void Write(String msg)
        {
            //ログメッセージがnullなら処理しない
            if (msg == null)
            {
                return;
            }

            // Same reopen rule as the LogData overload, including a new timestamped name in
            // date-time mode.
            if (!IsAvailable)
            {
                //日時指定ならファイル名を作り直して出力先にする
                if (isWithDateTime)
                {
                    currentLogFilePath = MakeLogFileName(Path.GetDirectoryName(currentLogFilePath), 0);
                }
                if (!OpenLogFile())
                    return;
            }
            try
            {
                if (rwLock != null && !rwLock.IsWriterLockHeld)
                {
                    rwLock.AcquireWriterLock(rwLockWait);
                }

                //出力
                currentLogWriter.WriteLine(msg);
            }
            catch
            {
                //注意）ログ出力できなくても
                try
                {
                    // Single retry as in the LogData overload; a second failure is swallowed so
                    // logging never throws to the caller.
                    currentLogWriter.WriteLine(msg);
                }
                catch
                {
                }
            }
            finally
            {
                if (rwLock != null && rwLock.IsWriterLockHeld)
                {
                    rwLock.ReleaseWriterLock();
                }
            }

            // Counts this line toward lineCountOfFileSizeCheck, as in the LogData overload.
            if (isPrecisionSwitch)
            {
                IfReplaceLogIsSizeOver();
            }
        }

        /// <summary>
        /// フラッシュ操作
        /// </summary>
        public void Flush()
        {
            // Flush can be the call that reopens the file after an earlier failure.
            if (!IsAvailable)
            {
                //日時指定ならファイル名を作り直して出力先にする
                if (isWithDateTime)
                {
                    currentLogFilePath = MakeLogFileName(Path.GetDirectoryName(currentLogFilePath), 0);
                }
                if (!OpenLogFile())
                    return;
            }

            // Checked again because OpenLogFile above may have been skipped or failed.
            if (IsAvailable)
            {
                try
                {
                    // Pushes the StreamWriter's buffer and then the FileStream's own buffer to
                    // disk, so the Length read by IsOverMaxFileSize reflects all written lines.
                    currentLogWriter.Flush();
                    currentLogWriter.BaseStream.Flush();
                }
                catch { }

                // Without PrecisionSwitch this is the only place the size check runs, so rotation
                // then depends on callers flushing.
                IfReplaceLogIsSizeOver();
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            // forced = true is what lets RotateLogFiles run on an explicit Dispose.
            Dispose(true);
        }

        /// <summary>
        /// 終了操作を行う
        /// </summary>
        /// <param name="forced">強制終了かどうか</param>
        private void Dispose(bool forced)
        {
            // When the stream is already closed, nothing runs, including rotation.
            if (IsAvailable)
            {
                try
                {
                    currentLogWriter.Dispose();
                    currentLogWriter = null;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Only the public Dispose passes true; the finalizer and ReplaceLogFile pass
                    // false and so just close the stream.
                    if (forced)
                    {
                        try
                        {
                            RotateLogFiles();
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// ログファイルサイズが既定値を超えたら、ログファイルを入れ替える
        /// </summary>
        private void IfReplaceLogIsSizeOver()
        {
            //書き込んだ行数がファイルサイズを調整する閾値になったら入れ替えをチェック
            bool first = (currentWriteLineCount < 0);

            // Starts at -1, so the very first call is always a check.
            currentWriteLineCount++;

            // Example with lineCountOfFileSizeCheck 3: calls 1, 4, 7 … check; with the default 1
            // the count goes 0 → 1 and every call checks.
            if (first || (currentWriteLineCount >= lineCountOfFileSizeCheck))
            {
                // Reset before checking, so a failed check still waits a full interval before the
                // next one.
                currentWriteLineCount = 0;

                //ファイルの入れ替えをチェックする
                try
                {
                    // Errors from reading the length or rotating are swallowed so writing can
                    // carry on with whatever stream exists.
                    if (IsOverMaxFileSize())
                    {
                        ReplaceLogFile();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 現在のログフォルダのログファイル数を検索する。
        /// </summary>
        /// <returns>ログファイルの数</returns>
        private int FindCurrentMaxLogCount()
        {
            var dir = Path.GetDirectoryName(currentLogFilePath);

            // Probes from 999 down and stops at the first existing name; in process-ID or
            // date-time naming the index is ignored by MakeLogFileName, so each probe tests the
            // same name.
            for (int i = MAXLOGCOUNT; i > 0; i--)
            {
                // Example: with "<app>-001.log" to "<app>-004.log" present, the result is 4; with
                // none present it is 0.
                if (FileUtil.ExistFile(MakeLogFileName(dir, i)))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// ログファイルのフルパスを作る
        /// </summary>
        /// <param name="dir">ディレクトリ</param>
        /// <param name="bkupCount">ファイル名のバックアップ数</param>
        /// <returns>ログファイルのフルパス</returns>
        private String MakeLogFileName(String dir, int bkupCount)
        {
            // Process-ID naming wins over date-time naming when both flags are set; only the plain
            // mode uses bkupCount.
            String fname = String.Empty;

            //プロセスID指定
            if (isWithProcessId)
            {
                //クライアントプログラム名#プロセスID.log
                //      例）agent#00000124.log
                fname = StringUtil.Format("{0}#{1:D8}.log", NcEnvironment.AppProgramName, ProcessUtil.GetCurrentProsessID());
            }
            else if (isWithDateTime)
            {
                //クライアントプログラム名#yyyyMMddHHmmssfff.log
                //      例）agent#20000101235959999.log
                fname = StringUtil.Format("{0}#{1:yyyyMMddHHmmssfff}.log", NcEnvironment.AppProgramName, DateTime.Now);
            }
            else
            {
                // Index 0 or below is the live file, "<app>.log".
                if (bkupCount <= 0)
                {
                    fname = StringUtil.Format("{0}.log", NcEnvironment.AppProgramName);
                }
                else
                {
                    // Backups get a three-digit suffix, e.g. index 5 gives "<app>-005.log".
                    fname = StringUtil.Format("{0}-{1:D3}.log", NcEnvironment.AppProgramName, bkupCount);
                }
            }
            // The directory is joined as given; callers pass the folder of the current path or a
            // configured folder.
            return FileUtil.JoinPathName(dir, fname);
        }

        /// <summary>
        /// ストリームを開く
        /// </summary>
        /// <returns>成否</returns>
        private bool OpenLogFile()
        {
            if (IsAvailable)
            {
                return true;
            }

            try
            {
                FileStream fs = null;
                // Shared mode lets other writers open the same file; otherwise only readers may
                // open it while this stream is live.
                if (isShareWrite)
                {
                    // FileMode.Append creates the file if missing and positions at its end, so
                    // existing content is kept.
                    if (buffSize > 0)
                        fs = new FileStream(currentLogFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, buffSize);
                    else
                        fs = new FileStream(currentLogFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                }
                else
                {
                    if (buffSize > 0)
                        fs = new FileStream(currentLogFilePath, FileMode.Append, FileAccess.Write, FileShare.Read, buffSize);
                    else
                        fs = new FileStream(currentLogFilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
                }

                // The same buffSize is used for the StreamWriter's buffer when it is set.
                if (buffSize > 0)
                {
                    currentLogWriter = new StreamWriter(fs, Encoding.UTF8, buffSize);
                }
                else
                {
                    currentLogWriter = new StreamWriter(fs, Encoding.UTF8);
                }
                // With AutoFlush off, lines may sit in memory until Flush, Dispose or a full
                // buffer.
                currentLogWriter.AutoFlush = isStreamAutoFlush;
            }
            catch
            {
                return false;
            }

            // Any exception from opening returns false, leaving currentLogWriter as it was.
            return IsAvailable;
        }

        /// <summary>
        /// ログファイルを削除する。
        /// 
        /// 1）ログファイルのローテート数が現在のログファイル数より少ない場合は、ローテート数を超える分を削除する。
        /// 2）ログファイルの保存期間を超えたログファイルは削除する。
        /// </summary>
        private void RotateLogFiles()
        {
            // Set once per instance by the cleaning thread or Dispose, whichever comes first, so
            // the second caller does nothing.
            if (alreadyRotated)
                return;

            lock (logOperateLock)
            {
                // Marked inside the lock before any file work, so a failure below still counts as
                // done.
                alreadyRotated = true;

                var dir = Path.GetDirectoryName(currentLogFilePath);
                FileFilter ff;

                // Example: max 10, current 12 deletes indices 12, 11 and 10, leaving "-001" to
                // "-009" plus the live file; currentMaxBackupCount is not changed here.
                if (maxBackupCount < currentMaxBackupCount)
                {
                    //ログファイルの数と現在のログファイルの数を比較して
                    //ローテート数を超えるログファイルがあれば削除する

                    for (int i = currentMaxBackupCount; i >= maxBackupCount; i--)
                    {
                        var fpath = MakeLogFileName(dir, i);

                        if (FileUtil.ExistFile(fpath))
                        {
                            DeleteFile(fpath);
                        }
                    }
                }

                //指定期間更新されていないログファイルは削除する
                ff = new FileNameFilter("*" + NcEnvironment.AppProgramName + "*.log")
                    .And(new FileTimeFilter(FileTimeComparison.LastWriteTime, null, DateTime.Now.Add(-maxBackupDay, DateTimeField.Day)));

                // Deletes each file in the log folder whose name contains the app name and ends in
                // .log and that passes the last-write-time filter built from now minus
                // maxBackupDay days.
                foreach (var f in new DirectoryInfo(dir).GetFiles(ff))
                {
                    DeleteFile(f.FullName);
                }
            }
        }

        /// <summary>
        /// 出力中のファイルが既定サイズを超えているかどうか
        /// </summary>
        /// <returns></returns>
        private bool IsOverMaxFileSize()
        {
            // Reads the FileStream length, which includes only flushed bytes; Flush flushes first,
            // while after Write unflushed buffered lines are not counted.
            return currentLogWriter.BaseStream.Length > maxFileSize;
        }

        /// <summary>
        /// クリーニングスレッド起動
        /// </summary>
        private void RunCleaningThread()
        {
            // Returns without starting a thread while installing, matching the constructor's
            // alreadyRotated setting.
            if (NcManager.StartupMode == NcManager.StartupModeType.Installing)
                return;

            // The thread is started through NcManager under the name "LogCleaning".
            NcManager.RunThread("LogCleaning", CleaningLogFile);
        }

        /// <summary>
        /// ログファイルを待機後にクリーニングする
        /// </summary>
        private void CleaningLogFile()
        {
            try
            {
                // Main program components wait two minutes, others one minute, before pruning.
                if (NcManager.IsRunMainProgramComponent)
                {
                    //メインプログラムのクリーニング実施は2分後
                    Thread.Sleep(1000 * 60 * 2);
                }
                else
                {
                    Thread.Sleep(1000 * 60);
                }

                RotateLogFiles();
            }
            catch (ThreadAbortException)
            {
                // A thread abort during the sleep is reset, so the cleaning thread ends quietly.
                Thread.ResetAbort();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ログファイルの入れ替え
        /// </summary>
        private void ReplaceLogFile()
        {
            // The live stream must be closed before it can be renamed, since it was opened without
            // sharing delete access; false skips RotateLogFiles.
            Dispose(false);

            var dir = Path.GetDirectoryName(currentLogFilePath);

            lock (logOperateLock)
            {
                // Example: max 3, current 5 deletes indices 5, 4 and 3 and sets current to 2, so
                // the shift below ends at index 3.
                if (maxBackupCount < currentMaxBackupCount)
                {
                    //ログファイルの数と現在のログファイルの数を比較して
                    //ローテート数を超えるログファイルがあれば削除する
                    for (int i = currentMaxBackupCount; i >= maxBackupCount; i--)
                    {
                        DeleteFile(MakeLogFileName(dir, i));
                    }
                    // After this, the shift below moves index max-1 up to max, keeping exactly max
                    // backups.
                    currentMaxBackupCount = maxBackupCount - 1;
                }
                else if (maxBackupCount == currentMaxBackupCount)
                {
                    // Example: max 3, current 3 deletes "-003" so "-002" can move into it; with
                    // max 0 and current 0 this deletes the live file itself instead of moving it.
                    DeleteFile(MakeLogFileName(dir, currentMaxBackupCount));
                    currentMaxBackupCount--;
                }

                //ローテーション
                //test.log       ->  test-001.log
                //test-001.log   ->  test-002.log
                //test-002.log   ->  test-003.log
                for (int i = currentMaxBackupCount; i >= 0; i--)
                {
                    // Moves run from the highest index down, so each target has already been
                    // emptied; a move that fails is skipped.
                    var src = MakeLogFileName(dir, i);
                    var dst = MakeLogFileName(dir, i + 1);
                    MoveFile(src, dst);
                }
                // Counts the index that the former live file now occupies.
                currentMaxBackupCount++;
            }

            if (isWithDateTime)
            {
                // Date-time mode needs a new timestamped name, because the moves do not use the
                // backup index in that mode.
                currentLogFilePath = MakeLogFileName(dir, 0);
            }

            try
            {
                // The continuation comments are written only when reopening succeeded.
                if (OpenLogFile())
                {
                    //引き継ぎコメントを追記する
                    LogManager.WriteContinueComments();
                }

                // maxBackupDay is at least 1 after loadProperties, so this age-based purge runs on
                // each rotation.
                if (maxBackupDay > 0)
                {
                    //指定期間更新されていないログファイルは削除する
                    var ff = new FileNameFilter("*" + NcEnvironment.AppProgramName + "*.log")
                        .And(new FileTimeFilter(FileTimeComparison.LastWriteTime,
                        null, DateTime.Now.Add(-maxBackupDay, DateTimeField.Day)));

                    foreach (var f in new DirectoryInfo(dir).GetFiles(ff))
                    {
                        DeleteFile(f.FullName);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// ファイルの削除
        /// </summary>
        /// <param name="f">ファイルのフルパス</param>
        private void DeleteFile(String f)
        {
            try
            {
                // Errors are swallowed, so a locked or already removed file leaves the rotation to
                // continue.
                FileUtil.DeleteFile(f);
            }
            catch (Exception)
            {
                //既に削除されていたのか、ファイルハンドルの切り忘れ、
                //ファイルの移動中、別プロセスから該当ファイルを参照中など
                //ロックがかかっていて削除できないなど起き得るエラーが原因である
            }
        }

        /// <summary>
        /// ファイルの移動
        /// </summary>
        /// <param name="srcPath">移動元のファイル</param>
        /// <param name="dstPath">移動先のファイル</param>
        private void MoveFile(String srcPath, String dstPath)
        {
            try
            {
                // A failed move leaves both files as they were, and rotation carries on with the
                // next index.
                FileUtil.MoveFile(srcPath, dstPath);
            }
            catch (Exception)
            {
                //既に削除されているとか、ファイルハンドルの切り忘れ、ファイルの移動中とか、
                //別プロセスから参照中などロックがかかって移動できないなどが起き得る。
            }
        }

        #endregion

    }
}
