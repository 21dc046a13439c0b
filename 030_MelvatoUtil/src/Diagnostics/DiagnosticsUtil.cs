/*
 * Samples processor load through Windows performance counters, lists drives, and reports memory
 * status by delegating to MemoryInformation. Failures are logged through NcUtilLogger instead of
 * being thrown. The counter array is built lazily on the first Cpu call and kept in a static
 * field: slot 0 is the machine total and the later slots follow the logical processors. Memory and
 * Disk keep no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;

using Melvato.Util.Collections;


namespace Melvato.Util.Diagnostics
{
    /// <summary>
    /// CPUの各ユニットの使用率を示します。
    /// </summary>
    public class CpuStatus
    {
        /// <summary>
        /// ユニット名を取得します。
        /// </summary>
        public string Name
        {
            get;
            internal set;
        }

        /// <summary>
        /// 使用率（パーセント）を取得します。
        /// </summary>
        public float Percentage
        {
            get;
            internal set;
        }
    }

    /// <summary>
    /// CPU・メモリ・ディスクに対して、システムレベルで取得する情報を扱います。
    /// </summary>
    /// <remarks>
    /// メモリ情報は<see cref="MemoryInformation"/> クラスの機能に移譲しています。
    /// ディスク容量は <see cref="System.IO.DriveInfo"/> クラスに機能以来しています。
    /// </remarks>
    public static class DiagnosticsUtil
    {
        /// <summary>
        /// Holds the counters shared by every Cpu call. It is null until setup assigns it, and it
        /// can be an empty array when counter creation failed before the first counter was added.
        /// </summary>
        private static PerformanceCounter[] cpuPerformanceCounter;

        private static void InitPerformanceMonitor()
        {
            const string MachineName = ".";
            const string CategoryName = "Processor";
            const string CounterName = "% Processor Time";
            const string InstanceName = "_Total";

            // A missing category or counter logs a warning and returns without assigning the
            // array, so setup is tried again on the next Cpu call.
            if (PerformanceCounterCategory.Exists(CategoryName, MachineName) == false)
            {
                NcUtilLogger.Warning(null, "CPU監視は無効：必要なカテゴリが登録されていない。");
                return;
            }

            if (PerformanceCounterCategory.CounterExists(CounterName, CategoryName, MachineName) == false)
            {
                NcUtilLogger.Warning(null, "CPU監視は無効：カウンタが登録されていない。");
                return;
            }

            var counters = new List<PerformanceCounter>();

            try
            {
                counters.Add(new PerformanceCounter(CategoryName, CounterName, InstanceName, MachineName));

                // Per-processor counters are added only when there is more than one logical
                // processor. With 4 logical processors the instances are _Total, "0", "1", "2" and
                // "3"; with 1 processor only _Total is kept.
                for (int logicalCount = Environment.ProcessorCount, i = 0; logicalCount > 1 && i < logicalCount; i++)
                {
                    counters.Add(new PerformanceCounter(CategoryName, CounterName, i.ToString(), MachineName));
                }
            }
            catch (Exception ex)
            {
                // Counters created before the failure stay in the list and are still stored below,
                // so Cpu can report fewer units than there are processors.
                NcUtilLogger.Warning(null, string.Format("CPU監視は無効：カウンタの取得に失敗。{0}", ex.Message));
            }

            // A rate counter such as % Processor Time returns 0 on its first NextValue. Each
            // counter is therefore read once here, and the thread waits a second so that the first
            // reading in Cpu covers a real interval. Only the call that performs setup blocks.
            counters.ForEach((x) => x.NextValue());

            cpuPerformanceCounter = counters.ToArray();

            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// システムの現在のCPU使用率（全体およびコア単位）を取得する。
        /// </summary>
        /// <returns>CPU使用率。(0-100)</returns>
        public static IList<CpuStatus> Cpu()
        {
            var result = new List<CpuStatus>();

            if (cpuPerformanceCounter == null)
            {
                InitPerformanceMonitor();
            }

            // An empty array is not null, so it is not rebuilt; Cpu then keeps returning an empty
            // list.
            if (cpuPerformanceCounter == null || cpuPerformanceCounter.Length < 1)
            {
                return result;
            }

            try
            {
                // Index 0 is always _Total. Index i reads processor instance i-1 but is labelled
                // CPU{i}, so instance "0" is reported as CPU1.
                result.Add(new CpuStatus() { Name = "Total", Percentage = cpuPerformanceCounter[0].NextValue() });

                for (int i = 1; i < cpuPerformanceCounter.Length; i++)
                {
                    result.Add(new CpuStatus() { Name = string.Format("CPU{0}", i), Percentage = cpuPerformanceCounter[i].NextValue() });
                }
            }
            catch (Exception ex)
            {
                // If a read fails part way through, the entries read so far are still returned.
                NcUtilLogger.Warning(ex.TargetSite, "CPU情報の取得に失敗しました。{0}", ex.Message);
            }


            return result;
        }

        /// <summary>
        /// システムの現在のメモリステータスを取得する。
        /// </summary>
        /// <returns>メモリステータス。</returns>
        public static MemoryStatus Memory()
        {
            try
            {
                return MemoryInformation.CurrentMemoryStatus();
            }
            catch (Exception ex)
            {
                // When the first query throws, the failure is logged and CurrentMemoryStatusEx is
                // tried. If that also throws, null is returned with no second log entry.
                NcUtilLogger.Warning(ex.TargetSite, "メモリ情報の取得に失敗しました。{0}", ex.Message);

                try
                {
                    return MemoryInformation.CurrentMemoryStatusEx();
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        /// <summary>
        /// システムの現在のディスクステータスを取得する。
        /// </summary>
        /// <returns>ディスクステータス。</returns>
        public static IList<DriveInfo> Disk()
        {
            // Only fixed drives are returned. The filtering overload is private, so callers
            // outside this class cannot widen it.
            return Disk(DriveType.Fixed);
        }

        /// <summary>
        /// システムの現在のディスクステータスを取得する。
        /// </summary>
        /// <returns>ディスクステータス。</returns>
        private static IList<DriveInfo> Disk(params DriveType[] filter)
        {
            var result = new List<DriveInfo>();

            try
            {
                foreach (var di in DriveInfo.GetDrives())
                {
                    // A null or empty filter keeps every drive; otherwise a drive is kept only
                    // when its DriveType passes the Exists check against the filter values.
                    if (filter != null && filter.Length != 0)
                    {
                        if (di.DriveType.Exists(filter))
                        {
                            result.Add(di);
                        }
                    }
                    else
                    {
                        result.Add(di);
                    }
                }
            }
            catch (Exception ex)
            {
                // An enumeration error is logged, and the drives collected before it are returned.
                NcUtilLogger.Warning(ex.TargetSite, "ディスク情報の取得に失敗しました。{0}", ex.Message);
            }

            return result;
        }
    }
}
