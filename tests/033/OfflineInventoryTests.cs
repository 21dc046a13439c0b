using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

// UiCollector run as the offline check runs it: from a program folder holding offline.dat, with the
// OfflineAgent key that LansaTraSupport /init writes (DeviceID, InstallPath, ProgramDataPath).
public class OfflineInventoryTests : IDisposable
{
    const string Key = @"SOFTWARE\Melvato\BzProduct\OfflineAgent";
    readonly string root = Path.Combine(Path.GetTempPath(), "uic" + Guid.NewGuid().ToString("N"));
    readonly string prog;
    readonly string output;

    public OfflineInventoryTests()
    {
        prog = Path.Combine(root, "Program Files");
        output = Path.Combine(root, "Result");
        string bin = AppDomain.CurrentDomain.BaseDirectory;
        Directory.CreateDirectory(Path.Combine(prog, "Env"));
        Directory.CreateDirectory(output);
        foreach (string f in Directory.GetFiles(bin))
            if (!f.EndsWith(".pdb") && !Path.GetFileName(f).Contains("Tests") && !Path.GetFileName(f).StartsWith("xunit"))
                File.Copy(f, Path.Combine(prog, Path.GetFileName(f)));
        foreach (string f in Directory.GetFiles(Path.Combine(bin, "Env")))
            File.Copy(f, Path.Combine(prog, "Env", Path.GetFileName(f)));
        File.WriteAllText(Path.Combine(prog, "offline.dat"), "");
        Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Key))
        {
            k.SetValue("DeviceID", "M0000042");
            k.SetValue("InstallPath", prog);
            k.SetValue("ProgramDataPath", Path.Combine(root, "ProgramData"));
        }
    }

    public void Dispose()
    {
        Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        Directory.Delete(root, true);
    }

    int Run(string args)
    {
        var psi = new ProcessStartInfo("mono", "UiCollector.exe " + args) { WorkingDirectory = prog, UseShellExecute = false, RedirectStandardOutput = true };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var p = Process.Start(psi))
        {
            p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000));
            return p.ExitCode;
        }
    }

    [Fact]
    public void InventoryGoesIntoTheOfflineFolderAsCsv()
    {
        Assert.Equal(0, Run("-i /offline \"" + output + "\""));
        string[] files = Directory.GetFiles(output, "INVENTORY_M0000042_*.csv");
        Assert.Single(files);
        string[] lines = File.ReadAllLines(files[0]);
        // every row: device, OS id, type, group, code, number, value, sub value; each type opens with its collection time
        Assert.All(lines, l => Assert.StartsWith("M0000042,", l));
        Assert.Contains(lines, l => l.Split(',')[2] == "H" && l.Split(',')[4] == "1000");
        Assert.Contains(lines, l => l.Split(',')[2] == "D" && l.Split(',')[4] == "3001");
        Assert.Equal(8, lines[0].Split(',').Length);
    }

    [Fact]
    public void OfflineOutputIsRefusedOutsideTheOfflineToolOrForAMissingFolder()
    {
        Assert.NotEqual(0, Run("-i /offline \"" + Path.Combine(root, "none") + "\""));
        File.Delete(Path.Combine(prog, "offline.dat"));
        // (/noservice: no session to the local agent is opened for the run's end)
        Assert.NotEqual(0, Run("-i /noservice /offline \"" + output + "\""));
        Assert.Empty(Directory.GetFiles(output));
    }
}

// The session helper of the online run, called in this test process.
public class UiCollectorSupporterTests
{
    [Fact]
    public void AFailedConnectionToTheLocalAgentKeepsItsCause()
    {
        // this process has not started the framework, so the connect throws
        Type t = typeof(Melvato.BzProduct.Functional.UseInformationCollector.UiCollector).Assembly
            .GetType("Melvato.BzProduct.Functional.UseInformationCollector.UiCollectorSupporter");
        object supporter = t.GetMethod("GetInstance").Invoke(null, null);
        Assert.False((bool)t.GetProperty("IsActive").GetValue(supporter, null));
        Assert.NotEqual("", t.GetProperty("ErrorMessage").GetValue(supporter, null));
    }
}
