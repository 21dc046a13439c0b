/*
 * Collects Microsoft Edge (Chromium) settings into the ChromiumEdge node of a shared InventryXml.
 * GetInfo first finds the installed version in the HKLM Uninstall entries. If none is found, it
 * queries WMI for the file version of executable paths taken from BzManagePolicyDic. An empty
 * version marks Edge as not installed and ends collection there. Otherwise it reads Edge and
 * EdgeUpdate policy DWORDs from HKLM, then parses the Default and "Profile *" Preferences files
 * and the Local State file under the current user's local application data, and GetSettingInfo
 * maps those parsed objects onto the same node.
 */
using Melvato.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Melvato.Util;
using Newtonsoft.Json;
using System.Text;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using System.Management;
using Melvato.BzProduct;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    /// <summary>
    /// Must be constructed before GetInfo is called, because the constructor guarantees the
    /// ChromiumEdge node that every later step writes into.
    /// </summary>
    public class CollectChromiumEdgeSetting
    {
        /// <summary>
        /// Output document shared with the caller. Every collector method writes into
        /// resultXml.SoftwareSetting.WebBrowser.ChromiumEdge, so the results appear in the caller's
        /// object rather than being returned.
        /// </summary>
        private InventryXml resultXml;

        /// <summary>
        /// Each subkey under this HKLM path is checked for a DisplayName equal to
        /// REG_ENTRY_DISPLAY_NAME; the matching subkey's DisplayVersion becomes the Edge version.
        /// </summary>
        private const string REG_KEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string REG_ENTRY_DISPLAY_NAME = "Microsoft Edge";
        /// <summary>
        /// Both policy keys are read under HKEY_LOCAL_MACHINE only, so policies set only under the
        /// current user are not seen by these collectors.
        /// </summary>
        private const string REG_EDGE_POLICIES_KEY = @"Software\Policies\Microsoft\Edge";
        private const string REG_EDGEUPDATE_POLICIES_KEY = @"Software\Policies\Microsoft\EdgeUpdate";

        /// <summary>
        /// Read from the EdgeUpdate key, not the Edge key. The _ON constant is declared but
        /// GetAllowsxs stores the raw DWORD instead of comparing against it.
        /// </summary>
        private const string REG_ALLOWSXS_NAME = "Allowsxs";
        private const int REG_ALLOWSXS_ON = 1;

        private const string REG_SYNC_DISABLED_NAME = "SyncDisabled";
        private const int REG_SYNC_DISABLED_ON = 1;

        private const string REG_PASSWORDMANAGER_ENABLED_NAME = "PasswordManagerEnabled";
        private const int REG_PASSWORDMANAGER_ENABLED_ON = 1;

        private const string REG_TRACKING_PREVENTION_NAME = "TrackingPrevention";

        private const string REG_CONFIGUREDONOTTRACK_NAME = "ConfigureDoNotTrack";
        private const int REG_CONFIGUREDONOTTRACK_ON = 1;

        private const string REG_SMARTSCREEN_ENABLED_NAME = "SmartScreenEnabled";
        private const int REG_SMARTSCREEN_ENABLED_ON = 1;

        private const string REG_SMARTSCREENPUA_ENABLED_NAME = "SmartScreenPuaEnabled";
        private const int REG_SMARTSCREENPUA_ENABLED_ON = 1;

        /// <summary>
        /// Every path fragment starts with a backslash because it is appended by plain string
        /// concatenation to the LocalApplicationData folder or to a profile directory path.
        /// </summary>
        private const string PREFERENCES_DEFAULT_FILE = @"\Microsoft\Edge\User Data\Default\Preferences";
        private const string PREFERENCES_USERDATA = @"\Microsoft\Edge\User Data";
        /// <summary>
        /// Wildcard search pattern for Directory.GetDirectories, matching folder names such as
        /// "Profile 1" or "Profile 2" directly under User Data; the Default folder does not match
        /// and is read separately.
        /// </summary>
        private const string PREFERENCES_PROFILE_DIR = @"Profile *";
        private const string PREFERENCES_PREFERENCES_FILE = @"\Preferences";
        private const string PREFERENCES_LOCALSTATE_FILE = @"\Local State";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="xml">結果を格納するInventryXml.</param>
        public CollectChromiumEdgeSetting(InventryXml xml)
        {
            // Only SoftwareSetting and WebBrowser are assumed to exist already; ChromiumEdge is
            // created here when missing so later code can dereference it without checks.
            resultXml = xml;

            if (resultXml.SoftwareSetting.WebBrowser.ChromiumEdge == null)
            {
                resultXml.SoftwareSetting.WebBrowser.ChromiumEdge = new ChromiumEdge();
            }
        }

        /// <summary>
        /// 設定情報取得の取得と資産管理データへの値の設定を行う.
        /// </summary>
        public void GetInfo()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetInfo START");

            // All assignments below go through this reference, so they land directly in resultXml.
            ChromiumEdge chromiumEdge = resultXml.SoftwareSetting.WebBrowser.ChromiumEdge;

            // Version is collected first because it decides installation: an empty string from
            // both the registry scan and the WMI fallback means not installed.
            chromiumEdge.Version = GetVersion();
            //バージョンが取得できた場合はインストールとする
            chromiumEdge.Installed = !string.IsNullOrEmpty(chromiumEdge.Version);
            if (!chromiumEdge.Installed)
            {
                //未インストールの場合はここで終了
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge インストール無し");
                // Returning here leaves every policy, Preferences and LocalState field of the node
                // at whatever value it already had.
                return;
            }
             
            // GetAllowsxs returns a uint; the cast to int keeps values up to int.MaxValue
            // unchanged, and a missing value arrives here as 0.
            chromiumEdge.Allowsxs = (int)GetAllowsxs();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.Allowsxs={0}", chromiumEdge.Allowsxs);

            chromiumEdge.SyncDisabled = GetSyncDisabled();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.SyncDisabled={0}", chromiumEdge.SyncDisabled);

            chromiumEdge.PasswordManagerEnabled = GetPasswordManagerEnabled();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.PasswordManagerEnabled={0}", chromiumEdge.PasswordManagerEnabled);

            chromiumEdge.TrackingPrevention = GetTrackingPrevention();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.TrackingPrevention={0}", chromiumEdge.TrackingPrevention);

            chromiumEdge.ConfigureDoNotTrack = GetConfigureDoNotTrack();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.ConfigureDoNotTrack={0}", chromiumEdge.ConfigureDoNotTrack);

            chromiumEdge.SmartScreenEnabled = GetSmartScreenEnabled();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.SmartScreenEnabled={0}", chromiumEdge.SmartScreenEnabled);

            chromiumEdge.SmartScreenPuaEnabled = GetSmartScreenPuaEnabled();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.SmartScreenPuaEnabled={0}", chromiumEdge.SmartScreenPuaEnabled);

            // The two JSON readers run independently. GetSettingInfo then decides what to store
            // when either or both come back empty or null.
            List<ChromiumEdgePreferences> listPreferences = GetPreferences();
            ChromiumEdgeLocalState LocalState = GetLocalState();
            GetSettingInfo(listPreferences, LocalState);

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetInfo END");
        }

        /// <summary>
        /// Chromium Edge のプログラムのバージョンを取得する. 
        /// </summary>
        /// <returns>Chromium Edge のプログラムのバージョン文字列</returns>
        private string GetVersion()
        {
            // Stays empty unless a matching entry with a non-empty DisplayVersion is found, which
            // is what triggers the WMI fallback below.
            string version = string.Empty;

            //アンインストールレジストリキー直下にあるサブキー名の一覧を取得する.
            foreach (string keyName in RegistryUtil.GetSubKeyNames(
                                                                    RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                                                                    REG_KEY_UNINSTALL))
            {
                //DisplayName　文字列を含まない時はスキップ
                if (!RegistryUtilEx.HasKeyAndName(
                                                    RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                                                    REG_KEY_UNINSTALL + "\\" + keyName,
                                                    "DisplayName"))
                {
                    // Subkeys without a DisplayName value are skipped without reading them, so
                    // they cannot raise an exception in the try block below.
                    continue;
                }

                //プログラムの表示名と DISPLAY_NAME が一致する場合にバージョン情報を保持する
                try
                {
                    string displayName = RegistryUtil.GetString(
                                                                RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                                                                REG_KEY_UNINSTALL + "\\" + keyName, "DisplayName");

                    // Exact, case-sensitive comparison: a DisplayName with any extra text or a
                    // different case does not match.
                    if (REG_ENTRY_DISPLAY_NAME.Equals(displayName))
                    {
                        version = RegistryUtil.GetString(
                                                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                                                        REG_KEY_UNINSTALL + "\\" + keyName, "DisplayVersion");
                        // A matching entry with an empty DisplayVersion does not stop the scan, so
                        // a later matching subkey can still supply the version.
                        if (!string.IsNullOrEmpty(version))
                        {
                            //バージョンが取れたら終了
                            break;
                        }
                    }

                }
                catch (Exception e)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(),
                                        "収集処理中にエラーになったので、スキップ。" +
                                        "エラー=[{0}]", e.Message);
                    // Any exception while reading a subkey ends the whole scan, not just that
                    // subkey; version then stays empty unless it was already set, and the WMI
                    // fallback runs.
                    break;
                }
            }

            //アンインストールレジストリキーから取得できなかった場合は
            //実際のファイルの情報から取得してみる.
            if (string.IsNullOrEmpty(version))
            {
                // WMI failures are logged as errors and swallowed, so GetVersion returns an empty
                // string in that case and GetInfo treats Edge as not installed.
                try
                {
                    version = GetEdgeVersionWithWMI();
                }
                catch (Exception e)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), e.Message);
                }
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "ChromiumEdge.Version={0}", version);
            return version;
        }
        /// <summary>
        /// Returns the raw AllowSxS DWORD from the EdgeUpdate policy key. A missing key, a missing
        /// value or a FormatException all return 0, so an absent policy and an explicit 0 cannot be
        /// told apart.
        /// </summary>
        private uint GetAllowsxs()
        {
            try{
                return RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_EDGEUPDATE_POLICIES_KEY, REG_ALLOWSXS_NAME);
            }
            catch (NcRegistryKeyNotFoundException){}
            catch (NcRegistryNameNotFoundException){}
            catch (FormatException){}

            return 0;
        }
        
        /// <summary>
        /// Chromium Edgeの同期を無効にするかどうかを取得する.
        /// </summary>
        /// <returns>設定情報.設定なしの場合は空文字</returns>
        private string GetSyncDisabled()
        {
            try{
                // Mapping as written: a DWORD equal to REG_SYNC_DISABLED_ON (1) returns "False",
                // and any other DWORD (for example 0 or 2) returns "True". A missing key or value,
                // or a FormatException, falls through to the empty string below.
                return RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_EDGE_POLICIES_KEY, REG_SYNC_DISABLED_NAME) == REG_SYNC_DISABLED_ON ? false.ToString() : true.ToString();
            }
            catch (NcRegistryKeyNotFoundException){}
            catch (NcRegistryNameNotFoundException){}
            catch (FormatException){}
            
            return "";
        }
        /// <summary>
        /// Chromium Edgeのパスワードマネージャーを有効にするかどうかを取得する.
        /// </summary>
        /// <returns>設定情報.設定なしの場合は空文字</returns>
        private string GetPasswordManagerEnabled()
        {
            try{
                // A DWORD of 1 gives "True" and any other value gives "False" (bool.ToString()
                // yields capitalised text). Absence of the policy is reported separately as the
                // empty string below.
                return RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_EDGE_POLICIES_KEY, REG_PASSWORDMANAGER_ENABLED_NAME) == REG_PASSWORDMANAGER_ENABLED_ON ? true.ToString() : false.ToString();
            }
            catch (NcRegistryKeyNotFoundException){}
            catch (NcRegistryNameNotFoundException){}
            catch (FormatException){}
            
            return "";
        }
        
        /// <summary>
        /// 追跡防止の状態を取得する.
        /// </summary>
        /// <returns>設定情報.設定なしの場合は空文字</returns>
        private string GetTrackingPrevention()
        {
            try{
                // Unlike the neighbouring boolean collectors, the DWORD is kept as a number and
                // returned in decimal text, e.g. 2 becomes "2", so every level stays
                // distinguishable.
                uint value = RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_EDGE_POLICIES_KEY, REG_TRACKING_PREVENTION_NAME);
                return value.ToString();
            }
            catch (NcRegistryKeyNotFoundException){}
            catch (NcRegistryNameNotFoundException){}
            catch (FormatException){}
            
            return "";
        }
        /// <summary>
        /// 「送信要求」HTTP ヘッダー内で [トラッキングの拒否] をオンに設定してChromium Edgeを常に使用するかどうかを取得する.
        /// </summary>
        /// <returns>設定情報.設定なしの場合は空文字</returns>
        private string GetConfigureDoNotTrack()
        {
            try{
                // Same pattern as the other boolean policies: 1 gives "True", any other DWORD
                // gives "False", and a missing key or value gives "".
                return RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_EDGE_POLICIES_KEY, REG_CONFIGUREDONOTTRACK_NAME) == REG_CONFIGUREDONOTTRACK_ON ? true.ToString() : false.ToString();
            }
            catch (NcRegistryKeyNotFoundException){}
            catch (NcRegistryNameNotFoundException){}
            catch (FormatException){}
            
            return "";
        }
        /// <summary>
        /// Windows Defender SmartScreen を常にオンにするかを取得する.
        /// </summary>
        /// <returns>設定情報.設定なしの場合は空文字</returns>
        private string GetSmartScreenEnabled()
        {
            try{
                // 1 gives "True", any other DWORD gives "False", and an unset policy gives "".
                // This reads the policy key, while the LocalState SmartscreenEnabled value comes
                // from the user's Local State file.
                return RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_EDGE_POLICIES_KEY, REG_SMARTSCREEN_ENABLED_NAME) == REG_SMARTSCREEN_ENABLED_ON ? true.ToString() : false.ToString();
            }
            catch (NcRegistryKeyNotFoundException){}
            catch (NcRegistryNameNotFoundException){}
            catch (FormatException){}
            
            return "";
        }
        /// <summary>
        /// Windows Defender SmartScreen を使用して望ましくない可能性のあるアプリをブロックするかどうかを取得する.
        /// </summary>
        /// <returns>設定情報.設定なしの場合は空文字</returns>
        private string GetSmartScreenPuaEnabled()
        {
            try{
                // Same mapping for the PUA blocking policy: 1 gives "True", any other DWORD gives
                // "False", and an absent value gives "".
                return RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_EDGE_POLICIES_KEY, REG_SMARTSCREENPUA_ENABLED_NAME) == REG_SMARTSCREENPUA_ENABLED_ON ? true.ToString() : false.ToString();
            }
            catch (NcRegistryKeyNotFoundException){}
            catch (NcRegistryNameNotFoundException){}
            catch (FormatException){}
            
            return "";
        }

        /// <summary>
        /// Preferencesファイルの内容及びLocal Stateファイルの内容を取得する.
        /// </summary>
        /// <param name="listJsonPreferences">JSONスキャン結果(Preferencesファイル)</param>
        /// <param name="JsonLocalState">JSONスキャン結果(LocalStateファイル)</param>
        private void GetSettingInfo(List<ChromiumEdgePreferences> listJsonPreferences, ChromiumEdgeLocalState JsonLocalState)
        {
            ChromiumEdge chromiumEdge = resultXml.SoftwareSetting.WebBrowser.ChromiumEdge;

            // The list is replaced on every call, so entries from an earlier GetInfo run on the
            // same document are discarded rather than appended to.
            chromiumEdge.Preferences = new List<PreferencesEdge>();
            // One PreferencesEdge is produced per parsed Preferences file, in the order
            // GetPreferences added them: Default first, then each Profile folder.
            if (0 < listJsonPreferences.Count)
            {
                foreach (ChromiumEdgePreferences JsonPreferences in listJsonPreferences)
                {
                    // 資産管理データにPreferences情報を格納
                    PreferencesEdge preferencesEdge = createInventryPreferences(JsonPreferences);

                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.Preferences.SyncRequested={0}", preferencesEdge.SyncRequested);
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.Preferences.CredentialsEnableService={0}", preferencesEdge.CredentialsEnableService);
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.Preferences.EnhancedTrackingPrevention={0}", preferencesEdge.EnhancedTrackingPrevention);
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.Preferences.EnableDoNotTrack={0}", preferencesEdge.EnableDoNotTrack);

                    chromiumEdge.Preferences.Add(preferencesEdge);
                }
            }
            else if(JsonLocalState != null)
            {
                PreferencesEdge preferencesEdge = createInventryPreferences(new ChromiumEdgePreferences());
                chromiumEdge.Preferences.Add(preferencesEdge);
            }

            if(JsonLocalState != null)
            {
                // 資産管理データにLocalState情報を格納
                LocalStateEdge localStateEdge = createInventryLocalState(JsonLocalState);

                NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.LocalState.SmartscreenEnabled={0}", localStateEdge.SmartscreenEnabled); 
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Edge.LocalState.SmartscreenPuaProtectionEnabled={0}", localStateEdge.SmartscreenPuaProtectionEnabled);

                chromiumEdge.LocalState = localStateEdge;
            }
            else
            {
                // LocalState is always assigned. When the file could not be read, the values come
                // from a freshly constructed ChromiumEdgeLocalState, so consumers cannot tell a
                // missing file from default values.
                LocalStateEdge localStateEdge = createInventryLocalState(new ChromiumEdgeLocalState());
                chromiumEdge.LocalState = localStateEdge;
            }
        }

        /// <summary>
        /// Preferencesファイルの内容でInventryXmlを生成する。
        /// </summary>
        /// <param name="preferences">Preferencesファイルの内容</param>
        /// <returns>InventryXml</returns>
        private PreferencesEdge createInventryPreferences(ChromiumEdgePreferences preferences)
        {
            PreferencesEdge preferencesEdge = new PreferencesEdge();

            // GetPreferences already replaces a null Sync, so the else branch matters only for the
            // placeholder object built in GetSettingInfo.
            if (preferences.Sync != null)
            {
                // Requested is reported only when HasSetupCompleted is true; e.g. Requested true
                // with setup not completed is stored as false.
                preferencesEdge.SyncRequested = preferences.Sync.HasSetupCompleted ? preferences.Sync.Requested : false;
            }
            else
            {
                Sync tmpSync = new Sync();
                preferencesEdge.SyncRequested = tmpSync.HasSetupCompleted ? tmpSync.Requested : false;
            }

            if (preferences.EnhancedTrackingPrevention != null)
            {
                // UserPref is stored only while Enabled is true; when Enabled is false the stored
                // value is 0 whatever UserPref holds.
                preferencesEdge.EnhancedTrackingPrevention = preferences.EnhancedTrackingPrevention.Enabled ? preferences.EnhancedTrackingPrevention.UserPref : 0;
            }
            else
            {
                EnhancedTrackingPrevention tmpEnhancedTrackingPrevention = new EnhancedTrackingPrevention();
                preferencesEdge.EnhancedTrackingPrevention = tmpEnhancedTrackingPrevention.Enabled ? tmpEnhancedTrackingPrevention.UserPref : 0;
            }

            // These two values are copied as parsed, with no defaulting beyond what the
            // ChromiumEdgePreferences type itself provides.
            preferencesEdge.CredentialsEnableService = preferences.CredentialsEnableService;
            preferencesEdge.EnableDoNotTrack = preferences.EnableDoNotTrack;

            return preferencesEdge;
        }

        /// <summary>
        /// Local Stateファイルの内容でInventryXmlを生成する。
        /// </summary>
        /// <param name="localState">Local Stateファイルの内容</param>
        /// <returns>InventryXml</returns>
        private LocalStateEdge createInventryLocalState(ChromiumEdgeLocalState localState)
        {
            LocalStateEdge localStateEdge = new LocalStateEdge();

            // GetLocalState fills in a null Smartscreen for parsed files, so this else branch
            // serves the placeholder ChromiumEdgeLocalState created in GetSettingInfo.
            if (localState.Smartscreen != null)
            {
                localStateEdge.SmartscreenEnabled = localState.Smartscreen.Enabled;
                localStateEdge.SmartscreenPuaProtectionEnabled = localState.Smartscreen.PuaProtectionEnabled;
            }
            else
            {
                Smartscreen tmpSmartscreen = new Smartscreen();
                localStateEdge.SmartscreenEnabled = tmpSmartscreen.Enabled;
                localStateEdge.SmartscreenPuaProtectionEnabled = tmpSmartscreen.PuaProtectionEnabled;
            }

            return localStateEdge;
        }

        /// <summary>
        /// Chromium EdgeのJSONファイル（Preferences)の内容を取得する
        /// </summary>
        /// <returns>List<ChromiumEdgePreferences></returns>
        private List<ChromiumEdgePreferences> GetPreferences()
        {
            // The returned list is never null, only possibly empty, which GetSettingInfo relies on
            // when it reads Count.
            List<ChromiumEdgePreferences> listJsonPreferences = new List<ChromiumEdgePreferences>();

            //JSONファイル(UTF8で記載されている)を読み込み
            Encoding jsonEncUtf8 = Encoding.GetEncoding("utf-8");
            ChromiumEdgePreferences JsonPreferences;

            // Resolved for the account the process runs under, so only that user's Edge profiles
            // are read.
            string appdataPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            // The Default profile and the Profile folders sit in separate try blocks, so a missing
            // Default folder or a malformed Default file does not stop the scan of the other
            // profiles.
            try
            {
                // ユーザフォルダ配下の、Defaultフォルダ配下のJSONファイルを読み込む
                JsonPreferences = CollectChromeSetting.JsonFileReader<ChromiumEdgePreferences>((appdataPath + PREFERENCES_DEFAULT_FILE), jsonEncUtf8);
                // Null parsed sections are replaced with fresh objects, so
                // createInventryPreferences always takes its non-null branches for real files.
                if (JsonPreferences != null)
                {
                    if (JsonPreferences.Sync == null)
                    {
                        JsonPreferences.Sync = new Sync();
                    }
                    if (JsonPreferences.EnhancedTrackingPrevention == null)
                    {
                        JsonPreferences.EnhancedTrackingPrevention = new EnhancedTrackingPrevention();
                    }
                    listJsonPreferences.Add(JsonPreferences);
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

            try
            {
                // ユーザフォルダ配下の、Profile *フォルダ配下にJSONファイルが格納されているパスを決定
                string[] directories = Directory.GetDirectories(appdataPath + PREFERENCES_USERDATA, PREFERENCES_PROFILE_DIR);
                foreach (string directory in directories)
                {
                    // A JsonReaderException from one profile ends this loop; profiles already
                    // added stay in the list and the remaining folders are not read.
                    JsonPreferences = CollectChromeSetting.JsonFileReader<ChromiumEdgePreferences>((directory + PREFERENCES_PREFERENCES_FILE), jsonEncUtf8);
                    if (JsonPreferences != null)
                    {
                        if (JsonPreferences.Sync == null)
                        {
                            JsonPreferences.Sync = new Sync();
                        }
                        if (JsonPreferences.EnhancedTrackingPrevention == null)
                        {
                            JsonPreferences.EnhancedTrackingPrevention = new EnhancedTrackingPrevention();
                        }
                        listJsonPreferences.Add(JsonPreferences);
                    }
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

            return listJsonPreferences;
        }

        /// <summary>
        /// Chromium EdgeのJSONファイル（Local State)の内容を取得する
        /// </summary>
        /// <returns>ChromiumEdgeLocalState</returns>
        private ChromiumEdgeLocalState GetLocalState()
        {
            // Assigned on every path, including both catch blocks, so it can be returned without
            // an initial value.
            ChromiumEdgeLocalState JsonLocalState;

            //JSONファイル(UTF8で記載されている)を読み込み
            Encoding jsonEncUtf8 = Encoding.GetEncoding("utf-8");

            string appdataPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            try
            {
                // Local State is a single file directly under User Data, shared by all profiles,
                // so it is read only once.
                JsonLocalState = CollectChromeSetting.JsonFileReader<ChromiumEdgeLocalState>(appdataPath + @"\Microsoft\Edge\User Data\Local State", jsonEncUtf8);
                if(JsonLocalState != null)
                {
                    if (JsonLocalState.Smartscreen == null)
                    {
                        JsonLocalState.Smartscreen = new Smartscreen();
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), e.Message);
                // A null result tells GetSettingInfo that Local State is unavailable, which
                // switches it to the placeholder branches.
                JsonLocalState = null;
            }
            catch (JsonReaderException e)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), e.Message);
                JsonLocalState = null;
            }

            return JsonLocalState;
        }

        /// <summary>
        /// WMI より Microsoft Edge のバージョンを取得する.
        /// </summary>
        /// <returns>Edge のバージョン</returns>
        private static string GetEdgeVersionWithWMI()
        {
            // Static and independent of resultXml; its only output is the returned string, and
            // exceptions from the WMI query propagate to GetVersion.
            MethodBase MYSELF = MethodBase.GetCurrentMethod();

            NcLogger.Information(MYSELF, "GetWMIEdgeVersion() WMI より Microsoft Edge のバージョンを取得する処理を開始");

            string version = string.Empty;

            foreach (BzMPDicChromiumEdgeExecFile execInfo in BzManagePolicyDic.GetDicChromiumEdgeExecFile())
            {
                // Entries that are not valid or have a null or empty Path are skipped before any
                // WMI query is issued.
                if (execInfo.Valid && execInfo.Path != null && execInfo.Path != "")
                {
                    // Expands environment-variable references such as %ProgramFiles% in the
                    // configured path, because the WMI query needs the literal file name.
                    string path = Environment.ExpandEnvironmentVariables(execInfo.Path);
                    string work = GetFileVersionWithWMI(path);

                    // The first configured path that yields a non-empty version wins, so the order
                    // of the dictionary entries decides which executable is reported.
                    if (work != null && work != "")
                    {
                        version = work;
                        break;
                    }
                }
            }
            NcLogger.Information(MYSELF, "GetWMIEdgeVersion() WMI より Microsoft Edge のバージョンを取得する処理を終了");

            return version;
        }

        /// <summary>
        /// WMI より指定したファイルのバージョンを取得する.
        /// </summary>
        /// <param name="path">対象のファイルパス</param>
        /// <returns>バージョン番号</returns>
        private static string GetFileVersionWithWMI(string path)
        {
            MethodBase MYSELF = MethodBase.GetCurrentMethod();

            string version = string.Empty;

            NcLogger.Trace(MYSELF, "GetFileVersionWithWMI() : PATH   ={0}", path);

            ManagementScope scope = new ManagementScope(@"\\.\ROOT\cimv2");
            // The path is placed inside a WQL string literal, so backslashes are doubled and
            // single quotes escaped first; e.g. C:\a\msedge.exe becomes C:\\a\\msedge.exe in the
            // query.
            ObjectQuery query = new ObjectQuery("SELECT Version FROM CIM_DataFile where Name='" + path.Replace(@"\", @"\\").Replace("'", @"\'") + "'");

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
            {

                // A file that does not exist produces no result rows, leaving version as the empty
                // string; otherwise the first row with a non-null Version is used.
                foreach (ManagementObject obj in searcher.Get())
                {
                    if (obj["Version"] != null)
                    {
                        version = (string)obj["Version"];
                        break;
                    }
                }
                NcLogger.Trace(MYSELF, "GetFileVersionWithWMI() : VERSION={0}", version);
            }
            return version;
        }
    }
}
