using System;
using System.Diagnostics;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>
    /// 転送速度計測結果。StartMeasurement で計測を始め（送受信データ長を0に戻す）、
    /// 送受信のたびにデータ長が加算され、StopMeasurement で経過時間と対象の処理が記録される。
    /// </summary>
    public class TransmissionRateResultInformation : NcObject
    {
        private readonly Stopwatch stopwatch = new Stopwatch();

        /// <summary>送信データ長（バイト）</summary>
        public long SendDataLength { get; set; }

        /// <summary>受信データ長（バイト）</summary>
        public long RecvDataLength { get; set; }

        /// <summary>計測開始時刻</summary>
        public DateTime StartTime { get; private set; }

        /// <summary>計測した経過時間（ミリ秒）</summary>
        public long ElapsedMilliseconds { get; private set; }

        /// <summary>計測した処理の処理コード</summary>
        public int ProcessCode { get; private set; }

        /// <summary>計測した処理の命令コード</summary>
        public int OrderCode { get; private set; }

        /// <summary>
        /// 計測を開始する
        /// </summary>
        public void StartMeasurement()
        {
            SendDataLength = 0;
            RecvDataLength = 0;
            ElapsedMilliseconds = 0;
            StartTime = DateTime.Now;
            stopwatch.Reset();
            stopwatch.Start();
        }

        /// <summary>
        /// 計測を終了する
        /// </summary>
        /// <param name="request">計測した処理依頼</param>
        public void StopMeasurement(NcRequest request)
        {
            stopwatch.Stop();
            ElapsedMilliseconds = stopwatch.ElapsedMilliseconds;
            if (request != null)
            {
                ProcessCode = request.ProcessCode;
                OrderCode = request.OrderCode;
            }
        }
    }
}
