using System;
using System.Diagnostics;
using System.Management;

// ログでnullになる問題を回避するため
using ManagementObjectSearcher = System.Management.ManagementObjectSearcher;

namespace Melvato.BzProduct.Functional.SecurityCheck.Util
{
	/// <summary>
	/// プロセス操作クラス
	/// </summary>
	public class ProcessUtilEx
	{
		/// <summary>
		/// アクティブユーザのプロセスの取得
		/// </summary>
		/// <param name="name">プロセス名</param>
		/// <returns>指定プロセス。アクティブセッションIDの取得に失敗した場合はnull。</returns>
		public static Process GetActiveUsersProcessByName(string name)
		{
			var sessionId = DesktopUtil.GetActiveSessionId();

			if (sessionId.HasValue) {
				return GetProcessByNameAndSessionId(name, (int)sessionId);
			} else {
				return null;
			}
		}

		/// <summary>
		/// 指定セッションのプロセスの取得
		/// </summary>
		/// <param name="name">プロセス名</param>
		/// <param name="sessionId">セッションID</param>
		/// <returns>指定プロセス。プロセスの取得に失敗した場合はnull。</returns>
		public static Process GetProcessByNameAndSessionId(string name, int sessionId)
		{
			// The current process is skipped so that a helper running under the same image name
			// never finds and returns itself.
			var nowId = Process.GetCurrentProcess().Id;

			try {
				var query = new ManagementObjectSearcher(string.Format("SELECT * FROM Win32_Process Where Name = '{0}' and SessionId={1}", EscapeWqlString(name), sessionId));
				// Only the first match other than this process is returned; any further matches in
				// the session are ignored.
				foreach (ManagementObject proc in query.Get()) {
					int pid = int.Parse(proc["ProcessId"].ToString());
					if (pid != nowId) {
						return Process.GetProcessById(pid);
					}
				}
			} catch (Exception e) {
				Melvato.Common.NcLogger.Error(e);
				// Where WMI can't answer, the same lookup by program name (without this process) in the session.
				foreach (Process proc in Melvato.Util.ProcessUtil.Find(name, StringComparison.OrdinalIgnoreCase)) {
					if (proc.SessionId == sessionId) {
						return proc;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// WQLの文字列リテラル用にエスケープする
		/// </summary>
		/// <param name="value">対象文字列</param>
		/// <returns>エスケープ後の文字列</returns>
		private static string EscapeWqlString(string value)
		{
			if (value == null) {
				return value;
			}
			// Backslashes are doubled before quotes are escaped; the reverse order would double
			// the backslash added in front of each quote.
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}

		/// <summary>
		/// 指定プロセスを安全に終了する
		/// </summary>
		/// <param name="process">終了するプロセス</param>
		/// <returns>成功した場合true、失敗した場合false</returns>
		public static bool KillProcessSafely(Process process)
		{
			var method = System.Reflection.MethodBase.GetCurrentMethod();
			bool isSucess = false;

			//MainWindowHandleがnullなら終了済み
			if (process.MainWindowHandle != IntPtr.Zero) {
				try {
					isSucess = process.CloseMainWindow();
				} catch (InvalidOperationException e) {
					// InvalidOperationException here means the process has already exited, which
					// counts as success.
					isSucess = true;
				}catch (Exception) {
					isSucess = false;
				}
			}

			if (isSucess == false) {
				try {
					// Kill runs only when the graceful close was not attempted or was not
					// accepted.
					process.Kill();
					isSucess = true;
				/* 別スレッドでプロセスが停止した場合は、killできない。そのため少し捕捉を広げ成功扱いにする*/
				} catch (InvalidOperationException e) {
					isSucess = true;
				}
				catch (Exception e) {
					Melvato.Common.NcLogger.Warning(method, "プロセスを終了できませんでした");
				}
			}

			return isSucess;
		}
	}
}
