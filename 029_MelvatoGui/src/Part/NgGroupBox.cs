/*
 * A GroupBox that can draw its own border in a chosen style and color instead of the standard
 * frame. Setting BorderStyle or BorderColor invalidates the control; OnPaint then leaves painting
 * to GroupBox for None, or otherwise draws the border and the caption itself, falling back to
 * GroupBox painting if that throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	// グループボックス
	public class NgGroupBox : GroupBox
	{
		private Color borderColor;
		private BorderStyleExtentions borderStyle;

		private System.ComponentModel.IContainer components;

		public NgGroupBox()
		{
			InitializeComponent();

			this.BorderStyle = BorderStyleExtentions.None;
			this.BorderColor = SystemColors.ControlDark;
		}

		#region プロパティ
		// コントロールの枠線の色
		[Category("Appearance")]
		[DefaultValue(typeof(SystemColors), "ControlDark")]
		[Description("コントロールの枠線の色を取得または設定します。")]
		public Color BorderColor
		{
			get
            {
				return borderColor;
			}
			set
            {
				borderColor = value;
				Invalidate();
			}
		}

		// コントロールの枠線の種類
		[Category("Appearance")]
		[DefaultValue(BorderStyleExtentions.None)]
		[Description("独自で枠線描画を行う場合にコントロールの枠線の種類を指定します。")]
		public BorderStyleExtentions BorderStyle
		{
			get
            {
				return borderStyle;
			}
			set
            {
                // 適合しない
                if (value == BorderStyleExtentions.Solid3D ||
					value == BorderStyleExtentions.Dual ||
					value == BorderStyleExtentions.DropShadow)
                {
                    // Thrown before the field is assigned, so the previous style is kept.
                    throw new NotSupportedException();
				}

				borderStyle = value;
				Invalidate();
			}
		}
		#endregion

		#region オーバーライド
		protected override void OnPaint(PaintEventArgs e)
        {
			if (this.BorderStyle == BorderStyleExtentions.None)
			{
				base.OnPaint(e);
				return;
			}
			try
			{
				var size = TextRenderer.MeasureText(e.Graphics, this.Text + ".", this.Font);
				var rect = new Rectangle();
				rect = this.ClientRectangle;
				// The border's top edge is moved down by half the caption height, so the line runs
				// through the middle of the caption.
				rect.Y = rect.Y + (size.Height / 2);
				rect.Height = rect.Height - (size.Height / 2);
				switch (BorderStyle)
                {
					case BorderStyleExtentions.Solid:
						ControlPaint.DrawBorder(e.Graphics, rect, BorderColor, ButtonBorderStyle.Solid);
						break;
					case BorderStyleExtentions.Dot:
						ControlPaint.DrawBorder(e.Graphics, rect, BorderColor, ButtonBorderStyle.Dotted);
						break;
					case BorderStyleExtentions.Dash:
						ControlPaint.DrawBorder(e.Graphics, rect, BorderColor, ButtonBorderStyle.Dashed);
						break;
					case BorderStyleExtentions.Inset:
						ControlPaint.DrawBorder(e.Graphics, rect, BorderColor, ButtonBorderStyle.Inset);
						break;
					case BorderStyleExtentions.Outset:
						ControlPaint.DrawBorder(e.Graphics, rect, BorderColor, ButtonBorderStyle.Outset);
						break;
					case BorderStyleExtentions.Groove:
						// Groove and Ridge draw 3D borders that ignore BorderColor.
						ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.Etched);
						break;
					case BorderStyleExtentions.Ridge:
						ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.Bump);
						break;
				}
				rect = this.ClientRectangle;
				// The caption box sits 6 px in from the left edge, or from the right edge when
				// RightToLeft is Yes, and is filled with BackColor to blank out the border behind
				// the text.
				rect.X = this.RightToLeft == RightToLeft.Yes ? rect.X + rect.Width - size.Width - 6 : rect.X + 6;
				rect.Width = size.Width;
				rect.Height = size.Height;
				e.Graphics.FillRectangle(new SolidBrush(this.BackColor), rect);
				e.Graphics.DrawString(Text, this.Font, new SolidBrush(this.ForeColor), rect);
			}
			catch
            {
				// On any drawing error the standard GroupBox painting is used instead.
				base.OnPaint(e);
			}
		}
        #endregion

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
            this.components = new System.ComponentModel.Container();
        }
    }
}
