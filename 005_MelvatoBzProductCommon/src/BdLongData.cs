/*
 * Wraps one Int64 as a BzBaseData value, serialized as a bare eight-byte field with a matching
 * size estimate of sizeof(Int64).
 */
using System;
using System.IO;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// Long型データのクラス
	/// </summary>
	[Serializable]
	public class BdLongData : BzBaseData
	{
		private Int64 longValue;

		public BdLongData()
		{
		}

		public BdLongData(Int64 val)
		{
			this.longValue = val;
		}

		/// <summary>
		/// Long値
		/// </summary>
		public Int64 LongValue
		{
			get
			{
				return longValue;
			}
			set
			{
				longValue = value;
			}
		}

		public static explicit operator BdLongData(Int64 value) {
			return new BdLongData(value);
		}

		/// <summary>
		/// Casting a null BdLongData to Int64 throws NullReferenceException.
		/// </summary>
		public static explicit operator Int64(BdLongData value) {
			return value.LongValue;
		}

		protected override string GetDataModelName()
		{
			return "LongData";
		}

		protected override void ClearInData()
		{
			this.longValue = 0;
		}

		/***
		 * シリアライズ処理
		 ***/
		protected override void SerializationDataToBytesBody(MemoryStream ms, BinaryWriter bwriter)
		{
			bwriter.Write(longValue);
		}

		/***
		 * デシリアライズ処理
		 ***/
		protected override NcBaseData DeserializationBytesToDataBody(MemoryStream ms, BinaryReader breader)
		{
			// Reads eight bytes into this instance and returns null rather than a new object.
			this.longValue = breader.ReadInt64();

			return null;
		}

		protected override int GetGuessDataLengthOfSerializationBody()
		{
			return sizeof(Int64);
		}
	}
}
