/*
 * Writes entries to the Windows event log and reads them back with filters. WriteEventLog
 * registers the source under the Application log when needed, maps the entry type to a fixed event
 * ID and swallows any failure. ReadEventLog scans the chosen logs and returns the entries that
 * pass every given filter. The instance methods use MachineName, LogName and Source, set only by
 * the constructor, to choose which logs to open: Iterate walks entries forward by index,
 * Iterate_Reverse walks back from the newest until it reaches an older timestamp, and Find,
 * Find_Reverse and FindAll consume those iterators.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace Melvato.Util
{
    /// <summary>
    /// Windowsのイベントログ操作のユーティリティを提供するクラス
    /// </summary>
    public class EventLogUtil : NcUtilObject
    {
        // このアプリケーションで登録するイベントログのソースとなるログ名
        private const string LOG_TARGET = "Application";
        // 各ログ出力のイベントＩＤ
        private const int ERROR_EVENT_ID = 211;
        /// <summary>
        /// Each of the three handled entry types gets its own ID, so readers can filter by event ID
        /// as well as by type.
        /// </summary>
        private const int WARNING_EVENT_ID = 212;
        private const int INFORMATION_EVENT_ID = 213;

        /// <summary>
        /// ローカルコンピュータのイベントログに指定したメッセージを出力します
        /// </summary>
        /// <param name="sourceName">ログを出力する際のソース名</param>
        /// <param name="logContents">イベントログに表示する内容</param>
        /// <param name="entryType">イベントログのエントリの種類</param>
        /// <remarks>
        /// sourceNameが登録されていなければ登録を試み、失敗したら例外を出力せず静かに無視する
        /// </remarks>
        public static void WriteEventLog(string sourceName, string logContents, EventLogEntryType entryType)
        {
            // Source lookup, registration and writing all sit inside this catch-all, so a logging
            // failure never reaches the caller, and the caller also gets no sign that nothing was
            // written.
            try
            {
                // イベントログソースが存在するか判定
                if (!EventLog.SourceExists(sourceName))
                {
                    // イベントログソースの登録を試みる
                    EventLog.CreateEventSource(sourceName, LOG_TARGET);
                }

                // ログの種類をもとに、ログ出力のイベントＩＤを決める
                // ログの種類がログを出力しているアプリ独自のものでなければ、Information固定とする
                // ログにはアプリ独自の種類以外は、記録されないため
                int myEventID = INFORMATION_EVENT_ID;
                // Types other than Error, Information and Warning, such as the audit types, are
                // rewritten to Information with ID 213 before the entry is written.
                switch (entryType)
                {
                    case EventLogEntryType.Error:
                        myEventID = ERROR_EVENT_ID;
                        break;
                    case EventLogEntryType.Information:
                        myEventID = INFORMATION_EVENT_ID;
                        break;
                    case EventLogEntryType.Warning:
                        myEventID = WARNING_EVENT_ID;
                        break;
                    default:
                        entryType = EventLogEntryType.Information;
                        myEventID = INFORMATION_EVENT_ID;
                        break;
                }

                // ログ出力
                EventLog.WriteEntry(sourceName, logContents, entryType, myEventID);
            }
            catch
            {
                // 特に何もしない（ログの出力に失敗してアプリが落ちるのは避けるべき）
            }
        }

        /// <summary>
        /// ローカルコンピュータのイベントログを読み出して、条件に合致するログ出力を返します。
        /// </summary>
        /// <param name="machineName">コンピュータ名（nullまたは空の場合、ローカルマシンとみなされます）</param>
        /// <param name="logName">ログの名前（nullまたは空の場合、イベントログすべてを検索対象とします）</param>
        /// <param name="sourceName">ログを出力する際のソース名（nullまたは空の場合、ソースの指定はしません。ログ名を指定してください）</param>
        /// <param name="entryType">イベントログのエントリの種類</param>
        /// <param name="range">読み込むログの時刻間隔</param>
        /// <param name="eventID">アプリケーションが使用するイベントの識別情報</param>
        /// <returns>条件に合致するログ</returns>
        public static EventLogEntry[] ReadEventLog(string machineName, string logName, string sourceName, Nullable<EventLogEntryType> entryType, Range<DateTime> range, Nullable<long> eventID)
        {
            // イベントログの一覧
            EventLog[] logs = null;
            // A null or empty machine name lists the local logs; otherwise the named machine's
            // logs are listed. Exceptions from either call are not caught in this method.
            if (string.IsNullOrEmpty(machineName))
            {
                logs = EventLog.GetEventLogs();
            }
            else
            {
                logs = EventLog.GetEventLogs(machineName);
            }

            // 返値
            List<EventLogEntry> retList = new List<EventLogEntry>();

            // 全イベントログの検索
            foreach (EventLog log in logs)
            {
                // ログ名がnullまたは空文字なら指定なしとみなして、すべてを対象とする
                // ソースはログ名で検索する
                if (string.IsNullOrEmpty(logName) || log.Log.Equals(logName, StringComparison.OrdinalIgnoreCase))
                {
                    // ログの数だけ回す
                    for (int i = 0; i < log.Entries.Count; i++)
                    {
                        // Entries are fetched by index. Each filter below is skipped when its
                        // argument is null (or, for strings, empty), and an entry is kept only if
                        // every given filter passes. Time inclusion is decided by Range.Contains,
                        // and a null range admits every time.
                        EventLogEntry entry = log.Entries[i];

                        // イベントIDで絞込み (nullなら条件指定なしとみなす)
                        if (eventID.HasValue == false || eventID.Value == entry.InstanceId)
                        {
                            // ソース名で絞込み (nullまたは空文字なら条件指定なしとみなす)
                            if (string.IsNullOrEmpty(sourceName) || entry.Source.Equals(sourceName, StringComparison.OrdinalIgnoreCase))
                            {

                                // 種類で絞込み (nullなら条件指定なしとみなす)
                                if (entryType.HasValue == false || entry.EntryType == entryType.Value)
                                {
                                    // 時間で絞込み (nullなら条件指定なしとみなす)
                                    if (range == null || range.Contains(entry.TimeGenerated))
                                    {
                                        retList.Add(entry);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Order follows the log order from GetEventLogs and, within a log, ascending entry
            // index. When nothing matches, the result is an empty array, not null.
            return retList.ToArray();
        }

        /// <summary>
        /// ローカルコンピュータのイベントログから指定したメッセージを検索します。
        /// match引数で渡されたDelegateにEventLogEntryを渡して、指定したすべてのログを過去から現在まで繰り返し探します。
        /// </summary>
        /// <param name="match">探すログの種類を判定するメソッドをカプセル化するdelegate</param>
        /// <returns>検索条件に適合したログ</returns>
        public IEnumerable<EventLogEntry> Iterate(Predicate<EventLogEntry> match)
        {          
            // イベントログの一覧
            List<EventLog> targetLogs = new List<EventLog>();
            // Because this is an iterator, log selection runs only when enumeration starts. If all
            // three properties are set, the single log bound to Source is used, but only if that
            // source exists on the machine; there is no fallback to the later branches. LogName
            // with MachineName, or LogName alone on the local machine, gives that log if it
            // exists. MachineName alone gives all logs there, and nothing set gives all local
            // logs. Source matters only in the first case.
            try
            {
                if (string.IsNullOrEmpty(this.Source) == false && string.IsNullOrEmpty(this.LogName) == false && string.IsNullOrEmpty(this.MachineName) == false)
                {
                    // ソース名が存在しない場合、以後の処理が失敗するので、存在しなければ対象としない
                    if (EventLog.SourceExists(this.Source, this.MachineName))
                    {
                        targetLogs.Add(new EventLog(this.LogName, this.MachineName, this.Source));
                    }
                }
                else if (string.IsNullOrEmpty(this.LogName) == false && string.IsNullOrEmpty(this.MachineName) == false)
                {
                    // ログ名が存在しない場合、以後の処理が失敗するので、存在しなければ対象としない
                    if (EventLog.Exists(this.LogName, this.MachineName))
                    {
                    targetLogs.Add(new EventLog(this.LogName, this.MachineName));
                }
                }
                else if (string.IsNullOrEmpty(this.LogName) == false)
                {
                    // ログ名が存在しない場合、以後の処理が失敗するので、存在しなければ対象としない
                    if (EventLog.Exists(this.LogName))
                    {
                targetLogs.Add(new EventLog(this.LogName));
            }
                }
                else if (string.IsNullOrEmpty(this.MachineName) == false)
                {
                targetLogs.AddRange(EventLog.GetEventLogs(this.MachineName));
                }
                else
                {
                    targetLogs.AddRange(EventLog.GetEventLogs());
                }
            }
            catch
            {
                // 特に何もしない
        }

            // 全イベントログの検索
            foreach (EventLog log in targetLogs)
            {
                // An exception during selection is discarded. Each branch adds in a single call,
                // so that leaves no logs and an empty sequence. Exceptions raised while reading
                // entries lie outside the try and propagate to whoever enumerates.
                foreach (EventLogEntry entry in log.Entries)
                {
                    // A null predicate yields every entry of the selected logs.
                    if (match == null)
                    {
                        yield return entry;
                    }
                    else
                    {
                        if (match(entry))
                        {
                            yield return entry;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ローカルコンピュータのイベントログを探したい時刻の開始点からさかのぼってMatchするイベントログを見つけます。
        /// match引数で渡されたDelegateにEventLogEntryを渡して、指定したすべてのログを探します。
        /// 50件ごとにスリープします
        /// </summary>
        /// <param name="match">探すログの種類を判定するメソッドをカプセル化するdelegate</param>
        /// <param name="dtSearchStart">探す時刻の開始点</param>
        /// <returns>検索条件に適合したログ</returns>
        public IEnumerable<EventLogEntry> Iterate_Reverse(Predicate<EventLogEntry> match, DateTime dtSearchStart)
        {
            // イベントログの一覧
            List<EventLog> targetLogs = new List<EventLog>();
            // Log selection follows the same rules and the same order as in Iterate.
            try
            {
                if (string.IsNullOrEmpty(this.Source) == false && string.IsNullOrEmpty(this.LogName) == false && string.IsNullOrEmpty(this.MachineName) == false)
                {
                    // ソース名が存在しない場合、以後の処理が失敗するので、存在しなければ対象としない
                    if (EventLog.SourceExists(this.Source, this.MachineName))
                    {
                        targetLogs.Add(new EventLog(this.LogName, this.MachineName, this.Source));
                    }
                }
                else if (string.IsNullOrEmpty(this.LogName) == false && string.IsNullOrEmpty(this.MachineName) == false)
                {
                    // ログ名が存在しない場合、以後の処理が失敗するので、存在しなければ対象としない
                    if (EventLog.Exists(this.LogName, this.MachineName))
                    {
                        targetLogs.Add(new EventLog(this.LogName, this.MachineName));
                    }
                }
                else if (string.IsNullOrEmpty(this.LogName) == false)
                {
                    // ログ名が存在しない場合、以後の処理が失敗するので、存在しなければ対象としない
                    if (EventLog.Exists(this.LogName))
                {
                        targetLogs.Add(new EventLog(this.LogName));
                }
                }
                else if (string.IsNullOrEmpty(this.MachineName) == false)
                {
                    targetLogs.AddRange(EventLog.GetEventLogs(this.MachineName));
                }
                else
                {
                    targetLogs.AddRange(EventLog.GetEventLogs());
                }
            }
            catch
            {
                // 特に何もしない
            }

            // 全イベントログの検索
            foreach (EventLog log in targetLogs)
            {
                // The counter restarts for each log, so the pause rhythm applies per log.
                int count = 0;
                // Walks from the newest index down to 0, so the most recent entries are seen
                // first.
                for (int i = log.Entries.Count - 1; 0 <= i; i--)
                {
                    // The pre-increment makes the 50th, 100th and every further 50th entry
                    // examined trigger ThreadUtil.Sleep(20). The pause happens before that entry's
                    // time check.
                    if (++count % 50 == 0)
                    {
                        // ～件ごとにスリープ
                        ThreadUtil.Sleep(20);
                    }

                    // 指定の時刻以降か
                    if (log.Entries[i].TimeGenerated < dtSearchStart)
                    {
                        // Stopping at the first entry older than dtSearchStart relies on entries
                        // growing in time with their index. An entry at exactly dtSearchStart is
                        // still examined, and only this log's scan ends, so the next log is still
                        // walked.
                        break;
                    }

                    if (match == null)
                    {
                        yield return log.Entries[i];
                    }
                    else
                    {
                        if (match(log.Entries[i]))
                        {
                            yield return log.Entries[i];
                    }
                }
            }
        }
        }

        /// <summary>
        /// ローカルコンピュータのイベントログから指定したメッセージを検索します。
        /// match引数で渡されたDelegateにEventLogEntryを渡して、指定したすべてのログを過去から現在まで繰り返し探します。
        /// </summary>
        /// <param name="match">探すログの種類を判定するメソッドをカプセル化するdelegate</param>
        /// <returns>検索条件に適合した最初のログ</returns>
        public EventLogEntry Find(Predicate<EventLogEntry> match)
        {
            // Returning from inside foreach disposes the iterator, so enumeration stops at the
            // first hit, and null means nothing matched. Exceptions from Iterate are not caught
            // here.
            foreach (EventLogEntry entry in this.Iterate(match))
            {
                return entry;
            }
            return null;
        }

        /// <summary>
        /// ローカルコンピュータのイベントログを探したい時刻の開始点からさかのぼってMatchするイベントログを見つけます。
        /// match引数で渡されたDelegateにEventLogEntryを渡して、指定したすべてのログを探します。
        /// </summary>
        /// <param name="match">探すログの種類を判定するメソッドをカプセル化するdelegate</param>
        /// <param name="dtSearchStart">探す時刻の開始点</param>
        /// <returns>検索条件に適合した最初のログ</returns>
        public EventLogEntry Find_Reverse(Predicate<EventLogEntry> match, DateTime dtSearchStart)
        {
            // 全イベントログの検索
            try
            {
                // Any exception during enumeration, including one thrown by the predicate, is
                // logged with its message and turned into null. A null result can therefore mean
                // either no match or a failure.
                foreach (EventLogEntry entry in this.Iterate_Reverse(match, dtSearchStart))
                {
                    return entry;
                }
            }
            catch (Exception ex)
            {
                NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "Find_Reverse() Iterate_Reverse内で例外が発生。内容：{0}", ex.Message);
                return null;
        }
            return null;
        }

        /// <summary>
        /// ローカルコンピュータのイベントログから指定したメッセージを検索します。
        /// match引数で渡されたDelegateにEventLogEntryを渡して、指定したすべてのログを過去から現在まで繰り返し探します。
        /// </summary>
        /// <param name="match">探すログの種類を判定するメソッドをカプセル化するdelegate</param>
        /// <returns>検索条件に適合したすべてのログ</returns>
        public IList<EventLogEntry> FindAll(Predicate<EventLogEntry> match)
        {
            // Enumerates Iterate to the end, reading every entry of every selected log before
            // returning; exceptions propagate.
            return new List<EventLogEntry>(this.Iterate(match));
        }

        /// <summary>
        /// このクラスのインスタンスを初期化します
        /// </summary>
        public EventLogUtil()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// インスタンスを初期化する際にMachineName、LogName、Sourceを指定します
        /// </summary>
        /// <param name="machineName">コンピュータ名</param>
        /// <param name="logName">ログの名前</param>
        /// <param name="source">ログを出力する際のソース名</param>
        public EventLogUtil(string machineName, string logName, string source)
            : this()
        {
            // A null or empty argument leaves the matching property null, which the IsNullOrEmpty
            // checks in the iterators treat as not given.
            if (!string.IsNullOrEmpty(machineName))
            {
                this.MachineName = machineName;
            }
            if (!string.IsNullOrEmpty(logName))
            {
                this.LogName = logName;
            }
            if (!string.IsNullOrEmpty(source))
            {
                this.Source = source;
            }
        }

        /// <summary>
        /// コンピュータ名
        /// </summary>
        public string MachineName
        {
            // The private setters mean only the constructor assigns MachineName, LogName and
            // Source, so an instance's log selection is fixed once it is built.
            get;
            private set;
        }

        /// <summary>
        /// ログの名前
        /// </summary>
        public string LogName
        {
            get;
            private set;
        }

        /// <summary>
        /// ログを出力する際のソース名
        /// </summary>
        public string Source
        {
            get;
            private set;
        }
    }
}
