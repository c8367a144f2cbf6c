/*
 * Draws a FIM bar pattern as vertical bars of fixed size, choosing one of three offset rows by
 * barcode type. Drawing switches the page unit to inches and restores the caller's graphics state
 * afterwards.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Resources;
using Misc;

namespace iBarcoder
{
    class barFIM : Barcode
    {
        private const double FimHeight = 0.6333333333333333;
        private const double FimBarW = 0.03;
        private const double FimWidth = 0.53;
        /// <summary>
        /// Bar offsets from pt.x in 1/300 inch; row 0 is read only up to its fifth entry.
        /// </summary>
        int[,] dist = new int[3, 6] { { 0, 19, 75, 131, 150, 0 }, { 0, 38, 56, 94, 112, 150 }, { 0, 19, 56, 94, 131, 150 } };

        public override bool drawBarcode(Graphics g)
        {
            short barCount = 5;
            short row = 0;

            // Fimb uses row 1 and Fimc uses row 2, each with six bars. Fima uses row 0 with five
            // bars.
            if (mBarcode.type == BarcodeType.Fimb)
            {
                barCount = 6;
                row = 1;
            }
            if (mBarcode.type == BarcodeType.Fimc)
            {
                barCount = 6;
                row = 2;
            }

            short i;
            GraphicsState graphicsstate = g.Save();
            g.PageUnit = GraphicsUnit.Inch;
            g.PageScale = 1f;
            SolidBrush pbrush = new SolidBrush(mcolor);

            for (i = 0; i < barCount; i++)
            {
                // For Fimb, bar 2 starts 56 / 300 ≈ 0.187 inch to the right of pt.x; every bar is
                // FimBarW wide and FimHeight tall.
                g.FillRectangle(pbrush, (float)(mBarcode.pt.x + dist[row, i] / 300.0), (float)(mBarcode.pt.y), (float)FimBarW, (float)FimHeight);
            }
            g.Restore(graphicsstate);
            return true;
        }

        public override MacRect getBarcodeRect(Graphics g)
        {
            MacRect r = new MacRect();
            r.setRect(-gBarRectMargin, -gBarRectMargin, FimHeight + gBarRectMargin, FimWidth + gBarRectMargin);
            return r;
        }
    }
}
