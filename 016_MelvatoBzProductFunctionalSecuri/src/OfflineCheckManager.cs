/*
 * Runs an offline security check by starting helper programs that sit next to the running
 * executable, partly through a .NET Remoting IPC proxy and partly as local processes.
 * ExecuteSecurityCheck gets the proxy on first use, prepares the offline environment with
 * LansaTraSupport.exe /init, starts LansaTraUser.exe, runs BzSecClient.exe against the offline
 * root and finally kills LansaTraUser. The cached proxy and the initOfflineEnvironment flag are
 * shared across calls, so Terminate sends /end only after an initialization was attempted. The
 * ShowSecurityCheckResult overloads hand a result file to SecCheckConfirmOffline.exe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using Melvato.BzProduct.Functional.SecurityCheck.Offline;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
	internal class OfflineCheckManager
	{
		/// <summary>
		/// Returns true only when initialization, the LansaTraUser start and BzSecClient all
		/// succeed; a proxy that cannot be obtained throws, while every other failure is logged and
		/// returns false.
		/// </summary>
		public bool ExecuteSecurityCheck(string mcid, string assetNo, long policyId, string policyVersion, OfflineCheckManager.HideProcessingDelegate hideProcessing)
		{
			MethodBase methodBase = MethodInfo.GetCurrentMethod();
			if (this.offlineProxy == null)
			{
				this.offlineProxy = this.GetISecurityCheckOfflineProxy();
				if (this.offlineProxy == null)
				{
					throw new OfflineCheckException(NcMessage.GetMessage("SEC-6353"));
				}
			}
			int num = -1;
			try
			{
				if (!this.InitializeOfflineEnvironment(mcid, assetNo))
				{
					return false;
				}
				num = this.RunLansaTraUser();
				if (num <= 0)
				{
					return false;
				}
				Thread.Sleep(1000);
				// hideProcessing runs here and again in finally, so the delegate must tolerate
				// being called twice.
				hideProcessing();
				if (!this.RunBzSecClient(policyId, policyVersion))
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				NcLogger.Error(ex);
				return false;
			}
			finally
			{
				hideProcessing();
				// num stays -1 unless the helper was started; a start failure returns 0 or a
				// negative id, which is not passed to KillLansaTraUser here.
				if (num > 0)
				{
					this.KillLansaTraUser(num);
				}
			}
			return true;
		}

		public bool ShowSecurityCheckResult(string mcid, string assetNo)
		{
			return this.RunSecCheckConfirmOffline(mcid, assetNo);
		}

		/// <summary>
		/// Unlike the two-argument overload, this one needs the proxy and runs the /init step
		/// before opening the given result path; it does not reset initOfflineEnvironment, so
		/// callers still need Terminate.
		/// </summary>
		public bool ShowSecurityCheckResult(string path, string mcid, string assetNo)
		{
			if (this.offlineProxy == null)
			{
				this.offlineProxy = this.GetISecurityCheckOfflineProxy();
				if (this.offlineProxy == null)
				{
					throw new OfflineCheckException("サービスに接続できませんでした");
				}
			}
			try
			{
				if (!this.InitializeOfflineEnvironment(mcid, assetNo))
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				NcLogger.Error(ex);
				return false;
			}
			return this.RunSecCheckConfirmOfflinePath(path);
		}

		/// <summary>
		/// The flag is cleared before /end runs, so a second Terminate returns true without
		/// rerunning the helper.
		/// </summary>
		public bool Terminate()
		{
			if (this.initOfflineEnvironment)
			{
				this.initOfflineEnvironment = false;
				return this.TerminateOfflineEnvironment();
			}
			return true;
		}

		private bool InitializeOfflineEnvironment(string mcid, string assetNo)
		{
			MethodBase methodBase = MethodInfo.GetCurrentMethod();
			string currentProcessPath = this.GetCurrentProcessPath();
			string text = FileUtil.JoinPathName(currentProcessPath, "LansaTraSupport.exe");
			// Quotes are stripped so that neither value can close the quoted argument early. For
			// example, mcid A1 and assetNo B2 give /init "A1;B2" followed by /culture and the
			// current culture name.
			string args = string.Format("/init \"{0};{1}\"", OfflineCheckManager.StripQuotes(mcid), OfflineCheckManager.StripQuotes(assetNo));
			args += string.Format(" /culture {0}", NcCultureInfo.CurrentCulture.Name);
			// The flag is set before the remote call, so Terminate still sends /end even when
			// initialization fails or throws.
			this.initOfflineEnvironment = true;
			int num = this.offlineProxy.RunProgram(text, args, true, currentProcessPath);
			if (num == 0)
			{
				NcLogger.Trace(methodBase, "オフライン環境の初期化完了", new object[0]);
				return true;
			}
			NcLogger.Error(methodBase, "オフライン環境の初期化が正常終了しませんでした exitCode={0}", new object[]
			{
				num
			});
			return false;
		}

		/// <summary>
		/// Exceptions from the proxy are logged and turned into false, so Terminate never throws
		/// from here.
		/// </summary>
		private bool TerminateOfflineEnvironment()
		{
			MethodBase methodBase = MethodInfo.GetCurrentMethod();
			try
			{
				string currentProcessPath = this.GetCurrentProcessPath();
				string text = FileUtil.JoinPathName(currentProcessPath, "LansaTraSupport.exe");
				string args = "/end";
				int num = this.offlineProxy.RunProgram(text, args, true, currentProcessPath);
				if (num == 0)
				{
					NcLogger.Trace(methodBase, "終了処理が完了しました", new object[0]);
					return true;
				}
				NcLogger.Error(methodBase, "終了処理が正常終了しませんでした exitCode={0}", new object[]
				{
					num
				});
				return false;
			}
			catch (Exception ex)
			{
				NcLogger.Error(ex);
			}
			return false;
		}

		private bool RunBzSecClient(long policyId, string policyVersion)
		{
			MethodBase methodBase = MethodInfo.GetCurrentMethod();
			string currentProcessPath = this.GetCurrentProcessPath();
			string text = FileUtil.JoinPathName(this.GetCurrentProcessPath(), "BzSecClient.exe");
			string args = "";
			// When the offline root is a bare drive root such as E:\, it ends in a backslash that
			// would escape the closing quote under Windows argument parsing. An extra backslash
			// gives /offline "E:\\" so the quote still ends the argument.
			if (Path.GetPathRoot(LansaTraUtil.GetOfflineRootPath()) == LansaTraUtil.GetOfflineRootPath())
			{
				args = string.Format("/offline \"{0}\\\" /policyid {1} /policyversion {2}", LansaTraUtil.GetOfflineRootPath(), policyId, policyVersion);
			}
			else
			{
				args = string.Format("/offline \"{0}\" /policyid {1} /policyversion {2}", LansaTraUtil.GetOfflineRootPath(), policyId, policyVersion);
			}
			NcLogger.Trace(methodBase, "args:{0}", new object[]
			{
				args
			});
			int num = this.offlineProxy.RunProgram(text, args, true, currentProcessPath);
			if (num == 0)
			{
				NcLogger.Trace(methodBase, "BzSecClientが正常に終了しました（セキュリティ診断処理が終了）", new object[0]);
				return true;
			}
			NcLogger.Error(methodBase, "BzSecClientが正常終了しませんでした（セキュリティ診断処理が異常終了） exitCode={0}", new object[]
			{
				num
			});
			return false;
		}

		private int RunLansaTraUser()
		{
			MethodBase methodBase = MethodInfo.GetCurrentMethod();
			// With false, the result is used as the started process id, not as an exit code; that
			// id is later passed to KillLansaTraUser.
			int num = ProcessUtil.RunConsoleProgram(FileUtil.JoinPathName(this.GetCurrentProcessPath(), "LansaTraUser.exe"), null, false);
			if (num > 0)
			{
				NcLogger.Trace(methodBase, "LansaTraUserを起動しました", new object[0]);
				return num;
			}
			NcLogger.Error(methodBase, "LansaTraUserを起動できませんでした", new object[0]);
			return num;
		}

		private void KillLansaTraUser(int processId)
		{
			MethodBase currentMethod = MethodInfo.GetCurrentMethod();
			try
			{
				// GetProcessById throws if the process has already exited; the catch below logs
				// this and does not rethrow.
				Process processById = Process.GetProcessById(processId);
				if (processById != null)
				{
					processById.Kill();
				}
				NcLogger.Trace(currentMethod, "LansaTraUserをkill", new object[0]);
			}
			catch (Exception e)
			{
				NcLogger.WriteException("LansaTraUserをkillできませんでした", e);
			}
		}

		private bool RunSecCheckConfirmOffline(string mcid, string assetNo)
		{
			MethodBase methodBase = MethodInfo.GetCurrentMethod();
			string text = FileUtil.JoinPathName(this.GetCurrentProcessPath(), "SecCheckConfirmOffline.exe");
			// The middle segment of the file name is fixed at 1, giving a name such as M01_1_
			// followed by the current user's SID string.
			int num = 1;
			string value = UserInformation.CurrentUserSid().Value;
			string fileName = string.Format("{0}_{1}_{2}", mcid, num, value);
			string fileFullPath = FileUtil.JoinPathName(LansaTraUtil.GetOfflineResultPath(assetNo), fileName);
			string args = string.Format("/offline \"{0}\"", OfflineCheckManager.StripQuotes(fileFullPath));
			// This runs as a local process and not through the proxy, so this overload needs
			// neither the agent nor initialization.
			int num2 = ProcessUtil.RunConsoleProgram(text, args, true);
			if (num2 == 0)
			{
				NcLogger.Trace(methodBase, "SecCheckConfirmOfflineが正常に終了しました", new object[0]);
				return true;
			}
			NcLogger.Error(methodBase, "SecCheckConfirmOfflineが正常終了しませんでした exitCode={0}", new object[]
			{
				num2
			});
			return false;
		}

		private bool RunSecCheckConfirmOfflinePath(string path)
		{
			MethodBase methodBase = MethodInfo.GetCurrentMethod();
			string text = FileUtil.JoinPathName(this.GetCurrentProcessPath(), "SecCheckConfirmOffline.exe");
			string args = string.Format("/offline \"{0}\"", OfflineCheckManager.StripQuotes(path));
			int num = ProcessUtil.RunConsoleProgram(text, args, true);
			if (num == 0)
			{
				NcLogger.Trace(methodBase, "SecCheckConfirmOfflineが正常に終了しました", new object[0]);
				return true;
			}
			NcLogger.Error(methodBase, "SecCheckConfirmOfflineが正常終了しませんでした exitCode={0}", new object[]
			{
				num
			});
			return false;
		}

		internal ISecurityCheckOffline GetISecurityCheckOfflineProxy()
		{
			// Activator.GetObject builds a remoting proxy without contacting the LansaTraAgent IPC
			// channel, so connection errors appear only on the first call made through the proxy.
			string url = string.Format("ipc://{0}/{1}", "LansaTraAgent", "SecurityCheckOfflineAgent.rem");
			return Activator.GetObject(typeof(ISecurityCheckOffline), url) as ISecurityCheckOffline;
		}

		/// <summary>
		/// Every helper executable is resolved in the directory of the running program.
		/// </summary>
		private string GetCurrentProcessPath()
		{
			return Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName());
		}

		/// <summary>
		/// The proxy is obtained on demand here as well, so this call works without a prior check.
		/// </summary>
		public void QuitOfflineExecuter()
		{
			if (this.offlineProxy == null)
			{
				this.offlineProxy = this.GetISecurityCheckOfflineProxy();
				if (this.offlineProxy == null)
				{
					throw new OfflineCheckException("サービスに接続できませんでした");
				}
			}
			this.offlineProxy.QuitProgram();
		}

		private static string StripQuotes(string value)
		{
			return value == null ? null : value.Replace("\"", string.Empty);
		}

		/// <summary>
		/// Cached remoting proxy, created on first use by the public entry points and then reused.
		/// </summary>
		private ISecurityCheckOffline offlineProxy;

		/// <summary>
		/// Tracks whether /init was attempted; only Terminate reads and clears it.
		/// </summary>
		private bool initOfflineEnvironment;

		public delegate void HideProcessingDelegate();
	}
}
