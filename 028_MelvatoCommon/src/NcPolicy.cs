/*
 * Loads layered XML policy files into one shared XmlConfigFile and serves lookups from it.
 * Initialize reads the base Policy file, preferring the encrypted .pdz over the .xml and a
 * language-suffixed name over the plain one. It then records the versions and prepends the
 * optional UpdtPolicy and SitePolicy files. Every lookup normalises its key under "/NcPolicy",
 * runs under a shared reader lock and expands macros in the result. Reload takes the writer lock,
 * discards the document and the image cache, and runs Initialize again. Images named in the policy
 * can be cached by path while CacheMode is on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Melvato.Util;
using Melvato.Util.Security;

namespace Melvato.Common
{
    /// <summary>
    /// 標準ID管理クライアントのポリシー処理クラスです。
    /// </summary>
    public static class NcPolicy
    {
        #region フィールド

        /// <summary>
        /// Holds every loaded policy document; null before Initialize and briefly during Reload,
        /// which CheckCanReadFile reports as "not initialized".
        /// </summary>
        private static XmlConfigFile policyXml;

        /// <summary>
        /// Version read while only the base Policy file is loaded, before the update and site
        /// policies are prepended; null if that read failed.
        /// </summary>
        private static VersionInfo basePolicyVersion = null;
        /// <summary>
        /// "{version view string}.{serial}" computed after all files are loaded; stays at its
        /// previous value if computing it throws.
        /// </summary>
        private static string currentPolicyVersion = null;

        // 更新ポリシーファイル名（セットされるとCookieの値の一部になるため、グローバルな値とした）
        private static string loadUpdatePolicyFileName = null;

        /// <summary>
        /// 更新ポリシーファイル名１
        /// </summary>
        public const string UpdatePolicyFileName = "UpdtPolicy.pdz";

        /// <summary>
        /// 更新ポリシーファイル名２
        /// </summary>
        public const string UpdatePolicyFileName_Text = "UpdtPolicy.xml";

        /// <summary>
        /// 更新種別
        /// </summary>
        public enum UpdateModeType
        {
            /// <summary>
            /// 何もしない
            /// </summary>
            DoNothing = 0,
            /// <summary>
            /// バージョンによって上書き
            /// </summary>
            UpdatedOverwrite = 1,
            /// <summary>
            /// 強制上書き
            /// </summary>
            ForceOverwrite = 5
        }

        /// <summary>
        /// Guards policyXml: lookups take the reader lock and Reload takes the writer lock, each
        /// with a 60-second timeout.
        /// </summary>
        private static ReaderWriterLock rwLockPolicy = new ReaderWriterLock();

        #endregion

        #region 初期化メソッド

        /// <summary>
        /// コンポーネントから Initialize だけ呼ぶ用
        /// </summary>
        internal static void Initialize()
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // Any exception here, including the one thrown when neither base file exists, is
            // logged and rethrown as an AbnormalEndException with NCWINPF_INIT_FAIL.
            try
            {
                // 空の XmlDocument を作る
                policyXml = new XmlConfigFile();

                // Culture対応
                // ポリシーファイルパスを生成し、ファイルが存在するかチェックする
                // 最初にポリシーファイル名を暗号化したものを使用しようとする。なければ復号化したものを使用する。
                string fname = GetPolicyPath(NcEnvironment.AppEnvironmentDirectoryPathName, "Policy.pdz");
                // The encrypted file wins when both exist, so Policy.xml is only read when no
                // Policy.pdz (localized or plain) is present.
                if (FileUtil.ExistFile(fname))
                {
                    // 復号化してオプションメッセージを取得
                    using (Stream inStream = NcCoding.DecryptOfFile(fname))
                    {
                        // The path is passed alongside the decrypted stream so the document is
                        // still recorded under its file name.
                        policyXml.AddXmlFile(fname, inStream);
                        NcLogger.Trace(MB, "Load Policy: " + "{0}", fname);
                    }

                }
                else
                {
                    fname = GetPolicyPath(NcEnvironment.AppEnvironmentDirectoryPathName, "Policy.xml");
                    if (FileUtil.ExistFile(fname))
                    {
                        // XMLドキュメントをロード
                        policyXml.AddXmlFile(fname);
                        NcLogger.Trace(MB, "Load Policy: " + "{0}", fname);
                    }
                    else
                    {
                        // 都合よいポリシーファイルはありません。
                        throw new AbnormalEndException(NcAppMessage.ErrorCodes.NCWINPF_INIT_FAIL, "Failed to initialize the policy information.");
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                throw new AbnormalEndException(NcAppMessage.ErrorCodes.NCWINPF_INIT_FAIL, "Failed to initialize the policy information.", ex);
            }

            // ポリシーのバージョンおよびシリアル番号を、ポリシーと同じ場所に記載されたものが取得できるように、ポリシーの読み込み直後に取得
            basePolicyVersion = GetPolicyVersion();

            // 更新ポリシーファイルの取得
            // XMLドキュメントをロード
            try
            {
                // Only the UpdtPolicy path is kept, for ReleaseUpdatePolicyFile and
                // GetLastWriteTime-style bookkeeping; the SitePolicy path is discarded. SitePolicy
                // is prepended after UpdtPolicy.
                loadUpdatePolicyFileName = LoadUpdatePolicy("UpdtPolicy");
                LoadUpdatePolicy("SitePolicy");
            }
            catch (Exception ex)
            {
                // A failure in either optional policy is only logged, so Initialize still
                // completes with the base policy loaded.
                NcLogger.Warning(MB, "更新ポリシーもしくはサイトポリシーの初期化に失敗しました。");
                NcLogger.WriteException(ex);
            }

            // NcUtilクラスのポリシー連携用クラスに、クラスインスタンスをセット
            // （循環参照の防止のため。Nc_Utilのクラスからは、Nc_Comの処理は直接呼ばない）
            NcUtilPolicy.RegistPolicyMechanism(new NcPolicyBridge());

            // 現在のポリシー情報
            try
            {
                // If GetPolicyVersion returned null this line throws, and the empty catch below
                // leaves currentPolicyVersion and the log lines skipped.
                string basepVer = GetPolicyVersion().ToViewString();
                string basepSNum = GetPolicySerialNumber().ToString();
                currentPolicyVersion = string.Format("{0}.{1}", basepVer, basepSNum);
                NcLogger.Information(MB, "ポリシーの基底バージョン取得：{0}", basePolicyVersion.ToViewString());
                NcLogger.Information(MB, "ポリシーのバージョン取得    ：{0}", basepVer);
                NcLogger.Information(MB, "ポリシーのシリアル番号取得  ：{0}", basepSNum);
                // basePolicyVersion is logged next to the current version so a mismatch shows an
                // update or site policy overriding the version keys.
                NcLogger.Information(MB, "ポリシーの更新種別          ：{0}", GetUpdateMode());
            }
            catch { }
        }
        #endregion

        #region 共通メソッド

        /// <summary>
        /// 指定したベースパスと、指定したファイル名から、ローカライズを考慮したポリシーファイルパスを生成します。
        /// </summary>
        /// <param name="basePath">ファイルパス</param>
        /// <param name="fileName">ポリシーファイル名</param>
        private static string GetPolicyPath(string basePath, string fileName)
        {
            string baseFilePath;
            string localeFileName;
            // When the culture helper yields a localized name and that file exists, it is
            // returned; otherwise the plain name is returned whether or not it exists, leaving the
            // existence check to the caller.
            if (NcCultureInfo.AddCurrentLanguageSuffix(fileName, out localeFileName))
            {
                baseFilePath = FileUtil.JoinPathName(basePath, localeFileName);
                if (FileUtil.ExistFile(baseFilePath)) return baseFilePath;
            }
            return FileUtil.JoinPathName(basePath, fileName);
        }

        /// <summary>
        /// 更新ポリシーまたはサイトポリシーを読み込みます
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>読み込んだファイルのフルパス（読み込みに失敗した場合、null）</returns>
        private static string LoadUpdatePolicy(string fileName)
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // An administrator process reads only the shared data directory and never looks in the
            // per-user directory.
            if (OsInformation.IsAdminProcess())
            {
                return LoadUpdatePolicyFile(NcEnvironment.DataEnvironmentDirectoryPathName, fileName);
            }

            // まずはユーザーＡＰＰから取得を試みる
            string pathName = LoadUpdatePolicyFile(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, fileName);
            // For other processes the per-user copy takes precedence; the shared directory is
            // tried only when no per-user file was found.
            if (pathName != null)
            {
                // 成功していればここで終了
                return pathName;
            }

            // ユーザーＡＰＰ側で取得出来なかったら、リソースから取得する
            return LoadUpdatePolicyFile(NcEnvironment.DataEnvironmentDirectoryPathName, fileName);
        }

        /// <summary>
        /// 更新ポリシーまたはサイトポリシーを、ポリシーの先頭に追加する
        /// </summary>
        /// <param name="basePath">ベースディレクトリ</param>
        /// <param name="policyFileName">ファイル名</param>
        /// <returns>読み込んだファイルのフルパス（読み込みに失敗した場合、null）</returns>
        private static string LoadUpdatePolicyFile(string basePath, string policyFileName)
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // ポリシーファイルパスを生成し、ファイルが存在するかチェックする
            // 最初にポリシーファイル名を暗号化したものを使用しようとする。なければ復号化したものを使用する。
            string fname = GetPolicyPath(basePath, policyFileName + ".pdz");
            // As with the base policy, a .pdz suppresses the .xml of the same name; the returned
            // path tells the caller which one was used.
            if (FileUtil.ExistFile(fname))
            {
                // 復号化して更新ポリシーファイルを取得
                using (Stream inStream = NcCoding.DecryptOfFile(fname))
                {
                    // Prepended, so it sits ahead of the documents already loaded in policyXml.
                    policyXml.PrependXmlFile(fname, inStream);
                    NcLogger.Information(MB, "Load Policy: " + "{0}", fname);
                }

                return fname;
            }
            else
            {
                fname = GetPolicyPath(basePath, policyFileName + ".xml");
                if (FileUtil.ExistFile(fname))
                {
                    // XMLドキュメントをロード
                    policyXml.PrependXmlFile(fname);
                    NcLogger.Information(MB, "Load Policy: " + "{0}", fname);

                    return fname;
                }
            }

            // ここに来たらファイルがない
            NcLogger.Information(MB, "Load Policy: " + "({0} Not specified)", policyFileName);
            // Null means neither extension was found in this directory, which LoadUpdatePolicy
            // uses to fall back to the next directory.
            return null;
        }

        /// <summary>
        /// ポリシーファイルをロードし直す
        /// </summary>
        public static void Reload()
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // Taken outside the try, so a timeout exception from the acquire does not reach the
            // finally and release a lock that was never held.
            rwLockPolicy.AcquireWriterLock(60000);

            try
            {
                // Initialize runs while this thread holds the writer lock; ReaderWriterLock lets
                // the writer thread also take reader locks, so the GetValue calls made during
                // Initialize do not block.
                NcLogger.Information(MB, "[NcCom] ポリシーを再読み込みします。");

                // これまで使っていた XML キャッシュを捨て、新しく使う
                if (policyXml != null)
                {
                    // Close is called before the field is cleared so the old document is released;
                    // lookups from other threads wait on the lock meanwhile.
                    policyXml.Close();
                    policyXml = null;
                }

                // This also switches CacheMode off, so image caching stays disabled after a reload
                // until a caller turns it on again.
                ClearImageCache();

                // Initialize assigns a new XmlConfigFile before loading, so after a failed reload
                // policyXml is non-null and IsInitialized still reports true.
                Initialize();
            }
            finally
            {
                rwLockPolicy.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 更新ポリシーを解放します。
        /// </summary>
        public static void ReleaseUpdatePolicyFile()
        {
            MethodBase MB = MethodBase.GetCurrentMethod();

            // Null when UpdtPolicy was not found or its load threw during Initialize; SitePolicy
            // is never released here.
            if (loadUpdatePolicyFileName == null)
            {
                NcLogger.Warning(MB, "[NcCom] 解放対象ポリシーはありません。");
                return;
            }

            policyXml.ReleaseXmlFile(loadUpdatePolicyFileName);
        }

        /// <summary>
        /// ポリシーが初期化されているかどうかを取得します。
        /// </summary>
        public static bool IsInitialized
        {
            // Only checks that policyXml exists, not that any file was loaded into it.
            get { return IsLoadedPolicyFile(); }
        }

        /// <summary>
        /// ポリシーの基底バージョンを取得します。
        /// </summary>
        public static VersionInfo GetBasePolicyVersion()
        {
            // Returns the value cached by Initialize and does not reread the policy, so it
            // reflects the base file as of the last Initialize or Reload.
            MethodBase MB = MethodBase.GetCurrentMethod();

            if (basePolicyVersion != null)
            {
                NcLogger.Trace(MB, "[NcCom] ポリシーの基底バージョン取得：{0}", basePolicyVersion.ToViewString());
                return basePolicyVersion;
            }
            else
            {
                NcLogger.Error(MB, "[NcCom] ポリシーの基底バージョン取得で失敗");
                return null;
            }
        }

        /// <summary>
        /// ポリシーのバージョンおよびシリアル番号を取得します。
        /// </summary>
        /// <returns>ポリシーのバージョンおよびシリアル番号。エラー取得時は空</returns>
        public static string GetCurrentPolicyVersion()
        {
            // Null until Initialize has completed the version step successfully.
            return currentPolicyVersion;
        }

        /// <summary>
        /// 表示用のポリシーのバージョンおよびシリアル番号を取得します。
        /// </summary>
        /// <returns>表示用ポリシーのバージョンおよびシリアル番号。エラー取得時は空</returns>
        public static string GetDisplayPolicyVersion()
        {
            // Read live from the policy, so unlike GetCurrentPolicyVersion it reflects prepended
            // files and custom policies added later.
            VersionInfo verInfo = GetPolicyVersion();
            if (verInfo == null) return string.Empty;

            int serialNo = GetPolicySerialNumber();
            return StringUtil.Format("{0}.{1}.{2}.{3}", verInfo.Version, verInfo.Level, verInfo.Minor, serialNo);
        }


        /// <summary>
        /// ポリシーのバージョンを取得します。
        /// </summary>
        /// <returns>ポリシーのバージョン。エラー取得時はnull。</returns>
        public static VersionInfo GetPolicyVersion()
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // Each key may come back null; the three values are handed to VersionInfo unchecked
            // and it decides what is invalid.
            string ver = GetValue("/Version");
            string lev = GetValue("/Level");
            string min = GetValue("/Minor");
            try
            {
                VersionInfo verInfo = new VersionInfo(ver, lev, min);
                NcLogger.Trace(MB, "[NcCom] ポリシーのバージョン取得：{0}", verInfo.ToViewString());
                return verInfo;
            }
            catch (System.ArgumentException ex)
            {
                // Only ArgumentException from VersionInfo is turned into a null result; any other
                // exception reaches the caller.
                NcLogger.Error(MB, "[NcCom] ポリシーのバージョン取得で失敗（解析文字列：{0}, {1}, {2}）", ver, lev, min);
                NcLogger.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// ポリシーのシリアル番号を取得します。
        /// </summary>
        /// <returns>ポリシーのシリアル番号。エラー取得時は0。</returns>
        public static int GetPolicySerialNumber()
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            string snum = GetValue("/SerialNumber");

            // Missing or non-numeric text becomes -1, so every failure, including an explicit "0"
            // or a negative number, lands in the else branch.
            int iSerialNumber = NumberUtil.ToInt(snum, -1);
            if (iSerialNumber > 0)
            {
                NcLogger.Trace(MB, "[NcCom] ポリシーのシリアル番号取得：{0}", iSerialNumber);
                return iSerialNumber;
            }
            else
            {
                NcLogger.Error(MB, "[NcCom] ポリシーのシリアル番号取得失敗：{0}, {1}", snum, iSerialNumber);

                // For example "12" returns 12, while "0", "-3" or "abc" all return 0 after logging
                // an error.
                return 0;
            }
        }

        /// <summary>
        /// また、ポリシーの更新種別を取得
        /// </summary>
        public static UpdateModeType GetUpdateMode()
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // Only the member names are accepted, compared case-insensitively, so "forceoverwrite"
            // maps to ForceOverwrite but the numeric "5" does not.
            string val = GetValue("/UpdateMode");
            if (!StringUtil.IsNull(val))
            {
                // UpdateMode列挙型のメンバー名のみ有効とする
                if (val.Equals(UpdateModeType.ForceOverwrite.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    NcLogger.Trace(MB, "[NcCom] ポリシーの更新種別：'{0}'", val);
                    // Checked first, although the order does not matter since the three names are
                    // distinct.
                    return UpdateModeType.ForceOverwrite;
                }
                else if (val.Equals(UpdateModeType.UpdatedOverwrite.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    NcLogger.Trace(MB, "[NcCom] ポリシーの更新種別：'{0}'", val);
                    return UpdateModeType.UpdatedOverwrite;
                }
                else if (val.Equals(UpdateModeType.DoNothing.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    NcLogger.Trace(MB, "[NcCom] ポリシーの更新種別：'{0}'", val);
                    return UpdateModeType.DoNothing;
                }
            }
            else
            {
                NcLogger.Error(MB, "[NcCom] ポリシーの更新種別取得失敗：Value='{0}'", val);
            }

            // 値が取得できない場合、DoNothingを返す
            NcLogger.Error(MB, "[NcCom] ポリシーの更新種別取得失敗：Value='{0}'", val);
            // Unrecognised, empty and missing values all end here, so DoNothing is the default
            // update mode.
            return UpdateModeType.DoNothing;
        }

        #endregion

        #region ポリシー取得メソッド

        /// <summary>
        /// カスタムポリシーを外部から、ポリシーファイルソース内に追加する
        /// </summary>
        public static void AppendCustumPolicy(string file)
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // The file is prepended despite the method name, placing it ahead of the policies
            // already loaded; this runs without taking the policy lock.
            policyXml.PrependXmlFile(file);
            NcLogger.Information(MB, "カスタムポリシーが追加されました。");
            // ポリシー状態のログ出力
            List<System.Xml.XmlDocument> tmpList = policyXml.GetXmlDocumentList();
            // BaseURI identifies each loaded document, so the trace shows the load order after the
            // custom file was added.
            foreach (System.Xml.XmlDocument tmp in tmpList)
            {
                NcLogger.Trace(MB, "組み込まれているポリシーファイル：{0}", tmp.BaseURI);
            }
        }

        /// <summary>
        /// ポリシーから値を取得する
        /// </summary>
        public static string GetValue(string key)
        {
            // A timeout makes the acquire throw before the try, so the finally never releases a
            // lock this call did not obtain.
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();
                // For example "/Version" becomes "/NcPolicy/Version", while "/NcPolicy/Version" is
                // used unchanged.
                string trueKey = CheckPrefixString(key);
                string value = policyXml.GetNodeValue(trueKey);

                // A missing node stays null rather than becoming an empty string, which the typed
                // helpers below rely on to apply their defaults.
                string expanded = (value == null) ? null : NcEnvironment.ExpandMacro(value);
                // Both the debug log level and the system debug mode must be on, since this line
                // records every lookup.
                if (NcLogger.ValidDebug() && NcManager.IsSystemDebugMode)
                {
                    NcLogger.NcDebug(MethodBase.GetCurrentMethod(),
                      "Policy.GetValue(\"{0}\"): Key => \"{1}\", Val => \"{2}\" => \"{3}\"", key, trueKey, value, expanded);
                }
                return expanded;
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// ポリシーから値をフォーマット引数付きで取得する
        /// </summary>
        public static string GetValueByFormat(string fmt, params object[] args)
        {
            try
            {
                rwLockPolicy.AcquireReaderLock(60000);

                CheckCanReadFile();
                // Unlike the other lookups, the format is used as given with no "/NcPolicy" prefix
                // added, so the caller must supply the full path.
                string value = policyXml.GetNodeValue(fmt, args);
                if (value == null) return null;

                return NcEnvironment.ExpandMacro(value);
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }


        /// <summary>
        /// ポリシーから指定した属性で値を取得する
        /// </summary>
        public static string GetValue(string key, string attrName, string attrVal)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();

                // Builds "{key}[@attr='val']"; for example ("/Codes/Code", "code", "A") looks up
                // "/NcPolicy/Codes/Code[@code='A']".
                string value = policyXml.GetNodeValue("{0}[@{1}='{2}']", CheckPrefixString(key), attrName, attrVal);
                if (value == null) return null;

                return NcEnvironment.ExpandMacro(value);
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// ポリシーから指定した属性で値を取得する
        /// </summary>
        public static string GetValue(string key, string attrName, string attrVal, string targetNodeName)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();

                // Reads the text of child node targetNodeName inside the element whose attribute
                // matches, not an attribute value.
                string value = policyXml.GetNodeValue("{0}[@{1}='{2}']/{3}", CheckPrefixString(key), attrName, attrVal, targetNodeName);
                if (value == null) return null;

                return NcEnvironment.ExpandMacro(value);
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// ポリシーから指定した属性で値を複数取得する
        /// </summary>
        public static string[] GetValues(string key, string attrName, string attrVal, string targetNodeName)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();

                // Same path as the single-value overload, but all matching nodes are returned in
                // document order as returned by GetNodeValues.
                string[] values = policyXml.GetNodeValues("{0}[@{1}='{2}']/{3}", CheckPrefixString(key), attrName, attrVal, targetNodeName);
                if (values == null) return null;

                // マクロ展開した値を作成
                string[] expansions = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    // Expanded one by one into a new array so the array returned by GetNodeValues
                    // is not written to.
                    expansions[i] = NcEnvironment.ExpandMacro(values[i]);
                }

                return expansions;
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// ポリシーから値をdelimiterで分割して返す
        /// </summary>
        public static string[] GetValueAsArray(string key, string delimiter)
        {
            string value = GetValue(key);

            // GetValue has already expanded macros and the result is expanded once more; each
            // character of delimiter is a separator, so ",;" splits on either.
            return (value == null) ? null
            : NcEnvironment.ExpandMacro(value).Split(delimiter.ToCharArray());
        }

        /// <summary>
        /// ポリシーから値をBoolにして返す
        /// </summary>
        public static bool GetValueAsBool(string key)
        {
            string value = GetValue(key);

            // A missing key gives false; a present value is converted by StringUtil.ToBool.
            return (value == null) ? false : StringUtil.ToBool(value);
        }

        /// <summary>
        /// ポリシーから値をBoolにして返す
        /// </summary>
        public static bool GetValueAsBool(string key, bool defValue)
        {
            string value = GetValue(key);

            // defValue covers both a missing key and a value that ToBool cannot read.
            return (value == null) ? defValue : StringUtil.ToBool(value, defValue);
        }

        /// <summary>
        /// int値を取得
        /// </summary>
        public static int GetValueAsInt(string key, int defValue)
        {
            try
            {
                string value = GetValue(key);
                // int.Parse uses the current culture; text such as "abc" raises FormatException
                // and "99999999999" raises OverflowException, and both return defValue.
                return (value == null) ? defValue : int.Parse(value);
            }
            catch (FormatException)
            {
                return defValue;
            }
            catch (OverflowException)
            {
                return defValue;
            }
        }

        /// <summary>
        /// Looks up the file name in the ImageFile child whose code attribute equals codeValue,
        /// then loads it while still holding the reader lock.
        /// </summary>
        public static Image GetImageValue(string key, string codeValue)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                // メソッド名取得用
                MethodBase MB = MethodBase.GetCurrentMethod();

                // For example key "/Icons" and code "OK" read
                // "/NcPolicy/Icons/ImageFile[@code='OK']".
                string fname = policyXml.GetNodeValue("{0}/ImageFile[@code='{1}']", CheckPrefixString(key), codeValue);

                if (fname == null)
                {
                    // A missing entry is treated as a programming error, not as an absent image.
                    BugException.ThrowBugException(MB, "NcPolicy.GetImageValue(): 指定されたキー" + key + "の値はありません。");
                    // 実行されない
                    return null;
                }

                // May return a cached image when CacheMode is on.
                return NcPolicy.GetImageFromFile(fname, key);
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// The file name comes from attribute targetAttrName on the element whose attrName equals
        /// attrValue; an empty attribute counts as missing and throws.
        /// </summary>
        public static Image GetImageValue(string key, string attrName, string attrValue, string targetAttrName)
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // GetAttributeValue takes its own reader lock, so no lock is held here around the
            // image load.
            string fname = GetAttributeValue(key, attrName, attrValue, targetAttrName);

            if (fname == null)
            {
                BugException.ThrowBugException(MB, "NcPolicy.GetImageValue(): 指定されたキー" + key + "の値はありません。");
                // 実行されない
                return null;
            }

            return NcPolicy.GetImageFromFile(fname, key);
        }

        /// <summary>
        /// The whole node value, after macro expansion, is used as the image file name.
        /// </summary>
        public static Image GetImageValue(string key)
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            string fname = GetValue(key);

            if (fname == null)
            {
                BugException.ThrowBugException(MB, "NcPolicy.GetImageValue(): 指定されたキー" + key + "の値はありません。");
                // 実行されない
                return null;
            }

            return NcPolicy.GetImageFromFile(fname, key);
        }

        /// <summary>
        /// 画像ファイルのcode属性を全て取り出す
        /// </summary>
        public static string[] GetImageAttributeValues(string key)
        {
            // Collects the code attribute of every ImageFile under key, the values accepted by
            // GetImageValue(key, codeValue).
            return GetAttributeValues(key + "/ImageFile", "code");
        }

        /// <summary>
        /// Passing null for the filter arguments makes the lookup return targetAttrName from every
        /// node at key.
        /// </summary>
        public static string[] GetAttributeValues(string key, string targetAttrName)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();
                string[] values = policyXml.GetAttributeValues(CheckPrefixString(key),
                  null, null, null, targetAttrName);
                // Null from the lookup is passed through rather than turned into an empty array.
                if (values == null) return null;

                // マクロ展開した値を作成
                string[] expansions = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    expansions[i] = NcEnvironment.ExpandMacro(values[i]);
                }

                return expansions;
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Collects targetAttrName from each targetNodeName child of the elements whose attrName
        /// equals attrVal, expanding each value.
        /// </summary>
        public static string[] GetAttributeValues(string key, string attrName,
          string attrVal, string targetNodeName, string targetAttrName)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();
                string[] values = policyXml.GetAttributeValues(CheckPrefixString(key),
                  attrName, attrVal, targetNodeName, targetAttrName);
                if (values == null) return null;

                // マクロ展開した値を作成
                string[] expansions = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    expansions[i] = NcEnvironment.ExpandMacro(values[i]);
                }

                return expansions;
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// 属性値を取得する
        /// </summary>
        public static string GetAttributeValue(string key, string targetAttrName)
        {
            // Reads a single attribute through the "{key}/@{attr}" path.
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();

                string value = policyXml.GetNodeValue("{0}/@{1}",
                  CheckPrefixString(key), targetAttrName);
                // An empty attribute is treated like a missing one, so the typed wrappers fall
                // back to their defaults for attr="".
                if (value == null || value.Length == 0) return null;

                return NcEnvironment.ExpandMacro(value);
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Boolを返す
        /// </summary>
        public static bool GetAttributeValueAsBool(string key, string targetAttrName, bool defValue)
        {
            string value = GetAttributeValue(key, targetAttrName);

            // Both a missing attribute and an unreadable one yield defValue.
            return (value == null) ? defValue : StringUtil.ToBool(value, defValue);
        }

        /// <summary>
        /// Boolを返す
        /// </summary>
        public static bool GetAttributeValueAsBool(string key, string targetAttrName)
        {
            string value = GetAttributeValue(key, targetAttrName);

            // A missing attribute gives false.
            return (value == null) ? false : StringUtil.ToBool(value);
        }

        /// <summary>
        /// Intを返す
        /// </summary>
        public static int GetAttributeValueAsInt(string key, string targetAttrName, int defValue)
        {
            string value = GetAttributeValue(key, targetAttrName);

            // For example "42" gives 42, while a missing, empty or non-numeric attribute gives
            // defValue.
            return (value == null) ? defValue : NumberUtil.ToInt(value, defValue);
        }

        /// <summary>
        /// Reads targetAttrName from the element whose attrName equals attrValue; empty counts as
        /// missing, as in the two-argument overload.
        /// </summary>
        public static string GetAttributeValue(string key, string attrName,
          string attrValue, string targetAttrName)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();

                string value = policyXml.GetNodeValue("{0}[@{1}='{2}']/@{3}",
                  CheckPrefixString(key), attrName, attrValue, targetAttrName);
                if (value == null || value.Length == 0) return null;

                return NcEnvironment.ExpandMacro(value);
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Missing or empty gives false, otherwise StringUtil.ToBool decides.
        /// </summary>
        public static bool GetAttributeValueAsBool(string key, string attrName,
          string attrValue, string targetAttrName)
        {
            string value = GetAttributeValue(key, attrName, attrValue, targetAttrName);

            return (value == null) ? false : StringUtil.ToBool(value);
        }

        /// <summary>
        /// defValue covers missing, empty and unreadable values.
        /// </summary>
        public static bool GetAttributeValueAsBool(string key, string attrName,
          string attrValue, string targetAttrName, bool defValue)
        {
            string value = GetAttributeValue(key, attrName, attrValue, targetAttrName);

            return (value == null) ? defValue : StringUtil.ToBool(value, defValue);
        }

        /// <summary>
        /// NumberUtil.ToInt applies defValue when the text is not a number.
        /// </summary>
        public static int GetAttributeValueAsInt(string key, string attrName,
          string attrValue, string targetAttrName, int defValue)
        {
            string value = GetAttributeValue(key, attrName, attrValue, targetAttrName);

            return (value == null) ? defValue : NumberUtil.ToInt(value, defValue);
        }

        /// <summary>
        /// Returns the attributes of the element at key, optionally filtered by attrName and
        /// attrValue, as a name-to-expanded-value map; null when no attribute names are found.
        /// </summary>
        public static Dictionary<string, string> GetAttributes(string key,
          string attrName, string attrValue)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();
                // Only attribute names are obtained here; each value is read by a separate
                // GetAttributeValue call, which takes a nested reader lock on this thread.
                string[] Attrs = policyXml.GetAttributes(CheckPrefixString(key),
                  attrName, attrValue);
                if (Attrs == null || Attrs.Length == 0) return null;

                Dictionary<string, string> AttrVals = new Dictionary<string, string>();
                foreach (string tmpAttr in Attrs)
                {
                    string value = null;
                    // Without a full filter the values are read from key alone, so they come from
                    // the first matching node rather than a filtered one.
                    if (attrName == null || attrValue == null)
                    {
                        value = GetAttributeValue(key, tmpAttr);
                    }
                    else
                    {
                        value = GetAttributeValue(key, attrName, attrValue, tmpAttr);
                    }

                    // Attributes whose value is empty are left out of the map, because
                    // GetAttributeValue returns null for them.
                    if (value != null) AttrVals.Add(tmpAttr, value);
                }
                return AttrVals;
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Returns one dictionary per matching targetNodeName node, with every attribute value
        /// macro-expanded; an empty list when nothing matches.
        /// </summary>
        public static List<Dictionary<string, string>> GetAttributes(string key,
          string attrName, string attrValue, string targetNodeName)
        {
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();

            rwLockPolicy.AcquireReaderLock(60000);
            try
            {
                CheckCanReadFile();

                List<Dictionary<string, string>> list = policyXml.GetAttributes(CheckPrefixString(key),
                  attrName, attrValue, targetNodeName);
                foreach (Dictionary<string, string> dic in list)
                {
                    Dictionary<string, string> AttrVals = new Dictionary<string, string>();
                    // Added before it is filled, so the order of ret follows the order of the
                    // nodes returned by the lookup.
                    ret.Add(AttrVals);
                    foreach (string key1 in dic.Keys)
                    {
                        AttrVals.Add(key1, NcEnvironment.ExpandMacro(dic[key1]));
                    }
                }
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }

            return ret;
        }

        #endregion

        #region コード辞書関連のメソッド
        /// <summary>
        /// コード辞書を取得します。
        /// </summary>
        /// <param name="baseKey">コード辞書を含むればのキー</param>
        /// <param name="codeKey">コードを含んだキー</param>
        /// <returns>指定したコード辞書</returns>
        public static CodeDictionary GetCodeDictionary(string baseKey, string codeKey)
        {
            // Passing null as supAttrName leaves SupplementalContent unset on every code.
            return GetCodeDictionary(baseKey, codeKey, null);
        }
        /// <summary>
        /// コード辞書を取得します。
        /// </summary>
        /// <param name="baseKey">コード辞書を含むればのキー</param>
        /// <param name="codeKey">コードを含んだキー</param>
        /// <returns>指定したコード辞書</returns>
        public static CodeDictionary GetCodeDictionary(string baseKey, string codeKey, string supAttrName)
        {
            // Both the name attribute on baseKey and at least one code under codeKey must exist,
            // otherwise no dictionary is built.
            string name = GetAttributeValue(baseKey, "name");
            string[] codes = GetAttributeValues(baseKey + "/" + codeKey, "code");

            if (name == null || codes == null)
            {
                return null;
            }

            // コード辞書を作る
            CodeDictionary dic = new CodeDictionary(name);

            // コードを辞書に入れていく
            foreach (string code in codes)
            {
                // Each field of a code is a separate lookup under its own reader lock, matching
                // the element by its code attribute.
                string val = GetValue(baseKey + "/" + codeKey, "code", code);
                string sortnum = GetAttributeValue(baseKey + "/" + codeKey, "code", code, "sortNum");

                // An entry with hidden="true" is skipped; a missing or unreadable hidden attribute
                // counts as false, so the code is shown.
                if (GetAttributeValueAsBool(baseKey + "/" + codeKey, "code", code, "hidden", false) == false)
                {
                    CodeValue cd = new CodeValue(code, val);
                    if (sortnum != null)
                    {
                        // For example sortNum="3" gives 3, while a non-numeric sortNum gives 0,
                        // the same as a missing one.
                        cd.SortNum = NumberUtil.ToInt(sortnum, 0);
                    }
                    else
                    {
                        cd.SortNum = 0;
                    }
                    if (supAttrName != null)
                    {
                        // supAttrName names a child node of the code element, since this overload
                        // reads node text rather than an attribute.
                        cd.SupplementalContent = GetValue(baseKey + "/" + codeKey, "code", code, supAttrName);
                    }

                    dic.AddCode(cd);
                }
            }

            return dic;
        }
        #endregion

        /// <summary>
        /// Resolves a policy image path, first as given and then through MakeImageFilePath, and
        /// returns a cached image when CacheMode holds one for that path.
        /// </summary>
        private static Image GetImageFromFile(string fname, string key)
        {
            // メソッド名取得用
            MethodBase MB = MethodBase.GetCurrentMethod();

            // ファイル存在チェックはImageUtilで行う

            // 絶対パスで指定されたものをチェックする
            if (ContainsKeyInImageCache(fname))
            {
                // The cache is keyed by the path exactly as it was looked up, so a path written
                // two ways is cached twice.
                return GetImageCache(fname);
            }

            Image img = null;
            if (FileUtil.ExistFile(fname))
            {
                // A path that already exists as written, such as an absolute one, is loaded
                // without resolving it further.
                img = ImageUtil.GetImageFromFile(fname);
            }
            else
            {
                // 見つからないので、ベースパスを付加して検索する
                // 更新ポリシーには相対パスを記入するので、相対パスになる
                // パスを作る
                fname = NcEnvironment.MakeImageFilePath(fname);

                // Rechecked under the resolved path, since the image would have been cached under
                // that name on an earlier call.
                if (ContainsKeyInImageCache(fname))
                {
                    return GetImageCache(fname);
                }

                // A missing file raises a BugException instead of returning null to the caller.
                if (!FileUtil.ExistFile(fname))
                {
                    // 異常終了チェックに変更
                    BugException.ThrowBugException(MB, "NcPolicy.GetImageValue(): 指定されたキー" + key + "のイメージファイル" + fname + "が存在しません。");
                }

                img = ImageUtil.GetImageFromFile(fname);
            }

            // Caches under the path that was actually loaded, and returns the image unchanged
            // whether or not caching is on.
            return AddImageCache(fname, img);
        }

        /// <summary>
        /// ポリシーから部分文字列にマッチする値とその属性を含んだノードを
        /// 返す
        /// Dictionaryのキーはノードの属性
        /// Dictionaryの値はノードの値になる。値取得の規約に従ってマクロ展開された値となる
        /// </summary>
        public static Dictionary<string, XmlNodeData> GetNodeData(string key, string nodeName, string keyAttrName)
        {
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                CheckCanReadFile();
                // The result is returned as produced by the lookup, without any macro expansion in
                // this method.
                return policyXml.GetNodeData(CheckPrefixString(key), nodeName, keyAttrName);
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        #region ポリシーキャッシュ関連

        /// <summary>
        /// True while CacheMode is on; cacheImage is non-null exactly when this is true.
        /// </summary>
        private static bool isImageCache = false;
        /// <summary>
        /// Maps resolved image file paths to loaded images; created when CacheMode is turned on and
        /// dropped when it is turned off.
        /// </summary>
        private static Dictionary<string, Image> cacheImage = null;

        /// <summary>
        /// ポリシーのキャッシュモードを指定または取得します。
        /// キャッシュモードとは、同じ値を何度も返すときに、XMLを解析しないで
        /// キャッシュから取り出すモードです。
        /// </summary>
        public static bool CacheMode
        {
            get
            {
                return isImageCache;
            }
            set
            {
                // Only an off-to-on change creates a new empty cache; setting true again keeps the
                // images already cached.
                if (value)
                {
                    // キャッシュをオンにしたとき
                    // もし、すでにオンになっていたら何もしない
                    if (isImageCache == false)
                    {
                        isImageCache = true;
                        if (cacheImage != null)
                        {
                            // Unreachable in practice while the flag is false, since turning
                            // caching off already nulls the dictionary; kept so the cache always
                            // starts empty.
                            cacheImage.Clear();
                            cacheImage = null;
                        }

                        cacheImage = new Dictionary<string, Image>();
                    }
                }
                else
                {
                    // キャッシュをオフにしたとき
                    // もし、すでにオフになっていたら何もしない
                    if (isImageCache == true)
                    {
                        // Turning caching off discards every cached image, so the next lookup
                        // loads from file again.
                        isImageCache = false;
                        if (cacheImage != null)
                        {
                            cacheImage.Clear();
                            cacheImage = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// InageのChacheがある場合はtrueを返す
        /// </summary>
        private static bool ContainsKeyInImageCache(string key)
        {
            // With caching off this always reports a miss, so GetImageFromFile loads from file
            // every time.
            if (!isImageCache) return false;

            return cacheImage.ContainsKey(key);
        }

        /// <summary>
        /// キャッシュモードの時はイメージキャッシュに登録する
        /// </summary>
        private static Image AddImageCache(string key, Image img)
        {
            if (!isImageCache) return img;

            // Dictionary.Add, so a key that is already present throws; GetImageFromFile checks for
            // the key first.
            cacheImage.Add(key, img);
            return img;
        }

        /// <summary>
        /// イメージキャッシュを取得
        /// </summary>
        private static Image GetImageCache(string key)
        {
            // Callers check ContainsKeyInImageCache first, because the indexer below throws for a
            // key that is not cached.
            if (!isImageCache) return null;

            if (NcLogger.ValidNcTrace())
            {
                NcLogger.NcTrace(null, "[NcCom] NcPolicy: Hit in image chache ({0}).", key);
            }
            return cacheImage[key];
        }

        /// <summary>
        /// ポリシーのキャッシュを消す
        /// </summary>
        private static void ClearImageCache()
        {
            // Goes through the property so the dictionary is dropped and the flag is reset
            // together.
            CacheMode = false;
        }
        #endregion

        #region ユーティリティメソッド
        /// <summary>
        /// Only tests that policyXml exists, not whether any file was loaded.
        /// </summary>
        private static bool IsLoadedPolicyFile()
        {
            return (policyXml != null);
        }

        /// <summary>
        /// Called by the lookups after taking the reader lock, so a null policyXml there means
        /// Initialize has not run or did not get far enough to assign it.
        /// </summary>
        private static void CheckCanReadFile()
        {
            if (policyXml == null)
            {
                throw new AbnormalEndException(NcAppMessage.ErrorCodes.NCWINPF_NOT_INIT, "The policy is not initialized. ");
            }
        }

        /// <summary>
        /// Lets callers write keys with or without the root element: "/Version" becomes
        /// "/NcPolicy/Version".
        /// </summary>
        private static string CheckPrefixString(string key)
        {
            // A null key throws here; the callers' finally blocks still release the lock.
            if (key.StartsWith("/NcPolicy"))
            {
                return key;
            }
            else
            {
                return "/NcPolicy" + key;
            }
        }
        #endregion

        /// <summary>
        /// 参照先のポリシーファイルの更新日時を返す
        /// 複数のファイルを参照する場合は、<b>最も新しい</b>更新日時を返す
        /// </summary>
        /// <returns>Melvato.Util.NcDateObject</returns>
        public static NcDateObject GetLastWriteTime()
        {
            // Reads every file currently loaded, including update, site and custom policies, and
            // keeps the newest time.
            rwLockPolicy.AcquireReaderLock(60000);

            try
            {
                List<string> list = policyXml.GetXmlFileList();

                // Stays at DateTime.MinValue when no file is listed.
                DateTime ret = DateTime.MinValue;
                foreach (string tmp in list)
                {
                    DateTime tmpDt = new System.IO.FileInfo(tmp).LastWriteTime;

                    // For example files written at 10:00 and 10:05 give 10:05, whatever their load
                    // order.
                    if (tmpDt.CompareTo(ret) > 0) ret = tmpDt;
                }

                return new NcDateObject(ret);
            }
            finally
            {
                rwLockPolicy.ReleaseReaderLock();
            }
        }

        #region NcPloclyMechanism実装クラス

        /// <summary>
        /// Melvato.Utilクラスのポリシー取得用クラスです。
        /// ポリシー取得用クラスをNcUtilPolicyに登録するために使います。
        /// （Dllの循環参照防止のため）
        /// </summary>
        private class NcPolicyBridge : Melvato.Util.IPolicyMechanism
        {
            /// <summary>
            /// キーからポリシーの値を取得する
            /// </summary>
            /// <param name="key">キー</param>
            /// <returns>値（ポリシーが取得できない場合はnull）</returns>
            public string GetValue(string key)
            {
                // Forwards to NcPolicy.GetValue, so callers through the bridge get the same
                // prefixing, locking and macro expansion.
                return NcPolicy.GetValue(key);
            }
        }
        #endregion

    }
}
