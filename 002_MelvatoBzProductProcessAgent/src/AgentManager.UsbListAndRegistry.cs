/*
 * Computes a DTK policy bit mask and writes it to a fixed LocalMachine registry value, keeps a CSV
 * list of allowed USB devices in step with policy, serves registry requests, and reads the
 * fast-startup switch from the server. GetDTKPolicyRegistryData reads the policy values and ORs
 * fixed bit groups into one integer, and MakeDTKPolicyRegistry stores that integer as text. For
 * USB devices, GetUsbListFromCsv parses the file into BzMPDicDTKUSBList records. MergeUsbList then
 * keeps the policy records that match a CSV record by vendor ID, product ID and serial, and
 * SetUsbListToCsv writes them back in the column order the reader expects. The registry handlers
 * unpack a BdGenericList<BdStringData> from an NcRequest, pick a hive from a numeric code
 * (GetRegistryData always reads LocalMachine), and turn any exception into a failed NcResponse
 * carrying its message. The methods share no fields; they communicate only through return values,
 * the CSV file and the registry.
 */
using Microsoft.Win32;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.Xml.XPath;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// エントリに対する読み込み/書き込み処理のIF
    /// </summary>
    public partial class AgentManager
    {
        #region 全般系メソッド

        #region DTKレジストリ操作メソッド
        /// <summary>
        /// 取得したポリシー Intを取得する。取得できない場合はデフォルト値をセットする。
        /// </summary>
        /// <param name="key">ポリシー識別用に付与された任意の文字列（半角 255文字以内）</param>
        /// <returns>取得した値戻し、取得できない場合は引数で指定した値を返す</returns>
        private static int GetPolicyValueAsIntWithDefaultValue(string key, int defaultValue)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // The result starts as defaultValue, so when BzManagePolicy.GetPolicyValueAsInt throws
            // for any reason, such as a key with no setting, the caller gets its own default
            // instead of an exception.
            int ret = defaultValue;
            try
            {
                // On success the policy value replaces the default, even when it equals the
                // default; the caller cannot tell a stored value from a fallback.
                ret = BzManagePolicy.GetPolicyValueAsInt(key);
            }
            catch (Exception)
            {
                // Only a trace line records the miss, so a missing key does not show up at higher
                // log levels.
                NcLogger.Trace(method, "{0} が設定なし", key);
            }
            return ret;
        }

        /// <summary>
        /// MakeDTKPolicyRegistry
        /// </summary>
        /// <returns></returns>
        private static bool MakeDTKPolicyRegistry()
        {
            // The DTK policy mask is built by GetDTKPolicyRegistryData and stored as iAttachAPI
            // under a fixed LocalMachine subkey. The method returns true only after the write
            // succeeds. A -1 from the reader skips the write and returns false, and the reader has
            // already logged that error.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "MakeDTKPolicyRegistry() 処理を開始。");

            // Declared outside the try so the catch block can log the mask that failed to be
            // written; it stays 0 if the reader itself throws.
            int value = 0;

            try
            {
                // DTKレジストリの値を取得
                value = GetDTKPolicyRegistryData();

                // Masks are built only from bits 0 to 10 and so are never negative; the only value
                // below zero is the -1 failure marker.
                if (value >= 0)
                {
                    // The mask is written through SetString as decimal text; for example, mask 97
                    // is stored as "97".
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, "SOFTWARE\\Pelvitia\\FSW01Device\\Service", "iAttachAPI", value.ToString());
                    NcLogger.Information(method, "DTK連携レジストリを作成しました。値={0}", value.ToString());
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the registry write ends here, and the method falls through to
                // return false.
                NcLogger.Error(method, "MakeDTKPolicyRegistry() DTKのフック処理を制御するレジストリの作成に失敗しました(値：{0}\\{1}={2})。{3}", "SOFTWARE\\Pelvitia\\FSW01Device\\Service", "iAttachAPI", value, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// DTKレジストリの値を取得する。
        /// </summary>
        /// <returns>結果</returns>
        private static int GetDTKPolicyRegistryData()
        {
            // Reads six policies directly and one through GetPolicyValueAsIntWithDefaultValue, and
            // ORs fixed bit groups into retVal. The result always fits in bits 0 to 10. Any
            // exception from the direct reads discards the bits collected so far and returns -1.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "GetDTKPolicyRegistryData() 処理を開始。");

            // DTKの配布レジストリ値をポリシーから取得し、取得内容から値を作成し返却する

            // 取得Int値
            int retVal = 0;
            // value is reused for each policy in turn; value2 and value3 exist only for the
            // three-way CD/DVD test at the end.
            int value = 0;
            int value2 = 0;
            int value3 = 0;

            try
            {
                // 印刷禁止ポリシー
                value = BzManagePolicy.GetPolicyValueAsInt("DTK_iPrintHookSw");
                // Only a print policy of exactly 2 counts; any other value adds no bit.
                if (value == 2)
                {
                    // In C# << binds tighter than |, so this is retVal | (1 << 0) and sets bit 0,
                    // worth 1.
                    retVal = retVal | 1 << 0;
                }
                NcLogger.Trace(method, "GetDTKPolicyRegistryData() 印刷禁止ポリシー={0} value={1}。", value == 2, value);

                //Webアップロード・ダウンロード禁止（HTTPファイルオペレーション情報取得機能）ポリシー値
                value = BzManagePolicy.GetPolicyValueAsInt("DTK_iWebUpDownGuard");
                if (value == 1)
                {
                    // A web guard of exactly 1 sets bits 1, 2, 3 and 7 to 10, together
                    // 2+4+8+128+256+512+1024 = 1934.
                    retVal = retVal | 1 << 1;
                    retVal = retVal | 1 << 2;
                    retVal = retVal | 1 << 3;
                    retVal = retVal | 1 << 7;
                    retVal = retVal | 1 << 8;
                    retVal = retVal | 1 << 9;
                    retVal = retVal | 1 << 10;
                }
                NcLogger.Trace(method, "GetDTKPolicyRegistryData() Webアップロード・ダウンロード禁止ポリシー={0} value={1}。", value == 1, value);

                //Webアップロード・ダウンロードログポリシー値
                value = BzManagePolicy.GetPolicyValueAsInt("DTK_iLogSwitchBitSet");
                // Tests bit 15 (mask 0x8000) of the log bit set: 0x8001 passes and 0x7FFF does
                // not. It sets the same seven bits as the web guard, so either policy alone, or
                // both together, adds 1934, because OR-ing a bit twice changes nothing.
                if ((value & 0x00008000) == 0x00008000)
                {
                    retVal = retVal | 1 << 1;
                    retVal = retVal | 1 << 2;
                    retVal = retVal | 1 << 3;
                    retVal = retVal | 1 << 7;
                    retVal = retVal | 1 << 8;
                    retVal = retVal | 1 << 9;
                    retVal = retVal | 1 << 10;
                }
                NcLogger.Trace(method, "GetDTKPolicyRegistryData() Webアップロード・ダウンロードログポリシー={0} value={1}。", (value & 0x00008000) == 0x00008000, value);

                // ファイル操作情報取得
                value = GetPolicyValueAsIntWithDefaultValue("DTK_FileOpe_iLogSwitchBitSet", 0);
                // Only this key uses the default helper, so a missing setting reads as 0 and adds
                // nothing, while a failure on any other key aborts with -1. The policy is compared
                // with 1 as a whole value, not bit by bit. A match sets the web group without bit
                // 1: 4+8+128+256+512+1024 = 1932, which adds nothing new when the web bits are
                // already set.
                if (value == 1)
                {
                    retVal = retVal | 1 << 2;
                    retVal = retVal | 1 << 3;
                    retVal = retVal | 1 << 7;
                    retVal = retVal | 1 << 8;
                    retVal = retVal | 1 << 9;
                    retVal = retVal | 1 << 10;
                }
                NcLogger.Trace(method, "GetDTKPolicyRegistryData() ファイル操作ログポリシー={0} value={1}。", value == 1, value);

                // CD/DVDドライブ書込み許可値とCD/DVDドライブ書込み許可ドライブ設定とUtility用のDTK持出し制限値で判定
                value = BzManagePolicy.GetPolicyValueAsInt("DTK_iFileCarryOutSw");
                value2 = BzManagePolicy.GetPolicyValueAsInt("DTK_iUnwritableDriveTypeDVD");
                value3 = BzManagePolicy.GetPolicyValueAsInt("DTK_iUtilityUsageSw");
                // Bits 5 and 6 (32+64 = 96) are set only when carry-out is 2, DVD is 2 and utility
                // is 3 together. For example, print 2 plus this test passing, with no web or file
                // settings, gives 1 + 96 = 97. Every condition true gives 1 + 1934 + 96 = 2031.
                if ((value == 2) && (value2 == 2) && (value3 == 3))
                {
                    retVal = retVal | 1 << 5;
                    retVal = retVal | 1 << 6;
                }
                // Like the traces above, this logs whether the condition held, followed by the raw
                // policy values that decided it.
                NcLogger.Trace(method, "GetDTKPolicyRegistryData() CD/DVDドライブ持出し制限、持出しUtilポリシー={0} value={1} value2={2} value3={3}。", value == 2 && value2 == 2 && value3 == 3 , value, value2, value3);
            }
            catch (Exception ex)
            {
                NcLogger.Error(method, "GetDTKPolicyRegistryData() ポリシー設定値の読込みに失敗しました。{0}", ex.Message);
                // -1 is the failure marker that MakeDTKPolicyRegistry checks for; partial results
                // are never returned.
                return -1;
            }

            return retVal;
        }
        #endregion

        #region USB制御用メソッド
        /// <summary>
        /// USBデバイス一覧をCSVファイルから読み込む
        /// </summary>
        /// <param name="csvPass">csvファイルのパス</param>
        /// <param name="usbList">USBデバイス一覧、csvから読み込んだ結果とポリシー値をマージされる</param>
        /// <returns>取得に成功した場合はtrue、失敗した場合はfalse。</returns>
        /// <remarks>csvファイル内の#から始まるデータは無視する。</remarks>
        public static bool GetUsbListFromCsv(string csvPass, out List<BzMPDicDTKUSBList> usbList)
        {
            // Parses the allowed-device CSV into records, one per accepted data line. Lines are
            // dropped individually for a bad vendor or product ID, a repeated ID triple, too few
            // fields or any other per-line exception. Returns false only when reading the file
            // itself fails.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "GetUsbListFromCsv() 開始");
            // Assigned before any check, so the out parameter is a usable list on every return;
            // after a read failure it still holds the records added so far.
            usbList = new List<BzMPDicDTKUSBList>();

            CsvFileReader reader = null;

            List<String> line = new List<string>();
            // code counts every line the reader returns, comment lines included, starting at 1. It
            // becomes the record's CODE and is the line number shown in duplicate warnings. A line
            // rejected after its CODE is assigned still uses up its number.
            int code = 1;

            int intElm = 0;
            bool boolElm = false;
            bool result;

            if (!FileUtil.ExistFile(csvPass))
            {
                NcLogger.Trace(method, "GetUsbListFromCsv() CSVファイルが存在しないため空のリストを返します。file={0}", csvPass);
                // A missing file is not an error; it returns true with an empty list, so callers
                // handle it like a file with no entries.
                return true;
            }

            try
            {
                // The file is read with the system's default ANSI code page.
                reader = new CsvFileReader(csvPass, System.Text.Encoding.Default);
                while ((line = reader.ReadCsvLine()) != null)
                {
                    // Only the first field is checked, so a # in a later field does not mark the
                    // line as a comment.
                    if (line[0].StartsWith("#"))
                    {
                        // #コメントのデータは無視
                        code++;
                        continue;
                    }

                    var usbData = new BzMPDicDTKUSBList();
                    // Any exception in this block drops only the current line, and reading goes on
                    // with the next one; a line with fewer than 24 fields fails this way when a
                    // missing index is read.
                    try
                    {
                        // Post-increment: the record takes the current number and the counter
                        // moves on for the next line.
                        usbData.CODE = code++;
                        usbData.USBName = line[1];
                        usbData.USBDeviceName = line[2];

                        //0-10桁数値チェック [0:ベンダID]
                        usbData.USBVenderID = 0;
                        // CheckNumber lets through only digits and '-', so "0x046D" or "046D" is
                        // refused. TryParse then refuses strings that pass the character test but
                        // are not ints, such as "", "-", "1-2" or "99999999999" (overflow). Either
                        // refusal skips the line, while "1133" is stored as 1133.
                        if (CheckNumber(line[3]))
                        {
                            result = int.TryParse(line[3], out intElm);
                            if(result == true)
                            {
                                usbData.USBVenderID = intElm;
                            }else
                            {
                                NcLogger.Warning(method, "ベンダーIDがintに変換できませんでした。10進値：{0}, ", line[3]);
                                // continue inside the try still goes to the next line, skipping
                                // the Add below; the record is discarded.
                                continue;
                            }
                        }
                        else
                        {
                            NcLogger.Warning(method, "ベンダーIDが10進数ではありませんでした。10進値：{0}, ", line[3]);
                            continue;
                        }

                        //0-10桁数値チェック [1:製品ID]
                        usbData.USBProductID = 0;
                        // The product ID goes through the same two-stage check; for example,
                        // "49277" is stored as 49277, and "C07D" skips the line.
                        if (CheckNumber(line[4]))
                        {
                            result = int.TryParse(line[4], out intElm);
                            if (result == true)
                            {
                                usbData.USBProductID = intElm;
                            }
                            else
                            {
                                NcLogger.Warning(method, "製品IDがintに変換できませんでした。10進値：{0}, ", line[4]);
                                continue;
                            }
                        }
                        else
                        {
                            NcLogger.Warning(method, "製品IDが10進数ではありませんでした。10進値：{0}, ", line[4]);
                            continue;
                        }

                        // シリアル番号：制限なし
                        usbData.USBSerialNo = line[5];

                        // メーカーID、製品ID、内部シリアル番号の重複チェック
                        if (usbList.Count > 0)
                        {
                            // Rejects a line whose vendor ID, product ID and serial all match an
                            // earlier accepted record, so each triple appears once and the earlier
                            // line wins. The serial comparison uses string ==, which is ordinal
                            // and case-sensitive, so "ab12" and "AB12" count as different devices.
                            var existsList = usbList.FindAll(data =>
                                data.USBVenderID == usbData.USBVenderID &&
                                data.USBProductID == usbData.USBProductID &&
                                data.USBSerialNo == usbData.USBSerialNo);
                            if (existsList.Count > 0)
                            {
                                // existsList[0].CODE is the earlier line's number and usbData.CODE
                                // the rejected one's, both counted as described at the code
                                // counter.
                                NcLogger.Warning(method, "{0}行目と{1}行目のメーカーID/製品ID/内部シリアル番号が重複しています。", existsList[0].CODE, usbData.CODE);
                                continue;
                            }
                        }

                        // USBデバイスの種類
                        if (int.TryParse(line[6], out intElm))
                        {
                            // Fields 6 to 17 are optional numbers. When TryParse fails, the
                            // property keeps whatever value the new object already holds, and the
                            // line is still accepted.
                            usbData.USBDeviceKind = intElm;
                        }
                        // 詳細種類
                        if (int.TryParse(line[7], out intElm))
                        {
                            usbData.USBDetailKind = intElm;
                        }
                        // USBデバイスチェック
                        if (int.TryParse(line[8], out intElm))
                        {
                            usbData.USBDeviceCheck = intElm;
                        }
                        // USBデバイス接続可否
                        if (int.TryParse(line[9], out intElm))
                        {
                            usbData.USBControl = intElm;
                        }
                        // 期限付き許可 有効期限
                        if (int.TryParse(line[10], out intElm))
                        {
                            usbData.USBExpirationDate = intElm;
                        }
                        // オフライン時有効期限
                        if (int.TryParse(line[11], out intElm))
                        {
                            usbData.USBExpirationDateOffline = intElm;
                        }
                        if (int.TryParse(line[12], out intElm))
                        {
                            usbData.USBNum1 = intElm;
                        }
                        if (int.TryParse(line[13], out intElm))
                        {
                            usbData.USBNum2 = intElm;
                        }
                        if (int.TryParse(line[14], out intElm))
                        {
                            usbData.USBNum3 = intElm;
                        }
                        if (int.TryParse(line[15], out intElm))
                        {
                            usbData.USBNum4 = intElm;
                        }
                        if (int.TryParse(line[16], out intElm))
                        {
                            usbData.USBNum5 = intElm;
                        }
                        if (int.TryParse(line[17], out intElm))
                        {
                            usbData.USBNum6 = intElm;
                        }
                        // Text fields 18 to 21 are copied as they are. Fields 22 and 23 go through
                        // StringUtil.ToBool with a second argument of true. Because line[23] is
                        // always read, a line needs at least 24 fields to be accepted.
                        usbData.USBChr1 = line[18];
                        usbData.USBChr2 = line[19];
                        usbData.USBChr3 = line[20];
                        usbData.USBChr4 = line[21];

                        //有効データ
                        usbData.VALID = StringUtil.ToBool(line[22], true);
                        //有効/表示
                        usbData.VISIBLE = StringUtil.ToBool(line[23], true);

                        // MTP/PTPフラグ
                        if (line.Count >= 25)
                        {
                            // Field 24 is optional so that 24-column lines still load. A missing
                            // column sets false, while a present but unparsable value leaves the
                            // new object's existing value.
                            if (bool.TryParse(line[24], out boolElm))
                            {
                                usbData.USBMtpPtp = boolElm;
                            }
                        }
                        else
                        {
                            usbData.USBMtpPtp = false;
                        }

                        // 自動登録フラグ
                        if (line.Count >= 26)
                        {
                            // Field 25 follows the same rule for the auto-register flag: a missing
                            // column gives false, and an unparsable one leaves the existing value.
                            if (bool.TryParse(line[25], out boolElm))
                            {
                                usbData.AutoRegist = boolElm;
                            }
                        }
                        else
                        {
                            usbData.AutoRegist = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Per-line failures are logged with the file name only, not the line
                        // number; the loop then moves on.
                        NcLogger.Error(method, "{0}の解析中に例外が発生しました。詳細：{1}", csvPass, ex.Message);
                        if (NcLogger.ValidDebug())
                        {
                            NcLogger.WriteException(ex);
                        }
                        continue;
                    }
                    NcLogger.Trace(method, "【csvより読込み】USBデバイス名{0}, メーカーID:{1}, 製品ID:{2}, 内部シリアル番号:{3}", usbData.USBName, usbData.USBVenderID, usbData.USBProductID, usbData.USBSerialNo);
                    // Only lines that passed the ID checks, the duplicate check and every index
                    // access reach this point.
                    usbList.Add(usbData);
                }
            }
            catch (Exception ex)
            {
                // A failure of the reader itself, whether opening or reading, ends the whole parse
                // with false; records already added stay in usbList.
                NcLogger.Error(method, "{0}の読込み中に例外が発生しました。詳細：{1}", csvPass, ex.Message);
                if (NcLogger.ValidDebug())
                {
                    NcLogger.WriteException(ex);
                }
                return false;
            }
            finally
            {
                // Runs on every exit from the try, including the false return, so the reader is
                // disposed even after a read error.
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
            NcLogger.Trace(method, "{0}件のデータをcsvより読込みました。", usbList.Count);
            NcLogger.Trace(method, "GetUsbListFromCsv() 完了");
            return true;
        }

        /// <summary>
        /// USBデバイス一覧をCSVファイルに書き込む
        /// </summary>
        /// <param name="csvPass">csvファイルのパス</param>
        /// <param name="usbList">USBデバイス一覧、csvから読み込んだ結果とポリシー値をマージされる</param>
        /// <returns>取得に成功した場合はtrue、失敗した場合はfalse。</returns>
        private static bool SetUsbListToCsv(string csvPass, List<BzMPDicDTKUSBList> usbList)
        {
            {
                // Overwrites csvPass (append is false) in Shift_JIS. It writes a header line, then
                // one comma-separated row per record in the exact column order GetUsbListFromCsv
                // reads, indexes 0 to 25. Returns false if the file cannot be opened or any write
                // throws.
                MethodBase method = MethodBase.GetCurrentMethod();
                NcLogger.Trace(method, "SetUsbListToCsv() 開始");

                StreamWriter sw = null;
                try
                {
                    // Opening is kept apart from writing, so an open failure logs its own message
                    // and returns before any row is written.
                    sw = new StreamWriter(csvPass, false, Encoding.GetEncoding("Shift_jis"));
                }
                catch (Exception ex)
                {
                    NcLogger.Error(method, "{0}を開けませんでした。詳細：{1}", csvPass, ex.Message);
                    if (NcLogger.ValidDebug())
                    {
                        NcLogger.WriteException(ex);
                    }
                    return false;
                }
                try
                {
                    if (sw != null)
                    {
                        StringBuilder sb = new StringBuilder();
                        // The header text comes from message RUA-7019 in the current culture; it
                        // is written as the first line.
                        sb.Append(NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "RUA-7019"));

                        sw.WriteLine(sb);
                        // The first column is renumbered from 1 in list order; the records' stored
                        // CODE values are not written.
                        int code = 1;
                        foreach (var data in usbList)
                        {
                            // Setting Length to 0 empties the builder so it can be reused for each
                            // row without allocating a new one.
                            sb.Length = 0;
                            sb.AppendFormat("{0},", code);
                            sb.AppendFormat("{0},", data.USBName);
                            sb.AppendFormat("{0},", data.USBDeviceName);
                            sb.AppendFormat("{0},", data.USBVenderID);
                            sb.AppendFormat("{0},", data.USBProductID);
                            sb.AppendFormat("{0},", data.USBSerialNo);
                            sb.AppendFormat("{0},", data.USBDeviceKind);
                            sb.AppendFormat("{0},", data.USBDetailKind);
                            sb.AppendFormat("{0},", data.USBDeviceCheck);
                            sb.AppendFormat("{0},", data.USBControl);
                            sb.AppendFormat("{0},", data.USBExpirationDate);
                            sb.AppendFormat("{0},", data.USBExpirationDateOffline);
                            sb.AppendFormat("{0},", data.USBNum1);
                            sb.AppendFormat("{0},", data.USBNum2);
                            sb.AppendFormat("{0},", data.USBNum3);
                            sb.AppendFormat("{0},", data.USBNum4);
                            sb.AppendFormat("{0},", data.USBNum5);
                            sb.AppendFormat("{0},", data.USBNum6);
                            sb.AppendFormat("{0},", data.USBChr1);
                            sb.AppendFormat("{0},", data.USBChr2);
                            sb.AppendFormat("{0},", data.USBChr3);
                            sb.AppendFormat("{0},", data.USBChr4);
                            // Booleans are written as True or False, which bool.TryParse accepts
                            // when fields 24 and 25 are read back.
                            sb.AppendFormat("{0},", data.VALID);
                            sb.AppendFormat("{0},", data.VISIBLE);
                            sb.AppendFormat("{0},", data.USBMtpPtp);
                            // The last field has no trailing comma, giving 26 fields per row,
                            // which matches the reader's largest index of 25.
                            sb.AppendFormat("{0}", data.AutoRegist);

                            sw.WriteLine(sb);
                            code++;
                        }
                        // Flush and Close run only after every row is written; an exception during
                        // the loop goes to the catch and returns false.
                        sw.Flush();
                        sw.Close();
                        NcLogger.Trace(method, "{0}件のデータをcsvに書込みました。", usbList.Count);
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Error(method, "{0}への書き込みに失敗しました。詳細：{1}", csvPass, ex.Message);
                    if (NcLogger.ValidDebug())
                    {
                        NcLogger.WriteException(ex);
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Builds the allowed-device CSV path from the Pref subfolder of the directory given by
        /// NcEnvironment.ProgramDataDirectoryPathName.
        /// </summary>
        private static string getAllowUsbDeviceCsvPath()
        {
            //パス(Pref\AllowUsbDevice.csv)
            return Path.Combine(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\AllowUsbDevice.csv");
        }

        /// <summary>
        /// ベンダID・製品ID・シリアル番号チェック用
        /// 16進数チェック
        /// </summary>
        /// <param name="str">Stirng 対象文字列</param>
        /// <returns> true=数値、false=数値以外</returns>
        private static bool CheckHex(string str)
        {
            // Returns true only if every character is 0-9, a-f or A-F. An empty string passes, and
            // a 0x prefix fails because x is not a hex digit: "046d" passes, "0x046D" does not.
            foreach (char chr in str)
            {
                // 0x付が入力された場合はfalseとする
                if (!Uri.IsHexDigit(chr))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ベンダID・製品ID・シリアル番号チェック用
        /// 10進数チェック
        /// </summary>
        /// <param name="str">Stirng 対象文字列</param>
        /// <returns> true=0-9または"-"のみ、false=それ以外を含む</returns>
        private static bool CheckNumber(string str)
        {
            // Checks characters only, not their form, so "12-3", "-" and the empty string all
            // pass; callers still need int.TryParse. Char.IsDigit also accepts Unicode decimal
            // digits from other scripts.
            foreach (char chr in str)
            {
                if ((!Char.IsDigit(chr)) && (chr != '-'))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ポリシーとcsvのUSBデバイス一覧をマージして、csvに書き戻す
        /// </summary>
        /// <param name="policyList">マージ対象の登録「ポリシーで取得したUSBリスト</param>
        /// <param name="csvList">マージ対象の登録「csvで取得したUSBリスト」</param>
        /// <returns>ポリシーにあり、csvにもあるUSBリスト</returns>
        public static List<BzMPDicDTKUSBList> MergeUsbList(List<BzMPDicDTKUSBList> policyList, List<BzMPDicDTKUSBList> csvList, string csvPass)
        {
            // The output follows csvList order but holds policy records, not CSV records. For each
            // CSV entry, the policy record with the same vendor ID, product ID and serial is used,
            // so every field except AutoRegist comes from policy. Policy records with no CSV
            // counterpart are left out. The result is capped at 100 entries and written to csvPass
            // before it is returned.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "MergeUsbList() 開始");

            var outList = new List<BzMPDicDTKUSBList>();
            foreach (var csvData in csvList)
            {
                var matchData = policyList.FindAll(data =>
                    data.USBVenderID == csvData.USBVenderID && 
                    data.USBProductID == csvData.USBProductID &&
                    data.USBSerialNo == csvData.USBSerialNo);
                // A CSV entry with no matching policy record is dropped, so it also disappears
                // from the file written below.
                if (matchData.Count == 0)
                {
                    NcLogger.Trace(method, "【ポリシーにないため無視】USBデバイス名{0}, メーカーID:{1}, 製品ID:{2}, 内部シリアル番号:{3}", csvData.USBName, csvData.USBVenderID, csvData.USBProductID, csvData.USBSerialNo);
                    continue;
                }
                else if (matchData.Count > 1)
                {
                    // When several policy records share one triple, only the first in policyList
                    // order is used.
                    NcLogger.Error(method, "適用データにベンダーID/製品ID/内部シリアル名が全て同じエントリが複数登録されています。最初に見つけたエントリ以外の重複データを無視します。");
                }
                // BzMPDicDTKUSBList is a class (its property is set through a list indexer), so
                // this changes the object inside policyList as well, and the caller sees the CSV
                // flag there too.
                matchData[0].AutoRegist = csvData.AutoRegist;
                outList.Add(matchData[0]);
            }

            // Keeps at most 100 entries. With 130 matches, RemoveRange(100, 30) removes indexes
            // 100 to 129, keeping the first 100 in CSV order.
            if (outList.Count > 100)
            {
                NcLogger.Information(method, "マージ結果が100件を超えるため、上位100件を適用します。");
                outList.RemoveRange(100, outList.Count - 100);
            }
            // ファイルへ書き出し
            SetUsbListToCsv(csvPass, outList);
            NcLogger.Trace(method, "MergeUsbList() 完了");
            // The returned list is the one just written to csvPass; a failed write is logged
            // inside SetUsbListToCsv and is not reported here.
            return outList;
        }
        #endregion

        #endregion

        /// <summary>
        /// 文字列のレジストリ情報を登録する。
        /// </summary>
        internal static NcResponse SetRegStringData(NcRequest req)
        {
            // as yields null for any other payload type. The null then fails at the first indexer
            // inside the try and comes back as a failed response carrying the exception message.
            var reqList = req.GetData() as BdGenericList<BdStringData>;
            try
            {
                // Items are fetched by RegistryInsertItemId positions. hKey is a hive code in text
                // form, for example the text of (int)RegistryHKeys.LocalMachineItemId.
                string hKey = (string)reqList[(int)RegistryInsertItemId.HKeyItemId].StringValue;
                string subKey = (string)reqList[(int)RegistryInsertItemId.SubKeyItemId].StringValue;
                string regName = (string)reqList[(int)RegistryInsertItemId.RegNameItemId].StringValue;
                string regData = (string)reqList[(int)RegistryInsertItemId.RegDataItemId].StringValue;

                int hKeyVal = 0;

                // A non-numeric code, or a number matching none of the four hives, writes nothing
                // but still returns a success response.
                if (int.TryParse(hKey, out hKeyVal))
                {
                    switch (hKeyVal)
                    {
                        case (int)RegistryHKeys.ClassesRootHKEYItemId:
                            RegistryUtil.SetString(RegistryUtil.Hkey.ClassesRoot, subKey, regName, regData);
                            break;
                        case (int)RegistryHKeys.CurrentConfigItemId:
                            RegistryUtil.SetString(RegistryUtil.Hkey.CurrentConfig, subKey, regName, regData);
                            break;
                        case (int)RegistryHKeys.CurrentUserItemId:
                            RegistryUtil.SetString(RegistryUtil.Hkey.CurrentUser, subKey, regName, regData);
                            break;
                        case (int)RegistryHKeys.LocalMachineItemId:
                            RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, subKey, regName, regData);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                return new NcResponse(false, 0, e.Message);
            }
            return new NcResponse();
        }

        /// <summary>
        /// Dword型のレジストリ情報を登録する。
        /// </summary>
        internal static NcResponse SetRegSDwordData(NcRequest req)
        {
            // Same request layout and hive dispatch as SetRegStringData, except that the data item
            // must parse as an unsigned 32-bit number.
            var reqList = req.GetData() as BdGenericList<BdStringData>;
            try
            {
                string hKey = (string)reqList[(int)RegistryInsertItemId.HKeyItemId].StringValue;
                string subKey = (string)reqList[(int)RegistryInsertItemId.SubKeyItemId].StringValue;
                string regName = (string)reqList[(int)RegistryInsertItemId.RegNameItemId].StringValue;

                UInt32 u32 = 0;
                try
                {
                    // UInt32.Parse rejects negatives, text like "0x10", and values above
                    // 4294967295 ("4294967296" overflows). These return status 1 so the caller can
                    // tell a bad value from other failures, which use status 0. The value is
                    // parsed before the hive code, so a bad value is reported even when the hive
                    // code matches nothing.
                    u32 = UInt32.Parse(reqList[(int)RegistryInsertItemId.RegDataItemId].StringValue);
                }
                catch (Exception)
                {
                    return new NcResponse(false, 1, string.Format("更新={0}は数値型ではありません。", reqList[(int)RegistryInsertItemId.RegDataItemId].StringValue));
                }

                int hKeyVal = 0;

                if (int.TryParse(hKey, out hKeyVal))
                {
                    switch (hKeyVal)
                    {
                        case (int)RegistryHKeys.ClassesRootHKEYItemId:
                            RegistryUtil.SetDword(RegistryUtil.Hkey.ClassesRoot, subKey, regName, u32);
                            break;
                        case (int)RegistryHKeys.CurrentConfigItemId:
                            RegistryUtil.SetDword(RegistryUtil.Hkey.CurrentConfig, subKey, regName, u32);
                            break;
                        case (int)RegistryHKeys.CurrentUserItemId:
                            RegistryUtil.SetDword(RegistryUtil.Hkey.CurrentUser, subKey, regName, u32);
                            break;
                        case (int)RegistryHKeys.LocalMachineItemId:
                            RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, subKey, regName, u32);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                return new NcResponse(false, 0, e.Message);
            }
            return new NcResponse();
        }

        /// <summary>
        /// Qword型のレジストリ情報を登録する。
        /// </summary>
        internal static NcResponse SetRegQwordData(NcRequest req)
        {
            var reqList = req.GetData() as BdGenericList<BdStringData>;
            try
            {
                string hKey = (string)reqList[(int)RegistryInsertItemId.HKeyItemId].StringValue;
                string subKey = (string)reqList[(int)RegistryInsertItemId.SubKeyItemId].StringValue;
                string regName = (string)reqList[(int)RegistryInsertItemId.RegNameItemId].StringValue;

                UInt64 u64 = 0;
                try
                {
                    // Same as the DWORD path but for the range 0 to 18446744073709551615; "-1" or
                    // "18446744073709551616" returns status 1.
                    u64 = UInt64.Parse(reqList[(int)RegistryInsertItemId.RegDataItemId].StringValue);
                }
                catch (Exception)
                {
                    return new NcResponse(false, 1, string.Format("更新={0}は数値型ではありません。", reqList[(int)RegistryInsertItemId.RegDataItemId].StringValue));
                }

                int hKeyVal = 0;

                if (int.TryParse(hKey, out hKeyVal))
                {
                    switch (hKeyVal)
                    {
                        case (int)RegistryHKeys.ClassesRootHKEYItemId:
                            RegistryUtil.SetQword(RegistryUtil.Hkey.ClassesRoot, subKey, regName, u64);
                            break;
                        case (int)RegistryHKeys.CurrentConfigItemId:
                            RegistryUtil.SetQword(RegistryUtil.Hkey.CurrentConfig, subKey, regName, u64);
                            break;
                        case (int)RegistryHKeys.CurrentUserItemId:
                            RegistryUtil.SetQword(RegistryUtil.Hkey.CurrentUser, subKey, regName, u64);
                            break;
                        case (int)RegistryHKeys.LocalMachineItemId:
                            RegistryUtil.SetQword(RegistryUtil.Hkey.LocalMachine, subKey, regName, u64);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                return new NcResponse(false, 0, e.Message);
            }
            return new NcResponse();
        }

        /// <summary>
        /// レジストリを削除する。
        /// </summary>
        internal static NcResponse DeleteReg(NcRequest req)
        {
            var reqList = req.GetData() as BdGenericList<BdStringData>;
            try
            {
                // Uses the RegistryKeyItemId positions, which HasRegistryKey also uses for its
                // hive and subkey.
                string pHkey = (string)reqList[(int)RegistryKeyItemId.HKeyItemId].StringValue;
                string pSubKey = (string)reqList[(int)RegistryKeyItemId.SubKeyItemId].StringValue;
                string pRegName = (string)reqList[(int)RegistryKeyItemId.RegNameItemId].StringValue;

                int birth = 0;
                // Unlike the setters, a non-numeric hive code returns failure (status 0, no
                // message). A numeric code matching no hive still returns success without deleting
                // anything.
                if (!int.TryParse(pHkey, out birth))
                {
                    return new NcResponse(false, 0);
                }
                switch (birth)
                {
                    case (int)RegistryHKeys.ClassesRootHKEYItemId:
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.ClassesRoot, pSubKey, pRegName);
                        break;
                    case (int)RegistryHKeys.CurrentConfigItemId:
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.CurrentConfig, pSubKey, pRegName);
                        break;
                    case (int)RegistryHKeys.CurrentUserItemId:
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.CurrentUser, pSubKey, pRegName);
                        break;
                    case (int)RegistryHKeys.LocalMachineItemId:
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, pSubKey, pRegName);
                        break;
                }
            }
            catch (Exception e)
            {
                return new NcResponse(false, 0, e.Message);
            }
            return new NcResponse();
        }

        /// <summary>
        /// 文字列のレジストリ情報を取得する。
        /// </summary>
        internal static NcResponse GetRegStringData(NcRequest req)
        {
            var reqList = req.GetData() as BdGenericList<BdStringData>;
            // retValue starts empty, so an unknown or non-numeric hive code returns an empty
            // string in a success response, not def_value.
            string retValue = "";
            try
            {
                string hKey = (string)reqList[(int)RegistryGetDataItemId.HKeyItemId].StringValue;
                string subKey = (string)reqList[(int)RegistryGetDataItemId.SubKeyItemId].StringValue;
                string regName = (string)reqList[(int)RegistryGetDataItemId.RegNameItemId].StringValue;
                string def_value = (string)reqList[(int)RegistryGetDataItemId.DefaultValueItemId].StringValue;

                int hKeyVal = 0;

                if (int.TryParse(hKey, out hKeyVal))
                {
                    switch (hKeyVal)
                    {
                        case (int)RegistryHKeys.ClassesRootHKEYItemId:
                            // def_value is passed through to RegistryUtil.GetString as its default
                            // argument for each hive.
                            retValue = RegistryUtil.GetString(RegistryUtil.Hkey.ClassesRoot, subKey, regName, def_value);
                            break;
                        case (int)RegistryHKeys.CurrentConfigItemId:
                            retValue = RegistryUtil.GetString(RegistryUtil.Hkey.CurrentConfig, subKey, regName, def_value);
                            break;
                        case (int)RegistryHKeys.CurrentUserItemId:
                            retValue = RegistryUtil.GetString(RegistryUtil.Hkey.CurrentUser, subKey, regName, def_value);
                            break;
                        case (int)RegistryHKeys.LocalMachineItemId:
                            retValue = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, subKey, regName, def_value);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                return new NcResponse(false, 0, e.Message);
            }
            return new NcResponse(new BdStringData(retValue));
        }


        /// <summary>
        /// HKEY_LOCAL_MACHINEのレジストリ情報を指定したデータ型で取得する。
        /// </summary>
        internal static NcResponse GetRegistryData(NcRequest req)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Reads by GetRegistryRecordItemId positions; the request must carry all five items
            // for the reads below to succeed, and a failure there comes back as a failed response.
            var reqList = req.GetData() as BdGenericList<BdStringData>;
            string retValue = "";
            try
            {
                // The value is always read from HKEY_LOCAL_MACHINE: hKey must parse as an integer,
                // but its number does not choose the hive.
                string hKey = (string)reqList[(int)GetRegistryRecordItemId.HKeyItemId].StringValue;
                string subKey = (string)reqList[(int)GetRegistryRecordItemId.SubKeyItemId].StringValue;
                string regName = (string)reqList[(int)GetRegistryRecordItemId.RegNameItemId].StringValue;
                string defalutValue = (string)reqList[(int)GetRegistryRecordItemId.DefaultValueItemId].StringValue;
                string regDataTypeValue = (string)reqList[(int)GetRegistryRecordItemId.RegDataTypeItemId].StringValue;

                int hKeyVal = 0;

                if (int.TryParse(hKey, out hKeyVal))
                {
                    // On a 64-bit OS, Registry64Util is called with the Microsoft.Win32
                    // LocalMachine key; otherwise RegistryUtil is used. Which registry view each
                    // one reads is decided inside those helpers.
                    if (OsInformation.Is64BitOS())
                    {
                        NcLogger.Information(method, "(x64)参照レジストリ keyName[{0}] regName[{1}] regData[{2}]", subKey, regName, regDataTypeValue);

                        // Type code "1" returns a DWORD as decimal text (a stored 1 becomes "1"),
                        // and "2" returns a string value. Any other code leaves retValue empty but
                        // still returns success.
                        if (regDataTypeValue == "1")
                        {
                            UInt32 u32 = Registry64Util.GetDword(Microsoft.Win32.Registry.LocalMachine, subKey, regName);

                            if (u32 >= 0)
                            {
                                retValue = u32.ToString();
                            }
                        }
                        else if (regDataTypeValue == "2")
                        {
                            retValue = Registry64Util.GetString(Microsoft.Win32.Registry.LocalMachine, subKey, regName);
                        }
                        NcLogger.Information(method, "(x64)参照レジストリ retValue[{0}]", retValue);

                    }
                    else
                    {
                        // The 32-bit branch follows the same type codes as the 64-bit one, so
                        // callers get the same result format on either OS.
                        NcLogger.Information(method, "(x86)参照レジストリ keyName[{0}] regName[{1}] regData[{2}]", subKey, regName, regDataTypeValue);

                        if (regDataTypeValue == "1")
                        {
                            UInt32 u32 = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, subKey, regName);

                            if (u32 >= 0)
                            {
                                retValue = u32.ToString();
                            }
                        }
                        else if (regDataTypeValue == "2")
                        {
                            retValue = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, subKey, regName);
                        }
                        NcLogger.Information(method, "(x86)参照レジストリ retValue[{0}]", retValue);
                    }
                }
            }
            catch (Exception e)
            {
                return new NcResponse(false, 0, e.Message);
            }
            return new NcResponse(new BdStringData(retValue));
        }

        /// <summary>
        /// レジストリキーの存在を確認する。
        /// </summary>
        internal static NcResponse HasRegistryKey(NcRequest req)
        {
            var reqList = req.GetData() as BdGenericList<BdStringData>;
            // An unknown or non-numeric hive code returns false in a success response; only an
            // exception produces a failed response.
            bool retValue = false;
            try
            {
                string hKey = (string)reqList[(int)RegistryKeyItemId.HKeyItemId].StringValue;
                string subKey = (string)reqList[(int)RegistryKeyItemId.SubKeyItemId].StringValue;

                int hKeyVal = 0;

                if (int.TryParse(hKey, out hKeyVal))
                {
                    switch (hKeyVal)
                    {
                        case (int)RegistryHKeys.ClassesRootHKEYItemId:
                            retValue = RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.ClassesRoot, subKey);
                            break;
                        case (int)RegistryHKeys.CurrentConfigItemId:
                            retValue = RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.CurrentConfig, subKey);
                            break;
                        case (int)RegistryHKeys.CurrentUserItemId:
                            retValue = RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.CurrentUser, subKey);
                            break;
                        case (int)RegistryHKeys.LocalMachineItemId:
                            retValue = RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LocalMachine, subKey);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                return new NcResponse(false, 0, e.Message);
            }
            return new NcResponse(new BdBoolData(retValue));
        }
        #region 高速スタートアップ無効化
        /// <summary>
        /// サーバから高速スタートアップ切替自動切替の値を取得
        /// </summary>
        /// <returns></returns>
        public static int GetHiberbootEnabledServer(out bool isWebError)
        {
            // Reads the fast-startup auto-switch setting through the common policy interface and
            // reduces it to 1 or 0. The fixed arguments select the policy item.
            MethodBase method = MethodBase.GetCurrentMethod();

            // 初期化
            int resultFlg = 1;
            NcLogger.Information(method, "GetHiberbootEnabledServer() 高速スタートアップ切替自動切替の取得開始");
            // Assigned before any call, so the out parameter is set on every path. It becomes true
            // only for a failed call that the response marks as a web error.
            isWebError = false;

            // 共通ポリシーIFから値の取得
            var resp = new Functional.ServerInterface.Interface.ManagePolicyIF().GetCommonPolicyValue1("10034", "1");
            if (resp.IsSuccess())
            {
                if (resp.HasData())
                {
                    var data = (string)resp.ResultData;
                    NcLogger.Information(method, "GetHiberbootEnabledServer() 共通ポリシーIFからの値の取得結果 value:{0}", data);
                    // Compared as text: only exactly "0" gives 0. Success without data, any other
                    // string, or a failed call all leave the result at 1.
                    if (data == "0")
                    {
                        NcLogger.Information(method, "GetHiberbootEnabledServer() 高速スタートアップ切替自動切替が無効のため、0をセット");
                        resultFlg = 0;
                    }
                }
            }
            else
            {
                // サーバからの状態取得に失敗→終了
                NcLogger.Error(method, "GetHiberbootEnabledServer() サーバからの状態取得に失敗したため、終了いたします。結果：{0}、エラー内容：{1}", resp.StatusCode, resp.GetMessage(""));
                // Web errors are also passed to NotifyServerManager with the response; other
                // failures are only logged.
                if (resp.IsWebError())
                {
                    isWebError = true;

                    NotifyServerManager.SetNotifyServerManager(resp);
                }
            }

            // The value logged here is the one returned, so the log shows whether the default of 1
            // or a server-provided 0 was used.
            NcLogger.Information(method, "GetHiberbootEnabledServer() 高速スタートアップ切替自動切替設定：{0}", resultFlg);
            return resultFlg;
        }
        #endregion
    }

}
