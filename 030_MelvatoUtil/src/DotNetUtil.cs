/*
 * Forces a garbage collection on demand and writes a trace entry through NcUtilLogger, tagged with
 * RunGC's own method info, before and after GC.Collect runs.
 */
using System;
using System.Reflection;

namespace Melvato.Util
{
    /// <summary>
    /// .NET Frameworkを有効利用するためのユーティリティクラスです。
    /// </summary>
    public static class DotNetUtil
    {
        /// <summary>
        /// 利用できなくなったオブジェクトの領域を解放します。
        /// </summary>
        public static void RunGC()
        {
            MethodBase currentMethod = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(currentMethod, "GCを強制実行します。");
            GC.Collect();
            NcUtilLogger.Trace(currentMethod, "GCを強制実行しました。");
        }
    }
}
