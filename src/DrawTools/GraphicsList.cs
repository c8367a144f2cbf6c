/*
 * Keeps an ordered, serializable list of drawing objects in which index 0 is the front of the
 * z-order, and provides selection, deletion, reordering, cloning and undo swaps over it. Editing
 * actions first take linked clones of the selected objects through GetSelectedObjectsClone, whose
 * ClonableFrom points back at the live object in the list. The undo methods find those live
 * objects and exchange a value with the clone, so calling the same method again restores the other
 * value. Serialization writes a count, then one indexed type name per object, and lets each object
 * store its own indexed fields; loading recreates the objects in the same order.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Globalization;
using System.Reflection;

namespace DrawTools
{
	#region GraphicsList.cs
	// <summary>
	// A collection of DrawObjects
	// </summary>
	[Serializable]
	public class GraphicsList : ISerializable
	{
        /// <summary>
        /// Serialization keys: the object count, and a prefix that gets the object's index appended
        /// (Type0, Type1, ...) to hold each object's type name.
        /// </summary>
        private const string entryCount = "Count";
        private const string entryType = "Type";

        /// <summary>
        /// Holds DrawObject instances only; index 0 is the frontmost object, because Add inserts at
        /// the start and Draw paints from the end.
        /// </summary>
        private ArrayList graphicsList;
		public GraphicsList()
		{
			graphicsList = new ArrayList();
		}

        // Constructs a GraphicsList object from a serialized stream.
        protected GraphicsList(SerializationInfo info, StreamingContext context)
        {
            // The version fields are reset first so that a stream without them leaves 0 rather
            // than values from an earlier load; GetInt32 throws on a missing key, and the empty
            // catch handles that.
            Form1.form.VerMajor = 0;
            Form1.form.VerMinor = 0;

            try
            {
                Form1.form.VerMajor = info.GetInt32("VerMajor");
                Form1.form.VerMinor = info.GetInt32("VerMinor");
            }
            catch (Exception)
            {

            }


            graphicsList = new ArrayList();

            // For a stream saved with three objects, Count is 3 and the loop reads Type0 to Type2,
            // passing i so each object reads its own indexed fields.
            int count = info.GetInt32(entryCount);
            for (int i = 0; i < count; i++)
            {
                string typename = info.GetString(string.Format(CultureInfo.InvariantCulture, "{0}{1}", entryType, i));
                // Only types in the executing assembly that are concrete DrawObject subclasses are
                // accepted; any other name stops the whole load with a SerializationException.
                Type type = Assembly.GetExecutingAssembly().GetType(typename, false);
                if (type == null || type.IsAbstract || !typeof(DrawObject).IsAssignableFrom(type))
                    throw new SerializationException("Unknown drawing object type: " + typename);
                // Needs a public parameterless constructor on the resolved type; the object's
                // state comes afterwards from LoadFromStream.
                object obj = Activator.CreateInstance(type);
                ((DrawObject)obj).LoadFromStream(info, i);
                graphicsList.Add(obj);
            }
        }

        // Serializes the DrawDocument object
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Stores the major and minor version of the running entry assembly, which the
            // serialization constructor copies into Form1.form when loading.
            Version ver = Assembly.GetEntryAssembly().GetName().Version;
            info.AddValue("VerMajor", ver.Major);
            info.AddValue("VerMinor", ver.Minor);
            info.AddValue(entryCount, graphicsList.Count);
            int counter = 0;
            foreach (DrawObject o in graphicsList)
            {
                // The full type name is written so that the loader's GetType lookup can resolve
                // it; the counter is the same index that SaveToStream uses for the object's own
                // keys.
                info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}", entryType, counter), o.GetType().FullName);
                o.SaveToStream(info, counter);
                counter++;
            }
        }

        public void Draw(System.Drawing.Graphics g)
		{
			int count = graphicsList.Count;
			// Paints from the last entry to the first, so index 0 is drawn last and appears on
			// top.
			for (int i = count-1; i >= 0; i--)
			{
				DrawObject o = (DrawObject)graphicsList[i];
				o.Draw(g);
			}
		}
		public bool Clear()
		{
			// Reports whether anything was removed, which lets the caller skip work when the list
			// was already empty.
			bool hadObjects = graphicsList.Count > 0;
			graphicsList.Clear();
			return hadObjects;
		}
		public int Count
		{
			get
			{
				return graphicsList.Count;
			}
		}
		public DrawObject this[int index]
		{
			get
			{
				// Returns null for an out-of-range index instead of throwing.
				if (index < 0 || index >= graphicsList.Count)
					return null;
				return (DrawObject)graphicsList[index];					
			}
		}
		public int SelectionCount
		{
			get
			{
				int count = 0;
				foreach (DrawObject o in graphicsList)
				{
					if (o.Selected)
						count++;
				}
				return count;
			}
		}
		/// <summary>
		/// index counts only selected objects in list order. For example, if positions 1 and 4 are
		/// selected, index 0 returns position 1 and index 1 returns position 4. Returns null when
		/// fewer objects are selected.
		/// </summary>
		public DrawObject GetSelectedObject(int index)
		{
			// Starts at -1 so that the first selected object matches index 0.
			int counter = -1;
			foreach (DrawObject o in graphicsList)
			{
				if (o.Selected)
				{
					counter++;
					if (counter == index)
						return o;
				}
			}
			return null;
		}
		public DrawObject[] GetSelectedObjects()
		{
			int counter = 0;
			// Sized by SelectionCount, so the array holds exactly the selected objects in
			// front-to-back order.
			DrawObject[] objects = new DrawObject[SelectionCount];
			foreach (DrawObject o in graphicsList)
			{
				if (o.Selected)
					objects[counter++] = o;
			}
			return objects;
		}
		public object[] GetSelectedProperties()
		{
			int counter = 0;
			// Collects each selected object's mProperties value in list order, with the same
			// indexing as GetSelectedObjects.
			object[] props = new object[SelectionCount];
			foreach (DrawObject o in graphicsList)
			{
				if (o.Selected)
					props[counter++] = o.mProperties;
			}
			return props;
		}
		/// <summary>
		/// Clones only the four listed types. A selected object of any other type gets no clone and
		/// does not advance counter, so those slots remain null at the end of the array.
		/// </summary>
		public DrawObject[] GetSelectedObjectsClone()
		{
			int counter = 0;
			DrawObject[] objects = new DrawObject[SelectionCount];
			foreach (DrawObject o in graphicsList)
			{
				if (o.Selected)
				{
                    if (o is DrawRectangle)
                        objects[counter] = (DrawObject)((DrawRectangle)o).Clone();
                    else if (o is DrawEllipse)
                        objects[counter] = (DrawObject)((DrawEllipse)o).Clone();
                    else if (o is DrawLine)
                        objects[counter] = (DrawObject)((DrawLine)o).Clone();
                    else if (o is DrawBarcode)
                        objects[counter] = (DrawObject)((DrawBarcode)o).Clone();
                    // ClonableFrom links the copy to the live object; the undo methods match on
                    // this link when they swap values back.
                    if (objects[counter] != null)
                    {
                        objects[counter].ClonableFrom = o;
                        counter++;
                    }
				}
			}
			return objects;
		}

        /// <summary>
        /// Like the overload above, but also writes value into the named property of each clone,
        /// leaving the originals unchanged. The undo swap can then install the new value. The cast
        /// must fit the label, for example a Font for TextFont, or an InvalidCastException is
        /// thrown. An unrecognised label leaves the clone as an unchanged copy.
        /// </summary>
        public DrawObject[] GetSelectedObjectsClone(object value,string label)
        {
            int counter = 0;
            DrawObject[] objects = new DrawObject[SelectionCount];
            foreach (DrawObject o in graphicsList)
            {
                if (o.Selected)
                {
                    if (o is DrawRectangle)
                        objects[counter] = (DrawObject)((DrawRectangle)o).Clone();
                    else if (o is DrawEllipse)
                        objects[counter] = (DrawObject)((DrawEllipse)o).Clone();
                    else if (o is DrawLine)
                        objects[counter] = (DrawObject)((DrawLine)o).Clone();
                    else if (o is DrawBarcode)
                        objects[counter] = (DrawObject)((DrawBarcode)o).Clone();
                    if (objects[counter] != null)
                    {
                        objects[counter].ClonableFrom = o;
                        switch (label)
                        {
                            case "Color":
                                objects[counter].Color = (Color)value;
                                break;
                            case "bgColor":
                                objects[counter].bgColor = (Color)value;
                                break;
                            case "TextColor":
                                objects[counter].TextColor = (Color)value;
                                break;
                            case "TextFont":
                                objects[counter].TextFont = (Font)value;
                                break;
                            case "PenWidth":
                                objects[counter].PenWidth = (int)value;
                                break;
                            case "Text":
                                objects[counter].Text = (string)value;
                                break;
                        }
                        counter++;
                    }
                }
            }
            return objects;
        }

		/// <summary>
		/// Inserts at index 0, so a newly added object becomes the frontmost.
		/// </summary>
		public void Add(DrawObject obj)
		{
			graphicsList.Insert(0,obj);
		}
		public void Add(DrawObject[] objects)
		{
			int objCount = objects.Length; 
			// Inserts from the last element to the first, so objects[0] ends at index 0 and the
			// array's order is kept at the front of the list.
			for (int i = objCount-1; i >= 0; i--)
				graphicsList.Insert(0,objects[i]);
		}
		public void SelectInRectangle(Rectangle rectangle)
		{
			// Clears the selection first, so the rectangle replaces the selection instead of
			// adding to it.
			UnselectAll();
			foreach (DrawObject o in graphicsList)
			{
				if (o.IntersectsWith(rectangle))
					o.Selected = true;
			}
		}
		public void UnselectAll()
		{
			foreach (DrawObject o in graphicsList)
			{
				o.Selected=false;
			}
		}
		public void SelectAll()
		{
			foreach (DrawObject o in graphicsList)
			{
				o.Selected=true;
			}		
		}
		public bool DeleteSelection()
		{
			bool result = false; 
			int count = graphicsList.Count;
			// Walks backward so that RemoveAt does not shift entries that have not been visited
			// yet.
			for (int i = count-1; i >= 0; i--)
			{
				if (((DrawObject)graphicsList[i]).Selected)
				{
					graphicsList.RemoveAt(i);
					result = true;
				}
			}
			return result;
		}
        /// <summary>
        /// Removes only the first Equals match found from the back of the list, then stops.
        /// </summary>
        public void DeleteObject(DrawObject o)
        {
            int count = graphicsList.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                if (((DrawObject)graphicsList[i]).Equals(o))
                {
                    graphicsList.RemoveAt(i);
                    return;
                }
            }
        }
        /// <summary>
        /// Removes every list entry that equals any element of objects; the loop runs backward so
        /// removals do not disturb the indices still to visit.
        /// </summary>
        public void DeleteObject(DrawObject[] objects)
        {
            int count = graphicsList.Count;
            int count2 = objects.Length;
            for (int i = count - 1; i >= 0; i--)
            {
                for (int j = 0; j < count2; j++)
                {
                    if (((DrawObject)graphicsList[i]).Equals(objects[j]))
                    {
                        graphicsList.RemoveAt(i);
                        count = graphicsList.Count;
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Swaps geometry between each clone and the live object it was cloned from, so the clone
        /// then holds the undone value and the same call performs redo. Lines exchange start and
        /// end points. Every other type is treated as DrawRectangle and exchanges its rectangle,
        /// which throws if the object is not one.
        /// </summary>
        public void MoveObjectUndo(DrawObject[] objects)
        {
            int count = graphicsList.Count;
            int count2 = objects.Length;
            for (int i = count - 1; i >= 0; i--)
            {
                for (int j = 0; j < count2; j++)
                {
                    // Matching is done through ClonableFrom, so only clones made by
                    // GetSelectedObjectsClone find their live object.
                    if (graphicsList[i].Equals(objects[j].ClonableFrom))
                    {
                        if (objects[j] is DrawLine)
                        {
                            if (objects[j].ClonableFrom == null) break;
                            PointF tmp = ((DrawLine)(objects[j].ClonableFrom)).StartPT;
                            PointF tmp1 = ((DrawLine)(objects[j].ClonableFrom)).EndPT;
                            ((DrawLine)(graphicsList[i])).StartPT = ((DrawLine)(objects[j])).StartPT;
                            ((DrawLine)(graphicsList[i])).EndPT = ((DrawLine)(objects[j])).EndPT;
                            ((DrawLine)(objects[j])).StartPT = tmp;
                            ((DrawLine)(objects[j])).EndPT = tmp1;
                            // Stops at the first matching clone for this list entry and moves on
                            // to the next entry.
                            break;
                        }
                        else
                        {
                            if (objects[j].ClonableFrom == null) break;
                            RectangleF tmp = ((DrawRectangle)(objects[j].ClonableFrom)).GetRect;
                            ((DrawRectangle)(objects[j].ClonableFrom)).GetRect = ((DrawRectangle)(objects[j])).GetRect;
                            ((DrawRectangle)(objects[j])).GetRect = tmp;
                            break;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// The command is cast to ResizeFrameCommand to get its clones, and its concrete type
        /// chooses which property is swapped. For example, a ForeColorFramesCommand exchanges Color
        /// between the clone and the live object. A command of none of the listed types changes
        /// nothing.
        /// </summary>
        public void PropertyObjectUndo(UndoSupport.UndoCommand command)
        {

            Color tmp;
            DrawObject[] objects = ((ResizeFrameCommand)command).GetObjects();
            int count = graphicsList.Count;
            int count2 = objects.Length;
            for (int i = count - 1; i >= 0; i--)
            {
                for (int j = 0; j < count2; j++)
                {
                    if (graphicsList[i].Equals(objects[j].ClonableFrom))
                    {
                        if (objects[j].ClonableFrom == null) break;


                        if (command is ForeColorFramesCommand)
                        {
                            tmp = objects[j].ClonableFrom.Color;
                            objects[j].ClonableFrom.Color = objects[j].Color;
                            objects[j].Color = tmp;
                            break;
                        }
                        else if (command is BackColorFramesCommand)
                        {
                            tmp = objects[j].ClonableFrom.bgColor;
                            objects[j].ClonableFrom.bgColor = objects[j].bgColor;
                            objects[j].bgColor = tmp;
                            break;
                        }
                        else if (command is TextColorFramesCommand)
                        {
                            tmp = objects[j].ClonableFrom.TextColor;
                            objects[j].ClonableFrom.TextColor = objects[j].TextColor;
                            objects[j].TextColor = tmp;
                            break;
                        }
                        else if (command is TextFontFramesCommand)
                        {
                            Font fnt = objects[j].ClonableFrom.TextFont;
                            objects[j].ClonableFrom.TextFont = objects[j].TextFont;
                            objects[j].TextFont = fnt;
                            break;
                        }                        
                        else if (command is TextFramesCommand)
                        {
                            String text = objects[j].ClonableFrom.Text;
                            objects[j].ClonableFrom.Text = objects[j].Text;
                            objects[j].Text = text;
                            break;
                        }
                        else if (command is PenWidthFramesCommand)
                        {
                            int penWidth = objects[j].ClonableFrom.PenWidth;
                            objects[j].ClonableFrom.PenWidth = objects[j].PenWidth;
                            objects[j].PenWidth = penWidth;
                            break;
                        }
                        // Reached when the command type matched no branch; it leaves the objects
                        // unchanged.
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Uses reflection to swap the barcode property named by command.Label. The live value goes
        /// into command.Value and the stored value onto the object, so calling this again reverses
        /// the change. Nothing happens if the object has no property with that name.
        /// </summary>
        public void PropertyBarcodeObjectUndo(BarcodeFramesCommand command)
        {

            DrawObject[] objects = command.GetObjects();
            DrawBarcode o;
            int count = graphicsList.Count;
            int count2 = objects.Length;
            for (int i = count - 1; i >= 0; i--)
            {
                for (int j = 0; j < count2; j++)
                {
                    if (graphicsList[i].Equals(objects[j].ClonableFrom))
                    {
                        if (objects[j].ClonableFrom == null) break;

                        o = (DrawBarcode)objects[j].ClonableFrom;
                        System.Reflection.PropertyInfo property = o.GetType().GetProperty(command.Label);
                        if (property == null) break;
                        object value = command.Value;
                        // The empty argument array is the index list for a non-indexed property.
                        command.Value = property.GetValue(o, new object[0]);
                        property.SetValue(o, value, new object[0]);

                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Exchanges vertical text alignment between each clone and its live object; both must be
        /// DrawRectangle instances.
        /// </summary>
        public void TextAlignObjectVUndo(ChangeTextAlignVCommand command)
        {

            DrawObject[] objects = command.GetObjects();            
            int count = graphicsList.Count;
            int count2 = objects.Length;
            for (int i = count - 1; i >= 0; i--)
            {
                for (int j = 0; j < count2; j++)
                {
                    if (graphicsList[i].Equals(objects[j].ClonableFrom))
                    {
                        if (objects[j].ClonableFrom == null) break;

                        StringAlignment alignment = ((DrawRectangle)objects[j].ClonableFrom).VerticalAlignment;
                        ((DrawRectangle)objects[j].ClonableFrom).VerticalAlignment = ((DrawRectangle)objects[j]).VerticalAlignment;
                        ((DrawRectangle)objects[j]).VerticalAlignment = alignment;
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Same swap as TextAlignObjectVUndo, but for horizontal alignment.
        /// </summary>
        public void TextAlignObjectHUndo(ChangeTextAlignHCommand command)
        {

            DrawObject[] objects = command.GetObjects();
            int count = graphicsList.Count;
            int count2 = objects.Length;
            for (int i = count - 1; i >= 0; i--)
            {
                for (int j = 0; j < count2; j++)
                {
                    if (graphicsList[i].Equals(objects[j].ClonableFrom))
                    {
                        if (objects[j].ClonableFrom == null) break;

                        StringAlignment alignment = ((DrawRectangle)objects[j].ClonableFrom).HorizontalAlignment;
                        ((DrawRectangle)objects[j].ClonableFrom).HorizontalAlignment = ((DrawRectangle)objects[j]).HorizontalAlignment;
                        ((DrawRectangle)objects[j]).HorizontalAlignment = alignment;
                        break;
                    }
                }

            }
        }


        /// <summary>
        /// A resize changes the same rectangle or line points as a move, so the move swap also
        /// restores it.
        /// </summary>
        public void ResizeObjectUndo(DrawObject[] objects)
        {
            MoveObjectUndo(objects);
        }
		public void PasteFromClipboard(DrawObject[] objects)
		{
			// A null or empty array leaves both the list and the selection unchanged.
			if (objects != null && objects.Length > 0)
			{
				// Clearing the selection first means that, once the loop ends, only the pasted
				// objects are selected.
				UnselectAll();
				foreach (DrawObject o in objects)
				{
					// Cloning again keeps the objects passed in separate from the list, so the
					// same array can be pasted more than once.
					DrawObject newObject = (DrawObject)o.Clone();
					newObject.Selected = true;
					graphicsList.Add(newObject);
					// Called after each append, so every pasted object is brought to the front
					// together with the earlier ones, which are still selected.
					MoveSelectionToFront();
				}
			}
		}
		/// <summary>
		/// Keeps the relative order of the selected objects. For [A, B, S1, S2] with S1 and S2
		/// selected, the backward pass collects [S2, S1]; inserting each at 0 gives [S1, S2, A, B].
		/// Returns true only if something was selected.
		/// </summary>
		public bool MoveSelectionToFront()
		{
			int objCount, i;
			ArrayList selectedObjects = new ArrayList();
			objCount = graphicsList.Count;
			for (i=objCount-1; i>=0 ; i--)
			{
				if (((DrawObject)graphicsList[i]).Selected)
				{
					selectedObjects.Add(graphicsList[i]);
					graphicsList.RemoveAt(i);
				}
			}
			objCount = selectedObjects.Count;
			for (i=0; i<objCount; i++)
				graphicsList.Insert(0,selectedObjects[i]);
			return objCount > 0;
		}
		/// <summary>
		/// Mirrors MoveSelectionToFront but appends at the end. For [S1, A, S2, B], the backward
		/// pass collects [S2, S1], and appending from the last collected gives [A, B, S1, S2].
		/// Returns true only if something was selected.
		/// </summary>
		public bool MoveSelectionToBack()
		{
			int objCount, i;
			ArrayList selectedObjects = new ArrayList();
			objCount = graphicsList.Count;
			for (i=objCount-1; i>=0 ; i--)
			{
				if (((DrawObject)graphicsList[i]).Selected)
				{
					selectedObjects.Add(graphicsList[i]);
					graphicsList.RemoveAt(i);
				}
			}
			objCount = selectedObjects.Count;
			for (i=objCount-1; i>=0 ; i--)
				graphicsList.Add(selectedObjects[i]);
			return objCount > 0;
		}
		private GraphicsProperties GetProperties()
		{
			GraphicsProperties props = new GraphicsProperties();
			int nSelected = SelectionCount;
			if (nSelected < 1)
				return props;
			DrawObject o = GetSelectedObject(0);
			int color = o.Color.ToArgb();
			int bgcolor = o.bgColor.ToArgb();		
			int width = o.PenWidth;
			bool sameColor = true;
			bool samebgColor = true;
			bool sameWidth = true;
			for (int i=1; i<nSelected; i++)
			{
				if (GetSelectedObject(i).Color.ToArgb() != color)
					sameColor = false;
				if (GetSelectedObject(i).bgColor.ToArgb() != bgcolor)
					samebgColor = false;
				if (GetSelectedObject(i).PenWidth != width)
					sameWidth = false;
			}
			if (sameColor)
			{
				props.ColorDefined = true;
				props.Color = Color.FromArgb(color);
			}
			if (samebgColor)
			{
				props.bgColorDefined = true;
				props.bgColor = Color.FromArgb(bgcolor);
			}
			if (sameWidth)
			{
				props.PenWidthDefined = true;
				props.PenWidth = width;
			}
			return props;
		}
		private void ApplyProperties(GraphicsProperties properties)
		{
			foreach (DrawObject o in graphicsList)
			{
				if (o.Selected)
				{
					if (properties.ColorDefined)
					{
						o.Color = properties.Color;
						DrawObject.LastUsedColor = properties.Color;
					}
					if (properties.bgColorDefined)
					{
						o.bgColor = properties.bgColor;
					}
					if (properties.PenWidthDefined)
					{
						o.PenWidth = properties.PenWidth;
						DrawObject.LastUsedPenWidth = properties.PenWidth;
					}
				}
			}
		}
		public bool ShowPropertiesDialog(IWin32Window parent)
		{
            return true;
		}
        public bool ShowTextInputDialog(DrawObject o, IWin32Window parent)
        {
            // Reports false unless exactly one object is selected.
            if (SelectionCount != 1)
                return false;            

            return true;
        }

	}
	// It´s a "helper" class for the PropertiesDialog
	public class GraphicsProperties
	{
		/// <summary>
		/// Each Defined flag says whether its matching value below is meaningful; PenWidth stays -1
		/// when no width has been set.
		/// </summary>
		public bool ColorDefined = false;
		public bool PenWidthDefined = false;
		public bool bgColorDefined = false;
		public Color Color = new Color();
		public int PenWidth = -1;
		public Color bgColor = new Color();
	}
	#endregion
}
