using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace DrawTools
{
	/// <summary>
	/// Shows a RectangleF as "x; y; width; height" in the grid and reads it back.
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
			if (parts.Length != 4)
				throw new FormatException("Enter x; y; width; height");
			float[] v = new float[4];
			for (int i = 0; i < 4; i++)
				v[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
			return new RectangleF(v[0], v[1], v[2], v[3]);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is RectangleF)
			{
				RectangleF r = (RectangleF)value;
				return string.Format(CultureInfo.InvariantCulture, "{0:0.###}; {1:0.###}; {2:0.###}; {3:0.###}", r.X, r.Y, r.Width, r.Height);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
