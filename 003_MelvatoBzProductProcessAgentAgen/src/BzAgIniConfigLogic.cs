/*
 * Runs the agent's initial registration by reading and writing values under the application's base
 * key in HKEY_LOCAL_MACHINE and by calling the server through the auth, group and machine
 * interfaces. Most writers take a tray flag. When it is false they write directly through
 * RegistryUtil; when it is true they go through the agent local-control object, which
 * CheckAndSetUpAgentLocalControl fetches from BzEnvironment on first need. UpdateAgentInitData is
 * the main entry point. In approval mode it builds a request and hands it to
 * UpdateAgentInitConfigData, which stores the registration date, accept flags, device ID and asset
 * numbers. Otherwise it calls UpdMc, which assembles a machine request from the registry, the VDI
 * user and the hardware, then activates. The shared state is _agentLocalControl together with
 * authIFHelper, and SetupAgentLocalControl replaces both at once.
 */
using Microsoft.Win32;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Auth;
using Melvato.BzProduct.Functional.ServerInterface.Group;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Machine;
using Melvato.BzProduct.Functional.ServerInterface.Util;
using Melvato.Common;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using Environment = System.Environment;
using RegKeyBase = Melvato.Common.NcEnvironment;

namespace Melvato.BzProduct.Process.Agent.AgentInitConfig
{
    /// <summary>
    /// エージェントの初期登録機能で使用するメソッドを全て含む、エージェントの操作に関するロジッククラスです。
    /// </summary>
    public class BzAgIniConfigLogic : IBzAgIniConfigLogic
    {

        /// <summary>
        /// エージェントのローカルコントロールの参照
        /// </summary>
        private IAgentLocalControl _agentLocalControl = null;

        /// <summary>
        /// Used only by LoadInitialGroupData to look up the initial group on the server.
        /// </summary>
        private GroupIF groupIF = new GroupIF();
        /// <summary>
        /// Server calls for init-config fetch, init-config update and the asset-number activation
        /// check go through this instance.
        /// </summary>
        private AuthIF authIF = new AuthIF();
        /// <summary>
        /// Starts as a helper with no local control and is replaced by SetupAgentLocalControl. It
        /// supplies the boot HDD serial, periodic activation and the registry save that follows a
        /// successful UpdMc.
        /// </summary>
        private AuthIFHelper authIFHelper = new AuthIFHelper();

        /// <summary>
        /// 初期登録機能で使用するメソッドを全て含む、エージェントの操作に関するロジッククラスのコンストラクタです。
        /// </summary>
        public BzAgIniConfigLogic()
        {
        }

        /// <summary>
        /// エージェントのローカルプロセスをコントルールするクラスを取得し、自分自身にセットアップする
        /// </summary>
        public void SetupAgentLocalControl()
        {
            // The field and the helper are set together, so after setup the helper's work goes
            // through the same local-control object that the tray-mode registry writes use.
            _agentLocalControl = BzEnvironment.GetAgentLocalControl();
            authIFHelper = new AuthIFHelper(_agentLocalControl);
        }

        /// <summary>
        /// SetupAgentLocalControl() した結果を返します
        /// </summary>
        /// <returns> SetupAgentLocalControl() した結果</returns>
        /// <remarks> まだ SetupAgentLocalControl() 前なら null に成る</remarks>
        public IAgentLocalControl GetAgentLocalControl()
        {
            return _agentLocalControl;
        }

        /// <summary>
        /// 初回登録判定を行う
        /// </summary>
        /// <returns>常にtrue</returns>
        public static bool IsFirstRegist()
        {
            // The value read from the registry is discarded. The normal path and the catch path
            // both return true, so the state of the registry never changes the result; the only
            // effect is that an exception from the read is swallowed.
            try
            {
                RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag");
            }
            catch (Exception)
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// 承認フラグを更新する処理
        /// </summary>
        /// <param name="acceptFlag"></param>
        /// <returns>成功:true 失敗:false</returns>
        public bool UpdateRegAcceptFlag(BzDefine.AgentInitAcceptFlag acceptFlag, bool trayMode)
        {
            // Without tray mode, both flag entries are written directly and any exception turns
            // into false. In tray mode, BzAcceptFlag is written through local control with only an
            // exception logged, and the method's result is the bool returned by the second write,
            // to BzAgIniConfAcceptFlag. An exception from that second tray write is not caught
            // here.
            if (!trayMode)
            {
                try
                {
                    // Order matters: if writing BzAgIniConfAcceptFlag throws, BzAcceptFlag is
                    // never written and the method returns false. Each entry stores the enum's
                    // integer value as a decimal string.
                    RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag", ((int)acceptFlag).ToString());
                    RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAcceptFlag", ((int)acceptFlag).ToString());
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }
            else
            {
                // Both tray writes below need the local-control object, so it is obtained here
                // first if it is still null.
                CheckAndSetUpAgentLocalControl();
                try
                {
                    // The bool returned by this write is ignored. Only an exception is logged, and
                    // the method still goes on to the second entry.
                    _agentLocalControl.RL_SetRegStringData(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAcceptFlag", ((int)acceptFlag).ToString());
                }
                catch (Exception ex)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "BZ_ACCEPT_FLAGの更新に失敗しました。{0}", ex.Message);
                }

                // In tray mode this call's return value is the only success signal the caller
                // gets.
                return _agentLocalControl.RL_SetRegStringData(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag", ((int)acceptFlag).ToString());
            }
        }

        /// <summary>
        /// レジストリ"BzAgIniConfAcceptFlag"を更新する
        /// </summary>
        /// <param name="acceptFlag"></param>
        /// <returns>成功:true 失敗:false</returns>
        public bool UpdateRegAcceptFlag(String acceptFlag)
        {
            // Writes only BzAgIniConfAcceptFlag and stores the string exactly as passed, with no
            // check of its content. RegKeyBase is an alias of NcEnvironment, so this is the same
            // base key the other methods use.
            try
            {
                RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, RegKeyBase.AppBaseRegistryKey, "BzAgIniConfAcceptFlag", acceptFlag);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 申告時刻のレジストリ更新処理
        /// </summary>
        /// <param name="regDate">yyyy/MM/dd HH:mm:ss</param>
        /// <returns></returns>
        public bool UpdateRegAgIniConfRegistDate(String regDate, bool trayMode)
        {
            // SetRegString picks a direct write or a local-control write by the tray flag. This
            // method returns true whenever that call does not throw; any exception is logged and
            // turned into false.
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();

            try
            {
                SetRegString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRegistDate", regDate, trayMode);
            }
            catch (Exception e)
            {
                NcLogger.Error(myMethodBase, "レジストリの申告時刻を更新する処理が失敗しました。");
                NcLogger.TraceException(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// レジストリ"BzAgIniConfRegistDate"があるかを判定し
        /// registDateに取得した値を返却する
        /// </summary>
        /// <param name="registDate"></param>
        /// <returns></returns>
        public bool ExistBzAgIniRegConfData(ref String registDate)
        {
            // Existence is judged only by whether GetString throws. On an exception the caller's
            // registDate keeps its prior value and false is returned; on success it receives
            // whatever was read.
            try
            {
                registDate = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRegistDate");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 資産管理番号のレジストリ更新処理
        /// </summary>
        /// <param name="assetNo"></param>
        /// <returns>成功:true 失敗:false</returns>
        public bool UpdateRegAssetNo(string assetNo, bool trayFlag)
        {
            // Same write-then-catch pattern as the date update: the AssetNo entry goes through
            // SetRegString, and only an exception produces false.
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();

            try
            {
                SetRegString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "AssetNo", assetNo, trayFlag);
            }
            catch (Exception e)
            {
                NcLogger.Error(myMethodBase, "レジストリの資産管理番号を更新する処理が失敗しました。");
                NcLogger.TraceException(e);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 旧資産管理番号のレジストリ更新処理
        /// </summary>
        /// <param name="assetNo"></param>
        /// <returns>成功:true 失敗:false</returns>
        public bool UpdateRegOldAssetNo(string assetNo, bool trayFlag)
        {
            // UpdateAgentInitConfigData passes an empty string here to blank OLDASSETNO after a
            // new asset number has been stored.
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();
            try
            {
                SetRegString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "OLDASSETNO", assetNo, trayFlag);
            }
            catch (Exception e)
            {
                NcLogger.Error(myMethodBase, "レジストリの旧資産管理番号を更新する処理が失敗しました。");
                NcLogger.TraceException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初期登録グループ番号のレジストリ取得処理
        /// </summary>
        /// <returns>初期登録グループ番号</returns>
        public uint GetRegInitialGpidOrganization()
        {
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();
            // 0 is what the caller gets if the read fails. UpdMc only copies the value into the
            // request when it is above 0, so a failed read leaves the request's group unset.
            uint retGpId = 0;

            try
            {
                // This reads InitialGpidOrganization with the DWORD getter, whereas
                // LoadInitialGroupData reads the same entry with GetString and parses it.
                retGpId = RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "InitialGpidOrganization");
            }
            catch (Exception e)
            {
                NcLogger.Error(myMethodBase, "レジストリの所属グループ番号を取得する処理が失敗しました。");
                NcLogger.TraceException(e);
            }

            return retGpId;
        }

        /// <summary>
        /// 初期登録のグループ表示名 を レジストリから取得する
        /// </summary>
        /// <returns></returns>
        public string GetRegInitialGpDistNameOrganization()
        {
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();

            // The empty string is returned when the GpDistName entry is absent or when any
            // exception occurs. In both cases UpdMc still assigns the result to GpDistName.
            string gpDistName = "";
            try
            {
                // The value is read only after ContainsValue reports the entry, so an absent entry
                // yields "" without passing through the exception path.
                String gpDistEntryName = "GpDistName";
                if (RegistryUtil.ContainsValue(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, RegKeyBase.AppBaseRegistryKey, gpDistEntryName))
                {
                    gpDistName = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, RegKeyBase.AppBaseRegistryKey, gpDistEntryName);
                }

            }
            catch (Exception ex)
            {

                NcLogger.WriteException(ex);
            }

            return gpDistName;
        }
        /// <summary>
        /// 初期登録データをスーパーバイザのＤＢから取得し、初期登録グループを読み込む
        /// </summary>
        /// <param name="tenantNo"></param>
        /// <param name="initializeToken"></param>
        /// <param name="assetNo"></param>
        /// <param name="guid"></param>
        /// <param name="registDate">yyyy/MM/dd HH:mm:ss</param>
        /// <param name="trayMode"></param>
        /// <returns></returns>
        public BzResponse GetDisplayDataFromMachineInitData(int tenantNo, string initializeToken, string assetNo, string guid, String registDate, bool trayMode)
        {
            // A null or empty registDate sends no last-registration date. Any other value must
            // match yyyy/MM/dd HH:mm:ss exactly under the invariant culture; if it does not,
            // ParseExact throws FormatException, which this method does not catch.
            DateTime? lastRegistDate = null;
            if (!string.IsNullOrEmpty(registDate))
            {
                lastRegistDate = DateTime.ParseExact(registDate, "yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            }

            // An error response, or one that carries no data, is returned unchanged and no group
            // lookup is attempted.
            BzResponse response = authIF.GetAgentInitConfig(tenantNo, initializeToken, assetNo, guid, lastRegistDate);
            if (response.IsError() || !response.HasData())
            {
                return response;
            }

            // Assumes a successful response with data always carries AgentInitConfigData in
            // ResultData.
            AgentInitConfigData resultData = (AgentInitConfigData)response.ResultData;

            //グループを取得失敗しても初期化して続行する
            LoadInitialGroupData(ref resultData, trayMode, tenantNo, initializeToken);

            // The bool from LoadInitialGroupData is discarded, so the server response is returned
            // whether or not an initial group was applied.
            return response;
        }
        /// <summary>
        /// 初期登録グループの取得
        /// </summary>
        /// <param name="resultData"></param>
        /// <returns></returns>
        public bool LoadInitialGroupData(ref AgentInitConfigData resultData, int tenantNo, string initializeToken)
        {
            // Fixes trayFlag to false, so a group reset triggered by this overload writes to the
            // registry directly rather than through local control.
            return LoadInitialGroupData(ref resultData, false, tenantNo, initializeToken);
        }


        /// <summary>
        /// 初期登録グループの取得
        /// </summary>
        /// <param name="resultData"></param>
        /// <param name="trayFlag"></param>
        /// <returns></returns>
        public bool LoadInitialGroupData(ref AgentInitConfigData resultData, bool trayFlag, int tenantNo, string initializeToken)
        {
            // Each guard below returns false without touching resultData: the entry is missing,
            // the text is null or empty, the text is not an integer, or the number is 0. For
            // example, "abc" fails TryParse, "0" stops at the zero check, and "12" goes on to a
            // server lookup of group 12.
            if (!RegistryUtil.Exists(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "InitialGpidOrganization"))
            {
                return false;
            }


            string initialGpidOrganization = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "InitialGpidOrganization");
            if ((initialGpidOrganization == null) || (initialGpidOrganization.Length == 0))
            {
                return false;
            }

            int gpNo;
            if (!int.TryParse(initialGpidOrganization, out gpNo))
            {
                return false;
            }

            if (gpNo == 0)
            {
                return false;
            }

            GroupResponseData groupData = new GroupResponseData();
            // A failed lookup, or one that returns no data, logs two warnings, resets the registry
            // entry to "0" and returns false. A successful lookup fills resultData.
            BzResponse response = groupIF.GetSingleGroupInfo(gpNo, initializeToken, tenantNo);
            if (response.IsSuccess() && response.HasData())
            {
                groupData = (GroupResponseData)response.ResultData;
            }
            else
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "初期グループの取得に失敗しました。(GPID = " + gpNo + ")");
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "初期グループの値を初期化します。trayFlag[{0}]", trayFlag);

                if (!trayFlag)
                {
                    // Once the entry holds "0", the next call stops at the zero guard and makes no
                    // server request.
                    RegistryUtil.SetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "InitialGpidOrganization", "0");
                }
                else
                {
                    CheckAndSetUpAgentLocalControl();
                    // The bool from this tray write is ignored, so false is returned regardless of
                    // whether the reset was stored.
                    _agentLocalControl.RL_SetRegStringData(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "InitialGpidOrganization", "0");
                }
                return false;
            }

            // This is the only path that returns true, and it is the only one that sets SyGpNo and
            // SyGpName.
            resultData.SyGpNo = gpNo;
            resultData.SyGpName = groupData.GetGroupName();
            NcLogger.Information(MethodBase.GetCurrentMethod(), "初期グループの設定が存在します。(GPID = " + resultData.SyGpNo + ", GPNAME = " + resultData.SyGpName + ")");

            return true;
        }

        /// <summary>
        /// スーパーバイザへ初期登録情報の更新/エージェントのレジストリ情報の更新を実行する
        /// </summary>
        /// <param name="agentIniConfData">PC初期登録情報</param>
        /// <param name="configMode">登録モード</param>
        /// <param name="acceptMode">設定承認モード</param>
        /// <param name="trayFlag">トレイから使用する場合true</param>
        /// <param name="token">サーバーからの初期化済みトークン</param>
        /// <param name="isAssetIdNoUse">資産管理番号を使用しない場合true</param>
        /// <returns>応答</returns>
        public BzResponse UpdateAgentInitData(AgentInitConfigData agentIniConfData, BzDefine.AgentInitConfigMode configMode, BzDefine.AgentInitConfigAcceptMode acceptMode, bool trayFlag, string token, bool isAssetIdNoUse)
        {
            //PC初期登録情報への登録日時セットと GUIDのセットを行う
            agentIniConfData.RegistDate = DateTime.Now;
            // RegistDate is stamped with local time before the branch, so both paths carry it.
            // Guid is filled only when null; the approval conversion takes its own value from
            // BzEnvironment.GetGUID() regardless.
            if (agentIniConfData.Guid == null)
            {
                agentIniConfData.Guid = BzEnvironment.GetGUID();
            }

            //承認のみの場合はスーパバイザ情報に登録のみ
            if (acceptMode == BzDefine.AgentInitConfigAcceptMode.ACCEPT_MODE_YES)
            {
                // Message is cleared before the conversion, on the approval path only.
                agentIniConfData.Message = string.Empty;

                AgentInitConfigRequestData agentIniConfigRequestData = ConvertAcceptAgetntIniConfigRequestData(agentIniConfData, token);
                return UpdateAgentInitConfigData(agentIniConfigRequestData, trayFlag);
            }
            else
            {
                //trayflagの場合にAgentLocalControlの初期化が必要
                if (trayFlag)
                {
                    // When the tray flag is set, this ensures local control exists before UpdMc,
                    // whose flag writes go through SetRegString.
                    CheckAndSetUpAgentLocalControl();
                }
                // configMode is cast to its integer value because UpdMc branches on whether that
                // value equals 1.
                return UpdMc(agentIniConfData, (int)configMode, token, isAssetIdNoUse, trayFlag);
            }
        }
        /// <summary>
        /// スーパーバイザの初期登録情報に登録する為のPC初期登録情報の型変換を行う
        /// </summary>
        /// <param name="agentIniConf"></param>
        /// <returns></returns>
        public AgentInitConfigRequestData ConvertAcceptAgetntIniConfigRequestData(AgentInitConfigData agentIniConf, string token)
        {
            // TenantNo and Guid come from BzEnvironment rather than from agentIniConf. Most other
            // fields are copied one to one from the input.
            AgentInitConfigRequestData reqData = new AgentInitConfigRequestData();
            reqData.TenantNo = BzEnvironment.GetMyTenantNo();
            reqData.InitializeToken = token;
            reqData.AssetId = agentIniConf.AssetId;
            reqData.Guid = BzEnvironment.GetGUID();
            reqData.AssetIdUpdate = agentIniConf.AssetIdUpdate;
            reqData.UserName = agentIniConf.UserName;
            reqData.RegistDate = agentIniConf.RegistDate;

            // Group numbers are copied only when positive. A zero or negative value leaves the
            // request's default in place.
            if (agentIniConf.SyGpNo > 0)
            {
                reqData.SyGpNo = agentIniConf.SyGpNo;
            }
            if (agentIniConf.SeGpNo > 0)
            {
                reqData.SeGpNo = agentIniConf.SeGpNo;
            }

            // The accept flag is always sent as ACCEPTED's integer string, whatever state the
            // input holds.
            reqData.AcceptFlag = ((int)(BzDefine.AgentInitAcceptFlag.ACCEPTED)).ToString();

            reqData.PcName = agentIniConf.PcName;
            reqData.ExecUserName = agentIniConf.ExecUserName;
            reqData.ExecUserSameFlag = agentIniConf.ExecUserSameFlag;
            reqData.UseStatusCode = agentIniConf.UseStatusCode;
            reqData.UseStatus = agentIniConf.UseStatus;
            reqData.Memo = agentIniConf.Memo;
            reqData.EmployeeNo = agentIniConf.EmployeeNo;
            reqData.EmployeeCode = agentIniConf.EmployeeCode;
            reqData.EmployeeName = agentIniConf.EmployeeName;

            //ハードウェア情報を取得して格納
            reqData.HddSerialNo = HardInformation.GetBootHddSerial();
            NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "AgentInitConfigRequestData.HddSerialNo [{0}]", reqData.HddSerialNo);
            // One MAC entry is added per item of the NIC list, in list order. An empty list sends
            // an empty, non-null MacAddress list.
            List<NicInfoRequestData> nicInfoList = AuthIFHelper.GetNicInfoList();
            reqData.MacAddress = new List<String>();
            foreach (NicInfoRequestData nicInfo in nicInfoList)
            {
                reqData.MacAddress.Add(nicInfo.MacAddress);
            }
            NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "AgentInitConfigRequestData.MacAddress [{0}]", string.Join(",", reqData.MacAddress.ToArray()));

            //クローニング情報を取得して格納
            reqData.AssetIdNumberingFlag = agentIniConf.AssetIdNumberingFlag;
            reqData.AssetIdPrefix = agentIniConf.AssetIdPrefix;
            reqData.CloningMode = agentIniConf.CloningMode;

            NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "AgentInitConfigRequestData..AssetIdNumberingFlag[{0}] AssetIdPrefix[{1}] CloningMode[{2}]", reqData.AssetIdNumberingFlag, reqData.AssetIdPrefix, reqData.CloningMode);
            // 接尾語で採番されたら、採番後の資産管理番号を通知する
            if (agentIniConf.AssetIdNumberingFlag.Equals(((int)BzDefine.AutoNumberingFlagForDeviceService.SUFFIX_NUMBERING).ToString()))
            {
                // Only when the numbering flag equals SUFFIX_NUMBERING's integer string can
                // GetUpdateAssetInfoByPrefix overwrite the asset ID, the numbering flag and the
                // prefix on reqData.
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "AssetIdNumberingFlag[{0}]", agentIniConf.AssetIdNumberingFlag);
                GetUpdateAssetInfoByPrefix(reqData);
            }
            // The same reqData instance is returned, including any prefix-based changes made
            // above.
            return reqData;
        }


        /// <summary>
        /// スーパーバイザに初期登録情報を登録する(アクティベーション)
        /// </summary>
        /// <param name="agentIniConf">PC初期登録情報</param>
        /// <param name="configMode">登録モード</param>
        /// <param name="token">サーバーからの初期化済みトークン</param>
        /// <param name="isAssetIdNoUse">資産管理番号を使用しない場合true</param>
        /// <param name="trayMode">トレイから使用する場合true</param>
        /// <returns>応答</returns>
        public BzResponse UpdMc(AgentInitConfigData agentIniConf, int configMode, string token, bool isAssetIdNoUse, bool trayMode)
        {
            // A new MachineIF and request are built for every call. Only the configMode value 1
            // takes the registry-driven branch, and every other value copies from agentIniConf.
            MachineIF machineIF = new MachineIF();
            MachineRequestData mcData = new MachineRequestData();
            List<uint> adapterIndexList;
            string autoNumberingType;

            // With configMode 1, the asset number and group come from local sources and the user
            // fields stay at their defaults. For example, with isAssetIdNoUse false and
            // StringUtil.IsNull reporting the registry asset number as missing, the number is
            // generated from the machine name.
            if (1 == configMode)
            {
                if (isAssetIdNoUse)
                {
                    mcData.AssetIdUpd = MelvatoCA.GenerateAssetNoForAssetIdNoUseOpt();
                }
                else
                {
                    //レジストリに登録されている資産管理番号を送付する。空なら、Machine名から生成する
                    mcData.AssetIdUpd = BzEnvironment.GetMyAssetNo();
                    if (StringUtil.IsNull(mcData.AssetIdUpd))
                    {
                        mcData.AssetIdUpd = MelvatoCA.GenerateAssetNoFromMachineName(BzEnvironment.GetMyMachineName());
                    }
                }

                // A failed registry read yields 0, which leaves SyozokuGroupNo unset.
                uint SyGpNo = GetRegInitialGpidOrganization();
                if (SyGpNo > 0)
                {
                    mcData.SyozokuGroupNo = SyGpNo;
                }
                // GpDistName is always assigned in this branch, and is "" when the entry is
                // absent.
                mcData.GpDistName = GetRegInitialGpDistNameOrganization();
            }
            else
            {
                // 渡された情報を使用
                mcData.AssetIdUpd = agentIniConf.AssetId;
                // As in the approval conversion, group numbers are sent only when positive.
                if (agentIniConf.SyGpNo > 0)
                {
                    mcData.SyozokuGroupNo = agentIniConf.SyGpNo;
                }
                if (agentIniConf.SeGpNo > 0)
                {
                    mcData.SecchiGroupId = agentIniConf.SeGpNo;
                }
                // User, status and memo fields are copied only in this branch, so configMode 1
                // never sends them.
                mcData.UserName = agentIniConf.UserName;
                mcData.ExecUserName = agentIniConf.ExecUserName;
                mcData.UseStatus = agentIniConf.UseStatus;
                mcData.UseStatusCode = agentIniConf.UseStatusCode;
                mcData.Memo = agentIniConf.Memo;


            }


            // VDIで使用する場合、ログインユーザ名を資産管理番号とする
            if (BzEnvironment.IsVdiEnvironment())
            {
                // In a VDI environment the asset number chosen by either branch above is
                // overwritten by the login user name.
                string userName = UserInformation.CurrentUserName();

                if (string.IsNullOrEmpty(userName))
                {
                    // The process's own user name is used as a fallback only when the current
                    // Windows identity is not the LocalSystem account; under LocalSystem userName
                    // stays empty.
                    if (!WindowsIdentity.GetCurrent().IsSystem)
                    {
                        userName = System.Environment.UserName;
                    }
                }

                // domainを除いたユーザ名を資産管理番号に設定
                mcData.AssetIdUpd = (userName == null) ? null : userName.Substring(userName.IndexOf("\\") + 1);

                // The domain prefix was stripped just above: for "ab\\cd", IndexOf returns 2 and
                // Substring(3) gives "cd", and a name with no backslash gives IndexOf -1, so
                // Substring(0) keeps the whole name. An empty result returns the VDI not-logged-in
                // response before any server call.
                if (string.IsNullOrEmpty(mcData.AssetIdUpd))
                {
                    return new BzResponse { Result = false, DetailStatusCode = BzResponse.DETAIL_STATUS_CODE_VDI_NOT_USER_LOGIN };
                }

                // vdi 仮想デスクトップのグローバルＩＤを設定する
                mcData.VdiGuid = BzEnvironment.GetVdiGuid();
            }

            // The machine name, HDD serial, NIC list and MAC addresses are gathered on every call,
            // whatever the mode or environment.
            mcData.MachineName = BzEnvironment.GetMyMachineName();
            mcData.HddSerialNo = authIFHelper.GetBootHddSerial();
            mcData.NicInfoList = AuthIFHelper.GetNicInfoList();

            // The indices of all network adapters are collected first, and the MAC lookup then
            // runs over that list.
            adapterIndexList = new List<uint>();
            adapterIndexList.AddRange(NetworkInformation.GetNetworkAdapterAllIndex());
            mcData.MacAddress = NetworkInformation.GetMACAdressFromAllNics(adapterIndexList, 0);
            NcLogger.Information(MethodBase.GetCurrentMethod(), "mcData:HddSerialNo [{0}]", mcData.HddSerialNo);
            NcLogger.Information(MethodBase.GetCurrentMethod(), "mcData:MacAddress  [{0}]", string.Join(",", mcData.MacAddress.ToArray()));

            // Cloning mode and numbering type are read from the registry, each defaulting to "0"
            // when the read fails. The numbering type is then mapped to the device-service flag
            // string.
            mcData.CloningMode = GetCloningMode();
            autoNumberingType = GetAutoNumberingType();
            mcData.AssetIdNumberingFlag = GetAssetIdNumberingFlag(autoNumberingType);
            // 採番方式がSUFFIX_NUMBERINGの場合、プレフィックスを取得する
            if (mcData.AssetIdNumberingFlag.Equals(((int)BzDefine.AutoNumberingFlagForDeviceService.SUFFIX_NUMBERING).ToString()))
            {
                // A prefix is read and sent only for suffix numbering; otherwise AssetIdPrefix
                // keeps its default.
                mcData.AssetIdPrefix = GetPlefix();
            }
            NcLogger.Information(MethodBase.GetCurrentMethod(), "mcData:CloningMode[{0}]", mcData.CloningMode);
            NcLogger.Information(MethodBase.GetCurrentMethod(), "mcData:AssetIdPrefix[{0}]", mcData.AssetIdPrefix);
            NcLogger.Information(MethodBase.GetCurrentMethod(), "mcData:AssetIdNumberingFlag[{0}]", mcData.AssetIdNumberingFlag);
            NcLogger.Information(MethodBase.GetCurrentMethod(), "mcData:AssetIdUpd[{0}]", mcData.AssetIdUpd);

            // The tenant and the initialization token are set for every request, just before the
            // upgrade and employee fields.
            mcData.TenantNo = BzEnvironment.GetMyTenantNo();
            mcData.InitializeToken = token;

            // UpgradeFlag is set only when the registry-backed upgrade flag is exactly 1;
            // otherwise it keeps its default.
            if (BzEnvironment.GetBzAgInitConfigUpgradeFlag() == 1)
            {
                //アップグレードからの初期調査の場合は、アップグレードフラグをtrueにして送付する
                mcData.UpgradeFlag = true;
            }

            // A null agentIniConf can reach this point only when configMode is 1, because the
            // other branch reads its fields. EmployeeNo is then sent as -1.
            if (agentIniConf == null)
            {
                mcData.EmployeeNo = -1;
            }
            else
            {
                mcData.EmployeeNo = agentIniConf.EmployeeNo;
            }

            // This check repeats the VDI test made above, and the machine type goes out as a
            // string code.
            if (BzEnvironment.IsVdiEnvironment())
            {
                mcData.MachineType = "1"; //1：VDI端末
            }
            else
            {
                mcData.MachineType = "0"; //0：エージェント端末
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "アクティベーションを実行します。資産管理番号={0}", mcData.AssetIdUpd);


            // The single activation call. Every registry update that follows depends on its
            // outcome.
            BzResponse retResponse = machineIF.UpdMc(mcData);
            // On success the auto-numbering error flag is reset to "0". If the server returns a
            // non-empty AssetId, it replaces the local one before SaveRegistryAfterUpdMc stores
            // the results. For example, a request sent with "A" and answered with "B" is saved as
            // "B".
            if (retResponse.IsSuccess())
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "アクティベーションが成功しました。資産管理番号={0}", mcData.AssetIdUpd);
                MachineResponseData resultData = (MachineResponseData)retResponse.ResultData;
                //クローニングの自動採番エラーフラグを初期化して格納する
                UpdateCloningAutoNumErrFlag("0", trayMode);
                if (!String.IsNullOrEmpty(resultData.AssetId))
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "資産管理番号の修正。元資産管理番号={0}、新資産管理番号={1}", mcData.AssetIdUpd, resultData.AssetId);
                    mcData.AssetIdUpd = resultData.AssetId;
                }
                authIFHelper.SaveRegistryAfterUpdMc(resultData, mcData.AssetIdUpd);

            }
            else
            {
                // On failure the error flag is set to "1" and the server response is returned as
                // is, so the caller sees the server's status.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "エージェントの初期登録データをサーバに登録する処理が失敗しました。");
                //クローニングの自動採番エラーフラグを格納する
                UpdateCloningAutoNumErrFlag("1", trayMode);
                return retResponse;
            }

            return retResponse;
        }


        /// <summary>
        /// Builds an empty AgentInitConfigData, sets AssetId only when assetId is non-empty, and
        /// always runs in non-tray mode. EmployeeNo comes from the new object's default.
        /// </summary>
        public BzResponse UpdMc(int configMode, string token, bool isAssetIdNoUse, string assetId)
        {
            AgentInitConfigData agentIniConf = new AgentInitConfigData();
            if (!string.IsNullOrEmpty(assetId))
            {
                agentIniConf.AssetId = assetId;
            }

            return UpdMc(agentIniConf, configMode, token, isAssetIdNoUse, false);
        }


        /// <summary>
        /// 定期アクティベーション
        /// </summary>
        /// <returns></returns>
        public BzResponse PeriodicActivation()
        {
            // When activation succeeds with data, the tenant option is saved through local control
            // if it is set up, and through AgentManager otherwise. A failed save marks the
            // response as failed with LOCAL_TENANT_OPTION_SAVE_ERROR but keeps its result data.
            BzResponse response = authIFHelper.PeriodicActivation();

            if (response.IsSuccess() && response.HasData())
            {
                // 定期アクティベーションのレスポンスにTenantOptionが含まれているので保存
                PeriodicActivationResponse resultData = (PeriodicActivationResponse)response.ResultData;

                if (_agentLocalControl != null)
                {
                    if (!_agentLocalControl.RL_SaveTenantOption(resultData))
                    {
                        response.Result = false;
                        response.ClientSideError = BzResponse.ClientError.LOCAL_TENANT_OPTION_SAVE_ERROR;
                    }
                }
                else
                {
                    if (!AgentManager.SaveTenantOption(resultData).IsSuccess())
                    {
                        response.Result = false;
                        response.ClientSideError = BzResponse.ClientError.LOCAL_TENANT_OPTION_SAVE_ERROR;
                    }
                }

            }
            return response;
        }


        #region メソッド：CheckAndSetUpAgentLocalControl
        /// <summary>
        /// エージェントのローカルコントロールのセットアップを行う
        /// </summary>
        private void CheckAndSetUpAgentLocalControl()
        {
            // Setup runs only while the field is null, so once local control exists, later calls
            // keep the same control and helper.
            if (_agentLocalControl == null)
            {
                SetupAgentLocalControl();
            }
        }
        #endregion

        #region メソッド：UpdateAgentInitConfigData
        /// <summary>
        /// 承認用のメソッド
        /// 初期登録情報をスーパーバイザのＤＢに登録し、エージェントのレジストリ情報を更新する
        /// </summary>
        /// <param name="agentIniConfData">初期登録情報</param>
        /// <param name="trayFlag">トレイから使用する場合true</param>
        /// <returns>応答</returns>
        private BzResponse UpdateAgentInitConfigData(AgentInitConfigRequestData agentIniConfData, bool trayFlag)
        {
            // On a server error only the auto-numbering error flag is set to "1", and no other
            // registry value changes. On success the flag is reset to "0", and then the date, the
            // accept flags, the device ID, the asset number and the old asset number are written
            // in that order.
            BzResponse updateResponseData = authIF.UpdAgentInitConfig(agentIniConfData);
            // 初期登録データ登録結果の判定
            if (updateResponseData.IsError())
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "エージェントの初期登録データをサーバに登録する処理が失敗しました。");

                //クローニングの自動採番エラーフラグを格納する
                UpdateCloningAutoNumErrFlag("1", trayFlag);
                return updateResponseData;
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "エージェントの初期登録データをサーバに登録する処理が成功しました。資産管理番号={0}", agentIniConfData.AssetId);

            // Assumes a successful response always carries AgentInitConfigResponseData. The date
            // written below uses the invariant yyyy/MM/dd HH:mm:ss pattern, which
            // GetDisplayDataFromMachineInitData parses back.
            AgentInitConfigResponseData resultData = (AgentInitConfigResponseData)updateResponseData.ResultData;
            // 初期登録データ登録時のレスポンスをログに記録
            NcLogger.Information(MethodBase.GetCurrentMethod(),
                "エージェントの初期登録のレスポンス 資産管理番号[{0}] 採番結果[{1}] 詳細エラーコード[{2}]",
                resultData.AssetId, resultData.CloningAutoNumErrFlag, updateResponseData.DetailStatusCode
            );

            //クローニングの自動採番エラーフラグを初期化して格納する
            UpdateCloningAutoNumErrFlag("0", trayFlag);

            // 申告時刻、初期設定承認状態フラグ、資産管理番号レジストリ更新
            // 申告時刻
            if (!UpdateRegAgIniConfRegistDate(agentIniConfData.RegistDate.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo), trayFlag))
            {
                // A failure in this update or in the next two is only logged. Processing
                // continues, and the server response returned to the caller is not changed.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "申告時刻のレジストリ更新に失敗しました。");
            }
            // 初期設定承認状態フラグ
            if (!UpdateRegAcceptFlag(BzDefine.AgentInitAcceptFlag.ACCEPTED, trayFlag))
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "初期設定承認状態フラグのレジストリ更新に失敗しました。");
            }
            // 端末ID   
            if (!ClearDeviceID(trayFlag))
            {
                // In tray mode ClearDeviceID uses _agentLocalControl without setting it up. Here
                // the earlier flag write through SetRegString has already done that setup.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "端末IDのレジストリ更新に失敗しました。");
            }


            // 資産管理番号
            // 返却値に値がある場合は、採番した場合に必要となるので返却値をレジストリに更新する

            String resRegistAssetNo = agentIniConfData.AssetId;

            // The server-assigned asset number wins when present. For example, a request sent with
            // "A" and answered with "B" stores "B"; an empty reply keeps "A".
            if (StringUtil.IsNotNull(resultData.AssetId))
            {
                resRegistAssetNo = resultData.AssetId;
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "資産管理番号[{0}]でレジストリを更新", resRegistAssetNo);
            // The results of both asset-number writes are ignored; each one logs its own failure.
            UpdateRegAssetNo(resRegistAssetNo, trayFlag);
            //旧資産管理番号のレジストリを空にする
            UpdateRegOldAssetNo(string.Empty, trayFlag);

            return updateResponseData;
        }
        #endregion

        #region メソッド：SetRegString
        /// <summary>
        /// Chooses a direct registry write or a local-control write. The local-control bool is
        /// discarded, and an exception from either path propagates to the caller, whose catch turns
        /// it into false.
        /// </summary>
        private void SetRegString(RegistryUtil.Hkey hkey, string regkeyBase, string regKey, string regValue, bool trayFlag)
        {
            if (!trayFlag)
            {
                RegistryUtil.SetString(hkey, regkeyBase, regKey, regValue);
            }
            else
            {
                CheckAndSetUpAgentLocalControl();
                _agentLocalControl.RL_SetRegStringData(hkey, regkeyBase, regKey, regValue);
            }
        }
        #endregion

        #region メソッド：SetRegDword
        /// <summary>
        /// Local control takes an int, so the uint is cast. In the default unchecked context a
        /// value such as 4294967295 arrives as -1.
        /// </summary>
        private void SetRegDword(RegistryUtil.Hkey hkey, string regkeyBase, string regKey, uint regValue, bool trayFlag)
        {
            if (!trayFlag)
            {
                RegistryUtil.SetDword(hkey, regkeyBase, regKey, regValue);
            }
            else
            {
                CheckAndSetUpAgentLocalControl();
                _agentLocalControl.RL_SetRegDwordData(hkey, regkeyBase, regKey, (int)regValue);
            }
        }
        #endregion


        #region 初期登録制御の為のメソッド
        /// <summary>
        /// 承認用のメソッド
        /// 資産管理番号が存在するかの判定を行う
        /// </summary>
        /// <param name="tenantNo">テナント番号</param>
        /// <param name="assetNo">資産管理番号</param>
        /// <returns>応答</returns>
        public BzResponse IsExistAssetNo(int tenantNo, string initializeToken, string assetNo, out bool result)
        {
            // result stays false unless the check succeeds with data. A ResultData of 1 gives
            // false and any other integer gives true, so 2 gives true.
            result = false;

            BzResponse retResponse = CheckAssetNo(tenantNo, initializeToken, assetNo);

            if (retResponse.IsSuccess() && retResponse.HasData())
            {
                int apirestResp = (int)retResponse.ResultData;
                result = ((1 == apirestResp) ? false : true);
            }

            return retResponse;
        }
        /// <summary>
        /// 承認用のメソッド
        /// 登録可能な資産番号か否かを確認を行う
        /// </summary>
        /// <param name="tenantNo">テナント番号</param>
        /// <param name="assetNo">資産管理番号</param>
        /// <returns>応答</returns>
        public BzResponse CheckCanRegistAssetNo(int tenantNo, string initializeToken, string assetNo, out bool result)
        {
            // Shares CheckAssetNo with IsExistAssetNo but reads the reply differently: 3 gives
            // false and any other value gives true. Each method makes its own server round trip.
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();

            NcLogger.Trace(myMethodBase, "CheckCanRegistAssetNo() 開始");

            result = false;
            BzResponse retResponse = CheckAssetNo(tenantNo, initializeToken, assetNo);

            if (retResponse.IsSuccess() && retResponse.HasData())
            {
                int apirestResp = (int)retResponse.ResultData;
                result = ((3 == apirestResp) ? false : true);
            }

            return retResponse;
        }

        /// <summary>
        /// 資産の登録可能チェックのメソッド
        /// </summary>
        /// <param name="tenantNo">テナント番号</param>
        /// <param name="assetNo">資産管理番号</param>
        /// <returns>応答</returns>
        private BzResponse CheckAssetNo(int tenantNo, string initializeToken, string assetNo)
        {
            // NicInfo取得
            List<string> macList = AuthIFHelper.GetMacAddressList();
            // HDDシリアル番号取得
            string hddSerialNo = authIFHelper.GetBootHddSerial();
            // The MAC list and boot HDD serial are collected fresh on every call and sent with the
            // asset number to the activation check.
            return authIF.IsInitActivation(tenantNo, initializeToken, assetNo, hddSerialNo, macList);
        }
        #endregion

        #region PC初期登録制御(エージェント)のRegistry操作、フラグチェック等のメソッド        

        #region IsExistRegAcceptFlag
        /// <summary>
        /// 承認フラグがレジストリに存在するかを返します。
        /// </summary>
        /// <returns>true:存在する false:存在しない</returns>
        public static bool IsExistRegAcceptFlag()
        {
            // Existence is judged by whether GetString throws. The value itself is never examined,
            // and the local variable is never assigned.
            string AcceptFlag = String.Empty;

            try
            {
                RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region RegAcceptFlagIsAccepted
        /// <summary>
        /// レジストリの承認フラグが "1" であるかを返す
        /// </summary>
        /// <returns>true:"1" false:それ以外、または取得失敗</returns>
        public static bool RegAcceptFlagIsAccepted()
        {
            // The comparison is exact and ordinal, so only "1" counts; for example " 1" or "01"
            // gives false. A read failure also gives false, without logging.
            String AcceptFlag = String.Empty;
            try
            {
                AcceptFlag = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag");
            }
            catch (Exception)
            {
                return false;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "RegAcceptFlagIsAccepted レジストリの承認フラグ={0}", AcceptFlag);

            return AcceptFlag.Equals("1");

        }
        #endregion

        #region RegAcceptFlagIsNotAccepted
        /// <summary>
        /// レジストリの承認フラグが "0" であるかを返す
        /// </summary>
        /// <returns>true:"0" false:それ以外、または取得失敗</returns>
        public static bool RegAcceptFlagIsNotAccepted()
        {
            // Mirrors the accepted check, but against "0". A failed read returns false, so a
            // missing entry is neither accepted nor not accepted.
            String AcceptFlag = String.Empty;
            try
            {
                AcceptFlag = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfAcceptFlag");
            }
            catch (Exception)
            {
                return false;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "レジストリの承認フラグ={0}", AcceptFlag);

            return AcceptFlag.Equals("0");
        }
        #endregion

        #region RegBzAgInitConfRunFlagIsNotRun
        /// <summary>
        /// 初期登録要求未実行であるかを判定する
        /// </summary>
        /// <returns>"0”または取得失敗:true 初期登録要求未実行  "0”以外:false</returns>
        public static bool RegBzAgInitConfRunFlagIsNotRun()
        {
            // A failed read counts as not run and returns true. Otherwise the value must equal
            // NOT_ALIVE's integer string exactly.
            String AgInitConfRunFlag = String.Empty;
            try
            {
                AgInitConfRunFlag = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRunFlag");
            }
            catch (Exception)
            {
                return true;
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "レジストリのエージェント初期登録機能の起動フラグ={0}", AgInitConfRunFlag);

            return AgInitConfRunFlag.Equals(((int)BzDefine.AgentInitRunFlag.NOT_ALIVE).ToString());

        }
        #endregion

        #region UpdateRegBzAgInitConfRunFlag
        /// <summary>
        /// エージェントの初期登録実行中フラグに値をセットする。
        /// </summary>
        /// <param name="agentInitRunFlag">エージェントの初期登録実行中フラグ</param>
        /// <param name="trayMode">トレイアプリ使用画面フラグ</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool UpdateRegBzAgInitConfRunFlag(BzDefine.AgentInitRunFlag agentInitRunFlag, bool trayMode)
        {
            // Both paths write the enum's integer as a string to the same entry. In tray mode the
            // bool from local control is the result.
            if(!trayMode)
            {
                return BzEnvironment.UpdateRegBzAgInitConfRunFlag(((int)agentInitRunFlag).ToString());
            }
            else
            {
                CheckAndSetUpAgentLocalControl();
                return _agentLocalControl.RL_SetRegStringData(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "BzAgIniConfRunFlag", ((int)agentInitRunFlag).ToString());
            }
        }
        #endregion

        #region GenerateAndGetGUID
        /// <summary>
        /// GUIDを作成し、取得する(レジストリが書き込める権限で起動されなければならない)
        /// </summary>
        /// <param name="trayMode">true:トレイ false:Senju</param>
        /// <returns></returns>
        internal string GenerateAndGetGUID(bool trayMode)
        {
            // 返却処理が異なっていることにより処理をわけています
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();

            // Outside tray mode, generation is delegated to BzEnvironment. In tray mode a new GUID
            // is written through local control every time, even when one already exists, and the
            // stored value is then read back. Any exception gives null.
            try
            {
                if (!trayMode)  //Senjuの場合
                {
                    return BzEnvironment.GenerateAndGetGUID();
                }
                else
                {
                    // The "N" format yields 32 hex digits with no hyphens or braces.
                    string strGUID = System.Guid.NewGuid().ToString("N");

                    SetRegString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "GUID",
                        strGUID, trayMode);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(myMethodBase, "GUIDを取得、もしくは作成する処理が失敗しました。");
                NcLogger.TraceException(e);
                return null;
            }

            // Only the tray path reaches this line, so its result is whatever
            // BzEnvironment.GetGUID reads after the write.
            return BzEnvironment.GetGUID();
        }
        #endregion

        /// <summary>
        /// GUIDを作成し、取得する(レジストリが書き込める権限で起動しなければならない) ※既に生成されていたらそれをそのまま返す
        /// </summary>
        /// <param name="trayMode">true:トレイ false:Senju</param>
        /// <returns></returns>
        public string GenerateOrGetGUID(bool trayMode)
        {
            // Generation happens only when GetGUID returns null, so an empty string counts as an
            // existing GUID and is returned as is.
            string strGUID = BzEnvironment.GetGUID();
            if (strGUID == null)
            {
                strGUID = GenerateAndGetGUID(trayMode);
            }
            return strGUID;
        }

        #region ClearDeviceID
        /// <summary>
        /// 端末IDをクリアする(レジストリが書き込める権限で起動されなければならない)
        /// </summary>
        /// <param name="trayMode">true:トレイ false:Senju</param>
        internal bool ClearDeviceID(bool trayMode)
        {
            // In tray mode the device ID is blanked through local control and that call's bool is
            // ignored. An exception from either path gives false.
            try
            {
                if (!trayMode)  //Senjuの場合
                {
                    BzEnvironment.ClearMyDeviceID();
                }
                else
                {
                    _agentLocalControl.RL_SetRegStringData(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "DeviceID",
                        string.Empty);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region SaveRegistry
        /// <summary>
        /// 保存レジストリに書き込む処理
        /// </summary>
        /// <param name="trayMode">true:トレイ false:Senju</param>
        public bool SaveRegistry(bool trayMode)
        {
            // The tray path uses the local control's VDI save, and the other path calls
            // VDIDataControlLogic directly. Only an exception produces false.
            try
            {
                if (trayMode)
                {
                    _agentLocalControl.RL_SaveVdiRegistry();
                }
                else
                {
                    VDIDataControlLogic.SaveVdiData(false, false, true);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region GetCloningRegistry
        /// <summary>
        /// 資産管理番号の採番方式をレジストリから取得する
        /// </summary>
        /// <returns>自動採番区分(取得失敗時は"0")</returns>
        public string GetAutoNumberingType()
        {
            // "0" is returned both on success with that value and on failure. UpdMc passes the
            // result straight to GetAssetIdNumberingFlag.
            string narr = "0";

            try
            {
                narr = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "AutoNumberingType"
                    );
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "資産管理番号採番方式の取得に失敗しました。{0}", ex.Message);
                NcLogger.WriteException(ex);
                narr = "0";
            }

            return narr;
        }
        /// <summary>
        /// クローニング処理状態区分をレジストリから取得する
        /// </summary>
        /// <returns>クローニング処理状態区分(取得失敗時は"0")</returns>
        public string GetCloningMode()
        {
            // Same default-to-"0" pattern. UpdMc sends this value unchanged as CloningMode.
            string reg = "0";

            try
            {
                reg = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "CloningMode"
                    );
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "クローニング情報の取得に失敗しました。{0}", ex.Message);
                NcLogger.WriteException(ex);
                reg = "0";
            }

            return reg;
        }
        /// <summary>
        /// クローニング完了フラグをレジストリから取得する
        /// </summary>
        /// <returns>クローニング完了区分(取得失敗時は"0")</returns>
        public string GetCloningCompleteFlag()
        {
            // Same read pattern for the cloning-complete flag. A failure is logged and "0" is
            // returned.
            string reg = "0";

            try
            {
                reg = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "CloningCompleteFlag"
                    );
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "クローニング完了フラグの取得に失敗しました。{0}", ex.Message);
                NcLogger.WriteException(ex);
                reg = "0";
            }

            return reg;
        }
        /// <summary>
        /// クローニング用のキー(Path、Entry、Data)をOSのビット数に応じて取得する
        /// 取得失敗時はすべて空文字
        /// </summary>
        public void GetCloningReg(out string regKey, out string regEntry, out string regData)
        {
            // The three outputs start empty, so callers always get assigned values. The 64-bit or
            // 32-bit entry names are chosen by OS bitness.
            regKey = string.Empty;
            regEntry = string.Empty;
            regData = string.Empty;

            try
            {
                if (OsInformation.Is64BitOS())
                {
                    regKey = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "CloningRegKey64"
                    );
                    regEntry = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "CloningRegEntry64"
                    );
                    regData = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "CloningRegData64"
                    );
                }
                else
                {
                    regKey = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "CloningRegKey32"
                    );
                    regEntry = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "CloningRegEntry32"
                    );
                    regData = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "CloningRegData32"
                    );
                }
            }
            catch (Exception ex)
            {
                // Any failure resets all three outputs to empty, so a partial read, such as a key
                // without its entry, is never returned.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "CloningRegistryの取得に失敗しました。{0}", ex.Message);
                NcLogger.WriteException(ex);
                regKey = string.Empty;
                regEntry = string.Empty;
                regData = string.Empty;
            }
        }
        /// <summary>
        /// プレフィックス情報の取得
        /// </summary>
        /// <returns>プレフィックス情報</returns>
        public string GetPlefix()
        {
            // Reads the PrefixFile entry. UpdMc calls this only for suffix numbering, and a
            // failure yields "".
            string prefile = "";

            try
            {
                prefile = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "PrefixFile"
                    );
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "プレフィックス情報の取得に失敗しました。{0}", ex.Message);
                NcLogger.WriteException(ex);
                prefile = "";
            }

            return prefile;
        }
        #endregion

        #region UpdateCloningAutoNumErrFlag
        /// <summary>
        /// クローニングの自動採番エラーフラグのレジストリ更新処理
        /// </summary>
        /// <param name="regDate">自動採番エラーフラグの値</param>
        /// <returns></returns>
        public bool UpdateCloningAutoNumErrFlag(String regDate, bool trayMode)
        {
            // The parameter carries the flag value, not a date. UpdMc and
            // UpdateAgentInitConfigData pass "0" after success and "1" after failure, and the
            // value is written as given.
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();

            try
            {
                NcLogger.Trace(myMethodBase, "自動採番エラーフラグを更新する[{0}] trayMode[{1}]", regDate, trayMode);
                SetRegString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "CloningAutoNumErrFlag", regDate, trayMode);
            }
            catch (Exception e)
            {
                NcLogger.Error(myMethodBase, "自動採番エラーフラグを更新する処理が失敗しました。");
                NcLogger.TraceException(e);
                return false;
            }

            return true;
        }
        #endregion

        #region GetAssetIdNumberingFlag
        /// <summary>
        /// エージェントが使用する資産管理番号採番方式から
        /// デバイスサービスへ送るマシン採番方式を取得する
        /// </summary>
        /// <param name="szNumberingType">文字列のマシン採番方式</param>
        /// <returns>文字列of enum AutoNumberingFlagForDeviceService</returns>
        public string GetAssetIdNumberingFlag(string szNumberingType)
        {
            // Maps by member name. The input string is parsed into AutoNumberingType, the method
            // looks for an AutoNumberingFlagForDeviceService member with the same name, and it
            // returns that member's integer as a decimal string. If the type parses to member X
            // and the device-service enum has an X with value n, the result is "n". No matching
            // name, or a parse failure, gives null.
            MethodBase myMethodBase = MethodBase.GetCurrentMethod();

            try
            {
                // 文字列をenumに変換
                BzDefine.AutoNumberingType autoNumberingType =
                    EnumUtil.Parse<BzDefine.AutoNumberingType>(szNumberingType);

                // 'AutoNumberingFlagForDeviceService' のフィールド列挙
                foreach (string strEnumName in Enum.GetNames(typeof(BzDefine.AutoNumberingFlagForDeviceService)))
                {
                    NcLogger.Trace(myMethodBase,
                        String.Format("GetAssetIdNumberingFlag() autoNumberingType[{0}] Enum.GetNames[{1}]",
                            autoNumberingType.ToString(),
                            strEnumName
                        ));

                    // 'AutoNumberingType' 文字列と一致する 'AutoNumberingFlagForDeviceService'の フィールド名 を探す
                    if (strEnumName.Equals(autoNumberingType.ToString()))
                    {
                        // The matched name is parsed into the device-service enum and converted
                        // with EnumUtil. That integer is both logged and returned.
                        BzDefine.AutoNumberingFlagForDeviceService ret =
                            (BzDefine.AutoNumberingFlagForDeviceService)EnumUtil.Parse<
                                BzDefine.AutoNumberingFlagForDeviceService
                            >(strEnumName.ToString());

                        NcLogger.Trace(myMethodBase,
                            String.Format("GetAssetIdNumberingFlag() Found[{0}][{1}]",
                                EnumUtil.EnumConvert<BzDefine.AutoNumberingFlagForDeviceService>(ret).ToString(),
                                ((int)EnumUtil.EnumConvert<BzDefine.AutoNumberingFlagForDeviceService>(ret)).ToString()
                            ));
                        return ((int)EnumUtil.EnumConvert<BzDefine.AutoNumberingFlagForDeviceService>(ret)).ToString();
                    }
                }

                NcLogger.Error(myMethodBase, "GetAssetIdNumberingFlag() return null.");
                return null;
            }
            catch (Exception e)
            {
                NcLogger.Error(myMethodBase, "デバイスサービスへ渡す資産管理番号の採番方式の取得に失敗しました。");
                NcLogger.TraceException(e);
                return null;
            }
        }
        #endregion

        #region GetUpdateAssetInfoByPrefix
        /// <summary>
        /// 接頭語採番+自動承認の資産管理番号等の更新を行う
        /// </summary>
        /// <param name="reqData"></param>
        public void GetUpdateAssetInfoByPrefix(AgentInitConfigRequestData reqData)
        {
            // Both accept-flag reads default to an empty string when they throw. If either flag
            // equals ACCEPTED_PREADD's integer string, the registry asset number overrides the
            // request; otherwise reqData is left untouched.
            string AcceptFlag = string.Empty;

            // 承認フラグに接頭語採番+自動承認の値があるか判定する
            try
            {
                AcceptFlag = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "BzAcceptFlag"
                    );
            }
            catch (Exception ex)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), ex.Message);
            }

            // 旧承認フラグ
            string agIniConfAcceptFlag = string.Empty;
            try
            {
                agIniConfAcceptFlag = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "BzAgIniConfAcceptFlag"
                    );
            }
            catch (Exception ex)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), ex.Message);
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "agIniConfAcceptFlag[{0}] acceptFlag[{1}]", agIniConfAcceptFlag, AcceptFlag);

            // The null checks keep a null read from throwing in Equals. Either flag alone is
            // enough to trigger the override.
            if ((AcceptFlag != null && AcceptFlag.Equals(((int)BzDefine.AssetAcceptFlag.ACCEPTED_PREADD).ToString()))
                || (agIniConfAcceptFlag != null && agIniConfAcceptFlag.Equals(((int)BzDefine.AssetAcceptFlag.ACCEPTED_PREADD).ToString())))
            {
                // レジストリの資産管理番号を使用する
                string assetNo = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKEY_LOCAL_MACHINE,
                        NcEnvironment.AppBaseRegistryKey,
                        "AssetNo"
                    );
                // The AssetNo read above is outside any try, so a failure there propagates out
                // through ConvertAcceptAgetntIniConfigRequestData. AssetId and AssetIdUpdate
                // receive the same value.
                reqData.AssetId = assetNo;
                reqData.AssetIdUpdate = assetNo; // サーバに送るassetNoの値をクライアントに同期させる
                // The numbering flag is replaced with NUMBERING_ERROR's integer and the prefix is
                // cleared, overwriting what the conversion copied from the input.
                reqData.AssetIdNumberingFlag = ((int)BzDefine.AutoNumberingFlagForDeviceService.NUMBERING_ERROR).ToString();
                reqData.AssetIdPrefix = "";

                NcLogger.Information(MethodBase.GetCurrentMethod(),
                    "Change AgentInitConfigRequestData.AssetIdNumberingFlag[{0}] AssetId[{1}]",
                    reqData.AssetIdNumberingFlag, reqData.AssetId);
            }
        }
        #endregion

        #endregion
    }
}
