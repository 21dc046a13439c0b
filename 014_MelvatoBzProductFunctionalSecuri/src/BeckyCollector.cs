/*
 * Detects Becky! and records its version in the inventory XML. Uninstall entries are scanned for
 * an UninstallString whose file name matches B2Setup.exe, and each candidate file name from the
 * policy dictionary is probed in that folder. When a file is found, the version comes from the
 * current user's VersionString entry if present, otherwise from the file's version resource.
 * CollectVersion turns the outcome into a BeckyResult, and exceptions set Result false with a
 * message ID.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    /// <summary>
    /// Beckyバージョン情報取得クラス
    /// </summary>
    class BeckyCollector
    {
        /// <summary>レジストリ：インストールパス</summary>
        const string REG_KEY_INSTALL = @"Software\RIMArts\B2\Settings";
        /// <summary>レジストリ：uninstallパス</summary>
        const string REG_KEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>レジストリ：uninstall情報のエントリ名UninstallString</summary>
        const string REG_ENTRY_UNINSTALL_STRING = "UninstallString";
        /// <summary>レジストリ：uninstall情報のエントリ名DisplayName</summary>
        const string REG_ENTRY_DISPLAY_NAME = "DisplayName";
        /// <summary>レジストリ：Becky!バージョンのエントリ名</summary>
        const string REG_ENTRY_VERSION = "VersionString";
        /// <summary>ファイル名：既定値</summary>
        const string REGEX_INS_CHK_FILE_FORMAT = @"B2Setup.exe";

        /// <summary>
        /// バージョン情報の収集
        /// </summary>
        /// <param name="xml">XMLインベントリ情報</param>
        public void CollectVersion(InventryXml xml)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();

            // When the policy item is disabled, no result object is attached to the XML.
            if (!BzManagePolicy.IsValid("SE_SW_BEC_Becky"))
            {
                NcLogger.Information(method, "SE_SW_BEC_Beckyは無効");
                return;
            }

            BeckyResult result = new BeckyResult();
            xml.Software.Becky = result;
            try
            {
                ProductVersion info = this.GetVersion();
                if (info != null)
                {
                    result.Version = info;
                    result.Installed = true;
                }
                // Result is true even when Becky! is not found; Installed then stays at its
                // default.
                result.Result = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                result.Result = false;
                result.MessageId = result.MessageId = "SEC-1005";
            }
        }

        /// <summary>Becky!情報の収集処理</summary>
        /// <returns>情報</returns>
        private ProductVersion GetVersion()
        {
            // path2 keeps the last probed candidate across loop iterations. The existence checks
            // after each loop rely on it to know whether a hit was found.
            MethodBase method = MethodInfo.GetCurrentMethod();
            NcLogger.Trace(method, "GetVersion() Start");
            string[] regSubedKeys = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL);
            string path1 = "";
            string path2 = "";
            string fileName = "";
            // The pattern is unanchored and its dot matches any character, so any file name
            // containing that text, case-sensitively, matches.
            Regex r = new Regex(REGEX_INS_CHK_FILE_FORMAT);
            List<BzMPDicBeckyInfo> dic = BzManagePolicyDic.GetDicBeckyInfo();
            foreach (string regSubedKey in regSubedKeys)
            {
                if (Util.RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_UNINSTALL_STRING))
                {
                    path1 = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_UNINSTALL_STRING);
                    // A true return means the string has none of the invalid path characters, so
                    // only those entries go on to file name extraction.
                    if (CheckInvalidPath(path1))
                    {
                        fileName = FileUtil.GetFileNameWithoutExtension(path1) + FileUtil.GetExtension(path1);
                        if (r.IsMatch(fileName))
                        {
                            foreach (BzMPDicBeckyInfo bzMPDicBeckyInfo in dic)
                            {
                                // Becky!のインストールパスを取得します。
                                path2 = FileUtil.JoinPathName(FileUtil.GetParentDirectoryOfFilePath(path1), bzMPDicBeckyInfo.TargetFileName);
                                NcLogger.Trace(method, @"対象パス {0}", path2);
                                // The inner break keeps path2 at the first existing candidate; the
                                // check below then stops the outer scan as well.
                                if (FileUtil.ExistFile(path2))
                                {
                                    break;
                                }
                            }
                            if (FileUtil.ExistFile(path2))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            ProductVersion productVersion = new ProductVersion();
            // If no candidate existed, or no entry matched at all (path2 still ""), the method
            // returns null.
            if (FileUtil.ExistFile(path2))
            {
                if (Util.RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.CurrentUser, REG_KEY_INSTALL, REG_ENTRY_VERSION))
                {
                    NcLogger.Trace(method, "レジストリからバージョン取得");
                    string version = RegistryUtil.GetString(RegistryUtil.Hkey.CurrentUser, REG_KEY_INSTALL, REG_ENTRY_VERSION);
                    // A malformed VersionString makes new Version throw. That exception is not
                    // caught here, so CollectVersion sets Result false.
                    productVersion = ProductVersionUtil.Convert(new Version(version));
                }
                else
                {
                    NcLogger.Trace(method, "ファイルからバージョン取得");
                    FileVersionInfo info = FileVersionInfo.GetVersionInfo(path2);
                    // Minor is the decimal concatenation of the file minor and build parts. For
                    // example, minor 6 and build 26 give "626", stored as 626, and the private
                    // part becomes build.
                    string minor = info.FileMinorPart.ToString() + info.FileBuildPart.ToString();
                    productVersion.major = info.FileMajorPart;
                    productVersion.minor = int.Parse(minor);
                    productVersion.build = info.FilePrivatePart;
                }
            }
            else
            {
                productVersion = null;
            }

            NcLogger.Trace(method, "GetVersion() End");
            return productVersion;
        }

        /// <summary>
        /// Path文字列に無効な記号が含まれていないか確認
        /// </summary>
        /// <param name="path">文字列</param>
        /// <returns>チェック結果 True：有効 False：無効</returns>
        private bool CheckInvalidPath(string path)
        {
            // Returns false at the first character found in path that belongs to
            // GetInvalidPathChars.
            char[] chars = System.IO.Path.GetInvalidPathChars();
            foreach (char c in chars)
            {
                if (path.IndexOf(c) > -1)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
