using System;

namespace iBarcoder
{
	/// <summary>
	/// The settings of one barcode. Sizes are in inches. pt and BarRect are fields, so a change to
	/// one of their members changes the stored value.
	/// </summary>
	[Serializable]
	public class TBarcode
	{
		public string data;
		public BarcodeType type;
		public double barW;
		public double spaceW;
		public double barH;
		public double chargap;
		public bool text;
		public bool sSymbol;
		public bool eSymbol;
		public bool code39se;
		public bool printChChar;
		public bool CheckSymb;
		public bool bearers;
		public eformat isbnFormat;
		public eprefix attachment;
		public MacPoint pt;
		public MacRect BarRect;

		public TBarcode()
		{
			Init();
		}

		public TBarcode(TBarcode inBarcode)
		{
			data = inBarcode.data;
			type = inBarcode.type;
			barW = inBarcode.barW;
			spaceW = inBarcode.spaceW;
			barH = inBarcode.barH;
			chargap = inBarcode.chargap;
			text = inBarcode.text;
			sSymbol = inBarcode.sSymbol;
			eSymbol = inBarcode.eSymbol;
			code39se = inBarcode.code39se;
			printChChar = inBarcode.printChChar;
			CheckSymb = inBarcode.CheckSymb;
			bearers = inBarcode.bearers;
			isbnFormat = inBarcode.isbnFormat;
			attachment = inBarcode.attachment;
			pt = inBarcode.pt;
			BarRect = inBarcode.BarRect;
		}

		/// <summary>
		/// A UPC-A barcode with a 13 mil module, 0.6 inch tall, with its text.
		/// </summary>
		public void Init()
		{
			data = "12345678901";
			type = BarcodeType.UPC_A;
			barW = 0.013;
			spaceW = 0.013;
			barH = 0.6;
			chargap = 1;
			text = true;
			sSymbol = true;
			eSymbol = true;
			code39se = true;
			printChChar = true;
			CheckSymb = true;
			bearers = true;
			isbnFormat = eformat.f1_7_1;
			attachment = eprefix.prefix978;
			pt = new MacPoint();
			BarRect = new MacRect();
		}

		public void setPoint(double x, double y)
		{
			pt.x = x;
			pt.y = y;
		}
	}
}
