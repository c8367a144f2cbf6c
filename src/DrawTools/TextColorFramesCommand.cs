/*
 * Undo entry for a text-color change that reuses ResizeFrameCommand to hold the object array and
 * overrides only the GetText label.
 */
using System.Drawing;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for TextColorFramesCommand.
	/// </summary>
	class TextColorFramesCommand : ResizeFrameCommand
	{
		private DrawObject[] m_objects;

		public TextColorFramesCommand(DrawObject[] o) : base( o )
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Text Color";
		}
	
	}
}
