/*
 * Collects OS security information. AppendSecurityStatus passes the inventory XML, the process
 * priority, the remote collector and the logon user from the condition to a CollectInformation
 * object, and its getInfo fills the XML.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using System.Reflection;


namespace Melvato.BzProduct.Functional.SecurityCheck.OsInfo {
    public class OsInfoCollector : AbstractSecurityCollector, ISecurityCollector {
        public void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml, IRemoteSecurityCollector remoteSecurityCollector) {
            MethodBase methodBase = MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "AppendSecurityStatus start");
            // This method only passes its inputs along and traces start and end; getInfo does the
            // collecting.
            CollectInformation obj = new CollectInformation(xml, condition.ProcessPriority, remoteSecurityCollector, condition.LogonUser);
            obj.getInfo();
            NcLogger.Trace(methodBase, "AppendSecurityStatus end");
        }

        public void AppendNotLogonError(InventryXml xml, string messageId) {
        }
    }
}
