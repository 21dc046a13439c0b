/*
 * Records in the inventory XML which Office XP SKUs are installed, found from uninstall registry
 * subkey names that match a product-code pattern. CollectVersion checks the policy item, attaches
 * an OfficeXPResult before collecting so a failure still leaves a result, and then calls
 * GetSKUVersion. Installed and SKUVersion are set only when at least one match is found.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    /// <summary>
    /// OfficeXPのバージョン取得を行う
    /// </summary>
    internal class OfficeXPCollector
    {
        private const string REG_KEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Matches a braced GUID whose first character is a hex digit and second is 0, 1 or 2,
        /// followed by six arbitrary characters and a fixed remainder; the pattern is not anchored,
        /// so the match can occur anywhere in the key name.
        /// </summary>
        private const string REGEX_OFFICEXP_FORMAT = @"\{[0-9A-F][0-2]......-6000-11D3-8CFE-0050048383C9\}";

        /// <summary>
        ///  OfficeXPのバージョンを取得する
        /// </summary>
        /// <param name="xml">Inventryファイル</param>
        public void CollectVersion(InventryXml xml)
        {
            MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();
            if (BzManagePolicy.IsValid(BzManageId.SE_SW_OXP_OfficeXP) == false)
            {
                NcLogger.Information(callMethod, "SE_SW_OXP_OfficeXPは無効");
                return;
            }

            OfficeXPResult result = new OfficeXPResult();
            xml.Software.OfficeXP = result;

            try
            {
                List<string> listSKUVersion = this.GetSKUVersion();
                if (0 < listSKUVersion.Count)
                {
                    result.Installed = true;
                    result.SKUVersion = listSKUVersion;
                }
                // Result true with no SKU list means the scan succeeded and found nothing.
                result.Result = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                result.Result = false;
                result.MessageId = result.MessageId = "SEC-1005";
            }
        }

        /// <summary>
        /// OfficeXPのSKUを取得する
        /// </summary>
        /// <returns>List<string>：SKU配列</returns>
        private List<string> GetSKUVersion()
        {
            System.Reflection.MethodBase callMethod = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(callMethod, "GetSKUVersion() Start");

            List<string> skuVersionList = new List<string>();

            // OfficeXPは指定したフォーマットでレジストリにキーが書き込まれるため、
            // 対象レジストリを全て取得し、ファイル名に指定したフォーマットが含まれるか調べ、
            // 含まれていれば有効なOfficeXPのレジストリと判断し、レジストリ名から対象SKUを取得する。
            System.Text.RegularExpressions.Regex regex = new Regex(REGEX_OFFICEXP_FORMAT);
            foreach (string uninstallKeyName in RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.HkeyLocalMachine, REG_KEY_UNINSTALL))
            {
                if(regex.IsMatch(uninstallKeyName))
                {
                    // Takes the characters at index 3 and 4 of the key name; for a key named
                    // {A1B2C3D4-6000-...} that gives B2, the first two of the six free characters.
                    // One entry is added per matching key, so the list can hold repeats.
                    skuVersionList.Add(uninstallKeyName.Substring(3, 2));
                }
            }
            NcLogger.Trace(callMethod, "GetSKUVersion() End");
            return skuVersionList;
        }
    }
}
