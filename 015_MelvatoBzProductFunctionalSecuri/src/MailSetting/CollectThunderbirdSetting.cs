/*
 * Detects an installed Thunderbird from the HKLM registry and records its install state, file
 * version and selected mail-security settings into the shared inventory XML. ThunderbirdCollecter
 * runs a fixed chain: it reads Currentversion, builds that version's Main key, confirms Install
 * Directory, reads PathToExe, then reads the executable's file version. If any link in that chain
 * is missing it returns false and leaves the XML untouched. Once the version is known, it writes
 * Installed and MailSoftVersion. Only versions accepted by DefaultMailCollector.CheckTargetVersion
 * go on to profile inspection through a ThunderbirdProfileAccessor, which writes results only for
 * the checks the MailPolicy enables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Microsoft.Win32;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.MailSetting
{
    internal class CollectThunderbirdSetting : ThunderbirdProfileAccessor
    {
        /// <summary>
        /// Inventory being filled; its MailerSetting is written by ThunderbirdCollecter and its
        /// DefaultMailSoft is read back by CheckTargetVersion.
        /// </summary>
        private InventryXml resultXml;
        private const string REG_KEY_MOZILLA_THUNDERBIRD = @"SOFTWARE\Mozilla\Mozilla Thunderbird";
        /// <summary>
        /// Filled with the Currentversion value, so a value V gives SOFTWARE\Mozilla\Mozilla
        /// Thunderbird\V\Main, the key that holds Install Directory and PathToExe.
        /// </summary>
        private const string REG_KEY_MOZILLA_THUNDERBIRD_MAIN = @"SOFTWARE\Mozilla\Mozilla Thunderbird\{0}\Main";
        private const string REG_ENTRY_CURRENTVERSION = @"Currentversion";
        private const string REG_ENTRY_INSTALL_DIR = @"Install Directory";
        private const string REG_ENTRY_PATH_TO_EXE = @"PathToExe";
        private const string FILE_VERSION_FORMAT = @"{0}.{1}.{2}.{3}";
        public CollectThunderbirdSetting(InventryXml xml)
        {
            this.resultXml = xml;

            // Makes MailerSetting non-null so ThunderbirdCollecter and CheckTargetVersion can use
            // it without checks; an existing object is kept, not replaced.
            if (this.resultXml.MailerSetting == null)
            {
                this.resultXml.MailerSetting = new MailerSetting();
            }
        }

        /// <summary>
        /// Returns false only when Thunderbird cannot be located, that is when a registry value or
        /// the executable's version is missing. Once the version is known every path returns true,
        /// including an unsupported version, a missing profile directory and no account. The early
        /// returns skip the end trace.
        /// </summary>
        public bool ThunderbirdCollecter(MailPolicy mailPolicy)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            //  開始ログの記録
            NcLogger.Trace(mb, "ThunderbirdCollecter start");
            string currentVersion = GetCurrentVersion();
            if (currentVersion == null)
            {
                NcLogger.Trace(mb, "カレントバージョンの取得に失敗");
                return false;
            }

            string mainKey = string.Format(REG_KEY_MOZILLA_THUNDERBIRD_MAIN, currentVersion);
            // The Install Directory value is only checked for presence; its content is discarded,
            // and the executable path comes from PathToExe instead.
            if (GetIsInstalled(mainKey) == null)
            {
                NcLogger.Trace(mb, "インストールディレクトリの取得に失敗");
                return false;
            }

            string thunderbirdPath = GetMailerPath(mainKey);
            if (string.IsNullOrEmpty(thunderbirdPath))
            {
                NcLogger.Trace(mb, "モジュールパスの取得に失敗");
                return false;
            }

            string mailSoftVersion = GetMailerVersion(thunderbirdPath);
            if (String.IsNullOrEmpty(mailSoftVersion))
            {
                NcLogger.Trace(mb, "モジュールバージョンの取得に失敗");
                return false;
            }
            // ここまで来たら一応インストールされていたと判断          
            this.resultXml.MailerSetting.Installed = true;
            this.resultXml.MailerSetting.MailSoftVersion = mailSoftVersion; 

            // Installed and MailSoftVersion are recorded before this check, so an unsupported
            // Thunderbird still appears as installed with its version.
            if (!CheckTargetVersion(mailSoftVersion))
            {
                NcLogger.Trace(mb, "チェック対象外のThunderbirdです");
                
                return true;
            }
            // A separate accessor is created here and disposed when the block ends, including on
            // the early returns inside it.
            using (var accessor = new ThunderbirdProfileAccessor())
            {
                try
                {
                    // A DirectoryNotFoundException here means there is no profile directory; it is
                    // recorded as ThunderbirdProfiles = false and still counted as a successful
                    // collection.
                    accessor.ThunderbirdInit();
                }
                catch (DirectoryNotFoundException)
                {
                    NcLogger.Information(mb, "Thunderbirdのプロファイルディレクトリが存在しない(Thunderbirdが1度も起動されていない可能性がある)");
                    this.resultXml.MailerSetting.ThunderbirdProfiles = false;
                    return true;
                }

                // A null session store only sets the failure flag; collection continues and the
                // later checks still run.
                if (accessor.sessionAccessor == null)
                {
                    //セッションストア読み込みエラー    
                    resultXml.MailerSetting.MailSettingFailGetPreview = true;
                }

                this.resultXml.MailerSetting.ThunderbirdProfiles = true;

                // Without an account no policy-driven setting is collected, so those XML fields
                // keep whatever values they held before.
                if (accessor.GetAccountSetting())
                {
                    this.resultXml.MailerSetting.AccountSetting = true;
                }
                else
                {
                    this.resultXml.MailerSetting.AccountSetting = false;
                    NcLogger.Trace(mb, "アカウント設定なし");
                    return true;
                }

                if (mailPolicy.bEnablePreview)
                {
                    // The stored flag is the negation of what GetPreviewSetting returns.
                    this.resultXml.MailerSetting.MailSettingPreview = !accessor.GetPreviewSetting();
                }

                if (mailPolicy.bEnableSendHTML)
                {
                    this.resultXml.MailerSetting.MailSettingSendHTML = accessor.GetSendHtmlSetting();
                }

                if (mailPolicy.bEnableReadHTML)
                {
                    this.resultXml.MailerSetting.MailSettingReadHTML = accessor.GetReadHtmlSetting();
                }

                if (mailPolicy.bServerSetting)
                {
                    List<ReceiveServerSettingResult> receiveServerResult = new List<ReceiveServerSettingResult>();
                    List<SendServerSettingResult> sendServerResult = new List<SendServerSettingResult>();
                    // The pre-built lists are overwritten by the out parameters. The XML server
                    // lists are replaced only when GetServerSetting reports success; otherwise
                    // they stay as they were.
                    if (accessor.GetServerSetting(out receiveServerResult, out sendServerResult))
                    {
                        resultXml.MailerSetting.ReceiveServerSetting = receiveServerResult;
                        resultXml.MailerSetting.SendServerSetting = sendServerResult;
                    }
                }

                if (mailPolicy.bEnableServerConnectPassSave)
                {
                    // Receives the same dotted version string that was stored in MailSoftVersion.
                    this.resultXml.MailerSetting.ServerConnectionPasswordNotSave = accessor.GetServerConnectPassSave(mailSoftVersion);
                }
            }
            //  終了ログの記録
            NcLogger.Trace(mb, "ThunderbirdCollecter end");
            return true;
        }

        private static string GetCurrentVersion()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "GetCurrentVersion start");
            return GetThunderbirdRegistryValue(REG_KEY_MOZILLA_THUNDERBIRD, REG_ENTRY_CURRENTVERSION);
        }
        private static string GetIsInstalled(string Key)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "GetIsInstalled start");
            return GetThunderbirdRegistryValue(Key, REG_ENTRY_INSTALL_DIR);
        }
        private static string GetMailerPath(string Key)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "GetMailerPath start");
            return GetThunderbirdRegistryValue(Key, REG_ENTRY_PATH_TO_EXE);
        }
        /// <summary>
        /// Reads a string from HKLM, trying the 64-bit registry view first on 64-bit Windows and
        /// falling back to RegistryUtil when that attempt yields nothing or throws. Each attempt
        /// first checks that the key and value exist. It returns null rather than an empty string
        /// when nothing non-empty was found. The finally block logs key, name and result on every
        /// exit, including the early 64-bit return.
        /// </summary>
        private static string GetThunderbirdRegistryValue(string key, string name)
        {
            var mb = MethodInfo.GetCurrentMethod();
            var value = string.Empty;

            try
            {

                //  64ビットキーからデータを取得
                if (Melvato.Util.OsInformation.Is64BitOS())
                {
                    // Any exception from the 64-bit attempt is swallowed without logging so that
                    // the fallback still runs; exceptions in the fallback are logged as warnings.
                    try
                    {
                        // HKEY_LOCAL_MACHINEキー取得前に、
                        // 対象key が存在するか、ユーザーがアクセスする権限を持っているか確認する
                        if (RegistryUtilEx.HasKeyAndNamex64(Registry.LocalMachine, key, name))
                        {
                            value = Registry64Util.GetString(Registry.LocalMachine, key, name);
                            if (!string.IsNullOrEmpty(value))
                            {
                                return value;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                //3.64bit OSで64bit環境から取得できなかった場合 または 64bit OSで32bitアプリが更新したとき もしくは 32bit OSだったとき
                try
                {
                    // 対象key が存在するか、ユーザーがアクセスする権限を持っているか確認する
                    if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, key, name))
                    {
                        value = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, key, name);
                    }
                }
                catch (Exception e)
                {
                    NcLogger.Warning(e);
                }

                // Turns empty into null, which the callers test for.
                return string.IsNullOrEmpty(value) ? null : value;
            }
            finally
            {
                Melvato.Common.NcLogger.Information(mb,
                    "GetThunderbirdRegistryValue() key:{0}, name:{1}, result:{2}",
                    key, name, value);
            }
        }

        /// <summary>
        /// Returns null when the file does not exist; the end trace is logged only on that path.
        /// </summary>
        private static string GetMailerVersion(string path)
        {
            var mb = MethodInfo.GetCurrentMethod();
            NcLogger.Trace(mb, "GetMailerVersion start");

            if (FileUtil.Exists(path))
            {
                FileVersionInfo version = FileVersionInfo.GetVersionInfo(path);

                return string.Format(FILE_VERSION_FORMAT, version.FileMajorPart, version.FileMinorPart, version.FileBuildPart, version.FilePrivatePart);
            }

            NcLogger.Trace(mb, "GetMailerVersion end");
            return null;
        }

        /// <summary>
        /// Passes DefaultMailCollector the DefaultMailSoft already stored on the inventory, so the
        /// result depends on what was collected into MailerSetting before this call.
        /// </summary>
        private bool CheckTargetVersion(string version)
        {
            var mailCollector = new DefaultMailCollector();
            return mailCollector.CheckTargetVersion(resultXml.MailerSetting.DefaultMailSoft, version);
        }
    }
}
