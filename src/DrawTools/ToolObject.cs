using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Base class of the tools that make or change one object.
	/// </summary>
	public abstract class ToolObject : Tool
	{
		private Cursor cursor;

		public ToolObject()
		{
		}

		public ToolObject(DrawArea inDraw) : base(inDraw)
		{
		}

		public Cursor Cursor
		{
			get { return cursor; }
			set { cursor = value; }
		}

		/// <summary>
		/// Keeps the mouse events coming to the draw area while the button is held.
		/// </summary>
		protected void LockXY()
		{
			drawArea.Capture = true;
		}

		protected void UnLockXY()
		{
			drawArea.Capture = false;
		}

		/// <summary>
		/// Adds a new object as the only selected one, as one undo step.
		/// </summary>
		protected void AddNewObject(DrawObject o)
		{
			drawArea.GraphicsList.UnselectAll();
			o.Selected = true;
			drawArea.GraphicsList.Add(o);
			drawArea.Owner.undoManager.AddUndoCommand(new AddNewFrameCommand(o), drawArea.Owner);
			drawArea.SetDirty();
			drawArea.PropSelectOblects();
			drawArea.InvalidateArea();
		}

		/// <summary>
		/// Ends the drag: the new object is normalized and the pointer tool comes back.
		/// </summary>
		public override void OnMouseUp(MouseEventArgs e)
		{
			UnLockXY();
			if (drawArea.GraphicsList.SelectionCount > 0)
				drawArea.GraphicsList.GetSelectedObject(0).Normalize();
			drawArea.ActiveTool = DrawArea.DrawToolType.Pointer;
			drawArea.PropSelectOblects();
			drawArea.InvalidateArea();
		}
	}
}
