using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Balloon tip shown at a point of a control, closing by itself after CloseTime.
	/// Create sets the control the points refer to; Show and Hide show and close the balloon.
	/// </summary>
	public class NgBalloonToolTip : Component
	{
		private ToolTip toolTip;
		private Control owner;
		private DateTime shownUntil = DateTime.MinValue;

		public NgBalloonToolTip()
		{
			this.toolTip = new ToolTip();
			this.toolTip.IsBalloon = true;
			this.CloseTime = 5000;
		}

		/// <summary>
		/// Whether the balloon offers a close box.
		/// </summary>
		[DefaultValue(false)]
		public bool CloseBox
		{
			get;
			set;
		}

		/// <summary>
		/// Milliseconds the balloon stays shown.
		/// </summary>
		[DefaultValue(5000)]
		public int CloseTime
		{
			get;
			set;
		}

		/// <summary>
		/// True from Show until Hide or until CloseTime has passed.
		/// </summary>
		[Browsable(false)]
		public bool Visible
		{
			get { return !this.IsDisposed && this.owner != null && DateTime.Now < this.shownUntil; }
		}

		[Browsable(false)]
		public bool IsDisposed
		{
			get;
			private set;
		}

		/// <summary>
		/// Sets the control in whose client coordinates Show places the balloon.
		/// </summary>
		public void Create(Control parent)
		{
			if (this.owner != null && this.owner != parent)
			{
				this.Hide();
			}
			this.owner = parent;
		}

		public void Show(string message, string title, ToolTipIcon icon, Point location)
		{
			if (this.owner == null)
			{
				return;
			}

			this.toolTip.ToolTipTitle = title ?? string.Empty;
			this.toolTip.ToolTipIcon = icon;
			this.toolTip.Show(message, this.owner, location, this.CloseTime);
			this.shownUntil = DateTime.Now.AddMilliseconds(this.CloseTime);
		}

		public void Hide()
		{
			if (this.owner != null)
			{
				this.toolTip.Hide(this.owner);
			}
			this.shownUntil = DateTime.MinValue;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.toolTip != null)
			{
				this.toolTip.Dispose();
			}
			this.IsDisposed = true;
			base.Dispose(disposing);
		}
	}
}
