/*
 * Static entry point for application and framework logging that forwards calls to one LogManager
 * held in manager. Initialize prepares the LogCacheManager queue, creates and initializes the
 * manager, registers it with NcUtilLogger and calls its TraceInformation; Finish disposes it and
 * clears the field. Most members test manager first, so before Initialize or after Finish the
 * Valid checks return false, writers do nothing and LogManagementCode reads 0. Exception overloads
 * write a one-line summary and then the full exception through WriteException, which flushes. A
 * second group builds and decodes integer log management codes that combine a layer with kind
 * flags.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

using Melvato.Util;

namespace Melvato.Common {
	/// <summary>
	/// アプリケーションログを出力するクラスです。
	/// このログの意味は、障害対応およびアプリケーションの改善に寄与することです。
	/// </summary>
	public class NcLogger : NcObject {

        /// <summary>
        /// ログを操作するオブジェクト
        /// </summary>
        internal static LogManager manager;
		private const string CONFIDENTIAL = "EXAMPLE VENDOR CONFIDENTIAL";

        #region [クラス初期化]

        /// <summary>
        /// ロガーの初期化を行う。
        /// </summary>
		public static void Initialize() {
			// Creates the static queue that LogCacheManager needs; its GetStringBuffer and
			// SetStringBuffer dereference that queue and fail until this has run.
			LogCacheManager.Initialize();

			manager = new LogManager();
			manager.Initialize();

            // NcUtilLoggerによるログ出力を有効化
            NcUtilLogger.RegistLoggingMechanism(manager);

            manager.TraceInformation();
		}

        /// <summary>
        /// ロガーの終了処理を行う。
        /// </summary>
        public static void Finish() {
			// Returns at once when there is no manager, so Finish may be called more than once or
			// before Initialize.
			if (manager == null) {
				return;
			}
			// With the field cleared, the manager == null checks turn later logging calls into
			// no-ops until Initialize runs again.
			manager.Dispose();
			manager = null;
		}

        #endregion

        #region [強制出力処理]

        /// <summary>
        /// ファイル出力を強制的に行う。
        /// </summary>
        public static void Flush() {
			if (manager == null) {
				return;
			}
			manager.Flush();
		}

        #endregion

        #region [ログが有効かどうかを判定する処理]

        /// <summary>
        /// 致命的ログ出力が有効かを判断する。
        /// </summary>
        /// <returns>
        /// 致命的ログが出力可か？
        /// </returns>
        public static bool ValidCritical() {
			// Callers can test this before building costly log arguments; it returns false before
			// Initialize or after Finish regardless of the configured levels, and the other Valid
			// methods behave the same way.
			if (manager == null) {
				return false;
			}
			return manager.ValidLogLevel(LogKind.Critical);
		}

        /// <summary>
        /// エラーログログ出力が有効かを判断する。
        /// </summary>
        /// <returns>
        /// エラーログが出力可能か？
        /// </returns>
        public static bool ValidError() {
			if (manager == null) {
				return false;
			}
			return manager.ValidLogLevel(LogKind.Error);
		}

        /// <summary>
        /// 警告ログが有効かを判定する。
        /// </summary>
        /// <returns>
        /// 警告ログが出力可能か？
        /// </returns>
        public static bool ValidWarning() {
			if (manager == null) {
				return false;
			}
			return manager.ValidLogLevel(LogKind.Warning);
		}

        /// <summary>
        /// インフォメーションログが有効かを判定する。
        /// </summary>
        /// <returns>
        /// インフォメーションログが出力可能か？
        /// </returns>
        public static bool ValidInformation() {
			if (manager == null) {
				return false;
			}
			return manager.ValidLogLevel(LogKind.Information);
		}

        /// <summary>
        /// トレースログが有効かどうかを判定する。
        /// </summary>
        /// <returns>
        /// トレースログの出力が有効か？
        /// </returns>
        public static bool ValidTrace() {
			if (manager == null) {
				return false;
			}
			return manager.ValidLogLevel(LogKind.Trace);
		}

        /// <summary>
        /// デバッグログが有効かを判定する。
        /// </summary>
        /// <returns>
        /// デバッグログが出力可能か？
        /// </returns>
        public static bool ValidDebug() {
			if (manager == null) {
				return false;
			}
			return manager.ValidLogLevel(LogKind.Debug);
		}

        /// <summary>
        /// フレームワーク用トレースログが有効かを判定する。
        /// </summary>
        /// <returns>
        /// フレームワーク用トレースログが出力可能か？
        /// </returns>
        public static bool ValidNcTrace()
        {
            if (manager == null)
            {
                return false;
            }

            // Framework-level checks also require layer 1 to be enabled, matching the layer 1 that
            // NcTrace and NcDebug pass to WriteLog; the application-level checks above test only
            // the kind.
            if(manager.ValidLogLayer(1) == false)
            {
                return false;
            }

            return manager.ValidLogLevel(LogKind.NcTrace);
        }

        /// <summary>
        /// フレームワーク用デバッグログが有効かどうかを判定する。
        /// </summary>
        /// <returns>
        /// フレームワーク用デバッグログが出力可能か？
        /// </returns>
        public static bool ValidNcDebug()
        {
            if (manager == null)
            {
                return false;
            }
            if (manager.ValidLogLayer(1) == false)
            {
                return false;
            }
            return manager.ValidLogLevel(LogKind.NcDebug);
        }

        #endregion

        #region [各種ログを出力する処理]

        /// <summary>
        /// バグログを出力する。
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void Bug(MethodBase mb, string fmt, params object[] args)
        {
            if (manager == null) {
				return;
			}
			// Application-level writers pass layer 5, and Debug passes 3; unlike the Critical,
			// Error and Warning writers, Bug does not flush.
			manager.WriteLog(5, LogKind.Bug, null, mb, fmt, args);
        }

        /// <summary>
        /// 致命的ログを出力する。
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void Critical(MethodBase mb, string fmt, params object[] args) {
			if (manager == null) {
				return;
			}
			manager.WriteLog(5, LogKind.Critical, null, mb, fmt, args);
			// Flushed right after writing, as Error and Warning also are; Information, Trace and
			// Debug do not call Flush.
			manager.Flush();
		}

        /// <summary>
        /// エラーログを出力する。
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void Error(MethodBase mb, string fmt, params object[] args) {
			if (manager == null) {
				return;
			}
			manager.WriteLog(5, LogKind.Error, null, mb, fmt, args);
			manager.Flush();
		}

        /// <summary>
        /// 警告ログを出力する。
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void Warning(MethodBase mb, string fmt, params object[] args) {
			if (manager == null) {
				return;
			}
			manager.WriteLog(5, LogKind.Warning, null, mb, fmt, args);
			manager.Flush();
		}

        /// <summary>
        /// 注意ログを出力する
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void Information(MethodBase mb, string fmt, params object[] args) {
			if (manager == null) {
				return;
			}
			manager.WriteLog(5, LogKind.Information, null, mb, fmt, args);
		}

        /// <summary>
        /// トレースログを出力する。
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void Trace(MethodBase mb, string fmt, params object[] args) {
			if (manager == null) {
				return;
			}
			manager.WriteLog(5, LogKind.Trace, null, mb, fmt, args);
		}

        /// <summary>
        /// メソッドの実行をトレースログに出力する（メッセージはメソッド名）。
        /// </summary>
        /// <param name="method">メソッド情報</param>
        public static void Trace(MethodBase method) {
			// The method name is passed as an argument to "{0}" rather than as the format, so
			// braces in it are not parsed; a null method gives an empty message.
			Trace(method, "{0}", method == null ? string.Empty : method.Name);
		}

        /// <summary>
        /// デバッグログを出力する。
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void Debug(MethodBase mb, string fmt, params object[] args) {
			if (manager == null) {
				return;
			}
			// Debug writes with layer 3, a lower number than the 5 used by the other
			// application-level writers.
			manager.WriteLog(3, LogKind.Debug, null, mb, fmt, args);
		}

        /// <summary>
        /// バグログを出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        public static void Bug(Exception e) {
            if (e == null)
            {
				return;
			}
			// Unlike the other Exception overloads, this logs without a Valid check;
			// Environment.NewLine in the message becomes a space so the summary fits on one line,
			// and WriteException then adds the full exception and flushes.
			Bug(e.TargetSite, e.Message.Replace(Environment.NewLine, " "));
			WriteException(e);
		}

        /// <summary>
        /// 致命的ログを出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        public static void Critical(Exception e) {
            if (e == null)
            {
				return;
			}
            // The one-line summary and the full exception are written only when the Critical kind
            // is enabled; the Error, Warning, Information, Trace and Debug overloads follow the
            // same pattern with their own kind.
            if (ValidCritical())
            {
                Critical(e.TargetSite, e.Message.Replace(Environment.NewLine, " "));
                WriteException(e);
            }
		}

        /// <summary>
        /// エラーログを出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        public static void Error(Exception e) {
            if (e == null)
            {
				return;
			}

            if (ValidError())
            {
                Error(e.TargetSite, e.Message.Replace(Environment.NewLine, " "));
                WriteException(e);
            }

		}

        /// <summary>
        /// 警告ログを出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        public static void Warning(Exception e) {
            if (e == null)
            {
				return;
			}

            if (ValidWarning())
            {
                Warning(e.TargetSite, e.Message.Replace(Environment.NewLine, " "));
                WriteException(e);
            }
		}

        /// <summary>
        /// 注意ログを出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        public static void Information(Exception e) {
            if (e == null)
            {
				return;
			}

            if (ValidInformation())
            {
                Information(e.TargetSite, e.Message.Replace(Environment.NewLine, " "));
                WriteException(e);
            }
		}

        /// <summary>
        /// トレースログを出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        public static void Trace(Exception e)
        {
            if (e == null)
            {
                return;
            }

            if (ValidTrace())
            {
                Trace(e.TargetSite, e.Message.Replace(Environment.NewLine, " "));
                WriteException(e);
            }
		}

        /// <summary>
        /// デバッグログを出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        public static void Debug(Exception e) {
            if (e == null)
            {
				return;
			}

            if (ValidDebug())
            {
                Debug(e.TargetSite, e.Message.Replace(Environment.NewLine, " "));
                WriteException(e);
            }
		}

        #endregion
        #region [例外情報をログを出力する処理]

        /// <summary>
        /// 例外のスタックトレスをログ出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        /// <Notes>
        /// この処理は、上流でエラーハンドリングを有効にした場合、意味をなさない。
        /// </Notes>
        public static void TraceException(Exception e) {
			if (manager == null) {
				return;
			}

            // 正しくは上位層で NcLogger.ValidTrace()　で判断する
            if (!ValidTrace()) {
                // Returning here when tracing is off skips building the class name and escaped
                // message below.
                return;
            }

			// Newlines in the exception message are escaped to \n and \r so the record stays on
			// one line.
			manager.WriteLog(5, LogKind.Trace, null, null, "[例外発生] {0}: {1}",
				StringUtil.GetClassName(e),
				StringUtil.IsNotNull(e.Message) ? e.Message.Replace("\n", @"\n").Replace("\r", @"\r") : "");
		}
        #endregion

        #region [その他のログ出力関連メソッド]

        /// <summary>
        /// スタック情報の出力を行う。
        /// </summary>
        /// <param name="count">出力件数</param>
        public static void PrintStackTrace(int count) {
            if (manager == null) {
				return;
			}

            // 正しくは上位層で NcLogger.ValidTrace()　で判断する
            if (!ValidTrace()) {
                return;
            }

            // A newline goes before the frames so they start on their own line below the record
            // header.
            manager.WriteLog(5, LogKind.Trace, null, null,
				"[StackTrace]{0}{1}", Environment.NewLine, StackTrace(count));
		}

        /// <summary>
        /// スタック情報の出力を行う。
        /// </summary>
        public static void PrintStackTrace() {
			PrintStackTrace(-1);
		}

        #region [スタック情報出力処理-内部処理用]
        /// <summary>
        /// スタック情報の作成を行う。
        /// </summary>
        /// <param name="count">取得件数</param>
        /// <returns>スタック情報の文字列</returns>
        private static string StackTrace(int count) {
			StringBuilder result = new StringBuilder();
			try
            {
                int i = 0;
                // Splitting on each character of Environment.NewLine turns a CR LF pair into an
                // empty entry, which the check below skips; lines containing System.Environment or
                // StackTrace are dropped, which removes the frames of Environment.StackTrace, this
                // helper and PrintStackTrace.
                foreach (string line in Environment.StackTrace.Split(Environment.NewLine.ToCharArray()))
                {
                    // count limits only the lines that are kept, and zero or negative means no
                    // limit, as PrintStackTrace() uses with -1; count 2 returns the first two
                    // frames left after filtering.
                    if (count > 0 && i >= count)
                    {
                        break;
                    }
                    if (!string.IsNullOrEmpty(line)
                        && (!line.Contains("System.Environment") && !line.Contains("StackTrace")))
                    {
                        result.AppendLine(line);
                        i++;
                    }
                }
			}
            catch
            {
				// スタックトレースが取得できない場合は取得できた分のみ返す
			}
			return result.ToString();
		}
        #endregion

        #endregion

        #region [例外情報の出力処理（強制Flush）]
        /// <summary>
        /// 例外情報を出力する。
        /// </summary>
        /// <param name="mess">メッセージ</param>
        /// <param name="e">例外情報</param>
        public static void WriteException(string mess, Exception e) {
            if (manager == null) {
				return;
			}
			manager.WriteExceptionLog(5, e);
			manager.Flush();
		}

        /// <summary>
        /// 例外情報を出力する。
        /// </summary>
        /// <param name="e">例外情報</param>
        public static void WriteException(Exception e) {
            if (manager == null) {
				return;
			}
			// Each exception record is flushed immediately, and the one-line summaries of the
			// Exception overloads go through this same path.
			manager.WriteExceptionLog(5, e);
			manager.Flush();
		}

        #endregion

        #region [フレームワーク用ログを出力するためのメソッド]

        /// <summary>
        /// フレームワーク用トレースログを出力する。
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void NcTrace(MethodBase mb, string fmt, params object[] args)
        {
            if (manager == null)
            {
                return;
            }
            // Framework writers pass layer 1, which ValidNcTrace and ValidNcDebug check with
            // ValidLogLayer.
            manager.WriteLog(1, LogKind.NcTrace, null, mb, fmt, args);
        }

        /// <summary>
        /// フレームワーク用デバッグログを出力する。
        /// </summary>
        /// <param name="mb">メソッド情報</param>
        /// <param name="fmt">出力フォーマット</param>
        /// <param name="args">フォーマットの個別データ</param>
        public static void NcDebug(MethodBase mb, string fmt, params object[] args)
        {
            if (manager == null)
            {
                return;
            }
            manager.WriteLog(1, LogKind.NcDebug, null, mb, fmt, args);
        }
        #endregion

        #region [管理コード関連のメソッド]

        /// <summary>
        /// ログ出力管理コード
        /// <para>書式：</para>
        /// <para>■すべて：0x36FFFFFF</para>
        /// <para>■または：レイヤコード出力ログ種別情報出力ログ種別情報</para>
        /// <para>■レイヤコード：Noneを除くいずれかのレイヤ</para>
        /// <para>■出力ログ種別情報</para>
        /// <para>[Critical：0x00001000, Error：0x00002000, Warning：0x00004000,</para>
        /// <para>Information：0x00008000, Trace：0x00010000, Debug：0x00020000,</para>
        /// <para>Exception：0x00040000]</para>
        /// </summary>
        internal static int LogManagementCode {
			// Reads 0 and ignores writes while no manager exists.
			get {
				if (manager == null)
                {
                    return 0;
				}
				return manager.LogManagementCode;
			}
			set {
				if (manager == null) {
					return;
				}
				manager.LogManagementCode = value;
			}
		}

        /// <summary>
        /// ログ出力管理コード取得（ログ管理マネージャ）を生成して返す。
        /// </summary>
        /// <param name="layer">ログレイヤ</param>
        /// <param name="isCritical">致命的ログ出力可否</param>
        /// <param name="isError">エラーログ出力可否</param>
        /// <param name="isWarning">警告ログ出力可否</param>
        /// <param name="isInformation">インフォメーションログ出力可否</param>
        /// <param name="isTrace">トレースログ出力可否</param>
        /// <param name="isDebug">デバッグログ出力可否</param>
        /// <param name="isException">例外ログ出力可否</param>
        /// <returns>出力管理マネージャコード</returns>
        public static int MakeLoggingManagementCode(int layer, bool isCritical, bool isError, bool isWarning,
            bool isInformation, bool isTrace, bool isDebug, bool isException)
        {
            // The layer goes in the low bits and each enabled kind adds its flag; the top byte is
            // then forced to 0x36, which both decoders below require. Layer 5 with every flag off
            // gives 0x36000005.
            int result = layer;
            if (isCritical) {
                result |= (int)LogKind.Critical;
            }
            if (isError) {
                result |= (int)LogKind.Error;
            }
            if (isWarning) {
                result |= (int)LogKind.Warning;
            }
            if (isInformation) {
                result |= (int)LogKind.Information;
            }
            if (isTrace) {
                result |= (int)LogKind.Trace;
            }
            if (isDebug) {
                result |= (int)LogKind.Debug;
            }
            if (isException) {
                result |= (int)LogKind.Exception;
            }
            result |= 0x36000000;
            // Logged through Trace, which does nothing before Initialize; the code is returned
            // either way.
            Trace(MethodBase.GetCurrentMethod(), "[NcCom] ログ出力コードの取得={0:X8}", result);
            return result;
        }

        /// <summary>
        /// ログ出力管理マネージャからレイヤを取得する。
        /// </summary>
        /// <param name="logcode">出力管理マネージャコード</param>
        /// <returns>ログレイヤ</returns>
        /// <exception cref="FormatException">
        /// ログ出力コードの形式で例外が発生した場合
        /// </exception>
        public static int GetLoggingManagementCodeByLayer(int logcode) {
            // A code whose top byte is not 0x36 is logged as a warning and rejected with
            // FormatException. Only the low byte is returned, so a layer round-trips through
            // MakeLoggingManagementCode only for 0 to 255; 0x36000005 gives 5.
            if ((logcode & 0xFF000000L) != 0x36000000L) {
				Warning(MethodBase.GetCurrentMethod(), "[NcCom] ログ出力コード不正={0:X8}", logcode);
				throw new FormatException("The log output management code is incorrect.");
			}
			return (logcode & 0x000000FF);
		}

        /// <summary>
        /// ログ出力管理マネージャから指定された種別が出力可能か判断する。
        /// </summary>
        /// <param name="logcode">出力管理マネージャコード</param>
        /// <param name="lkind">ログ種別</param>
        /// <returns>出力可否</returns>
        /// <exception cref="FormatException">
        /// ログ出力コードの形式で例外が発生した場合
        /// </exception>
        public static bool GetLoggingManagementCodeByKind(int logcode, LogKind lkind) {
            if ((logcode & 0xFF000000L) != 0x36000000L) {
				Warning(MethodBase.GetCurrentMethod(), "[NcCom] ログ出力コード不正={0:X8}", logcode);
				throw new FormatException("The log output management code is incorrect.");
			}
			// True when any bit of lkind is set in the code; the layer byte takes no part in this
			// test.
			return ((logcode & (int)lkind) != 0);
		}

        #endregion
    }

}
