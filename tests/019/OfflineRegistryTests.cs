using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

// LansaTraSupport run as the offline tool runs it: from {root}\Program Files, with {root}\Env\LansaTra.xml.
public class OfflineRegistryTests : IDisposable
{
    const string Key = @"SOFTWARE\Melvato\BzProduct\OfflineAgent";
    readonly string root = Path.Combine(Path.GetTempPath(), "lts" + Guid.NewGuid().ToString("N"));
    readonly string prog;

    public OfflineRegistryTests()
    {
        prog = Path.Combine(root, "Program Files");
        string bin = AppDomain.CurrentDomain.BaseDirectory;
        Directory.CreateDirectory(Path.Combine(prog, "Env"));
        Directory.CreateDirectory(Path.Combine(root, "Env"));
        foreach (string f in Directory.GetFiles(bin))
            if (!f.EndsWith(".pdb") && !Path.GetFileName(f).Contains("Tests") && !Path.GetFileName(f).StartsWith("xunit"))
                File.Copy(f, Path.Combine(prog, Path.GetFileName(f)));
        foreach (string f in Directory.GetFiles(Path.Combine(bin, "Env")))
            File.Copy(f, Path.Combine(prog, "Env", Path.GetFileName(f)));
        Registry.LocalMachine.DeleteSubKeyTree(Key, false);
    }

    public void Dispose()
    {
        Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        Directory.Delete(root, true);
    }

    int Run(string args)
    {
        var psi = new ProcessStartInfo("mono", "LansaTraSupport.exe " + args) { WorkingDirectory = prog, UseShellExecute = false };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var p = Process.Start(psi))
        {
            Assert.True(p.WaitForExit(120000));
            return p.ExitCode;
        }
    }

    [Fact]
    public void InitWritesOfflineAgentKeyAndEndDeletesIt()
    {
        File.WriteAllText(Path.Combine(root, "Env", "LansaTra.xml"),
            "<LansaTra><TenantLanguage>en</TenantLanguage><Registry><A1>k1</A1><A2>k2</A2>" +
            "<ServerURL>http://127.0.0.1:1/</ServerURL></Registry></LansaTra>");

        Assert.Equal(0, Run("/init D001;A77 /culture en-US"));
        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key))
        {
            Assert.NotNull(k);
            Assert.Equal("D001", k.GetValue("DeviceID"));
            Assert.Equal("A77", k.GetValue("AssetNo"));
            Assert.Equal(Path.Combine(root, "ProgramData"), k.GetValue("ProgramDataPath"));
            Assert.Equal("http://127.0.0.1:1/", k.GetValue("ServerURL"));
        }

        Assert.Equal(0, Run("/end"));
        Assert.Null(Registry.LocalMachine.OpenSubKey(Key));
    }

    [Fact]
    public void InitWithoutConfigExitsOneAndWritesNothing()
    {
        Assert.Equal(1, Run("/init D001;A77 /culture en-US"));
        Assert.Null(Registry.LocalMachine.OpenSubKey(Key));
    }
}
