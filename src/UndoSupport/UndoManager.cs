using System;
using System.Collections;

namespace UndoSupport
{
	/// <summary>
	/// Keeps the undo and redo stacks. A new command clears the redo stack. Changed is raised with
	/// the owner as sender whenever the stacks change, so the owner can update its menu items.
	/// </summary>
	public class UndoManager
	{
		private Stack undoStack = new Stack();
		private Stack redoStack = new Stack();

		public event EventHandler Changed;

		public void AddUndoCommand(IUndoable command, object owner)
		{
			undoStack.Push(command);
			redoStack.Clear();
			OnChanged(owner);
		}

		public bool CanUndo { get { return undoStack.Count > 0; } }
		public bool CanRedo { get { return redoStack.Count > 0; } }

		public string UndoText
		{
			get { return CanUndo ? "Undo " + ((IUndoable)undoStack.Peek()).GetText() : "Undo"; }
		}

		public string RedoText
		{
			get { return CanRedo ? "Redo " + ((IUndoable)redoStack.Peek()).GetText() : "Redo"; }
		}

		/// <summary>
		/// Moves the last command to the redo stack and returns it, or null when there is none.
		/// </summary>
		public IUndoable Undo(object owner)
		{
			if (!CanUndo)
				return null;
			IUndoable command = (IUndoable)undoStack.Pop();
			command.Undo();
			redoStack.Push(command);
			OnChanged(owner);
			return command;
		}

		public IUndoable Redo(object owner)
		{
			if (!CanRedo)
				return null;
			IUndoable command = (IUndoable)redoStack.Pop();
			command.Redo();
			undoStack.Push(command);
			OnChanged(owner);
			return command;
		}

		public void Clear(object owner)
		{
			undoStack.Clear();
			redoStack.Clear();
			OnChanged(owner);
		}

		private void OnChanged(object owner)
		{
			if (Changed != null)
				Changed(owner, EventArgs.Empty);
		}
	}
}
