/*
 * A form base that places itself against the screen or its owner window according to its Anchor
 * flags, and can play an automatic show-wait-close sequence. OnLoad calls Relocate, stores the
 * resting position in EndPoint and sets the fade or slide starting state. OnShown then starts the
 * appear timer, whose ticks fade or slide the form in, wait Delay milliseconds and hand over to
 * the closer timer, which fades or slides it out and calls Close. Without FadeIn or SlideIn no
 * timer starts and the form stays open; without FadeOut or SlideOut the sequence ends after the
 * wait with the form still open. With PositionTracking, the owner's Move and VisibleChanged events
 * make the form follow and mirror the owner until OnFormClosed unsubscribes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Security.Permissions;
using System.Threading;
using Timer = System.Windows.Forms.Timer;

namespace Melvato.Gui.Part
{
	// フォーム
	public class NgForm : Form
	{
		/// <summary>
		/// Created anew in each OnShown when an appear effect is set; its Tag goes from null to
		/// true once the Delay wait has begun, and appear_Tick stops and disposes it when that
		/// phase ends.
		/// </summary>
		protected Timer appear;
		/// <summary>
		/// Created only by appear_Tick when FadeOut or SlideOut is set, and disposed in
		/// OnFormClosed.
		/// </summary>
		protected Timer closer;

		private System.ComponentModel.IContainer components;

		#region プロパティ
		// アンカー
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(AnchorStyles.None)]
		[Description("フォームのどの端を親フォームの端に固定するかを指定します。")]
		[Editor(typeof(AnchorEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override AnchorStyles Anchor { get; set; }
		// 閉じるボタン
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("システムメニューおよびコントロールボックスの「閉じる」メニュー／ボタンを有効にするかどうかを指定します。")]
		public bool CloseBox { get; set; }
		// 視覚効果
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(VisualEffects.None)]
		[Description("現出および消去の際の視覚効果を設定または取得します。既定値は視覚効果なしです。")]
		public VisualEffects VisualEffects { get; set; }
		// 遅延
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(2500)]
		[Description("出現と消去を連続的に自動実行する場合の待機時間を設定または取得します。既定値は 2500ミリ秒 です。")]
		public int Delay { get; set; }
		/// <summary>
		/// AutoScaling: when true, OnShown enlarges the form through OnScaling if the screen's
		/// horizontal DPI is not 96.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("DPI</b> スケーリングが有効な場合の自動サイズ補正を設定または取得します。既定値は false です。")]
		public bool AutoScaling { get; set; }
		#endregion


		#region オーナーウィンドウ（起動したウィンドウ）追従用
		/// <summary>
		/// Owner location at the last processed move; Owner_Move shifts this form by the difference
		/// from it.
		/// </summary>
		private Point OwnerPosition = Point.Empty;
		/// <summary>
		/// Position the slide-in starts from, one full height or width beyond the resting position.
		/// </summary>
		private Point StartPoint = Point.Empty;
		/// <summary>
		/// Target of the current slide: first the resting position found by Relocate in OnLoad,
		/// then, just before the slide-out, a point off the screen.
		/// </summary>
		private Point EndPoint = Point.Empty;
		#endregion

		// コントラクタ
		public NgForm()
		{
			InitializeComponent();

			// These match the DefaultValue attributes, so the designer treats unchanged values as
			// defaults.
			this.CloseBox = true;
			this.VisualEffects = VisualEffects.None;
			this.Delay = 2500;
		}


		#region オーバーライド
		// [閉じるボタン]スタイルが無いとボタンを無効化
		protected override CreateParams CreateParams
		{
            [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                // CreateParams is read when the window handle is created, so changing CloseBox
                // afterwards only takes effect if the handle is recreated; when false, the bit is
                // OR-ed into the window class style.
                if (!CloseBox)
                {
                    CreateParams cp = base.CreateParams;
                    cp.ClassStyle = cp.ClassStyle | 0x00000200;
                    return cp;
                }
                return base.CreateParams;
            }
        }

		protected override void OnLoad(EventArgs e)
		{
			// base.OnLoad raises Load first, so Load handlers can still change size or Anchor
			// before Relocate reads them.
			base.OnLoad(e);

			// 再配置
			Relocate();

			// Captured after Relocate and before any slide offset, so it is the position the
			// slide-in must return to.
			EndPoint = this.Location;
			if ((VisualEffects & VisualEffects.FadeIn) == VisualEffects.FadeIn ||
				(VisualEffects & VisualEffects.SlideIn) == VisualEffects.SlideIn)
			{
				// 現出の初期状態設定
				if ((VisualEffects & VisualEffects.FadeIn) == VisualEffects.FadeIn)
				{
					// FadeIn wins over SlideIn: with both set, only the opacity starts at 0 and
					// the form is not offset, so no slide happens.
					this.Opacity = 0;
				}
				else if ((VisualEffects & VisualEffects.SlideIn) == VisualEffects.SlideIn)
				{
					// The offset is one full size toward the anchored edge; Top beats Left and
					// Right, and with both Top and Bottom set the Left and Right checks decide.
					// Example: Anchor Top|Right, Top 0, Height 162 gives Top -162.
					if ((Anchor & AnchorStyles.Top) == AnchorStyles.Top && (Anchor & AnchorStyles.Bottom) != AnchorStyles.Bottom) this.Top -= this.Height;
					else if ((Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom && (Anchor & AnchorStyles.Top) != AnchorStyles.Top) this.Top += this.Height;
					else if ((Anchor & AnchorStyles.Left) == AnchorStyles.Left) this.Left -= this.Width;
					else if ((Anchor & AnchorStyles.Right) == AnchorStyles.Right) this.Left += this.Width;

					StartPoint = new Point(this.Left, this.Top);
				}
			}
		}

		// サイズ補正
		protected virtual void OnScaling(SizeF scale)
		{
			// The scale is 96 divided by the DPI, so dividing enlarges; at 192 DPI the scale is
			// 0.5 and the default 384x162 becomes 768+16 by 324+16, that is 784x340.
			this.Size = new Size(16 + (int)(this.Size.Width / scale.Width), 16 + (int)(this.Size.Height / scale.Height));
		}

		protected override void OnShown(EventArgs e)
		{
			// サイズ補正
			if (AutoScaling)
			{
				try
				{
					// Only DpiX decides whether to scale, though both ratios are passed on; any
					// exception while measuring or resizing is swallowed so the form is still
					// shown.
					using (var graphics = this.CreateGraphics())
					{
						float ratioX = 96F / graphics.DpiX;
						float ratioY = 96F / graphics.DpiY;
						if (graphics.DpiX != 96)
						{
							OnScaling(new SizeF(ratioX, ratioY));
						}
					}
				}
				catch {}
			}

			// Called after the resize so Shown handlers see the final size.
			base.OnShown(e);

			if ((VisualEffects & VisualEffects.FadeIn) == VisualEffects.FadeIn ||
				(VisualEffects & VisualEffects.SlideIn) == VisualEffects.SlideIn)
			{
				// 現出用のタイマースタート
				appear = new Timer();
				// Ticks every 50 ms; appear_Tick drives the whole show, wait and close sequence
				// from here.
				appear.Enabled = true;
				appear.Interval = 50;
				appear.Tick += new EventHandler(appear_Tick);
				appear.Start();
			}

			// オーナーウィンドウが 在る/ハンドルを持つ/表示中 で位置追跡を指定していれば
			if (this.Owner != null && this.Owner.Handle != IntPtr.Zero && this.Owner.Visible && (VisualEffects & VisualEffects.PositionTracking) == VisualEffects.PositionTracking)
			{
				// Tracking starts only if the owner is visible when this form is shown; storing
				// its location now makes the first move's delta correct.
				OwnerPosition = this.Owner.Location;
				this.Owner.Move += new EventHandler(Owner_Move);
				this.Owner.VisibleChanged += new EventHandler(Owner_VisibleChanged);
			}
		}

		private void Owner_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void Owner_VisibleChanged(object sender, EventArgs e)
		{
			if ((this.VisualEffects & VisualEffects.PositionTracking) == VisualEffects.PositionTracking)
			{
				// Mirrors the owner's visibility each time it changes.
				this.Visible = this.Owner.Visible;
			}
		}
		#endregion


		// 移動
		private void Owner_Move(object sender, EventArgs e)
		{
			if ((this.VisualEffects & VisualEffects.PositionTracking) == VisualEffects.PositionTracking)
			{
				try
				{
					// OwnerPosition is not updated while the owner is minimized, so the first move
					// after restoring is measured from the last location seen before that.
					if (this.Owner.WindowState == FormWindowState.Minimized)
					{
						if (this.Visible) this.Visible = false;
						return;
					}

					if (!this.Visible) this.Visible = true;

					Point ownerLoc = this.Owner.Location;
					// Example: the owner moves from (100,100) to (130,90), so this form moves by
					// (+30,-10) from wherever it is; if anything throws, the move is skipped and
					// OwnerPosition stays unchanged.
					this.Location = new Point(this.Left + (ownerLoc.X - OwnerPosition.X), this.Top + (ownerLoc.Y - OwnerPosition.Y));

					OwnerPosition = ownerLoc;
				}
				catch {}
			}
		}

		// 再配置
		public virtual void Relocate()
		{
			// With Anchor None the form keeps the position its StartPosition gives it.
			if (Anchor != AnchorStyles.None)
			{
				ContentAlignment? align = null;

				bool isLeft = ((Anchor & AnchorStyles.Left) == AnchorStyles.Left);
				bool isTop = ((Anchor & AnchorStyles.Top) == AnchorStyles.Top);
				bool isRight = ((Anchor & AnchorStyles.Right) == AnchorStyles.Right);
				bool isBottom = ((Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom);
				// Only the nine combinations below set an alignment; others, such as Left alone,
				// Top|Bottom or Left|Right, leave it null and the form is not moved.
				if (isLeft && isTop && isRight && isBottom)
				{
					// top, right, bottom, left
					align = ContentAlignment.MiddleCenter;
				}
				else if (isLeft && isTop && !isRight && isBottom)
				{
					// top, bottom, left
					align = ContentAlignment.MiddleLeft;
				}
				else if (!isLeft && isTop && isRight && isBottom)
				{
					// top, right, bottom
					align = ContentAlignment.MiddleRight;
				}
				else if (isLeft && isTop && isRight && !isBottom)
				{
					// top, right, left
					align = ContentAlignment.TopCenter;
				}
				else if (isLeft && isTop && !isRight && !isBottom)
				{
					// top, left
					align = ContentAlignment.TopLeft;
				}
				else if (!isLeft && isTop && isRight && !isBottom)
				{
					// top, right
					align = ContentAlignment.TopRight;
				}
				else if (isLeft && !isTop && isRight && isBottom)
				{
					// right, bottom, left
					align = ContentAlignment.BottomCenter;
				}
				else if (isLeft && !isTop && !isRight && isBottom)
				{
					// bottom, left
					align = ContentAlignment.BottomLeft;
				}
				else if (!isLeft && !isTop && isRight && isBottom)
				{
					// bottom, right
					align = ContentAlignment.BottomRight;
				}

				Rectangle container = Rectangle.Empty;
				// This method sets StartPosition to Manual, so on a later call the CenterScreen
				// test is false and a visible owner becomes the container.
				if (this.StartPosition == FormStartPosition.CenterScreen ||
					this.Owner == null || this.Owner.Handle == IntPtr.Zero || !this.Owner.Visible)
				{
					// オーナーウィンドウが 無い/ハンドルを持たない/非表示 つまり親が画面またはスクリーン指定なら
					container = new Rectangle(new Point(0, 0), GuiUtil.GetScreenSize(this));
				}
				else if (this.Owner != null && this.Owner.Handle != IntPtr.Zero && this.Owner.Visible)
				{
					// オーナーウィンドウが 在る/ハンドルを持つ/表示中 つまり親がオーナーウィンドウ指定なら
					container = new Rectangle(this.Owner.Location, this.Owner.Size);
				}

				if (container != Rectangle.Empty && align != null)
				{
					// Manual keeps WinForms from replacing the computed Location with its own
					// start position.
					StartPosition = FormStartPosition.Manual;

					Point point = container.Location;
					// The alignment name picks both axes: its suffix Left, Right or Center sets X,
					// its prefix Top, Bottom or Middle sets Y, and Math.Max(0, ...) keeps a form
					// larger than the container at its left or top edge. Example: owner at
					// (200,100) sized 800x600, form 384x162, Anchor Bottom|Right gives X = 200+416
					// = 616, Y = 100+438 = 538.
					string v = align.Value.ToString();
					if (v.EndsWith("Left")) point.X += 0;
					else if (v.EndsWith("Right")) point.X += Math.Max(0, container.Width - this.Width);
					else if (v.EndsWith("Center")) point.X += Math.Max(0, (container.Width - this.Width) / 2);

					if (v.StartsWith("Top")) point.Y += 0;
					else if (v.StartsWith("Bottom")) point.Y += Math.Max(0, container.Height - this.Height);
					else if (v.StartsWith("Middle")) point.Y += Math.Max(0, (container.Height - this.Height) / 2);

					if (point.X != this.Left || point.Y != this.Top) this.Location = point;
				}
			}
		}

		// 現出用
		protected virtual void appear_Tick(object sender, EventArgs e)
		{
			// Fade-in adds 0.075 per 50 ms tick, about 14 ticks; the later branches run only once
			// Opacity has reached 1.
			if ((this.VisualEffects & VisualEffects.FadeIn) == VisualEffects.FadeIn && this.Opacity < 1)
			{
				this.Opacity += 0.075;
			}
			else if ((this.VisualEffects & VisualEffects.SlideIn) == VisualEffects.SlideIn && this.EndPoint != this.Location)
			{
				// Slide-in moves 15 px vertically or 30 px horizontally per tick, clamped with Min
				// or Max so it stops exactly at EndPoint, and snaps the other axis to EndPoint.
				// Example: from Top -162 to 0 takes 11 ticks.
				if ((Anchor & AnchorStyles.Top) == AnchorStyles.Top && (Anchor & AnchorStyles.Bottom) != AnchorStyles.Bottom)
				{
					this.Top = Math.Min(this.Top + 15, EndPoint.Y);
					if (this.Left != EndPoint.X)
					{
						this.Left = EndPoint.X;
					}
				}
				else if ((Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom && (Anchor & AnchorStyles.Top) != AnchorStyles.Top)
				{
					this.Top = Math.Max(this.Top - 15, EndPoint.Y);
					if (this.Left != EndPoint.X)
					{
						this.Left = EndPoint.X;
					}
				}
				else if ((Anchor & AnchorStyles.Left) == AnchorStyles.Left)
				{
					this.Left = Math.Min(this.Left + 30, EndPoint.X);
					if (this.Top != EndPoint.Y)
					{
						this.Top = EndPoint.Y;
					}
				}
				else if ((Anchor & AnchorStyles.Right) == AnchorStyles.Right)
				{
					this.Left = Math.Max(this.Left - 30, EndPoint.X);
					if (this.Top != EndPoint.Y)
					{
						this.Top = EndPoint.Y;
					}
				}
			}
			else if (Delay > 0 && appear.Tag == null)
			{
				// The Tag marks that the wait has begun, so the next tick comes after Delay ms and
				// falls through to the closing branch; a Delay of 0 or less skips the wait.
				appear.Tag = true;
				appear.Interval = Delay;
			}
			else
			{
				// Ends the appear phase; without FadeOut or SlideOut nothing closes the form after
				// this.
				appear.Stop();
				appear.Dispose();

				if ((this.VisualEffects & VisualEffects.FadeOut) == VisualEffects.FadeOut ||
					(this.VisualEffects & VisualEffects.SlideOut) == VisualEffects.SlideOut)
				{
					// The slide-out target is taken from the current position and the screen size
					// even when the owner was the container: Top ends with the bottom edge at 0,
					// while Bottom and Right end a full form size past the screen edge.
					if ((this.VisualEffects & VisualEffects.SlideOut) == VisualEffects.SlideOut)
					{
						// 遅延発動後から、消去効果開始前に、消去先を再設定
						if ((Anchor & AnchorStyles.Top) == AnchorStyles.Top && (Anchor & AnchorStyles.Bottom) != AnchorStyles.Bottom)
						{
							// 上側
							EndPoint = new Point(this.Left, -this.Height);
						}
						else if ((Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom && (Anchor & AnchorStyles.Top) != AnchorStyles.Top)
						{
							// 下側
							EndPoint = new Point(this.Left, GuiUtil.GetScreenSize(this).Height + this.Height);
						}
						else if ((Anchor & AnchorStyles.Left) == AnchorStyles.Left)
						{
							// 左側
							EndPoint = new Point(-this.Width, this.Top);
						}
						else if ((Anchor & AnchorStyles.Right) == AnchorStyles.Right)
						{
							// 右側
							EndPoint = new Point(GuiUtil.GetScreenSize(this).Width + this.Width, this.Top);
						}
					}

					// The closer always starts at 50 ms, whatever Delay was.
					closer = new Timer();
					closer.Enabled = true;
					closer.Interval = 50;
					closer.Start();	// Close() を呼びたいけど途中でマウス判定してるから closer_Tick() 内で Close() を呼ぶ
					closer.Tick += new EventHandler(closer_Tick);
				}
			}
		}

		// 消去用
		protected virtual void closer_Tick(object sender, EventArgs e)
		{
			// With Interruptable, a tick while the cursor is inside the form's bounds does
			// nothing, so the fade or slide pauses until the cursor leaves.
			if ((this.VisualEffects & VisualEffects.Interruptable) == VisualEffects.Interruptable)
			{
				if (this.Bounds.Contains(System.Windows.Forms.Cursor.Position))
					return;
			}

			// Fade-out removes 0.05 per tick, about 20 ticks; with SlideOut also set, the slide
			// starts only once Opacity is 0, and Close follows when the slide ends.
			if ((this.VisualEffects & VisualEffects.FadeOut) == VisualEffects.FadeOut && this.Opacity > 0)
			{
				// フェードアウト
				this.Opacity -= 0.050;
			}
			else if ((this.VisualEffects & VisualEffects.SlideOut) == VisualEffects.SlideOut)
			{
				// スライドアウトの時
				if (this.EndPoint != this.Location)
				{
					// スライドアウトの途中くらい
					if ((Anchor & AnchorStyles.Top) == AnchorStyles.Top && (Anchor & AnchorStyles.Bottom) != AnchorStyles.Bottom)
					{
						// Each side moves back toward its anchored edge by the same steps as the
						// slide-in, clamped to EndPoint.
						this.Top = Math.Max(this.Top - 15, EndPoint.Y);
						if (this.Left != EndPoint.X)
						{
							this.Left = EndPoint.X;
						}
					}
					else if ((Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom && (Anchor & AnchorStyles.Top) != AnchorStyles.Top)
					{
						this.Top = Math.Min(this.Top + 15, EndPoint.Y);
						if (this.Left != EndPoint.X)
						{
							this.Left = EndPoint.X;
						}
					}
					else if ((Anchor & AnchorStyles.Left) == AnchorStyles.Left)
					{
						this.Left = Math.Max(this.Left - 30, EndPoint.X);
						if (this.Top != EndPoint.Y)
						{
							this.Top = EndPoint.Y;
						}
					}
					else if ((Anchor & AnchorStyles.Right) == AnchorStyles.Right)
					{
						this.Left = Math.Min(this.Left + 30, EndPoint.X);
						if (this.Top != EndPoint.Y)
						{
							this.Top = EndPoint.Y;
						}
					}
				}
				else
				{
					// Close comes only once the form sits at EndPoint.
					this.Close();
				}
			}
			else
			{
				// Reached when fade-out alone has brought Opacity to 0.
				this.Close();
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (closer != null) closer.Dispose();
			if (this.Owner != null)
			{
				// Removing with new delegate instances works because delegates for the same method
				// and target compare equal, and removing a handler that was never added does
				// nothing.
				this.Owner.Move -= new EventHandler(Owner_Move);
				this.Owner.VisibleChanged -= new EventHandler(Owner_VisibleChanged);
			}
			base.OnFormClosed(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The 384x162 client size is the size OnScaling starts from unless a subclass changes it.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// NgForm
			// 
			this.ClientSize = new System.Drawing.Size(384, 162);
			this.Name = "NgForm";
			this.ResumeLayout(false);

		}
	}
}
