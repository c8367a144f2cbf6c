using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// Code 93: 47 symbols of 9 modules each (3 bars and 3 spaces of 1 to 4 modules). Data is any
	/// ASCII 0-127, written through the full-ASCII shift pairs; check symbols C and K; '*' start
	/// and stop and a one-module terminating bar.
	/// </summary>
	class barCode93 : Barcode
	{
		// The index of a symbol here is its value. 'a' to 'd' stand for the shift symbols
		// ($), (%), (/) and (+); '*' is the start/stop symbol.
		const string CODE93_CHARS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%abcd*";
		const int CODE93_DIRECT = 43;
		const int CODE93_CHECK_MODULUS = 47;

		/// <summary>
		/// One row for each symbol of CODE93_CHARS: the module widths of bar, space, bar, space,
		/// bar, space.
		/// </summary>
		private string[] barsWidth =
		{
			"131112", "111213", "111312", "111411", "121113",
			"121212", "121311", "111114", "131211", "141111",
			"211113", "211212", "211311", "221112", "221211",
			"231111", "112113", "112212", "112311", "122112",
			"132111", "111123", "111222", "111321", "121122",
			"131121", "212112", "212211", "211122", "211221",
			"221121", "222111", "112122", "112221", "122121",
			"123111", "121131", "311112", "311211", "321111",
			"112131", "113121", "211131", "121221", "312111",
			"311121", "122211", "111141"
		};

		public override bool drawBarcode( Graphics g )
		{
			string data = prepareData();
			if ( data == null )
				return false;

			MacPoint pt = mBarcode.pt;
			double barH = mBarcode.barH;

			// When text is shown, the bars are shortened by one font line height to make room for
			// it.
			if ( mBarcode.text )
			{
				barH -= (float)mfont.GetHeight(g);
				drawText( g, data, calcBarcodeWidth(data) );
			}

			SolidBrush brush = new SolidBrush(mcolor);
			for ( int i = 0; i < data.Length; i++ )
			{
				string sym = barsWidth[ CODE93_CHARS.IndexOf(data[i]) ];
				for ( int j = 0; j < sym.Length; j++ )
				{
					// Even positions are bars, odd positions are spaces.
					double x = elementWidth( sym[j] - '0', j % 2 == 0 );
					if ( j % 2 == 0 )
						g.FillRectangle( brush, (float)pt.x, (float)pt.y, (float)x, (float)barH );
					pt.x += x;
				}
			}
			// terminating bar after the stop symbol
			g.FillRectangle( brush, (float)pt.x, (float)pt.y, (float)elementWidth( 1, true ), (float)barH );
			return true;
		}

		/// <summary>
		/// An element k modules wide. The module is (barW + spaceW) / 2; bars are widened and
		/// spaces narrowed by (barW - spaceW) / 2.
		/// </summary>
		private double elementWidth( int k, bool bar )
		{
			double N = ( mBarcode.barW + mBarcode.spaceW ) / 2;
			double W = ( mBarcode.barW - mBarcode.spaceW ) / 2;
			return bar ? k * N + W : k * N - W;
		}

		/// <summary>
		/// The symbols of one ASCII character: itself for the 43 direct characters, otherwise a
		/// shift symbol and a letter (the Code 93 full-ASCII table). null when it is not ASCII.
		/// </summary>
		private static string fullAscii( char c )
		{
			int i = CODE93_CHARS.IndexOf(c);
			if ( i >= 0 && i < CODE93_DIRECT ) return c.ToString();
			if ( c == 0 )   return "bU";
			if ( c < 27 )   return "a" + (char)( 'A' + c - 1 );		// SOH..SUB: ($)A..($)Z
			if ( c < 32 )   return "b" + (char)( 'A' + c - 27 );		// ESC..US: (%)A..(%)E
			if ( c < '-' )  return "c" + (char)( 'A' + c - '!' );	// ! to , : (/)A..(/)L
			if ( c == ':' ) return "cZ";
			if ( c < '@' )  return "b" + (char)( 'F' + c - ';' );	// ; to ? : (%)F..(%)J
			if ( c == '@' ) return "bV";
			if ( c < '`' )  return "b" + (char)( 'K' + c - '[' );	// [ to _ : (%)K..(%)O
			if ( c == '`' ) return "bW";
			if ( c < '{' )  return "d" + (char)( c - 32 );			// a..z : (+)A..(+)Z
			if ( c < 128 )  return "b" + (char)( 'P' + c - '{' );	// { to DEL : (%)P..(%)T
			return null;
		}

		/// <summary>
		/// Check symbol: values weighted 1, 2, ... up to maxWeight from the right, then again
		/// from 1; the sum mod 47.
		/// </summary>
		private char getCheckChar( string symbols, int maxWeight )
		{
			int sum = 0;
			int weight = 1;
			for ( int i = symbols.Length - 1; i >= 0; i-- )
			{
				sum += CODE93_CHARS.IndexOf(symbols[i]) * weight;
				if ( ++weight > maxWeight )
					weight = 1;
			}
			return CODE93_CHARS[ sum % CODE93_CHECK_MODULUS ];
		}

		/// <summary>
		/// The data as symbols: full-ASCII pairs, C and K when CheckSymb, start and stop.
		/// Returns null on bad data (empty, or not ASCII).
		/// </summary>
		private string prepareData()
		{
			if ( mBarcode.data == null || mBarcode.data.Length == 0 )
				return null;
			string symbols = "";
			for ( int i = 0; i < mBarcode.data.Length; i++ )
			{
				string s = fullAscii( mBarcode.data[i] );
				if ( s == null )
					return null;
				symbols += s;
			}
			if ( mBarcode.CheckSymb )
			{
				symbols += getCheckChar( symbols, 20 );	// C
				symbols += getCheckChar( symbols, 15 );	// K, over the data and C
			}
			return "*" + symbols + "*";
		}

		/// <summary>
		/// The text line, centred under the bars: the data and, with printChChar, the check
		/// symbols C and K (a shift symbol is shown as "($)", "(%)", "(/)" or "(+)").
		/// </summary>
		public void drawText( Graphics g, string symbols, double barcodeW )
		{
			string text = mBarcode.data;
			if ( mBarcode.CheckSymb && mBarcode.printChChar )
			{
				for ( int i = symbols.Length - 3; i < symbols.Length - 1; i++ )
				{
					int v = CODE93_CHARS.IndexOf(symbols[i]);
					text += v < CODE93_DIRECT ? symbols[i].ToString() : "(" + "$%/+"[v - CODE93_DIRECT] + ")";
				}
			}

			double x = mBarcode.pt.x + ( barcodeW - g.MeasureString( text, mfont ).Width ) / 2;
			double y = mBarcode.pt.y + mBarcode.barH - (float)mfont.GetHeight(g);
			g.DrawString( text, mfont, new SolidBrush(mcolor), (float)x, (float)y );
		}

		//
		// calculates barcode width: 9 modules a symbol and the terminating bar
		//
		double calcBarcodeWidth( string inData )
		{
			double width = 0;
			for ( int i = 0; i < inData.Length; i++ )
			{
				string sym = barsWidth[ CODE93_CHARS.IndexOf(inData[i]) ];
				for ( int j = 0; j < sym.Length; j++ )
					width += elementWidth( sym[j] - '0', j % 2 == 0 );
			}
			return width + elementWidth( 1, true );
		}

		public override MacRect getBarcodeRect( Graphics g )
		{
			string data = prepareData();
			return symbolRect( g, data != null ? calcBarcodeWidth( data ) : -1, mBarcode.barH );
		}

		protected override string getBarMark()
		{
			return "Code93";
		}
	}
}
