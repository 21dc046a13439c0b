using System;
using System.Threading;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Common.Tests
{
    /// <summary>
    /// A small console program on NbAppProgram. The tests start it as a child process:
    /// no option = run the body (exit code 3); /dup = a second instance inside the first
    /// (/dupmany: the second one started with -NotSingle);
    /// /lookup = print property and policy values; /crash = an unhandled exception on a thread.
    /// </summary>
    public class SampleProgram : NbAppProgram
    {
        public static void Main(string[] args)
        {
            new SampleProgram().RunProcess(args);
        }

        private readonly string[] secondArgs;

        public SampleProgram() { }

        private SampleProgram(string[] secondArgs) { this.secondArgs = secondArgs; }

        protected override NcComponent GetNcComponent() { return NcComponent.MainProgram; }

        protected override RunMode GetRunMode() { return RunMode.ConsoleCommand; }

        protected override AppProgramParameter GetAppProgramParameter()
        {
            if (secondArgs != null)
            {
                // The framework is already up in this process, so InitializeFrameWork does not
                // read this instance's arguments; they are read here instead.
                GetArgumentSupporter().Argument = secondArgs;
                GetArgumentSupporter().Analyze();
            }
            var p = new AppProgramParameter();
            p.ProgramName = "SampleProgram";
            p.ProgramFunctionName = "Sample";
            p.SingleExecution = true;
            return p;
        }

        protected override void AddArgument(ArgumentSupporter a)
        {
            a.AddParameter("dup", "/dup");
            a.AddParameter("dupmany", "/dupmany");
            a.AddParameter("lookup", "/lookup");
            a.AddParameter("crash", "/crash");
        }

        protected override void ExecuteProcess()
        {
            var a = GetArgumentSupporter();
            if (a.CheckOption("dup") || a.CheckOption("dupmany"))
            {
                // The second instance runs on another thread, so the mutex held by this one refuses it
                // unless it has -NotSingle.
                string[] second = a.CheckOption("dupmany") ? new[] { "-NotSingle" } : new string[0];
                var t = new Thread(() => new SampleProgram(second).RunProcess(new string[0]));
                t.Start();
                t.Join();
            }
            else if (a.CheckOption("lookup"))
            {
                WriteConsoleMessage("product.name=" + NcProperty.GetProperty("product.name"));
                WriteConsoleMessage("DisplayName=" + NcPolicy.GetValue("/Product/DisplayName"));
                WriteConsoleMessage("YYYYMM=" + NcPolicy.GetValue("/Global/DateFormatList[@culture='ja-JP']/DateFormat", "pattern", "YYYYMM"));
                WriteConsoleMessage("enDate=" + NcCultureInfo.GetDateFormat(NcCultureInfo.CULTURE_EN_US, NcCultureInfo.DatePattern.YMD));
                WriteConsoleMessage("missingPolicy=" + (NcPolicy.GetValue("/Product/NoSuchKey") ?? "null"));
                try
                {
                    NcProperty.GetProperty("no.such.key");
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    WriteConsoleMessage("missingProperty=KeyNotFound");
                }
            }
            else if (a.CheckOption("crash"))
            {
                new Thread(() => { throw new InvalidOperationException("sample crash"); }).Start();
                Thread.Sleep(30000);
            }
            else
            {
                WriteConsoleMessage("sample body ran");
                ProgramExitCode = 3;
            }
        }
    }
}
