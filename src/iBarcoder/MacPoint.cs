using System;

namespace iBarcoder
{
	/// <summary>
	/// A point in inches. It is a struct, so a copy can be moved without moving the original.
	/// </summary>
	[Serializable]
	public struct MacPoint
	{
		public double x;
		public double y;
	}
}
