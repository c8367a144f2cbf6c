using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrawTools;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrawTools.Tests
{
	/// <summary>
	/// The main window as the program opens it, and mouse drags handed to a tool the way the
	/// draw area hands them on.
	/// </summary>
	static class TestCanvas
	{
		public static Form1 NewWindow()
		{
			Form1 form = new Form1();
			form.DrawArea.ZoomF = 1;
			return form;
		}

		public static MouseEventArgs Mouse(MouseButtons button, int x, int y)
		{
			return new MouseEventArgs(button, 1, x, y, 0);
		}

		/// <summary>
		/// What the property grid does with an entry of an object's bag.
		/// </summary>
		public static void SetInGrid(Form1 form, DrawObject o, string name, object value)
		{
			PropertyDescriptor entry = TypeDescriptor.GetProperties(o.mProperties)[name];
			entry.SetValue(o.mProperties, value);
			form.GridValueChanged(name);
		}

		public static object InGrid(DrawObject o, string name)
		{
			return TypeDescriptor.GetProperties(o.mProperties)[name].GetValue(o.mProperties);
		}

		public static void Drag(Tool tool, int x1, int y1, int x2, int y2)
		{
			tool.OnMouseDown(Mouse(MouseButtons.Left, x1, y1));
			for (int i = 1; i <= 4; i++)
				tool.OnMouseMove(Mouse(MouseButtons.Left, x1 + (x2 - x1) * i / 4, y1 + (y2 - y1) * i / 4));
			tool.OnMouseUp(Mouse(MouseButtons.Left, x2, y2));
		}
	}
}
