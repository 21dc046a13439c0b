/*
 * Sets up and runs the process-wide log pipeline. Initialize reads log.properties, builds the
 * configured writers, loads level, layer, cache and text-filter settings, writes a start banner
 * and may start a background flush thread. WriteLog and WriteExceptionLog check the level and
 * layer, then pass the entry to RequestWriteLogData. That method either writes at once under
 * flushLock or queues the entry in a synchronized queue. FlushAll drains the queue to every
 * writer. It runs when the queue passes the sweep threshold, on each interval of RunManage, on
 * Flush, and on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

using Melvato.Util;
using Melvato.Util.Filter;

namespace Melvato.Common
{
	/// <summary>
	/// ログ出力管理クラス
	/// </summary>
	internal class LogManager : NcObject, ILoggingMechanism
	{
		#region CLASS HATTRIBUTE

		//==============================================================================
		static LogManager()
		{
			// The static constructor runs before any static member is used, so these fixed
			// messages are registered before the first property lookup or write.
			NcFixedMessage.AddMessage("LogManager-Error",	"ログ出力機構で異常が発生しました。", "Error occurred in the log output mechanism. ", "日誌輸出機構發生異常。", "日志输出结构发生异常。");
			NcFixedMessage.AddMessage("LogManager-End", "ログ出力機構を停止します。", "Stopping the log output mechanism. ", "停止日誌輸出機構。", "日志输出结构已停止。");
        }

		#endregion

		#region PROPERTY METHOD / API

		//--------------------------------------------------------------------------
		/// <summary>
		/// 指定したキーが存在するかどうか確認する。
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>存在する場合はtrue</returns>
		//--------------------------------------------------------------------------
		public static bool ContailsKey(string key)
		{
			// A key counts as present whenever the config returns a non-null value. This goes
			// through the static LogConfigFile, so it needs logMgr to be set by Initialize.
			return LogConfigFile.GetProperty(key) != null;
		}
		//--------------------------------------------------------------------------
		/// <summary>
		///  指定のキーのプロパティを取得
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>プロパティ値</returns>
		//--------------------------------------------------------------------------
		public static string GetLogProperty(string key)
		{
			string val = LogConfigFile.GetProperty(key);
			// A missing key returns null unchanged; only values that exist are passed through
			// macro expansion.
			if (val == null) return val;
			return NcEnvironment.ExpandMacro(val);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		///  指定のキーのプロパティを取得
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="defValue">未登録時デフォルト値</param>
		/// <returns>プロパティの値</returns>
		//--------------------------------------------------------------------------
		public static bool GetLogPropertyAsBool(string key, bool defValue)
		{
			// The value is read straight from the config file and is not passed through
			// NcEnvironment.ExpandMacro here, unlike GetLogProperty.
			return LogConfigFile.GetPropertyAsBool(key, defValue);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		///  指定のキーのプロパティを取得
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="defValue">未登録時デフォルト値</param>
		/// <returns>プロパティの値</returns>
		//--------------------------------------------------------------------------
		public static int GetLogPropertyAsInt(string key, int defValue)
		{
			return LogConfigFile.GetPropertyAsInt(key, defValue);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		///  指定のキーのプロパティを取得
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="defValue">未登録時デフォルト値</param>
		/// <returns>プロパティの値</returns>
		//--------------------------------------------------------------------------
		public static int GetLogPropertyAsByteUnit(string key, int defValue)
		{
			// Goes through GetLogProperty, so macros are expanded before the byte-unit symbol is
			// parsed; a missing key returns defValue without parsing.
			string value = GetLogProperty(key);
			if (value == null) return defValue;
			return NumberUtil.ToIntAsByteUnitSymbol(value, defValue);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログプロパティファイル参照用
		/// すぐに設定前に出力が行われるとnullと成り、ログ出力機構が動く前にここへ到達する可能が有る
		/// </summary>
		/// <returns>プロパティファイル</returns>
		//--------------------------------------------------------------------------
        public static PropertyConfigFile LogConfigFile {
            // Reads the instance field of the static logMgr. It is null before Initialize runs,
            // and stays null if log.properties was not found.
            get { return logMgr.logConfigFile; }
        }

        #endregion


        public static void WriteContinueComments()
        {
            // Before Initialize has assigned logMgr there is nothing to write to, so the call is a
            // no-op.
            if (logMgr == null) return;
            logMgr.WriteLogBoard(false);
        }
        /// <summary>
        /// Set by Initialize to the instance being initialized. Every static accessor and
        /// AvailabilityLogging read this field, so the last instance initialized wins.
        /// </summary>
        static LogManager logMgr;

        /// <summary>
        /// Captured once in Initialize and stamped on every LogData entry built by WriteLog.
        /// </summary>
        string appProductName = string.Empty;
        string appProgramName = string.Empty;
        int appProcessId;

        /// <summary>
        /// Stays null when log.properties is missing, because Initialize returns before creating
        /// it.
        /// </summary>
        PropertyConfigFile logConfigFile;
        /// <summary>
        /// Used only as the initial capacity of the queue, after being constrained to 1..10000.
        /// </summary>
        int cacheSize = 2000;
        /// <summary>
        /// Queue length that triggers a non-forced drain. A value of 0 or less turns off caching,
        /// and each entry is then written directly under flushLock.
        /// </summary>
        int cacheSweep = 1000;
        /// <summary>
        /// Holds a mix of LogData objects and preformatted strings; writeLog handles each kind
        /// separately.
        /// </summary>
        Queue logCache;

        /// <summary>
        /// Volatile because the RunManage thread and callers read it. It stays false until the very
        /// end of Initialize and goes false again in Dispose.
        /// </summary>
        volatile bool aliveLogging;
        /// <summary>
        /// Serializes direct writes, queue draining and writer flushes, so lines from different
        /// threads do not interleave inside a writer.
        /// </summary>
        readonly object flushLock = new object();
        List<ILogWriter> writerList = new List<ILogWriter>();

        /// <summary>
        /// These level switches stay false unless Initialize reaches the level section. When it
        /// does not, ValidLogLevel rejects every kind.
        /// </summary>
        bool validCritical;
        bool validError;
        bool validWarning;
        bool validInformation;
        bool validTrace;
        bool validDebug;
        bool validException;

        /// <summary>
        /// When null, LogData objects go to the writers as-is; otherwise they are turned into text
        /// and only matching text is written.
        /// </summary>
        TextFilter textFilter = null;

        /// <summary>
        /// Counts every FlushAll call. FlushAll uses it to flush writers on every seventh
        /// non-forced drain.
        /// </summary>
        volatile int flushCount;
        /// <summary>
        /// Milliseconds between background flushes; Initialize overwrites it from a value given in
        /// seconds.
        /// </summary>
        int intervalTime = 60000;

        /// <summary>
        /// ログ出力機構初期化
        /// </summary>
        public void Initialize()
        {
            // Assigned first, so the static property accessors used below, such as ContailsKey
            // inside propertyKey, already resolve to this instance.
            logMgr = this;

            // アプリケーションのプロセスＩＤ
            appProductName = NcEnvironment.AppProductName;
            appProgramName = NcEnvironment.AppProgramName;
            appProcessId = ProcessUtil.GetCurrentProsessID();

            // 出力機構の個別プロパティファイル
            string propFile = NcEnvironment.MakeEnvironmentFilePath("log.properties");
            // Without the file, Initialize stops here: there are no writers, no queue and no level
            // switches, and aliveLogging stays false.
            if (!FileUtil.ExistFile(propFile))
            {
                NcUtilLogger.Error(null, "ログプロパティファイル({0})がありません。", propFile);
                return;
            }
            // 出力製品個別のログ設定情報ファイル
            logConfigFile = new PropertyConfigFile("Logging Config File");
            logConfigFile.LoadProperty(propFile);

            // ログ出力のキャッシュサイズ
            cacheSize = new Range<int>(1, 10000).Constraints(
                logConfigFile.GetPropertyAsInt(propertyKey("Flush", appProgramName, "Cache.Size"), cacheSize));
            // ログ出力を抑止するキャッシュすべきログの数
            cacheSweep = new Range<int>(0, cacheSize).Constraints(
                logConfigFile.GetPropertyAsInt(propertyKey("Flush", appProgramName, "Cache.Sweep"), cacheSweep));
            // cacheSweep was constrained to 0..cacheSize. The Queue can still grow past its
            // initial capacity; what keeps it small is the drain in RequestWriteLogData.
            logCache = Queue.Synchronized(new Queue(cacheSize));

            // ログ出力機能初期化
            foreach (string name in logConfigFile.GetPropertyAsArray(propertyKey("Writers", appProgramName, null), ","))
            {
                // Each comma-separated name from the Writers key is handled on its own. A failing
                // writer is reported and skipped, and the rest are still created.
                try
                {
                    // An unknown writer type yields null from CreateLogWriter and is not added
                    // to the list.
                    ILogWriter lw = CreateLogWriter(name);
                    if (lw != null) AddLogWriter(lw);
                }
                catch (Exception ex)
                {
                    NcUtilLogger.Error(null, "ログライター({0})の初期化に失敗：{1} {2}", name, StringUtil.GetClassName(ex), ex.Message);
                    NcUtilLogger.Write(ex);
                }
            }
            // With no writer, Initialize returns before the level section, so every level stays
            // off and aliveLogging stays false.
            if (writerList.Count <= 0)
            {
                NcUtilLogger.Warning(null, "有効なログ出力機能は指定されていない。");
                return;
            }

            // ログ出力指定
            validLayer = logConfigFile.GetPropertyAsInt(propertyKey("LogLevel", appProgramName, "Layer"), 5);
            // Defaults: Critical, Error, Warning, Information and Exception are on, while Trace
            // and the debug switch (read from key HDebug) are off. The layer threshold read just
            // above defaults to 5.
            validCritical = logConfigFile.GetPropertyAsBool(propertyKey("LogLevel", appProgramName, "Critical"), true);
            validError = logConfigFile.GetPropertyAsBool(propertyKey("LogLevel", appProgramName, "Error"), true);
            validWarning = logConfigFile.GetPropertyAsBool(propertyKey("LogLevel", appProgramName, "Warning"), true);
            validInformation = logConfigFile.GetPropertyAsBool(propertyKey("LogLevel", appProgramName, "Information"), true);
            validTrace = logConfigFile.GetPropertyAsBool(propertyKey("LogLevel", appProgramName, "Trace"), false);
            validDebug = logConfigFile.GetPropertyAsBool(propertyKey("LogLevel", appProgramName, "HDebug"), false);
            validException = logConfigFile.GetPropertyAsBool(propertyKey("LogLevel", appProgramName, "Exception"), true);

            // Trace出力指定されていたらNcLog.Traceの行番号取り出し機能指定
            if (validTrace)
            {
                // This is set only when Trace is on and is never reset here.
                LogData.IsOutputMethod = true;
            }

            // ログ出力開始
            WriteLogBoard(true);

            // The value is given in seconds: the default 60 becomes 60000 ms, and 0 or a negative
            // value means no background thread. aliveLogging is still false at this point, so the
            // banner's closing Flush drained nothing; with caching on, the banner lines stay
            // queued until the first flush after Initialize ends.
            intervalTime = logConfigFile.GetPropertyAsInt(propertyKey("Flush", appProgramName, "IntervalSecond"), 60) * 1000;
            if (intervalTime > 0)
            {
                // A background thread, so it does not keep the process alive. RunManage sleeps
                // before its first flush, so it does not drain before aliveLogging is set.
                new Thread(RunManage) { IsBackground = true }.Start();
                NcUtilLogger.Trace(null, "NFW: NcLogger LogManage Thread Started.");
            }

            // 出力対象テキスト指定
            try
            {
                // Filters are combined left to right. A plain entry is joined with Or, and an
                // entry starting with "~" is negated and joined with And. For example, "A,~B,C"
                // becomes (A And Not B) Or C. Empty entries are skipped.
                foreach (string text in logConfigFile.GetPropertyAsArray(propertyKey("Flush", appProgramName, "Filter"), ",")) {
                    if (string.IsNullOrEmpty(text)) continue;
                    if (textFilter == null) {
                        if (text.StartsWith("~")) {
                            textFilter = new PlaneTextFilter(text.Substring(1)).Not();
                        } else {
                            textFilter = new PlaneTextFilter(text);
                        }
                    } else {
                        if (text.StartsWith("~")) {
                            textFilter = textFilter.And(new PlaneTextFilter(text.Substring(1)).Not());
                        } else {
                            textFilter = textFilter.Or(new PlaneTextFilter(text));
                        }
                    }
                }
            } catch {
                // Any error while building the filter drops filtering completely, so all LogData
                // is written.
                textFilter = null;
            }

            // Set last, so FlushAll drains the queue only after writers, levels and the filter are
            // in place.
            aliveLogging = true;
            NcUtilLogger.Trace(null, "ログ出力機能初期化完了");
        }

        /// <summary>
        /// For example, typeName Flush, app Svc and key Cache.Size first tries
        /// Logger.Flush.Svc.Cache.Size. If that key is absent, it falls back to
        /// Logger.Flush.Cache.Size. A null or empty key gives Logger.Writers.Svc, with
        /// Logger.Writers as the fallback.
        /// </summary>
        private string propertyKey(string typeName, string appName, string key)
        {
            // パターン１）<typeName>.<appName>.<key>
            string pattern1 = string.IsNullOrEmpty(key) ? string.Format("Logger.{0}.{1}", typeName, appName) : string.Format("Logger.{0}.{1}.{2}", typeName, appName, key);
            if (ContailsKey(pattern1)) { return pattern1; }
            // Replace removes every occurrence of "." + appName in the key, not only the segment
            // after typeName.
            return pattern1.Replace("." + appName, "");
        }

        /// <summary>
        /// トレース用情報格納
        /// </summary>
        public void TraceInformation()
        {
            // Writers are asked to record trace information only when Trace or the debug level is
            // on.
            if (validTrace || validDebug)
            {
                foreach (ILogWriter writer in writerList)
                {
                    writer.TraceInformation();
                }
            }
        }

		#region 出力有無判別

		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力制御
		/// </summary>
		/// <returns>出力制御コード</returns>
		//--------------------------------------------------------------------------
		public int LogManagementCode
		{
            get
            {
				// Packs the settings into one int: the layer in the low bits, one flag bit per
				// level, and 0x36 in the top byte as a marker. With the defaults (layer 5;
				// Critical, Error, Warning, Information and Exception on) the result is
				// 0x3604F005.
				int flag = validLayer;
				if (validCritical) flag |= 0x00001000;
				if (validError) flag |= 0x00002000;
				if (validWarning) flag |= 0x00004000;
				if (validInformation) flag |= 0x00008000;
				if (validTrace) flag |= 0x00010000;
				if (validDebug) flag |= 0x00020000;
				if (validException) flag |= 0x00040000;
				flag |= 0x36000000;
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcCom] ログ出力コードの取得={0:X8}", flag);
                return flag;
            }
            set
			{
                // 外部変更コード取得
                int flag = value;
				// A code whose top byte is not 0x36 is ignored without any change or message.
				if ((flag & 0xFF000000) != 0x36000000) return;          // err
                // Only the low 8 bits carry the layer, so a value round-trips from the getter only
                // when the layer is 0..255.
                validLayer = flag & 0xFF;
                validCritical = (flag & 0x00001000) != 0;
                validError = (flag & 0x00002000) != 0;
                validWarning = (flag & 0x00004000) != 0;
                validInformation = (flag & 0x00008000) != 0;
                validTrace = (flag & 0x00010000) != 0;
                validDebug = (flag & 0x00020000) != 0;
                validException = (flag & 0x00040000) != 0;
                NcLogger.Information(MethodBase.GetCurrentMethod(), "[NcCom] ログ出力コードを {0:X8} に変更", flag);
            }
		}
        //--------------------------------------------------------------------------
        /// <summary>
        /// ログ出力管理判定
        /// </summary>
        /// <param name="layer">ログ階層情報</param>
        /// <returns>ログ出力判定応答</returns>
        //--------------------------------------------------------------------------
        public bool ValidLogLayer(int layer)
        {
            // This is a minimum threshold: with validLayer 5, layer 5 and above pass and layer 4
            // is dropped.
            return layer >= validLayer;
        }
        //--------------------------------------------------------------------------
        /// <summary>
        /// ログ出力管理判定
        /// </summary>
        /// <param name="kind">出力レベル</param>
        /// <returns>ログ出力判定応答</returns>
        //--------------------------------------------------------------------------
        public bool ValidLogLevel(LogKind kind)
		{
            // Access shares the Trace switch, and FlowStart and FlowEnd share the debug switch;
            // any other kind is rejected.
            switch (kind)
            {
                case LogKind.Critical:
                    return validCritical;
                case LogKind.Error:
                    return validError;
                case LogKind.Warning:
                    return validWarning;
                case LogKind.Information:
                    return validInformation;
                case LogKind.Trace:
                case LogKind.Access:
                    return validTrace;
                case LogKind.Debug:
                case LogKind.FlowStart:
                case LogKind.FlowEnd:
                    return validDebug;
                case LogKind.Exception:
                    return validException;
                default:
                    return false;
            }
		}
		#endregion

		#region （外部利用）NcLoggerから各ログ出力機能へのアクセス
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力機構ライターへの全ログデータの送出
		/// </summary>
		/// <param name="layer">ログ階層</param>
		/// <param name="kind">ログ種別</param>
		/// <param name="curObj">呼出しインスタンス [null許可]</param>
		/// <param name="mb">クラスメソッドのインスタンス [null許可]</param>
		/// <param name="fmt">書式文字列</param>
		/// <param name="args">引数</param>
		//--------------------------------------------------------------------------
		public void WriteLog(int layer, LogKind kind, object curObj, MethodBase mb, string fmt, params object[] args)
		{
			// 出力できる種別かチェックする。
			if (!ValidLogLevel(kind)) return;
            // Both checks run before a LogData is taken, so filtered-out calls build no entry.
            if (!ValidLogLayer(layer)) return;

            // ログ出力対象ログの生成
            LogData data = LogData.GetLogDataInstance();
            // Method information wins when given. Otherwise the module and class come from curObj
            // and the method name is null; with both null, all three are null.
            if (mb != null) {
                data.SetLogData(layer, kind,
                    appProductName, appProgramName, mb.Module.Name, mb.DeclaringType.Name, mb.Name, appProcessId, ProcessUtil.GetCurrentThreadID(), fmt, args);
            } else {
                data.SetLogData(layer, kind,
                    appProductName, appProgramName, curObj!=null ? curObj.GetType().Module.Name : null, curObj != null ? curObj.GetType().Name : null, null, appProcessId, ProcessUtil.GetCurrentThreadID(), fmt, args);
            }
            // 記録要求
            RequestWriteLogData(data);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログメッセージ文字列取得
		/// </summary>
		/// <param name="mess">出力メッセージ</param>
		//--------------------------------------------------------------------------
		public void WriteExceptionLog(int layer, Exception e)
		{
			// Uses an empty message, so no origin line appears in the detailed block.
			WriteExceptionLog(layer, string.Empty, e);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログメッセージ文字列取得
		/// </summary>
		/// <param name="mess">出力メッセージ</param>
		//--------------------------------------------------------------------------
		public void WriteExceptionLog(int layer, string mess, Exception e)
		{
			// Two records are produced. The first is a one-line summary through WriteLog, which
			// the Exception level and the layer can suppress. The second is the detailed block,
			// sent as a string through RequestWriteLogData, which does not check the level or the
			// layer.
			WriteLog(layer, LogKind.Exception, null, null, "[例外発生] {0} {1} {2}",
				mess, StringUtil.GetClassName(e),CheckAndMakeLineString(e.Message));

			// Level 1 is the top indentation; inner exceptions are added at deeper levels by
			// recursion.
			string data = MakeWriteExceptionLog(1, layer, mess, e);

			RequestWriteLogData(data);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログメッセージ文字列取得
		/// </summary>
		/// <param name="mess">出力メッセージ</param>
		//--------------------------------------------------------------------------
		public string MakeWriteExceptionLog(int level, int layer, string mess, Exception e)
		{
			StringBuilder sb = new StringBuilder();
			// Each line starts with "!  " followed by the indent string repeated level times, for
			// example twice at level 2.
			MakeMessageLine(level, sb, "<<< 例外が発生しました [{0}] >>>", DateUtil.GetCurrentDateTimeString());
            // The origin message appears only at top level, so the recursive blocks for inner
            // exceptions, which run at level 3 and deeper, do not repeat it.
            if (level <= 1 && StringUtil.IsNotNull(mess))
            {
                MakeMessageLine(level, sb, " @発生元内容      ：{0:D4}", mess);
            }
            MakeMessageLine(level, sb, " @スレッド        ：{0:D4}", ProcessUtil.GetCurrentThreadID());
            MakeMessageLine(level, sb, " @例外名          ：{0}", StringUtil.GetClassName(e));
			MakeMessageLine(level, sb, " @内容            ：{0}", CheckAndMakeLineString(e.Message));
			// These checks are independent, not else-if. A Win32Exception also gets the
			// ExternalException line, and a SocketException, which derives from Win32Exception,
			// gets all three lines.
			if (e is System.Net.Sockets.SocketException) {
				MakeMessageLine(level, sb, " @Socket Error    ：{0}", ((System.Net.Sockets.SocketException)e).SocketErrorCode);
			}
            if (e is System.ComponentModel.Win32Exception) {
                MakeMessageLine(level, sb, " @Win32 Error     ：{0}", ((System.ComponentModel.Win32Exception)e).NativeErrorCode);
            }
            if (e is System.Runtime.InteropServices.ExternalException) {
                MakeMessageLine(level, sb, " @Error Code      ：{0}", ((System.Runtime.InteropServices.ExternalException)e).ErrorCode);
            }
            if (e is System.Net.Mail.SmtpException) {
                MakeMessageLine(level, sb, " @Status Code      ：{0}", ((System.Net.Mail.SmtpException)e).StatusCode);
            }
            MakeMessageLine(level, sb, " @発生モジュール  ：{0}", CheckAndMakeLineString(e.Source));
			// A null TargetSite is shown as an empty value instead of throwing.
			MakeMessageLine(level, sb, " @発生メソッド    ：{0}", e.TargetSite == null ? "" : CheckAndMakeLineString(e.TargetSite.ToString()));
			if (e.StackTrace != null) {
				// The first stack line sits next to the label; the following lines are indented to
				// line up under it.
				string[] stackLines = e.StackTrace.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
				MakeMessageLine(level, sb, " @スタックトレース：{0}", stackLines[0]);
				for (int i = 1; i < stackLines.Length; i++) {
					MakeMessageLine(level, sb, "                    {0}", stackLines[i]);
				}
			}
			if (e.InnerException != null) {
				MakeMessageLine(level, sb, " @発生元例外");
				// Each nested exception is indented two levels deeper, and the recursion continues
				// until InnerException is null.
				sb.Append(MakeWriteExceptionLog(level + 2, layer, mess, e.InnerException));
			}
			return sb.ToString();
		}
		private void MakeMessageLine(int level, StringBuilder sb, string fmt, params object[] args)
		{
			sb.Append("!  ");
			sb.Append(StringUtil.MakeString("  ", level));
			// An empty format still produces a line containing only the prefix.
			if (string.IsNullOrEmpty(fmt)) {
				// nothingto do
			} else if (args == null || args.Length < 1) {
				// Without arguments the format is appended literally, so braces in it are not
				// parsed as placeholders.
				sb.Append(fmt);
			} else {
				sb.AppendFormat(fmt, args);
			}
			sb.AppendLine();
		}
		private string CheckAndMakeLineString(string s)
		{
			// hint : 出力をキャッシュしているので複数行だとキャッシュチェックでひっかかってしまう。
			if (string.IsNullOrEmpty(s)) return s;
			// A message such as "a" + NewLine + "b" becomes "a b"; other line-break sequences are
			// left as they are.
			return s.Replace(Environment.NewLine, " ");
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力機構への書き込み。
		/// </summary>
		/// <param name="mess">ログメッセージ</param>
		//--------------------------------------------------------------------------
		public void WriteLog(string mess)
		{
			// Raw strings skip the level checks, the layer checks and the text filter.
			RequestWriteLogData(mess);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力機構への書き込み。
		/// </summary>
		/// <returns>true:有効</returns>
		//--------------------------------------------------------------------------
		public bool AvailabilityLogging()
		{
			// Checks the static instance but this instance's aliveLogging flag; both are needed to
			// report logging as usable.
			return logMgr != null && aliveLogging;
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// すべてのログ出力機能に対してフラッシュの要求
		/// </summary>
		//--------------------------------------------------------------------------
		public void Flush()
		{
			// Forced, so the writers are flushed even when the queue was already empty.
			FlushAll(true);
		}
        //--------------------------------------------------------------------------
        /// <summary>
        /// ログ出力種別が出力対象かどうかの判定
        /// </summary>
        /// <param name="k">ログ出力種別</param>
        /// <returns>true：出力対象</returns>
        //--------------------------------------------------------------------------
        public bool Valid(LogKind k)
		{
			// Checks only the level; the layer is not considered.
			return ValidLogLevel(k);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// 開放
		/// </summary>
		//--------------------------------------------------------------------------
		public void Dispose()
		{
			// 開放処理では強制的にフラッシュする
			FlushAll(true);

			// Cleared after the final forced flush. From here on FlushAll returns -1 and no longer
			// drains the queue.
			aliveLogging = false;
            foreach (ILogWriter lw in writerList)
            {
                // Each writer is disposed and the list is emptied, so later direct writes reach no
                // writer.
                lw.Dispose();
            }
            writerList.Clear();
        }
		#endregion
		#region (private 操作関連) ログ出力機構への外部からの操作を処理する実装群

		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力クラスの生成
		/// </summary>
		/// <param name="name">出力機能名称</param>
		//--------------------------------------------------------------------------
		private ILogWriter CreateLogWriter(string name)
		{
			// Only the value Textfile, compared without regard to case, under key
			// Logger.<name>.LogWriter creates a writer.
			if (string.Compare(logConfigFile.GetProperty(string.Format("Logger.{0}.LogWriter", name)), "Textfile", StringComparison.OrdinalIgnoreCase) == 0) {
				return new TextfileLogWriter(name);
			}
			return null;
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力クラスの追加
		/// </summary>
		/// <param name="lw">ログ出力クラス</param>
		//--------------------------------------------------------------------------
		private void AddLogWriter(ILogWriter lw)
		{
			writerList.Add(lw);
		}
		#endregion
		#region (private) 内部情報関連

		/// <summary>
		/// Default layer threshold; Initialize and the LogManagementCode setter overwrite it.
		/// </summary>
		private int validLayer = 5;

		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力機構の管理を行うスレッド
		///		指定間隔毎にFlushAllを呼び出す処理。
		/// </summary>
		//--------------------------------------------------------------------------
		private void RunManage()
		{
            // Guards against the thread being started with a disabled interval.
            if (intervalTime <= 0) return;

            // フラッシュ処理でエラーとなった際のリトライを指定
			int alerts = 0;
			// The failure counter is never reset, so failures add up over the thread's life. With
			// the default 3, the thread ends on its fifth failure: the first four raise alerts to
			// 4, and the fifth sees 4 > 3.
			int retry = logConfigFile.GetPropertyAsInt(propertyKey("Flush", appProgramName, "RetryCount"), 3);
			for (; ; )
			{
				try
				{
                    Thread.Sleep(intervalTime);
                }
				catch (ThreadAbortException)
				{
					// Cancels the abort so the thread can decide for itself whether to keep
					// running.
					Thread.ResetAbort();
					if (!AvailabilityLogging()) break;
					if (alerts > retry) break;
					alerts++;
				}
				catch (Exception)
				{
					// Any failure ends the thread once logging is no longer available.
					if (!AvailabilityLogging()) break;
					if (alerts > retry) break;
					alerts++;
				}

				try
				{
                    // Forced, so each interval also flushes the writers, even when nothing was
                    // queued.
                    FlushAll(true);
				}
				catch (ThreadAbortException)
				{
					Thread.ResetAbort();
					if (!AvailabilityLogging()) break;
					if (alerts > retry) break;
					alerts++;
				}
				catch (Exception)
				{
					if (!AvailabilityLogging()) break;
					if (alerts > retry) break;
					alerts++;
				}
			}
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログの出力制御(LogDataオブジェクト向け)
		/// </summary>
		/// <param name="data">出力データ</param>
		//--------------------------------------------------------------------------
		private void RequestWriteLogData(LogData data)
		{
			// Write-through mode: the entry goes to the writers under the lock at once, and no
			// writer flush is requested.
			if (cacheSweep <= 0) {
				lock (flushLock) {
					writeLog(data);
				}
				return;
			}
			// キャッシュ数を制御
			if (logCache.Count > cacheSweep) FlushAll(false);
			logCache.Enqueue(data);
            return;
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログの出力制御(繰り返し用)
		/// </summary>
		/// <param name="data">出力データ</param>
		//--------------------------------------------------------------------------
		private void RequestWriteLogData(string mess)
		{
			// Same path as the LogData overload; strings are also queued or written without level
			// or filter checks.
			if (cacheSweep <= 0) {
				lock (flushLock) {
					writeLog(mess);
				}
				return;
			}
			// キャッシュ数を制御
			if (logCache.Count > cacheSweep) FlushAll(false);
			logCache.Enqueue(mess);
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// フラッシュ回数をカウントアップ
		/// </summary>
		//--------------------------------------------------------------------------
		private void CountUpFlushCount()
		{
			// カウントが最大値をオーバーする場合は初期化してからインクリメント。
			if (flushCount >= int.MaxValue) flushCount = 0;
			// Increments after the reset at int.MaxValue so the counter never overflows; the value
			// only feeds the every-seventh check in FlushAll.
			flushCount++;
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// キャッシュデータをログライターに出力
		/// </summary>
		/// <param name="forced">強制的にフラッシュするか？</param>
		//--------------------------------------------------------------------------
		private int FlushAll(bool forced)
		{
			// Returns the number of entries written, or -1 when logging is not alive.
			int count = 0;
            // Counted before the lock, so every call, forced or not, moves the seven-step cycle.
            CountUpFlushCount();
            lock (flushLock)
            {
                for (;;)
                {
                    try
                    {
                        // Draining stops as soon as logging is no longer alive, leaving the rest
                        // of the queue unwritten.
                        if (!aliveLogging) break;
                        if (logCache.Count <= 0) break;
                        object data = logCache.Dequeue();
                        // A null entry ends the drain for this call.
                        if (data == null) break;
                        writeLog(data);
                        count++;
                    }
                    catch (InvalidOperationException)
                    {
                        // Dequeue on an empty queue throws this, so it is treated as the end of
                        // the queue.
                        break;
                    }
                }
            }

			if (!aliveLogging) return -1;
			// A non-forced drain flushes writers only when it wrote something and the counter is a
			// multiple of 7. For example, count 3 with flushCount 14 flushes, while flushCount 15
			// does not.
			if (forced) {
				flushLog();
			} else if (count > 0 && flushCount % 7 == 0) {
				// 7回に１度ファイルをフラッシュする（強制フラッシュされていない場合）
				flushLog();
			}
			return count;
        }
        //--------------------------------------------------------------------------
        /// <summary>
        /// ログ出力機構のフラッシュ要求
        /// </summary>
        //--------------------------------------------------------------------------
        private void flushLog()
        {
            // Takes the same lock as writes, so a writer is never flushed in the middle of a
            // write.
            lock (flushLock)
            {
                foreach (ILogWriter lw in writerList)
                {
                    lw.Flush();
                }
            }
        }
        //--------------------------------------------------------------------------
        /// <summary>
        /// ログ出力機構への書き込み。
        /// </summary>
        /// <param name="logData">ログデータ</param>
        //--------------------------------------------------------------------------
        private void writeLog(object logData)
        {
			// Every entry goes to every writer in list order.
			foreach (ILogWriter lw in writerList) {
                if (logData is LogData) {
                    if (textFilter == null) {
                        lw.Write((LogData)logData);
                    } else {
                        // With a filter active, the entry is turned into text and only matching
                        // text is written, as a string rather than as LogData.
                        string text = ((LogData)logData).ToString();
                        if (((IFilter<string>)textFilter).Match(text)) {
                            lw.Write(text);
                        }
                    }
				} else if(logData is string) {
					// Strings such as banners and exception blocks are written without being
					// checked against the filter; other object types are ignored.
					lw.Write((string)logData);
				}
			}
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力を行う初めのログをネーム情報を記録
		///     初回起動時は "=="、継続時は "> " で境界線を出力する
		/// </summary>
		//--------------------------------------------------------------------------
		private void WriteLogBoard(bool isStart)
		{
			OsClassification osv = OsInformation.GetOsClassification();
            string prodVersion = "?.?.?.?";
            try {
                // The version comes from the file named by BaseDirectory plus FriendlyName. If
                // that file is not found, the placeholder "?.?.?.?" is kept.
                prodVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(FileUtil.JoinPathName(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName)).FileVersion;
            } catch (FileNotFoundException) {
                // ignore
            }
            // A continuation banner gets a lead line and uses "> " borders instead of "==".
            if (!isStart) WriteLog("  Continuation...");
            WriteBorderLine(isStart ? "==" : "> ");
            // All banner lines go through WriteLog(string), so they are written whatever the level
            // settings.
            WriteLine("  Program Name        : {0} [{1}] ; {2} ; {3} ; {4} (0x{5:X8}) ; PID={6}, Startup={7}",
				AppDomain.CurrentDomain.FriendlyName, prodVersion, appProductName, appProgramName, NcManager.GetComponentName(), (long)(int)NcManager.RunComponent, appProcessId, ProcessUtil.GetCurrentProsess().StartTime);
			WriteLine("  Information         : PC={0}, Domain={1}, User={2} (Auth:{3})",
				Environment.MachineName, Environment.UserDomainName, Environment.UserName, UserInformation.CurrentUser().IsAdministrators ? "Admin Authority" : "General");
            WriteLine("      ( OS, Process ) : {0} / Ver={1}.{2}.{3}({4}), SP={5}.{6}, Build={7}, CPU={8};{9}{10}, .Net={11}, Auth={12}",
                Environment.OSVersion, osv.MajorVersion, osv.MinorVersion, osv.SuitePersonal, osv.SuiteMask, osv.ServicePackMajorVersion, osv.ServicePackMinorVersion, osv.BuildNo, Environment.ProcessorCount, osv.Is64bit ? "64bitOS" : "32bitOS", osv.IsWow64 ? "(WOW64)" : "", Environment.Version, OsInformation.IsAdminProcess() ? "Admin" : "NotAdmin");
			WriteLine("  Installed Directory : {0}", NcEnvironment.InstallDirectoryPathName);
			WriteLine("  Current Directory   : {0}", AppDomain.CurrentDomain.BaseDirectory);
			// The configuration file paths are listed only when Trace is on.
			if (ValidLogLevel(LogKind.Trace)) {
				WriteLine("  Product File        : {0}", NcProperty.GetProductConfigFile());
				WriteLine("  Base Property File  : {0}", NcProperty.GetBaseConfigFile());
			}
			WriteBorderLine(isStart ? "==" : "> ");
			// A forced flush; it drains the queue only once aliveLogging is true.
			Flush();	// すぐに出力する。
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// 境界線の出力
		/// </summary>
		/// <param name="border">境界線のパターン</param>
		//--------------------------------------------------------------------------
		private void WriteBorderLine(string border)
		{
			// A null pattern falls back to a single space.
			if (border == null) border = " ";
			// The border line starts with "#", matching the banner lines from WriteLine.
			WriteLog(string.Format("#{0}", StringUtil.MakeString(border, 300)));
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// ログ出力定型化処理
		/// </summary>
		/// <param name="fmt">フォーマット文字列</param>
		/// <param name="args">引数</param>
		//--------------------------------------------------------------------------
		private void WriteLine(string fmt, params object[] args)
		{
			// A null format writes nothing.
			if (fmt == null) return;
			// Without arguments the text is used literally, so braces are not parsed.
			if (args == null || args.Length == 0) {
				WriteLog("#" + fmt);
			} else {
				WriteLog(string.Format("#" + fmt, args));
			}
		}
		#endregion
	}
}
