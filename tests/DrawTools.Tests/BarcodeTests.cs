/*
 * Draws each barcode symbology through DrawBarcode into a 300 dpi bitmap, crops it around the
 * symbol, and checks what comes out. Most tests go through Render and then read the result in one
 * of three ways: ZXing decodes it, Bars turns column heights into bar letters for postal codes, or
 * MiddleRow and single-pixel samples turn it into strings of dark and light. The expected results
 * are strings, so each comparison is one Assert. The remaining tests build a TBarcode directly,
 * call Barcode.createBarcode(...).drawBarcode, and check its boolean result or where its dark
 * pixels fall.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using iBarcoder;
using Xunit;
using ZXing;

namespace DrawTools.Tests
{
	/// <summary>
	/// Each symbology rendered through DrawBarcode as the canvas draws it, at 300 dpi, then read
	/// back: by ZXing where it reads the symbology, else bar by bar.
	/// </summary>
	public class BarcodeTests
	{
		public BarcodeTests()
		{
			// xUnit makes a new instance for every test, so each test starts with a fresh main
			// window, with ZoomF set to 1 by TestCanvas.
			TestCanvas.NewWindow();
		}

		public static Bitmap Render(BarcodeType type, string data, bool checkSymbol = true)
		{
			DrawBarcode barcode = new DrawBarcode(null, 90, 90, 300, 300);
			barcode.Type = type;
			barcode.Data = data;
			// Passing false lets a caller supply data with its check characters already written
			// out, as Code11AddsItsCheckCharacters does.
			barcode.barcode.CheckSymb = checkSymbol;
			Bitmap bitmap = new Bitmap(1400, 900);
			bitmap.SetResolution(300, 300);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				barcode.Draw(g);
			}
			// the symbol with its quiet zone
			Rectangle r = Rectangle.Round(barcode.GetRect);
			// 60 pixels is 0.2 in at 300 dpi, on every side.
			r.Inflate(60, 60);
			// Clipping to the bitmap's bounds keeps the clone rectangle inside the bitmap when the
			// inflated symbol runs past an edge.
			return bitmap.Clone(Rectangle.Intersect(r, new Rectangle(0, 0, 1400, 900)), bitmap.PixelFormat);
		}

		private static string Read(Bitmap bitmap, BarcodeFormat format)
		{
			BarcodeReader reader = new BarcodeReader();
			// Restricting ZXing to one format means a symbol cannot be misread as a different
			// symbology.
			reader.Options.PossibleFormats = new List<BarcodeFormat> { format };
			reader.Options.TryHarder = true;
			// Keeps Codabar's start and stop letters in the text, which is why the expected result
			// reads "A40156+B".
			reader.Options.ReturnCodabarStartEnd = true;
			reader.Options.AssumeMSICheckDigit = true;
			Result result = reader.Decode(bitmap);
			// Joining the format name and the text lets one string check both, e.g. "MSI
			// 12345674". The result is null when nothing decodes, which fails the Equal.
			return result == null ? null : result.BarcodeFormat + " " + result.Text;
		}

		[Theory]
		[InlineData(BarcodeType.Code39, "CODE-39", "CODE_39 CODE-39P")]
		[InlineData(BarcodeType.Code93, "TEST93", "CODE_93 TEST93")]
		[InlineData(BarcodeType.Code128, "Hello, World! 12345678", "CODE_128 Hello, World! 12345678")]
		[InlineData(BarcodeType.Codabar, "A40156B", "CODABAR A40156+B")]
		[InlineData(BarcodeType.Interleaved, "1234567", "ITF 12345670")]
		[InlineData(BarcodeType.ITF_14, "1540014128876", "ITF 15400141288763")]
		[InlineData(BarcodeType.MSI, "1234567", "MSI 12345674")]
		[InlineData(BarcodeType.UPC_A, "03600029145", "UPC_A 036000291452")]
		[InlineData(BarcodeType.UPC_E, "0425261", "UPC_E 04252614")]
		[InlineData(BarcodeType.EAN_13, "400638133393", "EAN_13 4006381333931")]
		[InlineData(BarcodeType.EAN_8, "1234567", "EAN_8 12345670")]
		[InlineData(BarcodeType.ISBN, "123456789", "EAN_13 9781234567897")]
		[InlineData(BarcodeType.QRCode, "http://www.mysite.com", "QR_CODE http://www.mysite.com")]
		[InlineData(BarcodeType.Datamatrix, "Hello 123", "DATA_MATRIX Hello 123")]
		public void ScannerReadsTheSymbol(BarcodeType type, string data, string expected)
		{
			// The format is the first word of the expected string, e.g. "ITF" from "ITF 12345670".
			BarcodeFormat format = (BarcodeFormat)System.Enum.Parse(typeof(BarcodeFormat), expected.Split(' ')[0]);
			Assert.Equal(expected, Read(Render(type, data), format));
		}

		[Fact]
		public void IsmnIsSizedAsItsSymbol()
		{
			DrawBarcode barcode = new DrawBarcode(null, 30, 30, 300, 300);
			barcode.Type = BarcodeType.ISMN;
			barcode.Data = "12345678";
			Bitmap bitmap = new Bitmap(1200, 900);
			bitmap.SetResolution(300, 300);
			using (Graphics g = Graphics.FromImage(bitmap))
				barcode.Draw(g);
			// 95 modules of 0.013 in, the leading digit's 10 and the margins: 1.465 in
			Assert.Equal(1.465 * 300, barcode.GetRect.Width, 0);
		}

		/// <summary>
		/// Bars from left to right as F (full), A (ascender), D (descender), T (tracker) or, for
		/// two-state codes, F and h (half); from the dark columns of the bitmap.
		/// </summary>
		private static string Bars(Bitmap bitmap, bool fourState)
		{
			List<int[]> bars = new List<int[]>();
			int top = int.MaxValue, bottom = 0;
			bool inBar = false;
			for (int x = 0; x < bitmap.Width; x++)
			{
				// t and b are the first and last dark rows of this column, or -1 if the column has
				// no dark pixel.
				int t = -1, b = -1;
				for (int y = 0; y < bitmap.Height; y++)
					if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
					{
						if (t < 0) t = y;
						b = y;
					}
				// A bar is recorded only at its first dark column, so a bar several pixels wide
				// counts once, with that column's extent.
				if (t >= 0 && !inBar)
					bars.Add(new int[] { t, b });
				inBar = t >= 0;
				if (t >= 0)
				{
					// top and bottom span every dark pixel, which gives the full bar height that
					// each bar is measured against.
					top = System.Math.Min(top, t);
					bottom = System.Math.Max(bottom, b);
				}
			}
			StringBuilder s = new StringBuilder();
			foreach (int[] bar in bars)
			{
				// A 3-pixel tolerance absorbs antialiasing. For example, a bar from 12 to 80 when
				// top is 10 and bottom is 150 is up but not down, so it reads 'A' (or 'F' for a
				// two-state code).
				bool up = bar[0] - top < 3, down = bottom - bar[1] < 3;
				if (fourState)
					s.Append(up && down ? 'F' : up ? 'A' : down ? 'D' : 'T');
				else
					s.Append(up ? 'F' : 'h');
			}
			return s.ToString();
		}

		[Fact]
		public void PostalCodesMatchTheirSpecificationsExamples()
		{
			// POSTNET 55555-1237 and check digit 2, between frame bars
			Assert.Equal("FhFhFhhFhFhhFhFhhFhFhhFhFhhhhFFhhFhFhhFFhFhhhFhhFhFF",
				Bars(Render(BarcodeType.Postnet, "555551237"), false));
			// USPS-B-3200 appendix: tracking code 01234567094987654321, routing code 01234567891
			Assert.Equal("AADTFFDFTDADTAADAATFDTDDAAADDTDTTDAFADADDDTFFFDDTTTADFAAADFTDAADA",
				Bars(Render(BarcodeType.IntelligentMail, "0123456709498765432101234567891"), true));
			// Japan Post customer barcode manual: 154-0023 with address 16-4-205
			Assert.Equal("FDFFTFTFFADFTTFTTFDADFADFATFTFFTDAFTFTFADTFTFDAFTTFTFTDATDATDADAFDF",
				Bars(Render(BarcodeType.JapanesePostnet, "15400233-16-4-205"), true));
		}

		private static string MiddleRow(Bitmap bitmap)
		{
			StringBuilder s = new StringBuilder();
			for (int x = 0; x < bitmap.Width; x++)
				s.Append(bitmap.GetPixel(x, bitmap.Height / 2).GetBrightness() < 0.5f ? '1' : '0');
			return s.ToString();
		}

		[Theory]
		[InlineData("20231107-58", "20231107-5813")]
		[InlineData("4-7091-3", "4-7091-38")]
		public void Code11AddsItsCheckCharacters(string data, string encoded)
		{
			// the bars with the check symbol on are those of the data with its checks written out
			Assert.Equal(MiddleRow(Render(BarcodeType.Code11, encoded, false)), MiddleRow(Render(BarcodeType.Code11, data)));
		}

		[Fact]
		public void Code11TextStaysUnderItsBars()
		{
			// drawn in pixels, as libgdiplus places text in pixels whatever the page unit
			TBarcode tb = new TBarcode();
			tb.type = BarcodeType.Code11;
			tb.data = "123456";
			tb.CheckSymb = tb.eSymbol = tb.printChChar = false;
			tb.barW = tb.spaceW = 3;
			tb.barH = 100;
			tb.setPoint(10, 10);
			Bitmap bitmap = new Bitmap(600, 150);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				Assert.True(Barcode.createBarcode(tb).drawBarcode(g));
			}
			// the rightmost dark column of the bars and of the text below them
			int[] right = new int[2];
			for (int x = 0; x < bitmap.Width; x++)
				for (int y = 20; y < bitmap.Height; y++)
					if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
						right[y < 80 ? 0 : 1] = x;
			// The lower part must have ink at x 20 or beyond, and none further right than the
			// upper part.
			Assert.InRange(right[1], 20, right[0]);
		}

		[Theory]
		[InlineData(BarcodeType.Fima, "110010011")]
		[InlineData(BarcodeType.Fimb, "101101101")]
		[InlineData(BarcodeType.Fimc, "110101011")]
		public void FacingIdentificationMarksDrawTheirPatterns(BarcodeType type, string pattern)
		{
			Bitmap bitmap = Render(type, "");
			// bar positions are 1/16 in apart; the symbol starts at the element's left edge
			int y = 60 + 100;
			StringBuilder s = new StringBuilder();
			for (int i = 0; i < 9; i++)
				s.Append(bitmap.GetPixel(60 + i * 300 / 16 + 4, y).GetBrightness() < 0.5f ? '1' : '0');
			Assert.Equal(pattern, s.ToString());
		}

		[Theory]
		[InlineData(BarcodeType.Postnet, "1234")]
		[InlineData(BarcodeType.Interleaved, "12a4")]
		[InlineData(BarcodeType.Code39, "abc")]
		[InlineData(BarcodeType.Code128, "\u00e9t\u00e9")]
		[InlineData(BarcodeType.UPC_E, "2123456")]
		[InlineData(BarcodeType.EAN_13, "12345")]
		[InlineData(BarcodeType.EAN_8, "12a4567")]
		[InlineData(BarcodeType.ISBN, "12345")]
		[InlineData(BarcodeType.Codabar, "A12E4B")]
		[InlineData(BarcodeType.ITF_14, "123")]
		[InlineData(BarcodeType.Code11, "12A")]
		[InlineData(BarcodeType.Code93, "\u00e9")]
		[InlineData(BarcodeType.MSI, "12-3")]
		[InlineData(BarcodeType.JapanesePostnet, "123#")]
		[InlineData(BarcodeType.IntelligentMail, "0153456709498765432")]
		[InlineData(BarcodeType.Datamatrix, "")]
		[InlineData(BarcodeType.Pharmacode, "2")]
		public void BadDataIsRefused(BarcodeType type, string data)
		{
			TBarcode tb = new TBarcode();
			tb.type = type;
			tb.data = data;
			Barcode bc = Barcode.createBarcode(tb);
			// A 1 in square, matching PageUnit Inch, gives the symbol somewhere to draw, so a
			// false result comes from the data.
			bc.BarRect = new RectangleF(0, 0, 1, 1);
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.PageUnit = GraphicsUnit.Inch;
				Assert.False(bc.drawBarcode(g));
			}
		}
	}
}
