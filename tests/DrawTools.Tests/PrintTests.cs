/*
 * Tests of printing label sheets, of sequence numbering from counters and text files, and of
 * exporting one image per sequence index. Printed or exported Code 128 barcodes are decoded with
 * ZXing to check their contents. Counter configures a selected barcode through the grid as Code
 * 128 with data "A0001" and the counter enabled, so each printed or exported copy carries the next
 * number.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using iBarcoder;
using Xunit;
using ZXing;

namespace DrawTools.Tests
{
	public class PrintTests
	{
		/// <summary>
		/// Only Code 128 is searched for, with TryHarder on. Null comes back when nothing decodes,
		/// which makes the equality checks fail rather than throw.
		/// </summary>
		private static string Read(Bitmap bitmap)
		{
			BarcodeReader reader = new BarcodeReader();
			reader.Options.TryHarder = true;
			reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.CODE_128 };
			Result result = reader.Decode(bitmap);
			return result == null ? null : result.Text;
		}

		private static DrawBarcode Counter(Form1 form)
		{
			DrawBarcode barcode = UndoTests.Select(form, new DrawBarcode(form.DrawArea, 10, 10, 96, 96));
			TestCanvas.SetInGrid(form, barcode, "Type", BarcodeType.Code128);
			TestCanvas.SetInGrid(form, barcode, "BarWidth", 0.02);
			TestCanvas.SetInGrid(form, barcode, "Enabled", true);
			TestCanvas.SetInGrid(form, barcode, "Data", "A0001");
			return barcode;
		}

		[Fact]
		public void SheetPrintsEveryCellWithItsNextCode()
		{
			Form1 form = TestCanvas.NewWindow();
			labelData label = form.Labels.getLabelDataByName("L7160");
			form.DrawArea.label = label;
			DrawBarcode barcode = Counter(form);

			// A PreviewPrintController renders each page to an image instead of sending it to a
			// printer, so the pages can be inspected.
			PrintDocument document = form.MakePrintDocument();
			PreviewPrintController preview = new PreviewPrintController();
			document.PrintController = preview;
			document.Print();
			PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
			Assert.Single(pages);

			// 3 across by 7 down, at the page's resolution
			Bitmap page = (Bitmap)pages[0].Image;
			float dpi;
			using (Graphics g = Graphics.FromImage(page))
				dpi = g.DpiX;
			int index = 0;
			// Cells are read row by row, so the cell in row r and column c should carry number r *
			// across + c + 1. Its rectangle is the margin plus c or r pitches, with the label
			// size, all in inches times the page dpi.
			for (int row = 0; row < label.down; row++)
				for (int col = 0; col < label.across; col++)
				{
					Rectangle cell = new Rectangle((int)((label.margin.x + col * label.pitch.x) * dpi),
						(int)((label.margin.y + row * label.pitch.y) * dpi), (int)(label.width * dpi), (int)(label.height * dpi));
					// Each crop is widened 15 pixels on both sides, so bars near the cell edge
					// stay inside it.
					cell.Inflate(15, 0);
					index++;
					Assert.Equal("A" + index.ToString("0000"), Read(page.Clone(cell, page.PixelFormat)));
				}

			// a sequence longer than a sheet goes on to the next one
			TestCanvas.SetInGrid(form, barcode, "ExportEndIndex", 30);
			preview = new PreviewPrintController();
			document.PrintController = preview;
			document.Print();
			pages = preview.GetPreviewPageInfo();
			Assert.Equal(2, pages.Length);
			page = (Bitmap)pages[1].Image;
			// The first cell is cut from the page origin to its far corner, which takes in the
			// margin.
			Rectangle first = new Rectangle(0, 0, (int)((label.margin.x + label.width) * dpi), (int)((label.margin.y + label.height) * dpi));
			Assert.Equal("A0022", Read(page.Clone(first, page.PixelFormat)));
		}

		[Fact]
		public void SequenceRules()
		{
			// With sameValue 2, each number is repeated twice, so index i gives 98 + i / 2.
			// Indices 0 and 1 give 98, 2 and 3 give 99, and 4 gives 100, still padded to four
			// digits.
			Sequence sequence = new Sequence("A0098");
			sequence.counter.sameValue = 2;
			Assert.Equal(new[] { "A0098", "A0098", "A0099", "A0099", "A0100" },
				new[] { sequence.getNextCode(0), sequence.getNextCode(1), sequence.getNextCode(2), sequence.getNextCode(3), sequence.getNextCode(4) });

			string file = Path.GetTempFileName();
			File.WriteAllText(file, "first,second,third,fourth");
			// In text-file mode, start 2 makes index 0 the second comma-separated entry. Index 2
			// is then the fourth entry, and index 3 runs past the end and gives an empty string.
			sequence.mode = DrawTools.counterMode.textfileData;
			sequence.textFile.path = file;
			sequence.textFile.start = 2;
			Assert.Equal("second", sequence.getNextCode(0));
			Assert.Equal("fourth", sequence.getNextCode(2));
			Assert.Equal("", sequence.getNextCode(3));
			// a line end is one delimiter, counted as the codes are read
			File.WriteAllText(file, "first\r\nsecond\nthird");
			Assert.Equal(3, sequence.countData());
			Assert.Equal("third", sequence.getNextCode(1));
			File.Delete(file);
			// With no file path, countData reports zero entries.
			sequence.textFile.path = null;
			Assert.Equal(0, sequence.countData());
			// data with no digits has no number to count on
			Assert.Equal("CODE", new Sequence("CODE").getNextCode(1));
		}

		[Fact]
		public void TextFileRangeEndsAtTheLastEntryFromTheOffset()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawBarcode barcode = Counter(form);
			string file = Path.GetTempFileName();
			// From offset 2 of four entries, B2, C3 and D4 remain. That gives an end index of 3
			// and three exported files.
			File.WriteAllText(file, "A1,B2,C3,D4");
			TestCanvas.SetInGrid(form, barcode, "Mode", DrawTools.counterMode.textfileData);
			TestCanvas.SetInGrid(form, barcode, "TextFilePath", file);
			TestCanvas.SetInGrid(form, barcode, "TextFileOffset", 2);
			Assert.Equal(3, barcode.endindex);

			string dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			barcode.exportSequenceBarcodes(Path.Combine(dir, "code.png"), "png");
			Assert.Equal(3, Directory.GetFiles(dir).Length);
			Directory.Delete(dir, true);
			File.Delete(file);
		}

		[Fact]
		public void ExportWritesOneImagePerIndex()
		{
			Form1 form = TestCanvas.NewWindow();
			DrawBarcode barcode = Counter(form);
			TestCanvas.SetInGrid(form, barcode, "BarWidth", 0.013);
			// Indices 2 and 3 give two images per export. The file names are the given stem with
			// _index appended.
			TestCanvas.SetInGrid(form, barcode, "ExportStartIndex", 2);
			TestCanvas.SetInGrid(form, barcode, "ExportEndIndex", 3);
			string dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);

			barcode.exportSequenceBarcodes(Path.Combine(dir, "code.png"), "png");
			TestCanvas.SetInGrid(form, barcode, "ExportResolution", 150);
			barcode.exportSequenceBarcodes(Path.Combine(dir, "low.png"), "png");

			// Two exports of two images each make four files.
			Assert.Equal(4, Directory.GetFiles(dir).Length);
			foreach (int index in new[] { 2, 3 })
				using (Bitmap image = new Bitmap(Path.Combine(dir, "code_" + index + ".png")))
				using (Bitmap low = new Bitmap(Path.Combine(dir, "low_" + index + ".png")))
				{
					// libgdiplus writes no resolution into the file: the pixel size tells it
					Assert.InRange(image.Width - 2 * low.Width, -1, 1);
					Assert.Equal(ImageFormat.Png, image.RawFormat);
					// The image is placed on a white canvas with a 100-pixel border on every side,
					// giving the reader clear space around the bars.
					Bitmap padded = new Bitmap(image.Width + 200, image.Height + 200);
					using (Graphics g = Graphics.FromImage(padded))
					{
						g.Clear(Color.White);
						g.DrawImageUnscaled(image, 100, 100);
					}
					// "A000" plus the index fits only because these indices are single digits.
					Assert.Equal("A000" + index, Read(padded));
				}
			Directory.Delete(dir, true);
		}
	}
}
