using System;
using System.Collections.Generic;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// Code 128: ASCII 0-127 in code sets A, B and C, mandatory mod-103 check symbol.
	/// </summary>
	class barCode128 : Barcode
	{
		const int SET_A = 0;
		const int SET_B = 1;
		const int SET_C = 2;
		const int SHIFT = 98;
		const int CODE_C = 99;
		const int CODE_B = 100;		// in set A (and set C)
		const int CODE_A = 101;		// in set B (and set C)
		const int START_A = 103;	// START_B = 104, START_C = 105
		const int STOP = 106;

		public override bool drawBarcode( Graphics g )
		{
			List<int> codes = encode( mBarcode.data );
			if ( codes == null )
				return false;

			MacPoint pt = mBarcode.pt;
			double m = (mBarcode.barW + mBarcode.spaceW) / 2;
			double adj = (mBarcode.barW - mBarcode.spaceW) / 2;
			double barH = mBarcode.barH;

			if ( mBarcode.text )
			{
				barH -= mfont.GetHeight(g);
				double width = calcBarcodeWidth( codes );
				float x = (float)(pt.x + (width - g.MeasureString( mBarcode.data, mfont ).Width) / 2);
				g.DrawString( mBarcode.data, mfont, new SolidBrush(mcolor), x, (float)(pt.y + barH) );
			}

			foreach ( int code in codes )
			{
				string widths = patterns[code];
				// Elements alternate bar, space, bar, ...; the stop has a seventh (terminating) bar.
				for ( int i = 0; i < widths.Length; i++ )
				{
					int k = widths[i] - '0';
					if ( i % 2 == 0 )
					{
						double w = k * m + adj;
						g.FillRectangle( new SolidBrush(mcolor), (float)pt.x, (float)pt.y, (float)w, (float)barH );
						pt.x += w;
					}
					else
						pt.x += k * m - adj;
				}
			}
			return true;
		}

		/// <summary>
		/// Symbol values from start to stop, check symbol included; null on bad data.
		/// </summary>
		private List<int> encode( string data )
		{
			if ( data == null || data.Length == 0 )
				return null;
			foreach ( char ch in data )
				if ( ch > 127 )
					return null;

			List<int> codes = new List<int>();
			int n = data.Length;
			int run = digitRun( data, 0 );
			int set;
			if ( run >= 4 || (run == n && run % 2 == 0) )
				set = SET_C;
			else
				set = chooseAB( data, 0 );
			codes.Add( START_A + set );

			int i = 0;
			while ( i < n )
			{
				char ch = data[i];
				if ( set == SET_C )
				{
					if ( digitRun( data, i ) >= 2 )
					{
						codes.Add( (ch - '0') * 10 + (data[i + 1] - '0') );
						i += 2;
					}
					else
					{
						set = chooseAB( data, i );
						codes.Add( set == SET_A ? CODE_A : CODE_B );
					}
					continue;
				}

				// Set C pays off for 4+ digits at the end, 6+ in the middle (the switch back costs
				// one more symbol). An odd run leaves its first digit in A/B.
				run = digitRun( data, i );
				if ( run >= 4 && (i + run == n || run >= 6) )
				{
					if ( run % 2 == 1 )
					{
						codes.Add( ch - 32 );
						i++;
					}
					codes.Add( CODE_C );
					set = SET_C;
					continue;
				}

				if ( set == SET_A && ch >= 96 )
				{
					// A lower case character: shift if a control character comes next, else switch.
					if ( firstSpecial( data, i + 1 ) == SET_A )
					{
						codes.Add( SHIFT );
						codes.Add( ch - 32 );
						i++;
						continue;
					}
					codes.Add( CODE_B );
					set = SET_B;
				}
				else if ( set == SET_B && ch < 32 )
				{
					if ( firstSpecial( data, i + 1 ) == SET_B )
					{
						codes.Add( SHIFT );
						codes.Add( ch + 64 );
						i++;
						continue;
					}
					codes.Add( CODE_A );
					set = SET_A;
				}
				codes.Add( ch < 32 ? ch + 64 : ch - 32 );
				i++;
			}

			// Check symbol: start value plus each symbol value times its position, modulo 103.
			int sum = codes[0];
			for ( int j = 1; j < codes.Count; j++ )
				sum += j * codes[j];
			codes.Add( sum % 103 );
			codes.Add( STOP );
			return codes;
		}

		private int digitRun( string data, int i )
		{
			int j = i;
			while ( j < data.Length && data[j] >= '0' && data[j] <= '9' )
				j++;
			return j - i;
		}

		/// <summary>
		/// SET_A if a control character comes before any lower case character from i on,
		/// SET_B if a lower case character comes first, -1 if neither follows.
		/// </summary>
		private int firstSpecial( string data, int i )
		{
			for ( ; i < data.Length; i++ )
			{
				if ( data[i] < 32 ) return SET_A;
				if ( data[i] >= 96 ) return SET_B;
			}
			return -1;
		}

		private int chooseAB( string data, int i )
		{
			return firstSpecial( data, i ) == SET_A ? SET_A : SET_B;
		}

		double calcBarcodeWidth( List<int> codes )
		{
			double m = (mBarcode.barW + mBarcode.spaceW) / 2;
			// 11 modules a symbol, 13 for the stop; the stop's extra bar adds one bar adjust.
			return (11 * codes.Count + 2) * m + (mBarcode.barW - mBarcode.spaceW) / 2;
		}

		public override MacRect getBarcodeRect( Graphics g )
		{
			List<int> codes = encode( mBarcode.data );
			return symbolRect( g, codes != null ? calcBarcodeWidth( codes ) : -1, mBarcode.barH );
		}

		/// <summary>
		/// Bar/space widths in modules of the 107 symbol values 0-106 (103-105 start A/B/C, 106 stop).
		/// </summary>
		private static readonly string[] patterns =
		{
			"212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
			"221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
			"221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
			"212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
			"231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
			"231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
			"314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
			"112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
			"111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
			"214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
			"114131", "311141", "411131", "211412", "211214", "211232", "2331112"
		};

		protected override string getBarMark()
		{
			return "Code128";
		}
	}
}
