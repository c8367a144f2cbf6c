/*
 * Undo entry for a text-font change that reuses ResizeFrameCommand to hold the object array and
 * overrides only the GetText label.
 */
using System.Drawing;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for TextFontFramesCommand.
	/// </summary>
	class TextFontFramesCommand : ResizeFrameCommand
	{
		private DrawObject[] m_objects;

		public TextFontFramesCommand(DrawObject[] o) : base( o )
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Text Font";
		}
	
	}
}
