/*
 * Undo entry for a vertical text-alignment change; it keeps the DrawObject array passed to its
 * constructor and returns that same array from GetObjects.
 */
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for ChangeTextAlignVCommand.
	/// </summary>
	public class ChangeTextAlignVCommand : UndoCommand
	{
		private DrawObject[] m_objects;

		public ChangeTextAlignVCommand(DrawObject[] o)
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Text Vert Align";
		}

		public DrawObject[] GetObjects()
		{
			return m_objects;
		}
	}
}
