/*
 * Detail block for the WSUS check: a list of PatchInfo entries written as repeated PatchInfo
 * elements under the Wsus element of SecDetailData.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
	/// <summary>
	/// 詳細結果クラス　Wsus
	/// </summary>
    [System.SerializableAttribute()]
    public class DetailWsus
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DetailWsus()
        {
            // Starts empty; with no patches, only an empty Wsus element is written.
            PatchInfo = new List<PatchInfo>();
        }

        /// <summary>
        /// Wsusの個別アイテム格納場所
        /// </summary>
        [XmlElement("PatchInfo")]
        public List<PatchInfo> PatchInfo { get; set; }
    }
}
