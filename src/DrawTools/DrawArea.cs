/*
 * Hosts the label canvas: it sizes itself to the current label format at the current zoom, paints
 * the label and its objects, and passes left-button mouse events and key events to the tool picked
 * by ActiveTool. Coordinates take three forms: mouse pixels, logical units (mouse pixels divided
 * by zoom), and inches (logical units divided by the screen resolution). The owning Form1 is told
 * of tool changes and edits, and refreshes the property grid after each mouse release and key
 * press. Initialize must run, and label must be set, before the control shows, zooms or takes
 * input.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cpp.Diagram.Rounded;
using iBarcoder;

namespace DrawTools
{
	/// <summary>
	/// The canvas: one label of the current format, its objects and the selection. It sits in a
	/// scrolling Panel, hands mouse and key events to the active tool, and works in logical
	/// units (screen pixels at 100 % zoom) that the grid shows in inches.
	/// </summary>
	public class DrawArea : UserControl
	{
		/// <summary>
		/// NumberOfDrawTools is not a tool: it is the count that sizes the tools array, so every
		/// real tool must come before it.
		/// </summary>
		public enum DrawToolType { Pointer, Rectangle, Ellipse, Line, Barcode, Rotate, NumberOfDrawTools }

		/// <summary>
		/// Screen resolution in dots per inch.
		/// </summary>
		public static PointF mscreenRes = ScreenResolution();

		/// <summary>
		/// The main window, given through Initialize. The mouse-up and key handlers use it without
		/// a null check.
		/// </summary>
		private Form1 owner;
		private GraphicsList graphicsList = new GraphicsList();
		private PropertyGrid propertyGrid;
		/// <summary>
		/// Indexed by the int value of DrawToolType, one entry per tool.
		/// </summary>
		private Tool[] tools;
		/// <summary>
		/// Starts as Pointer, the enum's first value.
		/// </summary>
		private DrawToolType activeTool;
		/// <summary>
		/// Scale factor from logical units to screen pixels, 1 at 100 %.
		/// </summary>
		private float zoom = 1;
		private bool drawNetRectangle;
		private Rectangle netRectangle;
		private labelData mLabel;

		public DrawArea()
		{
			// Double buffering with all painting in WM_PAINT avoids flicker on repaint; Selectable
			// lets the control take focus and receive key events.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
				| ControlStyles.Selectable, true);
			BackColor = Color.LightGray;
		}

		private static PointF ScreenResolution()
		{
			// Measures the desktop's DPI through a screen Graphics and falls back to 96 × 96 if
			// that fails.
			try
			{
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
					return new PointF(g.DpiX, g.DpiY);
			}
			catch (Exception)
			{
				return new PointF(96, 96);
			}
		}

		public void Initialize(Form1 inOwner, PropertyGrid grid)
		{
			owner = inOwner;
			propertyGrid = grid;
			// One slot per tool, each tool holding this canvas.
			tools = new Tool[(int)DrawToolType.NumberOfDrawTools];
			tools[(int)DrawToolType.Pointer] = new ToolPointer(this);
			tools[(int)DrawToolType.Rectangle] = new ToolRectangle(this);
			tools[(int)DrawToolType.Ellipse] = new ToolEllipse(this);
			tools[(int)DrawToolType.Line] = new ToolLine(this);
			tools[(int)DrawToolType.Barcode] = new ToolBarcode(this);
			tools[(int)DrawToolType.Rotate] = new ToolRotate(this);
		}

		public Form1 Owner { get { return owner; } }
		public PropertyGrid PropertyGrid { get { return propertyGrid; } }

		public GraphicsList GraphicsList
		{
			get { return graphicsList; }
			set { graphicsList = value; }
		}

		public DrawToolType ActiveTool
		{
			get { return activeTool; }
			// Tells the owner so it can check the matching tool bar button.
			set
			{
				activeTool = value;
				if (owner != null)
					owner.ToolChanged();
			}
		}

		public float ZoomF
		{
			get { return zoom; }
			// Resizes the control at once, so label must be set first.
			set { zoom = value; ResizeToLabel(); }
		}

		public bool DrawNetRectangle
		{
			get { return drawNetRectangle; }
			set { drawNetRectangle = value; }
		}

		public Rectangle NetRectangle
		{
			get { return netRectangle; }
			set { netRectangle = value; }
		}

		/// <summary>
		/// The current label format (sizes in inches); the canvas takes its size.
		/// </summary>
		public labelData label
		{
			get { return mLabel; }
			set { mLabel = value; ResizeToLabel(); }
		}

		private void ResizeToLabel()
		{
			// The control size is the label in pixels at this zoom, plus one so the border drawn
			// at the right and bottom edges falls inside the control. For example, a 2 inch label
			// at 96 dpi and zoom 1.25 gives ceil(240) + 1 = 241 pixels.
			Size = new Size((int)Math.Ceiling(mLabel.width * mscreenRes.X * zoom) + 1,
				(int)Math.Ceiling(mLabel.height * mscreenRes.Y * zoom) + 1);
			Invalidate();
		}

		// Mouse position to logical units.
		public int X2L(int x) { return (int)Math.Round(x / zoom); }
		/// <summary>
		/// Divides by zoom and rounds; at zoom 1.25 the pixel 250 becomes logical 200.
		/// </summary>
		public int Y2L(int y) { return (int)Math.Round(y / zoom); }

		// Logical units to ruler units (inches) and back.
		public double X2Scale(double x) { return x / mscreenRes.X; }
		/// <summary>
		/// At 96 dpi, logical 192 is 2 inches; the UnScale methods multiply back.
		/// </summary>
		public double Y2Scale(double y) { return y / mscreenRes.Y; }
		public double X2UnScale(double x) { return x * mscreenRes.X; }
		public double Y2UnScale(double y) { return y * mscreenRes.Y; }

		public void SetDirty()
		{
			if (owner != null)
				owner.SetDirty();
		}

		public void InvalidateArea()
		{
			Invalidate();
		}

		public void UnselectAll()
		{
			graphicsList.UnselectAll();
			// Each selection change is passed on to the grid.
			PropSelectOblects();
		}

		public void Select(DrawObject o)
		{
			o.Selected = true;
			PropSelectOblects();
		}

		public void Unselect(DrawObject o)
		{
			o.Selected = false;
			PropSelectOblects();
		}

		/// <summary>
		/// Shows the property bags of the selected objects in the grid.
		/// </summary>
		public void PropSelectOblects()
		{
			if (propertyGrid != null)
				propertyGrid.SelectedObjects = graphicsList.GetSelectedProperties();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// Everything below is drawn in logical units; the zoom is applied only here.
			g.ScaleTransform(zoom, zoom);
			DrawLabel(g);
			graphicsList.Draw(g);
			// Trackers and handles are drawn after all the shapes, so no shape covers them.
			for (int i = graphicsList.Count - 1; i >= 0; i--)
			{
				graphicsList[i].DrawTracker(g);
				graphicsList[i].DrawHandles(g);
			}
			if (drawNetRectangle)
				using (Pen pen = new Pen(Color.Gray, 1 / zoom))
				{
					pen.DashStyle = DashStyle.Dash;
					g.DrawRectangle(pen, netRectangle);
				}
		}

		/// <summary>
		/// The label: white, width by height, its corners rounded by the format's radius.
		/// </summary>
		private void DrawLabel(Graphics g)
		{
			// The label size in logical units: inches times screen DPI.
			float w = mLabel.width * mscreenRes.X, h = mLabel.height * mscreenRes.Y;
			// d is the corner diameter, limited to the shorter side so the arcs cannot overlap.
			// For a 2 × 1 inch label at 96 dpi with radius 0.75, 2 × 0.75 × 96 = 144, clamped to
			// 96. Both axes use the X resolution.
			float d = Math.Min(2 * mLabel.radius * mscreenRes.X, Math.Min(w, h));
			using (GraphicsPath path = new GraphicsPath())
			{
				if (d > 0)
				{
					// The corners go clockwise on the y-down surface: top left from 180°, top
					// right from 270°, bottom right from 0°, bottom left from 90°. Each arc sweeps
					// 90°, and CloseFigure closes the outline.
					CornersArc[] corners = {
						Arc(0, 0, d, 180), Arc(w - d, 0, d, 270), Arc(w - d, h - d, d, 0), Arc(0, h - d, d, 90) };
					foreach (CornersArc corner in corners)
						corner.addToPath(path);
					path.CloseFigure();
				}
				else
					path.AddRectangle(new RectangleF(0, 0, w, h));
				g.FillPath(Brushes.White, path);
				using (Pen pen = new Pen(Color.DarkGray, 1 / zoom))
					g.DrawPath(pen, path);
			}
		}

		/// <summary>
		/// A 90° arc in the d × d square whose top left corner is at (x, y).
		/// </summary>
		private static CornersArc Arc(float x, float y, float d, float startAngle)
		{
			CornersArc arc = new CornersArc();
			arc.X = x;
			arc.Y = y;
			arc.Width = d;
			arc.Height = d;
			arc.StartAngle = startAngle;
			arc.SweepAngle = 90;
			return arc;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Takes focus so that later key presses reach OnKeyDown.
			Focus();
			if (e.Button == MouseButtons.Left)
				tools[(int)activeTool].OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Moves with no button held also reach the tool so it can set the hover cursor; drags
			// with other buttons reset the cursor instead.
			if (e.Button == MouseButtons.Left || e.Button == MouseButtons.None)
				tools[(int)activeTool].OnMouseMove(e);
			else
				Cursor = Cursors.Default;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				tools[(int)activeTool].OnMouseUp(e);
				// After the tool finishes, the grid shows the new selection, and its copies become
				// the "before" state for undo.
				owner.UpdateGrid();
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// A key bound to a canvas shortcut runs the menu item and is not passed to the tool.
			if (!owner.CanvasShortcut(e.KeyData))
				tools[(int)activeTool].OnKeyDown(e);
			owner.UpdateGrid();
		}
	}
}
