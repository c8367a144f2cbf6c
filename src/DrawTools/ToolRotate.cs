#region Using directives

using System.Drawing;
using System.Windows.Forms;
using DrawTools;
using System.Drawing.Drawing2D;
using Misc;
using iBarcoder;

#endregion

namespace DrawTools
{
    /// <summary>
    /// Rotates the first selected object by the angle the mouse sweeps around that object's centre
    /// while the left button is held.
    /// </summary>
    public class ToolRotate : ToolObject
    {
        private float x;
        private float y;

        public ToolRotate()
        {
            Cursor = new System.Windows.Forms.Cursor(this.GetType(), "rotate.cur");
        }

        // Create a new Rotate tool
        public ToolRotate(DrawArea inDraw)
            : base(inDraw)
        {
            Cursor = new System.Windows.Forms.Cursor(this.GetType(), "rotate.cur");
        }

        // Mouse down to start rotate the array
        public override void OnMouseDown(MouseEventArgs e)
        {
            // Keeps the lock from mouse down until UnLockXY on mouse up.
            LockXY();
            // Stores the drag start in logical coordinates so later angles use the same space as
            // object rectangles.
            x = drawArea.X2L(e.X);
            y = drawArea.Y2L(e.Y);
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
           drawArea.Cursor = Cursor;

            // If the mouse button is up, there's nothing to do
            if (e.Button == MouseButtons.Left)
            {
                // Only drags with the left button held rotate anything.
                selectAndTrackRotateMouseWithEvent(e);
                drawArea.InvalidateArea();
            }
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            UnLockXY();
            base.OnMouseUp(e);
        }

       
        #region private part

       private void selectAndTrackRotateMouseWithEvent(MouseEventArgs e)
        {
            // Nothing happens if no object is selected.
            if (drawArea.GraphicsList.SelectionCount > 0)
            {
                /* get the new mouse location */
                PointF finalPoint = new PointF(drawArea.X2L(e.X), drawArea.Y2L(e.Y));

                /* get the drag-start location */
                PointF firstPoint = new PointF(x, y);

                // Get the bounding rectangle to find the center
                System.Drawing.RectangleF selectedRectangle;
                selectedRectangle = drawArea.GraphicsList.GetSelectedObject(0).GetRectangle();
               
                 if (!selectedRectangle.IsEmpty)
                 {
                     /* find the center of the object */
                     PointF center = new PointF(selectedRectangle.X + (int)(selectedRectangle.Width / 2),
                            selectedRectangle.Y + (int)(selectedRectangle.Height / 2));

                     /* only track drags if the mouse has moved enough */
                     if (finalPoint != firstPoint)
                     {
                         double startAngle = 0, currentAngle = 0;
                         // adjust rotation angle to new cursor position.

                         Utils.GetAngleLenP(firstPoint, center, ref startAngle);
                         Utils.GetAngleLenP(finalPoint, center, ref currentAngle); 

                         // The object turns by start angle minus current angle, in whatever unit
                         // GetAngleLenP returns.
                         startAngle = startAngle - currentAngle;

                         drawArea.GraphicsList.GetSelectedObject(0).rotateByMovingKnob(startAngle);

                         // The start point moves to the current point, so each move applies only
                         // the increment since the previous event, not the total from mouse down.
                         x = finalPoint.X;
                         y = finalPoint.Y;
                     }
                 }
            }
        }
        #endregion
    }
}
