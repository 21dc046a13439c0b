/*
 * Holds the filters and paging options for a simple machine search; unset string and nullable
 * filters stay null. The constructor replaces the null initializers of the two lists with empty
 * lists and sets TargetOsKind to OS_UNKNOWN.
 */
using Melvato.BzProduct.Common;
using System;
using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    public class SearchMcSimpleRequest
    {
        public SearchMcSimpleRequest()
        {
            // Field initializers run before the constructor body, so these empty lists override
            // the "= null" initializers below; callers get empty lists, not null.
            RepairModeList = new List<int>();
            DeviceIdList = new List<string>();
            TargetOsKind = BzDefine.OsKind.OS_UNKNOWN;
        }

        /// <summary>
        /// RepairModeList holds plain ints, so these values go in as casts, e.g.
        /// (int)REPAIR_MODE.UPDATE is 2.
        /// </summary>
        public enum REPAIR_MODE
        {
            REPAIR = 0,
            REPAIR_DISABLED = 1,
            UPDATE = 2,
        }

        public String AssetId { get; set; } = null;
        public String PcName { get; set; } = null;
        public String McUsedUserName { get; set; } = null;
        public String IpAddress { get; set; } = null;
        public String MacAddress { get; set; } = null;
        public String OsName { get; set; } = null;
        public String VirusSoftName { get; set; } = null;
        public String VirusPattern { get; set; } = null;
        public long? MngPolicyNo { get; set; } = null;
        public String SerialNo { get; set; } = null;
        [RequestXml("repair_mode")]
        public List<int> RepairModeList { get; set; } = null;
        [RequestXml("device_id")]
        public List<String> DeviceIdList { get; set; } = null;
        public bool CountMode { get; set; } = false;
        public String UserToken { get; set; }
        public BzDefine.OsKind TargetOsKind { get; set; }
        public bool GroupInfoFlag { get; set; } = false;
        /// <summary>
        /// group_info_flagがtrueでしか効かない
        /// id指定＞groupnoの指定＞if_filterの順序でpriorityが高い
        /// </summary>
        public int? SearchLimit { get; set; } = null;
        /// <summary>
        /// Nullable like SearchLimit, so null means no offset was given.
        /// </summary>
        public int? SearchOffset { get; set; } = null;
        /// <summary>
        /// ex. desktop | notebook | etc.
        /// 決まった値以外はetcで返ってくる
        /// </summary>
        public String MachineType { get; set; } = null;
    }
}
