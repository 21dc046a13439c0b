/*
 * Finds the Java runtime that Internet Explorer uses through the Java plug-in and records its
 * version in the inventory XML. CollectVersion first chooses the registry view: the 64-bit view
 * only when IE is 64-bit and GetExtendProtection reports false, otherwise the 32-bit view.
 * GetPluginJavaHome then gathers the JavaHome paths of plug-in entries enabled for IE. GetVersion
 * keeps the highest installed JRE whose JavaHome is in that list, trying the newer JRE key first
 * on the 64-bit view. An empty path list, or no matching JRE, yields a successful result with no
 * version and Installed left unset.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Text;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using System.Linq;
using Microsoft.Win32;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    /// <summary>
    /// Javaバージョンを扱う。
    /// </summary>
    internal class JavaRuntimePluginCollector
    {
        private static char[] VERSION_SEPARATOR = new char[] { '.', '_' };

        /// <summary>
        /// Each subkey under this key is one plug-in entry; only entries whose UseJava2IExplorer
        /// DWORD is 1 contribute their JavaHome path.
        /// </summary>
        private const string REG_KEY_PLUGIN = @"SOFTWARE\JavaSoft\Java Plug-in";
        private const string REG_ENTRY_PLUGIN_IE = @"UseJava2IExplorer";
        private const string REG_ENTRY_JAVAHOME = @"JavaHome";
        /// <summary>
        /// Subkey names here are parsed as versions after '_' becomes '.', and a subkey counts only
        /// if it has an MSI child key and a JavaHome value.
        /// </summary>
        private const string REG_KEY_JRE = @"SOFTWARE\JavaSoft\Java Runtime Environment";
        private const string REG_KEY_MSI = @"MSI"; 
        /// <summary>
        /// Read only through the 64-bit view by GetVersionJava9; the version there comes from the
        /// MSI child's PRODUCTVERSION value, not from the subkey name.
        /// </summary>
        private const string REG_KEY_JRE_JAVA9 = @"SOFTWARE\JavaSoft\JRE";
 
        /// <summary>
        /// Javaバージョンを取得する
        /// </summary>
        /// <param name="xml">Inventryファイル</param>
        public void CollectVersion(InventryXml xml)
        {
            MethodBase callMethod = MethodBase.GetCurrentMethod();
            if (BzManagePolicy.IsValid(BzManageId.SE_SW_JAV_JavaRuntimePlugin) == false)
            {
                NcLogger.Information(callMethod, "SW_JAV_JavaRuntimePluginは無効");
                return;
            }

            // is64bit decides which registry view every later read uses; it starts out as whether
            // IE itself is 64-bit.
            bool is64bit = IsIE64bit();
            NcLogger.Information(callMethod, "IsIE64bit={0}", is64bit);

            // IE64bitが検出できて、拡張保護モードが有効な場合は、32bitのバージョンを取得する。
            bool isExtendProtection = false;
            // GetExtendProtection is consulted only for 64-bit IE; for 32-bit IE the 32-bit view
            // is used regardless, and isExtendProtection stays false in the log.
            if (is64bit)
            {
                // IE64bit
                isExtendProtection = this.GetExtendProtection();
                is64bit = !isExtendProtection; // 拡張保護モードが有効な場合は、32bitのバージョンを取得する。
            }
            NcLogger.Information(callMethod, "is64bit={0} isExtendProtection={1}", is64bit, isExtendProtection);

            JavaRuntimePluginResult result = new JavaRuntimePluginResult();
            // The result is attached before the try, so a failure below still leaves an entry with
            // Result false and SEC-1005.
            xml.Software.JavaRuntimePlugin = result;

            try
            {
                ProductVersion version = this.GetVersion(is64bit);
                if (version != null) // インストールされていない場合、nullを返却
                {
                    NcLogger.Trace(callMethod, "Java Pluginがインストールされています");
                    result.Version = version;
                    result.Installed = true;
                    // Is64Bit records which view was read after the enhanced-protection
                    // adjustment, not the OS bitness.
                    result.Is64Bit = is64bit;
                }
                // Result is true even when no version was found; only an exception makes it false.
                result.Result = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                result.Result = false;
                result.MessageId = "SEC-1005";
            }
        }

        /// <summary>
        /// Returns the highest JRE version whose JavaHome is one of the IE-enabled plug-in paths,
        /// or null when there is none; is64bit selects Registry64Util or RegistryUtil for every
        /// read.
        /// </summary>
        private ProductVersion GetVersion(bool is64bit)
        {
            System.Reflection.MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();

            List<string> pluginJavaHomeList = this.GetPluginJavaHome(is64bit);
            if (pluginJavaHomeList.Count == 0)
            {
                return null; // Javaがインストールされていない場合、nullを返却
            }

            Version version = null;

            #region Java Version 9以上
            // The newer JRE key is tried first only on the 64-bit view; a hit there returns at
            // once, so older JRE entries are never compared with it.
            if (is64bit)
            {
                ProductVersion productVersion = this.GetVersionJava9(pluginJavaHomeList);
                if (productVersion != null)
                {
                    return productVersion;
                }
            }
            #endregion

            #region Java Version8以前
            string[] subKeyNames;
            if (is64bit)
            {
                // A missing older JRE key ends the search with null, which CollectVersion treats
                // as not installed.
                if (Registry64Util.HasRegistryKey(Registry.LocalMachine, REG_KEY_JRE) == false)
                {
                    NcLogger.Information(callMethod, "Java (x64)のレジストリキーは存在しない");
                    return null;
                }

                subKeyNames = Registry64Util.GetSubKeyNames(Registry.LocalMachine, REG_KEY_JRE);
            }
            else
            {
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_JRE) == false)
                {
                    NcLogger.Information(callMethod, "Java (x32)のレジストリキーは存在しない");
                    return null;
                }

                subKeyNames = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_JRE);
            }

            // レジストリ読み込みエラーの場合、44_31の状態
            foreach (string subKeyName in subKeyNames)
            {
                // InstallPath
                string installRegKey = string.Format(@"{0}\{1}\{2}", REG_KEY_JRE, subKeyName, REG_KEY_MSI);
                // A JRE subkey counts only if it has an MSI child key and a JavaHome value; any
                // other subkey is skipped without error.
                bool hasMSI;
                if (is64bit)
                {
                    hasMSI = Registry64Util.HasRegistryKey(Registry.LocalMachine, installRegKey);
                }
                else
                {
                    hasMSI = RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HkeyLocalMachine, installRegKey);
                }
                if (hasMSI == true)
                {
                    bool hasJavaHome;
                    if (is64bit)
                    {
                        hasJavaHome = this.HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_JRE + @"\" + subKeyName, REG_ENTRY_JAVAHOME);
                    }
                    else
                    {
                        hasJavaHome = RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_JRE + @"\" + subKeyName, REG_ENTRY_JAVAHOME);
                    }
                    if (hasJavaHome == false)
                    {
                        NcLogger.Trace(callMethod, "Java Runtime Environment:{0}はJavaHomeがないのでスキップ", subKeyName);
                    }
                    else
                    {
                        string javaHome;
                        if (is64bit)
                        {
                            javaHome = Registry64Util.GetString(Registry.LocalMachine, REG_KEY_JRE + @"\" + subKeyName, REG_ENTRY_JAVAHOME);
                        }
                        else
                        {
                            javaHome = RegistryUtil.GetString(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_JRE + @"\" + subKeyName, REG_ENTRY_JAVAHOME);
                        }
                        // JavaHome must equal a plug-in path exactly, because List.Contains
                        // compares strings case-sensitively; a path that differs only in case or
                        // by a trailing backslash does not match.
                        if (pluginJavaHomeList.Contains(javaHome) == true)
                        {
                            NcLogger.Trace(callMethod, "Java Runtime Environment:{0}", subKeyName);
                            Version currentVersion = new Version(subKeyName.Replace('_', '.'));
                            if (version == null || currentVersion.CompareTo(version) > 0)
                            {
                                version = currentVersion;
                            }
                        }
                    }
                }
            }
            #endregion

            if (version == null)
            {
                return null;
            }

            // Build and Revision can be -1 here when the subkey name had fewer than four parts.
            return ProductVersionUtil.Convert(version);
        }

        /// <summary>
        /// Searches the newer JRE key in the 64-bit view with the same MSI and JavaHome filters as
        /// GetVersion, and returns the highest PRODUCTVERSION found or null.
        /// </summary>
        private ProductVersion GetVersionJava9(List<string> pluginJavaHomeList)
        {
            System.Reflection.MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();

            #region Java Version 9以上
            // Returning null here lets GetVersion fall back to the older JRE key.
            if (Registry64Util.HasRegistryKey(Registry.LocalMachine, REG_KEY_JRE_JAVA9) == false)
            {
                NcLogger.Information(callMethod, "Java9のレジストリキーは存在しない");
                return null;
            }

            string[] subKeyNames = Registry64Util.GetSubKeyNames(Registry.LocalMachine, REG_KEY_JRE_JAVA9);

            Version targetVersion = null;

            foreach (string subKeyName in subKeyNames)
            {
                string installRegKey = string.Format(@"{0}\{1}\{2}", REG_KEY_JRE_JAVA9, subKeyName, REG_KEY_MSI);

                if (Registry64Util.HasRegistryKey(Registry.LocalMachine, installRegKey) == true)
                {
                    string regKey = string.Format(@"{0}\{1}", REG_KEY_JRE_JAVA9, subKeyName);
                    if (!this.HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_JRE_JAVA9 + @"\" + subKeyName, REG_ENTRY_JAVAHOME))
                    {
                        NcLogger.Trace(callMethod, "JRE:{0}はJavaHomeがないのでスキップ", subKeyName);
                    }
                    else
                    {
                        string strJavaHomePath = null;

                        strJavaHomePath = Registry64Util.GetString(Registry.LocalMachine, regKey, REG_ENTRY_JAVAHOME);

                        if (pluginJavaHomeList.Contains(strJavaHomePath) == true)
                        {
                            NcLogger.Trace(callMethod, "JRE:{0}", subKeyName);
                            // The version comes from the PRODUCTVERSION string under the MSI child
                            // key, which is parsed by Version.
                            string pvResult = Registry64Util.GetString(Registry.LocalMachine, regKey + @"\MSI", @"PRODUCTVERSION");
                            NcLogger.Trace(callMethod, "JRE PRODUCTVERSION:{0}", pvResult);
                            
                            Version productVersion = new Version(pvResult);
                            if (targetVersion == null || productVersion.CompareTo(targetVersion) > 0)
                            {
                                productVersion = new Version(productVersion.Major, productVersion.Minor, productVersion.Build, 0);
                                targetVersion = productVersion;
                            }
                        }
                    }
                }
            }

            #endregion

            // When no entry qualifies, the result is null and GetVersion goes on to the older JRE
            // key.
            if (targetVersion == null)
            {
                return null;
            }

            return ProductVersionUtil.Convert(targetVersion);
        }

        /// <summary>
        /// Builds the list of JavaHome paths that IE-enabled plug-in entries point to; GetVersion
        /// filters JRE entries against this list.
        /// </summary>
        private List<string> GetPluginJavaHome(bool is64bit)
        {
            System.Reflection.MethodBase callMethod = MethodBase.GetCurrentMethod();
            List<string> outputList = new List<string>();

            bool hasPluginKey;
            if (is64bit)
            {
                hasPluginKey = Registry64Util.HasRegistryKey(Registry.LocalMachine, REG_KEY_PLUGIN);
            }
            else
            {
                hasPluginKey = RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_PLUGIN);
            }
            // A missing plug-in key gives an empty list, which GetVersion reads as Java not
            // installed.
            if (!hasPluginKey)
            {
                return outputList; // Plugin自体がインストールされていない。
            }
            // x86かどうか分からないので、全バージョンを取得し、IE64bit出れば、x64のを取得する
            // 複数あったら拡張保護モードはどちらが優先されるか分からないので、全て取得する。
            string[] subKeyNames;
            if (is64bit)
            {
                subKeyNames = Registry64Util.GetSubKeyNames(Registry.LocalMachine, REG_KEY_PLUGIN);
            }
            else
            {
                subKeyNames = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_PLUGIN);
            }
            foreach (string subKeyName in subKeyNames)
            {
                bool hasIeKey;
                if (is64bit)
                {
                    hasIeKey = this.HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_PLUGIN_IE);
                }
                else
                {
                    hasIeKey = RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_PLUGIN_IE);
                }
                // An entry contributes only if UseJava2IExplorer exists, is a DWORD and equals 1,
                // and if it also has a non-empty JavaHome; an entry that fails any of these steps
                // is skipped.
                if (hasIeKey)
                {
                    bool hasIeKind;
                    if (is64bit)
                    {
                        // The value kind is checked first, so a value of any other type is skipped
                        // rather than passed to GetDword.
                        hasIeKind = Registry64Util.GetRegistryValueKind(Registry.LocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_PLUGIN_IE) == Registry64Util.ValueKind.Dword;
                    }
                    else
                    {
                        hasIeKind = RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_PLUGIN_IE) == RegistryUtil.ValueKind.Dword;
                    }
                    if (hasIeKind)
                    {
                        uint dvalue;
                        if (is64bit)
                        {
                            dvalue = Registry64Util.GetDword(Registry.LocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_PLUGIN_IE);
                        }
                        else
                        {
                            dvalue = RegistryUtil.GetDword(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_PLUGIN_IE);
                        }
                        if (dvalue == 1)
                        {
                            bool hasJavaHome;
                            if (is64bit)
                            {
                                hasJavaHome = this.HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_JAVAHOME);
                            }
                            else
                            {
                                hasJavaHome = RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_JAVAHOME);
                            }
                            if (hasJavaHome == false)
                            {
                                NcLogger.Trace(callMethod, "Java Plug-in:{0}はJavaHomeがないのでスキップ", subKeyName);
                            }
                            else
                            {
                                NcLogger.Trace(callMethod, "Java Plug-in:{0}", subKeyName);

                                string strJavaHomePath = null;
                                if (is64bit)
                                {
                                    strJavaHomePath = Registry64Util.GetString(Registry.LocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_JAVAHOME);
                                }
                                else
                                {
                                    strJavaHomePath = RegistryUtil.GetString(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_PLUGIN + @"\" + subKeyName, REG_ENTRY_JAVAHOME);
                                }
                                if (!string.IsNullOrEmpty(strJavaHomePath)) 
                                { 
                                    // The same path can be added more than once when several
                                    // entries share it; duplicates do not change the Contains
                                    // lookups in GetVersion.
                                    outputList.Add(strJavaHomePath);
                                }
                            }
                        }
                    }
                }
            }
            return outputList;
        }

        private bool IsIE64bit()
        {
            System.Reflection.MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // On a 32-bit OS the method returns false without reading the registry.
            if (OsInformation.Is64BitOS())
            {
                try
                {
                    string programFiles86 = System.Environment.GetEnvironmentVariable(@"ProgramFiles(x86)");
                    // Reads the default (unnamed) value of the open command registered for IE.HTTP
                    // under HKEY_CLASSES_ROOT, which is a command line.
                    string ieTarget = RegistryUtil.GetString(RegistryUtil.Hkey.HkeyClassesRoot, @"IE.HTTP\shell\open\command", string.Empty);

                    // If that command line contains the Program Files (x86) path, ignoring case,
                    // IE counts as 32-bit; anything else counts as 64-bit. For example, a command
                    // under C:\Program Files (x86)\Internet Explorer returns false.
                    if (ieTarget.Contains(programFiles86, System.Globalization.CompareOptions.OrdinalIgnoreCase) == true)
                    {
                        // x86のIEの場合はfalse
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure here, such as a missing key, is logged and treated as 32-bit IE.
                    NcLogger.Error(ex);
                }
                return false;
            }
            else
            {
                //32bitの場合はfalse
                return false;
            }
        }

        #region x64用のメソッド
        private bool HasRegistry64KeyAndName(RegistryKey regkey, string key, string name)
        {
            // Any value kind other than None is taken to mean the name exists in the 64-bit view.
            return !Registry64Util.GetRegistryValueKind(regkey, key, name).Equals(Registry64Util.ValueKind.None);
        }
         #endregion

        #region GetExtendProtection

        /// <summary>
        /// 拡張保護モードを取得する。
        /// http://technet.microsoft.com/ja-jp/library/dn786425.aspx
        /// </summary>
        /// <returns>有効:True;無効:False</returns>
        private bool GetExtendProtection()
        {
            System.Reflection.MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();
            try
            {
                // Each missing key or failed precondition returns false, which leaves
                // CollectVersion on the 64-bit view.
                if (RegistryUtil.Exists(RegistryUtil.Hkey.HkeyLocalMachine, @"SOFTWARE\Microsoft\Internet Explorer") == false)
                {
                    NcLogger.Warning(callMethod, "IEのレジストリキーが見つからない。");
                    return false;
                }

                string ieVersion = RegistryUtil.GetString(RegistryUtil.Hkey.HkeyLocalMachine, @"SOFTWARE\Microsoft\Internet Explorer", "svcVersion");
                NcLogger.Trace(callMethod, "IEバージョン：[{0}]", ieVersion);
                // CheckTargetVersion with 10 and * is the gate the log messages describe as IE 10
                // or later; below that, the method returns false.
                if (VersionUtil.CheckTargetVersion(ieVersion, "10", "*", '.') == false)
                {
                    NcLogger.Trace(callMethod, "IEのバージョンが10未満。");
                    return false;
                }

                NcLogger.Trace(callMethod, "IEのバージョンが10以上なので処理を続行する。");

                if (RegistryUtil.Exists(RegistryUtil.Hkey.HkeyCurrentUser, @"SOFTWARE\Microsoft\Internet Explorer\Main") == false)
                {
                    NcLogger.Warning(callMethod, "IEのレジストリキー(Main)が見つからない。");
                    return false;
                }

                string protectedMode = null;
                try
                {
                    // The per-user Isolation value is preferred. Only a missing name falls back to
                    // the machine-wide default in the 64-bit view; any other exception reaches the
                    // outer catch and returns false.
                    protectedMode = RegistryUtil.GetString(RegistryUtil.Hkey.HkeyCurrentUser, @"SOFTWARE\Microsoft\Internet Explorer\Main", "Isolation");
                }
                catch (NcRegistryNameNotFoundException)
                {
                    NcLogger.Information(callMethod, "拡張保護モードがCURRENT_USERから取得できないためLOCAL_MACHINEから取得します。");
                    protectedMode = Registry64Util.GetString(Registry.LocalMachine, @"SOFTWARE\Microsoft\Internet Explorer\AdvancedOptions\CRYPTO\PROTECTEDMODESECURITY", "DefaultValue");
                }
                NcLogger.Information(callMethod, "拡張保護モード={0}", protectedMode);

                // Only the exact string PMIL returns true here; any other value, including null,
                // moves on to the 64-bit setting check.
                if (protectedMode == "PMIL")
                {
                    NcLogger.Trace(callMethod, "拡張保護モードが無効です。");
                    return true;
                }

                NcLogger.Trace(callMethod, "拡張保護モードが有効です。");

                // On Windows 8.1, Server 2012 R2 or later, the answer depends on the 64-bit
                // process setting, read per user first and otherwise from the machine-wide
                // default; on older systems the method returns false.
                if (OsInformation.IsWindows81orWindowsServer2012R2orLater() == true)
                {
                    // デフォルトは On
                    uint dafaultOn = 1;

                    uint protectedMode64 = dafaultOn;
                    try
                    {
                        protectedMode64 = RegistryUtil.GetDword(RegistryUtil.Hkey.HkeyCurrentUser, @"SOFTWARE\Microsoft\Internet Explorer\Main", "Isolation64Bit");
                    }
                    catch (NcRegistryNameNotFoundException)
                    {
                        NcLogger.Information(callMethod, "拡張保護モードで 64 ビット プロセッサを有効にする がCURRENT_USERから取得できないためLOCAL_MACHINEから取得します。");
                        protectedMode64 = Registry64Util.GetDword(Registry.LocalMachine, @"SOFTWARE\Microsoft\Internet Explorer\AdvancedOptions\CRYPTO\PROTECTEDMODE64BIT", "DefaultValue");
                    }

                    NcLogger.Information(callMethod, "拡張保護モードで 64 ビット プロセッサを有効にする={0}", protectedMode64);

                    // True only when the setting is not 1: a value of 0 returns true and makes
                    // CollectVersion read the 32-bit view, while 1 keeps the 64-bit view.
                    return protectedMode64 != dafaultOn;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Any unexpected error is logged and reported as false.
                NcLogger.Error(ex);
                return false;
            }
        }

        #endregion

    }
}
