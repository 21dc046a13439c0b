using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.IO;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Melvato.BzProduct.Functional.SecurityCheck.OsInfo
{
    /// <summary>
    /// Windows Update(WSUS)情報の収集クラス。
    /// 未適用パッチの判定は SpSecWsus.exe が行い、その結果ファイル(.rst)を読み込む。
    /// 参照 WSUS サーバはレジストリ(WindowsUpdate ポリシー)から取得する。
    /// </summary>
    class CollectWindowsUpdateInformation : BaseCollectInformation
    {
        /// <summary>判定プログラム</summary>
        private const string EXE_FILE_NAME = "SpSecWsus.exe";
        /// <summary>判定プログラムの設定ファイル</summary>
        private const string INI_FILE_NAME = "SpSecWsus.ini";
        /// <summary>プロキシ設定ファイル(ユーザーのプロキシ設定を判定プログラムへ渡す)</summary>
        private const string PROXY_INI_FILE_NAME = "SpSecProxy.ini";
        /// <summary>判定結果ファイル</summary>
        private const string RESULT_FILE_NAME = "SpSecWsus.rst";

        private const string INI_SECTION_INIT = "INIT";
        private const string INI_KEY_CHECK_MODE = "WsusCheckMode";
        private const string INI_KEY_DOWNLOAD_DATE = "DownloadDate";
        private const string INI_KEY_UPDATE_DATE = "UpdateDate";
        private const string INI_SECTION_PROCESS_PRIORITY = "PROCESSPRIORITY";
        private const string INI_KEY_PRIORITY = "Priority";

        private const string INI_SECTION_PROXY = "PROXY";
        private const string INI_KEY_PROXY_ENABLE = "ProxyEnable";
        private const string INI_KEY_PROXY_SERVER = "ProxyServer";
        private const string INI_KEY_PROXY_OVERRIDE = "ProxyOverride";
        private const string INI_KEY_AUTO_CONFIG_URL = "AutoConfigURL";

        private const string RST_SECTION_NAME = "RESULT";
        private const string RST_KEY_VERSION = "version";
        private const string RST_KEY_CODE = "code";
        private const string RST_KEY_ERROR = "error";
        private const string RST_KEY_MESSAGE = "message";
        private const string RST_KEY_SUS_CLIENT_ID = "sus_client_id";
        private const string RST_KEY_LAST_UPDATE_SUCCESS_DATE = "last_update_success_date";
        private const string RST_KEY_KB_ARTICLE_ID = "kb_article_id_";
        private const string RST_KEY_CATEGORY = "category_";
        private const string RST_KEY_MSRC_SEVERITY = "msrc_severity_";
        private const string RST_KEY_KB_TITLE = "kb_title_";

        /// <summary>ユーザーのインターネット設定</summary>
        private const string REG_KEY_INTERNET_SETTINGS = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        /// <summary>Windows Update ポリシー(WSUS サーバ)</summary>
        private const string REG_KEY_WINDOWS_UPDATE_POLICY = @"SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate";
        private const string REG_VALUE_WU_SERVER = "WUServer";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CollectWindowsUpdateInformation(InventryXml xml, int processPriority)
            : base(xml, processPriority)
        {
        }

        /// <summary>
        /// 実行ユーザーのプロキシ設定を判定プログラム用のiniファイルに書き出す。
        /// </summary>
        /// <param name="isExecUser">true: 実行ユーザー(HKCU)の設定を書く。false: 既存のファイルがあればそのまま使う</param>
        public void CreateSpSecProxyIniFile(bool isExecUser)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            string path = FileUtil.JoinPathName(BzSecEnvironment.GetPrefPath(), PROXY_INI_FILE_NAME);

            try
            {
                if (!isExecUser && FileUtil.Exists(path))
                {
                    return;
                }

                using (IniFile file = new IniFile())
                {
                    IniFileSection section = new IniFileSection(INI_SECTION_PROXY);
                    section.Add(INI_KEY_PROXY_ENABLE, RegistryUtil.GetDword(RegistryUtil.Hkey.CURRENT_USER, REG_KEY_INTERNET_SETTINGS, INI_KEY_PROXY_ENABLE, 0).ToString());
                    section.Add(INI_KEY_PROXY_SERVER, RegistryUtil.GetString(RegistryUtil.Hkey.CURRENT_USER, REG_KEY_INTERNET_SETTINGS, INI_KEY_PROXY_SERVER, ""));
                    section.Add(INI_KEY_PROXY_OVERRIDE, RegistryUtil.GetString(RegistryUtil.Hkey.CURRENT_USER, REG_KEY_INTERNET_SETTINGS, INI_KEY_PROXY_OVERRIDE, ""));
                    section.Add(INI_KEY_AUTO_CONFIG_URL, RegistryUtil.GetString(RegistryUtil.Hkey.CURRENT_USER, REG_KEY_INTERNET_SETTINGS, INI_KEY_AUTO_CONFIG_URL, ""));
                    file.Add(section);

                    file.Save(path, System.Text.Encoding.Unicode);
                    NcLogger.Trace(method, "{0}を作成", PROXY_INI_FILE_NAME);
                }
            }
            catch (Exception ex)
            {
                // Without the file the checker connects directly; the collection itself goes on.
                NcLogger.Error(ex);
            }
        }

        /// <summary>
        /// WSUS情報を収集し、インベントリの Wsus に格納する。
        /// </summary>
        /// <param name="remoteSecurityCollector">中断確認に使う(nullなら確認しない)</param>
        public void Execute(IRemoteSecurityCollector remoteSecurityCollector)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();

            Wsus wsus = new Wsus();
            xml.Wsus = wsus;

            string iniPath = FileUtil.JoinPathName(BzSecEnvironment.GetPrefPath(), INI_FILE_NAME);
            string resultPath = FileUtil.JoinPathName(BzSecEnvironment.GetRstPath(), RESULT_FILE_NAME);
            try
            {
                wsus.WsusSettingWUServer = GetWsusSetting();

                CreateSpSecProxyIniFile(false);
                CreateIniFile(iniPath);

                string exe = NcEnvironment.MakeProgramFilePath(EXE_FILE_NAME);
                NcLogger.Trace(method, "{0}実行開始", EXE_FILE_NAME);
                using (System.Diagnostics.Process p = new System.Diagnostics.Process())
                {
                    p.StartInfo.FileName = exe;
                    p.StartInfo.Arguments = "\"" + iniPath + "\" \"" + resultPath + "\"";
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();

                    while (!p.WaitForExit(500))
                    {
                        if (remoteSecurityCollector != null && remoteSecurityCollector.IsSuspend())
                        {
                            NcLogger.Information(method, "セキュリティ診断中断");
                            ProcessUtilEx.KillProcessSafely(p);
                            wsus.Result = false;
                            return;
                        }
                    }
                }
                NcLogger.Information(method, "{0}正常終了", EXE_FILE_NAME);

                wsus.SpSecWsus = ReadResultFile(resultPath);
                wsus.Version = wsus.SpSecWsus.version;
                wsus.Result = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                wsus.Result = false;
                wsus.MessageId = "SEC-1005";
            }
            finally
            {
                foreach (string path in new[] { iniPath, resultPath })
                {
                    try
                    {
                        if (FileUtil.Exists(path))
                        {
                            FileUtil.DeleteFile(path);
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 判定プログラムの設定ファイルを作成する(判定基準はポリシーから)。
        /// </summary>
        private void CreateIniFile(string path)
        {
            using (IniFile file = new IniFile())
            {
                IniFileSection init = new IniFileSection(INI_SECTION_INIT);
                init.Add(INI_KEY_CHECK_MODE, BzManagePolicy.GetPolicyValueAsInt("SE_OS_WSU_WsusCheckMode", 0).ToString());
                init.Add(INI_KEY_DOWNLOAD_DATE, BzManagePolicy.GetPolicyValueAsInt("SE_OS_WSU_DownloadDate", 0).ToString());
                init.Add(INI_KEY_UPDATE_DATE, BzManagePolicy.GetPolicyValueAsInt("SE_OS_WSU_UpdateDate", 0).ToString());
                file.Add(init);

                IniFileSection priority = new IniFileSection(INI_SECTION_PROCESS_PRIORITY);
                priority.Add(INI_KEY_PRIORITY, processPriority.ToString());
                file.Add(priority);

                file.Save(path, System.Text.Encoding.Unicode);
            }
        }

        /// <summary>
        /// 判定結果ファイルを読み込む。
        /// </summary>
        private SpSecWsus ReadResultFile(string resultPath)
        {
            SpSecWsus result = new SpSecWsus();
            using (IniFile file = new IniFile())
            {
                file.Load(resultPath, System.Text.Encoding.Unicode);
                IniFileSection section = getRstSection(file, RST_SECTION_NAME);
                if (section == null)
                {
                    throw new KeyNotFoundException(RST_SECTION_NAME);
                }

                result.version = getRstKeyValue(section, RST_KEY_VERSION);
                result.code = int.Parse(getRstKeyValue(section, RST_KEY_CODE));
                result.messageId = "SEC-" + getRstKeyValue(section, RST_KEY_ERROR);
                for (int i = 1; section.ContainsKey(RST_KEY_MESSAGE + i.ToString("D3")); i++)
                {
                    result.message.Add(getRstKeyValue(section, RST_KEY_MESSAGE + i.ToString("D3")));
                }
                result.sus_client_id = getRstKeyValue(section, RST_KEY_SUS_CLIENT_ID);
                result.last_update_success_date = getRstKeyValue(section, RST_KEY_LAST_UPDATE_SUCCESS_DATE);

                // Patches are numbered 001, 002, ...; the first number without a KB id ends the list.
                for (int i = 1; section.ContainsKey(RST_KEY_KB_ARTICLE_ID + i.ToString("D3")); i++)
                {
                    string n = i.ToString("D3");
                    PatchInfo patch = new PatchInfo();
                    patch.kb_article_id = getRstKeyValue(section, RST_KEY_KB_ARTICLE_ID + n);
                    patch.category = getRstKeyValue(section, RST_KEY_CATEGORY + n);
                    patch.msrc_severity = getRstKeyValue(section, RST_KEY_MSRC_SEVERITY + n);
                    patch.kb_title = getRstKeyValue(section, RST_KEY_KB_TITLE + n);
                    result.PatchInfoList.Add(patch);
                }
            }
            return result;
        }

        /// <summary>
        /// 参照 WSUS サーバの設定をレジストリから取得する。
        /// </summary>
        private WsusSettingWUServer GetWsusSetting()
        {
            WsusSettingWUServer setting = new WsusSettingWUServer();
            setting.version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            try
            {
                setting.wu_server = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, REG_KEY_WINDOWS_UPDATE_POLICY, REG_VALUE_WU_SERVER, "");
                setting.code = 0;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                setting.code = 1;
                setting.MessageId = "SEC-1005";
            }
            return setting;
        }
    }
}
