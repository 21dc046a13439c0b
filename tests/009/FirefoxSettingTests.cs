using System;
using System.IO;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Microsoft.Win32;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting.Tests
{
    /// <summary>
    /// The browser-settings collector in the user's pass: Firefox found through the (Mono) registry, its settings read
    /// from the default profile's prefs.js under the user's application data.
    /// </summary>
    public class FirefoxSettingTests : IDisposable
    {
        private const string FirefoxKey = @"SOFTWARE\Mozilla\Mozilla Firefox";
        private readonly string home = Path.Combine(Path.GetTempPath(), "ffhome-" + Guid.NewGuid().ToString("N"));
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public FirefoxSettingTests()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, null);
            Directory.CreateDirectory(home);
            File.WriteAllText(Path.Combine(home, "ManagePolicy.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ManagePolicy>\n  <Info ID=\"7\" Version=\"2\" Name=\"Test\" />\n" +
                "  <Item Serial=\"1\" Version=\"1\" Name=\"SE_SW_WEB_FF_Check\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n" +
                "  <Item Serial=\"2\" Version=\"1\" Name=\"SE_SW_WEB_FF_SavePassword\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n" +
                "  <Item Serial=\"3\" Version=\"1\" Name=\"SE_SW_WEB_FF_CheckProxy\" Valid=\"True\" Alert=\"2\" List=\"False\" Value=\"1\" />\n" +
                "</ManagePolicy>\n");
            Assert.True(BzManagePolicy.Initialize(home));
            // The user's application data folder (%APPDATA% on Windows) is $XDG_CONFIG_HOME under Mono.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(FirefoxKey))
            {
                key.SetValue("CurrentVersion", "115.3.0 (x64 ja)");
            }
            Registry.LocalMachine.CreateSubKey(FirefoxKey + @"\115.3.0 (x64 ja)").Close();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            BzManagePolicy.Terminate();
            Registry.LocalMachine.DeleteSubKeyTree(FirefoxKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(FirefoxKey + " ESR", false);
            Directory.Delete(home, true);
        }

        private void WriteProfile(string prefs)
        {
            string ffDir = Path.Combine(home, "Mozilla", "Firefox");
            Directory.CreateDirectory(Path.Combine(ffDir, "Profiles", "abc.default-release"));
            Directory.CreateDirectory(Path.Combine(ffDir, "Profiles", "old.default"));
            File.WriteAllText(Path.Combine(ffDir, "profiles.ini"),
                "[Profile1]\nName=old\nIsRelative=1\nPath=Profiles/old.default\n\n" +
                "[Profile0]\nName=default-release\nIsRelative=1\nPath=Profiles/abc.default-release\nDefault=1\n");
            File.WriteAllText(Path.Combine(ffDir, "Profiles", "abc.default-release", "prefs.js"), prefs);
        }

        private static Firefox Collect()
        {
            var xml = new InventryXml();
            var condition = new SecurityCollectCondition { LogonUser = true };
            // The collector is created by name, as SecurityCollectManager does from BzSecClient.xml.
            var collector = (ISecurityCollector)Activator.CreateInstance(Type.GetType(
                "Melvato.BzProduct.Functional.SecurityCheck.AppSetting.AppSettingCollector, Melvato.BzProduct.Functional.SecurityCheck.AppSetting", true));
            collector.AppendSecurityStatus(condition, xml, null);
            Assert.True(xml.SoftwareSetting.WebBrowser.Result);
            return xml.SoftwareSetting.WebBrowser.Firefox;
        }

        [Fact]
        public void SettingsComeFromTheDefaultProfile()
        {
            WriteProfile("// Mozilla User Preferences\n" +
                         "user_pref(\"signon.rememberSignons\", false);\n" +
                         "user_pref(\"network.proxy.type\", 1);\n" +
                         "user_pref(\"network.proxy.http\", \"127.0.0.1\");\n" +
                         "user_pref(\"network.proxy.http_port\", 3128);\n");

            Firefox firefox = Collect();

            Assert.True(firefox.Installed);
            // The registry value "115.3.0 (x64 ja)" is cut at the space.
            Assert.Equal("115.3.0", firefox.Version);
            Assert.True(firefox.Profiles);
            Assert.False(firefox.SavePassword);
            Assert.Equal(1, firefox.Proxy.Type);
            Assert.Equal("127.0.0.1", firefox.Proxy.Http.address);
            Assert.Equal("3128", firefox.Proxy.Http.port);
        }

        [Fact]
        public void AbsentPrefsTakeFirefoxsDefaults()
        {
            WriteProfile("user_pref(\"browser.startup.page\", 3);\n");

            Firefox firefox = Collect();

            // Saving passwords is on unless the profile turns it off.
            Assert.True(firefox.SavePassword);
        }

        [Fact]
        public void FirefoxEsrAloneIsFoundUnderItsOwnKey()
        {
            Registry.LocalMachine.DeleteSubKeyTree(FirefoxKey, false);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(FirefoxKey + " ESR"))
            {
                key.SetValue("CurrentVersion", "115.3.0 ESR (x64 ja)");
            }
            Registry.LocalMachine.CreateSubKey(FirefoxKey + @" ESR\115.3.0 ESR (x64 ja)").Close();

            Firefox firefox = Collect();

            Assert.True(firefox.Installed);
            Assert.Equal("115.3.0", firefox.Version);
        }

        [Fact]
        public void FirefoxNeverStartedHasNoProfile()
        {
            Firefox firefox = Collect();

            Assert.True(firefox.Installed);
            Assert.False(firefox.Profiles);
        }
    }
}
