using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Restriction;
using Melvato.Common;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// NotifyServerManager: 制限(Windows操作)結果の報告とロックデータ、状態報告で送る製品機能・
    /// ファイル操作ログの状態、ソフトウェア配布・調査ログなどの補助処理。
    /// </summary>
    public static partial class NotifyServerManager
    {
        #region 製品機能コード
        private const string FUNC_SYS_ENV_PROV_OPT = "SEP";
        private const string FUNC_SYS_RMT_MON_OPT = "RMC";
        private const string FUNC_SYS_INET_SUPPORT_OPT = "ISO";
        private const string FUNC_OPE_AND_USAGE = "DTK";
        private const string FUNC_OPE_AND_USAGE_MAIL = "DTKMAIL";
        private const string FUNC_TRANSLATION_TOOL = "TRT";
        private const string FUNC_INETSEC = "INSSC";
        #endregion

        #region 制限結果の報告
        /// <summary>
        /// Windows操作(ロックアウト・解除・削除・抹消)の結果をサーバーへ送信します。
        /// </summary>
        public static BzResponse RestrictionUpdate(RestrictionResultRequestData data)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            BzResponse response = new RestrictionIF().UpdRestrictionResult(data);
            if (response.IsError())
            {
                NcLogger.Error(mb, "RestrictionUpdate() 制限結果の送信に失敗。Type = {0} Status = {1} 結果：{2}", data.Type, data.StatusString, response.StatusCode);
                SetNotifyServerManager(response);
            }
            else
            {
                NcLogger.Information(mb, "RestrictionUpdate() 制限結果を送信。Type = {0} Status = {1}", data.Type, data.StatusString);
            }
            return response;
        }

        /// <summary>
        /// ロックデータ(Lock.dat)を読み込みます。1行目は設定値、2行目はロックしたユーザーのSIDです。
        /// ファイルが無いか行が足りないときは空行で補います。
        /// </summary>
        private static List<string> ReadLockDatFile(string datFilePath)
        {
            List<string> contents = new List<string>();
            if (File.Exists(datFilePath))
            {
                contents.AddRange(File.ReadAllLines(datFilePath, Encoding.UTF8));
            }
            while (contents.Count < 2)
            {
                contents.Add(string.Empty);
            }
            return contents;
        }

        /// <summary>
        /// ロックデータを読み込みます。読み込めなかったとき ret は -1 です。
        /// </summary>
        private static List<string> ReadLockDatFile(string datFilePath, out int ret)
        {
            try
            {
                ret = 0;
                return ReadLockDatFile(datFilePath);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                ret = -1;
                return new List<string>(new string[] { string.Empty, string.Empty });
            }
        }

        /// <summary>
        /// ロックデータを書き込みます。作業用のCSVに書いてから Lock.dat に置き換えるので、
        /// 読み手が書きかけのファイルを見ることはありません。
        /// </summary>
        private static void WriteLockDatFile(string csvFilePath, string datFilePath, List<string> contents)
        {
            string dir = Path.GetDirectoryName(datFilePath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllLines(csvFilePath, contents.ToArray(), Encoding.UTF8);
            if (File.Exists(datFilePath))
            {
                File.Delete(datFilePath);
            }
            File.Move(csvFilePath, datFilePath);
        }

        /// <summary>
        /// ロックデータからローカルアカウントのロック状態を作成します。ロックしていなければ null。
        /// "LOCAL"(起動時)はその場でサーバーへ送信し、"REPORT"(状態報告)は呼び出し元が送信します。
        /// </summary>
        private static RestrictionResultRequestData ReportLockState(string from)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            string datFilePath = FileUtil.JoinPathName(NcEnvironment.ManageDirectoryPathName, "LockData", "Lock.dat");
            List<string> contents = ReadLockDatFile(datFilePath);
            if (string.IsNullOrEmpty(contents[0]) || string.IsNullOrEmpty(contents[1]))
            {
                NcLogger.Trace(mb, "ReportLockState() ロックデータなし。from = {0}", from);
                return null;
            }

            RestrictionResultRequestData data = new RestrictionResultRequestData();
            data.Type = (int)RestrictionResultRequestData.RestrictionResultType.SECURITYOPERATIONRESULT;
            data.Status = (int)RestrictionResultRequestData.RestrictionResultStatus.SECURITYOPERATIONSUCCESSED;
            data.StatusString = "02";
            data.Mode = from == "LOCAL" ? 0 : 1;
            SecurityOperationLog log = new SecurityOperationLog();
            log.FunctionalId = 5500L;
            log.ReferencesId = (int)Melvato.BzProduct.Property.Security.ExternalActionId.Lockout;
            log.Date = DateTime.Now;
            log.Status = "02";
            log.UserName = Environment.MachineName;
            data.securityOperationLogList.Add(log);

            if (from == "LOCAL")
            {
                RestrictionUpdate(data);
            }
            return data;
        }
        #endregion

        #region 状態報告の値
        /// <summary>
        /// 定期報告のタイマー開始までの最大待ち時間(ミリ秒)。運用ポリシーの報告間隔の最大値より大きく取ります。
        /// </summary>
        private static int GenerateWaitTime()
        {
            int maxInterval = NcPolicy.GetValueAsInt("/Agent/AgentConfig/NotifyIntervalMax", 3600);
            if (maxInterval <= 0)
            {
                maxInterval = 3600;
            }
            return (maxInterval + 60) * 1000;
        }

        private static string FunctionFlag(string fkey)
        {
            try
            {
                return BzEnvironment.UseFunctional(fkey) ? "1" : "0";
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return "0";
            }
        }

        /// <summary>システム環境提供オプション</summary>
        private static string GetPdFuncSysEnvProvOpt() { return FunctionFlag(FUNC_SYS_ENV_PROV_OPT); }

        /// <summary>システムリモート／監視オプション</summary>
        private static string GetPdFuncSysRmtMonOpt() { return FunctionFlag(FUNC_SYS_RMT_MON_OPT); }

        /// <summary>システムインターネットサポートオプション</summary>
        private static string GetPdFuncSysInetSupportOpt() { return FunctionFlag(FUNC_SYS_INET_SUPPORT_OPT); }

        /// <summary>運用把握強化オプション（FileOpeLogPDState.PDState の値）</summary>
        private static string GetPdFuncOpeAndUsage() { return FunctionFlag(FUNC_OPE_AND_USAGE); }

        /// <summary>運用把握強化オプション（メール送信）</summary>
        private static string GetPdFuncOpeAndUsageMail() { return FunctionFlag(FUNC_OPE_AND_USAGE_MAIL); }

        /// <summary>翻訳ツール</summary>
        private static string GetPdFuncTranslationTool() { return FunctionFlag(FUNC_TRANSLATION_TOOL); }

        /// <summary>インターネットセキュリティverUP</summary>
        private static string GetPdFuncInetsec() { return FunctionFlag(FUNC_INETSEC); }

        /// <summary>
        /// ファイル操作ログドライバの状態（FileOperationLogDriverState.状態 の値）。
        /// 導入指示中なら指示待、導入済みでドライバが無効なら状態異常、それ以外は正常。
        /// </summary>
        private static string GetFileOpeLogDriverStatus()
        {
            try
            {
                if (BzEnvironment.GetFileOperationInstallStatus() == (int)FileOpeLogInstallState.InstallStatus.INDUCT_ONGOING)
                {
                    return ((int)FileOperationLogDriverState.状態.指示待).ToString();
                }
                if (BlibDataManger.IsInstalledDTK && BzEnvironment.ValidFileOpeLogInstructionStatus() == BzDefine.OnOfFlag.OTHER)
                {
                    return ((int)FileOperationLogDriverState.状態.状態異常).ToString();
                }
                return ((int)FileOperationLogDriverState.状態.正常).ToString();
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return ((int)FileOperationLogDriverState.状態.状態異常).ToString();
            }
        }

        /// <summary>ファイル操作ログ収集の指示状態（ドライバのStart値）</summary>
        private static string GetFileOpeLogInstructionStatus()
        {
            return ((int)BzEnvironment.ValidFileOpeLogInstructionStatus()).ToString();
        }

        /// <summary>ファイル操作ログの状態。未設定なら null。</summary>
        private static string GetFileOperationLogStatus()
        {
            int setting = BzEnvironment.GetFileOperationLogSetting();
            return setting > 0 ? setting.ToString() : null;
        }

        /// <summary>ファイル操作アドオンの状態。未設定なら null。</summary>
        private static string GetAddOnStatus()
        {
            uint status = RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "AddOnStatus", 0);
            return status > 0 ? status.ToString() : null;
        }

        /// <summary>
        /// 運用ログ(DTKのログ保存先)の合計サイズ(KB)と最も古いログの日時を返します。
        /// </summary>
        private static void getOpeLogInformatin(string logDirectory, out int totalSize, out DateTime minDate)
        {
            totalSize = 0;
            minDate = DateTime.MaxValue;
            long bytes = 0;
            try
            {
                if (!string.IsNullOrEmpty(logDirectory) && Directory.Exists(logDirectory))
                {
                    foreach (string file in Directory.GetFiles(logDirectory, "*", SearchOption.AllDirectories))
                    {
                        FileInfo info = new FileInfo(file);
                        bytes += info.Length;
                        if (info.LastWriteTime < minDate)
                        {
                            minDate = info.LastWriteTime;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
            totalSize = (int)Math.Min(int.MaxValue, bytes / 1024);
            if (minDate == DateTime.MaxValue)
            {
                minDate = DateTime.MinValue;
            }
        }
        #endregion

        #region ソフトウェア配布・調査ログ
        /// <summary>ソフトウェア一覧メニューの表示設定をトレイへ通知します。</summary>
        public static bool SendSoftInvMenuSetting()
        {
            bool isWebError;
            SendSoftInvMenuSetting(out isWebError);
            return !isWebError;
        }

        /// <summary>ソフトウェア一覧メニューの表示設定をトレイへ通知します。</summary>
        public static void SendSoftInvMenuSetting(out bool isWebError)
        {
            isWebError = false;
            BlibDataManger.AGENT_EVENTID eventID = BlibDataManger.AGENT_EVENTID.SoftInvMenuUpd;
            AgentInternalNoticeEvent.Send(
                NcNoticeMessage.NoticeLevel.CHECK,
                (int)eventID,
                string.Format("SendSoftInvMenuSetting() Event. EventID = {0}", eventID));
        }

        /// <summary>仮想マシン・シンクライアントでは環境更新(配布)が対象外であることをサーバーへ報告します。</summary>
        private static void ReportSoftwareDistributionNotApplicable(out bool isWebError)
        {
            BzResponse response = new EnvironmentIF().DelMcFunctionState((long)Melvato.BzProduct.Property.Autoupdate.MyFunctionId.EnvironmentUpdate, 10);
            isWebError = response.IsWebError();
            if (response.IsError())
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ReportSoftwareDistributionNotApplicable() 送信に失敗。結果：{0}", response.StatusCode);
                SetNotifyServerManager(response);
            }
        }

        /// <summary>調査ログを UploadLog.exe でアップロードします。</summary>
        private static void UploadResearchLog()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            string path = NcEnvironment.MakeProgramFilePath("UploadLog.exe");
            if (string.IsNullOrEmpty(path) || !FileUtil.ExistFile(path))
            {
                NcLogger.Trace(mb, "UploadResearchLog() UploadLog.exe がありません。");
                return;
            }
            try
            {
                int ret = ProcessUtil.RunWindowProgram(path, string.Empty, false);
                NcLogger.Information(mb, "UploadResearchLog() UploadLog.exe 起動結果：{0}", ret);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
        }
        #endregion
    }
}
