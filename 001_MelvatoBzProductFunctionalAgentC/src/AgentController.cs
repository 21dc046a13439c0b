/*
 * Sends control commands to remote agents: power, logon, OS recovery, client settings, messages,
 * scripts, programs, services, monitoring and VPro. Most public methods build an AgentRequest with
 * a control code and named attributes, then pass it through the private Send overloads to one
 * shared AgentControlProcessor. Other commands are looked up by name through AgentBehaviourManager
 * and executed as behaviours. The run mode chosen at construction decides whether confirmation
 * boxes and dialogs appear and which processor call is used. The wait flag, Multiplicity and
 * AgentControlTimeout are read on every send. Static helpers read tuning values from the
 * current-user registry and from policy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;

using System.Windows.Forms;
using Melvato.BzProduct.Common;

using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Iterator;
using Melvato.Net;
using Melvato.Gui.Dialog;

using Melvato.BzProduct.Functional.AgentController.Behaviour;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg;

namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// エージェント動作制御ライブラリ
    /// </summary>
    public class AgentController : BzObject
    {
        #region Fields (共通))

        private const string CONFIDENTIAL = "Northwind Labs CONFIDENTIAL";

        
		/// <summary>
		/// Connection order read by GetConnectPriorityParameter from the AgCtrlConnectPriority
		/// registry value; the stored number is cast straight to this type.
		/// </summary>
		internal enum ConnectPriorityKind
		{
			/// <summary>
			/// Sentinel below every real order. No shown method returns it unless the registry
			/// holds that number.
			/// </summary>
			None = -1,

			Computer_ConnectInfo_IpAddress = 0, //既定

			/// <summary>
			/// Alias of the default member, so both names have the value 0 and compare equal.
			/// </summary>
			ComputerName_Ip_ConnectInfo = Computer_ConnectInfo_IpAddress,

			IpAddress_Computer_ConnectInfo =  1,

			/// <summary>
			/// Returned when the registry cannot be read or the program is not the console
			/// component; it is also the registry default.
			/// </summary>
			Auto = 10,
		}


        #endregion

        #region Fields (直接制御モード用)

        /// <summary>
        /// Single processor shared by every direct-mode send. It is created in the parameterless
        /// constructor, so it exists from construction onward, and it keeps whatever Multiplicity
        /// was last copied into it.
        /// </summary>
        readonly AgentControlProcessor acProcessor;

        #endregion

        #region Fields (メニュー制御)

        /// <summary>
        /// 動作モード
        /// </summary>
        RunMode orderRunMode = RunMode.NoScreen_Direct;

        /// <summary>
        /// エージェントの処理は待つ場合は True.
        /// </summary>
        bool isWaitProcess = true;

        #endregion

        #region enum (動作モード)

        /// <summary>
        /// 動作モード
        /// </summary>
        public enum RunMode : int
        {
            /// <summary>直接実行、画面あり</summary>
            SeeScreen_Direct = 10,

            /// <summary>直接実行、画面なし</summary>
            NoScreen_Direct = 11,

            /// <summary>CommServer経由、画面あり</summary>
            SeeScreen_ViaServer = 20,

            /// <summary>CommServer経由、画面なし</summary>
            NoScreen_ViaServer = 21,
        }

        #endregion

        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AgentController()
        {
            // Zero means "not set": Send copies Multiplicity into the processor only when it is
            // greater than zero, and copies AgentControlTimeout into every request as is.
            Multiplicity = 0;
            AgentControlTimeout = 0;
            ParentWindow = null;
            //
            this.orderRunMode = RunMode.NoScreen_Direct;
            // With Confirmable true, power, logoff, recovery and VPro commands ask for
            // confirmation whenever the controller runs in a screen mode.
            this.Confirmable = true;
            //
            this.acProcessor = new AgentControlProcessor();
        }

        /// <summary>
        /// 「画面有」での動作でのコンストラクタ
        /// </summary>
        public AgentController(IWin32Window parent) : this()
        {
            // Screen mode needs an owner window, because dialogs and the monitor are shown over
            // ParentWindow.
            if (parent == null) { throw new ArgumentNullException("「画面有」モードで parent が指定されていません"); }
            ParentWindow = parent;
            //
            this.orderRunMode = RunMode.SeeScreen_Direct;
        }

        /// <summary>
        /// 動作モード設定が可能なコンストラクタ
        /// </summary>
        public AgentController(IWin32Window parent, RunMode rm) : this()
        {
            // Only the two screen modes need a parent. For example, NoScreen_ViaServer with a null
            // parent is accepted and ParentWindow stays null.
            if (rm == RunMode.SeeScreen_Direct ||
                rm == RunMode.SeeScreen_ViaServer)
            { if (parent == null) { throw new ArgumentNullException("「画面有」モードで parent が指定されていません"); } }
            // Stored even when null, because the no-screen modes never show a window over it.
            ParentWindow = parent;
            //
            this.orderRunMode = rm;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Plain negation of IsSeeScreenMode, so it is also true for any RunMode value set through
        /// ControllerType that is not one of the two screen members.
        /// </summary>
        bool IsNotScreenMode
        {
            get { return !IsSeeScreenMode; }
        }

        /// <summary>
        /// True for both screen modes, whether direct or via server. It gates confirmation prompts
        /// and the *FromDialog methods.
        /// </summary>
        bool IsSeeScreenMode
        {
            get { return
                (this.orderRunMode == RunMode.SeeScreen_Direct) ||
                (this.orderRunMode == RunMode.SeeScreen_ViaServer); }
        }

        /// <summary>
        /// True for both server modes. Send&lt;T&gt; has no branch for these, and
        /// ConfigurePreferences and RunScript reject them before sending.
        /// </summary>
        bool IsViaServer
        {
            get { return
                (this.orderRunMode == RunMode.NoScreen_ViaServer) ||
                (this.orderRunMode == RunMode.SeeScreen_ViaServer); }
        }

        #endregion

        #region Public Methods (処理待ち)

        /// <summary>
        /// Stored flag passed into every AgentRequestData that Send&lt;T&gt; builds; it stays in
        /// effect until the next call.
        /// </summary>
        public void SetWaitProcess(bool b) 
	    { 
		    isWaitProcess = b;
	    }

        /// <summary>
        /// Returns the flag last set, which is true by default.
        /// </summary>
        public bool IsWaitProcess()
        {
   	        return isWaitProcess;
        }

        #endregion
        #region Public Properties 多重度

        /// <summary>
        /// マルチプルのモード指定.
        /// </summary>
        /// <remarks>
        /// 直接制御時のみ。CommServer 経由のときは無視される。
        /// </remarks>
		public Int32 Multiplicity 
	    {
		    // Copied into the processor on each direct send only when positive. Setting it back to
		    // 0 leaves the processor with its earlier value.
		    get; set;
	    }

        #endregion
        #region Public Properties (タイムアウト)

        /// <summary>
        /// Get PropTimeoutExへ格納する値
        /// これのみ Public で公開
        /// </summary>
        /// <returns></returns>
        public Int32 AgentControlTimeout
	    {
		    // Milliseconds or units as used by the receiver; assigned to AgentRequest.Timeout at
		    // the start of every Send<T> call.
		    get; set;
	    }

        #endregion

        #region Public Properties (Interface)

        /// <summary>
        /// モームレスで呼び出す場合のオーナーウィンドウを指定するため
        /// </summary>
        public IWin32Window ParentWindow { get; set; }

        /// <summary>
        /// When false, the methods that prompt skip the OK/Cancel box and send at once, even in
        /// screen mode.
        /// </summary>
        public bool Confirmable
        {
            get; set;
        }

        /// <summary>
        /// Exposes the run mode as an untyped object so callers can pass a name or number; the
        /// getter returns the boxed RunMode.
        /// </summary>
        public Object ControllerType
        {
            get { return orderRunMode; }
            // Converted through EnumUtil.Parse, so whatever that helper rejects fails here, and
            // the mode changes without the parent check that the constructors do.
            set { this.orderRunMode = EnumUtil.Parse<RunMode>(value); }
        }

        #endregion

        #region Public Methods (Interface)

        /// <summary>
        /// 実行中に切断する
        /// </summary>
        public void Interrupt()
        {
            // Stops the shared processor only while it reports itself running; otherwise the call
            // does nothing.
            if (this.acProcessor != null && this.acProcessor.IsRunning())
            {
                this.acProcessor.StopProcess();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Shortest form: the processor shows its monitor in screen-direct mode, and failed machine
        /// IDs and typed results are not collected.
        /// </summary>
        NcResponse Send(AgentRequest ar, AgentInfoList aglist)
        {
            return Send(ar, aglist, false);
	    }

        /// <summary>
        /// Used by PowerOn so that the caller's list receives the failed machine IDs from the
        /// processor.
        /// </summary>
        NcResponse Send(AgentRequest ar, AgentInfoList aglist, bool isNotWindow, List<String> failMcIdList)
        {
            return Send<BdBoolData>(ar, aglist, isNotWindow, null, failMcIdList);
        }

        /// <summary>
        /// Supplies a fresh fail list that the caller never sees, and a null result list.
        /// </summary>
        NcResponse Send(AgentRequest ar, AgentInfoList aglist, bool isNotWindow)
        {
            return Send<BdBoolData>(ar, aglist, isNotWindow, null, new List<String>());
        }

        /// <summary>
        /// Core dispatcher for direct mode. It checks the agent list, stamps the timeout, then
        /// picks the processor call based on orderRunMode and isNotWindow.
        /// </summary>
        NcResponse Send<T>(AgentRequest ar, AgentInfoList aglist,
            bool isNotWindow, BdGenericList<T> resultList, List<String> failMcIdList) where T : BzBaseData
        {
            // Captured once for the log calls below.
            var current = MethodBase.GetCurrentMethod();
            //
            if (aglist == null || aglist.Count <= 0) { throw new ArgumentNullException(); }
            // Overwrites any timeout the request already carried, so AgentControlTimeout always
            // wins.
            ar.Timeout = this.AgentControlTimeout;
            //
            switch (orderRunMode)
            {
                // Screen-direct mode: with isNotWindow false, SendWithMonitor is used and
                // resultList and failMcIdList are not passed, so they stay as the caller built
                // them.
                case RunMode.SeeScreen_Direct:

                    // Copied before either branch, so a positive value applies to both the
                    // monitored and the plain send.
                    if (this.Multiplicity > 0)
                    {
                        this.acProcessor.Multiplicity = this.Multiplicity;
                    }
                    // Lets a screen-mode caller fetch data without the monitor window.
                    // GetAgentEnvironment uses this to receive typed results.
                    if (isNotWindow)
                    {
                        NcLogger.Trace(current, "[AgAdp] エージェント命令送信（画面あり[無]、直接命令）");
                        return this.acProcessor.Send(new AgentRequestData(ar, aglist, this.isWaitProcess), resultList, failMcIdList);
                    }
                    NcLogger.Trace(current, "[AgAdp] エージェント命令送信（画面あり、直接命令）");
                    // Only the parent window goes along here. For PowerOn in screen mode, this
                    // means its fail list comes back empty.
                    return this.acProcessor.SendWithMonitor(new AgentRequestData(ar, aglist, this.isWaitProcess), this.ParentWindow);

                // No-screen direct mode always uses the plain processor call, with results and
                // failures collected into the lists passed in.
                case RunMode.NoScreen_Direct:

                    NcLogger.Trace(current, "[AgAdp] エージェント命令送信（画面無、直接命令）");

                    if (this.Multiplicity > 0)
                    {
                        this.acProcessor.Multiplicity = this.Multiplicity;
                    }

                    // The wait flag taken here is the controller-wide isWaitProcess, not any
                    // per-command setting.
                    return this.acProcessor.Send(new AgentRequestData(ar, aglist, this.isWaitProcess), resultList, failMcIdList);

                // Both ViaServer modes, and any other value set through ControllerType, land here.
                // The result is an error log and an unsuccessful response, with nothing sent.
                default:

                    NcLogger.Error(current, "[AgAdp] エージェント命令送信 実行エラー：あり得ない指定({0})",
                        this.orderRunMode);
                    return new NcResponse(false, "実行できません");
            }

        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Runs a named behaviour and turns every exception into a response. A behaviour without
        /// its own implementation falls back to the request-based Send.
        /// </summary>
        NcResponse Send(IAgentBehaviour behaviour)
        {
            if (behaviour == null) { throw new ArgumentNullException(); }
            //
            try
            {
                // Behaviours perform their own sending and return the final response.
                return behaviour.Execute();
            }
            //未実装の場合は、従来の補間処理、 代替処理へ
            catch (NotImplementedException)
            {
                // How and Who supply the request and the agent list for the two-argument Send,
                // which uses the processor with its monitor in screen-direct mode.
                return Send(behaviour.How, behaviour.Who);
            }
            // ユーザが実行をキャンセルした場合。設定画面で「適用」を実行した場合
            catch (NormalEndException ex)
            {
                // Caught before the general handler, because it is more specific. Both produce a
                // response built from the exception, so the caller gets a response rather than an
                // exception.
                return new NcResponse(ex);
            }
            catch (Exception ex)
            {
                return new NcResponse(ex);
            }
        }

        #endregion

        // SECTION.02 メソッド

        #region Instance Public Methods (ライブラリ)

        /// <summary>
        /// 指定したコンポーネントで初期化を実行する
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public void Initialize()
        {
	        // Default start-up: the BzAgCtrl component with startup mode True.
	        Initialize(NcComponent.BzAgCtrl, NcManager.StartupModeType.True);
	    }

        /// <summary>
        /// Starts the shared NcManager, then the processor. All failures come back as
        /// NotSupportedException, with the original exception kept as inner.
        /// </summary>
        public void Initialize(NcComponent comp, NcManager.StartupModeType type)
        {
	        try
	        {
                // Returns early if a manager is already running, which also skips
                // acProcessor.Initialize. The processor is initialised only by the call that
                // starts the manager.
                if (NcManager.IsRunning()) return;
                // The manager receives the folder this assembly was loaded from, so the path
                // follows where the library is deployed.
                NcManager.Startup(comp, type, System.IO.Path.GetDirectoryName(Assembly.GetAssembly(this.GetType()).Location));
                //
                if (this.acProcessor != null)
                {
                    // Runs only after the manager start-up succeeds, so a failed start never
                    // reaches it.
                    this.acProcessor.Initialize();
                }
	        }
	        catch (Exception ex)
	        {
		        // Keeps only the message and inner exception; callers must catch
		        // NotSupportedException rather than the original type.
		        throw new NotSupportedException(ex.Message, ex);
	        }
        }
        #endregion

        #region Instance Public Methods (ライブラリ)

        /// <summary>
        /// クライアントからのエラー結果を返す
        /// </summary>
        /// <remarks>
        /// マルチ実行の実行時に使用
        /// CommServer経由、直接命令ともに対応
        /// </remarks>
        public Dictionary<string, string> ErrorResult(NcResponse res)
        {
            // Always returns a dictionary, which is empty when res is null or has no messages.
            Dictionary<string, string> errorClients = new Dictionary<string, string>();
            // エラー処理
            if (res != null && res.HasMessage())
            {
                foreach (var msg in res.GetMessageList())
                {
                    if (!String.IsNullOrEmpty(msg))
                    {
                        try
                        {
                            // Each message is expected as "client:text". For example,
                            // "PC01:timeout" gives key "PC01" and value "timeout", and "a:b:c"
                            // keeps only "b" as the value.
                            string[] errTemp = msg.Split(':');
                            // A message with no colon throws on errTemp[1], and a repeated client
                            // key throws in Add. The empty catch skips such entries, so the first
                            // message for a client wins.
                            errorClients.Add(errTemp[0], errTemp[1]);
                        }
                        catch { }
                    }
                }
            }
            return errorClients;
        }

        #endregion

        #region Instance Public Methods (Do Commands)

        /// <summary>
        /// Looks up a behaviour by name and runs it through Send(IAgentBehaviour), so exceptions
        /// come back as error responses. The options are passed to the behaviour untouched.
        /// </summary>
        public NcResponse Dispatch(string howto, AgentInfoList aglist, params object[] options)
        {
            return Send(AgentBehaviourManager.GetBehaviour(howto, aglist, options));
        }

        public NcResponse Dispatch(string howto, AgentInfoList aglist)
        {
            return Send(AgentBehaviourManager.GetBehaviour(howto, aglist));
        }

        public NcResponse Dispatch(string howto, params AgentInfo[] aglist)
        {
            return Send(AgentBehaviourManager.GetBehaviour(howto, aglist));
        }

        public NcResponse Dispatch(string howto, IEnumerable<AgentInfo> aglist)
        {
            return Send(AgentBehaviourManager.GetBehaviour(howto, aglist));
        }

        #endregion
        #region Power Control

        /// <summary>
        /// Sends power-on to all listed agents, then returns the machine IDs that failed as the
        /// response data.
        /// </summary>
        public NcResponse PowerOn(AgentInfoList aglist)
        {
            // Prompts only when a screen exists and confirmation is enabled; cancelling returns
            // result code 0 with nothing sent.
            if (this.IsSeeScreenMode && this.Confirmable)
            {
                if (NgMessageBox.MnShow(NcMessage.GetMessage("MCN-8000"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, "MCN-8070") != DialogResult.OK)
                {
                    return new NcResponse(false, 0, "キャンセルされました");
                }
            }

            // Power-on carries a thread interval taken from the registry or policy; see
            // GetPowerOnIntervalTimeParameter.
            AgentRequest ar = new AgentRequest(AgentControlCode.PowerOn);
            // The value is an Int32, added through the AddAttribute overload that takes a number.
            ar.AddAttribute("ThreadInterval", GetPowerOnIntervalTimeParameter());

            List<String> failMcIdList = new List<String>();
            // isNotWindow false means screen-direct mode uses SendWithMonitor, which does not fill
            // failMcIdList; only no-screen direct mode passes the list to the processor.
            NcResponse res = this.Send(ar, aglist, false, failMcIdList);

            // Each failed machine ID is wrapped as a string data item, in the order the processor
            // added it.
            BdGenericList<BdStringData> bdIntDataList = new BdGenericList<BdStringData>();
            failMcIdList.ForEach(delegate(String mcId) { bdIntDataList.Add(new BdStringData(mcId)); });

            // Rebuilds the response to attach the fail list. Success flag and result code are
            // copied, and multiple messages are joined with no separator.
            return new NcResponse(res.IsSuccess(), res.GetResultCode(), res.GetMessage(String.Empty), bdIntDataList);
        }

        /// <summary>
        /// The array is wrapped in a new AgentInfoList, so the prompt and send behave as in the
        /// list overload.
        /// </summary>
        public NcResponse PowerOn(params AgentInfo[] aglist)
        {
            return this.PowerOn(new AgentInfoList(aglist));
        }

        public NcResponse PowerOn(IEnumerable<AgentInfo> aglist)
        {
            return this.PowerOn(new AgentInfoList(aglist));
        }

        /// <summary>
        /// Immediate reboot with optional confirmation; the message ID differs from the ones used
        /// for shutdown and power-on.
        /// </summary>
        public NcResponse Reboot(AgentInfoList aglist)
        {
            if (this.IsSeeScreenMode && this.Confirmable)
            {
                if (NgMessageBox.MnShow(NcMessage.GetMessage("MCN-8000"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, "MCN-8068") != DialogResult.OK)
                {
                    return new NcResponse(false, 0, "キャンセルされました");
                }
            }
            // "Immediately" tells the agent not to wait; the timer overload below sends
            // "TimerMode" instead.
            AgentRequest ar = new AgentRequest(AgentControlCode.Reboot);
            ar.AddAttribute("RebootMode", "Immediately");
            return this.Send(ar, aglist);
        }

        public NcResponse Reboot(params AgentInfo[] aglist)
        {
            return this.Reboot(new AgentInfoList(aglist));
        }

        public NcResponse Reboot(IEnumerable<AgentInfo> aglist)
        {
            return this.Reboot(new AgentInfoList(aglist));
        }

        /// <summary>
        /// Timed reboot with a message to the user. Unlike the immediate form it never prompts, so
        /// callers such as PowerControleFromDialog and DisplayMessage are the only confirmation.
        /// </summary>
        public NcResponse Reboot(AgentInfoList aglist, String message, Int32 waitTime, BTN_TYPE type)
        {
            // The wait time travels as a decimal string, while the button type is sent as its
            // Int32 value.
            AgentRequest ar = new AgentRequest(AgentControlCode.Reboot);
            ar.AddAttribute("RebootMode", "TimerMode");
            ar.AddAttribute("Message", message);
            ar.AddAttribute("WaitTime", waitTime.ToString());
            ar.AddAttribute("BtnType", (Int32)type);
            return this.Send(ar, aglist);
        }

        public NcResponse Reboot(IEnumerable<AgentInfo> aglist, String message, Int32 waitTime, BTN_TYPE type)
        {
            return this.Reboot(new AgentInfoList(aglist), message, waitTime, type);
        }

        /// <summary>
        /// Immediate shutdown with optional confirmation, built the same way as the immediate
        /// Reboot.
        /// </summary>
        public NcResponse ShutDown(AgentInfoList aglist)
	    {
            if (this.IsSeeScreenMode && this.Confirmable)
            {
                if (NgMessageBox.MnShow(NcMessage.GetMessage("MCN-8000"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, "MCN-8069") != DialogResult.OK)
                {
                    return new NcResponse(false, 0, "キャンセルされました");
                }
            }
		    // Same attribute layout as Reboot but keyed "ShutdownMode".
		    AgentRequest ar = new AgentRequest(AgentControlCode.ShutDown);
		    ar.AddAttribute("ShutdownMode", "Immediately");
		    return this.Send(ar, aglist);
	    }

        public NcResponse ShutDown(params AgentInfo[] aglist)
        {
            return this.ShutDown(new AgentInfoList(aglist));
        }

        public NcResponse ShutDown(IEnumerable<AgentInfo> aglist)
        {
            return this.ShutDown(new AgentInfoList(aglist));
        }

        /// <summary>
        /// Timed shutdown with a user message and button type; no confirmation box is shown.
        /// </summary>
        public NcResponse ShutDown(AgentInfoList aglist, String message, Int32 waitTime, BTN_TYPE type)
	    {
		    AgentRequest ar = new AgentRequest(AgentControlCode.ShutDown);
		    ar.AddAttribute("ShutdownMode", "TimerMode");
		    ar.AddAttribute("Message", message);
		    ar.AddAttribute("WaitTime", waitTime.ToString());
		    ar.AddAttribute("BtnType", (Int32)type);
		    return this.Send(ar, aglist);
	    }

        public NcResponse ShutDown(IEnumerable<AgentInfo> aglist, String message, Int32 waitTime, BTN_TYPE type)
        {
            return this.ShutDown(new AgentInfoList(aglist), message, waitTime, type);
        }

        /// <summary>
        /// Standby carries no attributes, only the control code.
        /// </summary>
        public NcResponse Standby(AgentInfoList aglist)
	    {
            if (this.IsSeeScreenMode && this.Confirmable)
            {
                if (NgMessageBox.MnShow(NcMessage.GetMessage("MCN-8000"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, "MCN-8075") != DialogResult.OK)
                {
                    return new NcResponse(false, 0, "キャンセルされました");
                }
            }

            AgentRequest ar = new AgentRequest(AgentControlCode.Standby);
            return this.Send(ar, aglist);
        }

        public NcResponse Standby(params AgentInfo[] aglist)
        {
            return this.Standby(new AgentInfoList(aglist));
        }

        public NcResponse Standby(IEnumerable<AgentInfo> aglist)
        {
            return this.Standby(new AgentInfoList(aglist));
        }


        /// <summary>
        /// クライアント再起動要求ダイアログを表示して再起動
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse RebootFromDialog(AgentInfoList aglist)
        {
            // Both dialog entry points share one dialog; the user's choice in it, not the method
            // name, decides between reboot and shutdown.
            return this.PowerControleFromDialog(aglist);
        }

        /// <summary>
        /// クライアント終了要求ダイアログを表示してシャットダウン
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse ShutDownFromDialog(AgentInfoList aglist)
        {
            return this.PowerControleFromDialog(aglist);
        }

        /// <summary>
        /// シャットダウン（電源OFF）要求ダイアログを表示してシャットダウン
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse PowerControleFromDialog(AgentInfoList aglist)
        {
            // Dialog-based methods need a screen mode. The return after the bug report produces a
            // failure response if that call returns.
            if (this.IsNotScreenMode)
            {
                BugException.ThrowBugException(MethodBase.GetCurrentMethod(),
                    "「画面表示有」のモードで実行されていません。");
                return new NcResponse(false, "「画面表示有」のモードで実行されていません。");
            }

            // The form is disposed when the block ends, after its values have been read.
            using (ShutdownRequestForm f = new ShutdownRequestForm())
            {
                if (f.ShowDialog(this.ParentWindow) == DialogResult.Cancel)
                {
                    return new NcResponse(false, "キャンセルされました");
                }
                // シャットダウン
                if (f.ShutdownKind == ShutdownRequestForm.ShutdownKindCode.PowerOff)
                {
                    // PowerOff goes to the timed ShutDown. Auto-close messages get no buttons, and
                    // any other send type gets OK/Cancel.
                    return this.ShutDown(aglist, f.Message, f.WaitTimeValue,
                        (f.SendMessage == SendMessageType.CloseAfterSpecifiedTime) ? BTN_TYPE.NONE : BTN_TYPE.OKCANCEL);
                }
                // 再起動
                else
                {
                    // Every kind other than PowerOff is treated as a reboot, using the same button
                    // rule.
                    return this.Reboot(aglist, f.Message, f.WaitTimeValue,
                        (f.SendMessage == SendMessageType.CloseAfterSpecifiedTime) ? BTN_TYPE.NONE : BTN_TYPE.OKCANCEL);
                }
            }
        }

        #endregion

        #region Instance Public Methods (ユーザーログオン)

        /// <summary>
        /// ログオンパスワード入力ダイアログを表示して実行する
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse LogonFromDialog(AgentInfoList aglist)
        {
            // Same screen-mode guard as the other dialog methods.
            if (this.IsNotScreenMode)
            {
                BugException.ThrowBugException(MethodBase.GetCurrentMethod(),
                    "「画面表示有」のモードで実行されていません。");
                return new NcResponse(false, "「画面表示有」のモードで実行されていません。");
            }
            //
            using (LogonRequestForm f = new LogonRequestForm())
            {
                if (f.ShowDialog(this.ParentWindow) == DialogResult.Cancel)
                {
                    return new NcResponse(false, "キャンセルされました");
                }
                // The dialog's user, password and domain go to Logon unchanged; Logon replaces
                // null password or domain with empty strings.
                return Logon(aglist, f.LogonUserName, f.LogonPassword, f.LogonDomainName);
            }
        }

        /// <summary>
        /// ログオン
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
	    public NcResponse Logon(AgentInfoList aglist, String logonName, String passWord, String domain)
	    {
		    // Only password and domain are replaced with empty strings when null; logonName is
		    // sent as given.
		    if (passWord == null) { passWord = String.Empty; }
		    if (domain == null) { domain = String.Empty; }
            //
		    AgentRequest ar = new AgentRequest(AgentControlCode.Logon);
		    ar.AddAttribute("LogonName", logonName);
		    ar.AddAttribute("PassWord", passWord);
		    ar.AddAttribute("Domain", domain);
            // Interval comes from the registry or policy. Outside the console component it is 0,
            // see GetRemoteLogonIntervalTimeParameter.
            ar.AddAttribute("ThreadInterval", GetRemoteLogonIntervalTimeParameter());
		    return this.Send(ar, aglist);
	    }

        public NcResponse Logon(IEnumerable<AgentInfo> aglist, String logonName, String passWord, String domain)
        {
            return this.Logon(new AgentInfoList(aglist), logonName, passWord, domain);
        }

        /// <summary>
        /// Logoff prompts like the power commands, then sends the bare control code.
        /// </summary>
        public NcResponse Logoff(AgentInfoList aglist)
	    {
            if (this.IsSeeScreenMode && this.Confirmable)
            {
                if (NgMessageBox.MnShow(NcMessage.GetMessage("MCN-8000"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, "MCN-8074") != DialogResult.OK)
                {
                    return new NcResponse(false, 0, "キャンセルされました");
                }
            }

            AgentRequest ar = new AgentRequest(AgentControlCode.Logoff);
            //
		    return this.Send(ar, aglist);
	    }

        public NcResponse Logoff(params AgentInfo[] aglist)
        {
            return this.Logoff(new AgentInfoList(aglist));
        }

        public NcResponse Logoff(IEnumerable<AgentInfo> aglist)
        {
            return this.Logoff(new AgentInfoList(aglist));
        }

        #endregion
        #region Instance Public Methods (OS復元設定)

        /// <summary>
        /// Changes the OS quick-recovery action. In screen mode with confirmation on, the prompt
        /// message depends on the action.
        /// </summary>
        public NcResponse ChangeOsQuickRecoveryMode(AgentInfoList aglist, OsQuickRecoveryAction act)
        {
            String msgProp6099 = null;

            // 確認
            if (this.IsSeeScreenMode && this.Confirmable)
            {
                // Fallback message for any action not matched by the chain below.
                msgProp6099 = "MCN-8091";
                if (act == OsQuickRecoveryAction.ForceRecovery)
                {
                    msgProp6099 = "MCN-8103";
                }
                else if (act == OsQuickRecoveryAction.NoRecoveryMode)
                {
                    msgProp6099 = "MCN-8104";
                }
                else if (act == OsQuickRecoveryAction.SetRecoveryPoint)
                {
                    msgProp6099 = "MCN-8105";
                }
                else if (act == OsQuickRecoveryAction.RecoveryMode)
                {
                    msgProp6099 = "MCN-8106";
                }
                else if (act == OsQuickRecoveryAction.UpdateMode)
                {
                    msgProp6099 = "MCN-8107";
                }
                if (NgMessageBox.MnShow(NcMessage.GetMessage("MCN-8000"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, msgProp6099) != DialogResult.OK)
                {
                    return new NcResponse(false, 0, "キャンセルされました");
                }
            }

            AgentRequest ar = new AgentRequest(AgentControlCode.ChangeOsQuickRecoveryMode);
            // Both enums travel as the decimal string of their integer value.
            ar.AddAttribute("Action", ((Int32)act).ToString());
            // This overload always sends the "not assigned" repair mode; use the three-argument
            // overload to choose one.
            ar.AddAttribute("Mode", ((Int32)RepairMode_RCHMODE.RCH_NOT_ASSIGN).ToString());
            return this.Send(ar, aglist);
        }

        /// <summary>
        /// Sends action and mode directly, with no confirmation in any mode.
        /// </summary>
        public NcResponse ChangeOsQuickRecoveryMode(AgentInfoList aglist, OsQuickRecoveryAction act, RepairMode_RCHMODE mode)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.ChangeOsQuickRecoveryMode);
            ar.AddAttribute("Action", ((Int32)act).ToString());
            ar.AddAttribute("Mode", ((Int32)mode).ToString());
            return this.Send(ar, aglist);
        }

        /// <summary>
        /// Selects the OS partition to boot; the request always asks for a reboot as well.
        /// </summary>
        public NcResponse ChangeOS(AgentInfoList aglist, Int32 partitionNo)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.ChangeOS);
            ar.AddAttribute("PartitionNo", partitionNo.ToString());
            // Fixed "true", so every partition switch is followed by a restart on the agent.
            ar.AddAttribute("Reboot", "true");
            return this.Send(ar, aglist);
        }

        /// <summary>
        /// The boot environment number is sent as the "ID" attribute in decimal.
        /// </summary>
        public NcResponse ChangeBootEnv(AgentInfoList aglist, Int32 bootEnv)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.ChangeBootEnv);
            ar.AddAttribute("ID", bootEnv.ToString());
            return this.Send(ar, aglist);
        }

        /// <summary>
        /// Sends only the control code, with no options.
        /// </summary>
        public NcResponse ReserveBootSimpleEnvDlg(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.ReserveBootSimpleEnvDlg);
            return this.Send(ar, aglist);
        }

        #endregion

        #region Instance Public Methods (クライアント環境設定)

        /// <summary>
        /// クライアントの環境設定層を開く
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse ConfigurePreferences(AgentInfoList aglist)
        {
            // ユーザインタフェース層から呼び出す
            return this.ConfigurePreferencesBody(aglist);
        }

        /// <summary>
        /// クライアントの環境設定層を開く
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        NcResponse ConfigurePreferencesBody(AgentInfoList aglist)
        {
            // Flow: fetch every agent's settings, let the user pick one client if several were
            // chosen, edit it in the console form, then push the result back.
            var current = MethodBase.GetCurrentMethod();
            //
            if (IsNotScreenMode)
            {
                BugException.ThrowBugException(current, "BzAgCtrl.ConfigurePreferences()は画面有モードで実行してください。");
                return new NcResponse(false, NcMessage.GetMessage("MCN-8034"));
            }
            // Via-server modes are refused with a visible error, because the settings fetch below
            // needs the direct processor.
            if (IsViaServer)
            {
                NcLogger.Warning(current, "BzAgCtrl.ConfigurePreferences()は直接実行モードで実行してください。");
                NgMessageBox.MnShowErrorMessage(NcMessage.GetMessage("MCN-8000"), "MCN-8067");
                return new NcResponse(false, NcMessage.GetMessage("MCN-8067"));
            }

            NcResponse result = null;
            // The busy indicator is stopped in finally, so it closes even if the fetch throws.
            NgDuringProcessing.Start("クライアント環境設定", "クライアント情報取得中・・・", this.ParentWindow);
            try
            {
                result = GetAgentEnvironment(aglist, true);
            }
            finally
            {
                // Runs after the fetch, whether or not it succeeded.
                NgDuringProcessing.Stop();
            }

            // A response without data means no client answered; this is reported before the list
            // is cast.
            if (!result.HasData())
            {
                NgMessageBox.ShowErrorMessage("指定されているクライアントの情報は取得できませんでした。",
                    NcMessage.GetMessage("MCN-8000"));
                return new NcResponse(false, NcMessage.GetMessage("MCN-8033"));
            }

            // 検索結果表示
            BdGenericList<BzClientNetData> clientDataList = (BdGenericList<BzClientNetData>)result.GetData();
            // 結果が0件の場合
            if (clientDataList.Count <= 0)
            {
                NgMessageBox.ShowErrorMessage("指定されているクライアントの情報は取得できませんでした。", "クライアント環境設定");
                return new NcResponse(false, NcMessage.GetMessage("MCN-8035"));
            }

            // The first returned client is the default choice and the baseline for the comparison
            // below.
            BzClientData bcData = clientDataList.ElementAt(0).Value;

            if (bcData == null)
            {
                return new NcResponse(false, "キャンセルされました");
            }

            // 複数選択した場合は対象エージェント選択ダイアログを表示する
            if (aglist.Count > 1)
            {
                // 復元コマンドとしての要素が違うエージェントが選択されていないかチェック
                int repairType = bcData.Information.RepairType;
                // These three properties of the first client are compared against every entry. Any
                // difference only adds a warning to the selection dialog; it never blocks editing.
                int mode = bcData.Information.Mode;
                int osKind = bcData.Information.OsKind;
                bool checkRepairType = false;
                bool checkMode = false;
                bool checkOsKind = false;

                // Includes the first element itself, which always matches.
                foreach (var value in clientDataList)
                {
                    BzClientData WkbcData = value.Value != null ? value.Value : null;
                    // Stops comparing at the first empty entry, so clients after it are not
                    // checked.
                    if (WkbcData == null) { break; }

                    if (repairType != WkbcData.Information.RepairType) { checkRepairType = true; }
                    if (mode != WkbcData.Information.Mode) { checkMode = true; }
                    if (osKind != WkbcData.Information.OsKind) { checkOsKind = true; }
                }

                // 選択ダイアログを表示する。
                using (SelectTargetAgentForm f = new SelectTargetAgentForm())
                {
                    if (checkRepairType || checkMode || checkOsKind) // 違うエージェントが含まれていた場合
                    {
                        StringBuilder sbDesc = new StringBuilder();
                        sbDesc.AppendLine("※注意※");
                        if (checkRepairType) { sbDesc.AppendLine("ことなる復元タイプのクライアントが含まれています。"); }
                        if (checkMode) { sbDesc.AppendLine("ことなる動作モードのクライアントが含まれています。"); }
                        if (checkOsKind) { sbDesc.AppendLine("ことなるＯＳタイプのクライアントが含まれています。"); }
                        f.Description = sbDesc.ToString();
                    }

                    // The dialog gets both the requested agents and the returned data so it can
                    // list them side by side.
                    f.SearchAgentInfoList = aglist;
                    f.ResultClientData = clientDataList;
                    DialogResult rt = f.ShowDialog(this.ParentWindow);
                    // Read before the cancel check, so an OK with no selection is also treated as
                    // cancel.
                    bcData = f.SelectedClientData();

                    // キャンセルボタンが押された、もしくはクライアントが一つも選択されていない場合はキャンセル
                    if (rt == DialogResult.Cancel || bcData == null)
                    {
                        return new NcResponse(false, "キャンセルされました");
                    }
                }
            }

            // クライアント環境設定層を開く
            List<string> selectedClients = new List<string>();
            // The console form is opened for exactly one client, the one chosen or the first
            // returned.
            selectedClients.Add(bcData.ConsoleDisplay.ClientName);
            using (FormBzConsole f = new FormBzConsole())
            {
                bcData.ConsoleDisplay.Set_SW_SelectClients(selectedClients);
                f.SetBzClientData(bcData);
                //
                bool bVisibleDataView    = true;
                bool bVisibleTxPriority  = true;
                bool bVisibleBootTimeout = true;
                // Two of the eight console sections are hidden; the other six are shown.
                bool bVisibleBzListView  = false;
                bool bVisibleCstmFehView = false;

                bool bVisibleCorrespion = true;
                bool bVisibleModePriority = true;
                bool bVisibleOsKind = true;

                f.SetVisibleMenu(bVisibleDataView, bVisibleTxPriority, bVisibleBootTimeout, bVisibleBzListView, bVisibleCstmFehView, bVisibleCorrespion, bVisibleModePriority, bVisibleOsKind);

                // On OK the edited data is read back, run states in aglist are cleared, and the
                // settings of the single chosen client are sent to every agent in aglist.
                if (f.ShowDialog(this.ParentWindow) != DialogResult.OK)
                {
                    NcLogger.Information(current, "[AgAdp] エージェントの環境設定はキャンセルされました。");
                    return new NcResponse(false, NcMessage.GetMessage("MCN-8036"));
                }

                // 更新したクライアント情報を取得
                BzClientData resultBcData = f.GetBzClientData();

                // 環境設定反映時にはクライアントの接続状態を未設定に設定
                aglist.ClearRunState();

                // クライアントの環境を更新
                return this.SetAgentEnvironment(aglist, resultBcData);
            }
        }

        /// <summary>
        /// 選択したクライアントの環境設定情報を取得する
        /// </summary>
        /// <param name="aginfo"></param>
        /// <returns></returns>
        public NcResponse GetAgentEnvironment(AgentInfo aginfo)
        {
            // Single-agent form: wraps the agent in a new list and sends without a result list, so
            // typed client data is not collected.
            AgentRequest ar = new AgentRequest(AgentControlCode.GetClientEnv);
            AgentInfoList aglist = new AgentInfoList();
            aglist.Add(aginfo);

            // ２回目の処理は表示するモーダルレス表示を非表示に設定
            return this.Send(ar, aglist, true);
        }

        /// <summary>
        /// 選択したクライアントの環境設定情報を取得する
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse GetAgentEnvironment(AgentInfoList aglist)
        {
            // Public list form always suppresses the monitor window.
            return this.GetAgentEnvironment(aglist, true);
        }

        /// <summary>
        /// 選択したクライアントの環境設定情報を取得する
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        NcResponse GetAgentEnvironment(AgentInfoList aglist, bool isNotWindow)
        {
            // Supplies a typed result list, which ConfigurePreferencesBody casts back to
            // BdGenericList<BzClientNetData>.
            AgentRequest ar = new AgentRequest(AgentControlCode.GetClientEnv);
            return this.Send(ar, aglist, isNotWindow, new BdGenericList<BzClientNetData>(), new List<String>());
        }


        /// <summary>
        /// クライアントの環境設定を行う
        /// </summary>
        /// <param name="aglist"></param>
        /// <param name="bcdata"></param>
        /// <returns></returns>
        public NcResponse SetAgentEnvironment(AgentInfoList aglist, BzClientData bcdata)
        {
            // The client data is converted to its network form and sent as one attribute.
            AgentRequest ar = new AgentRequest(AgentControlCode.SetClientEnv);
            ar.AddAttribute("BzClientData",
                BzClientNetData.ToNetData(bcdata));
            return this.Send(ar, aglist);
        }

        #endregion

        #region Instance Public Methods (パスワード変更)

        /// <summary>
        /// パスワードを変更する
        /// </summary>
        /// <param name="aglist"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public NcResponse ChangePassword(AgentInfoList aglist, String newPassword)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.ChangePassword);
            ar.AddAttribute("Password", newPassword);
            return this.Send(ar, aglist);
        }

        #endregion
        #region Instance Public Methods (メッセージ送信)

        /// <summary>
        /// Maps a message type to the matching request. Plain messages send DisplayMessage, while
        /// the shutdown and reboot types delegate to the timed power overloads.
        /// </summary>
        public NcResponse DisplayMessage(AgentInfoList aglist, SendMessageType messType, Int32 waitTime, String message)
        {
            switch (messType)
            {
                // Both plain message types share one request and differ only in buttons and wait
                // time.
                case SendMessageType.CloseAfterSpecifiedTime:
                case SendMessageType.CloseManualOperation:

                    AgentRequest ar = new AgentRequest(AgentControlCode.DisplayMessage);
                    ar.AddAttribute("Message", message);
                    //
                    if (messType == SendMessageType.CloseAfterSpecifiedTime)
                    {
                        // Auto-close: no buttons, and the window closes after waitTime.
                        ar.AddAttribute("BtnType", (Int32)BTN_TYPE.NONE);
                        ar.AddAttribute("WaitTime", waitTime.ToString());
                    }
                    else
                    {
                        // Manual close: OK/Cancel and a wait of "0", so waitTime is ignored for
                        // this type.
                        ar.AddAttribute("BtnType", (Int32)BTN_TYPE.OKCANCEL);
                        ar.AddAttribute("WaitTime", 0.ToString());
                    }
                    //
                    return this.Send(ar, aglist);

                // The shutdown and reboot types pass message and waitTime straight through. Only
                // the button type separates the cancelable variants.
                case SendMessageType.ShutDown:
                    return this.ShutDown(aglist, message, waitTime, BTN_TYPE.NONE);
                case SendMessageType.CancelableShutDown:
                    return this.ShutDown(aglist, message, waitTime, BTN_TYPE.OKCANCEL);

                case SendMessageType.Reboot:
                    return this.Reboot(aglist, message, waitTime, BTN_TYPE.NONE);
                case SendMessageType.CancelableReboot:
                    return this.Reboot(aglist, message, waitTime, BTN_TYPE.OKCANCEL);

                // Any other message type is rejected with an exception before anything is sent.
                default:
                    throw new NotImplementedException(messType.ToString());
            }
        }

        /// <summary>
        /// メッセージ送信要求ダイアログを表示して実行する
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse DisplayMessageFromDialog(AgentInfoList aglist)
        {
            // Shows the send-message dialog and forwards its type, wait time and text to
            // DisplayMessage.
            var current = MethodBase.GetCurrentMethod();
            //
            if (this.IsNotScreenMode)
            {
                NcLogger.Warning(current, "[AgAdp] 「画面表示有」のモードで実行されていません。モード={0}", this.orderRunMode);
                BugException.ThrowBugException(current, "「画面表示有」のモードで実行されていません。");
                return new NcResponse(false, "「画面表示有」のモードで実行されていません。");
            }

            using (SendMessageDialog f = new SendMessageDialog())
            {
                if (f.ShowDialog(this.ParentWindow) == DialogResult.Cancel)
                {
                    return new NcResponse(false, "キャンセルされました");
                }
                // Anything other than Cancel counts as confirmation here.
                return this.DisplayMessage(aglist, f.SendMessageTypeValue, f.WaitTimeValue, f.Message);
            }
        }

        /// <summary>
        /// Accepts the message type as an object and converts it with EnumUtil.Parse before the
        /// typed overload runs.
        /// </summary>
        public NcResponse DisplayMessage(AgentInfoList aglist, Object messType, Int32 waitTime, String message)
        {
            return this.DisplayMessage(aglist, EnumUtil.Parse<SendMessageType>(messType), waitTime, message);
        }

        public NcResponse DisplayMessage(IEnumerable<AgentInfo> aglist, Object messType, Int32 waitTime, String message)
        {
            return this.DisplayMessage(new AgentInfoList(aglist), messType, waitTime, message);
        }

        #endregion

        #region Instance Public Methods (ディスク状態チェック)

        /// <summary>
        /// ディスク状態チェック
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse CheckDisk(AgentInfoList aglist)
        {
            // Disk check sends only the control code.
            AgentRequest ar = new AgentRequest(AgentControlCode.CheckDisk);
            return this.Send(ar, aglist);
        }
        #endregion

        #region 磁気復元
        
        /// <summary>
        /// Sends the DoBackup control code with no attributes.
        /// </summary>
        public NcResponse SetupDataRecoveryConfig(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.DoBackup);
            return this.Send(ar, aglist); 
        }

        /// <summary>
        /// Starts a backup on each listed agent.
        /// </summary>
        public NcResponse DoBackup(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.DoBackup);
            return this.Send(ar, aglist); 
        }

        /// <summary>
        /// Sends the cancel code; it carries no identifier of a specific backup.
        /// </summary>
        public NcResponse CancelBackup(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.CancelBackup);
            return this.Send(ar, aglist); 
        }
        #endregion

        #region リモートモニタリング

        /// <summary>
        /// Runs the RemoteMonitoring behaviour directly rather than through Send(IAgentBehaviour),
        /// so its exceptions, including NotImplementedException, reach the caller.
        /// </summary>
        public NcResponse RunRemoteMonitoringController(Object mode, AgentInfoList aglist)
        {
            // A null list throws ArgumentNullException and an empty list throws
            // InvalidOperationException, both before the behaviour is looked up.
            if (aglist == null) { throw new ArgumentNullException(); }
            if (aglist.Count < 1) { throw new InvalidOperationException(); }

            String howto = "RemoteMonitoring";
            // Option order is fixed: execution mode first, then an empty string. A mode that
            // cannot be parsed falls back to Auto.
            Object[] options = new Object[]
                {
                    EnumUtil.Parse<RemoteMonitoringBehaviour.ExecMode>(
                        mode, RemoteMonitoringBehaviour.ExecMode.Auto),
                    String.Empty,
                };
            // Execute is called on whatever the manager returns for this name.
            return AgentBehaviourManager.GetBehaviour(howto, aglist, options).Execute();
        }

        /// <summary>
        /// List form defaults to Auto mode.
        /// </summary>
        public NcResponse RunRemoteMonitoringController(AgentInfoList aglist)
        {
            return RunRemoteMonitoringController(RemoteMonitoringBehaviour.ExecMode.Auto, aglist);
        }

        public NcResponse RunRemoteMonitoringController(IEnumerable<AgentInfo> aglist)
        {
            return RunRemoteMonitoringController(new AgentInfoList(aglist));
        }

        /// <summary>
        /// A single agent goes to the single-agent overload, which uses Manual mode. For example,
        /// one agent runs Manual, while two or more run Auto.
        /// </summary>
        public NcResponse RunRemoteMonitoringController(params AgentInfo[] aglist)
        {
            if (aglist == null) { throw new ArgumentNullException(); }
            // Checked after the null check, so an empty array reaches the list overload.
            if (aglist.Length == 1)
            {
                return this.RunRemoteMonitoringController(aglist[0]);
            }

            return this.RunRemoteMonitoringController(new AgentInfoList(aglist));
        }

        /// <summary>
        /// Same behaviour as remote monitoring, but forced to Vnc mode for one agent.
        /// </summary>
        public NcResponse RunRemoteKvmMonitoring(AgentInfo aginfo)
        {
            if (aginfo == null) { throw new ArgumentNullException(); }

            String howto = "RemoteMonitoring";

            AgentInfoList aglist = new AgentInfoList();
            aglist.Add(aginfo);

            // Same two-element option layout as the other monitoring calls.
            Object[] options = new Object[]
                {
                    RemoteMonitoringBehaviour.ExecMode.Vnc,
                    String.Empty,
                };
            return AgentBehaviourManager.GetBehaviour(howto, aglist, options).Execute();
        }

        /// <summary>
        /// Single-agent monitoring always uses Manual mode.
        /// </summary>
        public NcResponse RunRemoteMonitoringController(AgentInfo aginfo)
        {
            if (aginfo == null) { throw new ArgumentNullException(); }

            String howto = "RemoteMonitoring";

            AgentInfoList aglist = new AgentInfoList();
            aglist.Add(aginfo);

            // Manual mode with the same empty second option.
            Object[] options = new Object[]
                {
                    RemoteMonitoringBehaviour.ExecMode.Manual,
                    String.Empty,
                };
            return AgentBehaviourManager.GetBehaviour(howto, aglist, options).Execute();
        }

        #endregion
        #region Instance Public Methods (Ping)

        /// <summary>
        /// Pingを実行する
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse Ping(AgentInfoList aglist)
        {
            // Sends the Ping control code through the regular path.
            AgentRequest ar = new AgentRequest(AgentControlCode.Ping);
            return this.Send(ar, aglist);
        }
        #endregion

        #region Instance Public Methods (状態レポート)

        /// <summary>
        /// Plain report request with no attributes and no screen-mode check.
        /// </summary>
        public NcResponse RequestReport(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.RequestReport);
            return this.Send(ar, aglist);
        }

        /// <summary>
        /// Adds the server connection data as an attribute; its value is logged at debug level
        /// first.
        /// </summary>
        public NcResponse RequestReport(AgentInfoList aglist, String connectServerData)
        {
            var current = MethodBase.GetCurrentMethod();
            //
            AgentRequest ar = new AgentRequest(AgentControlCode.RequestReport);
            // The value is logged as given, including null.
            NcLogger.Debug(current, "connectServerData = {0}", connectServerData);
            ar.AddAttribute("ConnectServerData", connectServerData);
            //
            return this.Send(ar, aglist);
        }

        /// <summary>
        /// Adds CheckStatus "true" to an otherwise plain report request.
        /// </summary>
        public NcResponse RequestReportAndCheck(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.RequestReport);
            ar.AddAttribute("CheckStatus", "true");
            return this.Send(ar, aglist);
        }

        /// <summary>
        /// Passes null connection data, which is still added as an attribute by the overload below.
        /// </summary>
        public NcResponse RequestReport(AgentInfoList aglist, Boolean isAutoClose)
        {
            return RequestReport(aglist, null, isAutoClose);
        }

        /// <summary>
        /// Screen-only report request; when isAutoClose is true the monitor screen closes on its
        /// own.
        /// </summary>
        public NcResponse RequestReport(AgentInfoList aglist, String connectServerData, Boolean isAutoClose)
        {
            var current = MethodBase.GetCurrentMethod();
            //
            if (this.IsNotScreenMode)
            {
                NcLogger.Warning(current, "[AgAdp] 「画面表示有」のモードで実行されていません。モード={0}", this.orderRunMode);
                BugException.ThrowBugException(current, "「画面表示有」のモードで実行されていません。");
                return new NcResponse(false, "「画面表示有」のモードで実行されていません。");
            }
            //
            AgentRequest ar = new AgentRequest(AgentControlCode.RequestReport);
            // The auto-close attribute is added only when true; when false it is absent rather
            // than "false".
            if (isAutoClose)
            {
                ar.AddAttribute("MonitorScreenAutoClose", "true");
            }
            // Logged at debug level before being attached.
            NcLogger.Debug(current, "connectServerData = {0}", connectServerData);
            ar.AddAttribute("ConnectServerData", connectServerData);
            //
            return this.Send(ar, aglist);
        }
        #endregion

        #region Instance Public Methods (再認証)

        /// <summary>
        /// Sends only the control code for re-authentication.
        /// </summary>
        public NcResponse RequestReAuthentication(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.RequestReAuthentication);
            return this.Send(ar, aglist);
	    }
        #endregion

        #region Instance Public Methods (クイックアップデート)
        /// <summary>
        /// The run interval comes from policy, with 500 as the default when the policy has no
        /// value.
        /// </summary>
        public NcResponse StartQuickUpdate(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.StartQuickUpdate);

            // Read on every call, so a policy change applies to the next update.
            int RunInterval = NcPolicy.GetValueAsInt("/BzProduct/AgentControlOptions/QuickUpdateRunInterval", 500);
            ar.AddAttribute("ThreadInterval", RunInterval);
            
            return this.Send(ar, aglist);
        }
        #endregion

        #region Instance Public Methods (利用情報収集)

        /// <summary>
        /// Usage collection request with no attributes.
        /// </summary>
        public NcResponse RequestUseInfoCollect(AgentInfoList aglist)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.RequestUseInfoCollect);
            return this.Send(ar, aglist);
        }

        #endregion

        #region Instance Public Methods (スクリプト実行)

        /// <summary>
        /// ダイアログを表示して、スクリプト実行する
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse RunScriptFromDialog(AgentInfoList aglist)
        {
            // Shows the script dialog, runs the chosen file, and shows an error box only for
            // failures with a negative result code.
            var current = MethodBase.GetCurrentMethod();
            //
            if (this.IsNotScreenMode)
            {
                BugException.ThrowBugException(current, "「画面表示有」のモードで実行されていません。");
                return new NcResponse(false, "「画面表示有」のモードで実行されていません。");
            }

            using (RunScriptForm f = new RunScriptForm())
            {
                if (f.ShowDialog(this.ParentWindow) == DialogResult.Cancel)
                {
                    return new NcResponse(false, "キャンセルされました");
                }

                // The path from the dialog goes through RunScript, including its mode and file
                // checks.
                NcResponse response = this.RunScript(aglist, f.ScriptFilePath);

                // DialogにてMsg表示
                if (response.IsError() &&
                    response.GetResultCode() < 0)
                {
                    // Shown for RunScript's own -1 failures (via-server mode, missing file) and
                    // for any other negative error code; messages are joined with line breaks.
                    NgMessageBox.ShowErrorMessage(
                        StringUtil.Format("スクリプト実行でエラーが発生しました。\n{0}", response.GetMessage("\n")),
                        NcMessage.GetMessage("MCN-8000"));
                }
                return response;
            }
        }

        /// <summary>
        /// スクリプトを実行する
        /// </summary>
        /// <param name="aglist"></param>
        /// <param name="scriptFile"></param>
        /// <returns></returns>
        public NcResponse RunScript(AgentInfoList aglist, String scriptFile)
        {
            // Checks run locally before sending: via-server mode is refused, then the script file
            // must exist on this machine.
            var current = MethodBase.GetCurrentMethod();
            //
            if (this.IsViaServer)
            {
                NcLogger.Warning(current, "BzAgCtrl.RunScript()は直接実行モードで実行してください。");
                return new NcResponse(false, (int)-1, NcMessage.GetMessage("MCN-8076"));
            }

            // Existence is checked here, on the controlling side, before the path is sent to the
            // agents.
            if (!FileUtil.ExistFile(scriptFile))
            {
                return new NcResponse(false, (int)-1, "指定されたスクリプトファイルは存在しません。");
            }
            // Only the path is sent, so the agent must be able to reach the same path.
            AgentRequest ar = new AgentRequest(AgentControlCode.RunScript);
            ar.AddAttribute("ScriptFile", scriptFile);

            return this.Send(ar, aglist);
        }
        #endregion

        #region Instance Public Methods (プログラム実行)

        /// <summary>
        /// ダイアログを表示して、プログラム実行する
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse RunCommandFromDialog(AgentInfoList aglist)
        {
            // Screen-mode guard identical to the other dialog methods.
            if (this.IsNotScreenMode)
            {
                BugException.ThrowBugException(MethodBase.GetCurrentMethod(),
                    "「画面表示有」のモードで実行されていません。");
                return new NcResponse(false, "「画面表示有」のモードで実行されていません。");
            }
            using (RunCommandForm f = new RunCommandForm())
            {
                if (f.ShowDialog(this.ParentWindow) == DialogResult.Cancel)
                {
                    return new NcResponse(false, "キャンセルされました");
                }
                // The dialog's wait and active-session flags become request attributes; they do
                // not change the controller-wide isWaitProcess.
                return this.RunCommand(aglist, f.CommandPath, f.Args, f.IsWaitProcess, f.IsRunActiveSession);
            }
        }

        /// <summary>
        /// プログラムを実行する
        /// </summary>
        /// <param name="aglist"></param>
        /// <param name="programPath"></param>
        /// <param name="args"></param>
        /// <param name="isWait"></param>
        /// <param name="isActSession"></param>
        /// <returns></returns>
        public NcResponse RunCommand(AgentInfoList aglist, String programPath, String args, Boolean isWait, Boolean isActSession)
        {
            // Null program or argument text is replaced with an empty string.
            AgentRequest ar = new AgentRequest(AgentControlCode.RunCommand);
            ar.AddAttribute("Program",
                StringUtil.IsNotNull(programPath) ? programPath : String.Empty);
            ar.AddAttribute("Argument",
                StringUtil.IsNotNull(args) ? args : String.Empty);
            // The two flags are passed as Boolean values, unlike the power commands, which send
            // wait times as strings.
            ar.AddAttribute("IsWaitProcess",
                isWait);
            ar.AddAttribute("IsActiveSession",
                isActSession);
            //
            return this.Send(ar, aglist);
        }
        #endregion

        #region Instance Public Methods (サービス状態制御)

        /// <summary>
        /// Changes the state of several services in one request and adds a wait value.
        /// </summary>
        public NcResponse ChangeServiceState(AgentInfoList aglist, List<String> lstServiceName, SERVICE_STATE state, Int32 sleepWait)
        {
            AgentRequest ar = new AgentRequest(AgentControlCode.ChangeServiceState);

            // The state enum is sent by name, not by number.
            ar.AddAttribute("state", state.ToString());
            // Each service becomes its own numbered attribute. For example, two services give
            // "name_0" and "name_1", in list order.
            for (Int32 i = 0; i < lstServiceName.Count; i++)
            {
                ar.AddAttribute(String.Format("name_{0}",i), lstServiceName[i]);
            }

            // Wait value sent as a decimal string after the service names.
            ar.AddAttribute("wait", sleepWait.ToString());

            return Send(ar, aglist);
        }

        #endregion
        #region Instance Public Methods (サービス状態制御:Bladecenter固有)
        /// <summary>
        /// serviceコマンドを利用する。
        /// </summary>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse ChangeServiceStateBC(AgentInfoList aglist,String execCmd)
        {
            // The command text is sent unchanged under the "cmd" key.
            AgentRequest ar = new AgentRequest(AgentControlCode.ChangeServiceStateBC);

            ar.AddAttribute("cmd", execCmd);

            return Send(ar, aglist);
        }

        #endregion

        #region Instance Public Methods (VPro)

        /// <summary>
        /// VProのパワー制御・情報取得を行う。
        /// </summary>
        /// <param name="action">VPro_On, VPro_Off, VPro_Reset,VProInfo</param>
        /// <param name="aglist"></param>
        /// <returns></returns>
        public NcResponse VProControl(Object action, AgentInfoList aglist)
        {
            // The action may be an enum value, name or number; EnumUtil.Parse converts it before
            // the switch checks it.
            AgentControlCode acc = EnumUtil.Parse<AgentControlCode>(action);
            String msg = String.Empty;

            // Only the four VPro codes are accepted. Each power code gets a confirmation message,
            // and the info code gets none.
            switch (acc)
            {
                case AgentControlCode.VProPowerOn:
                    msg = NcMessage.GetMessage("MCN-8073");
                    break;
                case AgentControlCode.VProPowerOff:
                    msg = NcMessage.GetMessage("MCN-8072");
                    break;
                case AgentControlCode.VProPowerReset:
                    msg = NcMessage.GetMessage("MCN-8071");
                    break;
                // An empty message here skips the confirmation below, so info requests never
                // prompt.
                case AgentControlCode.VproInfo:
                    break;
                // Any other code throws before any prompt or change to the agent list.
                default:
                    throw new NotSupportedException();

            }
            // Unlike the power commands, this prompt uses the NgMessageBox.Show overload, with the
            // code's description as caption.
            if (this.IsSeeScreenMode && this.Confirmable &&
                !String.IsNullOrEmpty(msg))
            {
                if (NgMessageBox.Show(msg,
                    acc.GetDescription(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
                {
                    return new NcResponse(false, 0, "キャンセルされました");
                }
            }
            //VProControlが表示判別に使うので、対象をvpro指定
            //(KVM専用コマンドも、AgentControlCode.VProInfoは指定可能なため、個別に判別している)
            foreach (AgentInfo item in aglist)
            {
                // Changes the caller's AgentInfo objects in place; they stay marked as VPro after
                // this call.
                item.Classification = AgentInfo.AgentClassification.VPro;
            }

            // Options passed in order: control code, current timeout, and true; the behaviour runs
            // through Send(IAgentBehaviour), which catches exceptions.
            return Dispatch("VproControl", aglist, acc, this.AgentControlTimeout, true);
        }

        /// <summary>
        /// Power-on wrapper; the confirmation and dispatch happen in VProControl.
        /// </summary>
        public NcResponse VProPowerOn(AgentInfoList aglist)
        {
            return VProControl(AgentControlCode.VProPowerOn, aglist);
        }

        public NcResponse VProPowerOff(AgentInfoList aglist)
        {
            return VProControl(AgentControlCode.VProPowerOff, aglist);
        }

        public NcResponse VProPowerReset(AgentInfoList aglist)
        {
            return VProControl(AgentControlCode.VProPowerReset, aglist);
        }

        public NcResponse VproInfo(AgentInfoList aglist)
        {
            return VProControl(AgentControlCode.VproInfo, aglist);   
        }
        #endregion

        /// <summary>
        /// Casts the code to Int32 and reuses the numeric overload.
        /// </summary>
        public static String GetOrderProcessName(AgentControlCode acc)
            { return GetOrderProcessName((Int32)acc); }

        /// <summary>
        /// Returns the description of the matching control code, or null for any number or lookup
        /// that throws.
        /// </summary>
        public static String GetOrderProcessName(Int32 acc)
        {
            // Any exception from parsing or the description lookup gives null, so callers must
            // handle null.
            try
            { return EnumUtil.Parse<AgentControlCode>(acc).GetDescription(); }
            catch
            { return null; }
        }

        #region Internal Methods (設定情報)
        //
        // 内部で完走する機能の場合は ConnectTimeout, HandyTimeout, SendTimeout を与えない
        //

        /// <summary>
        /// CommServerへの接続待ち時間(ms)を返す
        /// </summary>
        /// <returns></returns>
        /// <remarks>CommServer の 0.5秒 に加えて、さらに待つ場合に指定する</remarks>
        internal static Int32 GetConnectTimeoutParameter()
        {
            // Outside the console component no extra wait is added.
            if (!NcManager.IsRunConsoleComponent)
            {
                return 0;
            }

            try
            {
                // The registry value defaults to 0 when absent; any read failure also gives 0.
                Int32 timeout = (Int32)RegistryUtil.GetDword(
                    RegistryUtil.Hkey.CurrentUser,
                    NcEnvironment.AppBaseRegistryKey,
                    "AgCtrlConnectTimeout",
                    0);
                NcLogger.Trace(MethodBase.GetCurrentMethod(),
                    "[AgCtrl] ConnectTimeoutParameter = {0}", timeout);
                return timeout;
            }
            catch (Exception)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(),
                    "[AgCtrl] ConnectTimeoutParameter = 0 (Default)");
                return 0;
            }
        }

        /// <summary>
        /// 送信コマンドのタイムアウト値(ms)を返す
        /// </summary>
        /// <returns></returns>
        internal static Int32 GetSendTimeoutParameter()
        {
            // Same pattern as the connect timeout: 0 outside the console component, when the value
            // is absent, or when the read fails.
            if (!NcManager.IsRunConsoleComponent)
            {
                return 0;
            }

            try
            {
                Int32 timeout = (Int32)RegistryUtil.GetDword(
                    RegistryUtil.Hkey.CurrentUser,
                    NcEnvironment.AppBaseRegistryKey,
                    "AgCtrlSendTimeout", 
                    0);
                NcLogger.Trace(MethodBase.GetCurrentMethod(),
                    "[AgCtrl] SendTimeoutParameter = {0}", timeout);
                return timeout;
            }
            catch (Exception)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(),
                    "[AgCtrl] SendTimeoutParameter = 0 (Default)");
                return 0;
            }
        }

        /// <summary>
        /// エージェントとのスレッド通信のインターバル時間(ms)を返す
        /// </summary>
        /// <returns></returns>
        internal static Int32 GetPowerOnIntervalTimeParameter()
        {
            // Outside the console the policy value is used, with 100 as the default.
            if (!NcManager.IsRunConsoleComponent)
            {
                return GetPowerOnIntervalTimeDefaultValue();
            }

            try
            {
                // The registry default is 0, which the check below treats as unset.
                Int32 interval = (Int32)RegistryUtil.GetDword(
                    RegistryUtil.Hkey.CurrentUser,
                    NcEnvironment.AppBaseRegistryKey,
                     "AgCtrlPowerOnInterval",
                    0);
                // Zero or negative falls back to policy. For example, with no registry value and
                // no policy, the interval is 100.
                if (interval <= 0)
                {
                    interval = GetPowerOnIntervalTimeDefaultValue();
                }
                NcLogger.Trace(MethodBase.GetCurrentMethod(),
                  "[AgCtrl] PowerOnIntervalTimeParameter = {0}", interval);
                return interval;
            }
            catch (Exception)
            {
                // A failed registry read also falls back to policy.
                Int32 interval = GetPowerOnIntervalTimeDefaultValue();
                NcLogger.Trace(MethodBase.GetCurrentMethod(),
                    "[AgCtrl] PowerOnIntervalTimeParameter = {0} (Policy)", interval);
                return interval;
            }
        }

        /// <summary>
        /// エージェントとのスレッド通信のインターバル時間(ms)を返す
        /// </summary>
        /// <returns></returns>
        static Int32 GetPowerOnIntervalTimeDefaultValue()
        {
            // Policy path for the power-on interval, with a default of 100 when absent.
            const string POLICY = "/BzProduct/AgentControlOptions/PowerOnInterval";
            return NcPolicy.GetValueAsInt(POLICY, 100);
        }

        /// <summary>
        /// エージェントとのスレッド通信のインターバル時間(ms)を返す
        /// </summary>
        /// <returns></returns>
        internal static Int32 GetRemoteLogonIntervalTimeParameter()
        {
            // Unlike the power-on interval, outside the console this returns 0 instead of the
            // policy value.
            if (!NcManager.IsRunConsoleComponent)
            {
                return 0;
            }

            try
            {
                Int32 interval = (Int32)RegistryUtil.GetDword(
                    RegistryUtil.Hkey.CurrentUser,
                    NcEnvironment.AppBaseRegistryKey,
                    "AgCtrlRemoteLogonInterval",
                    0);
                // Zero or negative falls back to policy, whose default is 0, so the result can
                // still be 0.
                if (interval <= 0)
                {
                    interval = GetRemoteLogonIntervalTimeDefaultValue();
                }
                NcLogger.Trace(MethodBase.GetCurrentMethod(),
                    "[AgCtrl] RemoteLogonIntervalTimeParameter = {0}", interval);
                return interval;
            }
            catch (Exception)
            {
                Int32 interval = GetRemoteLogonIntervalTimeDefaultValue();
                NcLogger.Trace(MethodBase.GetCurrentMethod(),
                    "[AgCtrl] RemoteLogonIntervalTimeParameter = {0} (Policy)", interval);
                return interval;
            }
        }

        /// <summary>
        /// エージェントとのスレッド通信のインターバル時間(ms)を返す
        /// </summary>
        /// <returns></returns>
        static Int32 GetRemoteLogonIntervalTimeDefaultValue()
        {
            // Policy path for the logon interval, with a default of 0.
            const string POLICY = "/BzProduct/AgentControlOptions/RemoteLogonInterval";
            return NcPolicy.GetValueAsInt(POLICY, 0);
        }

        /// <summary>
        /// ネットワークでクライアントと接続する優先順位
        /// </summary>
        /// <returns></returns>
		internal static ConnectPriorityKind GetConnectPriorityParameter()
		{
			// Non-console components always get Auto, and the registry is not read.
			if (!NcManager.IsRunConsoleComponent)
			{
				return ConnectPriorityKind.Auto;
			}
			//
			try
			{
				// Auto is the registry default when the value is missing.
				int kind = (int)RegistryUtil.GetDword(
                    RegistryUtil.Hkey.CurrentUser,
                    NcEnvironment.AppBaseRegistryKey,
                    "AgCtrlConnectPriority",
                    (uint)ConnectPriorityKind.Auto);
				NcLogger.Trace(MethodBase.GetCurrentMethod(),
					"[AgCtrl] ConnectPriorityParameter = {0}", kind);
				// Cast without a range check, so a stored 1 gives IpAddress_Computer_ConnectInfo
				// and an undefined number passes through as a numeric value.
				return (ConnectPriorityKind)kind;
			}
			catch (Exception)
			{
				NcLogger.Trace(MethodBase.GetCurrentMethod(),
					"[AgCtrl] ConnectPriorityParameter = {0} (Default)", (int)ConnectPriorityKind.Auto);
				return ConnectPriorityKind.Auto;
			}
		}

		/// <summary>
		/// Last value read or written. It starts at 2, which is neither 0 nor 1, so the first
		/// SetAutoCloseModeParameter call always writes unless a read happened first.
		/// </summary>
		static UInt32 _prevAutoCloseMode = 2;
		/// <summary>
		/// Serialises the read and write helpers so the cached value and the registry change
		/// together.
		/// </summary>
		static Object _pacmLock = new Object();

		/// <summary>
		/// クライアントの状態取得画面を自動で閉じるかどうか
		/// </summary>
		/// <returns></returns>
		internal static Boolean GetAutoCloseModeParameter()
		{
			// The read updates the cache under the same lock used by the setter.
			lock (_pacmLock)
			{
				try
				{
					// Defaults to 1 when the value is absent, so auto-close is on unless something
					// else is stored.
					_prevAutoCloseMode = RegistryUtil.GetDword(
                            RegistryUtil.Hkey.CurrentUser,
						NcEnvironment.AppBaseRegistryKey,
						"AgCtrlMonitorAutoClose", 1);
					// Only exactly 1 means true; 0, 2 or any other stored number means false.
					return _prevAutoCloseMode == 1;
				}
				catch (Exception)
				{
					// On a failed read, auto-close is reported as on and the cache keeps its
					// previous value.
					return true;
				}
			}
		}

		/// <summary>
		/// クライアントの状態取得画面を自動で閉じるかどうか
		/// </summary>
		/// <returns></returns>
		internal static void SetAutoCloseModeParameter(Boolean b)
		{
			// Takes the same lock as the getter, so a write cannot interleave with a read.
			lock (_pacmLock)
			{
				try
				{
					// true is stored as 1 and false as 0, matching what the getter treats as on.
					UInt32 dw = (UInt32)(b ? 1 : 0);
					// Skips the registry write when the value last read or written already
					// matches. This cache is kept current by GetAutoCloseModeParameter and by
					// the write below, which updates _prevAutoCloseMode.
					if (_prevAutoCloseMode == dw) { return; }
					//
					RegistryUtil.SetDword(
                        RegistryUtil.Hkey.CurrentUser,
						NcEnvironment.AppBaseRegistryKey,
						"AgCtrlMonitorAutoClose",
						dw);
					// The cache changes only after a successful write, so a failed write leaves
					// the old value and the next call tries again.
					_prevAutoCloseMode = dw;
				}
				catch (Exception)
				{
					// Write failures are swallowed; the caller gets no signal.
					return;
				}
			}
		}

        #endregion
    }
}
