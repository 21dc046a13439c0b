namespace Melvato.Util
{
	/// <summary>
	/// 簡素化したXML情報格納用クラスです。
	/// </summary>
	public class XmlNodeData
	{
		#region プロパティ

		/// <summary>
		/// XMLパス
		/// </summary>
		public string XPath { get; set; }

		/// <summary>
		/// 属性名
		/// </summary>
		public string AttrName { get; set; }

		/// <summary>
		/// 属性値
		/// </summary>
		public string AttrVal { get; set; }

		#endregion
	}
}
