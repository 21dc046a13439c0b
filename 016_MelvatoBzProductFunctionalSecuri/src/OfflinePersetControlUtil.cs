/*
 * Runs an external offline configuration program and manages the single INF file it is given,
 * which lives at a fixed name in the offline temp folder. Every method rebuilds that same temp
 * path from the temp folder and PERSET_INF_NAME, so they share state only through that file on
 * disk. A past INF can be copied from a per-mcid backup into temp, the program run with that INF
 * path, the asset number read back from it, and the file then copied to the result and Pref
 * folders and removed from temp. No method throws: missing inputs log a warning and failures log
 * the exception, then each returns quietly.
 */
using System;
using System.Reflection;
using System.Text;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.IO;

using Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    #pragma warning disable CS1591

    /// <summary>
    /// ITR-PERSET制御ユーティリティ
    /// </summary>
    class OfflinePersetControlUtil
    {
        /// <summary>
        /// ExecPersetModul does not compare against this value; it hands back the program's exit
        /// code unchanged for the caller to check.
        /// </summary>
        public const int RET_CODE_SUCCESS = 0;

        /// <summary>
        /// Relative path, joined to the offline program files folder before use; the INI path below
        /// is resolved the same way.
        /// </summary>
        private const string PERSET_EXE_PATH = "ITR\\FjPerSet_Offline\\ITTool\\ITBudget\\PerSet\\Perset.exe";
        private const string PERSET_INI_PATH = "ITR\\FjPerSet_Offline\\ITTool\\ITBudget\\PerSet\\Perset_Offline.ini";
        /// <summary>
        /// Only a file name, joined in turn to the temp, result, Pref and backup folders, so every
        /// copy keeps this name.
        /// </summary>
        private const string PERSET_INF_NAME = "Perset.inf";

        private LansaTraXml configXml;

        public OfflinePersetControlUtil(LansaTraXml configXml)
        {
            this.configXml = configXml;
        }
        #region パーセットモジュール実行

        /// <summary>
        /// パーセットモジュールを実行する
        /// </summary>
        public int ExecPersetModul()
        {
            string exePath = Melvato.Util.FileUtil.JoinPathName(LansaTraUtil.GetOfflineProgramFilesPath(), PERSET_EXE_PATH);
            string iniFilePath = Melvato.Util.FileUtil.JoinPathName(LansaTraUtil.GetOfflineProgramFilesPath(), PERSET_INI_PATH);
            string infFilePath = Melvato.Util.FileUtil.JoinPathName(LansaTraUtil.GetOfflineTempPath(), PERSET_INF_NAME);
            // Each path is wrapped in double quotes so that a folder containing spaces still
            // reaches the program as one argument, e.g. /INI
            // "<programfiles>\...\Perset_Offline.ini" /INF "<temp>\Perset.inf".
            string arg = string.Format("/INI \"{0}\" /INF \"{1}\"", iniFilePath, infFilePath);

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 パーセットモジュールを起動します exePath={0} args={1}", exePath, arg);

            // The exit code is logged and returned as is; no value is treated as failure here.
            int exitCode = ProcessUtil.RunWindowProgram(exePath, arg, true);

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 パーセットモジュールが終了しました exitCode={0} args={1}", exitCode, arg);

            return exitCode;
        }

        #endregion

        #region INFファイル操作

        /// <summary>
        /// 作成したINFファイルを診断結果ディレクトリとPrefにコピーする
        /// </summary>
        public void MoveInfTempToResult(string mcid, string assetNo)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 INFファイルをTEMPフォルダから診断結果ディレクトリとPrefにコピーします");

            string tempInfFile = Melvato.Util.FileUtil.JoinPathName(LansaTraUtil.GetOfflineTempPath(), PERSET_INF_NAME);
            // Each of the three checks below logs a warning and returns before anything is copied,
            // so a missing source or target leaves the temp INF in place.
            if (!Melvato.Util.FileUtil.ExistFile(tempInfFile))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "IT-R連携 ファイルが見つかりません tempInfFile={0}", tempInfFile);
                return;
            }

            string resultPath = LansaTraUtil.GetOfflineResultPathFromMcid(mcid, assetNo);
            // The null test comes first so an unresolved result path is never passed to the
            // directory check.
            if (StringUtil.IsNull(resultPath) || !Melvato.Util.FileUtil.ExistDirectory(resultPath))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "IT-R連携 ファイルが見つかりません resultPath={0}", resultPath);
                return;
            }

            string prefSmartPath = LansaTraUtil.GetOfflinePrefSmartPath();
            if (!Melvato.Util.FileUtil.ExistDirectory(prefSmartPath))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "IT-R連携 ファイルが見つかりません prefSmartPath={0}", prefSmartPath);
                return;
            }

            try
            {
                // The result folder is copied first; if this fails the method returns without
                // trying the Pref copy or deleting the temp file.
                Melvato.Util.FileUtil.CopyFile(tempInfFile, Melvato.Util.FileUtil.JoinPathName(resultPath, PERSET_INF_NAME));
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ファイルコピーに失敗しました。{0},{1}", tempInfFile, Melvato.Util.FileUtil.JoinPathName(resultPath, PERSET_INF_NAME));
                NcLogger.WriteException(ex);
                return;
            }

            try
            {
                // Reached only after the result copy succeeded; a failure here leaves the file
                // already in the result folder and the temp file still present.
                Melvato.Util.FileUtil.CopyFile(tempInfFile, Melvato.Util.FileUtil.JoinPathName(prefSmartPath, PERSET_INF_NAME));
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ファイルコピーに失敗しました。{0},{1}", tempInfFile, Melvato.Util.FileUtil.JoinPathName(prefSmartPath, PERSET_INF_NAME));
                NcLogger.WriteException(ex);
                return;
            }

            // 診断結果ディレクトリとPrefにそれぞれINFファイルをコピー終了したら、tempのファイルは消す
            try
            {
                Melvato.Util.FileUtil.DeleteFile(tempInfFile);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ファイル削除に失敗しました。{0}", tempInfFile);
                NcLogger.WriteException(ex);
                return;
            }
        }

        /// <summary>
        /// 過去のINFファイルをTEMPフォルダにコピーする
        /// </summary>
        public void CopyInfBackupToTemp(string mcid)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 過去のINFファイルをTEMPフォルダにコピーします");

            // The backup folder is looked up per mcid; when it is unresolved or lacks the INF,
            // nothing is written to temp and any INF already there stays.
            string bakPath = LansaTraUtil.GetOfflinePrefBackupPath(mcid);
            if (StringUtil.IsNull(bakPath))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "IT-R連携 ファイルが見つかりません bakPath={0}", bakPath);
                return;
            }

            string bakFile = Melvato.Util.FileUtil.JoinPathName(bakPath, PERSET_INF_NAME);
            if (!Melvato.Util.FileUtil.ExistFile(bakFile))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "IT-R連携 ファイルが見つかりません bakFile={0}", bakFile);
                return;
            }

            string tempFile = Melvato.Util.FileUtil.JoinPathName(LansaTraUtil.GetOfflineTempPath(), PERSET_INF_NAME);
            try
            {
                // A copy failure is logged and swallowed, so the caller cannot tell it apart from
                // a successful copy.
                Melvato.Util.FileUtil.CopyFile(bakFile, tempFile);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ファイルコピーに失敗しました {0},{1}", bakFile, tempFile);
                NcLogger.WriteException(ex);
                return;
            }
        }

        /// <summary>
        /// INFファイルから資産管理番号を取得する
        /// </summary>
        public String GetAssetNoFromInfFile()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 INFファイルから資産管理番号を取得します");

            string infFile = Melvato.Util.FileUtil.JoinPathName(LansaTraUtil.GetOfflineTempPath(), PERSET_INF_NAME);
            if (!Melvato.Util.FileUtil.ExistFile(infFile))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "IT-R連携 ファイルが見つかりません infFile={0}", infFile);
                return "";
            }

            try
            {
                // Read as Shift_JIS text; the using block disposes the reader even when the return
                // leaves from inside it.
                using (IniFile iniFile = new IniFile(infFile, Encoding.GetEncoding("Shift_JIS")))
                {
                    // Reads key ManageNum in section Input, with an empty string when the key is
                    // absent, so a missing file, missing key and read error all give the caller
                    // "".
                    return iniFile.Get("Input", "ManageNum", "");
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "INFファイルから資産管理番号に失敗しました");
                NcLogger.WriteException(ex);
            }
            return "";
        }

        /// <summary>
        /// TEMPディレクトリ内のINFファイルを削除する
        /// </summary>
        public void DeleteTempItrInfFile()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 TEMPディレクトリ内のINFファイルを削除します");

            string infFile = Melvato.Util.FileUtil.JoinPathName(LansaTraUtil.GetOfflineTempPath(), PERSET_INF_NAME);
            // A missing file counts as nothing to do and only logs a warning; a failed delete is
            // logged and not rethrown.
            if (!Melvato.Util.FileUtil.ExistFile(infFile))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "IT-R連携 ファイルが見つかりません infFile={0}", infFile);
                return;
            }

            try
            {
                Melvato.Util.FileUtil.DeleteFile(infFile);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "TEMPディレクトリ内のINFファイルを削除に失敗しました {0}", infFile);
                NcLogger.WriteException(ex);
            }
        }
        #endregion
    }
}
