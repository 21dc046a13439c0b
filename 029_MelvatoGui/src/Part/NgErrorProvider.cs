/*
 * An ErrorProvider subclass whose only addition is a private component container, which each of
 * the three constructors creates through InitializeComponent.
 */
using System.Security.Permissions;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	public class NgErrorProvider : ErrorProvider
	{
		private System.ComponentModel.IContainer components;

		public NgErrorProvider()
		{
			InitializeComponent();
		}

		public NgErrorProvider(ContainerControl parentControl)
			: base(parentControl)
		{
			InitializeComponent();
		}

		public NgErrorProvider(System.ComponentModel.IContainer cont)
			: base(cont)
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// The container is disposed only on explicit disposal, and before the base provider
			// releases its own resources.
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
