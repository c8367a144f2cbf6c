/*
 * On mouse down, converts the click from window to logical coordinates and starts a 1×1 ellipse
 * there, using the rectangle tool's add-object path.
 */
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Ellipse "drawing" tool.
	/// </summary>
	public class ToolEllipse : ToolRectangle
	{
		public ToolEllipse(DrawArea inDraw) : base (inDraw)
		{
			Cursor = new System.Windows.Forms.Cursor(GetType(), "Ellipse.cur");
		}
		
		override public void  OnMouseDown(MouseEventArgs e)
		{
			LockXY();
			int lx,ly;
			lx = drawArea.X2L(e.X);
			ly = drawArea.Y2L(e.Y);
			AddNewObject(new DrawEllipse(drawArea,lx,ly,1,1));
		}
	}
}
