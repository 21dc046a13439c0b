/*
 * Maps result detail sections for mail settings, the Office product check and the screen saver
 * password for XmlSerializer. Each container starts its lists and nested objects empty. Each list
 * uses XmlElement, so its items repeat directly under the parent element instead of inside a
 * wrapper. Properties without attributes become child elements with the property's exact name,
 * case included, so renaming one changes the XML it maps.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
	#region メーラーパスワード
	/// <summary>
	/// メーラー取得したメーラー項目取得用
	/// </summary>
	[System.Serializable]
	public class DetailMailerSetting
	{
		public DetailMailerSetting()
		{
			item = new List<DetailMailerSettingItem>();
		}

        [XmlElement("Item")]
		public List<DetailMailerSettingItem> item{ set; get; }
	}

	/// <summary>
	/// 取得したメーラー項目取得用
	/// </summary>
	[System.Serializable]
	public class DetailMailerSettingItem
	{
		public DetailMailerSettingItem()
		{
			ReceiveServerSetting = new List<ReceiveServerSettingResult>();
			SendServerSetting = new List<SendServerSettingResult>();
		}
		/// <summary>
		/// Name is read from an attribute, while code, resultcode, explanation, value and
		/// productName come from child elements.
		/// </summary>
		[XmlAttribute("Name")]
		public string Name { set; get; }
		public int code { set; get; }
		public string resultcode { set; get; }
		public string explanation { set; get; }
		public bool value { set; get; }
		public string productName { set; get; }

        /// <summary>
        /// Each ReceiveServerSetting and SendServerSetting element is added to its own list, in
        /// document order.
        /// </summary>
        [XmlElement("ReceiveServerSetting")]
		public List<ReceiveServerSettingResult> ReceiveServerSetting { set; get; }

        [XmlElement("SendServerSetting")]
		public List<SendServerSettingResult> SendServerSetting { set; get; }
	}
	#endregion

	#region オフィス脆弱性
	/// <summary>
	/// Office取得した項目取得用
	/// </summary>
	[System.Serializable]
	public class DetailOfficeXP
	{
		public DetailOfficeXP()
		{
			item = new List<TargetProduct>();
		}

        [XmlElement("TargetProduct")]
		public List<TargetProduct> item { set; get; }
	}

	/// <summary>
	/// 対象製品
	/// </summary>
	[System.Serializable]
	public class TargetProduct
	{
		public string productName { set; get; }
	}
	#endregion

	#region パスワード
	/// <summary>
	/// パスワード取得用
	/// </summary>
	[System.Serializable]
	public class DetailPassword
	{
		public DetailPassword()
		{
			// ScreenSaver starts non-null, so a new DetailPassword has an empty Item list to read.
			ScreenSaver = new DetailPWScreenSaver();
		}

		public DetailPWScreenSaver ScreenSaver { set; get; }
	}

	/// <summary>
	/// スクリーンセーバー取得用
	/// </summary>
	[System.Serializable]
	public class DetailPWScreenSaver
	{
		public DetailPWScreenSaver()
		{
			item = new List<DetailPWScreenSaverItem>();
		}

        [XmlElement("Item")]
        public List<DetailPWScreenSaverItem> item { set; get; }
	}

	/// <summary>
	/// 各項目取得用
	/// </summary>
	[System.Serializable]
	public class DetailPWScreenSaverItem
	{
		public int code { set; get; }
		public string resultcode { set; get; }
		public string explanation { set; get; }
		public string information { set; get; }
		public string policy { set; get; }
	}
	#endregion
}
