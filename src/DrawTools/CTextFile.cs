/*
 * Holds the path, a 1-based start entry and an entry count for text-file sequences; Sequence
 * overwrites count with the number of entries each time it reads the file.
 */
using System;

namespace DrawTools
{
	/// <summary>
	/// Summary description for CTextFile.
	/// </summary>
	[Serializable]
	public class CTextFile
	{
		private int	 mStart;
		private int	 mCount;
		private string mPath;
		public CTextFile()
		{
			mStart = 1;
			mCount = 1;
			mPath = "";
		}
		public int start{
			get{ return mStart;}
			set{ mStart = value; }
		}
		public int count{
			get{ return mCount;}
			set{ mCount = value; }
		}
		public string path{
			get{ return mPath;}
			set{ mPath = value; }
		}
	}

}
