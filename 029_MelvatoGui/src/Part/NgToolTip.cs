using System.ComponentModel;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Adds no behaviour to ToolTip.
	/// </summary>
	public class NgToolTip : ToolTip
	{
		public NgToolTip()
		{
		}

		public NgToolTip(IContainer cont)
			: base(cont)
		{
		}
	}
}
