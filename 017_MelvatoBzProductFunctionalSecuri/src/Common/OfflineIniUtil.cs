/*
 * Keeps per-asset machine records as INI text, stored encrypted as McRelation.pdz in each asset
 * directory, with a plain McRelation.ini used as a fallback or a temporary file. LoadIniFile reads
 * every subdirectory of a root, and ReadPdzFile reads one directory. Each decrypts the PDZ into a
 * temporary INI, parses it with ReadIniFile and then deletes that INI. Every write goes through
 * WriteIniFile, which removes both files, writes a fresh INI, encrypts it to the PDZ and deletes
 * the INI. AppendIniFile, UpdateIniFile and DeleteIniFile build a record list and hand it to
 * WriteIniFile, so each write replaces a directory's whole file.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Offline.INI;
using Melvato.Util;
using Melvato.Util.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Common
{
    /// <summary>
    /// オフラインレイヤー iniユーティリティクラス
    /// </summary>
    public class OfflineIniUtil
    {
        /// <summary>
        /// オフラインレイヤー 暗号化iniファイル名
        /// </summary>
        private const string MC_RELATION_PDZ = "McRelation.pdz";
        /// <summary>
        /// オフラインレイヤー iniファイル名
        /// </summary>
        private const string MC_RELATION_INI = "McRelation.ini";

        // iniファイル Section Name
        private const string SECTION_MACHINE = "MACHINE";
        // iniファイル Key Name
        private const string KEY_MCID = "MCID";
        private const string KEY_ASSETNO = "ASSETNO";
        private const string KEY_MACHINE_TYPE = "MACHINE_TYPE";
        private const string KEY_PC_NAME = "PCNAME";
        /// <summary>
        /// Each record is written as these five keys, and UPLOADDATE must come last, because
        /// reading that key closes the record.
        /// </summary>
        private const string KEY_UPLOADDATE = "UPLOADDATE";

        private const string SECTION_START = "[";
        private const string SECTION_END = "]";
        /// <summary>
        /// Lines are split at the first '=' only, so a value may itself contain '='.
        /// </summary>
        private const char DELIMITER = '=';

        // コンストラクタ
        public OfflineIniUtil()
        {
        }
        // デストラクタ
        ~OfflineIniUtil()
        {
        }

        /// <summary>
        /// INIファイル情報を読み込む
        /// </summary>
        /// <param name="rootPath">オフライン判定環境登録ディレクトり</param>
        /// <param name="iniList">オフライン端末情報リスト</param>
        /// <returns>処理結果</returns>
        public static bool LoadIniFile(string rootPath, out List<McRelationData>iniList)
        {
            // A null or empty root returns false with a null list, while missing files inside the
            // root still return true.
            if (rootPath == null || rootPath == "")
            {
                iniList = null;
                return false;
            }
            // Each immediate subdirectory is treated as one asset; files lying directly under
            // rootPath are not read.
            string[] assetNos = Directory.GetDirectories(rootPath);
            iniList = new List<McRelationData>();
            foreach (string assetPath in assetNos)
            {
                // 指定されたAsset配下にiniファイルが存在しているかチェック
                List<McRelationData>ini = null;
                string relationPDZ = FileUtil.JoinPathName(assetPath, MC_RELATION_PDZ);
                string relationINI;
                // The PDZ takes precedence, and a plain INI in the same directory is read only
                // when no PDZ exists.
                if (FileUtil.ExistFile(relationPDZ))
                {
                    // 暗号化/復号化
                    relationINI = FileUtil.JoinPathName(assetPath, MC_RELATION_INI);
                    // A directory whose PDZ fails to decrypt is skipped, so one bad asset does not
                    // fail the whole load.
                    if (!NcCoding.DecryptOfFile(relationPDZ, relationINI))
                    {
                        continue;
                    }
                    // ＰＤＺファイルを復号化した一時ファイルを使って、McRelationDataリストを作成
                    ini = ReadIniFile(relationINI);
                    // 一時ファイルを削除する
                    FileUtil.DeleteFile(relationINI);
                }
                else
                {
                    // iniファイルが存在しない場合は当該ディレクトりは無視する
                    relationINI = FileUtil.JoinPathName(assetPath, MC_RELATION_INI);
                    if (!FileUtil.ExistFile(relationINI))
                    {
                        continue;
                    }
                    // iniファイルを読み込む
                    ini = ReadIniFile(relationINI);
                }

                // Records from all directories are concatenated in the order GetDirectories
                // returns them.
                if (ini != null && ini.Count > 0)
                {
                    iniList.AddRange(ini);
                }
            }
            // The result is true even when no directory yielded any records.
            return true;
        }
        /// <summary>
        /// INIファイル情報を読み込む
        /// mc(アセットごとのルート)に入るはずのＰＤＺファイルを復号化して返す
        /// </summary>
        /// <param name="assetNoDir">アセットごとのディレクトり</param>
        /// <param name="iniList">オフライン端末情報リスト</param>
        /// <returns>処理結果</returns>
        public static bool ReadPdzFile(string assetNoDir, out List<McRelationData> iniList)
        {
            if (string.IsNullOrEmpty(assetNoDir))
            {
                iniList = null;
                return false;
            }
            // 指定されたAsset配下にiniファイルが存在しているかチェック
            string relationPDZ = FileUtil.JoinPathName(assetNoDir, MC_RELATION_PDZ);
            iniList = new List<McRelationData>();
            string relationINI;
            if (FileUtil.ExistFile(relationPDZ))
            {
                // 暗号化/復号化
                relationINI = FileUtil.JoinPathName(assetNoDir, MC_RELATION_INI);
                if (!NcCoding.DecryptOfFile(relationPDZ, relationINI))
                {
                    // Decryption failure returns false with an empty list; a missing file still
                    // returns true with an empty list.
                    return false;
                }
                // ＰＤＺファイルを復号化した一時ファイルを使って、McRelationDataリストを作成
                iniList = ReadIniFile(relationINI);
                // 一時ファイルを削除する
                FileUtil.DeleteFile(relationINI);
            }
            else
            {
                // iniファイルが存在しない場合は当該ディレクトりは無視する
                relationINI = FileUtil.JoinPathName(assetNoDir, MC_RELATION_INI);
                if (!FileUtil.ExistFile(relationINI))
                {
                    return true;
                }
                // iniファイルを読み込む
                iniList = ReadIniFile(relationINI);
            }
            return true;
        }
        /// <summary>
        /// INIファイルを読み込む
        /// </summary>
        /// <param name="iniFile">INIファイル名</param>
        /// <returns>端末情報リスト</returns>
        private static List<McRelationData> ReadIniFile(string iniFile)
        {
            // A missing file gives an empty list rather than null, so callers can AddRange or
            // search it without checks.
            List<McRelationData> iniList = new List<McRelationData>();
            if (!FileUtil.ExistFile(iniFile))
            {
                return iniList;
            }
            // Encoding.Unicode is UTF-16 little-endian, the same encoding WriteIniFile uses.
            using (var sr = new StreamReader(iniFile, Encoding.Unicode))
            {
                // These values build up across lines until UPLOADDATE is read, and a key absent
                // from a record keeps its default ("" or "0").
                String mcid = "";
                String assetNo = String.Empty;
                String machineType = "0";
                String pcname = "";
                DateTime uploadDate = DateTime.MinValue;
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    //セクションあれば無視する
                    if (line.StartsWith(SECTION_START))
                    {
                        if  (line.EndsWith(SECTION_END))
                        {
                            continue;
                        }
                    }
                    //データがあればパースする
                    if (line != "")
                    {
                        int pos = line.IndexOf(DELIMITER);
                        // Key and value are trimmed, so "MCID = A1" gives key "MCID" and value
                        // "A1".
                        string key = line.Substring(0, pos).Trim();
                        string value = line.Substring(pos + 1).Trim();
                        //キーとデータを元に各データを格納する
                        if (key.Equals(KEY_MCID))
                        {
                            mcid = value;
                        }
                        if (key.Equals(KEY_ASSETNO))
                        {
                            assetNo = value;
                        }
                        if (key.Equals(KEY_MACHINE_TYPE))
                        {
                            machineType = value;
                        }
                        if (key.Equals(KEY_PC_NAME))
                        {
                            pcname = value;
                        }
                        if (key.Equals(KEY_UPLOADDATE))
                        {
                            // When parsing fails, TryParse sets uploadDate to DateTime.MinValue,
                            // which is the same as the default.
                            DateTime.TryParse(value, out uploadDate);
                            // For example, the lines MCID=A1, ASSETNO=7 and UPLOADDATE=x add one
                            // record (A1, 7, "0", "", x). Lines after the last UPLOADDATE never
                            // become a record.
                            iniList.Add(new McRelationData(mcid, assetNo, machineType, pcname, uploadDate));
                            
                            // The values are reset so the next record does not inherit fields from
                            // this one.
                            mcid = "";
                            assetNo = String.Empty;
                            machineType = "0";
                            pcname = "";
                            uploadDate = DateTime.MinValue;
                        }
                    }
                } //end of while
            }
            return iniList;
        }

        /// <summary>
        /// IiniファイルにMC-id情報を出力する
        /// </summary>
        /// <param name="iniList">端末情報リスト</param>
        /// <returns>処理ステータス</returns>
        public static bool WriteIniFile(string rootPath, List<McRelationData> iniList)
        {
            if (rootPath == null || rootPath == "")
            {
                return false;
            }
            string relationPDZ = FileUtil.JoinPathName(rootPath, MC_RELATION_PDZ);
            // Both old files are removed first, so the new PDZ holds only the records in iniList.
            if (FileUtil.ExistFile(relationPDZ))
            {
                FileUtil.DeleteFile(relationPDZ);
            }
            string relationINI = FileUtil.JoinPathName(rootPath, MC_RELATION_INI);
            if (FileUtil.ExistFile(relationINI))
            {
                FileUtil.DeleteFile(relationINI);
            }
            // The false argument overwrites any existing file, and UTF-16 matches what ReadIniFile
            // expects.
            using (var sw = new StreamWriter(relationINI, false, Encoding.Unicode))
            {
                foreach (var ini in iniList)
                {
                    // Each record gets its own [MACHINE] header, which ReadIniFile skips. Writing
                    // UPLOADDATE last makes it close the record when the file is read back.
                    sw.WriteLine(SECTION_START + SECTION_MACHINE + SECTION_END);
                    string mcid = ini.MCID;
                    sw.WriteLine(KEY_MCID + DELIMITER + mcid);
                    sw.WriteLine(KEY_ASSETNO + DELIMITER + ini.AssetNo);
                    sw.WriteLine(KEY_MACHINE_TYPE + DELIMITER + ini.MachineType);
                    sw.WriteLine(KEY_PC_NAME + DELIMITER + ini.PcName);
                    // UploadDate is written by string concatenation and read back with
                    // DateTime.TryParse.
                    sw.WriteLine(KEY_UPLOADDATE + DELIMITER + ini.UploadDate);
                }
            }
            // The plain INI exists only between the write above and this step; the PDZ is the form
            // that persists.
            NcCoding.EncryptOfFile(relationINI, relationPDZ);
            FileUtil.DeleteFile(relationINI);

            return true;
        }

        /// <summary>
        /// IiniファイルにMC-id情報を1件書き出す
        /// </summary>
        /// <param name="mcid">MCID</param>
        /// <param name="assetNo">管理番号</param>
        /// <param name="pcName">PC名</param>
        /// <returns>処理ステータス</returns>
        public static bool AppendIniFile(string assetNoDir, string mcid, string assetNo, string machineType, string pcName)
        {
            // The one-record list goes through WriteIniFile, so any records already in assetNoDir
            // are replaced, not added to.
            List<McRelationData>ini = new List<McRelationData>();
            ini.Add(new McRelationData(mcid, assetNo, machineType, pcName));
            if (!WriteIniFile(assetNoDir, ini))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// McRelation情報ファイルから指定したMCIDの情報を削除する
        /// </summary>
        /// <param name="rootPath">オフライン判定環境登録ディレクトり</param>
        /// <param name="mcid">MCID</param>
        /// <returns>処理ステータス</returns>
        public static bool DeleteIniFile(string rootPath, string mcid)
        {
            List<McRelationData> iniList;
            // ルート配下のすべてのPDZファイルを復元して読み込む
            if (!LoadIniFile(rootPath, out iniList))
            {
                return false;
            }
            // 指定されたMCIDのデータを削除する
            McRelationData ini = null;
            foreach (var data in iniList)
            {
                if (data.MCID == mcid)
                {
                    ini = data;
                    break;
                }
            }
            // Only the first entry with this MCID is removed, and nothing is rewritten when none
            // matched.
            if (ini != null)
            {
                // This removal changes only the combined in-memory list; only the per-directory
                // rewrite below is saved.
                iniList.Remove(ini);
            }
            // mcrelation.iniを出力する
            foreach (string assetPath in Directory.GetDirectories(rootPath))
            {
                List<McRelationData> assetList;
                // With no match, ini is null and every directory is skipped; a directory whose PDZ
                // fails to decrypt is skipped as well.
                if (ini == null || !ReadPdzFile(assetPath, out assetList))
                {
                    continue;
                }
                // Only the first record with mcid in this directory is removed.
                int index = assetList.FindIndex(d => d.MCID == mcid);
                if (index < 0)
                {
                    continue;
                }
                assetList.RemoveAt(index);
                // The method returns after the first directory that contains mcid, so copies in
                // later directories remain, and the result is whatever WriteIniFile returns.
                return WriteIniFile(assetPath, assetList);
            }
            return true;
        }

        /// <summary>
        /// McRelation情報ファイルの指定したMCIDの情報を更新または追加する
        /// </summary>
        /// <param name="assetNoDir">アセットごとのディレクトり</param>
        /// <param name="mcid">MCID</param>
        /// <param name="assetNo">管理番号</param>
        /// <param name="machineType">端末種別</param>
        /// <returns>処理ステータス</returns>
        public static bool UpdateIniFile(string assetNoDir, string mcid, string assetNo, string machineType)
        {
            List<McRelationData> iniList;
            // 指定ディレクトりのPDZファイルを復元して読み込む
            if (!ReadPdzFile(assetNoDir, out iniList))
            {
                return false;
            }
            // 指定されたMCIDのデータを探して更新する
            bool isUpdate = false;
            foreach (var data in iniList)
            {
                // Only the first record with mcid is updated; its PC name and upload date keep the
                // values that were read.
                if (data.MCID == mcid)
                {
                    data.AssetNo = assetNo;
                    data.MachineType = machineType;
                    isUpdate = true;
                    break;
                }
            }
            // 指定されたMCIDのデータそのものが見つからない場合は新規追加する
            if (!isUpdate)
            {
                String pcName = "";
                // A new record gets an empty PC name, and its upload date is left to the
                // four-argument constructor.
                iniList.Add(new McRelationData(mcid, assetNo, machineType, pcName));
            }
            // mcrelation.iniを出力する
            if (!WriteIniFile(assetNoDir, iniList))
            {
                return false;
            }
            return true;
        }

    }
}
