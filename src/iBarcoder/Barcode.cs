/*
 * Base class for the barcode symbologies. createBarcode picks a subclass by the TBarcode type, and
 * draw or print call its drawBarcode, writing an error string built from getBarMark when it
 * returns false. draw also switches to inch units and rotates about the symbol center, using
 * getBarcodeRect for the size, then rebuilds the caller's transform. symbolRect gives subclasses
 * the shared rectangle with margins.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace iBarcoder
{
	/// <summary>
	/// Summary description for IBarcode.
	/// </summary>
	/// 
	/// 
	
	class Barcode 
	{
		/// <summary>
		/// Margin in inches added on each side of the symbol rectangle; draw subtracts twice this
		/// margin (0.1) to find the center.
		/// </summary>
		public const double gBarRectMargin = 0.05;
		protected TBarcode mBarcode;	
		protected Font mfont;
		protected Color mcolor;

		public RectangleF BarRect{
			get { 
				return new RectangleF((float)mBarcode.BarRect.left, (float)mBarcode.BarRect.top, (float)mBarcode.BarRect.width, (float)mBarcode.BarRect.height);
			}
			set {
				mBarcode.BarRect = new MacRect();
				// setRect takes top, left, bottom, right, the same order symbolRect uses.
				mBarcode.BarRect.setRect(value.Top, value.Left, value.Bottom, value.Right);
			}
		}

		public Barcode()
		{
			mBarcode = new TBarcode();
			mBarcode.Init();
			
			mfont = new Font( "Arial", 10 );
			mcolor = Color.Black;
		}
		public void setTBarcode( TBarcode inBarcode )
		{
			mBarcode = inBarcode;
		}
		
		/// <summary>
		/// The three Fim types share one class, as do ISBN, ISSN and ISMN; a type with no case
		/// returns null.
		/// </summary>
		public static Barcode createBarcode( TBarcode inBarcode )
		{
			Barcode attachedBarcode = null;
			switch( inBarcode.type ) 
			{
				case BarcodeType.Postnet:		attachedBarcode = new barPostnet();				break;
				case BarcodeType.Fima:		
				case BarcodeType.Fimb:		
				case BarcodeType.Fimc:			attachedBarcode = new barFIM();				break;
				case BarcodeType.Horbars:		attachedBarcode = new barHorBars();					break;
				case BarcodeType.Interleaved :	attachedBarcode = new barInterleaved();				break;
				case BarcodeType.Code39 :		attachedBarcode = new barCode39();					break;
				case BarcodeType.Code128 :		attachedBarcode = new barCode128();					break;
				case BarcodeType.UPC_A:			attachedBarcode = new barUPC_A();					break;
				case BarcodeType.UPC_E:			attachedBarcode = new barUPC_E();					break;
				case BarcodeType.EAN_13:		attachedBarcode = new barEAN_13();					break;
				case BarcodeType.EAN_8:			attachedBarcode = new barEAN_8();					break;
				case BarcodeType.ISBN:		
				case BarcodeType.ISSN:		
				case BarcodeType.ISMN:			attachedBarcode = new barISBN_ISSN();				break;
				case BarcodeType.Codabar:		attachedBarcode = new barCodabar();					break;
				case BarcodeType.ITF_14:		attachedBarcode = new barITF_14();					break;
				case BarcodeType.Code11:		attachedBarcode = new barCode11();					break;
				case BarcodeType.Code93:		attachedBarcode = new barCode93();					break;
				case BarcodeType.MSI:			attachedBarcode = new barMSI();						break;
				case BarcodeType.JapanesePostnet:attachedBarcode = new barJapanesePostnet();		break;
				case BarcodeType.Datamatrix:	attachedBarcode = new barDatamatrix();				break;
				case BarcodeType.IntelligentMail:attachedBarcode = new intelligentMailBarcode();	break;
				case BarcodeType.Pharmacode:	attachedBarcode = new barPharmacode();				break;
				case BarcodeType.QRCode:		attachedBarcode = new QRCodeBarcode();				break;
			}
			if ( attachedBarcode != null )
				attachedBarcode.setTBarcode(inBarcode);

			return attachedBarcode;
		}
		virtual public void draw( Graphics g, double angle )
		{

			// only for this purpose - to find scale factor when rotation
			float[] scale = new float[2];
			// Elements 0 and 3 are M11 and M22, taken as the caller's x and y scale.
			scale[0] = g.Transform.Elements[0];
			scale[1] = g.Transform.Elements[3];
			float tx = g.Transform.OffsetX; 
			float ty = g.Transform.OffsetY; 

			//////////////////////////
			// --- set normal graf mode
			g.ScaleTransform( 1/scale[0], 1/scale[1] );
			g.TranslateTransform( -g.Transform.OffsetX, -g.Transform.OffsetY);
			// This saved state, with the caller's scale and offset undone, is what the final
			// Restore returns to.
			GraphicsState curGraphicsMode = g.Save();

			
			
			///////////////////////
			// ------- set inch scale
			g.PageUnit = GraphicsUnit.Inch;
			// The offset is in pixels, so dividing by DPI gives inches; for example, 96 pixels at
			// 96 DPI is 1 inch.
			g.TranslateTransform( tx / g.DpiX, ty / g.DpiY );
			g.ScaleTransform( scale[0], scale[1] );
			
			/////////////////////////
			// ---- ROTATION
			//  rotate graphics relative to the x( barcode ) transform
			//  
			MacRect r = getBarcodeRect(g);
			// The pivot is the symbol center: pt plus half the width and height, less the 0.1 inch
			// of margins.
			g.TranslateTransform( (float)(mBarcode.pt.x + ( r.width - 0.1 ) / 2), 
								  (float)(mBarcode.pt.y + ( r.height - 0.1) / 2 ) );
			g.RotateTransform( (float)(-angle) );
			g.TranslateTransform( -(float)(mBarcode.pt.x + ( r.width - 0.1 ) / 2 ), 
								  -(float)(mBarcode.pt.y + ( r.height - 0.1 ) / 2 ) );
			//
			// draw barcode
			//
			if ( !drawBarcode( g ) )
			{
				string err = getBarMark() + " Incorrect Data";
				g.DrawString(err, mfont, new SolidBrush(mcolor), (float)mBarcode.pt.x, (float)mBarcode.pt.y );
			}
			
			///////////////////////
			// undo all
			// restore graphics to normal mode
			g.ScaleTransform( 1/scale[0], 1/scale[1] );
			g.TranslateTransform( -tx / g.DpiX, -ty / g.DpiY );
			g.Restore( curGraphicsMode );
			// Re-applies the caller's pixel offset and scale after Restore.
			g.TranslateTransform( tx, ty );
			g.ScaleTransform( scale[0], scale[1] );
		}
		/// <summary>
		/// Unlike draw, print sets no units or rotation and uses whatever transform the caller set
		/// up.
		/// </summary>
		virtual public void print( Graphics g )
		{
			//
			// draw barcode
			//
			if ( !drawBarcode( g ) ) {
				string err = getBarMark() + " Incorrect Data";
				g.DrawString(err, mfont, new SolidBrush(mcolor), (float)mBarcode.pt.x, (float)mBarcode.pt.y );
			}
		}
		/////////////////////////////////////////////////////////////////////////////
        virtual protected string getBarMark()
		{
			return "";
		}
		virtual public bool drawBarcode( Graphics g )
		{
			return false;
		}
		virtual public MacRect getBarcodeRect( Graphics g )
		{
			return new MacRect();
		}
		/// <summary>
		/// The rectangle of a symbol width by height inches, with the margin; a negative width
		/// (bad data) takes the width of the error text, measured in inches.
		/// </summary>
		protected MacRect symbolRect( Graphics g, double width, double height )
		{
			// A negative width marks bad data; the error text is measured with inch units at scale
			// 1, and then the state is restored.
			if ( width < 0 )
			{
				GraphicsState state = g.Save();
				g.PageUnit = GraphicsUnit.Inch;
				g.PageScale = 1;
				width = g.MeasureString( getBarMark() + " Incorrect Data", mfont ).Width;
				g.Restore( state );
			}
			MacRect r = new MacRect();
			// top, left, bottom, right
			r.setRect( - gBarRectMargin, - gBarRectMargin, height + gBarRectMargin, width + gBarRectMargin );
			return r;
		}
		virtual public void setFont( Font infont )
		{
			// A null font is ignored and the current font is kept.
			if ( infont != null ){
				mfont = infont;
			}
		}
		public void setColor( Color incolor )
		{
			mcolor = incolor;
		}
	}
}
