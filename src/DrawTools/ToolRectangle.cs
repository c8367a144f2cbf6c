using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Rectangle tool: a drag from one corner to the other.
	/// </summary>
	public class ToolRectangle : ToolObject
	{
		public ToolRectangle(DrawArea inDraw) : base(inDraw)
		{
			Cursor = Cursors.Cross;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			LockXY();
			AddNewObject(new DrawRectangle(drawArea, drawArea.X2L(e.X), drawArea.Y2L(e.Y), 1, 1));
		}

		/// <summary>
		/// While the button is held, the bottom right handle of the new object follows the mouse.
		/// </summary>
		public override void OnMouseMove(MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;
			if (e.Button != MouseButtons.Left || drawArea.GraphicsList.Count == 0)
				return;
			drawArea.GraphicsList[0].MoveHandleTo(new PointF(drawArea.X2L(e.X), drawArea.Y2L(e.Y)), 5);
			drawArea.InvalidateArea();
		}
	}
}
