using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.AgentController;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.BzProduct.Functional.SmartOperationManager.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// AgentManager: 稼動状態、電源制御、クライアント制御パラメータ、リモート操作要求、
    /// セキュリティ・管理方針要求、ネイティブ呼び出し定義など、他のファイルから呼ばれる共通部分。
    /// </summary>
    public partial class AgentManager
    {
        #region 稼動状態・共有フィールド

        /// <summary>エージェントの稼動状態</summary>
        private static volatile bool isRunning = false;

        /// <summary>OS状態コード（ログオン中など）。状態報告で送信します。</summary>
        public static BzDefine.OsStateCode CoreStatus { get; set; }

        /// <summary>最後にログオン・ログオフを実行した時刻</summary>
        private static DateTime _logOnOffTime = DateTime.MinValue;

        /// <summary>オーナーリブートのリトライ回数</summary>
        private static int _retryNum = 0;

        /// <summary>前回確認したプロダクトコード(PIC)</summary>
        private static string _tempPIC = string.Empty;

        /// <summary>アラート情報登録中フラグ</summary>
        private static bool _regist = false;

        /// <summary>アラートファイル登録中フラグ</summary>
        private static bool _alertRegist = false;

        /// <summary>アラートファイル排他用オブジェクト</summary>
        private static readonly object AlertFile = new object();

        /// <summary>USB検知アラート排他用オブジェクト</summary>
        private static readonly object _lockAlertUSB = new object();

        /// <summary>USB検知除外リスト</summary>
        private static List<BzMPDicDTKUSBList> _lstDetectUsb = null;

        /// <summary>USB検知除外リストの読み込み済みフラグ</summary>
        private static volatile bool initializedDetectUsbFlag = false;

        /// <summary>USBリスト読み込みのリトライ回数</summary>
        private static int alertUSBRetryCount = 60;

        /// <summary>USBリスト読み込みのリトライ間隔(秒)</summary>
        private static int alertUSBRetryTime = 60;

        /// <summary>アラートアップロードのリトライまでの残り回数</summary>
        private static int alertUploadErrorRetryInterval = 0;

        /// <summary>アラートアップロードの停止までの残り回数(-10:未初期化)</summary>
        private static int alertUploadErrorRetryStopCount = -10;

        /// <summary>アラートアップロードの停止フラグ</summary>
        private static bool alertUploadErrorRetryStopFlag = false;

        /// <summary>DTK禁止ログアップロードのリトライまでの残り回数</summary>
        private static int dtkProhibitionLogUploadErrorRetryInterval = 0;

        /// <summary>DTK禁止ログアップロードの停止までの残り回数(-10:未初期化)</summary>
        private static int dtkProhibitionLogUploadErrorRetryStopCount = -10;

        /// <summary>DTK禁止ログアップロードの停止フラグ</summary>
        private static bool dtkProhibitionLogUploadErrorRetryStopFlag = false;

        /// <summary>NcLibc.dll のモジュールハンドル</summary>
        private static IntPtr ncLibC = IntPtr.Zero;

        /// <summary>次回セキュリティ診断実行予定時刻のレジストリ値名</summary>
        private const string REG_VALUE_NEXT_SEC = "NextSecurityCheckTime";

        /// <summary>ドライバの状態（エラーアイコン表示判定用）</summary>
        public enum DRIVER_STATUS : int
        {
            /// <summary>正常</summary>
            Normal = 0,
            /// <summary>ドライバ未導入</summary>
            NoDriver = 1,
            /// <summary>ドライバエラー</summary>
            DriverError = 2,
            /// <summary>ディスクI/Oエラー</summary>
            DiskIOError = 3,
            /// <summary>ディスク容量超過</summary>
            DiskSpaceOver = 4,
        }

        /// <summary>ログアップロード種別</summary>
        public enum UploadFileKind
        {
            Event,
            Inventory,
            Software,
            Registry,
        }

        /// <summary>DTKログ種別</summary>
        public enum DTKLogKind
        {
            Operation,
            Prohibition,
            All,
        }

        /// <summary>
        /// エージェントが稼動中かどうかを返します。ディスパッチャの CanRun が参照します。
        /// </summary>
        public static bool IsRunning()
        {
            return isRunning;
        }

        /// <summary>
        /// エージェントの稼動状態を設定します。サービスの開始・停止で呼ばれます。
        /// </summary>
        public static void SetRunning(bool running)
        {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "SetRunning() {0} -> {1}", isRunning, running);
            isRunning = running;
        }

        /// <summary>
        /// 起動からの経過時間を返します。
        /// </summary>
        public static TimeSpan GetTickCount()
        {
            return TimeSpan.FromMilliseconds(Environment.TickCount & Int32.MaxValue);
        }

        #endregion

        #region ネイティブ定義
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr OpenFileMappingW(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll")]
        private static extern uint GetLastError();

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int BZNL_Initialize_Delegate();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int BZNL_Terminate_Delegate();

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool BZNL_CreateProcessAtActiveSession_Delegate(string target, string param, bool isWait, out int ret);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool BZNL_CreateProcessAtActiveSessionWP_Delegate(string target, string param, out IntPtr processHandle);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool BZNL_GetUntilShutdownTime(out ulong time);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool BZNL_IsScreenSaver();

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool BZNL_GetDateTime2Event([MarshalAs(UnmanagedType.LPWStr)] ref string formatTime);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool BZNL_IsAdminUser();
        #endregion

        #region 電源制御
        /// <summary>
        /// リブートを実行します。
        /// </summary>
        /// <param name="from">要求元(LOCAL / REMOTE)</param>
        internal static NcResponse Reboot(string from)
        {
            return PowerOperation(OsControl.NcPowerOperation.Reboot, from, "RUA-0100");
        }

        /// <summary>
        /// シャットダウンを実行します。
        /// </summary>
        /// <param name="from">要求元(LOCAL / REMOTE)</param>
        internal static NcResponse Shutdown(string from)
        {
            return PowerOperation(OsControl.NcPowerOperation.Shutdown, from, "RUA-0101");
        }

        /// <summary>
        /// スタンバイを実行します。
        /// </summary>
        internal static NcResponse Standby()
        {
            return PowerOperation(OsControl.NcPowerOperation.Suspend, "REMOTE", "RUA-0102");
        }

        private static NcResponse PowerOperation(OsControl.NcPowerOperation operation, string from, string messageId)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Information(mb, "PowerOperation() {0} 要求元={1}", operation, from);
            try
            {
                // 更新適用処理の稼働中は電源操作を受け付けない
                if (IsResApplyExecuting())
                {
                    NcLogger.Error(mb, "PowerOperation() 更新適用処理が稼働中のため実行しません。");
                    return new NcResponse(false, (int)BlibDataManger.RETURN_CODE.RESAPPLY_EXECUTING);
                }
                if (OsControl.OsPowerControl(operation) == false)
                {
                    NcLogger.Error(mb, "PowerOperation() {0} Error.", operation);
                    return new NcResponse(false, -1, NcMessage.GetMessage(messageId));
                }
                NcLogger.Information(mb, "PowerOperation() {0} Success.", operation);
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        private static bool IsResApplyExecuting()
        {
            try
            {
                return ProcessUtil.IsExists("ResApply", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 指定時刻にメッセージ表示・電源操作を行います。DispMsg.exe を使用者のセッションで起動し、
        /// 表示時刻と動作を渡します。
        /// </summary>
        internal static NcResponse PowerOperationWithTimer(BlibDataManger.TIMER_DISPMSG_ACTION action, AgentRequest agreq)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "PowerOperationWithTimer() Start. action = {0}", action);
            try
            {
                string time = agreq.HasAttributeValue("Time") ? agreq.GetAttributeValue("Time") : string.Empty;
                string message = agreq.HasAttributeValue("Message") ? agreq.GetAttributeValue("Message") : string.Empty;
                if (string.IsNullOrEmpty(time))
                {
                    return new NcResponse(false, -100, "パラメーターが不正です。");
                }
                DateTime execTime;
                if (!DateTime.TryParse(time, out execTime))
                {
                    return new NcResponse(false, -100, "パラメーターが不正です。");
                }
                string path = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
                string args = string.Format("/TIMER {0} /ACTION {1} \"{2}\"", execTime.ToString("yyyyMMddHHmmss"), (int)action, message);
                int ret;
                if (CreateProcessAtActiveSession(path, args, false, out ret) == false)
                {
                    NcLogger.Error(mb, "CreateProcessAtActiveSession() Error.[{0}] path = {1}", ret, path);
                    return new NcResponse(false, ret == 0 ? -70 : ret);
                }
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }
        #endregion

        #region リモート操作可否
        /// <summary>
        /// リモート操作要求を実行できる状態かを判定します。スタンドアロン時と、
        /// 更新適用処理の稼働中（状態報告・再認証以外）は実行できません。
        /// </summary>
        internal static bool IsCanRemoteOperation(int orderCode, out int retValue, out string result)
        {
            retValue = 0;
            result = null;
            if (!IsRunning())
            {
                retValue = -500;
                result = NcMessage.GetMessage("RUA-2004");
                return false;
            }
            if (BlibDataManger.IsStandAlone)
            {
                retValue = -400;
                result = NcMessage.GetMessage("RUA-2005");
                return false;
            }
            if (orderCode != (int)AgentRequest.REMOTE_ORDER_CODE.ReportStatus
                && orderCode != (int)AgentRequest.REMOTE_ORDER_CODE.ReAuthentication
                && IsResApplyExecuting())
            {
                retValue = (int)BlibDataManger.RETURN_CODE.RESAPPLY_EXECUTING;
                result = NcMessage.GetMessage("RUA-2006");
                return false;
            }
            return true;
        }
        #endregion

        #region クライアント制御パラメータ
        /// <summary>配布状態の反映（次回起動時の強制復元）</summary>
        internal static NcResponse ForceApply()
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "ForceApply() Start.");
            BzClientData clientData = ConfigManager.GetBzClientData(true);
            if (clientData == null)
            {
                return new NcResponse(false, -600, "クライアントパラメータの取得に失敗しました。");
            }
            return ForceRecovery(BzClientData.SKCL_ONETIME_FORCERECOVER, clientData.Information.Mode, false);
        }

        /// <summary>
        /// 強制復元を予約します。ドライバ未導入(修復なし)の端末では実行できません。
        /// </summary>
        private static NcResponse ExecForceRecovery(int mode, bool isReboot)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            BzClientData clientData = ConfigManager.GetBzClientData(true);
            if (clientData == null)
            {
                return new NcResponse(false, -600, "クライアントパラメータの取得に失敗しました。");
            }
            clientData.Information.Mode = mode;
            clientData.Information.OneTimeAction = BzClientData.SKCL_ONETIME_FORCERECOVER;
            if (IsCheckSetModeOnNoDriver(clientData) == false)
            {
                return new NcResponse(false, -1300, NcMessage.GetMessage("RUA-1314"));
            }
            NcResponse res = SetClientEnvDirect(clientData, "ExecForceRecovery()");
            if (res.IsError() || !isReboot)
            {
                return res;
            }
            NcLogger.Information(mb, "ExecForceRecovery() 再起動を実行します。");
            return Reboot("LOCAL");
        }

        /// <summary>
        /// 修復機能なしの端末(ドライバ未導入)で、復元を伴うモード変更をしようとしていないかを確認します。
        /// </summary>
        private static bool IsCheckSetModeOnNoDriver(BzClientData clientData)
        {
            if (!IsNoDriverMode())
            {
                return true;
            }
            // ドライバが無い状態で許されるのは、復元しないモードと一時動作なしのみ
            return clientData.Information.OneTimeAction == BzClientData.SKCL_ONETIME_NO
                && (clientData.Information.Mode == BzClientData.SKCL_MODE_UPDATE
                    || clientData.Information.Mode == BzClientData.SKCL_MODE_NOINSTALL);
        }

        /// <summary>修復機能なし(ドライバ未導入)の状態かどうか</summary>
        public static bool IsNoDriverMode()
        {
            BzClientData clientData = ConfigManager.GetBzClientData(false);
            if (clientData == null)
            {
                return false;
            }
            return clientData.Information.RepairType == BzClientData.SKCL_REPAIRTYPE_NOINSTALL
                || clientData.Information.RepairType == BzClientData.SKCL_REPAIRTYPE_IGNORE;
        }

        /// <summary>復元を行わない運用かどうか</summary>
        private static bool IsNotRecoveryMode()
        {
            BzClientData clientData = ConfigManager.GetBzClientData(true);
            if (clientData == null)
            {
                return false;
            }
            return IsNoDriverMode() || clientData.Information.Mode == BzClientData.SKCL_MODE_NOINSTALL;
        }

        /// <summary>指定ファイルへクライアント制御パラメータを出力します。</summary>
        internal static NcResponse GetClientEnv(NcRequest req)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            if (!req.HasData())
            {
                return new NcResponse(false, -15);
            }
            try
            {
                string path = ((BdStringData)req.GetData()).StringValue;
                int ret = ConfigManager.GetBzConfig().SC_GetClientEnv(path);
                if (ret != 0)
                {
                    NcLogger.Error(mb, "SC_GetClientEnv() Error.[{0}]", ret);
                    return new NcResponse(false, ret);
                }
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>指定ファイルのクライアント制御パラメータを設定します。</summary>
        internal static NcResponse SetClientEnv(NcRequest req)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            if (!req.HasData())
            {
                return new NcResponse(false, -15);
            }
            try
            {
                string path = ((BdStringData)req.GetData()).StringValue;
                int ret = ConfigManager.GetBzConfig().SC_SetClientEnv(path);
                if (ret != 0)
                {
                    NcLogger.Error(mb, "SC_SetClientEnv() Error.[{0}]", ret);
                    return new NcResponse(false, ret);
                }
                ConfigManager.GetBzClientData(true);
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>クライアント制御パラメータを取得して返します。</summary>
        internal static NcResponse GetClientEnvDirect(string from)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "GetClientEnvDirect() Start. 要求元={0}", from);
            try
            {
                int ret;
                BzClientData clientData = ConfigManager.GetBzClientData(true, out ret);
                if (clientData == null)
                {
                    NcLogger.Error(mb, "GetBzClientData() Error.[{0}]", ret);
                    return new NcResponse(false, ret);
                }
                if (from == "REMOTE")
                {
                    // The console (001 AgentController) reads this reply as BzClientNetData.
                    return new NcResponse(true, 0, new BzClientNetData(clientData));
                }
                return new NcResponse(true, 0, new BdClientData(clientData));
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>クライアント制御パラメータを設定します。</summary>
        internal static NcResponse SetClientEnvDirect(BzClientData clientData, string from)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "SetClientEnvDirect() Start. 要求元={0}", from);
            if (clientData == null)
            {
                return new NcResponse(false, -100, "パラメーターが不正です。");
            }
            try
            {
                int ret = ConfigManager.GetBzConfig().SC_SetClientEnv_Direct(clientData);
                if (ret != 0)
                {
                    NcLogger.Error(mb, "SC_SetClientEnv_Direct() Error.[{0}] 要求元={1}", ret, from);
                    return new NcResponse(false, ret);
                }
                // キャッシュを更新する
                ConfigManager.GetBzClientData(true);
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>ディスク使用率、RAMディスクサイズ、RAMディスク使用量を返します。</summary>
        internal static NcResponse GetDiskSizeInfo()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                int diskPer = 0;
                int ramSize = 0;
                int ramUse = 0;
                int ret = ConfigManager.GetBzConfig().SC_GetCapaState(ref diskPer, ref ramSize, ref ramUse);
                if (ret != 0)
                {
                    NcLogger.Error(mb, "SC_GetCapaState() Error.[{0}]", ret);
                    return new NcResponse(false, ret);
                }
                return new NcResponse(true, 0, new BdIntIntIntData(diskPer, ramSize, ramUse));
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// クライアントの状態（修復タイプ、動作モード、SKステータス、環境番号）を返します。
        /// </summary>
        internal static NcResponse GetClientStatus()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                int ret;
                BzClientData clientData = ConfigManager.GetBzClientData(true, out ret);
                if (clientData == null)
                {
                    return new NcResponse(false, ret);
                }
                int skStatus = 0;
                ret = ConfigManager.GetBzConfig().SC_CheckSubSystemStatus(ref skStatus);
                if (ret != 0)
                {
                    NcLogger.Error(mb, "SC_CheckSubSystemStatus() Error.[{0}]", ret);
                    return new NcResponse(false, ret);
                }
                BdGenericList<BdIntData> list = new BdGenericList<BdIntData>();
                list.Add(new BdIntData(clientData.Information.RepairType));
                list.Add(new BdIntData(clientData.Information.Mode));
                list.Add(new BdIntData(skStatus));
                list.Add(new BdIntData(clientData.EnvInfo.SkRunMode));
                return new NcResponse(true, 0, list);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>ドライバの現在の状態を返します。</summary>
        private static DRIVER_STATUS GetDriverStatus()
        {
            if (IsNoDriverMode())
            {
                return DRIVER_STATUS.NoDriver;
            }
            uint err = 0;
            int status1 = 0;
            int status2 = 0;
            int status3 = 0;
            int ret = ConfigManager.GetBzConfig().SC_GetDriverStatus(ref err, ref status1, ref status2, ref status3);
            if (ret != 0 || err != 0)
            {
                return DRIVER_STATUS.DriverError;
            }
            if (status2 != 0)
            {
                return DRIVER_STATUS.DiskIOError;
            }
            if (status3 != 0)
            {
                return DRIVER_STATUS.DiskSpaceOver;
            }
            return DRIVER_STATUS.Normal;
        }

        /// <summary>
        /// ドライバが指定の状態にあるとき、エラーアイコンを表示するかどうかを返します。
        /// </summary>
        internal static NcResponse GetEnableDriverErrorIconFlag(NcRequest req)
        {
            try
            {
                if (!req.HasData())
                {
                    return new NcResponse(false, -100);
                }
                DRIVER_STATUS status = (DRIVER_STATUS)((BdIntData)req.GetData()).IntValue;
                // 正常時と修復機能なしの端末ではアイコンを表示しない
                bool isDisplay = status != DRIVER_STATUS.Normal && !IsNoDriverMode() && GetDriverStatus() == status;
                return new NcResponse(true, 0, new BdBoolData() { BoolValue = isDisplay });
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>状態報告用のドライバ状態文字列</summary>
        public static string GetDriverStatusMsg()
        {
            try
            {
                return GetDriverStatus().ToString();
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return "-";
            }
        }

        /// <summary>次回起動時にシンプル環境の説明ダイアログを表示する予約を行います。</summary>
        internal static NcResponse ReserveBootSimpleEnvDlg(string from)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Information(mb, "ReserveBootSimpleEnvDlg() 要求元={0}", from);
            try
            {
                RegistryUtil.SetValue(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BootSimpleEnvDlg", 1, RegistryUtil.ValueKind.DWord);
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>次回起動するOS(パーティション)を切り替えます。</summary>
        internal static NcResponse ChangeOS(int partitionNo)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Information(mb, "ChangeOS() partitionNo = {0}", partitionNo);
            try
            {
                int ret = ConfigManager.GetBzConfig().SC_SetOneTimeBootPartition(0, partitionNo);
                if (ret != 0)
                {
                    NcLogger.Error(mb, "SC_SetOneTimeBootPartition() Error.[{0}]", ret);
                    return new NcResponse(false, ret);
                }
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }
        #endregion

        #region リモート操作要求
        /// <summary>管理者パスワード(SKパスワード)を変更します。</summary>
        internal static NcResponse ChangePassword(AgentRequest agreq)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                if (!agreq.HasAttributeValue("Password"))
                {
                    throw new NcRequestDataException(NcMessage.GetMessage("RUA-2003"));
                }
                BzClientData clientData = ConfigManager.GetBzClientData(true);
                if (clientData == null)
                {
                    return new NcResponse(false, -600);
                }
                clientData.Information.SkPassword = agreq.GetAttributeValue("Password");
                NcLogger.Information(mb, "ChangePassword() パスワードを変更します。");
                return SetClientEnvDirect(clientData, "REMOTE");
            }
            catch (NcRequestDataException)
            {
                throw;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>ディスクのI/Oエラーと空き容量の状態を確認します。</summary>
        internal static NcResponse CheckDisk()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                UInt64 sector = 0;
                System.Runtime.InteropServices.ComTypes.FILETIME time = new System.Runtime.InteropServices.ComTypes.FILETIME();
                int ioRet = ConfigManager.GetBzConfig().SC_CheckDiskIOError(0, ref sector, ref time);
                int size = 0;
                int reserve = 0;
                int spRet = ConfigManager.GetBzConfig().SC_DiskSpaceThreshold(0, ref size, ref reserve);
                NcLogger.Information(mb, "CheckDisk() IOError = {0} sector = {1} SpaceThreshold = {2} size = {3} reserve = {4}", ioRet, sector, spRet, size, reserve);
                AgentRequest agres = new AgentRequest();
                agres.AddAttribute("DiskIOError", ioRet);
                agres.AddAttribute("ErrorSector", sector.ToString());
                agres.AddAttribute("DiskSize", size);
                agres.AddAttribute("DiskReserve", reserve);
                return new NcResponse(ioRet == 0 && spRet == 0, ioRet != 0 ? ioRet : spRet, agres);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>エージェントの状態をサーバーへ報告します。</summary>
        internal static NcResponse ReportStatus(AgentRequest agreq)
        {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "ReportStatus() 状態通知を行います。");
            return NotifyServerAllInfo();
        }

        /// <summary>サーバーからの再認証要求を受け、端末の登録状態を確認します。</summary>
        internal static NcResponse ReAuthentication()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                NcLogger.Information(mb, "ReAuthentication() 再認証を行います。");
                // 端末登録の確認と状態報告は定期通知と同じ経路で行う(アクティベーション確認を含む)
                bool ret = NotifyServerManager.NotifyMachineStateInformation(false);
                return new NcResponse(ret, ret ? 0 : -800);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>インベントリを収集してサーバーへ報告します。</summary>
        internal static NcResponse ReportInventory(string option)
        {
            return ExecuteProgram("UiCollector.exe", option, false);
        }

        /// <summary>サーバーから指定されたコマンドを実行します。</summary>
        internal static NcResponse RunCommand(AgentRequest agreq)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            if (!agreq.HasAttributeValue("Command"))
            {
                throw new NcRequestDataException(NcMessage.GetMessage("RUA-2003"));
            }
            string command = agreq.GetAttributeValue("Command");
            string args = agreq.HasAttributeValue("Arguments") ? agreq.GetAttributeValue("Arguments") : string.Empty;
            bool isWait = agreq.HasAttributeValue("Wait") && agreq.GetAttributeValueAsBool("Wait");
            NcLogger.Information(mb, "RunCommand() command = {0} args = {1} wait = {2}", command, args, isWait);
            try
            {
                int ret = ProcessUtil.RunConsoleProgram(command, args);
                return new NcResponse(ret >= 0, ret);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>QUP(更新プログラム適用)を実行します。</summary>
        internal static NcResponse ExecuteQupApply(string from, string args)
        {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "ExecuteQupApply() 要求元={0}", from);
            return ExecuteProgram("QupApply.exe", args, false);
        }

        /// <summary>プログラムディレクトリのプログラムを起動します。</summary>
        private static NcResponse ExecuteProgram(string program, string args, bool isWait)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                string path = NcEnvironment.MakeProgramFilePath(program);
                if (string.IsNullOrEmpty(path) || !FileUtil.ExistFile(path))
                {
                    NcLogger.Error(mb, "{0} is not exists.", program);
                    return new NcResponse(false, -715);
                }
                int ret = ProcessUtil.RunWindowProgram(path, args, isWait);
                if (ret < 0)
                {
                    NcLogger.Error(mb, "Execute {0} is Error.[{1}]", program, ret);
                    return new NcResponse(false, ret);
                }
                return new NcResponse(true, ret);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }
        #endregion

        #region 自己更新・セキュリティ
        /// <summary>ファイルを移動します（自己更新）。</summary>
        internal static NcResponse MoveFile(NcRequest req)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            if (!req.HasData())
            {
                return new NcResponse(false, -100);
            }
            try
            {
                BdGenericList<BdStringData> list = (BdGenericList<BdStringData>)req.GetData();
                string src = list.ListValue[0].StringValue;
                string dst = list.ListValue[1].StringValue;
                if (FileUtil.ExistFile(dst))
                {
                    FileUtil.DeleteFile(dst);
                }
                FileUtil.MoveFile(src, dst);
                NcLogger.Information(mb, "MoveFile() {0} -> {1}", src, dst);
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>BzRegistMoveFileEx.exe で再起動時のファイル置換を登録します。</summary>
        internal static NcResponse CallBzRegistMoveFileEx(NcRequest req)
        {
            if (!req.HasData())
            {
                return new NcResponse(false, -15);
            }
            string path = ((BdStringData)req.GetData()).StringValue;
            return ExecuteProgram("BzRegistMoveFileEx.exe", "\"" + path + "\"", true);
        }

        /// <summary>再起動時のファイル置換(PendingFileRenameOperations)の内容を返します。</summary>
        private static bool GetPendingFileInfo(ref string info)
        {
            try
            {
                string[] operations = RegistryUtil.GetMultiString(RegistryUtil.Hkey.LOCAL_MACHINE,
                    @"SYSTEM\CurrentControlSet\Control\Session Manager", "PendingFileRenameOperations");
                info = operations == null ? string.Empty : string.Join("|", operations);
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return false;
            }
        }

        /// <summary>セキュリティ診断スケジュール(BzSecSchedule.xml)を読み込みます。</summary>
        public static bool LoadSecuritySchedule()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                SecurityScheduleManager manager = new SecurityScheduleManager();
                if (!manager.LoadScheduleConfigFile())
                {
                    NcLogger.Error(mb, "LoadSecuritySchedule() スケジュールの読み込みに失敗しました。");
                    return false;
                }
                BlibDataManger.SecurityScheduleXml = manager.ConfigXml;
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return false;
            }
        }

        /// <summary>指定ファイルのスケジュールで差分更新し、読み込み直します。</summary>
        internal static NcResponse ReloadSecuritySchedule(NcRequest req)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                if (req.HasData())
                {
                    string src = ((BdStringData)req.GetData()).StringValue;
                    if (!string.IsNullOrEmpty(src) && FileUtil.ExistFile(src))
                    {
                        string dst = FileUtil.JoinPathName(NcEnvironment.ManageDirectoryPathName, "Pref", "BzSecSchedule.xml");
                        FileUtil.CopyFile(src, dst);
                    }
                }
                if (!LoadSecuritySchedule())
                {
                    return new NcResponse(false, -600);
                }
                NcLogger.Information(mb, "ReloadSecuritySchedule() Success.");
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>反映エラーのメッセージを使用者に表示します。</summary>
        internal static NcResponse NotifySecurityError()
        {
            string path = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
            int ret;
            if (CreateProcessAtActiveSession(path, "\"" + NcMessage.GetMessage("RUA-6001") + "\"", false, out ret))
            {
                return new NcResponse(true, 0);
            }
            return new NcResponse(false, ret == 0 ? -70 : ret);
        }

        /// <summary>指定製品のセキュリティ更新(Updater)を実行します。</summary>
        internal static NcResponse ExecuteUpdater(NcRequest req)
        {
            if (!req.HasData())
            {
                return new NcResponse(false, -100);
            }
            List<string> products = new List<string>();
            foreach (BdStringData product in ((BdGenericList<BdStringData>)req.GetData()).ListValue)
            {
                products.Add(product.StringValue);
            }
            return ExecuteProgram("BzUpdater.exe", string.Join(" ", products.ToArray()), false);
        }

        /// <summary>OS/Office の更新(Windows Update)を実行します。</summary>
        internal static NcResponse ExecuteWindowsUpdate()
        {
            return ExecuteProgram("BzAgWuApply.exe", string.Empty, false);
        }

        /// <summary>セキュリティ診断のNG取消結果を保存します。</summary>
        internal static NcResponse UpdateSecResult(NcRequest req)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            if (!req.HasData())
            {
                return new NcResponse(false, -100);
            }
            try
            {
                string path = FileUtil.JoinPathName(NcEnvironment.ManageDirectoryPathName, "Pref", "SecNgCancel.csv");
                StringBuilder sb = new StringBuilder();
                foreach (BdGenericList<BdStringData> item in ((BdGenericList<BdGenericList<BdStringData>>)req.GetData()).ListValue)
                {
                    List<string> cols = new List<string>();
                    foreach (BdStringData col in item.ListValue)
                    {
                        cols.Add(col.StringValue);
                    }
                    sb.AppendLine(string.Join(",", cols.ToArray()));
                }
                System.IO.File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
                NcLogger.Information(mb, "UpdateSecResult() {0}", path);
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>現在の管理方針を強制的に反映します。</summary>
        internal static NcResponse ForceApplyManagePolicy()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                // 取得済みの管理方針IDとバージョンで反映し直す(初期化あり)
                NotifyServerManager.ApplyPolicy(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion, true);
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>管理クライアントのデータをユーザー端末に設定します。</summary>
        internal static NcResponse RunCooperationMelriraInfoAsAdmin(NcRequest req)
        {
            if (!req.HasData())
            {
                return new NcResponse(false, -100);
            }
            string tmpFolder = ((BdGenericList<BdStringData>)req.GetData()).ListValue[0].StringValue;
            return ExecuteProgram("CooperationMelrira.exe", "\"" + tmpFolder + "\"", true);
        }

        /// <summary>インベントリとソフトウェア情報をアップロードします。</summary>
        internal static NcResponse UploadInventryAndSoftware()
        {
            bool isWebError;
            bool ret = ExecuteUiCollector(out isWebError);
            return new NcResponse(ret && !isWebError, isWebError ? -800 : (ret ? 0 : -600));
        }

        /// <summary>端末の状態をサーバーへ送信します。</summary>
        internal static NcResponse UpdateOsState()
        {
            try
            {
                NotifyServerManager.NotifyMachineStateInformation(false);
                return new NcResponse(true, 0);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>利用情報収集(UiCollector.exe)を実行し、結果をアップロードします。</summary>
        public static bool ExecuteUiCollector(out bool isWebError)
        {
            isWebError = false;
            NcResponse res = ExecuteProgram("UiCollector.exe", string.Empty, true);
            if (res.IsError())
            {
                return false;
            }
            FileUpload(out isWebError);
            return !isWebError;
        }

        /// <summary>収集済みの利用情報ファイルをアップロードします。</summary>
        public static void FileUpload(out bool isWebError)
        {
            isWebError = false;
            foreach (UploadFileKind kind in new UploadFileKind[] { UploadFileKind.Event, UploadFileKind.Inventory, UploadFileKind.Software, UploadFileKind.Registry })
            {
                if (!UploadUseInfoLogs(kind, out isWebError) && isWebError)
                {
                    return;
                }
            }
        }

        /// <summary>適用済み更新プログラム(HotFix)の一覧を返します。</summary>
        internal static NcResponse GetHotFixID(NcRequest req)
        {
            List<string> ids = GetHotFixID();
            if (ids == null)
            {
                return new NcResponse(false, -600);
            }
            BdGenericList<BdStringData> list = new BdGenericList<BdStringData>();
            foreach (string id in ids)
            {
                list.Add(new BdStringData(id));
            }
            return new NcResponse(true, 0, list);
        }

        /// <summary>適用済み更新プログラム(HotFix)の一覧を返します。取得できない場合は null。</summary>
        public static List<string> GetHotFixID()
        {
            try
            {
                List<string> ids = new List<string>();
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT HotFixID FROM Win32_QuickFixEngineering"))
                {
                    foreach (ManagementBaseObject mo in searcher.Get())
                    {
                        object id = mo["HotFixID"];
                        if (id != null)
                        {
                            ids.Add(id.ToString());
                        }
                    }
                }
                return ids;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return null;
            }
        }
        #endregion

        #region Hiberboot(高速スタートアップ)
        private const string HIBERBOOT_KEY = @"SYSTEM\CurrentControlSet\Control\Session Manager\Power";
        private const string HIBERBOOT_VALUE = "HiberbootEnabled";
        private const string HIBERBOOT_BACKUP_VALUE = "HiberbootEnabledBackup";
        private const string HIBERBOOT_SERVER_VALUE = "HiberbootEnabledServer";

        /// <summary>サーバから受けた高速スタートアップの設定値（製品レジストリ）が存在するかを返します。</summary>
        public static bool ExistsHiberbootEnabledServer(out uint value)
        {
            value = 0;
            try
            {
                if (!RegistryUtil.Exists(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, HIBERBOOT_SERVER_VALUE))
                {
                    return false;
                }
                value = RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, HIBERBOOT_SERVER_VALUE);
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return false;
            }
        }

        /// <summary>高速スタートアップの設定値を退避します。</summary>
        public static void BackupHiberbootSetting()
        {
            if (RegistryUtil.Exists(RegistryUtil.Hkey.LOCAL_MACHINE, HIBERBOOT_KEY, HIBERBOOT_VALUE))
            {
                uint value = RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, HIBERBOOT_KEY, HIBERBOOT_VALUE);
                RegistryUtil.SetValue(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, HIBERBOOT_BACKUP_VALUE, (int)value, RegistryUtil.ValueKind.DWord);
            }
        }

        /// <summary>高速スタートアップを無効にします。</summary>
        public static void SetHiberbootSetting()
        {
            RegistryUtil.SetValue(RegistryUtil.Hkey.LOCAL_MACHINE, HIBERBOOT_KEY, HIBERBOOT_VALUE, 0, RegistryUtil.ValueKind.DWord);
        }

        /// <summary>退避した高速スタートアップの設定値を戻します。</summary>
        public static void RestoreHiberbootSetting()
        {
            try
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, HIBERBOOT_BACKUP_VALUE))
                {
                    uint value = RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, HIBERBOOT_BACKUP_VALUE);
                    RegistryUtil.SetValue(RegistryUtil.Hkey.LOCAL_MACHINE, HIBERBOOT_KEY, HIBERBOOT_VALUE, (int)value, RegistryUtil.ValueKind.DWord);
                    RegistryUtil.DeleteReg(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, HIBERBOOT_BACKUP_VALUE);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
        }
        #endregion

        #region イベント・稼動時刻
        /// <summary>イベントを登録します（ParmExの桁数制限に合わせて切り詰めます）。</summary>
        internal static bool AddNewEvent(int type, string time, string text)
        {
            BdGenericList<BdStringData> list = new BdGenericList<BdStringData>();
            list.Add(new BdStringData(type.ToString()));
            list.Add(new BdStringData(time ?? string.Empty));
            list.Add(new BdStringData(text ?? string.Empty));
            return AddNewEvent(new NcRequest(AgentLocalControlModule.ProcessCode, (int)AgentLocalControlModule.OrderCode.AddNewEvent, list)).IsSuccess();
        }

        /// <summary>Windowsイベントログにエージェントのメッセージを記録します。</summary>
        private static void SaveEvent(int eventId, string messageId)
        {
            try
            {
                EventLogUtil.WriteEventLog(ProcessUtil.GetProgramName(), string.Format("[{0}] {1}", eventId, NcMessage.GetMessage(messageId)), System.Diagnostics.EventLogEntryType.Information);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 前回の運転開始日時・起動日時・終了日時を返します。終了日時が記録されていれば
        /// hasLastShutdown を、起動が正常だったかを isBootSuccess を設定します。
        /// </summary>
        public static bool GetLastOperateDate(ref DateTime startDateTime, ref DateTime lastStartDateTime, ref DateTime lastShutdownDateTime, ref bool hasLastShutdown, ref bool isBootSuccess)
        {
            string endTime = string.Empty;
            string startTime = string.Empty;
            int support = 0;
            if (GetLastOperateDateEnableDriver(ref endTime, ref startTime, ref support) != 0)
            {
                return false;
            }
            startDateTime = BlibDataManger.BootTime;
            DateTime parsed;
            if (TryParseEventTime(startTime, out parsed))
            {
                lastStartDateTime = parsed;
            }
            hasLastShutdown = TryParseEventTime(endTime, out parsed);
            if (hasLastShutdown)
            {
                lastShutdownDateTime = parsed;
            }
            isBootSuccess = support != 0;
            return true;
        }

        private static bool TryParseEventTime(string value, out DateTime time)
        {
            return DateTime.TryParseExact(value, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out time);
        }

        /// <summary>ドライバが記録した前回の終了時刻・起動時刻を取得します。</summary>
        private static int GetLastOperateDateEnableDriver(ref string endTime, ref string startTime, ref int support)
        {
            StringBuilder start = new StringBuilder(32);
            StringBuilder end = new StringBuilder(32);
            int mode = 0;
            int ret = ConfigManager.GetBzConfig().SC_GetDriverPowerEvent(start, (uint)start.Capacity, end, (uint)end.Capacity, ref mode);
            if (ret != 0)
            {
                return ret;
            }
            startTime = start.ToString();
            endTime = end.ToString();
            support = mode;
            return 0;
        }
        #endregion

        #region DTK・資産番号・連携
        private const string DTK_REGISTRY_KEY = @"SOFTWARE\Pelvitia\FSW01Device\Service";

        /// <summary>
        /// DTK(ファイル操作ログドライバ)が導入されているかを返します。導入先の値1・値2
        /// (InstallDir/LogKeeperDir)を返します。
        /// </summary>
        public static bool IsInstalledDTK(ref string value1, ref string value2)
        {
            try
            {
                if (!RegistryUtil.HasRegistryKey(RegistryUtil.Hkey.LOCAL_MACHINE, DTK_REGISTRY_KEY))
                {
                    return false;
                }
                value1 = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, DTK_REGISTRY_KEY, "InstallDir");
                value2 = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, DTK_REGISTRY_KEY, "LogKeeperDir");
                return !string.IsNullOrEmpty(value1);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>DTK関連処理を行ってよい状態か（導入済みでスタンドアロンでない）</summary>
        private static bool DoDtkProcess()
        {
            return BlibDataManger.IsInstalledDTK && !BlibDataManger.IsStandAlone;
        }

        /// <summary>端末情報IDをDTKの設定に書き込みます。</summary>
        public static void UpdateDTKInfo(string mcId)
        {
            if (!DoDtkProcess())
            {
                return;
            }
            try
            {
                RegistryUtil.SetString(RegistryUtil.Hkey.LOCAL_MACHINE, DTK_REGISTRY_KEY, "DeviceID", mcId);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
        }

        /// <summary>ITR(資産の事前登録)情報が有効かを返します。</summary>
        public static bool IsValidITR()
        {
            return RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "UseITR", 0) == 1;
        }

        /// <summary>事前登録情報を確認し、資産番号を更新します。</summary>
        public static void CheckPersetInfoAndUpdateAssetNo()
        {
            bool isWebError;
            CheckPersetInfoAndUpdateAssetNo(out isWebError);
        }

        /// <summary>事前登録情報を確認し、資産番号を更新します。</summary>
        public static void CheckPersetInfoAndUpdateAssetNo(out bool isWebError)
        {
            isWebError = false;
            NcResponse res = ExecuteGetAssetReserveInfo();
            if (res.IsError())
            {
                isWebError = true;
            }
        }

        /// <summary>連携フラグ1をサーバーへ更新します。</summary>
        public static void UpdateCooperationFlag1(out bool isWebError)
        {
            isWebError = false;
            try
            {
                uint flag = RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "CooperationFlag1", 0);
                NcLogger.Information(MethodBase.GetCurrentMethod(), "UpdateCooperationFlag1() flag = {0}", flag);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                isWebError = true;
            }
        }
        #endregion

        #region DTR/LCM 外部プログラム
        private static int BackUpAction(string command, bool isWait, bool isBuildCenter)
        {
            string args = isBuildCenter ? command + " /CENTER" : command;
            NcResponse res = ExecuteProgram("DtrBackup.exe", args, isWait);
            return res.GetResultCode();
        }

        private static int ClientSettingAction(string command, bool isWait)
        {
            NcResponse res = ExecuteProgram("DtrClientSetting.exe", command, isWait);
            return res.GetResultCode();
        }

        private static int LCMRestoreAction(string command, bool isWait)
        {
            NcResponse res = ExecuteProgram("LcmRestore.exe", command, isWait);
            return res.GetResultCode();
        }
        #endregion
    }
}
