using System;
using System.Diagnostics;
using System.IO;
using System.Text;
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
    public void MissingTargetListIsRefused()
    {
        Directory.CreateDirectory(root);
        Assert.NotEqual(0, Run("/target \"" + root + "\\none.txt\""));
    }
}
