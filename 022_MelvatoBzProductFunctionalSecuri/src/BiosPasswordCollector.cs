/*
 * Fills the BIOS part of the password inventory. When the BIOS check policy is on, it asks the
 * native password library for the administrator and power-on password states and the chassis
 * types, and copies them into xml.Password.Bios. A native exception leaves the entry in place with
 * Result false and a fixed message id. AppendNotLogonError writes a failed entry carrying the
 * caller's id instead.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Paswd
{
    internal class BiosPasswordCollector : AbstractSecurityCollector, ISecurityCollector
    {
        public void AppendSecurityStatus(
            SecurityCollectCondition condition,
            InventryXml xml,
            IRemoteSecurityCollector remoteSecurityCollector)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(mb, "AppendSecurityStatus start");

            // When the policy is off, the method returns before touching xml, so neither Version
            // nor a Bios entry is written.
            if (!BzManagePolicy.IsValid("SE_PW_BIO_CheckBiosPassword"))
            {
                NcLogger.Information(mb, "PW_BIO_CheckBiosPasswordは無効");
                return;
            }

            xml.Password.Version = GetModuleVersion();
            InvBios invBios = new InvBios();
            // The entry is attached before the native call so the catch can mark this same object
            // failed and it still reaches the output.
            xml.Password.Bios = invBios;
            try
            {
                //パスワード情報取得
                UseSpSecPassword.BiosPasswordStatus status = new UseSpSecPassword.BiosPasswordStatus();
                // The int return of the native call is not read; only an exception, such as the
                // DLL failing to load, leads to the catch.
                UseSpSecPassword.GetBiosPasswordStatus(ref status);
                invBios.Result = true;
                invBios.AdminPasswordStatus = status.nAdminPasswordStatus;
                invBios.PowerOnPasswordStatus = status.nPowerOnPasswordStatus;
                invBios.ChassisType = new List<int>();
                // The marshaled buffer holds 10 ints, and nChassisTypeSize says how many to copy.
                // A size of 3 adds elements 0 to 2, and a size of 0 or less leaves the list empty.
                if (0 < status.nChassisTypeSize)
                {
                    for (int i = 0; i < status.nChassisTypeSize; ++i)
                    {
                        invBios.ChassisType.Add(status.nChassisTypeArray[i]);
                    }
                }
            }
            catch (Exception exception)
            {
                NcLogger.Error(exception);
                invBios.Result = false;
                invBios.MessageId = "SEC-1005";
            }

            NcLogger.Trace(mb, "AppendSecurityStatus end");
        }

        /// <summary>
        /// Replaces any Bios entry with a failed one carrying messageId; Version is not set on this
        /// path.
        /// </summary>
        public void AppendNotLogonError(InventryXml xml, string messageId)
        {
            var invBios = new Xml.Inventry.InvBios();
            invBios.Result = false;
            invBios.MessageId = messageId;
            xml.Password.Bios = invBios;
        }
    }
}
