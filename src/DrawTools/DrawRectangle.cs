/*
 * Rectangle element whose rectangle, in logical units, may have a negative width or height while
 * being dragged. It is drawn turned about its center and printed in inches. Text with alignment is
 * drawn inside it. The grid reads and writes its values through the bag1 handlers, showing the
 * rectangle in inches, and each value is saved under a key made of an entry name plus the object's
 * order number. Subclasses change the drawing by overriding DrawShape and reuse CopyTo in Clone.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Flobbster.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Rectangle graphic object, base of the ellipse and the barcode. Its rectangle is in logical
	/// units (screen pixels at 100 % zoom); it is drawn turned by Angle about its centre.
	/// </summary>
	public class DrawRectangle : DrawObject
	{
		/// <summary>
		/// Key stems; Key appends the order number so that objects in one stream do not share
		/// entries.
		/// </summary>
		private const string entryRectangle = "Rect";
		private const string entryText = "Text";
		private const string entryAlign = "Align";

		/// <summary>
		/// Can be un-normalized after MoveHandleTo; Normalize, drawing and hit tests work on its
		/// normalized form.
		/// </summary>
		private RectangleF rectangle;
		/// <summary>
		/// Holds both text alignments; the alignment properties read and write it directly.
		/// </summary>
		private StringFormat textFormat = new StringFormat();
		protected bool mFixedRatio;

		public DrawRectangle()
		{
			// A 1 × 1 rectangle at the origin, overwritten by CopyTo when cloning.
			SetRectangle(0, 0, 1, 1);
			Initialize();
		}

		public DrawRectangle(DrawArea da, int x, int y, int width, int height)
		{
			drawArea = da;
			SetRectangle(x, y, width, height);
			Initialize();
		}

		private void Initialize()
		{
			// Text defaults to black Arial 10, centered both ways; the grid specs below take these
			// as their defaults.
			txt_color = Color.Black;
			txt_font = new Font("Arial", 10);
			textFormat.Alignment = StringAlignment.Center;
			textFormat.LineAlignment = StringAlignment.Center;
			mProperties.Properties.Add(new PropertySpec("Text", typeof(string), "\rObject Settings", "Object Text", Text));
			mProperties.Properties.Add(new PropertySpec("TextColor", typeof(Color), "\rObject Settings", "Object Text Color", txt_color));
			mProperties.Properties.Add(new PropertySpec("TextFont", typeof(Font), "\rObject Settings", "Object Text Font", txt_font));
			mProperties.Properties.Add(new PropertySpec("HorizontalAlignment", typeof(StringAlignment), "\rObject Settings", "Text Horizontal Alignment", HorizontalAlignment));
			mProperties.Properties.Add(new PropertySpec("VerticalAlignment", typeof(StringAlignment), "\rObject Settings", "Text Vertical Alignment", VerticalAlignment));
			mProperties.Properties.Add(new PropertySpec("Rectangle", typeof(RectangleF), "\rObject Settings", "Object Rectangle",
				rectangle, typeof(PointFTypeEditor), typeof(RectFTypeConverter)));
		}

		protected override void bag1_GetValue(object sender, PropertySpecEventArgs e)
		{
			// The base answers the shared entries first; the Rectangle entry is shown in inches.
			base.bag1_GetValue(sender, e);
			switch (e.Property.Name)
			{
				case "Text": e.Value = Text; break;
				case "TextColor": e.Value = TextColor; break;
				case "TextFont": e.Value = TextFont; break;
				case "HorizontalAlignment": e.Value = HorizontalAlignment; break;
				case "VerticalAlignment": e.Value = VerticalAlignment; break;
				case "Rectangle": e.Value = Rect2Scale(rectangle); break;
			}
		}

		protected override void bag1_SetValue(object sender, PropertySpecEventArgs e)
		{
			base.bag1_SetValue(sender, e);
			switch (e.Property.Name)
			{
				case "Text": Text = (string)e.Value; break;
				case "TextColor": TextColor = (Color)e.Value; break;
				case "TextFont": TextFont = (Font)e.Value; break;
				case "HorizontalAlignment": HorizontalAlignment = (StringAlignment)e.Value; break;
				case "VerticalAlignment": VerticalAlignment = (StringAlignment)e.Value; break;
				// The grid gives the rectangle in inches; it is stored back in logical units.
				case "Rectangle": rectangle = Rect2UnScale((RectangleF)e.Value); break;
			}
		}

		/// <summary>
		/// Copies what DrawRectangle adds and DrawObject holds into a new object of this type.
		/// </summary>
		protected void CopyTo(DrawRectangle clone)
		{
			// txt_font is a reference, so the clone shares the same Font object. The alignments
			// are copied through the properties into the clone's own StringFormat.
			clone.drawArea = drawArea;
			clone.rectangle = rectangle;
			clone.Color = Color;
			clone.bgColor = bgColor;
			clone.PenWidth = PenWidth;
			clone.Angle = Angle;
			clone.fill = fill;
			clone.Text = Text;
			clone.txt_color = txt_color;
			clone.txt_font = txt_font;
			clone.HorizontalAlignment = HorizontalAlignment;
			clone.VerticalAlignment = VerticalAlignment;
		}

		public override object Clone()
		{
			DrawRectangle clone = new DrawRectangle();
			CopyTo(clone);
			return clone;
		}

		public RectangleF GetRect
		{
			// Raw and possibly un-normalized.
			get { return rectangle; }
			set { rectangle = value; }
		}

		public virtual float Width
		{
			get { return rectangle.Width; }
			// Changes only the width; X stays, so the center moves.
			set { rectangle.Width = value; }
		}

		public virtual float Height
		{
			get { return rectangle.Height; }
			set { rectangle.Height = value; }
		}

		public virtual StringFormat TextFormat
		{
			get { return textFormat; }
			set { textFormat = value; }
		}

		public virtual StringAlignment VerticalAlignment
		{
			get { return textFormat.LineAlignment; }
			set { textFormat.LineAlignment = value; }
		}

		public virtual StringAlignment HorizontalAlignment
		{
			get { return textFormat.Alignment; }
			set { textFormat.Alignment = value; }
		}

		protected void SetRectangle(float x, float y, float width, float height)
		{
			rectangle = new RectangleF(x, y, width, height);
		}

		protected PointF Center
		{
			// Computed from the raw rectangle; it is the same point as for the normalized one.
			get { return new PointF(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2); }
		}

		/// <summary>
		/// Turns g by Angle about the centre of r; positive angles turn counter-clockwise.
		/// </summary>
		protected void RotateAbout(Graphics g, RectangleF r)
		{
			// Moves the origin to the center, rotates, then moves back, so the turn is about the
			// center. The negated angle makes positive values turn counter-clockwise on the y-down
			// surface.
			if (Angle == 0)
				return;
			g.TranslateTransform(r.X + r.Width / 2, r.Y + r.Height / 2);
			g.RotateTransform(-(float)Angle);
			g.TranslateTransform(-(r.X + r.Width / 2), -(r.Y + r.Height / 2));
		}

		public override void Draw(Graphics g)
		{
			// Save and Restore keep this object's turn from carrying over to the next object drawn
			// with g.
			GraphicsState state = g.Save();
			RotateAbout(g, rectangle);
			// The pivot comes from the raw rectangle; the shape uses the normalized one, rounded
			// to whole units.
			DrawShape(g, GetNormalizedRectangle(rectangle), PenWidth);
			g.Restore(state);
		}

		/// <summary>
		/// Prints the object with g in inches; the rectangle is converted from screen pixels.
		/// </summary>
		public virtual void Print(Graphics g, int index)
		{
			// At 96 dpi, the rectangle (96, 48, 192, 96) becomes (1, 0.5, 2, 1) inches. index is
			// not used here.
			RectangleF r = new RectangleF(rectangle.X / DrawArea.mscreenRes.X, rectangle.Y / DrawArea.mscreenRes.Y,
				rectangle.Width / DrawArea.mscreenRes.X, rectangle.Height / DrawArea.mscreenRes.Y);
			GraphicsState state = g.Save();
			RotateAbout(g, r);
			// The pen width is converted with the X resolution, like the line's.
			DrawShape(g, NormalizedF(r), PenWidth / DrawArea.mscreenRes.X);
			g.Restore(state);
		}

		/// <summary>
		/// Fill, border and text of the shape in r, in g's units.
		/// </summary>
		protected virtual void DrawShape(Graphics g, RectangleF r, float penWidth)
		{
			// Fill, then border, then text, so the text stays on top. The border is skipped when
			// PenWidth is not positive, whatever penWidth says.
			if (fill)
				using (Brush brush = new SolidBrush(bgColor))
					g.FillRectangle(brush, r);
			if (PenWidth > 0)
				using (Pen pen = new Pen(Color, penWidth))
					g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
			DrawText(g, r);
		}

		protected void DrawText(Graphics g, RectangleF r)
		{
			// Draws nothing for null or empty text or a null font; TextFormat places and wraps the
			// text in r.
			if (!string.IsNullOrEmpty(Text) && TextFont != null)
				using (Brush brush = new SolidBrush(TextColor))
					g.DrawString(Text, TextFont, brush, r, TextFormat);
		}

		public override int HandleCount
		{
			get { return 8; }
		}

		/// <summary>
		/// Handles 1 to 8 run clockwise from the top left corner; they turn with the object.
		/// </summary>
		public override PointF GetHandle(int handleNumber)
		{
			float x, y, xCenter, yCenter;
			xCenter = rectangle.X + rectangle.Width / 2;
			yCenter = rectangle.Y + rectangle.Height / 2;
			// Any number outside 1 to 8 keeps these values and gives the top left corner.
			x = rectangle.X;
			y = rectangle.Y;
			switch (handleNumber)
			{
				case 1: x = rectangle.X; y = rectangle.Y; break;
				case 2: x = xCenter; y = rectangle.Y; break;
				case 3: x = rectangle.Right; y = rectangle.Y; break;
				case 4: x = rectangle.Right; y = yCenter; break;
				case 5: x = rectangle.Right; y = rectangle.Bottom; break;
				case 6: x = xCenter; y = rectangle.Bottom; break;
				case 7: x = rectangle.X; y = rectangle.Bottom; break;
				case 8: x = rectangle.X; y = yCenter; break;
			}
			// Positions are taken on the unturned rectangle, then turned by Angle about Center.
			return Misc.Utils.RotatePoint(new PointF(x, y), Center, Angle);
		}

		public override int HitTest(Point point)
		{
			if (Selected)
			{
				// Handles are tested before the body, and only when selected. The result is the
				// handle number, 0 for the body, or -1 for a miss.
				for (int i = 1; i <= HandleCount; i++)
				{
					if (GetHandleRectangle(i).Contains(point))
						return i;
				}
			}
			if (PointInObject(point))
				return 0;
			return -1;
		}

		protected override bool PointInObject(Point point)
		{
			// Turns the point back by -Angle, the opposite sign to GetHandle, then tests it
			// against the unturned, normalized rectangle.
			PointF p = Misc.Utils.RotatePoint(point, Center, -Angle);
			return NormalizedF(rectangle).Contains(p);
		}

		public override Cursor GetHandleCursor(int handleNumber)
		{
			switch (handleNumber)
			{
				// Opposite handles share a cursor: corners get diagonal cursors, and edge
				// midpoints get vertical or horizontal ones.
				case 1: case 5: return Cursors.SizeNWSE;
				case 2: case 6: return Cursors.SizeNS;
				case 3: case 7: return Cursors.SizeNESW;
				case 4: case 8: return Cursors.SizeWE;
				default: return Cursors.Default;
			}
		}

		/// <summary>
		/// Moves a handle to point, given in the object's unturned frame.
		/// </summary>
		public override void MoveHandleTo(PointF point, int handleNumber)
		{
			// Only the sides the handle touches move. Dragging past the opposite side gives a
			// negative size: from (10, 10, 50, 50), handle 8 moved to x = 80 gives left 80 and
			// width -20, which Normalize makes (60, 10, 20, 50).
			float left = rectangle.Left;
			float top = rectangle.Top;
			float right = rectangle.Right;
			float bottom = rectangle.Bottom;
			switch (handleNumber)
			{
				case 1: left = point.X; top = point.Y; break;
				case 2: top = point.Y; break;
				case 3: right = point.X; top = point.Y; break;
				case 4: right = point.X; break;
				case 5: right = point.X; bottom = point.Y; break;
				case 6: bottom = point.Y; break;
				case 7: left = point.X; bottom = point.Y; break;
				case 8: left = point.X; break;
			}
			SetRectangle(left, top, right - left, bottom - top);
		}

		public override bool IntersectsWith(Rectangle rectangle)
		{
			// The parameter hides the field; the test uses the raw rectangle from GetRectangle.
			return GetRectangle().IntersectsWith(rectangle);
		}

		public override RectangleF GetRectangle()
		{
			return rectangle;
		}

		public override void Move(float deltaX, float deltaY)
		{
			rectangle.X += deltaX;
			rectangle.Y += deltaY;
		}

		public override void Normalize()
		{
			rectangle = NormalizedF(rectangle);
		}

		public override bool CanText()
		{
			return true;
		}

		public static Rectangle GetNormalizedRectangle(RectangleF r)
		{
			// Normalizes, then rounds each value to whole units.
			return Rectangle.Round(NormalizedF(r));
		}

		public static Rectangle GetNormalizedRectangle(Point p1, Point p2)
		{
			// Dragging from (50, 40) to (10, 20) gives (10, 20, 40, 20).
			return Rectangle.FromLTRB(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));
		}

		private static RectangleF NormalizedF(RectangleF r)
		{
			return RectangleF.FromLTRB(Math.Min(r.Left, r.Right), Math.Min(r.Top, r.Bottom), Math.Max(r.Left, r.Right), Math.Max(r.Top, r.Bottom));
		}

		public override void SaveToStream(SerializationInfo info, int orderNumber)
		{
			base.SaveToStream(info, orderNumber);
			// With order number 3, the keys are "Rect3", "Angle3", "Text3" and so on. The color is
			// stored as an ARGB int and read back with FromArgb.
			info.AddValue(Key(entryRectangle, orderNumber), rectangle);
			info.AddValue(Key("Angle", orderNumber), Angle);
			info.AddValue(Key(entryText, orderNumber), Text);
			info.AddValue(Key("TextColor", orderNumber), TextColor.ToArgb());
			info.AddValue(Key("TextFont", orderNumber), TextFont);
			info.AddValue(Key(entryAlign + "H", orderNumber), (int)HorizontalAlignment);
			info.AddValue(Key(entryAlign + "V", orderNumber), (int)VerticalAlignment);
		}

		public override void LoadFromStream(SerializationInfo info, int orderNumber)
		{
			base.LoadFromStream(info, orderNumber);
			// Reads the same keys SaveToStream writes; a missing key makes SerializationInfo
			// throw.
			rectangle = (RectangleF)info.GetValue(Key(entryRectangle, orderNumber), typeof(RectangleF));
			Angle = info.GetDouble(Key("Angle", orderNumber));
			Text = info.GetString(Key(entryText, orderNumber));
			TextColor = Color.FromArgb(info.GetInt32(Key("TextColor", orderNumber)));
			TextFont = (Font)info.GetValue(Key("TextFont", orderNumber), typeof(Font));
			HorizontalAlignment = (StringAlignment)info.GetInt32(Key(entryAlign + "H", orderNumber));
			VerticalAlignment = (StringAlignment)info.GetInt32(Key(entryAlign + "V", orderNumber));
		}

		protected static string Key(string entry, int orderNumber)
		{
			// The invariant culture keeps the digits the same whatever the user's locale.
			return string.Format(CultureInfo.InvariantCulture, "{0}{1}", entry, orderNumber);
		}
	}
}
