/*
 * Undo entry for a horizontal text-alignment change; it keeps the DrawObject array passed to its
 * constructor and returns that same array from GetObjects.
 */
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for ChangeTextAlignHCommand.
	/// </summary>
	public class ChangeTextAlignHCommand : UndoCommand
	{
		private DrawObject[] m_objects;

		public ChangeTextAlignHCommand(DrawObject[] o)
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Text Hor Align";
		}

		public DrawObject[] GetObjects()
		{
			return m_objects;
		}
	}
}
