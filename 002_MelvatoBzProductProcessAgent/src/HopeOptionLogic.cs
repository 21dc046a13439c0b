/*
 * Downloads the agent's business-policy files and records their versions in HKLM under
 * NcEnvironment.AppBaseRegistryKey. It also keeps the monitoring executable running and writes
 * machine-specific registry values into the server's asset extension records. BusinessPolicyAction
 * sends reference ID 10 to DownloadBusinessPolicy(mfsData), which checks the common policy and
 * then the local policy, and deletes the function-state entry only after the local step succeeds.
 * Every download path that receives a new file sets the static isPolicyDownloaded flag. Only
 * RestartMonitoringProcess clears that flag, so it must run after the downloads for the monitor to
 * pick up new files. SyncAssetIdToPcName separately updates the asset number when it no longer
 * matches the value generated for this computer.
 */
using System;
using System.Reflection;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Common;
using static Melvato.BzProduct.Common.Alert;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.BzProduct.Functional.ServerInterface.Environment;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// All members are static, so isPolicyDownloaded and the registry keys are shared by every
    /// caller in the process.
    /// </summary>
    public class HopeOptionLogic
    {
        /// <summary>
        /// 機器固有情報のレジストリプロパティ
        /// </summary>
        static string KEY_SITE_VALUE = "SiteValue";
        /// <summary>
        /// These four names serve both as registry value names read in UpdOrInsAssetInfo and as
        /// AssetKey values on the server records. Renaming one changes both the registry lookup and
        /// which existing server record is matched.
        /// </summary>
        static string KEY_SYSTEM_VALUE = "SystemValue";
        static string KEY_ROLE_VALUE = "RoleValue";
        static string KEY_SERVER_VALUE = "ServerValue";

        /// <summary>
        /// 業務ポリシーのレジストリ設定項目
        /// </summary>
        static string KEY_BUSINESS_POLICY_COMMON_VERSION = "BusinessPolicyCommonVersion";
        /// <summary>
        /// Both version values live in HKLM under NcEnvironment.AppBaseRegistryKey. The Get methods
        /// return an empty string when they cannot be read, and that empty string is then passed on
        /// as the current version.
        /// </summary>
        static string KEY_BUSINESS_POLICY_LOCAL_VERSION = "BusinessPolicyLocalVersion";


        /// <summary>
        /// Resolved through MakeProgramFilePath for the running check and for launching.
        /// StopMonitoringProcess terminates by the name without ".exe".
        /// </summary>
        static string MONITORING_PROCESS_NAME = "MonitorWork.exe";

        /// <summary>
        /// ポリシーファイルがダウンロードされたか
        /// </summary>
        static bool isPolicyDownloaded = false;

        #region 業務ポリシー処理
        /// <summary>
        /// 業務ポリシー処理
        /// </summary>
        /// <param name="mfsData"></param>
        public static void BusinessPolicyAction(McFunctionStateResponseData mfsData)
        {
            // Every exception is caught here, so a failed download is only logged, and the bool
            // returned by DownloadBusinessPolicy is discarded.
            try
            {
                // 外部実行IDにより処理の分岐を行う
                int refId = mfsData.ReferencesId;
                // Only reference ID 10 is handled; any other ID is logged as an error and nothing
                // is downloaded.
                if (refId == 10)
                {
                    // 業務ポリシーダウンロード実行
                    DownloadBusinessPolicy(mfsData);
                }
                else
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "BusinessPolicyAction() 想定しない外部実行IDが指定されました。ID = {0}", mfsData.ReferencesId);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "BusinessPolicyAction() 業務ポリシー処理実行中に例外が発生。例外：{0}", ex.Message);
            }
        }

        /// <summary>
        /// 業務ポリシーダウンロード処理
        /// </summary>
        /// <param name="mfsData"></param>
        /// <returns></returns>
        static bool DownloadBusinessPolicy(McFunctionStateResponseData mfsData)
        {
            MethodBase call = MethodBase.GetCurrentMethod();

            // FcInformation is only logged. The local version passed to the download comes from
            // the registry, not from mfsData.
            NcLogger.Trace(call, "機能状態管理の業務ポリシーバージョン = {0}", mfsData.FcInformation);

            // 1. 共通の業務ポリシーをダウンロード
            DownloadCommonBusinessPolicyIfUpdated();
            // 2. ローカルの業務ポリシーをダウンロード
            String localPolicyVersion;
            Boolean localPolicyIsDownloaded;
            // The common step's outcome is not returned, so only this local result decides the
            // return value and whether the function-state entry is deleted. Here the registry
            // version is passed with false, while the missing-file path passes an empty version
            // with true.
            bool result = BPFileControl.DownloadLocalBusinessPolicy(GetLocalBusinessPolicyVersion(), false, out localPolicyIsDownloaded, out localPolicyVersion);

            // 業務ポリシーが正常にダウンロードできている場合、機能状態管理テーブルを削除
            if (result)
            {
                // The version is saved only when a file actually arrived. A successful call that
                // downloads nothing leaves the flag and the registry unchanged.
                if (localPolicyIsDownloaded)
                {
                    // 業務ポリシーファイルがダウンロードされた場合には、MonitorWorkプロセスを再起動するためフラグをオンにする
                    isPolicyDownloaded = true;
                    // ローカル業務ポリシーのバージョンを更新する
                    SaveLocalBusinessPolicyVersion(localPolicyVersion);
                }

                // 機能状態テーブルの削除
                EnvironmentIF ifObj = new EnvironmentIF();
                // Reached only when the local download succeeded, so after a failure the
                // function-state entry is left in place.
                BzResponse responseData = ifObj.DelMcFunctionState(1810, 10);
                // ResourceNotFound counts as success, because an entry that is already absent
                // needs no deletion. Any other error returns false, but the flag and the saved
                // version from above are not rolled back.
                if (responseData.IsError() && responseData.DetailStatusCode != HttpStatusCode.ResourceNotFound)
                {
                    NcLogger.Error(call, "DownloadBusinessPolicy() 機能状態テーブルの削除に失敗しました");
                    return false;
                }
            }
            // False here means the local download failed and the deletion was skipped.
            return result;
        }

        /// <summary>
        /// 業務ポリシーダウンロード
        /// </summary>
        public static void DownloadBusinessPolicy()
        {
            // Unlike the mfsData overload, this one downloads the local policy only when its file
            // is missing and never touches the function-state table. Exceptions from either step,
            // including registry write failures, are logged here.
            try
            {
                // 共通の業務ポリシーをダウンロード
                DownloadCommonBusinessPolicyIfUpdated();

                // ローカルの業務ポリシーをダウンロード
                DownloadLocalBusinessPolicyIfNotExist();
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
            }
        }

        static void DownloadCommonBusinessPolicyIfUpdated()
        {
            MethodBase call = MethodBase.GetCurrentMethod();

            // 共通の業務ポリシーファイルについて、すでにファイルが存在している場合はそのポリシーファイルのバージョンを使用して、ダウンロードの必要可否を判定する
            string policyVer;
            // When the common file is missing, an empty version is passed instead of the registry
            // value, so a version recorded for a file that no longer exists is not used.
            if (BPFileControl.IsExistCommonBusinessPolicyFile())
            {
                policyVer = GetCommonBusinessPolicyVersion();
            }
            else
            {
                policyVer = string.Empty;
            }
            string version;
            Boolean isDownloaded;
            // A false result is not reported to callers; DownloadBusinessPolicy(mfsData) goes on
            // to the local policy either way.
            bool result = BPFileControl.DownloadCommonBusinessPolicy(policyVer, false, out isDownloaded, out version);
            if (result)
            {
                // The flag is set before the version is saved. If SaveCommonBusinessPolicyVersion
                // throws, the restart still happens, but the registry keeps the old version.
                if (isDownloaded)
                {
                    // 業務ポリシーファイルがダウンロードされた場合にはMonitorWorkプロセスを再起動するため、フラグをオンにする
                    isPolicyDownloaded = true;
                    // 共通の業務ポリシーのバージョンを更新する
                    SaveCommonBusinessPolicyVersion(version);
                }
            }
        }

        static void DownloadLocalBusinessPolicyIfNotExist()
        {
            MethodBase call = MethodBase.GetCurrentMethod();

            // ローカルの業務ポリシーファイルがない場合のみダウンロードを行う
            // ※ローカルの業務ポリシーについてはすでにファイルが存在している場合は、ダウンロードを行わない動作のため
            if (!BPFileControl.IsExistLocalBusinessPolicyFile())
            {
                NcLogger.Information(call, "業務ポリシー（テナント固有）が存在しないため、ダウンロードを実行");
                String version;
                Boolean isDownloaded;
                // An empty version with true is passed here, while the mfsData path passes the
                // registry version with false.
                bool result = BPFileControl.DownloadLocalBusinessPolicy("", true, out isDownloaded, out version);
                if (result)
                {
                    if (isDownloaded)
                    {
                        // 業務ポリシーファイルがダウンロードされた場合にはMonitorWorkプロセスを再起動するため、フラグをオンにする
                        isPolicyDownloaded = true;
                        // ローカルの業務ポリシーバージョンを更新する
                        SaveLocalBusinessPolicyVersion(version);
                    }
                }
            }
        }

        /// <summary>
        /// 共通の業務ポリシーバージョン番号の取得
        /// </summary>
        /// <returns></returns>
        public static string GetCommonBusinessPolicyVersion()
        {
            try
            {
                // Any exception, such as a missing key or value, is turned into an empty string by
                // the catch below.
                return RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, KEY_BUSINESS_POLICY_COMMON_VERSION);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 共通の業務ポリシーバージョン番号の保存
        /// </summary>
        /// <param name="version"></param>
        public static void SaveCommonBusinessPolicyVersion(string version)
        {
            // Unlike the getters, the savers catch nothing. A write failure propagates to the
            // download method's caller, which is BusinessPolicyAction or the parameterless
            // DownloadBusinessPolicy; both of those log it.
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, KEY_BUSINESS_POLICY_COMMON_VERSION, version);
        }

        /// <summary>
        /// ローカルの業務ポリシーバージョン番号の取得
        /// </summary>
        /// <returns></returns>
        public static string GetLocalBusinessPolicyVersion()
        {
            try
            {
                return RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, KEY_BUSINESS_POLICY_LOCAL_VERSION);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// ローカルの業務ポリシーバージョン番号の保存
        /// </summary>
        /// <param name="version"></param>
        public static void SaveLocalBusinessPolicyVersion(string version)
        {
            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, KEY_BUSINESS_POLICY_LOCAL_VERSION, version);
        }
        #endregion

        /// <summary>
        /// MonitorWorkプロセスの再起動
        /// </summary>
        public static void RestartMonitoringProcess()
        {
            MethodBase call = MethodBase.GetCurrentMethod();

            // 業務ポリシーファイルがダウンロードされている場合のみ実行
            if (isPolicyDownloaded)
            {
                NcLogger.Information(call, "業務ポリシーがダウンロードされているため、MonitorWork.exeを再起動します。");
                // 再度業務ポリシーファイル配置がなされるまでは、プロセス再起動を行わないようにフラグを戻す
                isPolicyDownloaded = false;
                // プロセスを停止
                StopMonitoringProcess();

                // プロセスを開始
                RunMonitoringProcess();
            }
        }
        /// <summary>
        /// MonitorWorkプロセスの開始
        /// </summary>
        public static void StartMonitoringProcess()
        {
            MethodBase call = MethodBase.GetCurrentMethod();

            // プロセスを開始
            if (!ProcessUtil.IsExists(NcEnvironment.MakeProgramFilePath(MONITORING_PROCESS_NAME), StringComparison.OrdinalIgnoreCase))
            {
                // 監視プロセスがおかしくなった時の救済処理
                NcLogger.Information(call, "MonitorWork.exeが起動されていないため、起動します。");
                RunMonitoringProcess();
            }
        }
        /// <summary>
        /// MonitorWorkプロセスの停止
        /// </summary>
        public static void StopMonitoringProcess()
        {
            MethodBase call = MethodBase.GetCurrentMethod();

            // プロセスが起動している場合のみ
            if (ProcessUtil.IsExists(NcEnvironment.MakeProgramFilePath(MONITORING_PROCESS_NAME), StringComparison.OrdinalIgnoreCase))
            {
                // プロセスを停止
                NcLogger.Information(call, "MonitorWork.exeを終了します。");
                // The process is closed by name without the extension, and the 500 ms sleep gives
                // it time to exit before RestartMonitoringProcess launches a new instance.
                ProcessUtil.TerminateByWMClose(null, "MonitorWork");
                System.Threading.Thread.Sleep(500);
            }
        }

        static void RunMonitoringProcess()
        {
            MethodBase call = MethodBase.GetCurrentMethod();

            string path = NcEnvironment.MakeProgramFilePath(MONITORING_PROCESS_NAME);

            try
            {
                // Launch failures are logged and swallowed, so StartMonitoringProcess and
                // RestartMonitoringProcess never see an exception from here.
                ProcessUtil.RunShellExecute(path, null, true);
            }
            catch (Exception exp)
            {
                NcLogger.WriteException("MonitorWork.exeを起動できませんでした。", exp);
            }
        }

        /// <summary>
        /// 資産拡張情報（機器固有情報）に登録もしくは更新を行う
        /// </summary>
        internal static void UpdOrInsAssetInfo()
        {
            MethodBase call = MethodBase.GetCurrentMethod();

            NcLogger.Trace(call, "UpdOrInsAssetInfo 処理を開始。");

            // 機器固有情報のレジストリ位置の取得
            string hive = NcPolicy.GetAttributeValue("/Hope/Agent/AssetInfoExRegistry", "Hive");
            string key = NcPolicy.GetAttributeValue("/Hope/Agent/AssetInfoExRegistry", "Key");

            // These defaults never reach the server. All four reads must succeed, because either
            // not-found exception returns before any server call.
            uint siteValue = 0;
            uint systemValue = 0;
            string roleValue = "";
            string serverValue = "";

            try
            {
                // When the process runs under WOW64, the reads go through Registry64Util with a
                // .NET RegistryKey root instead of RegistryUtil's Hkey enum. Both branches read
                // the same four values from the same hive and key.
                if (OsInformation.IsWow64())
                {
                    siteValue = Registry64Util.GetDword(GetHkey64(hive), key, KEY_SITE_VALUE);
                    systemValue = Registry64Util.GetDword(GetHkey64(hive), key, KEY_SYSTEM_VALUE);
                    roleValue = Registry64Util.GetString(GetHkey64(hive), key, KEY_ROLE_VALUE);
                    serverValue = Registry64Util.GetString(GetHkey64(hive), key, KEY_SERVER_VALUE);
                }
                else
                {
                    siteValue = RegistryUtil.GetDword(GetHkey(hive), key, KEY_SITE_VALUE);
                    systemValue = RegistryUtil.GetDword(GetHkey(hive), key, KEY_SYSTEM_VALUE);
                    roleValue = RegistryUtil.GetString(GetHkey(hive), key, KEY_ROLE_VALUE);
                    serverValue = RegistryUtil.GetString(GetHkey(hive), key, KEY_SERVER_VALUE);
                }
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // Only the two not-found exceptions are caught; any other registry exception
                // propagates to the caller.
                NcLogger.Information(call, "レジストリに機器固有情報のキーが存在しません。");
                return;
            }
            catch (NcRegistryNameNotFoundException)
            {
                NcLogger.Information(call, "レジストリに機器固有情報のエントリが存在しません。");
                return;
            }

            MachineIF ifObj = new MachineIF();

            // 1. 操作対象とする資産情報番号を取得
            long assetNo = AgentManager.GetAssetNo(ifObj);
            // GetAssetNo returns 0 on failure, and in that case no asset extension data is read or
            // written.
            if (assetNo == 0)
            {
                NcLogger.Error(call, "資産情報番号の取得に失敗。");
                return;
            }

            // 2. 資産情報番号より資産拡張情報を取得
            BzResponse response = ifObj.GetAssetInfoExData(assetNo, "H", null);
            if (response.IsError())
            {
                NcLogger.Error(call, "資産拡張情報の取得に失敗。");
                return;
            }

            // 権限管理で利用する情報がない場合、登録を行う
            if (!response.HasData())
            {
                // With no records at all, all four are inserted. A failed insert is logged, and
                // the method still goes on to the next value before returning.
                NcLogger.Trace(call, "資産拡張情報の登録なし。");

                // SiteValue
                response = ifObj.InsAssetInfoExData(CreateAssetInfoEx(assetNo, KEY_SITE_VALUE, siteValue.ToString()));

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の登録に失敗");
                }

                // SystemValue
                response = ifObj.InsAssetInfoExData(CreateAssetInfoEx(assetNo, KEY_SYSTEM_VALUE, systemValue.ToString()));

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の登録に失敗");
                }

                // RoleValue
                response = ifObj.InsAssetInfoExData(CreateAssetInfoEx(assetNo, KEY_ROLE_VALUE, roleValue));

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の登録に失敗");
                }

                // ServerValue
                response = ifObj.InsAssetInfoExData(CreateAssetInfoEx(assetNo, KEY_SERVER_VALUE, serverValue));

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の登録に失敗");
                }

                // 以降の処理で判定できなくなるため、ここで抜ける
                return;
            }

            // 機器固有情報属性の情報を抽出

            AssetInfoExDataList assetInfoExList = (AssetInfoExDataList)response.ResultData;
            // Find returns the first record whose AssetKey contains the name as a substring. For
            // example, a record keyed "SiteValueX" listed before "SiteValue" would be the one
            // matched and updated.
            AssetInfoExData assetInfoExSiteValue = assetInfoExList.assetInfoExList.Find(x => x.AssetKey.Contains(KEY_SITE_VALUE));
            AssetInfoExData assetInfoExSystemValue = assetInfoExList.assetInfoExList.Find(x => x.AssetKey.Contains(KEY_SYSTEM_VALUE));
            AssetInfoExData assetInfoExRoleValue = assetInfoExList.assetInfoExList.Find(x => x.AssetKey.Contains(KEY_ROLE_VALUE));
            AssetInfoExData assetInfoExServerValue = assetInfoExList.assetInfoExList.Find(x => x.AssetKey.Contains(KEY_SERVER_VALUE));

            // SiteValue
            if (assetInfoExSiteValue != null)
            {
                // Each of the four values follows the same pattern: an existing record is
                // overwritten in place and updated, otherwise a new one is inserted, so a partial
                // set ends up complete. The DWORD is written as decimal text; for example, 3
                // becomes "3".
                assetInfoExSiteValue.AssetValue = siteValue.ToString();

                response = ifObj.UpdAssetInfoExData(assetInfoExSiteValue);

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の更新に失敗");
                }
            }
            else
            {
                response = ifObj.InsAssetInfoExData(CreateAssetInfoEx(assetNo, KEY_SITE_VALUE, siteValue.ToString()));

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の登録に失敗");
                }
            }

            // SystemValue
            if (assetInfoExSystemValue != null)
            {
                assetInfoExSystemValue.AssetValue = systemValue.ToString();

                response = ifObj.UpdAssetInfoExData(assetInfoExSystemValue);

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の更新に失敗");
                }
            }
            else
            {
                response = ifObj.InsAssetInfoExData(CreateAssetInfoEx(assetNo, KEY_SYSTEM_VALUE, systemValue.ToString()));

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の登録に失敗");
                }
            }

            // RoleValue
            if (assetInfoExRoleValue != null)
            {
                assetInfoExRoleValue.AssetValue = roleValue;

                response = ifObj.UpdAssetInfoExData(assetInfoExRoleValue);

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の更新に失敗");
                }
            }
            else
            {
                response = ifObj.InsAssetInfoExData(CreateAssetInfoEx(assetNo, KEY_ROLE_VALUE, roleValue));

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の登録に失敗");
                }
            }

            // ServerValue
            if (assetInfoExServerValue != null)
            {
                assetInfoExServerValue.AssetValue = serverValue;

                response = ifObj.UpdAssetInfoExData(assetInfoExServerValue);

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の更新に失敗");
                }
            }
            else
            {
                response = ifObj.InsAssetInfoExData(CreateAssetInfoEx(assetNo, KEY_SERVER_VALUE, serverValue));

                if (response.IsError())
                {
                    NcLogger.Error(call, "資産拡張情報の登録に失敗");
                }
            }
        }

        private static AssetInfoExData CreateAssetInfoEx(long assetNo, string key, string value)
        {
            // Every record gets flag "H" so that GetAssetInfoExData(assetNo, "H", null) returns it
            // on the next run.
            return new AssetInfoExData
            {
                AssetNo = assetNo,
                InfoExFlag = "H",
                AssetKey = key,
                AssetKeyName = "　",
                AssetValue = value
            };
        }

        private static RegistryUtil.Hkey GetHkey(string type)
        {
            // Only the five full hive names are recognised. HKEY_CURRENT_CONFIG maps to HKHW, and
            // anything else, including null, maps to HKLM.
            switch (type)
            {
                case "HKEY_CURRENT_USER":
                    return RegistryUtil.Hkey.HKCU;
                case "HKEY_CLASSES_ROOT":
                    return RegistryUtil.Hkey.HKCR;
                case "HKEY_LOCAL_MACHINE":
                    return RegistryUtil.Hkey.HKLM;
                case "HKEY_USERS":
                    return RegistryUtil.Hkey.HKUS;
                case "HKEY_CURRENT_CONFIG":
                    return RegistryUtil.Hkey.HKHW;
                default:
                    return RegistryUtil.Hkey.HKLM;
            }
        }

        private static Microsoft.Win32.RegistryKey GetHkey64(string type)
        {
            // Must keep the same mapping as GetHkey, so that the WOW64 and non-WOW64 branches read
            // the same hive for the same policy value.
            switch (type)
            {
                case "HKEY_CURRENT_USER":
                    return Microsoft.Win32.Registry.CurrentUser;
                case "HKEY_CLASSES_ROOT":
                    return Microsoft.Win32.Registry.ClassesRoot;
                case "HKEY_LOCAL_MACHINE":
                    return Microsoft.Win32.Registry.LocalMachine;
                case "HKEY_USERS":
                    return Microsoft.Win32.Registry.Users;
                case "HKEY_CURRENT_CONFIG":
                    return Microsoft.Win32.Registry.CurrentConfig;
                default:
                    return Microsoft.Win32.Registry.LocalMachine;
            }
        }

        /// <summary>
        /// PC名と資産IDを同期する
        /// </summary>
        public static void SyncAssetIdToPcName()
        {
            MethodBase call = MethodBase.GetCurrentMethod();
            // Plain string equality with the stored asset number decides the outcome; only a
            // difference leads to a server update.
            string newAssetNo = MelvatoCA.GenerateAssetNoForAssetIdNoUseOpt();
            if (newAssetNo == BzEnvironment.GetMyAssetNo())
            {
                NcLogger.Trace(call, "資産管理番号はコンピュータ名と一致するため、変更の必要なし");
                return;
            }
            NcLogger.Information(call, "資産管理番号がコンピュータ名と異なるため、資産管理番号を変更する");
            // The local asset number is changed only after the server accepts the update. A failed
            // call leaves it unchanged, so the next call compares and tries again.
            var responceData = new MachineIF().UpdAssetId(newAssetNo, MachineIF.UPD_ASSET_ID_REASON.ComputerNameLinked);
            if (responceData.IsSuccess())
            {
                NcLogger.Information(call, "資産管理番号を変更：{0}", newAssetNo);
                BzEnvironment.SetAssetNo(newAssetNo);
            }
            else if (responceData.DetailStatusCode == HttpStatusCode.AssetNoChangeNoResp)
            {
                // BZP-4009: 資産ID排他エラーの警告アラートを発報する。
                int notifiedPhysicCode = 0;
                string text = NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), "BZP-4009", newAssetNo);
                AgentManager.AleartNotification("BZP-4009", text,
                    SendMeans.EventLogNotice, Kind.ForWarning, ref notifiedPhysicCode);
            }
        }
    }
}
