using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Adds no behaviour to CheckBox. The container created in InitializeComponent is disposed
	/// along with the control.
	/// </summary>
	public class NgCheckBox : CheckBox
	{
		private System.ComponentModel.IContainer components;

		public NgCheckBox()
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
