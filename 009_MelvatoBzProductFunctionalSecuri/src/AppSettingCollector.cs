/*
 * Gathers software-setting results into the shared InventryXml. AppendSecurityStatus stamps the
 * module version, then runs browser-setting collection followed by Google Desktop collection,
 * telling each whether the run is outside the logon user by negating condition.LogonUser. Any
 * exception from those steps is logged and swallowed, so the caller gets no error and whatever was
 * written before the failure stays in the xml. AppendNotLogonError is the alternative path: it
 * records failure entries carrying the given message id, one per section whose management policy
 * switch is enabled.
 */
using System;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using System.Reflection;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    /// <summary>
    /// ソフトウェア設定クラス。
    /// </summary>
    internal class AppSettingCollector : AbstractSecurityCollector, ISecurityCollector
    {
        /// <summary>
        /// ブラウザ設定を取得し情報を取得します。
        /// </summary>
        /// <param name="condition">収集条件</param>
        /// <param name="xml">Inventryエージェントとのインタフェース用xmlクラス</param>
        /// <param name="remoteSecurityCollector">リモート用のインターフェースクラス</param>
        public void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml, IRemoteSecurityCollector remoteSecurityCollector)
        {
            MethodBase mtdBase = MethodInfo.GetCurrentMethod();
            NcLogger.Trace(mtdBase, "AppendSecurityStatus start LogonUser={0}", condition.LogonUser);
            try
            {
                // The version is written before any collector runs, so it is present in the xml
                // even if a later collector throws.
                xml.SoftwareSetting.Version = base.GetModuleVersion();

                CollectBrowserSetting cbs = new CollectBrowserSetting();
                // The flag is inverted: when LogonUser is true, getInfo receives false and does
                // the full collection; when it is false, getInfo only gathers Edge version data.
                cbs.getInfo(xml, !condition.LogonUser);

                CollectGoogleDesktop cgd = new CollectGoogleDesktop();
                // Runs only after browser collection returns; an exception escaping the browser
                // step jumps to the catch and skips this call.
                cgd.getInfo(xml, !condition.LogonUser);
            }
            catch (Exception exc)
            {
                // Errors are only logged, and the method still returns normally.
                NcLogger.Error(exc);
            }
            NcLogger.Trace(mtdBase, "AppendSecurityStatus end");
        }

        /// <summary>
        /// 未ログオンエラーを取得結果としてエラーコードを登録します。
        /// </summary>
        /// <param name="xml">InventryエージェントとのインタフェースXMLクラス</param>
        /// <param name="messageId">取得できなかった理由</param>
        public void AppendNotLogonError(InventryXml xml, String messageId)
        {
            MethodBase mtdBase = MethodInfo.GetCurrentMethod();

            // IsValid looks at the IE and Firefox switches only, so with just the Edge or Chrome
            // checks enabled no browser failure entry is written.
            if (IsValid())
            {
                WebBrowser wb = new WebBrowser();
                wb.Result = false;
                wb.MessageId = messageId;
                // Replaces any WebBrowser entry already in the xml.
                xml.SoftwareSetting.WebBrowser = wb;
                NcLogger.Trace(mtdBase, "AppendNotLogonError");
            }

            // Checked independently of IsValid, so both entries, one of them or neither may be
            // written.
            if (BzManagePolicy.IsValid("SE_SW_GOD_GoogleDesktop"))
            {
                GoogleDesktopResult gd = new GoogleDesktopResult();
                gd.Result = false;
                gd.MessageId = messageId;
                // Stored under xml.Software, not xml.SoftwareSetting where the browser entry goes.
                xml.Software.GoogleDesktop = gd;
                NcLogger.Trace(mtdBase, "GoogleDesktop AppendNotLogonError");
            }
        }

        /// <summary>
        /// 管理ポリシーの設定状況を判定し、
        /// IEまたはFirefoxのブラウザ設定
        /// の判定が有効であることを確認し結果を返します。
        /// </summary>
        /// <returns>
        /// 有効な場合：true
        /// 無効な場合：false
        /// </returns>
        private Boolean IsValid()
        {
            return (BzManagePolicy.IsValid("SE_SW_WEB_IE_Check")
                    || BzManagePolicy.IsValid("SE_SW_WEB_FF_Check"));
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AppSettingCollector()
            : base()
        {
            // no op.
        }
    }
}
