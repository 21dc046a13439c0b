using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Auth;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Util;
using Melvato.BzProduct.Process.Agent;
using Melvato.Common;
using Melvato.Stubs.ManagementServer;
using Microsoft.Win32;
using Xunit;

namespace ServerCalls.Tests
{
    /// <summary>
    /// The framework started as the agent, a registered agent (asset number, device id, tenant 7) in the
    /// registry, and the management-server stand-in on a free 127.0.0.1 port named by the registry value
    /// ServerURL. Registry values found before are put back afterwards.
    /// </summary>
    public class AgentAndServer : IDisposable
    {
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(AgentAndServer).Assembly.CodeBase).LocalPath);
        public const int Tenant = 7;
        public readonly ManagementServer Server;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ServerCalls-" + Guid.NewGuid().ToString("N"));
        private readonly List<Tuple<string, string, object, RegistryValueKind>> saved = new List<Tuple<string, string, object, RegistryValueKind>>();

        public AgentAndServer()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, Bin);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new ManagementServer(port, Folder);
            Server.Start();
            // The agent reads its own ids under AppBaseRegistryKey, the server interface under GetBaseRegistryKey
            // (Wow6432Node in a 64-bit process): one key, as for the product's 32-bit programs on 64-bit Windows.
            foreach (string key in new[] { NcEnvironment.AppBaseRegistryKey })
            {
                Set(key, "ServerURL", string.Format("http://127.0.0.1:{0}/", port), RegistryValueKind.String);
                Set(key, "AssetNo", "A-0001", RegistryValueKind.String);
                Set(key, "DeviceID", "D-0001", RegistryValueKind.String);
                Set(key, "TenantNo", Tenant, RegistryValueKind.DWord);
                Set(key, "PIC2", "", RegistryValueKind.String); // the tenant options registration stores (none)
                Set(key, "TenantDeleteFlag", null, RegistryValueKind.Unknown);
                Set(key, "AccessToken", null, RegistryValueKind.Unknown);
                Set(key, "ActivationKey2", null, RegistryValueKind.Unknown);
                Set(key, "LatestConnectionDateTime", null, RegistryValueKind.Unknown);
            }
        }

        private void Set(string keyName, string name, object value, RegistryValueKind kind)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
            {
                object old = key.GetValue(name);
                saved.Add(Tuple.Create(keyName, name, old, old == null ? RegistryValueKind.Unknown : key.GetValueKind(name)));
                Write(key, name, value, kind);
            }
        }

        private static void Write(RegistryKey key, string name, object value, RegistryValueKind kind)
        {
            if (value == null)
            {
                key.DeleteValue(name, false);
            }
            else
            {
                key.SetValue(name, value, kind);
            }
        }

        public void Dispose()
        {
            Server.Dispose();
            saved.Reverse();
            foreach (var value in saved)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(value.Item1))
                {
                    Write(key, value.Item2, value.Item3, value.Item4);
                }
            }
            Directory.Delete(Folder, true);
        }

        public string UploadFile(string name, string text)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, text);
            return path;
        }
    }

    public class ServerCallTests : IClassFixture<AgentAndServer>
    {
        private readonly AgentAndServer env;

        public ServerCallTests(AgentAndServer env)
        {
            this.env = env;
        }

        [Fact]
        public void PeriodicActivationStoresTheTokenTheServerIssued()
        {
            BzResponse response = new AuthIFHelper().PeriodicActivation();

            Assert.True(response.IsSuccess());
            string stored;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NcEnvironment.AppBaseRegistryKey))
            {
                stored = (string)key.GetValue("AccessToken");
            }
            Assert.Equal(((PeriodicActivationResponse)response.ResultData).AccessToken, stored);
            Assert.StartsWith("access-", stored);
        }

        [Fact]
        public void UploadedEventLogLandsInTheServerFolder()
        {
            string file = env.UploadFile("EventLog_upload.csv", "1002,202612131400,user01");

            BzResponse response = new UploadIF().UploadEventLog(new List<string> { file });

            Assert.True(response.IsSuccess());
            Assert.Equal("1002,202612131400,user01", File.ReadAllText(Path.Combine(env.Server.UploadFolder, "EventLog_upload.csv")));
        }

        /// <summary>
        /// The agent's report answered by the stand-in: the managed policy it holds is downloaded (named by
        /// Content-Disposition), applied, and its id and version kept.
        /// </summary>
        [Fact]
        public void ReportDownloadsAndAppliesTheManagedPolicyTheServerHolds()
        {
            string held = Directory.CreateDirectory(Path.Combine(env.Folder, "files", "GET_MANAGED_POLICY")).FullName;
            File.WriteAllText(Path.Combine(held, "ManagePolicy.xml"), "<ManagePolicy><Info ID=\"12\" Version=\"1.0.0.3\" Name=\"T\" /></ManagePolicy>");
            try
            {
                NotifyServerManager.NotifyMachineStateInformation(false);

                Assert.Equal("12", BzManagePolicy.GetPolicyInfoID());
                Assert.Equal(12, BlibDataManger.PolicyId);
                Assert.Equal("1.0.0.3", BlibDataManger.PolicyVersion);
            }
            finally
            {
                Directory.Delete(Path.Combine(NcEnvironment.ProgramDataDirectoryPathName, "Pref", "Policy", "12"), true);
            }
        }

        /// <summary>
        /// A tenant-end reply to the report's activation marks the tenant ended; from then on the agent's
        /// server calls are refused before they reach the server.
        /// </summary>
        [Fact]
        public void TenantEndReplyEndsTheTenantAndLaterCallsStayLocal()
        {
            env.Server.EndedTenants.Add(AgentAndServer.Tenant);
            try
            {
                Assert.False(NotifyServerManager.NotifyMachineStateInformation(false));
                Assert.True(BzEnvironment.IsTenantEnd());
                int received = env.Server.ReceivedCommands.Count;

                BzResponse response = new UploadIF().UploadEventLog(new List<string> { env.UploadFile("EventLog_ended.csv", "x") });

                Assert.True(response.TenantEnd);
                Assert.Equal(received, env.Server.ReceivedCommands.Count);
                Assert.False(File.Exists(Path.Combine(env.Server.UploadFolder, "EventLog_ended.csv")));
            }
            finally
            {
                env.Server.EndedTenants.Clear();
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NcEnvironment.AppBaseRegistryKey))
                {
                    key.DeleteValue("TenantDeleteFlag", false);
                }
            }
        }
    }
}
