using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Melvato.Common.Tests
{
    public class NbAppProgramTests
    {
        // CodeBase, not Location: the test runner may run a shadow copy of this assembly.
        static readonly string Exe = new Uri(typeof(SampleProgram).Assembly.CodeBase).LocalPath;
        static readonly string Bin = Path.GetDirectoryName(Exe);

        /// <summary>Runs the sample program under Mono in dir; returns exit code and stdout.</summary>
        static Tuple<int, string> Run(string exe, string dir, params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args))
            {
                WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true,
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "program did not end");
                return Tuple.Create(p.ExitCode, output);
            }
        }

        static string TraceDir { get { return Path.Combine(Bin, "Trace"); } }

        static string ReadLog()
        {
            string path = Path.Combine(TraceDir, Path.GetFileNameWithoutExtension(Exe) + ".log");
            Assert.True(File.Exists(path), "no log at " + path);
            using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(s))
                return r.ReadToEnd();
        }

        [Fact]
        public void ProgramStartsRunsBodyWritesLogAndEndsWithItsExitCode()
        {
            var r = Run(Exe, Bin);
            Assert.Equal(3, r.Item1);
            Assert.Contains("sample body ran", r.Item2);
            string log = ReadLog();
            Assert.Contains("Sample Program Started.", log);
            Assert.Contains("Program End (3).", log);
        }

        [Fact]
        public void SecondInstanceIsRefusedWithExitCode20()
        {
            var r = Run(Exe, Bin, "/dup");
            Assert.Equal(20, r.Item1);
            Assert.Contains("二重起動されようとしました", ReadLog());
        }

        [Fact]
        public void SecondInstanceWithNotSingleRuns()
        {
            var r = Run(Exe, Bin, "/dupmany");
            Assert.Equal(3, r.Item1);
            Assert.Contains("sample body ran", r.Item2);
        }

        [Fact]
        public void PropertiesAndPolicyAreReadFromTheEnvFiles()
        {
            var r = Run(Exe, Bin, "/lookup");
            Assert.Equal(0, r.Item1);
            Assert.Contains("product.name=Melvato", r.Item2);
            Assert.Contains("DisplayName=Melvato", r.Item2);
            Assert.Contains("YYYYMM=yyyy/MM", r.Item2);
            Assert.Contains("enDate=MM/dd/yyyy", r.Item2);
            Assert.Contains("missingPolicy=null", r.Item2);
            Assert.Contains("missingProperty=KeyNotFound", r.Item2);
        }

        [Fact]
        public void StartWithoutProductFileEndsWithCode52()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nc028_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                foreach (var f in new[] { Exe, Path.Combine(Bin, "Melvato.Common.dll"), Path.Combine(Bin, "Melvato.Util.dll") })
                    File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
                var r = Run(Path.Combine(dir, Path.GetFileName(Exe)), dir);
                Assert.Equal(52, r.Item1);
                Assert.Contains("pdgrd.pdz does not exist.", r.Item2);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UnhandledExceptionIsWrittenToTheExceptionLog()
        {
            DateTime start = DateTime.Now.AddSeconds(-1);
            var r = Run(Exe, Bin, "/crash");
            Assert.Equal(255, r.Item1);
            var logs = Directory.GetFiles(TraceDir, Path.GetFileNameWithoutExtension(Exe) + "_Exception_*.log").Where(f => File.GetLastWriteTime(f) >= start).ToList();
            Assert.Single(logs);
            string text = File.ReadAllText(logs[0], System.Text.Encoding.GetEncoding("Shift_JIS"));
            Assert.Contains("System.InvalidOperationException", text);
            Assert.Contains("sample crash", text);
        }
    }
}
