/*
 * Handles base protocol process 1 for every connected partner, authenticated or not. It covers
 * fixed success replies, storing partner details, authentication, a connection-limit query, and
 * integer lists stored and read per partner by key. Dispatch switches on the order code. Some
 * cases send their own reply through the base helpers, while others return a response for the
 * caller. Two policy values read in the constructor control whether authentication results raise
 * notice events and which session count counts as over the limit.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    internal class NpdProtocolBase : NcBaseProcessDispatcher
    {
        /// <summary>
        /// Read from /Server/RegistServerEvent, default true. When it is false, no notice events
        /// are raised for authentication results.
        /// </summary>
        private bool evnetAddFlag = true;
        /// <summary>
        /// Limit used by ConfirmMaxConnection. The default of 0 means no limit.
        /// </summary>
        private int maxConnection = 0;
        public NpdProtocolBase(NcCommunicationServer srv)
            : base(srv)
        {
            evnetAddFlag = NcPolicy.GetValueAsBool("/Server/RegistServerEvent", true);
            maxConnection = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxConnection", 0);
        }

        public override bool CanRun(NcConnectedPartner ncp)
        {
            // Always true, unlike the base check, because order 7 in this dispatcher is what sets
            // IsAuthentication, so unauthenticated partners must be able to reach it.
            return true;
        }

        public override int GetProcessCode()
        {
            return 1;
        }

        public override NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req)
        {
            var method = MethodBase.GetCurrentMethod();
            NetUtil.NcTrace(method, ncp, "プロトコル操作を受信 ({0})", req.OrderCode);
            switch (req.OrderCode)
            {
                case 2:
                    return SendSuccessResponse(ncp, req, "NNW-1004");
                case 5:
                    NcStringDictionaryData data = (NcStringDictionaryData)req.GetData();
                    // The data is applied to the partner looked up by session ID rather than to
                    // ncp directly, and an empty response is returned without being sent.
                    NcConnectedPartner partner = CommunicationServer.GetPartner(ncp.ClientInfo.SessionID);
                    NcConnectedPartnerInfo.SetPartnerInfo(data, partner.ClientInfo);
                    return new NcResponse();
                case 7:
                    NcLogger.Trace(method, "[NcNet] 認証処理：{0}", ncp.ClientInfo.ToClientInfoString());
                    return DoCertification(ncp, req);
                case 9:
                    // Order 9 sends its reply here and returns null instead of the response.
                    SendSuccessResponse(ncp, req, "NNW-1084");
                    return null;
                case 7001:
                    return ConfirmMaxConnection(ncp);
                case 11:
                    NcStringIntListData listData = (NcStringIntListData)req.GetData();
                    NcConnectedPartner partner2 = CommunicationServer.GetPartner(ncp.ClientInfo.SessionID);
                    // If no partner is found for the session, the list is dropped and an empty
                    // response is still returned.
                    if (partner2 != null)
                    {
                        partner2.SetVersatilityNumberList(listData.KeyString, listData.ListValue);
                    }
                    return new NcResponse();
                case 12:
                    {
                        string keyString = ((NcStringData)req.GetData()).StringValue;
                        NcConnectedPartner partner3 = CommunicationServer.GetPartner(ncp.ClientInfo.SessionID);
                        if (partner3 != null)
                        {
                            List<int> list = partner3.GetVersatilityNumberList(keyString);
                            if (list != null)
                            {
                                // Result code 0 with the stored list when it is found. Code 1 with
                                // no data when the partner or the key is unknown.
                                return new NcResponse(true, 0, new NcStringIntListData(keyString, list));
                            }
                        }
                        return new NcResponse(false, 1);
                    }
                default:
                    throw new NcRequestDataException(NcMessage.GetMessage("NNW-1005", req.OrderCode));
            }
        }

        private NcResponse ConfirmMaxConnection(NcConnectedPartner ncp)
        {
            int allConnection = NcCommunicationServerManager.GetAllSessionCount();
            // A zero limit means unlimited, so the answer is "false".
            if (maxConnection == 0)
            {
                return new NcResponse(true, 0, new NcStringData(bool.FalseString.ToLower()));
            }
            // The answer is "true" only when the session count exceeds the limit. With a limit of
            // 100, 100 sessions give "false" and 101 give "true".
            if (maxConnection >= allConnection)
            {
                return new NcResponse(true, 0, new NcStringData(bool.FalseString.ToLower()));
            }
            return new NcResponse(true, 0, new NcStringData(bool.TrueString.ToLower()));
        }

        private NcResponse DoCertification(NcConnectedPartner ncp, NcRequest req)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            if (!req.HasData())
            {
                NcLogger.Error(method, "認証に必要な情報を保持していないクライアント[{0}]です。", ncp.ClientInfo.ToClientInfoString());
                // A request without data is refused with NNW-1031, and the refusal is sent to the
                // client here.
                return SendErrorResponse(ncp, req, "NNW-1031");
            }

            NcStringDictionaryData data = (NcStringDictionaryData)req.GetData();
            Dictionary<string, string> values = data.Value;

            NetUtil.NcTrace(method, ncp, "認証処理を開始します。");
            data.Describe("認証情報");

            // With no authentication method registered on the server, any request that carries
            // data is accepted without its values being checked.
            if (CommunicationServer.AuthenticationConnectedPartnerMethod == null)
            {
                ncp.IsAuthentication = true;
                NcLogger.Trace(method, "クライアント[{0}]の接続を許可（一般認証）します。", ncp.ClientInfo.ToClientInfoString());
                if (evnetAddFlag)
                {
                    NetUtil.SendInternalNoticeEvent(NcNoticeMessage.NoticeLevel.Information, 2002, NcMessage.GetMessage("NNW-1114", ncp.ClientInfo.ToConnectionString()));
                }
                return SendSuccessResponse(ncp, req, "NNW-1029");
            }
            else
            {
                // The registered method decides. Its response goes back to the caller without
                // being sent here, whether it succeeded or not.
                var response = CommunicationServer.AuthenticationConnectedPartnerMethod(ncp, values);
                if (response.IsSuccess())
                {
                    ncp.IsAuthentication = true;
                    NcLogger.Trace(method, "クライアント[{0}]の接続を認証したので接続を許可します。", ncp.ClientInfo.ToClientInfoString());
                    if (evnetAddFlag)
                    {
                        NetUtil.SendInternalNoticeEvent(NcNoticeMessage.NoticeLevel.Information, 2002, NcMessage.GetMessage("NNW-1115", ncp.ClientInfo.ToConnectionString()));
                    }
                }
                else
                {
                    // The failure is logged with a summary built by MakeClientInfo. Unlike the
                    // success notices, it is raised through SendNoticeEvent at warning level.
                    NcLogger.Warning(method, "クライアント[{0}]の接続は許可できません。認証情報[{1}]", ncp.ClientInfo.ToClientInfoString(), MakeClientInfo(ncp, values));
                    if (evnetAddFlag)
                    {
                        NetUtil.SendNoticeEvent(NcNoticeMessage.NoticeLevel.Warning, 2002, NcMessage.GetMessage("NNW-1116", ncp.ClientInfo.ToConnectionString()));
                    }
                }
                return response;
            }
        }

        /// <summary>
        /// Builds a short description of who tried to authenticate, for the warning log. Ax is
        /// required: if the key is missing or its value is null, the exception is caught and "---"
        /// is returned. For example, Ax=FromAgent with no MachineName key, host name PC01 and
        /// AssetNo A1 gives "クライアント(MachineName = PC01, AssetNo = A1)".
        /// </summary>
        private static string MakeClientInfo(NcConnectedPartner ncp, Dictionary<string, string> cerInfo)
        {
            try
            {
                string machineName = null;
                string assetNo = null;
                string oldAssetNo = null;
                string partnerKind = "不明";
                string ax = cerInfo["Ax"];
                if (ax.Equals("FromConsoleComponent"))
                {
                    partnerKind = "コンソール";
                }
                else if (ax.Equals("FromAgent"))
                {
                    partnerKind = "クライアント";
                }
                if (cerInfo.ContainsKey("MachineName"))
                {
                    machineName = cerInfo["MachineName"];
                }
                if (cerInfo.ContainsKey("AssetNo"))
                {
                    assetNo = cerInfo["AssetNo"];
                }
                if (cerInfo.ContainsKey("OLD_ASSET_NO"))
                {
                    oldAssetNo = cerInfo["OLD_ASSET_NO"];
                }
                // The connection's host name is used only when the MachineName key is absent. A
                // value that is present but empty is kept.
                if (machineName == null)
                {
                    machineName = ncp.ClientInfo.ClientHostName;
                }
                if (string.IsNullOrEmpty(machineName) && assetNo == null)
                {
                    return $"{partnerKind}";
                }
                // OldAssetNo is reported only together with both a machine name and an asset
                // number.
                if (!string.IsNullOrEmpty(machineName) && assetNo != null && oldAssetNo != null)
                {
                    return $"{partnerKind}(MachineName = {machineName}, AssetNo = {assetNo}, OldAssetNo = {oldAssetNo})";
                }
                if (!string.IsNullOrEmpty(machineName) && assetNo != null)
                {
                    return $"{partnerKind}(MachineName = {machineName}, AssetNo = {assetNo})";
                }
                if (!string.IsNullOrEmpty(machineName))
                {
                    return $"{partnerKind}(MachineName = {machineName})";
                }
                if (assetNo != null)
                {
                    return $"{partnerKind}(AssetNo = {assetNo})";
                }
                return "-";
            }
            catch (Exception)
            {
                return "---";
            }
        }
    }
}
