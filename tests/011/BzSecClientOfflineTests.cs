using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Tests
{
    /// <summary>
    /// BzSecClient /offline &lt;dir&gt; /policyid N /policyversion V, run as its own process from bin/: it checks this
    /// machine under the policy written here (Pref\Policy\N\V\ManagePolicy.xml beside the programs) and writes the
    /// plain result BzSecResult.xml under &lt;dir&gt;\Result\&lt;asset&gt;\Upload\&lt;device&gt;_&lt;os&gt;_&lt;sid&gt;, its encrypted copy
    /// BzSecResult.pdz under &lt;dir&gt;\Result\&lt;asset&gt;\&lt;device&gt;_&lt;os&gt;_&lt;sid&gt;.
    /// The device and asset numbers come from the registry (the agent's key and OfflineAgent).
    /// </summary>
    public class BzSecClientOfflineTests : IDisposable
    {
        private const string BaseKey = @"SOFTWARE\Melvato\BzProduct";
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "secclient-" + Guid.NewGuid().ToString("N"));
        private readonly string policyDir = Path.Combine(Bin, "Pref", "Policy", "7", "2");
        private readonly string asset = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string agentDevice;

        public BzSecClientOfflineTests()
        {
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory(policyDir);
            File.WriteAllText(Path.Combine(policyDir, "ManagePolicy.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ManagePolicy>\n" +
                "  <Info ID=\"7\" Version=\"2\" Name=\"Test\" />\n" +
                "  <Item Serial=\"1\" Version=\"1\" Name=\"SE_AV_ANT_CheckAntiVirus\" Valid=\"False\" Alert=\"2\" List=\"False\" Value=\"0\" />\n" +
                "  <Item Serial=\"2\" Version=\"1\" Name=\"SE_OS_OSS_WelcomeScreen\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n" +
                "</ManagePolicy>\n");
            using (RegistryKey agent = Registry.LocalMachine.CreateSubKey(BaseKey + @"\Agent"))
            {
                agentDevice = agent.GetValue("DeviceID") as string;
                if (agentDevice == null)
                {
                    agent.SetValue("DeviceID", "D-" + asset);
                }
            }
            using (RegistryKey offline = Registry.LocalMachine.CreateSubKey(BaseKey + @"\OfflineAgent"))
            {
                offline.SetValue("AssetNo", asset);
                offline.SetValue("DeviceID", "D-" + asset);
            }
        }

        public void Dispose()
        {
            if (agentDevice == null)
            {
                using (RegistryKey agent = Registry.LocalMachine.OpenSubKey(BaseKey + @"\Agent", true))
                {
                    agent?.DeleteValue("DeviceID", false);
                }
            }
            using (RegistryKey offline = Registry.LocalMachine.OpenSubKey(BaseKey + @"\OfflineAgent", true))
            {
                offline?.DeleteValue("AssetNo", false);
                offline?.DeleteValue("DeviceID", false);
            }
            Directory.Delete(Path.Combine(Bin, "Pref", "Policy", "7"), true);
            Directory.Delete(dir, true);
        }

        private static int Run(string args)
        {
            var psi = new ProcessStartInfo(Path.Combine(Bin, "BzSecClient.exe"), args) { UseShellExecute = false, WorkingDirectory = Bin };
            using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi))
            {
                Assert.True(p.WaitForExit(240000), "BzSecClient did not end");
                return p.ExitCode;
            }
        }

        [Fact]
        public void OfflineRunWritesTheResultOfThePolicy()
        {
            Assert.Equal(0, Run(string.Format("/offline \"{0}\" /policyid 7 /policyversion 2", dir)));

            string machine = Assert.Single(Directory.GetDirectories(Path.Combine(dir, "Result", asset, "Upload")));
            Assert.StartsWith("D-" + asset + "_", Path.GetFileName(machine));
            Assert.True(File.Exists(Path.Combine(dir, "Result", asset, Path.GetFileName(machine), "BzSecResult.pdz")));
            XElement result = XDocument.Load(Path.Combine(machine, "BzSecResult.xml")).Root;
            XElement common = result.Element("Common");
            Assert.Equal("7", (string)common.Element("PolicyInfoID"));
            Assert.Equal("2", (string)common.Element("PolicyVersion"));
            Assert.Equal("true", (string)common.Element("OfflineFlag"));
            // The policy names one check: the welcome screen, in the OS category.
            XElement os = Assert.Single(result.Elements("Category"));
            Assert.Equal("OS", (string)os.Attribute("id"));
            Assert.Equal("SEC-6183", (string)Assert.Single(os.Elements("Item")).Element("title_code"));
        }

        [Fact]
        public void ExternalProgramResultIsWrittenInItsCategory()
        {
            // Renkei.xml, left in Pref by an external program, joins the result as category GR, the one whose rows
            // SecCheckConfirm shows with their detail.
            File.WriteAllText(Path.Combine(Bin, "Pref", "Renkei.xml"),
                "<GaibuRenkeiResult><Category id=\"GR\"><Item><item_key>EXT1</item_key><title_name>External check</title_name>" +
                "<code>2</code><detail><GaibuRenkei><Item><code>2</code></Item></GaibuRenkei></detail></Item></Category></GaibuRenkeiResult>");

            Run(string.Format("/offline \"{0}\" /policyid 7 /policyversion 2", dir));

            // the local result that SecCheckConfirm reads (the upload copy holds no external-program rows)
            string upload = Assert.Single(Directory.GetDirectories(Path.Combine(dir, "Result", asset, "Upload")));
            string pdz = Path.Combine(dir, "Result", asset, Path.GetFileName(upload), "BzSecResult.pdz");
            Melvato.Common.NcManager.Startup(Melvato.Common.NcComponent.Agent, Melvato.Common.NcManager.StartupModeType.MinimumFunction, null);
            XElement result = XDocument.Parse(Melvato.Util.Security.NcCoding.DecryptToStringOfFile(pdz)).Root;
            Assert.Contains(result.Elements("Category"), c => (string)c.Attribute("id") == "GR");
        }

        [Fact]
        public void OfflineRunWithoutPolicyIdIsRefusedAndWritesNothing()
        {
            Assert.Equal(-1, unchecked((sbyte)Run(string.Format("/offline \"{0}\"", dir))));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
        }
    }
}
