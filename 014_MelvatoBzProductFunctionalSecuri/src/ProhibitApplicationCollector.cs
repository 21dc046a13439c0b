/*
 * Collects the status of prohibited software by running an external scanner and reading back its
 * result file. It first writes up to three Unicode INI files into the preference folder: scan
 * settings, a hash list from policy and a hash list from the dictionary. It then starts
 * SpSecProhibitProduct.exe with "/M2" and polls every 500 ms until the Exited handler sets
 * isProcessExit or the remote collector reports a suspend. Only after a normal exit does it parse
 * the result file into the ProhibitApplicationResult attached to the XML. The finally block
 * removes the INI files and a Temp registry subtree whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Collections;
using Melvato.Util.IO;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp {
	/// <summary>
	///  禁止ソフトの状況を収集するクラスです。
	/// </summary>
	public class ProhibitApplicationCollector : AbstractSecurityCollector, ISecurityCollector {

		/// <summary>メインファイル名</summary>
		private const string MAIN_INI_FILE_NAME = "SpSecProhibitProduct.ini";
		/// <summary>ユーザ指定ファイル名</summary>
		private const string USER_INI_FILE_NAME = "SpSecProhibitProductHashUser.ini";
		/// <summary>システム指定ファイル名</summary>
		private const string SYSTEM_INI_FILE_NAME = "SpSecProhibitProductHash.ini";

		/// <summary>結果ファイル名</summary>
		private const string RESULT_FILE_NAME = "SpSecProhibitProduct.rst";

		/// <summary>実行ファイル名</summary>
		private const string EXE_FILE_NAME = "SpSecProhibitProduct.exe";

		/// <summary>実行ファイルの起動引数</summary>
		private const string EXE_ARGS = "/M2";

		/// <summary>INIファイルのINITセクション名</summary>
		private const string INI_SECTION_INIT = "INIT";
		/// <summary>INIファイルのSleepTimeキー</summary>
		private const string INI_KEY_SLEEP_TIME = "SleepTime";
		/// <summary>INIファイルのScanWeekキー</summary>
		private const string INI_KEY_SCAN_WEEK = "ScanWeek";
		/// <summary>INIファイルのScanModeキー</summary>
		private const string INI_KEY_SCAN_MODE = "ScanMode";
		/// <summary>INIファイルのScanListセクション名</summary>
		private const string INI_SECTION_SCANLIST = "ScanList";

		/// <summary>INIファイルのPROCESSPRIORITYセクション名</summary>
		private const string INI_SECTION_PROCESS_PRIORITY = "PROCESSPRIORITY";
		/// <summary>INIファイルのPriorityキー</summary>
		private const string INI_KEY_PRIORITY = "Priority";

		/// <summary>INIファイルのリストセクション名</summary>
		private const string INI_SECTION_APPLIST = "HashList";

		/// <summary>RSTファイルのRESULTセクション名</summary>
		private const string RST_SECTION_NAME = "RESULT";

		/// <summary>RSTファイルのversionキー</summary>
		private const string RST_KEY_VERSION = "version";
		/// <summary>RSTファイルのcodeキー</summary>
		private const string RST_KEY_CODE = "code";
		/// <summary>RSTファイルのerrorキー</summary>
		private const string RST_KEY_ERROR = "error";
		/// <summary>RSTファイルのmessage001キー</summary>
		private const string RST_KEY_MESSAGE001 = "message001";
		/// <summary>RSTファイルのmessage002キー</summary>
		private const string RST_KEY_MESSAGE002 = "message002";
		/// <summary>RSTファイルのscan_dateキー</summary>
		private const string RST_KEY_SCAN_DATE = "scan_date";
		/// <summary>RSTファイルの検知リスト製品名キー</summary>
		private const string RST_KEY_PRODUCT_NAME = "product_name_";
		/// <summary>RSTファイルの検知リストファイル名キー</summary>
		private const string RST_KEY_FILE_NAME = "file_name_";

		/// <summary>
		/// 実行ファイルが終了したか
		/// </summary>
		private bool isProcessExit = false;

		/// <summary>
		/// {@inheritDoc}
		/// </summary>
		public void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml, IRemoteSecurityCollector remoteSecurityCollector) {
			MethodBase method = MethodInfo.GetCurrentMethod();

			// When the policy is off, the method returns before anything is written to xml, so
			// ProhibitApplication stays unset rather than holding a failed result.
			if (!BzManagePolicy.IsValid("SE_SW_PRO_ProhibitApplication")) {
				NcLogger.Information(method, "SW_PRO_ProhibitApplicationは無効");
				return;
			}

			xml.Software.Version = GetModuleVersion();

			// The result is attached to the XML before any work starts, so the catch block below
			// only has to mark it failed.
			ProhibitApplicationResult result = new ProhibitApplicationResult();
			xml.Software.ProhibitApplication = result;

			// INI writing, process start and result parsing (including int.Parse of the code) all
			// fall into the single catch, which reports SEC-1005.
			try {
				// iniファイル作成
				CreateMainIniFile(condition, remoteSecurityCollector);
				// Both hash-list files are optional: each method writes nothing when its list is
				// empty or its policy is off.
				CreateUserIniFile();
				CreateSystemIniFile();

				// 実行
				NcLogger.Trace(method, "{0}実行開始", EXE_FILE_NAME);
				string exe = NcEnvironment.MakeProgramFilePath(EXE_FILE_NAME);

				Process p = new Process();
				p.StartInfo.FileName = exe;
				p.StartInfo.Arguments = EXE_ARGS;
				// Exited is raised only because EnableRaisingEvents is set to true on the next
				// line, before Start.
				p.Exited += new EventHandler(Process_Exited);		// 終了イベント
				p.EnableRaisingEvents = true;
				p.Start();

				// Separates the kill path from a normal exit, so the result file is read only when
				// the scanner finished by itself.
				bool suspended = false;
				// イベントが失敗することがあるため、ループでチェック
				while (true) {

					// The loop has no timeout. It ends only when the exit flag is set or a
					// non-null remote collector reports a suspend.
					Thread.Sleep(500);

					if (isProcessExit) {
						break;
					}

					// サスペンドのチェック
					if (remoteSecurityCollector != null && remoteSecurityCollector.IsSuspend()) {
						// On suspend, the scanner is killed and the result is marked false. The
						// result file is not read.
						NcLogger.Information(method, "セキュリティ診断中断");
						ProcessUtilEx.KillProcessSafely(p);
						suspended = true;
						result.Result = false;
						break;
					}

				}
				if (!suspended) {
					NcLogger.Information(method, "{0}正常終了", EXE_FILE_NAME);

					// 結果ファイル作成
					// Success is set first; ReadResultFile sets it back to false when the RESULT
					// section is missing.
					result.Result = true;
					ReadResultFile(result);
				}

			} catch (Exception e) {
				// This overwrites any MessageId that ReadResultFile had already set from the
				// result file.
				NcLogger.Error(e);

				result.Result = false;
				result.MessageId = "SEC-1005";

			} finally {
				// iniファイル削除
				DeleteIniFile();
				// レジストリ削除
				DeleteRegistry();
			}

		}

		/// <summary>
		/// プロセス完了処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Process_Exited(object sender, EventArgs e) {
			// The only writer of the flag. It runs from the Process Exited event, and the polling
			// loop in AppendSecurityStatus reads it.
			isProcessExit = true;
		}

		/// <summary>
		/// {@inheritDoc}
		/// </summary>
		public void AppendNotLogonError(InventryXml xml, string messageId) {

		}

		/// <summary>
		/// メインファイル作成
		/// </summary>
		/// <param name="condition"></param>
		/// <param name="remoteSecurityCollector"></param>
		private void CreateMainIniFile(SecurityCollectCondition condition, IRemoteSecurityCollector remoteSecurityCollector) {
			// Builds the sections in the order INIT, ScanList (when there is one),
			// PROCESSPRIORITY. INIT is added to the file exactly once, on every path, after its
			// ScanMode key is set.
			MethodBase method = MethodInfo.GetCurrentMethod();

			using (IniFile file = new IniFile()) {

				// INITセクション
				IniFileSection initSetion = new IniFileSection(INI_SECTION_INIT);
				initSetion.Add(INI_KEY_SCAN_WEEK, BzManagePolicy.GetPolicyValue("SE_SW_PRO_ScanWeek"));
				initSetion.Add(INI_KEY_SLEEP_TIME, BzManagePolicy.GetPolicyValue("SE_SW_PRO_SleepTime"));

				// ScanMode stays 0 only outside VDI when no scan folders are configured. Every
				// other path writes 1.
				int scanMode = 0;
				if (BzManagePolicy.IsValid("SE_SW_PRO_ScanFolder")) {
					string[] scanFolder = BzManagePolicy.GetPolicyValues("SE_SW_PRO_ScanFolder");
					if (scanFolder != null && scanFolder.Length > 0) {
						scanMode = 1;

						initSetion.Add(INI_KEY_SCAN_MODE, scanMode.ToString());

						file.Add(initSetion);

						/* VDI環境の場合、読み込み可能な禁止ソフト走査対象のみ表示する */
						if (BzEnvironment.IsVdiEnvironment()) {
							// ScanListセクション
							IniFileSection scanListSetion = new IniFileSection(INI_SECTION_SCANLIST);

							string[] readable;
							string[] scanFolderEnv;

							// In VDI the remote collector must be non-null here. Policy folders
							// are expanded first, so they can be prefix-matched against the
							// readable roots.
							scanFolderEnv = remoteSecurityCollector.ExpandEnvironmentVariables(scanFolder);
							readable = remoteSecurityCollector.GetProhibitApplicationScanFolder();

							// A folder is kept if it starts with any readable root, ignoring case.
							// Keys keep the policy index, so gaps can appear. Example: expanded
							// {"C:\Apps\X", "D:\Data"} with readable {"c:\apps"} gives only
							// List0=C:\Apps\X.
							for (int i = 0; i < scanFolderEnv.Length; i++) {
								for (int j = 0; j < readable.Length; j++) {
									if (scanFolderEnv[i].StartsWith(readable[j], StringComparison.OrdinalIgnoreCase)) {
										scanListSetion.Add(string.Format("List{0}", i), scanFolderEnv[i]);
										break;
									}
								}
							}
							// 表示件数が0件の場合、読取許可が確認されている走査対象フォルダ全てを表示する
							if (scanListSetion.Count == 0) {
								// Fallback when no policy folder is readable: every readable root
								// is listed instead, keyed List0 upward.
								for (int i = 0; i < readable.Length; i++) {
									scanListSetion.Add(string.Format("List{0}", i), readable[i]);
								}
							}

							file.Add(scanListSetion);
						/* その他の環境の場合、ポリシー値を表示する */
						} else {
							// ScanListセクション
							IniFileSection scanListSetion = new IniFileSection(INI_SECTION_SCANLIST);
							// Outside VDI the policy values are written unexpanded and unfiltered.
							for (int i=0; i<scanFolder.Length; i++) {
								scanListSetion.Add(string.Format("List{0}", i), scanFolder[i]);
							}

							file.Add(scanListSetion);
						}
					} else {
						// VDI環境の場合、読み込み可能な禁止ソフト走査対象フォルダを走査する
						if (BzEnvironment.IsVdiEnvironment()) {
							this.AddPolicyScanFolderList(file, initSetion, remoteSecurityCollector);
						// その他の環境の場合、走査フォルダ指定なしとする
						} else { 
							// INITセクション
							initSetion.Add(INI_KEY_SCAN_MODE, scanMode.ToString());

							file.Add(initSetion);
						}
					}
				} else {
					// VDI環境の場合、読み込み可能な禁止ソフト走査対象フォルダを走査する
					if (BzEnvironment.IsVdiEnvironment()) {
						this.AddPolicyScanFolderList(file, initSetion, remoteSecurityCollector);
					// その他の環境の場合、走査フォルダ指定なしとする
					} else { 
						// INITセクション
						initSetion.Add(INI_KEY_SCAN_MODE, scanMode.ToString());

						file.Add(initSetion);
					}
				}

				// PROCESSPRIORITYセクション
				IniFileSection processPrioritySetion = new IniFileSection(INI_SECTION_PROCESS_PRIORITY);
				// The priority value is written from ProcessPriority.ToString(), whatever form
				// that produces.
				processPrioritySetion.Add(INI_KEY_PRIORITY, condition.ProcessPriority.ToString());

				file.Add(processPrioritySetion);

				// 保存
				string path = FileUtil.JoinPathName(BzSecEnvironment.GetPrefPath(), MAIN_INI_FILE_NAME);
				// Encoding.Unicode writes UTF-16 little-endian. ReadResultFile loads the result
				// file with the same encoding.
				file.Save(path, System.Text.Encoding.Unicode);
				NcLogger.Trace(method, "{0}を作成", MAIN_INI_FILE_NAME);
			}
		}

		/// <summary>
		/// 禁止ソフト走査フォルダ一覧に表示リストを取得してiniセクションに追加する。
		/// </summary>
		/// <param name="iniFile"></param>
		/// <param name="initSetion"></param>
		/// <param name="remoteSecurityCollector"></param>
		private void AddPolicyScanFolderList(IniFile iniFile, IniFileSection initSetion, IRemoteSecurityCollector remoteSecurityCollector) {
			// ScanMode is forced to 1 even if the remote collector returns no readable folders, in
			// which case ScanList is written empty.
			int scanMode = 1;

			initSetion.Add(INI_KEY_SCAN_MODE, scanMode.ToString());

			iniFile.Add(initSetion);

			// ScanListセクション
			string[] readable = remoteSecurityCollector.GetProhibitApplicationScanFolder();
			IniFileSection scanListSetion = new IniFileSection(INI_SECTION_SCANLIST);
			for (int i = 0; i < readable.Length; i++) {
				scanListSetion.Add(string.Format("List{0}", i), readable[i]);
			}

			iniFile.Add(scanListSetion);
		}

		/// <summary>
		/// ユーザ指定ファイル作成
		/// 
		/// SpSecProhibitProductHashUser.ini
		/// </summary>
		private void CreateUserIniFile() {
			MethodBase method = MethodInfo.GetCurrentMethod();

			// When this policy is off, no user hash file is created. DeleteIniFile tolerates the
			// file being absent.
			if (!BzManagePolicy.IsValid("SE_SW_PRO_ProhibitApplicationList")) {
				return;
			}

			using (IniFile file = new IniFile()) {

				// リストセクション
				List<BzMPDicProhibitApplication> appList = BzManagePolicy.GetUserDicProhibitApplication();
				NcLogger.Trace(method, "禁止ソフト件数（ポリシー）：{0}", appList.Count);
				// An empty list produces no file at all, not a file with an empty HashList
				// section.
				if (appList.Count > 0) {
					AddToIniFile(file, appList);

					// 保存
					string path = FileUtil.JoinPathName(BzSecEnvironment.GetPrefPath(), USER_INI_FILE_NAME);
					file.Save(path, System.Text.Encoding.Unicode);
					NcLogger.Trace(method, "{0}を作成", USER_INI_FILE_NAME);
				}
			}
		}

		/// <summary>
		/// システム指定ファイル作成
		/// 
		/// SpSecProhibitProductHash.ini
		/// </summary>
		private void CreateSystemIniFile() {
			MethodBase method = MethodInfo.GetCurrentMethod();

			using (IniFile file = new IniFile()) {

				// リストセクション
				List<BzMPDicProhibitApplication> appList = BzManagePolicyDic.GetDicProhibitApplication();
				NcLogger.Trace(method, "禁止ソフト件数（辞書）：{0}", appList.Count);
				if (appList.Count > 0) {
					AddToIniFile(file, appList);

					// 保存
					string path = FileUtil.JoinPathName(BzSecEnvironment.GetPrefPath(), SYSTEM_INI_FILE_NAME);
					file.Save(path, System.Text.Encoding.Unicode);
					NcLogger.Trace(method, "{0}を作成", SYSTEM_INI_FILE_NAME);
				}
			}
		}

		/// <summary>
		/// リストセクションのデータを追加
		/// </summary>
		/// <param name="iniFile"></param>
		/// <param name="appList"></param>
		private void AddToIniFile(IniFile iniFile, List<BzMPDicProhibitApplication> appList) {

			// Each key uses the entry's position in the list, and entries with Valid false are
			// skipped, so keys may have gaps. Example: entries 0 and 2 valid and entry 1 invalid
			// give List0 and List2.
			IniFileSection listSetion = new IniFileSection(INI_SECTION_APPLIST);
			for (int i = 0; i < appList.Count; i++) {
				BzMPDicProhibitApplication app = appList[i];
				if (app.Valid) {
					// The fields are joined with commas and no escaping. A title that contains a
					// comma adds an extra field to the line.
					string appStr = string.Format("{0},{1},{2},{3}", app.Title, app.FileHash, app.FileSize, app.FileName);
					listSetion.Add(string.Format("List{0}", i), appStr);
				}
			}

			iniFile.Add(listSetion);
		}

		/// <summary>
		/// Iniファイル削除
		/// </summary>
		private void DeleteIniFile() {
			string path = BzSecEnvironment.GetPrefPath();

			// Each of the three files is checked and deleted independently, so a file that was
			// never written is simply skipped.
			string file = FileUtil.JoinPathName(path, MAIN_INI_FILE_NAME);
			if (FileUtil.ExistFile(file)) {
				DeleteFileSafety(file);
			}

			file = FileUtil.JoinPathName(path, USER_INI_FILE_NAME);
			if (FileUtil.ExistFile(file)) {
				DeleteFileSafety(file);
			}

			file = FileUtil.JoinPathName(path, SYSTEM_INI_FILE_NAME);
			if (FileUtil.ExistFile(file)) {
				DeleteFileSafety(file);
			}
		}

		/// <summary>
		/// ファイルの削除を例外を無視して実行
		/// </summary>
		/// <param name="file"></param>
		private void DeleteFileSafety(string file) {
			try {
				// Errors are logged and swallowed, so a file that cannot be deleted does not stop
				// the other deletions or throw out of the caller's finally block.
				FileUtil.DeleteFile(file);
			} catch (Exception e) {
				NcLogger.Error(e);
			}
		}

		/// <summary>
		/// 結果ファイル読込
		/// </summary>
		/// <param name="result"></param>
		private void ReadResultFile(ProhibitApplicationResult result) {
			using (IniFile file = new IniFile()) {

				// The result file is read from the rst folder, not the preference folder where the
				// INI files are written.
				string resultFile = FileUtil.JoinPathName(BzSecEnvironment.GetRstPath(), RESULT_FILE_NAME);
				file.Load(resultFile, System.Text.Encoding.Unicode);

				IniFileSection section;
				try {
					// A missing RESULT section is logged and the result file removed; the method
					// then returns with Result set to false.
					section = file[RST_SECTION_NAME];
				} catch (Exception) {
					NcLogger.Error(MethodInfo.GetCurrentMethod(), "ReaResultFile Failed to read SpSecProhibitProduct.rst");
					result.Result = false;

					// 操作ログに渡してはいけないのでここでログのみ出力
					try {
						FileUtil.DeleteFile(resultFile);
					} catch (Exception e) {
						NcLogger.Error(e);
					}
					return;
				}

				result.Result = true;
				// Version, code, error and scan_date are read without ContainsKey checks, unlike
				// the message keys below. Any exception here, such as int.Parse on a non-numeric
				// code, reaches the caller's catch.
				result.Version = section[RST_KEY_VERSION].Value;
				result.Code = int.Parse(section[RST_KEY_CODE].Value);
				// The error value becomes a message id by prefixing it, so error=1002 gives
				// "SEC-1002".
				result.MessageId = "SEC-" + section[RST_KEY_ERROR].Value;

				// The two detail messages are optional and are appended in order: message001, then
				// message002.
				result.DetailMessageList = new List<string>();
				if (section.ContainsKey(RST_KEY_MESSAGE001)) {
					result.DetailMessageList.Add(section[RST_KEY_MESSAGE001].Value);
				}
				if (section.ContainsKey(RST_KEY_MESSAGE002)) {
					result.DetailMessageList.Add(section[RST_KEY_MESSAGE002].Value);
				}

				result.ScanDate = section[RST_KEY_SCAN_DATE].Value;

				int index = 1;
				while (true) {
					// Keys are zero-padded to three digits: index 1 reads product_name_001 and
					// file_name_001. Past 999 the index prints as four digits.
					string i = index.ToString("D3");
					string productKey = RST_KEY_PRODUCT_NAME + i;
					string fileKey = RST_KEY_FILE_NAME + i;

					// The scan stops at the first index where either key is missing.
					// ApplicationList stays null when nothing was detected.
					if (!section.ContainsKey(productKey) || !section.ContainsKey(fileKey)) {
						break;
					}

					if (result.ApplicationList == null) {
						result.ApplicationList = new List<ProhibitApplicationItem>();
					}

					ProhibitApplicationItem item = new ProhibitApplicationItem();
					item.Title = section[productKey].Value;
					item.FileName = section[fileKey].Value;
					result.ApplicationList.Add(item);

					index++;
				}
			}
		}

		/// <summary>
		/// 禁止ソフトからレジストリを削除する。
		/// </summary>
		private void DeleteRegistry() {
			MethodBase method = MethodInfo.GetCurrentMethod();

			try {
				// 禁止ソフトからTempフォルダを削除する。
				string tempRegistListPath = Melvato.Util.NcUtilEnvironment.GetAppRegistry() + "\\Temp";
				if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, tempRegistListPath)) {
					RegistryUtil.DeleteSubKeyTree(RegistryUtil.Hkey.HKLM, tempRegistListPath);
					NcLogger.Trace(method, "DeleteRegistry");
				}
			} catch (Exception) {

			}
		}

	}
}
