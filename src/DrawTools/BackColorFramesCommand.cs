/*
 * Undo entry for a back-color change that reuses ResizeFrameCommand to hold the object array and
 * overrides only the GetText label.
 */
using System.Drawing;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for BackColorFramesCommand.
	/// </summary>
	class BackColorFramesCommand : ResizeFrameCommand
	{
		private DrawObject[] m_objects;

		public BackColorFramesCommand(DrawObject[] o) : base( o )
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Back Color";
		}
	
	}
}
