using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

using System.Drawing.Design;

using Flobbster.Windows.Forms;
using System.Runtime.Serialization;

namespace DrawTools
{
    /// <summary>
    /// Base class for all graphic objects
    /// </summary>
    public abstract class DrawObject : ICloneable
    {
        // String Constants for Serialization
        private const string entryColor = "Color";
        private const string entryPenWidth = "PenWidth";
        /// <summary>
        /// The key suffixes are appended after entryColor and the order number, so object 3 saves
        /// "Color3bgColor", "Color3foreColor" and "PenWidth3". Renaming any of these constants
        /// changes the keys and stops saved layouts from loading.
        /// </summary>
        private const string bkgrndColor = "bgColor";
        private const string foreColor = "foreColor";

        protected DrawArea drawArea;        // reference to canvas's drawArea
        private bool selected;
        private Color color;
        private Color bgcolor;
        private int penWidth;
        private bool filled;
        private double angle;
        protected Color txt_color;
        protected Font txt_font; 
        private string text;   
        private DrawObject clonableFrom;

		/// <summary>
		/// Returns true if the object is selected.
		/// </summary>
        [Category(" Object"), Browsable(false)]
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

		/// <summary>
		/// Clone the object. The base implementation returns null.
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			return null;
		}

        /// <summary>
        /// The clonable from.
        /// </summary>
        [Browsable(false)]
        public DrawObject ClonableFrom
        {
            get { return clonableFrom; }
            set { clonableFrom = value; }
        }


        /// <summary>
        /// The foreground color of the object.
        /// </summary>
        [DisplayName("Border Color")]
        [Category(" Object")]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// The text of the object.
        /// </summary>
        [Category(" Object"),Browsable(false)]
        public virtual string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// The background color of the object.
        /// </summary>
        [Category(" Object")]
        [DisplayName("Background Color")]
        public virtual Color bgColor
        {
            get { return bgcolor; }
            set { bgcolor = value; }
        }

        /// <summary>
        /// Filling state of object.
        /// </summary>
        [Category(" Object"), Browsable(false)]
        public bool fill
        {
            get { return filled; }
            set { filled = value; }
        }

        /// <summary>
        /// The border width of the object.
        /// </summary>
        [DisplayName("Pen Width")]
        [Category(" Object")]
        public int PenWidth
        {
            get { return penWidth; }
            set { penWidth = value; }
        }

        /// <summary>
        /// Angle of rotation.
        /// </summary>
        [Category( " Object")]
        [DisplayName("Angle")]
        public double Angle
        {
            get{return angle;}
            set{angle = value;}
        }

        /// <summary>
        /// Number of control handles on object.
        /// </summary>
        [Category(" Object"),Browsable(false)]
        public virtual int HandleCount
        {
            get{return 0;}
        }

        
        /// <summary>
        /// Draw area that this object belongs to.
        /// </summary>
        public DrawArea drawarea
        {
            get{return drawArea;}
            // A null assignment is ignored, so once an object is attached to a draw area it cannot
            // be detached through this property.
            set{ if(value!=null){drawArea = value;}}
        }


        /// <summary>
        /// Text color property
        /// </summary>
        [DisplayName("Text Color")]
        [Category(" Object")]
        public virtual Color TextColor
        {
            get{return txt_color;}
            set{txt_color = value;}
        }

        /// <summary>
        /// Text font property
        /// </summary>
        [DisplayName("Text Font")]
        [Category(" Object")]
        public virtual Font TextFont
        {
            get{return txt_font;}
            set{txt_font = value;}
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DrawObject()
        {
            // Order matters. initObject sets the fields first, because addProperties copies color,
            // bgcolor, penWidth and angle into each PropertySpec as its default. initProperties
            // must create mProperties before addProperties touches it.
            initObject();
            // This is a virtual call from the base constructor, so a derived override runs before
            // the derived constructor body.
            initProperties();
            addProperties();
        }

        /// <summary>
        /// initialize some object properties
        /// </summary>
        private void initObject()
        {
            this.bgColor = Color.White;
            this.fill = true;
            this.Color = Color.Black;
            this.penWidth = 1;
            this.Angle = 0;
            // The object starts with no draw area. The coordinate helpers then pass values through
            // unchanged, but handle drawing needs a draw area.
            this.drawArea = null;
        }
        #region properties

        /// <summary>
        /// initialize property bag for property grid
        /// </summary>
        protected virtual void initProperties()
        {
            mProperties = new Flobbster.Windows.Forms.PropertyBag();
            mProperties.GetValue += new PropertySpecEventHandler(bag1_GetValue);
            mProperties.SetValue += new PropertySpecEventHandler(bag1_SetValue);
        }

        /// <summary>
        /// These are shared by all instances, and nothing in this class applies them to new
        /// objects.
        /// </summary>
        static private Color lastUsedColor = Color.Black;
        static private int lastUsedPenWidth = 1;  // Default normal width

        public static Color LastUsedColor
        {
            get { return lastUsedColor; }
            set { lastUsedColor = value; }
        }

        public static int LastUsedPenWidth
        {
            get { return lastUsedPenWidth; }
            set { lastUsedPenWidth = value; }
        }



       


        protected void addProperties()
        {
            // Clearing first lets a repeated call rebuild the list without duplicate entries.
            mProperties.Properties.Clear();
            // The category string, including its leading carriage return, must be identical in
            // every entry for them to group together. The property names must match the cases in
            // bag1_GetValue and bag1_SetValue.
            mProperties.Properties.Add(new PropertySpec(entryColor, typeof(Color), "\rObject Settings", "Object Foreground (border) Color", color));
            mProperties.Properties.Add(new PropertySpec("BackColor", typeof(Color), "\rObject Settings", "Object Background (fill) Color", bgcolor));
            mProperties.Properties.Add(new PropertySpec(entryPenWidth, typeof(int), "\rObject Settings", "Border Pen Width", penWidth));
            mProperties.Properties.Add(new PropertySpec("Angle", typeof(double), "\rObject Settings", "Angle", angle));
        }

        /// <summary>
        /// Names with no matching case leave e.Value unchanged.
        /// </summary>
        protected virtual void bag1_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Name)
            {
                case entryColor:
                    e.Value = color;
                    break;
                case "BackColor":
                    e.Value = bgcolor;
                    break;
                case entryPenWidth:
                    e.Value = penWidth;
                    break;
                case "Angle":
                    e.Value=angle;
                    break;

            }
        }

        /// <summary>
        /// Writes go to the fields directly and bypass the virtual setters such as bgColor. The
        /// casts throw InvalidCastException unless e.Value has the type declared in addProperties.
        /// </summary>
        protected virtual void bag1_SetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Name)
            {
                case entryColor:
                    color = (Color)e.Value;
                    break;
                case "BackColor":
                    bgcolor = (Color)e.Value;
                    break;
                case entryPenWidth:
                    penWidth = (int)e.Value;
                    break;
                case "Angle":
                    angle=(double)e.Value;
                    break;
            }
        }

        /// <summary>
        /// This holds the properties of this object. Only the exposed properties as defined
        /// in the attached Property Decorators will show in our Property window.
        /// </summary>
        [Browsable(false)]
        public Flobbster.Windows.Forms.PropertyBag mProperties;

        #endregion


        #region Drawing methods


        /// <summary>
        /// Draw the object on the supplied Graphics.
        /// </summary>
        /// <param name="g"></param>
        virtual public void Draw(Graphics g)
        {
        }

        /// <summary>
        /// Get a numbered handle.
        /// </summary>
        /// <param name="handleNumber"></param>
        /// <returns></returns>
        virtual public PointF GetHandle(int handleNumber)
        {
            // An integer Point converts implicitly, so the base handle is always the origin.
            return new Point(0, 0);
        }

        /// <summary>
        /// Return a rectangle enclosing a handle.
        /// </summary>
        /// <param name="handleNumber"></param>
        /// <returns></returns>
        virtual public RectangleF GetHandleRectangle(int handleNumber)
        {
            PointF point = GetHandle(handleNumber);
            // Dividing by the zoom keeps the handle 6 pixels on screen at any zoom. At ZoomF 2 the
            // rectangle is 3 units wide. A zero zoom gives infinite sizes, and drawArea must be
            // set.
            float z = drawArea.ZoomF;

            // Create a rectangle around the handle.
            return new RectangleF(point.X - 3/z, point.Y - 3/z, 6/z, 6/z);
        }

        /// <summary>
        /// Get the bounding rectangle of this object.
        /// </summary>
        /// <returns></returns>
        virtual public RectangleF GetRectangle()
        {
            return new Rectangle();
        }

        /// <summary>
        /// Draw the tracker handles around a selected object. (Same method for all objects.)
        /// </summary>
        /// <param name="g"></param>
        virtual public void DrawTracker(Graphics g)
        {

            // Only borderless objects get the dashed outline, which keeps them visible on the
            // canvas. Selection only changes the gray shade.
            if (PenWidth==0)
            {

                // Dash 5 and gap 4, measured in multiples of the pen width.
                float[] pattern = { 5, 4 };

                // Create a pen for drawing.
                Pen drawPen = Selected ? new Pen(Color.Gray, (float)0.1) : new Pen(Color.LightGray, (float)0.1);
                drawPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                drawPen.DashPattern = pattern;

                // Draw the retangle.
                Rectangle r = DrawRectangle.GetNormalizedRectangle(this.GetRectangle());
                g.DrawRectangle(drawPen, r);

                // Clean up.
                drawPen.Dispose();
            }

        }

        /// <summary>
        /// Draw the handles around a selected object. (Same method for all objects.)
        /// </summary>
        /// <param name="g"></param>
        virtual public void DrawHandles(Graphics g)
        {
            // Handles are numbered from 1 through HandleCount inclusive. With the base count of 0,
            // nothing is drawn.
            if (!Selected)	return;			// do nothing if not a selected object
            SolidBrush drawBrush = new SolidBrush(Color.DarkGray);
            SolidBrush fillBrush = new SolidBrush(Color.Gray);

            // Draw the handles.
            for (int n = 1; n <= HandleCount; n++)
            {
                // Draw small square centerd on the knob point
                RectangleF rectangle = GetHandleRectangle(n);
                // RectangleF is a struct, so this is an independent copy that can be shifted.
                RectangleF rectangle2 = rectangle;
                float z = drawArea.ZoomF;

                // Move the shading handles slightly
                rectangle2.X -= 1 / z;
                // The shift is one screen pixel at any zoom.
                rectangle2.Y -= 1 / z;
                
                //draw Shading for the handles
                g.FillRectangle(fillBrush, rectangle);
                // The dark square is drawn last, up and to the left of the gray one, which leaves
                // a gray edge at the lower right as a shadow.
                g.FillRectangle(drawBrush,rectangle2);
            }

            //dispose of the brushes once we're done
            fillBrush.Dispose();
            drawBrush.Dispose();
        }

        /// <summary>
        /// Hit testing.
        /// Return value: -1 - no hit
        ///				   0 - hit anywhere
        ///				   > 1 - handle number
        /// </summary>
        /// <returns></returns>
        virtual public int HitTest(Point point)
        {
            // The base object is never hit.
            return -1;
        }

		/// <summary>
		/// Point in object.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
        protected virtual bool PointInObject(Point point)
        {
            return false;
        }

        /// <summary>
        /// Return the cursor appropriate for this handle number.
        /// </summary>
        /// <param name="handleNumber"></param>
        /// <returns></returns>
        virtual public Cursor GetHandleCursor(int handleNumber)
        {
            return Cursors.Default;
        }

        /// <summary>
        /// Check to see if this object intersects with the suppied rectangle.
        /// </summary>
        /// <param name="rectangle"></param>
        /// <returns></returns>
        virtual public bool IntersectsWith(Rectangle rectangle)
        {
            return false;
        }

        /// <summary>
        /// Move the object.
        /// </summary>
        virtual public void Move(float deltaX, float deltaY)
        {
        }

        virtual public void MoveHandleTo(PointF point,int handleNumber)
        {
        }

        /// <summary>
        /// Rotation accumulates without wrapping, so Angle can go past 360 or below 0.
        /// </summary>
        virtual public void rotateByMovingKnob(double delta_angle)
        {
            Angle = Angle + delta_angle;
        }

        /// <summary>
        /// Handle key presses for the object.
        /// </summary>
        /// <param name="drawArea"></param>
        /// <param name="e"></param>
        virtual public void HandleKeyPress(DrawArea drawArea, KeyEventArgs e)
        {
        }


        /// <summary>
        /// Dump object's data using Trace
        /// </summary>
        virtual public void Dump()
        {
            Trace.WriteLine("");
            Trace.WriteLine(this.GetType().Name );
            // Invariant culture keeps the trace output the same on every locale.
            Trace.WriteLine("Selected = " + selected.ToString(CultureInfo.InvariantCulture));
        }
        #endregion


        /// <summary>
        /// Indicates whether or not the object can be edited
        /// </summary>
        /// <returns></returns>
        virtual public bool CanText()
        {
            return false;
        }


        /// <summary>
        /// Normalize Points and Rectangles when box is drawn from right to left
        /// </summary>
        virtual public void Normalize()
        {
        }


		#region serialization methods
		virtual public void SaveToStream(SerializationInfo info,int orderNumber)
        {
			// Only the two colors, stored as ARGB integers, and the pen width are written. Angle,
			// fill, text and font are not saved. LoadFromStream must read these same keys with the
			// same orderNumber.
			info.AddValue( string.Format(CultureInfo.InvariantCulture,"{0}{1}{2}",entryColor,orderNumber,bkgrndColor),bgColor.ToArgb() );
			info.AddValue( string.Format(CultureInfo.InvariantCulture,"{0}{1}{2}",entryColor,orderNumber,foreColor),Color.ToArgb() );
			info.AddValue( string.Format(CultureInfo.InvariantCulture,"{0}{1}",entryPenWidth,orderNumber),PenWidth );
        }
        virtual public void LoadFromStream(SerializationInfo info,int orderNumber)
        {
			// GetInt32 throws SerializationException when a key is absent, so a file written
			// without these entries fails to load here.
			bgColor = Color.FromArgb( info.GetInt32( string.Format(CultureInfo.InvariantCulture,"{0}{1}{2}",entryColor,orderNumber,bkgrndColor) ) );
			Color = Color.FromArgb( info.GetInt32( string.Format(CultureInfo.InvariantCulture,"{0}{1}{2}",entryColor,orderNumber,foreColor) ) );
			PenWidth = info.GetInt32( string.Format(CultureInfo.InvariantCulture,"{0}{1}",entryPenWidth,orderNumber) );
        }


		#endregion
		#region coordinate methods
		/// <summary>
		/// Transform X coordinate from unscaled to scaled.
		/// </summary>
		/// <param name="X">X coordinate to be transformed</param>
		/// <returns> scaled X coordinate</returns>
		public double X2Scale( double X )
		{
			// Without a draw area, every transform in this region returns its input unchanged.
			if (drawArea != null)
				return drawArea.X2Scale(X);
			return X;
		}
		/// <summary>
		/// Transform Y coordinate from unscaled to scaled.
		/// </summary>
		/// <param name="Y">Y coordinate to be transformed</param>
		/// <returns> scaled Y coordinate</returns>
		public double Y2Scale( double Y )
		{
			if (drawArea != null)
                return drawArea.Y2Scale(Y);
			return Y;
		}

		/// <summary>
		/// Transform X coordinate from scaled to unscaled.
		/// </summary>
		/// <param name="X">X coordinate to be transformed</param>
		/// <returns> unscaled X coordinate</returns>
		public double X2UnScale( double X )
		{
			if (drawArea != null)
                return drawArea.X2UnScale(X);
			return X;
		}
		/// <summary>
		/// Transform Y coordinate from scaled to unscaled.
		/// </summary>
		/// <param name="Y">Y coordinate to be transformed</param>
		/// <returns> unscaled Y coordinate</returns>
		public double Y2UnScale( double Y )
		{
			if (drawArea != null)
                return drawArea.Y2UnScale(Y);
			return Y;
		}

        /// <summary>
		/// Transform Point scaled coordinate from Point unscaled coordinate.
        /// </summary>
        /// <param name="pt">Point to be transformed using scaling</param>
        /// <returns>Point transformed using scaling</returns>
        public PointF Point2Scale(PointF pt)
		{
            PointF scaled = new PointF( pt.X, pt.Y );
			
			if (drawArea != null)
			{
                scaled.X = (float)drawArea.X2Scale(pt.X);
                scaled.Y = (float)drawArea.Y2Scale(pt.Y);
			}
			return scaled;
		}

        /// <summary>
        /// Transform Point unscaled coordinate from Point scaled coordinate.
        /// </summary>
        /// <param name="pt">Point to be transformed removing scaling</param>
        /// <returns>Point transformed removing scaling</returns>
        public PointF Point2UnScale(PointF pt)
        {
            PointF unscaled = new PointF(pt.X, pt.Y);

            if (drawArea != null)
            {
                unscaled.X = (float)drawArea.X2UnScale(pt.X);
                unscaled.Y = (float)drawArea.Y2UnScale(pt.Y);
            }
            return unscaled;
        }

        /// <summary>
		/// Transform Rectangle scaled coordinate from Rectangle unscaled coordinate.
        /// </summary>
        /// <param name="rect">Rectangle to be transformed using scaling</param>
        /// <returns>Rectangle transformed using scaling</returns>
        public RectangleF Rect2Scale(RectangleF rect)
		{
            RectangleF scaled = new RectangleF( rect.X, rect.Y, rect.Width, rect.Height );
			
			if (drawArea != null)
			{
                scaled.X = (float)drawArea.X2Scale(rect.X);
                scaled.Y = (float)drawArea.Y2Scale(rect.Y);
                // Width and height go through the same per-axis transforms as X and Y.
                scaled.Width = (float)drawArea.X2Scale(rect.Width);
                scaled.Height = (float)drawArea.Y2Scale(rect.Height);
            }
			return scaled;
		}

        /// <summary>
        /// Transform Rectangle unscaled coordinate from Rectangle scaled coordinate.
        /// </summary>
        /// <param name="rect">Rectangle to be transformed removing scaling</param>
        /// <returns>Rectangle transformed removing scaling</returns>
        public RectangleF Rect2UnScale(RectangleF rect)
        {
            RectangleF unscaled = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);

            if (drawArea != null)
            {
                unscaled.X = (float)drawArea.X2UnScale(rect.X);
                unscaled.Y = (float)drawArea.Y2UnScale(rect.Y);
                unscaled.Width = (float)drawArea.X2UnScale(rect.Width);
                unscaled.Height = (float)drawArea.Y2UnScale(rect.Height);
            }
            return unscaled;
        }


		#endregion
    }
}
