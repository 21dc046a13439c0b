// Stand-in for the management server that commands the agents and receives their reports. The real server is a
// host program of its own and is not rebuilt here; this small HttpListener program on 127.0.0.1 answers the
// functions and commands that the product's jobs send through 026's *IF classes over 005's BzWebClient: an HTTP POST
// to <ServerURL><function> whose multipart/form-data field "requestData" holds the request XML
// (/agentRequest/rq_body/{command_name,data/cmn,...}), answered with /responseData/rs_body/result XML.
//   - auth: issues tokens and remembers them (AUTH_DEVICE, AUTH_APP, PERIODIC_ACTIVATION per activation key,
//     IS_INIT_ACTIVATION_TOKEN / IS_INIT_ACTIVATION accept only a token it issued).
//   - machine: issues and remembers device ids per asset number (GET_DEVICEID, UPD_ASSET_ID, ADD_MC_WITHOUT_AUTH).
//   - every request with form files (uploads): the files are kept in <folder>/uploads (in uploads/<device id> when
//     the data names a device_id), and the request XML of an upload beside them as <COMMAND>-<n>.xml.
//   - offline result upload (BzSecUpload): UPD_MC_WITHOUT_AUTH, GET_MC_SIMPLE_DATA and GET_MC_DETAIL_DATA answer for
//     the device ids it issued, GET_SECURITY_RESULT_INFO from the device's last uploaded BzSecResult.xml,
//     GET_COMMON_POLICY_SEC_OFFLINE with an empty result (it holds no common policy).
//   - general/RESET (the client's connection reset) is answered with success.
//   - <folder>/files/<COMMAND> answers that command: a file as it is; the file in a folder as a download named by
//     Content-Disposition (e.g. files/GET_MANAGED_POLICY/ManagePolicy.xml, the managed policy).
//   - the commands of the agent's report and policy download (ReportCommands): an empty result where it holds nothing.
//   - a tenant listed with --ended-tenant N gets status 400 / detail 115 (tenant ended).
//   - any other command: status 400 with a message, the error reply the client code handles.
// Each request is written to the console as <function>/<command>: <status> <n> file(s) (or the held file's name).
// Usage: mono ManagementServer.exe <port> [folder] [--ended-tenant N]...
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace Melvato.Stubs.ManagementServer
{
    public class ManagementServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;
        private readonly HashSet<string> issuedTokens = new HashSet<string>();
        private readonly Dictionary<string, string> accessTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> deviceIds = new Dictionary<string, string>();
        private int serial;
        // The commands of the agent's report and policy download (002 NotifyServerManager): where files/ holds
        // nothing for them, they get an empty result.
        private static readonly HashSet<string> ReportCommands = new HashSet<string>
        {
            "GET_COMMON_POLICY", "GET_MC_STATE", "GET_MANAGED_POLICY", "GET_MANAGED_POLICY_DIC", "GET_MANAGED_POLICY_USER_DIC",
            "UPD_OS_STATE", "UPD_INVENTRY_LAST_TIME", "GET_MC_FUNCTION_STATE",
        };

        public HashSet<int> EndedTenants { get; } = new HashSet<int>();
        public List<string> ReceivedCommands { get; } = new List<string>();
        public string UploadFolder => Path.Combine(folder, "uploads");

        public ManagementServer(int port, string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(UploadFolder);
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string dir = args.Length > 1 && !args[1].StartsWith("--") ? args[1] : Environment.CurrentDirectory;
            using (var server = new ManagementServer(port, dir))
            {
                for (int i = 0; i < args.Length - 1; i++)
                {
                    if (args[i] == "--ended-tenant") server.EndedTenants.Add(int.Parse(args[i + 1]));
                }
                server.Start();
                Console.WriteLine("management server stand-in on http://127.0.0.1:{0}/ folder {1}", port, dir);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string function = context.Request.Url.AbsolutePath.TrimEnd('/');
            function = function.Substring(function.LastIndexOf('/') + 1);
            var files = new List<KeyValuePair<string, byte[]>>();
            var request = new XmlDocument { XmlResolver = null };
            request.LoadXml(ReadForm(context.Request, files));
            string command = Text(request, "/agentRequest/rq_body/command_name");
            lock (this)
            {
                ReceivedCommands.Add(function + "/" + command);
                string download = Path.Combine(folder, "files", command);
                string[] named = Directory.Exists(download) ? Directory.GetFiles(download) : new string[0];
                if (named.Length > 0) download = named[0];
                if (File.Exists(download))
                {
                    byte[] data = File.ReadAllBytes(download);
                    Console.WriteLine("{0}/{1}: 200 {2}", function, command, Path.GetFileName(download));
                    context.Response.ContentType = "application/octet-stream";
                    context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Path.GetFileName(download) + "\"");
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                    return;
                }
                var result = new StringBuilder();
                int status = Answer(command, request, files, result, out int detail);
                Console.WriteLine("{0}/{1}: {2} {3} file(s)", function, command, status, files.Count);
                Reply(context.Response, command, status, detail, result.ToString());
            }
        }

        private int Answer(string command, XmlDocument request, List<KeyValuePair<string, byte[]>> files, StringBuilder result, out int detail)
        {
            detail = 0;
            string tenant = Text(request, "//data/cmn/tenant_no");
            if (int.TryParse(tenant, out int tenantNo) && EndedTenants.Contains(tenantNo))
            {
                detail = 115;
                return 400;
            }
            if (tenantNo == 0) tenantNo = 1;
            // files sent for a device named in the data (e.g. security results) go to uploads/<device id>
            string into = Path.Combine(UploadFolder, Path.GetFileName(Text(request, "//data/device_id")));
            Directory.CreateDirectory(into);
            foreach (var file in files)
            {
                File.WriteAllBytes(Path.Combine(into, Path.GetFileName(file.Key)), file.Value);
            }
            switch (command)
            {
                case "AUTH_DEVICE":
                    Field(result, "initialize_token", Issue("init"));
                    Field(result, "tenant_no", tenantNo.ToString());
                    Field(result, "agent_init_config_mode", "0");
                    Field(result, "asset_id_auto_assign_flag", "0");
                    return 200;
                case "AUTH_APP":
                    Field(result, "app_token", Issue("app"));
                    Field(result, "tenant_no", tenantNo.ToString());
                    return 200;
                case "PERIODIC_ACTIVATION":
                    string key = string.Join(",", Texts(request, "//data/activation_key"));
                    if (!accessTokens.TryGetValue(key, out string token))
                    {
                        accessTokens[key] = token = Issue("access");
                    }
                    Field(result, "access_token", token);
                    return 200;
                case "IS_INIT_ACTIVATION_TOKEN":
                case "IS_INIT_ACTIVATION":
                    bool known = issuedTokens.Contains(Text(request, "//data/initialize_token"));
                    Field(result, "result", known ? "1" : "0");
                    return 200;
                case "GET_DEVICEID":
                    foreach (string asset in Texts(request, "//data/*[not(self::cmn)]/descendant-or-self::*[starts-with(name(), 'asset_id')][not(*)]"))
                    {
                        Field(result, "device_id", DeviceId(asset));
                    }
                    return 200;
                case "RESET":
                    return 200;
                case "UPD_ASSET_ID":
                case "ADD_MC_WITHOUT_AUTH":
                    string assetNo = Text(request, "//data/asset_no");
                    if (assetNo.Length == 0) assetNo = Text(request, "//data/cmn/asset_id");
                    Field(result, "device_id", DeviceId(assetNo));
                    return 200;
                case "GET_COMMON_POLICY_SEC_OFFLINE":
                    return 200;
                case "UPD_MC_WITHOUT_AUTH":
                    return AssetOf(Text(request, "//data/device_id")) != null ? 200 : 400;
                case "GET_MC_SIMPLE_DATA":
                    foreach (string id in Texts(request, "//data/device_id"))
                    {
                        string asset = AssetOf(id);
                        if (asset == null) continue;
                        result.Append("<machine>");
                        Field(result, "device_id", id);
                        Field(result, "asset_id", asset);
                        result.Append("</machine>");
                    }
                    return 200;
                case "GET_MC_DETAIL_DATA":
                    string target = Text(request, "//data/target_device_id");
                    if (AssetOf(target) != null)
                    {
                        result.Append("<machine_info_data>");
                        Field(result, "device_id", target);
                        result.Append("</machine_info_data>");
                    }
                    return 200;
                case "GET_SECURITY_RESULT_INFO":
                    // from the last security result this device uploaded
                    string device = Path.GetFileName(Text(request, "//data/device_id"));
                    string held = Path.Combine(into, "BzSecResult.xml");
                    if (device.Length > 0 && File.Exists(held))
                    {
                        var secResult = new XmlDocument { XmlResolver = null };
                        secResult.Load(held);
                        Field(result, "device_id", device);
                        Field(result, "offline_flag", Text(secResult, "//Common/OfflineFlag") == "true" ? "1" : "0");
                    }
                    return 200;
            }
            if (files.Count > 0 || command.StartsWith("UPLOAD_"))
            {
                File.WriteAllText(Path.Combine(UploadFolder, command + "-" + (++serial) + ".xml"), request.OuterXml);
                return 200;
            }
            return ReportCommands.Contains(command) ? 200 : 400;
        }

        private string Issue(string kind)
        {
            string token = kind + "-" + Guid.NewGuid().ToString("N");
            issuedTokens.Add(token);
            return token;
        }

        private string DeviceId(string assetNo)
        {
            if (!deviceIds.TryGetValue(assetNo, out string id))
            {
                deviceIds[assetNo] = id = (deviceIds.Count + 1).ToString();
            }
            return id;
        }

        private string AssetOf(string deviceId)
        {
            foreach (var pair in deviceIds)
            {
                if (pair.Value == deviceId) return pair.Key;
            }
            return null;
        }

        private static void Field(StringBuilder sb, string name, string value)
        {
            sb.AppendFormat("<{0}>{1}</{0}>", name, System.Security.SecurityElement.Escape(value));
        }

        private static string Text(XmlDocument doc, string xpath)
        {
            return doc.SelectSingleNode(xpath)?.InnerText ?? string.Empty;
        }

        private static List<string> Texts(XmlDocument doc, string xpath)
        {
            var list = new List<string>();
            foreach (XmlNode node in doc.SelectNodes(xpath)) list.Add(node.InnerText);
            return list;
        }

        private static void Reply(HttpListenerResponse response, string command, int status, int detail, string payload)
        {
            string message = status == 200 ? string.Empty : "<message>" + (detail != 0 ? "tenant ended" : "unknown command " + command) + "</message>";
            string xml = string.Format(
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><responseData><rs_header><date>{0}</date><locale>ja_JP</locale><version>1.0</version></rs_header>" +
                "<rs_body><result><command_name>{1}</command_name><cmn><status_code>{2}</status_code>{3}{4}</cmn>{5}</result></rs_body></responseData>",
                DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:sszzz"), command, status,
                detail != 0 ? "<detail_status_code>" + detail + "</detail_status_code>" : string.Empty, message, payload);
            byte[] data = Encoding.UTF8.GetBytes(xml);
            response.ContentType = "application/xml; charset=UTF-8";
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        // Reads the multipart/form-data body: returns the "requestData" field and collects the file parts.
        private static string ReadForm(HttpListenerRequest request, List<KeyValuePair<string, byte[]>> files)
        {
            byte[] body;
            using (var ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string type = request.ContentType ?? string.Empty;
            int boundaryAt = type.IndexOf("boundary=", StringComparison.Ordinal);
            if (boundaryAt < 0) return Encoding.UTF8.GetString(body);
            byte[] boundary = Encoding.ASCII.GetBytes("--" + type.Substring(boundaryAt + 9).Trim('"'));
            string xml = string.Empty;
            int pos = IndexOf(body, boundary, 0);
            while (pos >= 0)
            {
                int start = pos + boundary.Length;
                int next = IndexOf(body, boundary, start);
                if (next < 0) break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\n\n"), start);
                int headerEndCr = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int dataStart = headerEndCr >= 0 && (headerEnd < 0 || headerEndCr < headerEnd) ? headerEndCr + 4 : headerEnd + 2;
                if (headerEnd < 0 && headerEndCr < 0 || dataStart > next) { pos = next; continue; }
                string header = Encoding.UTF8.GetString(body, start, dataStart - start);
                int dataEnd = next;
                if (dataEnd > dataStart && body[dataEnd - 1] == '\n') dataEnd--;
                if (dataEnd > dataStart && body[dataEnd - 1] == '\r') dataEnd--;
                byte[] data = new byte[dataEnd - dataStart];
                Array.Copy(body, dataStart, data, 0, data.Length);
                int fileNameAt = header.IndexOf("filename=\"", StringComparison.Ordinal);
                if (fileNameAt >= 0)
                {
                    files.Add(new KeyValuePair<string, byte[]>(header.Substring(fileNameAt + 10, header.IndexOf('"', fileNameAt + 10) - fileNameAt - 10), data));
                }
                else if (header.Contains("name=\"requestData\""))
                {
                    xml = Encoding.UTF8.GetString(data).Trim();
                }
                pos = next;
            }
            return xml;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
