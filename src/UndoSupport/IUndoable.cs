namespace UndoSupport
{
	/// <summary>
	/// A command that can be undone and redone.
	/// </summary>
	public interface IUndoable
	{
		string GetText();
		void Undo();
		void Redo();
	}
}
