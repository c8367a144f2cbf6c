/*
 * csdata: a stand-in for the csdata.dll the program was built against. It offers the one call
 * QRCodeBarcode makes and hands the QR Code encoding to Debian's libqrencode.
 *
 * libqrencode has its own QRcode_encodeString with another signature, so the call is named
 * csdata_QRcode_encodeString here; the assembly's .config maps csdata.dll and the entry
 * QRcode_encodeString to it (Mono dllmap/dllentry).
 *
 * Build: gcc -shared -fPIC -O2 -o libcsdata.so csdata.c -lqrencode
 */
#include <string.h>
#include <qrencode.h>

/* The caller's buffer holds the largest symbol, version 40. */
#define CSDATA_MAX_WIDTH 177

/*
 * Encodes text and writes the modules row by row into modules (one byte each, low bit = dark).
 * Returns the module count per side, or 0 when libqrencode refuses the input or the symbol
 * would not fit the buffer.
 */
int csdata_QRcode_encodeString(const char *text, int version, QRecLevel level, QRencodeMode hint,
	int casesensitive, unsigned char *modules)
{
	QRcode *code;
	int width;

	if (text == NULL || modules == NULL)
		return 0;
	code = QRcode_encodeString(text, version, level, hint, casesensitive);
	if (code == NULL)
		return 0;
	width = code->width;
	if (width <= 0 || width > CSDATA_MAX_WIDTH)
		width = 0;
	else
		memcpy(modules, code->data, (size_t)width * width);
	QRcode_free(code);
	return width;
}
