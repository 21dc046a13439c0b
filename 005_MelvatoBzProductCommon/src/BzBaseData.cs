/*
 * Gives NcBaseData's serialization hooks a default. The sealed overrides forward to virtual Body
 * methods, which by default write the byte 0xAA, then a scheme byte, then the whole object through
 * BinaryFormatter or XmlSerializer. The scheme is read once from the policy value
 * /BzProduct/CommunicationSerializationScheme and cached in a static field. Subclasses that
 * override the Body methods write raw fields and fill the existing instance, whereas the default
 * deserialization returns a newly built object.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Melvato.Common;
using Melvato.Net;


namespace Melvato.BzProduct.Common
{
	[Serializable]
	public abstract class BzBaseData : NcBaseData
	{
		/// <summary>
		/// シリアライズス形式
		/// </summary>
		protected enum SerializationScheme : byte
		{
			/// <summary>
			/// None marks the cache as not yet set and is the result for any unrecognized stream
			/// byte; the Binary and Xml values are the bytes written to the stream.
			/// </summary>
			None = 0,
			Binary = 0x20,
			Xml = 0x30
		};

		private static SerializationScheme serScheme;   // シリアライズ方式(ポリシーより取得) //
		/// <summary>
		/// Created on first use and then reused for every binary serialize and deserialize call.
		/// </summary>
		private static BinaryFormatter binFormatter;


		// コンストラクタ //
		public BzBaseData()
		{
		}

		protected sealed override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
		{
			this.SerializationDataToBytesBody(ms, bwriter);
		}

		protected virtual void SerializationDataToBytesBody(MemoryStream ms, BinaryWriter bwriter)
		{
			if (NcLogger.ValidDebug())
			{
				NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BzData] BzBaseData: シリアライズ開始(バイナリ方式) クラス={0}", this.GetType().ToString());
			}

			SerializationScheme serScheme = GetSerializationScheme();
			// On reading, the first byte is skipped unchecked, but the scheme byte after it must
			// be Binary or Xml, or deserialization throws.
			ms.WriteByte(0xAA);
			ms.WriteByte((byte)serScheme);
			if (serScheme == SerializationScheme.Binary)
			{
				BinarySerialize(ms, this);
			}
			else if (serScheme == SerializationScheme.Xml)
			{
				XmlSerialize(ms, this);
			}

			if (NcLogger.ValidDebug())
			{
				NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BzData] BzBaseData: シリアライズ終了 [Size={0:N0}]", ms.Length);
			}
		}

		protected sealed override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
		{
			// シリアライズ方式をデシリアライズでも判別し、シリアライズ方式に合わせたデシリアライズを行うようにする //
			return this.DeserializationBytesToDataBody(ms, breader);
		}

		protected virtual NcBaseData DeserializationBytesToDataBody(MemoryStream ms, BinaryReader breader)
		{
			// シリアライゼーションストリームID
			if (NcLogger.ValidDebug())
			{
				NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BzData] BzBaseData: デシリアライズ開始(バイナリ方式) [Size={0:N0}]", ms.Length);
			}
			ms.ReadByte();
			// 先に引かれたシリアライズ方式を判定
			SerializationScheme schema = GetSerializationScheme((byte)ms.ReadByte());
			if (schema == SerializationScheme.None)
			{
				throw new NcNetworkProtocolException(NcMessage.GetMessage("BZP-1052"));
			}

			// シリアライズ方式に合わせてデシリアライズを行う //
			BzBaseData retData = null;
			if (schema == SerializationScheme.Binary)
			{
				retData = (BzBaseData)BzBaseData.BinaryDeserialize(ms);
			}
			else if (schema == SerializationScheme.Xml)
			{
				// The XmlSerializer is built for this object's runtime type, so the stream is read
				// as this object's class.
				retData = (BzBaseData)XmlDeserialize(ms, this);
			}

			if (NcLogger.ValidDebug())
			{
				NcLogger.Debug(MethodBase.GetCurrentMethod(), "[BzData] BzBaseData: デシリアライズ終了 クラス={0}", retData.GetType().ToString());
			}

			return retData;
		}

		protected sealed override int GetGuessDataLengthOfSerialization()
		{
			return this.GetGuessDataLengthOfSerializationBody();
		}

		protected virtual int GetGuessDataLengthOfSerializationBody()
		{
			// Measures the output of a fresh BinaryFormatter in a throwaway stream, even when the
			// Xml scheme is selected, and leaves out the two leading bytes written above.
			MemoryStream ms = new MemoryStream();
			new BinaryFormatter().Serialize(ms, this);
			int len = (int)ms.Position;
			ms.Dispose();
			return len;
		}



		/// <summary>
		/// シリアライズ方式を取得する
		/// </summary>
		protected static SerializationScheme GetSerializationScheme(byte b)
		{
			// Maps a stream byte back to a scheme: 0x20 gives Binary, 0x30 gives Xml and any other
			// byte gives None.
			switch (b)
			{
				case (byte)SerializationScheme.Binary:
					return SerializationScheme.Binary;
				case (byte)SerializationScheme.Xml:
					return SerializationScheme.Xml;
				default:
					return SerializationScheme.None;
			}
		}

		/// <summary>
		/// シリアライズ方式を取得する
		/// </summary>
		/// <returns></returns>		
		protected static SerializationScheme GetSerializationScheme()
		{
			// The policy is read only while the cache is None, so later policy changes are not
			// seen. A missing or unrecognized value falls back to Binary, and case is ignored, so
			// "XML" selects Xml.
			if (serScheme == SerializationScheme.None)
			{
				MethodBase thisMethod = MethodBase.GetCurrentMethod();

				string schemeByPolicy = NcPolicy.GetValue("/BzProduct/CommunicationSerializationScheme");
				if (schemeByPolicy == null)
				{
					NcLogger.Warning(thisMethod, "[BzData] ポリシーの /BzProduct/CommunicationSerializationScheme が定義されていない。");
					NcLogger.Trace(thisMethod, "[BzData] バイナリシリアライズ方式を選択");
					serScheme = SerializationScheme.Binary;
				}
				else if (schemeByPolicy.Equals("binary", StringComparison.OrdinalIgnoreCase))
				{
					NcLogger.Trace(thisMethod, "[BzData] バイナリシリアライズ方式を選択");
					serScheme = SerializationScheme.Binary;
				}
				else if (schemeByPolicy.Equals("xml", StringComparison.OrdinalIgnoreCase))
				{
					NcLogger.Trace(thisMethod, "[BzData] XMLシリアライズ方式を選択");
					serScheme = SerializationScheme.Xml;
				}
				else
				{
					NcLogger.Warning(thisMethod, "[BzData] ポリシーの /BzProduct/CommunicationSerializationScheme 定義が不正：{0}", schemeByPolicy);
					NcLogger.Trace(thisMethod, "[BzData] バイナリシリアライズ方式を選択");
					serScheme = SerializationScheme.Binary;
				}
			}
			return serScheme;
		}

		private static BinaryFormatter GetBinaryFormatter()
		{
			if (binFormatter == null)
			{
				binFormatter = new BinaryFormatter();
			}
			return binFormatter;
		}

		private static void BinarySerialize(MemoryStream ms, Object o)
		{
			GetBinaryFormatter().Serialize(ms, o);
		}

		private static object BinaryDeserialize(MemoryStream ms)
		{
			return GetBinaryFormatter().Deserialize(ms);
		}

		private static XmlSerializer GetXmlFormatter(object t)
		{
			return new XmlSerializer(t.GetType());
		}

		private static void XmlSerialize(MemoryStream ms, Object o)
		{
			GetXmlFormatter(o).Serialize(ms, o);
		}

		private static object XmlDeserialize(MemoryStream ms, Object o)
		{
			return GetXmlFormatter(o).Deserialize(ms);
		}
	}
}
