/*
 * Flat status snapshot of one device: boot flag and OS, agent and view-mode codes, then fields
 * grouped by prefix (Ns, Sd, Dr, Ri, Pd, Fr, Rc, And) and finally lock, wipe and delete flags. It
 * has no logic of its own; McDetailData holds a list of these. Many groups line up with fields of
 * OsStateRequestData, but names, casing and nullability differ, so moving data between the two
 * must be mapped field by field.
 */
using System;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Environment;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
	//MachineStatusData.cs

    //-------------------------------------------------------------------------
    //--ステータスデータ
    //-------------------------------------------------------------------------
    public class MachineStatusData
    {
        /// <summary>
        /// Bound to device_id, the same XML name the other device responses use for their device
        /// id.
        /// </summary>
        [ResponseXmlAttribute("device_id")]
        public string Mcid { get; set; }

        /// <summary>
        /// Kept as a string like BootosFlag in the OS state request, whose comment gives 1 or 0 as
        /// its values.
        /// </summary>
        public string BootosFlg { get; set; }
        public int OsStatus { get; set; }
        public int AgentStatus { get; set; }
        public int Vwmodecode { get; set; }

        /// <summary>
        /// Ns fields mirror the NIC fields of OsStateRequestData with different casing, for example
        /// NsSubnetmask here against NsSubnetMask there, so copying by exact property name will not
        /// pair them.
        /// </summary>
        public string NsLanType { get; set; }
        public string NsIpv4Address { get; set; }
        public string NsIpv4Type { get;set;}
        public string NsIpv6Address { get; set; }
        public string NsSubnetmask { get; set; }
        public string NsGwAddress { get; set; }
        public string NsDnssuffix { get; set; }
        public string NsMacaddress { get; set; }
        public string NsNicname { get; set; }
        public string NsNicinfo { get; set; }
        public string NsNetbiosName { get; set; }
        public string NsDnsName { get; set; }

        /// <summary>
        /// Unlike the nullable SdRType and SdOMode of the request, these are plain ints, so an
        /// unreported value reads as 0 and cannot be told apart from a real 0.
        /// </summary>
        public int SdRtype { get; set; }
        public int SdOmode { get; set; }
        public string SdConfigname { get; set; }
        public string SdStatus { get; set; }
        public string SdRtypeName { get; set; }
        public string SdOmodeName { get; set; }
        public string SdPowersetting { get; set; }

        public string DrConfig { get; set; }

        /// <summary>
        /// Memory and disk sizes are plain ints here while the request side uses int?; a missing
        /// size becomes 0.
        /// </summary>
        public int RiPhysicalMemory { get; set; }
        public int RiVirtualMemory { get; set; }
        public int RiFreePhysicalMemory { get; set; }
        public int RiFreeVirtualMemory { get; set; }
        public int RiUseDisk { get; set; }
        public int RiFreeDisk { get; set; }
        public string RiDiskUsage { get; set; }
        public string RiDrives { get; set; }
        public string RiCpuInfo { get; set; }
        public string RiHadernumber { get; set; }
        public string RiBatteryLevel { get; set; }
        public string Manufacturename { get; set; }
        public string RiVirusSoftName { get; set; }
        public string RiVirusPattern { get; set; }
        public string RiLoginuser { get; set; }
        public string RiLoginname { get; set; }
        public string RiOsArchcode { get; set; }
        public string RiOsCode { get; set; }
        public string RiOsName { get; set; }
        public string RiSpName { get; set; }
        public string RiOsActivationCode { get; set; }
        public string RiDomainname { get; set; }
        public string RiAuversion { get; set; }
        public string RiActProgram { get; set; }
        public string RiActWindow { get; set; }
        public string RiIeVersion { get; set; }
        /// <summary>
        /// These three RiRq fields have no counterpart in the OS state request.
        /// </summary>
        public DateTime RiRqReqdate { get; set; }
        public DateTime RiRqAnswerdate { get; set; }
        public string RiRqAnswer { get; set; }

        public string PdDname { get; set; }
        public string PdGname { get; set; }
        public string PdGrade { get; set; }
        public string PdVersion { get; set; }
        public string PdVersionDispname { get; set; }
        public int PdVersionCode { get; set; }
        public string PdOption { get; set; }
        /// <summary>
        /// Int64 like the request's PdMngPolicyNo, but under the name PdMngplId.
        /// </summary>
        public Int64 PdMngplId { get; set; }
        public string PdMngplVersion { get; set; }

        /// <summary>
        /// Of the Fr fields only FrAgentport has a counterpart in the request, FrAgentPort, which
        /// is int? there and a plain int here.
        /// </summary>
        public int FrDebugmode { get; set; }
        public int FrAgentport { get; set; }
        public int FrInterval { get; set; }
        public int FrTransferRate { get; set; }
        public int FrTransferMode { get; set; }
        public int FrTransferBuffsize { get; set; }
        public int FrQupFlag { get; set; }
        public int FrQupApplyshowmode { get; set; }
        public string FrQupUrl { get; set; }
        public int FrQupPort { get; set; }

        /// <summary>
        /// Timestamps are non-nullable DateTime, so one never set holds DateTime.MinValue; test
        /// against that rather than null.
        /// </summary>
        public DateTime RcStartDate { get; set; }
        public DateTime RcLaststartDate { get; set; }
        public DateTime RcLastshutdownDate { get; set; }
        public DateTime RcLastrecoveryDate { get; set; }
        public DateTime RcLastsetrecoveryDate { get; set; }
        public DateTime RcLastconnectDate { get; set; }
        public string RclastconnectIpaddr { get; set; }
        public string RcLastconnectAcpoint { get; set; }
        public DateTime RcReportDate { get; set; }
        /// <summary>
        /// Held as a string, not a bool.
        /// </summary>
        public string RcLcmCltDelFlg { get; set; }
        public int RcLastconnectServer { get; set; }
        public DateTime RcWinupDate { get; set; }
        public DateTime RcAuthDate { get; set; }

        /// <summary>
        /// And-prefixed details are strings except the storage, memory and battery counters, which
        /// are ints defaulting to 0.
        /// </summary>
        public string AndVerCode { get; set; }
        public string AndVerName { get; set; }
        public string AndBoardName { get; set; }
        public string AndBootloaderVer { get; set; }
        public string AndCarrierName { get; set; }
        public string AndInstSet { get; set; }
        public string AndInstSet2 { get; set; }
        public string AndDeviceName { get; set; }
        public string AndBuildId { get; set; }
        public string AndBuildUid { get; set; }
        public string AndHardwareName { get; set; }
        public string AndHostName { get; set; }
        public string AndId { get; set; }
        public string AndMfrName { get; set; }
        public string AndModelName { get; set; }
        public string AndProductName { get; set; }
        public string AndWifiVer { get; set; }
        public string AndBuildTagName { get; set; }
        public string AndSysTime { get; set; }
        public string AndBuildType { get; set; }
        public string AndUserInfo { get; set; }
        public string AndDevCodeName { get; set; }
        public string AndSrcCodeNo { get; set; }
        public string AndOsVer { get; set; }
        public string AndSdkVer { get; set; }
        public string AndMacAddr { get; set; }
        public string AndIccid { get; set; }
        public string AndRmtLockStatus { get; set; }
        public string AndRmtLockPass { get; set; }
        public string AndRmtWipeStatus { get; set; }
        public int AndUseSd { get; set; }
        public int AndFreeSd { get; set; }
        public int AndBattery { get; set; }
        public string AndNetworkType { get; set; }
        public int AndUseExsdcard { get; set; }
        public int AndFreeExsdcard { get; set; }
        public int AndUseRom { get; set; }
        public int AndFreeRom { get; set; }
        public int AndUseRam { get; set; }
        public int AndFreeRam { get; set; }
        public string AndMacaddressB { get; set; }
        public string AndRmt3gStatus { get; set; }
        public string AndRmtDeleteStatus { get; set; }
        public string AndRmtPassclearStatus { get; set; }

        /// <summary>
        /// Lock, wipe and delete flags are strings, so checks compare text rather than booleans.
        /// </summary>
        public string LockStatus { get; set; }
        public string WipeStatus { get; set; }
        public string DeleteStatusFlag { get; set; }

    }

}
