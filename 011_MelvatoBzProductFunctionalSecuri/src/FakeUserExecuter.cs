using System;
using System.Reflection;
using System.Threading;

using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
	/// <summary>
	/// 管理者資格情報のユーザを使用したリモートインターフェースオブジェクトの取得時に使用する。
	/// スケジュール実行(/sche)でユーザ側の BzSecUser に接続できない時に、BzSecUser を /fake で起動し、
	/// そのIPCサービス(BzSecUser_Fake_&lt;session&gt;)に接続する。
	/// Logging on as the stored administrator credential is the Windows host's (LogonUser /
	/// CreateProcessAsUser) and is not rebuilt: the /fake instance runs under the calling account.
	/// </summary>
	internal class FakeUserExecuter
	{
		/// <summary>起動するプログラム</summary>
		private const string EXE_FAKE_USER = "BzSecUser.exe";

		/// <summary>起動引数</summary>
		private const string ARGUMENT_FAKE_USER = "/fake";

		/// <summary>IPCサービスの起動待ち回数(1秒毎)</summary>
		private const int MAX_RETRY_COUNT = 10;

		/// <summary>起動した BzSecUser /fake のプロセス</summary>
		private System.Diagnostics.Process fakeUserProcess = null;

		/// <summary>
		/// /fake で起動する BzSecUser が使用可能か
		/// </summary>
		public bool IsFakeUserRegistered()
		{
			return FileUtil.ExistFile(NcEnvironment.MakeProgramFilePath(EXE_FAKE_USER));
		}

		/// <summary>
		/// BzSecUser を /fake で起動し、リモートインターフェースオブジェクトを返す。
		/// 接続できない場合は null。
		/// </summary>
		public IRemoteSecurityCollector GetIRemoteSecurityCollectorByFakeUser()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();
			try
			{
				int pid = ProcessUtil.RunWindowProgram(NcEnvironment.MakeProgramFilePath(EXE_FAKE_USER), ARGUMENT_FAKE_USER, false);
				fakeUserProcess = System.Diagnostics.Process.GetProcessById(pid);
				uint sessionId = (uint)fakeUserProcess.SessionId;

				for (int i = 0; i < MAX_RETRY_COUNT; i++)
				{
					Thread.Sleep(1000);
					try
					{
						var proxy = IpcClientManager.GetIRemoteSecurityCollectorProxy(sessionId, true);
						// 通信できなければ例外になる
						proxy.IsActive();
						return proxy;
					}
					catch (Exception e)
					{
						NcLogger.Trace(mb, "BzSecUser /fake 起動待ち:{0}", e.Message);
					}
				}
				NcLogger.Error(mb, "BzSecUser /fake に接続できませんでした。");
			}
			catch (Exception e)
			{
				NcLogger.Error(e);
			}
			Terminate();
			return null;
		}

		/// <summary>
		/// 起動した BzSecUser /fake を終了する。
		/// </summary>
		public void Terminate()
		{
			if (fakeUserProcess == null)
			{
				return;
			}
			try
			{
				if (!fakeUserProcess.HasExited)
				{
					fakeUserProcess.Kill();
				}
			}
			catch (Exception e)
			{
				NcLogger.Error(e);
			}
			fakeUserProcess = null;
		}
	}
}
