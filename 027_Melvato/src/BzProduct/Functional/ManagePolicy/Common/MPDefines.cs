/*
 * Supplies shared device-type text for policy handling: a constant for USB licence messages, and
 * two methods that fetch the PC card and MTP/PTP labels from the message catalogue in the system
 * locale, so the wording follows the machine's language on every call.
 */
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.ManagePolicy.Common
{
    /// <summary>
    /// ManagePolicyコンポーネントで使用するクラス群
    /// </summary>
    public static class MPDefines
    {
        /// <summary>
        /// USBライセンス情報のメッセージID
        /// </summary>
        public const string USBSTR_USB = "USB";

        /// <summary>
        /// PCカードの文字列
        /// </summary>
        /// <returns>文字列</returns>
        public static string GetUsbDevicePcCard()
        {
            var locale = LocaleInformation.SystemLocale();
            return NcMessage.GetMessage(locale, "PLC-9057"); // PCカード
        }

        /// <summary>
        /// MTP/PTPの文字列
        /// </summary>
        /// <returns>文字列</returns>
        public static string GetUsbDeviceMtpPtp()
        {
            var locale = LocaleInformation.SystemLocale();
            return NcMessage.GetMessage(locale, "PLC-9058"); // MTP/PTP
        }

    }
}
