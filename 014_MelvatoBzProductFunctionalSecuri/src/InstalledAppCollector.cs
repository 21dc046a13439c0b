/*
 * Fills the software section of the inventory XML by running a fixed set of per-application
 * collectors, each of which checks its own policy item and writes its own result field.
 * AppendSecurityStatus picks the set from condition.LogonUser: the logon-user pass collects the
 * Java plug-in and Firefox, and the other pass collects the Adobe products, RealPlayer, Becky,
 * Thunderbird, Office XP and FOMC. Both passes first store the module version from the base class.
 */
using System;
using System.Reflection;

using Melvato.BzProduct.Common;
using Melvato.Util;
using Melvato.Common;

using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    /// <summary>
    /// インストールAPPを扱う
    /// </summary>
    public class InstalledAppCollector : AbstractSecurityCollector, ISecurityCollector
    {
        #region Implementation of ISecurityCollector

        /// <summary>
        /// インストールAPPのセキュリティ状態を取得する。
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="xml"></param>
        /// <param name="remoteSecurityCollector"></param>
        public void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml, IRemoteSecurityCollector remoteSecurityCollector)
        {
            MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(callMethod, "AppendSecurityStatus start");

            if (condition.LogonUser == true)
            {
                xml.Software.Version = base.GetModuleVersion();

                new JavaRuntimePluginCollector().CollectVersion(xml);
                new FirefoxCollector().CollectVersion(xml); 
            }
            else
            {
                xml.Software.Version = base.GetModuleVersion();
 
                new AdobeFlashPlayerCollector().CollectVersion(xml);
                new AdobeReaderCollector().CollectVersion(xml);
                new AdobeAcrobatCollector().CollectVersion(xml);
                new RealPlayerCollector().CollectVersion(xml);
                new BeckyCollector().CollectVersion(xml);
                new ThunderbirdCollector().CollectVersion(xml);
                new OfficeXPCollector().CollectVersion(xml);
                // FOMC is collected in the pass without LogonUser, but its own logon test still
                // decides whether it looks at running processes.
                new FOMCCollector().CollectInstalled(xml);
            }

            NcLogger.Trace(callMethod, "AppendSecurityStatus end");
        }

        /// <summary>
        /// Instead of collecting, this records a failed Java plug-in result carrying the caller's
        /// message id, and only when the Java policy item is enabled; it replaces any Java result
        /// already set on xml.Software.
        /// </summary>
        public void AppendNotLogonError(InventryXml xml, string messageId)
        {
            //JavaRuntimePlugin
            if (BzManagePolicy.IsValid(BzManageId.SE_SW_JAV_JavaRuntimePlugin) == true)
            {
                JavaRuntimePluginResult result = new JavaRuntimePluginResult();
                result.Result = false;
                result.MessageId = messageId;

                xml.Software.JavaRuntimePlugin = result;

            }
        }
        #endregion
    }
}
