/*
 * Reads list-type policy entries from the loaded policy XML into typed lists, and writes policy
 * data out as policy files. Each list reader first checks for an item whose Name matches a list
 * key and whose list attribute is 'True'. It reads that item's value as an entry count, then reads
 * each field under keys shaped 'name.index.field', with index counted from 1. The file writers
 * build one XML document from BzManagePolicyData items and turn it into an encrypted PDZ file
 * (plus an encrypted compressed copy) or a plain PDX file, then write a hash file of the PDX. The
 * readers share policyXml and the GetPolicyValue family of this partial class; the writers need
 * the PDZ, PDX and hash steps in that order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.AccessControl;
using System.Security.Principal;

using Melvato.Util.Security;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// ManagePolicyの操作を定義する
    /// </summary>
    #region " BzManagePolicy "
    public static partial class BzManagePolicy
    {
        /// <summary>
        /// USBリスト辞書設定の読み込み
        /// </summary>
        /// <param name="prefix">接頭辞</param>
        /// <param name="flg">許可デバイスを取得するか(true=取得)</param>
        /// <returns>辞書設定リスト</returns>
        public static List<BzMPDicDTKUSBList> GetUSBList(string prefix,bool flg)
        {
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(),"★prefix：{0}",prefix);
            // Early exits below return this list empty, so a missing list or a zero count yields
            // an empty list, while an exception anywhere in the method yields null instead.
            List<BzMPDicDTKUSBList> listBzMPDicUSBList = new List<BzMPDicDTKUSBList>();//Return用
            int value = 0;//リストの個数取得
            // Compared with the item's list attribute in the query, so only items flagged as lists
            // are found.
            String flag = "True";

            // One builder is reused for every key, and each use is preceded by setting Length to 0
            // so text from the previous key does not carry into the next one.
            System.Text.StringBuilder sb = new StringBuilder(null);

            try
            {

                // Selects the Name attribute of the item whose Name equals prefix and whose list
                // attribute is 'True'. The returned attribute is the one compared with prefix, so
                // a non-null result equals prefix; the query works as an existence check, and name
                // then serves as the root of every key below.
                string name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", prefix, ManagePolicyItemList, flag, "Name");
                if (null == name)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(),"該当する辞書リストが存在しない");
                    return listBzMPDicUSBList;
                }
                NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(),"★name：{0}", name);

                //件数の読み込み
                value = GetPolicyValueAsInt(name);
                NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(),"★value：{0}",value);

                // The list item's own value holds the entry count; 0 ends here with an empty list,
                // and a negative count also skips the loop and returns an empty list.
                if (value == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(),"該当する辞書リスト{0}の登録件数が0件",name);
                    return listBzMPDicUSBList;
                }
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(),"value：{0}", value);

                // Entries are numbered from 1, so with name 'L' and a count of 2 the keys read run
                // from 'L.1.szUSBNameV14' to 'L.2.iUSBDeviceDetailKind'.
                for (int i = 1; i <= value; i++)
                {
                    //結果格納用
                    BzMPDicDTKUSBList dicUsbList = new BzMPDicDTKUSBList();
                    sb.Length = 0;
                    // The suffixes are fixed strings that must match the stored key names exactly,
                    // including the V14 endings on most fields.
                    dicUsbList.USBName = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szUSBNameV14").ToString(), true);
                    sb.Length = 0;
                    dicUsbList.USBDeviceName = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szUSBDeviceNameV14").ToString(), true);
                    sb.Length = 0;
                    dicUsbList.USBVenderID = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBVenderIDV14").ToString());
                    sb.Length = 0;
                    dicUsbList.USBProductID = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBProductIDV14").ToString(),0);
                    sb.Length = 0;
                    dicUsbList.USBSerialNo = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szUSBSerialNoV14").ToString(), true);
                    sb.Length = 0;
                    dicUsbList.USBDeviceCheck = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBDeviceCheckV14").ToString());
                    sb.Length = 0;
                    dicUsbList.USBControl = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBControl").ToString());
                    sb.Length = 0;
                    dicUsbList.USBNum1 = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBNum1V14").ToString());
                    sb.Length = 0;
                    dicUsbList.USBNum2 = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBNum2V14").ToString());
                    sb.Length = 0;
                    dicUsbList.USBNum3 = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBNum3V14").ToString());
                    sb.Length = 0;
                    dicUsbList.USBNum4 = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBNum4V14").ToString());
                    sb.Length = 0;
                    dicUsbList.USBNum5 = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBNum5V14").ToString());
                    sb.Length = 0;
                    dicUsbList.USBNum6 = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBNum6V14").ToString());
                    sb.Length = 0;
                    // USBChr1 and USBChr2 are read as strings with GetPolicyValue even though
                    // their stored suffixes begin with 'i'; keep the suffix text as stored if the
                    // read is changed.
                    dicUsbList.USBChr1 = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBChr1V14").ToString(), true);
                    sb.Length = 0;
                    dicUsbList.USBChr2 = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBChr2V14").ToString(), true);
                    sb.Length = 0;
                    dicUsbList.USBChr3 = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szUSBChr3V14").ToString(), true);
                    sb.Length = 0;
                    dicUsbList.USBChr4 = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szUSBChr4V14").ToString(), true);
                    sb.Length = 0;
                    dicUsbList.USBExpirationDate = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBExpirationDate").ToString());
                    sb.Length = 0;
                    dicUsbList.USBExpirationDateOffline = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBExpirationDateOffline").ToString());
                    sb.Length = 0;
                    dicUsbList.USBDeviceKind = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBDeviceKind").ToString());//v55.23.51対応
                    sb.Length = 0;
                    dicUsbList.USBDetailKind = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBDeviceDetailKind").ToString());//v55.30.00対応
                    sb.Length = 0;

                    // Only this field has its own try, so a failure reading it still adds the
                    // entry, with USBMtpPtp set to false, instead of sending the whole method to
                    // the outer catch.
                    try
	                {
                        dicUsbList.USBMtpPtp = GetPolicyValueAsBool(sb.Append(name).Append(".").Append(i).Append(".").Append("iUSBMtpPtp").ToString());
	                }
	                catch (Exception ex)
	                {
                        NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("辞書リスト({0})のUSBMtpPtpを取得できませんでした。デフォルトのfalseを設定します。詳細：{1}", "BzMPDicDTKUSBList", ex.Message));
                        dicUsbList.USBMtpPtp = false;
	                }
	                
                    sb.Length = 0;
                    //結果を格納し、Listに加える
                    listBzMPDicUSBList.Add(dicUsbList);
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "登録された辞書リスト：CODE:{0} NAME:{1} VENDERID:{2} PRODUCTID:{3}", dicUsbList.CODE, dicUsbList.USBName, dicUsbList.USBVenderID, dicUsbList.USBProductID);
                }

                //v4.1.0.0変更
                //許可するデバイスを取得する
                if (flg)
                {
                    //最後に許可デバイスをListに加える
                    List<BzMPDicDTKUSBList> dicList = new List<BzMPDicDTKUSBList>();
                    // The allow-list dictionary is chosen by prefix: the detect-USB whitelist key
                    // maps to 'AllowDetectUSBList', and any other prefix maps to
                    // 'AllowDetectDTKUSBList'.
                    if (prefix == MPDICNAME_DETECTUSB_WHITELIST)
                    {
                        dicList = BzManagePolicyDic.GetDicUSBList("AllowDetectUSBList");
                    }
                    else
                    {
                        dicList = BzManagePolicyDic.GetDicUSBList("AllowDetectDTKUSBList");
                    }
                    //リストがnull、count=0でなればListに加える
                    if (dicList != null && dicList.Count != 0)
                    {
                        //コードを新しく作る
                        int code = listBzMPDicUSBList.Count + 1;
                        // Appended entries get CODE values that continue after the policy entries:
                        // with 3 policy entries and 2 dictionary entries, the dictionary ones
                        // receive CODE 4 and 5. CODE is assigned on the objects the dictionary
                        // call returned.
                        foreach (BzMPDicDTKUSBList usbList in dicList)
                        {
                            usbList.CODE = code++;
                            listBzMPDicUSBList.Add(usbList);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception in the lookup, the loop or the dictionary merge discards the
                // partial list and returns null, so callers must handle null as well as an empty
                // list.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKUSBList", e.Message));
                return null;
            }

            return listBzMPDicUSBList;
        }

        /// <summary>
        /// Reads the default web proxy list stored under MPDICNAME_WEBPROXYPOLICYLIST.
        /// </summary>
        public static List<BzMPDicWebProxyList> GetProxyPolicyList()
        {
            return GetProxyPolicyList(MPDICNAME_WEBPROXYPOLICYLIST);
        }

        /// <summary>
        /// Uses the same count-then-fields lookup as GetUSBList but never returns null. A missing
        /// list item or a count of 0 gives an empty list, and an exception escaping the loop gives
        /// the entries read so far.
        /// </summary>
        public static List<BzMPDicWebProxyList> GetProxyPolicyList(string prefix)
        {
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(),"★prefix：{0}",prefix);
            List<BzMPDicWebProxyList> listBzMPDicWebProxyList = new List<BzMPDicWebProxyList>();//Return用
            int value = 0;//リストの個数取得
            String flag = "True";
            System.Text.StringBuilder sb = new StringBuilder(null);
            
            try
            {
                string name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", prefix, ManagePolicyItemList, flag, "Name");
                if (null == name)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(),"該当する辞書リストが存在しない");
                    return listBzMPDicWebProxyList;
                }
                NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(),"★name：{0}",name);

                //件数の読み込み
                value = GetPolicyValueAsInt(name);
                NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(),"★value：{0}",value);

                // A count of 0 returns the empty list here; a negative count would also skip the
                // loop below.
                if (value == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), 
                        "該当する辞書リスト{0}の登録件数が0件", name);
                    return listBzMPDicWebProxyList;
                }

                sb.Length = 0;
                //辞書リストの作成
                for (int i = 1; i <= value; i++)
                {
                    //結果格納用
                    BzMPDicWebProxyList dicWebProxyList = new BzMPDicWebProxyList();
                    // A failure while reading one entry is logged with its 1-based index. The
                    // entry is still added, holding only the fields read before the failure, and
                    // later entries continue to be read.
                    try
                    {
                        sb.Length = 0;
                        // ProxyType is parsed as an integer from a key whose suffix begins with
                        // 'sz'; the remaining fields are strings apart from the shared-HTTP flag,
                        // which is read as a boolean.
                        dicWebProxyList.ProxyType = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyType").ToString());
                        sb.Length = 0;
                        dicWebProxyList.ProxyHttpAddress = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyHttpAddress").ToString(), true);
                        sb.Length = 0;
                        dicWebProxyList.ProxyHttpPort = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyHttpPort").ToString(), true);
                        sb.Length = 0;
                        dicWebProxyList.ProxySharedHttp = GetPolicyValueAsBool(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyShareHttp").ToString());
                        sb.Length = 0;
                        dicWebProxyList.ProxyHttpsAddress = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyHttpsAddress").ToString(), true);
                        sb.Length = 0;
                        dicWebProxyList.ProxyHttpsPort = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyHttpsPort").ToString(), true);
                        sb.Length = 0;
                        dicWebProxyList.ProxyFtpAddress = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyFtpAddress").ToString(), true);
                        sb.Length = 0;
                        dicWebProxyList.ProxyFtpPort = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyFtpPort").ToString(), true);
                        sb.Length = 0;
                        dicWebProxyList.ProxySocksAddress = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxySocksAddress").ToString(), true);
                        sb.Length = 0;
                        dicWebProxyList.ProxySocksPort = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxySocksPort").ToString(), true);
                        sb.Length = 0;
                        dicWebProxyList.ProxyAutoConfirUrl = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szProxyAutoConfirUrl").ToString(), true);
                        
                    }
                    catch (Exception eX1)
                    {
                        NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), 
                            "該当する辞書リスト{0}の{1}件目で例外:{2}", name, i, eX1.ToString());
                    }

                    //結果を格納し、Listに加える
                    listBzMPDicWebProxyList.Add(dicWebProxyList);
                }               
            }
            catch (Exception e)
            {
                // Logged as a warning; the list collected before the exception is still returned
                // below.
                NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), 
                    string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", MPDICNAME_WEBPROXYPOLICYLIST, e.Message));
            }

            return listBzMPDicWebProxyList;
        }

        /// <summary>
        /// Reads the mail domain list stored under MPDICNAME_DTK_MAILDOMAIN with the same
        /// count-then-fields scheme. Errors are logged and the entries read so far are returned.
        /// </summary>
        public static List<BzMPDicDTKDomainList> GetDTKDomainList()
        {
            List<BzMPDicDTKDomainList> listBzMPDicWebProxyList = new List<BzMPDicDTKDomainList>();//Return用
            int value = 0;//リストの個数取得
            String flag = "True";
            System.Text.StringBuilder sb = new StringBuilder(null);
            try
            {
                string name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_DTK_MAILDOMAIN, ManagePolicyItemList, flag, "Name");
                if (null == name)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return listBzMPDicWebProxyList;
                }

                //件数の読み込み
                value = GetPolicyValueAsInt(name);

                if (value == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", name);
                    return listBzMPDicWebProxyList;
                }

                sb.Length = 0;
                //辞書リストの作成
                for (int i = 1; i <= value; i++)
                {
                    //結果格納用
                    BzMPDicDTKDomainList dicDTKDomainList = new BzMPDicDTKDomainList();
                    sb.Length = 0;
                    dicDTKDomainList.MailDomainName = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szMailDomainName").ToString(), true);
                    sb.Length = 0;
                    // The two control values are read into locals and translated rather than
                    // copied. A stored 0 sets the property to 1, and any other stored value leaves
                    // the property as the new object initialised it.
                    int iMailDomainControl = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iMailDomainControl").ToString());
                    sb.Length = 0;
                    if (iMailDomainControl == 0) dicDTKDomainList.MailDomainControl = 1;
                    int iMailDomainExcludeAttachDet = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iMailDomainExcludeAttachDet").ToString());
                    sb.Length = 0;
                    if (iMailDomainExcludeAttachDet == 0) dicDTKDomainList.MailDomainExcludeAttachDet = 1;
                    sb.Length = 0;
                    dicDTKDomainList.MailDomainGetMailSendLog = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iMailDomainGetMailSendLog").ToString());
                    sb.Length = 0;
                    dicDTKDomainList.MailDomainSaveOrgFile = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("iMailDomainSaveOrgFile").ToString());
                    sb.Length = 0;
                    // Extension is read through GetPolicyValues rather than GetPolicyValue, unlike
                    // the fields above.
                    dicDTKDomainList.Extension = GetPolicyValues(sb.Append(name).Append(".").Append(i).Append(".").Append("szExtension").ToString());
                    sb.Length = 0;

                    //結果を格納し、Listに加える
                    listBzMPDicWebProxyList.Add(dicDTKDomainList);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "GetDTKDomainList", e.Message));
            }

            return listBzMPDicWebProxyList;
        }

        /// <summary>
        /// Reads the web application log list under MPDICNAME_DTK_WEBAPPLICATIONLOG. An exception
        /// is logged and the entries read so far are returned.
        /// </summary>
        public static List<BzMPDicDTKWebApplicationLog> GetDTKWebApplicationLog()
        {
            List<BzMPDicDTKWebApplicationLog> listBzMPDicWebApplicationLog = new List<BzMPDicDTKWebApplicationLog>();//Return用
            int value = 0;//リストの個数取得
            String flag = "True";
            System.Text.StringBuilder sb = new StringBuilder(null);
            try
            {

                string name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_DTK_WEBAPPLICATIONLOG, ManagePolicyItemList, flag, "Name");
                if (null == name)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return listBzMPDicWebApplicationLog;
                }

                //件数の読み込み
                value = GetPolicyValueAsInt(name);

                if (value == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", name);
                    return listBzMPDicWebApplicationLog;
                }

                sb.Length = 0;
                //辞書リストの作成
                for (int i = 1; i <= value; i++)
                {
                    //結果格納用
                    BzMPDicDTKWebApplicationLog dicDTKWebApplicationLog = new BzMPDicDTKWebApplicationLog();
                    sb.Length = 0;
                    // CODE is the entry's 1-based position in the stored list, so the first entry
                    // gets CODE 1 and the third gets CODE 3.
                    dicDTKWebApplicationLog.CODE = i;//固定的に設定する
                    sb.Length = 0;
                    dicDTKWebApplicationLog.DisplayName = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("DisplayName").ToString(), true);
                    sb.Length = 0;
                    // Url is the only string here read without the second argument true that the
                    // other string reads pass.
                    dicDTKWebApplicationLog.Url = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("Url").ToString());
                    sb.Length = 0;
                    dicDTKWebApplicationLog.CharacterCode = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("CharacterCode").ToString());
                    sb.Length = 0;
                    dicDTKWebApplicationLog.Distinction = GetPolicyValueAsInt(sb.Append(name).Append(".").Append(i).Append(".").Append("Distinction").ToString());
                    sb.Length = 0;
                    // The valid flag uses ManagePolicyItemValid as its key suffix, the same name
                    // the file writers below use for an item attribute.
                    dicDTKWebApplicationLog.VALID = GetPolicyValueAsBool(sb.Append(name).Append(".").Append(i).Append(".").Append(ManagePolicyItemValid).ToString());
                    sb.Length = 0;
                    dicDTKWebApplicationLog.VISIBLE = GetPolicyValueAsBool(sb.Append(name).Append(".").Append(i).Append(".").Append("Visible").ToString());
                    sb.Length = 0;
                    //結果を格納し、Listに加える
                    listBzMPDicWebApplicationLog.Add(dicDTKWebApplicationLog);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKWebApplicationLog", e.Message));
            }

            return listBzMPDicWebApplicationLog;
        }

        /// <summary>
        /// Reads the Wi-Fi list under MPDICNAME_DTK_WIFICONNECT: three string fields per entry,
        /// with errors logged and the entries read so far returned.
        /// </summary>
        public static List<BzMPDicDTKWiFiList> GetDTKWiFiList()
        {
            List<BzMPDicDTKWiFiList> listBzMPDicWiFiList = new List<BzMPDicDTKWiFiList>();//Return用
            int value = 0;//リストの個数取得
            String flag = "True";
            System.Text.StringBuilder sb = new StringBuilder(null);
            try
            {

                string name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", MPDICNAME_DTK_WIFICONNECT, ManagePolicyItemList, flag, "Name");
                if (null == name)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return listBzMPDicWiFiList;
                }

                //件数の読み込み
                value = GetPolicyValueAsInt(name);

                if (value == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", name);
                    return listBzMPDicWiFiList;
                }

                sb.Length = 0;
                //辞書リストの作成
                for (int i = 1; i <= value; i++)
                {
                    //結果格納用
                    BzMPDicDTKWiFiList dicDTKWiFiList = new BzMPDicDTKWiFiList();
                    sb.Length = 0;
                    dicDTKWiFiList.WiFiName = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szWiFiName").ToString(), true);
                    sb.Length = 0;
                    dicDTKWiFiList.WiFiAccessPointBSSID = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szWiFiAccessPointBSSID").ToString(), true);
                    sb.Length = 0;
                    dicDTKWiFiList.WiFiDNSServerIP = GetPolicyValue(sb.Append(name).Append(".").Append(i).Append(".").Append("szWiFiDNSServerIP").ToString(), true);
                    sb.Length = 0;

                    //結果を格納し、Listに加える
                    listBzMPDicWiFiList.Add(dicDTKWiFiList);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(),string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}","BzMPDicDTKWiFiList", e.Message));
            }

            return listBzMPDicWiFiList;
        }

        /// <summary>
        /// Reads one universal diagnosis list chosen by index, where each entry carries its own
        /// nested list of conditions.
        /// </summary>
        public static List<BzMPDicUniversalDiagnosis> GetUniversalDiagnosisList(int index)
        {
            List<BzMPDicUniversalDiagnosis> listBzMPDicUD = new List<BzMPDicUniversalDiagnosis>();//Return用
            int value = 0;//リストの個数取得
            String flag = "True";
            StringBuilder sb = new StringBuilder(null);
            try
            {
                // MPDICNAME_UNIVERSALDIAGNOSIS is used as a format string, so index is substituted
                // into it to form the list key looked up below.
                var key = string.Format(MPDICNAME_UNIVERSALDIAGNOSIS, index);
                string name = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", key, ManagePolicyItemList, flag, "Name");
                if (null == name)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return listBzMPDicUD;
                }

                //件数の読み込み
                value = GetPolicyValueAsInt(name);

                if (value == 0)
                {
                    NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", name);
                    return listBzMPDicUD;
                }

                //辞書リストの作成
                for (int i = 1; i <= value; i++)
                {
                    //結果格納用
                    BzMPDicUniversalDiagnosis dicUD = new BzMPDicUniversalDiagnosis();
                    // Keys are built with interpolation instead of a builder; for name 'N' and
                    // entry 2 this reads 'N.2.Title'.
                    dicUD.Title = GetPolicyValue($"{name}.{i}.{"Title"}");
                    dicUD.AlarmLevel = GetPolicyValueAsInt($"{name}.{i}.{"AlarmLevel"}");
                    dicUD.ItemNum = GetPolicyValueAsInt($"{name}.{i}.{"ItemNum"}");
                    dicUD.TimeZone = GetPolicyValue($"{name}.{i}.{"TimeZone"}");

                    // ItemNum, read just above, drives the nested loop. Condition j of entry i is
                    // read under 'name.i.j.field', so with ItemNum 3 entry 2 reads
                    // 'N.2.1.ItemType' through 'N.2.3.RegJudge'. An ItemNum of 0 or below adds no
                    // conditions.
                    for (int j = 1; j <= dicUD.ItemNum; j++)
                    {
                        BzMPDicUniversalDiagnosisCondition cond = new BzMPDicUniversalDiagnosisCondition();
                        cond.ItemType = GetPolicyValueAsInt($"{name}.{i}.{j}.{"ItemType"}");
                        cond.FileName = GetPolicyValue($"{name}.{i}.{j}.{"FileName"}", true);
                        cond.FileVersion = GetPolicyValue($"{name}.{i}.{j}.{"FileVersion"}", true);
                        cond.LastDate = GetPolicyValue($"{name}.{i}.{j}.{"LastDate"}", true);
                        cond.LastTime = GetPolicyValue($"{name}.{i}.{j}.{"LastTime"}", true);
                        cond.RegKey = GetPolicyValue($"{name}.{i}.{j}.{"RegKey"}", true);
                        cond.RegSubKey = GetPolicyValue($"{name}.{i}.{j}.{"RegSubKey"}", true);
                        cond.RegType = GetPolicyValue($"{name}.{i}.{j}.{"RegType"}", true);
                        cond.RegValueName = GetPolicyValue($"{name}.{i}.{j}.{"RegValueName"}", true);
                        cond.RegData = GetPolicyValue($"{name}.{i}.{j}.{"RegData"}", true);
                        cond.RegJudge = GetPolicyValueAsInt($"{name}.{i}.{j}.{"RegJudge"}", 0);
                        // Conditions go into the entry's ConditionList, and the entry joins the
                        // result only after all its conditions have been read.
                        dicUD.ConditionList.Add(cond);
                    }

                    //結果を格納し、Listに加える
                    listBzMPDicUD.Add(dicUD);
                }
            }
            catch (Exception e)
            {
                // The full exception is written as well as the error line. Entries completed
                // before the failure are still returned, while the entry being read at that moment
                // is dropped.
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), 
                    string.Format("適用ファイルから辞書リスト({0}{1})を取得中にエラーが発生しました。詳細：{2}", "SE_UD_SUD_UniversalDiagnosis" ,index , e.Message));
                NcLogger.WriteException(e);
            }

            return listBzMPDicUD;
        }


        /// <summary>
        /// Policyの有効・無効をブール値で返す
        /// </summary>
        /// <param name="key">ポリシーキー</param>
        /// <returns>ポリシーの有効・無効</returns>
        public static bool IsEnablePolicyList( string key )
        {
            // Reads the item's list attribute (ManagePolicyItemList) for key rather than its
            // value, so this reports whether the item is flagged as a list.
            string listValue = GetPolicyValue(key, ManagePolicyItemList);

            try
            {
                //true,false以外の文字列が渡された場合は、エラー。エラー時はfalse(デフォルト値)固定とする
                return StringUtil.ToBool(listValue);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Policyの有効・無効をブール値で返す
        /// </summary>
        /// <param name="key">ポリシーキー</param>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="version">バージョン</param>
        /// <returns>ポリシーの有効・無効</returns>
        public static bool IsEnablePolicyList(string key, long policyId, string version)
        {
            // Behaves like the single-key overload, but the attribute is looked up for the given
            // policyId and version.
            string listValue = GetPolicyValue(key, ManagePolicyItemList, policyId, version);

            try
            {
                //true,false以外の文字列が渡された場合は、エラー。エラー時はfalse(デフォルト値)固定とする
                return StringUtil.ToBool(listValue);
            }
            catch
            {
                return false;
            }
        }
        #region "**** ポリシーファイル(Version1.0.0.0) ****"
        /// <summary>
        /// オリジナルポリシーファイルを１つの登録可能なファイルにして保存する(Version1.0.0.0)
        /// </summary>
        /// <param name="filePath">出力ファイルパス</param>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="version">バージョン</param>
        /// <param name="name">ポリシー名</param>
        /// <param name="data">オリジナルポリシー配列</param>
        /// <returns>true:成功　false:失敗</returns>
        private static bool CreateManagePolicyFile_V1(string filePath, string policyId, string version, string name, List<BzManagePolicyData> data)
        {
            // The steps run in a fixed order: the PDZ output, then the PDX output, then the hash,
            // which is computed from the PDX file and needs it to exist. A failed step becomes an
            // exception so the single catch logs it and returns false; files written by earlier
            // steps stay on disk.
            try
            {
                // PDZファイル出力
                if (!CreateManagePolicyFile_V1(filePath, policyId, version, name, data, false))
                    throw new Exception("PDZファイルの作成に失敗しました");

                // PDXファイル出力
                if (!CreateManagePolicyFile_V1(filePath, policyId, version, name, data, true))
                    throw new Exception("PDXファイルの作成に失敗しました");

                // PDXファイルよりhashファイル作成
                string PDX = FileUtil.JoinPathName(filePath, PLFILE_NAME_PDX_V1);
                string HASH = FileUtil.JoinPathName(filePath, PLFILE_NAME_PDXHASH_V1);
                // CreateManagePolicyHashFile reports a missing PDX by throwing rather than by
                // returning false; the catch below handles both.
                if (!CreateManagePolicyHashFile(PDX, HASH))
                    throw new Exception("PDXハッシュファイルの作成に失敗しました");

            }
            catch (Exception eX1)
            {
                NcLogger.WriteException(eX1);
                return false;
            }

            return true;
        }
        /// <summary>
        /// オリジナルポリシーファイルを１つの登録可能なファイルにして保存する(Version1.0.0.0)
        /// </summary>
        /// <param name="filePath">出力ファイルパス</param>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="version">バージョン</param>
        /// <param name="name">ポリシー名</param>
        /// <param name="data">オリジナルポリシー配列</param>
        /// <param name="bPdx">pdx出力か否か(true:pdx出力　false:pdz出力)</param>
        /// <returns>true:成功　false:失敗</returns>
        private static bool CreateManagePolicyFile_V1(string filePath, string policyId, string version, string name, List<BzManagePolicyData> data,bool bPdx)
        {
            // Declared outside the try so the finally block can flush and close the writer on
            // every path.
            XmlTextWriter ManagePolicyXmlWriter = null;
            // Set to true only after the whole document is written; the finally block uses it to
            // decide whether to turn the XML into output files.
            bool flg = false;
            // Both modes first write the same temporary ManagePolicy.xml in filePath, which is
            // then moved or encrypted.
            string xmlPath = FileUtil.JoinPathName(filePath, "ManagePolicy.xml");
            // The target file is the V1 PDX name in PDX mode; otherwise it is the name held in
            // ManagePolicy.
            string Path = (bPdx == true) ? FileUtil.JoinPathName(filePath, PLFILE_NAME_PDX_V1) : FileUtil.JoinPathName(filePath, ManagePolicy);
            // GZ and GZPDZ are used only in PDZ mode, for the compressed copy and its encrypted
            // form.
            string GZ = FileUtil.JoinPathName(filePath, PLFILE_NAME_GZ_V1);
            string GZPDZ = FileUtil.JoinPathName(filePath, PLFILE_NAME_GZPDZ_V1);

            try
            {
                //xml出力設定
                ManagePolicyXmlWriter = new XmlTextWriter(xmlPath, UTF8Encoding.UTF8);
                ManagePolicyXmlWriter.Formatting = Formatting.Indented;
                ManagePolicyXmlWriter.Indentation = 4;
                ManagePolicyXmlWriter.WriteStartDocument();
                ManagePolicyXmlWriter.WriteStartElement("ManagePolicy");
                // The Info element carries the policy ID, version and name passed in, and message
                // PLC-9000 follows it as an XML comment.
                ManagePolicyXmlWriter.WriteStartElement(ELEM_INFO);
                ManagePolicyXmlWriter.WriteAttributeString("ID", policyId);
                ManagePolicyXmlWriter.WriteAttributeString("Version", version);
                ManagePolicyXmlWriter.WriteAttributeString("Name", name);
                ManagePolicyXmlWriter.WriteEndElement();
                ManagePolicyXmlWriter.WriteComment(NcMessage.GetMessage("PLC-9000"));

                // Each BzManagePolicyData becomes one Item element. Its serial, version, name,
                // valid, alert and list values plus its value are stored as attributes, with the
                // non-string members formatted to text via string.Format.
                foreach (var c in data)
                {
                    ManagePolicyXmlWriter.WriteStartElement(ELEM_ITEM);
                    ManagePolicyXmlWriter.WriteAttributeString(ManagePolicyItemSerial, string.Format("{0}", c.Serial));
					ManagePolicyXmlWriter.WriteAttributeString("Version", c.Version);
					ManagePolicyXmlWriter.WriteAttributeString("Name", c.Name);
                    ManagePolicyXmlWriter.WriteAttributeString(ManagePolicyItemValid, string.Format("{0}", c.Valid));
                    ManagePolicyXmlWriter.WriteAttributeString(ManagePolicyItemAlert, string.Format("{0}", c.Alert));
                    ManagePolicyXmlWriter.WriteAttributeString(ManagePolicyItemList, string.Format("{0}", c.List));
                    // Value is written as given; XmlTextWriter escapes markup characters in
                    // attribute values.
                    ManagePolicyXmlWriter.WriteAttributeString(ManagePolicyItemValue, c.Value);
                    ManagePolicyXmlWriter.WriteEndElement();
                }
                ManagePolicyXmlWriter.WriteEndElement();
                ManagePolicyXmlWriter.WriteEndDocument();
                flg = true;

            }
            catch (Exception eX1)
            {
                NcLogger.WriteException(eX1);
                string Message = NcMessage.GetMessage("PLC-1409", eX1.Message);
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), Message);
                // This return still runs the finally block below. A partly written XML file is
                // not moved or encrypted there, and the method returns false.
                return false;
            }
            finally
            {
                //Xml作成終了
                if (ManagePolicyXmlWriter != null)
                {
                    // Flush and Close run before the file checks below, so the XML is complete on
                    // disk before it is moved or encrypted.
                    ManagePolicyXmlWriter.Flush();
                    ManagePolicyXmlWriter.Close();
                    ManagePolicyXmlWriter = null;
                }
                //ファイル確認
                if (flg && FileUtil.ExistFile(xmlPath))
                {
                    // Reached only when writing succeeded and the file exists. PDX mode deletes
                    // any old PDX and moves the XML into its place, so the PDX holds plain XML and
                    // ManagePolicy.xml is gone afterwards.
                    if (bPdx)
                    {
                        if (FileUtil.Exists(Path)) FileUtil.DeleteFile(Path);
                        FileUtil.MoveFile(xmlPath, Path);
                    }
                    else
                    {
                        //圧縮、暗号化
                        if (FileUtil.Exists(GZ)) FileUtil.DeleteFile(GZ); // ZIPファイルがあれば削除(属性、アクセス権のリセット)
                        // PDZ mode builds two outputs from the same XML: a compressed copy that is
                        // then encrypted into GZPDZ, and a direct encryption of the XML into the
                        // target. Each existing target is deleted before it is written.
                        CompressFile(xmlPath, GZ);
                        if (FileUtil.ExistFile(GZPDZ)) { FileUtil.DeleteFile(GZPDZ); }
                        NcCoding.EncryptOfFile(GZ, GZPDZ);
                        if (FileUtil.ExistFile(Path))
                        {
                            FileUtil.DeleteFile(Path);
                        }
                        NcCoding.EncryptOfFile(xmlPath, Path);
                        //C#のデバッグフラグが付いていなければxmlを削除する
                        if (!NcLogger.ValidDebug())
                        {
                            // When NcLogger.ValidDebug() is true the plain XML stays on disk; the
                            // PDX run that the wrapper makes next rewrites the same path.
                            FileUtil.DeleteFile(xmlPath);
                        }
                    }
                }
                else if (flg)
                {
                    // The writer finished without error but the XML file is missing, so the result
                    // becomes false.
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), NcMessage.GetMessage("PLC-1410", xmlPath));
                    flg = false;
                }

            }
            // Exceptions raised inside the finally block, for example by compression or
            // encryption, are not caught in this method and reach the caller; the wrapper's catch
            // turns them into false.
            return flg;
        }

        #endregion

        #region "**** ポリシーファイル ****"
        /// <summary>
        /// オリジナルポリシーファイルを１つの登録可能なファイルにして保存する
        /// </summary>
        private static bool CreateManagePolicyFile_Default(string filePath, string policyId, string version, string name, List<BzManagePolicyData> data)
        {
            // Runs the same PDZ, PDX and hash sequence as the V1 wrapper, but uses the non-V1 PDX
            // and hash file names and the six-argument CreateManagePolicyFile_Default.
            try
            {
                // PDZファイル出力
                if (!CreateManagePolicyFile_Default(filePath, policyId, version, name, data, false))
                    throw new Exception("PDZファイルの作成に失敗しました");

                // PDXファイル出力
                if (!CreateManagePolicyFile_Default(filePath, policyId, version, name, data, true))
                    throw new Exception("PDXファイルの作成に失敗しました");

                // PDXファイルよりhashファイル作成
                string PDX = FileUtil.JoinPathName(filePath, PLFILE_NAME_PDX);
                string HASH = FileUtil.JoinPathName(filePath, PLFILE_NAME_PDXHASH);
                if (!CreateManagePolicyHashFile(PDX, HASH))
                    throw new Exception("PDXハッシュファイルの作成に失敗しました");
            }
            catch (Exception eX1)
            {
                NcLogger.WriteException(eX1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// PDXファイルのhash値を記録したファイルを作成する
        /// </summary>
        /// <param name="srcPath">PDXファイルパス</param>
        /// <param name="outPath">Hash値出力ファイルパス</param>
        /// <returns>true : OK false : 不正</returns>
        private static bool CreateManagePolicyHashFile(string srcPath, string outPath)
        {
            // ファイル確認
            if (!File.Exists(srcPath))
                throw new FileNotFoundException("PDXファイルが存在しません(srcPath = " + srcPath + ")");

            // hash値算出
            string strHash = NcCoding.ComputeHashSHA512(srcPath);

            // hash値ファイル作成(無ければ作成。既にあれば上書き)
            using (StreamWriter file = new StreamWriter(outPath, false))
            {
                // The hash text is written with no trailing newline, and opening with append set
                // to false replaces any earlier content of the file.
                file.Write(strHash);
                file.Close();
            }

            // Only true is returned here; a missing PDX or a failed write surfaces as an exception
            // instead.
            return true;
        }

        #endregion

    }
    #endregion
}
