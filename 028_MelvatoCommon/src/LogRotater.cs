/*
 * Cleans up log files in one folder. Execute first gzips matching files older than the Compressed
 * day count, then deletes matching originals and .gz files older than the Stored day count. Both
 * steps build a composite FileFilter from the FileName patterns combined with a time filter, and
 * list only the top directory. Each step re-checks Validate, returns early when its day count is
 * below 1, and logs rather than rethrows any exception.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Melvato.Util.IO;
using Melvato.Util.Date;
using Melvato.Util.Filter;

namespace Melvato.Common
{
    /// <summary>
    /// 指定したフォルダ内にある指定したファイルに対して1)ローテート 2)圧縮 を実行する
    /// </summary>
    /// <remarks>
    /// 圧縮と同時にローテートも必要する場合があるため、どちらも実行できるようにしています。
    /// 圧縮を行った後にローテートをするルールにしています。（圧縮後にローテートすることで圧縮したファイルを削除できる）
    /// </remarks>
    public class LogRotater
    {
        /// <summary>
        /// Assigned only in the constructors, never null after construction.
        /// </summary>
        private LogRotateBehavior Behavior { get; set; }

        public LogRotater() :
            this(new LogRotateBehavior())
        {
        }

        public LogRotater(LogRotateBehavior behavior)
        {
            // A null argument becomes a disabled default, so Execute then does nothing.
            if (behavior == null) Behavior = new LogRotateBehavior();
            else Behavior = behavior;
        }

        public void Execute()
        {
            if (Behavior != null && Behavior.Validate())
            {
                NcLogger.Information(MethodInfo.GetCurrentMethod(), "ログファイルの削除処理を実行します。{0}", Behavior.ToString().Replace(Behavior.GetType().Name, ""));
                // Compression runs first so that .gz files created now, which carry the original
                // timestamps, can be deleted by Rotate in the same run.
                Compress();
                Rotate();
            }
        }

        private void Compress()
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            if (Behavior == null || !Behavior.Validate() || Behavior.Compressed < 1)
            {
                return;
            }

            try
            {
                /* 条件を作成 */
                FileFilter timeFilter = new FileTimeFilter(FileTimeComparison.Later, null, DateTime.Now.Add(-Behavior.Compressed, DateTimeField.DAY_OF_MONTH));
                // Built as (pattern1 AND time) OR (pattern2 AND time) …; each non-empty FileName
                // entry adds one branch.
                FileFilter filter = null;
                for (int i = 0; i < Behavior.FileName.Length; i++)
                {
                    if (string.IsNullOrEmpty(Behavior.FileName[i]))
                    {
                        continue;
                    }
                    if (filter == null)
                    {
                        filter = new FileNameFilter(Behavior.FileName[i]).And(timeFilter);
                    }
                    else
                    {
                        filter = filter.Or(new FileNameFilter(Behavior.FileName[i]).And(timeFilter));
                    }
                }

                /* ファイルの圧縮 */
                foreach (FileInfo f in new DirectoryInfo(Behavior.Path).GetFiles(filter, SearchOption.TopDirectoryOnly))
                {
                    // Skips files that are already compressed, in case a pattern such as "*.log*"
                    // also matches .gz output.
                    if (f.Exists == false || f.FullName.EndsWith(".gz", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Captured before the original is deleted so it can be copied to the .gz file.
                    DateTime lastWriteTime = f.LastWriteTime;
                    string gzFile = f.FullName + ".gz";
                    byte[] gzData;

                    /* 圧縮対象ファイルの読み込みと圧縮ファイルの作成 */
                    using (FileStream fs = new FileStream(f.FullName, FileMode.Open, FileAccess.Read))
                    {
                        // The whole file is loaded into memory before compressing, so the array
                        // size follows the file length.
                        gzData = new byte[fs.Length];
                        fs.Read(gzData, 0, (int)fs.Length);
                        fs.Close();
                    }

                    /* 圧縮ファイルが存在するときは削除 */
                    if (File.Exists(gzFile))
                    {
                        // Any earlier .gz with the same name is replaced rather than appended to.
                        File.Delete(gzFile);
                    }

                    /* 圧縮ファイルの作成 */
                    using (FileStream fs = new FileStream(gzFile, FileMode.Create))
                    {
                        // leaveOpen is true so disposing the GZipStream flushes the compressed
                        // data without closing fs, which is closed explicitly afterwards.
                        using (GZipStream gs = new GZipStream(fs, CompressionMode.Compress, true))
                        {
                            gs.Write(gzData, 0, gzData.Length);
                        }
                        fs.Close();
                    }
                    // The original is removed only when the .gz file exists, so a failed write
                    // leaves the source in place.
                    if (File.Exists(gzFile))
                    {
                        /* 圧縮ファイルの最終更新日を変更 */
                        File.SetLastWriteTime(gzFile, lastWriteTime);

                        /* ファイルの削除 */
                        File.SetAttributes(f.FullName, FileAttributes.Normal);
                        // Attributes are reset to Normal first so that a read-only log can still
                        // be deleted.
                        f.Delete();
                        NcLogger.Information(mb, "{0} を {1} に圧縮しました。最終更新日時：{2}", f.FullName, gzFile, lastWriteTime);
                    }
                }
            }
            catch (Exception ex)
            {
                // One failure stops the remaining files in this pass; the error is logged and
                // Execute still goes on to Rotate.
                NcLogger.Error(mb, "ログファイル圧縮処理でエラーが発生しています。{0}", ex.Message);
            }
        }

        private void Rotate()
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            // A Stored value of 0 or less turns deletion off while compression can still run.
            if (Behavior == null || !Behavior.Validate() || Behavior.Stored < 1)
            {
                return;
            }

            try
            {
                /* まず圧縮ファイルを削除する条件を作成 */
                FileFilter timeFilter = new FileTimeFilter(FileTimeComparison.Later, null, DateTime.Now.Add(-Behavior.Stored, DateTimeField.DAY_OF_MONTH));
                // The .gz branch is always present, so compressed files older than Stored days are
                // deleted even though no FileName entry names them.
                FileFilter filter = new FileNameFilter("*.gz").And(timeFilter);

                /* 指定したファイルを削除する条件を作成（作成済みの *.gz の条件にOr条件を掛ける） */
                for (int i = 0; i < Behavior.FileName.Length; i++)
                {
                    if (string.IsNullOrEmpty(Behavior.FileName[i]))
                    {
                        continue;
                    }
                    // Original logs old enough to delete but not yet compressed, for example when
                    // Compressed is 0, are removed here as well.
                    filter = filter.Or(new FileNameFilter(Behavior.FileName[i]).And(timeFilter));
                }

                /* ファイルの回転（条件に当てはまるファイルを削除する） */
                foreach (FileInfo f in new DirectoryInfo(Behavior.Path).GetFiles(filter, SearchOption.TopDirectoryOnly))
                {
                    if (f.Exists == false)
                    {
                        continue;
                    }

                    /* ファイルの削除 */
                    File.SetAttributes(f.FullName, FileAttributes.Normal);
                    // Cleared to Normal for the same reason as in Compress: read-only files would
                    // otherwise refuse deletion.
                    f.Delete();
                    NcLogger.Information(mb, "{0} を削除しました。最終更新日時：{1}", f.FullName, f.LastWriteTime);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(mb, "ログファイル削除処理でエラーが発生しています。{0}", ex.Message);
            }
        }
    }
}
