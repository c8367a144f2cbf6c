/*
 * Undo entry for text edits that reuses ResizeFrameCommand to hold the object array and overrides
 * only GetText.
 */
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for TextFramesCommand.
	/// </summary>
	class TextFramesCommand : ResizeFrameCommand
	{
		private DrawObject[] m_objects;

		public TextFramesCommand(DrawObject[] o) : base( o )
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Text Changes";
		}
	
	}
}
