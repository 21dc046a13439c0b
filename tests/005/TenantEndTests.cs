using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NcEnvironment.AppBaseRegistryKey, true))
            {
                if (key != null)
                {
                    key.DeleteValue("TenantDeleteFlag", false);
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
