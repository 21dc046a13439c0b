/*
 * Checks the web browser security settings found in an inventory snapshot and sums them up as one
 * result category. Execute keeps the inventory and the localized product names in instance fields.
 * Depending on which browser checks the policy turns on, it then calls
 * CheckSoftwareSettingWebBrowser, which runs a check for each of Internet Explorer, Firefox,
 * Legacy Edge, Chromium Edge and Chrome. Each browser check first tests installation and version,
 * and for some browsers a support-limit date; only when that passes does it add one detail item
 * per enabled rule, through ComparePolicyRule, the proxy checks or the preference checks. The
 * summary takes the highest detail code, counts warning-level items and joins the installed
 * versions into one text. The later checks read the fields that Execute fills, so Execute must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;

using Melvato.Util;
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Process.Agent;
using Melvato.Util.Collections;
using Melvato.Net;
using Melvato.BzProduct.Functional.SmartOperationManager.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// WEBブラウザ診断ロジック
    /// </summary>
    public class SecSoftWareWebBrowserLogic : BfSecurityCheckLogic
    {

        #region private変数

        /// <summary>
        /// Windowsソフトウェアインベントリ
        /// </summary>
        private SoftwareSetting invSwSet;

        /// <summary>
        /// OS種別(32bit/64bit)
        /// </summary>
        private bool Is64BitOS = false;

        /// <summary>
        /// インベントリデータ
        /// </summary>
        private InventryXml inventryXml;

        /// <summary>
        /// エージェント接続情報
        /// </summary>
        private Melvato.BzProduct.Common.BzAgentSession agentSession = null;

        #endregion

        #region プロパティ名

        /// <summary>
        /// IEのプロダクト名
        /// </summary>
        private string productNameIE = "";

        /// <summary>
        /// Firefoxのプロダクト名
        /// </summary>
        private string productNameFirefox = "";

        /// <summary>
        /// Microsoft Edge(Legacy)のプロダクト名
        /// </summary>
        private string productNameEdgeLegacy = "";

        /// <summary>
        /// Microsoft Edge(Chromium)のプロダクト名
        /// </summary>
        private string productNameEdgeNew = "";

        /// <summary>
        /// Google Chromeのプロダクト名
        /// </summary>
        private string productNameChrome = "";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ(インベントリデータあり)
        /// </summary>
        /// <param name="inv">インベントリデータ</param>
        /// <param name="alarmDic">ポリシー情報(セキュリティチェック対象リスト)</param>
        /// <param name="messageCulture">メッセージカルチャ</param>
        public SecSoftWareWebBrowserLogic(SoftwareSetting inv, Dictionary<String, int> alarmDic, System.Globalization.CultureInfo messageCulture)
            : base(alarmDic, messageCulture)
        {
            // Only the software inventory is stored here. Execute overwrites this field anyway and
            // is the only place that sets inventryXml and the five product-name fields. If
            // CheckSoftwareSettingWebBrowser is called straight after this constructor, product
            // names stay empty and the IE detail checks that read inventryXml would dereference
            // null.
            invSwSet = inv;
        }

        /// <summary>
        /// コンストラクタ(インベントリデータなし)
        /// </summary>
        /// <param name="alarmDic">ポリシー情報(セキュリティチェック対象リスト)</param>
        /// <param name="messageCulture">メッセージカルチャ</param>
        public SecSoftWareWebBrowserLogic(Dictionary<String, int> alarmDic, System.Globalization.CultureInfo messageCulture)
            : base(alarmDic, messageCulture)
        {
        }

        #endregion

        #region 外部アクセス

        /// <summary>
        /// セキュリティチェックリスト(パターンファイル)情報を取得する
        /// </summary>
        /// <param name="data">セキュリティチェック対象リスト</param>
        /// <returns>セキュリティチェック結果カテゴリ情報</returns>
        public SecCategoryData Execute(InventryXml data)
        {
            // The category starts with no items and keeps its default RstFlag unless a SEC-1007
            // item appears or an exception reaches the catch below.
            SecCategoryData result = new SecCategoryData(BzSecCommonDefine.TypeCategory.WEBBROWSER);

            // 診断用データ・クラス初期化
            this.invSwSet = data.SoftwareSetting;
            // Both inventory references must be set before any check runs. invSwSet feeds every
            // browser check, and inventryXml is read by IsWindow7OrLater and IsWindows8_1only
            // during the IE detail rules.
            this.inventryXml = data;
            Is64BitOS = data.CommonInventry.Is64BitOS;

            // The product names are looked up on every call, so they follow the MessageCulture
            // given to the base class. Every detail item copies one of these strings into
            // productName, so the UI can tell which browser an item belongs to.
            productNameIE = GetMessage("SEC-9920");
            productNameFirefox = GetMessage("SEC-9907");
            productNameEdgeLegacy = GetMessage("SEC-9921");
            productNameEdgeNew = GetMessage("SEC-9922");
            productNameChrome = GetMessage("SEC-9923");

            // The browser check catches its own exceptions and returns an error item. This outer
            // catch therefore mostly covers the policy reads, the OS query and the category
            // bookkeeping around it.
            try
            {
                // WEBブラウザ診断 設定取得
                if (BzManagePolicy.IsValid("SE_SW_WEB_IE_Check")
                    || BzManagePolicy.IsValid("SE_SW_WEB_FF_Check")
                    || BzManagePolicy.IsValid("SE_SW_WEB_CE_Check")
                    || BzManagePolicy.IsValid("SE_SW_WEB_GC_Check")
                    )
                {
                    // When any of the IE, Firefox, Chromium Edge or Chrome checks is on, the
                    // Legacy Edge rule is still honoured inside CheckSoftwareSettingWebBrowser,
                    // which checks the same policy and the Windows 10 condition itself.
                    result.Item.Add(CheckSoftwareSettingWebBrowser());
                }
                else if (BzManagePolicy.IsValid("SE_SW_WEB_ME_Check"))
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "Edge診断", new object[0]);
                    // This branch runs only when the Legacy Edge check is the only browser check
                    // enabled. On Windows 10 or later the full browser check runs; on older
                    // systems a single fixed item stands in for the whole category.
                    if (OsInformation.IsWindows10orLater() == true)
                    {
                        result.Item.Add(CheckSoftwareSettingWebBrowser());
                    }
                    else
                    {
                        // The alert value passed is 0, so the code of this item comes from GetCode
                        // with a zero alert instead of the policy's alert setting for the Edge
                        // rule.
                        result.Item.Add(CreateSecItemData("SEC-2711", 0));
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "Edge診断なし(Win10より古いOS)", new object[0]);
                    }
                }
                // 各診断項目の判定結果の中に「SEC-1007」が含まれる場合は、カテゴリー全体のRstFlagを「1」とする
                if (result.Item.Exists(p => p.resultcode == "SEC-1007"))
                {
                    result.RstFlag = '1';
                }
            }
            catch (Exception e)
            {
                // Items added before the exception stay in the category. The flag marks the result
                // as failed, but what has been gathered so far is still returned.
                NcLogger.Error(e);
                // 例外によりこのデータにエラーフラグを立てる
                result.RstFlag = '1';
            }
            return result;
        }
        #endregion

        #region 内部ロジック

        /// <summary>
        /// WEBブラウザ診断を行う。
        /// </summary>
        /// <returns>セキュリティチェック結果アイテム</returns>
        public SecItemData CheckSoftwareSettingWebBrowser()
        {
            // Builds one SecItemData that sums up all enabled browsers. Each browser check fills a
            // DetailWebBrowserType holding a version and a list of DetailWebBrowserItem. The loops
            // below then reduce all those items to one code and one result code, and join the
            // versions into the information text.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "WEBブラウザ診断 開始", new object[0]);
            int nWarningCount = 0;
            try
            {
                // A failed inventory collection for browsers stops the check here. The error item
                // carries the collector's MessageId, and no browser rule is evaluated.
                if (invSwSet.WebBrowser.Result == false)
                {
                    return GetItemCollectError("SEC-6187", "Webブラウザの設定", invSwSet.WebBrowser.MessageId);
                }

                SecItemData item = new SecItemData();
                var detailWebBrowser = new DetailWebBrowser();

                // デフォルトブラウザ情報
                switch (invSwSet.WebBrowser.DefaultBrowser.Type)
                {
                    // The type number from the inventory becomes a display name. 99 gets a
                    // localized label, and any number not listed leaves Default empty. Firefox
                    // uses the shared KEY_VERSION_CHECK_FIREFOX constant, while the other browsers
                    // use literals.
                    case 1: // Internet Explorer
                        detailWebBrowser.Default = "Internet Explorer";
                        break;
                    case 2: //Firefox
                        detailWebBrowser.Default = KEY_VERSION_CHECK_FIREFOX;
                        break;
                    case 3: //Microsoft Edge(Legacy)
                        detailWebBrowser.Default = "Microsoft Edge(Legacy)";
                        break;
                    case 5: //Microsoft Edge(New)
                        detailWebBrowser.Default = "Microsoft Edge(New)";
                        break;
                    case 4: //Google Chrome
                        detailWebBrowser.Default = "Google Chrome";
                        break;
                    case 99: //不明なWEBブラウザ
                        detailWebBrowser.Default = GetMessage("SEC-6163");
                        break;
                    default://その他
                        detailWebBrowser.Default = "";
                        break;
                }

                //
                // Internet Explorer診断
                //
                if (BzManagePolicy.IsValid("SE_SW_WEB_IE_Check"))
                {
                    // Each browser check runs only when its own policy key is valid. A browser
                    // whose check is off keeps whatever DetailWebBrowser put in that property, and
                    // the loops below still iterate it.
                    detailWebBrowser.IE = this.CheckWebBrowserIE();
                }

                //
                // Firefox診断
                //
                if (BzManagePolicy.IsValid("SE_SW_WEB_FF_Check"))
                {
                    detailWebBrowser.Firefox = this.CheckWebBrowserFirefox();
                }

                //
                // Chromium Edge診断(最新版)
                //
                if (BzManagePolicy.IsValid("SE_SW_WEB_CE_Check"))
                {
                    detailWebBrowser.ChromiumEdge = this.CheckWebBrowserChromiumEdge();
                }

                //
                // Microsoft Edge(Legacy)(安定版)診断
                //
                if (BzManagePolicy.IsValid("SE_SW_WEB_ME_Check")
                    && OsInformation.IsWindows10orLater() == true)
                {
                    // Legacy Edge has two conditions, the policy key and Windows 10 or later,
                    // matching the branch in Execute that reports a fixed item on older systems.
                    detailWebBrowser.Edge = this.CheckWebBrowserEdge();
                }

                //
                // Google Chrome診断(安定版)
                //
                if (BzManagePolicy.IsValid("SE_SW_WEB_GC_Check"))
                {
                    detailWebBrowser.Chrome = this.CheckWebBrowserChrome();
                }

                // The loops below keep the first item with the strictly highest code across IE,
                // Firefox, Legacy Edge, Chromium Edge and Chrome, in that order. Ties keep the
                // earlier item. For example, an IE item with code 3 followed by a Chrome item with
                // code 3 leaves the IE item as maxBranch.
                int maxCode = 0; //詳細branchに格納されているcodeの最大の値を格納する。

                DetailWebBrowserItem maxBranch = new DetailWebBrowserItem();
                // The browser order of these loops decides which item wins a tie, and so which
                // resultcode and explanation the summary shows when only one warning exists.
                foreach (DetailWebBrowserItem branch in detailWebBrowser.IE.item)
                {
                    if (maxCode < branch.code)
                    {
                        maxBranch = branch;
                        maxCode = branch.code;
                    }

                    //IE
                    if (branch.code >= 2)
                    {
                        // Warnings are counted per item, not per browser. Two failing rules in IE
                        // alone push the count to 2, just as one failing rule each in two browsers
                        // would.
                        nWarningCount++;
                    }
                }

                foreach (DetailWebBrowserItem branch in detailWebBrowser.Firefox.item)
                {
                    if (maxCode < branch.code)
                    {
                        maxBranch = branch;
                        maxCode = branch.code;
                    }

                    //Firefox
                    if (branch.code >= 2)
                    {
                        nWarningCount++;
                    }
                }

                foreach (DetailWebBrowserItem branch in detailWebBrowser.Edge.item)
                {
                    if (maxCode < branch.code)
                    {
                        maxBranch = branch;
                        maxCode = branch.code;
                    }

                    //Edge
                    if (branch.code >= 2)
                    {
                        nWarningCount++;
                    }
                }
                foreach (DetailWebBrowserItem branch in detailWebBrowser.ChromiumEdge.item)
                {
                    if (maxCode < branch.code)
                    {
                        maxBranch = branch;
                        maxCode = branch.code;
                    }

                    //Chromium Edge
                    if (branch.code >= 2)
                    {
                        nWarningCount++;
                    }
                }
                foreach (DetailWebBrowserItem branch in detailWebBrowser.Chrome.item)
                {
                    if (maxCode < branch.code)
                    {
                        maxBranch = branch;
                        maxCode = branch.code;
                    }

                    //Google Chrome
                    if (branch.code >= 2)
                    {
                        nWarningCount++;
                    }
                }

                // When no item has a code above 0, maxBranch is still the blank item made above,
                // because no loop replaced it. It is given the SEC-2601 code so the summary has a
                // result code to show.
                if (maxCode == 0)
                {
                    maxBranch.resultcode = "SEC-2601";    //診断結果が無い場合は"2601(内部エラー)"
                    maxBranch.explanation = GetMessage(maxBranch.resultcode); ;
                }

                item.title_code = "SEC-6187";
                item.title_name = GetMessage(item.title_code);
                item.code = maxCode;
                // Two or more warning-level items replace the single worst result with the
                // collective SEC-2610 code. For example, IE codes {3, 0} and a Firefox code {2}
                // give maxCode 3 and nWarningCount 2, so resultcode becomes SEC-2610 while code
                // stays 3.
                item.resultcode = (nWarningCount >= 2 ? "SEC-2610" : maxBranch.resultcode);
                item.explanation = GetMessage(item.resultcode);
                // The whole per-browser detail tree is attached, so the caller can show each item
                // even though the summary holds only the worst code.
                item.detail.WebBrowser = detailWebBrowser;

                //Internet Explorer/Firefox/Edge/Chromium Edge/Google Chromeのバージョン情報
                if (!string.IsNullOrEmpty(detailWebBrowser.IE.Version))
                {
                    // Versions are joined with " / " in a fixed browser order. Every entry after
                    // IE's ends in a trailing space. For example, IE 11.0 and Firefox 115.0 give
                    // "Internet Explorer 11.0 / Firefox 115.0 ".
                    item.information = string.Format("Internet Explorer {0}", detailWebBrowser.IE.Version);
                }
                // An empty Version leaves a browser out of the text. IE's Version is cleared when
                // IE is treated as absent, so it does not appear then.
                if (!string.IsNullOrEmpty(detailWebBrowser.Firefox.Version))
                {
                    if (!string.IsNullOrEmpty(item.information))
                    {
                        item.information += " / ";
                    }
                    item.information += string.Format("Firefox {0} ", detailWebBrowser.Firefox.Version);
                }
                if (!string.IsNullOrEmpty(detailWebBrowser.Edge.Version))
                {
                    if (!string.IsNullOrEmpty(item.information))
                    {
                        item.information += " / ";
                    }
                    item.information += string.Format("Microsoft Edge(Legacy) {0} ", detailWebBrowser.Edge.Version);
                }
                if (!string.IsNullOrEmpty(detailWebBrowser.ChromiumEdge.Version))
                {
                    if (!string.IsNullOrEmpty(item.information))
                    {
                        item.information += " / ";
                    }
                    item.information += string.Format("Microsoft Edge(New) {0} ", detailWebBrowser.ChromiumEdge.Version);
                }
                if (!string.IsNullOrEmpty(detailWebBrowser.Chrome.Version))
                {
                    if (!string.IsNullOrEmpty(item.information))
                    {
                        item.information += " / ";
                    }
                    item.information += string.Format("Google Chrome {0} ", detailWebBrowser.Chrome.Version);
                }

                NcLogger.Trace(MethodBase.GetCurrentMethod(), "WEBブラウザ診断 終了", new object[0]);

                // Only the summary item is returned. The per-browser trees live inside
                // item.detail.WebBrowser.
                return item;

            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                // Any exception in the checks or in the summary throws away the partial detail
                // tree and returns an exception error item under the same title code.
                return GetItemExceptionError("SEC-6187", "Webブラウザの設定");
            }

        }

        /// <summary>
        /// Internet Explorer診断
        /// </summary>
        /// <returns>Internet Explorer診断結果</returns>
        private DetailWebBrowserType CheckWebBrowserIE()
        {
            // 戻り値
            var item = new DetailWebBrowserType();

            // 中間格納用
            var detailItem = new DetailWebBrowserItem();
            // 存在チェック
            // IEが入っていない、もしくはOSのバージョンが 11
            var osClassification = OsInformation.GetOsClassification();
            // IE counts as missing either when the inventory says it is not installed or when the
            // product-name version reported for this OS equals "11". In both cases the inventory's
            // own IE.Version is cleared, so every later reader of that field also sees an empty
            // version.
            var productNameVersion = BzEnvironment.GetProductNameVersion(osClassification);
            if (!invSwSet.WebBrowser.IE.Installed || productNameVersion.Equals("11"))
            {
                detailItem.resultcode = "SEC-2611";
                // 無い場合は管理者が指定したバージョンがインストールされていません
                invSwSet.WebBrowser.IE.Version = string.Empty;

            }
            // The version is copied after the possible clearing above, so item.Version is empty
            // whenever SEC-2611 was set.
            item.Version = invSwSet.WebBrowser.IE.Version;

            // Version and support-date checks run only when no earlier result code was set.
            // Otherwise the single item is finished in the block further down.
            if (String.IsNullOrEmpty(detailItem.resultcode))
            {
                //バージョンの診断
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "InternetExplorerバージョンの診断開始", new object[0]);
                //ポリシー情報取得
                //精査バージョン
                var checkVersion = versionEx(item.Version, '.');
                // The dictionary is read twice. The true list supplies the names shown in the
                // policy text, and the false list supplies the versions matched against the
                // installed one. Both go into checkVersion.
                List<BzMPDicIEInfo> nameObj = BzManagePolicyDic.GetDicIEInfo(true);
                List<BzMPDicIEInfo> verObj = BzManagePolicyDic.GetDicIEInfo(false);
                //ポリシー情報取得
                SecItemData temp = new SecItemData();
                bool bDefault = false;
                // checkVersion gives back the matching policy entry or null. Through the ref
                // argument it also sets bDefault, which picks the fixed limit "99999999" below
                // instead of the entry's own SupportLimitDate.
                var ltVer = this.checkVersion(checkVersion, nameObj, verObj, ref temp, ref bDefault, "SE_SW_WEB_IE_IEInfoMajorVersionCheck", KEY_VERSION_CHECK_INTERNETEXPLORER);
                //バージョンチェック
                if (ltVer != null)
                {
                    //診断OKの場合は、サポート期限診断へ
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限の診断開始", new object[0]);

                    // IE11の場合は特定アップデートの適用状況をサポート期限の判定に使う。
                    if (ltVer.IE_Version.Equals("Internet Explorer 11"))
                    {
                        // For IE 11 the support-date decision depends on installed updates. When
                        // the deadline check returns an item, that item alone is the IE result and
                        // every rule below is skipped, even when its code is SEC-2611.
                        var detailItemIE11Deadline = this.CheckWebBrowserIE11Deadline(osClassification);
                        if (detailItemIE11Deadline != null)
                        {
                            if("SEC-2611".Equals(detailItemIE11Deadline.resultcode))
                            {
                                // 管理者が指定したバージョンがインストールされていません
                                item.Version = string.Empty;

                            }
                            item.item.Add(detailItemIE11Deadline);
                            // A null from the deadline check means no special update rule applies
                            // today. Control then falls through to the generic OS/IE support-date
                            // check.
                            return item;
                        }
                    }

                    // The generic check returns false only when a matching OS/IE entry exists and
                    // its SupportLimitDate lies before today. Many of its failure paths return
                    // true, so the version is then judged only by the list limits below.
                    if (!CheckWebBrowserIESupportDate())
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "このOSでこのIEはサポート期限切れです", new object[0]);
                        detailItem.resultcode = "SEC-2621";
                    }
                    else
                    {
                        if (!bDefault)
                        {
                            // 指定されたバージョンの場合、先に登録したポリシー情報のバージョンでサポート期限診断
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "リストに含まれるバージョンです 期限={0}", ltVer.SupportLimitDate);
                            // Dates are compared as yyyyMMdd strings, which sort in date order.
                            // For example, today "20240115" against a limit of "20231231" gives
                            // CompareTo > 0, so SEC-2612 is set. A limit equal to today still
                            // passes.
                            if (DateTime.Now.ToString("yyyyMMdd").CompareTo(ltVer.SupportLimitDate) > 0)
                            {
                                //サポート期限締め切られていたら
                                NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限切れです", new object[0]);
                                detailItem.resultcode = "SEC-2612";
                            }
                        }
                        else
                        {
                            // 指定されていないバージョンの場合、デフォルト設定でサポート期限診断
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "リストに含まれないバージョンです 期限={0}", "99999999");
                            // No eight-digit date string sorts after "99999999", so a version
                            // matched only by the default rule never gets SEC-2612 from this
                            // comparison.
                            if (DateTime.Now.ToString("yyyyMMdd").CompareTo("99999999") > 0)
                            {
                                //サポート期限締め切られていたら
                                NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限切れです", new object[0]);
                                detailItem.resultcode = "SEC-2612";
                            }
                        }
                    }
                }

                //バージョンチェックエラー
                if (ltVer == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "InternetExplorer管理者が指定したバージョンがインストールされていません", new object[0]);
                    // The displayed value first shows the raw installed version, for example
                    // "Internet Explorer 9.0.8112". The loop below may replace it with a policy
                    // label.
                    detailItem.resultcode = "SEC-2103";
                    detailItem.value = string.Format("Internet Explorer {0}", item.Version);
                    //管理者が指定したバージョンポリシーの作成
                    string policy;

                    // The loop looks for the first policy version equal to the installed version,
                    // either exactly or through the zero-wildcard comparison, after
                    // getCheckVersion has trimmed the installed version to match that entry. A
                    // match swaps in the entry's IE_Version label for display.
                    foreach (var v in verObj)
                    {
                        var lstVersion = this.ConvertToVersion(v);
                        var checkVersion2 = getCheckVersion(checkVersion, lstVersion);
                        if (checkVersion2.CompareTo(lstVersion) == 0 ||
                            (IsZeroWild(v) && VersionCompare(checkVersion2, lstVersion) == 0))
                        {
                            detailItem.value = v.IE_Version;
                            break;
                        }
                    }

                    policy = "";
                    // Only visible entries are listed, joined with "/". For example, visible
                    // entries "Internet Explorer 10" and "Internet Explorer 11" give the policy
                    // text "Internet Explorer 10/Internet Explorer 11".
                    foreach (BzMPDicIEInfo obj in nameObj)
                    {
                        if (obj.Visible == true)
                        {
                            policy += string.IsNullOrEmpty(policy) ? obj.IE_Version : "/" + obj.IE_Version;
                        }
                    }
                    detailItem.policy = policy;
                }
                else
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "InternetExplorer管理者が指定したバージョンがインストールされています", new object[0]);
                }
            }

            //ポリシーで指定しているバージョンと一致していない場合
            if (!String.IsNullOrEmpty(detailItem.resultcode))
            {
                // The severity always comes from the alert setting of the top-level IE check,
                // whatever result code caused the early stop.
                detailItem.code = GetCode(detailItem.resultcode, BzManagePolicy.GetAlert("SE_SW_WEB_IE_Check"));
                detailItem.explanation = GetMessage(detailItem.resultcode);

                detailItem.productName = productNameIE;

                // When a version, support or installation code is set, it is the only IE item. The
                // autocomplete, auth, proxy and detail rules are not evaluated.
                item.item.Add(detailItem);
                return item;
            }

            //診断OKの場合は、その他のポリシー情報を参照し診断を行う
            // IEオートコンプリート
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_AutoComplete"))
            {
                // From here on IE is installed, its version matches policy and it is in support.
                // Each optional rule adds its own item when its key is enabled.
                item.item.Add(this.IEAutoComplete());
            }
            // IEオートコンプリート保存状態
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_AutoCompleteSaveState"))
            {
                item.item.Add(this.IEAutoCompleteSaveState());
            }
            // IE認証保存状態
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_WebAuthSaveState"))
            {
                // Unlike the other helpers, this one appends to the IE result itself, because it
                // may also copy the stored credential entries into it.
                this.CheckIEWebAuthSaveState(item);
            }
            //Proxyの診断
            if (BzManagePolicy.IsValid("SE_SW_WEB_IE_CheckProxy"))
            {
                //診断OKメッセージ
                string msgOK = "";
                //診断しくじったメッセージ
                string msgNG = "SEC-2617";

                //プロキシ判定処理
                CheckProxy(ref item, invSwSet.WebBrowser.IE.Proxy, BzManagePolicy.GetAlert("SE_SW_WEB_IE_CheckProxy"), msgOK, msgNG, productNameIE);
            }

            //残りの詳細項目診断
            CheckDetailSettingIE(ref item, invSwSet.WebBrowser.IE);

            // The returned list holds zero or more rule items. An IE install with every optional
            // rule disabled and no detail rules enabled comes back with an empty list.
            return item;
        }

        /// <summary>
        /// Internet Explorer 11のサポート期限診断を行う
        /// </summary>
        /// <param name="oc">OSの分類情報</param>
        /// <returns>Internet Explorer診断結果(チェックすべき項目が無い場合はnull)</returns>
        private DetailWebBrowserItem CheckWebBrowserIE11Deadline(OsClassification oc)
        {
            // Returns null when IE 11 is still in support for this OS, or a single item when its
            // deadline has passed. In that case the outcome depends on whether a qualifying hotfix
            // is installed, or on failure to read the hotfix list.
            var className = MethodBase.GetCurrentMethod();
            var retItem = new DetailWebBrowserItem();

            try
            {
                var dic = BzManagePolicyDic.GetDicIE11Deadline(oc);
                // The deadline entry is chosen by OS classification. A missing entry, or a limit
                // on or after today's yyyyMMdd string, means no update check is needed. For
                // example, limit "20230614" and today "20230614" returns null.
                if (dic == null || DateTime.Now.ToString("yyyyMMdd").CompareTo(dic.SupportLimitDate) <= 0)
                {
                    //アドバイザリ定義テーブルにOSに対応する特定アップデート有効日が設定されていないor本日がサポート期限日内
                    NcLogger.Trace(className, "Internet Explorer 11 is supported.");
                    return null;
                }

                var hotFixList = new List<string>();
                int result = 0;

                // Two sources exist for the installed hotfix IDs. Offline environments read them
                // from the local inventory, and a null list there becomes the error value -1000.
                // Otherwise the local agent is asked over a fresh session.
                if (SecurityCollectManager.IsOfflineEnvironment() == true)
                {
                    //オフラインインベントリ環境ではローカルインベントリからの取得
                    hotFixList = AgentManager.GetHotFixID();
                    if (hotFixList == null)
                    {
                        result = -1000;
                    }
                }
                else
                {
                    //適用アップデート取得
                    SetAgentSession();
                    // The session from SetAgentSession is used whether or not the connection
                    // succeeded. A failed connection surfaces as a nonzero return or an exception
                    // from the agent call, both of which end in SEC-1005.
                    var agent = new AgentLocalControl(agentSession);
                    result = agent.RL_GetHotFixID(out hotFixList);
                }

                // Only a zero return is treated as a usable list. The code starts as SEC-2612 and
                // is lowered to SEC-2611 on the first valid advisory hotfix found, so an empty
                // hotfix list leaves SEC-2612.
                if (result == 0)
                {
                    //特定アップデートが見つからなかったらサポート切れ
                    retItem.resultcode = "SEC-2612";

                    //hotFixが見つかったらOK
                    var lstCheckHotFixList = new Set<string>();
                    // The IDs are loaded into a set so that each advisory entry is tested with a
                    // single Contains lookup.
                    lstCheckHotFixList.AddRange(hotFixList);
                    NcLogger.Trace(className, "HotFixID [{0}]", string.Join        (",", lstCheckHotFixList.ToArray()));

                    //アドバイザリ定義テーブルからOSにIE11に対応する特定アップデート情報を取得
                    foreach (var adv in BzManagePolicyDic.GetDicIE11DeadlineHotFix())
                    {
                        // Advisory entries with Valid false are skipped even when their hotfix is
                        // installed.
                        if (adv.Valid && lstCheckHotFixList.Contains(adv.HotFixID))
                        {
                            retItem.resultcode = "SEC-2611";
                            break;
                        }
                    }
                }
                else
                {
                    NcLogger.Warning(className, "An error occurred in AgentLocalControl.RL_GetHotFixID () : Return={0}", result);
                    // A nonzero return, including the offline -1000 value, gives SEC-1005 instead
                    // of a support verdict.
                    retItem.resultcode = "SEC-1005";
                }
            }
            catch (Exception e)
            {
                NcLogger.Warning(className, "Internet Explorer 11 support deadline check encountered an exception. [{0}]", e.Message);
                retItem.resultcode = "SEC-1005";
            }
            // Every path past the early null return sets a result code, so an item with its
            // severity, explanation and IE product name is what comes back from here.
            if (!String.IsNullOrEmpty(retItem.resultcode))
            {
                retItem.code = this.GetCode(retItem.resultcode, BzManagePolicy.GetAlert("SE_SW_WEB_IE_Check"));
                retItem.explanation = this.GetMessage(retItem.resultcode);
                retItem.productName = productNameIE;
                return retItem;
            }
            return null;
        }

        /// <summary>
        /// WEBブラウザ のサポート期限診断(IE)
        /// 例 Win2008R2はIE8以上でないとダメなど
        /// </summary>
        /// <returns></returns>
        private bool CheckWebBrowserIESupportDate()
        {
            // Returns false only when an OS/IE support entry matches this machine and its limit
            // date lies before today. Policy off, no matching entry, and exceptions all count as
            // within support.
            var mb = MethodBase.GetCurrentMethod();

            NcLogger.Trace(mb, "CheckWebBrowserIESupportDate start");
            //SEC-2621
            if (!isCheckIeNewestVersion())
            {
                // When the policy key cannot be read, isCheckIeNewestVersion reports false, so a
                // read failure also skips this check.
                NcLogger.Trace(mb, "最新バージョンのIEかどうかを診断しないポリシー設定のためサポート期限内とする");
                return true;
            }

            bool ret = false;
            try
            {
                // Entries are kept only when major version, minor version and server flag all
                // equal the running OS. For example, a 6.1 workstation keeps only entries marked
                // 6.1 with IsServerOs false.
                var OSInfo = BzManagePolicyDic.GetDicIeOsInfo(false, false);
                var temp = new List<BzMPDicIEOSInfo>();
                var currentOsClassification = OsInformation.GetOsClassification();
                foreach (var tempOS in OSInfo)
                {
                    if (tempOS.OS_MajorVersion == currentOsClassification.MajorVersion && tempOS.OS_MinorVersion == currentOsClassification.MinorVersion && tempOS.IsServerOs == currentOsClassification.IsServer)
                    {
                        temp.Add(tempOS);
                    }
                }

                // With no entry for this OS there is no limit to compare against.
                if (temp.Count == 0)
                {
                    NcLogger.Trace(mb, "当プログラムが動作しているOSのバージョンに関する定義がみつからないのでサポート期限内とする");
                    return true;
                }

                //搭載IE情報
                Version verIE = versionEx(invSwSet.WebBrowser.IE.Version, '.');
                BzMPDicIEOSInfo lib = null;

                //対象IEバージョン情報
                foreach (BzMPDicIEOSInfo obj in temp)
                {
                    // The first entry whose inclusive IE range holds the installed major version
                    // is used. For example, installed "9.0.8112" has major 9, which falls inside
                    // an entry with minimum 8 and maximum 10.
                    if (obj.IE_MinVersion <= verIE.Major && verIE.Major <= obj.IE_MaxVersion)
                    {
                        lib = obj;
                        break;
                    }
                }

                //対象IEバージョン情報が無い場合、サポート期限内としておく
                if (lib == null)
                {
                    // The installed IE major version lies outside every range defined for this OS,
                    // so no limit applies.
                    NcLogger.Trace(mb, "インストールされているIEのバージョンに関する定義がみつからないのでサポート期限内とする");
                    return true;

                }

                NcLogger.Information(mb, "OS_Version={0}.{1}, IE_Version={2}, SupportLimitDate={3}", currentOsClassification.MajorVersion, currentOsClassification.MinorVersion, verIE.Major, lib.SupportLimitDate);

                //サポート期限確認
                if (DateTime.Now.ToString("yyyyMMdd").CompareTo(lib.SupportLimitDate) > 0)
                {
                    //サポート期限締め切られていたら
                    NcLogger.Information(mb, "このOSでこのIEはサポート期限切れです");
                    // Same yyyyMMdd string comparison as the version-list limits: any date after
                    // SupportLimitDate counts as expired, and the limit day itself still counts as
                    // supported.
                    return false;
                }

                ret = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                NcLogger.Warning(mb, "IEのサポート期限チェック中にエラーが発生しましたがサポート期限内として処理を続行します。{0}", ex.Message);
                // Any exception, including a version string that versionEx cannot handle, is
                // logged and counted as within support, so the IE check can go on.
                ret = true;
            }

            return ret;

        }

        /// <summary>
        /// 最新バージョンのIEかどうかを診断するかをポリシーから取得する
        /// </summary>
        /// <returns>true=診断する、false=診断しない</returns>
        private bool isCheckIeNewestVersion()
        {
            // Reads a boolean policy value. Any exception while reading becomes false, which turns
            // the support-date check off.
            var mb = MethodBase.GetCurrentMethod();
            try
            {
                bool ret = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_IE_CheckNewestVersion");
                NcLogger.Trace(mb, "最新バージョンのIEかどうかを診断するポリシーキーの値 = {0}", ret);
                return ret;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                NcLogger.Warning(mb, "最新バージョンのIEかどうかを診断するポリシーキーの読み込みに失敗しました。{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// IEオートコンプリートの診断を行う
        /// </summary>
        /// <returns>IEオートコンプリート診断結果</returns>
        private DetailWebBrowserItem IEAutoComplete()
        {
            // Judges the two autocomplete settings from the inventory. The -1 state (no setting
            // present) is treated like enabled saving, and the display value always shows both
            // settings whatever the verdict.
            var item = new DetailWebBrowserItem();

            // フォームに入力したアドレス候補を保存する(-1:設定は無い(Default)、0:チェック無し、1:チェック有り)
            int saveUserAndPassword = invSwSet.WebBrowser.IE.AutoComplete.SaveUserAndPassword;
            // The default state (-1) is reported with SEC-2614 whatever the policy value is.
            if (saveUserAndPassword == -1)
            {
                item.resultcode = "SEC-2614";	// フォームに入力したアドレス候補を保存する is "ないこと"
            }
            else if (saveUserAndPassword == 1)
            {
                // When saving is on, a policy value of 1 reports SEC-2614. Otherwise a
                // prompt-for-password setting of 1 reports SEC-2615. A stored value of 0, or other
                // values, leaves the code empty and the item passes.
                if (BzManagePolicy.GetPolicyValueAsInt("SE_SW_WEB_IE_AutoComplete") == 1)
                {
                    item.resultcode = "SEC-2614";	// フォームに入力したアドレス候補を保存する
                }
                else if (invSwSet.WebBrowser.IE.AutoComplete.AskPassword == 1)
                {
                    item.resultcode = "SEC-2615";	// フォームに入力したアドレス候補を保存するか確認する
                }
            }

            item.Name = "SE_SW_WEB_IE_AutoComplete";

            // An empty result code means the item passes with code 0 and no explanation. Otherwise
            // the code comes from the alert setting of the autocomplete rule.
            if (String.IsNullOrEmpty(item.resultcode))
            {
                item.code = 0;
            }
            else
            {
                item.code = this.GetCode(item.resultcode, BzManagePolicy.GetAlert("SE_SW_WEB_IE_AutoComplete"));
                item.explanation = this.GetMessage(item.resultcode);
            }

            // Each setting is turned into a label through GetValueString(int), where 1, 0 and -1
            // give three fixed messages and anything else gives an empty string. The two labels
            // are joined with a comma.
            string target1 = GetMessage("SEC-6164", GetValueString(invSwSet.WebBrowser.IE.AutoComplete.SaveUserAndPassword));
            string target2 = GetMessage("SEC-6165", GetValueString(invSwSet.WebBrowser.IE.AutoComplete.AskPassword));
            item.value = target1 + "," + target2;

            item.productName = productNameIE;

            return item;
        }

        /// <summary>
        /// IEオートコンプリート保存状態の診断を行う
        /// </summary>
        /// <returns>IEオートコンプリート保存状態診断結果</returns>
        private DetailWebBrowserItem IEAutoCompleteSaveState()
        {
            // Any stored autocomplete entry triggers SEC-2619. The count is passed into the
            // explanation, for example 5 entries give a message formatted with 5.
            var item = new DetailWebBrowserItem();

            int iAutoCompleteSaveCount = invSwSet.WebBrowser.IE.AutoCompleteSaveCount;
            if (iAutoCompleteSaveCount > 0)
            {
                // IEのオートコンプリート情報が残っている
                item.resultcode = "SEC-2619";
                item.code = this.GetCode(item.resultcode, BzManagePolicy.GetAlert("SE_SW_WEB_IE_AutoCompleteSaveState"));
                item.explanation = this.GetMessage(item.resultcode, new Object[] { iAutoCompleteSaveCount });
            }
            else
            {
                //IEのオートコンプリートは残っていない
                item.code = 0;
            }

            // The count is shown as the value whether it is 0 or not, so a passing item still
            // states how many entries were found.
            item.value = this.GetMessage("SEC-6166", iAutoCompleteSaveCount.ToString());
            item.Name = "SE_SW_WEB_IE_AutoCompleteSaveState";
            item.productName = productNameIE;

            return item;
        }

        /// <summary>
        /// IE認証保存状態一覧の診断を行う
        /// </summary>
        /// <param name="data">Internet Explorer診断結果</param>
        private void CheckIEWebAuthSaveState(DetailWebBrowserType data)
        {
            // Appends exactly one item to data. When stored credentials exist, it also copies
            // every entry of the inventory list into data.WebAuthSaveStateList so they can be
            // shown.
            DetailWebBrowserItem item = new DetailWebBrowserItem();

            // Reading Count assumes the inventory list object exists. An empty list passes with
            // code 0.
            int iWebAuthSaveStateCount = invSwSet.WebBrowser.IE.WebAuthSaveStateList.Count;
            if (iWebAuthSaveStateCount > 0)
            {
                // IEの認証保存 情報が残っている
                item.resultcode = "SEC-2620";
                item.code = this.GetCode(item.resultcode, BzManagePolicy.GetAlert("SE_SW_WEB_IE_WebAuthSaveState"));
                item.explanation = this.GetMessage(item.resultcode, new Object[] { iWebAuthSaveStateCount });

                // The entries are added, not replaced, so calling this twice on the same result
                // would list them twice.
                foreach (var webAuthSaveState in invSwSet.WebBrowser.IE.WebAuthSaveStateList)
                {
                    data.WebAuthSaveStateList.Add(webAuthSaveState);
                }
            }
            else
            {
                //IEの認証保存 は残っていない
                item.code = 0;
            }

            item.value = this.GetMessage("SEC-6166", iWebAuthSaveStateCount.ToString());
            item.Name = "SE_SW_WEB_IE_WebAuthSaveState";
            item.productName = productNameIE;

            data.item.Add(item);
        }
        
        /// <summary>
        /// 数値/bool型のポリシールール設定値を描画用の文字列にして返す
        /// (実キーあり)
        /// </summary>
        /// <param name="key">ポリシールールの実キー</param>
        /// <param name="value">ポリシールール設定値</param>
        /// <returns>描画用の文字列</returns>
        private string GetValueString(string key, object value)
        {
            // Turns an inventory or policy value into display text. int values go through the
            // rule's display names for the key, bool values through two fixed messages, strings
            // pass through unchanged, and null or any other type gives an empty string.
            string result = "";

            if (value != null)
            {
                // Types are matched exactly with GetType(), so boxed long, short or nullable
                // wrappers fall through to the empty string.
                if (value.GetType() == typeof(int))
                {
                    //数値文字列
                    result = PolicyRuleDefine.GetRuleDisplayName(key, (int)value, MessageCulture);
                }
                else if (value.GetType() == typeof(uint))
                {
                    //ポリシーの読み込みでuint型が返ってきた場合はキャスト処理
                    int intValue = int.Parse(value.ToString());
                    // int.Parse on the decimal text of a uint throws OverflowException for values
                    // above Int32.MaxValue. That exception leaves this method and reaches
                    // whichever caller's catch is nearest.
                    result = PolicyRuleDefine.GetRuleDisplayName(key, intValue, MessageCulture);
                }
                else if (value.GetType() == typeof(bool))
                {
                    //True/False文字列（仕様より。）
                    if ((bool)value == true)
                    {
                        result = GetMessage("SEC-6167");
                    }
                    else
                    {
                        result = GetMessage("SEC-6168");
                    }
                }
                else if (value.GetType() == typeof(string))
                {
                    // Strings are returned unchanged. That is why passing text that was already
                    // formatted back through this method gives the same text.
                    result = value.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// 数値型のポリシールール設定値を描画用の文字列にして返す
        /// (実キーなし)
        /// </summary>
        /// <param name="value">ポリシールール設定値</param>
        /// <returns>描画用の文字列</returns>
        private string GetValueString(int value)
        {
            // Used for the tri-state inventory flags: 1, 0 and -1 map to three localized labels.
            // Any other number, for example 2, gives an empty string instead of an error.
            string result = "";
            switch (value)
            {
                case 1://1(有効)の場合
                    result = GetMessage("SEC-6167");
                    break;
                case 0://0(無効)の場合
                    result = GetMessage("SEC-6168");
                    break;
                case -1://-1(存在しない)の場合
                    result = GetMessage("SEC-6169");
                    break;
                default://どれでもない
                    result = "";
                    break;
            }
            return result;
        }

        /// <summary>
        /// IE残りの診断
        /// </summary>
        /// <param name="data">Internet Explorer診断結果</param>
        /// <param name="compData">inv情報</param>
        private void CheckDetailSettingIE(ref DetailWebBrowserType data, Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.IE compData)
        {
            ////診断OKメッセージ
            string msgOK = "";
            ////診断しくじったメッセージ
            string msgNG = "SEC-2618";

            // The Version constructor needs at least major.minor and only digits. An empty or
            // single-part string, for example "11", throws, and that exception ends the whole
            // browser check with the exception error item.
            var ietemp = new Version(compData.Version);

            // パフォーマンス
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_EnableHTTP1_1", compData.EnableHTTP1_1, msgOK, msgNG, productNameIE);
            // Each rule below runs only for the IE major versions, and on some rules the OS
            // versions, where that setting exists. Each call still adds an item only when the
            // rule's own policy key is valid.
            if (ietemp.Major >= 11 && OsInformation.IsWindows10orLater())
            {
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_EnableHTTP2", compData.EnableHTTP2, msgOK, msgNG, productNameIE);
            }
            // Limited to IE 11 on Windows 8.1 exactly, since IsWindows8_1only tests for OS 6.3
            // only.
            if (ietemp.Major == 11 && IsWindows8_1only())
            {
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_EnableSPDY3_0", compData.EnableSPDY3_0, msgOK, msgNG, productNameIE);
            }
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_ProxyHttp1_1", compData.ProxyHttp1_1, msgOK, msgNG, productNameIE);

            // 検索
            if (ietemp.Major == 7 || ietemp.Major == 8)
            {
                // Reached only for IE 7 and 8. For IE 9 and later the rule is skipped even when
                // its policy key is enabled.
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_AutoSearch", compData.AutoSearch, msgOK, msgNG, productNameIE);
            }

            // 詳細設定

            if (ietemp.Major >= 8)
            {
                // Rules below with a lower bound apply from that major version up. Rules with
                // equality tests apply only to those exact versions.
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_DOMStorage", compData.DOMStorage, msgOK, msgNG, productNameIE);
            }
            // トラッキング拒否要求を有効にする
            if (ietemp.Major >= 10)
            {
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_DoNotTrack", compData.DoNotTrack, msgOK, msgNG, productNameIE);
            }
            // Rules without a version condition run for every IE version that passed the earlier
            // checks.
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_WarnOnPostRedirect", compData.WarnOnPostRedirect, msgOK, msgNG, productNameIE);
            if (ietemp.Major == 7)
            {
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_PhishingFilter", compData.PhishingFilter, msgOK, msgNG, productNameIE);
            }
            if (ietemp.Major >= 8)
            {
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_SmartScreenFilter", compData.SmartScreenFilter, msgOK, msgNG, productNameIE);
            }
            // Message codes are shared: every detail rule uses an empty OK code and the same NG
            // code, so items differ only by Name, value and policy.
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_UseSSL2", compData.UseSSL2, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_UseSSL3", compData.UseSSL3, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_UseTLS1", compData.UseTLS1, msgOK, msgNG, productNameIE);
            // TLS 1.1 and 1.2 need both IE 8 or later and OS 6.1 or later, as decided by
            // IsWindow7OrLater.
            if (ietemp.Major >= 8 && IsWindow7OrLater())
            {
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_UseTLS1_1", compData.UseTLS1_1, msgOK, msgNG, productNameIE);
            }
            if (ietemp.Major >= 8 && IsWindow7OrLater())
            {
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_UseTLS1_2", compData.UseTLS1_2, msgOK, msgNG, productNameIE);
            }
            if (ietemp.Major == 8 || ietemp.Major == 9)
            {
                // Reached only for IE 8 and 9.
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_MemoryProtect", compData.MemoryProtect, msgOK, msgNG, productNameIE);
            }

            // These rules have no version or OS condition; each still depends on its own policy
            // key being valid.
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_CertificateRevocation", compData.CertificateRevocation, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_CheckExeSignatures", compData.CheckExeSignatures, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_XMLHTTP", compData.XMLHTTP, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_ClearTemporaryFolder", compData.ClearTemporaryFolder, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_LocalCDUnlock", compData.LocalCDUnlock, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_LocalFileUnlock", compData.LocalFileUnlock, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_DisableCachingOfSSLPages", compData.DisableCachingOfSSLPages, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_RunInvalidSignatures", compData.RunInvalidSignatures, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_WarnonBadCertRecving", compData.WarnonBadCertRecving, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_EnableNegotiate", compData.EnableNegotiate, msgOK, msgNG, productNameIE);
            // IE 詳細設定 ユーザーが証明書の選択を行うかどうか設定
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_ConfirmCertificationCancel", compData.ConfirmCertificationCancel, msgOK, msgNG, productNameIE);
            ComparePolicyRule(ref data, "SE_SW_WEB_IE_WarnonZoneCrossing", compData.WarnonZoneCrossing, msgOK, msgNG, productNameIE);
            // Applies from IE 9 up.
            if (ietemp.Major >= 9)
            {
                // 混在コンテンツを含むページを表示する時、混在コンテンツの画像をブロックする
                ComparePolicyRule(ref data, "SE_SW_WEB_IE_MixedContentBlockImages", compData.MixedContentBlockImages, msgOK, msgNG, productNameIE);
            }
        }

        /// <summary>
        /// IE残りの診断用
        /// Win7以上かどうか判定
        /// </summary>
        /// <returns></returns>
        private bool IsWindow7OrLater()
        {
            // && binds tighter than ||, so this reads major > 6, or major 6 with minor of at least
            // 1. For example, 6.0 gives false, while 6.1 and 10.0 give true. It reads inventryXml,
            // which only Execute sets.
            return (inventryXml.CommonInventry.OsMajorVersion > 6)
                || (inventryXml.CommonInventry.OsMajorVersion == 6) && (inventryXml.CommonInventry.OsMinorVersion >= 1);
        }

        /// <summary>
        /// IE残りの診断用
        /// </summary>
        /// <returns></returns>
        private bool IsWindows8_1only()
        {
            // True only for OS version 6.3; 6.2 and 10.0 both give false.
            return inventryXml.CommonInventry.OsMajorVersion == 6 && inventryXml.CommonInventry.OsMinorVersion == 3;
        }

        /// <summary>
        /// WEBブラウザ診断(Firefox)
        /// </summary>
        /// <returns>Firefox診断結果</returns>
        private DetailWebBrowserType CheckWebBrowserFirefox()
        {
            // 戻り値
            var item = new DetailWebBrowserType();

            // 中間格納用
            var detailItem = new DetailWebBrowserItem();
            // 存在チェック
            if (!invSwSet.WebBrowser.Firefox.Installed)
            {
                // A missing Firefox install gets SEC-2701 and skips the version, support and
                // profile checks below.
                detailItem.resultcode = "SEC-2701";
            }

            // The inventory version is copied even when Firefox is absent, so its value decides
            // whether Firefox shows up in the version summary.
            item.Version = invSwSet.WebBrowser.Firefox.Version;
            if (String.IsNullOrEmpty(detailItem.resultcode))
            {
                // バージョンの診断
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Firefoxバージョンの診断開始", new object[0]);
                // ポリシー情報取得
                // 精査バージョン
                var checkVersion = versionEx(item.Version, '.');
                // As for IE, the true list names the versions shown in the policy text and the
                // false list is matched against the installed version inside checkVersion.
                List<BzMPDicFirefoxInfo> nameObj = BzManagePolicyDic.GetDicFirefoxInfo(true);
                List<BzMPDicFirefoxInfo> verObj = BzManagePolicyDic.GetDicFirefoxInfo(false);
                // ポリシー情報取得
                SecItemData temp = new SecItemData();
                bool bDefault = false;
                // A null result means the installed version does not satisfy the Firefox version
                // policy. bDefault picks the unbounded default limit instead of the entry's
                // SupportLimitDate.
                var ltVer = this.checkVersion(checkVersion, nameObj, verObj, ref temp, ref bDefault, "SE_SW_WEB_FF_FirefoxInfoMajorVersionCheck", KEY_VERSION_CHECK_FIREFOX);
                // バージョンチェック
                if (ltVer != null)
                {
                    // 診断OKの場合は、サポート期限診断へ
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限の診断開始", new object[0]);

                    if (!bDefault)
                    {
                        // 指定されたバージョンの場合、先に登録したポリシー情報のバージョンでサポート期限診断
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "リストに含まれるバージョンです 期限={0}", ltVer.SupportLimitDate);
                        // yyyyMMdd strings compare in date order; for example "20240301" against a
                        // limit of "20240229" marks SEC-2702.
                        if (DateTime.Now.ToString("yyyyMMdd").CompareTo(ltVer.SupportLimitDate) > 0)
                        {
                            // サポート期限締め切られていたら
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限切れです", new object[0]);
                            detailItem.resultcode = "SEC-2702";
                        }
                    }
                    else
                    {
                        // 指定されていないバージョンの場合、デフォルト設定でサポート期限診断
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "リストに含まれないバージョンです 期限={0}", "99999999");
                        // No eight-digit date string sorts after "99999999", so this branch never
                        // marks SEC-2702.
                        if (DateTime.Now.ToString("yyyyMMdd").CompareTo("99999999") > 0)
                        {
                            // サポート期限締め切られていたら
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限切れです", new object[0]);
                            detailItem.resultcode = "SEC-2702";
                        }
                    }
                }

                // バージョンチェックエラー
                if (ltVer == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "Firefox管理者が指定したバージョンがインストールされていません", new object[0]);
                    // Unlike the IE path, every name entry is listed here with no Visible filter,
                    // joined with "/", and the value shown is the raw installed version.
                    detailItem.resultcode = "SEC-2103";
                    // 管理者が指定したバージョンポリシーの作成
                    string policy = "";
                    foreach (BzMPDicFirefoxInfo obj in nameObj)
                    {
                        policy += string.IsNullOrEmpty(policy) ? obj.Version : "/" + obj.Version;
                    }
                    detailItem.value = item.Version;
                    detailItem.policy = policy;
                }
                else
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "Firefox管理者が指定したバージョンがインストールされています", new object[0]);
                }
            }

            // Firefoxがプロファイルが残っていない場合
            if (String.IsNullOrEmpty(detailItem.resultcode) && !invSwSet.WebBrowser.Firefox.Profiles)
            {
                // The profile test runs only when installation and version passed, so a missing
                // profile never hides a version or support code.
                detailItem.resultcode = "SEC-2710";
            }

            // ポリシーで指定しているバージョンと一致していない場合はその他の項目はチェックしない
            if (!String.IsNullOrEmpty(detailItem.resultcode))
            {
                // The severity of any early-stop code comes from the alert of the top-level
                // Firefox check, and the result holds only this single item.
                detailItem.code = GetCode(detailItem.resultcode, BzManagePolicy.GetAlert("SE_SW_WEB_FF_Check"));
                detailItem.explanation = GetMessage(detailItem.resultcode);
                detailItem.productName = productNameFirefox;

                item.item.Add(detailItem);
                return item;
            }

            // 診断OKの場合は、その他のポリシー情報を参照し診断を行う
            // プロキシはバージョンによらずすべての項目を参照する
            if (BzManagePolicy.IsValid("SE_SW_WEB_FF_CheckProxy"))
            {
                // プロキシ判定処理
                CheckProxy(ref item, invSwSet.WebBrowser.Firefox.Proxy, BzManagePolicy.GetAlert("SE_SW_WEB_FF_CheckProxy"), "", "SEC-2704", productNameFirefox);
            }

            // 残りの詳細項目診断
            CheckDetailSettingFF(ref item, invSwSet.WebBrowser.Firefox);

            // The proxy check runs before the detail rules, so proxy items come first in the
            // Firefox list.
            return item;
        }

        /// <summary>
        /// Firefox残りの診断
        /// </summary>
        /// <param name="data">Firefox診断結果</param>
        /// <param name="compData">inv情報</param>
        private void CheckDetailSettingFF(ref DetailWebBrowserType data, Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.Firefox compData)
        {

            // Adds items for saved passwords, SSL 3 (only up to version 38), TLS, the personal
            // certificate rule and optionally saved credentials. When the inventory says the TLS
            // setting could not be identified, the SSL and TLS items are forced to warnings.
            var mb = MethodBase.GetCurrentMethod();

            // Uses the empty OK code, so a match gives code 0, and a mismatch gives SEC-2705 with
            // its severity taken from the rule's alert.
            ComparePolicyRule(ref data, "SE_SW_WEB_FF_SavePassword", compData.SavePassword, "", "SEC-2705", productNameFirefox);


            // バージョン情報を取得
            // 1.バージョン情報が38以下の場合、SSLv3診断を行う  
            // 2.UseTLSUnidentifiedが有効の場合、不明な値として固定で警告表示を行う

            bool bUseTLSUnidentified = compData.UseTLSUnidentified;
            NcLogger.Information(mb, "CheckDetailSettingFF() Firefox:{0}, UseTLSUnidentified:{1}", data.Version, compData.UseTLSUnidentified);
            // An empty version skips only the SSL 3 decision. The TLS and later rules still run
            // below.
            if (string.IsNullOrEmpty(data.Version))
            {
                NcLogger.Error(mb, "CheckDetailSettingFF() Firefox:バージョン情報がありません.");
            }
            else
            {
                // Only the part before the first dot is parsed. For example, "38.0.5" gives 38 and
                // runs the SSL 3 check, "39.0" skips it, and "abc.1" fails TryParse and only logs.
                var ver = data.Version.Split(new char[] { '.' });
                int nVersion = 0;
                //バージョンが数値の場合は判定するが、数値以外の場合は判定をしない。
                if (int.TryParse(ver[0], out nVersion))
                {
                    //指定されたバージョンが38以下
                    if (38 >= nVersion)
                    {
                        NcLogger.Information(mb, "CheckDetailSettingFF() Firefoxのバージョンが38以下({0})のため、SSLの診断を行います.", nVersion);
                        if (bUseTLSUnidentified)
                        {
                            var policy = string.Empty;
                            // isPolicyCompare is called only for its out parameter, so the item
                            // can show the policy value next to the unknown-value label. The
                            // comparison result is not used.
                            isPolicyCompare(compData.UseSSL3, "SE_SW_WEB_FF_UseSSL3", out policy);
                            var detailItem = new DetailWebBrowserItem();
                            // Because the code is fixed at 3 rather than derived through GetCode,
                            // the rule's alert setting has no effect here. As 3 is at least 2, the
                            // item also counts toward the summary's warning tally.
                            detailItem.code = 3;        //常にWarning
                            detailItem.resultcode = "SEC-2706";
                            detailItem.explanation = GetMessage("SEC-2706");
                            detailItem.value = GetMessage("SEC-6439");    //値に"不明な値"を表示するメッセージ文言を追加
                            detailItem.policy = policy;
                            detailItem.productName = productNameFirefox;
                            data.item.Add(detailItem);
                        }
                        else
                        {
                            // With an identified TLS setting, the normal comparison runs. It adds
                            // an item only when the SSL 3 policy key is valid.
                            ComparePolicyRule(ref data, "SE_SW_WEB_FF_UseSSL3", compData.UseSSL3, "", "SEC-2706", productNameFirefox);
                        }
                    }
                    else
                    {
                        NcLogger.Information(mb, "CheckDetailSettingFF() Firefoxのバージョンが39以上({0})のため、SSLの診断を行いません.", nVersion);
                    }
                }
                else
                {
                    NcLogger.Error(mb, "CheckDetailSettingFF() Firefoxのバージョン({0})が不正なため、SSLの診断を行いません.", ver[0]);
                }
            }
            // The same unidentified flag controls the TLS item whatever the version, so this block
            // runs even when the version text is empty or not numeric.
            if (bUseTLSUnidentified)
            {
                var policy = string.Empty;
                isPolicyCompare(compData.UseTLS, "SE_SW_WEB_FF_UseTLS", out policy);
                var detailItem = new DetailWebBrowserItem();
                detailItem.code = 3;        //常にWarning
                detailItem.resultcode = "SEC-2707";
                detailItem.explanation = GetMessage("SEC-2707");
                detailItem.value = GetMessage("SEC-6439");    //値に"不明な値"を表示するメッセージ文言を追加
                detailItem.policy = policy;
                detailItem.productName = productNameFirefox;
                data.item.Add(detailItem);
            }
            else
            {
                // The normal path depends on the TLS policy key being valid, while the
                // forced-warning path above adds its item regardless of that key.
                ComparePolicyRule(ref data, "SE_SW_WEB_FF_UseTLS", compData.UseTLS, "", "SEC-2707", productNameFirefox);
            }

            ComparePolicyRule(ref data, "SE_SW_WEB_FF_PersonalCert", compData.PersonalCert, "", "SEC-2708", productNameFirefox);

            // 認証保存情報
            if (BzManagePolicy.IsValid("SE_SW_WEB_FF_SavePasswordState"))
            {
                var detailItem = new DetailWebBrowserItem();
                detailItem.Name = "SE_SW_WEB_FF_SavePasswordState";
                // Any saved credential count above 0 reports SEC-2709. A count of 0 leaves code at
                // its default and no explanation.
                detailItem.resultcode = compData.WebAuthSaveCount > 0 ? "SEC-2709" : "";
                if (!string.IsNullOrEmpty(detailItem.resultcode))
                {
                    detailItem.code = this.GetCode(detailItem.resultcode, BzManagePolicy.GetAlert("SE_SW_WEB_FF_SavePasswordState"));
                    detailItem.explanation = this.GetMessage(detailItem.resultcode);
                }
                // The count is shown through the same count message used for IE, for example 3
                // saved entries give that message formatted with 3.
                detailItem.value = this.GetMessage("SEC-6166", compData.WebAuthSaveCount);
                detailItem.productName = productNameFirefox;
                data.item.Add(detailItem);
            }
        }

        /// <summary>
        /// WEBブラウザ診断(Microsoft Edge(Legacy))
        /// </summary>
        /// <returns>Microsoft Edge(Legacy)診断結果</returns>
        private DetailWebBrowserType CheckWebBrowserEdge()
        {
            // Flow matches the IE and Firefox checks: installation, then version and support
            // limits, then detail rules only when no code was set.
            var item = new DetailWebBrowserType();    // 戻り値
            var detailItem = new DetailWebBrowserItem();    // 中間格納用

            // 存在チェック
            if (!invSwSet.WebBrowser.Edge.Installed)
            {
                // An absent Legacy Edge gets SEC-2711 straight away.
                detailItem.resultcode = "SEC-2711";
            }
            else if (invSwSet.WebBrowser.ChromiumEdge != null
                     && invSwSet.WebBrowser.ChromiumEdge.Installed
                     && invSwSet.WebBrowser.ChromiumEdge.Allowsxs == 0)
            {
                // An installed Chromium Edge whose Allowsxs value is 0 also reports SEC-2711, even
                // when Legacy Edge itself is installed.
                detailItem.resultcode = "SEC-2711";
            }
            // The version is copied in every case, including the two SEC-2711 cases above.
            item.Version = invSwSet.WebBrowser.Edge.Version;

            if (String.IsNullOrEmpty(detailItem.resultcode))
            {
                //バージョンの診断
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Edgeバージョンの診断開始", new object[0]);
                //ポリシー情報取得
                //精査バージョン
                var checkVersion = versionEx(item.Version, '.');
                List<BzMPDicEdgeInfo> nameObj = BzManagePolicyDic.GetDicEdgeInfo(true);
                List<BzMPDicEdgeInfo> verObj = BzManagePolicyDic.GetDicEdgeInfo(false);
                //ポリシー情報取得
                SecItemData temp = new SecItemData();
                bool bDefault = false;
                // A null result means the installed version fails the Edge version policy.
                // bDefault picks the unbounded default limit as in the other browsers.
                var ltVer = this.checkVersion(checkVersion, nameObj, verObj, ref temp, ref bDefault, "SE_SW_WEB_ME_MicrosoftEdgeInfoMajorVersionCheck", KEY_VERSION_CHECK_EDGE);

                //バージョンチェック
                if (ltVer != null)
                {
                    //診断OKの場合は、サポート期限診断へ
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限の診断開始", new object[0]);

                    if (!bDefault)
                    {
                        //指定されたバージョンの場合、先に登録したポリシー情報のバージョンでサポート期限診断
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "リストに含まれるバージョンです 期限={0}", ltVer.SupportLimitDate);
                        if (DateTime.Now.ToString("yyyyMMdd").CompareTo(ltVer.SupportLimitDate) > 0)
                        {
                            //サポート期限締め切られていたら
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限切れです", new object[0]);
                            // Dates compare as yyyyMMdd strings, so a limit of "20230101" and
                            // today "20230102" give SEC-2713.
                            detailItem.resultcode = "SEC-2713";
                        }
                    }
                    else
                    {
                        //指定されていないバージョンの場合、デフォルト設定でサポート期限診断
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "リストに含まれないバージョンです 期限={0}", "99999999");
                        if (DateTime.Now.ToString("yyyyMMdd").CompareTo("99999999") > 0)
                        {
                            //サポート期限締め切られていたら
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "サポート期限切れです", new object[0]);
                            detailItem.resultcode = "SEC-2713";
                        }
                    }
                }

                //バージョンチェックエラー
                if (ltVer == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "Edge管理者が指定したバージョンがインストールされていません", new object[0]);
                    // All name entries are joined with "/" as the policy text, and the raw
                    // installed version is shown as the value.
                    detailItem.resultcode = "SEC-2103";
                    //管理者が指定したバージョンポリシーの作成
                    string policy = "";
                    foreach (BzMPDicEdgeInfo obj in nameObj)
                    {
                        policy += string.IsNullOrEmpty(policy) ? obj.Version : "/" + obj.Version;
                    }
                    detailItem.value = item.Version;
                    detailItem.policy = policy;
                }
                else
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "Edge管理者が指定したバージョンがインストールされています", new object[0]);
                }
            }


            //ポリシーで指定しているバージョンと一致していない場合はその他の項目はチェックしない
            if (!String.IsNullOrEmpty(detailItem.resultcode))
            {
                // The severity for any early stop comes from the alert setting of the Legacy Edge
                // check, and no detail rule runs.
                detailItem.code = GetCode(detailItem.resultcode, BzManagePolicy.GetAlert("SE_SW_WEB_ME_Check"));
                detailItem.explanation = GetMessage(detailItem.resultcode);

                detailItem.productName = productNameEdgeLegacy;

                item.item.Add(detailItem);
                return item;
            }

            //診断OKの場合は、その他のポリシー情報を参照し診断を行う
            //残りの詳細項目診断
            this.CheckDetailSettingEdge(ref item, invSwSet.WebBrowser.Edge);

            return item;
        }

        /// <summary>
        /// Edge残りの診断
        /// </summary>
        /// <param name="data">Microsoft Edge(Legacy)診断結果</param>
        /// <param name="compData">inv情報</param>
        private void CheckDetailSettingEdge(ref DetailWebBrowserType data, Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.Edge compData)
        {
            // Each of the five rules adds an item only when its key is valid. An empty OK code
            // means a match gives code 0, while each mismatch has its own NG code.
            ComparePolicyRule(ref data, "SE_SW_WEB_ME_UseFlashPlayer", compData.UseFlashPlayer, "", "SEC-2714", productNameEdgeLegacy);
            ComparePolicyRule(ref data, "SE_SW_WEB_ME_SavePassword", compData.SavePassword, "", "SEC-2715", productNameEdgeLegacy);
            ComparePolicyRule(ref data, "SE_SW_WEB_ME_SaveFormInput", compData.SaveFormInput, "", "SEC-2716", productNameEdgeLegacy);
            ComparePolicyRule(ref data, "SE_SW_WEB_ME_SendTrackingDeniedReports", compData.SendTrackingDeniedReports, "", "SEC-2717", productNameEdgeLegacy);
            ComparePolicyRule(ref data, "SE_SW_WEB_ME_ProtectBySmartScreen", compData.ProtectBySmartScreen, "", "SEC-2718", productNameEdgeLegacy);
        }

        /// <summary>
        /// WEBブラウザ診断(Chromium Edge)
        /// </summary>
        /// <returns>Microsoft Edge(Chromium)診断結果</returns>
        private DetailWebBrowserType CheckWebBrowserChromiumEdge()
        {
            var item = new DetailWebBrowserType();    // 戻り値
            // Unlike the other browsers, a null ChromiumEdge object is allowed here and treated
            // like an uninstalled browser.
            if (invSwSet.WebBrowser.ChromiumEdge == null || invSwSet.WebBrowser.ChromiumEdge.Installed == false)
            {
                // 無い場合は管理者が指定したバージョンがインストールされていません
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edgeはインストールされていません");
                // The three-argument overload leaves name, value and policy null and takes the
                // severity from the Chromium Edge check's alert.
                item.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_Check", "SEC-2731", productNameEdgeNew));
                return item;
            }
            //バージョンの診断
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "Chromium Edgeバージョンの診断開始", new object[0]);

            // The policy lists are read outside the try, so failures there propagate, while only a
            // FormatException inside is caught.
            item.Version = invSwSet.WebBrowser.ChromiumEdge.Version;
            List<BzMPDicChromiumEdgeInfo> nameObj = BzManagePolicyDic.GetDicChromiumEdgeInfo(true);
            List<BzMPDicChromiumEdgeInfo> verObj = BzManagePolicyDic.GetDicChromiumEdgeInfo(false);

            // ポリシー情報の取得
            try
            {
                // Only version conversion and matching are in the try. Unlike IE, Firefox and
                // Legacy Edge, this path does no support-limit date comparison; a non-null entry
                // simply passes.
                Version checkVersion = versionEx(item.Version, '.');
                SecItemData temp = new SecItemData();
                bool bDefault = false;
                var ltVer = this.checkVersion(checkVersion, nameObj, verObj, ref temp, ref bDefault, "SE_SW_WEB_CE_MicrosoftEdgeInfoMajorVersionCheck", KEY_VERSION_CHECK_CHROME_EDGE);

                if (ltVer == null)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edgeは管理者が指定したバージョンがインストールされていません");
                    // バージョンチェックエラー
                    string policy = "";
                    foreach (BzMPDicChromiumEdgeInfo obj in nameObj)
                    {
                        policy += string.IsNullOrEmpty(policy) ? obj.Version : "/" + obj.Version;
                    }
                    // The item has a null name, the Chromium Edge check as its alert key,
                    // SEC-2103, the installed version as value and all name entries joined with
                    // "/" as policy.
                    item.item.Add(this.CreateDetailWebBrowserItem(null, "SE_SW_WEB_CE_Check", "SEC-2103", item.Version, policy, productNameEdgeNew));
                    return item;
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edgeは管理者が指定したバージョンがインストールされています");
                }
            }
            catch (FormatException)
            {
                // core_dbのバージョン情報が間違っている場合の処理。通常ありえない。
                // バージョン変換でエラーが発生したら処理終了する。
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edgeのバージョンに数字以外が含まれています");
                // A malformed version string is reported with the same SEC-2731 code used for an
                // uninstalled browser.
                item.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_Check", "SEC-2731", productNameEdgeNew));
                return item;
            }

            // The preference checks need at least one profile. Each of the six helpers returns
            // early when its own policy key is off, so a run can add anything from zero to six
            // items.
            if (invSwSet.WebBrowser.ChromiumEdge.Preferences != null && 0 < invSwSet.WebBrowser.ChromiumEdge.Preferences.Count)
            {
                this.CheckWebBrowserChromiumEdgeSyncRequested(item);
                this.CheckWebBrowserChromiumEdgePasswordManagerEnabled(item);
                this.CheckWebBrowserChromiumEdgeTrackingPrevention(item);
                this.CheckWebBrowserChromiumEdgeConfigureDoNotTrack(item);
                this.CheckWebBrowserChromiumEdgeSmartScreenEnabled(item);
                this.CheckWebBrowserChromiumEdgeSmartScreenPuaEnabled(item);
            }
            else
            {
                // 使用していない
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edgeは使用されていません");
                // Installed but with no profile data, a single SEC-2738 item is the whole Chromium
                // Edge result.
                item.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_Check", "SEC-2738", productNameEdgeNew));
                return item;
            }
            return item;
        }

        /// <summary>
        /// Chromium Edge残りの診断(Sync項目)
        /// </summary>
        /// <param name="data">Microsoft Edge(Chromium)診断結果</param>
        private void CheckWebBrowserChromiumEdgeSyncRequested(DetailWebBrowserType data)
        {
            // An explicit SyncDisabled value decides the result only when it reads false. A true
            // value, or no value, falls through to comparing every profile's SyncRequested with
            // the policy.
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_CE_Sync"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：同期を有効にする設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            // 資産管理で管理者が設定したSync情報取得
            bool policySyncRequested = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_CE_Sync");

            // SyncDisabled が存在すれば判定実施、存在しないならPreferences を判定
            bool local_value_SyncDisabled;
            if (false == string.IsNullOrEmpty(invSwSet.WebBrowser.ChromiumEdge.SyncDisabled))
            {
                local_value_SyncDisabled = StringUtil.ToBool(invSwSet.WebBrowser.ChromiumEdge.SyncDisabled);

                // For example, SyncDisabled "false" with the policy also false passes. With the
                // policy true it reports SEC-2732, showing the inventory value false against
                // policy true.
                if (local_value_SyncDisabled == false)
                {
                    if (local_value_SyncDisabled == policySyncRequested)
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：同期を有効にする設定は管理者が指定した設定と一致します");
                        resultMessageID = "";
                    }
                    else
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：同期を有効にする設定は管理者が指定した設定と異なります");
                        resultMessageID = "SEC-2732";
                    }
                    data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_Sync", "SE_SW_WEB_CE_Sync", resultMessageID, local_value_SyncDisabled, policySyncRequested, productNameEdgeNew));
                    return;
                }
            }

            // Preferences を判定
            resultMessageID = string.Empty;
            // The value shown starts as the policy value, so a full pass displays the policy value
            // on both sides.
            local_value_SyncDisabled = policySyncRequested;
            foreach (Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.PreferencesEdge _preferences in invSwSet.WebBrowser.ChromiumEdge.Preferences)
            {
                // The first profile that differs decides the result and supplies the value shown.
                // For example, policy true with profiles [true, false] reports SEC-2732 showing
                // false.
                if (_preferences.SyncRequested != policySyncRequested)
                {
                    resultMessageID = "SEC-2732";
                    local_value_SyncDisabled = _preferences.SyncRequested;
                    break;
                }
            }
            if (string.IsNullOrEmpty(resultMessageID))
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：同期を有効にする設定は管理者が指定した設定と一致します");
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：同期を有効にする設定は管理者が指定した設定と異なります");
            }
            // The bool overload turns both values into the enabled/disabled labels before the item
            // is built.
            data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_Sync", "SE_SW_WEB_CE_Sync", resultMessageID, local_value_SyncDisabled, policySyncRequested, productNameEdgeNew));
        }

        /// <summary>
        /// Chromium Edge残りの診断(パスワードの保存を促す)
        /// </summary>
        /// <param name="data">Microsoft Edge(Chromium)診断結果</param>
        private void CheckWebBrowserChromiumEdgePasswordManagerEnabled(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_CE_PasswordManager"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：パスワードの保存を提案設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            // 資産管理のポリシーを取得
            bool policyCredentialsEnableService = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_CE_PasswordManager");

            // Unlike the sync check, any explicit PasswordManagerEnabled value, true or false,
            // decides the result here. Profiles are only examined when that value is absent.
            bool local_value_PasswordManagerEnabled;
            // パスワードの保存を提案 設定値があればそれで判定する
            if (false == string.IsNullOrEmpty(invSwSet.WebBrowser.ChromiumEdge.PasswordManagerEnabled))
            {
                local_value_PasswordManagerEnabled = StringUtil.ToBool(invSwSet.WebBrowser.ChromiumEdge.PasswordManagerEnabled);

                if (local_value_PasswordManagerEnabled == policyCredentialsEnableService)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome：パスワードの保存を提案設定は管理者が指定した設定と一致します");
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome：パスワードの保存を提案設定は管理者が指定した設定と異なります");
                }

                // The result code is worked out inline: a match gives "" and code 0, a mismatch
                // gives SEC-2733 with severity from the password rule's alert.
                data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_PasswordManager", "SE_SW_WEB_CE_PasswordManager", (local_value_PasswordManagerEnabled == policyCredentialsEnableService) ? "" : "SEC-2733", local_value_PasswordManagerEnabled, policyCredentialsEnableService, productNameEdgeNew));
                return;
            }

            resultMessageID = string.Empty;
            // Starting from the policy value means that with every profile matching, the item
            // shows the policy value as both inventory and policy value.
            local_value_PasswordManagerEnabled = policyCredentialsEnableService;
            foreach (Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.PreferencesEdge _preferences in invSwSet.WebBrowser.ChromiumEdge.Preferences)
            {
                if (_preferences.CredentialsEnableService != policyCredentialsEnableService)
                {
                    resultMessageID = "SEC-2733";
                    local_value_PasswordManagerEnabled = _preferences.CredentialsEnableService;
                    break;
                }
            }
            if (string.IsNullOrEmpty(resultMessageID))
            {

                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：パスワードの保存を提案設定は管理者が指定した設定と一致します");
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：パスワードの保存を提案設定は管理者が指定した設定と異なります");
            }
            data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_PasswordManager", "SE_SW_WEB_CE_PasswordManager", resultMessageID, local_value_PasswordManagerEnabled, policyCredentialsEnableService, productNameEdgeNew));
        }

        /// <summary>
        /// Chromium Edge残りの診断(追跡防止)
        /// </summary>
        /// <param name="data">Microsoft Edge(Chromium)診断結果</param>
        private void CheckWebBrowserChromiumEdgeTrackingPrevention(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_CE_TrackingPrevention"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：追跡防止設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            // The policy value is kept both as raw text, for the explicit-setting comparison, and
            // as an int where text that does not parse becomes 0, for the profile comparison.
            string policy = BzManagePolicy.GetPolicyValue("SE_SW_WEB_CE_TrackingPrevention");
            int policyValue = NumberUtil.ToInt(policy, 0);
            // 追跡防止
            if (false == string.IsNullOrEmpty(invSwSet.WebBrowser.ChromiumEdge.TrackingPrevention))
            {
                // The policy variable is reused for the inventory's own value. Equality here is
                // exact string comparison, so "2" and " 2" would differ.
                policy = invSwSet.WebBrowser.ChromiumEdge.TrackingPrevention;
                if (policy.Equals(BzManagePolicy.GetPolicyValue("SE_SW_WEB_CE_TrackingPrevention")))
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：追跡防止設定は管理者が指定した設定と一致します");
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：追跡防止設定は管理者が指定した設定と異なります");
                }
                // Both sides are shown through the rule's display names. The inventory text goes
                // through NumberUtil.ToInt with default 0, so unparsable text is displayed as the
                // name for 0.
                data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_TrackingPrevention", "SE_SW_WEB_CE_TrackingPrevention", policy.Equals(BzManagePolicy.GetPolicyValue("SE_SW_WEB_CE_TrackingPrevention")) ? "" : "SEC-2734", GetValueString("SE_SW_WEB_CE_TrackingPrevention", NumberUtil.ToInt(policy, 0)), GetValueString("SE_SW_WEB_CE_TrackingPrevention", policyValue), productNameEdgeNew));
                return;
            }

            resultMessageID = string.Empty;
            // The variable is reset to the policy text so that, when all profiles match, the shown
            // value equals the policy's own.
            policy = BzManagePolicy.GetPolicyValue("SE_SW_WEB_CE_TrackingPrevention");
            // Preferences を判定
            foreach (Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.PreferencesEdge _preferences in invSwSet.WebBrowser.ChromiumEdge.Preferences)
            {
                // Profiles are compared as integers. For example, policy "2" with profiles [2, 1]
                // reports SEC-2734 and displays the name for 1.
                if (_preferences.EnhancedTrackingPrevention != policyValue)
                {
                    resultMessageID = "SEC-2734";
                    policy = _preferences.EnhancedTrackingPrevention.ToString();
                    break;
                }
            }
            if (string.IsNullOrEmpty(resultMessageID))
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：追跡防止設定は管理者が指定した設定と一致します");
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：追跡防止設定は管理者が指定した設定と異なります");
            }
            // The shown value is parsed again from text, which round-trips cleanly since it came
            // from an int or from the policy text itself.
            data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_TrackingPrevention", "SE_SW_WEB_CE_TrackingPrevention", resultMessageID, GetValueString("SE_SW_WEB_CE_TrackingPrevention", NumberUtil.ToInt(policy, 0)), GetValueString("SE_SW_WEB_CE_TrackingPrevention", policyValue), productNameEdgeNew));
        }

        /// <summary>
        /// Chromium Edge残りの診断(トラッキング要求を送信する)
        /// </summary>
        /// <param name="data">Microsoft Edge(Chromium)診断結果</param>
        private void CheckWebBrowserChromiumEdgeConfigureDoNotTrack(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_CE_ConfigureDoNotTrack"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：トラッキング要求拒否を送信する設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            // Same pattern as the password check: any explicit ConfigureDoNotTrack value decides
            // alone, and profiles are consulted only when it is absent.
            bool policyEnableDoNotTrack = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_CE_ConfigureDoNotTrack");
            bool local_value;

            if (false == string.IsNullOrEmpty(invSwSet.WebBrowser.ChromiumEdge.ConfigureDoNotTrack))
            {
                // For example, "true" with the policy false reports SEC-2735, showing true against
                // false.
                local_value = StringUtil.ToBool(invSwSet.WebBrowser.ChromiumEdge.ConfigureDoNotTrack);
                if (local_value == policyEnableDoNotTrack)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：トラッキング要求拒否を送信する設定は管理者が指定した設定と一致します");
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：トラッキング要求拒否を送信する設定は管理者が指定した設定と異なります");
                }
                data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_ConfigureDoNotTrack", "SE_SW_WEB_CE_ConfigureDoNotTrack", (local_value == policyEnableDoNotTrack) ? "" : "SEC-2735", local_value, policyEnableDoNotTrack, productNameEdgeNew));
                return;
            }

            resultMessageID = string.Empty;
            // The first profile whose EnableDoNotTrack differs from the policy sets SEC-2735 and
            // supplies the displayed value. Otherwise the policy value is shown.
            local_value = policyEnableDoNotTrack;
            // Preferences を判定
            foreach (Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.PreferencesEdge _preferences in invSwSet.WebBrowser.ChromiumEdge.Preferences)
            {
                if (_preferences.EnableDoNotTrack != policyEnableDoNotTrack)
                {
                    resultMessageID = "SEC-2735";
                    local_value = _preferences.EnableDoNotTrack;
                    break;
                }
            }
            if (string.IsNullOrEmpty(resultMessageID))
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：トラッキング要求拒否を送信する設定は管理者が指定した設定と一致します");
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：トラッキング要求拒否を送信する設定は管理者が指定した設定と異なります");
            }
            data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_ConfigureDoNotTrack", "SE_SW_WEB_CE_ConfigureDoNotTrack", resultMessageID, local_value, policyEnableDoNotTrack, productNameEdgeNew));
        }

        /// <summary>
        /// Chromium Edge残りの診断(SmartScreen機能を更新する)
        /// </summary>
        /// <param name="data">Microsoft Edge(Chromium)診断結果</param>
        private void CheckWebBrowserChromiumEdgeSmartScreenEnabled(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_CE_SmartScreenEnabled"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：Microsoft Defender SmartScreen設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            // The explicit SmartScreenEnabled value is used only on a domain-joined machine where
            // it is present. Otherwise the value from the browser's LocalState decides. Profiles
            // are not consulted in either case.
            bool policyEnableSmartScreen = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_CE_SmartScreenEnabled");
            bool local_value;

            //SmartScreenEnabledはドメイン参加PCのみ、SmartScreenEnabledがある場合に判定する
            if (NicInformation.PartOfDomain && !string.IsNullOrEmpty(invSwSet.WebBrowser.ChromiumEdge.SmartScreenEnabled))
            {
                // For example, on a domain member with SmartScreenEnabled "false" and the policy
                // true, SEC-2736 is reported showing false against true.
                local_value = StringUtil.ToBool(invSwSet.WebBrowser.ChromiumEdge.SmartScreenEnabled);
                if (local_value == policyEnableSmartScreen)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：Microsoft Defender SmartScreen設定は管理者が指定した設定と一致します");
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：Microsoft Defender SmartScreen設定は管理者が指定した設定と異なります");
                }
                data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_SmartScreenEnabled", "SE_SW_WEB_CE_SmartScreenEnabled", local_value == policyEnableSmartScreen ? "" : "SEC-2736", local_value, policyEnableSmartScreen, productNameEdgeNew));
            }
            else
            {
                // This path reads LocalState without a null test, so a missing LocalState object
                // raises an exception that ends the whole browser check with the exception item.
                local_value = invSwSet.WebBrowser.ChromiumEdge.LocalState.SmartscreenEnabled;
                if (local_value == policyEnableSmartScreen)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：Microsoft Defender SmartScreen設定は管理者が指定した設定と一致します");
                    resultMessageID = "";
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：Microsoft Defender SmartScreen設定は管理者が指定した設定と異なります");
                    resultMessageID = "SEC-2736";
                }
                data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_SmartScreenEnabled", "SE_SW_WEB_CE_SmartScreenEnabled", resultMessageID, local_value, policyEnableSmartScreen, productNameEdgeNew));
            }
        }

        /// <summary>
        /// Chromium Edge残りの診断(SmartScreen PuaEnable機能を更新する)
        /// </summary>
        /// <param name="data">Microsoft Edge(Chromium)診断結果</param>
        private void CheckWebBrowserChromiumEdgeSmartScreenPuaEnabled(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_CE_SmartScreenPuaEnabled"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：望ましくない可能性のあるアプリをブロックする設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            // Same structure as the SmartScreen check, using the PUA setting and code SEC-2737.
            bool policyEnableSmartScreenPua = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_CE_SmartScreenPuaEnabled");
            bool local_value;

            //SmartScreenPuaEnableはドメイン参加PCのみ、SmartScreenPuaEnabledがある場合に判定する
            if (NicInformation.PartOfDomain && !string.IsNullOrEmpty(invSwSet.WebBrowser.ChromiumEdge.SmartScreenPuaEnabled))
            {
                local_value = StringUtil.ToBool(invSwSet.WebBrowser.ChromiumEdge.SmartScreenPuaEnabled);
                if (local_value == policyEnableSmartScreenPua)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：望ましくない可能性のあるアプリをブロックする設定は管理者が指定した設定と一致します");
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：望ましくない可能性のあるアプリをブロックする設定は管理者が指定した設定と異なります");
                }
                data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_SmartScreenPuaEnabled", "SE_SW_WEB_CE_SmartScreenPuaEnabled", local_value == policyEnableSmartScreenPua ? "" : "SEC-2737", local_value, policyEnableSmartScreenPua, productNameEdgeNew));
            }
            else
            {
                // Outside a domain, or when the explicit value is absent, LocalState's PUA
                // protection flag is compared with the policy.
                local_value = invSwSet.WebBrowser.ChromiumEdge.LocalState.SmartscreenPuaProtectionEnabled;
                if (local_value == policyEnableSmartScreenPua)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：望ましくない可能性のあるアプリをブロックする設定は管理者が指定した設定と一致します");
                    resultMessageID = "";
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Chromium Edge：望ましくない可能性のあるアプリをブロックする設定は管理者が指定した設定と異なります");
                    resultMessageID = "SEC-2737";
                }
                data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_CE_SmartScreenPuaEnabled", "SE_SW_WEB_CE_SmartScreenPuaEnabled", resultMessageID, local_value, policyEnableSmartScreenPua, productNameEdgeNew));
            }
        }

        /// <summary>
        /// WEBブラウザ診断(Google Chrome)
        /// </summary>
        /// <returns>Google Chrome診断結果</returns>
        private DetailWebBrowserType CheckWebBrowserChrome()
        {
            // Flow: installation, version policy (no support-limit date), then the four preference
            // checks when profiles exist. Each failure stage returns a single item instead.
            var item = new DetailWebBrowserType();    // 戻り値
            // The version is copied before the installation test, so even an uninstalled Chrome
            // can appear in the summary text if the inventory holds a version.
            item.Version = invSwSet.WebBrowser.Chrome.Version;

            if (invSwSet.WebBrowser.Chrome.Installed == false)
            {// 無い場合は管理者が指定したバージョンがインストールされていません
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome はインストールされていません");
                // The three-argument overload takes its severity from the Chrome check's alert and
                // leaves value and policy null.
                item.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_GC_Check", "SEC-2751", productNameChrome));
                return item;
            }
            // These lists are read outside the try, so only version conversion and matching are
            // covered by the FormatException handler.
            List<BzMPDicChromeInfo> nameObj = BzManagePolicyDic.GetDicChromeInfo(true);
            List<BzMPDicChromeInfo> verObj = BzManagePolicyDic.GetDicChromeInfo(false);

            // ポリシー情報の取得
            try
            {
                Version checkVersion = versionEx(item.Version, '.');
                SecItemData temp = new SecItemData();
                bool bDefault = false;
                // A null result means the installed version fails the Chrome version policy. The
                // default flag is not used further on this path.
                var ltVer = this.checkVersion(checkVersion, nameObj, verObj, ref temp, ref bDefault, "SE_SW_WEB_GC_GoogleChromeInfoMajorVersionCheck", KEY_VERSION_CHECK_CHROME);

                if (ltVer == null)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome は管理者が指定したバージョンがインストールされていません");
                    // バージョンチェックエラー
                    string policy = "";
                    foreach (BzMPDicChromeInfo obj in nameObj)
                    {
                        policy += string.IsNullOrEmpty(policy) ? obj.Version : "/" + obj.Version;
                    }
                    // The name is null; the value is the installed version and the policy text
                    // joins every name entry with "/".
                    item.item.Add(this.CreateDetailWebBrowserItem(null, "SE_SW_WEB_GC_Check", "SEC-2103", item.Version, policy, productNameChrome));
                    return item;
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome は管理者が指定したバージョンがインストールされています");
                }
            }
            catch (FormatException)
            {
                // core_dbのバージョン情報が間違っている場合の処理。通常ありえない。
                // バージョン変換でエラーが発生したら処理終了する。
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome のバージョンに数字以外が含まれています");
                // Unlike Chromium Edge, a malformed version is reported as SEC-2103 rather than
                // the not-installed code, and with no value or policy text.
                item.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_GC_Check", "SEC-2103", productNameChrome));
                return item;
            }
            // With profile data the four helpers run in order. Each is skipped silently when its
            // own key is off, so from zero to four items may be added.
            if (invSwSet.WebBrowser.Chrome.Preferences != null && 0 < invSwSet.WebBrowser.Chrome.Preferences.Count)
            {
                this.CheckWebBrowserChromeSync(item);
                this.CheckWebBrowserChromeSavePassword(item);
                this.CheckWebBrowserChromeSafeBrowsing(item);
                this.CheckWebBrowserChromeTrackingDenial(item);
            }
            else
            {
                // 使用していない
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome は使用されていません");
                item.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_GC_Check", "SEC-2756", productNameChrome));
                return item;
            }

            return item;
        }

        /// <summary>
        /// Google Chrome残りの診断(同期)
        /// </summary>
        /// <param name="data">Google Chrome診断結果</param>
        private void CheckWebBrowserChromeSync(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_GC_Sync"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome 同期設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            // 資産管理で管理者が設定したSync情報取得
            bool policySyncRequested = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_GC_Sync");

            // SyncDisabled が存在すれば判定実施、存在しないならPreferences を判定
            bool local_value_SyncDisabled;
            // The explicit SyncDisabled value is considered only when the Chrome diagnosis
            // dictionary lists it. A domain-only entry further requires a domain-joined machine.
            // All other cases fall through to the profile comparison.
            if (BzManagePolicyDic.IsDicChromeDiagnosisPolicy(@"GoogleChromeDiagnosis/SyncDisabled"))
            {
                bool onlyDomain = BzManagePolicyDic.IsDicChromeDiagnosisDomain(@"GoogleChromeDiagnosis/SyncDisabled");
                // Domain参加フラグがTrue(ドメイン参加PCに限定)とドメイン参加PC、Domain参加フラグがFalse(ドメイン参加、住プロ問わず)は処理
                if ((onlyDomain && NicInformation.PartOfDomain) || (onlyDomain == false))
                {
                    if (false == string.IsNullOrEmpty(invSwSet.WebBrowser.Chrome.SyncDisabled))
                    {
                        local_value_SyncDisabled = StringUtil.ToBool(invSwSet.WebBrowser.Chrome.SyncDisabled);

                        // Only a false SyncDisabled decides here. A true value falls through to
                        // the profile comparison, as in the Chromium Edge sync check.
                        if (local_value_SyncDisabled == false)
                        {
                            if (local_value_SyncDisabled == policySyncRequested)
                            {
                                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome 同期設定は管理者が指定した設定と一致します");
                            }
                            else
                            {
                                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome 同期設定は管理者が指定した設定と異なります");
                            }

                            data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_GC_Sync", "SE_SW_WEB_GC_Sync", local_value_SyncDisabled == policySyncRequested ? "" : "SEC-2752", local_value_SyncDisabled, policySyncRequested, productNameChrome));
                            return;
                        }
                    }
                }
            }

            // Preferences を判定
            resultMessageID = string.Empty;
            // The first profile whose Sync differs from the policy sets SEC-2752 and supplies the
            // displayed value. The log test below is equivalent to checking whether a code was
            // set.
            local_value_SyncDisabled = policySyncRequested;
            foreach (Preferences _preferences in invSwSet.WebBrowser.Chrome.Preferences)
            {
                if (_preferences.Sync != policySyncRequested)
                {
                    resultMessageID = "SEC-2752";
                    local_value_SyncDisabled = _preferences.Sync;
                    break;
                }
            }

            if (local_value_SyncDisabled == policySyncRequested)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome 同期設定は管理者が指定した設定と一致します");
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome 同期設定は管理者が指定した設定と異なります");
            }

            data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_GC_Sync", "SE_SW_WEB_GC_Sync", resultMessageID, local_value_SyncDisabled, policySyncRequested, productNameChrome));
        }

        /// <summary>
        /// Google Chrome残りの診断(パスワード保存)
        /// </summary>
        /// <param name="data">Google Chrome診断結果</param>
        private void CheckWebBrowserChromeSavePassword(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_GC_SavePassword"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome パスワード保存設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            bool policy_PasswordManagerEnabled = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_GC_SavePassword");
            bool local_value;
            // Same gating as the sync check, but any explicit PasswordManagerEnabled value, true
            // or false, decides the result without looking at profiles.
            if (BzManagePolicyDic.IsDicChromeDiagnosisPolicy(@"GoogleChromeDiagnosis/PasswordManagerEnabled"))
            {
                bool onlyDomain = BzManagePolicyDic.IsDicChromeDiagnosisDomain(@"GoogleChromeDiagnosis/PasswordManagerEnabled");
                // Domain参加フラグがTrue(ドメイン参加PCに限定)とドメイン参加PC、Domain参加フラグがFalse(ドメイン参加、住プロ問わず)は処理
                if ((onlyDomain && NicInformation.PartOfDomain) || (onlyDomain == false))
                {
                    if (false == string.IsNullOrEmpty(invSwSet.WebBrowser.Chrome.PasswordManagerEnabled))
                    {
                        local_value = StringUtil.ToBool(invSwSet.WebBrowser.Chrome.PasswordManagerEnabled);

                        if (local_value == policy_PasswordManagerEnabled)
                        {
                            NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome パスワード保存設定は管理者が指定した設定と一致します");
                        }
                        else
                        {
                            NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome パスワード保存設定は管理者が指定した設定と異なります");
                        }

                        data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_GC_SavePassword", "SE_SW_WEB_GC_SavePassword", local_value == policy_PasswordManagerEnabled ? "" : "SEC-2753", local_value, policy_PasswordManagerEnabled, productNameChrome));
                        return;
                    }
                }
            }

            resultMessageID = string.Empty;
            // For example, policy false with profiles [false, true] reports SEC-2753 and shows
            // true. With all profiles false, the item passes showing false on both sides.
            local_value = policy_PasswordManagerEnabled;
            // Preferences を判定
            foreach (Preferences _preferences in invSwSet.WebBrowser.Chrome.Preferences)
            {
                if (_preferences.SavePassword != policy_PasswordManagerEnabled)
                {
                    resultMessageID = "SEC-2753";
                    local_value = _preferences.SavePassword;
                    break;
                }
            }
            if (local_value == policy_PasswordManagerEnabled)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome パスワード保存設定は管理者が指定した設定と一致します");
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome パスワード保存設定は管理者が指定した設定と異なります");
            }

            data.item.Add(CreateDetailWebBrowserItem("SE_SW_WEB_GC_SavePassword", "SE_SW_WEB_GC_SavePassword", resultMessageID, local_value, policy_PasswordManagerEnabled, productNameChrome));

        }

        /// <summary>
        /// Google Chrome残りの診断(セーフブラウジング)
        /// </summary>
        /// <param name="data">Google Chrome診断結果</param>
        private void CheckWebBrowserChromeSafeBrowsing(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_GC_SafeBrowsing"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome セーフブラウジング設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            bool policy_safeBrowsingEnabled = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_GC_SafeBrowsing");
            bool local_value;
            // Same gating and decision rules as the password check, with the SafeBrowsingEnabled
            // dictionary entry and code SEC-2754.
            if (BzManagePolicyDic.IsDicChromeDiagnosisPolicy(@"GoogleChromeDiagnosis/SafeBrowsingEnabled"))
            {
                bool onlyDomain = BzManagePolicyDic.IsDicChromeDiagnosisDomain(@"GoogleChromeDiagnosis/SafeBrowsingEnabled");
                // Domain参加フラグがTrue(ドメイン参加PCに限定)とドメイン参加PC、Domain参加フラグがFalse(ドメイン参加、住プロ問わず)は処理
                if ((onlyDomain && NicInformation.PartOfDomain) || (onlyDomain == false))
                {
                    if (false == string.IsNullOrEmpty(invSwSet.WebBrowser.Chrome.SafeBrowsingEnabled))
                    {
                        local_value = StringUtil.ToBool(invSwSet.WebBrowser.Chrome.SafeBrowsingEnabled);

                        if (local_value == policy_safeBrowsingEnabled)
                        {
                            NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome セーフブラウジング設定は管理者が指定した設定と一致します");
                        }
                        else
                        {
                            NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome セーフブラウジング設定は管理者が指定した設定と異なります");
                        }

                        data.item.Add(CreateDetailWebBrowserItem("SE_SW_WEB_GC_SafeBrowsing", "SE_SW_WEB_GC_SafeBrowsing", local_value == policy_safeBrowsingEnabled ? "" : "SEC-2754", local_value, policy_safeBrowsingEnabled, productNameChrome));
                        return;
                    }
                }
            }

            resultMessageID = string.Empty;
            // The displayed value starts as the policy value and changes only when a profile
            // differs from it.
            local_value = policy_safeBrowsingEnabled;

            // Preferences を判定
            foreach (Preferences _preferences in invSwSet.WebBrowser.Chrome.Preferences)
            {
                if (_preferences.SafeBrowsing != policy_safeBrowsingEnabled)
                {
                    resultMessageID = "SEC-2754";
                    local_value = _preferences.SafeBrowsing;
                    break;
                }
            }
            if (local_value == policy_safeBrowsingEnabled)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome セーフブラウジング設定は管理者が指定した設定と一致します");
            }
            else
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome セーフブラウジング設定は管理者が指定した設定と異なります");
            }

            data.item.Add(CreateDetailWebBrowserItem("SE_SW_WEB_GC_SafeBrowsing", "SE_SW_WEB_GC_SafeBrowsing", resultMessageID, local_value, policy_safeBrowsingEnabled, productNameChrome));
        }

        /// <summary>
        /// Google Chrome残りの診断(トラッキング拒否リクエスト送信)
        /// </summary>
        /// <param name="data">Google Chrome診断結果</param>
        private void CheckWebBrowserChromeTrackingDenial(DetailWebBrowserType data)
        {
            string resultMessageID = string.Empty;

            if (false == BzManagePolicy.IsValid("SE_SW_WEB_GC_TrackingDenial"))
            {
                // チェック対象外です
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome トラッキング拒否リクエスト送信設定の診断は対象外です");
                return;        // 項目を表示する必要が無いのでアペンド処理を行わずに終了する
            }

            // Unlike the other Chrome checks, there is no explicit-setting path: the result comes
            // only from comparing each profile's TrackingDenial with the policy.
            bool policy_EnableDoNotTrack = BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_GC_TrackingDenial");
            bool local_value;

            {
                // The first differing profile sets SEC-2755 and supplies the displayed value.
                // Otherwise the item passes showing the policy value twice.
                resultMessageID = string.Empty;
                local_value = policy_EnableDoNotTrack;
                // Preferences を判定
                foreach (Preferences _preferences in invSwSet.WebBrowser.Chrome.Preferences)
                {
                    if (_preferences.TrackingDenial != policy_EnableDoNotTrack)
                    {
                        resultMessageID = "SEC-2755";
                        local_value = _preferences.TrackingDenial;
                        break;
                    }
                }
                if (local_value == policy_EnableDoNotTrack)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome トラッキング拒否リクエスト送信設定は管理者が指定した設定と一致します");
                }
                else
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "Google Chrome トラッキング拒否リクエスト送信設定は管理者が指定した設定と異なります");
                }
                data.item.Add(this.CreateDetailWebBrowserItem("SE_SW_WEB_GC_TrackingDenial", "SE_SW_WEB_GC_TrackingDenial", resultMessageID, local_value, policy_EnableDoNotTrack, productNameChrome));
            }
        }

        /// <summary>
        /// 診断詳細アイテムを作成する
        /// </summary>
        /// <param name="alertkey">ポリシルールのキー名(実キー)</param>
        /// <param name="resultcode">エラーメッセージID</param>
        /// <param name="productName">製品名</param>
        /// <returns>作成した診断詳細アイテム</returns>
        private DetailWebBrowserItem CreateDetailWebBrowserItem(string alertkey, string resultcode, string productName)
        {
            // Used for single-item verdicts such as not installed or unused: there is no name,
            // value or policy text, only a result code and its severity.
            return CreateDetailWebBrowserItem(null, alertkey, resultcode, null, null, productName);
        }

        /// <summary>
        /// 診断詳細アイテムを作成する
        /// </summary>
        /// <param name="name">表示文字列に使われる名前</param>
        /// <param name="alertkey">ポリシルールのキー名(実キー)</param>
        /// <param name="resultcode">エラーメッセージID</param>
        /// <param name="value">inv設定値</param>
        /// <param name="policy">ポリシールール設定値</param>
        /// <param name="productName">製品名</param>
        /// <returns>作成した診断詳細アイテム</returns>
        private DetailWebBrowserItem CreateDetailWebBrowserItem(string name, string alertkey, string resultcode, bool value, bool policy, string productName)
        {
            // Both bools become the same two localized labels used elsewhere for enabled and
            // disabled, so display stays the same across all browsers.
            return CreateDetailWebBrowserItem(name, alertkey, resultcode, (value == true ? GetMessage("SEC-6167") : GetMessage("SEC-6168")), (policy == true ? GetMessage("SEC-6167") : GetMessage("SEC-6168")), productName);
        }

        /// <summary>
        /// 診断詳細アイテムを作成する
        /// </summary>
        /// <param name="name">表示文字列に使われる名前</param>
        /// <param name="alertkey">ポリシルールのキー名(実キー)</param>
        /// <param name="resultcode">エラーメッセージID</param>
        /// <param name="value">inv設定値 文字列</param>
        /// <param name="policy">ポリシールール設定値 文字列</param>
        /// <param name="productName">製品名</param>
        /// <returns>作成した診断詳細アイテム</returns>
        private DetailWebBrowserItem CreateDetailWebBrowserItem(string name, string alertkey, string resultcode, string value, string policy, string productName)
        {
            // Built with code 0 and an empty explanation. Both are filled only when a result code
            // is present.
            DetailWebBrowserItem item = new DetailWebBrowserItem()
            {
                Name = name,
                code = 0,
                resultcode = resultcode,
                explanation = "",
                value = value,
                policy = policy,
                productName = productName
            };
            if (!string.IsNullOrEmpty(resultcode))
            {
                item.explanation = GetMessage(item.resultcode);
                // A null or empty alert key keeps code at 0 even when a result code and
                // explanation are set, so such an item would not raise the summary code.
                if (!string.IsNullOrEmpty(alertkey))
                {
                    item.code = GetCode(item.resultcode, BzManagePolicy.GetAlert(alertkey));
                }
            }
            return item;
        }

        /// <summary>
        /// プロキシ診断
        /// </summary>
        /// <param name="data"></param>
        /// <param name="compData"></param>
        /// <param name="alart"></param>
        /// <param name="msgOK"></param>
        /// <param name="msgNG"></param>
        private void CheckProxy(ref DetailWebBrowserType data, Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.Proxy compData, int alart, string msgOK, string msgNG, string productName)
        {
            // プロキシ設定ポリシー取得
            var polList = Melvato.BzProduct.Common.BzManagePolicy.GetProxyPolicyList();

            //プロキシが取れなかったらデフォルトを適用済みとして診断する。
            if (polList == null || polList.Count == 0)
            {
                // With no proxy list configured, the single-policy path compares against
                // individual policy keys instead.
                this.CheckProxyOne(ref data, compData, alart, msgOK, msgNG, productName);
            }
            else
            {
                // A list of candidate configurations is tried in order. The first that fully
                // matches is reported, otherwise the last one tried.
                this.CheckProxies(ref data, compData, polList, alart, msgOK, msgNG, productName);
            }
        }

        private string Null2String(string arg)
        {
            // Turns a null inventory value into "" so the string.Equals calls in the proxy
            // comparisons never dereference null.
            if (arg != null)
            {
                return arg;
            }

            return "";

        }

        private void CheckProxies(ref DetailWebBrowserType data, Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.Proxy compData, List<BzMPDicWebProxyList> list, int alart, string msgOK, string msgNG, string productName)
        {
            // Tries each allowed proxy configuration and reports the items of the first one that
            // matches completely. If none does, the items of the last one tried are reported. For
            // example, with candidates A, B and C where only B matches fully, B's items are added;
            // with none matching, C's are.
            NcLogger.Information(MethodBase.GetCurrentMethod(), "複数プロキシ設定の診断 Start");

            var result = "";
            var policy = "";
            var current = "";

            // Type 5 is replaced by the IE proxy type recorded on the Firefox proxy inventory.
            // That field is read for both IE and Firefox calls.
            int proxyType = compData.Type;
            if (proxyType == 5)//5:WPAD情報をブラウザー側で使用するのコードで来た場合はIE設定に合わせる
            {
                proxyType = invSwSet.WebBrowser.Firefox.Proxy.IEType;
            }

            DetailWebBrowserType resultBranch = new DetailWebBrowserType();

            foreach (BzMPDicWebProxyList objProxy in list)
            {
                DetailWebBrowserType item = new DetailWebBrowserType();

                // The type item is always added first. A type mismatch still goes on to compare
                // the fields belonging to the inventory's own type, not the candidate's.
                result = proxyType == objProxy.ProxyType ? msgOK : msgNG;
                policy = PolicyRuleDefine.GetRuleDisplayName("SE_SW_WEB_ProxyType", objProxy.ProxyType, this.MessageCulture);
                this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyType", proxyType, alart, result, policy, productName);

                switch (proxyType)
                {
                    //1:HTTPプロキシ
                    case 1:
                        //
                        // フロントに表示される項目順通りに並べて判定を行う
                        //
                        result = compData.ShareHttpProxy == objProxy.ProxySharedHttp ? msgOK : msgNG;
                        // The policy's share flag is shown as the enabled/disabled label, while
                        // the inventory flag is turned into text inside the item builder by
                        // GetValueString's bool branch.
                        policy = objProxy.ProxySharedHttp ? GetMessage("SEC-6167") : GetMessage("SEC-6168");
                        this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyShareHttp", compData.ShareHttpProxy, alart, result, policy, productName);

                        // The shared flag of the inventory, not of the policy, decides how many
                        // fields are compared: HTTP address and port only when shared, all four
                        // protocols otherwise.
                        if (compData.ShareHttpProxy)
                        {
                            // このアドレスのプロキシサーバを全てのプロトコルに使う=ONの場合はSecureもしくは全部同じ値なのでHTTPの値しかチェックしない
                            current = Null2String(compData.Http.address);

                            // Comparison is ordinal and case-sensitive. A null policy address
                            // makes Equals return false, so it always counts as a mismatch.
                            result = current.Equals(objProxy.ProxyHttpAddress) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyHttpAddress", current, alart, result, objProxy.ProxyHttpAddress, productName);

                            current = Null2String(compData.Http.port);
                            result = current.Equals(objProxy.ProxyHttpPort) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyHttpPort", current, alart, result, objProxy.ProxyHttpPort, productName);


                        }
                        else //このアドレスのプロキシサーバを全てのプロトコルに使うがNGの場合は、それぞれの設定結果をチェックする。
                        {
                            // When the inventory does not share one proxy, each protocol's address
                            // and port is compared with its own policy field, giving eight items
                            // in all.
                            current = Null2String(compData.Http.address);
                            result = current.Equals(objProxy.ProxyHttpAddress) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyHttpAddress", current, alart, result, objProxy.ProxyHttpAddress, productName);

                            current = Null2String(compData.Http.port);
                            result = current.Equals(objProxy.ProxyHttpPort) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyHttpPort", current, alart, result, objProxy.ProxyHttpPort, productName);


                            current = Null2String(compData.Secure.address);
                            result = current.Equals(objProxy.ProxyHttpsAddress) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxySecureAddress", current, alart, result, objProxy.ProxyHttpsAddress, productName);

                            current = Null2String(compData.Secure.port);
                            result = current.Equals(objProxy.ProxyHttpsPort) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxySecurePort", current, alart, result, objProxy.ProxyHttpsPort, productName);

                            current = Null2String(compData.Ftp.address);
                            result = current.Equals(objProxy.ProxyFtpAddress) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyFtpAddress", current, alart, result, objProxy.ProxyFtpAddress, productName);

                            current = Null2String(compData.Ftp.port);
                            result = current.Equals(objProxy.ProxyFtpPort) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyFtpPort", current, alart, result, objProxy.ProxyFtpPort, productName);

                            current = Null2String(compData.Socks.address);
                            result = current.Equals(objProxy.ProxySocksAddress) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxySocksAddress", current, alart, result, objProxy.ProxySocksAddress, productName);

                            current = Null2String(compData.Socks.port);
                            result = current.Equals(objProxy.ProxySocksPort) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxySocksPort", current, alart, result, objProxy.ProxySocksPort, productName);
                        }
                        break;

                    //2:プロキシ自動設定スクリプト　//3:自動検出の設定を使用する //4:クライアントプロキシ設定（無効）
                    case 2:
                        // Only the auto-config URL is compared for type 2. The policy field keeps
                        // its own spelling, ProxyAutoConfirUrl.
                        current = Null2String(compData.AutoConfigURL);
                        result = current.Equals(objProxy.ProxyAutoConfirUrl) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref item, "SE_SW_WEB_ProxyAutoConfigURL", current, alart, result, objProxy.ProxyAutoConfirUrl, productName);
                        break;
                    // Types 0, 3 and 4 have no fields beyond the type item, so a match on type
                    // alone makes the candidate fully OK.
                    case 0: //何も設定していない状態のProxyType
                    case 3:
                    case 4:
                        break;

                }
                // The list reference of this candidate replaces the one held before, so after the
                // loop resultBranch holds exactly the items of the last candidate tried.
                resultBranch.item = item.item;

                // A candidate counts as fully matching only when every one of its items has code
                // 0. A single mismatch moves on to the next candidate.
                bool allItemOK = true;

                foreach (DetailWebBrowserItem ite in item.item)
                {
                    if (ite.code != 0)
                    {
                        allItemOK = false;
                        break;
                    }
                }

                if (allItemOK)
                {
                    break;
                }
            }

            // Only the chosen candidate's items go into the browser result; the items of rejected
            // candidates are dropped.
            foreach (DetailWebBrowserItem ite in resultBranch.item)
            {
                data.item.Add(ite);
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "複数プロキシ設定の診断 End");
        }


        private void CheckProxyOne(ref DetailWebBrowserType data, Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.Proxy compData, int alart, string msgOK, string msgNG, string productName)
        {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "単数プロキシ設定の診断 Start");

            var result = "";
            var policy = "";

            // As in the multi-candidate check, type 5 is resolved through the IE type held on the
            // Firefox proxy inventory.
            int proxyType = compData.Type;
            if (proxyType == 5)//5:WPAD情報をブラウザー側で使用するのコードで来た場合はIE設定に合わせる
            {
                proxyType = invSwSet.WebBrowser.Firefox.Proxy.IEType;
            }



            try
            {
                // If the proxy type cannot be read from policy, the type item is judged against
                // type 0 and no address or port items are produced.
                result = isPolicyCompare(proxyType, "SE_SW_WEB_ProxyType", out policy) ? msgOK : msgNG;
            }
            catch (Exception)
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "適用ポリシーからプロキシ種別の取得に失敗。Proxyなしが適用済みとみなして処理続行。");

                // For example, an inventory type of 0 passes here and any other type gets msgNG,
                // with the policy text set to the display name for 0.
                result = proxyType == 0 ? msgOK : msgNG;
                policy = PolicyRuleDefine.GetRuleDisplayName("SE_SW_WEB_ProxyType", 0, this.MessageCulture);
                this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyType", proxyType, alart, result, policy, productName);
                return;
            }

            // The type item comes first, then the items for the inventory's own type follow.
            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyType", proxyType, alart, result, policy, productName);

            switch (proxyType)
            {
                //1:HTTPプロキシ
                case 1:

                    // The policy share flag selects the comparison mode. When it is set and the
                    // inventory also shares, only HTTP is checked. When the inventory does not
                    // share, every protocol is compared with the HTTP policy address and port.
                    if (BzManagePolicy.GetPolicyValueAsBool("SE_SW_WEB_ProxyShareHttp"))
                    {
                        if (compData.ShareHttpProxy)
                        {                                                                                       // このアドレスのプロキシサーバを全てのプロトコルに使う=ONの場合はSecureもしくは全部同じ値なのでHTTPの値しかチェックしない
                            // isPolicyCompare on a null address returns false with empty policy
                            // text, so a missing inventory address is a mismatch.
                            result = isPolicyCompare(compData.Http.address, "SE_SW_WEB_ProxyHttpAddress", out policy) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyHttpAddress", compData.Http.address, alart, result, policy, productName);

                            result = isPolicyCompare(compData.Http.port, "SE_SW_WEB_ProxyHttpPort", out policy) ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyHttpPort", compData.Http.port, alart, result, policy, productName);
                        }
                        else
                        {   //このアドレスのプロキシサーバを全てのプロトコルに使うがNGの場合は、全部同じ設定をチェックする。
                            // Equality uses the string == operator, so two null values count as
                            // equal here, unlike the isPolicyCompare path.
                            var value = BzManagePolicy.GetPolicyValue("SE_SW_WEB_ProxyHttpAddress");
                            result = compData.Http.address == value ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyHttpAddress", compData.Http.address, alart, result, value, productName);

                            result = compData.Secure.address == value ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxySecureAddress", compData.Secure.address, alart, result, value, productName);

                            result = compData.Ftp.address == value ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyFtpAddress", compData.Ftp.address, alart, result, value, productName);

                            result = compData.Socks.address == value ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxySocksAddress", compData.Socks.address, alart, result, value, productName);

                            // The variable is reused for the HTTP port policy, which all four
                            // protocol ports are compared against.
                            value = BzManagePolicy.GetPolicyValue("SE_SW_WEB_ProxyHttpPort");
                            result = compData.Http.port == value ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyHttpPort", compData.Http.port, alart, result, value, productName);

                            result = compData.Secure.port == value ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxySecurePort", compData.Secure.port, alart, result, value, productName);

                            result = compData.Ftp.port == value ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyFtpPort", compData.Ftp.port, alart, result, value, productName);

                            result = compData.Socks.port == value ? msgOK : msgNG;
                            this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxySocksPort", compData.Socks.port, alart, result, value, productName);
                        }
                    }
                    else
                    {
                        string policyType;
                        // Without the share policy, each protocol field is compared with its own
                        // policy key, giving eight items.
                        result = isPolicyCompare(compData.Http.address, "SE_SW_WEB_ProxyHttpAddress", out policyType) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyHttpAddress", compData.Http.address, alart, result, policyType, productName);

                        result = isPolicyCompare(compData.Http.port, "SE_SW_WEB_ProxyHttpPort", out policyType) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyHttpPort", compData.Http.port, alart, result, policyType, productName);

                        result = isPolicyCompare(compData.Secure.address, "SE_SW_WEB_ProxySecureAddress", out policyType) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxySecureAddress", compData.Secure.address, alart, result, policyType, productName);

                        result = isPolicyCompare(compData.Secure.port, "SE_SW_WEB_ProxySecurePort", out policyType) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxySecurePort", compData.Secure.port, alart, result, policyType, productName);

                        result = isPolicyCompare(compData.Ftp.address, "SE_SW_WEB_ProxyFtpAddress", out policyType) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyFtpAddress", compData.Ftp.address, alart, result, policyType, productName);

                        result = isPolicyCompare(compData.Ftp.port, "SE_SW_WEB_ProxyFtpPort", out policyType) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyFtpPort", compData.Ftp.port, alart, result, policyType, productName);

                        result = isPolicyCompare(compData.Socks.address, "SE_SW_WEB_ProxySocksAddress", out policyType) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxySocksAddress", compData.Socks.address, alart, result, policyType, productName);

                        result = isPolicyCompare(compData.Socks.port, "SE_SW_WEB_ProxySocksPort", out policyType) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxySocksPort", compData.Socks.port, alart, result, policyType, productName);
                    }

                    var temp = "";
                    // Exists scans the whole result list, not just the proxy items, so any earlier
                    // item with the same NG code also triggers the share-flag comparison.
                    if (data.item.Exists(p => (p.resultcode == msgNG)))
                    {
                        result = isPolicyCompare(compData.ShareHttpProxy, "SE_SW_WEB_ProxyShareHttp", out temp) ? msgOK : msgNG;
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyShareHttp", compData.ShareHttpProxy, alart, result, temp, productName);
                    }
                    else
                    {
                        // With no mismatch anywhere, the share-flag item passes outright and its
                        // policy text stays empty.
                        this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyShareHttp", compData.ShareHttpProxy, alart, msgOK, temp, productName);
                    }
                    break;

                //2:プロキシ自動設定スクリプト
                //3:自動検出の設定を使用する
                //4:クライアントプロキシ設定（無効）
                case 2:
                    // Types other than 1 and 2, such as 0, 3 or 4, produce only the type item.
                    string policyType2;
                    result = isPolicyCompare(compData.AutoConfigURL, "SE_SW_WEB_ProxyAutoConfigURL", out policyType2) ? msgOK : msgNG;
                    this.CreateDetailWebBrowserItem(ref data, "SE_SW_WEB_ProxyAutoConfigURL", compData.AutoConfigURL, alart, result, policyType2, productName);
                    break;

            }
            NcLogger.Information(MethodBase.GetCurrentMethod(), "単数プロキシ設定の診断 End");
        }

        /// <summary>
        /// ポリシールールプロパティ設定値とinv値が一致しているか判定
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="key">ポリシールールプロパティ名</param>
        /// <param name="value">inv値</param>
        /// <param name="msgOK">項目値がポリシー設定と一致している場合のメッセージ</param>
        /// <param name="msgNG">項目値がポリシー設定と異なる場合のメッセージ</param>
        private void ComparePolicyRule(ref DetailWebBrowserType data, string key, object value, string msgOK, string msgNG, string productName)
        {
            // Adds nothing when the rule's key is not valid. Otherwise exactly one item is added,
            // with severity from that rule's alert and the policy value as display text.
            if (BzManagePolicy.IsValid(key))
            {
                string policy = "";
                string result = isPolicyCompare(value, key, out policy) ? msgOK : msgNG;
                // The value is turned into text here and then passed through GetValueString again
                // inside the builder. Because a string passes through unchanged, the second call
                // has no effect.
                this.CreateDetailWebBrowserItem(ref data, key, GetValueString(key, value), BzManagePolicy.GetAlert(key), result, policy, productName);
            }
        }

        /// <summary>
        /// 診断詳細アイテムを作成して追加する
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="name">ポリシールール名</param>
        /// <param name="value">inv値</param>
        /// <param name="alart">ポリシー設定値</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="policy">ポリシールール設定値</param>
        /// <param name="productName">プロダクト名</param>
        private void CreateDetailWebBrowserItem(ref DetailWebBrowserType data, string name, object value, int alart, string msg, string policy, string productName)
        {
            // Appends one item to data. An empty msg means a passing item with code 0 and no
            // explanation; otherwise GetCode uses the given alert value.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "CreateDetailWebBrowserItem:{0}", name);
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "CreateDetailWebBrowserItem msg:{0}", msg);
            DetailWebBrowserItem item = new DetailWebBrowserItem();
            item.Name = name;
            item.resultcode = msg;
            // For the proxy and rule comparisons, msgOK is always "", so a match always ends up
            // here with code 0.
            if (String.IsNullOrEmpty(item.resultcode))
            {
                item.code = 0;
            }
            else
            {
                item.code = this.GetCode(item.resultcode, alart);
                item.explanation = this.GetMessage(item.resultcode);
            }
            // The value goes through GetValueString with the item name as key. ints become rule
            // display names and bools become labels, while strings are kept as they are.
            item.value = GetValueString(name, value);
            item.policy = policy;
            item.productName = productName;

            // Items are appended in call order, which is the order the UI lists them in.
            data.item.Add(item);
        }

        /// <summary>
        /// ポリシー設定値が適用されているかどうかを判定する
        /// </summary>
        /// <param name="value">設定値(inv設定値)</param>
        /// <param name="key">プロパティ名(実キー)</param>
        /// <param name="policy">ポリシー設定値</param>
        /// <returns>判定結果 OK:true,NG:false</returns>
        private bool isPolicyCompare(object value, string key, out string policy)
        {
            // Compares an inventory value with the policy value of key, dispatching on the value's
            // exact runtime type, and puts the policy's display text in the out parameter.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "isPolicyCompare:{0}:{1}", key, value);
            bool ret = false;
            policy = "";

            // A null inventory value is always a mismatch and leaves the policy text empty.
            if (value == null)
            {
                return ret;
            }

            // The policy is read once for the comparison and again for the display name. For
            // example, inventory 1 against policy 1 gives true, with the display name for 1 as
            // policy text.
            if (value.GetType() == typeof(int))
            {
                ret = (int)value == BzManagePolicy.GetPolicyValueAsInt(key);
                var intValue = BzManagePolicy.GetPolicyValueAsInt(key);
                policy = PolicyRuleDefine.GetRuleDisplayName(key, intValue, MessageCulture);
            }
            else if (value.GetType() == typeof(uint))
            {
                //Invの収集で定義(-1〜99)以外の値(100以上)が返ってきていたケースがあった為uintから型変換を行う
                ret = (uint)value == BzManagePolicy.GetPolicyValueAsInt(key);

                //ポリシーの読み込みでuint型が返ってきた場合はキャスト処理
                int uintValue = int.Parse(value.ToString());
                // The display text is based on the policy's int value, so the shown policy is
                // right even when the uint value from the inventory is out of range.
                var intValue = BzManagePolicy.GetPolicyValueAsInt(key);
                policy = PolicyRuleDefine.GetRuleDisplayName(key, intValue, MessageCulture);
            }
            else if (value.GetType() == typeof(bool))
            {
                // Both bools are compared directly, and the policy text is the enabled or disabled
                // label for the policy value.
                ret = (bool)value == BzManagePolicy.GetPolicyValueAsBool(key);
                if (BzManagePolicy.GetPolicyValueAsBool(key))
                {
                    policy = GetMessage("SEC-6167");
                }
                else
                {
                    policy = GetMessage("SEC-6168");
                }
            }
            else if (value.GetType() == typeof(string))
            {
                // Ordinal string equality, so case differences count as a mismatch, and null
                // equals null.
                ret = (string)value == BzManagePolicy.GetPolicyValue(key);
                policy = BzManagePolicy.GetPolicyValue(key);
            }
            else
            {
                // Other types are compared with the policy text through Equals on the value
                // itself, and the raw policy text is displayed.
                ret = value.Equals(BzManagePolicy.GetPolicyValue(key));
                policy = BzManagePolicy.GetPolicyValue(key);
            }
            return ret;
        }

        /// <summary>
        /// インベントリ情報のバージョンオブジェクト取得
        /// </summary>
        /// <param name="instance">バージョン取得対象のクラス</param>
        /// <returns>バージョンオブジェクト</returns>
        protected override Version ConvertToVersion<T>(T instance)
        {
            // Reads a property named Version through reflection from any dictionary entry. A
            // missing property or a null value becomes "" before versionEx is called.
            var pi = typeof(T).GetProperty("Version");
            Object version = null;
            if (pi != null)
            {
                version = pi.GetValue(instance, null);
            }

            var versionStr = version == null ? "" : version.ToString();

            // The text is split on '.' by versionEx, the same conversion used on installed
            // versions, so both sides of a comparison are parsed alike.
            return versionEx(versionStr, '.');
        }

        /// <summary>
        /// セキュリティチェックアイテム作成
        /// </summary>
        /// <param name="resultcode">診断結果ステータス</param>
        /// <param name="alert">保留判定値</param>
        /// <returns>ソフトウェアセキュリティチェック結果アイテム</returns>
        protected SecItemData CreateSecItemData(string resultcode, int alert)
        {
            // Builds a category-level item under the web browser title code. Execute uses it with
            // alert 0 for the pre-Windows-10 Legacy Edge case.
            var item = new SecItemData();

            item.title_code = "SEC-6187";
            item.title_name = GetMessage(item.title_code);
            item.resultcode = resultcode;
            item.code = GetCode(item.resultcode, alert);
            item.explanation = GetMessage(item.resultcode);

            return (item);
        }

        /// <summary>
        /// エージェント接続
        /// </summary>
        /// <returns>true=接続成功</returns>
        private bool SetAgentSession()
        {
            // Replaces agentSession with a new local connection. An open session is closed first,
            // and then up to five attempts are made. Returns true only when an attempt reports
            // IsConnect.
            var mb = MethodBase.GetCurrentMethod();

            //ローカルに接続済みの場合はいったん切断
            if (agentSession != null && agentSession.IsConnect == true)
            {
                // Disconnect failures are only logged, so reconnection goes ahead even if the old
                // session could not be closed cleanly.
                NcLogger.Trace(mb, "エージェントに接続済み、いったん切断する");
                try
                {
                    this.agentSession.Disconnect();
                }
                catch (Exception e)
                {
                    NcLogger.Warning(e);
                }
            }

            bool retValue = false;
            // A failed connection that does not throw is retried at once. Only an exception
            // triggers the 5-second pause, so five throwing attempts take at least 25 seconds.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    NcLogger.Trace(mb, "エージェントに接続開始：{0}回目", i + 1);
                    // Each attempt overwrites agentSession, so after five failures the field holds
                    // the last unconnected session, or whatever the last successful call before an
                    // exception left there.
                    agentSession = BzCommunication.ConnectLocalAgent();
                    if (agentSession.IsConnect == true)
                    {
                        NcLogger.Trace(mb, "エージェントに接続成功");
                        retValue = true;
                        break;
                    }
                    else
                    {
                        NcLogger.Trace(mb, "エージェントに接続失敗：{0}回目", i + 1);
                    }
                }
                catch (Exception ex)
                {
                    // The pause comes before the error is logged. A null session from
                    // ConnectLocalAgent would surface here as well, through the IsConnect access.
                    ThreadUtil.Sleep(5000);
                    NcLogger.Error(mb, "エージェントへの接続時にエラー：{0}回目", i + 1);
                    NcLogger.Error(ex);
                }
            }

            // The IE 11 caller builds its agent control from agentSession without checking this
            // value.
            return retValue;
        }

        #endregion
    }
}
