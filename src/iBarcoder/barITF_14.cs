namespace iBarcoder
{
	/// <summary>
	/// ITF-14: 13 digits and the GS1 mod-10 check digit as Interleaved 2 of 5, inside a bearer
	/// frame around the symbol and its 10-module quiet zones. The check digit is part of the
	/// GTIN, so it is always encoded and always shown.
	/// </summary>
	class barITF_14 : barInterleaved
	{
		protected override bool verifyData()
		{
			return base.verifyData() && mBarcode.data.Length == 13;
		}

		protected override bool useCheck() { return true; }
		protected override bool showCheck() { return true; }
		protected override double bearerWidth() { return 3 * mBarcode.barW; }
		protected override bool boxed() { return true; }

		protected override string getBarMark()
		{
			return "ITF-14";
		}
	}
}
