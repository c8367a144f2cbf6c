/*
 * Ellipse element that keeps DrawRectangle's rectangle, handles, turning, printing and saving, and
 * changes only how the shape is drawn, hit-tested and cloned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrawTools
{
	/// <summary>
	/// Ellipse graphic object, inscribed in its rectangle.
	/// </summary>
	public class DrawEllipse : DrawRectangle
	{
		public DrawEllipse()
		{
		}

		public DrawEllipse(DrawArea da, int x, int y, int width, int height)
			: base(da, x, y, width, height)
		{
		}

		public override object Clone()
		{
			DrawEllipse clone = new DrawEllipse();
			CopyTo(clone);
			return clone;
		}

		/// <summary>
		/// Same order as the rectangle: fill, then border, then text on top. The border is skipped
		/// when PenWidth is not positive.
		/// </summary>
		protected override void DrawShape(Graphics g, RectangleF r, float penWidth)
		{
			if (fill)
				using (Brush brush = new SolidBrush(bgColor))
					g.FillEllipse(brush, r);
			if (PenWidth > 0)
				using (Pen pen = new Pen(Color, penWidth))
					g.DrawEllipse(pen, r);
			DrawText(g, r);
		}

		/// <summary>
		/// Turns the point back by -Angle about Center, then tests it against the ellipse inside
		/// the normalized, integer-rounded rectangle.
		/// </summary>
		protected override bool PointInObject(Point point)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				RectangleF r = GetNormalizedRectangle(GetRect);
				path.AddEllipse(r);
				return path.IsVisible(Misc.Utils.RotatePoint(point, Center, -Angle));
			}
		}
	}
}
