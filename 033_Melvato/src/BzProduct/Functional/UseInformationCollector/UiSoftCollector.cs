/*
 * Gathers installed-software records into a caller-supplied list and writes them out as a CSV
 * scan-result file. CollectSoftwareInfo first loads the optional BzLicSearchInfo.xml from the temp
 * directory into two public static dictionaries, split by InfoType, and then calls the
 * SoftCollectorHandler collectors in a fixed sequence, passing a running iSid value through each.
 * WriteFileSoftInfoData is a separate step that writes the list as SOFTWARE_<deviceID>.csv, one
 * twelve-column row per non-null entry. Both dictionaries are reassigned on every collection call,
 * so their contents reflect only the latest read of the search file.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Microsoft.Win32;
using Melvato.Util;
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Upload;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// ソフトウェア情報収集クラス
    /// </summary>
    public static class UiSoftCollector
    {
        #region 定数

        /// <summary>
        /// The file is looked up in the temp directory by both GetTempConfigFilePath and
        /// DeleteSearchInfoFile; if it is missing, CollectSoftwareInfo only logs an information
        /// message and continues.
        /// </summary>
        private const string CONFIG_FILE_NAME = "BzLicSearchInfo.xml";  // 探索情報ファイル

        #endregion 定数

        #region 変数
        
        /// <summary>
        /// レジストリ探索情報辞書
        /// </summary>
        public static Dictionary<string, SearchInfo> _regSearchDictionary;

        /// <summary>
        /// ファイル探索情報辞書
        /// </summary>
        public static Dictionary<string, SearchInfo> _fileSearchDictionary;

        #endregion 変数


        #region メソッド

        #region 【外部公開メソッド】 CollectSoftwareInfo - ソフトウェア情報取得処理

        /// <summary>
        /// ソフトウェア情報取得処理
        /// </summary>
        /// <param name="arrayListSoftInfo">ソフトウェア情報のリスト</param>
        public static void CollectSoftwareInfo(List<UiSoftInfoData> arrayListSoftInfo)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "ソフトウェア情報取得処理開始");

            #region 探索情報定義ファイルを読む

            // 定義ファイル名
            BzLicSearchInfoXml xml;
            // The load runs before the dictionaries are filled and before any collector is called.
            // On failure xml stays null, but it is never dereferenced because the else branch is
            // skipped.
            bool isLoaded = LoadSoftSearchInfoFile(out xml);

            // Both dictionaries are replaced with empty ones on every call, even when loading
            // fails, so entries from an earlier run never carry over.
            _regSearchDictionary = new Dictionary<string, SearchInfo>(); // レジストリ探索情報辞書
            _fileSearchDictionary = new Dictionary<string, SearchInfo>(); // ファイル探索情報辞書

            if (isLoaded == false)
            {
                NcLogger.Information(mb, NcMessage.GetMessage("LIC-0010"));
            }
            else
            {
                string apname = "";
                int iType = 0;

                if (xml.SearchInfoList != null )
                {
                    foreach (var info in xml.SearchInfoList)
                    {
                        apname = info.SoftName;
                        // An InfoType of "1" selects the registry dictionary; any other number,
                        // not just 2, falls through to the file dictionary.
                        iType = int.Parse(info.InfoType);
                        try
                        {
                            // 辞書に追加
                            if (iType == 1 ) // レジストリ
                            {
                                // Entries are keyed by SoftName, so a second entry with the same
                                // name makes Add throw ArgumentException. That exception is
                                // swallowed, which keeps the first entry. For example, with two
                                // entries named "Foo", only the first is stored.
                                _regSearchDictionary.Add(apname, info);
                            }
                            else // iType == 2  ファイル
                            {
                                _fileSearchDictionary.Add(apname, info);
                            }
                        }
                        catch (ArgumentException)
                        {
                            // APP名が重複するのは、正常処理
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is logged, and the loop moves on to the next
                            // entry.
                            NcLogger.Error(mb, "探索情報を辞書に追加する際に例外が発生。内容：{0}", ex.Message);
                            continue;
                        }
                    }
                }
            }

            #endregion 探索情報定義ファイルを読む


            // Windows Installer で インストールしたソフト 
            int iSid = 1;
            // Each collector receives the running iSid and returns the value passed to the next
            // call. This starts at 1, so the call order decides which value each collector starts
            // from.
            iSid = SoftCollectorHandler.CollectInstallSoftData(isLocalMachine: true, "", arrayListSoftInfo, iSid);

            // 64bit OS で、32bitの アプリによるインストールソフト一覧
            foreach (var name in SoftCollectorHandler.GetSubKeyNames(RegistryUtil.Hkey.LOCAL_MACHINE, SoftInfoConstant.UNINSTALL_KEY + SoftInfoConstant.WOW6432NODE) ?? new string[0])
            {
                NcLogger.Trace(mb, "subKey:{0}",name);
                // This runs once per subkey name under the WOW6432Node uninstall key. The ??
                // fallback turns a null subkey list into zero iterations.
                iSid = SoftCollectorHandler.CollectInstallSoftData(isLocalMachine: false, name, arrayListSoftInfo, iSid);
            }

            // 32-64bit混在で、64bit OS で、32bitアラプリによるインストールされたソフト
            if (OsInformation.Is64BitOS())
            {
                // This collector runs only when the OS is 64-bit.
                iSid = SoftCollectorHandler.CollectInstallSoftDataWow64(arrayListSoftInfo, iSid);        
            }

            // 遠隔操作製品からの依頼で探索 - レジストリ
            iSid = SoftCollectorHandler.CollectInstallSoftByAppSearchInfo_Reg(arrayListSoftInfo, iSid);

            // 遠隔操作製品からの依頼で探索 - ファイル
            iSid = SoftCollectorHandler.CollectInstallSoftByAppSearchInfo_File(arrayListSoftInfo, iSid);

            // ソフト更新情報収集
            iSid = SoftCollectorHandler.CollectInstallUpdateSoftData(arrayListSoftInfo, iSid);

            // OS情報収集
            SoftCollectorHandler.CollectOSName(arrayListSoftInfo, iSid);

            NcLogger.Trace(mb, "ソフトウェア情報取得処理終了");
        }

        #endregion 【外部公開メソッド】 CollectSoftwareInfo - ソフトウェア情報取得処理

        #region 【外部公開メソッド】 ファイル出力

        /// <summary>
        /// ソフトウェア情報データファイル（スキャン結果ファイル）へ出力する。
        /// </summary>
        /// <param name="arraySoftInfoList">ソフトウェア情報データ配列</param>
        /// <returns>true:成功/false:失敗</returns>
        public static bool WriteFileSoftInfoData(
            List<UiSoftInfoData> arraySoftInfoList, string offlineOutputPath)
        {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "ソフトウェア情報-ファイル出力処理開始");

            #region 変数宣言

            string deviceID = BzEnvironment.GetMyDeviceID();
            // ファイルパス作成
            string filePath = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\Software";

            // The offline path replaces the default only when the offline check passes and a path
            // was also given. An offline run with a null path keeps the ProgramData default.
            if(UiCollectorSupporter.IsOfflineEnvironment() && offlineOutputPath != null) 
            {
                // オフライン環境用にファイル出力先を変更
                filePath = offlineOutputPath;
            }

            // なければ作る。
            if (!FileUtil.ExistDirectory(filePath))
            {
                FileUtil.CreateDirectory(filePath);
            }

            // ファイルが差分かどうか判定するために、ファイルパスを作成
            if (UiCollectorSupporter.IsOfflineEnvironment() == false)
            {
                // Only online runs create the Software.prev directory next to Software; this
                // method itself writes nothing into it.
                string filePath2 = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\Software.prev";

                // なければ作る。
                if (!FileUtil.ExistDirectory(filePath2))
                {
                    FileUtil.CreateDirectory(filePath2);
                }
            }

            // For example, a device ID of D01 gives <ProgramData>\Pref\Software\SOFTWARE_D01.csv.
            string fileName = "SOFTWARE_" + deviceID + ".csv";
            string path = filePath + @"\" + fileName;

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ソフトウェア情報 CSVファイルパス:{0}", path);

            // もし既に同名のファイルが存在していたら消す
            if (FileUtil.ExistFile(path))
            {
                // Deleting first ensures that no rows from an earlier scan remain at this path.
                FileUtil.DeleteFile(path);
            }
            #endregion 変数宣言
            int iCount = 0;

            bool isSuccess = true;
            try
            {
                using (CsvFileWriter csvOut = new CsvFileWriter(path, FileUtil.Encode.UTF8))
                {
                    // Null properties of an item become empty CSV fields.
                    csvOut.NullToString = string.Empty;

                    // One buffer is reused for every row. All twelve slots are overwritten for
                    // each item, so no value carries over from the previous row.
                    string[] outPutData = new string[12];

                    if (arraySoftInfoList != null && arraySoftInfoList.Count > 0)
                    {
                        foreach (UiSoftInfoData item in arraySoftInfoList)
                        {
                            if (item != null)
                            {
                                try
                                {
                                    // csv用の配列にデータセットする
                                    outPutData[0] = deviceID;
                                    outPutData[1] = item.OsID;
                                    outPutData[2] = item.SoftID.ToString();
                                    outPutData[3] = item.SoftName;
                                    outPutData[4] = item.SoftVersion;
                                    outPutData[5] = item.SoftGUID;
                                    outPutData[6] = item.InfoType;
                                    outPutData[7] = item.LicenseInfo;
                                    outPutData[8] = item.InstallDate;
                                    outPutData[9] = item.Publisher;
                                    outPutData[10] = item.CollectUser;
                                    outPutData[11] = item.UserName;

                                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "csv data : {0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}",
                                                    outPutData[0],
                                                    outPutData[1],
                                                    outPutData[2],
                                                    outPutData[3],
                                                    outPutData[4],
                                                    outPutData[5],
                                                    outPutData[6],
                                                    outPutData[7],
                                                    outPutData[8],
                                                    outPutData[9],
                                                    outPutData[10],
                                                    outPutData[11]);

                                    // csvファイルに書き込む
                                    csvOut.WriteCsvLine(outPutData);
                                    // Only rows that reached the writer without throwing are
                                    // counted; the total is logged at the end.
                                    iCount++;
                                }
                                catch (Exception e)
                                {
                                    // IO failures are rethrown to the outer handler, which ends
                                    // the whole write and makes the method return false. Any other
                                    // exception only skips this item, with a warning that includes
                                    // the item's contents.
                                    if (e is System.IO.IOException)
                                    {
                                        throw e;
                                    }
                                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "ソフトウェア情報-ファイル出力に失敗しました。{0}（{1}）", e.Message, StringUtil.ReflectionToString(item));
                                }
                            }
                        }
                    }

                    csvOut.Dispose();
                }
            }
            catch (System.IO.IOException e)
            {
                NcLogger.WriteException(e);
                isSuccess = false;
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "ソフトウェア情報-ファイル出力処理終了({0})", iCount);

            // This is also true when the list is null or empty, since only an IOException sets it
            // to false.
            return isSuccess;
        }
        #endregion 【外部公開メソッド】 ファイル出力


        /// <summary>
        /// 探索情報定義ファイルからリストを作成
        /// </summary>
        /// <param name="LicSearchXml">探索情報</param>
        /// <returns>成功 - true、失敗 - false</returns>
        private static bool LoadSoftSearchInfoFile(out BzLicSearchInfoXml LicSearchXml)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            string configFilePth = GetTempConfigFilePath();

            // The out parameter is set before any return, so it is null on every failure path.
            LicSearchXml = null;
            if (FileUtil.Exists(configFilePth))
            {
                XmlSerializer ndXmlser = new XmlSerializer(
                    typeof(BzLicSearchInfoXml));

                // BzLicSearchInfo.xml読み込んで逆シリアル化
                using (XmlTextReader reader =
                    new XmlTextReader(configFilePth))
                {
                    // With no resolver, the reader does not fetch external DTDs or entities
                    // referenced by the file.
                    reader.XmlResolver = null;
                    try
                    {
                        LicSearchXml =
                            (BzLicSearchInfoXml)ndXmlser.Deserialize(reader);
                    }
                    catch (InvalidOperationException ie)
                    {
                        // XmlSerializer reports malformed or mismatched XML as
                        // InvalidOperationException. That exception is logged and treated like a
                        // missing file, while other exception types are not caught here.
                        NcLogger.Error(ie);
                        return false;
                    }
                }
            }
            else
            {
                NcLogger.Information(mb, "BzLicSearchInfo.xmlが存在しません。");

                return false;
            }
            return true;
        }

        /// <summary>
        /// 探索情報ファイルパス取得
        /// </summary>
        /// <returns></returns>
        private static string GetTempConfigFilePath()
        {
            // DeleteSearchInfoFile builds the same path, so both methods act on the same file.
            return FileUtil.JoinPathName(
                NcEnvironment.TempDirectoryPathName, CONFIG_FILE_NAME);
        }

        /// <summary>
        /// 探索情報ファイル削除
        /// </summary>
        private static void DeleteSearchInfoFile()
        {
            string configFilePth = FileUtil.JoinPathName(
                NcEnvironment.TempDirectoryPathName, CONFIG_FILE_NAME);

            if (FileUtil.ExistFile(configFilePth))
                FileUtil.DeleteFile(configFilePth);

            return ;
        }

    #endregion メソッド

}
}
