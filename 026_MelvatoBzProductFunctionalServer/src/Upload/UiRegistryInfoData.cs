/*
 * Holds one registry value for a device and rule as three public fields, with a helper that
 * renders them as text for logging.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Upload
{
    // NOTICE: UiRegistryInfoColumn と同じ列数にしなければならない！
    public class UiRegistryInfoData
    {
        public UiRegistryInfoData()
        {
            this.DeviceID = null;
            this.RuleID = null;
            this.RegValue = null;
        }

        public string DeviceID;
        public string RuleID;
        public string RegValue;

        /// <summary>
        /// Matches the three instance fields above; changing the field list means updating this
        /// count too.
        /// </summary>
        public static int REG_COLUMN_COUNT = 3;
        public static int REG_VALUE_SIZE = 256;

        /// <summary>
        /// 各フィールドの値を文字列にする（ログ出力用）
        /// </summary>
        public string ReflectionToString()
        {
            return Melvato.Util.StringUtil.ReflectionToString(this);
        }
    }
}
