/*
 * Gathers hardware and OS inventory rows into a list of UiEnvInfoData and writes them to a CSV
 * file for the device. CollectEnvironments covers machine-wide items and CollectUserEnvironments
 * covers items tied to the logged-on user. Each calls EnvCollectorHandler methods in a fixed order
 * against one shared list. WriteFileEnvInfoData then writes one CSV line per non-null row to a
 * file named from the device ID and the current user's SID, replacing any earlier file of that
 * name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Process.Agent;
using System.Security.Principal;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// インベントリ収集処理を行います。
    /// </summary>
    public static class UiEnvCollector
    {
        private const String CONFIDENTIAL = "CONTOSO LABS CONFIDENTIAL";
        /// <summary>
        /// 登録中のデバイスドライバのリストを取得し、情報を詰めたリストを返します。
        /// </summary>
        /// <param name="arrayListEnvInfo">インベントリ情報リスト</param>
        public static void CollectEnvironments(List<UiEnvInfoData> arrayListEnvInfo)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "インベントリ情報取得処理開始");

            // Every handler takes the same list by ref, so the call order here sets the row order
            // in the CSV. SetCollectTime is called at the start of each group (H, N, D, S), ahead
            // of that group's collectors.
            EnvCollectorHandler.SetCollectTime("H", 1000, ref arrayListEnvInfo);
            EnvCollectorHandler.CollectCPUNameData(ref arrayListEnvInfo);               // CPU情報(CPU名)
            EnvCollectorHandler.CollectCPUClockData(ref arrayListEnvInfo);          // CPU情報(CPUクロック)
            EnvCollectorHandler.CollectPhysicalMemoryData(ref arrayListEnvInfo);        // メモリ情報(メモリ搭載量)
            EnvCollectorHandler.CollectVirtualMemoryData(ref arrayListEnvInfo);         // メモリ情報(仮想メモリのサイズ情報)
            EnvCollectorHandler.CollectPCType(ref arrayListEnvInfo);
            EnvCollectorHandler.CollectPCModel(ref arrayListEnvInfo);
            EnvCollectorHandler.CollectPCManufacturer(ref arrayListEnvInfo);
            EnvCollectorHandler.CollectPCIdentifyingNumber(ref arrayListEnvInfo);
            EnvCollectorHandler.CollectBiosInfoData(ref arrayListEnvInfo);              // BIOS情報
            EnvCollectorHandler.CollectBiosType(ref arrayListEnvInfo);
            EnvCollectorHandler.CollectBatteryInfo(ref arrayListEnvInfo);               // バッテリ情報
            EnvCollectorHandler.SetCollectTime("N", 2000, ref arrayListEnvInfo);           // ネットワーク情報の調査開始
            EnvCollectorHandler.CollectNetworkAdapterData(ref arrayListEnvInfo);        // ネットワーク情報(ネットワークアダプタ情報（IP アドレス、MAC アドレス、DHCP・固定IP アドレスの種別）)
            EnvCollectorHandler.SetCollectTime("D", 3000, ref arrayListEnvInfo);      // ドライブ情報の調査開始
            EnvCollectorHandler.CollectDriveData(ref arrayListEnvInfo);    // ドライブ情報(ドライブ種別、ドライブ文字、削除可能ドライブ容量、削除可能ドライブ空き容量)  
            EnvCollectorHandler.SetCollectTime("S", 4000, ref arrayListEnvInfo);    // OSInformation・OSEnviroment・SoftwareHotFixの調査開始
            EnvCollectorHandler.CollectOSNameAndSPVersionData(ref arrayListEnvInfo);
            EnvCollectorHandler.CollectAntiVirusNameData(ref arrayListEnvInfo);         // OS環境情報(アンチウイルス名)
            EnvCollectorHandler.CollectUSBInfo(ref arrayListEnvInfo);                   // USB情報
            EnvCollectorHandler.CollectSystemLocaleData(ref arrayListEnvInfo);      // OSEnviroment(SystemLocale情報)
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "インベントリ情報取得処理終了");
        }

        /// <summary>
        /// ログオンユーザ向けインベントリの取得
        /// </summary>
        /// <param name="arrayListEnvInfo">インベントリ情報リスト</param>
        /// <param name="controller">エージェント制御インスタンス</param>
        public static void CollectUserEnvironments(List<UiEnvInfoData> arrayListEnvInfo, AgentLocalControl controller)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ログオンユーザーのインベントリ情報取得処理開始");

            // This group is separate from CollectEnvironments because it needs the agent
            // controller for the power-saving policy.
            EnvCollectorHandler.SetCollectTime("U", 6000, ref arrayListEnvInfo);
            EnvCollectorHandler.CollectPowerSavingPolicyName(controller, ref arrayListEnvInfo);  // 省エネポリシー情報
            EnvCollectorHandler.CollectPrinterName(ref arrayListEnvInfo);                        // プリンタ名情報
            EnvCollectorHandler.CollectUserLocaleData(ref arrayListEnvInfo);                // OSEnviroment(UserLocale情報)

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ログオンユーザーのインベントリ情報取得処理終了");
        }

        /// <summary>
        /// インベントリ情報をファイルに出力を行う
        /// </summary>
        /// <param name="arrayEnvInfoList">インベントリ情報リスト</param>
        /// <param name="offlineOutputPath">オフラインの場合はオフラインの出力先。システム情報収集UIからの実行の場合はオフラインの出力先。</param>
        /// <returns>正常：True、異常：False</returns>
        public static Boolean WriteFileEnvInfoData(List<UiEnvInfoData> arrayEnvInfoList, String offlineOutputPath)
        {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "インベントリ情報-ファイル出力処理開始");

            // The device ID fills the first CSV column and part of the file name; an empty ID
            // gives a name like INVENTORY__<SID>.csv.
            string MCID = BzEnvironment.GetMyDeviceID();

            string targetPath = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\Inventory";
            // The offline path is used only when the machine is in the offline environment and a
            // path was given. Otherwise the default folder under ProgramData is used, which is
            // always the case for user inventory.
            if (UiCollectorSupporter.IsOfflineEnvironment() && offlineOutputPath != null)
            {
                targetPath = offlineOutputPath;
            }
            // パスがない場合は作成する
            if (!FileUtil.ExistDirectory(targetPath))
            {
                FileUtil.CreateDirectory(targetPath);
            }

            // オフラインでは prev フォルダを作らない
            if (UiCollectorSupporter.IsOfflineEnvironment() == false)
            {
                // Only the prev folder is created here; nothing in this method writes into it.
                string targetPrevPath = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\Inventory.prev";
                // パスがない場合は作成する
                if (!FileUtil.ExistDirectory(targetPrevPath))
                {
                    FileUtil.CreateDirectory(targetPrevPath);
                }
            }

            // ログオンユーザーの SID を付加して保存します
            String sUserName = UserInformation.CurrentUserSid().Value;
            // One file per device and user SID keeps each user's inventory apart. A later run for
            // the same user replaces the file after the delete below.
            String fileNmae = "INVENTORY_" + MCID + "_" + sUserName + ".csv";

            String csvFilePath = targetPath + "\\" + fileNmae;

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "インベントリ情報 CSVファイルパス:{0}", csvFilePath);

            // Deleting first means the file holds only this run's rows.
            if (FileUtil.ExistFile(csvFilePath))
            {
                FileUtil.DeleteFile(csvFilePath);
            }

            bool ret = true;
            int cntOut = 0; // csv に書き込んだ件数カウンタ
            try
            {
                // CsvFileWriter インスタンスの作成
                using (CsvFileWriter Writer = new CsvFileWriter(csvFilePath, FileUtil.Encode.UTF8))
                {

                    // null は空文字として出力する。
                    Writer.NullToString = "";

                    // csv に書き出すための文字列配列(値を取得・再利用して csv に書き出す)
                    String[] strTemp = new String[8];
                    // For a null or empty list, the writer is still opened and closed, and cntOut
                    // stays 0.
                    if ((arrayEnvInfoList != null) && arrayEnvInfoList.Count > 0)
                    {
                        foreach (UiEnvInfoData data in arrayEnvInfoList)
                        {
                            # region UploadDataをcsvファイルに書き込み

                            // Null rows are skipped without being counted.
                            if (null != data)
                            {
                                try
                                {
                                    // Column order: device ID, OS ID, type, group, code, number,
                                    // value, sub-value. The array is reused, so every column is
                                    // overwritten for each row.
                                    strTemp[0] = MCID;
                                    strTemp[1] = data.OsID;
                                    strTemp[2] = data.EnvType;
                                    strTemp[3] = data.EnvGroup.ToString();
                                    strTemp[4] = data.EnvCode.ToString();
                                    strTemp[5] = data.EnvNo.ToString();
                                    strTemp[6] = data.EnvValue;
                                    strTemp[7] = data.SubEnvValue;

                                    // The row is joined only when debug logging is enabled, which
                                    // avoids the cost otherwise.
                                    if (NcLogger.ValidDebug() == true)
                                    {
                                        NcLogger.Debug(MethodBase.GetCurrentMethod(), "csv data : {0}", string.Join(",", strTemp));
                                    }
                                    Writer.WriteCsvLine(strTemp);
                                    cntOut++;
                                }
                                catch (Exception exception)
                                {
                                    // An IO error aborts the whole file and makes the method
                                    // return false. Any other error drops only this row, logs it
                                    // with the row's contents, and the loop goes on.
                                    if (exception is System.IO.IOException)
                                    {
                                        throw exception;
                                    }
                                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "インベントリ情報-ファイル出力に失敗しました。{0}（{1}）", exception.Message, StringUtil.ReflectionToString(data));
                                }
                            }

                            # endregion

                        }
                    }
                    Writer.Dispose();
                }
            }
            catch (System.IO.IOException ex)
            {
                NcLogger.WriteException(ex);
                ret = false;
            }

            // cntOut counts rows actually written, so it can be lower than the list size when rows
            // were null or failed.
            NcLogger.Information(MethodBase.GetCurrentMethod(), "インベントリ情報-ファイル出力処理終了({0})", cntOut);
            return ret;
        }
    }
}
