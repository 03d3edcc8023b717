/*
 * Builds the header of an account row on the home list: an icon, the account name, a secondary
 * info line and a balance coloured by amount, all inside one header view added to the cell. The
 * account is held only weakly, and each Get… override reads it through LocalAcct to supply text,
 * colour, image and group. AddHeaderItem creates the subviews and places them once. Layout then
 * repositions them for the current width and hides the name when the balance crowds it. The cell
 * height comes from a fixed header height plus the summary item count, passed to the base class.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using AppKit;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Forms.Elements;
using Galvira.AppBase;
using ShinyTheme = Galvira.AppBase.AppTheme;

namespace Galvira.MacBackingShared
{
	public class HomeAcctCell : HomeBaseCell
	{
		/// <summary>
		/// The reference is weak, so the cell does not keep the account alive. LocalAcct yields
		/// null once the account is collected.
		/// </summary>
		private WeakReference m_aAcctWeakReference;
		private const int BALANCEEHEIGHTSMALL = 18;
		private static int HEADERHEIGHTSMALL = BALANCEEHEIGHTSMALL;

		private NSTextField m_aAcctNameLabel;
		private NSTextField m_aAcctInfoLabel;
		private NSTextField m_aBalanceValueLabel;
		private NSView m_aHeaderView;
		private NSImageView m_aImageView;
		private static int HEADERHEIGHTNONBALANCE
		{
			// This is the heading and small font heights with 4 points between them, but never
			// below 30. For example, 17 + 4 + 12 gives 33, while 12 + 4 + 10 is raised to 30.
			get { return Math.Max(HeadingFontHeight + 4 + SmallFontHeight, 30); }
		}

		public HomeAcctCell(HomeView aHomeView, Acct aAcct, nfloat nWidth) : base(aHomeView, nWidth)
		{
			m_aAcctWeakReference = new System.WeakReference(aAcct);
			_Init();
		}

		/// <summary>
		/// Layout dereferences the fields created here, so this must have run before the first
		/// layout pass. The header view is placed at the given vertical offset in the cell.
		/// </summary>
		protected override void AddHeaderItem(float fPositionYOffset)
		{
			var headerWidth = Bounds.Width - MARGIN2x2 - MARGIN2x4;
			var balance = GetBalanceStrings();
			var balanceColor = GetBalanceColor();

			m_aImageView = new NSImageView();
			m_aImageView.ImageScaling = NSImageScale.None;
			NSImage image = GetImage();
			if (image != null)
			{
				m_aImageView.Image = image;
			}

			// One tail-truncating style is shared by both text labels, so a long name or info line
			// ends with an ellipsis instead of wrapping.
			NSMutableParagraphStyle truncateParagraphStyle = new NSMutableParagraphStyle();
			truncateParagraphStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;

			List<Foundation.NSObject> items = new List<Foundation.NSObject>();
			items.Add(((ShinyTheme)ShinyTheme.Singleton).ShinyColorTextPrimary);
			items.Add(truncateParagraphStyle);
			items.Add(HeadingFont);
			List<Foundation.NSObject> keys = new List<Foundation.NSObject>() { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.Font };
			NSDictionary val = NSDictionary.FromObjectsAndKeys(items.ToArray(), keys.ToArray());

			m_aAcctNameLabel = CreateTextField(GetPrimaryString(), HeadingFont);
			// The attributed string replaces the plain text set by CreateTextField, adding
			// truncation and the theme colour.
			m_aAcctNameLabel.AttributedStringValue = new Foundation.NSAttributedString(GetPrimaryString(), val);
			m_aAcctNameLabel.AutoresizingMask = NSViewResizingMask.WidthSizable;

			items = new List<Foundation.NSObject>();
			items.Add(((ShinyTheme)ShinyTheme.Singleton).ShinyColorTextSecondary);
			items.Add(truncateParagraphStyle);
			items.Add(SmallFont);
			keys = new List<Foundation.NSObject>() { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.Font };
			val = NSDictionary.FromObjectsAndKeys(items.ToArray(), keys.ToArray());
			m_aAcctInfoLabel = CreateTextField(GetSecondaryString(), SmallFont);
			m_aAcctInfoLabel.AttributedStringValue = new Foundation.NSAttributedString(GetSecondaryString(), val);
			m_aAcctInfoLabel.Font = SmallFont;
			m_aAcctInfoLabel.AutoresizingMask = NSViewResizingMask.WidthSizable;

			m_aBalanceValueLabel = new NSTextField();
			m_aBalanceValueLabel.StringValue = balance ?? string.Empty;
			m_aBalanceValueLabel.BackgroundColor = NSColor.Clear;
			m_aBalanceValueLabel.Cell.Bordered = false;
			m_aBalanceValueLabel.Editable = false;
			m_aBalanceValueLabel.TextColor = balanceColor;
			m_aBalanceValueLabel.Font = HeadingFont;
			m_aBalanceValueLabel.AutoresizesSubviews = false;

			m_aBalanceValueLabel.SizeToFit();
			// The padded width is also subtracted from the name label's width below, so the name
			// and balance do not overlap.
			nfloat width = m_aBalanceValueLabel.Frame.Width + 4; //horizontal padding
			nfloat height = m_aBalanceValueLabel.Frame.Height;
			m_aBalanceValueLabel.SetFrameSize(new CGSize(width, height));
			// MinXMargin keeps the balance at a fixed distance from the right edge when the header
			// widens.
			m_aBalanceValueLabel.AutoresizingMask = NSViewResizingMask.MinXMargin;

			m_aHeaderView = new NSView();
			m_aHeaderView.Frame = new CGRect(new CGPoint(0, fPositionYOffset), new CGSize(Bounds.Width, GetHeaderHeight()));
			// The header does not autoresize itself, which is why Layout sets its width
			// explicitly.
			m_aHeaderView.AutoresizingMask = NSViewResizingMask.NotSizable;
			m_aHeaderView.AutoresizesSubviews = true;
			m_aHeaderView.AddSubview(m_aBalanceValueLabel);
			m_aHeaderView.AddSubview(m_aImageView);
			m_aHeaderView.AddSubview(m_aAcctNameLabel);
			m_aHeaderView.AddSubview(m_aAcctInfoLabel);

			m_aAcctNameLabel.SizeToFit();
			m_aAcctInfoLabel.SizeToFit();

			nfloat imageX = UseExpanderIndention ? BANKIMAGEINDENT_EXPAND : MARGIN2x2;
			nfloat textX = UseExpanderIndention ? MARGIN2x4 : MARGIN2x3;
			// In the unflipped header view, y 0 is the bottom. The image sits against the top edge
			// and the info line against the bottom, while the name and balance are raised 2 points
			// above the top.
			m_aImageView.Frame = new CGRect(imageX, m_aHeaderView.Frame.Height - IMAGESIZEACCT, IMAGESIZEACCT + 14, IMAGESIZEACCT);
			m_aBalanceValueLabel.SetFrameOrigin(new CGPoint(Bounds.Width - m_aBalanceValueLabel.Frame.Width, m_aHeaderView.Frame.Height - m_aBalanceValueLabel.Frame.Height + 2));
			m_aAcctNameLabel.Frame = new CGRect(textX, m_aHeaderView.Frame.Height - m_aAcctNameLabel.Frame.Height + 2, headerWidth - width, m_aAcctNameLabel.Frame.Height);
			m_aAcctInfoLabel.Frame = new CGRect(textX, 0, headerWidth, m_aAcctInfoLabel.Frame.Height);

			AddSubview(m_aHeaderView);
		}

		/// <summary>
		/// Recomputes every frame for the current width. Unlike AddHeaderItem, it leaves MARGIN2x2
		/// to the right of the balance, and the name's width stays at header width minus balance
		/// width.
		/// </summary>
		public override void Layout()
		{
			base.Layout();

			var width = Bounds.Width;
			var leftMargin = UseExpanderIndention ? MARGIN2x4 : MARGIN2x3;
			var headerWidth = width - MARGIN2x2 - leftMargin;

			m_aAcctNameLabel.SizeToFit();
			m_aAcctInfoLabel.SizeToFit();

			int PADDING = 32;
			var balanceWidth = m_aBalanceValueLabel.Frame.Width;
			var imageWidth = UseExpanderIndention ? BANKIMAGEINDENT_EXPAND : MARGIN2x2;
			// Only the width follows the cell; the header keeps the position and height set in
			// AddHeaderItem.
			m_aHeaderView.Frame = new CGRect(m_aHeaderView.Frame.X, m_aHeaderView.Frame.Y, Bounds.Width, m_aHeaderView.Frame.Height);
			m_aImageView.Frame = new CGRect((float)imageWidth, m_aHeaderView.Frame.Height - IMAGESIZEACCT, IMAGESIZEACCT + 14, IMAGESIZEACCT);
			m_aBalanceValueLabel.SetFrameOrigin(new CGPoint(Bounds.Width - MARGIN2x2 - m_aBalanceValueLabel.Frame.Width, m_aHeaderView.Frame.Height - m_aBalanceValueLabel.Frame.Height + 2));
			m_aAcctNameLabel.Frame = new CGRect(leftMargin, m_aHeaderView.Frame.Height - m_aAcctNameLabel.Frame.Height + 2, headerWidth - balanceWidth, m_aAcctNameLabel.Frame.Height);
			m_aAcctInfoLabel.Frame = new CGRect(leftMargin, 0, headerWidth, m_aAcctInfoLabel.Frame.Height);

			// The name is hidden once the balance starts within 32 points of the text margin. For
			// example, with a margin of 40 and the balance at x 60, 72 > 60 hides it.
			m_aAcctNameLabel.Hidden = leftMargin + PADDING > m_aBalanceValueLabel.Frame.X;
		}

		internal static float CalculateHeight(int nItems, float nWidth)
		{
			// This uses the same header height as GetHeaderHeight, so the measured height and the
			// laid-out height agree.
			float nHeaderHeight = HEADERHEIGHTNONBALANCE;
			return HomeBaseCell.CalculateHeight(nItems, nHeaderHeight);
		}

		protected override int GetHeaderHeight()
		{
			return HEADERHEIGHTNONBALANCE;
		}

		public override CGSize FittingSize
		{
			get
			{
				// Keeps the current width and asks for the height needed by the account's number
				// of summary items.
				return new CGSize(Frame.Width, CalculateHeight(LocalAcct.GetSummaryItems().Count, (float)Frame.Width));
			}
		}

		protected Acct LocalAcct
		{
			get
			{
				// The as cast also yields null if the target is not an Acct.
				return m_aAcctWeakReference.Target as Acct;
			}
		}

		protected override AcctSummaryItems GetSummaryItems()
		{
			return LocalAcct.GetSummaryItems();
		}

		protected override string GetBalanceStrings()
		{
			var balance = LocalAcct.GetSummaryBalance();
			return ModelAmount.FormatBalance(balance.Amount.Value, balance.Amount.Currency);
		}

		protected override NSColor GetBalanceColor()
		{
			decimal balance = LocalAcct.GetSummaryBalance().Amount.Value;
			bool excludeFromTotals = LocalAcct.ExcludeFromTotals;

			return BankingTheme.GetBalanceColor(balance, excludeFromTotals);
		}

		protected override bool IndentedDivider()
		{
			// True only for an account that is in a group and also has IndentedDivider set.
			return (LocalAcct.Group != null && LocalAcct.IndentedDivider);
		}

		protected override string GetPrimaryString()
		{
			return LocalAcct.ListPrimaryText ?? string.Empty;
		}

		protected override string GetSecondaryString()
		{
			return LocalAcct.ListSecondaryText ?? string.Empty;
		}

		protected override NSImage GetImage()
		{
			// A group showing its first account's icon suppresses this row's image, and
			// AddHeaderItem then leaves the image view empty.
			if (LocalAcct.Group != null && LocalAcct.Group.ShowFirstAcctIcon)
			{
				return null;
			}

			return FinModelImages.GetCardImageWithoutSpacing(FormIconsSourceCollection.Singleton,
				LocalAcct.AcctIconName);
		}

		protected override AcctGroup GetGroup()
		{
			return LocalAcct.Group;
		}

		public override AcctChoice GetChoice()
		{
			return LocalAcct;
		}

		public override void SetSelectionCorners()
		{
			base.SetSelectionCorners();
		}
	}
}
