/*
 * Supplies the property grid's drop-down for RectangleF and PointF values. It builds a two-column
 * table with a label and a NumericUpDown for each coordinate, shows it through the editor service,
 * and reads the boxes back once the drop-down closes. A point uses only the X and Y rows. Any
 * other value, or a missing service, is returned unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DrawTools
{
	/// <summary>
	/// The grid's editor of a rectangle (or point) value: a drop-down with one box per
	/// coordinate.
	/// </summary>
	public class PointFTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = provider == null ? null
				: (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (service == null || !(value is RectangleF || value is PointF))
				return value;
			bool isRect = value is RectangleF;
			// A point becomes a zero-size rectangle so one values array serves both kinds, and
			// only X and Y are read back for it.
			RectangleF r = isRect ? (RectangleF)value : new RectangleF((PointF)value, SizeF.Empty);
			float[] values = { r.X, r.Y, r.Width, r.Height };
			string[] names = { "X", "Y", "Width", "Height" };
			int count = isRect ? 4 : 2;
			TableLayoutPanel table = new TableLayoutPanel();
			table.ColumnCount = 2;
			table.AutoSize = true;
			NumericUpDown[] boxes = new NumericUpDown[count];
			for (int i = 0; i < count; i++)
			{
				boxes[i] = new NumericUpDown();
				boxes[i].DecimalPlaces = 3;
				boxes[i].Increment = 0.01m;
				boxes[i].Minimum = -1000;
				boxes[i].Maximum = 1000;
				// The float is converted to decimal and must lie between -1000 and 1000, since
				// NumericUpDown throws when Value is set outside Minimum and Maximum.
				boxes[i].Value = (decimal)values[i];
				table.Controls.Add(new Label() { Text = names[i], AutoSize = true });
				table.Controls.Add(boxes[i]);
			}
			// DropDownControl blocks until the drop-down closes, so the loop below reads the final
			// values in the boxes.
			service.DropDownControl(table);
			for (int i = 0; i < count; i++)
				values[i] = (float)boxes[i].Value;
			if (isRect)
				return new RectangleF(values[0], values[1], values[2], values[3]);
			return new PointF(values[0], values[1]);
		}
	}
}
