/*
 * Builds software-inventory records for this device and appends them to a list of UiSoftInfoData
 * owned by the caller. The sources are the Uninstall registry key under HKEY_LOCAL_MACHINE or a
 * user hive in HKEY_USERS, the same key in the 64-bit LocalMachine view, the registry and file
 * search entries kept in UiSoftCollector, the OS caption, and WMI hotfix entries. Each
 * int-returning Collect method takes the next free software ID, stamps it onto the records it
 * creates and returns the advanced value, so callers chain the calls by passing each result into
 * the next one. The registry wrappers turn argument, security and not-found failures into an empty
 * string, zero, null or REG_SZ, and the collectors read any of these as "absent". Hotfix
 * collection stores its run time in the registry and its records in a CSV file. Within a day of
 * that run, later calls replay the file instead of querying WMI again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// Holds no state of its own. Everything that carries over between calls lives in the caller's
    /// list, the CbsCollectDateTime registry value, the CSV file under the program data directory,
    /// and the search dictionaries on UiSoftCollector.
    /// </summary>
    static class SoftCollectorHandler
    {
        #region Privete define
        /// <summary>レジストリ：インストールキー(システム委託ソフト)</summary>
        private const string INSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        #endregion

        #region Public Method
        /// <summary>
        /// インストールソフト情報の取得
        /// </summary>
        /// <param name="isLocalMachine">ローカルマシン</param>
        /// <param name="sid">SID</param>
        /// <param name="arrayListSoftInfo">ソフト情報</param>
        /// <param name="lastEnvNo">次に利用可能なソフトID</param>
        /// <returns>次に利用可能なソフトID</returns>
        public static int CollectInstallSoftData(bool isLocalMachine, string sid, List<UiSoftInfoData> arrayListSoftInfo, int lastEnvNo)
        {
            // Enumerates either HKLM\INSTALL_KEY or HKEY_USERS\<sid>\ the same path, and builds
            // one record per subkey through GetInstallSoftData. A record is appended unless the
            // list already holds one with the same name, version, license info and type. lastEnvNo
            // is the ID given to the next appended record and is also the return value. It
            // advances only on an append, so starting at 10 with three new entries the method
            // returns 13. When the key cannot be enumerated, lastEnvNo comes back unchanged and
            // the list is untouched.
            string[] subKeyNames;
            string keyName = "";
            RegistryUtil.Hkey hKey;

            // Stays empty on the local-machine path and when SID translation fails. On the
            // HKEY_USERS path it is copied into every record appended by this call.
            string activeUsername = "";

            // レジストリキーの取得
            if (isLocalMachine)
            {
                hKey = RegistryUtil.Hkey.HKEY_LOCAL_MACHINE;
                // レジストリキー名の取得
                subKeyNames = GetSubKeyNames(hKey, INSTALL_KEY);
                // keyName is kept separately from the subkey array because each subkey path is
                // built later as keyName + "\" + subkey. The local and user paths then share one
                // loop.
                keyName = INSTALL_KEY;
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "KeyName:{0}\\{1}", hKey, INSTALL_KEY);

                // GetSubKeyNames returns null when the key is missing or access fails, so null
                // means there is nothing to enumerate. An empty array simply skips the loop below
                // and returns lastEnvNo as well.
                if (subKeyNames == null)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "サブキーが取得できませんでした。(KeyName:{0}\\{1})", hKey, INSTALL_KEY);
                    return lastEnvNo;
                }
            }
            else
            {
                // In user mode the SID string becomes the first path segment, so sid must name a
                // hive that is loaded under HKEY_USERS. The relative path is the same text as
                // INSTALL_KEY, written out in full.
                hKey = RegistryUtil.Hkey.HKEY_USERS;
                // レジストリキー名の取得
                subKeyNames = GetSubKeyNames(hKey, sid + @"\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                keyName = sid + @"\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "KeyName:{0}\\{1}", hKey, sid + @"\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");

                if (subKeyNames == null)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "サブキーが取得できませんでした。(KeyName:{0}\\{1})", hKey, sid + @"\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                    return lastEnvNo;
                }

                try
                {
                    // Translate maps the SID to a DOMAIN\name account string. A malformed SID
                    // string or a SID that cannot be mapped throws. The catch logs it and leaves
                    // the name empty, so the collection of that hive still goes on.
                    activeUsername = ((NTAccount)new SecurityIdentifier(sid).Translate(typeof(NTAccount))).Value;
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "ユーザー名:{0}, sid:{1}", activeUsername, sid);
                }
                catch (Exception e)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "ユーザー名の取得に失敗しました。ユーザー名:{0}, sid:{1}", activeUsername, sid);
                    NcLogger.WriteException(e);
                    activeUsername = "";
                }
            }

            // レジストリキー、ソフト名、バージョン、GUIDの取得
            for (int i = 0; i < subKeyNames.Length; i++)
            {
                // Full path of one product's subkey, relative to hKey. It is used both for reading
                // values and as the log context when reading fails.
                string keyNameFull = keyName + @"\" + subKeyNames[i];
                var softInfo = default(UiSoftInfoData);
                // The per-subkey try means that one unreadable entry is logged and skipped with
                // continue. The remaining subkeys are still scanned, and lastEnvNo is not advanced
                // for the failed entry.
                try
                {
                    softInfo = GetInstallSoftData(hKey, keyNameFull, subKeyNames[i], lastEnvNo);
                }
                catch (Exception ex)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "インストール情報の収集に失敗しました(32bit)。hKey={0} keyName={1} subKeyName={2} lastEnvNo={3}",
                        hKey, keyNameFull, subKeyNames[i], lastEnvNo);
                    NcLogger.WriteException(ex);
                    continue;
                }
                // A null result means the subkey had no DisplayName, or an empty one. Such entries
                // are dropped silently and consume no ID.
                if (softInfo != null)
                {
                    // ソフト名、バージョン、ライセンス情報、ソフト種別が一致するソフトが一覧に既に存在する場合は一覧に追加しない
                    var isExist = arrayListSoftInfo.Find(p =>
                                                p.SoftName == softInfo.SoftName
                                             && p.SoftVersion == softInfo.SoftVersion
                                             && p.LicenseInfo == softInfo.LicenseInfo
                                             && p.InfoType == softInfo.InfoType) != null;
                    // The search covers the whole list, including records appended by earlier
                    // calls with the same list. If the HKLM pass runs first and a user hive lists
                    // the same product with the same version, license info and type, only the
                    // machine-wide record is kept.
                    if (isExist)
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "重複登録になるため、登録対象から外しました。(ソフト名：{0},バージョン：{1},ライセンス情報：{2},プログラムタイプ：{3})",
                            softInfo.SoftName, softInfo.SoftVersion, softInfo.LicenseInfo, softInfo.InfoType);
                        continue;
                    }

                    // ローカルマシンでなければ、ユーザー情報を取得(ローカルマシンの場合はユーザー情報取得はしない)
                    if (!isLocalMachine)
                    {
                        // ユーザーから収集。KEY：HKEY_USERS
                        softInfo.CollectUser = "1";

                        // ユーザー名：レジストリキーHKEY_USERSのユーザーSIDから取得
                        softInfo.UserName = activeUsername;
                    }
                    else
                    {
                        // GetInstallSoftData already leaves both fields empty. Only the HKEY_USERS
                        // branch above overwrites them, with "1" and the translated account name,
                        // and that is what marks a record as coming from a user hive.
                        softInfo.CollectUser = ""; ;
                        softInfo.UserName = "";
                    }

                    // The record was created with SoftID equal to the current lastEnvNo, so
                    // lastEnvNo is incremented only after the append. The IDs of appended records
                    // therefore run consecutively from the starting value.
                    arrayListSoftInfo.Add(softInfo);
                    lastEnvNo++;

                    // Only writes anything when trace logging is enabled. See
                    // WriteUiSoftInfoDataLog.
                    WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), softInfo);
                }
            }
            // The next unused ID. This is the value to pass as lastEnvNo to the next collector in
            // the chain.
            return lastEnvNo;
        }

        /// <summary>
        /// インストールソフト情報の取得
        /// </summary>
        /// <param name="hKey">レジストリキー</param>
        /// <param name="keyName">サブキー</param>
        /// <param name="envNo">ソフトID</param>
        /// <returns>環境情報</returns>
        private static UiSoftInfoData GetInstallSoftData(RegistryUtil.Hkey hKey, string keyName, string guid, int envNo)
        {
            // Turns a single Uninstall subkey into a record, or returns null when DisplayName is
            // missing or empty. guid is the subkey name itself and becomes SoftGUID, and envNo
            // becomes SoftID. InfoType comes from two values. SystemComponent equal to 1 gives
            // "1". Otherwise a non-empty ParentKeyName gives "2". Otherwise the type is "0". Only
            // type 0 reads ProductID into LicenseInfo. For example, SystemComponent absent with
            // ParentKeyName "X" gives type "2" and an empty license. SystemComponent 1 wins even
            // when ParentKeyName is set.
            var softInfo = new UiSoftInfoData();

            // ソフト情報（InstallKeyから）の取得
            string softName = GetValueString(hKey, keyName, "DisplayName");
            // sysFlag stays 0 unless SystemComponent is stored as a DWORD. The type check comes
            // first so that GetValueDword is only asked for a value that is actually numeric.
            uint sysFlag = 0;
            if (GetRegKeyValueType(hKey, keyName, "SystemComponent") == RegistryUtil.ValueKind.REG_DWORD)
            {
                // "SystemComponent"にレジストリが存在するか（バージョン取得できなくてもOssを探索する）
                sysFlag = GetValueDword(hKey, keyName, "SystemComponent");
            }
            // 親のキー名を取得
            string parentKeyName = GetValueString(hKey, keyName, "ParentKeyName");

            // DisplayNameの値なし（存在しない）は取得しない
            if (softName != string.Empty)
            {
                // The string helpers return an empty string for a missing value, so a product with
                // no DisplayVersion, Publisher or UninstallString still produces a record with
                // those fields empty.
                string softVersion = GetValueString(hKey, keyName, "DisplayVersion");
                string publisher = GetValueString(hKey, keyName, "Publisher");
                string uninstallString = GetValueString(hKey, keyName, "UninstallString");

                // インストール日の取得
                RegistryUtil.ValueKind kind = GetRegKeyValueType(hKey, keyName, "InstallDate");
                // The InstallDate value may be stored either as a DWORD or as a string. Its kind
                // decides how it is read. When the kind query fails, GetRegKeyValueType reports
                // REG_SZ, so the string path is taken.
                string strInstallDate = string.Empty;
                // A DWORD InstallDate is treated as seconds since the Unix epoch and formatted
                // from the UTC DateTime as yyyyMMdd. For example, 86400 gives the day after the
                // base date. The 8-character result is then passed through FormatDateString below
                // like a string value would be.
                if (kind == RegistryUtil.ValueKind.REG_DWORD)
                {
                    uint uInstallDate = GetValueDword(hKey, keyName, "InstallDate");
                    DateTime orgDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                    // 1970/1/1 0:0:0をベースに、加算する
                    // UTCのレジストリ情報をローカルに変換。UTC以外は場合はしないで良い
                    strInstallDate = orgDate.AddSeconds(uInstallDate).ToString("yyyyMMdd");
                }
                else
                {
                    // A string InstallDate is used as read, typically an 8-digit yyyyMMdd. It is
                    // empty when the value is absent.
                    strInstallDate = GetValueString(hKey, keyName, "InstallDate");
                }

                // インストール日が無い場合は最終更新日をインストール日とする
                string softInstallDate = "";
                // The last-write-time fallback applies only when the raw string is empty. A
                // non-empty string that FormatDateString cannot parse gives an empty install date
                // without falling back.
                if (strInstallDate != string.Empty)
                {
                    softInstallDate = FormatDateString(strInstallDate);
                }
                else
                {
                    // GetLastWriteTime is read here as returning DateTime.MinValue when no
                    // timestamp is available. That case leaves the install date empty. Otherwise
                    // the timestamp is formatted with the system culture's yyyyMMdd pattern, as
                    // FormatDateString does.
                    DateTime lastUpdateDate = RegistryUtil.GetLastWriteTime(hKey, keyName);
                    if (lastUpdateDate != DateTime.MinValue)
                    {
                        softInstallDate = lastUpdateDate.ToString(NcCultureInfo.GetDateFormat(NcCultureInfo.GetSystemCulture(), NcCultureInfo.DatePattern.YYYYMMDD));
                    }
                    else
                    {
                        softInstallDate = "";
                    }
                }

                // Device and OS IDs come from BzEnvironment for every record, so all records built
                // in one run carry the same pair.
                softInfo.DeviceID = BzEnvironment.GetMyDeviceID();
                softInfo.OsID = BzEnvironment.GetMyOsID().ToString();
                softInfo.SoftID = envNo;
                softInfo.SoftName = softName;
                softInfo.SoftVersion = softVersion;
                // IndexOf == 0 tests whether the display name begins with the literal prefix. For
                // such products, SoftGUID becomes the subkey name + ":" + the LASTDELETE value
                // from a fixed key, read through the 64-bit LocalMachine helper even on this
                // HKEY_USERS/HKLM path. If that value is absent, the helper returns an empty
                // string and the GUID ends with ":".
                if (softName.IndexOf("消去名人") == 0)
                {
                    string lastDelete = GetValueStringWow64(@"SOFTWARE\Fujitsu\DETECTOR\ISTOOL", "LASTDELETE");
                    softInfo.SoftGUID = guid + ":" + lastDelete;
                }
                else
                {
                    softInfo.SoftGUID = guid;
                }
                softInfo.Publisher = publisher;
                softInfo.UninstallString = uninstallString;

                // アンインストール情報はセットしない
                softInfo.CollectUser = string.Empty;
                softInfo.UserName = string.Empty;

                // The same three-way rule is repeated in GetInstallSoftDataWow64. Both copies must
                // stay in step, because duplicate checks compare InfoType as part of the identity.
                int infoType;
                if (sysFlag == 1)
                {
                    // システム委託対象ソフト
                    infoType = 1;
                }
                else if (parentKeyName != string.Empty)
                {
                    // システム委託対象外ソフト
                    infoType = 2;
                }
                else
                {
                    // ライセンス管理対象ソフト(ライセンス情報：ProductIDをセットすることが前提)
                    infoType = 0;
                }
                // InfoType is stored as a string, so the duplicate check in the caller compares
                // "0", "1" or "2" textually.
                softInfo.InfoType = infoType.ToString();

                string licenseInfo = "";
                // The ProductID is read only for type 0. For types 1 and 2 LicenseInfo stays
                // empty, so those types can only collide on name, version and type.
                if (infoType == 0)
                {
                    licenseInfo = GetValueString(hKey, keyName, "ProductID");
                }
                softInfo.LicenseInfo = licenseInfo;
                softInfo.InstallDate = softInstallDate;
                // Returned fully populated except CollectUser and UserName, which the caller sets
                // according to the hive.
                return softInfo;
            }
            // Reached whenever DisplayName is empty. The caller treats null as "skip" and does not
            // consume an ID.
            return null;
        }
        #endregion

        #region Public Method for 64bit
        /// <summary>
        /// インストールソフト情報の取得(64bit)
        /// </summary>
        /// <param name="arrayListSoftInfo">ソフト情報</param>
        /// <param name="lastEnvNo">次に利用可能なソフトID</param>
        /// <returns>次に利用可能なソフトID</returns>
        public static int CollectInstallSoftDataWow64(List<UiSoftInfoData> arrayListSoftInfo, int lastEnvNo)
        {
            // レジストリ：インストールキー(全ソフトプログラム)
            string[] subKeyNames = GetSubKeyNamesWow64(INSTALL_KEY);

            // Enumerates INSTALL_KEY in the 64-bit LocalMachine view through Registry64Util and
            // builds each record with GetInstallSoftDataWow64. Duplicates are detected with a
            // string made of name + version + license + type, held in arrayListSoftInfoLocal. That
            // list starts empty on every call, so this check only sees records produced by this
            // call, not records already in arrayListSoftInfo. A null subkey array returns
            // lastEnvNo unchanged.
            if (subKeyNames == null)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetSubKeyNames() fails.");
                return lastEnvNo;
            }
            // softID is the ID handed to the next record and also the return value. It advances
            // once for every non-null record returned below, whether that record is appended or
            // skipped as a duplicate. For example, starting at 5 with entries A, A and B, A gets
            // 5, B gets 7, and the method returns 8.
            int softID = lastEnvNo;
            string softInfo = "";
            var arrayListSoftInfoLocal = new List<string>();

            // レジストリキー、ソフト名、バージョン、GUIDの取得
            for (int i = 0; i < subKeyNames.Length; i++)
            {
                // Built from a literal path equal to INSTALL_KEY. The path is relative to
                // LocalMachine, which every Wow64 helper uses.
                string keyNameFull = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + subKeyNames[i];
                var softInfo64 = default(UiSoftInfoData);
                // As in the 32-bit loop, an exception while reading one subkey is logged and that
                // subkey is skipped. softID does not advance for it.
                try
                {
                    softInfo64 = GetInstallSoftDataWow64(keyNameFull, subKeyNames[i], softID);
                }
                catch (Exception ex)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "インストール情報の収集に失敗しました(64bit)。keyName={0} subKeyName={1} envNo={2}", keyNameFull, subKeyNames[i], softID);
                    NcLogger.WriteException(ex);
                    continue;
                }
                if (softInfo64 != null)
                {
                    // ソフト名、バージョン、ライセンス情報、ソフト種別が一致するソフトが一覧に既に存在する場合は一覧に追加しない
                    softInfo = softInfo64.SoftName + softInfo64.SoftVersion + softInfo64.LicenseInfo + softInfo64.InfoType;
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "★softInfo:{0}", softInfo);

                    // List.Contains does an exact, case-sensitive string comparison on the
                    // concatenated identity. A duplicate is logged but not appended.
                    if (arrayListSoftInfoLocal.Contains(softInfo))
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "重複登録になるため、登録対象から外しました。(ソフト名：{0},バージョン：{1},ライセンス情報：{2},プログラムタイプ：{3})",
                            softInfo64.SoftName, softInfo64.SoftVersion, softInfo64.LicenseInfo, softInfo64.InfoType);
                    }
                    else
                    {
                        arrayListSoftInfoLocal.Add(softInfo);
                        arrayListSoftInfo.Add(softInfo64);
                    }
                    // Logged for duplicates as well as for appended records, so the trace can show
                    // records that are not in the result list.
                    WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), softInfo64);
                    softID++;
                }
            }
            return softID;
        }

        /// <summary>
        /// インストールソフト情報の取得(64bit)
        /// </summary>
        /// <param name="keyName">サブキー</param>
        /// <param name="envNo">ソフトID</param>
        /// <returns>環境情報</returns>
        private static UiSoftInfoData GetInstallSoftDataWow64(string keyName, string guid, int envNo)
        {
            // Mirrors GetInstallSoftData, but every read goes through the 64-bit LocalMachine
            // helpers, and Publisher and UninstallString are read before the DisplayName check.
            // softInstallDate starts as "-", but each branch inside the DisplayName check assigns
            // it again, and the null return discards it. The InfoType and ProductID rules and the
            // GUID-suffix rule are the same as in the 32-bit version.
            var softInfo = new UiSoftInfoData();

            // ソフト情報（InstallKeyから）の取得
            string softName = GetValueStringWow64(keyName, "DisplayName");
            string publisher = GetValueStringWow64(keyName, "Publisher");
            string uninstallString = GetValueStringWow64(keyName, "UninstallString");
            uint sysFlag = 0;
            // As in the 32-bit path, SystemComponent is read as a number only when its kind is
            // REG_DWORD. Otherwise sysFlag stays 0.
            if (GetRegKeyValueTypeWow64(keyName, "SystemComponent") == Registry64Util.ValueKind.REG_DWORD)
            {
                // "SystemComponent"にレジストリが存在するか（バージョン取得できなくてもOssを探索する）
                sysFlag = GetValueDwordWow64(keyName, "SystemComponent");
            }

            // 親のキー名を取得
            string parentKeyName = GetValueStringWow64(keyName, "ParentKeyName");

            // 初期値を"-"とする
            string softInstallDate = "-";

            // ソフト名が存在する場合のみ探索
            if (softName != string.Empty)
            {
                // Read only after a DisplayName is known to exist, because entries without one are
                // dropped anyway.
                string softVersion = GetValueStringWow64(keyName, "DisplayVersion");

                // インストール日の取得
                string strInstallDate = "";
                // GetRegKeyValueTypeWow64 returns REG_SZ when the kind cannot be determined, so
                // the string branch is taken in that case.
                Registry64Util.ValueKind kind = GetRegKeyValueTypeWow64(keyName, "InstallDate");
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "★kind:{0}", kind.ToString());
                // A DWORD is seconds from the Unix epoch, formatted from the UTC value as yyyyMMdd
                // and then reformatted by FormatDateString below.
                if (kind == Registry64Util.ValueKind.REG_DWORD)
                {
                    uint uInstallDate = GetValueDwordWow64(keyName, "InstallDate");
                    DateTime orgDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                    // 1970/1/1 0:0:0をベースに、加算する
                    // UTCのレジストリ情報をローカルに変換。UTC以外は場合はしないで良い
                    strInstallDate = orgDate.AddSeconds(uInstallDate).ToString("yyyyMMdd");
                }
                else
                {
                    strInstallDate = GetValueStringWow64(keyName, "InstallDate");
                }
                // As in the 32-bit path, only an empty raw string falls back to the key's last
                // write time. An unparseable non-empty string yields an empty date.
                if (strInstallDate != string.Empty)
                {
                    softInstallDate = FormatDateString(strInstallDate);
                }
                else
                {
                    // The last write time of the product's own subkey in the 64-bit LocalMachine
                    // view. DateTime.MinValue is treated as "no timestamp" and leaves the date
                    // empty.
                    DateTime lastUpdateDate = Registry64Util.GetLastWriteTime(Microsoft.Win32.Registry.LocalMachine, keyName);
                    if (lastUpdateDate != DateTime.MinValue)
                    {
                        string format = NcCultureInfo.GetDateFormat(NcCultureInfo.GetSystemCulture(), NcCultureInfo.DatePattern.YYYYMMDD);
                        softInstallDate = lastUpdateDate.ToString(format);
                    }
                    else
                    {
                        softInstallDate = "";
                    }
                }

                softInfo.DeviceID = BzEnvironment.GetMyDeviceID();
                softInfo.OsID = BzEnvironment.GetMyOsID().ToString();
                softInfo.SoftID = envNo;
                softInfo.SoftName = softName;
                softInfo.SoftVersion = softVersion;
                // Same prefix rule as the 32-bit path. Matching products get ":" plus the
                // LASTDELETE value appended to the subkey name to form SoftGUID.
                if (softName.IndexOf("消去名人") == 0)
                {
                    string lastDelete = GetValueStringWow64(@"SOFTWARE\Fujitsu\DETECTOR\ISTOOL", "LASTDELETE");
                    softInfo.SoftGUID = guid + ":" + lastDelete;
                }
                else
                {
                    softInfo.SoftGUID = guid;
                }
                softInfo.Publisher = publisher;
                softInfo.UninstallString = uninstallString;

                // アンインストール情報はセットしない
                softInfo.CollectUser = string.Empty;
                softInfo.UserName = string.Empty;

                // プログラムタイプ
                int infoType;
                // Same precedence as the 32-bit path: SystemComponent 1 gives type 1, then a
                // non-empty ParentKeyName gives type 2, and everything else is type 0.
                if (sysFlag == 1)
                {
                    // システム委託対象ソフト
                    infoType = 1;
                }
                else if (parentKeyName != string.Empty)
                {
                    // システム委託対象外ソフト
                    infoType = 2;
                }
                else
                {
                    // ライセンス管理対象ソフト(ライセンス情報：ProductIDをセットすることが前提)
                    infoType = 0;
                }

                // Stays empty unless the record is type 0. Along with name, version and type, it
                // forms the duplicate-check string in the caller.
                string licenseInfo = "";

                // ライセンス情報：ProductIDは、PCインストールソフトのときのみ取得する
                if (infoType == 0)
                {
                    licenseInfo = GetValueStringWow64(keyName, "ProductID");
                }

                softInfo.InfoType = infoType.ToString();
                softInfo.LicenseInfo = licenseInfo;
                softInfo.InstallDate = softInstallDate;
                // InfoType is assigned here, after the license read, instead of right after the
                // type decision. The resulting record is the same as in the 32-bit path.
                return softInfo;
            }
            // No DisplayName, so the caller skips the entry without using an ID.
            return null;
        }

        #endregion

        #region Public Method for AppSearInfo
        /// <summary>
        /// ソフト探索情報に対するインストールソフト情報の取得
        /// </summary>
        /// <param name="arrayListSoftInfo">ソフト情報</param>
        /// <param name="lastEnvNo">次に利用可能なソフトID</param>
        /// <returns>次に利用可能なソフトID</returns>
        public static int CollectInstallSoftByAppSearchInfo_Reg(List<UiSoftInfoData> arrayListSoftInfo, int lastEnvNo)
        {
            // Matches each registry search entry in UiSoftCollector._regSearchDictionary against
            // the live registry. Nothing happens unless the entry's subkey exists under the hive
            // named by InsRegKey. If it does, there are four cases. With no entry name, existence
            // of the key is enough. With an entry name but no data, a value with that name must
            // exist. With data type REG_DWORD, the values are compared as numbers. Otherwise they
            // are compared as strings. Each match appends a type-4 record and advances softID.
            int softID = lastEnvNo;
            // Never assigned in this method, so every record built here has an empty LicenseInfo.
            string licenseInfo = "";

            // レジストリ情報収集
            foreach (SearchInfo searchOjbect in UiSoftCollector._regSearchDictionary.Values)
            {
                // ExistRegKey returns false on any wrapped failure, so an unreadable key is
                // handled like a missing one and that search entry is skipped.
                if (ExistRegKey(ChangeToRegKey(searchOjbect.InsRegKey), searchOjbect.InsSubKey))
                {
                    // Key existence alone counts as detection when no entry name is configured.
                    // The data fields are not consulted in that case.
                    if (string.IsNullOrEmpty(searchOjbect.InsEntryName))
                    {
                        // サブキーが検索条件の場合
                        UiSoftInfoData appSearchData = CreateUiSoftInfoData(searchOjbect, licenseInfo, softID);
                        arrayListSoftInfo.Add(appSearchData);
                        WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), appSearchData);
                        softID++;
                    }
                    else if (string.IsNullOrEmpty(searchOjbect.InsData))
                    {
                        // サブキーが存在し，任意のエントリーが存在か判定（いずれかのエントリーが登録されていればOK）
                        // REG_DWORD:データが存在しない場合はレジストリが存在しないとして検知しない
                        string[] valueNames = GetValueNames(ChangeToRegKey(searchOjbect.InsRegKey), searchOjbect.InsSubKey);
                        // サブキー配下にエントリーが存在しない場合
                        if (valueNames == null)
                        {
                            // GetValueNames returns null when the names cannot be read. That case
                            // is only logged and the search entry yields nothing.
                            NcLogger.Information(
                                MethodBase.GetCurrentMethod(), 
                                "ソフト探索情報（レジストリ）：サブキー配下にエントリーが見つかりません. SoftName[{0}] SubKey[{1}] EntryName[{2}] DataType[{3}] InsData[{4}]",
                                searchOjbect.SoftName, searchOjbect.InsSubKey,
                                searchOjbect.InsEntryName,
                                searchOjbect.InsDataType, searchOjbect.InsData);
                        }
                        else
                        {
                            // Equals is an exact, case-sensitive comparison. Registry value names
                            // are unique within a key, so this loop appends at most one record for
                            // a search entry.
                            foreach (string valueName in valueNames)
                            {
                                NcLogger.Debug(MethodBase.GetCurrentMethod(), "★valueName:{0}", valueName);
                                // エントリー名が一致する場合に登録する
                                if (valueName.Equals(searchOjbect.InsEntryName))
                                {
                                    UiSoftInfoData appSearchData = CreateUiSoftInfoData(searchOjbect, licenseInfo, softID);
                                    arrayListSoftInfo.Add(appSearchData);
                                    WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), appSearchData);
                                    softID++;
                                }
                            }
                        }

                    }
                    else if (searchOjbect.InsDataType == "REG_DWORD")
                    {
                        // エントリーが数値型の場合
                        uint regData = GetValueDword(ChangeToRegKey(searchOjbect.InsRegKey), searchOjbect.InsSubKey, searchOjbect.InsEntryName);
                        // int.Parse throws FormatException when InsData is not a decimal integer.
                        // Nothing here catches it, so it leaves this method and the remaining
                        // search entries are not processed. The int is compared with a uint by
                        // widening both to long, so a negative InsData never matches.
                        if (int.Parse(searchOjbect.InsData) == regData)
                        {
                            UiSoftInfoData appSearchData = CreateUiSoftInfoData(searchOjbect, licenseInfo, softID);
                            arrayListSoftInfo.Add(appSearchData);
                            WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), appSearchData);
                            softID++;
                        }
                    }
                    else
                    {
                        // InsData is non-empty on this branch, because the empty case is handled
                        // above. A missing value reads back as an empty string and therefore never
                        // matches.
                        string regData = GetValueString(ChangeToRegKey(searchOjbect.InsRegKey), searchOjbect.InsSubKey, searchOjbect.InsEntryName);
                        if (searchOjbect.InsData == regData)
                        {
                            UiSoftInfoData appSearchData = CreateUiSoftInfoData(searchOjbect, licenseInfo, softID);
                            arrayListSoftInfo.Add(appSearchData);
                            WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), appSearchData);
                            softID++;
                        }
                    }
                }
            }
            return softID;
        }

        /// <summary>
        /// ソフト探索情報に対するインストールソフト情報の取得
        /// </summary>
        /// <param name="arrayListSoftInfo">ソフト情報</param>
        /// <param name="lastEnvNo">次に利用可能なソフトID</param>
        /// <returns>次に利用可能なソフトID</returns>
        public static int CollectInstallSoftByAppSearchInfo_File(List<UiSoftInfoData> arrayListSoftInfo, int lastEnvNo)
        {
            // Each entry in UiSoftCollector._fileSearchDictionary whose InstallPath exists as a
            // file adds one type-4 record from CreateUiSoftInfoData. softID is advanced per match
            // and returned.
            int softID = lastEnvNo;
            string licenseInfo = "";

            // ファイル情報収集
            foreach (SearchInfo searchOjbect in UiSoftCollector._fileSearchDictionary.Values)
            {
                // ディスク上のファイルの存在を確認
                if (FileUtil.ExistFile(searchOjbect.InstallPath))
                {
                    UiSoftInfoData appSearchData = CreateUiSoftInfoData(searchOjbect, licenseInfo, softID);
                    arrayListSoftInfo.Add(appSearchData);
                    WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), appSearchData);
                    softID++;
                }
            }
            return softID;
        }

        /// <summary>
        /// OS名の収集
        /// </summary>
        /// <param name="arrayListSoftInfo">ソフト情報</param>
        /// <param name="lastEnvNo">次に利用可能なソフトID</param>
        public static void CollectOSName(List<UiSoftInfoData> arrayListSoftInfo, int lastEnvNo)
        {
            // Appends exactly one record describing the OS and, unlike the other collectors,
            // returns nothing. The record takes SoftID = lastEnvNo, and this method does not
            // report the ID as used. When the WMI caption is empty, both name and version are set
            // to the localized message text for UIC-1186 in the tenant culture, and
            // OsInformation.GetOSVersion is not called.
            Win32OperatingSystem win32OS = OperatingSystemInformation.Win32OperatingSystem();
            string softName = win32OS.Caption;
            string softVersion = "";

            if (softName != string.Empty)
            {
                softVersion = OsInformation.GetOSVersion();
            }
            else
            {
                softName = NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), "UIC-1186");
                softVersion = NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), "UIC-1186");
            }
            // Taken from the same Win32OperatingSystem result. It is formatted below with the
            // system culture's yyyyMMdd pattern.
            DateTime installDate = win32OS.InstallDate;

            UiSoftInfoData osData = new UiSoftInfoData();
            osData.DeviceID = BzEnvironment.GetMyDeviceID();
            osData.OsID = BzEnvironment.GetMyOsID().ToString();
            osData.SoftID = lastEnvNo;
            osData.SoftName = softName;
            osData.SoftVersion = softVersion;
            osData.SoftGUID = "";

            // The OS record is type 0, the same type that the registry collectors give to ordinary
            // products, with an empty license and GUID.
            int infoType = 0;
            osData.InfoType = infoType.ToString();
            osData.LicenseInfo = "";

            string format = NcCultureInfo.GetDateFormat(NcCultureInfo.GetSystemCulture(), NcCultureInfo.DatePattern.YYYYMMDD);
            osData.InstallDate = installDate.ToString(format);
            osData.Publisher = win32OS.Manufacturer;
            osData.CollectUser = "";
            osData.UserName = "";

            arrayListSoftInfo.Add(osData);
            WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), osData);
        }

        /// <summary>
        /// ソフト探索情報対象から出力対象のインストールソフト情報を生成する
        /// </summary>
        /// <param name="appSearchData">単一のソフト探索対象情報(App_SearchInfoの1レコード)</param>
        /// <param name="licenseInfo">ライセンス情報</param>
        /// <param name="envNo">ソフト探索番号</param>
        /// <returns>ソフト探索情報に対するインストールソフト情報</returns>
        private static UiSoftInfoData CreateUiSoftInfoData(SearchInfo appSearchData, string licenseInfo, int envNo)
        {
            // Builds the fixed-shape record used for every search-entry match. Only SoftName comes
            // from the search entry, and SoftID comes from envNo. InfoType is always "4", which
            // separates these records from the registry types 0 to 2, and version, GUID, date,
            // publisher and user fields are all empty.
            UiSoftInfoData appSearchResultData = new UiSoftInfoData();
            appSearchResultData.DeviceID = BzEnvironment.GetMyDeviceID();
            appSearchResultData.OsID = BzEnvironment.GetMyOsID().ToString();
            appSearchResultData.SoftID = envNo;
            appSearchResultData.SoftName = appSearchData.SoftName;
            appSearchResultData.SoftVersion = ""; // バージョンなし
            appSearchResultData.SoftGUID = ""; // GUIDなし

            int infoType = 4;
            appSearchResultData.InfoType = infoType.ToString();
            appSearchResultData.LicenseInfo = licenseInfo;

            appSearchResultData.InstallDate = "";    // インストール日なし
            appSearchResultData.Publisher = "";      // 販売元なし
            appSearchResultData.CollectUser = "";    // ソフト探索ではユーザ名は取れない
            appSearchResultData.UserName = "";       // ソフト探索ではユーザ名は取れない

            return appSearchResultData;
        }
        #endregion

        #region Private Method
        /// <summary>
        /// ソフト探索対象レジストリ情報のキー文字列をレジストリキーのEnumに変換する(private)
        /// </summary>
        /// <param name="str_regKey">レジストリキーのEnum文字列</param>
        /// <returns></returns>
        private static RegistryUtil.Hkey ChangeToRegKey(string str_regKey)
        {
            // Compares the configured string with the enum names exactly and case-sensitively. For
            // example, "HKEY_USERS" maps to HKEY_USERS, but "hkey_users" does not. Any unmatched
            // string, including "HKEY_LOCAL_MACHINE" itself, falls through to HKEY_LOCAL_MACHINE.
            // A null str_regKey throws NullReferenceException from Equals.
            if (str_regKey.Equals(RegistryUtil.Hkey.HKEY_CLASSES_ROOT.ToString()))
            {
                return RegistryUtil.Hkey.HKEY_CLASSES_ROOT;
            }
            if (str_regKey.Equals(RegistryUtil.Hkey.HKEY_CURRENT_USER.ToString()))
            {
                return RegistryUtil.Hkey.HKEY_CURRENT_USER;
            }
            if (str_regKey.Equals(RegistryUtil.Hkey.HKEY_CURRENT_CONFIG.ToString()))
            {
                return RegistryUtil.Hkey.HKEY_CURRENT_CONFIG;
            }
            if (str_regKey.Equals(RegistryUtil.Hkey.HKEY_USERS.ToString()))
            {
                return RegistryUtil.Hkey.HKEY_USERS;
            }

            // 引数のキー文字列がいずれにも該当しない場合、今まで通りのレジストリキーのローカルマシンを返す
            return RegistryUtil.Hkey.HKEY_LOCAL_MACHINE;
        }
        #endregion

        #region レジストリサポート関数群
        /// <summary>
        /// レジストリのサブキー名を取得する
        /// </summary>
        /// <param name="regkey">レジストリキー</param>
        /// <param name="keyName">レジストリサブキー名</param>
        /// <returns>レジストリのサブキー名配列</returns>
        public static string[] GetSubKeyNames(RegistryUtil.Hkey regkey, string keyName)
        {
            // Returns null when any of the caught exceptions occurs. A missing key is not logged,
            // and argument or security failures are logged as errors. Other exception types
            // propagate to the caller, which for CollectInstallSoftData happens outside its
            // per-subkey try.
            string[] retArray = null;
            try
            {
                retArray = RegistryUtil.GetSubKeyNames(regkey, keyName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegSubKeyNames() fails.");
                NcLogger.Error(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegSubKeyNames() fails.");
                NcLogger.Error(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegSubKeyNames() fails.");
                NcLogger.Error(e);
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retArray;
        }

        /// <summary>
        /// レジストリ文字列の取得を行う(定義が不明の場合で使用)。
        /// </summary>
        /// <param name="keyName">[ローカルマシンに対するレジストリ]キー名</param>
        /// <param name="regName">[ローカルマシンに対するレジストリ]エントリー名</param>
        /// <returns>取得したレジストリの文字列</returns>
        public static string GetValueString(string keyName, string regName)
        {
            // Always reads from HKEY_LOCAL_MACHINE and returns an empty string on a caught
            // failure. Callers cannot tell "value missing" from "value is an empty string".
            string retValue = string.Empty;

            try
            {
                retValue = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, keyName, regName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryNameNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retValue;
        }

        /// <summary>
        /// レジストリ整数値の取得を行う(定義が不明の場合で使用)。
        /// </summary>
        /// <param name="keyName">[ローカルマシンに対するレジストリ]キー名</param>
        /// <param name="regName">[ローカルマシンに対するレジストリ]エントリー名</param>
        /// <returns>取得したレジストリの整数値</returns>
        public static uint GetValueDword(string keyName, string regName)
        {
            // HKEY_LOCAL_MACHINE variant. The result is 0 on any caught failure, including a
            // missing value, so 0 cannot be told apart from absence. Unlike the Hkey overload, it
            // logs the key and value names on error.
            uint retValue = 0;

            try
            {
                retValue = RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, keyName, regName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.Error(MethodBase.GetCurrentMethod(), "keyName:{0}", keyName);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "regName:{0}", regName);
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.Error(MethodBase.GetCurrentMethod(), "keyName:{0}", keyName);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "regName:{0}", regName);
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.Error(MethodBase.GetCurrentMethod(), "keyName:{0}", keyName);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "regName:{0}", regName);
                NcLogger.TraceException(e);
            }
            catch (FormatException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.Error(MethodBase.GetCurrentMethod(), "keyName:{0}", keyName);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "regName:{0}", regName);
                NcLogger.TraceException(e);
            }
            catch (NcRegistryNameNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retValue;
        }

        /// <summary>
        /// レジストリのエントリー名を取得する
        /// </summary>
        /// <param name="regkey">レジストリキー</param>
        /// <param name="keyName">レジストリサブキー名</param>
        /// <returns>レジストリのサブキー配列</returns>
        public static string[] GetValueNames(RegistryUtil.Hkey regkey, string keyName)
        {
            // Lists value names under the key and returns null on any caught failure. A missing
            // key is not logged. Other exception types propagate.
            string[] retArray = null;
            try
            {
                retArray = RegistryUtil.GetValueNames(regkey, keyName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetValueNames() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetValueNames() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetValueNames() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retArray;
        }

        /// <summary>
        /// レジストリ文字列の取得を行う。
        /// </summary>
        /// <param name="regkey">HKEY種別</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">エントリー名</param>
        /// <returns>取得したレジストリの文字列</returns>
        public static string GetValueString(RegistryUtil.Hkey regkey, string keyName, string regName)
        {
            // Same contract as the HKLM overload, but with a caller-chosen hive. Missing key,
            // missing value and argument or security failures all yield an empty string.
            string retValue = string.Empty;

            try
            {
                retValue = RegistryUtil.GetString(regkey, keyName, regName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryNameNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retValue;
        }

        /// <summary>
        /// レジストリ整数値の取得を行う。
        /// </summary>
        /// <param name="regkey">HKEY種別</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">エントリー名</param>
        /// <returns>取得したレジストリの整数値</returns>
        public static uint GetValueDword(RegistryUtil.Hkey regkey, string keyName, string regName)
        {
            // The result is 0 when the value is missing, malformed (FormatException) or
            // unreadable. The collectors call it only after confirming REG_DWORD, except the
            // search path, which calls it directly.
            uint retValue = 0;

            try
            {
                retValue = RegistryUtil.GetDword(regkey, keyName, regName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.TraceException(e);
            }
            catch (FormatException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryNameNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retValue;
        }

        /// <summary>
        /// レジストリキーの有無を検査する
        /// </summary>
        /// <param name="regKey">レジストリキー</param>
        /// <param name="keyName">レジストリキー名</param>
        /// <returns>true=存在する／false=存在しない</returns>
        public static bool ExistRegKey(RegistryUtil.Hkey regKey, string keyName)
        {
            // false covers both "not present" and "could not be checked", because every caught
            // exception leaves the initial value.
            bool retValue = false;
            try
            {
                retValue = RegistryUtil.HasRegistryKey(regKey, keyName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "HasRegistryKey() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "HasRegistryKey() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "HasRegistryKey() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retValue;
        }

        /// <summary>
        /// レジストリ内容が文字列型(String)か数値型(DWORD)かを判定する。
        /// </summary>
        /// <param name="HKey">HKEY種別</param>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">エントリー名</param>
        /// <returns>レジストリ内容が文字列型(String)か数値型(DWORD)かを判定する</returns>
        public static RegistryUtil.ValueKind GetRegKeyValueType(RegistryUtil.Hkey hKey, string keyName, string regName)
        {
            // Defaults to REG_SZ, so any caught failure is reported as a string value. Callers
            // that test for REG_DWORD then take their string path. NcRegistryNameNotFoundException
            // is not among the catches here.
            RegistryUtil.ValueKind value = RegistryUtil.ValueKind.REG_SZ;

            try
            {
                value = RegistryUtil.GetRegistryValueKind(hKey, keyName, regName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegistryValueKind() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegistryValueKind() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegistryValueKind() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return value;
        }
        #endregion

        #region レジストリサポート関数群 for 64bit
        /// <summary>
        /// レジストリのサブキー名を取得する(64bit)
        /// </summary>
        /// <param name="keyName">レジストリサブキー名</param>
        /// <returns>レジストリのサブキー名配列</returns>
        public static string[] GetSubKeyNamesWow64(string keyName)
        {
            // Always enumerates under Registry.LocalMachine through Registry64Util. It returns
            // null on caught failures, like GetSubKeyNames, and the caller checks for that null.
            string[] retArray = null;
            try
            {
                retArray = Registry64Util.GetSubKeyNames(Microsoft.Win32.Registry.LocalMachine, keyName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegSubKeyNames() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegSubKeyNames() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegSubKeyNames() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retArray;
        }

        /// <summary>
        /// レジストリ文字列の取得を行う(64bit)(定義が不明の場合で使用)。
        /// </summary>
        /// <param name="keyName">[ローカルマシンに対するレジストリ]キー名</param>
        /// <param name="regName">[ローカルマシンに対するレジストリ]エントリー名</param>
        /// <returns>取得したレジストリの文字列</returns>
        public static string GetValueStringWow64(string keyName, string regName)
        {
            // Reads from the 64-bit LocalMachine view and returns an empty string for a missing
            // key, a missing value or a caught failure. The 32-bit collector also uses it for the
            // GUID-suffix lookup.
            string retValue = string.Empty;

            try
            {
                retValue = Registry64Util.GetString(Microsoft.Win32.Registry.LocalMachine, keyName, regName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegString() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryNameNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retValue;
        }

        /// <summary>
        /// レジストリ整数値の取得を行う(64bit)(定義が不明の場合で使用)。
        /// </summary>
        /// <param name="keyName">[ローカルマシンに対するレジストリ]キー名</param>
        /// <param name="regName">[ローカルマシンに対するレジストリ]エントリー名</param>
        /// <returns>取得したレジストリの整数値</returns>
        public static uint GetValueDwordWow64(string keyName, string regName)
        {
            // 64-bit LocalMachine counterpart of GetValueDword. The result is 0 on a missing or
            // malformed value or a caught failure.
            uint retValue = 0;

            try
            {
                retValue = Registry64Util.GetDword(Microsoft.Win32.Registry.LocalMachine, keyName, regName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.TraceException(e);
            }
            catch (FormatException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegDword() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryNameNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return retValue;
        }

        /// <summary>
        /// レジストリ内容が文字列型(String)か数値型(DWORD)かを判定する(64bit)。
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="regName">エントリー名</param>
        /// <returns>レジストリ内容が文字列型(String)か数値型(DWORD)かを判定する</returns>
        public static Registry64Util.ValueKind GetRegKeyValueTypeWow64(string keyName, string regName)
        {
            // 64-bit counterpart of GetRegKeyValueType. The fallback is REG_SZ, so failures steer
            // callers to the string read.
            Registry64Util.ValueKind value = Registry64Util.ValueKind.REG_SZ;

            try
            {
                value = Registry64Util.GetRegistryValueKind(Microsoft.Win32.Registry.LocalMachine, keyName, regName);
            }
            catch (ArgumentNullException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegistryValueKind() fails.");
                NcLogger.TraceException(e);
            }
            catch (ArgumentException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegistryValueKind() fails.");
                NcLogger.TraceException(e);
            }
            catch (System.Security.SecurityException e)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetRegistryValueKind() fails.");
                NcLogger.TraceException(e);
            }
            catch (NcRegistryKeyNotFoundException ex)
            {
                //探索対象のキーが見つからなかった場合は処理を続行する。
            }
            return value;
        }
        #endregion

        #region define Log
        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="data">ログ出力対象情報</param>
        private static void WriteUiSoftInfoDataLog(MethodBase mb, UiSoftInfoData data)
        {
            // Checked first so that none of the format arguments are built when trace logging is
            // off. The collectors call this for every record.
            if (!NcLogger.ValidTrace())
            {
                // トレースレベル以下の場合はメソッド引数生成を行わない
                return;
            }

            // A null record is ignored, so callers may pass a result without checking it.
            if (data == null)
            {
                return;
            }

            // Only eight fields are dumped. Publisher, UninstallString, CollectUser, UserName and
            // InfoType do not appear in this trace.
            NcLogger.Trace(mb, "■--------------------");
            NcLogger.Trace(mb, "{0}{1}", "DeviceID    = ", data.DeviceID);
            NcLogger.Trace(mb, "{0}{1}", "OsID        = ", data.OsID);
            NcLogger.Trace(mb, "{0}{1}", "SoftID      = ", data.SoftID);
            NcLogger.Trace(mb, "{0}{1}", "SoftName    = ", data.SoftName);
            NcLogger.Trace(mb, "{0}{1}", "SoftVersion = ", data.SoftVersion);
            NcLogger.Trace(mb, "{0}{1}", "SoftGUID    = ", data.SoftGUID);
            NcLogger.Trace(mb, "{0}{1}", "LicenseInfo = ", data.LicenseInfo);
            NcLogger.Trace(mb, "{0}{1}", "InstallDate = ", data.InstallDate);
            NcLogger.Trace(mb, "--------------------■");
        }
        #endregion
        #region 汎用処理

        /// <summary>
        /// 日付の形式をシステムのカルチャの日付形式に整形して返す。
        /// </summary>
        /// <param name="strDate">日付を表す"yyyyMMdd"の形式の文字列</param>
        /// <returns>システムのカルチャの日付形式の文字列</returns>
        public static string FormatDateString(string strDate)
        {
            // Strings shorter than 8 characters, or null, give an empty string, which callers read
            // as "no date". Parsing first tries DateTime.TryParse with the current culture. A
            // compact digit string that this rejects is then parsed exactly as yyyyMMdd. Whichever
            // parse succeeds, the output uses the system culture's yyyyMMdd pattern from
            // NcCultureInfo. Input that fails both parses also returns an empty string.
            if ((strDate != null) && (strDate.Length >= 8)) //SIはyyyyMMddを想定
            {
                //日付のフォーマットをシステムのカルチャから取得
                string dateFormat = NcCultureInfo.GetDateFormat(
                    NcCultureInfo.GetSystemCulture(),
                    NcCultureInfo.DatePattern.YYYYMMDD);

                //DateTimeへパース
                DateTime dateTime = DateTime.MinValue;

                // 任意の日付形式で解析し、失敗した場合はyyyyMMdd形式として解析する
                if (DateTime.TryParse(strDate, out dateTime))
                {
                    return dateTime.ToString(dateFormat);
                }
                else if (DateTime.TryParseExact(strDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dateTime))
                {
                    return dateTime.ToString(dateFormat);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        private static string GetActiveUserSID()
        {
            // Expects the active user as "DOMAIN\name". Empty or null input returns null.
            string activeUserName = OsInformation.GetActiveUserName();
            if (string.IsNullOrEmpty(activeUserName))
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "activeUserが取得できませんでした。");
                return null;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "activeUser:{0}", activeUserName);

            string[] users = activeUserName.Split('\\');
            if (users.Length != 2)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "activeUserの分割に失敗しました。", activeUserName);
                return null;
            }

            string domain = users[0];
            string name = users[1];
            try
            {
                // Backslashes and then single quotes are escaped before the parts are placed
                // inside the quoted WQL literals. Swapping the two Replace calls would double the
                // backslash added for each quote.
                string sQuery = string.Format("SELECT SID FROM Win32_UserAccount Where Domain='{0}' and Name='{1}'",
                    domain.Replace("\\", "\\\\").Replace("'", "\\'"),
                    name.Replace("\\", "\\\\").Replace("'", "\\'"));
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "query:{0}", sQuery);

                var q = new System.Management.ManagementObjectSearcher(sQuery);
                var objCol = q.Get();
                // Returns the SID of the first matching Win32_UserAccount. No match gives null,
                // and any exception during the query is logged and also gives null.
                foreach (System.Management.ManagementObject item in objCol)
                {
                    return (string)item["SID"];
                }
                return null;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return null;
            }
        }

        public static int CollectInstallUpdateSoftData(List<UiSoftInfoData> arrayListSoftInfo, int lastEnvNo)
        {
            // Adds one type-2 record per installed hotfix reported by WMI
            // Win32_QuickFixEngineering and returns the advanced ID. OS major versions below 6
            // return at once. If the last successful query stored in CbsCollectDateTime is less
            // than a day old, the records saved in the CSV by that run are replayed and renumbered
            // instead of querying again. After a full query, the time is stored and only the newly
            // added hotfix records are written to the CSV.
            var mb = MethodBase.GetCurrentMethod();

            NcLogger.Information(mb, "CollectInstallUpdateSoftData Start (OsVersion={0})", Environment.OSVersion.Version.ToString());

            // OSバージョンチェック
            if (Environment.OSVersion.Version.Major < 6)
            {
                // Returns without touching the list or the stored timestamp.
                NcLogger.Information(mb, "CollectInstallUpdateSoftData:OSバージョンが対象外のためCBS情報収集は行わない");
                return lastEnvNo;
            }

            // The same pattern both writes and parses CbsCollectDateTime. If it is changed, stored
            // values no longer parse, and the next call simply performs a full collection.
            string dateFormat = "yyyy/MM/dd HH:mm:ss";

            // 前回データ収集日時の確認
            try
            {
                // The replay path is taken only when the value exists, is non-empty, parses
                // exactly and is less than one day old. For example, a value stored at T means a
                // call before T + 24h replays, and one at or after T + 24h queries again. Any
                // exception here is logged, and a full collection follows.
                if (RegistryUtil.Exists(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "CbsCollectDateTime"))
                {
                    string lastCbsCollectDateTime = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "CbsCollectDateTime");

                    DateTime dtLastScanDate;
                    DateTime dtNow = DateTime.Now;

                    // 前回データ収集日時から1日以上経過しているか判定
                    if (!string.IsNullOrEmpty(lastCbsCollectDateTime) && DateTime.TryParseExact(lastCbsCollectDateTime, dateFormat, null, System.Globalization.DateTimeStyles.None, out dtLastScanDate))
                    {
                        DateTime compareTime = dtLastScanDate.AddDays(1);
                        NcLogger.Trace(mb, "CollectInstallUpdateSoftData:比較対象１={0}, 比較対象２={1}", dtLastScanDate.ToString(dateFormat), dtNow.ToString(dateFormat));
                        if (dtNow.CompareTo(compareTime) < 0)
                        {
                            NcLogger.Information(mb, "CollectInstallUpdateSoftData:前回より1日経過していないためCBS情報収集は行わない:前回={0}, 現日時={1}", dtLastScanDate.ToString(dateFormat), dtNow.ToString(dateFormat));
                            // InputUpdateSoftware renumbers the replayed rows from lastEnvNo and
                            // advances it through ref, so the value returned is past the replayed
                            // records. Replayed records are appended without checking the list for
                            // duplicates.
                            foreach (var data in InputUpdateSoftware(ref lastEnvNo))
                            {
                                arrayListSoftInfo.Add(data);
                            }
                            return lastEnvNo;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Information(mb, "CollectInstallUpdateSoftData:前回収集日時の取得処理に失敗、処理を続行する={0}", ex.ToString());
            }

            NcLogger.Information(mb, "CollectInstallUpdateSoftData:CBS情報収集開始");

            // 今回データ収集日時を書き込む
            string strNowDateTime = DateTime.Now.ToString(dateFormat);

            // Collects only the hotfix records added by this run. Only this list, not the whole
            // inventory, is saved for replay.
            var updatelist = new List<UiSoftInfoData>(); 
            try
            {
                // Each returned object is one installed update. A failure inside the loop body is
                // caught per item, so one bad object is skipped and the rest are still processed.
                var searcherUfs = new System.Management.ManagementObjectSearcher("Select * From Win32_QuickFixEngineering");
                foreach (var u in searcherUfs.Get())
                {
                    try
                    {
                        var softInfo = new UiSoftInfoData();
                        // An item without a HotFixID is skipped and consumes no ID.
                        if (u["HotFixID"] != null)
                        {
                            softInfo.SoftName = u["HotFixID"].ToString();
                        }
                        else
                        {
                            NcLogger.Warning(mb, "CollectInstallUpdateSoftData:HotFixIDが取得できない、処理を続行する");
                            continue;
                        }

                        // The duplicate check here is by name only, against every record already
                        // in the list. A registry entry whose DisplayName equals the hotfix ID
                        // therefore suppresses the hotfix record.
                        var isExist = arrayListSoftInfo.Find(p => p.SoftName == softInfo.SoftName);
                        if (isExist != null)
                        {
                            NcLogger.Trace(mb, "CollectInstallUpdateSoftData:重複しているので追加しない:{0}", isExist.SoftName);
                            continue;
                        }

                        if (u["InstalledOn"] != null)
                        {
                            softInfo.InstallDate = FormatDateString(u["InstalledOn"].ToString());
                        }
                        // InstallDateが空だとヌル値と見做されるのでハイフンを入れる
                        if ((string.IsNullOrEmpty(softInfo.InstallDate)))
                        {
                            softInfo.InstallDate = "-";
                        }
                        softInfo.DeviceID = BzEnvironment.GetMyDeviceID();
                        softInfo.OsID = BzEnvironment.GetMyOsID().ToString();
                        // The ID is taken before the increment, matching the other collectors, so
                        // hotfix IDs continue directly after the records appended before.
                        softInfo.SoftID = lastEnvNo;
                        softInfo.SoftVersion = "-";
                        softInfo.SoftGUID = "-";
                        // Type "2", with "-" in every text field that WMI does not supply. The
                        // same values are written to the CSV and read back on replay.
                        int infoType = 2;
                        softInfo.InfoType = infoType.ToString();
                        softInfo.LicenseInfo = "-";
                        softInfo.ViolateFlag = false;
                        softInfo.Publisher = "-";
                        softInfo.CollectUser = string.Empty;
                        softInfo.UserName = string.Empty;
                        softInfo.UninstallString = "-";
                        arrayListSoftInfo.Add(softInfo);
                        lastEnvNo++;
                        updatelist.Add(softInfo);

                        WriteUiSoftInfoDataLog(MethodBase.GetCurrentMethod(), softInfo);
                    }
                    catch (Exception e)
                    {
                        NcLogger.Warning(mb, "CollectInstallUpdateSoftData:CBS情報の追加処理に失敗、処理を続行する={0}", e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // A failed query returns before the timestamp is written and the CSV is updated,
                // so the next call runs the full query again. Records already appended before the
                // failure remain in the list.
                NcLogger.Error(mb, "CollectInstallUpdateSoftData:CBS情報の取得に失敗");
                NcLogger.Error(e);
                return lastEnvNo; 
            }

            // 次回処理時用に今回実行時間をレジストリに書き込む
            try
            {
                // Written after the query, even when it returned no hotfixes. If the write fails,
                // it is only logged, and the next call queries again.
                RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "CbsCollectDateTime", strNowDateTime);
            }
            catch (Exception ex)
            {
                NcLogger.Warning(mb, "CollectInstallUpdateSoftData:レジストリ出力処理に失敗、処理を続行する={0}", ex.ToString());
            }

            // The returned success flag is not used. A failed write leaves the CSV as it was,
            // while the new timestamp has already been stored.
            OutputUpdateSoftware(updatelist);

            NcLogger.Information(mb, "CollectInstallUpdateSoftData:CBS情報収集終了");

            NcLogger.Information(mb, "CollectInstallUpdateSoftData End");
            return lastEnvNo;
        }

        private static bool OutputUpdateSoftware(List<UiSoftInfoData> list)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            bool isSuccess = true;

            try
            {
                // Writes one CSV line of 12 fields per non-null record, placed by CsvClmIdx index.
                // An IOException on any line is rethrown to the outer catch and ends with false.
                // Any other per-record failure is logged with the record's contents, and the loop
                // goes on.
                using (CsvFileWriter csvWriter = new CsvFileWriter(MakeUpdateSoftwareFilepath(), FileUtil.Encode.UTF8))
                {
                    csvWriter.NullToString = string.Empty;

                    // Its size equals the 12 members of CsvClmIdx. The array is reused for every
                    // row, but each row assigns all 12 slots, so no value carries over between
                    // rows.
                    string[] Data = new string[12];
                    if (list != null
                        && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            if (item == null)
                            {
                                continue;
                            }

                            try
                            {
                                // ソフト情報グループの作成
                                Data[(int)CsvClmIdx.DeviceID] = item.DeviceID;
                                Data[(int)CsvClmIdx.OsID] = item.OsID;
                                Data[(int)CsvClmIdx.SoftID] = item.SoftID.ToString();
                                Data[(int)CsvClmIdx.SoftName] = item.SoftName;
                                Data[(int)CsvClmIdx.SoftVersion] = item.SoftVersion;
                                Data[(int)CsvClmIdx.SoftGUID] = item.SoftGUID;
                                Data[(int)CsvClmIdx.InfoType] = item.InfoType;
                                Data[(int)CsvClmIdx.LicenseInfo] = item.LicenseInfo;
                                Data[(int)CsvClmIdx.InstallDate] = item.InstallDate;
                                Data[(int)CsvClmIdx.Publisher] = item.Publisher;
                                Data[(int)CsvClmIdx.CollectUser] = item.CollectUser;
                                Data[(int)CsvClmIdx.UserName] = item.UserName;

                                NcLogger.Trace(MethodBase.GetCurrentMethod(), "csv data : {0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}",
                                    Data[(int)CsvClmIdx.DeviceID],
                                    Data[(int)CsvClmIdx.OsID],
                                    Data[(int)CsvClmIdx.SoftID],
                                    Data[(int)CsvClmIdx.SoftName],
                                    Data[(int)CsvClmIdx.SoftVersion],
                                    Data[(int)CsvClmIdx.SoftGUID],
                                    Data[(int)CsvClmIdx.InfoType],
                                    Data[(int)CsvClmIdx.LicenseInfo],
                                    Data[(int)CsvClmIdx.InstallDate],
                                    Data[(int)CsvClmIdx.Publisher],
                                    Data[(int)CsvClmIdx.CollectUser],
                                    Data[(int)CsvClmIdx.UserName]
                                );

                                csvWriter.WriteCsvLine(Data);
                            }
                            catch (Exception e)
                            {
                                // IOExceptions are passed to the outer catch so that a broken file
                                // stops the write. Data errors stay local to one record.
                                if (e is System.IO.IOException)
                                {
                                    throw e;
                                }
                                NcLogger.Warning(MethodBase.GetCurrentMethod(), "CBS情報-ファイル出力に失敗しました。{0}（{1}）", e.Message, StringUtil.ReflectionToString(item));
                            }
                        }
                    }
                    csvWriter.Dispose();
                }
            }

            catch (System.IO.IOException e)
            {
                NcLogger.WriteException(e);
                isSuccess = false;
            }

            return isSuccess;
        }

        private static List<UiSoftInfoData> InputUpdateSoftware(ref int envNo)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Reads the CSV written by OutputUpdateSoftware and returns the records without
            // touching the caller's list. A missing file gives an empty list, and envNo is
            // unchanged.
            string filepath = MakeUpdateSoftwareFilepath();

            if (!FileUtil.ExistFile(filepath))
            {
                return new List<UiSoftInfoData>();
            }

            var updateInfos = new List<UiSoftInfoData>();
            using (CsvFileReader csvReader = new CsvFileReader(filepath, FileUtil.Encode.UTF8))
            {
                List<string> csvData = new List<string>();
                csvData = csvReader.ReadCsvLine(false);
                while (csvData != null)
                {
                    // Rows with fewer than 11 fields are logged and skipped and do not consume an
                    // ID. An 11-field row has no UserName column and is still accepted, with an
                    // empty user name.
                    if (csvData.Count >= 11)
                    {
                        var updateInfo = new UiSoftInfoData();
                        try
                        {
                            updateInfo.DeviceID = csvData[(int)CsvClmIdx.DeviceID];
                            updateInfo.OsID = csvData[(int)CsvClmIdx.OsID];
                            // The stored SoftID column is ignored. Each accepted row gets the
                            // current envNo and increments it, so the caller's counter moves past
                            // the replayed records.
                            updateInfo.SoftID = envNo++;
                            updateInfo.SoftName = csvData[(int)CsvClmIdx.SoftName];
                            updateInfo.SoftVersion = csvData[(int)CsvClmIdx.SoftVersion];
                            updateInfo.SoftGUID = csvData[(int)CsvClmIdx.SoftGUID];
                            updateInfo.InfoType = csvData[(int)CsvClmIdx.InfoType];
                            updateInfo.LicenseInfo = csvData[(int)CsvClmIdx.LicenseInfo];
                            updateInfo.InstallDate = csvData[(int)CsvClmIdx.InstallDate];
                            updateInfo.Publisher = csvData[(int)CsvClmIdx.Publisher];
                            // ViolateFlag and UninstallString are not stored in the CSV, so
                            // replayed records keep their default values for those fields.
                            updateInfo.CollectUser = csvData[(int)CsvClmIdx.CollectUser];
                            // UserNameは改修前バージョンからのバージョンアップ対応
                            updateInfo.UserName = (csvData.Count > (int)CsvClmIdx.UserName) ? csvData[(int)CsvClmIdx.UserName] : string.Empty;
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Warning(ex);
                        }
                        updateInfos.Add(updateInfo);
                    }
                    else
                    {
                        NcLogger.Warning(method, "カラム数が違います:{0}", csvData.Count);
                    }
                    csvData = csvReader.ReadCsvLine();
                } // end while
                csvReader.Close();
            }
            return updateInfos;
        }

        private static string MakeUpdateSoftwareFilepath()
        {
            // Both the writer and the reader go through this method, so the directory is created
            // even when the replay path only reads. The file name is fixed, so there is a single
            // replay file per machine.
            var dir = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\Smart\Rst";

            if (!Melvato.Util.FileUtil.ExistDirectory(dir))
            {
                Melvato.Util.FileUtil.CreateDirectory(dir);
            }

            const string CsvFileName = "CollectInstallUpdateSoftData.csv";

            return dir + @"\" + CsvFileName;
        }

        #region *** CSV出力 ***
        /// <summary>
        /// 更新プログラム情報CSV出力列索引
        /// </summary>
        private enum CsvClmIdx : int
        {
            /// <summary>デバイスID</summary>
            DeviceID = 0,
            /// <summary>OSID</summary>
            OsID,
            /// <summary>ソフトID</summary>
            SoftID,
            /// <summary>ソフト名</summary>
            SoftName,
            /// <summary>ソフトバージョン</summary>
            SoftVersion,
            /// <summary>GUID</summary>
            SoftGUID,
            /// <summary>種別</summary>
            InfoType,
            /// <summary>ライセンス情報</summary>
            LicenseInfo,
            /// <summary>インストール日</summary>
            InstallDate,
            /// <summary>販売元</summary>
            Publisher,
            /// <summary>アンインストールユーザ区分</summary>
            CollectUser,
            /// <summary>ユーザー名</summary>
            UserName
        }
        #endregion
    }
}
