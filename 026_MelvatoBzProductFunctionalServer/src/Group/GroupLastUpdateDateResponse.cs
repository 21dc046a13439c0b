using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// グループ最終更新日時（GET_LAST_UPDATE_DATE）のレスポンス
    /// </summary>
    public class GroupLastUpdateDateResponse
    {
        /// <summary>最終更新日時</summary>
        public DateTime LastUpdateDate { get; set; }
    }
}
