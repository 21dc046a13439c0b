/*
 * Draws a horizontal or vertical line as a label whose background color is the line color and
 * whose cross dimension is pinned to a thickness. Setting LineType fixes the orientation and the
 * flat or 3D border, then resets Thickness to that kind's minimum. Thickness resizes the control,
 * and SetBoundsCore keeps any later resize from changing the cross dimension. Text, AutoSize,
 * BackColor and BorderStyle are hidden from the designer, and their setters mostly drop values
 * outside the internal updates guarded by IsChangingProperty, so LineType, LineColor and Thickness
 * decide the look.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// 直線
	/// </summary>
	public class NgLine : NgLabel
	{
		/// <summary>
		/// 縦横の幅の最小値（2Dの場合）
		/// </summary>
		private const int SIZE_2D_MIN = 1;
		/// <summary>
		/// 縦横の幅の最小値（3Dの場合）
		/// </summary>
		private const int SIZE_3D_MIN = 2;

		/// <summary>
		/// 水平かどうか
		/// </summary>
		private bool IsHorizontal;
		/// <summary>
		/// 3Dかどうか
		/// </summary>
		private bool Is3D;

		/// <summary>
		/// プロパティ同士の依存で、
		/// プロパティの値を変更するのが禁止になっているプロパティの値を
		/// 変更する場合に使用します。
		/// </summary>
		private bool IsChangingProperty;

		private System.ComponentModel.IContainer components;

		private LineType lineType;
		/// <summary>
		/// 線の種別を取得または設定します。
		/// </summary>
		[Browsable(true)]
		[Description("直線の種別を取得または設定します。値を変更する時、プロパティ Thickness の値を初期化します。")]
		[DefaultValue(typeof(LineType), "Melvato.Gui.Part.LineType.Horizontal2D")]
		public LineType LineType
		{
			get
			{
				return lineType;
			}
			set
			{
				lineType = value;
				// Raised so the BorderStyle override accepts the assignments in the switch below;
				// it is lowered again before Thickness is reset.
				IsChangingProperty = true;
				// A value outside the four listed kinds leaves IsHorizontal, Is3D and the border
				// as they were.
				switch (lineType)
				{
					case LineType.Horizontal2D:

						IsHorizontal = true;
						Is3D = false;
						BorderStyle = BorderStyle.None;
						break;

					case LineType.Vertical2D:

						IsHorizontal = false;
						Is3D = false;
						BorderStyle = BorderStyle.None;
						break;

					case LineType.Horizontal3D:

						IsHorizontal = true;
						Is3D = true;
						BorderStyle = BorderStyle.Fixed3D;
						break;

					case LineType.Vertical3D:

						IsHorizontal = false;
						Is3D = true;
						BorderStyle = BorderStyle.Fixed3D;
						break;
				}
				IsChangingProperty = false;
				// Every kind change resets the thickness, so a 3D line that was 5 thick becomes 2
				// and a 2D line becomes 1; this also resizes the control.
				Thickness = Is3D ? SIZE_3D_MIN : SIZE_2D_MIN;

			}
		}

		private int thickness;
		/// <summary>
		/// 線の太さを取得または設定します。
		/// プロパティ LineType が平面(2D)線の場合は最小値は1、立体(3D)線の場合は最小値は2です。
		/// </summary>
		[Browsable(true)]
		[Description(
			 "線の太さを取得または設定します。" +
			 "プロパティ LineType が平面(2D)線の場合は最小値は1、立体(3D)線の場合は最小値は2です。"
		)]
		[DefaultValue(1)]
		public int Thickness
		{
			get
			{
				return thickness;
			}
			set
			{
				if (lineType == LineType.None)
				{
					return;
				}
				// Example: with a 3D kind a value of 1 throws, while with a 2D kind 1 is accepted;
				// 0 or a negative value throws for any kind other than None.
				if (Is3D && value < SIZE_3D_MIN
					|| !Is3D && value < SIZE_2D_MIN)
				{
					throw new ArgumentOutOfRangeException("Thickness");
				}
				// Stored before Size is assigned because the Size change goes through
				// SetBoundsCore, which reads this field to size the cross dimension.
				thickness = value;
				if (IsHorizontal)
				{
					this.Size = new Size(this.Size.Width, thickness);
				}
				else
				{
					this.Size = new Size(thickness, this.Size.Height);
				}
			}
		}

		/// <summary>
		/// 線の色を取得または設定します。このプロパティは基底クラスのプロパティ BackColor をオーバーライドします。
		/// </summary>
		[Browsable(true)]
		[Description("線の色を取得または設定します。")]
		[DefaultValue(typeof(Color), "Black")]
		public Color LineColor
		{
			get { return base.BackColor; }
			// Writes the base color directly, bypassing this class's BackColor override, which
			// drops assignments outside internal updates.
			set { base.BackColor = value; }
		}

		[Browsable(false)]
		public override BorderStyle BorderStyle
		{
			get
			{
				return base.BorderStyle;
			}
			set
			{
				// Border changes are accepted only from inside the LineType setter, or at any time
				// while the kind is None.
				if (IsChangingProperty || lineType == LineType.None)
				{
					base.BorderStyle = value;
				}
			}
		}

		[Browsable(false)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			// Assignments are dropped, so a line never shows text.
			set { }
		}

		[Browsable(false)]
		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				if (IsChangingProperty)
				{
					base.AutoSize = value;
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(typeof(Color), "Black")]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				if (IsChangingProperty)
				{
					base.BackColor = value;
				}
			}
		}

		/// <summary>
		/// Whatever bounds are requested, the height of a horizontal line or the width of a
		/// vertical one is replaced with thickness. For example, resizing a horizontal line that is
		/// 1 thick to 300x40 yields 300x1. With kind None the requested bounds pass through
		/// unchanged.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (lineType == LineType.None)
			{
				base.SetBoundsCore(x, y, width, height, specified);
				return;
			}
			if (IsHorizontal)
			{
				base.SetBoundsCore(x, y, width, thickness, specified);
			}
			else
			{
				base.SetBoundsCore(x, y, thickness, height, specified);
			}
		}

		public NgLine()
		{
			InitializeComponent();

			// Raised so the AutoSize write below is accepted. The LineType setter lowers the flag
			// at its end, so AutoSize has to be set before LineType.
			IsChangingProperty = true;
			AutoSize = false;
			LineColor = System.Drawing.Color.Black;
			LineType = LineType.Horizontal2D;
			Thickness = SIZE_2D_MIN;
			IsChangingProperty = false;

			// 再描画
			this.Invalidate();
		}

		#region Component Designer generated code
		/// <summary>
		/// このメソッドはデザイナでのサポートに必要です。何も編集しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

	}
}
