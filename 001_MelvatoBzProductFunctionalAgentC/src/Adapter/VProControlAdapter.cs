/*
 * Sends vPro power commands through an IVproController obtained from BzEnvironment. Send stores
 * the controller in the Controller property on every call. SendBody then dispatches on the
 * request's order code to power on, power off, reset or a power-state query; any other code fails
 * with that code's description. Each operation passes the same arguments: a flag that is true when
 * agent.IpAddress is null or empty, the machine name, the IPv4 address, the auth user, the
 * decrypted password or null, an empty string and a timeout. Controller exceptions become failed
 * responses, and anything that escapes SendBody is logged by Send.
 */
using System;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using Melvato.Util.Iterator;
using System.Linq;

namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// [vPro]制御アダプター.
    /// </summary>
    public sealed class VProControlAdapter : AgentControlAdapter
    {
        #region クラス変数.
        /// <summary>
        /// Attribute name looked up on the request to read the timeout value.
        /// </summary>
        private const string TIMEOUT = "TimeOut";
        #endregion

        #region プロパティ.
        /// <summary>
        /// vPro制御
        /// </summary>
        private IVproController Controller { get; set; }
        #endregion

        #region AgentControlAdapter メンバー
        protected override string GetAdapterName()
        {
            return "vPro";
        }

        /// <summary>
        /// [vPro]制御の送信処理.
        /// </summary>
        public override NcResponse Send(AgentControlProcessor acp, AgentRequest request, AgentInfo aginfo, Net.ConnectionInfo cninfo)
        {
            try
            {
                // The controller is fetched again on each Send rather than cached across calls.
                Controller = BzEnvironment.GetVproController();
                return this.SendBody(request, aginfo);
            }
            catch (Exception e)
            {
                // This catch only sees exceptions from the controller lookup or the dispatch
                // itself. The operations convert their own exceptions into responses, so those are
                // not logged here.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "[AgCtrl] 命令送信エラー: {0}: {1}", aginfo.ComputerName, e.Message);
                NcLogger.WriteException(e);
                return new NcResponse(false, e.Message);

            }
        }

        /// <summary>
        /// [vPro]制御の送信処理本体.
        /// </summary>
        /// <param name="request">要求情報</param>
        /// <param name="aginfo">エージェントの情報</param>
        /// <returns>処理結果</returns>
        private NcResponse SendBody(AgentRequest request, AgentInfo aginfo)
        {
            switch (request.OrderCode)
            {
                case (int)AgentControlCode.VProPowerOn: return this.PowerOn(request, aginfo);
                case (int)AgentControlCode.VProPowerOff: return this.PowerOff(request, aginfo);
                case (int)AgentControlCode.VProPowerReset: return this.PowerReset(request, aginfo);
                case (int)AgentControlCode.VproInfo: return this.PowerState(request, aginfo);
                // Unhandled codes fail with their enum Description. For example, OrderCode 1001
                // (Ping) returns a failed response whose message is "疎通確認".
                default: return new NcResponse(false, ((AgentControlCode)EnumUtil.Parse<AgentControlCode>(request.OrderCode)).GetDescription());
            }
        }

        private int Timeout(AgentRequest request)
        {
            int val = 0;
            // TryParse leaves val at 0 when the attribute is missing or not a number.
            int.TryParse(request.GetAttributeValue(TIMEOUT), out val);
            // The result has a floor of 10000. "5000" gives 10000, "30000" gives 30000, and a
            // missing value gives 10000.
            return Math.Max(val, 10000);
        }

        /// <summary>電源ON</summary>
        private NcResponse PowerOn(AgentRequest request, AgentInfo agent)
        {
            try
            {
                // An empty stored password is passed as null; otherwise its Decrypt value is sent.
                var ret = Controller.PowerOn(string.IsNullOrEmpty(agent.IpAddress), agent.MachineName, agent.IpAddressV4, agent.AuthUserName, string.IsNullOrEmpty(agent.AuthPassword) ? null : agent.AuthPassword.Decrypt, string.Empty, this.Timeout(request));
                // A return code of 0 means success. The code is carried as an int along with the
                // controller's message for it.
                return new NcResponse(ret == 0, (int)ret, Controller.GetMeErrorMessage(ret));
            }
            catch (Exception e)
            {
                // Exceptions are turned into a response here and are not rethrown or logged.
                return new NcResponse(e);
            }
        }

        /// <summary>電源OFF</summary>
        private NcResponse PowerOff(AgentRequest request, AgentInfo agent)
        {
            try
            {
                var ret = Controller.PowerOff(string.IsNullOrEmpty(agent.IpAddress), agent.MachineName, agent.IpAddressV4, agent.AuthUserName, string.IsNullOrEmpty(agent.AuthPassword) ? null : agent.AuthPassword.Decrypt, string.Empty, this.Timeout(request));
                return new NcResponse(ret == 0, (int)ret, Controller.GetMeErrorMessage(ret));
            }
            catch (Exception e)
            {
                return new NcResponse(e);
            }
        }

        /// <summary>電源リセット</summary>
        private NcResponse PowerReset(AgentRequest request, AgentInfo agent)
        {
            try
            {
                var ret = Controller.Reset(string.IsNullOrEmpty(agent.IpAddress), agent.MachineName, agent.IpAddressV4, agent.AuthUserName, string.IsNullOrEmpty(agent.AuthPassword) ? null : agent.AuthPassword.Decrypt, string.Empty, this.Timeout(request));
                return new NcResponse(ret == 0, (int)ret, Controller.GetMeErrorMessage(ret));
            }
            catch (Exception e)
            {
                return new NcResponse(e);
            }
        }

        /// <summary>情報状態確認。</summary>
        private NcResponse PowerState(AgentRequest request, AgentInfo agent)
        {
            try
            {
                uint ret = 0;
                // PowerCheck writes the power state into ret through the ref argument, separately
                // from its own return value.
                var powerState = Controller.PowerCheck(string.IsNullOrEmpty(agent.IpAddress), agent.MachineName, agent.IpAddressV4, agent.AuthUserName, string.IsNullOrEmpty(agent.AuthPassword) ? null : agent.AuthPassword.Decrypt, string.Empty, this.Timeout(request), ref ret);
                // Success depends on PowerCheck returning 0, but the int carried back is the state
                // from ret, with no message.
                return new NcResponse(powerState == 0, (int)ret);
            }
            catch (Exception e)
            {
                return new NcResponse(e);
            }
        }
        #endregion
    }
}
