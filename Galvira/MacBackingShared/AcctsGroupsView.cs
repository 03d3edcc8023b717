/*
 * Settings view for arranging accounts and groups. It shows a description label on top, the
 * account table in a scroll view, and a toolbar of move, delete and flag-toggle buttons just above
 * the table. Buttons for a new group and for standard grouping sit at the bottom. The table's
 * selection decides which toolbar buttons are enabled and what each flag toggle will do. A toggle
 * sets or clears one AcctFlags bit on all selected accounts inside a model update batch, and every
 * change ends in _Reload, which rebuilds the table and restores the selection.
 */
using System;
using System.Collections.Generic;

using CoreGraphics;

using Foundation;
using AppKit;

using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Mac;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.EBICS.Core;

namespace Galvira.MacBackingShared
{
	public partial class AcctsGroupsView : View
	{
		/// <summary>
		/// The model whose accounts this view edits and batches; the table's snapshot is read from
		/// ModelSession.Singleton.Model.
		/// </summary>
		private Model m_aModel;

		private const float BUTTONCOLWIDTH = 200f;
		private const float PADDING = 8f;
		private const float HEIGHTSCROLLER = 250f;
		private const float MARGINX = 24f;
		private const float MARGINY = 16f;
		private const float HEADINGHEIGHT = 22f;

		private NSTextField	m_aLabelDesc;
		private NSScrollView m_aScrollView;
		private AccountTable m_aAccountTable;
		private NSButton m_aButtonMoveUpAccount, m_aButtonMoveDownAccount, m_aButtonDeleteAccount, m_aButtonVisibleAccount, m_aButtonSyncAccount, m_aButtonAddToBalanceAccount;
		/// <summary>
		/// Each is true when any selected account has the Excluded, OffDuty or ExcludedFromSum bit.
		/// They are set on selection change and decide whether a toggle clears or sets that bit.
		/// </summary>
		private bool m_fSelectionVisibility, m_fSelectionSync, m_fSelectionBalance;
		private NSButton m_aButtonNewGroup, m_aButtonGroupStandard;
		private View m_aTableToolBar;

		public AcctsGroupsView(Model aModel, CGRect aFrame) : base(aFrame)
		{
			m_aModel = aModel;
			AutoresizesSubviews = true;
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable; // width+height
			m_aLabelDesc = ElementFactory.CreateMultiLineLabel(Txt.Get(TXT.AcctsGroupsView_AcctsBodyText));
			m_aLabelDesc.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			m_aLabelDesc.Cell.Wraps = true;
			m_aLabelDesc.Alignment = NSTextAlignment.Left;
			m_aLabelDesc.Cell.UsesSingleLineMode = false;
			m_aLabelDesc.UsesSingleLineMode = false;
			m_aLabelDesc.Cell.Scrollable = false;
			AddSubview(m_aLabelDesc);

			// This is only the initial frame; _Layout sets the scroll view's frame, which decides
			// the visible area.
			m_aAccountTable = new AccountTable(new CGRect(0, 0, Frame.Width - (MARGINX * 2), 100));
			m_aAccountTable.BackgroundColor = AppTheme.Singleton.ShinyColorBackground;
			m_aScrollView = new ScrollView();
			m_aScrollView.HasVerticalScroller = true;
			m_aScrollView.HasHorizontalScroller = false;
			m_aScrollView.DocumentView = m_aAccountTable;
			m_aScrollView.AutohidesScrollers = false;
			m_aScrollView.BorderType = NSBorderType.BezelBorder;
			m_aScrollView.AutoresizesSubviews = true;
			m_aScrollView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable; // width+height
			m_aScrollView.DrawsBackground = false;
			m_aScrollView.BackgroundColor = AppTheme.Singleton.ShinyColorBackground;
			AddSubview(m_aScrollView);

			m_aButtonMoveUpAccount = _CreateButton(FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", FormIconNames.CHEVRON_UP, AppTheme.Singleton.ShinyColorBrandingAccent), Txt.Get(TXT.AcctsGroupsView_UpButton));
			// The first button's size sets the toolbar height (button height plus 8, leaving 4
			// above and below) and the spacing step for the left-hand buttons.
			var f = m_aButtonMoveUpAccount.Frame.Size;
			m_aTableToolBar = new View(new CGRect(0, 0, Bounds.Width - (MARGINX * 2), f.Height + 8));
			m_aTableToolBar.AutoresizingMask = NSViewResizingMask.WidthSizable;
			m_aTableToolBar.BackgroundColor = AppTheme.Singleton.ShinyColorBackground;
			m_aTableToolBar.BorderColor = AppTheme.Singleton.ShinyColorDivider;
			m_aTableToolBar.AutoresizesSubviews = true;
			m_aTableToolBar.Border = true;
			AddSubview(m_aTableToolBar);
			nfloat x = PADDING;
			m_aButtonMoveUpAccount.SetFrameOrigin(new CGPoint(x, 4));
			m_aButtonMoveUpAccount.Activated += OnMoveUp;
			m_aButtonMoveUpAccount.Enabled = false;
			m_aButtonMoveUpAccount.AutoresizesSubviews = true;
			m_aButtonMoveUpAccount.AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MaxYMargin; // right+bottom
			m_aTableToolBar.AddSubview(m_aButtonMoveUpAccount);
			// Steps by button width plus two paddings, so with 32-point buttons the three left
			// buttons sit at x 8, 56 and 104.
			x += f.Width + PADDING + PADDING;

			m_aButtonMoveDownAccount = _CreateButton(FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", FormIconNames.CHEVRON_DOWN, AppTheme.Singleton.ShinyColorBrandingAccent), Txt.Get(TXT.AcctsGroupsView_DownButton));
			m_aButtonMoveDownAccount.SetFrameOrigin(new CGPoint(x, 4));
			m_aButtonMoveDownAccount.Activated += OnMoveDown;
			m_aButtonMoveDownAccount.Enabled = false;
			m_aButtonMoveDownAccount.AutoresizesSubviews = true;
			m_aButtonMoveDownAccount.AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MaxYMargin; // right+bottom
			m_aTableToolBar.AddSubview(m_aButtonMoveDownAccount);
			x += f.Width + PADDING + PADDING;

			m_aButtonDeleteAccount = _CreateButton(FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", FormIconNames.FORM_DELETE, AppTheme.Singleton.ShinyColorBrandingAccent), Txt.Get(TXT.AcctsGroupsView_Delete));
			m_aButtonDeleteAccount.SetFrameOrigin(new CGPoint(x, 4));
			m_aButtonDeleteAccount.Activated += OnDeleteAccount;
			m_aButtonDeleteAccount.Enabled = false;
			m_aButtonDeleteAccount.AutoresizesSubviews = true;
			m_aButtonDeleteAccount.AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MaxYMargin; // right+bottom
			m_aTableToolBar.AddSubview(m_aButtonDeleteAccount);


			NSImage aButtonImageOffRefresh = GetImage(@"ToolRundrufOff");
			m_aButtonSyncAccount = _CreateButton(aButtonImageOffRefresh, Txt.Get(TXT.AcctsGroupsView_SelectionRefreshoff));
			// A width of 76 matches AccountTable.PROPERTYWIDTH, so the button covers its column;
			// the x position comes from _Layout.
			m_aButtonSyncAccount.SetFrameSize(new CGSize(76, m_aButtonSyncAccount.Frame.Height));
			m_aButtonSyncAccount.Activated += OnToggleSyncAccount;
			m_aButtonSyncAccount.Enabled = false;
			m_aButtonSyncAccount.AutoresizesSubviews = true;
			// The flexible left margin keeps the button pinned to the toolbar's right edge when
			// the toolbar widens.
			m_aButtonSyncAccount.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxYMargin; // left+bottom
			m_aTableToolBar.AddSubview(m_aButtonSyncAccount);


			NSImage aButtonImageOffBalance = GetImage(@"ToolBalanceOff");
			m_aButtonAddToBalanceAccount = _CreateButton(aButtonImageOffBalance, Txt.Get(TXT.AcctsGroupsView_SelectionBalanceoff));
			m_aButtonAddToBalanceAccount.SetFrameSize(new CGSize(76, m_aButtonSyncAccount.Frame.Height));
			m_aButtonAddToBalanceAccount.Activated += OnToggleAddToBalanceAccount;
			m_aButtonAddToBalanceAccount.Enabled = false;
			m_aButtonAddToBalanceAccount.AutoresizesSubviews = true;
			m_aButtonAddToBalanceAccount.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxYMargin; // left+bottom
			m_aTableToolBar.AddSubview(m_aButtonAddToBalanceAccount);


			NSImage aButtonImageOff = GetImage(@"ToolVisibilityOff");
			m_aButtonVisibleAccount = _CreateButton(aButtonImageOff, Txt.Get(TXT.AcctsGroupsView_SelectionVisibilityoff));
			m_aButtonVisibleAccount.SetFrameSize(new CGSize(76, m_aButtonSyncAccount.Frame.Height));
			m_aButtonVisibleAccount.Activated += OnToggleVisibleAccount;
			m_aButtonVisibleAccount.Enabled = false;
			m_aButtonVisibleAccount.AutoresizesSubviews = true;
			m_aButtonVisibleAccount.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxYMargin; // left+bottom
			m_aTableToolBar.AddSubview(m_aButtonVisibleAccount);


			// Text buttons below the table; they stay enabled whatever the selection.
			m_aButtonNewGroup = ElementFactory.CreateTextButton(Txt.Get(TXT.AcctsGroupsView_AddGroup));
			m_aButtonNewGroup.Activated += OnGroupAdd;
			m_aButtonNewGroup.Enabled = true;
			m_aButtonNewGroup.AutoresizesSubviews = true;
			m_aButtonNewGroup.AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MaxYMargin; // right+bottom
			AddSubview(m_aButtonNewGroup);

			m_aButtonGroupStandard = ElementFactory.CreateTextButton(Txt.Get(TXT.AcctsGroupsView_ResetGroupStandard));
			m_aButtonGroupStandard.Activated += OnAutoGroup;
			m_aButtonGroupStandard.Enabled = true;
			m_aButtonGroupStandard.AutoresizesSubviews = true;
			m_aButtonGroupStandard.AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MaxYMargin; // right+bottom
			AddSubview(m_aButtonGroupStandard);

			// Context-menu actions reuse the same handlers as the toolbar and text buttons.
			m_aAccountTable.SelectionChanged += OnAccountTable_SelecionChanged;
			m_aAccountTable.DeleteSelected += OnDeleteAccount;
			m_aAccountTable.ShowProperties += OnShowAccountOptions;
			m_aAccountTable.NewGroup += OnGroupAdd;

			// Positions become final only in _Layout, which runs again on Layout and after a live
			// resize.
			_Layout();
		}

		public static NSImage GetImage(string sIcon, NSColor aColor = null)
		{
			// Defaults to the branding accent tint when no colour is given.
			aColor = aColor ?? AppTheme.Singleton.ShinyColorBrandingAccent;
			return FinModelImages.GetToolImage18px(FormIconsSourceCollection.Singleton, sIcon, aColor);
		}

		private Payments Payments
		{
			get
			{
				// Created on first use once a window exists, and null before that; the same
				// instance then serves group dialogs and deletion.
				if (m_aPayments == null && Window != null)
				{
					m_aPayments = new Payments(new BankingFormHost(Window));
				}
				return m_aPayments;
			}
		}
		private Payments m_aPayments;

		private NSButton _CreateButton(NSImage aImage, string sToolTip)
		{
			var aButton = new NSButton(new CGRect(0, 0, 32, 32));
			aButton.SetButtonType(NSButtonType.MomentaryPushIn);
			aButton.ImagePosition = NSCellImagePosition.ImageOnly;
			aButton.BezelStyle = NSBezelStyle.RoundRect;
			aButton.ImageScaling = NSImageScale.None;
			aButton.Bordered = false;
			aButton.ToolTip = sToolTip;
			aButton.IgnoresMultiClick = true;
			// Images are redrawn at 18x18 inside the borderless 32x32 button.
			aButton.Image = Image.Resize(aImage, new CGSize(18, 18));
			return aButton;
		}
		#region Public Properties - View

		public override void ViewDidEndLiveResize()
		{
			base.ViewDidEndLiveResize();
			_Layout();
		}

		/// <summary>
		/// Both resize paths run _Layout again, because the flag buttons' x positions depend on the
		/// column and scroller widths.
		/// </summary>
		public override void Layout()
		{
			base.Layout();
			_Layout();
		}

		public string Title
		{
			get {
				return Txt.Get(TXT.AcctsGroupsView_AcctsSubHeader);
			}
		}

		public void PresentAutoGroupingOptionsSheet(NSWindow aWindow, Action nActionCompektion = null)
		{
			BankingForms.AcctSortPanel aAcctSortPanel = new AcctSortPanel(m_aModel);
			// Shows the sort panel for the model; the optional completion runs once ShowModal
			// returns, and the view passes _Reload as that completion.
			FormController.ShowModal(FormMode.New, aAcctSortPanel, new CGRect(0, 0, 600, 1), null, true, null);
			if (nActionCompektion != null) nActionCompektion();
		}

		#endregion Public Properties - View

		#region Private Methods

		private void _Layout() 
		{
			// The label gets the full width minus both margins and is pinned to the top, with
			// MARGINY above it.
			CGSize aSizeThat = m_aLabelDesc.SizeThatFits(new CGSize(Frame.Width - (MARGINX * 2f), 0f));
			m_aLabelDesc.Frame = new CGRect(MARGINX, Frame.Height - MARGINY - aSizeThat.Height, aSizeThat.Width, aSizeThat.Height);

			// Bottom text buttons are centred vertically in a band of ShinyToolbar.DEFAULTHEIGHT,
			// with the second one 8 points right of the first.
			m_aButtonNewGroup.Frame = new CGRect(new CGPoint(MARGINX, ShinyToolbar.DEFAULTHEIGHT / 2f - m_aButtonNewGroup.Frame.Size.Height / 2f), m_aButtonNewGroup.Frame.Size);
			m_aButtonGroupStandard.Frame = new CGRect(new CGPoint(m_aButtonNewGroup.Frame.Right + 8, ShinyToolbar.DEFAULTHEIGHT / 2f - m_aButtonGroupStandard.Frame.Size.Height / 2f), m_aButtonGroupStandard.Frame.Size);

			nfloat h = ShinyToolbar.DEFAULTHEIGHT;

			m_aTableToolBar.SetFrameOrigin(new CGPoint(MARGINX, h));
			// The minus 1 makes the scroll view overlap the toolbar's top border by one point.
			h += m_aTableToolBar.Frame.Height - 1;

			// Fills the space between the toolbar and the label, leaving two paddings (16 points)
			// below the label.
			m_aScrollView.Frame = new CGRect(MARGINX, h, Frame.Width - MARGINX * 2, Frame.Height - (MARGINY + m_aLabelDesc.Frame.Height) - PADDING - PADDING - h);

			// compensate for width of scroller => align w toolbar buttons
			nfloat f = m_aScrollView.Frame.Width - m_aScrollView.ContentSize.Width - m_aScrollView.ContentView.Frame.X;
			// x is the left edge of the Sync column in toolbar coordinates: toolbar width minus
			// the Sync column width, the scroller allowance f and one intercell spacing. For
			// example, width 500, column 76, f 15 and spacing 3 give x = 406.
			nfloat x = m_aTableToolBar.Frame.Width - m_aAccountTable.TableColumns()[(int)AccountTable.TableColumn.Sync].Width - f - m_aAccountTable.IntercellSpacing.Width;

			// The button is centred inside PROPERTYWIDTH; with the 76-point button the offset is
			// 0.
			m_aButtonSyncAccount.SetFrameOrigin(new CGPoint(x + (AccountTable.PROPERTYWIDTH - m_aButtonSyncAccount.Frame.Width) / 2f, 4));
			// Each step left covers one flag column plus spacing, 79 in the example, so the
			// balance button lands at 327 and the visibility button at 248. This matches the
			// column order Visible, AddToBalance, Sync.
			x -= (nfloat)AccountTable.PROPERTYWIDTH + m_aAccountTable.IntercellSpacing.Width;

			m_aButtonAddToBalanceAccount.SetFrameOrigin(new CGPoint(x, 4));
			x -= (nfloat)AccountTable.PROPERTYWIDTH + m_aAccountTable.IntercellSpacing.Width;

			m_aButtonVisibleAccount.SetFrameOrigin(new CGPoint(x, 4));
		}

		#endregion Private Methods

		#region Events
		private void OnMoveDown(object sender, EventArgs e)
		{
			m_aAccountTable.MoveSelectedDown();
		}

		private void OnMoveUp(object sender, EventArgs e)
		{
			m_aAccountTable.MoveSelectedUp();
		}

		private void OnDeleteAccount(object sender, EventArgs e)
		{
			_DeleteSelected();
		}

		// change visibility of selection
		private void OnToggleVisibleAccount(object sender, EventArgs e)
		{
			List<Acct> vAccts = m_aAccountTable.GetSelectedAccts();
			if (vAccts == null) return;
			// If any selected account has the bit, it is cleared on all of them; otherwise it is
			// set on all. With one of two accounts hidden, both become visible.
			_SetAcctFlags(vAccts, AcctFlags.Excluded, !m_fSelectionVisibility);
			_Reload();
		}

		// change sync of selection
		private void OnToggleSyncAccount(object sender, EventArgs e)
		{
			List<Acct> vAccts = m_aAccountTable.GetSelectedAccts();
			if (vAccts == null) return;
			// Same rule, applied to the OffDuty bit.
			_SetAcctFlags(vAccts, AcctFlags.OffDuty, !m_fSelectionSync);
			_Reload();
		}


		// change balance inclusion of selection
		private void OnToggleAddToBalanceAccount(object sender, EventArgs e)
		{
			List<Acct> vAccts = m_aAccountTable.GetSelectedAccts();
			if (vAccts == null) return;
			// Same rule, applied to the ExcludedFromSum bit.
			_SetAcctFlags(vAccts, AcctFlags.ExcludedFromSum, !m_fSelectionBalance);
			_Reload();
		}

		private void _SetAcctFlags(List<Acct> vAccts, AcctFlags nFlags, bool fSet)
		{
			// An empty list changes nothing and skips the reload.
			if (vAccts == null || vAccts.Count == 0) return;

			// batch transactions for better performance
			m_aModel.Accts.BeginUpdate();

			foreach (var aAcct in vAccts)
			{
				if (fSet) {
					aAcct.Flags |= nFlags;
				}
				else {
					aAcct.Flags &= ~nFlags;
				}
			}
			m_aModel.Accts.EndUpdate();
			_Reload();
		}

		private void OnAutoGroup(object sender, EventArgs e)
		{
			PresentAutoGroupingOptionsSheet(Window, _Reload);
		}

		private void OnGroupAdd(object sender, EventArgs e)
		{
			// The selected accounts are read before the group dialog opens.
			var vAccts = m_aAccountTable.GetSelectedAccts();

			var aGrp = new AcctGroup(m_aModel);
			Payments.ShowGroup(aGrp, FormMode.New);

			// The accounts are moved into the new group only if the group has a Parent once
			// ShowGroup returns; otherwise only the table is reloaded.
			if (aGrp.Parent != null)
			{
				var vsa = m_aModel.Accts;
				vsa.BeginUpdate();
				foreach (var acct in vAccts)
				{
					// Setting GroupOID is what puts an account into the group; these writes are
					// batched like the flag changes.
					acct.GroupOID = aGrp.OID;
				}
				vsa.EndUpdate();
			}
			_Reload();
		}

		private void _DeleteSelected()
		{
			var vAcctChoices = m_aAccountTable.GetSelectedAcctChoices();
			// All toolbar buttons are disabled before deleting. The callback given to
			// DeleteAcctChoices reloads the table and makes it first responder again.
			m_aButtonMoveDownAccount.Enabled = false;
			m_aButtonMoveUpAccount.Enabled = false;
			m_aButtonDeleteAccount.Enabled = false;

			m_aButtonVisibleAccount.Enabled = false;
			m_aButtonSyncAccount.Enabled = false;
			m_aButtonAddToBalanceAccount.Enabled = false;

			if (vAcctChoices != null && vAcctChoices.Count > 0)
			{
				Payments.DeleteAcctChoices(vAcctChoices.ToArray(), () => {
					_Reload();
					m_aAccountTable.BecomeFirstResponder();
				});
			}
		}
		// delegate reload after changing a flag and reset toolbar
		private void _Reload()
		{
			// The buttons stay disabled until the selection-changed handler works them out again.
			m_aButtonMoveDownAccount.Enabled = false;
			m_aButtonMoveUpAccount.Enabled = false;
			m_aButtonDeleteAccount.Enabled = false;

			m_aButtonSyncAccount.Enabled = false;
			m_aButtonVisibleAccount.Enabled = false;
			m_aButtonAddToBalanceAccount.Enabled = false;

			// The selection is captured before ReloadSource replaces the snapshot, then applied
			// again by looking each choice up in the new snapshot; choices no longer present are
			// dropped.
			var vAcctChoices = m_aAccountTable.GetSelectedAcctChoices();
			m_aAccountTable.ReloadSource();
			m_aAccountTable.ReloadData();
			m_aAccountTable.SelectAcctChoices(vAcctChoices);
		}


		private void OnAccountTable_SelecionChanged(object obj, EventArgs args)
		{
			var aItem = m_aAccountTable.GetSelectedAcct();
			var aChoice = m_aAccountTable.GetSelectedAcctChoice();

			bool fExistsAcct = m_aAccountTable.RowCount > 0;
			bool fHaveAcct = aItem != null;

			m_aButtonVisibleAccount.Enabled = false;
			m_aButtonSyncAccount.Enabled = false;
			m_aButtonAddToBalanceAccount.Enabled = false;
			// The delete button's state follows whether the table has any rows at all.
			m_aButtonDeleteAccount.Enabled = fExistsAcct;

			m_aButtonVisibleAccount.Enabled = fHaveAcct;
			m_aButtonSyncAccount.Enabled = fHaveAcct; ;
			m_aButtonAddToBalanceAccount.Enabled = fHaveAcct;

			// Move buttons follow the table's own rules: exactly one selected row, with room to
			// move in that direction.
			m_aButtonMoveDownAccount.Enabled = m_aAccountTable.CanSelectedRowMoveDown();
			m_aButtonMoveUpAccount.Enabled = m_aAccountTable.CanSelectedRowMoveUp();

			var vSelected = m_aAccountTable.GetSelectedAccts();
			// Toggles are enabled when at least one selected row is an account, so a selection
			// that mixes groups and accounts enables them too.
			m_aButtonVisibleAccount.Enabled = vSelected.Count > 0;
			m_aButtonSyncAccount.Enabled = vSelected.Count > 0;
			m_aButtonAddToBalanceAccount.Enabled = vSelected.Count > 0;

			// Each flag starts false and becomes true if any selected account has the matching
			// bit.
			m_fSelectionVisibility = false;
			m_fSelectionSync = false;
			m_fSelectionBalance = false;

			foreach (var aAcct in vSelected)
			{
				// if one selected has flag -> switch
				if ((aAcct.Flags & AcctFlags.Excluded) != 0) m_fSelectionVisibility = true;
				if ((aAcct.Flags & AcctFlags.OffDuty) != 0) m_fSelectionSync = true;
				if ((aAcct.Flags & AcctFlags.ExcludedFromSum) != 0) m_fSelectionBalance = true;
			}

			// Icon and tooltip show the state the toggle will apply. If any selected account is
			// hidden, the visibility button shows the on icon, since pressing it makes them all
			// visible.
			m_aButtonVisibleAccount.ToolTip = m_fSelectionVisibility ? Txt.Get(TXT.AcctsGroupsView_SelectionVisibility) : Txt.Get(TXT.AcctsGroupsView_SelectionVisibilityoff);
			m_aButtonVisibleAccount.Image = m_fSelectionVisibility ? GetImage(@"ToolVisibilityOn") : GetImage(@"ToolVisibilityOff");

			m_aButtonSyncAccount.ToolTip = m_fSelectionSync ? Txt.Get(TXT.AcctsGroupsView_SelectionRefresh) : Txt.Get(TXT.AcctsGroupsView_SelectionRefreshoff);
			m_aButtonSyncAccount.Image = m_fSelectionSync ? GetImage(@"ToolRundrufOn") : GetImage(@"ToolRundrufOff");

			m_aButtonAddToBalanceAccount.ToolTip = m_fSelectionBalance ? Txt.Get(TXT.AcctsGroupsView_SelectionBalance) : Txt.Get(TXT.AcctsGroupsView_SelectionBalanceoff);
			m_aButtonAddToBalanceAccount.Image = m_fSelectionBalance ? GetImage(@"ToolBalanceOn") : GetImage(@"ToolBalanceOff");
		}

		private void OnShowAccountOptions(object obj, EventArgs args)
		{
			// Acts only when exactly one row is selected.
			var aItem = m_aAccountTable.GetSelectedAcctChoice();
			if (aItem == null) return;

			if (aItem.ChoiceType == AcctChoiceType.Account)
			{
				// Accounts open the account settings panel, while groups open the group dialog
				// through Payments.
				BankingPanelFactory.ShowAcctSettings(BankingMainWindowController.Shared, (Acct)aItem);
			}
			if (aItem.ChoiceType == AcctChoiceType.Group)
			{
				Payments.ShowGroup((AcctGroup)aItem, FormMode.EditOkCancel);
			}
			// Reloads so the table reflects any changes made in the settings, keeping the current
			// selection.
			_Reload();
		}
		#endregion
	}
}
