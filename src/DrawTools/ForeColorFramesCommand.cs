/*
 * Undo entry for a fore-color change that reuses ResizeFrameCommand to hold the object array and
 * overrides only the GetText label.
 */
using System.Drawing;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for ForeColorFramesCommand.
	/// </summary>
	class ForeColorFramesCommand : ResizeFrameCommand
	{
		private DrawObject[] m_objects;

		public ForeColorFramesCommand(DrawObject[] o) : base( o )
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Fore Color";
		}
	
	}
}
