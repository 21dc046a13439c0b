/*
 * Builds, serializes and parses a fixed 128-byte protocol header that also records four timestamps
 * for measuring transfer time. The Create overloads shape a header for a request, a response or a
 * state packet. ConvertToByteData and ConvertFromByteData write and read the fields in one fixed
 * order, with a four-byte signature split across four positions. GetTien returns -1 unless all
 * four stamps were made in sequence: the client's Create(request) stamps send time, the server
 * stamps receive time on the parsed header, Create(response, ..., reqHeader) copies those stamps
 * and adds server send time, and the client stamps receive time last.
 */
using System;
using System.Reflection;
using System.IO;
using Melvato.Common;
using Melvato.Util;
namespace Melvato.Net
{
  /// <summary>
  /// 最大転送時間等の計測で使用する、
  /// 転送時間情報パケット。
  /// </summary>
  public class NcTransTimeData : NcObject
  {
    /// <summary>
    /// 伝送プロトコルの種別
    /// </summary>
    public enum ProtocolKind : byte
    {
      /// <summary>
      /// なし
      /// </summary>
      None,
      /// <summary>
      /// リクエストデータ
      /// </summary>
      RequestData,
      /// <summary>
      /// 処理結果データ
      /// </summary>
      ResultData,
      /// <summary>
      /// ファイル転送利用時
      /// </summary>
      TransFile = 5,
      /// <summary>
      /// 状態
      /// </summary>
      TransState = 6,
    }
    /// <summary>
    /// 送信データの書式
    /// </summary>
    public enum ProtocolFormat : byte
    {
      /// <summary>
      /// なし
      /// </summary>
      None = 0x00,
      /// <summary>
      /// テキスト： UTF-Unicode
      /// </summary>
      Text = 0x01,
      /// <summary>
      /// バイナリデータ
      /// </summary>
      Binary = 0x02,
      /// <summary>
      /// 暗号化データ
      /// </summary>
      Cryptogram = 0x80,
    }

    /// <summary>
    /// This is the header length on the wire: the field layout written by ConvertToByteData adds up
    /// to exactly this many bytes, and ToBytes allocates this size.
    /// </summary>
    private static int headerSize = 128;

    private int signature;
    private byte version;
    private ProtocolKind ptclKind;
    private ProtocolFormat ptclFormat;
    private byte proxyFlag;
    private byte headerType;
    private Int64 requestNo;
    private Int64 dataSize;
    private int certificationCord;
    private int certificationCord1;
    private int certificationCord2;
    private byte fragmentFlag;
    private int fragmentNo;
    private int fragmentTotalCount;
    private int processCode;
    private int orderCode;
    private int statusCode;
    private long clientSendTime;
    private long serverReceiveTime;
    private long serverSendTime;
    private long clientReceiveTime;
    private string remoteFileName;
    private string localFileName;

    public NcTransTimeData()
    {
      Reset();
    }

    private void Reset()
    {
      // ConvertFromByteData compares the four signature bytes it reads back against this value.
      this.signature = 0x614D696B;
      this.version = 0x01;
      this.ptclKind = ProtocolKind.None;
      this.ptclFormat = ProtocolFormat.Text;
      this.proxyFlag = 0x00;
      this.headerType = 0x00;
      this.requestNo = 0;
      this.dataSize = 0;
      // The three certification values are written into the header and read back again; the
      // parsing shown here does not compare them.
      this.certificationCord = 17;    // 不適切なデータかどうか判別するための値 key
      this.certificationCord1 = 34;    // 不適切なデータかどうか判別するための値
      this.certificationCord2 = 51;    // 不適切なデータかどうか判別するための値
      this.fragmentFlag = 0x01;
      this.fragmentNo = 0;
      this.fragmentTotalCount = 0;
      this.processCode = 0;
      this.orderCode = 0;
      this.statusCode = 0;
      this.clientSendTime = 0;
      this.serverReceiveTime = 0;
      this.serverSendTime = 0;
      this.clientReceiveTime = 0;
    }

    private void Reset(NcTransTimeData prePh)
    {
      this.Reset();
      // Starts from the defaults but carries over the request number and all four timestamps, so a
      // response header keeps the request's timing for GetTien.
      this.requestNo = prePh.requestNo;
      this.clientSendTime = prePh.clientSendTime;
      this.serverReceiveTime = prePh.serverReceiveTime;
      this.serverSendTime = prePh.serverSendTime;
      this.clientReceiveTime = prePh.clientReceiveTime;
    }

    public long RequestNo
    {
      get { return requestNo; }
      set { requestNo = value; }
    }

    #region 通信情報計測用

    /// <summary>
    /// クライアント送信時間(つまり、送信開始時間)の
    /// 計測を開始する。
    /// </summary>
    public void StampClientSendTime()
    {
      // ToFileTime yields 100-nanosecond ticks in UTC, so the result of GetTien is in those ticks.
      clientSendTime = DateTime.Now.ToFileTime();
    }
    /// <summary>
    /// サーバー受信時間(つまり、受信完了した時間)の
    /// 計測を開始する。
    /// </summary>
    public void StampServerReceiveTime()
    {
      serverReceiveTime = DateTime.Now.ToFileTime();
    }
    /// <summary>
    /// サーバー送信時間(つまり、送信開始時間)の
    /// 計測を開始する。
    /// </summary>
    public void StampServerSendTime()
    {
      serverSendTime = DateTime.Now.ToFileTime();
    }
    /// <summary>
    /// クライアント受信時間(つまり、送信受信した時間)の
    /// 計測を開始する。
    /// </summary>
    public void StampClientReceiveTime()
    {
      clientReceiveTime = DateTime.Now.ToFileTime();
    }
    #endregion

    #region プロパティ

    /// <summary>
    /// 伝送プロトコルの種類
    /// </summary>
    public ProtocolKind Kind
    {
      get { return ptclKind; }
      set { ptclKind = value; }
    }

    public int StatusCode
    {
      get { return statusCode; }
      set { statusCode = value; }
    }

    public int ProcessCode
    {
      get { return processCode; }
      set { processCode = value; }
    }

    public int OrderCode
    {
      get { return orderCode; }
      set { orderCode = value; }
    }

    /// <summary>
    /// プロトコルヘッダを除いた、データ部のサイズを取得、設定
    /// </summary>
    public long DataSize
    {
      get { return dataSize; }
      set { dataSize = value; }
    }

    /// <summary>
    /// プロトコルヘッダとデータ部のトータルサイズを返す
    /// </summary>
    public long TotalDataSize
    {
      // For example, a data part of 1000 bytes gives 1128.
      get { return dataSize + headerSize; }
    }

    /// <summary>
    /// プロトコルヘッダサイズを返す
    /// </summary>
    public int Length
    {
      get { return headerSize; }
    }

    public static int HeaderSize { get { return headerSize; } }

    public long SessionID
    {
      get;
      set;
    }
    #endregion

    /// <summary>
    /// クライアント送信と受信時間の差（転送時間＋処理時間）から
    /// サーバー受信と送信時間の差（処理時間）を引いたもの。
    /// </summary>
    /// <returns>計算できなかった場合は-1を返す</returns>
    public Int64 GetTien()
    {
      NcLogger.Trace( (MethodBase)null
                                , "[NcNet] 転送時間：CR={0},CS={1},SR={2},SS={3}"
                                , clientReceiveTime
                                , clientSendTime
                                , serverReceiveTime
                                , serverSendTime
                                );
      // A stamp still at its reset value of 0 means that leg was not measured, so -1 is returned.
      if ((clientReceiveTime <= 0) || (clientSendTime <= 0) || (serverReceiveTime <= 0) || (serverSendTime <= 0)) return -1;
      // Each difference uses only one machine's clock, so an offset between the client and server
      // clocks cancels out; e.g. CS=1000, CR=1600, SR=1200 and SS=1300 give 600 - 100 = 500.
      return (clientReceiveTime - clientSendTime) - (serverSendTime - serverReceiveTime);
    }

    public byte[] ToBytes()
    {
      // A MemoryStream over a fixed array cannot grow, so the writer may emit at most 128 bytes;
      // the layout fills the array exactly.
      byte[] bytedata = new byte[HeaderSize];
      ConvertToByteData(this, bytedata);
      return bytedata;
    }

    public static void ConvertToByteData(NcTransTimeData ph, byte[] ptclDataBytes)
    {
      // The array must hold at least 128 bytes, and Close also closes the underlying MemoryStream.
      System.IO.BinaryWriter bw = new System.IO.BinaryWriter(new System.IO.MemoryStream(ptclDataBytes));
      ConvertToByteData(ph, bw);
      bw.Close();
    }

    public static void ConvertToByteData(NcTransTimeData ph, BinaryWriter bw)
    {
      System.Reflection.MethodBase med = MethodBase.GetCurrentMethod();
      //packet header
      byte prtSignature;
      // The signature is split across byte offsets 0, 7, 56 and 61, highest byte first; e.g.
      // 0x614D696B >> 24 gives 0x61.
      prtSignature = (byte)(ph.signature >> 24);
      bw.Write(prtSignature);
      bw.Write(ph.version);
      bw.Write((byte)ph.ptclKind);
      bw.Write((byte)ph.ptclFormat);
      bw.Write(ph.headerType);
      bw.Write(ph.proxyFlag);
      bw.Write(ph.fragmentFlag);
      prtSignature = (byte)((ph.signature >> 16) & 0xFF);
      bw.Write(prtSignature);
      // Offsets 0 to 7 hold the single bytes; dataSize takes offsets 8 to 15, eight 4-byte ints
      // fill 16 to 47, and requestNo takes 48 to 55.
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.dataSize));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.processCode));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.orderCode));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.certificationCord));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.statusCode));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.fragmentNo));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.fragmentTotalCount));
      // The literal 0 is an int, so this writes a 4-byte placeholder between fragmentTotalCount
      // and certificationCord1; the reader skips it.
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(0));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.certificationCord1));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.requestNo));
      prtSignature = (byte)((ph.signature >> 8) & 0xFF);
      bw.Write(prtSignature);

      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.certificationCord2));

      prtSignature = (byte)((ph.signature) & 0xFF);
      bw.Write(prtSignature);

      // Two zero bytes pad offsets 62 and 63, so the timestamps start at offset 64.
      bw.Write((byte)0);
      bw.Write((byte)0);

      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.clientSendTime));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.serverReceiveTime));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.serverSendTime));
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.clientReceiveTime));

      //reserved area
      bw.Write((long)0x00);
      // Offsets 96 to 127 hold a zero long, SessionID at 104, then two zero longs, bringing the
      // total to 128.
      bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.SessionID));
      bw.Write((long)0x00);
      bw.Write((long)0x00);
    }

    public static NcTransTimeData ConvertFromByteData(byte[] ptclDataBytes)
    {
      System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(ptclDataBytes));
      NcTransTimeData ophd = ConvertFromByteData(br);
      br.Close();
      return ophd;
    }

    public static NcTransTimeData ConvertFromByteData(BinaryReader br)
    {
      MethodBase med = MethodBase.GetCurrentMethod();
      // Because the header starts from a default-constructed instance, signature holds the
      // expected constant that the rebuilt value is checked against.
      NcTransTimeData packetHeader = new NcTransTimeData();
      int sig = 0;
      // Each signature byte is shifted back to the position it was taken from and OR-ed in,
      // rebuilding the 32-bit value for the check below.
      sig = br.ReadByte() << 24;
      packetHeader.version = br.ReadByte();
      packetHeader.ptclKind = (ProtocolKind)br.ReadByte();
      packetHeader.ptclFormat = (ProtocolFormat)br.ReadByte();
      packetHeader.headerType = br.ReadByte();
      packetHeader.proxyFlag = br.ReadByte();
      packetHeader.fragmentFlag = br.ReadByte();
      sig |= br.ReadByte() << 16;
      packetHeader.dataSize = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
      packetHeader.processCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      packetHeader.orderCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      packetHeader.certificationCord = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      packetHeader.statusCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      packetHeader.fragmentNo = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      packetHeader.fragmentTotalCount = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      // Consumes the 4-byte placeholder and discards its value.
      NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      packetHeader.certificationCord1 = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      packetHeader.requestNo = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
      sig |= br.ReadByte() << 8;
      packetHeader.certificationCord2 = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
      sig |= br.ReadByte();
      br.ReadByte();
      br.ReadByte();
      packetHeader.clientSendTime = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
      packetHeader.serverReceiveTime = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
      packetHeader.serverSendTime = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
      packetHeader.clientReceiveTime = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
      //
      br.ReadInt64();
      packetHeader.SessionID=NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
      //
      br.ReadInt64();
      br.ReadInt64();

      // A signature mismatch is only logged; the parsed header is still returned to the caller.
      if (packetHeader.signature != sig)
      {
        NcLogger.Error(med, "[NcNet] Not Protocol Signature {0}!={1}",
                                packetHeader.signature, sig);
      }
      return packetHeader;
    }

    /// <summary>
    /// Builds a state packet for an existing request number, with the given status code and data
    /// length.
    /// </summary>
    internal static NcTransTimeData Create( Int64 reqno, BaseProcessCode prcode, BaseOrderCode order, int sc, Int64 dataLength )
    {
      NcTransTimeData packetHeader = new NcTransTimeData();
      packetHeader.requestNo = reqno;
      packetHeader.Kind = ProtocolKind.TransState;
      packetHeader.ProcessCode = (int)prcode;
      packetHeader.OrderCode = (int)order;
      packetHeader.statusCode = sc;
      packetHeader.DataSize = dataLength;
      return packetHeader;
    }

    public static NcTransTimeData Create(NcRequest request, int requestDataLength )
    {
      NcTransTimeData packetHeader = new NcTransTimeData();
      packetHeader.Kind = ProtocolKind.RequestData;
      packetHeader.DataSize = requestDataLength;
      packetHeader.ProcessCode = request.ProcessCode;
      packetHeader.OrderCode = request.OrderCode;
      // The client send time is stamped when the header is built, not when its bytes are actually
      // sent.
      packetHeader.StampClientSendTime();
      return packetHeader;
    }

    public static NcTransTimeData Create(NcResponse response, int responseDataLength, NcTransTimeData reqHeader )
    {
      NcTransTimeData packetHeader = new NcTransTimeData();
      if (reqHeader != null)
      {
        // With a request header, the request number and its client-send and server-receive stamps
        // are copied before server send time is stamped. Without one, the response carries no
        // timing and request number 0.
        packetHeader.Reset( reqHeader );
        packetHeader.StampServerSendTime();
      }
      packetHeader.Kind = ProtocolKind.ResultData;
      packetHeader.DataSize = responseDataLength;
      packetHeader.ProcessCode = 1;
      return packetHeader;
    }

    /// <summary>
    /// Same as the five-argument state overload, with DataSize fixed at 0.
    /// </summary>
    internal static NcTransTimeData Create(long reqno, BaseProcessCode prcode, BaseOrderCode order, int sc)
    {
      NcTransTimeData packetHeader = new NcTransTimeData();
      packetHeader.requestNo = reqno;
      packetHeader.Kind = ProtocolKind.TransState;
      packetHeader.DataSize = 0;
      packetHeader.ProcessCode = (int)prcode;
      packetHeader.OrderCode = (int)order;
      packetHeader.statusCode = sc;
      return packetHeader;
    }

  }

}
