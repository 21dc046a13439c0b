/*
 * Declares the numeric process state codes and a holder that pairs a process name with its current
 * state; the holder is not marked serializable.
 */
using Melvato.Common;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// プロセス状態の値の型です。
    /// </summary>
    public enum ProcessState
    {
        /// <summary>実行中でも終了済みでもない状態</summary>
        NONE = -1,
        /// <summary>実行中</summary>
        RUNNING = 0,
        /// <summary>リクエストに対して処理が正常に終了</summary>
        NORMAL_END = 10,
        /// <summary>処理が異常終了</summary>
        ABNORMAL_END = 40,
        /// <summary>処理がタイムアウトしたため強制終了した</summary>
        FORCE_END = 49,
    }

    /// <summary>
    /// プロセス状態の値を保持するクラスです。
    /// プロセス名と、それに対応するプロセス状態を保持します。
    /// この情報(プロセス名、プロセス状態)は一時保存的な扱いであるためシリアライズを
    /// サポートしておりません。
    /// </summary>
    public class BzProcessState
    {
        /// <summary>プロセス状態である ProcessState</summary>
        public ProcessState ProcessState { get; set; }
        /// <summary>プロセス状態に対応するプロセス名</summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// コンストラクタで<code>ProcessState</code>プロパティを<code>RUNNING</code>で初期化します。
        /// </summary>
        /// <param name="processName">プロセス名</param>
        public BzProcessState(string processName)
        {
            // A new holder starts as RUNNING rather than NONE, so it reads as in progress until a
            // caller assigns NORMAL_END, ABNORMAL_END or FORCE_END.
            ProcessState = ProcessState.RUNNING;
            ProcessName = processName;
        }

    }
}
