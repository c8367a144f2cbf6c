/*
 * Converts RectangleF and PointF values to and from semicolon-separated text for the property
 * grid, using the invariant culture for the numbers. Whether text is read as a point or as a
 * rectangle depends on the property type taken from the context, not on the text itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace DrawTools
{
	/// <summary>
	/// Shows a RectangleF as "x; y; width; height" and a PointF as "x; y" in the grid, and reads
	/// them back.
	/// </summary>
	public class RectFTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			string[] parts = text.Split(';');
			// Without a property descriptor the text is treated as a rectangle, so "1; 2" then
			// fails the count check.
			bool point = context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.PropertyType == typeof(PointF);
			if (parts.Length != (point ? 2 : 4))
				throw new FormatException(point ? "Enter x; y" : "Enter x; y; width; height");
			float[] v = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				v[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
			if (point)
				return new PointF(v[0], v[1]);
			return new RectangleF(v[0], v[1], v[2], v[3]);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is RectangleF)
			{
				RectangleF r = (RectangleF)value;
				// The 0.### format rounds to three decimals and drops trailing zeros. For example,
				// X 1.25, Y 0.5, Width 3.14159 and Height 2 show as "1.25; 0.5; 3.142; 2".
				return string.Format(CultureInfo.InvariantCulture, "{0:0.###}; {1:0.###}; {2:0.###}; {3:0.###}", r.X, r.Y, r.Width, r.Height);
			}
			if (destinationType == typeof(string) && value is PointF)
			{
				PointF p = (PointF)value;
				return string.Format(CultureInfo.InvariantCulture, "{0:0.###}; {1:0.###}", p.X, p.Y);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
