/*
 * Works out which mail clients a user has and writes their installed state, version, user name and
 * mail settings into an InventryXml. A policy value chooses between two modes: checking only the
 * default mail client, or checking every supported client. The default client is found in the
 * registry by GetDefaultMail, with CheckDefaultMail for the command-line fallback. Policy flags
 * from GetMailPolicy are turned into a MailCheck by ConvetMailPolicy and passed to the
 * UseSpSecMailProduct probes for the Microsoft clients, and MicrosoftMailResultSet copies each
 * resulting CheckResult into the XML; Thunderbird goes through CollectThunderbirdSetting instead.
 * CheckTargetVersion matches a detected version against the policy dictionaries, and only an
 * in-range version gets its user name and settings recorded. The product codes 1 Outlook Express,
 * 2 Windows Mail, 3 Windows Live Mail, 4 Thunderbird and 5 Outlook are used both for
 * DefaultMailSoft and for the dictionary Product field.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Mozilla;
using Melvato.BzProduct.Functional.SecurityCheck.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.MailSetting
{
    /// <summary>
    /// GetMailInfo is the entry point. CheckTargetVersion is also public and can be called on its
    /// own to test a version against the dictionaries.
    /// </summary>
    internal class DefaultMailCollector : MozillaProfileAccessor
    {
        private const string REG_KEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string REG_KEY_CLIENTS_MAIL = @"Software\Clients\Mail";
        /// <summary>
        /// On Windows 10 and later the user's mailto handler is stored as a ProgId under this HKCU
        /// key, and GetDefaultMail reads it before anything else.
        /// </summary>
        private const string REG_KEY_CLIENTS_MAIL_WIN10LATER = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\mailto\UserChoice";
        private const string REG_ENTRY_CLIENTS_MAIL_WIN10LATER = @"ProgId";
        /// <summary>
        /// This key is read under HKEY_CLASSES_ROOT, and its command line is parsed by
        /// CheckDefaultMail to find the executable.
        /// </summary>
        private const string REG_KEY_MAILTO_COMMAND = @"mailto\shell\open\command";
        /// <summary>
        /// Display names that GetDefaultMail returns. GetMailInfo compares against them
        /// case-insensitively, but the switch in MicrosoftMailSetting matches them exactly.
        /// </summary>
        private const string MAIL_NAME_OE = @"Outlook Express";
        private const string MAIL_NAME_WIN_MAIL = @"Windows Mail";
        private const string MAIL_NAME_WIN_LIVE_MAIL = @"Windows Live Mail";
        private const string MAIL_NAME_THUNDERBIRD = @"Mozilla Thunderbird";
        private const string MAIL_NAME_OUTLOOK = @"Microsoft Outlook";
        /// <summary>
        /// CheckDefaultMail matches these executable names case-insensitively against the file part
        /// of the mailto command, mapping each to one of the display names above.
        /// </summary>
        private const string SEARCH_KEY_EXE_EXTENSION = @".exe";
        private const string MAIL_NAME_OE_EXE = @"msimn.exe";
        private const string MAIL_NAME_WIN_MAIL_EXE = @"minmail.exe";
        private const string MAIL_NAME_WIN_LIVE_MAIL_EXE = @"wlmail.exe";
        private const string MAIL_NAME_OUTLOOK_EXE = @"OUTLOOK.EXE";
        private const string MAIL_NAME_THUNDERBIRD_EXE = @"thunderbird.exe";

        public DefaultMailCollector() : base() { }

        /// <summary>
        /// メールソフト情報取得
        /// </summary>
        /// <param name="xml">結果格納先</param>
        /// <returns>true=成功 / false=失敗</returns>
        public bool GetMailInfo(InventryXml xml, bool isLocalUser)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "IsMailInstalled start");

            try
            {
                // Unless the policy value reads "false" (in any letter case), only the default
                // mail client is checked; every other value takes this branch.
                if (!BzManagePolicy.GetPolicyValue("SE_SW_MAI_CheckOnlyDefaultMail", true).ToLower().Equals("false"))
                {
                    NcLogger.Trace(mb, "デフォルトメーラーを診断対象とする");

                    // デフォルトメーラー取得
                    string defaultMail = "";
                    // Finding no default client is not an error. DefaultMailSoft 0 with Result
                    // true records that nothing was checked, and the call reports success.
                    if (!GetDefaultMail(ref defaultMail))
                    {
                        // デフォルトメーラー未設定の場合もXMLにデータを設定し戻す
                        xml.MailerSetting.Result = true;
                        xml.MailerSetting.DefaultMailSoft = 0;

                        return true;
                    }

                    NcLogger.Trace(mb, "{0}:{1}", "規定のメールソフト", defaultMail);

                    // メールソフトポリシー取得
                    MailPolicy mailPolicy = GetMailPolicy();

                    // When isLocalUser is false (the SYSTEM account, per the trace message), the
                    // method returns success here. It writes no setting and no Result, even though
                    // the default client and the policy have already been read.
                    if (!isLocalUser)
                    {
                        NcLogger.Trace(mb, "[Mail]SYSTEMアカウントでの情報収集");
                        return true;
                    }
                    NcLogger.Trace(mb, "[Mail]ログインアカウントでの情報収集");

                    CheckResult checkResult;
                    // Maps the display name to its product code. The same code is later used by
                    // CheckTargetVersion to pick dictionary entries, so it is stored before
                    // MicrosoftMailResultSet runs.
                    if (string.Compare(defaultMail, MAIL_NAME_OE, true) == 0)
                    {
                        xml.MailerSetting.DefaultMailSoft = 1;
                        // MicrosoftMailSetting fails for a name its switch does not list or when
                        // the probe throws. In that case the whole call returns false, with
                        // DefaultMailSoft already written and Result not set.
                        if (!MicrosoftMailSetting(defaultMail, mailPolicy, out checkResult))
                            return false;

                        MicrosoftMailResultSet(checkResult, xml);
                    }
                    else if (string.Compare(defaultMail, MAIL_NAME_WIN_MAIL, true) == 0)
                    {
                        xml.MailerSetting.DefaultMailSoft = 2;
                        if (!MicrosoftMailSetting(defaultMail, mailPolicy, out checkResult))
                            return false;

                        MicrosoftMailResultSet(checkResult, xml);
                    }
                    else if (string.Compare(defaultMail, MAIL_NAME_WIN_LIVE_MAIL, true) == 0)
                    {
                        xml.MailerSetting.DefaultMailSoft = 3;
                        if (!MicrosoftMailSetting(defaultMail, mailPolicy, out checkResult))
                            return false;

                        MicrosoftMailResultSet(checkResult, xml);
                    }
                    else if (string.Compare(defaultMail, MAIL_NAME_OUTLOOK, true) == 0)
                    {
                        xml.MailerSetting.DefaultMailSoft = 5;
                        if (!MicrosoftMailSetting(defaultMail, mailPolicy, out checkResult))
                            return false;

                        MicrosoftMailResultSet(checkResult, xml);
                    }
                    else if (string.Compare(defaultMail, MAIL_NAME_THUNDERBIRD, true) == 0)
                    {
                        xml.MailerSetting.DefaultMailSoft = 4;
                        // The collector writes into the same xml. When it reports failure, only
                        // Installed is forced to false, and Result is still set to true below.
                        CollectThunderbirdSetting getThunderbird = new CollectThunderbirdSetting(xml);
                        if (!getThunderbird.ThunderbirdCollecter(mailPolicy))
                        {
                            xml.MailerSetting.Installed = false;
                        }
                    }
                    else
                    {
                        // Any other name is recorded as 99 with no settings collected. This
                        // includes a raw ProgId or an unknown executable name coming from
                        // GetDefaultMail.
                        xml.MailerSetting.DefaultMailSoft = 99;
                        NcLogger.Trace(mb, "{0}:{1}", "対象外のメールソフトです。", defaultMail);
                    }
                    xml.MailerSetting.Result = true;
                }
                else
                {
                    NcLogger.Trace(mb, "全てのメーラーを診断対象とする");
                    // メールソフトポリシー取得
                    MailPolicy mailPolicy = GetMailPolicy();

                    if (!isLocalUser)
                    {
                        NcLogger.Trace(mb, "[Mail]SYSTEMアカウントでの情報収集");
                        return true;
                    }
                    NcLogger.Trace(mb, "[Mail]ログインアカウントでの情報収集");

                    CheckResult checkResult;
                    // Each client gets its own scratch InventryXml so its MailerSetting can be
                    // appended to xml.MailerSettingList as a separate entry. DefaultMailSoft must
                    // be set before MicrosoftMailResultSet, because the version check keys on it.
                    InventryXml xmlO = new InventryXml();
                    xmlO.MailerSetting.DefaultMailSoft = 1;
                    // Outlook Express, Windows Mail and Windows Live Mail are listed whenever the
                    // probe succeeds and reports the client installed. MicrosoftMailResultSet
                    // always sets Result to true, so the inner check passes in that case.
                    if (MicrosoftMailSetting(MAIL_NAME_OE, mailPolicy, out checkResult) 
                        && checkResult.bInstalled)
                    {
                        MicrosoftMailResultSet(checkResult, xmlO);
                        if(xmlO.MailerSetting.Result)
                        {
                            xml.MailerSettingList.Add(xmlO.MailerSetting);
                        }
                    }

                    CheckResult checkResult2;
                    InventryXml xmlW1 = new InventryXml();
                    xmlW1.MailerSetting.DefaultMailSoft = 2;
                    if (MicrosoftMailSetting(MAIL_NAME_WIN_MAIL, mailPolicy, out checkResult2) 
                        && checkResult2.bInstalled)
                    {
                        MicrosoftMailResultSet(checkResult2, xmlW1);
                        if(xmlW1.MailerSetting.Result)
                        {
                            xml.MailerSettingList.Add(xmlW1.MailerSetting);
                        }
                    }

                    CheckResult checkResult3;
                    InventryXml xmlW2 = new InventryXml();
                    xmlW2.MailerSetting.DefaultMailSoft = 3;
                    if (MicrosoftMailSetting(MAIL_NAME_WIN_LIVE_MAIL, mailPolicy, out checkResult3) 
                        && checkResult3.bInstalled)
                    {
                        MicrosoftMailResultSet(checkResult3, xmlW2);
                        if(xmlW2.MailerSetting.Result)
                        {
                            xml.MailerSettingList.Add(xmlW2.MailerSetting);
                        }
                    }

                    CheckResult checkResult4;
                    InventryXml xmlOut = new InventryXml();
                    xmlOut.MailerSetting.DefaultMailSoft = 5;
                    // Outlook is not added to the list here. Whether Outlook and Thunderbird are
                    // listed is decided together further down.
                    if (MicrosoftMailSetting(MAIL_NAME_OUTLOOK, mailPolicy, out checkResult4)
                        && checkResult4.bInstalled)
                    {
                        MicrosoftMailResultSet(checkResult4, xmlOut);
                    }

                    InventryXml xmlT = new InventryXml();
                    xmlT.MailerSetting.DefaultMailSoft = 4;
                    CollectThunderbirdSetting getThunderbird = new CollectThunderbirdSetting(xmlT);
                    // Unlike the default-only path, Result is set true here only when the
                    // collector succeeds.
                    if (!getThunderbird.ThunderbirdCollecter(mailPolicy))
                    {
                        xmlT.MailerSetting.Installed = false;
                    }
                    else
                    {
                        xmlT.MailerSetting.Result = true;
                    }

                    // When both clients are installed, the company dictionary decides which to
                    // report. Each is added if that dictionary has an entry with its code and its
                    // own Result is true. If the dictionary has entries for neither code, both are
                    // added regardless of Result. Example: entries only for code 5 list Outlook
                    // alone; entries for both codes list both.
                    if (xmlOut.MailerSetting.Installed && xmlT.MailerSetting.Installed)
                    {
                        List<BzMPDicMailInfo> outlookList = BzManagePolicyDic.GetDicMailInfo(true);

                        if (xmlOut.MailerSetting.Result)
                        {
                            if (0 < outlookList.FindAll(p => p.Product == 5).Count)
                            {
                                xml.MailerSettingList.Add(xmlOut.MailerSetting);
                            }
                        }
                        if (xmlT.MailerSetting.Result)
                        {
                            if (0 < outlookList.FindAll(p => p.Product == 4).Count)
                            {
                                xml.MailerSettingList.Add(xmlT.MailerSetting);
                            }
                        }

                        if (0 >= outlookList.FindAll(p => p.Product == 5).Count)
                        {
                            if (0 >= outlookList.FindAll(p => p.Product == 4).Count)
                            {
                                xml.MailerSettingList.Add(xmlOut.MailerSetting);
                                xml.MailerSettingList.Add(xmlT.MailerSetting);
                            }
                        }
                    }
                    else if (xmlOut.MailerSetting.Installed && xmlOut.MailerSetting.Result)
                    {
                        xml.MailerSettingList.Add(xmlOut.MailerSetting);
                    }
                    else if (xmlT.MailerSetting.Installed && xmlT.MailerSetting.Result)
                    {
                        xml.MailerSettingList.Add(xmlT.MailerSetting);
                    }

                    // The top-level Result marks the run as completed even when no client was
                    // added to the list.
                    xml.MailerSetting.Result = true;
                }
            }
            catch (Exception e)
            {
                NcLogger.Warning(e);
                return false;
            }

            NcLogger.Trace(mb, "IsMailInstalled end");
            return true;
        }

        /// <summary>
        /// バージョンチェック
        /// </summary>
        /// <param name="defaultMail">メールソフト種別</param>
        /// <param name="version">バージョン</param>
        /// <returns>true=対象 / false=範囲外</returns>
        public bool CheckTargetVersion(int defaultMail, string version)
        {
            // Passes no product release ids, so every dictionary entry for the product is
            // considered. The output version is discarded.
            string mailVersion = string.Empty;
            return CheckTargetVersion(defaultMail, version, "", out mailVersion);
        }

        /// <summary>
        /// バージョンチェック
        /// </summary>
        /// <param name="defaultMail">メールソフト種別</param>
        /// <param name="version">バージョン</param>
        /// <returns>true=対象 / false=範囲外</returns>
        public bool CheckTargetVersion(int defaultMail, string version, string productReleaseIds, out string mailVersion)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "CheckTargetVersion start");

            // mailVersion is never set to anything other than empty in this method.
            mailVersion = string.Empty;

            // A null or empty version is treated as out of range straight away.
            if (string.IsNullOrEmpty(version))
            {
                return false;
            }
            bool isTarget = false;

            // mailDic supplies the candidate entries. A candidate is only compared if some entry
            // with the same Code also exists in companyMailDic.
            List<BzMPDicMailInfo> mailDic = BzManagePolicyDic.GetDicMailInfo();
            List<BzMPDicMailInfo> companyMailDic = BzManagePolicyDic.GetDicMailInfo(true);

            mailDic = mailDic.FindAll(p => p.Product == defaultMail);

            ///"ProductReleaseIds" が存在し、"Product"フィールドが一致するデータを抽出
            if (!string.IsNullOrEmpty(productReleaseIds))
            {
                List<BzMPDicMailInfo> mailDicListOffice = null;
                // The comma-separated ids are used exactly as split, without trimming. In the two
                // pattern branches they are tried from last to first, and the first id that
                // selects any entries ends the search.
                string[] arrayPR = productReleaseIds.Split(',');

                int prIdIndx = mailDic.FindIndex(p => !string.IsNullOrEmpty(p.ProductReleaseIds));
                int exActProductReleaseIdsIndx = mailDic.FindIndex(p => !string.IsNullOrEmpty(p.ExActProductReleaseIds));

                // Patterns in ExActProductReleaseIds take precedence. If any entry for this
                // product has one, only that field is matched, even when other entries carry
                // ProductReleaseIds. The dictionary field is the regex pattern and the id is the
                // input.
                if (0 <= exActProductReleaseIdsIndx)
                {
                    for (int i = arrayPR.Length - 1; i >= 0; i--)
                    {
                        string pridElement = arrayPR[i];
                        try
                        {
                            mailDicListOffice = mailDic.FindAll(p => !string.IsNullOrEmpty(p.ExActProductReleaseIds) && Regex.IsMatch(pridElement, p.ExActProductReleaseIds));

                            if (mailDicListOffice != null && 0 < mailDicListOffice.Count)
                            {
                                break;
                            }
                        }
                        catch (Exception exRegex)
                        {
                            // An invalid pattern throws inside FindAll. The error is logged,
                            // mailDicListOffice keeps its earlier value, and the next id is tried.
                            NcLogger.Warning(mb, "[BzSecMail] CheckTargetVersion(): Error {0} {1}", exRegex.GetType().ToString(), exRegex.Message);
                        }
                    }
                }
                else if (0 <= prIdIndx)
                {
                    for (int i = arrayPR.Length - 1; i >= 0; i--)
                    {
                        string pridElement = arrayPR[i];
                        try
                        {
                            mailDicListOffice = mailDic.FindAll(p => !string.IsNullOrEmpty(p.ProductReleaseIds) && Regex.IsMatch(pridElement, p.ProductReleaseIds));

                            if (mailDicListOffice != null && 0 < mailDicListOffice.Count)
                            {
                                break;
                            }
                        }
                        catch (Exception exRegex)
                        {
                            NcLogger.Warning(mb, "[BzSecMail] CheckTargetVersion(): Error {0} {1}", exRegex.GetType().ToString(), exRegex.Message);
                        }
                    }
                }
                else
                {
                    // Without any patterns, each id is searched for a year, checked in the listed
                    // order, and entries whose ProductName contains that year are taken. The break
                    // only leaves the inner loop, so every id is visited and the last assignment
                    // wins, even if it is empty. For "A2016,B2019", "B2019" first selects the 2019
                    // entries, then "A2016" replaces them with the 2016 entries.
                    string[] productIdList = { "2019", "2016", "2013", "2010" };
                    for (int i = arrayPR.Length - 1; i >= 0; i--)
                    {
                        string pridElement = arrayPR[i];
                        foreach (string productId in productIdList)
                        {
                            if (0 <= pridElement.IndexOf(productId))
                            {
                                mailDicListOffice = mailDic.FindAll(p => p.ProductName.Contains(productId));
                                break;
                            }
                        }
                    }
                }

                // When nothing was selected, entries flagged FollowNewVersion are used instead, so
                // an unrecognised release id is still checked against entries that accept newer
                // builds.
                if (mailDicListOffice == null || mailDicListOffice.Count <= 0)
                {
                    mailDicListOffice = mailDic.FindAll(p => p.FollowNewVersion);
                }

                // From here on mailDic may be empty, in which case the loop finds nothing and the
                // version counts as out of range.
                mailDic = mailDicListOffice;
            }
            isTarget = false;
            // The first Valid entry that also appears in the company dictionary and whose version
            // comparison passes makes the version a target. Entries not in the company dictionary
            // are skipped and leave isTarget false.
            foreach (BzMPDicMailInfo mailInfo in mailDic)
            {
                if (defaultMail == mailInfo.Product && mailInfo.Valid)
                {
                    if (0 < companyMailDic.FindAll(p => p.Code == mailInfo.Code).Count)
                    {
                        //比較バージョンに新しいバージョンが採用できる3・4桁目ワイルドカードチェック
                        if (mailInfo.FollowNewVersion)
                        {
                            isTarget = VersionUtil.CheckTargetVersion(version, mailInfo.Version, "*", '.');
                        }
                        else
                        {
                            // Entries without FollowNewVersion use the overload with no wildcard
                            // marker, so the version must fall within the listed range exactly.
                            isTarget = VersionUtil.CheckTargetVersion(version, mailInfo.Version, '.');
                        }
                    }

                    NcLogger.Trace(mb, "[MailSoft]： isTarget[{0}] defaultMail[{1}] Version[{2}]", isTarget, defaultMail, version);
                    if (isTarget)
                    {
                        break;
                    }
                }
            }
            if (!isTarget)
            {
                NcLogger.Information(mb, "[MailSoft]対象外のバージョンが導入されています： version={0}", version);
                return false;
            }

            NcLogger.Trace(mb, "CheckTargetVersion end");
            return true;
        }

        /// <summary>
        /// Outlook Express,Windows Mail,Windows Live Mail,Outlook 情報取得
        /// </summary>
        /// <param name="defaultMail">既定のメール</param>
        /// <param name="mailPolicy">メールポリシー</param>
        /// <param name="checkResult">取得結果</param>
        /// <returns>true 成功 / fale 失敗</returns>
        private static bool MicrosoftMailSetting(string defaultMail, MailPolicy mailPolicy, out CheckResult checkResult)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "MicrosoftMailSetting start");

            bool retVal = true;

            // The empty MailCheck is replaced right away by the converted policy. The Outlook
            // branch then adds release-id patterns to it before calling the probe.
            MailCheck mailCheck = new MailCheck();
            mailCheck = ConvetMailPolicy(mailPolicy);

            try
            {
                // Matching is exact and case-sensitive against the constants. Any other string
                // ends in the default case, which returns an empty CheckResult and false.
                switch (defaultMail)
                {
                    case MAIL_NAME_OE:
                        UseSpSecMailProduct.InitProcessOE(mailCheck, out checkResult);
                        break;
                    case MAIL_NAME_WIN_MAIL:
                        UseSpSecMailProduct.InitProcessWinMail(mailCheck, out checkResult);
                        break;
                    case MAIL_NAME_WIN_LIVE_MAIL:
                        UseSpSecMailProduct.InitProcessWinLiveMail(mailCheck, out checkResult);
                        break;
                    case MAIL_NAME_OUTLOOK:
                        // For each Outlook dictionary entry, its patterns (ExAct preferred) are
                        // handed to the probe according to the year in its ProductName. Names are
                        // tested for 2016, then 2019, then 365. An entry matching none of these is
                        // ignored, and a later entry for the same year overwrites an earlier one.
                        foreach (BzMPDicMailInfo dicMailInfo in BzManagePolicyDic.GetDicMailInfo().FindAll(p => p.Product == 5))
                        {
                            string idList;
                            //ExActProductReleaseIds設定有は、ExAct優先。
                            if (!string.IsNullOrEmpty(dicMailInfo.ExActProductReleaseIds))
                            {
                                idList = dicMailInfo.ExActProductReleaseIds;
                            }
                            else
                            {
                                idList = dicMailInfo.ProductReleaseIds;
                            }
                            //製品名とProductReleaseIds/ExActProductReleaseIdsを送る。
                            if (dicMailInfo.ProductName.Contains("2016"))
                            {
                                mailCheck.pszProductReleaseIds2016 = idList;
                            }
                            else if (dicMailInfo.ProductName.Contains("2019"))
                            {
                                mailCheck.pszProductReleaseIds2019 = idList;
                            }
                            else if (dicMailInfo.ProductName.Contains("365"))
                            {
                                mailCheck.pszProductReleaseIds365 = idList;
                            }
                        }
                        UseSpSecMailProduct.InitProcessOutlook(mailCheck, out checkResult);
                        break;
                    default:
                        checkResult = new CheckResult();
                        retVal = false;
                        break;
                }
            }
            catch (Exception e)
            {
                NcLogger.Warning(e);

                // GetLastWin32Error returns the code left by the last platform-invoke call on this
                // thread that declared SetLastError. It need not be related to the exception
                // caught here.
                int error = Marshal.GetLastWin32Error();
                NcLogger.Error(mb, "「{0}」の設定取得に失敗：errorcode={1}", defaultMail, error);
                // An out parameter must be assigned on every path, so the failure path also hands
                // back an empty result together with false.
                checkResult = new CheckResult();
                retVal = false;
            }

            NcLogger.Trace(mb, "MicrosoftMailSetting end");

            return retVal;
        }
        /// <summary>
        /// Outlook Express,Windows Mail,Windows Live Mail,Outlook 結果セット
        /// </summary>
        /// <param name="checkResult">取得結果</param>
        /// <param name="xml">結果格納先</param>
        private void MicrosoftMailResultSet(CheckResult checkResult, InventryXml xml)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "MicrosoftMailResultSet start");
            string mailVersion = string.Empty;

            // Installed state, account-setting flag, version and release ids are copied whether or
            // not the version is in range.
            xml.MailerSetting.Installed = checkResult.bInstalled;
            xml.MailerSetting.AccountSetting = checkResult.bAccountSetting;
            xml.MailerSetting.MailSoftVersion = checkResult.pszMailVersion;
            xml.MailerSetting.ProductReleaseIds = checkResult.pszProductReleaseIds;

            // The version check uses the DefaultMailSoft already stored in xml, so callers set it
            // first. Only an in-range version gets the user name, and the nine settings are copied
            // only when the probe also reports an account setting.
            if (CheckTargetVersion(xml.MailerSetting.DefaultMailSoft, checkResult.pszMailVersion, checkResult.pszProductReleaseIds, out mailVersion))
            {
                xml.MailerSetting.UserName = checkResult.pszUserName;

                if (checkResult.bAccountSetting)
                {
                    xml.MailerSetting.MailSettingPreview = checkResult.bMailSettingPreview;
                    xml.MailerSetting.MailSettingSendHTML = checkResult.bMailSettingSendHTML;
                    xml.MailerSetting.MailSettingReadHTML = checkResult.bMailSettingReadHTML;
                    xml.MailerSetting.MailSettingReplyToOriginal = checkResult.bMailSettingReplyToOriginal;
                    xml.MailerSetting.MailSettingBlockExtContent = checkResult.bMailSettingBlockExtContent;
                    xml.MailerSetting.MailSettingMacroLevel = checkResult.bMailSettingMacroLevel;
                    xml.MailerSetting.MailSettingObjectModelGuard = checkResult.bMailSettingObjectModelGuard;
                    xml.MailerSetting.MailSettingAutoComplete = checkResult.bMailSettingAutoComplete;
                    xml.MailerSetting.MailSettingReadSignedAsPlain = checkResult.bMailSettingReadSignedAsPlain;
                }
            }

            // Result is set true on every call, so in the all-clients mode the Result checks after
            // this method pass whenever it ran.
            xml.MailerSetting.Result = true;

            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：Installed[{0}]", xml.MailerSetting.Installed);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：AccountSetting[{0}]", xml.MailerSetting.AccountSetting);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSoftVersion[{0}]", xml.MailerSetting.MailSoftVersion);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：UserName[{0}]", xml.MailerSetting.UserName);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingPreview[{0}]", xml.MailerSetting.MailSettingPreview);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingSendHTML[{0}]", xml.MailerSetting.MailSettingSendHTML);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingReadHTML[{0}]", xml.MailerSetting.MailSettingReadHTML);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingReplyToOriginal[{0}]", xml.MailerSetting.MailSettingReplyToOriginal);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingBlockExtContent[{0}]", xml.MailerSetting.MailSettingBlockExtContent);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingMacroLevel[{0}]", xml.MailerSetting.MailSettingMacroLevel);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingObjectModelGuard[{0}]", xml.MailerSetting.MailSettingObjectModelGuard);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingAutoComplete[{0}]", xml.MailerSetting.MailSettingAutoComplete);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：MailSettingReadSignedAsPlain[{0}]", xml.MailerSetting.MailSettingReadSignedAsPlain);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：Result[{0}]", xml.MailerSetting.Result);
            NcLogger.Trace(mb, "[MicrosoftMailResultSet]：ProductReleaseIds[{0}]", xml.MailerSetting.ProductReleaseIds);

            NcLogger.Trace(mb, "MicrosoftMailResultSet end");
        }

        /// <summary>
        /// 規定のメールソフト取得
        /// </summary>
        /// <returns>true:成功 / false 失敗</returns>
        private static bool GetDefaultMail(ref string defaultMail)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "GetDefaultMail start");
            // On Vista and later the sources are tried in this order: the Windows 10 UserChoice
            // ProgId, then Clients\Mail under HKCU, then under HKLM. The first non-empty value
            // wins. If none is found the method returns false without trying the mailto command;
            // before Vista only that command is used.
            if (OsUtil.isWinVistaAndLater())
            {
                if(OsInformation.IsWindows10orLater())
                {
                    // Pairs a substring to look for in the ProgId with the display name it maps
                    // to. The first pair found wins, so Outlook is tested before Thunderbird.
                    string[,] MailName = {
                        {"Outlook", MAIL_NAME_OUTLOOK},
                        {"Thunderbird", MAIL_NAME_THUNDERBIRD}
                        };

                    try
                    {
                        // Windows 10以上の場合は、新しい規約値を取得し判定する。
                        string defaultMailW10 = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_CURRENT_USER, REG_KEY_CLIENTS_MAIL_WIN10LATER, REG_ENTRY_CLIENTS_MAIL_WIN10LATER);
                        // A ProgId starting with "AppX" is ignored, so the Clients\Mail values are
                        // tried instead. Any other ProgId is kept as it is when no pair matches,
                        // and GetMailInfo then records it as code 99.
                        if (null != defaultMailW10 && 0 != defaultMailW10.IndexOf("AppX"))
                        {
                            defaultMail = defaultMailW10;
                            for (int i = 0; i < MailName.GetLength(0); i++)
                            {
                                if (defaultMailW10.Contains(MailName[i, 0]))
                                {
                                    defaultMail = MailName[i, 1];
                                    break;
                                }
                            }
                        }
                    }
                    catch (NcRegistryKeyNotFoundException)
                    {
                    }
                    catch (NcRegistryNameNotFoundException)
                    {
                    }
                    catch (Exception e)
                    {
                        NcLogger.Warning(e);
                    }
                }

                if (string.IsNullOrEmpty(defaultMail))
                {
                    try
                    {
                        // Called without a value name, unlike the UserChoice read above, and
                        // repeated below for HKLM when HKCU yields nothing.
                        defaultMail = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_CURRENT_USER, REG_KEY_CLIENTS_MAIL);
                    }
                    catch (NcRegistryKeyNotFoundException)
                    {
                    }
                    catch (NcRegistryNameNotFoundException)
                    {
                    }
                    catch (Exception e)
                    {
                        NcLogger.Warning(e);
                    }
                }
                if (string.IsNullOrEmpty(defaultMail))
                {
                    try
                    {
                        defaultMail = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, REG_KEY_CLIENTS_MAIL);
                    }
                    catch (NcRegistryKeyNotFoundException)
                    {
                    }
                    catch (NcRegistryNameNotFoundException)
                    {
                    }
                    catch (Exception e)
                    {
                        NcLogger.Warning(e);
                    }
                }
                if (string.IsNullOrEmpty(defaultMail))
                {
                    return false;
                }
            }

            if (string.IsNullOrEmpty(defaultMail))
            {
                string mailCommand = "";
                try
                {
                    // The Vista branch either sets defaultMail or returns, so with the empty input
                    // GetMailInfo passes, this lookup runs only before Vista.
                    mailCommand = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_CLASSES_ROOT, REG_KEY_MAILTO_COMMAND);
                    if (string.IsNullOrEmpty(mailCommand))
                    {
                        NcLogger.Information(mb, "既定のメールソフトは不明：{0}", mailCommand);
                        return false;
                    }
                }
                catch (NcRegistryKeyNotFoundException)
                {
                }
                catch (NcRegistryNameNotFoundException)
                {
                }
                catch (Exception e)
                {
                    NcLogger.Error(e);
                }
                // After a swallowed registry exception mailCommand is still "". CheckDefaultMail
                // finds no ".exe" in it and returns "", so the method returns false below.
                defaultMail = CheckDefaultMail(mailCommand);
            }

            if (string.IsNullOrEmpty(defaultMail))
            {
                return false;
            }

            NcLogger.Trace(mb, "GetDefaultMail end");
            return true;
        }

        /// <summary>
        /// 規定のメールソフト種別チェック
        /// </summary>
        /// <param name="command">メールポリシーレジストリ値</param>
        private static string CheckDefaultMail(string command)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "CheckDefaultMail start");

            string defaultMail = "";

            // Only the first ".exe" in the command counts, matched case-insensitively. Without
            // one, the empty string tells GetDefaultMail that nothing was found.
            int nExeExtensionIndex = command.IndexOf(SEARCH_KEY_EXE_EXTENSION, StringComparison.OrdinalIgnoreCase);
            if (-1 == nExeExtensionIndex)
            {
                NcLogger.Information(mb, "既定のメールソフト種別は不明：{0}", command);
                return defaultMail;
            }

            // LastIndexOf searches backward from the ".exe" position for a separator; if none is
            // found slashIndex is -1 and the name starts at 0. For "C:\App\wlmail.exe
            // /mailurl:%1", ".exe" is at 13 and the last backslash at 6, so the 10 characters from
            // 7 give "wlmail.exe". A leading quote without a path stays in the name, e.g.
            // "\"wlmail.exe\" %1" gives a name starting with the quote, which matches no known
            // executable.
            int slashIndex = command.LastIndexOf(Path.DirectorySeparatorChar, nExeExtensionIndex);
            string extractFile = command.Substring(slashIndex + 1, (nExeExtensionIndex + SEARCH_KEY_EXE_EXTENSION.Length) - (slashIndex + 1));
            if (null == extractFile || 0 == extractFile.Length)
            {
                NcLogger.Information(mb, "既定のメールソフト種類は不明：{0}", command);
                return defaultMail;
            }

            if (string.Compare(extractFile, MAIL_NAME_OE_EXE, true) == 0)
            {
                defaultMail = MAIL_NAME_OE;
                NcLogger.Trace(mb, "{0}:{1}", "既定メールソフト", defaultMail);
            }
            else if (string.Compare(extractFile, MAIL_NAME_WIN_MAIL_EXE, true) == 0)
            {
                defaultMail = MAIL_NAME_WIN_MAIL;
                NcLogger.Trace(mb, "{0}:{1}", "既定メールソフト", defaultMail);
            }
            else if (string.Compare(extractFile, MAIL_NAME_WIN_LIVE_MAIL_EXE, true) == 0)
            {
                defaultMail = MAIL_NAME_WIN_LIVE_MAIL;
                NcLogger.Trace(mb, "{0}:{1}", "既定メールソフト", defaultMail);
            }
            else if (string.Compare(extractFile, MAIL_NAME_OUTLOOK_EXE, true) == 0)
            {
                defaultMail = MAIL_NAME_OUTLOOK;
                NcLogger.Trace(mb, "{0}:{1}", "既定メールソフト", defaultMail);
            }
            else if (string.Compare(extractFile, MAIL_NAME_THUNDERBIRD_EXE, true) == 0)
            {
                defaultMail = MAIL_NAME_THUNDERBIRD;
                NcLogger.Trace(mb, "{0}:{1}", "既定メールソフト", defaultMail);
            }
            else
            {
                // An unrecognised executable name is returned as it is, so GetDefaultMail still
                // succeeds and GetMailInfo records code 99.
                defaultMail = extractFile;
                NcLogger.Trace(mb, "{0}:{1}", "既定メールソフト", "不明");
            }
            NcLogger.Trace(mb, "CheckDefaultMail end");

            return defaultMail;
        }

        /// <summary>
        /// メールソフトポリシー取得
        /// </summary>
        /// <returns>policy ポリシ値</returns>
        private static MailPolicy GetMailPolicy()
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "GetMailPolicy start");

            MailPolicy mailPolicy = new MailPolicy();

            // Each flag is read with GetPolicyValueAsBool using "Valid" as the second argument,
            // and a disabled flag is logged.
            try
            {
                mailPolicy.bEnablePreview = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_EnablePreview", "Valid");
                if (!mailPolicy.bEnablePreview)
                {
                    NcLogger.Information(mb, "SW_MAI_EnablePreviewは無効");
                }
                mailPolicy.bEnableSendHTML = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_EnableSendHTML", "Valid");
                if (!mailPolicy.bEnableSendHTML)
                {
                    NcLogger.Information(mb, "SW_MAI_EnableSendHTMLは無効");
                }
                mailPolicy.bEnableReadHTML = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_EnableReadHTML", "Valid");
                if (!mailPolicy.bEnableReadHTML)
                {
                    NcLogger.Information(mb, "SW_MAI_EnableReadHTMLは無効");
                }

                mailPolicy.bReplyToOriginalFormat = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_ReplyToOriginalFormat", "Valid");
                if (!mailPolicy.bReplyToOriginalFormat)
                {
                    NcLogger.Information(mb, "SW_MAI_ReplyToOriginalFormatは無効");
                }
                // bServerSetting and bEnableServerConnectPassSave are not copied by
                // ConvetMailPolicy. They reach only CollectThunderbirdSetting, through mailPolicy.
                mailPolicy.bServerSetting = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_ServerSetting", "Valid");
                if (!mailPolicy.bServerSetting)
                {
                    NcLogger.Information(mb, "SW_MAI_ServerSettingは無効");
                }
                mailPolicy.bEnableServerConnectPassSave = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_EnableServerConnectPassSave", "Valid");
                if (!mailPolicy.bEnableServerConnectPassSave)
                {
                    NcLogger.Information(mb, "SW_MAI_EnableServerConnectPassSaveは無効");
                }
                mailPolicy.bBlockExtContent = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_BlockExtContent", "Valid");
                if (!mailPolicy.bBlockExtContent)
                {
                    NcLogger.Information(mb, "SE_SW_MAI_BlockExtContentは無効");
                }
                mailPolicy.bMacroLevel = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_MacroLevel", "Valid");
                if (!mailPolicy.bMacroLevel)
                {
                    NcLogger.Information(mb, "SE_SW_MAI_MacroLevelは無効");
                }
                mailPolicy.bObjectModelGuard = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_ObjectModelGuard", "Valid");
                if (!mailPolicy.bObjectModelGuard)
                {
                    NcLogger.Information(mb, "SE_SW_MAI_ObjectModelGuardは無効");
                }
                mailPolicy.bAutoComplete = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_OutlookAutoCompleteSaveState", "Valid");
                if (!mailPolicy.bAutoComplete)
                {
                    NcLogger.Information(mb, "SE_SW_MAI_OutlookAutoCompleteSaveStateは無効");
                }
                mailPolicy.bReadSignedAsPlain = BzManagePolicy.GetPolicyValueAsBool("SE_SW_MAI_OutlookReadSignAsPlain", "Valid");
                if (!mailPolicy.bReadSignedAsPlain)
                {
                    NcLogger.Information(mb, "SE_SW_MAI_OutlookReadSignAsPlainは無効");
                }

                NcLogger.Trace(mb, "メールソフトポリシー取得 終了");
            }
            catch (Exception e)
            {
                NcLogger.TraceException(e);
            }

            NcLogger.Trace(mb, "GetMailPolicy end");

            return mailPolicy;
        }

        /// <summary>
        /// AccountSetting.dllに渡すメールポリシー取得
        /// </summary>
        /// <param name="mailPolicy">メールポリシー</param>
        /// <returns>policy ポリシ値</returns>
        private static MailCheck ConvetMailPolicy(MailPolicy mailPolicy)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "ConvetMailPolicy start");

            // Copies nine of the policy flags one by one. The product release-id fields are left
            // for the Outlook branch of MicrosoftMailSetting to fill.
            MailCheck mailCheck = new MailCheck();

            try
            {
                mailCheck.bEnablePreview = mailPolicy.bEnablePreview;
                mailCheck.bEnableSendHTML = mailPolicy.bEnableSendHTML;
                mailCheck.bEnableReadHTML = mailPolicy.bEnableReadHTML;
                mailCheck.bReplyToOriginalFormat = mailPolicy.bReplyToOriginalFormat;
                mailCheck.bBlockExtContent = mailPolicy.bBlockExtContent;
                mailCheck.bMacroLevel = mailPolicy.bMacroLevel;
                mailCheck.bObjectModelGuard = mailPolicy.bObjectModelGuard;
                mailCheck.bAutoComplete = mailPolicy.bAutoComplete;
                mailCheck.bReadSignedAsPlain = mailPolicy.bReadSignedAsPlain;

            }
            catch (Exception e)
            {
                NcLogger.TraceException(e);
            }

            NcLogger.Trace(mb, "ConvetMailPolicy end");

            return mailCheck;
        }

    }
}
