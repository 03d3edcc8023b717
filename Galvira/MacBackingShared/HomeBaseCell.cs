/*
 * Supplies the shared frame, sizing and row building for home-list cells, and leaves the content
 * to abstract getters that subclasses override. A subclass constructor stores its own state and
 * then calls _Init. _Init asks GetSummaryItems for rows, places them at rising y offsets from 12,
 * records the total height, passes the next offset to AddHeaderItem, and adds the divider unless
 * IndentedDivider objects. The HomeView is held weakly and cleared on Dispose. Fonts, line heights
 * and the summary row height are static values read from the theme once.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public	abstract class HomeBaseCell : RoundedEdgeView
	{
		public				HomeBaseCell(HomeView											aHomeView,
													nfloat											fWidth)
		{
			m_aHomeView = new WeakReference(aHomeView);
			// The starting height of 62 equals CalculateHeight(0, 38); _Init stores its computed
			// height in Height instead of resizing the frame.
			this.Frame = new CGRect(0, 0, fWidth, 0 + 12 + 38 + 12);
		}

		/// <summary>
		/// Rounds all four corners with the 8-point radius; the method is virtual so a subclass can
		/// round fewer.
		/// </summary>
		public	virtual	void			SetSelectionCorners()
		{
			TopLeftRadius = CornerRadius;
			BottomLeftRadius = CornerRadius;
			TopRightRadius = CornerRadius;
			BottomRightRadius = CornerRadius;
		}
		
		/// <summary>
		/// The subclass constructor must call this after setting its fields, because the abstract
		/// getters used here may read them. Example: two items, a 38-point header and a
		/// SUMMARYITEMHEIGHT of 16 give a height of 12 + 38 + 8 + (2 × 16 + 12) = 102 and a header
		/// offset of 44 + 8 = 52.
		/// </summary>
		protected	void				_Init()
		{
			AcctSummaryItems										aSummaryItems = GetSummaryItems();
			int														nSummaryItemCount = aSummaryItems == null ? 0 : aSummaryItems.Count;
			if (nSummaryItemCount > 0)
			{
				_AddSummaryItems(aSummaryItems);
			}
			m_nHeight = CalculateHeight(nSummaryItemCount, GetHeaderHeight());
			float												fPositionYOffset = CalculateSummaryHeight(nSummaryItemCount);
			if (nSummaryItemCount > 0)	// Padding 8 if items exist.
			{
				fPositionYOffset += 8;
			}

			AddHeaderItem(fPositionYOffset);
			AddSeperatorLine();
		}

		/// <summary>
		/// True when the home view's model has any groups, which moves summary rows to the 96-point
		/// indent instead of the 70-point one.
		/// </summary>
		protected     bool              UseExpanderIndention          {   get {return HomeView == null ? false : HomeView.Model.Groups.Count > 0;}}

		protected HomeView				HomeView						{   get {return m_aHomeView?.Target as HomeView;}}

		/// <summary>
		/// With no items the result is 12 + header + 12. With items, 8 of padding plus the summary
		/// block (which carries its own 12-point base) replace the lower 12.
		/// </summary>
		protected static float		CalculateHeight(int nSummaryItemCount, float nHeaderHeight)
		{
			if (nSummaryItemCount == 0)
			{
				return 12 + nHeaderHeight + 12;
			}
			return 12 + nHeaderHeight + 8 + CalculateSummaryHeight(nSummaryItemCount);
		}

		internal static float		CalculateSummaryHeight(int nSummaryItemCount)
		{
			if (nSummaryItemCount < 1)
			{
				return 12;
			}
			return ((nSummaryItemCount*SUMMARYITEMHEIGHT)+12);
		}

		/// <summary>
		/// Clears the weak reference after base disposal, so later HomeView reads return null.
		/// </summary>
		protected override void		Dispose(bool disposing)
		{
			base.Dispose(disposing);
			m_aHomeView = null;
		}

		protected	const	int		VMARGIN = 12;
		protected	const	int		VPADDING = 8;
		protected	const	int		HLMARGIN = 12;
		protected	const	int		HRMARGIN = 12;
		protected	const	int		ICONSIZE = 24;
		protected	const	int		CornerRadius = 8;

		protected	const	int		BANKCARDHEIGHT = 30;
		protected	const	int		BANKCARDWIDTH = 44;
		protected	const	int		EXPANDBUTTON = 32;
		protected	const	int		LARGEPADDING = 16;

		/// <summary>
		/// Computed once at type initialization from the theme's font scale, so later scale changes
		/// do not reach this value.
		/// </summary>
		protected	static	int		SUMMARYITEMHEIGHT =		(int)AppThemeImpl.Singleton.ScaleToFontScale(16);

		protected	const	int		BANKIMAGEINDENT_EXPAND = 38;
		protected	const	int		TEXTINDENT_EXPAND = 96;
		protected	const	int		BANKIMAGEINDENT_NOEXPAND = 12;
		protected	const	int		TEXTINDENT_NOEXPAND = 70;
		protected	const	int		MARGIN2x2 = BANKIMAGEINDENT_NOEXPAND;	// the account cell's image indent (HomeAcctCell)
		protected	const	int		MARGIN2x3 = TEXTINDENT_NOEXPAND;		// its text indent
		protected	const	int		MARGIN2x4 = TEXTINDENT_EXPAND;		// its text indent beside an expand button
		protected	const	int		IMAGESIZEACCT = BANKCARDHEIGHT;		// its bank card image

		/// <summary>
		/// Static initializers run in textual order: the line heights and summary fonts below need
		/// these fonts to be assigned first.
		/// </summary>
		public		static	NSFont	BigFont = AppThemeImpl.Singleton.GetFont(AppThemeFonts.Big);
		public		static	NSFont	HeadingFont = AppThemeImpl.Singleton.GetFont(AppThemeFonts.Heading);
		public		static	NSFont	NormalFont = AppThemeImpl.Singleton.GetFont(AppThemeFonts.Normal);
		public		static	NSFont	SmallFont = AppThemeImpl.Singleton.GetFont(AppThemeFonts.Small);

		public		static	int		BigFontHeight = AppThemeImpl.Singleton.GetLineHeight(BigFont);
		public		static	int		HeadingFontHeight = AppThemeImpl.Singleton.GetLineHeight(HeadingFont);
		public		static	int		NormalFontHeight = AppThemeImpl.Singleton.GetLineHeight(NormalFont);
		public		static	int		SmallFontHeight = AppThemeImpl.Singleton.GetLineHeight(SmallFont);

		private		static	NSFont	g_aSummaryItemFont = NormalFont;
		/// <summary>
		/// Both summary fonts are the normal font, so the Bold flag changes no font while this
		/// holds; Bold still adds the accent dot.
		/// </summary>
		private		static	NSFont	g_aSummaryItemBoldFont = NormalFont;

		protected	abstract		int					GetHeaderHeight();
		protected	abstract		AcctSummaryItems	GetSummaryItems();
		protected	abstract		string				GetBalanceStrings();
		protected	abstract		NSColor				GetBalanceColor();
		protected	abstract		string				GetPrimaryString();
		protected	abstract		string				GetSecondaryString();
		protected	abstract		NSImage				GetImage();
		protected	abstract		AcctGroup			GetGroup();
		public		abstract		AcctChoice			GetChoice();

		protected	abstract		bool				IndentedDivider();

		protected	virtual			void				AddHeaderItem(float fPositionYOffset)
		{
		}

		internal	float											Height {get {return m_nHeight;}}

		/// <summary>
		/// Walks the list backwards, so the last item lands at y 12 and the first at 12 + (n - 1) ×
		/// SUMMARYITEMHEIGHT, for example 28 for two rows of 16.
		/// </summary>
		private		void							_AddSummaryItems(AcctSummaryItems aSummaryItems)
		{
			int													nSummaryItemCount = aSummaryItems.Count;
			int													nPositionYOffset = 12;
			for (int nx=nSummaryItemCount-1; nx>-1; nx--)
			{
				_AddSummaryItem(aSummaryItems[nx], nPositionYOffset);

				nPositionYOffset += SUMMARYITEMHEIGHT;
			}
		}

		private		void							_AddSummaryItem(AcctSummaryItem					aSummaryItem,
																int												nTop)
		{
			AcctSummaryFlags									nSummaryItemFlags = aSummaryItem.Flags;
			// OR-ing the flag in and comparing for equality is true only when that flag's bits are
			// already set.
			bool												bBold = (nSummaryItemFlags|AcctSummaryFlags.Bold) == nSummaryItemFlags;
			bool												bNegative = (nSummaryItemFlags|AcctSummaryFlags.Negative) == nSummaryItemFlags;
			NSFont												aFont = bBold ? g_aSummaryItemBoldFont : g_aSummaryItemFont;
			NSColor												aColor = bNegative ? AppThemeImpl.Singleton.ShinyColorTextMinusAmount : AppThemeImpl.Singleton.ShinyColorTextPrimary;
			nfloat												nWidth = Bounds.Width;
			// Example: with bounds 400 wide and groups present, the row starts at x 96 and is 400
			// - 12 - 96 = 292 wide.
			nfloat												nIndentation = UseExpanderIndention ? TEXTINDENT_EXPAND : TEXTINDENT_NOEXPAND;

			NSView												aSummaryView = new NSView();
			aSummaryView.Frame = new CGRect(nIndentation, nTop, nWidth-HRMARGIN-nIndentation, SUMMARYITEMHEIGHT);
			aSummaryView.AutoresizingMask = NSViewResizingMask.WidthSizable;
			aSummaryView.AutoresizesSubviews = true;
			this.AddSubview(aSummaryView);

			// When bit 16 of the flags is set (tested with the LARGEPADDING value), the row shows
			// the item's date string instead of its value.
			string												sValueString = ((int)aSummaryItem.Flags & LARGEPADDING) != 0 ? aSummaryItem.DateString : aSummaryItem.ValueString;
			NSMutableParagraphStyle								aValueParagraphStyle = new NSMutableParagraphStyle();
			aValueParagraphStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;
			List<NSObject>										aValueValues = new List<NSObject> {aValueParagraphStyle };
			List<NSObject>										aValueKeys = new List<NSObject> {NSStringAttributeKey.ParagraphStyle};
			NSMutableAttributedString							aNSValueAttributedString = new NSMutableAttributedString((sValueString ?? ""), NSDictionary.FromObjectsAndKeys(aValueValues.ToArray(), aValueKeys.ToArray()));
			NSTextField											aValueTextField = CreateTextField((sValueString ?? ""), aFont);
			aValueTextField.TextColor = aColor;
			aValueTextField.Alignment = NSTextAlignment.Right;
			aValueTextField.AttributedStringValue = aNSValueAttributedString;
			aValueTextField.SizeToFit();
			// MinXMargin pins the value to the row's right edge as the row widens. It is centered
			// in the row height, and SUMMARYITEMHEIGHT / 2 is integer division.
			aValueTextField.Frame = new CGRect(aSummaryView.Frame.Width-aValueTextField.Frame.Width, SUMMARYITEMHEIGHT/2-aValueTextField.Frame.Height/2.0, aValueTextField.Frame.Width, aValueTextField.Frame.Height);
			aValueTextField.AutoresizingMask = NSViewResizingMask.MinXMargin;
			aSummaryView.AddSubview(aValueTextField);

			string												sLabelString = aSummaryItem.Label;
			NSImage												aImage = null;
			List<NSObject>										aLabelValues = new List<NSObject> {aValueParagraphStyle };
			List<NSObject>										aLabelKeys = new List<NSObject> {NSStringAttributeKey.ParagraphStyle};
			NSMutableAttributedString							aNSLabelAttributedString = new NSMutableAttributedString(sLabelString, NSDictionary.FromObjectsAndKeys(aLabelValues.ToArray(), aLabelKeys.ToArray()));

			NSTextField											aLabelTextField = CreateTextField(aSummaryItem.Label, aFont);
			aLabelTextField.TextColor = aColor;
			aLabelTextField.AttributedStringValue = aNSLabelAttributedString;
			aSummaryView.AddSubview(aLabelTextField);
			aLabelTextField.SizeToFit();
			nfloat												nIndent = 0;
			if (bBold)
			{
				aImage = Image.CreateColorCircle(new CGSize(aFont.PointSize, aFont.PointSize), AppThemeImpl.Singleton.ShinyColorBrandingAccent, null);
			}

			if (aImage != null)
			{
				NSImageView										aImageView = new NSImageView();
				aImageView.Image = aImage;
				aImageView.SetFrameSize(aImage.Size);
				// The label-height terms cancel, which leaves the dot centered on the row at half
				// the row height minus half the dot's height.
				aImageView.SetFrameOrigin(new CGPoint(0, (SUMMARYITEMHEIGHT)/2-aLabelTextField.Frame.Height/2.0+aLabelTextField.Frame.Height/2.0-aImage.Size.Height/2.0));
				aSummaryView.AddSubview(aImageView);
				nIndent = aImageView.Frame.Right+4;
			}

			// Fills the space to the left of the value with an 8-point gap. The y is taken from
			// the value field's height, so both texts start at the same y.
			aLabelTextField.Frame = new CGRect(nIndent, (SUMMARYITEMHEIGHT)/2-aValueTextField.Frame.Height/2.0, aSummaryView.Frame.Width-aValueTextField.Frame.Width-8-nIndent, aLabelTextField.Frame.Height);
			aLabelTextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
		}
	
		protected	void				AddSeperatorLine()
		{
			// When IndentedDivider is true this method adds nothing.
			if (!IndentedDivider())
			{
				NSView												aRule = new NSView();
				aRule.WantsLayer = true;
				aRule.Frame = new CGRect(0, 0, Frame.Width, 1);
				// A 1-point rule at y 0 spanning the width; the flexible top margin keeps it at
				// that edge when the cell resizes.
				aRule.AutoresizingMask = NSViewResizingMask.WidthSizable|NSViewResizingMask.MaxYMargin;
				aRule.Layer.BackgroundColor = AppThemeImpl.Singleton.ShinyColorDivider.CGColor;
				AddSubview(aRule);
			}
		}
		protected	NSTextField						CreateTextField(string											sValue,
																				NSFont											aFont)
		{
			NSTextField											aTextField = new NSTextField
			{
				StringValue							= sValue??"",
				Bordered								= false,
				Selectable							= false,
				Font										= aFont,
				BackgroundColor					= NSColor.Clear
			};
			aTextField.Cell.UsesSingleLineMode = true;
			return aTextField;
		}
		private WeakReference							m_aHomeView;
		private float									m_nHeight;
	}
}
