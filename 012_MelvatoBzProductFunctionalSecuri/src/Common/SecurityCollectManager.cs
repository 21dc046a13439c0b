/*
 * Drives one security check run on the client. LoadConfigFile reads the list of collector logics.
 * CollectSecurityStatus then creates each listed collector class by reflection and lets it append
 * its findings to the shared InventryXml. The save methods write that inventory and the result
 * lists to folders named by SID. The local copy is kept only in encrypted form.
 * InventryXml.CommonInventry is the state these steps share: SetCommonInventry fills it, and its
 * SID names every save folder, so collection must run before saving. ConfigXml stays null until
 * LoadConfigFile succeeds, and the collection methods read it without a null check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Xml;
using System.Xml.Serialization;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Exceptions;
using Melvato.BzProduct.Functional.SecurityCheck.Xml;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Collections;
using Melvato.Util.Security;
using System.Management;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// <para># SecurityCollectManager</para>
    /// </summary>
    public class SecurityCollectManager
    {
        /// <summary>
        /// 設定ファイル名
        /// </summary>
        private const string CONFIG_FILE_NAME = "BzSecClient.xml";

        /// <summary>
        /// インベントリ取得結果ファイル名
        /// </summary>
        private const string INVENTRY_FILE_NAME = "BzSecInventry.xml";

        /// <summary>
        /// Encrypted twin of the inventory file; in the local save folder only this form is left
        /// once saving finishes.
        /// </summary>
        private const string INVENTRY_FILE_NAME_PDZ = "BzSecInventry.pdz";
        
        /// <summary>
        /// 診断結果リストファイル名
        /// </summary>
        private const string RESULT_FILE_NAME = "BzSecResult.xml";
        private const string RESULT_FILE_NAME_PDZ = "BzSecResult.pdz";

        /// <summary>
        /// Formatted with asset number, device ID, OS ID and SID; for example asset "A1", device
        /// "D7", OS ID 10, SID "S-1" gives Result\A1\D7_10_S-1.
        /// </summary>
        private const string OFFLINE_PATH = "Result\\{0}\\{1}_{2}_{3}";
        /// <summary>
        /// Same layout as OFFLINE_PATH but placed under an Upload folder inside the asset folder.
        /// </summary>
        private const string OFFLINE_UPLOAD_PATH = "Result\\{0}\\Upload\\{1}_{2}_{3}";

        private const string NOT_LOGON_MESSAGE_ID = "SEC-1006";
        private const string POLICY_KEY_NOTIFY = "SE_CM_SEC_Notify";

        /// <summary>
        /// Values of the notify policy; GetSecurityCheckNotifyPolicy tests only for
        /// CHECK_NOT_NOTIFY.
        /// </summary>
        private enum CHECK_NOTIFY_STATUS : int
        {
            CHECK_NOT_NOTIFY = 0,
            CHECK_CAN_NOTIFY = 1,
        }

        /// <summary>
        /// 設定ファイル(<see cref="CONFIG_FILE_NAME">BzSecClient.xml</see>)
        /// </summary>
        public BzSecClientXml ConfigXml { get; set; }

        /// <summary>
        /// インベントリ取得結果(<see cref="INVENTRY_FILE_NAME">BzSecInventry.xml</see>)
        /// </summary>
        public InventryXml InventryXml { get; set; }
        /// <summary>
        /// 診断結果リスト(<see cref="RESULT_FILE_NAME">BzSecResult.xml</see>)
        /// </summary>
        public SecResultXml ResultXml { get; set; }

        /// <summary>
        /// アップロード診断結果リスト
        /// </summary>
        public SecResultXml ResultUploadXml { get; set; }

        /// <summary>
        /// ポリシーID
        /// </summary>
        public long PolicyId { get; set; }

        /// <summary>
        /// ポリシーバージョン
        /// </summary>
        public string PolicyVersion { get; set; }


        /// <summary>
        /// コンストラクター
        /// </summary>
        public SecurityCollectManager()
        {
            // ConfigXml is not created here, so LoadConfigFile must succeed before any method that
            // walks the logic list.
            InventryXml = new InventryXml();
            ResultXml = new SecResultXml();
            ResultUploadXml = new SecResultXml();
        }


        /// <summary>
        ///  Xml定義ファイルの読込を行う
        /// </summary>
        /// <returns>true=成功 false=失敗</returns>
        public bool LoadConfigFile()
        {
            MethodBase thisMethod = MethodInfo.GetCurrentMethod();


            // 設定ファイルを読込む
            string filePath = GetConfigFilePath();
            // When the config file is missing, the method logs this and returns false, and
            // ConfigXml keeps its earlier value.
            if (FileUtil.Exists(filePath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BzSecClientXml));
                using (XmlTextReader sr = new XmlTextReader(filePath))
                {
                    try
                    {

                        ConfigXml = (BzSecClientXml)serializer.Deserialize(sr);

                        // オフライン時だけ収集ロジックの
                        List<SecurityCollectLogic> removeLogicList = new List<SecurityCollectLogic>();
                        // lst is the same list object as ConfigXml.SecurityCollectLogicList, so
                        // the empty check further down sees the list after the removal call.
                        List<SecurityCollectLogic> lst = ConfigXml.SecurityCollectLogicList;
                        // Entries to drop are gathered first and removed after the loop, because
                        // changing a List while a foreach walks it throws.
                        foreach (SecurityCollectLogic sec in lst)
                        {
                            // A logic flagged to be ignored offline is dropped only when the
                            // environment is offline; online it stays in the list.
                            if(sec.OfflineIgnoreFlag && NcEnvironment.IsOfflineEnvironment())
                            {
                                removeLogicList.Add(sec);
                                continue;
                            }

                            // 製品ごとの拡張設定が取得できなかった場合は除外
                            if (!string.IsNullOrEmpty(sec.OptionId) && 
                                !BzTenantOption.IsOptionAvailable(sec.OptionId))
                            {
                                removeLogicList.Add(sec);
                            }
                        }

                        // RemoveAll here takes a list rather than a predicate, so it comes from an
                        // extension outside List<T>.
                        if (removeLogicList.Count > 0)
                        {
                            ConfigXml.SecurityCollectLogicList.RemoveAll(removeLogicList);
                        }

                        // An empty list counts as a failed load even though deserialization
                        // succeeded; for example, a file whose only logic has an unavailable
                        // OptionId ends up here.
                        if (lst.Count == 0)
                        {
                            NcLogger.Error(thisMethod, "SecurityCollectLogicが１件も指定されていません");
                            return false;
                        }

                    }
                    catch (InvalidOperationException exp)
                    {
                        // XmlSerializer reports malformed or mismatched XML as
                        // InvalidOperationException; other exception types are not caught and
                        // leave the method.
                        NcLogger.Error(exp);
                        return false;
                    }
                }
            }
            else
            {
                NcLogger.Error(thisMethod, CONFIG_FILE_NAME + "が存在しません。");
                return false;
            }

            return true;
        }


        /// <summary>
        /// インベントリ取得結果ファイルを読み込む
        /// </summary>
        /// <returns>true=成功 false=失敗</returns>
        public static bool LoadInventryFile(string path,out InventryXml inventryXml)
        {
            MethodBase thisMethod = MethodInfo.GetCurrentMethod();

            // The out value is always set to a new empty object first, so callers get a non-null
            // InventryXml even when false is returned.
            inventryXml = new InventryXml();

            // インベントリ取得結果ファイルを読込む
            if (FileUtil.Exists(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(InventryXml));
                using (XmlTextReader sr = new XmlTextReader(path))
                {
                    try
                    {
                        inventryXml = (InventryXml)serializer.Deserialize(sr);
                    }
                    catch (InvalidOperationException exp)
                    {
                        NcLogger.Error(exp);
                        return false;
                    }
                }

            }
            else
            {
                NcLogger.Error(thisMethod, INVENTRY_FILE_NAME + "が存在しません。");
                return false;
            }

            return true;
        }

        /// <summary>
        ///  インベントリ取得結果ファイルを保存する
        /// </summary>
        public void SaveInventryFile(bool copyUploadPath)
        {
            MethodBase thisMethod = MethodInfo.GetCurrentMethod();

            // GetLocalSavePath throws SecurityCollectException when the SID is empty, so
            // CollectSecurityStatus must have filled the common inventory before this runs.
            string path = GetLocalSavePath(false);
            SaveInventryFile(path);

            string uploadPath = GetLocalSavePath(true);

            // ディレクトリの中にあるファイルを全て消す
            if (FileUtil.ExistDirectory(uploadPath))
            {
                // Every file in the upload folder is deleted, whatever its name, before the folder
                // is rewritten or removed.
                string[] uploadFileNames = Directory.GetFiles(uploadPath);
                foreach (string uploadFileName in uploadFileNames)
                {
                    FileUtil.DeleteFile(uploadFileName);
                }
                // With no upload copy wanted, the now empty folder is removed as well; otherwise
                // it is kept and refilled below.
                if (!copyUploadPath)
                {
                    // 残す場合は最後にディレクトリを削除する
                    FileUtil.DeleteDirectory(uploadPath);
                }
            }
            if (copyUploadPath)
            {
                SaveUploadFile(uploadPath);
            }


        }

        /// <summary>
        /// Writes the inventory and ResultXml as plain XML, encrypts each into a .pdz file, and
        /// then deletes the plain XML. Old XML and .pdz files are removed first, so a failure
        /// part-way leaves no stale copy behind.
        /// </summary>
        private void SaveInventryFile(string path)
        {
            // ディレクトリがない場合は作る
            if (!FileUtil.Exists(path))
            {
                FileUtil.CreateDirectory(path);
            }
            string inventryFilePath = FileUtil.JoinPathName(path, INVENTRY_FILE_NAME);
            string resultFilePath = FileUtil.JoinPathName(path, RESULT_FILE_NAME);

            // 既存ファイルが存在していた場合削除する
            if (FileUtil.Exists(inventryFilePath))
            {
                FileUtil.DeleteFile(inventryFilePath);
            }
            if (FileUtil.Exists(resultFilePath))
            {
                FileUtil.DeleteFile(resultFilePath);
            }

            string inventryFilePathPdz = FileUtil.JoinPathName(path, INVENTRY_FILE_NAME_PDZ);
            string resultFilePathPdz = FileUtil.JoinPathName(path, RESULT_FILE_NAME_PDZ);

            // 既存ファイルが存在していた場合削除する
            if (FileUtil.Exists(inventryFilePathPdz))
            {
                FileUtil.DeleteFile(inventryFilePathPdz);
            }
            if (FileUtil.Exists(resultFilePathPdz))
            {
                FileUtil.DeleteFile(resultFilePathPdz);
            }


            // ファイル保存
            XmlSerializer serializerInventry = new XmlSerializer(typeof(InventryXml));
            // The StreamWriter is disposed before encryption starts, so the file is closed and
            // fully written when EncryptOfFile reads it.
            using (TextWriter tw = new StreamWriter(inventryFilePath))
            {
                serializerInventry.Serialize(tw, InventryXml);
                tw.Flush();
            }

            XmlSerializer serializer = new XmlSerializer(typeof(SecResultXml));
            using (TextWriter tw = new StreamWriter(resultFilePath))
            {
                serializer.Serialize(tw, ResultXml);
                tw.Flush();
            }

            // 規定のフォルダのみファイルを作る
            NcCoding.EncryptOfFile(inventryFilePath, inventryFilePathPdz);
            // After these two calls the plain XML files are deleted below, so the folder keeps
            // only BzSecInventry.pdz and BzSecResult.pdz.
            NcCoding.EncryptOfFile(resultFilePath, resultFilePathPdz);

            // 作成したファイルを消す
            if (FileUtil.Exists(inventryFilePath))
            {
                FileUtil.DeleteFile(inventryFilePath);
            }
            if (FileUtil.Exists(resultFilePath))
            {
                FileUtil.DeleteFile(resultFilePath);
            }

        }

        /// <summary>
        /// Unlike the local save, this writes ResultUploadXml rather than ResultXml and leaves both
        /// files as plain XML with no .pdz step.
        /// </summary>
        private void SaveUploadFile(string path)
        {
            // ディレクトリがない場合は作る
            if (!FileUtil.Exists(path))
            {
                FileUtil.CreateDirectory(path);
            }
            string inventryFilePath = FileUtil.JoinPathName(path, INVENTRY_FILE_NAME);
            string resultFilePath = FileUtil.JoinPathName(path, RESULT_FILE_NAME);

            // 既存ファイルが存在していた場合削除する
            if (FileUtil.Exists(inventryFilePath))
            {
                FileUtil.DeleteFile(inventryFilePath);
            }
            if (FileUtil.Exists(resultFilePath))
            {
                FileUtil.DeleteFile(resultFilePath);
            }

            // ファイル保存
            XmlSerializer serializerInventry = new XmlSerializer(typeof(InventryXml));
            using (TextWriter tw = new StreamWriter(inventryFilePath))
            {
                serializerInventry.Serialize(tw, InventryXml);
                tw.Flush();
            }

            XmlSerializer serializer = new XmlSerializer(typeof(SecResultXml));
            using (TextWriter tw = new StreamWriter(resultFilePath))
            {
                serializer.Serialize(tw, ResultUploadXml);
                tw.Flush();
            }
        }

        /// <summary>
        /// Builds the two offline folders under rootPath from the asset number and the device, OS
        /// and SID values in CommonInventry, then writes the encrypted set to one and the plain
        /// upload set to the other.
        /// </summary>
        public void SaveInventryFileForOffline(string rootPath, string assetNo)
        {
            MethodBase thisMethod = MethodInfo.GetCurrentMethod();

            // DeviceId、OSID、SIDで検出用のフォルダを作る
            string sid = InventryXml.CommonInventry.SID;
            string deviceId = InventryXml.CommonInventry.DeviceId;
            int osId = InventryXml.CommonInventry.OsId;

            string path = FileUtil.JoinPathName(rootPath, string.Format
                (OFFLINE_PATH, assetNo, deviceId, osId, sid));

            SaveInventryFile(path);

            string uploadPath = FileUtil.JoinPathName(rootPath, string.Format
                (OFFLINE_UPLOAD_PATH, assetNo, deviceId, osId, sid));

            SaveUploadFile(uploadPath);


        }

        /// <summary>
        /// 同じデバイスの他のインベントリ取得結果フォルダを削除する
        ///   ※既存の結果ファイルを削除する必要があるので新規のファイル保存をするときでのみ
        ///   　使うように注意する
        ///   　SaveInventryFileForOffline : 新規のファイル保存
        /// </summary>
        public void DeleteOtherInventryFileForOffline(string rootPath, string assetNo)
        {
            // DeviceId、OSID、SIDで検出用のフォルダを作る
            string sid = InventryXml.CommonInventry.SID;
            string deviceId = InventryXml.CommonInventry.DeviceId;
            int osId = InventryXml.CommonInventry.OsId;
            // The trailing underscore makes the prefix match only folders for this exact device
            // ID, since the folder name continues with _OsId_SID.
            string prefix = deviceId + "_";
            string checkPath = FileUtil.JoinPathName(rootPath, string.Format
                (OFFLINE_PATH, assetNo, deviceId, osId, sid));

            DeleteOtherInventryFile(checkPath, prefix);

            string uploadCheckPath = FileUtil.JoinPathName(rootPath, string.Format
                (OFFLINE_UPLOAD_PATH, assetNo, deviceId, osId, sid));
            
            DeleteOtherInventryFile(uploadCheckPath, prefix);
            
        }

        /// <summary>
        /// Deletes every sibling folder of newInventrPath whose name starts with prefix, except the
        /// folder itself. For example, with current folder D7_10_S-1, the folders D7_10_S-2 and
        /// D7_11_S-1 are removed, while D70_10_S-1 does not match the prefix and is kept.
        /// </summary>
        private void DeleteOtherInventryFile(string newInventrPath, string prefix)
        {
            MethodBase thisMethod = MethodInfo.GetCurrentMethod();

            string parentPath = Path.GetDirectoryName(newInventrPath);
            string childPath = Path.GetFileName(newInventrPath);

            // The folder listing sits outside the try, so a missing parent folder raises out of
            // the method; only errors during deletion are logged and skipped.
            string[] directries = Directory.GetDirectories(parentPath);

            try
            {
                foreach (string dir in directries)
                {
                    string currentFoldeName = Path.GetFileName(dir);

                    // The current folder is matched case-insensitively so that it is never
                    // deleted, even if its name differs in case from the built path.
                    if ((!currentFoldeName.Equals(childPath, StringComparison.OrdinalIgnoreCase)) &&
                        (currentFoldeName.StartsWith(prefix)))
                    {
                        // 新規以外のフォルダのディレクトリを取得
                        NcLogger.Trace(thisMethod,
                            "Delete Dir={0},  Exclude={1}", new object[] { dir, childPath });

                        FileUtil.DeleteDirectory(dir);
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(thisMethod, "Error DeleteOtherInventryFile");
                // ファイルが削除失敗しても継続させていた
                NcLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Progress callback; currentIndex is the position of the logic within the combined user
        /// and system passes.
        /// </summary>
        public delegate void SecurityCheckProgressDelegate(string label, string className, int currentIndex);

        /// <summary>
        /// セキュリティ設定状況取得
        /// </summary>
        /// <param name="logonUser"></param>
        public void CollectSecurityStatus(bool logonUser,
                                        SecurityCheckProgressDelegate securityCheckProgressDelegate)
        {
            CollectSecurityStatus(logonUser, securityCheckProgressDelegate, false, null);
        }
        /// <summary>
        /// Runs one pass: only logics whose LogonUser flag equals logonUser are executed, so a full
        /// check calls this once for the user side and once for the system side.
        /// </summary>
        public void CollectSecurityStatus(bool logonUser,
                                        SecurityCheckProgressDelegate securityCheckProgressDelegate, 
                                        bool isOffline,IRemoteSecurityCollector remoteSecurityCollector)
        {
            MethodBase thisMethod = MethodInfo.GetCurrentMethod();

            // インベントリ取得結果ファイルの共通項目を取得する

            try
            {
                // Offline runs read the device ID from the offline agent registry key; online runs
                // ask BzEnvironment for it.
                if (isOffline)
                {
                    SetCommonInventoryOffline(logonUser);
                }
                else
                {
                    SetCommonInventry(logonUser);
                }
            }
            catch (Exception exp)
            {
                // A failure while filling the common inventory is logged, and collection still
                // goes on with whatever fields were already set.
                NcLogger.Error(exp);
            }

            // ConfigXml must already be loaded; if LoadConfigFile never succeeded, this
            // dereference throws.
            List<SecurityCollectLogic> lst = ConfigXml.SecurityCollectLogicList;

            // 進捗ダイアログ制御用
            int currentIndex = 0;
            // The system pass numbers its logics after the user pass. For example, with 5 logics
            // of which 2 have LogonUser true, the system pass reports indexes 2, 3 and 4.
            if (!logonUser)
            {
                // ユーザログインしていない場合、進捗をずらして表示
                List<SecurityCollectLogic> notLogonUserList = 
                                lst.FindAll(p => { return p.LogonUser == true; });
                currentIndex += notLogonUserList.Count;
            }

            foreach (SecurityCollectLogic logic in lst)
            {
                if (logic.LogonUser == logonUser)
                {
                    ISecurityCollector securityCollector = null;
                    try
                    {
                        // The collector is created from the DLL and class named in the config; if
                        // creation fails or gives null, that logic is skipped without moving the
                        // progress index.
                        securityCollector = (ISecurityCollector)ReflectionUtil.CreateInstance(logic.DllName, logic.ClassName);
                        if (securityCollector == null)
                        {
                            NcLogger.Warning(thisMethod, "クラスのインスタンスを生成できませんでした：{0}", new object[] { logic.ClassName });
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        NcLogger.Error(thisMethod, "クラスのインスタンスを生成できませんでした：{0}", new object[] { logic.ClassName });
                        continue;
                    }

                    // 診断を中断できる用にする
                    if (remoteSecurityCollector != null)
                    {
                        // 有効な中断指示が来ていたらループを抜けて終了
                        if (remoteSecurityCollector.IsSuspend())
                        {
                            // Returning here leaves InventryXml holding only the results of the
                            // logics that already ran.
                            NcLogger.Trace(thisMethod,"診断処理中断");
                            return;
                        }
                    }

                    NcLogger.Information(thisMethod, "{0} カテゴリ診断開始", new object[] { logic.Label });
                    NcLogger.Trace(thisMethod, "収集実行：{0}", new object[] { logic.ClassName });
                    // Each collector gets a fresh condition carrying its configured priority and
                    // the pass's logon flag.
                    SecurityCollectCondition condition = new SecurityCollectCondition();
                    condition.ProcessPriority = logic.ProcessPriority;
                    condition.LogonUser = logonUser;

                    // 進捗ダイアログ表示処理
                    if (securityCheckProgressDelegate != null)
                    {
                        securityCheckProgressDelegate(logic.Label,logic.ClassName, currentIndex);
                    }

                    try
                    {

                        // インベントリ取得結果ファイルにセキュリティ設定状況を追記する
                        securityCollector.AppendSecurityStatus(condition, InventryXml,remoteSecurityCollector);
                    }
                    catch (Exception exp)
                    {
                        // A collector that throws is logged, and the loop moves on to the next
                        // logic, so one failing category does not stop the run.
                        NcLogger.Error(exp);
                    }
                    NcLogger.Information(thisMethod, "{0} カテゴリ診断終了", new object[] { logic.Label });
                    // The index is advanced only after a logic actually ran, so skipped logics do
                    // not leave gaps in the progress numbers.
                    currentIndex++;


                }
            }
        }

        /// <summary>
        /// 「未ログオンのエラー」を追記する
        /// </summary>
        public void AppendNotLogonError()
        {
            MethodBase thisMethod = MethodInfo.GetCurrentMethod();

            // Walks the same logic list as the collection pass but touches only the logics that
            // need a logged-on user. Each one records the SEC-1006 message in the inventory in
            // place of real results.
            List<SecurityCollectLogic> lst = ConfigXml.SecurityCollectLogicList;
            foreach (SecurityCollectLogic logic in lst)
            {
                // ユーザログオンが必要な収集ロジックにのみ実行
                if (logic.LogonUser)
                {
                    ISecurityCollector securityCollector = null;
                    try
                    {
                        securityCollector = (ISecurityCollector)ReflectionUtil.CreateInstance(logic.DllName, logic.ClassName);
                        if (securityCollector == null)
                        {
                            NcLogger.Warning(thisMethod, "クラスのインスタンスを生成できませんでした：{0}", new object[] { logic.ClassName });
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        NcLogger.Error(thisMethod, "クラスのインスタンスを生成できませんでした：{0}", new object[] { logic.ClassName });
                        continue;
                    }

                    NcLogger.Trace(thisMethod, "AppendNotLogonError実行：{0}", new object[] { logic.ClassName });
                    try
                    {
                        securityCollector.AppendNotLogonError(InventryXml, NOT_LOGON_MESSAGE_ID);
                    }
                    catch (Exception exp)
                    {
                        NcLogger.Error(exp);
                    }
                }
            }
        }

        /// <summary>
        /// ポリシー情報取得
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="policyVersion"></param>
        public void InitializePolicy(long policyId, string policyVersion)
        {
            // Stores the policy ID and version and sets up the policy objects that
            // SetCommonInventry later reads for version and ID.
            PolicyId = policyId;
            PolicyVersion = policyVersion;
            BzManagePolicy.Initialize(PolicyId, PolicyVersion, NcComponent.Security);
            BzManagePolicyDic.Initialize(NcComponent.Security);
        }

        /// <summary>
        /// オフライン用の共通項目を取得する
        /// </summary>
        private void SetCommonInventoryOffline(bool logonUser)
        {
            // 個体識別IDの取得先はオフライン用管理基盤では違う
            string deviceId = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcProperty.GetProperty("product.registry.basekey") + "\\OfflineAgent",  "DeviceID");
            // The value comes from the DeviceID entry under the product registry base key plus
            // \OfflineAgent.
            SetCommonInventry(logonUser, deviceId);
        }

        /// <summary>
        /// インベントリ取得結果ファイルの共通項目を取得する
        /// </summary>
        private void SetCommonInventry(bool logonUser)
        {
            // Online runs take the device ID from BzEnvironment.
            SetCommonInventry(logonUser, BzEnvironment.GetMyDeviceID());
        }

        /// <summary>
        /// インベントリ取得結果ファイルの共通項目を取得する
        /// </summary>
        private void SetCommonInventry(bool logonUser, string deviceId)
        {

            MethodBase thisMethod = MethodInfo.GetCurrentMethod();

            // Changes are written straight into the shared InventryXml.CommonInventry object.
            CommonInventry common = InventryXml.CommonInventry;

            // 現在ログオンしているユーザのSIDを取得
            if (logonUser)
            {
                // ユーザログインしている場合に実行する
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                // The user pass sets only the logon name and SID and returns early, leaving
                // device, OS, policy and model fields for the system pass.
                common.LogonUser = identity.Name;
                common.SID = UserInformation.CurrentUserSid().Value;
                return;
            }
            else
            {
                // ユーザログインしていない場合は
                if (string.IsNullOrEmpty(InventryXml.CommonInventry.SID))
                {
                    // ユーザ処理の方がすでにSIDを取得してる可能性がある
                    // その情報は使わず
                    // Systemユーザで取得する
                    WindowsIdentity identity = WindowsIdentity.GetCurrent();
                    // The SID is taken only while it is still empty, so a SID already stored in
                    // the inventory is kept.
                    common.SID = UserInformation.CurrentUserSid().Value;
                }
            }

            // デバイスIDを取得する
            common.DeviceId = deviceId;

            // OSIDを取得する
            common.OsId = BzEnvironment.GetMyOsID();

            // ポリシー情報バージョンを取得する
            common.PolicyVersion = BzManagePolicy.GetPolicyInfoVersion();

            // ポリシーIDを取得する
            int policyInfoId;
            // A policy ID that does not parse as Int32 throws. CollectSecurityStatus catches this,
            // which leaves model, OS version, agent version and 64-bit fields unset.
            if (Int32.TryParse(BzManagePolicy.GetPolicyInfoID(), out policyInfoId))
            {
                common.PolicyInfoID = policyInfoId;
            }
            else
            {
                throw new SecurityCollectException(NcMessage.GetMessage("SEC-6081"));
            }

            // 型番を取得する
            ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
            // Only the first Win32_ComputerSystem instance is read. A missing Model value throws
            // on ToString and is recorded as "NoModel".
            foreach (ManagementObject mo in mc.GetInstances())
            {
                try
                {
                    common.Model = mo["Model"].ToString().Trim();
                    break;
                }
                catch (Exception exp)
                {
                    NcLogger.Error(thisMethod, "型番取得中に例外 Model={0} Exception={1}",
                        new object[] { common.Model, exp.ToString() });
                    common.Model = "NoModel";
                    break;
                }
            }
            // Covers the case where the query returned no instances, so the loop never set Model.
            if (common.Model == null)
            {
                NcLogger.Error(thisMethod, "型番取得失敗(NULL)");
                common.Model = "NoModel";
            }

            // OSのメジャーバージョンを取得する
            common.OsMajorVersion = OsInformation.GetOsClassification().MajorVersion;

            // OSのマイナーバージョンを取得します
            common.OsMinorVersion = OsInformation.GetOsClassification().MinorVersion;


            // クライアントのバージョン取得
            common.AgentVersion = Melvato.Common.NcPolicy.GetValue("/Product/DisplayVersion");

            // 64bit判定
            common.Is64BitOS = OsInformation.Is64BitOS();

        }

        /// <summary>
        ///  収集項目数取得
        /// </summary>
        public int GetCheckItemCount()
        {
            if (ConfigXml != null)
            {
                // Adds a fixed 2 to the number of configured logics, so 5 logics give 7; before a
                // successful config load the result is 0.
                return ConfigXml.SecurityCollectLogicList.Count + 2;
            }
            return 0;
        }

        private string GetConfigFilePath()
        {
            string fileNameCc;
            // A language-suffixed config file is used when it exists; otherwise the method falls
            // back to the plain BzSecClient.xml in the same folder.
            if (NcCultureInfo.AddCurrentLanguageSuffix(CONFIG_FILE_NAME, out fileNameCc))
            {
                string filePathCc = FileUtil.JoinPathName(NcEnvironment.AppEnvironmentDirectoryPathName, fileNameCc);
                if (FileUtil.ExistFile(filePathCc))
                {
                    return filePathCc;
                }
            }
            return FileUtil.JoinPathName(NcEnvironment.AppEnvironmentDirectoryPathName, CONFIG_FILE_NAME);
        }

        private string GetLocalSavePath(bool uploadPath)
        {
            string sid = InventryXml.CommonInventry.SID;

            // Without a SID there is no folder name, so saving is refused with SEC-6082.
            if (string.IsNullOrEmpty(sid))
            {
                throw new SecurityCollectException(NcMessage.GetMessage("SEC-6082"));
            }
            if (uploadPath)
            {
                // Upload results go to CheckResult\Upload\<SID>, a sibling of the per-SID local
                // folder built below.
                return string.Format("{0}\\Pref\\CheckResult\\Upload\\{1}",NcEnvironment.ProgramDataDirectoryPathName, sid);
            }
            else
            {
                return string.Format("{0}\\Pref\\CheckResult\\{1}",NcEnvironment.ProgramDataDirectoryPathName, sid);

            }
        }

        public string GetXmlSavePath()
        {
            return GetLocalSavePath(false);
        }
        public string GetUploadXmlSavePath()
        {
            return GetLocalSavePath(true);
        }

        public static string GetIpcChannelPortName(uint? sessionId, bool isFake)
        {
            MethodBase thisMethod = MethodInfo.GetCurrentMethod();

            string port;
            // isFake is ignored offline. Examples: offline with session 3 gives
            // "BzSecUserOffline_3"; online, fake and no session gives "BzSecUser_Fake".
            if (IsOfflineEnvironment())
            {
                // オフラインクライアント
                port = "BzSecUserOffline";
            }
            else
            {
                port = "BzSecUser";
                if (isFake)
                {
                    port += "_Fake";
                }
            }
            if (sessionId != null)
            {
                port = string.Format("{0}_{1}", port, sessionId);
            }
            NcLogger.Information(thisMethod, "PortName:{0}", new object[] { port });
            return port;
        }

        public static string GetIpcChannelPortName(uint? sessionId)
        {
            return GetIpcChannelPortName(sessionId, false);
        }

        public bool GetSecurityCheckNotifyPolicy()
        {
            bool isNotify = true;
            try
            {
                // Notification is on by default. Only a policy value of exactly 0 turns it off,
                // and any exception while reading the value leaves it on.
                if (BzManagePolicy.GetPolicyValueAsInt(POLICY_KEY_NOTIFY) == (int)CHECK_NOTIFY_STATUS.CHECK_NOT_NOTIFY)
                {
                    isNotify = false;
                }
            }
            catch (Exception)
            {

            }
            return isNotify;
        }

        public static bool IsOfflineEnvironment()
        {
            return BzManagePolicyUtil.IsOfflineEnvironment();
        }
    }
}
