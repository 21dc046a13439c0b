using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Functional.AgentController;
using Melvato.Common;
using Melvato.Net;
using Xunit;

namespace Melvato.BzProduct.Functional.AgentController.Tests
{
    /// <summary>
    /// Starts the framework as the agent-control library does, and adds the adapter list of the
    /// console policy: agents of classification Test (9999) go to TestAgentControlAdapter.
    /// </summary>
    public class ControllerFixture
    {
        public ControllerFixture()
        {
            new AgentController().Initialize();
            string policy = Path.Combine(Path.GetTempPath(), "agentcontroller-test-policy.xml");
            File.WriteAllText(policy,
                "<NcPolicy><BzProduct>" +
                "<AgentControlOptions><Multiplicity>3</Multiplicity></AgentControlOptions>" +
                "<AgentControlAdapterList>" +
                "<Adapter code=\"9999\" class=\"Melvato.BzProduct.Functional.AgentController.Adapter.TestAgentControlAdapter\">Melvato.BzProduct.Functional.AgentController.dll</Adapter>" +
                "</AgentControlAdapterList></BzProduct></NcPolicy>");
            NcPolicy.AppendCustumPolicy(policy);
        }
    }

    public class AgentControllerTests : IClassFixture<ControllerFixture>
    {
        private static AgentInfo Agent(string name, string ip)
        {
            AgentInfo agent = new AgentInfo();
            agent.MachineID = name;
            agent.MachineName = name;
            agent.IpAddress = ip;
            agent.Classification = AgentInfo.AgentClassification.Test;
            return agent;
        }

        [Fact]
        public void RebootReachesEveryAgentThroughTheTestAdapter()
        {
            AgentInfo[] agents = Enumerable.Range(1, 4).Select(i => Agent("agent-" + i, "127.0.0.1")).ToArray();

            NcResponse result = new AgentController().Reboot(agents);

            Assert.All(agents, a => Assert.NotNull(a.Response));
            int successes = agents.Count(a => a.Response.IsSuccess());
            // The sum is a success only when every agent succeeded; the result code counts them.
            Assert.Equal(successes == agents.Length, result.IsSuccess());
            Assert.Equal(successes, result.GetResultCode());
        }

        [Fact]
        public void ShutDownConfirmedInItsDialogIsSentToTheAgent()
        {
            AgentInfo agent = Agent("agent-s", "192.0.2.10");
            // Stands in for the user: confirms the shutdown dialog once it shows.
            Timer user = new Timer { Interval = 200 };
            user.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList()
                .ForEach(f => f.DialogResult = DialogResult.OK);
            user.Start();

            new AgentController().Dispatch("ShutDown", new AgentInfoList(new[] { agent }), "message", 60, BTN_TYPE.NONE, true);
            user.Stop();

            Assert.NotNull(agent.Response);
        }

        [Fact]
        public void AgentWhoseClassHasNoAdapterInPolicyFailsAlone()
        {
            AgentInfo noAdapter = Agent("agent-k", "127.0.0.1");
            noAdapter.Classification = AgentInfo.AgentClassification.Kaoru60;

            NcResponse result = new AgentController().Reboot(noAdapter);

            Assert.False(result.IsSuccess());
            Assert.False(noAdapter.Response.IsSuccess());
        }

        [Fact]
        public void PingAnswersForAReachableAgentAndNotForAnUnknownHost()
        {
            AgentInfo local = Agent("localhost", "127.0.0.1");
            AgentInfo unknown = Agent("no-such-host.invalid", null);

            NcResponse result = new AgentController().Ping(new AgentInfoList(new[] { local, unknown }));

            Assert.True(local.Response.IsSuccess());
            Assert.False(unknown.Response.IsSuccess());
            Assert.False(result.IsSuccess());
            Assert.Equal(1, result.GetResultCode());
        }

        [Fact]
        public void MonitorAutoCloseTurnedOffAndOnAgainStaysOn()
        {
            MethodInfo set = typeof(AgentController).GetMethod("SetAutoCloseModeParameter", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo get = typeof(AgentController).GetMethod("GetAutoCloseModeParameter", BindingFlags.Static | BindingFlags.NonPublic);
            set.Invoke(null, new object[] { true });
            Assert.True((bool)get.Invoke(null, null));

            set.Invoke(null, new object[] { false });
            set.Invoke(null, new object[] { true });

            Assert.True((bool)get.Invoke(null, null));
        }
    }
}
