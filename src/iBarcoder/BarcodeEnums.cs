namespace iBarcoder
{
	/// <summary>
	/// The numbers are fixed: saved drawings store them, and the grid tests ranges of them.
	/// </summary>
	public enum BarcodeType
	{
		Postnet = 1,
		Fima,
		Fimb,
		Fimc,
		Horbars,
		Interleaved,
		Code39,
		Code128,
		UPC_A,
		UPC_E,
		EAN_13,
		EAN_8,
		ISBN,
		ISSN,
		ISMN,
		Codabar,
		ITF_14,
		Code11,
		Code93,
		MSI,
		JapanesePostnet,
		Datamatrix,
		IntelligentMail,
		Pharmacode,
		QRCode
	}

	/// <summary>
	/// ISBN hyphenation: the digit groups before the check digit, one per row of
	/// barISBN_ISSN.kdel.
	/// </summary>
	public enum eformat
	{
		f1_7_1,
		f1_6_2,
		f1_5_3,
		f1_4_4,
		f1_3_5,
		f1_2_6,
		f2_6_1,
		f2_5_2,
		f2_4_3,
		f2_3_4,
		f2_2_5,
		f3_5_1,
		f3_4_2,
		f3_3_3,
		f3_2_4
	}

	/// <summary>
	/// ISBN prefixes 978, 979 and 9790.
	/// </summary>
	public enum eprefix
	{
		prefix978 = 0,
		prefix979,
		prefix9790
	}

	public enum QRCodeTemplate
	{
		URL,
		EMail,
		SMS_Message,
		MMS_Message,
		Phone,
		YouTube
	}

	/// <summary>
	/// Error correction levels of the native QR encoder.
	/// </summary>
	public enum QRecLevel
	{
		QR_ECLEVEL_L = 0,
		QR_ECLEVEL_M,
		QR_ECLEVEL_Q,
		QR_ECLEVEL_H
	}

	/// <summary>
	/// Encoding modes of the native QR encoder.
	/// </summary>
	public enum QRencodeMode
	{
		QR_MODE_NUL = -1,
		QR_MODE_NUM = 0,
		QR_MODE_AN,
		QR_MODE_8,
		QR_MODE_KANJI
	}
}
