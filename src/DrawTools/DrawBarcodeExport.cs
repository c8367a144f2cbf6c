using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using iBarcoder;

namespace DrawTools
{
	public partial class DrawBarcode
	{
		/// <summary>
		/// Writes one image file of the barcode at the export resolution. With a sequence, index
		/// (from 1) picks the code and goes into the file name; index 0 exports the data as it is.
		/// </summary>
		public void exportBarcode(String name, String format, int index)
		{
			string oldData = mBarcode.data;
			MacPoint oldPoint = mBarcode.pt;
			if (index > 0)
			{
				mBarcode.data = mSequence.getNextCode(index - 1);
				name = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(name)),
					Path.GetFileNameWithoutExtension(name) + "_" + index + Path.GetExtension(name));
			}
			try
			{
				Barcode bc = Barcode.createBarcode(mBarcode);
				bc.setColor(TextColor);
				bc.setFont(TextFont);
				using (Bitmap probe = new Bitmap(1, 1))
				using (Graphics pg = Graphics.FromImage(probe))
				{
					MacRect r = bc.getBarcodeRect(pg);
					// A barcode with no size of its own (QR Code, Data Matrix) takes the element's.
					double width = r.width, height = r.height;
					if (!(width > 0 && height > 0))
					{
						width = height = GetRect.Width / DrawArea.mscreenRes.X;
						bc.BarRect = new RectangleF(0, 0, (float)width, (float)height);
					}
					int dpi = mExportResolution;
					using (Bitmap bitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(width * dpi)), Math.Max(1, (int)Math.Ceiling(height * dpi))))
					{
						bitmap.SetResolution(dpi, dpi);
						using (Graphics g = Graphics.FromImage(bitmap))
						{
							g.Clear(Color.White);
							g.PageUnit = GraphicsUnit.Inch;
							mBarcode.setPoint(Barcode.gBarRectMargin, Barcode.gBarRectMargin);
							bc.print(g);
						}
						bitmap.Save(name, ImageFormatOf(format));
					}
				}
			}
			finally
			{
				mBarcode.data = oldData;
				mBarcode.pt = oldPoint;
			}
		}

		private static ImageFormat ImageFormatOf(string format)
		{
			switch (format.ToLowerInvariant())
			{
				case "bmp": return ImageFormat.Bmp;
				case "jpeg": case "jpg": return ImageFormat.Jpeg;
				case "gif": return ImageFormat.Gif;
				case "tiff": case "tif": return ImageFormat.Tiff;
				default: return ImageFormat.Png;
			}
		}
	}
}
