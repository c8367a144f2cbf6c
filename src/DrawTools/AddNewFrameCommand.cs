/*
 * Undo-stack entry for adding one DrawObject: it keeps the object given to its constructor, hands
 * it back from GetObject, and reports "New Object" from GetText.
 */
using System;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for AddNewFrameCommand.
	/// </summary>
	class AddNewFrameCommand : UndoCommand
	{
		private DrawObject m_object;

		public AddNewFrameCommand(DrawObject o)
		{
			m_object = o;
		}

		public override string GetText()
		{
			return "New Object";
		}

		public DrawObject GetObject()
		{
			return m_object;
		}

	}
}
