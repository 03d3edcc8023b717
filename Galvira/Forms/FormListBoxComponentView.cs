/*
 * Composite list box view built from a bordered inner container that wraps a scroll view around a
 * FormListBoxTableView. It adds a bottom toolbar for the add and remove buttons, plus Up and Down
 * buttons on the right that show only while sorting is allowed. Layout calls ScrollLayout, which
 * positions every part by hand from the current bounds and the buttons' hidden states. Other code
 * shows and wires the buttons through the accessor properties, and CalculateHeight reports the
 * height the table and toolbar need.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.Mac;

namespace Galvira.Forms {

	// ---------------------------------------------------------------------------
	public class FormListBoxComponentView : NSView {

		private View										m_aToolBar;
		private Galvira.Mac.ScrollView					m_aScrollView;
		/// <summary>
		/// The border is drawn on this layer, so it frames the scroll view but not the toolbar or
		/// the Up and Down buttons.
		/// </summary>
		private NSView										m_aInnerContent; // for drawing border
		private FormListBoxTableView						m_aTableView;
		private NSButton									m_aAddButton;
		private NSButton									m_aMinusButton;
		private NSButton									m_aUpButton;
		private NSButton									m_aDownButton;
		private View										m_aDividerLine;
		private const int BUTTONHEIGHT= 24;
		private const int BUTTONWIDTH= 32;
		private bool m_fAllowSorting;

		// CONSTRUCTION
		// ---------------------------------------------------------------------------
		public FormListBoxComponentView(FormListBoxComponentImpl aComponentImpl, CGRect aFrame) : base (aFrame) {

			// WantsLayer is set in the initializer so Layer exists for the border colour and width
			// set just below.
			m_aInnerContent= new NSView(new CGRect(0,0,Bounds.Width,Bounds.Height)) {
				AutoresizingMask= NSViewResizingMask.WidthSizable,
				WantsLayer= true
			};
			m_aInnerContent.Layer.BorderColor= AppThemeColor.Singleton.ShinyColorDivider.CGColor;
			m_aInnerContent.AutoresizesSubviews= true;
			m_aInnerContent.Layer.BorderWidth= 1;
			m_aInnerContent.AutoresizingMask= NSViewResizingMask.WidthSizable;
			AddSubview(m_aInnerContent);

			m_aScrollView= new Galvira.Mac.ScrollView() {
				AllowPassScrollEventToParent= true,
				AutohidesScrollers= true,
				HasVerticalScroller= true,
				HasHorizontalScroller= true,
				BorderType= NSBorderType.NoBorder,
				AutoresizingMask= NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
				AutoresizesSubviews= true,
				Frame= new CGRect(0,0,Bounds.Width,Bounds.Height),
				BackgroundColor= AppThemeColor.Singleton.ShinyColorBackground
			};
			m_aInnerContent.AddSubview(m_aScrollView);

			m_aTableView= new FormListBoxTableView(aComponentImpl);
			m_aTableView.Frame= new CGRect(0,0,m_aScrollView.Frame.Width,m_aScrollView.Frame.Height);
			m_aScrollView.DocumentView= m_aTableView;

			// set up + and - buttons and the toolbar
			m_aAddButton= ElementFactory.CreateImageButton(
				NSImage.ImageNamed(NSImageName.AddTemplate),
				"+"
			);
			// Both buttons start with the same frame; ScrollLayout gives them their final
			// positions.
			m_aAddButton.Frame= new CGRect(8,0,BUTTONWIDTH,BUTTONHEIGHT);

			m_aMinusButton= ElementFactory.CreateImageButton(
				NSImage.ImageNamed(NSImageName.RemoveTemplate),
				"-"
			);
			m_aMinusButton.Frame= new CGRect(8,0,BUTTONWIDTH,BUTTONHEIGHT);


			// set up up and down buttons
			m_aUpButton= ElementFactory.CreateTextButton("Up");
			m_aDownButton= ElementFactory.CreateTextButton("Down");

			// set up toolbar
			m_aToolBar= new View(new CGRect(0,0,Bounds.Width,m_aMinusButton.Frame.Height));
			m_aToolBar.AutoresizingMask= NSViewResizingMask.WidthSizable;
			m_aToolBar.BorderColor= AppThemeColor.Singleton.ShinyColorDivider;
			m_aToolBar.Border= true;
			m_aToolBar.BackgroundColor= AppThemeColor.Singleton.ShinyColorBackgroundTabbar;
			m_aToolBar.AutoresizesSubviews= true;
			m_aToolBar.BorderLineWidth= 1;

			m_aDividerLine= new View(new CGRect(0,0,1,m_aToolBar.Frame.Height)) {
				AutoresizingMask= NSViewResizingMask.NotSizable,
				BorderColor= AppThemeColor.Singleton.ShinyColorDivider,
				Border= true,
				DrawBorders= View.BorderSides.Right,
				BackgroundColor= AppThemeColor.Singleton.ShinyColorBackgroundTabbar,
				AutoresizesSubviews= true,
				BorderLineWidth= 1
			};
			m_aToolBar.AddSubview(m_aDividerLine);

			m_aToolBar.AddSubview(m_aAddButton);
			m_aToolBar.AddSubview(m_aMinusButton);
			// Both toolbar buttons start hidden, so the toolbar stays hidden until one of them is
			// shown through AddButton or RemoveButton and layout runs again.
			m_aAddButton.Hidden= true;
			m_aAddButton.AutoresizingMask= NSViewResizingMask.MaxXMargin;
			m_aMinusButton.Hidden= true;
			m_aMinusButton.AutoresizingMask= NSViewResizingMask.MaxXMargin;
			AddSubview(m_aUpButton);
			AddSubview(m_aDownButton);
			AddSubview(m_aToolBar);

			// Applies the initial false value, which hides Up and Down and turns off table
			// dragging.
			_OnSetAllowSorting();
		}
		
		// VIEW EVENTS
		// ---------------------------------------------------------------------------
		public override void Layout() {
			ScrollLayout();
			base.Layout();
		}

		public void ScrollLayout() {

			// instead of messing with autoresizing which seems to require too many complicated rules, we will manually layout
			if (!m_aAddButton.Hidden || !m_aMinusButton.Hidden) {
				m_aToolBar.Hidden= false;
				m_aToolBar.Frame= new CGRect(0,0,Bounds.Width,m_aToolBar.Frame.Height);

				nfloat nLeftPos= 0;
				// Minus overlaps Add by 1 point so their edges share one line; with a 32-point Add
				// button, Minus and the divider sit at x = 31, and Minus alone sits at 0.
				nfloat nMinusButtonX= m_aAddButton.Hidden ? nLeftPos : nLeftPos + m_aAddButton.Frame.Width - 1;
				if (!m_aAddButton.Hidden && !m_aMinusButton.Hidden) {
					m_aDividerLine.Hidden= false;
					m_aDividerLine.SetFrameOrigin(new CGPoint(nMinusButtonX,0));
				} else {
					m_aDividerLine.Hidden= true;
				}
				m_aAddButton.SetFrameOrigin(new CGPoint(nLeftPos,m_aAddButton.Frame.Y));
				m_aMinusButton.SetFrameOrigin(new CGPoint(nMinusButtonX,m_aAddButton.Frame.Y));
			} else {
				m_aToolBar.Hidden= true;
				m_aToolBar.Frame= new CGRect(0,0,Bounds.Width,m_aToolBar.Frame.Height);
			}
			// The inner content loses the toolbar's height only while the toolbar is visible.
			var nInnerHeight= m_aToolBar.Hidden ? Bounds.Height : Bounds.Height - m_aToolBar.Frame.Height;

			// layout up and down buttons
			if (!m_aUpButton.Hidden) {
				m_aUpButton.SizeToFit();
				m_aDownButton.SizeToFit();
				// Both buttons take the wider button's width. For bounds 120 high with 24-point
				// buttons, the stack is 64 high, Down sits at y = 60 - 32 = 28 and Up at 28 + 16 +
				// 24 = 68, above it.
				nfloat nMaxButtonWidth= (nfloat)Math.Max(m_aUpButton.Frame.Width, m_aDownButton.Frame.Width);
				m_aUpButton.SetFrameSize(new CGSize(nMaxButtonWidth,BUTTONHEIGHT));
				m_aDownButton.SetFrameSize(new CGSize(nMaxButtonWidth,BUTTONHEIGHT));
				nfloat nSelectorHeight= m_aUpButton.Frame.Height + 16 + m_aDownButton.Frame.Height;
				m_aUpButton.Frame= new CGRect(Bounds.Width - m_aUpButton.Frame.Width, Bounds.Height/2 - nSelectorHeight/2 + 16 + m_aDownButton.Frame.Height, m_aUpButton.Frame.Width, m_aUpButton.Frame.Height);
				m_aDownButton.Frame= new CGRect(Bounds.Width - m_aDownButton.Frame.Width, Bounds.Height/2 - nSelectorHeight/2, m_aDownButton.Frame.Width, m_aDownButton.Frame.Height);
				// Starting 1 point below the toolbar's top makes the two borders overlap, and the
				// width leaves room for the button column plus an 8-point gap.
				m_aInnerContent.Frame= new CGRect(0,m_aToolBar.Hidden ? 0 : m_aToolBar.Frame.Height-1,Bounds.Width - m_aUpButton.Frame.Width - 8, nInnerHeight); // account for inner content border
			} else {
				m_aInnerContent.Frame= new CGRect(0,m_aToolBar.Hidden ? 0 : m_aToolBar.Frame.Height-1,Bounds.Width, nInnerHeight);
			}

			// layout table
			m_aScrollView.Frame= new CGRect (0, 0, m_aInnerContent.Frame.Width,m_aInnerContent.Frame.Height);

			// Runs after the scroll view is resized, so the last column fills the new width.
			m_aTableView.SizeLastColumnToFit();
		}

		// ACCESSORS
		// ---------------------------------------------------------------------------
		internal FormListBoxTableView TableView {
			get { return m_aTableView; }
		}

		// internals for subclasses
		// ---------------------------------------------------------------------------
		internal NSButton AddButton {
			get {
				return m_aAddButton;
			}
		}

		internal NSButton RemoveButton {
			get {
				return m_aMinusButton;
			}
		}

		internal NSButton UpButton {
			get {
				return m_aUpButton;
			}
		}

		internal NSButton DownButton {
			get {
				return m_aDownButton;
			}
		}

		public bool AllowSorting {
			get {
				return m_fAllowSorting;
			}
			set {
				// Assigning the current value does nothing, so the buttons and dragging are not
				// reapplied.
				if(m_fAllowSorting == value) {
					return;
				}
				m_fAllowSorting = value;
				_OnSetAllowSorting();
			}
		}

		private void _OnSetAllowSorting() {
			UpButton.Hidden = !m_fAllowSorting;
			DownButton.Hidden = !m_fAllowSorting;
			// Table drag reordering is turned on and off together with the Up and Down buttons.
			TableView.SetAllowDragging(m_fAllowSorting);
		}

		// INTERNAL
		// ---------------------------------------------------------------------------
		public nfloat CalculateHeight() {

			// A 100-point table gives 104, or 128 with a 24-point toolbar; the toolbar is counted
			// under the same rule that shows it in ScrollLayout.
			var nHeight= m_aTableView.CalculateTableHeight();
			if (m_aAddButton.Hidden && m_aMinusButton.Hidden) {
				return nHeight + 4;
			} else {
				return nHeight + m_aToolBar.Frame.Height + 4;
			}
		}

	}
}
