/*
 * Handles agent commands that log a Windows session on or off remotely and that change the
 * client's restore/repair operating mode; every member is static, and these members share
 * _logOnOffTime. A logon request passes an interval gate (ChkDoLogon) and a session-state check.
 * It then passes platform-specific readiness checks and reaches DoLogon, which validates the
 * credentials with ChkLogonAttribute and passes them to SKRLogon.exe. Mode commands enter through
 * CheckExecAction, which picks one helper per action number. A mode value of -2 routes to
 * ChangeActionMode and other values to ChangeActionMode_CHMODE; both load the client data,
 * validate it against the current RepairType, edit Mode, OneTimeAction or RepairType, and save it
 * back. SetMultiEnvPoint separately chooses the default environment under multi-environment
 * operation, and every command answers with an NcResponse carrying a success flag, a numeric code
 * and a message.
 */
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.BzProduct.Functional.AgentController;
using Melvato.Common;
using Melvato.Util;
using Melvato.Net;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    ///　本クラスがBzAgentLibでの業務ロジッククラスとなります。
    /// </summary>
    public partial class AgentManager
    {
        #region ** ログイン - ログオフ **

        /// <summary>
        /// Loginコマンド実行
        /// </summary>
        /// <param name="agreq">AgentRequest</param>
        /// <returns></returns>
        internal static NcResponse Logon(AgentRequest agreq)
        {
            // Logon refuses when the last successful logon or logoff was too recent, or when a
            // user is already logged in. Otherwise it sends Ctrl+Alt+Del through an external
            // helper and, on Longhorn-kernel systems, requires the credential interface to exist.
            // It then runs DoLogon, whose result becomes the response code: 0 means success, and
            // any other value is passed back unchanged with a formatted message.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            try
            {
                // ChkDoLogon measures time from _logOnOffTime, which here is only updated after a
                // successful Logon or Logoff, so a second request inside the configured interval
                // gets -35 before any other work is done.
                if (ChkDoLogon() == false)
                {
                    // 通信要求ログオンを禁止する。
                    return new NcResponse(false, -35, NcMessage.GetMessage("RUA-2004"));
                }

                // ログオン中かどうか
                if (UserInformation.IsLoggedIn() == false)
                {
                    // Logon Process設定時のみ、Credentialを呼び出す。                   
                    // CtrAltDelup
                    //  設定なし
                    // ⇒ログオフ中にＣＴＲＬ＋ＡＬＴ＋ＤＥＬのマウスイベントが上がらない為、サービス外から起動して強制的にＣＴＲＬ＋ＡＬＴ＋ＤＥＬ処理を実行
                    //  常にフォアグラウンドプロセスから CtrAltDelup イベントを起動するように修正
                    try
                    {
                        // The helper is looked up in the folder of the running program and given
                        // the argument "Ctrl Alt Del". A failure here is only logged, so the logon
                        // attempt continues even when the key sequence could not be sent.
                        ProcessUtil.RunConsoleProgram(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName()), "RmcKeyEmurator.exe"), "Ctrl Alt Del");
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Error(mb, ex.Message);
                        NcLogger.WriteException(ex);
                    }
                }
                else
                {
                    // CoreStatus is set to the logged-in state before refusing, so it reflects the
                    // session even though nothing else happens. The refusal reuses the -35 code of
                    // the interval check, but with a fixed message.
                    CoreStatus = Common.BzDefine.OsStateCode.LoggedInState;
                    // 既にログインされています。
                    return new NcResponse(false, -35, "既にログインされています。");
                }

                // ログオン直後の時は、ログオンウインドウが出るまで間待つ。
                if (OsInformation.IsLonghornKernel() == true)
                {
                    // On Longhorn-kernel systems only a configuration for which SC_IsSkgina is
                    // true can log on remotely; any other configuration returns -400. This check
                    // runs after the Ctrl+Alt+Del send, so that send happens even when the request
                    // is refused here.
                    if (ConfigManager.GetBzConfig().SC_IsSkgina() == true)
                    {

                        // スクリーンセーバーの停止をぶっこむ。
                        StopScreenSaver();
                        // SkCredUIのオブジェクトが作成されるまで、待つ。
                        IntPtr handle = IntPtr.Zero;
                        // The named mapping is opened only to prove it exists; the handle is
                        // closed at once and nothing is read from it. A zero handle means the
                        // credential interface has not created the mapping, and the request fails
                        // with -450 immediately rather than waiting.
                        handle = OpenFileMappingW(0x0002, false, "Global\\SK_CREDUI_LOGON");
                        if (handle == IntPtr.Zero)
                        {
                            NcLogger.Error(mb, "OpenFileMapping() Error. Not Exist SkCredUI Interface.[{0}]", GetLastError());
                            // Remote Logon is not support.
                            return new NcResponse(false, -450, NcMessage.GetMessage("RUA-2005"));
                        }
                        // Handle Close
                        CloseHandle(handle);
                    }
                    else
                    {
                        // Remote Logon is not supported.
                        NcLogger.Error(mb, "Remote Logon is not supported.");
                        return new NcResponse(false, -400, NcMessage.GetMessage("RUA-2006"));
                    }
                }

                // Loginの実处理
                int ret = DoLogon(agreq);
                // Success is judged only by DoLogon returning 0. The timestamp, information log
                // and event record happen only on this branch, so a failed logon does not restart
                // the ChkDoLogon interval.
                if (ret == 0)
                {
                    // 時刻を記録
                    _logOnOffTime = System.DateTime.Now;
                    NcLogger.Information(mb, "Logon() Success.[{0}]", ret);
                    // イベントログ記録
                    SaveEvent(2104, "RUA-1114");
                    return new NcResponse(true, ret);
                }
                else
                {
                    NcLogger.Error(mb, "Logon() Error.[{0}]", ret);
                    // イベントログ記録
                    SaveEvent(2105, "RUA-1115");
                    // Any non-zero result is shown in brackets in the message and returned as the
                    // response code, whether it is a launched program's result or one of DoLogon's
                    // own codes such as -715 or -450.
                    String msg = String.Format("ログオン処理に失敗しました。[{0}]", ret);
                    return new NcResponse(false, ret, msg);
                }
            }
            catch (Exception ex)
            {
                // An exception from any step, including the screen-saver and mapping checks, ends
                // as code -1000; the finally block below still runs on this path and on every
                // early return.
                NcLogger.WriteException(ex);
                // Logon Error.(Exception)
                return new NcResponse(false, -1000, NcMessage.GetMessage("RUA-2007"));
            }
            finally
            {
                // Disposeしないといつまでも保持されてしまうため
                OsInformation.DisposeManagementClass();
            }
        }

        /// <summary>
        /// Logoffコマンド実行
        /// </summary>
        /// <returns></returns>
        internal static NcResponse Logoff()
        {
            // Logoff refuses with -37 when no logged-on user name is reported, and otherwise asks
            // OsPowerControl for a logoff, reporting -38 if that returns false. Only a true result
            // updates _logOnOffTime, which then also holds off an immediate Logon through
            // ChkDoLogon.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            try
            {
                // ログオンされているか
                if (OsInformation.GetLogonUserName() == null)
                {
                    // Don't Logged In.
                    // Last User Don't Logged In.
                    // 既にログオフされています。
                    return new NcResponse(false, -37, NcMessage.GetMessage("RUA-2008"));
                }

                // ログオフを実行
                if (OsControl.OsPowerControl(OsControl.NcPowerOperation.Logoff) == true)
                {
                    // 時刻を記録
                    _logOnOffTime = System.DateTime.Now;
                    NcLogger.Information(mb, "Logoff() Success.");
                    // イベントログ記録
                    SaveEvent(2106, "RUA-1116");
                    // The parameterless NcResponse serves as the success response here, while
                    // Logon builds its success response with an explicit code.
                    return new NcResponse();
                }
                else
                {
                    NcLogger.Error(mb, "Logoff() Error.");
                    // イベントログ記録
                    SaveEvent(2107, "RUA-1117");
                    // Shutdown Process Error.
                    return new NcResponse(false, -38, NcMessage.GetMessage("RUA-2009"));
                }
            }
            catch (Exception ex)
            {
                // An exception ends as -1000 with a different message key from Logon's; the
                // cleanup in finally still runs.
                NcLogger.WriteException(ex);
                // Logon Error.(Exception)
                return new NcResponse(false, -1000, NcMessage.GetMessage("RUA-2010"));
            }
            finally
            {
                // Disposeしないといつまでも保持されてしまうため
                OsInformation.DisposeManagementClass();
            }
        }
        #endregion

        #region ** プライベートメソッド **

        #region ** ログイン時の処理 **
        /// <summary>
        /// ログオン実行可否をチェックする
        /// </summary>
        /// <returns></returns>
        private static bool ChkDoLogon()
        {
            // The interval in seconds comes from policy, with 15 as the default. A value outside 5
            // to 180 falls back to 15 instead of being clamped to the nearer bound, so a
            // configured 3 and a configured 500 both act as 15.
            int interval = NcPolicy.GetValueAsInt("/Agent/AgentLibConfig/LogonInterval", 15);
            if (interval < 5 || interval > 180)
            {
                //指定の範囲外のため、デフォルト値に戻す
                interval = 15;
            }
            DateTime nowtime = DateTime.Now;
            TimeSpan span = nowtime - _logOnOffTime;
            double diffsec = span.TotalSeconds;
            bool ret = false;
            // The comparison is strict. With interval 15 and the last logon or logoff at 10:00:00,
            // a request at 10:00:15 measures 15.0 seconds and is refused, while one at 10:00:15.5
            // is allowed.
            if (diffsec > interval)
            {
                ret = true;
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ChkDoLogon() result = {0}, span = {1}, interval = {2}"
              , ret, diffsec.ToString(), interval.ToString());
            return ret;
        }

        /// <summary>
        /// StopScreenSaver launches SKRLogon.exe with the /SCREENSAVEROFF switch in the active
        /// session and then pauses briefly. It logs a failed launch but returns nothing, so Logon
        /// continues to the mapping check whether or not the screen saver was stopped.
        /// </summary>
        private static void StopScreenSaver()
        {
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "StopScreenSaver() Start.");

            int retCode = 0;
            string path = NcEnvironment.MakeProgramFilePath("SKRLogon.exe");
            // The leading space stays part of the argument string passed to
            // CreateProcessAtActiveSession and also appears in both log lines.
            string option = " /SCREENSAVEROFF";

            try
            {
                // retCode is only used for the error log line, since this method reports no result
                // to its caller.
                if (CreateProcessAtActiveSession(path, option, true, out retCode) == false)
                {
                    NcLogger.Error(mb, "CreateProcessAtActiveSession() Error.[{0}] path = {1}, args = {2}", retCode, path, option);
                }
                else
                {
                    NcLogger.Information(mb, "CreateProcessAtActiveSession() Success. path = {0}, args = {1}", path, option);
                }
                // 実行されきらない問題が発生したため wait を挿入
                System.Threading.Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                // An exception is logged and swallowed here, so a failure to start the helper
                // never aborts Logon.
                NcLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// AgentのLogon Processを実行する。
        /// </summary>
        /// <param name="agreq">AgentRequest</param>
        /// <returns>正常終了：0 , 以外　：  Windows Error Code</returns>
        private static int DoLogon(AgentRequest agreq)
        {
            // DoLogon returns 0 on success and the launch result code when SKRLogon.exe runs but
            // fails. It returns -715 when the program file is missing, -450 when the credentials
            // do not pass ChkLogonAttribute, and -1000 on an exception.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "DoLogon() Start.");

            // The three values start empty and are filled through the ref parameters of
            // ChkLogonAttribute; they are used only when that call returns true.
            string logonName = String.Empty;
            string passWord = String.Empty;
            string domain = String.Empty;

            try
            {
                // ログオン属性が有効かのチェック
                if (ChkLogonAttribute(agreq, ref logonName, ref passWord, ref domain) == true)
                {
                    // Agent.exe フォルダ
                    string path = NcEnvironment.MakeProgramFilePath("SKRLogon.exe");
                    if (FileUtil.ExistFile(path) == false)
                    {
                        NcLogger.Error(mb, "SKRLogon.exe is not exists.");
                        // File Not Found Error.
                        return -715;
                    }

                    // ログオンコマンドに必要な引数
                    string escape = String.Format("{0,3:000}{1}{2,3:000}{3}{4,3:000}{5}", logonName.Length, logonName, passWord.Length, passWord, domain.Length, domain);

                    // SKRLogon.exe に対して生成したパラメータを渡す。
                    int ret = 0;
                    // The argument string built just above prefixes the name, password and domain
                    // each with its length as three zero-padded digits, so the receiving program
                    // can split fields containing any characters. For example, name "abc", an
                    // empty password and domain "." give "003abc000001.". A length of 1000 or more
                    // prints four digits instead of three.
                    bool sts = false;
                    // On Longhorn kernels the program is started in the active session through
                    // CreateProcessAtActiveSession. Otherwise it is run directly by
                    // RunWindowProgram, whose return value of 0 counts as success.
                    if (OsInformation.IsLonghornKernel() == true)
                    {
                        // for Vista
                        // SKRLogon.exeを実行するためのログオフ専用の＆Session0から起動
                        if (CreateProcessAtActiveSession(path, escape, true, out ret) == true)
                        {
                            sts = true;
                        }
                    }
                    else
                    {
                        // for XP
                        ret = ProcessUtil.RunWindowProgram(path, escape, true);
                        if (ret == 0)
                        {
                            sts = true;
                        }
                    }

                    // sts only chooses between the success and error log lines, while the caller
                    // sees ret. On the Longhorn path, a successful launch that reports a non-zero
                    // ret is therefore still a failure for Logon.
                    if (sts == true)
                    {
                        // 正常終了
                        NcLogger.Information(mb, "Program Execute is Success.[{0}] target = {1}", ret, path);
                    }
                    else
                    {
                        //　エラー終了
                        NcLogger.Error(mb, "Program Execute is  Error.[{0}] target = {1}", ret, path);
                    }
                    return ret;
                }
                else
                {
                    // This branch is reached when the name is missing, the domain is unusable, or
                    // LogonUser rejects the credentials; ChkLogonAttribute has already logged
                    // which case applied.
                    NcLogger.Error(mb, "ChkLogonAttribute() Error. Now status is can't logon.");
                    // ログオンできない場合SKCL_CLIENT_INFO_ERR_NOT_SUPPORTやSKCL_CLIENT_INFO_ERR_STATUS_MISMATCHが表示される
                    return -450;
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return -1000;
            }
            finally
            {
                // Disposeしないといつまでも保持されてしまうため
                OsInformation.DisposeManagementClass();
            }
        }

        /// <summary>
        /// ログオン属性のチェックを行う
        /// </summary>
        /// <param name="agreq">AgentRequest</param>
        /// <param name="logonName">ログオンユーザ名</param>
        /// <param name="passWord">ログオンパスワード</param>
        /// <param name="domain">ドメイン</param>
        /// <returns>true : 正常, false : 異常</returns>
        private static bool ChkLogonAttribute(AgentRequest agreq, ref string logonName, ref string passWord, ref string domain)
        {
            // ChkLogonAttribute reads LogonName, Domain and PassWord from the request and
            // normalises the domain and password. It then checks them with LogonUser and closes
            // the returned token at once, so the call only proves the credentials are accepted and
            // leaves no logon open.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            logonName = agreq.GetAttributeValue("LogonName");

            // A missing or empty name fails before the other attributes are read, so domain and
            // passWord keep the empty values the caller passed in.
            if (String.IsNullOrEmpty(logonName))
            {
                NcLogger.Error(mb, "Logon Error. LogonName is null or empty.");
                return false;
            }

            domain = agreq.GetAttributeValue("Domain");
            // An empty domain, or one equal to this machine's name in any letter case, becomes "."
            // so the credentials are checked as a local account. For example, domain "PC01" on a
            // machine named pc01 becomes ".".
            if (String.IsNullOrEmpty(domain))
            {
                domain = ".";
            }
            else
            {
                // 自身の ComputerName が送られた場合、"." へ変換する。
                if (domain.Equals(System.Environment.MachineName, StringComparison.OrdinalIgnoreCase) == true)
                {
                    domain = ".";
                }
                else
                {
                    //PartOfDomain
                    if (NicInformation.PartOfDomain == false)
                    {
                        // Any other domain name is accepted only when the computer reports domain
                        // membership; the given name itself is not compared with the joined
                        // domain.
                        NcLogger.Error(mb, "Logon Error. Computer is not join domain.[domain:{0}]", domain);
                        return false;
                    }
                }
            }

            passWord = agreq.GetAttributeValue("PassWord");
            // A missing password becomes an empty string, so its length prefix in DoLogon is 000.
            if (String.IsNullOrEmpty(passWord))
            {
                passWord = "";
            }

            // ログオンユーザ名、パスワードのチェック
            IntPtr token = IntPtr.Zero;
            // CloseHandleをしないと不安定になり、ログオンできなくなることも
            if (LogonUser(logonName, domain, passWord, 2, 0, out token) == false)
            {
                // The error code is read right after the failed call and logged with the name and
                // domain; the password is not written to the log.
                NcLogger.Error(mb, "DoLogon() LogonUser() Error. logonName = {0}, domainName = {1}, lastError = {2}", logonName, domain, GetLastError().ToString());
                return false;
            }
            else
            {
                // The token is released immediately after a successful check; without this, every
                // repeated check would leave another handle open.
                CloseHandle(token);
            }
            return true;
        }

        #endregion

        #region ** モード変更・制御実行コマンド **

        /// <summary>
        /// 運用モード切替え瞬間復元モードコマンド実行
        /// </summary>
        /// <param name="action">実行コマンド</param>
        /// <param name="oneTimeAction">ワンタイムアクション</param>
        /// <param name="repairMode">修復モード</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns>NcResponse</returns>
        internal static NcResponse ChangeActionMode(int action, BlibDataManger.ONE_TIME_ACTION oneTimeAction, int repairMode, bool isReboot)
        {
            // ChangeActionMode edits the loaded client data directly. It validates the request for
            // the current RepairType with IsSetErrorParametor and restores RepairType from
            // PrevRepairType when it is 2. It then rewrites Mode and OneTimeAction only when their
            // values are non-negative and saves through SC_SetClientEnv_Direct. The helpers below
            // call it for mode value -2.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "[BR]ChangeActionMode() Start.");

            int retCode = 0;
            BzConfig.UseBzConfig bzConfig = ConfigManager.GetBzConfig();
            // Both configuration objects are fetched before the try block, so an exception while
            // fetching them reaches the caller instead of becoming -1000 here.
            BzConfig.BzClientData clientData = ConfigManager.GetBzClientData(true, out retCode);

            try
            {
                // 0以外なら処理を抜ける
                if (retCode != 0)
                {
                    // The retrieval code is returned unchanged as the response code.
                    return new NcResponse(false, retCode, "クライアント情報の取得に失敗しました。");
                }

                string errorMessage = string.Empty;
                // 要求パラメータのチェック
                if (IsSetErrorParametor(clientData, action, oneTimeAction, repairMode, ref retCode, ref errorMessage) == false)
                {
                    // A false result from IsSetErrorParametor means the request is rejected; its
                    // returnCode and returnMessage, such as 20 for a mode already in use, become
                    // the response.
                    NcLogger.Error(mb, "IsSetErrorParametor() Error. ret = {0}, msg = {1}", retCode, errorMessage);
                    return new NcResponse(false, retCode, errorMessage);
                }

                // A RepairType of 2 is replaced by PrevRepairType before saving, so any command
                // that passes validation in that state also leaves that operation type.
                if (clientData.Information.RepairType == 2)
                {
                    // 修復無効モードなら退避されていた情報に戻しておく
                    clientData.Information.RepairType = clientData.Information.PrevRepairType;
                }

                // A negative value means "leave unchanged" in the two checks below. For example,
                // SetRecoveryPoint with mode -2 passes repairMode -2, so Mode is not written
                // unless action 101 replaces it.
                int setAction = (int)oneTimeAction;
                int setMode = repairMode;
                int currMode = clientData.Information.Mode;
                // 瞬間復元モード の実行なら 現在の運用モードと次回起動時の運用モードを設定
                if (action == 101)
                {
                    // For action 101, a current Mode of 2 to 10 is kept as the mode to save and
                    // the one-time action becomes 0. For any other current Mode only the one-time
                    // action changes and setMode stays as requested. Example: current Mode 7 with
                    // repairMode 0 saves Mode 7 and OneTimeAction 0.
                    SetActionAndModeOnRecoverMode(currMode, ref setAction, ref setMode);
                }

                if (setMode >= 0)
                {
                    clientData.Information.Mode = setMode;
                }

                if (setAction >= 0)
                {
                    clientData.Information.OneTimeAction = setAction;
                }

                // The save result code and isReboot go to ChangeModeActionfromResultCode, which
                // builds the final response.
                retCode = bzConfig.SC_SetClientEnv_Direct(clientData);
                return ChangeModeActionfromResultCode(retCode, isReboot);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }


        /// <summary>
        /// モードが指定した組み合わせに指定されていないかチェックする
        /// </summary>
        /// <param name="clientData">ClientData</param>
        /// <param name="action">動作モード(ChangeActionMode() の処理時には使わないので入れてない。)</param>
        /// <param name="oneTimeAction">修復モード(ChangeActionMode() の処理時には使わないので入れてない。)</param>
        /// <param name="repairMode">ワンタイムアクション</param>
        /// <param name="returnCode">処理結果コード</param>
        /// <param name="returnMessage">処理結果メッセージ</param>
        /// <returns>true :エラーである/false:エラーでない</returns>
        private static bool IsSetErrorParametor(BzConfig.BzClientData clientData, int action, BlibDataManger.ONE_TIME_ACTION oneTimeAction, int repairMode, ref int returnCode, ref string returnMessage)
        {
            // Validation is dispatched by RepairType: 1 goes to the file/folder check, 0 and 3 to
            // the partition check, 2 to the disabled-repair check and 4 to the driver check. Any
            // other type returns false without setting returnCode or returnMessage, so the
            // caller's current values are used in the response.
            switch (clientData.Information.RepairType)
            {
                // ファイル・フォルダ運用時
                case 1:
                    return CheckModeChangeParametorFromFF(clientData, action, oneTimeAction, repairMode, ref returnCode, ref returnMessage);
                // パーティション or マルチリストア運用 時
                case 0:
                case 3:
                    return CheckModeChangeParametorFromPT(clientData, action, oneTimeAction, repairMode, ref returnCode, ref returnMessage);
                // 修復無効モード運用時
                case 2:
                    return CheckModeChangeParametorFromNoRepair(clientData, action, oneTimeAction, repairMode, ref returnCode, ref returnMessage);
                // 修復無効モード運用時: ドライバ運用
                case 4:
                    // The driver-operation check rejects every request with -1300.
                    return CheckModeChangeParametorFromNoDriver(clientData, action, oneTimeAction, repairMode, ref returnCode, ref returnMessage);
                default:
                    return false;
            }
        }

        #region ** パラメータチェック **

        /// <summary>
        /// ▼ファイル・フォルダ運用設定に対しての動作モード変更命令パラメータチェック
        /// </summary>
        /// <param name="clientData">BzClientData</param>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="oneTimeAction">次回起動時のワンタイムアクション</param>
        /// <param name="repairMode">動作モード</param>
        /// <param name="returnCode">エラー時のエラーコード</param>
        /// <param name="returnMessage">エラー時のエラーメッセージ</param>
        /// <returns>true : OK, false : NG</returns>
        private static bool CheckModeChangeParametorFromFF(BzConfig.BzClientData clientData, int action, BlibDataManger.ONE_TIME_ACTION oneTimeAction, int repairMode, ref int returnCode, ref string returnMessage)
        {
            // ▼同じ声運用モードを指定された場合は、何もしない。
            if (clientData.Information.Mode == repairMode)
            {
                // 指定されたモードで現在運用中です。
                returnCode = 20;
                // In file/folder operation, a request for the mode already in use is refused with
                // 20 before the switch below, whatever the action.
                returnMessage = "既に指定されたモードで運用中のため、命令は実行されませんでした。";
                return false;
            }

            // Current modes 0 and 2 to 10 accept everything except repairMode 1 combined with
            // SKCL_ONETIME_ENVSAVE, which gives -1100. Modes 1, 11 and 12 accept any request, and
            // any other current mode gives -1200.
            switch (clientData.Information.Mode)
            {
                case 0:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    if (repairMode == 1 && oneTimeAction == BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_ENVSAVE)
                    {
                        // 「ファイル・フォルダ」運用且つ現在のモードが修復モードの場合、次回起動時に更新モード + 修復ポイントの設定オプションを指定することはできません。
                        returnCode = -1100;
                        returnMessage = "「ファイル・フォルダ」運用且つ現在のモードが修復モードの場合、次回起動時に更新モード + 修復ポイントの設定オプションを指定することはできません。";
                        return false;
                    }
                    return true;
                case 1:
                    // 更新ＯＳの時は、何を指定してもＯＫ
                    return true;
                case 11:
                case 12:
                    return true;
                default:
                    returnCode = -1200;
                    returnMessage = "存在しない定義への瞬間復元操作が指定されました。";
                    return false;
            }
        }

        /// <summary>
        /// ▼パーティション運用設定に対しての動作モード変更命令パラメータチェック
        /// </summary>
        /// <param name="clientData">BzClientData</param>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="oneTimeAction">次回起動時のワンタイムアクション</param>
        /// <param name="repairMode">動作モード</param>
        /// <param name="returnCode">エラー時のエラーコード</param>
        /// <param name="returnMessage">エラー時のエラーメッセージ</param>
        /// <returns>true : OK, false : NG</returns>
        private static bool CheckModeChangeParametorFromPT(BzConfig.BzClientData clientData, int action, BlibDataManger.ONE_TIME_ACTION oneTimeAction, int repairMode, ref int returnCode, ref string returnMessage)
        {
            // Unlike the file/folder check, a request for the current mode is refused only for
            // action 101, and only when the current Mode is 0 or 2 to 10.
            switch (clientData.Information.Mode)
            {
                case 0:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    // modeChange. and same repairMode then return api_is_cancelled_state
                    if (action == 101 && clientData.Information.Mode == repairMode)
                    {
                        // API_IS_CANCELLED_STATE
                        returnCode = 20;
                        returnMessage = "既に指定されたモードで運用中のため、命令は実行されませんでした。";
                        return false;
                    }
                    return true;
                case 1:
                    // Partition Operate and Update Mode is eForceRecover mode
                    if (repairMode == 1 && (int)oneTimeAction == 0)
                    {
                        // With current Mode 1, a request for mode 1 whose one-time action has
                        // integer value 0 is refused with -1170; any other one-time action, or any
                        // other target mode, passes.
                        returnCode = -1170;
                        returnMessage = "「パーティション」運用且つ更新モードへの変更を行う場合、「強制修復」又は「修復ポイントの設定」を実行する必要があります。";
                        return false;
                    }
                    // 更新モード設定時は一律OK
                    return true;
                case 11:
                case 12:
                    return true;
                // An unlisted current Mode, for example 13, ends with -1200.
                default:
                    returnCode = -1200;
                    returnMessage = "存在しない定義への瞬間復元操作が指定されました。";
                    return false;
            }
        }

        /// <summary>
        /// ▼修復無効モード運用設定に対しての動作モード変更命令パラメータチェック
        /// </summary>
        /// <param name="clientData">BzClientData</param>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="oneTimeAction">次回起動時のワンタイムアクション</param>
        /// <param name="repairMode">動作モード</param>
        /// <param name="returnCode">エラー時のエラーコード</param>
        /// <param name="returnMessage">エラー時のエラーメッセージ</param>
        /// <returns>true : OK, false : NG</returns>
        private static bool CheckModeChangeParametorFromNoRepair(BzConfig.BzClientData clientData, int action, BlibDataManger.ONE_TIME_ACTION oneTimeAction, int repairMode, ref int returnCode, ref string returnMessage)
        {

            // The checks run in a fixed order, so the first match decides the code. Action 104
            // gives -450, then mode 1 while PrevRepairType is 1 gives -1150. After that come
            // action 201 and SKCL_ONETIME_ENVSAVE, both also -1150 but with different messages.
            if (action == 104)
            {
                returnCode = -450;
                returnMessage = NcMessage.GetMessage("RUA-1302");
                return false;
            }
            //運用動作切替
            if (repairMode == 1 && clientData.Information.PrevRepairType == 1)
            {
                // 「ファイル・フォルダ」運用且つ現在のモードが修復無効モードの場合、次回起動時に更新モードを指定することはできません。
                returnCode = -1150;
                returnMessage = "「ファイル・フォルダ」運用且つ現在のモードが修復無効モードの場合、次回起動時に更新モードを指定することはできません。";
                return false;
            }
            else if (action == 201)
            {
                // 修復無効モード運用下において強制修復操作は実行できません。
                returnCode = -1150;
                returnMessage = NcMessage.GetMessage("RUA-1305");
                return false;
            }
            else if (oneTimeAction == BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_ENVSAVE)
            {
                // 修復無効モード運用下において修復ポイント設定操作は実行できません。
                returnCode = -1150;
                returnMessage = NcMessage.GetMessage("RUA-1304");
                return false;
            }
            // Anything else is accepted, including mode 1 when PrevRepairType is not 1.
            return true;
        }


        /// <summary>
        /// ▼ドライバ運用設定に対しての動作モード変更命令パラメータチェック
        /// ドライバ運用時はモード変更は発生しない。
        /// <param name="clientData">BzClientData</param>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="oneTimeAction">次回起動時のワンタイムアクション</param>
        /// <param name="repairMode">動作モード</param>
        /// <param name="returnCode">エラー時のエラーコード</param>
        /// <param name="returnMessage">エラー時のエラーメッセージ</param>
        /// <returns>true : OK, false : NG</returns>
        /// </summary>
        private static bool CheckModeChangeParametorFromNoDriver(BzConfig.BzClientData clientData, int action, BlibDataManger.ONE_TIME_ACTION oneTimeAction, int repairMode, ref int returnCode, ref string returnMessage)
        {
            // Every parameter is ignored, and the result is a rejection with -1300.
            returnCode = -1300;
            returnMessage = NcMessage.GetMessage("RUA-1315");
            return false;
        }

        /// <summary>
        /// 運用モードの状態チェックを行い修復モードなら対応値を返す
        /// </summary>
        /// <param name="nowMode">現在の運用モード</param>
        /// <param name="setAction">SKCL_ONETIMEENUMに設定する値</param>
        /// <param name="setMode">SKCL_MODEに設定する値</param>
        private static void SetActionAndModeOnRecoverMode(int nowMode, ref int setAction, ref int setMode)
        {
            // The one-time action is cleared for every current mode. setMode is set only for
            // current modes 2 to 10, each to its own value, while any other mode leaves setMode as
            // passed in.
            setAction = 0;
            switch (nowMode)
            {
                case 2:
                    setMode = 2;
                    break;
                case 3:
                    setMode = 3;
                    break;
                case 4:
                    setMode = 4;
                    break;
                case 5:
                    setMode = 5;
                    break;
                case 6:
                    setMode = 6;
                    break;
                case 7:
                    setMode = 7;
                    break;
                case 8:
                    setMode = 8;
                    break;
                case 9:
                    setMode = 9;
                    break;
                case 10:
                    setMode = 10;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 動作モード切替えと強制修復を行う
        ///  1.現在のクライアントプロパティ情報が取れること
        ///  1.PastOperationでないこと	notone ERR
        ///  2.repairModeがMode相当であること	mposs ERR
        ///  3.現在のnMode、新しいnMode、RepairTimeでアクションを制限する		※後段で行う
        ///  4.yTypeで何も変更する必要がない場合は、含まれないことを確保する	※後段で行う
        ///  5.プロパティを作成して、更新する
        ///  6.次回起動時にリストア処理を行うように埋めて、あとはAuto_Normalと同じ挙動。
        /// </summary>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="repairMode">動作モード</param>
        /// <param name="oneTimeAction">ワンタイムアクション</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns>AgentResponse</returns>
        internal static NcResponse ChangeActionMode_CHMODE(int action, BlibDataManger.ONE_TIME_ACTION oneTimeAction, int repairMode, bool isReboot)
        {
            // ChangeActionMode_CHMODE handles every mode value except -2. It rejects driver
            // operation, and recovery-point setting under disabled repair, then resolves mode -1
            // to the current Mode. A per-type target check follows, whose non-zero code
            // CreateResultMessage turns into a response. It then refuses a mode already in use,
            // writes Mode and OneTimeAction unconditionally and saves through SetClientEnvDirect.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "ChangeActionMode_CHMODE() Start.");

            int retCode = 0;
            BzConfig.BzClientData clientData = ConfigManager.GetBzClientData(true, out retCode);

            try
            {
                // 0以外なら処理を抜ける
                if (retCode != 0)
                {
                    // Unlike ChangeActionMode, a retrieval failure is reported as code 21, with
                    // the retrieval code appended in brackets to the message.
                    return new NcResponse(false, 21, String.Format("{0}[{1}]", NcMessage.GetMessage("RUA-0143"), retCode));
                }

                int repairType = clientData.Information.RepairType;
                if (repairType == 4)
                {
                    // ドライバ運用
                    return new NcResponse(false, -1300, NcMessage.GetMessage("RUA-1315"));
                }
                else if (action == 202 && repairType == 2)
                {
                    // 修復無効モード運用下において修復ポイントの設定操作は実行できません。
                    return new NcResponse(false, 23, NcMessage.GetMessage("RUA-1308"));
                }

                // -1 means "keep the current mode". Because the same-mode check follows, actions
                // 101, 102 and 103 with -1 outside disabled-repair operation always end with 20.
                if (repairMode == -1)
                {
                    repairMode = clientData.Information.Mode;
                }

                // retCode is reset so that partition and multi-environment operation, which have
                // no target check, reach the test below with 0.
                retCode = 0;
                //PT運用からリクエストが来た時
                switch (repairType)
                {
                    //FF運用
                    case 1:
                        {
                            // File/folder operation accepts only target modes 0, 1 and 11; any
                            // other target gives 800.
                            retCode = CheckFromType_FileFolder(clientData, action, oneTimeAction, repairMode);
                            break;
                        }
                    //修復無運用
                    case 2:
                        {
                            // Disabled-repair operation uses CheckFromType_NoRepair, which can
                            // give 20 or 800.
                            retCode = CheckFromType_NoRepair(clientData, action, oneTimeAction, repairMode);
                            break;
                        }
                    //PT運用
                    case 0:
                    //マルチ
                    case 3:
                        //retに値が設定されていればErrr
                        //ただし、case 0,3はチェック要素なしなのでスルー
                        //現行の値に影響するのはCase1,2 
                        break;
                    default:
                        // An unknown RepairType gives 21, which CreateResultMessage turns into the
                        // generic failure message.
                        retCode = 21;
                        break;

                }

                if (retCode != 0)
                {
                    //廃止となったリストアが渡されてきていた時
                    return CreateResultMessage(retCode);
                }

                // The same-mode refusal is skipped in disabled-repair operation, so a request for
                // the current Mode can still be saved there; actions 201 and 202 are never refused
                // by this check.
                if (repairType != 2)
                {
                    // modeChange. and same repairMode then return api_is_cancelled_state
                    if (action == 101 && clientData.Information.Mode == repairMode)
                    {
                        return new NcResponse(false, 20, NcMessage.GetMessage("RUA-1310"));
                    }
                    else if ((action == 102 || action == 103) && clientData.Information.Mode == repairMode)
                    {
                        return new NcResponse(false, 20, NcMessage.GetMessage("RUA-1310"));
                    }
                }

                // As in ChangeActionMode, RepairType 2 reverts to PrevRepairType; this runs after
                // the checks above, which still saw type 2.
                if (clientData.Information.RepairType == 2)
                {
                    // 修復無効モードなら退避されていた情報に戻しておく
                    clientData.Information.RepairType = clientData.Information.PrevRepairType;
                }

                //運用モード書き換え
                clientData.Information.Mode = repairMode;
                // Mode and OneTimeAction are always written from the request, unlike
                // ChangeActionMode, which skips negative values. IsCheckSetModeOnNoDriver then
                // inspects the edited data before saving, and a false result returns -1300 with
                // nothing written.
                clientData.Information.OneTimeAction = (int)oneTimeAction;

                //NORepairで予約時
                if (IsCheckSetModeOnNoDriver(clientData) == false)
                {
                    // ドライバ運用下に置いて運用モードの変更は実行できません。
                    return new NcResponse(false, -1300, NcMessage.GetMessage("RUA-1314"));
                }

                NcLogger.Information(mb, "repairType = {0}, repairMode = {1}, onetimeAction = {2}", clientData.Information.RepairType, repairMode, oneTimeAction);
                // SetClientEnvDirect receives the caller's name as a label, and its result code
                // decides the response through ChangeModeActionfromResultCode.
                retCode = SetClientEnvDirect(clientData, "ChangeActionMode_CHMODE()").GetResultCode();
                return ChangeModeActionfromResultCode(retCode, isReboot);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                // An exception here reports 21, the same code as a retrieval failure, rather than
                // -1000.
                return new NcResponse(false, 21, NcMessage.GetMessage("RUA-0143"));
            }
        }

        /// <summary>
        /// AM運用命令を発行
        /// </summary>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="mode">動作モード</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns>AgentResponse</returns>
        internal static NcResponse CheckExecAction(int action, int mode, bool isReboot)
        {
            // CheckExecAction maps each action number to one helper: 101 repair, 104 disabled
            // repair, 102 update, 103 update with no one-time action outside the -2 path, 201
            // forced recovery and 202 recovery point. Any other number gives -45 without touching
            // the client data.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "CheckExecAction() Start. action = {0}, mode = {1}, isReboot = {2}", action, mode, isReboot);

            try
            {
                switch (action)
                {
                    // 修復モードへ変更
                    case 101:
                        return ChangeModeRepair(action, mode, isReboot);

                    //修復無効モードへ移行
                    case 104:
                        return ChangeModeRepairInvalid(action, mode, isReboot);

                    // 更新モードへ変更
                    case 102:
                        return ChangeModeUpdate(action, mode, isReboot);

                    //バグ再現・調査　::　更新モードへ変更
                    case 103:
                        return ChangeModeUpdate_NoRepair(action, mode, isReboot);

                    // 強制修復
                    case 201:
                        return ForceRecovery(action, mode, isReboot);

                    // 修復ポイント還元・設定
                    case 202:
                        return SetRecoveryPoint(action, mode, isReboot);
                    default:
                        NcLogger.Error(mb, "Unknown Param. action = {0}", action);
                        return new NcResponse(false, -45, "存在しないパラメータが指定されました。");
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// 変更失敗時のメッセージを作成
        /// </summary>
        /// <param name="retCode">エラーコード</param>
        /// <returns>NcResponse</returns>
        private static NcResponse CreateResultMessage(int retCode)
        {
            // Only 21, 20 and 800 keep their own code. Any other value is reported as 999 with the
            // generic message, so the original code is not passed on.
            switch (retCode)
            {
                case 21:
                    return new NcResponse(false, retCode, NcMessage.GetMessage("RUA-0143"));

                case 20:
                    return new NcResponse(false, retCode, NcMessage.GetMessage("RUA-1310"));

                case 800:
                    //	要求x  iMode: FileFolder[fill2]へのModeChange要求がRTでリジェクトされた NCRUA-1311
                    return new NcResponse(false, retCode, NcMessage.GetMessage("RUA-1311"));

                default:
                    return new NcResponse(false, 999, NcMessage.GetMessage("RUA-0143"));
            }
        }

        /// <summary>
        /// 修復モードへ移行
        /// </summary>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="mode">動作モード</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns>AgentResponse</returns>
        internal static NcResponse ChangeModeRepair(int action, int mode, bool isReboot)
        {
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "ChangeModeRepair() Start.");

            try
            {
                // Mode -2 takes the ChangeActionMode path with no one-time action and target mode
                // 0, and -1 becomes 0, so this method never passes -1 on. Every other value goes
                // through with forced recovery; for example, mode 3 calls
                // ChangeActionMode_CHMODE(101, SKCL_ONETIME_FORCERECOVER, 3, isReboot).
                if (mode == -2)
                {
                    // -2の瞬間復元実行は、本コマンド ChangeActionMode を呼び出す。
                    return ChangeActionMode(action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO, 0, isReboot);
                }
                else if (mode == -1)
                {
                    mode = 0;
                }

                return ChangeActionMode_CHMODE(action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_FORCERECOVER, mode, isReboot);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// 更新モードへ移行
        /// </summary>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="mode">動作モード</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns>AgentResponse</returns>
        internal static NcResponse ChangeModeUpdate(int action, int mode, bool isReboot)
        {
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "ChangeModeUpdate() Start.");
            try
            {
                // The requested mode only matters when it is -2; on either path the target is mode
                // 1 with forced recovery as the one-time action.
                if (mode == -2)
                {
                    // -2の瞬間復元実行は、本コマンド ChangeActionMode を呼び出す。
                    return ChangeActionMode(action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_FORCERECOVER, 1, isReboot);
                }
                else
                {
                    return ChangeActionMode_CHMODE(action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_FORCERECOVER, 1, isReboot);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// バグ再現・調査：更新モードへ移行
        /// </summary>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="mode">動作モード</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns>AgentResponse</returns>
        internal static NcResponse ChangeModeUpdate_NoRepair(int action, int mode, bool isReboot)
        {
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "ChangeModeUpdate() Start.");
            try
            {
                // For -2 this matches ChangeModeUpdate. Any other value targets mode 1 with no
                // one-time action, and the requested mode is not used.
                if (mode == -2)
                {
                    // -2の瞬間復元実行は、本コマンド ChangeActionMode を呼び出す。
                    return ChangeActionMode(action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_FORCERECOVER, 1, isReboot);
                }
                else
                {
                    return ChangeActionMode_CHMODE(action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO, 1, isReboot);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// 修復無効モードへ移行
        /// </summary>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="mode">動作モード(未使用パラメータ)</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns>AgentResponse</returns>
        internal static NcResponse ChangeModeRepairInvalid(int action, int mode, bool isReboot)
        {
            // ChangeModeRepairInvalid validates the request as a move to mode 11 with no one-time
            // action for the current RepairType, then sets RepairType to 2 and saves. Mode and
            // OneTimeAction are left as loaded, and the mode argument is not read.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "[BR]ChangeModeRepairInvalid() Start.");

            try
            {
                int retCode = 0;
                // クライアントデータ取得
                BzConfig.BzClientData clientData = ConfigManager.GetBzClientData(true, out retCode);

                // Unlike the other loaders here, failure is detected by a null result rather than
                // by retCode.
                if (clientData == null)
                {
                    return new NcResponse(false, retCode, "クライアント情報の取得に失敗しました。");
                }

                string errorMessage = string.Empty;
                // 要求パラメータのチェック
                if (IsSetErrorParametor(clientData, action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_NO, 11, ref retCode, ref errorMessage) == false)
                {
                    // Example: in file/folder operation with current Mode 11, the same-mode check
                    // refuses with 20, while current Mode 0 passes. Under disabled repair, action
                    // 104 is refused with -450.
                    NcLogger.Error(mb, "IsSetErrorParametor() Error. ret = {0}, msg = {1}", retCode, errorMessage);
                    return new NcResponse(false, retCode, errorMessage);
                }

                // Only RepairType changes here; PrevRepairType, which the mode-change paths later
                // copy back, is not set by this method.
                clientData.Information.RepairType = 2;
                retCode = SetClientEnvDirect(clientData, "ChangeModeRepairInvalid()").GetResultCode();
                return ChangeModeActionfromResultCode(retCode, isReboot);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// ファイル・フォルダ運用からのリクエストを処理する
        /// </summary>
        /// <param name="clientData">クライアントデータ</param>
        /// <param name="action">コマンド</param>
        /// <param name="oneTime">ワンタイムアクション</param>
        /// <param name="mode">モード</param>
        /// <returns></returns>
        private static int CheckFromType_FileFolder(
            BzConfig.BzClientData clientData, int action, BlibDataManger.ONE_TIME_ACTION oneTime, int mode)
        {
            // Only targets 0, 1 and 11 pass; the action and one-time action are not examined.
            switch (mode)
            {
                //PT運用・マルチからの変更はパスそのまんまで復元
                //PT運用
                case 0:
                //マルチモード
                case 11:
                //Update
                case 1:
                    return 0;
            }

            //それ以外失敗
            return 800;
        }

        /// <summary>
        /// 修復無効運用からのリクエストを処理する
        /// </summary>
        /// <param name="clientData">クライアントデータ</param>
        /// <param name="action">コマンド</param>
        /// <param name="oneTime">ワンタイムアクション</param>
        /// <param name="mode">モード</param>
        /// <returns></returns>
        private static int CheckFromType_NoRepair(
            BzConfig.BzClientData clientData, int action, BlibDataManger.ONE_TIME_ACTION oneTime, int mode)
        {

            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            // Action 104 while already in disabled repair returns 20, which CreateResultMessage
            // reports with the already-in-use message.
            if (action == 104)
            {
                //	要求x  iMode: 動作切り替え: アクション操作不可
                return 20;
            }

            int prevType = clientData.Information.PrevRepairType;
            // A PrevRepairType of -1 is treated as file/folder operation (1), so the stricter
            // target check below applies.
            if (prevType == -1)
            {
                NcLogger.Information(mb, "PrevRepairType = {0}", prevType.ToString());
                prevType = 1;
            }

            // When the previous type is file/folder, only targets 0 and 1 pass and anything else
            // gives 800; any other previous type accepts every target.
            if (prevType == 1)
            {
                switch (mode)
                {
                    //PT運用
                    case 0:
                    //Update
                    case 1:
                        return 0;
                }
                return 800;
            }

            return 0;
        }

        /// <summary>
        /// 修復ポイント還元・設定を行う
        /// </summary>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="mode">動作モード</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns></returns>
        internal static NcResponse SetRecoveryPoint(int action, int mode, bool isReboot)
        {
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "SetRecoveryPoint() Start.");

            try
            {
                // For -2, the value -2 itself is passed as repairMode, so ChangeActionMode leaves
                // Mode unchanged and only the one-time action can be written. Other values,
                // including -1, go to ChangeActionMode_CHMODE, which turns -1 into the current
                // Mode.
                if (mode == -2)
                {
                    return ChangeActionMode(action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_ENVSAVE, mode, isReboot);
                }
                else
                {
                    return ChangeActionMode_CHMODE(action, BlibDataManger.ONE_TIME_ACTION.SKCL_ONETIME_ENVSAVE, mode, isReboot);
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// 強制修復処理を行う
        /// </summary>
        /// <param name="action">モード変更コマンド(モード変更、瞬間復元モード)</param>
        /// <param name="mode">動作モード</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns></returns>
        internal static NcResponse ForceRecovery(int action, int mode, bool isReboot)
        {
            // All the work, including how mode and isReboot are used, is delegated to
            // ExecForceRecovery; this wrapper only adds logging and the -1000 exception response.
            NcLogger.Debug(System.Reflection.MethodBase.GetCurrentMethod(), "ForceRecovery() Start.");

            try
            {
                // Shutdown, Reboot, Logoffは修正無し
                return ExecForceRecovery(mode, isReboot);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }

        /// <summary>
        /// マルチ運用エンバイメントポイント予約
        /// </summary>
        /// <param name="id">運用No.</param>
        /// <param name="isReboot">再起動実施の有無(true:実施 / false:なし)</param>
        /// <returns>NcResponse</returns>
        internal static NcResponse SetMultiEnvPoint(int id, bool isReboot)
        {
            // SetMultiEnvPoint requires multi-environment operation (RepairType 3) with ME equal
            // to 1. It converts the 1-based id to a 0-based generation ID, stores it as DefaultEnv
            // and saves. An id of -1 instead sets DefaultEnv to -1 without looking up any
            // generation.
            MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "[BR]SetMultiEnvPoint() Start.");

            try
            {
                int retCode = 0;
                string message = string.Empty;

                // 現在運用リストア情報取得
                BzConfig.BzClientData clientData = ConfigManager.GetBzClientData(true, out retCode);
                // A retrieval failure is reported as 21 with the retrieval code in the message;
                // both precondition failures below use 41 with different messages.
                if (retCode != 0)
                {
                    return new NcResponse(false, 21, String.Format("現在のクライアント情報の取得に失敗しました。[{0}]", retCode));
                }

                if (clientData.Information.RepairType != 3)
                {
                    NcLogger.Error(mb, "Mode is can't set point.(Not MultiEnv)");
                    return new NcResponse(false, 41, NcMessage.GetMessage("RUA-1301"));
                }

                if (clientData.MultiEnv.ME != 1)
                {
                    NcLogger.Error(mb, "ME is not enable.");
                    return new NcResponse(false, 41, NcMessage.GetMessage("RUA-1306"));
                }

                // 修復方法を マルチ運用に設定する
                clientData.Information.RepairType = 3;

                if (-1 != id)
                {
                    // Example: id 3 becomes 2 and must match a generation whose ID is 2. Id 0
                    // becomes -1 and is then handled like -1, because the test below comes after
                    // the decrement.
                    --id;
                }

                NcLogger.Information(mb, "MultiEnv.Get_ME_EnvListSize = {0}, MultiEnv.ME = {1}, MultiEnv.MEPoint = {2}, MultiEnv.DefaultEnv = {3}",
                    clientData.MultiEnv.Get_ME_EnvListSize().ToString(), clientData.MultiEnv.ME.ToString(),
                    clientData.MultiEnv.MEPoint.ToString(), clientData.MultiEnv.DefaultEnv.ToString());

                // 運用コントロール対象を指定されたIDに設定する
                // まずは強制無しでSet
                bool isExist = false;
                if (-1 == id)
                {
                    //標準開放
                    isExist = true;
                    clientData.MultiEnv.DefaultEnv = -1;
                }
                else
                {
                    // Every generation is scanned and the loop does not stop at a match; with
                    // duplicate IDs DefaultEnv still receives the same id.
                    for (int i = 0; i < (int)(clientData.MultiEnv.Get_ME_EnvListSize()); i++)
                    {
                        var data = clientData.MultiEnv.Get_ME_GenerationData(i);
                        NcLogger.Information(mb, "EnvInfo.ID = {0}, targetID = {1}", data.ID, id);

                        if (data.ID == id)
                        {
                            clientData.MultiEnv.DefaultEnv = id;
                            isExist = true;
                        }
                    }

                    // When no generation matches, the result is 40 and nothing is saved.
                    if (isExist == false)
                    {
                        // エンバイメントポイントが見つからない。
                        return new NcResponse(false, 40, NcMessage.GetMessage("RUA-1307"));
                    }
                }

                // 運用コントロール対象が見つかった場合(明示的に次回運用コントロール対象を変更する)
                return ChangeModeActionfromResultCode(SetClientEnvDirect(clientData, "SetMultiEnvPoint()").GetResultCode(), isReboot);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }
        #endregion
        #endregion

    }
}
