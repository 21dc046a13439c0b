using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Process.Agent.AgentInitConfig;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Process.Agent.AgentInitConfig.Tests
{
    /// <summary>Starts the framework once from bin/ (its Env folder).</summary>
    public class FrameworkFixture
    {
        public FrameworkFixture()
        {
            string bin = Path.GetDirectoryName(new Uri(typeof(FrameworkFixture).Assembly.CodeBase).LocalPath);
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.Normal, bin);
            // No agent runs here: the policy's local-control entry names a class that is no
            // IAgentLocalControl, so BzEnvironment hands the dialog none (and logs it); the input
            // check under test does not talk to the agent.
            string policy = Path.Combine(Path.GetTempPath(), "agentinitconfig-test-policy.xml");
            File.WriteAllText(policy, "<NcPolicy><BzProduct><AgentLocalController class=\"System.Object\">mscorlib.dll</AgentLocalController></BzProduct></NcPolicy>");
            NcPolicy.AppendCustumPolicy(policy);
        }
    }

    /// <summary>The asset-number dialog's input check, run under Xvfb; its warnings are closed as they show.</summary>
    public class AssetNoCheckTests : IClassFixture<FrameworkFixture>
    {
        private static bool Check(string assetNo, out int warnings)
        {
            int shown = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    shown++;
                    f.Close();
                }
            };
            using (BzAgSetAssetNoForm form = new BzAgSetAssetNoForm())
            {
                form.Controls.Find("textAssetNumber", true).Single().Text = assetNo;
                MethodInfo check = typeof(BzAgSetAssetNoForm).GetMethod("InputDataCheck", BindingFlags.Instance | BindingFlags.NonPublic);
                timer.Start();
                try
                {
                    bool ok = (bool)check.Invoke(form, null);
                    warnings = shown;
                    return ok;
                }
                finally
                {
                    timer.Stop();
                    timer.Dispose();
                }
            }
        }

        [Fact]
        public void EmptyAndFullWidthBlankAssetNumbersAreRefusedWithAWarning()
        {
            int warnings;
            Assert.False(Check(string.Empty, out warnings));
            Assert.Equal(1, warnings);
            Assert.False(Check("\u3000\u3000", out warnings));
            Assert.Equal(1, warnings);
        }

        [Fact]
        public void OrdinaryAssetNumberIsAccepted()
        {
            int warnings;
            Assert.True(Check("PC-0001", out warnings));
            Assert.Equal(0, warnings);
        }
    }
}
