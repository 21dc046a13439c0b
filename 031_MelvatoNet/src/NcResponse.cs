/*
 * Holds the outcome of a server request: a success flag, a result code, an optional list of
 * supplementary messages and an optional NcBaseData packet, and converts it to and from bytes.
 * Every constructor goes through SetResultData, which also resets the response state and both
 * internal codes. Messages can also be read and written as key/value result sets joined by a
 * colon. Serialization writes a two-byte marker, the flag, the code, the messages, a packet flag
 * and then the packet, and Deserialization reads the same fields in the same order. CompressFlag
 * must be set before Serialization because it selects both the marker and how the packet is
 * written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
	/// <summary>
	/// サーバへの要求結果を受け取るクラスです。
	/// サーバ要求 要求結果の成否、および結果コードが格納されます。
	/// また、サーバに対する要求が基盤メッセージである場合は、
	/// 要求結果情報を保持する要求結果クラスのパケットが返却値として格納されます。
	/// <para>サーバを介して返却された基盤メッセージ情報は、<br/>
	/// NcBaseMessageクラスを継承したすべてのクラスで取得が可能です。<br/>
	/// 基盤メッセージにはすべてにおいて要求結果クラスが格納されています。</para>
	/// </summary>
	public class NcResponse : NcObject
	{
		/// <summary>
		/// 要求結果
		/// </summary>
		private bool processResult = false;

		/// <summary>
		/// サーバ通信中にExceptionエラーが発生したか？
		/// </summary>
		private bool isExceptionError = false;

		/// <summary>
		/// 返却コード
		/// </summary>
		private int processResultCode;

		/// <summary>
		/// メッセージ
		/// </summary>
		private List<string> messageList = null;

		/// <summary>
		/// パケット
		/// </summary>
		private NcBaseData nbData;

		/// <summary>
		/// 圧縮メッセージフラグ（圧縮メッセージの場合はTrue）
		/// </summary>
		public bool CompressFlag = false;
		#region 公開クラスメンバ

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public NcResponse()
		{
			// Default state is success, code 0, no message list and no packet; Deserialization
			// starts from this instance and then overwrites the fields.
			this.SetResultData(true, 0, null, null);
		}

		/// <summary>
		/// サーバ返却情報を設定し、NcResponseクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="rsps">返却結果：True：成功／False：失敗</param>
		/// <param name="mess">メッセージ</param>
		public NcResponse(bool rsps, string mess)
		{
			this.SetResultData(rsps, 0, mess, null);
		}

		/// <summary>
		/// サーバ返却情報を設定し、NcResponseクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="rsps">返却結果：True：成功／False：失敗</param>
		/// <param name="code">返却コード</param>
		/// <param name="mess">メッセージ</param>
		public NcResponse(bool rsps, int code, string mess)
		{
			this.SetResultData(rsps, code, mess, null);
		}

		/// <summary>
		/// サーバ返却情報を設定し、NcResponseクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="rsps">返却結果：True：成功／False：失敗</param>
		/// <param name="code">返却コード</param>
		public NcResponse(bool rsps, int code)
		{
			this.SetResultData(rsps, code, null, null);
		}

		/// <summary>
		/// サーバ返却情報を設定し、NcResponseクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="mess">メッセージ</param>
		/// <param name="nbdt">返却パケット</param>
		public NcResponse(string mess, NcBaseData nbdt)
		{
			this.SetResultData(true, 0, mess, nbdt);
		}

		/// <summary>
		/// サーバ返却情報を設定し、NcResponseクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="rsps">返却結果：True：成功／False：失敗</param>
		/// <param name="code">返却コード</param>
		/// <param name="mess">メッセージ</param>
		/// <param name="nbdt">返却パケット</param>
		public NcResponse(bool rsps, int code, string mess, NcBaseData nbdt)
		{
			this.SetResultData(rsps, code, mess, nbdt);
		}

		/// <summary>
		/// サーバ返却情報を設定し、NcResponseクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="rsps">返却結果：True：成功／False：失敗</param>
		/// <param name="code">返却コード</param>
		/// <param name="nbdt">返却パケット</param>
		public NcResponse(bool rsps, int code, NcBaseData nbdt)
		{
			this.SetResultData(rsps, code, null, nbdt);
		}

		/// <summary>
		/// サーバ返却情報を設定し、NcResponseクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="nbdt">返却パケット</param>
		public NcResponse(NcBaseData nbdt)
		{
			this.SetResultData(true, 0, null, nbdt);
		}

		/// <summary>
		/// 例外発生時の結果情報を設定し、NcResponseクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="exp">例外</param>
		public NcResponse(Exception exp)
		{
			// Only NormalEndException yields a successful result, carrying its ExitCode; every
			// other exception gives a failure and marks isExceptionError, so OccurredException
			// reports true only for those.
			if (exp is NormalEndException)
			{
				//正常終了
				this.SetResultData(true, ((NormalEndException)exp).ExitCode, exp.Message, null);
				this.isExceptionError = false;
			}
			else if (exp is AbnormalEndException)
			{
				//異常終了
				this.SetResultData(false, ((AbnormalEndException)exp).ExitCode, exp.Message, null);
				this.isExceptionError = true;
			}
			else if (exp is Win32Exception)
			{
				//異常終了
				this.SetResultData(false, ((Win32Exception)exp).ErrorCode, exp.Message, null);
				this.isExceptionError = true;
			}
			else
			{
				//異常終了
				this.SetResultData(false, 0, exp.Message, null);
				this.isExceptionError = true;
			}
		}

		/// <summary>
		/// サーバ返却情報を設定します。
		/// </summary>
		/// <param name="rsps">返却結果：True：成功／False：失敗</param>
		/// <param name="code">返却コード</param>
		/// <param name="mess">メッセージ</param>
		/// <param name="nbdt">返却パケット</param>
		protected void SetResultData(bool rsps, int code, string mess, NcBaseData nbdt)
		{
			this.processResult = rsps;

			this.processResultCode = code;

			// A null message leaves messageList as it was, so a new instance keeps null and
			// HasMessage stays false; a non-null message replaces any earlier list with a one-item
			// list.
			if (mess != null)
			{
				this.messageList = new List<string>();
				this.messageList.Add(mess);
			}

			this.nbData = nbdt;

			// Each initialisation resets the request state to ReplyHasNot and clears both internal
			// codes, so a reused result never keeps an earlier driver code.
			this.ResponseState = ResponseStateType.ReplyHasNot;
			this.InternalErrorCode = 0; //ドライバ固有エラー
			this.InternalDecisionCode = 0; //ドライバ固有判定コード

		}

		/// <summary>
		/// サーバ要求処理結果が成功であるかを判断し返却します。
		/// </summary>
		/// <returns>処理結果[True:成功/False:失敗]</returns>
		public bool IsSuccess()
		{
			return this.processResult;
		}

		/// <summary>
		/// サーバ要求処理結果がエラーであるかを判断し返却します。
		/// </summary>
		/// <returns>処理結果[True:エラー/False:成功]</returns>
		public bool IsError()
		{
			return !this.processResult;
		}

		/// <summary>
		/// エラーの有無を設定します。（ユーザロジック上のエラー）
		/// </summary>
		/// <param name="error">エラーの場合はTrue</param>
		public void SetError(bool error)
		{
			// Only the flag is inverted; the result code, the messages and isExceptionError are
			// left untouched.
			this.processResult = !error;
		}

		/// <summary>
		/// 通信時、例外エラーが発生したかを判断します。
		/// </summary>
		/// <returns>True:例外エラーあり／False:例外エラーなし</returns>
		public bool OccurredException()
		{
			return this.isExceptionError;
		}

		/// <summary>
		/// サーバ要求結果コードを返却します。
		/// </summary>
		/// <returns>返却コード</returns>
		public int GetResultCode()
		{
			return this.processResultCode;
		}

		/// <summary>
		/// サーバ要求結果コードを設定します。
		/// </summary>
		/// <param name="code">返却コード</param>
		public void SetResultCode(int code)
		{
			this.processResultCode = code;
		}

		/// <summary>
		/// 取得データがある場合は、Trueを返却します
		/// </summary>
		/// <returns>True:取得データあり／False:取得データなし</returns>
		public bool HasData()
		{
			return this.nbData != null;
		}

		/// <summary>
		/// サーバから返却された取得データが格納された基本データです。
		/// <para>返却データがない場合は、Nullを返却します。</para>
		/// </summary>
		/// <returns>サーバから返却された基本データ</returns>
		public NcBaseData GetData()
		{
			return this.nbData;
		}

		/// <summary>
		/// サーバ要求結果コードの補足メッセージを追加します。
		/// </summary>
		/// <param name="mess">メッセージ</param>
		public void AddMessage(string mess)
		{
			// The list is created lazily, so adding to a result built without a message still
			// works.
			if (this.messageList == null)
			{
				this.messageList = new List<string>();
			}

			this.messageList.Add(mess);
		}

		/// <summary>
		/// サーバ要求結果コードの補足メッセージがあるか判定します。
		/// </summary>
		/// <returns>
		/// True:補足メッセージあり
		/// False:補足メッセージなし
		/// </returns>
		public bool HasMessage()
		{
			// A null list and an empty list both count as having no message.
			return this.messageList != null && this.messageList.Count > 0;
		}

		/// <summary>
		/// サーバ要求結果に追加されている補足メッセージを返却します。
		/// </summary>
		/// <returns>補足メッセージ全てが格納されたリストを返却します。</returns>
		public List<string> GetMessageList()
		{
			// Returns the live list, not a copy, and it is null when no message was ever set.
			return this.messageList;
		}

		/// <summary>
		/// サーバ要求結果に追加されている補足メッセージを返却します。
		/// </summary>
		/// <param name="delimiter">区切文字</param>
		/// <returns>指定した区切文字で連結されたメッセージを返却します。</returns>
		public string GetMessage(string delimiter)
		{
			if (!this.HasMessage())
			{
				// Returns an empty string rather than null, so callers can concatenate the result
				// directly.
				return ("");
			}
			return string.Join(delimiter, this.messageList.ToArray());
		}

		/// <summary>
		/// サーバ要求結果に追加されている補足メッセージを区切文字なしで連結して返却します。
		/// </summary>
		/// <returns>連結されたメッセージ（メッセージがない場合は空文字）</returns>
		public string GetMessage()
		{
			return GetMessage(string.Empty);
		}

		private const string RSET_SEPARATOR = ":";

		public IEnumerable<KeyValuePair<string, string>> ResultSet
		{
			get
			{
				if (this.HasMessage())
				{
					foreach (string message in this.GetMessageList())
					{
						if (!string.IsNullOrEmpty(message))
						{
							// Each non-empty message is split on the colon and the first two
							// pieces become key and value; for example "id:42" gives ("id","42")
							// and "a:b:c" gives ("a","b"). A message with no colon fails on
							// splitArray[1] and is skipped.
							KeyValuePair<string, string>? kv = null;
							try
							{
								string[] splitArray = message.Split(RSET_SEPARATOR.ToCharArray());
								kv = new KeyValuePair<string, string>(splitArray[0], splitArray[1]);
							}
							catch
							{
								kv = null;
							}
							if (kv != null)
							{
								yield return (KeyValuePair<string, string>)kv;
							}
						}
					}
				}
			}
			set
			{
				// The setter appends to any existing messages instead of replacing them, and a
				// null value is ignored.
				if (value != null)
				{
					foreach (KeyValuePair<string, string> kv in value)
					{
						this.AddMessage(kv.Key + RSET_SEPARATOR + kv.Value);
					}
				}
			}
		}

		public void AddResultSet(KeyValuePair<string, string> rset)
		{
			this.AddMessage(rset.Key + RSET_SEPARATOR + rset.Value);
		}

		public KeyValuePair<string, string> GetResultSet(int index)
		{
			KeyValuePair<string, string> kv;
			// The index counts every stored message, including ones that ResultSet would skip.
			// Parse or range failures are rethrown to the caller.
			if (this.HasMessage())
			{
				try
				{
					string[] splitArray = this.messageList[index].Split(RSET_SEPARATOR.ToCharArray());
					kv = new KeyValuePair<string, string>(splitArray[0], splitArray[1]);
				}
				catch
				{
					throw;
				}
			}
			else
			{
				// With no messages, any index fails with IndexOutOfRangeException.
				throw new System.IndexOutOfRangeException();
			}

			return kv;
		}
		#endregion

		#region 公開プロパティ

		/// <summary>
		/// 内部判定用コード（NNWドライバ内での判定用 0:正常/1～:要再起動）
		/// </summary>
		public int InternalDecisionCode
		{
			get;
			set;
		}

		#endregion

		#region 内部クラスメンバ

		/// <summary>
		/// 要求結果のシリアライズに必要なおおよそのデータ長を算出します。
		/// </summary>
		/// <returns>データ長</returns>
		private int GetSerializeDataLength()
		{
			// The estimate allows 2 bytes per UTF-16 character plus a 4-byte length for each
			// message; for "ab" and "xyz" that is 8+10=18, giving 9+18+1=28. It only sets the
			// initial stream capacity, so a low estimate just lets the stream grow.
			int messDataLength = 0;

			if (this.messageList != null)
			{
				foreach (string mess in this.messageList)
				{
					messDataLength += (mess.Length * 2) + 4;
				}
			}

			return 9 + messDataLength + 1; //固定部 + 補足メッセージ + パケット・データ有無
		}

		/// <summary>
		/// 要求結果のシリアライズを行います。
		/// </summary>
		/// <returns>シリアライズされたバイト配列</returns>
		internal byte[] Serialization()
		{
			int dataLength = this.GetSerializeDataLength();
			// The packet's own guessed length is added only when a packet is present.
			dataLength += (this.nbData != null ? this.nbData.GetGuessDataLength() : 0);

			MemoryStream ms = new MemoryStream(dataLength);
			BinaryWriter bw = new BinaryWriter(ms);

			// The second marker byte is the only signal to the reader that the packet part is
			// compressed: 'b' for compressed, 'a' for plain.
			if(this.CompressFlag) {
				bw.Write((byte)'w');
				bw.Write((byte)'b');//圧縮メッセージ

			} else { 
				bw.Write((byte)'w'); 
				bw.Write((byte)'a');
			}
			bw.Write(processResult); //結果
			// The code is converted to big-endian because BinaryWriter otherwise writes integers
			// in little-endian order.
			bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(this.processResultCode)); //リザルトコード


			//サーバで発生した補足メッセージ
			if (this.messageList == null)
			{ //補足メッセージなし
				// The message count is written without the endian conversion, and Deserialization
				// reads it the same way.
				bw.Write(0);
			}
			else
			{ //補足メッセージ件数と各メッセージを格納
				bw.Write(this.messageList.Count);
				foreach (string mess in this.messageList)
				{
					// Each message is sent as UTF-16 bytes preceded by its byte length in
					// big-endian order.
					byte[] data1 = Encoding.Unicode.GetBytes(mess);
					bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(data1.Length));
					bw.Write(data1);
				}

			}

			if (this.nbData == null)
			{
				bw.Write(false); //パケット・データなし
			}
			else
			{
				bw.Write(true); //パケット・データあり

				if (this.CompressFlag)
				{

					// In compressed mode the packet is serialized into a separate stream, and that
					// buffer is compressed and appended after the packet flag.
					MemoryStream ms2 = new MemoryStream(dataLength);
					BinaryWriter bw2 = new BinaryWriter(ms2);
					this.nbData.Serialization(ms2, bw2);
					//ここでバッファ再利用
					byte[] buffer1 = ms2.GetBuffer();
					buffer1 = NcTransferCompress.Compress(buffer1);
					bw.Write(buffer1, 0, buffer1.Length);

				}
				else
				{
					// In plain mode the packet writes itself straight into the same stream after
					// the flag.
					this.nbData.Serialization(ms, bw);
				}

			}

			// The writer is flushed before ToArray so that any buffered bytes are included in the
			// returned array.
			bw.Flush();
			byte[] byteData = ms.ToArray();
			bw.Close();

			return byteData;
		}

		/// <summary>
		/// 要求結果のデシリアライズを行います。
		/// </summary>
		/// <param name="byteArray">受信データ</param>
		/// <param name="offset">読込開始位置</param>
		/// <returns>要求結果オブジェクト</returns>
		internal static NcResponse Deserialization(byte[] byteArray, int offset)
		{
			NcResponse resp = new NcResponse();

			MemoryStream ms = new MemoryStream(byteArray);
			BinaryReader br = new BinaryReader(ms);
			// Skips the leading offset bytes so that parsing starts at the marker.
			if (offset > 0)
			{
				br.ReadBytes(offset);
			}

			byte val1 = br.ReadByte();
			byte val2 = br.ReadByte();
			
			resp.CompressFlag =  val1 == 'w' && val2 == 'b';//圧縮メッセージ
			// Any marker other than 'w','a' or 'w','b' closes the reader and throws a protocol
			// exception with message NNW-1107.
			if((val1 !='w' || val2 !='a')) {
				if(! resp.CompressFlag){ 
					br.Close();
					throw new NcNetworkProtocolException(NcMessage.GetMessage("NNW-1107"));
				}
			}
			resp.processResult = br.ReadBoolean(); //処理結果
			// This reverses the big-endian conversion applied by Serialization.
			resp.processResultCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32()); //リザルトコード

			//サーバで発生した補足メッセージ
			int code = br.ReadInt32(); //補足メッセージ件数
			// A count of zero or less leaves messageList null, matching a result that had no
			// messages.
			if (code > 0)
			{ //補足メッセージを格納
				resp.messageList = new List<string>();
				for (int i = 0; i < code; i++)
				{
					int length = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32()); //文字列長
					// The length is checked against the remaining bytes before reading; with 10
					// bytes left, a length of 20 throws a protocol exception instead of returning
					// a short string.
					if (length < 0 || length > ms.Length - ms.Position)
					{
						br.Close();
						throw new NcNetworkProtocolException(NcMessage.GetMessage("NNW-1107"));
					}
					byte[] data1 = br.ReadBytes(length); //文字列バイナリ
					resp.messageList.Add(Encoding.Unicode.GetString(data1));
				}
			}

			//パケットの逆直列化
			if (br.ReadBoolean() == true)
			{
				// For compressed data the rest of the stream is decompressed and the reader is
				// swapped for one over the decompressed bytes, so the packet parser always sees
				// plain data.
				if (resp.CompressFlag)
				{
					byte[] buff  = NcTransferCompress.Decompress(br);
					br.Close();
					ms = new MemoryStream(buff);
					br = new BinaryReader(ms);
				}
				resp.nbData = NcBaseData.DeserializationOfBaseData(ms, br);

			}

			br.Close();

			return resp;
		}

		public static bool CheckSupportCompressMode(NcConnectedPartnerInfo partner)
		{
			// Compression is supported only when Level is at least 12 and Minor is at least 33;
			// Level 12 with Minor 40 returns true, and Level 13 with Minor 5 returns false because
			// the Minor check applies at every level.
			return partner.Level >= 12 && !(partner.Minor < 33 ); 
		}
		/// <summary>
		/// サーバに対するリクエスト処理の処理状態
		/// </summary>
		internal enum ResponseStateType : int
		{
			ReplyHasNot = 0, //返却対象未送信
			Replied = 1, //返却対象送信済み
			RepliedAndWaitingBeginReceiving = 2, //受信開始を待機中
			/// <summary>
			/// None is an alias of ReplyHasNot, so both names have the value 0.
			/// </summary>
			None = ReplyHasNot,
		}



		/// <summary>
		/// サーバに対するリクエスト処理の処理状態を返却します。
		/// </summary>
		internal ResponseStateType ResponseState
		{
			get;
			set;
		}

		/// <summary>
		/// 送信バイト数
		/// </summary>
		internal long SendDataSize
		{
			// Not assigned in this class; it stays 0 unless other code sets it.
			get;
			set;
		}

		/// <summary>
		/// NNW 固有エラーコード [受信したNNWエラーコードを設定]
		/// </summary>
		internal int InternalErrorCode
		{
			get;
			set;
		}

		#endregion
	}
}
