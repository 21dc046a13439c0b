using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Microsoft.Win32;
using Xunit;

namespace BzCommon.Tests
{
    /// <summary>Starts the framework once as the agent, as the agent service does.</summary>
    public class AgentFramework
    {
        public AgentFramework()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, null);
        }
    }

    [CollectionDefinition("BzManagePolicy")]
    public class AgentFrameworkCollection : ICollectionFixture<AgentFramework>
    {
    }

    [Collection("BzManagePolicy")]
    public class TenantEndTests : IDisposable
    {
        private readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        private int connections;

        public TenantEndTests()
        {
            server.Start();
            server.BeginAcceptTcpClient(OnAccept, null);
            // A registered agent: the request carries its asset number, device id and tenant. Values
            // another program left there are put back afterwards.
            saved = Save(NcEnvironment.AppBaseRegistryKey, "AssetNo", "DeviceID", "TenantNo");
            saved.AddRange(Save(NcEnvironment.AppBaseRegistryKey, "TenantDeleteFlag"));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NcEnvironment.AppBaseRegistryKey))
            {
                key.SetValue("AssetNo", "A-0001");
                key.SetValue("DeviceID", "D-0001");
                key.SetValue("TenantNo", 7, RegistryValueKind.DWord);
            }
        }

        private readonly List<Tuple<string, string, object, RegistryValueKind>> saved;

        private static List<Tuple<string, string, object, RegistryValueKind>> Save(string keyName, params string[] names)
        {
            var values = new List<Tuple<string, string, object, RegistryValueKind>>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                foreach (string name in names)
                {
                    object value = key == null ? null : key.GetValue(name);
                    values.Add(Tuple.Create(keyName, name, value, value == null ? RegistryValueKind.Unknown : key.GetValueKind(name)));
                }
            }
            return values;
        }

        private void OnAccept(IAsyncResult ar)
        {
            try
            {
                server.EndAcceptTcpClient(ar).Close();
                Interlocked.Increment(ref connections);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            server.Stop();
            foreach (var value in saved)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(value.Item1))
                {
                    if (value.Item3 == null)
                    {
                        key.DeleteValue(value.Item2, false);
                    }
                    else
                    {
                        key.SetValue(value.Item2, value.Item3, value.Item4);
                    }
                }
            }
        }

        private BzResponse Request()
        {
            var serverIF = new BzBaseServerIF();
            serverIF.SetServerInfo(string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)server.LocalEndpoint).Port), 5);
            var argument = new ServerRequestArgument();
            argument.FunctionName = "machine";
            argument.CommandName = "GET_MC_STATE";
            argument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE;
            return serverIF.HttpRequest(argument);
        }

        [Fact]
        public void EndedTenantIsRefusedWithoutContactingTheServer()
        {
            BzEnvironment.SetTenantEnd();
            Assert.True(BzEnvironment.IsTenantEnd());

            BzResponse response = Request();

            Assert.True(response.TenantEnd);
            Assert.False(response.IsSuccess());
            Thread.Sleep(200);
            Assert.Equal(0, connections);
        }

        [Fact]
        public void OnlyTheExactFlagEndsTheTenant()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NcEnvironment.AppBaseRegistryKey))
            {
                key.SetValue("TenantDeleteFlag", "TRUE");
            }
            Assert.False(BzEnvironment.IsTenantEnd());

            BzResponse response = Request();

            Assert.False(response.TenantEnd);
            Thread.Sleep(200);
            Assert.NotEqual(0, connections);
        }
    }
}
