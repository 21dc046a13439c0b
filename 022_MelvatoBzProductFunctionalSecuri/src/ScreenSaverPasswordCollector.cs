/*
 * Fills the screen saver part of the password inventory when its policy is on. Two further
 * policies decide whether the native library also collects the grace period and the standby
 * password setting. The returned status fields are copied into xml.Password.ScreenSaver, with
 * unsigned values cast to int. Any exception marks the entry failed with a fixed message id.
 */
using System;
using System.Reflection;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Paswd
{
    public class ScreenSaverPasswordCollector : AbstractSecurityCollector, ISecurityCollector
    {
        public void AppendSecurityStatus(SecurityCollectCondition condition,
                                         InventryXml xml,
                                         IRemoteSecurityCollector remoteSecurityCollector)
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(mb, "AppendSecurityStatus start");

            if (!BzManagePolicy.IsValid("SE_PW_SCR_CheckScreenSaverPassword"))
            {
                NcLogger.Information(mb, "PW_SCR_CheckScreenSaverPasswordは無効");
                return;
            }

            xml.Password.Version = GetModuleVersion();

            InvScreenSaver inv = new InvScreenSaver();
            // Attached before the try so a failure still leaves an entry for the catch to mark.
            xml.Password.ScreenSaver = inv;

            try
            {
                UseSpSecPassword.ScreenSaverPasswordCondition con = new UseSpSecPassword.ScreenSaverPasswordCondition();
                UseSpSecPassword.ScreenSaverPasswordStatus status = new UseSpSecPassword.ScreenSaverPasswordStatus();

                // These flags only steer what the native side collects; dwGracePeriodTime and
                // dwStandbyPassword are copied below whatever their value.
                con.collectGracePeriod = BzManagePolicy.IsValid("SE_PW_SCR_GracePeriodTimeOut");
                con.collectStandbyPassword = BzManagePolicy.IsValid("SE_PW_SCR_StandbyPassword");

                UseSpSecPassword.GetScreenSaverPasswordStatus(con, ref status);

                inv.Result = true;
                // The casts keep UInt32 values up to int.MaxValue unchanged.
                inv.ScreenSaveActive = (int)status.dwActive;
                inv.ScreenSaverIsSecure = (int)status.dwIsSecure;
                inv.ScreenSaveTimeOut = status.lnScreenTimeOut;
                // Receives the text held in the fixed 260-character field of the native struct.
                inv.SCRNSAVEEXE = status.szScrnsaveExe;
                inv.ScreenSaverGracePeriod = (int)status.dwGracePeriodTime;
                inv.StandbyPassword = (int)status.dwStandbyPassword;
            }
            catch (Exception exception)
            {
                NcLogger.Error(exception);
                inv.Result = false;
                inv.MessageId = "SEC-1005";
            }

            NcLogger.Trace(mb, "AppendSecurityStatus end");
        }

        /// <summary>
        /// 未ログオン時のエラー出力
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="messageId"></param>
        public void AppendNotLogonError(InventryXml xml, string messageId)
        {
            // Replaces any ScreenSaver entry with a failed one carrying messageId, without setting
            // Version.
            var invScreenSaver = new InvScreenSaver();
            invScreenSaver.Result = false;
            invScreenSaver.MessageId = messageId;
            xml.Password.ScreenSaver = invScreenSaver;
        }
    }
}
