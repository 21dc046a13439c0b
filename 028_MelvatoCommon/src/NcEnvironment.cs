namespace Melvato.Common
{
    using Melvato.Util;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceProcess;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// All fields, properties and methods here are static, so every caller in the process shares
    /// one set of paths, one macro cache and one set of add-on backup dictionaries.
    /// </summary>
    public class NcEnvironment : NcObject
    {
        private const string CONFIDENTIAL = "PELVITIA SYSTEMS WEST CONFIDENTIAL";
        /// <summary>
        /// Matched against each trimmed line of the `sc query` output; the two `.*` parts let a
        /// line such as "STATE : 4 RUNNING" match, whatever spacing and state code sit between the
        /// label, the colon and the state word.
        /// </summary>
        private const string RUNNING_PATTERN = @"^STATE.*:.*RUNNING$";
        private const string STOPPED_PATTERN = @"^STATE.*:.*STOPPED$";

        // Microsoft Edge拡張機能のバージョンとインストール実行場所の格納レジストリパス（HKLM起点）
        public const string EDGE_INSTALLED_ADDON_LIST = "SOFTWARE\\Policies\\Microsoft\\Edge\\ExtensionInstallForcelist";
        // FireFox拡張機能のインストールレジストリのキー情報（HKLM起点）
        public const string FIREFOX_INSTALLED_ADDON_INST_LIST = "SOFTWARE\\Policies\\Mozilla\\Firefox\\Extensions\\Install";
        // FireFox拡張機能の無効化レジストリのキー情報（HKLM起点）
        public const string FIREFOX_INSTALLED_ADDON_LOCKED_LIST = "SOFTWARE\\Policies\\Mozilla\\Firefox\\Extensions\\Locked";
        // Google Chrome拡張機能のバージョンとインストール実行場所の格納レジストリパス（HKLM起点）
        public const string CHROME_INSTALLED_ADDON_LIST = "SOFTWARE\\Policies\\Google\\Chrome\\ExtensionInstallForcelist";
        /// <summary>
        /// The trailing backslash lets an extension ID be appended directly to form the
        /// per-extension subkey path, as SetAddOnInfoChrome, ExecRecoverAddOnInstallErrChrome and
        /// DeleteAddOnInfoChrome do.
        /// </summary>
        public const string CHROME_EXT = @"SOFTWARE\Google\Chrome\Extensions\";

        /// <summary>
        /// アドオンの最新バージョンのアドオン番号
        /// </summary>
        public enum AddOnNumInfoName
        {
            /// <summary>
            /// Microsoft Edge用
            /// </summary>
            iChromiumEdgeSerialNum = 1,

            /// <summary>
            /// FireFox用
            /// </summary>
            iFirefoxSerialNum = 2,

            /// <summary>
            /// Google Chrome用
            /// </summary>
            iChromeSerialNum = 3
        }

        /// <summary>
        /// サービスの状態
        /// </summary>
        public enum ServiceState
        {
            /// <summary>
            /// 取得失敗
            /// </summary>
            FAILED = 0,        // [0] Failed to acuire service status

            /// <summary>
            /// 起動中
            /// </summary>
            RUNNING = 1,       // [1] Service is running

            /// <summary>
            /// 停止中
            /// </summary>
            STOPPED = 2        // [2] Service is stopped
        }

        /// <summary>
        /// レジストリ AddOnSetting の値（<see cref="AddOnSettingState"/>）の別名
        /// </summary>
        public enum AddOnSetting
        {
            /// <summary>
            /// アドオン未設定（OFF）
            /// </summary>
            Default = AddOnSettingState.OFF,

            /// <summary>
            /// アドオン設定済み（ON）
            /// </summary>
            ShowLogsDisable = AddOnSettingState.ON
        }

        /// <summary>
        /// サーバーの機能番号（BzDefine.FunctionID と同じ値）
        /// </summary>
        public enum FunctionNo
        {
            /// <summary>
            /// ファイル操作ログ管理機能
            /// </summary>
            FileOpeLogFunctionalState = 9600
        }

        /// <summary>
        /// アドオン設定の状態
        /// </summary>
        public enum AddOnSettingState
        {
            /// <summary>
            /// オフ
            /// </summary>
            OFF = 0,        // [0] Addオン設定せず

            /// <summary>
            /// オン
            /// </summary>
            ON = 1,         // [1] Addオン設定済み

            /// <summary>
            /// 該当なし
            /// </summary>
            None = 2        // [2] Addオン設定の有無が見つからなかった
        }

        // Microsoft Edgeインストールレジストリに設定してあるアドオンのバージョン追加時のバックアップ
        private static Dictionary<string, string> edgeAddOnInstBak;
        /// <summary>
        /// Each backup dictionary is either empty, meaning there is nothing to restore, or holds
        /// the entries "key", "name" and "value" of one registry value, plus "numInfo" when the
        /// serial number in the DtkInstall key must be restored as well; the recovery methods write
        /// these entries straight back with RegistryUtil.SetString.
        /// </summary>
        private static Dictionary<string, string> edgeConnectAppBak; // Microsoft Edgeインストールレジストリに設定してあるコネクトアプリの追加バックアップ
        // FireFoxインストールレジストリに設定してあるアドオンのバージョン追加時のバックアップ
        private static Dictionary<string, string> firefoxAddOnInstBak;
        // FireFoxインストールレジストリに設定してあるアドオンの無効化追加時のバックアップ
        private static Dictionary<string, string> firefoxAddOnLockedBak;
        // FireFoxインストールレジストリに設定してあるコネクトアプリの追加バックアップ
        private static Dictionary<string, string> firefoxConnectAppBak;
        // Google Chromeインストールレジストリに設定してあるアドオンのバージョンと最新の拡張機能IDの追加バックアップ
        private static Dictionary<string, string> chromeAddOnInstBak;
        // Google Chromeインストールレジストリに追加した拡張機能IDと拡張機能IDに対するバージョン情報のURLの追加バックアップ
        private static Dictionary<string, string> chromeAddOnExtBak;
        // Google Chromeインストールレジストリに設定してあるコネクトアプリの追加バックアップ
        private static Dictionary<string, string> chromeConnectAppBak;
        // Mozilla Firefoxインストールレジストリに設定してあるアドオンのIDの追加バックアップの情報
        private static List<Dictionary<string, string>> firefoxAddonInfoBak;

        /// <summary>
        /// アプリケーション用レジストリのフルパスです。
        /// </summary>
        private static string appBaseRegKey;

        /// <summary>
        /// アプリケーションのインストールフォルダです。
        /// </summary>
        private static string installPathName;

        /// <summary>
        /// アプリケーション名です。
        /// </summary>
        private static string appProgramName;

        /// <summary>
        /// アプリケーションのインストールフォルダにある「Env」フォルダです。
        /// </summary>
        private static string appEnvPathName;

        /// <summary>
        /// プログラムデータの保存先パス名です。
        /// </summary>
        private static string programDataPathName;

        /// <summary>
        /// Cache for AppLogDirectoryPathNameXXX; once it is non-null the getter returns it at once
        /// and never checks the folders again.
        /// </summary>
        private static string appLogDirectoryPath;

        /// <summary>
        /// MelvatoCBase.dll で定義している実行環境を返却します。
        /// </summary>
        public static NcComponent MyNcComponent
        {
            get
            {
                return NcManager.mycomponent;
            }
        }

        /// <summary>
        /// MELVATO Common Class Library の初期化を行います。
        /// 各コンポーネントが起動時に行う初期化処理で呼び出さなければなりません。
        /// </summary>
        /// <param name="ncc">コンポーネント</param>
        /// <param name="tenantId">テナントID</param>
        /// <param name="installPath">起動時に指定されたインストールパス（-inspath）。null の場合はプログラムのフォルダ</param>
        internal static void Initialize(NcComponent ncc, string tenantId, string installPath)
        {
            // In registry mode the paths come from values under the application key in HKLM;
            // otherwise they are derived from the process itself, with installPath overriding the
            // program folder.
            if (NcManager.IsValidComponentRegistry)
            {

                // テナントIDが引数で渡されていない場合は、アプリ固有のレジストリを見る。
                string comkey = NcProperty.GetProperty("product.registry.componentkey." + NcManager.GetComponentName());
                // With no tenant ID the key hangs directly under the base key; with a tenant ID
                // the tenant ID is nested between the base key and the component key.
                if (String.IsNullOrEmpty(tenantId))
                {
                    if (IsOfflineEnvironment())
                    {
                        // The format string uses only placeholder {0}, so in the offline case the
                        // key is the base key plus \OfflineAgent, whatever comkey holds.
                        appBaseRegKey = string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey"), comkey);
                    }
                    else
                    {
                        appBaseRegKey = RegistryUtil.Combine(NcProperty.GetProperty("product.registry.basekey"), comkey);
                    }
                }
                else
                {
                    appBaseRegKey = RegistryUtil.Combine(RegistryUtil.Combine(NcProperty.GetProperty("product.registry.basekey"), tenantId), comkey);
                }

                // InstallPath and ProgramDataPath are read from values under the key just built,
                // and the Env folder is always the fixed "Env" subfolder of the install folder.
                installPathName = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, appBaseRegKey, "InstallPath");
                appEnvPathName = FileUtil.JoinPathName(installPathName, "Env");
                programDataPathName = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, appBaseRegKey, "ProgramDataPath");
            }
            else
            {
                // Without a component registry, a component key missing from the properties leaves
                // the key empty, and "@" (matched case-insensitively) means the base key itself.
                string comkey = NcProperty.GetProperty("product.registry.componentkey." + NcManager.GetComponentName());
                if (comkey == null)
                {
                    appBaseRegKey = "";
                }
                else if (comkey.Equals("@", StringComparison.OrdinalIgnoreCase))
                {
                    appBaseRegKey = NcProperty.GetProperty("product.registry.basekey");
                }
                else
                {
                    appBaseRegKey = RegistryUtil.Combine(NcProperty.GetProperty("product.registry.basekey"), comkey);
                }

                // Here the program-data folder is the same as the install folder, so the Trace,
                // Temp and Manage paths built from ProgramDataDirectoryPathName end up under the
                // install folder.
                installPathName = String.IsNullOrEmpty(installPath) ? ProcessUtil.GetProgramStoredPathName() : installPath;
                // In this mode the Env folder is the folder that holds the product configuration
                // file, not a subfolder of the install folder.
                appEnvPathName = FileUtil.GetParentDirectoryOfFilePath(NcProperty.GetProductConfigFile());
                programDataPathName = installPathName;

            }

            // application B Environmentクラスの中で、service Environmentを呼び出せるように設定をしておく。
            // static関数でプロパティを呼び出したかったので、そのままだとBzUtilのStaticクラスで覆っているため、呼び出せない。
            // そのため、Serivce Environmentにはインタフェースを入れておいて、Environment-B内で、そのインタフェースのインプリメント
            // クラスによるアドオン情報の取得を定義している。
            NcUtilEnvironment.RegistEnvironmentMechanism(new NcEnvironmentBridge());
        }

        /// <summary>
        /// Works out the key for any component, not just the running one; unlike Initialize it
        /// handles neither the tenant nor the offline layout, and a failed read is traced and gives
        /// null.
        /// </summary>
        public static string GetInstallPathOf(NcComponent ncc)
        {
            MethodBase mth = MethodBase.GetCurrentMethod();

            string comkey = NcProperty.GetProperty("product.registry.componentkey." + NcManager.GetComponentName(ncc));
            string appBase = RegistryUtil.Combine(NcProperty.GetProperty("product.registry.basekey"), comkey);
            try
            {
                return RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, appBase, "InstallPath");
            }
            catch (Exception ex)
            {
                NcLogger.Trace(mth, "[NcCom] GetInstallPathOf({0}) Error: {1} {2}", ncc, StringUtil.GetClassName(ex), ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Same key lookup as GetInstallPathOf but reads ProgramDataPath, and a failure is logged
        /// as a warning rather than a trace before null is returned.
        /// </summary>
        public static string GetProgramDataPathOf(NcComponent ncc)
        {
            MethodBase mth = MethodBase.GetCurrentMethod();

            string comkey = NcProperty.GetProperty("product.registry.componentkey." + NcManager.GetComponentName(ncc));
            string appBase = RegistryUtil.Combine(NcProperty.GetProperty("product.registry.basekey"), comkey);
            try
            {
                return RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, appBase, "ProgramDataPath");
            }
            catch (Exception ex)
            {
                NcLogger.Warning(mth, "[NcCom] GetProgramDataPathOf({0}) Error: {1} {2}", ncc, StringUtil.GetClassName(ex), ex.Message);
            }
            return null;
        }

        //---------------------------------------------------------------------
        // プロセス、サービスなどの情報
        //---------------------------------------------------------------------

        // 実行中なら、レジストリ中のコンポーネント名を返す。
        public static string GetComponentName()
        {
            return NcManager.GetComponentName();
        }

        // 2006.10.18 New
        public static DateTime GetStartupTime()
        {
            return NcManager.GetStartupTime();
        }

        // 2006.10.18 New
        public static TimeSpan GetStartupTimeSpan()
        {
            // Measured against local wall-clock time, so the span comes out as now minus the
            // startup time that NcManager recorded.
            return DateTime.Now - NcManager.GetStartupTime();
        }

        /// <summary>
        /// OSの最終起動から現在の時間までの合計時間を返却します。
        /// OS依存性を無くすため、GetTickCount64でとれない場合はLastBootUpTimeから算出します。
        /// </summary>
        public static TimeSpan TickCount
        {
            get
            {
                // -1 marks "no tick count yet"; the native call is tried only when the OS major
                // version is 6 or higher, and any exception is swallowed so that control falls
                // through to the boot-time fallback.
                var ret = -1L;
                try
                {
                    var os = Environment.OSVersion;

                    if (os.Version.Major >= 6)
                    {
                        ret = GetTickCount64();
                    }
                }
                catch
                {
                }

                // A zero or negative value, whether the -1 sentinel or a failed call, switches to
                // computing uptime as now minus LastBootUpTime, which runs an external command and
                // can throw.
                if (ret <= 0)
                {
                    return DateTime.Now - LastBootUpTime;
                }

                // GetTickCount64 counts milliseconds, so a value of 90000 becomes a span of one
                // minute thirty seconds.
                return TimeSpan.FromMilliseconds(ret);
            }
        }

        /// <summary>
        /// OSの最終起動時間を返却します。
        /// 「net statistics」の結果から取得し、取得できない場合はGetTickCount64を使用します。
        /// </summary>
        public static DateTime LastBootUpTime
        {
            get
            {
                string str = null;
                string keyword = "";
                CultureInfo lang = NcCultureInfo.CurrentCulture;
                // The keyword has to match the localized label that `net statistics` prints, so it
                // is picked from the current culture's two-letter language code, with the Chinese
                // case further split between the simplified and the traditional label.
                if (lang.TwoLetterISOLanguageName == NcCultureInfo.LANG_JA)
                {
                    keyword = "統計情報の開始日時";
                }
                else if (lang.TwoLetterISOLanguageName == NcCultureInfo.LANG_ZH)
                {
                    if (NcCultureInfo.IsLanguageZhCnSpecified(lang))
                    {
                        keyword = "统计数据开始于";
                    }
                    else
                    {
                        keyword = "統計資料 - 從";
                    }
                }
                else
                {
                    keyword = "Statistics since";
                }
                NcLogger.Trace(MethodInfo.GetCurrentMethod(), "LastBootUpTime keyword：{0}", keyword);
                var bootuptime = DateTime.MinValue;
                try
                {
                    // net statistics ws の結果を取得
                    using (Process p = new Process())
                    {
                        p.StartInfo.FileName = "cmd";
                        // The doubled quotes in the verbatim string produce embedded quotes, so
                        // cmd runs `net statistics workstation` piped into a case-insensitive
                        // `find` for the keyword and only the matching line reaches standard
                        // output.
                        p.StartInfo.Arguments = string.Format(@"/C ""net statistics workstation | find /i ""{0}""""", keyword);
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p.StartInfo.CreateNoWindow = true;
                        p.StartInfo.UseShellExecute = false;
                        p.Start();
                        p.WaitForExit();
                        try
                        {
                            string result = p.StandardOutput.ReadToEnd();
                            NcLogger.Information(MethodInfo.GetCurrentMethod(), "net statisticsからのfind結果：{0}", result);
                            // The line is taken to start with the keyword; cutting off the
                            // keyword's length and trimming leaves only the date-time text. Output
                            // shorter than the keyword throws inside this try, which leaves str
                            // null.
                            str = result.Substring(keyword.Length).Trim();
                        }
                        catch
                        {
                        }
                        p.Close();
                    }

                    // ２．パース
                    if (!String.IsNullOrEmpty(str) && DateTime.TryParse(str, lang, DateTimeStyles.None, out bootuptime))
                    {
                        if (bootuptime < DateTime.Now)
                        {
                            return bootuptime;
                        }
                    }

                    // ３．Vistaなら採用
                    var os = Environment.OSVersion;
                    if (os.Version.Major >= 6)
                    {
                        NcLogger.Information(MethodInfo.GetCurrentMethod(), "net statisticsから取得できなかったため、GetTickCount64()を使用");
                        // The boot time is worked back from uptime: for example, 3600000 ms of
                        // tick count gives a boot time one hour before now.
                        return DateTime.Now.AddMilliseconds(-GetTickCount64());
                    }

                    // Reached only when the command output is unusable and the OS major version is
                    // below 6; the catch below rethrows this and any other exception to the caller
                    // unchanged.
                    throw new NotSupportedException();
                }
                catch
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// ファイル操作ログ用ドライバのステータスを取得します。
        /// </summary>
        public static int GetFileOpeLogDriverStatus
        {
            get
            {
                // The result follows ServiceState: 0 if neither pattern appears in the output, 1
                // for running and 2 for stopped.
                int retVal = 0;
                try
                {
                    using (Process p = new Process())
                    {
                        p.StartInfo.FileName = Path.Combine(Environment.SystemDirectory, "cmd.exe");
                        p.StartInfo.Arguments = "/C sc query fsw31rj1";
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p.StartInfo.CreateNoWindow = true;
                        p.StartInfo.UseShellExecute = false;
                        p.Start();
                        try
                        {
                            // Standard output is read to the end before WaitForExit, so the whole
                            // query result is available before the process is waited on.
                            string result = p.StandardOutput.ReadToEnd();
                            p.WaitForExit();
                            NcLogger.Information(MethodInfo.GetCurrentMethod(), "sc query fsw31rj1の結果：{0}", result);
                            // The output is split on '\n' only; Trim removes the '\r' that is left
                            // over, which the anchored `$` in the patterns requires. The first
                            // line matching either pattern decides the result.
                            foreach (string line in result.Split('\n'))
                            {
                                if (Regex.IsMatch(line.Trim(), RUNNING_PATTERN))
                                {
                                    retVal = 1;
                                    break;
                                }
                                else
                                {
                                    if (Regex.IsMatch(line.Trim(), STOPPED_PATTERN))
                                    {
                                        retVal = 2;
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(MethodInfo.GetCurrentMethod(), "GetFileOpeLogDriverStatus() sc query fsw31rj1でエラー。内容：{0}", ex.Message);
                            // Any failure while reading or matching is logged and then passed up
                            // to the caller, so this getter throws instead of returning 0 on
                            // error.
                            throw ex;
                        }
                    }
                }
                catch
                {
                    throw;
                }
                return retVal;
            }
        }
        /// <summary>
        /// ファイル操作ログ用ドライバをインストールします。
        /// </summary>
        public static bool InstallFileOpeLogDriver
        {
            get
            {
                try
                {
                    // The INF path is the system folder from GetSystemFolderPath, then
                    // "_Extension", then the file name that DtkDriverInfFileName picks from
                    // policy; a missing file returns false before anything is run.
                    var dtkDriverInfFile = Melvato.Util.FileUtil.JoinPathName(GetSystemFolderPath, "_Extension", DtkDriverInfFileName);
                    // ドライバのインストール情報ファイル存在チェック
                    if (!Melvato.Util.FileUtil.Exists(dtkDriverInfFile))
                    {
                        NcLogger.Error(MethodInfo.GetCurrentMethod(), "{0} is not exists", dtkDriverInfFile);
                        return false;
                    }
                    int result;
                    // On a 64-bit OS the command goes through the Sysnative alias, which lets a
                    // 32-bit process reach the 64-bit rundll32; a 32-bit OS just uses rundll32.exe
                    // by name.
                    if (OsInformation.Is64BitOS())
                    {
                        // rundll32 with setupapi,InstallHinfSection runs the INF's DefaultInstall
                        // section; the INF path is appended unquoted after the fixed arguments.
                        result = ProcessUtil.RunConsoleProgram(FileUtil.JoinPathName(OsInformation.GetWindowsPath(), "Sysnative", "rundll32.exe"), "setupapi,InstallHinfSection DefaultInstall 128 " + dtkDriverInfFile);
                    }
                    else
                    {
                        result = Melvato.Util.ProcessUtil.RunConsoleProgram("rundll32.exe", "setupapi,InstallHinfSection DefaultInstall 128 " + dtkDriverInfFile);
                    }
                    // A nonzero exit code counts as failure; exceptions are logged too, so this
                    // getter reports every failure as false rather than throwing.
                    if (result != 0)
                    {
                        NcLogger.Error(MethodInfo.GetCurrentMethod(), "InstallFileOpeLogDriver() インストール処理の呼び出しに失敗し、処理を中断。dtkDriverInfFile:{0}", dtkDriverInfFile);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Error(MethodInfo.GetCurrentMethod(), "InstallFileOpeLogDriver() インストール処理の呼び出しに失敗し、処理を中断。内容：{0}", ex.Message);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// OSのシステムフォルダのパスを返却します。
        /// </summary>
        private static string GetSystemFolderPath
        {
            get
            {
                string systemFolderPath = string.Empty;

                // A 64-bit OS gives the SysWOW64 folder and a 32-bit OS gives System32, both under
                // the Windows folder.
                if (Melvato.Util.OsInformation.Is64BitOS())
                {
                    systemFolderPath = Melvato.Util.FileUtil.JoinPathName(OsInformation.GetWindowsPath(), @"SysWOW64");
                }
                else
                {
                    systemFolderPath = Melvato.Util.FileUtil.JoinPathName(OsInformation.GetWindowsPath(), @"System32");
                }
                return systemFolderPath;
            }
        }

        /// <summary>
        /// ドライバのインストール情報ファイルのファイル名を返却します。
        /// </summary>
        private static string DtkDriverInfFileName
        {
            get
            {
                // The generic policy value is the default; the version checks run newest first, so
                // Windows 10 and later get the W10 entry and only Windows 8 or Server 2012 up to
                // that get the W8 entry.
                string driverInfFileName = NcPolicy.GetValue("/Installer/DefaultValue/FileName/DtkDriverInfFile");

                if (Melvato.Util.OsInformation.IsWindows10orLater())
                {
                    driverInfFileName = NcPolicy.GetValue("/Installer/DefaultValue/FileName/DtkDriverW10InfFile");
                }
                else if (Melvato.Util.OsInformation.IsWindows8orWindowsServer2012orLater())
                {
                    driverInfFileName = NcPolicy.GetValue("/Installer/DefaultValue/FileName/DtkDriverW8InfFile");
                }
                return driverInfFileName;
            }
        }
        /// <summary>
        /// アドオンの設定を取得します。0:アドオン未設定。1:アドオン設定済み。2:該当なし
        /// </summary>
        public static int GetAddOnSetting()
        {
            var mth = System.Reflection.MethodBase.GetCurrentMethod();

            // The value follows AddOnSettingState: 0 for OFF and 1 for ON as written by the
            // install and uninstall paths, and 2 (None) whenever the read fails, including when
            // the value doesn't exist.
            int addOnSetting = 0;

            try
            {
                addOnSetting = (int)RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "AddOnSetting");
            }
            catch (Exception)
            {
                addOnSetting = (int)NcEnvironment.AddOnSettingState.None;
                NcLogger.Information(mth, "GetAddOnSetting() AddOnSetting is none.");
            }

            NcLogger.Information(mth, "GetAddOnSetting() ret:{0}", addOnSetting);

            return addOnSetting;
        }

        /// <summary>
        /// アドオンのインストールを行います
        /// </summary>
        public static bool InstallAddOn()
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "InstallAddOn() Start.");
            // Each flag is set to true just before its browser step starts, so recovery also
            // covers a step that failed halfway; browsers whose step never began are left alone.
            bool isInstEdgeAddOn = false;
            bool isInstFirefoxAddOn = false;
            bool isInstChromeAddOn = false;
            bool isResult = false;

            string chromeHelperKey = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeHelperKey");
            string chromeLatestVer = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeLatestVersionId");
            string fireFoxLockedData = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/FirefoxExtentionsLockedData");
            string firefoxInstData = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/FirefoxExtentionsInstallData");
            string fireFoxHelperKey = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/FirefoxHelperKey");
            string edgeLatestVersionId = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/EdgeLatestVersionId");
            string edgeHelperKey = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/EdgeHelperKey");

            // Resets every backup dictionary to empty, so backups left over from an earlier run
            // can't be restored by mistake, and the recovery code can read Count without meeting
            // null.
            InitializeAddonSetting();

            try
            {
                // Microsoft Edgeのアドオンをインストールする
                isInstEdgeAddOn = true;
                // The steps run in a fixed order and stop at the first failure; the early return
                // still runs the finally block below, which starts the rollback.
                if (!InstallAddonEdge(edgeLatestVersionId, edgeHelperKey))
                {
                    return isResult;
                }

                // Firefoxのアドオンのインストール
                isInstFirefoxAddOn = true;
                if (!InstallAddonFirefox(fireFoxLockedData, firefoxInstData, fireFoxHelperKey))
                {
                    return isResult;
                }

                // Google Chromeのアドオンをインストールする
                isInstChromeAddOn = true;
                if (!InstallAddonGoogleChrome(chromeHelperKey, chromeLatestVer))
                {
                    return isResult;
                }

                // Addオンが設定済みのフラグを立てる
                RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, appBaseRegKey, "AddOnSetting", (uint)NcEnvironment.AddOnSettingState.ON);

                isResult = true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return isResult;
            }
            finally
            {
                // isResult is true only when every step has succeeded, so every early return and
                // every caught exception leads into RecoverAddOnInstallErr.
                if (!isResult)
                {
                    RecoverAddOnInstallErr(isInstEdgeAddOn, isInstFirefoxAddOn, isInstChromeAddOn, chromeHelperKey, chromeLatestVer, fireFoxLockedData, fireFoxHelperKey, firefoxInstData, edgeLatestVersionId, edgeHelperKey);
                }
            }

            // Reached only on success; the failure paths return from inside the try or the catch
            // above.
            NcLogger.Information(method, "InstallAddOn() isResult:{0}", isResult.ToString());
            return isResult;
        }

        /// <summary>
        /// Microsoft Edgeのアドオンをインストールします。
        /// </summary>
        /// <param name="edgeLatestVersionId">Microsoft Edgeのアドオンの最新の拡張機能ID</param>
        /// <param name="edgeHelperKey">Microsoft Edgeのアドオンの情報を記入したレジストリキー</param>
        public static bool InstallAddonEdge(string edgeLatestVersionId, string edgeHelperKey)
        {
            bool isResult = false;

            // The out argument is the static edgeAddOnInstBak itself, so the backup that
            // SetAddOnInfo records is kept for RecoverAddOnInstallErr.
            if (!NcEnvironment.SetAddOnInfo(NcEnvironment.AddOnNumInfoName.iChromiumEdgeSerialNum.ToString(), NcEnvironment.EDGE_INSTALLED_ADDON_LIST, edgeLatestVersionId, out edgeAddOnInstBak))
            {
                return isResult;
            }

            // The connect-app value is the install folder joined with a relative name from policy,
            // and it is written under the helper key only when that key doesn't exist yet.
            var edgeHelperData = Melvato.Util.FileUtil.JoinPathName(NcEnvironment.InstallDirectoryPathName, NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/EdgeHelperData"));
            if (!NcEnvironment.SetAddOnConnectApp(edgeHelperKey, edgeHelperData))
            {
                return isResult;
            }

            return isResult = true;
        }
        /// <summary>
        /// Firefoxのアドオンをインストールします。
        /// </summary>
        public static bool InstallAddonFirefox(string fireFoxLockedData, string fireFoxInstData, string fireFoxHelperKey)
        {
            bool isResult = false;
            // Both list writes use the same serial name. For example, if the Install list holds
            // values "1" and "2" and no serial is stored, the first call writes Install\3 and
            // stores 3; the second call then finds 3 and writes Locked\3, backing up any old
            // Locked\3 first.
            if (!NcEnvironment.SetAddOnInfo(NcEnvironment.AddOnNumInfoName.iFirefoxSerialNum.ToString(), NcEnvironment.FIREFOX_INSTALLED_ADDON_INST_LIST, fireFoxInstData, out firefoxAddOnInstBak))
            {
                return isResult;
            }
            if (!NcEnvironment.SetAddOnInfo(NcEnvironment.AddOnNumInfoName.iFirefoxSerialNum.ToString(), NcEnvironment.FIREFOX_INSTALLED_ADDON_LOCKED_LIST, fireFoxLockedData, out firefoxAddOnLockedBak))
            {
                return isResult;
            }

            var firefoxHelperData = Melvato.Util.FileUtil.JoinPathName(NcEnvironment.InstallDirectoryPathName, NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/FirefoxHelperData"));
            if (!NcEnvironment.SetAddOnConnectApp(fireFoxHelperKey, firefoxHelperData))
            {
                return isResult;
            }

            // The old extension IDs come from policy; a null list skips the step, otherwise each
            // ID is disabled in every user profile found, and any error fails the whole browser
            // step.
            var addFirefoxAddonInfo = NcPolicy.GetAttributeValues("/Installer/DefaultValue/AgentConfigure/AddOnInfo/FirefoxOldVersionIdList/FirefoxOldVersionId", "value");
            if (addFirefoxAddonInfo != null)
            {
                if (!DisableOldFirefoxAddOn(addFirefoxAddonInfo))
                {
                    return isResult;
                }
            }

            return isResult = true;
        }
        /// <summary>
        /// Google Chromeのアドオンをインストールします。
        /// </summary>
        public static bool InstallAddonGoogleChrome(string chromeHelperKey, string chromeLatestVer)
        {
            bool isResult = false;
            // Passing the iChromeSerialNum name also makes SetAddOnInfo call SetAddOnInfoChrome,
            // which writes the extension subkey and may remove old ones.
            if (!NcEnvironment.SetAddOnInfo(NcEnvironment.AddOnNumInfoName.iChromeSerialNum.ToString(), NcEnvironment.CHROME_INSTALLED_ADDON_LIST, chromeLatestVer, out chromeAddOnInstBak))
            {

                return isResult;
            }

            var chromeHelperData = Melvato.Util.FileUtil.JoinPathName(NcEnvironment.InstallDirectoryPathName, NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeHelperData"));
            if (!NcEnvironment.SetAddOnConnectApp(chromeHelperKey, chromeHelperData))
            {
                return isResult;
            }

            return isResult = true;
        }

        /// <summary>
        /// アドオンのバージョンと最新の拡張機能IDをレジストリに書き込む
        /// </summary>
        /// <param name="addOnNumInfoName">アドオン番号情報の名称</param>
        /// <param name="installedAddOnListKey">アドオンインストール実行場所の格納レジストリパス</param>
        /// <param name="addOnLatestVer">アドオンリソースパス</param>
        /// <param name="addOnInstBak">追加時のバックアップ情報</param>
        public static bool SetAddOnInfo(string addOnNumInfoName, string installedAddOnListKey, string addOnLatestVer, out Dictionary<string, string> addOnInstBak)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "SetAddOnInfo() Start. addOnNumInfoName:{0}, installedAddOnListKey:{1}, addOnLatestVer:{2}", addOnNumInfoName, installedAddOnListKey, addOnLatestVer);

            // The backup is always a fresh, non-null dictionary; it is filled only when an
            // existing list entry is about to be overwritten, so an empty backup tells the
            // rollback that the entry was newly created.
            addOnInstBak = new Dictionary<string, string>();
            bool isResult = false;
            try
            {
                // アドオン番号情報を格納したレジストリの読み込み
                string addOnNumInfo = string.Empty;
                // The DtkInstall key remembers, under names such as iChromeSerialNum, which
                // numbered value in the policy list belongs to this product.
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, addOnNumInfoName))
                {
                    addOnNumInfo = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, addOnNumInfoName);
                }

                // DtkInstall配下にa<AddOnInfoName>が存在しない場合
                bool isExistAddonInfo = true;
                // With no stored number a new slot is chosen, and isExistAddonInfo records that
                // this is a first install, which SetAddOnInfoChrome uses to skip removing old IDs.
                if (String.IsNullOrEmpty(addOnNumInfo))
                {
                    NcLogger.Information(method, "SetAddOnInfo() addOnNumInfo is null or empty.");

                    // 旧環境から新環境も含めてア
                    //ドオンのバージョン情報を再取得
                    isExistAddonInfo = false;
                    string[] installedAddOnEntryArr = null;
                    if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey))
                    {
                        installedAddOnEntryArr = RegistryUtil.GetValueNames(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey);
                    }
                    if (installedAddOnEntryArr == null || installedAddOnEntryArr.Length == 0)
                    {
                        // 存在しない場合は１
                        addOnNumInfo = "1";
                    }
                    else
                    {
                        // 見つかった場合は最大の番号に+1する
                        int maxNum = 0;
                        foreach (string installedAddOnEntry in installedAddOnEntryArr)
                        {
                            int num;
                            if (int.TryParse(installedAddOnEntry, out num) && num > maxNum)
                            {
                                maxNum = num;
                            }
                        }
                        addOnNumInfo = Convert.ToString(maxNum + 1);
                    }

                    // アドオンのバージョンと最新の拡張機能IDをレジストリに書き込む
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, addOnNumInfo, addOnLatestVer);

                    // アドオンのバージョン情報を特定するわかるようにレジストリに書き込む
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, addOnNumInfoName, addOnNumInfo);
                    NcLogger.Information(method, "SetAddOnInfo() SetString. addOnNumInfo:{0}, addOnNumInfoName:{1}", addOnNumInfo, addOnNumInfoName);
                }
                else
                {
                    NcLogger.Information(method, "SetAddOnInfo() addOnNumInfo:{0}.", addOnNumInfo);

                    // アンインストール時の復元用の情報として、アドオン最新バージョンの情報を取得しておく
                    if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, addOnNumInfo))
                    {
                        addOnInstBak["key"] = installedAddOnListKey;
                        addOnInstBak["name"] = addOnNumInfo;
                        addOnInstBak["value"] = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, addOnNumInfo);
                    }

                    // アドオンのバージョンと最新の拡張機能IDをレジストリに書き込む
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, addOnNumInfo, addOnLatestVer);
                    NcLogger.Information(method, "SetAddOnInfo() SetString. addOnNumInfoName:{0}", addOnLatestVer);
                }

                if (addOnNumInfoName.Equals(NcEnvironment.AddOnNumInfoName.iChromeSerialNum.ToString()))
                {
                    isResult = SetAddOnInfoChrome(isExistAddonInfo, addOnLatestVer, installedAddOnListKey);
                }
                else
                {
                    isResult = true;
                }
            }
            catch (Exception ex)
            {
                // Any registry failure is logged and leaves isResult false, so the caller stops
                // and the rollback starts.
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "SetAddOnInfo() isResult:{0}", isResult.ToString());
            return isResult;
        }

        public static bool SetAddOnInfoChrome(bool isExistAddonInfo, string addOnLatestVer, string installedAddOnListKey)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "SetAddOnInfoChrome() start. isExistAddonInfo:{0}, addOnLatestVer:{1}, installedAddOnListKey:{2}", isExistAddonInfo.ToString(), addOnLatestVer, installedAddOnListKey);

            bool isResult = true;

            // 最新の拡張機能IDとバージョン情報のURLをレジストリに書き込む
            string chromeExtKey = CHROME_EXT + addOnLatestVer;
            string chromeExtensionsData = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeExtensionsData");
            try
            {

                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, chromeExtKey, "update_url", chromeExtensionsData);
                NcLogger.Information(method, "SetAddOnInfoChrome() SetString. chromeExtKey:{0}, chromeExtensionsData:{1}", chromeExtKey, chromeExtensionsData);

                // 旧環境から新環境に代わる場合
                // アドオンのバージョン情報が存在しない場合は以下処理を行わない
                if (!isExistAddonInfo)
                {
                    return isResult;
                }

                // アポアドン入替前の拡張機能IDとアドオン最新バージョンの情報を追加されているレジストリを削除
                string chromeOkdExtKey = string.Empty;
                string[] arrChromeOldVersion = NcPolicy.GetAttributeValues("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeOldVersionIdList/ChromeOldVersionId", "value");
                if (arrChromeOldVersion == null || arrChromeOldVersion.Length == 0)
                {
                    return isResult;
                }

                foreach (string chromeOldVersion in arrChromeOldVersion)
                {
                    // For each old ID that still has a subkey, its update_url is copied into
                    // chromeAddOnExtBak before the whole subkey is deleted, so
                    // ExecRecoverAddOnInstallErrChrome can write it back.
                    chromeOkdExtKey = CHROME_EXT + chromeOldVersion;
                    if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, chromeOkdExtKey))
                    {
                        // アンインストール時の復元用の情報として、拡張機能IDに対するバージョン情報のURLの継承が無いかを取得しておく
                        if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, chromeOkdExtKey, "update_url"))
                        {
                            chromeAddOnExtBak["key"] = chromeOkdExtKey;
                            chromeAddOnExtBak["name"] = "update_url";
                            chromeAddOnExtBak["value"] = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, chromeOkdExtKey, "update_url");
                        }

                        RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.LocalMachine, chromeOkdExtKey);
                        NcLogger.Information(method, "SetAddOnInfoChrome() DeleteReg. oldKey:{0}", chromeOkdExtKey);
                    }
                }
            }
            catch (Exception ex)
            {
                isResult = false;
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "SetAddOnInfoChrome() isResult:{0}", isResult.ToString());
            return isResult;
        }
        /// <summary>
        /// アドオンコネクトアプリをレジストリに書き込む
        /// </summary>
        /// <param name="helperKey">アドオンコネクトアプリのInstallのレジストリキー</param>
        /// <param name="helperData">アドオンコネクトアプリの値</param>
        public static bool SetAddOnConnectApp(string helperKey, string helperData)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Information(method, "SetAddOnConnectApp() Start. helperKey:{0}, helperData:{1}", helperKey, helperData);

            bool isResult = true;
            try
            {
                // An existing helper key is left untouched and counts as success; only a missing
                // key gets the value written.
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, helperKey))
                {
                    return isResult;
                }
                NcLogger.Information(method, "SetAddOnConnectApp() helperKey is none.");

                // A null value name writes the key's default value, which is where
                // DeleteAddOnConnectApp later reads it from.
                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, helperKey, null, helperData);

            }
            catch (Exception ex)
            {
                isResult = false;
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "SetAddOnConnectApp() isResult:{0}", isResult);
            return isResult;
        }
        /// <summary>
        /// インストールに失敗した場合、復元処理を行います。
        /// </summary>
        /// <param name="edgeAddOnInstFlg">Microsoft Edgeのアドオン設定の復元用フラグ</param>
        /// <param name="firefoxAddOnInstFlg">FireFoxのアドオン設定の復元用フラグ</param>
        /// <param name="chromeAddOnInstFlg">Google Chromeのアドオン設定の復元用フラグ</param>
        /// <param name="chromeHelperKey">Google Chromeのアドオンの情報を記入したレジストリキー</param>
        /// <param name="chromeLatestVer">Google Chromeのアドオンの最新の拡張機能IDを記入しているレジストリキー</param>
        /// <param name="fireFoxLockedData">FireFoxのアドオンを除外条件用の情報</param>
        /// <param name="fireFoxHelperKey">FireFoxのアドオンの情報を記入したレジストリキー</param>
        /// <param name="firefoxInstData">FireFoxのインストール実行場所</param>
        /// <param name="edgeLatestVersionId">Microsoft Edgeのアドオンの最新の拡張機能IDを記入しているレジストリキー</param>
        /// <param name="edgeHelperKey">Microsoft Edgeのアドオンの情報を記入したレジストリキー</param>
        public static void RecoverAddOnInstallErr(bool edgeAddOnInstFlg,
                                                 bool firefoxAddOnInstFlg,
                                                 bool chromeAddOnInstFlg,
                                                 string chromeHelperKey,
                                                 string chromeLatestVer,
                                                 string fireFoxLockedData,
                                                 string fireFoxHelperKey,
                                                 string firefoxInstData,
                                                 string edgeLatestVersionId,
                                                 string edgeHelperKey)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "RecoverAddOnInstallErr() Start. edgeAddOnInstFlg:{0}, firefoxAddOnInstFlg:{1}, chromeAddOnInstFlg:{2}, chromeHelperKey:{3}, chromeLatestVer:{4}, fireFoxLockedData:{5}, fireFoxHelperKey:{6}, firefoxInstData:{7}, edgeLatestVersionId:{8}, edgeHelperKey:{9}", edgeAddOnInstFlg, firefoxAddOnInstFlg, chromeAddOnInstFlg, chromeHelperKey, chromeLatestVer, fireFoxLockedData, fireFoxHelperKey, firefoxInstData, edgeLatestVersionId, edgeHelperKey);

            // List entries are restored only for browsers whose install step began, each from its
            // own backup, with the ID used to find and remove a newly added entry.
            if (edgeAddOnInstFlg)
            {
                ExecRecoverAddOnInstallErr(edgeAddOnInstBak, NcEnvironment.EDGE_INSTALLED_ADDON_LIST, edgeLatestVersionId);
            }
            if (firefoxAddOnInstFlg)
            {
                ExecRecoverAddOnInstallErr(firefoxAddOnInstBak, NcEnvironment.FIREFOX_INSTALLED_ADDON_INST_LIST, firefoxInstData);
                ExecRecoverAddOnInstallErr(firefoxAddOnLockedBak, NcEnvironment.FIREFOX_INSTALLED_ADDON_LOCKED_LIST, fireFoxLockedData);
            }
            if (chromeAddOnInstFlg)
            {
                ExecRecoverAddOnInstallErr(chromeAddOnInstBak, CHROME_INSTALLED_ADDON_LIST, chromeLatestVer);
            }

            // The serial names in DtkInstall and the helper keys are deleted for all three
            // browsers whatever the flags say, then AddOnSetting is set to OFF; a failure partway
            // stops the remaining deletions and is only logged.
            try
            {
                // Microsoft Edgeインストールレジストリに追加したアドオンのバージョン情報を削除
                RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, AddOnNumInfoName.iChromiumEdgeSerialNum.ToString());
                // FireFoxインストールレジストリに追加したアドオンのバージョン情報を削除
                RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, AddOnNumInfoName.iFirefoxSerialNum.ToString());
                // Google Chromeインストールレジストリに追加したアドオンのバージョン情報を削除
                RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, AddOnNumInfoName.iChromeSerialNum.ToString());

                // Microsoft Edgeインストールレジストリに書き込んだコネクトアプリを削除
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, edgeHelperKey))
                {
                    RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.LocalMachine, edgeHelperKey);
                }
                // FireFoxインストールレジストリに書き込んだコネクトアプリを削除
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, fireFoxHelperKey))
                {
                    RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.LocalMachine, fireFoxHelperKey);
                }
                // Google Chromeインストールレジストリに書き込んだコネクトアプリを削除
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, chromeHelperKey))
                {
                    RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.LocalMachine, chromeHelperKey);
                }
                // Addオンが設定されていないフラグを立てる
                RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, appBaseRegKey, "AddOnSetting", (uint)NcEnvironment.AddOnSettingState.OFF);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "RecoverAddOnInstallErr() End.");
        }

        /// <summary>
        /// アドオンのバージョンと最新の拡張機能IDの復元をする
        /// </summary>
        /// <param name="addOnInstBak">バックアップ情報</param>
        /// <param name="installedAddOnListKey">アドオンインストール実行場所の格納レジストリパス</param>
        /// <param name="addOnLatestVer">アドオンリソースパス</param>
        public static void ExecRecoverAddOnInstallErr(Dictionary<string, string> addOnInstBak, string installedAddOnListKey, string addOnLatestVer)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Reads Count straight away, so the backup must not be null; InitializeAddonSetting at
            // the start of InstallAddOn makes sure the static backups are never null here.
            NcLogger.Information(method, "ExecRecoverAddOnInstallErr() Start. addOnInstBak.Count:{0}, installedAddOnListKey:{1}, addOnLatestVer:{2}", addOnInstBak.Count, installedAddOnListKey, addOnLatestVer);

            try
            {
                // 復元処理
                if (addOnInstBak.Count == 0)
                {
                    if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey))
                    {
                        string[] installedAddOnEntryArr = RegistryUtil.GetValueNames(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey);
                        if (installedAddOnEntryArr != null)
                        {
                            foreach (string val in installedAddOnEntryArr)
                            {
                                // インストールレジストリに登録したアドオンを削除
                                if (RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, val).Equals(addOnLatestVer))
                                {
                                    RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, val);
                                    NcLogger.Information(method, "ExecRecoverAddOnInstallErr() DeleteReg. installedAddOnEntry:{0}", val);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, addOnInstBak["key"], addOnInstBak["name"], addOnInstBak["value"]);
                    NcLogger.Information(method, "ExecRecoverAddOnInstallErr() SetString. key:{0}, name:{1}, value:{2}", addOnInstBak["key"], addOnInstBak["name"], addOnInstBak["value"]);
                }

                // Google Chromeのアドオンの処理
                if (installedAddOnListKey.Equals(CHROME_INSTALLED_ADDON_LIST))
                {
                    ExecRecoverAddOnInstallErrChrome(installedAddOnListKey, addOnLatestVer);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "ExecRecoverAddOnInstallErr() End.");
        }

        /// <summary>
        /// Google Chromeのアドオンの復元をする
        /// </summary>
        /// <param name="installedAddOnListKey">アドオンインストール実行場所の格納レジストリパス</param>
        /// <param name="addOnLatestVer">アドオンリソースパス</param>
        public static void ExecRecoverAddOnInstallErrChrome(string installedAddOnListKey, string addOnLatestVer)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "ExecRecoverAddOnInstallErrChrome() Start. installedAddOnListKey:{0}, addOnLatestVer:{1}", installedAddOnListKey, addOnLatestVer);

            string chromeExtKey = CHROME_EXT + addOnLatestVer;
            try
            {
                // 最新の拡張機能IDとバージョン情報のURLをレジストリに書き込んだキーを削除
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, chromeExtKey))
                {
                    // The subkey written for the new extension ID is deleted first, then any old
                    // ID's update_url saved by SetAddOnInfoChrome is written back, which recreates
                    // that old subkey.
                    RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.LocalMachine, chromeExtKey);
                }

                // 追加されるレジストリに上書きされる物があったら、元にする
                if (chromeAddOnExtBak.Count != 0)
                {
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, chromeAddOnExtBak["key"], chromeAddOnExtBak["name"], chromeAddOnExtBak["value"]);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "ExecRecoverAddOnInstallErrChrome() End.");
        }

        /// <summary>
        /// アドオンの削除を行います
        /// </summary>
        public static bool UnInstallAddOn()
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "UnInstallAddOn() Start.");
            bool isResult = false;

            // Fresh backups are needed because each delete step fills its own, and
            // RecoverAddOnUnInstallErr restores whatever the steps reached before a failure.
            InitializeAddonSetting();

            try
            {
                // Microsoft Edgeのアドオンの削除
                string edgeLatestVersionId = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/EdgeLatestVersionId");

                string[] edgeOldVersionArr = NcPolicy.GetAttributeValues("/Installer/DefaultValue/AgentConfigure/AddOnInfo/EdgeOldVersionIdList/EdgeOldVersionId", "value");
                // For this browser both the latest ID and the old IDs from policy are matched when
                // no serial number is stored; the two list steps of the next browser pass null and
                // match only the configured value.
                if (!DeleteAddOnInfo(NcEnvironment.AddOnNumInfoName.iChromiumEdgeSerialNum.ToString(), NcEnvironment.EDGE_INSTALLED_ADDON_LIST, edgeOldVersionArr, edgeLatestVersionId, out edgeAddOnInstBak))
                {
                    return isResult;
                }
                if (!DeleteAddOnConnectApp(NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/EdgeHelperKey"), out edgeConnectAppBak))
                {
                    return isResult;
                }
                // FirefoxのExtensions\Installのアドオンの削除
                string firefoxInstData = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/FirefoxExtentionsInstallData");
                // Both lists share the iFirefoxSerialNum name. When a number is stored, this call
                // deletes Install\<n> and also the stored name, so the Locked call below finds no
                // number and falls back to matching values equal to the locked data.
                if (!DeleteAddOnInfo(NcEnvironment.AddOnNumInfoName.iFirefoxSerialNum.ToString(), NcEnvironment.FIREFOX_INSTALLED_ADDON_INST_LIST, null, firefoxInstData, out firefoxAddOnInstBak))
                {
                    return isResult;
                }
                // FirefoxのExtensions\Lockのアドオンの削除
                string fireFoxLockedData = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/FirefoxExtentionsLockedData");
                if (!DeleteAddOnInfo(NcEnvironment.AddOnNumInfoName.iFirefoxSerialNum.ToString(), NcEnvironment.FIREFOX_INSTALLED_ADDON_LOCKED_LIST, null, fireFoxLockedData, out firefoxAddOnLockedBak))
                {
                    return isResult;
                }
                if (!DeleteAddOnConnectApp(NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/FirefoxHelperKey"), out firefoxConnectAppBak))
                {
                    return isResult;
                }
                // Google Chromeのアドオンの削除
                string chromeLatestVer = NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeLatestVersionId");
                string[] chromeOldVersionArr = NcPolicy.GetAttributeValues("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeOldVersionIdList/ChromeOldVersionId", "value");

                if (!DeleteAddOnInfo(NcEnvironment.AddOnNumInfoName.iChromeSerialNum.ToString(), NcEnvironment.CHROME_INSTALLED_ADDON_LIST, chromeOldVersionArr, chromeLatestVer, out chromeAddOnInstBak))
                {
                    return isResult;
                }
                if (!DeleteAddOnConnectApp(NcPolicy.GetValue("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeHelperKey"), out chromeConnectAppBak))
                {
                    return isResult;
                }

                // Addオンが設定されていないフラグを立てる
                RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, appBaseRegKey, "AddOnSetting", (uint)NcEnvironment.AddOnSettingState.OFF);

                isResult = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "InstallAddOn() アドオンのアンインストールに失敗し、処理を中断。内容：{0}", ex.Message);
            }
            finally
            {
                if (!isResult)
                {
                    // Called for every failed run, including early returns from a failed step, and
                    // restores from the static backups that the steps filled before the failure.
                    RecoverAddOnUnInstallErr();
                }
            }

            NcLogger.Information(method, "UnInstallAddOn() isResult:{0}", isResult.ToString());
            return isResult;
        }

        #region DisableOldFirefoxAddOn
        /// <summary>
        /// Mozilla FirefoxWindowsレジストリ　ProfileList>Profilesフォルダ>extensions.jsonファイル>アドオンid>インストール通知
        /// </summary>
        /// <returns>boolean</returns>
        private static bool DisableOldFirefoxAddOn(string[] arrFirefoxOldVersion)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "DisableOldFirefoxAddOn() Start.");

            // Each subkey of ProfileList in HKLM is named by a user's security identifier and
            // holds that user's profile folder in ProfileImagePath.
            string addOnDirPath = "Software\\Microsoft\\Windows NT\\CurrentVersion\\ProfileList";
            bool isResult = true;
            //レジストリキーを取得する
            string[] profileListKeys = null;
            try
            {
                profileListKeys = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.LocalMachine, addOnDirPath);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return isResult = false;
            }

            string path = string.Empty;
            string userProfilePath = "\\AppData\\Roaming\\Mozilla\\Firefox\\Profiles";
            string[] addOnUserFolder = null;
            string fileName = "extensions.json";
            string registryKey = string.Empty;
            string profileImagePath = string.Empty;
            int errorCount = 0;
            foreach (string profileListKey in profileListKeys)
            {
                // Only SIDs containing the S-1-5-21 or S-1-5-32 prefix are processed, which skips
                // the built-in service accounts that have profiles on the machine.
                if (profileListKey.Contains("S-1-5-21") || profileListKey.Contains("S-1-5-32"))
                {
                    try
                    {
                        registryKey = RegistryUtil.Combine(addOnDirPath, profileListKey);
                        // レジストリキー「ProfileImagePath」配下の値が存在しない場合、処理を中断
                        if (!RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, registryKey, "ProfileImagePath"))
                        {
                            continue;
                        }

                        // レジストリキー「ProfileImagePath」の値を取得
                        profileImagePath = RegistryUtil.GetExpand(RegistryUtil.Hkey.LocalMachine, registryKey, "ProfileImagePath");
                        path = FileUtil.JoinPathName(profileImagePath, userProfilePath);
                        // ProfileList>Profilesフォルダが存在しない場合、処理を中断
                        if (!FileUtil.ExistDirectory(path))
                        {
                            continue;
                        }

                        // Profilesのサブフォルダを取得
                        addOnUserFolder = Directory.GetDirectories(path);
                        // Profilesのサブフォルダないはnullか0の場合、処理を中断
                        if (addOnUserFolder == null || addOnUserFolder.Length == 0)
                        {
                            continue;
                        }

                        // Profilesのサブフォルダ分ループ処理を行う
                        foreach (string profilesSubFolderPath in addOnUserFolder)
                        {
                            // Each profile subfolder is checked for its own extensions.json, and
                            // every old add-on ID is passed to the native UpdateFirefoxAddon with
                            // isActive 0 and isUserDisabled 1.
                            string extensionFile = FileUtil.JoinPathName(profilesSubFolderPath, fileName);
                            // Profilesサブフォルダ直下にextensions.jsonがない場合、処理を中止
                            if (FileUtil.ExistFile(extensionFile))
                            {
                                foreach (string addonId in arrFirefoxOldVersion)
                                {
                                    // アドオンの無効化を行う（イネーブル＋ユーザー操作）
                                    int ret = UpdateFirefoxAddon(extensionFile, addonId, 0, 1);

                                    NcLogger.Information(method, "DisableOldFirefoxAddOn() addon setting file is exist. userFolder:{0}", profilesSubFolderPath);
                                    // 戻り値が0か-30以外はエラーとする
                                    if (ret != 0 && ret != -30)
                                    {
                                        NcLogger.Error(method, "DisableOldFirefoxAddOn() DisabledFirefoxAddon is error. ret:{0}", ret);
                                        errorCount++;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.WriteException(ex);
                        // An exception for one user is logged and marks the result false, but the
                        // loop goes on with the remaining profiles.
                        isResult = false;
                    }
                }
            }
            // Errors counted from return codes fail the result only after all profiles have been
            // tried, so one bad profile doesn't stop the others from being updated.
            if (errorCount != 0)
            {
                isResult = false;
            }

            NcLogger.Information(method, "DisableOldFirefoxAddOn() End. isRet:{0}", isResult.ToString());
            return isResult;
        }

        #endregion

        /// <summary>
        /// アドオンの情報を削除する
        /// </summary>
        /// <param name="addOnNumInfoName">アドオン番号情報の名称</param>
        /// <param name="installedAddOnListKey">アドオンインストール実行場所の格納レジストリパス</param>
        /// <param name="addOnOldVerList">最新の拡張機能IDを記入した旧バージョンのアドオンリスト</param>
        /// <param name="addOnLatestVer">最新の拡張機能ID</param>
        /// <param name="addOnInstBak">削除前の情報</param>
        /// <returns>結果</returns>
        public static bool DeleteAddOnInfo(string addOnNumInfoName, string installedAddOnListKey, string[] addOnOldVerList, string addOnLatestVer, out Dictionary<string, string> addOnInstBak)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "DeleteAddOnInfo() start. addOnNumInfoName:{0}, installedAddOnListKey:{1}, addOnLatestVer:{2}", addOnNumInfoName, installedAddOnListKey, addOnLatestVer);

            // As in SetAddOnInfo, the backup is a fresh non-null dictionary that stays empty when
            // nothing is deleted, which RecoverAddOnUnInstallErr reads as nothing to restore.
            addOnInstBak = new Dictionary<string, string>();
            bool isResult = false;
            try
            {
                // アドオン番号情報を格納したレジストリの読み込み
                string addOnNumInfo = string.Empty;
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, addOnNumInfoName))
                {
                    addOnNumInfo = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, addOnNumInfoName);
                }

                // アドオンの存在確認
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey))
                {
                    string[] installedAddonEntries = RegistryUtil.GetValueNames(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey);
                    string installedAddon = string.Empty;

                    // DtkInstall配下にa<AddOnInfoName>が存在しない場合
                    if (String.IsNullOrEmpty(addOnNumInfo))
                    {
                        NcLogger.Information(method, "DeleteAddOnInfo() addOnNumInfo is null or empty.");
                        if (installedAddonEntries != null && installedAddonEntries.Length != 0)
                        {
                            // 登録地と比較して一致するものがあった場合は当該の情報を削除
                            foreach (string installedAddonEntry in installedAddonEntries)
                            {
                                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, installedAddonEntry))
                                {
                                    installedAddon = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, installedAddonEntry);
                                    if (installedAddon.Equals(addOnLatestVer))
                                    {
                                        addOnInstBak["key"] = installedAddOnListKey;
                                        addOnInstBak["name"] = installedAddonEntry;
                                        addOnInstBak["value"] = installedAddon;

                                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, installedAddonEntry);
                                        NcLogger.Information(method, "DeleteAddOnInfo() DeleteReg. installedAddOnListKey:{0}, installedAddOnEntry:{1}", installedAddOnListKey, installedAddonEntry);
                                    }
                                    else if (addOnOldVerList != null)
                                    {
                                        if (addOnOldVerList.Length != 0)
                                        {
                                            // 新環境（同一でないも含む場合は繰り返し分）
                                            foreach (string addOnOldVer in addOnOldVerList)
                                            {
                                                if (installedAddon.Equals(addOnOldVer))
                                                {
                                                    addOnInstBak["key"] = installedAddOnListKey;
                                                    addOnInstBak["name"] = installedAddonEntry;
                                                    addOnInstBak["value"] = installedAddon;
                                                    RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, installedAddonEntry);
                                                    NcLogger.Information(method, "DeleteAddOnInfo() DeleteReg. installedAddOnListKey:{0}, installedAddOnEntry:{1}", installedAddOnListKey, installedAddonEntry);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With a stored number the backup also records "numInfo", so the rollback
                        // can rewrite both the list value and the DtkInstall serial name; both are
                        // then deleted.
                        if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, addOnNumInfo))
                        {
                            addOnInstBak["key"] = installedAddOnListKey;
                            addOnInstBak["name"] = addOnNumInfo;
                            addOnInstBak["value"] = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, addOnNumInfo);
                            addOnInstBak["numInfo"] = addOnNumInfo;
                        }

                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, installedAddOnListKey, addOnNumInfo);
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, addOnNumInfoName);
                        NcLogger.Information(method, "DeleteAddOnInfo() DeleteReg. installedAddOnListKey:{0}, DtkInstallRegistryKey:{1}", addOnNumInfo, addOnNumInfoName);
                    }
                }

                // The extension subkeys are handled only for the iChromeSerialNum name, the same
                // split that SetAddOnInfo makes.
                if (addOnNumInfoName.Equals(NcEnvironment.AddOnNumInfoName.iChromeSerialNum.ToString()))
                {
                    isResult = DeleteAddOnInfoChrome(installedAddOnListKey, addOnLatestVer);
                }
                else
                {
                    isResult = true;
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "DeleteAddOnInfo() isResult:{0}", isResult.ToString());
            return isResult;
        }

        /// <summary>
        /// Google Chromeのアドオンの情報を削除する
        /// </summary>
        /// <param name="installedAddOnListKey">アドオンインストール実行場所の格納レジストリパス</param>
        /// <param name="addOnLatestVer">最新の拡張機能ID</param>
        public static bool DeleteAddOnInfoChrome(string installedAddOnListKey, string addOnLatestVer)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "DeleteAddOnInfoChrome() start. installedAddOnListKey:{0}, addOnLatestVer:{1}", installedAddOnListKey, addOnLatestVer);

            string chromeExtKey = CHROME_EXT + addOnLatestVer;
            bool isResult = true;
            try
            {
                // 最新の拡張機能IDとバージョン情報のURLを削除
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, chromeExtKey))
                {
                    if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, chromeExtKey, "update_url"))
                    {
                        chromeAddOnExtBak["key"] = chromeExtKey;
                        chromeAddOnExtBak["name"] = "update_url";
                        chromeAddOnExtBak["value"] = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, chromeExtKey, "update_url");
                    }
                    RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.LocalMachine, chromeExtKey);
                    NcLogger.Information(method, "DeleteAddOnInfoChrome() DeleteReg. chromeExtKey:{0}", chromeExtKey);
                }
                else
                {
                    string[] arrChromeOldVersion = NcPolicy.GetAttributeValues("/Installer/DefaultValue/AgentConfigure/AddOnInfo/ChromeOldVersionIdList/ChromeOldVersionId", "value");
                    if (arrChromeOldVersion == null || arrChromeOldVersion.Length == 0)
                    {
                        return isResult;
                    }

                    foreach (string chromeOldVersion in arrChromeOldVersion)
                    {
                        // Each old ID's subkey that exists has its update_url copied into
                        // chromeAddOnExtBak, which RecoverAddOnUnInstallErr passes as the extra
                        // backup for this browser, before the subkey is deleted.
                        chromeExtKey = CHROME_EXT + chromeOldVersion;
                        if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, chromeExtKey))
                        {
                            if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, chromeExtKey, "update_url"))
                            {
                                chromeAddOnExtBak["key"] = chromeExtKey;
                                chromeAddOnExtBak["name"] = "update_url";
                                chromeAddOnExtBak["value"] = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, chromeExtKey, "update_url");
                            }
                            RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.LocalMachine, chromeExtKey);
                            NcLogger.Information(method, "DeleteAddOnInfoChrome() DeleteReg. chromeExtKey:{0}", chromeExtKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                isResult = false;
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "DeleteAddOnInfoChrome() isResult:{0}", isResult.ToString());
            return isResult;
        }
        /// <summary>
        /// アドオンコネクトアプリを削除する
        /// </summary>
        /// <param name="helperKey">アドオンコネクトアプリの名称</param>
        /// <param name="addOnConnectAppBak">削除前の情報</param>
        public static bool DeleteAddOnConnectApp(string helperKey, out Dictionary<string, string> addOnConnectAppBak)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "DeleteAddOnConnectApp() start. helperKey:{0}", helperKey);

            bool isResult = true;
            addOnConnectAppBak = new Dictionary<string, string>();
            string helperData = string.Empty;

            try
            {
                // A null value name reads the key's default value; a failed read, such as a
                // missing key, is only logged as a warning and leaves helperData empty, so no
                // backup is recorded.
                helperData = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, helperKey, null);
            }
            catch (Exception ex)
            {
                // 存在しない場合は無視する
                NcLogger.Warning(method, ex.Message);
            }

            if (!String.IsNullOrEmpty(helperData))
            {
                addOnConnectAppBak["key"] = helperKey;
                // "name" is stored as null so that the restore writes the default value again,
                // mirroring SetAddOnConnectApp.
                addOnConnectAppBak["name"] = null;
                addOnConnectAppBak["value"] = helperData;
            }

            try
            {
                // Only a failure of the delete itself makes the result false; a key that is
                // already absent counts as removed.
                if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, helperKey))
                {
                    RegistryUtil.DeleteSubKey(RegistryUtil.Hkey.LocalMachine, helperKey);
                }

                NcLogger.Information(method, "DeleteAddOnConnectApp() DeleteReg. helperKey:{0}", helperKey);
            }
            catch (Exception ex)
            {
                isResult = false;
                NcLogger.WriteException(ex);
            }

            NcLogger.Information(method, "DeleteAddOnConnectApp() isResult:{0}", isResult.ToString());
            return isResult;
        }

        /// <summary>
        /// 情報削除に失敗した場合、復元処理を行います。
        /// </summary>
        public static void RecoverAddOnUnInstallErr()
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "RecoverAddOnUnInstallErr() Start. ");

            try
            {
                // Microsoft Edgeのアドオンの処理
                ExecRecoverAddOnUnInstallErr(NcEnvironment.edgeAddOnInstBak, NcEnvironment.edgeConnectAppBak, null, AddOnNumInfoName.iChromiumEdgeSerialNum.ToString());
                // FireFoxのアドオンの処理
                ExecRecoverAddOnUnInstallErr(NcEnvironment.firefoxAddOnInstBak, NcEnvironment.firefoxConnectAppBak, NcEnvironment.firefoxAddOnLockedBak, AddOnNumInfoName.iFirefoxSerialNum.ToString());
                // Google Chromeのアドオンの処理
                ExecRecoverAddOnUnInstallErr(NcEnvironment.chromeAddOnInstBak, NcEnvironment.chromeConnectAppBak, NcEnvironment.chromeAddOnExtBak, AddOnNumInfoName.iChromeSerialNum.ToString());

                // Addオンが設定済みのフラグを立てる
                RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, appBaseRegKey, "AddOnSetting", (uint)NcEnvironment.AddOnSettingState.ON);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            NcLogger.Information(method, "RecoverAddOnUnInstallErr() End. ");
        }

        /// <summary>
        /// 情報削除に失敗した場合、復元処理を行います。
        /// </summary>
        /// <param name="addOnInstBak">アドオンインストール実行場所</param>
        /// <param name="addOnConnectAppBak">アドオンコネクトアプリ</param>
        /// <param name="addOnOtherBak">その他のバックアップ情報</param>
        /// <param name="addOnNumInfoName">アドオン番号情報の名称</param>
        public static void ExecRecoverAddOnUnInstallErr(Dictionary<string, string> addOnInstBak, Dictionary<string, string> addOnConnectAppBak, Dictionary<string, string> addOnOtherBak, string addOnNumInfoName)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "ExecRecoverAddOnUnInstallErr() Start. ");

            // インストールレジストリに設定していたアドオンを復元する
            if (addOnInstBak != null && addOnInstBak.Count != 0)
            {
                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, addOnInstBak["key"], addOnInstBak["name"], addOnInstBak["value"]);
                // "numInfo" exists only when DeleteAddOnInfo removed the serial name from
                // DtkInstall, so the serial number is written back only in that case.
                if (addOnInstBak.ContainsKey("numInfo"))
                {
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, addOnNumInfoName, addOnInstBak["numInfo"]);
                }
            }

            // コネクトアプリを復元する
            if (addOnConnectAppBak != null && addOnConnectAppBak.Count != 0)
            {
                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, addOnConnectAppBak["key"], addOnConnectAppBak["name"], addOnConnectAppBak["value"]);
            }

            // 検索したバージョン情報を復元する
            if (addOnOtherBak != null && addOnOtherBak.Count != 0)
            {
                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, addOnOtherBak["key"], addOnOtherBak["name"], addOnOtherBak["value"]);
                if (addOnOtherBak.ContainsKey("numInfo"))
                {
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.DtkInstallRegistryKey, addOnNumInfoName, addOnOtherBak["numInfo"]);
                }
            }

            NcLogger.Information(method, "ExecRecoverAddOnUnInstallErr() End. ");
        }

        /// <summary>
        /// レジストリ情報の変数を初期化する
        /// </summary>
        private static void InitializeAddonSetting()
        {
            // Microsoft Edgeインストールレジストリに登録したアドオンバージョン
            edgeAddOnInstBak = new Dictionary<string, string>();
            // Every backup field gets its own empty instance, so no two browsers share a
            // dictionary and a later step can't overwrite another browser's backup.
            edgeConnectAppBak = new Dictionary<string, string>();
            firefoxAddOnInstBak = new Dictionary<string, string>();
            firefoxAddOnLockedBak = new Dictionary<string, string>();
            firefoxConnectAppBak = new Dictionary<string, string>();
            firefoxAddonInfoBak = new List<Dictionary<string, string>>();
            // Google Chromeインストールレジストリに登録したアドオンバージョンとIDの拡張情報
            chromeAddOnInstBak = new Dictionary<string, string>();
            chromeAddOnExtBak = new Dictionary<string, string>();
            chromeConnectAppBak = new Dictionary<string, string>();
        }

        /// <summary>
        /// Null until Initialize runs; the registry reads, writes and macros that use the
        /// application key depend on it.
        /// </summary>
        public static string AppBaseRegistryKey
        {
            get
            {
                return appBaseRegKey;
            }
        }

        /// <summary>
        /// Read from policy on every call, with no caching.
        /// </summary>
        public static string DtkRegistryKey
        {
            get
            {
                return NcPolicy.GetValue("/Installer/RegistryKey/DTKSetting");
            }
        }

        /// <summary>
        /// The DtkInstall key holds the serial-number names that SetAddOnInfo writes and
        /// DeleteAddOnInfo reads; it is read from policy on each use.
        /// </summary>
        public static string DtkInstallRegistryKey
        {
            get
            {
                return NcPolicy.GetValue("/Installer/RegistryKey/DTKInstall");
            }
        }

        public static string AppProductDisplayName
        {
            get
            {
                return NcPolicy.GetValue("/Product/DisplayName");
            }
        }

        public static string AppProductName
        {
            get
            {
                return NcProperty.GetProperty("product.name");
            }
        }

        public static string AppProductBasePathName
        {
            get
            {
                return NcProperty.GetProperty("Product.InstallPath.basePath");
            }
        }

        public static string AppProgramName
        {
            get
            {
                // Filled on first use from the running program; a null or empty value is asked for
                // again on the next call.
                if (String.IsNullOrEmpty(appProgramName))
                {
                    appProgramName = ProcessUtil.GetProgramName();
                }
                return appProgramName;
            }
        }

        /// <summary>
        /// アプリケーションのインストール先を返す。
        /// </summary>
        public static string InstallDirectoryPathName
        {
            get
            {
                return installPathName;
            }
        }

        /// <summary>
        /// プログラムのデータ保存フォルダ
        /// 以下のパスがになることが多い。
        /// C:\ProgramData\何とか
        /// </summary>
        public static string ProgramDataDirectoryPathName
        {
            get
            {
                return programDataPathName;
            }
        }

        /// <summary>
        /// プログラムのホームパスを返す。
        /// 互換性の為に、InstallDirectoryPathNameが変わったら書き換えてください。
        /// </summary>
        public static string ProgramDirectoryPathName
        {
            // Returns the same field as InstallDirectoryPathName, so the two always agree.
            get
            {
                return installPathName;
            }
        }

        /// <summary>
        /// Env のパスを返す。
        /// </summary>
        public static string AppEnvironmentDirectoryPathName
        {
            get
            {
                return appEnvPathName;
            }
        }

        /// <summary>
        /// Envのパスを返す。
        /// ２重管理になるが、利便性の為デフォルトに戻しました。
        /// RPT,PLTは場所が変わっている。
        /// </summary>
        public static string DataEnvironmentDirectoryPathName
        {
            get
            {
                // Unlike AppEnvironmentDirectoryPathName, this is always the "Env" subfolder of
                // the program-data folder, so the two differ in registry mode.
                return FileUtil.JoinPathName(ProgramDataDirectoryPathName, "Env");
            }
        }

        /// <summary>
        /// Envフォルダのパスを返します。
        /// user頼りのアプリの場合、認証前に呼び出すとユーザープロファイルフォルダの取得に失敗して例外発生しました。
        /// </summary>
        public static string DataEnvironmentDirectoryPathNameOfUserApp
        {
            get
            {
                // %AppData% is expanded from the current user's environment, and
                // [ProductBasePathName] and [ComponentName] are fixed macros, so the result
                // depends on the user the process runs as.
                return ExpandMacro("%AppData%\\[ProductBasePathName]\\[ComponentName]\\Env");
            }
        }
        /// <summary>
        /// AppData配下のフォルダパスを返します。
        /// user頼りのアプリの場合、認証前に呼び出すとユーザープロファイルフォルダの取得に失敗して例外発生しました。
        /// </summary>
        public static string UserAppDataPath
        {
            get
            {
                return ExpandMacro("%AppData%\\[ProductBasePathName]\\[ComponentName]");
            }
        }
        /// <summary>
        /// CommonAppData配下のフォルダパスを返します。
        /// 標準では、[ProgramData]の値と同じです。
        /// 既存コードの移植作業では、EnvironmentMacrosの[InstallPath]と置き換えて運用することが多いです。
        /// </summary>
        public static string CommonAppDataPath
        {
            get
            {
                // Same field as ProgramDataDirectoryPathName, so it follows whatever Initialize
                // set.
                return programDataPathName;
            }
        }

        /// <summary>
        /// Envをファイル名に含んだパスを返す。
        /// </summary>
        public static string MakeDataEnvironmentDirectoryPath(string f)
        {
            return FileUtil.JoinPathName(DataEnvironmentDirectoryPathName, f);
        }

        /// <summary>
        /// RPT,PLT 出力に使用されているディレクトリのパスを返す。
        /// </summary>
        public static string TraceLogDirectoryPathName
        {
            get
            {
                return FileUtil.JoinPathName(ProgramDataDirectoryPathName, "Trace");
            }
        }

        /// <summary>
        /// テンポラリファイルの作成場所ディレクトリパスを返す。
        /// </summary>
        public static string TempDirectoryPathName
        {
            get
            {
                return FileUtil.JoinPathName(ProgramDataDirectoryPathName, "Temp");
            }
        }

        /// <summary>
        /// 運用性向上用ファイルの出力場所ディレクトリパスを返す。
        /// </summary>
        [Obsolete("Melvato.BzProduct.Common.BzProductEnvironmentクラスのMakeManagePath()メソッドを使用してください")]
        public static string ManageDirectoryPathName
        {
            get
            {
                return FileUtil.JoinPathName(ProgramDataDirectoryPathName, "Manage");
            }
        }

        /// <summary>
        /// 設定ファイル用のパスを生成して返す。
        /// </summary>
        public static string MakeEnvironmentFilePath(string f)
        {
            // Joins onto the Env folder that Initialize chose, which in registry mode is the
            // install folder's Env and otherwise the configuration file's folder.
            return FileUtil.JoinPathName(appEnvPathName, f);
        }

        public static string MakeProgramFilePath(string f)
        {
            // Built on the install folder; null until Initialize runs.
            return FileUtil.JoinPathName(installPathName, f);
        }

        /// <summary>
        /// 運用性向上用ファイル用のパスを生成して返す。
        /// </summary>
        [Obsolete("Melvato.BzProduct.Common.BzProductEnvironmentクラスのMakeManagePath()メソッドを使用してください")]
        public static string MakeManageFilePath(string f)
        {
            return FileUtil.JoinPathName(ProgramDataDirectoryPathName, "Manage", f);
        }

        /// <summary>
        /// トレースファイル、プロトコルファイル用のパスを生成して返す。
        /// </summary>
        public static string MakeTraceFilePath(string f)
        {
            return FileUtil.JoinPathName(ProgramDataDirectoryPathName, "Trace", f);
        }


        public static string MakeImageFilePath(string f)
        {
            return FileUtil.JoinPathName(installPathName, "Images", f);
        }


        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// <para>テンポラリファイルディレクトリにテンポラリファイルを作成</para>
        /// <para>テンポラリファイルの形式は、『 Tm$xx.tmp 』（ xxは数字 ）</para>
        /// </summary>
        /// <returns>テンポラリファイルパス</returns>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public static string CreateTempFilePath()
        {
            return CreateTempFilePath("tmp");
        }

        public static string CreateTempFilePath(string suffix)
        {
            return MakeTemporaryFilePath(suffix);
        }

        /// <summary>
        /// Tempパスに未使用のファイル名を持つパスを返す。
        /// </summary>
        private static string MakeTemporaryFilePath(string suffix)
        {
            string fname = null;
            // Six markers are tried in order, each with numbers 00 to 99, for up to 600 names; the
            // file itself is not created, only a name that doesn't exist yet is returned.
            string[] fmts = new string[]
                {
                    "$",
                    "#",
                    "!",
                    "##",
                    "$$",
                    "!!"
                };
            foreach (string fmt in fmts)
            {
                for (int i = 0; i < 100; i++)
                {
                    // Names take the form Temp\Tm<marker><two digits>.<suffix>; for example, if
                    // Tm$00.tmp to Tm$02.tmp exist, the result is Tm$03.tmp, and i = 7 formats as
                    // "07".
                    fname = StringUtil.Format("{0}{1}{2}{3}{4:D2}.{5}", TempDirectoryPathName, FileUtil.PathSeparator, "Tm", fmt, i, suffix);
                    if (!FileUtil.ExistFile(fname))
                    {
                        return fname;
                    }
                }
            }
            // Thrown only when all 600 candidate names already exist in the Temp folder.
            throw new NcException(NcMessage.GetMessage("NFW-1022"));
        }

        public static string MakeTempFilePath(string f)
        {
            return FileUtil.JoinPathName(TempDirectoryPathName, f);
        }

        public static string MakeTempFilePath(string fmt, params object[] args)
        {
            // The format arguments are applied before joining, so the format string describes only
            // the file name part under Temp.
            return FileUtil.JoinPathName(TempDirectoryPathName, string.Format(fmt, args));
        }

        public static string GetAppDataDirecotryPathNameXXX()
        {
            // The folder is created on demand under the current user's roaming application data,
            // named by the product name property.
            string path = FileUtil.JoinPathName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppProductName);
            if (!FileUtil.ExistDirectory(path))
            {
                FileUtil.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// アプリケーションのログ出力フォルダのパスを返す。
        /// </summary>
        public static string AppLogDirectoryPathNameXXX
        {
            get
            {
                if (appLogDirectoryPath != null)
                {
                    return appLogDirectoryPath;
                }
                // The install folder is used only when it is the same as the Env folder and a test
                // file there can be written; otherwise the search goes on to the subfolders.
                if (FileUtil.CompareFileName(InstallDirectoryPathName, AppEnvironmentDirectoryPathName))
                {
                    appLogDirectoryPath = InstallDirectoryPathName;
                    if (FileUtil.CanWriteFile(FileUtil.JoinPathName(appLogDirectoryPath, "test.log")))
                    {
                        return appLogDirectoryPath;
                    }
                }
                // Existing "logs" and then "trace" subfolders of the install folder are preferred
                // in that order, and the user's application-data folder is the last fallback and
                // is created if needed.
                appLogDirectoryPath = FileUtil.JoinPathName(InstallDirectoryPathName, "logs");
                if (FileUtil.ExistDirectory(appLogDirectoryPath))
                {
                    return appLogDirectoryPath;
                }
                appLogDirectoryPath = FileUtil.JoinPathName(InstallDirectoryPathName, "trace");
                if (FileUtil.ExistDirectory(appLogDirectoryPath))
                {
                    return appLogDirectoryPath;
                }
                appLogDirectoryPath = GetAppDataDirecotryPathNameXXX();
                return appLogDirectoryPath;
            }
        }

        /// <summary>
        /// マクロを展開して返す。
        /// ・EnvironmentVariablesを展開して、[xxx]をマクロ展開する。
        /// </summary>
        public static string ExpandMacro(string val)
        {
            if (val == null)
            {
                return null;
            }
            string retVal = null;
            try
            {
                // Values shorter than five characters are returned unexpanded and are never
                // cached.
                if (val.Length < 5)
                {
                    return val;
                }
                // The whole "#NoMc#" prefix is removed and the rest is returned unexpanded.
                if (val.StartsWith("#NoMc#"))
                {
                    return val.Substring(6);
                }
                // A value with neither '%' nor '[' is returned as it is, so plain paths skip both
                // expansion and the cache.
                bool percentFlag = val.IndexOf('%') >= 0;
                bool bracketFlag = val.IndexOf('[') >= 0;
                if (!percentFlag && !bracketFlag)
                {
                    return val;
                }
                // The cache is consulted only in CacheMode and is keyed by the raw input, so a
                // cached result stays in use even if the sources behind it change, until CacheMode
                // is turned off.
                if (ContainsKeyInMacroCache(val))
                {
                    return GetMacroCache(val);
                }
                if (percentFlag)
                {
                    // Environment variables are expanded first, so brackets that come from an
                    // environment value are also expanded as macros below.
                    retVal = Environment.ExpandEnvironmentVariables(val);
                }
                else
                {
                    retVal = val;
                }
                if (bracketFlag)
                {
                    // Each [name] is resolved in place; an unknown name is skipped by moving spos
                    // past its '[', and the loop runs only while more than two characters follow
                    // spos.
                    int spos = 0;
                    do
                    {
                        int lpos = retVal.IndexOf('[', spos);
                        if (lpos < 0)
                        {
                            break;
                        }
                        int rpos = retVal.IndexOf(']', lpos);
                        if (rpos <= 0)
                        {
                            break;
                        }
                        // For example, with InstallPath "C:\App", "[InstallPath]\[Foo]x" becomes
                        // "C:\App\[Foo]x"; the next '[' is at 7, Foo is unknown, spos moves to 8,
                        // no '[' remains and the loop ends.
                        string rval = ExpandParameterVariables(retVal, lpos, rpos);
                        if (rval == null)
                        {
                            spos = lpos + 1;
                        }
                        else
                        {
                            retVal = rval;
                            spos = lpos + 1;
                        }
                    } while (spos + 2 < retVal.Length);
                }
                // Doubled backslashes from joining are collapsed; for example, an install path
                // ending in "\" followed by "\x" gives "C:\App\\x", which becomes "C:\App\x".
                if (retVal.IndexOf("\\\\") >= 0)
                {
                    retVal = retVal.Replace("\\\\", "\\");
                }
                // The cache check above means val isn't a key yet, so Add doesn't hit a duplicate;
                // outside CacheMode the value is just returned.
                return AddMacroCache(val, retVal);
            }
            finally
            {
                // Runs on every return after the null check, including the early ones; on those
                // paths retVal is still null, so only the input is logged.
                if (NcManager.IsSystemDebugMode)
                {
                    if (NcLogger.ValidNcDebug())
                    {
                        if (retVal != null)
                        {
                            NcLogger.NcDebug(MethodInfo.GetCurrentMethod(), "[NcCom] ExpandMacro: {0} -> {1}", convertCrLf(val), convertCrLf(retVal));
                        }
                        else
                        {
                            NcLogger.NcDebug(MethodInfo.GetCurrentMethod(), "[NcCom] ExpandMacro: {0}", convertCrLf(val));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares from the end to find the common suffix, so the out values hold only the
        /// differing prefixes. Example: "%ProgramData%\Env\a.txt" expanding to
        /// "C:\ProgramData\Env\a.txt" gives replaceFrom "%ProgramData%" and replaceTo
        /// "C:\ProgramData".
        /// </summary>
        private static void SetDifferingPrefixes(string val, string retVal, out string replaceFrom, out string replaceTo)
        {
            char[] ca_src = val.ToCharArray();
            char[] ca_dst = retVal.ToCharArray();

            int n = ca_src.Length - 1;
            int m = ca_dst.Length - 1;
            // The indices walk back from both ends until the first mismatch; equal strings leave
            // both at -1, so both prefixes are empty.
            for (; n >= 0 && m >= 0; n--, m--)
            {
                if (ca_src[n] != ca_dst[m])
                {
                    break;
                }
            }

            replaceFrom = val.Substring(0, n + 1);
            replaceTo = retVal.Substring(0, m + 1);
        }

        /// <summary>
        /// マクロを展開して返す。
        /// ・EnvironmentVariablesを展開して、[xxx]をマクロ展開する。
        /// 展開したパスとの差分を引数に設定して返す。
        /// </summary>
        public static string ExpandMacro(string val, ref string replaceFrom, ref string replaceTo)
        {
            // The ref arguments are assigned only on a cache hit or after a full expansion; every
            // early return leaves the caller's values as they were.
            if (val == null)
            {
                return null;
            }
            string retVal = null;
            try
            {
                if (val.Length < 5)
                {
                    return val;
                }
                // The whole "#NoMc#" prefix is removed and the rest is returned unexpanded.
                if (val.StartsWith("#NoMc#"))
                {
                    return val.Substring(6);
                }
                bool percentFlag = val.IndexOf('%') >= 0;
                bool bracketFlag = val.IndexOf('[') >= 0;
                if (!percentFlag && !bracketFlag)
                {
                    return val;
                }
                // A cache hit sets replaceFrom and replaceTo from the cached value, as below.
                if (ContainsKeyInMacroCache(val))
                {
                    retVal = GetMacroCache(val);
                    SetDifferingPrefixes(val, retVal, out replaceFrom, out replaceTo);
                    return retVal;
                }
                if (percentFlag)
                {
                    retVal = Environment.ExpandEnvironmentVariables(val);
                }
                else
                {
                    retVal = val;
                }
                if (bracketFlag)
                {
                    int spos = 0;
                    do
                    {
                        int lpos = retVal.IndexOf('[', spos);
                        if (lpos < 0)
                        {
                            break;
                        }
                        int rpos = retVal.IndexOf(']', lpos);
                        if (rpos <= 0)
                        {
                            break;
                        }
                        string rval = ExpandParameterVariables(retVal, lpos, rpos);
                        if (rval == null)
                        {
                            spos = lpos + 1;
                        }
                        else
                        {
                            retVal = rval;
                            spos = lpos + 1;
                        }
                    } while (spos + 2 < retVal.Length);
                }
                if (retVal.IndexOf("\\\\") >= 0)
                {
                    retVal = retVal.Replace("\\\\", "\\");
                }

                // These traces show the values passed in, because SetDifferingPrefixes assigns the
                // new ones on the next line.
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcCom] replaceFrom={0}", replaceFrom);
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcCom] replaceTo={0}", replaceTo);
                // For example, "[TempPath]\a.txt" expanding to "C:\Data\Temp\a.txt" gives
                // replaceFrom "[TempPath]" and replaceTo "C:\Data\Temp".
                SetDifferingPrefixes(val, retVal, out replaceFrom, out replaceTo);


                return AddMacroCache(val, retVal);
            }
            finally
            {
                if (NcManager.IsSystemDebugMode)
                {
                    if (NcLogger.ValidNcDebug())
                    {
                        if (retVal != null)
                        {
                            NcLogger.NcDebug(MethodInfo.GetCurrentMethod(), "[NcCom] ExpandMacro: {0} -> {1}", convertCrLf(val), convertCrLf(retVal));
                        }
                        else
                        {
                            NcLogger.NcDebug(MethodInfo.GetCurrentMethod(), "[NcCom] ExpandMacro: {0}", convertCrLf(val));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Escapes CR and LF so that a multi-line value stays on one log line; callers pass only
        /// non-null strings.
        /// </summary>
        private static string convertCrLf(string s)
        {
            if (s.IndexOf('\n') >= 0)
            {
                if (s.IndexOf('\r') >= 0)
                {
                    return s.Replace("\n", "\\n").Replace("\r", "\\r");
                }
                return s.Replace("\n", "\\n");
            }
            if (s.IndexOf('\r') >= 0)
            {
                return s.Replace("\r", "\\r");
            }
            return s;
        }

        /// <summary>
        /// spos: [, epos: ]
        /// </summary>
        private static string ExpandParameterVariables(string srcVal, int spos, int epos)
        {
            MethodBase mth = MethodInfo.GetCurrentMethod();
            // A '[' at or after the ']' can't hold a name, so the value is left as it is and null
            // tells the caller to move on.
            if (spos >= epos)
            {
                NcLogger.Warning(MethodInfo.GetCurrentMethod(), "[NcCom] NcManager.ExpandParameterVariables(): Not Expand value={0}", convertCrLf(srcVal));
                return null;
            }

            // The text between the brackets, without the brackets themselves, is the macro name
            // looked up below.
            string mmacro = srcVal.Substring(spos + 1, epos - spos - 1);
            string ret = null;

            // Registry値?
            if (mmacro.StartsWith("Reg:"))
            {
                ret = ExpandParameterVariablesOfRegistry(mmacro);
            }
            else
            {
                ret = ExpandParameterVariablesOfFixedValue(mmacro);
                if (ret == null)
                {
                    ret = ExpandParameterVariablesOfOutsideDefinition(mmacro);
                }
                if (ret == null)
                {
                    ret = ExpandParameterVariablesOfPolicyMacro(mmacro);
                }
            }

            if (ret != null)
            {
                // Every occurrence of the same bracketed text is replaced at once; for example,
                // "[TempPath]\a;[TempPath]\b" has both parts replaced in this single call.
                return srcVal.Replace("[" + mmacro + "]", ret);
            }
            NcLogger.Trace(mth, "[NcCom] NcManager.ExpandParameterVariables(): Not Expand value={0}, Param={1}", convertCrLf(srcVal), convertCrLf(mmacro));
            return null;
        }

        public static bool IsOfflineEnvironment()
        {
            // Offline mode depends only on whether offline.dat sits next to the running
            // executable.
            return FileUtil.ExistFile(Path.Combine(Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName()), "offline.dat"));
        }

        #region "MacroExpand"

        /// <summary>
        /// "[Reg:{HKLM_APPBASE}:Name]" reads value Name under the application key in HKLM; the HKCU
        /// form reads the same key path under the current user.
        /// </summary>
        private const string HKLM_APPBASE = "Reg:{HKLM_APPBASE}:";
        private const string HKCU_APPBASE = "Reg:{HKCU_APPBASE}:";
        private const string PROPERTY_KEY = "Property:";
        private const string POLICY_KEY = "Policy:";

        private static string ExpandParameterVariablesOfRegistry(string mmacro)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            string rName = null;

            try
            {
                if (mmacro.StartsWith(HKLM_APPBASE))
                {
                    rName = mmacro.Substring(HKLM_APPBASE.Length);
                    return GetRegistryStringValue(RegistryUtil.Hkey.LocalMachine, AppBaseRegistryKey, rName);
                }
                else if (mmacro.StartsWith(HKCU_APPBASE))
                {
                    rName = mmacro.Substring(HKCU_APPBASE.Length);
                    return GetRegistryStringValue(RegistryUtil.Hkey.CurrentUser, AppBaseRegistryKey, rName);
                }

                else if (mmacro.StartsWith("Reg:"))
                {
                    // Any other Reg: form hands the rest to RegistryUtil.GetString as a single
                    // path string; if ExpandParameterVariables returns a value, that value is used
                    // as the path instead.
                    rName = mmacro.Substring(4);
                    string exp = ExpandParameterVariables(rName, 0, rName.Length);
                    if (exp != null)
                    {
                        rName = exp;
                    }
                    return RegistryUtil.GetString(rName);
                }

            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                // A missing key or value name becomes a BugException carrying message NFW-1012 or
                // NFW-1013 together with the macro text; other exceptions pass up unchanged.
                BugException.ThrowBugException(mb,
                    NcMessage.GetMessage("NFW-1012", mmacro, ex.Message));
            }
            catch (NcRegistryNameNotFoundException ex)
            {
                BugException.ThrowBugException(mb,
                    NcMessage.GetMessage("NFW-1013", mmacro, ex.Message));
            }
            return null;
        }

        /// <summary>
        /// 64bitPC x86プロセスのレジストリアクセスについて、キャストエラーを回避します。
        /// 文字列 ⇔ 数字の相互変換を行いレジストリアクセスを成立させます。
        /// </summary>
        private static string GetRegistryStringValue(RegistryUtil.Hkey hk, string key, string name)
        {
            MethodBase mth = MethodInfo.GetCurrentMethod();
            try
            {
                // A value that can't be read as a string is read again as a DWORD and returned as
                // decimal text; if that also fails with a cast error, null makes the macro count
                // as unresolved.
                return RegistryUtil.GetString(hk, key, name);
            }
            catch (InvalidCastException ex)
            {
                NcLogger.Trace(mth, "[NcCom] レジストリ読み込み（文字列）でキャストエラーが発生しました。数字読みしてみます。");
                NcLogger.TraceException(ex);
                try
                {
                    // 文字列でダメなら数字で診る。
                    return RegistryUtil.GetDword(hk, key, name).ToString();
                }
                catch (InvalidCastException ex2)
                {
                    NcLogger.Trace(mth, "[NcCom] レジストリ読み込み（数字読み）でキャストエラーが発生しました。諦めます。");
                    NcLogger.TraceException(ex2);
                    return null;
                }
            }
        }

        public static int GetPreviousConnectServerId()
        {
            // 0 is passed as the fallback argument for the read; the value name is spelled the
            // same way in the getter and the setter, so the two stay paired.
            return (int)RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, AppBaseRegistryKey, "PrevisousConnectServerId", 0u);
        }

        public static void SetPreviousConnectServerId(int serverId)
        {
            // A negative ID is stored as its unsigned bit pattern in the default unchecked
            // context; for example, -1 is written as 4294967295 and the (int) cast in the getter
            // turns it back into -1.
            RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, AppBaseRegistryKey, "PrevisousConnectServerId", (uint)serverId);
        }

        public static string GetPreviousConnectServerName()
        {
            NcLogger.Debug(MethodInfo.GetCurrentMethod(), "登録されている前回接続サーバ名={0}", RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, AppBaseRegistryKey, "PrevisousConnectServerName"));
            return RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, AppBaseRegistryKey, "PrevisousConnectServerName");
        }

        public static void ClearPreviousConnectServerName()
        {
            NcLogger.Debug(MethodInfo.GetCurrentMethod(), "前回接続サーバ名を削除");
            try
            {
                // A failed delete, such as when the value is already gone, is logged at debug
                // level only and doesn't reach the caller.
                RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "PrevisousConnectServerName");
            }
            catch (Exception ex)
            {
                if (NcLogger.ValidDebug())
                {
                    NcLogger.Debug(ex.TargetSite, "{0}:{1}", new object[]
                        {
                            ex.GetType().Name,
                            ex.Message
                        });
                }
                return;
            }
        }

        public static void SetPreviousConnectServerName(string serverName)
        {
            NcLogger.Debug(MethodInfo.GetCurrentMethod(), "前回接続サーバ名を{0}に更新", serverName);
            RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, AppBaseRegistryKey, "PrevisousConnectServerName", serverName);
        }


        public static bool IsLanguageProductEnabled()
        {
            // Without a component registry the feature is reported as off; otherwise only a DWORD
            // equal to 1 counts as on, and any read failure gives false.
            if (NcManager.IsNotValidComponentRegistry)
            {
                return false;
            }
            try
            {
                return RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, AppBaseRegistryKey, "EnableLanguageProduct") == 1;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsTailorEnabled()
        {
            // Same rule as IsLanguageProductEnabled, applied to the EnableTailor value.
            if (NcManager.IsNotValidComponentRegistry)
            {
                return false;
            }
            try
            {
                return RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, AppBaseRegistryKey, "EnableTailor") == 1;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string ExpandParameterVariablesOfFixedValue(string mmacro)
        {
            // The ten names are compared case-insensitively; an unknown name returns null so that
            // the caller tries the next source, and a known name whose path is still null, as
            // before Initialize, looks the same as unknown to the caller.
            if (mmacro.Equals("InstallPath", StringComparison.OrdinalIgnoreCase))
            {
                return InstallDirectoryPathName;
            }

            if (mmacro.Equals("ProgramDataPath", StringComparison.OrdinalIgnoreCase))
            {
                return ProgramDataDirectoryPathName;
            }

            if (mmacro.Equals("EnvPath", StringComparison.OrdinalIgnoreCase))
            {
                return AppEnvironmentDirectoryPathName;
            }

            if (mmacro.Equals("TraceLogPath", StringComparison.OrdinalIgnoreCase))
            {
                return TraceLogDirectoryPathName;
            }

            if (mmacro.Equals("TempPath", StringComparison.OrdinalIgnoreCase))
            {
                return TempDirectoryPathName;
            }

            if (mmacro.Equals("ProgramPath", StringComparison.OrdinalIgnoreCase))
            {
                return ProgramDirectoryPathName;
            }

            if (mmacro.Equals("ProductName", StringComparison.OrdinalIgnoreCase))
            {
                return AppProductName;
            }

            if (mmacro.Equals("ProductBasePathName", StringComparison.OrdinalIgnoreCase))
            {
                return AppProductBasePathName;
            }

            if (mmacro.Equals("ProgramName", StringComparison.OrdinalIgnoreCase))
            {
                return AppProgramName;
            }

            if (mmacro.Equals("ComponentName", StringComparison.OrdinalIgnoreCase))
            {
                return GetComponentName();
            }

            return null;
        }

        private static string ExpandParameterVariablesOfPolicyMacro(string mmacro)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            if (NcLogger.ValidDebug())
            {
                NcLogger.Debug(mb, "[NcCom] ExpandParameterVariablesOfPolicyMacro mmacr={0}", mmacro);
            }

            // Before policy is initialized no policy lookup is made, and the macro is left
            // unexpanded.
            if (!NcPolicy.IsInitialized)
            {
                return null;
            }

            string ret;

            // ポリシーからマクロを取りに行く
            ret = NcPolicy.GetValue("/Common/PathMacroList/PathMacro", "name", mmacro);
            if (ret != null)
            {
                return ret;
            }

            string mval = mmacro;
            if (mmacro.StartsWith(POLICY_KEY))
            {
                mval = StringUtil.Replace(mmacro, POLICY_KEY, "", true);
            }

            ret = NcPolicy.GetValue("/Common/PathMacroList/PathMacro", "name", mval);
            if (ret == null)
            {
                return null;
            }
            return ret;
        }

        private static string ExpandParameterVariablesOfOutsideDefinition(string mmacro)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            // "Property:" names are read from the product properties; if no property is found, the
            // stripped name goes on to the Policy: check below.
            if (mmacro.StartsWith(PROPERTY_KEY))
            {
                mmacro = mmacro.Substring(PROPERTY_KEY.Length);
                string val = NcProperty.GetProperty(mmacro);
                if (val != null)
                {
                    return val;
                }
            }

            if (NcPolicy.IsInitialized && mmacro.StartsWith(POLICY_KEY))
            {
                mmacro = mmacro.Substring(POLICY_KEY.Length);
                // Parentheses stand in for square brackets so that a policy path with a predicate
                // can sit inside a [..] macro; for example, "Policy:/A/B(@name='x')" is looked up
                // as "/A/B[@name='x']".
                mmacro = mmacro.Replace('(', '[');
                mmacro = mmacro.Replace(')', ']');

                string val = NcPolicy.GetValue(mmacro);
                if (val != null)
                {
                    return val;
                }
            }

            return null;
        }


        /// <summary>
        /// 現在のアプリケーションのプライベートメモリサイズ(MB)を返す。
        /// </summary>
        public static float GetCurrentWorkingMemorySize()
        {
            // PrivateMemorySize64 is in bytes, so dividing twice by 1024 gives megabytes; for
            // example, 52428800 bytes is 50.0.
            return Process.GetCurrentProcess().PrivateMemorySize64 / 1024.0f / 1024.0f;
        }

        /// <summary>
        /// マクロに変換できるそのままのパス文字列を、Policyマクロで置き換えて返します。
        /// 短く置き換えられる場合のみ、返します【最長一致】
        /// [例]
        /// 入力値：C:\Users\user\AppData\Local\Microsoft\Office\16.0\WebCache\chrome
        /// 　　　Envフォルダ：C:\ProgramData\Env
        /// Window：%LOCALAPPDATA%\Microsoft\Office\16.0\WebCache\chrome
        /// Policy：[EnvPath]
        /// </summary>
        /// <param name="val">マクロ展開前の値</param>
        /// <returns>
        /// マクロに変換され短く置き換えられた場合、変換後の値
        /// マクロに変換されない場合、変換前の値</returns>
        public static string ShrinkMacro(string val)
        {
            string replaceFrom = null;
            string replaceTo = null;
            // When a prefix matches, it is replaced by its macro through StringUtil.Replace;
            // otherwise the input comes back unchanged.
            if (GetShrinkMacroData(val, out replaceFrom, out replaceTo))
            {
                return StringUtil.Replace(val, replaceFrom, replaceTo, true);
            }
            return val;


        }

        /// <summary>
        /// マクロに変換できるそのままのパス文字列を、Policyマクロで置き換えて返します。
        /// 短く置き換えられる場合のみ、返します【最長一致】
        /// [例]
        /// 入力値：C:\Users\user\AppData\Local\Microsoft\Office\16.0\WebCache\chrome
        /// 　　　Envフォルダ：C:\ProgramData\Env
        /// Window：%LOCALAPPDATA%\Microsoft\Office\16.0\WebCache\chrome
        /// Policy：[EnvPath]
        /// </summary>
        /// <param name="val">マクロ展開前の値</param>
        /// <param name="replaceFrom">置き換え文字列の、変更前の値</param>
        /// <param name="replaceTo">置き換え文字列の、変更後の値</param>
        /// <returns>
        /// 置き換えたデータが見つかった場合True
        /// 見つからない場合False</returns>
        public static bool GetShrinkMacroData(string val, out string replaceFrom, out string replaceTo)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            try
            {
                bool percentFlag = val.IndexOf("%") >= 0;
                bool bracketFlag = val.IndexOf("[") >= 0;
                bool mackTypeFlag = val.IndexOf(POLICY_KEY) >= 0;
                // Input that already contains '%', '[' or "Policy:" is treated as already in macro
                // form and is never shrunk.
                if (percentFlag || bracketFlag || mackTypeFlag)
                {
                    replaceFrom = string.Empty;
                    replaceTo = string.Empty;
                    return false;
                }

                Dictionary<string, string> shrinkMacroData = new Dictionary<string, string>();

                // The eight fixed candidates use the same names as
                // ExpandParameterVariablesOfFixedValue, so a shrunk path expands back to the same
                // text.
                shrinkMacroData.Add("InstallPath", InstallDirectoryPathName);
                shrinkMacroData.Add("ProgramDataPath", ProgramDataDirectoryPathName);
                shrinkMacroData.Add("EnvPath", AppEnvironmentDirectoryPathName);
                shrinkMacroData.Add("TraceLogPath", TraceLogDirectoryPathName);
                shrinkMacroData.Add("TempPath", TempDirectoryPathName);
                shrinkMacroData.Add("ProgramPath", ProgramDirectoryPathName);
                shrinkMacroData.Add("ProductName", AppProductName);
                shrinkMacroData.Add("ProgramName", AppProgramName);

                int befMatchLength = 0;
                string befMatchMackName = null;
                string befMatchMackVal = null;
                bool isPolicyMack = false;

                foreach (var kvp in shrinkMacroData)
                {
                    // The longest prefix wins and a later candidate of the same length doesn't
                    // replace an earlier one; for example, with install "C:\App" and Env
                    // "C:\App\Env", "C:\App\Env\x.ini" becomes "[EnvPath]\x.ini".
                    if (val.StartsWith(kvp.Value, StringComparison.OrdinalIgnoreCase) && befMatchLength < kvp.Value.Length)
                    {
                        befMatchLength = kvp.Value.Length;
                        befMatchMackName = kvp.Key;
                        befMatchMackVal = kvp.Value;
                    }
                }

                string[] policyMacros = NcPolicy.GetAttributeValues("/Common/PathMacroList/PathMacro", "name");
                if (policyMacros != null)
                {
                    foreach (var policyMacro in policyMacros)
                    {
                        try
                        {
                            string result = NcPolicy.GetValue("/Common/PathMacroList/PathMacro", "name", policyMacro);
                            // Policy macros compete under the same length rule, so a policy path
                            // wins only when it is strictly longer than the best match so far; a
                            // BugException from one lookup skips only that macro.
                            if (val.StartsWith(result, StringComparison.OrdinalIgnoreCase) && befMatchLength < result.Length)
                            {
                                befMatchLength = result.Length;
                                befMatchMackName = policyMacro;
                                befMatchMackVal = result;
                                isPolicyMack = true;
                            }
                        }
                        catch (BugException)
                        {
                            // 置換えに失敗しても、重要しない。
                        }
                    }
                }

                if (befMatchMackName != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // A policy match is written as "[Policy:name]" so that ExpandMacro resolves it
                    // through the policy source; fixed names are written as plain "[name]".
                    if (isPolicyMack)
                    {
                        sb.Append("[");
                        sb.Append(POLICY_KEY);
                        sb.Append(befMatchMackName);
                        sb.Append("]");
                    }
                    else
                    {
                        sb.Append("[");
                        sb.Append(befMatchMackName);
                        sb.Append("]");
                    }
                    replaceFrom = befMatchMackVal;
                    replaceTo = sb.ToString();
                    return true;
                }
                else
                {
                    replaceFrom = string.Empty;
                    replaceTo = string.Empty;
                    return false;
                }
            }
            catch (BugException)
            {
                // ルート取得できなければ、変更しない。
                replaceFrom = string.Empty;
                replaceTo = string.Empty;
                return false;
            }
        }

        #region  "EnvironmentMacroExpand-SPDC-Common" 


        private static bool isMacroCache;
        public static bool CacheMode
        {
            get
            {
                return isMacroCache;
            }
            set
            {
                // Turning caching on always starts with an empty dictionary; turning it off drops
                // the dictionary; setting the value it already has changes nothing.
                if (value)
                {
                    if (!isMacroCache)
                    {
                        isMacroCache = true;
                        if (cacheMacroString != null)
                        {
                            cacheMacroString.Clear();
                            cacheMacroString = null;
                        }
                        cacheMacroString = new Dictionary<string, string>();
                        return;
                    }
                }
                else
                {
                    if (isMacroCache)
                    {
                        isMacroCache = false;
                        if (cacheMacroString != null)
                        {
                            cacheMacroString.Clear();
                            cacheMacroString = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Null while CacheMode is off; the helpers below check the flag first, so the null
        /// dictionary is never touched.
        /// </summary>
        private static Dictionary<string, string> cacheMacroString;

        private static bool ContainsKeyInMacroCache(string key)
        {
            if (!isMacroCache)
            {
                return false;
            }
            return cacheMacroString.ContainsKey(key);
        }

        private static string AddMacroCache(string key, string macroString)
        {
            if (!isMacroCache)
            {
                return macroString;
            }
            cacheMacroString.Add(key, macroString);
            return macroString;
        }

        /// <summary>
        /// Called only after ContainsKeyInMacroCache returned true, so the indexer finds the key.
        /// </summary>
        private static string GetMacroCache(string key)
        {
            if (!isMacroCache)
            {
                return null;
            }
            if (NcLogger.ValidNcTrace())
            {
                NcLogger.NcTrace(null, "[NcCom] NcEnvironment: Hit in macro chache ({0}).", key);
            }
            return cacheMacroString[key];
        }
        #endregion
        #endregion

        #region Nested Types

        /// <summary>
        /// Registered by Initialize through NcUtilEnvironment.RegistEnvironmentMechanism so that
        /// the utility layer can ask for the application registry key without referring to this
        /// class directly.
        /// </summary>
        private class NcEnvironmentBridge : IEnvironmentMechanism
        {
            #region Methods

            public string GetAppRegistry()
            {
                // The key is worked out on first use and cached in appBase; the offline form
                // ignores the component key, and an empty result is worked out again on the next
                // call.
                if (String.IsNullOrEmpty(appBase))
                {
                    if (IsOfflineEnvironment())
                    {
                        // オフラインエージェントはレジストリへの依存性を無くすので、もうこれは必要ないかもしれない。
                        appBase = string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey"));
                    }
                    else
                    {
                        appBase = NcEnvironment.AppBaseRegistryKey;
                    }
                }
                return appBase;
            }

            #endregion

            #region Fields

            private string appBase;

            #endregion
        }

        #endregion

        #region Nested Types

        //UpdateFirefoxAddon module1メソッド wrapper
        [DllImport("FireFoxAddonOperator.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int UpdateFirefoxAddon([In] string jsonPath, [In] string addonId, [In] int isActive, [In] int isUserDisabled);
        //GetFirefoxAddonSettingFromId module91メソッド wrapper
        [DllImport("FireFoxAddonOperator.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetFirefoxAddonSettingFromId([In] string jsonPath, [In] string addonId, out int isActive, out int isUserDisabled);
        //OSを起動してからの経過時間を返す
        [DllImport("kernel32.dll")]
        private static extern long GetTickCount64();
        #endregion
    }
}
