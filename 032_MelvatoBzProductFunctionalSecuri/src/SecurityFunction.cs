/*
 * Shows the saved security check result for one Windows user, and may launch a separate warning
 * program when the result is NG. It runs on the host's program framework: the overrides supply the
 * program name, component, run mode and command-line options, and ExecuteProcess does the work.
 * ExecuteProcess finds the user's SID, finds the result and inventory files in that user's folder
 * or in the /offline folder, and decrypts .pdz copies when they exist. It then loads both files,
 * sets up the policy cache from the inventory, fills SecCheckConfirmDialog and shows it modally.
 * Afterwards it may relaunch BzSecWarning.exe, which CloseWarningForm ended at startup.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Windows.Forms;
using System.Security.Principal;
using System.Reflection;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SmartOperationManager.Common;

using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;
using Melvato.Gui.Dialog;
using Melvato.Net;
using Melvato.Gui.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck {
    /// <summary>
    /// セキュリティ診断結果確認プログラムクラスです。
    /// </summary>
    public class SecurityFunction : BzAppProgram {

        /// <summary>検査結果ファイル格納先</summary>
        private const string PREF_SEC_PATH = @"\Pref\CheckResult\";

        /// <summary>検査結果ファイル名</summary>
        private const string SEC_CHECK_FILENAME = "BzSecResult.xml";

        /// <summary>検査結果ファイル名（暗号化ファイル）</summary>
        private const string SEC_CHECK_FILENAME_PDZ = "BzSecResult.pdz";

        /// <summary>資産棚卸結果ファイル名</summary>
        private const string INVENTRY_FILE_NAME = "BzSecInventry.xml";

        /// <summary>資産棚卸結果ファイル名（暗号化ファイル）</summary>
        private const string INVENTRY_FILE_NAME_PDZ = "BzSecInventry.pdz";

        /// <summary>セキュリティ警告画面</summary>
        private const string EXE_WARNING_FORM = "BzSecWarning.exe";

        #region Main メソッド
        /// <summary>
        /// プログラムのエントリ メソッドです。
        /// </summary>
        /// <param name="args">コマンドライン情報。</param>
        [STAThread]
        static void Main(string[] args) {
            // The arguments go to the inherited RunProcess, which is expected to call the
            // overrides below and then ExecuteProcess.
            new SecurityFunction().RunProcess(args);
        }
        #endregion

        #region ExceptionHandlerNotityState の登録
        /// <summary>
        /// 例外発生時に通知する画面を生成するかどうかの設定を返します。<br></br>
        /// 
        /// この抽象メソッドての戻り値に true を設定する事で、プログラムにて補足した例外を通知する 
        /// 【Melvato.Gui.Dialog.NgExceptionScratch】 の画面を自動的にポップアップさせます。
        /// </summary>
        /// <returns>設定するオブジェクト。</returns>
        protected override ExceptionHandlerNotityState NewExceptionHandlerNotityState() {
            ExceptionHandlerNotityState ehns = base.NewExceptionHandlerNotityState();

            // Only the notify flag is changed; every other setting comes from the base class
            // default.
            ehns.notifyWindow = true;       // 【NgExceptionScratch】を使用する場合は、ここを True にして下さい。

            return ehns;
        }
        #endregion

        #region プログラムパラメータの取得
        /// <summary>
        /// プログラムパラメータを返します。
        /// </summary>
        /// <returns>設定するオブジェクト。</returns>
        protected override AppProgramParameter GetAppProgramParameter() {
            AppProgramParameter appParam = new AppProgramParameter();

            // The same offline check also picks the component in GetNcComponent, so the program
            // name and the component always switch together.
            if (SecurityCollectManager.IsOfflineEnvironment()) {
                appParam.ProgramName = "SecCheckConfirmOffline";
            } else {
                appParam.ProgramName = "SecCheckConfirm";
            }
            appParam.ProgramFunctionName = "セキュリティ診断結果確認エージェントプログラム";
            appParam.IsUsageHelp = false;

            return appParam;
        }
        #endregion

        #region プログラムパラメータエラー時の処理
        /// <summary>
        /// コマンドライン引数のエラー時にプログラムを中断するかどうかを返します。
        /// </summary>
        /// <returns></returns>
        protected override bool IsBreakProgramParameterError() {
            // Returning false lets the program go on when the command line has errors, such as an
            // unknown switch.
            return false;
        }
        #endregion

        #region プログラム実行モードの指定
        /// <summary>
        /// プログラム実行モードを取得します。
        /// </summary>
        /// <returns>プログラム実行モード。</returns>
        protected override NbAppProgram.RunMode GetRunMode() {
            //変更しないで下さい。
            return NbAppProgram.RunMode.UseEntireProgramExecution;
        }
        #endregion

        #region 追加のコマンドライン引数解析
        /// <summary>
        /// 共通以外のコマンドライン引数を追加する時に使用します。
        /// ヘルプボタンの文字等の設定もここで行います。
        /// </summary>
        /// <param name="argSupporter">共通引数解析クラス。</param>
        protected override void AddArgument(Melvato.Util.ArgumentSupporter argSupporter) {
            base.AddArgument(argSupporter);

            // Offline takes a value, the folder that holds the taken-out result, and
            // ExecuteProcess reads it with GetOptionValue. Recheck is a plain switch with no
            // value.
            argSupporter.AddParameterWithValue("Offline", "/offline");
            argSupporter.AddParameter("Recheck", "/recheck");

            // ヘルプ文言設定
            argSupporter.AddHelpText("Offline", "オフラインの診断結果を表示します。");
            argSupporter.AddHelpText("Recheck", "再チェック後の診断結果表示です。");

            // ヘルプ指定
            argSupporter.BeginHelpMessage = "セキュリティ診断結果確認画面のプログラムです。";
        }
        #endregion

        #region NCコンポーネントの取得
        /// <summary>
        /// 環境のコンポーネント設定を返します。
        /// </summary>
        /// <returns>対象の NCコンポーネント。</returns>
        protected override NcComponent GetNcComponent() {
            if (SecurityCollectManager.IsOfflineEnvironment()) {
                return NcComponent.BizClient;
            } else {
                return NcComponent.SubAgent;
            }
        }
        #endregion

        /// <summary>
        /// セキュリティ診断結果確認プログラム処理。
        /// プログラム実行呼出しメソッドです。
        /// </summary>
        protected override void ExecuteProcess() {
            // Kept once so that every log call in this method reports the same method.
            MethodBase method = MethodBase.GetCurrentMethod();

            // 処理中ダイアログ表示
            NgDuringProcessing.Start(NcMessage.GetMessage("SEC-6307"), NcMessage.GetMessage("SEC-6308"));

            // 警告画面を閉じる（警告ダイアログから起動されている場合のため）
            CloseWarningForm();

            // The SID names the per-user result folder, so the account running the program decides
            // which folder is read.
            WindowsIdentity winIdentity = WindowsIdentity.GetCurrent();

            // フォルダ名にSIDを使用するため、SIDを取得
            string sid = null;
            // When running as SYSTEM, the SYSTEM account's own SID would point at the wrong
            // folder, so the SID of the active console user is looked up instead.
            if (winIdentity.IsSystem) {
                // SYSTEM権限で実行時
                NcLogger.Trace(method, "id.IsSystem is True.");
                sid = GetActiveUserSID();
            } else {
                // 一般ユーザ権限で実行時
                NcLogger.Trace(method, "id.IsSystem is Flase.");
                sid = UserInformation.CurrentUserSid().Value;
            }
            NcLogger.Information(method, "SID:{0}", sid);

            // This happens when GetActiveUserSID cannot find the user or the WMI lookup fails. The
            // run ends with ERROR after a warning box.
            if (sid == null) {
                // SIDが取得できない場合
                NgMessageBox.Show(NcMessage.GetMessage("SEC-6309"), NcMessage.GetMessage("SEC-6306"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ProgramExitCode = (int)ProgramExitCodeDef.ExitCode.ERROR;
                return;
            }

            // 診断結果ファイルを取得する
            string sessionFolderPath = "";     // フォルダパス
            string checkResultFilePath = "";    // ファイルパス
            // For example, "/offline D:\Out" reads from D:\Out. Without the switch, the folder is
            // ProgramDataDirectoryPathName + "\Pref\CheckResult\" + the SID.
            if (argSupporter.CheckOption("Offline")) {
                // オプションからフォルダを取得（「持ち出し」機能）
                sessionFolderPath = argSupporter.GetOptionValue("Offline");
            } else {
                // デフォルトフォルダを設定
                sessionFolderPath = NcEnvironment.ProgramDataDirectoryPathName + PREF_SEC_PATH + sid;
            }
            // No separator is added to the folder value beyond this single backslash.
            checkResultFilePath = sessionFolderPath + @"\" + SEC_CHECK_FILENAME;
            NcLogger.Information(method, "結果ファイル名：{0}", checkResultFilePath);

            // ファイル暗号化されているかチェック
            string pdzCheckResultFilePath = sessionFolderPath + @"\" + SEC_CHECK_FILENAME_PDZ;
            bool isEncryption = false;

            // An encrypted file takes priority. In offline mode it is decrypted over the plain XML
            // path in the same folder, so a plain BzSecResult.xml there is replaced and then
            // deleted after loading. In the other mode, the decrypted copy goes to the user's
            // app-data folder instead.
            if (FileUtil.ExistFile(pdzCheckResultFilePath)) {
                // 再検査の場合はユーザのテンポラリフォルダが変わるので、ここで取得
                if (!argSupporter.CheckOption("Offline")) {
                    checkResultFilePath = FileUtil.JoinPathName(NcEnvironment.UserAppDataPath, SEC_CHECK_FILENAME);
                    // The directory must exist before DecryptOfFile writes into it.
                    FileUtil.CreateDirectory(NcEnvironment.UserAppDataPath);
                }
                NcCoding.DecryptOfFile(pdzCheckResultFilePath, checkResultFilePath);
                isEncryption = true;
            }

            // A missing result is treated as "not checked yet". The run shows an information box
            // and ends with NORMAL, not ERROR.
            if (!FileUtil.ExistFile(checkResultFilePath)) {
                // 表示用ファイルが存在しない場合はメッセージ
                NgMessageBox.Show(NcMessage.GetMessage("SEC-0110"), NcMessage.GetMessage("SEC-6306"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                ProgramExitCode = (int)ProgramExitCodeDef.ExitCode.NORMAL;
                return;
            }

            // 診断結果ファイルの存在チェックとオブジェクトを取得
            SecResultXml resultXml;
            // The return value tells whether loading worked. resultXml is used only when it is
            // true.
            bool resultStatus = SecurityResultManager.LoadResultXMLFile(checkResultFilePath, out resultXml);

            // 復号化したファイルを削除
            if (isEncryption && FileUtil.ExistFile(checkResultFilePath)) {
                FileUtil.DeleteFile(checkResultFilePath);
            }

            // 処理中ダイアログ非表示
            if (!resultStatus) {
                NgDuringProcessing.Stop();
                NgMessageBox.Show(NcMessage.GetMessage("SEC-0102", NcMessage.GetMessage("SEC-6310")), NcMessage.GetMessage("SEC-6306"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ProgramExitCode = (int)ProgramExitCodeDef.ExitCode.ERROR;
                return;
            }

            // 棚卸情報ファイルを取得する
            string inventryFilePath;

            // Both branches of the inventory path use the same folder rules as the result file. In
            // the non-offline mode, the folder rebuilt here equals sessionFolderPath.
            if (argSupporter.CheckOption("Offline")) {
                // オプションからフォルダを取得（「持ち出し」機能）
                inventryFilePath = sessionFolderPath + @"\" + INVENTRY_FILE_NAME;
            } else {
                // ログインユーザが閲覧している場合
                string tempFolderPath = NcEnvironment.ProgramDataDirectoryPathName + PREF_SEC_PATH + sid;
                inventryFilePath = tempFolderPath + @"\" + INVENTRY_FILE_NAME;
            }

            // 棚卸情報ファイルが暗号化されているかチェック
            string pdzInventryFilePath = sessionFolderPath + @"\" + INVENTRY_FILE_NAME_PDZ;
            bool isInventryEncryption = false;

            // This follows the same decrypt-then-delete rule as the result file, with the
            // decrypted copy in user app data unless running offline.
            if (FileUtil.ExistFile(pdzInventryFilePath)) {
                // 再検査の場合はユーザのテンポラリフォルダが変わるので、ここで取得
                if (!argSupporter.CheckOption("Offline")) {
                    inventryFilePath = FileUtil.JoinPathName(NcEnvironment.UserAppDataPath, INVENTRY_FILE_NAME);
                    FileUtil.CreateDirectory(NcEnvironment.UserAppDataPath);
                }
                NcCoding.DecryptOfFile(pdzInventryFilePath, inventryFilePath);
                isInventryEncryption = true;
            }

            // 棚卸情報ファイルの存在チェックとオブジェクトを取得
            InventryXml inventryXml;
            bool inventryStatus = SecurityCollectManager.LoadInventryFile(inventryFilePath, out inventryXml);

            // 復号化したファイルを削除
            if (isInventryEncryption && FileUtil.ExistFile(inventryFilePath)) {
                FileUtil.DeleteFile(inventryFilePath);
            }

            // 処理中ダイアログ非表示
            if (!inventryStatus) {
                NgDuringProcessing.Stop();
                NgMessageBox.Show(NcMessage.GetMessage("SEC-0102", NcMessage.GetMessage("SEC-6310")), NcMessage.GetMessage("SEC-6306"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ProgramExitCode = (int)ProgramExitCodeDef.ExitCode.ERROR;
                return;
            }
 
            // 事前にポリシーキャッシュを読み込ませておく
            BzManagePolicy.Initialize((long)inventryXml.CommonInventry.PolicyInfoID, inventryXml.CommonInventry.PolicyVersion, NcComponent.SubAgent);
            string policyName = BzManagePolicy.GetPolicyInfoName();

            // URL表示に関するポリシーを取得しておく
            bool isShowURL = false;
            string showURLTitle = "";
            string showURLString = "";
            // The three values are read one by one inside a single try. If a later read throws,
            // values read earlier are kept: isShowURL may already be true while the title and
            // string stay "". Failures are logged as warnings and the dialog still opens.
            try {
                isShowURL = BzManagePolicy.GetPolicyValueAsBool("SE_CM_SEC_ShowURL");
                showURLTitle = BzManagePolicy.GetPolicyValue("SE_CM_SEC_ShowURLTitle", true);
                showURLString = BzManagePolicy.GetPolicyValue("SE_CM_SEC_ShowURLString", true);
            } catch (Exception) {
                NcLogger.Warning(method, "URL表示に関するポリシー設定が取得できませんでした。");
            }

            // 処理中ダイアログ非表示
            NgDuringProcessing.Stop();

            SecCheckConfirmDialog confirmDialog = new SecCheckConfirmDialog();

            // An offline machine keeps its asset number in the OfflineAgent registry key under the
            // product base key. Other machines get it from BzEnvironment.
            if (SecurityCollectManager.IsOfflineEnvironment()) {
                confirmDialog._assetNo = RegistryUtil.GetString(RegistryUtil.Hkey.HklmMachine,
                    string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")),
                     "AssetNo");
            } else {
                confirmDialog._assetNo = BzEnvironment.GetMyAssetNo();
            }

            // All dialog fields must be set before ShowDialog, because the dialog reads them when
            // it opens.
            confirmDialog._policyName = policyName;
            confirmDialog._policyVersion = inventryXml.CommonInventry.PolicyVersion;
            confirmDialog._userName = inventryXml.CommonInventry.LogonUser;
            confirmDialog._resultXml = resultXml;
            confirmDialog.IsShowURL = isShowURL;
            confirmDialog.ShowURLTitle = showURLTitle;
            confirmDialog.ShowURLString = showURLString;
            // A taken-out result cannot be checked again from here, so the re-check button is
            // hidden in offline mode.
            if (argSupporter.CheckOption("Offline")) {
                // 再チェックボタンを操作不可に
                confirmDialog.VisibleCheckButton(false);
            }

            // スケジュールボタンの表示設定
            confirmDialog.VisibleSceduleButton(false);

            // 情報入力ボタン
            if (BzManagePolicy.IsValid("SE_SET_USERINPUTMODEL") &&
                    inventryXml.CommonInventry.Model == "NoModel") {
                // 設定ポリシーが有効かつ端末情報.モデルが未設定の場合ボタンを表示
                confirmDialog.VisibleInputModelButton(true);
            }

            // This is modal, so the steps below run only after the user closes the dialog.
            confirmDialog.ShowDialog();

            // A session is disconnected only when the dialog reports an updated result. Errors are
            // traced and ignored so that the exit steps still run.
            if (confirmDialog.IsUpdateResult) {
                try {
                    // そのままにしておくと終了時にポップアップが上がる場合があるので、一応明示的にNETエージェント
                    // との接続を切断しておく。
                    if (confirmDialog.agentSession != null)
                        ((NcSession)confirmDialog.agentSession).Disconnect();
                } catch (Exception ex) {
                    NcLogger.Trace(ex);
                }
            }

            // The warning program is relaunched only when all four conditions hold: the total
            // result is NG, the run is not offline, the policy does not ask for a balloon instead,
            // and the dialog still asks for the warning. CloseWarningForm ended any earlier
            // warning window at startup.
            if (resultXml.Common.TotalResult == (int)SecurityDef.TotalResult.NG 
                && !argSupporter.CheckOption("Offline") 
                && !BzManagePolicy.GetPolicyValueAsBool("SE_CM_SEC_WarningByBalloon")
                && confirmDialog.IsShowWarning) {
                // 「持ち出し」モードでない場合、かつ結果が「NG」の場合（バルーンなし）
                ShowWarningForm();
            }
            // NORMAL is set even when the warning launch below failed, because ShowWarningForm
            // only logs its errors.
            ProgramExitCode = (int)ProgramExitCodeDef.ExitCode.NORMAL;
        }

        #region セキュリティ警告画面表示
        /// <summary>
        /// セキュリティ警告画面表示
        /// </summary>
        public void ShowWarningForm() {
            try {
                // The executable is found through MakeProgramFilePath, so it is expected beside
                // this program. Launch errors are logged, not thrown.
                ProcessUtil.RunWindowProgram(NcEnvironment.MakeProgramFilePath(EXE_WARNING_FORM), null, false);
            } catch(Exception ex) {
                NcLogger.Error(ex);
            }
        }
        #endregion

        #region 現在のユーザのSIDを取得
        /// <summary>
        /// 現在のユーザのSIDを取得
        /// </summary>
        private static string GetActiveUserSID()
        {
            string activeUser = OsInformation.GetActiveUserName();

            if (string.IsNullOrEmpty(activeUser))
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "activeUserが取得できませんでした。");
                return null;
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "activeUser:{0}", activeUser);

            // ユーザ名からドメイン名とユーザ名を分割取得
            string[] users = activeUser.Split('\\');
            if (users.Length != 2)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "activeUserの分割に失敗しました。", activeUser);
                return null;
            }
            string domainName = users[0];
            string userName = users[1];

            try
            {
                // WMIでSIDを取得する
                string query = string.Format("SELECT SID FROM Win32_UserAccount Where Domain='{0}' and Name='{1}'", EscapeWqlValue(domainName), EscapeWqlValue(userName));
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "query:{0}", query);

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                // Only the first matching account's SID is returned. With no match the loop never
                // runs, and null is returned below.
                foreach (ManagementObject mObj in searcher.Get())
                {
                    return mObj["SID"] as string;
                }
                return null;
            }
            catch (NotImplementedException)
            {
                // no WMI on this host: the account running this process, under whose SID the result was written
                return UserInformation.CurrentUserSid().Value;
            }
            catch (Exception e)
            {
                // Any other WMI error is logged and gives null, which ExecuteProcess reports as a
                // missing SID.
                NcLogger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// WQL の文字列リテラル用に値をエスケープします。
        /// </summary>
        private static string EscapeWqlValue(string value)
        {
            // Null is returned as it is, so a null part would appear in the query as an empty
            // value.
            if (value == null)
            {
                return value;
            }
            // Backslashes are escaped before quotes. Otherwise the backslash added before a quote
            // would itself be doubled. For example, "a\b" becomes "a\\b" and "ab'c" becomes
            // "ab\'c".
            return value.Replace(@"\", @"\\").Replace("'", @"\'");
        }
        #endregion 現在のユーザのSIDを取得
        #region 発生イベントを処理する関数
        /// <summary>
        /// Melvato.Common.IEventBroadcaster の EventCatched イベント発生の対象となるメソッドです。<br></br>
        /// リモートマシンで、当プログラムが接続しているセッションの切断を検出した場合に通知対象となります。<br></br>
        /// 切断を検知した場合はプログラムをエラー終了します。
        /// </summary>
        /// <param name="args">プロシージャに渡されます。</param>
        private void Event_Catched(NcEventArgs args) {

            MethodBase mb = MethodBase.GetCurrentMethod();

            // Only NeDisconnectedEvent is handled. Every other event is ignored.
            if (args.SendEvent is NeDisconnectedEvent) {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-6312"),
                                              NcMessage.GetMessage("SEC-6313"));
                
                // The program ends with ERROR after the user closes the error box.
                ExitProgram((int)ProgramExitCodeDef.ExitCode.ERROR);
            } 
        }
        #endregion

        /// <summary>
        /// セッションの切断処理。
        /// 切断を検知した場合はメッセージを表示し、プログラムをエラー終了します。<br></br>
        /// </summary>
        private void DisconnectedHandle() {

            // This uses a different message from the event handler above but the same title, and
            // it exits the same way.
            NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-6314"),
                                          NcMessage.GetMessage("SEC-6313"));

            ExitProgram((int)ProgramExitCodeDef.ExitCode.ERROR);
        }


        #region 多重起動の処理
        /// <summary>
        /// 既に起動しているかチェックします。
        /// </summary>
        protected override void DoAlreadyProgram() {

            // The search is limited to the current logon session, so the same program running for
            // another user in another session does not block this start.
            System.Diagnostics.Process process = ProcessUtilEx.GetProcessByNameAndSessionId(ProcessUtil.GetCurrentProsessName() + ".exe", ProcessUtil.GetCurrentProsess().SessionId);
            if (process != null) {
                // The window already running is brought to the front. The exception then ends this
                // instance with a NORMAL exit code rather than an error.
                WindowControl.SetActiveWindow(process.MainWindowHandle);

                throw new NormalEndException((int)ProgramExitCodeDef.ExitCode.NORMAL, NcMessage.GetMessage("SEC-6315"));
            }
            base.DoAlreadyProgram();
        }
        #endregion

        /// <summary>
        /// セキュリティ警告画面を閉じる
        /// </summary>
        private void CloseWarningForm() {
            MethodBase mb = MethodBase.GetCurrentMethod();

            // Only a warning process in this session is ended, because warning windows of other
            // users' sessions are not found. With none running, nothing happens.
            System.Diagnostics.Process process = ProcessUtilEx.GetProcessByNameAndSessionId(EXE_WARNING_FORM, ProcessUtil.GetCurrentProsess().SessionId);
            if (process != null) {
                ProcessUtilEx.KillProcessSafely(process);
                NcLogger.Trace(mb, "CloseWarningForm");
            }
        }
    }
}
