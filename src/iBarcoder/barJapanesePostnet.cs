using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// Japan Post customer barcode (kasutama barcode): start, 20 data characters, mod-19 check
	/// character and stop, each character three 4-state bars. Drawn at the standard 10-point size.
	/// </summary>
	class barJapanesePostnet : Barcode
	{
		const int DATA_LENGTH = 20;
		const int MINUS = 10;
		const int CC1 = 11;
		const int CC4 = 14;

		// sizes in inches (0.6 mm bars at a 1.2 mm pitch; long 3.6 mm, semi-long 2.4 mm, timing 1.2 mm)
		const double MM = 1 / 25.4;
		const double BAR_W = 0.6 * MM;
		const double PITCH = 1.2 * MM;
		const double LONG_H = 3.6 * MM;
		const double SEMI_H = 2.4 * MM;
		const double TIMING_H = 1.2 * MM;

		// bar states
		const int L = 1;	// long
		const int A = 2;	// upper semi-long (ascender)
		const int D = 3;	// lower semi-long (descender)
		const int T = 4;	// timing

		public override bool drawBarcode( Graphics g )
		{
			int[] values = prepareData();
			if ( values == null )
				return false;

			MacPoint pt = mBarcode.pt;
			SolidBrush brush = new SolidBrush(mcolor);

			pt = drawBars( g, brush, pt, startBars );
			for ( int i = 0; i < values.Length; i++ )
				pt = drawBars( g, brush, pt, charBars[values[i]] );
			pt = drawBars( g, brush, pt, stopBars );

			return true;
		}

		private MacPoint drawBars( Graphics g, SolidBrush brush, MacPoint pt, int[] bars )
		{
			for ( int i = 0; i < bars.Length; i++ )
			{
				// timing bars sit in the middle, ascenders reach up, descenders reach down
				double top = ( bars[i] == L || bars[i] == A ) ? 0 : SEMI_H - TIMING_H;
				double bottom = ( bars[i] == L || bars[i] == D ) ? LONG_H : SEMI_H;
				g.FillRectangle( brush, (float)pt.x, (float)(pt.y + top), (float)BAR_W, (float)(bottom - top) );
				pt.x += PITCH;
			}
			return pt;
		}

		/// <summary>
		/// The character values to draw (0-9, 10 = '-', 11-18 = CC1-CC8): 20 data characters and
		/// the check character; null on bad data.
		/// </summary>
		private int[] prepareData()
		{
			if ( mBarcode.data == null )
				return null;

			string data = mBarcode.data.ToUpper();
			int[] values = new int[DATA_LENGTH + 1];
			int n = 0;

			for ( int i = 0; i < data.Length; i++ )
			{
				char ch = data[i];
				int cc = -1, digit;

				if ( ch >= '0' && ch <= '9' ) digit = ch - '0';
				else if ( ch == '-' ) digit = MINUS;
				// letters are a control code and a digit: A-J = CC1 0-9, K-T = CC2 0-9, U-Z = CC3 0-5
				else if ( ch >= 'A' && ch <= 'J' ) { cc = CC1; digit = ch - 'A'; }
				else if ( ch >= 'K' && ch <= 'T' ) { cc = CC1 + 1; digit = ch - 'K'; }
				else if ( ch >= 'U' && ch <= 'Z' ) { cc = CC1 + 2; digit = ch - 'U'; }
				else return null;

				// past 20 characters the data is cut off; a letter whose digit does not fit keeps its CC
				if ( cc >= 0 && n < DATA_LENGTH ) values[n++] = cc;
				if ( n < DATA_LENGTH ) values[n++] = digit;
			}
			// a short data area is filled with CC4
			while ( n < DATA_LENGTH )
				values[n++] = CC4;

			// check character: its value brings the sum of all 21 values to a multiple of 19
			int sum = 0;
			for ( int i = 0; i < DATA_LENGTH; i++ )
				sum += values[i];
			values[DATA_LENGTH] = ( 19 - sum % 19 ) % 19;

			return values;
		}

		public override MacRect getBarcodeRect( Graphics g )
		{
			double width = -1;
			if ( prepareData() != null )
			{
				// start (2 bars), 21 characters of 3 bars, stop (2 bars); the last bar has no gap after it
				int bars = startBars.Length + ( DATA_LENGTH + 1 ) * 3 + stopBars.Length;
				width = ( bars - 1 ) * PITCH + BAR_W;
			}
			return symbolRect( g, width, LONG_H );
		}

		private static readonly int[] startBars = { L, D };
		private static readonly int[] stopBars = { D, L };

		/// <summary>
		/// The three bars of each character: 0 to 9, '-', CC1 to CC8.
		/// </summary>
		private static readonly int[][] charBars =
		{
			new int[] { L, T, T },	// 0
			new int[] { L, L, T },	// 1
			new int[] { L, D, A },	// 2
			new int[] { D, L, A },	// 3
			new int[] { L, A, D },	// 4
			new int[] { L, T, L },	// 5
			new int[] { D, A, L },	// 6
			new int[] { A, L, D },	// 7
			new int[] { A, D, L },	// 8
			new int[] { T, L, L },	// 9
			new int[] { T, L, T },	// -
			new int[] { D, A, T },	// CC1
			new int[] { D, T, A },	// CC2
			new int[] { A, D, T },	// CC3
			new int[] { T, D, A },	// CC4
			new int[] { A, T, D },	// CC5
			new int[] { T, A, D },	// CC6
			new int[] { T, T, L },	// CC7
			new int[] { L, L, L }	// CC8
		};

		protected override string getBarMark()
		{
			return "Japan Post";
		}
	}
}
