/*
 * Answers requests for process code 5 by switching on the order code and returning one NcResponse
 * per case. The cases read or change server-wide state: partner lists filtered by classification,
 * lookup of a connected partner by user name, the logging mode, session and component counts, load
 * status, policy versions and serial number, server time and host name, policy reload and raising
 * a named event. An order code with no case gets a failure response.
 */
using System.Reflection;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{

    /// <summary>
    /// 通信系の命令をディスパッチする
    /// </summary>
    internal class NpdCommunicationBase : NcBaseProcessDispatcher
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="srv">コミュニケーション・サーバ</param>
        public NpdCommunicationBase(NcCommunicationServer srv) : base(srv)
        {
        }

        /// <summary>
        /// 処理コードを取得します.
        /// </summary>
        /// <returns>接続処理コード</returns>
        public override int GetProcessCode()
        {
            // Process code answered by this dispatcher; the order codes handled in Dispatch belong
            // to it.
            return 5;
        }

        /// <summary>
        /// 要求命令データを振り分けます。
        /// </summary>
        /// <param name="ncp">クライアント接続</param>
        /// <param name="req">要求命令データ</param>
        /// <returns></returns>
        public override NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            int orco = req.OrderCode;
            switch (orco)
            {
                case 3101:
                    // Order 3101 is always refused with message NNW-1111.
                    return new NcResponse(false, NcMessage.GetMessage("NNW-1111"));

                case 3110:
                    // Starts notification sending on this partner's control transfer, then replies
                    // with NNW-1083 as the success message.
                    ncp.ControlTransfer.StartSendNotification();

                    return SendSuccessResponse(ncp, req, "NNW-1083");

                case 3102:
                    // The request data must be an NcIntegerData holding a classification, or the
                    // cast throws InvalidCastException.
                    NcConnectedPartnerClassification ccstrg = (NcConnectedPartnerClassification)((NcIntegerData)req.GetData()).IntValue;
                    // Works on a copy of the server's list; Unknow returns the whole copy, any
                    // other value keeps only partners of that classification, e.g. Agent returns
                    // agents only.
                    NcConnectedPartnerInfoList cplst = new NcConnectedPartnerInfoList(CommunicationServer.GetConnectedPartnerInfoList());
                    if (ccstrg == NcConnectedPartnerClassification.Unknow)
                    {
                        return new NcResponse(cplst);
                    }
                    else
                    {
                        NcConnectedPartnerInfoList lstd = new NcConnectedPartnerInfoList();
                        foreach (var cpinfo in cplst.ListValue)
                        {
                            if ((cpinfo.Classification == ccstrg))
                            {
                                lstd.Add(cpinfo);
                            }
                        }
                        return new NcResponse(lstd);
                    }

                case 3105:
                   // Returns the first partner that is Connected and whose user name matches
                   // ignoring case; with no match the reply is NNW-4072.
                   string usname = ((NcStringData)req.GetData()).StringValue;
                    foreach (NcConnectedPartnerInfo cpinfo in CommunicationServer.GetConnectedPartnerInfoList())
                    {
                        if ((cpinfo.State == NcConnectedPartnerInfo.ConnectionState.Connected) && usname.Equals(cpinfo.ClientUserName, System.StringComparison.OrdinalIgnoreCase))
                        {
                            return new NcResponse(cpinfo);
                        }
                    }
                    return new NcResponse(false, NcMessage.GetMessage("NNW-4072"));

                case 3103:
                    return new NcResponse(new NcIntegerData(NcManager.LoggingControlMode));

                case 3104:
                    // Changes the manager's logging mode for the whole process and returns an
                    // empty success response.
                    NcManager.LoggingControlMode = ((NcIntegerData)req.GetData()).IntValue;
                    return new NcResponse();

                case 3201:
                    return new NcResponse(new NcIntegerData(CommunicationServer.GetActiveSessionCount()));

                case 3202:
                    return new NcResponse(new NcIntegerData(CommunicationServer.GetActiveAllSessionCount()));

                case 3203:
                    return new NcResponse(new NcIntegerData(CommunicationServer.GetActiveConsoleCount()));

                case 3204:
                    return new NcResponse(new NcIntegerData(CommunicationServer.GetActiveAgentCount()));

                case 3205:
                    return new NcResponse(new NcIntegerData(CommunicationServer.GetActiveServerCount()));

                case 3211:
                    return new NcResponse(CommunicationServer.GetLoadStatus());

                case 3206:
                    VersionInfo polver = NcPolicy.GetPolicyVersion();
                    if (polver != null)
                    {
                        return new NcResponse(new NcStringData(polver.ToViewString()));
                    }
                    return new NcResponse(false, NcMessage.GetMessage("NNW-1134"));

                case 3207:
                    VersionInfo basepolver = NcPolicy.GetBasePolicyVersion();
                    if (basepolver != null)
                    {
                        return new NcResponse(new NcStringData(basepolver.ToViewString()));
                    }
                    return new NcResponse(false, NcMessage.GetMessage("NNW-1135"));

                case 3208:
                    int sno = NcPolicy.GetPolicySerialNumber();
                    // Only a positive serial number counts as present; 0 or a negative value
                    // returns NNW-1136.
                    if (0 < sno)
                    {
                        return new NcResponse(new NcIntegerData(sno));
                    }
                    return new NcResponse(false, NcMessage.GetMessage("NNW-1136"));

                case 3212:
                    return new NcResponse(new NcDateData(System.DateTime.Now));

                case 3213:
                    return new NcResponse(new NcStringData(OsInformation.GetComputerName()));

                case 3214:
                    NcLogger.Information(mb, "[NcNet] Reload Policy.");
                    // Any exception from the reload is logged and turned into a failure response
                    // with code 1 instead of propagating.
                    try
                    {
                        NcPolicy.Reload();
                        return new NcResponse(true, 0);
                    }
                    catch (System.Exception e)
                    {
                        NcLogger.Error(mb, "ポリシーの再読み込みに失敗：{0}", e.Message);
                        return new NcResponse(false, 1, NcMessage.GetMessage("NNW-4073"));
                    }

                case 3209:
                    NcNoticeMessageData dnoimsg = (NcNoticeMessageData)req.GetData();
                    // The event is created only when the named class is loaded as a concrete
                    // NeEvent type; otherwise the reply is the same NNW-1112 failure used for
                    // unknown order codes.
                    if (!NcBaseData.IsLoadedConcreteType(dnoimsg.NoticeEventClassName, typeof(NeEvent)))
                    {
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1112"));
                    }
                    NcEventManager.OnEvent((NeEvent)NcManager.NewInstance(dnoimsg.NoticeEventClassName), dnoimsg.NoticeMessage);
                    return new NcResponse();

                default:
                    return new NcResponse(false, NcMessage.GetMessage("NNW-1112"));
            }
        }
    }
}
