/*
 * Holds three ints as a BzBaseData value, serialized as a one-byte marker followed by the three
 * values in field order. Deserialization must read that same sequence, so reordering either side
 * shifts every later field.
 */
using System;
using System.IO;

using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	[Serializable]
	public class BdIntIntIntData : BzBaseData
	{
		// --------------------------------------- Constructors -------------------------------------- //

		private int intValue1;
		private int intValue2;
		private int intValue3;

		public BdIntIntIntData()
		{
		}

		public BdIntIntIntData(int val1, int val2, int val3)
		{
			this.intValue1 = val1;
			this.intValue2 = val2;
			this.intValue3 = val3;
		}

		public int IntValue1
		{
			get
			{
				return this.intValue1;
			}
			set
			{
				this.intValue1 = value;
			}
		}

		public int IntValue2
		{
			get
			{
				return this.intValue2;
			}
			set
			{
				this.intValue2 = value;
			}
		}

		public int IntValue3
		{
			get
			{
				return this.intValue3;
			}
			set
			{
				this.intValue3 = value;
			}
		}

		// --------------------------------- Melvato.Net.NcBaseData ----------------------------------- //

		protected override string GetDataModelName()
		{
			return "IntData";
		}

		protected override void ClearInData()
		{
			this.intValue1 = 0;
			this.intValue2 = 0;
			this.intValue3 = 0;
		}

		/***
		 * シリアライズ処理
		 ***/
		protected override void SerializationDataToBytesBody(MemoryStream ms, BinaryWriter bwriter)
		{
			bwriter.Write((byte)64);
			bwriter.Write(this.intValue1);
			bwriter.Write(this.intValue2);
			bwriter.Write(this.intValue3);
		}

		/***
		 * デシリアライズ処理
		 ***/
		protected override NcBaseData DeserializationBytesToDataBody(MemoryStream ms, BinaryReader breader)
		{
			// Consumes the marker byte without checking its value before the three fields are
			// read.
			breader.ReadByte();
			this.intValue1 = breader.ReadInt32();
			this.intValue2 = breader.ReadInt32();
			this.intValue3 = breader.ReadInt32();

			return null;
		}

		protected override int GetGuessDataLengthOfSerializationBody()
		{
			// 4 * 3 + 1 = 13 bytes, matching the marker plus three ints.
			return (sizeof(Int32) * 3) + sizeof(byte);
		}
	}
}
