/*
 * Reads Microsoft Edge options from the registry and writes them as booleans into the Edge section
 * of the inventory XML. Each public getter calls one private lookup helper. The helper tries the
 * Edge group-policy key under HKLM, then under HKCU, and finally the per-user Edge app-container
 * settings key, returning the first value it reads. Policy values therefore override what the user
 * set. Helpers that take a default turn a missing key, a missing entry or another read error into
 * that default. The others let the final read's exception reach the caller. All methods are static
 * and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using System.Text.RegularExpressions;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    /// <summary>
    /// Edge設定情報詳細取得クラス
    /// </summary>
    class EdgeDetailOption
    {

        /// <summary>レジストリキー：グループポリシー</summary>
        private const string REGKEY_POLICIES_ROOT = @"SOFTWARE\Policies\Microsoft\MicrosoftEdge";

        /// <summary>レジストリキー：ユーザ設定</summary>
        private const string REGKEY_ROOT = @"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppContainer\Storage\microsoft.microsoftedge_8wekyb3d8bbwe\MicrosoftEdge";

        /// <summary>レジストリキー：アドオン管理</summary>
        private const string REGKEY_EOPT_ADDONS = @"\Addons";

        /// <summary>レジストリキー：詳細設定</summary>
        private const string REGKEY_EOPT_MAIN = @"\Main";

        /// <summary>レジストリキー：フィッシング詐欺対策機能</summary>
        private const string REGKEY_EOPT_PHISHING_FILTER = @"\PhishingFilter";

        /// <summary>レジストリ値：Flash Player使用</summary>
        private const string REGENTRY_EOPT_FLASHPLAYER = "FlashPlayerEnabled";
        /// <summary>レジストリ値：パスワード保存</summary>
        private const string REGENTRY_EOPT_SUGGEST_PASSWORD = "FormSuggest Passwords";
        /// <summary>レジストリ値：フォーム入力保存</summary>
        private const string REGENTRY_EOPT_SUGGEST_FORM = "Use FormSuggest";
        /// <summary>レジストリ値：Do Not Track</summary>
        private const string REGENTRY_EOPT_DONOT_TRACK = "DoNotTrack";
        /// <summary>レジストリ値：SmartScreen</summary>
        private const string REGENTRY_EOPT_ENABLEV9 = "EnabledV9";

        /// <summary>
        /// Selects which policy hives the helpers consult before the user key. TYPE_GROUP_HKCU_HKLM
        /// reads HKLM then HKCU, TYPE_GROUP_HKLM reads only HKLM, and TYPE_GROUP_HKCU reads only
        /// HKCU. TYPE_ONLY_USER matches neither branch, so only the user-settings key is read.
        /// </summary>
        private enum CHECK_REGISTRY_TYPE
        {
            /// <summary>グループポリシーとユーザ設定のどちらで設定されているかチェック</summary>
            TYPE_GROUP_HKCU_HKLM,
            /// <summary>グループポリシーで設定されているかチェック</summary>
            TYPE_GROUP_HKCU,
            /// <summary>グループポリシーで設定されているかチェック</summary>
            TYPE_GROUP_HKLM,
            /// <summary>グループポリシー無し、ユーザ設定でのみ参照</summary>
            TYPE_ONLY_USER
        }

        #region Common Methods
        /// <summary>
        /// 指定されたキーのレジストリDwordの値を取得する
        /// </summary>
        /// <param name="partKey">キー</param>
        /// <param name="entryName">エントリ名</param>
        /// <param name="hUserSettingKey">ユーザ情報</param>
        /// <param name="type">チェック種類</param>
        /// <returns>値</returns>
        private static uint getDwordFromReg(RegistryUtil.Hkey hUserSettingKey, string partKey, string entryName, CHECK_REGISTRY_TYPE type)
        {
            // HKLM is tried before HKCU, so for TYPE_GROUP_HKCU_HKLM machine policy wins over user
            // policy. A missing key or entry falls through silently to the next source.
            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type)
                || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM == type))
            {
                // HKLMで取得
                try
                {
                    return RegistryUtil.GetDword(RegistryUtil.Hkey.HKLM, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                // キー無しの場合
                catch (NcRegistryKeyNotFoundException)
                {
                }
                // エントリ無しの場合
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception exception)
                {
                    // Other read errors are logged as warnings but not rethrown, so the lookup
                    // still moves on to the next source.
                    NcLogger.Warning(exception);
                }
            }

            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type)
                || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU == type))
            {
                // HKCUで取得
                try
                {
                    return RegistryUtil.GetDword(RegistryUtil.Hkey.HKCU, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                // キー無しの場合
                catch (NcRegistryKeyNotFoundException)
                {
                }
                // エントリ無しの場合
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception exception)
                {
                    NcLogger.Warning(exception);
                }
            }



            // This final user-settings read is not wrapped in a try, so a missing key or entry
            // reaches the caller as an exception. partKey begins with a backslash, for example
            // "\Main", so the concatenation forms a valid subkey path.
            return RegistryUtil.GetDword(hUserSettingKey, REGKEY_ROOT + partKey, entryName);
        }

        /// <summary>
        /// 指定されたキーのレジストリDwordの値を取得する
        /// </summary>
        /// <param name="partKey">キー</param>
        /// <param name="entryName">エントリ名</param>
        /// <param name="hUserSettingKey">ユーザ情報</param>
        /// <param name="type">チェック種類</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値</returns>
        private static uint getDwordFromReg(RegistryUtil.Hkey hUserSettingKey, string partKey, string entryName, CHECK_REGISTRY_TYPE type, uint defaultValue)
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();

            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type)
                || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM == type))
            {
                // HKLMで取得
                try
                {
                    return RegistryUtil.GetDword(RegistryUtil.Hkey.HKLM, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                // キー無しの場合
                catch (NcRegistryKeyNotFoundException)
                {
                }
                // エントリ無しの場合
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception exception)
                {
                    NcLogger.Warning(exception);
                }
            }

            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type)
                || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU == type))
            {
                // HKCUで取得
                try
                {
                    return RegistryUtil.GetDword(RegistryUtil.Hkey.HKCU, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                // キー無しの場合
                catch (NcRegistryKeyNotFoundException)
                {
                }
                // エントリ無しの場合
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception exception)
                {
                    NcLogger.Warning(exception);
                }
            }

            // Every failure of the user-settings read below becomes defaultValue, so this overload
            // returns a value instead of throwing when nothing is configured.
            try
            {
                // Under HKU the Edge path sits beneath each user's SID subkey rather than at the
                // root, so each SID from GetRegSid is tried in turn.
                if (hUserSettingKey == RegistryUtil.Hkey.HKU)
                {
                    var value = defaultValue;
                    foreach (var str_SID in GetRegSid())
                    {
                        try
                        {
                            // The first SID whose read succeeds supplies the value. For example,
                            // if SID A lacks the key and SID B holds 0, the result is 0. Failing
                            // SIDs are skipped by the empty catch. If no SID succeeds, or the list
                            // is empty, defaultValue is returned.
                            value = (RegistryUtil.GetDword(hUserSettingKey, str_SID + @"\" + REGKEY_ROOT + partKey, entryName));
                            break;
                        }
                        catch { }
                    }
                    return value;
                }
                else
                {
                    // For HKCU and other handles, the path is read directly, and the catch blocks
                    // below map missing data or errors to defaultValue.
                    return RegistryUtil.GetDword(hUserSettingKey, REGKEY_ROOT + partKey, entryName);
                }
            }
            // キー無しの場合
            catch (NcRegistryKeyNotFoundException)
            {
                return defaultValue;
            }
            // エントリ無しの場合
            catch (NcRegistryNameNotFoundException)
            {
                return defaultValue;
            }
            catch (Exception exception)
            {
                NcLogger.Warning(exception);
                return defaultValue;
            }

        }

        /// <summary>
        /// Lists the subkey names of HKU and keeps those that look like account SIDs. On any error
        /// it logs and returns the entries collected so far, so the caller always gets a list,
        /// possibly empty, and never null.
        /// </summary>
        private static List<string> GetRegSid()
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(logMethod, "GetRegSid start");
            
            var litRes = new List<string>();

            try
            {
                var arrUsers = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HKU, "");
                // The match requires the prefix "S-1-5-21-" and a final digit, ignoring case.
                // "S-1-5-21-1-2-3-1001" is kept, while "S-1-5-21-1-2-3-1001_Classes" (ends in a
                // letter) and "S-1-5-18" (wrong prefix) are dropped.
                Regex regex = new Regex("^(S-1-5-21-).*\\d$", RegexOptions.IgnoreCase);
                foreach (var str_acount in arrUsers)
                {
                    if (regex.Match(str_acount).Success)
                    {
                        litRes.Add(str_acount);
                    }
                        
                }

                NcLogger.Trace(logMethod, "GetRegSid end");
            }
            catch(Exception ex)
            {
                NcLogger.Error(logMethod, "GetRegSid Error");
                NcLogger.WriteException(ex);
            }

            return litRes;
        }

        /// <summary>
        /// 指定されたキーのレジストリSZの値を取得する
        /// </summary>
        /// <param name="partKey">キー</param>
        /// <param name="entryName">エントリ名</param>
        /// <param name="hUserSettingKey">ユーザ情報</param>
        /// <param name="type">チェック種類</param>
        /// <returns>値</returns>
        private static string getStringFromReg(RegistryUtil.Hkey hUserSettingKey, string partKey, string entryName, CHECK_REGISTRY_TYPE type)
        {
            // Follows the same policy-then-user order as the DWORD overloads. It returns the first
            // string read and leaves the final read's exceptions to the caller.
            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type)
                || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM == type))
            {
                // HKLMで取得
                try
                {
                    return RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                // キー無しの場合
                catch (NcRegistryKeyNotFoundException)
                {
                }
                // エントリ無しの場合
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception exception)
                {
                    NcLogger.Warning(exception);
                }
            }

            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type)
                || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU == type))
            {
                // HKCUで取得
                try
                {
                    return RegistryUtil.GetString(RegistryUtil.Hkey.HKCU, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                // キー無しの場合
                catch (NcRegistryKeyNotFoundException)
                {
                }
                // エントリ無しの場合
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception exception)
                {
                    NcLogger.Warning(exception);
                }
            }

            // The user key is read at the root of hUserSettingKey with no per-SID expansion, so a
            // missing key or entry throws out of this method.
            return RegistryUtil.GetString(hUserSettingKey, REGKEY_ROOT + partKey, entryName);
        }

        /// <summary>
        /// 指定されたキーのレジストリSZの値を取得する(HKCU & HKLM GP限定)
        /// </summary>
        /// <param name="partKey">キー</param>
        /// <param name="entryName">エントリ名</param>
        /// <returns>値</returns>
        private static string getStringFromRegOnlyGroupPolicies(string partKey, string entryName)
        {

            // HKLMで取得
            try
            {
                // Reads only the two policy hives, HKLM first and then HKCU, and never consults
                // the user-settings key. Missing data falls through, and other errors are logged
                // before falling through.
                return RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, REGKEY_POLICIES_ROOT + partKey, entryName);
            }
            // キー無しの場合
            catch (NcRegistryKeyNotFoundException)
            {
            }
            // エントリ無しの場合
            catch (NcRegistryNameNotFoundException)
            {
            }
            catch (Exception exception)
            {
                NcLogger.Warning(exception);
            }


            // HKCUで取得
            try
            {
                return RegistryUtil.GetString(RegistryUtil.Hkey.HKCU, REGKEY_POLICIES_ROOT + partKey, entryName);
            }
            // キー無しの場合
            catch (NcRegistryKeyNotFoundException)
            {
            }
            // エントリ無しの場合
            catch (NcRegistryNameNotFoundException)
            {
            }
            catch (Exception exception)
            {
                NcLogger.Warning(exception);
            }


            // Null means neither hive has the policy set, which callers can tell apart from a
            // configured empty string.
            return null;
        }

        /// <summary>
        /// 指定されたキーのレジストリSZの値を取得する
        /// </summary>
        /// <param name="partKey">キー</param>
        /// <param name="entryName">エントリ名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <param name="hUserSettingKey">ユーザ情報</param>
        /// <param name="type">チェック種類</param>
        /// <returns>値</returns>
        private static string getStringFromReg(RegistryUtil.Hkey hUserSettingKey, string partKey, string entryName, CHECK_REGISTRY_TYPE type, string defaultValue)
        {
            // Same lookup order as the four-argument string overload, but any failure of the final
            // user read yields defaultValue instead of an exception.
            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type)
                || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM == type))
            {
                // HKLMで取得
                try
                {
                    return RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                // キー無しの場合
                catch (NcRegistryKeyNotFoundException)
                {
                }
                // エントリ無しの場合
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception exception)
                {
                    NcLogger.Warning(exception);
                }
            }

            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type)
                || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU == type))
            {
                // HKCUで取得
                try
                {
                    return RegistryUtil.GetString(RegistryUtil.Hkey.HKCU, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                // キー無しの場合
                catch (NcRegistryKeyNotFoundException)
                {
                }
                // エントリ無しの場合
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception exception)
                {
                    NcLogger.Warning(exception);
                }
            }

            try
            {
                // Unlike the DWORD overload with a default, an HKU handle is used as given here,
                // without iterating user SIDs.
                return RegistryUtil.GetString(hUserSettingKey, REGKEY_ROOT + partKey, entryName);
            }
            // キー無しの場合
            catch (NcRegistryKeyNotFoundException)
            {
                return defaultValue;
            }
            // エントリ無しの場合
            catch (NcRegistryNameNotFoundException)
            {
                return defaultValue;
            }
            catch (Exception exception)
            {
                NcLogger.Warning(exception);
                return defaultValue;
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// 「Flash Playerを使用する」を取得します。
        /// </summary>
        /// <param name="xml">InventryXml</param>
        public static void getEnableFlashPlayer(InventryXml xml)
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // The default of 1 means that with no policy and no user value, Flash Player is
            // reported as enabled. An HKLM policy value of 0 would override a user value of 1 and
            // report false.
            uint rvalue = getDwordFromReg(RegistryUtil.Hkey.HKCU, REGKEY_EOPT_ADDONS, REGENTRY_EOPT_FLASHPLAYER, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);
            if (1 == rvalue)
            {
                xml.SoftwareSetting.WebBrowser.Edge.UseFlashPlayer = true;
            }
            else if (rvalue == 0)
            {
                xml.SoftwareSetting.WebBrowser.Edge.UseFlashPlayer = false;
            }
            else
            {
                // Values other than 0 or 1, for example 2, only produce a warning, and
                // UseFlashPlayer is left unassigned.
                NcLogger.Warning(logMethod, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_EOPT_FLASHPLAYER + " / value=" + rvalue);
            }
        }

        /// <summary>
        /// 「パスワードを保存する」を取得します。
        /// </summary>
        /// <param name="xml">InventryXml</param>
        public static void getSuggestPassword(InventryXml xml)
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // String.Compare with ignoreCase true lets "Yes" or "YES" match. The default "yes"
            // makes an unset option report SavePassword as true.
            string rvalue = getStringFromReg(RegistryUtil.Hkey.HKCU, REGKEY_EOPT_MAIN, REGENTRY_EOPT_SUGGEST_PASSWORD, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, "yes");
            if (0 == String.Compare(rvalue, "yes", true))
            {
                xml.SoftwareSetting.WebBrowser.Edge.SavePassword = true;
            }
            else if (0 == String.Compare(rvalue, "no", true))
            {
                xml.SoftwareSetting.WebBrowser.Edge.SavePassword = false;
            }
            else
            {
                // Any other string, including null, which compares unequal to both literals, is
                // only logged, and SavePassword keeps its prior value.
                NcLogger.Warning(logMethod, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_EOPT_SUGGEST_PASSWORD + " / value=" + rvalue);
            }
        }

        /// <summary>
        /// 「フォームに入力した内容を保存する」を取得します。
        /// </summary>
        /// <param name="xml">InventryXml</param>
        public static void getSuggestForm(InventryXml xml)
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // Same rules as the password option: case-insensitive yes/no, defaulting to "yes" when
            // nothing is set, so an unset option reports true.
            string rvalue = getStringFromReg(RegistryUtil.Hkey.HKCU, REGKEY_EOPT_MAIN, REGENTRY_EOPT_SUGGEST_FORM, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, "yes");
            if (0 == String.Compare(rvalue, "yes", true))
            {
                xml.SoftwareSetting.WebBrowser.Edge.SaveFormInput = true;
            }
            else if (0 == String.Compare(rvalue, "no", true))
            {
                xml.SoftwareSetting.WebBrowser.Edge.SaveFormInput = false;
            }
            else
            {
                // An unrecognised value leaves SaveFormInput unassigned and only logs a warning.
                NcLogger.Warning(logMethod, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_EOPT_SUGGEST_FORM + " / value=" + rvalue);
            }
        }

        /// <summary>
        /// 「Do Not Track要求を送信する」を取得します。
        /// </summary>
        /// <param name="xml">InventryXml</param>
        public static void getDoNotTrack(InventryXml xml)
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // The default here is 0, so an unset option reports false. A policy value of 1 in HKLM
            // or HKCU makes it true regardless of the user setting.
            uint rvalue = getDwordFromReg(RegistryUtil.Hkey.HKCU, REGKEY_EOPT_MAIN, REGENTRY_EOPT_DONOT_TRACK, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);
            if (1 == rvalue)
            {
                xml.SoftwareSetting.WebBrowser.Edge.SendTrackingDeniedReports = true;
            }
            else if (rvalue == 0)
            {
                xml.SoftwareSetting.WebBrowser.Edge.SendTrackingDeniedReports = false;
            }
            else
            {
                // Values other than 0 or 1 are logged, and SendTrackingDeniedReports is left
                // unassigned.
                NcLogger.Warning(logMethod, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_EOPT_DONOT_TRACK + " / value=" + rvalue);
            }
        }

        /// <summary>
        /// 「SmartScreen」を取得します。
        /// </summary>
        /// <param name="xml">InventryXml</param>
        public static void getProtectBySmartScreen(InventryXml xml)
        {
            var logMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // Reads EnabledV9 under the PhishingFilter subkey with a default of 1, so SmartScreen
            // is reported as on unless some source stores 0.
            uint rvalue = getDwordFromReg(RegistryUtil.Hkey.HKCU, REGKEY_EOPT_PHISHING_FILTER, REGENTRY_EOPT_ENABLEV9, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);
            if (1 == rvalue)
            {
                xml.SoftwareSetting.WebBrowser.Edge.ProtectBySmartScreen = true;
            }
            else if (rvalue == 0)
            {
                xml.SoftwareSetting.WebBrowser.Edge.ProtectBySmartScreen = false;
            }
            else
            {
                // Unexpected values are only logged, and ProtectBySmartScreen keeps its prior
                // value.
                NcLogger.Warning(logMethod, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_EOPT_ENABLEV9 + " / value=" + rvalue);
            }
        }

        #endregion
    }
}
