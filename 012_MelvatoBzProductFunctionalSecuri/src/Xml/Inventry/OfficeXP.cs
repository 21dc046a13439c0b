using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// Product結果構造体(OfficeXP)
    /// </summary>
    [Serializable()]
    public class OfficeXPResult
    {
        /// <summary>
        /// 結果   true:正常取得, false:異常
        /// </summary>
        [XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// MessageId
        /// 空白:なし,
        /// NOTFOUND:文書作成ソフトがインストールされていない、OfficeXPがインストールされていない
        /// </summary>
        [XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// Officeインストールの有無
        /// </summary>
        [XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// Office SKU情報
        /// </summary>
        [XmlElement("SKUVersion")]
        public List<string> SKUVersion { get; set; }
    };

    /// <summary>
    /// Product結果構造体(ExcelFOMC)
    /// </summary>
    [Serializable()]
    public class FOMCResult
    {
        /// <summary>
        /// 結果   true:正常取得, false:異常
        /// </summary>
        [XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// MessageId
        /// </summary>
        [XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// ExcelFOMCインストールの有無
        /// </summary>
        [XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// ExcelFOMC起動の有無
        /// </summary>
        [XmlElement("ProcessActive")]
        public bool ProcessActive { get; set; }

        /// <summary>
        /// ExcelFOMCログイン情報
        /// </summary>
        [XmlElement("Logon")]
        public bool Logon { get; set; }

        /// <summary>
        /// ExcelFOMCのアプリケーションインストールパス
        /// </summary>
        [XmlElement("InstallPath")]
        public string InstallPath { get; set; }

        /// <summary>
        /// ExcelFOMCのアプリケーションバージョン情報
        /// </summary>
        [XmlElement("InstallVersion")]
        public string InstallVersion { get; set; }

        /// <summary>
        /// ExcelFOMCのアドインバージョン情報
        /// </summary>
        [XmlElement("InstallAddinVersion")]
        public string InstallAddinVersion { get; set; }

        /// <summary>
        /// ExcelFOMCのアドインインストールパス
        /// </summary>
        [XmlElement("InstallAddinPath")]
        public string InstallAddinPath { get; set; }

    };
}
