using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Tests
{
    /// <summary>
    /// BzSecUser /fake (run under xvfb-run -a as its own process from bin/) hosts the IPC service
    /// RemoteSecurityCollector on the port BzSecUser_Fake_&lt;session&gt;; the security check reaches it there and
    /// reads the user's environment as BzSecUser sees it.
    /// </summary>
    public class BzSecUserIpcTests
    {
        [Fact]
        public void FakeInstanceServesTheUserEnvironmentOverIpc()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string profile = Path.Combine(Path.GetTempPath(), "secuser-" + Guid.NewGuid().ToString("N"));
            var psi = new System.Diagnostics.ProcessStartInfo(Path.Combine(bin, "BzSecUser.exe"), "/fake") { UseShellExecute = false, WorkingDirectory = bin };
            psi.EnvironmentVariables["USERPROFILE"] = profile;
            using (System.Diagnostics.Process user = System.Diagnostics.Process.Start(psi))
            {
                try
                {
                    IRemoteSecurityCollector remote = IpcClientManager.GetIRemoteSecurityCollectorProxy((uint)user.SessionId, true);
                    List<string> values = null;
                    for (int i = 0; i < 60 && values == null && !user.HasExited; i++)
                    {
                        try
                        {
                            values = remote.getUserEnvironmentValue();
                        }
                        catch (Exception)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    Assert.NotNull(values);
                    Assert.Contains("USERPROFILE=" + profile, values);
                }
                finally
                {
                    if (!user.HasExited)
                    {
                        user.Kill();
                    }
                }
            }
        }
    }
}
