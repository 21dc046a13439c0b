/*
 * Records in the inventory XML whether the FOMC tool is installed and, when a user is logged on,
 * whether its process is running. CollectInstalled first checks the management policy, then
 * attaches a FOMCResult to xml.Software before doing any work, so a failure still leaves a result
 * behind. It calls CheckInstalled, which scans the machine's uninstall registry entries, and then
 * GetFOMCProcess, which scans running process names by prefix. Any exception from these steps is
 * caught in CollectInstalled and turned into a failed result.
 */
using System;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    /// <summary>
    /// FOMCのバージョン取得と稼動チェックを行う
    /// </summary>
    internal class FOMCCollector
    {
        /// <summary>
        /// Process-name prefix tried first; if no process starts with it, GetFOMCProcess is called
        /// again with REG_DATA_DISPLAY_NAME as a second prefix.
        /// </summary>
        private const string FOMC_PROCESS_NAME = "FOMCv";

        private const string REG_KEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string REG_ENTRY_DISPLAY_NAME = "DisplayName";
        /// <summary>
        /// Exact DisplayName value that marks the product as installed, compared case-sensitively
        /// with ==; it is also reused as the second process-name prefix.
        /// </summary>
        private const string REG_DATA_DISPLAY_NAME = "SHieldMailChecker";

        /// <summary>
        /// FOMCのバージョン取得を行う
        /// </summary>
        /// <param name="xml">Inventryファイル</param>
        public void CollectInstalled(InventryXml xml)
        {
            MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();
            // When the policy item is disabled, nothing is attached to xml.Software.FOMC at all,
            // which is different from a result whose Installed is false.
            if (BzManagePolicy.IsValid(BzManageId.SE_SW_FOM_FOMC) == false)
            {
                NcLogger.Information(callMethod, "SE_SW_FOM_FOMCは無効");
                return;
            }

            FOMCResult result = new FOMCResult();
            xml.Software.FOMC = result;

            try
            {
                // Any non-null name, even an empty one, counts as logged on; a null name skips the
                // process check below.
                if (OsInformation.GetLogonUserName() != null)
                {
                    result.Logon = true;
                }
                else
                {
                    result.Logon = false;
                }

                if (this.CheckInstalled())
                {
                    result.Installed = true;
                    if (result.Logon == true)
                    {
                        // The process check runs only when the product is installed and a user is
                        // logged on; if neither prefix matches, ProcessActive is not assigned here
                        // and keeps the value the new FOMCResult started with.
                        if (this.GetFOMCProcess(FOMCCollector.FOMC_PROCESS_NAME) == true)
                        {
                            result.ProcessActive = true;
                        }
                        else if (this.GetFOMCProcess(FOMCCollector.REG_DATA_DISPLAY_NAME) == true)
                        {
                            result.ProcessActive = true;
                        }
                    }
                }
                else
                {
                    result.Installed = false;
                }

                // Result true means the checks completed, not that the product was found.
                result.Result = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                result.Result = false;
                // SEC-1005 is the same message id the Java and Office XP collectors set when
                // collection fails.
                result.MessageId = result.MessageId = "SEC-1005";
            }
        }

        /// <summary>
        ///  FOMCのインストールチェックを行う
        /// </summary>
        /// <returns>true：FOMCインストール済、false:未インストール</returns>
        private bool CheckInstalled()
        {
            System.Reflection.MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();

            // Returns true at the first uninstall subkey whose DisplayName exists and equals
            // REG_DATA_DISPLAY_NAME; the existence test comes first because GetString throws
            // NcRegistryNameNotFoundException for a missing name. No subkeys, or no match, gives
            // false.
            foreach (string strData in RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_UNINSTALL))
            {
                if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_UNINSTALL + @"\" + strData, REG_ENTRY_DISPLAY_NAME) &&
                    RegistryUtil.GetString(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_UNINSTALL + @"\" + strData, REG_ENTRY_DISPLAY_NAME) == REG_DATA_DISPLAY_NAME)
                {
                    //FOMCがインストール済
                    return true;
                }
            }

            //FOMCがインストールされていない
            return false;
        }

        /// <summary>
        /// FOMCの稼動チェックを行う
        /// </summary>
        /// <param name="targetProcess">取得対象プロセス</param>
        /// <returns>true：FOMC稼動中、false:FOMC停止中</returns>
        public bool GetFOMCProcess(string targetProcess)
        {
            System.Reflection.MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(callMethod, "GetFOMCProcess() Start. Target Process is {0}", targetProcess);

            bool ret = false;

            // Any error from the process scan reaches CollectInstalled, whose catch records it as
            // a failed result.
            try
            {
                // Matching uses a case-sensitive StartsWith on ProcessName, which has no .exe
                // extension, and stops at the first hit; with target FOMCv, a process named FOMCv2
                // matches and fomcv2 does not.
                System.Diagnostics.Process[] pArray = System.Diagnostics.Process.GetProcesses();
                string strProcessName = "";
                foreach (System.Diagnostics.Process p in pArray)
                {
                    strProcessName = p.ProcessName;
                    NcLogger.Trace(callMethod, "ProcessName:{0}", strProcessName);

                    if (strProcessName.StartsWith(targetProcess))
                    {
                        NcLogger.Information(callMethod, "FOMCツールのプロセスを検知しました。ProcessName:{0}", strProcessName);
                        ret = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            NcLogger.Trace(callMethod, "GetFOMCProcess() End");
            return ret;
        }
    }
}
