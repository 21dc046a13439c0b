using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.Common;
using Microsoft.Win32;
using Xunit;

namespace Melvato.BzProduct.Functional.ManagePolicy.Tests
{
    /// <summary>
    /// Framework started once as the console, signed in with an application token, and a server on
    /// 127.0.0.1 that answers each POST with the next queued reply (content type and body).
    /// </summary>
    public class PolicyServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Queue<Tuple<string, string>> Replies = new Queue<Tuple<string, string>>();
        public readonly List<string> Requests = new List<string>();
        public string Url { get; private set; }

        public PolicyServer()
        {
            NcManager.Startup(NcComponent.Console, NcManager.StartupModeType.MinimumFunction, null);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            // The programs read the server address from the registry value ServerURL.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NcEnvironment.AppBaseRegistryKey))
            {
                savedServerUrl = key.GetValue("ServerURL");
                key.SetValue("ServerURL", Url);
            }
            new BzBaseServerIF().SaveAppToken("app-token-1", 7);
        }

        private readonly object savedServerUrl;

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        lock (Requests) Requests.Add(reader.ReadToEnd());
                    }
                    Tuple<string, string> reply;
                    lock (Replies) reply = Replies.Dequeue();
                    byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2);
                    context.Response.ContentType = reply.Item1;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            listener.Close();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NcEnvironment.AppBaseRegistryKey))
            {
                if (savedServerUrl == null)
                {
                    key.DeleteValue("ServerURL", false);
                }
                else
                {
                    key.SetValue("ServerURL", savedServerUrl);
                }
            }
        }
    }

    public class BPFileControlTests : IClassFixture<PolicyServer>, IDisposable
    {
        private readonly PolicyServer server;
        private readonly string installed = Path.Combine(NcEnvironment.ProgramDataDirectoryPathName, "Pref", "Policy", "BusinessPolicy", BPFileControl.COMMON_BUSINESS_POLICY_FILE);

        public BPFileControlTests(PolicyServer server)
        {
            this.server = server;
            server.Requests.Clear();
        }

        public void Dispose()
        {
            if (File.Exists(installed))
            {
                File.Delete(installed);
            }
        }

        private static string Policy(string version)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><BusinessPolicy><Information>" + version + "</Information></BusinessPolicy>";
        }

        private static string Result(string command, int status)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><responseData><rs_header><version>1.0</version></rs_header><rs_body><result><command_name>" +
                command + "</command_name><cmn><status_code>" + status + "</status_code></cmn></result></rs_body></responseData>";
        }

        [Fact]
        public void DownloadedPolicyIsInstalledWithItsVersion()
        {
            server.Replies.Enqueue(Tuple.Create("application/octet-stream", Policy("<PolicyVersion>5</PolicyVersion>")));

            bool downloaded;
            string newVersion;
            Assert.True(BPFileControl.DownloadCommonBusinessPolicy("4", false, out downloaded, out newVersion));

            Assert.True(downloaded);
            Assert.Equal("5", newVersion);
            Assert.True(BPFileControl.IsExistCommonBusinessPolicyFile());
            Assert.Contains("<command_name>GET_BUSINESS_POLICY_COMMON_FILE</command_name>", server.Requests[0]);
            Assert.Contains("<version>4</version>", server.Requests[0]);
        }

        [Fact]
        public void DownloadWithoutVersionIsRejectedAndNotInstalled()
        {
            server.Replies.Enqueue(Tuple.Create("application/octet-stream", Policy("")));

            bool downloaded;
            string newVersion;
            Assert.False(BPFileControl.DownloadCommonBusinessPolicy("4", false, out downloaded, out newVersion));

            Assert.True(downloaded);
            Assert.False(BPFileControl.IsExistCommonBusinessPolicyFile());
        }

        [Fact]
        public void NothingNewerLeavesNoFile()
        {
            server.Replies.Enqueue(Tuple.Create("application/xml; charset=UTF-8", Result("GET_BUSINESS_POLICY_COMMON_FILE", 200)));

            bool downloaded;
            string newVersion;
            Assert.True(BPFileControl.DownloadCommonBusinessPolicy("4", false, out downloaded, out newVersion));

            Assert.False(downloaded);
            Assert.False(BPFileControl.IsExistCommonBusinessPolicyFile());
        }
    }
}
