/*
 * Downloads the tenant-common and tenant-specific business policy XML files from the server and
 * installs them in one folder under the ProgramData directory, and reports whether each installed
 * file exists. Both download methods take the same path: clear a temp file, have ManagePolicyIF
 * fetch into it, read its PolicyVersion node, then move it over the installed copy only if a
 * version was found. The two halves share only the folder helper and the version reader, and
 * differ only in file name and server call. The return value separates failure from success, and
 * the downloaded out flag separates a fresh file from a success with nothing fetched.
 */
using System;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.ManagePolicy
{
    /// <summary>
    /// 業務ポリシーファイル制御クラス
    /// </summary>
    public class BPFileControl
    {
        /// <summary>
        /// Each name is used twice: for the temp file under the system temp folder and for the
        /// installed file under the policy folder.
        /// </summary>
        public const string COMMON_BUSINESS_POLICY_FILE = "BusinessPolicy.xml";
        public const string LOCAL_BUSINESS_POLICY_FILE = "BusinessPolicy.local.xml";

        /// <summary>
        /// テナント共通業務ポリシーファイル存在チェック
        /// </summary>
        public static bool IsExistCommonBusinessPolicyFile()
        {
            // Checks only that the installed file exists, not that it is valid.
            return (FileUtil.ExistFile(FileUtil.JoinPathName(GetBusinessPolicyPath(), COMMON_BUSINESS_POLICY_FILE)));
        }

        /// <summary>
        /// テナント固有業務ポリシーファイル存在チェック
        /// </summary>
        public static bool IsExistLocalBusinessPolicyFile()
        {
            return (FileUtil.ExistFile(FileUtil.JoinPathName(GetBusinessPolicyPath(), LOCAL_BUSINESS_POLICY_FILE)));
        }

        /// <summary>
        /// 業務ポリシーパス取得
        /// </summary>
        private static string GetBusinessPolicyPath()
        {
            // ProgramData配下の業務ポリシーファイル保存先フォルダを返却
            return FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\Policy\\BusinessPolicy");
        }

        #region テナント共通
        /// <summary>
        /// テナント共通業務ポリシーファイルダウンロード
        /// </summary>
        public static bool DownloadCommonBusinessPolicy(string version, bool force, out bool downloaded, out string newVersion)
        {
            // Captured once so every log entry in this method carries the same method context.
            MethodBase _mb = MethodBase.GetCurrentMethod();

            // Out parameters must be set before any return, so failure and no-download paths
            // report an empty version.
            newVersion = string.Empty;
            downloaded = false;

            // システム領域のTemp以下にダウンロードする。
            string tempPath = NcEnvironment.TempDirectoryPathName;

            // テナント共通の一時業務ポリシーファイルのパスを作成する。
            string commonTempBP = FileUtil.JoinPathName(tempPath, COMMON_BUSINESS_POLICY_FILE);

            // サーバからファイルをダウンロードする前に、テナント共通一時ファイルは削除しておく。
            if (FileUtil.ExistFile(commonTempBP))
            {
                // Clears the temp path so that it holds only what this call fetches.
                FileUtil.DeleteFile(commonTempBP);
            }

            // サーバから業務ポリシーファイル(テナント共通)をダウンロード
            ManagePolicyIF managepolicyIF = new ManagePolicyIF();
            // A null version is passed on to the server interface as an empty string.
            if (version == null) version = string.Empty;
            // The temp path is handed over as the destination, so the installed file is never
            // written to directly.
            BzResponse response = managepolicyIF.GetBusinessPolicyCommonFile(version, force, commonTempBP);

            // A failed response returns false with downloaded still false and the installed file
            // untouched.
            if (response.IsSuccess())
            {
                // A successful response with Downloaded false is the no-download case handled at
                // the end.
                if (response.Downloaded)
                {
                    // ダウンロードした
                    NcLogger.Information(_mb, "業務ポリシー（テナント共通）ファイルをダウンロード", new object[] { });

                    // ダウンロードした業務ポリシー（テナント共通）のバージョンを取得
                    downloaded = true;
                    // The version is read from the temp copy before it is installed; an empty
                    // result marks the file as invalid.
                    newVersion = GetBusinessPolicyVersion(commonTempBP);
                    NcLogger.Information(_mb, "ダウンロードした業務ポリシー（テナント共通）のバージョン={0}", new object[] { newVersion });

                    // テナント共通一時ファイル処理
                    if (string.IsNullOrEmpty(newVersion))
                    {
                        // バージョンが取得できない
                        NcLogger.Error(_mb, "業務ポリシー（テナント共通）ファイルが不正", new object[] { });

                        // テナント共通一時ファイルを削除
                        if (FileUtil.ExistFile(commonTempBP))
                        {
                            // The rejected file is discarded while the installed copy stays as it
                            // was.
                            FileUtil.DeleteFile(commonTempBP);
                        }

                        // Returns false with downloaded left true, so a caller can tell a rejected
                        // download from a failed request.
                        return false;
                    }
                    else
                    {
                        // テナント共通一時ファイルをテナント共通業務ポリシーファイルとして移動する

                        // ダウンロードしたテナント共通BPファイルの保存先フォルダ
                        string policypath = GetBusinessPolicyPath();
                        string commonBP = FileUtil.JoinPathName(policypath, COMMON_BUSINESS_POLICY_FILE);

                        // 保存先フォルダが無い場合は作成する
                        if (!FileUtil.ExistDirectory(policypath))
                        {
                            // A newly created folder is empty, hence the else-if: an old file is
                            // deleted only when the folder already existed.
                            FileUtil.CreateDirectory(policypath);
                        }
                        else if (FileUtil.ExistFile(commonBP))
                        {
                            // 移動先のファイルが既に存在していたら、削除しておく
                            FileUtil.DeleteFile(commonBP);
                        }

                        // テナント共通一時ファイルをダウンロード済みのテナント共通業務ポリシーファイルへファイル移動する。
                        FileUtil.MoveFile(commonTempBP, commonBP);
                        // Success with a new file: downloaded is true and newVersion holds the
                        // version read at the step above.
                        return true;
                    }
                }
                else
                {
                    // ダウンロードしていない
                    NcLogger.Trace(_mb, "業務ポリシー（テナント共通）ファイルのダウンロードは無し", new object[] { });
                    // Nothing was fetched, yet this still counts as success; newVersion stays
                    // empty.
                    return true;
                }
            }
            else
            {
                NcLogger.Error(_mb, "業務ポリシー（テナント共通）ファイルのダウンロードは失敗", new object[] { });
                // Any failed response ends here, with no file changes after the temp cleanup.
                return false;
            }
        }
        #endregion

        #region テナント固有
        /// <summary>
        /// テナント固有業務ポリシーファイルダウンロード
        /// </summary>
        public static bool DownloadLocalBusinessPolicy(string version, bool force, out bool downloaded, out string newVersion)
        {
            // Follows DownloadCommonBusinessPolicy step for step, using LOCAL_BUSINESS_POLICY_FILE
            // and GetBusinessPolicyLocalFile instead.
            MethodBase _mb = MethodBase.GetCurrentMethod();

            newVersion = string.Empty;
            downloaded = false;

            // システム領域のTemp以下にダウンロードする。
            string tempPath = NcEnvironment.TempDirectoryPathName;

            // テナント固有の一時業務ポリシーファイルのパスを作成する。
            string localTempBP = FileUtil.JoinPathName(tempPath, LOCAL_BUSINESS_POLICY_FILE);

            // サーバからファイルをダウンロードする前に、テナント固有一時ファイルは削除しておく。
            if (FileUtil.ExistFile(localTempBP))
            {
                FileUtil.DeleteFile(localTempBP);
            }

            // サーバから業務ポリシーファイル(テナント固有)をダウンロード
            ManagePolicyIF managepolicyIF = new ManagePolicyIF();
            if (version == null) version = string.Empty;
            // The tenant-specific file is fetched into its own temp path, so it cannot collide
            // with a common download in the same temp folder.
            BzResponse response = managepolicyIF.GetBusinessPolicyLocalFile(version, force, localTempBP);

            if (response.IsSuccess())
            {
                if (response.Downloaded)
                {
                    // ダウンロードした
                    NcLogger.Information(_mb, "業務ポリシー（テナント固有）ファイルをダウンロード", new object[] { });

                    // ダウンロードした業務ポリシー（テナント固有）のバージョンを取得
                    downloaded = true;
                    // As in the common case, an empty version here rejects the download.
                    newVersion = GetBusinessPolicyVersion(localTempBP);
                    NcLogger.Information(_mb, "ダウンロードした業務ポリシー（テナント固有）のバージョン={0}", new object[] { newVersion });

                    // テナント固有一時ファイル処理
                    if (string.IsNullOrEmpty(newVersion))
                    {
                        // バージョンが取得できない
                        NcLogger.Error(_mb, "業務ポリシー（テナント固有）ファイルが不正", new object[] { });

                        // テナント固有一時ファイルを削除
                        if (FileUtil.ExistFile(localTempBP))
                        {
                            FileUtil.DeleteFile(localTempBP);
                        }

                        // downloaded stays true, so the caller sees the file arrived but was not
                        // installed.
                        return false;
                    }
                    else
                    {
                        // テナント固有一時ファイルをテナント固有業務ポリシーファイルとして移動する

                        // ダウンロードしたテナント固有BPファイルの保存先フォルダ
                        string policypath = GetBusinessPolicyPath();
                        string localBP = FileUtil.JoinPathName(policypath, LOCAL_BUSINESS_POLICY_FILE);

                        // 保存先フォルダが無い場合は作成する
                        if (!FileUtil.ExistDirectory(policypath))
                        {
                            // Only a folder that already existed can hold an old file, so creation
                            // and deletion are exclusive.
                            FileUtil.CreateDirectory(policypath);
                        }
                        else if (FileUtil.ExistFile(localBP))
                        {
                            // 移動先のファイルが既に存在していたら、削除しておく
                            FileUtil.DeleteFile(localBP);
                        }

                        // テナント固有一時ファイルをダウンロード済みのテナント固有業務ポリシーファイルへファイル移動する。
                        FileUtil.MoveFile(localTempBP, localBP);
                        // The installed tenant-specific file is replaced only on this path.
                        return true;
                    }
                }
                else
                {
                    // ダウンロードしていない
                    NcLogger.Trace(_mb, "業務ポリシー（テナント固有）ファイルのダウンロードは無し", new object[] { });
                    // A success with nothing fetched leaves the installed tenant-specific file
                    // unchanged.
                    return true;
                }
            }
            else
            {
                NcLogger.Error(_mb, "業務ポリシー（テナント固有）ファイルのダウンロードは失敗", new object[] { });
                // The server response reported failure, so no version is read and nothing is
                // moved.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 業務ポリシーバージョン取得
        /// </summary>
        private static string GetBusinessPolicyVersion(string file)
        {
            // Any exception from loading or querying the XML is logged and turned into an empty
            // string, which both download methods treat as an invalid file.
            try
            {
                XmlConfigFile xmlConfigFile = new XmlConfigFile(file);
                // Only this absolute node path is read; a file whose version sits elsewhere is
                // treated as invalid.
                return xmlConfigFile.GetNodeValue("/BusinessPolicy/Information/PolicyVersion");
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "業務ポリシーのバージョン取得時に例外発生：{0}", new object[] { ex.Message });
                return string.Empty;
            }
        }
    }
}
