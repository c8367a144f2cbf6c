using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// Code 39: the 43 characters of CODE39_CHARS between '*' start and stop characters, with an
	/// optional mod-43 check character before the stop.
	/// </summary>
	class barCode39 : Barcode
	{
		// The index of a character here is its value for the check sum.
		const string CODE39_CHARS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
		const int CODE39_CHECK_MODULUS = 43;
		const int CODE39_WIDE = 3;

		/// <summary>
		/// One row for each character of CODE39_CHARS, then '*'. Each row holds the nine elements
		/// bar, space, bar, ... , bar; '1' is a wide element and '0' a narrow one.
		/// </summary>
		private string[] barsWidth =
		{
			"000110100", "100100001", "001100001", "101100000", "000110001",
			"100110000", "001110000", "000100101", "100100100", "001100100",
			"100001001", "001001001", "101001000", "000011001", "100011000",
			"001011000", "000001101", "100001100", "001001100", "000011100",
			"100000011", "001000011", "101000010", "000010011", "100010010",
			"001010010", "000000111", "100000110", "001000110", "000010110",
			"110000001", "011000001", "111000000", "010010001", "110010000",
			"011010000", "010000101", "110000100", "011000100", "010101000",
			"010100010", "010001010", "000101010",
			"010010100"
		};

		public override bool drawBarcode( Graphics g )
		{
			if ( !veryfyData() )
				return false;

			string data = prepareData();
			MacPoint pt = mBarcode.pt;
			double barH = mBarcode.barH;

			// When text is shown, the bars are shortened by one font line height to make room for
			// it.
			if ( mBarcode.text )
			{
				barH -= (float)mfont.GetHeight(g);
				drawText( g, calcBarcodeWidth(data) );
			}

			SolidBrush brush = new SolidBrush(mcolor);
			for ( int i = 0; i < data.Length; i++ )
			{
				if ( i > 0 )
					pt.x += elementWidth( mBarcode.chargap, false );
				string sym = barsWidth[ symbolIndex(data[i]) ];
				for ( int j = 0; j < sym.Length; j++ )
				{
					// Even positions are bars, odd positions are spaces.
					double x = elementWidth( sym[j] == '1' ? CODE39_WIDE : 1, j % 2 == 0 );
					if ( j % 2 == 0 )
						g.FillRectangle( brush, (float)pt.x, (float)pt.y, (float)x, (float)barH );
					pt.x += x;
				}
			}
			return true;
		}

		/// <summary>
		/// An element k modules wide. The module is (barW + spaceW) / 2; bars are widened and
		/// spaces narrowed by (barW - spaceW) / 2, so a narrow bar is barW and a narrow space spaceW.
		/// </summary>
		private double elementWidth( double k, bool bar )
		{
			double N = ( mBarcode.barW + mBarcode.spaceW ) / 2;
			double W = ( mBarcode.barW - mBarcode.spaceW ) / 2;
			return bar ? k * N + W : k * N - W;
		}

		// '*' is the last row of barsWidth.
		private int symbolIndex( char ch )
		{
			return ch == '*' ? CODE39_CHECK_MODULUS : CODE39_CHARS.IndexOf(ch);
		}

		private char getCheckChar( string data )
		{
			int sum = 0;
			for ( int i = 0; i < data.Length; i++ )
				sum += CODE39_CHARS.IndexOf(data[i]);
			return CODE39_CHARS[ sum % CODE39_CHECK_MODULUS ];
		}

		/// <summary>
		/// The data with the check character (when CheckSymb) and the '*' start and stop.
		/// </summary>
		private string prepareData()
		{
			string data = mBarcode.data;
			if ( mBarcode.CheckSymb )
				data += getCheckChar(data);
			return "*" + data + "*";
		}

		/// <summary>
		/// The text line, centred under the bars: the data, the check character when printChChar
		/// and '*' at both ends when code39se.
		/// </summary>
		public void drawText( Graphics g, double barcodeW )
		{
			string text = mBarcode.data;
			if ( mBarcode.CheckSymb && mBarcode.printChChar )
				text += getCheckChar(text);
			if ( mBarcode.code39se )
				text = "*" + text + "*";

			double x = mBarcode.pt.x + ( barcodeW - g.MeasureString( text, mfont ).Width ) / 2;
			double y = mBarcode.pt.y + mBarcode.barH - (float)mfont.GetHeight(g);
			g.DrawString( text, mfont, new SolidBrush(mcolor), (float)x, (float)y );
		}

		private bool veryfyData()
		{
			// Upper case letters, digits and - . space $ / + % only; '*' is reserved for start and
			// stop. Empty data is refused.
			if ( mBarcode.data == null || mBarcode.data.Length == 0 )
				return false;
			for ( int i = 0; i < mBarcode.data.Length; i++ )
			{
				if ( CODE39_CHARS.IndexOf( mBarcode.data[i] ) < 0 )
					return false;
			}
			return true;
		}

		//
		// calculates barcode width: the characters and a gap between each two of them
		//
		double calcBarcodeWidth( string inData )
		{
			double width = 0;
			for ( int i = 0; i < inData.Length; i++ )
			{
				if ( i > 0 )
					width += elementWidth( mBarcode.chargap, false );
				string sym = barsWidth[ symbolIndex(inData[i]) ];
				for ( int j = 0; j < sym.Length; j++ )
					width += elementWidth( sym[j] == '1' ? CODE39_WIDE : 1, j % 2 == 0 );
			}
			return width;
		}

		public override MacRect getBarcodeRect( Graphics g )
		{
			return symbolRect( g, veryfyData() ? calcBarcodeWidth( prepareData() ) : -1, mBarcode.barH );
		}

		protected override string getBarMark()
		{
			return "Code39";
		}
	}
}
