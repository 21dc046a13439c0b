/*
 * A clickable header that draws all of its own chrome: background, title with an optional image,
 * and a collapse/expand glyph. The appearance depends on FlatStyle, on whether visual styles are
 * available, on Collapsed, and on the Pressed and MouseHover flags of the inherited State. In
 * vertical orientation most pieces are painted in horizontal layout into a bitmap with width and
 * height swapped, then rotated a quarter turn onto the control. DrawTitle indents the text by
 * fixed amounts that match where DrawGlyph places the glyphs, so the two methods must change
 * together. Only Collapsed and Text repaint by themselves when changed; the other properties show
 * on the next paint.
 */
namespace Melvato.Gui.CompoundPart
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using Melvato.Gui.Drawing;

	internal class CollapsibleButton : StateButtonBase
	{
		/// <summary>
		/// Backing field for Collapsed. DrawGlyph reads it directly to choose between expand and
		/// collapse artwork.
		/// </summary>
		private bool collapsed;

		public CollapsibleButton()
		{
			// Every drawing step computes positions from Width and Height, so ResizeRedraw forces
			// a full repaint on resize. SupportsTransparentBackColor lets the
			// InvokePaintBackground call in OnPaint show the parent through a transparent
			// BackColor.
			this.SetStyle
			(
				ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor,
				true
			);
			this.DoubleBuffered = true;

			// These values match the DefaultValue attributes below, which affect only designer
			// serialization and never set anything. Orientation is left at its enum default,
			// Horizontal.
			this.UseVisualStyleBackColor = true;
			this.UseVisualStyleGlyph = true;
			this.FlatStyle = FlatStyle.System;
			// The default GlyphStyle is a visual-style or image arrow at the right end. DrawTitle
			// therefore trims 30 pixels from the text width.
			this.GlyphStyle =
				CollapsiblePanel.GlyphStyles.Right |
				CollapsiblePanel.GlyphStyles.Arrow;
		}

		[DefaultValue(true)]
		public bool UseVisualStyleBackColor
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseVisualStyleGlyph
		{
			get;
			set;
		}

		/// <summary>
		/// Selects the background branch in DrawBackground. In DrawTitle and DrawGlyph, System is
		/// treated apart from all other values.
		/// </summary>
		public FlatStyle FlatStyle
		{
			get;
			set;
		}

		/// <summary>
		/// Flag combination: Left or Right picks the glyph side, and Arrow or Node picks the glyph
		/// kind. DrawGlyph decides which flags actually draw something.
		/// </summary>
		public CollapsiblePanel.GlyphStyles GlyphStyle
		{
			get;
			set;
		}

		/// <summary>
		/// Only Horizontal and Vertical are handled; each drawing method compares against both
		/// explicitly.
		/// </summary>
		public Orientation Orientation
		{
			get;
			set;
		}

		public bool Collapsed
		{
			get
			{
				return this.collapsed;
			}
			set
			{
				// Repaints only on a real change, so setting the same value again costs nothing.
				if (value != this.collapsed)
				{
					this.collapsed = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Drawn at its natural size ahead of the title. The text is then pushed past it by the
		/// image size plus a 4-pixel gap.
		/// </summary>
		public Image Image
		{
			get;
			set;
		}

		/// <summary>
		/// In horizontal mode this adds HorizontalCenter to the text flags. In vertical mode it
		/// sets the StringFormat LineAlignment to Center instead.
		/// </summary>
		public bool AlignCenter
		{
			get;
			set;
		}

		/// <summary>
		/// The title is painted by DrawTitle rather than by a child control, so a text change needs
		/// an explicit repaint.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			this.Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			// Hand cursor while the pointer is over the header; OnMouseLeave restores the default
			// one.
			this.Cursor = Cursors.Hand;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.Cursor = Cursors.Default;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Space on a disabled header is ignored; on an enabled one it goes through
			// PerformClick like a mouse click.
			if (e.KeyCode == Keys.Space && this.Enabled)
			{
				this.PerformClick();
			}
		}

		/// <summary>
		/// Order matters: the standard background first, then the custom background, then the
		/// title, then the glyph on top. base.OnPaint runs last so any Paint handlers draw over
		/// everything.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.InvokePaintBackground(this, new PaintEventArgs(e.Graphics, this.ClientRectangle));
			this.DrawBackground(e);
			this.DrawTitle(e);
			this.DrawGlyph(e);
			base.OnPaint(e);
		}

		protected virtual void DrawBackground(PaintEventArgs e)
		{
			switch (this.FlatStyle)
			{
				case FlatStyle.Flat:
				case FlatStyle.Popup:
					// With visual styles, Flat and Popup draw the explorer-bar group head
					// unrotated over the whole client area in both orientations.
					if (this.UseVisualStyleBackColor && VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.ExplorerBar.NormalGroupHead.Normal))
					{
						VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupHead.Normal);
						if (this.Orientation == Orientation.Horizontal)
						{
							renderer.DrawBackground(e.Graphics, new Rectangle(0, 0, this.Width, this.Height));
						}
						else if (this.Orientation == Orientation.Vertical)
						{
							renderer.DrawBackground(e.Graphics, new Rectangle(0, 0, this.Width, this.Height));
						}
					}
					else if (this.Orientation == Orientation.Horizontal)
					{
						// Without visual styles, a flat button frame fills the control.
						ControlPaint.DrawButton(e.Graphics, new Rectangle(0, 0, this.Width, this.Height), ButtonState.Flat);
					}
					else if (this.Orientation == Orientation.Vertical)
					{
						// The bitmap is Height wide and Width tall, the horizontal shape of this
						// button. For a 24x120 control the frame is drawn into 120x24, turned by
						// Rotate270 into 24x120, and drawn to fill the client area exactly.
						Rectangle clientRectangle = this.ClientRectangle;
						using (Bitmap buffer = new Bitmap(clientRectangle.Height, this.Width))
						{
							using (Graphics g = Graphics.FromImage(buffer))
							{
								ControlPaint.DrawButton(g, new Rectangle(0, 0, buffer.Width, buffer.Height), ButtonState.Flat);
							}
							buffer.RotateFlip(RotateFlipType.Rotate270FlipNone);
							e.Graphics.DrawImage(buffer, 0, 0, this.Width, this.Height);
						}
					}
					break;
				case FlatStyle.System:
					// System style uses the taskbar bottom background element. In vertical mode it
					// is rotated like the frame above.
					if (this.UseVisualStyleBackColor && VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Taskbar.BackgroundBottom.Normal))
					{
						VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Taskbar.BackgroundBottom.Normal);
						if (this.Orientation == Orientation.Horizontal)
						{
							renderer.DrawBackground(e.Graphics, new Rectangle(0, 0, this.Width, this.Height));
						}
						else if (this.Orientation == Orientation.Vertical)
						{
							Rectangle clientRectangle = this.ClientRectangle;
							using (Bitmap buffer = new Bitmap(clientRectangle.Height, this.Width))
							{
								using (Graphics g = Graphics.FromImage(buffer))
								{
									renderer.DrawBackground(g, new Rectangle(0, 0, buffer.Width, buffer.Height));
								}
								buffer.RotateFlip(RotateFlipType.Rotate270FlipNone);
								e.Graphics.DrawImage(buffer, 0, 0, this.Width, this.Height);
							}
						}
					}
					else if (this.Orientation == Orientation.Horizontal)
					{
						// Without visual styles, both orientations get a plain ActiveCaption fill,
						// which needs no rotation.
						e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, new Rectangle(0, 0, this.Width, this.Height));
					}
					else if (this.Orientation == Orientation.Vertical)
					{
						e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, new Rectangle(0, 0, this.Width, this.Height));
					}
					break;
				case FlatStyle.Standard:
					// State priority is Pressed, then MouseHover, then disabled. A pressed button
					// therefore draws Pressed even if the pointer is also over it.
					if (this.UseVisualStyleBackColor && ButtonRenderer.RenderMatchingApplicationState)
					{
						PushButtonState state = PushButtonState.Normal;
						if ((this.State & StateButtonState.Pressed) != 0)
						{
							state = PushButtonState.Pressed;
						}
						else if ((this.State & StateButtonState.MouseHover) != 0) { state = PushButtonState.Hot; }
						else if (!this.Enabled) { state = PushButtonState.Disabled; }

						if (this.Orientation == Orientation.Horizontal)
						{
							ButtonRenderer.DrawButton(e.Graphics, new Rectangle(0, 0, this.Width, this.Height), state);
						}
						else if (this.Orientation == Orientation.Vertical)
						{
							Rectangle clientRectangle = this.ClientRectangle;
							using (Bitmap buffer = new Bitmap(clientRectangle.Height, this.Width))
							{
								using (Graphics g = Graphics.FromImage(buffer))
								{
									// The rectangle reaches one pixel past every bitmap edge, so
									// the outer border is clipped away. For a 120x24 buffer the
									// button is drawn at (-1,-1,122,26).
									ButtonRenderer.DrawButton(g, new Rectangle(-1, -1, buffer.Width + 2, buffer.Height + 2), state);
								}
								buffer.RotateFlip(RotateFlipType.Rotate270FlipNone);
								e.Graphics.DrawImage(buffer, 0, 0, this.Width, this.Height);
							}
						}
					}
					else
					{
						// ControlPaint has no hot state, so hover has no effect here; only Pushed
						// and Inactive differ from Normal.
						ButtonState state = ButtonState.Normal;
						if ((this.State & StateButtonState.Pressed) != 0) { state = ButtonState.Pushed; }
						else if (!this.Enabled) { state = ButtonState.Inactive; }

						if (this.Orientation == Orientation.Horizontal)
						{
							ControlPaint.DrawButton(e.Graphics, new Rectangle(0, 0, this.Width, this.Height), state);
						}
						else if (this.Orientation == Orientation.Vertical)
						{
							Rectangle clientRectangle = this.ClientRectangle;
							using (Bitmap buffer = new Bitmap(clientRectangle.Height, this.Width))
							{
								using (Graphics g = Graphics.FromImage(buffer))
								{
									ControlPaint.DrawButton(g, new Rectangle(0, 0, buffer.Width, buffer.Height), state);
								}
								buffer.RotateFlip(RotateFlipType.Rotate270FlipNone);
								e.Graphics.DrawImage(buffer, 0, 0, this.Width, this.Height);
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// The text rectangle starts as the whole control minus a 12-pixel lead, then shrinks for
		/// glyphs and the image. With Width 200 and GlyphStyle Right|Arrow, it runs from x=12 with
		/// width 158, ending at 170, clear of the arrow at Width-26 = 174.
		/// </summary>
		protected virtual void DrawTitle(PaintEventArgs e)
		{
			if (this.Orientation == Orientation.Horizontal)
			{
				Rectangle textRect = new Rectangle(12, 0, this.Width - 12, this.Height);
				if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Left) == CollapsiblePanel.GlyphStyles.Left)
				{
					// A left glyph takes 18 more pixels, so the text starts at x=30.
					textRect.X += 18;
					textRect.Width -= 18;
				}
				if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Right) == CollapsiblePanel.GlyphStyles.Right)
				{
					textRect.Width -= 30;
				}

				if (this.Image != null)
				{
					// The image is centered vertically: Height 24 with a 16-pixel image gives y=4.
					e.Graphics.DrawImage(this.Image, textRect.Left, (textRect.Height - this.Image.Height) / 2);
					textRect.X += this.Image.Width + 4;
					textRect.Width -= this.Image.Width + 4;
				}

				// Text stays on one line, vertically centered, and ends in an ellipsis when too
				// long. TextFormatFlags.Default is zero, so the else branch leaves left alignment.
				TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
				if (this.AlignCenter)
				{
					flags |= TextFormatFlags.HorizontalCenter;
				}
				else
				{
					flags |= TextFormatFlags.Default;
				}

				// Pressed and hover share one color. System style keeps ActiveCaptionText in every
				// state except disabled, matching its caption or taskbar background.
				if ((this.State & StateButtonState.Pressed) != 0)
				{
					switch (this.FlatStyle)
					{
						case FlatStyle.System:
							TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect, SystemColors.ActiveCaptionText, flags);
							break;
						default:
							TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect, SystemColors.MenuHighlight, flags);
							break;
					}
				}
				else if ((this.State & StateButtonState.MouseHover) != 0)
				{
					switch (this.FlatStyle)
					{
						case FlatStyle.System:
							TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect, SystemColors.ActiveCaptionText, flags);
							break;
						default:
							TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect, SystemColors.MenuHighlight, flags);
							break;
					}
				}
				else if (!this.Enabled)
				{
					// Disabled text is gray in every FlatStyle, but only when neither the Pressed
					// nor the MouseHover flag is set.
					TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect, SystemColors.GrayText, flags);
				}
				else
				{
					switch (this.FlatStyle)
					{
						case FlatStyle.System:
							TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect, SystemColors.ActiveCaptionText, flags);
							break;
						default:
							TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect, SystemColors.ControlText, flags);
							break;
					}
				}
			}
			else if (this.Orientation == Orientation.Vertical)
			{
				// Same insets as the horizontal case, measured along Y from the top.
				Rectangle textRect = new Rectangle(0, 12, this.Width, this.Height - 12);
				if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Left) == CollapsiblePanel.GlyphStyles.Left)
				{
					textRect.Y += 18;
					textRect.Height -= 18;
				}
				if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Right) == CollapsiblePanel.GlyphStyles.Right)
				{
					textRect.Height -= 30;
				}

				if (this.Image != null)
				{
					// The image is centered across the width and sits at the top of the remaining
					// text area.
					e.Graphics.DrawImage(this.Image, (textRect.Width - this.Image.Width) / 2, textRect.Top);
					textRect.Y += this.Image.Height + 4;
					textRect.Height -= this.Image.Height + 4;
				}

				double angle = 1d;
				// The text goes through the DrawStringVertical extension with brushes and this
				// StringFormat instead of TextRenderer. Alignment is always Center; LineAlignment
				// becomes Center only with AlignCenter.
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				if (this.AlignCenter)
				{
					sf.LineAlignment = StringAlignment.Center;
				}

				if ((this.State & StateButtonState.Pressed) != 0)
				{
					switch (this.FlatStyle)
					{
						case FlatStyle.System:
							e.Graphics.DrawStringVertical(this.Text, this.Font, SystemBrushes.ActiveCaptionText, textRect, angle, sf);
							break;
						default:
							e.Graphics.DrawStringVertical(this.Text, this.Font, SystemBrushes.MenuHighlight, textRect, angle, sf);
							break;
					}
				}
				else if ((this.State & StateButtonState.MouseHover) != 0)
				{
					switch (this.FlatStyle)
					{
						case FlatStyle.System:
							e.Graphics.DrawStringVertical(this.Text, this.Font, SystemBrushes.ActiveCaptionText, textRect, angle, sf);
							break;
						default:
							e.Graphics.DrawStringVertical(this.Text, this.Font, SystemBrushes.MenuHighlight, textRect, angle, sf);
							break;
					}
				}
				else if (!this.Enabled)
				{
					e.Graphics.DrawStringVertical(this.Text, this.Font, SystemBrushes.GrayText, textRect, angle, sf);
				}
				else
				{
					switch (this.FlatStyle)
					{
						case FlatStyle.System:
							e.Graphics.DrawStringVertical(this.Text, this.Font, SystemBrushes.ActiveCaptionText, textRect, angle, sf);
							break;
						default:
							e.Graphics.DrawStringVertical(this.Text, this.Font, SystemBrushes.ControlText, textRect, angle, sf);
							break;
					}
				}

				// The StringFormat is created on every vertical paint and released here after the
				// single draw call.
				sf.Dispose();
			}
		}

		/// <summary>
		/// Three glyph kinds are drawn: a node image on the left, a visual-style explorer-bar
		/// arrow, or a fallback direction image. Left and Right are tested by the branches below.
		/// </summary>
		protected virtual void DrawGlyph(PaintEventArgs e)
		{
			// A node glyph needs both Node and Left. Right with Node alone draws nothing here.
			if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Node) == CollapsiblePanel.GlyphStyles.Node &&
				(this.GlyphStyle & CollapsiblePanel.GlyphStyles.Left) == CollapsiblePanel.GlyphStyles.Left)
			{
				if (this.Orientation == Orientation.Horizontal)
				{
					if (!this.collapsed)
					{
						// The offsets assume 16-pixel node images: x=4, vertically centered, so
						// Height 24 gives y=4. The vertical case centers across the width at y=2.
						e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Group_Expanded, 4, (this.Height - 16) / 2);
					}
					else
					{
						e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Group_Collapsed, 4, (this.Height - 16) / 2);
					}
				}
				else if (this.Orientation == Orientation.Vertical)
				{
					if (!this.collapsed)
					{
						e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Group_Expanded, (this.Width - 16) / 2, 2);
					}
					else
					{
						e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Group_Collapsed, (this.Width - 16) / 2, 2);
					}
				}
			}

			if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Arrow) == CollapsiblePanel.GlyphStyles.Arrow)
			{
				// Expanded shows a collapse element and collapsed shows an expand element. System
				// style uses the special-group variants and all other styles the normal ones. A
				// disabled header uses the same Normal element as an enabled one.
				if (this.UseVisualStyleGlyph && VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.ExplorerBar.NormalGroupHead.Normal))
				{
					VisualStyleRenderer arrowRenderer;
					if (!this.collapsed)
					{
						if ((this.State & StateButtonState.Pressed) != 0)
						{
							switch (this.FlatStyle)
							{
								case FlatStyle.System:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.SpecialGroupCollapse.Pressed);
									break;
								default:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupCollapse.Pressed);
									break;
							}
						}
						else if ((this.State & StateButtonState.MouseHover) != 0)
						{
							switch (this.FlatStyle)
							{
								case FlatStyle.System:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.SpecialGroupCollapse.Hot);
									break;
								default:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupCollapse.Hot);
									break;
							}
						}
						else if (!this.Enabled)
						{
							switch (this.FlatStyle)
							{
								case FlatStyle.System:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.SpecialGroupCollapse.Normal);
									break;
								default:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupCollapse.Normal);
									break;
							}
						}
						else
						{
							switch (this.FlatStyle)
							{
								case FlatStyle.System:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.SpecialGroupCollapse.Normal);
									break;
								default:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupCollapse.Normal);
									break;
							}
						}
					}
					else
					{
						if ((this.State & StateButtonState.Pressed) != 0)
						{
							switch (this.FlatStyle)
							{
								case FlatStyle.System:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.SpecialGroupExpand.Pressed);
									break;
								default:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupExpand.Pressed);
									break;
							}
						}
						else if ((this.State & StateButtonState.MouseHover) != 0)
						{
							switch (this.FlatStyle)
							{
								case FlatStyle.System:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.SpecialGroupExpand.Hot);
									break;
								default:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupExpand.Hot);
									break;
							}
						}
						else if (!this.Enabled)
						{
							switch (this.FlatStyle)
							{
								case FlatStyle.System:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.SpecialGroupExpand.Normal);
									break;
								default:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupExpand.Normal);
									break;
							}
						}
						else
						{
							switch (this.FlatStyle)
							{
								case FlatStyle.System:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.SpecialGroupExpand.Normal);
									break;
								default:
									arrowRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupExpand.Normal);
									break;
							}
						}
					}

					// Right is checked first, so with both Left and Right set only the right arrow
					// is drawn. A left arrow is skipped whenever Node is set, because the node
					// glyph already occupies that spot.
					if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Right) == CollapsiblePanel.GlyphStyles.Right)
					{
						if (this.Orientation == Orientation.Horizontal)
						{
							// A 22x22 arrow sits 4 pixels from the right edge and is vertically
							// centered, but never above y=2. Height 24 gives (2/2)=1, raised to 2;
							// Height 40 gives 9.
							arrowRenderer.DrawBackground(e.Graphics, new Rectangle(this.Width - 26, Math.Max(2, (this.Height - 22) / 2), 22, 22));
						}
						else if (this.Orientation == Orientation.Vertical)
						{
							// The arrow is rendered into its own 22x22 bitmap and rotated, then
							// centered across the width with its bottom 6 pixels above the
							// control's bottom edge.
							using (Bitmap buffer = new Bitmap(22, 22))
							{
								using (Graphics g = Graphics.FromImage(buffer))
								{
									arrowRenderer.DrawBackground(g, new Rectangle(0, 0, buffer.Width, buffer.Height));
								}
								buffer.RotateFlip(RotateFlipType.Rotate270FlipNone);
								e.Graphics.DrawImage(buffer, Math.Max(2, (this.Width - buffer.Width) / 2), this.Height - 28, buffer.Width, buffer.Height);
							}
						}
					}
					else if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Left) == CollapsiblePanel.GlyphStyles.Left &&
						(this.GlyphStyle & CollapsiblePanel.GlyphStyles.Node) != CollapsiblePanel.GlyphStyles.Node)
					{
						if (this.Orientation == Orientation.Horizontal)
						{
							// The left arrow starts at x=6, inside the 30 pixels DrawTitle
							// reserves for a left glyph.
							arrowRenderer.DrawBackground(e.Graphics, new Rectangle(6, Math.Max(2, (this.Height - 22) / 2), 22, 22));
						}
						else if (this.Orientation == Orientation.Vertical)
						{
							using (Bitmap buffer = new Bitmap(22, 22))
							{
								using (Graphics g = Graphics.FromImage(buffer))
								{
									arrowRenderer.DrawBackground(g, new Rectangle(0, 0, buffer.Width, buffer.Height));
								}
								buffer.RotateFlip(RotateFlipType.Rotate270FlipNone);
								// Same rotation as the right case, but placed 2 pixels from the
								// top.
								e.Graphics.DrawImage(buffer, Math.Max(2, (this.Width - buffer.Width) / 2), 2, buffer.Width, buffer.Height);
							}
						}
					}
				}
				else
				{
					// Fallback when visual-style arrows are off or unavailable. The centering
					// offsets assume 24-pixel images. Expanded shows the top or left image and
					// collapsed shows the bottom or right one, depending on orientation.
					if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Right) == CollapsiblePanel.GlyphStyles.Right)
					{
						if (this.Orientation == Orientation.Horizontal)
						{
							if (!this.collapsed)
							{
								e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Direction_Top, this.Width - 26, Math.Max(2, (this.Height - 24) / 2));
							}
							else
							{
								e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Direction_Bottom, this.Width - 26, Math.Max(2, (this.Height - 24) / 2));
							}
						}
						else if (this.Orientation == Orientation.Vertical)
						{
							if (!this.collapsed)
							{
								// A vertical right glyph sits 26 pixels above the bottom edge,
								// centered across the width but never closer than 2 pixels to the
								// left edge.
								e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Direction_Left, Math.Max(2, (this.Width - 24) / 2), this.Height - 26);
							}
							else
							{
								e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Direction_Right, Math.Max(2, (this.Width - 24) / 2), this.Height - 26);
							}
						}
					}
					else if ((this.GlyphStyle & CollapsiblePanel.GlyphStyles.Left) == CollapsiblePanel.GlyphStyles.Left &&
						(this.GlyphStyle & CollapsiblePanel.GlyphStyles.Node) != CollapsiblePanel.GlyphStyles.Node)
					{
						if (this.Orientation == Orientation.Horizontal)
						{
							if (!this.collapsed)
							{
								e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Direction_Top, 6, Math.Max(2, (this.Height - 24) / 2));
							}
							else
							{
								e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Direction_Bottom, 6, Math.Max(2, (this.Height - 24) / 2));
							}
						}
						else if (this.Orientation == Orientation.Vertical)
						{
							if (!this.collapsed)
							{
								// A vertical left glyph sits 4 pixels below the top edge,
								// mirroring the right-glyph placement.
								e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Direction_Left, Math.Max(2, (this.Width - 24) / 2), 4);
							}
							else
							{
								e.Graphics.DrawImage(Melvato.Gui.Properties.Resources.Direction_Right, Math.Max(2, (this.Width - 24) / 2), 4);
							}
						}
					}
				}
			}
		}
	}
}
