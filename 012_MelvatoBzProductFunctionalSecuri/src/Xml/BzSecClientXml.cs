/*
 * Maps a BzSecClient XML document for XmlSerializer into a list of SecurityCollectLogic entries,
 * one per SecurityCollectLogic element under the root. Each entry reads logonUser, optionId and
 * offlineIgnoreFlag from attributes, and Dll, Class, ProcessPriority and Label from child
 * elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml
{
	/// <summary>
	/// SecurityCollectLogic.xmlの設定ファイルを読込むクラス
	/// </summary>
	[System.Serializable]
    [XmlRoot("BzSecClient", IsNullable = false)]
    public class BzSecClientXml
    {
		public BzSecClientXml()
		{
			SecurityCollectLogicList = new List<SecurityCollectLogic>();
		}
		/// <summary>
		/// There is no wrapping list element, so the entries sit directly under BzSecClient; a new
		/// instance starts with an empty list.
		/// </summary>
		[XmlElement("SecurityCollectLogic")]
		public List<SecurityCollectLogic> SecurityCollectLogicList { set; get; }
    }

	/// <summary>
	/// 診断ロジックを保持
	/// </summary>
	[System.Serializable]
	public class SecurityCollectLogic
	{
		/// <summary>
		/// ※製品診断専用
		/// true : ログオンユーザー専用
		/// false: 全ユーザー
		/// </summary>
		[XmlAttribute("logonUser")]
		public bool LogonUser { set; get; }

		/// <summary>製品診断：swモジュールに渡すパラメータ</summary>
		[XmlAttribute("optionId")]
		public string OptionId { set; get; }

		/// <summary>ネットワーク未接続時に、利用者指示で診断実行再指定された場合の診断処理中止フラグ</summary>
		[XmlAttribute("offlineIgnoreFlag")]
		public bool OfflineIgnoreFlag { set; get; }

		/// <summary>DLL</summary>
		[XmlElement("Dll")]
		public string DllName { set; get; }

		/// <summary>クラス</summary>
		[XmlElement("Class")]
		public string ClassName { set; get; }

		/// <summary>プロセス優先度。</summary>
		[XmlElement("ProcessPriority")]
		public int ProcessPriority { set; get; }

		/// <summary>ラベル</summary>
		[XmlElement("Label")]
		public string Label { set; get; }
	}
}
