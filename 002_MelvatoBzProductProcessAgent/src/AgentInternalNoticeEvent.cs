/*
 * Publishes agent notice events synchronously through NcEventManager, using the shared Handle
 * instance as the sender. Send logs each request, drops a request whose ID is already being
 * delivered, and otherwise builds an NcNoticeMessage at the given level and delivers it, always
 * releasing the ID afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;

using Melvato.Common;

namespace Melvato.BzProduct.Process.Agent
{
    [Serializable()]
    public class AgentInternalNoticeEvent : Melvato.Common.NeInternalNoticeEvent
    {
        public static AgentInternalNoticeEvent Handle = new AgentInternalNoticeEvent();

        /// <summary>
        /// Holds the IDs whose delivery is still running. A Send for an ID found here returns
        /// without publishing, such as a repeat Send of that ID during its own delivery.
        /// </summary>
        private static List<int> lstEid = new List<int>();

        protected override string GetEventName()
        {
            return NcMessage.GetMessage("RUA-7000");
        }

        public static void Send(Melvato.Common.NcNoticeMessage.NoticeLevel level, int eid, string message)
        {
            try
            {
                // Logging failures are swallowed, so a broken log never stops the notice from
                // being sent.
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "Send() イベントID:{0}、メッセージ:{1}", eid, String.IsNullOrEmpty(message) ? "" : message);
            }
            catch (System.Exception)
            {
            }
            if (lstEid.Contains(eid) == true)
            {
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "Send() イベントID:{0}は依頼待ち状態のため、発行しない。", eid);
                return;
            }

            lstEid.Add(eid);
            try
            {
                NcNoticeMessage noticeDate = new NcNoticeMessage(level, eid, 0, "Agent", NcMessage.GetMessage("RUA-7001"), message);
                NcEventManager.OnEventSync(Handle, noticeDate);
            }
            finally
            {
                // The ID is released only after the synchronous delivery ends, so the next Send of
                // the same ID is published again.
                lstEid.Remove(eid);
            }
        }
    }
}
