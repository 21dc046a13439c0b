using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 接続フロー用のツールで使用するini情報を管理するロジッククラスのインターフェイス定義
    /// </summary>
    public interface IBzAgIniConfigLogic
    {
        /// <summary>
        /// iniファイルの更新処理
        /// </summary>
        /// <param name="configMode">更新目的を表す定数</param>
        /// <param name="token">認証キー</param>
        /// <param name="isAssetIdNoUse">アセットIDを利用しないモードか</param>
        /// <param name="assetId">
        /// アセットID
        /// ※アセットIDを利用しないモード(isAssetIdNoUse=true)の場合は無視される
        /// </param>
        BzResponse UpdMc(int configMode, string token, bool isAssetIdNoUse, string assetId);
    }
}
