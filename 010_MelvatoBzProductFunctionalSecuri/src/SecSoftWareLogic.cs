/*
 * Builds one SecItemData diagnosis item per checked application from collected inventory results.
 * Each item gets a title code, a result code, an alert code from GetCode, a message text, and
 * often reference information and a policy string. Most version checkers follow the same path: if
 * the inventory reports a failed collection they return a collect error. Otherwise they load the
 * policy lists fetched with true and with false and let the inherited checkVersion set the result
 * code and a ref "newer version" flag. If checkVersion sets no code they use SEC-2103, and if the
 * product is absent they use SEC-2102. CheckAdobeFlashPalyer runs three version checks on one
 * shared SecItemData, so their order decides the final code. The remaining checkers use their own
 * rules, and CheckFOMC also reads a five-line result file. Every public checker logs any exception
 * thrown in its try block and returns GetItemExceptionError for its title code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Management;
using System.Text;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;
using Melvato.Util;
using Microsoft.Win32;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// ソフトウェアのセキュリティ状態診断クラス
    /// </summary>
    public class SecSoftWareLogic : BfSecurityCheckLogic
    {
        #region "コンストラクタ"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="alarmDic">アラート対象アイテムディクショナリー</param>
        public SecSoftWareLogic(Dictionary<string, int> alarmDic)
            : base(alarmDic)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="alarmDic">アラート対象アイテムディクショナリー</param>
        /// <param name="messageCulture">メッセージ文化</param>
        public SecSoftWareLogic(Dictionary<string, int> alarmDic, CultureInfo messageCulture)
            : base(alarmDic, messageCulture)
        {
        }
        #endregion

        #region "private メソッド"
        /// <summary>
        /// ポリシー情報のActiveXとPluginのマージ
        /// </summary>
        /// <param name="activexList">受け取ったポリシー一覧</param>
        /// <param name="pluginList">ポリシー一覧</param>
        /// <returns>AdobeFlashPlayerPolicyList</returns>
        private string MargePolicyActivxAndPlugin(List<BzMPDicAdobeFlashPlayerInfo> activexList, List<BzMPDicAdobeFlashPlayerInfo> pluginList)
        {
            // Holds distinct version strings from both lists. Deduplication is by the text from
            // Version.ToString, so two entries merge only when they print identically.
            List<string> strList = new List<string>();
            // A null list is simply skipped. If both lists are null or empty, the method returns
            // an empty string.
            if (activexList != null)
            {
                foreach (BzMPDicAdobeFlashPlayerInfo em in activexList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    if (strList.Contains(v.ToString()) == false)
                    {
                        strList.Add(v.ToString());
                    }
                }
            }
            // Versions already taken from the ActiveX list are not added again. When the caller
            // passes the same list twice, each version therefore appears once.
            if (pluginList != null)
            {
                foreach (BzMPDicAdobeFlashPlayerInfo em in pluginList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    if (strList.Contains(v.ToString()) == false)
                    {
                        strList.Add(v.ToString());
                    }
                }
            }

            strList.Sort(new Comparison<string>(delegate (string arg1, string arg2) { return string.Compare(arg1, arg2) * -1; }));

            // Starts empty so the first version is written without a separator.
            string retstr = string.Empty;
            foreach (string version in strList)
            {
                retstr += string.IsNullOrEmpty(retstr) ? version : ("/" + version);
            }

            return retstr;
        }
        #endregion

        #region "Adobe Flash Player診断結果取得"
        /// <summary>
        /// Adobe Flash Player診断結果取得
        /// </summary>
        /// <param name="inv">Adobe Flash Player詳細情報</param>
        /// <param name="isAFNewVersion">refArrayListに格納されたどれよりも新しいAdobe Flash Playerが存在するかどうかを格納</param>
        /// <param name="updateRequiredActiveX"></param>
        /// <param name="updateRequiredPluginNpapi"></param>
        /// <param name="updateRequiredPluginPpapi"></param>
        /// <returns>診断結果</returns>
        public SecItemData CheckAdobeFlashPalyer(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.AdobeFlashPlayerResult inv,
                                                 ref bool isAFNewVersion, ref bool updateRequiredActiveX, ref bool updateRequiredPluginNpapi, ref bool updateRequiredPluginPpapi)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Flash Player 診断 開始");
            try
            {
                // When collection failed, no policy lists are read and the item comes only from
                // GetItemCollectError with the collector's message id.
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-9900", "Adobe Flash Player", inv.MessageId);
                }
                // The ActiveX, NPAPI and PPAPI steps below all share this one SecItemData. Each
                // step reads and overwrites its resultcode, so they must run in this order.
                SecItemData retSecItemData = new SecItemData();
                // The SEC-6160 message is later used as a format string. It receives the ActiveX,
                // NPAPI and PPAPI version texts as its three arguments, in that order.
                string strInformation = this.GetMessage("SEC-6160");
                string activexVersion = "";
                string plalnNpAPIVersion = "";
                string pluginPpAPIVersion = "";
                // Records whether the current step ended with an alarm code. Each step uses it to
                // decide whether resultcode is replaced with SEC-2103.
                bool isFlashAlarm = false;

                // The ActiveX lists fetched with true and with false both go to checkVersion. Only
                // the lists fetched with true are used for the policy text at the end.
                List<BzMPDicAdobeFlashPlayerInfo> stdList_ActiveX = BzManagePolicyDic.GetDicAdobeFlashPlayerInfo(true);
                List<BzMPDicAdobeFlashPlayerInfo> nonstdList_ActiveX = BzManagePolicyDic.GetDicAdobeFlashPlayerInfo(false);
                List<BzMPDicAdobeFlashPlayerInfo> stdList_AFPlugin = BzManagePolicyDic.GetDicAdobeFlashPlayerPluginInfo(true);
                List<BzMPDicAdobeFlashPlayerInfo> nonstdList_AFPlugin = BzManagePolicyDic.GetDicAdobeFlashPlayerPluginInfo(false);

                // If the plugin policy list is enabled, the plugin-specific lists fetched above
                // are kept as they are.
                if (BzManagePolicy.IsEnablePolicyList("SE_SW_ADF_AdobeFlashPlayerPluginDic"))
                {
                    // AdobeFlashPlayerPlugin診断基準値あり
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Plugin診断リストの定義あり");
                }
                else
                {
                    // ActiveXの診断リストを流用する
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Plugin診断リストの定義なし");
                    // AdobeFlashPlayer診断基準値一覧取得
                    stdList_AFPlugin = stdList_ActiveX;
                    // The plugin steps now judge against the same lists as ActiveX. As a result,
                    // the merged policy text later holds only the ActiveX versions, each listed
                    // once.
                    nonstdList_AFPlugin = nonstdList_ActiveX;
                }

                NcLogger.Trace(MethodBase.GetCurrentMethod(), "ActiveX 診断 開始");
                // ActiveX診断
                if (inv.ActiveX.Installed)
                {
                    // The ActiveX step runs only for an installed component. Its version is both
                    // checked and kept for the information text.
                    Version v = versionEx(inv.ActiveX.Version.major, inv.ActiveX.Version.minor, inv.ActiveX.Version.build, inv.ActiveX.Version.revision);
                    // checkVersion receives retSecItemData by ref and may write an alarm code into
                    // resultcode. It may also update isAFNewVersion.
                    this.checkVersion<BzMPDicAdobeFlashPlayerInfo>(v, stdList_ActiveX, nonstdList_ActiveX, ref retSecItemData, ref isAFNewVersion, "SE_SW_ADF_AdobeFlashPlayerMajorVersionCheck", KEY_VERSION_CHECK_FLASH);
                    // isFlashAlarm is still false on entry, so after this test it is true exactly
                    // when checkVersion left a result code.
                    if (!string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        isFlashAlarm = true;
                    }
                    // If checkVersion set no code, the ActiveX result becomes SEC-2103 and
                    // updateRequiredActiveX is set true. An alarm code, when present, is left
                    // untouched.
                    if (!isFlashAlarm)
                    {
                        retSecItemData.resultcode = "SEC-2103";
                        updateRequiredActiveX = true;
                    }
                    // Stays empty when ActiveX is not installed. In that case the SEC-6161 message
                    // fills this slot before formatting.
                    activexVersion = v.ToString();
                }
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "ActiveX 診断 終了");

                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Plugin(NPAPI) 診断 開始");
                // Pluginの診断基準値とコレクト結果の比較
                if (inv.Plugin.Installed)
                {
                    // The NPAPI step runs only when that plugin is installed. Otherwise the code
                    // left by the ActiveX step carries through unchanged.
                    Version v = versionEx(inv.Plugin.Version.major, inv.Plugin.Version.minor, inv.Plugin.Version.build, inv.Plugin.Version.revision);
                    // The flag starts out true for this step and is cleared only by the two cases
                    // below.
                    isFlashAlarm = true;
                    // 診断結果取得前の情報取得
                    string preResultCode = retSecItemData.resultcode;
                    // resultcode is cleared so that the emptiness test after checkVersion sees
                    // only this plugin's outcome. preResultCode keeps the ActiveX result for the
                    // comparison below.
                    retSecItemData.resultcode = string.Empty;

                    // Uses the plugin lists, which may be the ActiveX lists when no plugin policy
                    // list is enabled.
                    this.checkVersion<BzMPDicAdobeFlashPlayerInfo>(v, stdList_AFPlugin, nonstdList_AFPlugin, ref retSecItemData, ref isAFNewVersion, "SE_SW_ADF_AdobeFlashPlayerMajorVersionCheck", KEY_VERSION_CHECK_FLASH);

                    // Three possible outcomes. A clean plugin check gives SEC-2103 and sets
                    // updateRequiredPluginNpapi. A plugin alarm after an earlier SEC-2103 also
                    // gives SEC-2103. A plugin alarm after an earlier alarm code, or with no
                    // earlier check, keeps the plugin's alarm code.
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        isFlashAlarm = false;
                        updateRequiredPluginNpapi = true;
                    }
                    else
                    {
                        // Example: ActiveX passed with SEC-2103 and NPAPI returns an alarm code.
                        // This branch clears the flag, so the next statement writes SEC-2103 over
                        // the NPAPI code.
                        if ("SEC-2103".Equals(preResultCode))
                        {
                            isFlashAlarm = false;
                        }
                    }

                    // Also runs when the plugin check was clean. In that case an alarm code left
                    // by the ActiveX step is replaced with SEC-2103 as well.
                    if (isFlashAlarm == false) retSecItemData.resultcode = "SEC-2103";
                    // Kept for the second slot of the information text. It stays empty, and later
                    // becomes the SEC-6161 message, when NPAPI is absent.
                    plalnNpAPIVersion = v.ToString();
                }
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Plugin(NPAPI) 診断 終了");

                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Plugin(PPAPI) 診断 開始");

                // Pluginの診断基準値とコレクト結果の比較
                if (inv.PluginPpapi.Installed)
                {
                    // The PPAPI step repeats the NPAPI logic. Its "earlier" result is whatever the
                    // ActiveX and NPAPI steps together left behind.
                    Version v = versionEx(inv.PluginPpapi.Version.major, inv.PluginPpapi.Version.minor, inv.PluginPpapi.Version.build, inv.PluginPpapi.Version.revision);
                    // As in the NPAPI step, the flag starts out true and only the cases below
                    // clear it.
                    isFlashAlarm = true;
                    // 診断結果取得前の情報取得
                    string preResultCode = retSecItemData.resultcode;
                    // Isolates this plugin's outcome. preResultCode holds the combined result of
                    // the two earlier steps.
                    retSecItemData.resultcode = string.Empty;

                    // The PPAPI plugin is checked against the same plugin lists as NPAPI, with the
                    // same policy key and message key.
                    this.checkVersion<BzMPDicAdobeFlashPlayerInfo>(v, stdList_AFPlugin, nonstdList_AFPlugin, ref retSecItemData, ref isAFNewVersion, "SE_SW_ADF_AdobeFlashPlayerMajorVersionCheck", KEY_VERSION_CHECK_FLASH);

                    // A clean check sets updateRequiredPluginPpapi. An earlier SEC-2103 again
                    // overrides an alarm from this step.
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        isFlashAlarm = false;
                        updateRequiredPluginPpapi = true;
                    }
                    else
                    {
                        if ("SEC-2103".Equals(preResultCode))
                        {
                            isFlashAlarm = false;
                        }
                    }

                    // After this line, resultcode holds the final Flash outcome for every
                    // installed combination.
                    if (isFlashAlarm == false) retSecItemData.resultcode = "SEC-2103";

                    // Third slot of the information text.
                    pluginPpAPIVersion = v.ToString();
                }
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Plugin(PPAPI) 診断 終了");

                // ActiveX、Plugin(NPAPI)、Plugin(PPAPI)とも未インストールの場合は診断結果がリストに登録されていないため、コードとメッセージを差し替える
                if (!inv.ActiveX.Installed && !inv.Plugin.Installed && !inv.PluginPpapi.Installed)
                {
                    // With no component installed, none of the steps ran and resultcode is still
                    // empty. A fixed code is therefore required here.
                    retSecItemData.resultcode = "SEC-2102";
                    // "-" has no placeholders, so formatting below yields "-" whatever the version
                    // texts hold.
                    strInformation = "-";
                }
                // 参考情報用のresultmessageが空欄の場合はハイフンをセットする
                if (string.IsNullOrEmpty(activexVersion))
                {
                    // The SEC-6161 message stands in for each component that was not installed, so
                    // none of the format arguments is empty.
                    activexVersion = this.GetMessage("SEC-6161");
                }
                if (string.IsNullOrEmpty(plalnNpAPIVersion))
                {
                    plalnNpAPIVersion = this.GetMessage("SEC-6161");
                }
                if (string.IsNullOrEmpty(pluginPpAPIVersion))
                {
                    pluginPpAPIVersion = this.GetMessage("SEC-6161");
                }

                // All Flash items use SEC-9900 as their title code. This matches the title code
                // used by the collect-error and exception paths.
                retSecItemData.title_code = "SEC-9900";
                retSecItemData.title_name = GetMessage("SEC-9900");
                // GetCode combines the final result code with the alert setting configured for the
                // Flash item.
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_ADF_AdobeFlashPlayer"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);
                // Fills the three placeholders of the SEC-6160 message, or yields "-" when nothing
                // is installed.
                retSecItemData.information = string.Format(strInformation, activexVersion, plalnNpAPIVersion, pluginPpAPIVersion);
                // Only the lists fetched with true are merged. Duplicates are dropped and the
                // order is descending by text.
                retSecItemData.policy = this.MargePolicyActivxAndPlugin(stdList_ActiveX, stdList_AFPlugin);

                return retSecItemData;
            }
            catch (Exception ex)
            {
                // Any failure above, including a null inventory section, ends here and produces an
                // exception-error item instead of a partial result.
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9900", "Adobe Flash Player");
            }
        }
        #endregion

        #region "Adobe Reader診断結果取得"
        /// <summary>
        /// Adobe Reader診断結果取得
        /// </summary>
        /// <param name="inv">Adobe Reader詳細情報</param>
        /// <param name="isARNewVersion">refisARNewVersionがtrueの場合:refArrayListに格納されたどれよりも新しいAdobe Readerが存在する<br />refisARNewVersionがfalseの場合、refArrayListに格納されたどれよりも新しいAdobe Readerが存在しない</param>
        /// <param name="arVersion"></param>
        /// <returns>診断結果</returns>
        public SecItemData CheckAdobeReader(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.AdobeReaderResult inv, ref bool isARNewVersion, ref System.Version arVersion)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Reader 診断 開始");

            try
            {
                // A failed collection returns at once. Neither the ref flag nor arVersion is
                // touched.
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-9901", "Adobe Reader", inv.MessageId);
                }

                // A fresh item whose resultcode is filled either by checkVersion or by the
                // fallbacks below.
                SecItemData retSecItemData = new SecItemData();

                // AdobeReader診断基準値一覧取得
                List<BzMPDicAdobeReaderInfo> stdList = BzManagePolicyDic.GetDicAdobeReaderInfo(true);

                // The list fetched with false is loaded only for an installed product. The one
                // fetched with true is needed in both branches to build the policy text.
                if (inv.Installed)
                {
                    // The collected version parts are combined into a Version for both the
                    // comparison and the display text.
                    Version v = versionEx(inv.Version.major, inv.Version.minor, inv.Version.build, inv.Version.revision);
                    // arVersion is written as soon as the product is installed, before and
                    // regardless of the check result.
                    arVersion = v;
                    // AdobeReader診断基準値一覧取得
                    List<BzMPDicAdobeReaderInfo> nonstdList = BzManagePolicyDic.GetDicAdobeReaderInfo(false);
                    // AdobeReader診断基準値とコレクト結果の比較
                    if (!inv.IsDC && !inv.IsDC64)
                    {
                        // Non-DC installs pass the policy key for the major-version check. The DC
                        // branch below passes true in its place.
                        checkVersion<BzMPDicAdobeReaderInfo>(v, stdList, nonstdList, ref retSecItemData, ref isARNewVersion, "SE_SW_ADR_AdobeReaderMajorVersionCheck", KEY_VERSION_CHECK_READER);
                    }
                    else
                    {
                        checkVersion<BzMPDicAdobeReaderInfo>(v, stdList, nonstdList, ref retSecItemData, ref isARNewVersion, true, KEY_VERSION_CHECK_READER); // DCインストール時、メッセージキーを分けたメッセージを使わないため、分岐しない
                    }

                    // 参考情報用
                    string strShow = "";
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        // 正常時
                        if (v.Major <= 8)
                        {
                            // Version.ToString(1) returns only the major component.
                            strShow = v.ToString(1);
                        }
                        // Marks the item with SEC-2103 because checkVersion set no code.
                        retSecItemData.resultcode = "SEC-2103";
                    }
                    // Used when the version is above 8 or an alarm code was set; the full version
                    // text is shown.
                    if (string.IsNullOrEmpty(strShow))
                    {
                        strShow = v.ToString();
                    }
                    // The information text is the fixed product label followed by the chosen
                    // version text.
                    retSecItemData.information = string.Format("Adobe Reader {0}", strShow);
                }
                else
                {
                    // A missing product gets SEC-2102 and "-". arVersion and isARNewVersion keep
                    // the caller's values.
                    retSecItemData.resultcode = "SEC-2102";
                    retSecItemData.information = "-";
                }

                // Title, alert code and explanation are set the same way for installed and missing
                // products.
                retSecItemData.title_code = "SEC-9901";
                retSecItemData.title_name = GetMessage("SEC-9901");
                // The alert setting key is specific to this item, so its alert level can be
                // configured separately.
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_ADR_AdobeReader"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);

                // Policy text lists every entry of the list fetched with true, in list order.
                // Unlike the Flash merge, it neither removes duplicates nor sorts.
                foreach (BzMPDicAdobeReaderInfo em in stdList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    // The first entry has no leading "/". If the list is empty, policy keeps
                    // whatever value SecItemData started with.
                    retSecItemData.policy += string.IsNullOrEmpty(retSecItemData.policy) ? v.ToString() : ("/" + v.ToString());
                }

                return retSecItemData;
            }
            catch (Exception ex)
            {
                // Returns an exception-error item titled SEC-9901 after logging.
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9901", "Adobe Reader");
            }
        }
        #endregion

        #region "Java Runtime Plugin診断結果取得"
        /// <summary>
        /// Java Runtime Plugin診断結果取得
        /// </summary>
        /// <param name="inv">Java Runtime Plugin詳細情報</param>
        /// <param name="isJavaNewVersion">refisJavaNewVersionがtrueの場合:refArrayListに格納されたどれよりも新しいJava Runtimeが存在する<br />refisJavaNewVersionがfalseの場合、refArrayListに格納されたどれよりも新しいJava Runtimeが存在しない</param>
        /// <param name="javaVersion">バージョン情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckJavaRuntimePlugin(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.JavaRuntimePluginResult inv, ref bool isJavaNewVersion, ref Version javaVersion)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Java Runtime Plugin 診断 開始");

            try
            {
                // A failed collection returns at once, leaving javaVersion and the flag as the
                // caller passed them.
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-9902", "Java Runtime Plugin", inv.MessageId);
                }

                SecItemData retSecItemData = new SecItemData();

                // JavaRuntimePlugin診断基準値一覧取得
                List<BzMPDicJavaRuntimePluginInfo> stdList = BzManagePolicyDic.GetDicJavaRuntimePluginInfo(true);

                // Only an installed product is version-checked; otherwise SEC-2102 is used.
                if (inv.Installed)
                {
                    // Built from the collected version parts. Unlike the other checkers, this one
                    // does not assign it to the ref version unconditionally.
                    Version v = versionEx(inv.Version.major, inv.Version.minor, inv.Version.build, inv.Version.revision);
                    //JavaRuntimePlugin診断基準値一覧取得
                    List<BzMPDicJavaRuntimePluginInfo> nonstdList = BzManagePolicyDic.GetDicJavaRuntimePluginInfo(false);
                    //JavaRuntimePlugin診断基準値とコレクト結果の比較
                    checkVersion<BzMPDicJavaRuntimePluginInfo>(v, stdList, nonstdList, ref retSecItemData, ref isJavaNewVersion, "SE_SW_JAV_JavaRuntimePluginMajorVersionCheck", KEY_VERSION_CHECK_JAVA);
                    // javaVersion is assigned only when the flag is true after checkVersion.
                    // Because the flag is passed by ref, a caller that passes true gets the
                    // version even if this check did not set the flag.
                    if (isJavaNewVersion) javaVersion = v;

                    // No code from checkVersion means the version passed, so SEC-2103 is used.
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        retSecItemData.resultcode = "SEC-2103";
                    }

                    // The full version is always shown here; there is no major-only shortening.
                    retSecItemData.information = string.Format("Java Runtime Plugin {0}", v.ToString());
                }
                else
                {
                    // A missing product gets SEC-2102 and "-".
                    retSecItemData.resultcode = "SEC-2102";
                    retSecItemData.information = "-";
                }

                retSecItemData.title_code = "SEC-9902";
                retSecItemData.title_name = GetMessage("SEC-9902");
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_JAV_JavaRuntimePlugin"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);

                // Policy text is built from the list fetched with true, joined by "/" in list
                // order.
                foreach (BzMPDicJavaRuntimePluginInfo em in stdList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    retSecItemData.policy += string.IsNullOrEmpty(retSecItemData.policy) ? v.ToString() : ("/" + v.ToString());
                }

                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9902", "Java Runtime Plugin");
            }
        }
        #endregion

        #region "Adobe Acrobat診断結果取得"
        /// <summary>
        /// Adobe Acrobat診断結果取得
        /// </summary>
        /// <param name="inv">Adobe Acrobat詳細情報</param>
        /// <param name="isARNewVersion">refisARNewVersionがtrueの場合:refArrayListに格納されたどれよりも新しいAdobe Acrobatが存在する<br />refisARNewVersionがfalseの場合、refArrayListに格納されたどれよりも新しいAdobe Acrobatが存在しない</param>
        /// <param name="aaVersion">バージョン情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckAdobeAcrobat(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.AdobeAcrobatResult inv, ref bool isARNewVersion, ref System.Version aaVersion)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Adobe Acrobat 診断 開始");

            try
            {
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-9903", "Adobe Acrobat", inv.MessageId);
                }

                SecItemData retSecItemData = new SecItemData();

                // AdobeAcrobat診断基準値一覧取得
                List<BzMPDicAdobeAcrobatInfo> stdList = BzManagePolicyDic.GetDicAdobeAcrobatInfo(true);

                // The version check and aaVersion assignment happen only for an installed product.
                if (inv.Installed)
                {
                    // Combines the collected version parts into a Version for the comparison and
                    // the display text.
                    Version v = versionEx(inv.Version.major, inv.Version.minor, inv.Version.build, inv.Version.revision);
                    // aaVersion is set before the check, whatever the outcome.
                    aaVersion = v;
                    // AdobeAcrobat診断基準値一覧取得
                    List<BzMPDicAdobeAcrobatInfo> nonstdList = BzManagePolicyDic.GetDicAdobeAcrobatInfo(false);
                    // AdobeAcrobat診断基準値とコレクト結果の比較
                    if (!inv.IsDC)
                    {
                        // Non-DC installs use the policy key for the major-version check. DC
                        // installs pass true instead.
                        checkVersion<BzMPDicAdobeAcrobatInfo>(v, stdList, nonstdList, ref retSecItemData, ref isARNewVersion, "SE_SW_ADA_AdobeAcrobatMajorVersionCheck", KEY_VERSION_CHECK_ACROBAT);
                    }
                    else
                    {
                        // Only the boolean argument differs from the call above. The lists and the
                        // message key are the same.
                        checkVersion<BzMPDicAdobeAcrobatInfo>(v, stdList, nonstdList, ref retSecItemData, ref isARNewVersion, true, KEY_VERSION_CHECK_ACROBAT); // DCインストール時、メッセージキーを分けたメッセージを使わないため、分岐しない
                    }

                    // 参考情報用
                    string strShow = "";
                    // SEC-2103 is set here before the version test. The resulting text is the same
                    // as in CheckAdobeReader.
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        // 正常時
                        retSecItemData.resultcode = "SEC-2103";
                        if (v.Major <= 7)
                        {
                            strShow = v.ToString(1);
                        }
                    }
                    // Covers versions above 7 and every alarm case.
                    if (string.IsNullOrEmpty(strShow))
                    {
                        strShow = v.ToString();
                    }
                    // The information text is the fixed product label followed by the chosen
                    // version text.
                    retSecItemData.information = string.Format("Adobe Acrobat {0}", strShow);
                }
                else
                {
                    // A missing product gets SEC-2102 and "-".
                    retSecItemData.resultcode = "SEC-2102";
                    retSecItemData.information = "-";
                }

                retSecItemData.title_code = "SEC-9903";
                retSecItemData.title_name = GetMessage("SEC-9903");
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_ADA_AdobeAcrobat"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);
                // Joins the versions of the list fetched with true with "/", with no sorting or
                // deduplication.
                foreach (BzMPDicAdobeAcrobatInfo em in stdList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    retSecItemData.policy += string.IsNullOrEmpty(retSecItemData.policy) ? v.ToString() : ("/" + v.ToString());
                }
                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9903", "Adobe Acrobat");
            }
        }
        #endregion

        #region "RealPlayer診断結果取得"
        /// <summary>
        /// RealPlayer診断結果取得
        /// </summary>
        /// <param name="inv">RealPlayer詳細情報</param>
        /// <param name="isRPNewVersion">refisRPNewVersionがtrueの場合:refArrayListに格納されたどれよりも新しいRealPlayerが存在する<br />refisRPNewVersionがfalseの場合、refArrayListに格納されたどれよりも新しいRealPlayerが存在しない</param>
        /// <param name="rpVersion">バージョン情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckRealPlayer(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.RealPlayerResult inv, ref bool isRPNewVersion, ref System.Version rpVersion)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "RealPlayer 診断 開始");

            try
            {
                // KEY_VERSION_CHECK_REAL serves as the display name both here and in the catch
                // block.
                if (!inv.Result)
                {
                    // When collection failed, the item comes only from the collect-error helper;
                    // the version lists are never read.
                    return this.GetItemCollectError("SEC-9904", KEY_VERSION_CHECK_REAL, inv.MessageId);
                }

                SecItemData retSecItemData = new SecItemData();

                // RealPlayer診断基準値一覧取得
                List<BzMPDicRealPlayerInfo> stdList = BzManagePolicyDic.GetDicRealPlayerInfo(true);

                // Only an installed product is version-checked. The list fetched with true is read
                // beforehand for the policy text.
                if (inv.Installed)
                {
                    Version v = versionEx(inv.Version.major, inv.Version.minor, inv.Version.build, inv.Version.revision);
                    // rpVersion is written before the check.
                    rpVersion = v;
                    // RealPlayer診断結果取得基準値一覧取得
                    List<BzMPDicRealPlayerInfo> nonstdList = BzManagePolicyDic.GetDicRealPlayerInfo(false);
                    // RealPlayer診断結果取得基準値とコレクト結果の比較
                    checkVersion<BzMPDicRealPlayerInfo>(v, stdList, nonstdList, ref retSecItemData, ref isRPNewVersion, "SE_SW_REP_RaelPlayerMajorVersionCheck", KEY_VERSION_CHECK_REAL);

                    // 参考情報用
                    string strShow = "";
                    // A clean check falls back to SEC-2103.
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        // 正常時
                        retSecItemData.resultcode = "SEC-2103";
                    }
                    // strShow is always empty at this point, so the information text always shows
                    // the full version.
                    if (string.IsNullOrEmpty(strShow))
                    {
                        // The full version is shown because this checker has no major-only
                        // shortening.
                        strShow = v.ToString();
                    }
                    retSecItemData.information = string.Format("RealPlayer {0}", strShow);
                }
                else
                {
                    // A missing product gets SEC-2102 and "-".
                    retSecItemData.resultcode = "SEC-2102";
                    retSecItemData.information = "-";
                }

                retSecItemData.title_code = "SEC-9904";
                retSecItemData.title_name = GetMessage("SEC-9904");
                // The alert setting key is specific to this item.
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_REP_RaelPlayer"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);

                // Builds the policy text from the list fetched with true, joined by "/".
                foreach (BzMPDicRealPlayerInfo em in stdList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    retSecItemData.policy += string.IsNullOrEmpty(retSecItemData.policy) ? v.ToString() : ("/" + v.ToString());
                }
                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9904", KEY_VERSION_CHECK_REAL);
            }
        }
        #endregion

        #region "Becky診断結果取得"
        /// <summary>
        /// Becky診断結果取得
        /// </summary>
        /// <param name="inv">Becky詳細情報</param>
        /// <param name="isBRNewVersion">refisBRNewVersionがtrueの場合:refArrayListに格納されたどれよりも新しいBeckyが存在する<br />refisBRNewVersionがfalseの場合、refArrayListに格納されたどれよりも新しいBeckyが存在しない</param>
        /// <param name="becVersion">バージョン情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckBecky(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.BeckyResult inv, ref bool isBRNewVersion, ref System.Version becVersion)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Becky 診断 開始");

            try
            {
                // A failed collection returns immediately with a collect error titled SEC-9905.
                if (!inv.Result)
                {
                    // The display name here is a literal string, not one of the KEY_VERSION_CHECK
                    // constants.
                    return this.GetItemCollectError("SEC-9905", "Becky! Internet Mail", inv.MessageId);
                }

                SecItemData retSecItemData = new SecItemData();

                // Becky診断基準値一覧取得
                List<BzMPDicBeckyInfo> stdList = BzManagePolicyDic.GetDicBeckyInfo(true);

                // The structure matches CheckRealPlayer: write the ref version, run checkVersion,
                // then fall back to SEC-2103.
                if (inv.Installed)
                {
                    Version v = versionEx(inv.Version.major, inv.Version.minor, inv.Version.build, inv.Version.revision);
                    // becVersion is written before the check.
                    becVersion = v;
                    // Becky診断結果取得基準値一覧取得
                    List<BzMPDicBeckyInfo> nonstdList = BzManagePolicyDic.GetDicBeckyInfo(false);
                    // Becky診断結果取得基準値とコレクト結果の比較
                    checkVersion<BzMPDicBeckyInfo>(v, stdList, nonstdList, ref retSecItemData, ref isBRNewVersion, "SE_SW_BEC_BeckyMajorVersionCheck", KEY_VERSION_CHECK_BECKY);

                    // 参考情報用
                    string strShow = "";
                    // A clean check falls back to SEC-2103.
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        // 正常時
                        retSecItemData.resultcode = "SEC-2103";
                    }
                    // strShow is always empty here, so the full version is shown.
                    if (string.IsNullOrEmpty(strShow))
                    {
                        strShow = v.ToString();
                    }
                    // The information text is the fixed product label followed by the full
                    // version.
                    retSecItemData.information = string.Format("Becky {0}", strShow);
                }
                else
                {
                    // A missing product gets SEC-2102 and "-".
                    retSecItemData.resultcode = "SEC-2102";
                    retSecItemData.information = "-";
                }

                retSecItemData.title_code = "SEC-9905";
                retSecItemData.title_name = GetMessage("SEC-9905");
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_BEC_Becky"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);
                // Policy text joins the versions of the list fetched with true with "/".
                foreach (BzMPDicBeckyInfo em in stdList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    retSecItemData.policy += string.IsNullOrEmpty(retSecItemData.policy) ? v.ToString() : ("/" + v.ToString());
                }
                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9905", "Becky! Internet Mail");
            }
        }
        #endregion

        #region "Firefox診断結果取得"
        /// <summary>
        /// Firefox診断結果取得
        /// </summary>
        /// <param name="inv">Firefox詳細情報</param>
        /// <param name="isBRNewVersion">refisBRNewVersionがtrueの場合:refArrayListに格納されたどれよりも新しいFirefoxが存在する<br />refisBRNewVersionがfalseの場合、refArrayListに格納されたどれよりも新しいFirefoxが存在しない</param>
        /// <param name="ffxVersion">バージョン情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckFirefox(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.FirefoxResult inv, ref bool isBRNewVersion, ref System.Version ffxVersion)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Firefox 診断 開始");

            try
            {
                // A failed collection returns a collect error that uses KEY_VERSION_CHECK_FIREFOX
                // as its display name.
                if (!inv.Result)
                {
                    // The same key is passed to checkVersion below and to the catch block, so all
                    // three paths name the item the same way.
                    return this.GetItemCollectError("SEC-9907", KEY_VERSION_CHECK_FIREFOX, inv.MessageId);
                }

                SecItemData retSecItemData = new SecItemData();

                // Firefox診断基準値一覧取得
                List<BzMPDicFirefoxSupportInfo> stdList = BzManagePolicyDic.GetDicFirefoxSupportInfo(true);

                // Only an installed product is version-checked.
                if (inv.Installed)
                {
                    Version v = versionEx(inv.Version.major, inv.Version.minor, inv.Version.build, inv.Version.revision);
                    // ffxVersion is written before the check.
                    ffxVersion = v;
                    // Firefox診断結果取得基準値一覧取得
                    List<BzMPDicFirefoxSupportInfo> nonstdList = BzManagePolicyDic.GetDicFirefoxSupportInfo(false);
                    // Firefox診断結果取得基準値とコレクト結果の比較
                    checkVersion<BzMPDicFirefoxSupportInfo>(v, stdList, nonstdList, ref retSecItemData, ref isBRNewVersion, "SE_SW_FFX_FirefoxMajorVersionCheck", KEY_VERSION_CHECK_FIREFOX);

                    // 参考情報用
                    string strShow = "";
                    // A clean check falls back to SEC-2103.
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        // 正常時
                        retSecItemData.resultcode = "SEC-2103";
                    }
                    // strShow is always empty here, so the full version is shown.
                    if (string.IsNullOrEmpty(strShow))
                    {
                        strShow = v.ToString();
                    }
                    // The information text is the fixed product label followed by the full
                    // version.
                    retSecItemData.information = string.Format("Firefox {0}", strShow);
                }
                else
                {
                    // A missing product gets SEC-2102 and "-".
                    retSecItemData.resultcode = "SEC-2102";
                    retSecItemData.information = "-";
                }

                retSecItemData.title_code = "SEC-9907";
                retSecItemData.title_name = GetMessage("SEC-9907");
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_FFX_Firefox"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);
                // Policy text joins the versions of the list fetched with true with "/".
                foreach (BzMPDicFirefoxSupportInfo em in stdList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    retSecItemData.policy += string.IsNullOrEmpty(retSecItemData.policy) ? v.ToString() : ("/" + v.ToString());
                }
                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9907", KEY_VERSION_CHECK_FIREFOX);
            }
        }
        #endregion

        #region "Thunderbird診断結果取得"
        /// <summary>
        /// Thunderbird診断結果取得
        /// </summary>
        /// <param name="inv">Thunderbird詳細情報</param>
        /// <param name="isBRNewVersion">refisBRNewVersionがtrueの場合:refArrayListに格納されたどれよりも新しいThunderbirdが存在する<br />refisBRNewVersionがfalseの場合、refArrayListに格納されたどれよりも新しいThunderbirdが存在しない</param>
        /// <param name="tdbVersion">バージョン情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckThunderbird(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ThunderbirdResult inv, ref bool isBRNewVersion, ref System.Version tdbVersion)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Thunderbird 診断 開始");

            try
            {
                // A failed collection returns a collect error that uses
                // KEY_VERSION_CHECK_THUNDERBIRD as its display name.
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-9908", KEY_VERSION_CHECK_THUNDERBIRD, inv.MessageId);
                }

                SecItemData retSecItemData = new SecItemData();

                // Thunderbird診断基準値一覧取得
                List<BzMPDicThunderbirdSupportInfo> stdList = BzManagePolicyDic.GetDicThunderbirdSupportInfo(true);

                // Only an installed product is version-checked.
                if (inv.Installed)
                {
                    Version v = versionEx(inv.Version.major, inv.Version.minor, inv.Version.build, inv.Version.revision);
                    // tdbVersion is written before the check.
                    tdbVersion = v;
                    // Thunderbird診断結果取得基準値一覧取得
                    List<BzMPDicThunderbirdSupportInfo> nonstdList = BzManagePolicyDic.GetDicThunderbirdSupportInfo(false);
                    // Thunderbird診断結果取得基準値とコレクト結果の比較
                    checkVersion<BzMPDicThunderbirdSupportInfo>(v, stdList, nonstdList, ref retSecItemData, ref isBRNewVersion, "SE_SW_TDB_ThunderbirdMajorVersionCheck", KEY_VERSION_CHECK_THUNDERBIRD);

                    // 参考情報用
                    string strShow = "";
                    // A clean check falls back to SEC-2103.
                    if (string.IsNullOrEmpty(retSecItemData.resultcode))
                    {
                        // 正常時
                        retSecItemData.resultcode = "SEC-2103";
                    }
                    // strShow is always empty here, so the full version is shown.
                    if (string.IsNullOrEmpty(strShow))
                    {
                        strShow = v.ToString();
                    }
                    retSecItemData.information = string.Format("Thunderbird {0}", strShow);
                }
                else
                {
                    // A missing product gets SEC-2102 and "-".
                    retSecItemData.resultcode = "SEC-2102";
                    retSecItemData.information = "-";
                }

                retSecItemData.title_code = "SEC-9908";
                retSecItemData.title_name = GetMessage("SEC-9908");
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_TDB_Thunderbird"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);
                // Policy text joins the versions of the list fetched with true with "/".
                foreach (BzMPDicThunderbirdSupportInfo em in stdList)
                {
                    Version v = versionEx(em.Major, em.Minor, em.Build, em.Revision);
                    retSecItemData.policy += string.IsNullOrEmpty(retSecItemData.policy) ? v.ToString() : ("/" + v.ToString());
                }
                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9908", KEY_VERSION_CHECK_THUNDERBIRD);
            }
        }
        #endregion

        #region "Office XP診断結果取得"
        /// <summary>
        /// Office XP診断結果取得
        /// </summary>
        /// <param name="inv">Office XP詳細情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckOfficeXP(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.OfficeXPResult inv)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Office XP 診断 開始");

            try
            {
                if (!inv.Result)
                {
                    // A failed collection yields the collect error. No product matching takes
                    // place.
                    return this.GetItemCollectError("SEC-9906", "Microsoft Office XP", inv.MessageId);
                }

                SecItemData retSecItemData = new SecItemData();

                // OfficeXP診断基準値一覧取得
                List<BzMPDicOfficeXPInfo> stdList = BzManagePolicyDic.GetDicOfficeXPInfo(true);
                // The detail object is attached to the item only when at least one product
                // matched.
                DetailOfficeXP detail = new DetailOfficeXP();
                // Receives one entry per collected SKU that matches a policy entry.
                List<TargetProduct> officeXPProducts = new List<TargetProduct>();
                // Declared outside the loops, but a new instance is created for each match, so the
                // entries never share an object.
                TargetProduct targetProduct;
                // Not installed and installed with no matching SKU both end in SEC-2104.
                if (inv.Installed)
                {
                    // 診断対象のSKUバージョンを診断基準リストから探し、ProductNameを取得
                    foreach (string collectSKUVersion in inv.SKUVersion)
                    {
                        // For each collected SKU, only the first policy entry with the same
                        // SKUVersion is used.
                        foreach (BzMPDicOfficeXPInfo setting in stdList)
                        {
                            // string.Equals is an ordinal, case-sensitive comparison, so the SKU
                            // text must match exactly.
                            if (string.Equals(collectSKUVersion, setting.SKUVersion))
                            {
                                // Each match gets a new TargetProduct holding the ProductName from
                                // the matched policy entry.
                                targetProduct = new TargetProduct();
                                targetProduct.productName = setting.ProductName;
                                officeXPProducts.Add(targetProduct);
                                // Stops after the first match. A SKU collected twice still adds
                                // two entries.
                                break;
                            }
                        }
                    }
                    // At least one match gives SEC-2105 and attaches the matched product names as
                    // detail.
                    if (0 < officeXPProducts.Count)
                    {
                        // Marks the item as having at least one matched product.
                        retSecItemData.resultcode = "SEC-2105";
                        // The matched product list becomes the detail.
                        detail.item = officeXPProducts;
                        retSecItemData.detail.OfficeXP = detail;
                    }
                    else
                    {
                        // 診断対象の製品が無し
                        retSecItemData.resultcode = "SEC-2104";
                    }
                }
                else
                {
                    // インストールされていない。
                    retSecItemData.resultcode = "SEC-2104";
                }

                // This item sets no policy text and no information text.
                retSecItemData.title_code = "SEC-9906";
                retSecItemData.title_name = GetMessage("SEC-9906");
                // The alert code comes from the result code and the alert setting configured for
                // this item.
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_OXP_OfficeXP"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);

                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-9906", "Microsoft Office XP");
            }
        }
        #endregion

        #region "必須アプリケーション診断結果取得"
        /// <summary>
        /// 必須アプリケーション診断結果取得
        /// </summary>
        /// <param name="inv">必須アプリケーション詳細情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckRequiredApplication(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.RequiredApplicationResult inv)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "必須アプリケーション 診断 開始");

            try
            {
                // A failed collection returns a collect error titled SEC-6184.
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-6184", "必須ソフトウェア", inv.MessageId);
                }

                // A fresh item that receives the collector's result below.
                SecItemData retSecItemData = new SecItemData();

                // The title is set before the per-application loop. If the loop throws, the catch
                // replaces the whole item anyway.
                retSecItemData.title_code = "SEC-6184";
                retSecItemData.title_name = GetMessage("SEC-6184");
                // The result code is taken directly from the collector's MessageId instead of
                // being computed here.
                retSecItemData.resultcode = inv.MessageId;
                // The alert setting key for required applications feeds GetCode.
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_REQ_RequiredApplication"));
                // When GetCode yields 3, the collector's own inv.Code replaces it. Any other value
                // from GetCode is kept.
                if (retSecItemData.code == 3) retSecItemData.code = inv.Code;

                // Holds one entry per collected application, whatever its status.
                DetailRequiredApplication detail = new DetailRequiredApplication();
                //診断事項数
                int alarmCnt = 0;
                // The policy entries are read once, before the loop, and reused for every
                // collected application.
                List<BzMPDicRequiredApplication> requiredDicArray = BzManagePolicy.GetUserDicRequiredApplication();
                // Each collected application becomes one detail entry. Its alarm level depends on
                // its status and on the first valid policy entry with the same title.
                foreach (RequiredApplicationItem col in inv.ApplicationList)
                {
                    // Copies the collected title and status before the level is worked out.
                    DetailRequiredApplicationIns inst = new DetailRequiredApplicationIns();
                    inst.Title = col.Title;
                    inst.Status = col.Status;
                    //ソフトウェアの状態が正常の場合
                    if (StringUtil.Equals(inst.Status, "1"))
                    {
                        //アラーム無しの「正常」を設定
                        inst.AlarmLevel = 0;
                    }
                    //ソフトウェアの状態が異常の場合
                    else if (StringUtil.Equals(inst.Status, "0"))
                    {
                        //診断結果にあるソフトフェアの名前とポリシーにある名前を突き合わす
                        //アラームレベルを設定
                        //デフォルトアラートは警戒を設定しておく
                        inst.AlarmLevel = 3;
                        // Status "1" gives level 0. Status "0" gives level 3 unless a matching
                        // policy entry says otherwise. Any other status leaves AlarmLevel
                        // unassigned in this method.
                        if (requiredDicArray.Count > 0)
                        {
                            // Scans the policy entries in order. Only the first valid entry with a
                            // matching title applies.
                            for (int i = 0; i < requiredDicArray.Count; i++)
                            {
                                // Entries not marked Valid are ignored, even when their title
                                // matches.
                                if (!requiredDicArray[i].Valid) continue;
                                // Titles are compared with StringUtil.Equals, and the first match
                                // ends the scan.
                                if (StringUtil.Equals(inst.Title, requiredDicArray[i].Title))
                                {
                                    //アラームレベルの設定
                                    int alarmLevel;
                                    // A missing level means 3. A numeric level above 3 is lowered
                                    // to 3, so "5" becomes 3 while "2" stays 2. Other text goes
                                    // through the label mapping below.
                                    if (requiredDicArray[i].AlarmLevel == null)
                                    {
                                        //既定アラームレベルの設定
                                        alarmLevel = 3;
                                    }
                                    else if (int.TryParse(requiredDicArray[i].AlarmLevel, out alarmLevel))
                                    {
                                        //アラームレベル取得成功且つ、3を超えるアラームは警戒にする
                                        if (alarmLevel > 3)
                                        {
                                            // Numeric levels below 3 are kept exactly as parsed.
                                            alarmLevel = 3;
                                        }
                                    }
                                    else
                                    {
                                        //アラームレベル変換失敗
                                        switch (requiredDicArray[i].AlarmLevel.ToString())
                                        {
                                            // Labels map as follows: "OK" gives 0, "情報" or
                                            // "Information" gives 1, "注意" or "Note" gives 2. "NG"
                                            // and any other text give 3.
                                            case "OK":
                                                {
                                                    alarmLevel = 0;
                                                    break;
                                                }
                                            case "情報":
                                                {
                                                    alarmLevel = 1;
                                                    break;
                                                }
                                            case "Information":
                                                {
                                                    alarmLevel = 1;
                                                    break;
                                                }
                                            case "注意":
                                                {
                                                    alarmLevel = 2;
                                                    break;
                                                }
                                            case "Note":
                                                {
                                                    alarmLevel = 2;
                                                    break;
                                                }
                                            case "NG":
                                                {
                                                    alarmLevel = 3;
                                                    break;
                                                }
                                            // Unrecognised labels fall back to level 3, the same
                                            // level used for a missing setting.
                                            default:
                                                {
                                                    alarmLevel = 3;
                                                    break;
                                                }
                                        }
                                    }

                                    //アラームレベルを設定
                                    inst.AlarmLevel = alarmLevel;
                                    //診断結果にあるソフトフェアがポリシーにあったので
                                    //ループを抜ける
                                    break;
                                }
                            }
                        }
                    }
                    // Every entry is marked ValidAlarmLvl, including those whose status was
                    // neither "1" nor "0".
                    inst.ValidAlarmLvl = true;
                    // Entries are added in collection order.
                    detail.Application.Add(inst);
                    //未インストール診断事項数算出
                    if ("0".Equals(inst.Status)) alarmCnt++;
                }

                // The count of status "0" entries is passed as the format argument of the
                // explanation message.
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode, new object[] { alarmCnt });
                retSecItemData.detail.RequiredApplication = detail;
                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-6184", "必須ソフトウェア");
            }
        }
        #endregion

        #region "禁止アプリケーション診断結果取得"
        /// <summary>
        /// 禁止アプリケーション診断結果取得
        /// </summary>
        /// <param name="inv">禁止アプリケーション詳細情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckProhibitApplication(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.ProhibitApplicationResult inv)
        {
            // The method handle is captured once for the first trace calls. Later log calls look
            // it up again.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "禁止アプリケーション 診断 開始");

            try
            {
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-6185", "禁止ソフトウェア", inv.MessageId);
                }

                SecItemData retSecItemData = new SecItemData();

                // The title is fixed to SEC-6185 for both success and error paths.
                retSecItemData.title_code = "SEC-6185";
                retSecItemData.title_name = GetMessage("SEC-6185");
                // The result code comes straight from the collector's MessageId. The explanation
                // uses it without format arguments.
                retSecItemData.resultcode = inv.MessageId;
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_PRO_ProhibitApplication"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);

                DetailProhibitApplication detail = new DetailProhibitApplication();

                // Stays empty unless the IT-R lookup below finds a value. Every detail entry
                // receives the same value.
                string EmpolyNum = "";
                // Set true whenever IT-R is enabled, even if the number lookup then fails.
                bool IsOutAlert = false;

                // IT-R連携するかどうかを判断する
                bool UseITR = false;

                // IT-R use is decided only in an online environment. Offline, UseITR stays false
                // and no registry or file access happens.
                if (!SecurityCollectManager.IsOfflineEnvironment())
                {
                    NcLogger.Trace(method, "BzServerSessionの取得に成功、IT-R連携を行うかどうかを取得します。");

                    // UseFunctional decides whether the IT-R integration applies.
                    UseITR = BzEnvironment.UseFunctional("ITR");
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "オフラインのため、IT-R連携を行わない。");
                }

                // IT-R連携は行うかどうか
                // true => 行う
                // false => 行わない
                if (UseITR == true)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "IT-R連携を行う設定です。");
                    // Set before the lookup, so the flag stays true even when the try block below
                    // fails.
                    IsOutAlert = true;

                    // Any failure while reading the registry or the ini file is logged at trace
                    // level and swallowed. EmpolyNum then keeps whatever it held.
                    try
                    {
                        // Perset.infの格納場所
                        string installerRegistryPath = NcPolicy.GetValue("/Installer/RegistryKey/ITRInstall");
                        // The registry key path comes from NcPolicy, and this value name holds the
                        // location of Perset.inf.
                        string key = "infPath";
                        // Reads the Perset.inf location from HKEY_LOCAL_MACHINE under the
                        // configured installer key.
                        string perset_infPath = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, installerRegistryPath, key);

                        // Perset.infファイル格納場所
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "Perset.inf格納先：{0}", perset_infPath);

                        // Perset.infから 機器管理者NOを取得する
                        if (FileUtil.ExistFile(perset_infPath))
                        {
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Perset.infが見つかりました。");
                            // Parses the file into sections of key/value pairs. Only the "Input"
                            // section and its "EmployeeNum" key are used.
                            Dictionary<string, Dictionary<string, string>> IniDictionary = IniConfigFile.GetIniDictionary(perset_infPath);
                            Dictionary<string, string> InputDictionary = new Dictionary<string, string>();
                            // A missing section or key is only logged and leaves the number empty.
                            if (IniDictionary.ContainsKey("Input"))
                            {
                                InputDictionary = IniDictionary["Input"];
                                // Only the "EmployeeNum" key is read from the "Input" section.
                                if (InputDictionary.ContainsKey("EmployeeNum"))
                                {
                                    // The value is used as read, with no trimming or validation.
                                    EmpolyNum = InputDictionary["EmployeeNum"];
                                }
                                else
                                {
                                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Perset.infの中に{0}が見つかりません。", "EmployeeNum");
                                }
                            }
                            else
                            {
                                NcLogger.Information(MethodBase.GetCurrentMethod(), "Perset.infの中に{0}セクションが見つかりません。", "Input");
                            }
                        }
                        else
                        {
                            NcLogger.Information(MethodBase.GetCurrentMethod(), "Perset.infが見つかりません。");
                        }

                        // Logs the final number, which may be empty.
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "機器管理者番号：{0}", EmpolyNum);
                    }
                    catch (Exception ex)
                    {
                        // Logged at trace level only, so a failed lookup does not change the
                        // diagnosis result.
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "機器管理者番号の取得に失敗。内容：{0}", ex.Message);
                    }
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "IT-R連携を行う設定ではありません。");
                }

                // One detail entry per collected application. Each one carries the same number and
                // alert flag.
                foreach (ProhibitApplicationItem col in inv.ApplicationList)
                {
                    DetailProhibitApplicationIns inst = new DetailProhibitApplicationIns();
                    inst.Title = col.Title;
                    inst.FileName = col.FileName;
                    // The number resolved above, or empty.
                    inst.EmployeeNum = EmpolyNum;
                    // Tells consumers whether the employee number applies, independently of
                    // whether one was found.
                    inst.OutAlertEmployeeNum = IsOutAlert;
                    detail.Application.Add(inst);
                }

                // The detail is attached even when the collected list is empty.
                retSecItemData.detail.ProhibitApplication = detail;
                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-6185", "禁止ソフトウェア");
            }
        }
        #endregion

        #region "Googleデスクトップ診断結果取得"
        /// <summary>
        /// Googleデスクトップ診断結果取得
        /// </summary>
        /// <param name="inv">Googleデスクトップ詳細情報</param>
        /// <returns>診断結果</returns>
        public SecItemData CheckGoogleDesktop(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.GoogleDesktopResult inv)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Googleデスクトップ 診断 開始");

            try
            {
                // A failed collection returns a collect error titled SEC-6188.
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-6188", "Googleデスクトップ", inv.MessageId);
                }

                // Title fields are set before the state is examined.
                SecItemData retSecItemData = new SecItemData();
                retSecItemData.title_code = "SEC-6188";
                retSecItemData.title_name = GetMessage("SEC-6188");

                // There are three exclusive states: not installed gives SEC-3101, installed with
                // EnabledServices equal to 0 gives SEC-3102, and anything else gives SEC-3103.
                if (!inv.Installed)
                {
                    // インストールされてません
                    retSecItemData.resultcode = "SEC-3101";
                }
                else if (inv.EnabledServices == 0)
                {
                    // インストールされてますがサービスは無効です
                    retSecItemData.resultcode = "SEC-3102";
                }
                else
                {
                    // インストールされてます
                    retSecItemData.resultcode = "SEC-3103";
                    // Information text is set only in the SEC-3103 case. The other two states
                    // leave it untouched.
                    retSecItemData.information = this.GetMessage("SEC-6162");
                }

                // Uses the alert setting configured for this item.
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_GOD_GoogleDesktop"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);
                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-6188", "Googleデスクトップ");
            }
        }
        #endregion

        #region "FOMC"
        /// <summary>
        /// メール誤送信対策ツールデスクトップ診断
        /// </summary>
        /// <returns>診断結果</returns>
        /// <param name="inv">診断結果</param>
        public SecItemData CheckFOMC(Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.FOMCResult inv)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "メール誤送信対策ツールデスクトップ 診断 開始");

            try
            {
                // A failed collection returns before the result file is read.
                if (!inv.Result)
                {
                    return this.GetItemCollectError("SEC-6189", "電子メール社外誤送信対策ツール", inv.MessageId);
                }
                SecItemData retSecItemData = new SecItemData();
                retSecItemData.title_code = "SEC-6189";
                retSecItemData.title_name = GetMessage("SEC-6189");

                // The file is read before the install check, so its contents shape the information
                // text and the inventory fields even when the tool is not installed. The list
                // always has exactly five entries, which makes the indexing below valid.
                List<string> output = GetFromShmcCheckFile();
                string resultMsg = GetMessage("SEC-6421");
                // An empty line in the file is replaced by the SEC-6161 message for display. The
                // raw empty value is still copied into the inventory fields below.
                string installVersion = output[2].Length > 0 ? output[2] : GetMessage("SEC-6161");
                // The fourth line of the file is handled the same way.
                string installAddinVersion = output[3].Length > 0 ? output[3] : GetMessage("SEC-6161");
                // The SEC-6421 message is formatted with the install version and the add-in
                // version.
                string strInformation = string.Format(resultMsg, installVersion, installAddinVersion);

                // Not installed gives SEC-3202 whatever the file says.
                if (!inv.Installed)
                {
                    // インストールされてません
                    retSecItemData.resultcode = "SEC-3202";  // 未導入
                }
                else
                {
                    // Always assigned by one of the branches below before use.
                    string resultCode = "";

                    // A non-empty first line of the file is used directly as the result code,
                    // taking priority over the logon and process state.
                    if (output[0].Length > 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "vbscriptによる診断NG：{0}", output[0]);
                        // Whatever text is on that line becomes the result code. GetCode and
                        // GetMessage then look it up.
                        resultCode = output[0];
                    }
                    else
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "vbscriptによる診断OK");
                        // With an empty first line, the code comes from the state: logged on and
                        // running gives SEC-3203, logged on and not running gives SEC-3204, and
                        // not logged on gives SEC-3201.
                        if (inv.Logon)
                        {
                            // 起動中
                            if (inv.ProcessActive)
                            {
                                resultCode = "SEC-3203";  // 導入済み/ログオン済み/起動中
                            }
                            else
                            {
                                resultCode = "SEC-3204";  // 導入済み/ログオン済み/未起動
                            }
                        }
                        else
                        {
                            // The not-logged-on case does not examine ProcessActive.
                            resultCode = "SEC-3201";  // 導入済み/未ログオン
                        }
                    }

                    // Overwrites the empty resultcode of the fresh item.
                    retSecItemData.resultcode = resultCode;
                }

                // The alert code is worked out after the final result code is known.
                retSecItemData.code = GetCode(retSecItemData.resultcode, BzManagePolicy.GetAlert("SE_SW_FOM_FOMC"));
                retSecItemData.explanation = this.GetMessage(retSecItemData.resultcode);
                // Set in both the installed and not-installed cases.
                retSecItemData.information = strInformation;

                // バージョン情報用
                inv.InstallPath = output[1];
                // Overwrites fields of the caller's inventory object with the raw file values,
                // empty strings included, so the caller sees them after this method returns.
                inv.InstallVersion = output[2];
                inv.InstallAddinVersion = output[3];
                inv.InstallAddinPath = output[4];

                // メール誤送信対策ツールデスクトップ診断基準値一覧取得
                List<BzMPDicFOMCInfo> stdList = BzManagePolicyDic.GetDicFOMCInfo(true);
                // Holds the policy text. Entries are appended only when they qualify below.
                StringBuilder sb = new StringBuilder();
                foreach (BzMPDicFOMCInfo dic in stdList)
                {
                    // Only valid entries are listed, and the entry whose TargetProcess is exactly
                    // "SHieldMailChecker" is left out. The comparison is case-sensitive.
                    if ((dic.Valid == true) && (dic.TargetProcess != "SHieldMailChecker"))
                    {
                        // "/" goes between entries, never before the first one.
                        if (sb.Length > 0) sb.Append("/");
                        sb.Append(dic.TargetProcess);
                    }
                }

                // Empty when no entry qualifies.
                retSecItemData.policy = sb.ToString();

                return retSecItemData;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                return this.GetItemExceptionError("SEC-6189", "電子メール社外誤送信対策ツール");
            }
        }

        /// <summary>
        /// vbscriptにより作成された診断結果ファイルから、診断結果等を取得します。
        /// </summary>
        /// <returns></returns>
        private List<string> GetFromShmcCheckFile()
        {
            // Receives one string per line of the file.
            List<string> output = new List<string>();

            // The file is expected in the directory returned by BzSecEnvironment.GetRstPath.
            string filePath = Path.Combine(BzSecEnvironment.GetRstPath(), "fomc_chk.txt");

            // A missing file is not an error. The list stays empty and is padded to five blanks
            // below.
            if (File.Exists(filePath))
            {
                try
                {
                    // Reads every line, including blank ones, so blank lines still count toward
                    // the expected five.
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        string line = null;
                        // ReadLine removes the line terminators, so each entry holds only the text
                        // of its line.
                        while ((line = sr.ReadLine()) != null)
                        {
                            output.Add(line);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Read failures propagate to CheckFOMC, whose catch block turns them into an
                    // exception-error item.
                    throw ex;
                }
            }

            // Only a file with exactly five lines is used. Any other count discards what was read:
            // a four-line file becomes five empty strings, as does a missing file.
            if (output.Count != 5)
            {
                // The warning is written only when the file exists, so a missing file produces no
                // warning.
                if (File.Exists(filePath)) NcLogger.Warning(MethodBase.GetCurrentMethod(), "vbscriptの診断結果ファイルが{0}行でない({1}行)", 5, output.Count);
                // The replacement list guarantees five entries, which CheckFOMC indexes from 0 to
                // 4 without further checks.
                output = new List<string>();
                // Five empty strings make every value in CheckFOMC fall back: no result code from
                // the file, and SEC-6161 in the version text.
                for (int i = 0; i < 5; i++)
                {
                    output.Add("");
                }
            }

            return output;
        }
        #endregion
    }
}
