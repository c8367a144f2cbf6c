using System;
using System.IO;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Summary description for Sequence.
	/// </summary>
	/// 
	
	///sequence Class
	///	Members: 
	///		bool		enable	- has sequence to be applied or not
	///		int			mode	- sequence mode: text file (all data readed from file)
	///							  or counter (data generated)
	///		CCounter	counter	- constructs data geneated by counter
	///		CTextFile	text	- constructs data readed from file (number of lines, start line)
	[Serializable]
	public class Sequence
	{
		private bool				mEnabled;
		private counterMode		mMode;
		private CCounter			mCounter;
		private CTextFile			mTextFile;
		// The entries of a text file are split by these; "\r\n" is one line end.
		private static readonly string[] mDelimiters = {":", ";", ",", " ", "\t", "\r\n", "\n", "\r"};

		public Sequence( string inData )
		{
			mEnabled = false;
			mMode = counterMode.counter;
			mCounter = new CCounter( inData );
			mTextFile = new CTextFile();
		}
		public bool enabled{
			get{return mEnabled;}
			set{ mEnabled = value;}}
		public counterMode mode{
			get{return mMode;}
			set{ mMode = value;}}
		public CCounter counter{
			get{return mCounter;}
			set{ mCounter = value;}}
		public CTextFile	textFile{
			get{return mTextFile;}
			set{mTextFile = value;}}
		
		public string getNextCode( int inCount ){

			string data = "";		
			// calculate next code
			if ( mode == counterMode.counter ){			
				// The start number must hold digits; an empty one (data with no digits) counts as
				// none, and the code is the preamble and postamble alone.
				int num = counter.startNumber.Length > 0 ? Convert.ToInt32( counter.startNumber ) : 0;
				// Integer division repeats each value sameValue times. Example: start 5, sameValue
				// 2, increment 3, inCount 0..3 gives 5, 5, 8, 8. A sameValue of zero throws.
				num += ( inCount / counter.sameValue ) * counter.increment;
				data = Convert.ToString( num );
				if ( data.Length == counter.startNumber.Length ) {
					data = 	counter.preamble + data + counter.postamble;
				}
				else if ( data.Length < counter.startNumber.Length ) {
					int k = counter.startNumber.Length - data.Length; 
					data = 	counter.preamble + counter.startNumber.Substring( 0, k ) + data + counter.postamble;
				}
				else if ( data.Length > counter.startNumber.Length ) {
					int k = data.Length - counter.startNumber.Length; 
					data = 	counter.preamble + data.Substring( k ) + counter.postamble;
				}
			}
			else{  //  textFile, from the entry the offset names (1 is the first)
				data =  readDataFile( inCount + mTextFile.start - 1 );
			}
			return data;
		}
		private string readDataFile( int inCount )
		{
			string logCode = "";
			//if looking for path in memory
			if ( mTextFile.path != null && mTextFile.path.Length > 0 ){
				try	{
					FileStream fs = new FileStream( mTextFile.path, FileMode.Open );
					StreamReader sr = new StreamReader( fs );
					string[] lsCodes = sr.ReadToEnd().Split( mDelimiters, StringSplitOptions.None );
					// Reading a value also refreshes the stored count as a side effect.
					mTextFile.count = lsCodes.Length;
					
					// check if inCount is within count of lines 
					if ( inCount < lsCodes.Length ) {
					
						logCode = lsCodes[ inCount ];
					}
					sr.Close();
					fs.Close();
				}
				catch ( IOException ioe )
				{
					MessageBox.Show( ioe.Message );
				}
			}
			return logCode;
		}
		public int countData(){
			int num = 0;
			if ( mode == counterMode.textfileData && mTextFile.path != null && mTextFile.path.Length > 0 ){		
				try	{
					FileStream fs = new FileStream( mTextFile.path, FileMode.Open );
					StreamReader sr = new StreamReader( fs );
					// strings to split rows
					string[] lsCodes = sr.ReadToEnd().Split( mDelimiters, StringSplitOptions.None );
					mTextFile.count = lsCodes.Length;
					num = lsCodes.Length;
					sr.Close();
					fs.Close();
				}
				catch ( IOException ioe )
				{
					MessageBox.Show( ioe.Message );
				}
			}
			return num;
		}
	}
}
