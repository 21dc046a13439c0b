/*
 * Wraps a string as a BzBaseData value and writes it as a four-byte byte count followed by its
 * UTF-16 bytes (Encoding.Unicode), which deserialization reads back in the same order.
 */
using System;
using System.IO;
using System.Text;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 文字列データを担当するクラス
	/// </summary>
	[Serializable]
	public class BdStringData : BzBaseData
	{
		private string strValue;

		/// <summary>
		/// 文字列データを空で初期化する
		/// </summary>
		public BdStringData()
		{
		}
		/// <summary>
		/// 文字列を指定して初期化する
		/// </summary>
		/// <param name="val"></param>
		public BdStringData(string val)
		{
			this.StringValue = val;
		}
		/// <summary>
		/// 文字列データ
		/// </summary>
		public string StringValue
		{
			get
			{
				return strValue;
			}
			set
			{
				strValue = value;
			}
		}

		public static explicit operator BdStringData(String value) {
			return new BdStringData(value);
		}

		public static explicit operator String(BdStringData value) {
			return value.StringValue;
		}

		protected override string GetDataModelName()
		{
			return "StringData";
		}

		protected override void ClearInData()
		{
			this.strValue = null;
		}


		/***
		 * シリアライズ処理
		 ***/
		protected override void SerializationDataToBytesBody(MemoryStream ms, BinaryWriter bwriter)
		{
			// A null string is written with length 0, so it comes back as an empty string rather
			// than null; "ab" is written as the int 4 followed by four bytes.
			byte[] bytestr = Encoding.Unicode.GetBytes(strValue ?? String.Empty);
			bwriter.Write(bytestr.Length);      // 文字列長の整数値を書き込む //
			bwriter.Write(bytestr);             // 文字列のバイト列を書き込む //
		}

		/***
		 * デシリアライズ処理
		 ***/
		protected override NcBaseData DeserializationBytesToDataBody(MemoryStream ms, BinaryReader breader)
		{
			int bytestr_len = breader.ReadInt32();

			byte[] bytestr = breader.ReadBytes(bytestr_len);

			this.strValue = Encoding.Unicode.GetString(bytestr);

			return null;
		}

		protected override int GetGuessDataLengthOfSerializationBody()
		{
			if (this.strValue == null)
			{
				return 0;
			}
			else
			{
				// Counts only the character bytes, e.g. 2 * 2 = 4 for "ab", and not the four-byte
				// length written before them.
				return this.strValue.Length * sizeof(char);
			}
		}
	}
}
