/*
 * Snapshots the working set of the current process when the object is constructed and returns that
 * snapshot on request.
 */
using System.Diagnostics;

namespace Melvato.Common
{
    ///<summary>
    /// インストールされた環境のシステム情報を扱うクラスです。
    ///</summary>
    public class NcRuntimeInfo : NcObject
    {
        #region フィールド変数

        private Process currentProcess;
        private ProcessWorkingSetInfo startPwinfo;
        #endregion

        #region 生成メソッド群

        #region コンストラクタとファクトリメソッド群

        internal NcRuntimeInfo(NcComponent ncc)
        {
            currentProcess = Process.GetCurrentProcess();
            // Taken once here, so "startup" means the moment this object was built, and later
            // calls never refresh the value.
            this.startPwinfo = new ProcessWorkingSetInfo(currentProcess);
        }

        #endregion

        #endregion

        #region メソッド群

        /// <summary>
        /// プロセスの起動時点の物理メモリとコミットサイズを取得します
        /// </summary>
        /// <returns>プロセスの物理メモリとコミットサイズを含む構造体</returns>
        public ProcessWorkingSetInfo GetProcessWorkingSetInfoOfStartup()
        {
            return this.startPwinfo;
        }

        #endregion
    }

}
