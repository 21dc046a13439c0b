/*
 * Builds the shared command-line option set, starts the framework through NcManager once per
 * process from the parsed options, and shuts it down. Callers take the ArgumentSupporter from
 * CreateArgumentSupporter and may add their own options. They pass it with the raw arguments to
 * InitializeFrameWork, and later call FinishReservationsFrameWork and FinishFrameWork. The static
 * isInitialized flag is shared by all three: it makes a repeated initialize return at once and
 * turns both finish calls into no-ops when startup never completed.
 */
using Melvato.Util;
using System;
using System.Diagnostics;
using System.Reflection;

namespace Melvato.Common {
    /// <summary>
    /// 製品に依存する計算機ナイーブアプリケーションを実装するための製品ライブラリです。本クラスはシステム定義オブジェクトです。
    /// </summary>
    /// <remarks>プログラム間のユーティリティメソッドです。</remarks>
    internal class NbProgramUtil : NcObject {

        /// <summary>
        /// Registers the Japanese and English help texts under the keys that
        /// CreateArgumentSupporter later looks up, so the messages exist before any supporter is
        /// built.
        /// </summary>
        static NbProgramUtil() {
            NcFixedMessage.AddMessage( "NbProgramUtil-InstallPath", "製品がインストールされている場所を指定する。特別な場合を除きこのオプションは指定しないでください。", "Specify the location where the product is installed.Please do not specify this option except for special occasions. " );
            NcFixedMessage.AddMessage( "NbProgramUtil-Help", "ヘルプを表示する。", "Display Help." );
        }

        public static ArgumentSupporter CreateArgumentSupporter() {
            System.Reflection.MethodBase m; m = MethodBase.GetCurrentMethod();

            // Several spellings map to one option name, so -inspath and /installpath both set
            // $InstallPath. Only the AddParameterWithValue entries take a value, and only
            // $InstallPath and help receive help text.
            ArgumentSupporter argSupporter = new ArgumentSupporter();
            argSupporter.AddParameterWithValue( "$InstallPath", "-inspath" );
            argSupporter.AddParameterWithValue( "$InstallPath", "-installpath" );
            argSupporter.AddParameterWithValue( "$InstallPath", "/installpath" );
            argSupporter.AddParameterWithValue( "$InstallPath", "/inspath" );
            argSupporter.AddParameter( "help", "-h" );
            argSupporter.AddParameter( "help", "/h" );
            argSupporter.AddParameter( "help", "/?" );
            argSupporter.AddParameter( "help", "/help" );
            argSupporter.AddParameter( "$CurMod", "-XnoIns" );
            argSupporter.AddParameter( "$NotSingle", "-NotSingle" );
            argSupporter.AddParameter( "$Restart", "-RestartProgram" );
            argSupporter.AddHelpText( "$InstallPath", NcFixedMessage.GetMessage( "NbProgramUtil-InstallPath" ) );
            argSupporter.AddHelpText( "help", NcFixedMessage.GetMessage( "NbProgramUtil-Help" ) );
            return argSupporter;
        }


        /// <summary>
        /// Set only after NcManager startup returns, so a startup that throws leaves it false and a
        /// later call tries again; nothing in this class clears it.
        /// </summary>
        private static bool isInitialized = false;

        public static void InitializeFrameWork( string[] args, NcComponent ncc, NcManager.StartupModeType ns, ArgumentSupporter argSupporter ) {
            MethodBase m = MethodBase.GetCurrentMethod();

            if( isInitialized ) {
                return;
            }

            Exception ae = null;

            string installPath = null;
            string tenantid = null;

            if( args != null ) {
                argSupporter.Argument = args;

                // With IgnoreInvalidOption set, a parse error is held in ae and rethrown only
                // after startup and debug logging, so the framework is already running and
                // isInitialized is true when the caller sees the error.
                try {
                    argSupporter.Analyze();
                }
                catch( Exception e ) {
                    if( !argSupporter.IgnoreInvalidOption ) {
                        throw e;
                    }
                    ae = e;
                }

                if( argSupporter.CheckOption( "$InstallPath" ) ) {
                    installPath = argSupporter.GetOptionValue( "$InstallPath" );
                }

                if( argSupporter.CheckOption( "$CurMod" ) ) {
                    ReflectionUtil.IsPriorityInstallPath = false;
                }

                // CreateArgumentSupporter does not register TenantID, so it is read only if the
                // caller's supporter defines it; otherwise a null tenant id reaches startup.
                if( argSupporter.CheckOption( "TenantID" ) ) {
                    tenantid = argSupporter.GetOptionValue( "TenantID" );
                }
            }

            // An install path from the options selects NcManager.Startup; without one, StartupTid
            // is used with only the tenant id.
            if( installPath != null ) {
                NcManager.Startup( ncc, ns, installPath, tenantid );
            }
            else {
                NcManager.StartupTid( ncc, ns, tenantid );
            }

            isInitialized = true;

            if( NcLogger.ValidDebug() ) {
                NcLogger.Debug( m, "Run AppProgram: {0}", System.Environment.CommandLine );

                if( args != null ) {
                    NcLogger.Debug( m, "Run AppProgram Arguments (Count={0})", args.Length );

                    int i = 0;
                    foreach( string s in args ) {
                        NcLogger.Debug( m, "    args({0}) = {1}", i++, s );
                    }
                }
            }

            if( ae != null ) {
                throw ae;
            }
        }

        public static void FinishReservationsFrameWork() {
            MethodBase m = MethodBase.GetCurrentMethod();

            if( isInitialized ) {
                NcManager.FinishReservations();
            }
        }

        public static void FinishFrameWork() {
            MethodBase m = MethodBase.GetCurrentMethod();

            if( isInitialized ) {
                NcManager.Finish();
            }
        }
    }
}
