/*
 * Undo entry for a barcode change on an array of DrawObjects. Besides the array returned by
 * GetObjects, it carries a Label string and an untyped Value, which callers set and read through
 * plain properties.
 */
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for BarcodeFramesCommand.
	/// </summary>
	public class BarcodeFramesCommand : UndoCommand
	{
		private DrawObject[] m_objects;
		private string m_label;
		private object m_value;

		public BarcodeFramesCommand(DrawObject[] o)
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Change Barcode";
		}

		public DrawObject[] GetObjects()
		{
			return m_objects;
		}	
	
		public string Label
		{
			get
			{
				return m_label;
			}
			set
			{
				m_label = value ;
			}
		}

		public object Value
		{
			get
			{
				return m_value;
			}
			set
			{
				m_value = value;
			}
		}
	}
}
