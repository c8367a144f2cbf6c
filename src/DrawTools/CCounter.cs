/*
 * Splits a counter string into a text preamble, a numeric start number of at most five digits and
 * a text postamble. It also keeps an increment and a repeat count, both 1 by default, which
 * Sequence.getNextCode uses to build successive codes.
 */
using System;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Summary description for CCounter.
	/// </summary>
	/// 
	/// Level #1
	///		member in <Sequence>.
	///		Defines structure of counter = string, 
	///				 counter mode, 
	///				 increments per skip
	///				 increment by...
	[Serializable]
	public class CCounter
	{
		private string mData;
		private string mPreamble;
		private string mStNumber;
		private string mPostamble;
		private int	 mIncrement;
		private int mUseSameValue;

		public CCounter( string inData )
		{
			mData = inData;
			mIncrement = 1;
			mUseSameValue = 1;
			Init();
		}
		/// <summary>
		/// Scans mData from the right: trailing non-digits become the postamble, then up to five
		/// digits become the start number, and everything left is the preamble. For example,
		/// "AB1234567X" gives "AB12", "34567" and "X", and an empty string leaves all three empty.
		/// </summary>
		private void Init()
		{
			string inData 	= mData;		
			int point		= mData.Length;
			int cnt			= 0;

			mPreamble 	= "";
			mStNumber 	= "";
			mPostamble 	= "";

			// parse post amble
			while( point > 0 )
			{
				if ( !isDigit( inData[point-1] ) )
				{
					mPostamble = mPostamble.Insert( 0, inData[point-1].ToString() );	
					point --;
				}
				else break;
			}
			
			// parse start counter
			while( point > 0 && isDigit( inData[point-1] ) )
			{
				if ( cnt >= 5 ) break;
				cnt ++;
				mStNumber  = mStNumber.Insert( 0, inData[point-1].ToString() );	
				point --;		
			}
			
			// parse pre amble
			while( point > 0 )
			{
				mPreamble = mPreamble.Insert( 0, inData[point-1].ToString() );	
				point --;		
			}
	
		}
		private  bool isDigit( char inChar )
		{
			return ( inChar > 47) && ( inChar < 58 );
		}
		public string data{
			get{ return mData;}
			// Setting data re-parses all three parts, but setting one part alone leaves data
			// unchanged.
			set{ mData = value; Init();}
		}
		public string preamble{
			get{ return mPreamble;}
			set{ mPreamble = value; }
		}
		public string startNumber{
			get{ return mStNumber;}
			set{ mStNumber = value; }
		}
		public string postamble{
			get{ return mPostamble;}
			set{ mPostamble = value; }
		}
		public int increment{
			get{ return mIncrement;}
			set{ mIncrement = value; }
		}	
		public int sameValue{
			get{ return mUseSameValue;}
			set{ mUseSameValue = value; }
		}
	}
}
