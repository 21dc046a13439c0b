using Melvato.BzProduct.Functional.ServerInterface.Group;

namespace Melvato.BzProduct.Functional.ServerInterface.Console
{
    /// <summary>
    /// 管理コンソールが必要とするデータの共通箱
    /// </summary>
    public interface IConsoleShareData
    {
        /// <summary>
        /// コンソール用グループ取得
        /// </summary>
        IGroupCache Group { get; }

        /// <summary>
        /// ユーザトークン
        /// </summary>
        string UserToken { get; }
    }
}
