using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Process.Agent.BzConfig.Tests
{
    /// <summary>
    /// Starts the framework once from bin/ (its Env folder) and adds the agent policy key that
    /// BzClientData_EnvInfo.Read looks up.
    /// </summary>
    public class FrameworkFixture
    {
        public FrameworkFixture()
        {
            string bin = Path.GetDirectoryName(new Uri(typeof(FrameworkFixture).Assembly.CodeBase).LocalPath);
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.Normal, bin);
            string policy = Path.Combine(Path.GetTempPath(), "bzconfig-test-policy.xml");
            File.WriteAllText(policy, "<NcPolicy><Agent><BzClientData><EnvInfo><VirusNameList>NoPatternAV</VirusNameList></EnvInfo></BzClientData></Agent></NcPolicy>");
            NcPolicy.AppendCustumPolicy(policy);
        }
    }

    public class BzClientDataTests : IClassFixture<FrameworkFixture>
    {
        private static string WriteText(BzClientData data)
        {
            StringBuilder sb = new StringBuilder();
            Assert.Equal(0, data.Write(ref sb, true));
            return sb.ToString();
        }

        private static BzClientData Sample()
        {
            BzClientData d = new BzClientData();
            d.Information.Mode = BzClientData.SKCL_MODE_RECOVER_WEDNESDAY;
            d.Information.OneTimeAction = BzClientData.SKCL_ONETIME_FORCERECOVER;
            d.Information.RepairType = BzClientData.RESTORE_TYPE_BOOTPOINT_RESTORE;
            d.Information.PrevRepairType = BzClientData.RESTORE_TYPE_USER_INITIALIZE;
            d.Information.SkPassword = "pa=ss";
            d.Information.Add_INF_PrtPath("1C:\\Users");
            d.Information.Add_INF_PrtPath("0D:\\Work");
            d.LogonPanel.UserName = "taro";
            d.LogonPanel.DomainName = "EXAMPLE";
            d.LogonPanel.LogonPoint = BzClientData.SKCL_LOGONPOINT_DOMAIN;
            d.MultiBoot.Add_MB_MultiBootData(new BzClientData_MultiBootInfo { DiskNo = 0, PartNo = 2, OsName = "Windows 10" });
            d.MultiBoot.Add_MB_MultiBootData(new BzClientData_MultiBootInfo { DiskNo = 1, PartNo = 1, OsName = "Windows 11" });
            d.Power.Set_PW_PPolicy(new List<BzClientData_PowerPolicy> { new BzClientData_PowerPolicy { Name = "Office", MonitorAC = 10, SuspendDC = 30 } });
            d.DriverHighspeed.HsdMaxSize = 2048;
            d.Mout.Set_MT_MoutList(new List<BzClientData_MoutSetting> { new BzClientData_MoutSetting { ItemID = "I1", InfoID = "F1", State = 1 } });
            return d;
        }

        [Fact]
        public void SettingsTextReadBackGivesTheSameSettings()
        {
            string text = WriteText(Sample());

            BzClientData read = new BzClientData();
            Assert.Equal(0, read.Read(text, true));

            Assert.Equal(BzClientData.SKCL_MODE_RECOVER_WEDNESDAY, read.Information.Mode);
            Assert.Equal(BzClientData.SKCL_ONETIME_FORCERECOVER, read.Information.OneTimeAction);
            Assert.Equal(BzClientData.RESTORE_TYPE_BOOTPOINT_RESTORE, read.Information.RepairType);
            Assert.Equal(BzClientData.RESTORE_TYPE_USER_INITIALIZE, read.Information.PrevRepairType);
            Assert.Equal("pa=ss", read.Information.SkPassword);
            Assert.Equal(2, read.Information.Get_INF_PrtPathSize());
            Assert.Equal("0D:\\WORK", read.Information.Get_INF_PrtPathAt(1));
            Assert.Equal("taro", read.LogonPanel.UserName);
            Assert.Equal(BzClientData.SKCL_LOGONPOINT_DOMAIN, read.LogonPanel.LogonPoint);
            Assert.Equal(2, read.MultiBoot.Get_MB_MBInfoSize());
            Assert.Equal("Windows 11", read.MultiBoot.Get_MB_DiskData(1).OsName);
            List<BzClientData_PowerPolicy> policies = new List<BzClientData_PowerPolicy>();
            read.Power.Get_PW_PPolicy(ref policies);
            Assert.Equal("Office", Assert.Single(policies).Name);
            Assert.Equal(2048, read.DriverHighspeed.HsdMaxSize);

            // Writing what was read gives the same text again.
            Assert.Equal(text, WriteText(read));
        }

        [Fact]
        public void PatternOfAnAntivirusListedInPolicyReadsAsDash()
        {
            BzClientData listed = Sample();
            listed.EnvInfo.VirusName = "nopatternav Endpoint";
            listed.EnvInfo.VirusPattern = "1.2.3";
            BzClientData other = Sample();
            other.EnvInfo.VirusName = "OtherAV";
            other.EnvInfo.VirusPattern = "1.2.3";

            BzClientData readListed = new BzClientData();
            readListed.Read(WriteText(listed), true);
            BzClientData readOther = new BzClientData();
            readOther.Read(WriteText(other), true);

            Assert.Equal("-", readListed.EnvInfo.VirusPattern);
            Assert.Equal("1.2.3", readOther.EnvInfo.VirusPattern);
        }

        [Fact]
        public void CloneKeepsSectionsApart()
        {
            BzClientData original = Sample();
            BzClientData copy = (BzClientData)original.Clone();
            copy.LogonPanel.UserName = "hanako";
            copy.MultiBoot.Del_MB_MultiBootDataAll();

            Assert.Equal("taro", original.LogonPanel.UserName);
            Assert.Equal(2, original.MultiBoot.Get_MB_MBInfoSize());
        }

        [Fact]
        public void PowerPolicyNameReadsBackAfterWrite()
        {
            BzClientData data = Sample();
            data.EnvInfo.CurrentPowerPolicyName = "DEFAULT_POLICY_HIGH_PERFORMANCE";

            BzClientData read = new BzClientData();
            read.Read(WriteText(data), true);

            Assert.Equal("DEFAULT_POLICY_HIGH_PERFORMANCE", read.EnvInfo.CurrentPowerPolicyName);
        }

        [Fact]
        public void CloneKeepsMountAndUefiListsApart()
        {
            BzClientData original = Sample();
            BzClientData copy = (BzClientData)original.Clone();
            copy.Mout.Set_MT_MoutList(new List<BzClientData_MoutSetting> { new BzClientData_MoutSetting { ItemID = "I2" }, new BzClientData_MoutSetting { ItemID = "I3" } });
            copy.MultiBoot.UEFIItemList.Add("Windows Boot Manager");

            List<BzClientData_MoutSetting> mounts = new List<BzClientData_MoutSetting>();
            original.Mout.Get_MT_MoutList(ref mounts);
            Assert.Equal("I1", Assert.Single(mounts).ItemID);
            Assert.Empty(original.MultiBoot.UEFIItemList);
        }
    }
}
