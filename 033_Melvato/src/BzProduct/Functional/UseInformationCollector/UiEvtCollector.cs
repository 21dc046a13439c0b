/*
 * Pulls stored events from the local agent through AgentLocalControl and turns each into a
 * UiEvtInfoData with a parsed timestamp. The rows are sorted by date and written to a new CSV
 * file. CollectEvents reads the count and an overflow flag, adds a warning row when the agent
 * reports overflow, then fetches events by index. WriteFileEventInfoData writes one line per row
 * under the Event folder. The caller holds the agent's event lock around both steps and clears
 * agent events only after the write succeeds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;
using System.Text;

using Microsoft.Win32;

using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.BzProduct.Common;
using Melvato.Util;
using Melvato.Common;
using Melvato.BzProduct.Process.Agent;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// イベント情報の収集を行います。
    /// </summary>
    public class UiEvtCollector
    {
        /// <summary>
        /// イベント情報を取得をﾗｯﾌﾟし、リストに追加する。
        /// </summary>
        /// <returns>正常の場合はTrueを返却</returns>
        public static Boolean CollectEvents(AgentLocalControl controller, List<UiEvtInfoData> arrayEvtInfoList)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "イベント情報取得処理開始");

            // The device ID is stamped on every row, including the overflow warning.
            string MCID = BzEnvironment.GetMyDeviceID();
            NcLogger.Trace(method, "イベント情報収集 PC管理ID : [{0}]", MCID);

            // イベント情報取得
            // 配列リセット
            arrayEvtInfoList.Clear();
            // 一時的な変数を設定
            int evtCnt = -1;
            // Both counters start at -1 and are filled in by RL_GetEventSize.
            int evtOver = -1;
            // 件数を取得

            int iRet = controller.RL_GetEventSize(ref evtCnt, ref evtOver);

            NcLogger.Information(method, "イベント件数:{0} イベント超過フラグ:{1} retun:{2}", evtCnt, evtOver, iRet);
            // A failed size query returns false; the list has already been cleared, so the caller
            // sees it empty.
            if (iRet != (int)AgentLocalControlModule.AGENT_RESULT_CODE.SUCCESS)
            {
                NcLogger.Warning(method, "イベント情報サイズの取得に失敗しました。");
                return (false);
            }
            // 件数を確認
            if (evtCnt == 0)
            {
                // Zero events also returns false, so the caller writes no file and leaves the
                // agent's events as they are.
                NcLogger.Information(method, "イベント情報件数が0件です。処理を終了します。");
                return (false);
            }

            // 超過フラグ0の場合通常通りの処理、1の場合イベント件数オーバーを追加

            string warn = string.Empty;
            // Any overflow value other than SUCCESS adds one warning row stamped with the current
            // local time and a single-space text. It sits ahead of the fetched events until the
            // sort.
            if (evtOver != (int)AgentLocalControlModule.EVENT_SAVED_RESULT.SUCCESS)
            {
                NcLogger.Warning(method, "保存されているイベント件数が超過しました。");
                warn = " ";
                AddEventData(ref arrayEvtInfoList, MCID, DateTime.Now, (int)EventID.EVTINFO_WARNING, warn);
            }

            // 一時的な変数を設定
            int evtFlag = -1;
            string evtInfo = string.Empty;
            string evtTime = string.Empty;
            // Events are fetched by index from 0 to evtCnt-1. One failed fetch returns false at
            // once, and because the caller writes only on true, rows already added are not
            // written.
            for (int iCnt = 0; iCnt < evtCnt; iCnt++)
            {
                iRet = controller.RL_GetEventAt(iCnt, ref evtFlag, ref evtInfo, ref evtTime);
                NcLogger.Trace(method, "RL_GetEventAt(index:{0} eventFlag:{1} eventInfo:{2} eventDate:{3})={4}", iCnt, evtFlag, evtInfo, evtTime, iRet);
                // 件数を確認
                if (iRet != (int)AgentLocalControlModule.AGENT_RESULT_CODE.SUCCESS)
                {
                    NcLogger.Warning(method, "イベント情報の取得に失敗しました。");
                    return (false);
                }
                // 型の変換を行って、リストに追加
                try
                {
                    // evtTime is read by position: a four-digit year, then two digits each for
                    // month, day, hour, minute and second (14 characters). A short or non-numeric
                    // string, or an impossible date, throws, and only that event is skipped.
                    int year = int.Parse(evtTime.Substring(0, 4));
                    int month = int.Parse(evtTime.Substring(4, 2));
                    int day = int.Parse(evtTime.Substring(6, 2));
                    int hour = int.Parse(evtTime.Substring(8, 2));
                    int minute = int.Parse(evtTime.Substring(10, 2));
                    int second = int.Parse(evtTime.Substring(12, 2));

                    DateTime EvtDate = new DateTime(year, month, day, hour, minute, second);

                    int evtlength = Encoding.GetEncoding("shift-jis").GetBytes(evtInfo).Length;

                    // The agent's event flag becomes the row's EventID.
                    AddEventData(ref arrayEvtInfoList, MCID, EvtDate, evtFlag, evtInfo);
                }
                catch (Exception ex)
                {
                    NcLogger.Error(method, "イベント日時に数字以外が指定されています。{0}", ex.Message);
                    NcLogger.TraceException(ex);
                }
            }

            // arrayEvtInfoList 規定順に並び変えて返す
            arrayEvtInfoList.Sort(delegate(UiEvtInfoData x, UiEvtInfoData y) { return x.EventDate.CompareTo(y.EventDate); });

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "イベント情報取得処理終了");

            // The list has just been sorted by EventDate. List.Sort is not stable, so rows with
            // the same timestamp may change order.
            return true;
        }

        /// <summary>
        /// Builds one row from the given values and appends it; the list is passed by ref but only
        /// appended to.
        /// </summary>
        private static void AddEventData(ref List<UiEvtInfoData> arryEvtInfoList, string mcId, DateTime evtDate, int evtId, string evtInfo)
        {
            // イベント情報に追加
            UiEvtInfoData evtInfoData = new UiEvtInfoData();
            evtInfoData.DeviceID = mcId;
            evtInfoData.EventDate = evtDate;
            evtInfoData.EventID = evtId;
            evtInfoData.EventInfo = evtInfo;
            arryEvtInfoList.Add(evtInfoData);
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "イベント情報追加 mcId:{0} evtDate:{1} evtId:{2} evtInfo:{3}", mcId, evtDate.ToString(), evtId, evtInfo);
        }

        /// <summary>
        /// イベント情報をファイルに出力を行う
        /// </summary>
        /// <param name="arrayListEvtInfo">出力するデータ</param>
        public static Boolean WriteFileEventInfoData(List<UiEvtInfoData> arrayListEvtInfo, AgentLocalControl controller)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "イベント情報-ファイル出力処理開始");

            string targetPath = NcEnvironment.ProgramDataDirectoryPathName + @"\Pref\Event";

            // パスがない場合は作成する
            if (!FileUtil.ExistDirectory(targetPath))
            {
                FileUtil.CreateDirectory(targetPath);
            }

            // The name joins the device ID and the current date-time string. Each run therefore
            // normally creates a new file instead of replacing one, unlike the inventory writer.
            String fileNmae = "EVENT_" + BzEnvironment.GetMyDeviceID() + "_" + DateUtil.GetCurrentDateTimeContinuedString() + ".csv";

            string csvFilePath = targetPath + "\\" + fileNmae;

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "イベント情報 CSVファイルパス:{0}", csvFilePath);

            int cntOut = 0; // csv に書き込んだ件数カウンタ
            bool ret = true;
            try
            {
                // CsvFileWriter インスタンスの作成
                using (CsvFileWriter Writer = new CsvFileWriter(csvFilePath, FileUtil.Encode.UTF8))
                {

                    // null は空文字として出力する。
                    Writer.NullToString = "";

                    // csv に書き出すための文字列配列(値を取得・再利用して csv に書き出す)
                    String[] strTemp = new String[4];

                    if ((arrayListEvtInfo != null) && arrayListEvtInfo.Count > 0)
                    {
                        foreach (UiEvtInfoData data in arrayListEvtInfo)
                        {
                            # region UploadDataをcsvファイルに書き込み

                            if (null != data)
                            {
                                try
                                {
                                    // Columns: device ID, event date formatted by ServerIFUtil,
                                    // event ID, event text.
                                    strTemp[0] = data.DeviceID;
                                    strTemp[1] = ServerIFUtil.ConvertDateTimeToString(data.EventDate);
                                    strTemp[2] = data.EventID.ToString();
                                    strTemp[3] = data.EventInfo;

                                    if (NcLogger.ValidDebug() == true)
                                    {
                                        NcLogger.Debug(MethodBase.GetCurrentMethod(), "csv data {0}", string.Join(",", strTemp));
                                    }
                                    Writer.WriteCsvLine(strTemp);
                                    cntOut++;
                                }
                                catch (Exception exception)
                                {
                                    // Same rule as the inventory writer: an IO error aborts the
                                    // file and returns false, while other errors skip only this
                                    // row.
                                    if (exception is System.IO.IOException)
                                    {
                                        throw exception;
                                    }
                                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "イベント情報-ファイル出力に失敗しました。{0}（{1}）", exception.Message, StringUtil.ReflectionToString(data));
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
                // A false result keeps the agent's events, because CollectEventInfo clears them
                // only when this returns true.
                ret = false;
                NcLogger.WriteException(ex);
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "イベント情報-ファイル出力処理終了({0})", cntOut);
            return ret;
        }

    }
}
