/*
 * Prepares or tears down the offline security-check environment from the command line. Main builds
 * the program and hands the arguments to the inherited RunProcess. The overrides give the base
 * class the program settings, the accepted options, and fixed offline run and startup modes.
 * ExecuteProcess checks the options in a fixed order, /init, /end, /registry, /endregistry, and
 * runs only the first one present through an OfflineEnvManager. It sets programExitCode to 1 when
 * an initialize step returns false, and throws when none of the four options is given.
 */
using System;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    class LansaTraSupport : BzAppProgram
    {
        #region コマンドライン引数
        /// <summary>
        /// Keys under which the options are registered in AddArgument and later looked up in
        /// ExecuteProcess; the key and its switch text are separate strings, so both places must
        /// use the same constant.
        /// </summary>
        const string ARGUMENT_INIT = "init";
        const string ARGUMENT_END = "end";
        const string ARGUMENT_REGISTRY = "registry";
        const string ARGUMENT_END_REGISTRY = "endregistry";
        const string ARGUMENT_CULTURE = "culture";
        #endregion コマンドライン引数

        #region メソッド
        /// <summary>
        /// プログラムのエントリです
        /// </summary>
        /// <param Name="args">コマンドライン</param>
        [STAThread]
        static void Main(string[] args)
        {
            LansaTraSupport program = new LansaTraSupport();
            program.RunProcess(args);
        }

        /// <summary>
        /// アプリケーションプログラムに渡されるパラメータを返す
        /// </summary>
        /// <returns>アプリケーションプログラムパラメータ</returns>
        protected override AppProgramParameter GetAppProgramParameter()
        {
            AppProgramParameter param = new AppProgramParameter() ;
            param.ProgramName = "LansaTraSupport";
            param.ProgramFunctionName = "セキュリティ機能オフライン補助";
            param.IsUsageHelp = false;
            param.SingleExecution = true;
            return param;
        }

        /// <summary>
        /// コマンドラインの引数を設定します
        /// </summary>
        /// <param Name="argSupporter">ArgumentSupportクラスのインスタンス</param>
        protected override void AddArgument(ArgumentSupporter argSupporter)
        {
            base.AddArgument(argSupporter);
            // オフライン用の起動オプションを設定する
            argSupporter.AddParameterWithValue(ARGUMENT_INIT, "/init");
            argSupporter.AddParameter(ARGUMENT_END, "/end");
            argSupporter.AddParameter(ARGUMENT_REGISTRY, "/registry");
            argSupporter.AddParameter(ARGUMENT_END_REGISTRY, "/endregistry");
            argSupporter.AddParameterWithValue(ARGUMENT_CULTURE, "/culture");
        }

        /// <summary>
        /// NcManager管理対象のコンポーネント名を返します
        /// </summary>
        /// <returns>NcManager管理コンポーネント名</returns>
        protected override NcComponent GetNcComponent()
        {
            return NcComponent.Other;
        }

        /// <summary>
        /// 実行モードを返します
        /// </summary>
        /// <returns>RunModeOfflineMode以外はローカル実行なしエラー</returns>
        protected override RunMode GetRunMode()
        {
            // The run mode and startup mode are both fixed to offline whatever arguments are
            // given.
            return RunMode.OfflineMode;
        }

        protected override NcManager.StartupModeType GetStartupMode()
        {
            return NcManager.StartupModeType.Offline;
        }

        /// <summary>
        /// プログラムメイン処理です
        /// </summary>
        protected override void ExecuteProcess()
        {
            MethodBase thisMethod = MethodBase.GetCurrentMethod();
            OfflineEnvManager offlineEnv = new OfflineEnvManager();

            // Only the first matching option runs, so /init wins when several are given; with
            // none, the final else throws.
            if (argSupporter.CheckOption(ARGUMENT_INIT))
            {
                // /initで設定されたセミコロン区切りの文字列配列から、機器管理番号、資産管理番号を取得
                string[] deviceInfo = argSupporter.GetOptionValues(ARGUMENT_INIT, new char[] { ';' });
                // The /init value is split on ';', so "D001;A100" gives device ID D001 and asset
                // number A100; an empty first part is rejected below.
                string strDeviceId = deviceInfo[0];

                if (String.IsNullOrEmpty(strDeviceId))
                {
                    throw new NcInvalidArgumentException("/initに指定された機器管理番号が不正です");
                }
                NcLogger.Information(thisMethod, "初期化処理を実行: 機器管理番号={0}, 資産管理番号={1}", strDeviceId, deviceInfo[1]);
                // The /culture value ends up as the Language registry value written by
                // WriteRegistry. A false return sets exit code 1 and skips the rest.
                if (!offlineEnv.Initialize(strDeviceId, deviceInfo[1], argSupporter.GetOptionValue(ARGUMENT_CULTURE)))
                {
                    programExitCode = 1;
                    return;
                }
            }
            else if (argSupporter.CheckOption(ARGUMENT_END))
            {
                NcLogger.Information(thisMethod, "終了処理を実行");
                // Terminate deletes the offline registry key and, if a device ID was stored there,
                // copies results back and backs up Pref before moving the trace files.
                offlineEnv.Terminate();
            }
            else if (argSupporter.CheckOption(ARGUMENT_REGISTRY))
            {
                // 開始処理（レジストリのみ）
                NcLogger.Information(thisMethod, "開始処理(/registry)を実行");
                // オフライン版レジストリの存在チェックを行わず、オフライン版VSCPのレジストリ書き込みのみ行う
                if (!offlineEnv.InitializeRegistryOnly(argSupporter.GetOptionValue(ARGUMENT_CULTURE)))
                {
                    programExitCode = 1;
                    return;
                }
            }
            else if (argSupporter.CheckOption(ARGUMENT_END_REGISTRY))
            {
                // 終了処理（レジストリのみ）
                NcLogger.Information(thisMethod, "終了処理(/endregistry)を実行");
                // Filled through ref by TerminateRegistryOnly; this branch only removes the
                // registry key and does no result copy, Pref backup or trace move.
                string strDeviceId = string.Empty;
                // 終了時、オフライン版VSCPのレジストリからデバイス号機を取得し、レジストリを削除のみ行う
                offlineEnv.TerminateRegistryOnly(ref strDeviceId);
            }
            else
            {
                // 引数に指定漏れあり
                throw new NcInvalidArgumentException("起動引数に処理（/init or /end or /registry or /endregistry）が指定されていません");
            }
        }
        #endregion
    }
}
