/*
 * Runs one security diagnosis of the PC as a BzAppProgram, whose RunProcess drives
 * ExecutePreProcess, ExecuteProcess and ExecuteDispose. A SecurityCollectManager loads the config,
 * initialises the policy and collects machine-side status, while an IRemoteSecurityCollector proxy
 * in the user's session shows progress, launches checkers and collects user-side status.
 * SecurityCheckWindows turns the gathered inventory into result XMLs, and an optional Renkei.xml
 * category is merged in. Results are then saved under the offline inventory folder or saved and
 * uploaded online, followed by warning-file, shortcut-icon and agent-update handling. Fields set
 * in early steps, above all remoteSecurityCollector and securityNotify, steer every later step, so
 * the call order matters.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Threading;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices.AccountManagement;
using Melvato.BzProduct;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Functional.SecurityCheck.Exceptions;
using Melvato.BzProduct.Process.Agent;
using static Melvato.BzProduct.Process.Agent.BlibDataManger;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Microsoft.Win32;

using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using Melvato.Util.IO;
using Melvato.Util.Filter;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
	/// <summary>
	/// Holds all per-run state in instance fields: the duplicate-run mutex, the remote proxy, the
	/// agent session and control, the progress total, the temp folder for the antivirus files and
	/// the notification flags. Main creates one instance and runs it once.
	/// </summary>
	class BzSecClient : BzAppProgram
	{
		#region ヘルプ引数
		/// <summary>
		/// オフライン実行
		/// </summary>
		private const string ARGUMENT_OFFLINE = "Offline";
		/// <summary>
		/// ポリシーID
		/// </summary>
		private const string ARGUMENT_POLICY_ID = "PolicyId";
		/// <summary>
		/// ポリシーバージョン
		/// </summary>
		private const string ARGUMENT_POLICY_VERSION = "PolicyVersion";
		/// <summary>
		/// バックグラウンド
		/// </summary>
		private const string ARGUMENT_SCHEDULE = "Schedule";
		/// <summary>
		/// 詳細表示
		/// </summary>
		private const string ARGUMENT_SHOW_DETAIL = "ShowDetail";
		/// <summary>
		/// セッションID
		/// </summary>
		private const string ARGUMENT_SESSIONID = "SessionID";
		/// <summary>
		/// PNaviQの起動フラグ
		/// </summary>
		private const string ARGUMENT_PNAVIQCOOP = "inssc";
		#endregion

		/// <summary>
		/// Mutexオブジェクト名称の定義
		/// </summary>
		private const string MUTEX_NAME = @"Global\BzSecClient";

		/// <summary>
		/// 二重に動かないようにするためのMutexオブジェクト
		/// <remarks>root権限のユーザーが実行した場合に、
		/// アカウントが異なるため二重起動を検知できないことを回避するため、
		/// NcSingleAppProgramでは、Environment.UserNameの値を使用するようになっているが、
		/// その機能が存在するNebulaClassLibraryのバージョンに移行できないため
		/// こちらでMutexオブジェクトを用意した。</remarks>
		/// </summary>
		private Mutex mutex = null;

		/// <summary>
		/// リモートインターフェースオブジェクト
		/// </summary>
		private IRemoteSecurityCollector remoteSecurityCollector = null;

		/// <summary>
		/// 実行する診断項目数
		/// </summary>
		private int progressCount;

		/// <summary>
		/// エージェントのセッション
		/// </summary>
		private BzAgentSession agentSession;

		/// <summary>
		/// エージェントの制御
		/// </summary>
		private AgentLocalControl agentLocalControl;

		/// <summary>
		/// Sophosファイルデータ格納フォルダ
		/// </summary>
		private String tempSophosDir = String.Empty;

		/// <summary>
		/// ウイルス対策ソフトの判定が有効かどうか  true:有効
		/// </summary>
		private bool virusScanVild = false;

		/// <summary>
		/// PNaviQの実行有無 true：実行
		/// </summary>
		private bool cooperationFlag1 = false;


		/// <summary>
		/// 管理者資格情報のユーザを使用したリモートインターフェースオブジェクトの取得時に使用する。
		/// </summary>
		private FakeUserExecuter fakeUserExecuter = null;

		#region OS種別
		/// <summary>
		/// BizファミリーのProductIDを取得
		/// </summary>
		private const int PRODUCTID_EDU = 208;

		/// <summary>
		/// IC-21ファミリーのProductIDを取得
		/// </summary>
		private const int PRODUCTID_OLD = 0;
		#endregion

		#region All IC21
		/// <summary>旧形式(pcodes.dat)のPCode:不正な値の場合</summary>
		private const int OLD_PCODE_DEFAULTCODE = -999;
		/// <summary>旧形式(pcodes.dat)のType:通常版(Windows WP対応などほかのフラグが入っているときにも使われる）</summary>
		private const int TYPE_IC21_STANDARD = 70;
		#endregion

		#region メールソフトウェア診断
		/// <summary>
		/// バージョンチェック用ウィルスソフト名(シールドメールチェッカー)
		/// </summary>
		private const string KEY_VERSION_CHECK_SHMC = "SHieldMailChecker";
		#endregion

		/// <summary>
		/// 結果ファイルパス
		/// </summary>
		private const string RST_PATH = @"Pref\Smart\Rst";
		/// <summary>
		/// オンライン時のウイルス対策ソフト診断結果ファイル名
		/// </summary>
		private const string RST_FILE_SAVLASTSCAN_ONLINE = @"SpSecSavLastScan.rst";
		/// <summary>
		/// オフライン時のウイルス対策ソフト診断結果ファイル名
		/// </summary>
		private const string RST_FILE_SAVLASTSCAN_OFFLINE = @"SpSecSavLastScan_Offline.rst";

		/// <summary>
		/// True means progress, error dialogs, warning files and agent updates are handled for the
		/// user. ExecuteProcess sets it to true; ExecuteSecurityCheck clears it for a silent policy
		/// unless the show-detail and CooperationFlag1 case applies, and a successful fake-user
		/// proxy also clears it.
		/// </summary>
		private bool securityNotify { get; set; }

		/// <summary>
		/// アプリケーションプログラムのメイン処理。
		/// </summary>
		/// <param name="args">コマンドライン引数</param>
		[STAThread]
		static void Main(string[] args) {
			// RunProcess belongs to the base class and calls the overrides below; ProgramExitCode
			// set in this class is what the process reports.
			new BzSecClient().RunProcess( args );
		}

		/// <summary>
		/// プログラムパラメータを返却します。
		/// </summary>
		/// <returns>プログラムパラメータ</returns>
		protected override AppProgramParameter GetAppProgramParameter() {
			// SingleExecution stays false because duplicate runs are caught by this class's own
			// global mutex in IsAlreadyRunning, not by the base class.
			AppProgramParameter programParam = new AppProgramParameter();
			programParam.ProgramName = "BzSecClient";
			programParam.ProgramFunctionName = "セキュリティ情報収集";
			programParam.IsUsageHelp = false;
			programParam.SingleExecution = false;

			return programParam;
		}

		/// <summary>
		/// NcComponentを取得します。
		/// </summary>
		/// <returns>NcComponent。</returns>
		protected override NcComponent GetNcComponent() {
			// The component that is reported depends on whether the installation is an offline
			// environment, which is checked separately from the /offline argument that IsOffline
			// reads.
			if (SecurityCollectManager.IsOfflineEnvironment()) {
				return NcComponent.W_COMPONENT_SPTOOL;
			} else {
				return NcComponent.W_COMPONENT_BIZSTATION;
			}
		}

		/// <summary>
		/// 運用モードを返却します。引数を必要としていない場合は
		/// NO_ARGUMENTを返却してください。
		/// </summary>
		/// <returns>運用モード</returns>
		protected override NbAppProgram.RunMode GetRunMode() {
			// NO_ARGUMENT is returned even though AddArgument registers options; the options are
			// still read later through argSupporter.
			return NbAppProgram.RunMode.NO_ARGUMENT;
		}

		/// <summary>
		/// Argumentを使用する場合はoverrideされたメソッド内でArgumentを追加してください。
		/// </summary>
		/// <param name="argSupporter">Argument登録用オブジェクト</param>
		protected override void AddArgument(ArgumentSupporter argSupporter) {
			base.AddArgument(argSupporter);
			// /offline, /policyid, /policyversion, /sessionID and /inssc carry a value read with
			// GetOptionValue, while /sche and /showdetail are bare flags tested with CheckOption.
			argSupporter.AddParameterWithValue(ARGUMENT_OFFLINE, "/offline");
			argSupporter.AddParameterWithValue(ARGUMENT_POLICY_ID, "/policyid");
			argSupporter.AddParameterWithValue(ARGUMENT_POLICY_VERSION, "/policyversion");
			argSupporter.AddParameterWithValue(ARGUMENT_SESSIONID, "/sessionID");
			argSupporter.AddParameter(ARGUMENT_SCHEDULE, "/sche");
			argSupporter.AddParameter(ARGUMENT_SHOW_DETAIL, "/showdetail");
			argSupporter.AddParameterWithValue(ARGUMENT_PNAVIQCOOP, "/inssc");
		}

		/// <summary>
		/// 実行メソッド（前処理はExecutePreProcess()で行われている）
		/// </summary>
		protected override void ExecuteProcess()
		{
			// Requires a device ID in the registry before diagnosing online; an /offline run skips
			// that requirement. Without an ID an online run ends with exit code 1 and no
			// diagnosis.
			String deviceId = String.Empty;

			// Resets to the notifying mode at the start of each run; later steps may turn it off.
			securityNotify = true;

			// Offline環境ではレジストリの「product.registry.basekey」\OfflineAgentの「DeviceID」に書かれているDeviceIDを取得
			if (SecurityCollectManager.IsOfflineEnvironment())
			{
				// An offline environment keeps its DeviceID under the product base key plus
				// OfflineAgent, while an online install keeps it under the application's base key.
				deviceId = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")), "DeviceID");
			}
			else
			{
				deviceId = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "DeviceID");
			}

			// DeviceIDが取得できる場合はExecuteProcessBody()実行
			if (IsOffline() || !String.IsNullOrEmpty(deviceId))
			{
				// Reached for any /offline run, even when the registry holds no device ID.
				ExecuteProcessBody();
			}
			// できない場合は失敗
			else
			{
				if (!IsOffline() && securityNotify)
				{
					String errmsg = String.Format("{0}\n\n", NcMessage.GetMessage("SEC-4129"));
					ShowErrorMessage(errmsg);
				}
				// Exit code 1 marks this failure to the caller of the process.
				ProgramExitCode = 1;
			}
		}

		/// <summary>
		/// BzSecCheckの実行関数
		/// </summary>
		private void ExecuteProcessBody()
		{
			// Obtains the proxy, runs the diagnosis and then does the online follow-up: the
			// SecResult.ini file, the optional QCoop step, the shortcut icon, the detail or alert
			// display and the warning file. Any exception from the diagnosis shows one error
			// message, sets exit code 1 and skips the follow-up.
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

			// May return null when no user component answers; every later use of the field checks
			// for null.
			remoteSecurityCollector = GetIRemoteSecurityCollector();

			// インベントリ、ソフトウェア情報の収集・解析
			var manager = new SecurityCollectManager();

			try
			{
				//アクセス権追加処理
				initRstFileAccessControl();

				//PNaviQ連携時のみ、事前に「Global\BZSECCLIENT.EXE-EXECDIAG」でMutexを作成する。
				//サウンドファイルが再生されなくなる問題を回避するため。
				Mutex mutex = null;
				// The /inssc value decides whether the named mutex is taken now, before the
				// diagnosis, and whether QCoop runs afterwards.
				bool isQCoop = IsEnableQCoop();
				if (isQCoop) {
					// Created with initial ownership, so this thread holds the mutex for the whole
					// diagnosis until the release below.
					mutex = new Mutex(true, "Global\\BZSECCLIENT.EXE-EXECDIAG");
				}
				// Fills manager.ResultXml, which the lines below read for the total result and the
				// execution time.
				ExecuteSecurityCheck(manager);
				//オンライン時は診断結果iniを作成し、PNaviQ連携を行う
				if (!IsOffline() && remoteSecurityCollector != null && !remoteSecurityCollector.IsSuspend()) {
					// The execution time is passed as a 14-digit year-to-second stamp made by the
					// yyyyMMddHHmmss format.
					MakeSecResultIni(manager.ResultXml.Common.TotalResult, manager.ResultXml.Common.ExecTime.ToString("yyyyMMddHHmmss"));
					if (isQCoop) {
						QCoop qcoop = new QCoop();
						// QCoop receives the manager by ref; a return other than QCRET_SUCCESS is
						// only logged and the run goes on.
						int ret = qcoop.ExecProcess(ref manager, isQCoop);
						if (ret != QCoop.QCRET_SUCCESS) {
							NcLogger.Error(mb, "QCoop::ExecProcess() fails.[{0}]", ret);
						}
						//Mutexを解放する
						if (mutex != null) {
							// ReleaseMutex works here because the same thread created the mutex
							// with ownership at the start of the try block.
							mutex.ReleaseMutex();
							mutex.Close();
						}
					}
				}
			}
			catch (Exception e)
			{
				// Catches every failure of the diagnosis, including the SecurityCollectException
				// thrown for a missing config or policy.
				NcLogger.Error(e);
				if (!IsOffline() && securityNotify)
				{
					// Message SEC-6191 is a format that receives message SEC-4111 and the
					// exception text.
					String errmsg = String.Format(NcMessage.GetMessage("SEC-6191"), NcMessage.GetMessage("SEC-4111"), e.Message);
					ShowErrorMessage(errmsg );
				}
				this.ProgramExitCode = 1;
				// Returning here skips the icon, detail and warning-file steps below, but the
				// finally block still runs.
				return;
			}
			finally
			{
			    // Runs on success, on failure and on the early return, so the progress dialog is
			    // hidden in each case.
			    if (remoteSecurityCollector != null)
			    {
			        remoteSecurityCollector.HideProgress();
			    }
			}

			if (remoteSecurityCollector != null && !remoteSecurityCollector.IsSuspend() && !IsOffline())
			{
				// cooperationFlag1 is set only by ExecuteSecurityCheck, when /showdetail is given
				// and CooperationFlag1 in the registry is 1; in that case this block is skipped.
				if (securityNotify && !cooperationFlag1) {
					// 結果ファイルの作成
					int resultCode = manager.ResultXml.Common.TotalResult;

					// Creates the shortcut icon through the user component for the total result
					// code.
					remoteSecurityCollector.CreateShortcutIcon(resultCode);
					// 詳細表示が指定されている場合は、詳細結果表示を行う
					if (argSupporter.CheckOption(ARGUMENT_SHOW_DETAIL))
					{
						// With /showdetail the confirm form is opened with the /recheck argument
						// instead of raising an alert.
						remoteSecurityCollector.ShowConfirmForm("/recheck" );
					}
					// 詳細表示が指定されていない場合はアラートアイコンを特権アカウント側で作成する
					else if(resultCode == (int)BzSecCommonDefine.ResultCode.WARN)
					{
						// Without /showdetail an alert is raised only when the total result equals
						// ResultCode.WARN.
						remoteSecurityCollector.NotifySecurityError();
					}
					//警告ファイルの制御
					CtrlWarningFile(resultCode, manager);
				}

				// fakeUserExecuter stays non-null only when GetIRemoteSecurityCollectorByFakeUser
				// obtained a proxy for a scheduled run.
				if (fakeUserExecuter != null)
				{
					int resultCode = manager.ResultXml.Common.TotalResult;
					// The icon for the result code is created through the proxy before the
					// executer is terminated.
					remoteSecurityCollector.CreateShortcutIcon(resultCode);

					// Called after the last use of the proxy in this method.
					fakeUserExecuter.Terminate();
				}
			}
		}

		/// <summary>PNaviQの実行フラグの状態を確認する</summary>
		/// <returns>PNaviQの実行フラグ trueの場合は実行可能</returns>
		private bool IsEnableQCoop()
		{
			// Gives true only when /inssc is present and its value parses as an unsigned integer
			// equal to 1. For example /inssc 1 gives true, while /inssc 2, /inssc -1 or a missing
			// value give false.
			bool isEnble = false;
			uint val = 0;
			if ( argSupporter.CheckOption( ARGUMENT_PNAVIQCOOP )
				&& uint.TryParse( argSupporter.GetOptionValue( ARGUMENT_PNAVIQCOOP ), out val ) ) {
				if ( val == 1 ) {
					isEnble = true;
				}
			}
			// The flag is logged each time so the chosen path can be seen in the log.
			NcLogger.Information( MethodBase.GetCurrentMethod(), "IsEnableQCoop() flg = {0}", isEnble );
			return isEnble;
		}

		/// <summary>
		/// SecResult.iniを作成
		/// </summary>
		private void MakeSecResultIni( int code, string endDateTime )
		{
			// Writes the result code, the end time, DeviceID, AssetNo and the machine name to
			// SecResult.ini under ProgramData; a failed save is only logged.
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

			// The file is ProgramData\Pref\CheckResult\SecResult.ini below the product's data
			// directory.
			var iniPath = Path.Combine(NcEnvironment.ProgramDataDirectoryPathName, @"Pref\CheckResult\SecResult.ini");
			// DeviceId and AssetNo are read from the registry again here, and ManageNumber
			// receives Environment.MachineName.
			var asset = new SecresultData() { Code = code, EndDateTime = endDateTime, DeviceId = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "DeviceID"), AssetNo = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "AssetNo"), ManageNumber = Environment.MachineName };

			// A failed save only writes an error log; the run continues.
			if (asset.SaveSecresultini(iniPath))
			{
				NcLogger.Information(mb, "{0} SaveSecresultini success.", mb.Name);
			}
			else {
				NcLogger.Error(mb, "{0} SaveSecresultini fails.[{1}]", mb.Name, iniPath);
			}
		}

		/// <summary>
		/// 警告画面を表示し続ける？
		/// </summary>
		/// <param name="resultCode">セキュリティチェック結果</param>
		/// <param name="manager">セキュリティ情報収集マネージャ</param>
		private void CtrlWarningFile(int resultCode, SecurityCollectManager manager)
		{
			// Creates or deletes the per-user .warn file and asks the user component to write or
			// delete its result-NG date, both depending on the result code and on policies.
			var mb = System.Reflection.MethodBase.GetCurrentMethod();

			//警告画面の診断結果ファイル名
			// FormMainWindow : checkResultFilename 「'ユーザー名'.warn」（空ファイル）
			var splittedStr = manager.InventryXml.CommonInventry.LogonUser.Split(new[] { '\\' });
			var warnFileShortName = string.Format("Pref\\{0}.warn", splittedStr[splittedStr.Length-1]);
			//警告ファイルのフルパス
			var warnFilePath = Path.Combine(NcEnvironment.ProgramDataDirectoryPathName, warnFileShortName);

		    NcLogger.Information(mb, "File Name:{0}", warnFilePath);
		    // The .warn file is kept only when the result equals WARN, the balloon-warning policy
		    // is off and the continue-to-display policy is on; in every other case it is deleted.
		    if (resultCode == (int)BzSecCommonDefine.ResultCode.WARN && 
                !BzManagePolicy.GetPolicyValueAsBool("SE_CM_SEC_WarningByBalloon") && BzManagePolicy.GetPolicyValueAsBool("SE_CM_SEC_WarningContinueToDisplay"))
			{
				NcLogger.Information(mb, "診断ＮＧかつ警告画面を表示し続ける設定である");
				try
				{
					//ファイルが存在しなければ
					if (!File.Exists(warnFilePath))
					{
						NcLogger.Information(mb, "Try create file: {0}", warnFilePath);

						// ファイル生成
						using (var sw = new StreamWriter(warnFilePath))
						{
							// The file content is a single newline; only its presence carries
							// meaning.
							sw.Write(string.Format("\n"));
							sw.Flush();
							sw.Close();
						}

						//アクセス権追加処理
						setAccessControl(warnFilePath);

						NcLogger.Information(mb, "Create Complete: {0}", warnFilePath);
					}
					else 
					{
						NcLogger.Information(mb, "Exists File: {0}", warnFilePath);
					}
				}
				catch (Exception e)
				{
					// A failure to create the file is logged and does not stop the run.
					NcLogger.WriteException(e);
				}
			}
			else
			{
				NcLogger.Information(mb, "診断ＮＧでないまたは警告画面を表示し続ける設定でない");

				// 診断結果ファイルが存在すれば削除
				try
				{
					// Deleting only when the file exists keeps the method quiet when no warning
					// was kept before.
					if (File.Exists(warnFilePath))
					{
						NcLogger.Information(mb, "Exists File, Try delete file: {0}", warnFilePath);

						System.IO.File.Delete(warnFilePath);

						NcLogger.Information(mb, "Delete Complete: {0}", warnFilePath);
					}
					else 
					{
						NcLogger.Information(mb, "Not Exists File: {0}", warnFilePath);
					}
				}
				catch (Exception e)
				{
					NcLogger.WriteException(e);
				}
			}

			// Defaults to false, so a missing or failing SE_CM_SEC_WarningResizing policy leads to
			// the delete branch.
			var isResizing = false;
			try
			{//ポリシーが落ちないように念の為try-cache
				isResizing = BzManagePolicy.GetPolicyValueAsBool("SE_CM_SEC_WarningResizing");
			}
			catch(Exception e)
			{
				NcLogger.Error(mb, "Not Exists Policy: SE_CM_SEC_WarningResizing.{0}", e.ToString());
			}
			// The result-NG date is written only for a WARN result with resizing on; any other
			// result deletes it.
			if (resultCode == (int)BzSecCommonDefine.ResultCode.WARN && isResizing)
			{
				//警告画面をサイズ変更するための処理
				remoteSecurityCollector.WriteResultNgDate();
			}
			else
			{
				remoteSecurityCollector.DeleteResultNgDate();
			}
		}

		/// <summary>
		/// メールソフトウェア情報の診断
		/// </summary>
		private void CheckShmc()
    {
      // Writes an embedded VBScript to the result folder, asks the user component to run it
      // through cscript.exe without a window, and deletes the script file in the finally block.
      // Nothing runs when the SE_SW_FOM_FOMC policy is not valid or no proxy exists.
      var mb = System.Reflection.MethodBase.GetCurrentMethod();
      NcLogger.Trace(mb, "CheckShmc Start");
      var tmpVbsFileFullName = string.Empty;
      // All errors are turned into a warning log, so this check never ends the diagnosis.
      try
      {
        if (!BzManagePolicy.IsValid("SE_SW_FOM_FOMC"))
        {
          NcLogger.Trace(mb, "メール誤送信対策ツールの情報収集を行いません");
          return;
        }

        NcLogger.Trace(mb, "メール誤送信対策ツールの情報収集を行います");
        if (this.remoteSecurityCollector != null)
        {
          // vbspクリプトファイル生成
          tmpVbsFileFullName = Path.Combine(BzSecEnvironment.GetRstPath(), "SHMC_Alerm.vbs");
          NcLogger.Trace(mb, "Create {0}", tmpVbsFileFullName);
          // The resource text is written in Shift_JIS and overwrites any older copy, since append
          // is false.
          using (var sw = new StreamWriter(tmpVbsFileFullName, false, Encoding.GetEncoding("shift_jis")))
          {
            sw.Write(Melvato.BzProduct.Functional.SecurityCheck.Properties.Resources.SHMC_Alarm);
            sw.Flush();
            sw.Close();
          }

          // vbspクリプト実行
          var formPath = FileUtil.JoinPathName(Environment.GetFolderPath(Environment.SpecialFolder.System), "cscript.exe");
          // The arguments are the quoted script path, the quoted result folder and the four quoted
          // lists built by GetCheckShmcArg.
          var formArg = $"\"{tmpVbsFileFullName}\" \"{BzSecEnvironment.GetRstPath()}\" {GetCheckShmcArg()}";
          NcLogger.Trace(mb, "cscript program={0}", formPath);
          NcLogger.Trace(mb, "vbscript program and arguments={0}", formArg);
          var launcher = new BzMPDicLauncher(0, formPath, formArg, true, true);
          var launcherList = new List<BzMPDicLauncher>();
          launcherList.Add(launcher);
          // The launch happens in the user's session through the proxy, not in this process.
          this.remoteSecurityCollector.KickLauncherNoWindow(launcherList);
        }
        else
        {
          NcLogger.Information(mb, "remoteSecurityCollector == null のため情報収集を行いませんでした。");
        }
      }
      catch (Exception e)
      {
        // メールソフトの診断がエラーになっても、セキュリティ診断結果にはNGという結果が出るだけとして例外エラーは出さないことにする。
        NcLogger.Warning(mb, "vbscriptによるメール誤送信対策ツールの情報収集に失敗：{0}", e.Message);
      }
      finally
      {
        // Runs on the early return as well, and deletes the script only if it was written.
        if (File.Exists(tmpVbsFileFullName))
        {
          NcLogger.Trace(mb, "Delete {0}", tmpVbsFileFullName);
          System.IO.File.Delete(tmpVbsFileFullName);
        }
      }

      NcLogger.Trace(mb, "CheckShmc End");
    }

    /// <summary>
    /// 自動実行診断項目パラメータ文字列を取得する
    /// </summary>
    /// <returns>自動実行診断項目パラメータ文字列</returns>
    private string GetCheckShmcArg()
    {
      // Builds the four quoted script arguments: the checked process list, the full process list,
      // the major-version flag and the version pairs. The same StringBuilder is reused, cleared by
      // setting Length to 0 before each list.
      var sb = new StringBuilder();

      // 診断リスト作成
      // 診断リスト(チェックされているもの)
      // チェックされていないものは以下にも入っているので診断OKとなる
      sb.Length = 0;
      // GetDicFOMCInfo(true) gives the checked entries; only entries with Valid set add their
      // TargetProcess. For example valid a.exe and b.exe give a.exe;b.exe.
      foreach (var info in BzManagePolicyDic.GetDicFOMCInfo(true))
      {
        if (info.Valid)
        {
          if (sb.Length > 0)
          {
            sb.Append(";");
          }
          sb.Append(info.TargetProcess);
        }
      }
      var lst_chk = sb.ToString();
      NcLogger.Trace(MethodBase.GetCurrentMethod(), "メール誤送信対策ツールの診断リスト(チェックされているもの)：{0}", lst_chk);

      // 診断リスト(チェック有無関係なく全部)
      sb.Length = 0;
      // GetDicFOMCInfo(false) gives every entry whether checked or not, joined with semicolons in
      // the same way.
      foreach (var info in BzManagePolicyDic.GetDicFOMCInfo(false))
      {
        if (info.Valid)
        {
          if (sb.Length > 0)
          {
            sb.Append(";");
          }
          sb.Append(info.TargetProcess);
        }
      }
      var lst_all = sb.ToString();
      NcLogger.Trace(MethodBase.GetCurrentMethod(), "メール誤送信対策ツールの診断リスト(チェック有無関係なく全部)：{0}", lst_all);

      // メジャーバージョンを比較するかのフラグ
      var majorVersionCheck = true;
      try
      {
        // If the policy is not defined the call throws and the catch keeps the value true.
        majorVersionCheck = BzManagePolicy.GetPolicyValueAsBool("SE_SW_FOM_FOMCMajorVersionCheck");
      }
      catch
      {
        NcLogger.Trace(MethodBase.GetCurrentMethod(), "ポリシーが未定義：{0}", "SE_SW_FOM_FOMCMajorVersionCheck");
        majorVersionCheck = true;
      }
      // Concatenating with an empty string turns the bool into True or False as the script
      // receives it.
      var fomc_major_check = "" + majorVersionCheck;
      NcLogger.Information(MethodBase.GetCurrentMethod(), "メール誤送信対策ツールのメジャーバージョンが上位の場合でも診断OKとするか：{0}", fomc_major_check);

      // メジャーバージョンが異なるかどうか判定用の辞書データ
      sb.Length = 0;
      var fomc_version = "";
      // The version data is read under /SecurityCheck/VersionCheck/SHieldMailChecker, node
      // ToMajor, attribute version.
      var node_key = string.Format("/SecurityCheck/VersionCheck/{0}", KEY_VERSION_CHECK_SHMC);
      var node_name = "ToMajor";
      var attr = "version";
      try
      {
        // Each key of the node data becomes one key=value pair, and the pairs are joined with
        // semicolons, as in k1=v1;k2=v2.
        foreach (var node in NcPolicy.GetNodeData(node_key, node_name, attr).Keys)
        {
          var str = NcPolicy.GetValue(node_key + "/" + node_name, attr, node);
          if (sb.Length > 0)
          {
            sb.Append(";");
          }
          sb.Append(node + "=" + str);
        }
        // Assigned only after the loop succeeds, so a policy error leaves an empty string.
        fomc_version = sb.ToString();
      }
      catch
      {
        NcLogger.Trace(MethodBase.GetCurrentMethod(), "ポリシーが未定義：policykey={0} policynode={1} policyattr={2}", node_key, node_name, attr);
      }
      NcLogger.Trace(MethodBase.GetCurrentMethod(), "メール誤送信対策ツールのメジャーバージョンが異なると判断するための情報：{0}", fomc_version);

      // Each value is wrapped in double quotes so an empty list still takes its own argument
      // position.
      return $"\"{lst_chk}\" \"{lst_all}\" \"{fomc_major_check}\" \"{fomc_version}\"";
    }

    /// <summary>
    /// セキュリティ診断の本処理。
    /// </summary>
    private void ExecuteSecurityCheck(SecurityCollectManager manager)
		{
			// Fails with SecurityCollectException for a missing config or policy, then collects
			// status through the proxy and the manager. It builds the results, merges the external
			// file and saves results offline, or saves, uploads and requests agent updates online.
			// A suspended diagnosis returns early and leaves the results unbuilt.
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

			// A false return from LoadConfigFile ends the diagnosis with message SEC-6263 through
			// the exception.
			if (!manager.LoadConfigFile())
			{
				throw new SecurityCollectException(NcMessage.GetMessage("SEC-6263"));
			}

			string ofileInventryDir = null;
			// An offline run takes the policy from arguments that ExecutePreProcess already
			// checked; an online run asks the local agent for it.
			if (this.IsOffline())
			{
				ofileInventryDir = argSupporter.GetOptionValue(ARGUMENT_OFFLINE);
				// ExecutePreProcess has already checked that the policy ID parses as an int, so
				// this parse succeeds.
				long PolicyId = int.Parse(argSupporter.GetOptionValue(ARGUMENT_POLICY_ID));
				string PolicyVersion = argSupporter.GetOptionValue(ARGUMENT_POLICY_VERSION);

				// InitializePolicy must run before any BzManagePolicy lookup below.
				manager.InitializePolicy(PolicyId, PolicyVersion);

				//ウイルス対策ソフトの判定が無効の場合、SophosFileのコピー処理をスキップ
				this.virusScanVild = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_CheckAntiVirus", "Valid");
				// Files are copied into Module\ProgramData\Temp\Sophos below the offline
				// directory, and the registry data file is written into the same folder.
				if (this.virusScanVild)
				{
					//ウイルス対策全般ポリシーが有効の場合のみ
					// SophosソフトのログファイルとタスクファイルをBIZセ・インベントリの下にコピー
					this.tempSophosDir = CopySophosFiles(FileUtil.JoinPathName(ofileInventryDir, "Module\\ProgramData"));

					//Sophosのレジストリを取得
					GetSophosRegistry(this.tempSophosDir);
				}
			}
			else
			{
				// The Boolean result is not checked here; a failed connection shows up in the next
				// call.
				SetAgentSession();
				this.agentLocalControl = new AgentLocalControl(agentSession);
				long policyId = 0;
				string policyVersion = "";
				// A false result ends the diagnosis with message SEC-6264 through the exception.
				if (!this.agentLocalControl.RL_GetManagePolicyInfo(ref policyId, ref policyVersion))
				{
					throw new SecurityCollectException(NcMessage.GetMessage("SEC-6264"));
				}

				manager.InitializePolicy(policyId, policyVersion);

				//ウイルス対策ソフトの判定が無効の場合、SophosFileのコピー処理をスキップ
				this.virusScanVild = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_CheckAntiVirus", "Valid");
				if (this.virusScanVild)
				{
					//ウイルス対策全般ポリシーが有効の場合のみ
				    var commonData = NcEnvironment.ProgramDataDirectoryPathName;
				    // Online, the temporary folder is Temp\Sophos below the product's ProgramData
				    // directory.
				    this.tempSophosDir = CopySophosFiles(commonData);

					//Sophosのレジストリを取得
					GetSophosRegistry(this.tempSophosDir);
				}
				// A scheduled run with no session proxy tries the registered fake user instead; on
				// success securityNotify becomes false.
				if (this.argSupporter.CheckOption(ARGUMENT_SCHEDULE) 
					&& this.remoteSecurityCollector == null)
				{
					// サービス インターフェースの取得
					this.remoteSecurityCollector = GetIRemoteSecurityCollectorByFakeUser();
				}
				if (this.remoteSecurityCollector != null)
				{
					// The old shortcut icon and any open warning or confirm form are removed
					// before a new diagnosis starts.
					remoteSecurityCollector.DeleteShortcutIcon();
					HideWarningForm();
					HideConfirmForm();
				}

				//サイレント実行かどうか
				if (!manager.GetSecurityCheckNotifyPolicy())
				{
					//PNaviQ連携に対応したので、CooprationFlag1が1ならポリシー記載に関わらず、非サイレントで動かすようにした。
					uint isCooperationFlag=0;
					// CooperationFlag1 is read only when the value exists; otherwise it counts as
					// 0.
					if (RegistryUtil.Exists( RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "CooperationFlag1" ) ) {
						isCooperationFlag=RegistryUtil.GetDword( RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "CooperationFlag1" );
						NcLogger.Information( mb, "Check CooperationFlag1 = {0}", isCooperationFlag );
					}
					// Even under a silent policy, /showdetail together with CooperationFlag1 equal
					// to 1 keeps notification on and sets cooperationFlag1.
					if ( argSupporter.CheckOption(ARGUMENT_SHOW_DETAIL) && isCooperationFlag==1) {
						NcLogger.Information( mb, "CooprationFlag1が1のため、非サイレントとして実行します。" );
						cooperationFlag1 = true;
						securityNotify = true;
					}
					else {
						// With a silent policy in every other case, progress, dialogs and agent
						// updates are skipped.
						securityNotify = false;
					}
				}
			}

			// The checker list for the first phase, GetUserDicLauncherList(false), is started
			// before collection begins.
			if (this.remoteSecurityCollector != null)
			{
				//診断器
				this.remoteSecurityCollector.KickLauncher( BzManagePolicy.GetUserDicLauncherList(false));
				// 連携結果ファイルを削除
				DeleteGaibuRenkeiFile();
			}

			// ツール診断以外の項目
			this.progressCount = manager.GetCheckItemCount();

			//診断開始時間の取得
			var startTime = DateTime.Now;

            // Stays null when no proxy exists, and then the manager keeps its own inventory.
            InventryXml inventoryXml = null;
            //BzSecUserと通信できる場合
            if (this.remoteSecurityCollector != null)
            {
                // BzSecUserでの診断器起動
                NcLogger.Trace(mb, "BzSecUserでの収集開始");

                //パスワード情報を収集する際のみ初期設定
                var isIDPass = BzManagePolicy.IsValid("SE_PW_LOG_CheckLogonPassword");

                // Stays false when the password policy is off, so no unlock is tried below.
                bool isAccountLockedOut = false;
                if (isIDPass)
                {
                    // Records whether the account was already locked before collection, so only a
                    // lock raised during this run is undone.
                    isAccountLockedOut = IsAccountLockedOut();
                }

                // A scheduled run shows progress outside the task tray; an interactive run uses
                // the tray.
                var isTaskTray = !this.argSupporter.CheckOption(ARGUMENT_SCHEDULE);
                if (IsOffline() || securityNotify)
                {
                    // ShowProgress receives the policy ID parsed from its string form together
                    // with the policy name and version.
                    remoteSecurityCollector.ShowProgress(int.Parse(BzManagePolicy.GetPolicyInfoID()), BzManagePolicy.GetPolicyInfoName(), BzManagePolicy.GetPolicyInfoVersion(), isTaskTray);
                }
                // A null inventory from the user component leaves manager.InventryXml unchanged.
                inventoryXml = this.remoteSecurityCollector.CollectSecurityStatus(manager.ConfigXml, manager.PolicyId, manager.PolicyVersion);
                if (inventoryXml != null)
                {
                    manager.InventryXml = inventoryXml;
                }

                //診断前にロックされておらず、今回の診断でロックされた場合はアンロックする
                if (isIDPass && !isAccountLockedOut)
                {
                    // Reads the current bad logon count and passes it to
                    // BackupLockSettingManager.LockoutCheck.
                    UnlockUserLockout();
                }

                //メールソフトウェア情報の診断
                CheckShmc();

                // Reached only when a proxy existed; without one, AppendNotLogonError is called
                // instead.
                NcLogger.Trace(mb, "BzSecUserでの収集終了");
            }
            else
            {
                // Records in the manager that no user session could be reached.
                manager.AppendNotLogonError();
            }

		    // Progress updates are passed only when something is shown; the last Boolean differs
		    // between offline and online runs.
		    if (IsOffline() || securityNotify)
		    {
		        if (IsOffline())
		        {
		            manager.CollectSecurityStatus(false, new SecurityCollectManager.SecurityCheckProgressDelegate(UpdateProgress), true, remoteSecurityCollector);
		        }
		        else
		        {
		            manager.CollectSecurityStatus(false, new SecurityCollectManager.SecurityCheckProgressDelegate(UpdateProgress), false, remoteSecurityCollector);
		        }
		    }
		    else
		    {
		        // The silent path calls the two-argument overload with no progress delegate.
		        manager.CollectSecurityStatus(false, null);
		    }

		    // A suspended diagnosis returns here, so no results are built; ExecuteProcessBody's
		    // finally still hides the progress.
		    if (this.remoteSecurityCollector != null && this.remoteSecurityCollector.IsSuspend())
		    {
		        NcLogger.Information(mb, "セキュリティ診断が中断されているため、診断を実行しない");
		        return;
		    }

            if (IsOffline() || securityNotify)
			{
				// Progress is set two steps short of progressCount; for example with 20 items it
				// shows 18/20, or 90.
				UpdateProgress( NcMessage.GetMessage( "SEC-6192" ), String.Empty, this.progressCount - 2 );
			}

			/*システム診断*/
			var checker = new SecurityCheckWindows();
			// Agentアップデート用の判定結果
			var agentAlarmResultList = new List<SECURITY_UPDATE_PRODUCT>();
			// The alarm level and the antivirus list both come from the policy dictionary for
			// CheckExecute.
			var alarmLevel = BzManagePolicyDic.GetAlarmLevel();
			var antivirusInfoList = BzManagePolicyDic.GetDicAntiVirusInfo(true);

			//自動アップデート対象のウイルス対策製品
			var antivirusInfoListWrapper = new List<BzMPDicAntiVirusInfo>();

            // Only products with AutoUpdate set go to CheckExecute; a null list leaves the
            // filtered list empty.
            if (antivirusInfoList != null)
			{
				foreach (var antivirusInfo in antivirusInfoList)
				{
                    if (antivirusInfo.AutoUpdate)
				    {
						antivirusInfoListWrapper.Add(antivirusInfo);
						NcLogger.Trace(mb, "自動アップデート対象 製品名:{0}", antivirusInfo.ProductName);
				    }
				    else
				    {
						NcLogger.Trace(mb, "自動アップデート対象外 製品名:{0}", antivirusInfo.ProductName);
					}
				}
			}
			else 
			{
				NcLogger.Warning(mb, "辞書からの自動アップデート対象取得に失敗しました。");
			}


			// 診断結果作成
			checker.CheckExecute(manager.InventryXml, alarmLevel, antivirusInfoListWrapper, ref agentAlarmResultList, out SecResultXml xmlResult, out SecResultXml xmlResultUpload);
			// The normal and upload results are kept separately; both get the same start time and
			// offline flag below.
			manager.ResultXml = xmlResult;
			manager.ResultUploadXml = xmlResultUpload;

			//診断開始時間の書き込み
			manager.ResultXml.Common.StartTime = startTime;
			// The start time comes from before collection, so the span covers the whole diagnosis.
			manager.ResultUploadXml.Common.StartTime = startTime;

			//テンポラリに展開されたSophosファイル郡を削除しましょう
			if (this.virusScanVild)
			{
				// The temporary folder is removed only after CheckExecute, which runs after
				// collection in this method.
				DeleteSophosTempDir(this.tempSophosDir);
			}

			// 診断器
			if (this.remoteSecurityCollector != null)
			{
				// The checker list for the second phase, GetUserDicLauncherList(true), starts
				// after the results are built.
				remoteSecurityCollector.KickLauncher(BzManagePolicy.GetUserDicLauncherList(true));
			}

			// ファイル連携分の処理
			if (!ImportRenkeiFile(ref xmlResult))
			{
				// When the external file is unreadable, a NOCHECK item with result code SEC-1005
				// is added so the failure shows in the results.
				SecItemData addItem = new SecItemData();
				addItem.title_name = NcMessage.GetMessage("SEC-6415");//外部プログラムの診断　エラー
				addItem.code = (int)BzSecCommonDefine.ResultCode.NOCHECK;
				addItem.resultcode = "SEC-1005";
				addItem.explanation = NcMessage.GetMessage("SEC-1005");
				addItem.information = null;
				addItem.policy = null;

				//追加先のカテゴリーがあるかチェック
				var categoryFlag = false;//追加先のカテゴリーがあるかどうかのフラグ
				// Searches for an existing external-program category before creating a new one.
				foreach (var sec_category_data in xmlResult.CategoryList)
				{
					if (sec_category_data.id == BzSecCommonDefine.TypeCategory.EXTERNAL_PROGRAM_RENKEI)
					{
						categoryFlag = true;
						//追加先のカテゴリーにアイテムを追加
						sec_category_data.Item = new List<SecItemData>();
						// The category's item list is replaced by a new list holding only this
						// error item.
						sec_category_data.Item.Add(addItem);
						break;
					}
				}
				if (!categoryFlag)
				{
					//カテゴリーがなかった場合
					//新規カテゴリー作成して、そのカテゴリーにアイテムを追加して、SecItemDataを追加
					SecCategoryData category = new SecCategoryData(BzSecCommonDefine.TypeCategory.EXTERNAL_PROGRAM_RENKEI);
					// A new category is created when none exists and the error item is added to
					// it.
					category.Item.Add(addItem);
					xmlResult.CategoryList.Add(category);
				}
			}

			// Removes fomc_chk.txt from the result folder after the results are built.
			DeleteShmcCheckFileName();

			// 中断フラグを初期化する
			if (this.remoteSecurityCollector != null)
			{
				// Resets the suspend flag in the user component after the diagnosis.
				remoteSecurityCollector.SetEnableSuspend(false);
			}

			//オンライン時オフライン時判定
			if (IsOffline())
			{
				// The offline flag is set on both result documents before they are saved.
				manager.ResultXml.Common.OfflineFlag = true;
				manager.ResultUploadXml.Common.OfflineFlag = true;

				// 診断終了＋保存中
				UpdateProgress( NcMessage.GetMessage( "SEC-6193" ), String.Empty, this.progressCount - 1 );

				// The offline AssetNo comes from the OfflineAgent key and names both the save
				// location and the result folder.
				var assetNo = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, String.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")), "AssetNo");
				//インベントリ保存
				manager.SaveInventryFileForOffline(ofileInventryDir, assetNo);

				//古いインベントリcsvとソフトウェアcsvを削除し新しいインベントリ情報及びソフトウェア情報を収集する。
				if (BzManagePolicyUtil.DoOfflineAcquire())
				{
					// Old csv files are deleted first, then UiCollector.exe from this program's
					// folder is run with -i and then -s, both into the same upload folder.
					var policyVersion = argSupporter.GetOptionValue(ARGUMENT_POLICY_VERSION);
					var commandFileName = FileUtil.JoinPathName(Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName()), "UiCollector.exe");
					// The folder is Result\<AssetNo>\Upload\<DeviceId>_<OsId>_<SID> below the
					// offline directory, built from the inventory data.
					var offlineOutputDir = FileUtil.JoinPathName(ofileInventryDir, string.Format("Result\\{0}\\Upload\\{1}_{2}_{3}", assetNo, manager.InventryXml.CommonInventry.DeviceId, manager.InventryXml.CommonInventry.OsId, manager.InventryXml.CommonInventry.SID));
					foreach (var file in DirectoryEnumerator.EnumerateFiles(offlineOutputDir, "*.csv"))
					{
						if (FileUtil.ExistFile(file.Path))
						{
							try
							{
								// Each delete failure is ignored so the other files are still
								// removed.
								FileUtil.DeleteFile(file.Path);
							}
							catch { }
						}
					}
					NcLogger.Trace(mb, "古いインベントリcsvとソフトウェアcsvを削除しました");

					var invCmdParam = string.Format("-i /offline \"{0}\"", offlineOutputDir);
					NcLogger.Information(mb, "UiCollector.exe(インベントリ情報収集)呼び出し開始:args=[{0}]", invCmdParam);
					UpdateProgress(NcMessage.GetMessage("SEC-6433"), String.Empty, this.progressCount - 1);
					// A non-zero exit code is only logged, and the software collection still runs.
					var ret = ProcessUtil.RunWindowProgram(commandFileName, invCmdParam, true);
					if (ret != 0)
					{
						NcLogger.Error(mb, "UiCollector.exe(インベントリ情報収集)呼び出しに失敗:ret={0}, program={1}", ret, commandFileName);
					}
					else 
					{
						NcLogger.Information(mb, "UiCollector.exe(インベントリ情報収集)呼び出しに成功");
					}

					var softwareCmdParam = string.Format("-s /offline \"{0}\"", offlineOutputDir);
					NcLogger.Information(mb, "UiCollector.exe(ソフトウェア情報収集)呼び出し開始:args=[{0}]", softwareCmdParam);
					UpdateProgress(NcMessage.GetMessage("SEC-6434"), String.Empty, this.progressCount - 1);
					// Also logged only; the offline save is not undone.
					ret = ProcessUtil.RunWindowProgram(commandFileName, softwareCmdParam, true);
					if (ret != 0)
					{
						NcLogger.Error(mb, "UiCollector.exe(ソフトウェア情報収集)呼び出しに失敗:ret={0}, program={1}", ret, commandFileName);
					}
					else 
					{
						NcLogger.Information(mb, "UiCollector.exe(ソフトウェア情報収集)呼び出しに成功");
					}
				}

				// DeviceIDではないインベントリファイルを削除
				manager.DeleteOtherInventryFileForOffline(ofileInventryDir, assetNo);
			}
			else
			{
				// The online flag is set to false on both documents.
				manager.ResultXml.Common.OfflineFlag = false;
				manager.ResultUploadXml.Common.OfflineFlag = false;

				// オンライン時
				if (argSupporter.CheckOption( ARGUMENT_SCHEDULE )) {
					// プログレスダイアログを表示せずバックグラウンドで実行する場合
					if (securityNotify) {
						UpdateProgress( NcMessage.GetMessage( "SEC-6193" ), String.Empty, this.progressCount - 1 );
					}
					// A scheduled run saves the inventory but does not upload here.
					manager.SaveInventryFile(true);
				}
				else {
					// プログレスダイアログを表示する場合
					if (securityNotify) {
						UpdateProgress( NcMessage.GetMessage( "SEC-6194" ), String.Empty, this.progressCount - 1 );
					}
					manager.SaveInventryFile(true);

					var uploadIF = new UploadIF();
					// The upload uses the path of the saved upload XML; a failure is only logged.
					var success = uploadIF.UploadSecurityResult(manager.GetUploadXmlSavePath(), false, true);
					if (success.IsSuccess())
					{
						try
						{
							//オフライン環境でない時に、セキュリティのタイムスタンプを上げる。
							if (!SecurityCollectManager.IsOfflineEnvironment())
							{
								// SecResultUploadTime is written in long date and long time format
								// only when the installation is not an offline environment.
								var dateTimeFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.LongDatePattern, NcCultureInfo.TimePattern.LongTimePattern);
								RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "SecResultUploadTime", DateTime.Now.ToString(dateTimeFormat));
							}
						}
						catch (Exception exp)
						{
							//日付を保存できなくても無視
							NcLogger.Error(mb, "UploadSecurityLogs() セキュリティ結果の送信時間を保存する処理に失敗。内容：{0}", exp.Message);
						}
						NcLogger.Information(mb, "診断結果を送信しました");
					} else 
					{
                        NcLogger.Error(mb, "診断結果の送信に失敗しました。");
                    }
				}

				// AgentUpdate 何かアップデート対象があったら
				if (securityNotify) {
					// Windows Update is taken off the agent update list when a related product is
					// installed or the WU_WindowsUpdate policy is off.
					bool isUseWUFamilyProduct = IsInstalledUseWUFamilyProduct();
					
					//AgentUpdate対象から不要なものを消す
				    if (agentAlarmResultList.Contains(SECURITY_UPDATE_PRODUCT.WINDOWSUPDATESYSTEM) && isUseWUFamilyProduct)
				    {
				        agentAlarmResultList.Remove(SECURITY_UPDATE_PRODUCT.WINDOWSUPDATESYSTEM);
				    }
				    if (agentAlarmResultList.Contains(SECURITY_UPDATE_PRODUCT.WINDOWSUPDATESYSTEM) && !BzManagePolicy.GetPolicyValueAsBool("WU_WindowsUpdate"))
				    {
				        agentAlarmResultList.Remove(SECURITY_UPDATE_PRODUCT.WINDOWSUPDATESYSTEM);
				    }

				    //AgentUpdate対象をAgentに通知
				    if (agentAlarmResultList.Count > 0)
				    {
				        // A new agent session and control are made, since SetAgentSession first
				        // disconnects any existing session.
				        this.SetAgentSession();
				        this.agentLocalControl = new AgentLocalControl(agentSession);
				        // The agent is asked to update only when at least one item remains on the
				        // list.
				        agentLocalControl.RL_ExecuteUpdater(agentAlarmResultList);
				    }
				}
			}

			// 診断完了
			if (IsOffline() || securityNotify)
			{
				// currentIndex equals progressCount, so the bar reaches 100.
				UpdateProgress( String.Empty, String.Empty, this.progressCount );
			}
		}

		/// <summary>
		/// 常駐している場合は常駐の製品を返却（リモートオブジェクト）
		/// 見つからない場合はnullを返却
		/// </summary>
		private IRemoteSecurityCollector GetIRemoteSecurityCollector() {
			// With an active console session it tries up to 6 times: one first try and 5 retries,
			// each after a 1 second sleep. Without one it tries once.
			var mb = System.Reflection.MethodBase.GetCurrentMethod();

			if (DesktopUtil.ActiveConsoleSessionExists()) {
				// ユーザがいるばあいはセキュリティセンターの起動待ち
				int i = 0;
				int maxRetryCount = 5;
				IRemoteSecurityCollector remote;
				while (true) {
					remote = GetIRemoteSecurityCollectorBody();
					if (remote != null) {
						break;
					}

					i++;
					// i is raised after each failure, so the loop stops after the sixth failed
					// try.
					if (i > maxRetryCount) {
						NcLogger.Information(mb, "BzSecUserは起動していません");
						break;
					}
					NcLogger.Trace(mb, "BzSecUser起動待ち");
					Thread.Sleep(1000);
				}
				// Null when every attempt failed.
				return remote;
			}
			// ユーザがいない、またはxp系(Guestはいる)はそのままリモート通信
			return GetIRemoteSecurityCollectorBody();
		}
		/// <summary>
		/// 常駐している場合は常駐の製品を返却（リモートオブジェクト）
		/// 見つからない場合はnullを返却
		/// </summary>
		private IRemoteSecurityCollector GetIRemoteSecurityCollectorBody() {
			// Takes the session from /sessionID, or from the active session when the option is
			// absent, then builds a proxy and calls IsActive to prove it answers.
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

			try {
				uint? sessionId = null;

				// 引数で指定されていたらそのsessionIDを使う
				if (argSupporter.CheckOption(ARGUMENT_SESSIONID)) {
					uint id;
					if (uint.TryParse(argSupporter.GetOptionValue(ARGUMENT_SESSIONID), out id)) {
						sessionId = id;
						NcLogger.Trace(mb, "/sessionID:{0}で実行", id);
					} else {
						// An unparsable /sessionID is logged and sessionId stays null when the
						// proxy is requested.
						NcLogger.Error(mb, "引数「/sessionID」の値が不正:{0}", argSupporter.GetOptionValue(ARGUMENT_SESSIONID));
					}
				} else {
					sessionId = DesktopUtil.GetActiveSessionId();
					NcLogger.Trace(mb, "GetActiveSessionId={0}", sessionId);
				}
	
				var proxy = IpcClientManager.GetIRemoteSecurityCollectorProxy(sessionId, false);

				// 戻り値はいらない。通信できなかったら例外が発射されるので成功したかどうかを判別できる
				proxy.IsActive();

				return proxy;
			}
			catch (RemotingException) {
				// Guestユーザの可能性が高い
				return null;
			}
			catch (Exception e) {
				NcLogger.Error(e);
			}
			return null;
		}

        /// <summary>
        /// プログレスバーの更新
        /// </summary>
        /// <param name="label">ラベル</param>
        /// <param name="className">クラス名</param>
        /// <param name="currentIndex">カレント</param>
        private void UpdateProgress(string label, string className, int currentIndex) {
			// The bar value is currentIndex divided by progressCount times 100, cut to an int. For
			// example 19 of 20 gives 95. Without a proxy nothing is shown.
			if (this.remoteSecurityCollector != null) {
				int seekBarValue = (int)((double)currentIndex / (double)progressCount * 100);
				remoteSecurityCollector.UpdateProgress(label, className, seekBarValue);
			}
		}

		/// <summary>
		/// 前処理
		/// </summary>
		protected override void ExecutePreProcess()
		{
			// Handles a duplicate run first, then checks the offline arguments: the path must
			// exist and /policyid must be present and parse as an int.
			var mb = System.Reflection.MethodBase.GetCurrentMethod();

			if (IsAlreadyRunning())
			{
				// DoAlreadyProgram may show an error through the user component before calling the
				// base behaviour.
				DoAlreadyProgram();
			}

			if (this.argSupporter.CheckOption(ARGUMENT_OFFLINE))
			{
				// Each failed check throws NcInvalidArgumentException with its own message before
				// any diagnosis starts.
				if (!FileUtil.Exists(this.argSupporter.GetOptionValue(ARGUMENT_OFFLINE)))
				{
					throw new NcInvalidArgumentException(NcMessage.GetMessage("SEC-6266"));
				}
				if (!this.argSupporter.CheckOption(ARGUMENT_POLICY_ID))
				{
					throw new NcInvalidArgumentException( NcMessage.GetMessage( "SEC-6267" ) );
				}
				int x;
				if (!int.TryParse(this.argSupporter.GetOptionValue(ARGUMENT_POLICY_ID), out x))
				{
					throw new NcInvalidArgumentException( NcMessage.GetMessage( "SEC-6268" ) );
				}

				NcLogger.Trace(mb, "オフラインで実行: /offline={0} /policyid={1}",
					this.argSupporter.GetOptionValue(ARGUMENT_OFFLINE), this.argSupporter.GetOptionValue(ARGUMENT_POLICY_ID));
			}
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		protected override void ExecuteDispose()
		{
			try
			{
                // The temp inventry folder is deleted only when it exists and holds files; errors
                // are logged as warnings.
                string tempGetDir = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, @"inventry");
                if (FileUtil.ExistDirectory(tempGetDir) && FileUtil.ExistFilesInDirectory(tempGetDir))
                {
                    FileUtil.DeleteDirectory(tempGetDir);
                }
            }
			catch (Exception e)
			{
				NcLogger.Warning(e);
			}
			try
			{
				// Disconnects the session that SetAgentSession last made, and only logs a failure.
				if (this.agentSession != null)
				{
					this.agentSession.Disconnect();
				}
			}
			catch (Exception e)
			{
				NcLogger.Warning(e);
			}
		}

		#region 二重起動防止処理
		/// <summary>
		/// プロセス多重起動チェック
		/// </summary>
		/// <returns>true:多重起動、false:多重起動ではない場合</returns>
		private bool IsAlreadyRunning() {
			// Creates the named global mutex once and tries to take it with a zero timeout, so the
			// call never waits. A false result means another holder has it.
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
			try {
				if (this.mutex == null) {
					this.mutex = new Mutex(false, MUTEX_NAME);
				}
				// WaitOne(0, false) returns at once; false means the mutex is held elsewhere.
				if (!this.mutex.WaitOne(0, false)) {
					NcLogger.Error(mb, "二重起動されようとしました。");
					return true;
				}
			}
			catch (System.ApplicationException) {
				// 2回目のWaitOneは他のスレッドからの2重起動なので、ApplicationException となり捕捉する。
				NcLogger.Error(mb, "二重実行されようとしました。");

				return true;
			}	
			return false;
		}
		#endregion

		/// <summary>
		/// 二重起動された場合の処理です。
		/// </summary>
		protected override void DoAlreadyProgram()
		{
			// A scheduled run shows no dialog; an interactive run shows SEC-6195 through a newly
			// obtained proxy.
			if (!argSupporter.CheckOption( ARGUMENT_SCHEDULE )) {
				// スケジュール実行中はエラーダイアログは出さない
				var remote = GetIRemoteSecurityCollector();
				if (remote != null)
				{
					remote.ShowErrorMessage(NcMessage.GetMessage("SEC-6195"));
				}
			}
			base.DoAlreadyProgram();
		}

		/// <summary>
		/// エラーメッセージの表示（親へ委譲）
		/// </summary>
		/// <param name="msg">表示したいメッセージ</param>
		private void ShowErrorMessage(String msg)
		{
			// Without a proxy the message is not shown at all, since this process shows no dialog
			// of its own.
			if (this.remoteSecurityCollector != null)
			{
				remoteSecurityCollector.ShowErrorMessage(msg);
			}
		}

		/// <summary>
		/// 警告画面の終了
		/// </summary>
		private void HideWarningForm()
		{
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

			//存在するかの確認
			//取得＆終了
			System.Diagnostics.Process formProc = FindProcess("BzSecWarning.exe");

			// Only one process found by FindProcess is closed.
			if (formProc != null)
			{
				//終了できるかどうか判断しつつ終了する
				ProcessUtilEx.KillProcessSafely(formProc);
				NcLogger.Trace(mb, "HideWarningForm");
			}
		}

		/// <summary>
		/// 確認画面の終了
		/// </summary>
		private void HideConfirmForm()
		{
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

			//存在するかの確認
			//取得＆終了
			System.Diagnostics.Process formProc = FindProcess("SecCheckConfirm.exe");

			// Same pattern as HideWarningForm, for the confirm form process.
			if ( formProc != null )
			{
				//終了できるかどうか判断しつつ終了する
				ProcessUtilEx.KillProcessSafely( formProc );
				NcLogger.Trace(mb, "HideConfirmForm");
			}
		}

		/// <summary>
		/// プロセス名とセッションIDからプロセスを取得します
		/// </summary>
		/// <param name="name">プロセス名</param>
		/// <returns>プロセス。見つからない場合はnull</returns>
		private System.Diagnostics.Process FindProcess(string name)
		{
			// With a /sessionID that parses, the process is looked up in that session; with an
			// unparsable value it returns null; without the option it looks in the active user's
			// session.
			if (this.argSupporter.CheckOption( ARGUMENT_SESSIONID ))
			{
				uint id;
				if ( uint.TryParse( this.argSupporter.GetOptionValue( ARGUMENT_SESSIONID ), out id ) )
				{
					return  ProcessUtilEx.GetProcessByNameAndSessionId( name, (int)id );
				}
			}
			else
			{
				return ProcessUtilEx.GetActiveUsersProcessByName(name);
			}

			return null;
		}

		/// <summary>
		/// オフライン実行有無
		/// </summary>
		private bool IsOffline()
		{
			// Only the presence of /offline counts, not its value;
			// SecurityCollectManager.IsOfflineEnvironment is a separate check.
			return this.argSupporter.CheckOption(ARGUMENT_OFFLINE);
		}

		/// <summary>
		/// 指定製品がインストール済みか確認する
		/// </summary>
		/// <returns></returns>
		private bool IsInstalledUseWUFamilyProduct() {
		    // Walks the products reported by GetAgentOfFamilyProduct(true). An old-family product
		    // decides the result at once, an EDU product or a WUD function gives true, and
		    // anything else moves on to the next product.
		    var products = new List<string>();
		    products = BzEnvironment.GetAgentOfFamilyProduct( true );
		    if ( products.Count == 0 ) {
		        // WindowsUpdate連携を有効にしている製品はインストールされていません。
		        NcLogger.Information( MethodBase.GetCurrentMethod(), "WindowsUpdate連携が有効な関連製品はインストールされていません。" );
		        return false;
		    }

		    foreach ( string product in products ) {
		        BzProductInfo productInfo = BzEnvironment.GetProductInfoinRegistry( product );

		        // For an old product the result of IsInstalledUseWUOldFamilyProduct is returned at
		        // once, so later products are not checked.
		        if ( productInfo.ProductID == PRODUCTID_OLD ) {
		            BzOldProductInfo oldProductInfo = BzEnvironment.GetOldProductInfoinProductFile();

		            // A product file code of 999 skips this product and moves on.
		            if ( oldProductInfo.ProductCode == 999 ) {
		                continue;
		            }

		            if ( this.IsInstalledUseWUOldFamilyProduct( oldProductInfo ) ) {
                        // WindowsUpdate連携を有効にしている製品がインストールされています。
                        NcLogger.Information( MethodBase.GetCurrentMethod(), "WindowsUpdate連携が有効な関連製品がインストールされています。" );
		                return true;
		            }
		            else {
                        // WindowsUpdate連携を有効にしている製品はインストールされていません。
                        NcLogger.Information( MethodBase.GetCurrentMethod(), "WindowsUpdate連携が有効な関連製品はインストールされていません。" );
		                return false;
		            }
		        }
		        else if ( productInfo.ProductID == PRODUCTID_EDU ) {
                    // WindowsUpdate連携を有効にしている製品がインストールされています。
                    NcLogger.Information( MethodBase.GetCurrentMethod(), "WindowsUpdate連携が有効な関連製品がインストールされています。" );
		            return true;
		        }
                else if (BzEnvironment.UseFunctional("WUD"))
                {
                    //その他製品かつWUDを使用するならOKとする
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "WindowsUpdate連携が有効な関連製品がインストールされています。");
                    return true;
                }
            }
            // WindowsUpdate連携を有効にしている製品はインストールされていません。
            NcLogger.Information( MethodBase.GetCurrentMethod(), "WindowsUpdate連携が有効な関連製品はインストールされていません。" );
		    return false;
		}

		/// <summary>
		/// 指定製品がIC-21ファミリーだった場合にWindowsUpdate未連携の製品でダマッシュ製品を
		/// 使用しているかどうか確認する。つまり本来使用してはいけない製品を使用していないか
		/// を確認する。
		/// </summary>
		/// <param name="oldPdInfo">IC-21ファミリー製品の情報</param>
		/// <returns></returns>
		private bool IsInstalledUseWUOldFamilyProduct(BzOldProductInfo oldPdInfo)
		{
			//全IC21製品ファミリー
			if (oldPdInfo.ProductCode == 0)
			{
				// Code 0 with Type 70 gives false and any other Type gives true; code 128 gives
				// true only for Version 80; every other code gives false.
				if (oldPdInfo.Type == TYPE_IC21_STANDARD)
				{
					// ダマッシュを使用していないので必要な製品とする
					return false;
				}
				else {
					return true;
				}
			}
			//IC21i
			if (oldPdInfo.ProductCode == 128)
			{
				// IC21iでPC更新Verの場合
				if (oldPdInfo.Version == 80)
				{
					return true;
				}
				else {
					return false;
				}
			}

			// その他製品
			return false;
		}

		/// <summary>
		/// 連携用処理
		/// </summary>
		private bool ImportRenkeiFile(ref SecResultXml result)
		{
			// Returns true when no file exists or the import worked, and false on a deserialise
			// error, a missing element or any other exception. The file is deleted in the finally
			// block in each case except the no-file case.
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

			NcLogger.Information(mb, "外部プログラム連携開始");
			var renkeiFileName = GetRenkeiFileName();
			if (!File.Exists(renkeiFileName))
			{
				NcLogger.Information(mb, "外部プログラム連携ファイルがないため連携なし。File={0}", renkeiFileName);
				//何もしない
				return true;
			}

			NcLogger.Information(mb, "外部プログラム連携ファイルがあるので連携あり。File={0}", renkeiFileName);
			var xml = new RenkeiXml();
			try
			{
				var serializer = new XmlSerializer(typeof(RenkeiXml));
				using (var xmlReader = new XmlTextReader(renkeiFileName))
				{
					// A null XmlResolver stops the reader from resolving external resources.
					xmlReader.XmlResolver = null;
					try
					{
						xml = (RenkeiXml)serializer.Deserialize(xmlReader);
					}
					catch (InvalidOperationException e)
					{
						NcLogger.Warning(mb, "外部プログラム連携ファイルのDeserialize失敗:{0}", e.ToString());
						// Returning here also runs the outer finally, so the unreadable file is
						// deleted.
						return false;
					}
				}
				var category = CreateRenkeiCategory(xml);
				// CreateRenkeiCategory returns null when the category or its items are missing or
				// empty.
				if (category == null)
				{
					NcLogger.Warning(mb, "外部プログラム連携ファイルに必要な要素がありません。");
					return false;
				}

				result.CategoryList.Add(category);

				foreach (var renkeiItem in category.Item)
				{
					// Raises TotalResult to the highest defined item code. For example TotalResult
					// 0 with item codes 1 and 2, both defined ResultCode values, ends at 2.
					if (renkeiItem.code > result.Common.TotalResult)
					{
						if (Enum.IsDefined(typeof(BzSecCommonDefine.ResultCode), renkeiItem.code))
						{
							result.Common.TotalResult = renkeiItem.code;
						}
					}
				}

			}
			catch (Exception e)
			{
				NcLogger.Warning(mb, "外部プログラム連携ファイルの解析に失敗:{0}", e.ToString());
				return false;
			}
			finally
			{
				// Deleted in every case that reaches the try block, so each external file is read
				// at most once.
				DeleteGaibuRenkeiFile();
			}

			NcLogger.Information(mb, "外部プログラム連携正常終了");
			return true;
		}

		/// <summary>
		/// 外部プログラム連携カテゴリの生成処理
		/// </summary>
		private SecCategoryData CreateRenkeiCategory (RenkeiXml xml)
		{
			// Returns null when the document has no category or no items, which ImportRenkeiFile
			// treats as a failure.
			if (xml == null || xml.Category == null || xml.Category.Item == null
				|| xml.Category.Item.Count <= 0)
			{ // 必要な要素がない場合は null
				return null;
			}

			var mb = System.Reflection.MethodBase.GetCurrentMethod();

			// Codes not defined in ResultCode are replaced by 1, for both items and detail
			// entries.
			var NOCHECK = 1;
			var category = new SecCategoryData(BzSecCommonDefine.TypeCategory.EXTERNAL_PROGRAM_RENKEI);

			foreach (var item in xml.Category.Item)
			{
				var result = new SecItemData();
				result.title_name = item.title_name;
			    result.code = Enum.IsDefined(typeof(BzSecCommonDefine.ResultCode), item.code) ? item.code : NOCHECK;
				// Every imported item gets result code SEC-0110, whatever the file holds.
				result.resultcode = "SEC-0110";
				result.explanation = item.explanation;
				result.information = item.information;
				result.policy = null;

				var list = new List<DetailGaibuRenkeiItem>();
				// A missing detail or GaibuRenkei element throws here, and ImportRenkeiFile's
				// catch turns that into false.
				foreach (var i in item.detail.GaibuRenkei.item)
				{
					var tmpItem = new DetailGaibuRenkeiItem();
					tmpItem.code = Enum.IsDefined(typeof(BzSecCommonDefine.ResultCode), i.code) ? i.code : NOCHECK;
					tmpItem.explanation = i.explanation;
					tmpItem.information = i.information;
					tmpItem.information_list = i.information_list;
					list.Add(tmpItem);
				}

				var detailRenkei = new DetailGaibuProgramRenkei();
				detailRenkei.item = list;
				detailRenkei.help_path = item.help_path;
				detailRenkei.item_key = item.item_key;
				detailRenkei.information_list = item.information_list;
				
				result.detail.GaibuRenkei = detailRenkei;

				category.Item.Add(result);
			}
			return category;
		}

		/// <summary>
		/// 連携用ファイル削除（リトライなし）
		/// </summary>
		private void DeleteGaibuRenkeiFile()
		{
			// Used before collection to clear an earlier file and after the import in finally.
			this.DeleteRenkeiFile(GetRenkeiFileName());
		}
		
		/// <summary>
		/// 連携ファイル削除（リトライなし）
		/// </summary>
		private void DeleteRenkeiFile(string fullFileName)
		{
			// Deletes with one attempt; an exception is logged and not passed on.
			var mb = System.Reflection.MethodBase.GetCurrentMethod();

			NcLogger.Information(mb, "Renkei File Name:{0}", fullFileName);
			try
			{
				if (File.Exists(fullFileName))
				{
					NcLogger.Information(mb, "Exists Renkei File, Try delete: {0}", fullFileName);

					File.Delete(fullFileName);

					NcLogger.Information(mb, "Delete Complete: {0}", fullFileName);
				}
			}
			catch (Exception e)
			{
				NcLogger.WriteException(e);
			}
		}

		/// <summary>
		/// 連携用ファイル名
		/// </summary>
		private string GetRenkeiFileName ()
		{
			// The external program writes Pref\Renkei.xml below ProgramData.
			return Path.Combine( NcEnvironment.ProgramDataDirectoryPathName, @"Pref\Renkei.xml" ); 
		}

		/// <summary>
		/// Shmc診断連携用ファイル名
		/// </summary>
		private string GetShmcCheckFileName ()
		{
			// fomc_chk.txt is in the same result folder that CheckShmc passes to its script.
			return Path.Combine( BzSecEnvironment.GetRstPath(), @"fomc_chk.txt" ); 
		}

		/// <summary>
		/// Shmc診断連携用ファイル削除
		/// </summary>
		private void DeleteShmcCheckFileName()
		{
			this.DeleteRenkeiFile(this.GetShmcCheckFileName());
		}

		/// <summary>
		/// Agentとの通信セッションを有効化する
		/// </summary>
		/// <returns></returns>
		private bool SetAgentSession()
		{
			// Disconnects any connected session, then tries up to 5 times to connect to the local
			// agent. It waits 5 seconds only after an exception, not after a plain failed
			// connection.
			var mb = System.Reflection.MethodBase.GetCurrentMethod();
			// 現セッションが有効であれば破棄
			if ( agentSession != null && agentSession.IsConnect )
			{
				NcLogger.Trace( mb, "エージェントに接続済み、いったん切断する" );
				try {
					agentSession.Disconnect();
				} catch ( Exception e )  {
					NcLogger.Warning( e );
				}
			}
			var isSuccess = false;
			for( var i = 0; i < 5; i++ )
			{
				try
				{
					NcLogger.Trace( mb, "エージェントに接続開始：{0}回目" , i+1);
					// The field is overwritten on each attempt, so after 5 failures it holds the
					// last result.
					this.agentSession = BzCommunication.ConnectLocalAgent();
					if( agentSession.IsConnect)
					{
						NcLogger.Trace( mb, "エージェントに接続成功" );
						isSuccess = true;
						break;
					}
					else
					{
						NcLogger.Trace( mb, "エージェントに接続失敗：{0}回目" , i+1);
					}
				}
				catch (Exception e)
				{
					ThreadUtil.Sleep(5000);
					NcLogger.Error(mb, "エージェントへの接続時にエラー：{0}回目", i + 1);
					NcLogger.Error(e);
				}
			}
			// Callers in this file do not check the result; AgentLocalControl receives whatever
			// session is held.
			return isSuccess;
		}

		/// <summary>
		/// 初回起動時にRSTフォルダが存在しない、診断結果ファイルが存在しない場合は作成する<br/>
		/// また作成した診断結果ファイルにアクセス権をつける
		/// </summary>
		private void initRstFileAccessControl() {
			// Finds ProgramDataPath under the online component's key; when that value is missing
			// or empty it skips all work. Otherwise it creates the Rst folder and the online and
			// offline result files and grants access to both.
			MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
			NcLogger.Trace(mb, "結果ファイルへアクセス権を付与します");

			// The key is the product base key plus the component name of the online component,
			// even when running offline.
			string baseKey = string.Format(@"{0}\{1}", NcProperty.GetProperty("product.registry.basekey"),
				NcManager.GetComponentName( NcComponent.W_COMPONENT_BIZSTATION ));

			string programDataPath = "";
			if (RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, baseKey, "ProgramDataPath")) {
				programDataPath = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, baseKey, "ProgramDataPath");
			}

			string rstDir = FileUtil.JoinPathName(programDataPath, RST_PATH);


			//アクセス権を付与する
			if (programDataPath.Equals("")) {
				NcLogger.Trace(mb, "オンライン版が未インストールのためアクセス権付与スキップ");
				return;
			}

			//Rstフォルダが存在しない場合は作成する
			NcLogger.Trace(mb, "オンライン版のRstディレクトリ[{0}]", rstDir);
			if (!FileUtil.ExistDirectory(rstDir)) {
				FileUtil.CreateDirectory(rstDir);
				NcLogger.Trace(mb, "オンライン版のRstディレクトリが存在しないため作成[{0}]", rstDir);
			}

			string onlineFullFileName = FileUtil.JoinPathName(rstDir, RST_FILE_SAVLASTSCAN_ONLINE);
			string offlineFullFileName = FileUtil.JoinPathName(rstDir, RST_FILE_SAVLASTSCAN_OFFLINE);


			//オンライン版の診断結果ファイルが存在しない場合は作成する
			if (!FileUtil.ExistFile(onlineFullFileName)) {
				FileUtil.CreateFile(onlineFullFileName);
				NcLogger.Trace(mb, "ウイルス対策ソフト診断結果ファイル(オンライン)が存在しないため作成[{0}]", onlineFullFileName);
			}
			// Access is set on each run, whether the file was just created or already existed.
			setAccessControl(onlineFullFileName);


			//オフライン版の診断結果ファイルが存在しない場合は作成する
			if (!FileUtil.ExistFile(offlineFullFileName)) {
				FileUtil.CreateFile(offlineFullFileName);
				NcLogger.Trace(mb, "ウイルス対策ソフト診断結果ファイル(オンライン)が存在しないため作成[{0}]", offlineFullFileName);
			}
			setAccessControl(offlineFullFileName);
		}

		/// <summary>
		/// 指定されたファイルやディレクトリに対してアクセス権「変更」を付与する
		/// </summary>
		private void setAccessControl(string fullFileName) {
			// Adds an Allow rule with Modify rights for the everyone account to the existing
			// access list; a missing file makes GetAccessControl throw.
			var everyone = new FileSystemAccessRule(
				new NTAccount("everyone"),
				FileSystemRights.Modify,
				AccessControlType.Allow);

			var fSecurity = File.GetAccessControl(fullFileName);
			fSecurity.AddAccessRule(everyone);
			File.SetAccessControl(fullFileName, fSecurity);

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "ファイルにアクセス権を付与しました[{0}]", fullFileName);
		}

		/// <summary>
		/// 管理者資格情報のユーザを使用して、リモートインターフェースオブジェクトを取得する。
		/// </summary>
		/// <returns>非サイレント実行で、かつ、管理者資格情報のユーザを使用して、UWAにログインした、リモートインターフェースオブジェクト。
		/// ログイン失敗時は、null。</returns>
		private IRemoteSecurityCollector GetIRemoteSecurityCollectorByFakeUser() {
			// Uses the registered fake user only when one exists; on success securityNotify
			// becomes false. On failure the field is set back to null so ExecuteProcessBody skips
			// its fake-user step.
			IRemoteSecurityCollector iRemoteSecurityCollector = null;
			
			fakeUserExecuter = new FakeUserExecuter();
			
			if (fakeUserExecuter.IsFakeUserRegistered())
			{
				iRemoteSecurityCollector = fakeUserExecuter.GetIRemoteSecurityCollectorByFakeUser();
				if (iRemoteSecurityCollector != null)
				{
					securityNotify = false;
				}
			}
			if (iRemoteSecurityCollector == null)
			{
				fakeUserExecuter = null;
			}

			return iRemoteSecurityCollector;
		}
		
		/// <summary>
		/// ユーザーのロック状態を確認する
		/// </summary>
		/// <returns>true : ロック状態</returns>
		private bool IsAccountLockedOut()
		{
			// Checks local accounts only, when the domain part of the active user equals the
			// machine name; domain accounts and any lookup failure give false.
			var userDomainName = GetUserDomainName();
			var activeUserName = OsInformation.GetActiveUserName2();
			var machineName = Environment.MachineName;
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "machineName:{0}", machineName);
			bool isAccountLockedOut = false;

			PrincipalContext principalContext = null;
			UserPrincipal queryforUserPrincipal = null;
			PrincipalSearcher principalSearcher = null;
			UserPrincipal destinationSearchResult = null;
			try
			{
				if (userDomainName.Equals(machineName))
				{
					// domainを指定しない場合はローカルPCに対して動作確認する。
					principalContext = new PrincipalContext(ContextType.Machine);
					queryforUserPrincipal = new UserPrincipal(principalContext);
					queryforUserPrincipal.SamAccountName = activeUserName;
					principalSearcher = new PrincipalSearcher(queryforUserPrincipal);
					destinationSearchResult = principalSearcher.FindOne() as UserPrincipal;

					// A null search result throws here and the catch turns it into false.
					isAccountLockedOut = destinationSearchResult.IsAccountLockedOut();
					NcLogger.Information(MethodBase.GetCurrentMethod(), "アカウントロックアウトを取得する。isAccountLockedOut：{0}", isAccountLockedOut);
				}
				//ドメイン環境の場合は情報収集できないようにする
			}
			catch (Exception)
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), "アカウントロックアウトの取得に失敗しました。");
			}
			finally
			{
				// Each object is disposed in the finally block whether the lookup worked or not.
				if (destinationSearchResult != null)
				{
					destinationSearchResult.Dispose();
				}
				if (queryforUserPrincipal != null)
				{
					queryforUserPrincipal.Dispose();
				}
				if (principalSearcher != null)
				{
					principalSearcher.Dispose();
				}
				if (principalContext != null)
				{
					principalContext.Dispose();
				}
			}

			return isAccountLockedOut;
		}
		
		/// <summary>
		/// ユーザーアカウントのロックを回復する
		/// </summary>
		private void UnlockUserLockout()
		{
			// Reads the bad logon count of the local account, which stays 0 for a domain user or
			// on failure, and hands it with the user name to LockoutCheck.
			var userDomainName = GetUserDomainName();
			var activeUserName = OsInformation.GetActiveUserName2();
			var machineName = Environment.MachineName;
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "machineName:{0}", machineName);

			PrincipalContext principalContext = null;
			UserPrincipal queryforUserPrincipal = null;
			PrincipalSearcher principalSearcher = null;
			UserPrincipal destinationSearchResult = null;
			int badLogonCount = 0;

			try
			{
				if (userDomainName.Equals(machineName))
				{
					// domainを指定しない場合はローカルPCに対して動作確認する。
					principalContext = new PrincipalContext(ContextType.Machine);
					queryforUserPrincipal = new UserPrincipal(principalContext);
					queryforUserPrincipal.SamAccountName = activeUserName;
					principalSearcher = new PrincipalSearcher(queryforUserPrincipal);
					destinationSearchResult = principalSearcher.FindOne() as UserPrincipal;

					badLogonCount = destinationSearchResult.BadLogonCount;
					NcLogger.Information(MethodBase.GetCurrentMethod(), "パスワード失敗回数を取得する。badLogonCount：{0}", badLogonCount);
				}
				//ドメイン環境の場合は情報収集できないようにする
			}
			catch (Exception)
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), "アカウントロックアウトの取得に失敗しました。");
			}
			finally
			{
				if (destinationSearchResult != null)
				{
					destinationSearchResult.Dispose();
				}
				if (queryforUserPrincipal != null)
				{
					queryforUserPrincipal.Dispose();
				}
				if (principalSearcher != null)
				{
					principalSearcher.Dispose();
				}
				if (principalContext != null)
				{
					principalContext.Dispose();
				}
			}

			// Called even when the lookup failed, with a count of 0.
			BackupLockSettingManager.LockoutCheck(activeUserName, badLogonCount);
		}

		/// <summary>
		/// ドメイン名称を取得する。
		/// </summary>
		/// <returns>ドメイン名称。</returns>
		private string GetUserDomainName()
		{
			var userDomainName = string.Empty;

			// activeUserにドメイン名称が入っているか確認する。
			var activeUser = OsInformation.GetActiveUserName();
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "activeUser:{0}", activeUser);

			string[] activeUserdivide = activeUser.Split( '\\' );
			if (activeUserdivide.Length != 2)
			{
				NcLogger.Error(MethodBase.GetCurrentMethod(), "activeUserの分割に失敗しました。activeUser:{0}", activeUser);
			}
			else
			{
				userDomainName = activeUserdivide[0];
				NcLogger.Information(MethodBase.GetCurrentMethod(), "userDomainName:{0}", userDomainName);
			}

			return userDomainName;
		}
		#region Sophosインストール情報収集
		/// <summary>
		/// Sophos診断処理で使用するファイル（Sophosログファイル・タスクファイル）を一時フォルダにコピー
		/// </summary>
		/// <returns>Sophos一時格納ディレクトリ</returns>
		private String CopySophosFiles(String tempSophosDir)
		{
			// Adds Temp\Sophos to the given base folder and clears it. If clearing fails, it
			// writes the deletefaild flag file and returns without copying.
			NcLogger.Information( MethodBase.GetCurrentMethod( ), "tempSophosDir={0}", tempSophosDir );
		    tempSophosDir = FileUtil.JoinPathName( tempSophosDir, @"Temp\Sophos" );

		    //テンポラリフォルダ掃除
		    if ( !DeleteSophosTempDir( tempSophosDir ) ) {
		        // The flag file makes GetSophosRegistry skip collection for this folder.
		        CreateFlagFile( tempSophosDir );

		        return tempSophosDir;
		    }

			try
			{
				//TempSophosフォルダを作成する
				FileUtil.CreateDirectory(tempSophosDir);
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Sophos Temp Folder created Path:{0}", tempSophosDir);

				//Taskフォルダ取得処理
				String windowsPath = OsInformation.GetWindowsPath();
				string tempSophosTaskDir;

				if (OsInformation.Is64BitOS())
				{
					//64BitOSでは「C:\Windows\System32」から参照するとWOW64に飛ばされ「C:\Windows\SysWOW64」になってしまうので、仮想フォルダ「C:\Windows\sysnative」から参照する
					tempSophosTaskDir = FileUtil.JoinPathName(windowsPath, @"sysnative\Tasks");
				}
				else
				{
					// Tasks whose names start with FJ_Sophos_Tasks are copied first, then the scan
					// coordinator logs from CommonApplicationData.
					tempSophosTaskDir = FileUtil.JoinPathName(windowsPath, @"System32\Tasks");
				}

				//Taskファイルをコピー
				CopyTaskFiles(tempSophosTaskDir, tempSophosDir);

				//Logファイルをコピー
				string sophosLogdir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				sophosLogdir = FileUtil.JoinPathName(sophosLogdir, @"Sophos\Endpoint Defense\Logs");

				CopyLogFile(sophosLogdir, tempSophosDir);

			}
			catch (Exception e)
			{
				// A copy error is logged and the folder path is still returned.
				NcLogger.WriteException(e);
			}

			return tempSophosDir;
		}

		/// <summary>
		/// Sophos_Tasksファイル格納処理
		/// </summary>
		/// <remarks>
		/// FJ_Sophos_Tasks系ファイルを、ターゲットパスにコピーする。
		/// </remarks>
		private void CopyTaskFiles(String sourcePath, String targetPath)
		{
			// Each file is copied in its own try block, so one failed copy does not stop the rest;
			// a missing source folder is only logged.
			try
			{
				//SophosのTaskファイルだけを取ってくる
				String[] fileEntries = Directory.GetFiles(sourcePath, "FJ_Sophos_Tasks*");
				foreach (string fileName in fileEntries)
				{
					try
					{
						// The target keeps the source file name inside the target folder.
						FileUtil.CopyFile(fileName, targetPath + @"\" + Path.GetFileName(fileName));
						NcLogger.Information(MethodBase.GetCurrentMethod(), "Success Taskfile copy TaskFile={0}", fileName);
					}
					catch (Exception e)
					{
						NcLogger.WriteException(e);
					}
				}
			}
			catch (DirectoryNotFoundException)
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), "TasksFolder is does not exist");
			}
			catch (Exception e)
			{
				NcLogger.WriteException(e);
			}
		}

		/// <summary>
		/// Sophosログファイルをターゲットパスにコピー
		/// </summary>
		private void CopyLogFile(string sourcePath, string targetPath)
		{
			// Copies logs in order of last write time, oldest first. Unlike CopyTaskFiles, one
			// failed copy ends the loop.
			try
			{
				//タイムスタンプでソート
				String[] fileEntries = Directory.GetFiles(sourcePath, "SophosScanCoordinator*.log");
				IEnumerable<String> fileList = from f in fileEntries orderby File.GetLastWriteTime(f) select f;

				foreach (string fileName in fileList)
				{
					FileUtil.CopyFile(fileName, targetPath + @"\" + Path.GetFileName(fileName));
					NcLogger.Information(MethodBase.GetCurrentMethod(), "Success LogFile copy LogFile={0}", fileName);
				}
			}
			catch (DirectoryNotFoundException)
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), "SophosLogFolder is does not exist");
			}
			catch (Exception e)
			{
				NcLogger.WriteException(e);
			}
		}

		/// <summary>
		/// Sophos情報格納フォルダ削除
		/// </summary>
		/// <remarks>
		/// Return値：true 削除成功またはフォルダなし、false 削除失敗
		/// </remarks>
		private bool DeleteSophosTempDir(String tempSophosDir)
		{
			// True when the folder did not exist or was deleted with its contents, and false only
			// when deletion threw.
			var ret = true;
			if (FileUtil.ExistDirectory(tempSophosDir))
			{
				try
				{
					NcLogger.Information(MethodBase.GetCurrentMethod(), "Sophos Temp Folder exist.");
					FileUtil.DeleteDirectory(tempSophosDir, true);
				}
				catch (Exception e)
				{
					ret = false;
					NcLogger.WriteException(e);
				}
			}

			return ret;
		}

		/// <summary>
		/// フラグファイルを作成する。
		/// </summary>
		/// <param name="tempSophosDir"> フラグを作成したい場所を指定</param>
		/// <remarks>
		/// 「deletefaild」ファイルを作成します。
		/// </remarks>
		private void CreateFlagFile(String tempSophosDir)
		{
			// Creates deletefaild inside the folder whose deletion failed; errors are logged only.
			try
			{
				//フラグファイルのパス
				String tempSophostargetDir = FileUtil.JoinPathName(tempSophosDir, "deletefaild");

				//作成する（タイムスタンプ更新）
				NcLogger.Information(MethodBase.GetCurrentMethod(), "CreateFile={0}", tempSophostargetDir);
				FileUtil.CreateFile(tempSophostargetDir);
			}
			catch (Exception e)
			{
				NcLogger.WriteException(e);
			}
		}

		/// <summary>
		/// Sophosのレジストリ情報を収集し、結果ファイルに書き込む
		/// </summary>
		/// <param name="tempSophosDir">Sophos一時格納ディレクトリ</param>
		private void GetSophosRegistry(String tempSophosDir)
		{
			//一時フォルダの削除に失敗している場合は収集しない
			if (FileUtil.ExistFile(FileUtil.JoinPathName(tempSophosDir, "deletefaild")))
			{
				// With the flag file present, no data file is written.
				return;
			}

			// SophosRegData.rst holds the [SCHEDULE] and [SCANDATE] sections written by the two
			// methods below.
			String sophosRegDataFile = FileUtil.JoinPathName(tempSophosDir, "SophosRegData.rst");
			try
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), "CreateFile={0}", sophosRegDataFile);
				FileUtil.CreateFile(sophosRegDataFile);
			}
			catch (Exception e)
			{
				NcLogger.WriteException(e);
				return;
			}

			// Both methods write to the same INI file, each to its own section.
			GetScheduleSetting(sophosRegDataFile);
			GetLastScanDate(sophosRegDataFile);
		}

		/// <summary>
		/// Sophosの予約スキャン設定の収集
		/// </summary>
		/// <remarks>
		/// HKEY_LOCAL_MACHINE\SOFTWARE\Sophos\Management\Policy\ThreatProtection の下から20桁数字のサブキーを探し、
		/// その下の「scheduled_scans\scan_000000」に「days_of_week」と「time」が設定されているかを確認して、結果を[SCHEDULE]-[RESULT]に書き込む。
		/// </remarks>
		private void GetScheduleSetting(string targetPath)
		{
			// Finds the first subkey of exactly 20 digits and checks that time and days_of_week
			// exist under scheduled_scans\scan_000000. The result is written to [SCHEDULE] RESULT
			// in finally.
			string[] subKeyNames;
			string scheduledScansKey = String.Empty;
			string baseSubScansKey;
			string daysOfWeekKey;
			string timeKey;
			var mb = System.Reflection.MethodBase.GetCurrentMethod();
			// Starts as faild, which is what gets written when an exception ends the lookup.
			String result = ScanDataRes.faild.ToString();

			//ベースキー
			string regPath = "SOFTWARE\\Sophos\\Management\\Policy\\ThreatProtection";
			//２０桁数字の文字列を検出する正規表現
			RegexTextFilter scheduledScansKeyMonitor = new RegexTextFilter("^[0-9]{20}$");

			baseSubScansKey = "\\scheduled_scans\\scan_000000";
			daysOfWeekKey = "days_of_week";
			timeKey = "time";

			//キーが存在していなければ作成を行わない。
			try
			{
				// A 64-bit OS reads through Registry64Util; otherwise RegistryUtil is used with
				// the same steps.
				if (OsInformation.Is64BitOS())
				{
					if (!Registry64Util.Exists(Registry.LocalMachine, regPath))
					{
						NcLogger.Information(mb, "Reg Not exist : {0}", regPath);
						result = ScanDataRes.notexist.ToString();
						return;
					}


					//２０桁数字から始まる値を持つサブキーを探す
					subKeyNames = Registry64Util.GetSubKeyNames(Registry.LocalMachine, regPath);
					if (subKeyNames == null)
					{
						NcLogger.Information(mb, "Subkeys Not exist : {0}", regPath);
						result = ScanDataRes.notexist.ToString();
						return;
					}


					bool ret = false;

					// Stops at the first name matching the pattern; later matches are ignored.
					foreach (String val in subKeyNames)
					{
						scheduledScansKey = val;

						//２０桁数字かどうかチェック
						bool isMatch = scheduledScansKeyMonitor.Match(val);
						if (!isMatch)
						{
							NcLogger.Information(mb, "Not Regex Match RegSubKey = {0}", val);
							continue;
						}
						ret = true;
						NcLogger.Information(mb, "Regex Match RegSubKey = {0}", val);
						break;
					}
					// With no matching subkey the result becomes notexist.
					if (!ret)
					{
						result = ScanDataRes.notexist.ToString();
						return;
					}

					//確認するキーを特定する
					regPath = RegistryUtil.Combine(regPath, scheduledScansKey + baseSubScansKey);

					//予約スキャンが設定されているかの確認
					if (Registry64Util.Exists(Registry.LocalMachine, regPath, daysOfWeekKey) 
						&& Registry64Util.Exists(Registry.LocalMachine, regPath, timeKey))
					{
						//但し「time」か「days_of_week」のどちらかの値が空（値の名前はあるが中身がない）であった場合は実行予定は無いものとする。
						if (String.IsNullOrEmpty(Registry64Util.GetString(Registry.LocalMachine, regPath, timeKey)) 
							|| Registry64Util.GetMultiString(Registry.LocalMachine, regPath, daysOfWeekKey) == null)
						{
							NcLogger.Information(mb, "Entry(Time Or Week) is Empty");
							return;
						}
						//これで値があることが確定＝スケジュール登録されている
						result = ScanDataRes.scheduled.ToString();
					}
					else
					{
						NcLogger.Information(mb, "SubKeys is Empty");
						result = ScanDataRes.notexist.ToString();
					}
				}
				else
				{
					if (!RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, regPath))
					{
						NcLogger.Information(mb, "Reg Not exist : {0}", regPath);
						result = ScanDataRes.notexist.ToString();
						return;
					}

					//２０桁数字から始まる値を持つサブキーを探す
					subKeyNames = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HKLM, regPath);
					if (subKeyNames == null)
					{
						NcLogger.Information(mb, "Subkeys Not exist : {0}", regPath);
						result = ScanDataRes.notexist.ToString();
						return;
					}


					bool ret = false;

					foreach (string val in subKeyNames)
					{
						scheduledScansKey = val;

						//２０桁数字かどうかチェック
						bool isMatch = scheduledScansKeyMonitor.Match(val);
						if (!isMatch)
						{
							NcLogger.Information(mb, "Not Regex Match RegSubKey = {0}", val);
							continue;
						}
						ret = true;
						NcLogger.Information(mb, "Regex Match RegSubKey = {0}", val);
						break;
					}
					if (!ret)
					{
						result = ScanDataRes.notexist.ToString();
						return;
					}

					//確認するキーを特定する
					regPath = RegistryUtil.Combine(regPath, scheduledScansKey + baseSubScansKey);

					//予約スキャンが設定されているかの確認
					if (RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, regPath, daysOfWeekKey) 
						&& RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, regPath, timeKey))
					{
						//但し「time」か「days_of_week」のどちらかの値が空（値の名前はあるが中身がない）であった場合は実行予定は無いものとする。
						if (String.IsNullOrEmpty(RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, regPath, timeKey)) 
							|| RegistryUtil.GetMultiString(RegistryUtil.Hkey.HKLM, regPath, daysOfWeekKey) == null)
						{
							NcLogger.Information(mb, "Entry(Time Or Week) is Empty");
							return;
						}
						//これで値があることが確定＝スケジュール登録されている
						result = ScanDataRes.scheduled.ToString();
					}
					else
					{
						NcLogger.Information(mb, "SubKeys is Empty");
						result = ScanDataRes.notexist.ToString();
					}
				}

				return;
			}
			catch (Exception e)
			{
				NcLogger.WriteException(e);
			}
			finally
			{
				//結果ファイルのINIの専用のキー項目に保存する
				try
				{
					// Runs after every return inside the try block as well as after an exception,
					// so the section is written in each case.
					using (IniFile ini = new IniFile(targetPath))
					{
						ini.Set("SCHEDULE", "RESULT", result);
						ini.Save();

						NcLogger.Information(mb, "Write [SCHEDULE]-[RESULT] = {0}", result);
					}
				}
				catch (Exception e)
				{
					NcLogger.WriteException(e);
				}
			}
		}

		/// <summary>
		/// Sophosのスキャン情報の収集結果を表す文言
		/// </summary>
		enum ScanDataRes
		{
			/// <summary>
			/// Sophosの予約スキャンが設定されている
			/// </summary>
			scheduled,

			/// <summary>
			/// レジストリ情報がアクセスできないなどの要因による失敗
			/// </summary>
			faild,

			/// <summary>
			/// Sophosのスキャン情報が存在しない
			/// </summary>
			notexist
		}

		/// <summary>
		/// 前回のシステムスキャン実施日時の収集
		/// </summary>
		/// <remarks>
		/// HKEY_LOCAL_MACHINE\SOFTWARE\Sophos\EndpointDefense\OnDemandScan の LastSystemScanTime を取得し、
		/// 結果を[SCANDATE]-[DATE]に書き込む。
		/// </remarks>
		void GetLastScanDate(String targetPath)
		{
			// Reads LastSystemScanTime as a QWORD and writes its decimal text, or a status word,
			// to [SCANDATE] DATE.
			ulong lastScanDateTicks = 0;
			String result = ScanDataRes.faild.ToString();


			//ベースキー
			String regPath = @"SOFTWARE\Sophos\EndpointDefense\OnDemandScan";
			String regVal = "LastSystemScanTime";

			var mb = System.Reflection.MethodBase.GetCurrentMethod();

			try
			{
				if (OsInformation.Is64BitOS())
				{
					if (Registry64Util.Exists(Registry.LocalMachine , regPath, regVal))
					{
						lastScanDateTicks = Registry64Util.GetQword(Registry.LocalMachine, regPath, regVal);
					}
					else
					{
						// A missing value makes the result notexist.
						NcLogger.Information(mb, "Entry Not exist : {0}", regVal);
						result = ScanDataRes.notexist.ToString();
					}
					NcLogger.Information(mb, "LastSystemScanTime is {0}", lastScanDateTicks);

					// A non-zero value replaces the status word with its decimal digits, for
					// example 133000000000000000.
					if (lastScanDateTicks != 0)
					{
						result = lastScanDateTicks.ToString();
					}
				}
				else
				{
					if (RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, regPath, regVal))
					{
						lastScanDateTicks = RegistryUtil.GetQword(RegistryUtil.Hkey.HKLM, regPath, regVal);
					}
					else
					{
						NcLogger.Information(mb, "Entry Not exist : {0}", regVal);
						result = ScanDataRes.notexist.ToString();
					}
					NcLogger.Information(mb, "LastSystemScanTime is {0}", lastScanDateTicks);

					if (lastScanDateTicks != 0)
					{
						result = lastScanDateTicks.ToString();
					}
				}
			}
			catch (Exception e)
			{
				NcLogger.WriteException(e);
			}
			finally
			{
				//結果ファイルのINIの専用のキー項目に保存する
				try
				{
					// Written in finally, so an exception during the read still records faild.
					using (IniFile ini = new IniFile(targetPath))
					{
						ini.Set("SCANDATE", "DATE", result);
						ini.Save();

						NcLogger.Information(MethodBase.GetCurrentMethod(), "Write [SCANDATE]-[DATE] = {0}", result);
					}
				}
				catch (Exception e)
				{
					NcLogger.WriteException(e);
				}
			}
		}
		
		#endregion
	}

}
