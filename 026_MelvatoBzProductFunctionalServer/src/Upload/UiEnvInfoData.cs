/*
 * Holds one environment entry for a device: text IDs for the device and OS, a type string, three
 * integer keys, and a main and a sub value.
 */
using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Upload
{
    /// <summary>
    /// 資産情報、資産情報要求 レスポンスデータクラス
    /// </summary>
    public class UiEnvInfoData
    {
        public string DeviceID
        {
            get;
            set;
        }
        public string OsID
        {
            get;
            set;
        }
        public string EnvType
        {
            get;
            set;
        }
        /// <summary>
        /// With no constructor, the three integer keys start at 0 and all strings at null.
        /// </summary>
        public Int32 EnvGroup
        {
            get;
            set;
        }
        public Int32 EnvCode
        {
            get;
            set;
        }
        public Int32 EnvNo
        {
            get;
            set;
        }
        public string EnvValue
        {
            get;
            set;
        }
        public string SubEnvValue
        {
            get;
            set;
        }
    }
}
