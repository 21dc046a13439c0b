using System;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace Melvato.Net
{
    /// <summary>
    /// 通信データ（応答のパケット・データ部）の圧縮・伸長。
    /// 圧縮結果は ｛圧縮後の長さ（4バイト）｝｛元の長さ（4バイト）｝｛Deflate データ｝ で、
    /// 長さはネットワーク・バイトオーダー。伸長側はこの長さだけをストリームから読む。
    /// </summary>
    internal static class NcTransferCompress
    {
        /// <summary>
        /// 圧縮する
        /// </summary>
        /// <param name="data">元のデータ</param>
        /// <returns>長さ情報付きの圧縮データ</returns>
        public static byte[] Compress(byte[] data)
        {
            byte[] deflated;
            using (MemoryStream ms = new MemoryStream())
            {
                using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress, true))
                {
                    ds.Write(data, 0, data.Length);
                }
                deflated = ms.ToArray();
            }

            byte[] result = new byte[8 + deflated.Length];
            using (BinaryWriter bw = new BinaryWriter(new MemoryStream(result)))
            {
                bw.Write(IPAddress.HostToNetworkOrder(deflated.Length));
                bw.Write(IPAddress.HostToNetworkOrder(data.Length));
                bw.Write(deflated);
            }
            return result;
        }

        /// <summary>
        /// ストリームの現在位置から圧縮データを読み、伸長する
        /// </summary>
        /// <param name="br">圧縮データの先頭に位置しているリーダ</param>
        /// <returns>元のデータ</returns>
        public static byte[] Decompress(BinaryReader br)
        {
            int deflatedLength = IPAddress.NetworkToHostOrder(br.ReadInt32());
            int originalLength = IPAddress.NetworkToHostOrder(br.ReadInt32());
            if (deflatedLength < 0 || originalLength < 0)
            {
                throw new NcNetDataException(string.Format("Invalid compressed data length: {0}, {1}", deflatedLength, originalLength));
            }
            byte[] deflated = br.ReadBytes(deflatedLength);
            if (deflated.Length != deflatedLength)
            {
                throw new EndOfStreamException();
            }

            byte[] result = new byte[originalLength];
            using (DeflateStream ds = new DeflateStream(new MemoryStream(deflated), CompressionMode.Decompress))
            {
                int offset = 0;
                while (offset < originalLength)
                {
                    int n = ds.Read(result, offset, originalLength - offset);
                    if (n <= 0)
                    {
                        throw new EndOfStreamException();
                    }
                    offset += n;
                }
            }
            return result;
        }
    }
}
