/*
 * Reaches agents through BzAgentSession connections. ConnectAgent rejects connection entries whose
 * Supplement does not match the agent's classification, chooses timeouts, opens the session,
 * records aginfo.ConnectedTarget and registers a forced-stop callback with the processor. Send
 * wraps one AgentRequest in an NcRequest, fills in a default message, marks errors as ControlError
 * and disconnects in finally. RunScript uses the first entry of aginfo.MakeConnectionList that
 * connects and runs the XML script's sequences in order. PutFile steps use that session, while
 * each RunCommand step goes through Send and so opens a second session to the same entry.
 */
using System;
using System.Text;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;
using Melvato.Net;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// Nebulaサーバー用 エージェント制御 アダプター
    /// </summary>
    public class Melvato10AgentControlAdapter : AgentControlAdapter
    {
        #region アダプター固有クラス名

        /// <summary>
        /// Nebulaサーバー固有のクラス名を返す。
        /// </summary>
        /// <returns>固有文字列</returns>
        protected override string GetAdapterName()
        {
            // Identifies this adapter to the base class. Melvato10 is the only adapter shown that
            // talks to agents through BzAgentSession.
            return "Melvato10";
        }
        #endregion

        #region エージェントに命令を送る
        /// <summary>
        /// エージェントに命令を送る。
        /// </summary>
        /// <returns>応答</returns>
        public override NcResponse Send(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // セッション(ソケット)接続
            NcResponse response;
            // On failure ConnectAgent returns null and puts the reason in response, which is
            // passed back unchanged; this check sits before the try so that finally only ever
            // disconnects a real session.
            BzAgentSession session = ConnectAgent(acp, agreq, aginfo, cninfo, out response);
            if (session == null)
            {
                return response;
            }

            // Every return from here on passes through finally, which disconnects the session,
            // including the early MCN-8017 return.
            try
            {
                NcRequest request;

                // 送信内容をログ
                if (NcLogger.ValidDebug() == false)
                {
                    // Without debug logging the trace is one line; with it, the attributes are
                    // listed as key=value pairs joined by commas, e.g. "WaitTime=30,Message=hi".
                    NcLogger.Trace(method, "[AgAdp] エージェントに命令送信 {0} => {1}:{2} ", agreq.OrderCode, 
                        aginfo.ConnectedTarget.HostName, aginfo.ConnectedTarget.PortNo);
                }
                else
                {
                    StringBuilder attr = new StringBuilder();
                    foreach (string key in agreq.Keys)
                    {
                        if (attr.Length > 0)
                        {
                            attr.Append(",");
                        }
                        attr.AppendFormat("{0}={1}", key, agreq.GetAttributeValue(key));
                    }
                    NcLogger.Trace(method, "[AgAdp] エージェントに命令送信 {0} => {1}:{2} (Attr:{3})", agreq.OrderCode, 
                        aginfo.ConnectedTarget.HostName, aginfo.ConnectedTarget.PortNo, attr.ToString());
                }

                // 送信前の切断チェック
                if (session.IsDisconnected)
                {
                    // The session can already be down here, for instance after the forced-stop
                    // callback registered in ConnectAgent has run; MCN-8017 then names the
                    // machine.
                    return new NcResponse(false, NcMessage.GetMessage("MCN-8017", aginfo.MachineName));
                }

                // リクエストオブジェクトの作成
                request = new NcRequest(AgentControlDefine.AGENT_PROCESSCODE, agreq.OrderCode, agreq);

                // リクエストを送信
                response = session.SendRequest(request);
                if (NcLogger.ValidDebug() == true)
                {
                    NcLogger.Debug(method, "[AgAdp] エージェントに命令送信 {0} => {1}:{2} ：結果 {3} {4}", agreq.OrderCode, 
                        aginfo.ConnectedTarget.HostName, aginfo.ConnectedTarget.PortNo, response.IsSuccess(), response.GetMessage(""));
                }

                // ・エージェントが本要求による処理を受け付けなかった場合。
                if (response.HasMessage() == false)
                {
                    // Only a response that has no message gets a default: MCN-8086 on success and
                    // MCN-8087 otherwise. Messages that came back from the agent are kept.
                    if (response.IsSuccess())
                    {
                        response.AddMessage(NcMessage.GetMessage("MCN-8086"));       // 正常にエージェントに転送しました。
                    }
                    else
                    {
                        response.AddMessage(NcMessage.GetMessage("MCN-8087"));       // エージェントがリクエストを受け付けませんでした。
                    }
                }

                // ・エージェント制御要求結果をエラーとして返した場合。
                if (response.IsError())
                {
                    // Tags agent-reported errors so callers can tell a control failure from a
                    // connection failure, which ConnectAgent returns without this code.
                    response.InternalDecisionCode = BzAgentControlDecisionCode.ControlError;
                }

                return response;
            }
            catch (NcNetworkException ex)
            {
                // Network faults during the exchange get MCN-8108 and other exceptions MCN-8054;
                // unlike connect failures, both are tagged ControlError.
                response = new NcResponse(false, NcMessage.GetMessage("MCN-8108", ex.Message));
                response.InternalDecisionCode = BzAgentControlDecisionCode.ControlError;
                return response;
            }
            catch (Exception ex)
            {
                response = new NcResponse(false, NcMessage.GetMessage("MCN-8054", ex.Message));
                response.InternalDecisionCode = BzAgentControlDecisionCode.ControlError;
                return response;
            }
            finally
            {
                // コネクションを切断
                session.Disconnect();
                session = null;
            }
        }
        #endregion

        #region スクリプトを実行

        public override NcResponse RunScript(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // セッション(ソケット)接続
            BzAgentSession session = null;
            NcResponse response = null;
            ConnectionInfo info = null;
            // Entries are tried in list order, and the first session that opens is used; on break,
            // info is the entry that connected. If none connects, the last ConnectAgent failure is
            // returned, and an empty list returns null.
            foreach (ConnectionInfo ci in aginfo.MakeConnectionList())
            {
                session = ConnectAgent(acp, agreq, aginfo, ci, out response);
                info = ci;
                if (session != null)
                {
                    break; // 最初に成功したソケット接続のみ使用
                }
            }
            if (session == null)
            {
                return response;
            }

            try
            {
                // Errors from RunScriptBody are tagged ControlError here, whether or not it tagged
                // them itself.
                response = RunScriptBody(acp, session, agreq, aginfo, info);
                if (response.IsError())
                {
                    response.InternalDecisionCode = BzAgentControlDecisionCode.ControlError;
                }
                return response;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException("スクリプト実行", ex);
                // Exceptions escaping RunScriptBody become MCN-8079 with the exception text;
                // finally still disconnects the session.
                response = new NcResponse(false, NcMessage.GetMessage("MCN-8079", ex.Message));
                response.InternalDecisionCode = BzAgentControlDecisionCode.ControlError;
                return response;
            }
            finally
            {
                // コネクションを切断
                session.Disconnect();
                session = null;
            }
        }

        private NcResponse RunScriptBody(AgentControlProcessor acp, BzAgentSession session, AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "[AgCtrl] RunScriptBody() Stared. Agent={0}", aginfo.ConnectedTarget.HostName);
            // The script path comes from the ScriptFile attribute; relative Local paths below are
            // resolved against its directory.
            string sfile = agreq.GetAttributeValue("ScriptFile");
            NcLogger.Trace(method, "[AgCtrl] RunScriptBody() File={0}", sfile);
            XmlConfigFile sfilecnf = null;
            string[] sequences = null;
            try
            {
                sfilecnf = new XmlConfigFile(sfile);
                // Collects the Name attribute of every RunSequence element; these names drive the
                // loop below.
                sequences = sfilecnf.GetAttributeValues("/SncScript/ScriptCommand/RunSequence", null, null, null, "Name");
                if (sequences == null)
                {
                    return new NcResponse(false, "指定されたスクリプトファイルにシーケンス情報がありません。") { InternalDecisionCode = BzAgentControlDecisionCode.ControlError };
                }
            }
            catch (Exception)
            {
                // Parse or query errors close the file if it was opened and return a general
                // script error.
                if (sfilecnf != null) { sfilecnf.Close(); }
                return new NcResponse(false, "指定されたスクリプトファイルに問題があります。") { InternalDecisionCode = BzAgentControlDecisionCode.ControlError };
            }

            foreach (string sequence in sequences)
            {
                // Each step is looked up again by Name. For a sequence "Step1" the query is
                // /SncScript/ScriptCommand/RunSequence[@Name='Step1']/@Command, and an empty value
                // stops the script with an error.
                string command = sfilecnf.GetNodeValue("{0}[@{1}='{2}']/@{3}", "/SncScript/ScriptCommand/RunSequence", "Name", sequence, "Command");
                if (StringUtil.IsNull(command))
                {
                    return new NcResponse(false, StringUtil.Format("指定されたスクリプトファイルのコマンド({0})は正しくありません。", sequence))
                    { InternalDecisionCode = BzAgentControlDecisionCode.ControlError };
                }

                if (command.Equals("PutFile", StringComparison.OrdinalIgnoreCase))
                {
                    // PutFile
                    string pFilepath = sfilecnf.GetNodeValue("{0}[@{1}='{2}']/{3}", "/SncScript/ScriptCommand/RunSequence", "Name", sequence, "Local");
                    string pUploadfilepath = sfilecnf.GetNodeValue("{0}[@{1}='{2}']/{3}", "/SncScript/ScriptCommand/RunSequence", "Name", sequence, "Remote");

                    // ローカルファイルパスがなければローカル相対パスなので変換する。
                    if (pFilepath.StartsWith("\\") || pFilepath.StartsWith("."))
                    {
                        // Local paths that start with a backslash or a dot are joined to the
                        // script file's directory; other paths are used as written.
                        pFilepath = FileUtil.JoinPathName(FileUtil.GetParentDirectoryOfFilePath(sfile), pFilepath);
                    }

                    NcResponse fileresponse = session.PutFile(pFilepath, pUploadfilepath, true, true, true, false, false, false);
                    if (fileresponse.IsError())
                    {
                        fileresponse.AddMessage("ファイル転送でエラーが発生しました。");
                        fileresponse.InternalDecisionCode = BzAgentControlDecisionCode.ControlError;
                        return fileresponse;
                    }
                    // Moves on to the next sequence; a failed transfer above stops the whole
                    // script.
                    continue;
                }
                else if (command.Equals("RunCommand", StringComparison.OrdinalIgnoreCase))
                {
                    //RunCommand
                    string pProgramname = sfilecnf.GetNodeValue("{0}[@{1}='{2}']/{3}", "/SncScript/ScriptCommand/RunSequence", "Name", sequence, "Command");
                    string pArgument = sfilecnf.GetNodeValue("{0}[@{1}='{2}']/{3}", "/SncScript/ScriptCommand/RunSequence", "Name", sequence, "Arguments");
                    string pUseracount = sfilecnf.GetNodeValue("{0}[@{1}='{2}']/{3}", "/SncScript/ScriptCommand/RunSequence", "Name", sequence, "ActiveSession");
                    string swait = sfilecnf.GetNodeValue("{0}[@{1}='{2}']/{3}", "/SncScript/ScriptCommand/RunSequence", "Name", sequence, "Wait");

                    AgentRequest runrequest = new AgentRequest(AgentControlCode.RunCommand);
                    runrequest.AddAttribute("Program", pProgramname);
                    // A missing Arguments value becomes an empty string.
                    runrequest.AddAttribute("Argument", StringUtil.IsNotNull(pArgument) ? pArgument : string.Empty);
                    runrequest.AddAttribute("IsWaitProcess", StringUtil.ToBool(swait, true));
                    runrequest.AddAttribute("IsActiveSession", StringUtil.ToBool(pUseracount, true));

                    // Send opens a separate session through ConnectAgent to the same entry while
                    // the script's session stays open. The first unsuccessful command ends the
                    // script and returns that response.
                    NcResponse runresponse = this.Send(acp, runrequest, aginfo, cninfo);
                    if (runresponse.IsSuccess() == false)
                    {
                        return runresponse;
                    }
                }
                else
                {
                    // Any command name other than PutFile or RunCommand (both matched ignoring
                    // case) stops the script.
                    return new NcResponse(false, StringUtil.Format("指定されたスクリプトファイルのコマンド({0},{1})は正しくありません。", sequence, command))
                    { InternalDecisionCode = BzAgentControlDecisionCode.ControlError };
                }
            }

            sfilecnf.Close();
            // Reached only when every sequence succeeded; with no sequences the loop does nothing
            // and this success is returned.
            return new NcResponse(true, NcMessage.GetMessage("MCN-8077"));
        }

        private BzAgentSession ConnectAgent(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo, out NcResponse response)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            BzAgentSession session;
            try
            {
                // エージェンタイプが対象と異なる
                if (cninfo.Supplement != (int)aginfo.Classification)
                {
                    // Supplement must equal the agent's Classification as an int; any other entry
                    // is rejected with MCN-8101 before a socket is opened.
                    NcLogger.Trace(method, "[AgAdp] {0}: アダプターが異なるので無視", aginfo.ComputerName);
                    response = new NcResponse(false, NcMessage.GetMessage("MCN-8101"));
                    return null;
                }

                NcLogger.Trace(method, "[AgAdp] {0}: 接続処理開始", aginfo.ComputerName);
                int ctos = 0;
                int stos = 0;
                // A request timeout above 10 is used for both connect and send. Otherwise each
                // value comes from the controller settings when that setting is positive and stays
                // 0 when it is not. Example: Timeout 30 gives 30 and 30, while Timeout 5 uses the
                // configured values.
                if (agreq.Timeout > 10)
                {
                    // 要求パラメータでの指定優先。
                    ctos = agreq.Timeout;
                    stos = agreq.Timeout;
                }
                else
                {
                    if (AgentController.GetConnectTimeoutParameter() > 0)
                    {
                        ctos = AgentController.GetConnectTimeoutParameter();
                    }

                    if (AgentController.GetSendTimeoutParameter() > 0)
                    {
                        stos = AgentController.GetSendTimeoutParameter();
                    }
                }

                // ログを残す
                LoggingConnect(method, aginfo, cninfo);

                // バインドしたソケットを生成する
                NcLogger.Trace(method, "[AgAdp] {0}: 接続タイムアウトを設定 ({1}msec)", aginfo.ComputerName, ctos);
                // Failures throw and are sorted by the catches below: session errors give MCN-8007
                // with the machine name, network errors MCN-8053 and others MCN-8054. Only after
                // success is ConnectedTarget set, which Send's log lines then read.
                session = BzCommunication.ConnectAgent(cninfo.HostName, cninfo.PortNo, ctos, stos);
                response = null;

                // 成功の場合に接続エージェント情報を詰める
                aginfo.ConnectedTarget = cninfo;

                // 強制切断用コールバックの追加
                AddForcedStopCommunicationCB(acp, session);

                return session;
            }
            catch (BzSessionException ex)
            {
                NcLogger.Warning(method, "指定されたエージェント({0}:{1})に接続失敗：{2}", cninfo.HostName, cninfo.PortNo, ex.Message);
                response = new NcResponse(false, NcMessage.GetMessage("MCN-8007", aginfo.MachineName));
            }
            catch (NcNetworkException ex)
            {
                response = new NcResponse(false, NcMessage.GetMessage("MCN-8053", ex.Message));
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                response = new NcResponse(false, NcMessage.GetMessage("MCN-8054", ex.Message));
            }
            return null;
        }

        /// <summary>
        /// Binds a session to a parameterless ForcedStopCommunication delegate. The callback does
        /// nothing once the session is gone or already disconnected, and it clears its reference
        /// after Disconnect(true), so a second call returns at once.
        /// </summary>
        private class ForcedStopCommunicationBridge
        {
            private BzAgentSession agSession { get; set; }

            public ForcedStopCommunicationBridge(BzAgentSession bas)
            {
                this.agSession = bas;
            }

            public void ForcedStopCommunicationCB()
            {
                if (agSession == null)
                {
                    return;
                }

                if (agSession.IsDisconnected)
                {
                    return;
                }
                agSession.Disconnect(true);

                agSession = null;
            }
        }

        /// <summary>
        /// Registers the bridge's callback with the processor so the session can be disconnected
        /// from outside; ConnectAgent does this for every session it opens, including those opened
        /// by RunCommand steps.
        /// </summary>
        private static void AddForcedStopCommunicationCB(AgentControlProcessor acp, BzAgentSession bas)
        {
            ForcedStopCommunicationBridge fci = new ForcedStopCommunicationBridge(bas);
            acp.AddForcedStopCommunicationCB(new ForcedStopCommunication(fci.ForcedStopCommunicationCB));
            return;
        }
        #endregion

    }
}
