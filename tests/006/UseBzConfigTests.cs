using System;
using System.IO;
using System.Text;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Process.Agent.BzConfig.UseBzConfigTests
{
    /// <summary>
    /// Starts the framework once from bin/ and adds the agent policy key that BzClientData reads.
    /// SKCONFIG.DLL is the stand-in libSKCONFIG.so beside the assembly (stubs/SKCONFIG).
    /// </summary>
    public class FrameworkFixture
    {
        public FrameworkFixture()
        {
            string bin = Path.GetDirectoryName(new Uri(typeof(FrameworkFixture).Assembly.CodeBase).LocalPath);
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.Normal, bin);
            string policy = Path.Combine(Path.GetTempPath(), "usebzconfig-test-policy.xml");
            File.WriteAllText(policy, "<NcPolicy><Agent><BzClientData><EnvInfo><VirusNameList>NoPatternAV</VirusNameList></EnvInfo></BzClientData></Agent></NcPolicy>");
            NcPolicy.AppendCustumPolicy(policy);
        }
    }

    public class UseBzConfigTests : IClassFixture<FrameworkFixture>
    {
        [Fact]
        public void ClientSettingsSetThroughTheDllAreGotBack()
        {
            UseBzConfig config = new UseBzConfig();
            Assert.True(config.LoadDllLibrary());
            try
            {
                BzClientData set = new BzClientData();
                set.Information.Mode = BzClientData.SKCL_MODE_RECOVER_MANUAL;
                set.Information.RepairType = BzClientData.RESTORE_TYPE_RECOVERY_RESERVE;
                set.LogonPanel.UserName = "ユーザー";
                Assert.Equal(0, config.SC_SetClientEnv_Direct(set));

                BzClientData got = new BzClientData();
                Assert.Equal(0, config.SC_GetClientEnv_Direct(got));
                Assert.Equal(BzClientData.SKCL_MODE_RECOVER_MANUAL, got.Information.Mode);
                Assert.Equal(BzClientData.RESTORE_TYPE_RECOVERY_RESERVE, got.Information.RepairType);
                Assert.Equal("ユーザー", got.LogonPanel.UserName);
            }
            finally
            {
                config.FreeDllLibrary();
            }
        }

        [Fact]
        public void NfwDataBlockIsGotBackPaddedToTheAskedSize()
        {
            UseBzConfig config = new UseBzConfig();
            Assert.True(config.LoadDllLibrary());
            try
            {
                Assert.Equal(0, config.SC_SetNFWData((int)BzNFWIndex.NotifyCount, Encoding.ASCII.GetBytes("00007")));
                byte[] data;
                Assert.Equal(0, config.SC_GetNFWData((int)BzNFWIndex.NotifyCount, out data, BzNFWDataSize.NotifyCount));
                Assert.Equal(new byte[] { (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'7', 0, 0, 0 }, data);
            }
            finally
            {
                config.FreeDllLibrary();
            }
        }

        [Fact]
        public void CallsBeforeTheDllIsLoadedFailWithoutTouchingIt()
        {
            UseBzConfig config = new UseBzConfig();
            byte[] data;
            Assert.Equal(-92, config.SC_GetNFWData(0, out data, 8));
            Assert.Null(data);
            Assert.Equal(-92, config.SC_SetClientEnv_Direct(new BzClientData()));
        }
    }
}
