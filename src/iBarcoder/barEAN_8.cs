/*
 * Draws an EAN-8 barcode, with an optional 2- or 5-digit supplement, and reports the rectangle it
 * will occupy. drawBarcode checks the data, appends a computed check digit and prints the
 * human-readable digits through drawText. It then lays out guard bars and digit symbols, passing
 * the point each drawing call returns into the next call. getBarcodeRect repeats the same data
 * check, so rejected data is sized by the width of an error message instead. Horizontal sizes are
 * multiples of one module, half of bar width plus space width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace iBarcoder
{
    class barEAN_8 : barUPC_A
    {
        public override bool drawBarcode(Graphics g)
        {
            int tmp = 0;
            int check = 0;
            int digit;
            bool bOk = true;

            // Accepted lengths are 7 (no supplement), 9 (seven digits plus a 2-digit supplement)
            // and 12 (seven digits plus a 5-digit supplement); the check digit is always computed,
            // never read from the data.
            if(mBarcode.data.Length != 7 && mBarcode.data.Length != 9 && mBarcode.data.Length != 12)
            {
                bOk = false;   
            }

            // A single non-digit rejects the whole string, so nothing is drawn and the method
            // returns false.
            for(int i=0; i < mBarcode.data.Length; i++)
            {
                if(mBarcode.data[i] < '0' || mBarcode.data[i] > '9')
                {
                    bOk = false;
                }
            }
            
            if(bOk)
            {
                
                // Only the first seven digits are weighted: positions 1, 3, 5 and 7 get 3,
                // positions 2, 4 and 6 get 1. For 1234567: (1+3+5+7)*3 + (2+4+6) = 60, and 60 % 10
                // = 0, so check is 10, which becomes 0.
                for (int i = 7; i > 0; i--)
                {
                    int k;                  /* weight factor (k_n) */
                    if ((i % 2) != 0)
                    {
                        k = 3;
                    }
                    else
                    {
                        k = 1;
                    }
                    tmp = tmp + ((mBarcode.data[i-1]-'0')*k);
                }
                check = 10 - ((tmp) % 10);
                if (check == 10)
                {
                    check = 0;
                }


                string code = mBarcode.data;
                char[] sum = new char[] { ((char)(check + '0')) };
                string sm = new string(sum);
                // With a supplement the check digit must sit at index 7, between the main digits
                // and the supplement, so 9 digits become 10 and 12 become 13; the first eight
                // characters are always the main symbol.
                if (code.Length > 8)
                {
                    code = code.Insert(7, sm);
                }
                else
                {
                    code = code + sm;
                }

                MacPoint inPt;

                inPt = mBarcode.pt;

                if (mBarcode.text)
                {
                    drawText(g , code);
                }

                // Layout runs start guard, digits 1 to 4 drawn with argument 0, a space, the
                // centre guard, a space, digits 5 to 8 drawn with argument 2, then the end guard.
                inPt = drawTermination(g, inPt, 2);
                
                for (int i = 1; i < 5; i++)
                {
                    digit = code[i - 1] - '0';
                    inPt = drawSymbol(g, inPt, digit, 0, false, mBarcode.text);
                }
                inPt.x += mBarcode.spaceW;
                inPt = drawTermination(g, inPt, 2);
                inPt.x += mBarcode.spaceW;
                for (int i = 5; i <= 8; i++)
                {
                    digit = code[i - 1] - '0';
                    inPt = drawSymbol(g, inPt, digit, 2, false, mBarcode.text);
                }
                
                inPt = drawTermination(g, inPt, 2);

                // The supplement is whatever follows the eight main characters, either two or five
                // digits.
                if (code.Length > 8)
                {
                    string ds = code.Substring(8);
                    drawSupplement(g,inPt,ds);
                }
            }
            return bOk;
        }
        

        /// <summary>
        /// Each digit is centred in its own slot by adding half of the slot width minus the
        /// measured glyph width. Slots are 7 modules wide (28 / 4). With module n, the left group
        /// starts 4n right of the origin and the right group 32n further on, at 36n. The text line
        /// sits at pt.y + barH - 1.0125 * mBottom.
        /// </summary>
        private void drawText(Graphics g, string data)
        {
            MacPoint textpot;
            
            int dl = data.Length;
            
            double saveW = 28.0 * (mBarcode.barW + mBarcode.spaceW) / 2.0 / 4.0;
            textpot.x = mBarcode.pt.x + 4.0 * (mBarcode.barW + mBarcode.spaceW) / 2.0;
            textpot.y = mBarcode.barH + (mBottom / 16.0) * 3.0 + mBarcode.pt.y - mBottom * 1.2;
            for (int i = 1, h = 0; i < 5; i++, h++)
            {
                MacPoint sPt = textpot;
                char[] digit = new char[] { data[i-1] };
                sPt.x += h * saveW + (saveW - g.MeasureString(new string(digit), mfont).Width) / 2.0;
                g.DrawString( new string(digit), mfont,
                              new SolidBrush(mcolor),
                              (float)sPt.x, (float)sPt.y);
            }
            
            textpot.x += 32 * (mBarcode.barW + mBarcode.spaceW) / 2.0;
            for (int i = 5, h = 0; i <= 8; i++, h++)
            {
                MacPoint sPt = textpot;
                char[] digit = new char[] { data[i-1] };

                sPt.x += h * saveW + (saveW - g.MeasureString(new string(digit), mfont).Width) / 2.0;

                g.DrawString( new string(digit), mfont,
                              new SolidBrush(mcolor),
                              (float)sPt.x, (float)sPt.y);
            }
            
            // Supplement digits are drawn at the origin's y, starting 78n right of the origin plus
            // one extra 2n. The slot is 8.6n for five digits and 7n for two. Here dl includes the
            // check digit, so 10 means a 2-digit supplement.
            if (data.Length > 8)
            {
                saveW = 8.6 * (mBarcode.barW + mBarcode.spaceW) / 2.0;
                if (dl < 11)
                {
                    saveW = 7 * (mBarcode.barW + mBarcode.spaceW) / 2.0;
                }

                textpot.x = 78 * (mBarcode.barW + mBarcode.spaceW) / 2.0 + mBarcode.pt.x;
                textpot.y = mBarcode.pt.y;
                for (int i = 9, h = 0; i <= dl; i++, h++)
                {
                    MacPoint sPt = textpot;
                    char[] digit = new char[] { data[i-1] };

                    sPt.x += h * saveW + (saveW - g.MeasureString(new string(digit), mfont).Width) / 2.0 + (mBarcode.barW + mBarcode.spaceW);

                    g.DrawString( new string(digit), mfont,
                              new SolidBrush(mcolor),
                              (float)sPt.x, (float)sPt.y);
                }
            }
            
        }
        /// <summary>
        /// Returns the size in the same module units that drawBarcode uses; for invalid data, the
        /// width of an error message measured in inches.
        /// </summary>
        public override MacRect getBarcodeRect(Graphics g)
        {
            MacRect r = new MacRect();
          
            double n = (mBarcode.barW + mBarcode.spaceW) / 2.0;
            // 67 modules is the main EAN-8 symbol: a 3-module start guard, 28 for four digits, a
            // 5-module centre guard, 28, and a 3-module end guard.
            double width = 67.0 * n;
            double height = mBarcode.barH;

            int dl = mBarcode.data.Length;

            bool rightData = true;
            for (int i = 1; i <= mBarcode.data.Length; i++)
            {
                if ( mBarcode.data[i-1] < '0' ||
                     mBarcode.data[i-1] > '9' )
                {
                    rightData = false;
                }
            }
            switch(dl)
            {
                case 7:
                    break;
                case 9:
                    break;
                case 12:
                    break;
                default:
                    rightData = false;
                    break;
            }

            if(rightData)
            {
                if (mBarcode.text)
                {
                    height += mBottom / 2.0;
                }

                // dl is the raw data length without the check digit, so 9 adds 32 modules and 12
                // adds 57. With n = 0.01, twelve digits give (67 + 57) * 0.01 = 1.24.
                if (dl > 8)
                {
                    if(dl < 11)
                    {
                        width += 32.0 * n;
                    }
                    else
                    {
                        width += 57.0 * n;
                    }
                }
            }
            else
            {
                // Saving and restoring the graphics state keeps the temporary inch units from
                // reaching the caller's later drawing.
                GraphicsState transState = g.Save();
                g.PageUnit = GraphicsUnit.Inch;
                g.PageScale = 1;
                string txt = "EAN-8 Incorrect Data";
                width = g.MeasureString(txt, mfont).Width;
                g.Restore(transState);
            }

            // The margin is subtracted from the origin and added to the far extent on both axes.
            r.setRect(-gBarRectMargin, -gBarRectMargin, height + Barcode.gBarRectMargin, width + Barcode.gBarRectMargin);
            return r;
        }
        protected override string getBarMark()
        {
            return "EAN-8";
        }
    }
}
