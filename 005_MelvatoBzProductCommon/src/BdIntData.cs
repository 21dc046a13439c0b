/*
 * Wraps one int as a BzBaseData value and replaces the base class's header-plus-formatter payload
 * with a bare four-byte field, so writing, reading and the size estimate all agree on
 * sizeof(Int32) bytes.
 */
using System;
using System.IO;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	[Serializable]
	public class BdIntData : BzBaseData
	{
		// --------------------------------------- Constructors -------------------------------------- //

		private int intValue;

		public BdIntData()
		{
		}

		public BdIntData(int val)
		{
			this.intValue = val;
		}

		public int IntValue
		{
			get
			{
				return intValue;
			}
			set
			{
				intValue = value;
			}
		}

		public static explicit operator BdIntData(Int32 value) {
			return new BdIntData(value);
		}

		/// <summary>
		/// Casting a null BdIntData to Int32 throws NullReferenceException.
		/// </summary>
		public static explicit operator Int32(BdIntData value) {
			return value.IntValue;
		}

		// --------------------------------- Melvato.Net.NcBaseData ----------------------------------- //

		protected override string GetDataModelName()
		{
			return "IntData";
		}

		protected override void ClearInData()
		{
			this.intValue = 0;
		}

		/***
		 * シリアライズ処理
		 ***/
		protected override void SerializationDataToBytesBody(MemoryStream ms, BinaryWriter bwriter)
		{
			bwriter.Write(this.intValue);
		}

		/***
		 * デシリアライズ処理
		 ***/
		protected override NcBaseData DeserializationBytesToDataBody(MemoryStream ms, BinaryReader breader)
		{
			// Fills this instance from the next four bytes and returns null rather than a new
			// object.
			this.intValue = breader.ReadInt32();

			return null;
		}

		protected override int GetGuessDataLengthOfSerializationBody()
		{
			return sizeof(Int32);
		}
	}
}
