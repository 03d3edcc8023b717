using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;

namespace Galvira.MacBackingShared;
/// <summary>
/// ViewEmpty
/// </summary>
public class ViewEmpty : NSView {
	#region Members
	public static int ICONWIDTH = 48;
	public static int ICONHEIGHT = 48;

	private static int TOPMARGIN = 96;
	private static int TILEWIDTH = 64;
	private static int TILEHEIGHT = TILEWIDTH;
	private static int TEXTWIDTH = 320;
	private static int HPADDING = 16;

	NSImageView m_aEmptyIcon;
	NSView m_aImageViewBackgound;
	NSTextView m_aEmptyTextLabel;
	#endregion

	#region Lifecycle
	/// <summary>
	/// Constructor
	/// </summary>
	public ViewEmpty(CGRect aRect) : base(aRect) {
		_Init();
	}
	/// <summary>
	/// Background color
	/// </summary>
	public NSColor BackgroundColor { get; private set; }
	/// <summary>
	/// Init
	/// </summary>
	void _Init() {
		// set atheme background
		BackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBackgroundEmpty;

		// Create tile for icon with background
		m_aImageViewBackgound = new NSView();
		m_aImageViewBackgound.SetFrameSize(new CGSize(TILEWIDTH, TILEHEIGHT));
		m_aImageViewBackgound.WantsLayer = true;
		m_aImageViewBackgound.Layer.BackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBrandingAccent.ColorWithAlphaComponent((NFloat)0.12f).CGColor;
		// These masks pin the view to the top-left on resize; _Layout then moves it to its real
		// position.
		m_aImageViewBackgound.AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
		AddSubview(m_aImageViewBackgound);

		// Create icon
		m_aEmptyIcon = new NSImageView();
		m_aEmptyIcon.SetFrameSize(new CGSize(TILEWIDTH, TILEHEIGHT));
		m_aImageViewBackgound.AddSubview(m_aEmptyIcon);

		// Create text
		m_aEmptyTextLabel = new();
		if (Mac.MacVersion.IsVersion(12, 0, 0)) {
			NSTextContainer[] vObj = m_aEmptyTextLabel.LayoutManager.TextContainers; // Avoids asserts being reported in output
		}
		m_aEmptyTextLabel.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
		m_aEmptyTextLabel.BackgroundColor = NSColor.Clear;
		m_aEmptyTextLabel.AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
		AddSubview(m_aEmptyTextLabel);

		// Layout Contents
		_Layout();
	}
	/// <summary>
	/// Image
	/// </summary>
	public NSImage EmptyImage { get { return m_aEmptyIcon.Image; } set { m_aEmptyIcon.Image = value; } }
	/// <summary>
	/// Text
	/// </summary>
	public String EmptyText { get { return m_aEmptyTextLabel.Value; } set { m_aEmptyTextLabel.Value = value ?? string.Empty; } }
	/// <summary>
	/// Layout
	/// </summary>
	public override void Layout() {
		base.Layout();
		// Content is repositioned both on every layout pass and when a live resize ends.
		_Layout();
	}
	public override void ViewDidEndLiveResize() {
		base.ViewDidEndLiveResize();
		_Layout();
	}
	/// <summary>
	/// Draw
	/// </summary>
	/// <param name="dirtyRect"></param>
	public override void DrawRect(CGRect dirtyRect) {

		NSGraphicsContext aContext = NSGraphicsContext.CurrentContext;
		aContext.SaveGraphicsState();
		{
			// background
			base.DrawRect(dirtyRect);

			// After getting its insets and stuff, set its color
			if ((BackgroundColor != NSColor.Clear) && (BackgroundColor != null)) {
				BackgroundColor.Set(); // NOTE: Requires SaveGraphicsState
				NSGraphics.RectFill(Bounds);
			}
		}
		// The state is restored before the second base draw, so the background fill colour set
		// above does not carry into it.
		aContext.RestoreGraphicsState();
		{
			base.DrawRect(dirtyRect);
		}
	}
	/// <summary>
	/// Layout contents
	/// </summary>
	void _Layout() {

		// Top margin example: 96 plus a 64-point tile is 160, so a view under 160 points tall uses
		// 16 instead.
		CGRect aBounds = this.Bounds;
		// The top margin is expanded if there is less space than the top margin and the desired row of content below
		// This is required because the unified title bar is overlapping the top area
		var nTopMargin = aBounds.Height < TOPMARGIN + m_aImageViewBackgound.Frame.Height ? 16 : TOPMARGIN;

		// account for the text width and icon overall to position in the center
		var nTopLevelContentWidth = TILEWIDTH + HPADDING + TEXTWIDTH;
		// The content row is 64 + 16 + 320 = 400 wide; a 600-wide view gives an offset of 100, and
		// a view narrower than 400 gives a negative offset.
		var nHorizontalOverallCenterOffset = (aBounds.Width - nTopLevelContentWidth) / 2;

		// center the tile containing the icon
		m_aImageViewBackgound.SetFrameOrigin(new CGPoint(nHorizontalOverallCenterOffset, Frame.Height - nTopMargin - m_aImageViewBackgound.Frame.Height));
		// The icon sits at the tile's own origin and therefore covers the whole tile.
		m_aEmptyIcon.SetFrameOrigin(new CGPoint(0, 0));

		// add the additional visual weight on the right
		m_aEmptyTextLabel.Frame = new CGRect(new CGPoint(nHorizontalOverallCenterOffset + TILEWIDTH + HPADDING, 0),
			new CGSize(TEXTWIDTH, aBounds.Height - nTopMargin));
		// SizeToFit shrinks the label to its text height, so its origin is set again below.
		m_aEmptyTextLabel.SizeToFit();

		// This places the label's top at height minus the margin, which lines it up with the top
		// of the tile.
		m_aEmptyTextLabel.SetFrameOrigin(new CGPoint(nHorizontalOverallCenterOffset + TILEWIDTH + HPADDING, aBounds.Height - nTopMargin - m_aEmptyTextLabel.Frame.Height));
	}
	#endregion
}
