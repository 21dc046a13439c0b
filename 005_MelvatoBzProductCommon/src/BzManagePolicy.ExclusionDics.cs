/*
 * Turns the managed policy's dictionary lists (virus-exclusion codes, BIOS, hard-disk and
 * screen-saver model exclusions, and WSUS update notification and exclusion entries) into typed
 * item lists. Most readers find the list entry in the policy XML by XPath and read its value as an
 * item count. They then fetch each item's fields through keys built from the list name, the index
 * and the field name. The parameterless BIOS and hard-disk readers instead scan the flat entries
 * from GetPolicyValueDataList and group them by index. Overloads that take a policy ID and version
 * first load that policy through GetTargetPolicy, while the others use the shared policyXml. Each
 * reader catches exceptions raised while reading entries, logs them and returns the list it has
 * built so far.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// ポリシー制御クラス
    /// </summary>
    public static partial class BzManagePolicy
    {
        #region ============================  属性取得  ============================
        /// <summary>
        /// リモートより検知ウイルス除外辞書（属性取得）
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicDetectVirusException> GetUserDicDetectVirusException()
        {
            // The list is returned as-is on every exit path, so callers get an empty list rather
            // than null when the dictionary is absent, empty or unreadable.
            List<BzMPDicDetectVirusException> list = new List<BzMPDicDetectVirusException>();
            int count = 0;
            // Compared as text against the list-flag attribute in the XPath below, so only items
            // whose attribute reads exactly True are treated as lists.
            string cFlag = "True";

            // One builder is reused for every key; each key is appended, consumed by ToString and
            // then cleared with Length = 0 before the next one.
            StringBuilder b = new StringBuilder();
            try
            {
                // Builds path[@Name = 'D' and @<list attribute>='True']/@Name from the item path
                // given by CheckPrefixString(CheckXPath(...)); it selects the Name of the list
                // item for dictionary D, so a non-null result is that name and serves as the key
                // prefix below.
                string list_name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEDETECTVIRUSEXCEPTION,
                    BzManagePolicy.ManagePolicyItemList, cFlag,
                    "Name");
                // Null means the policy holds no list-type item with this name; this is treated as
                // a normal case and logged at trace level, not as an error.
                if (list_name == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return list;
                }
                // The list entry's own value holds the number of registered items, and the items
                // are numbered from 1 to that count.
                count = GetPolicyValueAsInt(list_name);
                // A negative count also yields an empty list, because the loop below would not
                // run, but only zero is logged.
                if (count == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                    return list;
                }
                // Indices are read from 1 to count in sequence; the loop does not look for gaps or
                // for entries beyond count.
                for (int i = 1; i <= count; i++)
                {
                    BzMPDicDetectVirusException item = new BzMPDicDetectVirusException();
                    // Key example: list name L and i = 3 give L.3.Code, and that value is read as
                    // an int.
                    item.Code = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("Code").ToString());
                    // Without this reset the next key would be appended to the previous one,
                    // giving L.3.CodeL.3.Message1.
                    b.Length = 0;
                    item.Message1 = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Message1").ToString());
                    b.Length = 0;
                    item.Message2 = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Message2").ToString());
                    b.Length = 0;
                    item.Message3 = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Message3").ToString());
                    b.Length = 0;
                    item.Message4 = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Message4").ToString());
                    b.Length = 0;
                    item.Message5 = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Message5").ToString());
                    b.Length = 0;
                    item.SendAlert = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append("SendAlert").ToString());
                    b.Length = 0;
                    item.AlertLevel = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("AlertLevel").ToString());
                    b.Length = 0;
                    item.SendMail = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append("SendMail").ToString());
                    b.Length = 0;
                    // The validity field name comes from the ManagePolicyItemValid constant, while
                    // the other field names are literals.
                    item.Valid = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    b.Length = 0;
                    // Items are appended in index order, so the result order matches the numbering
                    // in the policy.
                    list.Add(item);
                }
            }
            catch (Exception exp)
            {
                // If a lookup throws part-way through the loop, the items already added stay in
                // the list and are returned below.
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BiosExcModel", exp.Message));
            }

            return list;
        }
        /// <summary>
        /// リモートよりBiosパスワード対象外機種辞書（属性取得）
        /// </summary>
        /// <returns></returns>
       public static List<BzMPDicBiosExcModel> GetUserDicBiosExcModel()
        {
            // This reader never consults the list entry's count; the items are whatever indexed
            // entries exist in the flat policy data.
            List<BzMPDicBiosExcModel> list = new List<BzMPDicBiosExcModel>();
            try
            {
                // Every policy entry is scanned, and only those that pass the checks below
                // contribute fields.
                List<BzManagePolicyData> policyList = GetPolicyValueDataList();

                // Groups fields by item index, so the entries for one item can arrive in any order
                // and still land on the same object.
                Dictionary<int, BzMPDicBiosExcModel> dic = new Dictionary<int, BzMPDicBiosExcModel>();

                foreach (BzManagePolicyData p in policyList)
                {
                    // Entries flagged invalid are skipped before any parsing, so none of their
                    // fields are applied.
                    if (p.Valid)
                    {
                        // The dictionary name is matched anywhere in the entry name, not only as a
                        // prefix.
                        if (p.Name.IndexOf(MPDICNAMEBIOSEXCMODEL) >= 0)
                        {
                            // Entry names are taken as name.index.field; for example, D.2.Model
                            // splits into D, 2 and Model.
                            string[] names = p.Name.Split('.');
                            // An entry name without a dot has only one part and is skipped here.
                            if (names.Length > 1)
                            {
                                // A non-numeric index throws FormatException. Results are copied
                                // into list only after the scan, so the catch then returns an
                                // empty list.
                                int seq = int.Parse(names[1]);
                                // The first field seen for an index creates the item, and later
                                // fields for the same index update it.
                                if (!dic.ContainsKey(seq))
                                {
                                    dic.Add(seq, new BzMPDicBiosExcModel());
                                }

                                BzMPDicBiosExcModel model = dic[seq];
                                // Field names other than the four handled cases are ignored, which
                                // leaves that property at its default.
                                switch (names[2])
                                {
                                    case "Code":
                                        // int.Parse throws on non-numeric text, and that ends the
                                        // whole scan through the catch below.
                                        model.Code = int.Parse(p.Value);
                                        break;
                                    case "Explanation":
                                        model.Explanation = p.Value;
                                        break;
                                    case "Model":
                                        model.Model = p.Value;
                                        break;
                                    // ManagePolicyItemValid can serve as a case label only because
                                    // it is a compile-time constant; bool.Parse accepts True or
                                    // False in any letter case.
                                    case ManagePolicyItemValid:
                                        model.Valid = bool.Parse(p.Value);
                                        break;
                                }
                            }
                        }
                    }
                }

                // Dictionary enumeration order is not defined, so the pairs are copied out and
                // sorted by index to fix the result order.
                List<KeyValuePair<int, BzMPDicBiosExcModel>> sortList = new List<KeyValuePair<int, BzMPDicBiosExcModel>>(dic);
                sortList.Sort(delegate(KeyValuePair<int, BzMPDicBiosExcModel> x, KeyValuePair<int, BzMPDicBiosExcModel> y) 
                { 
                    // Subtracting the keys gives ascending order: keys 3 and 1 give 2, which
                    // places 1 before 3.
                    return x.Key - y.Key; 
                });                

                // Only the item objects are kept, and gaps in the numbering shrink the list; for
                // example, indices 1 and 3 give two items.
                foreach (KeyValuePair<int, BzMPDicBiosExcModel> pair in sortList)
                {
                    list.Add(pair.Value);
                }
            }
            catch (Exception exp)
            {
                // A failure during the scan discards the grouped items because list has not been
                // filled yet, so the empty list is returned.
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", MPDICNAMEBIOSEXCMODEL, exp.Message));
            }

            return list;
        }

        /// <summary>
        /// リモートよりBiosパスワード対象外機種辞書（属性取得）
        /// </summary>
        /// <param name="policyId">取得対象のポリシーID</param>
        /// <param name="policyVersion">取得対象のポリシーのバージョン</param>
        /// <returns></returns>
        public static List<BzMPDicBiosExcModel> GetUserDicBiosExcModel(long policyId, string policyVersion)
        {
            // Returned empty when the requested policy cannot be loaded; that case is not logged
            // here.
            List<BzMPDicBiosExcModel> list = new List<BzMPDicBiosExcModel>();

            XmlConfigFile xmlFile = null;
            // GetTargetPolicy fills xmlFile for the given ID and version, and the file is read
            // only when it returns true; this call sits outside the try block.
            if (GetTargetPolicy(policyId, policyVersion, ref xmlFile))
            {
                int count = 0;
                string cFlag = "True";

                StringBuilder b = new StringBuilder();
                try
                {
                    // The list entry is found in the loaded policy file, while the count and field
                    // values below come from the ID and version overloads of the GetPolicyValue
                    // helpers.
                    string list_name = xmlFile.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                        CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                        "Name", MPDICNAMEBIOSEXCMODEL,
                        BzManagePolicy.ManagePolicyItemList, cFlag,
                        "Name");
                    if (list_name == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return list;
                    }
                    // The count rule matches the shared-policy readers: the list entry's value is
                    // the item count, and zero or a negative value yields an empty list.
                    count = GetPolicyValueAsInt(list_name, policyId, policyVersion);
                    if (count == 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                        return list;
                    }
                    // For BIOS items each index yields four keys; for i = 1 these are L.1.Code,
                    // L.1.Explanation, L.1.Model and the validity key.
                    for (int i = 1; i <= count; i++)
                    {
                        BzMPDicBiosExcModel item = new BzMPDicBiosExcModel();
                        // Every value lookup carries policyId and policyVersion, so all fields
                        // come from the same target policy as the list lookup.
                        item.Code = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Explanation = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Explanation").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Model = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Model").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Valid = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                        b.Length = 0;
                        list.Add(item);
                    }
                }
                catch (Exception exp)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BiosExcModel", exp.Message));
                }
            }
            return list;
        }

        /// <summary>
        /// リモートよりハードディスクパスワード対象外機種辞書（属性取得）
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicHardDiskExcModel> GetUserDicHardDiskExcModel()
        {
            // Builds hard-disk exclusion items by scanning flat policy entries instead of using
            // the list count, so an index with no valid entries never appears.
            List<BzMPDicHardDiskExcModel> list = new List<BzMPDicHardDiskExcModel>();
            try
            {
                List<BzManagePolicyData> policyList = GetPolicyValueDataList();

                Dictionary<int, BzMPDicHardDiskExcModel> dic = new Dictionary<int, BzMPDicHardDiskExcModel>();

                foreach (BzManagePolicyData p in policyList)
                {
                    if (p.Valid)
                    {
                        // This is a substring match, so any entry name that contains the
                        // dictionary name passes.
                        if (p.Name.IndexOf(MPDICNAMEHARDDISKEXCMODEL) >= 0)
                        {
                            string[] names = p.Name.Split('.');
                            if (names.Length > 1)
                            {
                                // The second dot-separated part is the item index, such as 4 in
                                // D.4.Code; a parse failure aborts the scan and leaves the result
                                // empty.
                                int seq = int.Parse(names[1]);
                                if (!dic.ContainsKey(seq))
                                {
                                    dic.Add(seq, new BzMPDicHardDiskExcModel());
                                }

                                BzMPDicHardDiskExcModel model = dic[seq];
                                // The third part selects the property, and unknown field names
                                // fall through without effect.
                                switch (names[2])
                                {
                                    case "Code":
                                        model.Code = int.Parse(p.Value);
                                        break;
                                    case "Explanation":
                                        model.Explanation = p.Value;
                                        break;
                                    case "Model":
                                        model.Model = p.Value;
                                        break;
                                    case ManagePolicyItemValid:
                                        model.Valid = bool.Parse(p.Value);
                                        break;
                                }
                            }
                        }
                    }
                }

                // Sorting by index after grouping makes the list order follow the numbering rather
                // than dictionary enumeration.
                List<KeyValuePair<int, BzMPDicHardDiskExcModel>> sortList = new List<KeyValuePair<int, BzMPDicHardDiskExcModel>>(dic);
                sortList.Sort(delegate(KeyValuePair<int, BzMPDicHardDiskExcModel> x, KeyValuePair<int, BzMPDicHardDiskExcModel> y)
                {
                    return x.Key - y.Key;
                });

                foreach (KeyValuePair<int, BzMPDicHardDiskExcModel> pair in sortList)
                {
                    list.Add(pair.Value);
                }
            }
            catch (Exception exp)
            {
                // Logged with the dictionary name constant. The grouped items are dropped because
                // list is filled only after sorting.
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", MPDICNAMEHARDDISKEXCMODEL, exp.Message));
            }

            return list;
        }

        /// <summary>
        /// リモートよりハードディスクパスワード対象外機種辞書（属性取得）
        /// </summary>
        /// <param name="policyId">取得対象のポリシーID</param>
        /// <param name="policyVersion">取得対象のポリシーのバージョン</param>
        /// <returns></returns>
        public static List<BzMPDicHardDiskExcModel> GetUserDicHardDiskExcModel(long policyId, string policyVersion)
        {
            // Returns an empty list when GetTargetPolicy fails, when no list entry is found, or
            // when the count is zero.
            List<BzMPDicHardDiskExcModel> list = new List<BzMPDicHardDiskExcModel>();

            XmlConfigFile xmlFile = null;
            if (GetTargetPolicy(policyId, policyVersion, ref xmlFile))
            {
                int count = 0;
                string cFlag = "True";

                StringBuilder b = new StringBuilder();
                try
                {
                    // Looks up the hard-disk list entry inside the target policy file, using the
                    // same XPath shape as the other readers.
                    string list_name = xmlFile.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                        CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                        "Name", MPDICNAMEHARDDISKEXCMODEL,
                        BzManagePolicy.ManagePolicyItemList, cFlag,
                        "Name");
                    if (list_name == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return list;
                    }
                    // The count is read through the target-policy overload, keyed by the list name
                    // found above.
                    count = GetPolicyValueAsInt(list_name, policyId, policyVersion);
                    if (count == 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                        return list;
                    }
                    // Example: count 2 reads L.1.Code through the L.1 validity key, then the same
                    // four keys for L.2, and produces two items in index order.
                    for (int i = 1; i <= count; i++)
                    {
                        BzMPDicHardDiskExcModel item = new BzMPDicHardDiskExcModel();
                        item.Code = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Explanation = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Explanation").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Model = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Model").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Valid = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                        b.Length = 0;
                        list.Add(item);
                    }
                }
                catch (Exception exp)
                {
                    // An exception part-way through leaves the earlier items in the list that is
                    // returned below.
                    NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "HardDiskExcModel", exp.Message));
                }
            }
            return list;
        }
        /// <summary>
        /// リモートよりスクリーンセーバー機種除外辞書（属性取得）
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicScreenSaverExcModel> GetUserDicScreenSaverExcModel()
        {
            // This reader builds keys by plain string concatenation instead of a StringBuilder,
            // which gives the same L.i.Field form.
            List<BzMPDicScreenSaverExcModel> list = new List<BzMPDicScreenSaverExcModel>();
            int count = 0;
            string cFlag = "True";
            try
            {
                // Searches the shared policyXml held by the class, not a per-policy file.
                string list_name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMESCREENSAVEREXCMODEL,
                    BzManagePolicy.ManagePolicyItemList, cFlag,
                    "Name");
                if (list_name == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return list;
                }
                // The list entry's value gives the item count; for example, 3 means items 1 to 3
                // are read.
                count = GetPolicyValueAsInt(list_name);
                if (count == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                    return list;
                }
                for (int i = 1; i <= count; i++)
                {
                    BzMPDicScreenSaverExcModel item = new BzMPDicScreenSaverExcModel();
                    // The int index is converted during concatenation, so i = 2 produces L.2.Code.
                    item.Code = GetPolicyValueAsInt(list_name + "." + i + ".Code");
                    item.Explanation = GetPolicyValue(list_name + "." + i + ".Explanation");
                    item.Model = GetPolicyValue(list_name + "." + i + ".Model");
                    item.Valid = GetPolicyValueAsBool(list_name + "." + i + ".Valid");
                    list.Add(item);
                }
            }
            catch (Exception exp)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "ScreenSaverExcModel", exp.Message));
            }

            return list;
        }

        /// <summary>
        /// リモートよりスクリーンセーバー機種除外辞書（属性取得）
        /// </summary>
        /// <param name="policyId">取得対象のポリシーID</param>
        /// <param name="policyVersion">取得対象のポリシーのバージョン</param>
        /// <returns></returns>
        public static List<BzMPDicScreenSaverExcModel> GetUserDicScreenSaverExcModel(long policyId, string policyVersion)
        {
            // Target-policy variant of the screen-saver reader; nothing is read unless
            // GetTargetPolicy succeeds.
            List<BzMPDicScreenSaverExcModel> list = new List<BzMPDicScreenSaverExcModel>();

            XmlConfigFile xmlFile = null;
            if (GetTargetPolicy(policyId, policyVersion, ref xmlFile))
            {
                int count = 0;
                string cFlag = "True";
                try
                {
                    // Finds the list entry in the loaded file, and a null result returns the empty
                    // list after a trace log.
                    string list_name = xmlFile.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                        CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                        "Name", MPDICNAMESCREENSAVEREXCMODEL,
                        BzManagePolicy.ManagePolicyItemList, cFlag,
                        "Name");
                    if (list_name == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return list;
                    }
                    count = GetPolicyValueAsInt(list_name, policyId, policyVersion);
                    if (count == 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                        return list;
                    }
                    for (int i = 1; i <= count; i++)
                    {
                        BzMPDicScreenSaverExcModel item = new BzMPDicScreenSaverExcModel();
                        item.Code = GetPolicyValueAsInt(list_name + "." + i + ".Code", policyId, policyVersion);
                        item.Explanation = GetPolicyValue(list_name + "." + i + ".Explanation", policyId, policyVersion);
                        item.Model = GetPolicyValue(list_name + "." + i + ".Model", policyId, policyVersion);
                        item.Valid = GetPolicyValueAsBool(list_name + "." + i + ".Valid", policyId, policyVersion);
                        list.Add(item);
                    }
                }
                catch (Exception exp)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "ScreenSaverExcModel", exp.Message));
                }
            }
            return list;
        }

        /// <summary>
        /// リモートよりＷＳＵＳ更新プログラム通知対象辞書（属性取得）
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicWsusIdsKnowledge> GetUserDicWsusIdsKnowledge()
        {
            // Reads WSUS notification entries from the shared policyXml. Each item carries a code,
            // an explanation, a KB article ID and a validity flag.
            List<BzMPDicWsusIdsKnowledge> list = new List<BzMPDicWsusIdsKnowledge>();
            int count = 0;
            string cFlag = "True";
            StringBuilder b = new StringBuilder();
            try
            {
                // Uses the same list-entry lookup as the other readers, with the WSUS notification
                // dictionary name as the match value.
                string list_name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEWSUSIDSKNOWLEDGE,
                    BzManagePolicy.ManagePolicyItemList, cFlag,
                    "Name");
                if (list_name == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return list;
                }
                // A count of 0 returns early; otherwise items 1 to count are read in order.
                count = GetPolicyValueAsInt(list_name);
                if (count == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                    return list;
                }
                for (int i = 1; i <= count; i++)
                {
                    BzMPDicWsusIdsKnowledge item = new BzMPDicWsusIdsKnowledge();
                    item.Code = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("Code").ToString());
                    b.Length = 0;
                    item.Explanation = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Explanation").ToString());
                    b.Length = 0;
                    // KBArticleID is stored as the string read from the policy, with no numeric
                    // parsing.
                    item.KBArticleID = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("KBArticleID").ToString());
                    b.Length = 0;
                    item.Valid = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    b.Length = 0;
                    // Each index adds one item unless a lookup throws.
                    list.Add(item);
                }
            }
            catch (Exception exp)
            {
                // Failures are logged at error level, and the items read so far are kept.
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusIdsKnowledge", exp.Message));
            }

            return list;
        }

        /// <summary>
        /// リモートよりＷＳＵＳ更新プログラム通知対象辞書（属性取得）
        /// </summary>
        /// <param name="policyId">取得対象のポリシーID</param>
        /// <param name="policyVersion">取得対象のポリシーのバージョン</param>
        /// <returns></returns>
        public static List<BzMPDicWsusIdsKnowledge> GetUserDicWsusIdsKnowledge(long policyId, string policyVersion)
        {
            // Target-policy variant: both the policy file and every value lookup are tied to
            // policyId and policyVersion.
            List<BzMPDicWsusIdsKnowledge> list = new List<BzMPDicWsusIdsKnowledge>();

            XmlConfigFile xmlFile = null;
            if (GetTargetPolicy(policyId, policyVersion, ref xmlFile))
            {
                int count = 0;
                string cFlag = "True";
                StringBuilder b = new StringBuilder();
                try
                {
                    // The name found here becomes the prefix of each item key in the loop below.
                    string list_name = xmlFile.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                        CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                        "Name", MPDICNAMEWSUSIDSKNOWLEDGE,
                        BzManagePolicy.ManagePolicyItemList, cFlag,
                        "Name");
                    if (list_name == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return list;
                    }
                    count = GetPolicyValueAsInt(list_name, policyId, policyVersion);
                    if (count == 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                        return list;
                    }
                    for (int i = 1; i <= count; i++)
                    {
                        BzMPDicWsusIdsKnowledge item = new BzMPDicWsusIdsKnowledge();
                        // Keys follow L.i.Field; for i = 1 they are L.1.Code, L.1.Explanation,
                        // L.1.KBArticleID and the validity key.
                        item.Code = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Explanation = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Explanation").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.KBArticleID = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("KBArticleID").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Valid = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                        b.Length = 0;
                        list.Add(item);
                    }
                }
                catch (Exception exp)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusIdsKnowledge", exp.Message));
                }
            }
            return list;
        }

        /// <summary>
        /// リモートよりＷＳＵＳ更新プログラム除外辞書（技術情報）（属性取得）
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicWsusExcKnowledge> GetUserDicWsusExcKnowledge()
        {
            // Reads the WSUS exclusion dictionary keyed by technical-information entries. Its
            // items use the same field layout as the notification dictionary.
            List<BzMPDicWsusExcKnowledge> list = new List<BzMPDicWsusExcKnowledge>();
            int count = 0;
            string cFlag = "True";

            StringBuilder b = new StringBuilder();
            try
            {
                string list_name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEWSUSEXCKNOWLEDGE,
                    BzManagePolicy.ManagePolicyItemList, cFlag,
                    "Name");
                if (list_name == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return list;
                }
                // The item count comes from the list entry, and 0 returns the empty list with a
                // trace log.
                count = GetPolicyValueAsInt(list_name);
                if (count == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                    return list;
                }
                for (int i = 1; i <= count; i++)
                {
                    BzMPDicWsusExcKnowledge item = new BzMPDicWsusExcKnowledge();
                    item.Code = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("Code").ToString());
                    b.Length = 0;
                    item.Explanation = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Explanation").ToString());
                    b.Length = 0;
                    // The KB article ID is read as text and stored unchanged.
                    item.KBArticleID = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("KBArticleID").ToString());
                    b.Length = 0;
                    item.Valid = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    b.Length = 0;
                    list.Add(item);
                }
            }
            catch (Exception exp)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusExcKnowledge", exp.Message));
            }

            return list;
        }

        /// <summary>
        /// リモートよりＷＳＵＳ更新プログラム除外辞書（技術情報）（属性取得）
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="policyVersion"></param>
        /// <returns></returns>
        public static List<BzMPDicWsusExcKnowledge> GetUserDicWsusExcKnowledge(long policyId, string policyVersion)
        {
            // Returns an empty list, without logging, when the target policy is not available.
            List<BzMPDicWsusExcKnowledge> list = new List<BzMPDicWsusExcKnowledge>();

            XmlConfigFile xmlFile = null;
            if (GetTargetPolicy(policyId, policyVersion, ref xmlFile))
            {
                int count = 0;
                string cFlag = "True";

                StringBuilder b = new StringBuilder();
                try
                {
                    // The lookup runs against the loaded target file rather than policyXml.
                    string list_name = xmlFile.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                        CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                        "Name", MPDICNAMEWSUSEXCKNOWLEDGE,
                        BzManagePolicy.ManagePolicyItemList, cFlag,
                        "Name");
                    if (list_name == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return list;
                    }
                    count = GetPolicyValueAsInt(list_name, policyId, policyVersion);
                    if (count == 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                        return list;
                    }
                    for (int i = 1; i <= count; i++)
                    {
                        BzMPDicWsusExcKnowledge item = new BzMPDicWsusExcKnowledge();
                        // With count 2 this reads eight values across L.1 and L.2, four per item.
                        item.Code = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Explanation = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Explanation").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.KBArticleID = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("KBArticleID").ToString(), policyId, policyVersion);
                        b.Length = 0;
                        item.Valid = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                        b.Length = 0;
                        list.Add(item);
                    }
                }
                catch (Exception exp)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusExcKnowledge", exp.Message));
                }
            }
            return list;
        }

        /// <summary>
        /// リモートよりＷＳＵＳ更新プログラム除外辞書（分類）（属性取得）
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicWsusExcCategory> GetUserDicWsusExcCategory()
        {
            // Reads the WSUS category exclusion dictionary. Besides code and explanation, its
            // items carry a category and a severity string.
            List<BzMPDicWsusExcCategory> list = new List<BzMPDicWsusExcCategory>();
            int count = 0;
            string cFlag = "True";
            StringBuilder b = new StringBuilder();
            try
            {
                string list_name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEWSUSEXCCATEGORY,
                    BzManagePolicy.ManagePolicyItemList, cFlag,
                    "Name");
                if (list_name == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return list;
                }
                // The count is read from the list entry, and only indices 1 to count are visited.
                count = GetPolicyValueAsInt(list_name);
                if (count == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", list_name);
                    return list;
                }
                for (int i = 1; i <= count; i++)
                {
                    BzMPDicWsusExcCategory item = new BzMPDicWsusExcCategory();
                    item.Code = GetPolicyValueAsInt(b.Append(list_name).Append(".").Append(i).Append(".").Append("Code").ToString());
                    b.Length = 0;
                    // Category and MsrcSeverity are kept as the strings read from the policy.
                    item.Category = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Category").ToString());
                    b.Length = 0;
                    item.MsrcSeverity = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("MsrcSeverity").ToString());
                    b.Length = 0;
                    item.Explanation = GetPolicyValue(b.Append(list_name).Append(".").Append(i).Append(".").Append("Explanation").ToString());
                    b.Length = 0;
                    // This reader uses five keys per item, so count 3 means fifteen lookups, each
                    // followed by a builder reset.
                    item.Valid = GetPolicyValueAsBool(b.Append(list_name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    b.Length = 0;
                    list.Add(item);
                }
            }
            catch (Exception exp)
            {
                // A failure keeps the items read so far and logs the message together with the
                // exception text.
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusExcCategory", exp.Message));
            }

            // Empty when the dictionary is missing, when its count is 0, or when the first lookup
            // fails.
            return list;
        }
        #endregion
    }
}
