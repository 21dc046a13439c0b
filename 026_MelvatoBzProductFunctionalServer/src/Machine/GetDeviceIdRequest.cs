using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--デバイスID取得リクエスト（GET_DEVICEID）
    //-------------------------------------------------------------------------
    public class GetDeviceIdRequest
    {
        /// <summary>
        /// デバイスID取得条件タイプ（サーバへは数値で送信される）
        /// </summary>
        public enum SERACH_CONDITION
        {
            /// <summary>
            /// 資産番号指定
            /// </summary>
            ASSETID = 100,
        }

        /// <summary>	取得条件 </summary>
        public SERACH_CONDITION Condition { get; set; }

        /// <summary>	資産番号 </summary>
        [RequestXml("asset_id")]
        public List<string> AssetIdList { get; set; }
    }
}
