/*
 * Detail block for the Office category: DetailOfficeXPItem entries, each serialized as a repeated
 * Item element under the OfficeXP element of SecDetailData.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
    /// <summary>
    /// 詳細結果クラス　オフィス
    /// </summary>
    [System.SerializableAttribute()]
    public class DetailOfficeXP
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DetailOfficeXP()
        {
            // Starts empty; with no items, no Item elements are written.
            item = new List<DetailOfficeXPItem>();
        }

        /// <summary>
        /// Officeの個別アイテム格納場所
        /// </summary>
        [XmlElement("Item")]
        public List<DetailOfficeXPItem> item { get; set; }
    }
}
