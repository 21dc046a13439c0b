using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.BzProduct.Process.Agent;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// インベントリ情報(ハードウェア、ネットワーク、ドライブ、OS、ログオンユーザー)の収集処理
    /// 1件の情報は、種別(EnvType)・グループ(EnvGroup)・コード(EnvCode)・番号(EnvNo)と値で表す。
    /// コードは、各種別の収集日時のコード(SetCollectTime に渡すもの)に項目の番号を足したもの。
    /// 取得に失敗した項目はログに残して追加しない(他の項目の収集は続ける)。
    /// </summary>
    static class EnvCollectorHandler
    {
        #region 項目コード
        private const string TYPE_HARDWARE = "H";
        private const string TYPE_NETWORK = "N";
        private const string TYPE_DRIVE = "D";
        private const string TYPE_OS = "S";
        private const string TYPE_USER = "U";

        private const int CODE_CPU_NAME = 1001;
        private const int CODE_CPU_CLOCK = 1002;
        private const int CODE_PHYSICAL_MEMORY = 1003;
        private const int CODE_VIRTUAL_MEMORY = 1004;
        private const int CODE_PC_TYPE = 1005;
        private const int CODE_PC_MODEL = 1006;
        private const int CODE_PC_MANUFACTURER = 1007;
        private const int CODE_PC_IDENTIFYING_NUMBER = 1008;
        private const int CODE_BIOS = 1009;
        private const int CODE_BIOS_TYPE = 1010;
        private const int CODE_BATTERY = 1011;
        private const int CODE_NETWORK_ADAPTER = 2001;
        private const int CODE_NETWORK_IP_ADDRESS = 2002;
        private const int CODE_NETWORK_MAC_ADDRESS = 2003;
        private const int CODE_NETWORK_DHCP = 2004;
        private const int CODE_DRIVE = 3001;
        private const int CODE_DRIVE_SIZE = 3002;
        private const int CODE_DRIVE_FREE = 3003;
        private const int CODE_OS_NAME = 4001;
        private const int CODE_OS_SERVICE_PACK = 4002;
        private const int CODE_ANTIVIRUS = 4003;
        private const int CODE_USB = 4004;
        private const int CODE_SYSTEM_LOCALE = 4005;
        private const int CODE_POWER_POLICY = 6001;
        private const int CODE_PRINTER = 6002;
        private const int CODE_USER_LOCALE = 6003;
        #endregion

        #region 収集日時
        /// <summary>
        /// 種別ごとの収集日時を追加する
        /// </summary>
        /// <param name="envType">種別(H:ハードウェア N:ネットワーク D:ドライブ S:OS U:ログオンユーザー)</param>
        /// <param name="code">収集日時のコード</param>
        /// <param name="arrayListEnvInfo">インベントリ情報リスト</param>
        public static void SetCollectTime(string envType, int code, ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            AddEnvData(arrayListEnvInfo, envType, code, 1, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture), "");
        }
        #endregion

        #region ハードウェア
        /// <summary>CPU名</summary>
        public static void CollectCPUNameData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_CPU_NAME, "SELECT Name FROM Win32_Processor", "Name");
        }

        /// <summary>CPUクロック(MHz)</summary>
        public static void CollectCPUClockData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_CPU_CLOCK, "SELECT MaxClockSpeed FROM Win32_Processor", "MaxClockSpeed");
        }

        /// <summary>メモリ搭載量(バイト)</summary>
        public static void CollectPhysicalMemoryData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_PHYSICAL_MEMORY, "SELECT TotalPhysicalMemory FROM Win32_ComputerSystem", "TotalPhysicalMemory");
        }

        /// <summary>仮想メモリのサイズ(KB)と空き(KB)</summary>
        public static void CollectVirtualMemoryData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_VIRTUAL_MEMORY, "SELECT TotalVirtualMemorySize, FreeVirtualMemory FROM Win32_OperatingSystem", "TotalVirtualMemorySize", "FreeVirtualMemory");
        }

        /// <summary>PCの種類(Win32_ComputerSystem.PCSystemType: 1 デスクトップ 2 モバイル ...)</summary>
        public static void CollectPCType(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_PC_TYPE, "SELECT PCSystemType FROM Win32_ComputerSystem", "PCSystemType");
        }

        /// <summary>PCの機種名</summary>
        public static void CollectPCModel(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_PC_MODEL, "SELECT Model FROM Win32_ComputerSystem", "Model");
        }

        /// <summary>PCの製造元</summary>
        public static void CollectPCManufacturer(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_PC_MANUFACTURER, "SELECT Manufacturer FROM Win32_ComputerSystem", "Manufacturer");
        }

        /// <summary>PCの製造番号</summary>
        public static void CollectPCIdentifyingNumber(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_PC_IDENTIFYING_NUMBER, "SELECT IdentifyingNumber FROM Win32_ComputerSystemProduct", "IdentifyingNumber");
        }

        /// <summary>BIOSの製造元とバージョン</summary>
        public static void CollectBiosInfoData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_BIOS, "SELECT Manufacturer, SMBIOSBIOSVersion FROM Win32_BIOS", "Manufacturer", "SMBIOSBIOSVersion");
        }

        /// <summary>
        /// BIOSの種類(起動ファームウェア: 1 BIOS 2 UEFI)
        /// Windows が起動時に記録する HKLM\SYSTEM\CurrentControlSet\Control の PEFirmwareType を読む。
        /// </summary>
        public static void CollectBiosType(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            try
            {
                uint firmwareType = RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\Control", "PEFirmwareType");
                AddEnvData(arrayListEnvInfo, TYPE_HARDWARE, CODE_BIOS_TYPE, 1, firmwareType.ToString(), "");
            }
            catch (Exception ex)
            {
                NcLogger.Warning(method, "BIOSの種類を取得できませんでした。{0}", ex.Message);
            }
        }

        /// <summary>バッテリ名と残量(%)</summary>
        public static void CollectBatteryInfo(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_HARDWARE, CODE_BATTERY, "SELECT Name, EstimatedChargeRemaining FROM Win32_Battery", "Name", "EstimatedChargeRemaining");
        }
        #endregion

        #region ネットワーク
        /// <summary>
        /// ネットワークアダプタ情報(アダプタ名、IP アドレス、MAC アドレス、DHCP・固定IP アドレスの種別)
        /// ループバックを除く、稼働中のアダプタごとに番号を振る。
        /// </summary>
        public static void CollectNetworkAdapterData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            try
            {
                int no = 0;
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback || adapter.OperationalStatus != OperationalStatus.Up)
                    {
                        continue;
                    }
                    no++;
                    AddEnvData(arrayListEnvInfo, TYPE_NETWORK, CODE_NETWORK_ADAPTER, no, adapter.Description, adapter.Name);
                    IPInterfaceProperties properties = adapter.GetIPProperties();
                    foreach (UnicastIPAddressInformation address in properties.UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            AddEnvData(arrayListEnvInfo, TYPE_NETWORK, CODE_NETWORK_IP_ADDRESS, no, address.Address.ToString(), "");
                        }
                    }
                    byte[] mac = adapter.GetPhysicalAddress().GetAddressBytes();
                    AddEnvData(arrayListEnvInfo, TYPE_NETWORK, CODE_NETWORK_MAC_ADDRESS, no, BitConverter.ToString(mac).Replace('-', ':'), "");
                    try
                    {
                        IPv4InterfaceProperties ipv4 = properties.GetIPv4Properties();
                        if (ipv4 != null)
                        {
                            AddEnvData(arrayListEnvInfo, TYPE_NETWORK, CODE_NETWORK_DHCP, no, ipv4.IsDhcpEnabled ? "1" : "0", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Warning(method, "DHCPの設定を取得できませんでした。{0}: {1}", adapter.Name, ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(method, "ネットワークアダプタ情報を取得できませんでした。{0}", ex.Message);
            }
        }
        #endregion

        #region ドライブ
        /// <summary>
        /// ドライブ情報(ドライブ種別とドライブ名、容量、空き容量)
        /// 準備のできたドライブごとに番号を振る。
        /// </summary>
        public static void CollectDriveData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            try
            {
                int no = 0;
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (!drive.IsReady)
                    {
                        continue;
                    }
                    no++;
                    AddEnvData(arrayListEnvInfo, TYPE_DRIVE, CODE_DRIVE, no, drive.Name, drive.DriveType.ToString());
                    AddEnvData(arrayListEnvInfo, TYPE_DRIVE, CODE_DRIVE_SIZE, no, drive.TotalSize.ToString(), "");
                    AddEnvData(arrayListEnvInfo, TYPE_DRIVE, CODE_DRIVE_FREE, no, drive.TotalFreeSpace.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(method, "ドライブ情報を取得できませんでした。{0}", ex.Message);
            }
        }
        #endregion

        #region OS
        /// <summary>
        /// OS名とサービスパック
        /// WMI の OS名が取れない場合は、実行環境の報告する OS名を使う。
        /// </summary>
        public static void CollectOSNameAndSPVersionData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            try
            {
                string osName = OperatingSystemInformation.Win32OperatingSystem().Caption;
                if (string.IsNullOrEmpty(osName))
                {
                    osName = Environment.OSVersion.VersionString;
                }
                AddEnvData(arrayListEnvInfo, TYPE_OS, CODE_OS_NAME, 1, osName, Environment.OSVersion.Version.ToString());
                AddEnvData(arrayListEnvInfo, TYPE_OS, CODE_OS_SERVICE_PACK, 1, Environment.OSVersion.ServicePack, "");
            }
            catch (Exception ex)
            {
                NcLogger.Warning(method, "OS名を取得できませんでした。{0}", ex.Message);
            }
        }

        /// <summary>アンチウイルス製品名(セキュリティセンターに登録された製品)</summary>
        public static void CollectAntiVirusNameData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, @"root\SecurityCenter2", TYPE_OS, CODE_ANTIVIRUS, "SELECT displayName FROM AntiVirusProduct", "displayName");
        }

        /// <summary>USB機器名</summary>
        public static void CollectUSBInfo(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, TYPE_OS, CODE_USB, "SELECT Name, DeviceID FROM Win32_PnPEntity WHERE DeviceID LIKE 'USB%'", "Name", "DeviceID");
        }

        /// <summary>システムロケール</summary>
        public static void CollectSystemLocaleData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            AddEnvData(arrayListEnvInfo, TYPE_OS, CODE_SYSTEM_LOCALE, 1, CultureInfo.InstalledUICulture.Name, CultureInfo.InstalledUICulture.LCID.ToString());
        }
        #endregion

        #region ログオンユーザー
        /// <summary>
        /// 有効な省エネ(電源)プランの名前
        /// </summary>
        /// <param name="controller">エージェント制御インスタンス(呼び出し元の形に合わせて受け取る)</param>
        /// <param name="arrayListEnvInfo">インベントリ情報リスト</param>
        public static void CollectPowerSavingPolicyName(AgentLocalControl controller, ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            CollectWmi(arrayListEnvInfo, @"root\cimv2\power", TYPE_USER, CODE_POWER_POLICY, "SELECT ElementName FROM Win32_PowerPlan WHERE IsActive = TRUE", "ElementName");
        }

        /// <summary>プリンタ名</summary>
        public static void CollectPrinterName(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            try
            {
                int no = 0;
                foreach (string printer in PrinterSettings.InstalledPrinters)
                {
                    no++;
                    AddEnvData(arrayListEnvInfo, TYPE_USER, CODE_PRINTER, no, printer, "");
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(method, "プリンタ名を取得できませんでした。{0}", ex.Message);
            }
        }

        /// <summary>ユーザーロケール</summary>
        public static void CollectUserLocaleData(ref List<UiEnvInfoData> arrayListEnvInfo)
        {
            AddEnvData(arrayListEnvInfo, TYPE_USER, CODE_USER_LOCALE, 1, CultureInfo.CurrentCulture.Name, CultureInfo.CurrentCulture.LCID.ToString());
        }
        #endregion

        #region 共通処理
        /// <summary>
        /// WMI(root\cimv2)の問い合わせ結果を、1件ごとに番号を振って追加する
        /// </summary>
        private static void CollectWmi(List<UiEnvInfoData> list, string envType, int code, string query, string valueName, string subValueName = null)
        {
            CollectWmi(list, @"root\cimv2", envType, code, query, valueName, subValueName);
        }

        /// <summary>
        /// WMI の問い合わせ結果を、1件ごとに番号を振って追加する(値:valueName、副値:subValueName)
        /// WMI が使えない場合は、ログに残して何も追加しない。
        /// </summary>
        private static void CollectWmi(List<UiEnvInfoData> list, string scope, string envType, int code, string query, string valueName, string subValueName = null)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                {
                    int no = 0;
                    foreach (ManagementBaseObject mo in searcher.Get())
                    {
                        no++;
                        string value = Convert.ToString(mo[valueName]);
                        string subValue = subValueName == null ? "" : Convert.ToString(mo[subValueName]);
                        AddEnvData(list, envType, code, no, value, subValue);
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(method, "インベントリ情報(種別:{0} コード:{1})を取得できませんでした。{2}", envType, code, ex.Message);
            }
        }

        /// <summary>
        /// インベントリ情報を1件追加する
        /// </summary>
        private static void AddEnvData(List<UiEnvInfoData> list, string envType, int code, int no, string value, string subValue)
        {
            UiEnvInfoData data = new UiEnvInfoData();
            data.DeviceID = BzEnvironment.GetMyDeviceID();
            data.OsID = BzEnvironment.GetMyOsID().ToString();
            data.EnvType = envType;
            data.EnvGroup = code / 1000;
            data.EnvCode = code;
            data.EnvNo = no;
            data.EnvValue = value;
            data.SubEnvValue = subValue;
            list.Add(data);
        }
        #endregion
    }
}
