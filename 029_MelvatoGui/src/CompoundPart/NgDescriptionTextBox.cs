using System.Windows.Forms;

namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// Adds no behaviour to TextBox; used for read-only description text. The container created in
	/// InitializeComponent is disposed along with the control.
	/// </summary>
	public class NgDescriptionTextBox : TextBox
	{
		private System.ComponentModel.IContainer components;

		public NgDescriptionTextBox()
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
