using System;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// ソフトウェアのインベントリ情報を格納するクラス
    /// </summary>
    [System.SerializableAttribute()]
    public class Software
    {
        /// <summary>
        /// バージョン
        /// </summary>
        [XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        /// Adobe Flash Player
        /// </summary>
        [XmlElement("AdobeFlashPlayer")]
        public AdobeFlashPlayerResult AdobeFlashPlayer { get; set; }

        /// <summary>
        /// Adobe reader
        /// </summary>
        [XmlElement("AdobeReader")]
        public AdobeReaderResult AdobeReader { get; set; }

        /// <summary>
        /// Java Runtime
        /// </summary>
        [XmlElement("JavaRuntimePlugin")]
        public JavaRuntimePluginResult JavaRuntimePlugin { get; set; }

        /// <summary>
        /// Adobe Acrobat
        /// </summary>
        [XmlElement("AdobeAcrobatt")]
        public AdobeAcrobatResult AdobeAcrobat { get; set; }

        /// <summary>
        /// RealPlayer
        /// </summary>
        [XmlElement("RealPlayer")]
        public RealPlayerResult RealPlayer { get; set; }

        /// <summary>
        /// Becky
        /// </summary>
        [XmlElement("Becky")]
        public BeckyResult Becky { get; set; }

        /// <summary>
        /// Firefox
        /// </summary>
        [XmlElement("Firefox")]
        public FirefoxResult Firefox { get; set; }

        /// <summary>
        /// Thunderbird
        /// </summary>
        [XmlElement("Thunderbird")]
        public ThunderbirdResult Thunderbird { get; set; }

        /// <summary>
        /// OfficeXP
        /// </summary>
        [XmlElement("OfficeXP")]
        public OfficeXPResult OfficeXP { get; set; }

        /// <summary>
        /// FOMC
        /// </summary>
        [XmlElement("FOMC")]
        public FOMCResult FOMC { get; set; }

        /// <summary>
        /// RequiredApplication
        /// </summary>
        [XmlElement("RequiredApplication")]
        public RequiredApplicationResult RequiredApplication { get; set; }

        /// <summary>
        /// ProhibitApplication
        /// </summary>
        [XmlElement("ProhibitApplication")]
        public ProhibitApplicationResult ProhibitApplication { get; set; }

        /// <summary>
        /// GoogleDesktop
        /// </summary>
        [XmlElement("GoogleDesktop")]
        public GoogleDesktopResult GoogleDesktop { get; set; }
    }

    /// <summary>
	/// Adobe_Flash_Playerの判定結果クラス
	/// </summary>
	[System.Serializable]
    public class AdobeFlashPlayerResult
    {
        /// <summary>
        /// AdobeFlashPlayer 取得結果を保持する(true:成功、false:失敗)
        /// </summary>
        [XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// メッセージIdを保持する
        /// </summary>
        [XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// ActiveX情報
        /// </summary>
        [XmlElement("ActiveX")]
        public ProductInfo ActiveX { get; set; }

        /// <summary>
        /// Plugin情報
        /// </summary>
        [XmlElement("Plugin")]
        public ProductInfo Plugin { get; set; }

        /// <summary>
        /// PluginPpapi情報
        /// </summary>
        [XmlElement("PluginPpapi")]
        public ProductInfo PluginPpapi { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AdobeFlashPlayerResult()
        {
            // All three ProductInfo parts always exist, so each is written as an element even when
            // unused, and none is null after reading.
            ActiveX = new ProductInfo();
            // A separate instance from ActiveX, so the two are never shared.
            Plugin = new ProductInfo();
            // Adding a Flash part means adding it here too. Otherwise it is null when the file
            // lacks it.
            PluginPpapi = new ProductInfo();
        }
    }

    /// <summary>
    /// AdobeReaderの判定結果クラス
    /// </summary>
    [System.Serializable]
    public class AdobeReaderResult : ProductResult
    {
        /// <summary>
        /// DCかどうか
        /// </summary>
        [XmlElement("IsDC")]
        public bool IsDC { get; set; }

        /// <summary>
        /// 64BitのDCかどうか
        /// </summary>
        [XmlElement("IsDC64")]
        public bool IsDC64 { get; set; }
    }


    /// <summary>
    /// Javaの判定結果クラス
    /// </summary>
    [System.Serializable]
    public class JavaRuntimePluginResult : ProductResult
    {
        /// <summary>
        /// 64Bitか
        /// </summary>
        [XmlElement("Is64Bit")]
        public bool Is64Bit { get; set; }
    }

    /// <summary>
    /// Adobe Acrobatの判定結果クラス
    /// </summary>
    [System.Serializable]
    public class AdobeAcrobatResult:ProductResult
    {
        /// <summary>
        /// Acrobat DCかどうか
        /// </summary>
        [XmlElement("IsDC")]
        public bool IsDC { get; set; }
    }
}
