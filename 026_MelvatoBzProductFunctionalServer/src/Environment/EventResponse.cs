using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{

    //---EventResponse.cs
    //-------------------------------------------------------------------------
    //--イベント情報用
    //-------------------------------------------------------------------------
    /// <summary>
    /// イベント情報レスポンスデータ
    /// </summary>
    public class EventResponse
    {
        /// <summary>
        /// イベント(処理)時刻
        /// </summary>
        public DateTime EventDate { get; set; }

        /// <summary>
        /// イベント番号
        /// </summary>
        public long EventNo { get; set; }


        /// <summary>
        /// イベント名
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// イベント情報
        /// </summary>
        public string EventInfo { get; set; }

        /// <summary>
        /// イベント種類
        /// </summary>
        public string EventType { get; set; }

    }
}
