/*
 * Gathers security-check data for an inventory XML object: whether required software is present,
 * and the installed Firefox and Thunderbird versions. RequiredApplicationCollector builds up to
 * three INI files from fixed settings, user policy and the system policy dictionary, runs a
 * console program, and reads a result INI back into a RequiredApplicationResult. The user's
 * APPDATA and USERPROFILE values are fetched over IPC first and kept in fields, because
 * AddToIniFile needs them for path substitution. The INI files are deleted afterwards whether or
 * not the run succeeded. FirefoxCollector and ThunderbirdCollector read the version from HKLM,
 * trying the 64-bit view before the 32-bit one, and then trim it and convert it to a
 * ProductVersion.
 */
using Microsoft.Win32;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.IO;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
	#region Required Application

	/// <summary>
	/// 必須ソフト起動確認（v6）獲得情報収集処理です。　 
	/// </summary>
	public class RequiredApplicationCollector : AbstractSecurityCollector, ISecurityCollector
	{
		#region Definition.

		/// <summary>メインINIファイル名</summary>
		private const String MAIN_INI_FILE_NAME = "SpSecIndispensableProduct.ini";
		/// <summary>ユーザINIファイル名</summary>
		private const String USER_INI_FILE_NAME = "SpSecIndispensableProductUser.ini";
		/// <summary>システムINIファイル名</summary>
		private const String SYSTEM_INI_FILE_NAME = "SpSecIndispensableProductSystem.ini";
		/// <summary>リザルトファイル名</summary>
		private const String RESULT_FILE_NAME = "SpSecIndispensableProduct.rst";
		/// <summary>実行ファイル名</summary>
		private const String EXE_FILE_NAME = "SpSecIndispensableProduct.exe";

		/// <summary>INIセクション名</summary>
		const String INI_SECTION_NAME = "INIT";
		/// <summary>INIキー名（アラートレベル）</summary>
		const String INI_KEY_ALARM_LEVEL = "AlarmLevel";
		/// <summary>INIキー名（検査日数）</summary>
		const String INI_KEY_SCAN_LIMIT_DATE = "ScanLimitDate";
		/// <summary>INIキー名（検査週）</summary>
		const String INI_KEY_SCAN_WEEK = "ScanWeek";
		/// <summary>INIキー名（検査種別）</summary>
		const String INI_KEY_ITEM_TYPE = "ItemType";
		/// <summary>INIキー名（検査項目タイトル）</summary>
		const String INI_KEY_ITEM_TITLE = "ItemTitle";
		/// <summary>INIキー名（ファイル名）</summary>
		const String INI_KEY_FILE_NAME = "FileName";
		/// <summary>INIキー名（ファイルバージョン）</summary>
		const String INI_KEY_FILE_VERSION = "FileVersion";
		/// <summary>INIキー名（ファイル最終更新日時）</summary>
		const String INI_KEY_FILE_LASTWRITETIME = "FileLastWriteTime";
		/// <summary>INIキー名（Regキー）</summary>
		const String INI_KEY_REG_KEY = "RegKey";
		/// <summary>INIキー名（Regサブキー）</summary>
		const String INI_KEY_REG_SUB_KEY = "RegSubKey";
		/// <summary>INIキー名（Reg値名）</summary>
		const String INI_KEY_REG_VALUE_NAME = "RegValueName";
		/// <summary>INIキー名（Reg種別）</summary>
		const String INI_KEY_REG_TYPE = "RegType";
		/// <summary>INIキー名（Reg値情報）</summary>
		const String INI_KEY_REG_DATA = "RegData";

		/// <summary>RESULTセクション名</summary>
		const String RST_SECTION_NAME = "RESULT";
		/// <summary>RESULTキー名（バージョン）</summary>
		const String RST_KEY_VERSION = "version";
		/// <summary>RESULTキー名（実行結果コード）</summary>
		const String RST_KEY_CODE = "code";
		/// <summary>RESULTキー名（実行結果エラー番号下3桁）</summary>
		const String RST_KEY_ERROR = "error";
		/// <summary>RESULTキー名（実行結果メッセージ1行目）</summary>
		const String RST_KEY_MESSAGE001 = "message001";
		/// <summary>RESULTキー名（実行結果メッセージ2行目）</summary>
		const String RST_KEY_MESSAGE002 = "message002";
		/// <summary>RESULTキー名（最終検査日時）</summary>
		const String RST_KEY_SCAN_DATE = "scan_date";
		/// <summary>RESULTキー名（検査結果タイトル）のプレフィックス</summary>
		const String RST_KEY_ITEM_TITLE = "item_title_";
		/// <summary>RESULTキー名（検査結果ステータス）のプレフィックス</summary>
		const String RST_KEY_ITEM_STATUS = "item_status_";

		#endregion

		#region Member

		/// <summary>Appdata Env</summary>
		private string appdata = null;

		/// <summary>UserProfile Env</summary>
		private string userprofile = null;

		private IRemoteSecurityCollector remoteSecurityCollector = null;

		#endregion

		#region Method

		/// <summary>
		/// AppendSecurityStatus
		/// </summary>
		/// <param name="condition">condition</param>
		/// <param name="xml">xml</param>
		/// <param name="remoteSecurityCollector">remoteSecurityCollector</param>
		public void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml, IRemoteSecurityCollector remoteSecurityCollector)
		{
			// The reflected method is passed to every logger call in this method as its context.
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			// When the policy is disabled, the method returns before the result object is created,
			// so xml.Software.RequiredApplication stays unset.
			if (!BzManagePolicy.IsValid("SE_SW_REQ_RequiredApplication"))
			{
				NcLogger.Information(MethodBase, "SW_REQ_RequiredApplicationは無効");
				return;
			}

			// バージョン獲得
			xml.Software.Version = this.GetModuleVersion();

			// SW_REQ_RequiredApplicationオブジェクト作成
			RequiredApplicationResult result = new RequiredApplicationResult();
			// The result is attached before any work starts, so a failure later still leaves an
			// object in the XML with Result false and SEC-1005.
			xml.Software.RequiredApplication = result;

			// This block has its own try so that a failed IPC call only leaves appdata and
			// userprofile null; INI creation and the run below still go ahead.
			try
			{
				// 環境変数獲得
				if (null != remoteSecurityCollector)
				{
					foreach (string param in remoteSecurityCollector.getUserEnvironmentValue())
					{
						if (param.StartsWith("APPDATA"))
						{
							this.appdata = param.Substring(param.IndexOf("=") + 1);
						}

						if (param.StartsWith("USERPROFILE"))
						{
							this.userprofile = param.Substring(param.IndexOf("=") + 1);
						}
					}

					NcLogger.Information(MethodBase, "AppendSecurityStatus() ユーザ環境変数 appdata:{0} userprofile:{1}", this.appdata, this.userprofile);
				}
				else
				{
					NcLogger.Warning(MethodBase, "AppendSecurityStatus() IRemoteSecurityCollectorがnullのため、ユーザ環境変数構築は行えない。");
				}
			}
            catch (Exception e)
            {
				NcLogger.Error(MethodBase, "ユーザ環境変数獲得失敗。Exception:{0}", e);
			}

			// All three INI files have to be written before the program starts. An exception from
			// creating them, running the program or reading the result lands in the catch below.
			try
			{
				// INIファイル作成
				this.CreateMainIniFile();
				this.CreateUserIniFile();
				this.CreateSystemIniFile();

				// 実行
				NcLogger.Trace(MethodBase, "{0}実行開始", EXE_FILE_NAME);
				// The program is found in the program directory and started with no arguments.
				// Only a negative return value counts as a failed run.
				Int32 nResult = ProcessUtil.RunConsoleProgram(NcEnvironment.MakeProgramFilePath(EXE_FILE_NAME), null);

				if (nResult >= 0)
				{
					NcLogger.Information(MethodBase, "{0}正常終了", EXE_FILE_NAME);

					// Resultファイル読み込み
					this.ReadResultFile(result);
				}
				else
				{
					NcLogger.Error(MethodBase, "{0}の実行時にエラーが発生しました", EXE_FILE_NAME);
					result.Result = false;
					result.MessageId = "SEC-1005";
				}
			}
			catch (Exception e)
			{
				// Every failure path ends with the same message id, SEC-1005.
				NcLogger.Error(e);
				result.Result = false;
				result.MessageId = "SEC-1005";
			}
			finally
			{
				// INIファイル削除
				this.DeleteIniFile();
			}
			return;
		}

		/// <summary>
		/// AppendNotLogonError
		/// </summary>
		/// <param name="xml">xml</param>
		/// <param name="messageId">messageId</param>
		public void AppendNotLogonError(InventryXml xml, String messageId)
		{
		}

		#region private

		/// <summary>
		/// メインINIファイルを作成する
		/// </summary>
		private void CreateMainIniFile()
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			// The main INI file is always written, even when the user and system INI files are
			// skipped.
			using (IniFile iniFile = new IniFile())
			{
				// セクション作成
				IniFileSection section = new IniFileSection(INI_SECTION_NAME);
				{
					// INIキー作成
					section.Add(INI_KEY_ALARM_LEVEL, "3");
                    // 「検査日数」を8にしてる
                    section.Add(INI_KEY_SCAN_LIMIT_DATE, "8");

					// 検査週
					string value = BzManagePolicy.GetPolicyValue("SE_SW_REQ_ScanWeek");
					section.Add(INI_KEY_SCAN_WEEK, value);
				}
				iniFile.Add(section);

				// ファイル保存
				String fullpath = FileUtil.JoinPathName(BzSecEnvironment.GetPrefPath(), MAIN_INI_FILE_NAME);
				// The file is saved as UTF-16 (Encoding.Unicode), the same encoding ReadResultFile
				// uses to load the result file.
				iniFile.Save(fullpath, Encoding.Unicode);

				NcLogger.Trace(MethodBase, "{0}を作成", MAIN_INI_FILE_NAME);
			}

			return;
		}

		/// <summary>
		/// ユーザINIファイルを作成する
		/// </summary>
		private void CreateUserIniFile()
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();
            
			// When the list policy is disabled, or the list is empty, no user INI file is written.
			// DeleteIniFile checks that a file exists before deleting it, so a missing file is not
			// a problem.
			if (!BzManagePolicy.IsValid("SE_SW_REQ_RequiredApplicationList"))
			{
				return;
			}

			using (IniFile iniFile = new IniFile())
			{
				// ポリシー取得
				List<BzMPDicRequiredApplication> appList = BzManagePolicy.GetUserDicRequiredApplication();
				NcLogger.Trace(MethodBase, "必須ソフト件数（ポリシー）：{0}", appList.Count);

				// 項目リストが存在する場合のみ
				if (appList.Count > 0)
				{
					// INIファイルに追加
					this.AddToIniFile(iniFile, appList);

					// ファイル保存
					String fullpath = FileUtil.JoinPathName(BzSecEnvironment.GetPrefPath(), USER_INI_FILE_NAME);
					iniFile.Save(fullpath, Encoding.Unicode);
					NcLogger.Trace(MethodBase, "{0}を作成", USER_INI_FILE_NAME);
				}
			}

			return;
		}

		/// <summary>
		/// システムINIファイルを作成する
		/// </summary>
		private void CreateSystemIniFile()
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			using (IniFile iniFile = new IniFile())
			{
				// システムポリシー辞書取得
				List<BzMPDicRequiredApplication> appList = BzManagePolicyDic.GetDicRequiredApplication();
				NcLogger.Trace(MethodBase, "必須ソフト件数（辞書）：{0}", appList.Count);


				// 項目リストが存在する場合のみ
				if (appList.Count > 0)
				{
					// INIファイルに追加
					this.AddToIniFile(iniFile, appList);

					// ファイル保存
					String fullpath = FileUtil.JoinPathName(BzSecEnvironment.GetPrefPath(), SYSTEM_INI_FILE_NAME);
					iniFile.Save(fullpath, Encoding.Unicode);
					NcLogger.Trace(MethodBase, "{0}を作成", SYSTEM_INI_FILE_NAME);
				}
			}

			return;
		}

		/// <summary>
		/// INIファイルに追加
		/// </summary>
		/// <param name="iniFile">iniFile</param>
		/// <param name="appList">appList</param>
		private void AddToIniFile(IniFile iniFile, List<BzMPDicRequiredApplication> appList)
		{
			// 検査項目取得（サブタイトルで使用するため、for文で先にソフト数をカウント）
			Int32 appCount = 1;

			// Sections are named ITEM_ followed by a five-digit counter that runs across all
			// items. For example, a single-check item A gives ITEM_00001 titled "A-1", and an item
			// B with two details gives ITEM_00002 "B-1" and ITEM_00003 "B-2". Items whose Valid is
			// false use no number.
			for (Int32 i = 0; i < appList.Count; ++i)
			{
				var item = appList[i];
				if (item.Valid)
				{
					// 指定値以上の場合は、指定値をセット
					Int32 alarmLevel;
					// A missing level becomes 3. A numeric level above 3 is lowered to 3, so "5"
					// gives 3 and "2" stays 2. Text levels map as OK→0, 情報/Information→1,
					// 注意/Note→2, and NG or anything else→3.
					if (item.AlarmLevel == null)
					{
						alarmLevel = 3;
					}
					else
                    {
						Int32 parsedLevel;
						if (Int32.TryParse(item.AlarmLevel, out parsedLevel))
						{
							if (parsedLevel > 3)
							{
								alarmLevel = 3;
							}
							else
							{
								alarmLevel = parsedLevel;
							}
						}
						else
						{
							// This is reached only when the text is not an integer.
							switch (item.AlarmLevel.ToString())
							{
								case "OK":
									alarmLevel = 0;
									break;
								case "情報":
								case "Information":
									alarmLevel = 1;
									break;
								case "注意":
								case "Note":
									alarmLevel = 2;
									break;
								case "NG":
									alarmLevel = 3;
									break;
								default:
									alarmLevel = 3;
									break;
							}
						}
					}

					// 一つチェックの時
					if ((item.ReqAppList == null) || (item.ReqAppList.Count == 0))
					{
						// セクション生成
						IniFileSection section = new IniFileSection(String.Format("ITEM_{0:D5}", appCount));
						{
							// INIキー作成
							section.Add(INI_KEY_ITEM_TYPE, item.ItemType);
							// A single check is always numbered -1, so its title matches the first
							// entry of a multi-check item.
							String title = item.Title + "-1";
							section.Add(INI_KEY_ITEM_TITLE, title);
							section.Add(INI_KEY_ALARM_LEVEL, alarmLevel.ToString());

							// Enum.Parse throws on an item type that is not a member of the enum.
							// The exception is not caught here, so the whole run ends with
							// SEC-1005.
							BzSecCommonDefine.RequiredApplicationItemType itemType =
								(BzSecCommonDefine.RequiredApplicationItemType)
								Enum.Parse(typeof(BzSecCommonDefine.RequiredApplicationItemType), item.ItemType);
							// ファイルチェック
							if (BzSecCommonDefine.RequiredApplicationItemType.File.Equals(itemType))
							{
								section.Add(INI_KEY_FILE_NAME, item.FileName);
								section.Add(INI_KEY_FILE_VERSION, item.FileVersion);
								// Date and time are joined with no separator between them.
								section.Add(INI_KEY_FILE_LASTWRITETIME, item.LastDate + item.LastTime);

								iniFile.Add(section);
							}
							// レジストリチェック
							else if (BzSecCommonDefine.RequiredApplicationItemType.Registry.Equals(itemType))
							{
								section.Add(INI_KEY_REG_KEY, item.RegKey);
								section.Add(INI_KEY_REG_SUB_KEY, item.RegSubKey);
								section.Add(INI_KEY_REG_VALUE_NAME, item.RegValueName);
								section.Add(INI_KEY_REG_TYPE, item.RegType);
								section.Add(INI_KEY_REG_DATA, item.RegData);

								iniFile.Add(section);
							}
						}

						// 検査項目件数を進める
						appCount++;
					}
					// 複数のチェックがある時
					else
					{
						// Each detail gets its own section. All of them share the parent item's
						// title prefix and alarm level, but each uses its own type and fields.
						for (Int32 j = 0; j < item.ReqAppList.Count; j++)
						{
							BzMPDicRequiredApplicationDetail detailitem = item.ReqAppList[j];

							// セクション生成
							IniFileSection section = new IniFileSection(String.Format("ITEM_{0:D5}", appCount));

							// INIキー作成
							BzSecCommonDefine.RequiredApplicationItemType itemType =
								(BzSecCommonDefine.RequiredApplicationItemType)
								Enum.Parse(typeof(BzSecCommonDefine.RequiredApplicationItemType), detailitem.ItemType);

							section.Add(INI_KEY_ITEM_TYPE, detailitem.ItemType);
							String title = item.Title + "-" + (j + 1).ToString();
							section.Add(INI_KEY_ITEM_TITLE, title);
							section.Add(INI_KEY_ALARM_LEVEL, alarmLevel.ToString());

							// ファイルチェック
							if (BzSecCommonDefine.RequiredApplicationItemType.File.Equals(itemType))
							{

								// %APPDATA%と%USERPROFILE%が見つかった場合は、置換する.
								if (detailitem.FileName.Contains("%APPDATA%"))
								{
									detailitem.FileName = detailitem.FileName.Replace(
										"%APPDATA%",
										this.appdata);
								}

								if (detailitem.FileName.Contains("%USERPROFILE%"))
								{
									detailitem.FileName = detailitem.FileName.Replace(
										"%USERPROFILE%",
										this.userprofile);
								}

								section.Add(INI_KEY_FILE_NAME, detailitem.FileName);
								section.Add(INI_KEY_FILE_VERSION, detailitem.FileVersion);
								section.Add(INI_KEY_FILE_LASTWRITETIME, detailitem.LastDate + detailitem.LastTime);

								iniFile.Add(section);

							}
							// レジストリチェック
							else if (BzSecCommonDefine.RequiredApplicationItemType.Registry.Equals(itemType))
							{
								section.Add(INI_KEY_REG_KEY, detailitem.RegKey);
								section.Add(INI_KEY_REG_SUB_KEY, detailitem.RegSubKey);
								section.Add(INI_KEY_REG_VALUE_NAME, detailitem.RegValueName);
								section.Add(INI_KEY_REG_TYPE, detailitem.RegType);
								section.Add(INI_KEY_REG_DATA, detailitem.RegData);

								iniFile.Add(section);
							}

							// 検査項目件数を進める
							appCount++;
						}
					}
				}
			}

			return;
		}

		/// <summary>
		/// INIファイルを削除する
		/// </summary>
		private void DeleteIniFile()
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			// メインINIファイル削除
			String filePath = BzSecEnvironment.GetPrefPath();
			// The preference path is read once and used for all three files, the same folder the
			// Create methods save into.
			String fullpath = FileUtil.JoinPathName(filePath, MAIN_INI_FILE_NAME);
			if (FileUtil.ExistFile(fullpath))
			{
				this.DeleteFileSafety(fullpath);
			}

			// ユーザINIファイル削除
			fullpath = FileUtil.JoinPathName(filePath, USER_INI_FILE_NAME);
			if (FileUtil.ExistFile(fullpath))
			{
				this.DeleteFileSafety(fullpath);
			}

			// システムアップINIファイル削除
			fullpath = FileUtil.JoinPathName(filePath, SYSTEM_INI_FILE_NAME);
			if (FileUtil.ExistFile(fullpath))
			{
				this.DeleteFileSafety(fullpath);
			}

			return;
		}

		/// <summary>
		/// ファイル削除
		/// </summary>
		/// <param name="file">削除対象ファイル</param>
		private void DeleteFileSafety(String file)
		{
			try
			{
				// Errors are logged and swallowed. One failed delete does not stop the others, and
				// no exception escapes the finally block that calls this method.
				FileUtil.DeleteFile(file);
			}
			catch (Exception e)
			{
				NcLogger.Error(e);
			}
		}

		/// <summary>
		/// resultファイルを読込、結果を格納
		/// </summary>
		/// <param name="result">採取結果</param>
		private void ReadResultFile(RequiredApplicationResult result)
		{
			using (IniFile iniFile = new IniFile())
			{
				// The result file is read from the result path, which is a different folder from
				// the one the INI files are written to.
				String filePath = BzSecEnvironment.GetRstPath();
				String fullpath = FileUtil.JoinPathName(filePath, RESULT_FILE_NAME);
				iniFile.Load(fullpath, Encoding.Unicode);

				// Every value read below comes from the RESULT section.
				IniFileSection section = iniFile[RST_SECTION_NAME];

				// <RESULT>

				// 実行有無[result]
				result.Result = true;

				// バージョン[version]
				result.Version = section[RST_KEY_VERSION].Value;

				// 実行結果コード[code]
				result.Code = Int32.Parse(section[RST_KEY_CODE].Value);

				// 実行結果エラー番号下3桁[error]
				result.MessageId = "SEC-" + section[RST_KEY_ERROR].Value;

				// 実行結果メッセージ[message001],[message002]
				result.DetailMessageList = new List<String>();
				// The message keys are optional, so DetailMessageList can hold zero, one or two
				// lines.
				if (section.ContainsKey(RST_KEY_MESSAGE001))
				{
					result.DetailMessageList.Add(section[RST_KEY_MESSAGE001].Value);
				}
				if (section.ContainsKey(RST_KEY_MESSAGE002))
				{
					result.DetailMessageList.Add(section[RST_KEY_MESSAGE002].Value);
				}

				// 最終検査日時[scan_date]
				result.ScanDate = section[RST_KEY_SCAN_DATE].Value;

				// <検査項目>
				Int32 i = 1;
				// Items are read from index 00001 upward and reading stops at the first index that
				// lacks either the title key or the status key. If there are no items,
				// ApplicationList stays null.
				while (true)
				{
					String strNum = i.ToString("D5");
					String keyItemTitle = RST_KEY_ITEM_TITLE + strNum;
					String keyItemStatus = RST_KEY_ITEM_STATUS + strNum;

					if (section.ContainsKey(keyItemTitle) && section.ContainsKey(keyItemStatus))
					{
						if (result.ApplicationList == null)
						{
							result.ApplicationList = new List<RequiredApplicationItem>();
						}

						RequiredApplicationItem app = new RequiredApplicationItem();
						app.Title = section[keyItemTitle].Value;
						app.Status = section[keyItemStatus].Value;

						result.ApplicationList.Add(app);
					}
					else
					{
						break;
					}
					i++;
				}
			}
		}

		#region IRemoteSecurityCollectorを取得する

		/// <summary>
		/// IRemoteSecurityCollectorインスタンスを取得する
		/// </summary>
		/// <param name="sessionId">取得先のセッションID（IPC通信先）</param>
		/// <returns>IRemoteSecurityCollectorインスタンス</returns>
		public static IRemoteSecurityCollector GetIRemoteSecurityCollectorProxy(UInt32? sessionId)
		{
			// The method reference is not used in the code shown here.
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			// IPC通信先取得
			String ipcPortName = SecurityCollectManager.GetIpcChannelPortName(sessionId);

			// SecurityCollectUserが利用するchannelのuri
			String uri = String.Format("ipc://{0}/{1}", ipcPortName, "RemoteSecurityCollector.rem");

			// プロキシ取得（取得オブジェクトの生死は気にしない）
			var proxyObject = Activator.GetObject(typeof(IRemoteSecurityCollector), uri);

			return proxyObject as IRemoteSecurityCollector;
		}

		#endregion

		#endregion

		#endregion
	}

	#endregion

	#region Firefox

	/// <summary>
	/// Firefox獲得情報収集処理です。　 
	/// </summary>
	internal class FirefoxCollector
	{
		#region Define, Field

		/// <summary>レジストリキー [FireFox]</summary>
		private const String REGKEY_FIREFOX = "SOFTWARE\\Mozilla\\Mozilla Firefox";

		/// <summary>レジストリキー [FireFox ESR]</summary>
		private const String REGKEY_FIREFOX_ESR = "SOFTWARE\\Mozilla\\Mozilla Firefox ESR";

		/// <summary>レジストリバリュー[バージョン]</summary>
		private const String REGVALUE_VERSION = "CurrentVersion";

		/// <summary>初期設定値取得キー</summary>
		private const String FFPREFKEY_VERSION = "browser.startup.homepage_override.mstone";

		#endregion

		#region Mozilla Firefoxバージョン獲得

		/// <summary>
		/// Mozilla Firefoxバージョン獲得
		/// </summary>
		/// <param name="xml"></param>
		public void CollectVersion(InventryXml xml)
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			if (!BzManagePolicy.IsValid("SE_SW_FFX_Firefox"))
			{
				NcLogger.Information(MethodBase, "SE_SW_FFX_Firefoxは無効");
				return;
			}

			// Firefoxオブジェクト作成
			FirefoxResult firefox = new FirefoxResult();
			// As with the required-application result, the object is attached before any work, so
			// failures are recorded in the XML.
			xml.Software.Firefox = firefox;

			try
			{
				// バージョン獲得
				ProductVersion version = this.GetVersion();
				// A null version means Firefox was not found. That still counts as a successful
				// check: Result is true and Installed keeps its default.
				if (version != null)
				{
					firefox.Version = version;
					firefox.Installed = true;
				}
				firefox.Result = true;
			}
			catch (Exception e)
			{
				// Errors from parsing or converting the version end up here.
				NcLogger.Error(e);
				firefox.Result = false;
				firefox.MessageId = firefox.MessageId = "SEC-1005";
			}
		}

		/// <summary>
		/// バージョン文字列を取得します
		/// </summary>
		/// <returns>バージョン文字列</returns>
		private ProductVersion GetVersion()
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			NcLogger.Trace(MethodBase, "GetVersion() Start");

			// The registry method returns either null or a trimmed string with any ESR or
			// parenthesised suffix removed.
			String versionString = this.GetVersionFromRegistry();

			if (versionString == null)
			{
				return null;
			}

			ProductVersion pv = new ProductVersion();

			// new Version throws on strings it cannot parse. For example, "115" alone (fewer than
			// two parts) or "" is rejected, and CollectVersion reports that as SEC-1005.
			pv = ProductVersionUtil.Convert(new Version(versionString));
			NcLogger.Trace(MethodBase, "GetVersion() End");
			return pv;
		}

		/// <summary>
		/// Firefoxがインストールされているか確認し、バージョン獲得を行う
		/// </summary>
		/// <returns>バージョン</returns>
		private String GetVersionFromRegistry()
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();
			String version = null;
			String versionFull = null;

			try
			{
				// The lookup tries four places in order: 64-bit Firefox, 64-bit ESR, 32-bit
				// Firefox, 32-bit ESR. Each later step runs only while versionFull is still null
				// or empty.
				if (OsInformation.Is64BitOS())
				{
					// FireFox(x64)
					try
					{
						if (Registry64Util.HasRegistryKey(Registry.LocalMachine, REGKEY_FIREFOX))
						{
							versionFull = Registry64Util.GetString(Registry.LocalMachine, REGKEY_FIREFOX, REGVALUE_VERSION);
							NcLogger.Information(MethodBase, "GetVersionFromRegistry : FireFox(x64) [{0}]", versionFull);
						}

						// A CurrentVersion value is accepted only when a subkey named after it
						// also exists, for example SOFTWARE\Mozilla\Mozilla Firefox\91.0 (x64 ja).
						// Otherwise the value is discarded.
						String regKey = "SOFTWARE" +
									   "\\Mozilla" +
									   "\\Mozilla Firefox" +
									   "\\" + versionFull;

						if (!Registry64Util.HasRegistryKey(Registry.LocalMachine, regKey))
						{
							versionFull = null;
							NcLogger.Information(
								MethodBase,
								"GetVersion : Not exit registry key. [{0}]",
								regKey);
						}
					}
					catch (Exception)
					{
						// Registry errors for one location are swallowed so that the next location
						// can still be tried.
						versionFull = null;
					}

					// FireFox ESR(x64)
					if ((versionFull == null) || (versionFull.Length == 0))
					{
						try
						{
							if (Registry64Util.HasRegistryKey(Registry.LocalMachine, REGKEY_FIREFOX_ESR))
							{
								versionFull = Registry64Util.GetString(Registry.LocalMachine, REGKEY_FIREFOX_ESR, REGVALUE_VERSION);
								NcLogger.Information(MethodBase, "GetVersionFromRegistry : FireFox ESR(x64) [{0}]", versionFull);
							}

							String regKey = "SOFTWARE" +
										   "\\Mozilla" +
										   "\\Mozilla Firefox" +
										   "\\" + versionFull;

							if (!Registry64Util.HasRegistryKey(Registry.LocalMachine, regKey))
							{
								versionFull = null;
								NcLogger.Information(
									MethodBase,
									"GetVersion : Not exit registry key. [{0}]",
									regKey);
							}
						}
						catch (Exception)
						{
							versionFull = null;
						}
					}
				}

				// On a 32-bit OS the 64-bit steps are skipped and the search starts here.
				if ((versionFull == null) || (versionFull.Length == 0))
				{
					// FireFox(x86)
					try
					{
						if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LOCAL_MACHINE, REGKEY_FIREFOX))
						{
							versionFull = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, REGKEY_FIREFOX, REGVALUE_VERSION);
							NcLogger.Information(MethodBase, "GetVersionFromRegistry : FireFox(x86) [{0}]", versionFull);
						}

						String regKey = "SOFTWARE" +
									   "\\Mozilla" +
									   "\\Mozilla Firefox" +
									   "\\" + versionFull;
						if (!RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LOCAL_MACHINE, regKey))
						{
							versionFull = null;
							NcLogger.Information(
								MethodBase,
								"GetVersion : Not exit registry key. [{0}]",
								regKey);
						}
					}
					catch (Exception)
					{
						versionFull = null;
					}

					// FireFox ESR(x86)
					if ((versionFull == null) || (versionFull.Length == 0))
					{
						try
						{
							if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LOCAL_MACHINE, REGKEY_FIREFOX_ESR))
							{
								versionFull = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, REGKEY_FIREFOX_ESR, REGVALUE_VERSION);
								NcLogger.Information(MethodBase, "GetVersionFromRegistry : FireFox ESR(x86) [{0}]", versionFull);
							}

							String regKey = "SOFTWARE" +
										   "\\Mozilla" +
										   "\\Mozilla Firefox" +
										   "\\" + versionFull;
							if (!RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LOCAL_MACHINE, regKey))
							{
								versionFull = null;
								NcLogger.Information(
									MethodBase,
									"GetVersion : Not exit registry key. [{0}]",
									regKey);
							}
						}
						catch (Exception)
						{
							versionFull = null;
						}
					}
				}
			}
			catch (Exception)
			{
				NcLogger.Information(MethodBase, "[Firefox]インストールされていない");
				version = null;
				return null;
			}

			// Only null is treated as not installed here. An empty string continues on and is
			// rejected later when GetVersion builds a Version.
			if (versionFull == null)
			{
				NcLogger.Information(MethodBase, "[Firefox]インストールされていない");
				version = null;
				return null;
			}

			// ESR有無チェック
			// 例) 12.0 ESR の時、ESR削除（TryParseでエラーになるため、先に切り取りしている）
			Int32 nPos = (versionFull.IndexOf("ESR") == -1) ? versionFull.IndexOf("(") : versionFull.IndexOf("ESR");
			if (-1 != nPos)
			{
				versionFull = versionFull.Substring(0, nPos);
			}

			// 一応トリム
			version = versionFull.Trim();

			NcLogger.Information(MethodBase, "GetVersionFromRegistry : version [{0}]", version);

			return version;
		}

		#endregion
	}

	#endregion

	#region Thunderbird

	/// <summary>
	/// Thunderbird獲得情報収集処理です。　 
	/// </summary>
	internal class ThunderbirdCollector
	{
		#region Define

		/// <summary>レジストリキー Thunderbird</summary>
		private const String REG_KEY_INSTALL = "SOFTWARE\\Mozilla\\Mozilla Thunderbird";

		/// <summary>レジストリバリュー[バージョン]</summary>
		private const String REG_KEY_VERSION = "CurrentVersion";

		#endregion

		#region ThunderBirdバージョン獲得

		/// <summary>
		/// ThunderBirdバージョン獲得
		/// </summary>
		/// <param name="xml"></param>
		public void CollectVersion(InventryXml xml)
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			if (!BzManagePolicy.IsValid("SE_SW_TDB_Thunderbird"))
			{
				NcLogger.Information(MethodBase, "SE_SW_TDB_Thunderbirdは無効");
				return;
			}

			// Thunderbirdオブジェクト作成
			ThunderbirdResult thunderbird = new ThunderbirdResult();
			// The same pattern as FirefoxCollector: the result is attached first, a missing
			// version still gives Result true, and exceptions give SEC-1005.
			xml.Software.Thunderbird = thunderbird;

			try
			{
				// バージョン獲得
				ProductVersion version = this.GetVersion();
				if (version != null)
				{
					thunderbird.Version = version;
					thunderbird.Installed = true;
				}
				thunderbird.Result = true;

			}
			catch (Exception e)
			{
				NcLogger.Error(e);
				thunderbird.Result = false;
				thunderbird.MessageId = thunderbird.MessageId = "SEC-1005";
			}
		}

		/// <summary>
		/// バージョン文字列を取得します。
		/// </summary>
		/// <returns>バージョン文字列</returns>
		private ProductVersion GetVersion()
		{
			MethodBase MethodBase = MethodBase.GetCurrentMethod();

			String versionString = null;

			NcLogger.Trace(MethodBase, "GetVersion() Start");

			// 画面に表示されているバージョンの取得(レジストリから)
			if (OsInformation.Is64BitOS())
			{
				// Errors from the 64-bit view are ignored, because the 32-bit view is tried next
				// whenever no value was found.
				try
				{
					versionString = Registry64Util.GetString(Registry.LocalMachine, REG_KEY_INSTALL, REG_KEY_VERSION);
				}
				catch (Exception)
				{
					// 無視
				}
			}

			// This also runs on a 32-bit OS, where versionString is still null at this point.
			if (string.IsNullOrEmpty(versionString))
			{
				try
				{
					versionString = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE,
									REG_KEY_INSTALL,
									REG_KEY_VERSION);
				}
				catch (Exception)
				{
					// Only an exception from the 32-bit lookup is treated as not installed.
					NcLogger.Information(MethodBase, "[Thunderbird]インストールされていない");
					return null;
				}
			}

			// バージョンが有効か 
			// 例）38.5.1.0（ja） の時、（ja）削除（TryParseでエラーになるため、先に切り取りしている）
			Int32 nPos = versionString.IndexOf("(");
			if (-1 != nPos)
			{
				versionString = versionString.Substring(0, nPos);
			}

			String version = versionString.Trim();
            ProductVersion pv = new ProductVersion();
			// A string that Version cannot parse throws here, and CollectVersion records the
			// failure as SEC-1005.
			pv = ProductVersionUtil.Convert(new Version(version));
			NcLogger.Trace(MethodBase, "GetVersion() End");
			return pv;
		}
		#endregion
	}
	#endregion
}
