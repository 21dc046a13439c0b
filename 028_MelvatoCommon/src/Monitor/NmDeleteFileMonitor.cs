/*
 * On each pass, asks NcManager how many files are reserved for deletion and runs the reserved-list
 * deletion only when that count is nonzero.
 */
using System.Reflection;

namespace Melvato.Common.Monitor
{
    /// <summary>
    /// 再起動後削除予約ファイル監視クラス
    /// </summary>
    public class NmDeleteFileMonitor : NcAbstractMonitor
    {
        /// <summary>
        /// 監視処理
        /// </summary>
        public override void Monitoring()
        {
            var mi = MethodBase.GetCurrentMethod();

            // 再起動後削除が予約されているファイル数
            uint deleteFileCount = NcManager.GetCountOfReservedDeletionFile();
            // The count is unsigned, so this test is true only for zero.
            if (deleteFileCount <= 0)
            {
                return;
            }

            // 再起動後削除が予約されているファイルを削除する
            NcManager.RunDeleteFileOfReservedList();
        }
    }
}
