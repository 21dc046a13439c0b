/*
 * Routes deserialized client requests to registered dispatchers by process code. The constructor
 * reads from policy the process/order code pairs that may run without authentication. Request
 * walks the dispatchers in order, and the first one whose process code matches decides the
 * outcome: the request is dispatched if it is anonymous-allowed or CanRun accepts the partner and
 * the server is operational. If the server is not operational the result is a stopped error, and
 * if permission is lacking it is a permission error. An unmatched code and any exception are both
 * turned into failed responses instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    /// <summary>
    /// ネットワーク・プロトコルをやり取りするサーバ側のプロセスの内容を表すクラス。
    /// </summary>
    public class NcServerProcesser : NcObject
    {
        /// <summary>登録された処理プロセスのリスト</summary>
        private List<INcProcessDispatcher> dispatcherList;

        /// <summary>
        /// 匿名処理可能な処理識別情報のリスト
        /// </summary>
        private List<NcRequest> ableableAnonymousOperationList = new List<NcRequest>();

        /// <summary>
        /// サーバ側のプロセスの内容を表す NcServerProcesser クラスの新しいインスタンスを初期化する
        /// </summary>
        public NcServerProcesser()
        {
            // The two attribute arrays are read separately and paired by index, so the i-th
            // processCode goes with the i-th orderCode. A non-numeric value makes int.Parse throw
            // FormatException, and a shorter or null orderCode array makes the constructor throw.
            dispatcherList = new List<INcProcessDispatcher>();

            // 未認証時でも実行可能な処理のリストを取得する
            string[] values1 = NcPolicy.GetAttributeValues("/Server/AbaleAbleAnonymousOperation/Operation", "processCode");
            string[] values2 = NcPolicy.GetAttributeValues("/Server/AbaleAbleAnonymousOperation/Operation", "orderCode");
            int k = 0;
            if (values1 != null)
            {
                foreach (string value1 in values1)
                {
                    // Null data: these requests serve only as code pairs for matching.
                    NcRequest req = new NcRequest(int.Parse(value1), int.Parse(values2[k]), null);
                    ableableAnonymousOperationList.Add(req);
                    k++;
                }
            }

        }

        /// <summary>
        /// 指定プロセッサを処理ディスパッチャへ追加する
        /// </summary>
        /// <param name="ndispatcher">処理ディスパッチャへ追加するプロセッサ</param>
        public void AddDispatcher(INcProcessDispatcher ndispatcher)
        {
            dispatcherList.Add(ndispatcher);
        }

        /// <summary>
        /// 指定プロセッサを処理ディスパッチャへ追加する
        /// </summary>
        /// <param name="ndispatcher">処理ディスパッチャへ追加するプロセッサ</param>
        internal void AddDispatcherToFirst(INcProcessDispatcher ndispatcher)
        {
            // Request returns at the first matching process code, so a dispatcher inserted here
            // shadows any later one with the same code.
            dispatcherList.Insert(0, ndispatcher);
        }

        /// <summary>
        /// CommunicationServer情報
        /// </summary>
        public NcCommunicationServer CommunicationServer { get; internal set; }

        /// <summary>
        /// 指定接続相手から受け取った指定処理依頼を処理する
        /// </summary>
        /// <param name="ncp">処理を依頼した接続相手</param>
        /// <param name="req">処理依頼</param>
        internal NcResponse Request(NcConnectedPartner ncp, NcRequest req)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            // 開始ログ
            if (NcLogger.ValidNcTrace())
            {
                NetUtil.Trace(mb, ncp, "【機能処理実行】開始：プロセスコード = {0}、命令コード = {1}", req.ProcessCode, req.OrderCode);
            }

            //今回動作させようとしている処理が未認証時でも実行可能な処理かをチェック
            bool ableableFlg = AbleableAnonymousOperation(req);

            NcResponse response = null;
            try
            {
                // 該当するディスパッチャがあるか判定する
                foreach (INcProcessDispatcher ndispatcher in dispatcherList)
                {
                    // Every branch inside this if returns, so only the first dispatcher with the
                    // same process code is ever considered.
                    if (req.ProcessCode == ndispatcher.GetProcessCode())
                    {
                        // A pair listed in policy, for example process 5/order 2, passes even when
                        // CanRun rejects an unauthenticated partner. Process 5/order 3 would still
                        // depend on CanRun.
                        if (ableableFlg || ndispatcher.CanRun(ncp))
                        {
                            //開始：Issue ID:2101 サービス停止操作実行後、接続中クライアントとの切断について [QA9.5.2] 
                            if (CommunicationServer.IsOperational)
                            {
                                // 該当するディスパッチャがある場合は、要求内容に応じてディスパッチして結果を取得して返す
                                response = ndispatcher.Dispatch(ncp, req);
                            }
                            else
                            {
                                // 該当したディスパッチャがあり、認証が正しい場合で、
                                // 処理プロセスのハンドラがサービス停止中の場合　は、クライアントへ停止中エラーを返却する。
                                response = new NcResponse(false, 1, NcMessage.GetMessage("NNW-1117"));
                            }
                            //終了：Issue ID:2101 サービス停止操作実行後、接続中クライアントとの切断について [QA9.5.2] 
                            return response;
                        }

                        // 該当したディスパッチャがあるが、認証が正しくない場合は、権限不足エラーを返す
                        response = new NcResponse(false, req.ProcessCode, NcMessage.GetMessage("NNW-1113"));
                        // A permission failure uses the request's process code as result code,
                        // unlike the stopped-server reply, which uses 1.
                        return response;
                    }
                }

                // 該当するディスパッチャがない場合は、規定値でエラー終了する
                NcLogger.Error(mb, "[NcNet] 未登録のプロセスコード({0})、({1},{2})", req.ProcessCode, req.OrderCode, req.HasData() ? req.GetData().GetType().ToString() : "null");
                response = new NcResponse(false, req.ProcessCode, NcMessage.GetMessage("NNW-1001", req.ProcessCode));
                // InternalErrorCode 99 marks an unregistered process code apart from the other
                // failed responses.
                response.InternalErrorCode = 99;
                return response;
            }
            catch (NcRequestDataException e)
            {
                NcLogger.Error(mb, "[NcNet] 処理依頼オブジェクトに関するエラーが発生：プロセスコード({0})、({1},{2})", req.ProcessCode, req.OrderCode, req.HasData() ? req.GetData().GetType().ToString() : "null");
                NcLogger.WriteException(e);
                // サーバイベント通知
                if (NcPolicy.GetValueAsBool("/Server/RegistServerEvent", true))
                {
                    NetUtil.SendNoticeEvent(NcNoticeMessage.NoticeLevel.Critical, 2901, NcMessage.GetMessage("NNW-1137", e.Message));
                }
                response = new NcResponse(false, req.ProcessCode, NcMessage.GetMessage("NNW-1002", req.ProcessCode, e.Message));
                return response;
            }
            catch (Exception e)
            {
                NcLogger.Error(mb, "[NcNet] 処理依頼オブジェクトに関するエラーが発生：プロセスコード({0})、({1},{2})", req.ProcessCode, req.OrderCode, req.HasData() ? req.GetData().GetType().ToString() : "null");
                NcLogger.WriteException(e);
                // サーバイベント通知
                if (NcPolicy.GetValueAsBool("/Server/RegistServerEvent", true))
                {
                    NetUtil.SendNoticeEvent(NcNoticeMessage.NoticeLevel.Critical, 2901, NcMessage.GetMessage("NNW-1138", e.Message));
                }
                response = new NcResponse(false, req.ProcessCode, NcMessage.GetMessage("NNW-1024", StringUtil.GetClassName(e), e.Message));
                return response;
            }
            finally
            {
                // 終了ログ
                if (response != null && NcLogger.ValidTrace())
                {
                    NetUtil.Trace(mb, ncp, "【機能処理実行】終了：{0}, Code={1}, Data={2}, Message={3}"
                        , response.IsSuccess() ? "成功" : "エラー", response.GetResultCode(), response.HasData() ? response.GetData().GetType().ToString() : "(NoData)", response.HasMessage() ? response.GetMessage(",") : "(Noting)");
                }
            }
        }

        /// <summary>
        /// 指定された処理依頼が未認証時に実行可能な処理かをチェックする
        /// </summary>
        /// <param name="req">処理依頼</param>
        /// <returns>true：未認証状態でも稼動可能な処理、　false：未認証状態では操作不可能</returns>
        private bool AbleableAnonymousOperation(NcRequest req)
        {
            // A pair matches only when both the order code and the process code are equal.
            bool able = ableableAnonymousOperationList.Exists(
                delegate(NcRequest operation) { return req.OrderCode == operation.OrderCode && req.ProcessCode == operation.ProcessCode; }
            );

            if (NcLogger.ValidNcTrace())
            {
                if (able)
                {
                    NetUtil.Trace(MethodBase.GetCurrentMethod(), null, "プロセスコード = {0}、命令コード = {1}は未認証時に実行可能な設定です。", req.ProcessCode, req.OrderCode);
                }
                else
                {
                    NetUtil.Trace(MethodBase.GetCurrentMethod(), null, "プロセスコード = {0}、命令コード = {1}は未認証時に実行不可能な設定です。", req.ProcessCode, req.OrderCode);
                }
            }

            return able;
        }
    }
}
