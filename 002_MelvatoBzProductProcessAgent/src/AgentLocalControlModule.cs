/*
 * Receives local-control requests for process code 5000 and sends each one to a handler chosen by
 * its order code. Most handlers are static AgentManager methods, and this module returns their
 * NcResponse unchanged. CanRun logs the connecting partner and allows dispatch only while
 * AgentManager.IsRunning() is true. Dispatch then switches on req.OrderCode. The six
 * parameter-exchange orders carry a second action number, which private helpers switch on again to
 * reach a byte, int or char flag getter or setter. An unknown top-level code throws
 * NcRequestDataException, while an unknown nested action returns a failure response with -300.
 */
using System;
using Melvato.Net;
using Melvato.Common;
using Melvato.BzProduct.Common;
using System.Reflection;
using Melvato.Util;
using Melvato.BzProduct.Functional.ServerInterface.Auth;


namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェント ローカル操作モード受信モジュール</summary>
    public class AgentLocalControlModule : BzAgentAddonModule
    {

        /// <summary>エージェント ローカル操作モード受信モジュールの処理コード</summary>
        public const int ProcessCode = 5000;

        /// <summary>命令コードのリスト</summary>
        public enum OrderCode
        {
            /// <summary>接続プログラム登録・チェック</summary>
            MyNameIs = 5000,

            /// <summary>リブート実行</summary>
            Reboot = 10000,

            /// <summary>シャットダウン実行</summary>
            ShutDown = 10010,

            /// <summary>配布状態反映</summary>
            ForceRecovery = 20020,

            /// <summary>クライアントパラメータ取得</summary>
            GetClientEnv = 20030,

            /// <summary>クライアントパラメータ取得</summary>
            GetClientEnvDirect = 20040,

            /// <summary>ディスク容量情報の取得</summary>
            GetDiskSizeInfo = 20042,

            /// <summary>クライアントパラメータ設定</summary>
            SetClientEnv = 20050,

            /// <summary>クライアントパラメータ設定</summary>
            SetClientEnvDirect = 20060,

            /// <summary>SK間通信経路状態チェック</summary>
            CheckSkStatus = 20070,

            /// <summary>クライアント状態情報取得</summary>
            GetClientStatus = 20080,

            /// <summary>態デバイス状態取得</summary>
            GetEnableDriverErrorIconFlag = 20081,

            /// <summary>修復設定</summary>
            ChangeRepairMode = 20090,

            /// <summary>修復設定[CHMODE]</summary>
            ChangeRepairMode_CHMODE = 20095,

            /// <summary>環境切替点</summary>
            ChangeBootEnv = 20150,

            /// <summary>簡易起動告知</summary>
            ReserveBootSimpleEnvDlg = 20155,

            /// <summary>OS起動切换</summary>
            ChangeOS = 20160,

            /// <summary>
            /// Dispatch sends this code to AgentManager.IsMBDefaultBootOS() without reading request
            /// data. Its number places it among the 30000-range execution codes, though it is not a
            /// command launcher.
            /// </summary>
            IsMBDefaultBootOS = 30050,

            /// <summary>エージェント アンインストール</summary>
            Uninstall = 30100,

            /// <summary>WuAgent実行</summary>
            ExecWuAgent = 30200,

            /// <summary>ResApply実行</summary>
            ExecResApply = 30300,

            /// <summary>QUP実行</summary>
            ExecQupCmd = 30400,

            /// <summary>SecModule実行</summary>
            ExecSecClientNoWaitParent = 30501,

            /// <summary>フラグ確認</summary>
            IsEnableFlag = 30502,

            /// <summary>Byteのパラメータ設定</summary>
            ParmExActSetToByte = 35000,

            /// <summary>Intのパラメータ設定</summary>
            ParmExActSetToInt = 35100,

            /// <summary>CHARのパラメータ設定</summary>
            ParmExActSetToChar = 35200,

            /// <summary>Byteのパラメータ取得</summary>
            ParmExActGetToByte = 36000,

            /// <summary>Intのパラメータ取得</summary>
            ParmExActGetToInt = 37000,

            /// <summary>CHARのパラメータ取得</summary>
            ParmExActGetToChar = 38000,

            /// <summary>
            /// Dispatch has no case for this code or the two after it, so a request carrying any of
            /// them reaches the default branch and throws NcRequestDataException.
            /// BzMsgIdAgentControl has no alias for them either.
            /// </summary>
            ApplyTestResource = 40000,
            CancelTestApply = 40010,
            CheckResAgentExitCode = 40270,	//対象リソースの反映が終了するまで待つ

            /// <summary>イベントログ メッセージの登録要求の受信</summary>
            AddNewEvent = 50000,

            /// <summary>イベントログ メッセージのクリア要求の受信</summary>
            EventCrear = 50010,

            /// <summary>メッセージのロック要求の受信</summary>
            EventLock = 50020,

            /// <summary>メッセージのロック解除要求の受信</summary>
            EventUnLock = 50030,

            /// <summary>イベントログ メッセージ数の取得要求受信</summary>
            GetEventSize = 50040,

            /// <summary>イベントログ メッセージの取得要求受信</summary>
            GetEventAt = 50050,

            /// <summary>URLを記録する要求受信</summary>
            SaveLastURLInfo = 50100,

            /// <summary>記録したURLの情報を取得する要求受信</summary>
            GetLastURLInfo = 50101,

            /// <summary>認証ログ登録の受信</summary>
            NotifyLogonEvent = 51000,

            /// <summary>資産番号変更依頼受信</summary>
            SetAssetNo = 51030,

            /// <summary>Proxyパラメータ変更依頼受信</summary>
            SetProxyInfo = 51050,

            /// <summary>クライアント機能設定情報取得要求の受信</summary>
            GetOptionInfo = 52000,

            /// <summary>LLの機能可否取得</summary>
            IsEnableLLOption = 52001,

            /// <summary>各種機能の設定値の取得要求の受信受信</summary>
            GetOptionInfoFromParmEx = 52002,

            /// <summary>各種機能設定の登録要求の受信</summary>
            SaveOptionInfoToParmEx = 52003,

            /// <summary>PC情報の取得要求の受信</summary>
            GetPcInfo = 52004,

            /// <summary>管理方針IDの取得要求の受信</summary>
            GetManagePolicyID = 52010,

            /// <summary>管理方針情報の取得要求の受信</summary>
            GetManagePolicyInfo = 52011,

            /// <summary>
            /// Dispatch answers this code with AgentManager.GetAssetReserveInfo() and ignores any
            /// request payload.
            /// </summary>
            GetAssetReserveInfo = 52020,

            /// <summary>
            /// Its number is 52051, not 52021, so ExecuteGetAssetReserveInfo sits apart from
            /// GetAssetReserveInfo in numeric order. Both cases in Dispatch call AgentManager
            /// without passing the request.
            /// </summary>
            ExecuteGetAssetReserveInfo = 52051,

            /// <summary>
            /// Unlike the two asset-reserve codes above, this one forwards the whole request to
            /// AgentManager.SetAssetInfoExData.
            /// </summary>
            SetAssetInfoExData = 52030,

            /// <summary>LLコードの取得</summary>
            GetLLCode = 55000,

            /// <summary>
            /// Each of these four execution codes forwards the whole NcRequest to the AgentManager
            /// method of the same name. Any payload check therefore happens inside AgentManager,
            /// not here.
            /// </summary>
            ExecDtrBackup = 60000,
            ExecDtrClientSetting = 60005,
            ExecAegisRegistClient = 60006,
            ExecLCMRestore = 60007,

            /// <summary>
            /// Dispatch handles GetLCMSetting (forwards req), GetLCMSettingDirect (no data) and
            /// SetLCMSetting (forwards req). SetLCMSettingDirect has no case and ends in the
            /// default exception.
            /// </summary>
            GetLCMSetting = 60010,
            GetLCMSettingDirect = 60020,
            SetLCMSetting = 60030,
            SetLCMSettingDirect = 60040,

            /// <summary>
            /// Dispatch has no case for either DTR group ID code, so both reach the default branch
            /// and throw.
            /// </summary>
            GetDtrGroupID = 60050,
            SetDtrGroupID = 60060,

            /// <summary>
            /// GetLCMBackupDate is answered without request data. SetLCMBackupDate forwards the
            /// request so AgentManager can read the new date from it.
            /// </summary>
            GetLCMBackupDate = 60070,
            SetLCMBackupDate = 60080,

            /// <summary>
            /// This code and NotifyLogonUserDocPath both forward the full request to AgentManager
            /// handlers with matching names.
            /// </summary>
            NotifyLogonUserProfile = 60090,

            NotifyLogonUserDocPath = 60100,

            /// <summary>
            /// Dispatch has no case for this code, so it throws in the default branch even though
            /// BzMsgIdAgentControl names it RL_CheckUserAddedLCM.
            /// </summary>
            CheckUserAddedLCM = 60105,

            /// <summary>
            /// The getter takes no data and the setter forwards req. The pair follows the same
            /// pattern as the backup-date codes above.
            /// </summary>
            GetLCMBackupState = 60110,
            SetLCMBackupState = 60120,

            /// <summary>
            /// Dispatch has no case for this code, so the alias RequestReloadDTRSchedule leads to
            /// the default branch's exception.
            /// </summary>
            ReloadDTRSchedule = 60130,

            /// <summary>セキュリティ保護・更新のスケジュール差分更新依頼の受信</summary>
            ReloadSecuritySchedule = 60500,

            /// <summary>自己更新：バイナリ更新用スクリプトの実行</summary>
            MoveFile = 60510,

            /// <summary>反映エラーメッセージ依頼受信</summary>
            NotifySecurityError = 60600,

            /// <summary>SC更新：UpdaterBatの実行</summary>
            ExecuteSoftwareUpdater = 60700,

            /// <summary>OS/Office更新：BzUpdateの実行</summary>
            ExecuteOSUpdater = 60800,

            /// <summary>反映結果の設定</summary>
            UpdateSecResult = 60900,

            /// <summary>強制的に現在の管理方針情報を反映する</summary>
            ForceApplyManagePolicy = 61000,

            /// <summary>配布管理方針を反映する（スレッド）</summary>
            ApplyDistributionManagePolicy = 61001,

            /// <summary>DTK管理方針DATの作成依頼受信</summary>
            ExecMakeDTKPolicyDat = 61005,

            /// <summary>USBデバイス制御を許可する指定で、DTK管理方針DATの作成依頼受信</summary>
            ExecMakeDTKPolicyDatForForceEnableMtp = 61006,

            /// <summary>セキュリティレベルが超過した要因の情報をサーバに更新依頼受信</summary>
            NotifyServerAllInfo = 61010,

            /// <summary>
            /// These codes are not handled symmetrically. ShowWaitCursor calls
            /// AgentManager.ShowWaitCursor(), but EraseWaitCursor calls CloseDispMsg with the text
            /// of message resource RUA-0090.
            /// </summary>
            ShowWaitCursor = 62000,
            EraseWaitCursor = 62100,

            /// <summary>
            /// Requires a string payload naming the message to close, and answers (false, -15) when
            /// the request has no data.
            /// </summary>
            CloseDispMsg = 62200,

            /// <summary>クライアントパラメータ一覧表示中のアンインストール不可メッセージ表示</summary>
            ExecUninstallAlert = 62300,

            /// <summary>USBデバイスブロック/アンインストール不可メッセージ表示</summary>
            AlertUSBDetection = 63400,

            /// <summary>資産許可外デバイスメッセージ表示</summary>
            AlertDetection = 63600,

            /// <summary>許可外USBリスト編集メニューコマンド発動</summary>
            ExecPermitCurrentUsbDevice = 63700,

            /// <summary>許可外USBデバイスリストファイルからリスト取得</summary>
            ExecGetUsbListFromCsv = 63800,

            /// <summary>リストをCSVファイルに保存・エージェント情報に設定</summary>
            ExecSetUsbListToCsv = 63900,

            /// <summary>求めにより業務起動設定を更新</summary>
            UpdateJobSetting = 63000,

            /// <summary>
            /// Forwards the request unchanged to AgentManager.SetBeforeMode.
            /// </summary>
            SetBeforeMode = 63100,

            /// <summary>
            /// DeleteFile forwards the request to AgentManager. TrayEnd needs no data.
            /// </summary>
            DeleteFile = 64000,
            TrayEnd = 66000,

            /// <summary>プロセス生存チェック</summary>
            CheckGlobalObject = 68500,

            /// <summary>プロセス起動</summary>
            CreateGlobalObject = 68510,

            /// <summary>プロセス停止</summary>
            CloseGlobalObject = 68520,

            /// <summary>
            /// Forwards the request to AgentManager.ExecProcess, which takes whatever it needs to
            /// launch from that request.
            /// </summary>
            ExecProcess = 70000,

            /// <summary>
            /// Its number, 70099, differs from the 70000 of ExecProcess. The request is forwarded
            /// to AgentManager.ExecAgentUpdate.
            /// </summary>
            ExecAgentUpdate = 70099,

            /// <summary>
            /// The registry setters forward req to AgentManager. SetSoftInvMenu instead calls
            /// NotifyServerManager.SendSoftInvMenuSetting() and wraps its bool in a BdBoolData
            /// response.
            /// </summary>
            SetRegStringData = 80000,
            SetRegSDwordData = 80001,
            SetSoftInvMenu = 80002,
            CallBzRegistMoveFileEx = 80003,
            DeleteReg = 80010,
            /// <summary>
            /// Answered directly from HardInformation.GetBootHddSerial(), wrapped in a
            /// BdStringData, without going through AgentManager.
            /// </summary>
            GetBootHddSerial = 80011,

            /// <summary>
            /// The request payload must be a PeriodicActivationResponse. Dispatch casts it with no
            /// HasData check, so a payload of another type throws InvalidCastException out of
            /// Dispatch.
            /// </summary>
            SaveTenantOption = 80012,

            /// <summary>
            /// Numbered 80013, after GetBootHddSerial. It forwards the request to
            /// AgentManager.SetRegQwordData, so values in this range are not grouped by data type.
            /// </summary>
            SetRegQwordData = 80013,

            /// <summary>
            /// This code and SaveVdiRegistry go to VDIDataControlLogic rather than AgentManager.
            /// Neither reads the request.
            /// </summary>
            RestoreVdiData = 80014,

            /// <summary>
            /// Dispatch calls VDIDataControlLogic.SaveVdiData with the fixed arguments (false,
            /// false, true). The alias RL_GetVdiRegistry points at this same number.
            /// </summary>
            SaveVdiRegistry = 80016,

            /// <summary> 協調動作対応<code>80015 : 管理クライアントのデータをユーザー端末に設定</code> </summary>
            RunCooperationMelriraInfoAsAdmin = 80015,

            /// <summary>
            /// UploadInventryAndSoftware and UpdateOsState are both answered without request data.
            /// </summary>
            UploadInventryAndSoftware = 80017,

            UpdateOsState = 80018,

            /// <summary>
            /// Forwards the request to AgentManager.GetRegStringData. GetRegistryData and
            /// HasRegistryKey below also forward req unchanged.
            /// </summary>
            GetRegStringData = 80019,

            ExecUpdateSecModule = 80020,

            GetRegistryData = 80021,

            /// <summary>
            /// Handled inline in Dispatch instead of by AgentManager. A new UpdateManager downloads
            /// and runs the module, and its out flag becomes (false, 524288) on error or (true, 0)
            /// on success.
            /// </summary>
            DownloadModuleAndUpdate = 80022,

            HasRegistryKey = 80023,

            /// <summary>
            /// Forwards the request to AgentManager.GetHotFixID.
            /// </summary>
            GetHotFixID = 80024,

        }

        /// <summary>
        /// 命令コードのリスト（AgentLocalControl が送信する名前）。値は OrderCode と同じです。
        /// </summary>
        public enum BzMsgIdAgentControl
        {
            /// <summary>
            /// Each alias takes its number from the OrderCode member it names, so renumbering an
            /// OrderCode changes the alias too. Several names differ from their OrderCode
            /// counterparts, for example ApplyJobSetting = UpdateJobSetting, RL_GetVdiRegistry =
            /// SaveVdiRegistry, and RL_SetVdiData = RestoreVdiData. Match them by value. Not every
            /// OrderCode has an alias: MyNameIs, Reboot and ShutDown, for example, have none.
            /// </summary>
            AddNewEvent = OrderCode.AddNewEvent,
            AlertDetection = OrderCode.AlertDetection,
            AlertUSBDetection = OrderCode.AlertUSBDetection,
            ApplyJobSetting = OrderCode.UpdateJobSetting,
            ClearEvent = OrderCode.EventCrear,
            CloseGlobalObject = OrderCode.CloseGlobalObject,
            CloseUnlockMessage = OrderCode.CloseDispMsg,
            CreateGlobalMutex = OrderCode.CreateGlobalObject,
            DeleteFile = OrderCode.DeleteFile,
            DownloadModuleAndUpdateMethod = OrderCode.DownloadModuleAndUpdate,
            EraseWaitCursor = OrderCode.EraseWaitCursor,
            EventLock = OrderCode.EventLock,
            EventUnLock = OrderCode.EventUnLock,
            ExecAegisRegistClient = OrderCode.ExecAegisRegistClient,
            ExecDTRBackup = OrderCode.ExecDtrBackup,
            ExecDTRClientSetting = OrderCode.ExecDtrClientSetting,
            ExecLCMRestore = OrderCode.ExecLCMRestore,
            ExecProcess = OrderCode.ExecProcess,
            ExecQupCmd = OrderCode.ExecQupCmd,
            ExecResApply = OrderCode.ExecResApply,
            ExecSecClientNoWaitParent = OrderCode.ExecSecClientNoWaitParent,
            ExecUninstallAlert = OrderCode.ExecUninstallAlert,
            ExecUpdateSecModule = OrderCode.ExecUpdateSecModule,
            ExecuteAgentUpdate = OrderCode.ExecAgentUpdate,
            ExecuteUpdater = OrderCode.ExecuteSoftwareUpdater,
            GetBootHddSerial = OrderCode.GetBootHddSerial,
            GetEnableDriverErrorIconFlag = OrderCode.GetEnableDriverErrorIconFlag,
            GetEnableLLOption = OrderCode.IsEnableLLOption,
            GetEventAt = OrderCode.GetEventAt,
            GetEventSize = OrderCode.GetEventSize,
            GetHotFixID = OrderCode.GetHotFixID,
            GetLCMBackupState = OrderCode.GetLCMBackupState,
            GetLLCode = OrderCode.GetLLCode,
            GetManagePolicyID = OrderCode.GetManagePolicyID,
            GetManagePolicyInfo = OrderCode.GetManagePolicyInfo,
            GetOptionInfo = OrderCode.GetOptionInfo,
            GetPcInfo = OrderCode.GetPcInfo,
            GetSoftwareInfoFromParmEx = OrderCode.GetOptionInfoFromParmEx,
            GetUrlModifyinformation = OrderCode.GetLastURLInfo,
            GetUsbListFromCsv = OrderCode.ExecGetUsbListFromCsv,
            IsEnableFlag = OrderCode.IsEnableFlag,
            MakeDTKPolicyDarForForceEnableMtp = OrderCode.ExecMakeDTKPolicyDatForForceEnableMtp,
            MakeDTKPolicyDat = OrderCode.ExecMakeDTKPolicyDat,
            MoveFile = OrderCode.MoveFile,
            NotifyCheckRegKey = OrderCode.HasRegistryKey,
            NotifyGetRegistryData = OrderCode.GetRegistryData,
            NotifyGetValueStr = OrderCode.GetRegStringData,
            NotifyProxy = OrderCode.SetProxyInfo,
            NotifyRegDelete = OrderCode.DeleteReg,
            NotifySaveOption = OrderCode.SaveTenantOption,
            NotifySecurityError = OrderCode.NotifySecurityError,
            NotifySeqNo = OrderCode.SetAssetNo,
            NotifySetValueDword = OrderCode.SetRegSDwordData,
            NotifySetValueStr = OrderCode.SetRegStringData,
            NotifyUrlModifyinformation = OrderCode.SaveLastURLInfo,
            OSUpdate = OrderCode.ExecuteOSUpdater,
            PARAMEX_ACT_SETTOBYTE = OrderCode.ParmExActSetToByte,
            PARAMEX_ACT_SETTOCHAR = OrderCode.ParmExActSetToChar,
            PARAMEX_ACT_SETTOINT = OrderCode.ParmExActSetToInt,
            PARMEX_ACT_GETTOBYTE = OrderCode.ParmExActGetToByte,
            PARMEX_ACT_GETTOCHAR = OrderCode.ParmExActGetToChar,
            PARMEX_ACT_GETTOINT = OrderCode.ParmExActGetToInt,
            PermitCurrentUsbDevice = OrderCode.ExecPermitCurrentUsbDevice,
            RL_ApplyDistributionManagePolicy = OrderCode.ApplyDistributionManagePolicy,
            /// <summary>
            /// RL_CHMODE is the plain ChangeRepairMode code, which goes to
            /// AgentManager.ChangeRepairMode. RL_ChangeOsQuickRecoveryMode is the _CHMODE code,
            /// which Dispatch sends to CheckParam instead.
            /// </summary>
            RL_CHMODE = OrderCode.ChangeRepairMode,
            RL_ChangeBootEnv = OrderCode.ChangeBootEnv,
            RL_ChangeOS = OrderCode.ChangeOS,
            RL_ChangeOsQuickRecoveryMode = OrderCode.ChangeRepairMode_CHMODE,
            RL_CheckUserAddedLCM = OrderCode.CheckUserAddedLCM,
            RL_ExecuteGetAssetInfo = OrderCode.ExecuteGetAssetReserveInfo,
            RL_GetAssetInfo = OrderCode.GetAssetReserveInfo,
            RL_GetLCMSetting = OrderCode.GetLCMSetting,
            RL_GetLCMSetting_BackupDate = OrderCode.GetLCMBackupDate,
            RL_GetVdiRegistry = OrderCode.SaveVdiRegistry,
            RL_IsMBDefaultBootOS = OrderCode.IsMBDefaultBootOS,
            RL_NotifyLogonuserdocPath = OrderCode.NotifyLogonUserDocPath,
            RL_NotifyLogonuserprofile = OrderCode.NotifyLogonUserProfile,
            RL_ReserveBootSimpleEnvDlg = OrderCode.ReserveBootSimpleEnvDlg,
            RL_SetAppMngpl = OrderCode.ForceApplyManagePolicy,
            RL_SetAssetInfoExData = OrderCode.SetAssetInfoExData,
            RL_SetLCMSetting = OrderCode.SetLCMSetting,
            RL_SetLCMSetting_BackupDate = OrderCode.SetLCMBackupDate,
            RL_SetVdiData = OrderCode.RestoreVdiData,
            RL_UpdateOsState = OrderCode.UpdateOsState,
            RL_UpdateSecResult = OrderCode.UpdateSecResult,
            RL_UploadInventryAndSoftware = OrderCode.UploadInventryAndSoftware,
            ReloadSecuritySchedule = OrderCode.ReloadSecuritySchedule,
            RequestReloadDTRSchedule = OrderCode.ReloadDTRSchedule,
            RunCooperationMelriraInfoAsAdmin = OrderCode.RunCooperationMelriraInfoAsAdmin,
            SendLogonEvent = OrderCode.NotifyLogonEvent,
            SendNotify = OrderCode.NotifyServerAllInfo,
            SetBeforeMode = OrderCode.SetBeforeMode,
            SetLCMBackupState = OrderCode.SetLCMBackupState,
            SetRegValueQW = OrderCode.SetRegQwordData,
            SetSoftwareInfoToParmEx = OrderCode.SaveOptionInfoToParmEx,
            SetUsbListToCsv = OrderCode.ExecSetUsbListToCsv,
            ShowWaitCursor = OrderCode.ShowWaitCursor,
            TrayEnd = OrderCode.TrayEnd,
            Uninstall = OrderCode.Uninstall,
            WuRunAgent = OrderCode.ExecWuAgent,
        }

        /// <summary>
        /// パラメータエクスチェンジコードのリスト（デュアルコードパターン)
        /// </summary>
        public enum PARAMEX_ACT_SETTOBYTE
        {
            /// <summary>
            /// These are the action numbers carried in IntValue1 of the BdIntIntData for order
            /// ParmExActSetToByte. IntValue2 holds the flag value, and ParmExActSetToByte forwards
            /// it unchanged.
            /// </summary>
            SetResApplySequence = 0, 	// 反映連続実行Flag
            SetResApplyTestMode = 1, 	// テスト用フラグ
            SetModeBackupData = 2, 		// バックアップモード
            SetUseInfoExecuteFlg = 3,	// 使用者情報変更実行フラグ
            SetJobForceFlg = 4,    		// 強制実行フラグ
            SetJobForceSchIDFlg = 5,   	// スケジュールIDActiveフラグ
            SetJobForceInvisibleFlg = 6,   	// 強制時に通常メッセージ表示を止すかどうか
            /// <summary>
            /// ACT_ERRFLG shares value 3 with SetUseInfoExecuteFlg. A request with action 3
            /// therefore always reaches AgentManager.SetUseInfoExecuteFlg, whichever name the
            /// sender used.
            /// </summary>
            ACT_ERRFLG = SetUseInfoExecuteFlg,	// 利用情報収集実行フラグ
        }

        /// <summary>エージェント処理結果コード</summary>
        public enum AGENT_RESULT_CODE
        {
            SUCCESS = 0,
        }

        /// <summary>イベント保存結果（超過フラグ）</summary>
        public enum EVENT_SAVED_RESULT
        {
            SUCCESS = 0,
        }




        /// <summary>
        /// パラメータエクスチェンジコードのリスト（デュアルコードパターン)
        /// </summary>
        public enum PARAMEX_ACT_SETTOINT
        {
            /// <summary>
            /// Used by ParmExActSetToInt. The paired IntValue2 is passed to
            /// AgentManager.SetJobForceSchID as an int.
            /// </summary>
            SetJobForceSchID = 0,   	// スケジュールID文字列
        }

        /// <summary>
        /// パラメータエクスチェンジコードのリスト（デュアルコードパターン)
        /// </summary>
        public enum PARAMEX_ACT_SETTOCHAR
        {
            /// <summary>
            /// Used by ParmExActSetToChar. This action number arrives as text in StringValue1 and
            /// is turned into an int with int.Parse before this value is compared.
            /// </summary>
            SetJobOfflineDrive = 0,   	// オフラインドライブ文字ボックス
        }



        /// <summary>
        /// パラメータエクスチェンジコードのリスト（デュアルコードパターン)
        /// </summary>
        public enum PARMEX_ACT_GETTOBYTE
        {
            /// <summary>
            /// The getter actions arrive alone in a BdIntData, with no value. They are numbered 0
            /// to 6 like the setter actions, but the setter and getter enums are separate types
            /// matched only by number.
            /// </summary>
            GetResApplySequence		 = 0, 	// 反映連続実行Flag
            GetResApplyTestMode      = 1, 	// テスト用フラグ
            GetModeBackupData        = 2, 	// バックアップモード
            GetUseInfoExecuteFlg     = 3,	// 使用者情報変更実行フラグ
            GetJobForceFlg           = 4,   // 強制実行フラグ
            GetJobForceSchIDFlg      = 5,   // スケジュールID有効フラグ
            GetResForceInvisibleFlg  = 6,   // 強制時に通常メッセージ表示を止すかどうか
        }




        /// <summary>
        /// パラメータエクスチェンジコードのリスト（デュアルコードパターン)
        /// </summary>
        public enum PARMEX_ACT_GETTOINT
        {
            /// <summary>
            /// The only action ParmExGetActionToInt accepts. Any other number returns (false,
            /// -300).
            /// </summary>
            GetJobForceSchID		 = 0,   // スケジュールID文字列
        }

        /// <summary>
        /// パラメータエクスチェンジコードのリスト（デュアルコードパターン)
        /// </summary>
        public enum PARMEX_ACT_GETTOCHAR
        {
            /// <summary>
            /// The only action ParmExGetActionToChar accepts. Any other number returns (false,
            /// -300).
            /// </summary>
            GetJobOfflineDrive		 = 0,   // オフラインドライブ文字ボックス
        }



        /// <summary>
        /// "Dispatch"の動作を決定するパラメータを返します。
        /// </summary>
        /// <returns>このメソッドは常に"5000"を返します。</returns>
        public override int GetProcessCode()
        {
            // Returns the public ProcessCode constant (5000), so callers that read the constant
            // and callers that ask an instance see the same number.
            return ProcessCode;
        }



        /// <summary>
        /// "Dispatch"を実行するかどうか判断します。
        /// </summary>
        /// <param name="ncp">"NcConnectedPartner"オブジェクト</param>
        /// <returns>AgentManagerの稼動状態(Boolean)</returns>
        public override bool CanRun(NcConnectedPartner ncp)
        {
            // The try also covers the debug logging. An exception while reading ncp.ClientInfo,
            // such as a null member meeting ToString(), makes CanRun return false instead of
            // throwing.
            try
            {
                MethodBase methodBase = MethodBase.GetCurrentMethod();

                // ClientID, IPAddress, PortNo, SessionID and MainSessionID are converted with
                // ToString() before formatting. The string members are passed to the logger as
                // they are.
                NcLogger.Debug(methodBase, "NcConnectedPartner.ClientID = {0}", ncp.ClientInfo.ClientID.ToString());
                NcLogger.Debug(methodBase, "NcConnectedPartner.HostName = {0}", ncp.ClientInfo.ClientHostName);
                NcLogger.Debug(methodBase, "NcConnectedPartner.IPAddress = {0}", ncp.ClientInfo.ClientIPAddress.ToString());
                NcLogger.Debug(methodBase, "NcConnectedPartner.PortNo = {0}", ncp.ClientInfo.ClientPortNo.ToString());
                NcLogger.Debug(methodBase, "NcConnectedPartner.ProgramName = {0}", ncp.ClientInfo.ClientProgramName);
                NcLogger.Debug(methodBase, "NcConnectedPartner.UserName = {0}", ncp.ClientInfo.ClientUserName);
                NcLogger.Debug(methodBase, "NcConnectedPartner.SessionID = {0}", ncp.ClientInfo.SessionID.ToString());
                NcLogger.Debug(methodBase, "NcConnectedPartner.MainSessionID = {0}", ncp.ClientInfo.MainSessionID.ToString());

                // The decision depends only on AgentManager's running state. The partner's
                // identity is logged but never checked.
                return AgentManager.IsRunning();
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                // Any failure refuses the dispatch rather than letting the exception reach the
                // caller.
                return false;
            }
        }

        /// <summary>
        /// [Dispatch]
        /// ローカル操作モードモジュールの動作を行います。
        /// </summary>
        /// <param name="ncp">"NcConnectedPartner"オブジェクト</param>
        /// <param name="req"></param>
        /// <returns>Local操作依頼への応答データ</returns>
        public override NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req)
        {
            // Captured once and reused by the trace at the top and by the error and trace logs in
            // the DownloadModuleAndUpdate branch.
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            // Logged before the switch, so codes that end in the default exception are still
            // traced with the sender's host name.
            NcLogger.Trace( methodBase, "エージェントローカル命令受信機構：実行命令={0}, 送信先={1}", req.OrderCode, ncp.ClientInfo.ClientHostName );

            // The switch compares the raw int order code with each OrderCode cast to int. Every
            // case ends in return or throw, so no case falls through to the next.
            switch( req.OrderCode) 			// リクエストのチェック。
            {
                case (int)OrderCode.MyNameIs:	// 接続プログラム登録・チェック
                    // Only logs the caller's announced program name and returns a default
                    // NcResponse. The payload is cast to BdStringData without a HasData check, so
                    // a missing or differently typed payload throws out of Dispatch.
                    NcLogger.Trace( methodBase, "接続プログラム：{0}", ((BdStringData)req.GetData()).StringValue );
                    return new NcResponse();

                case (int)OrderCode.Reboot:	    //リブート実行
                    // "LOCAL" tags the origin. AgentRemoteControlModule passes "REMOTE" to the
                    // same AgentManager methods for reboot, shutdown, direct client parameters,
                    // the simple-environment dialog and QUP.
                    return AgentManager.Reboot("LOCAL");

                case (int)OrderCode.ShutDown:	//シャットダウン実行
                    return AgentManager.Shutdown("LOCAL");

                case (int)OrderCode.ForceRecovery:	//配布状態反映
                    // ForceRecovery calls AgentManager.ForceApply(), which is a different handler
                    // from ForceApplyManagePolicy (61000).
                    return AgentManager.ForceApply();

                case (int)OrderCode.GetClientEnv:	//クライアントパラメータ取得
                    // The non-direct variant hands AgentManager the whole request.
                    // GetClientEnvDirect below takes no request data and passes only the origin
                    // tag.
                    return AgentManager.GetClientEnv( req );	// クライアント制御パラメータ取得(エージェントが管理する分）

                case (int)OrderCode.GetClientEnvDirect:	//クライアントパラメータ取得
                    return AgentManager.GetClientEnvDirect("LOCAL"); //クライアント制御パラメータ取得(エージェントが管理する分）

                case (int)OrderCode.GetDiskSizeInfo:	//ディスク容量情報の取得
                    return AgentManager.GetDiskSizeInfo();

                case (int)OrderCode.SetClientEnv:	//クライアントパラメータ設定
                    return AgentManager.SetClientEnv( req );	// クライアント制御パラメータ設定(エージェントが管理する分）

                case (int)OrderCode.SetClientEnvDirect:	//クライアントパラメータ設定
                    // Returns (false, -100) with no message when the payload is absent. Otherwise
                    // the payload must be a BdClientData, and its ClientData goes to AgentManager
                    // with the LOCAL tag.
                    if( !req.HasData() ) 
                        return new NcResponse( false, -100 );
                    return AgentManager.SetClientEnvDirect( ((BdClientData)req.GetData()).ClientData,"LOCAL" );

                case (int)OrderCode.CheckSkStatus:  // SK間通信経路状態チェック
                    return AgentManager.CheckSkStatus();

                case (int)OrderCode.GetClientStatus:    // クライアント状態情報取得
                    return AgentManager.GetClientStatus();

                case (int)OrderCode.GetEnableDriverErrorIconFlag:    // デバイス状態取得
                    // Dispatch forwards the full request, so AgentManager decides which fields it
                    // needs.
                    return AgentManager.GetEnableDriverErrorIconFlag( req );

                case (int)OrderCode.ChangeRepairMode:	// 修復設定
                    return AgentManager.ChangeRepairMode( req );	// 修復設定

                case (int)OrderCode.ChangeRepairMode_CHMODE:	// 修復設定（CH_MODE対応）
                    // The CHMODE variant does not go to ChangeRepairMode. It goes through
                    // CheckParam, which reads an action/mode pair and calls
                    // AgentManager.CheckExecAction.
                    return CheckParam(req);

                case (int)OrderCode.ChangeBootEnv:	//環境切替点
                    // Missing data returns (false, -100) with a message. The BdIntData value is
                    // the environment point, and the second argument false is passed here while
                    // the remote module passes true.
                    if (!req.HasData())
                        return new NcResponse(false, -100, "パラメーターが不正です。");
                    return AgentManager.SetMultiEnvPoint(((BdIntData)req.GetData()).IntValue,false);

                case (int)OrderCode.ReserveBootSimpleEnvDlg:  //簡易起動告知
                    return AgentManager.ReserveBootSimpleEnvDlg("LOCAL");

                case (int)OrderCode.ChangeOS:	//OS起動切換
                    // The partition number comes from a BdIntData. Unlike the remote ChangeOS
                    // order, a successful switch is not followed by a reboot here.
                    if (!req.HasData())
                        return new NcResponse(false, -100, "パラメーターが不正です。");
                    return AgentManager.ChangeOS(((BdIntData)req.GetData()).IntValue);

                case (int)OrderCode.Uninstall:	//エージェント アンインストール
                    return AgentManager.Uninstall();

                case (int)OrderCode.ParmExActSetToByte:	 // パラメータエクスチェンジ処理
                    // No HasData check is made here. IntValue1 selects the flag (see
                    // PARAMEX_ACT_SETTOBYTE) and IntValue2 is the value. For example, (4, 1) leads
                    // to AgentManager.SetJobForceFlg(1).
                    BdIntIntData bdDualCodeSetByte = (BdIntIntData)req.GetData();
                    return ParmExActSetToByte(bdDualCodeSetByte.IntValue1, bdDualCodeSetByte.IntValue2);

                case (int)OrderCode.ParmExActSetToInt:   // パラメータエクスチェンジ処理
                    // Same pair layout as the byte setter. Only action 0 is accepted, and its
                    // value goes to SetJobForceSchID.
                    BdIntIntData bdDualCodeSetInt = (BdIntIntData)req.GetData();
                    return ParmExActSetToInt(bdDualCodeSetInt.IntValue1, bdDualCodeSetInt.IntValue2);

                case (int)OrderCode.ParmExActSetToChar:  // パラメータエクスチェンジ処理
                    // The char setter sends strings. StringValue1 must parse as an int, and
                    // StringValue2 must be exactly one character for Convert.ToChar(string). For
                    // example, ("0", "D") leads to SetJobOfflineDrive('D'), while "DE" throws
                    // FormatException out of Dispatch.
                    NcStringStringData bdDualCodeSetChar = (NcStringStringData)req.GetData();
                    return ParmExActSetToChar(int.Parse(bdDualCodeSetChar.StringValue1), Convert.ToChar(bdDualCodeSetChar.StringValue2));

                case (int)OrderCode.ParmExActGetToByte:  // パラメータエクスチェンジ処理
                    // Getters carry only the action number in a BdIntData and return whatever the
                    // matching AgentManager getter builds.
                    BdIntData bdDualCodeGetByte = (BdIntData)req.GetData();
                    return ParmExGetActionToByte(bdDualCodeGetByte.IntValue);

                case (int)OrderCode.ParmExActGetToInt:   // パラメータエクスチェンジ処理
                    BdIntData bdDualCodeGetInt = (BdIntData)req.GetData();
                    return ParmExGetActionToInt(bdDualCodeGetInt.IntValue);

                case (int)OrderCode.ParmExActGetToChar:  // パラメータエクスチェンジ処理
                    BdIntData bdDualCodeGetChar = (BdIntData)req.GetData();
                    return ParmExGetActionToChar(bdDualCodeGetChar.IntValue);

                case (int)OrderCode.ExecWuAgent:  //WuAgent実行
                    return AgentManager.RunWuAgent(req);

                case (int)OrderCode.ExecResApply:  // ResApply実行
                    return AgentManager.RunResApply( req );

                case (int)OrderCode.ExecQupCmd:  // QUP実行
                    // The local QUP run always uses the fixed arguments "/apply /confirm". The
                    // remote ExecuteQup order uses "/apply" alone.
                    return AgentManager.ExecuteQupApply("LOCAL", "/apply /confirm");

                case (int)OrderCode.ExecSecClientNoWaitParent:  //  SecModule実行（起動のみを行う）
                    // Returns (false, -15) without data. Otherwise the string payload goes to
                    // AgentManager.ExecuteSecClientNoWaitParent.
                    if(!req.HasData())
                        return new NcResponse( false, -15 );
                    return AgentManager.ExecuteSecClientNoWaitParent(((BdStringData)req.GetData()).StringValue);

                case (int)OrderCode.IsEnableFlag:	    //フラグが立っているかを調べる
                    return AgentManager.IsEnableFlag(req);

                case (int)OrderCode.AddNewEvent:	// イベントログ メッセージの登録要求の受信
                    // The event-log orders split by need. AddNewEvent and GetEventAt forward req,
                    // while clear, lock, unlock and size take no data.
                    return AgentManager.AddNewEvent(req);

                case (int)OrderCode.EventCrear:	// イベントログ メッセージのクリア要求の受信
                    return AgentManager.EventCrear();

                case (int)OrderCode.EventLock:	// メッセージのロック要求の受信
                    return AgentManager.EventLock();

                case (int)OrderCode.EventUnLock:	// メッセージのロック解除要求の受信
                    return AgentManager.EventUnLock();

                case (int)OrderCode.GetEventSize:	// イベントログ メッセージ数の取得要求受信
                    return AgentManager.GetEventSize();

                case (int)OrderCode.GetEventAt:	// イベントログ メッセージの取得要求受信
                    return AgentManager.GetEventAt(req);

                case (int)OrderCode.NotifyLogonEvent:	//認証ログ登録の受信
                    return AgentManager.NotifyLogonEvent( req );

                case (int)OrderCode.SaveLastURLInfo:   // URLを記録する要求受信
                    // Saving forwards the request carrying the URL information. GetLastURLInfo
                    // below needs no data.
                    return AgentManager.SaveLastURLInfo(req);

                case (int)OrderCode.GetLastURLInfo:   // 記録したURLの情報を取得する要求受信
                    return AgentManager.GetLastURLInfo();

                case (int)OrderCode.SetAssetNo:     // 資産番号変更依頼受信
                    // 資産番号変更依頼はサーバ経由から実施しているため、
                    // どの経路の情報かをパラメータで受け取る必要がある。
                    return AgentManager.SetAssetNo(req);

                case (int)OrderCode.SetProxyInfo:   // プロキシ情報変更依頼受信
                    // プロキシ情報変更依頼はサーバ経由から実施しているため、
                    // どの経路の情報かをパラメータで受け取る必要がある。
                    return AgentManager.SetProxyInfo(req);

                case (int)OrderCode.GetOptionInfo: // クライアント機能設定情報取得要求の受信
                    // GetOptionInfo, IsEnableLLOption and GetOptionInfoFromParmEx all answer from
                    // agent state without reading the request.
                    return AgentManager.GetOptionInfo();

                case (int)OrderCode.IsEnableLLOption: // LLの機能可否取得
                    return AgentManager.IsEnableLLOption();

                case (int)OrderCode.GetOptionInfoFromParmEx:   // 各種機能の設定値の取得要求の受信
                    return AgentManager.GetOptionInfoFromParmEx(); // 各種機能の設定値の一覧を取得

                case (int)OrderCode.SaveOptionInfoToParmEx:   // 各種機能設定の登録要求の受信
                    return AgentManager.SaveOptionInfoToParmEx(req); // 各種機能の設定値を受け取って、パラメータテーブルを更新する


                case (int)OrderCode.GetPcInfo:   // PC情報の取得要求の受信
                    // The PC-information and management-policy queries below all ignore request
                    // data.
                    return AgentManager.GetPcInfo();

                case (int)OrderCode.GetManagePolicyID:
                    return AgentManager.GetManagePolicyID();

                case (int)OrderCode.GetManagePolicyInfo:
                    return AgentManager.GetManagePolicyInfo();

                // Handled before GetAssetReserveInfo in the switch, but case order does not matter
                // because each case returns.
                case (int)OrderCode.ExecuteGetAssetReserveInfo:
                    return AgentManager.ExecuteGetAssetReserveInfo();

                case (int)OrderCode.GetAssetReserveInfo:   // 予約データ取得
                    return AgentManager.GetAssetReserveInfo();

                case (int)OrderCode.SetAssetInfoExData:
                    return AgentManager.SetAssetInfoExData(req);

                case (int)OrderCode.GetLLCode:   // LLコードの取得
                    return AgentManager.GetLLCode();

                case (int)OrderCode.GetLCMBackupState:
                    return AgentManager.GetLCMBackupState();

                case (int)OrderCode.SetLCMBackupState:
                    // Only the setter forwards req. The getter above takes no data.
                    return AgentManager.SetLCMBackupState(req);

                case (int)OrderCode.GetLCMSetting:
                    // Unlike GetLCMSettingDirect, this variant passes the request to AgentManager.
                    return AgentManager.GetLCMSetting(req);
                case (int)OrderCode.GetLCMSettingDirect:
                    //エージェント保持アテリビュートによる取得処理
                    return AgentManager.GetLCMSettingDirect();

                case (int)OrderCode.SetLCMSetting:
                    return AgentManager.SetLCMSetting(req);

                case (int)OrderCode.GetLCMBackupDate:
                    return AgentManager.GetLCMBackupDate();

                case (int)OrderCode.SetLCMBackupDate:
                    return AgentManager.SetLCMBackupDate(req);

                case (int)OrderCode.NotifyLogonUserProfile:
                    return AgentManager.NotifyLogonUserProfile(req);

                case (int)OrderCode.NotifyLogonUserDocPath:
                    return AgentManager.NotifyLogonUserDocPath(req);

                case (int)OrderCode.ExecDtrBackup:
                    //ユーザプロファイルバックアップ
                    return AgentManager.ExecDtrBackup(req);

                case (int)OrderCode.ExecDtrClientSetting:
                    //ユーザプロファイル初期化
                    return AgentManager.ExecDtrClientSetting(req);

                case (int)OrderCode.ExecAegisRegistClient:
                    return AgentManager.ExecAegisRegistClient(req);
                case (int)OrderCode.ExecLCMRestore:
                    return AgentManager.ExecLCMRestore(req);

                case (int)OrderCode.ReloadSecuritySchedule:
                    //スケジュール差分更新依頼
                    return AgentManager.ReloadSecuritySchedule(req);
                case (int)OrderCode.MoveFile:
                    //自己更新：バイナリ更新用スクリプトの実行
                    return AgentManager.MoveFile(req);

                case (int)OrderCode.NotifySecurityError: //反映エラーメッセージ依頼受信
                    return AgentManager.NotifySecurityError();

                case (int)OrderCode.ExecuteSoftwareUpdater: //UpdaterBatの実行
                    return AgentManager.ExecuteUpdater(req);

                case (int)OrderCode.ExecuteOSUpdater: //OS/Office更新
                    // The OS/Office update ignores the request and runs
                    // AgentManager.ExecuteWindowsUpdate().
                    return AgentManager.ExecuteWindowsUpdate();

                case (int)OrderCode.UpdateSecResult: //SC処理結果更新
                    return AgentManager.UpdateSecResult(req);

                case (int)OrderCode.ForceApplyManagePolicy: //管理方針を強制的に反映する
                    return AgentManager.ForceApplyManagePolicy();

                case (int)OrderCode.ApplyDistributionManagePolicy: //配布管理方針を反映する
                    // Calls AgentManager.ApplyDistributionPolicyThread() and returns the response
                    // it produces.
                    return AgentManager.ApplyDistributionPolicyThread();

                case (int)OrderCode.ExecMakeDTKPolicyDat: //DTK管理方針DAT作成依頼
                    // Both DTK policy orders and NotifyServerAllInfo take no request data.
                    return AgentManager.ExecMakeDTKPolicyDat();
                case (int)OrderCode.ExecMakeDTKPolicyDatForForceEnableMtp:                
                    return AgentManager.ExecMakeDTKPolicyDatForForceEnableMtp();
                case (int)OrderCode.NotifyServerAllInfo:
                    return AgentManager.NotifyServerAllInfo();

                case (int)OrderCode.IsMBDefaultBootOS:
                    //MBR時にデフォルト起動OSかを見る。
                    return AgentManager.IsMBDefaultBootOS();

                case (int)OrderCode.UpdateJobSetting: // 求めにより業務起動設定を更新
                    // Forwards the request so AgentManager can read the updated job-start settings
                    // from it.
                    return AgentManager.UpdateJobSetting(req);

                case (int)OrderCode.SetBeforeMode:
                    return AgentManager.SetBeforeMode(req);

                case (int)OrderCode.DeleteFile:   // ファイル削除
                    return AgentManager.DeleteFile(req);

                case (int)OrderCode.TrayEnd:
                    return AgentManager.TrayEnd();

                case (int)OrderCode.CheckGlobalObject:
                    // The three global-object orders all forward req, so the object to check,
                    // create or close is read from the request by AgentManager.
                    return AgentManager.CheckGlobalObject(req);

                case (int)OrderCode.CreateGlobalObject:
                    return AgentManager.CreateGlobalObject(req);

                case (int)OrderCode.CloseGlobalObject:
                    return AgentManager.CloseGlobalObject(req);

                case (int)OrderCode.ShowWaitCursor:
                    return AgentManager.ShowWaitCursor();

                case (int)OrderCode.EraseWaitCursor:
                    // No erase method is called. The branch reuses CloseDispMsg with the fixed
                    // text of message resource RUA-0090.
                    return AgentManager.CloseDispMsg(NcMessage.GetMessage("RUA-0090"));

                case (int)OrderCode.CloseDispMsg:
                    // Unlike EraseWaitCursor, the caller supplies the message text. Without data
                    // the branch returns (false, -15).
                    if (!req.HasData())
                        return new NcResponse(false, -15);
                    return AgentManager.CloseDispMsg(((BdStringData)req.GetData()).StringValue);

                case (int)OrderCode.ExecUninstallAlert:
                    return AgentManager.ExecUninstallAlert();

                case (int)OrderCode.AlertUSBDetection:  // USBデバイスメッセージ表示
                    // The two alert orders forward req, while the permit and CSV-read orders below
                    // take no data.
                    return AgentManager.AlertUSBDetection(req);
                
                case (int)OrderCode.AlertDetection:  // 資産許可外デバイスメッセージを表示
                    return AgentManager.AlertDetection(req);
                
                case (int)OrderCode.ExecPermitCurrentUsbDevice:  // 許可外USBリスト編集メニューコマンド発動
                    return AgentManager.ExecPermitCurrentUsbDevice();

                case (int)OrderCode.ExecGetUsbListFromCsv:  // 許可外USBデバイスリストファイルからリスト取得
                    return AgentManager.ExecGetUsbListFromCsv();

                case (int)OrderCode.ExecSetUsbListToCsv:  // リストをCSVファイルに保存
                    // Forwards the request carrying the list to be written.
                    return AgentManager.ExecSetUsbListToCsv(req);
                
                case (int)OrderCode.ExecProcess: // プロセス起動指示
                    return AgentManager.ExecProcess(req);

                case (int)OrderCode.ExecAgentUpdate:	//自己更新
                    return AgentManager.ExecAgentUpdate(req);

                case (int)OrderCode.SetRegStringData:  // レジストリStringData設定依頼受信(管理センターからの要求)
                    // Each registry write forwards the whole request, so key, value name and data
                    // are read by AgentManager.
                    return AgentManager.SetRegStringData(req);

                case (int)OrderCode.SetRegSDwordData:  // レジストリSDwordData設定依頼受信(管理センターからの要求)
                    return AgentManager.SetRegSDwordData(req);
                case (int)OrderCode.SetRegQwordData:   //レジストリQwordData設定依頼受信(管理センターからの要求)
                    return AgentManager.SetRegQwordData(req);

                case (int)OrderCode.SetSoftInvMenu:   // ソフト配布取得
                    // Bypasses AgentManager and wraps the bool from
                    // NotifyServerManager.SendSoftInvMenuSetting() in a BdBoolData.
                    return new NcResponse(new BdBoolData() { BoolValue = NotifyServerManager.SendSoftInvMenuSetting() });

                case (int)OrderCode.CallBzRegistMoveFileEx:
                    return AgentManager.CallBzRegistMoveFileEx(req);

                case (int)OrderCode.DeleteReg: // レジストリ削除依頼受信(管理センターからの要求)
                    return AgentManager.DeleteReg(req);

                case (int)OrderCode.GetBootHddSerial:
                    // The serial string comes straight from HardInformation.
                    return new NcResponse( new BdStringData( HardInformation.GetBootHddSerial() ));
                
                case (int)OrderCode.SaveTenantOption:   // テナント用パラメータの登録要求の受信
                    // The payload is cast directly to PeriodicActivationResponse, with no HasData
                    // check.
                    return AgentManager.SaveTenantOption( (PeriodicActivationResponse)req.GetData() );

                case (int)OrderCode.RestoreVdiData: // Vdiデータ復元要求受信
                    return VDIDataControlLogic.RestoreVdiData();

                case (int)OrderCode.SaveVdiRegistry: // Vdiデータ保存要求受信
                	// The three boolean arguments are fixed for every request of this code.
                	return VDIDataControlLogic.SaveVdiData( false, false, true );

                case (int)OrderCode.RunCooperationMelriraInfoAsAdmin: // 管理クライアントのデータをユーザー端末に設定
                    return AgentManager.RunCooperationMelriraInfoAsAdmin(req);

                case (int)OrderCode.UploadInventryAndSoftware:
                    return AgentManager.UploadInventryAndSoftware();

                case (int)OrderCode.UpdateOsState:
                    return AgentManager.UpdateOsState();

                case (int)OrderCode.GetRegStringData:
                    return AgentManager.GetRegStringData(req);

                case (int)OrderCode.GetRegistryData:
                    return AgentManager.GetRegistryData(req);

                case (int)OrderCode.HasRegistryKey:
                    return AgentManager.HasRegistryKey(req);

                case (int)OrderCode.DownloadModuleAndUpdate: // WindowsUpdate連携用プログラムの取得と実行
                    // A fresh UpdateManager is created for each request. hasError is preset to
                    // false and then set by the out parameter.
                    bool hasError = false;
                    UpdateManager updateManager = new UpdateManager();
                    updateManager.DownloadModuleAndUpdate(out hasError, true);
                    if (hasError)
                    {
                        // hasError is always true at this point, so the logged result only repeats
                        // the failure.
                        NcLogger.Error(methodBase, "DownloadModuleAndUpdate() WindowsUpdate連携用プログラムの実行に失敗。結果：{0}", hasError);
                        // On error the request fails with code 524288. On success it returns
                        // (true, 0), because the module's own result is not passed back.
                        return new NcResponse(false, 524288);
                    }
                    NcLogger.Trace(methodBase, "DownloadModuleAndUpdate() WindowsUpdate連携用プログラムの実行に成功。");
                    return new NcResponse(true, 0);

                case (int)OrderCode.ExecUpdateSecModule:
                    // Calls the static UpdateManager.ExecUpdateSecModule() and returns its
                    // response unchanged.
                    return UpdateManager.ExecUpdateSecModule();

                case (int)OrderCode.GetHotFixID:
                    return AgentManager.GetHotFixID(req);

                // Unknown top-level codes throw, with the code formatted into message USR-5001.
                // This differs from the helper methods, which answer unknown nested actions with a
                // -300 response.
                default: //存在しないコード
                    //指定した処理コードは操作要求モード受信アドオンでは実行できません。
                    throw new NcRequestDataException( NcMessage.GetMessage("USR-5001", req.OrderCode) );
            }

        }

        /// <summary>
        /// パラメータエクスチェンジ処理（ProcessCode判定)Byte
        /// </summary>
        /// <param name="action"></param>
        /// <param name="optionData"></param>
        /// <returns></returns>
        private NcResponse ParmExActSetToByte(int action, int optionData)
        {
            // Only selects the setter. optionData is forwarded as an int with no range check here,
            // so limits are applied, if at all, inside AgentManager.
            switch (action)
            {
                case (int)PARAMEX_ACT_SETTOBYTE.SetResApplySequence:	   // 反映連続実行FLAG
                    return AgentManager.SetResApplySequence(optionData);

                case (int)PARAMEX_ACT_SETTOBYTE.SetResApplyTestMode:   // テスト用フラグ
                    return AgentManager.SetResApplyTestMode(optionData);

                case (int)PARAMEX_ACT_SETTOBYTE.SetModeBackupData:     // バックアップモード
                    return AgentManager.SetModeBackupData(optionData);

                // Also reached by ACT_ERRFLG, which has the same value 3.
                case (int)PARAMEX_ACT_SETTOBYTE.SetUseInfoExecuteFlg:  // ユーザ情報変更実行フラグ
                    return AgentManager.SetUseInfoExecuteFlg(optionData);

                case (int)PARAMEX_ACT_SETTOBYTE.SetJobForceFlg:        // 強制実行フラグ
                    return AgentManager.SetJobForceFlg(optionData);

                case (int)PARAMEX_ACT_SETTOBYTE.SetJobForceSchIDFlg:   // スケジュールID有効フラグ
                    return AgentManager.SetJobForceSchIDFlg(optionData);

                case (int)PARAMEX_ACT_SETTOBYTE.SetJobForceInvisibleFlg:   // 通常メッセージを表示させるかどうか
                    return AgentManager.SetJobForceInvisibleFlg(optionData);

                default:
                    // An unmatched action number, for example 7, gets this failure response
                    // instead of an exception.
                    return new NcResponse(false, -300, "存在しない処理コードが指定されました。");
            }

        }

        /// <summary>
        /// パラメータエクスチェンジ処理（ProcessCode判定)Int
        /// </summary>
        /// <param name="action"></param>
        /// <param name="optionData"></param>
        /// <returns></returns>
        private NcResponse ParmExActSetToInt(int action, int optionData)
        {
            // Only action 0 is defined. Any other number falls to the -300 response.
            switch (action)
            {
                case (int)PARAMEX_ACT_SETTOINT.SetJobForceSchID:	   // スケジュールID文字列
                    return AgentManager.SetJobForceSchID(optionData);

                default:
                    return new NcResponse(false, -300, "存在しない処理コードが指定されました。");
            }
        }

        /// <summary>
        /// パラメータエクスチェンジ処理（ProcessCode判定)Char
        /// </summary>
        /// <param name="action"></param>
        /// <param name="optionData"></param>
        /// <returns></returns>
        private NcResponse ParmExActSetToChar(int action, char optionData)
        {
            // optionData is already one character, because Dispatch converted it with
            // Convert.ToChar.
            switch (action)
            {
                case (int)PARAMEX_ACT_SETTOCHAR.SetJobOfflineDrive:	   // オフラインドライブ
                    return AgentManager.SetJobOfflineDrive(optionData);

                default:
                    return new NcResponse(false, -300, "存在しない処理コードが指定されました。");
            }
        }

        /// <summary>
        /// パラメータエクスチェンジ処理（ProcessCode判定)Byte
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private NcResponse ParmExGetActionToByte(int action)
        {
            // Each byte getter takes no argument. The action number alone picks which stored flag
            // is returned.
            switch (action)
            {
                case (int)PARMEX_ACT_GETTOBYTE.GetResApplySequence:	   // 反映連続実行FLAG
                    return AgentManager.GetResApplySequence();

                case (int)PARMEX_ACT_GETTOBYTE.GetResApplyTestMode:    // テスト用フラグ
                    return AgentManager.GetResApplyTestMode();

                case (int)PARMEX_ACT_GETTOBYTE.GetModeBackupData:      // バックアップモード
                    return AgentManager.GetModeBackupData();

                case (int)PARMEX_ACT_GETTOBYTE.GetUseInfoExecuteFlg:  // ユーザ情報変更実行フラグ
                    return AgentManager.GetUseInfoExecuteFlg();

                case (int)PARMEX_ACT_GETTOBYTE.GetJobForceFlg:        // 強制実行フラグ
                    return AgentManager.GetJobForceFlg();

                case (int)PARMEX_ACT_GETTOBYTE.GetJobForceSchIDFlg:   // スケジュールID有効フラグ
                    return AgentManager.GetJobForceSchIDFlg();

                case (int)PARMEX_ACT_GETTOBYTE.GetResForceInvisibleFlg:   // 強制時に通常メッセージ表示を止すかどうか
                    // Action 6 reads AgentManager.GetResForceInvisibleFlg, while setter action 6
                    // calls SetJobForceInvisibleFlg.
                    return AgentManager.GetResForceInvisibleFlg();

                default:
                    return new NcResponse(false, -300, "存在しない処理コードが指定されました。");
            }
        }

        /// <summary>
        /// パラメータエクスチェンジ処理（ProcessCode判定)Int
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private NcResponse ParmExGetActionToInt(int action)
        {
            // Same one-action pattern as ParmExActSetToInt. Only action 0 reaches AgentManager.
            switch (action)
            {
                case (int)PARMEX_ACT_GETTOINT.GetJobForceSchID:	   // スケジュールID文字列
                    return AgentManager.GetJobForceSchID();

                default:
                    return new NcResponse(false, -300, "存在しない処理コードが指定されました。");
            }
        }

        /// <summary>
        /// パラメータエクスチェンジ処理（ProcessCode判定)Char
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private NcResponse ParmExGetActionToChar(int action)
        {
            // Same one-action pattern as ParmExActSetToChar. Only action 0 reaches AgentManager.
            switch (action)
            {
                case (int)PARMEX_ACT_GETTOCHAR.GetJobOfflineDrive:	   // オフラインドライブ文字
                    return AgentManager.GetJobOfflineDrive();

                default:
                    return new NcResponse(false, -300, "存在しない処理コードが指定されました。");
            }
        }
        /// <summary>パラメータのチェック</summary>
        /// <param name="req">リクエスト</param>
        /// <returns>チェック結果(falseなら利用不可）</returns>
        private NcResponse CheckParam(NcRequest req)
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "CheckParam[Remote]() Start.");
            // The try turns any failure, including an InvalidCastException from a payload that is
            // not a BdIntIntData, into (false, -1000).
            try
            {
                if (!req.HasData())
                {
                    // A missing payload is reported as -720 instead of the -100 used by other
                    // branches.
                    return new NcResponse(false, -720, "データが取得できません。");
                }
                BdIntIntData bData = (BdIntIntData)req.GetData();
                // IntValue1 is the action and IntValue2 the mode. false is passed where the remote
                // CheckParam passes true, and the AgentManager response is returned unmodified.
                return AgentManager.CheckExecAction(bData.IntValue1, bData.IntValue2, false);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return new NcResponse(false, -1000, "例外が発生しました。");
            }
        }
    }
}
