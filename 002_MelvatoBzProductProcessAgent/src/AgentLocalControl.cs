/*
 * Turns each call into one request to the local agent over a BzAgentSession and converts the reply
 * into a result code, a bool, an out or ref value, or a raw NcResponse. Most methods follow the
 * same path: build a payload (a string, an int pair, a string list or a string dictionary), pass
 * it with a message ID to the inherited SendRequest, then read IsError or IsSuccess, HasData,
 * GetData and GetResultCode from the reply. Slow operations use SendLongtimeRequest instead, with
 * a timeout read from policy on each call. Most int-returning methods map disconnects and null
 * references to ERROR_COMMUNICATION and any other exception to ERROR_UNKNOWN, and bool methods
 * fall back to false or a default. The session comes from the constructor, and GetSession reopens
 * it once it has dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Melvato.Common;
using Melvato.Net;
using Melvato.BzProduct.Functional;
using AgentController = Melvato.BzProduct.Functional.AgentController;
using Melvato.BzProduct.Common;
using Melvato.Util.Security;
using Melvato.BzProduct.Functional.ServerInterface;
using Melvato.BzProduct.Functional.ServerInterface.Auth;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// Request wrapper for the local agent. The session field, SendRequest and SendLongtimeRequest
    /// are not declared here and are reached through the BzAgentAddonOperation base, so every
    /// method below shares whatever session this instance currently holds. The class keeps no other
    /// state, so calls do not depend on each other through fields. Any ordering between them is up
    /// to the agent and the callers.
    /// </summary>
    public class AgentLocalControl : BzAgentAddonOperation, IAgentLocalControl
    {
        #region IAgentLocalControlスキーマ

        /// <summary>
        /// Parameterless form: the base is given a null session and the literal 5000, and the body
        /// then opens the local agent connection itself. An instance built this way owns a live
        /// session from the start, unless ConnectLocalAgent itself fails.
        /// </summary>
        public AgentLocalControl()
            :base(null, 5000)
        {
            // Assigned after the base constructor has run, so it replaces the null that the base
            // was given. Later calls use this session until GetSession finds it null or
            // disconnected and reconnects.
            session = BzCommunication.ConnectLocalAgent();
        }

        /// <summary>
        /// Reuses a session that the caller already holds, with the same 5000 passed to the base.
        /// No connection is opened here. If the session passed in is null, requests go through the
        /// base with a null session until GetSession is called.
        /// </summary>
        public AgentLocalControl(BzAgentSession session)
            :base(session, 5000)
        {

        }

        /// <summary>
        /// Sends the program name as a single string under message ID 5000 and reduces the reply to
        /// IsSuccess. There is no try block, so a disconnect or null-session exception thrown by
        /// SendRequest reaches the caller instead of being turned into false.
        /// </summary>
        public bool Permission(String pgname)
        {
            NcResponse result = SendRequest(5000, new BdStringData(pgname));
            return result.IsSuccess();
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ファイル・フォルダーの移動予約を依頼します。
        /// </summary>
        /// <param name="path">フルパス</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_CallBzRegistMoveFileEx(String path)
        {
            // Checks the path, sends it as one string under message ID 80003, and returns the
            // agent's result code unchanged. Agent-side errors are only logged, never remapped, so
            // the caller sees the agent's own negative code. Every exception is caught below, so
            // the caller always gets an int and never a thrown exception.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(methodBase, "RL_BzRegistMoveFileEx() start");

            try
            {
                // Pathが空白の場合はエラー
                if (string.IsNullOrEmpty(path))
                {
                    NcLogger.Error(methodBase, "RL_BzRegistMoveFileEx() Error. Path = {0}", path);
                    // Null and "" both stop here before any request is sent. A path made only of
                    // spaces, such as "   ", passes IsNullOrEmpty and is sent to the agent as it
                    // is.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_INVALID_PARAMETER;
                }

                BdStringData data = new BdStringData(path);
                // If the connection is gone, SendRequest can throw NcNetworkDisconnectedException.
                // The first catch below turns that into ERROR_COMMUNICATION instead of letting it
                // escape.
                NcResponse result = SendRequest(80003, data);
                if (result.IsError())
                {
                    NcLogger.Error(methodBase, "RL_BzRegistMoveFileEx() SendRequest Error.[{0}]", result.GetResultCode().ToString());
                }

                // Returned whether or not IsError was true. The error branch above only logs, so a
                // permission or parameter failure from the agent reaches the caller as the agent's
                // own code.
                return result.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                // A null reference during the send gets the same code as a disconnect. Later
                // methods in this class log this case as an abnormal session state, so both are
                // treated as a transport problem.
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                // Last-resort branch. Anything not caught above, for example a failure inside the
                // payload type, becomes ERROR_UNKNOWN, so the int contract holds on every path.
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     Agentに対してPC再起動を依頼します。
        /// </summary>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_Reboot()
        {
            // Sends message ID 10000 with no payload and returns the agent's reply code. The
            // method reads no data back, so the code is the only outcome visible to the caller.
            // The exception mapping is the same as in RL_CallBzRegistMoveFileEx.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // The overload without a data argument sends only the message ID.
                NcResponse response = SendRequest(10000);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // An error code is logged above and then passed through, so 0 and each negative
                // code reach the caller untouched.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                // Mapped to ERROR_COMMUNICATION, the same code RL_GetSkStatus uses when it folds
                // timeouts, so callers cannot tell these two apart by code alone.
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     Agentに対して、シャットダウンを依頼します。
        /// </summary>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_Shutdown()
        {
            // Same structure as RL_Reboot, but with message ID 10010 and no payload. Only the
            // agent's reply code is returned, and no data is read.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // The request carries no arguments, so nothing here limits when the shutdown may
                // be asked for. Any such check would have to be made by the agent or by the
                // caller.
                NcResponse response = SendRequest(10010);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // An error is logged above and then passed through unchanged, so callers can
                // branch on the agent's specific negative code.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                // A lost connection while asking for shutdown gives ERROR_COMMUNICATION. The
                // caller cannot tell from this whether the agent received the request.
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }



        /// ------------------------------------------------------------
        /// <summary>
        ///     引数で指定したファイルにクライアントの環境を取得して設定を行います。
        /// </summary>
        /// <param name="path">フルパス</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetClientEnv(String path)  // No.3  RL_GetClientEnv(IN OUT BZC_CLIENT_DATA &oClientData);
        {
            // Sends a file path under message ID 20030 and returns only the reply code. No payload
            // is read from the reply, so whatever the agent produces for this call has to be
            // picked up from that path by the caller. RL_GetClientEnv_Direct returns the data over
            // the session instead.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // Pathが空白の場合はエラー
                if (string.IsNullOrEmpty(path))
                {
                    NcLogger.Error(methodBase, "RL_GetClientEnv() Error. Path = {0}", path);
                    // An empty path is refused with ERROR_INVALID_PARAMETER before any traffic,
                    // the same rule as the other path-taking methods.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_INVALID_PARAMETER;
                }

                BdStringData data = new BdStringData(path);
                // The path travels as a single BdStringData and is not normalised or checked for
                // existence here.
                NcResponse result = SendRequest(20030, data);
                if (result.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", result.GetResultCode().ToString());
                }

                // The code is returned even after an error has been logged, so the caller decides
                // how to handle each failure.
                return result.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     クライアントの環境（ライセンスと、オプション情報の取得）を行います。
        /// </summary>
        /// <param name="clientData">PCの情報</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetClientEnv_Direct(ref BzConfig.BzClientData clientData)  // No.3  RL_GetClientEnv(IN OUT BZC_CLIENT_DATA &oClientData);
        {
            // Reads the client data structure over the session instead of through a file. Message
            // ID 20040 carries no payload, and the reply must hold a BdClientData. clientData is
            // overwritten only on a reply that is both successful and carries data. On every
            // failure path it keeps the value the caller passed in.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                NcResponse res = SendRequest(20040);
                if (res.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", res.GetResultCode().ToString());

                    // An error reply can still carry code OK or 999. Passing OK on would look like
                    // success to a caller that only checks the code, so both are folded into
                    // ERROR_COMMUNICATION. Any other code is passed through as it is.
                    switch (res.GetResultCode())
                    {
                        case (int)NcCommunication.ERROR_RESULT_CODE.OK:
                        case 999:
                            return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
                        default:
                            return res.GetResultCode();
                    }
                }

                // A success reply with no payload becomes ERROR_NOT_FOUND, so the caller never
                // gets a success code together with an unchanged clientData.
                if (!res.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                // Direct cast. A payload of any other type throws InvalidCastException, which the
                // final catch turns into ERROR_UNKNOWN, and clientData stays unchanged.
                BdClientData responseData = (BdClientData)res.GetData();

                // The ClientData from the reply replaces the caller's variable. This is the only
                // line where the ref parameter is written.
                clientData = responseData.ClientData;

                // Reached only on success, so this returns the success code from the reply.
                return res.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }


        /// ------------------------------------------------------------
        /// <summary>
        ///     PCのディスク容量情報を取得します。
        /// </summary>
        /// <param name="diskPar">ディスクの使用率</param>
        /// <param name="ramDiskSize">RAMディスクのサイズ</param>
        /// <param name="ramDiskUse">RAMディスクの使用率</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetDiskSizeInfo(ref int diskPar, ref int ramDiskSize, ref int ramDiskUse)
        {
            // Reads three ints from one reply under message ID 20042: IntValue1 goes to diskPar,
            // IntValue2 to ramDiskSize and IntValue3 to ramDiskUse. Unlike RL_GetClientEnv_Direct,
            // an error reply's code is returned as it is, with no OK or 999 remapping. The three
            // ref values are written only after both the error check and the no-data check pass,
            // so on failure they keep the caller's values.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                NcResponse res = SendRequest(20042);
                if (res.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", res.GetResultCode().ToString());
                    // Returning here, before the data checks, leaves all three ref arguments
                    // untouched.
                    return res.GetResultCode();
                }

                if (!res.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    // A success reply without data is reported as ERROR_NOT_FOUND rather than as
                    // the reply's own success code.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                // The payload must be a BdIntIntIntData. Any other type throws and ends in the
                // ERROR_UNKNOWN catch before any ref value changes.
                BdIntIntIntData responseData = (BdIntIntIntData)res.GetData();

                // The three assignments happen together, with nothing between them that can throw,
                // so a caller sees either all three values updated or none.
                diskPar = responseData.IntValue1;
                ramDiskSize = responseData.IntValue2;
                ramDiskUse = responseData.IntValue3;

                return res.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }


        /// ------------------------------------------------------------
        /// <summary>
        ///     引数で指定したファイルにクライアントの環境を取得して設定を行います。
        /// </summary>
        /// <param name="path">フルパス</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_SetClientEnv(String path)  // No.4  RL_SetClientEnv(IN BZC_CLIENT_DATA &iClientData);
        {
            // Counterpart of RL_GetClientEnv: a path is sent under message ID 20050 and only the
            // reply code comes back. The file contents are not read or checked on this side, so a
            // missing or malformed file can only show up in the agent's result code.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // Pathが空白の場合はエラー
                if (string.IsNullOrEmpty(path))
                {
                    NcLogger.Error(methodBase, "RL_SetClientEnv() Error. Path = {0}", path);
                    // Null or empty paths are rejected locally with ERROR_INVALID_PARAMETER, and
                    // the agent is never contacted.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_INVALID_PARAMETER;
                }

                BdStringData data = new BdStringData(path);
                // Plain SendRequest, unlike RL_SetClientEnv_Direct, which waits with a policy
                // timeout for the same kind of operation.
                NcResponse result = SendRequest(20050, data);
                if (result.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", result.GetResultCode().ToString());
                }

                return result.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     PCの情報を構造体BzClientDataの情報に設定します。
        /// </summary>
        /// <param name="clientData">PCの情報</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_SetClientEnv_Direct(BzConfig.BzClientData clientData)  // No.4  RL_SetClientEnv(IN BZC_CLIENT_DATA &iClientData);
        {
            // Sends the whole client data structure instead of a path, using SendLongtimeRequest
            // so the wait is bounded by a timeout read from policy instead of using plain
            // SendRequest. The agent's result code is logged at Information level on every outcome
            // and returned as it is.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // clientDataがnullの場合はエラー
                if (clientData == null)
                {
                    NcLogger.Error(methodBase, "RL_SetClientEnv_Direct() Error. BzClientData is null.");
                    // Null is reported as ERROR_PARAMETER_6, a different code from the
                    // ERROR_INVALID_PARAMETER that the path methods use for empty strings. Callers
                    // that check for a bad argument have to handle both.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_PARAMETER_6;
                }

                // The timeout is read from the policy key XML_WAIT_SESSION_TIMEOUT, with
                // WAIT_SESSION_TIMEOUT passed as the default. It is read again on every call, so a
                // policy change takes effect on the next request without recreating this object.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);

                // The struct is wrapped in BdClientData, the same type that RL_GetClientEnv_Direct
                // casts its reply to, so data travels in the same form in both directions.
                NcResponse result = SendLongtimeRequest(20060, time, new BdClientData(clientData));
                if (result.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", result.GetResultCode().ToString());
                }

                // Logged whether or not the request failed, so the result code is always present
                // in the log for later tracing.
                NcLogger.Information(methodBase, "SendRequest() res.GetResultCode()={0}", result.GetResultCode().ToString());

                return result.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     強制復旧指示を行います。
        /// </summary>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_ForceRecovery()  // No.5  RL_ForceRecovery();
        {
            // Sends message ID 20020 with no payload and returns the agent's code. As in the other
            // plain command wrappers, only the code matters, and the exception mapping is the
            // standard one for this class.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // No arguments are sent, so repeated calls send identical requests. Whether a
                // repeat has any effect is decided by the agent.
                NcResponse response = SendRequest(20020);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // The agent's code is passed through, including error codes that were only logged
                // above.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     SKステータスを取得します。
        /// </summary>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_GetSkStatus()
        {
            // Raw variant: exceptions from SendRequest are not caught here and reach the caller,
            // who must read the NcResponse on their own. The ref overload below wraps this one and
            // adds the decoding and the exception mapping.
            return SendRequest(20070);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     SKステータスを取得します。
        /// </summary>
        /// <param name="subSystemStatus">サブシステムの状態</param>
        /// <param name="skStatus">SKステータス</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetSkStatus(ref int subSystemStatus, ref uint skStatus)
        {
            try
            {
                // Uses the raw overload above, so both forms share message ID 20070. Any exception
                // it lets through is caught by this method's catch blocks.
                NcResponse res = RL_GetSkStatus();

                if (res.IsError())
                {
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "SendRequest() Error.[{0}]", res.GetResultCode().ToString());

                    // 結果コードが正常またはタイムアウトの場合は -800 に変換して返す
                    if (res.GetResultCode() == (int)NcCommunication.ERROR_RESULT_CODE.OK ||
                        res.GetResultCode() == 999
                    )
                    {
                        return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
                    }

                    // Error codes other than the two folded above are returned as they are.
                    return res.GetResultCode();
                }

                // A success reply without data gives ERROR_NOT_FOUND, and both ref values stay as
                // the caller passed them.
                if (!res.HasData())
                {
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "SendRequest() Error. No Result data.");
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                // The payload must be a BdIntIntData. Any other type throws, and the catch-all
                // returns ERROR_UNKNOWN.
                BdIntIntData responseData = (BdIntIntData)res.GetData();

                subSystemStatus = responseData.IntValue1;
                // IntValue2 is reinterpreted as uint. In the default unchecked context a reply of
                // -1 becomes 4294967295 instead of failing, so the full 32-bit pattern is kept.
                skStatus = (uint)responseData.IntValue2;

                return res.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     クライアントの状態を取得を行います。
        /// </summary>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_GetClientStatus()
        {
            // Raw variant for message ID 20080. It has no try block, so connection exceptions
            // reach the caller, and the reply is returned without being decoded.
            return SendRequest(20080);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     クライアントの状態を取得を行います。
        /// </summary>
        /// <param name="type">端末制御のタイプ</param>
        /// <param name="mode">動作中の制御モード</param>
        /// <param name="skStatus">SKステータス</param>
        /// <param name="meNo">符号</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetClientStatus(ref int type, ref int mode, ref int skStatus, ref int meNo)
        {
            // Decodes the raw client status reply into four ints. The ref values are assigned only
            // after both the error check and the no-data check pass. An error code is returned
            // without the OK or 999 remapping that RL_GetSkStatus applies.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // ステータス情報を取得
                NcResponse response = RL_GetClientStatus();
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // The error code is returned as it is, and all four ref arguments stay
                    // untouched.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    // A success reply without data gives ERROR_NOT_FOUND, so no ref value changes.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                BdGenericList<BdIntData> getDataList = new BdGenericList<BdIntData>();

                // The payload must be a list of at least four BdIntData. With a shorter list, the
                // ref values before the missing index are already written when the index access
                // throws, and the catch-all then returns ERROR_UNKNOWN.
                getDataList = (BdGenericList<BdIntData>)response.GetData();

                // Fixed positions: [0] control type, [1] running control mode, [2] SK status, [3]
                // number. Reordering on the agent side would silently swap these values.
                type = getDataList.ListValue[0].IntValue;
                mode = getDataList.ListValue[1].IntValue;
                skStatus = getDataList.ListValue[2].IntValue;
                meNo = getDataList.ListValue[3].IntValue;

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ==============================================================================
        /// <summary>
        ///     ドライバエラーアイコンを有効にするか指定した状態のものかどうかを確認します。
        /// </summary>
        /// <param name="status">状態</param>
        /// <returns>true：表示を行う、false：表示を行わない</returns>
        /// ==============================================================================
        public bool RL_GetEnableDriverErrorIconFlag(AgentManager.DRIVER_STATUS status)
        {
            // Defaults to true, so the icon is shown whenever the agent cannot be asked or answers
            // badly. Only a successful reply with a BdBoolData payload can return false.
            // Exceptions are logged and swallowed, and the method always returns a bool.
            bool isDisplay = true;
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "RL_GetEnableDriverErrorIconFlag() 処理を開始。");

            try
            {
                // The status enum is sent as its int value, not its name, so both sides must agree
                // on the numeric values of DRIVER_STATUS.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetEnableDriverErrorIconFlag, new BdIntData((int)status));
                if (response.IsSuccess())
                {
                    if (response.HasData())
                    {
                        // The payload is cast directly to BdBoolData. Another type throws, is
                        // caught below, and leaves the default of true in place.
                        bool result = ((BdBoolData)response.GetData()).BoolValue;

                        NcLogger.Trace(methodBase, "RL_GetEnableDriverErrorIconFlag() 表示設定を取得。対象となる状態：{0}、表示設定：{1}", status.ToString(), result);

                        // This is the only place isDisplay can change, so a missing payload or a
                        // failure keeps the icon visible.
                        isDisplay = result;
                    }
                    else
                    {
                        // A success reply with no data is logged as an error but still returns the
                        // default of true.
                        NcLogger.Error(methodBase, "RL_GetEnableDriverErrorIconFlag() 結果オブジェクトにデータが格納されていない。結果：{0}", response.GetResultCode());
                    }
                }
                else
                {
                    NcLogger.Error(methodBase, "RL_GetEnableDriverErrorIconFlag() 処理に失敗。結果：{0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isDisplay;
        }

        /// ==============================================================================
        /// <summary>
        ///     LLコードを取得します
        /// </summary>
        /// <param name="llCode">取得したLLコード</param>
        /// <returns>処理の正否。true:処理成功、false:処理失敗。</returns>
        /// ==============================================================================
        public bool RL_GetLLCode(out string llCode)
        {
            // llCode starts empty and bRet starts false, so every failure path, exceptions
            // included, returns false with an empty code. Callers should test the bool rather than
            // the string, because a successful reply can also carry an empty string.
            llCode = string.Empty;
            bool bRet = false;
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "RL_GetLLCode() 処理を開始。");

            try
            {
                // No payload is sent. The message ID alone selects the request.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetLLCode);
                if (response.IsSuccess())
                {
                    if (response.HasData())
                    {
                        NcLogger.Trace(methodBase, "RL_GetLLCode() LLCODEの取得に成功。");
                        bRet = true;
                        // bRet is set before the cast. If the payload is not a BdStringData, the
                        // cast throws and bRet stays true, but the exception skips the return at
                        // the end of the try, and the catch then falls through to return bRet.
                        llCode = ((BdStringData)response.GetData()).StringValue;
                    }
                    else
                    {
                        NcLogger.Error(methodBase, "RL_GetLLCode() 処理に失敗。結果：{0}", response.GetResultCode());
                    }
                }
                else
                {
                    // Any non-success reply, error or not, ends here with false.
                    NcLogger.Error(methodBase, "RL_GetLLCode() 処理に失敗。結果：{0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return bRet;
        }

        /************=====RL_CHMODE=====************/
        /// ------------------------------------------------------------
        /// <summary>
        ///     「すべき制御モード」を変更する処理を依頼します。
        /// </summary>
        /// <param name="repairMode">復旧モード</param>
        /// <param name="action">処理種別</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_ChangeRepairMode(BlibDataManger.REPAIR_MODE repairMode, BlibDataManger.ONE_TIME_ACTION action)  // No.8  RL_ChangeRepairMode();
        {
            // Sends the two enums as an int pair, repairMode first and action second, under the
            // RL_CHMODE message ID. The agent's code is returned as it is, and exceptions follow
            // the standard mapping.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // Both enums are cast to int, so the agent receives only their numeric values and
                // both sides must share the enum definitions.
                BdIntIntData data = new BdIntIntData((int)repairMode, (int)action);
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_CHMODE, data);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // An error code is returned after logging, so callers see the agent's specific
                // reason.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     OSクイック復旧の「すべき制御モード」を変更する処理を依頼します。
        /// </summary>
        /// <param name="action">処理種別</param>
        /// <param name="mode">OSクイック復旧の「すべき制御モード」</param>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_ChangeOsQuickRecoveryMode(AgentController.OsQuickRecoveryAction action, AgentController.RepairMode_RCHMODE mode)  // No.8  RL_ChangeRepairMode();
        {
            // Returns the raw NcResponse and has no try block, so connection failures reach the
            // caller as exceptions. The pair order is action first, then mode, the reverse of the
            // mode-then-action order in RL_ChangeRepairMode.
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "RL_ChangeRepairMode_CHMODE() Start.");

            // Position matters: IntValue1 carries action and IntValue2 carries mode.
            BdIntIntData data = new BdIntIntData((int)action, (int)mode);
            return SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_ChangeOsQuickRecoveryMode, data);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ブート設定変更依頼を行います。
        /// </summary>
        /// <param name="bootEnv">ブート環境</param>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_ChangeBootEnv(int bootEnv)
        {
            // Sends bootEnv as a single int without checking its range locally, and returns the
            // raw reply. Exceptions reach the caller because there is no try block.
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "RL_ChangeBootEnv() Start.");

            BdIntData data = new BdIntData(bootEnv);
            // The message ID is taken from the same BzMsgIdAgentControl enum as most requests in
            // this class.
            return SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_ChangeBootEnv, data);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ブート簡易選択画面の予約の設定を依頼を行います。
        /// </summary>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_ReserveBootSimpleEnvDlg()
        {
            // Sends only the message ID and returns the raw reply. The caller must check IsSuccess
            // and also handle exceptions from SendRequest.
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "RL_ReserveBootSimpleEnvDlg() Start.");

            return SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_ReserveBootSimpleEnvDlg);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     OS変更依頼を行います。
        /// </summary>
        /// <param name="partitionNo">パーティション番号</param>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_ChangeOS(int partitionNo)
        {
            // The partition number is sent as a single int and is not validated here. A bad value
            // can only be rejected by the agent, and that rejection shows up in the returned
            // NcResponse.
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "RL_ChangeOS() Start.");

            BdIntData data = new BdIntData(partitionNo);
            // Returns the reply without reading it, the same pattern as the other
            // NcResponse-returning methods in this class.
            return SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_ChangeOS, data);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     PCのメインボードにデフォルトOSに戻るように依頼を行います。
        /// </summary>
        /// <param name="setting">情報保持エリア</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_IsMBDefaultBootOS(ref byte setting)
        {
            // Reads a single setting byte from the agent. The ref value changes only after both
            // the error check and the no-data check pass. Failures return the agent's error code
            // or ERROR_NOT_FOUND, and exceptions follow the standard mapping.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_IsMBDefaultBootOS);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // Returning here leaves setting unchanged, so callers must check the code
                    // before trusting the byte.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    // A success reply with no data gives ERROR_NOT_FOUND instead of a success code
                    // with a stale byte.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                var getData = new BdIntData();

                getData = (BdIntData)response.GetData();

                // The int is narrowed to byte. In the default unchecked context 300 becomes 44, so
                // values above 255 wrap instead of failing.
                setting = (byte)getData.IntValue;
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARAMEX_ACT_SETTOBYTE
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <param name="data">セットするAgent内情報</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOBYTE action, byte data)
        {
            // Overload picked by the enum type of action, here the SETTOBYTE family. The action
            // and the byte travel as an int pair under the PARAMEX_ACT_SETTOBYTE message ID, the
            // byte widened to int, so data 200 is sent as 200. The agent's code is returned as it
            // is.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // The order inside the pair is fixed: the action's int value first, then the data.
                BdIntIntData requestData = new BdIntIntData((int)action, (int)data);
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.PARAMEX_ACT_SETTOBYTE, requestData);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // Returned directly. RL_SetJobForceFlg and similar wrappers further down pass this
                // code straight through.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }




        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARAMEX_ACT_SETTOINT
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <param name="data">セットするAgent内情報</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOINT action, int data)
        {
            // Int-family overload: same pair layout as the byte version, but data is sent at full
            // int range under the PARAMEX_ACT_SETTOINT message ID. Callers such as
            // RL_SetJobForceSchID use this path.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // No widening is needed here, and negative values are sent as they are.
                BdIntIntData requestData = new BdIntIntData((int)action, data);
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.PARAMEX_ACT_SETTOINT, requestData);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // The agent's code is returned unchanged, with the same exception mapping as the
                // other setters.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARAMEX_ACT_SETTOCHAR
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <param name="data">セットするAgent内情報</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOCHAR action, char data)
        {
            // Char-family overload. Unlike the byte and int versions it sends a string pair: if
            // the action's underlying value were 7 and data were 'Y', the payload would be ("7",
            // "Y").
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // The enum's numeric value is used, not its name, so the agent receives digits for
                // the action in every family.
                int actionNo = (int)action;

                // char.ToString() always yields a one-character string, which matches the
                // single-character parse in the char getter below.
                NcStringStringData requestData = new NcStringStringData(actionNo.ToString(), data.ToString());

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.PARAMEX_ACT_SETTOCHAR, requestData);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // Returned even on error, after logging, like the other setters.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARMEX_ACT_GETTOBYTE
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOBYTE action)
        {
            // Raw byte-family getter: only the action's int value is sent, and the undecoded reply
            // is returned. There is no try block, so exceptions reach the caller unless it is
            // reached through the ref overload, which catches them.
            BdIntData data = new BdIntData((int)action);
            return SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.PARMEX_ACT_GETTOBYTE, data);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARMEX_ACT_GETTOINT
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOINT action)
        {
            // Raw int-family getter, identical in shape to the byte one except for the message ID.
            // Decoding happens in the matching ref overload.
            BdIntData data = new BdIntData((int)action);
            return SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.PARMEX_ACT_GETTOINT, data);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARMEX_ACT_GETTOCHAR
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <returns>NcResponse結果</returns>
        /// ------------------------------------------------------------
        public NcResponse RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOCHAR action)
        {
            // Raw char-family getter. The request is still an int, but the ref overload below
            // expects the reply as a BdStringData rather than an int.
            BdIntData data = new BdIntData((int)action);
            return SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.PARMEX_ACT_GETTOCHAR, data);
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARMEX_ACT_GETTOBYTE
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <param name="value">Agent内情報</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOBYTE action, ref byte value)
        {
            // Uses the raw byte getter and decodes the reply. value changes only when the reply is
            // successful and has data. Exceptions from the raw call are caught here with the
            // standard mapping.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                NcResponse response = RL_GetParmEx(action);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // On error the ref value keeps what the caller passed, and the agent's code is
                    // returned.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    // Success without data is reported as ERROR_NOT_FOUND.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                BdIntData getData = (BdIntData)response.GetData();

                // Narrowed to byte. In the default unchecked context a reply of 256 becomes 0, so
                // an out-of-range reply wraps silently.
                value = (byte)getData.IntValue;

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARMEX_ACT_GETTOINT
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <param name="value">Agent内情報</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOINT action, ref int value)
        {
            // Int-family decoder. It follows the same order as the byte version, without the
            // narrowing, so the full int reply reaches value.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                NcResponse response = RL_GetParmEx(action);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // An error code is returned before the payload is read, so value stays
                    // untouched.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                BdIntData getData = (BdIntData)response.GetData();

                // Copied without conversion, so negative replies pass through.
                value = getData.IntValue;

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     連携で使用される情報をセット・ゲットします。　PARMEX_ACT_GETTOCHAR
        /// </summary>
        /// <param name="action">連携情報区分</param>
        /// <param name="value">Agent内情報</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOCHAR action, ref char value)
        {
            // Char-family decoder. The reply must be a BdStringData holding exactly one character.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                NcResponse response = RL_GetParmEx(action);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // On error, value keeps the caller's original character.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                BdStringData getData = (BdStringData)response.GetData();

                // Convert.ToChar(string) needs a string of length exactly 1. Both "" and "AB"
                // throw FormatException, and null throws ArgumentNullException. The catch-all
                // turns either into ERROR_UNKNOWN with value unchanged.
                value = Convert.ToChar(getData.StringValue);

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ログ・イベントへの新規情報を追加を依頼を行います。
        /// </summary>
        /// <param name="type">種別</param>
        /// <param name="date">日付</param>
        /// <param name="msg">メッセージ本文</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_AddNewEvent(int type, string date, string msg)
        {
            // Sends a new event as three strings in fixed positions [type, date, msg], with type
            // written out by ToString(). date is passed through without formatting or checking, so
            // its form is set by the caller. This is the only method in the class that catches
            // NcNetworkProtocolException separately.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // A fresh list per call. Items are added through ListValue, so their order is the
                // insertion order below.
                BdGenericList<BdStringData> iData = new BdGenericList<BdStringData>();

                // The int type is converted with ToString(), so 3 is sent as "3".
                iData.ListValue.Add(new BdStringData(type.ToString()));
                iData.ListValue.Add(new BdStringData(date));
                iData.ListValue.Add(new BdStringData(msg));

                // The agent's answer decides success, and an error is logged below and returned.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.AddNewEvent, iData);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NcNetworkProtocolException ex)
            {
                NcLogger.WriteException(ex);
                // Returns the literal -801 instead of an enum constant, so a caller comparing
                // against ERROR_RESULT_CODE values needs a separate case for it.
                return -801;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     イベント情報の完全削除を依頼を行います。
        /// </summary>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_ClearEvent()
        {
            // Sends only the ClearEvent message ID and returns the agent's code. Nothing is
            // cleared locally, and the exception mapping is the standard one.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // No payload is sent, so the scope of the clear is decided by the agent alone.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ClearEvent);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // Error codes are logged above and returned unchanged.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     アプリからのアクセスを拒否を依頼を行います。
        /// </summary>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_EventLock()
        {
            // Asks the agent to refuse application access (EventLock). Only the result code comes
            // back. The counterpart is RL_EventUnLock, and this class does not track which of the
            // two was called last.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // No arguments are sent. The lock state is held by the agent, not by this object.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.EventLock);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // The agent's code is returned as it is.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     アプリからのアクセスを拒否を解除を依頼を行います。
        /// </summary>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_EventUnLock()
        {
            // Reverses RL_EventLock through the EventUnLock message ID. As with the lock, no state
            // is kept here, so calling unlock without a prior lock is left to the agent to handle.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.EventUnLock);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // Returns the agent's code, error or not.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     イベント情報の件数を取得します。
        /// </summary>
        /// <param name="size">現在の数</param>
        /// <param name="overflow">オフセット</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetEventSize(ref int size, ref int overflow)
        {
            // Reads two ints under GetEventSize: IntValue1 goes to size and IntValue2 to overflow.
            // Both ref values change together, and only after the error check and the no-data
            // check pass.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetEventSize);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // Error path: both ref arguments keep the caller's values.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                // The payload must be a BdIntIntData. Another type throws before either ref value
                // changes.
                BdIntIntData getData = (BdIntIntData)response.GetData();

                // Assigned back to back with nothing between them that can throw, so the pair
                // stays consistent.
                size = getData.IntValue1;
                overflow = getData.IntValue2;

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     指定したインデックスのイベント情報を取得します。
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="eventFlg">種別</param>
        /// <param name="wcEvent">メッセージ本文</param>
        /// <param name="wcDate">日付</param>
        /// <returns>
        /// <para>0:正常</para>
        /// <para>-15:引数不正</para>
        /// <para>-200:引数が不正</para>
        /// <para>-201:下で引数の上限値を超えている</para>
        /// <para>-400:このデータを処理するパーミッションを持っていない</para>
        /// <para>-404:処理系の例外</para>
        /// <para>-500:続行不可能なエラー</para>
        /// <para>-600:処理の失敗</para>
        /// <para>-800:通信の不正</para>
        /// <para>-1000:それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetEventAt(int index, ref int eventFlg, ref string wcEvent, ref string wcDate)
        {
            // Fetches one event by index and decodes three strings. The index is sent as is, so
            // range checks happen on the agent side and an out-of-range index comes back as the
            // agent's error code.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // Built before the try. Only the int index is wrapped, so nothing here depends on the
            // session.
            BdIntData iData = new BdIntData(index);
            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetEventAt, iData);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // An error code returns before any ref value changes.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                BdGenericList<BdStringData> resultdata = new BdGenericList<BdStringData>();

                resultdata = (BdGenericList<BdStringData>)response.GetData();
                // int.Parse throws FormatException on a non-numeric flag. Because it runs first, a
                // bad flag leaves all three ref values untouched, and the catch-all returns
                // ERROR_UNKNOWN.
                eventFlg = int.Parse(resultdata.ListValue[0].StringValue);
                // The reply order is [flag, message, date], which differs from the [type, date,
                // msg] order that RL_AddNewEvent sends. Index 1 is therefore the message and index
                // 2 the date.
                wcEvent = resultdata.ListValue[1].StringValue;
                wcDate = resultdata.ListValue[2].StringValue;

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データバックアップをしているPCのバックアップ状態の情報取得を行います。
        /// </summary>
        /// <param name="seq">取得した情報：要求ID</param>
        /// <param name="error">取得した情報：エラー内容</param>
        /// <param name="max">取得した情報：データ数</param>
        /// <param name="index">取得した情報：現在の処理インデックス</param>
        /// <param name="data">取得した情報：ファイル名</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetLCMBackupState(ref uint seq, ref uint error, ref uint max, ref uint index, ref string data)
        {
            // All five outputs are reset first, so on any failure the caller sees zeros and an
            // empty string instead of stale values. There is no NullReferenceException catch here,
            // so that case falls to the catch-all and returns ERROR_UNKNOWN rather than
            // ERROR_COMMUNICATION.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            seq = 0;
            error = 0;
            max = 0;
            index = 0;
            data = string.Empty;

            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetLCMBackupState);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // By this point the outputs have already been zeroed, so returning an error
                    // still changes the caller's variables.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    // Success without data also leaves the zeroed defaults in place.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                BdGenericList<BdStringData> resultdata = new BdGenericList<BdStringData>();

                resultdata = (BdGenericList<BdStringData>)response.GetData();
                // uint.TryParse writes 0 when it fails, so a value such as "-5" or "abc" is logged
                // as a warning and reported as 0. The method still returns the agent's code, so
                // parse problems do not show in the return value.
                if (!uint.TryParse(resultdata.ListValue[0].StringValue, out seq))
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "TryParse() Error. req = {0}", seq);
                // Same rule for the error field: a parse failure gives 0 and a warning only.
                if (!uint.TryParse(resultdata.ListValue[1].StringValue, out error))
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "TryParse() Error. error = {0}", error);
                // Same rule for the item count.
                if (!uint.TryParse(resultdata.ListValue[2].StringValue, out max))
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "TryParse() Error. max = {0}", max);
                // Same rule for the current index.
                if (!uint.TryParse(resultdata.ListValue[3].StringValue, out index))
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "TryParse() Error. index = {0}", index);
                // Index 4 holds the file name. A list shorter than five throws here, after the
                // four numbers have already been written, and the catch-all returns ERROR_UNKNOWN.
                data = resultdata.ListValue[4].StringValue;

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     端末に対してデータバックアップ操作に対する処理を行います。
        /// </summary>
        /// <param name="seq">要求ID</param>
        /// <param name="error">エラー内容</param>
        /// <param name="max">データ数</param>
        /// <param name="index">現在の処理インデックス</param>
        /// <param name="data">ファイル名</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_SetLCMBackupState(uint seq, uint error, uint max, uint index, string data)
        {
            // Sends the five values as a name-keyed dictionary, so the agent looks them up by key
            // and their order does not matter. The numbers are written as decimal strings with
            // ToString().
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            // Keys used: "seq", "error", "max", "index" and "data". Renaming any of them breaks
            // the agent's lookup.
            NcStringDictionaryData strDic = new NcStringDictionaryData();
            strDic.Add("seq", seq.ToString());
            strDic.Add("error", error.ToString());
            strDic.Add("max", max.ToString());
            strDic.Add("index", index.ToString());
            // Null or empty data is replaced with the literal "empty", so the dictionary never
            // carries an empty file name. The agent receives "empty", not "".
            if (string.IsNullOrEmpty(data)) data = "empty";
            strDic.Add("data", data);
            // The dictionary is built above, outside this try, so an exception while building it
            // would reach the caller. The try covers only the request and has no
            // NullReferenceException branch.
            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.SetLCMBackupState, strDic);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // The agent's code is returned whether or not an error was logged.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     指定したファイルからデータ復元設定を取得します。
        /// </summary>
        /// <param name="path">フルパス</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetLCMSetting(String path)  // No.4  RL_GetLCMSetting(IN BZC_LCM_SETTING  &iData);
        {
            // Sends a path under RL_GetLCMSetting and returns only the code. As with
            // RL_GetClientEnv, no data travels back in the reply, so any result has to be picked
            // up from that path.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // Pathが空白の場合はエラー
                if (string.IsNullOrEmpty(path))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_GetLCMSetting() path is NullOrEmpty.[{0}]", path);
                    // Null and empty paths are rejected locally with ERROR_INVALID_PARAMETER,
                    // before any request.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_INVALID_PARAMETER;
                }

                BdStringData data = new BdStringData(path);
                // The path is sent as one BdStringData and is not checked locally for existence or
                // format.
                NcResponse result = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_GetLCMSetting, data);
                if (result.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", result.GetResultCode().ToString());
                }

                // Returned after logging if it is an error.
                return result.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     指定したファイルにデータ復元設定を書きます。
        /// </summary>
        /// <param name="path">フルパス</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_SetLCMSetting(String path)  // No.4  RL_SetLCMSetting(IN BZC_LCM_SETTING  &iData);
        {
            // Mirror of RL_GetLCMSetting under the RL_SetLCMSetting message ID: the path is sent
            // and the code returned. The same empty-path rule applies, and the error log text
            // reuses the getter's name.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // Pathが空白の場合はエラー
                if (string.IsNullOrEmpty(path))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_GetLCMSetting() path is NullOrEmpty.[{0}]", path);
                    // The check stops here without a request.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_INVALID_PARAMETER;
                }

                BdStringData data = new BdStringData(path);
                // Only the path is sent. The settings themselves do not travel in this message.
                NcResponse result = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_SetLCMSetting, data);

                if (result.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", result.GetResultCode().ToString());
                }

                return result.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元設定のバックアップ日付を取得します。
        /// </summary>
        /// <param name="date">バックアップ日付</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_GetLCMBackupDate(ref string date)
        {
            // Reads the stored backup date as one string under RL_GetLCMSetting_BackupDate. date
            // changes only when the reply is successful and has data, and its format is whatever
            // the agent sends. It is not parsed here.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_GetLCMSetting_BackupDate);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                    // Error path: date keeps the caller's value.
                    return response.GetResultCode();
                }

                if (!response.HasData())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error. No Result data.");
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                // The payload must be a BdStringData. Another type throws and gives ERROR_UNKNOWN.
                BdStringData getData = (BdStringData)response.GetData();

                // Copied as is, so an empty or null StringValue from the agent still counts as
                // success.
                date = getData.StringValue;

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元設定のバックアップ日付を設定します。
        /// </summary>
        /// <param name="date">バックアップ日付</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_SetLCMBackupDate(String date)
        {
            // Stores a date string through RL_SetLCMSetting_BackupDate. Only null is rejected
            // here, so "" passes and is sent, unlike the path methods, which also reject empty
            // strings.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // dateがnullの場合はエラー
                if (date == null)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_SetLCMBackupDate() date is NullOrEmpty.[{0}]", date);
                    // Null gives ERROR_INVALID_PARAMETER without contacting the agent.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_INVALID_PARAMETER;
                }

                BdStringData data = new BdStringData(date);
                // The string is sent without any format check, which keeps it symmetric with
                // RL_GetLCMBackupDate, which returns it without parsing.
                NcResponse result = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_SetLCMSetting_BackupDate, data);

                if (result.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", result.GetResultCode().ToString());
                }

                return result.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     簡易スケジュールの再送信要求を行います。
        /// </summary>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_RequestReloadDTRSchedule()
        {
            // Asks the agent to reload the schedule. Only the message ID is sent and only the
            // agent's code comes back, with the standard exception mapping.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // No payload is sent. The agent decides where the schedule is read from.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RequestReloadDTRSchedule);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode());
                }

                // The code is returned as it is.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ユーザプロファイルパスをセットする配布の前処理（データバックアップのユーザーデータフォルダー作成）を依頼します。
        /// </summary>
        /// <param name="userProfilePath">セットするフォルダパス</param>
        /// <param name="userName">ユーザー名</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_NotifyLogonuserprofile(String userProfilePath, String userName)  // No.10  RL_NotifyLogonuserprofile(IN const WCHAR *iUserProfilePath,IN const WCHAR *iUserName);
        {
            // Sends the profile path and user name as a two-element string list, path first, under
            // RL_NotifyLogonuserprofile. Neither value is checked locally, so whatever the caller
            // passes goes to the agent as is.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // Position matters: [0] is the profile path and [1] is the user name.
                BdGenericList<BdStringData> iData = new BdGenericList<BdStringData>();
                iData.Add(new BdStringData(userProfilePath));
                iData.Add(new BdStringData(userName));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_NotifyLogonuserprofile, iData);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // The agent's result code is returned, even after an error has been logged.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ユーザデータ書庫保存先フォルダパスのセットする処理を依頼します。
        /// </summary>
        /// <param name="type">種別</param>
        /// <param name="path">セットするフォルダパス</param>
        /// <param name="userName">ユーザー名</param>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_NotifyLogonuserdocPath(int type, string path, string userName)
        {
            // Sends [type, path, userName] as strings, with type written out by ToString(), under
            // RL_NotifyLogonuserdocPath. No argument is validated locally.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {

                // The list is positional, so the agent reads index 0 as the type, 1 as the folder
                // path and 2 as the user.
                BdGenericList<BdStringData> iData = new BdGenericList<BdStringData>();
                // The int type is sent as decimal text, so 2 becomes "2".
                iData.Add(new BdStringData(type.ToString()));
                iData.Add(new BdStringData(path));
                iData.Add(new BdStringData(userName));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_NotifyLogonuserdocPath, iData);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // The agent's code is passed back.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ユーザー追加復旧を抽出し、結果を取得します。
        /// </summary>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_CheckUserAddedLCM()
        {
            // Asks the agent to check for user-added data restore settings. Only the result code
            // comes back, with the standard exception mapping.
            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_CheckUserAddedLCM);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // The code is returned even on error, so callers can tell the specific failures
                // apart.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     Agentに対して、アンインストールを依頼します。
        /// </summary>
        /// <returns>
        /// <para>0: 正常終了</para>
        /// <para>-15: 引数のpathが不正</para>
        /// <para>-200: 引数が不正</para>
        /// <para>-201: 下で引数の上限値を超えている</para>
        /// <para>-400: このデータを処理するパーミッションを持っていない</para>
        /// <para>-404: 処理系の例外</para>
        /// <para>-500: 続行不可能なエラー</para>
        /// <para>-600: 処理の失敗</para>
        /// <para>-800: 通信の不正</para>
        /// <para>-1000: それ以外の不正</para>
        /// </returns>
        /// ------------------------------------------------------------
        public int RL_Uninstall()
        {
            // Sends the Uninstall message ID and returns the agent's code. This class keeps no
            // state of its own, so nothing here changes on a successful uninstall request.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // No arguments are sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.Uninstall);
                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "SendRequest() Error.[{0}]", response.GetResultCode().ToString());
                }

                // The agent's code is passed back, error or not.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     トレイへの終了通知を行います。
        /// </summary>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_TrayEnd()
        {
            // Tells the tray process to end. It returns true whenever the reply is not flagged as
            // an error. A reply that is neither IsError nor IsSuccess would therefore count as
            // true. Every exception gives false.
            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.TrayEnd);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_TrayEnd() Error.[{0}]", response.GetResultCode());
                    // Any error reply maps to false, and the specific code is only in the log.
                    return false;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return false;
            }
            catch (NullReferenceException ex)
            {
                // The null-reference case is logged as an abnormal session state through
                // NcLogger.Error, not WriteException, which keeps it distinct in the log.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return false;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return false;
            }
            // Reached only when no error was flagged and nothing threw.
            return true;
        }


        /// ------------------------------------------------------------
        /// <summary>
        ///     ウェイトカーソルの表示処理を依頼します。
        /// </summary>
        /// <returns>処理の結果</returns>
        /// ------------------------------------------------------------
        public int RL_ShowWaitCursor()
        {
            // Asks the agent to show a wait cursor and returns its code. Callers pair it with
            // RL_EraseWaitCursor, and this class does not track whether a cursor is currently
            // shown.
            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ShowWaitCursor);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_ShowWaitCursor() Error.[{0}]", response.GetResultCode());
                }

                // Returned as is, even after an error log.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                // A null reference is treated as a transport failure, with the session-state log
                // message.
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     削除処理を依頼します。
        /// </summary>
        /// <param name="filePath">削除対象のファイルのフルパス</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">
        /// 呼出元で引数のチェックをすること
        /// </exception>
        /// ------------------------------------------------------------
        public bool RL_DeleteFile(string filePath)
        {
            // Requests deletion of one file and returns true only for a success reply. filePath is
            // not checked here; per the doc comment the caller checks it. A null or bad path is
            // passed on to the agent.
            bool bResult = false;

            try
            {
                // The path is wrapped as one BdStringData.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.DeleteFile, new BdStringData(filePath));
                if (response.IsSuccess())
                {
                    bResult = true;
                }
                else
                {
                    // The agent's message text is joined with single spaces through GetMessage("
                    // ") and logged together with the code.
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_DeleteFile() 処理の実行に失敗。結果：{0}、内容：{1}", response.GetResultCode(), response.GetMessage(" "));
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            // Stays false on every exception path, because bResult is set only inside the success
            // branch.
            return bResult;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ウェイトカーソルの解除処理を依頼します。
        /// </summary>
        /// <returns>処理の結果</returns>
        /// ------------------------------------------------------------
        public int RL_EraseWaitCursor()
        {
            // Counterpart of RL_ShowWaitCursor: it sends the EraseWaitCursor message ID and
            // returns the agent's code, with the same exception handling.
            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.EraseWaitCursor);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_EraseWaitCursor() Error.[{0}]", response.GetResultCode());
                }

                // The code is passed through.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     DispMsgのクローズ処理を依頼します。
        /// </summary>
        /// <param name="title">メッセージタイトル</param>
        /// <returns>処理の結果</returns>
        /// ------------------------------------------------------------
        public int RL_CloseDispMsg(string title)
        {
            // Asks the agent to close a message window identified by its title, using the
            // CloseUnlockMessage ID. The title is sent as is and not validated locally.
            try
            {
                // Only the title is sent, so it is the only thing the agent can use to pick the
                // window.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.CloseUnlockMessage, new BdStringData(title));

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_CloseDispMsg() DispMsgをクローズする処理でエラーが発生。エラーコード：{0}", response.GetResultCode());
                }

                // The agent's code is returned, error or not.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     アンインストール時の処理依頼を行います。
        /// </summary>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_ExecUninstallAlert()
        {
            // Long-running request: uses SendLongtimeRequest with the policy session timeout,
            // because the uninstall alert work may take longer than a normal request. It returns
            // true only for a success reply, and all exceptions give false.
            bool bResult = false;
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "RL_ExecUninstallAlert() 処理を開始。");

            try
            {
                // Read on every call from XML_WAIT_SESSION_TIMEOUT, with WAIT_SESSION_TIMEOUT
                // passed as the default.
                int sessionTimeoutTime = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
                // The overload without a data argument sends only the message ID together with the
                // timeout.
                NcResponse res = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecUninstallAlert, sessionTimeoutTime);

                if (res.IsSuccess())
                {
                    NcLogger.Trace(methodBase, "RL_ExecUninstallAlert() アンインストール時の処理依頼に成功。");
                    bResult = true;
                }
                else
                {
                    // The agent's message parts are joined with spaces for the log.
                    NcLogger.Error(methodBase, "RL_ExecUninstallAlert() アンインストール時の処理依頼に失敗。結果：{0}、内容：{1}", res.GetResultCode(), res.GetMessage(" "));
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return bResult;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     USB検知のアラート発行を行います。
        /// </summary>
        /// <param name="venderId">ベンダーID</param>
        /// <param name="productId">プロダクトID</param>
        /// <param name="serialNo">デバイスのシリアル番号ID</param>
        /// <param name="deviceName">デバイス名</param>
        /// <param name="action">デバイスの挙動文字列</param>
        /// <param name="occurrenceDate">USBの認証した時間</param>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_AlertUSBDetection(int venderId, int productId, string serialNo, string deviceName, UsbDeviceInfoWrapper.UsbAction action, string occurrenceDate)
        {
            // Raises a USB detection alert by sending six positional strings. It returns true only
            // for a success reply, and every exception gives false.
            bool bResult = false;
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            try
            {
                BdGenericList<BdStringData> iData = new BdGenericList<BdStringData>();

                // The IDs are written as decimal text, not hex, so a vendor ID of 1234 is sent as
                // "1234".
                iData.Add(new BdStringData(venderId.ToString()));       // ベンダーID    [0]
                iData.Add(new BdStringData(productId.ToString()));      // プロダクトID  [1]
                iData.Add(new BdStringData(serialNo));                  // シリアル番号  [2]
                iData.Add(new BdStringData(deviceName));                // デバイス名    [3]
                // The UsbAction enum is sent by name through ToString(), not by number, so
                // renaming an enum member changes the text the agent receives.
                iData.Add(new BdStringData(action.ToString()));         // デバイスの挙動　[4]
                // occurrenceDate is passed through as the caller formatted it.
                iData.Add(new BdStringData(occurrenceDate));            // USB認識した時間 [5]

                // The list order [vendor, product, serial, name, action, time] is what the agent
                // relies on, as marked in the inline comments.
                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.AlertUSBDetection, iData);
                if (res.IsSuccess())
                {
                    NcLogger.Trace(methodBase, "RL_AlertUSBDetection() USB検知のアラート発行に成功。");
                    bResult = true;
                }
                else
                {
                    NcLogger.Error(methodBase, "RL_AlertUSBDetection() USB検知のアラート発行に失敗。結果：{0}、内容：{1}", res.GetResultCode(), res.GetMessage(" "));
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return bResult;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     アラート発行を行います。
        /// </summary>
        /// <param name="code">Alert表示状態コード</param>
        /// <param name="msg">表示メッセージ</param>
        /// <param name="flg">通知発行元</param>
        /// <param name="level">アラート個別設定レベル</param>
        /// <param name="setDate">設定日時</param>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_AlertDetection(string code, string msg, Alert.SendMeans flg, Alert.Kind level, DateTime setDate)
        {
            // Raises a general alert with five positional strings. The enums are sent by name and
            // the date as culture-formatted text. It returns true only for a success reply.
            bool bResult = false;
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            try
            {
                // The format pattern comes from the system culture, so the text sent for setDate
                // depends on that culture. This differs from RL_SaveLastURLInfo, which always
                // sends a fixed 14-digit form.
                string Format = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.GetSystemCulture());

                BdGenericList<BdStringData> iData = new BdGenericList<BdStringData>();

                iData.Add(new BdStringData(code));          // Alert表示状態コード  [0]
                iData.Add(new BdStringData(msg));           // 表示メッセージ   [1]
                // SendMeans and Kind are sent as their enum names through ToString().
                iData.Add(new BdStringData(flg.ToString()));     // 通知発行元 [2]
                iData.Add(new BdStringData(level.ToString()));     // Alert個別設定レベル [3]
                // Formatted with the system-culture pattern read above.
                iData.Add(new BdStringData(setDate.ToString(Format)));    // 設定日時 [4]

                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.AlertDetection, iData);
                if (res.IsSuccess())
                {
                    NcLogger.Trace(methodBase, "RL_AlertDetection() アラート発行に成功。");
                    bResult = true;
                }
                else
                {
                    NcLogger.Error(methodBase, "RL_AlertDetection() アラート発行に失敗。結果：{0}、内容：{1}", res.GetResultCode(), res.GetMessage(" "));
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return bResult;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     USB Only Modeにおいて、現在接続されているUSBデバイスを自動的に許可する処理を依頼します。
        /// </summary>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public int RL_ExecPermitCurrentUsbDevice()
        {
            // Asks the agent to allow the USB devices currently connected. The agent's code is
            // returned as is, and a null reference is logged as an abnormal session state.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "RL_ExecPermitCurrentUsbDevice() 処理を開始。");

            try
            {
                // No payload is sent. Which devices are affected is decided by the agent.
                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.PermitCurrentUsbDevice);

                if (res.IsError())
                {
                    NcLogger.Error(methodBase, "RL_ExecPermitCurrentUsbDevice() 現在接続されているUSBデバイスを自動的に許可する処理でエラーが発生。エラーコード：{0}", res.GetResultCode());
                }

                // Passed back whether or not an error was logged.
                return res.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(methodBase, "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     「許可USB中間ファイル(AllowUsbDevice.csv)」の値を配列に読込みます。
        /// </summary>
        /// <param name="lstUSB">USBリスト</param>
        /// <returns>処理の正否</returns>
        public int RL_ExecGetUsbListFromCsv(ref List<BzMPDicDTKUSBList> lstUSB)
        {
            // Reads the allowed-USB list from the agent. lstUSB is set to null before the request,
            // so every failure leaves the caller holding null rather than the list it passed in.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "RL_ExecGetUsbListFromCsv() 処理を開始。");

            try
            {
                // Cleared before the request so that a stale list is never mistaken for the
                // agent's answer.
                lstUSB = null;
                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetUsbListFromCsv);

                if (res.IsError())
                {
                    NcLogger.Error(methodBase, "RL_ExecGetUsbListFromCsv() 許可USB中間ファイル(AllowUsbDevice.csv)の値を読込みする処理でエラーが発生。エラーコード：{0}", res.GetResultCode());
                    // Error code returned while lstUSB is still null.
                    return res.GetResultCode();
                }

                if (!res.HasData())
                {
                    NcLogger.Error(methodBase, "RL_ExecGetUsbListFromCsv() Error. No Result data.");
                    // Success without data also returns with lstUSB null, but with
                    // ERROR_NOT_FOUND.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_NOT_FOUND;
                }

                // The payload must be a BdGenericList of BzMPDicDTKUSBList. Another type throws
                // and the catch-all returns ERROR_UNKNOWN.
                BdGenericList<BzMPDicDTKUSBList> resultData = (BdGenericList<BzMPDicDTKUSBList>)res.GetData();

                // Agentで取得したリストをList<T>に変換して返却する。
                lstUSB = new List<BzMPDicDTKUSBList>(resultData.ToList());

                // At this point lstUSB holds a new List built from the reply.
                return res.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(methodBase, "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     「許可USB中間ファイル(AllowUsbDevice.csv)」へ値を出力します。
        /// </summary>
        /// <param name="lstUSB">USBリスト</param>
        /// <returns>処理の正否</returns>
        public int RL_ExecSetUsbListToCsv(List<BzMPDicDTKUSBList> lstUSB)
        {
            // Sends the caller's USB list to the agent to be written. The list is wrapped without
            // local checks, and the agent's code is returned.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "RL_ExecSetUsbListToCsv() 処理を開始。");

            try
            {
                // Wrapped by constructor. Element order is kept as given by the caller.
                BdGenericList<BzMPDicDTKUSBList> requstData = new BdGenericList<BzMPDicDTKUSBList>(lstUSB);

                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.SetUsbListToCsv, requstData);

                if (res.IsError())
                {
                    NcLogger.Error(methodBase, "RL_ExecSetUsbListToCsv() 許可USB中間ファイル(AllowUsbDevice.csv)へ値を出力する処理でエラーが発生。エラーコード：{0}", res.GetResultCode());
                }

                // The code is passed through unchanged.
                return res.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(methodBase, "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        ///============================================================
        /// <summary>
        ///     追加オプションの取得を行う
        /// </summary>
        /// <param name="displayProductInfo">製品名</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">なし</exception>
        ///============================================================
        public bool RL_GetOptionInfo(out List<string> displayProductInfo)
        {
            // Gets the option names. displayProductInfo is always a new non-null list, even on
            // failure. The method returns true only for a success reply whose payload could be
            // walked completely.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            // Assigned first so the out parameter is definitely set on every path, including
            // exceptions.
            displayProductInfo = new List<string>();

            try
            {
                // オプションの情報を取得
                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetOptionInfo);

                if (res.IsSuccess())
                {
                    // Empty or null names are dropped, so a reply of ["A", "", "B"] yields ["A",
                    // "B"]. A success reply with no data makes the foreach run over null, which
                    // throws NullReferenceException and gives false.
                    foreach (BdStringData data in (BdGenericList<BdStringData>)res.GetData())
                    {
                        if (!String.IsNullOrEmpty(data.StringValue))
                        {
                            displayProductInfo.Add(data.StringValue);
                        }
                    }

                    // Set only after the whole loop, so a failure part way through returns false
                    // even though some names may already be in the list.
                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_GetConnectedInfo() 購入オプション情報の取得に失敗。({0})", res.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     追加オプションの取得[ParmEx経由]を行う
        /// </summary>
        /// <param name="productInfo">製品名</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">なし</exception>
        ///============================================================
        public bool RL_GetOptionInfoFromParmEx(out List<string> productInfo)
        {
            // Same behaviour as RL_GetOptionInfo but under the GetSoftwareInfoFromParmEx message
            // ID. It starts with a new empty list, drops empty names and returns true only after
            // the whole reply has been walked.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            // A new list is created, so the caller always gets a non-null result.
            productInfo = new List<string>();

            try
            {
                // オプションの情報を取得
                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetSoftwareInfoFromParmEx);

                if (res.IsSuccess())
                {
                    // A reply that is not a list of strings throws on the cast and returns false.
                    foreach (BdStringData data in (BdGenericList<BdStringData>)res.GetData())
                    {
                        if (!String.IsNullOrEmpty(data.StringValue))
                        {
                            productInfo.Add(data.StringValue);
                        }
                    }

                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_GetOptionInfoFromParmEx() 購入オプション情報の取得に失敗。({0})", res.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     追加オプションの保存[パラメータ経由]を行う
        /// </summary>
        /// <param name="productInfo">製品名</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">なし</exception>
        ///============================================================
        public bool RL_SaveOptionInfoToParmEx(List<string> productInfo)
        {
            // Sends the option names as a string list, kept in the caller's order. Unlike the
            // getters, this does not drop empty entries, so "" is stored as is. A null productInfo
            // throws inside the try and gives false.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            try
            {
                // 保存するオプションの情報を作成
                BdGenericList<BdStringData> data = new BdGenericList<BdStringData>();

                // Each name becomes one BdStringData, in the same order as in productInfo.
                foreach (string str in productInfo)
                {
                    data.Add(new BdStringData(str));
                }

                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.SetSoftwareInfoToParmEx, data);

                // Success is taken only from the agent's reply, not from the local build step.
                if (res.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_SaveOptionInfoToParmEx() 購入オプション情報の保存に失敗。({0})", res.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     端末情報を取得する
        /// </summary>
        /// <param name="pcInfoData">端末情報</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">なし</exception>
        ///============================================================
        public bool RL_GetPcInfo(out PcInfoData pcInfoData, out string errorMessage)
        {
            // Gets the device info with a long-running request. Both outputs start at null and "",
            // and errorMessage is filled only when the agent replies with -600. It returns true
            // for any success reply.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            pcInfoData = null;
            errorMessage = string.Empty;

            try
            {
                // The policy session timeout, read on every call.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);

                // 端末情報を取得
                NcResponse res = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetPcInfo, time);

                if (res.IsSuccess())
                {
                    // A success reply without data makes pcInfoData null while the method still
                    // returns true, so callers should also check for null.
                    pcInfoData = (PcInfoData)res.GetData();

                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_GetPcInfo() 端末情報の取得に失敗。({0})", res.GetResultCode());

                    // Only this code carries the agent's message back to the caller. Every other
                    // failure leaves errorMessage empty.
                    if (res.GetResultCode() == -600)
                    {
                        errorMessage = res.GetMessage(" ");
                    }
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     連携購入オプションの有効状態を取得する
        /// </summary>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">なし</exception>
        ///============================================================
        public bool RL_IsEnableLLOption()
        {
            // Reads the LL option flag. It defaults to false, so any failure, including an
            // exception, reports the option as disabled.
            var isEnable = false;

            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // オプションの情報を取得
                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetEnableLLOption);

                if (res.IsSuccess())
                {
                    // The payload must be a BdBoolData. Another type throws and isEnable stays
                    // false.
                    var boolData = (BdBoolData)res.GetData();
                    NcLogger.Information(baseMethod, "RL_IsEnableLLOption() LLOpt is {0}", boolData.BoolValue);

                    isEnable = boolData.BoolValue;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_IsEnableLLOption() オプション情報の取得に失敗。({0})", res.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isEnable;
        }

        ///============================================================
        /// <summary>
        ///     拡張情報取得要求を行う
        /// </summary>
        /// <returns>処理の正否</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public bool RL_ExecuteGetAssetReserveInfo()
        {
            // Asks the agent to collect the extended info, using a long-running request with the
            // policy session timeout. It reads no data back. RL_GetAssetReserveInfo uses a
            // separate message ID to fetch it.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(baseMethod, "RL_ExecuteGetAssetReserveInfo() 処理を開始。");

            bool isSuccess = false;

            try
            {
                // The same timeout key and default as the other long requests here.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
                // The overload without a payload sends only the message ID and the timeout.
                NcResponse res = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_ExecuteGetAssetInfo, time);

                if (res.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_ExecuteGetAssetReserveInfo() 拡張情報の取得を依頼する処理に失敗。結果：{0}、内容：{1}", res.GetResultCode(), res.GetMessage(" "));
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     拡張情報を取得する処理を行う
        /// </summary>
        /// <param name="data">値を返却するリスト</param>
        /// <returns>処理の正否</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public bool RL_GetAssetReserveInfo(ref AssetInfoExDataList data)
        {
            // Fetches the extended info. It returns true for any success reply, with or without
            // data, but data is overwritten only when a payload is present, so a success with no
            // data leaves the caller's object in place.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(baseMethod, "RL_GetAssetReserveInfo() 処理を開始。");

            bool isSuccess = false;

            try
            {
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
                // A long-running request. Unlike the trigger call above, this one expects a data
                // payload.
                NcResponse res = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_GetAssetInfo, time);

                if (res.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_GetAssetReserveInfo() 拡張情報の取得に失敗。結果：{0}、内容：{1}", res.GetResultCode(), res.GetMessage(" "));
                    // isSuccess is still false at this point.
                    return isSuccess;
                }

                if (res.HasData())
                {
                    // The payload must be an AssetInfoExDataList. Another type throws and gives
                    // false with data unchanged.
                    data = (AssetInfoExDataList)res.GetData();
                }
                else
                {
                    // Logged at Information level only, because missing data is treated as an
                    // acceptable outcome.
                    NcLogger.Information(baseMethod, "RL_GetAssetReserveInfo() 拡張情報が存在しない。結果：{0}、内容：{1}", res.GetResultCode(), res.GetMessage(" "));
                }

                isSuccess = true;

            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     予備項目の保存(更新)
        /// </summary>
        /// <param name="addData">追加情報</param>
        /// <param name="updateData">更新情報</param>
        /// <returns>処理の正否</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public bool RL_SetAssetInfoExData(List<AssetInfoExData> addData, List<AssetInfoExData> updateData)
        {
            // Sends the added and updated entries as one nested list. It returns true only for a
            // success reply. A null addData or updateData can fail while the list is being built,
            // and that ends as false through the catches.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            try
            {
                BdGenericList<AssetInfoExData> add = new BdGenericList<AssetInfoExData>();
                BdGenericList<AssetInfoExData> update = new BdGenericList<AssetInfoExData>();
                // The outer list is positional: [0] holds the entries to add and [1] the entries
                // to update.
                BdGenericList<BdGenericList<AssetInfoExData>> list = new BdGenericList<BdGenericList<AssetInfoExData>>();

                add.AddRange(addData);
                update.AddRange(updateData);

                // The add list must go in first. Swapping these two lines would make the agent
                // treat the additions as updates.
                list.Add(add);
                list.Add(update);

                NcResponse res = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_SetAssetInfoExData, list);

                if (res.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_SetAssetInfoExData() 予備項目の保存(追加)に失敗。({0})", res.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     運用ポリシーIDを取得
        /// </summary>
        /// <returns>運用ポリシーID</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public int RL_GetManagePolicyID()
        {
            // Reads the policy ID as an int. 0 is returned on every failure, including exceptions,
            // so 0 cannot be told apart from a policy whose ID is genuinely 0.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(baseMethod, "RL_GetManagePolicyID() 処理を開始。");

            int mngplID = 0;

            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetManagePolicyID);

                if (response.IsSuccess())
                {
                    // The payload must be a BdIntData. Another type throws and 0 is returned.
                    mngplID = ((BdIntData)response.GetData()).IntValue;
                    NcLogger.Information(baseMethod, "RL_GetManagePolicyID() 運用ポリシーの確認に成功。ID = {0}", mngplID);
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_GetManagePolicyID() 運用ポリシーの確認に失敗。結果：{0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return mngplID;
        }

        ///============================================================
        /// <summary>
        ///     運用ポリシー識別情報(運用ポリシーID及びバージョン)を取得
        /// </summary>
        /// <param name="mngplID">運用ポリシーID</param>
        /// <param name="mngplVersion">運用ポリシーのバージョン</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_GetManagePolicyInfo(ref long mngplID, ref string mngplVersion)
        {
            // Reads the policy ID and version as two strings. It returns true only when the reply
            // succeeds and the ID parses as a long. mngplVersion is written only in that case and
            // otherwise keeps the caller's value.
            bool isSuccess = false;
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(baseMethod, "RL_GetManagePolicyInfo() 処理を開始。");

            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetManagePolicyInfo);

                if (response.IsSuccess())
                {
                    // The payload must be a string list with the ID at [0] and the version at [1].
                    // A shorter list throws and ends as false.
                    BdGenericList<BdStringData> data = (BdGenericList<BdStringData>)response.GetData();

                    // mngplIDがlong なのでParse
                    if (long.TryParse(data[0].StringValue, out mngplID))
                    {
                        // ポリシーIDがパースできたらOK
                        isSuccess = true;

                        // mngplVersionはstringだからそのままセット
                        mngplVersion = data[1].StringValue;
                        NcLogger.Information(baseMethod, "RL_GetManagePolicyInfo() 運用ポリシーの確認に成功。ID = {0}, バージョン = {1}", mngplID, mngplVersion);
                    }
                    else
                    {
                        // TryParse has already written 0 on failure. This assignment states that
                        // reset explicitly.
                        mngplID = 0;
                        NcLogger.Error(baseMethod, "RL_GetManagePolicyInfo() 運用ポリシーIDに数値以外の値が格納されました。値：{0}", data[0].StringValue);
                    }
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_GetManagePolicyInfo() 運用ポリシーの確認に失敗。結果：{0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     資産管理番号をセットする処理を行う。
        /// </summary>
        /// <param name="assetNo">資産管理番号</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_SetAssetNo(string assetNo)
        {
            // Sends the asset number under the NotifySeqNo message ID. An empty number returns
            // false without a request. After sending, true means only that SendRequest returned
            // without throwing, because the reply is not checked.
            bool isSuccess = false;

            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(baseMethod, "RL_SetAssetNo() 処理を開始。");

            //引数が空白の場合は何もしない
            if (string.IsNullOrEmpty(assetNo))
            {
                NcLogger.Error(baseMethod, "RL_SetAssetNo() 資産管理番号が入力されていないため、何もしない。");
                // Returns before the try, so no request is made for null or "".
                return isSuccess;
            }

            try
            {
                // The response is discarded, so an error reply still gives true.
                SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifySeqNo, new BdStringData(assetNo));
                isSuccess = true;
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     プロクシー情報のセット処理（互換性を考慮するならこっちを使う）
        /// </summary>
        /// <param name="isUse">プロキシを使う</param>
        /// <param name="proxyHost">ホスト名</param>
        /// <param name="proxyPort">ポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="userPassword">パスワード</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_SetProxyInfo(bool isUse, string proxyHost, int proxyPort, string userName, string userPassword)
        {
            // Older overload kept for existing callers. It forwards with isUseIE set to false, so
            // callers of this form never ask for the browser-synchronised proxy.
            return RL_SetProxyInfo(isUse, false, proxyHost, proxyPort, userName, userPassword);
        }

        ///============================================================
        /// <summary>
        ///     プロクシー情報のセット処理
        /// </summary>
        /// <param name="isUse">プロキシを使う</param>
        /// <param name="isUseIE">IEと同じ情報</param>
        /// <param name="proxyHost">ホスト名</param>
        /// <param name="proxyPort">ポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="userPassword">パスワード</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_SetProxyInfo(bool isUse, bool isUseIE, string proxyHost, int proxyPort, string userName, string userPassword)
        {
            // Encrypts the password and then sends six positional strings under the NotifyProxy
            // message ID. true means the request was sent without an exception, because the reply
            // is not checked.
            bool isSuccess = false;

            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(baseMethod, "RL_SetProxyInfo() 処理を開始。");

            string encPassword = string.Empty;

            // An empty or null password is sent as "" without encryption, so the agent receives an
            // empty field rather than an encrypted empty string.
            if (!string.IsNullOrEmpty(userPassword))
            {
                // AES-128 encryption through NcCoding. A null result is treated as an encryption
                // failure.
                encPassword = NcCoding.EncryptOfStringAes128(userPassword);
                if (encPassword == null)
                {
                    NcLogger.Error(baseMethod, "RL_SetProxyInfo() パスワードの暗号化に失敗しました。");
                    // Returns before the list is built and before any request is sent, so the
                    // agent never receives a half-set proxy.
                    return false;
                }
            }

            // Order is [isUse, isUseIE, host, port, user, encrypted password]. The bools go as
            // "True" or "False" and the port as decimal text, for example 8080 as "8080".
            BdGenericList<BdStringData> list = new BdGenericList<BdStringData>();
            list.Add(new BdStringData(isUse.ToString()));           // プロクシー使用可否
            list.Add(new BdStringData(isUseIE.ToString()));         // プロクシーIE同期可否
            list.Add(new BdStringData(proxyHost));                  // ホスト名
            list.Add(new BdStringData(proxyPort.ToString()));       // ポート番号
            list.Add(new BdStringData(userName));                   // ユーザー名
            list.Add(new BdStringData(encPassword));                // パスワード

            try
            {
                // The response is not read, so success reflects only that the send completed.
                SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifyProxy, list);
                isSuccess = true;
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     ファイルの移動をさせる
        /// </summary>
        /// <param name="sourcePath">移動元</param>
        /// <param name="destPath">移動先</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_MoveFile(string sourcePath, string destPath)
        {
            // Asks the agent to move one file. Both paths are sent as a two-element list, source
            // first. It returns true only for a success reply, and every exception gives false.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            NcLogger.Trace(baseMethod, "RL_MoveFile() 処理を開始。");

            try
            {
                // Positional: [0] source and [1] destination. Swapping the Add calls would reverse
                // the move.
                BdGenericList<BdStringData> list = new BdGenericList<BdStringData>();
                list.Add(new BdStringData(sourcePath));
                list.Add(new BdStringData(destPath));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.MoveFile, list);
                if (response.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    // Both paths are logged along with the code to help trace the failure.
                    NcLogger.Error(baseMethod, "RL_MoveFile() ファイル移動に失敗。結果 = {0}、移動元：{1}、移動先：{2}", response.GetResultCode(), sourcePath, destPath);
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     「セキュリティチェック結果を確認するための設定」を読み込む
        /// </summary>
        /// <param name="srcPath">読み込み元</param>
        /// <returns>処理の正否</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public bool RL_ReloadSecuritySchedule(string srcPath)
        {
            // Sends a source path for the security check settings under ReloadSecuritySchedule. It
            // returns true only for a success reply. The path is not validated locally.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            NcLogger.Trace(baseMethod, "RL_ReloadSecuritySchedule() 処理を開始。");

            try
            {
                // The path travels as a single string.
                BdStringData sendKey = new BdStringData(srcPath);

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ReloadSecuritySchedule, sendKey);

                if (response.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    // Only the code is logged. The path does not appear in the message.
                    NcLogger.Error(baseMethod, "RL_ReloadSecuritySchedule() セキュリティチェック結果を確認するための設定を読み込む処理に失敗。結果 = {0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     運用ポリシーの強制適用を依頼する
        /// </summary>
        /// <returns>処理の正否</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public bool RL_ForceApplyManagePolicy()
        {
            // Forces the agent to apply the current management policy through a long-running
            // request with the policy session timeout. It returns true only for a success reply.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            NcLogger.Trace(baseMethod, "RL_ForceApplyManagePolicy() 処理を開始。");

            try
            {
                // Read on every call with the usual key and default.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
                // The message ID is RL_SetAppMngpl, and no payload is sent.
                NcResponse 
                    response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_SetAppMngpl, time);

                if (response.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_ForceApplyManagePolicy() 最新の運用ポリシーを適用する処理に失敗。結果 = {0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     運用ポリシーの取得、結果返却を依頼する
        /// </summary>
        /// <returns>処理結果コード</returns>
        ///============================================================
        public int RL_ApplyDistributionManagePolicy()
        {
            // Requests the policy download and apply, then returns the agent's code whether it
            // succeeded or not. It starts at -600, so an exception, where no code is read, returns
            // -600.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            int resultCode = -600;

            NcLogger.Trace(baseMethod, "RL_ApplyDistributionManagePolicy() 処理を開始。");

            try
            {
                // The policy session timeout, as in the other long requests.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
                NcResponse 
                    response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_ApplyDistributionManagePolicy, time);

                if (response.IsSuccess())
                {
                    NcLogger.Information(baseMethod, "RL_ApplyDistributionManagePolicy() 処理に成功。結果：{0}", response.GetResultCode());
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_ApplyDistributionManagePolicy() 最新の運用ポリシーを適用する処理に失敗。結果 = {0}", response.GetResultCode());
                }

                // Assigned after the success or failure log, so both outcomes return the real code
                // from the reply.
                resultCode = response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return resultCode;
        }

        ///============================================================
        /// <summary>
        ///     DTK製品連携で使用するSWCT_CTPOLICY.DATを更新する処理
        /// </summary>
        /// <returns>結果</returns>
        ///============================================================
        public int RL_ExecMakeDTKPolicyDat()
        {
            // Regenerates the DTK policy file through a long-running request. Its timeout comes
            // from a separate policy key, XML_WAIT_MAKE_DTK_POLICY_DAT, with the literal 300000 as
            // the default, not the session timeout.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(baseMethod, "RL_ExecMakeDTKPolicyDat() 処理を開始。");
            try
            {
                // This is a different key from the other long requests, so this operation's wait
                // can be tuned on its own.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_MAKE_DTK_POLICY_DAT, 300000); ;
                NcLogger.Trace(baseMethod, "RL_ExecMakeDTKPolicyDat() timeout:{0}", time);
                // The overload without a payload sends only the message ID and the timeout.
                NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.MakeDTKPolicyDat, time);

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecMakeDTKPolicyDat() DTK連携で使用するSWCT_CTPOLICY.DATを更新する処理でエラーが発生。エラーコード：{0}", response.GetResultCode());
                }

                // The agent's code is returned, error or not.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(baseMethod, "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        ///============================================================
        /// <summary>
        ///     Force Enable MTPのため、DTKのポリシーを作り直す
        /// </summary>
        /// <returns>結果</returns>
        ///============================================================
        public int RL_ExecMakeDTKPolicyDatForForceEnableMtp()
        {
            // Same flow as RL_ExecMakeDTKPolicyDat, with the same timeout key and default, but
            // under the MakeDTKPolicyDarForForceEnableMtp message ID. Its error log reuses the
            // other method's name.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(baseMethod, "RL_MakeDTKPolicyDatForForceEnableMtp() 処理を開始。");
            try
            {
                // Shares the timeout key with RL_ExecMakeDTKPolicyDat, so changing that policy
                // affects both.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_MAKE_DTK_POLICY_DAT, 300000); ;
                NcLogger.Trace(baseMethod, "RL_ExecMakeDTKPolicyDatForForceEnableMtp() timeout:{0}", time);

                NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.MakeDTKPolicyDarForForceEnableMtp, time);

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecMakeDTKPolicyDat() DTK連携で使用するSWCT_CTPOLICY.DATを更新する処理でエラーが発生。エラーコード：{0}", response.GetResultCode());
                }

                // The code is passed through.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(baseMethod, "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        ///============================================================
        /// <summary>
        ///     各種情報のサーバ通知依頼
        /// </summary>
        /// <returns>処理の正否</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public bool RL_NotifyServerAllInfo()
        {
            // Asks the agent to send all information to the server, using the SendNotify message
            // ID and a long-running request. It returns true only for a success reply.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            NcLogger.Information(baseMethod, "RL_NotifyServerAllInfo() 処理を開始。");

            try
            {
                // The usual policy session timeout.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
                // No payload is sent. What gets reported is decided by the agent.
                NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.SendNotify, time);

                if (response.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(baseMethod, "RL_NotifyServerAllInfo() 全ての情報をサーバへ通知する処理に失敗。結果 = {0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     外部連携インターフェイス連携情報取得・更新プログラムを管理者権限で動かす
        /// </summary>
        /// <param name="tmpFolder">一時フォルダー</param>
        /// <returns>処理の正否</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public bool RL_RunCooperationMelriraInfoAsAdmin(string tmpFolder)
        {
            // Asks the agent to run the cooperation program with administrator rights, passing a
            // temporary folder. The folder is wrapped in a one-element list rather than a bare
            // string.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            NcLogger.Trace(baseMethod, "RL_RunCooperationMelriraInfoAsAdmin() 処理を開始。");

            try
            {
                // A list with one item, [0] the temporary folder.
                BdGenericList<BdStringData> list = new BdGenericList<BdStringData>();
                list.Add(new BdStringData(tmpFolder));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RunCooperationMelriraInfoAsAdmin, list);

                if (response.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    // The folder is logged with the code on failure.
                    NcLogger.Error(baseMethod, "RL_RunCooperationMelriraInfoAsAdmin() 実行に失敗。結果 = {0}、一時フォルダー：{1}", response.GetResultCode(), tmpFolder);
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     指定したアプリケーションを起動する
        /// </summary>
        /// <param name="execPath">実行するファイルのフルパス</param>
        /// <returns>処理結果コード</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public int RL_ExecProcess(string execPath)
        {
            // Shortest overload: no arguments and no wait. It chains to the three-argument form,
            // which in turn calls the five-argument form with execSystem false.
            string args = "";
            bool isWait = false;
            return RL_ExecProcess(execPath, args, isWait);
        }

        ///============================================================
        /// <summary>
        ///     指定したアプリケーションを起動する
        /// </summary>
        /// <param name="execPath">実行するファイルのフルパス</param>
        /// <param name="args">引数</param>
        /// <param name="isWait">終了待ち</param>
        /// <returns>処理結果コード</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public int RL_ExecProcess(string execPath, string args, bool isWait)
        {
            // The initial 0 is always overwritten, because the five-argument form assigns
            // resultCode on every path. The bool result is discarded, so callers of this form see
            // only the code.
            int resultCode = 0;
            RL_ExecProcess(execPath, args, isWait, out resultCode, false);
            return resultCode;
        }


        ///============================================================
        /// <summary>
        ///     指定したアプリケーションを起動する。
        /// </summary>
        /// <param name="execPath">実行するファイルのフルパス</param>
        /// <param name="args">引数</param>
        /// <param name="isWait">終了待ち</param>
        /// <param name="resultCode">終了コード</param>
        /// <param name="execSystem">SYSTEM権限で実行する</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_ExecProcess(string execPath, string args, bool isWait, out int resultCode, bool execSystem)
        {
            // Sends the process launch request as a name-keyed dictionary through a long-running
            // request. resultCode is assigned on every path, as an out parameter requires, and the
            // method returns false on an error reply or any exception.
            try
            {
                // Keys: "execPath", "args", "isWait" and "execSystem". The two bools are sent as
                // "True" or "False".
                NcStringDictionaryData send = new NcStringDictionaryData();
                send.Add("execPath", execPath);
                send.Add("args", args);
                send.Add("isWait", isWait.ToString());
                send.Add("execSystem", execSystem.ToString());

                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
                // The policy session timeout bounds the wait even when isWait is true.
                NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecProcess, time, send);
                // Captured before the error check, so the caller gets the agent's code even when
                // false is returned.
                resultCode = response.GetResultCode();

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_ExecProcess() Error.[{0}]", response.GetResultCode());
                    return false;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                // Every catch must assign resultCode before returning, because it is an out
                // parameter.
                resultCode = (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
                return false;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                resultCode = (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
                return false;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                resultCode = (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
                return false;
            }

            // Reached only when the reply was not flagged as an error.
            return true;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     Agent自動アップデートから、依頼された場合の動作
        ///     ダウンロードしたフォルダから新Agentをインストールする
        /// </summary>
        /// <param name="path">新AgentのMSIファイルが格納されているフルパス</param>
        /// <returns>処理結果コード</returns>
        /// ------------------------------------------------------------
        public int RL_ExecuteAgentUpdate(string path)
        {
            // Asks the agent to install a new agent from the given folder. A success reply is
            // returned as OK rather than as the reply's own code. Failures return the agent's
            // code.
            try
            {
                // The path is sent as a single string without local checks.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecuteAgentUpdate, new BdStringData(path));

                if (response.IsSuccess())
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_ExecuteAgentUpdate() アップデートの依頼に成功。");
                    // Any success reply becomes OK.
                    return (int)NcCommunication.ERROR_RESULT_CODE.OK;
                }

                NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_ExecuteAgentUpdate() アップデートの依頼に失敗。結果：{0}", response.GetResultCode());
                // Any non-success reply, error or not, returns its own code here.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        ///============================================================
        /// <summary>
        ///     外部インターフェース連携情報取得・更新プログラム（WU連携）を実行する。
        /// </summary>
        /// <param name="arg">引数</param>
        /// <returns>処理結果コード</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public int RL_WuRunAgent(string arg)
        {
            // Runs the WU cooperation program with one argument string. The agent's code is
            // returned, and exceptions follow the standard mapping.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // Built through the property setter instead of the constructor. Both ways leave
                // arg as the only payload.
                BdStringData set = new BdStringData();
                set.StringValue = arg;

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.WuRunAgent,set);

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_WuRunAgent() Error.[{0}]", response.GetResultCode());
                }

                // Passed through after logging if it is an error.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        ///============================================================
        /// <summary>
        ///     外部インターフェース連携情報取得・更新プログラム（WU連携）で予約メニュー（適用）直近を行う
        /// </summary>
        /// <param name="resultMsg">処理結果から取得できる出力情報</param>
        /// <returns>処理結果コード</returns>
        /// <exception>特になし</exception>
        ///============================================================
        public int RL_ExecQupCmd(ref string resultMsg)
        {
            // Sends the ExecQupCmd request and returns the agent's code. resultMsg is filled from
            // the reply before the error check, so even a failure hands the agent's message text
            // back. If an exception is thrown, resultMsg keeps the caller's value.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecQupCmd);
                // The message parts are joined with single spaces.
                resultMsg = response.GetMessage(" ");

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecQupCmd() Error.[{0}]", response.GetResultCode());
                }

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     指定したアプリケーションを起動する
        /// </summary>
        /// <param name="args">実行するファイルのパラメータ</param>
        /// <returns>処理結果コード</returns>
        /// ------------------------------------------------------------
        public int RL_ExecResApply(params string[] args)
        {
            // Joins the arguments into one string and sends it under ExecResApply. A null array
            // returns ERROR_PARAMETER_6. An empty array sends "".
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // 引数
                if (args == null)
                {
                    NcLogger.Error(baseMethod, "RL_ExecResApply() 引数にnullが指定されました。");
                    // Returns before any request. This code differs from ERROR_INVALID_PARAMETER.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_PARAMETER_6;
                }

                StringBuilder sendArgs = new StringBuilder();

                // Each argument is followed by one space, so ("a", "b") becomes "a b " with a
                // trailing space. Arguments that contain spaces are not quoted.
                foreach (string arg in args)
                {
                    sendArgs.Append(arg);
                    sendArgs.Append(" ");
                }

                // The whole command line travels as a single string.
                BdStringData data = new BdStringData(sendArgs.ToString());

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecResApply, data);

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecResApply() Error.[{0}]", response.GetResultCode());
                }

                // The agent's code is returned unchanged.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }


        /// ------------------------------------------------------------
        /// <summary>
        ///     セキュリティチェックを実行する処理を依頼する。
        /// </summary>
        /// <param name="argsSecurityCheck">セキュリティチェックツールに渡す引数</param>
        /// <returns>処理結果コード</returns>
        /// ------------------------------------------------------------
        public int RL_ExecSecClientNoWaitParent(string argsSecurityCheck)
        {
            // Asks the agent to start the security check without waiting for its parent process.
            // The argument string must not be null; "" is accepted.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                if (argsSecurityCheck == null)
                {
                    NcLogger.Error(baseMethod, "RL_ExecSecClientNoWaitParent() 引数にnullが指定されました。");
                    // Null gives ERROR_PARAMETER_6 without contacting the agent.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_PARAMETER_6;
                }

                // Sent as one string, exactly as given.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecSecClientNoWaitParent, new BdStringData(argsSecurityCheck));
                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecSecClientNoWaitParent() 処理の実行に失敗。結果：{0}", response.GetResultCode());
                }

                // The code is passed back, error or not.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     Boot以外のモジュールに対して、実行フラグの許可状態を問い合わせを行います。
        /// </summary>
        /// <param name="flag">問い合わせ対象の実行フラグ</param>
        /// <param name="nRet">問い合わせ対象が非許可の場合に理由を表現した値</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>処理の実行が可能か不可能か。処理の失敗も不可能に含まれる。</returns>
        /// ------------------------------------------------------------
        public bool RL_IsEnableFlag(BlibDataManger.EXECUTE_FLAG flag, ref int nRet, out string errorMessage)
        {
            // Asks whether an execution flag is allowed. It starts with nRet set to ERROR_UNKNOWN
            // and isEnabled set to false, so any failure reports the flag as not allowed. Only a
            // success reply updates nRet, isEnabled and errorMessage.
            nRet = (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            bool isEnabled = false;
            errorMessage = string.Empty;

            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {

                // The flag is sent by enum name through ToString(), unlike
                // RL_GetEnableDriverErrorIconFlag, which sends its enum as an int.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.IsEnableFlag, new BdStringData(flag.ToString()));

                if (response.IsSuccess())
                {
                    // The payload must be a string list with the bool at [0] and the code at [1].
                    BdGenericList<BdStringData> resultData = (BdGenericList<BdStringData>)response.GetData();


                    // bool.TryParse accepts "True" or "false" in any case. A failure leaves
                    // isEnabled false and only logs.
                    if (!bool.TryParse(resultData[0].StringValue, out isEnabled))
                    {
                        NcLogger.Error(baseMethod, "RL_IsEnableFlag() 結果フラグがBool型に変換できない。値：{0}", resultData[0].StringValue);
                    }

                    // int.TryParse writes 0 when it fails, so an unparsable code leaves nRet at 0,
                    // not at ERROR_UNKNOWN.
                    if (!int.TryParse(resultData[1].StringValue, out nRet))
                    {
                        NcLogger.Error(baseMethod, "RL_IsEnableFlag() 結果コードが数値に変換できない。値：{0}", resultData[1].StringValue);
                    }

                    // Message parts are joined with no separator here, unlike the " " used
                    // elsewhere in this class.
                    errorMessage = response.GetMessage("");

                    NcLogger.Information(baseMethod, "RL_IsEnableFlag() 処理の実行に成功。結果：{0} = {1}、結果コード = {2}", flag.ToString(), isEnabled, nRet);
                }
                else
                {
                    // On failure the log shows the initial defaults, because nothing was changed.
                    NcLogger.Error(baseMethod, "RL_IsEnableFlag() 処理の実行に失敗。結果：{0} = {1}、結果コード = {2}", flag.ToString(), isEnabled, nRet);
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isEnabled;
        }


        /// ------------------------------------------------------------
        /// <summary>
        ///     簡易スケジュールにより、運用系に登録されたバックアップリストファイルを実行する
        /// </summary>
        /// <param name="args">起動するプロセスを指定する文字列</param>
        /// <returns>処理結果コード</returns>
        /// ------------------------------------------------------------
        public int RL_ExecDTRBackup(string args)
        {
            // Runs the backup list through the ExecDTRBackup message ID. A null args returns
            // ERROR_PARAMETER_6 without any log entry. Other values are sent as is.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // 引数
                if (args == null)
                {
                    // Unlike RL_ExecResApply, nothing is logged for this rejection.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_PARAMETER_6;
                }

                BdStringData data = new BdStringData(args);
                // One string payload.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecDTRBackup, data);

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecDTRBackup() Error.[{0}]", response.GetResultCode());
                }

                // The agent's code is returned.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     簡易スケジュールによるクライアント設定処理を依頼する
        /// </summary>
        /// <param name="args">クライアント設定処理の設定値、EXEのパス</param>
        /// <returns>処理結果コード</returns>
        /// ------------------------------------------------------------
        public int RL_ExecDTRClientSetting(string args)
        {
            // Same shape as RL_ExecDTRBackup, under ExecDTRClientSetting: null is rejected
            // silently with ERROR_PARAMETER_6, and any other string is sent as is.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // 引数
                if (args == null)
                {
                    // Returns before any request.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_PARAMETER_6;
                }

                BdStringData data = new BdStringData(args);
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecDTRClientSetting, data);

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecDTRClientSetting() Error.[{0}]", response.GetResultCode());
                }

                // The code is passed back.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }


        /// ------------------------------------------------------------
        /// <summary>
        ///     配備制御作業を実行する
        /// </summary>
        /// <param name="args">実行する配備制御作業作業の種類、Asetファイル名</param>
        /// <param name="isWait">終了待ち</param>
        /// <returns>処理結果コード</returns>
        /// ------------------------------------------------------------
        public int RL_ExecAegisRegistClient(string args, bool isWait)
        {
            // Runs the deployment task. args and a wait flag are sent as a string pair, and a null
            // args returns ERROR_PARAMETER_6.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // 引数
                if (args == null)
                {
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_PARAMETER_6;
                }

                // The wait flag is sent as "1" or "0", not as a bool name like "True", unlike
                // RL_ExecProcess.
                string data2 = "0";

                if (isWait)
                    data2 = "1";

                // Pair order: args first, wait flag second.
                NcStringStringData setdata = new NcStringStringData(args, data2);
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecAegisRegistClient, setdata);

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecAegisRegistClient() Error.[{0}]", response.GetResultCode());
                }

                // The code is passed through.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }

        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     LCM(データ復元)作業を実行する
        /// </summary>
        /// <param name="args">実行するUSER/PCのフラグ</param>
        /// <param name="isWait">終了待ち</param>
        /// <returns>処理結果コード</returns>
        /// ------------------------------------------------------------
        public int RL_ExecLCMRestore(string args, bool isWait)
        {
            // Same encoding as RL_ExecAegisRegistClient, under the ExecLCMRestore message ID: args
            // plus "1" or "0" for the wait flag.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // 引数
                if (args == null)
                {
                    // Null args stop here with ERROR_PARAMETER_6.
                    return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_PARAMETER_6;
                }

                string data2 = "0";

                if (isWait)
                    data2 = "1";

                // Pair order: args first, then the flag.
                NcStringStringData setdata = new NcStringStringData(args, data2);
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecLCMRestore, setdata);

                if (response.IsError())
                {
                    NcLogger.Error(baseMethod, "RL_ExecLCMRestore() Error.[{0}]", response.GetResultCode());
                }

                // The agent's code is returned.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     セキュリティチェック結果不正通知を依頼します
        /// </summary>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_NotifySecurityError()
        {
            // Sends the security error notice. It returns true only for a success reply, and every
            // exception gives false.
            bool isSuccess = false;

            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Information(baseMethod, "RL_NotifySecurityError() 処理を開始。");

            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifySecurityError);

                if (response.IsSuccess())
                {
                    isSuccess = true;
                    NcLogger.Information(baseMethod, "RL_NotifySecurityError() 処理の依頼に成功。");
                }
                else
                {
                    // Only the code is logged on failure.
                    NcLogger.Error(baseMethod, "RL_NotifySecurityError() 処理に失敗。結果：{0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     Updater処理を依頼します
        /// </summary>
        /// <param name="lstProduct">アップデート対象に指定する依存関係を持っていない製品一覧</param>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_ExecuteUpdater(List<BlibDataManger.SECURITY_UPDATE_PRODUCT> lstProduct)
        {
            // Asks the agent to update the listed products. A null or empty list returns false
            // without a request. Each product is sent by enum name.
            bool isSuccess = false;

            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Information(methodBase, "RL_ExecuteUpdater() 処理を開始。");

            // Checked before the try, so an empty selection never reaches the agent.
            if (lstProduct == null || lstProduct.Count == 0)
            {
                NcLogger.Error(methodBase, "RL_ExecuteUpdater() アップデート対象の製品を指定してください。");
                return isSuccess;
            }

            BdGenericList<BdStringData> products = new BdGenericList<BdStringData>();

            foreach (BlibDataManger.SECURITY_UPDATE_PRODUCT product in lstProduct)
            {
                // ToString() gives the member name, so renaming an enum member changes what the
                // agent receives.
                products.Add(new BdStringData(product.ToString()));
            }

            try
            {
                // One list request for all products.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecuteUpdater, products);

                if (response.IsSuccess())
                {
                    isSuccess = true;
                    NcLogger.Information(methodBase, "RL_ExecuteUpdater() 処理の依頼に成功。");
                }
                else
                {
                    NcLogger.Error(methodBase, "RL_ExecuteUpdater() 処理に失敗。結果：{0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     OSアップデート処理を依頼します
        /// </summary>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_ExecuteOSUpdate()
        {
            // Asks the agent to start an OS update through the OSUpdate message ID. It returns
            // true only for a success reply.
            bool isSuccess = false;

            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Information(methodBase, "RL_ExecuteOSUpdate() 処理を開始。");

            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.OSUpdate);

                if (response.IsSuccess())
                {
                    isSuccess = true;
                    NcLogger.Information(methodBase, "RL_ExecuteOSUpdate() 処理の依頼に成功。");
                }
                else
                {
                    // Failure is logged with the code and returned as false.
                    NcLogger.Error(methodBase, "RL_ExecuteOSUpdate() 処理に失敗。結果：{0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     セキュリティチェック結果処理を依頼します
        /// </summary>
        /// <param name="NgCancelList">セキュリティチェック結果</param>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_UpdateSecResult(List<List<string>> NgCancelList)
        {
            // Sends the security check results as a list of three-string rows. There is no try
            // block, so exceptions from building the rows or from SendRequest reach the caller
            // instead of becoming false.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Information(methodBase, "RL_UpdateSecResult() 処理を開始");

            BdGenericList<BdGenericList<BdStringData>> list = new BdGenericList<BdGenericList<BdStringData>>();

            // A null NgCancelList throws here. Each inner list must have at least three entries,
            // and anything after index 2 is not sent.
            foreach (List<string> checkResult in NgCancelList)
            {
                // Each row keeps the inner list's first three values in their original order.
                BdGenericList<BdStringData> item = new BdGenericList<BdStringData>();
                item.Add(new BdStringData(checkResult[0]));
                item.Add(new BdStringData(checkResult[1]));
                item.Add(new BdStringData(checkResult[2]));

                list.Add(item);
            }

            // The outer list is sent in the same order as NgCancelList.
            NcResponse 
                response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_UpdateSecResult, list);

            NcLogger.Information(methodBase, "RL_UpdateSecResult() 処理を終了");

            // Only IsSuccess is returned. The code itself is not logged.
            return response.IsSuccess();
        }

        #endregion

        #region IAgentLocalControlスキーマ (Global object)

        /// <summary>
        /// 指定した名前のグローバルオブジェクトの有無を確認する。
        /// </summary>
        /// <param name="objectName">Mutexの名前</param>
        /// <returns>
        /// true：Mutexがある false：Mutexがない
        /// </returns>
        public bool RL_CheckGlobalObject(string objectName)
        {
            // Asks whether a named global object exists using the fixed message ID 68500. An empty
            // name returns false without a request. Every exception gives false.
            bool ret = false;

            try
            {
                // Checked inside the try. There is no finally, so nothing else runs on this path.
                if (string.IsNullOrEmpty(objectName)) return false;

                // The ID is the literal 68500 rather than a BzMsgIdAgentControl member.
                NcResponse response = SendRequest(68500, new BdStringData(objectName));

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_CheckGlobalObject() Error.[{0}]", response.GetResultCode());
                }
                else if (response.GetResultCode() == -405)
                {
                    // Existence is reported only for a non-error reply whose code is -405. Any
                    // other non-error code, OK included, gives false.
                    ret = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return ret;
        }

        /// <summary>
        /// 指定した名前のグローバルオブジェクトを作成する。
        /// </summary>
        /// <param name="objectName">Mutexの名前</param>
        /// <returns>
        /// true：正常終了 false：異常終了
        /// </returns>
        public bool RL_CreateGlobalObject(string objectName)
        {
            // Asks the agent to create the named global object under CreateGlobalMutex. It returns
            // true for any reply not flagged as an error. The finally block logs the result on
            // every path, including the early return for an empty name.
            bool ret = false;

            try
            {
                // Even this early return passes through the finally block, which logs false.
                if (string.IsNullOrEmpty(objectName)) return false;

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.CreateGlobalMutex, new BdStringData(objectName));

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_CreateGlobalObject() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    // Any non-error reply counts as success, not just IsSuccess.
                    ret = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                // Runs after the return value is fixed. The log text carries
                // RL_CheckGlobalObject's name.
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_CheckGlobalObject() result is {0}", ret);
            }

            return ret;
        }

        /// <summary>
        /// 指定した名前のグローバルオブジェクトを開放する。
        /// </summary>
        /// <param name="objectName">Mutexの名前</param>
        /// <returns>
        /// true：正常終了 false：異常終了
        /// </returns>
        public bool RL_CloseGlobalObject(string objectName)
        {
            // Asks the agent to close the named global object. It follows the same pattern as
            // RL_CreateGlobalObject: an empty name gives false, any non-error reply gives true,
            // and the finally block always logs the result.
            bool ret = false;

            try
            {
                // Returns false through the finally block.
                if (string.IsNullOrEmpty(objectName)) return false;

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.CloseGlobalObject, new BdStringData(objectName));

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_CloseGlobalObject() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    // Any reply not flagged as an error counts as closed.
                    ret = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_CloseGlobalObject() result is {0}", ret);
            }

            return ret;
        }

        #endregion

        #region IAgentLocalControlスキーマ ( 触らなくてよい)

        /// <summary>
        /// 各ジョブサブシステム用の設定項目をUpdateスキーマで更新するための通知を行う。
        /// </summary>
        /// <param name="updateDic">設置情報をUpdateで更新するためのDictionary</param>
        /// <returns>処理結果コード</returns>
        public int RL_UpdateJobSetting(Dictionary<string, string> updateDic)
        {
            // Sends the given key/value settings as a string dictionary under ApplyJobSetting. An
            // empty dictionary returns -720 without a request. A null dictionary throws
            // NullReferenceException on Count and returns ERROR_COMMUNICATION with the
            // session-state log message.
            try
            {
                // The literal -720 comes before any traffic, so an empty update never reaches the
                // agent.
                if (updateDic.Count == 0) return -720;

                // The caller's dictionary is wrapped into an NcStringDictionaryData before
                // sending.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ApplyJobSetting, new NcStringDictionaryData(updateDic));

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_UpdateJobSetting() Error.[{0}]", response.GetResultCode());
                }

                // The agent's code is returned.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     直前のモードへ戻す処理を依頼する。
        /// </summary>
        /// <param name="isApplyCancel">直近処理の中止対象</param>
        /// <returns>処理結果コード</returns> 
        public int RL_SetBeforeMode(bool isApplyCancel)
        {
            // Sends a single bool under SetBeforeMode and returns the agent's code.
            try
            {
                // Wrapped as BdBoolData, so the agent receives a bool rather than text.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.SetBeforeMode, new BdBoolData(isApplyCancel));

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_SetBeforeMode() Error.[{0}]", response.GetResultCode());
                }

                // Passed through.
                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元作業が完了した際に、ジョブ強制適用を行うジョブ要求フラグをセットする。
        /// </summary>
        /// <param name="data">セットするジョブ要求フラグ</param>
        /// <returns>処理結果コード</returns>
        public int RL_SetJobForceFlg(byte data)
        {
            // Thin wrapper: sets the SetJobForceFlg byte through the SETTOBYTE overload of
            // RL_SetParmEx. That overload already turns its own exceptions into codes, and its
            // result is passed straight back.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // The agent receives the pair (SetJobForceFlg, data) as ints.
                return RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOBYTE.SetJobForceFlg, data);
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元作業が完了した際に、通知メッセージにスケジュールIDを表示するかを決定するフラグをセットする。
        /// </summary>
        /// <param name="data">セットするジョブ要求スケジュールフラグ</param>
        /// <returns>処理結果コード</returns>
        public int RL_SetJobForceSchIDFlg(byte data)
        {
            // Same pattern as RL_SetJobForceFlg, for the SetJobForceSchIDFlg byte.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // The byte is widened to int inside RL_SetParmEx.
                return RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOBYTE.SetJobForceSchIDFlg, data);
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元作業が完了した際に、通知メッセージに表示するスケジュールIDをセットする。
        /// </summary>
        /// <param name="data">セットするスケジュールID</param>
        /// <returns>処理結果コード</returns>
        public int RL_SetJobForceSchID(int data)
        {
            // Int-family wrapper: the schedule ID goes through the SETTOINT overload, so the full
            // int range is allowed.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // Negative IDs are sent as they are.
                return RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOINT.SetJobForceSchID, data);
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     GUIの制御権限識別フラグをセットを行う
        /// </summary>
        /// <param name="data">セットする制御権限フラグ</param>
        /// <returns>処理結果コード</returns>
        public int RL_SetJobForceInvisibleFlg(byte data)
        {
            // Byte-family wrapper for the SetJobForceInvisibleFlg value.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            try
            {
                // The result code from RL_SetParmEx is returned unchanged.
                return RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOBYTE.SetJobForceInvisibleFlg, data);
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元適用の処理順序を取得する。
        /// </summary>
        /// <param name="seq">取得する処理順序</param>
        /// <returns>処理結果コード</returns>
        public int RL_GetResApplySequence(ref byte seq)
        {
            // Reads the restore apply sequence byte through the GETTOBYTE overload of
            // RL_GetParmEx. seq changes only when that call succeeds with data.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                BdIntData requestData = new BdIntData((int)seq);
                // The byte decoding, including the unchecked narrowing, happens inside
                // RL_GetParmEx.
                return RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOBYTE.GetResApplySequence, ref seq);
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元作業が完了した際に、ジョブ要求フラグを取得する。
        /// </summary>
        /// <param name="data">取得するジョブ要求フラグ</param>
        /// <returns>処理結果コード</returns>
        public int RL_GetJobForceFlg(ref byte data)
        {
            // Reads the job force flag byte. Only Exception is caught here, while the inner
            // RL_GetParmEx already maps disconnects and null references to codes.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                BdIntData requestData = new BdIntData((int)data);
                // data is overwritten only on a successful reply with a payload.
                return RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOBYTE.GetJobForceFlg, ref data);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }


        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元作業が完了した際に、通知メッセージにスケジュールIDを表示するフラグを取得する。
        /// </summary>
        /// <param name="data">取得する通知フラグ</param>
        /// <returns>処理結果コード</returns>
        public int RL_GetJobForceSchIDFlg(ref byte data)
        {
            // Byte getter for the schedule-ID display flag, using the same delegation as
            // RL_GetJobForceFlg.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                BdIntData requestData = new BdIntData((int)data);
                // On failure data keeps the caller's value and the inner code is returned.
                return RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOBYTE.GetJobForceSchIDFlg, ref data);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     GUIの制御権限識別フラグ
        /// </summary>
        /// <param name="data">取得する制御権限フラグ</param>
        /// <returns>処理結果コード</returns>
        public int RL_GetResForceInvisibleFlg(ref byte data)
        {
            // Byte getter for the invisible flag through the GETTOBYTE family.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                BdIntData requestData = new BdIntData((int)data);
                // The result code is passed straight back from RL_GetParmEx.
                return RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOBYTE.GetResForceInvisibleFlg, ref data);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     データ復元作業が完了した際に、通知メッセージに表示するスケジュールIDを取得する。
        /// </summary>
        /// <param name="data">取得するスケジュールID</param>
        /// <returns>処理結果コード</returns>
        public int RL_GetJobForceSchID(ref int data)
        {
            // Int getter for the schedule ID through the GETTOINT family, with no narrowing.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                BdIntData requestData = new BdIntData(data);
                // data changes only on a successful reply with a payload.
                return RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOINT.GetJobForceSchID, ref data);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     クライアントシステムログオンイベントの通知を行います[SWCT連携処理]
        /// </summary>
        /// <param name="logonTime">ログオン時間</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="sessionId">セッションID</param>
        /// <returns>処理結果</returns>
        public bool RL_NotifyLogonEvent(string logonTime, string userName, int sessionId)
        {
            // Sends a logon event as three positional strings [logonTime, userName, sessionId]. It
            // returns true for any reply not flagged as an error.
            bool isSuccess = false;

            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "RL_NotifyLogonEvent() 処理を開始。");

            try
            {
                // Items are added through ListValue, so the insertion order is the wire order.
                BdGenericList<BdStringData> iData = new BdGenericList<BdStringData>();

                iData.ListValue.Add(new BdStringData(logonTime));
                iData.ListValue.Add(new BdStringData(userName));
                // The session ID is sent as decimal text.
                iData.ListValue.Add(new BdStringData(sessionId.ToString()));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.SendLogonEvent, iData);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "RL_NotifyLogonEvent() 処理に失敗。結果：{0}", response.GetResultCode());
                }
                else
                {
                    NcLogger.Trace(methodBase, "RL_NotifyLogonEvent() 処理に成功。");
                    // Set only in the non-error branch, so all exceptions leave false.
                    isSuccess = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     最終操作した日付をLocalAgentに通知を行います
        /// </summary>
        /// <param name="dtLastUpdated">最終更新日付</param>
        /// <param name="dtLastVisited">最終アクセス日付</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_SaveLastURLInfo(DateTime dtLastUpdated, DateTime dtLastVisited)
        {
            // Sends two timestamps as fixed 14-digit strings. It returns true only for a success
            // reply. The format matches what RL_GetLastURLInfo parses back.
            bool isSuccess = false;

            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // The year is padded to four digits, then month, day, 24-hour hour, minute and
                // second at two digits each, with no separators. This is the yyyyMMddHHmmss layout
                // and does not depend on culture.
                string lastUpdate = string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", dtLastUpdated.Year, dtLastUpdated.Month, dtLastUpdated.Day, dtLastUpdated.Hour, dtLastUpdated.Minute, dtLastUpdated.Second);
                // Same layout for the last-visited time.
                string lastVisit = string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", dtLastVisited.Year, dtLastVisited.Month, dtLastVisited.Day, dtLastVisited.Hour, dtLastVisited.Minute, dtLastVisited.Second);

                BdGenericList<BdStringData> list = new BdGenericList<BdStringData>();
                // Positional: [0] last updated and [1] last visited.
                list.Add(new BdStringData(lastUpdate));
                list.Add(new BdStringData(lastVisit));

                NcResponse 
                    response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifyUrlModifyinformation, list);

                // Only a success reply counts. Errors are logged with the code.
                if (response.IsSuccess())
                {
                    NcLogger.Trace(methodBase, "RL_SaveLastURLInfo() 処理に成功。");
                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(methodBase, "RL_SaveLastURLInfo() 処理に失敗。結果：{0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     最終操作した日付をLocalAgentに問い合わせを行います
        /// </summary>
        /// <param name="dtLastUpdated">最終更新日付</param>
        /// <param name="dtLastVisited">最終アクセス日付</param>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_GetLastURLInfo(out DateTime dtLastUpdated, out DateTime dtLastVisited)
        {
            // Reads the two timestamps back. Both start at DateTime.MinValue, and MinValue is also
            // what comes back when the agent has either one empty, in which case the method still
            // returns true.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            // These defaults stay in place on every failure and on the empty-value case.
            dtLastUpdated = DateTime.MinValue;
            dtLastVisited = DateTime.MinValue;

            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetUrlModifyinformation);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "RL_GetLastURLInfo() リクエストの実行に失敗。結果：{0}", response.GetResultCode());
                    // Explicit false, before the payload is touched.
                    return false;
                }

                // The payload must be a two-element string list, update time first.
                BdGenericList<BdStringData> sData = (BdGenericList<BdStringData>)response.GetData();

                string lastUpdate = sData[0].StringValue;
                string lastVisit = sData[1].StringValue;

                // If either value is empty both stay at MinValue, even if the other is set, and
                // true is returned. Callers need to check for MinValue.
                if (string.IsNullOrEmpty(lastUpdate) || string.IsNullOrEmpty(lastVisit))
                {
                    return true;
                }

                // ParseExact with a null provider uses the current culture, but the pattern is
                // digits only. If only the second value fails to parse, dtLastUpdated already
                // holds a parsed value while the method returns false.
                dtLastUpdated = DateTime.ParseExact(lastUpdate, "yyyyMMddHHmmss", null);
                dtLastVisited = DateTime.ParseExact(lastVisit, "yyyyMMddHHmmss", null);

                isSuccess = true;
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     Persetログのアップロード要求をローカルAgentに対して行います
        /// </summary>
        /// <returns>処理の正否</returns>
        /// <exception cref="なし">特になし</exception>
        ///============================================================
        public bool RL_UploadPersetLogs()
        {
            // Does not go through this session. It delegates to the static
            // AgentManager.UploadPersetLogs and returns its result directly.
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(baseMethod, "RL_UploadPersetLogs() 処理を開始。");

            // Any exception from AgentManager reaches the caller, because there is no try here.
            return AgentManager.UploadPersetLogs();
        }

        /// <summary>
        /// Like RL_UploadPersetLogs, this delegates to AgentManager without using the session and
        /// without any exception handling. It returns nothing, so the caller cannot see the
        /// outcome.
        /// </summary>
        public void RL_CheckPersetInfoAndUpdateAssetNo()
        {
            MethodBase baseMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(baseMethod, "RL_CheckPersetInfoAndUpdateAssetNo() 処理を開始。");

            AgentManager.CheckPersetInfoAndUpdateAssetNo();
        }




        /// ------------------------------------------------------------
        /// <summary>
        ///     ローカルAgentに問い合わせを行います。
        /// </summary>
        /// <param name="hKey">対象レジストリの親</param>
        /// <param name="keyName">対象キー</param>
        /// <param name="regName">対象値名</param>
        /// <param name="regValue">値</param>
        /// <returns>処理の正否</returns>
        public bool RL_SetRegStringData(RegistryUtil.Hkey hKey, String keyName, String regName, String regValue)
        {
            // Writes a registry string value through the agent. It sends [hive as int text, key,
            // value name, value] and returns true for any reply not flagged as an error. The
            // finally block logs the result on every path.
            bool bResult = false;
            try
            {
                BdGenericList<BdStringData> requestData = new BdGenericList<BdStringData>();

                // The Hkey enum goes as its numeric value in decimal text, so both sides must
                // share the enum's numbers.
                requestData.Add(new BdStringData(((int)hKey).ToString()));
                requestData.Add(new BdStringData(keyName));
                requestData.Add(new BdStringData(regName));
                requestData.Add(new BdStringData(regValue));

                // The NotifySetValueStr message ID. No local registry access happens here.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifySetValueStr, requestData);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_SetRegStringData() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    bResult = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                // Logged after the outcome is known, including after exceptions.
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_SetRegStringData() result is {0}", bResult);
            }

            return bResult;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ローカルAgentに問い合わせを行います。
        /// </summary>
        /// <param name="hKey">対象レジストリの親</param>
        /// <param name="keyName">対象キー</param>
        /// <param name="regName">対象値名</param>
        /// <param name="regValue">値</param>
        /// <returns>処理の正否</returns>
        public bool RL_SetRegDwordData(RegistryUtil.Hkey hKey, String keyName, String regName, int regValue)
        {
            // DWORD variant with the same four-slot layout. The int value is sent as decimal text,
            // so -1 goes as "-1". The logs reuse the string method's name.
            bool bResult = false;
            try
            {
                BdGenericList<BdStringData> requestData = new BdGenericList<BdStringData>();

                requestData.Add(new BdStringData(((int)hKey).ToString()));
                requestData.Add(new BdStringData(keyName));
                requestData.Add(new BdStringData(regName));
                // Written as signed decimal text, not hex.
                requestData.Add(new BdStringData(regValue.ToString()));

                // NotifySetValueDword selects the DWORD handling on the agent side.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifySetValueDword, requestData);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_SetRegStringData() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    bResult = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_SetRegStringData() result is {0}", bResult);
            }

            return bResult;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ローカルAgentに問い合わせを行います。
        /// </summary>
        /// <param name="hKey">対象レジストリの親</param>
        /// <param name="keyName">対象キー</param>
        /// <param name="regName">対象値名</param>
        /// <param name="regValue">値</param>
        /// <returns>処理の正否</returns>
        public bool RL_SetRegQwordData(RegistryUtil.Hkey hKey, String keyName, String regName, UInt64 regValue)
        {
            // QWORD variant using the SetRegValueQW message ID. The UInt64 is sent as decimal
            // text, up to 18446744073709551615.
            bool bResult = false;
            try
            {
                BdGenericList<BdStringData> requestData = new BdGenericList<BdStringData>();

                requestData.Add(new BdStringData(((int)hKey).ToString()));
                requestData.Add(new BdStringData(keyName));
                requestData.Add(new BdStringData(regName));
                // Unsigned decimal text. The full 64-bit range fits without loss.
                requestData.Add(new BdStringData(regValue.ToString()));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.SetRegValueQW, requestData);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_SetRegStringData() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    bResult = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_SetRegStringData() result is {0}", bResult);
            }

            return bResult;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ローカルAgentに問い合わせを行います。
        /// </summary>
        /// <param name="hKey">対象レジストリの親</param>
        /// <param name="keyName">対象キー</param>
        /// <param name="regName">対象値名</param>
        /// <returns>処理の正否</returns>
        public bool RL_DeleteReg(RegistryUtil.Hkey hKey, String keyName, String regName)
        {
            // Deletes a registry value. It sends [hive, key, value name] and returns true for any
            // non-error reply, with the same finally logging as the setters.
            bool bResult = false;
            try
            {
                BdGenericList<BdStringData> requestData = new BdGenericList<BdStringData>();

                requestData.Add(new BdStringData(((int)hKey).ToString()));
                // Three slots only, so nothing is sent for a value.
                requestData.Add(new BdStringData(keyName));
                requestData.Add(new BdStringData(regName));

                // The NotifyRegDelete message ID.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifyRegDelete, requestData);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_DeleteReg() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    bResult = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_DeleteReg() result is {0}", bResult);
            }

            return bResult;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ローカルAgentに問い合わせを行います。
        /// </summary>
        /// <param name="hKey">対象レジストリの親</param>
        /// <param name="keyName">対象キー</param>
        /// <param name="regName">対象値名</param>
        /// <param name="defaultValue">既定値</param>
        /// <returns>結果</returns>
        public String RL_GetRegStringData(RegistryUtil.Hkey hKey, String keyName, String regName, String defaultValue)
        {
            // Reads a registry string through the agent. defaultValue is passed as a fourth
            // element for the agent to use, but on any local failure this method returns "" and
            // not defaultValue.
            String regValue = "";
            try
            {
                BdGenericList<BdStringData> requestData = new BdGenericList<BdStringData>();

                requestData.Add(new BdStringData(((int)hKey).ToString()));
                requestData.Add(new BdStringData(keyName));
                requestData.Add(new BdStringData(regName));
                // The default is forwarded to the agent, not applied here.
                requestData.Add(new BdStringData(defaultValue));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifyGetValueStr, requestData);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_GetRegStringData() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    // The payload must be a BdStringData. Another type throws and leaves "".
                    regValue = ((BdStringData)response.GetData()).StringValue;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                // The returned value is logged on every path.
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_GetRegStringData() result is [{0}]", regValue);
            }

            return regValue;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     ローカルAgentに問い合わせを行います。
        /// </summary>
        /// <param name="hKey">対象レジストリの親</param>
        /// <param name="keyName">対象キー</param>
        /// <returns>true:存在する、false:存在しない</returns>
        public bool RL_HasRegistryKey(RegistryUtil.Hkey hKey, String keyName)
        {
            // Asks whether a registry key exists by sending [hive, key]. Only Exception is caught,
            // so every failure returns false, which looks the same as a key that does not exist.
            bool bRes = false;
            try
            {
                BdGenericList<BdStringData> requestData = new BdGenericList<BdStringData>();

                requestData.Add(new BdStringData(((int)hKey).ToString()));
                // Two slots: the hive as numeric text, then the key path.
                requestData.Add(new BdStringData(keyName));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifyCheckRegKey, requestData);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_HasRegistryKey() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    // The payload must be a BdBoolData. Another type throws and gives false.
                    bRes = ((BdBoolData)response.GetData()).BoolValue;
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_HasRegistryKey() result is [{0}]", bRes);
            }

            return bRes;

        }

        /// <summary>
        /// Same shape as RL_GetRegStringData, but with a fifth element regData and the
        /// NotifyGetRegistryData message ID. It returns "" on any failure, not defaultValue, and
        /// logs the result in the finally block.
        /// </summary>
        public string RL_GetRegistryData(RegistryUtil.Hkey hKey, string keyName, string regName, string defaultValue, string regData)
        {
            // The empty default covers every path on which no payload was read.
            String regValue = "";
            try
            {
                BdGenericList<BdStringData> requestData = new BdGenericList<BdStringData>();

                requestData.Add(new BdStringData(((int)hKey).ToString()));
                requestData.Add(new BdStringData(keyName));
                requestData.Add(new BdStringData(regName));
                requestData.Add(new BdStringData(defaultValue));
                // Fifth slot, sent as given.
                requestData.Add(new BdStringData(regData));

                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifyGetRegistryData, requestData);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_GetRegistryData() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    // The cast expects a BdStringData. A mismatch ends in the catch-all with "".
                    regValue = ((BdStringData)response.GetData()).StringValue;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_GetRegistryData() result is [{0}]", regValue);
            }

            return regValue;
        }


        /// ------------------------------------------------------------
        /// <summary>
        ///     起動シーケンスのHDDのシリアルNoを返却を行います。
        /// </summary>
        /// <param name="hddSerial">ブート設定が記録されたHDD(SSD)のデバイス名</param>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_GetBootHddSerial(out String hddSerial)
        {
            // Reads the serial of the boot disk. It returns true for any non-error reply, even one
            // with no data, in which case hddSerial stays "".
            bool isSuccess = false;
            hddSerial = String.Empty;

            try
            {
                // No payload is sent.
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetBootHddSerial);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_GetBootHddSerial() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    // Null data is tolerated here, so success does not guarantee a non-empty
                    // serial.
                    if (response.GetData() != null)
                    {
                        hddSerial = ((BdStringData)response.GetData()).StringValue;
                    }

                    isSuccess = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                // The success flag is logged on every path.
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_GetBootHddSerial() result is {0}", isSuccess);
            }

            return isSuccess;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     テナントオプション最終アクティベート結果を永続化します。
        /// </summary>
        /// <returns>処理の正否</returns>
        /// ------------------------------------------------------------
        public bool RL_SaveTenantOption(IPeriodicActivationResponse response)
        {
            // Stores the last activation result. The interface argument is cast to the concrete
            // PeriodicActivationResponse before sending, so any other implementation throws
            // InvalidCastException and gives false.
            bool isSuccess = false;

            try
            {
                // The cast happens inside the try, so the catch-all handles a mismatch.
                NcResponse result = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.NotifySaveOption, (PeriodicActivationResponse)response);

                if (result.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_SaveTenantOption() Error.[{0}]", result.GetResultCode());
                }
                else
                {
                    // Any non-error reply counts as saved.
                    isSuccess = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_SaveTenantOption() result is {0}", isSuccess);
            }

            return isSuccess;
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     モジュールダウンロード処理の結果を返す処理を依頼します
        /// </summary>
        /// <returns>処理の結果</returns>
        /// ------------------------------------------------------------
        public bool RL_DownloadModuleAndUpdate()
        {
            // Runs the module download and update through a long-running request. Its timeout
            // comes from the updater key XML_WAIT_UPDATER_UPDATE_SESSION_TIMEOUT, with
            // WAIT_UPDATE_SESSION_TIMEOUT as the default, not the session timeout.
            bool isSuccess = false;

            try
            {
                // The same key and default are used by RL_ExecUpdateSecModule, so one policy value
                // governs both waits.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_UPDATER_UPDATE_SESSION_TIMEOUT, BzAppResource.WAIT_UPDATE_SESSION_TIMEOUT);
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "RL_DownloadModuleAndUpdate() timeout:{0}", time);
                // No payload is sent. The wait is bounded by the timeout logged just above.
                NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.DownloadModuleAndUpdateMethod, time);

                if (response.IsError())
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "RL_DownloadModuleAndUpdate() Error.[{0}]", response.GetResultCode());
                }
                else
                {
                    isSuccess = true;
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SendRequest is occuered NullReferenceException(session state abnormal). {0}", ex.ToString());
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            finally
            {
                // Logged on every path after the outcome is known.
                NcLogger.Information(MethodBase.GetCurrentMethod(), "RL_DownloadModuleAndUpdate() result is {0}", isSuccess);
            }

            return isSuccess;

        }

        /// <summary>
        /// Closes the current session and swallows every exception, including the
        /// NullReferenceException when session is null. The field is not cleared, but GetSession
        /// treats a disconnected session as needing a new one.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // After this call, the next GetSession should find IsDisconnected true and
                // reconnect.
                this.session.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the current session, opening a new local agent connection when none exists or
        /// the existing one reports IsDisconnected. The new session replaces the field, so later
        /// requests through this instance use it.
        /// </summary>
        public BzAgentSession GetSession()
        {
            if (session == null || session.IsDisconnected)
            {
                // A reconnect only happens here. The request methods do not call GetSession
                // themselves.
                session = BzCommunication.ConnectLocalAgent();
            }

            return session;
        }


        #endregion

        #region IAgentLocalControlスキーマ ( 新ポータル対応 )


        ///============================================================
        /// <summary>
        ///     ソフトウェアインベントリに変更がなくても、ソフトウェアの通知メニューを表示
        /// </summary>
        ///============================================================
        public void RL_SetSoftInvMenu()
        {
            // Sends message ID 80002 with a null payload and discards the reply. There is no try
            // block, so exceptions reach the caller, and the method has no return value to check.
            SendRequest(80002, null);
        }

        ///============================================================
        /// <summary>
        ///     VDIレジストリ情報を復元する
        /// </summary>
        ///============================================================
        public bool RL_RestoreVdiData()
        {
            // Restores the VDI registry data through a long-running request with the policy
            // session timeout. It returns true only for a success reply, and every exception gives
            // false.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            bool isSuccess = false;

            NcLogger.Information(methodBase, "RL_RestoreVdiData() 処理を開始。");

            try
            {
                // The usual key and default.
                int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
                // The message ID is RL_SetVdiData, and no payload is sent.
                NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_SetVdiData, time);

                if (response.IsSuccess())
                {
                    isSuccess = true;
                }
                else
                {
                    NcLogger.Error(methodBase, "RL_RestoreVdiData() 仮想環境の復元処理に失敗。結果 = {0}", response.GetResultCode());
                }
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     VDIレジストリ情報をLocalAgentから受け取り、コンフィグ配下に退避する
        /// </summary>
        ///============================================================
        public bool RL_SaveVdiRegistry()
        {
            // Asks the agent to save the VDI registry data. There is no try block here, so
            // exceptions from reading the policy or from the request reach the caller.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            NcLogger.Information(methodBase, "RL_SaveVdiRegistry() 仮想環境のレジストリ情報退避処理を開始。");

            // Read before the request, outside any exception handling.
            int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
            // The message ID is RL_GetVdiRegistry. The saving itself happens on the agent side,
            // and only success or failure is returned.
            NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_GetVdiRegistry, time);

            if (response.IsSuccess())
            {
                isSuccess = true;
            }
            else
            {
                NcLogger.Error(methodBase, "RL_SaveVdiRegistry() 仮想環境のレジストリ情報退避処理に失敗。結果 = {0}", response.GetResultCode());
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     交換ファイルから各情報を取得し、サーバにリクエスト
        /// </summary>
        ///============================================================
        public bool RL_UploadInventryAndSoftware()
        {
            // Asks the agent to upload inventory and software data from the exchange file. There
            // is no try block, so exceptions reach the caller. It returns true only for a success
            // reply.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            NcLogger.Information(methodBase, "RL_UploadInventryAndSoftware() インベントリ・ソフトウェア情報をアップロードする処理を開始。");

            int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
            // A long-running request with the policy session timeout and no payload.
            NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_UploadInventryAndSoftware, time);

            if (response.IsSuccess())
            {
                isSuccess = true;
            }
            else
            {
                NcLogger.Error(methodBase, "RL_UploadInventryAndSoftware() インベントリ・ソフトウェア情報をアップロードする処理に失敗。結果 = {0}", response.GetResultCode());
            }

            return isSuccess;
        }

        ///============================================================
        /// <summary>
        ///     交換ファイルからOS状態を取得し、サーバにリクエスト
        /// </summary>
        ///============================================================
        public bool RL_UpdateOsState()
        {
            // Asks the agent to report the OS state from the exchange file. It has the same
            // structure as RL_UploadInventryAndSoftware, with no try block, so exceptions reach
            // the caller.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            bool isSuccess = false;

            NcLogger.Information(methodBase, "RL_UpdateOsState() 状態報告処理を開始。");

            int time = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_SESSION_TIMEOUT, BzAppResource.WAIT_SESSION_TIMEOUT);
            // A long-running request with the usual timeout.
            NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.RL_UpdateOsState, time);

            if (response.IsSuccess())
            {
                isSuccess = true;
            }
            else
            {
                NcLogger.Error(methodBase, "RL_UpdateOsState() 状態報告処理に失敗。結果 = {0}", response.GetResultCode());
            }

            return isSuccess;
        }

        /// <summary>
        /// Runs the security module download and update through a long-running request with the
        /// updater timeout. resultCode is assigned on every path, and the method returns IsSuccess,
        /// so an error reply yields false with the agent's code in resultCode.
        /// </summary>
        public bool RL_ExecUpdateSecModule(out int resultCode)
        {
            try
            {
                MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

                // セキュリティモジュールのダウンロードと更新には時間がかかるため、更新用のタイムアウト値を使用する。
                int timeoutInt = NcPolicy.GetValueAsInt(AgentResource.XML_WAIT_UPDATER_UPDATE_SESSION_TIMEOUT, BzAppResource.WAIT_UPDATE_SESSION_TIMEOUT);
                NcLogger.Trace(methodBase, "RL_ExecUpdateSecModule() timeout:{0}", timeoutInt);
                NcResponse response = SendLongtimeRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.ExecUpdateSecModule, timeoutInt);

                // Captured before the error check, so the caller always has the agent's code when
                // no exception occurred.
                resultCode = response.GetResultCode();

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "RL_ExecUpdateSecModule() Error.[{0}]", response.GetResultCode());
                }

                // Returns IsSuccess rather than !IsError, so a reply that is neither flag also
                // gives false.
                return response.IsSuccess();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                // Each catch sets resultCode, as the out parameter requires.
                resultCode = (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
                return false;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                resultCode = (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
                return false;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                resultCode = (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
                return false;
            }
        }

        /// ------------------------------------------------------------
        /// <summary>
        ///     Hot FixのIDを取得する処理を行います。
        /// </summary>
        /// <param name="ids">Hot FixのIDの一覧</param>
        /// <returns>処理の結果</returns>
        /// ------------------------------------------------------------
        public int RL_GetHotFixID(out List<string> ids)
        {
            // Reads the list of installed update IDs. ids is always a new non-null list. A success
            // reply with no data returns the agent's code with ids empty.
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // Assigned before the try, so the out parameter is set even when an exception happens.
            ids = new List<string>();

            try
            {
                NcResponse response = SendRequest((int)AgentLocalControlModule.BzMsgIdAgentControl.GetHotFixID);

                if (response.IsError())
                {
                    NcLogger.Error(methodBase, "RL_GetHotFixID() Error.[{0}]", response.GetResultCode());
                    // On error, ids stays empty and the agent's code is returned.
                    return response.GetResultCode();
                }

                // Missing data is not treated as an error here, unlike most getters in this class.
                if (response.HasData())
                {
                    // Each string is copied in the order the agent sent it. Empty values are kept,
                    // not filtered.
                    foreach (var str in ((BdGenericList<BdStringData>)response.GetData()).ListValue)
                    {
                        ids.Add(str.StringValue);
                    }
                }

                return response.GetResultCode();
            }
            catch (NcNetworkDisconnectedException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (NullReferenceException ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_COMMUNICATION;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return (int)NcCommunication.ERROR_RESULT_CODE.ERROR_UNKNOWN;
            }
        }

        #endregion
    }
}
