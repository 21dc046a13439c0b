/*
 * Holds a process code, an order code and an optional NcBaseData payload, and converts them to and
 * from bytes. The byte form starts with two marker bytes and the two codes as 32-bit values passed
 * through NumberUtil's endian helpers. One more marker byte follows: '?' means no payload, and '$'
 * means NcBaseData writes its own bytes after it. Deserialization can skip leading bytes first. On
 * bad markers or failed reads it logs and throws NcNetworkProtocolException with a message key.
 * NcProtocolHeader.Create copies ProcessCode and OrderCode from a request into its header.
 */
namespace Melvato.Net
{
using System;
using System.IO;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;

/// <summary>
/// 要求メッセージクラス
/// </summary>
/// <remarks>
/// フレームワークの機能を呼び出すための要求情報の送受信に使用される。
/// </remarks>
public class NcRequest : NcObject
{
    /// <summary>プロセスコード</summary>
    private int processCode;
    /// <summary>オーダコード</summary>
    private int orderCode;
    /// <summary>入力データ</summary>
    private NcBaseData nbData;

    /// <summary>
    /// 要求メッセージクラスの参照を生成しない
    /// </summary>
    private NcRequest()
    {
    }

    /// <summary>
    /// コンストラクタ<br/>
    /// プロセスコード・オーダコードを使って要求メッセージを構築する
    /// </summary>
    /// <param name="npcode">プロセスコード</param>
    /// <param name="order">オーダコード</param>
    internal NcRequest(BaseProcessCode npcode, int order)
    {
        this.processCode = (int)npcode;
        this.orderCode = order;
        this.nbData = null;
    }

    /// <summary>
    /// プロセスコードを使って要求メッセージを構築する
    /// </summary>
    /// <param name="npcode">プロセスコード</param>
    /// <param name="order">オーダーコード</param>
    internal NcRequest(BaseProcessCode npcode, BaseOrderCode order)
    {
        this.processCode = (int)npcode;
        this.orderCode = (int)order;
        this.nbData = null;
    }

    /// <summary>
    /// 要求メッセージクラスのコンストラクタ<br/>
    /// プロセスコード・オーダコードを使って要求メッセージを構築する
    /// </summary>
    /// <param name="npcode">プロセスコード</param>
    /// <param name="order">オーダコード</param>
    /// <param name="nbdt">入力データ</param>
    internal NcRequest(BaseProcessCode npcode, BaseOrderCode order, NcBaseData nbdt)
    {
        this.processCode = (int)npcode;
        this.orderCode = (int)order;
        this.nbData = nbdt;
    }

    /// <summary>
    /// 要求メッセージクラスのコンストラクタ<br/>
    /// プロセスコード・オーダコードを使って要求メッセージを構築する
    /// </summary>
    /// <param name="npcode">プロセスコード</param>
    /// <param name="order">オーダコード</param>
    /// <param name="nbdt">入力データ</param>
    internal NcRequest(BaseProcessCode npcode, int order, NcBaseData nbdt)
    {
        this.processCode = (int)npcode;
        this.orderCode = order;
        this.nbData = nbdt;
    }

    /// <summary>
    /// 要求メッセージクラスのコンストラクタ<br/>
    /// プロセスコード・オーダコードを使って要求メッセージを構築する
    /// </summary>
    /// <param name="prcode">プロセスコード</param>
    /// <param name="order">オーダコード</param>
    /// <param name="nbdt">入力データ</param>
    public NcRequest(int prcode, int order, NcBaseData nbdt)
    {
        // The only public constructor. It takes raw integer codes, while the internal overloads
        // cast enum codes to int.
        this.processCode = prcode;
        this.orderCode = order;
        this.nbData = nbdt;
    }
    
    /// <summary>
    /// プロセスコードを返す
    /// </summary>
    public int ProcessCode
    {
        get { return this.processCode; }
    }
    
    /// <summary>
    /// オーダコードを返す
    /// </summary>
    public int OrderCode
    {
        get { return this.orderCode; }
    }
    
    /// <summary>
    /// 入力データがセットされてるかどうか
    /// </summary>
    /// <returns>入力データがセットされていればTrueを返す
    /// </returns>
    public bool HasData()
    {
        return (this.nbData != null);
    }
    
    /// <summary>
    /// データを返す
    /// </summary>
    public NcBaseData GetData()
    {
        return this.nbData;
    }

    /// <summary>シリアライズされたデータの初期サイズ</summary>
    private int GetSerializeDataLength()
    {
        // Used only as a starting capacity. The MemoryStream grows as bytes are written, so this
        // value does not limit the output size.
        return 4;
    }

    /// <summary>通信データクラスのシリアライズを実行する</summary>
    internal byte[] Serialization()
    {
        // Adds the payload's own size estimate, when there is one, to reduce buffer growth while
        // writing.
        MemoryStream stream = new MemoryStream(GetSerializeDataLength()
                                              + (nbData == null ? 0 : nbData.GetGuessDataLength()));
        BinaryWriter bw = new BinaryWriter(stream);

        // Deserialization rejects any input that does not start with these two bytes.
        bw.Write((byte)'R');
        bw.Write((byte)'`');

        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(processCode));
        bw.Write(NumberUtil.ConvertFromLittleEndianToBigEndian(orderCode));

        // The marker tells the reader whether a payload follows. For example, a request without
        // data serializes to 11 bytes: 2 markers, 4 + 4 for the codes, and '?'.
        if (this.nbData == null) {
            bw.Write((byte)'?');
        } else {
            bw.Write((byte)'$');
            this.nbData.Serialization(stream, bw);
        }

        // Flush pushes any buffered bytes into the stream before ToArray. ToArray returns a copy
        // of the written length only, so the result stays valid after Close.
        bw.Flush();
        byte[] ret = stream.ToArray();
        bw.Close();
        return ret;
    }
    
    /// <summary>
    /// 送られてきたデータをNcRequestで復元する<br/>
    /// 
    /// </summary>
    /// <param name="byteArray">バイト配列で格納された要求メッセージ</param>
    /// <param name="offset">要求メッセージのoffset分を無視して処理をする</param>
    internal static NcRequest Deserialization(byte[] byteArray, int offset)
    {
        // ログ出力用 
        MethodBase method = MethodBase.GetCurrentMethod();

        // The private constructor leaves the codes at zero and nbData null, until the reads below
        // fill them.
        NcRequest ret = new NcRequest();

        MemoryStream stream = null;
        BinaryReader br = null;
        try {
            stream = new MemoryStream(byteArray);
            br = new BinaryReader(stream);
            // Skips a prefix so a caller can pass a larger buffer with the request starting
            // partway in. The reads that follow start after the skipped bytes.
            if (offset > 0)
                br.ReadBytes(offset);
        } catch (Exception e) {
            NcLogger.Error(method, "[NcNet] 通信処理：デリシアライズで致命的なエラーが発生：{0} {1}", StringUtil.GetClassName(e), e.Message);
            throw new NcNetworkProtocolException(NcMessage.GetMessage("NNW-1119"));
        }
        byte c1 = br.ReadByte();
        byte c2 = br.ReadByte();
        if (c1 != (byte)'R' || c2 != (byte)'`') {
            NcLogger.Error(method, "[NcNet] 通信処理：デリシアライズでプロトコルエラーが発生");
            throw new NcNetworkProtocolException(NcMessage.GetMessage("NNW-1108"));
        }

        ret.processCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());
        ret.orderCode = NumberUtil.ConvertFromBigEndianToLittleEndian(br.ReadInt32());

        // '$' hands the rest of the stream to NcBaseData, and '?' leaves nbData null. Any other
        // byte is rejected as a data restore error.
        byte c3 = br.ReadByte();
        if (c3 == (byte)'$') {
            try {
            ret.nbData = NcBaseData.DeserializationOfBaseData(stream, br);
            } catch (Exception e) {
                NcLogger.Error(method, "[NcNet] 通信処理：データのデリシアライズで致命的なエラーが発生：{0} {1}", StringUtil.GetClassName(e), e.Message);
                throw new NcNetworkProtocolException(NcMessage.GetMessage("NNW-1120"));
            }
        } else if (c3 != (byte)'?') {
            NcLogger.Error(method, "[NcNet] 通信処理：デリシアライズでデータ復元エラーが発生");
            throw new NcNetworkProtocolException(NcMessage.GetMessage("NNW-1106"));
        }

        br.Close();


        return ret;
    }

    /// <summary>通信データのプロトコルヘッダ情報</summary>
    internal NcProtocolHeader ProtocolHeader{ get; set;}
}
}
