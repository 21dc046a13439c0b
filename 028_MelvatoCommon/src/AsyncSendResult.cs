using System;

namespace Melvato.Common
{
    /// <summary>
    /// 非同期メール送信時に戻り値を取得するためのクラス
    /// </summary>
    public class AsyncSendResult
    {
        /// <summary>
        /// スレッドの開始時間
        /// </summary>
        private DateTime startTime;


        /// <summary>
        /// スレッドの開始時間を公開するプロパティ
        /// </summary>
        public DateTime StartTime
        {
            // Plain holder with no validation. The value is DateTime.MinValue until it is set.
            get { return startTime; }
            set { startTime = value; }
        }
    }
}
