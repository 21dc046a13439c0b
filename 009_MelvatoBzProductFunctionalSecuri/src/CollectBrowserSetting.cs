/*
 * Collects browser settings into InventryXml.SoftwareSetting.WebBrowser. getInfo reads five policy
 * switches, with Edge also requiring Windows 10 or later, and returns at once when all are off.
 * When it runs outside the logon user, it only asks the Edge collector for version data. Otherwise
 * it makes sure a WebBrowser object exists, detects the default browser, then runs each enabled
 * browser collector in turn against the same xml, setting Result true on success or false with
 * message id "SEC-1005" if a step throws. getDefaultBrowser reads the per-user UserChoice ProgId
 * on Vista and later, and falls back to parsing the executable name from the ClassesRoot http open
 * command.
 */
using System;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using System.IO;
using System.Reflection;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    /// <summary>
    /// ソフトウェア設定クラス。
    /// </summary>
    internal class CollectBrowserSetting
    {
        /// <summary>
        /// IEのファイル名
        /// </summary>
        private const String IE_EXE_NAME = "iexplore.exe";
        /// <summary>
        /// Firefoxのファイル名
        /// </summary>
        private const String FIREFOX_EXE_NAME = "firefox.exe";
        /// <summary>
        /// コマンド内に検索値
        /// </summary>
        private const String COMMAND_SEARCH_KEY = ".exe";
        /// <summary>
        /// 既定ブラウザの検索値（IE）
        /// </summary>
        private const String IE_KIND_VALUE = "IE.HTTP";
        /// <summary>
        /// 既定ブラウザの検索値（Firefox）
        /// </summary>
        private const String FIREFOX_KIND_VALUE = "FirefoxURL";
        /// <summary>
        /// 既定ブラウザの検索値（Edge）
        /// </summary>
        private const String EDGE_KIND_VALUE = "AppXq0fevzme2pys62n3e0fbqa7peapykr8v";
        /// <summary>
        /// 既定ブラウザの検索値（Chromium Edge）
        /// </summary>
        private const String CHROME_EDGE_KIND_VALUE = "MSEdgeHTM";
        /// <summary>
        /// 既定ブラウザの検索値（Chrome）
        /// </summary>
        private const String CHROME_KIND_VALUE = "ChromeHTML";
        /// <summary>
        /// 調査対象とするレジストリキー（Vista以前）
        /// </summary>
        private const String REGKEY_COMMAND = @"http\shell\open\command";
        /// <summary>
        /// 調査対象とするレジストリキー（Vista以後）
        /// </summary>
        private const String REGKEY_COMMAND_VISTA = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
        /// <summary>
        /// プログラムID
        /// </summary>
        private const String REGNAME_PROGID = "Progid";

        /// <summary>
        /// ブラウザ設定を取得し情報を取得します。
        /// </summary>
        /// <param name="xml">Inventryエージェントとのインタフェース用xmlクラス</param>
        /// <param name="isAdminAuth">ログオンユーザ以外で実行される場合はtrue</param>
        public void getInfo(InventryXml xml, bool isAdminAuth)
        {
            MethodBase mtdBase = MethodInfo.GetCurrentMethod();
            WebBrowser ret;
            Boolean IEFlag = BzManagePolicy.IsValid("SE_SW_WEB_IE_Check");
            if (!IEFlag){
                NcLogger.Information(mtdBase, "SE_SW_WEB_IE_Checkは無効");
            }
            Boolean FireFoxFlag = BzManagePolicy.IsValid("SE_SW_WEB_FF_Check");
            if (!FireFoxFlag)
            {
                NcLogger.Information(mtdBase, "SE_SW_WEB_FF_Checkは無効");
            }
            // Edge needs both its policy switch and Windows 10 or later, while the Chromium Edge
            // switch has no OS condition.
            Boolean EdgeFlag = BzManagePolicy.IsValid("SE_SW_WEB_ME_Check") && OsInformation.IsWindows10orLater();
            if (!EdgeFlag)
            {
                NcLogger.Information(mtdBase, "SE_SW_WEB_ME_Checkは無効、または、Windows10以前のOS");
            }
            Boolean ChromiumEdgeFlag = BzManagePolicy.IsValid("SE_SW_WEB_CE_Check");
            if (!ChromiumEdgeFlag)
            {
                NcLogger.Information(mtdBase, "SE_SW_WEB_CE_Checkは無効");
            }
            Boolean ChromeFlag = BzManagePolicy.IsValid("SE_SW_WEB_GC_Check");
            if (!ChromeFlag)
            {
                NcLogger.Information(mtdBase, "SE_SW_WEB_GC_Checkは無効");
            }
            //ブラウザ設定の判定が有効かを判定
            if (!IEFlag && !FireFoxFlag && !EdgeFlag && !ChromiumEdgeFlag && !ChromeFlag)
            {
                // ブラウザ設定取得の指定がないため何も行わない。
                return;
            }

            // ログオンユーザ以外で実行される場合
            if (isAdminAuth)
            {
                //ブラウザがEdgeの場合
                if (ChromiumEdgeFlag || EdgeFlag)
                {
                    // Either Edge switch is enough to request version data here.
                    CollectEdgeSetting cec = new CollectEdgeSetting(xml);
                    //バージョンのみ取得する。
                    cec.getVersionInfo();
                }
                // This mode returns without creating WebBrowser or setting Result, and skips
                // default-browser detection and the other collectors.
                return;
            }

            // An existing WebBrowser object is reused, so values already in it are kept;
            // getDefaultBrowser depends on this object being non-null.
            if (xml.SoftwareSetting.WebBrowser == null)
            {
                ret = new WebBrowser();
                xml.SoftwareSetting.WebBrowser = ret;
            }
            else
            {
                ret = xml.SoftwareSetting.WebBrowser;
            }

            // Only an exception escaping the try block clears this, so a collector that finishes
            // without throwing counts as success.
            Boolean rcdFlag = true;
            try
            {
                // Runs before the collectors so DefaultBrowser.Type is filled first. Most of its
                // own errors are caught inside and turned into Unknown.
                getDefaultBrowser(xml);

                //ブラウザがIEの場合
                if (IEFlag)
                {
                    // Collectors run in a fixed order, and an exception in one skips every later
                    // one.
                    CollectIESetting cis = new CollectIESetting(xml);
                    cis.getInfo();
                }
                //ブラウザがFireFoxの場合
                if (FireFoxFlag)
                {
                    CollectFirefoxSetting cfs = new CollectFirefoxSetting(xml);
                    cfs.getInfo();
                }
                //ブラウザがEdgeの場合
                if (ChromiumEdgeFlag || EdgeFlag)
                {
                    // When either Edge switch is on, both this collector and the Chromium Edge
                    // collector below run.
                    CollectEdgeSetting cec = new CollectEdgeSetting(xml);
                    cec.getInfo();
                }
                //ブラウザがChromiumEdgeの場合
                if (ChromiumEdgeFlag || EdgeFlag)
                {
                    CollectChromiumEdgeSetting cces = new CollectChromiumEdgeSetting(xml);
                    cces.GetInfo();
                }
                //ブラウザがChromeの場合
                if (ChromeFlag)
                {
                    CollectChromeSetting ccs = new CollectChromeSetting(xml);
                    ccs.GetInfo();
                }
            }
            catch (Exception exc)
            {
                NcLogger.Error(exc);
                // The error is logged, and the failure is reported through Result and MessageId
                // instead of being rethrown.
                rcdFlag = false;
            }

            // 取得結果に応じて結果更新
            if (rcdFlag)
            {
                // On success MessageId is not touched, so a reused WebBrowser keeps whatever
                // MessageId it already had.
                ret.Result = true;
            }
            else
            {
                ret.Result = false;
                ret.MessageId = "SEC-1005";
            }
        }

        /// <summary>
        /// 既定のブラウザ種類を取得します。
        /// </summary>
        /// <param name="xml">コレクター向け、Inventry向けへ情報を提供するインターフェースオブジェクト</param>
        private void getDefaultBrowser(InventryXml xml)
        {
            MethodBase mtdBase = MethodInfo.GetCurrentMethod();
            // Assumes WebBrowser is already set, as getInfo does before the call. DefaultBrowser
            // is created only when missing, so an existing one is updated in place.
            if (xml.SoftwareSetting.WebBrowser.DefaultBrowser == null)
            {
                xml.SoftwareSetting.WebBrowser.DefaultBrowser = new DefaultBrowser();
            }
            // 取得するレジストリキー
            if (OsUtil.isWinVistaAndLater())
            {
                try
                {
                    // VISTAの場合
                    String value = RegistryUtil.GetString(RegistryUtil.Hkey.CurrentUser, REGKEY_COMMAND_VISTA, REGNAME_PROGID);
                    // A null or empty ProgId does not set a type here; control falls through to
                    // the ClassesRoot lookup.
                    if (value != null && value.Length != 0)
                    {
                        // IE, Edge, Chromium Edge and Chrome need a whole-string case-insensitive
                        // match. Firefox only needs "FirefoxURL" to appear anywhere in the ProgId,
                        // so a ProgId such as "FirefoxURL-ABC" is classed as Firefox.
                        if (string.Compare(value, IE_KIND_VALUE, true) == 0)
                        {
                            // IEの場合
                            NcLogger.Trace(mtdBase, "[Browser]既定ブラウザはIE");
                            xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.IE;
                        }
                        else if (value.IndexOf(FIREFOX_KIND_VALUE,StringComparison.OrdinalIgnoreCase)>=0)
                        {
                            // Firefoxの場合
                            NcLogger.Trace(mtdBase, "[Browser]既定ブラウザはFirefox");
                            xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.FireFox;
                        }
                        else if (string.Compare(value, EDGE_KIND_VALUE, true) == 0)
                        {
                            // Edgeの場合
                            NcLogger.Trace(mtdBase, "[Browser]既定ブラウザはEdge");
                            xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.Edge;
                        }
                        else if (string.Compare(value, CHROME_EDGE_KIND_VALUE, true) == 0)
                        {
                            // Chromium Edgeの場合
                            NcLogger.Trace(mtdBase, "[Browser]既定ブラウザはChromium Edge");
                            xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.ChromeEdge;
                        }
                        else if (string.Compare(value, CHROME_KIND_VALUE, true) == 0)
                        {
                            // Chromeの場合
                            NcLogger.Trace(mtdBase, "[Browser]既定ブラウザはGoogle Chrome");
                            xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.Chrome;
                        }
                        else
                        {
                            // その他の場合
                            NcLogger.Information(mtdBase, "[Browser]既定のブラウザ種類はその他：{0}", value);
                            // Any other non-empty ProgId yields Unknown and still returns below,
                            // so the ClassesRoot lookup is not tried.
                            xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.Unknown;
                        }
                        return;
                    }
                }
                catch (NcRegistryKeyNotFoundException)
                {
                    // no operation
                }
                catch (NcRegistryNameNotFoundException)
                {
                    // no operation
                }
                catch (Exception exc)
                {
                    // A missing key or value is ignored silently, and other errors are logged. In
                    // all three cases control continues to the ClassesRoot lookup.
                    NcLogger.Error(exc);
                }
            }

            // VISTA以前の場合およびVISTAの取得に失敗した場合
            string defCommand = null;
            try
            {
                defCommand = RegistryUtil.GetString(RegistryUtil.Hkey.ClassesRoot, REGKEY_COMMAND, null);
                if (defCommand == null || defCommand.Length == 0)
                {
                    NcLogger.Information(mtdBase, "既定のブラウザ種類は不明：{0}", defCommand);
                    xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.Unknown;
                    return;
                }
                string defCommand2 = defCommand.ToLower();
                // The search runs on a lowercased copy so ".EXE" also matches. The indexes found
                // are then applied to the original string, which has the same length.
                int findNum = defCommand2.IndexOf(COMMAND_SEARCH_KEY);
                if (-1 == findNum)
                {
                    NcLogger.Information(mtdBase, "既定のブラウザ種類は不明：{0}", defCommand);
                    xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.Unknown;
                    return;
                }
                // Searches backward from the ".exe" position for the last directory separator;
                // with none found, startNum is -1 and the name starts at index 0. For example,
                // with "C:\b\x.exe", findNum is 6 and startNum is 4, so Substring(5, 5) gives
                // "x.exe". A quoted command with no directory, such as "\"firefox.exe\" -url",
                // gives "\"firefox.exe", which matches neither name.
                int startNum = defCommand2.LastIndexOf(Path.DirectorySeparatorChar, findNum);
                string fileName = defCommand.Substring(startNum + 1, (findNum + COMMAND_SEARCH_KEY.Length) - (startNum + 1));
                if (fileName == null || fileName.Length == 0)
                {
                    NcLogger.Information(mtdBase, "既定のブラウザ種類は不明：{0}", defCommand);
                    xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.Unknown;
                    return;
                }

                // The comparison ignores case, so "IEXPLORE.EXE" matches even though fileName
                // keeps the original casing.
                if (string.Compare(fileName, IE_EXE_NAME, true) == 0)
                {
                    // IEの場合
                    NcLogger.Trace(mtdBase, "[Browser]既定ブラウザはIE");
                    xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.IE;
                }
                else if (string.Compare(fileName, FIREFOX_EXE_NAME, true) == 0)
                {
                    // Firefoxの場合
                    NcLogger.Trace(mtdBase, "[Browser]既定ブラウザはFirefox");
                    xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.FireFox;
                }
                else
                {
                    // その他の場合
                    NcLogger.Trace(mtdBase, "[Browser]既定ブラウザはその他");
                    // Only IE and Firefox are recognised on this path, so any other executable is
                    // recorded as Unknown.
                    xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.Unknown;
                }
            }
            catch (Exception exc)
            {
                NcLogger.Error(exc);
                // Any failure in this lookup, including a missing key, ends as Unknown, so this
                // part never passes an exception up to getInfo.
                xml.SoftwareSetting.WebBrowser.DefaultBrowser.Type = (int)DefaultBrowser.BrowserKind.Unknown;
            }
        }
    }
}
