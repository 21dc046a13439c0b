using System;
using System.Diagnostics;
using System.Text;

using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 未ハンドル例外の内容をテキストファイル（例外ログ）に出力する通知ハンドラ
	/// </summary>
	internal class TextExceptionEventHandler : IExceptionEventHandler
	{
		/// <summary>
		/// 例外ログを出力します。書き込めない場合はログ設定 Logger.AlternativeLogPath の場所に出力します。
		/// </summary>
		public void Notity(EventArgs e, string appFullPath, DateTime now)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Program : {0}", appFullPath).AppendLine();
			sb.AppendFormat("Date    : {0:yyyy/MM/dd HH:mm:ss}", now).AppendLine();
			sb.AppendFormat("Process : {0}", Process.GetCurrentProcess().Id).AppendLine();
			sb.AppendFormat("Machine : {0} / User : {1}", Environment.MachineName, Environment.UserName).AppendLine();
			sb.AppendFormat("OS      : {0} / .NET {1}", Environment.OSVersion, Environment.Version).AppendLine();
			sb.AppendLine();

			Exception ex = ExceptionHandlerUtil.GetException(e);
			if (ex != null)
			{
				sb.Append(ExceptionHandlerUtil.CreateLogMessage(ex, "アプリケーションで捕捉されない例外が発生しました。"));
			}
			else
			{
				sb.AppendLine("アプリケーションで捕捉されない例外が発生しました。");
			}

			string path = ExceptionHandlerUtil.MakeClashLogPath(appFullPath, now);
			try
			{
				ExceptionHandler.WriteLogFile(path, sb.ToString());
			}
			catch (Exception)
			{
				ExceptionHandler.WriteAlternativeLog(ref path, sb.ToString());
			}
			ExceptionHandlerUtil.LastClashLogPath = path;
		}
	}
}
