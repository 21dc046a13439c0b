/*
 * Detail block for the web-browser category: a Default string plus one DetailWebBrowserType per
 * browser, each with a version, per-setting items and saved web-auth states. Items put Name in an
 * attribute and the rest in child elements.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
	/// <summary>
	/// 詳細結果クラス　WEBブラウザ
	/// </summary>
    [System.SerializableAttribute()]
    public class DetailWebBrowser
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DetailWebBrowser()
        {
            // All five browser blocks are created here, so XmlSerializer writes every browser
            // element, possibly empty, unless a caller sets one to null.
            IE = new DetailWebBrowserType();
            Firefox = new DetailWebBrowserType();
            Edge = new DetailWebBrowserType();
            ChromiumEdge = new DetailWebBrowserType();
            Chrome = new DetailWebBrowserType();
        }

        /// <summary>
        /// 既定のブラウザ
        /// </summary>
        public string Default { get; set; }

        /// <summary>
        /// IEブラウザ既定の場合のみ。
        /// </summary>
        [XmlElement("IE")]
        public DetailWebBrowserType IE { get; set; }

        /// <summary>
        /// Firefoxブラウザ既定の場合のみ。
        /// </summary>
        [XmlElement("Firefox")]
        public DetailWebBrowserType Firefox { get; set; }

         /// <summary>
        /// Edgeブラウザ既定の場合のみ。
        /// </summary>
        [XmlElement("Edge")]
        public DetailWebBrowserType Edge { get; set; }

         /// <summary>
        /// ChromiumEdgeブラウザ既定の場合のみ。
        /// </summary>
        [XmlElement("ChromiumEdge")]
        public DetailWebBrowserType ChromiumEdge { get; set; }

         /// <summary>
        /// Chromeブラウザ既定の場合のみ。
        /// </summary>
        [XmlElement("Chrome")]
        public DetailWebBrowserType Chrome { get; set; }
    }

    /// <summary>
    /// Per-browser container holding a version string, a flattened Item list and a flattened
    /// WebAuthSaveState list.
    /// </summary>
    [System.Serializable]
    public class DetailWebBrowserType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DetailWebBrowserType()
        {
            // Both lists start empty so items and auth states can be appended directly; empty
            // lists write no elements.
            item = new List<DetailWebBrowserItem>();
            WebAuthSaveStateList = new List<WebAuthSaveState>();
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 個別アイテム格納場所
        /// </summary>
        [XmlElement("Item")]
        public System.Collections.Generic.List<DetailWebBrowserItem> item { get; set; }

        /// <summary>
        /// Web認証情報の保存状態の格納場所
        /// </summary>
        [XmlElement("WebAuthSaveState")]
        public List<WebAuthSaveState> WebAuthSaveStateList { get; set; }
    }

    /// <summary>
    /// One checked browser setting; Name is written as an XML attribute of the Item element, and
    /// the other members as child elements.
    /// </summary>
    [System.Serializable]
    public class DetailWebBrowserItem
    {
        /// <summary>
        /// 名前
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

         /// <summary>
         /// Always written because it is a value type, with 0 when unset; the string members below
         /// are omitted when null.
         /// </summary>
         public int code { get; set; }

        /// <summary>
        /// 結果コード
        /// </summary>
        public string resultcode { get; set; }

        /// <summary>
        /// 説明
        /// </summary>
		public string explanation { get; set; }

        /// <summary>
        /// 結果値
        /// </summary>
		public string value { get; set; }

		/// <summary>
		/// ポリシー
		/// </summary>
		public string policy { get; set; }

        /// <summary>
        /// 製品名
        /// </summary>
        public string productName { get; set; }
    }
}
