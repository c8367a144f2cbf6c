/*
 * Tests that a saved drawing reopens with the same objects, settings and picture. They also check
 * that custom label formats are written to Custom.txt in the current directory and read back from
 * it. A last test checks that the canvas width follows the chosen label. Picture renders a list
 * onto a white 400 by 300 bitmap so the drawing can be compared pixel by pixel before and after
 * the save.
 */
using System;
using System.Drawing;
using System.IO;
using iBarcoder;
using Xunit;

namespace DrawTools.Tests
{
	public class FileTests
	{
		/// <summary>
		/// The bitmap is cleared to white first, so pixels no object covers compare equal between
		/// the two renders.
		/// </summary>
		private static Bitmap Picture(GraphicsList list)
		{
			Bitmap bitmap = new Bitmap(400, 300);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				list.Draw(g);
			}
			return bitmap;
		}

		[Fact]
		public void DrawingReopensAsSaved()
		{
			Form1 form = TestCanvas.NewWindow();
			GraphicsList list = form.DrawArea.GraphicsList;
			DrawRectangle rect = new DrawRectangle(form.DrawArea, 10, 10, 120, 40);
			rect.Text = "Label";
			rect.bgColor = Color.LightBlue;
			rect.TextFont = new Font("Arial", 14);
			rect.VerticalAlignment = StringAlignment.Near;
			list.Add(rect);
			list.Add(new DrawEllipse(form.DrawArea, 150, 10, 60, 40));
			DrawLine line = new DrawLine(form.DrawArea, 10, 80, 200, 90);
			line.PenWidth = 3;
			list.Add(line);
			DrawBarcode qr = new DrawBarcode(form.DrawArea, 220, 120, 100, 100);
			qr.Type = BarcodeType.QRCode;
			qr.Data = "A0001";
			qr.Angle = 30;
			qr.Enabled = true;
			qr.CounterPreamble = "A";
			qr.CounterStartNumber = "0001";
			qr.CounterIncrement = 5;
			qr.refreshProperties();
			list.Add(qr);
			Bitmap before = Picture(list);
			string file = Path.GetTempFileName();
			form.SaveFile(file);

			Form1 reopened = TestCanvas.NewWindow();
			reopened.OpenFile(file);
			GraphicsList loaded = reopened.DrawArea.GraphicsList;
			Assert.Equal(4, loaded.Count);
			// Objects come back in reverse order of adding. The barcode added last is at index 0,
			// and the rectangle added first is at index 3.
			DrawBarcode qr2 = (DrawBarcode)loaded[0];
			Assert.Equal(BarcodeType.QRCode, qr2.Type);
			Assert.Equal(30, qr2.Angle);
			// Preamble "A", start "0001" and increment 5 give 1 + 5 = 6 at index 1, padded to four
			// digits as "A0006".
			Assert.Equal("A0006", qr2.sequence.getNextCode(1));
			// joined to the canvas, with the entries of its own type
			Assert.Same(reopened.DrawArea, qr2.drawarea);
			Assert.True(qr2.mProperties.Properties.Contains("UseTemplate"));
			DrawRectangle rect2 = (DrawRectangle)loaded[3];
			Assert.Equal("Label", rect2.Text);
			Assert.Equal(14, rect2.TextFont.Size);
			Assert.Equal(StringAlignment.Near, rect2.VerticalAlignment);
			Assert.Equal(new PointF(200, 90), ((DrawLine)loaded[1]).EndPT);

			Bitmap after = Picture(loaded);
			// Only every second column and row is compared, a quarter of the pixels.
			for (int x = 0; x < before.Width; x += 2)
				for (int y = 0; y < before.Height; y += 2)
					Assert.Equal(before.GetPixel(x, y), after.GetPixel(x, y));
			File.Delete(file);
		}

		[Fact]
		public void CustomFormatsAreKeptInCustomTxt()
		{
			string old = Directory.GetCurrentDirectory();
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			// labelArray reads and writes Custom.txt relative to the current directory. The test
			// therefore works in a new temporary directory and restores the old one in finally.
			Directory.SetCurrentDirectory(dir);
			try
			{
				labelArray labels = new labelArray();
				int builtIn = labels.Count;
				labelData ld = (labelData)labels[0];
				ld.code = "MY1";
				ld.category = "Custom Formats";
				ld.width = 3.5f;
				labels.addFormat(ld);
				Assert.True(File.Exists(Path.Combine(dir, "Custom.txt")));

				labels = new labelArray();
				// A fresh labelArray reads the built-in formats plus the one custom format saved
				// above.
				Assert.Equal(builtIn + 1, labels.Count);
				labelData read = labels.getLabelDataByName("MY1");
				Assert.Equal(3.5f, read.width);
				Assert.Equal(ld.pitch.x, read.pitch.x);
				read.description = "edited";
				labels.editFormat(labels.IndexOf(labels.getLabelDataByName("MY1")), read);
				Assert.Equal("edited", new labelArray().getLabelDataByName("MY1").description);

				// The custom format is the last entry, after the built-in ones, so deleting Count
				// - 1 removes it.
				labels.deleteFormat(labels.Count - 1);
				Assert.False(new labelArray().nameExists("MY1"));
			}
			finally
			{
				Directory.SetCurrentDirectory(old);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void CanvasTakesTheLabelSize()
		{
			Form1 form = TestCanvas.NewWindow();
			labelArray labels = form.Labels;
			form.DrawArea.label = labels.getLabelDataByName("5163");
			// The expected widths treat label 5163 as 4 inches wide and L7160 as 2.5 inches. Each
			// is converted with the screen resolution, rounded up, plus one pixel.
			Assert.Equal((int)Math.Ceiling(4 * DrawArea.mscreenRes.X) + 1, form.DrawArea.Width);
			form.DrawArea.label = labels.getLabelDataByName("L7160");
			Assert.Equal((int)Math.Ceiling(2.5 * DrawArea.mscreenRes.X) + 1, form.DrawArea.Width);
		}
	}
}
