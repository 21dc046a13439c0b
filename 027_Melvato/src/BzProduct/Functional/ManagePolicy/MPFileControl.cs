/*
 * Finds, checks, downloads and prunes the local operational policy files: the shared dictionary,
 * the user dictionary and the per-policy files kept under a policy ID and version folder. Every
 * location comes from two path builders, which pick a base folder by which component is running:
 * agent, console, or anything else. Existence checks look for fixed file names in a set order.
 * Downloads go through ManagePolicyIF into a temporary file, which is then moved onto a fixed
 * name. For a policy download, the ID and version come from the file's own content, read by
 * BzManagePolicy from the temp folder, so that folder is cleared of earlier ManagePolicy.* files
 * first. A cleanup routine deletes every other policy folder and records in a registry DWORD that
 * it has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;

namespace Melvato.BzProduct.Functional.ManagePolicy
{
    /// <summary>
    /// 運用ポリシーファイルの制御クラス
    /// </summary>
    public static class MPFileControl
    {
        /// <summary>
        /// ポリシーファイルの種別
        /// </summary>
        public enum ManagePolicyType
        {
            /// <summary>
            /// PDZ
            /// </summary>
            PDZ = 100,

            /// <summary>
            /// PDX
            /// </summary>
            PDX = 200,

            /// <summary>
            /// PDX整合性確認ファイル
            /// </summary>
            PDX_HASH = 250,

            /// <summary>
            /// PDZX
            /// </summary>
            PDZX = 400,
        }

        /// <summary>
        /// 運用ポリシー辞書の存在確認を行います
        /// </summary>
        /// <returns>存在:true 未存在:false</returns>
        public static bool IsExistManagePolicyDicFile()
        {
            // 辞書パス
            string strPath = GetManagePolicyDicPath();

            // 辞書の確認
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(strPath, "ManagePolicyDic.pdzx")))
            {
                return true;
            }
            // A missing .pdzx is not final: the older .pdz and plain .xml dictionaries also count,
            // and the first name found ends the search.
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(strPath, "ManagePolicyDic.pdz")))
            {
                return true;
            }
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(strPath, "ManagePolicyDic.xml")))
            {
                return true;
            }

            // Reached only when none of the three dictionary names exists in the template folder.
            return false;
        }

        /// <summary>
        /// 運用ポリシー辞書のパスを取得します
        /// </summary>
        /// <returns>パス</returns>
        public static string GetManagePolicyDicPath()
        {
            // The agent flag is tested first, so it wins if both flags are set. The result is
            // ProgramData\Pref\Policy\template for the agent, the user app data folder plus
            // Manage\Policy\template\ (with a trailing separator) for the console, and
            // ProgramData\Manage\Policy\template otherwise. Both dictionaries are checked and
            // stored here.
            return (  NcManager.IsRunAgentComponent ? FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\Policy\\template")
                    : NcManager.IsRunConsoleComponent ? FileUtil.JoinPathName(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, "Manage\\Policy\\template\\")
                    : FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Manage\\Policy\\template"));
        }

        /// <summary>
        /// ポリシーユーザー辞書の存在確認を行います
        /// </summary>
        /// <returns>存在:true 未存在:false</returns>
        public static bool IsExistManagePolicyUserDicFile()
        {
            // 辞書パス
            string strPath = GetManagePolicyDicPath();

            // 辞書の確認
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(strPath, string.Format("{0}{1}", "ManagePolicyUserDic", ".pdzx"))))
            {
                // The user dictionary is probed in the same order as the main one: .pdzx, then
                // .pdz, then .xml, with the first hit returning.
                return true;
            }
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(strPath, string.Format("{0}{1}", "ManagePolicyUserDic", ".pdz"))))
            {
                return true;
            }
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(strPath, string.Format("{0}{1}", "ManagePolicyUserDic", ".xml"))))
            {
                return true;
            }

            // False only when none of the three user dictionary names is present in the template
            // folder.
            return false;
        }

        /// <summary>
        /// 指定のフォルダ内にポリシーユーザー辞書があるか判定を行います。
        /// </summary>
        /// <param name="path">指定のフォルダパス</param>
        /// <returns>存在する(True) 存在しない(False)</returns>
        public static bool IsExistManagePolicyUserDicFile(string path)
        {
            // The path is only formatted into the log when debug output is enabled.
            if (NcLogger.ValidDebug())
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "ファイルパス:{0}", path);
            }

            // 辞書の確認
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(path, string.Format("{0}{1}", "ManagePolicyUserDic", ".pdzx"))))
            {
                // Same probe order as the parameterless overload, but relative to the caller's
                // folder instead of the template folder.
                return true;
            }
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(path, string.Format("{0}{1}", "ManagePolicyUserDic", ".pdz"))))
            {
                return true;
            }
            if (true == FileUtil.ExistFile(FileUtil.JoinPathName(path, string.Format("{0}{1}", "ManagePolicyUserDic", ".xml"))))
            {
                return true;
            }

            // None of ManagePolicyUserDic.pdzx, .pdz or .xml exists in the given folder.
            return false;
        }

        /// <summary>
        /// 固有の運用ポリシー定義ファイルの存在チェックを行います。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシーバージョン</param>
        /// <returns>true:存在する false:存在しない</returns>
        public static bool IsExistManagePolicyFile(long policyID, string policyVer)
        {
            // All four probes always run, each looking inside GetManagePolicyDirectory(policyID,
            // policyVer).
            bool isExistPdx = MPFileControl.IsExistManagePolicyFilePdzx(policyID, policyVer);
            bool isExistPdz = MPFileControl.IsExistManagePolicyFilePdz(policyID, policyVer);
            bool isExistXml = MPFileControl.IsExistManagePolicyFilePdx(policyID, policyVer);
            bool isExistXmlHash = MPFileControl.IsExistManagePolicyFilePdxHash(policyID, policyVer);
            // && binds tighter than ||, so the result is pdzx || pdz || (pdx && check). For
            // example, a folder holding only ManagePolicy.pdx gives false, and adding
            // ManagePolicy.pdx.check makes it true. A plain ManagePolicy.xml alone already makes
            // the pdzx probe true.
            return (isExistPdx || isExistPdz || isExistXml && isExistXmlHash);
        }

        /// <summary>
        /// 固有の運用ポリシー定義ファイルの存在チェックを行います(PDZファイル)。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシーバージョン</param>
        /// <returns>true:存在する false:存在しない</returns>
        public static bool IsExistManagePolicyFilePdz(long policyID, string policyVer)
        {
            // Each format probe also accepts ManagePolicy.xml, so a plain XML policy satisfies the
            // .pdz, .pdx and .pdzx checks alike.
            string name = "ManagePolicy";
            List<string> listFile = new List<string>();
            listFile.Add(name + ".pdz");
            listFile.Add(name + ".xml");
            return MPFileControl.IsExistManagePolicyFile(policyID, policyVer, listFile.ToArray());
        }

        /// <summary>
        /// 固有の運用ポリシー定義ファイルの存在チェックを行います(PDXファイル)。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシーバージョン</param>
        /// <returns>true:存在する false:存在しない</returns>
        public static bool IsExistManagePolicyFilePdx(long policyID, string policyVer)
        {
            string name = "ManagePolicy";
            List<string> listFile = new List<string>();
            listFile.Add(name + ".pdx");
            listFile.Add(name + ".xml");
            return MPFileControl.IsExistManagePolicyFile(policyID, policyVer, listFile.ToArray());
        }

        /// <summary>
        /// 固有の運用ポリシー定義ファイルの存在チェックを行います(PDX整合性確認ファイル)。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシーバージョン</param>
        /// <returns>true:存在する false:存在しない</returns>
        public static bool IsExistManagePolicyFilePdxHash(long policyID, string policyVer)
        {
            // The integrity file is the only name tried, so this is true only when
            // ManagePolicy.pdx.check itself exists.
            List<string> listFile = new List<string>();
            listFile.Add("ManagePolicy.pdx.check");
            return MPFileControl.IsExistManagePolicyFile(policyID, policyVer, listFile.ToArray());
        }

        /// <summary>
        /// 運用ポリシー定義固有のファイル存在チェックを行います（PDZXファイル）。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシーバージョン</param>
        /// <returns>true:存在する false:存在しない</returns>
        public static bool IsExistManagePolicyFilePdzx(long policyID, string policyVer)
        {
            string name = "ManagePolicy";
            List<string> listFile = new List<string>();
            listFile.Add(name + ".pdzx");
            listFile.Add(name + ".xml");
            return MPFileControl.IsExistManagePolicyFile(policyID, policyVer, listFile.ToArray());
        }

        /// <summary>
        /// 運用ポリシーファイルへのパスのを取得する。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシーバージョン</param>
        /// <param name="type">取得するファイル(ManagePolicyType)</param>
        /// <returns>運用ポリシーファイルが存在するパス</returns>
        public static string GetManagePolicyFilePath(long policyID, string policyVer, ManagePolicyType type)
        {
            // Builds the policy's folder first and then appends one fixed file name per type, so
            // the result does not depend on whether the file exists.
            string path = GetManagePolicyDirectory(policyID, policyVer);
            string name = "ManagePolicy";

            switch (type)
            {
                case ManagePolicyType.PDZ:
                    // 適用ファイル
                    path = FileUtil.JoinPathName(path, name + ".pdz");
                    break;
                case ManagePolicyType.PDX:
                    // 適用ファイル
                    path = FileUtil.JoinPathName(path, name + ".pdx");
                    break;
                case ManagePolicyType.PDX_HASH:
                    // 整合性確認ファイル
                    path = FileUtil.JoinPathName(path, "ManagePolicy.pdx.check");
                    break;
                case ManagePolicyType.PDZX:
                    // 適用ファイル
                    path = FileUtil.JoinPathName(path, name + ".pdzx");
                    break;
                // For a value outside the four members, the error is logged and the bare folder
                // path from GetManagePolicyDirectory is returned, with no file name appended.
                default:
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシーファイルパスの作成時に未知のファイル形式が指定されました(type = " + type + ")");
                    break;
            }
            return path;
        }

        /// <summary>
        /// 運用ポリシーが展開してあるフォルダのパスを取得する。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシーバージョン</param>
        /// <returns>運用ポリシーが存在するフォルダのパス</returns>
        public static string GetManagePolicyDirectory(long policyID, string policyVer)
        {
            // The folder is {base}\{policyID}\{policyVer}, with the version inserted as given. For
            // example, the agent with ID 12 and version "3" gets ProgramData\Pref\Policy\12\3, and
            // an empty version leaves a trailing separator after the ID.
            string result = string.Empty;

            // Uses the same component choice as GetManagePolicyDicPath: Pref\Policy under
            // ProgramData for the agent, Manage\Policy under user app data for the console, and
            // Manage\Policy under ProgramData otherwise.
            if (NcManager.IsRunAgentComponent)
            {
                // 適用ファイル
                result = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, string.Format(@"Pref\Policy\{0}\{1}", policyID.ToString(), policyVer));
            }
            else if (NcManager.IsRunConsoleComponent)
            {
                result = FileUtil.JoinPathName(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, string.Format(@"Manage\Policy\{0}\{1}", policyID.ToString(), policyVer));
            }
            else
            {
                result = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, string.Format(@"Manage\Policy\{0}\{1}", policyID.ToString(), policyVer));
            }

            // フォルダパスを返す
            return result;
        }

        /// <summary>
        /// 固有の運用ポリシー定義ファイルの存在チェックを行う。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシーバージョン</param>
        /// <param name="files">チェック対象ファイル一覧</param>
        /// <returns>true:存在する false:存在しない</returns>
        private static bool IsExistManagePolicyFile(long policyID, string policyVer, string[] files)
        {
            // Names are tried in array order and the first existing one returns true; an empty
            // array returns false.
            string strPath = GetManagePolicyDirectory(policyID, policyVer);
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "ファイルパス:{0}", strPath);
            foreach (string strFile in files)
            {
                if (true == FileUtil.ExistFile(FileUtil.JoinPathName(strPath, strFile)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ポリシー情報が指定のディレクトリに存在するか判定します。
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <returns>存在する(True) 存在しない(False)</returns>
        public static bool IsExistManagePolicyFile(long policyID)
        {
            // Uses the literal folder name "LastUpdate" as the version, so this checks
            // {base}\{policyID}\LastUpdate with the combined rule of the two-argument overload.
            return IsExistManagePolicyFile(policyID, "LastUpdate");
        }

        #region 運用ポリシーダウンロード

        /// <summary>
        /// ローカルに格納されている運用ポリシーの整合性チェックを行う
        /// </summary>
        /// <param name="policyID">ポリシーID</param>
        /// <param name="policyVer">ポリシー版情報</param>
        /// <returns>true:問題なし false:ダウンロードが必要</returns>
        public static bool VerifyLocalManagePolicy(long policyID, string policyVer)
        {
            // Only the pdx form is hash-checked. IsExistManagePolicyFilePdx is also true for a
            // plain ManagePolicy.xml, so that case needs a check file too.
            bool isExistPdx = MPFileControl.IsExistManagePolicyFilePdx(policyID, policyVer);
            bool isExistPdxHash = MPFileControl.IsExistManagePolicyFilePdxHash(policyID, policyVer);

            // With neither .pdx nor .xml present there is nothing to verify, so true is returned
            // even when no policy file exists at all.
            if (!isExistPdx)
            {
                return true;
            }

            // pdx や hashがなくなっちゃってたら、アップデートさせるため、必ずダウンロードさせる。
            if (!isExistPdxHash)
            {
                // A pdx without its check file cannot be verified, so false tells the caller to
                // download again.
                return false;
            }

            // チェックファイルを開く
            string pdxFile = GetManagePolicyFilePath(policyID, policyVer, ManagePolicyType.PDX);
            string checkFile = GetManagePolicyFilePath(policyID, policyVer, ManagePolicyType.PDX_HASH);
            // The hash is computed from the local pdx file at its fixed path, and compared below
            // with the text the server supplied in the check file.
            string pdxHashString = NcCoding.ComputeHashSHA512(pdxFile);
            using (StreamReader sr = new StreamReader(checkFile))
            {
                // ファイル情報が何も書かれていない場合はエラーだが、ハッシュを上書きしたものとかちゃんとダウンロードさせる。
                string serverHashString = sr.ReadToEnd();
                // StreamReader.ReadToEnd returns an empty string rather than null for an empty
                // file, so an empty check file lands here and forces a download.
                if (serverHashString == null || serverHashString.Length == 0)
                {
                    return false;
                }
                // The whole content of the check file, as read, must equal the computed hash
                // string; any difference forces a download.
                if (pdxHashString.CompareTo(serverHashString) != 0)
                {
                    return false;
                }
            }

            // 整合性に問題なし
            return true;
        }

        /// <summary>
        /// ユーザー辞書と辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新规ファイルダウンロード失敗</returns>
        public static bool DownloadNewManagedPolicyDicForce()
        {
            // Both dictionaries are fetched with force and an empty version, user dictionary
            // first. The returned value reflects only the main dictionary call.
            bool isDicUpdated = MPFileControl.DownloadManagedPolicyUserDic(string.Empty, true);
            bool isUpdated = MPFileControl.DownloadManagedPolicyDic(string.Empty, true);
            return isUpdated;
        }

        /// <summary>
        /// ユーザー辞書と辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新规ファイルダウンロード失敗</returns>
        public static bool DownloadNewManagedPolicyDicForce(out bool isWebError, out string errorMsg)
        {
            // The user dictionary goes first. On a web error the method returns at once with that
            // call's result and error text, and the main dictionary is not attempted.
            bool isDicUpdated = MPFileControl.DownloadManagedPolicyUserDic(string.Empty, true, out isWebError, out errorMsg);
            if (isWebError)
            {
                return isDicUpdated;
            }
            // This call assigns isWebError and errorMsg again, so the caller sees only the main
            // dictionary's error state.
            bool isUpdated = MPFileControl.DownloadManagedPolicyDic(string.Empty, true, out isWebError, out errorMsg);
            return isUpdated;
        }

        /// <summary>
        /// ユーザー辞書と辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新规ファイルダウンロード失敗</returns>
        public static bool DownloadManagedPolicyDicIfUpdated()
        {
            // Each private overload reads the installed version when a file exists, or forces a
            // download when none does. Only the main dictionary result is returned.
            bool isDicUpdated = MPFileControl.DownloadManagedPolicyUserDic();
            bool isUpdated = MPFileControl.DownloadManagedPolicyDic();
            return isUpdated;
        }

        /// <summary>
        /// A web error from either dictionary returns false, leaving that call's error flag and
        /// message in the outputs. Otherwise the result of the main dictionary download is
        /// returned.
        /// </summary>
        public static bool DownloadManagedPolicyDicIfUpdated(out bool isWebError, out string errorMsg)
        {
            bool isDicUpdated = MPFileControl.DownloadManagedPolicyUserDic(out isWebError, out errorMsg);
            if (isWebError)
            {
                return false;
            }
            bool isUpdated = MPFileControl.DownloadManagedPolicyDic(out isWebError, out errorMsg);
            if (isWebError)
            {
                return false;
            }
            return isUpdated;
        }
        /// <summary>
        /// 運用ポリシー辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新規ファイルダウンロード失敗</returns>
        private static bool DownloadManagedPolicyDic()
        {
            // The version stays empty and force becomes true when no dictionary file of any format
            // exists. Otherwise the installed version is read and passed on without force.
            bool isForceDownload = false;
            string strPolicyInfoVersion = string.Empty;

            if (true == MPFileControl.IsExistManagePolicyDicFile())
            {
                // The dictionary must be initialized before GetPolicyInfoVersion can report the
                // installed version.
                BzManagePolicyDic.Initialize(NcComponent.Active);
                strPolicyInfoVersion = BzManagePolicyDic.GetPolicyInfoVersion();
            }
            else
            {
                // ファイルが無いため強制的にダウンロードする
                isForceDownload = true;
            }
            return DownloadManagedPolicyDic(strPolicyInfoVersion, isForceDownload);
        }

        /// <summary>
        /// 運用ポリシー辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新規ファイルダウンロード失敗</returns>
        private static bool DownloadManagedPolicyDic(out bool isWebError, out string errorMsg)
        {
            bool isForceDownload = false;
            string strPolicyInfoVersion = string.Empty;

            if (true == MPFileControl.IsExistManagePolicyDicFile())
            {
                // The dictionary is initialized the same way as in the overload above. Here the
                // download's web error flag and message are passed back out.
                BzManagePolicyDic.Initialize(NcComponent.Active);
                strPolicyInfoVersion = BzManagePolicyDic.GetPolicyInfoVersion();
            }
            else
            {
                // ファイルが無いため強制的にダウンロードする
                isForceDownload = true;
            }
            return DownloadManagedPolicyDic(strPolicyInfoVersion, isForceDownload, out isWebError, out errorMsg);
        }

        /// <summary>
        /// 運用ポリシー辞書ファイルのダウンロード
        /// </summary>
        /// <param name="version">バージョン</param>
        /// <param name="force">強制フラグ：true 無視する false しない</param>
        /// <returns>true:新規ファイルダウンロード成功 false:新規ファイルダウンロード失敗</returns>
        public static bool DownloadManagedPolicyDic(string version, bool force)
        {
            // Wrapper for callers that do not need the error details; the out values are
            // discarded.
            bool isWebError = false;
            string errorMsg = "";
            return DownloadManagedPolicyDic(version, force, out isWebError, out errorMsg);
        }
        /// <summary>
        /// 運用ポリシー辞書ファイルのダウンロード
        /// </summary>
        /// <param name="version">バージョン</param>
        /// <param name="force">強制フラグ：true 無視する false しない</param>
        /// <returns>true:新規ファイルダウンロード成功 false:新規ファイルダウンロード失敗</returns>
        public static bool DownloadManagedPolicyDic(string version, bool force, out bool isWebError, out string errorMsg)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            isWebError = false;
            errorMsg = "";
            // The temp name always ends in .pdzx, whatever format the server sends. Any file left
            // at that path is deleted before the interface writes to it.
            string strTempDownloadName = NcEnvironment.MakeTempFilePath("ManagePolicyDic.pdzx");

            // ファイル名を作成
            if (true == FileUtil.ExistFile(strTempDownloadName))
            {
                FileUtil.DeleteFile(strTempDownloadName);
            }

            ManagePolicyIF managePolicyIF = new ManagePolicyIF();     // サーバーとの通信を行うクラスを作成

            // 運用ポリシー辞書の取得
            BzResponse response = managePolicyIF.GetManagedPolicyDic(version, force, strTempDownloadName);
            // There are four outcomes. Success with a download moves the file into place and
            // returns true. Success without a download also returns true. A failure that is not a
            // web error returns false with isWebError still false. A web error returns false and
            // fills isWebError and errorMsg.
            if (response.IsSuccess())
            {
                if (true == response.Downloaded)
                {
                    // ファイルのダウンロード
                    NcLogger.Information(method, "運用ポリシー辞書ファイルをダウンロード");
                    try
                    {
                        // The template folder is created on demand, since a first download may
                        // come before any dictionary exists.
                        string dicPath = GetManagePolicyDicPath();
                        if (!FileUtil.ExistDirectory(dicPath))
                        {
                            FileUtil.CreateDirectory(dicPath);
                        }

                        // ファイル名
                        string dicFile;
                        // The stored name follows the server's DownloadFileName: a .pdz extension
                        // (any case) gives ManagePolicyDic.pdz, and anything else, including a
                        // null or empty name, gives ManagePolicyDic.pdzx.
                        if (IsPdzFile(response.DownloadFileName))
                        {
                            dicFile = FileUtil.JoinPathName(dicPath, "ManagePolicyDic.pdz");
                        }
                        else
                        {
                            dicFile = FileUtil.JoinPathName(dicPath, "ManagePolicyDic.pdzx");
                        }

                        // Only a file with the same target name is replaced. A dictionary of the
                        // other format stays in the folder, and IsExistManagePolicyDicFile checks
                        // .pdzx before .pdz.
                        if (FileUtil.ExistFile(dicFile))
                        {
                            FileUtil.DeleteFile(dicFile);
                        }
                        FileUtil.MoveFile(strTempDownloadName, dicFile);
                        return true;
                    }
                    catch (Exception e)
                    {
                        // Failures while creating the folder, deleting or moving are logged and
                        // reported as false without setting isWebError.
                        NcLogger.WriteException("DownloadManagedPolicyDic", e);
                        return false;
                    }
                }
                else
                {
                    // 運用ポリシー辞書のダウンロードは無し
                    NcLogger.Trace(method, "運用ポリシー辞書ファイルのダウンロードは無し");
                    // The server reported nothing new to download, which counts as success.
                    return true;
                }
            }
            else
            {
                // A failed response that is not a web error is logged as a warning only, so
                // callers can carry on; isWebError stays false.
                if (response.IsWebError() == false)
                {
                    NcLogger.Warning(method, "運用ポリシー辞書情報が存在しないため処理を継続いたします。");
                    return false;
                }

                // 失敗
                NcLogger.Error(method, "運用ポリシー辞書ファイルのダウンロードは失敗");

                // Only web errors fill the out values, with the message taken from the response by
                // ServerIFUtil.
                isWebError = true;
                errorMsg = ServerIFUtil.GetErrorMessage(response);
                return false;
            }
        }

        /// <summary>
        /// 運用ポリシーユーザー辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新規ファイルダウンロード失敗</returns>
        private static bool DownloadManagedPolicyUserDic()
        {
            bool isForceDownload = false;
            string strPolicyInfoVersion = string.Empty;

            // ファイルがあるか
            if (true == MPFileControl.IsExistManagePolicyUserDicFile())
            {
                // The user dictionary must be initialized before its installed version can be
                // read; when no file exists, the version stays empty and force is set.
                BzManagePolicyUserDic.Initialize(NcComponent.Active);
                strPolicyInfoVersion = BzManagePolicyUserDic.GetPolicyInfoVersion();
            }
            else
            {
                // ファイルが無いため強制的にダウンロードする
                isForceDownload = true;
            }

            // ダウンロード
            return DownloadManagedPolicyUserDic(strPolicyInfoVersion, isForceDownload);
        }

        /// <summary>
        /// 運用ポリシーユーザー辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新規ファイルダウンロード失敗</returns>
        private static bool DownloadManagedPolicyUserDic(out bool isWebError, out string errorMsg)
        {
            bool isForceDownload = false;
            string strPolicyInfoVersion = string.Empty;

            // ファイルがあるか
            if (true == MPFileControl.IsExistManagePolicyUserDicFile())
            {
                // Same version lookup as the overload above, but the download's web error flag and
                // message are passed back out.
                BzManagePolicyUserDic.Initialize(NcComponent.Active);
                strPolicyInfoVersion = BzManagePolicyUserDic.GetPolicyInfoVersion();
            }
            else
            {
                // ファイルが無いため強制的にダウンロードする
                isForceDownload = true;
            }

            // ダウンロード
            return DownloadManagedPolicyUserDic(strPolicyInfoVersion, isForceDownload, out isWebError, out errorMsg);
        }

        /// <summary>
        /// 運用ポリシーユーザー辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新規ファイルダウンロード失敗</returns>
        private static bool DownloadManagedPolicyUserDic(string version, bool force)
        {
            // Wrapper that discards the error outputs of the full overload.
            bool iswebError = false;
            string errorMsg = "";
            // ダウンロード
            return DownloadManagedPolicyUserDic(version, force,out iswebError, out errorMsg);
        }

        /// <summary>
        /// 運用ポリシーユーザー辞書ファイルのダウンロード
        /// </summary>
        /// <returns>true:新規ファイルダウンロード成功 false:新規ファイルダウンロード失敗</returns>
        private static bool DownloadManagedPolicyUserDic(string version, bool force, out bool isWebError, out string errorMsg)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            isWebError = false;
            errorMsg = "";
            // This name serves as both the temp file name and the final stored name; it is
            // switched to .pdz below when the server's file is a .pdz.
            string strDownloadFile = "ManagePolicyUserDic.pdzx";
            string strTempDownloadName = NcEnvironment.MakeTempFilePath(strDownloadFile);

            // ファイル名を作成
            if (true == FileUtil.ExistFile(strTempDownloadName))
            {
                FileUtil.DeleteFile(strTempDownloadName);
            }

            ManagePolicyIF managePolicyIF = new ManagePolicyIF();     // サーバーとの通信を行うクラスを作成

            // 辞書取得
            BzResponse response = managePolicyIF.GetManagedPolicyUserDic(version, force, strTempDownloadName);
            // Same four outcomes as the main dictionary download: moved and true, nothing new and
            // true, non-web failure and false, or web error with the out values filled.
            if (response.IsSuccess())
            {
                if (true == response.Downloaded)
                {
                    // ファイルのダウンロード
                    NcLogger.Information(method, "運用ポリシーユーザー辞書ファイルをダウンロード");
                    try
                    {
                        // 辞書パス
                        string dicPath = GetManagePolicyDicPath();
                        if (!FileUtil.ExistDirectory(dicPath))
                        {
                            FileUtil.CreateDirectory(dicPath);
                        }

                        // A .pdz from the server is stored as ManagePolicyUserDic.pdz, and
                        // everything else keeps the .pdzx name. The temp file itself is always
                        // .pdzx.
                        if (IsPdzFile(response.DownloadFileName))
                        {
                            strDownloadFile = "ManagePolicyUserDic.pdz";
                        }

                        // ファイル名
                        string fileName = FileUtil.JoinPathName(dicPath, strDownloadFile);
                        if (FileUtil.ExistFile(fileName))
                        {
                            FileUtil.DeleteFile(fileName);
                        }
                        // An existing file with the same name was deleted just above, so the move
                        // does not collide. A user dictionary in the other format is left in
                        // place.
                        FileUtil.MoveFile(strTempDownloadName, fileName);
                        return true;
                    }
                    catch (Exception e)
                    {
                        NcLogger.WriteException("DownloadManagedPolicyUserDic", e);
                        return false;
                    }
                }
                else
                {
                    // 運用ポリシー辞書のダウンロードは無し
                    NcLogger.Trace(method, "運用ポリシーユーザー辞書ファイルのダウンロードは無し");
                    return true;
                }
            }
            else
            {
                // A non-web failure is only a warning and returns false with isWebError false.
                if (response.IsWebError() == false)
                {
                    NcLogger.Warning(method, "運用ポリシーユーザー辞書情報が存在しないため処理を継続いたします。");
                    return false;
                }
                // 失敗
                NcLogger.Error(method, "運用ポリシーユーザー辞書ファイルのダウンロードは失敗");
                isWebError = true;
                errorMsg = ServerIFUtil.GetErrorMessage(response);
                return false;
            }
        }

        /// <summary>
        /// 新規の運用ポリシーファイルをダウンロードする。
        /// </summary>
        /// <param name="downloaded">true:新規ファイルダウンロード</param>
        /// <param name="policyId">最新版の運用ポリシーID</param>
        /// <param name="version">最新版の運用ポリシーバージョン</param>
        /// <returns>true:正常終了 false;それ以外</returns>
        public static bool DownloadNewManagedPolicy(out bool downloaded, out long policyId, out string version)
        {
            // Passes ID 0, an empty version and no force. The real ID and version come back
            // through the out parameters, read from the downloaded content.
            return MPFileControl.DownloadManagedPolicy(0, string.Empty, false, out downloaded, out policyId, out version);
        }

        /// <summary>
        /// 運用ポリシーファイルをダウンロードする。
        /// </summary>
        /// <param name="policyID">取得する運用ポリシーのポリシーID/param>
        /// <param name="version">取得する運用ポリシーのバージョン</param>
        /// <param name="downloaded">ダウンロードした場合はtrue</param>
        /// <param name="newPolicyId">ダウンロードした運用ポリシーのポリシーID</param>
        /// <param name="newVersion">ダウンロードした運用ポリシーのバージョン</param>
        /// <returns>true:正常終了 false;それ以外</returns>
        public static bool DownloadManagedPolicy(long policyID, string version, bool force, out bool downloaded, out long newPolicyId, out string newVersion)
        {
            // All out values are reset first, so a false return leaves them at 0, empty and false
            // unless a download took place.
            MethodBase method = MethodInfo.GetCurrentMethod();
            newPolicyId = 0;
            newVersion = string.Empty;

            // ダウンロードしたかどうかのフレグ
            downloaded = false;

            // 作業ディレクトリのパスを取得
            string workPath = NcEnvironment.TempDirectoryPathName;

            // サーバからダウンロードして例外保存するファイルのパスを取得
            string tmpFileName = FileUtil.JoinPathName(workPath, "ManagePolicy.tmp");

            // 作業用フォルダ内のポリシーファイルを削除する
            foreach (string path in Directory.GetFiles(workPath, "ManagePolicy.*"))
            {
                // Every ManagePolicy.* in the temp folder is removed, because
                // BzManagePolicy.Initialize below reads the whole folder and must see only this
                // download. This runs outside the try, so exceptions here reach the caller.
                FileUtil.DeleteFile(path);
            }

            // The policy is written to the temporary ManagePolicy.tmp and renamed once its real
            // extension is known.
            ManagePolicyIF managePolicyIF = new ManagePolicyIF();   // サーバーとの通信を行うクラスを作成

            // ポリシーデータを取得
            BzResponse response = managePolicyIF.GetManagedPolicy(policyID, version, force, tmpFileName, 1);

            // HTTP結果のチェック
            if (response.IsSuccess())
            {
                // From here on, downloaded stays true even if a later step fails and false is
                // returned.
                if (true == response.Downloaded)
                {
                    // ファイルのダウンロード
                    NcLogger.Information(method, "運用ポリシー適用ファイルをダウンロード");

                    // ダウンロードは行われたので、その情報を保存する
                    downloaded = true;
                    try
                    {
                        // 正しく展開できるかの確認 & 拡張子の決定
                        string extension = FileUtil.GetExtension(response.DownloadFileName);
                        // For a name ending in .pdzx, the extension before it is checked. For
                        // example, p.7z.pdzx gives .pdzx and then .7z, which combine into
                        // .7z.pdzx, while p.pdzx keeps just .pdzx.
                        string extension2 = null;
                        if (extension.ToLower() == ".pdzx")
                        {
                            extension2 = FileUtil.GetExtension(FileUtil.GetFileNameWithoutExtension(response.DownloadFileName));
                            if (extension2.ToLower() == ".7z")
                            {
                                extension = extension2 + extension;
                            }
                        }

                        // ファイル名は固定(ポリシーID&バージョンは中身より取得する)
                        string tmpName = "ManagePolicy" + extension; // ポリシーIDとバージョンの情報を取得するため上書き

                        // 一時保存場所も後で使う為更新しておく
                        string tmpDownloadFileName = tmpFileName;

                        // ダウンロードした先のフォルダ
                        tmpFileName = FileUtil.JoinPathName(workPath, tmpName);

                        // ファイル移動→中でリネームしてる
                        FileUtil.MoveFile(tmpDownloadFileName, tmpFileName);

                        bool result;
                        // A .7z.pdzx file is decrypted, unpacked and re-encrypted into
                        // ManagePolicy.pdzx in the temp folder. The downloaded file is deleted in
                        // the process, so only the re-encrypted file is left for Initialize.
                        if (extension.ToLower() == ".7z.pdzx")
                        {
                            // 7z.pdzx の場合は、復号化→解凍→暗号化を行う。
                            string tmpPdzxFile = ExpandManagedPolicy(tmpFileName);
                            tmpFileName = tmpPdzxFile;
                        }

                        // Initialize reads from the temp folder rather than from a single file,
                        // which is why the folder was cleared before the download.
                        result = BzManagePolicy.Initialize(workPath);
                        // On success the ID text is parsed with long.Parse. A non-numeric ID
                        // throws, and the catch below turns that into a false return.
                        if (result == true)
                        {
                            // ファイルが正しく解凍&展開出来ていて、ポリシーIDやバージョンの情報を取得できている。
                            // 新規ダウンロードの情報を記録
                            newPolicyId = long.Parse(BzManagePolicy.GetPolicyInfoID());
                            newVersion = BzManagePolicy.GetPolicyInfoVersion();
                            NcLogger.Information(method, "ダウンロードした運用ポリシー適用ファイル PolicyId={0} Version={1}", newPolicyId, newVersion);

                            // ポリシー保存先ファイルパスを作成
                            string policyPath = GetManagePolicyDirectory(newPolicyId, newVersion);

                            // tmpFileNameは展開時に書き換わっているが
                            extension = FileUtil.GetExtension(tmpFileName);
                            // The extension is read again from the current temp file, so the
                            // .7z.pdzx case is stored as ManagePolicy.pdzx and other cases keep
                            // their downloaded extension.
                            string policyName = "ManagePolicy" + extension;

                            // ファイル名はサーバーからのがわからないので規定の物を使用する
                            string policyFile = FileUtil.JoinPathName(policyPath, policyName);

                            // パスが無ければ
                            if (!FileUtil.ExistDirectory(policyPath))
                            {
                                // A new folder is created when needed. Otherwise only a file with
                                // the same target name is deleted, and other files in the folder
                                // stay.
                                FileUtil.CreateDirectory(policyPath);
                            }
                            else
                            {
                                // ファイルがあれば削除
                                if (true == FileUtil.ExistFile(policyFile))
                                {
                                    FileUtil.DeleteFile(policyFile);
                                }
                            }

                            // ポリシーファイルを移動
                            FileUtil.MoveFile(tmpFileName, policyFile);

                            // pdx の場合は、クライアント側で暗号化を行うので、その暗号化した pdx のハッシュを取得するためのファイルも取得する
                            if (extension.ToLower() == ".pdx")
                            {
                                // A .pdx is stored only together with its check file. If that
                                // download fails, the policy file just moved in is deleted and
                                // false is returned, while the ID and version outputs stay filled.
                                if (DownloadPdxCheckFile(newPolicyId, newVersion) == false)
                                {
                                    FileUtil.DeleteFile(policyFile);
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // 失敗
                            NcLogger.Error(method, "運用ポリシー適用ファイルの初期化エラー");
                            // When the content cannot be initialized, the renamed temp file is
                            // removed and false is returned; downloaded is still true.
                            if (FileUtil.ExistFile(tmpFileName))
                            {
                                FileUtil.DeleteFile(tmpFileName);
                            }
                        }

                        return result;
                    }
                    catch (Exception e)
                    {
                        // Any exception from renaming, expanding, parsing or moving is logged and
                        // reported as false.
                        NcLogger.WriteException("DownloadManagedPolicy", e);
                        return false;
                    }
                }
                else
                {
                    // 運用ポリシー適用ファイルのダウンロードは無し
                    NcLogger.Trace(method, "運用ポリシー適用ファイルのダウンロードは無し");
                    // Nothing new on the server counts as success here, with downloaded left
                    // false.
                    return true;
                }
            }
            else
            {
                // 失敗
                NcLogger.Error(method, "NotifyMachineStateInformation() サーバからの状態取得に失敗したため、終了いたします。" +
                    "結果：{0}、エラー内容：{1}", response.StatusCode, response.GetMessage(""));

                // Any failed response, web error or not, simply returns false; this overload has
                // no error outputs.
                NcLogger.Error(method, "運用ポリシー適用ファイルのダウンロードは失敗");

                return false;
            }
        }

        /// <summary>
        /// ポリシーに付随する pdx の整合性チェックファイルをダウンロードする
        /// </summary>
        /// @param policyID ポリシーID
        /// @param version ポリシーバージョン
        /// <returns>ダウンロードしたらtrue 失敗したらfalse</returns>
        public static bool DownloadPdxCheckFile(long policyID, string version)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();

            string path = GetManagePolicyDirectory(policyID, version);
            // The check file is written straight to its final path in the policy folder, without a
            // temp file.
            string downloadPath = FileUtil.JoinPathName(path, "ManagePolicy.pdx.check");

            // フォルダがなけりゃ作る
            if (!FileUtil.ExistDirectory(path))
            {
                // The folder is created first, because the interface writes the check file
                // directly into it.
                FileUtil.CreateDirectory(path);
            }

            ManagePolicyIF managePolicyIF = new ManagePolicyIF();     // サーバーとの通信を行うクラスを作成
            BzResponse response = managePolicyIF.GetManagedPolicyPdxCheck(policyID, version, downloadPath);
            // Only a successful response that actually downloaded counts. A success without a
            // download is treated as a failure here.
            if (response.IsSuccess() && response.Downloaded)
            {
                // ファイルのダウンロード
                NcLogger.Information(method, "運用ポリシー 半暗号化ハッシュファイルをダウンロード");
                return true;
            }
            else
            {
                // 失敗
                NcLogger.Error(method, "運用ポリシー　半暗号化ハッシュファイルのダウンロードは失敗");
                return false;
            }
        }

        /// <summary>
        /// 新規の運用ポリシーファイルをダウンロードする。
        /// </summary>
        /// <param name="policyID">取得する運用ポリシーのポリシーID</param>
        /// <param name="version">取得する運用ポリシーのバージョン</param>
        /// <returns>true:ダウンロードできた false;ダウンロードしなかった</returns>
        public static bool DownloadManagedPolicy(long policyID, string version)
        {
            // Unlike the overload above, this one downloads straight into the policy's own folder
            // with force set. It does not inspect the content or fetch a check file.
            MethodBase method = MethodInfo.GetCurrentMethod();

            // 保存先ファイルパスを作成
            string path = GetManagePolicyDirectory(policyID, version);

            // ファイル名を生成
            string tmpFileName = FileUtil.JoinPathName(path, "ManagePolicy.tmp");

            // The folder must exist before the interface writes ManagePolicy.tmp into it.
            if (!FileUtil.ExistDirectory(path))
            {
                FileUtil.CreateDirectory(path);
            }

            ManagePolicyIF managePolicyIF = new ManagePolicyIF();     // サーバーとの通信を行うクラスを作成

            // ポリシーデータを取得
            BzResponse response = managePolicyIF.GetManagedPolicy(policyID, version, true, tmpFileName, 0);

            // HTTP結果のチェック
            if (response.IsSuccess())
            {
                if (true == response.Downloaded)
                {
                    // ファイルのダウンロード
                    NcLogger.Information(method, "運用ポリシー適用ファイルをダウンロード");

                    try
                    {
                        // 拡張子の決定
                        string extention = FileUtil.GetExtension(response.DownloadFileName);

                        // ファイル名は固定(ポリシーID&バージョンは中身より取得する)
                        string name = "ManagePolicy" + extention;

                        // ダウンロードした先のフォルダ
                        string policyFile = FileUtil.JoinPathName(path, name);

                        // The temp file is renamed to ManagePolicy plus the server file's
                        // extension, replacing any earlier file with that name.
                        if (FileUtil.ExistFile(policyFile))
                        {
                            FileUtil.DeleteFile(policyFile);
                        }

                        // あとにいらない為、ここでダウンロードしたファイル名で上書き保存する
                        FileUtil.MoveFile(tmpFileName, policyFile);
                        return true;
                    }
                    catch (Exception e)
                    {
                        NcLogger.WriteException("DownloadManagedPolicy", e);
                        return false;
                    }
                }
                else
                {
                    // 運用ポリシー適用ファイルのダウンロードは無し
                    NcLogger.Trace(method, "運用ポリシー適用ファイルのダウンロードは無し");
                    // Here a response without a download returns false, whereas the six-argument
                    // overload returns true in that case.
                    return false;
                }
            }
            else
            {
                // 失敗
                NcLogger.Error(method, "運用ポリシー適用ファイルのダウンロードは失敗");
                return false;
            }
        }
        /// <summary>
        /// 取得した運用ポリシーファイルを復号化・解凍し、再度暗号化する
        /// </summary>
        /// <param name="policyFile">運用ポリシーファイル</param>
        /// <returns>暗号化した運用ポリシーファイルのパス</returns>
        private static string ExpandManagedPolicy(string policyFile)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            // Every working path lies under the temp folder: the decrypted archive, an unpack
            // folder, the single expected XML, and the re-encrypted result.
            string sevenZipFilePath = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, "ManagePolicy.7z");
            string workPath = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, @"\uncompressTmp");
            string xmlPath = FileUtil.JoinPathName(workPath, "ManagePolicy.xml");
            string savePath = FileUtil.JoinPathName(NcEnvironment.TempDirectoryPathName, "ManagePolicy.pdzx");

            try
            {
                // Steps run in order: decrypt, unpack, confirm the single XML, encrypt. Each
                // failure throws ApplicationException, which the calling method's catch turns into
                // false.
                if (!NcCoding.DecryptOfFileAes128(policyFile, sevenZipFilePath))
                {
                    throw new ApplicationException("運用ポリシー適用ファイルの復号化に失敗しました");
                }

                FileUtil.CreateDirectory(workPath);
                // The folder is checked again after creation, and a missing folder is treated as a
                // failure.
                if (!FileUtil.ExistDirectory(workPath))
                {
                    throw new ApplicationException("作業用フォルダの作成に失敗しました");
                }

                if (!CompressUtil.Uncompress7Zip(sevenZipFilePath, workPath))
                {
                    throw new ApplicationException("運用ポリシー適用ファイルの解凍に失敗しました");
                }

                // 成功したら、解凍済みのポリシーファイルを確定し、暗号化する
                string[] files = Directory.GetFiles(workPath, "*", SearchOption.TopDirectoryOnly);
                NcLogger.Information(method, "解凍後ファイル数：{0}", files.Length);
                // Exactly one top-level file is accepted, and its path must equal xmlPath string
                // for string. For example, an archive holding ManagePolicy.xml and a second file
                // gives a count of 2 and throws. Subfolders are not counted.
                if (files.Length != 1 || files[0] != xmlPath)
                {
                    throw new ApplicationException("運用ポリシー適用ファイルの解凍結果が正しくありません");
                }

                // The encryption call's result is not used; success is judged by whether savePath
                // exists. The caller has already cleared ManagePolicy.* from the temp folder, so a
                // leftover file cannot pass this check.
                NcCoding.EncryptOfFileAes128(xmlPath, savePath);
                if (!FileUtil.ExistFile(savePath))
                {
                    throw new ApplicationException("運用ポリシー適用ファイルの暗号化に失敗しました");
                }
                // The downloaded .7z.pdzx is removed so that only the re-encrypted
                // ManagePolicy.pdzx stays for BzManagePolicy.Initialize to read.
                FileUtil.DeleteFile(policyFile);
                NcLogger.Trace(method, "圧縮ファイルの複合化、解凍、暗号化に成功");

                return savePath;
            }
            finally
            {
                // 作業用フォルダは、途中で失敗してもちゃんと削除しておく
                if (FileUtil.ExistFile(sevenZipFilePath))
                {
                    // This cleanup runs on success and on failure, so the decrypted archive does
                    // not outlive the call.
                    FileUtil.DeleteFile(sevenZipFilePath);
                }

                if (FileUtil.ExistDirectory(workPath))
                {
                    // Deleting the unpack folder also removes the plain XML it contained.
                    FileUtil.DeleteDirectory(workPath);
                }
            }
        }

        /// <summary>
        /// PDZファイルかどうかを判定します。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>PDZファイル:true その他はfalse</returns>
        private static bool IsPdzFile(string fileName)
        {
            // Null or empty names give false. The check ignores case, so a.PDZ is true while
            // a.pdzx is false.
            return !string.IsNullOrEmpty(fileName) && FileUtil.GetExtension(fileName).ToLower() == ".pdz";
        }

        #endregion 運用ポリシーダウンロード

        #region 古い運用ポリシーの削除

        /// <summary>
        /// 指定したポリシー以外の古いポリシーが存在する場合、削除する
        /// </summary>
        /// <param name="policyID">現在適用中のポリシーID</param>
        /// <param name="version">現在適用中のポリシーのバージョン</param>
        /// <returns>true:成功もしくは古い運用ポリシーはない false:古い運用ポリシーの削除で失敗した物がある</returns>
        public static bool DeleteManagedPolicy(long policyID, string version, bool isUpdate)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();

            NcLogger.Trace(method, "DeleteManagedPolicy Current Manage Policy[{0}][{1}]", policyID, version);

            //適用ファイルの存在判定
            string current = GetManagePolicyDirectory(policyID, version);
            // If the current policy folder is missing, nothing is deleted and the registry flag is
            // left as it is.
            if (!FileUtil.ExistDirectory(current))
            {
                NcLogger.Information(method, "DeleteManagedPolicy Current Manage Policy is not exist.");
                return true;
            }

            // Outside an update, a DeleteManagePolicyInfo value of 1 means cleanup was already
            // recorded, so it is skipped. A failed read counts as 0, and isUpdate true always
            // proceeds.
            if (isUpdate == false)
            {
                int isDeleteManagePolicy = 0;
                try
                {
                    isDeleteManagePolicy = (int)RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "DeleteManagePolicyInfo");
                }
                catch (Exception)
                {
                    isDeleteManagePolicy = 0;
                }
                NcLogger.Information(method, "DeleteManagedPolicy DeleteManagePolicyInfo:{0}.", isDeleteManagePolicy);
                //ログオン直後以外、運用ポリシー削除スキップ
                if (isDeleteManagePolicy == 1)
                {
                    return true;
                }
            }

            // The scan always runs under ProgramData\Pref\Policy, whichever component is running.
            string policyInstallPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\Policy");

            //適用ファイル以外を削除
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(policyInstallPath);
                DirectoryInfo[] polInfos = dirInfo.GetDirectories();

                // Only subfolders are examined. template is kept. Inside the folder named after
                // policyID, only the version subfolder is kept. Every other folder is deleted
                // recursively. For ID 12 and version "3", 12\3 and template stay, while 12\2 and 7
                // are removed. Loose files are not touched.
                foreach (DirectoryInfo diPol in polInfos)
                {
                    //template フォルダを削除しない。
                    if (diPol.Name.CompareTo("template") == 0)
                    {
                        continue;
                    }
                    //Pref\Policy\policyID\version 以外を削除
                    if (diPol.Name.CompareTo(policyID.ToString()) == 0)
                    {
                        //Pref\Policy\policyID の中は確認
                        DirectoryInfo[] verInfos = diPol.GetDirectories();
                        foreach (DirectoryInfo diVer in verInfos)
                        {
                            //適用ファイル配下のパスの場合
                            if (diVer.Name.CompareTo(version) == 0)
                            {
                                // The active version folder is only logged and kept.
                                NcLogger.Trace(method, @"DeleteManagedPolicy Current Manage Policy[{0}]", diVer.FullName);
                            }
                            else
                            {
                                //古い運用ポリシーファルが存在しているためフォルダ削除
                                try
                                {
                                    // A failure to delete one old version folder is logged and the
                                    // loop carries on; it does not change the return value.
                                    diVer.Delete(true);
                                }
                                catch (Exception)
                                {
                                    NcLogger.Error(method, "DeleteManagePolicy Failed to delete Manage Policy.[{0}]", diVer.FullName);
                                }
                                continue;
                            }
                        }
                    }
                    else
                    {
                        //古い運用ポリシーファルが存在しているためフォルダ削除
                        try
                        {
                            // A failure to delete one foreign policy folder is logged and the loop
                            // carries on; it does not change the return value.
                            diPol.Delete(true);
                        }
                        catch (Exception)
                        {
                            NcLogger.Error(method, "DeleteManagePolicy Failed to delete Manage Policy.[{0}]", diPol.FullName);
                        }
                        continue;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception outside the per-folder deletes, such as failing to list
                // Pref\Policy, returns false before the registry flag is written.
                NcLogger.Error(method, "DeleteManagePolicy Manage Policy is not exist.");
                NcLogger.Error(e);
                
                //フォルダの削除失敗時は正常終了としない
                return false;
            }
            #region DeleteManagePolicyInfo書込み
            //運用ポリシー情報の削除完了の登録
            try
            {
                // Writing 1 makes later calls with isUpdate false skip the cleanup.
                RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "DeleteManagePolicyInfo", 0x00000001);
            }
            catch (Exception)
            {
                // If the flag cannot be written, false is returned even though the folders were
                // already removed.
                NcLogger.Error(method, "DeleteManagePolicy Failed to regist DeleteManagePolicyInfo.");
                //OFFになる可能性が有るためfalse
                return false;
             }
            #endregion
            return true;
        }

        #endregion 古い運用ポリシーの削除
    }
}
