/*
 * Maps the software-asset result section for XmlSerializer. A DetailProhibitApplication holds
 * repeated Application elements, each with Title, FileName, EmployeeNum and OutAlertEmployeeNum
 * child elements named after the properties.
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
	#region ソフトウェア資産管理
	/// <summary>
	/// ソフトウェア資産：取得したソフトウェア項目取得用
	/// </summary>
	[System.Serializable]
	public class DetailProhibitApplication
	{
		public DetailProhibitApplication()
		{
			Application = new List<DetailProhibitApplicationIns>();
		}

        /// <summary>
        /// Application elements appear directly under the parent with no wrapping list element.
        /// </summary>
        [XmlElement("Application")]
		public List<DetailProhibitApplicationIns> Application { set; get; }
	}

	/// <summary>
	/// ソフトウェア資産：取得したソフトウェア項目取得用
	/// </summary>
	[System.Serializable]
	public class DetailProhibitApplicationIns
	{
		public string Title { set; get; }
		public string FileName { set; get; }
		public string EmployeeNum { set; get; }
		public bool OutAlertEmployeeNum { set; get; }
	}
	#endregion

}
