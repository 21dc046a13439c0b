/*
 * Holds the settings for one log cleanup run: a folder, the file name patterns to process, and day
 * counts for compression and deletion. Validate is the gate that LogRotater checks before doing
 * any work.
 */
using System.IO;
using System.Linq;
using Melvato.Util.Date;
using Melvato.Util.Filter;

namespace Melvato.Common
{
    /// <summary>
    /// ログローテートの実行条件
    /// </summary>
    public class LogRotateBehavior
    {
        /// <summary>
        /// The defaults leave the behavior disabled with no folder, so Validate returns false until
        /// the caller fills it in.
        /// </summary>
        public LogRotateBehavior()
        {
            Enabled = false;
            Path = null;
            FileName = null;
            Stored = 0;
            Compressed = 0;
        }

        /// <summary>
        /// 動作条件を満たしているか確認
        /// </summary>
        /// <returns>動作条件を満たしていれば true</returns>
        public bool Validate()
        {
            try {
                // Only checks that the array is non-empty; individual entries may still be null or
                // empty, and Compress and Rotate skip those. Any exception from the check counts
                // as invalid.
                return Enabled && Directory.Exists(this.Path) && FileName != null && FileName.Length != 0;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// ログ機能が有効
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// ログファイルが設置されているフォルダ
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 処理対象ファイル
        /// </summary>
        public string[] FileName { get; set; }
        /// <summary>
        /// ログファイルを保管する期間（単位：日）
        /// </summary>
        public int Stored { get; set; }
        /// <summary>
        /// ログファイルを圧縮する期間（単位：日）
        /// </summary>
        public int Compressed { get; set; }

        public override string ToString()
        {
            // Null Path or FileName print as empty text; Execute strips the leading type name
            // before logging this.
            return string.Format(
                "{0} Enabled = {1} Path = {2} FileName= {3} Stored = {4} Compressed = {5}",
                this.GetType().Name,
                Enabled.ToString(),
                Path == null ? string.Empty : Path,
                FileName == null ? string.Empty : string.Join(",", FileName),
                Stored,
                Compressed);
        }
    }
}
