using System;
using System.IO;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common.Tests
{
    /// <summary>
    /// The result shortcut on the user's desktop (DesktopUtil, which BzSecUser runs for the check): it starts the result
    /// viewer and shows the policy's picture of the result.
    /// </summary>
    public class DesktopUtilTests
    {
        [Fact]
        public void ShortcutOfTheResultIsWrittenWithoutError()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, null);
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            Directory.CreateDirectory(desktop);
            try
            {
                DesktopUtil.CreateShortcutIcon((int)BzSecCommonDefine.ResultCode.NG);

                string shortcut = File.ReadAllText(Assert.Single(Directory.GetFiles(desktop, "*.lnk")));
                Assert.Contains("SecCheckConfirm.exe", shortcut);
                Assert.Contains("RESULT_NG.ico", shortcut);
            }
            finally
            {
                DesktopUtil.DeleteShortcutIcon();
            }
        }
    }
}
