/*
 * Reads and writes a UTF-16 text file of KEY=VALUE lines describing machines, keyed by MCID.
 * ReadMcRelationIniFile gathers values line by line and adds one entry to the caller's dictionary
 * each time an UPLOADDATE line appears, so that key ends each record. WriteIniFile replaces a file
 * with one MACHINE section and puts UPLOADDATE last, so the reader stores it as a record. Entries
 * from the reader hold the inner keys WriteIniFile looks up.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    public class ManageMcRelationIni
    {
        #region 定数定義

        /// <summary>MACHINEセクション名</summary>
        private const string SECTION_MACHINE = "MACHINE";

        /// <summary>MCIDキー名</summary>
        private const string KEY_MCID = "MCID";

        /// <summary>資産番号キー名</summary>
        private const string KEY_ASSETNO = "ASSETNO";

        /// <summary>MACHINE_TYPEキー名</summary>
        private const string KEY_MACHINE_TYPE = "MACHINE_TYPE";

        /// <summary>PC名前キー名</summary>
        private const string KEY_PC_NAME = "PCNAME";

        /// <summary>セクション開始文字</summary>
        private const string SECTION_START = "[";

        /// <summary>セクション終了文字</summary>
        private const string SECTION_END = "]";

        /// <summary>キーと値の区切り文字</summary>
        private const char DELIMITER = '=';

        /// <summary>キーアップロード日時</summary>
        private const string KEY_UPLOADDATE = "UPLOADDATE";

        #endregion

        /// <summary>
        /// iniファイル読み込み
        /// </summary>
        /// <param name="iniFile">iniファイル名</param>
        /// <param name="iniData">iniファイル情報格納ディクショナリ</param>
        public static void ReadMcRelationIniFile(string iniFile, Dictionary<string, Dictionary<string, object>> iniData)
        {
            // A missing file leaves iniData as it was; entries already in the caller's dictionary
            // stay.
            if (!FileUtil.ExistFile(iniFile))
            {
                return;
            }

            // iniファイルを開く
            using (StreamReader sr = new StreamReader(iniFile, Encoding.Unicode))
            {
                // These values carry over from line to line until an UPLOADDATE line stores them;
                // section headers do not reset them.
                string strMCID = "";
                string strAssetNo = string.Empty;
                string strMachineType = string.Empty;
                string strPcName = string.Empty;
                DateTime dateUploadTime = DateTime.MinValue;
                string iniLine;
                while ((iniLine = sr.ReadLine()) != null)
                {
                    // セクション行の場合、何もせず次の行へ
                    if (iniLine.StartsWith(SECTION_START) && iniLine.EndsWith(SECTION_END))
                        continue;

                    // 空行の場合、何もせず次の行へ
                    if (iniLine == "")
                        continue;

                    // key対value
                    int n = iniLine.IndexOf(DELIMITER);

                    // イコールが無い行の場合、何もせず次の行へ
                    if (n < 0)
                        continue;

                    // Both sides are trimmed, so "MCID = A1" gives key "MCID" and value "A1"; text
                    // after a second '=' stays in the value. Keys match case-sensitively.
                    string key = iniLine.Substring(0, n).Trim();
                    string val = iniLine.Substring(n + 1).Trim();

                    if (key.Equals(KEY_MCID))
                    {
                        strMCID = val;
                    }
                    if (key.Equals(KEY_ASSETNO))
                    {
                        strAssetNo = val;
                    }
                    if (key.Equals(KEY_MACHINE_TYPE))
                    {
                        strMachineType = val;
                    }
                    if (key.Equals(KEY_PC_NAME))
                    {
                        strPcName = val;
                    }
                    // Example: MCID=A1, ASSETNO=X9, then UPLOADDATE stores iniData["A1"] with
                    // ASSETNO "X9", empty MACHINETYPE and PCNAME, and the parsed date. A date that
                    // does not parse is stored as DateTime.MinValue, a record with no MCID goes
                    // under "", and a repeated MCID replaces the earlier entry. Values after the
                    // last UPLOADDATE are never stored.
                    if (key.Equals(KEY_UPLOADDATE))
                    {
                        // key mod_date
                        DateTime.TryParse(val, out dateUploadTime);
                        Dictionary<string, object> list = new Dictionary<string, object>();
                        list[KEY_ASSETNO] = strAssetNo;
                        // The dictionary key is "MACHINETYPE", while the file key is MACHINE_TYPE.
                        list["MACHINETYPE"] = strMachineType;
                        list[KEY_PC_NAME] = strPcName;
                        list[KEY_UPLOADDATE] = dateUploadTime;
                        iniData[strMCID] = list;
                        strMCID = "";
                        strAssetNo = "";
                        strMachineType = "";
                        strPcName = "";
                        dateUploadTime = DateTime.MinValue;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// iniファイル出力
        /// </summary>
        /// <param name="iniFile">iniファイル名</param>
        /// <param name="mcid">mcid</param>
        /// <param name="iniData">iniファイル</param>
        public static void WriteIniFile(string iniFile, string mcid, Dictionary<string, object> iniData)
        {
            // iniファイルのオブジェクト取得
            using (StreamWriter sw = new StreamWriter(iniFile, false, Encoding.Unicode))
            {
                sw.WriteLine(SECTION_START + SECTION_MACHINE + SECTION_END);
                sw.WriteLine(KEY_MCID + DELIMITER + mcid);
                // Each cast throws if the entry is missing or holds another type.
                sw.WriteLine(KEY_ASSETNO + DELIMITER + (string)iniData[KEY_ASSETNO]);
                sw.WriteLine(KEY_MACHINE_TYPE + DELIMITER + (string)iniData["MACHINETYPE"]);
                sw.WriteLine(KEY_PC_NAME + DELIMITER + (string)iniData[KEY_PC_NAME]);
                // The date is written as DateTime's current-culture text and read back by
                // DateTime.TryParse, so reading under another culture may not parse it.
                sw.WriteLine(KEY_UPLOADDATE + DELIMITER + (DateTime)iniData[KEY_UPLOADDATE]);
            }
        }
    }
}
