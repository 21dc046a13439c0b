/*
 * Detects which player components are installed and records their versions into the software
 * section of the inventory XML. CollectVersion is the only public entry point. After a policy
 * check it attaches a result object, then probes three independent component families in turn:
 * ActiveX, the NPAPI-style plug-in and the PPAPI plug-in. Each family is first looked up through
 * RegistryUtil and, only when that fails on a 64-bit OS, through Registry64Util. Installation is
 * decided from uninstall keys and versions are read from separate Version values, except that on
 * Windows 10 and later ActiveX is both detected and versioned from the file named in PlayerPath.
 * Any exception from the probes is caught once at the top and marks the whole result as failed.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Win32;
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    public class AdobeFlashPlayerCollector
    {
        /// <summary>
        /// Parent uninstall key whose subkeys are scanned only by the pre-Windows 10 ActiveX check;
        /// the other uninstall paths below are single subkeys tested just for a DisplayName value.
        /// </summary>
        private const string REG_KEY_UNINSTALL =  "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        private const string REG_KEY_UNINSTALL_FLASH = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ShockwaveFlash";
        private const string REG_KEY_UNINSTALL_ACTIVEX = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Adobe Flash Player ActiveX";
        private const string REG_KEY_UNINSTALL_PLUGIN = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Adobe Flash Player Plugin";
        private const string REG_ENTRY_UNINSTALL = "DisplayName";
        private const string REG_KEY_UNINSTALL_NPAPI = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Adobe Flash Player NPAPI";
        private const string REG_KEY_UNINSTALL_PPAPI = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Adobe Flash Player PPAPI";

        /// <summary>
        /// Version keys are separate from the uninstall keys: detection looks under Uninstall,
        /// while version numbers come from the Version value here or, for ActiveX on Windows 10 and
        /// later, from the file that PlayerPath points to.
        /// </summary>
        private const string REG_KEY_VERSION_ACTIVEX = "SOFTWARE\\Macromedia\\FlashPlayerActiveX";
        private const string REG_KEY_VERSION_PLUGIN = "SOFTWARE\\Macromedia\\FlashPlayerPlugin";
        private const string REG_KEY_VERSION_PPAPI = "SOFTWARE\\Macromedia\\FlashPlayerPepper";
        private const string REG_ENTRY_VERSION = "Version";
        private const string REG_ENTRY_PLAYER_PATH = "PlayerPath";


        /// <summary>
        /// Fills xml.Software.AdobeFlashPlayer with per-component Installed/Version data, setting
        /// Result true only when no probe threw.
        /// </summary>
        public void CollectVersion(InventryXml xml)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // 個別ポリシー
            if (!BzManagePolicy.IsValid("SE_SW_ADF_AdobeFlashPlayer"))
            {
                // Returning here happens before any result object is created, so the XML's entry
                // for this software is left exactly as the caller supplied it.
                NcLogger.Information(method, "SW_ADF_AdobeFlashPlayerは無効");
                return;
            }

            // The result is attached before the try block so the XML carries an entry even when
            // probing throws; the catch then only has to set Result and MessageId.
            AdobeFlashPlayerResult appResult = new AdobeFlashPlayerResult();
            xml.Software.AdobeFlashPlayer = appResult;

            // The three sections run in order, and an exception in one skips every later section.
            // For example, a FormatException from new Version on a value that is not dot-separated
            // integers leaves the remaining sections' Installed and Version untouched by this
            // method.
            try
            {
                // activex のバージョン情報を取得                             
                if (IsActiveXInstalled())
                {
                    NcLogger.Trace(method, "ActiveXはインストールされています");

                    Version activexVersion = GetActiveXVersion();
                    if (activexVersion != null)
                    {
                        // Installed is set true only when a version was obtained, so a component
                        // whose uninstall key is found but whose version cannot be read is not
                        // marked installed; only a warning is logged.
                        appResult.ActiveX.Version = ProductVersionUtil.Convert(activexVersion);
                        appResult.ActiveX.Installed = true;
                    }
                    else
                    {
                        NcLogger.Warning(method, "ActiveXのVersionを取得できませんでした");

                    }
                }
                else if (OsInformation.Is64BitOS() && IsActiveX64Installed())
                {
                    NcLogger.Trace(method, "ActiveX(64bit)はインストールされています");

                    // The 64-bit lookup runs only when the first check reports not installed. If
                    // the first check succeeds but its version is null, the 64-bit version is
                    // never tried.
                    Version activex64Version = GetActiveX64Version();
                    if (activex64Version != null)
                    {
                        appResult.ActiveX.Version = ProductVersionUtil.Convert(activex64Version);
                        appResult.ActiveX.Installed = true;
                    }
                    else
                    {
                        NcLogger.Warning(method, "ActiveX(64bit)のVersionを取得できませんでした");

                    }
                }

                
                //Plugin(NPAPI)
                if (IsPluginInstalled())
                {
                    NcLogger.Trace(method, "Pluginはインストールされています");

                    Version pluginVersion =GetPluginVersion();
                    if (pluginVersion != null)
                    {
                        appResult.Plugin.Version = ProductVersionUtil.Convert(pluginVersion);
                        appResult.Plugin.Installed = true;
                    }
                    else
                    {
                        NcLogger.Warning(method, "PluginのVersionを取得できませんでした");

                    }
                }
                else if (IsNpapiInstalled())
                {
                    NcLogger.Trace(method, "Plugin(NPAPI)はインストールされています");

                    // The NPAPI branch reads the same REG_KEY_VERSION_PLUGIN value through
                    // GetPluginVersion, so the two branches differ only in which uninstall key
                    // proved installation and in the log text.
                    Version pluginVersion = GetPluginVersion();
                    if  (pluginVersion != null)
                    {
                        appResult.Plugin.Version = ProductVersionUtil.Convert(pluginVersion);
                        appResult.Plugin.Installed = true;
                    }
                    else
                    {
                        NcLogger.Warning(method, "Plugin(NPAPI)のVersionを取得できませんでした");
                    }
                }
                else if (OsInformation.Is64BitOS())
                {
                    // The 64-bit plug-in checks run only when neither uninstall key was found
                    // through RegistryUtil; both 64-bit branches read REG_KEY_VERSION_PLUGIN
                    // through Registry64Util.
                    if (IsPlugin64Installed())
                    {
                        NcLogger.Trace(method, "Plugin(64bit)はインストールされています");

                        Version plugin64Version = GetPlugin64Version();
                        if (plugin64Version != null)
                        {
                            appResult.Plugin.Version = ProductVersionUtil.Convert(plugin64Version);
                            appResult.Plugin.Installed = true;
                        }
                        else
                        {
                            NcLogger.Warning(method, "Plugin(64bit)のVersionを取得できませんでした");
                        }
                    }
                    else if (IsNpapi64Installed())
                    {
                        NcLogger.Trace(method, "Plugin(NPAPI)(64bit)はインストールされています");

                        Version plugin64Version = GetPlugin64Version();
                        if (plugin64Version != null)
                        {
                            appResult.Plugin.Version = ProductVersionUtil.Convert(plugin64Version);
                            appResult.Plugin.Installed = true;
                        }
                        else
                        {
                            NcLogger.Warning(method, "Plugin(NPAPI)(64bit)のVersionを取得できませんでした");

                        }
                    }
                }

                //Plugin(PPAPI)
                if (IsPpapiInstalled())
                {
                    NcLogger.Trace(method, "Plugin(PPAPI)はインストールされています");

                    Version pluginPpapiVersion = GetPluginPpapiVersion();
                    if (pluginPpapiVersion != null)
                    {
                        appResult.PluginPpapi.Version = ProductVersionUtil.Convert(pluginPpapiVersion);
                        appResult.PluginPpapi.Installed = true;
                    }
                    else
                    {
                        NcLogger.Warning(method, "Plugin(PPAPI)のVersionを取得できませんでした");
                    }
                }
                else if (OsInformation.Is64BitOS() &&IsPpapi64Installed())
                {
                    NcLogger.Trace(method, "Plugin(PPAPI)(64bit)はインストールされています");

                    // Same fallback order as ActiveX: the 64-bit PPAPI version is read only when
                    // IsPpapiInstalled was false and the OS is 64-bit.
                    Version pluginPpapiVersion = GetPpapiPlugin64Version();
                    if (pluginPpapiVersion != null)
                    {
                        appResult.PluginPpapi.Version = ProductVersionUtil.Convert(pluginPpapiVersion);
                        appResult.PluginPpapi.Installed = true;
                    }
                    else
                    {
                        NcLogger.Warning(method, "Plugin(PPAPI)(64bit)のVersionを取得できませんでした");

                    }
                }  

                // Reached only when no probe threw; machines with none of the components installed
                // still get Result true, with every Installed left unset by this method.
                appResult.Result = true;

            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                appResult.Result = false;
                // One message id covers every failure, so the log entry from NcLogger.Error is the
                // only place that tells which probe threw.
                appResult.MessageId = "SEC-1005";
            }
        }

        /// <summary>
        /// ActiveXがインストールされているか
        /// </summary>
        /// <returns>インストールされていればtrue</returns>
        private bool IsActiveXInstalled()
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Win10以降と10未満でActiveXのバージョン取得方法が異なるため分ける
            if (IsWindows10orLater())
            {
                NcLogger.Trace(method, "IsActiveXInstalled():Windows10以降の処理を行う");

                // On Windows 10 and later installation is inferred solely from a readable
                // PlayerPath file version, so GetActiveXVersion later repeats the same registry
                // read and file check.
                return IsActivexInstalledForWin10(false);
            }
            else
            {
                NcLogger.Trace(method, "IsActiveXInstalled():Windows10より以前の処理を行う");

                // KEY_UNINSTALL_FLASHにDisplayNameがあれば
                if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_UNINSTALL_FLASH, REG_ENTRY_UNINSTALL))
                {
                    return true;
                }

                // Uninstallキー上で検索して表示名に"Flash Player"が含まれ、キー名に"Plugin"が含まれないならインストールされていると判断する
                foreach (string keyName in RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_UNINSTALL))
                {
                    // Scans every subkey of Uninstall. A DisplayName containing "Flash Player"
                    // counts as ActiveX unless the subkey's name contains "Plugin", which keeps
                    // the plug-in's own uninstall entry from being mistaken for ActiveX. Both
                    // Contains calls are ordinal and case-sensitive, so "plugin" in lower case
                    // would not be excluded.
                    string keyUninstall = REG_KEY_UNINSTALL + "\\" + keyName;
                    if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, keyUninstall, REG_ENTRY_UNINSTALL))
                    {
                        string displayName = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, keyUninstall, REG_ENTRY_UNINSTALL);
                        if (displayName.Contains("Flash Player") && !keyName.Contains("Plugin"))
                        {
                            NcLogger.Trace(method, "Flash PlayerのDisplayName：{0}", displayName);
                            return true;
                        }
                    }
                }

                // Windows8以降に限り、Windows Updateで適用したActiveXに関してはUninstallキーにDisplayNameが無いので
                // Version取得を代替処理とし、取得できているのならActiveXはインストールされているとする
                if (OsInformation.IsWindows8orWindowsServer2012orLater() &&
                    RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_VERSION))
                {
                    // This fallback is only reached after both uninstall tests failed, and only on
                    // Windows 8 / Server 2012 or later, where presence of the Version value alone
                    // is accepted as proof of installation.
                    NcLogger.Trace(method, "ActiveXがインストールされている（Windows8以降）");

                    return true;
                }
            }
            // Reached only on systems before Windows 10 when none of the three tests matched.
            return false;
        }

        /// <summary>
        /// ActiveX(64bit)がインストールされているか
        /// </summary>
        /// <returns>インストールされていればtrue</returns>
        private bool IsActiveX64Installed()
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Win10以降と10未満でActiveXのバージョン取得方法が異なるため分ける
            if (IsWindows10orLater())
            {
                NcLogger.Trace(method, "IsActiveX64Installed():Windows10以降の処理を行う");

                return IsActivexInstalledForWin10(true);
                
            }
            else
            {
                // Before Windows 10 the 64-bit check is narrower than the 32-bit one: only the
                // DisplayName under REG_KEY_UNINSTALL_ACTIVEX is tested, with no subkey scan and
                // no Windows 8 fallback.
                NcLogger.Trace(method, "IsActiveX64Installed():Windows10より以前の処理を行う");

                // KEY_UNINSTALL64_ACTIVEXにnameがあるか
                return HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_UNINSTALL_ACTIVEX,
                    REG_ENTRY_UNINSTALL);
            }
        }

        /// <summary>
        /// ActiveXのバージョンを返す
        /// </summary>
        /// <returns>InstallVersion。取得に失敗したらnull返す</returns>
        private Version GetActiveXVersion()
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Win10以降と10未満でActiveXのバージョン取得方法が異なるため分ける
            if (IsWindows10orLater())
            {
                NcLogger.Trace(method, "GetActiveXVersion():Windows10以降の処理を行う");

                return GetActivexPlayerPathVersion(false);
            }
            else
            {
                NcLogger.Trace(method, "GetActiveXVersion():Windows10より以前の処理を行う");

                if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_VERSION))
                {
                    // The existence check only guards against a missing value. new Version(string)
                    // still needs two to four dot-separated integer parts, and anything else
                    // throws, which CollectVersion turns into a failed result.
                    return new Version(RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_VERSION));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// ActiveX(64bit)のバージョンを返す
        /// </summary>
        /// <returns>InstallVersion。取得に失敗したらnull返す</returns>
        private Version GetActiveX64Version()
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Win10以降と10未満でActiveXのバージョン取得方法が異なるため分ける
            if (IsWindows10orLater())
            {
                NcLogger.Trace(method, "GetActiveX64Version():Windows10以降の処理を行う");

                return GetActivexPlayerPathVersion(true);
            }
            else
            {
                NcLogger.Trace(method, "GetActiveX64Version():Windows10より以前の処理を行う");

                if (HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_VERSION))
                {
                    // Same parsing rule as the RegistryUtil branch, applied to the value read
                    // through Registry64Util.
                    return new Version(Registry64Util.GetString(Registry.LocalMachine, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_VERSION));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Plugin(NPAPI)がインストールされているか
        /// </summary>
        /// <returns>インストールされていればtrue</returns>
        private bool IsPluginInstalled()
        {
            // Like the other Is*Installed methods below, the presence of a DisplayName value under
            // the uninstall key is the whole test; its content is never read.
            return RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_UNINSTALL_PLUGIN, REG_ENTRY_UNINSTALL);
        }

        /// <summary>
        /// Plugin(NPAPI)がインストールされているか
        /// </summary>
        /// <returns>インストールされていればtrue</returns>
        private bool IsNpapiInstalled()
        {
            return RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_UNINSTALL_NPAPI, REG_ENTRY_UNINSTALL);
        }

        /// <summary>
        /// Plugin(PPAPI)がインストールされているか
        /// </summary>
        /// <returns>インストールされていればtrue</returns>
        private bool IsPpapiInstalled()
        {
            return RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_UNINSTALL_PPAPI, REG_ENTRY_UNINSTALL);
        }

        /// <summary>
        /// Plugin(64bit)がインストールされているか
        /// </summary>
        /// <returns>インストールされていればtrue</returns>
        private bool IsPlugin64Installed()
        {
            // The 64-bit checks use HasRegistry64KeyAndName against Registry.LocalMachine with the
            // same key paths as the RegistryUtil-based checks above.
            return HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_UNINSTALL_PLUGIN, REG_ENTRY_UNINSTALL);
        }

        /// <summary>
        /// Plugin(NPAPI)(64bit)がインストールされているか
        /// </summary>
        /// <returns>インストールされていればtrue</returns>
        private bool IsNpapi64Installed()
        {
            return HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_UNINSTALL_NPAPI, REG_ENTRY_UNINSTALL);
        }

        /// <summary>
        /// Plugin(PPAPI)(64bit)がインストールされているか
        /// </summary>
        /// <returns>インストールされていればtrue</returns>
        private bool IsPpapi64Installed()
        {
            return HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_UNINSTALL_PPAPI, REG_ENTRY_UNINSTALL);
        }

        /// <summary>
        /// Pluginのバージョンを返す
        /// </summary>
        /// <returns>InstallVersion。取得に失敗したらnull返す</returns>
        private Version GetPluginVersion()
        {
            // Shared by the Plugin and NPAPI branches of CollectVersion. A missing value gives
            // null, while a present but unparsable value throws instead of returning null.
            if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_PLUGIN, REG_ENTRY_VERSION))
            {
                return new Version(RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_PLUGIN, REG_ENTRY_VERSION));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Plugin(64bit)のバージョンを返す
        /// </summary>
        /// <returns>InstallVersion。取得に失敗したらnull返す</returns>
        private Version GetPlugin64Version()
        {
            // Called from both 64-bit plug-in branches; same null-or-throw behaviour as
            // GetPluginVersion.
            if (HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_VERSION_PLUGIN, REG_ENTRY_VERSION))
            {
                return new Version(Registry64Util.GetString(Registry.LocalMachine, REG_KEY_VERSION_PLUGIN, REG_ENTRY_VERSION));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Plugin(PPAPI)のバージョンを返す
        /// </summary>
        /// <returns>InstallVersion。取得に失敗したらnull返す</returns>
        private Version GetPluginPpapiVersion()
        {
            // Reads REG_KEY_VERSION_PPAPI, a different key from the one used for the NPAPI
            // plug-in, so the two plug-in results are versioned independently.
            if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_PPAPI, REG_ENTRY_VERSION))
            {
                return new Version(RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_PPAPI, REG_ENTRY_VERSION));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Plugin(PPAPI)(64bit)のバージョンを返す
        /// </summary>
        /// <returns>InstallVersion。取得に失敗したらnull返す</returns>
        private Version GetPpapiPlugin64Version()
        {
            // 64-bit counterpart of GetPluginPpapiVersion, reached only from the 64-bit PPAPI
            // branch.
            if (HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_VERSION_PPAPI, REG_ENTRY_VERSION))
            {
                return new Version(Registry64Util.GetString(Registry.LocalMachine, REG_KEY_VERSION_PPAPI, REG_ENTRY_VERSION));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 指定キーの指定名が64bitレジストリにあるか
        /// </summary>
        /// <param name="regkey">キー</param>
        /// <param name="key">検索ディレクトリ</param>
        /// <param name="name">検索name</param>
        /// <returns>あればtrue</returns>
        private bool HasRegistry64KeyAndName(RegistryKey regkey, string key, string name)
        {
            // Any value kind other than None is treated as present, whatever the value's content;
            // callers then read and, for versions, parse it.
            return !Registry64Util.GetRegistryValueKind(regkey, key, name).Equals(Registry64Util.ValueKind.None);
        }

        /// <summary>
        /// ActiveXのPlayerPathからバージョンを取得して返す
        /// 32/64ビット指定可能
        /// </summary>
        /// <param name="target64bit">取得対象を64bit判定したいならtrue、32bit判定したいならfalse</param>
        /// <returns>バージョン、取得できなかったらnull</returns>
        private Version GetActivexPlayerPathVersion(bool target64bit)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Used both to detect and to version ActiveX on Windows 10 and later, so a null result
            // here means "not installed" to IsActivexInstalledForWin10.
            NcLogger.Trace(method, "GetActivexPlayerPathVersion({0}):start", target64bit);
            // ActiveXのPlayerPathを取得
            string activexPath = string.Empty;
            // target64bit only selects which helper reads the same PlayerPath value. activexPath
            // starts empty, so a missing value falls into the null-or-empty check below.
            if (target64bit)
            {
                if (HasRegistry64KeyAndName(Registry.LocalMachine, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_PLAYER_PATH))
                {
                    activexPath = Registry64Util.GetString(Registry.LocalMachine, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_PLAYER_PATH);
                }
            }
            else
            {
                if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_PLAYER_PATH))
                {
                    activexPath = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_VERSION_ACTIVEX, REG_ENTRY_PLAYER_PATH);
                }
            }

            // null,空白ならnullを返す
            if (string.IsNullOrEmpty(activexPath))
            {
                NcLogger.Warning(method, "GetActivexPlayerPathVersion():レジストリのPlayerPathが取得できない");
                // A missing or empty PlayerPath gives null rather than an exception, so on Windows
                // 10 the component is simply reported as not installed.
                return null;
            }
            else
            {
                NcLogger.Trace(method, "GetActivexPlayerPathVersion():レジストリのPlayerPath:{0}", activexPath);

            }

            // PlayerPathが示すファイルが存在しなければnullを返す
            if (!FileUtil.ExistFile(activexPath))
            {
                NcLogger.Warning(method, "GetActivexPlayerPathVersion():ActiveX本体が存在しない:{0}", activexPath);
                return null;
            }

            // The file existence check above matters here, because FileVersionInfo.GetVersionInfo
            // throws FileNotFoundException for a missing file, and that would abort all of
            // CollectVersion.
            FileVersionInfo playerinfo = FileVersionInfo.GetVersionInfo(activexPath);

            if (playerinfo == null || string.IsNullOrEmpty(playerinfo.FileVersion))
            {
                NcLogger.Warning(method, "GetActivexPlayerPathVersion():ファイルバージョンが取得できない:{0}", activexPath);
                return null;
            }

            NcLogger.Trace(method, "GetActivexPlayerPathVersion():PlayerPathのバージョン:{0}", playerinfo.FileVersion);

            // The version is built from the numeric parts rather than by parsing the FileVersion
            // string, which may hold commas or text; for example, parts 32, 0, 0 and 465 give
            // Version 32.0.0.465. FileVersion is only checked for emptiness and logged.
            return new Version(playerinfo.FileMajorPart, playerinfo.FileMinorPart, playerinfo.FileBuildPart, playerinfo.FilePrivatePart);
        }

        /// <summary>
        /// Win10以降、指定のビットのActiveXがインストールされているか
        /// Win10より前のバージョンでは使用できない
        /// </summary>
        /// <param name="target64bit">64bitか判定したいか</param>
        /// <returns>ActiveXがインストールされていればtrue</returns>
        private bool IsActivexInstalledForWin10(bool target64bit)
        {
            // Both callers reach this only after IsWindows10orLater returned true, so the guard
            // does not fire on those paths. If it ever throws inside CollectVersion, the catch
            // turns it into the SEC-1005 failure.
            if (!IsWindows10orLater())
            {
                throw new ArgumentException("IsActivexInstalledForWin10() が使用できるのはWindows10以降のみ");
            }

            // ActiveXのバージョンが取れているか
            return GetActivexPlayerPathVersion(target64bit) != null;
        }

        /// <summary>
        /// Windows10以降かどうか
        /// </summary>
        /// <returns>Win10、Win2016以降ならtrue</returns>
        private bool IsWindows10orLater()
        {
            return OsInformation.IsWindows10orLater();
        }
    }
}
