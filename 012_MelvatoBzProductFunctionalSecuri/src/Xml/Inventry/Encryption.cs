/*
 * Serializable inventory record for the encryption check, holding a result flag, an integer code,
 * a message id and a detail list written as repeated DetailMessage elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
	/// <summary>
	/// 暗号化の情報を格納するクラス
	/// 有効/無効だけを判定する
	/// </summary>
	[System.SerializableAttribute()]
	public class Encryption
	{
        /// <summary>
        /// バージョン
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Result, Code and MessageId have no XML attributes, so each is written as an element
        /// under its own property name.
        /// </summary>
        public bool Result { get; set; }

        public int Code { get; set; }

		public string MessageId { get; set; }

        /// <summary>
		/// 詳細のリストを保持する
		/// </summary>
        [XmlElement("DetailMessage")]
        public List<string> DetailMessageList { get; set; }
	}
}
