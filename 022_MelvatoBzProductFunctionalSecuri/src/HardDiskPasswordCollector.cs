/*
 * Fills the hard disk part of the password inventory when its policy is on. On Windows 8.1 or
 * Server 2012 R2 and later, it calls the NVMe-aware native entry point. That call gets a
 * comma-joined list of chassis types from policy and a flag telling whether the machine's
 * manufacturer matches a policy pattern. Older systems use the plain entry point. Both results end
 * up in one HddPasswordStatus, so a single block writes the admin password status and chassis
 * types. Any exception marks the entry failed with a fixed message id.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;
using System.Text.RegularExpressions;

namespace Melvato.BzProduct.Functional.SecurityCheck.Paswd
{
    internal class HardDiskPasswordCollector : AbstractSecurityCollector, ISecurityCollector
    {
        public void AppendSecurityStatus(
            SecurityCollectCondition condition,
            InventryXml xml,
            IRemoteSecurityCollector remoteSecurityCollector)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(mb, "AppendSecurityStatus start");

            if (!BzManagePolicy.IsValid("SE_PW_HDD_CheckHDDPassword"))
            {
                NcLogger.Information(mb, "PW_HDD_CheckHDDPasswordは無効");
                return;
            }

            xml.Password.Version = GetModuleVersion();
            InvHardDisk inv = new InvHardDisk();
            // Attached before the try so a failure still leaves an entry, with Result false, for
            // the catch to fill in.
            xml.Password.HardDisk = inv;
            try
            {
                //ハードディスク情報の取得
                UseSpSecPassword.HddPasswordStatus hardDiskPasswordStatus = new UseSpSecPassword.HddPasswordStatus();
                if (OsInformation.IsWindows81orWindowsServer2012R2orLater())
                {
                    UseSpSecPassword.HddPasswordStatusExNvme hddPasswordStatusExNvme = new UseSpSecPassword.HddPasswordStatusExNvme();
                    //パソコンタイプ取得不可のパソコンID
                    StringBuilder pszNoteChassisTypes = new StringBuilder();
                    foreach (var dicNote in BzManagePolicyDic.GetDicNoteChassisType())
                    {
                        // The separator is added only once the builder is non-empty. Types 3 and 5
                        // give "3,5", and an empty dictionary gives an empty string.
                        pszNoteChassisTypes.Append((((0 < pszNoteChassisTypes.Length) ? "," : "") + dicNote.Type.ToString()));
                    }
                    hddPasswordStatusExNvme.pszNoteChassisTypes = pszNoteChassisTypes.ToString();

                    // Worked out on every call by IsNvmeTargetPC from the manufacturer name.
                    hddPasswordStatusExNvme.bNvmeTarget = IsNvmeTargetPC();

                    UseSpSecPassword.GetHardDiskPasswordStatusExNvme(ref hddPasswordStatusExNvme);
                    // Only the three fields both structs share are copied. The array reference is
                    // reused, so the common block below reads the same 10-slot buffer the NVMe
                    // call filled.
                    hardDiskPasswordStatus.nAdminPasswordStatus = hddPasswordStatusExNvme.nAdminPasswordStatus;
                    hardDiskPasswordStatus.nChassisTypeSize = hddPasswordStatusExNvme.nChassisTypeSize;
                    hardDiskPasswordStatus.nChassisTypeArray = hddPasswordStatusExNvme.nChassisTypeArray;
                }
                else
                {
                    UseSpSecPassword.GetHardDiskPasswordStatus(ref hardDiskPasswordStatus);
                }

                inv.Result = true;
                inv.PasswordStatus = hardDiskPasswordStatus.nAdminPasswordStatus;
                inv.ChassisType = new List<int>();
                // Copies the first nChassisTypeSize entries. A size of 0 or less leaves the list
                // empty, and a size above the 10 marshaled slots would index past the array and
                // end in the catch.
                if (0 < hardDiskPasswordStatus.nChassisTypeSize)
                {
                    for (int i = 0; i < hardDiskPasswordStatus.nChassisTypeSize; ++i)
                    {
                        inv.ChassisType.Add(hardDiskPasswordStatus.nChassisTypeArray[i]);
                    }
                }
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
            // Swaps in a failed entry with the given id; Version is not written here.
            var invHardDisk = new InvHardDisk();
            invHardDisk.Result = false;
            invHardDisk.MessageId = messageId;
            xml.Password.HardDisk = invHardDisk;
        }

        /// <summary>
        /// NVMEアダプタ対象PCか判定する
        /// </summary>
        /// <returns></returns>
        private bool IsNvmeTargetPC()
        {
            // Each valid policy entry holds a regular expression in ManufacturerName, which is
            // tried against the manufacturer HardInformation reports. The first match wins.
            var nvmeTargetPcManufacturerList = BzManagePolicyDic.GetDicNvmeTargetPcManufacturer();
            string machineManufacturer = HardInformation.GetComputerSystemInformation(HardInformation.ComputerSystem.Manufacturer);

            foreach (var nvmeTargetPcManufacturer in nvmeTargetPcManufacturerList)
            {
                try
                {
                    // Entries with Valid false are skipped without being tested.
                    if (nvmeTargetPcManufacturer.Valid)
                    {
                        // IsMatch looks for the pattern anywhere in the name unless the pattern is
                        // anchored, so "ab" matches "xaby".
                        if (Regex.IsMatch(machineManufacturer, nvmeTargetPcManufacturer.ManufacturerName) == true)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A malformed pattern, or a null manufacturer string, throws inside the try.
                    // The error is logged and the loop moves on, so one bad entry does not end the
                    // search.
                    NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(),
                            "Regular expression error. [{0}]", ex.Message);
                    //Do Nothing.
                }
            }
            // Reached when nothing matched, including when the list is empty.
            return false;
        }
    }
}
