/*
 * Serves remote calls from other processes in one user session. It runs the security collection
 * and shows and hides the progress dialog. It launches or ends the warning and confirmation
 * programs, keeps the last-NG-date registry value, and returns folder paths and environment
 * values. Because IpcServerManager registers it as a singleton and it returns no lease, one
 * instance and its fields live for the whole process. The progress dialog runs modally on its own
 * thread: ShowProgress starts that thread, UpdateProgress and the collection callback feed it, and
 * HideProgress closes it and records whether the user chose to stop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Process.Agent;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Net;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// セキュリティ状態収集リモートオブジェクト
    /// </summary>
    internal class RemoteSecurityCollector : MarshalByRefObject, IRemoteSecurityCollector
    {
        /// <summary>
        /// セキュリティ診断の排他用ミューテックス名
        /// </summary>
        private const string MUTEX_NAME = "BzSecUser_SecurityCheck";

        /// <summary>
        /// 警告画面を表示するプロセスのエグゼクタブルファイル名
        /// </summary>
        private const string EXE_WARNING_FORM = "BzSecWarning.exe";

        /// <summary>
        /// 継続確認画面を表示するプロセスのエグゼクタブルファイル名
        /// </summary>
        private const string EXE_CONFIRM_FORM = "SecCheckConfirm.exe";

        /// <summary>
        /// Mutexクラス
        /// </summary>
        private Mutex mutex = null;

        /// <summary>
        /// 進捗ダイアログ
        /// </summary>
        private volatile SecurityCheckProgressForm progressForm = null;

        /// <summary>
        /// 進捗ダイアログ生成の排他用オブジェクト
        /// </summary>
        private readonly object progressLock = new object();

        /// <summary>
        /// 進捗ダイアログ生成前に非表示が要求されたかどうか
        /// </summary>
        private volatile bool hideRequested = false;

        /// <summary>
        /// セキュリティ診断をする項目の個数
        /// </summary>
        private int progressCount;

        /// <summary>
        /// 進捗バーを中止して終了したかどうか
        /// </summary>
        private bool isSuspend = false;

        /// <summary>
        /// セキュリティ状態を収集
        /// </summary>
        /// <param name="configXml">設定情報</param>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyVersion">ポリシーバージョン</param>
        /// <returns>セキュリティ状態情報ドキュメント</returns>
        public Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry.InventryXml CollectSecurityStatus(
            Melvato.BzProduct.Functional.SecurityCheck.Xml.BzSecClientXml configXml, long policyId, string policyVersion)
        {
            var method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "CollectSecurityStatus start");

            // 戻り値の構築
            var securityOperator = new SecurityCollectManager();
            securityOperator.ConfigXml = configXml;
            securityOperator.InitializePolicy(policyId, policyVersion);

            // The item count is stored before collection starts because the progress callback
            // divides by it. For example, 8 items and index 3 give 3/8×100 = 37.5, truncated to 37
            // percent.
            this.progressCount = securityOperator.GetCheckItemCount();

            // The branches differ only in the third argument, true offline and false online; this
            // instance is passed as the last argument in both.
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                securityOperator.CollectSecurityStatus(true, this.SecurityCheckProgress, true, this);
            }
            else
            {
                securityOperator.CollectSecurityStatus(true, this.SecurityCheckProgress, false, this);
            }

            NcLogger.Trace(method, "CollectSecurityStatus end");

            // The collected document is read from the manager after CollectSecurityStatus has
            // returned.
            return securityOperator.InventryXml;
        }

        /// <summary>
        /// リモート呼び出しの有効期限制御を無効化（常駐させるため）
        /// </summary>
        /// <returns>null</returns>
        public override object InitializeLifetimeService()
        {
            // Returning null creates no lease, so the singleton keeps its progress and mutex state
            // between calls however long clients stay idle.
            return null;
        }

        /// <summary>
        /// 進捗表示制御の呼び出し
        /// </summary>
        /// <param name="label">進捗ダイアログに表示するメッセージ</param>
        /// <param name="className">チェック項目名(SpSecurityCheckResultList>SecurityInfoList/SecurityCheckResults/SecurityLogResultList/Name/@name)</param>
        /// <param name="currentIndex">届いた中で何番目か</param>
        private void SecurityCheckProgress(string label, string className, int currentIndex)
        {
            // 進捗率（％）
            int proc = (int)((double)currentIndex / (double)this.progressCount * 100);

            // 進捗状況を表示
            this.UpdateProgress(label, className, proc);
        }

        /// <summary>
        /// 進捗表示を開始
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyName">ポリシー名</param>
        /// <param name="policyVersion">ポリシーVer</param>
        /// <param name="foreground">前面表示フラグ</param>
        public void ShowProgress(long policyId, string policyName, string policyVersion, bool foreground)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "ShowProgress");

            // This null check sees only a form that the dialog thread has already created; the
            // form itself is built on that thread, not here.
            if (this.progressForm == null)
            {
                var secCollectManager = new SecurityCollectManager();
                secCollectManager.InitializePolicy(policyId, policyVersion);

                bool isSuspend = false;
                try
                {
                    // When the suspend policy is missing or unreadable, false is passed to the
                    // dialog as its stop-button setting.
                    isSuspend = BzManagePolicy.GetPolicyValueAsBool("SE_CM_SEC_Suspend");
                }
                catch
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "Not exist Policy[SE_SEC_Suspend]");
                }
                // Clearing the flag before starting the thread keeps an earlier HideProgress call
                // from suppressing this new dialog.
                this.hideRequested = false;
                // The dialog runs on a separate thread because ShowDialog blocks until the form
                // closes. The four settings travel as one object array, in the order
                // ShowProgressThread unpacks them.
                NcManager.RunThread(
                    "ShowProgressThread",
                    new ParameterizedThreadStart(this.ShowProgressThread),
                    new object[] { policyName, policyVersion, foreground, isSuspend });
            }
            else
            {
                NcLogger.Warning(method, "既に表示されています");
            }
        }

        /// <summary>
        /// 進捗表示を更新
        /// </summary>
        /// <param name="progress">進捗度</param>
        /// <param name="label">進捗ダイアログに表示するメッセージ</param>
        /// <param name="className">チェック項目名</param>
        public void UpdateProgress(string label, string className, int progress)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // Updates are dropped before the dialog thread has created the form and after
            // HideProgress has cleared it.
            if (this.progressForm != null)
            {
                this.progressForm.UpdateProgress(label, className, progress);
            }
        }

        /// <summary>
        /// 進捗状況を非表示
        /// </summary>
        public void HideProgress()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "HideProgress");

            // This takes the same lock ShowProgressThread uses to create the form. It records a
            // hide request only when the form does not exist yet, so a dialog whose thread starts
            // late is not shown.
            lock (this.progressLock)
            {
                // ダイアログ生成前なら、生成後に表示しないよう記録する
                this.hideRequested = this.progressForm == null;
            }

            // 進捗ダイアログを非表示
            if (this.progressForm != null)
            {
                try
                {
                    // The form's handle was created on the dialog thread, so Close is marshaled
                    // there with Invoke; closing ends ShowDialog on that thread.
                    if (this.progressForm.InvokeRequired)
                    {
                        this.progressForm.Invoke(
                            new MethodInvoker(this.progressForm.Close));
                    }
                    else
                    {
                        this.progressForm.Close();
                    }

                    // The stop choice is read before Dispose and kept in the field, so IsSuspend
                    // can still answer after the form is gone.
                    this.isSuspend = this.progressForm.IsSuspend();
                    this.progressForm.Dispose();
                    this.progressForm = null;
                }
                catch (Exception e)
                {
                    NcLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// 進捗ダイアログを表示
        /// </summary>
        /// <param name="param">ポリシー名, ポリシーバージョン, 前面表示フラグ, 中止ボタン表示フラグ</param>
        private void ShowProgressThread(object param)
        {
            if (this.progressForm == null)
            {
                object[] loggerObj = (object[])param;
                var policyName = (string)loggerObj[0];
                var polocyVersion = (string)loggerObj[1];
                var foreGround = (bool)loggerObj[2];
                var isSuspend = (bool)loggerObj[3];
                // Checking hideRequested and creating the form under one lock leaves no gap with
                // HideProgress. Either the hide is seen here and no form is made, or the form
                // exists when HideProgress looks.
                lock (this.progressLock)
                {
                    if (this.hideRequested)
                    {
                        return;
                    }

                    this.progressForm =
                        new SecurityCheckProgressForm(policyName, polocyVersion, foreGround);
                    this.progressForm.SetVisibleSuspend(isSuspend);

                    // Create the handle on this thread so HideProgress can marshal Close here.
                    IntPtr handle = this.progressForm.Handle;
                }
            }

            // Blocks this thread until the form is closed, normally by HideProgress through
            // Invoke.
            this.progressForm.ShowDialog();
        }

        /// <summary>
        /// ショートカットアイコンを作成
        /// </summary>
        public void CreateShortcutIcon(int resultCode)
        {
            DesktopUtil.CreateShortcutIcon(resultCode);
        }

        /// <summary>
        /// ショートカットアイコンを削除
        /// </summary>
        public void DeleteShortcutIcon()
        {
            DesktopUtil.DeleteShortcutIcon();
        }

        /// <summary>
        /// リモート版UtilityNotifyIconクラス：前回NG日のRegistorを書く。存在していたら書かない。
        /// </summary>
        public void WriteResultNgDate()
        {
            // Not Write if Registry Exists
            if (RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "ResultNgDate"))
            {
                // An existing value is left as it is, so the stored date stays the first NG date
                // until DeleteResultNgDate removes it.
                return;
            }

            try
            {
                // The date is written under HKLM in the culture's year-month-day pattern; any
                // exception while formatting or writing is logged and not passed on.
                NcLogger.Information(
                    MethodBase.GetCurrentMethod(),
                    "Not Exists Reg: ResultNgDate. And Write Reg: ResultNgDate.");

                // be careful format
                string dateFormat = NcCultureInfo.GetDateFormat(NcCultureInfo.DatePattern.YMD);

                // 前回NG日を記録日の形式で記録
                RegistryUtil.SetString(
                    RegistryUtil.Hkey.HKLM,
                    NcEnvironment.AppBaseRegistryKey,
                    "ResultNgDate",
                    DateTime.Now.ToString(dateFormat));
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// リモート版UtilityNotifyIconクラス：前回NG日のRegistorを削除。存在しない場合は何もしない。
        /// </summary>
        public void DeleteResultNgDate()
        {
            // Nothing to do if Registry doesn't exists
            if (!RegistryUtil.Exists(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "ResultNgDate"))
            {
                // Returns early when the value is absent, so deletion is attempted only for an
                // existing value.
                return;
            }

            try
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Exists Reg: ResultNgDate. And Delete Reg: ResultNgDate.");

                //	Delete NG Date.
                RegistryUtil.DeleteReg(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "ResultNgDate");
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 警告フォームを表示
        /// </summary>
        public void ShowWarningForm()
        {
            try
            {
                // BzSecWarning.exeを実行
                ProcessUtil.RunWindowProgram(NcEnvironment.MakeProgramFilePath(EXE_WARNING_FORM), null, false);
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
            }
        }

        /// <summary>
        /// 警告フォームを閉じる
        /// </summary>
        public void HideWarningForm()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // BzSecWarning を終了
            System.Diagnostics.Process proc = ProcessUtilEx.GetProcessByNameAndSessionId(EXE_WARNING_FORM, ProcessUtil.GetCurrentProsess().SessionId);
            // Only a warning process in this process's session is looked up, so windows in other
            // sessions stay open; when none is found, nothing happens.
            if (proc != null)
            {
                ProcessUtilEx.KillProcessSafely(proc);
                NcLogger.Trace(method, "HideWarningForm");
            }
        }

        /// <summary>
        /// 継続確認フォームを表示
        /// </summary>
        /// <param name="args">オーバーライド引数付きで表示するケース用</param>
        public void ShowConfirmForm(string args)
        {
            try
            {
                // SecCheckConfirm.exeを実行
                ProcessUtil.RunWindowProgram(NcEnvironment.MakeProgramFilePath(EXE_CONFIRM_FORM), args, false);
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                // On launch failure, the error is also shown to the user in a message box, whereas
                // ShowWarningForm only logs.
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-6197"), NcMessage.GetMessage("SEC-6196"));

            }
        }

        /// <summary>
        /// セキュリティチェックエラーを通知する
        /// </summary>
        public void NotifySecurityError()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // With balloon warnings off, the separate warning program is started instead and the
            // agent is not contacted.
            if (!BzManagePolicy.GetPolicyValueAsBool("SE_CM_SEC_WarningByBalloon"))
            {
                this.ShowWarningForm();
                return;
            }

            // エージェント経由でバルーン通知
            BzAgentSession session = null;
            try
            {
                // A single connection attempt, without the retries used in
                // BzSecUser.ConnectLocalAgent. The finally block disconnects the session on every
                // path.
                session = BzCommunication.ConnectLocalAgent();
                var control = new AgentLocalControl(session);
                control.RL_NotifySecurityError();
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
            }
            finally
            {
                if (session != null)
                {
                    try
                    {
                        session.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Warning(ex);
                    }
                }
            }
        }

        /// <summary>
        /// インストール中or特定起動アプリを立ち上げ中に検知した不正アプリを強制終了させます
        /// </summary>
        /// <param name="launcherList">起動アプリリスト</param>
        public void KickLauncher(List<BzMPDicLauncher> launcherList)
        {
            try
            {
                Launcher.KickLauncher(launcherList);
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
            }
        }

        /// <summary>
        /// 起動アプリの強制終了メソッド（終了ウインドウ無し）。
        /// </summary>
        /// <param name="launcherList">起動アプリリスト</param>
        public void KickLauncherNoWindow(List<BzMPDicLauncher> launcherList)
        {
            try
            {
                // The same call as KickLauncher with the extra true argument; exceptions are
                // logged, not passed back to the remote caller.
                Launcher.KickLauncher(launcherList, true);
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
            }
        }

        /// <summary>
        /// 診断中にインストール開始など処理しないように排他するためのロックをかける
        /// </summary>
        public void LockSecurityCheck()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "LockSecurityCheck");
            try
            {
                // The named mutex is created without taking ownership, and the handle is kept in
                // the field until UnlockSecurityCheck closes it.
                this.mutex = new Mutex(false, MUTEX_NAME);
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
            }
        }

        /// <summary>
        /// セキュリティ診断がらみのロックを解除する
        /// </summary>
        public void UnlockSecurityCheck()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "UnockSecurityCheck");
            try
            {
                // The null check makes an unlock without a prior lock, or a second unlock, do
                // nothing.
                if (this.mutex != null)
                {
                    this.mutex.Close();
                    this.mutex = null;
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
            }
        }

        /// <summary>
        /// エラーダイアログ表示
        /// </summary>
        /// <param name="msg">表示メッセージ</param>
        public void ShowErrorMessage(string msg)
        {
            NgMessageBox.ShowErrorMessage(msg, NcMessage.GetMessage("SEC-6196"));
        }

        /// <summary>
        /// 処理中ダイアログ表示
        /// </summary>
        /// <param name="msg">表示メッセージ</param>
        public void ShowProcessing(string msg)
        {
            NgDuringProcessing.Start(NcMessage.GetMessage("SEC-6196"), msg);
        }

        /// <summary>
        /// 処理中ダイアログ非表示
        /// </summary>
        public void HideProcessing()
        {
            NgDuringProcessing.Stop();
        }

        /// <summary>
        /// リモート版UtilityNotifyIconクラス：
        /// ユーザがアクティブであることを返すメソッド。
        /// </summary>
        public bool IsActive()
        {
            // Always true, whatever the user's state.
            return true;
        }

        public List<string> getUserEnvironmentValue()
        {
            var lst = new List<string>();
            // Expanded in this process's environment, so the values reflect the account this
            // process runs under; each entry has the form NAME=value.
            lst.Add(Environment.ExpandEnvironmentVariables("APPDATA=%APPDATA%"));
            lst.Add(Environment.ExpandEnvironmentVariables("USERPROFILE=%USERPROFILE%"));

            return lst;
        }

        /// <summary>
        /// スキップフラグ取得
        /// </summary>
        /// <returns></returns>
        public bool IsSuspend()
        {
            // While the dialog exists, its current choice is returned; afterwards, the value saved
            // by HideProgress is returned.
            if (this.progressForm != null)
            {
                return this.progressForm.IsSuspend();
            }
            else
            {
                return this.isSuspend;
            }
        }

        /// <summary>
        /// スキップ有効化
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnableSuspend(bool enable)
        {
            // Ignored when no dialog exists.
            if (this.progressForm != null)
            {
                this.progressForm.SetEnableSuspend(enable);
            }
        }

        /// <summary>
        /// 禁止アプリスキャン用のフォルダ一覧を返す
        /// </summary>
        /// <returns>ExpandEnvironmentVariables変換済みフォルダ一覧</returns>
        public string[] GetProhibitApplicationScanFolder()
        {
            // 全件取得
            var rowData = NcPolicy.GetAttributeValues("/Virtual/Agent/SecurityCheck/SpSecProhibitProductList/PathMacro", "name");

            // 該当OSで使う配列
            var expandedPath = new string[rowData.Length];

            int i = 0;
            // The loop keeps entries only when their isxp flag matches whether the OS is XP.
            // The array is trimmed to the kept entries before it is returned.
            foreach (var name in rowData)
            {
                // XPのみ？
                var onlyForXP = NcPolicy.GetAttributeValueAsBool("/Virtual/Agent/SecurityCheck/SpSecProhibitProductList/PathMacro", "name", name, "isxp");

                // XPのみで、かつ現在OSがXPなら
                // あるいは、XPのみでなく、かつ現在OSがXP以外なら
                if ((onlyForXP && OsInformation.IsWindowsXP()) ||
                    (!onlyForXP && !OsInformation.IsWindowsXP()))
                {
                    // For example, five entries with two marked isxp give three paths on a non-XP
                    // system and two on XP. Each policy value is returned as stored, without
                    // expansion.
                    expandedPath[i] = NcPolicy.GetValue("/Virtual/Agent/SecurityCheck/SpSecProhibitProductList/PathMacro", "name", name);
                    i++;
                }
            }
            Array.Resize(ref expandedPath, i);
            return expandedPath;
        }

        /// <summary>
        /// 環境変数を展開したフォルダ一覧を返す
        /// </summary>
        /// <returns>ExpandEnvironmentVariables変換済みフォルダ一覧</returns>
        public string[] ExpandEnvironmentVariables(string[] pathList)
        {
            // 展開した配列を作る
            var expandedPath = new string[pathList.Length];

            int i = 0;
            foreach (var name in pathList)
            {
                // Unknown variables are left as written. The result has the same length and order
                // as the input, and a null array throws at the Length read above.
                expandedPath[i] = Environment.ExpandEnvironmentVariables(name);
                i++;
            }
            return expandedPath;
        }
    }
}
