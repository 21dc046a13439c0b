using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// ロギングとロギングオプション定義のみを持ったコンソールアプリケーションの基底クラス
    /// </summary>
    public abstract class BzAppToolProgram : NbAppProgram
    {
    }
}
