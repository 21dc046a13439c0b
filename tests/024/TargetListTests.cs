using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Common;
using Melvato.Common;
using Melvato.Stubs.ManagementServer;
using Microsoft.Win32;
using Xunit;

// BzSecUpload /target <list>: the list (UTF-16, one folder per line) names result folders under
// <offline root>\Result\<asset>\Upload\. The paths are written with backslashes as the offline tool writes them.
public class TargetListTests : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), "bsu" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(root, true);
    }

    int Run(string args)
    {
        var psi = new ProcessStartInfo("mono", "BzSecUpload.exe " + args) { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardOutput = true };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var p = Process.Start(psi))
        {
            p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000));
            return p.ExitCode;
        }
    }

    int Upload(params string[] folders)
    {
        string list = root + "\\list.txt";
        File.WriteAllText(Path.Combine(root, "list.txt"), folders.Length == 0 ? "" : string.Join("\r\n", folders) + "\r\n", Encoding.Unicode);
        return Run("/target \"" + list + "\"");
    }

    [Fact]
    public void ListWithoutAResultFolderOfKnownAssetIsRefusedBeforeAnyUpload()
    {
        Directory.CreateDirectory(Path.Combine(root, "Result", "A1", "Upload", "M0000001_1"));

        // an empty list, and a result folder whose asset has no McRelation file (older offline module)
        Assert.NotEqual(0, Upload());
        Assert.NotEqual(0, Upload(root + "\\Result\\A1\\Upload\\M0000001_1"));
        // refused before the upload work folder and the result file are made
        Assert.False(File.Exists(Path.Combine(root, "UploadResultFile.tmp")));
        Assert.Equal(new[] { "list.txt" }, Array.ConvertAll(Directory.GetFiles(root), Path.GetFileName));
        Assert.Single(Directory.GetDirectories(root));
    }

    [Fact]
    public void ResultOfAnOfflineCheckReachesTheServer()
    {
        // the offline check's result (Result\A1\Upload\D7_1_<sid>) and the tool's encrypted McRelation file
        NcManager.Startup(NcComponent.Tool, NcManager.StartupModeType.MinimumFunction, null);
        var manager = new SecurityCollectManager();
        manager.InventryXml.CommonInventry.DeviceId = "D7";
        manager.InventryXml.CommonInventry.OsId = 1;
        manager.InventryXml.CommonInventry.SID = "S-1-5-18";
        manager.SaveInventryFileForOffline(root, "A1");
        Assert.True(OfflineIniUtil.AppendIniFile(root + "\\Result\\A1", "D7", "A1", "0", "pc1"));

        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (var server = new ManagementServer(port, Path.Combine(root, "server")))
        {
            server.Start();
            // BzSecUpload (component Tool) reads these under its base key, which a 64-bit process reaches through Wow6432Node
            foreach (string key in new[] { @"SOFTWARE\Melvato\BzProduct\Tool", @"SOFTWARE\Wow6432Node\Melvato\BzProduct\Tool" })
            {
                using (RegistryKey tool = Registry.LocalMachine.CreateSubKey(key))
                {
                    tool.SetValue("ServerURL", "http://127.0.0.1:" + port + "/");
                    tool.SetValue("A1", "a1");
                    tool.SetValue("A2", "a2");
                    tool.SetValue("TenantNo", 1, RegistryValueKind.DWord);
                    tool.SetValue("AssetNo", "A0");
                    tool.SetValue("DeviceID", "D0");
                }
            }

            Assert.Equal(0, Upload(root + "\\Result\\A1\\Upload\\D7_1_S-1-5-18"));
            // the stand-in issued device id 1 to asset A1: the result is kept under it
            Assert.True(File.Exists(Path.Combine(server.UploadFolder, "1", "BzSecResult.xml")));
        }
    }

    [Fact]
    public void MissingTargetListIsRefused()
    {
        Directory.CreateDirectory(root);
        Assert.NotEqual(0, Run("/target \"" + root + "\\none.txt\""));
    }
}
