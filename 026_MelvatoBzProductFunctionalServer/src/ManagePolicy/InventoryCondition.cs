/*
 * Carries reminder settings and a display setting as plain strings; no value is checked or
 * converted here.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.ManagePolicy
{
    /// <summary>
    /// 再棚卸情報・リマインダ情報データクラス
    /// </summary>
    public class InventoryCondition
    {
        public string UseReminder { get; set; }
        public string RemindTime { get; set; }
        public string RemindTiming { get; set; }
        public string InfoDisplay{ get; set; }
    }
}
