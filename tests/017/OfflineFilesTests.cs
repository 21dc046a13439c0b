using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.INI;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Common.Tests
{
    /// <summary>
    /// The offline tool's McRelation file and settings files in their plain forms (.ini/.xml), which the code reads
    /// when no encrypted .pdz lies beside them.
    /// </summary>
    public class OfflineFilesTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "offline-" + Guid.NewGuid().ToString("N"));

        public OfflineFilesTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "A001"));
            Directory.CreateDirectory(Path.Combine(root, "A002"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>Writes an McRelation.ini the way OfflineIniUtil.WriteIniFile does (UTF-16, UPLOADDATE last).</summary>
        private void WriteIni(string asset, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(root, asset, "McRelation.ini"), lines, Encoding.Unicode);
        }

        [Fact]
        public void McRelationEntriesOfEveryAssetFolderAreRead()
        {
            WriteIni("A001", "[MACHINE]", "MCID=MC-1", "ASSETNO=A001", "MACHINE_TYPE=1", "PCNAME=pc1", "UPLOADDATE=" + new DateTime(2024, 5, 6, 7, 8, 9));
            WriteIni("A002", "[MACHINE]", "MCID=MC-2", "ASSETNO=A002", "PCNAME=pc2", "UPLOADDATE=",
                             "[MACHINE]", "MCID=MC-3", "ASSETNO=A002");

            List<McRelationData> all;
            Assert.True(OfflineIniUtil.LoadIniFile(root, out all));
            all.Sort((x, y) => string.CompareOrdinal(x.MCID, y.MCID));

            // An entry ends at its UPLOADDATE, so MC-3, which has none, is not read.
            Assert.Equal(new[] { "MC-1", "MC-2" }, all.ConvertAll(d => d.MCID).ToArray());
            Assert.Equal(McRelationData.MACHINE_TYPE_VIRTUAL_MACHINE, all[0].MachineType);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), all[0].UploadDate);
            // A missing machine type is a physical machine; an unreadable date is MinValue.
            Assert.Equal(McRelationData.MACHINE_TYPE_PHYSICAL_MACHINE, all[1].MachineType);
            Assert.Equal(DateTime.MinValue, all[1].UploadDate);
            Assert.Equal("pc2", all[1].PcName);

            List<McRelationData> one;
            Assert.True(OfflineIniUtil.ReadPdzFile(Path.Combine(root, "A001"), out one));
            Assert.Equal("A001", Assert.Single(one).AssetNo);
        }

        [Fact]
        public void ReadingNothingOrFromNoPathGivesEmptyOrFalse()
        {
            List<McRelationData> list;
            Assert.True(OfflineIniUtil.ReadPdzFile(Path.Combine(root, "A002"), out list));
            Assert.Empty(list);
            Assert.False(OfflineIniUtil.ReadPdzFile("", out list));
            Assert.False(OfflineIniUtil.LoadIniFile(null, out list));
        }

        [Fact]
        public void UsersProxySettingsAreReadFromTheUsersFile()
        {
            Assert.Null(OfflineXmlUtil.LoadUserProxyXml(root));

            var xml = new LansaTraXml();
            xml.Proxy.UseProxy = 1;
            xml.Proxy.ProxyURL = "127.0.0.1";
            xml.Proxy.ProxyURLPort = 8080;
            xml.Proxy.ProxyUser = "user1";
            // The file is named after the active user's SID; where WMI cannot name it, the SID of this process's account.
            using (var w = new StreamWriter(Path.Combine(root, "proxy-" + Melvato.Util.UserInformation.CurrentUserSid().Value + ".xml")))
            {
                new XmlSerializer(typeof(LansaTraXml)).Serialize(w, xml);
            }

            LansaTraXml read = OfflineXmlUtil.LoadUserProxyXml(root);
            Assert.NotNull(read);
            Assert.Equal(1, read.Proxy.UseProxy);
            Assert.Equal("127.0.0.1", read.Proxy.ProxyURL);
            Assert.Equal(8080, read.Proxy.ProxyURLPort);
            Assert.Equal("user1", read.Proxy.ProxyUser);
        }

        [Fact]
        public void PlainConfigIsReadWhenNoEncryptedOneExists()
        {
            LansaTraXml xml;
            Assert.False(OfflineXmlUtil.LoadConfigXml(root, out xml));

            File.WriteAllText(Path.Combine(root, "LansaTra.xml"),
                "<?xml version=\"1.0\"?><LansaTra><PolicyName>P1</PolicyName><PolicyId>42</PolicyId></LansaTra>");
            Assert.True(OfflineXmlUtil.LoadConfigXml(root, out xml));
            Assert.Equal("P1", xml.PolicyName);
            Assert.Equal(42, xml.PolicyId);
        }
    }
}
