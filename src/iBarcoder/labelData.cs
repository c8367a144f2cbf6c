/*
 * Holds one label sheet format: identifying text, page measurements, across and down grid counts,
 * and margin and pitch points. Init sets the strings to "" and the numbers to 0, the exact state
 * isEmpty tests for; isEmptyDim checks only height and width.
 */
using DrawTools;
using System.Windows.Forms;

namespace iBarcoder
{
	/// <summary>
	/// Summary description for labelData.
	/// </summary>
	/// 
	public struct labelData
	{
		public string code;
		public string category;
		public string description;
		public string type;
		public float height;		// page measurement
		public float width;			// page measurement
		public float radius;		// page measurement
		public int across;
		public int down;
		public MacPoint margin;		// page measurement
		public MacPoint pitch;		// page measurement


		public void Init()
		{
			code = "";
			category = "";
			description = "";
			type = "";
			height = 0;
			width = 0;
			radius = 0;
			across = 0;
			down = 0;
			margin.x = margin.y = pitch.x = pitch.y = 0;
		}

		/// <summary>
		/// A labelData created with new has null strings, not "", so this returns false for it
		/// until Init runs.
		/// </summary>
		public bool isEmpty()
		{
			bool emp = ( code == "" && category == "" && description == "" && type == "" &&
						 height == 0 && width == 0 && radius == 0 && across == 0 && down == 0 &&
						 margin.x == 0 && margin.y == 0 && pitch.x == 0 && pitch.y == 0 );
			return emp;
		}
	
		public bool isEmptyDim()
		{
			bool emp = height == 0 && width ==0;
			return emp;
		}
	
	}
}
