using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace iBarcoder{
	/// <summary>
	/// штрих-код EAN - 13
	/// </summary>
	class barEAN_13 : barUPC_A {

		/// <summary>
		/// основной процесс рисования штрих-кода EAN - 13
		/// </summary>
		public override bool drawBarcode(Graphics g){
			int checkSum = 0;
			int checkSum1 = 0;

			// проверка на непротиворечивость входящих данных
			bool bOk = true;
			if(mBarcode.data.Length != 12 && mBarcode.data.Length != 14 && mBarcode.data.Length != 17)
				bOk = false;
			for(int i = 0; i < mBarcode.data.Length; i++){
				if(mBarcode.data[i] < '0' || mBarcode.data[i] > '9')
					bOk = false;
			}
			if(bOk){
				int num;
				// расчет первой контрольной суммы
				for(int i = 12; i > 0; i--){
					// The first 12 digits are weighted 1,3,1,... from the left: even positions get
					// 3. Example: 400638133393 sums to 89, check digit 1.
					if(i % 2 != 0) num = 1; else num = 3;						
					checkSum += (mBarcode.data[i - 1] - '0') * num;
				}
				checkSum1 = 10 - checkSum % 10;
				if(checkSum1 == 10)
					checkSum1 = 0;

				string bufNum = mBarcode.data;
				// включение контрольной суммы в цифровую строку
				string check = new string((char)(checkSum1 + '0'), 1);
				// With an add-on (14 or 17 chars) the check digit is inserted at index 12 so the
				// add-on stays at the end.
				if(bufNum.Length > 13)
					bufNum = bufNum.Insert(12, check);
				else
					bufNum += check;

				// расчет начала отрисовки
				MacPoint inPt = mBarcode.pt;

				// отрисовка цифровых значений под штрих-кодом
				if(mBarcode.text){
					drawText(g, bufNum);
					// смещение по-горизонтали перед отрисовкой с системными символами
					if(mBarcode.sSymbol)
						inPt.x += SysNumSpase * (mBarcode.barW + mBarcode.spaceW) / 2;
				}

				// отрисовка границы слева
				inPt = drawTermination(g, inPt, 2);

				// отрисовка первого блока
				for(int i = 2; i < 8; i++){
					int digit = bufNum[i - 1] - '0';
					// The first digit has no bars of its own; it selects from CheckSmb which of
					// digits 2..7 use mode 0 or mode 1.
					inPt = drawSymbol(g, inPt, digit, CheckSmb[bufNum[0] - '0', i - 2], false, mBarcode.text);
				}

				inPt.x += mBarcode.spaceW;
				// отрисовка центральной границы
				inPt = drawTermination(g, inPt, 2);
				inPt.x += mBarcode.spaceW;
				// отрисовка второго блока и последнего кода
				for(int i = 8; i <= 13; i++){
					int digit = bufNum[i - 1] - '0';
					inPt = drawSymbol(g, inPt, digit, 2, false, mBarcode.text);
				}
				// отрисовка границы справа
				inPt = drawTermination(g, inPt, 2);

				// проверка необходимости отрисовки дополнения
				if(bufNum.Length > 13){
					string inSupl = bufNum.Substring(13);
					drawSupplement(g, inPt, inSupl);
				}
			}
			// Unlike the base class, false is returned for bad data and no error text is drawn.
			return bOk;
		}

		/// <summary>
		/// отрисовка цифровой строки
		/// </summary>
		void drawText(Graphics g, string data){
			MacPoint p = new MacPoint();
			int strLen = data.Length;
			// One digit cell: 41 modules split over 6 digits.
			double cellW = TextSpace * (mBarcode.barW + mBarcode.spaceW) / 2 / 6;
			p.x = mBarcode.pt.x + 4 * (mBarcode.barW + mBarcode.spaceW) / 2;
			if(mBarcode.sSymbol)
				p.x += SysNumSpase * (mBarcode.barW + mBarcode.spaceW) / 2;
			p.y = mBarcode.barH + mBottom / 16 * 3 + mBarcode.pt.y - mBottom * 1.2;

			// первый квартет
			int j = 2;
			int i = 0;
			for(; j < 8; j++){
				MacPoint sPt = p;
				sPt.x += i * cellW + (cellW - g.MeasureString(data[j - 1].ToString(), mfont).Width) / 2;
g.DrawString(data[j - 1].ToString(),  mfont, new SolidBrush(mcolor), (float)sPt.x, (float)sPt.y);
				i++;
			}

			// второй квартет
			p.x += TextShift * (mBarcode.barW + mBarcode.spaceW) / 2;
			j = 8;
			i = 0;
			for(; j <= 13; j++){
				MacPoint sPt = p;
				sPt.x += i * cellW + (cellW - g.MeasureString(data[j - 1].ToString(), mfont).Width) / 2;
g.DrawString(data[j - 1].ToString(),  mfont, new SolidBrush(mcolor), (float)sPt.x, (float)sPt.y);
				i++;
			}

			// начальный символ
			if(mBarcode.sSymbol){
				p.x = mBarcode.pt.x + 1 * mBarcode.barW;
				g.DrawString(data[0].ToString(),  mfont, new SolidBrush(mcolor), (float)p.x, (float)p.y);
			}

			// дополение
			if(data.Length > 13){
				//			В случае штриход с дополнением, дополнительное обозначение кладется через просвет в 9 модулей после основного кода
				//			Штриход со значением дополнения 2-3 находится на расстоянии 8.6 модулей, 4-5 - на 7 модулей от основного
				cellW = 8.6 * (mBarcode.barW + mBarcode.spaceW) / 2;
				if(strLen < 16)
					cellW = 7 * (mBarcode.barW + mBarcode.spaceW) / 2;
				p.x = SupplShift * (mBarcode.barW + mBarcode.spaceW) / 2 + mBarcode.pt.x;
				if(mBarcode.sSymbol)
					p.x += SysNumSpase * (mBarcode.barW + mBarcode.spaceW) / 2;
				p.y = mBarcode.pt.y;
				j = 14;
				i = 0;
				for(; j <= strLen; j++){
					// положение каждой цифры с учетом ширины области рисования				
					MacPoint sPt = p;
					// One full module is added so add-on digits line up with the bars after the
					// start lines.
					sPt.x += i * cellW + (cellW - g.MeasureString(data[j - 1].ToString(), mfont).Width) / 2 + (mBarcode.barW + mBarcode.spaceW);
g.DrawString(data[j - 1].ToString(),  mfont, new SolidBrush(mcolor), (float)sPt.x, (float)sPt.y);				
					i++;
				}
			}
		}

		/// название штрих-кода
		protected override String getBarMark(){
			return "EAN-13";
		}

		/// <summary>
		/// необходимые символы при сумме (для EAN-13)
		/// </summary>
		int[,] CheckSmb = new int[ ,] {
		{ 0, 0, 0, 0, 0, 0 }, 
		{ 0, 0, 1, 0, 1, 1 }, 
		{ 0, 0, 1, 1, 0, 1 }, 
		{ 0, 0, 1, 1, 1, 0 }, 
		{ 0, 1, 0, 0, 1, 1 }, 
		{ 0, 1, 1, 0, 0, 1 }, 
		{ 0, 1, 1, 1, 0, 0 }, 
		{ 0, 1, 0, 1, 0, 1 }, 
		{ 0, 1, 0, 1, 1, 0 }, 
		{ 0, 1, 1, 0, 1, 0 }
		};

	}

	/// <summary>
	///  новая штриход ISBN
	/// </summary>
	class barISBN_ISSN : barEAN_13 {

		/// <summary>
		/// отрисовка ISBN и ISSN
		/// </summary>
		public override bool drawBarcode(Graphics g){
			bool bOk = false;
			string[] attachs = new string[]{ "977", "978", "979", "9790" };

			// формирование стартового обозначения штрих-кода
			string inString = "";
				if(mBarcode.type == BarcodeType.ISMN)
					inString = "ISMN  979-";
				else if(mBarcode.type == BarcodeType.ISSN)
					inString = "ISSN  977-";
				else{
					inString = "ISBN  ";
					// attachment is offset by 1 when indexing attachs, so prefix values map to
					// entries 1..3.
					inString += attachs[(int)mBarcode.attachment + 1];
					inString += "-";
				}
			inString += calcCheck();

			// обеспечение необходимого размера штрих-кода
			MacRect inRect = getBarcodeRect(g);
			double fontSize = mfont.Size;
			double width = g.MeasureString(inString, mfont).Width;
			// The font is shrunk one point at a time until the heading fits the barcode width;
			// it stops at 1, and then no heading is drawn.
			while(width > inRect.right - inRect.left && fontSize > 1){
				fontSize --;
				Font stFont = new Font(mfont.Name, (float)fontSize);
				width = g.MeasureString(inString, stFont).Width;
			}

			MacPoint pt = mBarcode.pt;
			// временная пременная для внесения изменений в штрих-код
			TBarcode inBarcode = new TBarcode(mBarcode), barcode = new TBarcode(mBarcode);
			// введение системных символов
			if(mBarcode.type == BarcodeType.ISMN)
				inBarcode.data = attachs[3] + inBarcode.data;
			else if(mBarcode.type == BarcodeType.ISSN)
				inBarcode.data = attachs[0] + inBarcode.data;
			else
				inBarcode.data = attachs[(int)(inBarcode.attachment) + 1] + inBarcode.data;

			// учет отступа под символами
			if(fontSize > 1){
				Font tFont = new Font(mfont.Name, (float)fontSize);
				// учет шрифта и укорачивание штрих-кода на размер текстовой строки
				pt.x += gBarRectMargin;
				// The bars are moved down and shortened by one line of the heading font to make
				// room above.
				inBarcode.pt.y += tFont.GetHeight(g);
				inBarcode.barH -= tFont.GetHeight(g);
				pt.y = inBarcode.pt.y - tFont.GetHeight(g);
			}

			// штрих-код показывается без дополнительного обозначения
			mBarcode = inBarcode;
			bOk = base.drawBarcode(g);
			// возврат к первоначальному виду штрих-кода
			mBarcode = barcode;
			// Bad data draws no heading; its prefixed data may be too short for the check below.
			if(!bOk)
				return bOk;

			// рисование стартового обозначения для штрих-кода
			int checkSum = 0;
			int num;
			// The EAN check digit is recomputed from the prefixed data to replace the last
			// character of the heading.
			for(int j = 12; j > 0; j--){
				if(j % 2 > 0) num = 1; else num = 3;						
				checkSum += (inBarcode.data[j - 1] - '0') * num;
			}
			int checkSum1 = 10 - checkSum % 10;
			if(checkSum1 == 10)
				checkSum1 = 0;
			// Drops the last character of the calcCheck result, whether it is a digit or 'X'.
			inString =  inString.Substring(0, inString.Length - 1); // отрезание 'X'
			inString = string.Concat(inString, (char)(checkSum1 + '0'));// контрольная сумма
			if(bOk && fontSize > 1){
				Font tFont = new Font(mfont.Name, (float)fontSize);
				pt.x += (inRect.right - inRect.left - g.MeasureString(inString, tFont).Width) / 2;
g.DrawString(inString, tFont, new SolidBrush(mcolor), (float)pt.x, (float)pt.y);
			}
			return bOk;
		}

		int[,] kdel = new int[,] {
		{ 1, 8, 9 }, 
		{ 1, 7, 9 }, 
		{ 1, 6, 9 }, 
		{ 1, 5, 9 }, 
		{ 1, 4, 9 }, 
		{ 1, 3, 9 }, 
		{ 2, 8, 9 }, 
		{ 2, 7, 9 }, 
		{ 2, 6, 9 }, 
		{ 2, 5, 9 }, 
		{ 2, 4, 9 }, 
		{ 3, 8, 9 }, 
		{ 3, 7, 9 }, 
		{ 3, 6, 9 }, 
		{ 3, 5, 9 }
		};

		public barISBN_ISSN(){
			mBarcode.attachment = eprefix.prefix978;
		}

		/// <summary> расчет контрольного числа - числа стартового обозначения 'X'
		/// </summary>
		string calcCheck(){
			char check = 'X';
			int summ = 0;
			// ISMN uses 8 data digits shown after a leading "0", the others 9; shorter data gives
			// an empty string.
			int total = mBarcode.type == BarcodeType.ISMN ? 8 : 9; // количество основных цифр для расчета
			if(mBarcode.data.Length < total)
				return "";
			string outString = mBarcode.type == BarcodeType.ISMN ? "0" + mBarcode.data.Substring(0, total) : mBarcode.data.Substring(0, total);
			// Digits are weighted by position 1..total and summed modulo 11; a remainder of 10 keeps
			// 'X'. The row of kdel chosen by isbnFormat gives the positions after which a hyphen
			// is inserted, shifted by the hyphens already added.
			for(int i = 1, j = 0; i <= total; i++){
				// расчет контрольного числа
				summ += (mBarcode.data[i - 1]  - '0') * i;
				// если требуется - вставка '-' в необходимые места
				if(i == kdel[(int)mBarcode.isbnFormat, j]){
				outString = outString.Insert(i + j, new string('-', 1));
				// j stops at 2, the last column of kdel.
				if(j < 2)
						j++;
				}
			}
			summ %= 11;
			if(0 <= summ && summ < 10)
				check = (char)(summ + '0');
			outString = string.Concat(outString, check);

			return outString;
		}

		protected override string getBarMark(){
			string barMark = "ISBN";
			if(mBarcode.type == BarcodeType.ISSN)
				barMark = "ISSN";
			else if(mBarcode.type == BarcodeType.ISMN)
				barMark = "ISMN";
			return barMark;
		}
	}
}
