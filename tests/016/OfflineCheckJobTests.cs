using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Melvato.BzProduct.Functional.SecurityCheck.Offline;
using Xunit;

// The offline check job of LansaTra (OfflineCheckManager) against an executer service on the IPC port the
// tool calls (ipc://LansaTraAgent/SecurityCheckOfflineAgent.rem): the test's executer records each program
// it is asked to run and answers with the exit code the test sets.
public class OfflineCheckJobTests : IDisposable
{
    class Executer : MarshalByRefObject, ISecurityCheckOffline
    {
        public readonly List<string> Calls = new List<string>();
        public int InitExitCode;
        public int RunProgram(string programFile, string parameter, bool wait, string workDirectory)
        {
            Calls.Add(Path.GetFileName(programFile) + " " + parameter);
            return parameter.StartsWith("/init") ? InitExitCode : 0;
        }
        public int RunProgram(string programFile, string parameter, bool wait, string workDirectory, bool noWindow)
        {
            return RunProgram(programFile, parameter, wait, workDirectory);
        }
        public void QuitProgram() { }
        public override object InitializeLifetimeService() { return null; }
    }

    static IpcChannel channel;
    readonly Executer executer = new Executer();
    readonly Type managerType =
        Assembly.Load("LansaTra").GetType("Melvato.BzProduct.Functional.SecurityCheck.Offline.OfflineCheckManager");
    int hidden;

    public OfflineCheckJobTests()
    {
        if (channel == null)
        {
            channel = new IpcChannel("LansaTraAgent");
            ChannelServices.RegisterChannel(channel, false);
        }
        RemotingServices.Marshal(executer, "SecurityCheckOfflineAgent.rem");
    }

    public void Dispose()
    {
        RemotingServices.Disconnect(executer);
    }

    void Hide() { hidden++; }

    bool Check(object manager)
    {
        Type hideType = managerType.GetNestedType("HideProcessingDelegate");
        Delegate hide = Delegate.CreateDelegate(hideType, this, "Hide");
        return (bool)managerType.GetMethod("ExecuteSecurityCheck").Invoke(manager, new object[] { "M0000001", "A\"77", 3L, "1.2", hide });
    }

    [Fact]
    public void InitializedCheckStopsWhereTheUserHelperIsMissingAndEndStillRuns()
    {
        object manager = Activator.CreateInstance(managerType, true);
        Assert.False(Check(manager));
        Assert.Single(executer.Calls);
        Assert.StartsWith("LansaTraSupport.exe /init \"M0000001;A77\" /culture ", executer.Calls[0]);
        Assert.True(hidden >= 1);

        Assert.True((bool)managerType.GetMethod("Terminate").Invoke(manager, null));
        Assert.Equal("LansaTraSupport.exe /end", executer.Calls[1]);
        // a second Terminate sends nothing more
        Assert.True((bool)managerType.GetMethod("Terminate").Invoke(manager, null));
        Assert.Equal(2, executer.Calls.Count);
    }

    [Fact]
    public void FailedInitStartsNothingElse()
    {
        executer.InitExitCode = 1;
        object manager = Activator.CreateInstance(managerType, true);
        Assert.False(Check(manager));
        Assert.Single(executer.Calls);
        Assert.True((bool)managerType.GetMethod("Terminate").Invoke(manager, null));
        Assert.Equal("LansaTraSupport.exe /end", executer.Calls[1]);
    }
}
