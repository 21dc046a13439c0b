namespace Melvato.Gui.CompoundPart
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Control that keeps a button's state (pressed, mouse over, default, disabled) in State for
	/// subclasses that paint themselves, and clicks like a button.
	/// </summary>
	public abstract class StateButtonBase : Control, IButtonControl
	{
		private StateButtonState state;

		protected StateButtonBase()
		{
			this.SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true);
		}

		/// <summary>
		/// Current state bits; every change repaints the control.
		/// </summary>
		[Browsable(false)]
		public StateButtonState State
		{
			get
			{
				return this.Enabled ? this.state : (this.state | StateButtonState.Disabled);
			}
			protected set
			{
				if (value != this.state)
				{
					this.state = value;
					this.Invalidate();
				}
			}
		}

		[DefaultValue(DialogResult.None)]
		public DialogResult DialogResult
		{
			get;
			set;
		}

		public void NotifyDefault(bool value)
		{
			this.State = value ? (this.state | StateButtonState.Default) : (this.state & ~StateButtonState.Default);
		}

		/// <summary>
		/// Raises Click as a mouse click would, only while the button can be clicked.
		/// </summary>
		public void PerformClick()
		{
			if (this.Enabled && this.Visible)
			{
				this.OnClick(EventArgs.Empty);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			Form form = this.FindForm();
			if (form != null && this.DialogResult != DialogResult.None)
			{
				form.DialogResult = this.DialogResult;
			}
			base.OnClick(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			this.State = this.state | StateButtonState.MouseHover;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.State = this.state & ~(StateButtonState.MouseHover | StateButtonState.Pressed);
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.State = this.state | StateButtonState.Pressed;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.State = this.state & ~StateButtonState.Pressed;
			}
			base.OnMouseUp(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			this.Invalidate();
			base.OnEnabledChanged(e);
		}
	}
}
