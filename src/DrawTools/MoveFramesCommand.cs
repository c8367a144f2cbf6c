/*
 * Undo entry for moving DrawObjects; it stores only the moved objects' array, which GetObjects
 * returns, and its "Move Object(s)" menu text.
 */
using System;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for MoveFramesCommand.
	/// </summary>
	class MoveFramesCommand : UndoCommand
	{
		private DrawObject[] m_objects;

		public MoveFramesCommand(DrawObject[] o)
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Move Object(s)";
		}

		public DrawObject[] GetObjects()
		{
			return m_objects;
		}	
	}
}
