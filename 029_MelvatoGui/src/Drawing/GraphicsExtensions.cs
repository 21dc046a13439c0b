using System.Drawing;
using System.Drawing.Drawing2D;

namespace Melvato.Gui.Drawing
{
	/// <summary>
	/// Drawing helpers on Graphics.
	/// </summary>
	public static class GraphicsExtensions
	{
		/// <summary>
		/// Draws the text top to bottom (StringFormatFlags.DirectionVertical) inside the rectangle,
		/// turned by angle degrees about the rectangle's centre.
		/// </summary>
		public static void DrawStringVertical(this Graphics g, string s, Font font, Brush brush, RectangleF layoutRectangle, double angle, StringFormat format)
		{
			StringFormat sf = (format != null) ? (StringFormat)format.Clone() : new StringFormat();
			sf.FormatFlags |= StringFormatFlags.DirectionVertical;

			GraphicsState state = g.Save();
			try
			{
				PointF center = new PointF(layoutRectangle.X + (layoutRectangle.Width / 2f), layoutRectangle.Y + (layoutRectangle.Height / 2f));
				g.TranslateTransform(center.X, center.Y);
				g.RotateTransform((float)angle);
				g.TranslateTransform(-center.X, -center.Y);
				g.DrawString(s, font, brush, layoutRectangle, sf);
			}
			finally
			{
				g.Restore(state);
				sf.Dispose();
			}
		}
	}
}
