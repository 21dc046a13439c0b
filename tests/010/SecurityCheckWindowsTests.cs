using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Process.Agent;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Tests
{
    /// <summary>
    /// The judge: SecurityCheckWindows turns an inventory (BzSecInventry.xml, written here) into the check result
    /// under a policy written here. Welcome screen: SEC-3011 shown = OK, SEC-3012 hidden = NG.
    /// </summary>
    public class SecurityCheckWindowsTests : PolicyFolderTests
    {
        // Result code -> level as the server's alarm table gives it (3 = the policy item's own alert).
        private readonly Dictionary<string, int> alarm = new Dictionary<string, int>
        {
            { "SEC-3011", 0 }, { "SEC-3012", 3 }, { "SEC-1005", 99 },
        };

        public SecurityCheckWindowsTests()
            : base("  <Item Serial=\"1\" Version=\"1\" Name=\"SE_OS_OSS_WelcomeScreen\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n")
        {
        }

        private SecResultXml Judge(string welcomeScreen)
        {
            InventryXml inventry = LoadInventry("<OsSetting>" + welcomeScreen + "</OsSetting>");

            var updates = new List<BlibDataManger.SECURITY_UPDATE_PRODUCT>();
            SecResultXml result, upload;
            new SecurityCheckWindows().CheckExecute(inventry, alarm, new List<BzMPDicAntiVirusInfo>(), ref updates, out result, out upload);
            Assert.Equal(7, result.Common.PolicyInfoID);
            return result;
        }

        private static SecItemData OsItem(SecResultXml result)
        {
            SecCategoryData os = Assert.Single(result.CategoryList, c => c.id == BzSecCommonDefine.TypeCategory.OS);
            return Assert.Single(os.Item);
        }

        [Fact]
        public void HiddenWelcomeScreenIsOk()
        {
            SecResultXml result = Judge("<WelcomeScreen><Result>true</Result><Enabled>false</Enabled></WelcomeScreen>");

            Assert.Equal("SEC-3011", OsItem(result).resultcode);
            Assert.Equal((int)BzSecCommonDefine.ResultCode.OK, result.Common.TotalResult);
        }

        [Fact]
        public void ShownWelcomeScreenIsNgAtThePolicysAlert()
        {
            SecResultXml result = Judge("<WelcomeScreen><Result>true</Result><Enabled>true</Enabled></WelcomeScreen>");

            SecItemData item = OsItem(result);
            Assert.Equal("SEC-3012", item.resultcode);
            Assert.Equal(2, item.code);
            Assert.Equal(2, result.Common.TotalResult);
        }

        [Fact]
        public void FailedCollectionIsNotCountedInTheTotal()
        {
            SecResultXml result = Judge("<WelcomeScreen><Result>false</Result><MessageId>SEC-1005</MessageId></WelcomeScreen>");

            Assert.Equal(99, OsItem(result).code);
            Assert.Equal((int)BzSecCommonDefine.ResultCode.OK, result.Common.TotalResult);
        }
    }
}
