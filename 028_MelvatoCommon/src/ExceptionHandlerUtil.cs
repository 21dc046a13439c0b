using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 未ハンドル例外ハンドラ（<see cref="ExceptionHandler"/>と各通知ハンドラ）の共通処理
	/// </summary>
	internal static class ExceptionHandlerUtil
	{
		/// <summary>
		/// メッセージIDだけのメッセージ（例 "NFW-1022"）
		/// </summary>
		private static readonly Regex messageIdPattern = new Regex(@"^[A-Za-z]{2,5}-[0-9]{4}$");

		/// <summary>
		/// テキスト通知ハンドラが最後に書き込んだ例外ログのパス（ウィンドウ通知の詳細画面で表示する）
		/// </summary>
		internal static string LastClashLogPath { get; set; }

		/// <summary>
		/// 例外の内容（内部例外を含む）をログ用のメッセージにします。
		/// </summary>
		/// <param name="ex">例外</param>
		/// <param name="message">先頭に付けるメッセージ</param>
		/// <returns>ログ用メッセージ</returns>
		public static string CreateLogMessage(Exception ex, string message)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(message);
			int level = 0;
			for (Exception e = ex; e != null; e = e.InnerException)
			{
				sb.AppendFormat("[{0}] {1}: {2}", level++, StringUtil.GetClassName(e), ReplaceMessageIdToMessageIfPossible(e.Message));
				sb.AppendLine();
				sb.AppendFormat("    Source: {0}", e.Source);
				sb.AppendLine();
				if (e.StackTrace != null)
				{
					sb.AppendLine(e.StackTrace);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// 実行中のプログラムのフルパスを返します。
		/// </summary>
		public static string GetOwnPath()
		{
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry != null && !String.IsNullOrEmpty(entry.Location))
			{
				return entry.Location;
			}
			try
			{
				return Process.GetCurrentProcess().MainModule.FileName;
			}
			catch (Exception)
			{
				return AppDomain.CurrentDomain.FriendlyName;
			}
		}

		/// <summary>
		/// メッセージがメッセージIDだけの場合、メッセージ定義の内容に置き換えます。
		/// 置き換えられない場合はそのまま返します。
		/// </summary>
		public static string ReplaceMessageIdToMessageIfPossible(string message)
		{
			if (String.IsNullOrEmpty(message) || !messageIdPattern.IsMatch(message.Trim()) || !NcManager.IsRunning())
			{
				return message;
			}
			try
			{
				string text = NcMessage.GetMessage(message.Trim());
				return String.IsNullOrEmpty(text) ? message : string.Format("[{0}] {1}", message.Trim(), text);
			}
			catch (Exception)
			{
				return message;
			}
		}

		/// <summary>
		/// 例外イベント引数から例外を取り出します。
		/// </summary>
		internal static Exception GetException(EventArgs e)
		{
			if (e is ThreadExceptionEventArgs)
			{
				return (e as ThreadExceptionEventArgs).Exception;
			}
			if (e is UnhandledExceptionEventArgs)
			{
				return (e as UnhandledExceptionEventArgs).ExceptionObject as Exception;
			}
			return null;
		}

		/// <summary>
		/// 例外ログのファイルパスを作成します。
		/// フレームワーク起動中はトレースフォルダ、それ以外は一時フォルダに作成します。
		/// </summary>
		internal static string MakeClashLogPath(string appFullPath, DateTime now)
		{
			string dir = null;
			try
			{
				if (NcManager.IsRunning())
				{
					dir = NcEnvironment.TraceLogDirectoryPathName;
				}
			}
			catch (Exception)
			{
				dir = null;
			}
			if (String.IsNullOrEmpty(dir))
			{
				dir = Path.GetTempPath();
			}
			string name = string.Format("{0}_Exception_{1:yyyyMMdd_HHmmss}.log", Path.GetFileNameWithoutExtension(appFullPath), now);
			return FileUtil.JoinPathName(dir, name);
		}
	}
}
