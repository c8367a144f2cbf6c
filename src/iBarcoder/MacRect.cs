using System;

namespace iBarcoder
{
	/// <summary>
	/// A rectangle in inches, kept as its four edges.
	/// </summary>
	[Serializable]
	public struct MacRect
	{
		public double top;
		public double left;
		public double bottom;
		public double right;

		public double width
		{
			get { return right - left; }
			set { right = left + value; }
		}

		public double height
		{
			get { return bottom - top; }
			set { bottom = top + value; }
		}

		public void setRect(double inTop, double inLeft, double inBottom, double inRight)
		{
			top = inTop;
			left = inLeft;
			bottom = inBottom;
			right = inRight;
		}

		/// <summary>
		/// Makes the rectangle empty.
		/// </summary>
		public void Init()
		{
			setRect(0, 0, 0, 0);
		}
	}
}
