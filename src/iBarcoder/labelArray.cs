/*
 * Loads label sheet formats into this ArrayList of labelData. It reads tab-separated lines from
 * two resource strings, then from Custom.txt in the current directory if that file exists, and
 * parseString turns each line into one entry. addFormat, editFormat and deleteFormat change the
 * list, after which saveCustomFormats rewrites Custom.txt through formatToString. makeCategories
 * groups entries for display, and getLabelDataByName and nameExists look them up by code.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using DrawTools.Properties;

namespace iBarcoder
{
	/// <summary>
	/// Summary description for tCategory.
	/// </summary>
	public struct tCategory : IComparable
	{
		public string name;
		public ArrayList labels;

		/// <summary>
		/// labels must be assigned before this is read; a default tCategory has a null list and
		/// throws here.
		/// </summary>
		public bool Empty
		{
			get
			{
				if(labels.Count > 0)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Orders by name; any argument that is not a tCategory, null included, throws
		/// InvalidCastException.
		/// </summary>
		public int CompareTo(object other)
		{
			if (other is tCategory)
				return name.CompareTo(((tCategory)other).name);
			throw new InvalidCastException("Not a valid tCategory object.");
		}
	}

	/// <summary>
	/// Summary description for labelArray.
	/// </summary>
	public class labelArray : ArrayList
	{
		/// <summary>
		/// In makeCategories, Category groups entries by their category field, while Type or any
		/// other value groups them by type.
		/// </summary>
		public enum eviewBy
		{
			Category =1,
			Type = 2,
		}

		/// <summary>
		/// Built-in formats load before custom ones, so for a code present in both, lookups by code
		/// find the built-in entry.
		/// </summary>
		public labelArray()
		{
			readFiles();
			readFile("Custom.txt");
		}

	 	/// <summary>
		/// reads in custom records of label info
		/// </summary>
		/// <param name="inName"></param>
		private void readFile( string inName )
		{
			// A missing file is skipped without error; the path joins the current directory and
			// the name with a backslash.
			string filePath = Directory.GetCurrentDirectory()+@"\"+inName;

			if( File.Exists( filePath ) )
			{ 
				FileStream fs = new FileStream( filePath, FileMode.Open );
				string line;
				StreamReader sr = new StreamReader( fs );
			
				while( (line = sr.ReadLine())!= null ) 
				{
					Add( parseString( line ) );
				}		
			
				sr.Close();
				fs.Close();
			}
		}

		/// <summary>
		/// reads in recorded label formats from flat files
		/// </summary>
		private void readFiles()
		{
			string line;
			string resString = Resources.AveryA4;
			StringReader sr = new StringReader(resString);

			while((line= sr.ReadLine()) != null)
			{
				Add(parseString(line)); 
			}

			resString = Resources.AveryUS;
			sr = new StringReader(resString);

			while((line= sr.ReadLine()) != null)
			{
				Add(parseString(line));
			}
		}

		/// <summary>
		/// Needs at least 13 tab-separated fields; a shorter or blank line throws
		/// IndexOutOfRangeException from the indexing outside the try blocks. For example, "12.5",
		/// "" and "abc" in fields 4 to 6 give height 12.5 and leave width and radius at 0.
		/// </summary>
		private labelData parseString( string inStr )
		{
			labelData ld;
			ld = new labelData();
	
			string [] strArray = inStr.Split( '\t' );

			ld.code			= strArray[0];
			ld.category		= strArray[1];
			ld.description	= strArray[2];
			ld.type			= strArray[3];
			if( !isNull( strArray[4] ) )
			{
				// Decimals parse with the invariant culture, so the separator is a dot on any
				// locale; a parse failure leaves the field at 0.
				try{ld.height = (float)Convert.ToDouble( strArray[4], CultureInfo.InvariantCulture.NumberFormat );}
				catch{}
			}
			if( !isNull( strArray[5] ) )
			{
				try{ld.width	= (float)Convert.ToDouble( strArray[5], CultureInfo.InvariantCulture.NumberFormat);}
				catch{}
			}
			try
			{
				if(!isNull(strArray[6]))
					ld.radius	= (float)Convert.ToDouble( strArray[6], CultureInfo.InvariantCulture.NumberFormat);
			}
				catch (Exception){}

			if( !isNull( strArray[7] ) )
			{
				// Counts parse without a culture argument, so text such as "3.0" fails and leaves
				// the field at 0.
				try{ld.across	= Convert.ToInt32( strArray[7] );}
				catch{}
			}
			if( !isNull( strArray[8] ) )
			{
				try{ld.down		= Convert.ToInt32( strArray[8] );}
				catch{}
			}
			if( !isNull( strArray[9] ) )
			{
				try{ld.margin.x = Convert.ToDouble( strArray[9], CultureInfo.InvariantCulture.NumberFormat );}
				catch{}
			}
			if( !isNull( strArray[10] ) )
			{
				try{ld.margin.y	= Convert.ToDouble( strArray[10], CultureInfo.InvariantCulture.NumberFormat );}
				catch{}
			}
			if( !isNull( strArray[11] ) )
			{
				try{ld.pitch.x	= Convert.ToDouble( strArray[11], CultureInfo.InvariantCulture.NumberFormat );}
				catch{}
			}
			if( !isNull( strArray[12] ) )
			{
				try{ld.pitch.y	= Convert.ToDouble( strArray[12], CultureInfo.InvariantCulture.NumberFormat );}
				catch{}
			}

			return ld;
		}

		/// <summary>
		/// The new entry is written to the file only if its category is exactly "Custom Formats".
		/// </summary>
		public void addFormat(labelData inLd)
		{
			this.Add(inLd);
			//update the file
			saveCustomFormats();
		}

		public void editFormat(int index, labelData inLd)
		{
			this[index] = inLd;
			saveCustomFormats();
		}

		public void deleteFormat(int index)
		{
			RemoveAt(index);
			saveCustomFormats();
		}

		/// <summary>
		/// Custom.txt is deleted first; if no entry has the category "Custom Formats", no new file
		/// is written and the file is simply gone.
		/// </summary>
		public void saveCustomFormats()
		{
			string filePath = Directory.GetCurrentDirectory()+@"\"+ "Custom.txt";
			if(File.Exists(filePath))
				File.Delete(filePath);

			
			string str = "";
			foreach(labelData ld in this)
			{
				if(ld.category == "Custom Formats")
				{
					str+= formatToString(ld);
					str+= "\r\n";
				}
			}
			if(str.Length > 0)
			{
				FileStream fs = File.Create(filePath, str.Length);
				StreamWriter sw = new StreamWriter(fs);
				sw.Write(str);
				sw.Close();
				fs.Close();
			}
		}

		/// <summary>
		/// Writes the fields in the order parseString reads them, each followed by a tab. The
		/// trailing tab yields an empty 14th field that parseString ignores, so readFile can read
		/// saved lines back.
		/// </summary>
		public string formatToString(labelData inLd)
		{
			string str = inLd.code + "\t";
			str += inLd.category + "\t" ;
			str += inLd.description + "\t" ;
			str += inLd.type + "\t" ;
			str += inLd.height.ToString(CultureInfo.InvariantCulture.NumberFormat) + "\t";
			
			str += inLd.width.ToString(CultureInfo.InvariantCulture.NumberFormat) + "\t";
		
			str += inLd.radius.ToString(CultureInfo.InvariantCulture.NumberFormat) + "\t";
			
			str += inLd.across.ToString() + "\t";
			
			str += inLd.down.ToString() + "\t";

			str += inLd.margin.x.ToString(CultureInfo.InvariantCulture.NumberFormat) + "\t";
	
			str += inLd.margin.y.ToString(CultureInfo.InvariantCulture.NumberFormat) + "\t";
	
			str += inLd.pitch.x.ToString(CultureInfo.InvariantCulture.NumberFormat) + "\t";
		
			str += inLd.pitch.y.ToString(CultureInfo.InvariantCulture.NumberFormat) + "\t";
		
			return str;
		}
	
		/// <summary>
		/// creates an ArrayList of categories(each one contains a list of labelData's)
		/// </summary>
		/// <returns></returns>
		public ArrayList makeCategories(eviewBy inMode)
		{
			// Categories keep the order of their first entry, and entries keep list order:
			// categories A, B, A give A with two labels, then B with one.
			bool found = false;
			labelData ld;
			tCategory tc;
			ArrayList catList = new ArrayList();
	
			// set a list array of categories that match
			for( int i=0; i<Count; i++)// go thru each label (from file)
			{
				ld = ((labelData)this[i]);
				found = false;
				string ldType = inMode == eviewBy.Category ? ld.category : ld.type;

				for( int j=0; j<catList.Count; j++)// go thru each used catagory
				{
					tc = ((tCategory)catList[j]);
					if(tc.name.Equals(ldType))
					{	tc.labels.Add(ld);
						// tc is a copy of the struct, so the updated copy is stored back into the
						// list.
						catList[j] = tc;
						found = true;
						break;
					}
				}
				if(!found)
				{
					tc = new tCategory();
					tc.name = ldType;
					tc.labels = new ArrayList();
					tc.labels.Add(ld);
					catList.Add(tc);
				}
			}
			return catList;
		}
	
		private bool isNull( string inString )
		{
			return inString == null || inString == "";
		}

		/// <summary>
		/// Returns the first exact, case-sensitive code match; otherwise it returns a default
		/// labelData whose strings are null and whose numbers are zero.
		/// </summary>
		public labelData getLabelDataByName( string instring )
		{
			labelData ld = new labelData();

			if( !isNull( instring ) )
			{
				for( int i = 0; i <Count; i++ )
				{
					labelData loopLD = ((labelData)this[i]);
					if( loopLD.code.Equals( instring ) )
					{
						ld = loopLD;
						break;
					}
				}
			}
			return ld;
		}

		public bool nameExists(string instring)
		{
			bool exists = false;

			if( !isNull( instring ) )
			{
				for( int i = 0; i <Count; i++ )
				{
					if( ((labelData)this[i]).code.Equals( instring ) )
					{
						exists = true;
						break;
					}
				}
			}
			return exists;
		}


	}//----------------------------------------------------------------

}
