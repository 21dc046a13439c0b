using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml
{
	/// <summary>
	/// Settings for registering with the management server. A1 and A2 are read and written as they
	/// stand.
	/// </summary>
	[System.Serializable]
	public class LansaTraXmlRegistry
	{
		/// <summary>
		/// A1
		/// </summary>
		public string A1 { get; set; }
		/// <summary>
		/// A2
		/// </summary>
		public string A2 { get; set; }
		/// <summary>
		/// Server URL
		/// </summary>
		public string ServerURL { get; set; }
	}
}
