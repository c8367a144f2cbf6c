using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// Codabar: 0-9 - $ : / . + between start and stop characters A-D.
	/// Data that begins and ends with A-D gives its own start and stop; other data is framed by A and A.
	/// </summary>
	class barCodabar : Barcode
	{
		const string CODABAR_CHARS = "0123456789-$:/.+ABCD";

		/// <summary>
		/// Seven elements per character, bar first, bar and space alternating; bit 6 is the first
		/// element, a set bit is a wide element.
		/// </summary>
		private Int32[] codes =
		{
			0x03, 0x06, 0x09, 0x60, 0x12, 0x42, 0x21, 0x24, 0x30, 0x48,	// 0-9
			0x0C, 0x18, 0x45, 0x51, 0x54, 0x15,							// - $ : / . +
			0x1A, 0x29, 0x0B, 0x0E										// A B C D
		};

		public override bool drawBarcode(Graphics g)
		{
			string data = prepareData();
			if(data == null)
				return false;

			MacPoint pt = mBarcode.pt;
			double barH = mBarcode.barH;
			if(mBarcode.text){
				barH -= (float)mfont.GetHeight(g);
				drawText(g, data);
			}
			// Crisp edges: readers compare each element with its neighbours, and anti-aliased
			// edges blur the narrow ones.
			System.Drawing.Drawing2D.SmoothingMode smoothing = g.SmoothingMode;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			for(int i = 0; i < data.Length; i++){
				pt = drawSymbol(g, pt, data[i], barH);
				// intercharacter gap: one narrow space
				pt.x += mBarcode.spaceW;
			}
			g.SmoothingMode = smoothing;
			return true;
		}

		/// <summary>
		/// Start, data, the mod-16 check character when CheckSymb is set, stop; null on bad data.
		/// </summary>
		private string prepareData()
		{
			string data = mBarcode.data;
			char start = 'A', stop = 'A';
			if(data.Length >= 2 && isStartStop(data[0]) && isStartStop(data[data.Length - 1])){
				start = data[0];
				stop = data[data.Length - 1];
				data = data.Substring(1, data.Length - 2);
			}
			if(data.Length == 0)
				return null;
			// between start and stop only the 16 data characters
			for(int i = 0; i < data.Length; i++){
				int v = CODABAR_CHARS.IndexOf(data[i]);
				if(v < 0 || v > 15)
					return null;
			}
			data = start + data;
			if(mBarcode.CheckSymb){
				// the check value makes the sum of all values, start and stop included, a multiple of 16
				int sum = CODABAR_CHARS.IndexOf(stop);
				for(int i = 0; i < data.Length; i++)
					sum += CODABAR_CHARS.IndexOf(data[i]);
				data += CODABAR_CHARS[(16 - sum % 16) % 16];
			}
			return data + stop;
		}

		private bool isStartStop(char ch)
		{
			return ch >= 'A' && ch <= 'D';
		}

		/// <summary>
		/// Draws one character: narrow = 1 module, wide = 3 modules, bars widened and spaces narrowed by the bar width adjust.
		/// </summary>
		private MacPoint drawSymbol(Graphics g, MacPoint spt, char ch, double barH)
		{
			double N = (mBarcode.barW + mBarcode.spaceW) / 2;
			double W = (mBarcode.barW - mBarcode.spaceW) / 2;
			int code = codes[CODABAR_CHARS.IndexOf(ch)];
			for(int i = 0; i < 7; i++){
				int w = ((code >> (6 - i)) & 1) != 0 ? 3 : 1;
				if(i % 2 == 0){
					g.FillRectangle(new SolidBrush(mcolor), (float)spt.x, (float)spt.y, (float)(w * N + W), (float)barH);
					spt.x += w * N + W;
				}
				else
					spt.x += w * N - W;
			}
			return spt;
		}

		/// <summary>
		/// Width of one character; its four bars and three spaces leave one bar width adjust.
		/// </summary>
		private double symbolWidth(char ch)
		{
			int code = codes[CODABAR_CHARS.IndexOf(ch)];
			int modules = 0;
			for(int i = 0; i < 7; i++)
				modules += ((code >> i) & 1) != 0 ? 3 : 1;
			return modules * (mBarcode.barW + mBarcode.spaceW) / 2 + (mBarcode.barW - mBarcode.spaceW) / 2;
		}

		private double calcBarcodeWidth(string data)
		{
			double width = 0;
			for(int i = 0; i < data.Length; i++)
				width += symbolWidth(data[i]);
			return width + (data.Length - 1) * mBarcode.spaceW;
		}

		/// <summary>
		/// Each character centred under its own symbol; start and stop only with code39se,
		/// the check character only with printChChar.
		/// </summary>
		private void drawText(Graphics g, string data)
		{
			MacPoint pt = mBarcode.pt;
			pt.y = mBarcode.pt.y + mBarcode.barH - (float)mfont.GetHeight(g);
			for(int i = 0; i < data.Length; i++){
				double w = symbolWidth(data[i]);
				bool show = true;
				if(i == 0 || i == data.Length - 1)
					show = mBarcode.code39se;
				else if(mBarcode.CheckSymb && i == data.Length - 2)
					show = mBarcode.printChChar;
				if(show){
					string s = data[i].ToString();
					g.DrawString(s, mfont, new SolidBrush(mcolor),
						(float)(pt.x + (w - g.MeasureString(s, mfont).Width) / 2), (float)pt.y);
				}
				pt.x += w + mBarcode.spaceW;
			}
		}

		public override MacRect getBarcodeRect(Graphics g)
		{
			string data = prepareData();
			return symbolRect(g, data != null ? calcBarcodeWidth(data) : -1, mBarcode.barH);
		}

		protected override string getBarMark()
		{
			return "Codabar";
		}
	}
}
