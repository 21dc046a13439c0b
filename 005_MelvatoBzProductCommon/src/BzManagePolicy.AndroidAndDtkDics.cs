using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    public static partial class BzManagePolicy
    {
        #region メソッド

        #region GetUserDicAndroidRequiredApplication
        /// <summary>
        /// 辞書リストから指定の辞書リストを取得する
        /// </summary>
        /// <param name="key">辞書が格納されているリストのキー名</param>
        /// <param name="policyId">管理ポリシーのID</param>
        /// <param name="policyVersion">管理ポリシーのバージョン</param>
        /// <returns></returns>
        public static List<BzMPDicRequiredApplication> GetUserDicAndroidRequiredApplication(string key, long policyId, string policyVersion)
        {
            // Comes back empty when GetTargetPolicy returns false, the list item is missing, its
            // count is 0, or reading fails before the first entry is added.
            List<BzMPDicRequiredApplication> ret = new List<BzMPDicRequiredApplication>();

            // GetTargetPolicy fills this with the policy chosen by policyId and policyVersion, and
            // every read below goes to that file instead of the shared policyXml. When the call
            // returns false, nothing is read or logged and the empty list is returned.
            XmlConfigFile requireXml = null;
            // 引数のポリシー適用ファイルを取得
            if (GetTargetPolicy(policyId, policyVersion, ref requireXml))
            {
                // Holds the number of entries, read from the value stored under the list item's
                // own name.
                int downCnt = 0;
                // Compared with the list-flag attribute in the query, so only an item whose
                // attribute named by ManagePolicyItemList is exactly the text True qualifies.
                string valid = "True";
                // One builder serves every key; each lookup appends a whole key and then sets
                // Length to 0, because without the reset the next key would start with the
                // previous one.
                StringBuilder xPath = new StringBuilder();
                try
                {
                    // The placeholders are filled in order: the item path, the Name attribute
                    // equal to key, the list-flag attribute equal to True, and the selection of
                    // the item's Name attribute. A match therefore returns the same text as key,
                    // and null means no such enabled list item exists.
                    string nodeName = requireXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", key, ManagePolicyItemList, valid, "Name");

                    // 辞書が存在しない
                    if (nodeName == null)
                    {
                        // A missing list is logged only at trace level and is not an error; the
                        // caller gets the empty list.
                        NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return ret;
                    }

                    // ダウンロードファイル数を取得
                    downCnt = GetPolicyValueAsInt(nodeName, policyId, policyVersion);

                    // ダウンロードファイルがないので空のリストを返却
                    if (downCnt == 0)
                    {
                        // A count of 0 is logged with the list name and also yields the empty
                        // list, without reading any entry keys.
                        NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                        return ret;
                    }
                    // Entries are numbered from 1 to the count inclusive. With nodeName N and i =
                    // 2, the keys read are N.2.Code, N.2.AndroidName, N.2.AndroidDisplayName and
                    // N.2.AndroidVersion, all taken from the policy chosen by policyId and
                    // policyVersion.
                    for (int i = 1; i <= downCnt; i++)
                    {
                        BzMPDicRequiredApplication entity = new BzMPDicRequiredApplication();
                        // Code goes through the integer lookup and the other three fields are read
                        // as strings; each statement ends by clearing xPath so the next key starts
                        // empty.
                        entity.Code = GetPolicyValueAsInt(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion); xPath.Length = 0;
                        entity.AndroidName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidName").ToString(), policyId, policyVersion); xPath.Length = 0;
                        entity.AndroidDisplayName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidDisplayName").ToString(), policyId, policyVersion); xPath.Length = 0;
                        entity.AndroidVersion = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidVersion").ToString(), policyId, policyVersion); xPath.Length = 0;
                        // Entries are added one at a time, so an exception while reading entry k
                        // leaves entries 1 to k-1 in the returned list.
                        ret.Add(entity);
                    }
                }
                catch (Exception ex)
                {
                    // The log always names AndroidRequiredApplication whatever key was passed;
                    // execution then falls through to return what was collected.
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "AndroidRequiredApplication", ex.Message));
                }
            }

            // Reached both after a full read and after a caught exception.
            return ret;
        }
        #endregion

        #region GetUserDicAndroidProhibitApplication
        /// <summary>
        /// 辞書リストから「禁止アプリケーション(Android)」を取得する
        /// </summary>
        /// <returns></returns>
        /// <remarks>ポリシーを再読み込みしていないので、操作部に渡さないようにする。</remarks>
        public static List<BzMPDicProhibitApplication> GetUserDicAndroidProhibitApplication()
        {
            // Delegates with the fixed Android prohibited-application key, so it reads from
            // whatever policy is currently loaded in policyXml.
            return GetUserDicAndroidProhibitApplication(MPDICNAME_ANDROID_PROHIBITAPPLICATION);
        }
        /// <summary>
        /// 辞書リストから指定の辞書リストを取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static List<BzMPDicProhibitApplication> GetUserDicAndroidProhibitApplication(string key)
        {
            // Comes back empty when the list item is missing, its count is 0, or reading fails
            // before the first entry is added.
            List<BzMPDicProhibitApplication> ret = new List<BzMPDicProhibitApplication>();

            int downCnt = 0;
            string valid = "True";
            // Reset after every lookup so each key is built from scratch.
            StringBuilder xPath = new StringBuilder();
            try
            {
                // Same query as the versioned overload, but run against the shared policyXml
                // instead of a policy loaded by ID and version.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", key, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    // A missing list is logged only at trace level; the caller gets the empty
                    // list.
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // ダウンロードファイル数を取得
                downCnt = GetPolicyValueAsInt(nodeName);

                // ダウンロードファイルがないので空のリストを返却
                if (downCnt == 0)
                {
                    // A count of 0 ends the read here without touching any entry keys.
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }
                // Same key layout as the versioned overload, name.i.Field for i from 1 to the
                // count, but the lookups use the single-argument overloads that read the loaded
                // policy.
                for (int i = 1; i <= downCnt; i++)
                {
                    BzMPDicProhibitApplication entity = new BzMPDicProhibitApplication();
                    entity.Code = GetPolicyValueAsInt(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("Code").ToString()); xPath.Length = 0;
                    entity.AndroidName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidName").ToString()); xPath.Length = 0;
                    entity.AndroidDisplayName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidDisplayName").ToString()); xPath.Length = 0;
                    entity.AndroidVersion = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidVersion").ToString()); xPath.Length = 0;
                    // Entries added before a failure stay in the list, since the catch block does
                    // not clear it.
                    ret.Add(entity);
                }
            }
            catch (Exception ex)
            {
                // Logs under the fixed name AndroidProhibitApplication whatever key was passed.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "AndroidProhibitApplication", ex.Message));
            }

            return ret;
        }
        /// <summary>
        /// 辞書リストから「禁止アプリケーション(Android)」を取得する
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="policyVersion"></param>
        /// <returns></returns>
        /// <remarks>ポリシーを再読み込みしていないので、操作部に渡さないようにする。</remarks>
        public static List<BzMPDicProhibitApplication> GetUserDicAndroidProhibitApplication(string key, long policyId, string policyVersion)
        {
            // Comes back empty when the policy cannot be loaded, the list is missing or empty, or
            // reading fails before the first entry.
            List<BzMPDicProhibitApplication> ret = new List<BzMPDicProhibitApplication>();

            // Receives the policy for policyId and policyVersion; when GetTargetPolicy returns
            // false nothing is read and the empty list is returned.
            XmlConfigFile prohibitXml = null;
            // 引数のポリシー適用ファイルを取得
            if (GetTargetPolicy(policyId, policyVersion, ref prohibitXml))
            {
                int downCnt = 0;
                string valid = "True";
                // Reset after every lookup so each key is built from scratch.
                StringBuilder xPath = new StringBuilder();
                try
                {
                    // Same item query as the other readers, run against the policy loaded above;
                    // null means no enabled list item named by key.
                    string nodeName = prohibitXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", key, ManagePolicyItemList, valid, "Name");
                    // 辞書が存在しない
                    if (nodeName == null)
                    {
                        NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return ret;
                    }

                    // ダウンロードファイル数を取得
                    downCnt = GetPolicyValueAsInt(nodeName, policyId, policyVersion);

                    // ダウンロードファイルがないので空のリストを返却
                    if (downCnt == 0)
                    {
                        NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                        return ret;
                    }
                    // Reads name.i.Code and the three Android string fields for each i from 1 to
                    // the count, passing policyId and policyVersion to every lookup.
                    for (int i = 1; i <= downCnt; i++)
                    {
                        BzMPDicProhibitApplication entity = new BzMPDicProhibitApplication();
                        entity.Code = GetPolicyValueAsInt(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion); xPath.Length = 0;
                        entity.AndroidName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidName").ToString(), policyId, policyVersion); xPath.Length = 0;
                        entity.AndroidDisplayName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidDisplayName").ToString(), policyId, policyVersion); xPath.Length = 0;
                        entity.AndroidVersion = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("AndroidVersion").ToString(), policyId, policyVersion); xPath.Length = 0;
                        // Entries added before a failure stay in the returned list.
                        ret.Add(entity);
                    }
                }
                catch (Exception ex)
                {
                    // Logs under the fixed name AndroidProhibitApplication, then returns the
                    // partial list.
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "AndroidProhibitApplication", ex.Message));
                }
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// ユーザ辞書リスト(ProhibitAppScanFolder)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List:BzMPDicProhibitAppScanFolder)</returns>
        public static List<BzMPDicProhibitAppScanFolder> GetUserDicProhibitAppScanFolder()
        {
            // Comes back empty when the scan-folder list is missing, has a count of 0, or reading
            // fails before the first entry.
            List<BzMPDicProhibitAppScanFolder> ret = new List<BzMPDicProhibitAppScanFolder>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // Looks up the list under MPDICNAME_PROHIBITAPPSCANFOLDER in the shared policyXml.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_PROHIBITAPPSCANFOLDER, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }

                // Each entry is a single value stored directly under name.i, with no field suffix:
                // with nodeName N and a count of 2, the paths read are N.1 and N.2.
                for (int i = 1; i <= cnt; i++)
                {
                    BzMPDicProhibitAppScanFolder entity = new BzMPDicProhibitAppScanFolder();
                    // Code is the entry's position in the list, not a value from the policy.
                    entity.Code = i;
                    entity.Path = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).ToString()); xPath.Length = 0;
                    // No per-entry flag is read for this list, so every returned entry is marked
                    // valid.
                    entity.Valid = true;
                    ret.Add(entity);
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the entries read before the failure.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(ProhibitAppScanFolder)を取得できませんでした。詳細：{0}", ex.Message));
            }

            return ret;
        }


        /// <summary>
        /// ユーザ辞書リスト(AndroidTellNumber)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List：BzMPDicTelNumber)</returns>
        public static List<BzMPDicTelNumber> GetUserDicTellNumber()
        {
            // Comes back empty when the phone-number list is missing, has a count of 0, or reading
            // fails before the first entry.
            List<BzMPDicTelNumber> ret = new List<BzMPDicTelNumber>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // Looks up the list under MPDICNAME_ANDROID_TELNUMBER in the shared policyXml.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_ANDROID_TELNUMBER, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }

                // Phone numbers are single values under name.i, so a count of 3 reads name.1,
                // name.2 and name.3.
                for (int i = 1; i <= cnt; i++)
                {
                    BzMPDicTelNumber entity = new BzMPDicTelNumber();
                    // Code is the position i, not a value taken from the policy.
                    entity.Code = i;
                    // Clears the builder before the key is built, in addition to the reset after
                    // the lookup.
                    xPath.Length = 0;
                    entity.Number = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).ToString()); xPath.Length = 0;
                    // No per-entry flag is read, so every number is marked valid.
                    entity.Valid = true;
                    ret.Add(entity);
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the numbers read before the failure.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(TelNumber)を取得できませんでした。詳細：{0}", ex.Message));
            }

            return ret;
        }

        /// <summary>
        /// ユーザ辞書リスト(AccessPointList)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List：BzMPDicAccessPointList)</returns>
        public static List<BzMPDicAccessPointList> GetUserDicAccessPoint()
        {
            // Comes back empty when the access-point list is missing, has a count of 0, or reading
            // fails before the first entry.
            List<BzMPDicAccessPointList> ret = new List<BzMPDicAccessPointList>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // Looks up the list under MPDICNAME_ANDROID_ACCESSPOINTLIST in the shared
                // policyXml.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_ANDROID_ACCESSPOINTLIST, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }

                // Each access point is one SSID stored directly under name.i.
                for (int i = 1; i <= cnt; i++)
                {
                    BzMPDicAccessPointList entity = new BzMPDicAccessPointList();
                    // Code is the position i, not a value taken from the policy.
                    entity.Code = i;
                    xPath.Length = 0;
                    // The value under name.i becomes the SSID with no further parsing.
                    entity.Ssid = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).ToString()); xPath.Length = 0;
                    // No per-entry flag is read, so every access point is marked valid.
                    entity.Valid = true;
                    ret.Add(entity);
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the entries read before the failure.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(AccessPointList)を取得できませんでした。詳細：{0}", ex.Message));
            }

            return ret;
        }

        /// <summary>
        /// ユーザ辞書リスト(BlackListApplication)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List：BzMPDicBlackListApplication)</returns>
        public static List<BzMPDicBlackListApplication> GetUserDicBlackListApplication()
        {
            // Comes back empty when the package-name list is missing, has a count of 0, or reading
            // fails before the first entry.
            List<BzMPDicBlackListApplication> ret = new List<BzMPDicBlackListApplication>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // The list is found under MPDICNAME_ANDROID_PACKAGE_NAME, although the entities
                // are blacklist applications.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_ANDROID_PACKAGE_NAME, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }

                // Each entry is one package name stored directly under name.i.
                for (int i = 1; i <= cnt; i++)
                {
                    BzMPDicBlackListApplication entity = new BzMPDicBlackListApplication();
                    // Code is the position i, not a value taken from the policy.
                    entity.Code = i;
                    xPath.Length = 0;
                    entity.Package_name = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).ToString()); xPath.Length = 0;
                    // No per-entry flag is read, so every package name is marked valid.
                    entity.Valid = true;
                    ret.Add(entity);
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the entries read before the failure.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(BlackListApplication)を取得できませんでした。詳細：{0}", ex.Message));
            }

            return ret;
        }

        /// <summary>
        /// ユーザ辞書（万能ランチャー)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List：BzMPDicLauncher)</returns>
        public static List<BzMPDicLauncher> GetUserDicLauncherList()
        {
            // Reads the list under MPDICNAME_LAUNCHER_LIST, the variant used when isAfter is
            // false.
            return GetUserDicLauncherList(false);
        }

        /// <summary>
        /// ユーザ辞書(SE.CM.万能ランチャー)を取得する
        /// </summary>
        /// <param name="isAfter">起動後辞書の場合にはTure</param>
        /// <returns>ユーザ辞書リスト(List：BzMPDicLauncher)</returns>
        public static List<BzMPDicLauncher> GetUserDicLauncherList(bool isAfter)
        {
            // Comes back empty when the chosen launcher list is missing, has a count of 0, or
            // reading fails before the first entry.
            List<BzMPDicLauncher> ret = new List<BzMPDicLauncher>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // isAfter picks between two separate policy lists; both are read with the same
                // entry layout below.
                string key = isAfter ? MPDICNAME_LAUNCHER_CHECK_AFTER_LIST : MPDICNAME_LAUNCHER_LIST;
                // Null here means the chosen list item is missing or its list flag is not True.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", key, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }
                // Each launcher entry has five fields under name.i: Code, ApplicationPath, Args,
                // Wait and a validity field.
                for (int i = 1; i <= cnt; i++)
                {
                    BzMPDicLauncher entity = new BzMPDicLauncher();
                    xPath.Length = 0;
                    // Code is read from the policy here, unlike the single-value lists, which
                    // number their entries by position.
                    entity.Code = GetPolicyValueAsInt(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("Code").ToString()); xPath.Length = 0;
                    entity.ApplicationPath = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("ApplicationPath").ToString()); xPath.Length = 0;
                    entity.Args = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("Args").ToString()); xPath.Length = 0;
                    // Wait goes through the boolean lookup, as does the validity field below.
                    entity.Wait = GetPolicyValueAsBool(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("Wait").ToString()); xPath.Length = 0;
                    // The validity field is named by ManagePolicyItemValid and read from the
                    // policy, so entries come back with whatever Valid the policy gives them
                    // instead of being forced to true.
                    entity.Valid = GetPolicyValueAsBool(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString()); xPath.Length = 0;
                    ret.Add(entity);
                }
            }
            catch (Exception ex)
            {
                // Logs under the fixed name Launcher for both variants, then returns the entries
                // read so far.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "Launcher", ex.Message));
            }

            return ret;
        }

        /// <summary>
        /// 辞書リスト(実行マシンリスト)から[SE.EXC.MACHINE]リストを取得する
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicSecurityExecMachine> GetUserDicSecurityExecMachine()
        {
            // Stays empty on any exception, because entries are only copied in after every data
            // item has been processed.
            List<BzMPDicSecurityExecMachine> entities = new List<BzMPDicSecurityExecMachine>();
            try
            {
                // Works on the flat list of policy values rather than the XPath item query, so no
                // count is read; entries are discovered from their names.
                List<BzManagePolicyData> manageData = GetPolicyValueDataList();
                // Keyed by the entry number parsed from each name, so fields of one entry that
                // arrive in any order end up on one object.
                Dictionary<int, BzMPDicSecurityExecMachine> entityDic = new Dictionary<int, BzMPDicSecurityExecMachine>();
                foreach (BzManagePolicyData data in manageData)
                {
                    // Only items flagged valid whose name contains SE_EXC_MACHINE. anywhere are
                    // used.
                    if (data.Valid && data.Name.IndexOf("SE_EXC_MACHINE.") >= 0)
                    {
                        // A name such as SE_EXC_MACHINE.3.HDD splits into SE_EXC_MACHINE, 3 and
                        // HDD: the middle part selects the entry and the last part selects the
                        // field.
                        string[] nameChildren = data.Name.Split('.');
                        if (nameChildren.Length > 1)
                        {
                            // int.Parse throws on a non-numeric middle part, and the catch block
                            // then ends the whole read.
                            int no = int.Parse(nameChildren[1]);
                            if (!entityDic.ContainsKey(no))
                            {
                                // The entity is created the first time its number appears; later
                                // fields for that number fill in the same object.
                                entityDic.Add(no, new BzMPDicSecurityExecMachine());
                            }
                            BzMPDicSecurityExecMachine entity = entityDic[no];
                            // The third name part picks which property receives this item's value.
                            switch (nameChildren[2])
                            {
                                // Code uses int.Parse and the flag fields use bool.Parse, which
                                // accepts True or False in any letter case; one value that cannot
                                // be parsed aborts the whole read.
                                case "Code": entity.Code = int.Parse(data.Value); break;
                                case "DeviceID": entity.DeviceId = data.Value; break;
                                case "AssetNo": entity.AssetNo = data.Value; break;
                                case "ScreenSaver": entity.ExecScreenSaverCheck = bool.Parse(data.Value); break;
                                case "BIOS": entity.ExecBIOSCheck = bool.Parse(data.Value); break;
                                case "HDD": entity.ExecHDDCheck = bool.Parse(data.Value); break;
                                case "Encryption": entity.ExecEncryptionCheck = bool.Parse(data.Value); break;
                                case "Valid": entity.Valid = bool.Parse(data.Value); break;
                                // Field names not listed above are skipped without error.
                                default:
                                    break;
                            }
                        }
                    }
                }
                // Copies the pairs out so they can be sorted; the dictionary itself gives no
                // ordering guarantee.
                List<KeyValuePair<int, BzMPDicSecurityExecMachine>> list = new List<KeyValuePair<int, BzMPDicSecurityExecMachine>>(entityDic);
                // Sorts by entry number ascending, so entries numbered 3, 1 and 2 come out as 1, 2
                // and 3.
                list.Sort((x, y) => x.Key - y.Key);
                foreach (KeyValuePair<int, BzMPDicSecurityExecMachine> pair in list)
                {
                    // Only the entities are returned; their numbers survive only through this
                    // ordering and whatever Code value was read.
                    entities.Add(pair.Value);
                }
            }
            catch (Exception ex)
            {
                // Logs the failure; the returned list is empty because the copy step was not
                // reached.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(SecurityExecMachine)を取得できませんでした。詳細：{0}", ex.Message));
            }

            // Returned in entry-number order after a full read.
            return entities;
        }
        
        #region DTK認証系 Jira:NBDEV-3661
        /// <summary>
        /// ユーザ辞書リスト(ForbiddenLogonUserList)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List:BzMPDicDTKForbiddenLogonUserList)</returns>
        public static List<BzMPDicDTKForbiddenLogonUserList> GetDTKForbiddenLogonUserList()
        {
            // Comes back empty when the forbidden-logon list is missing, has a count of 0, or
            // reading fails before the first entry.
            List<BzMPDicDTKForbiddenLogonUserList> ret = new List<BzMPDicDTKForbiddenLogonUserList>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // Looks up the list under MPDICNAME_DTK_FORBIDDENLOGONUSERGROUP in the shared
                // policyXml.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_DTK_FORBIDDENLOGONUSERGROUP, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }

                // Each entry reads name.i.iForbiddenLogonUserGroupCommand as an integer and
                // name.i.szForbiddenLogonUserGroup as a string. Unlike the other DTK lists, no
                // effectFlg check filters the entries.
                for (int i = 1; i <= cnt; i++)
                {
                    BzMPDicDTKForbiddenLogonUserList entity = new BzMPDicDTKForbiddenLogonUserList();
                    // The builder is cleared after this lookup rather than before it, so it relies
                    // on starting each iteration empty; the reset after the second lookup ensures
                    // that.
                    entity.ForbiddenLogonUserGroupCommand = GetPolicyValueAsInt(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("iForbiddenLogonUserGroupCommand").ToString());
                    xPath.Length = 0;
                    // Uses the two-argument GetPolicyValue overload with true, as every string
                    // read in the DTK lists does.
                    entity.ForbiddenLogonUserGroup = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("szForbiddenLogonUserGroup").ToString(), true);
                    xPath.Length = 0;
                    ret.Add(entity);
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the entries read before the failure.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKForbiddenLogonUserList", ex.Message));
            }

            return ret;
        }


        /// <summary>
        /// ユーザ辞書リスト(DTKProcessList)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List:BzMPDicDTKProcessList)</returns>
        public static List<BzMPDicDTKProcessList> GetDTKProcessList()
        {
            // Comes back empty when the process list is missing, has a count of 0, has no entry
            // whose effectFlg is 1, or fails before the first kept entry.
            List<BzMPDicDTKProcessList> ret = new List<BzMPDicDTKProcessList>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // Looks up the list under MPDICNAME_DTK_FILEOPE_IPROCESSGROUP in the shared
                // policyXml.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_DTK_FILEOPE_IPROCESSGROUP, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }

                // Every position from 1 to the count is visited, but only some become entries.
                for (int i = 1; i <= cnt; i++)
                {
                    xPath.Length = 0;
                    // effectFlg is read first, and only the exact string 1 keeps the entry; any
                    // other value, including null, skips it without reading its other fields.
                    string effectFlg = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("effectFlg").ToString(), true);
                    // With a count of 3 and flags 1, 0 and 1, the result holds two entries built
                    // from positions 1 and 3, so list indexes no longer match policy positions.
                    if (effectFlg == "1")
                    {
                        BzMPDicDTKProcessList entity = new BzMPDicDTKProcessList();
                        // Always 1 for a kept entry, since only those reach this point.
                        entity.EffectFlg = effectFlg;
                        xPath.Length = 0;
                        entity.RecordOperation = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("iRecordOperation").ToString(), true);
                        xPath.Length = 0;
                        // The policy field iLinkExt is stored in the property LingExt.
                        entity.LingExt = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("iLinkExt").ToString(), true);
                        xPath.Length = 0;
                        // No reset follows this lookup; the reset at the top of the next iteration
                        // clears the builder first.
                        entity.ProcessName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("szProcessName").ToString(), true);
                        ret.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the kept entries read before the failure.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKProcessList", ex.Message));
            }

            return ret;
        }

        /// <summary>
        /// ユーザ辞書リスト(DTKSzExtList)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List:BzMPDicDTKSzExtList)</returns>
        public static List<BzMPDicDTKSzExtList> GetDTKSzExtList()
        {
            // Comes back empty when the extension list is missing, has a count of 0, or has no
            // entry whose effectFlg is 1.
            List<BzMPDicDTKSzExtList> ret = new List<BzMPDicDTKSzExtList>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // Looks up the list under MPDICNAME_DTK_FILEOPE_IEXTGROUP in the shared policyXml.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_DTK_FILEOPE_IEXTGROUP, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }

                for (int i = 1; i <= cnt; i++)
                {
                    xPath.Length = 0;
                    // Only an effectFlg of exactly 1 keeps the entry; others are skipped, so the
                    // result can be shorter than the count.
                    string effectFlg = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("effectFlg").ToString(), true);
                    if (effectFlg == "1")
                    {
                        BzMPDicDTKSzExtList entity = new BzMPDicDTKSzExtList();
                        entity.EffectFlg = effectFlg;
                        xPath.Length = 0;
                        // Each kept entry carries just the value under name.i.szExtName.
                        entity.SzExtName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("szExtName").ToString(), true);
                        ret.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the kept entries read before the failure.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKSzExtList", ex.Message));
            }

            return ret;
        }

        /// <summary>
        /// ユーザ辞書リスト(ExcludeFolderList)を取得する
        /// </summary>
        /// <returns>ユーザ辞書リスト(List:BzMPDicDTKExcludeFolderList)</returns>
        public static List<BzMPDicDTKExcludeFolderList> GetDTKExcludeFolderList()
        {
            // Comes back empty when the exclude-folder list is missing, has a count of 0, or has
            // no entry whose effectFlg is 1.
            List<BzMPDicDTKExcludeFolderList> ret = new List<BzMPDicDTKExcludeFolderList>();

            int cnt = 0;
            string valid = "True";
            StringBuilder xPath = new StringBuilder();
            try
            {
                // Looks up the list under MPDICNAME_DTK_FILEOPE_IEXCLUDEFOLDERGROUP in the shared
                // policyXml.
                string nodeName = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_DTK_FILEOPE_IEXCLUDEFOLDERGROUP, ManagePolicyItemList, valid, "Name");

                // 辞書が存在しない
                if (nodeName == null)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return ret;
                }

                // 件数を取得
                cnt = GetPolicyValueAsInt(nodeName);

                // 件数がないので空のリストを返却
                if (cnt == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", nodeName);
                    return ret;
                }

                // Entries are read from 1 up to the count.
                for (int i = 1; i <= cnt; i++)
                {
                    // Clears the builder at the start of each iteration, since the previous
                    // iteration ends without a reset.
                    xPath.Length = 0;
                    // Only an effectFlg of exactly 1 keeps the entry; with flags 0 and 1 for a
                    // count of 2, one entry is returned, taken from position 2.
                    string effectFlg = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("effectFlg").ToString(), true);
                    if (effectFlg == "1")
                    {
                        BzMPDicDTKExcludeFolderList entity = new BzMPDicDTKExcludeFolderList();
                        entity.EffectFlg = effectFlg;
                        xPath.Length = 0;
                        // Each kept entry carries just the folder name under
                        // name.i.szExcludeFolderName.
                        entity.SzExcludeFolderName = GetPolicyValue(xPath.Append(nodeName).Append(".").Append(i).Append(".").Append("szExcludeFolderName").ToString(), true);
                        ret.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the kept entries read before the failure.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKExcludeFolderList", ex.Message));
            }

            // Returned after a full read or after a caught exception, in policy position order.
            return ret;
        }
        #endregion
        #endregion
    }
}
