/*
 * Starts named background threads that take their UI culture from NcCultureInfo's current culture
 * and run their work inside a wrapper that logs start and end and handles exceptions. RunThread
 * packs the name, delegate and optional argument into a MelvatoThread; RunMelvatoThread starts a
 * thread with MelvatoThreadStarter as its entry point, and the starter unpacks and calls the
 * delegate. Initialize resets the two static flags, which steer the starter's exception handling,
 * and registers a bridge so ThreadUtil's thread starts go to NcManager.RunThread.
 */
using System;
using System.Text;
using System.Threading;
using System.Reflection;
using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// スレッドを制御する
    /// </summary>
    public static class NcThreadManager
    {
        /// <summary>
        /// 例外を無視するかどうか
        /// trueのとき、スレッドで発生した例外は上位に送らず無視する
        /// </summary>
        public static bool IsIgnoreException { get; set; }

        /// <summary>
        /// 例外発生をリモートに通知するかどうか
        /// trueの場合、スレッドで発生した例外はコンポーネントに通知される
        /// </summary>
        public static bool IsIssueExceptionEvent { get; set; }

        /// <summary>
        /// クラスを初期化
        /// </summary>
        internal static void Initialize()
        {
            // Both flags are reset here, so values set before Initialize are lost and must be set
            // afterwards.
            IsIgnoreException = false;
            IsIssueExceptionEvent = false;

            ThreadUtil.RegistRunThreadMechanism(new RunThreadMechanismBridge());
        }

        /// <summary>
        /// Adapter handed to ThreadUtil; each method only forwards its arguments to
        /// NcManager.RunThread.
        /// </summary>
        private class RunThreadMechanismBridge : IRunThreadMechanism
        {
            public Thread RunThread(string name, ThreadStart ts)
            {
                return NcManager.RunThread(name, ts);
            }

            public Thread RunThread(string name, ParameterizedThreadStart ts, object obj)
            {
                return NcManager.RunThread(name, ts, obj);
            }

        }

        /// <summary>
        /// 言語設定（カルチャ）の設定された非同期スレッドを実行する
        /// </summary>
        /// <param name="name">スレッド名</param>
        /// <param name="ts">スレッド開始メソッド</param>
        /// <returns>生成されたスレッド</returns>
        public static Thread RunThread(string name, ThreadStart ts)
        {
            var nthread = new MelvatoThread(name, ts);
            return RunMelvatoThread(nthread);
        }

        /// <summary>
        /// 引数付きで、言語設定（カルチャ）の設定された非同期スレッドを実行する
        /// </summary>
        /// <param name="name">スレッド名</param>
        /// <param name="ts">スレッド開始メソッド</param>
        /// <param name="obj">IN スレッド開始メソッド引数</param>
        /// <returns>生成されたスレッド</returns>
        public static Thread RunThread(string name, ParameterizedThreadStart ts, object obj)
        {
            var nthread = new MelvatoThread(name, ts, obj);
            return RunMelvatoThread(nthread);
        }

        private static Thread RunMelvatoThread(MelvatoThread nthread)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            // The thread runs MelvatoThreadStarter with the wrapper as its argument instead of the
            // caller's delegate, so every thread gets the same logging and exception handling.
            Thread thread = new Thread(new ParameterizedThreadStart(MelvatoThreadStarter));
            // A background thread does not keep the process alive once the foreground threads end.
            thread.IsBackground = true;
            thread.Name = nthread.ThreadName;
            // The UI culture is set before Start from NcCultureInfo's current culture at this
            // moment; a later ChangeCulture does not reach threads already running.
            NcCultureInfo.SetThreadCulture(thread);
            thread.Start(nthread);

            // デバッグログ出力
            if (!NcLogger.ValidTrace())
            {
                // Without trace logging the thread is returned right after Start; the rest only
                // builds the trace entry, ignoring any failure. ThreadState is read after Start,
                // so it can show whatever state the new thread has reached.
                return thread;
            }
            try
            {
                StringBuilder sb = new StringBuilder();
                if (NcLogger.ValidTrace())
                {
                    sb.AppendFormat("IsThreadPoolThread={0}, ThreadState={1}", thread.IsThreadPoolThread, thread.ThreadState);
                }

                NcLogger.Trace(mb, "[NcCom] スレッド実行：{0} {1}, {2}, {3}",
                    new object[] { nthread.ThreadName,
                    thread.ManagedThreadId, thread.Priority, sb.ToString() });
            }
            catch (Exception)
            {
            }
            return thread;
        }

        /// <summary>
        /// Each constructor sets the other delegate kind to null, which is how the starter decides
        /// which one to call.
        /// </summary>
        private class MelvatoThread
        {
            public MelvatoThread(string name, ParameterizedThreadStart ts, object args)
            {
                this.ThreadName = name;
                this.ThreadMethod = null;
                this.ThreadMethodWithParameter = ts;
                this.Args = args;
            }

            public MelvatoThread(string name, ThreadStart ts)
            {
                this.ThreadName = name;
                this.ThreadMethod = ts;
                this.ThreadMethodWithParameter = null;
                this.Args = null;
            }

            public string ThreadName { get; set; }

            public ParameterizedThreadStart ThreadMethodWithParameter { get; set; }

            public ThreadStart ThreadMethod { get; set; }

            public object Args { get; set; }
        }

        /// <summary>
        /// スレッド起動主体メソッド
        /// </summary>
        /// <param name="args">スレッド情報</param>
        private static void MelvatoThreadStarter(object args)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            // The cast relies on RunMelvatoThread always passing a MelvatoThread.
            MelvatoThread nthread = (MelvatoThread)args;
            try
            {
                // スレッド開始、終了ログ生成の高速化のため、ログ文字列の生成を遅らせる
                // スレッド開始ログ
                NcLogger.Trace(mb, "[ThrdMng] スレッド制御 <開始>  \"{0}\" ({1:D4})", new object[] { nthread.ThreadName, ProcessUtil.GetCurrentThreadID() });

                // スレッド実行
                if (nthread.ThreadMethod != null)
                {
                    // The plain delegate is called when set; a wrapper with neither delegate only
                    // logs a warning.
                    nthread.ThreadMethod();
                }
                else if (nthread.ThreadMethodWithParameter != null)
                {
                    nthread.ThreadMethodWithParameter(nthread.Args);
                }
                else
                {
                    NcLogger.Warning(mb, "実行するスレッドが指定されていません。");
                }

                // スレッド終了ログ
                NcLogger.Trace(mb, "[ThrdMng] スレッド制御 <終了>  \"{0}\" ({1:D4})", new object[] { nthread.ThreadName, ProcessUtil.GetCurrentThreadID() });
            }
            catch (Exception exc)
            {
                // With IsIssueExceptionEvent, a notice event is raised first. Then, with
                // IsIgnoreException, the exception is logged and dropped; otherwise a warning is
                // logged and it is rethrown. That rethrow, and any failure raising the event, is
                // caught by the catch below, which logs the original exception and the caught
                // one's message, so no exception leaves this method.
                try
                {
                    // 例外メッセージを発行
                    if (IsIssueExceptionEvent)
                    {
                        NcNoticeMessage msg = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Danger,
                            1202,
                            0,
                            "ThreadManager",
                            NcMessage.GetMessage("NFW-2011"),
                            NcMessage.GetMessage("NFW-1023"));
                        NcEventManager.OnEvent(NeNoticeEvent.Handle, msg);
                    }

                    // 例外を上位に出力する/しないを確認
                    if (IsIgnoreException)
                    {
                        // 例外メッセージのログ生成
                        NcLogger.WriteException("[ThrdMng] スレッドで例外が発生", exc);
                    }
                    else
                    {
                        // 例外メッセージのログ生成
                        NcLogger.Warning(mb, "[ThrdMng] スレッドで例外({0})が発生しました。上位に再送します。", StringUtil.GetClassName(exc));
                        throw;
                    }
                }
                catch (Exception e3)
                {
                    NcLogger.Error(exc);
                    NcLogger.Error(mb, "[ThrdMng] 致命的なエラー発生：{0}", e3.Message);
                }
            }
        }

    }
}
