/*
 * Collects Google Chrome state into the shared InventryXml result: the installed version from the
 * Uninstall registry key, three machine policy values under Software\Policies\Google\Chrome, and
 * per-profile settings parsed from each profile's Preferences JSON file. GetInfo drives the run.
 * It reads the version first and stops if none is found, then loads the profile list, then fills
 * the policy fields and passes the list to GetSettingInfo. The policy readers return "True",
 * "False" or an empty string when the key or value is absent. JsonFileReader is a static helper
 * that returns default(T) when the path is empty or the file does not exist.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.IO;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
	public class CollectChromeSetting
	{

		/// <summary>
		/// Shared result document; the constructor ensures its Chrome node exists, and every later
		/// step writes into that node.
		/// </summary>
		private InventryXml resultXml;

		// Google Chrome バーション情報レジストリ
		private const string REG_INSTALLED_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Google Chrome";
		private const string REG_INSTALLED_NAME = @"DisplayVersion";

		// 同期:オン・オフ判定
		private const string REG_SYNC_DISABLED_KEY = @"Software\Policies\Google\Chrome";
		private const string REG_SYNC_DISABLED_NAME = @"SyncDisabled";
		private const int REG_SYNC_DISABLED_ON = 1;

		// 保存したパスワード：オン・オフ判定
		private const string REG_PASSWORDMANAGER_ENABLED_KEY = @"Software\Policies\Google\Chrome";
		private const string REG_PASSWORDMANAGER_ENABLED_NAME = @"PasswordManagerEnabled";
		private const int REG_PASSWORDMANAGER_ENABLED_ON = 1;

		// 拡張機能による保護
		private const string REG_SAFEBROWSING_ENABLED_KEY = @"Software\Policies\Google\Chrome";
		private const string REG_SAFEBROWSING_ENABLED_NAME = @"SafeBrowsingEnabled";
		private const int REG_SAFEBROWSING_ENABLED_ON = 1;

		// ChromeのPreferencesファイルの位置
		private const string PREFERENCES_DEFAULT_FILE = @"\Google\Chrome\User Data\Default\Preferences";
		private const string PREFERENCES_USERDATA = @"\Google\Chrome\User Data";
		private const string PREFERENCES_PROFILE_DIR = @"Profile *";
		private const string PREFERENCES_PREFERENCES_FILE = @"\Preferences";

		/// <summary>
		/// Creates the Chrome node only when it is null, so GetInfo and GetSettingInfo can write
		/// without null checks; an existing node is kept and overwritten field by field.
		/// </summary>
		public CollectChromeSetting(InventryXml xml)
		{
			this.resultXml = xml;

			if (resultXml.SoftwareSetting.WebBrowser.Chrome == null)
			{
				resultXml.SoftwareSetting.WebBrowser.Chrome = new GoogleChrome();
			}
		}

		/// <summary>
		/// Google Chromeの情報取得
		/// </summary>
		public void GetInfo()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetInfo START");

			//対象の要素を取得しやすくする
			GoogleChrome gc = resultXml.SoftwareSetting.WebBrowser.Chrome;

			//Chromeのバージョンを取得
			gc.Version = GetVersion();
			//Chromeの有無
			gc.Installed = string.IsNullOrEmpty(gc.Version) ? false : true;

			//Google Chrome がインストールされていなければ、処理を抜ける
			if (!gc.Installed)
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome インストール無し");
				// Returning here leaves the policy fields and Preferences on the node as they were
				// before this call.
				return;
			}

			//Infoファイルから各ユーザ毎の情報を取得する
			List<ChromePreferences> preferenceList = GetPreferences();

			//対象バージョンの場合
			if (IsTargetVersion())
			{
				//同期がオンになっているか
				gc.SyncDisabled = GetSyncDisabled();
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Chrome.SyncDisabled={0}", gc.SyncDisabled);

				// パスワードマネージャ：オン・オフ判定
				gc.PasswordManagerEnabled = GetPasswordManagerEnabled();
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Chrome.PasswordManagerEnabled={0}", gc.PasswordManagerEnabled);

				// 拡張機能による保護：オン・オフ判定
				gc.SafeBrowsingEnabled = GetSafeBrowsingEnabled();
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Chrome.SafeBrowsingEnabled={0}", gc.SafeBrowsingEnabled);

				// 履歴に関する設定の取得処理を行う
				GetSettingInfo(preferenceList);
			}

			// IsTargetVersion always returns true, so the policy and profile fields above are
			// filled whenever a version string was found.
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetInfo END");
		}

		/// <summary>
		/// Chromeのバーション情報を取得する
		/// </summary>
		private string GetVersion()
		{
			// Each GetRegString call assigns this through its out parameter, so after the loop it
			// holds the value from the successful attempt or whatever the last failing attempt
			// left.
			string getChromeVersion = string.Empty;

			//OS構成の違いから各レジストリにアクセスできるかを問い合わせるために設定
			List<object[]> trys = new List<object[]>();

			//OSが64bitなら...
			if (Melvato.Util.OsInformation.Is64BitOS())
			{
				// On a 64-bit OS the attempts passing true come first, HKCU before HKLM; the loop
				// stops at the first success, so a user-level value wins over a machine-level one.
				trys.Add(new object[] { RegistryUtil.Hkey.CurrentUser, REG_INSTALLED_KEY, REG_INSTALLED_NAME, true });
				trys.Add(new object[] { RegistryUtil.Hkey.LocalMachine, REG_INSTALLED_KEY, REG_INSTALLED_NAME, true });
			}

			//OSに関問わずにできる問い合わせ
			trys.Add(new object[] { RegistryUtil.Hkey.CurrentUser, REG_INSTALLED_KEY, REG_INSTALLED_NAME, false });
			// These two attempts run on every OS; on a 32-bit OS they are the only ones.
			trys.Add(new object[] { RegistryUtil.Hkey.LocalMachine, REG_INSTALLED_KEY, REG_INSTALLED_NAME, false });

			//トライを実行
			foreach (object[] param in trys)
			{
				NcLogger.Trace(MethodBase.GetCurrentMethod(),
					"Google Chrome バージョン取得: HKEY={0}, KeyName={1}, RegName={2}, 64BitFlag={3}",
					(RegistryUtil.Hkey)param[0], (string)param[1], (string)param[2], (bool)param[3]);

				if (RegistryUtil.GetRegString((RegistryUtil.Hkey)param[0], (string)param[1], (string)param[2], out getChromeVersion, (bool)param[3]))
				{
					break;
				}
			}

			NcLogger.Information(MethodBase.GetCurrentMethod(), "Chrome.Version={0}", getChromeVersion);
			return getChromeVersion;
		}

		/// <summary>
		/// 同期情報を取得する
		/// </summary>
		private string GetSyncDisabled()
		{
			try
			{
				// Reads a DWORD from HKLM only; a missing key or value raises one of the exception
				// types caught below, and control falls through to the empty result.
				UInt32 result = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, REG_SYNC_DISABLED_KEY, REG_SYNC_DISABLED_NAME);

				// The mapping is the reverse of the other two readers: a value of 1 gives "False",
				// and any other value, such as 0 or 2, gives "True".
				return result == REG_SYNC_DISABLED_ON ? bool.FalseString : bool.TrueString;

			}
			catch (NcRegistryKeyNotFoundException)
			{
				//キーがなければ続行
			}
			catch (NcRegistryNameNotFoundException)
			{
				//キー値がなければ続行
			}
			// An empty string means the policy is not set, which is distinct from both "True" and
			// "False".
			return "";
		}

		private string GetPasswordManagerEnabled()
		{
			try
			{
				UInt32 result = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, REG_PASSWORDMANAGER_ENABLED_KEY, REG_PASSWORDMANAGER_ENABLED_NAME);

				// Only a value of exactly 1 maps to "True"; 0 or any other DWORD maps to "False".
				return result == REG_PASSWORDMANAGER_ENABLED_ON ? bool.TrueString : bool.FalseString;

			}
			catch (NcRegistryKeyNotFoundException)
			{
				//キーがなければ続行
			}
			catch (NcRegistryNameNotFoundException)
			{
				//キー値がなければ続行
			}
			return "";
		}

		private string GetSafeBrowsingEnabled()
		{
			try
			{
				UInt32 result = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, REG_SAFEBROWSING_ENABLED_KEY, REG_SAFEBROWSING_ENABLED_NAME);

				// Same mapping as the password manager policy: 1 gives "True" and anything else
				// gives "False".
				return result == REG_SAFEBROWSING_ENABLED_ON ? bool.TrueString : bool.FalseString;

			}
			catch (NcRegistryKeyNotFoundException)
			{
				//キーがなければ続行
			}
			catch (NcRegistryNameNotFoundException)
			{
				//キー値がなければ続行
			}
			return "";
		}

		/// <summary>
		/// 対象バージョンかどうかを返却する
		/// </summary>
		private bool IsTargetVersion()
		{
			//バージョンチェックは削除し、常に対象とする
			return true;
		}

		/// <summary>
		/// Jsonで設定された履歴に関する設定を取得
		/// </summary>
		private void GetSettingInfo(List<ChromePreferences> listJsonPreferences)
		{

			//対象の要素を取得しやすくする
			GoogleChrome gc = resultXml.SoftwareSetting.WebBrowser.Chrome;

			//初期化する
			gc.Preferences = new List<Xml.Inventry.Preferences>();

			// The Preferences list was just recreated, so entries from an earlier call are
			// dropped. There is one output entry per parsed profile in list order: Default first,
			// then each "Profile *" folder in the order Directory.GetDirectories returns them.
			foreach (ChromePreferences preferenceChrome in listJsonPreferences)
			{
				// GetPreferences does not replace a null Sync for the Default profile, so an empty
				// object is substituted here before HasSetupCompleted is read.
				SyncOfChrome sync = preferenceChrome.Sync != null ? preferenceChrome.Sync : new SyncOfChrome();

				Xml.Inventry.Preferences preferenceInventry = new Xml.Inventry.Preferences();
				preferenceInventry.Sync = sync.HasSetupCompleted;
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Chrome.Preferences.Sync.HasSetupCompleted={0}", preferenceInventry.Sync);

				preferenceInventry.SavePassword = preferenceChrome.CredentialsEnableEervice;
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Chrome.Preferences.SavePassword={0}", preferenceInventry.SavePassword);

				preferenceInventry.SafeBrowsing = preferenceChrome.MelriraSafeBrowsing;
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Chrome.Preferences.MelriraSafeBrowsing={0}", preferenceInventry.SafeBrowsing);

				preferenceInventry.TrackingDenial = preferenceChrome.EnableDoNotTrack;
				NcLogger.Information(MethodBase.GetCurrentMethod(), "Chrome.Preferences.TrackingDenial={0}", preferenceInventry.TrackingDenial);

				gc.Preferences.Add(preferenceInventry);
			}

		}

		/// <summary>
		/// 各ユーザ情報を取得し、情報を格納する
		/// </summary>
		private List<ChromePreferences> GetPreferences()
		{
			// May be returned empty; a profile whose file is missing or fails to parse is skipped
			// rather than ending the run.
			List<ChromePreferences> preferenceList = new List<ChromePreferences>();
			// ChromeのInfoファイルの文字コードはUTF-8であることを確認しているので、固定とする。
			Encoding encoding = Encoding.GetEncoding("utf-8");

			ChromePreferences preferences;
			// Infoファイルが保存してあるディレクトリ
			// WIN7はApplication Data、Win10はAプロファイル
			string prefBasicPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			// デフォルト時(シークレットモードのみの場合はこっち)
			try
			{
				// The Default profile has a fixed path under LocalApplicationData; a missing file
				// makes JsonFileReader return null, and nothing is added.
				preferences = JsonFileReader<ChromePreferences>(prefBasicPath + PREFERENCES_DEFAULT_FILE, encoding);
				if (preferences != null)
				{
					preferenceList.Add(preferences);
				}
			}
			catch (DirectoryNotFoundException e)
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), e.Message);
			}
			catch (JsonReaderException e)
			{
				NcLogger.Information(MethodBase.GetCurrentMethod(), e.Message);
			}

			// Directory.GetDirectories would throw if User Data were missing, so in that case only
			// the Default result is returned.
			if (!Directory.Exists(prefBasicPath + PREFERENCES_USERDATA))
			{
				return preferenceList;
			}

			// The pattern "Profile *" matches extra profile folders such as "Profile 1" and
			// "Profile 2" but not "Default", so the Default profile is not read twice.
			foreach (string dirName in Directory.GetDirectories(prefBasicPath + PREFERENCES_USERDATA, PREFERENCES_PROFILE_DIR))
			{
				try
				{
					preferences = JsonFileReader<ChromePreferences>(dirName + PREFERENCES_PREFERENCES_FILE, encoding);

					if (preferences != null)
					{
						//JSONファイルにsyncが存在しない場合はnullが返ってくるため、空オブジェクトに変更し、エラーを回避する
						if (preferences.Sync == null)
						{
							preferences.Sync = new SyncOfChrome();
						}

						preferenceList.Add(preferences);
					}
				}
				catch (DirectoryNotFoundException e)
				{
					NcLogger.Information(MethodBase.GetCurrentMethod(), e.Message);
				}
				catch (JsonReaderException e)
				{
					NcLogger.Information(MethodBase.GetCurrentMethod(), e.Message);
				}

			}
			return preferenceList;
		}

		/// <summary>
		/// Jsonファイルから情報を読み込む
		/// </summary>
		public static T JsonFileReader<T>(string filePath, Encoding encoding)
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			NcLogger.Trace(method, "JsonFileReader() 開始, PATH: {0}", filePath);

			// Stays default(T) for an empty path or a missing file; callers treat that null as
			// nothing to add.
			T result = default(T);
			FileStream fileStream = null;
			StreamReader streamReader = null;

			if (string.IsNullOrEmpty(filePath))
			{
				NcLogger.Error(method, "パラメタ異常です。");
				return result;
			}

			try
			{
				if (File.Exists(filePath))
				{
					// FileShare.ReadWrite lets the file open even while another process has it
					// open for writing.
					fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					streamReader = new StreamReader(fileStream, encoding);

					string lineText;
					StringBuilder jsonData = new StringBuilder();

					// Lines are joined without separators. JSON treats line breaks between tokens
					// as whitespace and cannot hold raw line breaks inside strings, so the parsed
					// result is unchanged.
					while ((lineText = streamReader.ReadLine()) != null)
					{
						jsonData.Append(lineText);
					}

					//JsonReaderは属性がないと、メンバを作らず、nullとなるため、以下の設定を行った。
					result = JsonConvert.DeserializeObject<T>(jsonData.ToString(), new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Populate });

					NcLogger.Trace(method, "JsonFileReader() 完了");
				}
				else
				{
					NcLogger.Trace(method, "JsonFileReader() 完了 (ファイル無し)");
				}
			}
			finally
			{
				// Closing in finally releases the handles even when deserialization throws
				// JsonReaderException, which propagates to the caller.
				if (streamReader != null) streamReader.Close();
				if (fileStream != null) fileStream.Close();
			}
			return result;

		}
	}
}
