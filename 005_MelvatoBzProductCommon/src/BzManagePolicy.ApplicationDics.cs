/*
 * Reads dictionary-style lists out of a management policy and turns each into a list of typed
 * entries: WSUS exclusion categories, required applications, prohibited applications, and hard
 * disk models to encrypt or to exclude from encryption. Every method follows one path. An XPath
 * lookup first confirms that the named dictionary list exists and is flagged "True". A count is
 * then read under the list name, and each entry's fields are read by composed keys of the form
 * name.index.field, with one StringBuilder reused and cleared after every key. Overloads without
 * parameters read from the shared policyXml through the single-argument value readers. Overloads
 * taking a policy ID and version first load that policy with GetTargetPolicy and pass the ID and
 * version on every read.
 */
using Melvato.Common;
using Melvato.Util;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 運用ポリシー共通定義ファイル
    /// </summary>
    public static partial class BzManagePolicy
    {
        ///<summary>
        /// 指定ポリシーIDの除外カテゴリリストプロパティコレクションを取得します。
        /// </summary>
        public static List<BzMPDicWsusExcCategory> GetUserDicWsusExcCategory(long policyId, string policyVersion)
        {
            // Created before any check, so every early exit, including a failed policy load,
            // returns an empty list rather than null.
            List<BzMPDicWsusExcCategory> categoryList = new List<BzMPDicWsusExcCategory>();

            XmlConfigFile policyXmlObj = null;
            // GetTargetPolicy fills policyXmlObj by reference. When it reports false the method
            // returns before touching the XML, so policyXmlObj is used only after a successful
            // load.
            if (!GetTargetPolicy(policyId, policyVersion, ref policyXmlObj))
            {
                return categoryList;
            }
            int categoryCount = 0;
            // Compared as text inside the XPath predicate, so the list attribute must read exactly
            // "True". Any other value leaves the list unmatched.
            string validFlag = "True";
            // One builder serves every key in the loop. Each read appends a complete key, and the
            // line after it clears the builder with Length = 0.
            StringBuilder query = new StringBuilder();

            try
            {
                // The pattern expands to prefix[@Name = '<constant>' and
                // @<ManagePolicyItemList>='True']/@Name. It selects the policy item whose Name
                // equals the WSUS category constant and whose list attribute is "True", and
                // returns that Name. Because the predicate pins Name, a non-null result equals the
                // constant. The step works as a presence-and-flag check that also supplies the key
                // prefix for every read below.
                string dicListName = policyXmlObj.GetNodeValue(
                    "{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEWSUSEXCCATEGORY, ManagePolicyItemList, validFlag, "Name");

                // Null means no item matched: the list is absent or its flag is not "True". Only a
                // trace is logged and the empty list is returned.
                if (dicListName == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return categoryList;
                }

                // The bare list name holds the number of entries, which are numbered from 1 up to
                // this value.
                categoryCount = GetPolicyValueAsInt(dicListName, policyId, policyVersion);
                // Only exactly zero is traced. A negative count also yields an empty list, because
                // the loop below never runs.
                if (categoryCount == 0)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicListName);
                    return categoryList;
                }

                // Indices are 1-based and inclusive, so a count of 3 reads entries 1, 2 and 3.
                for (int i = 1; i <= categoryCount; i++)
                {
                    BzMPDicWsusExcCategory category = new BzMPDicWsusExcCategory();

                    // Keys take the form name.index.field. With list name L and i = 2 this reads
                    // "L.2.Code". ToString runs before the call, so the key is complete when it is
                    // passed.
                    category.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                    // Clearing here is required. Without it the next Append would extend the
                    // previous key, producing "L.2.CodeL.2.Category".
                    query.Length = 0;

                    category.Category = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Category").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    category.MsrcSeverity = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("MsrcSeverity").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    category.Explanation = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Explanation").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    // The validity field name comes from ManagePolicyItemValid rather than a
                    // literal, so every dictionary list in this file uses the same leaf name.
                    category.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                    query.Length = 0;

                    // The entry is added only after all five fields are read. If a read throws,
                    // this entry is dropped while earlier entries stay in the list.
                    categoryList.Add(category);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the reads ends the loop. It is logged with the
                // list label and its message, and control falls through to return the entries
                // gathered so far.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusExcCategory", ex.Message));
            }

            return categoryList;
        }


        ///<summary>
        /// 既存使用箇所の為、既存ポリシーIDを使用して取得
        /// 必須アプリケーションリストプロパティコレクションを取得します。
        /// </summary>
        public static List<BzMPDicRequiredApplication> GetUserDicRequiredApplication()
        {
            // Returned empty when the list is missing, has a count of zero, or fails to read
            // before its first entry completes.
            List<BzMPDicRequiredApplication> listApp = new List<BzMPDicRequiredApplication>();

            int applicationCount = 0;
            string validFlag = "True";
            StringBuilder query = new StringBuilder();

            try
            {
                // Same lookup as the policy-specific overload, but against the shared policyXml.
                // No GetTargetPolicy step guards it here, so that field must already hold the
                // policy to be read.
                string dicListName = policyXml.GetNodeValue(
                    "{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEREQUIREDAPPLICATION, ManagePolicyItemList, validFlag, "Name");

                if (dicListName == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return listApp;
                }

                // Single-argument reads pass no ID or version, so they read the same default
                // policy as policyXml.
                applicationCount = GetPolicyValueAsInt(dicListName);
                if (applicationCount == 0)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicListName);
                    return listApp;
                }

                for (int i = 1; i <= applicationCount; i++)
                {
                    BzMPDicRequiredApplication app = new BzMPDicRequiredApplication();
                    // With list name L and i = 1 this reads "L.1.Code". The builder is cleared on
                    // the next line before the next key.
                    app.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Code").ToString());
                    query.Length = 0;

                    app.AlarmLevel = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("AlarmLevel").ToString());
                    query.Length = 0;

                    app.Title = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Title").ToString());
                    query.Length = 0;

                    app.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    query.Length = 0;

                    // ItemNum decides the entry's shape. It is read as text so that a missing
                    // value (null) can be told apart from a number.
                    string itemNum = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("ItemNum").ToString());
                    query.Length = 0;

                    // Initialised for every entry, so ReqAppList is an empty list rather than null
                    // when the application uses the single-item shape.
                    app.ReqAppList = new List<BzMPDicRequiredApplicationDetail>();

                    // With no ItemNum, the entry describes one item directly, and its file and
                    // registry fields are read onto the application object itself.
                    if (itemNum == null)
                    {
                        app.ItemType = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("ItemType").ToString());
                        query.Length = 0;

                        app.FileName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileName").ToString());
                        query.Length = 0;

                        app.FileVersion = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileVersion").ToString());
                        query.Length = 0;

                        app.LastDate = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("LastDate").ToString());
                        query.Length = 0;

                        app.LastTime = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("LastTime").ToString());
                        query.Length = 0;

                        // The four registry fields are read independently; nothing here checks
                        // that they form a consistent key, subkey, value-name, type and data set.
                        app.RegKey = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegKey").ToString());
                        query.Length = 0;

                        app.RegSubKey = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegSubKey").ToString());
                        query.Length = 0;

                        app.RegValueName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegValueName").ToString());
                        query.Length = 0;

                        app.RegType = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegType").ToString());
                        query.Length = 0;

                        app.RegData = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegData").ToString());
                        query.Length = 0;
                    }
                    else
                    {
                        // A non-numeric ItemNum makes int.Parse throw. The catch below handles it,
                        // which ends the whole read and keeps only the applications already added.
                        int count = int.Parse(itemNum);
                        if (count == 0)
                        {
                            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}のアプリケーション登録件数が0件", dicListName);
                            // continue skips listApp.Add, so an application whose ItemNum is 0 is
                            // left out of the result entirely rather than added with an empty
                            // ReqAppList.
                            continue;
                        }

                        // Detail keys gain a second index: list L, application i = 2 and detail j
                        // = 3 give keys like "L.2.3.FileName".
                        for (int j = 1; j <= count; j++)
                        {
                            BzMPDicRequiredApplicationDetail detail = new BzMPDicRequiredApplicationDetail();
                            // Each detail repeats the application-level fields but reads them from
                            // its own i.j prefix, so the values can differ per detail.
                            detail.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("Code").ToString());
                            query.Length = 0;

                            detail.ItemType = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("ItemType").ToString());
                            query.Length = 0;

                            detail.FileName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("FileName").ToString());
                            query.Length = 0;

                            detail.FileVersion = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("FileVersion").ToString());
                            query.Length = 0;

                            detail.LastDate = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("LastDate").ToString());
                            query.Length = 0;

                            detail.LastTime = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("LastTime").ToString());
                            query.Length = 0;

                            detail.RegKey = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegKey").ToString());
                            query.Length = 0;

                            detail.RegSubKey = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegSubKey").ToString());
                            query.Length = 0;

                            detail.RegValueName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegValueName").ToString());
                            query.Length = 0;

                            detail.RegType = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegType").ToString());
                            query.Length = 0;

                            detail.RegData = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegData").ToString());
                            query.Length = 0;

                            // Each detail carries its own validity flag, separate from the
                            // application's Valid read above.
                            detail.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append(ManagePolicyItemValid).ToString());
                            query.Length = 0;

                            // Details are appended in j order, so ReqAppList keeps the numbering
                            // from the policy.
                            app.ReqAppList.Add(detail);
                        }
                    }

                    // Reached for the single-item shape and for the multi-item shape with a
                    // positive count.
                    listApp.Add(app);
                }
            }
            catch (Exception ex)
            {
                // Logs the list label and exception message, then returns the applications fully
                // read before the failure.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "RequiredApplication", ex.Message));
            }

            return listApp;
        }


        ///<summary>
        /// 指定ポリシーIDの必須アプリケーションリストプロパティコレクションを取得します。
        /// </summary>
        public static List<BzMPDicRequiredApplication> GetUserDicRequiredApplication(long policyId,string policyVersion)
        {
            // Returned unchanged when GetTargetPolicy fails, so callers cannot tell a missing
            // policy from an empty list.
            List<BzMPDicRequiredApplication> listApp = new List<BzMPDicRequiredApplication>();

            XmlConfigFile policyXmlObj = null;
            // The policy for this ID and version is loaded here and used only for the list-name
            // lookup. The values themselves are read through the three-argument readers.
            if (!GetTargetPolicy(policyId, policyVersion, ref policyXmlObj))
            {
                return listApp;
            }

            int applicationCount = 0;
            string validFlag = "True";
            StringBuilder query = new StringBuilder();

            try
            {
                // Matches the Name attribute of the item equal to the required-application
                // constant whose list flag is "True". The returned name becomes the prefix of
                // every key below.
                string dicListName = policyXmlObj.GetNodeValue(
                    "{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEREQUIREDAPPLICATION, ManagePolicyItemList, validFlag, "Name");

                if (dicListName == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return listApp;
                }

                // Same count rule as the parameterless overload: zero is traced, and a negative
                // value produces no iterations.
                applicationCount = GetPolicyValueAsInt(dicListName, policyId, policyVersion);
                if (applicationCount == 0)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicListName);
                    return listApp;
                }

                for (int i = 1; i <= applicationCount; i++)
                {
                    BzMPDicRequiredApplication app = new BzMPDicRequiredApplication();
                    // Every read passes policyId and policyVersion, so all fields of an entry come
                    // from the same policy as the count.
                    app.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    app.AlarmLevel = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("AlarmLevel").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    app.Title = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Title").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    app.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                    query.Length = 0;

                    // A null result selects the single-item branch. Any text selects the
                    // multi-item branch and is parsed as a count.
                    string itemNum = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("ItemNum").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    // Set before branching, so both shapes return a non-null ReqAppList.
                    app.ReqAppList = new List<BzMPDicRequiredApplicationDetail>();

                    if (itemNum == null)
                    {
                        // Single-item shape: the ten file and registry fields are read from the
                        // i-level prefix, such as "L.1.ItemType".
                        app.ItemType = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("ItemType").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.FileName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileName").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.FileVersion = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileVersion").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.LastDate = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("LastDate").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.LastTime = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("LastTime").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.RegKey = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegKey").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.RegSubKey = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegSubKey").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.RegValueName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegValueName").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.RegType = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegType").ToString(), policyId, policyVersion);
                        query.Length = 0;

                        app.RegData = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("RegData").ToString(), policyId, policyVersion);
                        query.Length = 0;
                    }
                    else
                    {
                        // Parse failure throws into the catch below and stops the read for all
                        // remaining applications.
                        int count = int.Parse(itemNum);
                        if (count == 0)
                        {
                            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}のアプリケーション登録件数が0件", dicListName);
                            // Skips the add below, so this application is not returned.
                            continue;
                        }

                        for (int j = 1; j <= count; j++)
                        {
                            BzMPDicRequiredApplicationDetail detail = new BzMPDicRequiredApplicationDetail();
                            // With list L, i = 1 and j = 2 the key is "L.1.2.Code". The j segment
                            // sits between the application index and the field.
                            detail.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("Code").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.ItemType = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("ItemType").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.FileName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("FileName").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.FileVersion = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("FileVersion").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.LastDate = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("LastDate").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.LastTime = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("LastTime").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.RegKey = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegKey").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.RegSubKey = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegSubKey").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.RegValueName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegValueName").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.RegType = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegType").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            detail.RegData = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append("RegData").ToString(), policyId, policyVersion);
                            query.Length = 0;

                            // Read last for each detail, after every other field, and still from
                            // the i.j prefix.
                            detail.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(j).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                            query.Length = 0;

                            app.ReqAppList.Add(detail);
                        }
                    }

                    // Only applications whose fields and details all read without an exception
                    // reach the list.
                    listApp.Add(app);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the list label; the method itself returns the partial
                // list instead of rethrowing.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "RequiredApplication", ex.Message));
            }

            return listApp;
        }


        ///<summary>
        /// 既存使用箇所の為、既存ポリシーIDを使用して取得
        /// 禁止アプリケーションリストプロパティコレクションを取得します。
        /// </summary>
        public static List<BzMPDicProhibitApplication> GetUserDicProhibitApplication()
        {
            // Flat list: prohibited applications have no ItemNum or nested details, unlike
            // required applications.
            List<BzMPDicProhibitApplication> listApp = new List<BzMPDicProhibitApplication>();

            int applicationCount = 0;
            string validFlag = "True";
            StringBuilder query = new StringBuilder();

            try
            {
                // Looks up the prohibited-application list in the shared policyXml. A null result
                // means it is missing or not flagged "True".
                string dicListName = policyXml.GetNodeValue(
                    "{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEPROHIBITAPPLICATION, ManagePolicyItemList, validFlag, "Name");

                if (dicListName == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return listApp;
                }
                // Read under the bare list name, as in the other lists. The result bounds the loop
                // below.
                applicationCount = GetPolicyValueAsInt(dicListName);

                // Only zero is traced. A negative count falls through and the loop adds nothing.
                if (applicationCount == 0)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicListName);
                    return listApp;
                }

                for (int i = 1; i <= applicationCount; i++)
                {
                    BzMPDicProhibitApplication app = new BzMPDicProhibitApplication();
                    // With list L and i = 3 this reads "L.3.Code". Every field of one entry shares
                    // the L.3 prefix.
                    app.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Code").ToString());
                    query.Length = 0;

                    app.Title = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Title").ToString());
                    query.Length = 0;

                    app.FileName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileName").ToString());
                    query.Length = 0;

                    // FileSize and FileHash are kept as the text read from the policy, with no
                    // parsing or format check here.
                    app.FileSize = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileSize").ToString());
                    query.Length = 0;

                    app.FileHash = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileHash").ToString());
                    query.Length = 0;

                    app.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    query.Length = 0;

                    // Added after all six fields are read. An exception part way through drops
                    // only this entry.
                    listApp.Add(app);
                }
            }
            catch (Exception ex)
            {
                // Logs the exception message. The entries already added are still returned.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "RequiredApplication", ex.Message));
            }

            return listApp;
        }


        ///<summary>
        /// 指定ポリシーIDの禁止アプリケーションリストプロパティコレクションを取得します。
        /// </summary>
        public static List<BzMPDicProhibitApplication> GetUserDicProhibitApplication(long policyId, string policyVersion)
        {
            // Empty unless the policy loads, the list is found, and its count is positive.
            List<BzMPDicProhibitApplication> listApp = new List<BzMPDicProhibitApplication>();

            XmlConfigFile policyXmlObj = null;
            // A failed load returns at once, so the lookup below never runs against a null
            // policyXmlObj.
            if (!GetTargetPolicy(policyId, policyVersion, ref policyXmlObj))
            {
                return listApp;
            }

            int applicationCount = 0;
            string validFlag = "True";
            StringBuilder query = new StringBuilder();

            try
            {
                // Same flag-checked lookup for the prohibited-application constant, run on the
                // loaded policy object.
                string dicListName = policyXmlObj.GetNodeValue(
                    "{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEPROHIBITAPPLICATION, ManagePolicyItemList, validFlag, "Name");

                if (dicListName == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return listApp;
                }
                // Count read for the given policy ID and version.
                applicationCount = GetPolicyValueAsInt(dicListName, policyId, policyVersion);

                if (applicationCount == 0)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicListName);
                    return listApp;
                }

                for (int i = 1; i <= applicationCount; i++)
                {
                    BzMPDicProhibitApplication app = new BzMPDicProhibitApplication();
                    // Keys follow name.index.field; with list L and i = 1 the first read is
                    // "L.1.Code".
                    app.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    app.Title = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Title").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    app.FileName = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileName").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    app.FileSize = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileSize").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    app.FileHash = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("FileHash").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    app.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                    query.Length = 0;

                    // Entries keep the policy's 1-based numbering order.
                    listApp.Add(app);
                }

            }
            catch (Exception ex)
            {
                // Ends the read on any exception and returns what was gathered.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "RequiredApplication", ex.Message));
            }

            return listApp;
        }


        ///<summary>
        /// 既存使用箇所の為、既存ポリシーIDを使用して取得
        /// 暗号化対象の機器リストプロパティコレクションを取得します。
        /// </summary>
        public static List<BzMPDicHardDiskModel> GetUserDicEncryptionHardDiskModel()
        {
            // Result for the encryption-target disk list. An empty list covers missing, unflagged,
            // zero-count and early-failure cases alike.
            List<BzMPDicHardDiskModel> hddList = new List<BzMPDicHardDiskModel>();

            int hddCount = 0;
            string validFlag = "True";
            StringBuilder query = new StringBuilder();

            try
            {
                // Looks up the encryption-target disk model list in the shared policyXml, matched
                // on Name and a "True" list flag.
                string dicListName = policyXml.GetNodeValue(
                    "{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEENCHDDMODEL, ManagePolicyItemList, validFlag, "Name");

                if (dicListName == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return hddList;
                }

                // The count under the bare list name decides how many model entries are read.
                hddCount = GetPolicyValueAsInt(dicListName);
                if (hddCount == 0)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicListName);
                    return hddList;
                }

                for (int i = 1; i <= hddCount; i++)
                {
                    BzMPDicHardDiskModel encHdd = new BzMPDicHardDiskModel();
                    // With list L and i = 2 the four keys are L.2.Code, L.2.Explanation, L.2.Model
                    // and L.2.Valid.
                    encHdd.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Code").ToString());
                    query.Length = 0;

                    encHdd.Explanation = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Explanation").ToString());
                    query.Length = 0;

                    // Model is kept as the raw text from the policy; any matching against real
                    // devices happens outside this method.
                    encHdd.Model = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Model").ToString());
                    query.Length = 0;

                    encHdd.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    query.Length = 0;

                    // Each entry is added once its four fields are read.
                    hddList.Add(encHdd);
                }
            }
            catch (Exception ex)
            {
                // Logs using the list constant as the label and returns the models read before the
                // failure.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", MPDICNAMEENCHDDMODEL, ex.Message));
            }

            return hddList;
        }

        ///<summary>
        /// 指定ポリシーIDの暗号化対象の機器リストプロパティコレクションを取得します。
        /// </summary>
        public static List<BzMPDicHardDiskModel> GetUserDicEncryptionHardDiskModel(long policyId, string policyVersion)
        {
            // Same result contract as the parameterless overload, but drawn from the policy
            // identified by ID and version.
            List<BzMPDicHardDiskModel> hddList = new List<BzMPDicHardDiskModel>();

            XmlConfigFile policyXmlObj = null;
            // Stops early with an empty list when the requested policy cannot be loaded.
            if (!GetTargetPolicy(policyId, policyVersion, ref policyXmlObj))
            {
                return hddList;
            }

            int hddCount = 0;
            string validFlag = "True";
            StringBuilder query = new StringBuilder();

            try
            {
                // Uses the loaded policy to find the encryption-target list and confirm its flag
                // is "True".
                string dicListName = policyXmlObj.GetNodeValue(
                    "{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEENCHDDMODEL, ManagePolicyItemList, validFlag, "Name");

                if (dicListName == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return hddList;
                }

                // Count read for this policy ID and version. Zero returns early; a negative value
                // adds nothing.
                hddCount = GetPolicyValueAsInt(dicListName, policyId, policyVersion);
                if (hddCount == 0)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicListName);
                    return hddList;
                }

                for (int i = 1; i <= hddCount; i++)
                {
                    BzMPDicHardDiskModel encHdd = new BzMPDicHardDiskModel();
                    // Every field read carries policyId and policyVersion, so the entries match
                    // the policy whose list was found.
                    encHdd.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    encHdd.Explanation = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Explanation").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    encHdd.Model = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Model").ToString(), policyId, policyVersion);
                    query.Length = 0;

                    encHdd.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                    query.Length = 0;

                    // Entries are appended in index order from 1 to the count.
                    hddList.Add(encHdd);
                }

            }
            catch (Exception ex)
            {
                // Caught errors are logged with the list constant, and the partial list is
                // returned.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", MPDICNAMEENCHDDMODEL, ex.Message));
            }

            return hddList;
        }



        ///<summary>
        /// 既存使用箇所の為、既存ポリシーIDを使用して取得
        /// 暗号化対象外の機器リストプロパティコレクションを取得します。
        /// </summary>
        public static List<BzMPDicHardDiskModel> GetUserDicEncryptionExcHardDiskModel()
        {
            // Same flow as the encryption-target reader, but for the exclusion list, and it
            // returns the same entry type.
            List<BzMPDicHardDiskModel> hddList = new List<BzMPDicHardDiskModel>();

            int hddCount = 0;
            string validFlag = "True";
            StringBuilder query = new StringBuilder();

            try
            {
                // Only the dictionary constant differs from the encryption-target lookup; both
                // lists share the key layout and field set.
                string dicListName = policyXml.GetNodeValue(
                    "{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEENCEXCHDDMODEL, ManagePolicyItemList, validFlag, "Name");

                if (dicListName == null)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return hddList;
                }

                // Read from the default policy with no ID or version.
                hddCount = GetPolicyValueAsInt(dicListName);
                if (hddCount == 0)
                {
                    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicListName);
                    return hddList;
                }

                for (int i = 1; i <= hddCount; i++)
                {
                    BzMPDicHardDiskModel encHdd = new BzMPDicHardDiskModel();
                    // With list L and i = 1 this reads "L.1.Code". Clearing after each read keeps
                    // keys separate.
                    encHdd.Code = GetPolicyValueAsInt(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Code").ToString());
                    query.Length = 0;

                    encHdd.Explanation = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Explanation").ToString());
                    query.Length = 0;

                    encHdd.Model = GetPolicyValue(query.Append(dicListName).Append(".").Append(i).Append(".").Append("Model").ToString());
                    query.Length = 0;

                    encHdd.Valid = GetPolicyValueAsBool(query.Append(dicListName).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    query.Length = 0;

                    // Both disk-model lists produce BzMPDicHardDiskModel entries, so callers tell
                    // target from exclusion only by which method they called.
                    hddList.Add(encHdd);
                }
            }
            catch (Exception ex)
            {
                // Logs with the exclusion-list constant so its failures can be told apart from the
                // encryption-target list in the log.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", MPDICNAMEENCEXCHDDMODEL, ex.Message));
            }

            // Holds every exclusion entry fully read before any failure, or nothing if the list
            // was missing, unflagged or had a count of zero.
            return hddList;
        }
    }
}
