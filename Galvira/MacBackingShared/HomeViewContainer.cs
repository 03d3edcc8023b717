/*
 * Hosts the home sidebar: a visual-effect view holding a bordered scroll view with the
 * HomeTableView, plus a search field and an available/total account label that are shown only when
 * the model has more than 20 accounts. It keeps a keyed dictionary of the table's objects, with
 * notifications first and then the HomeView's account choices. Whenever the HomeView reports a
 * change or a live resize ends, it rebuilds that dictionary and refreshes the table. Selection and
 * toggle events from the table are turned into ModelSession selections, after which
 * SelectionChanged is raised. The HomeView must exist and the dictionary must be filled before the
 * table is built, because the table receives both.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using AppKit;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Mac;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.SuperWallet;

namespace Galvira.MacBackingShared {
	public sealed class HomeViewContainer : NSVisualEffectView, IDisposable {
		
		// --- data ---
		private HomeView m_aHomeView;

		private const float PADDING = 8f;
		private const float HMARGIN = 24;
		private const float VMARGIN = 16;

		/// <summary>
		/// The search field and count label appear only above this count; with exactly 20 accounts
		/// they stay hidden.
		/// </summary>
		private const int ACCTNUMBERSSEARCH = 20;

		private NSScrollView m_aScrollingContainer;

		private HomeTableView m_aAccountsOverviewTable;

		/// <summary>
		/// Keys are "ModelNotification0", "ModelNotification1" and so on for notifications, and OID
		/// strings for account choices. The table gets this same instance, and it is refilled in
		/// place rather than replaced.
		/// </summary>
		private Dictionary<String, Object> m_vModelViewObjects = new Dictionary<string, object>();
		private List<ModelNotification> m_vInfoModelViewObjects = new List<ModelNotification>();

		private NSSearchField m_aSearchField;
		private NSTextField m_aAccountsAvailableLabel;
	
		// --- delegates ---
		public event EventHandler SelectionChanged;

		internal HomeViewContainer (CGRect aFrame, Model aModel) : base (aFrame) {
			AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			AutoresizesSubviews = true;
			if (MacVersion.IsHighSierraOrHigher()) {
				// reenabled NSVisualEffectMaterial.Sidebar required to achieve sidebar effect
				this.Material = NSVisualEffectMaterial.Sidebar;
				// disable NSVisualEffectState.Active for this ViewController to avoid faint see through bug on NSSearchField
				this.State = NSVisualEffectState.Inactive; 
			}

			m_aHomeView = new HomeView (aModel);
			// The notification list is still empty here, so only account choices are added;
			// notifications arrive through _RefreshNotifications at the end of the constructor.
			_RepopulateModelViewObjects ();

			m_aScrollingContainer = _CreateScroller (new CGRect (0, 0, Frame.Width, Frame.Height));
			m_aScrollingContainer.WantsLayer = true;
			m_aScrollingContainer.DrawsBackground = false;

			m_aScrollingContainer.Layer.BorderWidth = 1;
			m_aScrollingContainer.Layer.BorderColor =AppThemeImpl.Singleton.ShinyColorDivider.CGColor;
			m_aScrollingContainer.Layer.CornerRadius = 4;

			AddSubview (m_aScrollingContainer);

			m_aAccountsOverviewTable = new HomeTableView (m_aHomeView, m_vModelViewObjects);
			m_aAccountsOverviewTable.AutoresizesSubviews = true;
			m_aAccountsOverviewTable.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxYMargin;
			m_aAccountsOverviewTable.SelectedAccountChange += new EventHandler (AccountsOverviewTable_Changed);
			m_aAccountsOverviewTable.SelectedAccountToogleChange += new EventHandler<AcctChoice> (AccountsOverviewTable_ToggleChanged);
			m_aScrollingContainer.DocumentView = m_aAccountsOverviewTable;
			m_aAccountsOverviewTable.SizeToFit ();

			m_aSearchField = new NSSearchField();
			m_aSearchField.Cell.PlaceholderString = Txt.Get("HomeViewContainer_FilterAcctSearchBox");
			m_aSearchField.Frame = new CGRect (0, 0, Frame.Width, 0);
			m_aSearchField.SizeToFit ();
			m_aSearchField.Activated += new EventHandler (SearchField_Activated);
			// Starting hidden gives _RefreshSearch its initial "was visible" state, so the field
			// is shown on the first refresh when the count is over the threshold.
			m_aSearchField.Hidden = true;
			this.AddSubview (m_aSearchField);

			m_aAccountsAvailableLabel = ElementFactory.CreateLabel(String.Empty, true);
			m_aAccountsAvailableLabel.AutoresizingMask = 0;
			m_aAccountsAvailableLabel.Frame = new CGRect (0, 0, Frame.Width, 0);
			m_aAccountsAvailableLabel.SizeToFit ();
			this.AddSubview (m_aAccountsAvailableLabel);
			
			// --- delegates ----
			m_aHomeView.Changed += new EventHandler<EventArgs> (AcctsView_Changed);

			// _RefreshNotifications copies the model's notifications and reloads the table, so the
			// first display includes them.
			_RefreshSearch ();
			_RefreshNotifications ();
		}

		public override void Layout () {
			_Layout ();
			base.Layout ();
		}
		private void _Layout () {
			if (m_aScrollingContainer == null) return;
			// With search shown, the field and label are vertically centred in a band
			// ShinyToolbar.DEFAULTHEIGHT high, and the scroller starts one point past it. For a
			// 300-wide view and a 40-wide label, the label sits at x 236 (300-24-40) and the field
			// is 204 wide (300-48-40-8), ending 8 points before the label.
			if (!m_aSearchField.Hidden) {
				var vSizeAccountsLabel = m_aAccountsAvailableLabel.IntrinsicContentSize;
				m_aAccountsAvailableLabel.Frame = new CGRect (Frame.Width - HMARGIN - vSizeAccountsLabel.Width, (nfloat)(ShinyToolbar.DEFAULTHEIGHT / 2f) - vSizeAccountsLabel.Height / 2, vSizeAccountsLabel.Width, vSizeAccountsLabel.Height); 
				m_aSearchField.Frame = new CGRect (HMARGIN, (nfloat)(ShinyToolbar.DEFAULTHEIGHT / 2f) - m_aSearchField.Frame.Height / 2, Frame.Width - 2 * HMARGIN - m_aAccountsAvailableLabel.Frame.Width - PADDING, m_aSearchField.Frame.Height);
				m_aScrollingContainer.Frame = new CGRect (0, ShinyToolbar.DEFAULTHEIGHT + 1, Frame.Width, Frame.Height - ShinyToolbar.DEFAULTHEIGHT - 1);
				m_aScrollingContainer.NeedsLayout = true;
			} else {
				m_aScrollingContainer.Frame = new CGRect (0, 0, Frame.Width, Frame.Height);
			}
		}

		public override void ViewDidEndLiveResize () {
			base.ViewDidEndLiveResize ();
			// Row heights depend on table width, so rows are rebuilt once resizing ends; this is
			// skipped when there is no session.
			if (ModelSession.Singleton != null) {
				_Reload ();
			}
		}

		public void Dispose () {
			if (m_aHomeView != null) {
				// Removing a freshly created delegate works because delegates compare equal by
				// target and method.
				m_aHomeView.Changed -= new EventHandler<EventArgs> (AcctsView_Changed);
				m_aHomeView.Dispose ();
			}
			if (m_aAccountsOverviewTable != null) {
				m_aAccountsOverviewTable.SelectedAccountChange -= new EventHandler (AccountsOverviewTable_Changed);
				m_aAccountsOverviewTable.RemoveFromSuperview ();
				m_aScrollingContainer.RemoveFromSuperview ();
				m_aAccountsOverviewTable.Dispose ();
			}
			if (m_aScrollingContainer != null) {
				m_aScrollingContainer.RemoveFromSuperview ();
				m_aScrollingContainer.Dispose ();
				m_aScrollingContainer = null;
			}
			m_vInfoModelViewObjects.Clear ();
			m_vInfoModelViewObjects = null;

			base.Dispose ();
		}

		private void _SetModelNotifications (ModelNotifications vAccountsInfoViewModel) {
			// The list is replaced rather than appended to, and _Reload rebuilds the dictionary
			// from it.
			m_vInfoModelViewObjects.Clear ();
			m_vInfoModelViewObjects.AddRange (vAccountsInfoViewModel);
			_Reload ();
		}

		private void _RefreshSearch () {
			var vWasVisible = !m_aSearchField.Hidden;
			// The label shows visible accounts over all accounts, for example "18/25".
			var vIsVisible = m_aHomeView.Model.Accts.Count > ACCTNUMBERSSEARCH;
			if (vIsVisible) {
				var vAllAcctCount = m_aHomeView.Model.Accts.Count;
				var vAvailableAcctCount = m_aHomeView.Model.Accts.GetAccts (AcctTypes.All,true,true, AcctFlags.Visible).Length;
				m_aAccountsAvailableLabel.StringValue = vAvailableAcctCount.ToString() + "/" + vAllAcctCount.ToString();

			}
			// This only runs when visibility flips. The text is cleared and an empty quick search
			// is run, so no filter stays applied behind a field the user can no longer see or
			// edit.
			if (vWasVisible != vIsVisible) {
				m_aSearchField.StringValue = String.Empty;
				m_aHomeView.QuickSearch (m_aSearchField.StringValue, false);
				m_aSearchField.Hidden = !vIsVisible;
				m_aAccountsAvailableLabel.Hidden = !vIsVisible;
				NeedsLayout = true;
			}
		}

		private void _RefreshNotifications () {
			_SetModelNotifications (m_aHomeView.Model.Notifications);
		}

		private void _Reload () {
			_RepopulateModelViewObjects ();

			// The refilled dictionary is handed to the data source again before the table
			// refreshes.
			m_aAccountsOverviewTable.DataSource.SetModelViewObjects (m_vModelViewObjects);
			m_aAccountsOverviewTable.Refresh ();
		}

		private void _RepopulateModelViewObjects () {
			m_vModelViewObjects.Clear ();
			var i = 0;
			foreach (ModelNotification vModelNotification in m_vInfoModelViewObjects) {
				// Notification keys come from their position in the list; account keys come from
				// OIDs, which must be distinct or Add throws.
				m_vModelViewObjects.Add (nameof(ModelNotification) + i.ToString (), vModelNotification);
				i++;
			}
			foreach (AcctChoice vAcctChoice in m_aHomeView.GetObjects ()) {
				m_vModelViewObjects.Add (vAcctChoice.OID.ToString(), vAcctChoice);
			}
		}

		private NSScrollView _CreateScroller (CGRect aFrame) {
			NSScrollView vScroller = new Galvira.Mac.ScrollView (aFrame) {
				AutohidesScrollers = true,
				HasVerticalScroller = true,
				HasHorizontalScroller = false,
				AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable,
				AutoresizesSubviews = true,
				DrawsBackground = false,
				BackgroundColor = NSColor.Black
			};
			return vScroller;
		}

		public AcctChoice GetClickedObject () {
			// Returns null when the clicked row is not an AcctChoice, such as a notification.
			return m_aAccountsOverviewTable.GetClickedObject () as AcctChoice;
		}

		public object[] GetSelectedObjects () {
			return m_aAccountsOverviewTable.GetSelectedObjects ();
		}

		// --- events ---

		private void SearchField_Activated (object sender, EventArgs e) {
			m_aHomeView.QuickSearch (m_aSearchField.StringValue, false);
		}

		private void AccountsOverviewTable_ToggleChanged (object sender, AcctChoice aAcctChoice) {
			// A null choice is ignored without raising SelectionChanged; otherwise the session
			// toggles the choice and listeners are told.
			if (aAcctChoice == null) return;
			ModelSession.Singleton.ToggleAcctChoice (aAcctChoice);
			if (SelectionChanged != null) SelectionChanged (this, EventArgs.Empty);
		}

		private void AccountsOverviewTable_Changed (object sender, EventArgs e) {
			var vObjects = m_aAccountsOverviewTable.GetSelectedObjects();
			if (vObjects == null) return;
			// One selected AcctChoice is selected directly. Several objects, or none, become an
			// AcctSet of distinct accounts with groups expanded: selecting account A and a group
			// holding A and B gives {A, B}, and an empty selection gives an empty set.
			// SelectionChanged is raised even when a lone object is not an AcctChoice.
			if (vObjects.Length == 1) {
				AcctChoice vAcctChoice = vObjects [0] as AcctChoice;
				if (vAcctChoice != null) {
					ModelSession.Singleton.SelectAcctChoice (vAcctChoice);
				}
			} else {
				List<Acct> vAccts = new List<Acct> ();
				foreach (object vObject in vObjects) {
					Acct vAcct = vObject as Acct;
					if (vAcct != null) {
						if (vAccts.Contains (vAcct)) continue;
						vAccts.Add (vAcct);
					}
					
					AcctGroup vGroup = vObject as AcctGroup;
					if (vGroup != null) {
						foreach (Acct aAcct in vGroup.GetAccts ()) {
							if (!vAccts.Contains (aAcct)) vAccts.Add (aAcct);
						}
					}
				}
				AcctSet vAcctSet = new AcctSet (m_aHomeView.Model, vAccts.ToArray ()); 
				ModelSession.Singleton.SelectAcctChoice (vAcctSet);
			}
			if (SelectionChanged != null) SelectionChanged (this, EventArgs.Empty);
		}

		/// <summary>
		/// Notifications are refreshed first so the dictionary includes the new list; the search
		/// refresh comes last so the count label reflects the updated accounts.
		/// </summary>
		private void AcctsView_Changed (object sender, EventArgs e) {
			_RefreshNotifications ();
			_Reload ();
			_RefreshSearch ();
		}
	}
}
