namespace Melvato.Common {
	#region TextFileLogWriter

	/// <summary>
	/// This log writes a lot of data.A little handling is heavy. Please use.
	/// It is necessary to set the transition enabled / disabled and "MaxBackupCount" to 0
	///  to avoid using the file name reference of this class externally.
	/// MaxFileSize can not be changed in real time.
	/// </summary>
	public class SimpleTextfileLogWriter : NcObject , ILogWriter ,  System.IDisposable {

		/// <summary>
		/// Highest backup number: the cap for MaxBackupCount, where the scan starts, and the limit
		/// of the three-digit -{1:D3} suffix.
		/// </summary>
		private const int MAXLOGCOUNT = 999;

		private int buffSize = 5 * 1024;

		private string currentLogFilePath = null;
		private System.IO.StreamWriter currentLogWriter = null;
		private string logFileNamePrefix  = null;

		private int currentMaxBackupCount = 0;

		private bool isWithProcessId   = false;
		private bool isWithDateTime    = false;
		private bool isStreamAutoFlush = false;

		private string logPropertyName = null;
		private bool isPrecisionSwitch = false;

		private bool isShareWrite = false;

		private volatile int currentWriteLineCount = 0;

		//--------------------------------------------

		private int maxBackupCount = 10;
		private int maxFileSize    = 5 * 1024 * 1024;
		private int maxBackupDay   = 365 * 3;

		private int lineCountOfFileSizeCheck = 1;

		private System.Threading.ReaderWriterLock rwLock = null;
		private int rwLockWait = 2000;

		private readonly object logOperateLock = new object();


		//--------------------------------------------

		private SimpleTextfileLogWriter()
		{		
		}


		~SimpleTextfileLogWriter() {
			this.Dispose(false);
		}


		/// <summary>
		/// Creates the log writer and opens the current log file.
		/// </summary>
		/// <param name="logFileNamePrefix">Log file name (string)</param>
		public SimpleTextfileLogWriter(string logFileNamePrefix) : this() {
			
			this.logFileNamePrefix = logFileNamePrefix;
			this.logPropertyName    = "PgTraceLog";

			loadProperties();

			// Must follow loadProperties, which sets the folder and naming flags this scan depends
			// on.
			this.currentMaxBackupCount = this.FindCurrentMaxLogCount();
			this.OpenLogFile();

		}


		public bool IsAvailable {
			get {
				// False once Dispose has nulled the writer, which makes Write and Flush reopen the
				// file.
				return this.currentLogWriter != null && this.currentLogWriter.BaseStream != null && this.currentLogWriter.BaseStream.CanWrite;
			}
		}


		/// <summary>
		/// Load Config.
		/// </summary>
		private void loadProperties()
		{
			string appNm = NcEnvironment.AppProgramName;


			// Clamped to 0..999.
			this.maxBackupCount = new Melvato.Util.Range<int>(0, MAXLOGCOUNT).Constraints(
				LogManager.GetLogPropertyAsInt(this.propertyKey(this.logPropertyName, appNm, "MaxBackupCount"), this.maxBackupCount));

			// Clamped to 1..1825 days.
			this.maxBackupDay = new Melvato.Util.Range<int>(1, 365 * 5) .Constraints(
				LogManager.GetLogPropertyAsInt(this.propertyKey(this.logPropertyName, appNm, "MaxBackupDay"), this.maxBackupDay));

			this.maxFileSize = LogManager.GetLogPropertyAsByteUnit(this.propertyKey(this.logPropertyName, appNm, "MaxFileSize"), this.maxFileSize);
			// Values below 100 KB (102400 bytes) are raised to 100 KB.
			if (this.maxFileSize < 100 * 1024) this.maxFileSize = 100 * 1024;

			this.lineCountOfFileSizeCheck = new Melvato.Util.Range<int>(1, 1000) .Constraints(
				LogManager.GetLogPropertyAsInt(this.propertyKey(this.logPropertyName, appNm, "LineCountOfSizeCheck"), this.lineCountOfFileSizeCheck));

			this.buffSize = LogManager.GetLogPropertyAsByteUnit(this.propertyKey(this.logPropertyName , appNm , "StreamBufferSize"), this.buffSize);
			// Zero or less makes OpenLogFile use the default FileStream and StreamWriter buffer
			// sizes.
			if (this.buffSize <= 0) this.buffSize = 0;

			this.isStreamAutoFlush = LogManager.GetLogPropertyAsBool(this.propertyKey(this.logPropertyName, appNm, "StreamAutoFlush"), this.isStreamAutoFlush);
			this.isPrecisionSwitch = LogManager.GetLogPropertyAsBool(this.propertyKey(this.logPropertyName, appNm, "PrecisionSwitch"), this.isPrecisionSwitch);

			this.isWithProcessId = LogManager.GetLogPropertyAsBool(this.propertyKey(this.logPropertyName, appNm, "WithProcessId"), this.isWithProcessId);
			this.isWithDateTime  = LogManager.GetLogPropertyAsBool(this.propertyKey(this.logPropertyName, appNm, "WithDateTime"), this.isWithDateTime);
			this.isShareWrite    = LogManager.GetLogPropertyAsBool(this.propertyKey(this.logPropertyName, appNm, "ShareWrite"), this.isShareWrite);

			if (this.isShareWrite)
			{
				// The lock exists only when ShareWrite is on; Write checks it for null.
				this.rwLock = new System.Threading.ReaderWriterLock();

				this.rwLockWait = LogManager.GetLogPropertyAsInt(this.propertyKey(this.logPropertyName, appNm, "ShareWrite.Wait"), this.rwLockWait);
				// Zero or less becomes -1, which ReaderWriterLock treats as an infinite wait.
				if (this.rwLockWait <= 0) this.rwLockWait = -1;
			}


			string logFolderPath = null;
			// Admin and non-admin processes read separate folder keys.
			if (Melvato.Util.OsInformation.IsAdminProcess()) {
				logFolderPath = LogManager.GetLogProperty(this.propertyKey(this.logPropertyName, appNm, "FilePath"));

			} else {
				logFolderPath = LogManager.GetLogProperty(this.propertyKey(this.logPropertyName, appNm, "FilePath(NotAdmin)"));
			}
			// Number 0 gives the current log name, which carries no backup suffix.
			this.currentLogFilePath = this.MakeLogFileName(logFolderPath, 0);

			// Unable to write to the default destination. Switch to an alternative destination
			if (!this.CanWriteFile(this.currentLogFilePath))
			{
				// Alternative Output destination Set for BAT etc
				logFolderPath = LogManager.GetLogProperty(this.propertyKey(this.logPropertyName, appNm, "AlternativePath"));
				this.currentLogFilePath = this.MakeLogFileName(logFolderPath, 0);

				if (!this.CanWriteFile(this.currentLogFilePath))
				{
					// Last fallback is the temp folder; if that is not writable either,
					// construction fails.
					logFolderPath = NcEnvironment.ExpandMacro("%temp%");
					this.currentLogFilePath = this.MakeLogFileName(logFolderPath, 0);

					if (!this.CanWriteFile(this.currentLogFilePath)) {
						throw new Melvato.Util.NcFileOperationException("The log output destination is not correctly specified. ");
					}
				}
			}
		}


		/// <summary>
		/// Check write permission
		/// </summary>
		/// <param name="path"> Path name </param>
		/// <returns></returns>
		private bool CanWriteFile(string path)
		{
			try
			{
				string parentPath = Melvato.Util.FileUtil.GetParentDirectoryOfFilePath(path);
				// Creates the folder if missing, so a successful check can leave a new empty
				// directory behind.
				if (!Melvato.Util.FileUtil.ExistDirectory(parentPath)) {
					Melvato.Util.FileUtil.CreateDirectory(parentPath);
				}
				return Melvato.Util.FileUtil.CanWriteFile(path);

			} catch (System.Exception) {
				return false;
			}
		}


		/// <summary>
		/// Add app name to the second key to enable the key name for each application
		/// </summary>
		/// <param name="typeName">e.g. PgTraceLog</param>
		/// <param name="appName">e.g. myTool_main.exe</param>
		/// <param name="key"></param>
		/// <returns>e.g. Logger.PgTraceLog.myTool_main.exe.MaxBackupCount</returns>
		private string propertyKey(string typeName, string appName, string key) {
			
			string t = string.Format("Logger.{0}.{1}.{2}", typeName, appName, key);

			// If the appName specific key is defined, use it.
			if (LogManager.ContailsKey(t)) return t;

			// Falls back to the key without the app name, e.g.
			// Logger.PgTraceLog.myTool_main.exe.MaxBackupCount becomes
			// Logger.PgTraceLog.MaxBackupCount. Replace removes every occurrence of "." + appName.
			return t.Replace("." + appName, "");
		}


		public void TraceInformation()
		{
			var m = System.Reflection.MethodBase.GetCurrentMethod();
			NcLogger.Trace(m, "ログ出力情報: ファイル名={0}", this.currentLogFilePath);
			NcLogger.Trace(m, "              共有書き込み={0}, 書き込みロック獲得待機時間={1}ミリ秒", this.isShareWrite ? "有" : "無", this.rwLockWait);
			NcLogger.Trace(m, "              制御キー名={0}, バックアップ数={1}", this.logPropertyName, this.maxBackupCount);
			NcLogger.Trace(m, "              保存日数={0}, 切り替えタイミング={1}, 日時指定={2}", this.maxBackupDay, this.isPrecisionSwitch ? "緩慢" : "精密", this.isWithDateTime);
			NcLogger.Trace(m, "              最大ファイルサイズ={0:N0}byte, バッファサイズ={1:N0}byte, AutoFlushモード~{2}", this.maxFileSize, this.buffSize, this.isStreamAutoFlush);
			NcLogger.Trace(m, "              現在の最大バックアップ数={0}ファイル", this.currentMaxBackupCount);
			NcLogger.Trace(m, "              プロセスID指定={0}", this.isWithProcessId);
		}


		/// <summary>
		/// Write log.
		/// </summary>
		/// <param name="data"></param>
		public void Write(LogData data)
		{
			if (data == null) return;
			if (NcLogger.manager == null) return;

			if (!NcLogger.manager.ValidLogLevel(data.logType)) return;

			if (!IsAvailable) this.OpenLogFile();

			try {
				// Taken only if this thread does not already hold it. On timeout AcquireWriterLock
				// throws, and the catch block writes the line without the lock.
				if (this.rwLock != null && !this.rwLock.IsWriterLockHeld) {
					this.rwLock.AcquireWriterLock(this.rwLockWait);
				}

				currentLogWriter.WriteLine(data.ToString());
			} catch {
				currentLogWriter.WriteLine(data.ToString());
			} finally {
				// Released only when held, so a timed-out acquire does not cause a second
				// exception here.
				if (this.rwLock != null && this.rwLock.IsWriterLockHeld) {
					this.rwLock.ReleaseWriterLock();
				}
			}
			// Without PrecisionSwitch, the size is checked only from Flush.
			if (isPrecisionSwitch) this.IfReplaceLogIsSizeOver();
		}


		/// <summary>
		/// Write log.
		/// </summary>
		/// <param name="msg"></param>
		public void Write(string msg)
		{
			if (msg == null) return;

			if (!IsAvailable) this.OpenLogFile();

			try {
				if (this.rwLock != null && !this.rwLock.IsWriterLockHeld  ) {
					this.rwLock.AcquireWriterLock(this.rwLockWait);
				}

				currentLogWriter.WriteLine(msg);
			} catch {
				currentLogWriter.WriteLine(msg);
			} finally {
				if (this.rwLock != null && this.rwLock.IsWriterLockHeld) {
					this.rwLock.ReleaseWriterLock();
				}
			}
			if (isPrecisionSwitch) this.IfReplaceLogIsSizeOver();
		}

		//----------------------------------------------------------------------


		public void Flush()
		{
			if (!this.IsAvailable) OpenLogFile();

			if ( this.IsAvailable) {
				this.currentLogWriter.Flush();
				try {
					currentLogWriter.BaseStream.Flush();
				} catch {
				}
				this.IfReplaceLogIsSizeOver();
			}
		}


		public void Dispose() {
			this.Dispose(true);
		}

		private void Dispose(bool forced) {

			// If the writer is already closed, nothing runs, including rotation.
			if (this.IsAvailable) {
				try {
					this.currentLogWriter.Dispose();
					this.currentLogWriter = null;
				} catch (System.Exception) {
				} finally {
					// Only an explicit Dispose() rotates; the finalizer and ReplaceLogFile pass
					// false.
					if (forced) {
						try {
							this.RotateLogFiles();
						} catch {}
					}
				}
			}
		}



		/// <summary>
		/// Log swapping processing
		/// </summary>
		private void IfReplaceLogIsSizeOver()
		{
			currentWriteLineCount++;
			// The size is checked once every lineCountOfFileSizeCheck calls (1 to 1000); with 1,
			// every call checks.
			if (currentWriteLineCount >= lineCountOfFileSizeCheck) 
			{
				currentWriteLineCount = 0;	// counter reset
				try {
					// Failures are swallowed so a failed rotation never makes a write or flush
					// throw.
					if (this.IsOverMaxFileSize()) this.ReplaceLogFile();
				} catch {
				}
			}
		}


		/// <summary>
		/// Find the number of transfers.
		/// </summary>
		/// <returns></returns>
		private int FindCurrentMaxLogCount()
		{
			string logPath = System.IO.Path.GetDirectoryName(currentLogFilePath);
			// Scans down from 999 and returns the first number that exists; gaps below it are not
			// checked.
			for(int i=MAXLOGCOUNT; i>0; i--) {
				string logName = MakeLogFileName(logPath, i);
				if (Melvato.Util.FileUtil .ExistFile(logName)) return i;
			}
			return 0;
		}


		/// <summary>
		///   Returns the log name.
		/// </summary>
		/// <param name="dir">		Log directory 				</param>
		/// <param name="bkupCount">Backup count 0:Current log	</param>
		/// <returns></returns>
		private string MakeLogFileName(string dir, int bkupCount)
		{
			string fileName = string.Empty;
			// With process id or date/time naming, bkupCount is ignored, so every backup number
			// gives the same name.
			if (isWithProcessId) {
				fileName = Melvato.Util.StringUtil.Format("{0}#{1:D8}.log", logFileNamePrefix, System.Diagnostics.Process.GetCurrentProcess().Id);			// prefix#processId.log
			
			} else if (isWithDateTime ) {
				// The timestamp is taken on each call, so two calls a millisecond apart give
				// different names.
				fileName = Melvato.Util.StringUtil.Format("{0}#{1:yyyyMMddHHmmssfff}.log", logFileNamePrefix, System.DateTime.Now);	// #yyyyMMddHHmmssfff 			
			
			} else {
				fileName = (bkupCount <= 0) ? 
					Melvato.Util.StringUtil.Format("{0}.log"					, logFileNamePrefix) :							// Actual file (prefix.log)
					Melvato.Util.StringUtil.Format("{0}-{1:D3}.log"			, logFileNamePrefix, bkupCount);				// Backup file (prefix-001.log)
			}

			return Melvato.Util.FileUtil.JoinPathName(dir, fileName);
		}


		/// <summary>
		/// Open log file
		/// </summary>
		private void OpenLogFile()
		{
			if (this.IsAvailable) return;

			System.IO.FileStream baseStream = null;

			if (this.isShareWrite)
			{
				if (this.buffSize > 0)
				{
					// ShareWrite lets other processes write the same file; otherwise they may only
					// read it.
					baseStream = new System.IO.FileStream(this.currentLogFilePath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite, this.buffSize);
				} else  {
					baseStream = new System.IO.FileStream(this.currentLogFilePath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
				}
			}
			else
			{
				if (this.buffSize > 0)  
				{
					baseStream = new System.IO.FileStream(this.currentLogFilePath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read, this.buffSize);
				} else  {
					baseStream = new System.IO.FileStream(this.currentLogFilePath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
				}
			}

			if ( this.buffSize > 0) {
				currentLogWriter = new System.IO.StreamWriter(baseStream, System.Text.Encoding.UTF8, buffSize);
			} else {
				currentLogWriter = new System.IO.StreamWriter(baseStream, System.Text.Encoding.UTF8);
			}
			currentLogWriter.AutoFlush = isStreamAutoFlush;
		}


		private bool alreadyRotated = false;

		/// <summary>
		/// Log file eviction. Always swap backing files - not current log file.
		/// </summary>
		private void RotateLogFiles()
		{
			// Rotation runs at most once per instance.
			if (this.alreadyRotated) return;

			lock (this.logOperateLock)
			{
				this.alreadyRotated = true;

				var logDir = System.IO.Path.GetDirectoryName(currentLogFilePath);

				if (this.maxBackupCount < this.currentMaxBackupCount)
				{
					// Removes backups numbered from the current highest down to maxBackupCount,
					// inclusive.
					for (int k = this.currentMaxBackupCount; k >= this.maxBackupCount; k--) {
						string logName = MakeLogFileName(logDir, k);				// MaxBackUp またはExists check
						if (Melvato.Util.FileUtil .ExistFile(logName)) {
							this.DeleteFile(logName);
						}
					}
				}

				//
				// Extract the past log files
				// Obtain the files older than the number of days of storage
				//
				Melvato.Util.Filter.IFilter<System.IO.FileSystemInfo> posFilter = new Melvato.Util.Filter.FileNameFilter("*" + NcEnvironment.AppProgramName + "*.log");		// The file name is *[AppName]*.log
				// dtLimit is now minus maxBackupDay days; with the default 1095 that is three
				// years back.
				System.DateTime dtLimit = Melvato.Util.Date.DateTimeExtensions.Add(System.DateTime.Now, -this.maxBackupDay, Melvato.Util.Date.DateTimeField.Day);
				Melvato.Util.Filter.FileFilter filterOfFiles = Melvato.Util.Filter.FilterExtensions.And(posFilter, new Melvato.Util.Filter.FileTimeFilter(Melvato.Util.Filter.FileTimeComparison.Last, null, dtLimit));

				// Extract candidates for deletion
				System.Collections.Generic.List<System.IO.FileInfo> filesToDelete = new System.Collections.Generic.List<System.IO.FileInfo>();
				foreach (System.IO.FileInfo fileInfo in Melvato.Util.IO.FileSystemInfoExtensions.GetFiles(new System.IO.DirectoryInfo(logDir), filterOfFiles)) {
					filesToDelete.Add(fileInfo);
				}
				foreach (System.IO.FileInfo fileInfo in filesToDelete) {
					this.DeleteFile(fileInfo.FullName);
				}
			}
		}




		/// <summary>
		/// Judgment of the maximum file size
		/// </summary>
		/// <returns></returns>
		private bool IsOverMaxFileSize() {
			return ( this.currentLogWriter.BaseStream.Length > maxFileSize);
		}


		private void RunCleaningThread() {
			// No cleaning thread while installing.
			if (NcManager.StartupMode == NcManager.StartupModeType.Installing) return;
			NcManager.RunThread("LogCleaning", new System.Threading.ThreadStart(CleaningLogFile));
		}

		/// <summary>
		/// Cleanup log file
		/// </summary>
		private void CleaningLogFile() {
			if (NcManager.IsRunMainProgramComponent) {
				System.Threading.Thread.Sleep(1000 * 120);	// Wait two minutes in the main program component
			} else {
				System.Threading.Thread.Sleep(1000 * 60);	// Wait one minute otherwise
			}
			this.RotateLogFiles();
		}


		/// <summary>
		/// Evictions Log file
		/// </summary>
		private void ReplaceLogFile()
		{
			// Closes and nulls the writer so the file can be renamed; passing false skips
			// RotateLogFiles.
			this.Dispose(false);

			var logPath = System.IO.Path.GetDirectoryName( this.currentLogFilePath );

			lock (this.logOperateLock) {
				// In the case of constraint To make the backup file array number matches the constraint
				if ( this.maxBackupCount < this.currentMaxBackupCount ) {
					// Deletes from the highest backup down to maxBackupCount. For example, with
					// maxBackupCount 3 and five backups, numbers 5, 4 and 3 are removed before the
					// shift below.
					for (int i = this.currentMaxBackupCount; i >= this.maxBackupCount; i--) {
						this.DeleteFile(this.MakeLogFileName(logPath, i));
					}
					currentMaxBackupCount = this.maxBackupCount - 1;				// Set presumed number. First, set the presumption even if it does not exist
				
				} else if ( this.maxBackupCount == this.currentMaxBackupCount ) {
					this.DeleteFile(this.MakeLogFileName(logPath,  this.currentMaxBackupCount ));
					currentMaxBackupCount--;				// Set presumed number. First, set the presumption even if it does not exist
				}

				// Shift each backup file up by one number
				for(int i=currentMaxBackupCount; i>= 0;i--) {
					string orgLog = MakeLogFileName(logPath, i);
					string dstLog = MakeLogFileName(logPath, i + 1);

					this.MoveFile(orgLog, dstLog);
				}
				// The current log (number 0) has become -001, so the highest backup number grows
				// by one.
				currentMaxBackupCount++;				// Increase by one. (This is because the actual file exists at the time zero)
			}

			// FileMode.Append on the now vacated path creates a new empty current log.
			this.OpenLogFile();

			LogManager.WriteContinueComments();
		}


		private void DeleteFile(string f) {
			System.Reflection.MethodBase.GetCurrentMethod();
			try {
				Melvato.Util.FileUtil.DeleteFile(f);
			} catch (System.Exception) {
			}
		}



		private void MoveFile(string srcPath, string dstPath) {
			System.Reflection.MethodBase.GetCurrentMethod();
			try {
				Melvato.Util.FileUtil.MoveFile(srcPath, dstPath);
			} catch (System.Exception) {
			}
		}

	}
	#endregion	// TextFileLogWriter
}
