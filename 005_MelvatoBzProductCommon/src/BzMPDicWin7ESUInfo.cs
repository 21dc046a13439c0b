/*
 * Holds an OS name and its ESU support end date, with string constants naming the two fields. The
 * date stays a string and is not parsed here.
 */
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// BIOSアップデートモジュールプロパティ設定テーブルユーザー定義辞書 Windows7ESU情報
    /// </summary>
    public class BzMPDicWin7ESUInfo
    {
        /// <summary>
        /// OS名
        /// </summary>
        public const string OS_NAME = "OsName";

        /// <summary>
        /// サポート期限日(ESU期間)
        /// </summary>
        public const string SUPPORT_LIMIT_DATE_ESU = "SupportLimitDateESU";

        public BzMPDicWin7ESUInfo()
        {

        }

        /// <summary>
        /// Stores both arguments as given; null or badly formatted dates are accepted.
        /// </summary>
        public BzMPDicWin7ESUInfo(string osName, string supportLimitDateESU)
        {
            OsName = osName;
            SupportLimitDateESU = supportLimitDateESU;
        }

        /// <summary>
        /// OS名
        /// </summary>
        public string OsName { get; set; }

        /// <summary>
        /// サポート期限日(ESU期間)
        /// </summary>
        public string SupportLimitDateESU { get; set; }
    }
}
