/*
 * Turns a data object into a length-prefixed byte record and back, using a layout of class name,
 * 0x01, model name, 0x02, then a body written and read by each subclass. Serialization writes the
 * two Unicode name headers, cached at construction, and then calls the subclass body writer. The
 * static DeserializationOfBaseData reads the class name and checks that it names a loaded,
 * non-abstract NcBaseData type. It then takes an instance from the cache or creates one, and hands
 * the stream to that instance, which checks the model name and calls the subclass body reader.
 * Protected helpers fix the wire form of integers, strings, booleans and dates.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Reflection;
using Melvato.Common; 

namespace Melvato.Net
{	
	/// <summary>
	/// 通信バイトデータ
	/// 
	/// シリアライズ実行でByte配列にする。
	/// デシリアライズ実行でByte配列からデータに戻す。
	/// 
	/// 通信バイトデータの構成は以下の通り
	/// ｛クラス名長（4バイト）｝｛クラス名（Ｎバイト）｝｛0１｝|
	/// ｛モデル名長（4バイト）｝｛モデル名（Ｎバイト）｝｛0２｝｛個別情報部（Ｎバイト）｝
	/// ※継承先で、定義する項目に関しては{0x02}区切りになります。
	/// </summary>
	[Serializable]
	public abstract class NcBaseData : NcObject
	{
		/// <summary>
		/// Model name from GetDataModelName; Deserialization compares the incoming model name
		/// against it.
		/// </summary>
		private string dataName;
		/// <summary>
		/// UTF-16 bytes of the model name and of the full type name, encoded once in the
		/// constructor and reused by every Serialization and size estimate.
		/// </summary>
		private byte[] dataNameBytes;
		private byte[] dataClassNameBytes;

		/// <summary>
		///  文字列長の最大値（64MB）
		///  1024*1024*64 = 2^6*2^10*2^10= 2^26 = 67108864文字
		///  通信ヘッダに格納できる最大の文字列長は67108863文字
		///  UnicodeはUtf-16でエンコードされるため×２して、最大使用量は134217726バイトを使用
		///  一文字コードの最大長４バイトで最大64MB使用
		/// </summary>
		private const int MAX_STRING_LENGTH = 1024*1024*64;

		/// <summary>
		///  ブール値の真を表すバイト（'A'）
		/// </summary>
		protected const byte A = (byte)'A';

		/// <summary>
		///  ブール値の偽を表すバイト（'Z'）
		/// </summary>
		protected const byte Z = (byte)'Z';

		/// <summary>
		///  レコードの終端を表すバイト（'#'）
		/// </summary>
		protected const byte SHARP = (byte)'#';

		/// <summary>
		///  UTF-16 の1文字あたりのバイト数
		/// </summary>
		protected const int PER_CHAR_N_BYTES = 2;

		/// <summary>
		///  レコード先頭のバージョン・バイト。数値はネットワーク・バイトオーダー（ビッグエンディアン）で
		///  書くため、書き込んだマシンのバイトオーダーによらず同じ値（1）になる。
		/// </summary>
		protected const byte _MACHINE_ENDIAN_VERSION_ = 1;
		
		/// <summary>
		///  データ名取得
		///  シリアライズ、デシリアライズ処理で使用する
		/// </summary>
		protected abstract string GetDataModelName();
		
		/// <summary>
		///  クラス名称、モデル名称取得
		///  コンストラクタで一度だけ実行して取得する。
		/// </summary>
		public NcBaseData() {
			// GetDataModelName is virtual and runs here, before the subclass constructor body, so
			// an override must not depend on subclass instance fields.
			FullClassName = this.GetType().FullName;
			dataName = GetDataModelName();
			dataNameBytes = Encoding.Unicode.GetBytes(dataName);
			dataClassNameBytes = Encoding.Unicode.GetBytes(FullClassName);
		}
		
		/// <summary>
		///  完全修飾名称
		/// </summary>
		public string FullClassName {
			get;
			private set;
		}
		
		/// <summary>
		///  クリア処理
		/// </summary>
		public void Clear() {
			ClearInData();
		}
		
		/// <summary>
		///  借用終了処理
		/// </summary>
		public void EndUse() {
			// Hands this instance back to the cache manager; the caller should not keep using it
			// afterwards.
			NcBaseObjectCacheManager.RetrunBaseData(this);
		}
		
		/// <summary>
		///  クラス名のシリアライズ済みデータの取得
		///  クラス名を変換したリソースを再利用して、余計なリソースの消費を抑える。
		/// </summary>
		public byte[] GetDataClassName() {
			//クラス名のシリアライズ済みデータを取得
			return dataClassNameBytes;
		}
		
		/// <summary>
		///  現在のデータをバイナリに変換したときの推定値を返す
		/// </summary>
		public int GetGuessDataLength() {
			// 長さ情報 + データ長 + データ名情報 + データ長 + データ名情報 + 現状データ長
			var estimationDataLength = dataClassNameBytes.Length + 
				4 + dataNameBytes.Length + 
				4 + 
				2 + 
				GetGuessDataLengthOfSerialization();
			// Adds the two name byte arrays, two 4-byte length fields, 2 bytes for the 0x01 and
			// 0x02 delimiters, and the subclass estimate. Example: 10-byte class name, 6-byte
			// model name and a 4-byte body give 10+4+6+4+2+4 = 30.
			return estimationDataLength;
		}
		
		/// <summary>
		///  シリアライズ
		/// 
		///  クラス名長（4バイト）｛クラス名（Ｎバイト）｝｛0１｝
		///  ｛モデル名長（4バイト）｝｛モデル名（Ｎバイト）｝｛0２｝
		///  ｛個別情報部（Ｎバイト）｝
		/// 
		/// </summary>
		/// <param name="ms">MemoryStreamインスタンス</param>
		/// <param name="bwriter">BinaryWriterインスタンス</param>
		public void Serialization(MemoryStream ms, BinaryWriter bwriter) {
			MethodBase mm=MethodBase.GetCurrentMethod(); 
			//クラス名送信
			bwriter.Write(ConvertToNet(dataClassNameBytes.Length));
			// Each name length is the UTF-16 byte count, not the character count, so the reader
			// must take exactly that many bytes.
			bwriter.Write(dataClassNameBytes);
			bwriter.Write((byte)0x1);
			//モデル名送信
			bwriter.Write(ConvertToNet(dataNameBytes.Length));
			bwriter.Write(dataNameBytes);
			bwriter.Write((byte)0x2);
			//個別情報部送信
			//個別情報長送信のため、MemoryStreamを引き渡す。
			SerializationDataToBytes(ms, bwriter);
		}
		
		/// <summary>
		///  デシリアライズ（静的実装）
		/// 
		///  本メソッドはデシリアライズの起点・終点になるため、データ終了の０２コード受信は継承先インスタンスで実施する
		/// </summary>
		/// <param name="ms">MemoryStreamインスタンス</param>
		/// <param name="breader">BinaryReaderインスタンス</param>
		/// <returns>バイト配列を取得できた場合にバイト配列</returns>
		public static NcBaseData DeserializationOfBaseData(MemoryStream ms, BinaryReader breader) {
			MethodBase mb = MethodBase.GetCurrentMethod();
			//クラス名取得
			int cNameLength = ConvertFromNet(breader.ReadInt32());
			// The limit applies to the byte count read from the wire and is checked before any
			// bytes are read for the name.
			if(cNameLength > MAX_STRING_LENGTH) {
				throw new NcNetDataException(NcMessage.GetMessage("NNW-4045")); 
			}
			byte[] cNameBytes = breader.ReadBytes(cNameLength);
			string cName = Encoding.Unicode.GetString(cNameBytes);
			// Consumes the single 0x01 delimiter after the class name; its value is not checked.
			cNameBytes = breader.ReadBytes(1); 
			try {
				// Only names that resolve to a loaded, concrete NcBaseData subclass go on to be
				// created by name.
				if(IsNonDataTypeName(cName) == true) {
					throw new NcNetDataException(string.Format("Unsupported data class: {0}", cName));
				}
				NcBaseData baseData;
				if(IsDataCacheMode() == true) {
					// In cache mode the instance comes from NcBaseObjectCacheManager; it can be
					// handed back with EndUse.
					baseData = NcBaseObjectCacheManager.GetBaseData(cName);
				} else { 
					NetUtil.NcTrace(mb, null, "NcBaseData Create Instance: {0}", cName);
					baseData = (NcBaseData)NcManager.NewInstance(cName);
				}
				//取得したリソースのデータ解析を実行する。
				return baseData.Deserialization(ms, breader);
			} catch(Exception e) {
				// Logs the class name and the exception, then rethrows with the original stack
				// trace.
				NcLogger.Error(mb, "通信データ解析エラー：CLASS={0}, Exception={1}, Message={2}",cName, e.GetType().FullName, e.Message);
				NcLogger.WriteException(e);
				throw;
			}
		}
		
		/// <summary>
		///  読み込み済みアセンブリ内に NcBaseData の具象クラスとして同名の型が存在しない場合に true を返す
		/// </summary>
		private static bool IsNonDataTypeName(string name) {
			return !IsLoadedConcreteType(name, typeof(NcBaseData));
		}

		/// <summary>
		///  読み込み済みアセンブリ内に baseType の具象クラスとして同名の型が存在する場合に true を返す
		/// </summary>
		internal static bool IsLoadedConcreteType(string name, Type baseType) {
			if(string.IsNullOrEmpty(name)) {
				return false;
			}
			foreach(var asm in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t;
				try {
					// Assembly.GetType needs the full namespace-qualified name, which matches the
					// FullName that Serialization writes. An assembly that throws during lookup is
					// skipped, not treated as a failure.
					t = asm.GetType(name, false);
				} catch(Exception) {
					continue;
				}
				if(t == null) {
					continue;
				}
				// The type must derive from or equal baseType and be instantiable. For example,
				// NcManagementData passes and NcBaseData itself fails.
				if(baseType.IsAssignableFrom(t) && !t.IsAbstract) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		///  デシリアライズ（インスタンス処理）
		/// 
		///  本メソッドはデシリアライズの起点・終点になるため、データ終了の０２コード受信は継承先インスタンスで実施する
		/// </summary>
		/// <param name="ms">MemoryStreamインスタンス</param>
		/// <param name="breader">BinaryReaderインスタンス</param>
		/// <returns>バイト配列を取得できた場合にバイト配列</returns>
		private NcBaseData Deserialization(MemoryStream ms, BinaryReader breader) {
			MethodBase mb = MethodBase.GetCurrentMethod();
			//モデル名取得
			string mName = ReadString(breader, string.Empty);
			if(mName.CompareTo(dataName) != 0) {
				NetUtil.NcTrace(mb, this, "NcBaseDataのシグネチャが不一致です。{0}!={1}", mName, dataName);
				// On a model-name mismatch the method returns null without reading the 0x02 byte
				// or the body, so the stream is left part-way through the record.
				return null;
			}
			//個別情報処理
			breader.ReadBytes(1);   //制御コード(0x2)

			// A subclass returns null to mean "use this instance". A non-null result replaces it
			// as the deserialized object.
			NcBaseData nbd = DeserializationBytesToData(ms, breader);
			if(nbd != null) {
				return nbd;
			}
			return this;
		}

		/// 
		/// 末端クラスで実装するメソッド
		/// 
		
		/// <summary>
		///  シリアライズ
		/// </summary>
		/// <param name="ms">MemoryStreamインスタンス</param>
		/// <param name="bwriter">BinaryWriterインスタンス</param>
		protected abstract void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter);

		protected abstract NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader);

		protected abstract void ClearInData();

		protected abstract int GetGuessDataLengthOfSerialization();

		/// 
		/// プロテクテットメンバーの操作メソッド
		/// 

		/// <summary>
		///  ネットワーク用バイトオーダー変更
		/// </summary>
		protected static int ConvertToNet(int val) {
			// Reverses byte order on little-endian hosts. Example: 1 becomes 0x01000000, which
			// BinaryWriter stores as 00 00 00 01, so the bytes on the wire are big-endian on any
			// host.
			return IPAddress.HostToNetworkOrder(val); 
		}

		/// <summary>
		///  マシン固有バイトオーダー変更
		/// </summary>
		protected static int ConvertFromNet(int val) {
			return IPAddress.NetworkToHostOrder(val);
		}

		/// <summary>
		///  ネットワーク用バイトオーダー変更
		/// </summary>
		protected static long ConvertToNet(long val) {
			return IPAddress.HostToNetworkOrder(val); 
		}

		/// <summary>
		///  マシン固有バイトオーダー変更
		/// </summary>
		protected static long ConvertFromNet(long val) {
			return IPAddress.NetworkToHostOrder(val);
		}

		/// <summary>
		///  文字列を出力
		///  文字列終了コードがないため、文字列がnullもしくは長さ０の場合は長さのみを出力する。
		/// </summary>
		/// <param name="ms">MemoryStreamオブジェクト</param>
		/// <param name="s">出力文字列</param>
		protected void WriteString(BinaryWriter bwriter, string s) {
			if(s == null || s.Length <= 0) {
				//文字列長０を出力
				bwriter.Write(0);
				return;
			}
			var b = Encoding.Unicode.GetBytes(s);
			// Prefixes the UTF-16 byte length, so "ab" is written as length 4 followed by 4 bytes.
			bwriter.Write(ConvertToNet(b.Length));
			bwriter.Write(b);
		}

		/// <summary>
		///  文字列を取得
		/// </summary>
		/// <param name="ms">MemoryStreamオブジェクト</param>
		/// <returns>文字列（文字列が存在しない場合は空文字）</returns>
		protected string ReadString(BinaryReader breader, string nonValue) {
			int length = ConvertFromNet(breader.ReadInt32());
			// A length of zero or less returns nonValue and reads nothing more, so a null string
			// and an empty string both come back as nonValue.
			if(length > 0) {
				if(length > MAX_STRING_LENGTH) {
					throw new NcNetDataException(NcMessage.GetMessage("NNW-4046")); 
				}
				byte [] b = breader.ReadBytes(length);
				return Encoding.Unicode.GetString(b);
			}
			return nonValue;
		}
		
		/// <summary>
		///  文字列を取得（文字列が存在しない場合は空文字）
		/// </summary>
		protected string ReadString(BinaryReader breader) {
			return ReadString(breader, string.Empty);
		}

		/// <summary>
		///  ブール型値を出力
		/// </summary>
		/// <param name="ms">MemoryStreamオブジェクト</param>
		/// <param name="b">出力ブール型値</param>
		protected void WriteBool(BinaryWriter bwriter, bool b) {
			// Writes true as 0x01 and false as 0x10.
			bwriter.Write((byte) (b?0x01:0x10));
		}
		
		/// <summary>
		///  ブール型値を取得
		/// </summary>
		/// <param name="ms">MemoryStreamオブジェクト</param>
		/// <returns>ブール型値</returns>
		protected bool ReadBool(BinaryReader breader) {
			// Any byte other than 0x01 reads as false.
			if(breader.ReadByte() == 0x01) {
				return true;
			} else {
				return false;
			}
		}
		
		/// <summary>
		///  DateTime値の出力（8バイト）
		/// </summary>
		/// <param name="ms">MemoryStreamオブジェクト</param>
		/// <param name="dt">DateTime値</param>
		protected void WriteDate(BinaryWriter bwriter, DateTime dt) {
			// ToBinary packs ticks and DateTimeKind into one long, so the kind survives the round
			// trip through ReadDate.
			bwriter.Write(ConvertToNet(dt.ToBinary()));
		}
		
		/// <summary>
		///  DateTime値の取得（8バイト）
		/// </summary>
		/// <param name="ms">MemoryStreamオブジェクト</param>
		/// <returns>DateTime値</returns>
		protected DateTime ReadDate(BinaryReader breader) {
			long l = ConvertFromNet(breader.ReadInt64());
			return DateTime.FromBinary(l);
		}

		protected int CalculateDataSize(int intNum, int longNum, int byteSiz, int strSiz, int strNum, int byteListSiz, int byteListNum) {
			// Estimates the byte size: 4 per int, 8 per long, raw byte counts, string bytes, and 4
			// bytes of length prefix per string. Example: (2,1,3,10,2,0,0) gives 8+8+3+0+20+8 =
			// 47.
			return intNum * 4 + longNum * 8 + byteSiz + (byteListSiz * byteListNum) + (strSiz * strNum) + 4 * strNum;
		}
		
		/// <summary>
		///  データキャッシュ動作モードかどうか
		/// </summary>
		static bool _isDataCacheMode = false;
		static bool _isDataCacheModeLoad = false;
		private static Object lockChackMode = new Object();
		/// <summary>
		/// Reads the policy key on the first call, with a default of false, and returns the stored
		/// value on later calls. A policy change after the first call has no effect.
		/// </summary>
		static bool IsDataCacheMode() {
			if(_isDataCacheModeLoad == false) {
				lock(lockChackMode) {
					_isDataCacheMode = NcPolicy.GetValueAsBool("/Communication/Advanced/BaseDataCacheMode", false); 
					_isDataCacheModeLoad = true;
				}
			}
			return _isDataCacheMode;
		}
	}
}
