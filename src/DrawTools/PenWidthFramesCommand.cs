/*
 * Undo entry for a pen-width change that reuses ResizeFrameCommand to hold the object array and
 * overrides only the GetText label.
 */
using System.Drawing;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for PenWidthFramesCommand.
	/// </summary>
	class PenWidthFramesCommand : ResizeFrameCommand
	{
		private DrawObject[] m_objects;

		public PenWidthFramesCommand(DrawObject[] o) : base( o )
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Pen Width";
		}
	
	}
}
