/*
 * Reads named settings out of loaded management policy XML and, on release, writes a policy file
 * back to disk and re-encrypts it. Most lookups go through GetTargetPolicy and GetRwLockPolicy.
 * These pick either the shared policyXml guarded by rwLockPolicy, or an entry of policyXmlDic with
 * its lock from rwLockPolicyDic, found under rwLockPolicyDicLockObj by the key from
 * GeneratepolicyXmlDicKey. Overloads that take an XmlConfigFile query that file directly, without
 * locks. Typed getters wrap the core string lookup in GetPolicyValue, and list getters read a
 * count from one item and then items named key.1 to key.N. Terminate uses the shared xmlPath field
 * to remove a plain working copy when it exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Melvato;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// エージェントと管理サーバのポリシーの内容を管理する
    /// クラスのインスタンスは、初期化時にユーザアプリケーションが
    /// 管理サーバより取得したポリシーファイルから初期化される
    /// 値ポリシーの読み込みはスレッドセーフ
    /// リスト値情報、値情報の読み込みはスレッドセーフ
    /// </summary>
    public static partial class BzManagePolicy
    {
        #region 解放
        /// <summary>
        /// 運用管理ポリシークラスの解放を行う
        /// </summary>
        /// <param name="targetConfigFile">制御対象の運用ポリシー</param>
        /// <param name="path">パス</param>
        /// <param name="filename">ファイル名</param>
        /// <returns>true:正常(解放成功),false:失敗(例外発生等)</returns>
        public static bool Terminate(XmlConfigFile targetConfigFile, String path, string filename)
        {
            MethodBase NcLoggingMethodInfo = MethodBase.GetCurrentMethod();
            try
            {
                // 操作ログをInformationで表示。
                NcLogger.Trace(NcLoggingMethodInfo, "運用ポリシー解放処理を開始します。");
                // パラメータチェック
                if (targetConfigFile == null)
                {
                    // A null file counts as nothing to release, so the call reports success
                    // without logging an error or touching the policy files. The finally block
                    // still runs and deletes the file that xmlPath names from any earlier call, if
                    // that file exists.
                    return true;
                }
                else
                {
                    // An empty XML file list is read as an earlier Terminate having already
                    // released this file, and that also returns true.
                    if (targetConfigFile.GetXmlFileList().Count == 0)
                    {
                        NcLogger.Trace(NcLoggingMethodInfo, "既に解放されているため処理を終了します。");
                        return true;
                    }
                }
                // 引数チェック
                if (StringUtil.IsNull(path))
                {
                    // Without a folder, neither the .pdz nor the .xml name can be built, so the
                    // release stops here with false before any file is written.
                    NcLogger.Error(NcLoggingMethodInfo, "引数のpathが指定がされていないため、初期化に失敗しました。");
                    return false;
                }	// もし引数のpathが渡されていなかったら
                // Both names share one folder and one base name. For example, filename "Pol" gives
                // Pol.pdz and Pol.xml side by side in path.
                String myPath = FileUtil.JoinPathName(path, filename + ".pdz");
                String myOldPath = FileUtil.JoinPathName(path, filename + ".xml");
                // xmlPath is shared static state that the finally block reads. Setting it here
                // means an exception from this point on still leads to removal of the plain .xml
                // name at exit.
                xmlPath = myOldPath;

                // An existing .pdz selects the encrypted layout. Otherwise the plain .xml layout
                // in the else branch is used.
                if (FileUtil.ExistFile(myPath))
                {
                    NcLogger.Debug(NcLoggingMethodInfo, "暗号化されたファイルが存在します");
                    // The current settings are written straight over the .pdz name first. The
                    // steps below rename that freshly written file to .xml and then encrypt it
                    // back into the .pdz name.
                    targetConfigFile.SaveSettings(myPath);
                    if (FileUtil.ExistFile(myOldPath))
                    {
                        NcLogger.Debug(NcLoggingMethodInfo, "XMLファイルが存在します");
                        // A plain .xml file is already present. That plain file is moved aside
                        // to "<filename>_itpolicynavi.xml", and any earlier file with that name is
                        // removed first, because File.Move throws if the target exists.
                        myOldPath = FileUtil.JoinPathName(path, filename + "_itpolicynavi.xml");
                        if (FileUtil.ExistFile(myOldPath))
                        {
                            FileUtil.DeleteFile(myOldPath);
                        }
                        // After this move, the plain .xml no longer exists, and myOldPath names the
                        // _itpolicynavi copy. Otherwise myOldPath still names the plain .xml.
                        File.Move(Path.ChangeExtension(myPath, ".xml"), myOldPath);
                    }

                    // myTempPath is the plain .xml name again, and it serves as the working copy.
                    // File.Move throws when its target exists, hence the existence check before
                    // the saved .pdz is renamed to it.
                    String myTempPath = Path.ChangeExtension(myPath, ".xml");
                    if (!FileUtil.ExistFile(myTempPath))
                    {
                        File.Move(myPath, myTempPath);
                    }
                    // From here on, the finally block deletes this working copy whatever happens,
                    // including after a failure during encryption.
                    xmlPath = myTempPath;

                    // 一時ファイルが作成されているなら、暗号化処理をかける。
                    if (FileUtil.ExistFile(myTempPath))
                    {
                        // EncryptOfFile reads the plain working copy and writes the encrypted
                        // result under the .pdz name, re-creating the file that was renamed away
                        // above.
                        NcCoding.EncryptOfFile(myTempPath, myPath);
                        // In system debug mode the working copy and the moved-aside copy are not
                        // deleted here. The finally block still deletes the working copy through
                        // xmlPath.
                        if (!NcManager.IsSystemDebugMode)
                        {
                            // デバッグ中でない場合はファイル削除
                            FileUtil.DeleteFile(myTempPath);
                        }
                        if (!NcManager.IsSystemDebugMode)
                        {
                            // When a plain .xml had been moved aside, myOldPath names that
                            // _itpolicynavi copy, which is discarded here. Otherwise myOldPath
                            // equals the working copy just deleted, so the check finds nothing.
                            if (FileUtil.ExistFile(myOldPath))
                            {
                                FileUtil.DeleteFile(myOldPath);
                            }
                        }
                    }
                    else
                    {
                        // With no working copy there is nothing to encrypt, so the release reports
                        // failure. The finally block still closes the file.
                        NcLogger.Error(NcLoggingMethodInfo, NcMessage.GetMessage("PLC-1410", myPath));

                        // もし暗号化ファイルが生成されていなかったら
                        return false;
                    }	// もし暗号化ファイルが生成されていなかったら
                }
                else
                {
                    // In the plain layout the .xml name is the file to rewrite. xmlPath is set to
                    // null rather than to this file, so the finally block is not pointed at the
                    // policy itself.
                    myPath = FileUtil.JoinPathName(path, filename + ".xml");
                    xmlPath = null;

                    //ポリシーファイルの書込み
                    if (FileUtil.ExistFile(myPath))
                    {
                        // The settings are written only over an existing .xml. A missing file is
                        // treated as a failed release and is not created.
                        targetConfigFile.SaveSettings(myPath);
                    }
                    else
                    {
                        NcLogger.Error(NcLoggingMethodInfo, "[解放]ポリシー情報の書き換えに失敗しました。ファイル「{0}」", myPath);
                        return false;
                    }
                }
                if (targetConfigFile != null)
                {
                    // ReleaseXmlFile gets whichever name myPath now holds: the .pdz name in the
                    // encrypted layout, or the .xml name in the plain layout. Close also runs in
                    // finally, so on success it is called twice.
                    targetConfigFile.ReleaseXmlFile(myPath);
                    targetConfigFile.Close();
                }
                else
                {
                    return true;
                }
                //全ての処理が終わったら
                return true;
            }
            catch (Exception ex)
            {
                // Any failure from saving, moving or encryption ends here as false. Files already
                // moved, written or deleted are not restored.
                NcLogger.WriteException(ex);
                NcLogger.Error(NcLoggingMethodInfo, "ポリシー情報の開放に失敗しました。（詳細:{0}", ex.Message);
                return false;
            }
            finally
            {
                //エラー発生時などもファイルハンドルは開放する
                if (targetConfigFile != null)
                {
                    // Closing here covers the early returns and the exception path, so a non-null
                    // file is closed on every exit.
                    targetConfigFile.Close();
                }

                // This deletes the file xmlPath names at exit. That is the plain .xml name in encrypted
                // mode, or the temporary file when the encrypted branch got that far.
                if (FileUtil.ExistFile(xmlPath))
                {
                    FileUtil.DeleteFile(xmlPath);
                }
            }
        }

        /// <summary>
        /// 運用管理ポリシークラスの解放を行う
        /// </summary>
        /// <returns>true:正常(解放成功),false:失敗(例外発生等)</returns>
        public static bool Terminate(bool both)
        {
            try
            {
                // Closes the shared policyXml if one is loaded, then hands over to
                // BzManagePolicyDic.Terminate, whose result becomes this method's result. Any
                // exception from either step is logged and gives false.
                if (policyXml != null)
                {
                    policyXml.Close();
                }
                return BzManagePolicyDic.Terminate();
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシー情報の開放に失敗しました。（詳細:{0}", ex.Message);
                return false;
            }
        }
        #endregion

        #region 値ポリシー、リスト値ポリシーの読み込み

        /// <summary>
        /// 管理ポリシーファイルのフォルダフルパスを取得する。
        /// 状態は呼び出し側の情報保持クラスによって異なる。
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="version">ポリシーバージョン</param>
        /// <param name="ncc">呼び出し元コンポーネント</param>
        /// <returns>管理ポリシーファイルのフォルダフルパス</returns>
        public static string returnFilePath(string policyId, string version, NcComponent ncc)
        {
            string filepath = string.Empty;
            // Agent handling is chosen either by the ncc argument or by
            // NcManager.IsRunAgentComponent. An agent process therefore gets the Pref\Policy
            // layout whatever component is passed in.
            if (ncc.Equals(NcComponent.Agent) || NcManager.IsRunAgentComponent)
            {
                // In an offline environment the base folder comes from the ProgramDataPath value
                // under the OfflineAgent subkey of the product's registry base key, instead of
                // NcEnvironment.ProgramDataDirectoryPathName.
                if (BzManagePolicyUtil.IsOfflineEnvironment())
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "オフライン環境としてパスを構築する。");
                    filepath = FileUtil.JoinPathName(RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")), "ProgramDataPath"), @"Pref\Policy", string.Format(@"{0}\{1}", policyId, version));
                }
                else
                {
                    // For example, policyId "12" and version "3" give <program data
                    // folder>\Pref\Policy\12\3. In every branch the id and the version form the
                    // last two folder levels.
                    filepath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, @"Pref\Policy", string.Format(@"{0}\{1}", policyId, version));
                }
            }
            else if (ncc.Equals(NcComponent.Win32App))
            {
                // A user application keeps its policies in Manage\Policy under its own data folder
                // rather than in the shared program data folder.
                filepath = FileUtil.JoinPathName(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, @"Manage\Policy", string.Format(@"{0}\{1}", policyId, version));
            }
            else if (ncc.Equals(NcComponent.UpdateAgent))
            {
                // UpdateAgent and every other component not matched above end up with the same
                // ProgramData Manage\Policy\<id>\<version> folder.
                filepath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, @"Manage\Policy", string.Format(@"{0}\{1}", policyId, version));
            }
            else
            {
                filepath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, @"Manage\Policy", string.Format(@"{0}\{1}", policyId, version));
            }
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "InitializePath = {0}", filepath);
            return filepath;
        }
        private static string returnFilePath(string policyId, NcComponent ncc)
        {
            // The private overload fixes the version to ManagePolicyNewestVersion, so callers
            // choose only the policy id and the component.
            return BzManagePolicy.returnFilePath(policyId, ManagePolicyNewestVersion, ncc);
        }
        // 基本情報
        // **********************************************************

        #region システムで使用している技術構成XPath名参照メソッド
        /// <summary>
        /// 指定したXPathの指定した属性の値を返す
        /// </summary>
        /// <param name="xPath"></param>
        /// <param name="attribute">属性名</param>
        /// <returns></returns>
        private static String GetPolicyInfoValue(String xPath, String attribute)
        {
            try
            {
                // The reader lock waits up to 60 seconds (60 * 1000 ms). On a timeout
                // ReaderWriterLock throws, the catch turns that into null, and the finally skips
                // the release because no lock is held.
                rwLockPolicy.AcquireReaderLock(60 * 1000);
                // CheckCanReadFile runs inside the lock, and anything it throws ends as a null
                // result.
                CheckCanReadFile();
                // The query reads one attribute of the node at the prefixed xPath. For
                // ManagePolicyInfo and "ID" the expression is "<prefixed path>/@ID".
                String retVal = policyXml.GetNodeValue("{0}/@{1}", CheckPrefixString(xPath), attribute);
                // Callers get null both when the query fails and when StringUtil.IsNull rejects
                // the value, so the two cases cannot be told apart.
                if (StringUtil.IsNull(retVal))
                {
                    return null;
                }
                else
                {
                    return retVal;
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// 運用管理ポリシー情報部からポリシーIDを参照
        /// </summary>
        /// <returns>ポリシーID情報</returns>
        public static String GetPolicyInfoID()
        {
            // The ID, Version and Name getters each read one attribute of the ManagePolicyInfo
            // node from the shared policyXml, and none of them consults the per-id dictionary.
            return GetPolicyInfoValue(ManagePolicyInfo, "ID");
        }

        /// <summary>
        /// 運用管理ポリシー情報部からポリシーバージョンを参照
        /// </summary>
        /// <returns>ポリシーバージョン</returns>
        public static String GetPolicyInfoVersion()
        {
            return GetPolicyInfoValue(ManagePolicyInfo, "Version");
        }

        /// <summary>
        /// 運用管理ポリシー情報部からポリシー名称を参照
        /// </summary>
        /// <returns>ポリシー名称</returns>
        public static String GetPolicyInfoName()
        {
            return GetPolicyInfoValue(ManagePolicyInfo, "Name");
        }
        #endregion

        /// <summary>
        /// 与えられたポリシーIDとバージョンに対応するポリシーデータを取得する
        /// エージェントもしくはpolicyIdが0の場合は、クラスメンバのpolicyXmlを返す
        /// それ以外は辞書を検索し、見つかればそのポリシーデータを返す
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="policyVersion"></param>
        /// <param name="policyData"></param>
        /// <returns></returns>
        private static bool GetTargetPolicy(long policyId, string policyVersion, ref XmlConfigFile policyData)
        {
            // The debug check is done once, so the debug messages are only built when debug
            // logging is on.
            bool debugmode = NcLogger.ValidDebug();
            MethodBase method = MethodBase.GetCurrentMethod();
            // An agent process always answers from the shared policyXml, even when a non-zero
            // policyId and a version are passed. Id 0 does the same in any process.
            if (NcEnvironment.MyNcComponent == NcComponent.Agent || policyId == 0)
            {
                if (debugmode) NcLogger.Debug(method, "エージェントもしくはpolicyIdに0が指定されたのでクラスメンバのpolicyXmlを返却します。");

                // The ref argument is overwritten only on success. On a miss or an error it keeps
                // whatever the caller passed in.
                policyData = policyXml;
                return true;
            }
            else
            {
                if (debugmode) NcLogger.Debug(method, "policyId = {0}, policyVersion={1}でGetTargetPolicyが呼び出されました。", policyId, policyVersion);

                // policyXmlDicからポリシーデータを探して、見つかったらポリシーデータをセットしてreturn true
                // 見つからなかったら何もしないで、returnfalse
                string dicKey = GeneratepolicyXmlDicKey(policyId, policyVersion);
                try
                {
                    // rwLockPolicyDicLockObj guards the dictionaries themselves, not the policy
                    // documents, and it is held only for this lookup. Reading a document needs
                    // that document's own lock, which comes from GetRwLockPolicy.
                    rwLockPolicyDicLockObj.AcquireReaderLock(60 * 1000);
                    if (policyXmlDic.ContainsKey(dicKey))
                    {
                        policyData = policyXmlDic[dicKey];
                        return true;
                    }
                }
                catch (Exception)
                {
                    // A lock timeout or any other error is reported the same way as not found.
                    return false;
                }
                finally
                {
                    if (rwLockPolicyDicLockObj.IsReaderLockHeld)
                    {
                        rwLockPolicyDicLockObj.ReleaseReaderLock();
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// policyIdとpolicyVersionのkeyから対応するクラスメンバのポリシーファイルに対応した
        /// のReaderWriterLockオブジェクトを返す
        /// 対応が無い場合はnullを返す
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="policyVersion"></param>
        /// <returns></returns>
        private static ReaderWriterLock GetRwLockPolicy(long policyId, string policyVersion)
        {
            bool debugmode = NcLogger.ValidDebug();
            MethodBase method = MethodBase.GetCurrentMethod();
            if (debugmode) NcLogger.Debug(method, "GetRwLockPolicy policyId:{0}, policyVersion:{1}", policyId, policyVersion);
            // This condition is the same one GetTargetPolicy uses, so for equal arguments both
            // methods resolve either to the shared document and lock or to the two dictionaries.
            if (NcEnvironment.MyNcComponent == NcComponent.Agent || policyId == 0)
            {
                if (debugmode) NcLogger.Debug(method, "GetRwLockPolicy エージェントもしくはpolicyIdに0が指定されたのでクラスメンバのrwLockPolicyを返却します。");

                return rwLockPolicy;
            }
            else
            {
                if (debugmode) NcLogger.Debug(method, "policyId={0}, policyVersion={1}でGetRwLockPolicyが呼び出されました。", policyId, policyVersion);

                // rwLockPolicyDicからロックを探して、見つかったらそのロックを返す
                // 見つからなかったらnullを返す
                string dicKey = GeneratepolicyXmlDicKey(policyId, policyVersion);
                try
                {
                    rwLockPolicyDicLockObj.AcquireReaderLock(60 * 1000);
                    // The lock is looked up under the same key as the document in policyXmlDic. If
                    // only the document were present, GetPolicyValue would receive null here and
                    // return null.
                    if (rwLockPolicyDic.ContainsKey(dicKey))
                    {
                        return rwLockPolicyDic[dicKey];
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    if (rwLockPolicyDicLockObj.IsReaderLockHeld)
                    {
                        rwLockPolicyDicLockObj.ReleaseReaderLock();
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// ポリシーIDとポリシーバージョンを引数に辞書検索キー値を作成
        /// ！#$%&は区切り文字
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="policyVersion"></param>
        /// <returns></returns>
        public static string GeneratepolicyXmlDicKey(long policyId, string policyVersion)
        {
            // For example, policyId 5 and version "1.2" give "5!#$%&1.2". A null version yields
            // "5!#$%&", because string concatenation treats null as empty.
            return policyId + "!#$%&" + policyVersion;
        }

        #region GetPolicyValueメソッド
        /// <summary>
        /// 値ポリシーの取得
        /// </summary>
        /// <param name="xPath"></param>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <param name="flg"></param>
        /// <returns></returns>
        private static String GetPolicyValue(String xPath, String key, string attribute, bool flg)
        {
            // This short overload passes policyId 0 and no file, which makes GetTargetPolicy
            // choose the shared policyXml and rwLockPolicy.
            return GetPolicyValue(xPath, key, attribute, flg, 0, null, null);
        }
        
        private static String GetPolicyValue(XmlConfigFile targetXmlConfigFile, String xPath, String key, string attribute, bool flg)
        {
            // When a file is supplied it is queried directly, with no lock and no readability
            // check.
            return GetPolicyValue(xPath, key, attribute, flg, 0, null, targetXmlConfigFile);
        }

        /// <summary>
        /// 値ポリシーの取得
        /// </summary>
        /// <param name="xPath"></param>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <param name="flg"></param>
        /// <param name="policyId"></param>
        /// <param name="policyVersion"></param>
        /// <param name="argstargetXmlConfigFile"></param>
        /// <returns></returns>
        private static String GetPolicyValue(String xPath, String key, string attribute, bool flg, long policyId, string policyVersion, XmlConfigFile argstargetXmlConfigFile)
        {
            string retVal = null;
            if (argstargetXmlConfigFile != null)
            {
                // The expression selects the node whose Name equals key. For example, xPath X, key
                // "Mode" and attribute "Value" give "X[@Name='Mode']/@Value", after X has passed
                // through CheckPrefixString.
                retVal = argstargetXmlConfigFile.GetNodeValue("{0}[@{1}='{2}']/@{3}", CheckPrefixString(xPath), "Name", key, attribute);
            }
            else
            {
                XmlConfigFile targetPolicyData = null;
                // When no policy matches the id and version, retVal stays null and falls through
                // to the flg handling below.
                if (GetTargetPolicy(policyId, policyVersion, ref targetPolicyData))
                {
                    ReaderWriterLock targetPolicyLock = GetRwLockPolicy(policyId, policyVersion);
                    // A found policy without a matching lock returns null directly and skips the
                    // flg step, so even flg true yields null here.
                    if (targetPolicyLock == null)
                    {
                        return null;
                    }
                    try
                    {
                        // The wait for the chosen policy's lock is capped at 60 seconds. A timeout
                        // throws, and the catch returns null.
                        targetPolicyLock.AcquireReaderLock(60 * 1000);

                        // Id 0 checks the shared file, and any other id checks the dictionary
                        // entry for that id and version.
                        if (policyId != 0)
                        {
                            CheckCanReadFile(policyId, policyVersion);
                        }
                        else
                        {
                            CheckCanReadFile();
                        }
                        retVal = targetPolicyData.GetNodeValue("{0}[@{1}='{2}']/@{3}", CheckPrefixString(xPath), "Name", key, attribute);
                        NcLogger.Debug(MethodBase.GetCurrentMethod(),
                            string.Format("取得しようとしているXPathと取得結果：{0}[@{1}='{2}']/@{3}  =  {4}",
                            CheckPrefixString(xPath), "Name", key, attribute, retVal));
                    }
                    catch (Exception ex)
                    {
                        NcLogger.WriteException(ex);
                        // Errors, including a lock timeout, give null regardless of flg.
                        return null;
                    }
                    finally
                    {
                        if (targetPolicyLock.IsReaderLockHeld)
                        {
                            targetPolicyLock.ReleaseReaderLock();
                        }
                    }
                }
            }
            // flg only shapes the missing case. True turns a missing or rejected value into
            // String.Empty, and false keeps it as null.
            if (StringUtil.IsNull(retVal))
            {
                if (flg)
                {
                    return String.Empty;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return retVal;
            }
        }

        /// <summary>
        /// 運用管理ポリシーから指定された属性値の値を返す
        /// </summary>
        /// <param name="xPath"></param>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private static String GetPolicyValue(String xPath, String key, string attribute)
        {
            return GetPolicyValue(xPath, key, attribute, false);
        }
        /// <summary>
        /// 運用管理ポリシークラス（指定依存方向から外部）から指定能された属性値の値を返す
        /// </summary>
        /// <param name="targetXmlConfigFile"></param>
        /// <param name="xPath"></param>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private static String GetPolicyValue(XmlConfigFile targetXmlConfigFile, String xPath, String key, string attribute)
        {
            return GetPolicyValue(targetXmlConfigFile, xPath, key, attribute, false);
        }
        /// <summary>
        /// 運用管理ポリシークラス（指定依存方向から外部）から指定能された属性値の値を返す
        /// </summary>
        /// <param name="xPath"></param>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <param name="policyId"></param>
        /// <param name="policyVersion"></param>
        /// <returns></returns>
        private static String GetPolicyValue(String xPath, String key, string attribute, long policyId, String policyVersion)
        {
            return GetPolicyValue(xPath, key, attribute, false, policyId, policyVersion, null);
        }

        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static String GetPolicyValue(String key, string attribute)
        {
            // conditionFlag is shared static state. Through CheckXPath it decides which item path
            // the overloads without a file search.
            return GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute);
        }
        /// <summary>
        /// 新たな静的コンフィグファイルインスタンスを指定して、有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// ★テスト用
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static String GetPolicyValue(XmlConfigFile targetXmlConfigFile, String key, string attribute)
        {
            // Overloads that take a file pass true to CheckXPath instead of conditionFlag.
            return GetPolicyValue(targetXmlConfigFile, CheckXPath(ManagePolicyItem, true), key, attribute);
        }
        /// <summary>
        /// テーマ情報により与えられたポリシーIDからファイル名をテーブルで調べて、ポリシー情報からキーを検索する
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <param name="policyId"></param>
        /// <returns></returns>
        public static String GetPolicyValue(String key, string attribute, long policyId, String policyVersion)
        {
            return GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute, policyId, policyVersion);
        }
        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシー(親)の値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static String GetPolicyValue(String key)
        {
            // Without an attribute name, the ManagePolicyItemValue attribute is read, and a
            // missing value gives null.
            return GetPolicyValue(key, BzManagePolicy.ManagePolicyItemValue);
        }
        /// <summary>
        /// テーマ情報により与えられたポリシーIDからファイル名をテーブルで調べて、ポリシー情報からキーを検索する
        /// 有効化条件を満たしている状態で、運用管理ポリシー(親)の値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="policyId"></param>
        /// <returns></returns>
        public static String GetPolicyValue(String key, long policyId, String policyVersion)
        {
            return GetPolicyValue(key, BzManagePolicy.ManagePolicyItemValue, policyId, policyVersion);
        }

        /// <summary>
        /// 有効化条件を満たしているかどうかに関わらず、運用管理ポリシー(親)の値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static String GetPolicyValue(String key, string attribute, bool flg)
        {
            // The path is chosen through conditionFlag like the other overloads, so flg is the
            // only difference from GetPolicyValue(key, attribute).
            return GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute, flg);
        }
        /// <summary>
        /// 有効化条件を満たしているかどうかに関わらず、運用管理ポリシー(親)の値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static String GetPolicyValue(String key, bool flg)
        {
            return GetPolicyValue(key, BzManagePolicy.ManagePolicyItemValue, flg);
        }
        #endregion


        #region GetPolicyValueAsBoolメソッド
        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static bool GetPolicyValueAsBool(string key, string attribute)
        {
            try
            {
                // A missing value throws inside the try. The catch then wraps that exception in
                // another NcFileOperationException, so the message names the key and attribute
                // twice. Every failure of this method therefore arrives as
                // NcFileOperationException.
                String policyValueStr = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute);
                if (StringUtil.IsNull(policyValueStr))
                {
                    throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}] GetPolicyValueAsBool() failed.", key, attribute));
                }
                return StringUtil.ToBool(policyValueStr, false);
            }
            catch (Exception ex)
            {
                throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}] GetPolicyValueAsBool() failed.{2}", key, attribute, ex.Message));
            }
        }
        /// <summary>
        /// 新たな静的コンフィグファイルインスタンスを指定して実行
        /// ★テスト用
        /// </summary>
        /// <param name="targetXmlConfigFile"></param>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static bool GetPolicyValueAsBool(XmlConfigFile targetXmlConfigFile, string key, string attribute)
        {
            try
            {
                // The same steps run against the given file, with no lock and with true passed to
                // CheckXPath.
                String policyValueStr = GetPolicyValue(targetXmlConfigFile, CheckXPath(ManagePolicyItem, true), key, attribute);
                if (StringUtil.IsNull(policyValueStr))
                {
                    throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}] GetPolicyValueAsBool() falied.", key, attribute));
                }
                return StringUtil.ToBool(policyValueStr, false);
            }
            catch (Exception ex)
            {
                throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}] GetPolicyValueAsBool() falied. [{2}]", key, attribute, ex.Message));
            }
        }

        /// <summary>
        /// テーマ情報により与えられたポリシーIDからファイル名をテーブルで調べて、ポリシー情報からキーを検索する
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <param name="policyId"></param>
        /// <returns></returns>
        public static bool GetPolicyValueAsBool(string key, string attribute, long policyId, String policyVersion)
        {
            try
            {
                // The id and version route the lookup through GetTargetPolicy. An unknown pair
                // leaves the value null and so ends as the missing-value exception.
                String policyValueStr = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute, policyId, policyVersion);
                if (StringUtil.IsNull(policyValueStr))
                {
                    throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}] GetPolicyValueAsBool() falied.", key, attribute));
                }
                return StringUtil.ToBool(policyValueStr, false);
            }
            catch (Exception ex)
            {
                throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}] GetPolicyValueAsBool() falied. [{2}]", key, attribute, ex.Message));
            }
        }

        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool GetPolicyValueAsBool(string key)
        {
            return GetPolicyValueAsBool(key, BzManagePolicy.ManagePolicyItemValue);
        }

        /// <summary>
        /// テーマ情報により与えられたポリシーIDからファイル名をテーブルで調べて、ポリシー情報からキーを検索する
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="policyId"></param>
        /// <returns></returns>
        public static bool GetPolicyValueAsBool(string key, long policyId, String version)
        {
            return GetPolicyValueAsBool(key, BzManagePolicy.ManagePolicyItemValue, policyId, version);
        }
        #endregion


        /// <summary>
        /// 指定したポリシーで有効化が真であるかどうかを判定する
        /// 実際の指定XmlConfigFileは、policyXml
        /// </summary>
        /// <param name="key"></param>
        /// <returns>true:有効</returns>
        public static bool IsValid(string key)
        {
            try
            {
                // Reads the Valid attribute of the item named key from the shared policy.
                // GetPolicyValueAsBool reports every failure as NcFileOperationException, so a
                // missing item, a lock timeout or an unreadable file all log a warning and give
                // false.
                return BzManagePolicy.GetPolicyValueAsBool(key, BzManagePolicy.ManagePolicyItemValid);
            }
            catch (NcFileOperationException)
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "ManagePolicy.xml[key={0} attribute={1}]は存在しません", key, BzManagePolicy.ManagePolicyItemValid.ToString());
                return false;
            }
        }


        #region GetPolicyValueAsIntメソッド
        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static int GetPolicyValueAsInt(string key, string attribute)
        {
            // Unlike the Bool getters, the Int getters have no try. Only the missing case becomes
            // NcFileOperationException, and exceptions raised outside GetPolicyValue's own catch
            // pass through unchanged.
            String policyValueStr = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute);
            if (StringUtil.IsNull(policyValueStr))
            {
                throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}] GetPolicyValueAsInt() failed.", key, attribute));
            }
            // A present value is converted by NumberUtil.ToInt, with 0 as its second argument.
            return NumberUtil.ToInt(policyValueStr, 0);
        }
        /// <summary>
        /// 新たな静的コンフィグファイルインスタンスを指定して実行
        /// ★テスト用
        /// </summary>
        /// <param name="targetXmlConfigFile"></param>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static int GetPolicyValueAsInt(XmlConfigFile targetXmlConfigFile, string key, string attribute)
        {
            string policyValueStr = GetPolicyValue(targetXmlConfigFile, CheckXPath(ManagePolicyItem, true), key, attribute);
            if (StringUtil.IsNull(policyValueStr))
            {
                throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}]) GetPolicyValueAsInt() failed.", key, attribute));
            }
            return NumberUtil.ToInt(policyValueStr, 0);
        }
        /// <summary>
        /// テーマ情報により与えられたポリシーIDからファイル名をテーブルで調べて、ポリシー情報からキーを検索する
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <param name="policyId"></param>
        /// <returns></returns>
        public static int GetPolicyValueAsInt(string key, string attribute, long policyId, string version)
        {
            // An id and version with no matching policy leave the value null, which throws the
            // missing-value exception here.
            string policyValueStr = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute, policyId, version);
            if (StringUtil.IsNull(policyValueStr))
            {
                throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}]) GetPolicyValueAsInt() failed.", key, attribute));
            }
            return NumberUtil.ToInt(policyValueStr, 0);
        }

        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetPolicyValueAsInt(string key)
        {
            return GetPolicyValueAsInt(key, BzManagePolicy.ManagePolicyItemValue);
        }

        /// <summary>
        /// テーマ情報により与えられたポリシーIDからファイル名をテーブルで調べて、ポリシー情報からキーを検索する
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="policyId"></param>
        /// <returns></returns>
        public static int GetPolicyValueAsInt(string key, long policyId, string version)
        {
            return GetPolicyValueAsInt(key, BzManagePolicy.ManagePolicyItemValue, policyId, version);
        }

        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static int GetPolicyValueAsInt(string key, int defValue)
        {
            // Delegates with the Value attribute. defValue is returned only when that value is
            // missing.
            return GetPolicyValueAsInt(key, BzManagePolicy.ManagePolicyItemValue, defValue);
        }

        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static int GetPolicyValueAsInt(string key, string attribute, int defValue)
        {
            string policyValueStr = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute);
            if (StringUtil.IsNull(policyValueStr))
            {
                // defValue covers only a missing or rejected value. A present but non-numeric
                // value still goes to NumberUtil.ToInt with 0 as its second argument, not with
                // defValue.
                return defValue;
            }
            return NumberUtil.ToInt(policyValueStr, 0);
        }
        #endregion


        #region GetPolicyValueAsDoubleメソッド
        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static double GetPolicyValueAsDouble(string key, string attribute)
        {
            double retValue = 0;
            string policyValueStr = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute);
            if (StringUtil.IsNull(policyValueStr))
            {
                throw new NcFileOperationException(String.Format("ManagePolicy.xml[key={0} attribute={1}]) GetPolicyValueAsDouble() failed.", key, attribute));
            }
            // double.TryParse uses the current culture's number format. "2.5" gives 2.5 where the
            // decimal separator is a period, and text that does not parse gives 0 rather than an
            // exception. A missing value still throws above.
            if (double.TryParse(policyValueStr, out retValue))
            {
                return retValue;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static double GetPolicyValueAsDouble(string key)
        {
            return GetPolicyValueAsDouble(key, BzManagePolicy.ManagePolicyItemValue);
        }
        #endregion


        /// <summary>
        /// Alert属性値を取得します。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetAlert(string key)
        {
            // Alert is read as an int through the conditionFlag path, and a missing Alert throws
            // NcFileOperationException.
            return GetPolicyValueAsInt(key, BzManagePolicy.ManagePolicyItemAlert);
        }

        public static int GetAlert(string key, long policyId, String version)
        {
            // The same read runs against the policy chosen by the id and version.
            return GetPolicyValueAsInt(key, BzManagePolicy.ManagePolicyItemAlert, policyId, version);
        }

        /// <summary>
        /// 指定した親キーノードの属性でajemMediaKindsのように属性値が同一でないものは指定属性値の配列を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="targetAttrName">ajemMediaKindsの場合はName</param>
        /// <returns></returns>
        private static string[] GetAttributeValues(string key, string targetAttrName)
        {
            try
            {
                // Asks the shared policyXml for the targetAttrName values under the path built
                // from key, while holding rwLockPolicy. A lock timeout or any error gives null.
                rwLockPolicy.AcquireReaderLock(60 * 1000);
                CheckCanReadFile();
                string[] retVal = policyXml.GetAttributeValues(CheckPrefixString(key), null, null, null, targetAttrName);
                if (retVal == null)
                {
                    return null;
                }
                else
                {
                    return retVal;
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// 新たな静的コンフィグファイルインスタンスを指定して指定した親キーノードの属性でajemMediaKindsのように属性値が同一でないものは指定属性値の配列を取得する
        /// </summary>
        /// <param name="targetXmlConfigFile"></param>
        /// <param name="key"></param>
        /// <param name="targetAttrName"></param>
        /// <returns></returns>
        private static string[] GetAttributeValues(XmlConfigFile targetXmlConfigFile, string key, string targetAttrName)
        {
            // The file overload takes no lock, so exceptions from GetAttributeValues propagate to
            // the caller.
            string[] retVal = targetXmlConfigFile.GetAttributeValues(CheckPrefixString(key), null, null, null, targetAttrName);
            if (retVal == null)
            {
                return null;
            }
            else
            {
                return retVal;
            }
        }

        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値ポリシーの情報をBzManagePolicyDataクラスで取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static BzManagePolicyData GetPolicyValueData(string key)
        {
            try
            {
                // The shared lock is held across all seven attribute reads, so writers wait until
                // they finish. The file overloads called inside take no lock of their own.
                rwLockPolicy.AcquireReaderLock(60 * 1000);
                CheckCanReadFile();
                return GetPolicyValueData(policyXml, key);
            }
            catch (Exception)
            {
                // Serial, Alert, Valid and List throw when missing, so an item that lacks any of
                // them yields null here rather than a partial object.
                return null;
            }
            finally
            {
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }
        /// <summary>
        /// 新たな静的コンフィグファイルインスタンスを指定して、有効化条件を満たしている状態で、運用管理ポリシーの値ポリシーの情報をBzManagePolicyDataクラスで取得する
        /// </summary>
        /// <param name="targetXmlConfigFile"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static BzManagePolicyData GetPolicyValueData(XmlConfigFile targetXmlConfigFile, string key)
        {
            // The initializers run in the listed order, and the first getter that throws abandons
            // the object. Version, Name and Value fall back to null when missing, while Serial,
            // Alert, Valid and List throw NcFileOperationException.
            return new BzManagePolicyData()
            {
                Serial = GetPolicyValueAsInt(targetXmlConfigFile, key, BzManagePolicy.ManagePolicyItemSerial),
                Version = GetPolicyValue(targetXmlConfigFile, key, "Version"),
                Name = GetPolicyValue(targetXmlConfigFile, key, "Name"),
                Valid = GetPolicyValueAsBool(targetXmlConfigFile, key, BzManagePolicy.ManagePolicyItemValid),
                Alert = GetPolicyValueAsInt(targetXmlConfigFile, key, BzManagePolicy.ManagePolicyItemAlert),
                List = GetPolicyValueAsBool(targetXmlConfigFile, key, BzManagePolicy.ManagePolicyItemList),
                Value = GetPolicyValue(targetXmlConfigFile, key, BzManagePolicy.ManagePolicyItemValue)
            };
        }

        /// <summary>
        /// 管理ポリシー情報をXmlFileよりBzManagePolicyData情報をリストで取得する
        /// </summary>
        /// <returns>有効化条件を満たしているポリシー情報リスト、ただし、親情報と子情報は別の情報として扱う</returns>
        /// <remarks>ポリシー上エレメント属性情報には、親キーにValueは存在しません</remarks>
        public static List<BzManagePolicyData> GetPolicyValueDataList()
        {
            // The list is returned empty when no document holds any ELEM_ITEM element.
            List<BzManagePolicyData> retDataList = new List<BzManagePolicyData>();
            try
            {
                rwLockPolicy.AcquireReaderLock(60 * 1000);
                CheckCanReadFile();

                // This method walks every ELEM_ITEM element of every loaded document by tag name.
                // Unlike the keyed getters, it does not use conditionFlag or CheckXPath.
                foreach (XmlDocument doc in policyXml.GetXmlDocumentList())
                {
                    IEnumerator iteItem = doc.GetElementsByTagName(BzManagePolicy.ELEM_ITEM).GetEnumerator();
                    while (iteItem.MoveNext())
                    {
                        XmlNode nodeOutline = (XmlNode)iteItem.Current;
                        BzManagePolicyData policyData = new BzManagePolicyData();


                        // The indexer returns null for a missing attribute, so .Value throws. A
                        // single item missing Serial, Version, Name, Valid, Alert or List
                        // makes the whole method return null. A missing Value is kept as null.
                        policyData.Serial = int.Parse(nodeOutline.Attributes[BzManagePolicy.ManagePolicyItemSerial].Value);
                        policyData.Version = nodeOutline.Attributes["Version"].Value;
                        policyData.Name = nodeOutline.Attributes["Name"].Value;
                        // bool.Parse accepts "True" or "false" in any letter case, with
                        // surrounding whitespace, and throws on anything else, such as "1".
                        policyData.Valid = bool.Parse(nodeOutline.Attributes[BzManagePolicy.ManagePolicyItemValid].Value);
                        policyData.Alert = int.Parse(nodeOutline.Attributes[BzManagePolicy.ManagePolicyItemAlert].Value);
                        policyData.List = bool.Parse(nodeOutline.Attributes[BzManagePolicy.ManagePolicyItemList].Value);
                        policyData.Value = nodeOutline.Attributes[BzManagePolicy.ManagePolicyItemValue] == null ? null : nodeOutline.Attributes[BzManagePolicy.ManagePolicyItemValue].Value;
                        retDataList.Add(policyData);
                    }
                }
                // Items keep document order, and within each document they keep element order.
                return retDataList;
            }
            catch (Exception exc)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), exc.Message + ", "+ exc.StackTrace);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "値ポリシーの読み込み中に例外が発生しました");
                // Any failure discards the items already gathered, so callers get null rather than
                // a partial list.
                return null;
            }
            finally
            {
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// 新たな静的コンフィグファイルインスタンスを指定して、
        /// 管理ポリシー情報をXmlFileよりBzManagePolicyData情報をリストで取得する
        /// </summary>
        /// <returns></returns>
        public static List<BzManagePolicyData> GetPolicyValueDataList(XmlConfigFile targetXmlConfigFile, bool editConditionFlag)
        {
            bool debugmode = NcLogger.ValidDebug();
            List<BzManagePolicyData> returnList = new List<BzManagePolicyData>();
            // The item path comes from editConditionFlag rather than from the shared
            // conditionFlag.
            string checkXpathString = CheckXPath(BzManagePolicy.ManagePolicyItem, editConditionFlag);
            if (debugmode) NcLogger.Debug(MethodBase.GetCurrentMethod(), "GetPolicyValueDataList(XmlConfigFile) checkXpathString={0}", checkXpathString);
            // The Name attributes of the items become the keys. A null result gives an empty list,
            // not null.
            string[] keyArray = GetAttributeValues(targetXmlConfigFile, checkXpathString, "Name");
            if (keyArray == null)
            {
                if (debugmode) NcLogger.Debug(MethodBase.GetCurrentMethod(), "GetPolicyValueDataList(XmlConfigFile) checkXpathString={0} キーの配列取得結果がnull", checkXpathString);
                return returnList;
            }
            foreach (string key in keyArray)
            {
                // Each key is looked up again by Name through the file overloads. A missing
                // Serial, Alert, Valid or List in any item throws NcFileOperationException out of
                // this method, because nothing here catches it.
                BzManagePolicyData item = GetPolicyValueData(targetXmlConfigFile, key);
                returnList.Add(item);
            }
            return returnList;
        }

        #region リスト値の参照
        #region GetPolicyValues
        /// <summary>
        /// 運用管理ポリシーの値ポリシーの値を配列で取得する
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値ポリシーの値を配列で取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static String[] GetPolicyValues(string key)
        {
            // IsEnablePolicyList decides whether key is a list at all, and gives null if it is
            // not. A list keeps its length in the parent's Value and its entries in items named
            // key.1 to key.N. For example, key "Ext" with Value "3" reads "Ext.1", "Ext.2" and
            // "Ext.3".
            if (IsEnablePolicyList(key))
            {
                // A missing count throws NcFileOperationException, which is not caught here. A
                // negative count makes the array allocation throw OverflowException.
                int num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    // Zero entries give null, not an empty array.
                    return null;
                }
                String[] ret = new String[num];
                for (int i = 0; i < num; i++)
                {
                    // A missing entry leaves null in its slot, because this overload maps missing
                    // values to null.
                    ret[i] = GetPolicyValue(key + "." + (i + 1));
                }
                return ret;
            }
            return null;
        }

        /// <summary>
        /// 有効化条件を満たしている状態で、テーマ情報により与えられたポリシーIDから
        /// ファイル名をテーブルで調べて、ポリシー情報からキーを検索する
        /// 運用管理ポリシーの値ポリシーの値を配列で取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="policyId"></param>
        /// <returns></returns>
        public static String[] GetPolicyValues(string key, long policyId, String version)
        {
            // The same layout is read from the policy chosen by the id and version, and
            // IsEnablePolicyList receives the same pair.
            if (IsEnablePolicyList(key, policyId, version))
            {
                int num = GetPolicyValueAsInt(key, policyId, version);
                if (num == 0)
                {
                    return null;
                }
                String[] ret = new String[num];
                for (int i = 0; i < num; i++)
                {
                    // The count and each entry are separate locked reads, and the lock is released
                    // between them.
                    ret[i] = GetPolicyValue(key + "." + (i + 1), policyId, version);
                }
                return ret;
            }
            return null;
        }
        #endregion

        #region GetPolicyValueAsInts
        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値ポリシーの値を配列で取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int[] GetPolicyValuesAsInt(string key)
        {
            if (IsEnablePolicyList(key))
            {
                int num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    return null;
                }
                int[] ret = new int[num];
                for (int i = 0; i < num; i++)
                {
                    // Unlike in GetPolicyValues, a missing entry throws NcFileOperationException
                    // here instead of leaving an empty slot. A non-numeric entry goes through
                    // NumberUtil.ToInt with 0 as its second argument.
                    ret[i] = GetPolicyValueAsInt(key + "." + (i + 1));
                }
                return ret;
            }
            return null;
        }
        #endregion

        #region GetPolicyValueAsBools
        /// <summary>
        /// 有効化条件を満たしている状態で、運用管理ポリシーの値ポリシーの値を配列で取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool[] GetPolicyValuesAsBool(string key)
        {
            if (IsEnablePolicyList(key))
            {
                int num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    return null;
                }
                bool[] ret = new bool[num];
                for (int i = 0; i < num; i++)
                {
                    // A missing or failing entry throws NcFileOperationException, because
                    // GetPolicyValueAsBool wraps every failure in that type.
                    ret[i] = GetPolicyValueAsBool(key + "." + (i + 1));
                }
                return ret;
            }
            return null;
        }
        #endregion

        #region Dictionary系読み込みメソッド
        /// <summary>
        /// 運用管理ポリシーから辞書情報の個数情報とキー名称部分を取得する
        /// </summary>
        /// <param name="dicName">辞書のキー(Item Name属性)名称</param>
        /// <returns>
        /// KeyValuePair：Key:辞書キー名称、Value:辞書に要素がどれだけあるか 
        /// 取得できなかった場合は既定値となる</returns>
        public static KeyValuePair<String, int> GetUserDic(String dicName)
        {
            // The default pair, with a null key and a count of 0, is what callers get for no
            // match, for a zero count or for any error.
            KeyValuePair<String, int> retVal = new KeyValuePair<String, int>();

            int count = 0;
            string listKey = string.Empty;
            // List is matched first against "True" and then against "true". XPath string
            // comparison is case-sensitive, so other spellings such as "TRUE" are not matched.
            string activeValue = "True";
            try
            {
                // The query reads policyXml directly, without rwLockPolicy or CheckCanReadFile. It
                // asks for the Name of the item whose Name is dicName and whose
                // ManagePolicyItemList attribute equals activeValue, so on a match listKey equals
                // dicName.
                listKey = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", dicName, ManagePolicyItemList, activeValue, "Name");
                if (listKey == null)
                {
                    activeValue = "true";

                    listKey = policyXml.GetNodeValue("{0}[@{1} = '{2}' and @{3}='{4}']/@{5}", CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)), "Name", dicName, ManagePolicyItemList, activeValue, "Name");

                    if (listKey == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return retVal;
                    }
                }
                // The count is the item's Value read as an int. A missing Value throws inside the
                // try, and the catch logs it and returns the default pair. For example, dicName
                // "Apps" with List "true" and Value "4" gives ("Apps", 4).
                count = GetPolicyValueAsInt(listKey);
                if (count == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", listKey);
                    return retVal;
                }
                retVal = new KeyValuePair<String, int>(listKey, count);
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", dicName, ex.Message));
            }
            return retVal;
        }
        #endregion
        #endregion
        #endregion
    }
}
