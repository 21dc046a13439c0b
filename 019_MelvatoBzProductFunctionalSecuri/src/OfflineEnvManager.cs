/*
 * Builds and removes the offline agent's environment: registry values under the OfflineAgent key,
 * the Pref\Smart files and the virus-scan result files, all placed under a root folder one level
 * above the running executable. Initialize loads the config XML from the root's Env folder, writes
 * the registry, restores the device's saved Pref files and copies the online scan result in.
 * Terminate deletes the registry key and, if that key held a device ID, copies the offline result
 * back and moves Pref\Smart into PrefBackup\{deviceID}; it then moves trace files to a timestamped
 * backup folder. The methods share no fields and meet only through the registry and those folders.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;
using ProductCommon = Melvato.BzProduct.Functional.SecurityCheck.Offline.Common;
using XmlDef = Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml;


namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    class OfflineEnvManager
    {
        /// <summary>
        /// Relative Rst folder, joined under the online ProgramDataPath in getOnlineRstPath and
        /// under the offline root's ProgramData in getOfflineRstPath.
        /// </summary>
        private const string RST_PATH = @"Pref\Smart\Rst";
        /// <summary>
        /// Initialize copies the file with this online name into the offline Rst folder, while
        /// Terminate copies the _Offline-named file back, so each direction uses a different file
        /// name.
        /// </summary>
        private const string RST_FILE_SAVLASTSCAN_ONLINE = @"SpSecSavLastScan.rst";
        private const string RST_FILE_SAVLASTSCAN_OFFLINE = @"SpSecSavLastScan_Offline.rst";

        /// <summary>
        /// ウイルス対策ソフト診断を可能とする為の設定を行う。
        /// </summary>
        /// <param Name="deviceid">デバイスID</param>
        /// <param Name="assetNo">機器管理番号</param>
        /// <returns>true:初期化成功false:返送失敗</returns>
        public bool Initialize(string deviceid, string assetNo, string cultureName)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            string envPath = GetEnvPath();

            // 設定ファイルを読み込む
            XmlDef.LansaTraXml configXml;
            // When LoadConfigXml returns false, the method stops with false before any registry
            // value is written or any file is copied.
            if (!ProductCommon.OfflineXmlUtil.LoadConfigXml(envPath, out configXml))
            {
                NcLogger.Error(thisMethod, "設定ファイルが存在しません");
                return false;
            }


            // ユーザのプロキシ設定
            XmlDef.LansaTraXmlProxy userProxy = null;
            // A user proxy XML, when LoadUserProxyXml returns one, makes WriteRegistry use its
            // proxy instead of the config's; null keeps the config's proxy.
            XmlDef.LansaTraXml xml = ProductCommon.OfflineXmlUtil.LoadUserProxyXml(envPath);
            if (xml != null)
            {
                NcLogger.Trace(thisMethod, "ユーザのプロキシ設定が存在");
                userProxy = xml.Proxy;
            }

            // レジストリ設定
            WriteRegistry(deviceid, assetNo, configXml, userProxy, cultureName);

            // ID・ProgramData\PrefBackupの内容を既にPrefにコピー
            CopyLastPrefFile(deviceid);

            // オンライン版のウイルス対策ソフト診断結果ファイルをオフライン版にコピーする
            getOnlineRstFile();

            // Only the config load can make this method return false; the registry, Pref and
            // result steps report nothing back.
            return true;
        }

        /// <summary>
        /// VSCPオフラインが起動するために必要なレジストリ設定を作成する
        /// オフライン版AgentServiceの起動は行わず、事前にレジストリを置き換え、そのあとVSCPオフライン起動用途を想定
        /// オフライン版レジストリを書く処理が主な目的で、
        /// ウイルス対策ソフト診断の事前処理等はAgentServiceに任せる
        /// </summary>
        /// <returns>true:初期化成功false:返送失敗</returns>
        public bool InitializeRegistryOnly(string cultureName)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            NcLogger.Information(thisMethod, "InitializeRegistryOnly Start");

            string envPath = GetEnvPath();

            // 設定ファイルを読み込む
            XmlDef.LansaTraXml configXml;
            // The config and proxy loading is the same as in Initialize. The difference is that
            // device ID and asset number are written as empty strings, and no Pref or result files
            // are touched.
            if (!ProductCommon.OfflineXmlUtil.LoadConfigXml(envPath, out configXml))
            {
                NcLogger.Error(thisMethod, "設定ファイルが存在しません");
                return false;
            }
            // ユーザのプロキシ設定
            XmlDef.LansaTraXmlProxy userProxy = null;
            XmlDef.LansaTraXml xml = ProductCommon.OfflineXmlUtil.LoadUserProxyXml(envPath);
            if (xml != null)
            {
                NcLogger.Trace(thisMethod, "ユーザのプロキシ設定が存在");
                userProxy = xml.Proxy;
            }

            // レジストリ設定書き込み
            WriteRegistry("", "", configXml, userProxy, cultureName);

            // The empty DeviceID written here makes a later Terminate skip the result copy and
            // Pref backup, because that step depends on a non-empty DeviceID.
            NcLogger.Information(thisMethod, "InitializeRegistryOnly End");
            return true;
        }


        /// <summary>
        /// ウイルス対策ソフト診断の後処理を行う
        /// </summary>
        public void TerminateRegistryOnly(ref string deviceid)
        {
            // 終了時、オフライン版VSCPのレジストリからデバイス号機を取得し、レジストリを削除のみ行う
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            #region レジストリ情報の削除
            // レジストリ削除
            string offlineRegBase = GetOfflineAgentRegistryKey();

            // When the OfflineAgent key is missing, deviceid keeps the caller's value, which
            // Terminate passes in as empty so that it skips the result copy and Pref backup.
            if (RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, offlineRegBase))
            {

                // A failed DeviceID read only logs a warning; deviceid keeps its earlier value and
                // the key tree is still deleted below.
                try
                {
                    // デバイスIDを保持しておき
                    deviceid = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "DeviceID");
                }
                catch (Exception)
                {
                    NcLogger.Warning(thisMethod, "レジストリにDeviceIDが存在しない");
                }

                // 機器に依存する情報であるレジストリ情報を削除する（設定を引き継がないようにする）
                RegistryUtil.DeleteSubKeyTree(RegistryUtil.Hkey.HKLM, offlineRegBase);
            }
            else
            {
                NcLogger.Trace(thisMethod, "レジストリは存在しません(Offline)");
            }


            #endregion レジストリ情報の削除


        }

        /// <summary>
        /// ウイルス対策ソフト診断の後処理を行う
        /// </summary>
        public void Terminate()
        {
            // Stays empty unless TerminateRegistryOnly reads a DeviceID, and an empty value skips
            // the result copy and the Pref backup.
            string strDevice = string.Empty;
            // 終了時、オフライン版VSCPのレジストリからデバイス号機を取得し、レジストリを削除のみ行う
            TerminateRegistryOnly(ref strDevice);

            if (!string.IsNullOrEmpty(strDevice))
            {
                // オフライン版の診断結果をオンライン版に上書きする
                putOfflineRstFile();

                // 診断結果やPrefの退避
                BackupPrefFile(strDevice);
            }
            // Trace handling runs even when there is no device ID. The Trace folder is created
            // first so the file check below never meets a missing directory.
            string taretPath = GetOfflineRootPath();
            string traceFilesPath = Melvato.Util.FileUtil.JoinPathName(taretPath, @"ProgramData\Trace");
            if (!Directory.Exists(traceFilesPath))
            {
                Directory.CreateDirectory(traceFilesPath);
            }
            // ディレクトリ直下にファイルが存在する場合は、ディレクトリ直下のファイルを管理バックアップ用ディレクトリ配下に移動する
            if (Melvato.Util.FileUtil.ExistFilesInDirectory(traceFilesPath))
            {
                // 当該実行のバックアップを行うストレージディレクトリPath
                string backhupDestBasePath = string.Format(@"{0}\{1}_{2:yyyyMMddHHmmss}",
                                                            Melvato.Util.FileUtil.JoinPathName(taretPath, @"ProgramData\TraceBackup"),
                                                            strDevice,
                                                            DateTime.Now);
                // The backup folder is ProgramData\TraceBackup\{deviceID}_ followed by 14 digits
                // of local time in yyyyMMddHHmmss, e.g. D001_ plus those digits; with an empty
                // device ID the name starts with the underscore.
                Melvato.Util.FileUtil.CreateDirectory(backhupDestBasePath);

                // Directory.GetFiles lists only the top level, so only files directly in Trace are
                // moved and subfolders stay where they are.
                string[] pathFiles = Directory.GetFiles(traceFilesPath);
                string fileName = string.Empty;
                string destPath = string.Empty;

                foreach (string pathFile in pathFiles)
                {
                    fileName = Path.GetFileName(pathFile);
                    destPath = Melvato.Util.FileUtil.JoinPathName(backhupDestBasePath, fileName);
                    Melvato.Util.FileUtil.MoveFile(pathFile, destPath);
                }
            }
        }

        /// <summary>
        /// オンライン版レジストリがない場合オフライン版レジストリから複写する（BUG#102423 対応）
        /// </summary>
        public void WriteRegistryOfflineToOnline()
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            string offlineRegBase = GetOfflineAgentRegistryKey();
            // The target is the same key that GetAgentRegistryKey returns. Nothing is copied when
            // that key already exists, so existing online values are never overwritten.
            string onlineRegBase = string.Format(@"{0}\Agent", NcProperty.GetProperty("product.registry.basekey"));

            // オンライン版がない場合のみ
            if (!RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.HKLM, onlineRegBase))
            {
                NcLogger.Information(thisMethod, "オンライン版のレジストリがないためオフライン版から複写 開始");
                NcLogger.Trace(thisMethod, "onlineRegBase:{0}", onlineRegBase);
                NcLogger.Trace(thisMethod, "offlineRegBase:{0}", offlineRegBase);

                // Each value is read and written again with the registry kind it had under the
                // offline key.
                foreach (var key in RegistryUtil.ValueNames(RegistryUtil.Hkey.HKLM, offlineRegBase))
                {
                    // オフライン版からオンライン版へ複写
                    RegistryUtil.ValueKind kind = RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.HKLM, offlineRegBase, key);

                    object val = RegistryUtil.GetValue(RegistryUtil.Hkey.HKLM, offlineRegBase, key, null, kind);
                    // 鍵やパスワードはログに出力しない
                    object logVal = (key == "A1" || key == "A2" || key == "ProxyPassword") ? (object)"***" : val;
                    NcLogger.Trace(thisMethod, "key:{0}, kind:{1}, val:{2}", key, kind, logVal);

                    RegistryUtil.SetValue(RegistryUtil.Hkey.HKLM, onlineRegBase, key, val, kind);
                }
                NcLogger.Information(thisMethod, "オンライン版のレジストリがないためオフライン版から複写 終了");
            }
        }

        /// <summary>
        /// Reads the current user's Internet Settings ProxyServer string and picks a host and, if
        /// present, a port from it. Returns false when the read throws, when the value is null or
        /// empty, or when every entry names some other protocol.
        /// </summary>
        private bool getProxyServerSetting(ref string proxyServer, ref uint proxyPort)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            string proxyAddress = null;
            try
            {
                // IEの設定値取得
                proxyAddress = RegistryUtil.GetString(RegistryUtil.Hkey.HKCU, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings", "ProxyServer");
            }
            catch (Exception e)
            {
                NcLogger.Warning(e);
                return false;
            }

            if (proxyAddress == null || proxyAddress.Length == 0)
            {
                return false;
            }

            bool isSucceed = false;
            // Entries are separated by ';'. For "ftp=f:21;http=p:8080" the ftp entry is skipped
            // with a warning, and the http entry sets server p and port 8080.
            string[] proxyStrings = proxyAddress.Split(';');
            foreach (var tmpStr in proxyStrings)
            {
                string proxyStr = tmpStr.Trim();

                // '='が含まれているか。（１つのサーバに対して、複数プロトコルの設定が行われているかどうかの判定）
                int equalIndex = proxyStr.IndexOf("=");
                // ':'が含まれているかどうか（プロトコルとポートが指定されているかどうかの判定）
                int portIndex = proxyStr.IndexOf(":");
                // With no ':' the host runs to the end of the entry, and proxyPort is left as the
                // caller passed it.
                bool existsPort = true;
                // ':'が含まれていない場合
                if (-1 == portIndex)
                {
                    // 文字列の終端とみなす
                    portIndex = proxyStr.Length;
                    existsPort = false;
                }

                // プロトコル指定の場合は'='で区切る、HTTPの場合はサーバ名からスタート
                string proxyHost = proxyStr.Substring(equalIndex + 1, portIndex - (equalIndex + 1));
                // ポートの有無を確認して取得
                string proxyPortStr = null;
                if (existsPort)
                {
                    proxyPortStr = proxyStr.Substring(portIndex + 1);
                }

                if (-1 == equalIndex)
                {
                    // プロトコル指定なし
                    proxyServer = proxyHost;
                    if (proxyPortStr != null)
                    {
                        // A port that is not an unsigned integer makes uint.Parse throw, and this
                        // method does not catch it.
                        proxyPort = uint.Parse(proxyPortStr);
                    }
                    isSucceed = true;
                    // An entry without a protocol ends the search at once, so later entries are
                    // ignored.
                    break;
                }
                // httpプロトコルの場合
                else if (proxyStr.IndexOf("http") == 0)
                {
                    // An entry starting with "http" sets the result, but the loop goes on, so a
                    // later matching entry replaces this host and port.
                    proxyServer = proxyHost;
                    if (proxyPortStr != null)
                    {
                        proxyPort = uint.Parse(proxyPortStr);
                    }
                }
                else
                {
                    NcLogger.Warning(thisMethod, "IEのプロキシサーバー設定に、不明なプロトコルのサーバー設定が見つかりました：{0}", tmpStr);

                    // 不明プロトコルで取得しない
                    // 次のサーバーへ
                    continue;
                }
                isSucceed = true;
            }

            return isSucceed;
        }

        /// <summary>
        /// オフラインで必要なレジストリを作成する
        /// </summary>
        public void WriteRegistry(string deviceid, string assetNo, XmlDef.LansaTraXml configXml, XmlDef.LansaTraXmlProxy userProxy, string cultureName)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            // All values go under the HKLM OfflineAgent key. The three paths hang off the offline
            // root; for root X:\Offline, InstallPath is X:\Offline\Program Files.
            string offlineRegBase = GetOfflineAgentRegistryKey();
            string offlineRootPath = GetOfflineRootPath();


            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "InstallPath", Melvato.Util.FileUtil.JoinPathName(offlineRootPath, "Program Files"));
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "ProgramDataPath", Melvato.Util.FileUtil.JoinPathName(offlineRootPath, "ProgramData"));
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "ManagePath", Melvato.Util.FileUtil.JoinPathName(offlineRootPath, @"ProgramData", "Manage"));
            // Written as given, which is an empty string from InitializeRegistryOnly;
            // TerminateRegistryOnly reads it back, and Terminate treats empty as no device.
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "DeviceID", deviceid);

            // A1 and A2 come straight from the config. They are also the extra arguments to the
            // password encryption below, and they are masked in WriteRegistryOfflineToOnline's
            // log.
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "A1", configXml.Registry.A1);
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "A2", configXml.Registry.A2);
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "AssetNo", NullToEmpty(assetNo));

            XmlDef.LansaTraXmlProxy proxy = configXml.Proxy;

            // A loaded user proxy replaces all of the proxy values at once; they are never mixed
            // field by field with the config's values.
            if (userProxy != null)
            {
                proxy = userProxy;
            }

            RegistryUtil.SetDword(RegistryUtil.Hkey.HKLM, offlineRegBase, "UseProxy", (uint)proxy.UseProxy);
            RegistryUtil.SetDword(RegistryUtil.Hkey.HKLM, offlineRegBase, "UseIE", (uint)proxy.UseIE);
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "ProxyURL", NullToEmpty(proxy.ProxyURL));
            RegistryUtil.SetDword(RegistryUtil.Hkey.HKLM, offlineRegBase, "ProxyURLPort", (uint)proxy.ProxyURLPort);
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "ProxyUser", NullToEmpty(proxy.ProxyUser));

            // プロキシパスワード
            byte[] value = new byte[0];
            if (!string.IsNullOrEmpty(proxy.ProxyPassword))
            {
                // The configured password goes through NcCoding.DecryptString and is then
                // encrypted again with EncryptOfStringAes128 using A1 and A2. The resulting string
                // is stored as UTF-16 bytes, and an empty or null password stores a zero-length
                // binary value.
                string password = NcCoding.EncryptOfStringAes128(NcCoding.DecryptString(proxy.ProxyPassword), configXml.Registry.A1, configXml.Registry.A2);
                value = Encoding.Unicode.GetBytes(password);
            }
            RegistryUtil.SetBinary(RegistryUtil.Hkey.HKLM, offlineRegBase, "ProxyPassword", value);

            // 1 固定
            RegistryUtil.SetDword(RegistryUtil.Hkey.HKLM, offlineRegBase, "Offline", 1);

            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "ServerURL", NullToEmpty(configXml.Registry.ServerURL));

            // UseIE and UseProxy are read back from the registry rather than from proxy, so the
            // check below sees exactly what was just written.
            uint useIe = RegistryUtil.GetDword(RegistryUtil.Hkey.HKLM, offlineRegBase, "UseIE");
            uint useProxy = RegistryUtil.GetDword(RegistryUtil.Hkey.HKLM, offlineRegBase, "UseProxy");
            NcLogger.Information(thisMethod, "useIE={0}", useIe);
            NcLogger.Information(thisMethod, "useProxy={0}", useProxy);
            // When both are 1 and ProxyUtil.GetIESettings succeeds, its server and port overwrite
            // the ProxyURL and ProxyURLPort written above; on failure the configured values stay.
            if (1 == useIe && 1 == useProxy)
            {
                uint proxyPort = 0;
                string proxyServer = string.Empty;
                if (!ProxyUtil.GetIESettings(ref proxyServer, ref proxyPort))
                {
                    // プロキシ設定の取得で失敗
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "WriteRegistry() プロキシのアドレス or ポートが不正です.");
                }
                else
                {
                    NcLogger.Information(thisMethod, "proxyServer={0}", proxyServer);
                    NcLogger.Information(thisMethod, "proxyPort={0}", proxyPort);
                    RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "ProxyURL", NullToEmpty(proxyServer));
                    RegistryUtil.SetDword(RegistryUtil.Hkey.HKLM, offlineRegBase, "ProxyURLPort", proxyPort);
                }
            }

            // Written as received, without NullToEmpty, unlike the other string values from the
            // config or the caller.
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "Language", cultureName);    // BUG#122250 対応
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, offlineRegBase, "TenantLanguage", configXml.TenantLanguage);    // S3-#91376
        }

        /// <summary>
        /// Maps null to an empty string so optional values are written as empty strings.
        /// </summary>
        private string NullToEmpty(string value)
        {
            if (value != null)
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// 退避済みのPrefファイル(ProgramData\PrefBackup\{デバイスID})をオフライン版のPrefにコピーする
        /// </summary>
        private void CopyLastPrefFile(string deviceid)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            string offlineRootPath = GetOfflineRootPath();

            // The source is ProgramData\PrefBackup\{deviceid} under the offline root, the folder
            // BackupPrefFile filled at an earlier Terminate for this device; nothing is copied
            // when no backup exists.
            string prefBackupFilesDir2 = string.Format(@"{0}\{1}", Melvato.Util.FileUtil.JoinPathName(offlineRootPath, @"ProgramData\PrefBackup"), deviceid);

            // 退避ディレクトリが存在する場合
            if (Melvato.Util.FileUtil.ExistDirectory(prefBackupFilesDir2))
            {
                string prefDir = Melvato.Util.FileUtil.JoinPathName(offlineRootPath, @"ProgramData\Pref\Smart"); ;
                Melvato.Util.FileUtil.CreateDirectory(prefDir);

                // ディレクトリコピー
                try
                {
                    // A copy failure is only logged, so Initialize still goes on to the result
                    // file and returns true.
                    Melvato.Util.FileUtil.CopyDirectory(prefBackupFilesDir2, prefDir);
                }
                catch (Exception)
                {
                    NcLogger.Error(thisMethod, "結果ファイルのコピーでエラー");
                }
            }

        }

        /// <summary>
        /// オンライン版のウイルス対策ソフト診断結果ファイルをオフライン版にコピーする
        /// </summary>
        private void getOnlineRstFile()
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(thisMethod, "オンライン版の診断結果を取得します");
            // bRet becomes false when there is no online Rst path or no online result file. Both
            // cases create a file at the offline path instead of copying.
            bool bRet = true;

            //オンライン版ディレクトリ取得
            string onlineRstPath = getOnlineRstPath();
            string onlineSavlast = Melvato.Util.FileUtil.JoinPathName(onlineRstPath, RST_FILE_SAVLASTSCAN_ONLINE);
            NcLogger.Trace(thisMethod, "オンライン版のRstディレクトリ[{0}]", onlineRstPath);
            NcLogger.Trace(thisMethod, "オンライン版のウイルス対策ソフト診断結果ファイル[{0}]", onlineSavlast);

            //オンライン版がインストールされていない場合
            if (onlineRstPath.Equals(""))
            {
                NcLogger.Trace(thisMethod, "オンライン版がインストールされていません");
                bRet = false;
            }

            if (!Melvato.Util.FileUtil.ExistFile(onlineSavlast))
            {
                NcLogger.Trace(thisMethod, "オンライン版のウイルス対策ソフト診断結果ファイルが存在しません");
                bRet = false;
            }

            // オフライン版の診断結果格納ディレクトリ
            string offlineSavlast = Melvato.Util.FileUtil.JoinPathName(getOfflineRstPath(), RST_FILE_SAVLASTSCAN_ONLINE);

            if (!bRet)
            {
                Melvato.Util.FileUtil.CreateFile(offlineSavlast);
                NcLogger.Trace(thisMethod, "オンライン版の診断結果が取得できないためファイルを作成[{0}]", offlineSavlast);
                return;
            }

            Melvato.Util.FileUtil.CopyFile(onlineSavlast, offlineSavlast);
            NcLogger.Trace(thisMethod, "オンライン版の診断結果を取得しました[{0}]", offlineSavlast);
        }

        /// <summary>
        /// オフライン版のウイルス対策ソフト診断結果ファイルをオンライン版にコピーする
        /// </summary>
        private void putOfflineRstFile()
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(thisMethod, "オフライン版の診断結果をオンライン版へコピーします");

            //オフライン版ディレクトリ取得
            string offlineSavlast = Melvato.Util.FileUtil.JoinPathName(getOfflineRstPath(), RST_FILE_SAVLASTSCAN_OFFLINE);
            NcLogger.Trace(thisMethod, "オフライン版のウイルス対策ソフト診断結果ファイル[{0}]", offlineSavlast);

            //オンライン版ディレクトリ取得
            string onlineRstPath = getOnlineRstPath();
            string onlineSavlast = Melvato.Util.FileUtil.JoinPathName(onlineRstPath, RST_FILE_SAVLASTSCAN_OFFLINE);
            NcLogger.Trace(thisMethod, "オンライン版のRstディレクトリ[{0}]", onlineRstPath);
            NcLogger.Trace(thisMethod, "オンライン版のウイルス対策ソフト診断結果ファイル(コピー先)[{0}]", onlineSavlast);

            //オンライン版がインストールされていない場合
            if (onlineRstPath.Equals(""))
            {
                NcLogger.Trace(thisMethod, "オンライン版がインストールされていません");
                // Without an online install, nothing is copied and no offline file is created.
                return;
            }

            // ウイルス対策ソフト診断結果ファイルがない場合
            if (!Melvato.Util.FileUtil.ExistFile(offlineSavlast))
            {
                // A missing offline result is created first, so the copy below always has a source
                // file.
                Melvato.Util.FileUtil.CreateFile(offlineSavlast);
                NcLogger.Trace(thisMethod, "ウイルス対策ソフト診断結果ファイル(オフライン)が存在しないため作成[{0}]", offlineSavlast);
            }

            //overwrite
            Melvato.Util.FileUtil.CopyFile(offlineSavlast, onlineSavlast);
            NcLogger.Trace(thisMethod, "オフライン版の診断結果をコピーしました[{0}]", onlineSavlast);
        }

        /// <summary>
        /// オフライン版のPref\Smart以下をProgramData\PrefBackup\{デバイスID}へ退避する
        /// </summary>
        private void BackupPrefFile(string deviceid)
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();

            string targetPath = GetOfflineRootPath();
            string prefSmartFilesDir = Melvato.Util.FileUtil.JoinPathName(targetPath, @"ProgramData\Pref\Smart");
            // Pref\Smartディレクトリが存在する場合
            if (Melvato.Util.FileUtil.ExistDirectory(prefSmartFilesDir))
            {
                // Any earlier backup for the same device is deleted first so the move target does
                // not exist. Then Pref\Smart is moved as a whole into PrefBackup\{deviceid}.
                string prefBackupFilesDir = string.Format(@"{0}\{1}", Melvato.Util.FileUtil.JoinPathName(targetPath, @"ProgramData\PrefBackup"), deviceid);
                try
                {
                    if (Melvato.Util.FileUtil.ExistDirectory(prefBackupFilesDir))
                    {
                        DeleteDirectory(prefBackupFilesDir);
                    }
                    Melvato.Util.FileUtil.CreateDirectory(Melvato.Util.FileUtil.JoinPathName(targetPath, @"ProgramData\PrefBackup"));
                    Melvato.Util.FileUtil.MoveDirectory(prefSmartFilesDir, prefBackupFilesDir);
                }
                catch (Exception e)
                {
                    // Any failure in the delete, create or move is logged, and Pref\Smart is then
                    // deleted, so the next Initialize starts from whatever PrefBackup holds.
                    NcLogger.Error(thisMethod, "Pref\\Smart以下の結果ファイルの移動でエラー");
                    NcLogger.WriteException(e);
                    // 一度削除してしまう
                    DeleteDirectory(prefSmartFilesDir);
                }
            }
        }

        /// <summary>
        /// Tries the library delete first and, if it throws, falls back to ClearDirectory. A second
        /// failure is only logged, so callers never see an exception from here.
        /// </summary>
        private void DeleteDirectory(string dir)
        {
            try
            {
                Melvato.Util.FileUtil.DeleteDirectory(dir);
            }
            catch (Exception)
            {
                try
                {
                    ClearDirectory(dir);
                }
                catch (Exception e)
                {
                    NcLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Deletes depth-first: the files, then each subfolder recursively, then the folder itself,
        /// which is empty by then. Any failure throws back to DeleteDirectory, which logs it.
        /// </summary>
        private void ClearDirectory(string dir)
        {
            string[] pathFiles = Directory.GetFiles(dir);
            foreach (string pathFile in pathFiles)
            {
                Melvato.Util.FileUtil.DeleteFile(pathFile);
            }
            string[] pathDirs = Directory.GetDirectories(dir);
            foreach (string pathDir in pathDirs)
            {
                ClearDirectory(pathDir);
            }
            Directory.Delete(dir);
        }

        #region Path情報取得
        /// <summary>
        /// 実行環境のオフライン版環境情報格納パスを取得
        /// 以下のパスを返却する
        /// {VSCPオフライン}\Env
        /// </summary>
        private string GetEnvPath()
        {
            // Env under the offline root is the folder passed to LoadConfigXml and
            // LoadUserProxyXml.
            String offlineRootPath = GetOfflineRootPath();

            // Envフォルダの情報を取得
            return Melvato.Util.FileUtil.JoinPathName(offlineRootPath, "Env");
        }

        /// <summary>
        /// オフライン版ベースディレクトリのパスを取得
        /// 以下のパスを返却する
        /// {VSCPオフライン}
        /// </summary>
        private string GetOfflineRootPath()
        {
            // The offline root is the parent of this program's folder. For X:\Offline\Program
            // Files\LansaTraSupport.exe the root is X:\Offline. Env, ProgramData, Trace and
            // the InstallPath value all hang off it, so the exe must stay one level below the
            // root.
            string strBasePath = Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName());
            return Directory.GetParent(strBasePath).FullName;
        }

        /// <summary>
        /// オンライン版AgentのレジストリキーRootパスを取得
        /// 以下のパスを返却する
        /// {VSCPオフライン基準キー}\Agent
        /// </summary>
        private string GetAgentRegistryKey()
        {
            // Builds the same key that WriteRegistryOfflineToOnline builds inline as its online
            // target.
            return string.Format(@"{0}\Agent", NcProperty.GetProperty("product.registry.basekey"));
        }

        /// <summary>
        /// オフライン版AgentのレジストリのRootパスを取得
        /// 以下のパスを返却する
        /// {VSCPオフライン基準レジストリ}\OfflineAgent
        /// </summary>
        private string GetOfflineAgentRegistryKey()
        {
            // Every offline registry value in this class is written, read and deleted under this
            // key.
            return string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey"));
        }


        /// <summary>
        /// オンライン版ウイルス対策ソフト診断結果格納パスを取得
        /// 以下のパスを返却する
        /// {診断結果格納パス}\Pref\Smart\Rst
        /// </summary>
        private string getOnlineRstPath()
        {
            // The key read here is the base key plus the SecurityHelper component name, not the
            // OfflineAgent key.
            string offlineAgentRegKey = string.Format(@"{0}\{1}", NcProperty.GetProperty("product.registry.basekey"), NcManager.GetComponentName(NcComponent.SecurityHelper));

            //ProgramDataPath情報取得
            string onlineProgramDataPath = "";
            if (RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, offlineAgentRegKey, "ProgramDataPath"))
            {
                onlineProgramDataPath = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, offlineAgentRegKey, "ProgramDataPath");
            }

            // 診断結果格納パス情報を取得
            string onlineRstPath = Melvato.Util.FileUtil.JoinPathName(onlineProgramDataPath, RST_PATH);

            //ProgramDataPathがない（オンライン版がインストールされていない）場合には空文字を返却
            if (onlineProgramDataPath.Equals(""))
            {
                // An empty ProgramDataPath returns "" instead of the joined path; an installed
                // D:\Data gives D:\Data\Pref\Smart\Rst.
                return "";
            }

            return onlineRstPath;
        }


        /// <summary>
        /// オフライン版ウイルス対策ソフト診断結果格納パスを取得
        /// 以下のパスを返却する
        /// {VSCPオフライン}\ProgramData\Pref\Smart\Rst
        /// </summary>
        private string getOfflineRstPath()
        {
            string offlineRootPath = GetOfflineRootPath();

            //現環境にオフライン版診断結果ファイル格納パスが存在しない場合は作成
            string offlineRstPath = Melvato.Util.FileUtil.JoinPathName(offlineRootPath, @"ProgramData", RST_PATH);
            // Creates the Rst folder when it is missing, so both result-file copies can write into
            // it.
            if (!Melvato.Util.FileUtil.ExistDirectory(offlineRstPath))
            {
                Melvato.Util.FileUtil.CreateDirectory(offlineRstPath);
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "オフライン版のRstディレクトリが存在しないため作成[{0}]", offlineRstPath);
            }
            return offlineRstPath;
        }
        #endregion Path情報取得
    }
}
