/*
 * Describes pieces of a rounded outline as items that can each be hidden, and that append
 * themselves to a GraphicsPath. CornersArc keeps its ellipse bounds and angles as doubles and
 * narrows them to float only when it writes into the path. Callers set the properties first and
 * then call addToPath on each item in the order the segments should join.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cpp.Diagram.Rounded
{
    internal abstract class CornersItem
    {
        private bool visible;

        public CornersItem()
        {
            visible = true;
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        /// <summary>
        /// Each subclass appends its own segment to the path, and each subclass decides whether to
        /// skip it when hidden.
        /// </summary>
        public abstract void addToPath(GraphicsPath path);
    }
    internal class CornersArc : CornersItem
    {
        private double x;
        private double y;
        private double width;
        private double height;
        private double startAngle;
        private double sweepAngle;

        public double X
        {
            get { return x; }
            set { x = value; }
        }
        public double Y
        {
            get { return y; }
            set { y = value; }
        }
        public double Width
        {
            get { return width; }
            set { width = value; }
        }
        public double Height
        {
            get { return height; }
            set { height = value; }
        }
        public double StartAngle
        {
            get { return startAngle; }
            set { startAngle = value; }
        }
        public double SweepAngle
        {
            get { return sweepAngle; }
            set { sweepAngle = value; }
        }
        public override void addToPath(GraphicsPath path)
        {
            if (Visible)
            {
                path.AddArc((float)x, (float)y, (float)width, (float)height, (float)startAngle, (float)sweepAngle);
            }
        }
    }
}
