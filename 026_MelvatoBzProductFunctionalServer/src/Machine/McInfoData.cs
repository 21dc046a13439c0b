/*
 * Defines McInfoData, a flat record of one machine's management details, and McInfoRequestData,
 * which groups agent, policy, location and power-timer values into four nested objects. None of
 * these types contains logic; they only carry values.
 */
using Melvato.BzProduct.Common;
using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    public class McInfoData
    {
        /// <summary>
        /// The only property in McInfoData with a ResponseXml attribute, which names "device_id".
        /// </summary>
        [ResponseXml("device_id")]
        public String Mcid { get; set; }
        public long AssetNo { get; set; }
        public int MngplId { get; set; }
        public int McAdminUsid { get; set; }
        public int McUserUsid { get; set; }
        public long Locgpid { get; set; }
        public String HowToUse { get; set; }
        /// <summary>
        /// Both UpdateDate and UpdatedAtDate are non-nullable, so an unset value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime UpdateDate { get; set; }
        public int UpdateUsid { get; set; }
        public String Registrant { get; set; }
        public String McOfflineFlg { get; set; }
        public String McUserName { get; set; }
        public int OsKind { get; set; }
        public String OsName { get; set; }
        public String PcName { get; set; }
        public String PcNameW { get; set; }
        public String Imei { get; set; }
        public String SerialNo { get; set; }
        public String TelNo { get; set; }
        public String Locale { get; set; }
        public DateTime UpdatedAtDate { get; set; }
        public String UpdateUserName { get; set; }
        public bool employeeEnable { get; set; }
        public long employeeNo { get; set; }
        public String employeeCode { get; set; }
        public String employeeName { get; set; }
    }
    public class McInfoRequestData
    {
        public AgentRequestData Agent { set; get; }
        public PolicyRequestData Policy { set; get; }
        public LocationRequestData Location { set; get; }
        public PowerRequestData Power { set; get; }
    }
    public class AgentRequestData
    {
        /// <summary>
        /// Nullable, so an absent version code stays null instead of reading as 0.
        /// </summary>
        public int? VersionCode { set; get; }
        public String VersionName { set; get; }
    }
    public class PolicyRequestData
    {
        public String Id { set; get; }
        public String Version { set; get; }
    }
    public class LocationRequestData
    {
        /// <summary>
        /// Coordinates are held as strings; no parsing or range check happens here.
        /// </summary>
        public String Lon { set; get; }
        public String Lat { set; get; }
    }
    public class PowerRequestData
    {
        /// <summary>
        /// Non-nullable DateTime, so an unset timer reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime TimerOn { set; get; }
        public DateTime TimerOff { set; get; }
    }
}
