/*
 * Detail block for the shared-folder check, reusing the inventory ShereFolderSetting type so
 * entries keep the same element name and fields as in the inventory XML.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
/// <summary>
	/// 詳細結果クラス共有フォルダ
	/// </summary>
    [System.SerializableAttribute()]
    public class DetailShareFolder
    {
        public DetailShareFolder()
        {
            // Empty at first, so a check with no shares still writes an empty ShareFolder element.
            ShareFolderSetting = new List<ShereFolderSetting>();
        }

        /// <summary>
        /// 共有フォルダ共有の一覧。
        /// </summary>
        [XmlElement("ShereFolderSetting")]
        public List<ShereFolderSetting> ShareFolderSetting { get; set; }
    }
}
