using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// UPC-E: number system 0 or 1 and six digits, with an optional 2- or 5-digit add-on.
	/// The check digit is computed from the expanded UPC-A and is encoded in the parity of the six digits.
	/// </summary>
	class barUPC_E : barUPC_A
	{
		const int UPCEWidth = 51;			// modules: guard 3, six digits 42, end guard 6
		const int UPCECheckShift = 61;		// the check digit is right-aligned 10 modules after the code
		const int UPCESupplShift = 64;		// add-on digits start here (as barUPC_A's 108 for 95 modules)

		// Parity of the six digits for number system 0, by check digit: 1 = even (set B), 0 = odd (set A).
		// Number system 1 uses the opposite parity.
		int[,] Parity = new int[,] {
			{ 1, 1, 1, 0, 0, 0 },
			{ 1, 1, 0, 1, 0, 0 },
			{ 1, 1, 0, 0, 1, 0 },
			{ 1, 1, 0, 0, 0, 1 },
			{ 1, 0, 1, 1, 0, 0 },
			{ 1, 0, 0, 1, 1, 0 },
			{ 1, 0, 0, 0, 1, 1 },
			{ 1, 0, 1, 0, 1, 0 },
			{ 1, 0, 1, 0, 0, 1 },
			{ 1, 0, 0, 1, 0, 1 }
		};

		public override bool drawBarcode(Graphics g)
		{
			if(!verifyData())
				return false;

			// number system, six digits, check digit, then the add-on if any
			string code = mBarcode.data.Insert(7, getCheckDigit().ToString());
			int check = code[7] - '0';
			int ns = code[0] - '0';

			MacPoint pt = mBarcode.pt;
			if(mBarcode.text){
				drawText(g, code);
				if(mBarcode.sSymbol)
					pt.x += SysNumSpase * (mBarcode.barW + mBarcode.spaceW) / 2;
			}

			// start guard 101
			pt = drawTermination(g, pt, 2);
			// drawSymbol mode 1 draws set B (even parity), mode 0 set A (odd parity)
			for(int i = 0; i < 6; i++)
				pt = drawSymbol(g, pt, code[i + 1] - '0', Parity[check, i] ^ ns, false, mBarcode.text);
			// end guard 010101
			pt.x += mBarcode.spaceW;
			pt = drawTermination(g, pt, 3);

			if(code.Length > 8)
				drawSupplement(g, pt, code.Substring(8));
			return true;
		}

		/// <summary>
		/// 7 digits (number system 0 or 1 and six digits), or 9 or 12 with a 2- or 5-digit add-on.
		/// </summary>
		bool verifyData()
		{
			string data = mBarcode.data;
			if(data.Length != 7 && data.Length != 9 && data.Length != 12)
				return false;
			for(int i = 0; i < data.Length; i++)
				if(data[i] < '0' || data[i] > '9')
					return false;
			return data[0] == '0' || data[0] == '1';
		}

		/// <summary>
		/// Expands the code to UPC-A by the zero suppression rules and returns the UPC-A check digit.
		/// Example: 0425261 expands to 04210000526, check digit 4.
		/// </summary>
		int getCheckDigit()
		{
			string d = mBarcode.data.Substring(1, 6);
			string upca;
			switch(d[5]){
				case '0':
				case '1':
				case '2':	upca = d.Substring(0, 2) + d[5] + "0000" + d.Substring(2, 3);	break;
				case '3':	upca = d.Substring(0, 3) + "00000" + d.Substring(3, 2);			break;
				case '4':	upca = d.Substring(0, 4) + "00000" + d[4];						break;
				default:	upca = d.Substring(0, 5) + "0000" + d[5];						break;
			}
			upca = mBarcode.data[0] + upca;

			// weights 3,1,3,... from the left over the 11 digits
			int sum = 0;
			for(int i = 0; i < 11; i++)
				sum += (upca[i] - '0') * (i % 2 == 0 ? 3 : 1);
			return (10 - sum % 10) % 10;
		}

		/// <summary>
		/// The six digits under the bars, the number system left and the check digit right in a smaller font,
		/// the add-on digits above the add-on, as barUPC_A places them.
		/// </summary>
		void drawText(Graphics g, string data)
		{
			double m = (mBarcode.barW + mBarcode.spaceW) / 2;
			double left = mBarcode.pt.x;
			if(mBarcode.sSymbol)
				left += SysNumSpase * m;
			SolidBrush brush = new SolidBrush(mcolor);

			// six digits, each centred in its 7-module symbol after the 3-module guard
			double y = mBarcode.barH + mBottom / 16 * 3 + mBarcode.pt.y - mBottom * 1.2;
			for(int i = 0; i < 6; i++){
				string s = data[i + 1].ToString();
				double x = left + (3 + 7 * i) * m + (7 * m - g.MeasureString(s, mfont).Width) / 2;
				g.DrawString(s, mfont, brush, (float)x, (float)y);
			}

			// add-on digits on top
			if(data.Length > 8){
				double cell = (data.Length < 11) ? 7 * m : 8.6 * m;
				for(int i = 8; i < data.Length; i++){
					string s = data[i].ToString();
					double x = left + UPCESupplShift * m + (i - 8) * cell + (cell - g.MeasureString(s, mfont).Width) / 2 + 2 * m;
					g.DrawString(s, mfont, brush, (float)x, (float)mBarcode.pt.y);
				}
			}

			Font small = new Font(mfont.Name, (float)(mfont.Size * 0.8));
			y = mBarcode.barH + mBottom / 16 * 3 + mBarcode.pt.y - mBottom;
			if(mBarcode.sSymbol)
				g.DrawString(data[0].ToString(), small, brush, (float)mBarcode.pt.x, (float)y);
			if(mBarcode.eSymbol){
				double x = left + UPCECheckShift * m - g.MeasureString(data[7].ToString(), small).Width;
				g.DrawString(data[7].ToString(), small, brush, (float)x, (float)y);
			}
		}

		public override MacRect getBarcodeRect(Graphics g)
		{
			double m = (mBarcode.barW + mBarcode.spaceW) / 2;
			double width = UPCEWidth * m;
			double height = mBarcode.barH;
			int len = mBarcode.data.Length;

			if(verifyData()){
				if(mBarcode.text){
					height += mBottom / 2;
					if(mBarcode.sSymbol)
						width += SysNumSpase * m;
					// with an add-on the check digit sits in the gap before it
					if(mBarcode.eSymbol && len == 7)
						width += SysNumSpase * m;
				}
				// a 2-digit add-on needs 32 more modules, a 5-digit one 57
				if(len == 9)
					width += 32 * m;
				else if(len == 12)
					width += 57 * m;
			}else
				width = -1;
			return symbolRect(g, width, height);
		}

		protected override string getBarMark()
		{
			return "UPC-E";
		}
	}
}
