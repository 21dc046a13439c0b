using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Tests
{
    /// <summary>
    /// The antivirus check: an outdated pattern file of a product on the auto-update list asks for an update. The check
    /// runs once per message language on the same list.
    /// </summary>
    public class SecAntiVirusLogicTests : PolicyFolderTests
    {
        public SecAntiVirusLogicTests()
            : base("  <Item Serial=\"1\" Version=\"1\" Name=\"SE_AV_ANT_CheckAntiVirus\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n" +
                "  <Item Serial=\"2\" Version=\"1\" Name=\"SE_AV_ANT_VirusPattern\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n" +
                "  <Item Serial=\"3\" Version=\"1\" Name=\"SE_AV_ANT_VirusPatternLimit\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"7\" />\n")
        {
        }

        [Fact]
        public void OutdatedPatternAsksForAnUpdateOnEachPass()
        {
            InventryXml inventry = LoadInventry(
                "<AntiVirus><Result>true</Result><ProductName>Sample Guard 9</ProductName><Installed>true</Installed>" +
                "<VirusSoftVersion>9.0</VirusSoftVersion><UnknownVersion>true</UnknownVersion><PatternDate>20000101</PatternDate></AntiVirus>");
            var autoUpdate = new List<BzMPDicAntiVirusInfo> { new BzMPDicAntiVirusInfo { DisplayName = "^(Sample Guard.*)$" } };
            var alarm = new Dictionary<string, int> { { "SEC-1703", 0 } };

            for (int pass = 0; pass < 2; pass++)
            {
                var logic = new SecAntiVirusLogic(alarm, NcCultureInfo.CurrentCulture) { autoUpdateAVList = autoUpdate };
                logic.Execute(inventry);
                Assert.True(logic.UpdateRequired);
            }
        }
    }
}
