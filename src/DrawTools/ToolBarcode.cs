using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Barcode tool: places a barcode at the mouse; its size comes from the barcode, and a drag
	/// sizes only the square QR Code and Data Matrix types.
	/// </summary>
	public class ToolBarcode : ToolRectangle
	{
		public ToolBarcode(DrawArea inDraw) : base(inDraw)
		{
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			LockXY();
			AddNewObject(new DrawBarcode(drawArea, drawArea.X2L(e.X), drawArea.Y2L(e.Y), 1, 1));
		}
	}
}
