/*
 * Builds the window and sends menu items, tool bar buttons and canvas shortcut keys to the draw
 * area. The undo manager records each edit. For grid edits, gridBefore holds copies of the
 * selection; UpdateGrid refreshes them after each selection change, and RecordGridChange turns
 * them into the command that restores them. Drawings are read and written whole with
 * BinaryFormatter; fileName and dirty drive the title bar and the discard prompt. Printing lays
 * the drawing into each cell of the label sheet, numbering the cells across pages.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using iBarcoder;
using UndoSupport;

namespace DrawTools
{
	/// <summary>
	/// The main window: menus, tool bar, the label canvas in a scrolling panel and the property
	/// grid beside it.
	/// </summary>
	public class Form1 : Form
	{
		/// <summary>
		/// Set to the most recently constructed window.
		/// </summary>
		public static Form1 form;

		/// <summary>
		/// Version of the drawing being read; a new drawing has the running program's.
		/// </summary>
		public int VerMajor;
		public int VerMinor;
		public UndoManager undoManager = new UndoManager();

		private DrawArea drawArea = new DrawArea();
		private Panel panel = new Panel();
		private PropertyGrid propertyGrid = new PropertyGrid();
		private ToolStrip toolStrip = new ToolStrip();
		private ToolStripMenuItem undoItem, redoItem;
		private labelArray labels;
		private string fileName;
		private bool dirty;
		/// <summary>
		/// Private copies taken at Copy time; the system clipboard is not used.
		/// </summary>
		private DrawObject[] clipboard;
		/// <summary>
		/// Starts empty, so a grid edit before any UpdateGrid records a command over no objects.
		/// </summary>
		private DrawObject[] gridBefore = new DrawObject[0];

		public Form1()
		{
			form = this;
			Version ver = Assembly.GetExecutingAssembly().GetName().Version;
			VerMajor = ver.Major;
			VerMinor = ver.Minor;

			Text = "DrawTools";
			Size = new Size(1000, 700);
			panel.Dock = DockStyle.Fill;
			panel.AutoScroll = true;
			panel.BackColor = Color.Gray;
			panel.Controls.Add(drawArea);
			drawArea.Location = new Point(10, 10);
			propertyGrid.Dock = DockStyle.Right;
			propertyGrid.Width = 300;
			propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGrid_PropertyValueChanged);

			Controls.Add(panel);
			Controls.Add(propertyGrid);
			Controls.Add(toolStrip);
			Controls.Add(MakeMenu());
			MakeToolBar();

			// The canvas gets its owner and grid after the menu and tool bar exist, because
			// ActiveTool notifies the form.
			drawArea.Initialize(this, propertyGrid);
			labels = new labelArray();
			// Starts with the first format in the list; setting it sizes the canvas.
			drawArea.label = (labelData)labels[0];
			undoManager.Changed += new EventHandler(undoManager_Changed);
			// Called once by hand so the Undo and Redo items start with the manager's texts and
			// enabled states.
			undoManager_Changed(this, EventArgs.Empty);
			UpdateTitle();
		}

		public DrawArea DrawArea { get { return drawArea; } }
		public labelArray Labels { get { return labels; } }

		private MenuStrip MakeMenu()
		{
			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem file = new ToolStripMenuItem("&File");
			file.DropDownItems.Add(Item("&New", Keys.Control | Keys.N, delegate { NewDrawing(); }));
			file.DropDownItems.Add(Item("&Open...", Keys.Control | Keys.O, delegate { Open(); }));
			file.DropDownItems.Add(Item("&Save", Keys.Control | Keys.S, delegate { Save(false); }));
			file.DropDownItems.Add(Item("Save &As...", Keys.None, delegate { Save(true); }));
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add(Item("&Label Format...", Keys.None, delegate { ChooseLabelFormat(); }));
			file.DropDownItems.Add(Item("Print Pre&view...", Keys.None, delegate { PrintPreview(); }));
			file.DropDownItems.Add(Item("&Print...", Keys.Control | Keys.P, delegate { Print(); }));
			file.DropDownItems.Add(Item("&Export Barcode...", Keys.None, delegate { ExportBarcode(); }));
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add(Item("E&xit", Keys.None, delegate { Close(); }));

			ToolStripMenuItem edit = new ToolStripMenuItem("&Edit");
			undoItem = Item("&Undo", Keys.Control | Keys.Z, delegate { Undo(); });
			redoItem = Item("&Redo", Keys.Control | Keys.Y, delegate { Redo(); });
			edit.DropDownItems.Add(undoItem);
			edit.DropDownItems.Add(redoItem);
			edit.DropDownItems.Add(new ToolStripSeparator());
			edit.DropDownItems.Add(Item("&Copy", Keys.Control | Keys.C, delegate { Copy(); }));
			edit.DropDownItems.Add(Item("&Paste", Keys.Control | Keys.V, delegate { Paste(); }));
			edit.DropDownItems.Add(Item("&Delete", Keys.None, delegate { DeleteSelection(); }));
			edit.DropDownItems.Add(Item("Select &All", Keys.Control | Keys.A, delegate { SelectAll(); }));
			edit.DropDownItems.Add(new ToolStripSeparator());
			edit.DropDownItems.Add(Item("Bring to &Front", Keys.None, delegate { ToFront(true); }));
			edit.DropDownItems.Add(Item("Send to &Back", Keys.None, delegate { ToFront(false); }));

			ToolStripMenuItem view = new ToolStripMenuItem("&View");
			// 1.25 and 0.8 cancel each other, so Zoom In then Zoom Out returns to about the same
			// zoom.
			view.DropDownItems.Add(Item("Zoom &In", Keys.Control | Keys.Oemplus, delegate { Zoom(1.25f); }));
			view.DropDownItems.Add(Item("Zoom &Out", Keys.Control | Keys.OemMinus, delegate { Zoom(0.8f); }));

			ToolStripMenuItem tools = new ToolStripMenuItem("&Tools");
			foreach (DrawArea.DrawToolType t in ToolTypes)
			{
				// A copy for each pass, so each delegate captures its own tool and not the shared
				// loop variable.
				DrawArea.DrawToolType tool = t;
				tools.DropDownItems.Add(Item(t.ToString(), Keys.None, delegate { drawArea.ActiveTool = tool; }));
			}
			menu.Items.AddRange(new ToolStripItem[] { file, edit, view, tools });
			MainMenuStrip = menu;
			return menu;
		}

		/// <summary>
		/// Every tool except the NumberOfDrawTools count, in the order used by both the menu and
		/// the tool bar.
		/// </summary>
		private static readonly DrawArea.DrawToolType[] ToolTypes = {
			DrawArea.DrawToolType.Pointer, DrawArea.DrawToolType.Rectangle, DrawArea.DrawToolType.Ellipse,
			DrawArea.DrawToolType.Line, DrawArea.DrawToolType.Barcode, DrawArea.DrawToolType.Rotate };

		/// <summary>
		/// Keys that the grid's text boxes use too: they reach these items only from the canvas.
		/// </summary>
		private static readonly Keys[] CanvasKeys = { Keys.Control | Keys.Z, Keys.Control | Keys.Y,
			Keys.Control | Keys.C, Keys.Control | Keys.V, Keys.Control | Keys.A };
		/// <summary>
		/// Canvas keys mapped to their menu items, for CanvasShortcut.
		/// </summary>
		private System.Collections.Generic.Dictionary<Keys, ToolStripMenuItem> canvasShortcuts =
			new System.Collections.Generic.Dictionary<Keys, ToolStripMenuItem>();

		private ToolStripMenuItem Item(string text, Keys keys, EventHandler handler)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text, null, handler);
			// Canvas keys only show a shortcut text, for example "Ctrl+Z"; they are not set as
			// ShortcutKeys, so the menu does not take them from a grid text box. Other keys,
			// including Keys.None, become real shortcuts.
			if (Array.IndexOf(CanvasKeys, keys) >= 0)
			{
				item.ShortcutKeyDisplayString = "Ctrl+" + (keys & Keys.KeyCode);
				canvasShortcuts[keys] = item;
			}
			else
				item.ShortcutKeys = keys;
			return item;
		}

		/// <summary>
		/// Carries out the menu item of a key pressed on the canvas; false when there is none.
		/// </summary>
		public bool CanvasShortcut(Keys keys)
		{
			ToolStripMenuItem item;
			// Returns true even when the item is disabled, so the key is used up and does not
			// reach the tool.
			if (!canvasShortcuts.TryGetValue(keys, out item))
				return false;
			if (item.Enabled)
				item.PerformClick();
			return true;
		}

		private void MakeToolBar()
		{
			foreach (DrawArea.DrawToolType t in ToolTypes)
			{
				DrawArea.DrawToolType tool = t;
				ToolStripButton button = new ToolStripButton(t.ToString());
				button.Tag = t;
				button.Click += delegate { drawArea.ActiveTool = tool; };
				toolStrip.Items.Add(button);
			}
			ToolChanged();
		}

		/// <summary>
		/// Checks the tool bar button of the active tool.
		/// </summary>
		public void ToolChanged()
		{
			// Every button added by MakeToolBar has a DrawToolType as its Tag, which the cast
			// needs.
			foreach (ToolStripItem item in toolStrip.Items)
				if (item is ToolStripButton)
					((ToolStripButton)item).Checked = (DrawArea.DrawToolType)item.Tag == drawArea.ActiveTool;
		}

		public void SetDirty()
		{
			dirty = true;
			UpdateTitle();
		}

		private void UpdateTitle()
		{
			// For example "DrawTools - a.lbl *" for an edited file, or "DrawTools - Untitled" for
			// a new clean drawing.
			Text = "DrawTools - " + (fileName == null ? "Untitled" : Path.GetFileName(fileName)) + (dirty ? " *" : "");
		}

		/// <summary>
		/// Shows the selection in the grid and keeps copies of it, the values before the next
		/// grid change.
		/// </summary>
		public void UpdateGrid()
		{
			// Only the selection is shown and copied; nothing is recorded for undo.
			drawArea.PropSelectOblects();
			gridBefore = drawArea.GraphicsList.GetSelectedObjectsClone();
		}

		private void undoManager_Changed(object sender, EventArgs e)
		{
			undoItem.Text = undoManager.UndoText;
			undoItem.Enabled = undoManager.CanUndo;
			redoItem.Text = undoManager.RedoText;
			redoItem.Enabled = undoManager.CanRedo;
		}

		#region Undo
		/// <summary>
		/// Records a change made in the grid as the command that undoes it.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// Only the property's name is passed on; the old values come from gridBefore.
			GridValueChanged(e.ChangedItem.PropertyDescriptor.Name);
		}

		/// <summary>
		/// After the grid changed the entry name of the selected objects: records the command that
		/// undoes it, then shows the change. The command holds the copies of the selection taken
		/// before the change (Mono's grid reports the new value as the old one).
		/// </summary>
		public void GridValueChanged(string name)
		{
			// Recorded first, while gridBefore still holds the values from before the change; the
			// new copies are taken afterwards.
			RecordGridChange(name);
			SetDirty();
			// Refresh keeps the grid's place; it reads the entries again, rebuilt or not.
			propertyGrid.Refresh();
			gridBefore = drawArea.GraphicsList.GetSelectedObjectsClone();
			drawArea.InvalidateArea();
		}

		private void RecordGridChange(string name)
		{
			UndoCommand command = null;
			switch (name)
			{
				// Each named entry maps to its command, built on the copies from before the
				// change; StartPoint and EndPoint use the move command.
				case "Color":
					command = new ForeColorFramesCommand(gridBefore);
					break;
				case "BackColor":
					command = new BackColorFramesCommand(gridBefore);
					break;
				case "PenWidth":
					command = new PenWidthFramesCommand(gridBefore);
					break;
				case "TextColor":
					command = new TextColorFramesCommand(gridBefore);
					break;
				case "TextFont":
					command = new TextFontFramesCommand(gridBefore);
					break;
				case "Text":
					command = new TextFramesCommand(gridBefore);
					break;
				case "HorizontalAlignment":
					command = new ChangeTextAlignHCommand(gridBefore);
					break;
				case "VerticalAlignment":
					command = new ChangeTextAlignVCommand(gridBefore);
					break;
				case "Rectangle":
					command = new ResizeFrameCommand(gridBefore);
					break;
				case "StartPoint":
				case "EndPoint":
					command = new MoveFramesCommand(gridBefore);
					break;
				default:
					// For any other name, the first barcode copy that has a public property of
					// that name sets Label and takes its old Value, and the command holds only the
					// barcode copies. If no barcode has the property, nothing is recorded.
					foreach (DrawObject o in gridBefore)
					{
						PropertyInfo property = o.GetType().GetProperty(name);
						if (o is DrawBarcode && property != null)
						{
							// the command holds the barcodes of the selection alone
							BarcodeFramesCommand barcodeCommand = new BarcodeFramesCommand(
								Array.FindAll(gridBefore, delegate(DrawObject b) { return b is DrawBarcode; }));
							barcodeCommand.Label = name;
							barcodeCommand.Value = property.GetValue(o, null);
							command = barcodeCommand;
							break;
						}
					}
					break;
			}
			if (command != null)
				undoManager.AddUndoCommand(command, this);
		}

		public void Undo()
		{
			// The same Execute serves both directions; the flag only reverses add and delete.
			Execute(undoManager.Undo(this), true);
		}

		public void Redo()
		{
			Execute(undoManager.Redo(this), false);
		}

		/// <summary>
		/// Carries a command out through the GraphicsList. The swaps serve undo and redo alike.
		/// </summary>
		private void Execute(IUndoable command, bool undo)
		{
			GraphicsList list = drawArea.GraphicsList;
			// Add and delete commands run in the direction the flag gives: undoing an add deletes,
			// and undoing a delete adds back.
			if (command is AddNewFrameCommand)
			{
				DrawObject o = ((AddNewFrameCommand)command).GetObject();
				if (undo)
					list.DeleteObject(o);
				else
					list.Add(o);
			}
			else if (command is DelSelectedFramesCommand)
			{
				DrawObject[] objects = ((DelSelectedFramesCommand)command).GetObjects();
				if (undo)
					list.Add(objects);
				else
					list.DeleteObject(objects);
			}
			else if (command is MoveFramesCommand)
				list.MoveObjectUndo(((MoveFramesCommand)command).GetObjects());
			else if (command is ForeColorFramesCommand || command is BackColorFramesCommand || command is TextColorFramesCommand
				|| command is TextFontFramesCommand || command is TextFramesCommand || command is PenWidthFramesCommand)
				list.PropertyObjectUndo((UndoCommand)command);
			else if (command is ResizeFrameCommand)
				list.ResizeObjectUndo(((ResizeFrameCommand)command).GetObjects());
			else if (command is BarcodeFramesCommand)
				list.PropertyBarcodeObjectUndo((BarcodeFramesCommand)command);
			else if (command is ChangeTextAlignHCommand)
				list.TextAlignObjectHUndo((ChangeTextAlignHCommand)command);
			else if (command is ChangeTextAlignVCommand)
				list.TextAlignObjectVUndo((ChangeTextAlignVCommand)command);
			else
				return;
			// Every barcode in the list rebuilds its grid entries, since a swap may have changed
			// its type-dependent entries.
			for (int i = 0; i < list.Count; i++)
				if (list[i] is DrawBarcode)
					((DrawBarcode)list[i]).refreshProperties();
			SetDirty();
			UpdateGrid();
			drawArea.InvalidateArea();
		}
		#endregion

		#region Edit and view
		private void DeleteSelection()
		{
			drawArea.Focus();
			if (drawArea.GraphicsList.SelectionCount > 0)
			{
				// A new ToolPointer with a Delete key press deletes by the pointer tool's path,
				// whichever tool is active. Focus is taken first, as for a canvas key press.
				new ToolPointer(drawArea).OnKeyDown(new KeyEventArgs(Keys.Delete));
				UpdateGrid();
			}
		}

		public void Copy()
		{
			// Cloned now, so later edits to the objects do not change what a paste puts in.
			clipboard = drawArea.GraphicsList.GetSelectedObjects();
			for (int i = 0; i < clipboard.Length; i++)
				clipboard[i] = (DrawObject)clipboard[i].Clone();
		}

		public void Paste()
		{
			// Called even with no clipboard; undo commands are recorded only when something was
			// pasted.
			drawArea.GraphicsList.PasteFromClipboard(clipboard);
			if (clipboard == null || clipboard.Length == 0)
				return;
			// each pasted object, back to front, so that redo stacks them again as pasted
			DrawObject[] pasted = drawArea.GraphicsList.GetSelectedObjects();
			for (int i = pasted.Length - 1; i >= 0; i--)
				undoManager.AddUndoCommand(new AddNewFrameCommand(pasted[i]), this);
			SetDirty();
			UpdateGrid();
			drawArea.InvalidateArea();
		}

		public void SelectAll()
		{
			drawArea.GraphicsList.SelectAll();
			UpdateGrid();
			drawArea.InvalidateArea();
		}

		public void ToFront(bool front)
		{
			// Marks the drawing dirty and repaints only when the list reports that the order
			// changed.
			if (front ? drawArea.GraphicsList.MoveSelectionToFront() : drawArea.GraphicsList.MoveSelectionToBack())
			{
				SetDirty();
				drawArea.InvalidateArea();
			}
		}

		public void Zoom(float factor)
		{
			// Factors multiply: two Zoom Ins from 1 give 1.5625.
			drawArea.ZoomF = drawArea.ZoomF * factor;
		}
		#endregion

		#region File
		private bool ConfirmDiscard()
		{
			// True when there is nothing unsaved or the user chooses OK.
			return !dirty || MessageBox.Show(this, "Discard the changes to this drawing?", Text,
				MessageBoxButtons.OKCancel) == DialogResult.OK;
		}

		public void NewDrawing()
		{
			if (!ConfirmDiscard())
				return;
			SetDrawing(new GraphicsList(), null);
		}

		/// <summary>
		/// Replaces the whole drawing; the undo history is cleared because its commands refer to
		/// the old objects.
		/// </summary>
		private void SetDrawing(GraphicsList list, string name)
		{
			drawArea.GraphicsList = list;
			fileName = name;
			dirty = false;
			undoManager.Clear(this);
			UpdateTitle();
			UpdateGrid();
			drawArea.InvalidateArea();
		}

		private const string FileFilter = "Label drawings (*.lbl)|*.lbl|All files (*.*)|*.*";

		private void Open()
		{
			if (!ConfirmDiscard())
				return;
			// A refused discard prompt stops before the dialog opens.
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = FileFilter;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				OpenFile(dialog.FileName);
		}

		/// <summary>
		/// Reads a drawing and joins its objects to the draw area; barcodes rebuild their grid
		/// entries for their own type.
		/// </summary>
		public void OpenFile(string name)
		{
			GraphicsList list;
			using (FileStream stream = new FileStream(name, FileMode.Open, FileAccess.Read))
				list = (GraphicsList)new BinaryFormatter().Deserialize(stream);
			// After reading, the version fields return to those of the running program.
			Version ver = Assembly.GetExecutingAssembly().GetName().Version;
			VerMajor = ver.Major;
			VerMinor = ver.Minor;
			for (int i = 0; i < list.Count; i++)
			{
				// Read objects have no draw area of their own, so each is given this one.
				list[i].drawarea = drawArea;
				if (list[i] is DrawBarcode)
					((DrawBarcode)list[i]).refreshProperties();
			}
			SetDrawing(list, name);
		}

		private void Save(bool saveAs)
		{
			string name = fileName;
			// Save As, or a drawing with no file name yet, asks for a name; cancelling leaves the
			// name and dirty flag as they were.
			if (saveAs || name == null)
			{
				SaveFileDialog dialog = new SaveFileDialog();
				dialog.Filter = FileFilter;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				name = dialog.FileName;
			}
			SaveFile(name);
		}

		public void SaveFile(string name)
		{
			// FileMode.Create replaces an existing file. dirty is cleared only after Serialize
			// returns without throwing.
			using (FileStream stream = new FileStream(name, FileMode.Create))
				new BinaryFormatter().Serialize(stream, drawArea.GraphicsList);
			fileName = name;
			dirty = false;
			UpdateTitle();
		}

		private void ChooseLabelFormat()
		{
			LabelFormatDialog dialog = new LabelFormatDialog(labels, drawArea.label);
			if (dialog.ShowDialog(this) == DialogResult.OK)
				drawArea.label = dialog.Selected;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Only a close started by the user can be cancelled by the prompt.
			if (e.CloseReason == CloseReason.UserClosing && !ConfirmDiscard())
				e.Cancel = true;
			base.OnFormClosing(e);
		}
		#endregion

		#region Print and export
		/// <summary>
		/// Cell number counted across all pages of one job; it is the index passed to Print.
		/// </summary>
		private int printIndex;

		/// <summary>
		/// A sheet of the current label format for each page; every cell gets the drawing.
		/// </summary>
		public PrintDocument MakePrintDocument()
		{
			PrintDocument document = new PrintDocument();
			document.DocumentName = fileName == null ? "Labels" : Path.GetFileName(fileName);
			// Reset at the start of each job, so a print after a preview starts again at 0.
			document.BeginPrint += delegate { printIndex = 0; };
			document.PrintPage += new PrintPageEventHandler(document_PrintPage);
			return document;
		}

		/// <summary>
		/// Labels the job prints: the largest end index of the enabled sequences, or one sheet.
		/// </summary>
		private int LabelCount()
		{
			labelData label = drawArea.label;
			// One full sheet at least: 3 across by 10 down gives 30. An enabled sequence ending at
			// 45 raises it to 45.
			int count = label.across * label.down;
			GraphicsList list = drawArea.GraphicsList;
			for (int i = 0; i < list.Count; i++)
			{
				DrawBarcode barcode = list[i] as DrawBarcode;
				if (barcode != null && barcode.sequence.enabled)
					count = Math.Max(count, barcode.endindex);
			}
			return count;
		}

		private void document_PrintPage(object sender, PrintPageEventArgs e)
		{
			labelData label = drawArea.label;
			Graphics g = e.Graphics;
			// Drawing is in inches. The hard margins, in hundredths of an inch, are subtracted so
			// that positions count from the paper's edge and not from the printable area.
			g.PageUnit = GraphicsUnit.Inch;
			g.TranslateTransform(-e.PageSettings.HardMarginX / 100f, -e.PageSettings.HardMarginY / 100f);
			GraphicsList list = drawArea.GraphicsList;
			for (int row = 0; row < label.down; row++)
				for (int col = 0; col < label.across; col++)
				{
					System.Drawing.Drawing2D.GraphicsState state = g.Save();
					// Moves to the cell's corner: with margin.x 0.2 and pitch.x 2.5, column 2
					// starts at 5.2 inches.
					g.TranslateTransform((float)(label.margin.x + col * label.pitch.x), (float)(label.margin.y + row * label.pitch.y));
					// Printed from last to first, so the list's first object is drawn last, on
					// top. Only rectangles and lines are printed.
					for (int i = list.Count - 1; i >= 0; i--)
					{
						if (list[i] is DrawRectangle)
							((DrawRectangle)list[i]).Print(g, printIndex);
						else if (list[i] is DrawLine)
							((DrawLine)list[i]).Print(g, printIndex);
					}
					g.Restore(state);
					// Every cell counts, so with 30 cells and a count of 45, page one ends at 30,
					// page two at 60, and printing stops there.
					printIndex++;
				}
			int cells = label.across * label.down;
			// A format with no cells stops after one page.
			e.HasMorePages = cells > 0 && printIndex < LabelCount();
		}

		private void PrintPreview()
		{
			PrintPreviewDialog dialog = new PrintPreviewDialog();
			dialog.Size = new Size(700, 850);
			dialog.Document = MakePrintDocument();
			dialog.ShowDialog(this);
		}

		private void Print()
		{
			PrintDialog dialog = new PrintDialog();
			dialog.Document = MakePrintDocument();
			if (dialog.ShowDialog(this) == DialogResult.OK)
				dialog.Document.Print();
		}

		/// <summary>
		/// In the same order as the dialog's filter list; the 1-based FilterIndex 2 picks "png".
		/// </summary>
		private static readonly string[] ExportFormats = { "bmp", "png", "jpeg", "gif", "tiff" };

		private void ExportBarcode()
		{
			// Only the first selected object is checked; if it is not a barcode, nothing is
			// exported.
			DrawBarcode barcode = drawArea.GraphicsList.GetSelectedObject(0) as DrawBarcode;
			if (barcode == null)
			{
				MessageBox.Show(this, "Select a barcode to export.", Text);
				return;
			}
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "BMP (*.bmp)|*.bmp|PNG (*.png)|*.png|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
			dialog.FilterIndex = 2;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				barcode.exportSequenceBarcodes(dialog.FileName, ExportFormats[dialog.FilterIndex - 1]);
		}
		#endregion
	}
}
