/*
 * Applies Windows Update control instructions from the management server to this client and runs a
 * forced update flow. The feature, quality and Delivery Optimization policy values are written to
 * the registry, with each value's prior state saved first in a backup XML file so it can be
 * restored. The backup XML lives in ProgramData\Env, under a name taken from the policy. The
 * forced update flow starts an external apply process, follows its progress in product registry
 * values across reboots, and closes the matching function-state record on the server. Registry
 * paths come from a per-OS-version policy dictionary, so callers first resolve the OS version, OS
 * code and edition, and check that the OS and client are targets. StoreRegistoryDataNotExist must
 * run before each first write so the restore methods can put back the original value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// Windows10更新制御ロジッククラス
    /// </summary>
    public class WinUpdCtrlLogic
    {
        #region Winレジストリキー
        /// <summary>
        /// Key IDs, not registry paths: each is looked up in the dictionary from
        /// GetDicWinUpdCtrlRegistry, whose entry supplies the real RegistryKey and ValueName for
        /// the current OS version. The same string is stored as the KeyId attribute in the backup
        /// XML, so renaming one breaks both the lookup and the restore of values already backed up.
        /// </summary>
        private const string WIN_REG_DEFER_FEATURE_UPDATES = "DeferFeatureUpdates";
        private const string WIN_REG_BRANCH_READINESS_LEVEL = "BranchReadinessLevel";
        private const string WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS = "DeferFeatureUpdatesPeriodInDays";
        private const string WIN_REG_TARGET_RELEASE_VERSION = "TargetReleaseVersion";
        private const string WIN_REG_TARGET_RELEASE_VERSION_INFO = "TargetReleaseVersionInfo";
        private const string WIN_REG_PRODUCT_VERSION = "ProductVersion";
        private const string WIN_REG_DEFER_QUALITY_UPDATES = "DeferQualityUpdates";
        private const string WIN_REG_DEFER_QUALITY_UPDATES_PERIOD_IN_DAYS = "DeferQualityUpdatesPeriodInDays";
        private const string WIN_REG_DO_DOWNLOAD_MODE = "DODownloadMode";
        private const string WIN_REG_DO_RESTRICT_PEER_SELECTION_BY = "DORestrictPeerSelectionBy";
        private const string WIN_REG_DO_MAXUPLOAD_BANDWIDTH = "DOMaxUploadBandwidth";
        private const string WIN_REG_DO_PER_MAX_BACK_BANDWIDTH = "DOPercentageMaxBackgroundBandwidth";
        private const string WIN_REG_DO_PER_MAX_FORE_BANDWIDTH = "DOPercentageMaxForegroundBandwidth";
        private const string WIN_REG_DO_MONTHLY_UPLOAD_DATA_CAP = "DOMonthlyUploadDataCap";
        #endregion
        #region 製品レジストリキー
        /// <summary>
        /// Value names under NcEnvironment.AppBaseRegistryKey that hold the last settings received
        /// from the server. RecieveWinUpdCtrlSetting writes the first four as DWORDs and the rest
        /// as strings, and GetProdactRegistory reads them back with the same split. A new setting
        /// therefore has to be added to both methods with the same type.
        /// </summary>
        private const string PRD_REG_SET_WSUS_CTRL_MAC_ENABLE_FLG = "SetWsusControlMachineEnableFlag";                     //WSUSの制御対象のクライアントパソコンに設定する
        private const string PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_FLG = "SetFunctionRenewalProgramApplyFlag";                  //機能更新プログラムの適用を制御する設定
        private const string PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_POSTPONE_DAYS = "SetFunctionRenewalProgramApplyPostponeDays"; //クライアントパソコンに適用する機能更新プログラムの投稿日から何日経過したものか
        private const string PRD_REG_SET_DELIVALY_OPT_SET_FLG = "SetDelivaryOptimizationSettingFlag";                       //配信の最適化を制御する設定
        private const string PRD_REG_SET_OTH_PC_DOWN_ENABLE_FLG = "SetOtherPcDownloadEnableFlag";                           //他のPCからのダウンロード
        private const string PRD_REG_SET_DO_RESTRICT_PEER_SELECTION_BY = "SetDORestrictPeerSelectionBy";                    //ピア選択の制限方法
        private const string PRD_REG_SET_DO_MAXUPLOAD_BANDWIDTH = "SetDOMaxUploadBandwidth";                                //最大アップロード帯域幅
        private const string PRD_REG_SET_DO_PER_MAX_BACK_BANDWIDTH = "SetDOPercentageMaxBackgroundBandwidth";               //最大バックグラウンドダウンロード帯域幅
        private const string PRD_REG_SET_DO_PER_MAX_FORE_BANDWIDTH = "SetDOPercentageMaxForegroundBandwidth";               //最大フォアグラウンドダウンロード帯域幅
        private const string PRD_REG_SET_DO_MONTHLY_UPLOAD_DATA_CAP = "SetDOMonthlyUploadDataCap";                          //月単位データアップロード上限
        private const string PRD_REG_SET_FEATURE_UPDATE_TARGET_VERSION_INFO = "SetFeatureUpdateTargetVersionInfo";          //機能更新対象バージョン情報
        #endregion
        #region ダウンロードモード
        /// <summary>
        /// DODownloadMode values chosen by ProcessWinUpdCtrlSetting: 0x00 when the other-PC
        /// download flag is "0", and 0x01 when it is "1", in which case the five peer and bandwidth
        /// limits are also applied.
        /// </summary>
        private const uint WIN_REG_DO_DOWNLOAD_MODE_HTTP = 0x00;
        private const uint WIN_REG_DO_DOWNLOAD_MODE_LAN = 0x01;
        #endregion
        #region ISDEFERFEATUREUPDATES無しレジストリキー
        /// <summary>
        /// IsDeferFeatureUpdatesNone works only by being present. ProcessingWinUpdCtrl writes it as
        /// "1" when deferral is turned off, and deletes it when deferral is turned on again.
        /// IsAutoChangeWinUpdCtrlTarget checks only that it exists, not its content.
        /// </summary>
        public const string PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE = "IsDeferFeatureUpdatesNone";
        public const string PRD_REG_SET_UPDATE_INDICATION_STATUS = "SetUpdateIndicationStatus";
        public const string PRD_REG_SET_QUALITY_UPDATE_INDICATION_STATUS = "SetQualityUpdateIndicationStatus";
        /// <summary>
        /// Holds a DWORD from SET_FORCE_UPDATE_INDICATION_STATUS and is the persisted state of the
        /// forced update across agent runs and reboots. Every reader treats a missing value as 0,
        /// which InstructForceWinUpdCtrl handles the same as a fresh instruction.
        /// </summary>
        public const string PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS = "SetForceUpdateIndicationStatus";
        public const string PRD_REG_SET_FORCE_UPDATE_ERROR_CODE = "SetForceUpdateErrorCode";
        public const string PRD_REG_SET_FORCE_UPDATE_DETAIL_ERROR_CODE = "SetForceUpdateDetailErrorCode";
        public const string PRD_REG_SKIP_FORCE_UPDATE = "SkipForceUpdate";
        /// <summary>
        /// Stores the apply process exit code as a decimal string, compared as text with the
        /// SET_FORCE_UPDATE_RETURN_CODE_* constants. After a reboot it is overwritten with "6" or
        /// "7", and it is deleted unless the rerun returned 20.
        /// </summary>
        public const string PRD_REG_SET_FORCE_UPDATE_RETURN_CODE = "SetForceUpdateReturnCode";
        /// <summary>
        /// Stores only the " -v ... -u ..." part of the command line, so that after a reboot the
        /// apply process can be started again with " -m 1" followed by these saved arguments.
        /// </summary>
        public const string PRD_REG_SET_FORCE_UPDATE_ARGS = "SetForceUpdateArgs";
        public const string PRD_REG_SET_EXECUTE_APPLY_TIME = "SetExecuteApplyTime";
        /// <summary>
        /// When this value is present, ProcessingForceWinUpdCtrl reboots by itself after an install
        /// that needs a reboot. It deletes the value first, so one setting of the value allows one
        /// automatic reboot. Without it the status stays INSTALLED_REBOOT_REQUIRED and
        /// InstructForceWinUpdCtrl asks the user instead.
        /// </summary>
        private const string PRD_REG_ENABLE_REBOOT_FORCE_UPDATE = "EnableRebootForceUpdate";
        /// <summary>
        /// Read two ways. For the full-success prompt it is read as a plain string that replaces
        /// the message text. For the partial-success prompt it is read as a multi-string holding a
        /// message ID and two parameters.
        /// </summary>
        private const string PRD_REG_PERIODIC_REBOOT_MESSAGE_FORCE_UPDATE = "PeriodicRebootMessageForceUpdate";

        #endregion
        #region 機能更新プログラムの適用指示に設定する値
        private const string INCOMP_DEFER = "1";            // 機能更新プログラムの適用を延期する 無効
        private const string INCOMP_NOT_DEFER = "2";        // 機能更新プログラムの適用を延期する 有効
        /// <summary>
        ///         機能更新プログラムの適用を延期する 有効
        /// </summary>
        public const string COMP_DEFER = "3";
        /// <summary>
        ///    	    機能更新プログラムの適用を延期する 無効
        /// </summary>
        public const string COMP_NOT_DEFER = "4";
        /// <summary>
        /// IRREGULAR is a single space and differs from the empty string.
        /// GetDecideUpdateIndicationStatus returns " " for a non-target OS or client, and "" for a
        /// target whose DeferFeatureUpdates reads neither "1" nor "0". RestoreRegWinUpdCtrlAll also
        /// writes " " when it puts everything back.
        /// </summary>
        private const string EXCLUDE = "";                  // 除外
        private const string IRREGULAR = " ";               // 制御対象外

        #endregion
        #region 品質更新プログラムの適用指示に設定する値
        /// <summary>
        /// Quality-update counterparts of COMP_DEFER, COMP_NOT_DEFER and IRREGULAR, written to
        /// SetQualityUpdateIndicationStatus by InstructQualityWinUpdCtrl and
        /// RestoreRegWinUpdCtrlAll.
        /// </summary>
        private const string QU_COMP_DEFER = "3";            // 品質更新プログラムの適用を延期する 有効
        private const string QU_COMP_NOT_DEFER = "4";        // 品質更新プログラムの適用を延期する 無効
        private const string QU_EXCLUDE = "";                // 除外
        private const string QU_IRREGULAR = " ";             // 制御対象外
        #endregion
        #region プロセス戻り値
        /// <summary>
        /// Used when the apply process exit code is a member of UNEXPECTED_RETURN_CODE. It then
        /// falls to the switch's default case and is recorded as FAILED_APPLY with error code "-9".
        /// The return-code constants below are strings because they are compared with
        /// ret.ToString() and with the value stored in the registry.
        /// </summary>
        private const int FAIL_UNKNOWN = -9;
        /// <summary>
        /// プロセス戻り値 正常終了
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_SUCCESS = "0";
        /// <summary>
        /// プロセス戻り値 一部正常終了
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_PARTIALLY_SUCCESS = "1";
        /// <summary>
        /// プロセス戻り値 正常終了（再起動待ち）
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_SUCCESS_REBOOT_REQUIRED = "2";
        /// <summary>
        /// プロセス戻り値 一部成功（再起動待ち）
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_PARTIALLY_SUCCESS_REBOOT_REQUIRED = "3";
        /// <summary>
        /// プロセス戻り値 適用すべき更新プログラムがありません
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_NO_SEARCH_RESULTS = "4";
        /// <summary>
        /// プロセス戻り値 更新プログラムは存在しますが適用できません
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_NO_DOWNLOAD_TARGETS = "5";
        /// <summary>
        /// プロセス戻り値 正常終了（アプリケーション再起動後）
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_SUCCESS_REBOOT_REQUIRED_AFTER_REBOOT = "6";
        /// <summary>
        /// プロセス戻り値 一部成功（アプリケーション再起動後）
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_PARTIALLY_SUCCESS_REBOOT_REQUIRED_AFTER_REBOOT = "7";

        // BzAgWuApply.exeのみを返す戻り値
        /// <summary>
        /// プロセス戻り値 ユーザーによる間隔管理プログラムの終了が指示された
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_USER_CANCEL = "10";
        /// <summary>
        /// プロセス戻り値 既にWindowsUpdateが起動済み（WindowsUpdate同士の干渉を避けるために強制更新を行わない）
        /// </summary>
        public const string SET_FORCE_UPDATE_RETURN_CODE_WINDOWS_UPDATE_RUNNING = "20";
        #endregion
        #region DODownloadModeベース値
        /// <summary>
        /// Compared with the UseWUServer DWORD from the Windows Update policy key. Only the value 1
        /// (USE_SUS) sends a client into the WSUS-specific checks.
        /// </summary>
        private enum WSUS : int
        {
            /// <summary>
            /// Windows Updateからの更新を受信
            /// </summary>
            USE_WIN_UPD = 0x00,
            /// <summary>
            /// WSUSからの更新を受信
            /// </summary>
            USE_SUS = 0x01
        };
        #endregion
        #region W10ビルド番号

        /// <summary>
        /// BranchReadinessLevel値
        /// </summary>
        private const uint BRANCH_RED_LEVEL_CB = 0x10;
        /// <summary>
        /// ProcessingWinUpdCtrl writes 0x10 when the deferral flag is 0 or the build is 18362 or
        /// later. It writes 0x20 only when the flag is 1 on an earlier build. AutoChangeWinUpdCtrl,
        /// which always turns deferral on, picks between the two by build number alone.
        /// </summary>
        private const uint BRANCH_RED_LEVEL_CBB = 0x20;
        #endregion
        #region TargetReleaseVersion設定値
        /// <summary>
        /// Written to TargetReleaseVersion, and also reused as the plain 0/1 test for the server's
        /// deferral flag (FcFlag1) for both feature and quality updates. Changing these values
        /// would change those comparisons as well.
        /// </summary>
        private const uint TARGET_RELEASE_VERSION_DISABLE = 0x00;
        private const uint TARGET_RELEASE_VERSION_ENABLE = 0x01;
        #endregion

        #region 既定値
        // バックアップWinUpdCtrlRegistryパス
        private const string BACKUP_WINUPDREG_PATH = "/Installer/DefaultValue/AgentConfigure/BackupWinUpdCtrlRegistryPath";
        #endregion

        #region クライアントパソコン情報レジストリパス
        /// <summary>
        /// UseWUServer is read through AgentManager with the 64-bit flag, so on a 64-bit OS it is
        /// read from the native registry view.
        /// </summary>
        private const string USE_WSUS_SERVER_REG_PATH = @"SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate\AU";   //UseWUServerのレジストリパス
        private const string USE_WSUS_SERVER_REG_NAME = "UseWUServer";                                              //UseWUServerのレジストリ名
        /// <summary>
        /// GetWin10OsVersion reads DisplayVersion first, then ReleaseId. If both are missing or
        /// empty, it looks up the build number in the policy dictionary.
        /// </summary>
        private const string WIN10_OS_VERSION_REG_PATH = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";          //バージョン情報の取得
        private const string WIN10_OS_DISPLAYVERSION_REG_NAME = "DisplayVersion";
        private const string WIN10_OS_VERSION_REG_NAME = "ReleaseId";
        #endregion

        #region 適用制御指示関連のメソッド
        /// <summary>
        /// Windows10更新支援機能の適用制御命令を実行する処理
        /// </summary>
        /// <param name="mfsData">機能状態管理テーブルのレスポンス</param>
        public static void InstructWinUpdCtrl(McFunctionStateResponseData mfsData, out bool isWebError)
        {
            // Handles a feature-update deferral instruction (mfsData.FcFlag1 on or off, FcFlag2
            // days, FcInformation target version). If the OS version, OS code or edition cannot be
            // read, it returns without touching the registry or the server, and isWebError stays
            // false. For a non-target OS or client it skips the registry changes but still records
            // the status and closes the server record. Any exception goes to the outer catch and
            // is only logged.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            isWebError = false;
            try
            {
                // GetWin10OsVersion returns "" rather than null when no source gives a version,
                // which is why IsNullOrEmpty is used.
                string myOsVersion = GetWin10OsVersion();
                if (string.IsNullOrEmpty(myOsVersion))
                {
                    NcLogger.Information(mthodBase, "InstructWinUpdCtrl() CilentOs Version is not found. OsVersion = [{0}]", myOsVersion);
                    return;
                }
                NcLogger.Information(mthodBase, "InstructWinUpdCtrl() OsVersion = [{0}]", myOsVersion);

                string myOSCode = BzEnvironment.GetCurrentOsCode();
                if (string.IsNullOrEmpty(myOSCode))
                {
                    NcLogger.Information(mthodBase, "InstructWinUpdCtrl() CilentOs Code is not found. OsCode = [{0}]", myOSCode);
                    return;
                }
                NcLogger.Information(mthodBase, "InstructWinUpdCtrl() CilentOs OsCode = [{0}]", myOSCode);

                string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();
                if (string.IsNullOrEmpty(myEditionMMS))
                {
                    NcLogger.Information(mthodBase, "InstructWinUpdCtrl() CilentOs EditionMMS is not found. EditionMMS = [{0}]", myEditionMMS);
                    return;
                }
                NcLogger.Information(mthodBase, "InstructWinUpdCtrl() CilentOs EditionMMS = [{0}]", myEditionMMS);

                // 対象OSか＆対象クライアントか判定
                if (IsWinUpdCtrlTargetOs(myOsVersion, myOSCode, myEditionMMS) && IsWinUpdCtrlTargetClient())
                {
                    // ProcessingWinUpdCtrl returns false only when the backup file name cannot be
                    // read from the policy. If it fails here, the server record is left as
                    // received.
                    NcLogger.Information(mthodBase, "InstructWinUpdCtrl() 対象OSバージョン＆対象クライアントである");
                    if (!ProcessingWinUpdCtrl(myOsVersion, myOSCode, mfsData, out isWebError))
                    {
                        NcLogger.Information(mthodBase, "InstructWinUpdCtrl() 機能更新プログラムの適用制御指示失敗");
                        return;
                    }
                }

                // The status is recomputed from the DeferFeatureUpdates value now in the registry,
                // not from mfsData. So the value just written, or the 1 forced by the
                // out-of-support branch, decides between "3" and "4". If this write fails the
                // method returns before the server update.
                NcLogger.Information(mthodBase, "InstructWinUpdCtrl() 適用制御指示状態レジストリの登録");
                try
                {
                    // 機能更新プログラムの適用制御指示状態取得処理
                    string updateIndicationStatus = GetDecideUpdateIndicationStatus();

                    // 適用制御指示状態レジストリに上記分岐で設定した値を登録する
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_UPDATE_INDICATION_STATUS, updateIndicationStatus);
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "InstructWinUpdCtrl() Registory regist failed. ValueName = [{0}]", WinUpdCtrlLogic.PRD_REG_SET_UPDATE_INDICATION_STATUS);
                    return;
                }

                // mfsData itself is changed before its fields are copied, so the caller's object
                // also has AggregationState 99 afterwards. DeleteForceWinUpdCtrlMfsData uses the
                // same value to close a record.
                mfsData.AggregationState = 99;
                NcLogger.Information(mthodBase, "InstructWinUpdCtrl() 機能更新プログラムの適用制御指示に成功。");
                // Every field of the response is copied back unchanged except FcStatus, so the
                // server receives the original instruction values along with the new state.
                FunctionStateRequestData request = new FunctionStateRequestData();
                request.FuncNo = mfsData.FunctionalId;
                request.RunProcNo = mfsData.ReferencesId;
                request.ReqNo = mfsData.RequestId;
                request.SchFlag = mfsData.IsRequestScheduler;
                request.FcContent = mfsData.StateMessage;
                request.FcStatus = mfsData.AggregationState;
                request.FcFlag1 = mfsData.FcFlag1;
                request.FcFlag2 = mfsData.FcFlag2;
                request.FcInfo = mfsData.FcInformation;
                BzResponse rc = new EnvironmentIF().UpdMcFunctionState(request);

                if (rc.IsSuccess())
                {
                    NcLogger.Information(mthodBase, "InstructWinUpdCtrl() 機能状態テーブルの更新に成功。");
                }
                else
                {
                    NcLogger.Error(mthodBase, "InstructWinUpdCtrl() 機能更新プログラムの適用制御指示は完了したが機能状態テーブルの更新に失敗。結果：{0}", rc.StatusCode);
                    // isWebError is set only for a communication-level failure, after handing the
                    // response to NotifyServerManager. Other unsuccessful results are only logged.
                    if (rc.IsWebError())
                    {
                        NotifyServerManager.SetNotifyServerManager(rc);
                        isWebError = true;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception anywhere above ends up here. isWebError keeps whatever value it had
                // when the exception happened.
                NcLogger.Error(mthodBase, "InstructWinUpdCtrl() 機能更新プログラムの適用制御受信処理実行中に例外が発生。例外：{0}", e.Message);
            }
        }

        /// <summary>
        /// Windows10更新支援機能の適用制御環境設定を実行する処理
        /// </summary>
        /// <param name="mfsData">機能状態管理テーブルのレスポンス</param>
        private static bool ProcessingWinUpdCtrl(string myOsVersion, string myOSCode, McFunctionStateResponseData mfsData, out bool isWebError)
        {
            // Writes the feature-update policy values for one instruction. Each dictionary entry
            // present for this OS version is backed up once and then written. A failed write is
            // logged and the method moves on, so it returns true even if some writes failed. A
            // backup failure in StoreRegistoryDataNotExist is not caught here and goes up to
            // InstructWinUpdCtrl's catch.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            isWebError = false;
            IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> regList = GetDicWinUpdCtrlRegistry(myOsVersion);

            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() レジストリ情報退避 ");
            // The backup file name comes from the policy. If it is empty or cannot be read, the
            // method stops before any registry change, because changes without a backup could not
            // be undone.
            string backupPath = "";
            try
            {
                backupPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
                if (string.IsNullOrEmpty(backupPath))
                {
                    NcLogger.Error(mthodBase, "ProcessingWinUpdCtrl() BackupWinUpdCtrlRegistryPath is not found.");
                    return false;
                }
            }
            catch (Exception)
            {
                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() BackupWinUpdCtrlRegistryPath is not found.");
                return false;
            }
            // Resolves to ProgramData\Env\<policy value>. Every method that reads or writes
            // backups builds the path the same way, so they all share one file.
            string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupPath);
            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() path = [{0}]", path);
            XmlDocument xmlDoc = new XmlDocument();
            // Creates an empty Registry/ChangeList document when none exists. AddStoreData appends
            // Info elements to the first ChangeList element, so it needs this skeleton to be in
            // place.
            if (!FileUtil.ExistFile(path))
            {
                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() 退避ファイル無し 作成");
                XmlElement root = xmlDoc.CreateElement("Registry");
                xmlDoc.AppendChild(root);
                XmlElement info = xmlDoc.CreateElement("ChangeList");
                root.AppendChild(info);
                xmlDoc.Save(path);
            }

            // The default 1 matters when the dictionary has no DeferFeatureUpdates entry. The code
            // then behaves as if deferral were on: the period in days is written from FcFlag2, and
            // the whole target-version block (which needs 0) is skipped.
            uint deferFeatureUpdates = 1;
            if (regList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES))
            {
                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() DeferFeatureUpdates ");
                BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_DEFER_FEATURE_UPDATES];

                // Backs up the value as it was before the agent first changed it. Later
                // instructions find the KeyId already in the file and skip the backup, so restores
                // always return to the state before the agent's first change.
                StoreRegistoryDataNotExist(path, reg);

                try
                {
                    // FcFlag1 is cast to uint and becomes both the written DWORD and the flag that
                    // the later branches test. Example: FcFlag1 0 writes 0 and leads into the
                    // target-version handling below.
                    deferFeatureUpdates = (uint)mfsData.FcFlag1;
                    AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, deferFeatureUpdates, OsInformation.Is64BitOS());
                    NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update. KeyId={0} value={1}", WIN_REG_DEFER_FEATURE_UPDATES, deferFeatureUpdates);
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_DEFER_FEATURE_UPDATES);
                }
            }
            if (regList.ContainsKey(WIN_REG_BRANCH_READINESS_LEVEL))
            {
                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() BranchReadinessLevel ");
                uint brlVal = 0x00;
                // Example: flag 0 gives 0x10 on any build. Flag 1 with BuildNo 18361 gives 0x20,
                // and flag 1 with BuildNo 18362 gives 0x10. Any other flag value on a build below
                // 18362 leaves brlVal at 0x00, and 0x00 is written.
                if (deferFeatureUpdates == TARGET_RELEASE_VERSION_DISABLE || 18362 <= OsInformation.GetOsClassification().BuildNo)
                {
                    brlVal = BRANCH_RED_LEVEL_CB;
                }
                else if (deferFeatureUpdates == TARGET_RELEASE_VERSION_ENABLE)
                {
                    brlVal = BRANCH_RED_LEVEL_CBB;
                }

                BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_BRANCH_READINESS_LEVEL];

                StoreRegistoryDataNotExist(path, reg);

                try
                {
                    NcLogger.Trace(mthodBase, "ProcessingWinUpdCtrl() Registory update. (KeyId={0} / Value={1})", WIN_REG_BRANCH_READINESS_LEVEL, brlVal);
                    deferFeatureUpdates = (uint)mfsData.FcFlag1;
                    AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, brlVal, OsInformation.Is64BitOS());
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_BRANCH_READINESS_LEVEL);
                }
            }
            // The period in days is only meaningful while deferral is on. With the flag at 1 it is
            // set from FcFlag2, and with any other flag it is deleted, so no earlier period stays
            // in effect.
            if (regList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS))
            {
                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() DeferFeatureUpdatesPeriodInDays ");
                BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS];

                StoreRegistoryDataNotExist(path, reg);

                if (deferFeatureUpdates == TARGET_RELEASE_VERSION_ENABLE)
                {
                    try
                    {
                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, (uint)mfsData.FcFlag2, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update. KeyId={0} value={1}", WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS, (uint)mfsData.FcFlag2);
                    }
                    catch (Exception)
                    {
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS);
                    }
                }
                else
                {
                    try
                    {
                        AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory delete. KeyId={0}", WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS);
                    }
                    catch (Exception)
                    {
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory delete failed. KeyId={0}", WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS);
                    }
                }
            }

            //適用制御指示の確定 および 製品レジストリに登録
            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() deferFeatureUpdates = [{0}] mfsData.FcFlag2 = [{1}]", deferFeatureUpdates, mfsData.FcFlag2);
            // Marks that deferral was turned off by instruction. IsAutoChangeWinUpdCtrlTarget
            // needs this marker before AutoChangeWinUpdCtrl may turn deferral back on.
            if (deferFeatureUpdates == TARGET_RELEASE_VERSION_DISABLE)
            {
                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() DeferFeatureUpdatesが無効なので「IsDeferFeatureUpdatesNone」登録");
                try
                {
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE, "1");
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory regist failed. ValueName={0}", PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE);
                }
            }
            // A target version is set only while deferral is off. A non-empty FcInformation is
            // first checked against its support end date. An empty one disables and clears any
            // earlier target version.
            if (deferFeatureUpdates == TARGET_RELEASE_VERSION_DISABLE)
            {
                // 難易度が自動
                if (!string.IsNullOrEmpty(mfsData.FcInformation))
                {
                    NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() 機能更新プログラムの適用バージョンが指定されているためサポート期限のチェック ");
                    // Within support: TargetReleaseVersion is set to 1, TargetReleaseVersionInfo
                    // to FcInformation, and ProductVersion to the dictionary value for the current
                    // Windows family. Each is backed up before it is written.
                    if (BzEnvironment.IsWithinSupportLimitDate(mfsData.FcInformation))
                    {
                        //サポート期限内
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() サポート期限内のためバージョンを指定");
                        if (regList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION))
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() TargetReleaseVersion ");
                            BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_TARGET_RELEASE_VERSION];
                            StoreRegistoryDataNotExist(path, reg);
                            try
                            {
                                // The value is written as the TargetReleaseVersion DWORD.
                                // CheckWinUpdCtrlReg and IsAutoChangeWinUpdCtrlTarget later read
                                // it back and compare it with 1.
                                uint val = TARGET_RELEASE_VERSION_ENABLE;
                                AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, val, OsInformation.Is64BitOS());
                            }
                            catch (Exception)
                            {
                                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_TARGET_RELEASE_VERSION);
                            }
                        }
                        if (regList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION_INFO))
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() TargetReleaseVersionInfo ");
                            BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_TARGET_RELEASE_VERSION_INFO];
                            StoreRegistoryDataNotExist(path, reg);
                            try
                            {
                                string val = mfsData.FcInformation;
                                AgentManager.SetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, val, OsInformation.Is64BitOS());
                            }
                            catch (Exception)
                            {
                                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_TARGET_RELEASE_VERSION_INFO);
                            }
                        }
                        if (regList.ContainsKey(WIN_REG_PRODUCT_VERSION))
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() ProductVersion ");
                            BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_PRODUCT_VERSION];
                            StoreRegistoryDataNotExist(path, reg);
                            try
                            {
                                // ProductVersion is not sent by the server. It comes from the
                                // dictionary entry's Value1 or Value2, depending on whether the OS
                                // reports itself as Windows 11.
                                string val = DecideProductVersion(reg);

                                AgentManager.SetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, val, OsInformation.Is64BitOS());
                            }
                            catch (Exception)
                            {
                                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_PRODUCT_VERSION);
                            }
                        }

                    }
                    else
                    {
                        //サポート期限外は延期する365
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() サポート期間外のため、適用を延期する（365日）を設定する");
                        // Out of support: instead of fixing a version, the code turns deferral on
                        // for 365 days. The local deferFeatureUpdates stays 0, but the registry
                        // now holds 1, so the status computed afterwards in InstructWinUpdCtrl
                        // becomes "3". TargetReleaseVersion is not changed in this branch.
                        if (regList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES))
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() バージョン指定の代わりに DeferFeatureUpdates を設定。");
                            BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_DEFER_FEATURE_UPDATES];
                            StoreRegistoryDataNotExist(path, reg);
                            try
                            {
                                // The value 0x01 is written directly as a literal, not taken from
                                // FcFlag1, so the registry no longer matches what the server sent
                                // for this branch.
                                AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, 0x01, OsInformation.Is64BitOS());
                            }
                            catch (Exception)
                            {
                                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_DEFER_FEATURE_UPDATES);
                            }
                        }
                        if (regList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS))
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() バージョン指定の代わりに DeferFeatureUpdatesPeriodInDays を設定。");
                            BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS];
                            StoreRegistoryDataNotExist(path, reg);
                            try
                            {
                                AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, 365, OsInformation.Is64BitOS());
                            }
                            catch (Exception)
                            {
                                NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS);
                            }
                        }

                        // DeferFeatureUpdatesを有効にしたのでIsDeferFeatureUpdatesNoneはdeleteしておく
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() DeferFeatureUpdatesを有効にしたので「IsDeferFeatureUpdatesNone」を削除する");
                        // Deferral has just been turned on, so the deferral-off marker is removed.
                        // A missing marker is expected and the not-found exception is ignored
                        // without logging.
                        try
                        {
                            RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE);
                        }
                        catch (NcRegistryKeyNotFoundException)
                        {
                        }
                        catch (Exception)
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory delete failed. ValueName = [{0}]", PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE);
                        }
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() IsDeferFeatureUpdatesNone 削除");
                    }
                }
                else
                {
                    // With no target version given, TargetReleaseVersion is set to 0 rather than
                    // deleted. The Info and ProductVersion values are deleted, which clears any
                    // version fixed by an earlier instruction.
                    NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() 機能更新プログラムの適用バージョンが指定されていないためバージョン指定を無効化 ");
                    if (regList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION))
                    {
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Disable TargetReleaseVersion ");
                        BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_TARGET_RELEASE_VERSION];
                        StoreRegistoryDataNotExist(path, reg);
                        try
                        {
                            uint val = TARGET_RELEASE_VERSION_DISABLE;
                            AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, val, OsInformation.Is64BitOS());
                        }
                        catch (Exception)
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_TARGET_RELEASE_VERSION);
                        }
                    }
                    if (regList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION_INFO))
                    {
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Delete TargetReleaseVersionInfo ");
                        BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_TARGET_RELEASE_VERSION_INFO];
                        StoreRegistoryDataNotExist(path, reg);
                        try
                        {
                            AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                        }
                        catch (Exception)
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory delete failed. KeyId={0}", WIN_REG_TARGET_RELEASE_VERSION_INFO);
                        }
                    }
                    if (regList.ContainsKey(WIN_REG_PRODUCT_VERSION))
                    {
                        NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Delete ProductVersion ");
                        BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_PRODUCT_VERSION];
                        StoreRegistoryDataNotExist(path, reg);
                        try
                        {
                            AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                        }
                        catch (Exception)
                        {
                            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() Registory delete failed. KeyId={0}", WIN_REG_PRODUCT_VERSION);
                        }
                    }
                }
            }
            NcLogger.Information(mthodBase, "ProcessingWinUpdCtrl() レジストリ情報更新 End");
            // True here means only that the backup file name was available. Individual write and
            // delete failures above were already logged and do not change the result.
            return true;
        }

        /// <summary>
        /// OSビルドに合わせてProductVersionのレジストリを設定
        /// </summary>
        /// <param name="reg">対象のレジストリ</param>
        /// <returns>ProductVersionに設定するバージョン</returns>
        private static string DecideProductVersion(BzMPDicWinUpdCtrlRegistryKey reg)
        {
            // Value1 and Value2 are both taken from the policy entry for ProductVersion. The OS
            // check happens at each call, so the chosen value follows the OS family at the time of
            // the call.
            string prdVersion = string.Empty;
            if (OsInformation.IsWindows11())
            {
                prdVersion = reg.Value2;
            }
            else
            {
                prdVersion = reg.Value1;
            }
            return prdVersion;
        }

        /// <summary>
        /// 適用制御指示関連レジストリの定時実行処理
        /// </summary>
        public static void CheckWinUpdCtrlReg()
        {
            // Periodic re-check of ProductVersion. It does something only when the backup file
            // exists (so the agent has changed the registry before), TargetReleaseVersion reads 1,
            // and TargetReleaseVersionInfo is non-empty. ProductVersion is then rewritten for the
            // current Windows family, and all other values are left alone.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() Windows10更新支援機能のレジストリキーのチェック開始");
            string backupPath = "";
            try
            {
                backupPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
                if (string.IsNullOrEmpty(backupPath))
                {
                    NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() Windows10更新支援機能のバックアップファイル名がポリシーから取得できないため処理中断");
                    return;
                }
            }
            catch (Exception)
            {
                NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() Windows10更新支援機能のバックアップファイル名がポリシーから取得できないため処理中断");
                return;
            }
            string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupPath);
            NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() path = [{0}]", path);

            XmlDocument xmlDoc = new XmlDocument();
            // No backup file means the agent has never changed these values, so there is nothing
            // of its own to keep in line.
            if (!FileUtil.ExistFile(path))
            {
                NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() Windows10更新支援機能のバックアップファイル名が存在しないため処理中断");
                return;
            }
            string myOsVersion = GetWin10OsVersion();
            if (string.IsNullOrEmpty(myOsVersion))
            {
                NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() クライアントOSバージョンが不明なため処理中断. OsVersion = [{0}]", myOsVersion);
                return;
            }
            bool isUseTargetReleaseVersion = false;
            bool isUseTargetReleaseVersionInfo = false;

            IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> regList = GetDicWinUpdCtrlRegistry(myOsVersion);
            if (regList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION))
            {
                try
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_TARGET_RELEASE_VERSION];
                    uint targetReleaseVersion;
                    // GetRegDword returning false, for example when the value is missing, leaves
                    // the flag false, so ProductVersion is not touched. Only an exception aborts
                    // the check.
                    if (AgentManager.GetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, out targetReleaseVersion, OsInformation.Is64BitOS()))
                    {
                        NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() レジストリ値を取得. targetReleaseVersion={0}", targetReleaseVersion);
                        if (targetReleaseVersion == 1)
                        {
                            isUseTargetReleaseVersion = true;
                        }
                    }
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() レジストリ取得処理に失敗したため処理中断. KeyId={0}", WIN_REG_TARGET_RELEASE_VERSION);
                    return;
                }
            }
            if (regList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION_INFO))
            {
                try
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_TARGET_RELEASE_VERSION_INFO];
                    string targetReleaseVersionInfo;
                    // A missing or empty TargetReleaseVersionInfo keeps the second flag false.
                    // Both flags must be true before ProductVersion is rewritten.
                    if (AgentManager.GetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, out targetReleaseVersionInfo, OsInformation.Is64BitOS()))
                    {
                        NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() レジストリ値を取得. targetReleaseVersionInfo={0}", targetReleaseVersionInfo);
                        if (!string.IsNullOrEmpty(targetReleaseVersionInfo))
                        {
                            isUseTargetReleaseVersionInfo = true;
                        }
                    }
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() レジストリ取得処理に失敗したため処理中断. KeyId={0}", WIN_REG_TARGET_RELEASE_VERSION_INFO);
                    return;
                }
            }

            if (isUseTargetReleaseVersion && isUseTargetReleaseVersionInfo)
            {
                if (regList.ContainsKey(WIN_REG_PRODUCT_VERSION))
                {
                    try
                    {
                        NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() ProductVersion の設定を実施");
                        BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_PRODUCT_VERSION];
                        // The backup is taken before the write in case this check is the first
                        // change the agent makes to ProductVersion.
                        StoreRegistoryDataNotExist(path, reg);

                        string val = DecideProductVersion(reg);
                        AgentManager.SetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, val, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() レジストリ値を更新. productVersion={0}", val);
                    }
                    catch (Exception e)
                    {
                        NcLogger.WriteException(e);
                        NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() レジストリ更新処理に失敗したため処理中断. KeyId={0}", WIN_REG_PRODUCT_VERSION);
                        return;
                    }
                }
            }

            NcLogger.Information(mthodBase, "CheckWinUpdCtrlReg() Windows10更新支援機能のレジストリキーのチェック終了");
            return;
        }

        /// <summary>
        /// 品質更新プログラムの適用制御命令を実行する処理
        /// </summary>
        /// <param name="mfsData">機能状態管理テーブルのレスポンス</param>
        public static void InstructQualityWinUpdCtrl(McFunctionStateResponseData mfsData, out bool isWebError)
        {
            // The quality-update version of InstructWinUpdCtrl, with the same checks, status write
            // and record close. It has no outer try/catch, so an exception, including a backup
            // failure inside ProcessingQualityWinUpdCtrl, goes up to the caller.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            isWebError = false;

            string myOsVersion = GetWin10OsVersion();
            if (string.IsNullOrEmpty(myOsVersion))
            {
                NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() CilentOs Version is not found. OsVersion = [{0}]", myOsVersion);
                return;
            }
            NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() OsVersion = [{0}]", myOsVersion);

            string myOSCode = BzEnvironment.GetCurrentOsCode();
            if (string.IsNullOrEmpty(myOSCode))
            {
                NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() CilentOs Code is not found. OsCode = [{0}]", myOSCode);
                return;
            }
            NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() CilentOs OsCode = [{0}]", myOSCode);

            string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();
            if (string.IsNullOrEmpty(myEditionMMS))
            {
                NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() CilentOs EditionMMS is not found. EditionMMS = [{0}]", myEditionMMS);
                return;
            }
            NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() CilentOs EditionMMS = [{0}]", myEditionMMS);

            // 品質更新対象OSか＆対象クライアントか判定
            if (IsWinUpdCtrlTargetOs(myOsVersion, myOSCode, myEditionMMS) && IsWinUpdCtrlTargetClient())
            {
                NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() 対象OSバージョン＆対象クライアントである");
                // Returns false only when the backup file name cannot be read from the policy. In
                // that case no status is written and the server record is left unchanged.
                if (!ProcessingQualityWinUpdCtrl(myOsVersion, myOSCode, mfsData, out isWebError))
                {
                    NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() 品質更新プログラムの適用制御指示失敗");
                    return;
                }
            }

            // The status is derived from the DeferQualityUpdates value now in the registry: "3"
            // for "1", "4" for "0", "" for anything else on a target, and " " for a non-target.
            NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() 品質更新プログラムの適用制御指示状態レジストリの登録");
            try
            {
                // 品質更新プログラムの適用制御指示状態取得処理
                string qualityUpdateIndicationStatus = GetDecideQualityUpdateIndicationStatus();

                // 適用制御指示状態レジストリに上記分岐で設定した値を登録する
                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_QUALITY_UPDATE_INDICATION_STATUS, qualityUpdateIndicationStatus);
            }
            catch (Exception)
            {
                NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() Registory regist failed. ValueName = [{0}]", PRD_REG_SET_QUALITY_UPDATE_INDICATION_STATUS);
                return;
            }

            // Same closing sequence as the feature path: AggregationState is set to 99 on the
            // caller's object and all other fields are sent back unchanged.
            mfsData.AggregationState = 99;
            NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() 品質更新プログラムの適用制御指示に成功。");
            FunctionStateRequestData request = new FunctionStateRequestData();
            request.FuncNo = mfsData.FunctionalId;
            request.RunProcNo = mfsData.ReferencesId;
            request.ReqNo = mfsData.RequestId;
            request.SchFlag = mfsData.IsRequestScheduler;
            request.FcContent = mfsData.StateMessage;
            request.FcStatus = mfsData.AggregationState;
            request.FcFlag1 = mfsData.FcFlag1;
            request.FcFlag2 = mfsData.FcFlag2;
            request.FcInfo = mfsData.FcInformation;
            BzResponse rc = new EnvironmentIF().UpdMcFunctionState(request);

            if (rc.IsSuccess())
            {
                NcLogger.Information(mthodBase, "InstructQualityWinUpdCtrl() 機能状態テーブルの更新に成功。");
            }
            else
            {
                NcLogger.Error(mthodBase, "InstructQualityWinUpdCtrl() 品質更新プログラムの適用制御指示は完了したが機能状態テーブルの更新に失敗。結果：{0}", rc.StatusCode);
                if (rc.IsWebError())
                {
                    NotifyServerManager.SetNotifyServerManager(rc);
                    isWebError = true;
                }
            }
        }

        /// <summary>
        /// 品質更新プログラムの適用制御環境設定を実行する処理
        /// </summary>
        /// <param name="myOsVersion">Win10更新支援機能対象OSバージョン</param>
        /// <param name="myOSCode">OSコード</param>
        /// <param name="mfsData">機能状態管理テーブルのレスポンス</param>
        /// <returns></returns>
        private static bool ProcessingQualityWinUpdCtrl(string myOsVersion, string myOSCode, McFunctionStateResponseData mfsData, out bool isWebError)
        {
            // Handles only DeferQualityUpdates and its period in days. As in the feature path,
            // each value is backed up once before writing, a failed write is logged and skipped,
            // and the method returns true unless the backup file name is missing.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            isWebError = false;
            IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> regList = GetDicWinUpdCtrlRegistry(myOsVersion);

            NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() レジストリ情報退避 ");
            string backupPath = "";
            try
            {
                backupPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
                if (string.IsNullOrEmpty(backupPath))
                {
                    NcLogger.Error(mthodBase, "ProcessingQualityWinUpdCtrl() BackupWinUpdCtrlRegistryPath is not found.");
                    return false;
                }
            }
            catch (Exception)
            {
                NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() BackupWinUpdCtrlRegistryPath is not found.");
                return false;
            }
            // Uses the same backup file as the feature and Delivery Optimization settings, so
            // quality values are restored by RestoreRegWinUpdCtrlAll along with the rest.
            string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupPath);
            NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() path = [{0}]", path);
            XmlDocument xmlDoc = new XmlDocument();
            if (!FileUtil.ExistFile(path))
            {
                NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() 退避ファイル無し 作成");
                XmlElement root = xmlDoc.CreateElement("Registry");
                xmlDoc.AppendChild(root);
                XmlElement info = xmlDoc.CreateElement("ChangeList");
                root.AppendChild(info);
                xmlDoc.Save(path);
            }

            // Defaults to 1 so that, without a DeferQualityUpdates entry, the period in days is
            // still written from FcFlag2 rather than deleted.
            uint deferQualityUpdates = 1;
            if (regList.ContainsKey(WIN_REG_DEFER_QUALITY_UPDATES))
            {
                NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() DeferQualityUpdates ");
                BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_DEFER_QUALITY_UPDATES];

                StoreRegistoryDataNotExist(path, reg);

                try
                {
                    deferQualityUpdates = (uint)mfsData.FcFlag1;
                    AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, deferQualityUpdates, OsInformation.Is64BitOS());
                    NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() Registory update. KeyId={0} value={1}", WIN_REG_DEFER_QUALITY_UPDATES, deferQualityUpdates);
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_DEFER_QUALITY_UPDATES);
                }
            }

            if (regList.ContainsKey(WIN_REG_DEFER_QUALITY_UPDATES_PERIOD_IN_DAYS))
            {
                NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() DeferQualityUpdatesPeriodInDays ");
                BzMPDicWinUpdCtrlRegistryKey reg = regList[WIN_REG_DEFER_QUALITY_UPDATES_PERIOD_IN_DAYS];

                StoreRegistoryDataNotExist(path, reg);

                // Example: FcFlag1 1 and FcFlag2 14 writes 14 days. FcFlag1 0 deletes the period
                // value.
                if (deferQualityUpdates == TARGET_RELEASE_VERSION_ENABLE)
                {
                    try
                    {
                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, (uint)mfsData.FcFlag2, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() Registory update. KeyId={0} value={1}", WIN_REG_DEFER_QUALITY_UPDATES_PERIOD_IN_DAYS, (uint)mfsData.FcFlag2);
                    }
                    catch (Exception)
                    {
                        NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() Registory update failed. KeyId={0}", WIN_REG_DEFER_QUALITY_UPDATES_PERIOD_IN_DAYS);
                    }
                }
                else
                {
                    try
                    {
                        AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() Registory delete. KeyId={0}", WIN_REG_DEFER_QUALITY_UPDATES_PERIOD_IN_DAYS);
                    }
                    catch (Exception)
                    {
                        NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() Registory delete failed. KeyId={0}", WIN_REG_DEFER_QUALITY_UPDATES_PERIOD_IN_DAYS);
                    }
                }
            }

            NcLogger.Information(mthodBase, "ProcessingQualityWinUpdCtrl() deferQualityUpdates = [{0}] mfsData.FcFlag2 = [{1}]", deferQualityUpdates, mfsData.FcFlag2);

            return true;
        }


        /// <summary>
        /// 更新プログラムの適用指示を行う処理
        /// </summary>
        /// <param name="mfsData">機能状態管理テーブルのレスポンス</param>
        /// <param name="isWebError"></param>
        public static void InstructForceWinUpdCtrl(McFunctionStateResponseData mfsData, out bool isWebError)
        {
            // Decides from the stored state what a forced-update instruction should do. Status 0
            // (missing), 1, 2 or 3 goes on to start the apply process. Status 4 with return code
            // "2" or "3" only offers the user a reboot. Anything else is treated as already
            // finished or failed and returns.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            isWebError = false;

            uint forceUpdateIndicationStatus = 0;
            try
            {
                // A missing or unreadable value leaves the status at 0, which counts as a fresh
                // instruction in the check below.
                forceUpdateIndicationStatus = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);
            }
            catch (Exception)
            {

            }
            NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 製品レジストリ {0} を取得。値：{1}", PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, forceUpdateIndicationStatus);

            string forceUpdateReturnCode = string.Empty;
            try
            {
                // A missing return code leaves the empty string, which matches neither reboot
                // branch below.
                forceUpdateReturnCode = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_RETURN_CODE);
            }
            catch (Exception)
            {

            }
            NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 製品レジストリ {0} を取得。値：{1}", PRD_REG_SET_FORCE_UPDATE_RETURN_CODE, forceUpdateReturnCode);

            // Example: status 5 (APPLIED) reaches the final else and returns. Status 4 with return
            // code "6" also returns, because only "2" and "3" prompt. Status 2 falls through to
            // the OS checks and a new launch.
            if (forceUpdateIndicationStatus == 0 ||
                forceUpdateIndicationStatus == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE ||
                forceUpdateIndicationStatus == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.DOWNLOADING ||
                forceUpdateIndicationStatus == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INSTALLING)
            {
                NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 更新プログラムの適用指示を実施。");
            }
            else if (forceUpdateIndicationStatus == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INSTALLED_REBOOT_REQUIRED &&
                     forceUpdateReturnCode.Equals(SET_FORCE_UPDATE_RETURN_CODE_SUCCESS_REBOOT_REQUIRED))
            {
                NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 更新プログラムの適用指示が正常終了（再起動待ち）で終了し、再起動が必要な状態となっているため確認メッセージ表示。");
                // The message program runs in the active user session and the code waits for it.
                // /ASK makes it a question, and a result of 1 is taken as the user confirming the
                // reboot. The resource text RUA-7502 is the default, replaced by the registry
                // message when that value exists.
                string dispExePath = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
                string message = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "RUA-7502");
                try
                {
                    message = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_PERIODIC_REBOOT_MESSAGE_FORCE_UPDATE);
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 再起動通知時のメッセージが存在しないのでデフォルトを表示");
                }
                string arg = string.Format(@" /TITLE ""{0}"" /MSG ""{1}"" /ICON INFORMATION /ASK", NcEnvironment.AppProductDisplayName, message);
                int result;
                // result is an out parameter, so it has a value even when process creation reports
                // failure. Only 1 triggers the reboot.
                if (AgentManager.CreateProcessAtActiveSession(dispExePath, arg, true, out result))
                {
                    NcLogger.Information(mthodBase, "CreateProcessAtActiveSession() Result = [{0}].", result);
                }
                if (result == 1)
                {
                    NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 再起動確認メッセージでOKが押下されたため再起動を実施します。");

                    if (!OsControl.OsPowerControl(OsControl.NcPowerOperation.NC_OS_REBOOT))
                    {
                        NcLogger.Warning(mthodBase, "InstructForceWinUpdCtrl() 再起動に失敗");
                    }
                }
                return;
            }
            else if (forceUpdateIndicationStatus == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INSTALLED_REBOOT_REQUIRED &&
                     forceUpdateReturnCode.Equals(SET_FORCE_UPDATE_RETURN_CODE_PARTIALLY_SUCCESS_REBOOT_REQUIRED))
            {
                NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 更新プログラムの適用指示が一部成功（再起動待ち）の状態で終了し、再起動が必要な状態となっているため確認メッセージ表示。");
                string dispExePath = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
                // Default text with "-" for both parameters. It is replaced only when the registry
                // multi-string has at least three entries, because a shorter array makes the
                // indexing throw and the catch keeps this default.
                string message = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "RUA-7503", "-", "-");
                try
                {
                    string[] parameter = RegistryUtil.GetMultiString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_PERIODIC_REBOOT_MESSAGE_FORCE_UPDATE);

                    string messageID = parameter[0];
                    string param1 = parameter[1];
                    string param2 = parameter[2];

                    message = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, messageID, param1, param2);
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 再起動通知時のメッセージが存在しないのでデフォルトを表示");
                }
                // Same prompt as the full-success case but with a warning icon. The reboot
                // decision again depends only on result being 1.
                string arg = string.Format(@" /TITLE ""{0}"" /MSG ""{1}"" /ICON WARNING /ASK", NcEnvironment.AppProductDisplayName, message);
                int result;
                if (AgentManager.CreateProcessAtActiveSession(dispExePath, arg, true, out result))
                {
                    NcLogger.Information(mthodBase, "CreateProcessAtActiveSession() Result = [{0}].", result);
                }
                if (result == 1)
                {
                    NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 再起動確認メッセージでOKが押下されたため再起動を実施します。");

                    if (!OsControl.OsPowerControl(OsControl.NcPowerOperation.NC_OS_REBOOT))
                    {
                        NcLogger.Warning(mthodBase, "InstructForceWinUpdCtrl() 再起動に失敗");
                    }
                }
                return;
            }
            else
            {
                NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 既に更新プログラムを適用完了または適用失敗しているため、何もしない。");
                return;
            }

            // Reached only from the first branch (status 0 to 3). As in the other instruction
            // handlers, an empty OS version, OS code or edition ends the call with no state
            // change.
            string myOsVersion = GetWin10OsVersion();
            if (string.IsNullOrEmpty(myOsVersion))
            {
                NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() CilentOs Version is not found. OsVersion = [{0}]", myOsVersion);
                return;
            }
            NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() OsVersion = [{0}]", myOsVersion);

            string myOSCode = BzEnvironment.GetCurrentOsCode();
            if (string.IsNullOrEmpty(myOSCode))
            {
                NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() CilentOs Code is not found. OsCode = [{0}]", myOSCode);
                return;
            }
            NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() CilentOs OsCode = [{0}]", myOSCode);

            string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();
            if (string.IsNullOrEmpty(myEditionMMS))
            {
                NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() CilentOs EditionMMS is not found. EditionMMS = [{0}]", myEditionMMS);
                return;
            }
            NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() CilentOs EditionMMS = [{0}]", myEditionMMS);

            // 対象OSか＆対象クライアントか判定
            if (IsWinUpdCtrlTargetOs(myOsVersion, myOSCode, myEditionMMS))
            {
                // Only the OS is checked here, not the client type. The apply process runs on a
                // separate thread, so this method returns at once and isWebError stays false on
                // this path.
                NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 対象OSバージョン＆対象クライアントである");
                NcManager.RunThread("ProcessingForceWinUpdCtrl", new ParameterizedThreadStart(ProcessingForceWinUpdCtrl), mfsData);
            }
            else
            {
                // On a non-target OS the instruction is closed and the status is reset to 0. A
                // later instruction therefore starts from the launch branch again and is turned
                // away by this same OS check.
                if (mfsData != null)
                {
                    NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 対象外OSのため、更新プログラムの適用指示の機能状態管理テーブルのレコードを削除");
                    DeleteForceWinUpdCtrlMfsData(mfsData, out isWebError);
                    if (isWebError)
                    {
                        NcLogger.Error(mthodBase, "InstructForceWinUpdCtrl() 更新プログラムの適用指示の機能状態管理テーブルのレコード削除中に通信エラーが発生");
                    }
                }

                try
                {
                    RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, 0);
                    NcLogger.Information(mthodBase, "InstructForceWinUpdCtrl() 製品レジストリ {0} を登録。値：{1}", PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, 0);
                }
                catch (Exception e)
                {
                    NcLogger.WriteException(e);
                }
                return;
            }
        }

        /// <summary>
        /// 更新プログラムの適用指示のメイン処理
        /// </summary>
        /// <param name="o">機能状態管理テーブルのレスポンス</param>
        private static void ProcessingForceWinUpdCtrl(object o)
        {
            // Thread body that runs the apply process once. It builds the command line from
            // mfsData, saves the rerun arguments, waits for the process, and turns its exit code
            // into a persisted status. It then decides whether to close the server record, read
            // the result file, back it up, adjust fast startup, and reboot.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() 更新プログラムの適用指示の処理開始");
            McFunctionStateResponseData mfsData = (McFunctionStateResponseData)o;

            // A second copy of the apply process must not run at the same time, so an existing
            // process ends this thread with no state change.
            if (ProcessUtil.IsExists("BzAgWuApply", StringComparison.OrdinalIgnoreCase))
            {
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() BzAgWuApply.exeのプロセスが既に存在するため、処理を終了します。");
                return;
            }

            string execPath = NcEnvironment.MakeProgramFilePath("BzAgWuApply.exe");
            // Example: FcFlag1 1, FcInformation x"y and FcFlag2 0 build ` -m 7 -s 1 -v "x\"y" -u
            // 0`. The saved rerun arguments are ` -v "x\"y" -u 0`.
            StringBuilder cmdLineBuilder = new StringBuilder(@" -m 7 -s ");

            // Only 0 and 1 are passed on for -s. Any other FcFlag1 ends the thread before anything
            // is written, so the status stays as it was.
            if (mfsData.FcFlag1 == 0 || mfsData.FcFlag1 == 1)
            {
                cmdLineBuilder.Append(mfsData.FcFlag1.ToString());
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() -sに指定する値を取得. mfsData.FcFlag1:{0}", mfsData.FcFlag1.ToString());
            }
            else
            {
                NcLogger.Error(mthodBase, "ProcessingForceWinUpdCtrl() 機能状態管理テーブルの機能状態フラグ１が予期しない値のため、処理を終了します。");
                return;
            }

            StringBuilder cmdLineArgs = new StringBuilder();
            if (!string.IsNullOrEmpty(mfsData.FcInformation))
            {
                // Embedded quotes are escaped so the version text stays a single quoted argument
                // on the command line.
                string targetVersion = mfsData.FcInformation.Replace("\"", "\\\"");
                cmdLineBuilder.Append(StringUtil.Format(@" -v ""{0}""", targetVersion));
                cmdLineArgs.Append(StringUtil.Format(@" -v ""{0}""", targetVersion));
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() -vに指定する値を取得. mfsData.FcInformation:{0}", mfsData.FcInformation);
            }
            else
            {
                // An empty target version ends the thread before the launch. The stored status is
                // left as it was.
                NcLogger.Error(mthodBase, "ProcessingForceWinUpdCtrl() 機能状態管理テーブルの機器状態状態が空のため、処理を終了します。");
                return;
            }

            if (mfsData.FcFlag2 == 0 || mfsData.FcFlag2 == 1)
            {
                cmdLineBuilder.Append(StringUtil.Format(@" -u {0}", mfsData.FcFlag2.ToString()));
                cmdLineArgs.Append(StringUtil.Format(@" -u {0}", mfsData.FcFlag2.ToString()));
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() -uに指定する値を取得. mfsData.FcFlag2:{0}", mfsData.FcFlag2.ToString());
            }
            else
            {
                NcLogger.Error(mthodBase, "ProcessingForceWinUpdCtrl() 機能状態管理テーブルの機能状態フラグ２が予期しない値のため、処理を終了します。");
                return;
            }

            // The arguments are saved before the launch so PostRebootForceWinUpdCtrlProcess can
            // start the process again after a reboot. If the save fails, the launch is skipped.
            try
            {
                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_ARGS, cmdLineArgs.ToString());
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateArgs. value:{0}", cmdLineArgs.ToString());
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                return;
            }

            NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() BzAgWuApply.exeの起動 実行コマンド:{0}", cmdLineBuilder.ToString());
            int ret;
            try
            {
                // The code waits for the process to exit and takes its exit code. If creation
                // fails, the thread returns with the status unchanged, so a later instruction can
                // try again.
                if (AgentManager.CreateProcessAtActiveSession(execPath, cmdLineBuilder.ToString(), true, out ret))
                {
                    NcLogger.Information(mthodBase, "CreateProcessAtActiveSession() Success.[{0}]", ret);
                }
                else
                {
                    NcLogger.Error(mthodBase, "CreateProcessAtActiveSession() Error.[{0}]", ret);
                    return;
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                return;
            }

            // Any exit code listed in UNEXPECTED_RETURN_CODE is replaced by -9. That value hits
            // the switch's default case and is recorded as FAILED_APPLY with error code "-9".
            if (Enum.IsDefined(typeof(UNEXPECTED_RETURN_CODE), ret))
            {
                NcLogger.Warning(mthodBase, "ProcessingForceWinUpdCtrl() Change ReturnCode. ret:[{0}]→[{1}]", ret, FAIL_UNKNOWN);
                ret = FAIL_UNKNOWN;
            }
            try
            {
                // The return code is stored before the status. If this write fails, the status is
                // set back to INDICATE so that the next instruction starts the process again.
                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_RETURN_CODE, ret.ToString());
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateReturnCode. value:{0}", ret);
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                try
                {
                    RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE);
                    NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE);
                }
                catch (Exception e2)
                {
                    NcLogger.WriteException(e2);
                }

                return;
            }

            bool isRet = false;
            bool isSuccess = false;         //結果ファイル読込要
            bool isRebootRequired = false;  //再起動要
            bool noReq = false;             //再実行不要
            try
            {
                // Exit code to outcome. 0 gives APPLIED; 1 gives FAILED_APPLY; both read the
                // result file and close the record. 2 gives INSTALLED_REBOOT_REQUIRED, keeps the
                // record and reboots. 3 gives FAILED_APPLY, reboots, reads the result file and
                // closes. 4 or 5 gives APPLIED, closes and stops. 10 or 20 gives INDICATE and
                // stops. Anything else gives FAILED_APPLY with the error code stored, closes and
                // stops.
                switch (ret.ToString())
                {
                    case SET_FORCE_UPDATE_RETURN_CODE_SUCCESS:
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED);
                        isSuccess = true;
                        noReq = true;
                        break;
                    case SET_FORCE_UPDATE_RETURN_CODE_PARTIALLY_SUCCESS:
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", (uint)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY);
                        isSuccess = true;
                        noReq = true;
                        break;
                    case SET_FORCE_UPDATE_RETURN_CODE_SUCCESS_REBOOT_REQUIRED:
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INSTALLED_REBOOT_REQUIRED);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INSTALLED_REBOOT_REQUIRED);
                        // Records local time in yyyy/MM/dd HH:mm:ss format as the apply time, only
                        // for the full-success case that needs a reboot.
                        RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_EXECUTE_APPLY_TIME, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                        isRebootRequired = true;
                        break;
                    case SET_FORCE_UPDATE_RETURN_CODE_PARTIALLY_SUCCESS_REBOOT_REQUIRED:
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", (uint)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY);
                        isRebootRequired = true;
                        isSuccess = true;
                        noReq = true;
                        break;
                    case SET_FORCE_UPDATE_RETURN_CODE_NO_SEARCH_RESULTS:
                    case SET_FORCE_UPDATE_RETURN_CODE_NO_DOWNLOAD_TARGETS:
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED);
                        noReq = true;
                        // Nothing to install or download counts as applied. The record is closed
                        // and the thread ends before any result file, fast startup or reboot
                        // handling.
                        isRet = true;
                        break;
                    case SET_FORCE_UPDATE_RETURN_CODE_USER_CANCEL:
                    case SET_FORCE_UPDATE_RETURN_CODE_WINDOWS_UPDATE_RUNNING:
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE);
                        // A user cancel, or Windows Update already running, sets the status back
                        // to INDICATE and keeps the server record, so the instruction runs again
                        // later.
                        isRet = true;
                        break;
                    default:
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", (uint)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY);
                        RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_ERROR_CODE, ret.ToString());
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateErrorCode. value:{0}", ret.ToString());
                        noReq = true;
                        isRet = true;
                        break;
                }
            }
            catch (Exception e)
            {
                // A registry failure inside the switch is logged, but the flags set before the
                // failure still drive the closing, result reading and reboot steps below.
                NcLogger.WriteException(e);
            }
            NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() BzAgWuApply.exe return code:{0}", ret);

            // The record is closed only when no rerun is wanted. DeleteForceWinUpdCtrlMfsData
            // itself acts only on a record in state 10 with FunctionalId 9520.
            if (noReq)
            {
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() BzAgWuApplyの再実行が不要の状態なため、更新プログラムの適用指示の機能状態管理テーブルのレコードを削除");
                bool isWebError;
                DeleteForceWinUpdCtrlMfsData(mfsData, out isWebError);
                if (isWebError)
                {
                    NcLogger.Error(mthodBase, "ProcessingForceWinUpdCtrl() 更新プログラムの適用指示の機能状態管理テーブルのレコード削除中に通信エラーが発生");
                }
            }

            if (isRet)
            {
                return;
            }

            // For exit codes 0, 1 and 3 the result file refines what is stored. When the read
            // fails, the out strings stay empty, so none of the guarded writes below take place.
            if (isSuccess)
            {
                uint forceUpdateIndicationStatus;
                string forceUpdateErrorCode;
                string forceUpdateDetailErrorCode;
                string skipForceUpdate;

                if (!ReadForceUpdateResultFile(out forceUpdateIndicationStatus, out forceUpdateErrorCode, out forceUpdateDetailErrorCode, out skipForceUpdate))
                {
                    NcLogger.Error(mthodBase, "ProcessingForceWinUpdCtrl() Failed to read the result file.");
                }

                try
                {
                    // The status derived from the file is written only when the file gave an error
                    // code. So for a run whose file shows skipped updates the status from the
                    // switch stays, and only SkipForceUpdate is added.
                    if (!string.IsNullOrEmpty(forceUpdateErrorCode))
                    {
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, forceUpdateIndicationStatus);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateIndicationStatus. value:{0}", forceUpdateIndicationStatus);
                    }

                    if (!string.IsNullOrEmpty(forceUpdateErrorCode))
                    {
                        RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_ERROR_CODE, forceUpdateErrorCode);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateErrorCode. value:{0}", forceUpdateErrorCode);
                    }

                    if (!string.IsNullOrEmpty(forceUpdateDetailErrorCode))
                    {
                        RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_DETAIL_ERROR_CODE, forceUpdateDetailErrorCode);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SetForceUpdateDetailErrorCode. value:{0}", forceUpdateDetailErrorCode);
                    }

                    if (!string.IsNullOrEmpty(skipForceUpdate))
                    {
                        RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SKIP_FORCE_UPDATE, skipForceUpdate);
                        NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() Regist SkipForceUpdate. value:{0}", skipForceUpdate);
                    }
                }
                catch (Exception e)
                {
                    NcLogger.WriteException(e);
                }
            }

            // xmlファイルをバックアップ
            if (!BackupBzAgWinUpdateApplyResultXML())
            {
                // Reached when moving the result file to WUApplyBak fails. The file then stays in
                // the work folder, which PostRebootForceWinUpdCtrlProcess uses to tell a partial
                // result from an error.
                NcLogger.Error(mthodBase, "ProcessingForceWinUpdCtrl() Failed to backup the result file.");
            }

            // 高速スタートアップのバックアップ処理＆設定処理
            if (isRebootRequired)
            {
                // Fast startup is saved and changed only when a reboot is needed and the product's
                // HiberbootEnabledServer value exists. PostRebootForceWinUpdCtrlProcess restores
                // it after the reboot.
                uint hiberbootVal;
                if (AgentManager.ExistsHiberbootEnabledServer(out hiberbootVal))
                {
                    NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() 製品レジストリHiberbootEnabledServerが存在し、BzAgWuApply.exeによって再起動が必要なため高速スタートアップのバックアップを実施");
                    AgentManager.BackupHiberbootSetting();
                    AgentManager.SetHiberbootSetting();
                }
            }

            // 再起動制御
            if (isRebootRequired && RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_ENABLE_REBOOT_FORCE_UPDATE))
            {
                try
                {
                    // The permission value is removed before the reboot, so one setting allows one
                    // automatic reboot. A failed delete is only logged and the reboot still
                    // proceeds.
                    RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_ENABLE_REBOOT_FORCE_UPDATE);
                    NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() 製品レジストリ「EnableRebootForceUpdate」の削除");
                }
                catch (Exception e)
                {
                    NcLogger.WriteException(e);
                }
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() BzAgWuApply.exeによって再起動が必要なため再起動を要求");
                // 再起動
                if (!OsControl.OsPowerControl(OsControl.NcPowerOperation.NC_OS_REBOOT))
                {
                    NcLogger.Warning(mthodBase, "ProcessingForceWinUpdCtrl() 再起動に失敗");
                }
            }
        }

        /// <summary>
        /// 更新プログラムの適用指示の再起動後の処理
        /// </summary>
        public static void PostRebootForceWinUpdCtrlProcess()
        {
            // Runs after a reboot. It restores fast startup and then handles one of two cases. If
            // the WUAExecFlg file exists, it marks the instruction for another run and restores
            // the registry. If the status is INSTALLED_REBOOT_REQUIRED, it runs the apply process
            // again with " -m 1" and the saved arguments, or records failure. In both cases it
            // rewrites the status and return code.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 更新プログラム適用指示の再起動後の処理を開始");

            // 高速スタートアップのリストア処理
            NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 高速スタートアップのOS設定リストア処理を実施");
            // Restored before any early return, so a reboot caused by the forced update never
            // leaves the temporary fast startup setting in place.
            AgentManager.RestoreHiberbootSetting();

            if (ProcessUtil.IsExists("BzAgWuApply", StringComparison.OrdinalIgnoreCase))
            {
                NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() BzAgWuApply.exeのプロセスが既に存在するため、処理を終了");
                return;
            }

            string filePath;
            // WUAExecFlagがあるか確認
            if (ExistsWUAExecFlg(out filePath))
            {
                try
                {
                    // 適用制御指示状態(SetForceUpdateIndicationStatus）に「1-INDICATE」を登録して、後続の処理で再実行されるようにする
                    if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS))
                    {
                        RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE);
                        NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 次の製品レジストリを更新しました。 key:{0} value:{1}", PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE);
                    }
                }
                catch (Exception e)
                {
                    NcLogger.WriteException(e);
                }

                // WinUpdCtrlRegistryの戻し処理
                try
                {
                    if (RestoreRegWinUpdCtrlAll())
                    {
                        // WUAExecFlagの削除
                        DeleteWUAExecFlg();
                    }
                }
                catch (Exception e)
                {
                    NcLogger.WriteException(e);
                }
                return;
            }

            // A status of 0 (missing or unreadable) means no forced update is waiting for a
            // reboot. Statuses other than 0 and 4 are also left alone.
            int updateIndicationStatus = GetForceUpdateIndicationStatus();
            if (updateIndicationStatus == 0)
            {
                NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 更新プログラムの適用指示状態が製品レジストリに存在しないため処理は不要");
            }
            else if (updateIndicationStatus == (int)SET_FORCE_UPDATE_INDICATION_STATUS.INSTALLED_REBOOT_REQUIRED)
            {
                NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() Get setForceUpdateIndicationStatus registry key. value: {0}", updateIndicationStatus);
                int ret = 0;

                string statusCode;
                if (!GetForceUpdateReturnCode(out statusCode))
                {
                    NcLogger.Warning(mthodBase, "PostRebootForceWinUpdCtrlProcess() 更新プログラム適用プロセスの戻り値が製品レジストリに存在しないため処理を中断");
                    return;
                }

                int intIndicationStatus = (int)SET_FORCE_UPDATE_INDICATION_STATUS.INSTALLED_REBOOT_REQUIRED;
                string skipForceUpdate = String.Empty;
                // The return code "2" comes from the first run. "6" is kept from an earlier
                // post-reboot rerun that returned 20, because the cleanup at the end skips
                // deleting it in that case. Both lead to another " -m 1" run.
                if (statusCode.Equals(SET_FORCE_UPDATE_RETURN_CODE_SUCCESS_REBOOT_REQUIRED) || 
                    statusCode.Equals(SET_FORCE_UPDATE_RETURN_CODE_SUCCESS_REBOOT_REQUIRED_AFTER_REBOOT))
                {
                    // The return code is set to "6" here. For the rerun outcomes below it is
                    // deleted again at the end, unless the rerun returned 20.
                    skipForceUpdate = SET_FORCE_UPDATE_RETURN_CODE_SUCCESS_REBOOT_REQUIRED_AFTER_REBOOT;
                    NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() BzAgWuApply.exeの起動");
                    string execPath = NcEnvironment.MakeProgramFilePath("BzAgWuApply.exe");

                    StringBuilder cmdLineBuilder = new StringBuilder(@" -m 1");
                    string regValue;
                    try
                    {
                        regValue = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_ARGS);
                        NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 「SetForceUpdateArgs」を取得 regValue:{0}", regValue);
                        cmdLineBuilder.Append(regValue);
                    }
                    catch (Exception e)
                    {
                        NcLogger.WriteException(e);
                        NcLogger.Warning(mthodBase, "PostRebootForceWinUpdCtrlProcess() 「SetForceUpdateArgs」を取得できませんでした。未適用のパッチの検索ができないが、パッチは適用されているため適用完了とします");
                        try
                        {
                            RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED);
                            NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 次の製品レジストリを更新しました。 key:{0} value:{1}", PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED);

                            RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_RETURN_CODE);
                            NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 次の製品レジストリを削除しました。 key:{0}", PRD_REG_SET_FORCE_UPDATE_RETURN_CODE);
                        }
                        catch (Exception e2)
                        {
                            NcLogger.WriteException(e2);
                        }
                        return;
                    }

                    NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() BzAgWuApply.exeの実行 execPath:{0} cmdLineBuilder:{1}", execPath, cmdLineBuilder.ToString());
                    try
                    {
                        // The code waits for the rerun to finish. If creation fails or throws, the
                        // method returns and the status stays INSTALLED_REBOOT_REQUIRED with
                        // return code "2" or "6", so the next boot tries again.
                        if (AgentManager.CreateProcessAtActiveSession(execPath, cmdLineBuilder.ToString(), true, out ret))
                        {
                            NcLogger.Information(mthodBase, "CreateProcessAtActiveSession() Success.[{0}]", ret);
                        }
                        else
                        {
                            NcLogger.Error(mthodBase, "CreateProcessAtActiveSession() Error.[{0}]", ret);
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        NcLogger.WriteException(e);
                        return;
                    }

                    // Same mapping as the first run: an exit code listed in UNEXPECTED_RETURN_CODE
                    // becomes -9 and is treated below as an error.
                    if (Enum.IsDefined(typeof(UNEXPECTED_RETURN_CODE), ret))
                    {
                        NcLogger.Warning(mthodBase, "PostRebootForceWinUpdCtrlProcess() Change ReturnCode. ret:[{0}]→[{1}]", ret, FAIL_UNKNOWN);
                        ret = FAIL_UNKNOWN;
                    }

                    string xmlPath = FileUtil.JoinPathName(GetBzAgWuApplyWorkPath(), "\\BzAgWinUpdateApplyResult.xml");

                    // Exit code 4 (nothing left to apply) gives APPLIED, or APPLIED_WITH_SKIP when
                    // a non-empty SkipForceUpdate is stored. A missing value throws and leaves
                    // APPLIED.
                    if (ret == 4)
                    {
                        intIndicationStatus = (int)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED;
                        string value = string.Empty;
                        try
                        {
                            value = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SKIP_FORCE_UPDATE);
                            NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 次の製品レジストリを取得しました。 key:{0} value:{1}", PRD_REG_SKIP_FORCE_UPDATE, value);
                            if (!string.IsNullOrEmpty(value))
                            {
                                intIndicationStatus = (int)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED_WITH_SKIP;
                            }
                        }
                        catch (Exception)
                        {
                            NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() スキップされた更新プログラムは存在しませんでした");
                        }
                    }
                    else if (ret == 20)
                    {
                        // For 20 the status stays INSTALLED_REBOOT_REQUIRED, and the cleanup below
                        // keeps the return code ("6") and the arguments, so the rerun is tried
                        // again on the next pass.
                        NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() BzAgWuApply.exe has terminated with running WindowsUpdate. return code:{0}", ret);
                    }
                    else
                    {
                        // Example: exit code 0 with the result file present gives INDICATE, so a
                        // later instruction runs again. Exit code -9, or any non-negative code
                        // without a result file, gives FAILED_APPLY.
                        if (ret >= 0 && FileUtil.ExistFile(xmlPath))
                        {
                            intIndicationStatus = (int)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE;
                            NcLogger.Warning(mthodBase, "PostRebootForceWinUpdCtrlProcess() As a result of BzAgWuApply.exe search process, there are patches that have not been applied. return code:{0}", ret);
                        }
                        else
                        {
                            intIndicationStatus = (int)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY;
                            NcLogger.Warning(mthodBase, "PostRebootForceWinUpdCtrlProcess() BzAgWuApply.exe has terminated with an error. return code:{0}", ret);
                        }
                    }

                    // The result file is backed up only when it exists. Checking first keeps a
                    // missing file from being logged as a backup failure.
                    if (FileUtil.ExistFile(xmlPath) && !BackupBzAgWinUpdateApplyResultXML())
                    {
                        NcLogger.Error(mthodBase, "PostRebootForceWinUpdCtrlProcess() Failed to backup the result file.");
                    }
                }
                else
                {
                    // A first-run partial success ("3"), or any other stored code, gets no rerun
                    // and is recorded as FAILED_APPLY. ret is still 0 here, so the error code
                    // written below is "0".
                    skipForceUpdate = SET_FORCE_UPDATE_RETURN_CODE_PARTIALLY_SUCCESS_REBOOT_REQUIRED_AFTER_REBOOT;
                    intIndicationStatus = (int)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY;
                }

                try
                {
                    // The status is written first. The error code is stored only for FAILED_APPLY,
                    // from ret, which is the rerun exit code or 0 when no rerun took place.
                    RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)intIndicationStatus);
                    NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 次の製品レジストリを更新しました。 key:{0} value:{1}", PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, (uint)intIndicationStatus);

                    if (intIndicationStatus == (int)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY)
                    {
                        try
                        {
                            RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_ERROR_CODE, ret.ToString());
                            NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess()  次の製品レジストリを更新しました。 key:{0} value:{1}", PRD_REG_SET_FORCE_UPDATE_ERROR_CODE, ret.ToString());
                        }
                        catch (Exception e)
                        {
                            NcLogger.WriteException(e);
                        }
                    }
                    // Writes "6" or "7" as the return code. The cleanup below deletes it again
                    // unless ret is 20, so it lasts only long enough to trigger a retry after 20.
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_RETURN_CODE, skipForceUpdate);
                    NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 次の製品レジストリを更新しました。 key:{0} value:{1}", PRD_REG_SET_FORCE_UPDATE_RETURN_CODE, skipForceUpdate);
                }
                catch (Exception e)
                {
                    NcLogger.WriteException(e);
                }

                try
                {
                    // Example: a rerun returning 20 keeps SetForceUpdateReturnCode "6" and
                    // SetForceUpdateArgs, so the next call reruns. Every other outcome deletes
                    // both values.
                    if (ret != 20)
                    {
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_RETURN_CODE);
                        NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 次の製品レジストリを削除しました。 key:{0}", PRD_REG_SET_FORCE_UPDATE_RETURN_CODE);
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_ARGS);
                        NcLogger.Information(mthodBase, "PostRebootForceWinUpdCtrlProcess() 次の製品レジストリを削除しました。 key:{0}", PRD_REG_SET_FORCE_UPDATE_ARGS);
                    }
                }
                catch (Exception e)
                {
                    NcLogger.WriteException(e);
                }
            }
        }

        /// <summary>
        /// OS状態報告前のForceWinUpdCtrl関連の処理
        /// </summary>
        /// <param name="mcStateData">サーバ制御応答情報</param>
        public static void PreOsStateReqForceWinUpdCtrlProcess(McStateResponseData mcStateData)
        {
            // Clears a pending local instruction that the server no longer has. If no record in
            // the server list has FunctionalId 9520 and the stored status is INDICATE, the status
            // is deleted. A null response counts as no record. Any other status is kept.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mthodBase, "PreOsStateReqForceWinUpdCtrlProcess() 更新プログラムの適用指示のOS状態報告前の処理開始");
            bool existForceUpdateRecord = false;

            if (mcStateData != null)
            {
                foreach (McFunctionStateResponseData stateData in mcStateData.MfStatusDic)
                {
                    if (stateData.FunctionalId == 9520L)
                    {
                        NcLogger.Information(mthodBase, "PreOsStateReqForceWinUpdCtrlProcess() 機能状態テーブルのレコードが存在するため、何もしない");
                        existForceUpdateRecord = true;
                    }
                }
            }

            if (!existForceUpdateRecord)
            {
                try
                {
                    if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS))
                    {
                        // Only INDICATE is removed. Statuses of an update in progress or finished
                        // stay, so the post-reboot and reporting steps still see them.
                        if (RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS) == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INDICATE)
                        {
                            RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);
                            NcLogger.Information(mthodBase, "PreOsStateReqForceWinUpdCtrlProcess() 製品レジストリ {0} を削除。", PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);
                        }
                    }
                }
                catch (NcRegistryKeyNotFoundException e)
                {
                    NcLogger.Error(mthodBase, "PreOsStateReqForceWinUpdCtrlProcess() レジストリ削除中に例外が発生しました。{0}", e.Message);
                }
                catch (Exception e)
                {
                    NcLogger.Error(mthodBase, "PreOsStateReqForceWinUpdCtrlProcess() レジストリ削除中に予期しない例外が発生しました。{0}", e.Message);
                }
            }
        }

        /// <summary>
        /// 更新プログラムの適用指示の再起動制御中に行われる処理
        /// </summary>
        /// <param name="mcStateData">サーバ制御応答情報</param>
        /// <param name="isWebError"></param>
        public static void PostForceWinUpdCtrlProcess(McStateResponseData mcStateData, out bool isWebError)
        {
            // Cleans up after a finished forced update. When the stored status is APPLIED,
            // APPLIED_WITH_SKIP or FAILED_APPLY, it deletes the status, error code, detail code
            // and skip values, then closes each record in the server list. A missing status
            // returns at once.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mthodBase, "PostForceWinUpdCtrlProcess() 更新プログラムの適用指示の後処理開始");
            isWebError = false;

            if (!(RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS)))
            {
                return;
            }
            // Read outside any try, so a read failure here goes up to the caller.
            uint forceUpdateIndicationStatus = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);

            if (forceUpdateIndicationStatus == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED ||
                forceUpdateIndicationStatus == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED_WITH_SKIP ||
                forceUpdateIndicationStatus == (uint)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY)
            {
                try
                {
                    if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS))
                    {
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);
                        NcLogger.Information(mthodBase, "PostForceWinUpdCtrlProcess() 製品レジストリ {0} を削除。", PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);
                    }
                    if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_ERROR_CODE))
                    {
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_ERROR_CODE);
                        NcLogger.Information(mthodBase, "PostForceWinUpdCtrlProcess() 製品レジストリ {0} を削除。", PRD_REG_SET_FORCE_UPDATE_ERROR_CODE);
                    }
                    if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_DETAIL_ERROR_CODE))
                    {
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_DETAIL_ERROR_CODE);
                        NcLogger.Information(mthodBase, "PostForceWinUpdCtrlProcess() 製品レジストリ {0} を削除。", PRD_REG_SET_FORCE_UPDATE_DETAIL_ERROR_CODE);
                    }
                    if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SKIP_FORCE_UPDATE))
                    {
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SKIP_FORCE_UPDATE);
                        NcLogger.Information(mthodBase, "PostForceWinUpdCtrlProcess() 製品レジストリ {0} を削除。", PRD_REG_SKIP_FORCE_UPDATE);
                    }
                }
                catch (NcRegistryKeyNotFoundException e)
                {
                    NcLogger.Error(mthodBase, "PostForceWinUpdCtrlProcess() レジストリ削除中に例外が発生しました。{0}", e.Message);
                }
                catch (Exception e)
                {
                    NcLogger.Error(mthodBase, "PostForceWinUpdCtrlProcess() レジストリ削除中に予期しない例外が発生しました。{0}", e.Message);
                }

                if(mcStateData != null)
                {
                    // Each record is passed to DeleteForceWinUpdCtrlMfsData, which closes only a
                    // 9520 record in state 10. isWebError is overwritten on each pass, so on
                    // return it reflects the last record processed.
                    foreach (McFunctionStateResponseData mfsData in mcStateData.MfStatusDic)
                    {
                        DeleteForceWinUpdCtrlMfsData(mfsData, out isWebError);
                        if (isWebError)
                        {
                            NcLogger.Error(mthodBase, "PostForceWinUpdCtrlProcess() 更新プログラムの適用指示の機能状態管理テーブルのレコード削除中に通信エラーが発生");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 結果ファイルを読み込む
        /// </summary>
        /// <param name="forceUpdateIndicationStatus"></param>
        /// <param name="skipForceUpdate"></param>
        /// <returns>true:処理成功 false:処理失敗</returns>
        public static bool ReadForceUpdateResultFile(out uint forceUpdateIndicationStatus, out string forceUpdateErrorCode, out string forceUpdateDetailErrorCode, out string skipForceUpdate)
        {
            // Turns the apply process result XML into status, error and skip values. The current
            // registry status is the starting value, so it is returned unchanged when the XML is
            // missing. It returns false if the registry read fails (status 0), if the file is
            // missing, or on any parse error.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            forceUpdateErrorCode = string.Empty;
            forceUpdateDetailErrorCode = string.Empty;
            skipForceUpdate = string.Empty;

            try
            {
                forceUpdateIndicationStatus = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "ReadForceUpdateResultFile() Failed to get the registry :{0} error message:{1}", WinUpdCtrlLogic.PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS, e.Message);
                forceUpdateIndicationStatus = 0;
                return false;
            }

            string xmlFilePath;
            if (!ExistsBzAgWinUpdateApplyResultXML(out xmlFilePath))
            {
                NcLogger.Error(mthodBase, "ReadForceUpdateResultFile() the xml file does not exist.");
                return false;
            }

            try
            {
                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() read BzAgWinUpdateApplyResult.xml");
                XmlDocument xmlDoc = new XmlDocument();
                // Each Result/UpdateInfoList/UpdateInfo element must have Title, KBArticleIDs,
                // Status, Hresult and Reboot children. A missing child makes InnerText throw, and
                // the whole read returns false.
                xmlDoc.Load(xmlFilePath);

                bool existSkipCode = false;
                string skipTitle = string.Empty;
                string skipKBNumber = string.Empty;
                string errorCode = string.Empty;
                string hresult = string.Empty;
                bool canInstalledCurrentUpdates = true;
                bool rebootRequired = false;

                XmlNodeList xmlNodeList = xmlDoc.SelectNodes("Result/UpdateInfoList/UpdateInfo");
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    XmlNode xmlNode = xmlNodeList.Item(i);

                    string title = xmlNode.SelectSingleNode("Title").InnerText;
                    string kbArticleIDs = xmlNode.SelectSingleNode("KBArticleIDs").InnerText;
                    string status = xmlNode.SelectSingleNode("Status").InnerText;
                    string hresultFromXml = xmlNode.SelectSingleNode("Hresult").InnerText;
                    string reboot = xmlNode.SelectSingleNode("Reboot").InnerText;

                    if (!string.IsNullOrEmpty(status))
                    {
                        if (status.Equals("0"))
                        {
                            existSkipCode = true;
                            // Only the first skipped entry is kept: its KB IDs if they are
                            // non-empty, otherwise its title. Once either is set, later skips are
                            // ignored. Example: (Status 0, no KB, title A) then (Status 0, KB 123)
                            // keeps A.
                            if (!string.IsNullOrEmpty(kbArticleIDs) && string.IsNullOrEmpty(skipKBNumber) && string.IsNullOrEmpty(skipTitle))
                            {
                                skipKBNumber = kbArticleIDs;
                            }
                            else if (!string.IsNullOrEmpty(title) && string.IsNullOrEmpty(skipKBNumber) && string.IsNullOrEmpty(skipTitle))
                            {
                                // kbArticleIDsが空の場合はタイトルを格納
                                skipTitle = title;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(hresultFromXml) && !hresultFromXml.Equals("2"))
                            {
                                // Among failing entries, the Status with the smallest string value
                                // wins, and its Hresult goes with it. Example: Status "2" with
                                // Hresult 10, then Status "1" with Hresult 20, keeps "1" and 20.
                                if (string.IsNullOrEmpty(errorCode) || errorCode.CompareTo(status) > 0)
                                {
                                    errorCode = status;
                                    hresult = hresultFromXml;
                                }
                            }
                        }
                    }

                    // Any entry whose Hresult is non-empty and not "2" marks the whole run as not
                    // fully installed, whatever its Status was.
                    if (!string.IsNullOrEmpty(hresultFromXml) && !hresultFromXml.Equals("2"))
                    {
                        canInstalledCurrentUpdates = false;
                    }

                    if (!string.IsNullOrEmpty(reboot) && reboot.Equals("True"))
                    {
                        rebootRequired = true;
                    }

                    NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() title={0},kbArticleIDs={1},status={2},hresult={3},reboot={4}", title, kbArticleIDs, status, hresultFromXml, reboot);
                }

                // Outcome: everything installable and a reboot needed gives 4. Everything
                // installable with no reboot gives 6 when something was skipped, otherwise 5.
                // Anything else gives 7.
                if (canInstalledCurrentUpdates && rebootRequired)
                {
                    forceUpdateIndicationStatus = (uint)SET_FORCE_UPDATE_INDICATION_STATUS.INSTALLED_REBOOT_REQUIRED;
                }
                else if (canInstalledCurrentUpdates && !rebootRequired)
                {
                    if (existSkipCode)
                    {
                        // skip情報を保持する。
                        forceUpdateIndicationStatus = (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED_WITH_SKIP;
                        if (!string.IsNullOrEmpty(skipKBNumber))
                        {
                            skipForceUpdate = skipKBNumber;
                        }
                        else if (!string.IsNullOrEmpty(skipTitle))
                        {
                            skipForceUpdate = skipTitle;
                        }
                    }
                    else
                    {
                        forceUpdateIndicationStatus = (uint)SET_FORCE_UPDATE_INDICATION_STATUS.APPLIED;
                    }
                }
                else
                {
                    // Error code "1" maps to "-31" and "2" maps to "-32". Other values leave the
                    // error code empty, and then the caller does not write the status.
                    forceUpdateIndicationStatus = (uint)SET_FORCE_UPDATE_INDICATION_STATUS.FAILED_APPLY;
                    if (errorCode.Equals("1"))
                    {
                        forceUpdateErrorCode = "-31";
                    }
                    else if (errorCode.Equals("2"))
                    {
                        forceUpdateErrorCode = "-32";
                    }
                    // The detail code is the hex form of the decimal Hresult: "255" gives "0xFF"
                    // and "-1" gives "0xFFFFFFFF". If no failing entry supplied an Hresult, the
                    // empty string makes Convert.ToInt32 throw, and the catch returns false with
                    // the status already set to 7.
                    forceUpdateDetailErrorCode = StringUtil.Format("0x{0:X}", Convert.ToInt32(hresult));
                }

                NcLogger.Information(mthodBase, "ProcessingForceWinUpdCtrl() forceUpdateIndicationStatus={0},forceUpdateErrorCode={1},forceUpdateDetailErrorCode={2},skipForceUpdate={3}", forceUpdateIndicationStatus, forceUpdateErrorCode, forceUpdateDetailErrorCode, skipForceUpdate);
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "ProcessingForceWinUpdCtrl() Failed to read the xml file. error message:{0}", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 機能管理状態テーブルのレコードをクローズする処理
        /// </summary>
        /// <param name="mfsData">機能状態管理テーブルのレスポンス</param>
        /// <param name="isWebError"></param>
        public static void DeleteForceWinUpdCtrlMfsData(McFunctionStateResponseData mfsData, out bool isWebError)
        {
            // Closes a forced-update record on the server, and only a record in state 10 with
            // FunctionalId 9520. Any other record is left alone and isWebError stays false. Like
            // the other close paths, it changes the caller's object to state 99 before sending.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            isWebError = false;

            if (mfsData.AggregationState == 10 &&
                mfsData.FunctionalId == 9520L)
            {
                mfsData.AggregationState = 99;
                NcLogger.Information(mthodBase, "DeleteForceWinUpdCtrlMfsData() 更新プログラムの適用指示の機能状態テーブルのクローズ");
                FunctionStateRequestData request = new FunctionStateRequestData();
                request.FuncNo = mfsData.FunctionalId;
                request.RunProcNo = mfsData.ReferencesId;
                request.ReqNo = mfsData.RequestId;
                request.SchFlag = mfsData.IsRequestScheduler;
                request.FcContent = mfsData.StateMessage;
                request.FcStatus = mfsData.AggregationState;
                request.FcFlag1 = mfsData.FcFlag1;
                request.FcFlag2 = mfsData.FcFlag2;
                request.FcInfo = mfsData.FcInformation;
                BzResponse rc = new EnvironmentIF().UpdMcFunctionState(request);
                if (rc.IsSuccess())
                {
                    NcLogger.Information(mthodBase, "DeleteForceWinUpdCtrlMfsData() 機能状態テーブルの更新に成功。");
                }
                else
                {
                    NcLogger.Error(mthodBase, "DeleteForceWinUpdCtrlMfsData() 機能状態テーブルの更新に失敗。結果：{0}", rc.StatusCode);
                    if (rc.IsWebError())
                    {
                        NotifyServerManager.SetNotifyServerManager(rc);
                        isWebError = true;
                    }
                }
                return;
            }
        }
        #endregion

        #region 適用制御環境設定 送受信制御メソッド
        /// <summary>
        /// 適用制御環境設定 サーバからの受信 メソッド
        /// </summary>
        /// <returns>処理結果 true:正常 false:エラー</returns>
        public static bool ProcessWinUpdCtrlSetting()
        {
            // Applies the Delivery Optimization settings. On a target OS it fetches the server
            // settings into the product registry and reads them back. A target client then has the
            // settings applied or restored according to the flags, while a non-target client or OS
            // has every agent-changed value restored. The auto-deferral check runs last in every
            // case that gets that far.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isSucceeded = true;
            try
            {
                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 機能更新プログラムの適用制御環境設定処理 Start ");

                string myOsVersion = GetWin10OsVersion();
                if (string.IsNullOrEmpty(myOsVersion))
                {
                    // パラメータ情報不正
                    NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() CilentOs Version is not found. OsVersion = [{0}]", myOsVersion);
                    // Early failures return false. Exceptions are caught further down and still
                    // return true, because isSucceeded never changes.
                    return false;
                }
                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() OsVersion = [{0}]", myOsVersion);

                string myOSCode = BzEnvironment.GetCurrentOsCode();
                if (string.IsNullOrEmpty(myOSCode))
                {
                    // パラメータ情報不正
                    NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() CilentOs Code is not found. OsCode = [{0}]", myOSCode);
                    return false;
                }
                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() CilentOs OsCode = [{0}]", myOSCode);

                string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();
                if (string.IsNullOrEmpty(myEditionMMS))
                {
                    // パラメータ情報不正
                    NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() CilentOs EditionMMS is not found. EditionMMS = [{0}]", myEditionMMS);
                    return false;
                }
                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() CilentOs EditionMMS = [{0}]", myEditionMMS);

                // 対象OSか＆対象クライアントか判定
                string dicMaxOsVersion;
                // The client type is checked later, after the settings have been received, so a
                // non-target client on a target OS still stores the server settings in the product
                // registry.
                if (IsWinUpdCtrlTargetOs(myOsVersion, myOSCode, myEditionMMS))
                {
                    // サーバからの受信
                    RecieveWinUpdCtrlSetting();
                    // 前回までの設定値
                    IDictionary<string, string> settigRegistry = GetProdactRegistory();
                    // GetProdactRegistory always returns all eleven keys, with "" for any it
                    // cannot read. So the indexers below do not throw, and a missing flag simply
                    // matches neither "0" nor "1".
                    NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 機能更新プログラムの適用制御環境設定受信");

                    NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() ポリシー辞書よりOSバージョンに対応するレジストリ情報取得");
                    IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> dicWinUpdCtrlRegList = GetDicWinUpdCtrlRegistry(myOsVersion);

                    // ポリシー辞書よりOSバージョンに対応する退避ファイルのXMLパス
                    string backupXmlPath = "";
                    try
                    {
                        backupXmlPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
                        if (string.IsNullOrEmpty(backupXmlPath))
                        {
                            NcLogger.Error(mthodBase, "ProcessWinUpdCtrlSetting() BackupWinUpdCtrlRegistryPath is not found.");
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() BackupWinUpdCtrlRegistryPath is not found.");
                        return false;
                    }
                    string path = "";
                    path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupXmlPath);
                    NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() path = [{0}]", path);
                    XmlDocument xmlDoc = new XmlDocument();
                    if (!FileUtil.ExistFile(path))
                    {
                        NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 環境設定レジストリ 退避ファイルがないので作成");
                        XmlElement root = xmlDoc.CreateElement("Registry");
                        xmlDoc.AppendChild(root);
                        XmlElement info = xmlDoc.CreateElement("ChangeList");
                        root.AppendChild(info);
                        xmlDoc.Save(path);
                    }
                    // The backup list is loaded once, before any change below. Entries added by
                    // StoreRegistoryDataNotExist during this run are not in it.
                    IDictionary<string, XmlElement> restlist = new Dictionary<string, XmlElement>();
                    try
                    {
                        NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 退避ファイルより退避しているレジストリ情報取得");
                        restlist = GetWinUpdCtrlRegistryBackups();
                    }
                    catch (Exception)
                    {
                        NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() Backupfile read failed.[{0}]", path);
                        return false;
                    }

                    if (IsWinUpdCtrlTargetClient())
                    {
                        // Delivery Optimization control is on only when the stored flag reads "1".
                        // Anything else, including "", restores the six Delivery Optimization
                        // values from the backup and removes their backup entries.
                        if (settigRegistry[PRD_REG_SET_DELIVALY_OPT_SET_FLG].Equals("1"))
                        {
                            NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 適用制御 環境設定 レジストリ登録");
                            // With other-PC download off, only DODownloadMode is set to HTTP. The
                            // peer and bandwidth values are left as they are.
                            if (settigRegistry[PRD_REG_SET_OTH_PC_DOWN_ENABLE_FLG].Equals("0"))
                            {
                                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 「他のPCからのダウンロードを許可する」がオフ");
                                if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DO_DOWNLOAD_MODE))
                                {
                                    BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DO_DOWNLOAD_MODE];

                                    try
                                    {
                                        StoreRegistoryDataNotExist(path, reg);
                                        NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() Registory update RegistryKey = [{0}] ValueName = [{1}]", reg.RegistryKey, WIN_REG_DO_DOWNLOAD_MODE);
                                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, WIN_REG_DO_DOWNLOAD_MODE_HTTP, OsInformation.Is64BitOS());
                                    }
                                    catch (Exception)
                                    {
                                        NcLogger.Information(mthodBase, "ProsessWinUpdCtrlSetting() Registory update failed. KeyId={0}", WIN_REG_DO_DOWNLOAD_MODE);
                                        return false;
                                    }
                                }
                            }
                            else if (settigRegistry[PRD_REG_SET_OTH_PC_DOWN_ENABLE_FLG].Equals("1"))
                            {
                                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 「他のPCからのダウンロードを許可する」がオン");
                                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() ダウンロードモード");
                                if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DO_DOWNLOAD_MODE))
                                {
                                    BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DO_DOWNLOAD_MODE];

                                    try
                                    {
                                        StoreRegistoryDataNotExist(path, reg);
                                        NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() Registory update RegistryKey = [{0}] ValueName = [{1}]", reg.RegistryKey, WIN_REG_DO_DOWNLOAD_MODE);
                                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, WIN_REG_DO_DOWNLOAD_MODE_LAN, OsInformation.Is64BitOS());
                                    }
                                    catch (Exception)
                                    {
                                        NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() Registory update failed. KeyId={0}", WIN_REG_DO_DOWNLOAD_MODE);
                                        return false;
                                    }

                                }
                                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() ピア選択の制限方法");
                                // Each setting goes through RegistWinUpdCtrlResieveData. A
                                // non-empty value is backed up and written, and an empty one
                                // restores the backed-up original. The first failure returns false
                                // and skips the remaining settings.
                                if (!RegistWinUpdCtrlResieveData(WIN_REG_DO_RESTRICT_PEER_SELECTION_BY, settigRegistry[PRD_REG_SET_DO_RESTRICT_PEER_SELECTION_BY], dicWinUpdCtrlRegList, restlist, path))
                                {
                                    NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() Registory update failed. KeyId={0}", WIN_REG_DO_RESTRICT_PEER_SELECTION_BY);
                                    return false;
                                }

                                NcLogger.Information(mthodBase, "ProsessWinUpdCtrlSetting() 最大アップロード帯域幅");
                                if (!RegistWinUpdCtrlResieveData(WIN_REG_DO_MAXUPLOAD_BANDWIDTH, settigRegistry[PRD_REG_SET_DO_MAXUPLOAD_BANDWIDTH], dicWinUpdCtrlRegList, restlist, path))
                                {
                                    NcLogger.Information(mthodBase, "RegistWinUpdCtrlResieveData() Registory update failed. KeyId={0}", WIN_REG_DO_MAXUPLOAD_BANDWIDTH);
                                    return false;
                                }
                                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 最大バックグラウンドダウンロード帯域幅");
                                if (!RegistWinUpdCtrlResieveData(WIN_REG_DO_PER_MAX_BACK_BANDWIDTH, settigRegistry[PRD_REG_SET_DO_PER_MAX_BACK_BANDWIDTH], dicWinUpdCtrlRegList, restlist, path))
                                {
                                    NcLogger.Information(mthodBase, "RegistWinUpdCtrlResieveData() Registory update failed. KeyId={0}", WIN_REG_DO_PER_MAX_BACK_BANDWIDTH);
                                    return false;
                                }
                                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 最大フォアグラウンドダウンロード帯域幅");
                                if (!RegistWinUpdCtrlResieveData(WIN_REG_DO_PER_MAX_FORE_BANDWIDTH, settigRegistry[PRD_REG_SET_DO_PER_MAX_FORE_BANDWIDTH], dicWinUpdCtrlRegList, restlist, path))
                                {
                                    NcLogger.Information(mthodBase, "RegistWinUpdCtrlResieveData() Registory update failed. KeyId={0}", WIN_REG_DO_PER_MAX_FORE_BANDWIDTH);
                                    return false;
                                }
                                NcLogger.Information(mthodBase, "ProcessWinUpdCtrlSetting() 月単位データアップロード上限");
                                if (!RegistWinUpdCtrlResieveData(WIN_REG_DO_MONTHLY_UPLOAD_DATA_CAP, settigRegistry[PRD_REG_SET_DO_MONTHLY_UPLOAD_DATA_CAP], dicWinUpdCtrlRegList, restlist, path))
                                {
                                    NcLogger.Information(mthodBase, "RegistWinUpdCtrlResieveData() Registory update failed. KeyId={0}", WIN_REG_DO_MONTHLY_UPLOAD_DATA_CAP);
                                    return false;
                                }
                            }
                            NcLogger.Information(mthodBase, "ProsessWinUpdCtrlSetting() Windowsレジストリの更新 End");
                        }
                        else
                        {
                            // 配信の最適化オフ状態設定レジストリがなければ退避してるレジストリを戻す
                            RestoreRegWinUpdCtrlSetting();
                        }
                    }
                    else
                    {
                        // A target OS with a non-target client (for example WSUS-managed without
                        // the enable flag) gets everything back: all fourteen values, the backup
                        // file deleted, and both statuses set to " ".
                        RestoreRegWinUpdCtrlAll();
                    }
                }
                else
                {
                    RestoreRegWinUpdCtrlAll();
                }
                // The auto-deferral check runs after the settings, whatever the OS or client,
                // unless an earlier return or exception skipped it.
                dicMaxOsVersion = "";
                if (IsAutoChangeWinUpdCtrlTarget(myOsVersion, out dicMaxOsVersion))
                {
                    AutoChangeWinUpdCtrl(myOsVersion, dicMaxOsVersion);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "ProcessWinUpdCtrlSetting() 処理中の予期せぬ問題が発生しました。e = {0}", e.ToString());
            }
            finally
            {
                NcLogger.Information(mthodBase, "ProsessWinUpdCtrlSetting() 機能更新プログラムの適用制御環境設定処理 End");
            }

            return isSucceeded;
        }
        /// <summary>
        /// Windows10更新支援機能適用後自動延期処理
        /// </summary>
        /// <returns></returns>
        public static void AutoChangeWinUpdCtrl(string myOsVersion, string dicMaxOsVersion)
        {
            // Turns feature-update deferral back on when IsAutoChangeWinUpdCtrlTarget finds that a
            // deferral-off instruction has run its course. Values come from the product registry
            // settings received earlier. These writes go straight to the registry without
            // StoreRegistoryDataNotExist. Afterwards the deferral-off marker is removed and the
            // status is recomputed.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            try
            {
                NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() 機能更新プログラムの適用制御 自動延期処理 Start");
                // 前回までの機能更新値取得
                IDictionary<string, string> settigRegistry = GetProdactRegistory();

                // ポリシー辞書よりOSバージョンに対応するレジストリ情報取得
                NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() ポリシー辞書よりOSバージョンに対応するレジストリ情報取得");
                IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> dicWinUpdCtrlRegList = GetDicWinUpdCtrlRegistry(myOsVersion);
                // When the current version has no dictionary entries, the entries of the highest
                // version in the policy are used instead.
                if (dicWinUpdCtrlRegList.Count == 0)
                {
                    dicWinUpdCtrlRegList = GetDicWinUpdCtrlRegistry(dicMaxOsVersion);
                }
                // 「機能更新プログラムの適用を延期」を「する」↓

                NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() 「機能更新プログラムの適用を延期」を「する」に変更");
                if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES))
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DEFER_FEATURE_UPDATES];
                    AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, TARGET_RELEASE_VERSION_ENABLE, OsInformation.Is64BitOS());
                }
                // BranchReadinessLevel
                if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_BRANCH_READINESS_LEVEL))
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_BRANCH_READINESS_LEVEL];
                    // Deferral is being turned on, so the build alone decides: 18362 or later
                    // gives 0x10, anything earlier gives 0x20.
                    if (18362 <= OsInformation.GetOsClassification().BuildNo)
                    {
                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, BRANCH_RED_LEVEL_CB, OsInformation.Is64BitOS());
                    }
                    else
                    {
                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, BRANCH_RED_LEVEL_CBB, OsInformation.Is64BitOS());
                    }
                }
                // SETFUNCTIONRENEWALPROGRAMAPPLYFLGが設定されているか
                if (settigRegistry.ContainsKey(PRD_REG_SET_FEATURE_UPDATE_TARGET_VERSION_INFO) &&
                   !string.IsNullOrEmpty(settigRegistry[PRD_REG_SET_FEATURE_UPDATE_TARGET_VERSION_INFO]))
                {
                    // サポート期限チェック
                    if (BzEnvironment.IsWithinSupportLimitDate(settigRegistry[PRD_REG_SET_FEATURE_UPDATE_TARGET_VERSION_INFO]))
                    {
                        //サポート期限内
                        // 難易度：自動の場合は指定
                        if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS))
                        {
                            BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS];
                            // The stored period in days is parsed as uint. An empty or non-numeric
                            // value throws into the outer catch, which skips the remaining writes,
                            // the marker removal and the status update.
                            uint postponedays = uint.Parse(settigRegistry[PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_POSTPONE_DAYS]);
                            AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, postponedays, OsInformation.Is64BitOS());
                            NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() DeferFeatureUpdatesPeriodInDays 登録 = [{0}]", postponedays);
                        }
                        if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION))
                        {
                            BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_TARGET_RELEASE_VERSION];
                            AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, TARGET_RELEASE_VERSION_ENABLE, OsInformation.Is64BitOS());
                            NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() TargetReleaseVersion 登録 = [{0}]", TARGET_RELEASE_VERSION_ENABLE);
                        }
                        if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION_INFO))
                        {
                            BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_TARGET_RELEASE_VERSION_INFO];
                            string val = settigRegistry[PRD_REG_SET_FEATURE_UPDATE_TARGET_VERSION_INFO];
                            AgentManager.SetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, val, OsInformation.Is64BitOS());
                            NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() TargetReleaseVersionInfo 登録 = [{0}]", val);
                        }
                        if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_PRODUCT_VERSION))
                        {
                            BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_PRODUCT_VERSION];
                            string val = DecideProductVersion(reg);
                            AgentManager.SetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, val, OsInformation.Is64BitOS());
                            NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() ProductVersion 登録 = [{0}]", val);
                        }
                    }
                    else
                    {
                        //サポート期限外は延期する365
                        if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS))
                        {
                            BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS];
                            // Same 365-day fallback as the out-of-support branch in
                            // ProcessingWinUpdCtrl. Here TargetReleaseVersion is also set to 0,
                            // and the version values are deleted.
                            uint postponedays = 365;
                            AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, postponedays, OsInformation.Is64BitOS());
                            NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() DeferFeatureUpdatesPeriodInDays 登録 = [{0}]", postponedays);
                        }
                        if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION))
                        {
                            BzMPDicWinUpdCtrlRegistryKey targetReg = dicWinUpdCtrlRegList[WIN_REG_TARGET_RELEASE_VERSION];
                            AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, targetReg.RegistryKey, targetReg.ValueName, TARGET_RELEASE_VERSION_DISABLE, OsInformation.Is64BitOS());
                            NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() TargetReleaseVersion 登録 = [{0}]", TARGET_RELEASE_VERSION_DISABLE);
                        }
                        if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION_INFO))
                        {
                            BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_TARGET_RELEASE_VERSION_INFO];
                            AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                            NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() TargetReleaseVersionInfo 削除");
                        }
                        if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_PRODUCT_VERSION))
                        {
                            BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_PRODUCT_VERSION];
                            AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                            NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() ProductVersion 削除");
                        }
                    }
                }
                else
                {
                    // 難易度：延期を指定がある場合はそちらを優先
                    if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS))
                    {
                        BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS];
                        // With no target version stored, the period in days from the server
                        // settings is used, and any fixed version is cleared.
                        uint postponedays = uint.Parse(settigRegistry[PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_POSTPONE_DAYS]);
                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, postponedays, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() DeferFeatureUpdatesPeriodInDays 登録 = [{0}]", postponedays);
                    }
                    if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION))
                    {
                        BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_TARGET_RELEASE_VERSION];
                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, TARGET_RELEASE_VERSION_DISABLE, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() TargetReleaseVersion 登録 = [{0}]", TARGET_RELEASE_VERSION_DISABLE);
                    }
                    if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION_INFO))
                    {
                        BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_TARGET_RELEASE_VERSION_INFO];
                        AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() TargetReleaseVersionInfo 削除");
                    }
                    if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_PRODUCT_VERSION))
                    {
                        BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_PRODUCT_VERSION];
                        AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                        NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() ProductVersion 削除");
                    }
                }

                try
                {
                    // Removing the marker means IsAutoChangeWinUpdCtrlTarget is false on later
                    // runs until a new deferral-off instruction writes it again.
                    RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE);
                }
                catch (NcRegistryKeyNotFoundException)
                {
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() Registory delete failed. ValueName = [{0}]", PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE);
                    return;
                }
                NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() IsDeferFeatureUpdatesNone 削除");

                // 適用制御指示の機能更新プログラム適用制御指示状態 ↓
                // 適用制御指示状態をレジストリに登録
                NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() 適用制御指示状態をレジストリに登録");
                try
                {
                    // 機能更新プログラムの適用制御指示状態取得処理
                    string updateIndicationStatus = GetDecideUpdateIndicationStatus();
                    // 適用制御指示状態レジストリに上記分岐で設定した値を登録する
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_UPDATE_INDICATION_STATUS, updateIndicationStatus);
                    NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() 適用制御指示状態 = [{0}]", updateIndicationStatus);
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() Registory regist failed. ValueName = [{0}]", PRD_REG_SET_UPDATE_INDICATION_STATUS);
                    return;
                }

                return;
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "AutoChangeWinUpdCtrl() 機能更新プログラムの適用後自動延期処理で例外が発生。内容：{0}", e.Message);
            }
            finally
            {
                NcLogger.Information(mthodBase, "AutoChangeWinUpdCtrl() 機能更新プログラムの適用制御 自動延期処理 End");
            }
        }

        /// <summary>
        /// Windows10更新支援機能の環境設定を受信する処理
        /// </summary> 
        public static void RecieveWinUpdCtrlSetting()
        {
            // Fetches the Windows Update control settings from the server and stores them in the
            // product registry. On an error response or no data nothing is written. A failing
            // write is rethrown to the outer catch, so the values after it are not written and
            // earlier ones stay.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            MachineIF mcIF = new MachineIF();
            BzResponse rc = new BzResponse();
            try
            {
                rc = mcIF.GetWinUpdCtrlSetting();
                if (rc.IsError() || !rc.HasData())
                {
                    NcLogger.Error(mthodBase, "RecieveWinUpdCtrlSetting() サーバからの状態取得に失敗したため、処理なし。結果：{0}、エラー内容：{1}", rc.StatusCode, rc.GetMessage(""));
                }
                else
                {
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() Windows10更新支援機能の環境設定 製品レジストリへの登録 Start");
                    WinUpdCtrlSettingResponseData response = (WinUpdCtrlSettingResponseData)rc.ResultData;

                    NcLogger.Trace(mthodBase, "RecieveWinUpdCtrlSetting() Windows10更新支援機能の環境設定を出力。");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() WsusControlMachineEnableFlag = [" + response.WsusControlMachineEnableFlag + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() FunctionRenewalProgramApplyFlag = [" + response.FunctionRenewalProgramApplyFlag + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() FunctionRenewalProgramApplyPostponeDays = [" + response.FunctionRenewalProgramApplyPostponeDays + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() DelivaryOptimizationSettingFlag = [" + response.DelivaryOptimizationSettingFlag + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() OtherPcDownloadEnableFlag = [" + response.OtherPcDownloadEnableFlag + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() DORestrictPeerSelectionBy = [" + response.DoRestrictPeerSelectionBy + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() DOMaxUploadBandwidth = [" + response.DoMaxUploadBandwidth + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() DOPercentageMaxBackgroundBandwidth = [" + response.DoPercentageMaxBackgroundBandwidth + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() DOPercentageMaxForegroundBandwidth = [" + response.DoPercentageMaxForegroundBandwidth + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() DOMonthlyUploadDataCap = [" + response.DoMonthlyUploadDataCap + "]");
                    NcLogger.Information(mthodBase, "RecieveWinUpdCtrlSetting() FeatureUpdateTargetVersionInfo = [" + response.FeatureUpdateTargetVersionInfo + "]");

                    IDictionary<string, string> diwordreg = new Dictionary<string, string>();
                    diwordreg.Add(PRD_REG_SET_WSUS_CTRL_MAC_ENABLE_FLG, response.WsusControlMachineEnableFlag);
                    diwordreg.Add(PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_FLG, response.FunctionRenewalProgramApplyFlag);
                    diwordreg.Add(PRD_REG_SET_DELIVALY_OPT_SET_FLG, response.DelivaryOptimizationSettingFlag);
                    diwordreg.Add(PRD_REG_SET_OTH_PC_DOWN_ENABLE_FLG, response.OtherPcDownloadEnableFlag);

                    foreach (string key in diwordreg.Keys)
                    {
                        try
                        {
                            // The four flags are parsed as uint. A null, empty or non-numeric flag
                            // makes Parse throw, which stops the rest of the writes.
                            RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, key, uint.Parse(diwordreg[key]));
                        }
                        catch (Exception e)
                        {
                            NcLogger.Error(mthodBase, "RecieveWinUpdCtrlSetting() Registory update failed. KeyId = [{0}]", key);
                            throw e;
                        }
                    }

                    IDictionary<string, string> sreg = new Dictionary<string, string>();
                    sreg.Add(PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_POSTPONE_DAYS, response.FunctionRenewalProgramApplyPostponeDays);
                    sreg.Add(PRD_REG_SET_DO_RESTRICT_PEER_SELECTION_BY, response.DoRestrictPeerSelectionBy);
                    sreg.Add(PRD_REG_SET_DO_MAXUPLOAD_BANDWIDTH, response.DoMaxUploadBandwidth);
                    sreg.Add(PRD_REG_SET_DO_PER_MAX_BACK_BANDWIDTH, response.DoPercentageMaxBackgroundBandwidth);
                    sreg.Add(PRD_REG_SET_DO_PER_MAX_FORE_BANDWIDTH, response.DoPercentageMaxForegroundBandwidth);
                    sreg.Add(PRD_REG_SET_DO_MONTHLY_UPLOAD_DATA_CAP, response.DoMonthlyUploadDataCap);
                    sreg.Add(PRD_REG_SET_FEATURE_UPDATE_TARGET_VERSION_INFO, response.FeatureUpdateTargetVersionInfo);

                    foreach (string key in sreg.Keys)
                    {
                        try
                        {
                            string val = "";
                            // A null string setting is stored as "". An empty value later means
                            // "restore the original" in RegistWinUpdCtrlResieveData.
                            if (sreg[key] != null)
                            {
                                val = sreg[key];
                            }
                            RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, key, val);
                        }
                        catch (Exception e)
                        {
                            NcLogger.Error(mthodBase, "RecieveWinUpdCtrlSetting() Registory update failed. KeyId = [{0}]", key);
                            throw e;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "RecieveWinUpdCtrlSetting() Windows10更新支援機能の環境設定を行う処理で例外が発生。内容：{0}", e.Message);
            }
        }
        #endregion

        #region 共通メソッド
        /// <summary>
        /// 特権処理 対象OSか判定 メソッド
        /// </summary>
        /// <param name="myOsVersion">自機OSバージョン</param>
        /// <param name="myEditionMMS">自機EDITIONMMS</param>
        /// <returns>true:Windows10更新対象OS false:Windows10更新対象OSではない</returns>
        public static bool IsWinUpdCtrlTargetOs(string myOsVersion, string myOsCode, string myEditionMMS)
        {
            // Looks for a policy entry that matches this client and has WaasEnable. The version is
            // compared with the entry's DisplayVersion when it has one, otherwise with its
            // OsVersion. OsCode and EditionMMS must match as well. Example: an entry with an empty
            // DisplayVersion and OsVersion "A" matches myOsVersion "A". Any exception gives false.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isRet = false;
            try
            {
                NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetOs() OsVersion = [{0}] OsCode=[{1}] EditionMMS=myEditionMMS[{2}]", myOsVersion, myOsCode, myEditionMMS);
                foreach (BzMPDicOSInfoWin10BuildNo osInfo in BzManagePolicyDic.GetDicOSInfoWin10BuildNo())
                {
                    if ((string.IsNullOrEmpty(osInfo.DisplayVersion) ? osInfo.OsVersion.Equals(myOsVersion) : osInfo.DisplayVersion.Equals(myOsVersion)) &&
                        osInfo.OsCode.Equals(myOsCode) && osInfo.EditionMMS.Equals(myEditionMMS) && osInfo.WaasEnable)
                    {
                        isRet = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetOs() OSInfoWin10BuildNo WaasEnable is not found. OsVersion = {0} OsCode = {1}", myOsVersion, myOsCode);
            }
            finally
            {
                NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetOs = [{0}]", isRet);
            }
            return isRet;
        }

        /// <summary>
        /// ポリシー辞書からOSバージョンを取得する
        /// </summary>
        /// <param name="myOsVersion">レジストリから取得したOSバージョン</param>
        /// <param name="myOsCode">OSコード</param>
        /// <param name="myEditionMMS">EditionMMS</param>
        /// <returns></returns>
        public static string GetOsVersionFromPolicyDic(string myOsVersion, string myOsCode, string myEditionMMS)
        {
            // Same match as IsWinUpdCtrlTargetOs, but without the WaasEnable condition. It returns
            // the entry's own version string, so the result can be used as a key for
            // GetDicWinUpdCtrlRegistry. It returns "" when nothing matches or the lookup fails.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string responseOsVersion = "";
            try
            {
                foreach (BzMPDicOSInfoWin10BuildNo osInfo in BzManagePolicyDic.GetDicOSInfoWin10BuildNo())
                {
                    if ((string.IsNullOrEmpty(osInfo.DisplayVersion) ? osInfo.OsVersion.Equals(myOsVersion) : osInfo.DisplayVersion.Equals(myOsVersion)) &&
                        osInfo.OsCode.Equals(myOsCode) && osInfo.EditionMMS.Equals(myEditionMMS))
                    {
                        if (string.IsNullOrEmpty(osInfo.DisplayVersion))
                        {
                            responseOsVersion = osInfo.OsVersion;
                        }
                        else
                        {
                            responseOsVersion = osInfo.DisplayVersion;
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                NcLogger.Information(mthodBase, "GetOsVersionFromPolicyDic() OSInfoWin10BuildNo WaasEnable is not found. OsVersion = {0} OsCode = {1}", myOsVersion, myOsCode);
            }
            return responseOsVersion;
        }

        /// <summary>
        /// 特権処理 対象クライアントか判定 メソッド
        /// </summary>
        /// <returns>true 対象クライアント false 対象クライアントではない</returns>
        public static bool IsWinUpdCtrlTargetClient()
        {
            // A client counts as a target unless it is WSUS-managed. When UseWUServer is 1 and
            // isUseWsus is true, it counts only if the product flag
            // SetWsusControlMachineEnableFlag is 1. A missing flag throws a name-not-found
            // exception and the result is false.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isTargetClient = false;
            try
            {
                uint UseWUServer = 0;
                // The returned bool is ignored. If the value cannot be read, UseWUServer stays 0
                // and the client is treated as not WSUS-managed.
                AgentManager.GetRegDword(RegistryUtil.Hkey.LocalMachine, USE_WSUS_SERVER_REG_PATH, USE_WSUS_SERVER_REG_NAME, out UseWUServer, OsInformation.Is64BitOS());
                // Defaults to true, so if isUseWsus throws, a client with UseWUServer 1 is still
                // treated as WSUS-managed.
                bool IsWsusWsClient = true;
                try
                {
                    IsWsusWsClient = WUServiceCtrlLogic.isUseWsus();
                }
                catch (Exception e)
                {
                    NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetClient() WUApiLib WindowsUpdate get failed. 内容：{0}", e.Message);
                }
                NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetClient() wsws client setting. UseWUServer={0}, WUpdateService={1}", UseWUServer, IsWsusWsClient);

                if (UseWUServer == (uint)WSUS.USE_SUS && IsWsusWsClient)
                {
                    // WSUS制御対象PCと見做されるかどうか
                    if (RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_WSUS_CTRL_MAC_ENABLE_FLG) == 1)
                    {
                        NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetClient() wsws client & WsusControlMachineEnableFlag = 1");
                        isTargetClient = true;
                    }
                }
                else
                {
                    NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetClient() not wsws client");
                    isTargetClient = true;
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
            catch (NcRegistryNameNotFoundException)
            {
            }
            catch (Exception e)
            {
                NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetClient() WSUS setting get failed. 内容：{0}", e.Message);
            }
            finally
            {
                NcLogger.Information(mthodBase, "IsWinUpdCtrlTargetClient() 処理対象クライアント = [{0}]", isTargetClient);
            }
            return isTargetClient;
        }

        /// <summary>
        /// WSUSレジストリの取得
        /// </summary>
        /// <returns></returns>
        public static bool IsWsusFlag()
        {
            // Unlike IsWinUpdCtrlTargetClient, this returns true only when UseWUServer is 1 and
            // isUseWsus itself reports true. Every failure gives false.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isUseWsus = false;
            try
            {
                uint UseWUServer = 0;
                AgentManager.GetRegDword(RegistryUtil.Hkey.LocalMachine, USE_WSUS_SERVER_REG_PATH, USE_WSUS_SERVER_REG_NAME, out UseWUServer, OsInformation.Is64BitOS());
                NcLogger.Information(mthodBase, "IsWsusFlag() wsus client setting. UseWUServer={0}", UseWUServer);

                if (UseWUServer == (uint)WSUS.USE_SUS)
                {
                    // WSUSの制御対象のクライアント
                    try
                    {
                        isUseWsus = WUServiceCtrlLogic.isUseWsus();
                        NcLogger.Information(mthodBase, "IsWsusFlag() wsus client setting. WUpdateService={0}", isUseWsus);
                    }
                    catch (Exception e)
                    {
                        NcLogger.Error(mthodBase, "IsWsusFlag() WUApiLib WindowsUpdate get failed. 内容：{0}", e.Message);
                    }
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
            catch (NcRegistryNameNotFoundException)
            {
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "IsWsusFlag() WSUS setting get failed. 内容：{0}", e.Message);
            }
            finally
            {
                NcLogger.Information(mthodBase, "IsWsusFlag() 処理対象クライアント = [{0}]", isUseWsus);
            }
            return isUseWsus;
        }

        /// <summary>
        /// 特権処理 Windows10OSバージョン取得 メソッド
        /// </summary>
        /// <returns>Win10OSバージョン OS:Win10かつ10OSバージョンが取得できた場合は対象OSバージョン 取得できない場合はnull</returns>
        public static string GetWin10OsVersion()
        {
            // Finds the version string used as the policy dictionary key. It tries DisplayVersion,
            // then ReleaseId, then a policy entry whose BuildNo, OsCode and EditionMMS match,
            // returning that entry's OsVersion. It returns "" when all three fail.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string responseOsVersion = "";
            try
            {
                responseOsVersion = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, WIN10_OS_VERSION_REG_PATH, WIN10_OS_DISPLAYVERSION_REG_NAME);
                NcLogger.Information(mthodBase, "GetWin10OsVersion() 以下のレジストリから値を取得. keyName:{0} regName:{1} value:{2}", WIN10_OS_VERSION_REG_PATH, WIN10_OS_DISPLAYVERSION_REG_NAME, responseOsVersion);
                if (!string.IsNullOrEmpty(responseOsVersion))
                {
                    return responseOsVersion;
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
            catch (NcRegistryNameNotFoundException)
            {
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "GetWin10OSVersion() 処理中の予期せぬ問題が発生しました。e = {0}", e.ToString());
            }

            try
            {
                responseOsVersion = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, WIN10_OS_VERSION_REG_PATH, WIN10_OS_VERSION_REG_NAME);
                NcLogger.Information(mthodBase, "GetWin10OsVersion() 以下のレジストリから値を取得. keyName:{0} regName:{1} value:{2}", WIN10_OS_VERSION_REG_PATH, WIN10_OS_VERSION_REG_NAME, responseOsVersion);
                if (!string.IsNullOrEmpty(responseOsVersion))
                {
                    return responseOsVersion;
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
            catch (NcRegistryNameNotFoundException)
            {
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "GetWin10OSVersion() 処理中の予期せぬ問題が発生しました。e = {0}", e.ToString());
            }

            try
            {
                OsInformation.GetOsClassification();
                string win10OsBuild = OsInformation.GetOsClassification().BuildNo.ToString();
                string myOsCode = BzEnvironment.GetCurrentOsCode();
                string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();
                NcLogger.Warning(mthodBase, "GetWin10OsVersion() ReleaseIdが取得できなかったため、ポリシー辞書からOSバージョンを取得。win10OsBuild = {0}、myOsCode = {1}, myEditionMMS = {2}", string.IsNullOrEmpty(win10OsBuild) ? "" : win10OsBuild
                    , string.IsNullOrEmpty(myOsCode) ? "" : myOsCode
                    , string.IsNullOrEmpty(myEditionMMS) ? "" : myEditionMMS);

                // When the build, OS code or edition is empty, the lookup cannot match, so the
                // empty result from the registry steps is returned.
                if (string.IsNullOrEmpty(win10OsBuild) || string.IsNullOrEmpty(myOsCode) || string.IsNullOrEmpty(myEditionMMS))
                {
                    return responseOsVersion;
                }

                foreach (BzMPDicOSInfoWin10BuildNo osInfo in BzManagePolicyDic.GetDicOSInfoWin10BuildNo())
                {
                    if (osInfo.BuildNo.Equals(win10OsBuild) && osInfo.OsCode.Equals(myOsCode) && osInfo.EditionMMS.Equals(myEditionMMS))
                    {
                        responseOsVersion = osInfo.OsVersion;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                NcLogger.Warning(mthodBase, "GetWin10OSVersion() ポリシー辞書より対象OSバージョンの取得に失敗しました。");
            }
            return responseOsVersion;
        }

        /// <summary>
        /// WindowsUpdateControl関連レジストリを戻す
        /// </summary>
        /// <returns></returns>
        public static bool RestoreRegWinUpdCtrl()
        {
            // Restores only DeferFeatureUpdates, BranchReadinessLevel and the period in days. The
            // backup file and its entries stay. The version comes straight from GetWin10OsVersion,
            // without the policy normalization that RestoreRegWinUpdCtrlAll applies.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isRet = true;
            try
            {
                IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> regList = GetDicWinUpdCtrlRegistry(GetWin10OsVersion());
                string backupPath = "";
                try
                {
                    backupPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
                    if (string.IsNullOrEmpty(backupPath))
                    {
                        NcLogger.Error(mthodBase, "RestoreRegWinUpdCtrl() BackupWinUpdCtrlRegistryPath is not found.");
                        return false;
                    }
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrl() BackupWinUpdCtrlRegistryPath is not found.");
                    return false;
                }
                string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupPath);
                if (!FileUtil.ExistFile(path))
                {
                    return false;
                }

                XmlConfigFile xml = new XmlConfigFile(path);
                RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DEFER_FEATURE_UPDATES, true);
                RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_BRANCH_READINESS_LEVEL, true);
                RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS, true);
                return isRet;
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "RestoreRegWinUpdCtrl() 機能更新プログラムの適用制御環境設定を退避ファイルよりWindowsレジストリに戻す処理で例外が発生。内容：{0}", e.Message);
                isRet = false;
            }
            return isRet;
        }

        /// <summary>
        /// 機能更新プログラムの適用制御 適用制御環境設定設定用レジストリを戻す処理
        /// </summary>
        /// <returns></returns>
        public static bool RestoreRegWinUpdCtrlSetting()
        {
            // Restores the six Delivery Optimization values and removes each one's backup entry. A
            // later change then backs up the value as it is at that time, instead of reusing the
            // old backup.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isRet = true;
            try
            {
                IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> regList = GetDicWinUpdCtrlRegistry(GetWin10OsVersion());

                string backupPath = "";
                try
                {
                    backupPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
                    if (string.IsNullOrEmpty(backupPath))
                    {
                        NcLogger.Error(mthodBase, "RestoreRegWinUpdCtrlSetting() BackupWinUpdCtrlRegistryPath is not found.");
                        return false;
                    }
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlSetting() BackupWinUpdCtrlRegistryPath is not found.");
                    return false;
                }

                string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupPath);
                if (!FileUtil.ExistFile(path))
                {
                    return false;
                }

                NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlSetting() 機能更新プログラムの適用制御 環境設定レジストリの復元 Start");
                XmlConfigFile xml = new XmlConfigFile(path);
                RestoreWinUpdCtrlRegistoryWithDel(xml, regList, WIN_REG_DO_DOWNLOAD_MODE, true);
                RestoreWinUpdCtrlRegistoryWithDel(xml, regList, WIN_REG_DO_RESTRICT_PEER_SELECTION_BY, true);
                RestoreWinUpdCtrlRegistoryWithDel(xml, regList, WIN_REG_DO_MAXUPLOAD_BANDWIDTH, true);
                RestoreWinUpdCtrlRegistoryWithDel(xml, regList, WIN_REG_DO_PER_MAX_BACK_BANDWIDTH, true);
                RestoreWinUpdCtrlRegistoryWithDel(xml, regList, WIN_REG_DO_PER_MAX_FORE_BANDWIDTH, true);
                RestoreWinUpdCtrlRegistoryWithDel(xml, regList, WIN_REG_DO_MONTHLY_UPLOAD_DATA_CAP, true);
                NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlSetting() 機能更新プログラムの適用制御 環境設定レジストリの復元 End");
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "RestoreRegWinUpdCtrlSetting() 機能更新プログラムの適用制御環境設定を退避ファイルよりWindowsレジストリに戻す処理で例外が発生。内容：{0}", e.Message);
                isRet = false;
            }

            return isRet;
        }

        /// <summary>
        /// WindowsUpdateControl関連レジストリを戻す
        /// </summary>
        /// <returns></returns>
        public static bool RestoreRegWinUpdCtrlAll()
        {
            // Full restore. Using the version normalized through the policy dictionary, it
            // restores all fourteen agent-managed values, deletes the backup file, and sets both
            // statuses to " ". If the dictionary is empty, nothing is restored and the file is
            // kept, yet true is still returned.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isRet = true;
            try
            {
                string backupPath = "";
                try
                {
                    backupPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
                    if (string.IsNullOrEmpty(backupPath))
                    {
                        NcLogger.Error(mthodBase, "RestoreRegWinUpdCtrlAll() BackupWinUpdCtrlRegistryPath is not found.");
                        return false;
                    }
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() BackupWinUpdCtrlRegistryPath is not found.");
                    return false;
                }
                string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupPath);
                if (!FileUtil.ExistFile(path))
                {
                    NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() BackupWinUpdCtrlRegistryFile is not found.");
                    return false;
                }
                string myOsVersion = GetWin10OsVersion();
                if (string.IsNullOrEmpty(myOsVersion))
                {
                    // パラメータ情報不正
                    NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() CilentOs Version is not found. OsVersion = [{0}]", myOsVersion);
                    return false;
                }
                NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() OsVersion = [{0}]", myOsVersion);

                string myOSCode = BzEnvironment.GetCurrentOsCode();
                if (string.IsNullOrEmpty(myOSCode))
                {
                    // パラメータ情報不正
                    NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() CilentOs Code is not found. OsCode = [{0}]", myOSCode);
                    return false;
                }

                string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();
                if (string.IsNullOrEmpty(myEditionMMS))
                {
                    // パラメータ情報不正
                    NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() CilentOs EditionMMS is not found. EditionMMS = [{0}]", myEditionMMS);
                    return false;
                }
                NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() CilentOs EditionMMS = [{0}]", myEditionMMS);

                // The registry version is normalized to the matching entry's own DisplayVersion or
                // OsVersion, so the dictionary lookup uses the same key the entries were stored
                // under.
                myOsVersion = GetOsVersionFromPolicyDic(myOsVersion, myOSCode, myEditionMMS);

                IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> regList = GetDicWinUpdCtrlRegistry(myOsVersion);
                if (regList.Count > 0)
                {
                    XmlConfigFile xml = new XmlConfigFile(path);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DEFER_FEATURE_UPDATES, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_BRANCH_READINESS_LEVEL, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_TARGET_RELEASE_VERSION, true);
                    // TargetReleaseVersionInfo and ProductVersion are strings, so they are
                    // restored with isDWORD false. The other twelve are DWORDs parsed with
                    // uint.Parse.
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_TARGET_RELEASE_VERSION_INFO, false);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_PRODUCT_VERSION, false);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DO_DOWNLOAD_MODE, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DO_RESTRICT_PEER_SELECTION_BY, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DO_MAXUPLOAD_BANDWIDTH, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DO_PER_MAX_BACK_BANDWIDTH, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DO_PER_MAX_FORE_BANDWIDTH, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DO_MONTHLY_UPLOAD_DATA_CAP, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DEFER_QUALITY_UPDATES, true);
                    RestoreWinUpdCtrlRegistory(xml, regList, WIN_REG_DEFER_QUALITY_UPDATES_PERIOD_IN_DAYS, true);

                    // The results of the individual restores are not checked, so the file is
                    // deleted even if one of them failed. Without the file, later calls have
                    // nothing to restore.
                    FileUtil.DeleteFile(path);

                    // 適用制御指示状態のクリア
                    try
                    {
                        RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_UPDATE_INDICATION_STATUS, IRREGULAR);
                        NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() 適用制御指示状態 = [{0}]", IRREGULAR);
                    }
                    catch (Exception)
                    {
                        NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() Registory regist failed. ValueName = [{0}]", PRD_REG_SET_UPDATE_INDICATION_STATUS);
                    }
                    // 品質更新プログラムの適用制御指示 品質更新プログラム適用制御指示状態のクリア
                    try
                    {
                        RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, WinUpdCtrlLogic.PRD_REG_SET_QUALITY_UPDATE_INDICATION_STATUS, QU_IRREGULAR);
                        NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() 品質更新プログラムの適用制御指示状態 = [{0}]", QU_IRREGULAR);
                    }
                    catch (Exception)
                    {
                        NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() Registory regist failed. ValueName = [{0}]", PRD_REG_SET_QUALITY_UPDATE_INDICATION_STATUS);
                    }
                }
                else
                {
                    NcLogger.Information(mthodBase, "RestoreRegWinUpdCtrlAll() WindowsUpdateControlRegistryKey unkown OsVersion");
                }

                return isRet;
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "RestoreRegWinUpdCtrlAll() 機能更新プログラムの適用制御環境設定を退避ファイルよりWindowsレジストリに戻す処理で例外が発生。内容：{0}", e.Message);
                isRet = false;
            }
            return isRet;
        }

        /// <summary>
        /// Windows更新_DeferReg復元
        /// </summary>
        /// <param name="regListXML">レジストリリスト退避XML</param>
        /// <param name="registryList">Operating制御制御環境設定レジストリリスト</param>
        /// <param name="keyId">キーID</param>
        /// <param name="isDWORD">データはDWORDか</param>
        public static void RestoreWinUpdCtrlRegistory(XmlConfigFile regListXML, IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> registryList, string keyId, bool isDWORD)
        {
            // Does nothing when the key has no entry for this OS version. Restore failures are
            // reported only through RestoreWinUpdCtrlValue's return value, which is discarded
            // here.
            if (registryList.ContainsKey(keyId))
            {
                BzMPDicWinUpdCtrlRegistryKey reg = registryList[keyId];
                RestoreWinUpdCtrlValue(regListXML, reg, isDWORD);
            }
        }

        /// <summary>
        /// Windows更新_DeferReg復元
        /// </summary>
        /// <param name="regListXML">レジストリリスト退避XML</param>
        /// <param name="registryList">Operating制御制御環境設定レジストリリスト</param>
        /// <param name="keyId">キーID</param>
        /// <param name="isDWORD">データはDWORDか</param>
        public static void RestoreWinUpdCtrlRegistoryWithDel(XmlConfigFile regListXML, IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> registryList, string keyId, bool isDWORD)
        {
            // Same as RestoreWinUpdCtrlRegistory, but it also removes the key's backup entry. The
            // removal happens whether or not the restore succeeded.
            if (registryList.ContainsKey(keyId))
            {
                BzMPDicWinUpdCtrlRegistryKey reg = registryList[keyId];

                RestoreWinUpdCtrlValue(regListXML, reg, isDWORD);
                DeleteWinUpdCtrlRegistryBackup(keyId);
            }
        }

        /// <summary>
        /// ポリシー辞書に登録されている指定したキーのレジストリに保存した値をリストアする。
        /// </summary>
        /// <param name="regListXML">保存したレジストリのXML</param>
        /// <param name="reg">Operating制御制御環境設定レジストリ情報</param>
        /// <param name="isDWORD">データはDWORDか</param>
        public static bool RestoreWinUpdCtrlValue(XmlConfigFile regListXML, BzMPDicWinUpdCtrlRegistryKey reg, bool isDWORD)
        {
            // Finds the Info element for the key in the backup file. IsExistKey TRUE writes
            // RestoreVal back, as a parsed DWORD or as a string. Any other value deletes the
            // registry value. Example: RestoreVal "" with IsExistKey FALSE deletes it. A missing
            // entry is only logged. Failures return false.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isRet = true;
            try
            {
                if (!string.IsNullOrEmpty(regListXML.GetNodeValue("/Registry/ChangeList/Info[@KeyId='{0}']/@KeyId", reg.KeyId)))
                {
                    if (regListXML.GetNodeValue("/Registry/ChangeList/Info[@KeyId='{0}']/@IsExistKey", reg.KeyId).Equals("TRUE"))
                    {
                        string restoreVal = regListXML.GetNodeValue("/Registry/ChangeList/Info[@KeyId='{0}']/@RestoreVal", reg.KeyId);
                        try
                        {
                            NcLogger.Information(mthodBase, "RestoreWinUpdCtrlValue() Registory Restore RegistryKey = [{0}] Value = [{2}]", reg.RegistryKey, reg.ValueName, restoreVal);
                            if (isDWORD)
                            {
                                AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, uint.Parse(restoreVal), OsInformation.Is64BitOS());
                            }
                            else
                            {
                                AgentManager.SetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, restoreVal, OsInformation.Is64BitOS());
                            }

                        }
                        catch (Exception e)
                        {
                            NcLogger.Error(mthodBase, "RestoreWinUpdCtrlValue() Registory update failed. KeyId = [{0}]", reg.ValueName);
                            throw e;
                        }
                    }
                    else
                    {
                        try
                        {
                            NcLogger.Information(mthodBase, "RestoreWinUpdCtrlValue() Registory Delete RegistryKey = [{0}] ValueName = [{1}]", reg.RegistryKey, reg.ValueName);
                            AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
                        }
                        catch (Exception e)
                        {
                            NcLogger.Error(mthodBase, "RestoreWinUpdCtrlValue() Registory delete failed. KeyId = [{0}]", reg.ValueName);
                            throw e;
                        }
                    }
                }
                else
                {
                    //バックアップ情報がないよ。
                    NcLogger.Error(mthodBase, "RestoreWinUpdCtrlValue() Registory Data Nothing. KeyId = [{0}]", reg.KeyId);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "RestoreWinUpdCtrlValue() 適用制御指示 関連レジストリの対象レジストリのリストア処理で例外が発生。内容：{0}", e.Message);
                isRet = false;
            }
            return isRet;
        }

        /// <summary>
        /// 適用制御自動延期の対象か判定する処理
        /// </summary>
        /// <returns>true 対象 false 対象外</returns>
        public static bool IsAutoChangeWinUpdCtrlTarget(string myOsVersion, out string dicMaxOsVersion)
        {
            // True only when SetFunctionRenewalProgramApplyFlag is 1 and the deferral-off marker
            // exists. In addition, either TargetReleaseVersion is 0 and this version is at least
            // the highest version in the policy, or it is 1 and this version equals
            // TargetReleaseVersionInfo. It also returns that highest version.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            bool isTarget = false;
            dicMaxOsVersion = "";
            try
            {
                //Windows機能更新延期終了の 対象か取得
                NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() 機能更新プログラムの適用自動延期の対象か判定");
                // 前回までの機能更新値取得
                int agentEnable = GetAgentWinUpdCtrlRegValue(PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_FLG);
                bool disableDeferFeatureUpdates = false;
                try
                {
                    disableDeferFeatureUpdates = RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE);
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() Registory get failed. ValueName={0}", PRD_REG_SET_IS_DEFER_FEATURE_UPDATES_NONE);
                    return false;
                }
                // ポリシー辞書よりOSバージョンに対応するレジストリ情報取得
                IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> dicWinUpdCtrlRegList = GetDicWinUpdCtrlRegistry(myOsVersion);

                uint targetReleaseVersion = 0;
                // 適用を延期する設定値を取得
                if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION))
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_TARGET_RELEASE_VERSION];
                    if (!(AgentManager.GetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, out targetReleaseVersion, OsInformation.Is64BitOS())))
                    {
                        NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() Failed to get the registry key:{0}.", WIN_REG_TARGET_RELEASE_VERSION);
                    }
                }

                string targetReleaseVersionInfo = string.Empty;
                // 制御対象バージョンを取得
                if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_TARGET_RELEASE_VERSION_INFO))
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_TARGET_RELEASE_VERSION_INFO];
                    if (!(AgentManager.GetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, out targetReleaseVersionInfo, OsInformation.Is64BitOS())))
                    {
                        NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() Failed to get the registry key:{0}.", WIN_REG_TARGET_RELEASE_VERSION_INFO);
                    }
                }

                // The highest version is found by string comparison, starting from "0", not by
                // numeric value. Example: "9" ranks above "10".
                string maxOsVersion = "0";
                // 対象OSの最大バージョンを取得
                foreach (BzMPDicOSInfoWin10BuildNo osInfomation in BzManagePolicyDic.GetDicOSInfoWin10BuildNo())
                {
                    if (!string.IsNullOrEmpty(osInfomation.DisplayVersion))
                    {
                        if (osInfomation.DisplayVersion.CompareTo(maxOsVersion) > 0)
                        {
                            maxOsVersion = osInfomation.DisplayVersion;
                        }
                    }
                    else
                    {
                        if (osInfomation.OsVersion.CompareTo(maxOsVersion) > 0)
                        {
                            maxOsVersion = osInfomation.OsVersion;
                        }
                    }
                }

                NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() SetFunctionRenewalProgramApplyFlag = [{0}]", agentEnable);
                NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() IsDeferFeatureUpdatesNone = [{0}]", disableDeferFeatureUpdates);
                NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() TargetReleaseVersion = [{0}]", targetReleaseVersion);
                NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() TargetReleaseVersionInfo = [{0}]", targetReleaseVersionInfo);
                NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() maxOsVersion = [{0}]", maxOsVersion);

                // 機能更新プログラムの適用を延期する＝無効 or Windows機能更新プログラムが対象OSバージョンのサポート期間内か判定
                // ＆SEFINITIONRENEWALPROGRAMAPPLYFLGが有効であるか判定
                if (((targetReleaseVersion == TARGET_RELEASE_VERSION_DISABLE && agentEnable == 1) && disableDeferFeatureUpdates && myOsVersion.CompareTo(maxOsVersion) >= 0) ||
                   ((targetReleaseVersion == TARGET_RELEASE_VERSION_ENABLE && agentEnable == 1) && disableDeferFeatureUpdates && myOsVersion.Equals(targetReleaseVersionInfo)))
                {
                    isTarget = true;
                }
                // Assigned only when no exception happened. Otherwise the caller receives "".
                dicMaxOsVersion = maxOsVersion.ToString();
            }
            catch (Exception)
            {
                NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() Latest os version get failed");
            }
            finally
            {
                NcLogger.Information(mthodBase, "IsAutoChangeWinUpdCtrlTarget() result = [{0}]", isTarget);
            }
            return isTarget;
        }

        /// <summary>
        /// Windows機能更新プログラム適用制御指示状態取得メソッド
        /// </summary>
        /// <returns>updateIndicationStatus Windows機能更新プログラム適用制御指示状態</returns>
        public static string GetDecideUpdateIndicationStatus()
        {
            // Derives the feature status from DeferFeatureUpdates as text: "1" gives "3", "0"
            // gives "4", and anything else on a target gives "". A non-target OS or client gives "
            // ". An empty version simply fails the target check.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string updateIndicationStatus = "";
            string myOsVersion = GetWin10OsVersion();
            string myOsCode = BzEnvironment.GetCurrentOsCode();
            string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();

            // 対象OSか＆対象クライアントか判定
            if (IsWinUpdCtrlTargetOs(myOsVersion, myOsCode, myEditionMMS) && IsWinUpdCtrlTargetClient())
            {
                string regValue = "";
                IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> dicWinUpdCtrlRegList = GetDicWinUpdCtrlRegistry(myOsVersion);
                if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES))
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DEFER_FEATURE_UPDATES];
                    RegistryUtil.GetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, out regValue, OsInformation.Is64BitOS());
                }
                if (!string.IsNullOrEmpty(regValue) && regValue.Equals("1"))
                {
                    updateIndicationStatus = COMP_DEFER;
                }
                else if (!string.IsNullOrEmpty(regValue) && regValue.Equals("0"))
                {
                    updateIndicationStatus = COMP_NOT_DEFER;
                }
            }
            else
            {
                // 処理対象外
                updateIndicationStatus = IRREGULAR;
            }
            NcLogger.Information(mthodBase, "GetDecideUpdateIndicationStatus() updateIndicationStatus(機能更新プログラム適用制御指示状態) = [{0}]", updateIndicationStatus);
            return updateIndicationStatus;
        }

        /// <summary>
        /// Windows機能更新プログラム適用制御指示状態取得メソッド
        /// </summary>
        /// <returns>updateIndicationStatus Windows機能更新プログラム適用制御指示状態</returns>
        public static string GetUpdateIndicationStatus()
        {
            // Returns the stored status, or "" when it is missing or cannot be read.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string updateIndicationStatus = "";
            try
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_UPDATE_INDICATION_STATUS))
                {
                    updateIndicationStatus = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_UPDATE_INDICATION_STATUS);
                }
            }
            catch
            {
                NcLogger.Information(mthodBase, "GetUpdateIndicationStatus() Registory get failed. registory = [{0}]", PRD_REG_SET_UPDATE_INDICATION_STATUS);
            }
            NcLogger.Information(mthodBase, "GetUpdateIndicationStatus() updateIndicationStatus(機能更新プログラム適用制御指示状態) = [{0}]", updateIndicationStatus);
            return updateIndicationStatus;
        }

        /// <summary>
        /// Windows機能更新プログラム適用延期日数取得メソッド
        /// </summary>
        /// <returns>updateIndicationPostponeDays Windows機能更新プログラム適用延期日数</returns>
        public static string GetUpdateIndicationPostponeDays()
        {
            // Returns the current period in days as a decimal string. It returns "" when the
            // version, the dictionary entry or the value is not available.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string updateIndicationPostponeDays = "";
            string myOsVersion = GetWin10OsVersion();
            if (string.IsNullOrEmpty(myOsVersion))
            {
                NcLogger.Information(mthodBase, "GetUpdateIndicationPostponeDays() CilentOs Version is not found. OsVersion = [{0}]", myOsVersion);
                return updateIndicationPostponeDays;
            }
            IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> dicWinUpdCtrlRegList = GetDicWinUpdCtrlRegistry(myOsVersion);
            if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS))
            {
                NcLogger.Information(mthodBase, "GetUpdateIndicationPostponeDays() Get DeferFeatureUpdatesPeriodInDays ");
                BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS];
                try
                {
                    uint value;
                    if (AgentManager.GetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, out value, OsInformation.Is64BitOS()))
                    {
                        updateIndicationPostponeDays = value.ToString();
                    }
                }
                catch (Exception)
                {
                    NcLogger.Information(mthodBase, "GetUpdateIndicationPostponeDays() Failed to get the Registory. KeyId={0}", WIN_REG_DEFER_FEATURE_UPDATES_PERIOD_IN_DAYS);
                }
            }
            NcLogger.Information(mthodBase, "GetUpdateIndicationPostponeDays() updateIndicationPostponeDays(機能更新プログラム適用延期日数) = [{0}]", updateIndicationPostponeDays);
            return updateIndicationPostponeDays;
        }

        /// <summary>
        /// Windows品質更新プログラム適用制御指示状態取得メソッド
        /// </summary>
        /// <returns>qualityUpdateIndicationStatus Windows品質更新プログラム適用制御指示状態</returns>
        public static string GetDecideQualityUpdateIndicationStatus()
        {
            // Quality version of GetDecideUpdateIndicationStatus, reading DeferQualityUpdates: "1"
            // gives "3", "0" gives "4", other values give "", and a non-target gives " ".
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string qualityUpdateIndicationStatus = "";
            string myOsVersion = GetWin10OsVersion();
            string myOsCode = BzEnvironment.GetCurrentOsCode();
            string myEditionMMS = BzEnvironment.GetCheckFormatOsCode();

            // 対象OSか＆対象クライアントか判定
            if (IsWinUpdCtrlTargetOs(myOsVersion, myOsCode, myEditionMMS) && IsWinUpdCtrlTargetClient())
            {
                string regValue = "";
                IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> dicWinUpdCtrlRegList = GetDicWinUpdCtrlRegistry(myOsVersion);
                if (dicWinUpdCtrlRegList.ContainsKey(WIN_REG_DEFER_QUALITY_UPDATES))
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = dicWinUpdCtrlRegList[WIN_REG_DEFER_QUALITY_UPDATES];
                    RegistryUtil.GetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, out regValue, OsInformation.Is64BitOS());
                }
                if (!string.IsNullOrEmpty(regValue) && regValue.Equals("1"))
                {
                    qualityUpdateIndicationStatus = QU_COMP_DEFER;
                }
                else if (!string.IsNullOrEmpty(regValue) && regValue.Equals("0"))
                {
                    qualityUpdateIndicationStatus = QU_COMP_NOT_DEFER;
                }
            }
            else
            {
                // 処理対象外
                qualityUpdateIndicationStatus = QU_IRREGULAR;
            }
            NcLogger.Information(mthodBase, "GetDecideQualityUpdateIndicationStatus() qualityUpdateIndicationStatus(品質更新プログラム適用制御指示状態) = [{0}]", qualityUpdateIndicationStatus);
            return qualityUpdateIndicationStatus;
        }

        /// <summary>
        /// Windows品質更新プログラム適用制御指示状態取得メソッド
        /// </summary>
        /// <returns>updateIndicationStatus 品質更新プログラム適用制御指示状態</returns>
        public static string GetQualityUpdateIndicationStatus()
        {
            // Returns the stored quality status, or "" when it is missing or cannot be read.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string qualityUpdateIndicationStatus = "";
            try
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_QUALITY_UPDATE_INDICATION_STATUS))
                {
                    qualityUpdateIndicationStatus = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_QUALITY_UPDATE_INDICATION_STATUS);
                }
            }
            catch
            {
                NcLogger.Information(mthodBase, "GetQualityUpdateIndicationStatus() Registory get failed. registory = [{0}]", PRD_REG_SET_QUALITY_UPDATE_INDICATION_STATUS);
            }
            NcLogger.Information(mthodBase, "GetQualityUpdateIndicationStatus() qualityUpdateIndicationStatus(品質更新プログラム適用制御指示状態) = [{0}]", qualityUpdateIndicationStatus);
            return qualityUpdateIndicationStatus;
        }

        /// <summary>
        /// Windows更新プログラム適用指示状態取得メソッド
        /// </summary>
        /// <returns>forceUpdateIndicationStatus 更新プログラム適用指示状態</returns>
        public static int GetForceUpdateIndicationStatus()
        {
            // Returns 0 when the value is missing or cannot be read.
            // PostRebootForceWinUpdCtrlProcess takes 0 to mean no forced update is waiting.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            int forceUpdateIndicationStatus = 0;
            try
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS))
                {
                    forceUpdateIndicationStatus = (int)RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);
                    NcLogger.Information(mthodBase, "GetForceUpdateIndicationStatus() forceUpdateIndicationStatus(更新プログラム適用指示状態) = [{0}]", forceUpdateIndicationStatus);
                }
                else
                {
                    NcLogger.Information(mthodBase, "GetForceUpdateIndicationStatus() forceUpdateIndicationStatus(更新プログラム適用指示状態) does not exists.");
                }
            }
            catch
            {
                NcLogger.Information(mthodBase, "GetForceUpdateIndicationStatus() Registory get failed. registory = [{0}]", PRD_REG_SET_FORCE_UPDATE_INDICATION_STATUS);
            }
            return forceUpdateIndicationStatus;
        }

        /// <summary>
        /// Windows更新プログラム適用エラーコード取得メソッド
        /// </summary>
        /// <returns>forceUpdateErrorCode 更新プログラム適用エラーコード</returns>
        public static string GetForceUpdateErrorCode()
        {
            // Returns "" when the error code is missing or cannot be read.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string forceUpdateErrorCode = "";
            try
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_ERROR_CODE))
                {
                    forceUpdateErrorCode = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_ERROR_CODE);
                }
            }
            catch
            {
                NcLogger.Information(mthodBase, "GetForceUpdateErrorCode() Registory get failed. registory = [{0}]", PRD_REG_SET_FORCE_UPDATE_ERROR_CODE);
            }
            NcLogger.Information(mthodBase, "GetForceUpdateErrorCode() forceUpdateErrorCode(更新プログラム適用エラーコード) = [{0}]", forceUpdateErrorCode);
            return forceUpdateErrorCode;
        }

        /// <summary>
        /// Windows更新プログラム適用詳細エラーコード取得メソッド
        /// </summary>
        /// <returns>forceUpdateDetailErrorCode 更新プログラム適用詳細エラーコード</returns>
        public static string GetForceUpdateDetailErrorCode()
        {
            // Returns "" when the detail code is missing or cannot be read.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string forceUpdateDetailErrorCode = "";
            try
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_DETAIL_ERROR_CODE))
                {
                    forceUpdateDetailErrorCode = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_DETAIL_ERROR_CODE);
                }
            }
            catch
            {
                NcLogger.Information(mthodBase, "GetForceUpdateDetailErrorCode() Registory get failed. registory = [{0}]", PRD_REG_SET_FORCE_UPDATE_DETAIL_ERROR_CODE);
            }
            NcLogger.Information(mthodBase, "GetForceUpdateDetailErrorCode() forceUpdateDetailErrorCode(更新プログラム適用詳細エラーコード) = [{0}]", forceUpdateDetailErrorCode);
            return forceUpdateDetailErrorCode;
        }

        /// <summary>
        /// Windows更新プログラム適用スキップ情報取得メソッド
        /// </summary>
        /// <returns>skipForceUpdate 更新プログラム適用スキップ情報</returns>
        public static string GetSkipForceUpdate()
        {
            // Returns "" when no skip information is stored.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            string skipForceUpdate = "";
            try
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SKIP_FORCE_UPDATE))
                {
                    skipForceUpdate = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SKIP_FORCE_UPDATE);
                }
            }
            catch
            {
                NcLogger.Information(mthodBase, "GetSkipForceUpdate() Registory get failed. registory = [{0}]", PRD_REG_SKIP_FORCE_UPDATE);
            }
            NcLogger.Information(mthodBase, "GetSkipForceUpdate() skipForceUpdate(更新プログラム適用スキップ情報) = [{0}]", skipForceUpdate);
            return skipForceUpdate;
        }

        /// <summary>
        /// Windows10更新支援機能適用プロセス戻り値取得メソッド
        /// </summary>
        /// <returns>forceUpdateReturnCode 更新プログラム適用プロセスの戻り値</returns>
        public static bool GetForceUpdateReturnCode(out string forceUpdateReturnCode)
        {
            // True only when the value exists and was read. A missing value or a read failure
            // returns false with the out value "".
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            forceUpdateReturnCode = string.Empty;
            try
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_RETURN_CODE))
                {
                    forceUpdateReturnCode = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, PRD_REG_SET_FORCE_UPDATE_RETURN_CODE);
                    NcLogger.Information(mthodBase, "GetForceUpdateIndicationStatus() forceUpdateReturnCode(更新プログラム適用プロセスの戻り値) = [{0}]", forceUpdateReturnCode);
                    return true;
                }
                else
                {
                    NcLogger.Information(mthodBase, "GetForceUpdateIndicationStatus() forceUpdateReturnCode(更新プログラム適用プロセスの戻り値) does not exists.");
                    return false;
                }
            }
            catch
            {
                NcLogger.Information(mthodBase, "GetForceUpdateIndicationStatus() Registory get failed. registory = [{0}]", PRD_REG_SET_FORCE_UPDATE_RETURN_CODE);
                return false;
            }
        }

        /// <summary>
        /// 情報収集処理＆適用制御指示レジストリより値取得処理
        /// </summary>
        /// <param name="valueName">ValueName</param>
        /// <returns>取得した値</returns>
        public static int GetAgentWinUpdCtrlRegValue(string valueName)
        {
            // Returns -1 when the value cannot be read. The DWORD is cast to int, so a stored
            // 0xFFFFFFFF also comes back as -1.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            int reVal = -1;
            try
            {
                reVal = (int)RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, valueName);
            }
            catch (NcRegistryKeyNotFoundException)
            {
                NcLogger.Information(mthodBase, "GetAgentRegistoryValue() {0}レジストリキーが存在しません。", valueName);
            }
            catch (NcRegistryNameNotFoundException)
            {
                NcLogger.Information(mthodBase, "GetAgentRegistoryValue() {0}レジストリ値名が存在しません。", valueName);
            }
            catch (Exception e)
            {
                NcLogger.Error(mthodBase, "GetAgentRegistoryValue() 処理中の予期せぬ問題が発生しました。e = {0}", e.ToString());
            }
            return reVal;
        }

        /// <summary>
        /// 値がポリシー辞書に同じキーIdとして登録されていないならバックアップして適用。
        /// </summary>
        /// <param name="xmlFilePath">保存するXMLファイルパス</param>
        /// <param name="reg">制御ポリシーレジストリ情報</param>
        public static void StoreRegistoryDataNotExist(string xmlFilePath, BzMPDicWinUpdCtrlRegistryKey reg)
        {
            // Backs up a value at most once per KeyId. Once an Info entry exists it is never
            // replaced, so it always holds the state from before the agent's first change. A
            // failure is logged and rethrown, which stops the caller's write.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            try
            {
                XmlConfigFile regListXML = new XmlConfigFile(xmlFilePath);
                if (string.IsNullOrEmpty(regListXML.GetNodeValue("/Registry/ChangeList/Info[@KeyId='{0}']/@KeyId", reg.KeyId)))
                {
                    AddStoreData(xmlFilePath, reg);
                }
            }
            catch (Exception e)
            {
                NcLogger.Information(mthodBase, "StoreRegistoryDataNotExist() Registory backup failed. {0} KeyId = [{1}]", "/Registry/ChangeList/Info", reg.KeyId);
                throw e;
            }
        }

        /// <summary>
        /// 退避データの追加
        /// </summary>
        /// <param name="xmlFilePath">保存するXMLファイルパス</param>
        /// <param name="reg">制御ポリシーレジストリ情報</param>
        public static void AddStoreData(string xmlFilePath, BzMPDicWinUpdCtrlRegistryKey reg)
        {
            // Adds one Info element to the first ChangeList element and saves the file. Example of
            // a value that did not exist: <Info KeyId="DODownloadMode" RestoreVal=""
            // IsExistKey="FALSE"/>. The restore methods read IsExistKey and RestoreVal from this
            // element.
            XmlDocument reglist = new XmlDocument();
            reglist.Load(xmlFilePath);
            XmlElement data = (XmlElement)reglist.DocumentElement.GetElementsByTagName("ChangeList").Item(0);

            string backUpValue = "";
            string isExist = "FALSE";

            if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName))
            {
                RegistryUtil.GetRegString(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, out backUpValue, OsInformation.Is64BitOS());
                isExist = "TRUE";
            }

            XmlElement info = reglist.CreateElement("Info");
            info.SetAttribute("KeyId", reg.KeyId);
            info.SetAttribute("RestoreVal", backUpValue);
            info.SetAttribute("IsExistKey", isExist);
            data.AppendChild(info);
            reglist.Save(xmlFilePath);
        }

        /// <summary>
        /// ポリシー辞書からwin10OsVersionに対応するWindows10更新プログラム制御指示レジストリリストを取得する。
        /// </summary>
        /// <param name="win10OsVersion">Windows10更新支援機能対象OSバージョン</param>
        /// <returns>Windows10更新プログラム制御 適用制御指示レジストリリスト</returns>
        public static IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> GetDicWinUpdCtrlRegistry(string win10OsVersion)
        {
            // Builds a dictionary from the policy entries for a version, keyed by KeyId. An
            // unknown or empty version, or a lookup failure, gives an empty dictionary. A
            // duplicate KeyId makes Add throw, and the entries added before it are returned.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();

            IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> dic = new Dictionary<string, BzMPDicWinUpdCtrlRegistryKey>();

            try
            {
                foreach (BzMPDicWinUpdCtrlRegistryKey reg in BzManagePolicyDic.GetDicWinUpdCtrlRegistryKey(win10OsVersion))
                {
                    dic.Add(reg.KeyId, reg);
                }
            }
            catch (Exception)
            {
                NcLogger.Information(mthodBase, "GetDicWinUpdCtrlRegistry() WindowsUpdateControlRegistryKey is not found. Win10OsVersion = [{0}]", win10OsVersion);
            }
            return dic;
        }

        /// <summary>
        /// WinUpdCtrl関連のバックアップレジストリリストを取得する。
        /// </summary>
        /// <returns>WinUpdCtrl関連のバックアップレジストリリスト</returns>
        public static IDictionary<string, XmlElement> GetWinUpdCtrlRegistryBackups()
        {
            // Maps each backed-up KeyId to its Info element. It has no try/catch, so a policy read
            // failure, a load failure or a duplicate KeyId throws to the caller. A missing file
            // gives an empty dictionary.
            IDictionary<string, XmlElement> reglist = new Dictionary<string, XmlElement>();

            string backupPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
            string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupPath);

            if (FileUtil.ExistFile(path))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(path);
                foreach (XmlElement info in xmlDoc.DocumentElement.GetElementsByTagName("Info"))
                {
                    string keyid = info.GetAttribute("KeyId");
                    reglist.Add(keyid, info);
                }
            }

            return reglist;
        }

        /// <summary>
        ///指定したKeyIDのバックアップレジストリリストを削除する。
        /// </summary>
        /// <param name="targetKeyId">キーID</param>
        /// <returns></returns>
        public static IDictionary<string, XmlElement> DeleteWinUpdCtrlRegistryBackup(string targetKeyId)
        {
            // Removes the Info elements with the given KeyId and saves the file, so a later
            // StoreRegistoryDataNotExist backs the value up again. It always returns a new empty
            // dictionary.
            IDictionary<string, XmlElement> reglist = new Dictionary<string, XmlElement>();

            string backupPath = NcPolicy.GetValue(BACKUP_WINUPDREG_PATH);
            string path = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Env", backupPath);

            if (FileUtil.ExistFile(path))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(path);
                XmlNodeList keyList = xmlDoc.DocumentElement.GetElementsByTagName("Info");
                for (int i = 0; i < keyList.Count; ++i)
                {
                    if (((XmlElement)keyList.Item(i)).GetAttribute("KeyId").Equals(targetKeyId))
                    {
                        keyList.Item(i).ParentNode.RemoveChild(keyList.Item(i));
                    }
                }
                xmlDoc.Save(path);
            }

            return reglist;
        }

        /// <summary>
        /// Windows更新復元
        /// </summary>
        /// <param name="elem">レジストリ情報退避したXML値</param>
        /// <param name="reg">Operating制御制御環境設定レジストリ情報</param>
        public static void RestoreWinUpdCtrlReg(XmlElement elem, BzMPDicWinUpdCtrlRegistryKey reg)
        {
            // Restores one DWORD from a backup element passed in by RegistWinUpdCtrlResieveData.
            // Exceptions are not caught here, and that caller turns them into false.
            string isExist = elem.GetAttribute("IsExistKey");
            // RestoreVal is parsed as uint only when IsExistKey is TRUE; a value that did not
            // exist before is backed up with an empty RestoreVal and is deleted.
            string restoreVal = elem.GetAttribute("RestoreVal");
            if (isExist.Equals("TRUE"))
            {
                AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, uint.Parse(restoreVal), OsInformation.Is64BitOS());
            }
            else
            {
                AgentManager.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, OsInformation.Is64BitOS());
            }
        }

        /// <summary>
        /// WU制御環境設定レジストリ設定処理
        /// </summary>
        /// <param name="keyId">対象キーID</param>
        /// <param name="val">設定値</param>
        /// <param name="registryList">制御ポリシーの対象レジストリ情報</param>
        /// <param name="restoreList">制御ポリシーの退避情報XML</param>
        /// <param name="xmlFilePath">制御ポリシーの退避情報XMLパス</param>
        /// <returns>true:処理継続 false:処理中断</returns>
        public static bool RegistWinUpdCtrlResieveData(
                      string keyId,
                      string val,
                      IDictionary<string, BzMPDicWinUpdCtrlRegistryKey> registryList,
                      IDictionary<string, XmlElement> restoreList,
                      string xmlFilePath)
        {
            // Example: val "100" backs up, then writes DWORD 100. val "" with a backup restores it
            // and removes the entry. val "" without a backup does nothing. A KeyId missing for
            // this version returns true. val "abc" returns false, and the backup is already made
            // by then.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            try
            {
                if (registryList.ContainsKey(keyId))
                {
                    BzMPDicWinUpdCtrlRegistryKey reg = registryList[keyId];

                    if (!string.IsNullOrEmpty(val))
                    {
                        StoreRegistoryDataNotExist(xmlFilePath, reg);
                        NcLogger.Information(mthodBase, "RegistWinUpdCtrlResieveData() Registory update RegistryKey = [{0}] ValueName = [{1}]", reg.RegistryKey, val);
                        AgentManager.SetRegDword(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName, uint.Parse(val), OsInformation.Is64BitOS());
                    }
                    else if (restoreList.ContainsKey(keyId))
                    {
                        RestoreWinUpdCtrlReg(restoreList[keyId], reg);
                        DeleteWinUpdCtrlRegistryBackup(keyId);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 認証キー/制御ポリシーレジストリから制御ポリシー情報リストを取得する
        /// </summary>
        public static IDictionary<string, string> GetProdactRegistory()
        {
            // Returns all eleven setting keys. The four flags are read as DWORDs and turned into
            // decimal strings, the rest are read as strings. A value that cannot be read is stored
            // as "", so callers can index every key without checking.
            IDictionary<string, string> settigRegistry = new Dictionary<string, string>();
            string[] dwordArray = new string[] {
                PRD_REG_SET_WSUS_CTRL_MAC_ENABLE_FLG,
                PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_FLG,
                PRD_REG_SET_DELIVALY_OPT_SET_FLG,
                PRD_REG_SET_OTH_PC_DOWN_ENABLE_FLG,
            };
            foreach (string rp in dwordArray)
            {
                try
                {
                    string s = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, rp).ToString();
                    settigRegistry.Add(rp, s);
                }
                catch (Exception)
                {
                    settigRegistry.Add(rp, "");
                }
            }
            string[] strArray = new string[] {
                PRD_REG_SET_FNC_RENEWAL_PRG_APPLY_POSTPONE_DAYS,
                PRD_REG_SET_DO_RESTRICT_PEER_SELECTION_BY,
                PRD_REG_SET_DO_MAXUPLOAD_BANDWIDTH,
                PRD_REG_SET_DO_PER_MAX_BACK_BANDWIDTH,
                PRD_REG_SET_DO_PER_MAX_FORE_BANDWIDTH,
                PRD_REG_SET_DO_MONTHLY_UPLOAD_DATA_CAP,
                PRD_REG_SET_FEATURE_UPDATE_TARGET_VERSION_INFO,
            };
            foreach (string rp in strArray)
            {
                try
                {
                    string s = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, rp);
                    settigRegistry.Add(rp, s);
                }
                catch (Exception)
                {
                    settigRegistry.Add(rp, "");
                }
            }
            return settigRegistry;
        }

        /// <summary>
        /// WUAExecFlgを作成する。
        /// </summary>
        public static void CreateWUAExecFlg()
        {
        }

        /// <summary>
        /// WUAExecFlgを削除する。
        /// </summary>
        public static void DeleteWUAExecFlg()
        {
            // Deletes the WUAExecFlg file if it is there. A file error is logged and rethrown. In
            // PostRebootForceWinUpdCtrlProcess the restore's catch handles it.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mthodBase, "DeleteWUAExecFlg() Start.");

            // 空ファイルの削除
            string filePath;
            if (ExistsWUAExecFlg(out filePath))
            {
                NcLogger.Information(mthodBase, "DeleteWUAExecFlg() Delete the WUAExecFlag because it already exists.");

                try
                {
                    FileUtil.DeleteFile(filePath);
                }
                catch (NcFileOperationException e)
                {
                    NcLogger.Error(mthodBase, "DeleteWUAExecFlg() Failed to delete the file. Error message:{0}", e.Message);
                    throw e;
                }
            }
        }

        /// <summary>
        /// WUAExecFlgが存在するか判定する。
        /// </summary>
        /// <returns>true:WUAExecFlgが存在 false:WUAExecFlgが存在しない</returns>
        public static bool ExistsWUAExecFlg(out string flagFilePath)
        {
            // The flag file sits in the WUApply work folder. flagFilePath is set even when the
            // file does not exist, so callers can use it either way.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mthodBase, "ExistsWUAExecFlg() Start.");
            bool ret = false;

            // 空ファイルの判定(WUAExecFlg)の判定
            string dirPath = GetBzAgWuApplyWorkPath();

            flagFilePath = FileUtil.JoinPathName(dirPath, @"\WUAExecFlg");
            if (FileUtil.ExistFile(flagFilePath))
            {
                NcLogger.Information(mthodBase, "ExistsWUAExecFlg() WUAExecFlag already exists. path: {0}", flagFilePath);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// XML結果ファイルが存在するか確認する。
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <returns>true:XML結果ファイルが存在 false:XML結果ファイルが存在しない</returns>
        public static bool ExistsBzAgWinUpdateApplyResultXML(out string xmlFilePath)
        {
            // Checks for BzAgWinUpdateApplyResult.xml in the WUApply work folder. The out path is
            // set even when the file is missing.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            NcLogger.Information(mthodBase, "ExistsBzAgWinUpdateApplyResultXML() Start.");
            bool ret = false;

            string dirPath = GetBzAgWuApplyWorkPath();

            xmlFilePath = FileUtil.JoinPathName(dirPath, "\\BzAgWinUpdateApplyResult.xml");
            if (FileUtil.ExistFile(xmlFilePath))
            {
                NcLogger.Information(mthodBase, "ExistsBzAgWinUpdateApplyResultXML() BzAgWinUpdateApplyResult.xml already exists. path: {0}", xmlFilePath);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// XML結果ファイルの退避をする
        /// </summary>
        public static bool BackupBzAgWinUpdateApplyResultXML()
        {
            // Moves the result file from WUApply to WUApplyBak, creating the folder and replacing
            // an older copy. It returns true when there is no file to move. Only
            // NcFileOperationException is caught, and it returns false.
            MethodBase mthodBase = MethodBase.GetCurrentMethod();
            // true:成功 false:失敗
            bool ret = true;

            string dirPath = GetBzAgWuApplyWorkPath();
            string dirBackupPath = GetBzAgWuApplyBackupPath();
            string xmlPath = FileUtil.JoinPathName(dirPath, "\\BzAgWinUpdateApplyResult.xml");
            string xmlBackupPath = FileUtil.JoinPathName(dirBackupPath, "\\BzAgWinUpdateApplyResult.xml");
            if (FileUtil.ExistFile(xmlPath))
            {
                NcLogger.Information(mthodBase, "BackupBzAgWinUpdateApplyResultXML() Start.");

                // ディレクトリが存在しない場合は作成する
                if (!FileUtil.ExistDirectory(dirBackupPath))
                {
                    try
                    {
                        FileUtil.CreateDirectory(dirBackupPath);
                        NcLogger.Information(mthodBase, "BackupBzAgWinUpdateApplyResultXML() Create directory. backupdir:{0}", dirBackupPath);
                    }
                    catch (NcFileOperationException e)
                    {
                        ret = false;
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "BackupBzAgWinUpdateApplyResultXML() Failed to create directory. error message：{0}, backupdir:{1}", e.Message, dirBackupPath);
                        return ret;
                    }
                }

                // ファイルがすでにあれば削除
                if (FileUtil.ExistFile(xmlBackupPath))
                {
                    try
                    {
                        FileUtil.DeleteFile(xmlBackupPath);
                        NcLogger.Information(mthodBase, "BackupBzAgWinUpdateApplyResultXML() delete file because that is already exists.");
                    }
                    catch (NcFileOperationException e)
                    {
                        ret = false;
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "BackupBzAgWinUpdateApplyResultXML() Failed to delete file. error message：{0}, distPath:{1}", e.Message, xmlBackupPath);
                        return ret;
                    }
                }

                try
                {
                    FileUtil.MoveFile(xmlPath, xmlBackupPath);
                    NcLogger.Information(mthodBase, "BackupBzAgWinUpdateApplyResultXML() move file. srcPath:{0}, distPath:{1}", xmlPath, xmlBackupPath);
                }
                catch (NcFileOperationException e)
                {
                    ret = false;
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "BackupBzAgWinUpdateApplyResultXML() Failed to move file. error message：{0}, srcPath:{1}, distPath:{2}", e.Message, xmlPath, xmlBackupPath);
                }
            }
            return ret;
        }

        /// <summary>
        /// BzAgWuApplyワークパスを作成する メソッド
        /// </summary>
        /// <returns>WUApplyワークパス</returns>
        public static string GetBzAgWuApplyWorkPath()
        {
            // The work folder is built from ProgramData, Pref and WUApply. The flag file, the
            // result file and PostRebootForceWinUpdCtrlProcess all use this same folder.
            NcLogger.Information(MethodBase.GetCurrentMethod(), "createUploadWorkPath Start.");

            string dirPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref");
            dirPath = FileUtil.JoinPathName(dirPath, @"\WUApply");

            return dirPath;
        }

        /// <summary>
        /// BzAgWuApply退避パスを作成する メソッド
        /// </summary>
        /// <returns>WUApply退避パス</returns>
        public static string GetBzAgWuApplyBackupPath()
        {
            // Same base path as the work folder but ending in WUApplyBak, where
            // BackupBzAgWinUpdateApplyResultXML moves the result file.
            NcLogger.Information(MethodBase.GetCurrentMethod(), "createUploadWorkPath Start.");

            string dirPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref");
            dirPath = FileUtil.JoinPathName(dirPath, @"\WUApplyBak");

            return dirPath;
        }
        #endregion

        #region プロセス戻り値
        /// <summary>
        /// Both exit code handlers check membership with Enum.IsDefined and replace any listed code
        /// with FAIL_UNKNOWN (-9). Adding a member here adds it to that mapping.
        /// </summary>
        public enum UNEXPECTED_RETURN_CODE : int
        {
            /// <summary>
            /// デバッグ終了によるプロセス強制終了(Visual Studioから起動した場合に発生)
            /// </summary>
            DBG_TERMINATE_PROCESS = 0x40010004,
        }
        #endregion

        /// <summary>
        /// 適用指示状態列挙型
        /// </summary>
        public enum SET_FORCE_UPDATE_INDICATION_STATUS : int
        {
            /// <summary>
            /// 適用指示状態 指示済み
            /// </summary>
            INDICATE = 0x01,

            /// <summary>
            /// ダウンロード中
            /// </summary>
            DOWNLOADING = 0x02,

            /// <summary>
            /// インストール中
            /// </summary>
            INSTALLING = 0x03,

            /// <summary>
            /// 更新プログラム適用完了(再起動が必要)
            /// </summary>
            INSTALLED_REBOOT_REQUIRED = 0x04,

            /// <summary>
            /// 更新プログラム適用完了(適用完了)
            /// </summary>
            APPLIED = 0x05,

            /// <summary>
            /// 更新プログラム適用完了(一部更新プログラムのみ適用)
            /// </summary>
            APPLIED_WITH_SKIP = 0x06,

            /// <summary>
            /// 更新プログラム適用失敗
            /// </summary>
            FAILED_APPLY = 0x07,
        }
    }
}
