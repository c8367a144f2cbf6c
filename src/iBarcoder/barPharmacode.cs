/*
 * Draws a Pharmacode as solid bars built from one integer, and computes the rectangle those bars
 * need. The value is consumed from its low end: an odd value yields a narrow bar and becomes (t -
 * 1) / 2, and an even value yields a wide bar and becomes (t - 2) / 2, until it reaches zero.
 * getBarcodeRect sums the same widths and stores them in mBarcode.BarRect. drawBarcode reads that
 * width to find the right edge it draws leftward from, so the rectangle must be computed before
 * drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace iBarcoder
{
    class barPharmacode : Barcode
    {
        protected int value;
        protected double width;
        protected double adjust;
        protected double height;
        protected bool mode;

        public barPharmacode()
        {
            width = 0.013779527559055118;
            // Each bar is widened by a tenth of the base width: narrow bars are width + adjust,
            // wide bars 3 * width + adjust.
            adjust = width/10;
            height = 0.2362204724409449;
            mode = false;
            // At most the first six characters are parsed, so data 1234567 gives 123456.
            value = int.Parse(mBarcode.data.Substring(0, mBarcode.data.Length > 6 ? 6 : mBarcode.data.Length));
        }
        public override bool drawBarcode(Graphics g)
        {
            bool isok = false;

            try
            {
                int t = int.Parse(mBarcode.data);
                // With 5: it is odd, so a narrow bar is drawn and t = 2; then a wide bar is drawn
                // and t = 0. Drawn right to left, the result reads wide then narrow. 3 gives two
                // narrow bars and 131070 gives sixteen wide bars.
                if (t >= 3 && t <= 131070)
                {
                    // Starts at the right edge; the 0.1 subtracted here matches the 0.1 that
                    // getBarcodeRect adds to the width.
                    PointF pt = new PointF((float)(mBarcode.pt.x + mBarcode.BarRect.width - 0.1), (float)mBarcode.pt.y);
                    
                    while (t != 0)
                    {
                            pt = drawBar(g, pt, t);
                            if (t % 2 == 1)
                                t = (t - 1) / 2;
                            else
                                t = (t - 2) / 2;
                    }
                    isok = true;
                }
            }
            catch (Exception)
            {
            }

            // Parse failures and out-of-range values both leave isok false, and this message is
            // printed at the origin instead of bars.
            if(!isok)
            {
                string txt = getBarMark() + " Incorrect Data, values between 3 and 131070 allowed";
                g.DrawString(txt, mfont,
                         new SolidBrush(mcolor),
                         (float)mBarcode.pt.x, (float)mBarcode.pt.y);
            }
            return isok;
        }
        /// <summary>
        /// Moves left by the bar's width before filling, then left by one gap, so the returned
        /// point is where the next bar's right edge goes.
        /// </summary>
        private PointF drawBar(Graphics g, PointF pt, int val)
        {
            double space = 0.03937007874015748;

            double barWidth = ((val % 2 == 1) ? (width + adjust) : (3 * width + adjust));
            pt.X -= (float)barWidth;
            
            SolidBrush blackBrush = new SolidBrush(mcolor);
            g.FillRectangle(blackBrush, pt.X, pt.Y, (float)barWidth, (float)height);
            
            pt.X -= ((float)space);

            return pt;
        }

        public override MacRect getBarcodeRect(Graphics g)
        {
            MacRect r = new MacRect();
            double symbolWidth = 0;
            double space = 0.03937007874015748;
            bool isok = false;
            r.height = height;
            try
            {
                int t = int.Parse(mBarcode.data);
                if (t >= 3 && t <= 131070)
                {
                    while (t != 0)
                    {
                        symbolWidth += ((t % 2 == 1) ? (width + adjust) : (3 * width + adjust));
                        symbolWidth += space;
                        if (t % 2 == 1)
                            t = (t - 1) / 2;
                        else
                            t = (t - 2) / 2;
                    }
                    // n bars have n - 1 gaps, so the trailing gap added by the loop is removed.
                    r.width = symbolWidth - space;
                    isok = true;
                }
            }
            catch (Exception)
            {
            }
            if (!isok)
            {
                GraphicsState transState = g.Save();
                g.PageUnit = GraphicsUnit.Inch;
                g.PageScale = 1;

                string txt = getBarMark() + " Incorrect Data, values between 3 and 131070 allowed";
                r.width = g.MeasureString(txt, mfont).Width;
                g.Restore(transState);
            }

            // The 0.1 added here is taken back by drawBarcode when it picks its starting x.
            r.width += 0.1;
            r.height += Barcode.gBarRectMargin;
            r.top = r.top - Barcode.gBarRectMargin;
            mBarcode.BarRect = r;
            
            return r;
        }

        

    }
}
