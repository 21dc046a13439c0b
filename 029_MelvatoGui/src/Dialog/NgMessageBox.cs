using System.Windows.Forms;

namespace Melvato.Gui.Dialog
{
	/// <summary>
	/// 標準メッセージボックス: shows NgMessageDialog modally and answers the button pressed.
	/// A message "#" plus an eight-character message ID (e.g. "#NNW-4010") is looked up in the
	/// message catalogue by the dialog.
	/// </summary>
	public static class NgMessageBox
	{
		/// <summary>
		/// メッセージボックスを表示します。
		/// </summary>
		/// <returns>押されたボタン</returns>
		public static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(message, title, buttons, icon, null);
		}

		/// <summary>
		/// 付加的windowを含むメッセージボックスを表示します。
		/// </summary>
		/// <returns>押されたボタン</returns>
		public static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon, Control additional)
		{
			using (NgMessageDialog dialog = new NgMessageDialog(message, title, buttons, icon, additional))
			{
				dialog.ShowDialog();
				return dialog.clickButtonResult;
			}
		}

		/// <summary>
		/// OKボタンだけのメッセージボックスを表示します。
		/// </summary>
		public static DialogResult ShowMessage(string message, string title, MessageBoxIcon icon)
		{
			return Show(message, title, MessageBoxButtons.OK, icon);
		}

		/// <summary>
		/// エラーアイコンとOKボタンのメッセージボックスを表示します。
		/// </summary>
		public static DialogResult ShowErrorMessage(string message, string title)
		{
			return Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// メッセージIDで指定したメッセージを表示します。
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="msgNo">メッセージID (e.g. "MCN-8070")</param>
		public static DialogResult MnShow(string title, MessageBoxButtons buttons, MessageBoxIcon icon, string msgNo)
		{
			return Show("#" + msgNo, title, buttons, icon);
		}

		/// <summary>
		/// メッセージIDで指定したエラーメッセージを表示します。
		/// </summary>
		public static DialogResult MnShowErrorMessage(string title, string msgNo)
		{
			return MnShow(title, MessageBoxButtons.OK, MessageBoxIcon.Error, msgNo);
		}
	}
}
