/*
 * Undo entry for deleting DrawObjects: it keeps the array of removed objects, which GetObjects
 * hands back, and reports "Delete Object(s)" from GetText.
 */
using System;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for DelSelectedFramesCommand.
	/// </summary>
	class DelSelectedFramesCommand : UndoCommand
	{
		private DrawObject[] m_objects;

		public DelSelectedFramesCommand(DrawObject[] o)
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Delete Object(s)";
		}

		public DrawObject[] GetObjects()
		{
			return m_objects;
		}
	}
}
