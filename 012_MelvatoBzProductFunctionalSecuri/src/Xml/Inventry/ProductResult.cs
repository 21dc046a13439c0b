/*
 * Shared result shapes for product inventory XML. ProductResult carries the result flag, message
 * ID, installed flag and a ProductVersion; FirefoxResult, BeckyResult, RealPlayerResult and
 * ThunderbirdResult derive from it without adding members. ProductInfo has the same installed flag
 * and version but no Result or MessageId. ProductVersion writes its four parts as attributes of
 * the Version element.
 */
using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// Product結果構造体(共通)
    /// </summary>
    [Serializable()]
    public class ProductResult
    {
        /// <summary>
        /// 結果   true:正常取得, false:異常
        /// </summary>
        [System.Xml.Serialization.XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// MessageId
        /// </summary>
        [System.Xml.Serialization.XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// インストールの有無
        /// </summary>
        [System.Xml.Serialization.XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// バージョン情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        public ProductVersion Version { get; set; }
    }

    /// <summary>
    /// Product結果構造体(共通)
    /// </summary>
    [Serializable()]
    public class ProductInfo
    {
        /// <summary>
        /// インストールの有無
        /// </summary>
        [System.Xml.Serialization.XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// バージョン情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        public ProductVersion Version { get; set; }
    }

    /// <summary>
    /// Productのバージョン情報
    /// </summary>
    [Serializable()]
    public class ProductVersion
    {
        /// <summary>
        /// Marks a version part that was never supplied; only revision is preset to it.
        /// </summary>
        public const int INVALID = -1;
        /// <summary>
        /// majorバージョン
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("major")]
        public int major { get; set; }

        /// <summary>
        /// minorバージョン
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("minor")]
        public int minor { get; set; }

        /// <summary>
        /// buildバージョン
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("build")]
        public int build { get; set; }

        /// <summary>
        /// revisionバージョン
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("revision")]
        public int revision { get; set; }
        /// <summary>
        /// XmlSerializer runs this constructor before applying attributes. As a result, XML without
        /// a revision attribute reads back as revision -1, while a missing major, minor or build
        /// reads as 0.
        /// </summary>
        public ProductVersion()
        {
            this.revision = ProductVersion.INVALID;
        }
    }
}
