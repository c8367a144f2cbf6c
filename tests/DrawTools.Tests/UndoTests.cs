/*
 * Tests that each change made through the property grid becomes its own undo step, and that undo
 * and redo restore exact values. Select adds an object, selects it and refreshes the grid, so its
 * entries exist before SetInGrid writes to them. Barcode tests cover bar widths shown in rounded
 * inches, entries rebuilt when the type changes, QR code templates that rewrite the data, refused
 * values, and mixed selections.
 */
using System.ComponentModel;
using System.Drawing;
using Flobbster.Windows.Forms;
using iBarcoder;
using Xunit;

namespace DrawTools.Tests
{
	/// <summary>
	/// Grid changes as the window records them, undone and redone through the GraphicsList.
	/// </summary>
	public class UndoTests
	{
		/// <summary>
		/// Other test classes use this helper as well. The grid is refreshed after the object is
		/// selected, so its entries show that object.
		/// </summary>
		internal static T Select<T>(Form1 form, T o) where T : DrawObject
		{
			form.DrawArea.GraphicsList.Add(o);
			form.DrawArea.Select(o);
			form.UpdateGrid();
			return o;
		}

		[Fact]
		public void ObjectSettingsUndoAndRedo()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawRectangle rect = Select(form, new DrawRectangle(form.DrawArea, 96, 48, 96, 48));

			// Five grid changes give five undo steps. Undoing all five clears CanUndo.
			TestCanvas.SetInGrid(form, rect, "Color", Color.Red);
			TestCanvas.SetInGrid(form, rect, "BackColor", Color.Yellow);
			TestCanvas.SetInGrid(form, rect, "Text", "Hello");
			TestCanvas.SetInGrid(form, rect, "HorizontalAlignment", StringAlignment.Far);
			// in inches: one inch is 96 logical units here
			TestCanvas.SetInGrid(form, rect, "Rectangle", new RectangleF(0.5f, 0.25f, 2, 1));
			// 0.5, 0.25, 2 and 1 inches times 96 give 48, 24, 192 and 96.
			Assert.Equal(new RectangleF(48, 24, 192, 96), rect.GetRect);
			Assert.Equal("Undo Resize Object", form.undoManager.UndoText);

			form.Undo();
			Assert.Equal(new RectangleF(96, 48, 96, 48), rect.GetRect);
			form.Undo();
			Assert.Equal(StringAlignment.Center, rect.HorizontalAlignment);
			form.Undo();
			Assert.Null(rect.Text);
			form.Undo();
			Assert.Equal(Color.White, rect.bgColor);
			form.Undo();
			Assert.Equal(Color.Black, rect.Color);
			Assert.False(form.undoManager.CanUndo);

			// Three redos restore the colour, back colour and text, leaving the alignment change
			// as the next redo.
			form.Redo();
			form.Redo();
			form.Redo();
			Assert.Equal(Color.Red, rect.Color);
			Assert.Equal(Color.Yellow, rect.bgColor);
			Assert.Equal("Hello", rect.Text);
			Assert.Equal("Redo Text Hor Align", form.undoManager.RedoText);
		}

		[Fact]
		public void BarcodeSettingsUndoInTheirOwnUnits()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawBarcode barcode = Select(form, new DrawBarcode(form.DrawArea, 10, 10, 96, 96));
			// The width is set on the object directly, then the grid is refreshed so it shows the
			// new value.
			barcode.BarWidth = 0.0134;
			form.UpdateGrid();

			// the grid shows inches rounded to 3 places; undo gives back the exact width
			Assert.Equal(0.013, TestCanvas.InGrid(barcode, "BarWidth"));
			TestCanvas.SetInGrid(form, barcode, "BarWidth", 0.02);
			Assert.Equal(0.02, barcode.BarWidth, 6);
			form.Undo();
			Assert.Equal(0.0134, barcode.BarWidth);
			form.Redo();
			Assert.Equal(0.02, barcode.BarWidth, 6);
			TestCanvas.SetInGrid(form, barcode, "BarWidthAdjust", 0.002);
			Assert.Equal(0.002, TestCanvas.InGrid(barcode, "BarWidthAdjust"));
			// The adjustment is taken off the bar width: 0.02 - 0.002 = 0.018.
			Assert.Equal(0.018, barcode.barcode.barW, 6);

			// a type change rebuilds the entries, and so does its undo
			TestCanvas.SetInGrid(form, barcode, "Type", BarcodeType.Code39);
			Assert.NotNull(TypeDescriptor.GetProperties(barcode.mProperties)["CharacterGap"]);
			form.Undo();
			// A new barcode starts as UPC-A, and undoing the type change brings that back and
			// removes the Code 39 entry again.
			Assert.Equal(BarcodeType.UPC_A, barcode.Type);
			Assert.Null(TypeDescriptor.GetProperties(barcode.mProperties)["CharacterGap"]);

			TestCanvas.SetInGrid(form, barcode, "Type", BarcodeType.ISBN);
			TestCanvas.SetInGrid(form, barcode, "Format", eformat.f2_5_2);
			Assert.Equal(eformat.f2_5_2, barcode.Format);
			form.Undo();
			// Undoing the format change restores the ISBN format the barcode had before, f1_7_1.
			Assert.Equal(eformat.f1_7_1, barcode.barcode.isbnFormat);

			TestCanvas.SetInGrid(form, barcode, "Type", BarcodeType.QRCode);
			TestCanvas.SetInGrid(form, barcode, "UseTemplate", true);
			// Turning on UseTemplate replaces the data with the template's text. Each later
			// template change replaces it again, and every step undoes separately.
			Assert.Equal("http://www.mysite.com", barcode.Data);
			TestCanvas.SetInGrid(form, barcode, "Template", QRCodeTemplate.Phone);
			Assert.Equal("tel:PhoneNumber", barcode.Data);
			form.Undo();
			Assert.Equal("http://www.mysite.com", barcode.Data);
			form.Undo();
			Assert.False(barcode.UseTemplate);
			// Two undos turn the template off and bring back the data the barcode started with.
			Assert.Equal("12345678901", barcode.Data);

			// a value the barcode refuses leaves the old one
			TestCanvas.SetInGrid(form, barcode, "CounterSameValue", 0);
			Assert.Equal(1, barcode.CounterSameValue);
			// Undoing the change to 2 goes back to 1, the value kept when 0 was refused.
			TestCanvas.SetInGrid(form, barcode, "CounterSameValue", 2);
			form.Undo();
			Assert.Equal(1, barcode.CounterSameValue);
		}

		[Fact]
		public void BarcodeChangeOverAMixedSelectionUndoesTheBarcodes()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawRectangle rect = Select(form, new DrawRectangle(form.DrawArea, 96, 48, 96, 48));
			DrawBarcode barcode = Select(form, new DrawBarcode(form.DrawArea, 10, 10, 96, 96));
			// Both the rectangle and the barcode are now selected.
			form.SelectAll();
			// the grid sets the entry of every selected object
			rect.Angle = 30;
			TestCanvas.SetInGrid(form, barcode, "Angle", 30.0);
			form.Undo();
			// Undo returns the barcode's angle to 0, its value before the grid change.
			Assert.Equal(0, barcode.Angle);
		}

		[Fact]
		public void BarcodeUndoGivesBackTheValueBeforeTheLastChange()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawBarcode barcode = Select(form, new DrawBarcode(form.DrawArea, 10, 10, 96, 96));
			// Each change records the value it replaced, so one undo after 30 then 45 gives back
			// 30, not 0.
			TestCanvas.SetInGrid(form, barcode, "Angle", 30.0);
			TestCanvas.SetInGrid(form, barcode, "Angle", 45.0);
			form.Undo();
			Assert.Equal(30, barcode.Angle);

			TestCanvas.SetInGrid(form, barcode, "Type", BarcodeType.QRCode);
			TestCanvas.SetInGrid(form, barcode, "UseTemplate", true);
			TestCanvas.SetInGrid(form, barcode, "Template", QRCodeTemplate.Phone);
			TestCanvas.SetInGrid(form, barcode, "Template", QRCodeTemplate.EMail);
			// Undoing the switch to the EMail template restores Phone and the phone data that came
			// with it.
			form.Undo();
			Assert.Equal(QRCodeTemplate.Phone, barcode.Template);
			Assert.Equal("tel:PhoneNumber", barcode.Data);
		}
	}
}
