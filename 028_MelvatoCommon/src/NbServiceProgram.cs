/*
 * Runs a program either as a Windows service or, when "-exe" is among its arguments, as a plain
 * process that calls OnStart itself. RunProcess is the entry point: it picks the mode, reads the
 * ServiceProgramParameter, and then either blocks in ServiceBase.Run or starts the program
 * directly. The sealed OnStart holds the service in start-pending while the framework comes up and
 * OnStartPreCheck passes, then runs StartProcess on a framework thread. The sealed stop, shutdown,
 * pause and continue handlers forward to overridable *Process hooks and log their exceptions.
 * ExitCode is shared state: -1 after construction, 0 once the framework is running or stopped, 1
 * if setup gives up, and 9 from the error handler.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using Melvato.Util;

namespace Melvato.Common {
    public abstract class NbServiceProgram : ServiceBase, INbProgram {

        /// <summary>
        /// Registers the message texts under their keys. PrepareFramework and OnStart later fetch
        /// them by key through NcFixedMessage.GetMessage, with the {0} placeholders filled in.
        /// </summary>
        static NbServiceProgram() {
            pause = new ManualResetEvent(false);
            NcFixedMessage.AddMessage(
                "NbServiceProgram-WaitFailed",
                "[NcCom] FW初期化待ちが失敗しました。",
                "[NcCom] FW initialization waiting has failed. ",
                "[NcCom] 等待FW初始化失敗。", "[NcCom] FW待初始化失败。");
            NcFixedMessage.AddMessage(
                    "NbServiceProgram-PreProcess",
                    "[NcCom] サービス起動前の個別確認処理を実行しました。 実行回数:{0}",
                    "[NcCom] Executed individual confirmation process before starting the service.  Number of executions: {0}");
            NcFixedMessage.AddMessage(
                    "NbServiceProgram-InitFailed",
                    "[NcCom] フレームワークを初期化失敗 {0}",
                    "[NcCom] Framework initialization failed {0}",
                    "[NcCom] Framework初始化失敗 {0}", "[NcCom] 架构初始化失败 {0}");
        }

        /// <summary>
        /// Static, so one event is shared by every instance; OnStop and OnShutdown reset it.
        /// </summary>
        static ManualResetEvent pause;

        /// <summary>
        /// Stays null until RunProcess fills it, which is why OnStart checks for null when it names
        /// the main thread.
        /// </summary>
        protected ServiceProgramParameter spParam;
        /// <summary>
        /// Holds the thread that NcManager.RunThread returns in OnStart; that thread runs
        /// StartProcess.
        /// </summary>
        protected Thread serviceThread;

        /// <summary>
        /// Built in the constructor with the "-exe" switch plus whatever AddArgument adds, and then
        /// handed to every framework initialisation attempt.
        /// </summary>
        protected ArgumentSupporter argSupporter;
        /// <summary>
        /// Saved by RunProcess so the parameterless PrepareFramework, used as a thread entry in
        /// OnStart, initialises with the same arguments.
        /// </summary>
        private string[] initArgs;

        /// <summary>
        /// When true, OnStart neither starts nor waits for the framework and goes straight to the
        /// pre-check loop; only the bool constructor sets it.
        /// </summary>
        protected bool _delayFlag;

        /// <summary>
        /// Zero means no device registration was made, so stop and shutdown skip Unregister.
        /// </summary>
        private IntPtr deviceEventHandle = IntPtr.Zero;

        private IContainer components;

        /// <summary>
        /// RegistErrorHandler calls the overridable UseMelvatoStanderdErrorHandler and the abstract
        /// GetNcComponent before any derived constructor body has run, so those overrides must not
        /// rely on fields set there.
        /// </summary>
        public NbServiceProgram() {
            try {
                this.InitializeComponent();

                this.serviceThread = null;

                // AddArgument is virtual and runs here from the base constructor, so derived
                // overrides see their own fields before initialisation.
                this.argSupporter = NbProgramUtil.CreateArgumentSupporter();
                this.argSupporter.AddParameter("$ExeRunning", "-exe");
                this.AddArgument(this.argSupporter);

                this.RegistErrorHandler();

                // -1 means setup has not finished yet; OnStart treats only values above zero as
                // failure.
                ExitCode = -1;

                // RunProcess later overwrites CanPauseAndContinue from the service parameter.
                CanShutdown = true;
                CanStop = true;
                CanPauseAndContinue = false;
                CanHandlePowerEvent = true;
                CanHandleSessionChangeEvent = true;
            } catch (Exception e) {
                // A failure is written straight to the event log under the program name and then
                // rethrown to the caller.
                EventLogUtil.WriteEventLog(ProcessUtil.GetProgramName(), "NbServiceProgram constructor exception " + e.StackTrace, EventLogEntryType.Error);
                throw e;
            }
        }

        /// <summary>
        /// Same setup as the parameterless constructor, but it also stores the delay choice that
        /// OnStart reads.
        /// </summary>
        public NbServiceProgram(bool delayFlag) {
            try {
                this.InitializeComponent();

                this.serviceThread = null;

                this._delayFlag = delayFlag;

                this.argSupporter = NbProgramUtil.CreateArgumentSupporter();
                this.argSupporter.AddParameter("$ExeRunning", "-exe");
                this.AddArgument(this.argSupporter);

                this.RegistErrorHandler();

                ExitCode = -1;

                CanShutdown = true;
                CanStop = true;
                CanPauseAndContinue = false;
                CanHandlePowerEvent = true;
                CanHandleSessionChangeEvent = true;
            } catch (Exception e) {
                EventLogUtil.WriteEventLog(ProcessUtil.GetProgramName(), "NbServiceProgram constructor exception " + e.StackTrace, EventLogEntryType.Error);
                throw e;
            }
        }

        /// <summary>
        /// Runs this class's stop sequence, then asks ServiceBase to stop the service.
        /// </summary>
        protected void ForceStopService() {
            this.OnStop();
            this.Stop();
        }

        /// <summary>
        /// サービス強制終了
        /// </summary>
        public void ForceStopServiceFunc() {
            this.OnStop();
            this.Stop();
        }

        /// <summary>
        /// Passed to the exception handler in RegistErrorHandler, so an error it handles leaves
        /// exit code 9.
        /// </summary>
        protected void SetErrorExitCode() {
            ExitCode = 9;
        }

        /// <summary>
        /// Raw control codes; ServiceControlHandler compares them against the int it receives.
        /// </summary>
        public enum SERVICE_CONTROL : uint {
            STOP = 0x00000001,
            PAUSE = 0x00000002,
            CONTINUE = 0x00000003,
            INTERROGATE = 0x00000004,
            SHUTDOWN = 0x00000005,
            PARAMCHANGE = 0x00000006,
            NETBINDADD = 0x00000007,
            NETBINDREMOVE = 0x00000008,
            NETBINDENABLE = 0x00000009,
            NETBINDDISABLE = 0x0000000A,
            DEVICEEVENT = 0x0000000B,
            HARDWAREPROFILECHANGE = 0x0000000C,
            POWEREVENT = 0x0000000D,
            SESSIONCHANGE = 0x0000000E,
            PRESHUTDOWN = 0x0000000F,
            TIMECHANGE = 0x00000010,
            TRIGGEREVENT = 0x00000020,
            USERMODEREBOOT = 0x00000040
        }

        /// <summary>
        /// Values written into SERVICE_STATUS.currentState before each SetServiceStatus call.
        /// </summary>
        protected enum State {
            SERVICE_STOPPED = 1,
            SERVICE_START_PENDING = 2,
            SERVICE_STOP_PENDING = 3,
            SERVICE_RUNNING = 4,
            SERVICE_CONTINUE_PENDING = 5,
            SERVICE_PAUSE_PENDING = 6,
            SERVICE_PAUSED = 7
        }

        /// <summary>
        /// Read from the eventData pointer of a session-change control; only dwSessionId is used.
        /// </summary>
        protected struct WTSSESSION_NOTIFICATION {
            public uint cbSize;
            public uint dwSessionId;
        }

        /// <summary>
        /// Field order matches the native status block. This class fills only currentState,
        /// checkPoint and waitHint and leaves the rest at zero.
        /// </summary>
        protected struct SERVICE_STATUS {
            public int serviceType;
            public int currentState;
            public int controlsAccepted;
            public int win32ExitCode;
            public int serviceSpecificExitCode;
            public int checkPoint;
            public int waitHint;
        }

        #region サービス停止

        [DllImport("ADVAPI32.DLL")]
        protected static extern bool SetServiceStatus(IntPtr hServiceStatus, ref SERVICE_STATUS lpServiceStatus);

        #endregion サービス停止

        #region Device関連

        private delegate int ServiceControlHandlerEx(int control, int eventType, IntPtr eventData, IntPtr context);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern IntPtr RegisterServiceCtrlHandlerEx(string lpServiceName, ServiceControlHandlerEx cbex, IntPtr context);

        /// <summary>
        /// Kept in a field so the delegate stays reachable while native code holds the callback;
        /// the null check also means the handler is registered only once.
        /// </summary>
        private ServiceControlHandlerEx callbackProc = null;

        /// <summary>
        /// Registers the extended control handler on the first call. It then builds a
        /// device-interface broadcast filter whose size field is its own marshalled size, copies it
        /// to unmanaged memory, and registers it against the service handle.
        /// </summary>
        private IntPtr RegisterDeviceNotification() {
            if (callbackProc == null) {
                callbackProc = new ServiceControlHandlerEx(ServiceControlHandler);
                RegisterServiceCtrlHandlerEx(this.ServiceName, callbackProc, IntPtr.Zero);
            }

            // With no service handle there is nothing to register against, for example in -exe
            // mode; the caller then keeps a zero handle.
            if (this.ServiceHandle == IntPtr.Zero) {
                return IntPtr.Zero;
            }

            DeviceNotification.DEV_BROADCAST_DEVICEINTERFACE data = new DeviceNotification.DEV_BROADCAST_DEVICEINTERFACE();
            int size = Marshal.SizeOf(data);
            data.dbcc_size = size;
            data.dbcc_devicetype = DeviceNotification.DBT_DEVTYP_DEVICEINTERFACE;
            IntPtr dataBuffer = new IntPtr();
            dataBuffer = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(data, dataBuffer, true);

            return DeviceNotification.Register(this.ServiceHandle, dataBuffer, 5);
        }

        /// <summary>
        /// Dispatches raw control codes to the managed hooks and always returns 0. A shutdown calls
        /// OnShutdown only when CanShutdown is set, but calls Stop either way. Pause and continue
        /// are dropped unless CanPauseAndContinue is set. Interrogate, hardware-profile change and
        /// unlisted codes do nothing.
        /// </summary>
        protected virtual int ServiceControlHandler(int control, int eventType, IntPtr eventData, IntPtr context) {
            switch (control) {
                case (int)SERVICE_CONTROL.STOP:
                    this.Stop();
                    break;
                case (int)SERVICE_CONTROL.SHUTDOWN:
                    if (this.CanShutdown) {
                        OnShutdown();
                    }
                    this.Stop();
                    break;
                case (int)SERVICE_CONTROL.PAUSE:
                    if (this.CanPauseAndContinue) {
                        OnPause();
                    }
                    break;
                case (int)SERVICE_CONTROL.CONTINUE:
                    if (this.CanPauseAndContinue) {
                        OnContinue();
                    }
                    break;
                case (int)SERVICE_CONTROL.SESSIONCHANGE:
                    if (this.CanHandleSessionChangeEvent) {
                        // eventData points to a WTSSESSION_NOTIFICATION for session changes, and
                        // eventType carries the reason, which is mapped onto SessionChangeReason.
                        var notify = (WTSSESSION_NOTIFICATION)Marshal.PtrToStructure(eventData, typeof(WTSSESSION_NOTIFICATION));
                        var e = EnumUtil.Parse<SessionChangeReason>(eventType);
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "SESSIONCHANGE : {0} SessionId : {1}", e, notify.dwSessionId);
                        OnSessionChange(e, notify.dwSessionId);
                    }
                    break;
                case (int)SERVICE_CONTROL.POWEREVENT:
                    if (this.CanHandlePowerEvent) {
                        // A failure to map eventType onto PowerBroadcastStatus, or any exception
                        // in OnPowerEvent, is swallowed so the callback still returns 0.
                        try {
                            var powerStatus = EnumUtil.Parse<PowerBroadcastStatus>(eventType);
                            NcLogger.Information(MethodBase.GetCurrentMethod(), "POWEREVENT : {0}", powerStatus);
                            OnPowerEvent(powerStatus);
                        } catch { }
                    }
                    break;
                case (int)SERVICE_CONTROL.DEVICEEVENT:
                    if (this.CanHandleDeviceChangeEvent) {
                        // Only arrival and remove-complete reach OnDeviceChange; other device
                        // event types are ignored.
                        switch (eventType) {
                            case DeviceNotification.DBT_DEVICEARRIVAL:
                                this.OnDeviceChange(DeviceNotification.DeviceBroadcastStatus.Arrival);
                                break;
                            case DeviceNotification.DBT_DEVICEREMOVECOMPLETE:
                                this.OnDeviceChange(DeviceNotification.DeviceBroadcastStatus.RemoveComplete);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case (int)SERVICE_CONTROL.INTERROGATE:
                    break;
                case (int)SERVICE_CONTROL.HARDWAREPROFILECHANGE:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Off unless a derived class sets it before OnStart; only then are device notifications
        /// registered and device events forwarded.
        /// </summary>
        protected bool CanHandleDeviceChangeEvent { get; set; }

        /// <summary>
        /// Called from ServiceControlHandler on device arrival or completed removal; empty by
        /// default.
        /// </summary>
        protected virtual void OnDeviceChange(DeviceNotification.DeviceBroadcastStatus deviceStatus) {
        }

        #endregion Device関連

        protected void PrepareFramework() {
            this.PrepareFramework(this.initArgs);
        }

        /// <summary>
        /// Tries up to three times (attempts 0, 1, 2) and sleeps 2000 ms before the second try and
        /// 4000 ms before the third. An attempt succeeds only if NcManager reports running
        /// afterwards; that sets ExitCode 0 and returns. An exception is logged to the event log
        /// only on the last attempt. If every attempt fails, ExitCode becomes 1, and the OnStart
        /// wait loop turns that into an error.
        /// </summary>
        private void PrepareFramework(string[] args) {
            var maxRetryCnt = 2;
            for (int currRetryCnt = 0; currRetryCnt <= maxRetryCnt; currRetryCnt++) {
                try {
                    if (currRetryCnt > 0) {
                        System.Threading.Thread.Sleep(2000 * currRetryCnt);
                    }
                    NbProgramUtil.InitializeFrameWork(args, this.GetNcComponent(), this.GetStartupMode(), this.argSupporter);

                    if (NcManager.IsRunning()) {
                        ExitCode = 0;
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "PrepareFramework() リトライ回数[{0}]。", currRetryCnt);
                        return;
                    }
                } catch (Exception e) {
                    if (currRetryCnt == maxRetryCnt) {
                        EventLogUtil.WriteEventLog(ProcessUtil.GetCurrentProsessName(), NcFixedMessage.GetMessage("NbServiceProgram-InitFailed", e.StackTrace), EventLogEntryType.Error);
                    }
                }
            }
            ExitCode = 1;
        }

        /// <summary>
        /// If the derived class opts in, it registers a handler for the component. The handler
        /// writes to the event and text logs, sends no mail, shows no window, does not force an
        /// exit, and sets ExitCode 9 through SetErrorExitCode.
        /// </summary>
        public void RegistErrorHandler() {
            if (UseMelvatoStanderdErrorHandler()) {
                var sysState = new ExceptionHandlerNotityState();
                sysState.notifyEmail = false;
                sysState.notifyEventLog = true;
                sysState.notifyTextLog = true;
                sysState.notifyWindow = false;
                sysState.exitHandler = new ErrorExitHandler(this.SetErrorExitCode);
                sysState.forcedToExit = false;

                ExceptionHandlerManager.RegistEventHandler(this.GetNcComponent(), sysState);
            }
        }

        /// <summary>
        /// The "-exe" match ignores case and may appear at any position. A null args array throws
        /// in the loop, and that exception is logged and rethrown like any other.
        /// </summary>
        public void RunProcess(string[] args) {
            initArgs = args;

            try {
                var method = MethodBase.GetCurrentMethod();
                var isExe = false;
                foreach (var arg in args) {
                    isExe = arg.ToLower().Equals("-exe");
                    if (isExe) {
                        break;
                    }
                }
                // In -exe mode the framework is initialised here on the calling thread, so OnStart
                // finds it already running and does not start its own thread.
                if (isExe) {
                    this.PrepareFramework(args);
                }

                this.spParam = this.GetServiceProgramParameter();

                this.CanPauseAndContinue = this.spParam.CanPauseAndContinue;
                this.CanShutdown = true;
                this.CanHandleSessionChangeEvent = true;

                // サービス名を指定
                this.ServiceName = this.spParam.ServiceName;

                if (isExe) {
                    this.ExecuteProcess(args);
                } else {
                    this.ExecuteServiceProcess();
                }
            } catch (Exception e) {
                EventLogUtil.WriteEventLog(ProcessUtil.GetProgramName(), "NbServiceProgram RunProcess exception " + e.StackTrace, EventLogEntryType.Error);
                throw e;
            }
        }

        /// <summary>
        /// Calls OnStart directly with the command-line arguments, then parks the calling thread in
        /// 10-minute sleeps; the loop never exits, so the program runs until the process is ended.
        /// </summary>
        private void ExecuteProcess(string[] args) {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "非サービスモードで実行されました。");
            this.OnStart(args);

            while (true) {
                // 10分 * 60秒 * 1000 = 600000 M Sec
                System.Threading.Thread.Sleep(600000);
            }
        }

        private void ExecuteServiceProcess() {
            MethodBase.GetCurrentMethod();

            // Blocks until the service control manager stops the service.
            ServiceBase.Run((ServiceBase)this);
        }

        /// <summary>
        /// Extra time is requested during pending transitions; the InvalidOperationException that
        /// this can throw is dropped.
        /// </summary>
        protected void RequestAdditionalTimeToSCM(int msec) {
            try {
                this.RequestAdditionalTime(msec);
            } catch (InvalidOperationException) {
                // サービス終了途中でサービス終了通知が来た場合の例外は無視
            }
        }

        /// <summary>
        /// Passed to every framework initialisation attempt; the default is Monitoring.
        /// </summary>
        protected virtual NcManager.StartupModeType GetStartupMode() {
            return NcManager.StartupModeType.Monitoring;
        }

        /// <summary>
        /// Returning false skips the error handler registration made from the constructor.
        /// </summary>
        protected virtual bool UseMelvatoStanderdErrorHandler() {
            return true;
        }

        /// <summary>
        /// Called from the base constructor to add options to the argument parser before it is
        /// used.
        /// </summary>
        protected virtual void AddArgument(ArgumentSupporter argSupporter) {
        }

        /// <summary>
        /// First reports start-pending, checkpoint 1, with a 30 s hint. Unless delayed, it starts
        /// PrepareFramework on a background thread if needed and polls each second, raising the
        /// checkpoint, until the framework runs. It then repeats OnStartPreCheck, registers device
        /// notifications, starts StartProcess on a framework thread, and reports running.
        /// </summary>
        protected override sealed void OnStart(string[] args) {
            EventLogUtil.WriteEventLog(ProcessUtil.GetProgramName(), "NbServiceProgram.OnStart start", EventLogEntryType.Information);

            var serviceStatus = new SERVICE_STATUS();
            IntPtr handle = this.ServiceHandle;
            serviceStatus.waitHint = 30000; //30秒
            serviceStatus.checkPoint = 1;
            serviceStatus.currentState = (int)State.SERVICE_START_PENDING;
            SetServiceStatus(handle, ref serviceStatus);

            int waitCountForOnStart = 0;

            if (!this._delayFlag) {
                if (!NcManager.IsRunning()) {
                    var th = new Thread(this.PrepareFramework);
                    th.IsBackground = true;
                    th.Start();
                    if (ExitCode > 0) {
                        return;
                    }
                }

                waitCountForOnStart = 2;
                // Each second the checkpoint is refreshed so the manager sees progress. If ready
                // after three polls, checkpoints 2, 3 and 4 are sent and the counter leaves at 5.
                // A positive ExitCode (1 from PrepareFramework or 9 from the error handler) aborts
                // the start with an exception.
                while (!NcManager.IsRunning()) {
                    ThreadUtil.Sleep(1000);
                    serviceStatus.waitHint = 30000; //30秒
                    serviceStatus.checkPoint = waitCountForOnStart;
                    serviceStatus.currentState = (int)State.SERVICE_START_PENDING;
                    SetServiceStatus(handle, ref serviceStatus);
                    if (ExitCode > 0) {
                        EventLogUtil.WriteEventLog(
                            ProcessUtil.GetCurrentProsessName(),
                            NcFixedMessage.GetMessage("NbServiceProgram-WaitFailed"),
                            EventLogEntryType.Error
                        );
                        throw new InvalidOperationException(NcFixedMessage.GetMessage("NbServiceProgram-WaitFailed"));
                    }
                    waitCountForOnStart++;
                }
            }

            // Has no upper bound: it retries each second until OnStartPreCheck returns true. It
            // continues the same checkpoint counter, which starts at 0 when the delay flag skipped
            // the framework wait, and logs the count on every failed check.
            while (true) {
                if (this.OnStartPreCheck()) {
                    break;
                }
                ThreadUtil.Sleep(1000);

                serviceStatus.waitHint = 30000; //30秒
                serviceStatus.checkPoint = waitCountForOnStart;
                serviceStatus.currentState = (int)State.SERVICE_START_PENDING;
                SetServiceStatus(handle, ref serviceStatus);

                EventLogUtil.WriteEventLog(
                        ProcessUtil.GetCurrentProsessName(),
                        NcFixedMessage.GetMessage("NbServiceProgram-PreProcess", waitCountForOnStart),
                        EventLogEntryType.Information
                        );

                waitCountForOnStart++;
            }

            if (this.CanHandleDeviceChangeEvent) {
                deviceEventHandle = RegisterDeviceNotification();
            }

            // The thread name carries the service name, or just the prefix if no parameter was
            // read.
            this.serviceThread = NcManager.RunThread("@ServiceMainThread_" + (this.spParam == null ? "" : this.spParam.ServiceName), new ThreadStart(this.StartProcess));

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcCom] Call OnStart({0})", args == null ? "args=null" : StringUtil.JoinString(args, " "));

            // The running report clears the checkpoint and wait hint.
            serviceStatus.currentState = (int)State.SERVICE_RUNNING;
            serviceStatus.waitHint = 0;
            serviceStatus.checkPoint = 0;

            SetServiceStatus(handle, ref serviceStatus);

        }

        /// <summary>
        /// Return false to keep the service start-pending and be asked again one second later.
        /// </summary>
        protected virtual bool OnStartPreCheck() {
            return true;
        }

        /// <summary>
        /// Order matters. StopProcess errors are logged and not rethrown, so unregistering devices,
        /// FinishFrameWork and the stopped report still happen. Extra time is requested before and
        /// after the hook, and ExitCode ends at 0.
        /// </summary>
        protected override sealed void OnStop() {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(thisMethod, "[NcCom] Call OnStop()");

            this.RequestAdditionalTimeToSCM(10000);

            pause.Reset();

            try {
                this.StopProcess();
            } catch (Exception e) {
                NcLogger.Error(thisMethod, "[NcCom] サービスのシャットダウン中にエラーが発生：{0} {1}", StringUtil.GetClassName(e), e.Message);
                NcLogger.WriteException(e);
            }

            this.RequestAdditionalTimeToSCM(10000);

            if (deviceEventHandle != IntPtr.Zero) {
                DeviceNotification.Unregister(deviceEventHandle);
            }

            NbProgramUtil.FinishFrameWork();

            SERVICE_STATUS stopServiceStatus = new SERVICE_STATUS();
            IntPtr stopHandle = this.ServiceHandle;
            stopServiceStatus.currentState = (int)NbServiceProgram.State.SERVICE_STOPPED;
            stopServiceStatus.waitHint = 0;
            stopServiceStatus.checkPoint = 0;
            SetServiceStatus(stopHandle, ref stopServiceStatus);

            ExitCode = 0;
        }

        /// <summary>
        /// Reached only when CanPauseAndContinue is set; errors from ContinueProcess are logged and
        /// swallowed.
        /// </summary>
        protected override sealed void OnContinue() {
            base.OnContinue();
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(thisMethod, "[NcCom] Call OnContinue()");

            this.RequestAdditionalTimeToSCM(10000);

            try {
                this.ContinueProcess();
            } catch (Exception e) {
                NcLogger.Error(thisMethod, "[NcCom] サービスの再開中にエラーが発生：{0} {1}", StringUtil.GetClassName(e), e.Message);
                NcLogger.WriteException(e);
            }
        }

        /// <summary>
        /// Like OnContinue, it runs only when pause and continue are allowed, and any exception
        /// from PauseProcess is logged and swallowed.
        /// </summary>
        protected override sealed void OnPause() {
            base.OnPause();
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(thisMethod, "[NcCom] Call OnPause()");

            this.RequestAdditionalTimeToSCM(10000);

            try {
                this.PauseProcess();
            } catch (Exception e) {
                NcLogger.Error(thisMethod, "[NcCom] サービスの一時停止中にエラーが発生：{0} {1}", StringUtil.GetClassName(e), e.Message);
                NcLogger.WriteException(e);
            }
        }

        /// <summary>
        /// Custom commands are only logged; derived classes cannot override this.
        /// </summary>
        protected override sealed void OnCustomCommand(int command) {
            base.OnCustomCommand(command);
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(thisMethod, "[NcCom] Call OnCustomCommand({0})", command);
        }

        /// <summary>
        /// ServiceBase's session callback; it only logs.
        /// </summary>
        protected override void OnSessionChange(SessionChangeDescription changeDescription) {
            base.OnSessionChange(changeDescription);
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Information(thisMethod, "[NcCom] Call OnSessionChange({0}) {1}", changeDescription.Reason, changeDescription.SessionId);
        }

        /// <summary>
        /// Hook called by ServiceControlHandler with the reason and session id taken from the raw
        /// notification.
        /// </summary>
        protected virtual void OnSessionChange(SessionChangeReason reason, uint sessionId) {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Information(thisMethod, "[NcCom] Call OnSessionChange({0}) sessionId:{1}", reason, sessionId);
        }

        /// <summary>
        /// Mirrors OnStop but calls ShutdownProcess and does not report stopped itself;
        /// ServiceControlHandler calls Stop right after.
        /// </summary>
        protected override sealed void OnShutdown() {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(thisMethod, "[NcCom] Call OnShutdown()");

            this.RequestAdditionalTimeToSCM(10000);

            pause.Reset();

            try {
                this.ShutdownProcess();
            } catch (Exception e) {
                NcLogger.Error(thisMethod, "[NcCom] サービスのシャットダウン中にエラーが発生：{0} {1}", StringUtil.GetClassName(e), e.Message);
                NcLogger.WriteException(e);
            }

            this.RequestAdditionalTimeToSCM(10000);

            if (deviceEventHandle != IntPtr.Zero) {
                DeviceNotification.Unregister(deviceEventHandle);
            }

            NbProgramUtil.FinishFrameWork();

            ExitCode = 0;
        }

        /// <summary>
        /// サービスに電源イベントが送信されたときに動作するメソッド
        /// </summary>
        /// <param name="powerStatus">システムの電源状態</param>
        /// <returns>電源イベントの再送信が許可されたときはtrue、それ以外はfalse</returns>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus) {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(thisMethod, "[NcCom] Call OnPowerEvent({0})", powerStatus.ToString());
            return base.OnPowerEvent(powerStatus);
        }

        /// <summary>
        /// Service body; OnStart runs it on serviceThread after startup checks pass.
        /// </summary>
        protected virtual void StartProcess() {
        }

        private void StartProcessWithRegistHandler() {
            if (this.CanHandleDeviceChangeEvent) {
                deviceEventHandle = RegisterDeviceNotification();
            }
            this.StartProcess();
        }

        /// <summary>
        /// Called from OnStop after the extra time request; exceptions are logged there.
        /// </summary>
        protected virtual void StopProcess() {
        }

        /// <summary>
        /// By default shutdown does the same work as stop.
        /// </summary>
        protected virtual void ShutdownProcess() {
            this.StopProcess();
        }

        protected virtual void PauseProcess() {
        }

        protected virtual void ContinueProcess() {
        }

        protected virtual void SessionLogonProcess(SessionChangeDescription changeDescription) {
        }

        protected virtual void SessionLogoffProcess(SessionChangeDescription changeDescription) {
        }

        protected virtual void SessionLockProcess(SessionChangeDescription changeDescription) {
        }

        protected virtual void SessionUnlockProcess(SessionChangeDescription changeDescription) {
        }

        /// <summary>
        /// Releases the designer container before the base class cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The name set here is a placeholder until RunProcess assigns spParam.ServiceName.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.ServiceName = "NbServiceProgram";
        }

        /// <summary>
        /// Called from the constructor, through RegistErrorHandler, and on every framework
        /// initialisation attempt.
        /// </summary>
        protected abstract NcComponent GetNcComponent();

        /// <summary>
        /// Read once in RunProcess and dereferenced at once, so it must return an object.
        /// </summary>
        protected abstract ServiceProgramParameter GetServiceProgramParameter();
    }
}
