using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Xunit;

// The offline check job of LansaTra (OfflineCheckManager) through the real executer LansaTraExecuter.exe started
// from bin/, which is no offline layout: LansaTraSupport /init finds no LansaTra.xml and fails, /end succeeds.
public class OfflineCheckJobTests
{
    readonly Type managerType =
        Assembly.Load("LansaTra").GetType("Melvato.BzProduct.Functional.SecurityCheck.Offline.OfflineCheckManager");
    int hidden;

    void Hide() { hidden++; }

    [Fact]
    public void FailedInitStopsTheCheckEndStillRunsAndQuitEndsTheExecuter()
    {
        var psi = new ProcessStartInfo("mono", "LansaTraExecuter.exe") { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false };
        using (Process executer = Process.Start(psi))
        {
            Thread.Sleep(2000);
            object manager = Activator.CreateInstance(managerType, true);
            Delegate hide = Delegate.CreateDelegate(managerType.GetNestedType("HideProcessingDelegate"), this, "Hide");
            Assert.False((bool)managerType.GetMethod("ExecuteSecurityCheck").Invoke(manager, new object[] { "M0000001", "A77", 3L, "1.2", hide }));
            // stopped at /init: the user helper and the check were not started
            Assert.Equal(1, hidden);
            Assert.True((bool)managerType.GetMethod("Terminate").Invoke(manager, null));

            managerType.GetMethod("QuitOfflineExecuter").Invoke(manager, null);
            Assert.True(executer.WaitForExit(10000));
        }
    }
}
