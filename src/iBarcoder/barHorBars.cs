using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// The horizontal bars of US Business Reply Mail: a block barH inches tall of uniform bars
	/// 3/16 inch thick and 1 inch long with 1/16 inch gaps. It carries no data.
	/// </summary>
	class barHorBars : Barcode
	{
		const double HORBARS_LENGTH = 1.0;
		const double HORBARS_THICK = 3.0 / 16;
		const double HORBARS_GAP = 1.0 / 16;

		public override bool drawBarcode( Graphics g )
		{
			int bars = barCount();
			MacPoint pt = mBarcode.pt;

			for( int i = 0; i < bars; i++ )
			{
				g.FillRectangle( new SolidBrush(mcolor), (float)pt.x, (float)pt.y, 
					(float)HORBARS_LENGTH, (float)HORBARS_THICK );
				pt.y += HORBARS_THICK + HORBARS_GAP;
			}

			return bars > 0;
		}

		// As many whole bars as fit in barH; the last bar needs no gap after it. The small
		// tolerance keeps a height of exactly n bars from losing one to rounding.
		private int barCount()
		{
			return (int)Math.Floor( ( mBarcode.barH + HORBARS_GAP ) / ( HORBARS_THICK + HORBARS_GAP ) + 1e-9 );
		}

		public override MacRect getBarcodeRect( Graphics g )
		{
			return symbolRect( g, barCount() > 0 ? HORBARS_LENGTH : -1, mBarcode.barH );
		}

		protected override string getBarMark()
		{
			return "Horizontal Bars";
		}
	}
}
