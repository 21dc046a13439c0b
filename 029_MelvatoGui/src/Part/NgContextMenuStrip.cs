using System.ComponentModel;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Adds no behaviour to ContextMenuStrip.
	/// </summary>
	public class NgContextMenuStrip : ContextMenuStrip
	{
		public NgContextMenuStrip()
		{
		}

		public NgContextMenuStrip(IContainer container)
			: base(container)
		{
		}
	}
}
