using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// MSI Plessey: digits, with an optional mod-10 check digit.
	/// Every digit is 4 bits, most significant first; a bit is 3 modules: 0 = 1-module bar and 2-module space,
	/// 1 = 2-module bar and 1-module space. Start is a 1 bit, stop is bar 1, space 2, bar 1.
	/// </summary>
	class barMSI : Barcode
	{
		const int MSI_DIGIT_MODULES = 12;
		const int MSI_START_MODULES = 3;
		const int MSI_STOP_MODULES = 4;

		public override bool drawBarcode(Graphics g)
		{
			if(!veryfyData())
				return false;

			string data = prepareData();
			MacPoint pt = mBarcode.pt;
			double barH = mBarcode.barH;
			if(mBarcode.text){
				barH -= (float)mfont.GetHeight(g);
				drawText(g, data);
			}

			// start
			pt = drawBit(g, pt, 1, barH);
			for(int i = 0; i < data.Length; i++){
				int d = data[i] - '0';
				for(int b = 3; b >= 0; b--)
					pt = drawBit(g, pt, (d >> b) & 1, barH);
			}
			// stop
			pt = drawElement(g, pt, 1, true, barH);
			pt = drawElement(g, pt, 2, false, barH);
			drawElement(g, pt, 1, true, barH);
			return true;
		}

		private bool veryfyData()
		{
			string data = mBarcode.data;
			if(data.Length == 0)
				return false;
			for(int i = 0; i < data.Length; i++)
				if(data[i] < '0' || data[i] > '9')
					return false;
			return true;
		}

		/// <summary>
		/// The data and, with CheckSymb, the mod-10 check digit: from the right, every other digit
		/// (the rightmost first) is doubled and the digits of the results summed, as Luhn does.
		/// Example: 1234567 gives check digit 4.
		/// </summary>
		private string prepareData()
		{
			string data = mBarcode.data;
			if(mBarcode.CheckSymb){
				int sum = 0;
				for(int i = 0; i < data.Length; i++){
					int d = data[data.Length - 1 - i] - '0';
					if(i % 2 == 0){
						d *= 2;
						if(d > 9)
							d -= 9;
					}
					sum += d;
				}
				data += (char)('0' + (10 - sum % 10) % 10);
			}
			return data;
		}

		private MacPoint drawBit(Graphics g, MacPoint pt, int bit, double barH)
		{
			pt = drawElement(g, pt, bit == 1 ? 2 : 1, true, barH);
			return drawElement(g, pt, bit == 1 ? 1 : 2, false, barH);
		}

		/// <summary>
		/// A bar or space k modules wide, adjusted by the bar width adjust.
		/// </summary>
		private MacPoint drawElement(Graphics g, MacPoint pt, int k, bool bar, double barH)
		{
			double N = (mBarcode.barW + mBarcode.spaceW) / 2;
			double W = (mBarcode.barW - mBarcode.spaceW) / 2;
			if(bar){
				g.FillRectangle(new SolidBrush(mcolor), (float)pt.x, (float)pt.y, (float)(k * N + W), (float)barH);
				pt.x += k * N + W;
			}
			else
				pt.x += k * N - W;
			return pt;
		}

		/// <summary>
		/// Each digit centred under its 12 modules; the check digit only with printChChar.
		/// </summary>
		private void drawText(Graphics g, string data)
		{
			double N = (mBarcode.barW + mBarcode.spaceW) / 2;
			double cell = MSI_DIGIT_MODULES * N;
			MacPoint pt = mBarcode.pt;
			pt.x += MSI_START_MODULES * N;
			pt.y = mBarcode.pt.y + mBarcode.barH - (float)mfont.GetHeight(g);
			int count = (mBarcode.CheckSymb && !mBarcode.printChChar) ? data.Length - 1 : data.Length;
			for(int i = 0; i < count; i++){
				string s = data[i].ToString();
				g.DrawString(s, mfont, new SolidBrush(mcolor),
					(float)(pt.x + (cell - g.MeasureString(s, mfont).Width) / 2), (float)pt.y);
				pt.x += cell;
			}
		}

		public override MacRect getBarcodeRect(Graphics g)
		{
			double width = -1;
			if(veryfyData()){
				// the stop's two bars and one space leave one bar width adjust
				int modules = MSI_START_MODULES + MSI_DIGIT_MODULES * prepareData().Length + MSI_STOP_MODULES;
				width = modules * (mBarcode.barW + mBarcode.spaceW) / 2 + (mBarcode.barW - mBarcode.spaceW) / 2;
			}
			return symbolRect(g, width, mBarcode.barH);
		}

		protected override string getBarMark()
		{
			return "MSI";
		}
	}
}
