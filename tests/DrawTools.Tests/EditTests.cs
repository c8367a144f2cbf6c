/*
 * Tests of clipboard copying, stacking order, undoing a paste, and pointer editing at a zoom. Each
 * test starts from a fresh window made by TestCanvas.NewWindow. UndoTests.Select adds an object,
 * selects it and refreshes the grid. Index 0 of the GraphicsList is the top object, and pasted or
 * newly added objects appear there.
 */
using System.Drawing;
using System.Windows.Forms;
using iBarcoder;
using Xunit;

namespace DrawTools.Tests
{
	public class EditTests
	{
		[Fact]
		public void ClipboardAndStackingOrder()
		{
			Form1 form = TestCanvas.NewWindow();
			GraphicsList list = form.DrawArea.GraphicsList;
			DrawBarcode barcode = UndoTests.Select(form, new DrawBarcode(form.DrawArea, 10, 10, 96, 96));
			form.Copy();
			form.Paste();
			form.Paste();
			Assert.Equal(3, list.Count);
			Assert.Equal(1, list.SelectionCount);
			// After two pastes, list[0] is the second paste and list[1] the first. Changing the
			// first paste's data and counter increment must leave the other paste and the original
			// untouched, so each paste is a separate copy down to its sequence counter.
			DrawBarcode first = (DrawBarcode)list[1], second = (DrawBarcode)list[0];
			Assert.True(second.Selected);
			first.Data = "99999999999";
			first.sequence.counter.increment = 7;
			Assert.Equal("12345678901", second.Data);
			Assert.Equal("12345678901", barcode.Data);
			Assert.Equal(1, barcode.sequence.counter.increment);

			form.SelectAll();
			Assert.Equal(3, list.SelectionCount);

			list.Clear();
			DrawRectangle rect = UndoTests.Select(form, new DrawRectangle(form.DrawArea, 10, 10, 50, 50));
			list.Add(new DrawEllipse(form.DrawArea, 20, 20, 50, 50));
			// The rectangle was added before the ellipse, so it is already at index 1, the back.
			// ToFront(false) keeps it there, and ToFront(true) brings it to index 0.
			form.ToFront(false);
			Assert.Same(rect, list[1]);
			form.ToFront(true);
			Assert.Same(rect, list[0]);
		}

		[Fact]
		public void PasteIsUndone()
		{
			Form1 form = TestCanvas.NewWindow();
			GraphicsList list = form.DrawArea.GraphicsList;
			TestCanvas.Drag(new ToolRectangle(form.DrawArea), 10, 10, 60, 40);
			DrawObject rect = list[0];
			form.SelectAll();
			form.Copy();
			form.Paste();
			form.Undo();
			Assert.Equal(1, list.Count);
			Assert.Same(rect, list[0]);
			form.Redo();
			Assert.Equal(2, list.Count);
			Assert.IsType<DrawRectangle>(list[0]);
			// Redo puts back a rectangle that is not the original, because the paste made a copy.
			Assert.NotSame(rect, list[0]);
		}

		[Fact]
		public void ToolsWorkAtAZoom()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawArea area = form.DrawArea;
			// At zoom 2, screen coordinates are twice label coordinates.
			form.Zoom(2);
			Assert.Equal(2, area.ZoomF);
			DrawRectangle rect = UndoTests.Select(form, new DrawRectangle(area, 20, 20, 40, 20));
			area.UnselectAll();
			ToolPointer pointer = new ToolPointer(area);

			// (40, 30) on the label is (80, 60) on the screen
			TestCanvas.Drag(pointer, 80, 60, 80, 60);
			Assert.True(rect.Selected);
			// handles stay 6 screen pixels wide
			Assert.Equal(3, rect.GetHandleRectangle(5).Width);
			// the bottom right handle is at (60, 40) on the label, (120, 80) on the screen
			Assert.Equal(5, rect.HitTest(new Point(area.X2L(121), area.Y2L(81))));

			// Dragging from (80, 60) to (120, 100) moves 40 screen pixels each way, which is 20
			// label units. The rectangle at (20, 20) therefore lands at (40, 40) and keeps its 40
			// by 20 size.
			TestCanvas.Drag(pointer, 80, 60, 120, 100);
			Assert.Equal(new RectangleF(40, 40, 40, 20), rect.GetRect);
		}
	}
}
