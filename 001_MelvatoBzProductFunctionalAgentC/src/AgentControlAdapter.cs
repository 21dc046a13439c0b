/*
 * Base for agent control adapters: subclasses supply Send and an adapter name, while the shared
 * methods here check whether an agent can be reached and wake machines. Ping walks the agent's
 * connection list in order and records each entry it tries as ConnectedTarget, so the caller
 * learns which address answered. PowerOn checks the MAC address, then sends magic packets either
 * by broadcast or to the agent's IPv4 address and subnet mask. It repeats the send by a retry
 * count and interval read from policy. Those policy values and the packet port are cached in
 * static fields that all adapter instances share.
 */
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.Net;
using Melvato.Util;
using System.Reflection;
using System.Threading;

namespace Melvato.BzProduct.Functional.AgentController
{
    #region AgentControlAdapterクラス
    /// <summary>
    /// AgentControlAdapter
    /// </summary>
    public abstract class AgentControlAdapter : BzObject
    {
        #region Private変数/プロパティ
        /// <summary>
        /// Each of these three caches starts at -1, meaning not yet read. The getters below load
        /// the policy value on the first call and keep it while it is non-negative, so a negative
        /// policy value is fetched again on every call.
        /// </summary>
        private static int powerOnInterval = -1;
        private static int powerOnRetry = -1;
        private static int powerOnPort = -1;
        #endregion

        #region Publicメンバ
        /// <summary>
        /// 内部判断用エージェント制御継続コード
        /// </summary>
        public const int InternalDecisionCode_AgCtrlContinue = 0;

        /// <summary>
        /// 内部判断用エージェント制御中断コード
        /// </summary>
        public const int InternalDecisionCode_AgCtrlBreak = 10;

        /// <summary>
        /// 分類
        /// </summary>
        protected AgentInfo.AgentClassification myClassification;

        #region 実装が必須のメソッド
        /// <summary>
        /// 送信
        /// </summary>
        /// <param name="acp">統括クラスのインスタンス</param>
        /// <param name="agreq">エージェント要求情報</param>
        /// <param name="aginfo">エージェント情報</param>
        /// <param name="cninfo">接続情報</param>
        /// <returns>制御結果</returns>
        public abstract NcResponse Send(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo);
        #endregion

        #region 仮想メソッド
        /// <summary>
        /// Adapter名の取得
        /// </summary>
        /// <returns>Adapter名</returns>
        protected abstract string GetAdapterName();
        #endregion

        #region 共通プロパティ
        /// <summary>
        /// 分類
        /// </summary>
        public AgentInfo.AgentClassification Classification
        {
            get { return myClassification; }
            set { myClassification = value; }
        }
        #endregion

        #region 共通メソッド
        /// <summary>
        /// Ping実行
        /// </summary>
        /// <param name="aginfo">エージェント情報</param>
        /// <returns>制御結果</returns>
        public NcResponse Ping(AgentInfo aginfo)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            bool pingAcked = false;
            // The first connection that answers a ping ends the loop. ConnectedTarget is set
            // before each ping, so on failure it holds the last entry tried. An empty list leaves
            // ConnectedTarget unchanged and yields the no-response message.
            foreach (ConnectionInfo cninfo in aginfo.MakeConnectionList())
            {
                aginfo.ConnectedTarget = cninfo;
                if (NetworkUtil.SendPing(cninfo.HostName))
                {
                    pingAcked = true;
                    break;
                }
            }

            if (pingAcked)
            {
                return new NcResponse(true, NcMessage.GetMessage("MCN-8013")); // Ping応答あり
            }
            return new NcResponse(false, NcMessage.GetMessage("MCN-8014")); // Ping応答なし
        }

        /// <summary>
        /// 電源ON（MagicPacket発行）
        /// </summary>
        /// <param name="aginfo">エージェント情報</param>
        /// <returns>制御結果</returns>
        public NcResponse PowerOn(AgentInfo aginfo)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            MacAddress ma = null;
            // A null or blank MAC address fails before any packet is sent. A string that
            // MacAddress cannot parse becomes a separate failure through the FormatException catch
            // below.
            if (StringUtil.IsNull(aginfo.MacAddress))
            {
                // MACアドレスがない
                return new NcResponse(false, NcMessage.GetMessage("MCN-8044"));
            }
            try
            {
                ma = new MacAddress(aginfo.MacAddress);
            }
            catch (System.FormatException)
            {
                // 不正なMACアドレス
                return new NcResponse(false, NcMessage.GetMessage("MCN-8045"));
            }

            // A null IPv4 address selects broadcast. Otherwise the packet goes to that address
            // together with the subnet mask, which may itself be null.
            Ipv4Address ip1 = aginfo.IpAddressV4;
            Ipv4Address ip2 = aginfo.SubnetMaskAddressV4;

            int retry = GetPowerOnRetry();
            // A zero or negative retry count still sends once. With the policy defaults of 3
            // retries and 50 ms, three packets go out with a 50 ms sleep before the second and
            // third, about 100 ms of waiting in all.
            retry = retry <= 0 ? 1 : retry;

            int interval = GetPowerOnInterval();
            for (int i = 0; i < retry; i++)
            {
                // No sleep comes before the first send, and a zero or negative interval sends the
                // packets back to back.
                if (i > 0 && interval > 0)
                {
                    Thread.Sleep(interval);
                }

                bool result = false;
                if (ip1 == null)
                {
                    // ブロードキャスト送出
                    NcLogger.Trace(mb, "[AgCtrl] MagicPacket発行: {0}", ma.GetViewMacAddress());
                    // Only the broadcast call passes the configured port, which defaults to 7 when
                    // the policy has no value.
                    result = NetworkUtil.SendMagicPacket(ma, GetMagicPacketPort());
                }
                else
                {
                    // ユニキャスト送出
                    NcLogger.Trace(mb, "[AgCtrl] MagicPacket発行: {0} {1} {2}", ma.GetViewMacAddress(),
                                                                                        ip1 == null ? string.Empty : ip1.GetViewAddress(),
                                                                                        ip2 == null ? string.Empty : ip2.GetViewAddress(),
                                                                                        GetMagicPacketPort());
                    result = NetworkUtil.SendMagicPacket(ma, ip1, ip2);
                }
                // A single failed send returns failure at once and skips the remaining repeats, so
                // success is reported only when every repeat succeeds.
                if (!result)
                {
                    // MagicPacket発行失敗
                    return new NcResponse(false, NcMessage.GetMessage("MCN-8046"));
                }
            }

            // MagicPacket発行成功
            return new NcResponse(true, NcMessage.GetMessage("MCN-8047"));
        }

        /// <summary>
        /// 制御スクリプト実行
        /// </summary>
        /// <param name="acp">統括クラスのインスタンス</param>
        /// <param name="agreq">エージェント要求情報</param>
        /// <param name="aginfo">エージェント情報</param>
        /// <returns>制御結果</returns>
        /// <remarks>本メソッドを実装する際はサーバから一旦Agentに要求を送るようにすること</remarks>
        public virtual NcResponse RunScript(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo)
        {
            // Adapters that support scripts override this. The base version always answers with a
            // failure response, so callers get an explicit not-implemented result rather than an
            // exception.
            return new NcResponse(false, NcMessage.GetMessage("MCN-8078")); // 未実装
        }

        /// <summary>
        /// 強制切断
        /// </summary>
        public virtual void ForcedStop()
        {
            // Does nothing by default; an adapter that holds an open connection can override it to
            // break that connection.
            return;
        }

        /// <summary>
        /// 接続情報のログ出力
        /// </summary>
        /// <param name="mb">MethodBase</param>
        /// <param name="aginfo">AgentInfo</param>
        /// <param name="cninfo">ConnectionInfo</param>
        public virtual void LoggingConnect(MethodBase mb, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            // The placeholders are numbered out of argument order. The host and port appear first
            // in the text, followed by the adapter name from GetAdapterName, the machine and OS
            // IDs, and both supplement values.
            NcLogger.Information(mb, "@Connect Agent \"{1}:{2}\" (Adapter is {0}, MCID={3},OSID={4},S1={5},S2={6}) ",
                                            GetAdapterName(),
                                            cninfo.HostName,
                                            cninfo.PortNo,
                                            aginfo.MachineID,
                                            aginfo.OsID,
                                            cninfo.Supplement,
                                            cninfo.Supplement2);
        }
        #endregion

        #region privateメンバ
        /// <summary>
        /// 確認ロジックつきwake on LANの送信間隔
        /// </summary>
        /// <returns>送信間隔（millisec）</returns>
        private static int GetPowerOnInterval()
        {
            if (powerOnInterval < 0)
            {
                // Once a non-negative value is stored here, later changes to the policy are not
                // picked up by this class; the same holds for the retry count and port below.
                powerOnInterval = NcPolicy.GetValueAsInt("/BzProduct/AgentControlOptions/InternalPowerOnInterval", 50);
            }
            return powerOnInterval;
        }

        /// <summary>
        /// 確認ロジックつきwake on LANのリトライ回数
        /// </summary>
        /// <returns>リトライ回数</returns>
        private static int GetPowerOnRetry()
        {
            if (powerOnRetry < 0)
            {
                powerOnRetry = NcPolicy.GetValueAsInt("/BzProduct/AgentControlOptions/InternalPowerOnRetry", 3);
            }
            return powerOnRetry;
        }

        /// <summary>
        /// MagicPacketポート番号
        /// </summary>
        /// <returns>ポート番号</returns>
        private static int GetMagicPacketPort()
        {
            if (powerOnPort < 0)
            {
                powerOnPort = NcPolicy.GetValueAsInt("/BzProduct/AgentControlOptions/MagicPacketPortNo", 7);
            }
            return powerOnPort;
        }
        #endregion
        #endregion
    }
    #endregion
}
