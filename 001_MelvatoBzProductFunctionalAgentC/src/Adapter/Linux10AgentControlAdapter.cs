/*
 * Specializes the Kaoru80 adapter for Linux10 agents by naming itself "Linux10" and replacing the
 * INF-and-report step; everything else comes from the base adapter. The replacement step builds a
 * KaoruClient from the adapter, request, agent and connection. It sends the INF command, reads the
 * reply, closes the client and parses the reply text with AnalyzeInfData. A failure at the
 * connect, send or receive stage returns a failed NcResponse carrying the client's error message.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// Linux10エージェント制御アダプター.
    /// </summary>
    public class Linux10AgentControlAdapter : Kaoru80AgentControlAdapter
    {
        protected override string GetAdapterName()
        {
            return "Linux10";
        }


        protected override NcResponse SendCommand_INF_And_Report(AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            var mBase = System.Reflection.MethodBase.GetCurrentMethod();
            var kClinet = new KaoruClient(this, agreq, aginfo, cninfo);
            if (!kClinet.IsConnect)
            {
                return new NcResponse(false, kClinet.ErrorMessage);
            }
            // The command and its _END_ terminator go out as one newline-separated string. A false
            // return stops before any reply is read.
            if (!kClinet.SendCommand("_INF_\n_END_"))
            {
                return new NcResponse(false, kClinet.ErrorMessage);
            }
            if (!kClinet.RecvCommand())
            {
                return new NcResponse(false, kClinet.ErrorMessage);
            }
            // Close runs only after both send and receive succeed. ResultMessage is read after it.
            kClinet.Close();
            var infCommand = AnalyzeInfData(kClinet.ResultMessage);
            var activeAgent = new Dictionary<string, string>();
            activeAgent.Add("RI_OS_CODE", "LC010000");
            activeAgent.Add("RI_OS_NAME", infCommand.ClinetOS);
            activeAgent.Add("PD_VERSION_CODE", 6010.ToString());
            activeAgent.Add("PD_DNAME", infCommand.DisplayName);
            activeAgent.Add("PD_VERSION_DISPNAME", infCommand.DisplayVersion);
            activeAgent.Add("PD_GRADE", "-");
            activeAgent.Add("NS_LAN_TYPE", "1");
            activeAgent.Add("NS_IPV4_ADDRESS", infCommand.IpAddress);
            activeAgent.Add("NS_MACADDRESS", infCommand.MacAddress);
            activeAgent.Add("NS_SUBNETMASK", infCommand.SubnetMask);
            activeAgent.Add("NS_IPV4_TYPE", "0");
            return new NcResponse();
        }
    }

}
