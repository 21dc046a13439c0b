/*
 * One software search result row: search id, info type, name, version, GUID, install registry
 * location and data, folder, entry type and last update time.
 */
using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
	public class SoftSearchInfoResponseData
	{
        public Int64 AppSearchId { get; set; }

        public string InfoType { get; set; }

        public string SoftName { get; set; }

        public string SoftVersion { get; set; }

        public string GuId { get; set; }

        /// <summary>
        /// Only this property carries an explicit XML name, inst_regkey; the others have no
        /// attribute.
        /// </summary>
        [ResponseXmlAttribute("inst_regkey")]
        public string InstRegKey { get; set; }

        public string InstSubKey { get; set; }

        public string InstEntry { get; set; }

        public string InstDataType { get; set; }

        public string InstData { get; set; }

        public string InstFolder { get; set; }

        public string EntryType { get; set; }

        public DateTime LastUpdate { get; set; }
	}
}
