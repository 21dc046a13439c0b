/*
 * Maps a UniversalDiagnosis XML document for XmlSerializer: the root holds any number of Item
 * elements directly, each with an index attribute and a Title child element. A new instance starts
 * with an empty ItemList.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml
{
	/// <summary>
	/// UniversalDiagnosisの設定ファイルを読込むクラス
	/// </summary>
	[System.Serializable]
	[XmlRoot("UniversalDiagnosis", IsNullable = false)]
	public class BzAgUniversalDiagnosisXml
	{
		public BzAgUniversalDiagnosisXml()
		{
			ItemList = new List<BzAgUniversalDiagnosisXmlItem>();
		}

        [XmlElement("Item")]
		public List<BzAgUniversalDiagnosisXmlItem> ItemList { set; get; }
	}

	/// <summary>
	/// 診断項目
	/// </summary>
	[System.Serializable]
	public class BzAgUniversalDiagnosisXmlItem
	{
		[XmlAttribute("index")]
		public int Index { set; get; }

		public string Title { set; get; }
	}
}
