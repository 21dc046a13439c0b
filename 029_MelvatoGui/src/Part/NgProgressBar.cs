/*
 * Extends the WinForms progress bar with an optional text overlay (percentage, fraction, remaining
 * count, elapsed time or caller text), a vertical orientation and colored state fills. Whether the
 * control paints itself is decided once by OwnerDrawed and applied in OnCreateControl. When it
 * does, OnPaint draws the track, the chunk in the state color and the overlay; otherwise
 * DrawOverlay lets the native bar repaint and writes the text on top. Value changes on a bar that
 * is not owner-drawn, and a one-second timer started by Start, both lead to DrawOverlay, which
 * marshals to the UI thread. Elapsed time comes from a stopwatch created by the first Start and
 * controlled by Stop, Reset and Resume.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Design;
using Melvato.Util.Text;
using Melvato.Util.Collections;

namespace Melvato.Gui.Part
{
	[ToolboxBitmap(typeof(ProgressBar))]
	public class NgProgressBar : ProgressBar
	{
		/// <summary>
		/// プログレスバーの状態
		/// </summary>
		public enum States : int
		{
			/// <summary>
			/// なし。通常状態
			/// </summary>
			None = 0,
			/// <summary>
			/// 通常（青）
			/// </summary>
			Normal = 1,
			/// <summary>
			/// エラー（赤）
			/// </summary>
			Error = 2,
			/// <summary>
			/// 停止（黄）
			/// </summary>
			Paused = 3,
			/// <summary>
			/// 部分（緑）
			/// </summary>
			Partial = 4,
			/// <summary>
			/// 独自
			/// </summary>
			UserDefine = 5
		}

		/// <summary>
		/// 重畳メッセージの種別
		/// </summary>
		[Flags()]
		public enum Overlays : int
		{
			/// <summary>
			/// なし
			/// </summary>
			None = 0,
			/// <summary>
			/// （現在値 / 最大値）
			/// </summary>
			Percentage = 1,
			/// <summary>
			/// （現在値 ／ 最大値）
			/// </summary>
			Fraction = 2,
			/// <summary>
			/// 現在値＝最大値
			/// </summary>
			Countdown = 4,
			/// <summary>
			/// 経過時間
			/// </summary>
			ElapsedTime = 8,
			/// <summary>
			/// オーナドローを使う
			/// </summary>
			/// <remarks>
			/// OwnerDraw がセットされると他のフラグは無視され、プロパティ Text に値があればその値を、無い場合はプロパティ Value の値を表示する
			/// </remarks>
			OwnerDraw = 128
		}

		private const int WM_USER = 0x0400;

		//メッセージ定数 (WM_USER + 16)
		private const int PBM_SETSTATE = 0x0410;

		//プログレスバーの種類

		/// <summary>
		/// 常時態される 進捗バーを表す
		/// </summary>
		private const int PBS_SMOOTH = 0x01;
		/// <summary>
		/// 垂直(Verticalプロパティ = true)
		/// </summary>
		private const int PBS_VERTICAL = 0x04;
		/// <summary>
		/// 永続的な点を移動させるためのもので動作の進捗を表す
		/// </summary>
		private const int PBS_MARQUEE = 0x08;
		private const int PBS_SMOOTHREVERSE = 0x0010;

		//プログレスバーの状態
		/// <summary>
		/// 通常 （緑色）
		/// </summary>
		private const int PBST_NORMAL = 0x0001;
		/// <summary>
		/// エラー発生 （赤色）
		/// </summary>
		private const int PBST_ERROR = 0x0002;
		/// <summary>
		/// 停止 （黄色）
		/// </summary>
		private const int PBST_PAUSED = 0x0003;

		/// <summary>
		/// Win32 SendMessage, used by ChangeState to send PBM_SETSTATE with one of the PBST_ values
		/// to this control's handle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern uint SendMessage(
			IntPtr hWnd, //プログレスバーのハンドル
			uint Msg,    //送信するメッセージ
			uint wParam, //状態を指定する PBST_一連の定数 を設定
			uint lParam  //0を指定
		);

		/// <summary>
		/// Null until OwnerDrawed is first read; the computed answer is kept from then on, since
		/// nothing in this class clears it.
		/// </summary>
		private Nullable<bool> _OwnerDrawed;
		/// <summary>
		/// Created by the first Start; fires on a thread-pool thread every 1000 ms to redraw the
		/// overlay so the elapsed time advances on screen.
		/// </summary>
		private System.Threading.Timer _Timer;
		/// <summary>
		/// Null until Start, so Elapsed reads zero and the ElapsedTime overlay is left out before
		/// then.
		/// </summary>
		private Stopwatch _StopWatch;
		private System.ComponentModel.IContainer components;

		#region 定義フィールド
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(typeof(Overlays), "None")]
		[Description("重畳メッセージの要否および表現方法を設定または取得します。既定値は NgProgressBar.Overlays.None です。")]
		[Editor(typeof(Melvato.Gui.Design.FlagsEnumEditor), typeof(UITypeEditor))]
		public Overlays Overlay { get; set; }

		/// <summary>
		/// 進捗状況の表示方向を取得する
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(typeof(Orientation), "Horizontal")]
		[Description("進捗状況の表示方向を設定または取得します。既定値は Melvato.Gui.Orientation.Horizontal です。")]
		public Orientation Orientation { get; set; }

		/// <summary>
		/// プログレスバーの状態を取得または設定する
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(typeof(States), "None")]
		[Description("プログレスバーの状態を設定または取得します。既定値は NgProgressBar.States.None です。")]
		public States State { get; set; }
		/*--------------------------------------------------------------------*/
		#endregion
		#region プロパティ（オーバライド）
		/// <summary>
		/// 現在値を取得または設定する
		/// </summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("最小値および最大値のプロパティで指定された範囲内の現在の値です。")]
		public new int Value
		{
			get { return base.Value; }
			// A call from another thread is re-run synchronously on the UI thread through Invoke,
			// and the rest of the setter runs there. isChanged is computed before the assignment,
			// and setting 0 always counts as a change, so an overlay is redrawn even when the bar
			// was already at 0. The base setter rejects values outside Minimum..Maximum.
			set
			{
				// スレッドセーフなアクセス
				if (this.InvokeRequired)
				{
					this.Invoke((Action)(() => { this.Value = value; }));
					return;
				}
				bool isChanged = (base.Value != value || value==0);
				base.Value = value;
				// 現在値が変更された場合は、OnValueChangedメソッドを呼ぶ
				if (isChanged) this.OnValueChanged(EventArgs.Empty);
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// プロパティ Text
		/// </summary>
		[Browsable(false)]
		[Description("現在の状態に関連付けられている文字列を取得または設定します。")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// フォントを取得または設定します。
		/// </summary>
		[Browsable(true)]
		public override System.Drawing.Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
		}
		/*--------------------------------------------------------------------*/
		#endregion
		#region プロパティ（プライベート）
		/// <summary>
		/// 重畳メッセージ
		/// </summary>
		[Browsable(false)]
		public string ProgressText
		{
			get
			{
				// With no overlay flag set, no text is built at all.
				if (Overlay == Overlays.None) return string.Empty;
				try
				{
					string text = this.Text;
					Dictionary<string, string> values = new Dictionary<string, string>();
					// 現在値 / 最大値を表示するように指定されているか
					if (Overlay.HasFlag(Overlays.Percentage))
					{
						// （現在値 / 最大値）
						if ((Value - Minimum >= 0) && (Minimum != Maximum))
						{
							// Example: Minimum 0, Maximum 200 and Value 50 give 50/200 = 0.25,
							// which the 0% format shows as 25%. An empty range or a value below
							// Minimum shows 0%.
							values.Add("Percentage", $"{(decimal)(Value - Minimum) / (decimal)(Maximum - Minimum):0%}");
						}
						else
						{
							values.Add("Percentage", "0%");
						}
					}
					// 現在値 ／ 最大値を表示するように指定されているか
					if (Overlay.HasFlag(Overlays.Fraction) && (Value - Minimum >= 0) && (Minimum != Maximum))
					{
						// （現在値 ／ 最大値）
						values.Add("Fraction", $"{Value - Minimum:#,0} / {Maximum - Minimum:#,0}");
					}
					// 現在値＝最大値を表示するように指定されているか
					if (Overlay.HasFlag(Overlays.Countdown) && Value - Minimum >= 0 && Minimum != Maximum)
					{
						// 現在値＝最大値
						values.Add("Countdown", $"{Maximum - Value:#,0}");
					}
					// 経過時間を表示するように指定されているか
					if (Overlay.HasFlag(Overlays.ElapsedTime) && _StopWatch != null)
					{
						// The watch is paused so that Hours, Minutes and Seconds all come from the
						// same elapsed time. It is restarted below if it was running.
						bool running = _StopWatch.IsRunning;
						_StopWatch.Stop();
						// 経過時間
						if (_StopWatch.Elapsed.Hours > 0)
						{
							// Hours is the hours component of the span; below one hour the format
							// drops to minutes and seconds, e.g. 02:05, otherwise it reads like
							// 01:02:05.
							values.Add("ElapsedTime", $"{_StopWatch.Elapsed.Hours:D2}:{_StopWatch.Elapsed.Minutes:D2}:{_StopWatch.Elapsed.Seconds:D2}");
						}
						else
						{
							values.Add("ElapsedTime", $"{_StopWatch.Elapsed.Minutes:D2}:{_StopWatch.Elapsed.Seconds:D2}");
						}
						if (running) _StopWatch.Start();
					}
					// 上記以外
					if (Overlay.HasFlag(Overlays.OwnerDraw))
					{
						// オーナドロー
						values.Add("OwnerDraw", string.IsNullOrEmpty(Text) ? "" : Text);
					}
					// 表示する値が無い場合は空文字を返す
					if (values.Count < 1)
					{
						return string.Empty;
					}
					string str = null;
					// A Text containing both braces is passed, with the collected entries, to the
					// Replace extension. Any other Text takes no part here, and the entries are
					// joined with three spaces, e.g. "25%   50 / 200".
					if (!string.IsNullOrEmpty(text) && text.IndexOf('{') > -1 && text.IndexOf('}') > -1)
					{
						str = $"{text}".Replace(values);
					}
					else
					{
						str = string.Join("   ", values.Values.ToArray());
					}
					return str;
				}
				catch
				{
					// Any failure while formatting or substituting yields no overlay instead of an
					// exception during painting.
					return string.Empty;
				}
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 経過時間
		/// </summary>
		[Browsable(false)]
		public TimeSpan Elapsed
		{
			get
			{
				try
				{
					// Zero before the first Start.
					return (_StopWatch != null) ? _StopWatch.Elapsed : TimeSpan.Zero;
				}
				catch
				{
					return TimeSpan.Zero;
				}
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// ビジュアルスタイルが利用可能かどうか
		/// </summary>
		private bool VisualStyled => (Application.RenderWithVisualStyles && ProgressBarRenderer.IsSupported);
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// オーナドローを使うかどうか
		/// </summary>
		[Browsable(false)]
		public bool OwnerDrawed
		{
			get
			{
				if (_OwnerDrawed.HasValue) return _OwnerDrawed.Value;
				// ビジュアルスタイルの使用可能チェック
				// マーキー進捗は除く（可能にすると応答なし状態にならない）
				// 機能を指定されている場合や縦形の場合にセット
				_OwnerDrawed = false;
				// Marquee style is excluded, and without visual styles the native bar always
				// paints itself. Because the result is cached, Orientation, Overlay and State must
				// be set before the first read, which OnCreateControl performs when the control is
				// created outside design mode.
				if (VisualStyled && (this.Style != ProgressBarStyle.Marquee))
				{
					_OwnerDrawed =
						Orientation == Orientation.Vertical ||
						Overlay != Overlays.None ||
						State != States.None;
				}
				return _OwnerDrawed.Value;
			}
		}
		/*--------------------------------------------------------------------*/
		#endregion
		#region コンストラクタ/デストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NgProgressBar()
		{
			this.InitializeComponent();
			this.Orientation = Orientation.Horizontal;
			this.Overlay = Overlays.None;
			this.State = States.None;
			this._Timer = null;
			this._StopWatch = null;
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// デストラクタ
		/// </summary>
		~NgProgressBar()
		{
			// Stops further timer callbacks and releases the timer when Dispose was not called.
			// Errors are swallowed because an exception escaping a finalizer would end the
			// process.
			if (_Timer != null)
			{
				try
				{
					_Timer.Change(Timeout.Infinite, Timeout.Infinite);
					_Timer.Dispose();
				}
				catch { }
				_Timer = null;
			}
		}
		/*--------------------------------------------------------------------*/
		#endregion
		#region プロパティ（オーバライド）
		/// <summary>
		/// オブジェクトを作成するときに必要な作成パラメータを取得し
		/// Vertical: true の時、Styleに PBS_VERTICAL を追加する
		/// </summary>
		protected override CreateParams CreateParams
		{
			[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
			get
			{
				try
				{
					// The style is read when the window handle is created, so changing Orientation
					// afterwards does not affect the native bar until the handle is recreated.
					CreateParams param = base.CreateParams;
					if (this.Orientation == Orientation.Vertical)
					{
						param.Style |= PBS_VERTICAL;
					}
					return param;
				}
				catch
				{
					return base.CreateParams;
				}
			}
		}
		/*--------------------------------------------------------------------*/
		#endregion
		#region メソッド（パブリック）
		/// <summary>
		/// 経過時間の計測を開始する
		/// </summary>
		public void Start()
		{
			// The first call creates the redraw timer, with its first tick at once and then every
			// 1000 ms, and a running stopwatch. Later calls keep the timer and restart the
			// stopwatch from zero. Stop only pauses the stopwatch, so the timer keeps redrawing.
			if (_Timer == null)
			{
				// 再描画タイマ
				TimerCallback callbackRange = new TimerCallback(this.TimerTask);
				_Timer = new System.Threading.Timer(callbackRange, null, 0, 1000);
				// 経過時間計測カウントの開始
				_StopWatch = Stopwatch.StartNew();

			}
			else
			{
				// 経過時間計測カウントのリセットと開始
				this.Reset();
				this.Resume();
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 再描画タスク
		/// </summary>
		/// <param name='o'></param>
		private void TimerTask(object o)
		{
			this.DrawOverlay();
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 経過時間の計測を停止する
		/// </summary>
		public void Stop()
		{
			if (_StopWatch != null)
			{
				_StopWatch.Stop();
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 経過時間の計測を初期化する
		/// </summary>
		public void Reset()
		{
			if (_StopWatch != null)
			{
				_StopWatch.Reset();
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 経過時間の計測を再開する
		/// </summary>
		public void Resume()
		{
			if (_StopWatch != null)
			{
				_StopWatch.Start();
			}
		}
		/*--------------------------------------------------------------------*/
		#endregion
		#region メソッド（オーバライド）
		/// <summary>
		/// コントロールが作成されたときに実行する処理
		/// </summary>
		protected override void OnCreateControl()
		{
			// 【注意】OnCreateControl は継承先で独自に実装する場合は
			// 最初にベースの OnCreateControl を実行すること
			base.OnCreateControl();

			// デザインモード時は除外する
			if (this.DesignMode) return;

			// オーナドローを使うかどうか
			try
			{
				// ビジュアルスタイルの使用可能チェック
				// マーキー進捗は除く（可能にすると応答なし状態にならない）
				if (this.OwnerDrawed)
				{
					// オーナードロー設定
					this.SetStyle(
						ControlStyles.UserPaint |
						ControlStyles.ResizeRedraw |
						ControlStyles.AllPaintingInWmPaint, true);
					// UpdateStyles applies the new style bits so the control raises OnPaint
					// instead of leaving painting to the native bar.
					this.UpdateStyles();
				}
			}
			catch { }
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// コントロールの背景を描画する
		/// ダブルバッファリング対策でオーバーライドして背景の描画をキャンセル
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent) { }
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 現在値などを表わすバーを描画する
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// Runs when UserPaint was set in OnCreateControl. rect starts as the full client area;
			// the track is drawn first, then the rectangle is shrunk by 2 pixels on each side for
			// the fill.
			Rectangle rect = this.ClientRectangle;

			// グラフィックス
			Graphics g = e.Graphics;

			// 値が有効な場合は表示
			if (ProgressBarRenderer.IsSupported)
			{
				// 状態を変更する
				Nullable<Color> colorState = null;
				// A state other than None replaces the themed chunk with a gradient from the state
				// color to GuiUtil.Lerp of that color and black at 0.2. UserDefine takes
				// ForeColor.
				switch (this.State)
				{
					case States.Normal: colorState = Color.Chartreuse; break;       // パステルグリーン
					case States.Error: colorState = Color.OrangeRed; break;         // オレンジ
					case States.Paused: colorState = Color.Yellow; break;           // イエロー
					case States.Partial: colorState = Color.DodgerBlue; break;      // 明るいブルー
					case States.UserDefine: colorState = this.ForeColor; break;     // 独自
					case States.None: break;
				}

				// 方向と向きで分離
				if (this.Orientation == Orientation.Horizontal)
				{
					// 横向き
					ProgressBarRenderer.DrawHorizontalBar(g, rect);
					rect.Inflate(-2, -2);
					if (Value - Minimum > 0 && Minimum != Maximum)
					{
						// Example: a 104-pixel-wide client shrinks to 100, so Value 33 of 0..100
						// gives a 33-pixel chunk. A nonzero value that rounds to 0 pixels is
						// widened to 1 so some progress stays visible.
						Rectangle rectChunk = new Rectangle(rect.X, rect.Y, (int)Math.Round((Value - Minimum) / (float)(Maximum - Minimum) * rect.Width), rect.Height);
						// 进度小于1像素时 至少显示一个像素
						if (rectChunk.Width == 0) rectChunk.Width = 1;
						if (colorState == null)
						{
							ProgressBarRenderer.DrawHorizontalChunks(g, rectChunk);
						}
						else
						{
							using (LinearGradientBrush brush = new LinearGradientBrush(rect, colorState.Value, GuiUtil.Lerp(colorState.Value, Color.Black, 0.2f), LinearGradientMode.Vertical))
							{
								g.FillRectangle(brush, rectChunk);
								brush.Dispose();
							}
						}
					}
				}
				else
				{
					// 縦向き
					ProgressBarRenderer.DrawVerticalBar(g, rect);
					rect.Inflate(-2, -2);
					if (Value - Minimum > 0 && Minimum != Maximum)
					{
						int height = (int)Math.Round((Value - Minimum) / (float)(Maximum - Minimum) * rect.Height);
						if (height == 0) height = 1;
						// The vertical chunk grows upward from the bottom of the inner rectangle;
						// an inner height of 100 at 40% gives Y = Bottom - 40.
						Rectangle rectChunk = new Rectangle(rect.X, rect.Bottom - height, rect.Width, height);
						if (colorState == null)
						{
							ProgressBarRenderer.DrawVerticalChunks(g, rectChunk);
						}
						else
						{
							using (LinearGradientBrush brush = new LinearGradientBrush(rect, colorState.Value, GuiUtil.Lerp(colorState.Value, Color.Black, 0.2f), LinearGradientMode.Horizontal))
							{
								g.FillRectangle(brush, rectChunk);
							}
						}
					}
				}
			}
			// プログレスバーにテキストを重畳する
			if (Overlay == Overlays.None) return;
			string text = ProgressText;
			if (string.IsNullOrEmpty(text)) return;
			// The overlay is drawn last so it sits above the chunk, with the Black brush over a
			// White shadow.
			DrawString(g, text, Font, Brushes.Black, Brushes.White);
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 現在値が変更された場合に発生する
		/// </summary>
		/// <param name='e'></param>
		protected void OnValueChanged(EventArgs e)
		{
			// デザインモードの場合や設定がない場合は指定がない場合は何もしない
			if (this.DesignMode || Overlay == Overlays.None) return;

			// オーナドローを使わない場合
			if (!this.OwnerDrawed)
			{
				// Owner-drawn bars draw the overlay in OnPaint instead.
				DrawOverlay();
			}
		}
		/*--------------------------------------------------------------------*/
		#endregion
		#region メソッド
		/// <summary>
		/// 重畳メッセージを描画する
		/// </summary>
		public void DrawOverlay()
		{
			// スレッドセーフなアクセス
			if (this.InvokeRequired)
			{
				// Also reached from the timer thread, so it is re-run synchronously on the UI
				// thread.
				this.Invoke((Action)(() => { this.DrawOverlay(); }));
				return;
			}
			// 非表示なら何もしない
			if (!this.Visible) return;
			// オーナドローを使う場合
			if (this.OwnerDrawed)
			{
				// Invalidate schedules OnPaint, which draws the bar and the overlay together.
				this.Invalidate();
				return;
			}
			// 重畳メッセージの指定がない場合は何もしない
			if (Overlay == Overlays.None) return;
			// Refresh repaints the native bar synchronously first, so the text drawn next is not
			// painted over by it.
			base.Refresh();
			// プログレスバーにテキストを重畳する
			string text = ProgressText;
			if (string.IsNullOrEmpty(text)) return;
			// CreateGraphics draws directly on the window outside a paint cycle, and the Graphics
			// is disposed right after.
			using (Graphics g = this.CreateGraphics())
			{
				DrawString(g, text, Font, Brushes.Black, Brushes.White);
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// プログレスバーにテキストを重畳する
		/// </summary>
		/// <param name="g"></param>
		/// <param name="text"></param>
		/// <param name="font"></param>
		/// <param name="brush"></param>
		/// <param name="edge"></param>
		private void DrawString(Graphics g, string text, Font font, Brush brush, object edge)
		{
			// edge selects the look: a Color gives outlined text built as a path 3 points larger
			// than the font, and a Brush gives text over a shadow offset one pixel right and down.
			// Both callers in this class pass Brushes.White, so the shadow branch is used; any
			// other type draws nothing.
			if (string.IsNullOrEmpty(text) || brush == null || edge == null) return;
			if (edge is Color)
			{
				Rectangle rect = this.ClientRectangle;
				StringFormat fmt = new StringFormat();
				fmt.LineAlignment = StringAlignment.Center;
				fmt.Alignment = StringAlignment.Center;
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				using (System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath())
				{
					// The font style is passed as its integer value, and the outline pen is drawn
					// before the fill so the fill covers the inner half of the stroke.
					gp.AddString(text, font.FontFamily, Convert.ToInt32(font.Style), font.Size + 3, rect, fmt);
					using (Pen pen = new Pen((Color)edge, 2.5f))
					{
						pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
						g.DrawPath(pen, gp);
					}
					g.FillPath(brush, gp);
				}
			}
			else if (edge is Brush)
			{
				Size size = GuiUtil.GetFontMetricsSize(g, font, text);
				// Centers the measured text: a width of 200 and a text width of 60 give X = 70.
				// Math.Max starts text wider than the control at 0 instead of a negative position.
				Rectangle rect = new Rectangle(Math.Max(0, (this.Width - size.Width) / 2), Math.Max(0, (this.Height - size.Height) / 2), size.Width, size.Height);
				g.DrawString(text, font, (Brush)edge, rect.X + 1, rect.Y + 1);
				g.DrawString(text, font, brush, rect.X, rect.Y);
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 状態を変更する
		/// </summary>
		/// <param name='state'></param>
		private void ChangeState(States state)
		{
			// OSがXPの時はスルー
			if (Environment.OSVersion.Version.Major <= 5) return;

			// Vistaの処理
			if (state == States.None) return;
			// Returns early on OS major version 5 or lower and for None. Otherwise the native
			// state is first set to normal and then to the requested one; Normal, Partial and
			// UserDefine all reach the default branch and stay normal.
			SendMessage(
				this.Handle,          //プログレスバーを指定
				(uint)PBM_SETSTATE,   //PBM_SETSTATEを指定
				(uint)PBST_NORMAL,    //PBST_NORMALを指定
				0                     //0を指定
			);
			switch (state)
			{
				case States.Normal:
				default:
					SendMessage(
						this.Handle,          //プログレスバーを指定
						(uint)PBM_SETSTATE,   //PBM_SETSTATEを指定
						(uint)PBST_NORMAL,    //PBST_NORMALを指定
						0                     //0を指定
					);
					break;
				case States.Error:
					SendMessage(
						this.Handle,          //プログレスバーを指定
						(uint)PBM_SETSTATE,   //PBM_SETSTATEを指定
						(uint)PBST_ERROR,     //PBST_ERRORを指定
						0                     //0を指定
					);
					break;
				case States.Paused:
					SendMessage(
						this.Handle,          //プログレスバーを指定
						(uint)PBM_SETSTATE,   //PBM_SETSTATEを指定
						(uint)PBST_PAUSED,    //PBST_PAUSEDを指定
						0                     //0を指定
					);
					break;
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// 使用中のリソースを解放する
		/// </summary>
		/// <param name='disposing'></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// On explicit disposal the timer is stopped and released so its callbacks stop
			// reaching this control; the finalizer covers the case where Dispose was never called.
			if (disposing && _Timer != null)
			{
				_Timer.Change(Timeout.Infinite, Timeout.Infinite);
				_Timer.Dispose();
				_Timer = null;
			}
			base.Dispose(disposing);
		}
		/*--------------------------------------------------------------------*/
		#endregion
		#region コンポーネントデザイナが生成したコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
