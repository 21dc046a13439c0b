using System;
using System.IO;

namespace Melvato.Net
{
    /// <summary>
    /// 受信データをメモリに貯めるための再利用可能な書き込み先。
    /// Reset で内容を空にして同じ領域を使い続け、領域が上限を超えて大きくなっていた場合だけ初期サイズで作り直す。
    /// Close では領域を解放しない（受信のたびに Close されても次の受信で使えるようにするため）。解放は Dispose で行う。
    /// </summary>
    internal class ReusableMemoryBuffer : BinaryWriter
    {
        /// <summary>使い続ける領域の上限（これより大きくなった領域は Reset で作り直す）</summary>
        private readonly int limitSize;

        /// <summary>初期サイズ</summary>
        private readonly int initialSize;

        private MemoryStream stream;

        /// <summary>
        /// 書き込み先を作成する
        /// </summary>
        /// <param name="limit">使い続ける領域の上限（バイト）</param>
        /// <param name="bufferSize">初期サイズ（バイト）</param>
        public ReusableMemoryBuffer(int limit, int bufferSize)
            : base(new MemoryStream(Math.Max(bufferSize, 0)))
        {
            initialSize = Math.Max(bufferSize, 0);
            limitSize = Math.Max(limit, initialSize);
            stream = (MemoryStream)OutStream;
        }

        /// <summary>
        /// 内容を空にする
        /// </summary>
        public void Reset()
        {
            Flush();
            if (stream.Capacity > limitSize)
            {
                stream.Dispose();
                stream = new MemoryStream(initialSize);
                OutStream = stream;
            }
            else
            {
                stream.SetLength(0);
            }
        }

        /// <summary>
        /// 書き込まれたデータを返す
        /// </summary>
        public byte[] GetStoredData()
        {
            Flush();
            return stream.ToArray();
        }

        /// <summary>
        /// 領域は解放せずに書き込みを確定する
        /// </summary>
        public override void Close()
        {
            Flush();
        }
    }
}
