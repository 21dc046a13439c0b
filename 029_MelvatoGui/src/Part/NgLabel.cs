/*
 * A Label subclass whose only addition is a private component container, created in the
 * constructor and disposed with the label when disposing is true.
 */
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	// ラベル
	public class NgLabel : Label
	{
		private System.ComponentModel.IContainer components;

		public NgLabel()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
