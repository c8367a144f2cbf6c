/*
 * Base undo entry for changes to a DrawObject array; subclasses pass their array to this
 * constructor, so the inherited GetObjects returns it.
 */
using System;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// Summary description for ResizeFrameCommand.
	/// </summary>
	class ResizeFrameCommand : UndoCommand
	{
		private DrawObject[] m_objects;

		public ResizeFrameCommand(DrawObject[] o)
		{
			m_objects = o;
		}

		public override string GetText()
		{
			return "Resize Object";
		}

		public DrawObject[] GetObjects()
		{
			return m_objects;
		}
	}

}
