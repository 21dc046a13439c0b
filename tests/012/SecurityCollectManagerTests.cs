using System;
using System.IO;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.Common;
using Melvato.Util;
using Microsoft.Win32;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common.Tests
{
    /// <summary>
    /// The system-side pass of the security check: SecurityCollectManager loads the collector list BzSecClient.xml
    /// (Env beside the programs) and runs the collectors it names on a policy written by the test.
    /// </summary>
    public class SecurityCollectManagerTests : IDisposable
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private readonly string product = "MelvatoTest" + Guid.NewGuid().ToString("N");
        private readonly string dir = Path.Combine(Path.GetTempPath(), "secmgr-" + Guid.NewGuid().ToString("N"));

        public SecurityCollectManagerTests()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, null);
            // The collectors are loaded by file name; under the test host they lie beside this assembly.
            ReflectionUtil.IsPriorityInstallPath = false;
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "ManagePolicy.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ManagePolicy>\n" +
                "  <Info ID=\"7\" Version=\"2\" Name=\"Test\" />\n" +
                "  <Item Serial=\"1\" Version=\"1\" Name=\"SE_SW_FOM_FOMC\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n" +
                "  <Item Serial=\"2\" Version=\"1\" Name=\"SE_OS_OSI_CheckOSInfo\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n" +
                "</ManagePolicy>\n");
            Assert.True(BzManagePolicy.Initialize(dir));
        }

        public void Dispose()
        {
            BzManagePolicy.Terminate();
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + product, false);
            Directory.Delete(dir, true);
        }

        private static SecurityCollectManager RunSystemPass()
        {
            var manager = new SecurityCollectManager();
            Assert.True(manager.LoadConfigFile());
            manager.CollectSecurityStatus(false, null, false, null);
            return manager;
        }

        [Fact]
        public void CollectorsOfTheListFindAnInstalledProductInTheRegistry()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey + product))
            {
                key.SetValue("DisplayName", "SHieldMailChecker");
            }

            SecurityCollectManager manager = RunSystemPass();

            Assert.True(manager.ConfigXml.SecurityCollectLogicList.Exists(l => !l.LogonUser));
            Assert.True(manager.ConfigXml.SecurityCollectLogicList.Exists(l => l.LogonUser));
            // Not Result: once installed, the collector lists the host's processes, and one that ends meanwhile fails it.
            Assert.NotNull(manager.InventryXml.Software.FOMC);
            Assert.True(manager.InventryXml.Software.FOMC.Installed);
        }

        [Fact]
        public void ProductIsNotInstalledWithoutItsExactDisplayName()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey + product))
            {
                key.SetValue("DisplayName", "SHieldMailChecker 2");
            }

            SecurityCollectManager manager = RunSystemPass();

            Assert.True(manager.InventryXml.Software.FOMC.Result);
            Assert.False(manager.InventryXml.Software.FOMC.Installed);
        }

        [Fact]
        public void OsInfoCollectorReportsTheVersionOfTheRunningOs()
        {
            SecurityCollectManager manager = RunSystemPass();

            // The OS information collector of the list writes the running OS's version into the inventory.
            OsClassification os = OsInformation.GetOsClassification();
            Assert.Equal(os.MajorVersion, manager.InventryXml.OSInfo.MajorVersion);
            Assert.Equal(os.MinorVersion, manager.InventryXml.OSInfo.MinorVersion);
            Assert.Equal(os.BuildNo, manager.InventryXml.OSInfo.BuildNo);
        }
    }
}
