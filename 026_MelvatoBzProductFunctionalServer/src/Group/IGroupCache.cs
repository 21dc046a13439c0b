using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// グループ管理コンポーネント
    /// </summary>
    public interface IGroupCache
    {
        /// <summary>
        /// グループカテゴリ一覧を返す
        /// ※セカンダリグループ設定ありの場合、配布カテゴリはNULL
        /// グループカテゴリ名 : グループ一覧
        /// </summary>
        List<GroupResponseData> GroupCategorys { get; }

        /// <summary>
        /// ツリー生成値を取得する
        /// </summary>
        /// <param name="gpcid">グループカテゴリID</param>
        /// <returns></returns>
        IGroupTreeSet GetGroupTree(long gpcid);
    }

    /// <summary>
    /// ツリー生成クラス
    /// UI側がパースすることになるクラス
    /// </summary>
    public interface IGroupTreeSet
    {
        /// <summary>
        /// 表示用一次元グループ一覧
        /// </summary>
        List<GroupResponseData> GroupList { get; }
    }
}
