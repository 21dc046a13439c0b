using System;
using System.Windows.Forms;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// セキュリティ警告画面プログラム
    /// </summary>
    internal class BzSecWarning : BzAppProgram
    {
        [STAThread]
        private static void Main(string[] args)
        {
            new BzSecWarning().RunProcess(args);
        }

        protected override AppProgramParameter GetAppProgramParameter()
        {
            var param = new AppProgramParameter();
            param.ProgramName = "BzSecWarning";
            param.ProgramFunctionName = "セキュリティ警告画面";
            param.IsUsageHelp = false;
            return param;
        }

        protected override NcComponent GetNcComponent()
        {
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                return NcComponent.BizClient;
            }
            return NcComponent.SubAgent;
        }

        protected override NbAppProgram.RunMode GetRunMode()
        {
            return NbAppProgram.RunMode.WindowForm;
        }

        protected override Form GetMainForm()
        {
            return new BzSecWarningForm(1);
        }
    }
}
