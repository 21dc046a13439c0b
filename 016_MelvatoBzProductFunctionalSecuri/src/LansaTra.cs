/*
 * Starts a Windows Forms offline menu: Main builds the program object and passes the arguments to
 * the inherited RunProcess. The overrides return fixed settings: program name, single execution,
 * component and window run mode. In window mode the user's default culture, read natively when the
 * object is built, is logged and applied before the menu form runs.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
	/// <summary>
	/// セキュリティチェック機能オフラインメニュー起動クラスです。
	/// </summary>
	internal class LansaTra : BzAppProgram
	{
		/// <summary>システムのカルチャです。</summary>
		private CultureInfo systemCulture = new CultureInfo(GetUserDefaultLCID());

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			new LansaTra().RunProcess(args);
		}

		/// <summary>
		/// Returns the user's default locale identifier, which seeds the culture field.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern int GetUserDefaultLCID();

		/// <summary>アプリケーションプログラム引数を返します。</summary>
		/// <returns>生成した <see cref="AppProgramParameter"/> を返します。</returns>
		protected override AppProgramParameter GetAppProgramParameter()
		{
			var param = new AppProgramParameter();
			param.ProgramName = "LansaTra";
			param.ProgramFunctionName = "セキュリティチェック機能オフラインメニュー";
			param.IsUsageHelp = false;
			param.SingleExecution = true;
			return param;
		}

		/// <summary>
		/// 実行する NetCommons コンポーネントを返します。
		/// </summary>
		/// <returns>NetCommons コンポーネント</returns>
		protected override NcComponent GetNcComponent()
		{
			return NcComponent.NcC;
		}

		/// <summary>
		/// プログラムの実行モードを取得します。
		/// </summary>
		/// <returns>実行モード</returns>
		protected override RunMode GetRunMode()
		{
			return RunMode.WindowApplication;
		}

		/// <summary>
		/// ウィンドウアプリケーションの場合の処理動作。
		/// </summary>
		protected override void ExecuteWindowProcess()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "Culture:{0}", systemCulture);
			// Applied before the form is created, so the form starts under the user's culture.
			NcCultureInfo.ChangeCulture(systemCulture);

			// Must run before any control is created to take effect.
			Application.EnableVisualStyles();
			// Blocks until the menu form closes.
			Application.Run(new OfflineMenuForm());
		}
	}
}
