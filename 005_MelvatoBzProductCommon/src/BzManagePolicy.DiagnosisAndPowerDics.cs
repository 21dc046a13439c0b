/*
 * Reads list-shaped dictionaries from the policy XML and turns them into typed entries. Each list
 * reader first checks through an XPath query that the policy holds a ManagePolicyItem node with
 * the dictionary's Name and List='True'. It then reads the entry count stored under that name and
 * fetches the fields of entries 1 to count. Those fields use keys of the form name.index.field and
 * are read through GetPolicyValue, GetPolicyValueAsInt and GetPolicyValueAsBool. Most readers work
 * on the static policyXml; the overloads taking policyId and policyVersion load a chosen policy
 * with GetTargetPolicy and pass that id and version to every lookup. Read failures are mostly
 * logged rather than thrown, so callers get empty or partial results instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    public static partial class BzManagePolicy
    {
        #region 診断リスト
        /// <summary>
        /// ユーザ辞書から診断リストの辞書情報を取得を取得して返却する関数
        /// </summary>
        /// <returns>診断リスト辞書情報を格納したBzMPDicDiagnosisリスト</returns>
        public static List<BzMPDicDiagnosis> GetUserDicDiagnosis()
        {
            // Every return path hands back this list, never null, so an empty list means either no
            // dictionary node or no readable entries.
            List<BzMPDicDiagnosis> diagnosisList = new List<BzMPDicDiagnosis>();

            int dicCnt = 0;
            string trustValue = "True";
            StringBuilder diagSb = new StringBuilder(string.Empty);

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetUserDicDiagnosis START");

            // The predicate requires the Name attribute to equal the diagnosis dictionary name, so
            // a non-null result is that same name and becomes the key prefix, while null means the
            // policy has no such list dictionary. Unlike the other readers here, this query and
            // the count read below sit outside any try block, so their exceptions reach the
            // caller.
            string grpDiagnosis = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAMEENCDIAGNOSIS, "List", trustValue, "Name");
            if(grpDiagnosis == null)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                return diagnosisList;
            }
            // The value stored under the bare dictionary name is the entry count, and entries are
            // numbered from 1; a count of 3 makes the loop read name.1, name.2 and name.3.
            dicCnt = GetPolicyValueAsInt(grpDiagnosis);
            if(dicCnt == 0)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", grpDiagnosis);
                return diagnosisList;
            }
            for (int i = 1; i <= dicCnt; i++)
            {
                // Each entry has its own try, so a malformed entry is logged and dropped while the
                // later entries are still read.
                try
                {
                    // The entry prefix, such as name.2, is stored as the entry's Name and is the
                    // base for all its field keys, such as name.2.Code and name.2.Title.
                    string strDiag = CreateKeyName(grpDiagnosis, i.ToString());
                    BzMPDicDiagnosis bzMPDicDiagnosis = new BzMPDicDiagnosis();
                    bzMPDicDiagnosis.Name = strDiag;
                    bzMPDicDiagnosis.Code = GetPolicyValueAsInt(CreateKeyName(strDiag, "Code"));
                    bzMPDicDiagnosis.Title = GetPolicyValue(CreateKeyName(strDiag, "Title"));
                    bzMPDicDiagnosis.Valid = GetPolicyValueAsBool(CreateKeyName(strDiag, ManagePolicyItemValid));
                    bzMPDicDiagnosis.TimeZone = GetPolicyValue(CreateKeyName(strDiag, "TimeZone"));
                    bzMPDicDiagnosis.AlarmLevel = GetPolicyValue(CreateKeyName(strDiag, "AlarmLevel"));
                    // The detail list is created before ItemNum is read, so every entry that
                    // reaches the Add below carries a non-null ReqAppList.
                    bzMPDicDiagnosis.ReqAppList = new List<BzMPDicDiagnosisDetail>();

                    // ItemNum is this entry's own count of detail records, which sit one level
                    // below the entry prefix.
                    int reqAppCnt = GetPolicyValueAsInt(CreateKeyName(strDiag, "ItemNum"));
                    // An entry whose ItemNum is 0 leaves through continue before the Add below, so
                    // it is left out of the result even though its Code, Title and other fields
                    // were already read. The logged name is the dictionary's, not the entry's.
                    if(reqAppCnt == 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}のアプリケーション登録件数が0件", grpDiagnosis);
                        continue;
                    }
                    
                    for (int j = 1; j <= reqAppCnt; j++)
                    {
                        // A failing detail record is logged and skipped here, and the parent entry
                        // is still added with every other detail that could be read.
                        try
                        {
                            // Detail keys nest one level deeper than entry keys; the first detail
                            // of the second entry is read from name.2.1.FileName, name.2.1.RegKey
                            // and so on.
                            string strReq = CreateKeyName(strDiag, j.ToString());
                            BzMPDicDiagnosisDetail reqApp = new BzMPDicDiagnosisDetail();
                            reqApp.Name = strReq;
                            reqApp.Code = GetPolicyValueAsInt(CreateKeyName(strReq, "Code"));
                            reqApp.ItemType = GetPolicyValueAsInt(CreateKeyName(strReq, "ItemType"));
                            reqApp.FileName = GetPolicyValue(CreateKeyName(strReq, "FileName"));
                            reqApp.FileVersion = GetPolicyValue(CreateKeyName(strReq, "FileVersion"));
                            reqApp.LastDate = GetPolicyValue(CreateKeyName(strReq, "LastDate"));
                            reqApp.LastTime = GetPolicyValue(CreateKeyName(strReq, "LastTime"));
                            reqApp.RegKey = GetPolicyValue(CreateKeyName(strReq, "RegKey"));
                            reqApp.RegSubKey = GetPolicyValue(CreateKeyName(strReq, "RegSubKey"));
                            reqApp.RegValueName = GetPolicyValue(CreateKeyName(strReq, "RegValueName"));
                            reqApp.RegType = GetPolicyValue(CreateKeyName(strReq, "RegType"));
                            reqApp.RegData = GetPolicyValue(CreateKeyName(strReq, "RegData"));
                            reqApp.RegJudge = GetPolicyValueAsInt(CreateKeyName(strReq, "RegJudge"));
                            reqApp.Valid = GetPolicyValueAsBool(CreateKeyName(strReq, ManagePolicyItemValid));
                            bzMPDicDiagnosis.ReqAppList.Add(reqApp);
                        }
                        catch (Exception dicEx)
                        {
                            NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルの辞書リスト({0})が不正です。詳細：{1}", MPDICNAMEENCDIAGNOSIS, dicEx.Message));
                        }
                    }

                    // Reached only when ItemNum was above 0 and no field read of this entry threw.
                    diagnosisList.Add(bzMPDicDiagnosis);
                }
                catch (Exception dicEx)
                {
                    // Any exception raised while reading the entry's own fields drops the whole
                    // entry, including any details already collected for it.
                    NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルの辞書リスト({0})が不正です。詳細：{1}", MPDICNAMEENCDIAGNOSIS, dicEx.Message));
                }
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetUserDicDiagnosis END");
            return diagnosisList;
        }

        /// <summary>
        /// Joins two parts with a dot: ("D", "3") gives "D.3", and ("D.3", "Code") gives
        /// "D.3.Code". The shared static sbWork buffer is emptied first so earlier text is not
        /// carried over. ToString returns a new string, so the result is unaffected by later calls.
        /// </summary>
        private static string CreateKeyName(string str1, string str2)
        {
            sbWork.Length = 0;
            sbWork.Append(str1).Append(".").Append(str2);
            return sbWork.ToString();
        }
        #endregion 診断リスト

        #region ホワイトリスト
        /// <summary>
        /// ユーザ辞書からホワイトリストの辞書情報を取得を取得して返却する関数
        /// </summary>
        /// <returns>ホワイトリスト辞書情報を格納したBzMPDicWhiteListHardwareリスト</returns>
        public static List<BzMPDicWhiteListHardware> GetUserDicWhiteListHardware()
        {
            // Every return path returns this list, so callers get an empty list rather than null
            // when the dictionary is missing, has no entries, or fails on its first entry.
            List<BzMPDicWhiteListHardware> hardwareList = new List<BzMPDicWhiteListHardware>();

            int dicCnt = 0;
            string trustValue = "True";
            StringBuilder whtstSb = new StringBuilder(string.Empty);

            // One try covers the whole read, so an exception on any entry ends the loop and the
            // list is returned with the entries added before the failure.
            try
            {
                // A non-null result equals the hardware white list dictionary name and becomes the
                // key prefix; null means the list dictionary is not defined in the policy.
                string grpWhiteListHardware = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAMEWHITELISTHARDWARE, "List", trustValue, "Name");
                if (grpWhiteListHardware == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return hardwareList;
                }
                // The count under the bare name decides how many entries are read, starting at 1;
                // 0 returns the empty list right away.
                dicCnt = GetPolicyValueAsInt(grpWhiteListHardware);
                if (dicCnt == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", grpWhiteListHardware);
                    return hardwareList;
                }
                for (int i = 1; i <= dicCnt; i++)
                {
                    BzMPDicWhiteListHardware bzMPDicWhiteListHardware = new BzMPDicWhiteListHardware();
                    // Each key is built in the buffer and the buffer is cleared after its
                    // ToString. Without the reset, the next key would be appended to the previous
                    // one, as in D.1.CodeD.1.DeviceName. Entry 1 uses D.1.Code, D.1.DeviceName and
                    // D.1 plus the Valid item name.
                    bzMPDicWhiteListHardware.Code = GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("Code").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicWhiteListHardware.DeviceName = GetPolicyValue(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("DeviceName").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicWhiteListHardware.Valid = GetPolicyValueAsBool(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    whtstSb.Length = 0; //バッファクリア

                    hardwareList.Add(bzMPDicWhiteListHardware);
                }
            }
            catch (Exception dicEx)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "RequiredApplication", dicEx.Message));
            }
            return hardwareList;
        }

        /// <summary>
        /// ユーザ辞書からホワイトリストの辞書情報を取得を取得して返却する関数
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyVersion">ポリシー適用リビジョン</param>
        /// <returns>ホワイトリスト辞書情報を格納したBzMPDicWhiteListHardwareリスト</returns>
        public static List<BzMPDicWhiteListHardware> GetUserDicWhiteListHardware(long policyId, string policyVersion)
        {
            List<BzMPDicWhiteListHardware> hardwareList = new List<BzMPDicWhiteListHardware>();

            // This local policyXml hides the static field of the same name, so the XPath below
            // runs on the policy loaded for the given id and version, not on the currently applied
            // one.
            XmlConfigFile policyXml = null;

            // GetTargetPolicy fills the local through ref. When it returns false nothing is read,
            // and an empty list is returned.
            if (GetTargetPolicy(policyId, policyVersion, ref policyXml))
            {

                int dicCnt = 0;
                string trustValue = "True";
                StringBuilder whtstSb = new StringBuilder(string.Empty);

                try
                {
                    string grpWhiteListHardware = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAMEWHITELISTHARDWARE, "List", trustValue, "Name");
                    if (grpWhiteListHardware == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return hardwareList;
                    }
                    // The count and every field read pass policyId and policyVersion, so they
                    // resolve against the same target policy as the XPath query above.
                    dicCnt = GetPolicyValueAsInt(grpWhiteListHardware , policyId , policyVersion);
                    if (dicCnt == 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", grpWhiteListHardware);
                        return hardwareList;
                    }
                    for (int i = 1; i <= dicCnt; i++)
                    {
                        BzMPDicWhiteListHardware bzMPDicWhiteListHardware = new BzMPDicWhiteListHardware();
                        // Keys have the same shape as in the parameterless overload, such as
                        // D.1.Code, so both overloads read the same layout from different
                        // policies.
                        bzMPDicWhiteListHardware.Code = GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                        whtstSb.Length = 0; //バッファクリア
                        bzMPDicWhiteListHardware.DeviceName = GetPolicyValue(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("DeviceName").ToString(), policyId, policyVersion);
                        whtstSb.Length = 0; //バッファクリア
                        bzMPDicWhiteListHardware.Valid = GetPolicyValueAsBool(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString(), policyId, policyVersion);
                        whtstSb.Length = 0; //バッファクリア

                        hardwareList.Add(bzMPDicWhiteListHardware);
                    }
                }
                catch (Exception dicEx)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "RequiredApplication", dicEx.Message));
                }
            }

            return hardwareList;
        }
        #endregion ホワイトリスト

        #region 電力量削減ポリシーリスト
        /// <summary>
        /// ユーザ辞書から電力量削減ポリシーリストの辞書情報を取得を取得して返却する関数
        /// </summary>
        /// <returns>電力量削減ポリシーリスト辞書情報を格納したBzMPDicPowerSavingPolicyリスト</returns>
        public static List<BzMPDicPowerSavingPolicy> GetUserDicPowerSavingPolicy()
        {
            // Every return path returns this list, which is empty when the dictionary is missing
            // or has no entries, and partial when a read fails midway.
            List<BzMPDicPowerSavingPolicy> policyList = new List<BzMPDicPowerSavingPolicy>();

            int dicCnt = 0;
            string trustValue = "True";
            StringBuilder whtstSb = new StringBuilder(string.Empty);

            try
            {
                // A non-null result here is the power-saving policy list dictionary name, and it
                // becomes the prefix of every key read below.
                string grpWhiteListHardware = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAMEPOWERSAVINGPOLICYLIST, "List", trustValue, "Name");
                if (grpWhiteListHardware == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return policyList;
                }
                // Entries are read from 1 to this count inclusive; a count of 0 returns the empty
                // list.
                dicCnt = GetPolicyValueAsInt(grpWhiteListHardware);
                if (dicCnt == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", grpWhiteListHardware);
                    return policyList;
                }
                for (int i = 1; i <= dicCnt; i++)
                {
                    BzMPDicPowerSavingPolicy bzMPDicPowerSavingPolicy = new BzMPDicPowerSavingPolicy();
                    // Each numeric field is read as int and cast to uint with no range check here.
                    // In an unchecked context, a stored -1 would become 4294967295.
                    bzMPDicPowerSavingPolicy.Code = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("Code").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    // Name is the only text field of an entry; all the other fields go through the
                    // int read and the uint cast.
                    bzMPDicPowerSavingPolicy.Name = GetPolicyValue(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("Name").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    // AC and DC settings are stored as separate keys, such as D.1.MonitorAC and
                    // D.1.MonitorDC, and each needs its own lookup.
                    bzMPDicPowerSavingPolicy.MonitorAC = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("MonitorAC").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicPowerSavingPolicy.MonitorDC = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("MonitorDC").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicPowerSavingPolicy.HDDPowAC = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("HDDPowAC").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicPowerSavingPolicy.HDDPowDC = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("HDDPowDC").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicPowerSavingPolicy.SuspendAC = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("SuspendAC").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicPowerSavingPolicy.SuspendDC = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("SuspendDC").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicPowerSavingPolicy.SuspendMode = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("SuspendMode").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    bzMPDicPowerSavingPolicy.ApplyTime = (uint)GetPolicyValueAsInt(whtstSb.Append(grpWhiteListHardware).Append(".").Append(i).Append(".").Append("ApplyTime").ToString());
                    whtstSb.Length = 0; //バッファクリア

                    // An entry is added only after all ten fields were read. An exception on any
                    // field loses that entry and ends the loop.
                    policyList.Add(bzMPDicPowerSavingPolicy);
                }
            }
            catch (Exception dicEx)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト(BzMPDicPowerSavingPolicy)を取得できませんでした。詳細：{0}", dicEx.Message));
            }
            return policyList;
        }
        #endregion 電力量削減ポリシーリスト

        #region アセット情報拡張データ
        /// <summary>
        /// Reads the asset information extension data list. Each entry takes its Code, the
        /// ELEM_ITEM field, Description, the ManagePolicyItemValue field and Valid from keys under
        /// dicKey.i.
        /// </summary>
        public static List<BzMPDicAssetInfoExDataList> GetUserDicAssetInfoExData()
        {
            List<BzMPDicAssetInfoExDataList> expList = new List<BzMPDicAssetInfoExDataList>();

            StringBuilder expSb = new StringBuilder(string.Empty);

            try
            {
                //辞書情報取得XPath
                string dicKey = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAMEASSETINFOEXDATALIST, "List", "True", "Name");
                // Null means the list dictionary is absent from the policy, and the empty list
                // goes back to the caller.
                if (dicKey == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return expList;
                }
                // The count under the bare name bounds the loop; with a count of 2, keys
                // dicKey.1.Code through dicKey.2 plus the Valid item name are read.
                int dicCnt = GetPolicyValueAsInt(dicKey);   //取得辞書件数
                if (dicCnt == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicKey);
                    return expList;
                }

                for (int i = 1; i <= dicCnt; i++)
                {
                    BzMPDicAssetInfoExDataList list = new BzMPDicAssetInfoExDataList();
                    //ユーザ辞書の値取得
                    list.Code = GetPolicyValueAsInt(expSb.Append(dicKey).Append(".").Append(i).Append(".").Append("Code").ToString());
                    // Clearing after each key keeps the next key from starting with the previous
                    // one's text.
                    expSb.Length = 0; //バッファクリア
                    list.Item = GetPolicyValue(expSb.Append(dicKey).Append(".").Append(i).Append(".").Append(ELEM_ITEM).ToString());
                    expSb.Length = 0; //バッファクリア
                    list.Description = GetPolicyValue(expSb.Append(dicKey).Append(".").Append(i).Append(".").Append("Description").ToString());
                    expSb.Length = 0; //バッファクリア
                    list.Value = GetPolicyValue(expSb.Append(dicKey).Append(".").Append(i).Append(".").Append(ManagePolicyItemValue).ToString());
                    expSb.Length = 0; //バッファクリア
                    list.Valid = GetPolicyValueAsBool(expSb.Append(dicKey).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    expSb.Length = 0; //バッファクリア

                    expList.Add(list);
                }

                // Runs only after every entry was read without an exception, and traces each
                // entry's Item, Description and Value in order.
                if(expList != null && expList.Count > 0)
                {
                    foreach (var item in expList)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), string.Format("取得した辞書リスト(BzMPDicAssetInfoExDataList)を表示します。詳細：{0}|{1}|{2}", item.Item, item.Description, item.Value));
                    }
                }
            }
            catch (Exception dicEx)
            {
                // On failure the entries read so far are returned, and none of them were traced.
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト(BzMPDicAssetInfoExDataList)を取得できませんでした。詳細：{0}", dicEx.Message));
            }
            return expList;
        }
        #endregion

        #region 消費電力量リスト
        /// <summary>
        /// ユーザ辞書から消費電力量リストの辞書情報を取得を取得して返却する関数
        /// </summary>
        /// <returns>消費電力量リスト辞書情報を格納したBzMPDicPowerConsumptionPolicyリスト</returns>
        public static List<BzMPDicPowerConsumptionPolicy> GetUserDicPowerConsumptionPolicy()
        {
            List<BzMPDicPowerConsumptionPolicy> policyList = new List<BzMPDicPowerConsumptionPolicy>();

            StringBuilder whtstSb = new StringBuilder(string.Empty);

            try
            {
                //ユーザ辞書、辞書件数の取得
                KeyValuePair<string, int> userDic = GetUserDic(MPDICNAMEPOWERCONSUMPTIONPOLICYLIST);

                for (int i = 1; i <= userDic.Value; i++)
                {
                    BzMPDicPowerConsumptionPolicy policy = new BzMPDicPowerConsumptionPolicy();

                    //ユーザ辞書の値取得
                    policy.Name = GetPolicyValue(whtstSb.Append(userDic.Key).Append(".").Append(i).Append(".").Append("Name").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    // dbl is shared by the two parsed fields and reset after each one. When a
                    // parse fails the property is not assigned and keeps whatever the
                    // BzMPDicPowerConsumptionPolicy constructor gave it. double.TryParse(string)
                    // follows the current culture, so a text such as 1.5 may not parse where the
                    // decimal separator is a comma.
                    double dbl = 0.0;
                    //ユーザ辞書の値取得、パースできなかった場合は初期値の0.0でセット
                    if (double.TryParse(GetPolicyValue(whtstSb.Append(userDic.Key).Append(".").Append(i).Append(".").Append("Normal").ToString()), out dbl))
                        policy.Normal = dbl;
                    whtstSb.Length = 0; //バッファクリア
                    dbl = 0.0;  //値の初期化
                    //ユーザ辞書の値取得、パースできなかった場合は初期値の0.0でセット
                    if (double.TryParse(GetPolicyValue(whtstSb.Append(userDic.Key).Append(".").Append(i).Append(".").Append("Eco").ToString()), out dbl))
                        policy.Eco = dbl;
                    whtstSb.Length = 0; //バッファクリア
                    dbl = 0.0;  //値の初期化

                    // Name, Normal and Eco are the only fields read; keys look like D.1.Name,
                    // D.1.Normal and D.1.Eco.
                    policyList.Add(policy);
                }
            }
            catch (Exception dicEx)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト(BzMPDicPowerSavingPolicy)を取得できませんでした。詳細：{0}", dicEx.Message));
            }
            return policyList;
        }
        #endregion

        #region セキュリティチェック時刻リスト
        /// <summary>
        /// ユーザ辞書からセキュリティチェック時刻リストの辞書情報を取得を取得して返却する関数
        /// </summary>
        /// <returns>セキュリティチェック時刻リスト辞書情報を格納したBzMPDicTimeListリスト</returns>
        public static List<BzMPDicTimeList> GetUserDicTimeList()
        {
            // Returned empty when the dictionary node is missing or its count is 0, and partial
            // when a read throws partway.
            List<BzMPDicTimeList> timeList = new List<BzMPDicTimeList>();

            int dicCnt = 0;
            string trustValue = "True";
            StringBuilder whtstSb = new StringBuilder(string.Empty);

            try
            {
                // A non-null result equals the security check time list dictionary name and
                // becomes the key prefix.
                string dicKey = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_SECCHECKTIME_LIST, "List", trustValue, "Name");
                if (dicKey == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return timeList;
                }
                dicCnt = GetPolicyValueAsInt(dicKey);
                if (dicCnt == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", dicKey);
                    return timeList;
                }
                for (int i = 1; i <= dicCnt; i++)
                {
                    BzMPDicTimeList policy = new BzMPDicTimeList();
                    // Code is the entry's 1-based position, not a stored value, and Valid is set
                    // to true below because no Valid key is read for this list.
                    policy.Code = i;
                    whtstSb.Length = 0; //バッファクリア
                    // Hour and Minutes are taken as stored, with no range check; entry 1 reads
                    // D.1.Hour and D.1.Minutes.
                    policy.Hour = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append(".").Append(i).Append(".").Append("Hour").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    policy.Minutes = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append(".").Append(i).Append(".").Append("Minutes").ToString());
                    whtstSb.Length = 0; //バッファクリア
                    policy.Valid = true;

                    timeList.Add(policy);
                }
                // The success path returns from inside the try. The return after the catch serves
                // only the failure path, with the entries added before the exception.
                return timeList;
            }
            catch (Exception dicEx)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(TimeList)を取得できませんでした。詳細：{0}", dicEx.Message));
            }
            return timeList;
        }
        #endregion

        #region メニュー表示・非表示
        /// <summary>
        /// ユーザ辞書からメニュー表示・非表示辞書情報を取得を取得して返却する関数
        /// </summary>
        /// <returns>メニュー表示・非表示辞書情報を格納したBzMPDicTaskTrayMenu</returns>
        public static BzMPDicTaskTrayMenu GetUserDicTaskTrayMenu()
        {
            // A default-constructed object is returned when the menu item is absent, so callers
            // always receive an instance, never null.
            BzMPDicTaskTrayMenu taskTray = new BzMPDicTaskTrayMenu();

            StringBuilder whtstSb = new StringBuilder(string.Empty);

            try
            {
                //辞書情報取得XPath
                string dicKey = policyXml.GetNodeValue("{0}[@{1} = '{2}{3}']/@{4}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", "PC_AC_ACP_Menu", "Basic", "Name");
                // The query joins "PC_AC_ACP_Menu" and "Basic" into one Name value and has no List
                // condition. It only checks that the Basic menu item exists, and its result is not
                // used as the prefix.
                if (dicKey == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return taskTray;
                }
                // Keys are this fixed prefix plus a suffix with no dot between them, such as
                // PC_AC_ACP_MenuBasic or PC_AC_ACP_MenuExtension_ApplyPolicy, unlike the dotted
                // keys of the list readers.
                dicKey = "PC_AC_ACP_Menu";

                // A fresh instance replaces the earlier one. If a read below throws, the fields
                // read before the failure stay set, the rest keep their defaults, and this partly
                // filled object is returned.
                taskTray = new BzMPDicTaskTrayMenu();
                //ユーザ辞書の値取得
                taskTray.Basic = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("Basic").ToString());
                whtstSb.Length = 0; //バッファクリア
                taskTray.Inventory = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("Inventory").ToString());
                whtstSb.Length = 0; //バッファクリア
                taskTray.Security = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("Security").ToString());
                whtstSb.Length = 0; //バッファクリア
                taskTray.RemoteSupport = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("RemoteSupport").ToString());
                whtstSb.Length = 0; //バッファクリア
                taskTray.Update = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("Update").ToString());
                whtstSb.Length = 0; //バッファクリア
                taskTray.Extension = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("Extension").ToString());
                whtstSb.Length = 0; //バッファクリア
                // The Extension_ sub-items are separate menu settings, each with its own int value
                // next to the Extension setting above.
                taskTray.ExApplyPolicy = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("Extension_ApplyPolicy").ToString());
                whtstSb.Length = 0; //バッファクリア
                taskTray.ExReportState = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("Extension_ReportState").ToString());
                whtstSb.Length = 0; //バッファクリア
                taskTray.ExForceRecovery = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("Extension_ForceRecovery").ToString());
                whtstSb.Length = 0; //バッファクリア
                taskTray.MelriraInfo = GetPolicyValueAsInt(whtstSb.Append(dicKey).Append("MelriraInfo").ToString());
                whtstSb.Length = 0; //バッファクリア

            }
            catch (Exception dicEx)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(TaskTrayMenu)を取得できませんでした。詳細：{0}", dicEx.Message));
            }
            return taskTray;
        }
        #endregion

        #region アンチウイルスリスト

        /// <summary>
        /// ユーザ辞書からアンチウイルスリストの辞書情報を取得して返却する関数
        /// </summary>
        /// <returns>アンチウイルスリスト辞書情報を格納したBzMPDicAntiVirusInfoリスト</returns>
        public static List<BzMPDicAntiVirusInfo> GetUserDicAndroidAntiVirusInfo()
        {
            // Returned empty when the Android antivirus dictionary is missing or has no entries,
            // and partial when a read throws partway.
            List<BzMPDicAntiVirusInfo> avList = new List<BzMPDicAntiVirusInfo>();

            int dicCnt = 0;
            string trustValue = "True";
            StringBuilder avSb = new StringBuilder(string.Empty);

            try
            {
                // A non-null result equals the Android antivirus list dictionary name, and every
                // key below starts with it.
                string avNodeValue = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", MPDICNAME_ANDROID_ANTIVIRUSINFO, "List", trustValue, "Name");
                if (avNodeValue == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return avList;
                }
                // Entries 1 to this count are read; 0 returns the empty list.
                dicCnt = GetPolicyValueAsInt(avNodeValue);
                if (dicCnt == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", avNodeValue);
                    return avList;
                }
                for (int i = 1; i <= dicCnt; i++)
                {
                    BzMPDicAntiVirusInfo avInfo = new BzMPDicAntiVirusInfo();
                    // Entry i uses keys such as D.i.Code, D.i.AndroidName, D.i.AndroidDisplayName
                    // and D.i.AndroidVersion, with the buffer cleared after each key.
                    avInfo.Code = GetPolicyValueAsInt(avSb.Append(avNodeValue).Append(".").Append(i).Append(".").Append("Code").ToString());
                    avSb.Length = 0; //バッファクリア
                    avInfo.AndroidName = GetPolicyValue(avSb.Append(avNodeValue).Append(".").Append(i).Append(".").Append("AndroidName").ToString());
                    avSb.Length = 0; //バッファクリア
                    avInfo.AndroidDisplayName = GetPolicyValue(avSb.Append(avNodeValue).Append(".").Append(i).Append(".").Append("AndroidDisplayName").ToString());
                    avSb.Length = 0; //バッファクリア
                    avInfo.AndroidVersion = GetPolicyValue(avSb.Append(avNodeValue).Append(".").Append(i).Append(".").Append("AndroidVersion").ToString());
                    avSb.Length = 0; //バッファクリア

                    // Added only when all four fields were read. An exception ends the loop, and
                    // the list built so far is returned.
                    avList.Add(avInfo);
                }
            }
            catch (Exception dicEx)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "AndroidRequiredApplication", dicEx.Message));
            }
            return avList;
        }

        /// <summary>
        /// ユーザ辞書からアンチウイルスリストの辞書情報を取得して返却する関数(操作履歴から取得用)
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyVersion">ポリシー適用リビジョン</param>
        /// <returns>アンチウイルスリスト辞書情報を格納したBzMPDicAntiVirusInfoリスト</returns>
        public static List<BzMPDicAntiVirusInfo> GetUserDicAndroidAntiVirusInfo(long policyId, string policyVersion)
        {
            List<BzMPDicAntiVirusInfo> avList = new List<BzMPDicAntiVirusInfo>();

            // This local hides the static policyXml, so the query and the reads below work on the
            // policy selected by id and version.
            XmlConfigFile policyXml = null;

            // When GetTargetPolicy fails, the method skips all reads and returns an empty list.
            if (GetTargetPolicy(policyId, policyVersion, ref policyXml))
            {
                int dicCnt = 0;
                string trustValue = "True";
                StringBuilder avSb = new StringBuilder(string.Empty);

                try
                {
                    string avNodeValue = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                        CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                        "Name", MPDICNAME_ANDROID_ANTIVIRUSINFO, "List", trustValue, "Name");
                    if (avNodeValue == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return avList;
                    }
                    // The count and field lookups carry policyId and policyVersion, so they match
                    // the policy the XPath query ran on.
                    dicCnt = GetPolicyValueAsInt(avNodeValue, policyId, policyVersion);
                    if (dicCnt == 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", avNodeValue);
                        return avList;
                    }
                    for (int i = 1; i <= dicCnt; i++)
                    {
                        BzMPDicAntiVirusInfo avInfo = new BzMPDicAntiVirusInfo();
                        avInfo.Code = GetPolicyValueAsInt(avSb.Append(avNodeValue).Append(".").Append(i).Append(".").Append("Code").ToString(), policyId, policyVersion);
                        avSb.Length = 0; //バッファクリア
                        avInfo.AndroidName = GetPolicyValue(avSb.Append(avNodeValue).Append(".").Append(i).Append(".").Append("AndroidName").ToString(), policyId, policyVersion);
                        avSb.Length = 0; //バッファクリア
                        avInfo.AndroidDisplayName = GetPolicyValue(avSb.Append(avNodeValue).Append(".").Append(i).Append(".").Append("AndroidDisplayName").ToString(), policyId, policyVersion);
                        avSb.Length = 0; //バッファクリア
                        avInfo.AndroidVersion = GetPolicyValue(avSb.Append(avNodeValue).Append(".").Append(i).Append(".").Append("AndroidVersion").ToString(), policyId, policyVersion);
                        avSb.Length = 0; //バッファクリア

                        avList.Add(avInfo);
                    }
                }
                catch (Exception dicEx)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "AndroidRequiredApplication", dicEx.Message));
                }
            }
            return avList;
        }
        #endregion

        #region 必須アプリケーションリスト

        /// <summary>
        /// ユーザ辞書から必須アプリケーションリストの辞書情報を取得する関数
        /// </summary>
        /// <returns>必須アプリケーションリスト辞書情報を格納したBzMPDicRequiredApplicationリスト</returns>
        public static List<BzMPDicRequiredApplication> GetUserDicAndroidRequiredApplication()
        {
            // Reads the Android required application dictionary through the overload below, with
            // its fixed dictionary name as the key.
            return GetUserDicAndroidRequiredApplication(MPDICNAME_ANDROID_REQUIREDAPPLICATION);
        }

        /// <summary>
        /// ユーザ辞書から必須アプリケーションリストの辞書情報を取得する関数
        /// </summary>
        /// <param name="key">ユーザ辞書キー</param>
        /// <returns>必須アプリケーションリスト辞書情報を格納したBzMPDicRequiredApplicationリスト</returns>
        public static List<BzMPDicRequiredApplication> GetUserDicAndroidRequiredApplication(string key)
        {
            // The key names the list dictionary to read, so any list whose entries carry Code,
            // AndroidName, AndroidDisplayName and AndroidVersion can be read with this method.
            List<BzMPDicRequiredApplication> raList = new List<BzMPDicRequiredApplication>();

            int dicCnt = 0;
            string trustValue = "True";
            StringBuilder raSb = new StringBuilder(string.Empty);

            try
            {
                // A non-null result equals key and becomes the prefix. Null means no node with
                // that Name and List='True' exists, and the empty list is returned.
                string raNodeValue = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}",
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)),
                    "Name", key, "List", trustValue, "Name");
                if (raNodeValue == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return raList;
                }
                // The count under the bare key sets how many entries are read, starting at 1.
                dicCnt = GetPolicyValueAsInt(raNodeValue);
                if (dicCnt == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", raNodeValue);
                    return raList;
                }
                for (int i = 1; i <= dicCnt; i++)
                {
                    BzMPDicRequiredApplication raInfo = new BzMPDicRequiredApplication();
                    // With key "D" and a count of 2, the reads go from D.1.Code through
                    // D.2.AndroidVersion, and the buffer is cleared after each key.
                    raInfo.Code = GetPolicyValueAsInt(raSb.Append(raNodeValue).Append(".").Append(i).Append(".").Append("Code").ToString());
                    raSb.Length = 0; //バッファクリア
                    raInfo.AndroidName = GetPolicyValue(raSb.Append(raNodeValue).Append(".").Append(i).Append(".").Append("AndroidName").ToString());
                    raSb.Length = 0; //バッファクリア
                    raInfo.AndroidDisplayName = GetPolicyValue(raSb.Append(raNodeValue).Append(".").Append(i).Append(".").Append("AndroidDisplayName").ToString());
                    raSb.Length = 0; //バッファクリア
                    raInfo.AndroidVersion = GetPolicyValue(raSb.Append(raNodeValue).Append(".").Append(i).Append(".").Append("AndroidVersion").ToString());
                    raSb.Length = 0; //バッファクリア

                    // An exception in any field read ends the loop, and the entries added before
                    // it are returned after the error is logged.
                    raList.Add(raInfo);
                }
            }
            catch (Exception dicEx)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "AndroidRequiredApplication", dicEx.Message));
            }
            return raList;
        }
        #endregion
    }
}
