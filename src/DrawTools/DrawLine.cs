/*
 * Line element whose two ends are stored unturned, in logical units. Drawing, handles, hit tests
 * and the bounding box all apply Angle about the midpoint of the ends. The grid shows the ends in
 * inches, through the inherited Point2Scale and Point2UnScale. The ends and the angle are saved
 * under keys that end in the object's order number.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Flobbster.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Line graphic object from StartPT to EndPT, in logical units, turned by Angle about its
	/// middle.
	/// </summary>
	public class DrawLine : DrawObject
	{
		/// <summary>
		/// Both ends are unturned; Middle, the pivot, is computed from them.
		/// </summary>
		private PointF startPoint;
		private PointF endPoint;

		/// <summary>
		/// Used by Clone; both grid defaults are then (0, 0), and drawArea stays unset.
		/// </summary>
		public DrawLine()
		{
			AddLineProperties();
		}

		public DrawLine(DrawArea da, int x1, int y1, int x2, int y2)
		{
			drawArea = da;
			startPoint = new PointF(x1, y1);
			endPoint = new PointF(x2, y2);
			AddLineProperties();
		}

		private void AddLineProperties()
		{
			// Each grid entry gets the end's value at the time of the call as its default.
			mProperties.Properties.Add(new PropertySpec("StartPoint", typeof(PointF), "\rObject Settings", "Line Start Point", startPoint,
				typeof(PointFTypeEditor), typeof(RectFTypeConverter)));
			mProperties.Properties.Add(new PropertySpec("EndPoint", typeof(PointF), "\rObject Settings", "Line End Point", endPoint,
				typeof(PointFTypeEditor), typeof(RectFTypeConverter)));
		}

		protected override void bag1_GetValue(object sender, PropertySpecEventArgs e)
		{
			// Calls the base first so the entries DrawObject holds are still answered.
			base.bag1_GetValue(sender, e);
			if (e.Property.Name == "StartPoint")
				e.Value = Point2Scale(startPoint);
			else if (e.Property.Name == "EndPoint")
				e.Value = Point2Scale(endPoint);
		}

		protected override void bag1_SetValue(object sender, PropertySpecEventArgs e)
		{
			base.bag1_SetValue(sender, e);
			// Grid values come in inches and are turned back into logical units.
			if (e.Property.Name == "StartPoint")
				startPoint = Point2UnScale((PointF)e.Value);
			else if (e.Property.Name == "EndPoint")
				endPoint = Point2UnScale((PointF)e.Value);
		}

		public PointF StartPT
		{
			get { return startPoint; }
			set { startPoint = value; }
		}

		public PointF EndPT
		{
			get { return endPoint; }
			set { endPoint = value; }
		}

		/// <summary>
		/// Copies field by field; the clone keeps its own property bag from its constructor.
		/// </summary>
		public override object Clone()
		{
			DrawLine clone = new DrawLine();
			clone.drawArea = drawArea;
			clone.startPoint = startPoint;
			clone.endPoint = endPoint;
			clone.Color = Color;
			clone.bgColor = bgColor;
			clone.PenWidth = PenWidth;
			clone.Angle = Angle;
			return clone;
		}

		/// <summary>
		/// The pivot depends on both ends, so with a nonzero Angle, moving one end also shifts
		/// where the other end is drawn.
		/// </summary>
		private PointF Middle
		{
			get { return new PointF((startPoint.X + endPoint.X) / 2, (startPoint.Y + endPoint.Y) / 2); }
		}

		public override void Draw(Graphics g)
		{
			// Screen drawing at scale 1, with a pen at least 1 logical unit wide, so a width of 0
			// still shows.
			DrawSegment(g, 1, Math.Max(PenWidth, 1));
		}

		public virtual void Print(Graphics g, int index)
		{
			// index is not used. Both coordinates and the pen are divided by the X resolution; at
			// 96 dpi a width of 0 prints 1/96 inch wide.
			DrawSegment(g, DrawArea.mscreenRes.X, Math.Max(PenWidth, 1) / DrawArea.mscreenRes.X);
		}

		/// <summary>
		/// Draws the line with its points divided by scale (1 on screen, the screen DPI in print).
		/// </summary>
		private void DrawSegment(Graphics g, float scale, float penWidth)
		{
			// The ends are turned in logical units before scaling, so the pivot is the same on
			// screen and in print.
			PointF p1 = Misc.Utils.RotatePoint(startPoint, Middle, Angle);
			PointF p2 = Misc.Utils.RotatePoint(endPoint, Middle, Angle);
			using (Pen pen = new Pen(Color, penWidth))
				g.DrawLine(pen, p1.X / scale, p1.Y / scale, p2.X / scale, p2.Y / scale);
		}

		public override int HandleCount
		{
			get { return 2; }
		}

		public override PointF GetHandle(int handleNumber)
		{
			// Handle 1 is the start; any other number gives the end.
			return Misc.Utils.RotatePoint(handleNumber == 1 ? startPoint : endPoint, Middle, Angle);
		}

		public override int HitTest(Point point)
		{
			// Handles are tested before the body, and only when the line is selected, so a click
			// on an end grabs that handle. The result is the handle number, 0 for the body, or -1
			// for a miss.
			if (Selected)
			{
				for (int i = 1; i <= HandleCount; i++)
					if (GetHandleRectangle(i).Contains(point))
						return i;
			}
			if (PointInObject(point))
				return 0;
			return -1;
		}

		protected override bool PointInObject(Point point)
		{
			using (GraphicsPath path = new GraphicsPath())
			using (Pen pen = new Pen(Color.Black, Math.Max(PenWidth, 1) + 6))
			{
				path.AddLine(GetHandle(1), GetHandle(2));
				path.Widen(pen);
				return path.IsVisible(point);
			}
		}

		public override bool IntersectsWith(Rectangle rectangle)
		{
			return GetRectangle().IntersectsWith(rectangle);
		}

		public override RectangleF GetRectangle()
		{
			// The box around the turned ends; a horizontal or vertical line gives a zero height or
			// width.
			PointF p1 = GetHandle(1), p2 = GetHandle(2);
			return RectangleF.FromLTRB(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));
		}

		public override Cursor GetHandleCursor(int handleNumber)
		{
			return Cursors.SizeAll;
		}

		/// <summary>
		/// Moves an end to point, given in the line's unturned frame.
		/// </summary>
		public override void MoveHandleTo(PointF point, int handleNumber)
		{
			// Any number other than 1 moves the end.
			if (handleNumber == 1)
				startPoint = point;
			else
				endPoint = point;
		}

		public override void Move(float deltaX, float deltaY)
		{
			startPoint = new PointF(startPoint.X + deltaX, startPoint.Y + deltaY);
			endPoint = new PointF(endPoint.X + deltaX, endPoint.Y + deltaY);
		}

		public override void SaveToStream(SerializationInfo info, int orderNumber)
		{
			base.SaveToStream(info, orderNumber);
			// The keys include the order number; LoadFromStream must read the same names,
			// including "LineAngle" for the angle.
			info.AddValue("Start" + orderNumber, startPoint);
			info.AddValue("End" + orderNumber, endPoint);
			info.AddValue("LineAngle" + orderNumber, Angle);
		}

		public override void LoadFromStream(SerializationInfo info, int orderNumber)
		{
			base.LoadFromStream(info, orderNumber);
			startPoint = (PointF)info.GetValue("Start" + orderNumber, typeof(PointF));
			endPoint = (PointF)info.GetValue("End" + orderNumber, typeof(PointF));
			Angle = info.GetDouble("LineAngle" + orderNumber);
		}
	}
}
