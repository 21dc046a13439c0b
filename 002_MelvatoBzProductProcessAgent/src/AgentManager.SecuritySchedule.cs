/*
 * Agent-side housekeeping for a partial manager class, mostly persisting small ASCII or UTF-16
 * strings in indexed slots through SC_GetNFWData and SC_SetNFWData and reading them back on later
 * calls. It gates a once-a-day self reboot by policy hour and a stored month-day marker, keeps a
 * not-notified counter, and rebuilds power events from the previous computer name and event time.
 * Security checks flow SecurityCheck, then the weekday test, then CheckSecurityScheduleTime with
 * MakeTargetScheduleList, then ExecuteSecurityCheck, whose SetExecutedData writes the yyyymmddhhmm
 * marker the next time check reads. It also stores a virus alert time and picks the peak-shift
 * window that ends soonest.
 */
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Globalization;
using System.Management;

namespace Melvato.BzProduct.Process.Agent
{
    // エージェント管理クラス
    public partial class AgentManager
    {
        #region エージェント状態報告定義 - Agent state report definition

        /// <summary>
        /// エージェントのみ再起動するか
        /// </summary>
        /// <returns>再起動の成否(false:再起動失敗)</returns>
        public static bool OwnerReboot()
        {
            // Captured once and passed to every log call so each entry names this method.
            MethodBase _log = MethodInfo.GetCurrentMethod();
            NcLogger.Debug(_log, "OwnerReboot() 処理を開始。");

            string _time = string.Empty;
            // Only an hour is kept: the policy time is cut at its first colon, so the whole hour
            // counts as the reboot window and minutes are ignored.
            int _rebootTime = 2;    // 指定しない場合は AM 2:00 とする
            long _rebootDay = 0;

            // 運用ポリシーの取得
            try
            {
                // エージェント自己再起動が指定されているか
                if (BzManagePolicy.GetPolicyValueAsBool("PC_AC_ACP_AgentReboot") == false)
                {
                    // A disabled self-reboot policy counts as success, so false reaches callers
                    // only when a policy read, a slot read or a slot write fails.
                    return true;
                }

                // エージェント自己再起動時刻を取得
                _time = BzManagePolicy.GetPolicyValue("PC_AC_ACP_AgentRebootTime", true);

            }
            catch (Exception ex)
            {
                // Any exception while reading the policy returns false before the stored marker is
                // read or changed.
                NcLogger.Error(_log, "OwnerReboot() 運用ポリシーから動作要件を取得する際に例外が発生。内容：{0}", ex.Message);
                return false;
            }

            // 時刻を時間のみに整形し、実行時間関係チェック
            if (!string.IsNullOrEmpty(_time))
            {
                // Parses the text before the first colon as the hour, e.g. "03:30" gives 3.
                if (!int.TryParse(_time.Split(":".ToCharArray())[0], out _rebootTime))
                {
                    NcLogger.Error(_log, "OwnerReboot() 運用ポリシーから再起動時間を取得できないため、デフォルト時間で動作します。");
                }
            }

            // 現在日時を取得
            DateTime _sysDate = DateTime.Now;

            // Work happens only while the current hour equals the configured hour; with hour 2, a
            // call at 02:45 goes on, while one at 03:00 returns true and does nothing.
            if (_rebootTime == _sysDate.Hour)
            {

                // Placeholder only; SC_GetNFWData hands back its own array through the out
                // parameter.
                byte[] pData = new byte[8];

                try
                {
                    // 前回のエージェント自己再起動時刻を取得する。
                    UseBzConfig _bzConfig = ConfigManager.GetBzConfig();
                    // Reads the AgentReboot slot, which holds the MMDD text this method writes
                    // further down; a nonzero result is treated as failure.
                    int _result = _bzConfig.SC_GetNFWData((int)BzConfig.BzNFWIndex.AgentReboot, out pData, BzConfig.BzNFWDataSize.AgentReboot);
                    if (_result != 0)
                    {
                        NcLogger.Error(_log, "OwnerReboot() ParmEXから自己再起動を実施した時刻を取得する処理に失敗。結果：{0}", _result);
                        return false;
                    }

                    // 現在日時
                    string _nowdate = string.Format("{0:00}{1:00}", _sysDate.Month, _sysDate.Day);
                    // A null buffer means nothing is stored yet, so the flow skips the compare and
                    // writes today's marker.
                    if (pData != null)
                    {
                        // 再起動時刻をstringに変換。データの有無はヌルで判定
                        int index = 0;
                        // Finds the first zero byte to end the ASCII text, e.g. "1225" followed by
                        // zeros gives index 4; if there is no zero byte, index stays 0 and the
                        // text is empty.
                        for (int cnt = 0; cnt < pData.Length; cnt++)
                        {
                            if (0x00 == pData[cnt])
                            {
                                index = cnt;
                                break;
                            }
                        }
                        // The decoded text is compared with today's MMDD, e.g. the 25th of month
                        // 12 gives "1225"; a match means the reboot was already flagged today, so
                        // only the first call inside the hour sets the flag. The marker holds no
                        // year.
                        string befDate = Encoding.ASCII.GetString(pData, 0, index);

                        // 前回の再起動時刻が本日すでに実行しているかの判定
                        if (0 == befDate.CompareTo(_nowdate))
                        {
                            // 既に実施済み
                            return true;
                        }
                    }

                    // 自己再起動日付等の情報を保存します
                    _result = _bzConfig.SC_SetNFWData((int)BzConfig.BzNFWIndex.AgentReboot, Encoding.ASCII.GetBytes(_nowdate));
                    // The marker is saved before the flag is set, so a failed write leaves
                    // IsOwnerReboot untouched and returns false.
                    if (_result != 0)
                    {
                        NcLogger.Error(_log, "OwnerReboot() 自己再起動時刻を保存する処理に失敗。結果：{0}", _result);
                        return false;
                    }

                    // 自己起動をセット
                    IsOwnerReboot = true;

                    // Reached only on the first qualifying call of the day, right after
                    // IsOwnerReboot was set to true.
                    NcLogger.Information(_log, "OwnerReboot() 自己再起動時刻を{0}として保存。", _nowdate);
                    return true;
                }
                finally
                {
                    // Runs on every exit from the try block, including the early returns.
                    pData = null;
                }
            }

            // 何もしない
            return true;
        }

        /// <summary>
        /// 自己起動をしたかのフラグへのアクセサ
        /// </summary>
        public static bool IsOwnerReboot { get; set; }

        /// <summary>
        /// OS起動中に状態報告が実行できていない回数を取得する
        /// </summary>
        /// <returns>OS起動中に状態報告が実行できていない回数</returns>
        public static int GetNotNotifyCount()
        {
            // Zero is the value returned on every failure path, so read errors, missing data and
            // unparseable text all read as a count of zero.
            int _count = 0;
            MethodBase _log = MethodInfo.GetCurrentMethod();
            // Sized to the slot, but replaced by whatever SC_GetNFWData returns through the out
            // parameter.
            byte[] pData = new byte[BzConfig.BzNFWDataSize.NotifyCount];

            try
            {
                // ParmExからデータを取得する
                int _result = ConfigManager.GetBzConfig().SC_GetNFWData(
                                        (int)BzConfig.BzNFWIndex.NotifyCount,
                                        out pData,
                                        BzConfig.BzNFWDataSize.NotifyCount);

                // A nonzero result ends the method with zero.
                if (_result == 0)
                {
                    NcLogger.Trace(_log, "GetNotNotifyCount() OS起動中に状態報告が実行できていない回数を取得する処理に成功。");
                }
                else
                {
                    NcLogger.Error(_log, "GetNotNotifyCount() OS起動中に状態報告が実行できていない回数を取得する処理に失敗。結果：{0}", _result);
                    return _count;
                }

                // 値が入っていない場合
                if (pData == null)
                {
                    // An absent slot is treated as a reset counter rather than as an error.
                    NcLogger.Trace(_log, "GetNotNotifyCount() ParmExに情報が存在しないため、リセットされた状態として動作します。");
                    return _count;
                }

                // 値のString変換
                int idx = 0;
                // Same zero-byte scan as the other slot readers; with no zero byte the text ends
                // up empty and the count is zero.
                for (int i = 0; i < pData.Length; i++)
                {
                    if (pData[i] == 0x00)
                    {
                        idx = i;
                        break;
                    }
                }
                string pData_str = Encoding.ASCII.GetString(pData, 0, idx);

                // Empty text is treated the same as an absent slot.
                if (string.IsNullOrEmpty(pData_str))
                {
                    NcLogger.Trace(_log, "GetNotNotifyCount() ParmExに情報が存在しないため、リセットされた状態として動作します。");
                    return _count;
                }

                // 値のInt変換
                if (int.TryParse(pData_str, out _count))
                {
                    NcLogger.Information(_log, "GetNotNotifyCount() OS起動中に状態報告が実行できていない回数の取得に成功。回数：{0}回", _count);
                }
                else
                {
                    NcLogger.Error(_log, "GetNotNotifyCount() ParmExから取得した値が数値に変換できなかったため、リセットされた状態として動作します。値：{0}", pData_str);
                }

                // A failed TryParse has already set _count to 0, so an unreadable value also
                // returns zero.
                return _count;
            }
            catch (Exception ex)
            {
                NcLogger.Error(_log, "GetNotNotifyCount() OS起動中に状態報告が実行できていない回数を取得する際に例外が発生。内容：{0}", ex.Message);
                return _count;
            }
            finally
            {
                // The finally block logs the final count on every path, including the early
                // returns and the catch.
                NcLogger.Information(_log, "GetNotNotifyCount() ParmExから取得した値：{0}", _count);
            }
        }

        /// <summary>
        /// ParmExに取得回数を保存する
        /// </summary>
        /// <param name="count">保存する回数</param>
        /// <returns>保存の成否</returns>
        public static bool SetNotNotifyCount(int count)
        {
            // Stays false unless the slot write returns 0, including when an exception is thrown.
            bool _result = false;
            string setCount = string.Empty;
            MethodBase _log = MethodInfo.GetCurrentMethod();

            try
            {
                // ParmExにデータを格納する
                UseBzConfig _bzConfig = ConfigManager.GetBzConfig();
                // Pads to at least five digits: 7 gives "00007", while 123456 stays "123456";
                // GetNotNotifyCount parses this text back.
                setCount = string.Format("{0:00000}", count);
                // Writes the ASCII bytes of the padded text; 0 means success.
                int ret = _bzConfig.SC_SetNFWData((int)BzConfig.BzNFWIndex.NotifyCount, Encoding.ASCII.GetBytes(setCount));
                if (ret == 0)
                {
                    _result = true;
                }
                else
                {
                    NcLogger.Error(_log, "SetNotNotifyCount() OS起動中に状態報告が実行できていない回数を保存する処理に失敗。結果：{0}", ret);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(_log, "SetNotNotifyCount() OS起動中に状態報告が実行できていない回数を保存する際に例外が発生。内容：{0}", ex.Message);
            }

            // Logged on both success and failure; setCount is still empty if the exception came
            // before formatting.
            NcLogger.Information(_log, "SetNotNotifyCount() ParmExに保存した値：{0}", setCount);
            return _result;
        }

        #endregion

        #region ディスク最適化非対応OS時イベント定義変更(OS起動・終了エラー補う)

        /// <summary>
        /// 消電対応時の運用ポリシーの保存
        /// </summary>
        public static void SavePowerPolicy()
        {
            MethodBase _log = MethodInfo.GetCurrentMethod();
            NcLogger.Debug(_log, "SavePowerPolicy() 処理を開始。");

            // Receives the previous computer name; its capacity is passed as Min_PowerPolicy.
            StringBuilder pData = new StringBuilder();

            try
            {
                // 前回PC名を取得します
                UseBzConfig _bzConfig = ConfigManager.GetBzConfig();
                // Reads the computer name that SaveBootName stored on an earlier run; a nonzero
                // result ends the method without saving the current name.
                int _result = _bzConfig.SC_GetPrevComputerName(
                                                    pData,
                                                    (uint)BzConfig.BzNFWDataSize.Min_PowerPolicy);

                if (0 != _result)
                {
                    NcLogger.Error(_log, "SavePowerPolicy() SC_GetPrevComputerName()に失敗。結果：{0}", _result);
                    return;
                }

                // 不正シャットダウンを検知した場合
                string baseAgentName = pData.ToString();
                // An empty stored name skips event recovery, and only the current name is saved.
                if (!string.IsNullOrEmpty(baseAgentName))
                {
                    // A nonzero result from SavePowerEvent returns before SaveBootName, so the old
                    // name is kept and recovery runs again on the next call.
                    _result = SavePowerEvent(baseAgentName);
                    if (_result != 0)
                    {
                        return;
                    }
                }

                // PC名保存
                SaveBootName();
            }
            catch (Exception ex)
            {
                // Exceptions are logged in full with ex.ToString(); none reach the caller.
                NcLogger.Error(_log, "SavePowerPolicy() 処理の実行中に例外が発生。内容：{0}", ex.ToString());
            }
            finally
            {
                // Clears the builder whether the try block returned, finished or threw.
                pData.Length = 0;
            }
        }

        /// <summary>
        /// PC名を保存する
        /// </summary>
        public static void SaveBootName()
        {
            // Called from SavePowerPolicy after any recovery, and callable on its own.
            MethodBase _log = MethodInfo.GetCurrentMethod();
            NcLogger.Debug(_log, "SaveBootName() 処理を開始。");

            try
            {
                // 前回PC名保存
                int _result = ConfigManager.GetBzConfig().SC_SetPrevComputerName(System.Environment.MachineName);
                if (0 != _result)
                {
                    NcLogger.Error(_log, "SaveBootName() SC_SetPrevComputerNameの処理に失敗。結果：{0}", _result);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers get no sign of failure.
                NcLogger.Error(_log, "SaveBootName() 処理の実行中に例外が発生。内容：{0}", ex.ToString());
            }
        }

        /// <summary>
        /// 起動イベント・終了イベントの保存
        /// </summary>
        /// <returns></returns>
        //2016-05-20 修正　WAP対応 agentName追加 Start
        private static int SavePowerEvent(string agentName)
        //2016-05-20 修正　WAP対応 agentName追加 End
        {
            // Returns 0 both when events were added and when nothing needed adding; other values
            // stop SavePowerPolicy before the name is saved.
            MethodBase _log = MethodInfo.GetCurrentMethod();
            NcLogger.Debug(_log, "SavePowerEvent() 処理を開始。");

            // Receives the event time stored by SC_SetPrevPowerEventTime at the end of a previous
            // successful run.
            StringBuilder pData = new StringBuilder();
            // Returned at the end; after an exception it holds the value from the last call made.
            int result = 0;

            try
            {
                UseBzConfig _bzConfig = ConfigManager.GetBzConfig();
                // A nonzero result is returned as it is to SavePowerPolicy.
                result = _bzConfig.SC_GetPrevPowerEventTime(
                                                        pData,
                                                        (uint)BzConfig.BzNFWDataSize.Min_PowerPolicy);
                if (0 != result)
                {
                    NcLogger.Error(_log, "SavePowerEvent() SC_GetPrevPowerEventTime()の処理に失敗。結果：{0}", result);
                    return result;
                }

                // Kept as text so it can be compared directly with the start time read next.
                string _bootTime = pData.ToString();

                // クライアント情報取得
                int support = 0;
                string endTime = string.Empty;
                string startTime = string.Empty;
                // Fills endTime, startTime and support by ref; support is not used in this method.
                result = GetLastOperateDateEnableDriver(ref endTime, ref startTime, ref support);
                if (0 != result)
                {
                    NcLogger.Error(_log, "SavePowerEvent() GetLastOperateDateEnableDriver()の処理に失敗。結果：{0}", result);
                    return result;
                }

                // If the start time equals the stored time, this pair was already added, so 0 is
                // returned and no duplicate events are written.
                if (0 == startTime.CompareTo(_bootTime))
                {
                    NcLogger.Information(_log, "SavePowerEvent() 起動イベントは既に追加されています。");
                    return result;
                }

                // 異常な時間データのチェック
                if (0 == endTime.CompareTo("00000000000000") || 0 == startTime.CompareTo("00000000000000"))
                {
                    NcLogger.Error(_log, "SavePowerEvent() 異常な時間データが取得されました。結果：{0}", result);
                    return result;
                }

                // Client data is read only to build the repair detail attached to both events.
                BzConfig.BzClientData data = new BzClientData();
                result = _bzConfig.SC_GetClientEnv_Direct(data);
                if (0 != result)
                {
                    NcLogger.Error(_log, "SavePowerEvent() SC_GetClientEnv_Direct()の処理に失敗。結果：{0}", result);
                    return result;
                }

                string recoveryType = string.Empty;
                string repair_info = string.Empty;

                // Fills recoveryType and repair_info by ref; only repair_info is attached to the
                // events.
                NotifyServerManager.BzRecoveryDefineFormatter(data.Information.RepairType, data.Information.Mode, ref recoveryType, ref repair_info);     // 復旧定義の保存
                // Event 1000 takes endTime and 1001 takes startTime; if either add fails, -1 is
                // returned and the stored time is not updated, so a later call retries.
                if (!AddNewEvent(1000, endTime, repair_info))           // 1000：エージェント起動イベント
                {
                    return -1;
                }
                if (!AddNewEvent(1001, startTime, repair_info))         // 1001：エージェント終了イベント
                {
                    return -1;
                }

                // Saving startTime lets the check near the top recognise this pair on the next
                // call.
                result = _bzConfig.SC_SetPrevPowerEventTime(startTime);
                if (0 != result)
                {
                    NcLogger.Error(_log, "SavePowerEvent() SC_SetPrevPowerEventTime()の処理に失敗。結果：{0}", result);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and result keeps its last value.
                NcLogger.Error(_log, "SavePowerEvent() 処理の実行中に例外が発生。内容：{0}", ex.ToString());
            }
            finally
            {
                // Clears the builder on every exit path.
                pData.Length = 0;
            }
            return result;
        }

        /// <summary>
        /// 電源イベントの詳細情報(復旧定義)を取得する
        /// </summary>
        /// <returns></returns>
        public static string GetPowerEventDetail()
        {
            // Stays empty in driverless mode without the option, or when client data cannot be
            // read.
            string _repair_info = string.Empty;
            MethodBase _log = MethodInfo.GetCurrentMethod();
            // Driverless mode takes its text from a message lookup; otherwise the same formatter
            // used by SavePowerEvent supplies the detail.
            if (IsNoDriverMode())
            {
                //--- ドライバレス
                if (IsEnableOption(BlibDataManger.OptionName.OsQuickRecovery))
                {
                    // The message is looked up by its identifier, and only when the option check
                    // passes.
                    _repair_info = NcMessage.GetMessage("RUA-0144");    // ドライバレス動作の場合、ドライバレス動作中 にする
                }
            }
            else
            {
                BzConfig.BzClientData client = new BzClientData();
                // A failed read returns the empty string after logging.
                int result = ConfigManager.GetBzConfig().SC_GetClientEnv_Direct(client);
                if (0 != result)
                {
                    NcLogger.Error(_log, "GetPowerEventDetail() SC_GetClientEnv_Direct()の処理に失敗。結果：{0}", result);
                    return _repair_info;
                }
                string recoveryType = string.Empty;
                // Only _repair_info is returned; recoveryType is discarded.
                NotifyServerManager.BzRecoveryDefineFormatter(client.Information.RepairType, client.Information.Mode, ref recoveryType, ref _repair_info);
            }


            return _repair_info;
        }

        #endregion

        #region セキュリティスケジュール処理 - Security schedule processing

        /// <summary>
        /// セキュリティ機能スケジューラ設定に基づいて、現在時刻がセキュリティスケジュールの
        /// 設定時間かを判定します
        /// </summary>
        /// <param name="dt">判定したい時刻</param>
        /// <param name="executeSchedule">スケジュールが実行される時その情報を渡す</param>
        /// <returns>指定時刻にセキュリティチェックを実行する場合：true, 実行しない場合：false</returns>
        public static bool CheckSecurityScheduleTime(DateTime dt, out string executeSchedule)
        {
            // Stays null unless the method returns true.
            executeSchedule = null;
            MethodBase _log = MethodInfo.GetCurrentMethod();

            // Without loaded schedule XML there is nothing to compare against; SecurityCheck tries
            // to load it before calling here.
            if (null == BlibDataManger.SecurityScheduleXml)
            {
                NcLogger.Debug(_log, "CheckSecurityScheduleTime() セキュリティXMLを読み込みできていないため、終了。");
                return false;
            }

            // With none of the three slots active the method returns false without reading the
            // slot.
            if (true == BlibDataManger.SecurityScheduleXml.ScheduleTime1.Active ||
                true == BlibDataManger.SecurityScheduleXml.ScheduleTime2.Active ||
                true == BlibDataManger.SecurityScheduleXml.ScheduleTime3.Active)
            {
                // Today as an integer in yyyymmdd form, so it compares directly with the first
                // eight characters of the stored marker.
                int nowDayTime = int.Parse(string.Format("{0:0000}{1:00}{2:00}", dt.Year, dt.Month, dt.Day));

                // Zero makes every slot at or before now eligible, and stays zero when the marker
                // is missing, short, unparseable or from another day.
                int nLastExecutedDay = 0;                    // 前回実行した年月日(yyyymmdd)
                int nLastExecutedTime = 0;                   // 前回実行したスケジュール時刻(0800,1130など)

                #region ParmExから前回実行した年月日(yyyymmdd)とスケジュール時刻(hhmm)を取得

                string strLastExecutedDayTime = null;

                // Placeholder; the out parameter supplies the real array.
                byte[] pdata = new byte[16];
                // Reads the marker written by SetExecutedData, expected as yyyymmdd followed by
                // hhmm.
                int _result = ConfigManager.GetBzConfig().SC_GetNFWData((int)BzConfig.BzNFWIndex.SecuLastExecTime, out pdata, (uint)BzConfig.BzNFWDataSize.SecuLastExecTime);

                if ((0 == _result)
                    && (null != pdata))
                {
                    // Cuts the text at the first zero byte; with none, index stays 0 and the text
                    // is empty.
                    int index = 0;
                    for (int i = 0; i < pdata.Length; i++)
                    {
                        if (pdata[i] == 0x00)
                        {
                            index = i;
                            break;
                        }
                    }
                    // ParmEXから取得した前回時刻の情報
                    strLastExecutedDayTime = Encoding.ASCII.GetString(pdata, 0, index);
                    NcLogger.Debug(_log, "CheckSecurityScheduleTime() ParmEXから取得した前回のセキュリティチェック実行時間 = {0}", strLastExecutedDayTime);

                    // At least 12 characters are required. On the same day the last four digits
                    // become the last run slot, e.g. "...0830" gives 830; on another day it stays
                    // 0, so every slot that has passed today is eligible again.
                    if (false == string.IsNullOrEmpty(strLastExecutedDayTime) && (12 <= strLastExecutedDayTime.Length))
                    {
                        // 取得したデーター長以上
                        if (true == int.TryParse(strLastExecutedDayTime.Substring(0, 8), out nLastExecutedDay))
                        {
                            // 前回の年月日取得
                            if (nLastExecutedDay != nowDayTime)
                            {
                                // 昨日以前の履歴の場合、0：00以前の最終実行時間として強制指定して、指定時間以降のスケジュールを実行させる
                                nLastExecutedTime = 0;
                            }
                            else
                            {
                                // 今日の場合、前回のスケジュール時刻だけを取得する
                                nLastExecutedTime = int.Parse(strLastExecutedDayTime.Substring(8, 4));
                            }
                        }
                    }
                }
                else
                {
                    // A failed or empty read leaves both values at 0, so all slots that have
                    // passed count as due.
                    NcLogger.Debug(_log, "CheckSecurityScheduleTime() ParmExからの取得に失敗、もしくは取得したデータがnullです。処理結果：{0}", _result);
                }
                #endregion ParmExから前回実行した年月日(yyyymmdd)とスケジュール時刻(hhmm)を取得

                pdata = null;

                // Current time as hhmm, e.g. 9:05 becomes 905. With last run 830, slots 800 and
                // 1130 at 12:00 yield only 1130.
                List<int> activeScheduleList = MakeTargetScheduleList(int.Parse(string.Format("{0:00}{1:00}", dt.Hour, dt.Minute)), nLastExecutedTime);

                // An empty list means no active slot lies between the last run and now.
                if (null == activeScheduleList ||
                    activeScheduleList.Count == 0)
                {
                    NcLogger.Debug(_log, "CheckSecurityScheduleTime() 現在アクティブなスケジュールは存在しません。");
                    return false;
                }

                // 不正処理防止
                // 実行されるスケジュールを渡す
                activeScheduleList.Sort();
                // Sorting then reversing puts the latest due slot first; only that one is used,
                // e.g. [800, 1130] gives 1130, so earlier missed slots are covered by a single
                // run.
                activeScheduleList.Reverse();
                // Builds yyyymmdd plus a four-digit slot, e.g. 800 becomes "0800", keeping the
                // 12-character length the marker check needs.
                executeSchedule = string.Format("{0}{1:0000}", nowDayTime, activeScheduleList[0]);
                return true;
            }
            else
            {
                //スケジュール実行 - 時間指定に該当しないため、何もしない
                NcLogger.Information(_log, "CheckSecurityScheduleTime() スケジュール実行 - 時間指定が存在しないため何もしない。");
            }

            return false;
        }

        /// <summary>
        /// セキュリティスケジュールの時刻が現在より過去かつ最終実行時刻より後のスケジュールをリストにまとめる
        /// </summary>
        /// <param name="nowTime">現在時刻(hhmm)</param>
        /// <param name="nLastExecutedTime">前回実行したスケジュール時刻(hhmm)</param>
        /// <returns>アクティブなセキュリティスケジュールの時刻リスト</returns>
        private static List<int> MakeTargetScheduleList(int nowTime, int nLastExecutedTime)
        {
            // Relies on the caller having already checked that SecurityScheduleXml is not null.
            MethodBase _log = MethodInfo.GetCurrentMethod();

            // Never null; empty when no slot qualifies.
            List<int> scheduleList = new List<int>();

            // Each active slot is turned into hhmm, e.g. hour 8 and minute 0 give 800. It
            // qualifies when it is at or before now and strictly after the last run, so a slot
            // runs at most once a day.
            if (true == BlibDataManger.SecurityScheduleXml.ScheduleTime1.Active)
            {
                NcLogger.Debug(_log, "MakeTargetScheduleList() 1つ目のスケジュールが有効。");
                int scheduleTime = int.Parse(string.Format("{0:00}{1:00}", BlibDataManger.SecurityScheduleXml.ScheduleTime1.Hour, BlibDataManger.SecurityScheduleXml.ScheduleTime1.Min));
                if (nowTime >= scheduleTime
                    && scheduleTime > nLastExecutedTime)
                {
                    scheduleList.Add(scheduleTime);
                }
                else
                {
                    NcLogger.Debug(_log, "MakeTargetScheduleList() nowTime = {0}、schTime1 = {1}、nLastExecutedTime = {2}", nowTime, scheduleTime, nLastExecutedTime);
                }
            }

            // Same rule as the first slot.
            if (true == BlibDataManger.SecurityScheduleXml.ScheduleTime2.Active)
            {
                NcLogger.Debug(_log, "MakeTargetScheduleList() 2つ目のスケジュールが有効。");
                int scheduleTime = int.Parse(string.Format("{0:00}{1:00}", BlibDataManger.SecurityScheduleXml.ScheduleTime2.Hour, BlibDataManger.SecurityScheduleXml.ScheduleTime2.Min));
                if (nowTime >= scheduleTime
                    && scheduleTime > nLastExecutedTime)
                {
                    scheduleList.Add(scheduleTime);
                }
                else
                {
                    NcLogger.Debug(_log, "MakeTargetScheduleList() nowTime = {0}、schTime2 = {1}、nLastExecutedTime = {2}", nowTime, scheduleTime, nLastExecutedTime);
                }
            }

            // Same rule as the first slot.
            if (true == BlibDataManger.SecurityScheduleXml.ScheduleTime3.Active)
            {
                NcLogger.Debug(_log, "MakeTargetScheduleList() 3つ目のスケジュールが有効。");
                int scheduleTime = int.Parse(string.Format("{0:00}{1:00}", BlibDataManger.SecurityScheduleXml.ScheduleTime3.Hour, BlibDataManger.SecurityScheduleXml.ScheduleTime3.Min));
                if (nowTime >= scheduleTime
                    && scheduleTime > nLastExecutedTime)
                {
                    scheduleList.Add(scheduleTime);
                }
                else
                {
                    NcLogger.Debug(_log, "MakeTargetScheduleList() nowTime = {0}、schTime3 = {1}、nLastExecutedTime = {2}", nowTime, scheduleTime, nLastExecutedTime);
                }
            }

            // The list is in slot order; the caller sorts it.
            return scheduleList;
        }

        /// <summary>
        /// 前回のセキュリティチェックの実行時間を保存する
        /// </summary>
        /// <returns>保存の成否</returns>
        public static bool SetExecutedData(string setTime)
        {
            // Called with the yyyymmddhhmm text from CheckSecurityScheduleTime, either after a
            // successful run or once retries run out.
            MethodBase _log = MethodInfo.GetCurrentMethod();

            // Stored as ASCII without a terminator; CheckSecurityScheduleTime reads it back by
            // cutting at the first zero byte.
            int _result = ConfigManager.GetBzConfig().SC_SetNFWData((int)BzConfig.BzNFWIndex.SecuLastExecTime, Encoding.ASCII.GetBytes(setTime));

            // On failure the marker keeps its old value, so the same slot stays due.
            if (0 != _result)
            {
                NcLogger.Error(_log, "SetExecutedData() セキュリティ結果の実行結果を保存する処理に失敗。結果：{0}", _result);
                return false;
            }

            NcLogger.Information(_log, "SetExecutedData() 前回のセキュリティチェックの実行時間を{0}として保存。", setTime);
            return true;                    // 保存終了

        }
        #endregion

        #region セキュリティチェック - Security Check

        /// <summary>
        /// セキュリティチェック処理
        /// </summary>
        /// <returns>成功：true</returns>
        public static bool SecurityCheck()
        {
            // Returns false only when the policy or the schedule XML is missing or an exception is
            // thrown; true also covers "nothing to do".
            MethodBase _log = MethodInfo.GetCurrentMethod();

            // The policy files must be present before any scheduling runs.
            if (!IsDownloadedManagePolicyFile())
            {
                NcLogger.Trace(_log, "SecurityCheck() ポリシー同期が実行できていないため、処理を終了。");
                return false;
            }

            try
            {
                // Loads the schedule XML only if it is not loaded yet; if loading fails, the
                // method ends with false.
                if (null == BlibDataManger.SecurityScheduleXml && !LoadSecuritySchedule())
                {
                    NcLogger.Information(_log, "SecurityCheck() セキュリティスケジュールXMLの再読み込みが行えていない。");
                    return false;
                }

                // A disabled schedule counts as handled, so the method returns true.
                if (false == BlibDataManger.SecurityScheduleXml.ScheduleEnable.Active)
                {
                    //スケジュールが設定されていない場合は何もしない
                    NcLogger.Trace(_log, "SecurityCheck() スケジュールが設定されていないため、何もしない。");
                    return true;
                }

                // Virtual desktop environments skip the check but still report true.
                if (BzEnvironment.IsVdiEnvironment())
                {
                    NcLogger.Information(_log, _log.Name + "SecurityCheck() 仮想環境のため、処理を終了");
                    return true;
                }

                // --------------------------------------------------
                // スケジュールに該当するかを判定
                // --------------------------------------------------
                bool isEnableSecurityCheck = true;
                // One timestamp feeds both the weekday test and the time test, so they always
                // judge the same moment.
                DateTime sysDateTime = DateTime.Now;

                //＜曜日指定＞
                if (0 == BlibDataManger.SecurityScheduleXml.SchedulePlan.ScheduleCategory)
                {
                    //毎日以外の設定の場合、曜日指定を判定させる
                    isEnableSecurityCheck = CheckSecurityScheduleDayOfWeek(sysDateTime);
                }

                // Category 0 needs today's weekday flag; any other category leaves the check on
                // for every day.
                if (!isEnableSecurityCheck)
                {
                    NcLogger.Trace(_log, "SecurityCheck() - 曜日指定 スケジュールに該当しないため、実行しない。");
                    return true;
                }

                // ＜時刻指定＞
                string scheduleTime = null;
                // When a slot is due, scheduleTime carries its yyyymmddhhmm text to
                // ExecuteSecurityCheck, which records it as executed.
                if (!CheckSecurityScheduleTime(sysDateTime, out scheduleTime))
                {
                    NcLogger.Trace(_log, "SecurityCheck() - 時間指定 スケジュールに該当しないため、実行しない。");
                    return true;
                }
                // --------------------------------------------------

                ExecuteSecurityCheck(scheduleTime);
            }
            catch (Exception ex)
            {
                // Exceptions from loading, the schedule checks or the run are logged with their
                // message, and false is returned.
                NcLogger.Error(_log, "SecurityCheck() セキュリティチェック処理で例外が発生。内容：{0}", ex.Message);
                return false;
            }

            return true;
        }


        #region BZ-78839 2015/08/13 modify start

        /// <summary>
        /// 運用ポリシーのファイルのダウンロードができているか確認する
        /// </summary>
        /// <returns>ダウンロードが成功している場合true</returns>
        public static bool IsDownloadedManagePolicyFile()
        {
            // A zero policy id or an empty version means policy info was never received.
            if (0 == BlibDataManger.PolicyId || string.IsNullOrEmpty(BlibDataManger.PolicyVersion))
            {
                NcLogger.Warning(MethodInfo.GetCurrentMethod(), "IsDownloadedManagePolicyFile() 運用ポリシー情報が取得されていない。");
                return false;
            }

            // The policy file matching that id and version must exist.
            bool exist = MPFileControl.IsExistManagePolicyFile(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);
            if (false == exist)
            {
                NcLogger.Warning(MethodInfo.GetCurrentMethod(), "IsDownloadedManagePolicyFile() 運用ポリシー情報に該当するファイルが存在しない。");
                return false;
            }

            // 運用ポリシー辞書のダウンロードが成功しているか
            if (!MPFileControl.IsExistManagePolicyDicFile())
            {
                // The policy dictionary file must also exist.
                NcLogger.Warning(MethodInfo.GetCurrentMethod(), "IsDownloadedManagePolicyFile() 運用ポリシー辞書に該当するファイルが存在しない。");
                return false;
            }

            return true;
        }
        #endregion


        /// <summary>
        /// ウイルスチェック実行
        /// </summary>
        /// <param name="target"></param>
        private static void ExecuteSecurityCheck(string target)
        {
            // The retry limit comes from policy and stays 0 if reading throws; with 0, the first
            // failure is already at the limit.
            int retryNum = 0;

            try
            {
                retryNum = BzManagePolicy.GetPolicyValueAsInt("SE_CM_SEC_CheckRetryNum");
            }
            catch (Exception)
            {
            }


            bool inssc = false;




            // Passed to the client as 0 or 1, e.g. "/sche /inssc 1".
            inssc = IsEnableOption(BlibDataManger.OptionName.Inssc);



            // スケジュールチェック実行
            int schRet = ExecuteSecClient("/sche" + " /inssc " + Convert.ToInt32(inssc), true, false);
            // 0 counts as success; only then is the slot recorded before the retry counter is
            // reset.
            if (0 == schRet)                        // 成功
            {
                bool bRet = SetExecutedData(target);
                if (true == bRet)
                {
                    // _retryNum is class-level and shared across calls, so the counter carries
                    // over between scheduler ticks.
                    _retryNum = 0;
                    return;
                }
                // A failed save after a successful run counts as a retry, the same as a failed
                // run.
                _retryNum++;
            }
            else
            {  
                _retryNum++;
            }

            // リトライ数超えた場合は、そのスケジュールを実行済みと扱う
            if (_retryNum >= retryNum)
            {
                // With a limit of 3, the first two failures leave the marker unchanged so the same
                // slot is picked again, and the third marks it as executed.
                NcLogger.Error(MethodInfo.GetCurrentMethod(), "ExecuteSecurityCheck() リトライ回数を経過したため、実行済みとして保存。");
                _retryNum = 0;
                // Recording the slot stops CheckSecurityScheduleTime from choosing it again today.
                SetExecutedData(target);
            }
        }

        /// <summary>
        /// 運用ポリシー適用
        /// </summary>
        /// <returns></returns>
        private static int ExecuteApplyPolicy()
        {
            // The policy is applied through ApplyDistributionPolicy, and its response decides the
            // returned code.
            NcResponse resData = ApplyDistributionPolicy();

            if (resData.IsSuccess())
            {
                // 0 means success; otherwise the response's result code is passed on.
                return 0;
            }

            NcLogger.Error(MethodInfo.GetCurrentMethod(), "ExecuteApplyPolicy() 処理の実行に失敗。結果：{0}、内容：{1}", resData.GetResultCode(), resData.GetMessage(""));
            return resData.GetResultCode();
        }

        /// <summary>
        /// 現在時刻が1週間のスケジュール次数指定日時に該当しているかを判定する
        /// </summary>
        /// <param name="dt">現在日時</param>
        /// <returns>該当する場合：true, しない場合：false</returns>
        private static bool CheckSecurityScheduleDayOfWeek(DateTime dt)
        {
            // Only the branch for today's weekday can match; if that day's flag is off, the final
            // else sets false.
            bool isEnableCheck = true;
            MethodBase _log = MethodInfo.GetCurrentMethod();

            //＜曜日指定＞
            if (DayOfWeek.Sunday == dt.DayOfWeek && BlibDataManger.SecurityScheduleXml.SchedulePlan.SunCheck)
            {
                //スケジュール実行 - 日曜日に該当
                NcLogger.Trace(_log, "CheckSecurityScheduleDayOfWeek() スケジュール実行 - 日曜日に該当");
            }
            else if (DayOfWeek.Monday == dt.DayOfWeek && BlibDataManger.SecurityScheduleXml.SchedulePlan.MonCheck)
            {
                //スケジュール実行 - 月曜日に該当
                NcLogger.Trace(_log, "CheckSecurityScheduleDayOfWeek() スケジュール実行 - 月曜日に該当");
            }
            else if (DayOfWeek.Tuesday == dt.DayOfWeek && BlibDataManger.SecurityScheduleXml.SchedulePlan.TueCheck)
            {
                //スケジュール実行 - 火曜日に該当
                NcLogger.Trace(_log, "CheckSecurityScheduleDayOfWeek() スケジュール実行 - 火曜日に該当");
            }
            else if (DayOfWeek.Wednesday == dt.DayOfWeek && BlibDataManger.SecurityScheduleXml.SchedulePlan.WedCheck)
            {
                //スケジュール実行 - 水曜日に該当
                NcLogger.Trace(_log, "CheckSecurityScheduleDayOfWeek() スケジュール実行 - 水曜日に該当");
            }
            else if (DayOfWeek.Thursday == dt.DayOfWeek && BlibDataManger.SecurityScheduleXml.SchedulePlan.ThuCheck)
            {
                //スケジュール実行 - 木曜日に該当
                NcLogger.Trace(_log, "CheckSecurityScheduleDayOfWeek() スケジュール実行 - 木曜日に該当");
            }
            else if (DayOfWeek.Friday == dt.DayOfWeek && BlibDataManger.SecurityScheduleXml.SchedulePlan.FriCheck)
            {
                //スケジュール実行 - 金曜日に該当
                NcLogger.Trace(_log, "CheckSecurityScheduleDayOfWeek() スケジュール実行 - 金曜日に該当");
            }
            else if (DayOfWeek.Saturday == dt.DayOfWeek && BlibDataManger.SecurityScheduleXml.SchedulePlan.SatCheck)
            {
                //スケジュール実行 - 土曜日に該当
                NcLogger.Trace(_log, "CheckSecurityScheduleDayOfWeek() スケジュール実行 - 土曜日に該当");
            }
            else
            {
                // Reached when today's weekday flag is not set.
                isEnableCheck = false;
            }

            return isEnableCheck;
        }
        #endregion


        #region 基盤呼び出し処理 - Foundation call processing

        /// <summary>
        /// ウイルス対策ソフト名称を取得する
        /// </summary>
        /// <returns>ウイルス対策ソフト名称</returns>
        public static string GetVirusSecuritySoftname()
        {
            // Reads VirusName from the client data returned by GetBzClientData(false).
            return ConfigManager.GetBzClientData(false).EnvInfo.VirusName;
        }
        #endregion

        #region ウイルス通知メール制御 - Virus notification mail control
        /// <summary>
        /// 最後にアラートを発行した時間を保存
        /// </summary>
        /// <param name="setTime">保存する時刻</param>
        /// <returns>保存の成否</returns>
        public static bool SetLastVirusAlertDateTime(DateTime setTime)
        {
            bool ret = false;
            MethodBase _log = MethodInfo.GetCurrentMethod();

            try
            {
                // Stored as UTF-16 (Encoding.Unicode) yyyyMMddHHmmss, i.e. 14 characters in 28
                // bytes, unlike the ASCII slots; GetLastVirusAlertDateTime decodes it with the
                // same encoding.
                var result = ConfigManager.GetBzConfig().SC_SetNFWData((int)BzConfig.BzNFWIndex.VirusMailTime, Encoding.Unicode.GetBytes(string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}",
                    setTime.Year, setTime.Month, setTime.Day, setTime.Hour, setTime.Minute, setTime.Second)));

                if (result == 0)
                {
                    ret = true;
                }
                else
                {
                    NcLogger.Error(_log, "SetLastVirusAlertDateTime() ウイルスチェックに関するアラート発行時間を保存する処理に失敗。結果：{0}", result);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(_log, "SetLastVirusAlertDateTime() 処理の実行中に例外が発生。内容：{0}", ex.Message);
            }

            // True only when the slot write returned 0.
            return ret;
        }

        /// <summary>
        /// 最後にアラートを発行した時間を取得
        /// </summary>
        /// <returns>取得したアラート発行時間</returns>
        public static DateTime GetLastVirusAlertDateTime()
        {
            // DateTime.MinValue is returned when there is no usable stored time.
            DateTime retTime = DateTime.MinValue;

            byte[] pdata = new byte[(int)BzConfig.BzNFWDataSize.VirusMailTime];
            try
            {
                // The out parameter replaces the preallocated buffer.
                int result = ConfigManager.GetBzConfig().SC_GetNFWData((int)BzConfig.BzNFWIndex.VirusMailTime, out pdata, (uint)BzConfig.BzNFWDataSize.VirusMailTime);
                if (result == 0 && pdata != null)
                {
                    for (int i = 0; i < pdata.Length; i++)
                    {
                        if (pdata[i] == 0x00) { break; }
                    }
                    // Decodes the whole buffer as UTF-16, matching the encoding used by
                    // SetLastVirusAlertDateTime.
                    string strLastWriteTime = Encoding.Unicode.GetString(pdata);
                    if (!string.IsNullOrEmpty(strLastWriteTime))
                    {
                        // A null provider means the current culture is used; on failure
                        // TryParseExact sets retTime to MinValue.
                        DateTime.TryParseExact(strLastWriteTime, "yyyyMMddHHmmss", null, DateTimeStyles.None, out retTime);
                    }

                }
            }
            catch (Exception ex)
            {
                MethodBase _log = MethodInfo.GetCurrentMethod();
                // Exceptions are logged and MinValue is returned.
                NcLogger.Error(_log, "GetLastVirusAlertDateTime() 処理の実行中に例外が発生。内容：{0}", ex.Message);
            }

            return retTime;
        }
        #endregion

        #region ピークシフト機能制御処理 - Peak shift function control processing

        /// <summary>
        /// 現在の時刻が、ピークシフト設定の適用時刻内であるか
        /// </summary>
        /// <returns>(true=適用時刻内,false=適用時刻外)</returns>
        public static bool IsApplyPeakShift(out uint applyTime, out uint endTime, out bool isBatteryDriven)
        {
            // These are the values on every false return: no times, and battery-driven set to
            // true.
            applyTime = 0;
            endTime = 0;
            isBatteryDriven = true;

            MethodBase _log = MethodInfo.GetCurrentMethod();

            BzClientData client = new BzClientData();

            // Current client data is read straight from config on each call.
            int result = ConfigManager.GetBzConfig().SC_GetClientEnv_Direct(client);

            if (0 != result)
            {
                //---ログ出力
                NcLogger.Error(_log, "MonitoringPkSftSetting() クライアント情報の取得に失敗。ret = {0}", result);
                return false;
            }

            //---現在時刻取得
            DateTime sysdate = System.DateTime.Now;
            // hhmm as an integer, e.g. 14:30 becomes 1430, compared directly with ApplyTime and
            // PeakShiftEndTime.
            uint nowTime = (uint)(sysdate.Hour * 100 + sysdate.Minute);

            //---省電力設定確認処理
            if (client.Power.UsePowerPolicy == 0)
            {
                //---ログ出力
                NcLogger.Trace(_log, "MonitoringPkSftSetting() 省電力設定が無効。");	//ピークシフト機能の停止
                // With power policy off, no window applies.
                return false;
            }

            //---省電力ポリシーリスト取得
            List<BzClientData_PowerPolicy> policyData = new List<BzClientData_PowerPolicy>();
            // Fills policyData by ref; a null list means no policies exist.
            client.Power.Get_PW_PPolicy(ref policyData);
            if (policyData == null)
            {
                //---ログ出力
                NcLogger.Trace(_log, "MonitoringPkSftSetting() 省電力ポリシーが存在しません。");
                return false;
            }

            //---適用時刻内の設定のうち、終了時刻が最も近いものを適用します。
            Dictionary<int, uint> candidates = new Dictionary<int, uint>(); // int=index,uint=lengthTime 
            for (int i = 0; i < policyData.Count; i++)
            {
                // Both bounds are strict, so at exactly the apply or end time no window matches.
                // The stored value is the distance to the end, e.g. end 1700 at 1430 gives 270.
                if ((policyData[i].EnablePeakShift != 0) && ((policyData[i].ApplyTime < nowTime) && (nowTime < policyData[i].PeakShiftEndTime)))
                {
                    // The key is the list index, so the chosen entry can be read back after
                    // selection.
                    candidates.Add(i, policyData[i].PeakShiftEndTime - nowTime);
                }
            }

            // No enabled window contains the current time.
            if (candidates.Count == 0)
            {
                return false;
            }

            int appliedScheduleIdx = 0;
            uint minPeakShiftTime = 0;
            // Picks the smallest distance; 0 serves as a not-yet-set mark, which works because the
            // strict bound keeps every distance above 0. Ties keep the earlier entry.
            foreach (var candidate in candidates)
            {
                if (minPeakShiftTime == 0 || (minPeakShiftTime > candidate.Value))
                {
                    appliedScheduleIdx = candidate.Key;
                    minPeakShiftTime = candidate.Value;
                }
            }

            // Both times come from the chosen entry as hhmm integers.
            applyTime = policyData[appliedScheduleIdx].ApplyTime;
            endTime = policyData[appliedScheduleIdx].PeakShiftEndTime;
            // Battery-driven stays true unless the chosen entry has it set to 0.
            if (policyData[appliedScheduleIdx].EnableBatteryDriven == 0)
            {
                isBatteryDriven = false;
            }

            return true;
        }

        //---- QAログ通知「0009267」対応 - Start
        /// <summary>
        /// エージェント起動時、ピークシフト機能監視処理のためのパラメータを設定する
        /// </summary>
        public static void SetPeakShiftParametor()
        {
            MethodBase _log = MethodInfo.GetCurrentMethod();

            // クライアント情報取得
            BzClientData client = new BzClientData();
            // Read-modify-write of client data in which only IsInstalledPS changes.
            UseBzConfig _bzConfig = ConfigManager.GetBzConfig();
            // On a failed read nothing is written.
            int ret = _bzConfig.SC_GetClientEnv_Direct(client);
            if (0 != ret)
            {
                // エラーログ出力
                NcLogger.Error(_log, "{0} クライアント情報の取得に失敗したため、ピークシフトのインストール状態を設定できない。SC_GetClientEnv_Directの結果：{1}", _log.Name, ret);
                return;
            }

            // データ設定
            client.Power.IsInstalledPS = BlibDataManger.IsInstalledPeakShift ? 1 : 0;

            //client書込 
            ret = _bzConfig.SC_SetClientEnv_Direct(client);
            // A failed write is only logged; the method still goes on to log the installed state.
            if (0 != ret)
            {
                // エラーログ出力
                NcLogger.Error(_log, "{0} クライアント情報の書き込みに失敗したため、ピークシフトのインストール状態を設定できない。", _log.Name);
            }

            // The logged state comes from IsInstalledPkSft, read after the write attempt.
            NcLogger.Information(_log, "{0} ピークシフト機能のインストール状態 = {1}", _log.Name, IsInstalledPkSft() ? 1 : 0);
        }
        //---- QAログ通知「0009267」対応 - End

        #endregion
    }
}
