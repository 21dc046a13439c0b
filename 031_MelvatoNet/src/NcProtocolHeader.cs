/*
 * Defines a fixed 128-byte binary header that travels in front of request, result, file and state
 * payloads, and converts it to and from bytes. Reset is the single source of default values; the
 * constructor, both deserializers and the response factory all start from it. ConvertToByteData
 * writes the fields in a fixed order, and ConvertFromByteData and MappingFromSelfByteData read
 * them back in the same order. Both readers rebuild a four-byte signature scattered through the
 * layout and reject the data when it differs from the value Reset assigns. The Create overloads
 * either build a fresh header or fill in a caller's instance for each protocol kind.
 */
namespace Melvato.Net
{
using System;
using System.IO;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;


/// <summary>
/// プロトコルヘッダクラス
/// </summary>
public class NcProtocolHeader : NcObject
{
    /// <summary>プロトコルの種別を表す定数</summary>
    public enum ProtocolKind : byte
    {
        /// <summary>未設定</summary>
        None = 10,
        /// <summary>リクエストデータ送信</summary>
        RequestData = 0x1,
        /// <summary>結果データ受信</summary>
        ResultData = 0x2,
        /// <summary>ファイル送受信</summary>
        TransFile = 0x5,
        /// <summary>送受信状態の交換</summary>
        TransState = 0x6
    }

    /// <summary>プロトコルのフォーマットを表す定数</summary>
    public enum ProtocolFormat : byte
    {
        /// <summary>未設定</summary>
        None = 0,
        /// <summary>テキスト</summary>
        Text = 0x1,
        /// <summary>バイナリ</summary>
        Binary = 0x2,
        /// <summary>暗号結果</summary>
        Cryptogram = 0x80
    }

    /// <summary>プロトコルを識別するシグネチャ</summary>
    public int signature;

    /// <summary>プロトコルバージョン</summary>
    public byte Version {get; set;}

    /// <summary>プロトコル種別</summary>
    private ProtocolKind ptclKind = ProtocolKind.None;
    /// <summary>プロトコルフォーマット</summary>
    private ProtocolFormat ptclFormat = ProtocolFormat.Text;

    /// <summary>プロキシフラグ</summary>
    private byte proxyFlag = (byte)10;

    /// <summary>ヘッダフォーマット種別</summary>
    private byte headerType = 0;

    /// <summary>要求番号</summary>
    private long requestNo = 0;
    /// <summary>通信データのサイズ</summary>
    private long dataSize = 0;
    /// <summary>認証コード位置</summary>
    private int certificationCord = 17;   
    /// <summary>認証コード１</summary>
    private int certificationCord1 = 34;   
    /// <summary>認証コード２</summary>
    private int certificationCord2 = 51;   
    /// <summary>フラグメントフラグ</summary>
    private byte fragmentFlag = 1;
    /// <summary>フラグメント番号</summary>
    private int fragmentNo = 0;
    /// <summary>フラグメント送信総回数</summary>
    private int fragmentTotalCount = 0;
    /// <summary>要求処理の識別コード</summary>
    private int processCode = 0;
    /// <summary>結果データの順序コード</summary>
    private int orderCode = 0;
    /// <summary>結果処理コード</summary>
    private int statusCode = 0;
    /// <summary>要求データ送信時刻</summary>
    private long clientSendTime = 0;
	/// <summary>要求データ受信時刻</summary>
	private long serverReceiveTime = 0;
	/// <summary>結果データ送信時刻</summary>
	private long serverSendTime = 0;
	/// <summary>結果データ受信時刻</summary>
	private long clientReceiveTime = 0;

    /// <summary>バイナリデータ定義の総バイト数</summary>
    internal const int HEADER_SIZE = 128;

    /// <summary>リモートファイル名</summary>
    private string remoteFileName;
    /// <summary>ローカルファイル名</summary>
    private string localFileName;

    /// <summary>バイナリデータの定義</summary>
    internal byte[] byteData = new byte[HEADER_SIZE];

    /////////////////////////////////////////////////////////////////////////
    //
    // オブジェクト生成処理
    //
    /////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 初期値を代入する
    /// </summary>
    public NcProtocolHeader()
    {
        // The field initializers run first and Reset then overwrites them, so a changed default
        // takes effect only when it is changed in Reset.
        Reset();
    }

    /// <summary>
    /// メンバをリセットする
    /// </summary>
    public void Reset()
    {
        // Every deserialization compares the rebuilt signature with the value set here. Changing
        // it breaks exchange with any peer that still sends the old value.
        this.signature = 0x614D696B;
        this.Version = 1;
        this.ptclKind = ProtocolKind.None;
        this.ptclFormat = ProtocolFormat.Text;

        this.proxyFlag = (byte)10;
        this.headerType = (byte)0;

        this.requestNo = 0;
        this.dataSize = 0;
        this.certificationCord = 17;
        this.certificationCord1 = 34;
        this.certificationCord2 = 51;
        this.fragmentFlag = 1;
        this.fragmentNo = 0;
        this.fragmentTotalCount = 0;
        this.processCode = 0;
        this.orderCode = 0;
        this.statusCode = 0;
        this.clientSendTime = 0;
        this.serverReceiveTime = 0;
        this.serverSendTime = 0;
        this.clientReceiveTime = 0;

        this.localFileName = null;
        this.remoteFileName = null;
        // SessionID and MaxConFlag are not cleared here, so a reused instance keeps them until a
        // read or an assignment replaces them.
        this.LCID = 0;
    }


    /// <summary>
    /// インスタンスの内容を出力
    /// </summary>
    public void Describe()
    {
        // Returns before any formatting when tracing is off, so calling this on every failure path
        // is cheap.
        if (!NcLogger.ValidTrace()) return;

        MethodBase method = MethodBase.GetCurrentMethod();

        NcLogger.Trace(method, "---<プロトコルヘッダオブジェクト>-----------------------------------------------------");
        NcLogger.Trace(method, "  Signature     = {0:X}", this.signature);
        NcLogger.Trace(method, "  Version       = {0:X}", this.Version);
        NcLogger.Trace(method, "  Kind,Format   = {0},{1:X}", this.ptclKind, this.ptclFormat);
        NcLogger.Trace(method, "  Proxy,Type    = {0:X},{1:X}", this.proxyFlag, this.headerType);
        NcLogger.Trace(method, "  RequestNo     = {0}", this.requestNo);
        NcLogger.Trace(method, "  DataSize      = {0:N0}", this.dataSize);
        NcLogger.Trace(method, "  Certification = {0:X},{1:X},{2:X}", this.certificationCord, this.certificationCord1, this.certificationCord2);
        NcLogger.Trace(method, "  Fragment      = {0:X},{1:N0},{2:N0}", this.fragmentFlag, this.fragmentNo, this.fragmentTotalCount);
        NcLogger.Trace(method, "  Process,Order = {0},{1}", this.processCode, this.orderCode);
        NcLogger.Trace(method, "  StatusCode    = {0}", this.statusCode);
        NcLogger.Trace(method, "  ClientSend    -> ServerReceive   = {0},{1}", this.clientSendTime, this.serverReceiveTime);
        NcLogger.Trace(method, "  ClientReceive <- ServerSendTime  = {0},{1}", this.clientReceiveTime, this.serverSendTime);
        NcLogger.Trace(method, "  SessionId     = {0}", this.SessionID);
        NcLogger.Trace(method, "  MaxConFlag    = {0}", this.MaxConFlag);
        NcLogger.Trace(method, "  LCID          = {0}", this.LCID);
        NcLogger.Trace(method, "--------------------------------------------------------------------------------------");
    }

    // prePh の内容で初期化する
    private void Reset(NcProtocolHeader prePh)
    {
        // Used only by the response Create. The reply keeps the request number and the four
        // timestamps of the request it answers, and every other field returns to its default.
        this.Reset();
        this.requestNo = prePh.requestNo;
        this.clientSendTime = prePh.clientSendTime;
        this.serverReceiveTime = prePh.serverReceiveTime;
        this.serverSendTime = prePh.serverSendTime;
        this.clientReceiveTime = prePh.clientReceiveTime;
    }

    /// <summary>要求番号</summary>
    public long RequestNo
    {
        get { return this.requestNo; }
        set { this.requestNo = value; }
    }

    /// <summary>プロトコル種別</summary>
    public ProtocolKind Kind 
    {
        get { return this.ptclKind; }
        set { this.ptclKind = value; }
    }

    /// <summary>処理結果コード</summary>
    public int StatusCode
    {
        get { return this.statusCode; }
        set { this.statusCode = value; }
    }

    /// <summary>プロセスコード</summary>
    public int ProcessCode
    {
        get { return this.processCode; }
        set { this.processCode = value; }
    }

    /// <summary>オーダーコード</summary>
    public int OrderCode
    {
        get { return this.orderCode; }
        set { this.orderCode = value; }
    }

    /// <summary>送信データのサイズ</summary>
    public long DataSize 
    {
        get { return this.dataSize; }
        set { this.dataSize = value; }
    }
    /// <summary>送信データのサイズ</summary>
    public long TotalDataSize 
    {
        // Counts the header with the payload. For example, DataSize 500 gives 628, and setting 628
        // stores 500. A value below 128 leaves DataSize negative.
        get { return this.dataSize + HEADER_SIZE; }
        set { this.dataSize = value - HEADER_SIZE; }
    }
    /// <summary>バイナリデータのバイト数</summary>
    public int Length
    {
        get { return HEADER_SIZE; }
    }
    /// <summary>プロトコルヘッダのサイズを取得</summary>
    public static int HeaderSize
    {
        get { return HEADER_SIZE; }
    }

    /// <summary>セッションID</summary>
    public long SessionID{ get; set;}

    /// <summary>最大同時接続フラグ</summary>
    public byte MaxConFlag{ get; set;}

    /// <summary>滞在地域コード</summary>
    public int LCID{ get; set;}

    /// <summary>バイナリデータをバイト配列で取得</summary>
    public byte[] ToBytes()
    {
        // Allocated only if something cleared the field. The same array is then reused, so a later
        // ToBytes call overwrites the bytes an earlier caller got back.
        if (this.byteData == null) {
            this.byteData = new byte[HeaderSize];
        }

        ConvertToByteData(this, this.byteData);

        return this.byteData;
    }

    /// <summary>
    /// ヘッダ内容をバイナリで出力する
    /// </summary>
    /// <param name="ph">出力するヘッダ</param>
    /// <param name="ptclDataBytes">出力先</param>
    public static void ConvertToByteData(NcProtocolHeader ph, byte[] ptclDataBytes)
    {
        // A MemoryStream over an existing array cannot grow. The target must hold at least 128
        // bytes, or writing past its end throws. The bytes are written in place and stay in the
        // array after Close.
        MemoryStream ms = new MemoryStream(ptclDataBytes);
        BinaryWriter  w  = new BinaryWriter(ms);

        ConvertToByteData(ph, w);

        w.Close();
    }
    /// <summary>
    /// ヘッダ内容をバイナリで出力する
    /// </summary>
    /// <param name="ph">出力するヘッダ</param>
    /// <param name="bw">出力先</param>
    public static void ConvertToByteData(NcProtocolHeader ph, BinaryWriter bw)
    {
        MethodBase method = MethodBase.GetCurrentMethod();

        // Bytes 0 to 7 hold the signature's high byte, the version, kind, format, header type,
        // proxy flag and fragment flag, then the signature's second byte.
        byte c = 0;
        c = (byte)(ph.signature >> 24);
        bw.Write(c);
        bw.Write(   ph.Version                                        );
        bw.Write((byte)( ph.ptclKind                                  ));
        bw.Write((byte)( ph.ptclFormat                                ));
        bw.Write(   ph.headerType                                     );
        bw.Write(   ph.proxyFlag                                      );
        bw.Write(   ph.fragmentFlag                                   );
        c = (byte)(ph.signature >> 16 & 0xFF);
        bw.Write(c);

        // Each multi-byte field goes through NumberUtil's little-to-big-endian helper before
        // BinaryWriter writes it. The readers apply the opposite helper, so the two calls must
        // stay paired field by field.
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.dataSize                           ));
        // Offsets 16 to 47 hold eight 32-bit fields: process, order, the first certification
        // value, status, fragment number and total, a zero int at 40, then the second
        // certification value.
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.processCode                        ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.orderCode                          ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.certificationCord                  ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.statusCode                         ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.fragmentNo                         ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.fragmentTotalCount                 ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(0                                     ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.certificationCord1                 ));
        // The request number fills offsets 48 to 55. The signature's third byte at 56 leaves the
        // third certification value unaligned at 57 to 60.
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.requestNo                          ));
        c = (byte)(ph.signature >> 8 & 0xFF);
        bw.Write(c);
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.certificationCord2                 ));
        // The signature's low byte sits at offset 61, and two zero bytes pad the block to offset
        // 64.
        c = (byte)(ph.signature & 0xFF);
        bw.Write(c);

        bw.Write((byte)0);
        bw.Write((byte)0);

        // Offsets 64 to 95 hold the client-send, server-receive, server-send and client-receive
        // times. The readers take them in this same order.
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.clientSendTime                     ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.serverReceiveTime                  ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.serverSendTime                     ));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.clientReceiveTime                  ));
        // A zero long fills offsets 96 to 103, and SessionID follows at 104 to 111.
        bw.Write((long)0);
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.SessionID                          ));
        // MaxConFlag sits at 112, LCID at 113 to 116, and three zero bytes pad to 120. The final
        // zero long ends the block at exactly 128 bytes, which is HEADER_SIZE. Any new field must
        // take space from this padding, or the size and both readers must change with it.
        bw.Write(ph.MaxConFlag);
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(ph.LCID));
        for (int i = 0; i < 3; i++) {
            bw.Write((byte)0);
        }
        bw.Write((long)0);
    }

    /// <summary>
    /// protocolHeaderの値を返す
    /// </summary>
    /// <returns>デリシアライズ成功時にTrue</returns>
    internal bool MappingFromSelfByteData()
    {
        MethodBase method = null;

        NcUtilLogger.Trace(method, "MappingFromSelfByteData start");

        // Clears the instance first, which also restores the signature used in the comparison
        // below. The fields are overwritten from the buffer even when the check later fails.
        Reset();

        // Parses the instance's own byteData. That buffer must already hold the received header
        // bytes, or the method only re-reads whatever ToBytes last wrote.
        using (MemoryStream memStream = new MemoryStream(this.byteData))
        using (BinaryReader  binReader = new BinaryReader(memStream))
        {
            int signWk = 0;
            // Shifts each scattered signature byte back to its position and ORs it in. For
            // example, the bytes at offsets 0, 7, 56 and 61 become bits 24–31, 16–23, 8–15 and
            // 0–7.
            signWk = binReader.ReadByte() << 24;
            this.Version = binReader.ReadByte();
            ptclKind = (ProtocolKind)binReader.ReadByte();
            ptclFormat = (ProtocolFormat)binReader.ReadByte();
            headerType = binReader.ReadByte();
            proxyFlag = binReader.ReadByte();
            fragmentFlag = binReader.ReadByte();
            signWk |= binReader.ReadByte() << 16;
            dataSize = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt64());
            this.ProcessCode = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            this.orderCode = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            this.certificationCord = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            this.statusCode = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            this.fragmentNo = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            this.fragmentTotalCount = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32()); // 未使用
            this.certificationCord1 = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            this.requestNo = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt64());
            signWk |= binReader.ReadByte() << 8;
            this.certificationCord2 = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            signWk |= binReader.ReadByte();
            binReader.ReadByte();
            binReader.ReadByte();
            this.clientSendTime = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt64());
            this.serverReceiveTime = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt64());
            this.serverSendTime = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt64());
            this.clientReceiveTime = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt64());
            binReader.ReadInt64(); // 未使用 
            this.SessionID = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt64());
            this.MaxConFlag = binReader.ReadByte();
            this.LCID = NumberUtil.ConvertFromBigEndianToLittleEndian(binReader.ReadInt32());
            for (int i = 0; i < 3; i++) {
                binReader.ReadByte();
            }
            binReader.ReadInt64();

            // The signature field itself is never read from the data. It keeps its Reset value, so
            // this comparison checks the wire bytes against the expected constant.
            if (this.signature != signWk) {
                NcLogger.Error(method, "***** Not Protocol Signature {0}!={1} !! *****", this.signature, signWk);
                NcUtilLogger.Trace(method, "MappingFromSelfByteData fail");
                this.Describe();
                return false;
            } else {
                NcUtilLogger.Trace(method, "MappingFromSelfByteData success");
                return true;
            }
        }
    }

    /// <summary>
    /// バイナリデータをヘッダオブジェクトに変換
    /// </summary>
    /// <remarks>
    /// バイナリデータの先頭に格納されたhader情報を取り出す
    /// </remarks>
    /// <param name="ptclDataBytes">バイナリ変換するバイト配列のデータ</param>
    /// <returns>ヘッダオブジェクト</returns>
    public static NcProtocolHeader ConvertFromByteData(byte[] ptclDataBytes)
    {
        // Only the first 128 bytes are read, and any payload after them is ignored. A shorter
        // array makes BinaryReader throw EndOfStreamException.
        MemoryStream ms = new MemoryStream(ptclDataBytes);
        BinaryReader  r  = new BinaryReader(ms);

        NcProtocolHeader ph = ConvertFromByteData(r);

        r.Close();

        return ph;
    }

    /// <summary>
    /// バイナリデータをヘッダオブジェクトに変換
    /// </summary>
    /// <remarks>
    /// バイナリデータの先頭に格納されたhader情報を取り出す
    /// </remarks>
    /// <param name="br">バイナリ</param>
    /// <returns>ヘッダオブジェクト</returns>
    private static NcProtocolHeader ConvertFromByteData(BinaryReader br)
    {
        MethodBase method = MethodBase.GetCurrentMethod();

        // A fresh instance supplies the expected signature through its constructor's Reset. The
        // fields below are then filled in the same order ConvertToByteData wrote them.
        NcProtocolHeader ph = new NcProtocolHeader();

        int signWk = 0;

        signWk = br.ReadByte() << 24;
        ph.Version = br.ReadByte();
        ph.ptclKind = (ProtocolKind)br.ReadByte();
        ph.ptclFormat = (ProtocolFormat)br.ReadByte();
        ph.headerType = br.ReadByte();
        ph.proxyFlag = br.ReadByte();
        ph.fragmentFlag = br.ReadByte();
        signWk |= br.ReadByte() << 16;
        ph.dataSize = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
        ph.ProcessCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        ph.orderCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        ph.certificationCord = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        ph.statusCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        ph.fragmentNo = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        ph.fragmentTotalCount = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32()); // 未使用
        ph.certificationCord1 = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        ph.requestNo = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
        signWk |= br.ReadByte() << 8;
        ph.certificationCord2 = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        signWk |= br.ReadByte();
        br.ReadByte();
        br.ReadByte();
        ph.clientSendTime = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
        ph.serverReceiveTime = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
        ph.serverSendTime = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
        ph.clientReceiveTime = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
        br.ReadInt64();
        ph.SessionID = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt64());
        ph.MaxConFlag = br.ReadByte();
        ph.LCID = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        for (int i = 0; i < 3; i++) {
            br.ReadByte();
        }
        br.ReadInt64();

        // A mismatch returns null rather than throwing, so every caller must check for null before
        // using the header.
        if (ph.signature != signWk) {
            NcLogger.Error(method, "***** Not Protocol Signature {0}!={1} !! *****", ph.signature, signWk);
            ph.Describe();
            return null;
        }

        return ph;
    }

    /////////////////////////////////////////////////////////////////////////
    //
    // 内部処理用
    //
    /////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 通信状態を交換するプロトコルヘッダを生成
    /// </summary>
    /// <param name="reqno">要求番号</param>
    /// <param name="prcode">プロセスコード</param>
    internal static NcProtocolHeader CreateXXX(long reqno, BaseProcessCode prcode, BaseOrderCode order, int sc, long dataLength)
    {
        // Builds a new state-exchange header from enum codes. Unlike Create(long, int, int, int),
        // it keeps a caller-given data length instead of forcing zero.
        return new NcProtocolHeader() {
            requestNo = reqno,
            Kind = ProtocolKind.TransState,
            ProcessCode = (int)prcode,
            OrderCode = (int)order,
            statusCode = sc,
            DataSize = dataLength,
        };
    }

    /// <summary>
    /// リクエスト送信のためのプロトコルヘッダを生成
    /// </summary>
    /// <param name="request">要求情報</param>
    /// <param name="requestDataLength">シリアライズされた要求データのサイズ</param>
    public static NcProtocolHeader Create(NcRequest request, int requestDataLength)
    {
        // The header's codes come from the request, so the receiver can read them before it
        // deserializes the payload. Every other field keeps its Reset default.
        return new NcProtocolHeader() {
            Kind = ProtocolKind.RequestData,
            DataSize = requestDataLength,
            ProcessCode = request.ProcessCode,
            OrderCode = request.OrderCode,
        };
    }

    /// <summary>
    /// リクエスト送信のためのプロトコルヘッダを生成
    /// </summary>
    /// <param name="request">要求情報</param>
    /// <param name="requestDataLength">シリアライズされた要求データのサイズ</param>
    /// <param name="ph">対応する要求のプロトコルヘッダ</param>
    public static NcProtocolHeader Create(NcRequest request, int requestDataLength, NcProtocolHeader ph)
    {
        // Changes and returns the caller's own instance rather than a copy. Request number,
        // timestamps and session stay as they were, and a null ph throws NullReferenceException.
        ph.Kind = ProtocolKind.RequestData;
        ph.DataSize = requestDataLength;
        ph.ProcessCode = request.ProcessCode;
        ph.OrderCode = request.OrderCode;
        return ph;
    }

    /// <summary>
    /// レスポンス送付のためのプロトコルヘッダを生成
    /// </summary>
    /// <param name="response">結果情報</param>
    /// <param name="responseDataLength">シリアライズされた結果データのサイズ</param>
    /// <param name="reqHeader">対応する要求のプロトコルヘッダ</param>
    /// <returns></returns>
    public static NcProtocolHeader Create(NcResponse response, long responseDataLength, NcProtocolHeader reqHeader)
    {
        // With a null reqHeader the reply is a fresh header with request number 0 and no session.
        // Otherwise it takes the request's number, timestamps and SessionID.
        NcProtocolHeader ph = new NcProtocolHeader();

        if (reqHeader != null) ph.Reset(reqHeader);

        ph.Kind = ProtocolKind.ResultData;
        ph.DataSize = responseDataLength;
        // The process code is fixed at 1 for every result header, whatever the request's code was.
        ph.ProcessCode = 1;
        if (reqHeader != null) ph.SessionID = reqHeader.SessionID;

        return ph;
    }

    /// <summary>
    /// 通信状態を交換するプロトコルヘッダを生成
    /// </summary>
    /// <param name="reqno">要求番号</param>
    /// <param name="prcode">プロセスコード</param>
    internal static NcProtocolHeader Create(long reqno, int prcode, int order, int sc, NcProtocolHeader ph)
    {
        // Turns an existing header into a state-exchange header with no payload. Fields other than
        // those assigned here, such as timestamps and session, are kept.
        ph.requestNo = reqno;
        ph.Kind = ProtocolKind.TransState;
        ph.DataSize = 0;
        ph.ProcessCode = prcode;
        ph.OrderCode = order;
        ph.statusCode = sc;

        return ph;
    }
    /// <summary>
    /// 通信状態を交換するプロトコルヘッダを生成
    /// </summary>
    /// <param name="reqno">要求番号</param>
    /// <param name="prcode">プロセスコード</param>
    internal static NcProtocolHeader Create(long reqno, int prcode, int order, int sc)
    {
        // Same settings as the overload above, but on a new instance, so timestamps and session
        // start from their Reset defaults.
        return new NcProtocolHeader() {
            requestNo = reqno,
            Kind = ProtocolKind.TransState,
            DataSize = 0,
            ProcessCode = prcode,
            OrderCode = order,
            statusCode = sc,
        };
    }
}
}
