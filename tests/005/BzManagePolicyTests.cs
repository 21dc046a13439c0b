using System;
using System.IO;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;
using Xunit;

namespace BzCommon.Tests
{
    // BzManagePolicy is static: these tests share its state, so they run one after another.
    [Collection("BzManagePolicy")]
    public class BzManagePolicyTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "bzmp-" + Guid.NewGuid().ToString("N"));

        public BzManagePolicyTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            BzManagePolicy.Terminate();
            Directory.Delete(dir, true);
        }

        private string WritePolicy(string usbValue, string wifiValid)
        {
            string path = Path.Combine(dir, "ManagePolicy.xml");
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ManagePolicy>\n" +
                "  <Info ID=\"12\" Version=\"3\" Name=\"Test\" />\n" +
                "  <Item Serial=\"1\" Version=\"1\" Name=\"UsbCtrl\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"" + usbValue + "\" />\n" +
                "  <Item Serial=\"2\" Version=\"1\" Name=\"Wifi\" Valid=\"" + wifiValid + "\" Alert=\"0\" List=\"False\" Value=\"x\" />\n" +
                "</ManagePolicy>\n");
            return path;
        }

        [Fact]
        public void LoadsPolicyFileAndAnswersValidityAndValues()
        {
            WritePolicy("7", "False");

            Assert.True(BzManagePolicy.Initialize(dir));
            Assert.True(BzManagePolicy.IsInitialized);
            Assert.Equal("12", BzManagePolicy.GetPolicyInfoID());
            Assert.True(BzManagePolicy.IsValid("UsbCtrl"));
            Assert.False(BzManagePolicy.IsValid("Wifi"));
            Assert.Equal(7, BzManagePolicy.GetPolicyValueAsInt("UsbCtrl"));
            Assert.Equal(2, BzManagePolicy.GetAlert("UsbCtrl"));
        }

        [Fact]
        public void MissingItemIsNotValidAndHasNoIntValue()
        {
            WritePolicy("7", "True");
            Assert.True(BzManagePolicy.Initialize(dir));

            Assert.False(BzManagePolicy.IsValid("NoSuchItem"));
            Assert.ThrowsAny<Exception>(() => BzManagePolicy.GetPolicyValueAsInt("NoSuchItem"));
            Assert.Equal(5, BzManagePolicy.GetPolicyValueAsInt("NoSuchItem", 5));
        }

        [Fact]
        public void ChangedFileIsReadAgainOnInitialize()
        {
            string path = WritePolicy("7", "False");
            Assert.True(BzManagePolicy.Initialize(dir));
            Assert.Equal(7, BzManagePolicy.GetPolicyValueAsInt("UsbCtrl"));

            WritePolicy("9", "True");
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(1));
            Assert.True(BzManagePolicy.Initialize(dir));

            Assert.Equal(9, BzManagePolicy.GetPolicyValueAsInt("UsbCtrl"));
            Assert.True(BzManagePolicy.IsValid("Wifi"));
        }

        [Fact]
        public void ReadsDictionaryEncryptedAsTheServerSendsIt()
        {
            // The agent stores the server's dictionary as ManagePolicyDic.pdzx, AES with pdgrd's policy keys.
            string plain = Path.Combine(dir, "dic.xml");
            File.WriteAllText(plain, "<?xml version=\"1.0\" encoding=\"utf-8\"?><ManagePolicyDic><Information><PolicyVersion>4</PolicyVersion>" +
                "</Information><AlarmLevel Code=\"1\" MessageID=\"SEC-3012\" Level=\"2\" Category=\"OS\" /></ManagePolicyDic>");
            Assert.True(NcCoding.EncryptOfFileAes128(plain, Path.Combine(dir, BzManagePolicyDic.ManagePolicyPdzx),
                NcProperty.GetProperty("Crypt.Policy.Secret1"), NcProperty.GetProperty("Crypt.Policy.Secret2")));

            Assert.True(BzManagePolicyDic.Initialize(dir));
            Assert.Equal("4", BzManagePolicyDic.GetPolicyInfoVersion());
            Assert.Equal(2, BzManagePolicyDic.GetAlarmLevelDic()["SEC-3012"]);
        }

        [Fact]
        public void ReleasingAPlainPolicyFileKeepsIt()
        {
            string path = FileUtil.JoinPathName(dir, "ManagePolicy.xml");
            WritePolicy("7", "True");
            XmlConfigFile config = new XmlConfigFile();
            config.AddXmlFile(path);

            Assert.True(BzManagePolicy.Terminate(config, dir, "ManagePolicy"));
            Assert.True(File.Exists(path));
        }

        [Fact]
        public void ExcludeFolderListReadsEveryEntry()
        {
            File.WriteAllText(Path.Combine(dir, "ManagePolicy.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ManagePolicy>\n" +
                "  <Info ID=\"12\" Version=\"3\" Name=\"Test\" />\n" +
                "  <Item Serial=\"1\" Version=\"1\" Name=\"DTK_FileOpe_iExcludeFolderGroupNum\" Valid=\"True\" Alert=\"0\" List=\"True\" Value=\"1\" />\n" +
                "  <Item Serial=\"2\" Version=\"1\" Name=\"DTK_FileOpe_iExcludeFolderGroupNum.1.effectFlg\" Valid=\"True\" Alert=\"0\" List=\"False\" Value=\"1\" />\n" +
                "  <Item Serial=\"3\" Version=\"1\" Name=\"DTK_FileOpe_iExcludeFolderGroupNum.1.szExcludeFolderName\" Valid=\"True\" Alert=\"0\" List=\"False\" Value=\"C:\\Work\" />\n" +
                "</ManagePolicy>\n");
            Assert.True(BzManagePolicy.Initialize(dir));

            var list = BzManagePolicy.GetDTKExcludeFolderList();

            Assert.Single(list);
            Assert.Equal("C:\\Work", list[0].SzExcludeFolderName);
        }

        [Fact]
        public void InitializeFailsWithoutPolicyFile()
        {
            Assert.False(BzManagePolicy.Initialize(Path.Combine(dir, "none")));
        }
    }
}
