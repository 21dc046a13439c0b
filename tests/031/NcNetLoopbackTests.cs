using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Melvato.Common;
using Xunit;

namespace Melvato.Net.Tests
{
    /// <summary>Answers process code 5000 for authenticated partners: "echo:" + the request string, result code 7.</summary>
    public class EchoDispatcher : INcProcessDispatcher
    {
        public int GetProcessCode() { return 5000; }

        public bool CanRun(NcConnectedPartner ncp) { return ncp.IsAuthentication; }

        public NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req)
        {
            return new NcResponse(true, 7, new NcStringData("echo:" + ((NcStringData)req.GetData()).StringValue));
        }
    }

    /// <summary>
    /// Client (NcNetworkServiceManager.Connect -> NcSession) against an NcCommunicationServer on 127.0.0.1,
    /// both in this process on the framework started from bin/ (Env/ beside the assemblies).
    /// </summary>
    public class NcNetLoopbackTests : IDisposable
    {
        // CodeBase, not Location: the test runner may run a shadow copy of this assembly; Env/ lies in bin/.
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(NcNetLoopbackTests).Assembly.CodeBase).LocalPath);
        readonly List<NcCommunicationServer> servers = new List<NcCommunicationServer>();
        readonly List<NcSession> sessions = new List<NcSession>();
        readonly string work = Path.Combine(Path.GetTempPath(), "ncnet-test-" + Guid.NewGuid().ToString("N"));

        public NcNetLoopbackTests()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.Normal, Bin);
            Directory.CreateDirectory(work);
        }

        public void Dispose()
        {
            foreach (NcSession s in sessions)
            {
                try { s.Disconnect(); } catch (Exception) { }
            }
            foreach (NcCommunicationServer srv in servers)
            {
                srv.StopService();
            }
            Directory.Delete(work, true);
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        NcCommunicationServer StartServer(out int port)
        {
            port = FreePort();
            NcServerProcesser processer = new NcServerProcesser();
            processer.AddDispatcher(new EchoDispatcher());
            NcCommunicationServer srv = new NcCommunicationServer(port, processer);
            srv.IsOperational = true;
            srv.StartService();
            servers.Add(srv);
            return srv;
        }

        NcSession Connect(int port)
        {
            NcTransferControlCondition tcc = NcTransferControlCondition.GetDefaultInstance(NcTransferControlCondition.BeConnectTarget.ToServer);
            tcc.ConnectTimeout = 5000;
            tcc.ConnectRetryIntervalTime = 200;
            tcc.MaxConnectTimeout = 2000;
            tcc.MaxConnectRetryIntervalTime = 500;
            NcSession s = NcNetworkServiceManager.Connect("127.0.0.1", port, "ncnet.dll", "Melvato.Net.NcSession", tcc);
            sessions.Add(s);
            return s;
        }

        [Fact]
        public void RequestIsDispatchedAndAnswered()
        {
            int port;
            StartServer(out port);
            NcSession s = Connect(port);
            Assert.True(s.IsConnect);
            Assert.NotEqual(0, s.SessionID);

            NcResponse res = s.SendRequest(new NcRequest(5000, 1, new NcStringData("hello")));
            Assert.True(res.IsSuccess());
            Assert.Equal(7, res.GetResultCode());
            Assert.Equal("echo:hello", ((NcStringData)res.GetData()).StringValue);

            // a process code no dispatcher answers comes back as an error carrying that code
            NcResponse unknown = s.SendRequest(new NcRequest(4999, 1, null));
            Assert.True(unknown.IsError());
            Assert.Equal(4999, unknown.GetResultCode());

            s.Disconnect();
            Assert.True(s.IsDisconnected);
        }

        [Fact]
        public void CertificationIsRefusedOrAcceptedByTheServersMethod()
        {
            int port;
            NcCommunicationServer srv = StartServer(out port);
            Dictionary<string, string> seen = null;
            bool accept = false;
            srv.AuthenticationConnectedPartnerMethod = delegate (NcConnectedPartner ncp, Dictionary<string, string> info)
            {
                seen = info;
                return accept ? new NcResponse(true, "ok") : new NcResponse(false, "refused");
            };

            Assert.Throws<NcNetworkConnectionException>(() => Connect(port));
            Assert.True(seen.ContainsKey("MachineName"));

            // without certification the dispatcher is not reached: the answer is an error carrying the process code
            NcSession anonymous = NcNetworkServiceManager.ConnectWithoutCert("127.0.0.1", port, "ncnet.dll", "Melvato.Net.NcSession", null);
            sessions.Add(anonymous);
            NcResponse refused = anonymous.SendRequest(new NcRequest(5000, 1, new NcStringData("x")));
            Assert.True(refused.IsError());
            Assert.Equal(5000, refused.GetResultCode());

            accept = true;
            NcSession s = Connect(port);
            Assert.Equal("echo:x", ((NcStringData)s.SendRequest(new NcRequest(5000, 1, new NcStringData("x"))).GetData()).StringValue);
        }

        [Fact]
        public void FilePutAndGetWhenFileControlIsAllowed()
        {
            int port;
            NcCommunicationServer srv = StartServer(out port);
            NcSession s = Connect(port);
            byte[] content = new byte[64 * 1024];
            new Random(31).NextBytes(content);
            string local = Path.Combine(work, "local.bin");
            string remote = Path.Combine(work, "remote.bin");
            string back = Path.Combine(work, "back.bin");
            File.WriteAllBytes(local, content);

            // remote file operations are off until the server allows them
            Assert.True(s.PutFile(local, remote, false, true, false, false, false, true).IsError());
            Assert.False(File.Exists(remote));

            srv.IsRemoteOperationOfFileControl = true;
            Assert.True(s.PutFile(local, remote, false, true, false, false, false, true).IsSuccess());
            Assert.Equal(content, File.ReadAllBytes(remote));

            Assert.True(s.GetFile(back, remote, false, true, false, false, false, true).IsSuccess());
            Assert.Equal(content, File.ReadAllBytes(back));
        }

        [Fact]
        public void ConnectionOverTheServersMaximumIsRefused()
        {
            string policy = Path.Combine(work, "MaxConnection.xml");
            File.WriteAllText(policy, "<NcPolicy><Communication><Advanced><MaxConnection>1</MaxConnection></Advanced></Communication></NcPolicy>");
            NcPolicy.AppendCustumPolicy(policy);
            int port;
            try
            {
                StartServer(out port);
            }
            finally
            {
                NcPolicy.Reload();
            }

            // the count is taken before a new session is added: with a maximum of 1, two sessions are let in
            NcSession first = Connect(port);
            Connect(port);
            Assert.Throws<NcNetworkConnectionException>(() => Connect(port));

            // once a session ends, there is room again
            first.Disconnect();
            Assert.True(Connect(port).IsConnect);
        }

        [Fact]
        public void DataAfterAnEmptyListIsReadBackIntact()
        {
            foreach (NcBaseData empty in new NcBaseData[] { new NcBaseDataList(), new NcBaseDataList<NcStringData>() })
            {
                MemoryStream ms = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(ms);
                empty.Serialization(ms, bw);
                new NcStringData("after").Serialization(ms, bw);
                bw.Flush();
                ms.Position = 0;
                BinaryReader br = new BinaryReader(ms);
                NcBaseData.DeserializationOfBaseData(ms, br);
                Assert.Equal("after", ((NcStringData)NcBaseData.DeserializationOfBaseData(ms, br)).StringValue);
                Assert.Equal(ms.Length, ms.Position);
            }
        }

        [Fact]
        public void LeafOfARootDirectoryHasNoParentName()
        {
            DirectoryInfo root = new DirectoryInfo(Path.GetPathRoot(work));
            NcLeafData leaf = new NcLeafData(root);
            Assert.Equal(root.FullName, leaf.FullName);
            Assert.Equal(string.Empty, leaf.ParentDirectoryName);
        }

        [Fact]
        public void SessionWithoutCertificationGetsTheServersSessionId()
        {
            int port;
            StartServer(out port);
            NcSession anonymous = NcNetworkServiceManager.ConnectWithoutCert("127.0.0.1", port, "ncnet.dll", "Melvato.Net.NcSession", null);
            sessions.Add(anonymous);
            Assert.NotEqual(0, anonymous.SessionID);
        }
    }
}
