/*
 * Collects this machine's current state into the OsStateRequestData that the agent sends to the
 * server as its regular notification. The main method first reads the client environment through
 * the configuration object, then fills the request section by section: network, recovery or
 * operation, real-time hardware and OS, product and policy, records, battery, Windows Update,
 * option contracts and lock state. Which sections are filled depends on the first-notify flag read
 * at the start. Values under the application's HKLM registry key carry shared state from one call
 * to the next: the last good network values and a counter of consecutive lookup misses. The two
 * private helpers choose a non-loopback IPv4 address, trying adapter indexes first and then the
 * plain address list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using Melvato.BzProduct.Functional.ServerInterface.Restriction;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Util.Wmi;
using Melvato.Util.Net;

namespace Melvato.BzProduct.Process.Agent
{
    /**
     * サーバとの定常通信処理を行うクラス。
     */
    public static partial class NotifyServerManager
    {
        /**
        * <summary>
        * マシン状態データを収集し、必要に応じてサーバへ報告する
        * </summary>
        * 
        * <param name="data">データの格納先</param>
        * 
        * <returns>
        * true = 収集処理成功、false = 収集処理失敗
        * </returns>
        */
        public static bool GetMachineStateData(ref Functional.ServerInterface.Environment.OsStateRequestData data,string localIpAddress)
        {
            // method_base is captured once and passed to every log call below, so each entry is
            // tagged with this method.
            var method_base = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method_base, "GetMachineStateData() 処理を開始");

            // 初回通知フラグを立てる。
            bool isFirsetNotify = IsFirstNotify();

            // クライアント側の環境情報
            BzClientData client_environment = new BzClientData();

            // Everything runs inside one try block. An exception that no inner catch handles is
            // logged and returns false. Because data is passed by ref, any fields already assigned
            // before the exception stay set for the caller.
            try
            {
                // 自身の端末情報を取得
                int result = ConfigManager.GetBzConfig().SC_GetClientEnv_Direct(client_environment);

                // A non-zero result counts as failure and returns before any field of data is
                // written. The finally block still runs on this early return.
                if (result != 0)
                {
                    NcLogger.Error(method_base, "GetMachineStateData() SC_GetClientEnv_Directの処理に失敗したため、中断。結果：{0}", result);
                    return false;
                }

                //----------------------------------
                // 基本情報(BaseInformation)
                //----------------------------------
                NcLogger.Trace(method_base, "Base Information adding...");
                // BootosFlag is set to the same fixed "B" on every call, whether or not this is
                // the first notify.
                data.BootosFlag = "B";
                // 通信ステータス
                data.OsStatusCode = Convert.ToInt32(AgentManager.CoreStatus);

                // 引数から渡したローカルIPと一致する物理NICを検索して利用する
                NetworkAdapter adapter = null;
                // When localIpAddress is null or empty, no lookup is done and adapter stays null.
                // The call then takes the fallback branch below and counts one more miss.
                if (!string.IsNullOrEmpty(localIpAddress))
                {
                    NcLogger.Information(method_base, "HTTP接続に使用したIPアドレス({0})からネットワーク情報を検索", localIpAddress);
                    // Adapters are matched by exact text comparison of Address.ToString() against
                    // the given string. An address written in another textual form will not match.
                    // The no-match case is handled by the null check that follows.
                    adapter = NicInformation.Find((target) => target.Address.ToString() == localIpAddress);
                }

                // On a match, the live values fill data, are saved to the registry as the
                // last-known values, and the miss counter is reset to zero.
                if (adapter != null)
                {
                    // N.S IPアドレス
                    data.NsIpv4Address = adapter.Address != null ? adapter.Address.ToString() : string.Empty;
                    // N.S サブネットマスク
                    data.NsSubnetMask = adapter.SubnetMask != null ? adapter.SubnetMask.ToString() : string.Empty;
                    // N.S GW アドレス
                    data.NsGwAddress = adapter.GatewayAddress != null ? adapter.GatewayAddress.ToString() : string.Empty;
                    // N.S ドメインサフィックス
                    data.NsDnsSuffix = adapter.DnsSuffix;
                    // N.S MAC アドレス
                    data.NsMacAddress = NicInformation.GetMacString(adapter.PhysicalAddress) != null ? NicInformation.GetMacString(adapter.PhysicalAddress) : string.Empty;
                    // N.S NIC名
                    data.NsNicName = adapter.Description != null ? adapter.Description.ToString() : string.Empty;
                    // NsNicInfo is always empty on this path, and that empty string is what gets
                    // stored as LastNsNicInfo.
                    data.NsNicInfo = string.Empty;
                    // N.S IPアドレス タイプ
                    data.NsIpv4Type = ((int)adapter.ConfigurationType).ToString();
                    // LAN環境 (有線 -> "1" / WiFi -> "2" / モバイル・VPN・その他物理 -> "3" / それ以外 -> "0")
                    var adapterKind = NicInformation.NetworkInterfaceToNetworkKind(adapter.NetworkInterfaceType);
                    // The network kind becomes a one-character code. For example, a Wifi adapter
                    // gives "2", and any kind not listed in these branches gives "0".
                    if (adapterKind == NicInformation.NetworkKind.Ethernet)
                    {
                        data.NsLanType = "1";
                    }
                    else if (adapterKind == NicInformation.NetworkKind.Wifi)
                    {
                        data.NsLanType = "2";
                    }
                    else if (adapterKind == NicInformation.NetworkKind.Cellular 
                        || adapterKind == NicInformation.NetworkKind.Vpn
                        || adapterKind == NicInformation.NetworkKind.OtherPhysical)
                    {
                        data.NsLanType = "3";
                    }
                    else
                    {
                        data.NsLanType = "0";
                    }

                    // These keys are the same registry value names the fallback branch reads back,
                    // including the "LastNasLanType" spelling, so a rename on one side breaks the
                    // round trip. LastNsIpv6Address is always written empty. Dictionary.Add throws
                    // on a duplicate key, and all the keys here are distinct.
                    var lastList = new Dictionary<string, string>();
                    lastList.Add("LastNasLanType", data.NsLanType);
                    lastList.Add("LastNsIpv4Type", data.NsIpv4Type);
                    lastList.Add("LastNsIpv4Address", data.NsIpv4Address);
                    lastList.Add("LastNsIpv6Address", string.Empty);
                    lastList.Add("LastNsGwAddress", data.NsGwAddress);
                    lastList.Add("LastNsSubnetMask", data.NsSubnetMask);
                    lastList.Add("LastNsDnsSuffix", data.NsDnsSuffix);
                    lastList.Add("LastNsMacAddress", data.NsMacAddress);
                    lastList.Add("LastNsNicName", data.NsNicName);
                    lastList.Add("LastNsNicInfo", data.NsNicInfo);

                    // A LastNasLanType or LastNsIpv4Type value already stored as a DWORD is
                    // deleted before the string rewrite below. The fallback reader still accepts
                    // either the DWORD or the string kind.
                    if (RegistryUtil.ValueKind.DWORD == RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNasLanType"))
                    {
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNasLanType");
                    }
                    if (RegistryUtil.ValueKind.DWORD == RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsIpv4Type"))
                    {
                        RegistryUtil.DeleteReg(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsIpv4Type");
                    }
                    // Each value is written inside its own try, so one failed write is only logged
                    // and neither skips the remaining keys nor aborts the collection.
                    foreach (KeyValuePair<string, string> item in lastList)
                    {
                        try
                        {
                            RegistryUtil.SetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, item.Key, item.Value);
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(method_base, "GetMachineStateData() ネットワーク情報のレジストリ登録中に例外が発生。内容：{0}", ex.Message);
                        }
                    }
                    // This reset sits outside any inner try. An exception here goes to the outer
                    // catch and makes the whole method return false.
                    RegistryUtil.SetDword(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "GetLastNsFailCount", 0);


                }
                else
                {
                    // Consecutive misses are counted across calls through the registry, starting
                    // from 0 when the value is absent. With the default limit of 1: the first miss
                    // gives failCount 1, which is not greater than 1, so the stored values are
                    // sent. A second miss in a row gives 2, which exceeds 1, so placeholders are
                    // sent instead.
                    int failCount = (int)RegistryUtil.GetDword(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "GetLastNsFailCount", 0u);
                    failCount++;
                    try
                    {
                        // If saving the counter fails, the failure is only logged and the
                        // incremented in-memory count is still compared against the limit.
                        RegistryUtil.SetDword(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "GetLastNsFailCount", (uint)failCount);
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Error(method_base, "GetMachineStateData() ネットワーク情報の取得失敗回数をレジストリ登録中に例外が発生。内容：{0}", ex.Message);
                    }

                    // The limit comes from policy and defaults to 1 when the policy gives no
                    // value.
                    int failMaxCount = NcPolicy.GetValueAsInt("Agent/AgentConfig/Retry/NsFailRetryMax", 1);
                    if (failCount > failMaxCount)
                    {
                        //前回取得したネットワーク情報が有る場合もあるので固定値をセット。
                        NcLogger.Warning(method_base, "NicInformation.FindEnableAdapter()がnullのため、ネットワーク情報を設定できない。失敗上限値を超えています。失敗回数 = {0} 失敗上限値 = {1}", failCount, failMaxCount);
                        // After the limit is passed, code fields get "0" and text fields get "-",
                        // so stored values from an earlier success are no longer reported.
                        data.NsLanType = "0";
                        data.NsIpv4Type = "0";
                        data.NsIpv4Address = "-";
                        data.NsSubnetMask = "-";
                        data.NsGwAddress = "-";
                        data.NsDnsSuffix = "-";
                        data.NsMacAddress = "-";
                        data.NsNicName = "-";
                        data.NsNicInfo = "-";
                    }
                    else
                    {
                        //前回のネットワーク情報をセット(一時的なネットワーク瞬断などでNULLの場合に送ってしまうと、管理者側が勘違いするため)
                        NcLogger.Warning(method_base, "NicInformation.FindEnableAdapter()がnullのため、ネットワーク情報を設定できない。失敗上限値以内のため、前回報告情報を送信します。失敗回数 = {0} 失敗上限値 = {1}", failCount, failMaxCount);
                        // If a registry read throws partway through, the fields already read keep
                        // their stored values. The remaining fields keep whatever data held before
                        // this call.
                        try
                        {
                            if (RegistryUtil.ValueKind.DWORD == RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNasLanType"))
                            {
                                NcLogger.Trace(method_base, "前回のLastNasLanTypeをDWORD型から取得します。");
                                // A value still stored as a DWORD is converted to its decimal
                                // text. For example, 2 becomes "2", which matches the string form
                                // the success path writes.
                                data.NsLanType = RegistryUtil.GetDword(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNasLanType", 0u).ToString();
                            }
                            else
                            {
                                data.NsLanType = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNasLanType", "0");
                            }
                            if (RegistryUtil.ValueKind.DWORD == RegistryUtil.GetRegistryValueKind(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsIpv4Type"))
                            {
                                NcLogger.Trace(method_base, "前回のLastNsIpv4TypeをDWORD型から取得します。");
                                data.NsIpv4Type = RegistryUtil.GetDword(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsIpv4Type", 0u).ToString();
                            }
                            else
                            {
                                data.NsIpv4Type = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsIpv4Type", "0");
                            }

                            // For each of these text fields, "-" is the fallback argument passed
                            // when reading the stored value.
                            data.NsIpv4Address = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsIpv4Address", "-");
                            data.NsSubnetMask = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsSubnetMask", "-");
                            data.NsGwAddress = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsGwAddress", "-");
                            data.NsDnsSuffix = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsDnsSuffix", "-");
                            data.NsMacAddress = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsMacAddress", "-");
                            data.NsNicName = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsNicName", "-");
                            data.NsNicInfo = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "LastNsNicInfo", "-");
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(method_base, "GetMachineStateData() レジストリから前回のネットワーク情報の取得に失敗。内容：{0}", ex.Message);
                        }
                    }
                }
                // NetBIOS名
                data.NsNetbiosName = System.Environment.MachineName;
                // DNS名
                data.NsDnsName = OsInformation.GetComputerFQDN();

                //----------------------------------
                // 復旧情報(RecoveryInformation)
                //----------------------------------
                if (isFirsetNotify)
                {
                    // The recovery section is filled only on the first notify. Later notifies fill
                    // the operation section in the else branch instead.
                    NcLogger.Trace(method_base, "Recovery Information adding...");
                    string skModeTypeMsg = string.Empty;
                    string repairTypeMsg = string.Empty;
                    // N.S SK.R 要求タイプ
                    if (BzEnvironment.IsExistAgentOfFamilyProduct() == true)
                    {
                        //クライアント側の環境情報が正しく収集できないため動的値ではなく固定値で対応。
                        data.SdRType = (int)BzDetailedRepairType.PartialRecovery;
                        // When a family product's agent is present, the repair type is forced to
                        // partial recovery and the mode to -1, instead of using the client
                        // environment values.
                        data.SdOMode = -1;
                    }
                    else
                    {
                        data.SdRType = client_environment.Information.RepairType;
                        data.SdOMode = client_environment.Information.Mode;
                    }
                    // SdConfigName is always sent empty.
                    data.SdConfigName = "";
                    // GetSkModeTypeMsg's first out is the mode message and its second the type
                    // message, so repairTypeMsg holds the mode text (SdOmodeName) and
                    // skModeTypeMsg the repair type text (SdRTypeName).
                    if (AgentManager.GetSkModeTypeMsg(client_environment, out repairTypeMsg, out skModeTypeMsg, NcCultureInfo.GetTenantCulture()))
                    {
                        //２つ共返却できたので、状態は正常とみなす
                        data.SdStatus = "";
                        data.SdRTypeName = skModeTypeMsg;
                        data.SdOmodeName = repairTypeMsg;
                    }
                    else
                    {
                        // どちらか取れてないので異常とみなして、異常値をセットする
                        data.SdStatus = NcMessage.GetMessage(NcCultureInfo.GetTenantCulture(), "RUA-0066");
                        //見つからない場合は""になるようにしておく
                        data.SdRTypeName = skModeTypeMsg;
                        // Even on failure, both out values are assigned by the callee because they
                        // are out parameters. SdStatus carries the localized message, and the name
                        // fields carry whatever text the callee left in them.
                        data.SdOmodeName = repairTypeMsg;
                    }
                }
                else
                {
                    //----------------------------------
                    // 運転情報(OperateInformation)
                    //----------------------------------
                    NcLogger.Trace(method_base, "Operate Information adding...");
                    // N.S O.P(クライアント) 電源設定
                    List<BzClientData_PowerPolicy> powers = new List<BzClientData_PowerPolicy>();
                    // Get_PW_PPolicy fills the list through ref. Only the Name of each entry is
                    // used below.
                    client_environment.Power.Get_PW_PPolicy(ref powers);

                    // The names are joined with commas and no spaces. For example, names "A" and
                    // "B" give "A,B", and an empty list gives an empty string.
                    StringBuilder assignedPower = new StringBuilder();
                    foreach (BzClientData_PowerPolicy item in powers)
                    {
                        if (0 < assignedPower.Length)
                        {
                            assignedPower.Append(",");
                        }
                        assignedPower.Append(item.Name);
                    }
                    data.SdPowerSetting = assignedPower.ToString();

                    // Setting Length to 0 clears the builder. It is not used again after this
                    // point.
                    assignedPower.Length = 0;

                    // On notifies after the first, SdStatus comes from the driver status message
                    // rather than from the recovery logic.
                    data.SdStatus = AgentManager.GetDriverStatusMsg();
                }

                //----------------------------------
                // リアルタイム情報(RealTimeInformation)
                //----------------------------------
                NcLogger.Trace(method_base, "Realtime Information adding...");
                // These snapshots are taken once and reused below, so the used and free values are
                // computed from the same readings.
                var memStat = MemoryInformation.CurrentMemoryStatus();
                var diskSize = DiskInformation.GetSystemDriveTotalSize();
                var diskFree = DiskInformation.GetSystemDriveTotalFreeSpace();

                // Memory values are divided from bytes to KB and then cast to int. For example,
                // 8,589,934,592 bytes becomes 8,388,608. Totals above int.MaxValue KB, roughly 2
                // TiB, exceed the range an int can hold.
                data.RiPhysicalMemory = (int)(HardInformation.GetTotalPhysicalMemory() / 1024UL);
                data.RiVirtualMemory = (int)(HardInformation.GetTotalVirtualMemory() / 1024UL);
                // Free physical memory is derived as total minus used from the same snapshot, not
                // read directly.
                data.RiFreePhysicalMemory = (int)((memStat.TotalPhysical - memStat.UsedPhysical) / 1024UL);
                data.RiFreeVirtualMemory = (int)(HardInformation.GetAvailableVirtualMemory() / 1024UL);
                // Disk figures are in MB (1024×1024 bytes). For example, a 500,000,000,000-byte
                // drive with 200,000,000,000 bytes free gives about 286,102 MB used and 190,734 MB
                // free.
                data.RiUseDisk = (int)((diskSize - diskFree) / (1024L * 1024L));
                data.RiFreeDisk = (int)((diskFree) / (1024L * 1024L));
                // DiskUse is formatted with a space and a percent sign. For example, 42 becomes
                // "42 %".
                data.RiDiskUsage = StringUtil.Format("{0} %", client_environment.EnvInfo.DiskUse);
                // All drive letters are joined with "," as the separator.
                data.RiDrives = DiskInformation.GetAllDriveLetter(",");
                data.RiCpuInfo = HardInformation.GetCPUNames();
                data.RiHaderNumber = HardInformation.GetComputerSystemInformation(HardInformation.ComputerSystem.SerialNumber);

                //ドライバが無いモードの時は、独自のウイルス対策情報に関する取得処理を利用する
                //そうでない時は、従来通りの処理を実施
                if (AgentManager.IsNoDriverMode())
                {
                    // In no-driver mode on a non-server agent, the antivirus name comes from
                    // AntiVirusProductInformation. The pattern version prefers the client
                    // environment value and falls back to the product's version number.
                    if (!BlibDataManger.IsServerAgent)
                    {
                        // node may be null. In that case both the name and the version fall back
                        // to "-".
                        AntiVirusProduct node = AntiVirusProductInformation.First();

                        // ウイルス対策ソフト名
                        data.RiVirusSoftName = node != null && !string.IsNullOrEmpty(node.DisplayName) ? node.DisplayName : "-";
                        // 定義パターンver
                        if (StringUtil.IsNotNull(client_environment.EnvInfo.VirusPattern))
                        {
                            data.RiVirusPattern = client_environment.EnvInfo.VirusPattern;
                        }
                        else
                        {
                            data.RiVirusPattern = node != null && !string.IsNullOrEmpty(node.VersionNumber) ? node.VersionNumber : "-";
                        }
                    }
                    else
                    {
                        // ウイルス対策ソフト名
                        data.RiVirusSoftName = StringUtil.IsNotNull(client_environment.EnvInfo.VirusName) ? client_environment.EnvInfo.VirusName : "-";
                        // 定義パターンver
                        data.RiVirusPattern = StringUtil.IsNotNull(client_environment.EnvInfo.VirusPattern) ? client_environment.EnvInfo.VirusPattern : "-";
                    }
                }
                else
                {
                    // ウイルス対策ソフト名
                    data.RiVirusSoftName = StringUtil.IsNotNull(client_environment.EnvInfo.VirusName) ? client_environment.EnvInfo.VirusName : "-";
                    // 定義パターンver
                    data.RiVirusPattern = StringUtil.IsNotNull(client_environment.EnvInfo.VirusPattern) ? client_environment.EnvInfo.VirusPattern : "-";
                }
                //末尾にある全ての空白・制御文字を削除する。
                data.RiVirusSoftName = data.RiVirusSoftName.TrimEnd();
                // Every branch above assigns either a value or "-". Trailing whitespace is removed
                // so that padding from either source is not sent.
                data.RiVirusPattern = data.RiVirusPattern.TrimEnd();
                // ログオンユーザー
                data.RiLoginUser = client_environment.EnvInfo.LogonUser;
                // ログオン名
                data.RiLoginName = "?";
                // OSアーキテクチャ
                data.RiOsArchCode = BzEnvironment.GetCurrentOsArchitectureCode();
                // The OS architecture, code, name and service pack are each logged right after
                // they are set, to help trace what was reported.
                NcLogger.Information(method_base, "GetMachineStateData()  RiOsArchCode = [{0}]", data.RiOsArchCode);
                // OSコード
                data.RiOsCode = BzEnvironment.GetCurrentOsCode();
                NcLogger.Information(method_base, "GetMachineStateData()  RiOsCode = [{0}]", data.RiOsCode);
                // OS名称
                data.RiOsName = BzEnvironment.GetOsName(BzEnvironment.GetCurrentOsCode());
                NcLogger.Information(method_base, "GetMachineStateData()  RiOsName = [{0}]", data.RiOsName);
                // サービスパック
                data.RiSpName = System.Environment.OSVersion.ServicePack;
                NcLogger.Information(method_base, "GetMachineStateData()  RiSpName = [{0}]", data.RiSpName);
                // The domain name is sent only on the first notify. An empty or missing domain
                // name from IPGlobalProperties is reported as "WORKGROUP".
                if (isFirsetNotify)
                {
                    // ドメイン名
                    data.RiDomainName = StringUtil.IsNotNull(IPGlobalProperties.GetIPGlobalProperties().DomainName) ? IPGlobalProperties.GetIPGlobalProperties().DomainName : "WORKGROUP";
                }

                // AU バージョン
                data.RiAuVersion = client_environment.EnvInfo.AUVersion;
                // アクティブ プログラム名
                data.RiActProgram = "";
                // アクティブ ウィンドウ名
                data.RiActWindow = "";
                // Internet Explorer バージョン
                string get_IeVersion = "-";
                // RiIeVersion is filled from the registry value "UpdateSecVersion". Any exception
                // is swallowed, which leaves the initial "-".
                try
                {
                    // This GetString call passes no default argument, unlike the other registry
                    // reads in this method.
                    get_IeVersion = RegistryUtil.GetString(RegistryUtil.Hkey.HKLM, NcEnvironment.AppBaseRegistryKey, "UpdateSecVersion");
                }
                catch (Exception)
                {
                }
                // The value is copied into data here, so the later reuse of get_IeVersion for the
                // manufacturer name does not change RiIeVersion.
                data.RiIeVersion = get_IeVersion;


                //----------------------------------
                // 製品情報(ProductInformation)
                //----------------------------------
                if (isFirsetNotify)
                {
                    NcLogger.Trace(method_base, "Product Information adding...");
                    // Product details are sent only on the first notify. PdVersionDispName
                    // combines the display version with the view-form version in parentheses.
                    BzProductInfo product_info = BzEnvironment.GetMyBzProductInfo();
                    // P.S 製品名称
                    data.PdDName = product_info.ProductDisplayName;
                    // P.S 製品コード
                    data.PdGName = product_info.ProductName;
                    // P.S グレード
                    data.PdGrade = product_info.GradeName;
                    // P.S バージョン
                    data.PdVersion = product_info.Version.ToDataString();
                    // P.S PIC画像バージョン
                    data.PdVersionDispName = string.Format("{0}({1})", product_info.ProductDisplayVersion, product_info.Version.ToViewString());
                    // P.S バージョンコード
                    data.PdVersionCode = 5010;
                    // P.S オプション
                    data.PdOption = product_info.PIC;
                }
                // P.S 管理ポリシーバージョン
                data.PdMngPolicyNo = BlibDataManger.PolicyId;
                // The management policy ID and version are sent on every notify, not only the
                // first.
                data.PdMngPolicyVersion = BlibDataManger.PolicyVersion;
                // P.S 業務ポリシーバージョン
                if (BzTenantOption.IsHopeOptionAvailable())
                {
                    // Both business policy versions are set only when the option is available.
                    // Otherwise these fields keep the values data already held.
                    data.PdMngApolicyCommonVersion = HopeOptionLogic.GetCommonBusinessPolicyVersion();
                    data.PdMngApolicyVersion = HopeOptionLogic.GetLocalBusinessPolicyVersion();
                }

                //----------------------------------
                // 記録情報(RecordInformation)
                //----------------------------------
                if (isFirsetNotify)
                {
                    NcLogger.Trace(method_base, "Recode Information adding...");
                    bool isBootSuccess = false;
                    bool isHasLastShutdownDate = false;
                    DateTime startDateTime = new DateTime();
                    DateTime lastShutdownDatetTime = new DateTime();
                    DateTime lastStartDateTime = new DateTime();

                    // GetLastOperateDate fills the dates and flags through ref. If it returns
                    // false, none of the Rc fields are set.
                    if (AgentManager.GetLastOperateDate(
                        ref startDateTime,
                        ref lastStartDateTime,
                        ref lastShutdownDatetTime,
                        ref isHasLastShutdownDate,
                        ref isBootSuccess)
                        )
                    {
                        // R.C 運転開始日時
                        data.RcStartDate = startDateTime;
                        // R.C 前回運転開始日時
                        if (isHasLastShutdownDate)
                        {
                            // RcLastStartDate depends on isHasLastShutdownDate, while
                            // RcLastShutdownDate depends on isBootSuccess. Each field is set only
                            // when its flag is true.
                            data.RcLastStartDate = lastStartDateTime;
                        }
                        // R.C 前回停止日時
                        if (isBootSuccess)
                        {
                            data.RcLastShutdownDate = lastShutdownDatetTime;
                        }
                    }
                }

                // 最初の通知時設定必要データ
                if (isFirsetNotify)
                {
                    //----------------------------------
                    // 復旧情報(RecoverySetupInformation)
                    //----------------------------------
                    NcLogger.Trace(method_base, "Recode Setting adding...");
                    // FrAgentPort is reported only on the first notify.
                    data.FrAgentPort = BzEnvironment.GetMyAgentPort();
                }
                try
                {
                    NcLogger.Trace(method_base, "Battery Information adding...");
                    // Battery values are read inside their own try. The empty catch means a
                    // failure leaves both battery fields unset without failing the collection.
                    PowerStatus powerStatus = BatteryInformation.PowerStatus();
                    //バッテリー稼働時間は収集できないので含まない
                    data.RiBatteryLevel = powerStatus.BatteryChargeStatus.ToString();                                       //バッテリー状態
                    // PowerStatus.BatteryLifePercent is a fraction, so multiplying by 100 and
                    // truncating gives a whole percent. For example, 0.75 becomes 75.
                    data.BatteryLevel = (int)(powerStatus.BatteryLifePercent * 100.00f);                                    //バッテリー残量
                }
                catch
                {
                }

                try
                {
                    // get_IeVersion is reused here to hold the manufacturer name. An exception
                    // turns it into "-".
                    get_IeVersion = HardInformation.GetComputerSystemInformation(HardInformation.ComputerSystem.Manufacturer);       //製造元名
                }
                catch (Exception)
                {
                    get_IeVersion = "-";
                }
                // A null or empty manufacturer name is reported as "-".
                data.AndManufacturerName = (string.IsNullOrEmpty(get_IeVersion)) ? "-" : get_IeVersion;

                data.UpdateIndicationStatus = WinUpdCtrlLogic.GetUpdateIndicationStatus();         //當月アップデート状態
                // The Windows 10 version and build are filled only on Windows 10 or later, and not
                // on server editions.
                if (OsInformation.IsWindows10orLater() && !OsInformation.IsWindowsServer())
                {
                    data.Win10OsVersion = WinUpdCtrlLogic.GetWin10OsVersion();                         //Windows 10 用OSバージョン
                    var osClassification = OsInformation.GetOsClassification();
                    data.Win10OsBuild = osClassification.BuildNo.ToString();                           //Windows 10 用OSビルド番号
                    NcLogger.Information(method_base, "GetMachineStateData()  Win10OsVersion = [{0}] Win10OsBuild = [{1}]", data.Win10OsVersion, data.Win10OsBuild);
                }
                // Postpone days are read only when the update indication status is exactly the
                // string "3". Otherwise the field is left as it was.
                if (!string.IsNullOrEmpty(data.UpdateIndicationStatus) && data.UpdateIndicationStatus.Equals("3"))
                {
                    data.UpdateIndicationPostponeDays = WinUpdCtrlLogic.GetUpdateIndicationPostponeDays();         //アップデート猶予日数
                }
                data.QuUpdateIndicationStatus = WinUpdCtrlLogic.GetQualityUpdateIndicationStatus();    //品質更新通知状態
                int forceUpdateIndicationStatus = WinUpdCtrlLogic.GetForceUpdateIndicationStatus();   //強制更新発動状態
                // A force-update status of 0 is sent as an empty string. Any other value is sent
                // as decimal text, for example 2 becomes "2".
                if (forceUpdateIndicationStatus == 0)
                {
                    data.WuaIndicationStatus = string.Empty;                                           //強制更新状態
                }
                else
                {
                    data.WuaIndicationStatus = forceUpdateIndicationStatus.ToString();                 //強制更新状態
                }
                data.WuaIndicationErrorCode = WinUpdCtrlLogic.GetForceUpdateErrorCode();                  //強制更新発動エラーコード
                data.WuaIndicationDetailErrorCode = WinUpdCtrlLogic.GetForceUpdateDetailErrorCode();      //強制更新詳細エラーコード
                data.WuaIndicationSkipInfo = WinUpdCtrlLogic.GetSkipForceUpdate();                        //強制更新判定スキップ理由

                // The WSUS state is sent as "1" or "0".
                data.UseWsusFlag = WinUpdCtrlLogic.IsWsusFlag() ? "1" : "0";     //WSUS利用状態
                NcLogger.Information(method_base, "GetMachineStateData()  UseWsusFlag = [{0}]", data.UseWsusFlag);

                //組織オプションの契約状況
                data.PdFuncSysEnvProvOpt = GetPdFuncSysEnvProvOpt(); //システム環境提供ｵﾌﾟｼｮﾝ
                // Each option contract flag is logged right after it is set, so the reported
                // values can be checked in the log.
                NcLogger.Information(method_base, "GetMachineStateData()  PdFuncSysEnvProvOpt = [{0}]", data.PdFuncSysEnvProvOpt);
                data.PdFuncSysRmtMonOpt = GetPdFuncSysRmtMonOpt();  //システムリモート／監視オプション
                NcLogger.Information(method_base, "GetMachineStateData()  PdFuncSysRmtMonOpt = [{0}]", data.PdFuncSysRmtMonOpt);
                data.PdFuncSysInetSupportOpt = GetPdFuncSysInetSupportOpt(); //システムインターネットサポートオプション
                NcLogger.Information(method_base, "GetMachineStateData()  PdFuncSysInetSupportOpt = [{0}]", data.PdFuncSysInetSupportOpt);
                data.PdFuncOpeAndUsage = GetPdFuncOpeAndUsage(); //運用把握強化オプション
                NcLogger.Information(method_base, "GetMachineStateData()  PdFuncOpeAndUsage = [{0}]", data.PdFuncOpeAndUsage);
                data.PdFuncOpeAndUsageMail = GetPdFuncOpeAndUsageMail(); //運用把握強化オプション（メール送信）
                NcLogger.Information(method_base, "GetMachineStateData()  PdFuncOpeAndUsageMail = [{0}]", data.PdFuncOpeAndUsageMail);
                data.PdFuncTranslationTool = GetPdFuncTranslationTool(); //翻訳ツール
                NcLogger.Information(method_base, "GetMachineStateData()  PdFuncTranslationTool = [{0}]", data.PdFuncTranslationTool);
                data.PdFuncInetsec = GetPdFuncInetsec(); //インターネットセキュリティverUP
                NcLogger.Information(method_base, "GetMachineStateData()  PdFuncInetsec = [{0}]", data.PdFuncInetsec);

                //ファイル操作ログ状態
                if (GetFileOperationLogStatus() != null)
                {
                    // GetFileOperationLogStatus is called a second time here after the null check.
                    // When the status is null, the field is not touched.
                    data.FileOperationLogStatus = GetFileOperationLogStatus();
                    NcLogger.Information(method_base, "GetMachineStateData()  FileOperationLogStatus = [{0}]", data.FileOperationLogStatus);
                }

                //アドオン機能の一時的回避状態
                if (GetAddOnStatus() != null)
                {
                    // GetAddOnStatus follows the same pattern: it is called twice, and the field
                    // is left unchanged when the result is null.
                    data.AddOnStatus = GetAddOnStatus();
                    NcLogger.Information(method_base, "GetMachineStateData()  AddOnStatus = [{0}]", data.AddOnStatus);
                }

                //DTKフォルダ情報
                string driveLetter = string.Empty;
                string systemDirectory = string.Empty;
                // IsInstalledDTK returns the drive letter and system directory through ref. Only
                // the drive letter is used, to read the operation log summary.
                if (AgentManager.IsInstalledDTK(ref driveLetter, ref systemDirectory))
                {
                    //運用ログ容量情報（サマリー用運用ログ容量情報）
                    int totalSize;
                    DateTime minDate;
                    getOpeLogInformatin(driveLetter, out totalSize, out minDate);
                    data.OpeLogTotalSize = totalSize;
                    // OpeLogMinDate is set only when the total size is non-zero, so an empty log
                    // does not report whatever date the out parameter held.
                    if (totalSize != 0)
                    {
                        data.OpeLogMinDate = minDate;
                    }

                }
                // This line is logged even when DTK is not installed. In that case it shows
                // whatever values data already held.
                NcLogger.Information(method_base, "GetMachineStateData()  OpeLogTotalSize = [{0}] OpeLogMinDate = [{1}]", data.OpeLogTotalSize, data.OpeLogMinDate);


                // BIT-42826対応
                // 無通信常駐機能リストBOXの送信パラメータ生成レポート処理
                try
                {
                    // Lock state is reported with "REPORT" inside its own try, so a failure here
                    // is logged without failing the collection. A null result skips the update.
                    RestrictionResultRequestData lockResult = ReportLockState("REPORT");
                    if (lockResult != null)
                    {
                        RestrictionUpdate(lockResult);
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Error(ex);
                }

                NcLogger.Trace(method_base, "GetMachineStateData() Success.");
                // true means collection finished. Inner catches may still have left some fields at
                // their fallbacks or unset.
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(method_base, "GetMachineStateData() 処理の実行中に例外が発生。内容：{0}", ex.Message);
                return false;
            }
            finally
            {
                // The finally block runs on every exit, including the early false return. It
                // releases the management class objects that the disk, hardware and OS information
                // calls use.
                client_environment = null;
                DiskInformation.DisposeManagementClass();
                HardInformation.DisposeManagementClass();
                OsInformation.DisposeManagementClass();
            }

        }

        /// <summary>
        /// Returns the first IPv4 address from the adapter index list that parses and is not
        /// loopback, or the result of GetIPAddressOtherLoopback when no adapter qualifies. An
        /// exception gives an empty string.
        /// </summary>
        private static string GetUsableIPAddress()
        {
            string adapter_address = string.Empty;
            MethodBase method_base = MethodBase.GetCurrentMethod();

            try
            {
                uint[] indexes = NetworkInformation.GetNetworkAdapterIndex();
                // When there are no adapter indexes, the search goes straight to the plain IP
                // address list.
                if (indexes == null || indexes.Length == 0)
                {
                    NcLogger.Error(method_base, "GetUsableIPAddress() 有効なNICアドレスが存在しないため、IPアドレス一覧から取得した値を返す。");
                    return GetIPAddressOtherLoopback();
                }

                foreach (uint index in indexes)
                {
                    string[] address = NetworkInformation.GetNetworkAdapterIPAdress(index);
                    if (address == null || address.Length == 0)
                    {
                        NcLogger.Information(method_base, "GetUsableIPAddress() アダプタにIPアドレスが設定されていないため、次のアダプタを検索。");
                        continue;
                    }

                    Ipv4Address ipv4;
                    // Only the first address of each adapter is checked. An adapter whose first
                    // entry is not IPv4 is skipped even if it has an IPv4 address later in its
                    // list.
                    if (!Ipv4Address.TryParse(address[0], out ipv4))
                    {
                        NcLogger.Information(method_base, "GetUsableIPAddress() アダプタから取得したIPアドレスがIPv4体系として変換できないため、次のアダプタを検索。");
                        continue;
                    }
                    if (ipv4.IsLoopback())
                    {
                        NcLogger.Information(method_base, "GetUsableIPAddress() アダプタから取得したIPアドレスがループバックアドレスのため、次のアダプタを検索。");
                        continue;
                    }
                    adapter_address = address[0];
                    NcLogger.Information(method_base, "GetUsableIPAddress() アダプタからIPアドレスを取得。アドレス：{0}", adapter_address);
                    return adapter_address;
                }

                // This fallback is reached when every adapter was skipped for having no address, a
                // non-IPv4 first address, or a loopback first address.
                return GetIPAddressOtherLoopback();
            }
            catch (Exception e)
            {
                NcLogger.Error(method_base, "GetUsableIPAddress() IPアドレス情報取得中に例外が発生したため、空の情報をアップロードする。");
                NcLogger.WriteException(e);
                // adapter_address is assigned only just before the successful return, so on this
                // path it is still the empty string.
                return adapter_address;
            }
        }

        /// <summary>
        /// Scans the full IP address list and returns the first entry that parses as IPv4 and is
        /// not loopback. When none qualifies, it returns an empty string.
        /// </summary>
        private static string GetIPAddressOtherLoopback()
        {
            MethodBase method_base = MethodBase.GetCurrentMethod();

            foreach (string ip_address in NetworkInformation.GetIPAdress())
            {
                // ここで取得するIPアドレスはNICアドレスにネットワークアドレスやブロードキャストアドレス(ループバックアドレス)を含む。
                // これを排除する。
                Ipv4Address ipv4;
                // The parse check comes first, so entries that are not IPv4, such as IPv6 text,
                // are skipped before the loopback test.
                if (Ipv4Address.TryParse(ip_address, out ipv4) && !ipv4.IsLoopback())
                {
                    NcLogger.Information(method_base, "GetIPAddressOtherLoopback() IPアドレス一覧から情報を返す。アドレス：{0}", ip_address);
                    return ip_address;
                }
            }

            NcLogger.Error(method_base, "GetIPAddressOtherLoopback() IPアドレス一覧からも使用可能なIPアドレスが見つからなかったため空文字を表示する。");
            // Callers receive an empty string here rather than null, so checking for an empty
            // value is enough to detect that no address was found.
            return string.Empty;
        }
    }
}
