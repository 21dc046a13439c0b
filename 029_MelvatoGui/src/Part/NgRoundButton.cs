/*
 * Draws a round push button on top of NgButton: each paint clears to the parent's background
 * color, then layers an optional groove, a gradient edge and a face shaded by bevel and ridge
 * widths, moving one rectangle inward as each layer is drawn, before adding hover and focus
 * overlays, image and text, and finally setting the control's region to an ellipse. Mouse, key,
 * click and focus handlers only update the hasEntered, hasPressed and hasFocus flags, the light
 * angle and a one-pixel press offset, then call Invalidate so OnPaint redraws from those fields.
 * With Toggle set, presses flip Pushed instead of following the mouse or key; with Unique set, the
 * Pushed setter releases sibling round buttons so one stays pressed within a parent. EdgeStyle
 * holds the three layer widths as non-negative pixel counts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

using Melvato.Gui.Design;

namespace Melvato.Gui.Part
{
	#region NgRoundButton
	/// <summary>
	/// 丸いボタンコントロールです。
	/// </summary>
	[Description("丸いボタンコントロールです。")]
	[ToolboxBitmap(typeof(Button))]
	public class NgRoundButton : NgButton
	{
		#region EdgeStyle
		/// <summary>
		/// エッジスタイルのクラスです。
		/// </summary>
		[TypeConverter(typeof(Melvato.Gui.Design.GenericTypeConverter<NgRoundButton.EdgeStyle>))]
		public class EdgeStyle : IEquatable<EdgeStyle>
		{
			#region private field
			/// <summary>
			/// Pixel widths of the groove, ridge and bevel layers; the property setters keep each
			/// at zero or above.
			/// </summary>
			private int groove;
			private int ridge;
			private int bevel;
			#endregion


			#region constructor
			/// <summary>
			/// 初期化無しのコンストラクタです。
			/// </summary>
			public EdgeStyle()
			{
				// All three start at zero, so a style built without arguments draws no groove,
				// bevel or ridge.
				this.Bevel = 0;
				this.Groove = 0;
				this.Ridge = 0;
			}
			/// <summary>
			/// 引数があってもなくても使える既定のコンストラクタです。
			/// </summary>
			/// <param name="args"></param>
			public EdgeStyle(params object[] args)
				: this()
			{
				if (args != null)
				{
					var i = 0;

					// Arguments are read by position, 0 as Bevel, 1 as Groove and 2 as Ridge;
					// further arguments, nulls and values whose text is not an int are skipped and
					// leave that width at zero, and a parsed negative is dropped by the setter.
					// For example ("3", null, 2) gives Bevel 3, Groove 0, Ridge 2.
					for (var t = 0; t < args.Length; t++)
					{
						if (args[t] != null)
						{
							try
							{
								if (int.TryParse(args[t].ToString(), out i))
								{
									switch (t)
									{
										case 0: this.Bevel = i; break;
										case 1: this.Groove = i; break;
										case 2: this.Ridge = i; break;
									}
								}
							}
							catch { }
						}
					}
				}
			}
			/// <summary>
			/// 引数付きのコンストラクタです。
			/// </summary>
			/// <param name="bevel">縁取り</param>
			/// <param name="groove">くぼみ</param>
			/// <param name="ridge">浮き出し</param>
			public EdgeStyle(int bevel, int groove, int ridge)
				: this()
			{
				this.Bevel = bevel;
				this.Groove = groove;
				this.Ridge = ridge;
			}
			#endregion


			#region public property
			/// <summary>
			/// 空のインスタンスを取得します。デザイナ用です。
			/// </summary>
			public static EdgeStyle Empty
			{
				// Returns a new all-zero instance on each read, so a caller may change it without
				// affecting any other holder.
				get { return new EdgeStyle(0, 0, 0); }
			}
			#endregion


			#region public method
			/// <summary>
			/// 文字列化します。
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				// Writes bevel, groove and ridge in the same order the params constructor reads
				// them, e.g. "2,1,0".
				return string.Format("{0},{1},{2}", this.bevel, this.groove, this.ridge);
			}
			#endregion




			#region property
			/// <summary>
			/// 外側の境界線の種類 (くぼみ) を設定または取得します。
			/// </summary>
			[Bindable(true)]
			[Category("Appearance")]
			[Description("縁取りのくぼみの幅を設定または取得します。")]
			[DefaultValue(0)]
			public int Groove
			{
				get { return this.groove; }
				set
				{
					// A negative value is ignored and the previous width kept; Ridge and Bevel use
					// the same check.
					if (-1 < value) { this.groove = value; }
				}
			}
			/// <summary>
			/// 内側の境界線の種類 (浮き出し) を設定または取得します。
			/// </summary>
			[Bindable(true)]
			[Category("Appearance")]
			[Description("縁取りの浮き出しの高さを設定または取得します。")]
			[DefaultValue(0)]
			public int Ridge
			{
				get { return this.ridge; }
				set
				{
					if (-1 < value) { this.ridge = value; }
				}
			}
			/// <summary>
			/// 境界線 (縁取り) の幅を設定または取得します。
			/// </summary>
			[Bindable(true)]
			[Category("Appearance")]
			[Description("縁取りの幅を設定または取得します。")]
			[DefaultValue(0)]
			public int Bevel
			{
				get { return this.bevel; }
				set
				{
					if (-1 < value) { this.bevel = value; }
				}
			}
			#endregion




			#region IEquatable<EdgeStyle> メンバー
			/// <summary>
			/// ハッシュ値を取得します。
			/// </summary>
			/// <returns></returns>
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
			/// <summary>
			/// インスタンスの内容が等しいかどうか返します。
			/// </summary>
			/// <param name="other"></param>
			/// <returns></returns>
			public bool Equals(EdgeStyle other)
			{
				// Compares the three widths by value; null is never equal.
				if (other == null) { return false; }
				return this.Bevel == other.Bevel
					&& this.Groove == other.Groove
					&& this.Ridge == other.Ridge;
			}

			#endregion
		}
		#endregion

		#region private const
		/// <summary>
		/// Gradient angles in degrees, 180 apart, so pressing turns the edge gradient around and
		/// the light seems to come from the opposite corner.
		/// </summary>
		private struct LightAngle
		{
			public const float Up = 50F;
			public const float Down = 230F;
		}
		#endregion

		#region private field
		private EdgeStyle edgeStyle;
		private ButtonState buttonState;
		/// <summary>
		/// Starts equal to LightAngle.Up, the released look; buttonDown and buttonUp switch it.
		/// </summary>
		private float lightAngle = 50F;
		private Color buttonColor;
		/// <summary>
		/// Edge inset chosen on each paint by GetEdgeWidth, either 1 or 2 pixels.
		/// </summary>
		private int edgeWidth;
		/// <summary>
		/// 1 while pressed and 0 otherwise; added to the face and text positions so the pressed
		/// face moves one pixel down and right.
		/// </summary>
		private int buttonPressOffset;
		private bool hasEntered;
		private bool hasPressed;
		private bool hasFocus;

		/// <summary>
		/// bpath is rebuilt by each DrawButton call and shapes its gradient brush; gpath is rebuilt
		/// by each SetClickableRegion call and becomes the control's Region.
		/// </summary>
		private GraphicsPath bpath;
		private GraphicsPath gpath;
		#endregion

		#region public enum
		/// <summary>
		/// フォーカスを取得した時の外観に関する値を指定します。
		/// </summary>
		public enum FocusStyles
		{
			/// <summary>
			/// 常に正常な外観で表示されます。
			/// </summary>
			None = 0,
			/// <summary>
			/// 境界線が縁取られ正常とは異なる外観で表示されます。
			/// </summary>
			Edged,
			/// <summary>
			/// 背景色が塗られて正常とは異なる外観で表示されます。
			/// </summary>
			Fill
		}
		/// <remarks>
		/// <para>Hover : マウスカーソルがコントロールの直上にある状態</para>
		/// </remarks>
		/// <summary>
		/// マウスが直上にある時の外観に関する値を指定します。
		/// </summary>
		public enum HoverStyles
		{
			/// <summary>
			/// 	<para>常に正常な外観で表示されます。</para>
			/// </summary>
			None = 0,
			/// <summary>
			/// 境界線が縁取られ正常とは異なる外観で表示されます。
			/// </summary>
			Edged,
			/// <summary>
			/// 背景色が塗られて正常とは異なる外観で表示されます。
			/// </summary>
			Fill
		}
		#endregion




		#region public constructor
		/// <summary>
		/// 既定のコンストラクタです。
		/// </summary>
		public NgRoundButton()
		{
			// Starts with all widths at zero, so unless Edge is changed only the edge ring and
			// face are drawn.
			this.Edge = new EdgeStyle() ;
			// Opaque stops the system from erasing the background before painting; OnPaint clears
			// the whole area itself with the parent's color.
			this.SetStyle(ControlStyles.Opaque, true);
			this.FocusStyle = FocusStyles.Edged;
			this.HoverStyle = HoverStyles.Edged;
		}
		#endregion




		#region public method
		/// <summary>
		/// コントロールを描画します。ビットマップも重ねて表示します。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// The face color is read from BackColor on every paint, so a BackColor change needs
			// only a repaint.
			buttonColor = this.BackColor;

			var g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// 外形の境界線の厚さと、レンダリングされるエレメントの幅を決める為の変数
			var rect = this.ClientRectangle;
			// A client under 50 pixels in either dimension gets a one-pixel edge inset, a larger
			// one two.
			edgeWidth = GetEdgeWidth(rect);

			// Clearing first lets the corners outside the ellipse match the parent. Only an
			// unpressed Flat button with no groove, or an unpressed Popup button without the mouse
			// over it, is drawn as a bare outline; every other case, including all Standard and
			// System buttons, gets the full groove, edge and face.
			FillBackground(g, rect);


			// 押された状態では無い かつ
			if (!hasPressed
				// フラットタイプ かつ くぼみが無い または
				&& ((this.FlatStyle == FlatStyle.Flat && Edge.Groove == 0)
				// ポップアップタイプ かつ 上にマウスカーソルが無い
				|| (this.FlatStyle == FlatStyle.Popup && !hasEntered)))
			{
				// 枠線の幅が 1 以上 かつ 枠線の色が指定されている
				if (0 < this.FlatAppearance.BorderSize
					&& this.FlatAppearance.BorderColor != Color.Empty)
				{
					// 描画用の筆
					using (Pen pen = new Pen(this.FlatAppearance.BorderColor, Convert.ToSingle(this.FlatAppearance.BorderSize * 2)))
					{
						// The pen is twice BorderSize wide and centered on the client-rectangle
						// ellipse, the same ellipse SetClickableRegion makes the Region, so once
						// that Region is set its outer half falls outside; BorderSize 2 gives a
						// 4-pixel pen.
						DrawShape(g, pen, rect);
					}
				}
			}
			else
			{
				// くぼみの厚さが 1 以上
				if (0 < Edge.Groove)
				{
					// くぼみの描画
					DrawRecess(ref g, ref rect);
				}

				// 縁取り
				DrawEdges(g, ref rect, ControlPaint.Light(buttonColor), ControlPaint.Dark(buttonColor));
				// DrawRecess and DrawEdges have already moved rect inward by Groove and one pixel;
				// this further edgeWidth inset leaves the edge gradient as a ring around the face.
				// A 100 by 100 client with Groove 3 gives a face 100 - 6 - 2 - 4 = 88 pixels
				// across.
				ShrinkShape(ref g, ref rect, edgeWidth);
				// ボタンの枠の描画
				DrawButton(g, rect);
			}


			// ホバーの外観設定
			DrawEnter(g, rect, hasEntered);

			// フォーカスが見えている
			if (hasFocus)
			{
				// フォーカスの枠を描く
				DrawFocus(g, rect);
			}

			// 画像と文字を描く
			var img = this.Image;
			// Falls back to the ImageList entry only when no Image is set and ImageIndex is
			// non-negative.
			if (img == null && this.ImageList != null && this.ImageIndex > -1)
			{
				img = this.ImageList.Images[this.ImageIndex];
			}

			if (img != null)
			{
				var contentRect = rect;
				// Text is measured within the current rect so the image area can leave room for
				// it.
				var strSize = g.MeasureString(this.Text, this.Font, rect.Size);

				// contentRect is reduced by the text's size on the side the text takes; for
				// Overlay it keeps the whole rect.
				switch (this.TextImageRelation)
				{
					case TextImageRelation.ImageAboveText:
						contentRect.Height -= (int)strSize.Height;
						break;
					case TextImageRelation.ImageBeforeText:
						contentRect.Width -= (int)strSize.Width;
						break;
					case TextImageRelation.TextAboveImage:
						contentRect.Y += (int)strSize.Height;
						contentRect.Height -= (int)strSize.Height;
						break;
					case TextImageRelation.TextBeforeImage:
						contentRect.X += (int)strSize.Width;
						contentRect.Width -= (int)strSize.Width;
						break;
				}


				// 画像を配置する
				switch (this.ImageAlign)
				{	// 上揃え
					// Moves contentRect's corner so the image sits at ImageAlign within the
					// remaining area; MiddleCenter with a 100 by 80 area and a 32 by 32 image adds
					// 34 to X and 24 to Y. Left and Top alignments leave that coordinate as it is.
					case ContentAlignment.TopLeft: break;
					case ContentAlignment.TopCenter: contentRect.X += (contentRect.Width - img.Width) / 2; break;
					case ContentAlignment.TopRight: contentRect.X += contentRect.Width - img.Width; break;
					case ContentAlignment.MiddleLeft: contentRect.Y += (contentRect.Height - img.Height) / 2; break;
					case ContentAlignment.MiddleCenter: contentRect.X += (contentRect.Width - img.Width) / 2; contentRect.Y += (contentRect.Height - img.Height) / 2; break;
					case ContentAlignment.MiddleRight: contentRect.X += contentRect.Width - img.Width; contentRect.Y += (contentRect.Height - img.Height) / 2; break;
					case ContentAlignment.BottomLeft: contentRect.Y += contentRect.Height - img.Height; break;
					case ContentAlignment.BottomCenter: contentRect.X += (contentRect.Width - img.Width) / 2; contentRect.Y += contentRect.Height - img.Height; break;
					case ContentAlignment.BottomRight: contentRect.X += contentRect.Width - img.Width; contentRect.Y += contentRect.Height - img.Height;break;
				}

				// The image follows the pressed face by one pixel, matching buttonPressOffset.
				if (hasPressed)
				{
					contentRect.X += 1;
					contentRect.Y += 1;
				}



				if (this.Enabled)
				{
					g.DrawImage(img, contentRect.X, contentRect.Y);
				}
				else
				{
					// A disabled image is drawn grayed against the face color.
					ControlPaint.DrawImageDisabled(g, img, contentRect.X, contentRect.Y, buttonColor);
				}

				// 文字を配置する
				switch (this.TextImageRelation)
				{
					#region 文字の上に画像
					// 文字の上に画像
					case TextImageRelation.ImageAboveText:
						// Each case hands DrawText a rectangle on the side of the image given by
						// TextImageRelation, computed from contentRect and the image size; the
						// default case covers Overlay and draws text over the whole rect.
						this.DrawText(g, new Rectangle(
							rect.X,
							rect.Y + contentRect.Y + img.Height,
							rect.Width,
							rect.Height - (contentRect.Y + img.Height)));
						break;
					#endregion
					#region 画像の上に文字
					// 画像の上に文字
					case TextImageRelation.TextAboveImage:
						DrawText(g, new Rectangle(
							rect.X,
							rect.Y,
							rect.Width,
							rect.Height - contentRect.Y));
						break;
					#endregion

					#region 文字の前に画像
					case TextImageRelation.ImageBeforeText:
						DrawText(g, new Rectangle(
							rect.X + contentRect.X + img.Width,
							rect.Y,
							rect.Width - (contentRect.X + img.Width),
							rect.Height));
						break;
						#endregion

					#region 画像の前に文字
					case TextImageRelation.TextBeforeImage:
						DrawText(g, new Rectangle(
							rect.X,
							rect.Y,
							rect.Width - contentRect.X,
							rect.Height));
						break;
						#endregion

					#region Overlay 重ね合わせ
					default:
						DrawText(g, rect);
						break;
					#endregion
				}
			}
			else
			{
				// Without an image the text uses the whole inner rect.
				DrawText(g, rect);
			}

			// Resetting the Region after every paint keeps the visible and clickable ellipse
			// matching the current ClientRectangle after a resize.
			this.SetClickableRegion();
		}

		/// <summary>
		/// ベースコントロールの背景色を塗ります。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		protected void FillBackground(Graphics g, Rectangle rect)
		{
			// Fills the whole client area with the parent's background rather than the control's
			// own; the rect argument is not used.
			g.Clear(this.Parent.BackColor);
		}
		/// <summary>
		/// くぼみを描画します。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="recessRect"></param>
		protected virtual void DrawRecess(ref Graphics g, ref Rectangle recessRect)
		{
			// The gradient runs from a dark to a very light shade of the parent color at 50
			// degrees, adjusted for aspect, so the groove looks cut into the parent surface.
			using (LinearGradientBrush lgb = new LinearGradientBrush(recessRect, ControlPaint.Dark(this.Parent.BackColor), ControlPaint.LightLight(this.Parent.BackColor), this.GetLightAngle(50F)))
			{
				Blend blend = new Blend();

				// The color starts 20 percent of the way toward the light end, stays at 40 percent
				// through the middle and is fully light over the last fifth.
				blend.Positions = new Single[] { 0.0F, 0.2F, 0.4F, 0.6F, 0.8F, 1.0F };
				blend.Factors = new Single[] { 0.2F, 0.2F, 0.4F, 0.4F, 1.0F, 1.0F };
				lgb.Blend = blend;

				// Only a local copy is shrunk for the fill; the caller's rect is then inset by the
				// full Groove, which sets where DrawEdges starts.
				var r = recessRect;
				this.ShrinkShape(ref g, ref r, 1);
				this.FillShape(g, lgb, r);
			}
			this.ShrinkShape(ref g, ref recessRect, this.Edge.Groove);
		}
		/// <summary>
		/// 縁取りを描画します。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="edgeRect"></param>
		/// <param name="edgeColor1"></param>
		/// <param name="edgeColor2"></param>
		protected virtual void DrawEdges(Graphics g, ref Rectangle edgeRect, Color edgeColor1, Color edgeColor2)
		{
			// This inset also changes the caller's rect, which OnPaint then insets again by
			// edgeWidth.
			this.ShrinkShape(ref g, ref edgeRect, 1);
			Rectangle edgeRect2 = edgeRect;
			// The brush rectangle is grown back by one pixel so the gradient spans the area as it
			// was before the inset.
			edgeRect2.Inflate(1, 1);
			// Uses the current lightAngle, so the light and dark shades swap sides between
			// released (50 degrees) and pressed (230 degrees).
			using (LinearGradientBrush lgb = new LinearGradientBrush(edgeRect2, edgeColor1, edgeColor2, this.GetLightAngle(lightAngle)))
			{
				Blend blend = new Blend();

				blend.Positions = new Single[] { 0.0F, 0.2F, 0.4F, 0.6F, 0.8F, 1.0F };
				// The first 20 percent of the sweep is pure edgeColor1, the light shade OnPaint
				// passes, and the last 20 percent pure edgeColor2, the dark one.
				blend.Factors = new Single[] { 0.0F, 0.0F, 0.2F, 0.4F, 1.0F, 1.0F };
				lgb.Blend = blend;
				this.FillShape(g, lgb, edgeRect);
			}
		}
		/// <summary>
		/// ボタンを描画します。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="buttonRect"></param>
		protected virtual void DrawButton(Graphics g, Rectangle buttonRect)
		{
			// The path is built from the unshifted rect, so the gradient outline stays put while
			// the drawn ellipses move with the press offset.
			this.BuildGraphicsPath(buttonRect);
			using (PathGradientBrush pgb = new PathGradientBrush(this.bpath))
			{
				// A single surround color makes the gradient fade from CenterColor to the face
				// color at the path's edges.
				pgb.SurroundColors = new Color[] { buttonColor };
				buttonRect.Offset(this.buttonPressOffset, this.buttonPressOffset);

				// With a bevel, a white highlight is filled first, centered an eighth of the width
				// and height in from the top-left (12,12 for an unpressed 100 by 100 face at the
				// origin), then the rect shrinks by Bevel so the highlight shows only as a ring.
				if (Edge.Bevel > 0)
				{
					var r = buttonRect;
					r.Inflate(1, 1);
					pgb.CenterPoint = new PointF(buttonRect.X + buttonRect.Width / 8 + this.buttonPressOffset, buttonRect.Y + buttonRect.Height / 8 + this.buttonPressOffset);
					pgb.CenterColor = Color.White;
					this.FillShape(g, pgb, buttonRect);
					this.ShrinkShape(ref g, ref buttonRect, this.Edge.Bevel);
				}
				// A ridge fills a gradient ring inside the bevel, then the rect shrinks by Ridge.
				if (this.Edge.Ridge > 0)
				{
					this.DrawInnerBevel(g, buttonRect, this.Edge.Ridge, buttonColor);
					this.ShrinkShape(ref g, ref buttonRect, this.Edge.Ridge);
				}
				// With CenterColor equal to the surround color the remaining face is a flat fill;
				// UseVisualStyleBackColor replaces it with the white highlight again.
				pgb.CenterColor = buttonColor;
				if (this.UseVisualStyleBackColor == true)
				{
					pgb.CenterColor = Color.White;
					pgb.CenterPoint = new PointF(buttonRect.X + buttonRect.Width / 8 + this.buttonPressOffset, buttonRect.Y + buttonRect.Height / 8 + this.buttonPressOffset);
				}
				this.FillShape(g, pgb, buttonRect);
			}
		}
		/// <summary>
		/// 文字を描画します。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="textRect"></param>
		protected void DrawText(Graphics g, Rectangle textRect)
		{
			// Ellipsis trimming shortens overlong text, and HotkeyPrefix.Show underlines the
			// character after an ampersand.
			StringFormat sf = new StringFormat();
			sf.Trimming = StringTrimming.EllipsisCharacter;
			sf.HotkeyPrefix = HotkeyPrefix.Show;
			sf.Alignment = this.ConvertToHorizontalAlign(this.TextAlign);
			sf.LineAlignment = this.ConvertToVerticaltAlign(this.TextAlign);

			// Top- or bottom-aligned text is inset by about 13 percent of each dimension so it
			// stays inside the round shape; a 150 by 75 rect loses 20 and 10 pixels per side,
			// leaving 110 by 55. Middle-aligned text keeps the full rect.
			if (sf.LineAlignment != StringAlignment.Center)
			{
				textRect.Inflate((int)-(textRect.Width / 7.5), (int)-(textRect.Height / 7.5));
			}
			textRect.Offset(this.buttonPressOffset, this.buttonPressOffset);


			Color textColor = this.ForeColor;
			using (SolidBrush brush = new SolidBrush(textColor))
			{
				// Disabled text is drawn twice: a very light copy one pixel down and right as a
				// shadow, then GrayText at the normal place.
				if (!this.Enabled)
				{	// Drop Shadow
					textRect.Offset(1, 1);
					brush.Color = ControlPaint.LightLight(this.BackColor);
					g.DrawString(this.Text, this.Font, brush, textRect, sf);
					textRect.Offset(-1, -1);
					brush.Color = SystemColors.GrayText;
				}
				g.DrawString(this.Text, this.Font, brush, textRect, sf);
			}
		}
		/// <summary>
		/// ボタンの外形のパスを組み立てます。
		/// </summary>
		/// <param name="buttonRect"></param>
		protected virtual void BuildGraphicsPath(Rectangle buttonRect)
		{
			// The path holds two ellipses, the face and one a pixel larger on every side, as the
			// boundary for DrawButton's PathGradientBrush.
			this.bpath = new GraphicsPath();
			Rectangle outerRect = new Rectangle(buttonRect.X - 1, buttonRect.Y - 1, buttonRect.Width + 2, buttonRect.Height + 2);
			this.AddShape(this.bpath, outerRect);
			this.AddShape(this.bpath, buttonRect);
		}
		/// <summary>
		/// あたり判定の領域を設定します。
		/// </summary>
		protected virtual void SetClickableRegion()
		{
			this.gpath = new GraphicsPath();
			this.gpath.AddEllipse(ClientRectangle);
			// The Region limits both painting and mouse hit testing, so the corners outside the
			// ellipse neither draw nor receive clicks.
			this.Region = new Region(this.gpath);
		}
		/// <summary>
		/// 図形を塗りつぶします。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="rect"></param>
		protected virtual void FillShape(Graphics g, Object brush, Rectangle rect)
		{
			// Dispatches by brush type; every branch fills an ellipse, and a value that is not a
			// Brush draws nothing. FillShape, AddShape, DrawShape and SetClickableRegion are the
			// virtual points that fix the round shape.
			if (brush is LinearGradientBrush)
			{
				g.FillEllipse((LinearGradientBrush)brush, rect);
			}
			else if (brush is PathGradientBrush)
			{
				g.FillEllipse((PathGradientBrush)brush, rect);
			}
			else if (brush is SolidBrush)
			{
				g.FillEllipse((SolidBrush)brush, rect);
			}
			else if (brush is Brush)
			{
				g.FillEllipse((Brush)brush, rect);
			}
		}
		/// <summary>
		/// パスに、図形を追加します。
		/// </summary>
		/// <param name="gpath"></param>
		/// <param name="rect"></param>
		protected virtual void AddShape(GraphicsPath gpath, Rectangle rect)
		{
			gpath.AddEllipse(rect);
		}
		/// <summary>
		/// 図形の外周を描画します。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pen"></param>
		/// <param name="rect"></param>
		protected virtual void DrawShape(Graphics g, Pen pen, Rectangle rect)
		{
			g.DrawEllipse(pen, rect);
		}
		/// <summary>
		/// 図形の領域を縮小します。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		/// <param name="amount"></param>
		protected virtual void ShrinkShape(ref Graphics g, ref Rectangle rect, int amount)
		{
			// Insets each side by amount, so width and height shrink by twice amount; g is not
			// used.
			rect.Inflate(-amount, -amount);
		}
		/// <summary>
		/// フォーカスの枠を描きます。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		protected virtual void DrawFocus(Graphics g, Rectangle rect)
		{
			// None draws nothing; otherwise the rect argument is ignored and the mark sits two
			// pixels inside the client rectangle.
			if (this.FocusStyle == FocusStyles.None) { return; }


			Rectangle focusRect = ClientRectangle;
			focusRect.Inflate(-2, -2);
			if (this.FocusStyle == FocusStyles.Edged)
			{	// フォーカスを示す縁どり
				using (Pen focusPen = new Pen(SystemColors.GrayText, 1.5F))
				{
					focusPen.DashStyle = DashStyle.Dot;
					DrawShape(g, focusPen, focusRect);
				}
			}
			else if (this.FocusStyle == FocusStyles.Fill)
			{	// フォーカスを示す塗りつぶし

				// Unset FlatAppearance colors fall back to system colors at alpha 96 so the fill
				// stays see-through; the pressed color is used while hasPressed is set. DrawEnter
				// picks its colors the same way.
				Color mouseDown = this.FlatAppearance.MouseDownBackColor == Color.Empty
					? Color.FromArgb(96, SystemColors.ActiveBorder)
					: this.FlatAppearance.MouseDownBackColor;
				Color mouseOver = this.FlatAppearance.MouseOverBackColor == Color.Empty
					? Color.FromArgb(96, SystemColors.ButtonShadow)
					: this.FlatAppearance.MouseOverBackColor;

				using (Brush br = new SolidBrush(this.hasPressed ? mouseDown : mouseOver))
				{
					this.FillShape(g, br, focusRect);
				}
			}
		}
		/// <summary>
		/// ホバー表現。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		/// <param name="active"></param>
		protected virtual void DrawEnter(Graphics g, Rectangle rect, bool active)
		{
			// Runs only while the mouse is over the button and HoverStyle is not None; a Popup
			// button gets no overlay here.
			if (active && this.HoverStyle != HoverStyles.None)
			{
				Color mouseDown = this.FlatAppearance.MouseDownBackColor == Color.Empty
					? Color.FromArgb(96, SystemColors.ActiveBorder)
					: this.FlatAppearance.MouseDownBackColor;
				Color mouseOver = this.FlatAppearance.MouseOverBackColor == Color.Empty
					? Color.FromArgb(96, SystemColors.ButtonShadow)
					: this.FlatAppearance.MouseOverBackColor;

				// グラフィック
				if (this.FlatStyle == FlatStyle.Standard || this.FlatStyle == FlatStyle.System)
				{
					// Standard and System buttons show the pressed fill while held, otherwise the
					// HoverStyle look: an orange 2-pixel outline or the hover fill.
					if (this.hasPressed)
					{	// 押下表現
						using (Brush br = new SolidBrush(mouseDown))
						{
							FillShape(g, br, rect);
						}
					}
					else
					{
						if (HoverStyle == HoverStyles.Edged)
						{	// 枠描き
							using (Pen pen = new Pen(Color.Orange, 2F))
							{
								pen.DashStyle = DashStyle.Solid;
								DrawShape(g, pen, rect);
							}
						}
						else if (HoverStyle == HoverStyles.Fill)
						{	// 塗りつぶし
							using (Brush br = new SolidBrush(mouseOver))
							{
								FillShape(g, br, rect);
							}
						}
					}
				}
				else if (this.FlatStyle == FlatStyle.Flat)
				{
					// Flat buttons fill on hover whatever the HoverStyle, with the pressed or
					// hover color.
					using (Brush br = new SolidBrush(this.hasPressed ? mouseDown : mouseOver))
					{
						FillShape(g, br, rect);
					}
				}
			}
		}
		/// <summary>
		/// 浮き出しタイプのベベルを描きます。
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		/// <param name="depth"></param>
		/// <param name="buttonColor"></param>
		protected virtual void DrawInnerBevel(Graphics g, Rectangle rect, int depth, Color buttonColor)
		{
			// The brush runs from the dark shade to the very light one at a fixed 50-degree base
			// angle, the reverse of DrawEdges' released order, so the ridge looks raised against
			// the edge.
			Color edgeColor1To3 = ControlPaint.LightLight(buttonColor);
			Color edgeColor4To6 = ControlPaint.Dark(buttonColor);
			Blend blend = new Blend();

			blend.Positions = new Single[] { 0.0F, 0.2F, 0.4F, 0.6F, 0.8F, 1.0F };
			blend.Factors = new Single[] { 0.2F, 0.4F, 0.6F, 0.6F, 1.0F, 1.0F };

			Rectangle ir = rect;
			// The brush rectangle is one pixel larger on each side than the filled ellipse.
			ir.Inflate(1, 1);
			using (LinearGradientBrush inLgb = new LinearGradientBrush(ir, edgeColor4To6, edgeColor1To3, this.GetLightAngle(50f)))
			{
				inLgb.Blend = blend;
				FillShape(g, inLgb, rect);
			}
		}
		#endregion

		#region protected method
		protected float GetLightAngle(float angle)
		{
			// Tilts the angle by 15 degrees per unit of aspect difference: a square control
			// returns 50 for 50, 100 wide by 50 high gives 1 - 2 = -1 and so 65, and 50 by 100
			// gives 42.5.
			float refLightAngle = 1f - (float)this.Width / (float)this.Height;
			float ret = angle - 15f * refLightAngle;
			return ret;
		}
		/// <summary>
		/// 縁取りの幅を取得します。
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		protected int GetEdgeWidth(Rectangle rect)
		{
			// True if either side is under 50: 40 by 80 gives 1, 60 by 60 gives 2.
			if ((rect.Width < 50) | (rect.Height < 50))
			{
				return 1;
			}
			else
			{
				return 2;
			}
		}
		/// <summary>
		/// 水平方向の文字配置を設定します。
		/// </summary>
		/// <param name="ca"></param>
		/// <returns></returns>
		protected StringAlignment ConvertToHorizontalAlign(ContentAlignment ca)
		{
			// Left alignments map to Near, Right to Far and every Center alignment to Center; the
			// vertical method does the same for Top, Bottom and Middle.
			if (ca == ContentAlignment.TopLeft || ca == ContentAlignment.MiddleLeft || ca == ContentAlignment.BottomLeft)
			{
				return StringAlignment.Near;
			}
			else if (ca == ContentAlignment.TopRight || ca == ContentAlignment.MiddleRight || ca == ContentAlignment.BottomRight)
			{
				return StringAlignment.Far;
			}
			else
			{
				return StringAlignment.Center;
			}
		}
		/// <summary>
		/// 垂直方向の文字配置を設定します。
		/// </summary>
		/// <param name="ca"></param>
		/// <returns></returns>
		protected StringAlignment ConvertToVerticaltAlign(ContentAlignment ca)
		{
			if (ca == ContentAlignment.TopLeft || ca == ContentAlignment.TopCenter || ca == ContentAlignment.TopRight)
			{
				return StringAlignment.Near;
			}
			else if (ca == ContentAlignment.BottomLeft || ca == ContentAlignment.BottomCenter || ca == ContentAlignment.BottomRight)
			{
				return StringAlignment.Far;
			}
			else
			{
				return StringAlignment.Center;
			}
		}
		#endregion

		#region protected override method
		/// <summary>
		/// ボタンをクリックした時の動作を記述します。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClick(EventArgs e)
		{
			// When Click is raised while the button is not already pressed, e.g. from
			// PerformClick, the pressed look is set for the duration of the Click handlers and
			// cleared afterwards; a button already held down is left as it is.
			bool momentaryPush = false;

			if (this.Enabled == true)
			{
				if (this.hasPressed == false)
				{
					momentaryPush = true;
					this.buttonDown();
				}
			}
			base.OnClick(e);
			if (momentaryPush == true)
			{
				this.buttonUp();
			}
		}
		/// <summary>
		/// ボタンを押した時の動作を記述します。
		/// </summary>
		/// <param name="mevent"></param>
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			base.OnMouseDown(mevent);
			if (this.Enabled)
			{
				// Toggle buttons flip Pushed through its setter, so Unique groups are updated;
				// other buttons are held only until mouse up.
				if (this.Toggle)
				{
					this.Pushed = !this.Pushed;
				}
				else
				{
					this.buttonDown();
				}
			}
		}
		/// <summary>
		/// ボタンから指を離した時の動作を記述します。
		/// </summary>
		/// <param name="mevent"></param>
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			base.OnMouseUp(mevent);
			if (this.Enabled == true)
			{
				// A toggle button keeps its state on release.
				if (this.Toggle == false)
				{
					this.buttonUp();
				}
			}
		}
		/// <summary>
		/// ボタンにマウスカーソルが入った時の動作を記述します。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			// hasEntered drives DrawEnter and the Popup outline-only choice in OnPaint; Invalidate
			// schedules the repaint.
			this.hasEntered = true;
			this.Invalidate();
		}
		/// <summary>
		/// ボタンからマウスカーソルが出た時の動作を記述します。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.hasEntered = false;
			this.Invalidate();
		}
		#endregion

		#region button controll
		/// <summary>
		/// ボタンが押された時の動作を記述します。
		/// </summary>
		protected void buttonDown()
		{
			// Sets the pressed flag, swaps the light angle to Down and moves the face one pixel;
			// calling this directly bypasses the Pushed setter and so the Unique group logic.
			this.hasPressed = true;
			this.lightAngle = LightAngle.Down;
			this.buttonPressOffset = 1;
			this.Invalidate();
		}
		/// <summary>
		/// ボタンから指が離れた時の動作を記述します。
		/// </summary>
		protected void buttonUp()
		{
			this.hasPressed = false;
			this.lightAngle = LightAngle.Up;
			this.buttonPressOffset = 0;
			this.Invalidate();
		}
		/// <summary>
		/// どのボタンが押されているのか取得して設定します。
		/// </summary>
		protected void buttonUnique()
		{
			// Only Unique buttons with a parent take part, and siblings count only if they are
			// NgRoundButtons with Unique set.
			if (this.Unique && this.Parent != null)
			{
				// uniqueButton records a pushed Unique sibling; if none is found and this button
				// is not pushed, this button is pressed, so releasing the last pushed button of a
				// group presses it again and the group keeps one button down.
				NgRoundButton uniqueButton = null;
				// 親オブジェクトのコントロールを全部回す
				foreach (Control control in this.Parent.Controls)
				{
					// コントロールが自分自身以外かつ
					if (control != this &&
						// コントロールが丸いボタンのとき
						control is NgRoundButton)
					{
						NgRoundButton room = (NgRoundButton)control;
						// When this button is pushed, each pushed Unique sibling is released
						// through its Pushed setter; that setter runs the sibling's buttonUnique,
						// which finds this button pushed and changes nothing more.
						if (room.Unique && room.Pushed )
						{
							uniqueButton = room;
							if (this.Pushed)
							{	// 当該ボタンを解放
								room.Pushed = false ;
							}
						}
					}
				}
				// 押された排他ボタンが無い かつ 押されていない
				if (uniqueButton == null && this.Pushed == false)
				{
					// 当該ボタンを押す
					this.buttonDown();
				}
			}
		}
		#endregion

		#region events

		#region keyboard
		/// <summary>
		/// キーが押された時の動作を記述します。
		/// </summary>
		/// <param name="kevent"></param>
		protected override void OnKeyDown(KeyEventArgs kevent)
		{
			base.OnKeyDown(kevent);
			if (kevent != null )
			{
				// Return and Space act like the mouse: toggle buttons flip Pushed on key down,
				// others stay pressed until key up.
				if (kevent.KeyCode == Keys.Return || kevent.KeyCode == Keys.Space)
				{
					if (this.Enabled)
					{
						if (this.Toggle)
						{
							this.Pushed = !this.Pushed;
						}
						else
						{
							this.buttonDown();
						}
					}
				}
			}
		}
		/// <summary>
		/// キーから指が離れた時の動作を記述します。
		/// </summary>
		/// <param name="kevent"></param>
		protected override void OnKeyUp(KeyEventArgs kevent)
		{
			base.OnKeyUp(kevent);
			if (kevent != null )
			{
				if (kevent.KeyCode == Keys.Return || kevent.KeyCode == Keys.Space)
				{
					if (this.Enabled && !this.Toggle)
					{
						this.buttonUp();
					}
				}
			}
		}
		#endregion

		#region focus
		/// <summary>
		/// ボタンにフォーカスが移った時の動作を記述します。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// hasFocus makes OnPaint call DrawFocus.
			this.hasFocus = true;
			this.Invalidate();
		}
		/// <summary>
		/// ボタンからフォーカスが失われた時の動作を記述します。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			this.hasFocus = false;
			this.Invalidate();
		}
		#endregion
		#endregion

		#region public property

		/// <summary>
		/// 現在のプレス状態およびフォーカス状態を取得します。
		/// </summary>
		[Bindable(false)]
		[Browsable(false)]
		protected ButtonState State
		{
			get
			{
				// Flags are OR-ed into the stored buttonState and this getter clears none of them,
				// so a bit set on one read stays until the private setter assigns a new value.
				// Pushed is added only when hovered and pressed, Flat follows FlatStyle, Inactive
				// marks a disabled control, and a further bit is added while focused.
				if (this.Enabled)
				{	// 有効な場合
					if (this.hasEntered == true && this.hasPressed == true)
					{
						this.buttonState |= ButtonState.Pushed;
						if (this.FlatStyle == FlatStyle.Flat)
						{
							this.buttonState |= ButtonState.Flat;
						}
					}
					else if (this.hasEntered == true)
					{
						if (this.FlatStyle == FlatStyle.Flat)
						{
							this.buttonState |= ButtonState.Flat;
						}
					}
					else if (this.FlatStyle == FlatStyle.Flat || this.FlatStyle == FlatStyle.Popup)
					{
						this.buttonState |= ButtonState.Flat;
					}

					if (this.hasFocus == true)
					{
						this.buttonState |= (ButtonState)0x20000;
					}
				}
				else
				{	// 無効な場合
					this.buttonState |= ButtonState.Inactive;
					if (this.FlatStyle == FlatStyle.Flat || this.FlatStyle == FlatStyle.Popup)
					{
						this.buttonState |= ButtonState.Flat;
					}
				}
				return this.buttonState;
			}
			private set { this.buttonState = value; }
		}


		/// <summary>
		/// 境界線 (外側の境界線、 窪み、 浮き出しなど) のスタイルを設定または取得します。
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("境界線（縁取り＋窪み）のスタイルを 設定または取得します。")]
		public EdgeStyle Edge
		{
			get { return this.edgeStyle; }
			set
			{
				// A null value fails the type test and is replaced by a new all-zero style, so
				// Edge is not left null by a set.
				if (value is EdgeStyle)
				{
					this.edgeStyle = value;
				}
				else
				{
					this.edgeStyle = EdgeStyle.Empty;
				}
				// Every assignment repaints, even of the same instance; changing widths on the
				// current instance does not repaint by itself.
				this.Invalidate();
			}
		}
		/// <summary>
		/// フォーカスを取得した時の外観を設定または取得します。
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[Description("フォーカスを取得した時の外観を設定または取得します。既定値は 境界線の縁取りです。")]
		[DefaultValue(FocusStyles.Edged)]
		public FocusStyles FocusStyle { get; set; }
		/// <summary>
		/// マウスが直上にある時の外観を設定または取得します。
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[Description("マウスが直上にある時の外観を設定または取得します。既定値は 境界線の縁取りです。")]
		[DefaultValue(HoverStyles.Edged)]
		public HoverStyles HoverStyle { get; set; }


		/// <summary>
		/// ボタンが押し下げされているかどうかを設定または取得します。
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[Description("ボタンが押し下げされているかどうかを設定または取得します。")]
		[DefaultValue(typeof(Boolean), "False")]
		public bool Pushed
		{
			get
			{
				return this.hasPressed;
			}
			set
			{
				// Acts only on a change, so setting the current value neither repaints nor runs
				// the Unique logic.
				if (value != this.hasPressed)
				{
					if (value)
					{
						this.buttonDown();
					}
					else
					{
						this.buttonUp();
					}

					// 排他ボタンの場合
					if (this.Unique)
					{
						this.buttonUnique();
					}
				}
			}
		}

		/// <summary>
		/// トグルボタン表現にするかどうを設定または取得します。
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[Description("トグルボタン表現にするかどうを設定または取得します。")]
		[DefaultValue(typeof(Boolean), "False")]
		public Boolean Toggle { get; set; }
		/// <summary>
		/// 排他ボタンにするかどうを設定または取得します。
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[Description("排他ボタンにするかどうを設定または取得します。")]
		[DefaultValue(typeof(Boolean), "False")]
		public Boolean Unique { get; set; }
		#endregion
	}
	#endregion
}
