using System.Windows.Forms;

namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// 文書ボタンの押下通知用デリゲート
	/// </summary>
	public delegate void MouseMovedDownEventHandler(object sender,MouseEventArgs e,bool flg);
}
