using System;

namespace UndoSupport
{
	/// <summary>
	/// Base class for commands that can be undone and redone.
	/// </summary>
	public abstract class UndoCommand : IUndoable
	{
		/// <summary>
		/// Retreives a text string that briefly describes the command. This is
		/// often used to show the type of command in Undo/Redo menus.
		/// <example>
		/// For example, a start-scale transform command may return "Start Scaling"
		/// while a command that adds an object to a collection may return
		/// "Add Object".
		/// </example>
		/// </summary>
		/// <returns></returns>
		public virtual string GetText()
		{
			// The base class returns an empty string, so a subclass that does not override this
			// shows no name in Undo/Redo menus.
			return "";
		}

		/// <summary>
		/// This method is called when the user chooses to undo the command. This
		/// method should reverse whatever actions the command performed.
		/// </summary>
		public virtual void Undo()
		{
		}

		/// <summary>
		/// This method is called when the user chooses to redo a command back into
		/// the command flow. This method should perform the same actions the
		/// command performed originally.
		/// </summary>
		public virtual void Redo()
		{
		}
	}
}
