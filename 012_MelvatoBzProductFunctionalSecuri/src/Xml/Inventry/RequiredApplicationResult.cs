using System;
using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// 必須アプリケーション結果構造体
    /// </summary>
    [Serializable()]
    public class RequiredApplicationResult
    {
        /// <summary>
        /// 対象バージョン
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        /// 結果 true or false
        /// </summary>
        [System.Xml.Serialization.XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// コード 成功なら0、以外はuMediAPI.dllに定義されているエラーコードの値を含む
        /// </summary>
        [System.Xml.Serialization.XmlElement("Code")]
        public int Code { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        [System.Xml.Serialization.XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// 詳細メッセージ
        /// </summary>
        [System.Xml.Serialization.XmlElement("DetailMessage")]
        public List<string> DetailMessageList { get; set; }

        /// <summary>
        /// 取得日時
        /// </summary>
        [System.Xml.Serialization.XmlElement("ScanDate")]
        public string ScanDate { get; set; }

        /// <summary>
        /// インストールされたアプリケーションの名称
        /// </summary>
        [System.Xml.Serialization.XmlElement("Application")]
        public List<RequiredApplicationItem> ApplicationList { get; set; }

        /// <summary>
        /// 必須アプリケーションの結果クラスのコンストラクタ。
        /// </summary>
        public RequiredApplicationResult()
        {
            // Starting with an empty list means callers can Add without a null check, and a result
            // with no applications serializes with no Application elements instead of failing.
            // XmlSerializer appends deserialized items to this same list.
            ApplicationList = new List<RequiredApplicationItem>();
        }
    }

    /// <summary>
    /// 必須アプリケーション
    /// </summary>
    [Serializable()]
    public class RequiredApplicationItem
    {
        /// <summary>
        /// インストールされたアプリケーションの名称
        /// </summary>
        [System.Xml.Serialization.XmlElement("Title")]
        public string Title { get; set; }

        /// <summary>
        /// 状態 正常、危険
        /// </summary>
        [System.Xml.Serialization.XmlElement("Status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// 禁止アプリケーション結果構造体
    /// </summary>
    [Serializable()]
    public class ProhibitApplicationResult
    {
        /// <summary>
        /// 対象バージョン
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        /// 結果 true or false
        /// </summary>
        [System.Xml.Serialization.XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// コード 成功なら0、以外はuMediAPI.dllに定義されているエラーコードの値を含む
        /// </summary>
        [System.Xml.Serialization.XmlElement("Code")]
        public int Code { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        [System.Xml.Serialization.XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// 詳細メッセージ
        /// </summary>
        [System.Xml.Serialization.XmlElement("DetailMessage")]
        public List<string> DetailMessageList { get; set; }

        /// <summary>
        /// 取得日時
        /// </summary>
        [System.Xml.Serialization.XmlElement("ScanDate")]
        public string ScanDate { get; set; }

        /// <summary>
        /// インストールされたアプリケーションの名称
        /// </summary>
        [System.Xml.Serialization.XmlElement("Application")]
        public List<ProhibitApplicationItem> ApplicationList { get; set; }

        /// <summary>
        /// 禁止アプリケーションの結果クラスのコンストラクタ。
        /// </summary>
        public ProhibitApplicationResult()
        {
            // Same rule as the required-application result: the list is never null after
            // construction, and an empty scan writes no Application elements. Deserialized
            // Application elements are added to this instance.
            ApplicationList = new List<ProhibitApplicationItem>();
        }
    }

    /// <summary>
    /// 禁止アプリケーション
    /// </summary>
    [Serializable()]
    public class ProhibitApplicationItem
    {
        /// <summary>
        /// インストールされたアプリケーションの名称
        /// </summary>
        [System.Xml.Serialization.XmlElement("Title")]
        public string Title { get; set; }

        /// <summary>
        /// インストールされたアプリケーションのexe名
        /// ※グレー判定以上の時のみ返却する情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("FileName")]
        public string FileName { get; set; }
    }
}
