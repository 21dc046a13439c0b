using System;
using System.Diagnostics;
using System.IO;

using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 未ハンドル例外の発生をWindowsイベントログ（エラー）に出力するハンドラ
	/// </summary>
	internal class EvLogExceptionEventHandler : IExceptionEventHandler
	{
		public void Notity(EventArgs e, string appFullPath, DateTime now)
		{
			Exception ex = ExceptionHandlerUtil.GetException(e);
			string message = string.Format("{0} ({1:yyyy/MM/dd HH:mm:ss})", appFullPath, now);
			if (ex != null)
			{
				message = ExceptionHandlerUtil.CreateLogMessage(ex, message);
			}
			// EventLogUtil は失敗しても例外を出さない
			EventLogUtil.WriteEventLog(Path.GetFileNameWithoutExtension(appFullPath), message, EventLogEntryType.Error);
		}
	}
}
