/*
 * Runs the lifecycle of an application for a subclass. The constructor installs the standard
 * exception handler and lets the subclass declare its arguments. RunProcess then initializes the
 * framework with the command line and handles the help request and the single-instance check. Next
 * it runs the pre-process hooks, the console or window work chosen by GetRunMode, and the
 * post-process hook. Each exception type is turned into an exit code and into a console,
 * message-box or log report. Cleanup, the end log and framework shutdown always run before the
 * process exits or its exit code is set.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// プログラム起動のためのユーティリティクラス
	/// </summary>
	public abstract class NbAppProgram : NcObject, INbProgram
	{
		/// <summary>
		/// Selects how RunProcess does its work; a mode equal to None runs neither ExecuteProcess
		/// nor ExecuteWindowProcess, and the program still exits through the window-style ExitCode
		/// path.
		/// </summary>
		public enum RunMode
		{
			None,

			WindowForm,

			ConsoleCommand,

			// Spellings used by the programs: a window program runs GetMainForm/ExecuteWindowProcess,
			// the others run their work in ExecuteProcess.
			WindowApplication = WindowForm,
			/// <summary>
			/// Aliases share the value of ConsoleCommand, so returning any of them from GetRunMode
			/// compares equal to ConsoleCommand everywhere in this class.
			/// </summary>
			NO_ARGUMENT = ConsoleCommand,
			OfflineMode = ConsoleCommand,
			Logon = ConsoleCommand,
			RUNS_IN_CONTENT = ConsoleCommand,
			UseEntireProgramExecution = ConsoleCommand,
			IMMEDIATE_EXEC = ConsoleCommand,
		}

		/// <summary>
		/// Assigned only inside RunProcess, so IsAlreadyExcecuted, which reads ProgramName from it,
		/// works only after that point.
		/// </summary>
		private AppProgramParameter cpParam = null;
		protected ArgumentSupporter argSupporter = null;
		/// <summary>
		/// Created lazily on the first check and kept in the field, so repeated checks, as in the
		/// restart loop, reuse one handle and ownership lasts as long as this object.
		/// </summary>
		private Mutex dualExecuteMutex = null;
		/// <summary>
		/// Stays 0 on success; it becomes 1 for help, -1 for invalid arguments or unexpected
		/// exceptions, or the ExitCode carried by an end exception.
		/// </summary>
		protected int programExitCode = 0;

		protected abstract NcComponent GetNcComponent();

		protected abstract RunMode GetRunMode();

		protected abstract AppProgramParameter GetAppProgramParameter();

		public int ProgramExitCode
		{
			get { return programExitCode; }
			set { this.programExitCode = value; }
		}

		/// <summary>
		/// Constructor.
		/// サブクラスでパブリックコンストラクタを定義すること。
		/// </summary>
		protected NbAppProgram()
		{
			// Runs before the subclass constructor body, so GetNcComponent, GetRunMode and
			// AddArgument must not depend on fields that the subclass constructor sets.
			if (UseMelvatoStanderdErrorHandler())
			{
				ExceptionHandlerNotityState state = NewExceptionHandlerNotityState();
				ExceptionHandlerManager.RegistEventHandler(GetNcComponent(), state);
			}

			// The supporter must exist before AddArgument so the subclass can register its options
			// on it.
			argSupporter = NbProgramUtil.CreateArgumentSupporter();

			AddArgument(argSupporter);
		}

		static NbAppProgram()
		{
			// Registers each message once per type under a key, with text in five languages; the
			// Code and Content entries take one format argument.
			NcFixedMessage.AddMessage(
				"NbAppProgram-InvalidArgs",
				"引数が正しく指定されていません。",
				"Argument is not specified correctly. ",
				"參數未正確指定。",
				"未正确指定自变量。");
			NcFixedMessage.AddMessage(
				"NbAppProgram-CannotStart",
				"プログラムを起動することができません。",
				"Unable to start the program. ",
				"無法啟動程式。",
				"无法启动程序。");
			NcFixedMessage.AddMessage(
				"NbAppProgram-Title",
				"プログラム実行エラー",
				"Program execution error",
				"程序执行错误",
				"程序执行错误");
			NcFixedMessage.AddMessage(
				"NbAppProgram-AlreadyExecuted",
				"このプログラムは既に実行されています。",
				"This program is already running. ",
				"該程式已經啟動。",
				"该程序正在执行。");
			NcFixedMessage.AddMessage(
				"NbAppProgram-FatalError",
				"プログラム実行中に続行不可能な異常が発生しました。",
				"Error occurred while running the program. ",
				"程式運行中發生了導致無法繼續的異常。",
				"正在执行程序时发生了无法继续执行的异常。");
			NcFixedMessage.AddMessage(
				"NbAppProgram-Code",
				"  コード：{0}",
				"  Code    :{0}",
				"  代碼  :{0}",
				"  代码  :{0}");
			NcFixedMessage.AddMessage("NbAppProgram-Content",
				"  内容  ：{0}",
				"  Contents:{0}",
				"  內容  :{0}",
				"  内容  :{0}");
			NcFixedMessage.AddMessage(
				"NbAppProgram-ArgsDescription",
				"プログラムとして指定可能な引数は次の通りです。",
				"Arguments that can be specified as a program are as follows. ",
				"作為程式可指定的參數如下。",
				"作为程序可指定的自变量如下");
			NcFixedMessage.AddMessage(
				"NbAppProgram-ExecutionTitle",
				"プログラム実行メッセージ",
				"Program execution message",
				"程序执行的消息",
				"程序执行消息");
		}

		/// <summary>
		/// ExceptionHandlerNotityStateを取得する。
		/// サブクラスでオーバーライドされていたら、それを使用する。
		/// </summary>
		protected virtual ExceptionHandlerNotityState NewExceptionHandlerNotityState()
		{
			// Defaults: no email, event log only for an administrator process, text log always, a
			// window only in WindowForm mode, forced exit, and SetErrorExitCode as the exit
			// handler.
			return new ExceptionHandlerNotityState()
			{
				notifyEmail = false,
				notifyEventLog = OsInformation.IsAdminProcess(),
				notifyTextLog = true,
				notifyWindow = GetRunMode() == RunMode.WindowForm,
				exitHandler = new ErrorExitHandler(SetErrorExitCode),
				forcedToExit = true
			};
		}

		/// <summary>
		/// (public) 引数サポートオブジェクトの取得
		/// </summary>
		public ArgumentSupporter GetArgumentSupporter()
		{
			return argSupporter;
		}

		protected void SetErrorExitCode()
		{
			// Exit code 9 marks a termination that went through the standard exception handler.
			System.Environment.ExitCode = 9;
		}

		/// <summary>
		/// プログラム実行（同期処理版）
		/// </summary>
		public void RunProcess(String[] args)
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			try
			{
				// With the default IsBreakProgramParameterError of true, invalid options are not
				// ignored.
				argSupporter.IgnoreInvalidOption = !IsBreakProgramParameterError();

				// Arguments are parsed into argSupporter here, so parameters and option checks
				// below see the parsed command line.
				NbProgramUtil.InitializeFrameWork(args, GetNcComponent(), GetStartupMode(), argSupporter);

				/* パラメータ依存処理開始 */
				cpParam = GetAppProgramParameter();

				// Help needs both the parameter flag and the "help" option; the early return still
				// passes through finally and the exit step with code 1.
				if (cpParam.IsUsageHelp && argSupporter.CheckOption("help"))
				{
					DisplayUsageMessage();
					programExitCode = 1;
					return;
				}

				if (cpParam.SingleExecution)
				{
					// With this option several copies may run, so the single-instance check is
					// skipped.
					if (argSupporter.CheckOption("$NotSingle"))
					{
					}
					else if (argSupporter.CheckOption("$Restart"))
					{
						// Restart waits for the old instance to go away: with the default limit of
						// 3, polls every 400 ms run while the whole elapsed seconds stay at or
						// below 3, which is about ten checks over four seconds.
						int limit = (cpParam.StartingTimeDoubleChecking <= 0) ? 3 : cpParam.StartingTimeDoubleChecking;
						DateTime bef = DateTime.Now;
						int diff = 0;
						bool check = false;
						while (diff <= limit)
						{
							if (IsAlreadyExcecuted())
							{
								check = false;
							}
							else
							{
								check = true;
								break;
							}
							ThreadUtil.Sleep(400);
							diff = (int)(DateTime.Now - bef).TotalSeconds;
						}
						// If every poll found the program still running, DoAlreadyProgram reports
						// it, by default with AbnormalEndException code 20.
						if (!check)
						{
							DoAlreadyProgram();
						}
					}
					else
					{
						// Without $Restart or $NotSingle, one immediate check decides.
						if (IsAlreadyExcecuted())
						{
							DoAlreadyProgram();
						}
					}
				}
				NcLogger.Information(method, "[NcCom] {0} Program Started.", cpParam.ProgramFunctionName);

				// Hooks run in this fixed order, and ExecutePostProcess is skipped when any
				// earlier step throws.
				ExecutePreProcess();
				ExecutePreProcessWithArgSupporter(argSupporter);
				if (GetRunMode() == RunMode.ConsoleCommand)
				{
					NcLogger.Trace(method, "[NcCom] Execute Console Command Process.");
					ExecuteProcess();
				}
				else if (GetRunMode() == RunMode.WindowForm)
				{
					NcLogger.Trace(method, "[NcCom] Execute Window Process.");
					ExecuteWindowProcess();
				}
				ExecutePostProcess();
			}
			catch (NcInvalidArgumentException ex)
			{
				// A true result from ExecuteDispose(ex) means the subclass handled it, so no
				// message is shown.
				programExitCode = -1;
				if (!ExecuteDispose(ex))
				{
					if (GetRunMode() == RunMode.ConsoleCommand)
					{
						WriteConsoleMessage(NcFixedMessage.GetMessage("NbAppProgram-InvalidArgs"));
						WriteConsoleMessage("   " + ex.Message);
						WriteConsoleMessage("");
						// The help text follows the reason so the user sees the accepted options.
						WriteConsoleMessage(argSupporter.MakeHelpMessage(AppDomain.CurrentDomain.FriendlyName));
					}
					else
					{
						MessageBox.Show(String.Format(
							"{0}\n{1}\n",
							NcFixedMessage.GetMessage("NbAppProgram-CannotStart"),
							NcFixedMessage.GetMessage("NbAppProgram-InvalidArgs")),
							NcFixedMessage.GetMessage("NbAppProgram-Title"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
					}
				}
			}
			catch (AbnormalEndException ex)
			{
				programExitCode = ex.ExitCode;
				if (!ExecuteDispose(ex))
				{
					// 二重起動エラー
					if (programExitCode == 20 && GetRunMode() == RunMode.WindowForm)
					{
						MessageBox.Show(String.Format(
							"{0}\n",
							NcFixedMessage.GetMessage("NbAppProgram-AlreadyExecuted")),
							NcFixedMessage.GetMessage("NbAppProgram-Title"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
					}
					else if (NcManager.IsRunning())
					{
						// While NcManager.IsRunning() is true the report goes to the log;
						// otherwise it goes to the console or a message box by run mode.
						NcLogger.Error(method, "[NcCom] プログラム実行中に続行不可能な異常が発生しました。");
						NcLogger.Error(method, "[NcCom]  コード：{0}", ex.ExitCode);
						NcLogger.Error(method, "[NcCom]  内容　：{0}", ex.Message);
						NcLogger.WriteException(ex);
					}
					else if (GetRunMode() == RunMode.ConsoleCommand)
					{
						WriteConsoleMessage(NcFixedMessage.GetMessage("NbAppProgram-FatalError"));
						WriteConsoleMessage(NcFixedMessage.GetMessage("NbAppProgram-Code", ex.ExitCode));
						WriteConsoleMessage(NcFixedMessage.GetMessage("NbAppProgram-Content", ex.Message));
					}
					else
					{
						MessageBox.Show(String.Format(
							"{0}\n{1}\n{2}\n",
							NcFixedMessage.GetMessage("NbAppProgram-FatalError"),
							NcFixedMessage.GetMessage("NbAppProgram-Code", ex.ExitCode),
							NcFixedMessage.GetMessage("NbAppProgram-Content", ex.Message)),
							NcFixedMessage.GetMessage("NbAppProgram-Title"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
					}
				}
			}
			catch (NormalEndException ex)
			{
				// A normal end only carries its exit code, and nothing is shown.
				programExitCode = ex.ExitCode;
				ExecuteDispose(ex);
			}
			catch (Exception ex)
			{
				// Any other exception maps to -1; the default ExecuteDispose(ex) only logs it.
				programExitCode = -1;
				ExecuteDispose(ex);
			}
			finally
			{
				// The parameterless cleanup runs on every path, including the help return and each
				// exception.
				ExecuteDispose();
				NcLogger.Information(method, "Program End ({0}).", programExitCode);
				NbProgramUtil.FinishFrameWork();
			}

			if (GetRunMode() == RunMode.ConsoleCommand)
			{
				// A console program ends at once with the code; a window program only sets
				// ExitCode, which takes effect when the process ends.
				System.Environment.Exit(programExitCode);
			}
			else
			{
				System.Environment.ExitCode = programExitCode;
			}
		}

		protected virtual void ExecutePreProcessWithArgSupporter(ArgumentSupporter argSupporter)
		{
		}

		private void DisplayUsageMessage()
		{
			if (GetRunMode() == RunMode.ConsoleCommand)
			{
				WriteConsoleMessage(argSupporter.MakeHelpMessage(AppDomain.CurrentDomain.FriendlyName));
			}
			else
			{
				// GetOwner parents the box to the main form or the process main window when one
				// exists.
				MessageBox.Show(GetOwner(),
					String.Format(NcFixedMessage.GetMessage("NbAppProgram-ArgsDescription") + "\n\n{0}\n",
						argSupporter.MakeHelpMessage(AppDomain.CurrentDomain.FriendlyName)),
					NcFixedMessage.GetMessage("NbAppProgram-ExecutionTitle"),
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// (public) 現在のプロセス終了コードにより強制終了処理
		/// </summary>
		public void ExitProgram()
		{
			ExitProgram(programExitCode);
		}

		/// <summary>
		/// (public) プロセス終了コードを指定して強制終了処理
		/// </summary>
		public void ExitProgram(int exitCode)
		{
			// The framework is finished before leaving, because Environment.Exit would end the
			// process without reaching it.
			NcLogger.Information(MethodBase.GetCurrentMethod(), "Program Force End ({0}).", exitCode);
			NbProgramUtil.FinishFrameWork();
			try
			{
				if (GetRunMode() == RunMode.ConsoleCommand)
				{
					Environment.Exit(exitCode);
				}
				else
				{
					// A window program first sets the code and asks the forms to close, waits 300
					// ms, then forces exit; any exception during exit is ignored.
					System.Environment.ExitCode = exitCode;
					System.Windows.Forms.Application.Exit();
					System.Threading.Thread.Sleep(300);
					Environment.Exit(exitCode);
				}
			}
			catch (Exception)
			{
				// 無視する
			}
		}

		/// <summary>
		/// (protected) 二重起動確認メソッド
		/// </summary>
		protected bool IsAlreadyExcecuted()
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			try
			{
				if (dualExecuteMutex == null)
				{
					// A named mutex is shared by every process that uses the same ProgramName,
					// which is what makes it detect a second instance.
					dualExecuteMutex = new Mutex(false, "Mutex_MELRIRA_" + cpParam.ProgramName);
				}

				// A zero timeout tests without blocking; false means another process owns the
				// mutex.
				if (!dualExecuteMutex.WaitOne(0, false))
				{
					NcLogger.Error(method, "[NcCom] 二重起動されようとしました。");
					return true;
				}
			}
			catch (AbandonedMutexException)
			{
				// The previous owner ended without releasing the mutex; it is now owned here.
				return false;
			}
			catch (ApplicationException)
			{
				// This exception is treated as a second instance, so the check returns true.
				NcLogger.Error(method, "[NcCom] 二重実行されようとしました。");
				return true;
			}
			return false;
		}

		/// <summary>
		/// (protected) ウィンドウプログラム実行メソッド
		/// </summary>
		protected virtual void ExecuteWindowProcess()
		{
			// Visual styles are enabled before the main form is created; without a form,
			// Application.Run keeps the message loop going until Application.Exit.
			Application.EnableVisualStyles();
			System.Windows.Forms.Form mainForm = GetMainForm();
			if (mainForm != null)
			{
				Application.Run(mainForm);
			}
			else
			{
				Application.Run();
			}
		}

		/// <summary>
		/// (protected) プログラム引数エラーでプログラムを終了させるかどうか
		/// </summary>
		/// <returns>プログラム引数エラーでプログラムを終了させる時、true。</returns>
		protected virtual bool IsBreakProgramParameterError()
		{
			// Returning false makes RunProcess ignore invalid options instead of failing on them.
			return true;
		}

		/// <summary>
		/// (protected) ナビュラ標準例外ハンドラ使用
		/// </summary>
		/// <returns>ナビュラ標準例外ハンドラを使用する時、true。</returns>
		protected virtual bool UseMelvatoStanderdErrorHandler()
		{
			// Returning false skips handler registration in the constructor.
			return true;
		}

		/// <summary>
		/// プログラム起動時の管理ツール起動モード取得。
		/// サブクラスでオーバーライドされていたら、それを使用する。
		/// </summary>
		/// <returns>管理ツール起動モード</returns>
		protected virtual NcManager.StartupModeType GetStartupMode()
		{
			return NcManager.StartupModeType.Monitoring;
		}

		/// <summary>
		/// (protected) プログラム処理前アクション（オーバーライド）
		/// </summary>
		protected virtual void ExecutePreProcess()
		{
		}

		/// <summary>
		/// (protected) プログラム処理後アクション（オーバーライド）
		/// </summary>
		protected virtual void ExecutePostProcess()
		{
		}

		/// <summary>
		/// (protected) プログラム処理（オーバーライド）
		/// </summary>
		protected virtual void ExecuteProcess()
		{
			// Reached only when a console subclass does not override it, so a warning marks that
			// nothing ran.
			NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcCom] デフォルトのコマンド処理が動作しています。");
		}

		/// <summary>
		/// (protected) プログラム終了時の後片付け処理（オーバーライド）
		/// 例外発生時もこの処理を呼び出すこと。
		/// </summary>
		protected virtual void ExecuteDispose()
		{
		}

		/// <summary>
		/// (protected) プログラム実行時の例外処理ハンドラを書く場合（オーバーライド）。
		/// AbnormalEndExcetionとNormalEndExeceptionはサブクラス標準でハンドルしているので
		/// それ以外を定義する。
		/// この例外処理の後、ExecuteDisposeが呼ばれる。
		/// </summary>
		/// <param name="ex">発生した例外</param>
		/// <returns>
		/// true: 例外は処理されたので、プログラムは終了する。
		/// false: 例外は処理されなかったので、サブクラス標準の動作をする。
		/// </returns>
		protected virtual bool ExecuteDispose(Exception ex)
		{
			// Returning false lets RunProcess show its standard report after the log entry.
			NcLogger.WriteException(ex);
			return false;
		}

		/// <summary>
		/// (protected) 二重起動時の動作を設定する。
		/// </summary>
		protected virtual void DoAlreadyProgram()
		{
			// Exit code 20 is matched in RunProcess to show the already-running message in window
			// mode.
			throw new AbnormalEndException(20, NcFixedMessage.GetMessage("NbAppProgram-AlreadyExecuted"));
		}

		/// <summary>
		/// プログラム引数の定義を行う。
		/// </summary>
		/// <param name="argSupporter">プログラム引数サポートオブジェクト</param>
		protected virtual void AddArgument(ArgumentSupporter argSupporter)
		{
		}

		/// <summary>
		/// (protected) ウィンドウプログラムの場合の実行画面を指定
		/// </summary>
		/// <returns>実行画面</returns>
		protected virtual System.Windows.Forms.Form GetMainForm()
		{
			return null;
		}

		/// <summary>
		/// 親ウィンドウを指定
		/// </summary>
		/// <returns>親ウィンドウ又は親フォーム</returns>
		protected virtual IWin32Window GetOwner()
		{
			// Falls back from the main form to the process main window handle, and to no owner
			// when that handle is zero.
			if (GetMainForm() != null)
			{
				return GetMainForm();
			}
			IntPtr hWnd = Process.GetCurrentProcess().MainWindowHandle;
			if (hWnd != IntPtr.Zero)
			{
				return Control.FromHandle(hWnd);
			}
			return null;
		}

		/// <summary>
		/// プログラム名を取得する。
		/// </summary>
		protected String ProgramName
		{
			get
			{
				try
				{
					// If the domain's friendly name cannot be read, the entry assembly file name
					// is used.
					return Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
				}
				catch
				{
					return Path.GetFileNameWithoutExtension(FullName);
				}
			}
		}

		/// <summary>
		/// (protected) プログラムのフルパスを取得（リモートでは取得不可）
		/// </summary>
		protected String FullName
		{
			get
			{
				// Reads the location of the entry assembly, the file the process started from.
				return Assembly.GetEntryAssembly().Location;
			}
		}

		/// <summary>
		/// Consoleアプリケーションのみ、メッセージを標準出力に出力する。
		/// 標準出力できた場合は、ログにも出力する。
		/// </summary>
		/// <param name="mess">出力するメッセージ</param>
		protected void WriteConsoleMessage(String mess)
		{
			// Output is produced only in console mode; a null message is dropped, and each printed
			// line is also logged.
			if (GetRunMode() != RunMode.ConsoleCommand)
			{
				return;
			}

			if (mess == null)
			{
				return;
			}

			Console.Out.WriteLine(mess);
			NcLogger.Information(null, mess);
		}

		/// <summary>
		/// Consoleアプリケーションのみ、メッセージを標準出力に出力する。
		/// 標準出力できた場合は、ログにも出力する。
		/// </summary>
		/// <param name="fmt">出力するメッセージの書式</param>
		/// <param name="args">書式に代入する変数</param>
		protected void WriteConsoleMessage(String fmt, params Object[] args)
		{
			// The text is formatted first, then goes through the same mode and null checks.
			WriteConsoleMessage(String.Format(fmt, args));
		}

		/// <summary>
		/// Consoleアプリケーションのみ、メッセージを標準出力に出力する。
		/// 改行せずに出力する。
		/// </summary>
		/// <param name="mess">出力するメッセージ</param>
		protected void WriteConsoleMessageNoCR(String mess)
		{
			if (GetRunMode() != RunMode.ConsoleCommand)
			{
				return;
			}

			if (mess == null)
			{
				return;
			}

			// Unlike WriteConsoleMessage, this adds no line break and nothing is logged.
			Console.Out.Write(mess);
		}
	}
}
