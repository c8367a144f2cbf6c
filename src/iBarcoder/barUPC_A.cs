using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace iBarcoder{
	/// <summary>
	/// Класс работы с UPC-A штрих-кодом.
	/// </summary>
	class barUPC_A : Barcode {
		// параметры, управляющие положением цифровых значений под штрих-кодом
		const int UPCTextShift = 40;
		const int UPCTextSpace = 34;

		/// параметры, управляющие положением системного значения под штрих-кодом
		protected const int SysNumSpase = 10;

		/// параметры, управляющие положением значений под штрих-кодом побок.
		protected const int TextSpace = 41;		// общее пространство под штрих-код
		protected const int TextShift = 47;		// пространство до значений второго блека
		protected const int SupplShift = 108;		// пространство до дополнения
		const int CheckShift = 105;				// пространство для конечного символа
		// размеры для рисования цыфровых значений под штрих-кодом
		protected double mTop = 0;
		protected double mBottom = 0;

		public barUPC_A(){
			if(mfont != null){
				mBottom = mfont.Size / DrawTools.DrawArea.mscreenRes.Y;
				mTop = mfont.GetHeight() / DrawTools.DrawArea.mscreenRes.Y;
			}
		}

		/// задание шрифта для текстовой строки под штрих-кодом
		public override void setFont(Font infont){
			if(infont != null){ 
				base.setFont(infont);
				mBottom = mfont.Size / DrawTools.DrawArea.mscreenRes.Y;
				mTop = mfont.GetHeight() / DrawTools.DrawArea.mscreenRes.Y;
			}
		}

		// таблица кодов для символов
		int[,] UPC_A_odd = new int[ ,]{
		{ 2, 2, 1, 4, 1, 2, 1, 3, 2, 1 }, 
		{ 1, 1, 2, 1, 2, 1, 4, 2, 3, 2 } 
		};

		int[,] UPC_A_even = new int[ ,]{
		{ 3, 2, 2, 1, 1, 1, 1, 1, 1, 3 }, 
		{ 1, 2, 2, 1, 3, 3, 1, 1, 1, 1 } 
		};

		int[,] Supp2 = new int[ ,] {
		{ 0, 0, 1, 1 }, 
		{ 0, 1, 0, 1 } 
		};

		int[,] Supp5 = new int[ ,] {
		{ 1, 1, 0, 0, 0 }, 
		{ 1, 0, 1, 0, 0 }, 
		{ 1, 0, 0, 1, 0 }, 
		{ 1, 0, 0, 0, 1 }, 
		{ 0, 1, 1, 0, 0 }, 
		{ 0, 0, 1, 1, 0 }, 
		{ 0, 0, 0, 1, 1 }, 
		{ 0, 1, 0, 1, 0 }, 
		{ 0, 1, 0, 0, 1 }, 
		{ 0, 0, 1, 0, 1 } 
		};

		/// Расчет контрольной суммы и нанесения на канву изображения штрих-кода
		public override bool drawBarcode(Graphics g){
			int num, j;
			int summ = 0;
			int checkSum = 0;
			// проверка на непротиворечивость входящих данных
			if(verifyData()){
				// расчет контрольной суммы
				for(j = 11; j > 0; j--){
					if(j % 2 != 0)
						num = 3;
					else
						num = 1;

					// The 11 data digits are weighted 3,1,3,... from the left: odd positions (j
					// odd) get 3. Example: digits 03600029145 give sum 58, so the check digit is
					// 2.
					summ += (mBarcode.data[j - 1] - '0') * num;
				}
				// A sum that is a multiple of 10 gives 10 here, which the next line folds to 0, so
				// checkSum is always 0..9.
				checkSum = 10 - summ % 10;
				if(checkSum == 10)
					checkSum = 0;

				string bufNum = mBarcode.data;
				// включение контрольной суммы в цифровую строку
				string check = new string((char)(checkSum + '0'), 1);
				// With 13 or 16 characters the last 2 or 5 are the add-on, so the check digit goes
				// in at index 11, between the main digits and the add-on; bufNum then holds 12
				// main digits plus any add-on.
				if(bufNum.Length > 11)
					bufNum = bufNum.Insert(11, check);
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

				// отрисовка левой границы
				inPt = drawTermination(g, inPt, 2);

				// отрисовка первого блока
				int digit = bufNum[0] - '0';
				// отрисовка первого системного кода
				inPt = drawSymbol(g, inPt, digit, 0, false, false);

				// Digits 1..5 use the left-hand pattern (inEven 0); digit 0 is drawn above without
				// text so it is left for the small leading character.
				for(int i = 1; i < 6; i++){
					digit = bufNum[i] - '0';
					inPt = drawSymbol(g, inPt, digit, 0, false, mBarcode.text);
				}

				inPt.x += mBarcode.spaceW;
				// отрисовка центральной границы
				inPt = drawTermination(g, inPt, 2);
				inPt.x += mBarcode.spaceW;
				//отрисовка второго блока
				for(int i = 6; i < 11; i++){
					digit = bufNum[i] - '0';
					inPt = drawSymbol(g, inPt, digit, 2, false, mBarcode.text);
				}
				// отрисовка второго системного кода
				digit = bufNum[11] - '0';
				// The check digit is drawn without text height reduction because the readable
				// check digit is printed separately as the trailing character.
				inPt = drawSymbol(g, inPt, digit, 2, false, false);
				// отрисовка правой границы
				inPt = drawTermination(g, inPt, 2);

				// проверка необходимости отрисовки дополнения
				if(bufNum.Length > 12){
					string inSupl = bufNum.Substring(12);
					drawSupplement(g, inPt, inSupl);
				}
			}
			else{
				string inStr = "UPC-A Incorrect Data";
g.DrawString(inStr, mfont, new SolidBrush(mcolor), (float)mBarcode.pt.x, (float)mBarcode.pt.y);
			}
			// Always true, even when the error text was drawn instead of bars.
			return true;
		}

		/// <summary>
		/// проверка вводимых данных
		/// </summary>
		bool verifyData(){
			// Accepted lengths are 11 digits alone, or with a 2- or 5-digit add-on; the check
			// digit is never part of the input.
			bool bOk = (mBarcode.data.Length == 11 || mBarcode.data.Length == 13 || mBarcode.data.Length == 16);
			if(bOk){
				for(int i = 0; i < mBarcode.data.Length; i++){
					if(mBarcode.data[i] < '0' || mBarcode.data[i] > '9'){
						bOk = false;
						break;
					}
				}
			}

			return bOk;
		}

		/// <summary>
		/// Отрисовка разделительных границ
		/// </summary>
		protected MacPoint drawTermination(Graphics g, MacPoint inPt, int innum){
			SolidBrush brush = new SolidBrush(mcolor);
			for(int i = 0; i < innum; i++){
g.FillRectangle(brush, (float)inPt.x, (float)inPt.y, (float)mBarcode.barW, (float)mBarcode.barH);
				inPt.x += mBarcode.barW + mBarcode.spaceW;
			}
			// Takes back the trailing space so the returned point sits right after the last bar.
			inPt.x -= mBarcode.spaceW;
			return inPt;
		}

		/// <summary>
		/// Отрисовка цифрового символа
		/// </summary>
		protected MacPoint drawSymbol(Graphics g, MacPoint inPt, int inNum, int inEven, bool inSuppl, bool inText){
			double barWidth;
			double spaceWidth;
			double sHeight = mBarcode.barH;
			double sY = inPt.y;

			// определение цвета кисти
			SolidBrush brush = new SolidBrush(mcolor);

			if(inText){
				// учет отступа под текстом
				sHeight -= mBottom;
				// учет размеров для крепления дополнения
				if(inSuppl){
					sY += mTop;
					sHeight -= mTop;
				}
			}
			// When the font leaves no bar height the digit is skipped entirely and inPt does not
			// advance.
			if(sHeight <= 0)
				return inPt;

			// Mode 1 draws the same widths as mode 0 in reverse order, mode 2 starts with a bar,
			// mode 0 starts with a space; any other value draws nothing and leaves inPt unchanged.
			if(inEven == 1){
				for(int i = 2; i > 0; i--){
					// (spaceW + barW) / 2 is treated as one module; the table holds widths in
					// modules and the ±(spaceW − barW)/2 term makes spaces wider and bars narrower
					// by the same amount, so a space plus a bar still spans a whole number of
					// modules.
					spaceWidth = (mBarcode.spaceW + mBarcode.barW) / 2 * UPC_A_odd[i - 1, inNum] + (mBarcode.spaceW - mBarcode.barW) / 2;
					inPt.x += spaceWidth;
					barWidth = (mBarcode.spaceW + mBarcode.barW) / 2 * UPC_A_even[i - 1, inNum] - (mBarcode.spaceW - mBarcode.barW) / 2;
g.FillRectangle(brush, (float)inPt.x, (float)sY, (float)barWidth, (float)sHeight);
					inPt.x += barWidth;
				}
			}
			if(inEven == 2){
				for(int i = 0; i < 2; i++){
					barWidth = (mBarcode.spaceW + mBarcode.barW) / 2 * UPC_A_even[i, inNum] - (mBarcode.spaceW - mBarcode.barW) / 2;
g.FillRectangle(brush, (float)inPt.x, (float)sY, (float)barWidth, (float)sHeight);
					inPt.x += barWidth;
					spaceWidth = (mBarcode.spaceW + mBarcode.barW) / 2 * UPC_A_odd[i, inNum] + (mBarcode.spaceW - mBarcode.barW) / 2;
					inPt.x += spaceWidth;
				}
			}
			if(inEven == 0){
				for(int i = 0; i < 2; i++){
					spaceWidth = (mBarcode.spaceW + mBarcode.barW) / 2 * UPC_A_even[i, inNum] + (mBarcode.spaceW - mBarcode.barW) / 2;
					inPt.x += spaceWidth;
					barWidth = (mBarcode.spaceW + mBarcode.barW) / 2 * UPC_A_odd[i, inNum] - (mBarcode.spaceW - mBarcode.barW) / 2;
g.FillRectangle(brush, (float)inPt.x, (float)sY, (float)barWidth, (float)sHeight);
					inPt.x += barWidth;
				}
			}
			return inPt;
		}

		/// <summary>
		/// Отрисовка текстовой строки
		/// </summary>
		void drawText(Graphics g, string data){
			MacPoint p = new MacPoint();
			int strLen = data.Length;
			// Width of one digit cell: the 34-module text zone split over 5 digits.
			double cellW = UPCTextSpace * (mBarcode.barW + mBarcode.spaceW) / 2 / 5;
			p.x = mBarcode.pt.x + 11 * (mBarcode.barW + mBarcode.spaceW) / 2;
			if(mBarcode.sSymbol)
				p.x += SysNumSpase * (mBarcode.barW + mBarcode.spaceW) / 2;
			// Baseline sits inside the bar height so digits overlap the shortened bars: bar bottom
			// minus 1.2 font sizes plus 3/16 of a size.
			p.y = mBarcode.barH + mBottom / 16 * 3 + mBarcode.pt.y - mBottom * 1.2;

			// первый квартет
			int j = 2;
			int i = 0;
			for(; j < 7; j++){
				MacPoint sPt = p;
				sPt.x += i * cellW + (cellW - g.MeasureString(data[j - 1].ToString(), mfont).Width) / 2;
g.DrawString(data[j - 1].ToString(),  mfont, new SolidBrush(mcolor), (float)sPt.x, (float)sPt.y);
				i++;
			}

			// второй квартет
			p.x += UPCTextShift * (mBarcode.barW + mBarcode.spaceW) / 2;
			j = 7;
			i = 0;
			for(; j < 12; j++){
				MacPoint sPt = p;
				sPt.x += i * cellW + (cellW - g.MeasureString(data[j - 1].ToString(), mfont).Width) / 2;
g.DrawString(data[j - 1].ToString(),  mfont, new SolidBrush(mcolor), (float)sPt.x, (float)sPt.y);
				i++;
			}

			// дополение
			if(data.Length > 12){
				//			В случае штриход с дополнением (UPC-A), дополнительное обозначение кладется через просвет в 9 модулей после основного кода
				//			Штриход со значением дополнения 2-3 находится на расстоянии 8.6 модулей, 4-5 - на 7 модулей от основного
				cellW = 8.6 * (mBarcode.barW + mBarcode.spaceW) / 2;
				// strLen below 15 means a 2-digit add-on (14 chars with check digit), which gets
				// the narrower 7-module cell per digit.
				if(strLen < 15)
					cellW = 7 * (mBarcode.barW + mBarcode.spaceW) / 2;
				p.x = SupplShift * (mBarcode.barW + mBarcode.spaceW) / 2 + mBarcode.pt.x;
				if(mBarcode.sSymbol)
					p.x += SysNumSpase * (mBarcode.barW + mBarcode.spaceW) / 2;
				p.y = mBarcode.pt.y;
				j = 13;
				i = 0;
				for(; j <= strLen; j++){
					// положение каждой цифры с учетом ширины области рисования				
					MacPoint sPt = p;
					sPt.x += i * cellW + (cellW - g.MeasureString(data[j - 1].ToString(), mfont).Width) / 2 + 2 * (mBarcode.barW + mBarcode.spaceW) / 2;
g.DrawString(data[j - 1].ToString(),  mfont, new SolidBrush(mcolor), (float)sPt.x, (float)sPt.y);				
					i++;
				}
			}

			// начальный символ
			p.x = mBarcode.pt.x;
			// The leading and trailing characters sit slightly lower than the grouped digits and
			// use a font 80% of the size.
			p.y = mBarcode.barH + mBottom / 16 * 3 + mBarcode.pt.y - mBottom;
Font smallFont = new Font(mfont.Name, (float)(mfont.Size * 0.8));
			if(mBarcode.sSymbol){
g.DrawString(data[0].ToString(),  smallFont, new SolidBrush(mcolor), (float)p.x, (float)p.y);
			}

			// конечный символ
			if(mBarcode.eSymbol){
				// The trailing check digit is right-aligned at module 105, past the right guard.
				p.x += CheckShift * (mBarcode.barW + mBarcode.spaceW) / 2 - g.MeasureString(data[11].ToString(), smallFont).Width;
				if(mBarcode.sSymbol)
					p.x += SysNumSpase * (mBarcode.barW + mBarcode.spaceW) / 2;
g.DrawString(data[11].ToString(),  smallFont, new SolidBrush(mcolor), (float)p.x, (float)p.y);
			}
		}

		/// изменение проверяемого размера штрих-кода, причиной является необходимый размер
		public override MacRect getBarcodeRect(Graphics g){
			MacRect outRect = new MacRect();
			double moduleW = (mBarcode.barW + mBarcode.spaceW) / 2;
			double width = moduleW * 95;
			double height = mBarcode.barH;
			int strLen = mBarcode.data.Length;
			bool bOk = true;

			// учет ISBN/ISSN, значения которых имеют длину 10 симоловов
			if(mBarcode.type == BarcodeType.ISBN || mBarcode.type == BarcodeType.ISSN)
				strLen += 3;
			// ISMN data follows the 4-digit prefix "9790".
			if(mBarcode.type == BarcodeType.ISMN)
				strLen += 4;

			for(int i = 1; i <= mBarcode.data.Length; i++){
				if(mBarcode.data[i - 1] < '0' || mBarcode.data[i - 1] > '9')
					bOk = false;
			}
			if(mBarcode.type == BarcodeType.UPC_A)
				bOk = bOk && (strLen == 11 || strLen == 13 || strLen == 16);
			else
					bOk = bOk && (strLen == 12 || strLen == 14 || strLen == 17);
			if(bOk){
				// определение символов, которые имеют специальные обозначения
				if(mBarcode.text){
					height += mBottom / 2;
					if(mBarcode.sSymbol)
						width += SysNumSpase * moduleW;
					// strLen below 12 only holds for a plain UPC-A code, so the extra trailing
					// width is given only there.
					if(mBarcode.eSymbol && strLen < 12)
						width += 10 * moduleW;
				}

				// при рисовании дополения сравнивается его ширина и выбирается большая
				if(strLen > 12){
					// A 2-digit add-on needs 32 extra modules, a 5-digit one 57.
					if(strLen < 15)
						width += 32 * moduleW;
					else
						width += 57 * moduleW;
				}
			}
			else{				
				// случай неправильно введеных данных 
				GraphicsState saveState = g.Save();
				// The error text is measured in inches and the state restored afterwards, so the
				// caller's page units are untouched.
				g.PageUnit = GraphicsUnit.Inch;
				g.PageScale = 1.0f;

				string markString = getBarMark() + " Incorrect Data";
				width = g.MeasureString(markString, mfont).Width;
				g.Restore(saveState);
			}

			// The rectangle is passed height before width, with the margin added to both.
			outRect.setRect(-gBarRectMargin, -gBarRectMargin, 
				height + gBarRectMargin, width + gBarRectMargin);
			return outRect;
		}

		/// <summary> Отрисовка дополения к основному штрих-коду.
		/// inSuppl - рисуемое дополнение (только 2 или 5 символов)
		/// inPt - начальное положение дополнения
		/// </summary>
		protected MacPoint drawSupplement(Graphics g, MacPoint inPt, String inSuppl){
			inPt.x += 10 * (mBarcode.barW + mBarcode.spaceW) / 2;

			// отрисовка начального символа дополнения
			inPt = drawSupplementStart(g, inPt);

			if(inSuppl.Length == 2){
				// The add-on value modulo 4 picks the pattern row pair. Example: "34" gives 34 % 4
				// = 2, so the first digit uses mode 0 and the second mode 1.
				int checkSum = (inSuppl[0] - '0') * 10 + (inSuppl[1] - '0');
				for(int i = 1; i < 3; i++){
					inPt = drawSymbol(g, inPt, inSuppl[i - 1] - '0', Supp2[i - 1, checkSum % 4], true, mBarcode.text);
					inPt.x += mBarcode.spaceW;
					// отрисовка разделительных линий дополнения
					if(i < 2){
						double symY;
						double symH;
						if(mBarcode.text){
							symY = inPt.y + mTop;
							symH = inPt.y + (mBarcode.barH - mBottom);
						}
						else{
							symY = inPt.y;
							symH = inPt.y + mBarcode.barH;
						}
						if(symY <= symH)
							g.FillRectangle(new SolidBrush(mcolor), (float)inPt.x, (float)symY, (float)mBarcode.barW, (float)(symH - symY));
						inPt.x += mBarcode.barW;
					}
				}
			}
			else{
				int num;
				int summ = 0;
				for(int i = 0; i < 5; i++){
					// Add-on digits are weighted 3,9,3,9,3; the sum modulo 10 selects the Supp5
					// row. Example: 5,1,2,3,4 gives 15+9+6+27+12=69, row 9.
					if(i % 2 > 0)
						num = 9;
					else
						num = 3;
					int checkSum = (inSuppl[i] - '0') * num;
					summ += checkSum;
				}
				summ %= 10;
				for(int i = 1; i < 5; i++){
					inPt = drawSymbol(g, inPt, inSuppl[i - 1] - '0', Supp5[summ, i - 1], true, mBarcode.text);
					inPt.x += mBarcode.spaceW;
					// отрисовка разделительных линий дополнения
					double symY;
					double symH;
					if(mBarcode.text){
						symY = inPt.y + mTop;
						symH = inPt.y + (mBarcode.barH - mBottom);
					}
					else{
						symY = inPt.y;
						symH = inPt.y + mBarcode.barH;
					}
					if(symY <= symH)
						g.FillRectangle(new SolidBrush(mcolor), (float)inPt.x, (float)symY, (float)mBarcode.barW, (float)(symH - symY));
					inPt.x += mBarcode.barW;
				}

				// The fifth digit is drawn after the loop so no separator follows it.
				inPt = drawSymbol(g, inPt, inSuppl[4] - '0', Supp5[summ, 4], true, mBarcode.text);
			}
			return inPt;
		}

		private MacPoint drawSupplementStart(Graphics g, MacPoint inPt){
			double symY;
			double symH;
			if(mBarcode.text){
				symY = inPt.y + mTop;
				symH = inPt.y + (mBarcode.barH - mBottom);
			}
			else{
				symY = inPt.y;
				symH = inPt.y + mBarcode.barH;
			}
			// первая вертикальная линия
			if(symY <= symH)
				g.FillRectangle(new SolidBrush(mcolor), (float)inPt.x, (float)symY, (float)mBarcode.barW, (float)(symH - symY));
			// The second start line is drawn a full bar plus space wide.
			inPt.x += mBarcode.barW + mBarcode.spaceW;
			// вторая вертикальная линия
			if(symY <= symH)
				g.FillRectangle(new SolidBrush(mcolor), (float)inPt.x, (float)symY, (float)(mBarcode.barW + mBarcode.spaceW), (float)(symH - symY));
			inPt.x += mBarcode.barW + mBarcode.spaceW;
			return inPt;
		}

		protected override string getBarMark(){
			return "UPC-A";
		}
		
	}
}
