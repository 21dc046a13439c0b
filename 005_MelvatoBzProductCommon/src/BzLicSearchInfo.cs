/*
 * XmlSerializer models for two settings files. A BzLicSearchInfo document holds repeated
 * SearchInfo elements, each naming a software item with its install path and a registry key,
 * subkey, entry, data type and data. A BzRegSearchInfo document holds RegSearchInfo elements, each
 * pairing a rule id with a registry key, subkey and entry. Every field is kept as text, and no
 * conversion happens here.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Melvato.BzProduct.Common {
    /// <summary>
    /// ソフトウェア用の情報ファイルの定義クラス
    /// </summary>
    [Serializable()]
    [XmlRootAttribute("BzLicSearchInfo", IsNullable = false)]
    public class BzLicSearchInfoXml {
        /// <summary>
        /// XmlElement on the list makes each item a SearchInfo element directly under the root,
        /// with no wrapper element.
        /// </summary>
        [XmlElement("SearchInfo")]
        public List<SearchInfo> SearchInfoList { set; get; }
        
        /// <summary>
        /// Starting with an empty list means a document with no SearchInfo elements gives an empty
        /// list rather than null.
        /// </summary>
        public BzLicSearchInfoXml() {
            this.SearchInfoList = new List<SearchInfo>();
        }
    }
    [Serializable()]
    public class SearchInfo {
        [XmlElement("InfoType")]
        public string InfoType { set; get; }
        [XmlElement("SoftName")]
        public string SoftName { set; get; }
        [XmlElement("InstallPath")]
        public string InstallPath { set; get; }
        [XmlElement("InsRegKey")]
        public string InsRegKey { set; get; }
        [XmlElement("InsSubKey")]
        public string InsSubKey { set; get; }
        [XmlElement("InsEntryName")]
        public string InsEntryName { set; get; }
        [XmlElement("InsDataType")]
        public string InsDataType { set; get; }
        [XmlElement("InsData")]
        public string InsData { set; get; }
    }

    /// <summary>
    /// レジストリ解析用の情報ファイルの定義クラス
    /// </summary>
    [Serializable()]
    [XmlRootAttribute("BzRegSearchInfo", IsNullable = false)]
    public class BzRegSearchInfoXml {
        [XmlElement("RegSearchInfo")]
        public List<RegSearchInfo> SearchInfoList { set; get; }

        public BzRegSearchInfoXml() {
            this.SearchInfoList = new List<RegSearchInfo>();
        }
    }
    [Serializable()]
    public class RegSearchInfo {
        [XmlElement("RuleId")]
        public string RuleId { set; get; }
        [XmlElement("RegKey")]
        public string RegKey { set; get; }
        [XmlElement("RegSubKey")]
        public string RegSubKey { set; get; }
        [XmlElement("RegEntry")]
        public string RegEntry { set; get; }
    }

}
