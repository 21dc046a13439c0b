using System.Diagnostics;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common.Tests
{
    /// <summary>
    /// The running-program lookup that the warning window and the viewer use so that one click starts one viewer.
    /// </summary>
    public class ProcessUtilExTests
    {
        [Fact]
        public void RunningProgramIsFoundByNameInItsSession()
        {
            using (Process sleep = Process.Start("sleep", "30"))
            {
                try
                {
                    Process found = ProcessUtilEx.GetProcessByNameAndSessionId("sleep.exe", Process.GetCurrentProcess().SessionId);
                    Assert.NotNull(found);
                    Assert.Equal("sleep", found.ProcessName);
                }
                finally
                {
                    sleep.Kill();
                }
            }
        }
    }
}
