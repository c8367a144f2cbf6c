/*
 * Draws a QR code by asking a native encoder for the module grid and painting each dark module as
 * a filled square. drawBarcode encodes mBarcode.data, cuts the result down to a width×width grid,
 * scales the modules to fit the barcode rectangle, and then hands off to draw_QRcode. It returns
 * false when encoding yields no grid.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.InteropServices;
using Misc;

namespace iBarcoder
{
    class QRCodeBarcode : Barcode
    {
        /// <summary>
        /// The string is passed to the native side as an ANSI char pointer, and the encoder writes
        /// its result into the caller's byte array.
        /// </summary>
        [DllImport("csdata.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int QRcode_encodeString(
                                [MarshalAs(UnmanagedType.LPStr)] string str,	// unmanaged type is LPStr
                                int version,
                                QRecLevel level,
                                QRencodeMode hint,
                                int casesensitive,
                                byte[] bytes);

        public override bool drawBarcode(Graphics g)
        {
            // 177 × 177 bytes is the largest grid a QR code can have, so a code of any version
            // fits.
            byte[] arrayCode = new byte[177 * 177];
            // The arguments are version 0 (automatic), error correction level L, 8-bit mode and
            // case-sensitive. The result is the module count per side, 0 when the data cannot be
            // encoded.
            int width = QRcode_encodeString(mBarcode.data, 0, QRecLevel.QR_ECLEVEL_L, QRencodeMode.QR_MODE_8, 1, arrayCode);
            if (width <= 0)
                return false;

            byte[] modules = new byte[width * width];
            Array.Copy(arrayCode, modules, modules.Length);

            // For example, a rectangle 1.15 wide and a 21-module code give (1.15 - 0.1) / 21 =
            // 0.05 per module.
            float size = (float)(BarRect.Width - 0.1) / width;  // module size so the code fits the barcode rectangle

            draw_QRcode(g, width, modules, size);
            return true;
        }

        public void draw_QRcode(Graphics g, Int32 width, byte[] bytes, float size)
        {
            int i, j;
            SolidBrush pbrush = new SolidBrush(mcolor);
            Pen p = new Pen(mcolor, 0.005f);

            for (i = 0; i < width; i++)
            {
                for (j = 0; j < width; j++)
                {
                    RectangleF r = new RectangleF((float)(mBarcode.pt.x + j * size), (float)(mBarcode.pt.y + i * size), size, size);

                    // Only bit 0 marks a dark module; the other bits in each byte are ignored.
                    if ((bytes[j + i * width] & 0x01) > 0)
                    {
                        g.FillRectangle(pbrush, r.Left, r.Top, r.Width, r.Height);
                        g.DrawRectangle(p, r.Left, r.Top, r.Width, r.Height);
                    }
                }
            }
        }
        public override MacRect getBarcodeRect(Graphics g)
        {
            MacRect barcoderect = new MacRect();
            barcoderect.Init();
            return barcoderect;
        }
    }

}
