/*
 * Provides a WinForms panel that draws its own border and fill instead of using the native border.
 * The constructor turns the inherited BorderStyle off, CreateParams strips the window's edge and
 * border bits, and OnPaint draws everything. Appearance setters store their values, clamping the
 * numeric ones, and request a repaint only when a handle exists and the panel is visible;
 * PanelStyle and BorderStyle call UpdateStyles instead, so the window style bits are read again.
 * OnPaint derives an inner rectangle from DisplayRectangle, the border width and any visible
 * scrollbars, fills it through FillRect and then draws the border for the chosen style. Drop
 * shadows go to DrawDropShadow, which fills and frames its own smaller rectangle.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Melvato.Gui;
using Melvato.Gui.Properties;

namespace Melvato.Gui.Part
{
    /// <summary>
    /// 高機能なPanelです。
    /// 枠線スタイル, パネルの塗り潰し（透過を含む）などを追加で設定できます。
    /// </summary>
    public class NgPanel : Panel
    {
        #region static フィールド
        // 厳密にこの値
        const int
            WS_EX_WINDOWEDGE = 0x00000100,
            WS_EX_CLIENTEDGE = 0x00000200,
            WS_EX_OVERLAPPEDWINDOW = 0x00000300,
            WS_EX_TRANSPARENT = 0x00000020,
            WS_BORDER = 0x00800000;
        #endregion


        #region フィールド
        /// <summary>
        /// Custom border style read by OnPaint; the inherited BorderStyle stays None and is hidden
        /// by the property of the same name below.
        /// </summary>
        private BorderStyleExtentions borderStyle;      // 枠線スタイル
        private Color borderColor;                      // 境界線色
        /// <summary>
        /// Kept within 0 to 16 by the BorderWidth setter; OnPaint halves it with integer division
        /// to get the offset that keeps the pen inside the panel.
        /// </summary>
        private int borderWidth;                        // 境界線幅(0～16)
        /// <summary>
        /// Never negative; values below 1 make OnPaint draw a plain rectangle and make
        /// CreateRoundedRectanglePath return an unrounded path.
        /// </summary>
        private int roundCorner;                        // 境界線角丸半径[px]
        private PanelStyle panelStyle;                  // パネルの塗り潰しスタイル
        /// <summary>
        /// Solid color for Fill and the start color for gradients; the constructor never sets it,
        /// so it stays the default Color until assigned.
        /// </summary>
        private Color panelColor;                       // パネルの塗り潰し/背景の色
        private Color gradientColor;                    // グラデーション色（濃色）
        /// <summary>
        /// Angle in degrees handed to LinearGradientBrush, kept within 0 to 360 by its setter.
        /// </summary>
        private int gradientDirection;                  // グラデーション塗り潰し方向(0～360)
        private GradientStyle gradientStyle;            // グラデーションのスタイル
        private bool gammaCorrection;                   // グラデーションのガンマ補正
        #endregion


        #region コンストラクタ / デストラクタ
        /// <summary>
        /// <see cref="NgPanel"/>コンストラクタです。
        /// </summary>
        public NgPanel()
        {
            // InitializeComponent has an empty body in this class, so components stays null and
            // Dispose skips it.
            InitializeComponent();

            // BorderStyleプロパティはすべてのスタイルに対して機能しないので，OSスタイルの設定はOffにしておく
            base.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // デフォルトは上書きしておく
            BorderStyle = BorderStyleExtentions.None;
            // These assignments go through the property setters, so BorderWidth and RoundCorner
            // are clamped even here; no handle exists yet, so none of them invalidates.
            BorderColor = SystemColors.ControlDark;
            BorderWidth = 1;
            RoundCorner = 0;
            this.GradientStyle = GradientStyle.Liner;
            GradientGammaCorrection = false;
            // The PanelStyle setter does nothing when the value already equals the field;
            // otherwise it also changes BackColor, and the form's TransparencyKey when the
            // container found at that moment is a Form.
            this.PanelStyle = PanelStyle.Normal;
        }
        #endregion


        #region Win32作成パラメータの調整
        /// <summary>
        /// Read whenever WinForms builds or reapplies the window styles, including after
        /// UpdateStyles. It removes every native edge and border bit so that only the border drawn
        /// in OnPaint shows, then adds WS_EX_TRANSPARENT for the Transparent style.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle &= ~WS_EX_WINDOWEDGE;        // ウィンドウに立体的な境界線を持たせる属性を無効に
                cp.ExStyle &= ~WS_EX_CLIENTEDGE;        // クライアント領域の端に立体的な境界線を表示する属性を無効に
                // WS_EX_OVERLAPPEDWINDOW is the union of the two bits above (0x100 | 0x200 =
                // 0x300), so after them this clears nothing more.
                cp.ExStyle &= ~WS_EX_OVERLAPPEDWINDOW;  // 上記2つを組み合わせた属性を無効に
                // Cleared first so that switching away from Transparent drops the bit; the switch
                // below sets it again only for Transparent.
                cp.ExStyle &= ~WS_EX_TRANSPARENT;       // 透過属性を一旦無効に．PanelStyleがTransparentのときは入れておく．
                cp.Style &= ~WS_BORDER;                 // Flat線を描かせない

                // Only Transparent adds a bit; every other style keeps the cleared styles
                // unchanged.
                switch (panelStyle)
                {
                    case PanelStyle.Transparent:
                        cp.ExStyle |= WS_EX_TRANSPARENT;
                        break;
                }
                return cp;
            }
        }
        #endregion


        #region プロパティ
        /// <summary>
        /// コントロールの塗り潰しスタイルを取得または設定します。<br/>
        /// 塗り潰しスタイルは, "Normal", "Fill", "Gradiation", "Transparent", "Penetrate"の中から指定します。<br />
        /// 透け効果（Penetrate）は, Panelのコンテナが<see cref="Form"/>である場合のみ有効です。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(PanelStyle.Normal), Description("コントロールの塗り潰しスタイルを取得または設定します。")]
        public PanelStyle PanelStyle
        {
            get { return panelStyle; }
            set
            {
                // Assigning the current value does nothing: no enum check, no BackColor change and
                // no UpdateStyles.
                if (panelStyle != value)
                {
                    //列挙体定義チェック
                    if (!Enum.IsDefined(typeof(PanelStyle), value))
                    {
                        // A cast integer outside the enum is rejected before the field changes, so
                        // panelStyle always holds a defined member.
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(PanelStyle));
                    }

                    //値を取得
                    panelStyle = value;

                    //親コンテナがFormのときのみ透け効果を有効にする
                    var container = this.GetContainerControl();
                    // Only a Form container gets this treatment; inside any other container the
                    // style is stored but BackColor and TransparencyKey are left untouched.
                    if (container is Form)
                    {
                        if (panelStyle == PanelStyle.Penetrate)
                        {
                            // BackColor and the form's TransparencyKey become the same color, so
                            // the form is see-through wherever that color is painted. FillRect
                            // paints nothing for Penetrate, so the background keeps this color;
                            // any other part of the form in the same color turns see-through as
                            // well.
                            this.BackColor = Color.HotPink;
                            ((Form)container).TransparencyKey = this.BackColor;
                        }
                        else
                        {
                            // Any non-Penetrate style resets BackColor to SystemColors.Control,
                            // even if it was set to something else, and gives the form the
                            // TransparencyKey that a freshly constructed Form has.
                            this.BackColor = SystemColors.Control;
                            ((Form)container).TransparencyKey = (new Form()).TransparencyKey;
                        }
                    }

                    //各ページを再描画
                    UpdateStyles();
                }
            }
        }

        /// <summary>
        /// コントロールの境界線スタイルを取得または設定します。
        /// 境界線スタイルは, "None", "Dash", "DashDot", "DashDotDot" ,"DropShadow", "Dot", "Groove", "Inset",
        /// "Outset", "Ridge", "Solid"の中から指定できます。<br />
        /// .NET標準の<see cref="Panel"/>が持つ<see cref="Panel.BorderStyle"/>プロパティは使用せず,<br />
        /// 境界線スタイルは本コントロール独自のプロパティー定義を使用してください。<br />
        /// 境界線の太さや角丸半径は<see cref="BorderWidth"/>プロパティや<see cref="RoundCorner"/> で指定できます。<br />
        /// 境界線カラーは<see cref="BorderColor"/>プロパティで指定できます。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(BorderStyleExtentions.None)]
        [Description("コントロールの境界線スタイルを取得または設定します。")]
        public BorderStyleExtentions BorderStyle
        {
            get { return borderStyle; }
            set
            {
                // Assigning the current value does nothing. For a new value the repaint comes from
                // UpdateStyles, although the border style itself has no effect on CreateParams.
                if (borderStyle != value)
                {
                    //列挙体定義チェック
                    if (!Enum.IsDefined(typeof(BorderStyleExtentions), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyleExtentions));
                    }

                    //値を取得
                    borderStyle = value;

                    //各ページを再描画
                    UpdateStyles();
                }
            }
        }

        /// <summary>
        /// コントロールの境界線色を取得または設定します。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(SystemColors), "ControlDark")]
        [Description("コントロールの境界線色を取得または設定します。")]
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                // The value is stored even while the panel is hidden or has no handle; no redraw
                // is requested then, and the next paint picks it up.
                if (this.IsHandleCreated && this.Visible)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// コントロールの塗り潰し（背景）色を取得または設定します。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("コントロールの塗り潰し（背景）色を取得または設定します。")]
        public Color PanelColor
        {
            get { return panelColor; }
            set
            {
                panelColor = value;

                if (this.IsHandleCreated && this.Visible)
                {                    
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// グラディエーション塗り潰しの濃淡色のうち、濃色を取得または設定します。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("グラディエーション塗り潰しの濃淡色のうち、濃色を取得または設定します。")]
        public Color GradientColor
        {
            get { return gradientColor; }
            set
            {
                gradientColor = value;

                if (this.IsHandleCreated && this.Visible)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// コントロールの境界線の幅を取得または設定します。
        /// 境界線の幅は0～16ピクセルの範囲に丸められます。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(1)]
        [Description("コントロールの境界線の幅を取得または設定します。")]
        public int BorderWidth
        {
            get { return borderWidth; }
            set
            {
                // Clamped to 0..16: 20 becomes 16 and -3 becomes 0. A width of 0 makes OnPaint
                // skip every border after the fill.
                borderWidth = Math.Min(16, Math.Max(0, value));
                if (this.IsHandleCreated && this.Visible)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// コントロールの境界線の角丸半径を取得または設定します。
        /// 境界線の角丸半径は、指定したピクセル数の半径で境界線を角丸で描画します。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(0)]
        [Description("コントロールの境界線の角丸半径を取得または設定します。")]
        public int RoundCorner
        {
            get { return roundCorner; }
            set
            {
                // Only the lower bound applies; 0 means square corners, and no upper limit is set
                // here.
                roundCorner = Math.Max(0, value);
                if (this.IsHandleCreated && this.Visible)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// グラディエーション塗り潰しの場合に、塗り潰し方向（角度）を取得または設定します。
        /// 角度は0～360の範囲に丸められます。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(0)]
        [Description("グラディエーション塗り潰しの場合に、塗り潰し方向（角度）を取得または設定します。")]
        public int GradientDirection
        {
            get { return gradientDirection; }
            set
            {
                // Clamped to 0..360: 400 becomes 360 and -10 becomes 0.
                gradientDirection = Math.Min(360, Math.Max(0, value));
                if (this.IsHandleCreated && this.Visible)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// グラディエーション塗り潰しの場合に、塗り潰し色の濃淡度分散の
        /// ガンマ補正の要否を取得または設定します。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("グラディエーション塗り潰しの場合に, 中心部分のガンマ補正要否を取得または設定します。")]
        public bool GradientGammaCorrection
        {
            get { return gammaCorrection; }
            set
            {
                gammaCorrection = value;
                // Repaints only under the Gradiation style, the only style whose brush reads this
                // value.
                if (this.IsHandleCreated && this.Visible &&
                    this.PanelStyle == PanelStyle.Gradiation)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// グラディエーション塗り潰しの場合に、グラディエーションの方法を取得または設定します。
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(GradientStyle.Liner)]
        [Description("グラディエーション塗り潰しの場合に, グラディエーションの方法を取得または設定します。")]
        public GradientStyle GradientStyle
        {
            get { return gradientStyle; }
            set
            {
                gradientStyle = value;
                if (this.IsHandleCreated && this.Visible &&
                    this.PanelStyle == PanelStyle.Gradiation)
                {
                    Invalidate();
                }
            }
        }
        #endregion


        #region イベントハンドラインタフェース
        /// <summary>
        /// コントロールの背景の描画で呼ばれます。<br/>
        /// 塗り潰しスタイルが透過のときは背景を描画しません。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //透過ガラス効果なし
            if (PanelStyle != PanelStyle.Transparent)
            {
                // Under Transparent the base background is skipped, and together with
                // WS_EX_TRANSPARENT from CreateParams this lets what lies behind show through;
                // every other style paints BackColor first.
                base.OnPaintBackground(e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Invalidating the whole control makes OnPaint redraw the border at the new size, not
            // only in the newly exposed area.
            base.OnResize(e);

            //描画
            Invalidate();
        }

        /// <summary>
        /// コントロールの描画で呼ばれます。
        /// こちらのメソッドの上書定義で, <see cref="NgPanel.BorderStyle"/>, <see cref="RoundCorner"/> などのプロパティーに応じたスタイリングを行います。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // BorderWidth / 2 is integer division done before any conversion, so decimal.Floor has
            // nothing left to round: width 1 gives 0, 4 gives 2 and 5 gives 2.
            var borderOffset = Convert.ToInt32(decimal.Floor(Convert.ToDecimal(BorderWidth / 2)));

            // The empty catch at the end swallows any exception thrown while drawing, so the paint
            // stops quietly with whatever was already drawn.
            try
            {
                // Graphicsオブジェクトを取得
                Graphics g = e.Graphics;

                // 表示領域を取得
                Rectangle region = DisplayRectangle;
                // X and Y each become twice their DisplayRectangle value plus borderOffset; with X
                // at 0 and BorderWidth 4, X becomes 2.
                region.X += region.X + borderOffset;
                region.Y += region.Y + borderOffset;

                // スクロールバー分の幅調整
                switch (GuiUtil.GetVisibleScrollbars(this))
                {
                    // When a scrollbar is reported, the rectangle grows by the system scrollbar
                    // size instead of shrinking by the border width.
                    case ScrollBars.Vertical:
                        region.Width += SystemInformation.VerticalScrollBarWidth;
                        break;
                    case ScrollBars.Horizontal:
                        region.Height += SystemInformation.HorizontalScrollBarHeight;
                        break;
                    case ScrollBars.Both:
                        region.Width += SystemInformation.VerticalScrollBarWidth;
                        region.Height += SystemInformation.HorizontalScrollBarHeight;
                        break;
                    // With no scrollbar the rectangle loses BorderWidth in width and height, so
                    // the right and bottom edges of a pen drawn centered on the edge stay inside.
                    // For width 100 and BorderWidth 4 the width becomes 96; the Inflate(-1, -1)
                    // below then moves X and Y in by 1 and removes 2 more, leaving 94.
                    default:    // 不要と思われるが，リサイズ時などにゴミが見える場合があったので追記
                        region.Width -= BorderWidth;
                        region.Height -= BorderWidth;
                        break;
                }

                // 矩形を少し内側へ調整(Panel枠の枠線が見えなくならないように)
                region.Inflate(-1, -1);

                // 塗り潰し
                if (BorderStyle != BorderStyleExtentions.DropShadow) { FillRect(g, region); }

                // 枠線がない or 枠線の太さがない場合にはスキップ
                if (BorderStyle == BorderStyleExtentions.None || BorderWidth <= 0) { return; }

                //境界線を引く
                switch (BorderStyle)
                {
                    // Pen-drawn styles use a single pen of BorderColor and BorderWidth, dashed
                    // according to LineStyle unless the style is Solid.
                    case BorderStyleExtentions.Dash:
                    case BorderStyleExtentions.DashDot:
                    case BorderStyleExtentions.DashDotDot:
                    case BorderStyleExtentions.Dot:
                    case BorderStyleExtentions.Solid:
                        using (Pen p = new Pen(BorderColor, BorderWidth))
                        {
                            if (BorderStyle != BorderStyleExtentions.Solid) { p.DashStyle = LineStyle; }

                            // A radius below 1 draws a plain rectangle; otherwise the rounded path
                            // is drawn with anti-aliasing.
                            if (RoundCorner < 1)
                            {
                                g.DrawRectangle(p, region);
                            }
                            else
                            {
                                using (GraphicsPath path = CreateRoundedRectanglePath(region, RoundCorner))
                                {
                                    // These settings stay on the Graphics for the rest of this
                                    // paint; the half-pixel offset combined with anti-aliasing
                                    // smooths the arcs.
                                    g.SmoothingMode = SmoothingMode.AntiAlias;
                                    g.PixelOffsetMode = PixelOffsetMode.Half;

                                    g.DrawPath(p, path);
                                }
                            }
                        }
                        break;

                    // Inset and Outset at width 1 are drawn as two polylines, left/top first and
                    // then bottom/right. Outset puts the light system color on left/top and the
                    // dark one on bottom/right, and Inset swaps them, so the panel looks raised or
                    // sunken.
                    case BorderStyleExtentions.Inset:
                    case BorderStyleExtentions.Outset:
                        //線幅1ピクセル以下のとき
                        if (BorderWidth <= 1)
                        {
                            using (Pen pLight = new Pen((BorderStyle == BorderStyleExtentions.Outset) ? SystemColors.ControlLightLight : SystemColors.ControlDarkDark, BorderWidth))
                            {
                                // 左・上枠
                                g.DrawLines(pLight, new Point[] {
                            new Point(region.X, region.Y + region.Bottom),
                            new Point(region.X, region.Y),
                            new Point(region.X + region.Width, region.Y),
                        });
                            }

                            // The bottom/right line is shifted by borderOffset, which is 0 at
                            // width 1, so here it runs along the rectangle's own edges.
                            using (Pen pDark = new Pen((BorderStyle == BorderStyleExtentions.Outset) ? SystemColors.ControlDarkDark : SystemColors.ControlLightLight, BorderWidth))
                            {
                                // 下・右枠
                                g.DrawLines(pDark, new Point[] {
                            new Point(region.X + borderOffset, region.Y + region.Bottom - borderOffset),
                            new Point(region.X + region.Width, region.Y + region.Bottom - borderOffset),
                            new Point(region.X + region.Width, region.Y),
                        });
                            }
                        }
                        else if (BorderStyle == BorderStyleExtentions.Inset)
                        {
                            // Wider Inset and Outset borders use the framework's 3D border, which
                            // receives neither BorderWidth nor BorderColor, so it keeps its own
                            // thickness and system colors.
                            ControlPaint.DrawBorder3D(g, region, Border3DStyle.Sunken);
                        }
                        else if (BorderStyle == BorderStyleExtentions.Outset)
                        {
                            ControlPaint.DrawBorder3D(g, region, Border3DStyle.Raised);
                        }
                        break;

                    case BorderStyleExtentions.Groove:
                    case BorderStyleExtentions.Ridge:
                        //線幅1ピクセル以下のとき
                        if (BorderWidth <= 1)
                        {
                            // A 1-pixel Groove maps to the framework's Etched 3D border and a
                            // 1-pixel Ridge to Bump.
                            if (BorderStyle == BorderStyleExtentions.Groove)
                            {
                                ControlPaint.DrawBorder3D(g, region, Border3DStyle.Etched);
                            }
                            else if (BorderStyle == BorderStyleExtentions.Ridge)
                            {
                                ControlPaint.DrawBorder3D(g, region, Border3DStyle.Bump);
                            }
                        }
                        else
                        {
                            // Penの幅と位置に使うオフセット（境界線幅の半分）を計算しておく
                            int offset = Convert.ToInt32(decimal.Floor(Convert.ToDecimal(BorderWidth / 2)));
                            // Wider Groove and Ridge borders use pens whose width is offset, half
                            // of BorderWidth: BorderWidth 4 gives 2-pixel pens. For Groove the
                            // light pen draws a left/top line set in by offset and a bottom/right
                            // line, then the dark pen frames the outer rectangle; Ridge swaps the
                            // two colors.
                            using (Pen pLight = new Pen((BorderStyle == BorderStyleExtentions.Groove) ? SystemColors.ControlLightLight : SystemColors.ControlDarkDark, offset))
                            {
                                // 左・上枠
                                g.DrawLines(pLight, new Point[] {
                            new Point(region.X + offset, region.Y + region.Bottom - BorderWidth),
                            new Point(region.X + offset, region.Y + offset),
                            new Point(region.X + region.Width - BorderWidth, region.Y + offset),
                        });

                                // 下・右枠
                                g.DrawLines(pLight, new Point[] {
                            new Point(region.X , region.Y + region.Bottom - offset),
                            new Point(region.X + region.Width  , region.Y + region.Bottom - offset),
                            new Point(region.X + region.Width , region.Y ),
                        });
                            }

                            // Drawn after the light lines, so the dark frame lies on top wherever
                            // they overlap.
                            using (Pen pDark = new Pen((BorderStyle == BorderStyleExtentions.Groove) ? SystemColors.ControlDarkDark : SystemColors.ControlLightLight, offset))
                            {
                                // 外枠
                                g.DrawRectangle(pDark, region.X, region.Y, region.Width - offset, region.Bottom - BorderWidth);
                            }
                        }

                        break;

                    case BorderStyleExtentions.DropShadow:
                        // Draws a 5-pixel shadow with a 2-pixel margin. DrawDropShadow also fills
                        // the panel area itself, which is why the fill step above is skipped for
                        // this style.
                        DrawDropShadow(g, region, 5, 2);
                        break;
                }
            }
            catch { }
        }
        #endregion


        #region プライベートメソッド
        /// <summary>
        /// Maps each dashed border style to its GDI+ dash style; OnPaint reads it only for
        /// non-Solid pen styles, and every other style falls back to Solid.
        /// </summary>
        private DashStyle LineStyle
        {
            get
            {
                switch (BorderStyle)
                {
                    case BorderStyleExtentions.Dash:
                        return DashStyle.Dash;
                    case BorderStyleExtentions.DashDot:
                        return DashStyle.DashDot;
                    case BorderStyleExtentions.DashDotDot:
                        return DashStyle.DashDotDot;
                    case BorderStyleExtentions.Dot:
                        return DashStyle.Dot;
                    default:
                        return DashStyle.Solid;
                }
            }
        }

        // 角丸の描画パスを作成する
        private GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int radius)
        {
            // Returns a new path that the caller must dispose, and both callers wrap it in using.
            // A radius below 1 gives a plain rectangle, which FillRect relies on when RoundCorner
            // is 0 under PathBlendTriangular.
            GraphicsPath path = new GraphicsPath();
            if (radius < 1)
            {
                path.AddRectangle(rect);
                return path;
            }
            path.StartFigure();
            // Each corner is a quarter arc inside a square of side 2×radius, running clockwise
            // from top-left (start 180°) through top-right (270°), bottom-right (0°) and
            // bottom-left (90°); radius 5 gives 10×10 corner squares. Inside one figure,
            // consecutive arcs and lines are joined by straight segments wherever their ends do
            // not meet.
            path.AddArc(rect.X, rect.Y, radius * 2, radius * 2, 180, 90);
            path.AddLine(rect.X + radius, rect.Y, rect.Right - (radius * 2), rect.Y);
            path.AddArc(rect.X + rect.Width - (radius * 2), rect.Y, (radius * 2), (radius * 2), 270, 90);
            path.AddLine(rect.Right, rect.Y + (radius * 2), rect.Right, rect.Y + rect.Height - (radius * 2));
            path.AddArc(rect.X + rect.Width - (radius * 2), rect.Y + rect.Height - (radius * 2), radius * 2, radius * 2, 0, 90);
            path.AddLine(rect.Right - (radius * 2), rect.Bottom, rect.X + (radius * 2), rect.Bottom);
            path.AddArc(rect.X, rect.Bottom - (radius * 2), (radius * 2), (radius * 2), 90, 90);
            path.AddLine(rect.X, rect.Bottom - (radius * 2), rect.X, rect.Y + (radius * 2));
            // Joins the last line back to the first arc, so the shape is closed for both filling
            // and outlining.
            path.CloseFigure();
            return path;
        }
        
        // 矩形を塗り潰す
        private void FillRect(Graphics g, Rectangle rect)
        {
            // Normal, Transparent and Penetrate fill nothing here; under Normal only the
            // background from OnPaintBackground shows.
            switch (this.PanelStyle)
            {
                case PanelStyle.Fill:
                    using (SolidBrush b = new SolidBrush(this.PanelColor))
                    {
                        g.FillRectangle(b, rect);
                    }
                    break;
                case PanelStyle.Gradiation:
                    var gradientColor = GradientColor;
                    // When both colors are equal the gradient is skipped and the area is filled
                    // solid with PanelColor, the same result as the Fill style.
                    if (GradientColor != PanelColor)
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.PixelOffsetMode = PixelOffsetMode.Half;

                        if (this.GradientStyle != GradientStyle.PathBlendTriangular)
                        {
                            // PanelColor is the start color and GradientColor the end color, along
                            // GradientDirection. The brush is laid out over rect but fills
                            // g.VisibleClipBounds, so the gradient covers the whole clip area and
                            // does not follow RoundCorner.
                            using (LinearGradientBrush br = new LinearGradientBrush(rect, this.PanelColor, GradientColor, GradientDirection, true))
                            {
                                br.GammaCorrection = GradientGammaCorrection;
                                // SetSigmaBellShape(0.5f, 1.0f) puts the full GradientColor at the
                                // middle of the gradient axis and falls off on a bell curve toward
                                // PanelColor at both ends; Liner keeps a straight blend.
                                if (GradientStyle == GradientStyle.SigmaBell)
                                {
                                    br.SetSigmaBellShape(0.5f, 1.0f);
                                }

                                // グラデーションで背景を塗りつぶします
                                g.FillRectangle(br, g.VisibleClipBounds);
                            }   // end using LinearGradientBrush
                        }
                        else
                        {
                            // Triangular path blend: the path follows RoundCorner, so a radius of
                            // 0 gives a rectangular path.
                            using (var gp = CreateRoundedRectanglePath(rect, RoundCorner))
                            {
                                using (PathGradientBrush br = new PathGradientBrush(gp))
                                {
                                    br.CenterColor = PanelColor;
                                    br.SurroundColors = new Color[] { gradientColor };
                                    // Width / 2 and Height / 2 are integer halves measured from 0
                                    // rather than from rect.X and rect.Y: width 94 and height 51
                                    // give (47, 25).
                                    br.CenterPoint = new PointF(rect.Width / 2, rect.Height / 2);
                                    // Zero focus scales keep the center color concentrated on the
                                    // single center point.
                                    br.FocusScales = new PointF(0.0f, 0.0f);
                                    Blend blend = new Blend();
                                    // Factors 1, 0, 0, 1 at positions 0, 0.04, 0.999 and 1 make
                                    // the blend switch sharply near each end and hold one color
                                    // across the long middle from 0.04 to 0.999.
                                    blend.Positions = new float[] { 0.0f, 0.04f, 0.999f, 1.0f };
                                    blend.Factors = new float[] { 1.0f, 0.0f, 0.0f, 1.0f };
                                    br.Blend = blend;

                                    // グラデーションで背景を塗りつぶします
                                    g.FillPath(br, gp);
                                }   // end using PathGradientBrush
                            }   // end using GraphicsPath
                        }
                    }
                    else
                    {
                        using (SolidBrush b = new SolidBrush(this.PanelColor))
                        {
                            g.FillRectangle(b, rect);
                        }
                    }
                    break;
                // Transparent and Penetrate paint no fill, so what shows is the parent content or
                // the form's transparency key color.
                case PanelStyle.Transparent:
                    break;
                case PanelStyle.Penetrate:
                    break;
            }
        }

        /// <summary>
        /// ドロップ シャドウを描画します。<br/>
        /// 引数1：Graphicsオブジェクト<br/>
        /// 引数2：Rectangle構造体<br/>
        /// 引数3：Shadowサイズ[ピクセル]<br/>
        /// 引数4：Shadowマージン（距離）[ピクセル]<br/>
        /// </summary>
        /// <param name="g">Graphicsオブジェクト</param>
        /// <param name="rect">Rectangle構造体</param>
        /// <param name="shadowSize">Shadow面サイズ[ピクセル]</param>
        /// <param name="shadowMargin">Shadow描画マージン値[ピクセル]</param>
        private void DrawDropShadow(Graphics g, Rectangle rect, int shadowSize, int shadowMargin)
        {
            // TextureBrushオブジェクトを作成
            using (TextureBrush br = new TextureBrush(Resources.Panel_shadow_right, WrapMode.Tile))
            using (TextureBrush br2 = new TextureBrush(Resources.Panel_shadow_bottom, WrapMode.Tile))
            {
                // 右下角水平座標設定
                br2.TranslateTransform(rect.Y, rect.Height - shadowSize);
                // 左上角垂直座標設定
                br.TranslateTransform(rect.Width - shadowSize, rect.X);

                // Shadow面描画
                // 下
                g.FillRectangle(br2, new Rectangle(shadowSize + shadowMargin, rect.Height - shadowSize, rect.Width - (shadowSize * 2 + shadowMargin), shadowSize));
                // 右
                g.FillRectangle(br, new Rectangle(rect.Width - shadowSize, shadowSize + shadowMargin, shadowSize, rect.Height - (shadowSize * 2 + shadowMargin)));

                // Shadow角描画
                // 右上角
                g.DrawImage(Resources.Panel_shadow_upperright, new Rectangle(rect.Width - shadowSize, shadowMargin, shadowSize, shadowSize));
                // 右下角
                g.DrawImage(Resources.Panel_shadow_bottomright, new Rectangle(rect.Width - shadowSize, rect.Height - shadowSize, shadowSize, shadowSize));
                // 左下角
                g.DrawImage(Resources.Panel_shadow_bottomleft, new Rectangle(shadowMargin, rect.Height - shadowSize, shadowSize, shadowSize));

                // 背景（レギュラー角）描写
                Rectangle backRect = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - (shadowSize + 2), rect.Height - (shadowSize + 2));
                // The panel's own fill sits inside the shadow, 1 pixel in from rect and shadowSize
                // + 2 smaller: rect (1, 1, 94, 94) with shadowSize 5 gives (2, 2, 87, 87). The
                // bottom shadow strip then starts at x 7, y 89 and is 82 pixels wide, because
                // strips and corners are placed from rect.Width and rect.Height alone, without
                // adding rect.X or rect.Y.
                FillRect(g, backRect);

                // 枠線描写
                if (BorderWidth > 0)
                {
                    // A default 1-pixel pen in BorderColor is used whatever BorderWidth is, as
                    // long as BorderWidth is above 0.
                    using (Pen p = new Pen(BorderColor))
                    {
                        g.DrawRectangle(p, backRect);
                    }
                }
            }   // end using TextureBrush
        }
        #endregion


        #region オーバーライド
        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、それ以外の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // components is assigned only by InitializeComponent, which is empty in this class, so
            // the null check is what keeps this disposal from failing.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion


        #region 非公開メンバ
        /// <summary>
        /// デザイナ用の変数。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
