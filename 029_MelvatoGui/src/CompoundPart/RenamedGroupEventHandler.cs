using System.Windows.Forms;

namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// RenamedGroupEventHandler の概要の説明です。
	/// </summary>
	public delegate void RenamedGroupEventHandler(object sender,NodeLabelEditEventArgs e,long id,string name);
}
