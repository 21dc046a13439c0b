using System.Collections.Generic;

namespace Melvato.Net
{
    /// <summary>
    /// 接続クライアント情報コレクションを表すクラス
    /// </summary>
    public class NcConnectedPartnerInfoList : NcBaseDataList<NcConnectedPartnerInfo>
    {
        /// <summary>
        /// データモデル名
        /// </summary>
        protected override string GetDataModelName()
        {
            // This string is the model name that the base list reports for this collection.
            return "NcConnectedPartnerInfoList";
        }

        /// <summary>
        /// 接続クライアント情報コレクションを新しく作成する
        /// </summary>
        public NcConnectedPartnerInfoList()
            : base()
        {
        }

        /// <summary>
        /// 指定された IEnumerable から接続クライアント情報コレクションを新しく作成する
        /// </summary>
        /// <param name="values">要素を含む IEnumerable</param>
        public NcConnectedPartnerInfoList(IEnumerable<NcConnectedPartnerInfo> values)
            : base(values)
        {
        }
    }
}
