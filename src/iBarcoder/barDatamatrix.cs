using System;
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Datamatrix;
using ZXing.Datamatrix.Encoder;

namespace iBarcoder
{
	/// <summary>
	/// ECC 200 Data Matrix, drawn square in BarRect like QRCodeBarcode (which also gives the empty
	/// rect of getBarcodeRect and the module drawing). ZXing.Net does the encoding.
	/// </summary>
	class barDatamatrix : QRCodeBarcode
	{
		public override bool drawBarcode(Graphics g)
		{
			if (string.IsNullOrEmpty(mBarcode.data))
				return false;

			// Square symbols only and no quiet zone: width and height 0 give one matrix cell per module.
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.DATA_MATRIX_SHAPE] = SymbolShapeHint.FORCE_SQUARE;
			hints[EncodeHintType.MARGIN] = 0;
			BitMatrix matrix;
			try
			{
				matrix = new DataMatrixWriter().encode(mBarcode.data, BarcodeFormat.DATA_MATRIX, 0, 0, hints);
			}
			catch (Exception)
			{
				return false;	// data the encoder refuses (too long, characters it cannot encode)
			}
			if (matrix == null || matrix.Width == 0 || matrix.Width != matrix.Height)
				return false;

			// Row-major, low bit = dark, as draw_QRcode reads it.
			int width = matrix.Width;
			byte[] modules = new byte[width * width];
			for (int i = 0; i < width; i++)
				for (int j = 0; j < width; j++)
					if (matrix[j, i])
						modules[j + i * width] = 1;

			// Module size leaves the 0.1 margin, as QRCodeBarcode does.
			float size = (float)(BarRect.Width - 0.1) / width;
			draw_QRcode(g, width, modules, size);
			return true;
		}

		protected override string getBarMark()
		{
			return "Datamatrix";
		}
	}
}
