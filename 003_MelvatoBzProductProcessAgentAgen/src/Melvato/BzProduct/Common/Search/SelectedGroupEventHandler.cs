using System;

using Melvato.BzProduct.Functional.ServerInterface.Group;

namespace Melvato.BzProduct.Common.Search
{
    /// <summary>
    /// グループ選択時のイベントハンドラ
    /// </summary>
    /// <param name="sender">送信元</param>
    /// <param name="e">イベント</param>
    /// <param name="grpdt">選択されたグループ</param>
    /// <param name="isSubordinate">検索カテゴリの配下のグループが選択された場合 true</param>
    public delegate void SelectedGroupEventHandler(object sender, EventArgs e, GroupResponseData grpdt, bool isSubordinate);
}
