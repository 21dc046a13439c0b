/*
 * Writes operation-log lines to a daily-named UTF-8 text file under an OpeLog subfolder and
 * rotates it into numbered backups by size. The constructor reads settings, picks the first
 * writable directory, counts existing backups, starts a background cleanup and opens the file.
 * Each Write formats into a shared buffer and, when size checking is on, counts lines so that
 * every N lines the stream length is compared with the limit. When the limit is passed,
 * ReplaceLogFile closes the file, shifts the backups up by one under the lock it shares with the
 * cleanup, and reopens a fresh base file.
 */
using Melvato.Util;
using Melvato.Util.Date;
using Melvato.Util.Filter;
using Melvato.Util.IO;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Melvato.Common {

	/// <summary>
	///  ログをテキストファイルに書き込む。<br />
	/// テキストファイルのパスを指定して Logger を作成する。出力するファイルはローテーションされる。
	/// <br />
	/// frameworkのプロパティファイルの項目により、ログファイル名や出力先のカスタマイズを行うことができる。
	/// </summary>
	public class TextfileOpeLogWriter : NcObject, IOpeLogWriter, IDisposable {
		/// <summary>
		/// Highest backup suffix handled; it also bounds MaxBackupCount and the scan for existing
		/// backups.
		/// </summary>
		private const int MAXLOGCOUNT = 999;

		private TextfileOpeLogWriter() {
		}

		~TextfileOpeLogWriter() {
			Dispose();
		}

		/// <summary>設定を読み込んでLoggerを初期化する。</summary>
		/// <param name="name">プロパティ名</param>
		public TextfileOpeLogWriter(string name)
			: this() {
			logPropertyName = name;
			loadProperties();
			// Must follow loadProperties, since the backup scan derives its directory from
			// currentLogFilePath.
			currentMaxBackupCount = FindCurrentMaxLogCount();
			RunCleaningThread();
			OpenLogFile();
		}
		private void loadProperties() {
			var appName = NcEnvironment.AppProgramName;
			// Out-of-range property values are constrained into 0..999; the current field value is
			// the default when the key is absent.
			maxBackupCount = new Range<int>(0, MAXLOGCOUNT).Constraints(OpeLogManager.GetLogPropertyAsInt(propertyKey(logPropertyName, appName, "MaxBackupCount"), maxBackupCount));
			maxBackupDay = new Range<int>(1, 1825).Constraints(OpeLogManager.GetLogPropertyAsInt(propertyKey(logPropertyName, appName, "MaxBackupDay"), maxBackupDay));
			maxFileSize = OpeLogManager.GetLogPropertyAsByteUnit(propertyKey(logPropertyName, appName, "MaxFileSize"), maxFileSize);
			// The file size limit is never below 102400 bytes, even if configured lower.
			if (maxFileSize < 102400) maxFileSize = 102400;
			lineCountOfFileSizeCheck = new Range<int>(1, 5120).Constraints(OpeLogManager.GetLogPropertyAsInt(propertyKey(logPropertyName, appName, "LineCountOfSizeCheck"), lineCountOfFileSizeCheck));
			buffSize = OpeLogManager.GetLogPropertyAsByteUnit(propertyKey(logPropertyName, appName, "StreamBufferSize"), buffSize);
			// A zero or negative buffer size becomes 8 bytes, which keeps the FileStream and
			// StreamWriter constructors in OpenLogFile valid.
			if (buffSize <= 0) buffSize = 8;
			isStreamAutoFlush = OpeLogManager.GetLogPropertyAsBool(propertyKey(logPropertyName, appName, "StreamAutoFlush"), isStreamAutoFlush);
			isPrecisionSwitch = OpeLogManager.GetLogPropertyAsBool(propertyKey(logPropertyName, appName, "PrecisionSwitch"), isPrecisionSwitch);
			isWithProcessId = OpeLogManager.GetLogPropertyAsBool(propertyKey(logPropertyName, appName, "WithProcessId"), isWithProcessId);
			isWithDateTime = OpeLogManager.GetLogPropertyAsBool(propertyKey(logPropertyName, appName, "WithDateTime"), isWithDateTime);

			string logFilePath = null;
			// Admin and non-admin processes read different path keys; if that directory is not
			// writable, AlternativePath is tried, then %temp%, and only then does construction
			// throw.
			if (OsInformation.IsAdminProcess()) {
				logFilePath = OpeLogManager.GetLogProperty(propertyKey(logPropertyName, appName, "FilePath"));
			} else {
				logFilePath = OpeLogManager.GetLogProperty(propertyKey(logPropertyName, appName, "FilePath(NotAdmin)"));
			}
			currentLogFilePath = MakeLogFileName(logFilePath, 0);
			if (!CanWriteFile(currentLogFilePath)) {
				logFilePath = OpeLogManager.GetLogProperty(propertyKey(logPropertyName, appName, "AlternativePath"));
				currentLogFilePath = MakeLogFileName(logFilePath, 0);
				if (!CanWriteFile(currentLogFilePath)) {
					//一時ディレクトリに退避
					logFilePath = NcEnvironment.ExpandMacro("%temp%");
					currentLogFilePath = MakeLogFileName(logFilePath, 0);
					if(!CanWriteFile(currentLogFilePath)) {
						throw new NcFileOperationException("The log output destination is not correctly specified. ");
					}
				}
			}
		}

		/// <summary>
		/// Creates the parent directory first so the writability check can succeed on a fresh path;
		/// any exception counts as not writable.
		/// </summary>
		private bool CanWriteFile(string path) {
			try {
				string dir = FileUtil.GetParentDirectoryOfFilePath(path);
				if(!FileUtil.ExistDirectory(dir)) {
					FileUtil.CreateDirectory(dir);
				}
				return FileUtil.CanWriteFile(path);
			} catch(Exception) {
				return false;
			}
		}

		/// <summary>
		/// Prefers an app-specific key, e.g. Logger.Default.App.MaxFileSize, and falls back to
		/// Logger.Default.MaxFileSize when that key is not present.
		/// </summary>
		private string propertyKey(string typeName, string appName, string key) {
			var candidate = string.Format("Logger.{0}.{1}.{2}", typeName, appName, key);
			if (OpeLogManager.ContailsKey(candidate)) {
				return candidate;
			}
			return candidate.Replace("." + appName, "");
		}

		/// <summary>
		/// 与えられたデータを書き込む。
		/// </summary>
		/// <param name="data">書込みデータ</param>
		public void Write(OpeLogData data) {
			if(data == null) { return; }
			// Reopens lazily after Dispose, so a closed writer does not reject later writes.
			if (currentLogWriter == null) OpenLogFile();
			data.MakeFullMessage(wBuff);
			currentLogWriter.WriteLine(wBuff.ToString());
			// Clears the shared buffer so the next message starts empty.
			wBuff.Remove(0, wBuff.Length);

			// Without PrecisionSwitch, size is only checked from Flush.
			if (isPrecisionSwitch) {
				IfReplaceLogIsSizeOver();
			}
		}
		/// <summary>指定した文字列を書き込む。イベントログ書込み関数内部で使われる。</summary>
		/// <param name="mess">書き込むメッセージ</param>
		public void Write(string mess) {
			if (currentLogWriter == null) OpenLogFile();
			currentLogWriter.WriteLine(mess);
			if (isPrecisionSwitch) {
				IfReplaceLogIsSizeOver();
			}
		}

		/// <summary>バッファの内容をファイルに書き出す</summary>
		public void Flush() {
			if (currentLogWriter == null) OpenLogFile();
			currentLogWriter.Flush();
			// Flushes the FileStream too, so its Length used by the size check reflects the
			// written data.
			currentLogWriter.BaseStream.Flush();
			IfReplaceLogIsSizeOver();
		}

		/// <summary>ログファイルを閉じる</summary>
		public void Dispose() {
			if (currentLogWriter == null) return;
			try {
				currentLogWriter.Dispose();
				// Nulling both fields is what lets Write and Flush detect a closed writer and
				// reopen.
				currentLogWriter = null;
				currentLogFileStream = null;
			} catch (Exception e) {
				NcLogger.WriteException(e);
			}
		}

		private void IfReplaceLogIsSizeOver() {
			//StreamWriterのAutoFlushはBaseStream.Flushのため、logFile.Lengthが更新されない問題がある
			//最大ファイルサイズをlineCountOfFileSizeCheck超過した状態の可能性がある。
			currentWriteLineCount++;
			// With lineCountOfFileSizeCheck 100, the length is read on every 100th counted call
			// only.
			if(currentWriteLineCount >= lineCountOfFileSizeCheck) {
				currentWriteLineCount = 0;
				if(IsOverMaxFileSize()) {
					ReplaceLogFile();
				}
			}
		}

		private int FindCurrentMaxLogCount() {
			// Goes up two levels from <dir>\OpeLog\name.log to <dir>, the base that
			// MakeLogFileName expects.
			var dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(currentLogFilePath));
			// Scans from 999 down and returns the highest existing suffix, or 0 when none exists.
			for (int i = MAXLOGCOUNT; i > 0; i--) {
				if (FileUtil.ExistFile(MakeLogFileName(dir, i))) return i;
			}
			return 0;
		}

		private string MakeLogFileName(string dir, int bkupCount) {
			string logFileBaseName = string.Empty;
			var et = DateTime.Now;
			// The date comes from the current clock, so a call on a later day yields a different
			// name.
			logFileBaseName = string.Format("{0:0000}{1:00}{2:00}_Operation", et.Year, et.Month, et.Day);
			logFileBaseName = (bkupCount <= 0) ?
				string.Format("{0}.log", logFileBaseName) : string.Format("{0}-{1:000}.log", logFileBaseName, bkupCount);
			// For backup 3 this gives <dir>\OpeLog\yyyyMMdd_Operation-003.log; for 0 or less,
			// <dir>\OpeLog\yyyyMMdd_Operation.log.
			return FileUtil.JoinPathName(FileUtil.JoinPathName(dir, "OpeLog"), logFileBaseName);
		}

		private FileStream currentLogFileStream;
		private StreamWriter currentLogWriter;
		private int currentMaxBackupCount;
		private bool isWithProcessId;
		private bool isWithDateTime;
		private StringBuilder wBuff = new StringBuilder(512);

		private void OpenLogFile() {
			if (currentLogWriter != null) {
				return;
			}
			// Opens in append mode so existing content is kept; FileShare.Read lets other
			// processes read while the file is being written.
			currentLogFileStream = new FileStream(currentLogFilePath, FileMode.Append, FileAccess.Write,
				FileShare.Read, buffSize, FileOptions.None);
			currentLogWriter = new StreamWriter(currentLogFileStream, Encoding.UTF8, buffSize);
			currentLogWriter.AutoFlush = isStreamAutoFlush;
		}

		private int buffSize = 5120;                    //StreamBufferSize
		private int maxBackupCount = 10;
		private int maxFileSize = 5242880;
		private int maxBackupDay = 1095;

		private bool IsOverMaxFileSize() {
			return currentLogFileStream.Length > maxFileSize;
		}

		private void RunCleaningThread() {
			// No cleanup thread is started while installing.
			if (NcManager.StartupMode == NcManager.StartupModeType.Installing) {
				return;
			}
			NcManager.RunThread("LogCleaning", CleaningLogFile);
		}
		private void CleaningLogFile() {
			// Waits 120 or 60 seconds before cleaning, depending on the startup mode.
			if (NcManager.IsRunMainProgramComponent) {
				Thread.Sleep(120 * 1000);
			} else {
				Thread.Sleep(60 * 1000);
			}
			lock (logOperateLock) {
				var logDir = System.IO.Path.GetDirectoryName(currentLogFilePath);
				// Removes backups numbered from currentMaxBackupCount down to maxBackupCount, e.g.
				// 12 down to 10 when the limit is 10.
				if (maxBackupCount < currentMaxBackupCount) {
					for (int j = currentMaxBackupCount; j >= maxBackupCount; j--) {
						var path = MakeLogFileName(System.IO.Path.GetDirectoryName(logDir), j);
						if (FileUtil.ExistFile(path)) DeleteFile(path);
					}
				}

				// Selects operation .log files whose last write time is at least maxBackupDay
				// days back.
				FileFilter backupFileFilter = new FileNameFilter("*_Operation*.log")
					.And(new FileTimeFilter(FileTimeComparison.LastWriteTime, null, DateTime.Now.Add(-maxBackupDay, DateTimeField.Day)));
				// Deletes files matching *_Operation*.log whose last write time is older than
				// maxBackupDay days.
				foreach (var fi in new DirectoryInfo(logDir).GetFiles(backupFileFilter)) {
					DeleteFile(fi.FullName);
				}
			}
		}

		private readonly object logOperateLock = new object();
		/// <summary>
		/// Counts calls since the last size check; reset to 0 whenever a check runs.
		/// </summary>
		private volatile int currentWriteLineCount = 0;

		private void ReplaceLogFile() {
			// Closes the current file before it is renamed to backup 1.
			Dispose();
			var logDir = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(currentLogFilePath));
			lock (logOperateLock) {
				// Example: with limit 2 and 5 backups, backups 5 to 2 are deleted and the count
				// becomes 1; with limit 10 and 10 backups, only -010 is deleted and the count
				// becomes 9.
				if (maxBackupCount < currentMaxBackupCount) {
					for (int j = currentMaxBackupCount; j >= maxBackupCount; j--) {
						DeleteFile(MakeLogFileName(logDir, j));
					}
					currentMaxBackupCount = maxBackupCount - 1;
				} else if (maxBackupCount == currentMaxBackupCount) {
					DeleteFile(MakeLogFileName(logDir, currentMaxBackupCount));
					currentMaxBackupCount--;
				}
				// Renames from the highest number down so no target is overwritten, e.g. 3→4, 2→3,
				// 1→2, then the base file →1.
				for (int j = currentMaxBackupCount; j >= 0; j--) {
					var fromPath = MakeLogFileName(logDir, j);
					var toPath = MakeLogFileName(logDir, j + 1);
					MoveFile(fromPath, toPath);
				}
				currentMaxBackupCount++;
				currentLogFilePath = MakeLogFileName(logDir, 0);
			}
			OpenLogFile();
			// Runs after reopening, so its output goes into the new file.
			OpeLogManager.WriteContinueComments();
		}

		// リネーム・削除時のエラーは普通のことなので何もしない
		private void DeleteFile(string f) {
			MethodBase med = MethodInfo.GetCurrentMethod();
			try {
				FileUtil.DeleteFile(f);
			} catch (Exception) {
			}
		}

		// リネーム・削除時のエラーは普通のことなので何もしない
		private void MoveFile(string srcPath, string dstPath) {
			MethodBase med = MethodInfo.GetCurrentMethod();
			try {
				FileUtil.MoveFile(srcPath, dstPath);
			} catch (Exception) {
			}
		}

		private string currentLogFilePath;
		private int lineCountOfFileSizeCheck = 1;
		private bool isStreamAutoFlush = false;
		private string logPropertyName = null;
		private bool isPrecisionSwitch = false;
	}

}
