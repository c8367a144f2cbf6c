/*
 * Implements the pointer tool: a left press chooses to resize a selected object by a handle, move
 * the selection or draw a net rectangle, and later moves and the release carry that out.
 * OnMouseDown records the mode and start point and adds an undo command before any change.
 * OnMouseMove applies the mouse delta since lastPoint, and OnMouseUp finishes a net selection or
 * normalizes a resized object. Moves with no button pressed only set the cursor, and Delete or
 * Backspace removes the selection after recording an undo command.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
	public class ToolPointer : Tool
	{
		private enum SelectionMode { None, NetSelection, Move, Size } 
		/// <summary>
		/// Set on every mouse down and read by later moves and the release; only a net selection
		/// resets it to None on release.
		/// </summary>
		private SelectionMode selectMode;
		/// <summary>
		/// Previous mouse position in logical units; startPoint is the press position that anchors
		/// the net rectangle.
		/// </summary>
		private Point lastPoint = new Point( 0, 0 );
		private Point startPoint = new Point( 0, 0 );
		private DrawObject resizedObject;
		private int resizedObjectHandle;
		
		// Constructor
		public ToolPointer( DrawArea inDraw ) : base( inDraw ) {}
		/// <summary>
		/// Draw area mouse down event
		/// </summary>
		/// <param name="e"></param>
		public override void OnMouseDown( MouseEventArgs e ) 
		{
			int cx = drawArea.X2L( e.X );
			int cy = drawArea.Y2L( e.Y );

			// Default mode is none
			selectMode = SelectionMode.None;

			Point pt = new Point( cx, cy );

			// Do resizing?
			for( int i=0, n = drawArea.GraphicsList.SelectionCount; i < n; i++ ) 
			{
				DrawObject obj = drawArea.GraphicsList.GetSelectedObject(i);
				// HitTest gives a handle number above zero on a handle and 0 on the body; only
				// selected objects are tried for handles here.
				int handle = obj.HitTest( pt );
				if( handle > 0 ) 
				{
					// Resize (use first handle for selection, 
					//         here we have only one selected
					selectMode = SelectionMode.Size;
					resizedObject = obj;
					resizedObjectHandle = handle;
					
					// Hit on handle/resize for angle, show handle
					drawArea.UnselectAll();
					drawArea.Select( obj );

					// save state for undo op
					ResizeFrameCommand cmd = new ResizeFrameCommand(drawArea.GraphicsList.GetSelectedObjectsClone());
					drawArea.Owner.undoManager.AddUndoCommand(cmd, drawArea.Owner);

					// redraw
					drawArea.SetDirty();
					break;
				}
			}
			// Do moving?
			if( selectMode == SelectionMode.None ) 
			{
				int n = drawArea.GraphicsList.Count;
				DrawObject selectedObject = null;

				// Find last, topmost visible object that intersects the point
				for( int i=0; i < n; i++ ) 
				{
					if( drawArea.GraphicsList[i].HitTest(pt) == 0 ) 
					{
						selectedObject = drawArea.GraphicsList[i];
						break;
					}
				}

				// Select object and start move
				if( selectedObject != null ) 
				{
					selectMode = SelectionMode.Move;
					// If CTRL not pressed and object is not selected,
					// start new selection
					if( ( Control.ModifierKeys & Keys.Control ) == 0 &&
						!selectedObject.Selected )
						drawArea.UnselectAll();
					
					// If clicked on unselected object, select that object
					if( !selectedObject.Selected ) drawArea.Select( selectedObject );
					// If CTRL is pressed and clicked on selected object, then unselect
					else if( ( Control.ModifierKeys & Keys.Control ) != 0 &&
						selectedObject.Selected )
						drawArea.Unselect( selectedObject );

					// save state for undo op
					if ( drawArea.GraphicsList.SelectionCount > 0 )
					{
						MoveFramesCommand cmd = new MoveFramesCommand(drawArea.GraphicsList.GetSelectedObjectsClone());
						drawArea.Owner.undoManager.AddUndoCommand(cmd, drawArea.Owner);

						// redraw
						drawArea.SetDirty();
					}
					drawArea.Cursor = Cursors.SizeAll;
				}
			}

			// Net selection?
			if( selectMode == SelectionMode.None ) 
			{
				// A press on empty space keeps the current selection only while CTRL is held.
				if( ( Control.ModifierKeys & Keys.Control ) == 0 )
					drawArea.UnselectAll();
				selectMode = SelectionMode.NetSelection;
				drawArea.DrawNetRectangle = true;
			}
			
			lastPoint.X = cx;
			lastPoint.Y = cy;
			startPoint.X = cx;
			startPoint.Y = cy;
			
			// Capture keeps mouse events coming while the cursor is outside the area; OnMouseUp
			// releases it.
			drawArea.Capture = true;

			drawArea.NetRectangle = DrawRectangle.GetNormalizedRectangle( startPoint, lastPoint );
			drawArea.InvalidateArea();
		}

		public override void OnMouseMove(MouseEventArgs e) 
		{

			int cx = drawArea.X2L( e.X );
			int cy = drawArea.Y2L( e.Y );

			Point pt = new Point( cx, cy );

			// hover effects
			if( e.Button == MouseButtons.None ) 
			{
				// Hover shows the cursor for the first handle under the point on any object,
				// selected or not, and otherwise the default cursor.
				Cursor resizeCursor = null;
				for( int i=0; i < drawArea.GraphicsList.Count; i++ ) 
				{
					int handle = drawArea.GraphicsList[i].HitTest(pt);
					if( handle > 0 ) 
					{
						resizeCursor = drawArea.GraphicsList[i].GetHandleCursor(handle);
						break;
					}
				}
				if( resizeCursor == null ) resizeCursor = Cursors.Default;
				drawArea.Cursor = resizeCursor;
				return;
			}

			// Move/Resize/Netselection
			if( e.Button != MouseButtons.Left ) return;

			// The delta is measured from the previous event, not the press, so moves to 10 then 13
			// from 8 shift by 2 then 3.
			int ox = cx - this.lastPoint.X, oy = cy - this.lastPoint.Y;
			this.lastPoint.X = cx;
			this.lastPoint.Y = cy;

			if( selectMode == SelectionMode.Size && resizedObject != null )
			{
				PointF ptf=pt;
				RectangleF rfPrev = resizedObject.GetRectangle();
				Point ptCenter = new Point((int)(rfPrev.X + rfPrev.Width / 2), (int)(rfPrev.Y + rfPrev.Height / 2));
				// For a rotated object, the mouse point is turned back about the old center so the
				// handle moves in the unrotated frame.
				if ( resizedObject.Angle != 0 )
				{
					ptf = Misc.Utils.RotatePoint(ptf, ptCenter, -resizedObject.Angle);
				}
				resizedObject.MoveHandleTo(ptf, resizedObjectHandle);
				// Resizing shifts the center and would drift the rotated shape; moving by pt2
				// minus pt3 puts the old corner's rotated position back.
				if ( resizedObject.Angle != 0 )
				{
					PointF pt2 = Misc.Utils.RotatePoint(rfPrev.Location, ptCenter, resizedObject.Angle);
					RectangleF curRect = resizedObject.GetRectangle();
					Point curCenter = new Point((int)(curRect.X + curRect.Width / 2), (int)(curRect.Y + curRect.Height / 2));
					PointF pt3 = Misc.Utils.RotatePoint(rfPrev.Location, curCenter, resizedObject.Angle);
					resizedObject.Move ( pt2.X - pt3.X , pt2.Y - pt3.Y );
				}
				drawArea.InvalidateArea();
			}
			if( selectMode == SelectionMode.Move ) 
			{
				int n = drawArea.GraphicsList.SelectionCount;
				for( int i=0; i < n; i++ ) 
					drawArea.GraphicsList.GetSelectedObject(i).Move( ox, oy );

				drawArea.InvalidateArea();
				drawArea.Cursor = Cursors.SizeAll;
			}
			if( selectMode == SelectionMode.NetSelection ) 
			{
				drawArea.NetRectangle = DrawRectangle.GetNormalizedRectangle( startPoint, lastPoint );
				drawArea.InvalidateArea();
			}

		}

		public override void OnMouseUp(MouseEventArgs e) 
		{
			if( selectMode == SelectionMode.NetSelection ) 
			{ 
				drawArea.GraphicsList.SelectInRectangle( drawArea.NetRectangle );
				if ( drawArea.GraphicsList.SelectionCount > 0 )
					drawArea.PropSelectOblects();
				selectMode = SelectionMode.None; 
				drawArea.DrawNetRectangle = false;	
			}

			if( resizedObject != null ) 
			{
				resizedObject.Normalize();
				resizedObject = null;
			}

			drawArea.Capture = false;
			drawArea.InvalidateArea();
		}

		public override void OnKeyDown(KeyEventArgs e) 
		{
			int n = drawArea.GraphicsList.SelectionCount;
			if( n > 0 ) 
				if( e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back ) 
				{
					// save state for undo
					DelSelectedFramesCommand cmd = new DelSelectedFramesCommand(drawArea.GraphicsList.GetSelectedObjects());
					drawArea.Owner.undoManager.AddUndoCommand(cmd, drawArea.Owner);
		
					drawArea.GraphicsList.DeleteSelection();

					// redraw
					drawArea.SetDirty();
					drawArea.InvalidateArea();
				}
		}
	}
}
