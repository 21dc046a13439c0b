using System;
using Melvato.Common;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// プロダクトで扱う通知イベントの情報を表すクラスです。
    /// </summary>
    [Serializable]
    public class BzNoticeEvent : NeNoticeEvent
    {
        /// <summary>プロダクトで扱う通知イベントを抽出するのに使用するシングルトン</summary>
        public static BzNoticeEvent Handle = new BzNoticeEvent();

        /// <summary>言語依存でないイベントの名称を返します。</summary>
        /// <returns>イベント名</returns>
        protected override string GetEventName()
        {
            // 直に文字列を書かず、メッセージリソースに置いています。
            return NcMessage.GetMessage("BZP-6008");
        }
    }
}
