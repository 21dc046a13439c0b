/*
 * Collects Internet Explorer settings from the registry and writes them into the shared inventory
 * result object passed to the constructor. getInfo drives the run. It first reads the installed
 * version into the version and versionKind fields, and stops if none is found. It then fills
 * autocomplete, saved web-login, proxy and internet-option sections. Most sections are skipped
 * unless a BzManagePolicy item for them is valid, and several option checks also depend on
 * versionKind. getProxySetting is static and touches no instance state, so it can read the current
 * user's proxy configuration without an instance or result object.
 */
using System;
using Microsoft.Win32;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Util;
using System.Collections.Generic;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting{
    /// <summary>
    /// Holds the result object plus the version state set during getInfo. Instances are meant to be
    /// used through getInfo, because the option checks read versionKind, which only getCommonInfo
    /// assigns.
    /// </summary>
    class CollectIESetting{
        /// <summary>
        /// Raw version string read from the registry by CheckInstall, e.g. an svcVersion value;
        /// null or empty means IE was not found and getInfo stops.
        /// </summary>
        string version;
        /// <summary>
        /// Classified version set by CheckIEVersion; until then it holds the enum default IE7,
        /// which is why getInfo must run getCommonInfo before the option checks.
        /// </summary>
        IE_VERSION versionKind;
        /// <summary>
        /// The member order matters: option checks compare with &gt;= and ==, so IE7 &lt; IE8 &lt;
        /// ... &lt; IE11 &lt; OTHER. An unrecognised version (OTHER) therefore passes every &gt;=
        /// test, e.g. it gets the HTTP/2 check (&gt;= IE11) but not the SPDY check (== IE11).
        /// </summary>
        enum IE_VERSION
        {
            IE7 = 0,
            IE8 = 1,
            IE9 = 2,
            IE10 = 3,
            IE11 = 4,
            OTHER = 5
        }
        /// <summary>
        /// Shared output object; every collector writes into
        /// resultXml.SoftwareSetting.WebBrowser.IE, which the constructor guarantees is non-null.
        /// </summary>
        private InventryXml resultXml;

        /// <summary>
        /// Prefixes matched at the start of each "protocol=address:port" entry of the ProxyServer
        /// value; the https prefix must be tested before http because "http" is also a prefix of
        /// "https".
        /// </summary>
        private const string PROXY_SERVER_HTTP_KEY = "http";
        private const string PROXY_SERVER_HTTPS_KEY = "https";
        private const string PROXY_SERVER_FTP_KEY = "ftp";
        private const string PROXY_SERVER_SOCKS_KEY = "socks";
        /// <summary>
        /// Separator passed to VersionUtil.CheckTargetVersion when comparing the version string
        /// against "7" to "11".
        /// </summary>
        private const char VERSION_DELIMITER = '.';

        // Registry定義変数
        private const string REGKEY_POLICIES_ROOT = "SOFTWARE\\Policies\\Microsoft";          //RegKey Root(Group Policies)
        /// <summary>
        /// Per-user and machine settings are read under this root; the policies root above replaces
        /// it when group policy controls autocomplete, e.g. REGKEY_ROOT + REGKEY_AC_MAIN versus
        /// REGKEY_POLICIES_ROOT + REGKEY_AC_MAIN.
        /// </summary>
        private const string REGKEY_ROOT = "SOFTWARE\\Microsoft";                             //RegKey Root

        // IE関連
        private const string REGKEY_INST = "\\Internet Explorer";                             // リグキー
        /// <summary>
        /// Fallback entry, read only when svcVersion could not be read.
        /// </summary>
        private const string REGENTRY_INST_VERSION = "Version";                               // リグエントリー
        /// <summary>
        /// Read first by CheckInstall from HKLM under SOFTWARE\Microsoft\Internet Explorer.
        /// </summary>
        private const string REGENTRY_INST_SVCVERSION = "svcVersion";                         // リグエントリー

        // AutoComplete
        private const string REGKEY_AC_CONTROLPANEL = "\\Internet Explorer\\Control Panel";   //ID・パスワード保存
        /// <summary>
        /// DWORD read under the policies root from HKCU; the value 1 switches autocomplete reading
        /// to the policies root.
        /// </summary>
        private const string REGENTRY_AC_D_ENABLE = "FormSuggest Passwords";                  //ID・パスワード保存

        private const string REGKEY_AC_MAIN = "\\Internet Explorer\\Main";                    //ID・パスワード保存
        /// <summary>
        /// String entry whose yes/y or no/n value (case-insensitive) sets SaveUserAndPassword.
        /// </summary>
        private const string REGENTRY_AC_IDPW = "FormSuggest Passwords";                      //ID・パスワード保存
        /// <summary>
        /// String entry whose yes/y or no/n value sets AskPassword; it is read only when saving is
        /// not turned off.
        /// </summary>
        private const string REGENTRY_AC_PW = "FormSuggest PW Ask";                           //確認メッセージ

        /// <summary>
        /// Under this HKCU key, each value whose name matches REGKEY_AC_STORAGE_FORMAT counts as
        /// one saved autocomplete credential.
        /// </summary>
        private const string REGKEY_AC_STORAGE = "\\Internet Explorer\\IntelliForms\\Storage2"; //ID・パスワード保存の存在情報
        /// <summary>
        /// Whole name must be hex digits, e.g. "0F3C" is counted while "Index" is not.
        /// </summary>
        private const string REGKEY_AC_STORAGE_FORMAT = "^[0-9a-fA-F]+$";

        // Proxy
        private const string REGKEY_PROXY = "\\Windows\\CurrentVersion\\Internet Settings";    //プロキシサーバー
        /// <summary>
        /// String value holding the automatic configuration script URL; a non-empty value makes the
        /// proxy type 2.
        /// </summary>
        private const string REGENTRY_PROXY_AUTO = "AutoConfigURL";                           //自動構成
        /// <summary>
        /// DWORD under Internet Settings; any non-zero value counts as enabled, and a missing value
        /// as disabled.
        /// </summary>
        private const string REGENTRY_PROXY_ENABLE = "ProxyEnable";                           //社内LANにプロキシサーバーを使用
        /// <summary>
        /// String value in the "address:port" or "protocol=address:port;..." form that
        /// getProxyServerSetting parses.
        /// </summary>
        private const string REGENTRY_PROXY_SERVER = "ProxyServer";                           //アドレス、ポート番号

        // WEB認証保存状態
        private const string AUTOCOMPLETE_COLLECT_EXE = "BzSecNewEnv.exe";
        /// <summary>
        /// Argument passed to the helper program when the IntelliForms key is absent on Windows 8
        /// or later.
        /// </summary>
        private const string AUTOCOMPLETE_COLLECT_EXE_OPTION = "/AutoComplete";
        /// <summary>
        /// File name of the CSV the helper program is expected to write; its line count becomes the
        /// autocomplete save count and the file is deleted after reading.
        /// </summary>
        private const string AUTOCOMPLETE_COLLECT_EXE_OUTPUT_CSV_NAME = "AutoComplete.csv";

        /// <summary>
        /// Keeps the caller's result object and creates the IE node if needed, so later writes to
        /// its members do not dereference null.
        /// </summary>
        public CollectIESetting(InventryXml xml)
        {
            resultXml = xml;
            // Only the IE node is created here; its AutoComplete and Proxy children are written
            // directly later without a null check.
            if (resultXml.SoftwareSetting.WebBrowser.IE == null)
            {
                resultXml.SoftwareSetting.WebBrowser.IE = new Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.IE();
            }
        }

        /// <summary>
        /// IE情報を取得し、結果XMLに出力
        /// </summary>
        public void getInfo()
        {
            // Collection stops entirely when no version is found, so nothing beyond the Installed
            // flag is written for a machine without IE. The version step must come first because
            // getInternetOptionSetting reads versionKind.
            if (!getCommonInfo(true))
            {
                return;
            }
            // オートコンプリートのチェック
            getAutoCompleteSetting();

            // WEB認証保存状態のチェック
            GetWebAuthSaveState(); // V50.11

            // プロキシサーバーのチェック
            getProxy();

            // インターネットオプションの取得
            getInternetOptionSetting();

            return;
        }

        /// <summary>
        /// IE情報を取得(内部保持)
        /// 
        /// </summary>
        /// <returns>IEがインストールされている場合は、true 以外は、false</returns>
        private bool getCommonInfo(bool isWriteResultXml)
        {
            // IEがインストールされている場合は、versionがセットされる,
            version = CheckInstall(isWriteResultXml);
            // An empty string is treated the same as a missing value, so an empty svcVersion and
            // Version both end collection.
            if (version == null || version.Length == 0)
            {
                return false;
            }
            // Only reached with a non-empty version, so this call always returns true here and
            // sets versionKind.
            return CheckIEVersion(isWriteResultXml);
        }

        /// <summary>
        /// インストールチェック
        /// </summary>
        /// <param name="isWriteResultXml"></param>
        /// <returns>nullならインストールされていない</returns>
        private string CheckInstall(bool isWriteResultXml)
        {
            // The method handle is passed to every log call as its context.
            var me = System.Reflection.MethodBase.GetCurrentMethod();
            string version = null;

            try
            {
                // Read from the standard HKLM view; any failure, including a missing key, leaves
                // version null so the Version entry is tried next.
                version = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachineStandard, REGKEY_ROOT + REGKEY_INST, REGENTRY_INST_SVCVERSION);
            }
            catch (Exception)
            {
                version = null;
            }
            try
            {
                // The fallback read runs only when svcVersion yielded null; an empty svcVersion
                // string is kept and skips the fallback.
                if (version == null)
                {
                    version = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachineStandard, REGKEY_ROOT + REGKEY_INST, REGENTRY_INST_VERSION);
                }
            }
            catch (Exception)
            {
                // Here Installed is set to false even when isWriteResultXml is false; when true,
                // the block below sets it to false again.
                NcLogger.Information(me, "[IE]インストールされていない");
                resultXml.SoftwareSetting.WebBrowser.IE.Installed = false;
                version = null;
            }
            // Installed ends up true only for a non-empty version string, e.g. "11.0" gives true
            // and "" gives false.
            if (isWriteResultXml)
            {
                if (version == null || version.Length == 0)
                {
                    NcLogger.Trace(me, "[Browser/IE]インストールされていない");
                    resultXml.SoftwareSetting.WebBrowser.IE.Installed = false;
                }
                else
                {
                    NcLogger.Trace(me, "[Browser/IE]インストールされている：version={0}", version);
                    resultXml.SoftwareSetting.WebBrowser.IE.Installed = true;
                }
            };
            return version;
        }

        /// <summary>
        /// version情報をみて、versionKindをセットする
        /// </summary>
        /// <param name="isWriteResultXml"></param>
        /// <returns>バージョンが取得できればtrue.それ以外ならfalse</returns>
        private bool CheckIEVersion(bool isWriteResultXml)
        {
            var me = System.Reflection.MethodBase.GetCurrentMethod();

            // Defensive check; returns false before touching versionKind, which then keeps its
            // previous value.
            if (version == null || version.Length == 0)
            {
                return false;
            }
            if (isWriteResultXml)
            {
                // The stored version is the raw registry string, not the classified kind.
                resultXml.SoftwareSetting.WebBrowser.IE.Version = version;
            }

            // Tests run from 7 to 11 and the first match wins, so the order decides the kind when
            // more than one test could match.
            if (VersionUtil.CheckTargetVersion(version, "7", VERSION_DELIMITER))
            {
                versionKind = IE_VERSION.IE7;
            }
            else if (VersionUtil.CheckTargetVersion(version, "8", VERSION_DELIMITER))
            {
                versionKind = IE_VERSION.IE8;
            }
            else if (VersionUtil.CheckTargetVersion(version, "9", VERSION_DELIMITER))
            {
                versionKind = IE_VERSION.IE9;
            }
            else if (VersionUtil.CheckTargetVersion(version, "10", VERSION_DELIMITER))
            {
                versionKind = IE_VERSION.IE10;
            }
            else if (VersionUtil.CheckTargetVersion(version, "11", VERSION_DELIMITER))
            {
                versionKind = IE_VERSION.IE11;
            }
            else
            {
                // Any version none of the tests accept, including newer ones, is OTHER, which
                // ranks above IE11 in the >= checks.
                versionKind = IE_VERSION.OTHER;
            }
            // Always true once a non-empty version is present, whatever kind was chosen.
            return true;
        }


        /// <summary>
        /// オートコンプリートのチェック
        /// </summary>
        private void getAutoCompleteSetting()
        {
            // Runs only when the autocomplete policy item is valid; the group-policy check decides
            // which registry root the overload reads from.
            var me = System.Reflection.MethodBase.GetCurrentMethod();
            // ポリシーチェック
            if (!BzManagePolicy.IsValid("SE_SW_WEB_IE_AutoComplete"))
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_AutoCompleteは無効");
                return;
            }
            // DISPASSFORMをチェック
            bool isGroupPolicies = CheckEnableGroupPolicyForAutoCompleteSetting();

            // IEのオートコンプリート設定を取得
            getAutoCompleteSetting(isGroupPolicies);
        }


        /// <summary>
        /// ユーザー名とパスワードをフォームに保存しないを設定可能かをチェック
        /// </summary>
        /// <returns>設定可能：true 設定不可能：false</returns>
        private bool CheckEnableGroupPolicyForAutoCompleteSetting()
        {
            // Stays 0 when the read fails, so every failure path means per-user settings are read.
            uint enable = 0;
            try
            {
                // Read from HKCU under the policies root, not HKLM.
                enable = RegistryUtil.GetDword(RegistryUtil.Hkey.CurrentUserStandard, REGKEY_POLICIES_ROOT + REGKEY_AC_CONTROLPANEL, REGENTRY_AC_D_ENABLE);
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // Missing key or missing value is an ordinary case and returns false without
                // logging; other errors are logged as warnings.
                return false;
            }
            catch (NcRegistryNameNotFoundException)
            {
                return false;
            }
            catch (Exception e)
            {
                NcLogger.Warning(e);
                return false;
            }
            // Only exactly 1 selects the policies root; 0 or any other number means per-user
            // settings.
            if (enable == 1)//1：有効、0：無効
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// IEのオートコンプリート設定を取得
        /// </summary>
        /// <param name="isGroupPolicies">オートコンプリートの取得方法(true：グループポリシー設定、false：個人設定)</param>
        private bool getAutoCompleteSetting(bool isGroupPolicies)
        {
            var me = System.Reflection.MethodBase.GetCurrentMethod();
            string regKeyStr = string.Empty;
            // Both registry reads below use this root, so policy and per-user values are never
            // mixed within one call.
            if (isGroupPolicies)
            {
                regKeyStr = REGKEY_POLICIES_ROOT;
            }
            else
            {
                regKeyStr = REGKEY_ROOT;
            }

            // 1)ユーザー名とパスワードの保存
            string pars = null;
            try
            {
                // A missing key or value leaves pars null and falls into the empty case below,
                // without logging the exception.
                pars = RegistryUtil.GetString(RegistryUtil.Hkey.CurrentUserStandard, regKeyStr + REGKEY_AC_MAIN, REGENTRY_AC_IDPW);
            }
            catch (NcRegistryKeyNotFoundException) { /*Do nothing*/}
            catch (NcRegistryNameNotFoundException) { /*Do nothing*/}
            catch (Exception e)
            {
                NcLogger.Warning(e);
            }

            // A missing, empty or unrecognised value all give SaveUserAndPassword = 1, the same
            // result as an explicit yes.
            if (pars == null || pars.Length == 0)
            {
                // 保存されているレジストリ情報が空
                NcLogger.Warning(me, "ユーザー名およびパスワード保存の設定が正常に取得できない：{0}/isGroupPolicies={1}", pars, isGroupPolicies);
                resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.SaveUserAndPassword = 1; // レジストリ情報が空の場合は設定なしとする
            }
            else
            {
                // Comparison ignores case, so "No", "NO" and "n" all mean saving is off.
                if (string.Compare(pars, "no", true) == 0 || string.Compare(pars, "n", true) == 0)
                {
                    resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.SaveUserAndPassword = 0;
                    resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.AskPassword = 0; //ユーザー名とパスワードが保存しない場合はパスワードを保存するか確認の設定は確認できないため、「SE_SW_WEB_IE_D_AC05_AutoComplete_Ask」の設定は確認しない（設定確認を省略する）
                    // Returning here skips the AskPassword read, so with saving off AskPassword is
                    // always 0 regardless of the registry.
                    return true;
                }
                else if (string.Compare(pars, "yes", true) == 0 || string.Compare(pars, "y", true) == 0)
                {
                    resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.SaveUserAndPassword = 1;
                }
                else
                {
                    // 保存されているレジストリ情報がYes,No以外
                    NcLogger.Warning(me, "ユーザー名およびパスワード保存の設定が正常に取得できない：{0}/isGroupPolicies={1}", pars, isGroupPolicies);
                    resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.SaveUserAndPassword = 1; // レジストリ情報がYes/No以外の場合は設定なしとする
                }
            }

            // 2)パスワードを保存する確認をする
            string pw = null;
            try
            {
                // Same root and key as the first read; only the entry name differs.
                pw = RegistryUtil.GetString(RegistryUtil.Hkey.CurrentUserStandard, regKeyStr + REGKEY_AC_MAIN, REGENTRY_AC_PW);
            }
            catch (NcRegistryKeyNotFoundException) { /*Do nothing*/}
            catch (NcRegistryNameNotFoundException) { /*Do nothing*/}
            catch (Exception e)
            {
                NcLogger.Warning(e);
                pw = null;
            }
            // As with the first setting, missing, empty and unknown values give AskPassword = 1,
            // matching "yes".
            if (pw == null || pw.Length == 0)
            {
                // 保存されているレジストリ情報が空
                NcLogger.Warning(me, "パスワードを保存する確認をするの設定が正常に取得できない：{0}/isGroupPolicies={1}", pw, isGroupPolicies);
                resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.AskPassword = 1; // レジストリ情報が空の場合は設定なしとする
            }
            else
            {
                if (string.Compare(pw, "no", true) == 0 || string.Compare(pw, "n", true) == 0)
                {
                    resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.AskPassword = 0;
                    // Returns true on every path; the return value carries no success or failure
                    // information.
                    return true;
                }
                else if (string.Compare(pw, "yes", true) == 0 || string.Compare(pw, "y", true) == 0)
                {
                    resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.AskPassword = 1;
                }
                else
                {
                    // 保存されているレジストリ情報がYes,No以外
                    NcLogger.Warning(me, "パスワードを保存する確認をするの設定が正常に取得できない：{0}/isGroupPolicies={1}", pw, isGroupPolicies);
                    resultXml.SoftwareSetting.WebBrowser.IE.AutoComplete.AskPassword = 1; // レジストリ情報がYes/No以外の場合は設定なしとする
                }
            }

            return true;
        }

        /// <summary>
        /// プロキシサーバーのチェック
        /// </summary>
        private void getProxy()
        {
            // When the proxy policy item is not valid, no proxy fields are written at all.
            var me = System.Reflection.MethodBase.GetCurrentMethod();

            // ポリシーチェック
            if (!BzManagePolicy.IsValid("SE_SW_WEB_IE_CheckProxy"))
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_CheckProxyは無効");
                return;
            }

            // プロキシ設定を取得
            PROXY_SETTING setting = getProxySetting();
            // Copies every field from the collected setting, including address fields filled while
            // the type came from the script or auto-detect branch.
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.AutoConfigURL = setting.autoConfigUrl;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.ShareHttpProxy = setting.shareHttpProxy;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Http.address = setting.httpAddress;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Http.port = setting.httpPortNum;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Secure.address = setting.httpsAddress;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Secure.port = setting.httpsPortNum;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Ftp.address = setting.ftpAddress;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Ftp.port = setting.ftpPortNum;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Socks.address = setting.socksAddress;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Socks.port = setting.socksPortNum;
            resultXml.SoftwareSetting.WebBrowser.IE.Proxy.Type = setting.proxyType;
        }

        /// <summary>
        /// プロキシの設定を取得する
        /// </summary>
        /// <returns>プロキシ設定(proxyType:4=自動検出、1=LAN、2=スクリプト)</returns>
        public static PROXY_SETTING getProxySetting()
        {
            var me = System.Reflection.MethodBase.GetCurrentMethod();

            // 0 means none of the three checks applied; later branches only assign a type while it
            // is still 0, so the first match has priority: script (2), then LAN (1), then
            // auto-detect (4).
            int proxyType = 0;

            // プロキシ設定
            PROXY_SETTING proxySetting = new PROXY_SETTING();

            // 「自動構成スクリプトを有効」かをチェック
            bool flag = getAutoConfScriptSetting(ref proxySetting);
            // A non-empty AutoConfigURL wins even when the LAN proxy and auto-detect are also on.
            if (flag == true)
            {
                NcLogger.Trace(me, "「自動構成スクリプトを使用する」が有効");
                proxyType = 2		// PROXY_SETTING.PROXY_TYPE_AUTO_CONF_SCRIPT 自動構成スクリプト
                ;
                flag = true;
            }

            // 社内LANにプロキシサーバーを使用」かをチェック
            bool isProxyServerSetting = getProxyServerSetting(ref proxySetting);
            // getProxyServerSetting has already run unconditionally on the line above, so the
            // manual addresses and ports are filled in even when the script branch chose type 2.
            flag = getUseProxySettingForLan();
            // Manual mode needs both ProxyEnable non-zero and at least one parsed server entry,
            // e.g. ProxyEnable=1 with an empty ProxyServer gives no type 1.
            if (proxyType == 0 && flag && isProxyServerSetting)
            {
                NcLogger.Trace(me, "「LANにプロキシサーバーを使用する」が有効");
                proxyType = 1		// PROXY_SETTING.PROXY_TYPE_MANUAL_CONF_SCRIPT 手動設定
                ;
            }

            // 「設定を自動的に検出する」かをチェック
            flag = isAutoSetting();
            // Auto-detect is considered last, so with ProxyEnable=1 and a valid ProxyServer the
            // type is 1 even if auto-detect is also on.
            if (proxyType == 0 && flag)
            {
                NcLogger.Trace(me, "「設定を自動的に検出する」が有効");
                proxyType = 4	// PROXY_SETTING.PROXY_TYPE_AUTOMATIC_DETECTION // V50.07
                ;
            }

            // A result of 0 means no script, no usable manual proxy and no auto-detect.
            proxySetting.proxyType = proxyType;
            return proxySetting;
        }

        /// <summary>
        /// 自動構成スクリプトの設定を取得する
        /// </summary>
        /// <returns>取得成否（ファイルパス取得成功:true、それ以外:false）</returns>
        private static bool getAutoConfScriptSetting(ref PROXY_SETTING proxySetting)
        {
            var me = System.Reflection.MethodBase.GetCurrentMethod();

            string autoConfigUrl = null;

            try
            {
                // Missing key or value is swallowed and leaves the URL null, which is then logged
                // and reported as false below; other errors return false at once.
                autoConfigUrl = RegistryUtil.GetString(RegistryUtil.Hkey.CurrentUserStandard, REGKEY_ROOT + REGKEY_PROXY, REGENTRY_PROXY_AUTO);
            }
            catch (NcRegistryKeyNotFoundException) { /*Do nothing*/}
            catch (NcRegistryNameNotFoundException) { /*Do nothing*/}
            catch (Exception e)
            {
                NcLogger.Warning(e);
                return false;
            }

            // The URL is only stored when non-empty, so autoConfigUrl stays at its default
            // otherwise.
            if (autoConfigUrl == null || autoConfigUrl.Length == 0)
            {
                NcLogger.Warning(me, "自動構成スクリプトのURLが取得できない：{0}", autoConfigUrl);
                return false;
            }

            // The struct is passed by ref, so this assignment reaches the caller's proxySetting.
            proxySetting.autoConfigUrl = autoConfigUrl;
            return true;
        }

        /// <summary>
        /// プロキシサーバの設定を取得する
        /// </summary>
        /// <param name="proxySetting">プロキシ情報</param>
        /// <returns>取得成否（取得成功:true、それ以外:false）</returns>
        private static bool getProxyServerSetting(ref PROXY_SETTING proxySetting)
        {
            var me = System.Reflection.MethodBase.GetCurrentMethod();

            string proxyServerSetting = null;

            try
            {
                // Missing key or value leaves the string null and returns false below without
                // logging.
                proxyServerSetting = RegistryUtil.GetString(RegistryUtil.Hkey.CurrentUserStandard, REGKEY_ROOT + REGKEY_PROXY, REGENTRY_PROXY_SERVER);
            }
            catch (NcRegistryKeyNotFoundException) { /*Do nothing*/}
            catch (NcRegistryNameNotFoundException) { /*Do nothing*/}
            catch (Exception e)
            {
                NcLogger.Warning(e);
                return false;
            }

            // An empty ProxyServer means no manual proxy, which also blocks proxy type 1 in
            // getProxySetting.
            if (proxyServerSetting == null || proxyServerSetting.Length == 0)
            {
                return false;
            }

            // Becomes true once any entry is stored, so entries with unknown protocols alone give
            // false.
            bool retValue = false;

            // 「address:port;address:port」の形式でプロキシが記載されている。
            string[] settings = proxyServerSetting.Split(new char[] { ';' });
            foreach (string setting in settings)
            {
                // トリムも実施
                string s = setting.Trim();

                // プロトコルの種類
                // 存在しない場合もあり(-1)
                int protocolIndex = s.IndexOf("=");

                // URLとポート番号の境界
                // 存在しない場合もあり(-1)
                int addressIndex = s.IndexOf(":");

                // URLとポート番号を含んでいるか(コロンを含んでいるか)
                bool urlAndPortExistFlag = true;
                // With no colon the whole remainder is the address, e.g. "http=p1" gives address
                // "p1" and no port.
                if (-1 == addressIndex)
                {
                    // Moving the index to the end lets the same Substring call take the text after
                    // '=' up to the end.
                    addressIndex = s.Length;
                    urlAndPortExistFlag = false;
                }

                // URLの記述を格納する
                string addressSetting = s.Substring(protocolIndex + 1, addressIndex - (protocolIndex + 1));

                // プロキシサーバーのポート番号
                string proxyServerPortNumber = null;
                // Worked example: "https=p1:8443" has protocolIndex 5 and addressIndex 8, so the
                // address is "p1" and the port is "8443"; with no '=' protocolIndex is -1 and the
                // address starts at index 0.
                if (urlAndPortExistFlag)
                {
                    // URLとポート番号を含んでいる場合
                    proxyServerPortNumber = s.Substring(addressIndex + 1);
                }

                // プロトコルの指定がない場合
                if (-1 == protocolIndex)
                {
                    // HTTPのみ設定する。
                    proxySetting.httpAddress = addressSetting;
                    // A port is only written when a colon was found, so an earlier port for the
                    // same protocol is kept otherwise.
                    if (proxyServerPortNumber != null)
                        proxySetting.httpPortNum = proxyServerPortNumber;

                    // HTTPのアドレスとポート番号を共有するを有効にして抜ける
                    proxySetting.shareHttpProxy = true;
                    // A bare "address:port" entry means one server for every protocol, so HTTP
                    // sharing is flagged and the loop stops; entries after it are not read.
                    retValue = true;
                    break;
                }

                // 特定のプロトコルが設定されている。
                if (s.IndexOf(PROXY_SERVER_HTTPS_KEY) == 0)
                {
                    // Checked before the http branch because an "https=..." entry would also start
                    // with "http".
                    proxySetting.httpsAddress = addressSetting;
                    if (proxyServerPortNumber != null)
                        proxySetting.httpsPortNum = proxyServerPortNumber;
                }
                else if (s.IndexOf(PROXY_SERVER_HTTP_KEY) == 0)
                {
                    proxySetting.httpAddress = addressSetting;
                    if (proxyServerPortNumber != null)
                        proxySetting.httpPortNum = proxyServerPortNumber;
                }
                else if (s.IndexOf(PROXY_SERVER_FTP_KEY) == 0)
                {
                    proxySetting.ftpAddress = addressSetting;
                    if (proxyServerPortNumber != null)
                        proxySetting.ftpPortNum = proxyServerPortNumber;
                }
                else if (s.IndexOf(PROXY_SERVER_SOCKS_KEY) == 0)
                {
                    proxySetting.socksAddress = addressSetting;
                    if (proxyServerPortNumber != null)
                        proxySetting.socksPortNum = proxyServerPortNumber;
                }
                else
                {
                    // The raw untrimmed entry is logged; it leaves retValue and shareHttpProxy
                    // unchanged.
                    NcLogger.Warning(me, "IEのプロキシサーバー設定に、不明なプロトコルのサーバー設定が見つかりました：{0}", setting);
                    // Skipping here keeps an unknown entry from clearing shareHttpProxy.
                    continue;
                }

                // HTTPのアドレスとポート番号を共有するを無効にする
                proxySetting.shareHttpProxy = false;
                // Each recognised protocol entry sets shareHttpProxy to false, overriding a bare
                // entry only if it came earlier, which the break above prevents.
                retValue = true;
            }

            // True when at least one entry was stored.
            return retValue;
        }

        /// <summary>
        /// 手動セットアップを有効にできるかをチェック
        /// ※use proxy server for LAN 社内LANにプロキシサーバーを使用する
        /// </summary>
        /// <returns>設定可能：true 設定不可能：false</returns>
        private static bool getUseProxySettingForLan()
        {
            // Stays 0 when the key or value is missing, which means disabled.
            uint enable = 0;

            try
            {
                // Read from HKCU, so it reflects the user running this code.
                enable = RegistryUtil.GetDword(RegistryUtil.Hkey.CurrentUserStandard, REGKEY_ROOT + REGKEY_PROXY, REGENTRY_PROXY_ENABLE);
            }
            catch (NcRegistryKeyNotFoundException) { /*Do nothing*/}
            catch (NcRegistryNameNotFoundException) { /*Do nothing*/}
            catch (Exception e)
            {
                NcLogger.Warning(e);
                return false;
            }

            // Any non-zero DWORD counts as enabled, e.g. 1 or 2 both return true.
            if (enable == 0)//1：有効、0：無効
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 自動プロキシ設定をチェック
        /// ※Auto Detect 設定を自動的に検出する
        /// </summary>
        /// <returns>設定可能：true 設定不可能：false</returns>
        private static bool isAutoSetting()
        {
            // Delegates entirely to InternetSettingsReader; its result only matters when neither
            // the script nor the LAN proxy set a type.
            return InternetSettingsReader.GetAutoSettingFlag();
        }

        /// <summary>
        /// IEのインターネットオプション設定情報を取得する
        /// </summary>
        private void getInternetOptionSetting()
        {
            // Each option is collected only when its policy item is valid; some are further
            // limited by versionKind, and a version-limited check is silently skipped with no log.
            var me = System.Reflection.MethodBase.GetCurrentMethod();

            // HTTP 1.1の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_EnableHTTP1_1"))
            {
                IEDetailOption.getEnableHttp11(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_EnableHTTP1_1は無効");
            }

            // HTTP 2.0の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_EnableHTTP2"))
            {
                // IE11 and OTHER pass this test because OTHER is ordered after IE11.
                if (versionKind >= IE_VERSION.IE11)
                {
                    IEDetailOption.getEnableHttp2(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_EnableHTTP2は無効");
            }

            // HTTP SPDY3.0の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_EnableSPDY3_0"))
            {
                // Exact match, so OTHER is excluded here although it passes the HTTP/2 test above.
                if (versionKind == IE_VERSION.IE11)
                {
                    IEDetailOption.getEnableSpdy3_0(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_EnableSPDY3_0は無効");
            }

            // HTTPプロキシ接続でHTTP 1.1を使用する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_ProxyHttp1_1"))
            {
                IEDetailOption.getProxyHttp11(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_ProxyHttp1_1は無効");
            }

            // アドレス バーからの検索を有効にする設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_AutoSearch"))
            {
                // Only IE7 and IE8 are checked; later versions write nothing for this option.
                if ((versionKind == IE_VERSION.IE7) || (versionKind == IE_VERSION.IE8))
                {
                    IEDetailOption.getSearchFromAddressBar(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_AutoSearchは無効");
            }

            // DOM ストレージを有効にする設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_DOMStorage"))
            {
                // IE8 and every later kind, including OTHER.
                if (versionKind >= IE_VERSION.IE8)
                {
                    IEDetailOption.getDomStorage(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_DOMStorageは無効");
            }

            // 「追跡されないことを要求する」の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_DoNotTrack"))
            {
                if (versionKind >= IE_VERSION.IE10)
                {
                    IEDetailOption.getDoNotTrack(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_DoNotTrackは無効");
            }

            // ポスト リダイレクトについて警告する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_WarnOnPostRedirect"))
            {
                IEDetailOption.getWarnOnPostRedirect(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_WarnOnPostRedirectは無効");
            }

            // フィッシング詐欺検出機能の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_PhishingFilter"))
            {
                if (versionKind == IE_VERSION.IE7)
                {
                    IEDetailOption.getPhishingEnabled(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_PhishingFilterは無効");
            }

            // Smart Screen を有効にする設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_SmartScreenFilter"))
            {
                if (versionKind == IE_VERSION.IE8)
                {
                    IEDetailOption.getEnableSmartScreenForIE8(resultXml);
                }
                // From IE9 on, including OTHER, the OS decides between the IE9 and IE10 readers;
                // exactly one of these two conditions can hold, and IE7 reaches neither reader.
                if (versionKind >= IE_VERSION.IE9 && !OsUtil.isWin8AndLater())
                {
                    IEDetailOption.getEnableSmartScreenForIE9(resultXml);
                }
                if ((versionKind >= IE_VERSION.IE9) && OsUtil.isWin8AndLater())
                {
                    IEDetailOption.getEnableSmartScreenForIE10(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_SmartScreenFilterは無効");
            }

            // SSL 2.0 を使用する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_UseSSL2"))
            {
                IEDetailOption.getUseSSL20(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_UseSSL2は無効");
            }

            // SSL 3.0 の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_UseSSL3"))
            {
                IEDetailOption.getUseSSL30(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_UseSSL3は無効");
            }

            // TLS 1.0 の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_UseTLS1"))
            {
                IEDetailOption.getUseTLS10(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_UseTLS1は無効");
            }

            // TLS 1.1 の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_UseTLS1_1"))
            {
                if (versionKind >= IE_VERSION.IE8)
                {
                    IEDetailOption.getUseTLS11(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_UseTLS1_1は無効");
            }

            // TLS 1.2 の設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_UseTLS1_2"))
            {
                if (versionKind >= IE_VERSION.IE8)
                {
                    IEDetailOption.getUseTLS12(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_UseTLS1_2は無効");
            }

            // アドオンでのブラウザー動作を防止する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_MemoryProtect"))
            {
                IEDetailOption.getMemoryProtect(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_MemoryProtectは無効");
            }

            // サーバー証明書の取り消しを確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_CertificateRevocation"))
            {
                // IE7 has its own reader; IE8 and above, including OTHER, use the general one, so
                // every kind gets exactly one of the two.
                if (versionKind == IE_VERSION.IE7)
                {
                    IEDetailOption.getCertificateRevocationForIE7(resultXml);
                }
                else if (versionKind >= IE_VERSION.IE8)
                {
                    IEDetailOption.getCertificateRevocation(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_CertificateRevocationは無効");
            }

            // 実行ファイルの発行元の証明書が失効している場合、不明な発行者から証明書が発行されている場合は、アプリケーションやダウンロードしたファイルが発行元で署名されているかどうかを確認する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_CheckExeSignatures"))
            {
                IEDetailOption.getCheckExeSignatures(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_CheckExeSignaturesは無効");
            }

            // ネイティブ XMLHTTP サポートを有効にする設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_XMLHTTP"))
            {
                IEDetailOption.getEnableXmlHttp(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_XMLHTTPは無効");
            }

            // ブラウザーを閉じたときに、インターネット一時ファイル フォルダーを空にする設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_ClearTemporaryFolder"))
            {
                IEDetailOption.getClearTempFolder(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_ClearTemporaryFolderは無効");
            }

            // マイコンピューターの CD でのアクティブ コンテンツの実行を許可する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_LocalCDUnlock"))
            {
                IEDetailOption.getLocalMachineCDUnlock(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_LocalCDUnlockは無効");
            }

            // マイコンピューターのファイルでのアクティブ コンテンツの実行を許可する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_LocalFileUnlock"))
            {
                IEDetailOption.getLocalMachineLockdownForIE(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_LocalFileUnlockは無効");
            }

            // SSL ページをキャッシュしない設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_DisableCachingOfSSLPages"))
            {
                IEDetailOption.getDisableCachingOfSSLPages(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_DisableCachingOfSSLPagesは無効");
            }

            // 署名が無効な Microsoft ActiveX コントロールを実行する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_RunInvalidSignatures"))
            {
                IEDetailOption.getRunInvalidSignatures(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_RunInvalidSignaturesは無効");
            }

            // 不正な証明書を受信したときにユーザーに警告する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_WarnonBadCertRecving"))
            {
                IEDetailOption.getWarnOnBadCertRecving(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_WarnonBadCertRecvingは無効");
            }

            // ネゴシエート認証の有効化を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_EnableNegotiate"))
            {
                IEDetailOption.getEnableNegoriate(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_EnableNegotiateは無効");
            }

            // 発行元の証明書の取り消しを確認する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_ConfirmCertificationCancel"))
            {
                IEDetailOption.getPublisherCertificateRevocation(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_ConfirmCertificationCancelは無効");
            }

            // ゾーンを越えた移動について警告する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_WarnonZoneCrossing"))
            {
                IEDetailOption.getWarnOnZoneCrossing(resultXml);
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_WarnonZoneCrossingは無効");
            }

            // 混在したコンテンツのブロック（混在コンテンツを表示する）を警告する設定を確認
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_MixedContentBlockImages"))
            {
                // IE9 and later only, including OTHER.
                if (versionKind >= IE_VERSION.IE9)
                {
                    IEDetailOption.getMixedContentBlockImages(resultXml);
                }
            }
            else
            {
                NcLogger.Information(me, "SE_SW_WEB_IE_MixedContentBlockImagesは無効");
            }
        }

        /// <summary>
        /// WEB認証保存状態を取得する
        /// </summary>
        private void GetWebAuthSaveState()

        {
            // The two checks are gated by separate policy items and run independently of each
            // other.
            var me = System.Reflection.MethodBase.GetCurrentMethod();

            // オートコンプリート認証情報を調査(ポリシー制御)
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_AutoCompleteSaveState"))
            {
                // Stores the count even when it is 0, so the output distinguishes "checked, none
                // found" from "not checked".
                int cnt = GetAutoCompleteSaveCount();
                NcLogger.Trace(me, "オートコンプリート認証情報の保存件数：{0}", cnt);

                resultXml.SoftwareSetting.WebBrowser.IE.AutoCompleteSaveCount = cnt;
            }
            else
            {
                NcLogger.Information(me, "SW_WEB_IE_AutoCompleteSaveStateは無効");
            }

            // WEB 認証情報を調査(ポリシー制御)
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_WebAuthSaveState"))
            {
                // Each returned entry becomes one WebAuthSaveState with its site and auth names;
                // the list is iterated without a null check.
                List<IEWebAuthData> datalist = IEWebAuth.GetWebAuthDataList();
                NcLogger.Trace(me, "WEB認証の保存件数：{0}", datalist.Count);
                foreach (IEWebAuthData data in datalist)
                {
                    // WEB認証情報
                    Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.WebAuthSaveState webAuthSaveState = new Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.WebAuthSaveState();
                    webAuthSaveState.SiteName = data.SiteName;
                    webAuthSaveState.AuthName = data.AuthName;
                    // The list is created lazily, so it stays null when there are no entries and
                    // none existed before.
                    if (resultXml.SoftwareSetting.WebBrowser.IE.WebAuthSaveStateList == null)
                    {
                        resultXml.SoftwareSetting.WebBrowser.IE.WebAuthSaveStateList = new List<Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.WebAuthSaveState>();
                    }
                    resultXml.SoftwareSetting.WebBrowser.IE.WebAuthSaveStateList.Add(webAuthSaveState);
                }
            }
            else
            {
                NcLogger.Information(me, "SW_WEB_IE_WebAuthSaveStateは無効");
            }
        }

        /// <summary>
        /// オートコンプリート認証情報の数を取得する
        /// </summary>
        /// <returns>件数</returns>
        private int GetAutoCompleteSaveCount()
        {
            // Checks the per-user registry first; the external program is only used when that key
            // does not exist.
            var me = MethodBase.GetCurrentMethod();
            // オートコンプリート認証情報を調査
            int nCount = 0;
            // Matches value names made entirely of hex digits, e.g. "1A2B" counts and "abc-1" does
            // not.
            Regex growsObj = new Regex(REGKEY_AC_STORAGE_FORMAT);

            // レジストリのパス(ログオンユーザー)
            string regPath = REGKEY_ROOT + REGKEY_AC_STORAGE;

            // IntelliFormsキーがあるか
            if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.CurrentUserStandard, regPath))
            {
                // (1)レジストリの値名を取得
                string[] values = RegistryUtil.GetValueNames(RegistryUtil.Hkey.CurrentUserStandard, regPath);
                // When the key exists but has no matching names, the result is 0 and the external
                // program is not tried.
                if (values != null)
                {
                    NcLogger.Trace(me, "オートコンプリート認証情報のエントリ数：{0}", values.Length);
                    foreach (var value in values)
                    {
                        // Each matching value name counts as one saved entry; other names under
                        // the key are ignored.
                        if (growsObj.IsMatch(value))
                        {
                            nCount++;
                        }
                    }
                }
            }
            // IE10.0(Win8以降)
            else if (OsInformation.IsWindows8orWindowsServer2012orLater())
            {
                // コンソールプログラムを実行
                if (0 <= ProcessUtil.RunConsoleProgram(NcEnvironment.ProgramDirectoryPathName + FileUtil.PathSeparatorString + AUTOCOMPLETE_COLLECT_EXE,
                    AUTOCOMPLETE_COLLECT_EXE_OPTION))
                {
                    // <--- v50.13 ここから
                    string csvPath = String.Empty;
                    // The CSV location depends on the build: the offline build reads
                    // ProgramDataPath from an OfflineAgent key under the configured product base
                    // key, the other uses the agent temp directory.
                    if (BzManagePolicyUtil.IsOfflineEnvironment())
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "GetAutoCompleteSaveCount:オフライン版である");
                        // Produces ProgramDataPath\Temp\AutoComplete.csv; this registry read is
                        // outside any try, so a failure here propagates to the caller.
                        csvPath = FileUtil.JoinPathName(RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachineStandard, String.Format("{0}\\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")), "ProgramDataPath"),
                                        String.Format("Temp\\{0}", AUTOCOMPLETE_COLLECT_EXE_OUTPUT_CSV_NAME));
                    }
                    else
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "GetAutoCompleteSaveCount:オフライン版でない");
                        // Non-offline path: the temp directory joined with the CSV name.
                        csvPath = NcEnvironment.TempDirectoryPathName + FileUtil.PathSeparatorString + AUTOCOMPLETE_COLLECT_EXE_OUTPUT_CSV_NAME;
                    }
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "BzManagePolicyUtil.IsOfflineEnvironment()={0}, csvPath={1}", BzManagePolicyUtil.IsOfflineEnvironment(), csvPath);
                    // --> v50.13 ここまで

                    // AutoComplete.csv ファイルがあるか
                    if (FileUtil.ExistFile(csvPath))
                    {
                        // 読み込み
                        CsvFileReader reader = new CsvFileReader(csvPath, Encoding.GetEncoding("UTF-8"));
                        // The reader was just created with new, so this test always passes.
                        if (reader != null)
                        {
                            NcLogger.Trace(me, "オートコンプリート認証情報のエントリ数：{0}", reader.NumberOfLines);
                            // Each line of the CSV counts as one entry, e.g. a three-line file
                            // gives 3.
                            nCount = reader.NumberOfLines;

                            // The reader is closed before the delete below so the file is not
                            // still open.
                            reader.Close();

                            // 削除
                            FileUtil.DeleteFile(csvPath);
                        }
                    }
                }
            }

            // 0 when the key is missing on an OS before Windows 8, when the program returns a
            // negative value, or when the CSV is absent.
            return nCount;
        }
    }
}
