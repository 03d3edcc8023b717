/*
 * Draws one line in the theme's divider color. The line is horizontal by default, centered across
 * the view and inset by Padding at both ends.
 */
using CoreGraphics;
using AppKit;
using Galvira.AppBase;

namespace Galvira.Forms
{
	public class Divider : NSView
	{
		public Divider( CGRect aFrame ) : base( aFrame )
		{
		}
		
		public override void DrawRect( CGRect dirtyRect )
		{
			base.DrawRect( dirtyRect );
			
			AppKit.NSGraphicsContext.CurrentContext.SaveGraphicsState();
			
			// A clear color skips the fill. The save and restore pair still runs, so the color set
			// here does not carry over to later drawing.
			if ( LineColor != NSColor.Clear )
			{
			    LineColor.Set();
			    // The line is centered on the cross axis. With Height 10 and LineWidth 1, it spans
			    // y 4.5 to 5.5.
			    if ( m_fHorizontal )
			        NSGraphics.RectFill( new CGRect( Padding, Bounds.Height/2 - LineWidth/2, Bounds.Width - 2 * Padding, LineWidth ) );
			    else
			        NSGraphics.RectFill( new CGRect( Bounds.Width/2 - LineWidth/2, Padding, LineWidth, Bounds.Height - 2 * Padding ) );
			}
			
			AppKit.NSGraphicsContext.CurrentContext.RestoreGraphicsState();
		}
		
		public int Padding { get; set; }
		
		public NSColor LineColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider;
		
		public int LineWidth = 1;
		
		public bool Horizontal
		{
			get { return m_fHorizontal; }
			set { m_fHorizontal = value; }
		}
		
		private bool m_fHorizontal = true;
	}
}
