using System;
using System.Collections.Generic;
using System.Reflection;

using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 未ハンドル例外の発生をメールで通知するハンドラ。
	/// メールテンプレート "ExceptionHandler"（ExceptionHandler-TitleTemplate.txt / -BodyTemplate.txt / -List.txt）が
	/// ある場合だけ送信します。本文の {ProgramPath} {DateTime} {MachineName} {Message} を置き換えます。
	/// </summary>
	internal class EmailExceptionEventHandler : IExceptionEventHandler
	{
		/// <summary>
		/// メールテンプレートのキー
		/// </summary>
		internal const string TEMPLATE_KEY = "ExceptionHandler";

		public void Notity(EventArgs e, string appFullPath, DateTime now)
		{
			try
			{
				if (!MailTemplateUtil.ExistTemplate(TEMPLATE_KEY))
				{
					return;
				}
				Exception ex = ExceptionHandlerUtil.GetException(e);
				Dictionary<string, string> values = new Dictionary<string, string>();
				values.Add("ProgramPath", appFullPath);
				values.Add("DateTime", now.ToString("yyyy/MM/dd HH:mm:ss"));
				values.Add("MachineName", Environment.MachineName);
				values.Add("Message", ex == null ? string.Empty : ExceptionHandlerUtil.CreateLogMessage(ex, string.Empty));

				int errorNo;
				new NcMailSender(true).Send(TEMPLATE_KEY, MailTemplateUtil.CreateToAddressList(TEMPLATE_KEY), values, values, out errorNo);
			}
			catch (Exception exc)
			{
				NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcCom] 例外のメール通知に失敗しました：{0} {1}", StringUtil.GetClassName(exc), exc.Message);
			}
		}
	}
}
