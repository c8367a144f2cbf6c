/*
 * A barcode element for the drawing area. It keeps a barcode description, a data sequence and
 * export settings, and shows them as rows of a property grid; it also draws, prints and saves
 * them. addProperties rebuilds the whole row list from the current barcode type, template flag and
 * sequence state, so any change that alters which rows apply must be followed by
 * refreshProperties. The grid reads and writes rows by name through bag1_GetValue and
 * bag1_SetValue, which convert bar sizes between the barcode's own units and ruler units. Draw and
 * Print build a renderer from the barcode each time and fit the element's rectangle to the size it
 * reports; Print also swaps in the sequence entry for the requested index while printing.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Flobbster.Windows.Forms;
using iBarcoder;

namespace DrawTools
{
	// The Barcode Tool
	// -------------------------------------------------------------------------------------
	public partial class DrawBarcode : DrawRectangle
	{
		/// <summary>
		/// Win32 import that copies an enhanced metafile, either to the named file or, when the
		/// name is null, to memory.
		/// </summary>
		[DllImport("gdi32.dll")]
		private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, string lpszFile);

		/// <summary>
		/// Win32 import that releases an enhanced metafile handle.
		/// </summary>
		[DllImport("gdi32.dll")]
		private static extern int DeleteEnhMetaFile(IntPtr hemf);
			
	    /// <summary>
	    /// The barcode description that each Draw and Print call builds a fresh renderer from, so
	    /// edits show on the next paint.
	    /// </summary>
	    private TBarcode mBarcode;
		/// <summary>
		/// Serial data settings, built in init from the barcode's data string and written to and
		/// read from the stream as a whole.
		/// </summary>
		private Sequence mSequence;
		/// <summary>
		/// Export resolution, 300 after init; the resolution setter keeps it at 72 or above.
		/// </summary>
		private int mExportResolution;
		/// <summary>
		/// First index of the inclusive range that exportSequenceBarcodes walks.
		/// </summary>
		private int mExportStartIndex;
		/// <summary>
		/// Last index of that range; when it is below the start index, the export loop runs zero
		/// times.
		/// </summary>
		private int mExportEndIndex;
		/// <summary>
		/// When true, the barcode data holds template text instead of the user's data.
		/// </summary>
		private bool mUseTemplate;
		private QRCodeTemplate mTemplate;
		/// <summary>
		/// The data saved when the template is switched on, so it can be put back when the template
		/// is switched off; it stays null until the template is first switched on.
		/// </summary>
		private string mSaveData;

		/// <summary>
		/// Replaces the reference only: the sequence and the grid rows are not rebuilt, so callers
		/// that change it should call refreshProperties.
		/// </summary>
		public TBarcode barcode
		{
			get { return mBarcode; }
		    set { mBarcode = value;  }
		}
		
		/// <summary>
		/// Swaps the sequence object; startindex and endindex read its mode, so it must be set
		/// before they are.
		/// </summary>
		public Sequence sequence
		{
			get { return mSequence; }
		    set { mSequence = value; }	
		}

		/// <summary>
		/// Values below 72 are dropped silently, for example 60 leaves the previous 300.
		/// </summary>
		public int resolution
		{
			get { return mExportResolution; }
			set 
			{
				if (value >= 72)
				    mExportResolution = value;
			}
		}

		public int startindex
		{
			get { return mExportStartIndex; }
			set 
			{
				// Zero and negative indices are ignored. In text file mode the index is clamped to
				// the file's entries from the offset on, for example 50 with a 40-line file gives 40.
				if (value > 0)
				{
					// Reads mSequence, so the sequence must already exist when this setter runs.
					if (mSequence.mode == counterMode.textfileData)
					{
						if (value <= TextFileEntries)
	    					mExportStartIndex = value;
						else
							mExportStartIndex = TextFileEntries;
					}
					else
						mExportStartIndex = value;
				}
			}
		}

		/// <summary>
		/// Follows the same rules as startindex. Zero and negatives are ignored, and in text file
		/// mode the value is clamped to TextFileEntries.
		/// </summary>
		public int endindex
		{
			get { return mExportEndIndex; }
			set 
			{
				if (value > 0)
				{
					if (mSequence.mode == counterMode.textfileData)
					{
						if (value <= TextFileEntries)
	    					mExportEndIndex = value;
						else
	    					mExportEndIndex = TextFileEntries;
					}
				    else
						mExportEndIndex = value;
				}
			}
		}

		/// <summary>
		/// The entries of the text file from the offset on (1 is the first).
		/// </summary>
		private int TextFileEntries
		{
			// For example, a 40-line file with offset 1 gives 40 entries, and with offset 11 it
			// gives 30.
			get { return mSequence.textFile.count - mSequence.textFile.start + 1; }
		}

		/// <summary>
		/// Read only here. init sets it to true, and the element's width and height setters do
		/// nothing, because the size comes from the renderer.
		/// </summary>
		public bool FixedRatio
		{
			get { return mFixedRatio; }
		}

		// Constructors
		public DrawBarcode()
		{
			// Every constructor ends in init, so defaults, the barcode, the sequence and the grid
			// rows are set up the same way.
			init(null);
		}

		public DrawBarcode(TBarcode tbarcode)
		{
			// The given barcode is copied, not shared, so later edits to this element do not reach
			// it.
			init(tbarcode);
		}


		/// <summary>
		/// The base call places the element on the draw area. The width and height it is given are
		/// later replaced by the barcode's own size when drawn.
		/// </summary>
		public DrawBarcode(DrawArea da, int x, int y, int width, int height)
			: base(da, x, y, width, height)
		{
			init(null);
		}

		/// <summary>
		/// The order matters: the barcode must exist before the sequence is built from its data,
		/// and the rows come last because they read both.
		/// </summary>
		private void init(TBarcode tbarcode)
		{
			// A zero pen width leaves no border width by default; the user can still change it
			// through the PenWidth row.
			PenWidth = 0;
			mExportResolution = 300;
			mExportStartIndex = 1; 
			mExportEndIndex = 1; 
			mFixedRatio = true;
			mTemplate = QRCodeTemplate.URL;

			if (tbarcode != null)
			{
				mBarcode = new TBarcode(tbarcode);
			}
			else
			{
				mBarcode = new TBarcode();
			}
	 
			mSequence = new Sequence(mBarcode.data);
			mProperties.Properties.Clear();
			addProperties();
		}

		/// <summary>
		/// Rebuilds every row from scratch in a fixed order: object, barcode, export, then counter
		/// rows. Each row takes the current field value as its default.
		/// </summary>
		private void addProperties()
		{
			mProperties.Properties.Clear();		
			// Add custom properties	
			addObjectProperties();
			addBarcodeProperties();
			addExportProperties();
			addCounterProperties();
		}

		/// <summary>
		/// Rows common to drawn elements. The Rectangle row gets a copy of GetRect with its own
		/// editor and converter, so editing it goes through the base get and set handlers.
		/// </summary>
		private void addObjectProperties()
        {
			mProperties.Properties.Add(new PropertySpec("Angle", typeof(double), "\rObject Settings",
					"Angle", Angle));
			mProperties.Properties.Add(new PropertySpec("Color", typeof(Color), "\rObject Settings",
					"Object Foreground (border) Color", Color));
			mProperties.Properties.Add(new PropertySpec("BackColor", typeof(Color), "\rObject Settings",
					"Object Background (fill) Color", bgColor));
			mProperties.Properties.Add(new PropertySpec("PenWidth", typeof(int), "\rObject Settings",
					"Border Pen Width", PenWidth));
			mProperties.Properties.Add(new PropertySpec("TextColor", typeof(Color), "\rObject Settings",
					"Object Text Color", txt_color));
			mProperties.Properties.Add(new PropertySpec("TextFont", typeof(Font), "\rObject Settings",
					"Object Text Font",  txt_font));
			mProperties.Properties.Add(new PropertySpec("Rectangle", typeof(RectangleF), "\rObject Settings",
				"Object Rectangle", new RectangleF(GetRect.X, GetRect.Y, GetRect.Width, GetRect.Height), 
				typeof(PointFTypeEditor), typeof(RectFTypeConverter)));
		}

		/// <summary>
		/// The start and end rows exist only while the sequence is enabled. When Enabled changes
		/// later, updateExportProperties adds or removes them without a full rebuild.
		/// </summary>
		private void addExportProperties()
        {
			mProperties.Properties.Add(new PropertySpec("ExportResolution", typeof(int), "Export Settings",
					"Export resolution value", mExportResolution));
		    if (mSequence.enabled)
			{
				mProperties.Properties.Add(new PropertySpec("ExportStartIndex", typeof(int), "Export Settings",
						"Export Start Index", mExportStartIndex));
				mProperties.Properties.Add(new PropertySpec("ExportEndIndex", typeof(int), "Export Settings",
						"Export End Index", mExportEndIndex));
			}
		}


		/// <summary>
		/// Which rows appear depends on the numeric type value. The Data row shows for values above
		/// 5 or for Postnet, and the bar geometry rows show for values 6 to 20. Horbars gets only a
		/// bar height row.
		/// </summary>
		private void addBarcodeProperties()
		{
			if ((int)mBarcode.type > 5 || mBarcode.type==BarcodeType.Postnet)
			{
				mProperties.Properties.Add(new PropertySpec("Data", typeof(string), "Barcode Settings",
									"Barcode Data String", mBarcode.data));
			}

			// The template rows exist only for QR Code and Data Matrix. The Template row also
			// needs UseTemplate on, which is why the UseTemplate setter rebuilds the rows.
			if (mBarcode.type == BarcodeType.QRCode || mBarcode.type == BarcodeType.Datamatrix)
			{
				mProperties.Properties.Add(new PropertySpec("UseTemplate", typeof(bool), "Barcode Settings",
									"Use Template", mUseTemplate));
				if (mUseTemplate)
				{
					mProperties.Properties.Add(new PropertySpec("Template", typeof(QRCodeTemplate), "Barcode Settings",
										"Use Template", mTemplate));
				}
			}

			// The Type row is always present, so the type can be changed back even when no other
			// barcode rows apply.
			mProperties.Properties.Add(new PropertySpec("Type", typeof(BarcodeType), "Barcode Settings",
								"Barcode Type", mBarcode.type));
			if ((int)mBarcode.type > 5 && (int)mBarcode.type < 21) 
		    {
				mProperties.Properties.Add(new PropertySpec("BarWidth", typeof(double), "Barcode Settings",
									"Bar Width in horizontal ruler measurement units", mBarcode.barW));
				// Shown as spaceW minus barW, the same difference bag1_GetValue and bag1_SetValue
				// use.
				mProperties.Properties.Add(new PropertySpec("BarWidthAdjust", typeof(double), "Barcode Settings",
									"Bar Width Adjust in horizontal ruler measurement units", mBarcode.spaceW-mBarcode.barW));
				mProperties.Properties.Add(new PropertySpec("BarHeight", typeof(double), "Barcode Settings",
									"Bar Height in vertival ruler measurement units", mBarcode.barH));
				if (mBarcode.type==BarcodeType.Code39)
				    mProperties.Properties.Add(new PropertySpec("CharacterGap", typeof(double), "Barcode Settings",
									"Gap between Code39 bar symbols counted in bar width", mBarcode.chargap));
			    mProperties.Properties.Add(new PropertySpec("BarcodeText", typeof(bool), "Barcode Settings",
									"Add/Remove Human Readable Text under Barcode", mBarcode.text));
				if (mBarcode.type == BarcodeType.UPC_A || mBarcode.type == BarcodeType.UPC_E)
				{
					mProperties.Properties.Add(new PropertySpec("StartCharacter", typeof(bool), "Barcode Settings",
										"Print Human Readable Start Character", mBarcode.sSymbol));
					mProperties.Properties.Add(new PropertySpec("EndCharacter", typeof(bool), "Barcode Settings",
										"Print Human Readable End Character", mBarcode.eSymbol));
				}
				if (mBarcode.type==BarcodeType.Interleaved||
					mBarcode.type==BarcodeType.Code39||
					mBarcode.type==BarcodeType.Code128||
					mBarcode.type==BarcodeType.Codabar||
					mBarcode.type==BarcodeType.ITF_14||
					mBarcode.type==BarcodeType.Code11||
					mBarcode.type==BarcodeType.Code93||
					mBarcode.type==BarcodeType.MSI)
					mProperties.Properties.Add(new PropertySpec("CheckSymbol", typeof(bool), "Barcode Settings",
                        "Print Barcode Check Symbol", mBarcode.CheckSymb));
				// Code39 and Codabar get a start/end character row. UPC types already got separate
				// start and end rows above, so they are left out of the check character row that
				// every other type in this range gets.
				if (mBarcode.type==BarcodeType.Code39||
					mBarcode.type==BarcodeType.Codabar)
					mProperties.Properties.Add(new PropertySpec("Start/EndCharacters", typeof(bool), "Barcode Settings",
										"Print Human Readable Start/End Code39 Characters", mBarcode.code39se)); 
				else if (mBarcode.type != BarcodeType.UPC_A && mBarcode.type != BarcodeType.UPC_E)
					mProperties.Properties.Add(new PropertySpec("CheckCharacter", typeof(bool), "Barcode Settings",
										"Print Barcode Check Character", mBarcode.printChChar));
				if (mBarcode.type == BarcodeType.Interleaved)
					mProperties.Properties.Add(new PropertySpec("Bearers", typeof(bool), "Barcode Settings",
										"Print Horizontal Bearers", mBarcode.bearers));
				// The ISBN family shares a format row; only ISBN gets the prefix row.
				if (mBarcode.type == BarcodeType.ISBN ||
					mBarcode.type == BarcodeType.ISSN ||
					mBarcode.type == BarcodeType.ISMN)
				{
					mProperties.Properties.Add(new PropertySpec("Format", typeof(eformat), "Barcode Settings",
										"ISBN string format", mBarcode.isbnFormat));
					if (mBarcode.type == BarcodeType.ISBN)
						mProperties.Properties.Add(new PropertySpec("Prefix", typeof(eprefix), "Barcode Settings",
										"ISBN Prefix", mBarcode.attachment));
				}
		    }
			else if (mBarcode.type == BarcodeType.Horbars)
			{
                // Horbars shows no data, width or text rows, only its bar height.
                mProperties.Properties.Add(new PropertySpec("BarHeight", typeof(double), "Barcode Settings",
					                "Bar Height in inches", mBarcode.barH));
			}
		}

		private void addCounterProperties()
		{
			// Uses the same condition as the Data row, so serial rows appear only when the data
			// row does. All of them are added whatever the current mode is.
			if ((int)mBarcode.type > 5 || mBarcode.type==BarcodeType.Postnet)
			{
				mProperties.Properties.Add(new PropertySpec("Enabled", typeof(bool), "Serialization",
					"enables/disables sequential changes of the barcode data being printed", mSequence.enabled));
				mProperties.Properties.Add(new PropertySpec("Mode", typeof(counterMode), "Serialization",
					"specifies whether the barcode data is calculated, or taken from the specified text file", mSequence.mode));
				mProperties.Properties.Add(new PropertySpec("CounterPreamble", typeof(string), "Serialization",
					"the unchanged portion of the barcode data that preceeds ", mSequence.counter.preamble));
				mProperties.Properties.Add(new PropertySpec("CounterStartNumber", typeof(string), "Serialization",
					"the portion of the barcode data that is incremented while printing", mSequence.counter.startNumber));
				mProperties.Properties.Add(new PropertySpec("CounterPostamble", typeof(string), "Serialization",
					"the unchanged portion of the barcode data that goes after staring number", mSequence.counter.postamble));
				mProperties.Properties.Add(new PropertySpec("CounterIncrement", typeof(int), "Serialization",
					"the increment value added to the starting number", mSequence.counter.increment));
				mProperties.Properties.Add(new PropertySpec("CounterSameValue", typeof(int), "Serialization",
					"repeats the same barcode data on printing", mSequence.counter.sameValue));
				mProperties.Properties.Add(new PropertySpec("TextFileOffset", typeof(int), "Serialization",
					"The start index of the barcode data string taken from the text delimited file", mSequence.textFile.start));
				mProperties.Properties.Add(new PropertySpec("TextFilePath", typeof(string), "Serialization",
					"The path of the file used for getting the sequential barcode data strings from", 
					mSequence.textFile.path, typeof(System.Windows.Forms.Design.FileNameEditor),typeof(System.ComponentModel.StringConverter)));
			}
		}

		/// <summary>
		/// Callers use this after any change that alters which rows apply; the property grid still
		/// needs its own Refresh to show them.
		/// </summary>
		public void refreshProperties()
		{
			addProperties();
		}

		// Update properties after creation
		public bool updateExportProperties(bool inEnabled)
		{
			// Compares the sequence's current flag, which is the old one, with the new value.
			// Enabled to disabled removes the two index rows, and disabled to enabled adds them.
			// No change does nothing. It must run before mSequence.enabled is updated, and it
			// always returns true, so the caller always refreshes the grid.
			if (mSequence.enabled && !inEnabled)
			{
				if (mProperties.Properties.Contains("ExportStartIndex"))
					mProperties.Properties.Remove("ExportStartIndex");
				if (mProperties.Properties.Contains("ExportEndIndex"))
					mProperties.Properties.Remove("ExportEndIndex");
			}
			else if (!mSequence.enabled)
			{
				if (inEnabled)
				{
				    mProperties.Properties.Add(new PropertySpec("ExportStartIndex", typeof(int), "Export Settings",
												 "Export Start Index", mExportStartIndex));
				    mProperties.Properties.Add(new PropertySpec("ExportEndIndex", typeof(int), "Export Settings",
												 "Export End Index", mExportEndIndex));
				}
			}
			return true;
		}

		override protected void bag1_GetValue(object sender, Flobbster.Windows.Forms.PropertySpecEventArgs e)
		{
			// The base handles the object rows first; names not listed here keep whatever value
			// the base set.
			base.bag1_GetValue(sender, e);

			switch (e.Property.Name)
			{
			case "ExportResolution":
				e.Value = mExportResolution;
				break;
			case "ExportStartIndex":
				e.Value = mExportStartIndex;
				break;
			case "ExportEndIndex":
				e.Value = mExportEndIndex;
				break;
			case "Data":
				e.Value = mBarcode.data;
				break;
			case "Type":
				e.Value = mBarcode.type;
				break;
			case "BarWidth":
                // The grid's Bar Width is spaceW, not barW. It is multiplied by the screen
                // resolution, turned into ruler units, and rounded to three decimals.
                e.Value = Math.Round(X2Scale(mBarcode.spaceW * DrawArea.mscreenRes.Y), 3);
				break;
			case "BarWidthAdjust":
				e.Value = Math.Round(X2Scale((mBarcode.spaceW - mBarcode.barW) * DrawArea.mscreenRes.Y),3);
				break;
			case "BarHeight":
                // Converted the same way as Bar Width but not rounded.
                e.Value = Y2Scale(mBarcode.barH * DrawArea.mscreenRes.Y);
				break;
			case "CharacterGap":
				e.Value = mBarcode.chargap;
				break;
			case "BarcodeText":
				e.Value = mBarcode.text;
				break;
			case "StartCharacter":
				e.Value = mBarcode.sSymbol;
				break;
			case "EndCharacter":
				e.Value = mBarcode.eSymbol;
				break;
			case "Start/EndCharacters":
				e.Value = mBarcode.code39se;
				break;
			case "CheckCharacter":
				e.Value = mBarcode.printChChar;
				break;
			case "CheckSymbol":
				e.Value = mBarcode.CheckSymb;
				break;
			case "Bearers":
				e.Value = mBarcode.bearers;
				break;
			case "Prefix":
				e.Value = mBarcode.attachment;
				break;
			case "Format":
				e.Value = mBarcode.isbnFormat;
				break;
			case "UseTemplate":
				e.Value = mUseTemplate;
				break;
			case "Template":
				e.Value = mTemplate;
				break;
			case "Enabled":
				e.Value = mSequence.enabled;
				break;
			case "Mode":
				e.Value = mSequence.mode;
				break;
			case "CounterPreamble":
				e.Value = mSequence.counter.preamble;
				break;
			case "CounterStartNumber":
				e.Value = mSequence.counter.startNumber;
				break;
			case "CounterPostamble":
				e.Value = mSequence.counter.postamble;
				break;
			case "CounterIncrement":
				e.Value = mSequence.counter.increment;
				break;
			case "CounterSameValue":
				e.Value = mSequence.counter.sameValue;
				break;
			case "TextFileOffset":
				e.Value = mSequence.textFile.start;
				break;
			case "TextFilePath":
				e.Value = mSequence.textFile.path;
				break;
			}
		}

		
		override protected void bag1_SetValue(object sender, Flobbster.Windows.Forms.PropertySpecEventArgs e)
		{
			// The base runs first; each case casts e.Value to the type its row was declared with
			// in addProperties.
			base.bag1_SetValue(sender, e);

			switch (e.Property.Name)
			{
			case "ExportResolution":
				mExportResolution = (int)e.Value;
				break;
			case "ExportStartIndex":
				mExportStartIndex = (int)e.Value;
				break;
			case "ExportEndIndex":
				mExportEndIndex = (int)e.Value;
				break;
			case "Data":
				mBarcode.data = (string)e.Value;
				// While serializing, the counter gets the new data as well, so printed sequences
				// start from it.
				if (mSequence.enabled)
					mSequence.counter.data = mBarcode.data;
				break;
			case "Type":
				mBarcode.type = (BarcodeType)e.Value;
				// The row set depends on the type, so rows are rebuilt; the grid is refreshed only
				// when the element is on a draw area.
				refreshProperties();
				if (drawArea != null)
					drawArea.PropertyGrid.Refresh();
				break;
			case "BarWidth":
				// Keeps the width adjustment constant while the width changes. For example, with
				// spaceW 0.02 and barW 0.018 the adjustment is 0.002; a new spaceW of 0.03 then
				// gives barW 0.028.
				double myAdjust = mBarcode.spaceW - mBarcode.barW;
				mBarcode.spaceW = Y2UnScale((double)e.Value / DrawArea.mscreenRes.Y);
				mBarcode.barW = mBarcode.spaceW - myAdjust;
				break;
			case "BarWidthAdjust":
				// The adjustment is spaceW minus barW, as the grid shows it, so a positive entry
				// makes bars narrower than spaces.
				mBarcode.barW = mBarcode.spaceW - Y2UnScale((double)e.Value / DrawArea.mscreenRes.Y);
				break;
			case "BarHeight":
				// The inverse of the Bar Height display conversion in bag1_GetValue.
				mBarcode.barH = Y2UnScale((double)e.Value / DrawArea.mscreenRes.Y);
				break;
			case "CharacterGap":
				mBarcode.chargap = (double)e.Value;
				break;
			case "BarcodeText":
				mBarcode.text = (bool)e.Value;
				break;
			case "StartCharacter":
			    mBarcode.sSymbol = (bool)e.Value;
				break;
			case "EndCharacter":
			    mBarcode.eSymbol = (bool)e.Value;
				break;
			case "Start/EndCharacters":
				mBarcode.code39se = (bool)e.Value;
				break;
			case "CheckCharacter":
				mBarcode.printChChar = (bool)e.Value;
				break;
			case "CheckSymbol":
				mBarcode.CheckSymb = (bool)e.Value;
				break;
			case "Bearers":
				mBarcode.bearers = (bool)e.Value;
				break;
			case "Prefix":
				mBarcode.attachment = (eprefix)e.Value;
				break;
			case "Format":
				mBarcode.isbnFormat = (eformat)e.Value;
				break;
			case "UseTemplate":
				// Goes through the property so the data is swapped and the rows are rebuilt.
				UseTemplate = (bool)e.Value;
				break;
			case "Template":
				Template = (QRCodeTemplate)e.Value;
				break;
			case "Enabled":
				// Rows are updated before the flag changes, because updateExportProperties
				// compares against the old flag. On enabling, the range restarts at 1 and ends at
				// the label count, across times down (3 by 10 gives 30), or at the file's line
				// count. In text mode that line count is clamped by the endindex setter.
				if (updateExportProperties((bool)e.Value))
						drawArea.PropertyGrid.Refresh();
				mSequence.enabled = (bool)e.Value;
				if (mSequence.enabled)
				{
					startindex = 1;
					if (mSequence.mode == counterMode.counter)
						endindex = drawArea.label.across * drawArea.label.down;
					else
						endindex = mSequence.textFile.count;
				}
				break;
			case "Mode":
				mSequence.mode = (counterMode)e.Value;
				break;
			case "CounterPreamble":
				mSequence.counter.preamble = (string)e.Value;
				break;
			case "CounterStartNumber":
				mSequence.counter.startNumber = (string)e.Value;
				break;
			case "CounterPostamble":
				mSequence.counter.postamble = (string)e.Value;
				break;
			case "CounterIncrement":
				mSequence.counter.increment = (int)e.Value;
				break;
			case "CounterSameValue":
				// Zero and negative repeat counts are ignored.
				if ((int)e.Value > 0)
				    mSequence.counter.sameValue = (int)e.Value;
				break;
			case "TextFileOffset":
				// Goes through the property so the end index is reset to match the new offset.
				TextFileOffset = (int)e.Value;
				break;
			case "TextFilePath":
				mSequence.textFile.path = (string)e.Value;
				// The end index becomes the new entry count, clamped in text mode; a count of zero
				// or less leaves the previous end in place.
				endindex = mSequence.countData();
			    break;
			}
		}

		[Browsable(false)]
		public override Object Clone()
		{
			// Fields are copied first and the rows are rebuilt last, so the clone's grid shows its
			// own values. resolution, startindex and endindex go through setters, so they are
			// filtered again against the clone's copied sequence, which must therefore be assigned
			// first.
			DrawBarcode clone = new DrawBarcode(mBarcode);
			clone.drawarea = drawarea;
			clone.GetRect = GetRect;
			clone.Color = Color;
			clone.bgColor = bgColor;
			clone.TextColor = TextColor;
			clone.TextFont = TextFont;
			clone.PenWidth = PenWidth;
			clone.Angle = Angle;
			clone.mUseTemplate = mUseTemplate;
			clone.mTemplate = mTemplate;
			clone.mSaveData = mSaveData;
			// The constructor copied the barcode; the sequence is copied too, so the clone shares
			// neither with this element.
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				// The sequence is copied by a binary serialize and deserialize round trip, which
				// needs Sequence and everything it holds to be serializable.
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
					new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				formatter.Serialize(stream, sequence);
				stream.Position = 0;
				clone.sequence = (Sequence)formatter.Deserialize(stream);
			}
			clone.resolution = resolution;
			clone.startindex = startindex;
			clone.endindex = endindex;
			clone.refreshProperties();
			return clone;
		}


		[Browsable(false), Category(" Object")]
		public override float Width	// The width
		{
			get
			{
				// Width and height come only from the rectangle, which Draw and Print size from
				// the barcode; setting them does nothing.
				return GetRect.Right - GetRect.Left; 
			}
			
			set
			{}
		}

		[Browsable(false), Category(" Object")]
		public override float Height // The height
		{
			get 
			{ 
				return GetRect.Bottom - GetRect.Top; 
			}
						   
			set
			{}
		}

		// Custom Properties that will show up in the Property Grid
		[Description("Barcode Data String"), Category("Barcode Settings"), 
		DefaultValue("12345678901"), DisplayName("data")]
		public string Data
		{
			// Unlike the Data grid row, this setter does not copy the value into the counter.
			get {return mBarcode.data;}

			set	{mBarcode.data = value;}
		}

		[Description("Barcode Type"), Category("Barcode Settings")]
		public BarcodeType Type
		{
			get {return mBarcode.type;}

			set{mBarcode.type = value;}
		}

		[Category("Barcode Settings"), DisplayName("Bar Height")]
		public double BarHeight
		{
			get {return mBarcode.barH;}

			set	{mBarcode.barH = value;}
		}


	    [Category("Barcode Settings"), DisplayName("Bar Width")]
		public double BarWidth
		{
			// Returns the stored spaceW without the ruler conversion the grid row applies.
			get {return mBarcode.spaceW;}

			set	{mBarcode.spaceW = value;}
		}

		[Category("Barcode Settings"), DisplayName("Bar Width Adjust")]
		public double BarWidthAdjust
		{
			get {return mBarcode.spaceW-mBarcode.barW;}

			// Stores barW as spaceW minus the given value, so a later change to spaceW through
			// this property does not keep the adjustment.
			set	{mBarcode.barW = mBarcode.spaceW - value;}
		}

		[Category("Barcode Settings"), DisplayName("Character Gap")]
		public double CharacterGap
		{
			get {return mBarcode.chargap;}

			set	{mBarcode.chargap = value;}
		}

		[Category("Barcode Settings"), DisplayName("Show Text")]
		public bool BarcodeText
		{
			get {return mBarcode.text;}

			set	{mBarcode.text = value;}
		}


		[Category("Barcode Settings"), DisplayName("Show Start Symbol"), DefaultValue(true)]
		public bool StartCharacter
		{
			get {return mBarcode.sSymbol;}

			set	{mBarcode.sSymbol = value;}
		}

		[Category("Barcode Settings"), DisplayName("Show End Symbol"), DefaultValue(true)]
		public bool EndCharacter
		{
			get {return mBarcode.eSymbol;}

			set	{mBarcode.eSymbol = value;}
		}

		[Category("Barcode Settings"), DisplayName("Show Check Character"), DefaultValue(true)]
		public bool CheckCharacter
		{
			get {return mBarcode.printChChar;}

			set	{mBarcode.printChChar = value;}
		}

		[Category("Barcode Settings"), DisplayName("Show Check Symbol"), DefaultValue(true)]
		public bool CheckSymbol
		{
			get {return mBarcode.CheckSymb;}

			set	{mBarcode.CheckSymb = value;}
		}

		[Category("Barcode Settings"), DisplayName("Draw Bearers"), DefaultValue(true)]
		public bool Bearers
		{
			get {return mBarcode.bearers;}

			set	{mBarcode.bearers = value;}
		}

		[Description("ISBN/ISSN code attachemnt"),
		Category("Barcode Settings"), DisplayName("Attachment")]
		public eprefix Prefix
		{
			get {return mBarcode.attachment;}

			set	{mBarcode.attachment = value;}
		}

		[Description("ISBN/ISSN uppern string  format"),
		Category("Barcode Settings"), DisplayName("Format")]
		public eformat Format
		{
			get {return mBarcode.isbnFormat;}

			set	{mBarcode.isbnFormat = value;}
		}

		[Browsable(false)]
		public bool UseTemplate
		{
			get { return mUseTemplate; }
			set
			{
				// If the template is turned off before it was ever turned on, mSaveData is null
				// and the data stays as it is.
				mUseTemplate = value;
				// Turning the template on stores the current data in mSaveData first, and the data
				// is then replaced by the template text; turning it off gives the stored data back.
				if (mUseTemplate)
				{
					mSaveData = mBarcode.data;
				    mBarcode.data = setDataTemplate();
                }
			    else if (mSaveData != null)
				{
					mBarcode.data = mSaveData;
				}
				refreshProperties();
			}
		}

		[Browsable(false)]
		public QRCodeTemplate Template
		{
			get { return mTemplate; }
			set
			{
				mTemplate = value;
				// Each change overwrites the data with new template text; mSaveData still holds
				// the data from when the template was switched on.
				mBarcode.data = setDataTemplate();
				refreshProperties();
			}
		}

		// Custom Properties that will show up in the Property Grid
		[Description("Serailzation Enable/Disable"),
		Category("Serialization")]
		public bool Enabled
		{
			get {return mSequence.enabled;}

			// Sets only the flag: unlike the Enabled grid row, it neither updates the index rows
			// nor resets the export range.
			set	{mSequence.enabled = value;}
		}
		// Custom Properties that will show up in the Property Grid
		[Description("Mode of Serailzation"),
		Category("Serialization")]
		public counterMode Mode
		{
			get {return mSequence.mode;}

			set	{mSequence.mode = value;}
		}
		// Custom Properties that will show up in the Property Grid
		[Category("Serialization"), DisplayName("Counter Preamble")]
		public string CounterPreamble
		{
			get {return mSequence.counter.preamble;}

			set	{mSequence.counter.preamble = value;}
		}
		// Custom Properties that will show up in the Property Grid
		[Category("Serialization"), DisplayName("Counter Start Number")]
		public string CounterStartNumber
		{
		    get {return mSequence.counter.startNumber;}

		    set	{mSequence.counter.startNumber = value;}
		}
		// Custom Properties that will show up in the Property Grid
		[Category("Serialization"), DisplayName("Counter Postamble")]
		public string CounterPostamble
		{
			get {return mSequence.counter.postamble;}

			set	{mSequence.counter.postamble = value;}
		}
		// Custom Properties that will show up in the Property Grid
		[Category("Serialization"), DisplayName("Counter Increment")]
		public int CounterIncrement
		{
			get {return mSequence.counter.increment;}

			set	{mSequence.counter.increment = value;}
		}
		// Custom Properties that will show up in the Property Grid
		[Category("Serialization"), DisplayName("Counter Use Same")]
		public int CounterSameValue
		{
			get {return mSequence.counter.sameValue;}

			set	{mSequence.counter.sameValue = value;}
		}
		// Custom Properties that will show up in the Property Grid
		[Category("Serialization"), DisplayName("Text File Offset")]
		public int TextFileOffset
		{
			get {return mSequence.textFile.start;}

			set
			{
				// For example, with a 40-line file and offset 11, the end index is asked for 40
				// and clamped to 30.
				mSequence.textFile.start = value;
				// A text file range ends at the last entry from the offset.
				if (mSequence.mode == counterMode.textfileData)
					endindex = mSequence.textFile.count;
			}
		}
		// Custom Properties that will show up in the Property Grid
		[Category("Serialization"),
		Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof (System.Drawing.Design.UITypeEditor)),
		DisplayName("Text File Path")]
		public string TextFilePath
		{
			get {return mSequence.textFile.path;}

			set
			{				
				// Unlike the Text File Path grid row, this does not recount entries or move the
				// end index.
				mSequence.textFile.path = value;
			}
		}

        [System.ComponentModel.Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Passed to the renderer through setColor before each draw and print.
        /// </summary>
        [Description("Color of Barcode"), Category(" Object")]
        public override System.Drawing.Color TextColor
        {
            get
            {
                return this.txt_color;
            }
            set
            {
                this.txt_color = value;
            }
        }

        [Browsable(false), Category(" Object")]
		[Description("Font of Text")]
		public override Font TextFont
		{
			get
			{
				return this.txt_font;
			}
			set
			{
				this.txt_font = value;
			}
		}

		[Browsable(false)]
	    public override StringFormat TextFormat
        {
			get
			{
				return base.TextFormat;
			}
			set
			{
				base.TextFormat = value;
			}
		}

		[Browsable(false)]
		public override StringAlignment VerticalAlignment
		{
			get
			{
				return (base.VerticalAlignment);
			}
			set
			{
				base.VerticalAlignment = value;
			}
		}

		[Browsable(false)]
		public override StringAlignment HorizontalAlignment
		{
			get
			{
				return (base.HorizontalAlignment);
			}
			set
			{
				base.HorizontalAlignment = value;
			}
		}


		/// <summary>
		/// Returns false, so this element reports no text of its own.
		/// </summary>
		override public bool CanText()
		{
			return false;
		}

		/// <summary>
		/// Left empty, so no selection tracker is drawn around a barcode.
		/// </summary>
		override public void DrawTracker(Graphics g)
		{

		}


		public override void Draw(Graphics g)
		{
			// The graphics state is saved so that smoothing and any renderer transforms end with
			// this call.
			GraphicsState gstate = g.Save();
			g.SmoothingMode = SmoothingMode.AntiAlias;

			Barcode bc = Barcode.createBarcode(mBarcode);
			MacRect bcRect = bc.getBarcodeRect(g);

			RectangleF rect = GetRect;
			// The renderer reports its size in inches, which is turned into pixels with the device
			// DPI: 1.5 by 0.5 inches at 96 dpi gives 144 by 48. When it reports no size, the
			// element is made square from its width, and the renderer is given that area in
			// inches.
			if (bcRect.width>0 && bcRect.height>0)
			{
				rect.Width = (float)(bcRect.width * g.DpiX);
				rect.Height = (float)(bcRect.height * g.DpiY);
			}
			else
			{
				rect.Height = rect.Width;
				RectangleF extRect = 
					new RectangleF(rect.Left / g.DpiX, rect.Top / g.DpiY,
					               rect.Width / g.DpiX, rect.Height / g.DpiY);
				bc.BarRect = extRect;
			}
			// The rectangle is stored before base.Draw, so the fill and border match the barcode's
			// size.
			GetRect = rect;
			base.Draw(g);
			
			// The barcode's position is given in inches, which is why the pixel position is
			// divided by the DPI.
			mBarcode.setPoint(rect.X / g.DpiX, rect.Y / g.DpiY);
			bc.setColor(TextColor);
			bc.setFont(TextFont);
			bc.draw(g, Angle);

			g.Restore(gstate);
		}

		/// <summary>
		/// Works like Draw but converts with the stored screen resolution rather than the printer's
		/// DPI, because GetRect stays in screen units. inIndex picks the sequence entry to print.
		/// </summary>
		public override void Print(Graphics g, int inIndex)
		{
			GraphicsState gstate; 

			Barcode bc = Barcode.createBarcode(mBarcode);
			bc.setColor(TextColor);
			bc.setFont(TextFont);
			MacRect bRect = bc.getBarcodeRect(g);

			RectangleF rect = GetRect;
			// GetRect is updated only when the renderer reports a size; otherwise the square area
			// is handed to the renderer in inches.
			if (bRect.width>0 && bRect.height>0)
			{
				rect.Width = (float)(bRect.width*DrawArea.mscreenRes.X);
				rect.Height = (float)(bRect.height*DrawArea.mscreenRes.Y);
				GetRect = rect;
			}
			else
			{
				rect.Height = rect.Width;
				RectangleF extRect = 
					new RectangleF(rect.Left / DrawArea.mscreenRes.X, rect.Top / DrawArea.mscreenRes.Y,
					               rect.Width / DrawArea.mscreenRes.X, rect.Height / DrawArea.mscreenRes.Y);
				bc.BarRect = extRect;
			}

			// The base prints fill and border before the transform below, so they are not rotated.
			base.Print(g, inIndex);

			gstate = g.Save();
			if (Angle != 0)
			{
				// Rotates about the barcode's centre in inches. For example, X of 96 at 96 per
				// inch with a 2-inch width gives a centre 2 inches across. The angle is negated
				// before rotating.
				g.TranslateTransform((float)(GetRect.X/DrawArea.mscreenRes.X+bRect.width/2), 
					(float)(GetRect.Y/DrawArea.mscreenRes.Y+bRect.height/2));
				g.RotateTransform(-(float)Angle);
				g.TranslateTransform(-(float)(GetRect.X/DrawArea.mscreenRes.X+bRect.width/2), 
					-(float)(GetRect.Y/DrawArea.mscreenRes.Y+bRect.height/2));
			}
			mBarcode.setPoint(GetRect.X/DrawArea.mscreenRes.X, GetRect.Y/DrawArea.mscreenRes.Y);
			g.SmoothingMode = SmoothingMode.AntiAlias;

			if (mSequence.enabled)
			{
				// The data is swapped for the sequence entry only around the print call and then
				// restored, so the stored data stays unchanged. A null or empty entry prints no
				// barcode, though its box from base.Print is already drawn.
				string oldCounter = mBarcode.data;
				string newCounter = mSequence.getNextCode(inIndex);
				if (newCounter != null && newCounter != "")
				{
					mBarcode.data = newCounter;
					bc.print(g);
					mBarcode.data = oldCounter;
				}
			}
			else
			{
				bc.print(g);
			}
		    g.Restore(gstate);
		}

		/// <summary>
		/// Calls exportBarcode once per index from startindex to endindex inclusive, so 1 to 3
		/// gives indices 1, 2 and 3. With the sequence off, it calls it once with index 0.
		/// </summary>
		public void exportSequenceBarcodes(String name, String format)
		{
			if (mSequence.enabled)
			{
				for (int index = startindex; index <= endindex; index++)
				{
                    exportBarcode(name, format, index);
				}
			}
			else
				exportBarcode(name, format, 0);
		}

		// Serialize the object
		public override void SaveToStream(SerializationInfo info, int orderNumber)
		{
			// Each key is the field name plus the order number, for example "Barcode3". Formatting
			// uses the invariant culture, so the key matches the one LoadFromStream builds.
			base.SaveToStream(info, orderNumber);
			info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","ExportResolution",orderNumber), mExportResolution);
			info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","ExportStart",orderNumber), mExportStartIndex);
			info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","ExportEnd",orderNumber), mExportEndIndex);
			info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","Barcode",orderNumber), mBarcode, typeof(TBarcode));
			info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","Sequence",orderNumber), mSequence, typeof(Sequence));
			info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","UseTemplate",orderNumber), mUseTemplate);
			info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","Template",orderNumber), mTemplate);
		}

		// Deserialize the object
		public override void LoadFromStream(SerializationInfo info, int orderNumber)
		{
			// Reads the same keys SaveToStream wrote, in the same order, after the base fields.
			base.LoadFromStream(info, orderNumber);
 			mExportResolution = info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","ExportResolution",orderNumber));
			mExportStartIndex = info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","ExportStart",orderNumber));
			mExportEndIndex = info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","ExportEnd",orderNumber));
			mBarcode = (TBarcode)info.GetValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","Barcode",orderNumber), typeof(TBarcode));
			// Uses the version numbers held by the main form. When the major number is at most 1
			// and the minor below 3, type values above 14 move up by one, so 15 becomes 16.
			if (Form1.form.VerMajor <= 1 && Form1.form.VerMinor < 3)
			{
			    // Compatibility check
			    if ((int)mBarcode.type > 14)
				    mBarcode.type += 1;
			}
			mSequence = (Sequence)info.GetValue(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","Sequence",orderNumber), typeof(Sequence));
			// The exact opposite of the check above: the template keys are read only from here on;
			// otherwise the current template fields are kept.
			if (Form1.form.VerMajor > 1 || Form1.form.VerMinor >= 3)
			{
				mUseTemplate = info.GetBoolean(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","UseTemplate",orderNumber));
				mTemplate = (QRCodeTemplate)info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture ,"{0}{1}","Template",orderNumber));
			}
		}

		// Only QR Code and Data Matrix barcodes can be resized by their handles
		override public void MoveHandleTo(PointF point, int handleNumber)
		{
			// Other types ignore handle drags, because their size comes from the renderer.
			if (mBarcode.type == BarcodeType.QRCode || mBarcode.type == BarcodeType.Datamatrix)
				base.MoveHandleTo(point, handleNumber);
		}

		/// <summary>
		/// Returns placeholder data for the current template, and an empty string for a value not
		/// listed. Both template setters store its result straight into the barcode data.
		/// </summary>
		private string setDataTemplate()
		{
			string myData = "";
            switch (mTemplate)
            {
                case QRCodeTemplate.URL:
                    myData = "http://www.mysite.com";
                    break;
                case QRCodeTemplate.EMail:
                    myData = "mailto:username@mysite.com";
                    break;
                case QRCodeTemplate.SMS_Message:
                    myData = "smsto:PhoneNumber:message";
                    break;
                case QRCodeTemplate.MMS_Message:
                    myData = "mmsto:PhoneNumber:message";
                    break;
                case QRCodeTemplate.Phone:
                    myData = "tel:PhoneNumber";
                    break;
                case QRCodeTemplate.YouTube:
                    myData = "http://www.youtube.com/watch?v=YourVideoId";
                    break;
            }
			return myData;
		}
	}
}
