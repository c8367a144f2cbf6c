using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// USPS POSTNET: 5, 9 or 11 digits and a mod-10 check digit, each digit five full or half
	/// bars, between two full frame bars. Sizes are the USPS standard ones in inches.
	/// </summary>
	class barPostnet : Barcode
	{
		const double POSTNET_FULL_BAR = 0.125;
		const double POSTNET_HALF_BAR = 0.050;
		const double POSTNET_BAR_WIDTH = 0.020;
		const double POSTNET_PITCH = 1.0 / 22;		// bar centre to bar centre

		public override bool drawBarcode( Graphics g )
		{
			bool draw = false;

			if ( draw = veryfyData() )
			{
				string data = prepareData();
				MacPoint pt = mBarcode.pt;

				drawBar( g, pt, true );			// frame bar
				pt.x += POSTNET_PITCH;
				for( int i = 0; i < data.Length; i++ )
				{
					int d = data[i] - '0';
					for( int j = 0; j < 5; j++ )
					{
						drawBar( g, pt, barsTable[d, j] == 1 );
						pt.x += POSTNET_PITCH;
					}
				}
				drawBar( g, pt, true );			// frame bar
			}

			return draw;
		}

		// Bars stand on a common base line: a half bar is drawn at the bottom of the full bar height.
		private void drawBar( Graphics g, MacPoint pt, bool full )
		{
			double h = full ? POSTNET_FULL_BAR : POSTNET_HALF_BAR;
			g.FillRectangle( new SolidBrush(mcolor), (float)pt.x, (float)(pt.y + POSTNET_FULL_BAR - h), 
				(float)POSTNET_BAR_WIDTH, (float)h );
		}

		// The check digit makes the sum of all digits a multiple of 10.
		private string prepareData()
		{
			int sum = 0;
			for( int i = 0; i < mBarcode.data.Length; i++ )
				sum += mBarcode.data[i] - '0';
			return mBarcode.data + (char)('0' + (10 - sum % 10) % 10);
		}

		// Only ZIP (5), ZIP+4 (9) and delivery point (11) digit strings are valid.
		private bool veryfyData()
		{
			string data = mBarcode.data;
			if ( data == null || ( data.Length != 5 && data.Length != 9 && data.Length != 11 ) )
				return false;
			for ( int i = 0; i < data.Length; i++ )
				if ( data[i] < '0' || data[i] > '9' ) 
					return false;
			return true;
		}

		public override MacRect getBarcodeRect( Graphics g )
		{
			double width = -1;
			if ( veryfyData() )
			{
				// two frame bars and five bars for each digit and the check digit
				int bars = 5 * ( mBarcode.data.Length + 1 ) + 2;
				width = ( bars - 1 ) * POSTNET_PITCH + POSTNET_BAR_WIDTH;
			}
			return symbolRect( g, width, POSTNET_FULL_BAR );
		}

		/// <summary>
		/// Digits 0 to 9, 1 = full bar, 0 = half bar. The full bars carry weights 7, 4, 2, 1, 0;
		/// 0 is 7 + 4 = 11.
		/// </summary>
		private Int32 [,] barsTable =
		{
			{1, 1, 0, 0, 0},
			{0, 0, 0, 1, 1},
			{0, 0, 1, 0, 1},
			{0, 0, 1, 1, 0},
			{0, 1, 0, 0, 1},
			{0, 1, 0, 1, 0},
			{0, 1, 1, 0, 0},
			{1, 0, 0, 0, 1},
			{1, 0, 0, 1, 0},
			{1, 0, 1, 0, 0}
		};

		protected override string getBarMark()
		{
			return "Postnet";
		}
	}
}
