/*
 * Routes every uncaught exception, whether from the Windows Forms thread-exception event or the
 * AppDomain unhandled-exception event, into one shared handler. A RegistEventHandler overload
 * first fills this instance's notification settings, either with defaults for the component kind
 * or copied from a caller-supplied state, and then subscribes both events. On the first exception
 * a static, lock-guarded flag blocks all later ones. The handler writes to NcLogger, runs one
 * notifier per enabled channel and calls the optional exit callback. It then either relaunches the
 * program and exits with 254, or exits with 255 when forced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 	アプリケーションで捕捉されない例外発生時の例外ハンドラクラス
	/// 	コンソール/Windowsかかわらず例外に対応できるハンドラとして使用可能です。
	/// </summary>
	public class ExceptionHandler
	{
		/// <summary>
		/// 例外ハンドラを集約した処理済フラグ
		/// </summary>
		private static volatile bool _IsCatchedException = false;

		/// <summary>
		/// アプリケーション種別に応じた標準の通知制御情報で、例外ハンドラに登録します。
		/// </summary>
		/// <param name="ncComponent">アプリケーション種別</param>
		public void RegistEventHandler(NcComponent ncComponent)
		{
			// An unknown component kind makes the default setup return false, and then neither
			// event is subscribed.
			if (this.SetupDefaultNotityState(ncComponent))
			{
				this.RegistEventHandlerForWinApp();
				this.RegistEventHandlerForConApp();
				this.handlerRegistFlag = true;
			}
		}

		/// <summary>
		/// 例外ハンドラの通知制御情報に応じて、例外ハンドラに登録します。
		/// </summary>
		/// <param name="ncComponent">アプリケーション種別</param>
		/// <param name="notityState">通知制御情報</param>
		public void RegistEventHandler(NcComponent ncComponent, ExceptionHandlerNotityState notityState)
		{
			// The settings are copied on every call, even after subscription, so a later call
			// replaces what the handler reads when an exception arrives.
			this.SetupNotityState(ncComponent, notityState);

			if (!this.handlerRegistFlag)
			{
				this.RegistEventHandlerForWinApp();
				this.RegistEventHandlerForConApp();
				this.handlerRegistFlag = true;
			}
		}

		/// <summary>
		/// 通知標準制御情報の設定を行います。
		/// </summary>
		/// <param name="ncComponent">アプリケーション種別</param>
		/// <returns>対応するアプリケーション種別の場合true</returns>
		private bool SetupDefaultNotityState(NcComponent ncComponent)
		{
			// For example, NcComponent.Server turns on text log, email, window and event log, sets
			// no forced exit and no exit callback, and returns true.
			bool regist_flg = true;

			this._notityState.notifyTextLog = true;
			this._notityState.forcedToExit = false;
			this._notityState.exitHandler = null;

			if (ncComponent == NcComponent.Agent)
			{
				this._notityState.notifyEmail = true;
				this._notityState.notifyWindow = true;
				this._notityState.notifyEventLog = true;
			}
			else if (ncComponent == NcComponent.Console)
			{
				this._notityState.notifyEmail = true;
				this._notityState.notifyWindow = true;
				this._notityState.notifyEventLog = true;
			}
			else if (ncComponent == NcComponent.Server)
			{
				this._notityState.notifyEmail = true;
				this._notityState.notifyWindow = true;
				this._notityState.notifyEventLog = true;
			}
			else
			{
				regist_flg = false;
			}
			
			return regist_flg;
		}

		/// <summary>
		/// スタンドアローン用モジュールの通知制御情報の設定を行います。
		/// </summary>
		/// <param name="ncComponent">アプリケーション種別</param>
		/// <param name="notityState">通知制御情報</param>
		private void SetupNotityState(NcComponent ncComponent, ExceptionHandlerNotityState notityState)
		{
			// theirExceptions, programPath and programArgs are assigned only here. The default
			// setup leaves them as they were, and programPath decides whether a restart happens.
			this._notityState.notifyEmail = notityState.notifyEmail;
			this._notityState.notifyEventLog = notityState.notifyEventLog;
			this._notityState.notifyTextLog = notityState.notifyTextLog;
			this._notityState.notifyWindow = notityState.notifyWindow;
			this._notityState.forcedToExit = notityState.forcedToExit;
			this._notityState.exitHandler = notityState.exitHandler;
			this._notityState.theirExceptions = notityState.theirExceptions;
			this._notityState.programPath = notityState.programPath;
			this._notityState.programArgs = notityState.programArgs;
		}

		/// <summary>
		///  コンソール、スタンドアローン型で使用する場合にハンドラを登録します。
		/// </summary>
		private void RegistEventHandlerForConApp()
		{
			// This event is raised for exceptions on any thread. The subscription keeps this
			// instance reachable through a static event.
			AppDomain.CurrentDomain.UnhandledException
				+= new UnhandledExceptionEventHandler(ApplicationUnhandledExceptionEventHandler);
		}

		/// <summary>
		/// 実行中のAppDomainからハンドルされない例外を受信した場合に呼び出されるイベントハンドラです。
		/// </summary>
		/// <param name="sender">AppDomain(侵したコードの起こったドメイン)</param>
		/// <param name="e">発生した例外</param>
		/// <remarks>
		/// 以下の例外は ApplicationException イベントハンドラを使って修復できません。 
		/// Main メソッド以外のスレッドで発生する例外 
		/// マネージ COM+ コンポーネント メソッドで発生する ThreadAbortException 
		/// Finalizeメソッドで発生する例外 
		/// ネイティブコード内で発生する例外 
		/// ※AppDomain.CurrentDomain.UnhandledExceptionは使用しては、コントロールされた動作を保証するものではない。
		/// </remarks>
		private void ApplicationUnhandledExceptionEventHandler(Object sender, UnhandledExceptionEventArgs e)
		{
			// The cast only widens the type. The shared handler tells the two argument kinds apart
			// with type checks.
			this.NcExceptionEventHandler(sender, (EventArgs)e);
		}

		/// <summary>
		/// 例外ハンドラを制御する通知制御情報より、通知用ハンドラに応じたオブジェクトを生成する。
		/// </summary>
		private IList<IExceptionEventHandler> GenerateExceptionEventHandlerList()
		{
			// The order of additions sets the order of notifications: text log, email, event log,
			// then message box. When all four flags are off the list is empty, and only NcLogger
			// records the error.
			IList<IExceptionEventHandler> exHandlerList = new List<IExceptionEventHandler>();

			// テキストログ通知
			if (this._notityState.notifyTextLog)
			{
				exHandlerList.Add(new TextExceptionEventHandler());
			}
			// メール通知
			if (this._notityState.notifyEmail)
			{
				exHandlerList.Add(new EmailExceptionEventHandler());
			}
			// Windowsイベントログ通知
			if (this._notityState.notifyEventLog)
			{
				exHandlerList.Add(new EvLogExceptionEventHandler());
			}
			// Windows(メッセージボックス)通知
			if (this._notityState.notifyWindow)
			{
				exHandlerList.Add(new WindExceptionEventHandler());
			}

			return exHandlerList;
		}

		/// <summary>
		///  Windows Formsアプリケーションで使用する場合にハンドラを登録します。
		/// </summary>
		private void RegistEventHandlerForWinApp()
		{
			// Windows Formsアプリケーション以外の時は、下記コードは動作 しない（エラーにならない）
			Application.ThreadException += new ThreadExceptionEventHandler(ApplicationThreadExceptionEventHandler);
		}

		/// <summary>
		/// Windows Formsアプリケーションでハンドルされない例外を受信した場合に呼び出されるイベントハンドラです。
		/// </summary>
		/// <param name="sender">AppDomain(侵したコードの起こったドメイン)</param>
		/// <param name="e">発生した例外</param>
		/// <remarks>
		///  Windows Formsアプリケーション以外の時は、このメソッドが呼ばれることはない。
		/// </remarks>
		private void ApplicationThreadExceptionEventHandler(Object sender, ThreadExceptionEventArgs e)
		{
			// The sender and args go to the same path as AppDomain exceptions, so the first
			// exception from either source wins.
			this.NcExceptionEventHandler(sender, (EventArgs)e);
		}

		/// <summary>
		/// ログファイルにメッセージを書き込む
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <param name="message">メッセージ</param>
		internal static void WriteLogFile(string fileName, string message)
		{
			// Passing false for append overwrites any existing file. The text is encoded as
			// Shift_JIS.
			using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.GetEncoding("Shift_JIS")))
			{
				writer.Write(message);
				writer.Flush();
				writer.Close();
			}
		}

		/// <summary>
		/// ログファイルにメッセージを書き込むことに失敗したときメッセージ書込み先を目的とした場所に変更し書込みを試行します。
		/// </summary>
		/// <param name="erroredPath">エラーとなったパス</param>
		/// <param name="message">メッセージ</param>
		internal static void WriteAlternativeLog(ref string erroredPath, string message)
		{
			try
			{
				// The alternative folder comes from the log configuration, with environment
				// variables expanded. Only the file name of the failed path is kept and joined to
				// that folder.
				string path = LogManager.LogConfigFile.GetProperty("Logger.AlternativeLogPath");

				path = Environment.ExpandEnvironmentVariables(path);

				erroredPath = FileUtil.JoinPathName(path, Path.GetFileName(erroredPath));

				// The folder is created when it is missing, so a fresh alternative path still
				// works on first use.
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				WriteLogFile(erroredPath, message);
			}
			catch (Exception)
			{
				// On any failure, the ref argument becomes a user-facing text asking the user to
				// pass the following content to the support center, so the caller shows that text
				// in place of a path.
				erroredPath = "ファイルは作成できませんでした。以下の内容をサポートセンターまでお伝えください。";
			}
		}

		/// <summary>
		/// 例外ハンドラ
		/// </summary>
		private void NcExceptionEventHandler(object sender, EventArgs e)
		{
			try
			{
				// アプリケーションで捕捉されない例外が複数発生する可能性がある場合の対応
				if (IsCatchedException)
				{
					// The flag is static, so after the first exception every instance ignores
					// later ones, and nothing here resets it.
					return;
				}
				IsCatchedException = true;

				// 呼出し元から情報取得
				Exception ex = null;
				// UnhandledExceptionEventArgs carries an object. When that object is not an
				// Exception, ex stays null and the message stays empty.
				if (e is ThreadExceptionEventArgs)
				{
					ex = (e as ThreadExceptionEventArgs).Exception;
				}
				else if (e is UnhandledExceptionEventArgs)
				{
					ex = (e as UnhandledExceptionEventArgs).ExceptionObject as Exception;
				}
				string message = string.Empty;

				if (ex != null)
				{
					// エラーメッセージ作成
					message = ExceptionHandlerUtil.CreateLogMessage(ex, "集約エラーハンドラ：処理中の例外通知です。");
				}

				// The path and time are read once and passed to every notifier, so all channels
				// report the same moment.
				string strPath = ExceptionHandlerUtil.GetOwnPath();
				DateTime current = DateTime.Now;

				// ログ通知(デバック向け処理)
				NcLogger.Error(MethodBase.GetCurrentMethod(), "アプリケーションで捕捉されない例外が発生しました。");
				if (ex != null)
				{
					NcLogger.WriteException(ex);
				}
				// Flushing before the notifiers run keeps the debug log even if a notifier throws
				// or the process exits.
				NcLogger.Flush();

				// 各ログ出力
				foreach (IExceptionEventHandler hdr in this.GenerateExceptionEventHandlerList())
				{
					// A notifier that throws skips the remaining ones and lands in the outer
					// catch.
					hdr.Notity(e, strPath, current);
				}

				// 呼出し元でハンドルが開放された時、NullReferenceException
				if (this._notityState.exitHandler != null)
				{
					// The exit callback runs after all notifications and before any restart or
					// exit decision.
					this._notityState.exitHandler();
				}

				// ※MessageBox.Show()後は強制終了されて再起動ボタン機能が無いために、 
				// MessageBox.Show()前の処理で再起動情報が取得できる場合のみ通知

				// リブートして終了処理
				if (this._notityState.notifyWindow && this._notityState.programPath != null)
				{
					// A restart happens only when window notification is on and programPath is
					// set. In that case forcedToExit is not consulted.
					NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "致命的なエラーが発生したため再起動します。");

					ProcessUtil.RunShellExecute(this._notityState.programPath, this._notityState.programArgs, false);
					// After a new instance is launched, the code waits 2000 ms before closing the
					// log and ending this process with code 254.
					ThreadUtil.Sleep(2000);
					NcLogger.Finish();
					Application.Exit();
					Environment.Exit(254);
				}
				// 強制終了
				else if (this._notityState.forcedToExit)
				{
					// With neither restart nor forced exit, the method just returns. A Windows
					// Forms thread exception then lets the application run on, while an AppDomain
					// unhandled exception still ends the process.
					ThreadUtil.Sleep(2000);
					NcLogger.Finish();
					Application.Exit();
					Environment.Exit(255);
				}
			}
			catch (Exception)
			{
				// かなり致命的なエラーが発生したので、ログも記録せずに強制終了する。
				// 上記のログ処理部分にて、ログ処理で致命的なエラーが発生した場合に
				// 無限に例外を通知する可能性があるため。
				Application.Exit();
			}
		}

		/// <summary>
		/// Only the overload that takes a notification state reads this flag, to avoid subscribing
		/// twice.
		/// </summary>
		private bool handlerRegistFlag;

		// 例外ハンドラ通知制御情報
		private ExceptionHandlerNotityState _notityState;

		/// <summary>
		/// Reads and writes of the static flag go through a lock on a shared static object.
		/// </summary>
		private static bool IsCatchedException
		{
			get
			{
				lock (lockIsCatchedException)
				{
					return _IsCatchedException;
				}
			}
			set
			{
				lock (lockIsCatchedException)
				{
					_IsCatchedException = value;
				}
			}
		}

		/// <summary>
		/// ロックオブジェクト
		/// </summary>
		private static object lockIsCatchedException = new object();
	}
}
