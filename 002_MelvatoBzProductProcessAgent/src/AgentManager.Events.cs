/*
 * Handles agent requests about the event log, the stored last-checked-URL times and logon
 * notification, and launches the security scan client. Event and URL requests unpack a
 * BdGenericList or BdIntData from the NcRequest, call the matching SC_ method on the object from
 * ConfigManager.GetBzConfig(), and turn its return code into an NcResponse where 0 is success,
 * -100 is missing data and -1000 is an exception. A logon notification is answered at once, while
 * a worker thread sets the power policy flag, records the logon user and session, and may run the
 * logon security schedule. That schedule, and RunBzSecClient after a successful run, work out the
 * next weekday run with NextSecExecuteDateTime and timeRangeCheck from
 * BlibDataManger.SecurityScheduleXml. They keep that time in the REG_VALUE_NEXT_SEC registry
 * value.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Security.Principal;
using System.Reflection;

using Melvato.Common;
using Melvato.Net;
using Melvato.BzProduct.Common;
using Melvato.Util;
using Melvato.Gui;

namespace Melvato.BzProduct.Process.Agent
{
    public partial class AgentManager
    {
        #region イベント共通
        /// <summary>
        /// Adds one event through SC_AddNewEvent from a three-item string list: event type, time
        /// and user. Returns -100 with no data, -45 when the type is not an integer, the SC_ code
        /// when it is not 0, and -1000 on any exception.
        /// </summary>
        internal static NcResponse AddNewEvent(NcRequest req)
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BL]AddNewEvent() Start.");
            if (!req.HasData())
            {
                return new NcResponse(false, -100, "必要なデータが指定されていません。");
            }
            BdGenericList<BdStringData> eventData = new BdGenericList<BdStringData>();
            eventData = (BdGenericList<BdStringData>)req.GetData();
            try { 
                int wEvent = 0;
                // Item 0 must be decimal text: "1002" parses to 1002, while "abc" or an empty
                // string fails and is logged with the raw text.
                if (Int32.TryParse(eventData.ListValue[0].StringValue, out wEvent) == false) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "Type parse error.[{0}]", eventData.ListValue[0].StringValue);
                    return new NcResponse(false, -45);
                }
                // Item 1 is the time and item 2 the user. A list with fewer than three items
                // throws here and ends in the -1000 branch.
                string sTime = eventData.ListValue[1].StringValue;
                string sUser = eventData.ListValue[2].StringValue;

                // 日付の桁数制限はParmExの仕様
                if ( sTime.Length > 14 ) sTime = sTime.Substring(0, 14);
                // IDの桁数制限はParmExの仕様
                if ( sUser.Length > 32 ) sUser =  sUser.Substring(0, 32);

                // The truncation above happens before this call, so a 16-character time is sent as
                // its first 14 characters and a 40-character user as its first 32.
                int iRetCode = ConfigManager.GetBzConfig().SC_AddNewEvent(wEvent, sTime, sUser);
                if (iRetCode == 0)
                {
                    return new NcResponse(true, iRetCode);
                }
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_AddNewEvent() Error.[{0}]", iRetCode);
                return new NcResponse(false, iRetCode);
            }
            catch (Exception err)
            {
                // Any exception is logged in full and reported only as -1000, so the caller cannot
                // tell a parse problem from an SC_ failure here.
                NcLogger.WriteException(err);
                return new NcResponse(false, -1000);
            }
        }

        /// <summary>
        /// Clears the stored events through SC_ClearEvent. A nonzero code is passed back with a
        /// write-failure message, and an exception gives -1000. EventLock and EventUnLock below
        /// follow the same pattern.
        /// </summary>
        internal static NcResponse EventCrear()
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BL]EventCrear() Start.");
            try
            {
                int iRetCode = ConfigManager.GetBzConfig().SC_ClearEvent();
                if (iRetCode == 0)
                {
                    return new NcResponse(true, iRetCode);
                }
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_ClearEvent() Error.[{0}]", iRetCode);
                return new NcResponse(false, iRetCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception err)
            {
                NcLogger.WriteException(err);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// Locks event storage through SC_EventLock. 0 is success, and any other code is returned
        /// unchanged with the write-failure message.
        /// </summary>
        internal static NcResponse EventLock()
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BL]EventLock() Start.");
            try
            {
                int iRetCode = ConfigManager.GetBzConfig().SC_EventLock();
                if (iRetCode == 0)
                {
                    return new NcResponse(true, iRetCode);
                }
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_EventLock() Error.[{0}]", iRetCode);
                return new NcResponse(false, iRetCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception err)
            {
                NcLogger.WriteException(err);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// Unlocks through SC_EventUnlock, the counterpart of EventLock, with the same result
        /// mapping.
        /// </summary>
        internal static NcResponse EventUnLock()
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BL]EventUnLock() Start.");
            try
            {
                int iRetCode = ConfigManager.GetBzConfig().SC_EventUnlock();
                if (iRetCode == 0)
                {
                    return new NcResponse(true, iRetCode);
                }
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_EventUnlock() Error.[{0}]", iRetCode);
                return new NcResponse(false, iRetCode, "ParmExへの書き込み処理に失敗しました。");
            }
            catch (Exception err)
            {
                NcLogger.WriteException(err);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// Returns the two counts filled by SC_GetEventSize as one BdIntIntData. On a nonzero code
        /// the response carries the code and no data.
        /// </summary>
        internal static NcResponse GetEventSize()
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BL]GetEventSize() Start.");
            try
            {
                int iUminfo = 0;
                int iUseInfo = 0;
                int iRetCode = ConfigManager.GetBzConfig().SC_GetEventSize(ref iUminfo, ref iUseInfo);
                if (iRetCode == 0)
                {
                    // iUminfo goes to IntValue1 and iUseInfo goes to IntValue2. Callers must read
                    // them in this order.
                    BdIntIntData size = new BdIntIntData();
                    size.IntValue1 = iUminfo;
                    size.IntValue2 = iUseInfo;
                    return new NcResponse(true, 0, size);
                }
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_GetEventSize() Error.[{0}]", iRetCode);
                return new NcResponse(false, iRetCode);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// Reads the event at a caller-given index with SC_GetEventAt and returns its flag, event
        /// text and time as strings.
        /// </summary>
        internal static NcResponse GetEventAt(NcRequest req)
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BL]GetEventAt() Start.");
            try
            {
                //0<= <未発行のイベント件数>
                BdIntData reqData = new BdIntData();
                if (!req.HasData())
                {
                    return new NcResponse(false, -100, "必要なデータが指定されていません。");
                }

                //0<= <未発行のイベント件数>
                int wIndex = ((BdIntData)req.GetData()).IntValue;

                BzConfig.UseBzConfig parmEx = ConfigManager.GetBzConfig();
                BzConfig.UseBzConfig.USEINFO userInfo = new BzConfig.UseBzConfig.USEINFO();
                // userInfo is filled through the ref argument and is read only when the code is 0.
                int iRetCode = parmEx.SC_GetEventAt(wIndex, ref userInfo);
                if (iRetCode == 0)
                {
                    // The order is flag (nFlg as decimal text), then event, then time. Callers
                    // index the list by these positions.
                    BdGenericList<BdStringData> data = new BdGenericList<BdStringData>();
                    data.Add(new BdStringData(userInfo.nFlg.ToString()));
                    data.Add(new BdStringData(userInfo.wcEvent));
                    data.Add(new BdStringData(userInfo.wcTime));

                    return new NcResponse(true, 0, data);
                }
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_GetEventAt() Error.[{0}]", iRetCode);
                return new NcResponse(false, iRetCode);
            }
            catch (Exception err)
            {
                NcLogger.WriteException(err);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }
        #endregion
        #region 未了URL

        /// <summary>
        /// 最終確認URLの情報を、ParmExの所定の領域に保存する。
        /// </summary>
        /// <param name="req">リクエスト</param>
        /// <returns>保存した結果</returns>
        internal static NcResponse SaveLastURLInfo(NcRequest req)
        {
            // The method is captured once so every log line below names this method.
            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            if (!req.HasData())
            {
                return new NcResponse(false, -100, "必要なデータが指定されていません。");
            }

            // Item 0 is the last update time and item 1 is the last connect time.
            BdGenericList<BdStringData> bdata = (BdGenericList<BdStringData>)req.GetData();
            string lastUpdateTime = bdata[0].StringValue;
            string lastConnectTime = bdata[1].StringValue;

            int retCode = 0;

            BzConfig.UseBzConfig parmEx = ConfigManager.GetBzConfig();
            try
            {
                // The string is stored as ASCII bytes in NFW area 220. GetLastURLInfo reads it
                // back from the same area.
                retCode = parmEx.SC_SetNFWData(220, System.Text.Encoding.ASCII.GetBytes(lastUpdateTime));
                if (retCode == 0)
                {
                    NcLogger.Information(method, "SaveLastURLInfo() 最終確認URLの更新日時を{0}として保存。",
                        lastUpdateTime);
                }
                else
                {
                    NcLogger.Error(method, "SaveLastURLInfo() 最終確認URLの更新日時を保存する処理に失敗。結果：{0}", retCode);
                    return new NcResponse(false, retCode);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000);
            }

            try
            {
                // This write runs only after the first one succeeded. If it fails, the update time
                // already written at 220 stays in place.
                retCode = parmEx.SC_SetNFWData(250, System.Text.Encoding.ASCII.GetBytes(lastConnectTime));
                if (retCode == 0)
                {
                    NcLogger.Information(method, "SaveLastURLInfo() 最終確認URLの訪問日時を{0}として保存。",
                        lastConnectTime);
                }
                else
                {
                    NcLogger.Error(method, "SaveLastURLInfo() 最終確認URLの訪問日時を保存する処理に失敗。結果：{0}", retCode);
                    return new NcResponse(false, retCode);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000);
            }

            // Success is reported only when both areas were written.
            return new NcResponse(true, 0);
        }

        /// <summary>
        /// 最終確認URLの情報を、ParmExの所定の領域から取得する。
        /// </summary>
        /// <returns>取得した情報を・BdGenericList<BdStringData>にして返す
        internal static NcResponse GetLastURLInfo()
        {
            // 【ここから】最終確認URLの更新日時
            byte[] timeData = null;
            // Reads area 220 with 28 passed as the size argument. A nonzero code or a null buffer
            // returns that code with no data.
            int retCode = ConfigManager.GetBzConfig().SC_GetNFWData(220, out timeData, 28);
            if ((retCode != 0) || (timeData == null))
            {
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(),
                    "GetLastURLInfo() ParmExから最終確認URLの更新日時を取得する処理に失敗。結果：{0}",
                    retCode);
                return new NcResponse(false, retCode);
            }

            int clen = 0;
            string lastUpdateTime = string.Empty;
            if (timeData != null)
            {
                // The text ends at the first 0x00 byte. For example, the bytes of "ABC" followed
                // by zeros give clen 3.
                for (int i = 0; i < timeData.Length; i++)
                {
                    if (timeData[i] == 0x00)
                    {
                        clen = i;
                        break;
                    }
                }
                // Bytes are decoded as ASCII to mirror how SaveLastURLInfo encoded them.
                lastUpdateTime = System.Text.Encoding.ASCII.GetString(timeData, 0, clen);
                if (string.IsNullOrEmpty(lastUpdateTime))
                {
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                        "GetLastURLInfo() ParmExから取得した最終確認URLの更新日時がnullのため、空として扱う。");
                }
            }
            else
            {
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                    "GetLastURLInfo() ParmExから取得した最終確認URLの更新日時がnullのため、空として扱う。");
            }

            // 【ここから】最終確認URLの接続確認日時。

            timeData = null;
            // These are the same steps for area 250, which holds the connect time written by
            // SaveLastURLInfo.
            retCode = ConfigManager.GetBzConfig().SC_GetNFWData(250, out timeData, 28);
            if ((retCode != 0) || (timeData == null))
            {
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(),
                    "GetLastURLInfo() ParmExから最終確認URLの訪問日時を取得する処理に失敗。結果：{0}",
                    retCode);
                return new NcResponse(false, retCode);
            }

            clen = 0;

            string lastConnectTime = string.Empty;

            if (timeData != null)
            {
                for (int i = 0; i < timeData.Length; i++)
                {
                    if (timeData[i] == 0x00)
                    {
                        clen = i;
                        break;
                    }
                }
                lastConnectTime = System.Text.Encoding.ASCII.GetString(timeData, 0, clen);
                if (string.IsNullOrEmpty(lastConnectTime))
                {
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                        "GetLastURLInfo() ParmExから取得した最終確認URLの訪問日時がnullのため、空として扱う。");
                }
            }
            else
            {
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                    "GetLastURLInfo() ParmExから取得した最終確認URLの訪問日時がnullのため、空として扱う。");
            }
                  
            // The order matches SaveLastURLInfo's input, update time then connect time, so this
            // list has the same layout that SaveLastURLInfo takes.
            BdGenericList<BdStringData> bdata = new BdGenericList<BdStringData>();
            bdata.Add(new BdStringData(lastUpdateTime));
            bdata.Add(new BdStringData(lastConnectTime));

            return new NcResponse(true, 0, bdata);
        }
        #endregion
        #region ログオンイベント

        /// <summary>
        /// ログオンイベントの通知、ログオンイベントの登録を行う処理。
        /// </summary>
        /// <param name="req">リクエスト</param>
        /// <returns>リクエスト結果</returns>
        internal static NcResponse NotifyLogonEvent(NcRequest req)
        {
            // Answers a logon notification at once and leaves the work to a background thread.
            // Success here only means the thread was started, not that the registration worked.
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "NotifyLogonEvent() 処理を開始。");
            try
            {
                // This thread starts before the data check, so it runs even when the request is
                // rejected with -100.
                NcManager.RunThread("CheckMoveFileExFailureThread", CheckMoveFileExFailureThread);

                if (!req.HasData())
                {
                    return new NcResponse(false, -100, "必要なデータが指定されていません。");
                }

                // Expected items are 0 the logon time, 1 the user name and 2 the session id as
                // text. They are read only in the worker thread.
                BdGenericList<BdStringData> reqEvents = (BdGenericList<BdStringData>)req.GetData();

                NcManager.RunThread("NotifyLogonEventThread", NotifyLogonEventThread, reqEvents);

                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// ログオンイベントを通知する処理。
        /// </summary>
        /// <param name="param">ログオンイベントの情報を（BdGenericList<BdStringData>）で渡す。
        private static void NotifyLogonEventThread(object data)
        {
            // Worker for NotifyLogonEvent. It sets the power policy flag, registers event 1002
            // (the RUA-1102 message text followed by the user name) when UIC is on and the agent
            // is not standalone, records the user and session, and runs the logon security
            // schedule when SEC is on.
            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "NotifyLogonEventThread() 処理を開始。");
            BdGenericList<BdStringData> reqEvents = (BdGenericList<BdStringData>)data;

            try
            {
                // A failure is only logged, so the event registration and user recording below
                // still run.
                int ret = ConfigManager.GetBzConfig().SC_SetPowerPolicyFlg((byte)1);
                if (ret == 0)
                {
                    NcLogger.Information(method, "NotifyLogonEventThread() SC_SetPowerPolicyFlgの処理に成功。");
                }
                else
                {
                    NcLogger.Error(method, "NotifyLogonEventThread() SC_SetPowerPolicyFlg()の処理に失敗。結果：{0}",
                        ret);
                }

                // ログオンイベント登録
                if (BzEnvironment.UseFunctional("UIC")
                    && !IsStandAlone())
                {
                    // ログオンイベント登録
                    if (AddNewEvent(1002, reqEvents[0].StringValue,
                        string.Format("{0}{1}", NcMessage.GetMessage("RUA-1102"), reqEvents[1].StringValue)) == true)
                    {
                        NcLogger.Trace(method, "NotifyLogonEventThread() ログオンイベントの登録処理に成功しました。");
                    }
                    else
                    {
                        NcLogger.Error(method, "NotifyLogonEventThread() ログオンイベントの登録処理に失敗しました。");
                    }
                }

                // Item 1, the user name, becomes the current logon user before the session is
                // recorded.
                BlibDataManger.LogonUserName = reqEvents[1].StringValue;

                // uint.Parse throws on text that is not a non-negative number. That skips
                // AddLogonUser and the schedule and lands in the catch below.
                uint sessionId = uint.Parse(reqEvents[2].StringValue);
                BlibDataManger.AddLogonUser(sessionId, reqEvents[1].StringValue);
                NcLogger.Information(method, "NotifyLogonEventThread() sessionId:{0} ユーザ：{1}", sessionId, reqEvents[1].StringValue);

                // ログオンのみ+再診断の場合のみ ログオンイベント時のスケジュールが有効の場合
                if (BzEnvironment.UseFunctional("SEC"))
                {
                    // This call can sleep for the schedule's wait time. Running it on this worker
                    // keeps the reply to the caller from waiting.
                    NcLogger.Trace(method, "NotifyLogonEventThread() ExecuteLogonSecScheduleの処理を実行。");
                    ExecuteLogonSecSchedule(sessionId);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with their message only and not rethrown, because nothing
                // waits on this thread.
                NcLogger.Error(method, "NotifyLogonEventThread() 処理の実行中に例外が発生。内容：{0}", ex.Message);
            }
        }

        /// <summary>
        /// ログオン時のセキュリティスケジュールが有効の場合はスケジュール実行する処理。
        /// </summary>
        /// <returns>リクエスト結果</returns>
        private static void ExecuteLogonSecSchedule(uint sessionID)
        {
            // Decides whether this logon should start a scheduled security scan. If so, it waits
            // ScheduleWait.WaitTime seconds and launches the client for the given session without
            // waiting for it. A scan runs when wait mode is active, or when the weekday plan with
            // logon recheck is set and the stored next run time has already passed.
            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            // b_exec starts false and is set true only by the weekday-with-recheck branch.
            bool b_exec = false;

            NcLogger.Debug(method, "ExecuteLogonSecSchedule() Active {0}", BlibDataManger.SecurityScheduleXml.ScheduleWait.Active.ToString());
            NcLogger.Debug(method, "ExecuteLogonSecSchedule() Week {0}", BlibDataManger.SecurityScheduleXml.SchedulePlan.ScheduleCategory.ToString());
            NcLogger.Debug(method, "ScheduleWeekLogonRecheck() Active {0}", BlibDataManger.SecurityScheduleXml.ScheduleWeekLogonRecheck.Active.ToString());
            // This is the weekday plan with logon recheck. The stored next time is only compared
            // with now and is not rewritten here. RunBzSecClient rewrites it after a successful
            // launch.
            if(BlibDataManger.SecurityScheduleXml != null
                && !BlibDataManger.SecurityScheduleXml.ScheduleWait.Active
                && BlibDataManger.SecurityScheduleXml.SchedulePlan.ScheduleCategory == 0
                && BlibDataManger.SecurityScheduleXml.ScheduleWeekLogonRecheck.Active)
            {
                // 曜日指定且つ起動時の再診断（ログオンのみ）が有効の場合
                DateTime next = new DateTime(9999, 12, 31);
                // now is captured once, so the comparison below uses the time at the start of the
                // check.
                DateTime d_now = DateTime.Now;
                // 起動時実行の有無の設定を判定
                // レジストリから曜日指定の起動時実行もやるか読込む
                try
                {
                    // If reading or parsing throws, the exception is swallowed and b_exec stays
                    // false, so no scan runs. The text was written with DateTime.ToString and is
                    // read with DateTime.Parse, both in the current culture.
                    next = DateTime.Parse(RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, REG_VALUE_NEXT_SEC));
                    b_exec = true;
                    NcLogger.Information(method, "ExecuteLogonSecSchedule() 起動時（曜日指定）のセキュリティ診断の次回実行予定は{0}", next.ToString());
                }
                catch (Exception)
                {
                }
                // 曜日指定で起動時実行する設定なら
                if(b_exec != false)
                {
                    // 次の実行予定時間を過ぎていたら？
                    if(d_now.CompareTo(next) > 0)
                    {
                        // Only a stored time strictly earlier than now triggers a scan. For
                        // example, with a stored 09:00, now 09:05 runs, while now 08:55 or exactly
                        // 09:00 does not.
                        b_exec = true;
                    }
                    else
                    {
                        b_exec = false;
                    }
                }
                // 次回実行予定時刻を記録してるのでクリアしない
            }
            else if(BlibDataManger.SecurityScheduleXml != null
                && !BlibDataManger.SecurityScheduleXml.ScheduleWait.Active
                && BlibDataManger.SecurityScheduleXml.SchedulePlan.ScheduleCategory == 0
                && !BlibDataManger.SecurityScheduleXml.ScheduleWeekLogonRecheck.Active)
            {
                // 曜日指定且つ起動時の再診断（ログオンのみ）が無効の場合
                // レジストリから次回実行予定時刻を更新
                DateTime next = NextSecExecuteDateTime();
                // This is the weekday plan without logon recheck. No scan is triggered, but the
                // next run time is recomputed and stored so the registry value follows the current
                // plan.
                RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey,
                    REG_VALUE_NEXT_SEC, next.ToString());
            }
            // Wait mode runs a scan on every logon, whatever the weekday result. b_exec is true
            // only when SecurityScheduleXml is non-null, so the schedule read below always has a
            // loaded object.
            if (b_exec || ((BlibDataManger.SecurityScheduleXml != null) && BlibDataManger.SecurityScheduleXml.ScheduleWait.Active))
            {
                // タイマーの値を取得
                int timeWait = BlibDataManger.SecurityScheduleXml.ScheduleWait.WaitTime;

                // WaitTime is in seconds and is multiplied by 1000 for Sleep. The sleep blocks the
                // logon worker thread, not the request that started it.
                NcLogger.Information(method, "ExecuteLogonSecSchedule() ログオン時のセキュリティチェック。{0}秒待ちます。",
                    timeWait);
                // タイマーの値分だけスリープする。
                System.Threading.Thread.Sleep(timeWait * 1000);

                bool isInssc = false;
                // パラメータにインスコ実行の判定を渡す
                isInssc = IsEnableOption(BlibDataManger.OptionName.Inssc);

                int retCode = 0;
                // For session 2 with the Inssc option on, this builds "/sche /sessionID 2 /inssc
                // 1". The client starts without waiting and without applying policy. Any result of
                // 0 or more, including the 0 returned for an already running client, counts as
                // success.
                if ((retCode = ExecuteSecClient(string.Format("/sche /sessionID {0} /inssc {1}", sessionID, Convert.ToInt32(isInssc)),
                    false, false)) >= 0)
                {
                    NcLogger.Trace(method, "ExecuteLogonSecSchedule() ログオン時のセキュリティチェックに成功。");
                }
                else
                {
                    NcLogger.Error(method, "ExecuteLogonSecSchedule() ログオン時のセキュリティチェックに失敗。結果：{0}", retCode);
                }
            }
            else
            {
                NcLogger.Trace(method, "ExecuteLogonSecSchedule() ログオン時のセキュリティチェックが設定されていないため、何もしない。");
            }
        }
        /// <summary>
        /// セキュリティ診断の次回予約時間を返す
        /// </summary>
        /// <returns>次回予約時間</returns>
        internal static DateTime NextSecExecuteDateTime()
        {
            // Computes the next scheduled scan time from SecurityScheduleXml. For the weekday plan
            // it is the next checked day with a slot still ahead; for the daily plan it is today
            // or tomorrow. When wait mode is on or the schedule is disabled, it returns
            // DateTime(1,1,1).
            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "NextSecExecuteDateTime() start");

            DateTime next = new DateTime(1, 1, 1, 0, 0, 0);
            DateTime now = DateTime.Now;

            // Indexes 0 to 6 follow DayOfWeek with Sunday first, so weekFlag[(int)now.DayOfWeek]
            // is today.
            bool[] weekFlag = { BlibDataManger.SecurityScheduleXml.SchedulePlan.SunCheck,
                                    BlibDataManger.SecurityScheduleXml.SchedulePlan.MonCheck,
                                    BlibDataManger.SecurityScheduleXml.SchedulePlan.TueCheck,
                                    BlibDataManger.SecurityScheduleXml.SchedulePlan.WedCheck,
                                    BlibDataManger.SecurityScheduleXml.SchedulePlan.ThuCheck,
                                    BlibDataManger.SecurityScheduleXml.SchedulePlan.FriCheck,
                                    BlibDataManger.SecurityScheduleXml.SchedulePlan.SatCheck };

            if (!BlibDataManger.SecurityScheduleXml.ScheduleWait.Active
                && BlibDataManger.SecurityScheduleXml.ScheduleEnable.Active)
            {
                if (BlibDataManger.SecurityScheduleXml.SchedulePlan.ScheduleCategory == 0)
                {
                    // 曜日指定
                    NcLogger.Debug(method, "NextSecExecuteDateTime() 曜日指定");

                    int hour;
                    int min;
                    int hour1st;
                    int min1st;
                    // ret 0 means hour:min is a slot still ahead today. ret -1 means every slot
                    // has passed and hour:min is the earliest slot. hour1st:min1st is the earliest
                    // slot in both cases.
                    int ret = timeRangeCheck(now, out hour, out min, out hour1st, out min1st);
                    NcLogger.Debug(method, "NextSecExecuteDateTime() timeRangeCheck {0} {1} {2}:{3}, {4}:{5}",
                        ret, now.ToString(), hour.ToString(), min.ToString(), hour1st.ToString(), min1st.ToString());
                    int week = (int)now.DayOfWeek;

                    int idx = -1;
                    int of;
                    // Walks forward from today and wraps from Saturday (6) to Sunday (0). of
                    // counts days ahead and stops at the first usable checked day.
                    for (of = 0; of < weekFlag.Length; of++)
                    {
                        NcLogger.Debug(method, "NextSecExecuteDateTime() week {0},{1},{2}", week.ToString(), idx.ToString(), of.ToString());

                        if (weekFlag[week])
                        {
                            idx = week;
                            // On the first pass (of 0), today counts only if a slot is still ahead
                            // (ret 0). Otherwise the search moves on. If no later day is checked,
                            // or no day at all, the loop ends with of 7, which gives the earliest
                            // slot one week from today.
                            if ((of != 0) || (0 <= ret))
                            {
                                break;
                            }
                        }
                        week++;
                        if (weekFlag.Length <= week)
                        {
                            week = 0;
                        }
                    }
                    NcLogger.Debug(method, "NextSecExecuteDateTime() timeRangeCheck ret:{0}  {1},{2},{3}", next.ToString(), week.ToString(), idx.ToString(), of.ToString());
                    // For example, on a Wednesday at 15:00 with slots 09:00 and 13:00 and only
                    // Friday checked, ret is -1. The loop passes Wednesday and Thursday and stops
                    // at Friday with of 2, so next is today 09:00 plus 2 days, Friday 09:00.
                    if (0 < of)
                    {
                        next = new DateTime(now.Year, now.Month, now.Day, hour1st, min1st, 0);
                        next = next + new TimeSpan(of, 0, 0, 0);
                    }
                    else
                    {
                        // With of 0, today is checked and hour:min is the next slot still ahead.
                        // For example, with Wednesday checked, now 10:00 and slots 09:00 and
                        // 13:00, the result is today 13:00.
                        next = new DateTime(now.Year, now.Month, now.Day, hour, min, 0);
                    }
                }
                else
                {
                    // 毎日実行
                    NcLogger.Debug(method, "NextSecExecuteDateTime() 毎日実行");
                    int hour;
                    int min;
                    int hour1st;
                    int min1st;
                    int ret = timeRangeCheck(now, out hour, out min, out hour1st, out min1st);
                    NcLogger.Debug(method, "NextSecExecuteDateTime() day {0} {1} {2}:{3}, {4}:{5}", ret, now.ToString(), hour.ToString(), min.ToString(), hour1st.ToString(), min1st.ToString());
                    // ret below 0 means every slot today has passed, so the run moves to tomorrow
                    // at the earliest slot. For example, with slots 08:00 and 20:00, now 22:00
                    // gives tomorrow 08:00, while now 10:00 gives today 20:00.
                    if (ret < 0)
                    {
                        next = new DateTime(now.Year, now.Month, now.Day, hour1st, min1st, 0);
                        NcLogger.Debug(method, "NextSecExecuteDateTime() day ret:{0}", next.ToString());
                        next = next + new TimeSpan(1, 0, 0, 0);
                    }
                    else
                    {
                        next = new DateTime(now.Year, now.Month, now.Day, hour, min, 0);
                        NcLogger.Debug(method, "NextSecExecuteDateTime() day ret:{0}", next.ToString());
                    }

                }
            }
            NcLogger.Trace(method, "NextSecExecuteDateTime() end {0}", next.ToString());
            return next;
        }

        /// <summary>
        /// Collects the active ScheduleTime1, ScheduleTime2 and ScheduleTime3 slots and sorts them
        /// by time of day. It then reports the first slot strictly later than now in hour and
        /// minute, returning 0, or the earliest slot when none is left today, returning -1. hour1st
        /// and minute1st are set to the earliest slot either way.
        /// </summary>
        private static int timeRangeCheck(DateTime now, out int hour, out int minute, out int hour1st, out int minute1st)
        {
            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "timeRangeCheck() start");

            int flg = -1;

            bool[] tf = new bool[3];
            tf[0] = BlibDataManger.SecurityScheduleXml.ScheduleTime1.Active;
            tf[1] = BlibDataManger.SecurityScheduleXml.ScheduleTime2.Active;
            tf[2] = BlibDataManger.SecurityScheduleXml.ScheduleTime3.Active;
            int[] hours1 = new int[3];
            int[] mines1 = new int[3];
            int count = 0;
            // Active slots are packed to the front in the order 1, 2, 3, so indexes below count
            // hold real times. With no active slot, count is 0, every output ends as 0 and -1 is
            // returned.
            if (tf[0])
            {
                hours1[count] = BlibDataManger.SecurityScheduleXml.ScheduleTime1.Hour;
                mines1[count] = BlibDataManger.SecurityScheduleXml.ScheduleTime1.Min;
                count++;
            }
            if (tf[1])
            {
                hours1[count] = BlibDataManger.SecurityScheduleXml.ScheduleTime2.Hour;
                mines1[count] = BlibDataManger.SecurityScheduleXml.ScheduleTime2.Min;
                count++;
            }
            if (tf[2])
            {
                hours1[count] = BlibDataManger.SecurityScheduleXml.ScheduleTime3.Hour;
                mines1[count] = BlibDataManger.SecurityScheduleXml.ScheduleTime3.Min;
                count++;
            }
            // This is a bubble sort of the first count entries by hour, then minute. It moves
            // hours1 and mines1 together so each pair stays matched; for example, 13:00, 09:30,
            // 09:10 becomes 09:10, 09:30, 13:00. Unused trailing entries stay 0 and are not
            // touched.
            for (int num = count - 1; 0 <= num; num--)
            {
                for (int n = 0; n < num; n++)
                {
                    if (((hours1[n + 1] < hours1[n])
                        || ((hours1[n + 1] == hours1[n]) && (mines1[n + 1] < mines1[n])))
                        )
                    {
                        int w = hours1[n];
                        int q = mines1[n];
                        hours1[n] = hours1[n + 1];
                        mines1[n] = mines1[n + 1];
                        hours1[n + 1] = w;
                        mines1[n + 1] = q;
                    }
                }
            }

            // 表示
            NcLogger.Debug(method, "timeRangeCheck() 1:{0}:{1}", hours1[0].ToString(), mines1[0].ToString());
            NcLogger.Debug(method, "timeRangeCheck() 2:{0}:{1}", hours1[1].ToString(), mines1[1].ToString());
            NcLogger.Debug(method, "timeRangeCheck() 3:{0}:{1}", hours1[2].ToString(), mines1[2].ToString());

            // The earliest slot is taken from the sorted front entry before the search below.
            hour1st = hours1[0];
            minute1st = mines1[0];
            hour = minute = -1;
            // A slot counts only if it is strictly later than now, so at exactly 13:00 the 13:00
            // slot is passed over. Seconds are ignored.
            for (int i = 0; i < count; i++)
            {
                if ((now.Hour < hours1[i])
                    || ((now.Hour == hours1[i])
                    && (now.Minute < mines1[i]))
                    )
                {
                    hour = hours1[i];
                    minute = mines1[i];
                    flg = 0;
                    break;
                }
            }
            // When no slot is left today, hour and minute fall back to the earliest slot, which
            // callers place on a later day.
            if (flg < 0)
            {
                hour = hours1[0];
                minute = mines1[0];
            }
            NcLogger.Debug(method, "timeRangeCheck() ret:{0}:{1}", hour.ToString(), minute.ToString());
            NcLogger.Trace(method, "timeRangeCheck() end");

            // 0 means a slot remains today and -1 means the day is used up. Both
            // NextSecExecuteDateTime branches rely on this sign.
            return flg;

        }
        #endregion
        #region セキュリティ診断実行
        /// <summary>
        /// ポリシー適用状態を考慮しBzSecClientを呼び出す。
        /// </summary>
        /// <param name="args">BzSecClientに指定するコマンドオプション文字列。</param>
        /// <param name="isWait">BzSecClientの終了を待つ場合には true
        /// 待たない場合には false</param>
        /// <returns>操作結果
        /// 
        /// [Operation]
        ///   1. "BzSecClient"という名前が付いたプロセスの存在をチェック
        ///     a. 存在している場合には、既に実行しているものとして、何もしない。
        ///   2. isApplyPolicy が true なら、ポリシー適用を実行。
        ///   3. BzSecClient.exe を実行
        /// </remarks>
        public static int ExecuteSecClient(string args, bool isWait, bool isApplyPolicy)
        {
            // Starts BzSecClient unless a process of that name is already running, in which case
            // it returns 0 and does nothing else. Otherwise it optionally applies policy, runs
            // RunScDownload and returns RunBzSecClient's result.
            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "ExecuteSecClient() 処理を開始。");

            // The name comparison ignores case. Callers cannot tell this 0 from a successful
            // start.
            if (ProcessUtil.IsExists("BzSecClient", StringComparison.OrdinalIgnoreCase))
            {
                NcLogger.Information(method, "ExecuteSecClient() BzSecClientは既に実行されているため、実行しない。");
                return 0;
            }

            int ret = 0;

            // ポリシー適用
            if (isApplyPolicy)
            {
                NcLogger.Trace(method, "ExecuteSecClient() ポリシー適用が有効のため、適用処理を実行する。");
                // A negative policy result is only logged. The download and the client launch
                // still go ahead.
                ret = ExecuteApplyPolicy();
                if (ret < 0)
                {
                    NcLogger.Error(method, "ExecuteSecClient() ポリシー適用処理でエラーが発生。結果：{0}", ret);
                }
            }
            else
            {
                NcLogger.Trace(method, "ExecuteSecClient() ポリシー適用が無効のため、適用処理は実行しない。");
            }

            // The download step runs before the launch, and RunBzSecClient then checks the
            // management policy file before starting the client.
            RunScDownload();

            return RunBzSecClient(args, isWait);
        }

        /// <summary>
        /// BzSecClient.exeの実行を行う。
        /// </summary>
        /// <param name="args">コマンド引数</param>
        /// <param name="isWait">BzSecClientの終了を待つ場合は true
        /// 待たない場合は false</param>
        /// <returns>実行結果</returns>
        private static int RunBzSecClient(string args, bool isWait)
        {
            // Launches BzSecClient.exe at below-normal priority once the management policy file
            // has been downloaded. On success it refreshes the stored next weekday run time.
            int ret = 0;
            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Information(method, "RunBzSecClient() 処理を開始。args = {0}、isWait = {1}", args, isWait);

            // -450 means the policy file check failed, and nothing is launched.
            if (!IsDownloadedManagePolicyFile())
            {
                return -450;
            }
            // BzSecClient.exeの実行
            ret = ProcessUtil.RunWindowProgram
                 (NcEnvironment.MakeProgramFilePath("BzSecClient.exe"), args, isWait, ProcessPriorityClass.BelowNormal);

            // The meaning of ret depends on isWait. When waiting, 0 is success; when not waiting,
            // a positive value is success.
            if (isWait)
            // 実行結果を表示
            {
                if (ret == 0)
                {

                    NcLogger.Information(method, "RunBzSecClient() RunWindowProgram()によるBzSecClient.exeの実行に成功。結果：{0}", ret);
                    // レジストリから次回実行予定時刻を更新
                    if (BlibDataManger.SecurityScheduleXml != null
                        && !BlibDataManger.SecurityScheduleXml.ScheduleWait.Active
                        && BlibDataManger.SecurityScheduleXml.SchedulePlan.ScheduleCategory == 0)
                    {
                        // After a successful run under the weekday plan without wait mode, the
                        // next run time is recomputed from now. ExecuteLogonSecSchedule then does
                        // not fire again until that time passes.
                        DateTime next = NextSecExecuteDateTime();
                        RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey,
                            REG_VALUE_NEXT_SEC, next.ToString());
                    }
                }
                else
                {
                    NcLogger.Error(method, "RunBzSecClient() RunWindowProgram()によるBzSecClient.exeの実行に失敗。結果：{0}", ret);
                }
            }
            else
            {
                if (ret > 0)
                {
                    NcLogger.Information(method, "RunBzSecClient() RunWindowProgram()によるBzSecClient.exeの実行に成功。結果：{0}", ret);
                    // A positive result is changed to 0 so callers such as ExecuteLogonSecSchedule
                    // see the same success value in both modes. A result of 0 or below is returned
                    // unchanged and logged as a failure.
                    ret = 0;
                    // レジストリから次回実行予定時刻を更新
                    if (BlibDataManger.SecurityScheduleXml != null
                        && !BlibDataManger.SecurityScheduleXml.ScheduleWait.Active
                        && BlibDataManger.SecurityScheduleXml.SchedulePlan.ScheduleCategory == 0)
                    {
                        DateTime next = NextSecExecuteDateTime();
                        RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey,
                            REG_VALUE_NEXT_SEC, next.ToString());
                    }
                }
                else
                {
                    NcLogger.Error(method, "RunBzSecClient() RunWindowProgram()によるBzSecClient.exeの実行に失敗。結果：{0}", ret);
                }
            }

            // In wait mode the value from RunWindowProgram is returned as is, whether 0 or not.
            return ret;
        }
        #endregion
    }
}
