/*
 * Press captures the mouse and adds a tiny selected line at the pointer, left-button moves drag
 * its handle 2 there, and ToolObject's mouse up ends the drag.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Line tool: a drag from the start point to the end point.
	/// </summary>
	public class ToolLine : ToolObject
	{
		public ToolLine(DrawArea inDraw) : base(inDraw)
		{
			Cursor = Cursors.Cross;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			LockXY();
			int x = drawArea.X2L(e.X), y = drawArea.Y2L(e.Y);
			// The end starts one logical unit right and down, so the line is never zero length
			// before the first move.
			AddNewObject(new DrawLine(drawArea, x, y, x + 1, y + 1));
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;
			if (e.Button != MouseButtons.Left || drawArea.GraphicsList.Count == 0)
				return;
			drawArea.GraphicsList[0].MoveHandleTo(new PointF(drawArea.X2L(e.X), drawArea.Y2L(e.Y)), 2);
			drawArea.InvalidateArea();
		}
	}
}
