/*
 * A side panel that switches between a thin strip and an expanded width. The strip, ThinWidth
 * wide, shows an icon, a title image and a chevron; the expanded form also shows a hosted view and
 * a header toolbar with title text and buttons. The expanded state lives only in the frame width:
 * Expanded is true whenever the width exceeds ThinWidth. _SetExpansion changes that width, and
 * _RefreshExpansion then switches visibility and the chevron image and reruns Layout. Because the
 * Frame setter also runs _RefreshExpansion, a resize from outside updates the state too. The
 * full-height strip button flips expansion and raises ExpandChange, and the close button raises
 * ClosedClicked.
 */
using System;
using System.Collections.Generic;

using AppKit;

using CoreGraphics;

using Galvira.Forms;
namespace Galvira.MacBackingShared;

public class SideExpander : NSView
{
	/// <summary>
	/// These are public static fields, so changing them alters the width and layout of every
	/// expander.
	/// </summary>
	static public nfloat ThinWidth = 32;
	static public nfloat ExpandedWidth = 270;
	static public nfloat BUTTONSIZE = 36;
	private string m_sText = "";
	private bool m_fRightAligned;

	private NSView m_aExpandedContainerView;
	private NSView m_aExpandedView;
	private NSButton m_aCloseButton;

	public int HeaderHeight = 64;
	public int LeftTitleMargin = 24;

	private NSButton m_aExpandCollapseButton;
	private NSImageView m_aExpandCollapseImageView;
	private NSImage m_aRightImage;
	private NSImage m_aLeftImage;

	private NSColor m_aIconColor;
	private NSColor m_aTextColor;
	private NSColor m_aBackgroundColor;

	private NSImageView m_aIconView;
	private NSImageView m_aVerticalText;
	private NSView m_aToolBar;
	private NSTextField m_aHorizontalText;

	private int m_nBorder = 4;

	/// <summary>
	/// Toolbar buttons in the order they were added; Layout places them from right to left,
	/// starting with the last one.
	/// </summary>
	List<NSButton> m_vTopButtonRow = new List<NSButton>();

	public event EventHandler ExpandChange;
	public event EventHandler ClosedClicked;

	public SideExpander()
	{
		m_aIconColor = Galvira.AppBase.AppThemeImplBase<NSColor>.Singleton.GetColorByName("ShinyColorTextPanelFrame");
		m_aTextColor = Galvira.AppBase.AppThemeImplBase<NSColor>.Singleton.GetColorByName("ShinyColorTextPanelFrame");
		m_aBackgroundColor = Galvira.AppBase.AppThemeImplBase<NSColor>.Singleton.GetColorByName("ShinyColorBackgroundPanelFrame");

		m_aExpandedContainerView = new NSView();
		m_aExpandedContainerView.WantsLayer = true;
		m_aExpandedContainerView.Layer.CornerRadius = 2;
		m_aExpandedContainerView.Hidden = true;
		this.AddSubview(m_aExpandedContainerView);

		m_aIconView = new NSImageView();
		this.AddSubview(m_aIconView);

		m_aVerticalText = new NSImageView();
		// The title image is rotated so that it reads vertically in the thin strip.
		m_aVerticalText.RotateByAngle(-90);
		m_aVerticalText.WantsLayer = true;
		this.AddSubview(m_aVerticalText);

		m_aExpandCollapseImageView = new NSImageView();
		m_aExpandCollapseImageView.Image = Galvira.Forms.FormIconsSourceCollection.Singleton.GetImage("FormImages.bin","ChevronLeft", m_aIconColor);
		this.AddSubview(m_aExpandCollapseImageView);

		// The button starts with zero height; Layout gives it the full height of the strip.
		m_aExpandCollapseButton = new NSButton(new CGRect(0, 0, ThinWidth, 0));
		m_aExpandCollapseButton.SetButtonType(NSButtonType.MomentaryChange);
		m_aExpandCollapseButton.BezelStyle = NSBezelStyle.RoundRect;
		m_aExpandCollapseButton.Bordered = false;
		m_aExpandCollapseButton.Title = string.Empty;
		this.AddSubview(m_aExpandCollapseButton);

		// The close button is added to the expander itself, not to the toolbar, so ClearButtons
		// never removes it.
		m_aCloseButton = _CreateButton(Galvira.Forms.FormIconsSourceCollection.Singleton.GetImage("FormImages.bin","FormCancel", m_aIconColor), Txt.Get("Close"), Close_Clicked);
		this.AddSubview(m_aCloseButton);

		m_aToolBar = new NSView();
		this.AddSubview(m_aToolBar);

		m_aHorizontalText = new NSTextField();
		m_aHorizontalText.Font = NSFont.SystemFontOfSize(14f, NSFontWeight.Light);
		m_aHorizontalText.Selectable = false;
		m_aHorizontalText.Editable = false;
		m_aHorizontalText.Bordered = false;
		m_aHorizontalText.BackgroundColor = NSColor.Clear;
		m_aHorizontalText.TextColor = m_aTextColor;
		m_aHorizontalText.LineBreakMode = NSLineBreakMode.CharWrapping;
		m_aToolBar.AddSubview(m_aHorizontalText);

		this.WantsLayer = true;
		this.Layer.BackgroundColor = m_aBackgroundColor.CGColor;

		m_aRightImage = Galvira.Forms.FormIconsSourceCollection.Singleton.GetImage("FormImages.bin","ChevronRight", m_aIconColor);
		m_aLeftImage = Galvira.Forms.FormIconsSourceCollection.Singleton.GetImage("FormImages.bin","ChevronLeft", m_aIconColor);

		m_aExpandCollapseButton.Activated += ExpandCollapseButton_Activated;
	}

	void Close_Clicked(object sender, EventArgs e)
	{
		if (ClosedClicked != null)
		{
			ClosedClicked(this, EventArgs.Empty);
		}
	}

	public string Text
	{
		get
		{
			return m_sText;
		}

		set
		{
			m_sText = value;
			// The title is kept twice: as a rendered image for the vertical strip and as a text
			// field for the expanded header.
			m_aVerticalText.Image = Galvira.Mac.Image.TextToImage(value, NSFont.SystemFontOfSize(14f, NSFontWeight.Light), m_aTextColor);
			// A null title shows as empty text in the header field.
			m_aHorizontalText.StringValue = ((value != null) ? value : string.Empty);
			this.NeedsLayout = true;
			this.UpdateLayer();
		}
	}

	public NSImage Image
	{
		get
		{
			return m_aIconView.Image;
		}
		set
		{
			m_aIconView.Image = value;			
			this.NeedsLayout = true;
		}
	}

	public ShinyButton AddButton(NSImage aImage, string sTooltip, EventHandler aOnClick)
	{
		ShinyButton aButton = _CreateButton(aImage, sTooltip, aOnClick);
		m_aToolBar.AddSubview(aButton);
		m_vTopButtonRow.Add(aButton);
		return aButton;
	}

	public ShinyButton AddButton()
	{
		ShinyButton aButton = _CreateButton();
		m_aToolBar.AddSubview(aButton);
		m_vTopButtonRow.Add(aButton);
		return aButton;
	}

	private ShinyButton _CreateButton(NSImage aImage = null, string sTooltip = null, EventHandler aOnClick = null)
	{
		// Every button starts as a BUTTONSIZE square; any image, tooltip or handler left null or
		// empty is simply not set.
		ShinyButton aButton = new ShinyButton(new CGRect(0,0, BUTTONSIZE, BUTTONSIZE));
		aButton.Bordered = false;
		aButton.OnTint = m_aIconColor;
		aButton.Tint = m_aIconColor;
		aButton.SetButtonType(NSButtonType.MomentaryChange);
		aButton.Layer.BorderWidth = 0;
		if(aImage != null)
			aButton.Image = aImage;
		if(!string.IsNullOrEmpty(sTooltip))
			aButton.ToolTip = sTooltip;
		if(aOnClick != null)
			aButton.Activated += aOnClick;
		return aButton;
	}

	public override CoreGraphics.CGRect Frame 
	{
		set 
		{
			// The base frame is set first because _RefreshExpansion reads Expanded from the new
			// width.
			base.Frame = value;
			_RefreshExpansion();
			NeedsToDraw(Bounds);
		}
		get 
		{
			return base.Frame;
		}
	}

	static public SideExpander Create(nfloat nHeight)
	{
		// Starts collapsed, because a width of ThinWidth makes Expanded false.
		return new SideExpander() { Frame = new CGRect(0, 0, ThinWidth, nHeight) };
	}
	
	public NSView ExpandedView
	{
		set 
		{
			// Assigning the same view again does nothing; a different view replaces the old one,
			// which is removed from the container.
			if(m_aExpandedView != value)
			{
				if (m_aExpandedView != null)
				{
					m_aExpandedView.RemoveFromSuperview();
				}

				m_aExpandedView = value;
				if(value != null)
				{
					m_aExpandedContainerView.AddSubview(m_aExpandedView);
					// The view is placed at the container's origin, and its size is left
					// unchanged.
					m_aExpandedView.SetFrameOrigin(new CoreGraphics.CGPoint(0, 0));
				}
			}
		}
		get 
		{
			return m_aExpandedView;
		}
	}

	public nfloat ExpandedViewHeight {
		get {
			// For example, a 600-point-high frame with HeaderHeight 64 gives 536.
			return Frame.Height - HeaderHeight;
		}
	}

	public override bool Hidden
	{
		set {
			base.Hidden = value;
			Layout();
		}
		get
		{
			return base.Hidden;
		}
	}

	public bool Expanded
	{
		get
		{
			// For example, after _SetExpansion(true) the width is 304, which exceeds 32, so this
			// is true; after collapsing the width is 32, so it is false.
			return Frame.Width > ThinWidth;
		}
		set
		{
			_SetExpansion(value);
		}
	}

	public bool RightAligned
	{
		get
		{
			return m_fRightAligned;
		}
		set
		{
			// Only Layout reads this value, and setting it does not trigger a new layout.
			m_fRightAligned = value;
		}
	}

	public NSButton CloseButton
	{
		get
		{
			return m_aCloseButton;
		}
		set
		{
			m_aCloseButton = value;
		}
	}

	public override void Layout()
	{
		base.Layout();
		m_aToolBar.Hidden = !Expanded;
		// Only a right-aligned expander positions the icon, text, close button and chevron; the
		// left-aligned branch sets just the strip button and the container frames.
		if(m_fRightAligned)
		{
			// The toolbar fills the top HeaderHeight band to the left of the strip; y grows upward
			// in AppKit's default coordinates.
			m_aToolBar.Frame = new CGRect(0, Frame.Height - HeaderHeight, Frame.Width - ThinWidth, HeaderHeight);
			
			// Centres the close button in the header-high square at the top of the strip; for a
			// width of 304 and a 36-point button, x = 272 + (16 - 18) = 270.
			m_aCloseButton.SetFrameOrigin(new CGPoint(Frame.Width - ThinWidth + (ThinWidth/2 - m_aCloseButton.Frame.Width/2), Frame.Height - HeaderHeight + ((HeaderHeight/2) - m_aCloseButton.Frame.Height / 2)));

			// The strip button covers the full height, inset by m_nBorder from the right edge; for
			// a width of 304, x = 304 - 32 - 4 = 268.
			m_aExpandCollapseButton.Frame = new CGRect(this.Frame.Width - ThinWidth - m_nBorder, 0 ,ThinWidth, this.Frame.Height); 
			m_aExpandedContainerView.Frame = new CGRect(m_nBorder, m_nBorder, ExpandedWidth, ExpandedViewHeight);
			// The icon is only positioned when an image is set; it is hidden when expanded and
			// shown again when collapsed.
			if(m_aIconView.Image != null)
			{
				if(this.Expanded)
				{
					m_aIconView.Hidden = true;
				}
				else
				{
					m_aIconView.Frame = new CGRect((ThinWidth/2)-12, Frame.Height - HeaderHeight + ((HeaderHeight/2) - 12), 24, 24);
					m_aIconView.Hidden = false;
				}
			}
			m_aVerticalText.Hidden = Expanded && m_aVerticalText.Image != null;

			m_aExpandCollapseImageView.SetFrameSize(m_aExpandCollapseImageView.Image.Size);
			if(!Expanded)
			{
				if(m_aVerticalText.Image != null)
				{
					m_aVerticalText.SetFrameSize(m_aVerticalText.Image.Size);
				}
				else
				{
					m_aVerticalText.SetFrameSize(new CoreGraphics.CGSize(0,0));
				}
				// The distance from the top down to the chevron's centre is the header, the title
				// length, an 8-point gap and half the chevron. For example, 64 + 100 + 8 + 8 =
				// 180: in a 300-high frame that exceeds 150, so the chevron sits at y 120; in a
				// 600-high frame the chevron is centred instead.
				nfloat nBottomOff = HeaderHeight + m_aVerticalText.Frame.Width + 8 + m_aExpandCollapseImageView.Frame.Height/2;
				// Places the title just below the header and centres it horizontally; its width
				// and height are taken crosswise from the rotated frame, each with 3 points added.
				m_aVerticalText.Frame = new CoreGraphics.CGRect((ThinWidth / 2f) - m_aVerticalText.Frame.Height/2, Frame.Height - m_aVerticalText.Frame.Width - HeaderHeight, m_aVerticalText.Frame.Height + 3, m_aVerticalText.Frame.Width + 3);
				if(nBottomOff > Frame.Height/2f)
				{
					m_aExpandCollapseImageView.SetFrameOrigin(new CGPoint(Frame.Width/2 - m_aExpandCollapseImageView.Frame.Width / 2, Frame.Height - nBottomOff));
				}
				else
				{
					m_aExpandCollapseImageView.SetFrameOrigin(new CGPoint(Frame.Width/2 - m_aExpandCollapseImageView.Frame.Width / 2, Frame.Height/2 - m_aExpandCollapseImageView.Frame.Height / 2));
				}
			}
			else
			{
				m_aExpandCollapseImageView.SetFrameOrigin(new CGPoint(Frame.Width - ThinWidth + (ThinWidth/2 - m_aExpandCollapseImageView.Frame.Width/2), Frame.Height/2 - m_aExpandCollapseImageView.Frame.Height / 2));
				

				// Buttons are placed leftward from the toolbar's right edge, last-added first, and
				// hidden buttons take up no room.
				nfloat nXMarker = m_aToolBar.Frame.Width;

				for(int i = m_vTopButtonRow.Count; i > 0; i--)
				{
					NSButton aButton = m_vTopButtonRow[i-1]; 
					if(!aButton.Hidden)
					{
						// Each button moves the marker left by its width minus 8; with a 272-wide
						// toolbar and 36-point buttons, the first lands at x 244 and the next at
						// 216.
						nXMarker -= aButton.Frame.Width - 8;
						aButton.NeedsDisplay = true;
						aButton.Frame = new CGRect(nXMarker, HeaderHeight / 2 - aButton.Frame.Height/2, aButton.Frame.Width, aButton.Frame.Height);
					}
				}

				m_aHorizontalText.SizeToFit();
				// The title starts at LeftTitleMargin, and its width stops 12 points short of the
				// leftmost button's marker.
				m_aHorizontalText.Frame = new CGRect(LeftTitleMargin, HeaderHeight / 2 - m_aHorizontalText.Frame.Height/2, nXMarker - 12, m_aHorizontalText.Frame.Height);
			}
		}
		else
		{
			m_aExpandCollapseButton.Frame = new CGRect(0, 0 ,ThinWidth, this.Frame.Height); 
			// When left-aligned, the container sits to the right of the strip, 4 points up.
			m_aExpandedContainerView.Frame = new CGRect(ThinWidth, 4, ExpandedWidth, ExpandedViewHeight);
		}

		// Refresh layer
		m_aVerticalText.UpdateLayer();
	}

	public void ClearButtons()
	{
		// Only toolbar buttons are removed; the close button stays.
		foreach(NSButton aButton in m_vTopButtonRow)
		{
			aButton.RemoveFromSuperview();
		}
		m_vTopButtonRow.Clear();
	}

	protected void OnExpandChange(EventArgs arg)
	{
		if (ExpandChange != null)
		{
			ExpandChange(this, arg);
		}
	}

	void _SetExpansion(bool fExpanded)
	{
		// The expanded width covers the container, the strip and 2 more points: 270 + 32 + 2 =
		// 304.
		nfloat nWidth = fExpanded ? ExpandedWidth + ThinWidth + 2 : ThinWidth;
		this.Frame = new CGRect(this.Frame.X, this.Frame.Y, nWidth, this.Frame.Height);
		_RefreshExpansion();
		// ExpandChange is raised on every call, even when the width does not change.
		OnExpandChange(new EventArgs());
	}

	void _RefreshExpansion()
	{
		bool fExpanded = this.Expanded;
		m_aExpandedContainerView.Hidden = !fExpanded;
		m_aExpandCollapseButton.Title = string.Empty;
		m_aExpandCollapseImageView.Image = fExpanded ? m_aRightImage : m_aLeftImage;
		m_aExpandCollapseImageView.ToolTip = fExpanded ? Txt.Get("SideExpander_Collapse") : Txt.Get("SideExpander_Expand");
		m_aVerticalText.Hidden = fExpanded;
		this.Layout();
		this.NeedsToDraw(Bounds);
		this.UpdateLayer();
	}

	void ExpandCollapseButton_Activated(object sender, EventArgs e)
	{
		// Toggles the panel based on its current width.
		_SetExpansion(!this.Expanded);
	}
}
