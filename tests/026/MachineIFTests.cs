using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.ServerInterface.Tests
{
    /// <summary>Starts the framework once as the management console, a client that is not the agent.</summary>
    public class ConsoleFramework
    {
        public ConsoleFramework()
        {
            NcManager.Startup(NcComponent.Console, NcManager.StartupModeType.MinimumFunction, null);
            // As after the console's AUTH_APP login: the application token and tenant for every request.
            new BzBaseServerIF().SaveAppToken("app-token-1", 7);
        }
    }

    [CollectionDefinition("ServerInterface")]
    public class ConsoleFrameworkCollection : ICollectionFixture<ConsoleFramework>
    {
    }

    /// <summary>
    /// A one-shot HTTP server on 127.0.0.1: records the request XML of each POST and answers with the
    /// given result body.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        private readonly Func<string, string> reply;

        public readonly List<string> Paths = new List<string>();
        public readonly List<string> RequestXmls = new List<string>();
        public string Url { get; private set; }

        public TestServer(Func<string, string> reply)
        {
            this.reply = reply;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = string.Format("http://127.0.0.1:{0}/", port);
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            try
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    // The request XML is the multipart field "requestData".
                    int start = body.IndexOf("<agentRequest", StringComparison.Ordinal);
                    int end = body.IndexOf("</agentRequest>", StringComparison.Ordinal);
                    string xml = start >= 0 && end > start ? body.Substring(start, end - start + "</agentRequest>".Length) : body;
                    lock (RequestXmls)
                    {
                        Paths.Add(context.Request.Url.AbsolutePath);
                        RequestXmls.Add(xml);
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(
                        "<?xml version=\"1.0\" encoding=\"UTF-8\"?><responseData><rs_header><date>2026-12-13T10:00:00+09:00</date>" +
                        "<locale>ja_JP</locale><version>1.0</version></rs_header><rs_body><result>" + reply(xml) + "</result></rs_body></responseData>");
                    context.Response.ContentType = "application/xml; charset=UTF-8";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    [Collection("ServerInterface")]
    public class MachineIFTests
    {
        [Fact]
        public void SearchIsPostedAsXmlAndTheReplyIsParsedIntoTheResponseObject()
        {
            using (var server = new TestServer(xml =>
                "<command_name>SEARCH_MC_SIMPLE_DATA</command_name><cmn><status_code>200</status_code></cmn>" +
                "<device_count>2</device_count>" +
                "<machine_simple_data><device_id>D-1</device_id><pc_name>PC-1</pc_name><asset_no>101</asset_no></machine_simple_data>" +
                "<machine_simple_data><device_id>D-2</device_id><pc_name>PC-2</pc_name><asset_no>102</asset_no></machine_simple_data>"))
            {
                var machineIF = new MachineIF();
                machineIF.SetServerInfo(server.Url, 10);
                var request = new SearchMcSimpleRequest();
                request.DeviceIdList.Add("D-1");
                request.DeviceIdList.Add("D-2");
                request.PcName = "PC*";

                BzResponse response = machineIF.SearchMcSimpleData(request);

                Assert.True(response.IsSuccess());
                Assert.Equal("/machine", server.Paths[0]);
                string sent = server.RequestXmls[0];
                Assert.Contains("<access_token>app-token-1</access_token>", sent);
                Assert.Contains("<command_name>SEARCH_MC_SIMPLE_DATA</command_name>", sent);
                Assert.Contains("<tenant_no>7</tenant_no>", sent);
                // [RequestXml("device_id")] names each list item; other properties go as snake_case.
                Assert.Contains("<device_id>D-1</device_id><device_id>D-2</device_id>", sent);
                Assert.Contains("<pc_name>PC*</pc_name>", sent);

                var result = Assert.IsType<SearchMcSimpleResponseData>(response.ResultData);
                Assert.Equal(2, result.DeviceCount);
                Assert.Equal(2, result.mcSimpleDataList.Count);
                // [ResponseXmlAttribute("device_id")] maps onto Mcid; pc_name maps by name.
                Assert.Equal("D-1", result.mcSimpleDataList[0].Mcid);
                Assert.Equal("PC-2", result.mcSimpleDataList[1].PcName);
                Assert.Equal(102L, result.mcSimpleDataList[1].AssetNo);
            }
        }

        [Fact]
        public void ListReplyIsParsedIntoAListOfValues()
        {
            using (var server = new TestServer(xml =>
                "<command_name>GET_DEVICEID</command_name><cmn><status_code>200</status_code></cmn>" +
                "<device_id>D-7</device_id><device_id>D-8</device_id>"))
            {
                var machineIF = new MachineIF();
                machineIF.SetServerInfo(server.Url, 10);

                BzResponse response = machineIF.GetDeviceidByAssetId(new List<string> { "A-1" });

                Assert.True(response.IsSuccess());
                Assert.Contains("<asset_id>A-1</asset_id>", server.RequestXmls[0]);
                Assert.Equal(new List<string> { "D-7", "D-8" }, response.ResultData);
            }
        }

        [Fact]
        public void ServerErrorStatusIsReportedWithoutResultData()
        {
            using (var server = new TestServer(xml =>
                "<command_name>GET_DEVICEID</command_name><cmn><status_code>400</status_code><message>bad request</message></cmn>"))
            {
                var machineIF = new MachineIF();
                machineIF.SetServerInfo(server.Url, 10);

                BzResponse response = machineIF.GetDeviceidByAssetId(new List<string> { "A-1" });

                Assert.False(response.IsSuccess());
                Assert.False(response.HasData());
            }
        }
    }
}
