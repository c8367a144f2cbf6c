/*
 * Tests that drive the drawing, pointer and rotate tools with mouse events, as the draw area
 * would. Each drawing tool adds one object at index 0 of the GraphicsList as its own undo step,
 * then hands back to the pointer. The pointer selects, moves, resizes and deletes, and each of
 * those steps can be undone. The rotate tool turns only the selected objects.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DrawTools.Tests
{
	public class ToolTests
	{
		[Fact]
		public void EachDrawingToolAddsOneObjectAsOneUndoStep()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawArea area = form.DrawArea;
			// A drag from (10, 10) to (60, 40) gives the rectangle (10, 10, 50, 30).
			TestCanvas.Drag(new ToolRectangle(area), 10, 10, 60, 40);
			TestCanvas.Drag(new ToolEllipse(area), 70, 10, 110, 50);
			TestCanvas.Drag(new ToolLine(area), 10, 80, 100, 120);
			TestCanvas.Drag(new ToolBarcode(area), 20, 60, 30, 70);

			// Four tools made four objects, listed in reverse order of drawing, with the barcode
			// on top.
			Assert.Equal(4, area.GraphicsList.Count);
			Assert.IsType<DrawBarcode>(area.GraphicsList[0]);
			Assert.Equal(new PointF(100, 120), ((DrawLine)area.GraphicsList[1]).EndPT);
			Assert.Equal(new RectangleF(70, 10, 40, 40), ((DrawEllipse)area.GraphicsList[2]).GetRect);
			Assert.Equal(new RectangleF(10, 10, 50, 30), ((DrawRectangle)area.GraphicsList[3]).GetRect);
			Assert.Equal(DrawArea.DrawToolType.Pointer, area.ActiveTool);
			Assert.Equal("Undo New Object", form.undoManager.UndoText);

			// Undo removes only the barcode, the last object added, so the line is on top again.
			form.Undo();
			Assert.Equal(3, area.GraphicsList.Count);
			Assert.IsType<DrawLine>(area.GraphicsList[0]);
			form.Redo();
			Assert.IsType<DrawBarcode>(area.GraphicsList[0]);
		}

		[Fact]
		public void PointerSelectsMovesResizesAndDeletes()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawArea area = form.DrawArea;
			TestCanvas.Drag(new ToolRectangle(area), 10, 10, 60, 40);
			TestCanvas.Drag(new ToolEllipse(area), 100, 10, 140, 50);
			DrawRectangle rect = (DrawRectangle)area.GraphicsList[1];
			ToolPointer pointer = new ToolPointer(area);

			// a net drag around both selects both; a click on the rectangle selects it alone
			TestCanvas.Drag(pointer, 5, 5, 150, 60);
			Assert.Equal(2, area.GraphicsList.SelectionCount);
			// A press and release at (30, 60) falls outside both shapes, and the next click at
			// (30, 20) hits the rectangle.
			pointer.OnMouseDown(TestCanvas.Mouse(MouseButtons.Left, 30, 60));
			pointer.OnMouseUp(TestCanvas.Mouse(MouseButtons.Left, 30, 60));
			TestCanvas.Drag(pointer, 30, 20, 30, 20);
			Assert.Equal(1, area.GraphicsList.SelectionCount);
			Assert.True(rect.Selected);

			// Moving by (20, 15) shifts the rectangle from (10, 10) to (30, 25), and undo moves it
			// back.
			TestCanvas.Drag(pointer, 30, 20, 50, 35);
			Assert.Equal(new RectangleF(30, 25, 50, 30), rect.GetRect);
			form.Undo();
			Assert.Equal(new RectangleF(10, 10, 50, 30), rect.GetRect);
			form.Redo();

			// handle 5 is the bottom right corner
			TestCanvas.Drag(pointer, 80, 55, 90, 75);
			// The bottom right corner of (30, 25, 50, 30) is at (80, 55). Dragging it by (10, 20)
			// gives a size of 60 by 50.
			Assert.Equal(new RectangleF(30, 25, 60, 50), rect.GetRect);
			form.Undo();
			Assert.Equal(new RectangleF(30, 25, 50, 30), rect.GetRect);

			// Delete removes the selected rectangle and leaves the ellipse, and undo brings the
			// rectangle back.
			pointer.OnKeyDown(new KeyEventArgs(Keys.Delete));
			Assert.Equal(1, area.GraphicsList.Count);
			form.Undo();
			Assert.Equal(2, area.GraphicsList.Count);
		}

		[Fact]
		public void RotateToolTurnsTheSelectionAboutItsCentre()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawArea area = form.DrawArea;
			TestCanvas.Drag(new ToolRectangle(area), 20, 20, 100, 60);
			DrawRectangle rect = (DrawRectangle)area.GraphicsList[0];

			// a quarter turn clockwise on screen, from right of the centre (60, 40) to below it
			ToolRotate rotate = new ToolRotate(area);
			// The drag starts at (120, 40), passes (102, 82), and ends at (60, 100).
			rotate.OnMouseDown(TestCanvas.Mouse(MouseButtons.Left, 120, 40));
			rotate.OnMouseMove(TestCanvas.Mouse(MouseButtons.Left, 102, 82));
			rotate.OnMouseMove(TestCanvas.Mouse(MouseButtons.Left, 60, 100));
			rotate.OnMouseUp(TestCanvas.Mouse(MouseButtons.Left, 60, 100));

			// The angle is brought into the range 0 to 360 before it is compared.
			Assert.Equal(270, (rect.Angle % 360 + 360) % 360, 3);
			// the top left corner is now at the top right, seen on screen
			PointF corner = rect.GetHandle(1);
			// The top left corner lies at (-40, -20) from the centre. A quarter turn clockwise
			// with y pointing down maps (x, y) to (-y, x), giving (20, -40), which is (80, 0) on
			// the label.
			Assert.Equal(80, corner.X, 3);
			Assert.Equal(0, corner.Y, 3);
			// The rectangle itself keeps its position and size; only its angle changes.
			Assert.Equal(new RectangleF(20, 20, 80, 40), rect.GetRect);
		}

		[Fact]
		public void RotateWithNothingSelectedDoesNothing()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawArea area = form.DrawArea;
			TestCanvas.Drag(new ToolRectangle(area), 20, 20, 100, 60);
			area.UnselectAll();
			// Nothing is selected, so the rotate drag leaves the angle at 0.
			TestCanvas.Drag(new ToolRotate(area), 120, 40, 60, 100);
			Assert.Equal(0, area.GraphicsList[0].Angle);
		}
	}
}
