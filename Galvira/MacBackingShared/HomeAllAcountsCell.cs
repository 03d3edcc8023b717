/*
 * Builds the one-row home cell for the all-accounts total, with the account set's primary text on
 * the left and a colored balance aligned to the right. The cell holds the AllAccts object only
 * through a weak reference and passes it to the base class through the overridden getters.
 * Construction runs the base constructor, stores the reference, then calls _Init. GetSummaryItems
 * returns null, so the base class gives a header-only height of 12 + 38 + 12 = 62.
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
	public	class	HomeAllAcountsCell : HomeBaseCell
	{
		public				HomeAllAcountsCell(HomeView										aHomeView,
													AllAccts										aAcct,
													nfloat											nWidth)
							: base(aHomeView, nWidth)
		{
			// Must be stored before _Init, because _Init reaches AddHeaderItem, which reads
			// LocalAllAccts.
			m_aAllAcctsWeakReference = new WeakReference(aAcct);
			_Init();
		}

		private const	float										LABLEHEIGHT = 32;
		private const	float										LMARGIN = 12;
		private const	float										RMARGIN = 12;

		private static float										ICONPADDING = 2;
		/// <summary>
		/// Static initializers run in textual order, so ICONPADDING is already 2 here and
		/// HEADERHEIGHT is 38; declared above ICONPADDING it would be 40.
		/// </summary>
		private static float										HEADERHEIGHT = 40 - ICONPADDING;

		/// <summary>
		/// Ignores the item count because this cell has no summary rows, so the result is the
		/// header height truncated to 38.
		/// </summary>
		internal	static float									CalculateHeight(int nItems)
		{
			return (int)HEADERHEIGHT;
		}

		protected override int		GetHeaderHeight()
		{
			return (int)HEADERHEIGHT;
		}

		protected override void		AddHeaderItem(float fPositionYOffset)
		{
			nfloat												nWidth = this.Frame.Width-RMARGIN-LMARGIN;
			string												sBalance = GetBalanceStrings();

			// Created without a frame; _SetLayout sizes and places it once _SetValues has given it
			// text.
			m_aBalanceField = new NSTextField();
			m_aBalanceField.Font = HomeBaseCell.BigFont;
			m_aBalanceField.BackgroundColor = NSColor.Clear;
			m_aBalanceField.Cell.Bordered = false;
			m_aBalanceField.Editable = false;
			m_aBalanceField.AutoresizingMask = NSViewResizingMask.MinXMargin|NSViewResizingMask.MinYMargin;
			AddSubview(m_aBalanceField);

			m_aTotalLabel = new NSTextField(new CGRect(LMARGIN, 0, nWidth, LABLEHEIGHT));
			m_aTotalLabel.BackgroundColor = NSColor.Clear;
			m_aTotalLabel.Cell.Bordered = false;
			m_aTotalLabel.Alignment = NSTextAlignment.Left;
			m_aTotalLabel.Editable = false;
			NSMutableParagraphStyle							aParagraphStyle = new NSMutableParagraphStyle();
			aParagraphStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;
			List<NSObject>										aValues = new List<NSObject> {AppThemeImpl.Singleton.ShinyColorTextSecondary, aParagraphStyle, HomeBaseCell.BigFont };
			List<NSObject>										aKeys = new List<NSObject> {NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.Font};
			NSAttributedString									aNSAttributedString = new NSAttributedString(GetPrimaryString(), NSDictionary.FromObjectsAndKeys(aValues.ToArray(), aKeys.ToArray()));

			m_aTotalLabel.Selectable = false;
			m_aTotalLabel.AttributedStringValue = aNSAttributedString;
			m_aTotalLabel.FocusRingType = NSFocusRingType.None;
			m_aTotalLabel.SizeToFit();
			// Centers the label vertically in the current frame; _SetLayout re-centers it after
			// the balance is measured.
			m_aTotalLabel.SetFrameOrigin(new CGPoint(LMARGIN, (this.Frame.Height/2.0)-(m_aTotalLabel.Frame.Height/2.0)));
			m_aTotalLabel.AutoresizingMask = NSViewResizingMask.WidthSizable|NSViewResizingMask.MinYMargin;
			AddSubview(m_aTotalLabel);

			// _SetValues must run before _SetLayout, since the layout sizes the balance field to
			// the text it holds.
			_SetValues(sBalance, LocalAllAccts.DecValue);
			_SetLayout();
		}

		protected override AcctSummaryItems	GetSummaryItems()
		{
			return null;
		}

		protected override bool		IndentedDivider()
		{
			return false;
		}

		protected override string	GetBalanceStrings()
		{
			return ModelAmount.FormatBalance(LocalAllAccts.DecValue, LocalAllAccts.CurrencyCode);
		}

		protected override NSColor	GetBalanceColor()
		{
			bool												bMinus;

			bMinus = LocalAllAccts.ExcludeFromTotals;
			return	BankingTheme.GetBalanceColor(LocalAllAccts.DecValue, bMinus);
		}

		protected override string	GetPrimaryString()
		{
			return LocalAllAccts.ListPrimaryText;
		}

		protected override string	GetSecondaryString()
		{
			return LocalAllAccts.ListSecondaryText;
		}

		public override AcctChoice	GetChoice()
		{
			return LocalAllAccts;
		}

		protected override NSImage	GetImage()
		{
			return null;
		}

		protected override AcctGroup GetGroup()
		{
			return null;
		}

		/// <summary>
		/// Returns null once the AllAccts object has been collected, so its owner has to keep it
		/// alive while the cell reads it.
		/// </summary>
		private AllAccts			LocalAllAccts	{	get {return m_aAllAcctsWeakReference.Target as AllAccts;}}

		private void				_SetValues(string sBalance, decimal nValue)
		{
			m_aBalanceField.StringValue = sBalance;

			// Colors from the value alone with the second argument false, whereas GetBalanceColor
			// passes ExcludeFromTotals.
			NSColor												aTextColor = BankingTheme.GetBalanceColor(nValue, false);
			m_aBalanceField.TextColor = aTextColor;
		}

		private void				_SetLayout()
		{
			nfloat												nBalanceWidth;

			// Example: with a 300-point frame and an 80-point balance, the balance sits at x = 300
			// - 12 - 80 = 208, and the label runs from 12 to 208 (196 wide), where tail truncation
			// shortens long text.
			m_aBalanceField.SizeToFit();
			nBalanceWidth = m_aBalanceField.Frame.Width;
			m_aBalanceField.SetFrameSize(new CGSize(nBalanceWidth, m_aBalanceField.Frame.Height));
			m_aBalanceField.SetFrameOrigin(new CGPoint(Frame.Width-RMARGIN-nBalanceWidth, (Frame.Height-m_aBalanceField.Frame.Height)/2.0));

			m_aTotalLabel.SizeToFit();
			m_aTotalLabel.SetFrameSize(new CGSize(this.Frame.Width-LMARGIN-RMARGIN-nBalanceWidth, m_aTotalLabel.Frame.Height));
			m_aTotalLabel.SetFrameOrigin(new CGPoint(LMARGIN, (Frame.Height-m_aTotalLabel.Frame.Height)/2.0));
		}

		private NSTextField			m_aBalanceField;
		private NSTextField			m_aTotalLabel;
		private WeakReference		m_aAllAcctsWeakReference;
	}
}
