using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace iBarcoder
{
	/// <summary>
	/// Summary description for BarCode11.
	/// </summary>
	class barCode11 : Barcode
	{
		const Int32 CODE_11_BARS_SPACES_NUMBER  =  6;   
		const Int32 CODE_11_START_CODE         = 136;  
		const Int32 CODE_11_STOP_CODE          = 138;
		const Int32 CODE_11_CHECK_MODULUS      =  11;  
		public override bool drawBarcode( Graphics g )
		{
			bool draw = false;
			//
			// verify data of Code11
			//
			if ( draw = veryfyData() )

			{
				string data = prepareData();
				MacPoint pt = mBarcode.pt;

				if ( mBarcode.text ) drawText( g, data );
				
				// draw single bars
				for( int i=0; i < data.Length; i++ ) 
					pt = drawSymbol( g, pt, data[i] );
			}

			return draw;
		}		



		private string prepareData()
		{
			string preparedData = mBarcode.data;
			
			// The C check weighs the data 1 to 10 from the right; a second check, K, is added only
			// when the data with C is longer than 10 characters, and weighs both 1 to 9.
			if (mBarcode.CheckSymb)
			{
				preparedData = preparedData + getCheckChar(preparedData, 10 );
				if(preparedData.Length > 10)
					preparedData = preparedData + getCheckChar(preparedData, 9 );
			}				

			// Start and stop are marked with chars 136 and 138, so they cannot be mistaken for
			// data digits.
			preparedData = preparedData.Insert(0, ((char)CODE_11_START_CODE).ToString());
			preparedData = preparedData + ((char)CODE_11_STOP_CODE).ToString();
			return preparedData;
		}

		private Int32 calcCheckSum(string data, int maxWeight )
		{
			Int32 sum = 0;
			Int32 char_val;
			int weight = 1;

			// Weights start at 1 on the rightmost character and rise to the left up to maxWeight,
			// then start again at 1; '-' counts as 10. Example: "12" gives 2*1 + 1*2 = 4.
			for(int i = data.Length - 1; i >= 0; i--)
			{
				if( data[i] == '-' ) 
					char_val = 10;
				else 
					char_val = (((Int32)data[i]) - 0x30);

				sum += char_val * weight;
				weight = weight % maxWeight + 1;
			}
			sum %= CODE_11_CHECK_MODULUS;

			return sum;
		}



		private char getCheckChar(string data, int maxWeight)
		{
			Int32 sum  = 0;
			char check = ' ';

			sum = calcCheckSum(data, maxWeight);
			// A check value of 10 is written as '-'.
			if(sum == 10) 
				check = '-';
			else 
				check = (char)((sum) + 0x30);

			return check;
		}


		public MacPoint drawSymbol(Graphics g, MacPoint spt, char inChar)
		{
			Int32 sym = 0;
			Int32 w;
			double x, N, W;
			double barW = mBarcode.barW;
			double spaceW = mBarcode.spaceW;

			
			// N and W are chosen so that N + W = barW and N - W = spaceW. An element with a width
			// code of 2 becomes w = 1 and uses barW or spaceW directly; a code of 4 becomes w = 2
			// and gives 2N + W or 2N - W.
			N = (barW + spaceW) / 2;
			W = (barW - spaceW) / 2;

			double barH = mBarcode.barH;

			// When text is shown, the bars are shortened by one font line height to make room for
			// it.
			if ( mBarcode.text ) 
				barH -= mfont.GetHeight(g);
				

			if ( (inChar >= '0') && (inChar <= '9') ) 
				sym = inChar - 0x30;
			if (inChar == '-') 
				sym = 10;
			// The start char maps to row 11 and the stop char maps to row 12 of barsWidth.
			if (inChar == CODE_11_START_CODE) 
				sym = CODE_11_CHECK_MODULUS;
			if (inChar == CODE_11_STOP_CODE) 
				sym = CODE_11_BARS_SPACES_NUMBER+6;

			for (int i = 0; i < CODE_11_BARS_SPACES_NUMBER; i++) 
			{
				w = (Abs(barsWidth[sym, i])) / 2;
				if(w == 1)x = barW;
				else x = w * N + W;

				// Positive entries are bars and negative entries are spaces; both move x forward.
				if (barsWidth[sym, i] > 0) 
				{
					g.FillRectangle(new SolidBrush(mcolor), (float)spt.x, (float)spt.y, (float)x, (float)barH );
				} 
				else 
				{
					x = (Abs(barsWidth[sym, i])) / 2 * spaceW;
					if(w == 1)x = spaceW;
					else x = w * N - W;
				}
				spt.x += x;
			}
			return spt;
		}


		/// <summary>
		/// Code11 barcode prints text bellow bars of the code. Because every symbol is represented by different number of bars and spaces
		/// each symbol must be drawn in apropriate place. Each symbol is in center of space reserved for it.
		/// </summary>
		public void drawText( Graphics g, string data )
		{
			// symCount leaves out start and stop, and also the check characters that prepareData
			// added when printChChar is false.
			int symCount = mBarcode.printChChar ? data.Length-2: mBarcode.data.Length;
			MacPoint pt = mBarcode.pt;
			double barcodeW = calcBarcodeWidth(data);
			double barSymW = barcodeW/symCount;
			pt.y = mBarcode.pt.y + mBarcode.barH - mfont.GetHeight(g);

			// The first and last characters are start and stop and are not printed.
			for( int i = 1; i <= symCount; i++)
			{
				g.DrawString(
					new string( new char[]{data[i]} ),
					mfont, 
					new SolidBrush(mcolor), 
					(float)((barSymW - g.MeasureString( new string(new char[]{data[i]}), mfont).Width)/2)+(float)pt.x, 
					(float)pt.y);
				pt.x += barSymW;
			}
		}

		private bool veryfyData()
		{
			// verify data
			for ( int i=0; i < mBarcode.data.Length; i++ )
			{
				char ch = mBarcode.data[ i ];
				// Only digits and '-' are valid; empty data passes.
				bool canDraw = ( ch >= '0' && ch <= '9' ) || ch == '-';
				
				if ( !canDraw ) 
					return false;
			}
			return true;
		}

		//
		// calculates barcode width 
		//
		double calcBarcodeWidth( string inData )
		{
			double width = 0;
			int fullBarWidth;
			int inBarWidth = 0;

			double span = 0, increm = 0;
			double barW = mBarcode.barW;
			double spaceW = mBarcode.spaceW;
			
			for( int i= 0; i < inData.Length; i++)
			{
				if     ( ( inData[i] >= '0' ) && ( inData[i] <= '9' ) ) inBarWidth = inData[i] - 0x30;
				if     (   inData[i] == '-' )                           inBarWidth = 10;
				if     (   inData[i] == CODE_11_START_CODE )				inBarWidth = CODE_11_CHECK_MODULUS;
				if     (   inData[i] == CODE_11_STOP_CODE )             inBarWidth = CODE_11_BARS_SPACES_NUMBER + 6;	

				// This width sum uses the same N/W rules as drawSymbol, so the measured width
				// matches what is drawn.
				span  = (barW + spaceW) / 2;
				increm = (barW - spaceW) / 2;

				for( int j = 0; j < CODE_11_BARS_SPACES_NUMBER; j++)
				{
					fullBarWidth = (Abs(barsWidth[ inBarWidth, j ])) / 2;
					if(fullBarWidth == 1)
						width = width + ((barsWidth[ inBarWidth, j ] > 0) ? barW: spaceW);
					else width = width + ((barsWidth[ inBarWidth, j ] > 0) ? fullBarWidth * span + increm : fullBarWidth * span - increm);
				}
			}
			return width;
		}

		public override MacRect getBarcodeRect( Graphics g )
		{
			MacRect r = new MacRect();
			
			double height = mBarcode.barH;
			double width = 0;

			if ( veryfyData() )
			{
				
				// prepare data, add start/stop symbols and checkSum
				string data = prepareData();
				// calculate width
				width = calcBarcodeWidth( data );
				
			}else{
				// With invalid data the width is the width of the error text measured in inches,
				// with the Graphics state saved and restored around it.
				GraphicsState curGraphicsMode = g.Save();

				// calculations in Inch scale
				g.PageUnit = GraphicsUnit.Inch;
				g.PageScale = 1;
				string err = "Code11 Incorrect Data";

				width = g.MeasureString( err, mfont ).Width;

				// restore measure pagescale
				//
				g.Restore( curGraphicsMode );
			}
			// top, left, bottom, right
			r.setRect( - gBarRectMargin, 
					   - gBarRectMargin, 
					   height + gBarRectMargin, 
					   width + gBarRectMargin );
 
			return r;
		}

		private int Abs(Int32 inValue)
		{
			if (inValue < 0)
				return -inValue;
			return inValue;
		}

		/// <summary>
		/// One row for each symbol: 0 to 9, '-', start, stop. Each row holds six element widths
		/// with their signs.
		/// </summary>
		private Int32 [,] barsWidth =
		{
			{2, -2, 2, -2, 4, -2},
			{4, -2, 2, -2, 4, -2},
			{2, -4, 2, -2, 4, -2},
			{4, -4, 2, -2, 2, -2},
			{2, -2, 4, -2, 4, -2},
			{4, -2, 4, -2, 2, -2},
			{2, -4, 4, -2, 2, -2},
			{2, -2, 2, -4, 4, -2},
			{4, -2, 2, -4, 2, -2},
			{4, -2, 2, -2, 2, -2},
			{2, -2, 4, -2, 2, -2},
			{2, -2, 4, -4, 2, -2},
			{2, -2, 4, -4, 2, -2}
		}
		;

		protected override string getBarMark()
		{
			return "Code11";
		}
	}
}
