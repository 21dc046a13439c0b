/*
 * Starts a list of external programs described by BzMPDicLauncher entries, one after another in
 * list order. KickLauncher expands environment variables in each ApplicationPath, skips entries
 * whose path is empty or whose file is missing, and hands the rest to RunShellExecute, which
 * starts the process and can block until it exits. The overall result is false if any start
 * attempt fails, but skipped entries do not affect it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Melvato.Common;
using Melvato.BzProduct.Common;
using System.Reflection;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// ランチャーオプション着火処理
    /// </summary>
    public class Launcher
    {
        /// <summary>
        /// ランチャー着火(PSU01/PSU02用)
        /// </summary>
        /// <param name="launcherList">ランチャー情報一覧</param>
        /// <returns>判定結果</returns>
        public static bool KickLauncher(List<BzMPDicLauncher> launcherList)
        {
            // This form keeps the window visible by passing false for isCreateNoWindow, so the
            // process is started through the shell.
            return KickLauncher(launcherList, false);
        }

        /// <summary>
        /// ランチャー着火
        /// </summary>
        /// <param name="launcherList">ランチャー情報一覧</param>
        /// <param name="isCreateNoWindow">コマンドプロンプト非表示にするか</param>
        /// <returns>判定結果</returns>
        public static bool KickLauncher(List<BzMPDicLauncher> launcherList, bool isCreateNoWindow)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "isCreateNoWindow={0}", isCreateNoWindow);

            // ランチャー実行結果
            bool kickLauncherAnswer = true;

            // ランチャーの着火
            foreach (var launcher in launcherList)
            {
                // Empty paths and missing files are logged as warnings and skipped without
                // changing the result, so an empty or fully skipped list still returns true.
                if (String.IsNullOrEmpty(launcher.ApplicationPath))
                {
                    NcLogger.Warning(mb, "ApplicationPathが不正");
                    continue;
                }

                // 環境変数を展開
                string applicationPath = System.Environment.ExpandEnvironmentVariables(launcher.ApplicationPath);

                // ファイルの存在チェック
                if (!FileUtil.ExistFile(applicationPath))
                {
                    NcLogger.Warning(mb, "指定されたファイルは存在しません。path={0}", applicationPath);
                    continue;
                }

                NcLogger.Information(mb, "ランチャーを実行 Path={0} Args={1} Wait={2}", applicationPath, launcher.Args, launcher.Wait);

                //ランチャーの着火
                if (!RunShellExecute(applicationPath, launcher.Args, launcher.Wait, isCreateNoWindow))
                {
                    // One failed start marks the whole run as false, but the loop carries on with
                    // the remaining launchers.
                    kickLauncherAnswer = false;
                }
                //ランチャーに待ち属性が付いている場合、ログを出力する
                else if (launcher.Wait)
                {
                    // With Wait set, RunShellExecute has already blocked until the process exited,
                    // so this log marks the launcher's end.
                    NcLogger.Information(mb, "ランチャー終了");
                }
            }

            // 実行結果を返却
            return kickLauncherAnswer;
        }


        /// <summary>
        /// ランチャーを実行します。
        /// </summary>
        /// <param name="prgfile">起動ファイル名称</param>
        /// <param name="args">起動ファイル引数</param>
        /// <param name="isCreateNoWindow">コマンドプロンプト非表示にするか？</param>
        /// <param name="isWait">起動完了を待つか</param>
        /// <returns>判定結果</returns>
        private static bool RunShellExecute(string prgfile, string args, bool isWait, bool isCreateNoWindow)
        {
            try
            {
                ProcessStartInfo psinfo = new ProcessStartInfo(prgfile);

                // プログラムに渡す引数が存在する場合は付与
                if (args != null)
                {
                    psinfo.Arguments = args;
                }

                // CreateNoWindow only takes effect when the shell is not used, so hiding the
                // window also switches to a direct start; with the shell, a file associated with a
                // program can be launched as well as an executable.
                psinfo.UseShellExecute = !isCreateNoWindow;
                psinfo.LoadUserProfile = false;
                psinfo.CreateNoWindow = isCreateNoWindow;
                Process p = Process.Start(psinfo);

                // 起動完了を待つ
                if (isWait)
                {
                    // Blocks the calling thread with no timeout, so a launcher that never exits
                    // stalls every later entry in the list.
                    p.WaitForExit();
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception from starting or waiting is logged and turned into false, so one
                // bad launcher does not abort the KickLauncher loop.
                NcLogger.Error(e);
                return false;
            }
        }
    }
}
