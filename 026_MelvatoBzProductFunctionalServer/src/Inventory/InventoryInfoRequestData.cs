using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Inventory
{
    /// <summary>
    /// 棚卸情報要求API リクエストデータ
    /// </summary>
    public class InventoryInfoRequestData
    {
        /// <summary>
        /// 種別 0:通常 / 1:追加
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 対象機器ID
        /// </summary>
        [RequestXmlAttribute("target_device_id")]
        public string Mcid { get; set; }
    }
}
