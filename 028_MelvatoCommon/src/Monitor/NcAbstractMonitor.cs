using Melvato.Util;
using System.Threading;

namespace Melvato.Common.Monitor
{
    /// <summary>
    /// 監視クラスの親
    /// </summary>
    public abstract class NcAbstractMonitor : NcObject
    {
        /// <summary>
        /// 監視クラスが発行するイベントの発生源
        /// </summary>
        protected const string Ev_SOURCE_FUNCTION = "Monitor";

        /// <summary>
        /// 監視処理の実行メソッド
        /// (マネージャから呼び出される)
        /// </summary>
        public abstract void Monitoring();

        /// <summary>
        /// 資源の廃棄処理
        /// </summary>
        public virtual void Dispose()
        {

        }

        /// <summary>
        /// 実行処理のインターバルを取得する
        /// msec
        /// </summary>
        /// <returns>インターバル(msec)</returns>
        protected int GetCurrentInterval()
        {
            // This is the shared period of the monitor manager, not a per-monitor value.
            return NcMonitorManager.GetIntervalTime();
        }
    }
}
