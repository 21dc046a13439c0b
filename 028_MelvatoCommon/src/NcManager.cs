using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

using Melvato.Common.Monitor;
using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 共通フレームワークの起動と終了を管理するクラスです。
	/// プログラムは起動時に <see cref="Startup(NcComponent, StartupModeType, string, string)"/> または
	/// <see cref="StartupTid"/> を、終了時に <see cref="Finish"/> を呼び出します。
	/// </summary>
	public static class NcManager
	{
		/// <summary>
		/// 起動モード
		/// </summary>
		public enum StartupModeType
		{
			/// <summary>通常起動（ポリシーに定義された監視も行う）</summary>
			Normal,
			/// <summary>監視付き起動（コアの監視のみ）</summary>
			Monitoring,
			/// <summary>最小機能（イベント・監視なし）</summary>
			MinimumFunction,
			/// <summary>インストール中（イベント・監視なし、ユーザーカルチャ）</summary>
			Installing,
			/// <summary>オフライン環境での起動</summary>
			Offline,
			/// <summary>ログオンユーザーのセッションでの起動</summary>
			Logon,
			/// <summary>ツールからの起動</summary>
			ForBzTools,
			/// <summary>Normal の別名</summary>
			True = Normal,
		}

		/// <summary>
		/// 起動中のコンポーネント（NcEnvironment.MyNcComponent が参照する）
		/// </summary>
		internal static NcComponent mycomponent = NcComponent.None;

		private static readonly object startupLock = new object();
		private static volatile bool isRunning = false;
		private static StartupModeType startupMode = StartupModeType.Normal;
		private static DateTime startupTime = DateTime.Now;
		private static NcRuntimeInfo runtimeInfo = null;
		private static bool validComponentRegistry = false;
		private static bool systemDebugMode = false;

		/// <summary>
		/// 削除を予約されたファイル（監視処理と終了時に削除を試みる）
		/// </summary>
		private static readonly List<string> reservedDeletionFiles = new List<string>();

		/// <summary>
		/// フレームワーク終了時に削除するファイル・フォルダ
		/// </summary>
		private static readonly List<string> reservedDeletionFilesAtFinish = new List<string>();

		/// <summary>
		/// 各コンポーネントの名前（プロパティ product.registry.componentkey.&lt;名前&gt; のキーになる）
		/// </summary>
		private static readonly KeyValuePair<NcComponent, string>[] componentNames = new KeyValuePair<NcComponent, string>[]
		{
			new KeyValuePair<NcComponent, string>(NcComponent.MainProgram, "MainProgram"),
			new KeyValuePair<NcComponent, string>(NcComponent.Server, "Server"),
			new KeyValuePair<NcComponent, string>(NcComponent.Console, "Console"),
			new KeyValuePair<NcComponent, string>(NcComponent.Agent, "Agent"),
			new KeyValuePair<NcComponent, string>(NcComponent.Manual, "Manual"),
			new KeyValuePair<NcComponent, string>(NcComponent.AppPacking, "AppPacking"),
			new KeyValuePair<NcComponent, string>(NcComponent.Tool, "Tool"),
			new KeyValuePair<NcComponent, string>(NcComponent.SroAgent, "SroAgent"),
			new KeyValuePair<NcComponent, string>(NcComponent.SroConsole, "SroConsole"),
			new KeyValuePair<NcComponent, string>(NcComponent.SroServer, "SroServer"),
			new KeyValuePair<NcComponent, string>(NcComponent.QuickUpdate, "QuickUpdate"),
			new KeyValuePair<NcComponent, string>(NcComponent.QupAgent, "QupAgent"),
			new KeyValuePair<NcComponent, string>(NcComponent.QupServer, "QupServer"),
			new KeyValuePair<NcComponent, string>(NcComponent.INetSecAgent, "INetSecAgent"),
			new KeyValuePair<NcComponent, string>(NcComponent.SkCoopAgent, "SkCoopAgent"),
			new KeyValuePair<NcComponent, string>(NcComponent.LLConsole, "LLConsole"),
		};

		#region 起動・終了

		/// <summary>
		/// インストールパスを指定してフレームワークを起動します。
		/// </summary>
		/// <param name="ncc">起動するコンポーネント</param>
		/// <param name="mode">起動モード</param>
		/// <param name="path">インストールパス（null の場合はプログラムのフォルダから探す）</param>
		public static void Startup(NcComponent ncc, StartupModeType mode, string path)
		{
			Startup(ncc, mode, path, null);
		}

		/// <summary>
		/// インストールパスとテナントIDを指定してフレームワークを起動します。
		/// 既に起動している場合は何もしません。
		/// </summary>
		/// <param name="ncc">起動するコンポーネント</param>
		/// <param name="mode">起動モード</param>
		/// <param name="path">インストールパス（null の場合はプログラムのフォルダから探す）</param>
		/// <param name="tenantId">テナントID（null の場合はテナントなし）</param>
		public static void Startup(NcComponent ncc, StartupModeType mode, string path, string tenantId)
		{
			lock (startupLock)
			{
				if (isRunning)
				{
					return;
				}

				startupTime = DateTime.Now;
				mycomponent = ncc;
				startupMode = mode;
				try
				{
					// 起動時点のメモリ情報（ホストによっては取得できない値がある。その場合は GetNcRuntimeInfo で再取得する）
					runtimeInfo = new NcRuntimeInfo(ncc);
				}
				catch (Exception ex)
				{
					runtimeInfo = null;
					NcUtilLogger.Trace(null, "NFW: NcRuntimeInfo is not available: {0} {1}", StringUtil.GetClassName(ex), ex.Message);
				}

				// 製品プロパティ（pdgrd）: 以降の初期化はすべてこのプロパティに依存する
				NcProperty.InitializePhase1(ncc, path);
				systemDebugMode = NcProperty.HasProperty("System.DebugMode") && StringUtil.ToBool(NcProperty.GetProperty("System.DebugMode"));
				validComponentRegistry = CheckComponentRegistry(ncc, tenantId);

				// 実行環境（インストールパス、Envフォルダ、レジストリキー）
				NcEnvironment.Initialize(ncc, tenantId, path);

				// 基本プロパティ（pdpty）、Carnival、テーラリング
				NcProperty.InitializePhase2();
				NcProperty.InitializePhase3();
				if (NcEnvironment.IsTailorEnabled())
				{
					NcProperty.InitializePhase4();
				}

				// ログ出力
				NcLogger.Initialize();
				MethodBase mb = MethodBase.GetCurrentMethod();
				NcLogger.Trace(mb, "[NcCom] NcManager Startup: Component={0}, Mode={1}, Path={2}, Tenant={3}, ValidRegistry={4}",
					GetComponentName(ncc), mode, path, tenantId, validComponentRegistry);

				try
				{
					// カルチャ、メッセージ、ポリシー
					NcCultureInfo.InitializePhase1();
					NcMessage.Initialize();
					NcPolicy.Initialize();
					NcCultureInfo.InitializePhase2();

					// スレッド、イベント
					NcThreadManager.Initialize();
					NcEventManager.Initialize();

					// 管理用フォルダ（ProgramData, Env, Trace, Temp）
					NcManagementSupporter.Configuration();

					// 運用ログ
					NcOpeLogger.Initialize();

					// 監視
					NcMonitorManager.Initialize();
				}
				catch (Exception ex)
				{
					NcLogger.Error(mb, "[NcCom] フレームワークの初期化に失敗しました：{0} {1}", StringUtil.GetClassName(ex), ex.Message);
					// 起動済みの機構を止めて、再度の起動（NbServiceProgram の再試行）に備える
					try
					{
						NcMonitorManager.Finish();
					}
					catch (Exception)
					{
					}
					NcOpeLogger.Finish();
					NcLogger.Finish();
					throw;
				}

				isRunning = true;

				if (NcLogger.ValidTrace() && runtimeInfo != null)
				{
					NcManagementSupporter.ReportSystemInformation(false);
				}
				NcLogger.Information(mb, "[NcCom] フレームワークを起動しました。({0})", GetComponentName(ncc));
			}
		}

		/// <summary>
		/// テナントIDを指定してフレームワークを起動します。インストールパスはプログラムのフォルダから探します。
		/// </summary>
		public static void StartupTid(NcComponent ncc, StartupModeType mode, string tenantId)
		{
			Startup(ncc, mode, null, tenantId);
		}

		/// <summary>
		/// フレームワークを終了します。起動していない場合は何もしません。
		/// </summary>
		public static void Finish()
		{
			lock (startupLock)
			{
				if (!isRunning)
				{
					return;
				}
				MethodBase mb = MethodBase.GetCurrentMethod();

				try
				{
					NcMonitorManager.Finish();
				}
				catch (Exception ex)
				{
					NcLogger.Warning(mb, "[NcCom] 監視処理の終了に失敗：{0} {1}", StringUtil.GetClassName(ex), ex.Message);
				}

				FinishReservations();

				NcLogger.Information(mb, "[NcCom] フレームワークを終了します。({0})", GetComponentName());
				isRunning = false;

				NcOpeLogger.Finish();
				NcLogger.Finish();
			}
		}

		/// <summary>
		/// 終了時に削除を予約されたファイル・フォルダを削除します。
		/// </summary>
		public static void FinishReservations()
		{
			RunDeleteFileOfReservedList();

			string[] targets;
			lock (reservedDeletionFilesAtFinish)
			{
				targets = reservedDeletionFilesAtFinish.ToArray();
				reservedDeletionFilesAtFinish.Clear();
			}
			foreach (string path in targets)
			{
				if (!DeletePath(path))
				{
					// 削除できなかったものは監視処理で再度削除を試みる
					ReservedDeletionFile(path);
				}
			}
		}

		/// <summary>
		/// フレームワークが起動しているかどうか
		/// </summary>
		public static bool IsRunning()
		{
			return isRunning;
		}

		#endregion

		#region 起動情報

		/// <summary>
		/// 起動モード
		/// </summary>
		public static StartupModeType StartupMode
		{
			get { return startupMode; }
		}

		/// <summary>
		/// インストール中の起動かどうか
		/// </summary>
		public static bool IsStartupModeInstalling
		{
			get { return startupMode == StartupModeType.Installing; }
		}

		/// <summary>
		/// システムデバッグモードかどうか（製品プロパティ System.DebugMode）
		/// </summary>
		public static bool IsSystemDebugMode
		{
			get { return systemDebugMode; }
		}

		/// <summary>
		/// 起動中のコンポーネント
		/// </summary>
		public static NcComponent RunComponent
		{
			get { return mycomponent; }
		}

		public static bool IsRunAgentComponent
		{
			get { return (mycomponent & NcComponent.Agent) != 0; }
		}

		public static bool IsRunConsoleComponent
		{
			get { return (mycomponent & NcComponent.Console) != 0; }
		}

		public static bool IsRunServerComponent
		{
			get { return (mycomponent & NcComponent.Server) != 0; }
		}

		public static bool IsRunMainProgramComponent
		{
			get { return (mycomponent & NcComponent.MainProgram) != 0; }
		}

		public static bool IsRunToolComponent
		{
			get { return (mycomponent & NcComponent.Tool) != 0; }
		}

		public static bool IsRunSkCoopAgentComponent
		{
			get { return (mycomponent & NcComponent.SkCoopAgent) != 0; }
		}

		public static bool IsRunINetSecAgentComponent
		{
			get { return (mycomponent & NcComponent.INetSecAgent) != 0; }
		}

		/// <summary>
		/// コンポーネントのレジストリ（HKLM\&lt;basekey&gt;[\&lt;tenant&gt;]\&lt;componentkey&gt; の InstallPath）が有効かどうか。
		/// 有効な場合、インストールパスとデータパスはレジストリから取得する。
		/// </summary>
		public static bool IsValidComponentRegistry
		{
			get { return validComponentRegistry; }
		}

		public static bool IsNotValidComponentRegistry
		{
			get { return !validComponentRegistry; }
		}

		/// <summary>
		/// 起動中のコンポーネント名を返します。
		/// </summary>
		public static string GetComponentName()
		{
			return GetComponentName(mycomponent);
		}

		/// <summary>
		/// コンポーネント名を返します。複数のコンポーネントを含む場合は "," で連結します。
		/// </summary>
		public static string GetComponentName(NcComponent ncc)
		{
			List<string> names = new List<string>();
			foreach (KeyValuePair<NcComponent, string> p in componentNames)
			{
				if (ncc == p.Key)
				{
					return p.Value;
				}
				if ((ncc & p.Key) == p.Key)
				{
					names.Add(p.Value);
				}
			}
			if (names.Count == 0)
			{
				return "None";
			}
			return string.Join(",", names.ToArray());
		}

		/// <summary>
		/// フレームワークの起動時刻
		/// </summary>
		public static DateTime GetStartupTime()
		{
			return startupTime;
		}

		/// <summary>
		/// 起動時点の実行情報
		/// </summary>
		public static NcRuntimeInfo GetNcRuntimeInfo()
		{
			if (runtimeInfo == null)
			{
				runtimeInfo = new NcRuntimeInfo(mycomponent);
			}
			return runtimeInfo;
		}

		/// <summary>
		/// ログ出力制御コード（<see cref="LogManager.LogManagementCode"/>）
		/// </summary>
		public static int LoggingControlMode
		{
			get { return NcLogger.LogManagementCode; }
			set { NcLogger.LogManagementCode = value; }
		}

		private static bool CheckComponentRegistry(NcComponent ncc, string tenantId)
		{
			try
			{
				if (!NcProperty.HasProperty("product.registry.basekey")
					|| !NcProperty.HasProperty("product.registry.componentkey." + GetComponentName(ncc)))
				{
					return false;
				}
				string basekey = NcProperty.GetProperty("product.registry.basekey");
				string comkey = NcProperty.GetProperty("product.registry.componentkey." + GetComponentName(ncc));
				if (String.IsNullOrEmpty(basekey) || String.IsNullOrEmpty(comkey) || comkey == "@")
				{
					return false;
				}
				string key;
				if (!String.IsNullOrEmpty(tenantId))
				{
					key = RegistryUtil.Combine(RegistryUtil.Combine(basekey, tenantId), comkey);
				}
				else if (NcEnvironment.IsOfflineEnvironment())
				{
					key = string.Format(@"{0}\OfflineAgent", basekey);
				}
				else
				{
					key = RegistryUtil.Combine(basekey, comkey);
				}
				return !String.IsNullOrEmpty(RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, key, "InstallPath"));
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

		#region スレッド・インスタンス生成

		/// <summary>
		/// カルチャを設定したスレッドを起動します。
		/// </summary>
		public static Thread RunThread(string name, ThreadStart ts)
		{
			return NcThreadManager.RunThread(name, ts);
		}

		/// <summary>
		/// カルチャを設定したスレッドを引数付きで起動します。
		/// </summary>
		public static Thread RunThread(string name, ParameterizedThreadStart ts, object obj)
		{
			return NcThreadManager.RunThread(name, ts, obj);
		}

		/// <summary>
		/// クラス名（完全名）からインスタンスを生成します。
		/// </summary>
		public static object NewInstance(string className)
		{
			return ReflectionUtil.CreateInstance(className);
		}

		/// <summary>
		/// モジュール名（"BzCommon.dll" など）とクラス名からインスタンスを生成します。
		/// 既にロードされているアセンブリ、インストールパス、プログラムのフォルダの順に探します。
		/// </summary>
		public static object NewInstance(string moduleName, string className)
		{
			// 既にロード済みのアセンブリ（参照されているモジュール）はそのまま使う
			Assembly loaded = FindLoadedAssembly(moduleName);
			if (loaded != null)
			{
				Type t = loaded.GetType(className, false);
				if (t != null)
				{
					return ReflectionUtil.CreateInstance(t);
				}
			}

			// ReflectionUtil が探す場所（インストールパスまたはカレント）にあればそのまま
			if (Path.IsPathRooted(moduleName)
				|| (ReflectionUtil.IsPriorityInstallPath && FileUtil.ExistFile(FileUtil.JoinPathName(NcEnvironment.InstallDirectoryPathName, moduleName)))
				|| (!ReflectionUtil.IsPriorityInstallPath && FileUtil.ExistFile(moduleName)))
			{
				return ReflectionUtil.CreateInstance(moduleName, className);
			}

			// プログラムのフォルダにあるモジュール
			foreach (string dir in new string[] { AppDomain.CurrentDomain.BaseDirectory, Path.GetDirectoryName(typeof(NcManager).Assembly.Location) })
			{
				if (String.IsNullOrEmpty(dir))
				{
					continue;
				}
				string fpath = Path.Combine(dir, Path.GetFileName(moduleName));
				if (File.Exists(fpath))
				{
					Assembly asm = Assembly.LoadFrom(fpath);
					return ReflectionUtil.CreateInstance(asm.GetType(className, true));
				}
			}
			return ReflectionUtil.CreateInstance(moduleName, className);
		}

		private static Assembly FindLoadedAssembly(string moduleName)
		{
			string name = Path.GetFileNameWithoutExtension(moduleName);
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (String.Equals(asm.GetName().Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return asm;
				}
			}
			return null;
		}

		#endregion

		#region 削除予約

		/// <summary>
		/// ファイルの削除を予約します。監視処理とフレームワーク終了時に削除を試みます。
		/// </summary>
		public static void ReservedDeletionFile(string path)
		{
			if (String.IsNullOrEmpty(path))
			{
				return;
			}
			lock (reservedDeletionFiles)
			{
				if (!reservedDeletionFiles.Contains(path))
				{
					reservedDeletionFiles.Add(path);
				}
			}
		}

		/// <summary>
		/// ファイルまたはフォルダの削除をフレームワーク終了時に予約します。
		/// </summary>
		public static void ReservedDeletionFileWithFwFinishTiming(string path)
		{
			if (String.IsNullOrEmpty(path))
			{
				return;
			}
			lock (reservedDeletionFilesAtFinish)
			{
				if (!reservedDeletionFilesAtFinish.Contains(path))
				{
					reservedDeletionFilesAtFinish.Add(path);
				}
			}
		}

		/// <summary>
		/// 削除予約中のファイル数
		/// </summary>
		public static uint GetCountOfReservedDeletionFile()
		{
			lock (reservedDeletionFiles)
			{
				return (uint)reservedDeletionFiles.Count;
			}
		}

		/// <summary>
		/// 削除予約中のファイルを削除します。削除できなかったファイルは予約に残します。
		/// </summary>
		public static void RunDeleteFileOfReservedList()
		{
			string[] targets;
			lock (reservedDeletionFiles)
			{
				targets = reservedDeletionFiles.ToArray();
			}
			foreach (string path in targets)
			{
				if (DeletePath(path))
				{
					lock (reservedDeletionFiles)
					{
						reservedDeletionFiles.Remove(path);
					}
				}
			}
		}

		/// <summary>
		/// ファイルまたはフォルダ（配下を含む）を削除します。存在しない場合も削除済みとします。
		/// </summary>
		private static bool DeletePath(string path)
		{
			try
			{
				if (Directory.Exists(path))
				{
					Directory.Delete(path, true);
				}
				else if (File.Exists(path))
				{
					File.SetAttributes(path, FileAttributes.Normal);
					File.Delete(path);
				}
				return true;
			}
			catch (Exception ex)
			{
				NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcCom] 削除予約ファイルを削除できません：{0} {1} {2}", path, StringUtil.GetClassName(ex), ex.Message);
				return false;
			}
		}

		#endregion

		#region イベントログ

		/// <summary>
		/// Windowsイベントログにエラーを出力します（ログ出力機構の異常通知用）。
		/// </summary>
		public static void SendErrorEventLog(string message)
		{
			SendErrorEventLog(message, null);
		}

		/// <summary>
		/// Windowsイベントログにエラーと例外の内容を出力します（ログ出力機構の異常通知用）。
		/// </summary>
		public static void SendErrorEventLog(string message, Exception ex)
		{
			string text = message;
			if (ex != null)
			{
				text = string.Format("{0}\n{1}: {2}\n{3}", message, StringUtil.GetClassName(ex), ex.Message, ex.StackTrace);
			}
			EventLogUtil.WriteEventLog(NcEnvironment.AppProgramName, text, EventLogEntryType.Error);
		}

		#endregion
	}
}
