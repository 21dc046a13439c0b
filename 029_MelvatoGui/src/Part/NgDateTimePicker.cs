using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Adds no behaviour to DateTimePicker. The container created in InitializeComponent is disposed
	/// along with the control.
	/// </summary>
	public class NgDateTimePicker : DateTimePicker
	{
		private System.ComponentModel.IContainer components;

		public NgDateTimePicker()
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
