/*
 * Keeps one process-wide manager of the communication servers listening locally, plus the session
 * ID allocator. The first StartCommunicationServerManager call creates the singleton and starts
 * ManagementThread. Later calls only register another server, and StopCommunicationServerManager
 * only unregisters one. Request sends a loopback request through each registered server's
 * processor in turn until one answers with an internal error code other than 99. ManagementThread
 * sleeps, copies the server list under lockServerList and sweeps each server's queues and stale
 * clients. NewSessionID adds a random step of 1 to 10 to the last ID under lockNewID and retries
 * until SessionIdDic lacks the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Reflection;
using System.Security.Cryptography;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    /// <summary>
    /// ローカルで通信サーバーの管理をまとめる
    /// </summary>
    public class NcCommunicationServerManager : NcObject
    {
        // トランスフェア用セッションキュー　SessionIDをキーに、一時ファイルをリストする
        private static Dictionary<string, List<string>> _queueDictioary = new Dictionary<string, List<string>>();

        public static int ServerID { get; set; }

        /// <summary>
        /// Returns the shared static instance itself, so any caller that modifies it changes the
        /// queue every other caller sees. Nothing in this class locks it.
        /// </summary>
        public static Dictionary<string, List<string>> QueueDictioary
        {
            get { return _queueDictioary; }
        }
        //一時ファイルの自動削除タイムをお情報を保存
        private static int cleanupSubDate = 0;

        // 通信サーバー管理のインスタンス
        private static NcCommunicationServerManager ncsManager = null;

        /// <summary>
        /// 通信サーバー管理処理の開始
        /// </summary>
        /// <returns></returns>
        internal static void StartCommunicationServerManager(NcCommunicationServer ncs)
        {
            // Only the first call creates the singleton and starts the thread; the singleton is
            // never reset in this class.
            if (ncsManager != null)
            {
                // 通信サーバー管理のスレッドは生成済みであるので、通信サーバー管理クラスに通信サーバーを登録して終了する
                ncsManager.AddCommunicationServer(ncs);
                return;
            }
            // The server is registered before RunThread, so the first sweep already sees it.
            ncsManager = new NcCommunicationServerManager();
            ncsManager.AddCommunicationServer(ncs);

            // スレッド生成、後は完全にスレッドにまかせる
            NcManager.RunThread("CommunicationServerManager", new ThreadStart(ncsManager.ManagementThread));
        }

        /// <summary>
        /// 通信サーバー管理処理終了⇒引数起動中の通信サーバー(ポート)を管理情報から削除
        /// </summary>
        internal static void StopCommunicationServerManager(NcCommunicationServer ncs)
        {
            // Only removes ncs from the list; the management thread and the singleton stay alive,
            // so a later Start call reuses them.
            if (ncsManager == null)
            {
                return;
            }
            ncsManager.RemoveCommunicationServer(ncs);
        }

        public static NcResponse Request(NcRequest req)
        {
            // Before any server has been started there is no manager, and a failed response with
            // NNW-1062 is returned instead of an exception.
            if (ncsManager == null)
            {
                return new NcResponse(false, NcMessage.GetMessage("NNW-1062"));
            }
            return ncsManager.RequestProcess(req);
        }

        // リッスンしている通信サーバーの一覧
        private List<NcCommunicationServer> ncServerList = new List<NcCommunicationServer>();
        // ncServerList向けロックオブジェクト
        private object lockServerList = new object();

        /// <summary>
        /// Private, so the only instance is the one StartCommunicationServerManager creates.
        /// </summary>
        private NcCommunicationServerManager()
        {
        }

        /// <summary>
        /// 通信サーバーを管理情報に追加
        /// </summary>
        private void AddCommunicationServer(NcCommunicationServer ncs)
        {
            // A null ncs is ignored, and List.Add accepts duplicates, so registering one server
            // twice makes it appear twice in every sweep.
            lock (this.lockServerList)
            {
                if (ncs != null)
                {
                    this.ncServerList.Add(ncs);
                }
            }
        }

        /// <summary>
        /// 通信サーバーを管理情報から削除
        /// </summary>
        /// <param name="ncs"></param>
        private void RemoveCommunicationServer(NcCommunicationServer ncs)
        {
            // List.Remove drops only the first matching entry and does nothing if ncs is absent.
            lock (this.lockServerList)
            {
                if (ncs != null)
                {
                    this.ncServerList.Remove(ncs);
                }
            }
        }

        // ローカルループバック呼出機能
        private NcResponse RequestProcess(NcRequest req)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "[NcNet] ローカル呼び出しです。req.ProcessCode={0} req.OrderCode={1}", req.ProcessCode, req.OrderCode);
            // ロックを最小にするため、一旦通信サーバーのリストを作成
            List<NcCommunicationServer> ncComServWorkList = new List<NcCommunicationServer>();
            lock (this.lockServerList)
            {
                this.ncServerList.ForEach(target =>
                {
                    ncComServWorkList.Add(target);
                });
            }

            // ローカル呼出向けに、ProcessCodeで設定されている通信サーバーを検索し、
            // デフォルトパートナーを作成
            // その通信サーバーのプロセッサを使って処理を実行
            foreach(NcCommunicationServer ncs in ncComServWorkList)
            {
                // Each server gets its own local partner, so the request is processed as if it
                // arrived at that server.
                NcConnectedPartner asyncRequester = NcConnectedPartner.GetLocalPartner(ncs);
                NcResponse res = ncs.Processer.Request(asyncRequester, req);
                // Any other code, whether success or another failure, ends the search and is
                // returned unchanged.
                if (res.InternalErrorCode != 99)
                {
                    return res;
                }
                // 内部エラーコードが99＝プロセスコードエラーはなので次のコミュニケーションサーバーで試す
                NcLogger.Information(method, "[NcNet] ローカル呼び出しが成功　", new object[0]);
            }

            // すべて未登録
            NcLogger.Error(method, "[NcNet] 未登録のプロセスコード({0})、({1},{2})", req.ProcessCode, req.OrderCode, (req.HasData())?req.GetData().GetType().ToString():"null");
            // Reached when the list is empty or every server answered 99; the response carries the
            // process code and NNW-1052.
            return new NcResponse(false, req.ProcessCode, NcMessage.GetMessage("NNW-1052", req.ProcessCode));
        }

        /// <summary>
        /// 管理プロセスのメイン処理
        /// 定期的に、管理情報を収集し、不正通信リストに記載されている通信の解除や不正な通信の
        /// レスポンス待を排出する処理を行う
        /// </summary>
        private void ManagementThread()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // ポリシーファイルから待ち時間(ミリ秒)と不正セッションの判断をする値を取得
            int interval = NcPolicy.GetValueAsInt("/Product/ServerManagementInterval", 300000);
            // Defaults: interval 300000 ms (5 minutes), 300 active sessions as the warning
            // threshold, a ByteDataPool timeout of 1 minute and 8 hours for temp file cleanup. The
            // last is kept in the static field for CleanupTransTempFile.
            int excessiveCount = NcPolicy.GetValueAsInt("/Product/ServerCheckExcessiveSessionCount", 300);
            int timeout = NcPolicy.GetValueAsInt("/Product/ByteDataPoolTimeout", 1);
            cleanupSubDate = NcPolicy.GetValueAsInt("/Product/TransTempCleanupHours", 8);

            NcLogger.Information(method, "[NcNet] CommunicationServerManager Monitaring Inteval = {0} msec", interval);
            NcLogger.Information(method, "[NcNet] CommunicationServerManager ByteDataPoolTimeout = {0} min", timeout);
            NcLogger.Information(method, "[NcNet] CommunicationServerManager TransTempCleanupHours = {0} hour", cleanupSubDate);

            while (true)
            {
                // An exception from any server abandons the rest of that sweep; the catch logs it
                // and the loop sleeps and starts over, so the thread never exits.
                try
                {
                    // Sleeping first means the first sweep runs one full interval after the thread
                    // starts.
                    Thread.Sleep(interval);
                    if (this.ncServerList.Count <= 0)
                    {
                        continue;
                    }
                    // ロック時間を最小にするために一旦ワークリストを作る
                    List<NcCommunicationServer> ncComServWorkList = new List<NcCommunicationServer>();
                    lock (this.lockServerList)
                    {
                        this.ncServerList.ForEach(target =>
                        {
                            ncComServWorkList.Add(target);
                        });
                    }
                    foreach (NcCommunicationServer ncs in ncComServWorkList)
                    {
                        ncs.CleanupQueue();
                        // This sits inside the per-server loop, so it is called once for each
                        // registered server on every sweep.
                        NcByteDataManager.CleanupByteData(timeout);
                        int allSessionCount = ncs.GetAllSessionCount();
                        // A server with no sessions skips client release and the count check,
                        // after its queue cleanup.
                        if (allSessionCount > 0)
                        {
                            if (NcLogger.ValidTrace())
                            {
                                NcLogger.Trace(method, "----- CommunicationServerManager Monitor -----");
                                NcLogger.Trace(method, " Server: {0}", ncs.ToInformationString());
                            }
                        }
                        else
                        {
                            NcLogger.Trace(method, "CommunicationServerManager Monitor: Server({0}) is No Session.", ncs.ToInformationMiniString());
                            continue;
                        }

                        // 不正かどうか調べるための情報を取得して表示なし
                        if (NcLogger.ValidTrace())
                        {
                            NcLogger.Trace(method, "トレース出力開始 ");
                            ncs.TraceConnectedPartnerInfo();
                        }
                        // 特定の条件下で通信サーバーに繋がる情報を解除（不正な接続情報＝ディスコネクト時に接続相手側を解除できなかった情報）
                        // コネクテッドパートナーのDictionaryから不整合なデータを消す
                        ncs.ReleseInvalidClient();
                        // Invalid clients are released first, then disconnected ones.
                        ncs.ReleseDisconnectedClient();

                        // excessiveCount件以上のセッションがあったら、不正な接続の可能性があるので通知する
                        NcLogger.Trace(method, "接続数のチェック処理開始 ");
                        int AllCount, AgentCount, ConsoleCount, ServerCount, ServerManagerCount, ToolCount, UnkownCount;
                        // Only the return value is compared with the threshold; the out counts are
                        // used just for the log line.
                        int activeSessionCount = ncs.GetActiveSessionCountDetail(out AllCount, out AgentCount, out ConsoleCount, out ServerCount, out ServerManagerCount, out ToolCount, out UnkownCount);
                        NcLogger.Information(method, "CommunicationServerManager 全セッション数= {0}, Agentセッション数= {1}, Consoleセッション数= {2}, Serverセッション数= {3}, ServerManagerセッション数= {4}, Toolセッション数= {5}, Unknownセッション数= {6}, ",
                            AllCount, AgentCount, ConsoleCount, ServerCount, ServerManagerCount, ToolCount, UnkownCount);
                        // With the default 300, 300 active sessions raise notice 2013 and 299 do
                        // not. It is raised again on every sweep while the count stays high and
                        // the server's EvnetAddFlag is true.
                        if (activeSessionCount >= excessiveCount && ncs.EvnetAddFlag == true)
                        {
                            // 接続数過多を通知
                            NetUtil.SendNoticeEvent(NcNoticeMessage.NoticeLevel.Warning, 2013, NcMessage.GetMessage("NNW-1142",activeSessionCount));
                        }
                        NcLogger.Trace(method, "----------------------------------------------");
                    }
                }
                catch (Exception ex)
                {
                    // 例外をログ出力して監視を継続
                    NcLogger.Error(method, "ManagementThreadで例外が発生");
                    NcLogger.WriteException(ex);
                }
            }
        }
        /// <summary>
        /// Uses the hour count that ManagementThread reads from policy; until that thread has run
        /// the field holds 0.
        /// </summary>
        private void CleanupTransTempFile()
        {
            NcLogger.Debug(null, "CleanupTransTempFile start");
            NcSession.CleanupFileTransTempFile(NcCommunicationServerManager.cleanupSubDate);
            NcLogger.Debug(null, "CleanupTransTempFile end");
        }
        
        /// <summary>
        /// Sign applied to each step: 1 counts IDs upward, and -1 after the catch in NewSessionID
        /// counts them downward from 0.
        /// </summary>
        private static int pm = 1;

        /// <summary>
        /// 次回割り当て時の基準値
        /// </summary>
        private static long currentSessionID = 0;

        //乱数取得するためインスタンスを保存
        private static RandomNumberGenerator rand = RandomNumberGenerator.Create();

        // セッションIDのロックオブジェクト
        private static volatile object lockNewID = new object();

        // 使用中のセッションID
        private static Dictionary<long, long> sessionIdDic = new Dictionary<long, long>();

        /// <summary>
        /// Key and value are both the ID. Code outside this class must take SessionIdDicLockObj, as
        /// SetSessionIdToDic and ContainsSessionId do.
        /// </summary>
        public static Dictionary<long, long> SessionIdDic{ get { return sessionIdDic; } }
        public static object SessionIdDicLockObj = new object();

        /// <summary>
        /// セッションIDの番号を割り当てる。
        /// ユニークであることを保証する
        /// 取得に成功した時点で該当のIDは使用中として登録されるため、返却は不要
        /// </summary>
        /// <returns>割り当てられたセッションID</returns>
        internal static long NewSessionID()
        {
            // The timing includes waiting for lockNewID, and anything over 5000 ms is logged as an
            // error.
            Stopwatch stWatch = new Stopwatch();
            stWatch.Start();
            long newId = 0;
            // 重複割り当て防止
            lock (lockNewID)
            {
                // The base stays fixed across retries: with currentSessionID 100 and a step of 7
                // the candidate is 107. If 107 is in use, a new step, say 3, gives 103.
                do
                {
                    //付与する加算値を取得
                    int incrementalValue = GetIncrementalValue();
                    try
                    {
                        //次回IDを作成
                        newId = currentSessionID + (incrementalValue * pm);
                    }
                    catch(Exception e)
                    {
                        //現在のセッションIDと付与予定の加算値を含めて、overflowExceptionが発生するので、正負を逆転させる
                        NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet] セッションＩＤがオーバーしたので正負を逆転 (現在値={0},増分値={1},正負={2}) Error:{3}", currentSessionID, incrementalValue, pm, e.Message);
                        // The base is reset to 0 and the sign flipped, so the next IDs continue
                        // from 0 in the other direction, such as -4 for a step of 4.
                        pm = pm * -1;
                        currentSessionID = 0;
                        //新しく作ったcurrentSessionIDに付与した正負符号と加算値をかける
                        newId = currentSessionID + (incrementalValue * pm);
                    }
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcNet] セッションＩＤが{0}を付与", newId);
                } while (ContainsSessionId(newId) == true); //付与したIDがリスト内にあるかチェック
                // The base advances only to the accepted ID, which becomes the starting point of
                // the next call.
                currentSessionID = newId;
            }
            // The ID is handed to another thread for SetSessionIdToDic after lockNewID is
            // released.
            NcManager.RunThread("SetSessionIdToDic", new ParameterizedThreadStart(SetSessionIdToDic), newId);
            stWatch.Stop();
            if(stWatch.ElapsedMilliseconds>5000)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] セッションＩＤの生成処理に５秒より長い時間がかかりました。SessionId={0},所要時間={1}msec", newId,stWatch.ElapsedMilliseconds);
            }
            return newId;
        }

        /// <summary>
        /// RunThread向けセッションID登録
        /// </summary>
        /// <param name="args"></param>
        private static void SetSessionIdToDic(object args)
        {
            // args must be a boxed long. Dictionary.Add throws if the ID is already present.
            long id = (long)args;
            lock (SessionIdDicLockObj)
            {
                SessionIdDic.Add(id, id);
            }
        }

        private static bool ContainsSessionId(long id)
        {
            // Same lock as SetSessionIdToDic, so a check never sees the dictionary mid-update.
            lock (SessionIdDicLockObj)
            {
                return SessionIdDic.ContainsKey(id);
            }
        }

        /// <summary>
        /// セッションIDに付与する加算値を1〜10の範囲でランダムに取得する
        /// </summary>
        /// <returns></returns>
        private static int GetIncrementalValue()
        {
            byte[] buf = new byte[1];
            do
            {
                rand.GetBytes(buf);
            } while (buf[0] >= 242);
            int incrementalValue = buf[0] % 11;
            if (incrementalValue > 0)
            {
                return incrementalValue;
            }
            else
            {
                // A remainder of 0 becomes 1, so a step of 1 comes up twice as often as any other
                // step.
                return 1;
            }
        }

        private int GetAllSessionCountInstance()
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            int allCount = 0;
            // The lock is held while every server counts its sessions.
            lock (lockServerList)
            {
                foreach (NcCommunicationServer ncs in ncServerList)
                {
                    allCount += ncs.GetAllSessionCount();
                }
            }
            return allCount;
        }
        /// <summary>
        /// ライセンスオーバー対策のため、クライアント（ゴミセッション含）の数を取得
        /// </summary>
        /// <returns></returns>
        public static int GetAllSessionCount()
        {
            if (ncsManager == null)
            {
                // With no manager there is nothing to count, and int.MaxValue is returned rather
                // than 0.
                return int.MaxValue;
            }
            return ncsManager.GetAllSessionCountInstance();
        }
    }
}
