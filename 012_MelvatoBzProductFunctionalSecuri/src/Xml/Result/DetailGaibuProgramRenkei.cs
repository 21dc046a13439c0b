/*
 * Detail block for the external-program category in SecDetailData: repeated Item elements of
 * DetailGaibuRenkeiItem plus help_path, item_key and a flat information_list sequence.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
/// <summary>
/// 外部連携プログラム（個別）設定クラス
/// </summary>
public class DetailGaibuProgramRenkei
    {
        public DetailGaibuProgramRenkei()
        {
            // Both lists start empty so callers can append without null checks.
            item = new List<DetailGaibuRenkeiItem>();
            information_list = new List<GaibuRenkeiInformation>();
        }

        /// <summary>
        /// 外部連携アイテムをリスト(item)でもつ。
        /// </summary>
        [XmlElement("Item")]
        public System.Collections.Generic.List<DetailGaibuRenkeiItem> item { get; set; }

 		/// <summary>
		/// ヘルプのパスを保持する
		/// </summary>
        [XmlElement("help_path")]
        public string help_path { get; set; }

        /// <summary>
        /// Written as an item_key element and omitted when null.
        /// </summary>
        [XmlElement("item_key")]
        public string item_key { get; set; }

        [XmlElement("information_list")]
        public List<GaibuRenkeiInformation> information_list { get; set; }
    }
}
