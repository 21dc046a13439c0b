/*
 * Talks to the server's authentication and machine-registration interfaces on behalf of the local
 * terminal, then saves what comes back into values under one LocalMachine registry base path.
 * Credentials sent to the server come from the two registry values "A1" and "A2" plus the GUID and
 * ISSUEDATE properties; responses are checked with IsSuccess and HasData before their ResultData
 * is cast to the expected response type. Every write goes through the private SetReg and
 * DelRegistry helpers, which use RegistryUtil directly when no agentLocalControl is set and
 * delegate to it otherwise, while every read uses RegistryUtil directly. A failed local save after
 * a successful server call turns the returned response into an IO_ERROR client-side failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Reflection;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Auth;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Net;

namespace Melvato.BzProduct.Functional.ServerInterface.Util {
    /// <summary>
    /// 認証IF利用補助
    /// </summary>
    public partial class AuthIFHelper : IAuthIFHelper {
        /// <summary>
        /// ローカル端末の管理用クラスの参照
        /// </summary>
        private IAgentLocalControl agentLocalControl = null;
        /// <summary>
        /// 認証IF
        /// </summary>
        private AuthIF authIF = new AuthIF();


        /// <summary>
        /// ローカル端末の管理用クラスの定義
        /// </summary>
        /// <param name="agentLocalControl">ローカル端末の管理用クラスの参照</param>
        public AuthIFHelper(IAgentLocalControl agentLocalControl) {
            // With a control set, registry writes and the boot disk serial lookup go through it
            // instead of RegistryUtil and HardInformation; reads still use RegistryUtil.
            this.agentLocalControl = agentLocalControl;
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public AuthIFHelper() { }


        /// <summary>
        /// ローカル端末の管理用クラスをセットする
        /// </summary>
        /// <param name="agentLocalControl"></param>
        public void SetAgentLocalControl(IAgentLocalControl agentLocalControl) {
            // Replacing or clearing the control only changes how later calls write the registry
            // and read the boot disk serial; nothing already saved is touched.
            this.agentLocalControl = agentLocalControl;
        }


        /// <summary>
        /// 端末認証処理
        /// </summary>
        /// <returns></returns>
        public BzResponse AuthDevice() {
            // Same as AuthDevice(true): on success the returned TenantNo is also saved to the
            // registry.
            return AuthDevice(true);
        }

        /// <summary>
        /// 端末認証処理
        /// </summary>
        /// <param name="saveTenantNo">テナントNoの保存フラグ</param>
        /// <returns></returns>
        public BzResponse AuthDevice(bool saveTenantNo) {
            // The two credential values are read from the shared base path on every call, so
            // changes written there take effect on the next authentication without restarting.
            string firstRegKey = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, GetBaseRegistryKey(), "A1");
            string secondRegKey = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, GetBaseRegistryKey(), "A2");
            // A fresh AuthIF is used here rather than the authIF field.
            var authIF = new AuthIF();
            var response = authIF.AuthDevice(
                NcProperty.GetProperty("GUID"),
                NcProperty.GetProperty("ISSUEDATE"),
                firstRegKey,
                secondRegKey
            );
            // The TenantNo is saved only when the caller asked for it and the server returned
            // data; a server error is passed back untouched.
            if (saveTenantNo && response.IsSuccess() && response.HasData()) {
                var authRes = (AuthDeviceResponseData)response.ResultData;

                // テナントNoを保存
                if (!SetRegDword("TenantNo", (uint)authRes.TenantNo)) {
                    // The server call succeeded, but the response is turned into a failure so
                    // callers do not go on without a stored TenantNo.
                    response.Result = false;
                    response.ClientSideError = BzResponse.ClientError.IO_ERROR;
                }
            }
            return response;
        }


        /// <summary>
        /// アプリケーショントークン取得処理
        /// </summary>
        /// <returns></returns>
        public BzResponse AuthApp() {
            string firstRegKey = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, GetBaseRegistryKey(), "A1");
            string secondRegKey = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, GetBaseRegistryKey(), "A2");
            var authIF = new AuthIF();
            var response = authIF.AuthApp(
                NcProperty.GetProperty("GUID"),
                NcProperty.GetProperty("ISSUEDATE"),
                firstRegKey,
                secondRegKey
            );
            // Where the token is kept depends on the process: offline environments and the console
            // component save it with SaveAppToken, and every other process saves it as the access
            // token plus a TenantNo DWORD.
            if (response.IsSuccess() && response.HasData()) {
                var authRes = (AuthAppResponse)response.ResultData;
                if (NcEnvironment.IsOfflineEnvironment()) {
                    // LCではIni保存
                    authIF.SaveAppToken(authRes.AppToken, authRes.TenantNo);
                } else if (NcManager.IsRunConsoleComponent) {
                    // コンソールサービスプロセス上でのIni保存
                    authIF.SaveAppToken(authRes.AppToken, authRes.TenantNo);
                    // Only the console component also stores the service option list returned with
                    // the token.
                    BzTenantOption.SaveOption(authRes.ServiceOptionList);
                } else {
                    // アクセストークンとテナントNoを保存
                    if (!authIF.SaveAccessToken(authRes.AppToken) ||
                        !SetRegDword("TenantNo", (uint)authRes.TenantNo)) {
                        response.Result = false;
                        response.ClientSideError = BzResponse.ClientError.IO_ERROR;
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// エージェント初期構成を受容の状態を応答する
        /// </summary>
        /// <param name="initializeToken">初期化トークン</param>
        /// <param name="tenantNo">テナントNo</param>
        /// <returns></returns>
        public BzResponse IsAgentInitConfigAccepted(string initializeToken, int tenantNo) {
            var requestData = new AgentInitConfigAcceptedRequestData();
            requestData.TenantNo = tenantNo;
            requestData.InitializeToken = initializeToken;
            requestData.Guid = BzEnvironment.GetGUID();
            // ParseExact needs the stored date in exactly this pattern, for example "2020/01/02
            // 03:04:05"; any other form throws FormatException here before the request is sent.
            // SaveRegistryAfterUpdMc writes BzAgIniConfRegistDate in the same pattern.
            requestData.RegistDate =
                DateTime.ParseExact(
                    BzEnvironment.GetBzAgInitRegistDate(),
                    "yyyy/MM/dd HH:mm:ss",
                    System.Globalization.DateTimeFormatInfo.InvariantInfo)
                ;
            requestData.HddSerialNo = GetBootHddSerial();
            requestData.NicInfoList = AuthIFHelper.GetNicInfoList();

            // Unlike AuthDevice and AuthApp, this call uses the shared authIF field.
            var response = authIF.IsAgentInitConfigAccepted(requestData);
            if (response.IsSuccess() &&
                response.HasData()
            ) {
                var responseData = (AgentInitConfigAcceptedResponseData)response.ResultData;
                // Saving is done only when the server returned data; a failed save keeps the
                // server data in ResultData but reports IO_ERROR.
                if (!SaveRegistryAfterAgentInitConfigAccepted(responseData)) {
                    response.Result = false;
                    response.ClientSideError = BzResponse.ClientError.IO_ERROR;
                }
            }
            return response;
        }

        /// <summary>
        /// IsAgentInitConfigAcceptedの結果に合わせて関連するレジストリを保存する
        /// </summary>
        public bool SaveRegistryAfterAgentInitConfigAccepted(AgentInitConfigAcceptedResponseData responseData) {

            // 認証フラグを保存
            if (!SetRegString("BzAgIniConfAcceptFlag", responseData.AcceptFlag)) {
                return false;
            }

            // Only the exact string "1" counts as accepted; any other value, null included, takes
            // the else branch and stores the message.
            if (responseData.AcceptFlag == "1") {
                // 端末登録が承認されたのでレジストリをクリアする
                NcLogger.Information(MethodBase.GetCurrentMethod(), "承認済みなので、関連レジストリを更新");
                // Steps run in order and stop at the first failed write, returning false; values
                // written before that step stay in the registry.
                if (!SetRegString("BzAgIniConfRunFlag", "0")) {
                    return false;
                }
                if (!SetRegString("DeviceID", responseData.DeviceId)) {
                    return false;
                }
                if (!SetRegString("AssetNo", responseData.AssetIdUpdate)) {
                    return false;
                }
                // 端末登録承認されるまでの情報を設定する
                if (!SetRegString("OLDASSETNO", string.Empty)) {
                    return false;
                }
                if (!SetRegString("AccessToken", responseData.AccessToken)) {
                    return false;
                }
                // The locale from the response is converted to a culture, and its name is stored
                // as TenantLanguage.
                if (!SetRegString("TenantLanguage", ServerIFUtil.ConvertLocaleToCultureInfo(responseData.Locale).ToString())) {
                    return false;
                }
                // The rejection message from an earlier refusal is removed once the terminal is
                // accepted.
                DelRegistry("BzAcceptFlagMessage");
            }
            else {
                // 承認NGなので、メッセージを保存しておく。
                // 画面にメッセージを出す時だけ使用するのでここで保存しておく。
                string message = (responseData.Message == null) ? string.Empty : responseData.Message;
                if (!SetRegString("BzAcceptFlagMessage", message)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 機器マネージャ登録直後に関連するレジストリを保存する処理
        /// </summary>
        /// <param name="responseData">機器マネージャ登録のレスポンス情報</param>
        /// <param name="assetNo">アセットNo</param>
        /// <returns>true: 成功、false: 失敗</returns>
        public bool SaveRegistryAfterUpdMc(MachineResponseData responseData, string assetNo) {

            // 初期構成状態を、初期構成受容済みに設定
            if (!SetRegString("BzAgIniConfAcceptFlag", "1")) {
                // Accepted is recorded first, then the run flag is cleared, and the registration
                // date is stamped with the current local time.
                return false;
            }

            // 端末登録承認されたので当該レジストリをクリアする
            if (!SetRegString("BzAgIniConfRunFlag", "0")) {
                return false;
            }
            // 端末登録承認実行日を更新する
            if (!SetRegString("BzAgIniConfRegistDate", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss",System.Globalization.DateTimeFormatInfo.InvariantInfo))) {
                return false;
            }
            if (!SetRegString("DeviceID", responseData.DeviceId)) {
                return false;
            }
            // The asset number comes from the caller (Reactivation passes the one it sent to
            // UpdMc), not from the response.
            if (!SetRegString("AssetNo", assetNo)) {
                return false;
            }
            // 端末登録承認されるまでの情報を設定する
            if (!SetRegString("OLDASSETNO", string.Empty)) {
                return false;
            }
            if (!SetRegString("AccessToken", responseData.AccessToken)) {
                return false;
            }
            if (!SetRegString("TenantLanguage", ServerIFUtil.ConvertLocaleToCultureInfo(responseData.Locale).ToString())) {
                return false;
            }
            // AGアップグレードフラグを削除する
            DelRegistry("BzAgIniConfUpgradeFlag");

            // 端末登録承認されたらこのフラグを立てる
            uint DeviceRegistFlag = 0;
            // readFlag separates "value missing or unreadable" (GetRegDword threw) from a value
            // that was read.
            bool readFlag = false;
            try {
                DeviceRegistFlag = GetRegDword("DeviceRegist");
                readFlag = true;
            } catch (System.Exception) {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "SaveRegistryAfterUpdMc() Not found DeviceRegist");
            }
            // DeviceRegist is forced to 1 when it could not be read or holds anything other than 0
            // or 1; for example 5 becomes 1, while an existing 0 or 1 is left as it is.
            if (readFlag == false || (readFlag == true && (DeviceRegistFlag != 0 && DeviceRegistFlag != 1))) {
                // デバイスが登録されているかを判断するフラグが取得出来ない場合は更新
                SetRegDword("DeviceRegist", 1);
            }

            // すでに値が設定されている場合は新たに設定しない。
            try {
                // An AgentVersion above zero is kept and the method returns true at once; a zero
                // or unreadable value falls through to be computed below.
                ulong agVerTest = GetRegQword("AgentVersion");
                if (agVerTest > 0) {
                    return true;
                }
            } catch (System.Exception) {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "SaveRegistryAfterUpdMc() Not found AgentVersion");
            }

            try {
                string[] ArUpdateSecVer = NcProperty.GetProperty("Product.UpdateSecVersion").Split(new char[] { '.' });
                ulong agVer = ulong.Parse(string.Format("{0:00}{1:00}{2:00}{3:00}00",
                                                    int.Parse(ArUpdateSecVer[0]),
                                                    int.Parse(ArUpdateSecVer[1]),
                                                    int.Parse(ArUpdateSecVer[2]),
                                                    int.Parse(ArUpdateSecVer[3])));
                if (!SetRegQword("AgentVersion", agVer)) {
                    return false;
                }
            } catch (System.Exception) {                
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SaveRegistryAfterUpdMc() Failed to get UpdateSecVersion");
            }

            return true;
        }

        /// <summary>
        /// Sends the boot disk serial, the non-virtual MAC addresses and the VDI kind ("1" for VDI,
        /// "0" for physical) to the server; the response is returned without saving anything to the
        /// registry.
        /// </summary>
        public BzResponse PeriodicActivation() {
            var bootHddSerial = GetBootHddSerial();
            List<String> macAddressList = AuthIFHelper.GetMacAddressList();

            var vdiPhysicalKind = string.Empty;
            if (BzEnvironment.IsVdiEnvironment()) {
                // VDI
                vdiPhysicalKind = "1";
            }
            else {
                // 物理
                vdiPhysicalKind = "0";
            }

            var response = authIF.PeriodicActivation(bootHddSerial, macAddressList, vdiPhysicalKind);
            if (response.IsSuccess() &&
                response.HasData()
            ) {
                PeriodicActivationResponse responseData = (PeriodicActivationResponse)response.ResultData;
                // Local time is the fallback when the response carries no server date and time.
                var serverDateTime = DateTime.Now;

                if (response.ServerDateTime != null) {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "サーバ日時：{0}", response.ServerDateTime.Value.ToString());
                    serverDateTime = response.ServerDateTime.Value;
                }

                // レスポンスのサーバ日時の情報からTenantServiceOptionsのサーバ日時を更新
                foreach (var tenantServiceOption in responseData.ServiceOptionList) {
                    tenantServiceOption.ServerDateTime = serverDateTime;
                }
            }
            return response;
        }

        /// <summary>
        /// Registers the terminal again in three steps that must run in this order: device
        /// authentication (which also saves TenantNo), machine registration via UpdMc using that
        /// authentication's TenantNo and InitializeToken, then saving the registration values.
        /// Returns false at the first failing step, leaving earlier steps' effects in place.
        /// </summary>
        public bool Reactivation() {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "端末の再登録を開始");

            // 端末認証
            var authRes = AuthDevice();
            if (authRes.IsError()) {
                return false;
            }
            var authData = ((AuthDeviceResponseData)authRes.ResultData);

            // 機器登録
            var echoIF = new MachineIF();
            MachineRequestData machineReq = new MachineRequestData();
            // The asset number is read straight from the registry, even when an agentLocalControl
            // is set.
            machineReq.AssetIdUpd = GetRegString("AssetNo");
            machineReq.MachineName = BzEnvironment.GetMyMachineName();
            machineReq.HddSerialNo = GetBootHddSerial();
            machineReq.NicInfoList = AuthIFHelper.GetNicInfoList();
            machineReq.TenantNo = authData.TenantNo;
            machineReq.InitializeToken = authData.InitializeToken;


            // A VDI terminal is sent as type "1" together with its VDI GUID; a physical one as
            // type "0" with no VDI GUID.
            if (BzEnvironment.IsVdiEnvironment()) {
                machineReq.MachineType = "1";
                machineReq.VdiGuid = BzEnvironment.GetVdiGuid();
            }
            else {
                machineReq.MachineType = "0";
            }
            var res = echoIF.UpdMc(machineReq);
            if (res.IsError()) {
                return false;
            }
            var responseData = (MachineResponseData)res.ResultData;


            // The same asset number that was sent to UpdMc is saved, so the registry matches what
            // the server registered.
            if (!SaveRegistryAfterUpdMc(responseData, machineReq.AssetIdUpd)) {
                return false;
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "端末の再登録が成功しました");
            return true;
        }

        /// <summary>
        /// Resets the run and accept flags to "0" and empties the device ID and access token, in
        /// that order, stopping at the first failed write.
        /// </summary>
        private bool ClearRegistry() {
            if (!SetRegString("BzAgIniConfRunFlag", "0")) {
                return false;
            }
            if (!SetRegString("BzAgIniConfAcceptFlag", "0")) {
                return false;
            }
            // 端末識別ID
            if (!SetRegString("DeviceID", string.Empty)) {
                return false;
            }
            // ユーザトークン
            if (!SetRegString("AccessToken", string.Empty)) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 認証利用補助の静的メソッド
    /// </summary>
    public partial class AuthIFHelper {
        /// <summary>
        /// ネットワークのリスト情報のリストを取得
        /// </summary>
        /// <returns></returns>
        public static List<NicInfoRequestData> GetNicInfoList() {
            // One entry per adapter that is not virtual and has a MAC string; an empty list is
            // returned when none qualify.
            var results = new List<NicInfoRequestData>();
            foreach (NetworkAdapter adapter in NicInformation.Iterate()) {
                // アダプターが仮想であれば処理しない。
                if (adapter.IsVirtual) {
                    continue;
                }

                // MACアドレスが取得できないアダプタは処理しない
                string macAddr =  NicInformation.GetMacString(adapter.PhysicalAddress);
                if (string.IsNullOrEmpty(macAddr)) {
                    continue;
                }
                var nicInfo = new NicInfoRequestData();
                nicInfo.MacAddress = macAddr;
                nicInfo.SubnetMask = adapter.SubnetMask.ToString();
                nicInfo.Gateway = adapter.GatewayAddress.ToString();
                nicInfo.Ipv4Address = adapter.Address.ToString();
                // DHCP state is sent as 1 or 0, and the network type as "W" for an adapter classed
                // as Wi-Fi and "L" for any other kind.
                nicInfo.IpDhcpFlag = adapter.GetIPProperties().GetIPv4Properties().IsDhcpEnabled ? 1 : 0;
                if (NicInformation.NetworkInterfaceToNetworkKind(adapter.NetworkInterfaceType) == NicInformation.NetworkKind.Wifi) {
                    nicInfo.NetworkType = "W";
                } else {
                    nicInfo.NetworkType = "L";
                }
                results.Add(nicInfo);
            }
            return results;
        }

        /// <summary>
        /// MACアドレスの一覧を取得する
        /// </summary>
        public static List<string> GetMacAddressList() {
            // Uses the same filter as GetNicInfoList, but logs each skipped virtual adapter and
            // returns only the MAC strings, in the order NicInformation.Iterate yields them.
            var results = new List<string>();
            foreach (NetworkAdapter adapter in NicInformation.Iterate()) {
                // 仮想化用のネットワークアダプタは除外する
                if (adapter.IsVirtual) {
                    NcLogger.Information(
                        MethodBase.GetCurrentMethod(),
                        "アダプター：「{0}」は仮想として判断したため使用しない。",
                        adapter.Description
                    );
                    continue;
                }
                string macAddr =  NicInformation.GetMacString(adapter.PhysicalAddress);
                if (!string.IsNullOrEmpty(macAddr)) {
                    results.Add(macAddr);
                }
            }
            return results;
        }
    }

    /// <summary>
    /// ハードウェア情報取得の拡張メソッド
    /// </summary>
    public partial class AuthIFHelper {
        /// <summary>
        /// 起動ディスクのボリュームシリアルナンバー取得
        /// </summary>
        /// <returns>起動ディスクのボリュームシリアルナンバー。取得できない場合は空の文字列を返す。</returns>
        public string GetBootHddSerial() {
            // Without a control the serial comes from HardInformation; with one, a false return
            // from RL_GetBootHddSerial yields an empty string instead of the out value.
            if (agentLocalControl == null) {
                return HardInformation.GetBootHddSerial();
            } else {
                string volumeSerialNo;
                if (agentLocalControl.RL_GetBootHddSerial(out volumeSerialNo)) {
                    return volumeSerialNo;
                }
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// レジストリ情報取得処理系拡張メソッド。
    /// </summary>
    public partial class AuthIFHelper {
        /// <summary>
        /// レジストリ値をセット（DWORD）
        /// </summary>
        /// <param name="regKey">レジストリキー</param>
        /// <param name="regValue">レジストリ値</param>
        /// <returns>正常：true、異常：false</returns>
        private bool SetRegDword(string regKey, uint regValue) {
            // Direct path: exceptions from RegistryUtil are logged with their message and turned
            // into false, so callers only ever see a bool.
            if (agentLocalControl == null) {
                try {
                    RegistryUtil.SetDword(
                        RegistryUtil.Hkey.LocalMachine,
                        GetBaseRegistryKey(),
                        regKey,
                        regValue
                    );
                } catch (System.Exception ex) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SetDword({0}) Error：{1}", regKey, ex.Message);
                    return false;
                }
                return true;
            } else {
                // The control takes an int, so the uint keeps its 32 bits but values above
                // int.MaxValue appear negative: for example 4294967295 is passed as -1.
                bool setFlag = agentLocalControl.RL_SetRegDwordData(
                    RegistryUtil.Hkey.LocalMachine,
                    GetBaseRegistryKey(),
                    regKey,
                    (int)regValue
                );
                // On the delegated path there is no exception text, so only the value name is
                // logged.
                if (!setFlag) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SetDword({0}) Error", regKey);
                }
                return setFlag;
            }
        }

        /// <summary>
        /// レジストリ値をセット（QWORD）
        /// </summary>
        /// <param name="regKey">レジストリキー</param>
        /// <param name="regValue">レジストリ値</param>
        /// <returns>正常：true、異常：false</returns>
        private bool SetRegQword(string regKey, ulong regValue) {
            // Same two paths as SetRegDword; here the 64-bit value is passed through to the
            // control without conversion.
            if (agentLocalControl == null) {
                try {
                    RegistryUtil.SetQword(
                        RegistryUtil.Hkey.LocalMachine,
                        GetBaseRegistryKey(),
                        regKey,
                        regValue
                    );
                } catch (System.Exception ex) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SetQword({0}) Error：{1}", regKey, ex.Message);
                    return false;
                }
                return true;
            } else {
                bool setFlag = agentLocalControl.RL_SetRegQwordData(
                    RegistryUtil.Hkey.LocalMachine,
                    GetBaseRegistryKey(),
                    regKey,
                    regValue
                );
                if (!setFlag) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SetQword({0}) Error", regKey);
                }
                return setFlag;
            }
        }

        /// <summary>
        /// レジストリ値をセット（SZ）
        /// </summary>
        /// <param name="regKey">レジストリキー</param>
        /// <param name="regValue">レジストリ値</param>
        /// <returns>正常：true、異常：false</returns>
        private bool SetRegString(string regKey, string regValue) {
            // Same two paths as SetRegDword; string values are passed through unchanged on both.
            if (agentLocalControl == null) {
                try {
                    RegistryUtil.SetString(
                        RegistryUtil.Hkey.LocalMachine,
                        GetBaseRegistryKey(),
                        regKey,
                        regValue
                    );
                } catch (System.Exception ex) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SetString({0}) Error：{1}", regKey, ex.Message);
                    return false;
                }
                return true;
            } else {
                bool setFlag = agentLocalControl.RL_SetRegStringData(
                    RegistryUtil.Hkey.LocalMachine,
                    GetBaseRegistryKey(),
                    regKey,
                    regValue
                );
                if (!setFlag) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "SetString({0}) Error", regKey);
                }
                return setFlag;
            }
        }

        /// <summary>
        /// レジストリ値を削除
        /// </summary>
        /// <param name="regKey">レジストリキー</param>
        /// <returns>正常：true、異常：false</returns>
        private bool DelRegistry(string regKey) {
            // Returns false when deleting fails on either path; callers in this class do not check
            // the result.
            if (agentLocalControl == null) {
                try {
                    RegistryUtil.DeleteReg(
                        RegistryUtil.Hkey.LocalMachine,
                        GetBaseRegistryKey(),
                        regKey
                    );
                } catch (System.Exception ex) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "DeleteReg({0}) Error：{1}", regKey, ex.Message);
                    return false;
                }
                return true;
            } else {
                bool setFlag = agentLocalControl.RL_DeleteReg(
                    RegistryUtil.Hkey.LocalMachine,
                    GetBaseRegistryKey(),
                    regKey
                );
                if (!setFlag) {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "DeleteReg({0}) Error", regKey);
                }
                return setFlag;
            }
        }

        /// <summary>
        /// 文字列形式のレジストリ値取得
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <returns>文字列形式のレジストリ値</returns>
        private string GetRegString(string key) {
            // Reads always go to RegistryUtil directly, even when writes are being delegated to
            // agentLocalControl.
            return RegistryUtil.GetString(
                RegistryUtil.Hkey.LocalMachine,
                GetBaseRegistryKey(),
                key);
        }

        /// <summary>
        /// uint形式のレジストリ値取得
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <returns>uint形式のレジストリ値</returns>
        private uint GetRegDword(string key) {
            // Exceptions from RegistryUtil are not caught here; SaveRegistryAfterUpdMc relies on
            // them to detect a missing value.
            return RegistryUtil.GetDword(
                RegistryUtil.Hkey.LocalMachine,
                GetBaseRegistryKey(),
                key);
        }

        /// <summary>
        /// ulong形式のレジストリ値取得
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <returns>ulong形式のレジストリ値</returns>
        private ulong GetRegQword(string key) {
            return RegistryUtil.GetQword(
                RegistryUtil.Hkey.LocalMachine,
                GetBaseRegistryKey(),
                key);
        }

        /// <summary>
        /// レジストリ操作のベースパス取得
        /// </summary>
        /// <returns>レジストリ操作のベースパス</returns>
        private string GetBaseRegistryKey(){
			// Each call asks BzBaseServerIF for the path again, so all reads and writes in this
			// class use the same base key under LocalMachine.
			return BzBaseServerIF.GetBaseRegistryKey();
		} 
    }
}
