/*
 * Reads Internet Explorer advanced-option values from the Windows registry and copies them into
 * the WebBrowser.IE section of an InventryXml document. Each public get method names one partial
 * key, one entry and a default, and passes them to a private lookup helper. The helper tries
 * machine group policy, then user group policy, then the ordinary setting under the chosen hive,
 * and returns the default when none of these yields a value. The public method then turns the
 * result into a field: 1 and 0 become booleans (some inverted), some values are bit-masked, a few
 * are stored raw, and any other value is logged while the field is left untouched. The class holds
 * no state besides constants, but several getters write the same field, so when more than one of
 * them runs the last call decides.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using Melvato.Common;
using Melvato.Util;

using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    using Util = global::Melvato.Util;

    /// <summary>
    /// Internet Explorer 詳細オプション情報取得クラスです。
    /// </summary>
    /// <remarks>
    /// Internet Explorer 詳細オプションに関する情報を取得する場合はこのクラスを利用します。<br/>
    /// クラス内のメソッドはすべてstaticです。<br/>
    /// </remarks>
    internal class IEDetailOption
    {
        /// <summary>
        /// レジストリ取得区分
        /// </summary>
        private enum CHECK_REGISTRY_TYPE
        {
            /// <summary>
            /// HKCU or HKLM のみを取得
            /// </summary>
            TYPE_GROUP_HKCU_HKLM = 0,
            /// <summary>
            /// HKCU のみを取得
            /// </summary>
            TYPE_GROUP_HKCU,
            /// <summary>
            /// HKLM のみを取得
            /// </summary>
            TYPE_GROUP_HKLM,
            /// <summary>
            /// ユーザレジストリのみを取得
            /// </summary>
            TYPE_ONLY_USER
        }

        /// <summary>
        /// レジストリのキー
        /// </summary>
        private const string REGKEY_POLICIES_ROOT = @"SOFTWARE\Policies\Microsoft";
        /// <summary>
        /// Root for the ordinary, non-policy path. Every partial key below begins with a backslash
        /// so it can be appended to this root or to REGKEY_POLICIES_ROOT; for example, REGKEY_ROOT
        /// + REGKEY_IOPT_MAIN gives SOFTWARE\Microsoft\Internet Explorer\Main.
        /// </summary>
        private const string REGKEY_ROOT = @"SOFTWARE\Microsoft";

        /// <summary>
        /// レジストリのエントリ名称
        /// </summary>
        private const string REGKEY_IOPT_IS = @"\Windows\CurrentVersion\Internet Settings";
        /// <summary>
        /// Entry names serve both as registry value names and as the key text in warning messages,
        /// so renaming one changes the lookup and the log output together.
        /// </summary>
        private const string REGENTRY_IOPT_HTTP11 = "EnableHTTP1_1";
        private const string REGENTRY_IOPT_HTTP2 = "EnableHTTP2";
        private const string REGENTRY_IOPT_SPDY3_0 = "EnableSPDY3_0";
        private const string REGENTRY_IOPT_PROXY_HTTP11 = "ProxyHttp1.1";
        private const string REGENTRY_IOPT_WARNONPOST = "WarnOnPostRedirect";
        /// <summary>
        /// A single bit field shared by the five SSL/TLS getters. Each getter reads the whole value
        /// again and tests only its own bit.
        /// </summary>
        private const string REGENTRY_IOPT_SECURE_PROTOCOLS = "SecureProtocols";
        private const string REGENTRY_IOPT_CERTIFICATE = "CertificateRevocation";
        private const string REGENTRY_IOPT_SSLPAGE_CACHING = "DisableCachingOfSSLPages";
        private const string REGENTRY_IOPT_CERT_RECVING = "WarnonBadCertRecving";
        private const string REGENTRY_IOPT_NEGOTIATE = "EnableNegotiate";
        private const string REGENTRY_IOPT_ZONE_CROSSING = "WarnonZoneCrossing";
        /// <summary>
        /// Same path text as REGKEY_IOPT_HKLM_MAIN. The user-side Main readers use this constant,
        /// and getMemoryProtect uses the other one.
        /// </summary>
        private const string REGKEY_IOPT_MAIN = @"\Internet Explorer\Main";
        private const string REGENTRY_IOPT_SEARCH = "AutoSearch";
        private const string REGENTRY_IOPT_DOM_STORAGE = "DOMStorage";
        private const string REGENTRY_IOPT_DONOTTRACK = "DoNotTrack";
        private const string REGENTRY_IOPT_XMLHTTP = "XMLHTTP";
        private const string REGENTRY_IOPT_BLOCK_IMAGE = "MixedContentBlockImages";
        private const string REGKEY_IOPT_PHISHING = @"\Internet Explorer\PhishingFilter";
        private const string REGENTRY_IOPT_ENABLE = "Enabled";
        private const string REGENTRY_IOPT_ENABLE8 = "EnabledV8";
        private const string REGENTRY_IOPT_ENABLE9 = "EnabledV9";
        /// <summary>
        /// Used only by getMemoryProtect, which reads it under HKEY_LOCAL_MACHINE rather than under
        /// the current user.
        /// </summary>
        private const string REGKEY_IOPT_HKLM_MAIN = @"\Internet Explorer\Main";
        private const string REGENTRY_IOPT_DEPOff = "DEPOff";
        private const string REGKEY_IOPT_DOWNLOAD = @"\Internet Explorer\Download";
        private const string REGENTRY_IOPT_CHECK_SIGNATURES = "CheckExeSignatures";
        private const string REGENTRY_IOPT_INVALID_SIGNATURES = "RunInvalidSignatures";
        private const string REGKEY_IOPT_CACHE = @"\Windows\CurrentVersion\Internet Settings\CACHE";
        private const string REGENTRY_IOPT_PERSISTENT = "Persistent";
        /// <summary>
        /// The ...\Settings subkey under the lockdown feature key, read only for
        /// LOCALMACHINE_CD_UNLOCK. REGKEY_IOPT_LOCALMACHINE_LOCKDOWN is its parent and holds the
        /// per-executable entry.
        /// </summary>
        private const string REGKEY_IOPT_LOCALMACHINE_LOCKDOWN_SETTING = @"\Internet Explorer\Main\FeatureControl\FEATURE_LOCALMACHINE_LOCKDOWN\Settings";
        private const string REGENTRY_IOPT_LOCALMACHINE_CD_UNLOCK = "LOCALMACHINE_CD_UNLOCK";
        private const string REGKEY_IOPT_LOCALMACHINE_LOCKDOWN = @"\Internet Explorer\Main\FeatureControl\FEATURE_LOCALMACHINE_LOCKDOWN";
        /// <summary>
        /// Entry named after the executable. getLocalMachineLockdownForIE reads it first as a
        /// string from policy and then as a DWORD.
        /// </summary>
        private const string REGENTRY_IOPT_LOCALMACHINE_IE_UNLOCK = "iexplore.exe";
        /// <summary>
        /// Read only by getPublisherCertificateRevocation. That getter uses TYPE_ONLY_USER, so no
        /// policy path is built from this key.
        /// </summary>
        private const string REGKEY_IOPT_PUBLISHING = @"\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing";
        private const string REGENTRY_IOPT_STATE = "State";

        /// <summary>
        /// 指定したレジストリキーのデータ情報を取得(DWORD)
        /// </summary>
        /// <param name="hUserSettingKey">ユーザ設定のレジストリハンドル</param>
        /// <param name="partKey">レジストリキー</param>
        /// <param name="entryName">エントリ名</param>
        /// <param name="type">レジストリ取得区分</param>
        /// <returns>レジストリのデータ情報</returns>
        private static UInt32 getDwordFromReg(RegistryUtil.Hkey hUserSettingKey, string partKey, string entryName, CHECK_REGISTRY_TYPE type)
        {
            // Machine policy is tried first, so a value under HKLM\SOFTWARE\Policies\Microsoft +
            // partKey overrides both user policy and the ordinary setting. TYPE_GROUP_HKCU and
            // TYPE_ONLY_USER skip this block.
            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type) || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM == type))
            {
                // A missing key or value is ignored so the lookup falls through to the next
                // source. Any other exception is logged as a warning and also falls through, never
                // returned.
                try
                {
                    return RegistryUtil.GetDword(Util.RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // なにもしない
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // なにもしない
                }
                catch (Exception e)
                {
                    // 想定外のエラー
                    NcLogger.Warning(e);
                }
            }

            // User policy comes second. It is reached only when machine policy was skipped, absent
            // or failed, and TYPE_GROUP_HKLM and TYPE_ONLY_USER skip it.
            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type) || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU == type))
            {
                try
                {
                    return RegistryUtil.GetDword(Util.RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // なにもしない
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // なにもしない
                }
                catch (Exception e)
                {
                    // 想定外のエラー
                    NcLogger.Warning(e);
                }
            }

            // The final read sits outside any try block, so in this overload a missing key or
            // value raises to the caller instead of yielding a fallback. The hive is whatever
            // hUserSettingKey the caller passed.
            return RegistryUtil.GetDword(hUserSettingKey, REGKEY_ROOT + partKey, entryName);
        }

        /// <summary>
        /// 指定したレジストリキーのデータ情報を取得(DWORD)
        /// </summary>
        /// <param name="hUserSettingKey">ユーザ設定のレジストリハンドル</param>
        /// <param name="partKey">レジストリキー</param>
        /// <param name="entryName">エントリ名</param>
        /// <param name="type">レジストリ取得区分</param>
        /// <param name="defaultValue">取得できない場合に適用される値</param>
        /// <returns>レジストリのデータ情報</returns>
        private static UInt32 getDwordFromReg(RegistryUtil.Hkey hUserSettingKey, string partKey, string entryName, CHECK_REGISTRY_TYPE type, UInt32 defaultValue)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // Same policy order as the four-argument overload. A policy value that exists is
            // returned as it is, even when it is neither 0 nor 1, and the public getter decides
            // how to treat it; defaultValue is never returned from these policy blocks.
            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type) || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM == type))
            {
                try
                {
                    return RegistryUtil.GetDword(Util.RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // なにもしない
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // なにもしない
                }
                catch (Exception e)
                {
                    // 想定外のエラー
                    NcLogger.Warning(e);
                }
            }

            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type) || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU == type))
            {
                try
                {
                    return RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // なにもしない
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // なにもしない
                }
                catch (Exception e)
                {
                    // 想定外のエラー
                    NcLogger.Warning(e);
                }
            }

            // Unlike the four-argument overload, the ordinary read is wrapped so that every
            // failure, expected or not, ends in defaultValue rather than an exception reaching the
            // getter.
            try
            {
                // [S]IDプロファイルがインストールされている環境で、レジストリの読込に失敗し勝ちなので対応する
                if (hUserSettingKey == Util.RegistryUtil.Hkey.HKEY_USERS)
                {
                    // HKEY_USERS has no single current-user subtree, so each loaded user SID is
                    // tried in turn. ret starts as defaultValue, so an empty SID list, or a
                    // failure for every SID, returns the default.
                    UInt32 ret = defaultValue;

                    // GetRegSid catches its own exceptions and returns a list, possibly empty, so
                    // the loop below always has something to iterate.
                    List<string> regSids = GetRegSid();
                    foreach (string regSid in regSids)
                    {
                        try
                        {
                            // Builds the per-user path. For a SID S-1-5-21-…-1001 and partKey
                            // \Internet Explorer\PhishingFilter, it reads
                            // S-1-5-21-…-1001\SOFTWARE\Microsoft\Internet Explorer\PhishingFilter
                            // under HKEY_USERS.
                            string key = regSid + @"\SOFTWARE\Microsoft" + partKey;
                            ret = RegistryUtil.GetDword(hUserSettingKey, key, entryName);
                            // The first SID whose value can be read wins and later SIDs are not
                            // consulted. With several users loaded, the result depends on the
                            // order in which GetRegSid listed them.
                            break;
                        }
                        catch
                        {
                            // Any exception for one SID, including a missing key or value, moves
                            // on to the next SID without logging.
                            continue;
                        }
                    }

                    return ret;
                }

                // For any hive other than HKEY_USERS, the path is simply SOFTWARE\Microsoft +
                // partKey under that hive.
                return RegistryUtil.GetDword(hUserSettingKey, REGKEY_ROOT + partKey, entryName);                
                // [E]
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // なにもしない
                return defaultValue;
            }
            catch (NcRegistryNameNotFoundException)
            {
                // なにもしない
                return defaultValue;
            }
            catch (Exception e)
            {
                // 想定外のエラー
                NcLogger.Warning(e);
                // Unexpected errors are logged but missing keys and values are not; all three
                // cases give the same default to the caller.
                return defaultValue;
            }
        }

        /// <summary>
        /// Lists the HKEY_USERS subkeys whose names start with S-1-5-21- (case-insensitive) and end
        /// in a digit. A name such as S-1-5-21-…-1001 is kept, while S-1-5-21-…-1001_Classes,
        /// .DEFAULT and S-1-5-18 are dropped. The order follows GetSubKeyNames. On any failure the
        /// error is logged and the list collected so far is returned, never null.
        /// </summary>
        private static List<string> GetRegSid()
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "GetRegSid start");

            List<string> regSids = new List<string>();

            try
            {
                // An empty subkey path lists the direct children of the HKEY_USERS root.
                string[] subKeyNames = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HKEY_USERS, "");

                // The pattern is anchored at both ends, so only the fixed prefix and the final
                // digit limit the name; everything in between is accepted.
                Regex r = new Regex(@"^(S-1-5-21-).*\d$", RegexOptions.IgnoreCase);
                foreach (string subKeyName in subKeyNames)
                {
                    if (r.Match(subKeyName).Success)
                    {
                        regSids.Add(subKeyName);
                    }
                }

                // The end trace is written only on success; the catch path writes an error and the
                // exception instead.
                NcLogger.Trace(method, "GetRegSid end");
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "GetRegSid Error");
                NcLogger.WriteException(ex);
            }

            return regSids;
        }

        /// <summary>
        /// 指定したレジストリキーのデータ情報を取得(REG_SZ/REG_EXPAND_SZ)
        /// </summary>
        /// <param name="hUserSettingKey">ユーザ設定のレジストリハンドル</param>
        /// <param name="partKey">レジストリキー</param>
        /// <param name="entryName">エントリ名</param>
        /// <param name="type">レジストリ取得区分</param>
        /// <returns>レジストリのデータ情報</returns>
        private static String getStringFromReg(RegistryUtil.Hkey hUserSettingKey, string partKey, string entryName, CHECK_REGISTRY_TYPE type)
        {
            // String counterpart of the four-argument getDwordFromReg, with the same order:
            // machine policy, then user policy, then the ordinary key under hUserSettingKey.
            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type) || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM == type))
            {
                try
                {
                    return RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // なにもしない
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // なにもしない
                }
                catch (Exception e)
                {
                    // 想定外のエラー
                    NcLogger.Warning(e);
                }
            }

            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type) || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU == type))
            {
                try
                {
                    return RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // なにもしない
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // なにもしない
                }
                catch (Exception e)
                {
                    // 想定外のエラー
                    NcLogger.Warning(e);
                }
            }


            // 例外がthrowされた場合は、それだけ投げる
            return RegistryUtil.GetString(hUserSettingKey, REGKEY_ROOT + partKey, entryName);
        }

        /// <summary>
        /// 指定したレジストリキーのデータ情報をグループポリシーから取得(REG_SZ/REG_EXPAND_SZ)
        /// </summary>
        /// <param name="partKey">レジストリキー</param>
        /// <param name="entryName">エントリ名</param>
        /// <returns>レジストリのデータ情報</returns>
        /// <remarks>
        /// グループポリシーにだけ存在して「通常」レジストリに存在しない値を取得するために使用します。<br/>
        /// キーが存在しない場合は、例外を投げるのではなく null を返却します。
        /// </remarks>
        private static String getStringFromRegOnlyGroupPolicies(string partKey, string entryName)
        {
            // Only the two policy roots are searched and the ordinary SOFTWARE\Microsoft path is
            // never read. A non-null result therefore always comes from a policy key, which is
            // what getLocalMachineLockdownForIE relies on.
            try
            {
                return RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REGKEY_POLICIES_ROOT + partKey, entryName);
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // なにもしない
            }
            catch (NcRegistryNameNotFoundException)
            {
                // なにもしない
            }
            catch (Exception e)
            {
                // 想定外のエラー
                NcLogger.Warning(e);
            }

            // User policy is tried only when machine policy produced nothing. Its failures are
            // handled the same way, logged only when unexpected.
            try
            {
                return RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_POLICIES_ROOT + partKey, entryName);
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // なにもしない
            }
            catch (NcRegistryNameNotFoundException)
            {
                // なにもしない
            }
            catch (Exception e)
            {
                // 想定外のエラー
                NcLogger.Warning(e);
            }

            // 存在しなかったことを null で表現する
            return null;
        }

        /// <summary>
        /// 指定したレジストリキーのデータ情報を取得(REG_SZ/REG_EXPAND_SZ)
        /// </summary>
        /// <param name="hUserSettingKey">ユーザ設定のレジストリハンドル</param>
        /// <param name="partKey">レジストリキー</param>
        /// <param name="entryName">エントリ名</param>
        /// <param name="type">レジストリ取得区分</param>
        /// <param name="defaultValue">取得できない場合に適用される値</param>
        /// <returns>レジストリのデータ情報</returns>
        private static String getStringFromReg(RegistryUtil.Hkey hUserSettingKey, string partKey, string entryName, CHECK_REGISTRY_TYPE type, string defaultValue)
        {
            // String counterpart of the five-argument DWORD lookup. Policy values are returned as
            // found, and defaultValue applies only after the ordinary read fails.
            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type) || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM == type))
            {
                try
                {
                    return RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // なにもしない
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // なにもしない
                }
                catch (Exception e)
                {
                    // 想定外のエラー
                    NcLogger.Warning(e);
                }
            }

            if ((CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM == type) || (CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU == type))
            {
                try
                {
                    return RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_POLICIES_ROOT + partKey, entryName);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // なにもしない
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // なにもしない
                }
                catch (Exception e)
                {
                    // 想定外のエラー
                    NcLogger.Warning(e);
                }
            }

            // hUserSettingKey is read directly, with no per-SID search even when it is HKEY_USERS.
            // That search exists only in the DWORD overload.
            try
            {
                return RegistryUtil.GetString(hUserSettingKey, REGKEY_ROOT + partKey, entryName);
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // なにもしない
                return defaultValue;
            }
            catch (NcRegistryNameNotFoundException)
            {
                // なにもしない
                return defaultValue;
            }
            catch (Exception e)
            {
                // 想定外のエラー
                NcLogger.Warning(e);
                // Every failure of the ordinary read, logged or not, results in defaultValue.
                return defaultValue;
            }
        }

        /// <summary>
        /// HTTP 1.1 設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getEnableHttp11(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Default 1 means that with no policy and no user value, EnableHTTP1_1 becomes true.
            // Example: machine policy holds 0 while the user key holds 1; policy is read first, so
            // the field becomes false.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, IEDetailOption.REGKEY_IOPT_IS, IEDetailOption.REGENTRY_IOPT_HTTP11, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            // Only 1 and 0 are mapped. Any other number, for example 2, is logged and the field
            // keeps whatever value it had before this call.
            if (1 == regData)
            {
                // HTTP 1.1 設定under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.EnableHTTP1_1 = true;
            }
            else if (0 == regData)
            {
                // HTTP 1.1 設定under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.EnableHTTP1_1 = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_HTTP11 + " / value=" + regData);
            }
        }


        /// <summary>
        /// HTTP 2 設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getEnableHttp2(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Same lookup as HTTP 1.1 with entry EnableHTTP2: the policy roots first, then the
            // user's Internet Settings, with default 1 (true).
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, IEDetailOption.REGKEY_IOPT_IS, IEDetailOption.REGENTRY_IOPT_HTTP2, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            if (1 == regData)
            {
                // HTTP 2 設定under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.EnableHTTP2 = true;
            }
            else if (0 == regData)
            {
                // HTTP 2 設定under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.EnableHTTP2 = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_HTTP2 + " / value=" + regData);
            }
        }


        /// <summary>
        /// SPDY3.0 設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getEnableSpdy3_0(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Same pattern for EnableSPDY3_0. A missing value yields true through the default of
            // 1.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, IEDetailOption.REGKEY_IOPT_IS, IEDetailOption.REGENTRY_IOPT_SPDY3_0, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            if (1 == regData)
            {
                // SPDY3.0 設定under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.EnableSPDY3_0 = true;
            }
            else if (0 == regData)
            {
                // SPDY3.0 設定under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.EnableSPDY3_0 = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_SPDY3_0 + " / value=" + regData);
            }
        }

        /// <summary>
        /// 接続にプロキシサーバーを使用する HTTP 1.1 設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getProxyHttp11(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // The entry name ProxyHttp1.1 contains a dot, while the target XML field is
            // ProxyHttp1_1; default 1 gives true when absent.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, IEDetailOption.REGKEY_IOPT_IS, IEDetailOption.REGENTRY_IOPT_PROXY_HTTP11, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            if (1 == regData)
            {
                // 接続にプロキシサーバーを使用する HTTP 1.1 under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.ProxyHttp1_1 = true;
            }
            else if (0 == regData)
            {
                // 接続にプロキシサーバーを使用する HTTP 1.1 under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.ProxyHttp1_1 = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_PROXY_HTTP11 + " / value=" + regData);
            }
        }


        /// <summary>
        /// アドレスバーの検索設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getSearchFromAddressBar(InventryXml xml)
        {
            // アドレスバーの検索設定under

            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_MAIN, REGENTRY_IOPT_SEARCH, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU, 4);

            // Stored as the raw number with no range check and no warning. TYPE_GROUP_HKCU skips
            // machine policy, so only user policy can override the user's value, and 4 is used
            // when neither exists.
            xml.SoftwareSetting.WebBrowser.IE.AutoSearch = regData;
        }


        /// <summary>
        /// DOM ストレージ設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getDomStorage(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // DOM ストレージ設定under

            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_MAIN, REGENTRY_IOPT_DOM_STORAGE, CHECK_REGISTRY_TYPE.TYPE_ONLY_USER, 1);

            // TYPE_ONLY_USER means no policy key is consulted. The value comes from the user's
            // Internet Explorer\Main key or defaults to 1, which maps to true.
            if (1 == regData)
            {
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.DOMStorage = true;
            }
            else if (0 == regData)
            {
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.DOMStorage = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_DOM_STORAGE + " / value=" + regData);
            }
        }


        /// <summary>
        /// トラッキング拒否 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getDoNotTrack(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Reads DoNotTrack with policy precedence and a default of 1, so a machine with
            // nothing configured reports true.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, IEDetailOption.REGKEY_IOPT_MAIN, IEDetailOption.REGENTRY_IOPT_DONOTTRACK, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            if (1 == regData)
            {
                // トラッキング拒否under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.DoNotTrack = true;
            }
            else if (0 == regData)
            {
                // トラッキング拒否under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.DoNotTrack = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_DONOTTRACK + " / value=" + regData);
            }
        }


        /// <summary>
        /// POST データ経由でリダイレクトされる場合 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getWarnOnPostRedirect(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // POST データ経由でリダイレクトされる場合under

            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_WARNONPOST, CHECK_REGISTRY_TYPE.TYPE_ONLY_USER, 1);

            // Like DOMStorage, WarnOnPostRedirect bypasses policy via TYPE_ONLY_USER and defaults
            // to 1, giving true when absent.
            if (1 == regData)
            {
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.WarnOnPostRedirect = true;
            }
            else if (0 == regData)
            {
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.WarnOnPostRedirect = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_WARNONPOST + " / value=" + regData);
            }
        }


        /// <summary>
        /// 「SmartScreenフィルター機能」を使用する設定を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        /// <remarks>
        /// レジストリキーが存在しない場合はWindows標準設定が適用されます。
        /// </remarks>
        public static void getPhishingEnabled(InventryXml xml)
        {
            UInt32 regData;

            // レジストリキーが存在しない場合があるので第五引数に初期値を設定する
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_PHISHING, REGENTRY_IOPT_ENABLE, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            // Stored raw: unlike the boolean getters, no value is treated as unexpected. A missing
            // Enabled value in every source gives 1.
            xml.SoftwareSetting.WebBrowser.IE.PhishingFilter = regData;
        }


        /// <summary>
        /// 「SmartScreenフィルター機能」を使用する設定を取得します。（IE8専用）
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getEnableSmartScreenForIE8(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // The default here is 0, so with no EnabledV8 anywhere SmartScreenFilter becomes
            // false. This field is also written by the IE9 and IE10 getters.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, IEDetailOption.REGKEY_IOPT_PHISHING, IEDetailOption.REGENTRY_IOPT_ENABLE8, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);

            if (1 == regData)
            {
                // 「SmartScreenフィルター機能」を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.SmartScreenFilter = true;
            }
            else if (0 == regData)
            {
                // 「SmartScreenフィルター機能」を使用under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.SmartScreenFilter = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_ENABLE8 + " / value=" + regData);
            }
        }


        /// <summary>
        /// 「SmartScreenフィルター機能」を使用する設定を取得します。（IE9専用）
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getEnableSmartScreenForIE9(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Reads EnabledV9 with a default of 0. It writes the same SmartScreenFilter field as
            // the IE8 and IE10 getters.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, IEDetailOption.REGKEY_IOPT_PHISHING, IEDetailOption.REGENTRY_IOPT_ENABLE9, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);

            if (1 == regData)
            {
                // 「SmartScreenフィルター機能」を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.SmartScreenFilter = true;
            }
            else if (0 == regData)
            {
                // 「SmartScreenフィルター機能」を使用under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.SmartScreenFilter = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_ENABLE9 + " / value=" + regData);
            }
        }


        /// <summary>
        /// 「SmartScreenフィルター機能」を使用する設定を取得します。（IE10専用）
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getEnableSmartScreenForIE10(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Passing HKEY_USERS selects the per-SID branch of getDwordFromReg. After both policy
            // roots, the value is taken from the first user SID that has EnabledV9. The default is
            // 1 here, unlike the 0 used by the IE8 and IE9 getters.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_USERS, IEDetailOption.REGKEY_IOPT_PHISHING, IEDetailOption.REGENTRY_IOPT_ENABLE9, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            if (1 == regData)
            {
                // 「SmartScreenフィルター機能」を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.SmartScreenFilter = true;
            }
            else if (0 == regData)
            {
                // 「SmartScreenフィルター機能」を使用under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.SmartScreenFilter = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_ENABLE9 + " / value=" + regData);
            }
        }


        /// <summary>
        /// SSL 2.0 を使用する設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getUseSSL20(InventryXml xml)
        {
            // SSL 2.0 を使用する
            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_SECURE_PROTOCOLS, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);
            // Tests bit 0x008 of SecureProtocols. Example: 0xA80 has that bit clear, so the field
            // is false, while 0xA88 gives true. The default 0 makes an absent value read as false.
            if ((regData & 0x00000008) == 0x00000008)
            {
                // SSL 2.0 を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.UseSSL2 = true;
            }
            else
            {
                xml.SoftwareSetting.WebBrowser.IE.UseSSL2 = false;
            }
        }


        /// <summary>
        /// SSL 3.0 を使用する設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getUseSSL30(InventryXml xml)
        {
            // SSL 3.0 を使用する
            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_SECURE_PROTOCOLS, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, UInt32.Parse("00000020", System.Globalization.NumberStyles.AllowHexSpecifier));
            // The default is parsed from the hex text 00000020, which is 0x20, the same bit tested
            // here. An absent SecureProtocols therefore yields UseSSL3 = true, while 0xA80 has the
            // bit clear and gives false.
            if ( (regData & 0x00000020) == 0x00000020)
            {
                // SSL 3.0 を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.UseSSL3 = true;
            }
            else
            {
                xml.SoftwareSetting.WebBrowser.IE.UseSSL3 = false;
            }
        }


        /// <summary>
        /// TLS 1.0 を使用する設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getUseTLS10(InventryXml xml)
        {
            // TLS 1.0 を使用する
            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_SECURE_PROTOCOLS, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, UInt32.Parse("00000080", System.Globalization.NumberStyles.AllowHexSpecifier));
            // The default parses to 0x80, which is this getter's own bit, so absence gives true.
            // Example: 0xA80 = 0x800 + 0x200 + 0x80 also has 0x80 set, so it gives true.
            if ((regData & 0x00000080) == 0x00000080)
            {
                // TLS 1.0 を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.UseTLS1 = true;
            }
            else
            {
                xml.SoftwareSetting.WebBrowser.IE.UseTLS1 = false;
            }
        }


        /// <summary>
        /// TLS 1.1 を使用する設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getUseTLS11(InventryXml xml)
        {
            // TLS 1.1 を使用する
            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_SECURE_PROTOCOLS, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);
            // Tests bit 0x200. For 0xA80 the bit is set, so the field is true. The default 0 makes
            // an absent value read as false.
            if ((regData & 0x00000200) == 0x00000200)
            {
                // TLS 1.1 を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.UseTLS1_1 = true;
            }
            else
            {
                xml.SoftwareSetting.WebBrowser.IE.UseTLS1_1 = false;
            }
        }


        /// <summary>
        /// TLS 1.2 を使用する設定 を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getUseTLS12(InventryXml xml)
        {
            // TLS 1.2 を使用する
            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_SECURE_PROTOCOLS, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);
            // Tests bit 0x800. For 0xA80 the bit is set, so the field is true; for 0x0A0 it gives
            // false, as does the default 0 when nothing is stored.
            if ((regData & 0x00000800) == 0x00000800)
            {
                // TLS 1.2 を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.UseTLS1_2 = true;
            }
            else
            {
                xml.SoftwareSetting.WebBrowser.IE.UseTLS1_2 = false;
            }
        }


        /// <summary>
        /// メモリ保護を使用する設定を取得する。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getMemoryProtect(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // HKLM is both the hive and the policy scope. TYPE_GROUP_HKLM reads machine policy
            // first, then HKLM\SOFTWARE\Microsoft\Internet Explorer\Main, and never user policy.
            // The default is 0.
            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REGKEY_IOPT_HKLM_MAIN, REGENTRY_IOPT_DEPOff, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKLM, 0);

            // The mapping is inverted because the entry records protection being off: DEPOff 1
            // gives MemoryProtect false, and 0 or the absent default gives true.
            if (1 == regData)
            {
                // メモリ保護を使用under
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.MemoryProtect = false;
            }
            else if (0 == regData)
            {
                // メモリ保護を使用under
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.MemoryProtect = true;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_DEPOff + " / value=" + regData);
            }
        }


        /// <summary>
        /// 「サーバー証明書の失効を確認する」設定を取得する。（IE7専用）
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getCertificateRevocationForIE7(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // 発行元証明書の失効を確認する
            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_CERTIFICATE, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);

            // The default is 0 here, so an absent value gives false, whereas
            // getCertificateRevocation defaults to 1. Both write the same CertificateRevocation
            // field.
            if (1 == regData)
            {
                // 発行元証明書の失効を確認するunder
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.CertificateRevocation = true;
            }
            else if (0 == regData)
            {
                // 発行元証明書の失効を確認するunder
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.CertificateRevocation = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_CERTIFICATE + " / value=" + regData);
            }
        }


        /// <summary>
        /// 「サーバー証明書の失効を確認する」設定を取得する。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getCertificateRevocation(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // 発行元証明書の失効を確認する
            UInt32 regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_CERTIFICATE, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            // Same entry and field as the IE7 variant, but a default of 1 makes an absent value
            // read as true.
            if (1 == regData)
            {
                // 発行元証明書の失効を確認するunder
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.CertificateRevocation = true;
            }
            else if (0 == regData)
            {
                // 発行元証明書の失効を確認するunder
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.CertificateRevocation = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_CERTIFICATE + " / value=" + regData);
            }
        }


        /// <summary>
        /// 署名を確認してから実行および保存をするかどうかの設定を取得する
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getCheckExeSignatures(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // 署名を確認してから 実行および保存 をする
            String regData = IEDetailOption.getStringFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_DOWNLOAD, REGENTRY_IOPT_CHECK_SIGNATURES, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, "yes");

            // The comparison ignores case, so YES or No are accepted. The default yes makes a
            // missing value give true, and any other text is logged without touching the field.
            if (0 == String.Compare(regData, "yes", true))
            {
                // 署名を確認してから 実行および保存 をするunder
                //   値：yes
                xml.SoftwareSetting.WebBrowser.IE.CheckExeSignatures = true;
            }
            else if (0 == String.Compare(regData, "no", true))
            {
                // 署名を確認してから 実行および保存 をするunder
                //   値：no
                xml.SoftwareSetting.WebBrowser.IE.CheckExeSignatures = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_CHECK_SIGNATURES + " / value=" + regData);
            }
        }


        /// <summary>
        /// ＸＭＬＨＴＴＰ機能を使用する設定を取得する
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getEnableXmlHttp(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Reads XMLHTTP from the Main key with policy precedence. A default of 1 gives true
            // when nothing is stored.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_MAIN, REGENTRY_IOPT_XMLHTTP, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            if (1 == regData)
            {
                // ＸＭＬＨＴＴＰ機能を使用するunder
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.XMLHTTP = true;
            }
            else if (0 == regData)
            {
                // ＸＭＬＨＴＴＰ機能を使用するunder
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.XMLHTTP = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_XMLHTTP + " / value=" + regData);
            }
        }


        /// <summary>
        /// Internet Explorer終了時にTemporaryInternetFilesフォルダを空にする設定を取得する
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        /// <remarks>
        /// 非推奨です。
        /// 結果が逆（Persistent値が1設定時はクリアしない、0設定時はクリアする）になっています。
        /// </remarks>
        [Obsolete("結果が逆になっています（Persistent値が1設定時はクリアしない、0設定時はクリアする）", false)]
        public static void getClearTempFolder(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_CACHE, REGENTRY_IOPT_PERSISTENT, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            // The default is 1, so an absent Persistent value yields ClearTemporaryFolder = false
            // through this mapping.
            if (1 == regData)
            {
                // Internet Explorer終了時にTemporaryInternetFilesフォルダを空にするunder
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.ClearTemporaryFolder = false;
            }
            else if (0 == regData)
            {
                // Internet Explorer終了時にTemporaryInternetFilesフォルダを空にするunder
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.ClearTemporaryFolder = true;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_PERSISTENT + " / value=" + regData);
            }
        }


        /// <summary>
        /// ローカルマシンゾーンロックダウンセキュリティの状態（IE）を取得します。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getLocalMachineCDUnlock(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // Reads from the FeatureControl ...\Settings subkey with a default of 0. A missing key
            // anywhere in the chain therefore ends as LocalCDUnlock = false.
            UInt32 regData;

            // [+]キーが存在しないケースがあるので初期値を指定しておくように修正（3.71.0）
            regData = IEDetailOption.getDwordFromReg(
                RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_LOCALMACHINE_LOCKDOWN_SETTING,
                REGENTRY_IOPT_LOCALMACHINE_CD_UNLOCK, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0
            );
            // [+]

            if (1 == regData)
            {
                // IEunder
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.LocalCDUnlock = true;
            }
            else if (0 == regData)
            {
                // IEunder
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.LocalCDUnlock = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_LOCALMACHINE_CD_UNLOCK + " / value=" + regData);
            }
        }


        /// <summary>
        /// ローカルマシンロックダウンセキュリティの状態（IE）を取得する。
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getLocalMachineLockdownForIE(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // The string is read first from the policy roots only. The DWORD path in step 2 runs
            // only when that read gives nothing usable.
            String stringRegData;
            UInt32 dwordRegData;

            // 1. グループポリシーが適用された場合は 文字列 でこの設定がなされるのでまずそれを取得する
            stringRegData = IEDetailOption.getStringFromRegOnlyGroupPolicies(IEDetailOption.REGKEY_IOPT_LOCALMACHINE_LOCKDOWN, IEDetailOption.REGENTRY_IOPT_LOCALMACHINE_IE_UNLOCK);
            // null means neither policy root had the value. An empty string is treated the same
            // way, and any other non-empty text besides "1" or "0" is logged and then also falls
            // through to step 2.
            if (
                (null != stringRegData) &&        // null 値かどうか判定
                (0 < stringRegData.Length)        // 取得できた値が 0文字以上か
            )
            {
                // "1" の場合 : 許可
                if (0 == String.Compare(stringRegData, "1"))
                {
                    // The mapping is inverted: policy "1" sets LocalFileUnlock to false. The
                    // return skips step 2, so this policy string overrides every DWORD source.
                    xml.SoftwareSetting.WebBrowser.IE.LocalFileUnlock = false;
                    return;
                }

                // "0" の場合 : 拒否
                else if (0 == String.Compare(stringRegData, "0"))
                {
                    // Policy "0" sets LocalFileUnlock to true and returns immediately, again
                    // skipping the DWORD lookup.
                    xml.SoftwareSetting.WebBrowser.IE.LocalFileUnlock = true;
                    return;
                }

                // 上記以外はありえないです
                else
                {
                    // 上記以外の予期せぬvalue
                    NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_LOCALMACHINE_IE_UNLOCK + " / value=" + stringRegData);
                }
            }

            // 2. 1 で値を取得できなかった場合は 通常 レジストリから取得する
            dwordRegData = IEDetailOption.getDwordFromReg(
                RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_LOCALMACHINE_LOCKDOWN,
                REGENTRY_IOPT_LOCALMACHINE_IE_UNLOCK, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1
            );

            // Same inverted mapping for the DWORD path: 1 gives false and 0 gives true. The
            // default 1 yields false when nothing is stored. The policy roots are checked again
            // here, this time through the DWORD reader.
            if (1 == dwordRegData)
            {
                // 拒否
                xml.SoftwareSetting.WebBrowser.IE.LocalFileUnlock = false;
            }
            else if (0 == dwordRegData)
            {
                // 許可
                xml.SoftwareSetting.WebBrowser.IE.LocalFileUnlock = true;
            }
            else
            {
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_LOCALMACHINE_IE_UNLOCK + " / value=" + dwordRegData);
            }
        }


        /// <summary>
        /// SSL ページのディスク キャッシュを無効にするのチェックボックスの状態を取得する
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getDisableCachingOfSSLPages(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // DisableCachingOfSSLPages with policy precedence and a default of 0, so an
            // unconfigured machine reports false.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_SSLPAGE_CACHING, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);

            if (1 == regData)
            {
                xml.SoftwareSetting.WebBrowser.IE.DisableCachingOfSSLPages = true;
            }
            else if (0 == regData)
            {
                xml.SoftwareSetting.WebBrowser.IE.DisableCachingOfSSLPages = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_SSLPAGE_CACHING + " / value=" + regData);
            }
        }

        /// <summary>
        /// 署名を無効にしてもソフトウェアを実行できるか
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getRunInvalidSignatures(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // 署名を無効にしてもソフトウェアを実行できるか
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_DOWNLOAD, REGENTRY_IOPT_INVALID_SIGNATURES, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 0);

            // RunInvalidSignatures is read from the Download key with policy precedence. The
            // default 0 gives false.
            if (1 == regData)
            {
                // 署名を無効にしてもソフトウェアを実行できるunder
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.RunInvalidSignatures = true;
            }
            else if (0 == regData)
            {
                // 署名を無効にしてもソフトウェアを実行できるunder
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.RunInvalidSignatures = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_INVALID_SIGNATURES + " / value=" + regData);
            }
        }


        /// <summary>
        /// サーバー証明書の警告が表示されるかどうか
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getWarnOnBadCertRecving(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // WarnonBadCertRecving defaults to 1, so it reports true unless some source explicitly
            // stores 0.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_CERT_RECVING, CHECK_REGISTRY_TYPE.TYPE_GROUP_HKCU_HKLM, 1);

            if (1 == regData)
            {
                xml.SoftwareSetting.WebBrowser.IE.WarnonBadCertRecving = true;
            }
            else if (0 == regData)
            {
                xml.SoftwareSetting.WebBrowser.IE.WarnonBadCertRecving = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_CERT_RECVING + " / value=" + regData);
            }
        }


        /// <summary>
        /// Enable NTLM/Negotiateの設定を取得する
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getEnableNegoriate(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Policy is bypassed via TYPE_ONLY_USER; the value comes from the user's Internet
            // Settings or defaults to 1, which maps to true.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_NEGOTIATE, CHECK_REGISTRY_TYPE.TYPE_ONLY_USER, 1);


            if (1 == regData)
            {
                // チェックonunder
                //   値：1
                xml.SoftwareSetting.WebBrowser.IE.EnableNegotiate = true;
            }
            else if (0 == regData)
            {
                // チェックoffunder
                //   値：0
                xml.SoftwareSetting.WebBrowser.IE.EnableNegotiate = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_NEGOTIATE + " / value=" + regData);
            }
        }


        /// <summary>
        /// 発行元の正当性を検査する際に、署名を発行した認証局（CA）への証明書の失効リストを確認(IE)を取得する
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getPublisherCertificateRevocation(InventryXml xml)
        {
            UInt32 regData;
            UInt32 state;

            // Only the user's ordinary Software Publishing key is read, with no policy lookup. The
            // default 0 is used when State is absent.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_PUBLISHING, REGENTRY_IOPT_STATE, CHECK_REGISTRY_TYPE.TYPE_ONLY_USER, 0);
            // Only bit 0x200 of State counts. Example: 0x23E00 masks to 0x200, while 0x23C00 masks
            // to 0.
            state = regData & 0x00000200;

            // The mapping is inverted: bit set gives ConfirmCertificationCancel false, and bit
            // clear, including the default 0, gives true. No value is treated as unexpected here.
            if (0x00000200 == state)
            {
                // チェックありunder
                xml.SoftwareSetting.WebBrowser.IE.ConfirmCertificationCancel = false;
            }
            else
            {
                // チェックなし
                xml.SoftwareSetting.WebBrowser.IE.ConfirmCertificationCancel = true;
            }
        }

        /// <summary>
        /// ゾーン間を移動するときに警告を表示
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getWarnOnZoneCrossing(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Read only from the user's Internet Settings. The default 0 gives WarnonZoneCrossing
            // false when absent.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_IS, REGENTRY_IOPT_ZONE_CROSSING, CHECK_REGISTRY_TYPE.TYPE_ONLY_USER, 0);

            if (1 == regData)
            {
                xml.SoftwareSetting.WebBrowser.IE.WarnonZoneCrossing = true;
            }
            else if (0 == regData)
            {
                xml.SoftwareSetting.WebBrowser.IE.WarnonZoneCrossing = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_ZONE_CROSSING + " / value=" + regData);
            }
        }


        /// <summary>
        /// 混在コンテンツの画像をブロックする設定を取得する
        /// </summary>
        /// <param name="xml">Xmlクラス(Internet Explorerの詳細オプション)</param>
        public static void getMixedContentBlockImages(InventryXml xml)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            UInt32 regData;

            // Read only from the user's Main key, bypassing policy. The default 0 gives
            // MixedContentBlockImages false when absent, and other values are logged.
            regData = IEDetailOption.getDwordFromReg(RegistryUtil.Hkey.HKEY_CURRENT_USER, REGKEY_IOPT_MAIN, REGENTRY_IOPT_BLOCK_IMAGE, CHECK_REGISTRY_TYPE.TYPE_ONLY_USER, 0);

            if (1 == regData)
            {
                xml.SoftwareSetting.WebBrowser.IE.MixedContentBlockImages = true;
            }
            else if (0 == regData)
            {
                xml.SoftwareSetting.WebBrowser.IE.MixedContentBlockImages = false;
            }
            else
            {
                // 上記以外の予期せぬvalue
                NcLogger.Warning(method, "[IE]予期せぬ値が設定されています：key=" + REGENTRY_IOPT_BLOCK_IMAGE + " / value=" + regData);
            }
        }


    }
}
