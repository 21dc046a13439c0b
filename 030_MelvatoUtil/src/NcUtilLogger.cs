using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Melvato.Util
{
	/// <summary>
	/// NcUtilLogger の概要の説明です。
	/// </summary>
	[ComVisible(false)]
	public class NcUtilLogger : NcUtilObject
	{
		/// <summary>
		/// The debug-file check runs only once per process. Creating or deleting the file later has
		/// no effect until restart.
		/// </summary>
		private static bool isCheckDebugMode = false;
		private static bool isNclibDebugMode = false;
		private static StreamWriter writer = null;
		private static readonly Object writerLock = new Object();

		private static ILoggingMechanism logger;

		/// <summary>
		/// ログ記録機構の登録メソッド
		/// </summary>
		/// <param name="lm">ログ記録機構</param>
		public static void RegistLoggingMechanism(ILoggingMechanism lm)
		{
			// The previous logger is flushed before it is replaced. Passing null sends later calls
			// to the local file fallback.
			if (logger != null)
			{
				logger.Flush();
			}
			logger = lm;
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// 致命的に失敗してる状態、運用継続不可。即時対処
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void Critical(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=3
			logger.WriteLog(3, LogKind.Critical, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// 致命的に失敗してる状態、運用継続不可。即時対処 なるべくなら見てない内容
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void CriticalL5(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=5
			logger.WriteLog(5, LogKind.Critical, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// 致命的に失敗してる状態、運用継続不可。即時対処
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void Error(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=3
			logger.WriteLog(3, LogKind.Error, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// 致命的に失敗してる状態、運用継続不可。即時対処 なるべくなら見てない内容
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void ErrorL5(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=5
			logger.WriteLog(5, LogKind.Error, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// 失敗してる状態
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void Warning(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=3
			logger.WriteLog(3, LogKind.Warning, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// 失敗してる状態なるべくなら見てない内容
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void WarningL5(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=5
			logger.WriteLog(5, LogKind.Warning, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// 失敗してないが前提条件が揃っていない時
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void Information(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=3
			logger.WriteLog(3, LogKind.Information, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// 失敗してないが前提条件が揃っていない時 なるべくなら見てない内容
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void InformationL5(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=5
			logger.WriteLog(5, LogKind.Information, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// バグトレースならこれ
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void Trace(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=3
			logger.WriteLog(3, LogKind.Trace, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// バグトレースならこれ なるべくなら見てない内容
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void TraceL1(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=1
			logger.WriteLog(1, LogKind.Trace, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// バグ調査時にはこれ
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void Debug(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=3
			logger.WriteLog(3, LogKind.Debug, null, mb, fmt, args);
		}

		/// <summary>
		/// ログ書き込みメソッド
		///
		/// バグ調査時にはこれ なるべくなら見てない内容
		/// </summary>
		/// <param name="mb">MethodBase</param>
		/// <param name="fmt">[in] フォーマット文字列</param>
		/// <param name="args">[in] 可変長引数リスト</param>
		public static void DebugL1(MethodBase mb, string fmt, params object[] args)
		{
			if (IsNotActiveLogger(fmt, args))
			{
				return;
			}

			// level=1
			logger.WriteLog(1, LogKind.Debug, null, mb, fmt, args);
		}

		/// <summary>
		/// 例外の発生情報をログに書きこむ
		/// </summary>
		/// <param name="e">System.Exception 例外オブジェクト</param>
		public static void Write(Exception e)
		{
			// 動的なフォーマット文字列生成を避けるため、ダミー文字列で判定を行う。
			if (IsNotActiveLogger("{0}: {1}", StringUtil.GetClassName(e), e.Message))
			{
				return;
			}
			logger.WriteExceptionLog(3, e);
		}

		/// <summary>
		/// 例外の発生情報をログに書きこむ
		/// </summary>
		/// <param name="e">System.Exception 例外オブジェクト</param>
		public static void WriteL5(Exception e)
		{
			// 動的なフォーマット文字列生成を避けるため、ダミー文字列で判定を行う。
			if (IsNotActiveLogger("{0}: {1}", StringUtil.GetClassName(e), e.Message))
			{
				return;
			}
			logger.WriteExceptionLog(5, e);
		}

		/// <summary>
		/// ログ書き込み指定レベルが有効かどうかを持つかを判定するメソッド
		/// </summary>
		/// <param name="k">LogKind_の列挙型</param>
		/// <returns>
		/// 指定されたLogKind_種別のログを出力できる場合は真、できない場合は偽
		/// </returns>
		public static bool Valid(LogKind k)
		{
			// Without a registered logger, every kind reports as not loggable, even when the debug
			// file is being written.
			if (logger == null)
			{
				return false;
			}

			return logger.Valid(k);
		}

		private static bool IsNotActiveLogger(string fmt, params object[] args)
		{
			// A registered logger that reports itself available takes the call. Otherwise the
			// message goes to the fallback and the caller returns true.
			if ((logger != null) && logger.AvailabilityLogging())
			{
				return false;
			}

			try
			{
				// Fallback failures, such as a malformed format string or a locked file, are
				// swallowed so logging never throws to callers.
				writeAnywayLogBody(fmt, args);
			}
			catch (Exception)
			{
				// NOP
				// trace-onlyのログシナリオと複合する場合、エラーログが大量に出ることもあり得るため、NOP
			}
			return true;
		}

		private static void writeAnywayLogBody(string fmt, params object[] args)
		{
			// The lock serialises the one-time check, creation of the shared writer and each line
			// written.
			lock (writerLock)
			{
				writeAnywayLogBody2(fmt, args);
			}
		}

		private static void writeAnywayLogBody2(string fmt, params object[] args)
		{
			if (!isCheckDebugMode)
			{
				// The existence of "#nclib.log" in the program folder is the on/off switch; the
				// file is never created here.
				isNclibDebugMode = FileUtil.ExistFile(FileUtil.JoinPathName(ProcessUtil.GetProgramStoredPathName(), "#nclib.log"));
				isCheckDebugMode = true;
			}

			if (!isNclibDebugMode)
			{
				return;
			}

			if (writer == null)
			{
				// The file is opened in append mode with read sharing, so it can be viewed while
				// the process writes to it.
				writer = new StreamWriter(new FileStream(FileUtil.JoinPathName(ProcessUtil.GetProgramStoredPathName(), "#nclib.log"), FileMode.Append, FileAccess.Write, FileShare.Read, 1024, FileOptions.None), Encoding.UTF8, 1024);
				writer.AutoFlush = true;

				// The banner with the command line is written once per process, just before its
				// first line.
				writer.WriteLine();
				writer.WriteLine(StringUtil.Padding("-", 150, "-", true));
				writer.WriteLine(StringUtil.Format("  Program: {0}", Environment.CommandLine));
				writer.WriteLine(StringUtil.Padding("-", 150, "-", true));
			}

			DateTime dt = DateTime.Now;
			StringBuilder builder = new StringBuilder(1024);
			// The timestamp is local time as yyyy/MM/dd HH:mm:ss.fff.
			builder.AppendFormat("{0:D4}", dt.Year);
			builder.Append("/");
			builder.AppendFormat("{0:D2}", dt.Month);
			builder.Append("/");
			builder.AppendFormat("{0:D2}", dt.Day);
			builder.Append(" ");
			builder.AppendFormat("{0:D2}", dt.Hour);
			builder.Append(":");
			builder.AppendFormat("{0:D2}", dt.Minute);
			builder.Append(":");
			builder.AppendFormat("{0:D2}", dt.Second);
			builder.Append(".");
			builder.AppendFormat("{0:D3}", dt.Millisecond);
			builder.Append(" ");
			// The process ID is padded to 6 digits and the thread ID to 4, so pid 1234 and tid 56
			// give "001234.0056".
			builder.AppendFormat("{0:D6}.{1:D4}", ProcessUtil.GetCurrentProsessID(), ProcessUtil.GetCurrentThreadID());
			builder.Append(" ");
			builder.AppendFormat(fmt, args);

			writer.WriteLine(builder.ToString());
			writer.Flush();
		}
	}
}
