/*
 * Paints a panel whose background has a horizontal band, 40 pixels tall, filled with a linear
 * gradient from ForeColor to BackColor at a settable angle. One cached brush is shared by the
 * setters and the painting code: changing Angle, ForeColor or BackColor, or creating the control,
 * rebuilds the brush and invalidates the panel. OnPaintBackground then draws with whatever brush
 * was last built.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Melvato.Gui.CompoundPart {
	/// <summary>
	/// 设置渐变填充的的Panel容器
	/// </summary>
	internal class GradientPanel : Panel {
		/// <summary>
        /// 定义渐变笔刷
        /// </summary>
        private float _Angle=0;
        /// <summary>
        /// Null until the first rebuild; while null, only the base background is painted.
        /// </summary>
        private Brush _Brush;
        /// <summary>
        /// 初始化组件
        /// </summary>
        public GradientPanel() {
            InitializeComponent();
        }
        /// <summary>
        /// 设置渐变笔刷
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(0), Category("Appearance")]
        public float Angle {
            get { return _Angle; }
            set {
                _Angle = value;
                // The angle is in degrees. Rebuilding here makes the new direction visible right
                // away.
                PaintBrush();
            }
        }

        /// <summary>
        /// 前景色
        /// </summary>
        public override Color ForeColor {
            get {
                return base.ForeColor;
            }
            set {
                base.ForeColor = value;
                PaintBrush();
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        public override Color BackColor {
            get {
                return base.BackColor;
            }
            set {
                base.BackColor = value;
                PaintBrush();
            }
        }

        /// <summary>
        /// 画笔
        /// </summary>
        private void PaintBrush() {
            if (_Brush != null)
            {
                _Brush.Dispose();
            }
            // The width is read at rebuild time. For example, a client width of 200 gives a 200x40
            // gradient area.
            Rectangle rect=new Rectangle(this.ClientRectangle.X,this.ClientRectangle.Y,this.ClientRectangle.Width,40);
            // The final true lets the angle scale with the rectangle's shape.
            _Brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, this.ForeColor, this.BackColor, _Angle, true);
              // Passing true also repaints child controls.
              this.Invalidate(true);
        }

        protected override void OnCreateControl() {
            // The brush is built before the base call so it exists before the first paint.
            PaintBrush();
            base.OnCreateControl();
        }

        /// <summary>
        /// 绘制Panel背景
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e) {
            // The base fills the whole area with BackColor first, and the gradient band is drawn
            // over its top.
            base.OnPaintBackground(e);
            if (_Brush != null) {
                e.Graphics.FillRectangle(_Brush, this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, 40);
                // The brush's gradient is fixed to its rectangle, so this 40x40 corner gets the
                // same colors as the band beneath it.
                e.Graphics.FillRectangle(_Brush, this.ClientRectangle.X, this.ClientRectangle.Y, 40, 40);
            }
        }

        #region 重写方法

        /// <summary>
        /// 释放已使用的空间
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // Only the container created in InitializeComponent is disposed here.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region 设计器

        private System.ComponentModel.IContainer components;

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
