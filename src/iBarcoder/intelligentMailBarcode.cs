using System;
using System.Drawing;

namespace iBarcoder
{
	/// <summary>
	/// USPS Intelligent Mail barcode (USPS-B-3200): a 20-digit tracking code and 0, 5, 9 or 11
	/// routing digits, drawn as 65 four-state bars at the specification's nominal sizes.
	/// </summary>
	class intelligentMailBarcode : Barcode
	{
		const int IMB_BAR_COUNT = 65;
		const double IMB_BAR_WIDTH = 0.020;
		const double IMB_BAR_PITCH = 1.0 / 22;
		const double IMB_TRACKER_HEIGHT = 0.050;
		// Ascender and descender each, so a full bar is 0.145 inch.
		const double IMB_EXTENDER_HEIGHT = 0.0475;
		const double IMB_FULL_HEIGHT = IMB_TRACKER_HEIGHT + 2 * IMB_EXTENDER_HEIGHT;

		// Character indices of the bar table.
		const int A = 0, B = 1, C = 2, D = 3, E = 4, F = 5, G = 6, H = 7, I = 8, J = 9;

		static int[] table5of13 = buildTable(5, 1287);
		static int[] table2of13 = buildTable(2, 78);

		public override bool drawBarcode(Graphics g)
		{
			int[] bars = encode(mBarcode.data);
			if (bars == null)
				return false;

			MacPoint pt = mBarcode.pt;
			SolidBrush brush = new SolidBrush(mcolor);
			for (int i = 0; i < IMB_BAR_COUNT; i++)
			{
				// bit 1 = ascender, bit 2 = descender; the tracker is always drawn
				double top = pt.y + ((bars[i] & 1) != 0 ? 0 : IMB_EXTENDER_HEIGHT);
				double bottom = pt.y + IMB_EXTENDER_HEIGHT + IMB_TRACKER_HEIGHT + ((bars[i] & 2) != 0 ? IMB_EXTENDER_HEIGHT : 0);
				g.FillRectangle(brush, (float)pt.x, (float)top, (float)IMB_BAR_WIDTH, (float)(bottom - top));
				pt.x += IMB_BAR_PITCH;
			}
			return true;
		}

		/// <summary>
		/// Returns the 65 bars (1 = ascender, 2 = descender, 3 = full, 0 = tracker), or null on bad data.
		/// </summary>
		private int[] encode(string data)
		{
			if (data == null)
				return null;
			int n = data.Length;
			if (n != 20 && n != 25 && n != 29 && n != 31)
				return null;
			for (int i = 0; i < n; i++)
				if (data[i] < '0' || data[i] > '9')
					return null;
			// The second tracking digit (barcode identifier) is 0 to 4.
			if (data[1] > '4')
				return null;

			// Routing code to a number; the offsets keep the four lengths apart.
			long routing = n > 20 ? long.Parse(data.Substring(20)) : 0;
			if (n == 25) routing += 1;
			if (n == 29) routing += 100000 + 1;
			if (n == 31) routing += 1000000000L + 100000 + 1;

			// The 102-bit binary value as 13 bytes, most significant first.
			byte[] value = new byte[13];
			for (int i = 12; i >= 0; i--)
			{
				value[i] = (byte)(routing & 0xFF);
				routing >>= 8;
			}
			multiplyAdd(value, 10, data[0] - '0');
			multiplyAdd(value, 5, data[1] - '0');
			for (int i = 2; i < 20; i++)
				multiplyAdd(value, 10, data[i] - '0');

			int fcs = crc11(value);

			// Codewords A..J: J in base 636, B..I in base 1365, A is what remains (below 659).
			int[] cw = new int[10];
			cw[9] = divide(value, 636);
			for (int i = 8; i > 0; i--)
				cw[i] = divide(value, 1365);
			cw[0] = divide(value, 659);
			// J carries the orientation (even), A carries the FCS's most significant bit.
			cw[9] *= 2;
			if ((fcs & 0x400) != 0)
				cw[0] += 659;

			// Codewords to 13-bit characters; FCS bits 0..9 invert characters A..J.
			int[] chars = new int[10];
			for (int i = 0; i < 10; i++)
			{
				chars[i] = cw[i] < 1287 ? table5of13[cw[i]] : table2of13[cw[i] - 1287];
				if ((fcs & (1 << i)) != 0)
					chars[i] = ~chars[i] & 0x1FFF;
			}

			int[] bars = new int[IMB_BAR_COUNT];
			for (int i = 0; i < IMB_BAR_COUNT; i++)
			{
				if (((chars[barTable[i, 0]] >> barTable[i, 1]) & 1) != 0)
					bars[i] |= 2;
				if (((chars[barTable[i, 2]] >> barTable[i, 3]) & 1) != 0)
					bars[i] |= 1;
			}
			return bars;
		}

		// value = value * mul + add, on the byte array.
		private static void multiplyAdd(byte[] value, int mul, int add)
		{
			int carry = add;
			for (int i = value.Length - 1; i >= 0; i--)
			{
				int t = value[i] * mul + carry;
				value[i] = (byte)(t & 0xFF);
				carry = t >> 8;
			}
		}

		// value = value / div; returns the remainder.
		private static int divide(byte[] value, int div)
		{
			int rem = 0;
			for (int i = 0; i < value.Length; i++)
			{
				int t = (rem << 8) | value[i];
				value[i] = (byte)(t / div);
				rem = t % div;
			}
			return rem;
		}

		/// <summary>
		/// CRC-11 frame check sequence over the 102 bits (generator 0x0F35, preset 0x7FF). The
		/// top byte holds only 6 bits, so its 2 highest bits are skipped.
		/// </summary>
		private static int crc11(byte[] value)
		{
			int fcs = 0x7FF;
			for (int i = 0; i < value.Length; i++)
			{
				int data = value[i] << 3;
				int bit = 0;
				if (i == 0)
				{
					data <<= 2;
					bit = 2;
				}
				for (; bit < 8; bit++)
				{
					if (((fcs ^ data) & 0x400) != 0)
						fcs = (fcs << 1) ^ 0x0F35;
					else
						fcs <<= 1;
					fcs &= 0x7FF;
					data <<= 1;
				}
			}
			return fcs;
		}

		/// <summary>
		/// The N-of-13 table as the specification builds it: counting up, each value with N bits set
		/// is stored with its 13-bit reversal as a pair from the start; symmetric values fill
		/// the table from the end.
		/// </summary>
		private static int[] buildTable(int bitsSet, int length)
		{
			int[] table = new int[length];
			int lower = 0, upper = length - 1;
			for (int count = 0; count < 8192; count++)
			{
				int bits = 0, reverse = 0;
				for (int b = 0; b < 13; b++)
				{
					bits += (count >> b) & 1;
					reverse |= ((count >> b) & 1) << (12 - b);
				}
				if (bits != bitsSet || reverse < count)
					continue;
				if (reverse == count)
					table[upper--] = count;
				else
				{
					table[lower++] = count;
					table[lower++] = reverse;
				}
			}
			return table;
		}

		/// <summary>
		/// Bars 1 to 65: descender (character, bit), then ascender (character, bit).
		/// </summary>
		private static int[,] barTable =
		{
			{H, 2, E, 3}, {B,10, A, 0}, {J,12, C, 8}, {F, 5, G,11}, {I, 9, D, 1},
			{A, 1, F,12}, {C, 5, B, 8}, {E, 4, J,11}, {G, 3, I,10}, {D, 9, H, 6},
			{F,11, B, 4}, {I, 5, C,12}, {J,10, A, 2}, {H, 1, G, 7}, {D, 6, E, 9},
			{A, 3, I, 6}, {G, 4, C, 7}, {B, 1, J, 9}, {H,10, F, 2}, {E, 0, D, 8},
			{G, 2, A, 4}, {I,11, B, 0}, {J, 8, D,12}, {C, 6, H, 7}, {F, 1, E,10},
			{B,12, G, 9}, {H, 3, I, 0}, {F, 8, J, 7}, {E, 6, C,10}, {D, 4, A, 5},
			{I, 4, F, 7}, {H,11, B, 9}, {G, 0, J, 6}, {A, 6, E, 8}, {C, 1, D, 2},
			{F, 9, I,12}, {E,11, G, 1}, {J, 5, H, 4}, {D, 3, B, 2}, {A, 7, C, 0},
			{B, 3, E, 1}, {G,10, D, 5}, {I, 7, J, 4}, {C,11, F, 6}, {A, 8, H,12},
			{E, 2, I, 1}, {F,10, D, 0}, {J, 3, A, 9}, {G, 5, C, 4}, {H, 8, B, 7},
			{F, 0, E, 5}, {C, 3, A,10}, {G,12, J, 2}, {D,11, B, 6}, {I, 8, H, 9},
			{F, 4, A,11}, {B, 5, C, 2}, {J, 1, E,12}, {I, 3, G, 6}, {H, 0, D, 7},
			{E, 7, H, 5}, {A,12, B,11}, {C, 9, J, 0}, {G, 8, F, 3}, {D,10, I, 2}
		};

		public override MacRect getBarcodeRect(Graphics g)
		{
			double width = encode(mBarcode.data) != null ? (IMB_BAR_COUNT - 1) * IMB_BAR_PITCH + IMB_BAR_WIDTH : -1;
			return symbolRect(g, width, IMB_FULL_HEIGHT);
		}

		protected override string getBarMark()
		{
			return "Intelligent Mail";
		}
	}
}
