/*
 * Reports this machine's state to the management server and acts on what the server returns. Every
 * public NotifyMachineStateInformation overload ends in the (bool, string) form. That form takes
 * reportServerMonitor, runs NotifyMachineStateInformationBody under lockServerOperation, and then
 * may start a one-time notice thread once the tenant has ended. The body follows a fixed order: an
 * initial-configuration check when no device ID is stored, periodic activation, option, ITR and
 * cooperation updates, fetching function state and applying it, and finally building and sending
 * the OS state report. Its finally block always disables keep-alive and resets retry parameters.
 * NotifyServerResult, notifyCount and latestActivationDate are static and carry over from one
 * report to the next.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.QuickUpdate;
using Melvato.BzProduct.Functional.ServerInterface.Auth;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Util;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.ServerInterface;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Management;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

namespace Melvato.BzProduct.Process.Agent
{
    public static partial class NotifyServerManager
    {
        public static int ScheduleID_WinUp { get; set; }

        private static ReaderWriterLock deleteObj = new ReaderWriterLock();
        private static ReaderWriterLock lockObj = new ReaderWriterLock();
        private static string INF_KEY_CACHEDLOGONSCOUNT = "MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\CachedLogonsCount=1,";
        private const string LOCK_DAT = "LockData\\Lock.dat";
        private const string LOCK_CSV = "LockData\\Lock.csv";
        private const string LOCK_INF = "LockData\\lock.inf";
        private const string EXPORT_INF = "LockData\\export.inf";
        private const string EXPORTBK_INF = "LockData\\exportbk.inf";
        private const string LOCK_DAT_FORMAT = "0,0,,,0,0,,,0,0,,,,,,";
        private const string DELETE_RESULT_CSV = "LockData\\DeleteResult_{0}.csv";
        private const string DELETE_RESULT_FORMAT = "yyyyMMddHHmmss";

        private const string CANCEL_MSG = "WUD-0582";
        private const byte STATUS_END_CANCEL = 19;
        private const int CANCEL = 3;
        private const int ERROR = 2;
        /// <summary>
        /// 実行モード
        /// </summary>
        private const string RUN_MODE = "RunMode";

        /// <summary>
        /// サーバ通信のロック
        /// </summary>
        private static object lockServerOperation = new object();

        /// <summary>
        /// サーバ通信でも、平行に処理させたいスレッド用のロック
        /// </summary>
        private static object reportServerMonitor = new object();
        

        /// <summary>
        /// 電源ON
        /// </summary>
        private const string POWER_ON = "3110";
        /// <summary>
        /// 電源OFF
        /// </summary>
        private const string POWER_OFF = "3115";
        /// <summary>
        /// 再起動
        /// </summary>
        private const string REBOOT = "3120";
        /// <summary>
        /// スタンバイ
        /// </summary>
        private const string STANDY = "3125";
        /// <summary>
        /// vPro
        /// </summary>
        private const string VPRO = "3130";
        /// <summary>
        /// ログオン通知
        /// </summary>
        private const string LOGON = "3135";
        /// <summary>
        /// ログオフ通知
        /// </summary>
        private const string LOGOFF = "3140";
        /// <summary>
        /// メッセージ送信
        /// </summary>
        private const string MESSAGE = "3145";
        /// <summary>
        /// コマンド指示
        /// </summary>
        private const string COMMAND = "3150";
        /// <summary>
        /// クイック情報取得
        /// </summary>
        private const string QUPCMD = "3210";
        /// <summary>
        /// ファイル操作ログトレース(機能ステータス)
        /// </summary>
        private static string FileOperationLogStatus = null;
        /// <summary>
        /// ファイル操作トレーサー(ドライバのステータス)
        /// </summary>
        private static string fileOpeLogDriverStatus = int.MaxValue.ToString();

        ///<summary>
        ///追加オプション機能のステータス
        /// </summary>
        private static string AddOnStatus = null;

        /// <summary>
        /// サーバ更新チェック用のタイマー
        /// </summary>
        public static System.Threading.Timer CheckServerTimer = null;

        /// <summary>
        /// 棚卸し機能利用時の初回報告を行ったかどうかを保持するフラグ
        /// </summary>
        private static bool _isInvNotified = false;
        /// <summary>
        /// 棚卸し機能利用時の初回報告を行ったかどうかを保持するフラグ
        /// </summary>
        public static bool IsInvNotified
        {
            get
            {
                return _isInvNotified;
            }
            set
            {
                _isInvNotified = value;
            }
        }

        /// <summary>
        /// サーバ更新チェック回数カウンタ
        /// </summary>
        /// <remarks>
        /// 通常はカウント値が0の時にトリガを発した種別名を一緒に判定する用途で
        /// 使用しているが、例えば、即時報告実行を通知するトリガが一定時間おきに発行され
        /// それが8時間続いて発火が行われなかった場合には、そのカウンタの値がint.MaxValueに
        /// ならないと強制的にトリガが発行されたとみなした処理が行われなくなる。
        /// それを防ぐために、int.MaxValueの一つ前に達した時にカウンタを初期化できるほうが
        /// 無難な為ロジックを追加している。
        /// </remarks>
        private volatile static int notifyCount = 0;
        /// <summary>
        /// Called once at the end of each fully successful report. When the counter reaches
        /// int.MaxValue it goes back to 1 rather than 0, so the ++ never overflows and
        /// IsFirstNotify stays false after the first report. Example: int.MaxValue-1 becomes
        /// int.MaxValue, meets the &gt;= test and becomes 1.
        /// </summary>
        public static void CountupNotifyCount()
        {
            notifyCount++;
            // ※上限値を超えた際は、値を初期値ではなく 1 に戻す。
            //   サーバ報告に関しては int.MaxValueの一つ前に達した時点でも、報告すればいいだけで
            //   その報告処理内でのみnotifyCountの値を見ている前提。
            //   ディレクティブ更新処理はユーザログオン直後の初回だけ挟まれる処理であり
            //   時間差で同時実行される可能性も全くないため、常に閾値を見てちゃんと分岐が
            //   行われる事に違和感はない。
            if (notifyCount >= int.MaxValue)
            {
                notifyCount = 1;
            }
        }

        /// <summary>
        /// Setting the counter to 0 makes IsFirstNotify return true again until the next successful
        /// report calls CountupNotifyCount.
        /// </summary>
        public static void ClearNotifyCount()
        {
            // 即時報告が指示された際にカウンタを初期値に戻すが、その回数を把握しておきたいので
            // ログに記録
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "call ClearNotifyCount() notifyCount reset.");
            notifyCount = 0;
        }

        /// <summary>
        /// True only before the first successful report, or after ClearNotifyCount, because the
        /// wrap in CountupNotifyCount goes to 1 and not to 0.
        /// </summary>
        public static bool IsFirstNotify()
        {
            return notifyCount == 0;
        }

        /// <summary>
        /// Set to true only inside the lock below, so the notice thread starts at most once.
        /// Nothing in this code sets it back to false.
        /// </summary>
        private static Boolean runUninstllAgentFlag = false;
        private static Object runUninstllAgentFlagLockObj = new object();

        /// <summary>
        /// 定期アクティベーションの最終成功日時
        /// </summary>
        private static DateTime? latestActivationDate = null;

        public const int ALERT_SERVER_DEFAULT_VALUE = 10800;

        private static EventLog entry = new EventLog(NcMessage.GetMessage("RUA-1263"), ".");

        private static bool _isSoftInvMsgOnce = false;

        /// <summary>
        /// Outcome of the latest report. The body starts it at -1, SetNotifyServerManager sets -600
        /// or -1000 on communication errors, and it is set to 0 only on full success.
        /// </summary>
        internal static AgentLocalControlResult NotifyServerResult { get; set; } = new AgentLocalControlResult();

        /// <summary>
        /// 管理サーバに接続を試み要求データを送信し、レスポンスのよって様々な動作を行う
        /// </summary>
        public static Boolean NotifyMachineStateInformation(Boolean isSchAction, String connectServerData)
        {
            MethodBase callMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(callMethod, "NotifyMachineStateInformation(isSchAction, connectServerData) start");

            // Waits up to 500 ms for another report to finish. On timeout, a call with null
            // connectServerData skips with true. A call that carries data goes on without owning
            // the monitor and is then serialized only by lockServerOperation inside the body.
            bool isMonitorEntered = Monitor.TryEnter(reportServerMonitor, 500);
            if (!isMonitorEntered)
            {
                if (connectServerData == null)
                {
                    // 初回報告以外はスキップして戻る
                    NcLogger.Trace(callMethod, "NotifyMachineStateInformation() TryEnter(reportServerMonitor) is true.");
                    return true;
                }
            }
            // Raised for the whole call and lowered in the finally, so it is cleared even if the
            // body throws.
            BlibDataManger.IsConnecting = true;
            try
            {
                bool result = NotifyMachineStateInformationBody(isSchAction, connectServerData);
                NcLogger.Trace(callMethod, "NotifyMachineStateInformationBody() return {0}", result);

                // ★テナント削除チェック。テナント削除されていたら、自PC削除のイベントを送出
                // ※削除イベントを一度しか送らないようにロックしてから処理を行う
                if (!runUninstllAgentFlag && AgentManager.IsTenantEnd())
                {
                    var isEnter = false;
                    try
                    {
                        // The ref overload sets isEnter only when the lock is really taken, so the
                        // finally releases only a lock this thread holds.
                        Monitor.Enter(runUninstllAgentFlagLockObj, ref isEnter);
                        if (!runUninstllAgentFlag)
                        {
                            runUninstllAgentFlag = true;
                            NcManager.RunThread("AgentUninstall", new ThreadStart(UninstallAgentWhenTenantDeleteed));
                        }
                    }
                    finally
                    {
                        if (isEnter)
                        {
                            Monitor.Exit(runUninstllAgentFlagLockObj);
                        }
                    }
                }
                // The tenant check never changes the report outcome; the body's result is returned
                // as it is.
                return result;
            }
            finally
            {
                // When TryEnter timed out and the call went ahead with connectServerData, this
                // thread does not own the monitor, and Monitor.Exit would throw
                // SynchronizationLockException.
                if (isMonitorEntered)
                {
                    Monitor.Exit(reportServerMonitor);
                }
                BlibDataManger.IsConnecting = false;
            }
        }

        /// <summary>
        /// Runs on its own thread and waits for a user to be logged on. It checks every 600000 ms
        /// (10 minutes) while there is no active user name. Once a user is found it waits 10 s
        /// more, sends one warning notice with code 511, and ends. Any exception is logged and ends
        /// the thread without retrying.
        /// </summary>
        private static void UninstallAgentWhenTenantDeleteed()
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "AgentUninstall start");
            try
            {
                do
                {
                    if (!String.IsNullOrEmpty(OsInformation.GetActiveUserName()))
                    {
                        // ユーザがログオン環境である場合にメッセージを表示
                        // 万が一、ログオンタイミングと重なった場合に、すぐに処理が終了しないように10秒停止する
                        Thread.Sleep(10000);
                        AgentInternalNoticeEvent.Send(NcNoticeMessage.NoticeLevel.warning, 511, NcMessage.GetMessage("RUA-6014"));
                        break;
                    }
                    else
                    {
                        // ユーザがログオンされていない環境である場合はループしながら待機する
                        Thread.Sleep(600000);
                    }
                } while (true);
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
            }
        }

        /// <summary>
        /// 【定期報告/JOB報告/サーバー指示報告の処理】管理サーバと通信し報告を行う
        /// </summary>
        public static void NotifyMachineStateInformation()
        {
            // false marks this as a server-instructed report rather than a scheduled one, and null
            // connectServerData makes it skippable if another report holds the monitor.
            NotifyMachineStateInformation(false);
        }

        /// <summary>
        /// 【定期報告/JOB報告/サーバー指示報告の処理】NotifyMachineStateInformation(bool)をスレッドから呼出すためのメソッド
        /// </summary>
        /// <param name="arg">List<object>型を想定したオブジェクト（IsSchActionプロパティ、ConnectServerDataプロパティの順に格納されているもの）</param>
        public static void NotifyMachineStateInformation(Object arg)
        {
            // Thread-start entry point. Only a List<object> with exactly two items is read;
            // anything else leaves isSchAction false and connectServerData null.
            List<object> argAsList = null;
            bool isSchAction = false;
            String connectServerData = null;

            if (arg is List<object>)
            {
                argAsList = arg as List<object>;
            }

            if (argAsList != null && argAsList.Count == 2)
            {
                // The flag is parsed from its text, so a boxed true gives "True" and then true.
                // Text that Boolean.TryParse rejects, such as "1", gives false.
                Boolean.TryParse(argAsList[0] == null ? "False" : argAsList[0].ToString(), out isSchAction);
                // Any non-null object is passed on as its ToString text, which makes this report
                // non-skippable in the monitor check.
                connectServerData = argAsList[1] == null ? null : argAsList[1].ToString();
            }

            NotifyMachineStateInformation(isSchAction, connectServerData);
        }

        /// <summary>
		/// 【定期報告/JOB報告の処理】管理サーバと通信し報告を行う
		/// </summary>
        /// <remarks>
		/// スケジュールから定期・JOB報告を行う時はtrue。サーバ指示は必ずfalse
		/// </remarks>
		public static Boolean NotifyMachineStateInformation(Boolean isSchAction)
        {
            // null data means this call returns true without reporting when another report holds
            // reportServerMonitor for more than 500 ms.
            String connectServerData = null;

            MethodBase callMethod = MethodBase.GetCurrentMethod();

            return NotifyMachineStateInformation(isSchAction, connectServerData);
        }

        /// <summary>
        /// サーバ状態報告を行うメソッド
        /// </summary>
        private static Boolean NotifyMachineStateInformationBody(Boolean isSchAction, string connectServerData)
        {
            // Starting at -1 means any early return that does not pass through
            // SetNotifyServerManager leaves the result at -1.
            NotifyServerResult.Clear();
            NotifyServerResult.ResultCode = -1;
            MethodBase callMethod = MethodBase.GetCurrentMethod();
            string errorCode = "";
            NcLogger.Trace(callMethod, "NotifyMachineStateInformationBody 処理を開始。connectServerData={0}", connectServerData);

            // キャッシュが使用される場合を想定し
            // ファイル操作ログトレースのステータスを空に初期化する
            FileOperationLogStatus = null;

            // Cleared together with FileOperationLogStatus, so the null check before ExecSubModule
            // refreshes both unless ExecSubFunction has filled them in.
            AddOnStatus = null;

            // BzSecClientが起動していない場合は、バックアップしたロック設定を復元する
            if (!ProcessUtil.IsExists("BzSecClient", StringComparison.OrdinalIgnoreCase) && !BackupLockSettingManager.RestoreBackupLockSsetting())
            {
                NcLogger.Error(callMethod, "BackupLockSettingManager.RestoreBackupLockSetting() Failed.");
            }

            // All server traffic in the body runs under this lock, so two bodies never overlap,
            // even when one caller went past the monitor after its timeout.
            lock (lockServerOperation)
            {
                // The finally block reads these two flags. isWebError decides whether the research
                // log is uploaded, and isConnectionSuccess decides whether the connection is
                // reset.
                McStateResponseData stateData = null;
                bool isConnectionSuccess = false;
                bool isWebError = false;
                try
                {
                    
                    // デバイスIDを取得
                    string deviceId = BzEnvironment.GetMyDeviceID();
                    // An empty device ID stands for a first connection, and reporting goes on only
                    // if the server confirms the initial configuration is accepted.
                    if (string.IsNullOrEmpty(deviceId))
                    {
                        // 初回接続時（DeviceIDが保存されていない）は初回認証設定の反映状態を確認する
                        if (CheckBzAgInitConfigAccepted(out isWebError) == false)
                        {
                            NcLogger.Warning(callMethod, "NotifyMachineStateInformationBody() サーバに認証されていないため終了。");
                            return false;
                        }
                    }

                    //機能ステータス報告前に定期アクティベーションを行い、テナント情報を更新する
                    BzResponse res = PeriodicActivation();
                    // Only a web error records a message and sets isWebError. Other activation
                    // errors leave the result at -1 and still allow the research log upload in the
                    // finally. A skipped activation comes back as a new BzResponse, and only
                    // IsError is tested here.
                    if (res.IsError())
                    {
                        NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 定期アクティベーションに失敗したため、以降の処理は行わない。");
                        if (res.IsWebError())
                        {
                            SetNotifyServerManager(res);
                            isWebError = true;
                        }
                        return false;
                    }

                    // Once this is set, the finally resets the connection. Keep-alive stays on for
                    // the rest of the body and the finally turns it off.
                    isConnectionSuccess = true;
                    BzBaseServerIF.SetKeepAliveEnabled(true);

                    if (BzTenantOption.IsHopeOptionAvailable())
                    {
                        // HOPEオプションを使用している場合は、管理台帳ビューの更新をエージェント側からキックする。
                        // 管理台帳レコードの新規・更新を行う。
                        HopeOptionLogic.UpdOrInsAssetInfo();
                    }

                    // This option is checked on its own, so name synchronization runs whether or
                    // not the option above is available.
                    if (BzTenantOption.IsOptionAvailable(BzTenantOption.Option.OpEqInfoNameSync))
                    {
                        HopeOptionLogic.SyncAssetIdToPcName();
                    }

                    // Only a web error ends the report here; a non-web failure inside the ITR
                    // update does not.
                    if (AgentManager.IsValidITR())
                    {
                        // ＩＴＲ契約がある場合
                        AgentManager.CheckPersetInfoAndUpdateAssetNo(out isWebError);
                        // 通信失敗で返ってきた場合は割り込み処理を終了
                        if (isWebError)
                        {
                            return false;
                        }
                    }

                    // Any web error in the cooperation flag update stops the report before policy,
                    // Windows Update and state handling.
                    AgentManager.UpdateCooperationFlag1(out isWebError);
                    if (isWebError)
                    {
                        NcLogger.Warning(callMethod, "NotifyMachineStateInformationBody() CooperationFlag1の更新処理に失敗しました。");
                        return false;
                    }

                    // The IP-address flag is set on this instance before GetMcState is called on
                    // it, and LocalIpAddress is read from the same instance further down.
                    EnvironmentIF environmentIF = new EnvironmentIF();
                    if (BzTenantOption.IsHopeOptionAvailable())
                    {
                        // HOPEオプションを使用している場合は、IPアドレを通知する。
                        environmentIF.TryGetLocalIpAddress = true;
                    }

                    MPFileControl.DeleteManagedPolicy(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion, false);

                    WinUpdCtrlLogic.ProcessWinUpdCtrlSetting();

                    // A web error here returns before the registry is touched, so the previous
                    // HiberbootEnabledServer value stays as it is.
                    int hiberbootSetting = AgentManager.GetHiberbootEnabledServer(out isWebError);
                    if (isWebError)
                    {
                        NcLogger.Warning(callMethod, "NotifyMachineStateInformationBody() 高速スタートアップ自動切替機能の設定取得に失敗しました。");
                        return false;
                    }
                    try
                    {
                        // Only a server value of 1 writes the registry flag, and it writes 0, the
                        // fast-startup value to apply. Other values remove the flag, so it is not
                        // left from an earlier report. A registry failure is logged and does not
                        // stop the report.
                        if (hiberbootSetting == 1)
                        {
                            RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "HiberbootEnabledServer", 0u);
                            NcLogger.Information(callMethod, "NotifyMachineStateInformationBody() 次の製品レジストリをセット HiberbootEnabledServer:{0}", 0);
                        }
                        else
                        {
                            RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "HiberbootEnabledServer");
                        }
                    }
                    catch (Exception e)
                    {
                        NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 高速スタートアップ自動切替機能の設定のレジストリ登録時に例外が発生しました。エラーメッセージ:{0}", e.Message);
                    }


                    // The variable is reused later for the UpdOsState response.
                    BzResponse bzResponse = new BzResponse();
                    try
                    {
                        #region 機能スタータス機
                        bzResponse = environmentIF.GetMcState();
                        // A non-web failure or an empty reply is only logged. stateData stays
                        // null, so ExecSubFunction is skipped and the null stateData is still
                        // passed on to UpdateProperty and the Windows Update steps.
                        if (bzResponse.IsError() || !bzResponse.HasData())
                        {
                            NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() サーバからの状態取得に失敗したため、何もできない。結果：{0}、エラー内容：{1}", bzResponse.StatusCode, bzResponse.GetMessage(""));
                            if (bzResponse.IsWebError())
                            {
                                SetNotifyServerManager(bzResponse);
                                isWebError = true;
                                // 通信に失敗した場合は、このまま処理を中断する。
                                return false;
                            }
                        }
                        else
                        {
                            // ResultData is assumed to be McStateResponseData whenever HasData is
                            // true; a different type throws, and the catch below logs it.
                            stateData = ((McStateResponseData)bzResponse.ResultData);

                            // 機能状態テーブルの状態を出力する
                            NcLogger.Trace(callMethod, "NotifyMachineStateInformationBody() 機能状態テーブルの状態を出力。");
                            stateData.Describe();
                            // 運用ポリシー関係のパラメータの反映
                            if (!IsCanUseManagePolicy(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion, false, out isWebError, out errorCode))
                            {
                                NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 運用ポリシーが使用できない。");
                                if (isWebError)
                                {
                                    return false;
                                }
                            }
                        }
                        #endregion
                    }
                    catch (Exception e)
                    {
                        // Exceptions in the state fetch or the policy step are only logged, and
                        // the report continues with whatever stateData holds.
                        NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 機能状態から運用ポリシーに関するパラメータ適用を行う処理で例外が発生。内容：{0}", e.Message);
                    }

                    string localIpAddress = null;
                    if (BzTenantOption.IsHopeOptionAvailable())
                    {
                        // IPアドレスを取得
                        localIpAddress = environmentIF.LocalIpAddress;
                    }

                    // 新機能コレクター情報の取得と送信処理
                    if (!AgentManager.ExecuteUiCollector(out isWebError))
                    {
                        // A collector failure without a web error is ignored.
                        if (isWebError)
                        {
                            return false;
                        }
                    }

                    // アセットシリアルを同時更新追加（アセットシリアル取得機能）。
                    UpdateProperty(deviceId, stateData, isSchAction, out isWebError);
                    // deviceId is the value read at the start, so on a first connection it can
                    // still be empty here.
                    if (isWebError)
                    {
                        //通信失敗時には、報告を中止
                        return false;
                    }

                    // Without function state there is nothing to control, so only the property
                    // update above has run.
                    if (stateData != null)
                    {
                        // 取得した機能ステータスによっては動作する各機能の制御処理を行う
                        ExecSubFunction(stateData, out isWebError);

                        // 接続に失敗した場合は、機能状態に基づいた機能の制御を中断する
                        if (isWebError)
                        {
                            return false;
                        }
                    }

                    // ステータスが未取得の場合は、操作ログトレースのステータスを更新する
                    if (FileOperationLogStatus == null || AddOnStatus == null)
                    {
                        updateFileOperationLogStatus();

                    }

                    // The schedule flag reaches the sub-modules here. A web error from them stops
                    // the report before the state data is built.
                    ExecSubModule(isSchAction, out isWebError);
                    if (isWebError)
                    {
                        NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 通信エラーのため、中断　");
                        return false;
                    }

                    #region 各機能状態取得機の取得処理を行う
                    // 送信に必要なデータ
                    OsStateRequestData sendData = new OsStateRequestData();
                    
                    // Without the option, the local IP comes from resetting the connection. With
                    // it, the IP comes from environmentIF. Either value goes to
                    // GetMachineStateData.
                    if (!BzTenantOption.IsHopeOptionAvailable())
                    {
                        // HOPEオプションを使用していない場合は、機能スタータス報告等から再利用できるようにローカルIPを取得しておく。
                        new BzBaseServerIF().ResetConnectionAndGetIP(out localIpAddress);
                    }

                    // 更新プログラム適用指示を実行する
                    WinUpdCtrlLogic.PreOsStateReqForceWinUpdCtrlProcess(stateData);

                    //接続に不備があり、送信データが取得できなかった場合は、機能状態報告が失敗したと思って中止。
                    if (!GetMachineStateData(ref sendData, localIpAddress))
                    {
                        NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 報告用データを生成中にエラーが発生したため、データは不完全です。");
                        return false;
                    }
                    #endregion

                    #region 機能状態報告機
                    // Any exception while sending or post-processing returns false without setting
                    // isWebError, so the finally still uploads the research log.
                    try
                    {
                        bzResponse = environmentIF.UpdOsState(sendData);
                        // On a failed send the update-indication registry values are kept, so they
                        // stay until a report succeeds.
                        if (bzResponse.IsError())
                        {
                            if (bzResponse.IsWebError())
                            {
                                isWebError = true;
                                SetNotifyServerManager(bzResponse);
                            }
                            NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 状態報告に失敗。結果：{0}、内容：{1}", bzResponse.StatusCode, bzResponse.GetMessage(""));
                            // レスポンスステータスコードが正常系以外だったら通信失敗として扱う
                            return false;
                        }

                        // 更新適用指示のステータスが残っていればレジストリから削除する
                        if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "SetUpdateIndicationStatus"))
                        {
                            RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "SetUpdateIndicationStatus");
                        }

                        // 更新適用指示(品質更新)のステータスが残っていればレジストリから削除する
                        if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "SetQualityUpdateIndicationStatus"))
                        {
                            RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "SetQualityUpdateIndicationStatus");
                        }

                        // This runs after the state has already been sent. A web error here still
                        // returns false, so notifyCount and LastReportDateTime are not updated.
                        WinUpdCtrlLogic.PostForceWinUpdCtrlProcess(stateData, out isWebError);
                        // 通信失敗（IO障害等）が返ってきた場合は、割り込み処理．
                        if (isWebError)
                        {
                            NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 更新プログラム適用指示の状態報告後の後処理中に通信エラーが発生したため、中断　");
                            return false;
                        }

                        // 状態報告時に当該情報をレジストリへ記録
                        RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "LastReportDateTime", DateTime.Now.ToString());
                    }
                    catch (Exception e)
                    {
                        NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 状態報告中に例外が発生");
                        NcLogger.WriteException(e);
                        return false;
                    }
                    #endregion

                    NcLogger.Trace(callMethod, "NotifyMachineStateInformationBody() 報告内容を出力。");

                    // The counter only moves after the send and post-processing succeed, which
                    // keeps IsFirstNotify true until then.
                    CountupNotifyCount();

                    // 0 is set only on this path; every other return leaves -1, -600 or -1000.
                    NotifyServerResult.ResultCode = 0;
                    return true;
                }
                finally
                {
                    // This finally also runs for the early returns taken after the lock, such as
                    // the failed activation or the failed initial-configuration check.
                    if (isWebError)
                    {
                        NcLogger.Error(callMethod, "NotifyMachineStateInformationBody() 通信エラーのため調査ログアップロードは行いません");
                    }
                    else
                    {
                        UploadResearchLog();
                    }

                    // These resets run after every report attempt, whether it succeeded or failed.
                    HopeOptionLogic.RestartMonitoringProcess();
                    AgentManager.ResetAlertUploadRetryParams();
                    AgentManager.ResetDtkUploadRetryParams();
                    // The connection is reset only if activation passed; keep-alive is turned off
                    // on every path.
                    if (isConnectionSuccess)
                    {
                        new BzBaseServerIF().ResetConnection();
                    }
                    BzBaseServerIF.SetKeepAliveEnabled(false);
                }
            }
        }

        /// <summary>
        /// BzAgInitConfigの反映要否を取得
        /// </summary>
        /// <param name="isWebError"></param>
        /// <returns></returns>
        private static bool CheckBzAgInitConfigAccepted(out bool isWebError)
        {
            // Works in two phases. When the upgrade flag is 1 or the machine is a VDI, it first
            // migrates data to the server. It then decides acceptance: a locally stored Accept
            // flag returns true, a missing registration date returns false, and otherwise the
            // server is asked. Every web error records the message and sets isWebError before
            // returning false.
            NcLogger.Information(MethodBase.GetCurrentMethod(), "CheckBzAgInitConfigAccepted 開始");
            MethodBase callMethod = MethodBase.GetCurrentMethod();
            isWebError = false;
            AuthIFHelper authIFHelper = new AuthIFHelper();

            // 上書き鍵取得・データ移行処理を実施(クライアント端末上にしか保持されていないデータを、サーバに移行する)
            BzResponse res;
            AuthDeviceResponseData deviceData;
            int type = BzEnvironment.GetBzAgInitConfigUpgradeFlag();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "CheckBzAgInitConfigAccepted BzAgInitConfigUpgradeFlag[{0}]", type);
            // Only an upgrade flag of exactly 1, or a VDI environment, runs the migration steps.
            if (type == 1 || BzEnvironment.IsVdiEnvironment()) 
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "CheckBzAgInitConfigAccepted データ移行処理を開始");

                // 認証者情報の取得
                res = authIFHelper.AuthDevice();
                if (res.IsError())
                {
                    if (res.IsWebError())
                    {
                        SetNotifyServerManager(res);
                        isWebError = true;
                    }
                    NcLogger.Error(callMethod, "CheckBzAgInitConfigAccepted() Error:AuthDevice() isWebError[{0}]", isWebError);
                    return false;
                }
                // ResultData is cast without a check. The cast relies on a successful AuthDevice
                // response holding AuthDeviceResponseData.
                deviceData = (AuthDeviceResponseData)res.ResultData;

                // テナント情報（無償版対応の為追加）＆有償オプション情報の取得
                res = new AuthIF().IsInitActivationToken(deviceData.TenantNo, deviceData.InitializeToken);
                if (res.IsError())
                {
                    if (res.IsWebError())
                    {
                        SetNotifyServerManager(res);
                        isWebError = true;
                    }
                    NcLogger.Error(callMethod, "CheckBzAgInitConfigAccepted() Error:IsInitActivationToken() isWebError[{0}]", isWebError);
                    return false;
                }
                InitActivationTokenResponse isInitActivationTokenData = (InitActivationTokenResponse)res.ResultData;

                // 全機器情報ビューの収集フラグ更新処理
                bool collectCmdbFlg = BzTenantOption.IsOptionAvailable(BzTenantOption.Option.OpEqInfoNameSync, isInitActivationTokenData.ServiceOptionList);

                // 初回認証用トークン、初回認証フラグ、初回認証日時、機器毎管理ユーザ、機器占有ユーザのクリア処理。既に保持している場合は、上書き処理
                res = BzEnvironment.GetBzAgIniConfigLogic().UpdMc(deviceData.AgentInitConfigMode, deviceData.InitializeToken, collectCmdbFlg, BzEnvironment.GetMyAssetNo());
                // This tests IsWebError and HasData rather than IsError, so an error response that
                // still carries data goes on to activation.
                if (res.IsWebError() || !res.HasData())
                {
                    if (res.IsWebError())
                    {
                        SetNotifyServerManager(res);
                        isWebError = true;
                    }
                    NcLogger.Error(callMethod, "CheckBzAgInitConfigAccepted() Error:UpdMc() isWebError[{0}]", isWebError);
                    return false;
                }

                // 契約状態確認
                res = authIFHelper.PeriodicActivation();
                if (res.IsWebError() || !res.HasData())
                {
                    // res.HasDataは、処理結果が「エラー（契約無効）」か判定するために実施（チェックしないとファイル参照系処理で例外エラーが発生する）
                    if (res.IsWebError())
                    {
                        SetNotifyServerManager(res);
                        isWebError = true;
                    }
                    NcLogger.Error(callMethod, "CheckBzAgInitConfigAccepted() Error:PeriodicActivation() isWebError[{0}]", isWebError);
                    return false;
                }
                // Tenant options are saved only on success. A response that has data but is not a
                // success still continues to the acceptance check.
                if (res.IsSuccess())
                {
                    // 「処理結果：正常」の場合（返却データ有り）
                    // 取得したテナント情報からテナント情報(無償版対応の為追加)の更新処理を行う
                    AgentManager.SaveTenantOption((PeriodicActivationResponse)res.ResultData);
                }
                // VDI data is saved only after a successful activation in a VDI environment.
                if (res.IsSuccess() && BzEnvironment.IsVdiEnvironment())
                {
                    VDIDataControlLogic.SaveVdiData(false, false, true);
                }
            }

            // The flag is stored as text, so it is compared with the enum's integer value written
            // as a string.
            string flag = BzEnvironment.GetBzAgInitConfigAcceptFlag();
            if (((int)AgentLibDefine.BzAgInitConfigAcceptFlag.Accept).ToString().Equals(flag))
            {
                // 反映済みとして動作する
                return true;
            }

            // 初回認証日時が取得できない場合は未反映とする
            if (string.IsNullOrEmpty(BzEnvironment.GetBzAgInitRegistDate()))
            {
                // Without a registration date the server is never asked, and the result is false
                // with isWebError still false.
                return false;
            }

            // 認証者情報の取得
            res = authIFHelper.AuthDevice();
            // This second AuthDevice call always runs in this phase, even when the migration phase
            // already made one.
            if (res.IsError())
            {
                if (res.IsWebError())
                {
                    SetNotifyServerManager(res);
                    isWebError = true;
                }
                NcLogger.Error(callMethod, "CheckBzAgInitConfigAccepted() Error:AuthDevice() isWebError[{0}]", isWebError);
                return false;
            }
            deviceData = ((AuthDeviceResponseData)res.ResultData);

            // 初回認証用トークン・テナント番号を指定して初回認証設定の反映状態をチェック
            res = authIFHelper.IsAgentInitConfigAccepted(deviceData.InitializeToken, deviceData.TenantNo);
            if (res.IsError())
            {
                if (res.IsWebError())
                {
                    SetNotifyServerManager(res);
                    isWebError = true;
                }
                NcLogger.Error(callMethod, "CheckBzAgInitConfigAccepted() Error:IsAgentInitConfigAccepted() isWebError[{0}]", isWebError);
                // 実行エラーは未反映と同じ
                return false;
            }

            // The server's flag is compared as text with the enum's integer value written as a
            // string; any other value counts as not accepted.
            if (((AgentInitConfigAcceptedResponseData)res.ResultData).AcceptFlag == ((int)AgentLibDefine.BzAgInitConfigAcceptFlag.Accept).ToString())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //
        // 通信エラーの内容を報告結果に設定する
        //
        public static void SetNotifyServerManager(BzResponse res)
        {
            // Turns the response into a message and lets the string overload pick the result code.
            SetNotifyServerManager(ServerIFUtil.GetErrorMessage(res));
        }

        public static void SetNotifyServerManager(string errorMessage)
        {
            MethodBase callMethod = MethodBase.GetCurrentMethod();
            // A non-empty message gives -600. A null or empty one gives -1000 and an empty
            // message. Either way the -1 set at the start of the body is replaced.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                NotifyServerResult.ResultCode = -600;
                NotifyServerResult.Message = errorMessage;

            }
            else
            {
                // メッセージの設定に失敗
                NcLogger.Warning(callMethod, "メッセージの設定に失敗しました。");

                // KMEX-2212対応のため、メッセージの設定に失敗したものをNotifyServerResultの初期値にする
                NotifyServerResult.ResultCode = -1000;

                NotifyServerResult.Message = "";
            }
        }
        
        //定期アクティベーションを頻度(ポリシー設定)に従い行い、テナント情報を更新する。

        /// <summary>
        /// 頻度(ポリシー設定)に従い定期アクティベーション実行する
        /// </summary>
        private static BzResponse PeriodicActivation()
        {
            // Activation frequency comes from policy. Auto skips activation. Once activates only
            // while no success has been recorded in this process. Daily skips while the last
            // success is less than one day old; for example, with a success at 10:00 yesterday, a
            // run at 09:00 today (23 h) skips and one at 10:01 activates. Any other value
            // activates.
            MethodBase method = MethodBase.GetCurrentMethod();
            bool needActivation = true;
            AgentLibDefine.Activation activation;

            try
            {
                switch (activation = AgentManager.GetActivation())
                {
                    case AgentLibDefine.Activation.Auto:
                        needActivation = false;
                        break;

                    case AgentLibDefine.Activation.Once:
                        needActivation = latestActivationDate == null;
                        break;
                    // With no recorded success, needActivation keeps its initial true, so the
                    // first Daily run always activates.
                    case AgentLibDefine.Activation.Daily:
                        if (latestActivationDate != null)
                        {
                            if (DateTime.Now.Subtract(latestActivationDate.Value) < TimeSpan.FromDays(1))
                            {
                                needActivation = false;
                            }
                        }
                        break;
                    default:
                        needActivation = true;
                        break;
                }
                NcLogger.Trace(method, "PeriodicActivation() 定期アクティベーション更新頻度[{0}]", AgentManager.GetActivation());
            }
            catch (Exception e)
            {
                // If reading the frequency throws, needActivation stays true and activation runs
                // anyway.
                NcLogger.Error(method, "PeriodicActivation() 定期アクティベーション更新頻度の取得に失敗しました。{0}", e.Message);
            }
            if (needActivation)
            {
                // A failed activation leaves latestActivationDate unchanged, so the next report
                // tries again under Once or Daily.
                BzResponse res = new AuthIFHelper().PeriodicActivation();
                if (res.IsSuccess() && res.HasData())
                {
                    // The time is recorded before the tenant check, so an exception in
                    // CheckTenantOptionInfo still counts as a success for the frequency rules.
                    latestActivationDate = DateTime.Now;
                    PeriodicActivationResponse periodicActivationData = (PeriodicActivationResponse)res.ResultData;
                    try
                    {
                        // 契約状態の確認
                        AgentManager.CheckTenantOptionInfo(periodicActivationData);
                    }
                    catch (Exception e)
                    {
                        NcLogger.Error(e);
                    }
                }
                else
                {
                    // Only StatusCode 400 together with DetailStatusCode 115 marks the tenant as
                    // ended; other failures are just returned.
                    if (res.StatusCode == 400 && res.DetailStatusCode == 115)
                    {
                        NcLogger.Information(method, "テナントの契約が無効になっているため、終了処理を実施");
                        BzEnvironment.SetTenantEnd();
                    }
                }
                return res;
            }
            else
            {
                NcLogger.Information(method, "定期アクティベーション確認をスキップします。（最終成功日時：{0}）", latestActivationDate);

                // This new response stands for a skipped activation. The caller checks only
                // IsError, and reporting continues.
                return new BzResponse();
            }
        }
    }
}
