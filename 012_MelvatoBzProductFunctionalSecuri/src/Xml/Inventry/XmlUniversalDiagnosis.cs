using System;
using System.Collections.Generic;


namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    #region "共通診断"

    /// <summary>
    /// データー構造体（共通診断結果）
    /// </summary>
    [Serializable()]
    public class UniversalDiagnosis
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UniversalDiagnosis()
        {
            // The item list is never null after construction; an empty diagnosis writes only the
            // Version element and no Item elements.
            this.ItemList = new List<UniversalDiagnosisItem>();
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public string Version
        {
            // Without an XmlElement attribute, this property is written under its own name,
            // Version; renaming the property changes the XML element name.
            get; set;
        }

        /// <summary>
        /// 共通診断結果　リスト
        /// </summary>
        [System.Xml.Serialization.XmlElement("Item")]
        public List<UniversalDiagnosisItem> ItemList { get; set; }
    }

    /// <summary>
    /// データー構造体（共通診断結果_項目）
    /// </summary>
    [Serializable()]
    public class UniversalDiagnosisItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UniversalDiagnosisItem()
        {
            // DetailList starts empty so details can be appended directly; an item with no details
            // writes no Detail elements.
            this.DetailList = new List<UniversalDiagnosisDetail>();
        }

        /// <summary>
        /// 管理番号
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("index")]
        public int Index { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 結果
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// インストールの有無
        /// </summary>
        public bool Installed { get; set; }

        /// <summary>
        /// 診断情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("Detail")]
        public List<UniversalDiagnosisDetail> DetailList { get; set; }
    }

    /// <summary>
    /// データー構造体（共通診断結果_詳細情報）
    /// </summary>
    [Serializable()]
    public class UniversalDiagnosisDetail
    {
        /// <summary>
        /// インストールの有無
        /// </summary>
        public bool Installed { get; set; }

        /// <summary>
        /// ファイル存在の有無
        /// </summary>
        public bool FileExists { get; set; }

        /// <summary>
        /// プロダクト バージョン
        /// </summary>
        public string FileVersion { get; set; }

        /// <summary>
        /// ファイル更新日
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime? FileLastUpdate { get; set; }

        /// <summary>
        /// ファイル更新日
        /// </summary>
        [System.Xml.Serialization.XmlElement("FileLastUpdate")]
        public string FileLastUpdateString
        {
            // This string property is what actually reaches the XML; FileLastUpdate itself is
            // ignored by the serializer, so the date format is decided by ServerIFUtil.
            get
            {
                if (this.FileLastUpdate.HasValue)
                {
                    return Melvato.BzProduct.Common.ServerIFUtil.ConvertDateTimeToString(this.FileLastUpdate.Value);
                }
                else
                {
                    // Returning null omits the FileLastUpdate element entirely when no date is
                    // known, rather than writing an empty one.
                    return null;
                }
            }
            set
            {
                // Unlike the e-Learning date setters, this one passes the value through unchecked,
                // so how an empty or unparsable string is handled depends entirely on
                // ConvertStringToDateTime.
                this.FileLastUpdate = Melvato.BzProduct.Common.ServerIFUtil.ConvertStringToDateTime(value);
            }
        }

        /// <summary>
        /// レジストリーキー存在の有無
        /// </summary>
        public bool RegExists { get; set; }

        /// <summary>
        /// 32ビット用ソフト情報
        /// </summary>
        public string RegValue32 { get; set; }

        /// <summary>
        /// 64ビット用ソフト情報
        /// </summary>
        public string RegValue64 { get; set; }
    }
    
	#endregion

    #region "WSUS診断"

    /// <summary>
    /// データー構造体（WSUS診断）
    /// </summary>
    [Serializable()]
    public class Wsus
    {
        /// <summary>
        /// バージョン
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 結果　true or false
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// SP-Sec-WSUS情報
        /// </summary>
        public SpSecWsus SpSecWsus { get; set; }

        /// <summary>
        /// WSUS設定情報
        /// </summary>
        public WsusSettingWUServer WsusSettingWUServer { get; set; }
    }

    /// <summary>
    /// データー構造体（SP-Sec-WSUS情報）
    /// </summary>
    [Serializable()]
    public class SpSecWsus
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SpSecWsus()
        {
            // Both lists are non-null after construction. message has no XmlElement attribute, so
            // it is written as a wrapping message element containing string children, whereas
            // PatchInfoList is written flat as repeated PatchInfo elements.
            this.PatchInfoList = new List<PatchInfo>();
            this.message = new List<string>();
        }

        /// <summary>
        /// アプリバージョン
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// リターンコード
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        public string messageId { get; set; }

        /// <summary>
        /// メッセージ
        /// </summary>
        public List<string> message { get; set; }

        /// <summary>
        /// Susクライアント識別情報
        /// </summary>
        public string sus_client_id { get; set; }

        /// <summary>
        /// 最終更新成功日時
        /// </summary>
        public string last_update_success_date { get; set; }

        /// <summary>
        /// 未適用パッチ情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("PatchInfo")]
        public List<PatchInfo> PatchInfoList { get; set; }
    }

    /// <summary>
    /// データー構造体（未適用パッチ情報）
    /// </summary>
    [Serializable()]
    public class PatchInfo
    {
        /// <summary>
        /// KB番号
        /// </summary>
        public string kb_article_id { get; set; }

        /// <summary>
        /// カテゴリ
        /// </summary>
        public string category { get; set; }

        /// <summary>
        /// MRC脅威レベル
        /// </summary>
        public string msrc_severity { get; set; }

        /// <summary>
        /// 名前
        /// </summary>
        public string kb_title { get; set; }
    }

    /// <summary>
    /// データー構造体（WSUS設定情報）
    /// </summary>
    [Serializable()]
    public class WsusSettingWUServer
    {
        /// <summary>
        /// アプリケーション　バージョン
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// リターンコード
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// 参照WSUSサーバ設定状況情報
        /// </summary>
        public string wu_server { get; set; }
    }

	#endregion

	#region "AndroidOS診断"

	/// <summary>
	/// データー構造体（AndroidOS診断）
	/// </summary>
	[Serializable()]
	public class AndroidOS
	{
		/// <summary>
		/// 結果　true or false
		/// </summary>
		public bool Result { get; set; }

		/// <summary>
		/// メッセージID
		/// </summary>
		public string MessageId { get; set; }

		/// <summary>
		/// Androidバーション
		/// </summary>
		public int Value { get; set; }
	}

	#endregion
}
