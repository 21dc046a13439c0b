using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Offline;
using Melvato.Common;
using Melvato.Gui;
using Melvato.Gui.Dialog;
using Melvato.Gui.Util;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    /// <summary>
    /// オフラインメニュー画面
    /// </summary>
    public partial class OfflineMenuForm : Form
    {
        // コンフィグXMLオブジェクト
        LansaTraXml configXml;

        /// <summary>
        /// Null until the check, upload or closing path first needs it; after that the same
        /// instance is reused, including after backgroundWorker_DoWork has called Terminate on it.
        /// </summary>
        OfflineCheckManager offlineCheckManager = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OfflineMenuForm()
        {
            // Only builds the designer controls; the configuration is not read here but in the
            // Load handler.
            InitializeComponent();
        }

        /// <summary>
        /// コンフィグXMLをセットする
        /// </summary>
        /// <param name="xml"></param>
        public void SetConfigXml(LansaTraXml xml)
        {
            // A value set here is replaced when the Load handler runs, because LoadConfigXml
            // writes this same field through its out parameter.
            this.configXml = xml;
        }

        /// <summary>
        /// フォームロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OfflineMenuForm_Load(object sender, EventArgs e)
        {
            // コンフィグXMLのロード
            if (!OfflineXmlUtil.LoadConfigXml(LansaTraUtil.GetOfflineEnvPath(), out this.configXml))
            {
                // Loading failed, so configXml can't feed the labels or the later dialogs; the
                // error is shown and the form closes.
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-6354"), this.Text);
                // Closing from inside Load still raises FormClosing, so the exit handling there
                // runs as well.
                Close();
                // Returning here keeps the product labels from being filled from a configuration
                // that did not load.
                return;
            }

            // プロダクト情報の表示
            lbProductNameAndVersion.Text = configXml.ProductName + " " + configXml.ProductVersion;
            // The label has AutoEllipsis set in the designer, so a long name may be cut off on
            // screen; the tooltip carries the full text.
            ngTip.SetToolTip(lbProductNameAndVersion, configXml.ProductName + " " + configXml.ProductVersion);
            lbCopyright.Text = configXml.Copyright;
            ngTip.SetToolTip(lbCopyright, configXml.Copyright);
            picProductLogo.ImageLocation = Path.Combine("Images", "MELRIRA_Logo.png");
        }

        /// <summary>
        /// IPCサービスを開始する
        /// </summary>
        /// <returns></returns>
        private bool StartIpcService()
        {
            // When the agent is registered as a Windows service under the policy's service name,
            // it is uninstalled first; the bool result is not checked, so the flow goes on to the
            // executer whether or not removal worked.
            if (ServiceControl.IsExistService(NcPolicy.GetValue("/SecurityCheck/Offline/ServiceName")))
            {
                // オフラインサービスをアンインストールする。
                UninstallOfflineService();
            }

            // A second executer is never started while one is running.
            if (!ProcessUtil.IsExists("LansaTraExecuter", StringComparison.OrdinalIgnoreCase))
            {
                // StartOfflineService has already shown its own error, or the user cancelled the
                // credential prompt, so the caller only returns false.
                if (!StartOfflineService())
                {
                    return false;
                }
            }
            // The two-second pause is taken on every successful path, including when the executer
            // was already running, before callers open dialogs or connect to the service.
            Thread.Sleep(2000);

            return true;
        }

        /// <summary>
        /// セキュリティ診断ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSecurityCheck_Click(object sender, EventArgs e)
        {
            // On false, StartIpcService has already informed the user or the user cancelled, so
            // nothing more is shown here.
            if (!StartIpcService())
            {
                return;
            }

            ShowOfflineCheckDialog();
        }

        /// <summary>
        /// オフラインエージェントサービスをインスト-ルする
        /// </summary>
        /// <returns></returns>
        private bool InstallOfflineService()
        {
            // 確認メッセージダイアログを表示する
            if (NgMessageBox.Show(NcMessage.GetMessage("SEC-4103"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) !=
                DialogResult.Yes)
            {
                // Declining the confirmation returns false before any process is launched.
                return false;
            }
            // Null credentials make RunProcessAsAdmin start the program through the shell as the
            // logged-on user.
            string username = null;
            string password = null;

            // コンソールアプリケーションをログオンユーザーで実行
            ProcessExitCode ret;
            // Credentials are asked for only on an NT5 kernel and only for a non-administrator;
            // elsewhere the credentials stay null and elevation is left to the runas verb set in
            // RunProcessAsAdmin.
            if (OsInformation.IsNT5Kernel() && !UserInformation.CurrentUser().IsAdministrators)
            {
                using (var authDialog = new AdminAccountDialog())
                {
                    if (authDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        username = authDialog.GetAccount();
                        password = authDialog.GetPassword();
                    }
                    else
                    {
                        // Cancelling the credential dialog aborts with false before anything is
                        // started.
                        return false;
                    }
                }
            }
            // Lets queued window messages run so the closed credential dialog is repainted away
            // before the processing dialog appears.
            Application.DoEvents();

            // 処理中メッセージダイアログを表示
            NgDuringProcessing.Start(this.Text, NcMessage.GetMessage("SEC-4116"));

            // Waits for exit (bWait true), so success depends on the installer's exit code; null
            // args leave Arguments unset.
            ret = RunProcessAsAdmin("LansaTraAgentInst.exe", null, username, password, true);

            // 処理中メッセージダイアログを閉じる
            NgDuringProcessing.Stop();
            // ERROR covers both a launch exception and any nonzero exit code; logon failure gets
            // its own message.
            if (ret == ProcessExitCode.ERROR)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4106"), this.Text);
                return false;
            }
            else if (ret == ProcessExitCode.ERROR_LOGON_FAILURE)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4119"), this.Text);
                return false;
            }
            return true;
        }

        /// <summary>
        /// オフラインエージェントサービスを開始する
        /// </summary>
        /// <returns></returns>
        private bool StartOfflineService()
        {
            string username = null;
            string password = null;

            // コンソールアプリケーションを管理者権限で実行
            if (OsInformation.IsNT5Kernel() && !UserInformation.CurrentUser().IsAdministrators)
            {
                using (var authDialog = new AdminAccountDialog())
                {
                    if (authDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        username = authDialog.GetAccount();
                        password = authDialog.GetPassword();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            Application.DoEvents();

            // 処理中メッセージダイアログを表示
            GuiUtil.StartProcessing(this);

			// bWait is false, so SUCCESS only means the process started; only launch failures and
			// logon failures can be reported, and the executer keeps running on its own.
			ProcessExitCode ret = RunProcessAsAdmin("LansaTraExecuter.exe", "", username, password, false);

			// 処理中メッセージダイアログを閉じる
			GuiUtil.StopProcessed();
            // Because there is no wait, a failure inside the executer after start is not seen
            // here.
            if (ret == ProcessExitCode.ERROR)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4108"), this.Text);
                return false;
            }
            else if (ret == ProcessExitCode.ERROR_LOGON_FAILURE)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4119"), this.Text);
                return false;
            }
            return true;
        }

        /// <summary>
        /// オフラインエージェントサービスをアンインストールする
        /// </summary>
        /// <returns></returns>
        private bool UninstallOfflineService()
        {
            string username = null;
            string password = null;

            // エージェントプログラム（コンソールアプリケーション）を管理者権限で実行
            ProcessExitCode ret;
            if (OsInformation.IsNT5Kernel() && !UserInformation.CurrentUser().IsAdministrators)
            {
                using (var authDialog = new AdminAccountDialog())
                {
                    if (authDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        username = authDialog.GetAccount();
                        password = authDialog.GetPassword();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            Application.DoEvents();

            // 処理中メッセージダイアログを表示
            GuiUtil.StartProcessing(this);

            // Not waited on, so SUCCESS only means the uninstaller was launched; StartIpcService
            // continues at once without knowing whether the service is gone.
            ret = RunProcessAsAdmin("LansaTraAgentInst.exe", "/uninstall", username, password, false);

            // 処理中メッセージダイアログを閉じる
            GuiUtil.StopProcessed();
            if (ret == ProcessExitCode.ERROR)
            {
                // Failures here are only logged and never shown, unlike the install and start
                // paths, which show message boxes.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "セキュリティ診断を実行するためのWindowsサービスのアンインストールに失敗しました。");
                return false;
            }
            else if (ret == ProcessExitCode.ERROR_LOGON_FAILURE)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ユーザー名、または、パスワードが間違っていたため、アンインストールに失敗しました。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true at the first listed module that is missing from the install directory or
        /// newer than the installed copy, and false when none differ or when any precondition below
        /// fails.
        /// </summary>
        private bool IsUpdateModule()
        {
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            // Module names come from the name attributes of the policy's Module elements; null
            // means that policy entry could not be read.
            string[] serviceModuleList = NcPolicy.GetAttributeValues("/SecurityCheck/Offline/ServiceModuleList/Module", "name");

            if (serviceModuleList == null)
            {
                NcLogger.Error(methodBase, "ポリシーのServiceModuleListの値が不正です");
                return false;
            }

            List<string> moduleList = new List<string>();
            foreach (string filename in serviceModuleList)
            {
                moduleList.Add(filename);
            }

            // Every listed module must exist beside this program; a single missing file returns
            // false before any comparison is made.
            string srcPath = GetCurrentPath();
            foreach (string filename in moduleList)
            {
                if (!FileUtil.ExistFile(FileUtil.JoinPathName(srcPath, filename)))
                {
                    NcLogger.Error(methodBase, "アップデートに必要なファイルが存在しません {0}", FileUtil.JoinPathName(srcPath, filename));
                    return false;
                }
            }

            // If the install directory named by policy does not exist, there is nothing to compare
            // against, so no update is reported.
            string dstPath = NcPolicy.GetValue("/SecurityCheck/Offline/ServiceInstallPath");
            if (!FileUtil.ExistDirectory(dstPath))
            {
                NcLogger.Error(methodBase, "オフラインエージェントがインストールされていません {0}", dstPath);
                return false;
            }

            // Modules are checked in policy order and the loop returns at the first difference, so
            // later modules are not examined.
            foreach (string filename in moduleList)
            {
                string srcFileName = FileUtil.JoinPathName(srcPath, filename);
                string dstFileName = FileUtil.JoinPathName(dstPath, filename);

                FileInfo srcFile = null;
                FileInfo dstFile = null;
                if (FileUtil.ExistFile(srcFileName))
                    srcFile = new FileInfo(srcFileName);
                if (FileUtil.ExistFile(dstFileName))
                    dstFile = new FileInfo(dstFileName);

                // 更新先ファイルが存在しない場合
                if (dstFile == null)
                {
                    // A module absent from the install directory counts as an update, with no
                    // version or time check.
                    NcLogger.Trace(methodBase, "新規モジュールあり ファイル：{0}", srcFileName);
                    return true;
                }

                string extension = FileUtil.GetExtension(filename);
                NcLogger.Trace(methodBase, "extention:{0}", extension);
                // Only the exact strings .exe and .dll take the version branch; every other
                // extension is compared by last write time.
                if (extension == ".exe" || extension == ".dll")
                {
                    FileVersionInfo srcInfo = FileVersionInfo.GetVersionInfo(srcFileName);
                    FileVersionInfo dstInfo = FileVersionInfo.GetVersionInfo(dstFileName);

                    Version srcVer = new Version(srcInfo.FileVersion);
                    Version dstVer = new Version(dstInfo.FileVersion);

                    NcLogger.Trace(methodBase, "srcVersion:{0}", srcVer.ToString());
                    NcLogger.Trace(methodBase, "dstVersion:{0}", dstVer.ToString());

                    // Equal or older versions do not return; the loop moves to the next module
                    // without a timestamp check.
                    if (srcVer.CompareTo(dstVer) > 0)
                    {
                        NcLogger.Trace(methodBase, "アップデートモジュールあり ファイル：{0}", srcFileName);
                        return true;
                    }
                }
                else
                {
                    NcLogger.Trace(methodBase, "srcFile.LastWriteTime:{0}", srcFile.LastWriteTime);
                    NcLogger.Trace(methodBase, "dstFile.LastWriteTime:{0}", dstFile.LastWriteTime);

                    // バージョン情報が無い場合は時間比較を行う。
                    if (srcFile.LastWriteTime > dstFile.LastWriteTime)
                    {
                        // Only a strictly newer source write time counts; an equal or older source
                        // file moves on to the next module.
                        NcLogger.Trace(methodBase, "アップデートモジュールあり ファイル：{0}", srcFileName);
                        return true;
                    }
                }
            }
            // Reached only when every listed module is present in both places and none is newer at
            // the source.
            return false;
        }

        /// <summary>
        /// Confirms with the user, then runs the installer with /update and waits; declining
        /// returns true, while a cancelled credential prompt or a failed run returns false after
        /// its own message.
        /// </summary>
        private bool UpdateServicesModule()
        {
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            // 上書き確認メッセージダイアログを表示する
            if (NgMessageBox.Show(NcMessage.GetMessage("SEC-4127"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) !=
                DialogResult.Yes)
            {
                // Declining the overwrite is reported as true, the same value as a completed
                // update.
                return true;
            }

            string username = null;
            string password = null;

            // エージェントプログラム（コンソールアプリケーション）ををログオンユーザーで実行
            ProcessExitCode ret;
            if (OsInformation.IsNT5Kernel() && !UserInformation.CurrentUser().IsAdministrators)
            {
                using (var authDialog = new AdminAccountDialog())
                {
                    if (authDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        username = authDialog.GetAccount();
                        password = authDialog.GetPassword();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            Application.DoEvents();

            // 処理中メッセージダイアログを表示
            GuiUtil.StartProcessing(this);

            // Waits for the installer, so the exit code decides between SUCCESS and ERROR.
            ret = RunProcessAsAdmin("LansaTraAgentInst.exe", "/update", username, password, true);

            // 処理中メッセージダイアログを閉じる
            GuiUtil.StopProcessed();
            if (ret == ProcessExitCode.ERROR)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4128"), this.Text);
                return false;
            }
            else if (ret == ProcessExitCode.ERROR_LOGON_FAILURE)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4119"), this.Text);
                return false;
            }
            return true;
        }

        string GetCurrentPath()
        {
            // Gives the folder holding this program's executable; GetCurrentProcessPath below
            // reaches the same folder through Path.GetDirectoryName.
            return FileUtil.GetParentDirectoryOfFilePath(ProcessUtil.GetProgramFullPathName());
        }

        /// <summary>
        /// セキュリティ診断ダイアログ画面表示
        /// </summary>
        private void ShowOfflineCheckDialog()
        {
            // The dialog is disposed when the using block ends, so every value is read from it
            // before the worker starts and only copies travel in args.
            using (var dialog = new OfflineCheckDialog(this.configXml))
            {
                // Any result other than OK leaves the form visible and starts no check.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // UIスレッドを止めないように.
                    Visible = false;
                    // The form stays hidden until backgroundWorker_RunWorkerCompleted sets Visible
                    // back to true.
                    Application.DoEvents();

                    // メッセージダイアログを表示する
                    NgDuringProcessing.Start(this.Text, NcMessage.GetMessage("SEC-4117"));

                    if (offlineCheckManager == null)
                    {
                        offlineCheckManager = new OfflineCheckManager();
                    }

                    // セキュリティ診断
                    string machineId = dialog.GetMCID();
                    // The dialog getters are called while the dialog still exists, before
                    // disposal.
                    string assetNo = dialog.GetAssetNo();
                    string machineType = dialog.GetMachineType();
                    // Policy id and version default to the configuration values and stay so unless
                    // OfflineTarget is 1.
                    long policyId = this.configXml.PolicyId;
                    string policyVersion = this.configXml.PolicyVersion;

                    // オフライン版のみポリシーを検索
                    if (this.configXml.OfflineTarget == 1)
                    {
                        // グリッドから選択された値を設定
                        DataGridViewRow dgvr = dialog.GetSelectedRow();
                        // The selected row's POLICY_ID text must parse as a long, for example "42"
                        // gives 42L; a row must be selected for these cells to be read.
                        policyId = long.Parse(dgvr.Cells["POLICY_ID"].Value.ToString());
                        policyVersion = dgvr.Cells["POLICY_VERSION"].Value.ToString();
                    }

                    // The worker is not kept in a field; its completion handler is what brings the
                    // form back. Cancellation is enabled but never requested here.
                    BackgroundWorker backgroundWorker = new BackgroundWorker();
                    backgroundWorker.WorkerSupportsCancellation = true;
                    backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
                    // The element order is the contract with backgroundWorker_DoWork, which
                    // unpacks by index 0 to 5; policyId is boxed as long so the cast there
                    // matches.
                    object[] args = new object[] { offlineCheckManager, machineId, assetNo, policyId, policyVersion, machineType };
                    // Returns at once; the check runs on a thread-pool thread while the processing
                    // dialog stays up.
                    backgroundWorker.RunWorkerAsync(args);
                }
            }
        }

        /// <summary>
        /// バックグラウンドスレッドの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var method = MethodBase.GetCurrentMethod();

            // Indices match the array built in ShowOfflineCheckDialog: manager, machine id, asset
            // number, policy id, policy version, machine type.
            object[] args = (object[])e.Argument;
            OfflineCheckManager manager = (OfflineCheckManager)args[0];
            string machineId = args[1].ToString();
            string assetNo = args[2].ToString();
            // Unboxing needs a boxed long exactly; a boxed int would throw here.
            long policyId = (long)args[3];
            string policyVersion = args[4].ToString();
            string machineType = args[5].ToString();

            // The host name is only used for the entry appended to the checked-machines list.
            string hostName = System.Environment.MachineName;

            try
            {
                OfflineCheckResult result;

                // HideProcessing, which stops the processing dialog, is handed to the manager as a
                // callback.
                if (manager.ExecuteSecurityCheck(machineId, assetNo, policyId, policyVersion, HideProcessing))
                {
                    // The result display is attempted only after a successful check; if it fails,
                    // the copy and list steps below still run.
                    if (manager.ShowSecurityCheckResult(machineId, assetNo))
                    {
                        result = OfflineCheckResult.SUCCESS;
                    }
                    else
                    {
                        result = OfflineCheckResult.ERROR_SHOW_RESULT;
                    }

                    // ITR有りの場合のみ、ITRポリシーをMCR値としてコピーする
                    if (configXml.UseFunctional.Itr)
                    {
                        OfflinePersetControlUtil OPCUtil = new OfflinePersetControlUtil(configXml);
                        // Runs only when the configuration enables the Itr function.
                        OPCUtil.MoveInfTempToResult(machineId, assetNo);

                    }

                    // 診断済み端末リストに追加する。
                    OfflineIniUtil.AppendIniFile(LansaTraUtil.GetOfflineResultPath(assetNo), machineId, assetNo, machineType, hostName);
                }
                else
                {
                    // A failed check skips the result display, the copy and the list entry.
                    result = OfflineCheckResult.ERROR_CHECK;
                }

                // If an exception escapes, Result is never set and e.Error carries it; the
                // completion handler then treats the run as ERROR_CHECK.
                e.Result = result;
            }
            finally
            {
                // The finally runs after success and after exceptions; any failure showing the
                // dialog is swallowed so Terminate is still reached.
                try
                {
                    NgDuringProcessing.Start(this.Text, NcMessage.GetMessage("SEC-4118"));
                    Application.DoEvents();
                }
                catch (Exception) { }

                // The manager is terminated after every run, yet the same instance stays in
                // offlineCheckManager for the next check.
                manager.Terminate();

                // 処理中メッセージダイアログを閉じる
                NgDuringProcessing.Stop();
            }
        }

        /// <summary>
        /// バックグラウンドスレッドの完了処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var method = MethodBase.GetCurrentMethod();

            // UIスレッドを止めないように.
            Visible = true;
            // BackgroundWorker raises this on the UI thread it was started from, so the form can
            // be shown and activated directly; topmost is then cleared again.
            WindowControl.SetActivateWindow(this.Handle, true);

            WindowControl.SetWindowPosTopMost(this.Handle, false);
            // セキュリティ診断結果を確認する
            OfflineCheckResult result;

            // An exception in DoWork or a missing result both fall to ERROR_CHECK.
            if (e.Error == null && e.Result != null)
            {
                result = (OfflineCheckResult)e.Result;
            }
            else
            {
                result = OfflineCheckResult.ERROR_CHECK;
            }

            // SUCCESS shows nothing here; the result view comes from ShowSecurityCheckResult
            // inside the worker.
            if (result == OfflineCheckResult.ERROR_CHECK)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4111"), this.Text);
            }
            else if (result == OfflineCheckResult.ERROR_SHOW_RESULT)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4112"), this.Text);
            }
        }

        /// <summary>
        /// 診断結果送信ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUploadResult_Click(object sender, EventArgs e)
        {
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            // IPC通信をサービスに接続
            if (!StartIpcService())
            {
                // StartIpcService shows its own messages; this adds only a log line.
                NcLogger.Error(methodBase, "IPCサービス起動に失敗");
                return;
            }

            if (offlineCheckManager == null)
                offlineCheckManager = new OfflineCheckManager();

            // Uses the shared manager, the same one the check path terminates after each run.
            var serviceProxy = offlineCheckManager.GetISecurityCheckOfflineProxy();

            if (serviceProxy == null)
            {
                NcLogger.Error(methodBase, "サービスに接続できませんでした");
                return;
            }

            // 前処理プログラムを起動
            string currentPath = GetCurrentProcessPath();        // 現在のパス
            // The support program is expected beside this program's executable.
            string programFile = FileUtil.JoinPathName(currentPath, "LansaTraSupport.exe");
            string parameter = string.Format("/registry");
            // With a culture of en-US the full parameter becomes "/registry /culture en-US".
            parameter += string.Format(" /culture {0}", NcCultureInfo.CurrentCulture.Name);
            // Runs through the service proxy and waits; 0 is success, any other value warns and
            // returns without running the end step.
            int ret = serviceProxy.RunProgram(programFile, parameter, true, currentPath, true);

            if (ret != 0)
            {
                NgMessageBox.ShowMessage(NcMessage.GetMessage("SEC-0141"), this.Text, MessageBoxIcon.Warning);

                NcLogger.Error(methodBase, "前処理に失敗:ret={0}, program={1}", ret, programFile);
                return;
            }
            else if (LansaTraUtil.GetSecurityCheckCompletedMcidList().Count == 0)
            {
                // Even when no machine has a completed check, /endregistry still runs so it pairs
                // with the /registry run that succeeded.
                EndRegistryProcess(serviceProxy);   // 後処理

                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-4102"), this.Text);
                return;
            }

            // 診断結果送信ダイアログ画面表示
            using (var dialog = new UploadResultDialog(this.configXml))
            {
                // The dialog result is ignored; the end step runs whichever way the dialog closes.
                dialog.ShowDialog(this);

                // 後処理
                EndRegistryProcess(serviceProxy);
            }
        }

        /// <summary>
        /// Runs the support program with /endregistry through the given proxy; a nonzero result
        /// only warns and logs, and callers go on regardless.
        /// </summary>
        private void EndRegistryProcess(ISecurityCheckOffline offlineProxy)
        {
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            // 後処理プログラムを起動
            string currentPath = GetCurrentProcessPath();        // 現在のパス
            string programFile = FileUtil.JoinPathName(currentPath, "LansaTraSupport.exe");
            string parameter = string.Format("/endregistry");
            int ret = offlineProxy.RunProgram(programFile, parameter, true, currentPath, true);

            if (ret != 0)
            {
                NgMessageBox.ShowMessage(NcMessage.GetMessage("SEC-0141"), this.Text, MessageBoxIcon.Warning);

                NcLogger.Error(methodBase, "後処理に失敗:ret={0}, program={1}", ret, programFile);
                return;
            }
        }

        private string GetCurrentProcessPath()
        {
            // Same folder as GetCurrentPath, through Path.GetDirectoryName instead of FileUtil.
            return Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName());
        }

        /// <summary>
        /// 終了ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, where the confirmation and executer shutdown happen; the
            // designer also makes this button the form's CancelButton, so Escape takes the same
            // path.
            Close();
        }

        /// <summary>
        /// フォーム終了時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OfflineMenuForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // [X]ボタンクリック時の処理
            if (e.CloseReason == CloseReason.UserClosing &&
                NgMessageBox.Show(NcMessage.GetMessage("SEC-4109"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                // Cancelling keeps the form open and skips the executer shutdown below.
                e.Cancel = true;
                return;
            }

            // Any running executer is told to quit, whether or not this form started it and for
            // every close reason that gets past the check above.
            if (ProcessUtil.IsExists("LansaTraExecuter", StringComparison.OrdinalIgnoreCase))
            {
                if (offlineCheckManager == null)
                    offlineCheckManager = new OfflineCheckManager();

                // The manager is created here if neither button was used before closing.
                offlineCheckManager.QuitOfflineExecuter();
            }
        }

        /// <summary>
        /// 管理者権限プロセス起動
        /// </summary>
        /// <param name="prgfile">実行プロセス</param>
        /// <param name="args">コマンド引数</param>
        /// <param name="userName">ログオンユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <returns></returns>
        private ProcessExitCode RunProcessAsAdmin(string prgfile, string args, string userName, string password, bool bWait)
        {
            // Outcomes are folded into ProcessExitCode: SUCCESS, ERROR_LOGON_FAILURE from the
            // Win32 error, or ERROR for everything else.
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(prgfile);

                // コマンド引数の指定(オプション)
                if (args != null)
                {
                    startInfo.Arguments = args;
                }

                // The user profile is not loaded for accounts given by name.
                startInfo.LoadUserProfile = false;
                // プロセス起動時のエラーダイアログを抑制
                startInfo.ErrorDialog = false;

                // Without a user name the shell starts the program, and on Vista and later the
                // runas verb below asks for elevation.
                if (string.IsNullOrEmpty(userName))
                {
                    // ログオンユーザーの権限で起動する。
                    startInfo.UseShellExecute = true;
                }
                else
                {
                    // Process needs UseShellExecute false to start under supplied credentials; the
                    // Verb is only honoured by shell execution, so here the account given decides
                    // the rights.
                    startInfo.UseShellExecute = false;
                    startInfo.UserName = userName;
                    if (!string.IsNullOrEmpty(password))
                    {
                        // Copied one char at a time into a SecureString; a null or empty password
                        // leaves Password unset.
                        char[] pw = password.ToCharArray();
                        SecureString ss = new SecureString();
                        foreach (char c in pw)
                            ss.AppendChar(c);
                        startInfo.Password = ss;
                    }
                }

                if (Environment.OSVersion.Version.Major >= 6)
                {
                    // Vista以降の場合のみ"runas"を指定する
                    startInfo.Verb = "runas";
                }

                // プログラムを起動
                Process p = Process.Start(startInfo);

                // プログラムの終了を待つ
                if (bWait)
                {
                    // Blocks the UI thread until the child exits.
                    p.WaitForExit();

                    // 正常に終了した場合
                    if (p.ExitCode == 0)
                    {
                        // A nonzero exit code falls out of this block to the final return ERROR.
                        return ProcessExitCode.SUCCESS;
                    }
                    // ExitCode=0以外はエラー
                }
                else
                {
                    // Without waiting, a successful start alone counts as SUCCESS.
                    return ProcessExitCode.SUCCESS;
                }

            }
            catch (System.ComponentModel.Win32Exception e)
            {
                if (e.NativeErrorCode == 1326)  // ERROR_LOGON_FAILURE(1326) ユーザー名か、パスワードが間違った場合
                {
                    // Logon failure is returned without logging so callers can show their own
                    // message for wrong credentials.
                    return ProcessExitCode.ERROR_LOGON_FAILURE;
                }
                NcLogger.Error(e);
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
            }
            // Reached after a nonzero exit code or after a logged exception.
            return ProcessExitCode.ERROR;
        }
        /// <summary>
        /// 処理中ダイアログを隠す
        /// </summary>
        private void HideProcessing()
        {
            // 処理中メッセージダイアログを閉じる
            NgDuringProcessing.Stop();
        }

        /// <summary>
        /// プロセス戻り値
        /// </summary>
        enum ProcessExitCode
        {
            /// <summary>
            /// These are categories chosen by RunProcessAsAdmin, not the child's exit code; every
            /// nonzero child exit maps to ERROR.
            /// </summary>
            SUCCESS = 0,
            ERROR = 1,
            ERROR_LOGON_FAILURE = 2
        }

        /// <summary>
        /// オフライン用診断結果
        /// </summary>
        private enum OfflineCheckResult
        {
            /// <summary>
            /// No member is 0, so a default-valued OfflineCheckResult matches none of the checks in
            /// the completion handler.
            /// </summary>
            SUCCESS = 1,
            ERROR_CHECK = 2,
            ERROR_SHOW_RESULT = 3,
        }
    }
}
