using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Adds no behaviour to NumericUpDown. The container created in InitializeComponent is disposed
	/// along with the control.
	/// </summary>
	public class NgNumericUpDown : NumericUpDown
	{
		private System.ComponentModel.IContainer components;

		public NgNumericUpDown()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Dispose the member resource.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
