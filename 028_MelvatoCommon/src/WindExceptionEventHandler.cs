using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 未ハンドル例外の発生をメッセージボックスで通知するハンドラ。
	/// 利用者が詳細を求めた場合は <see cref="DetailDlg"/> で例外の内容と例外ログの場所を表示します。
	/// </summary>
	internal class WindExceptionEventHandler : IExceptionEventHandler
	{
		static WindExceptionEventHandler()
		{
			NcFixedMessage.AddMessage("WindExceptionEventHandler-Title",
				"アプリケーションエラー ({0})",
				"Application error ({0})",
				"應用錯誤 ({0})",
				"应用程序错误 ({0})");
			NcFixedMessage.AddMessage("WindExceptionEventHandler-Message",
				"アプリケーションで問題が発生しました。\n{0}\n\n詳細を表示しますか？",
				"A problem occurred in the application. \n{0}\n\nDo you want to see the details?",
				"應用程式發生問題。\n{0}\n\n是否顯示詳情？",
				"应用程序发生问题。\n{0}\n\n是否显示详细内容？");
		}

		public void Notity(EventArgs e, string appFullPath, DateTime now)
		{
			try
			{
				Exception ex = ExceptionHandlerUtil.GetException(e);
				string title = NcFixedMessage.GetMessage("WindExceptionEventHandler-Title", Path.GetFileName(appFullPath));
				string text = NcFixedMessage.GetMessage("WindExceptionEventHandler-Message",
					ex == null ? string.Empty : ExceptionHandlerUtil.ReplaceMessageIdToMessageIfPossible(ex.Message));
				if (MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
				{
					using (DetailDlg dlg = new DetailDlg(ex, ExceptionHandlerUtil.LastClashLogPath))
					{
						dlg.ShowDialog();
					}
				}
			}
			catch (Exception exc)
			{
				NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcCom] 例外の画面通知に失敗しました：{0} {1}", StringUtil.GetClassName(exc), exc.Message);
			}
		}
	}
}
