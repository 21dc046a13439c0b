/*
 * Keeps a registry of event handlers keyed by the full type name of the event object, and calls
 * those handlers when an event is raised. AddEvent and RemoveEventHandler change the registry
 * while holding a global lock and a per-key lock object kept in a second dictionary. OnEvent hands
 * dispatch to a thread through NcManager.RunThread; OnEventSync runs the same dispatch on the
 * caller's thread. Each dispatch runs the handlers for the event's own type, then those registered
 * under the type of NeAllEvent.Handle, iterating a copy of each list. A handler that throws is
 * logged and then removed from every event it was registered for.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading;
using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// イベント管理、実行を行うクラス。
    /// </summary>
    public static class NcEventManager
    {
        /// <summary>
        /// イベントハンドラー辞書
        /// </summary>
        private static Dictionary<string, List<NcEventHandler>> eventListSet = new Dictionary<string, List<NcEventHandler>>();
        /// <summary>
        /// イベントハンドラー辞書のロック
        /// </summary>
        private static volatile object eventListLock = new object();
        /// <summary>
        /// 各イベントのロック
        /// </summary>
        private static volatile Dictionary<string, object> eventKeyLock = new Dictionary<string, object>();
        /// <summary>
        /// イベントハンドラーが一つでも存在するかを示す値
        /// </summary>
        private static bool eventListAddFlag = false;
        /// <summary>
        /// 非同期実行中のイベントの有無を通知する
        /// </summary>
        private static ManualResetEvent syncEvent = new ManualResetEvent(false);

        /// <summary>
        /// イベントの発生通知が発動する前に必要な処理
        /// </summary>
        internal static void Initialize()
        {
            // Initialization has no work to do; calling it has no effect.
            return;
        }

        /// <summary>
        /// Registers handler under the full type name of e, so e serves only for its type and two
        /// events of the same class share one list. A null handler is ignored, and nothing is
        /// registered in the minimum-function or installing startup modes.
        /// </summary>
        public static void AddEvent(NeEvent e, NcEventHandler handler)
        {
            bool isDevelopMode_ = NcLogger.ValidDebug();  // 開発者用モードかどうか
            // 最小+アンインストール中は機能はいらないので即終了
            if ((NcManager.StartupMode == NcManager.StartupModeType.MinimumFunction)
                || (NcManager.StartupMode == NcManager.StartupModeType.Installing))
            {
                return;
            }
            if (handler == null) { return; }
            // イベントキー(名前空間付長いクラス名)
            var evtKey = e.GetType().FullName;
            // exeFlg marks the new-key case so that the append branch below is skipped for the
            // handler just stored.
            bool exeFlg = false;
            lock (eventListLock)
            {
                // A first registration for a key creates the list with this handler. It also sets
                // the flag that lets RemoveEventHandler scan the registry.
                if (!eventListSet.ContainsKey(evtKey))
                {
                    if (isDevelopMode_ == true) NcLogger.Debug(MethodBase.GetCurrentMethod(), "evtKey={0}は既存のイベント辞書に未登録なので新規登録を実施します。", evtKey);
                    var list_ = new List<NcEventHandler>();
                    list_.Add(handler);
                    eventListAddFlag = true;
                    // An existing lock object for the key is reused; a new one is created only
                    // when none is present.
                    if (!eventKeyLock.ContainsKey(evtKey))
                    {
                        eventKeyLock.Add(evtKey, new Object());
                    }
                    // 最小メンバをロック
                    lock (eventKeyLock[evtKey])
                    {
                        // The new list enters the dictionary while its key's lock object is held,
                        // the same lock dispatch takes when copying the list.
                        eventListSet.Add(evtKey, list_);
                    }
                    exeFlg = true; // 新規登録したため、以降の登録処理は不要
                }
                // Appending to an existing list also happens under eventListLock, then the
                // per-key lock. Re-registering the same delegate is a no-op because of the Contains
                // check.
                if (!exeFlg)
                {
                    if (isDevelopMode_ == true) NcLogger.Debug(MethodBase.GetCurrentMethod(), "evtKey={0}は既存のイベント辞書に登録済みなので既存リストに追加します。", evtKey);
                    // 最小メンバをロック
                    lock (eventKeyLock[evtKey])
                    {
                        // Contains uses delegate equality, so a new delegate for the same method
                        // on the same target also counts as already registered.
                        if (!eventListSet[evtKey].Contains(handler))
                        {
                            eventListSet[evtKey].Add(handler);
                        }
                    }
                }
            }
            #region 通知
            // The trace is written after both locks are released. Formatting errors, such as from
            // a handler's Target, are swallowed so that registration still completes.
            if (NcLogger.ValidTrace())
            {
                try
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcCom] イベントハンドラーを登録({0})：{1} {2}", evtKey, handler.Target, handler.Method);
                }
                catch
                {
                    // 登録処理は継続するので、ここでのエラーは無視
                }
            }
            #endregion 通知
        }

        /// <summary>
        /// Removes every delegate equal to handler from every event list, across all keys rather
        /// than one. A list left empty loses both its dictionary entry and its lock object. The
        /// call does nothing when no handler was ever added or the registry is empty.
        /// </summary>
        public static void RemoveEventHandler(NcEventHandler handler)
        {
            NcLogger.Information(null, "[NcCom] RemoveEventHandler start");
            // もはや無意味なのでreturn
            if (handler == null) { return; }
            NcLogger.Information(null, "[NcCom] RemoveEventHandler handler={0}", handler.ToString());
            var funcBase = MethodBase.GetCurrentMethod();
            // RemoveCheck carries the handler into the predicate passed to List.RemoveAll.
            var check = new RemoveCheck();
            check.handler = handler;

            // This check runs before eventListLock is taken and only decides whether scanning the
            // registry is worth doing.
            if (eventListAddFlag && eventListSet.Values.Count > 0)
            {
                int removeCount = 0;     // イベント取得ハンドラーを取り除いた数
                int removeCount2 = 0;    // リスト数を取り除いた数
                var removeKeyList = new List<string>();
                var resultLogs = new List<string>();
                lock (eventListLock)
                {

                    var removeKeyList2 = new List<string>();
                    // 0件でイベントリストから取り除くため、イベントごとでハンドラーを削除すると同時にイベントごとのハンドラー一覧が0件になっている場合は削除するように修正する
                    foreach (var evtKey in eventKeyLock.Keys)
                    {
                        lock (eventKeyLock[evtKey])  // 最小メンバをロック
                        {
                            // LockしていたのですでにKeyがなくなっていることが0ではない
                            if (!eventListSet.ContainsKey(evtKey))
                            {
                                continue;
                            }
                            var targetList_ = eventListSet[evtKey];
                            if (targetList_.Count > 0)
                            {
                                NcLogger.Trace(null, "eventKey={0}のハンドラの削除を開始 削除後のtargetList.Count={1}", evtKey, targetList_.Count);
                                // removeCount accumulates across keys, so the trace shows a
                                // running total. Example: a handler registered for events A and B
                                // shows 1 after A and 2 after B.
                                removeCount += targetList_.RemoveAll(targetEventHandle => check.EqualsHandler(targetEventHandle));
                                NcLogger.Trace(null, "eventKey={0}のハンドラを{1}件削除 削除後のtargetList.Count={2}", evtKey, removeCount, targetList_.Count);
                            }
                            // Any list found empty is dropped, whether this call emptied it or it
                            // was already empty.
                            if (targetList_.Count == 0)
                            {
                                // eventListSetで辞書を使ってもoutofmemoryは発生しない
                                NcLogger.Trace(null, "eventKey={0}のハンドラが0件なのでイベントリストから削除", evtKey);
                                eventListSet.Remove(evtKey);
                                removeKeyList2.Add(evtKey);
                            }
                        }

                    }
                    // Lock objects are removed only after the foreach ends, because removing keys
                    // from eventKeyLock while enumerating its Keys would invalidate the
                    // enumerator.
                    removeKeyList2.ForEach(key =>
                    {
                        eventKeyLock.Remove(key);
                    });
                }
                resultLogs.ForEach(log =>
                {
                    NcLogger.Information(funcBase, log);
                });
                // The flag is recomputed from what remains, so once the last list is gone later
                // removals return at the first check.
                if (eventListSet.Count > 0)
                {
                    // 一つでもあれば、TrueにしてRemoveを後から使えるようにする
                    eventListAddFlag = true;
                }
                else
                {
                    // 全削除があるのでなくなったらFalseにして、後の処理を軽減
                    eventListAddFlag = false;
                    NcLogger.Information(funcBase, "[NcCom] 登録されているイベントが0件なのでeventListAddFlagをfalseに更新します。");
                }
                NcLogger.Information(funcBase, "[NcCom] イベント受信ハンドルを {0}件削除", removeCount2);
            }
        }

        /// <summary>
        /// deleage用。handlerの削除指数として使用
        /// </summary>
        private class RemoveCheck
        {
            public NcEventHandler handler;
            public bool EqualsHandler(NcEventHandler h)
            {
                // Delegate.Equals compares target object and method, so a separately created
                // delegate for the same method and instance matches.
                return handler.Equals(h);
            }
        }

        /// <summary>
        /// 指定したイベントの発生を通知する。
        /// 通知を受け取るためには、<see cref="NcEventManager.AddEvent"/>メソッドで、イベントを通知してもらう
        /// オブジェクト<see cref="NcEventHandler"/>を登録しておく必要がある。
        /// </summary>
        /// <param name="e">発生内容の詳細</param>
        /// <param name="args">引数</param>
        public static void OnEvent(NeEvent e, object args)
        {
            // The event and its data travel together in one NcEventArgs, which is the single
            // object argument the thread entry point accepts.
            NcEventArgs evtArgs = new NcEventArgs();
            evtArgs.SendEvent = e;
            evtArgs.Data = args;

            // メッセージ送受信とメソッド呼出により、処理の呼出が反復する可能性があるため
            // 非同期として実行する。
            NcManager.RunThread("OnEventProcess", OnEventProcess, evtArgs);
        }

        /// <summary>
        /// [------]<see cref="OnEvent"/>を任意スレッドから同期実行するための処理。
        /// 基本的には<see cref="OnEvent"/>の機能と等価。
        /// </summary>
        /// <param name="e"></param>
        /// <param name="args"></param>
        public static void OnEventSync(NeEvent e, object args)
        {
            // Runs the same processing as OnEvent but on the calling thread, returning only after
            // every handler has run. Handler exceptions are caught inside and do not reach the
            // caller.
            OnEventProcess(new NcEventArgs()
            {
                SendEvent = e,
                Data = args
            });
        }

        /// <summary>
        /// 各イベント発火に対する処理
        /// </summary>
        /// <param name="args">NcEventArgs型の引数</param>
        private static void OnEventProcess(object args)
        {
            NcLogger.Trace(null, "NcEventManager OnEventProcess start");
            // Dispatch is dropped when the manager is not running or in the minimum-function or
            // installing modes.
            if (!NcManager.IsRunning()) return;
            // 最小+アンインストール中は機能はいらないので即終了
            if ((NcManager.StartupMode == NcManager.StartupModeType.MinimumFunction)
                || (NcManager.StartupMode == NcManager.StartupModeType.Installing))
            {
                return;
            }
            // args must be an NcEventArgs or the cast throws. A handler registered both for this
            // type and under NeAllEvent.Handle's type receives the event twice.
            NcEventArgs e = (NcEventArgs)args;
            // 指定イベントを処理するハンドラーを呼出し
            OnEventBody(e.SendEvent.GetType().FullName, e);
            // 管理対象外イベントを処理するハンドラーを呼出し
            OnEventBody(NeAllEvent.Handle.GetType().FullName, e);
            NcLogger.Trace(null, "NcEventManager OnEventProcess end");
        }

        /// <summary>
        /// [------]メソッドを同期的に、<see cref="OnEvent"/>メソッドでイベント発生を登録したハンドラーを呼び出す。
        /// このメソッドが呼び出された場合は、見た目上同期的にイベントハンドラーが動作する。
        /// ただし、<see cref="OnEvent"/>にて即時実行用にスレッドを生成しているため、このメソッドの呼び出しだけでは、
        /// スレッドが即時生成されないことに注意が必要。
        /// </summary>
        /// <param name="evtKey">イベントキー</param>
        /// <param name="earg">発生内容の詳細</param>
        private static void OnEventBody(string evtKey, NcEventArgs earg)
        {
            // The list is looked up under eventListLock and copied under the key's lock. Each
            // handler is then invoked in turn with no lock held. Logs, warnings and exceptions are
            // buffered and written after the loop, and failed handlers are removed last.
            var funcBase = MethodBase.GetCurrentMethod();
            // マジックストリングではないが、イベント名をログの実装のため使用する
            NcLogger.Trace(funcBase, "NcEventManager OnEventBody start evtKey={0}", evtKey);
            bool isTraceValid_ = NcLogger.ValidTrace();  // 開発者用モードかどうか
            try
            {
                List<NcEventHandler> targetList = null;
                // Only the list lookup is done under eventListLock. The list is then copied
                // under the per-key lock alone, which AddEvent and RemoveEventHandler also take
                // before changing it, and the copy is iterated with no lock held.
                lock (eventListLock)
                {
                    // An event type with no registrations simply returns; this is the normal case
                    // for events nobody listens to.
                    if (!eventListSet.ContainsKey(evtKey))
                    {
                        NcLogger.Trace(funcBase, "NcEventManager evtKey={0}が含まれないのでリターン", evtKey);
                        return;
                    }
                    else
                    {
                        targetList = eventListSet[evtKey];
                    }
                }

                // イベント処理を行うオブジェクトが紐づけされていない場合は処理終了
                if (targetList == null)
                {
                    NcLogger.Trace(funcBase, "NcEventManager targetList == nullなのでリターン");
                    return;
                }
                // An empty list also returns early, before any copying or logging.
                if (targetList.Count == 0)
                {
                    NcLogger.Trace(funcBase, "NcEventManager targetList.Countなのでリターン");
                    return;
                }
                // 削除しなければならないハンドラーリスト
                var removeHandlerList = new List<NcEventHandler>();
                var logs = new List<string>();
                var warnings = new List<string>();
                var exceptions = new List<Exception>();
                // If the key's lock object has been removed since the lookup, no handler is called
                // for this dispatch.
                if (eventKeyLock.ContainsKey(evtKey))
                {
                    lock (eventKeyLock[evtKey])  // 最小メンバをロック
                    {
                        // The copy lets a handler add or remove handlers during dispatch without
                        // affecting this iteration.
                        targetList = new List<NcEventHandler>(targetList);
                    }
                    {
                        // 処理中にキー自体がなくなっている場合があるので二重チェック
                        if (eventKeyLock.ContainsKey(evtKey))
                        {
                            // The message includes the handler count of the copy, which may differ
                            // from the live list by the time it is written.
                            logs.Add(string.Format("[NcCom] イベント発行：イベント={0}, 内容={1}, 含まれるハンドラの数={2}",
                                evtKey, earg.ToStringMessage(), targetList.Count));

                            // The foreach runs over a copy, so a handler may call AddEvent or
                            // RemoveEventHandler without changing the list being iterated.
                            foreach (var target in targetList)
                            {
                                // Null entries are skipped.
                                if (target == null) { continue; }
                                if (isTraceValid_ == true)
                                {
                                    try
                                    {
                                        logs.Add(string.Format("[NcCom]   イベント送信先 => {0}.{1}() [{2}]",
                                            target.GetType().FullName, target.Method.Name, target.Method.Module));
                                    }
                                    catch
                                    {
                                        // ログの記録はここで失敗しても全体に影響しないように
                                        // ログ記録に「関係しない」エラーを発生させる可能性がある。
                                    }
                                }
                                // isAdded marks a handler that threw, so the finally block queues
                                // it for removal.
                                bool isAdded = false;
                                try
                                {
                                    // Handlers run synchronously one after another; an exception
                                    // from one does not stop the rest.
                                    target(earg);
                                    isAdded = false;
                                }
                                catch (Exception ex)
                                {
                                    // 送信中のエラー
                                    // 送信中にエラーが発生したら、次回以降の処理から外す。
                                    warnings.Add("[NcCom] イベント発行においてエラーが発生しましたが無視します。");
                                    exceptions.Add(ex);
                                    isAdded = true;
                                }
                                finally
                                {
                                    if (isAdded == true)
                                    {
                                        removeHandlerList.Add(target);
                                    }
                                }
                            }
                        }
                    }
                }
                // Buffered output is written in a fixed order: traces, then warnings, then
                // exceptions.
                logs.ForEach(log =>
                {
                    NcLogger.Trace(funcBase, log);
                });
                warnings.ForEach(log =>
                {
                    NcLogger.Warning(funcBase, log);
                });
                exceptions.ForEach(ex =>
                {
                    NcLogger.WriteException(ex);
                });
                // エラーが発生したハンドラーを削除する
                removeHandlerList.ForEach(targetEventHandle =>
                {
                    // Removal happens after the loop and goes through RemoveEventHandler, so a
                    // handler that throws once is removed from every event. Example: one
                    // registered for events A and B that fails on A is no longer called for B.
                    RemoveEventHandler(targetEventHandle);
                });
            }
            catch (Exception ex)
            {
                // Any other failure is logged at Information level and swallowed, so OnEventSync
                // and the dispatch thread never see it.
                NcLogger.Information(funcBase, "[NcCom] イベント処理中にエラー発生(無視)： {0} {1}", StringUtil.GetClassName(ex), ex.Message);
            }
        }
    }
}
