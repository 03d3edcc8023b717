/*
 * Runs the banking app's main window: a vertical split view with an account overview pane and a
 * detail pane driven by a Navigator, an online docket bar, and a toolbar assembled from command
 * strips. The controller is also the host that forms call back into for dialogs, files, printing,
 * mail and QR capture. AwakeFromNib wires these pieces in a fixed order: the toolbar with this
 * controller as delegate, the split view and its panes, the Navigator, the toolbar items, then the
 * default view. Toolbar identifiers are gathered in m_vToolbarIds and inserted, after which AppKit
 * asks WillInsertItem to build each item. Model notifications reach DoModelNotificationAction and
 * become navigation, commands, dialogs or online jobs, while RemoveContent tears the same pieces
 * down.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CoreGraphics;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.AppBase;
using Galvira.StartForms;
using Galvira.Mac;
using Galvira.SuperWallet;
using System.IO;
using Galvira.Printing;
using Galvira.EBICS;
using Galvira.InAppPurchase;
using Galvira.Sepa;
using Galvira.Swift;



namespace Galvira.MacBackingShared {

	/*
		Holds the main window of the Banking App. Add subviews to this.ContentView.
	*/

	[Register ("BankingMainWindowController")]
	public class BankingMainWindowController : NSWindowController, INSToolbarDelegate, IFormHost, IFormMessageBox, IMainWindow, IBankingFormHost, IStartUpdate, IFormSendMailHost, IFormShareFileHost 
	{
		/// <summary>
		/// Static handle to the latest instance; Initialize sets it and RemoveContent resets it to
		/// null.
		/// </summary>
		public static BankingMainWindowController Shared; // self visibility

		/// <summary>
		/// Default overview pane width in points, used when the settings hold no saved divider
		/// width.
		/// </summary>
		private const float LEFTVIEW = 320;
		/// <summary>
		/// Not const because AwakeFromNib lowers both button dimensions to 32 on Big Sur or later;
		/// buttons and dividers read them when they are created, so the change must happen before
		/// the toolbar is populated.
		/// </summary>
		private nfloat TOOLBARBUTTONWIDTH = 40;
		private nfloat TOOLBARBUTTONHEIGHT = 40;

		/// <summary>
		/// Every identifier the toolbar may show, in the order collected; AppKit gets this list as
		/// both the allowed and the default item list.
		/// </summary>
		List<string> m_vToolbarIds = new List<string>();
		/// <summary>
		/// Generated identifiers of divider items, so WillInsertItem can tell a divider request
		/// from a command request.
		/// </summary>
		List<string> m_vDividers = new List<string>();
		private Dictionary<string, CommandInfo> m_vToolbarCommands = new Dictionary<string, CommandInfo>();
		/// <summary>
		/// Buttons of plain commands keyed by command ID; SetViewSegmentControl flips their state
		/// to mark the current view.
		/// </summary>
		private Dictionary<string, ShinyButton> m_vToolbarButtons = new Dictionary<string, ShinyButton>();

		const String TOOLBARID_SEARCH = "SEARCH";
		const String TOOLBARID_SPACE = "NSToolbarSpaceItem";
		const int TOOLBARSEARCHWIDTH = 240;
		const int TOOLBARMINSEARCHWIDTH = 80;
		Model 					m_aModel;
		NSView 					m_aContentView;
		NSSplitView				m_aSplitView;
		SplitViewDelegate		m_aSplitViewDelegate;
		HomeViewContainer 		m_aOverviewContainer;
		MainDetailContainer 	m_aMainDetailContainer;
		OnlineHiddenDocketViewController	m_aOnlineHiddenDocketViewController;
		Payments				m_aPayments;
		Navigator 				m_aNavigator;
		CommandRundruf			m_aCommandRundruf;
		CommandCheckAll			m_aCommandCheckAll;
		ToolBarCommandButton 	m_aCheckAllToolBarItem;
		ToolBarCommandButton 	m_aSyncToolBarItem;
		NSToolbarItem			m_aSearchToolBarItem;
		CommandStrip			m_aMainMenuCommandStrip;
		/// <summary>
		/// Lets DidBecomeKeyWindow run its one-time start work only on the first activation.
		/// </summary>
		bool 					m_fDidWindowBecomeKey = false; // gets true at very first events

		public EventHandler		ReloadMainViewEvent;

		CommandCollection	m_vCommands;

		/// <summary>
		/// The single prompt alert currently shown, if any; ShowPrompt and HidePrompt pass it by
		/// reference so the helper can replace or clear it.
		/// </summary>
		NSAlert	m_aPromptAlert = null;

		private void ReleaseDesignerOutlets(){}

		public BankingMainWindowController (NativeHandle handle) : base (handle) {
			this.Initialize ();
		}

		[Export ("initWithCoder:")]
		public BankingMainWindowController (NSCoder coder) : base (coder) {
			this.Initialize ();
		}

		/// <summary>
		/// Only this constructor assigns m_aModel, from the session; the handle and coder
		/// constructors leave it null, and AwakeFromNib reads it for the window title.
		/// </summary>
		public BankingMainWindowController () : base ("BankingMainWindow") {
			m_aModel = ModelSession.Singleton.Model;
			this.Initialize ();
		}

		private void Initialize () 
		{
			Shared = this;
			ShouldCascadeWindows = false;
		}

		/// <summary>
		/// Hides the base property and returns the window cast to BankingMainWindow; the cast
		/// throws if the window is of another class.
		/// </summary>
		new public BankingMainWindow Window { 
			get { return (BankingMainWindow)base.Window; } 
		}

		public override void WindowDidLoad() 
		{
			base.WindowDidLoad();

			this.Window.SetWindowSizes();
		}

		/// <summary>
		/// Tears down the window content in roughly the reverse order of AwakeFromNib. The split
		/// view is detached and its delegate unhooked first; when no model is set the method
		/// returns there, leaving the remaining views, commands and Shared as they are.
		/// </summary>
		public void RemoveContent()
		{
			BankingFormsHelper.Dispose ();

			if (m_aSplitView != null) {
				m_aSplitView.RemoveFromSuperview ();
				m_aSplitView.Delegate = null;
				m_aSplitView = null;
			}
			if(m_aSplitViewDelegate != null)
			{
				m_aSplitViewDelegate.PositionDidChange -= SplitViewDelegate_PositionDidChange;
			}

			if (m_aModel == null) {
				return;
			}

			if (m_aNavigator != null) {
				m_aNavigator.RemoveView ();
				m_aNavigator = null;
			}

			// Clears the static docket reference that AwakeFromNib published, so docket code
			// elsewhere no longer reaches this window's bar.
			if(OnlineDocketHelper.BarController != null) {
				OnlineDocketHelper.BarController = null;
			}

			if (m_aOverviewContainer != null) {
				m_aOverviewContainer.RemoveFromSuperview ();
				m_aOverviewContainer.Dispose ();
			}

			if (m_aMainDetailContainer != null) {
				m_aMainDetailContainer.RemoveFromSuperview ();
				m_aMainDetailContainer.Dispose ();
			}

			if(m_vCommands != null)
			{
				m_vCommands.Dispose();
				m_vCommands = null;
			}

			if(m_aCommandRundruf != null)
			{
				m_aCommandRundruf.Dispose();
				m_aCommandRundruf = null;
			}

			if(m_aCommandCheckAll != null)
			{
				m_aCommandCheckAll.Dispose();
				m_aCommandCheckAll = null;
			}

			Shared = null;
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (MacVersion.IsBigSurOrHigher()) {
				TOOLBARBUTTONHEIGHT = (nfloat)32;
				TOOLBARBUTTONWIDTH = (nfloat)32;
			}

			this.Window.MakeFirstResponder (this);

			// Reads m_aModel, so the parameterless constructor must have set it before the nib
			// wakes.
			this.Window.Title = App.Singleton.Caption + " - " + m_aModel.WalletDisplayName;
			// The current time is appended so toolbars created at different seconds get different
			// identifiers, since AppKit shares configuration between toolbars with equal
			// identifiers. WeakDelegate must be set here because the InsertItem calls in
			// _SetUpNavigationBar make AppKit ask this controller for the items.
			this.Window.Toolbar =  new NSToolbar("TOOLBAR"+DateTime.Now.ToLongTimeString())
			{
				SizeMode = NSToolbarSizeMode.Regular,
				DisplayMode = NSToolbarDisplayMode.Icon,
				WeakDelegate = this
			};

			BankingFormsHelper.MainWindow = Window;
			
			// Restores the overview width saved by SplitViewDelegate_PositionDidChange, falling
			// back to LEFTVIEW (320).
			int nWidth = App.Singleton.Settings.GetIntValue ("BankingMainWindowDividerLeftWidth", (int)LEFTVIEW);
			m_aContentView 			=  this.Window.ContentView;
			m_aSplitView 			= new SplitView(new CGRect(0, 0, m_aContentView.Frame.Size.Width, m_aContentView.Frame.Height));
			m_aSplitView.DividerStyle = NSSplitViewDividerStyle.Thin;
			m_aSplitViewDelegate    = new SplitViewDelegate ();
			m_aSplitViewDelegate.PositionDidChange += SplitViewDelegate_PositionDidChange;
			m_aSplitView.Delegate 	= m_aSplitViewDelegate;
			m_aSplitView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			m_aSplitView.IsVertical = true;
			m_aContentView.AddSubview(m_aSplitView);

			m_aOverviewContainer 	= new HomeViewContainer (new CGRect(0, 0, nWidth, m_aSplitView.Frame.Height), m_aModel);
			m_aOverviewContainer.SelectionChanged += OnSelectedAccountChange;
			m_aOverviewContainer.AutoresizesSubviews = true;
			m_aOverviewContainer.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			m_aSplitView.AddSubview(m_aOverviewContainer);

			m_aMainDetailContainer = new MainDetailContainer();
			// The detail pane takes the remaining split view width: with a 1000-point split view
			// and a 320-point overview it starts at 680 points.
			m_aMainDetailContainer.Frame = new CGRect(0, 0, m_aSplitView.Frame.Width - m_aOverviewContainer.Frame.Width, m_aSplitView.Frame.Height);
			m_aMainDetailContainer.AutoresizesSubviews = true;
			m_aMainDetailContainer.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			m_aOnlineHiddenDocketViewController = new OnlineHiddenDocketViewController();
			// Published through OnlineDocketHelper so docket code elsewhere can reach this bar;
			// RemoveContent clears it again.
			OnlineDocketHelper.BarController = m_aOnlineHiddenDocketViewController;
			m_aOnlineHiddenDocketViewController.View.Frame = new CGRect(0, 0, m_aContentView.Frame.Width, 32);
			m_aContentView.AddSubview(m_aOnlineHiddenDocketViewController.View);
			m_aOnlineHiddenDocketViewController.VisibleChanged += OnlineHiddenDocketViewController_VisibleChanged;
			m_aOnlineHiddenDocketViewController.ShowTraces += OnlineHiddenDocketViewController_ShowTraces;

			// Added after the overview, so the detail container becomes the second pane of the
			// vertical split view; AdjustSubviews then lays both panes out.
			m_aSplitView.AddSubview(m_aMainDetailContainer);
			m_aSplitView.AdjustSubviews();

			// The Navigator swaps views inside the detail container, so it can only be created
			// once that container exists.
			m_aNavigator = new Navigator (m_aModel, m_aMainDetailContainer);

			// Must follow the toolbar and delegate setup, because inserting identifiers makes
			// AppKit call WillInsertItem.
			_SetUpNavigationBar ();

			SwatAppDelegate.Singleton.KeepAlive (true);

			// Shows the default view in the detail container now that the navigator and toolbar
			// are ready.
			m_aNavigator.NavigateDefault();

			CommandNotification.ProduceAll(CommandCollection, this);
		}

		/// <summary>
		/// Created on first use; GetCommandStrip passes it into most of the strips it builds, so
		/// they share one collection.
		/// </summary>
		public CommandCollection CommandCollection
		{
			get
			{
				if(m_vCommands == null)
				{
					m_vCommands = new CommandCollection();
				}

				return m_vCommands;
			}
		}

		#region Internal Methods

		/// <summary>
		/// Called on every key-window activation: the CheckAll and sync buttons are refreshed each
		/// time, while the start-up send/receive runs at most once per controller.
		/// </summary>
		internal void DidBecomeKeyWindow() {
			_RefreshToolbarButtons ();
			if (!m_fDidWindowBecomeKey) {
				m_fDidWindowBecomeKey = true;
				if(ModelSession.Singleton.RundrufOnStart) {
					// The session flag is cleared before starting, so later windows or activations
					// do not start another send/receive.
					ModelSession.Singleton.RundrufOnStart = false;
					Banking.SendReceiveAll(this, OnlineSendReceiveFlags.None);
				}
			}
		}

		/// <summary>
		/// The casts match the item type WillInsertItem chose with the same OS check: an
		/// NSSearchToolbarItem with its own field on Big Sur or later, otherwise a plain item whose
		/// view is the field. Nothing happens before the search item exists.
		/// </summary>
		internal void FocusSearch() {

			if (m_aSearchToolBarItem != null) {
				if (MacVersion.IsBigSurOrHigher()) {
					((NSSearchToolbarItem)m_aSearchToolBarItem).SearchField.BecomeFirstResponder ();
				} else {
					((NSSearchField)m_aSearchToolBarItem.View).BecomeFirstResponder ();
				}
			}
		}

		/// <summary>
		/// Asks the session model to produce its notifications again; does nothing when no session
		/// or model exists.
		/// </summary>
		public void RefreshModelNotifications() {
			if (ModelSession.Singleton != null && ModelSession.Singleton.Model != null) {
				ModelSession.Singleton.Model.ProduceNotifications ();
			}
		}

		#endregion


		#region Toolbar

		/// <summary>
		/// Rebuilds the toolbar from the MenuRemittTools, MenuTools and MenuView strips. Every
		/// InsertItem goes to index 0, so groups are inserted right to left and each group from its
		/// last command to its first.
		/// </summary>
		private void _SetUpNavigationBar()
		{
			if(Window.Toolbar != null && Window.Toolbar.Items != null)
			{
				// n is taken before the loop and index 0 is removed each time, so every existing
				// item goes even though the item array shrinks.
				for(int i = 0, n = Window.Toolbar.Items.Length; i < n; i ++)
				{
					Window.Toolbar.RemoveItem(0);
				}
			}
			
			m_vToolbarCommands.Clear();
			m_vToolbarButtons.Clear();

			CommandInfo[] vCommandsLeft = ((MenuRemittTools)GetCommandStrip("MenuRemittTools")).GetToolBarCommands();
			// Only registers identifiers and commands; the items themselves are inserted further
			// down.
			void __AddCommands(CommandInfo[] vCommands)
			{
				foreach(CommandInfo aCommand in vCommands)
				{
					m_vToolbarIds.Add(aCommand.ID);
					m_vToolbarCommands.Add(aCommand.ID, aCommand);
				}
			}

			__AddCommands(vCommandsLeft);

			CommandInfo[] vCommandsTools = ((MenuTools)GetCommandStrip("MenuTools")).GetToolBarCommands();
			__AddCommands(vCommandsTools);

			var vViewCommands = ((MenuView)GetCommandStrip("MenuView")).GetToolBarCommands();
			__AddCommands(vViewCommands);

			// Inserted first, so the search field ends up rightmost.
			m_vToolbarIds.Add(TOOLBARID_SEARCH);
			Window.Toolbar.InsertItem(TOOLBARID_SEARCH, 0);

			void __AddDivider()
			{
				// A fresh GUID gives each divider its own identifier; recording it in m_vDividers
				// lets WillInsertItem build a divider for it.
				var sID = Guid.NewGuid().ToString();
				m_vToolbarIds.Add(sID);
				m_vDividers.Add(sID);
				Window.Toolbar.InsertItem(sID, 0);
			}

			__AddDivider();

			// Inserting from last to first at index 0 keeps each group in its original order.
			// Worked example: left [A, B], tools [T], view [V1, V2] yields Divider, A, B, Divider,
			// T, Divider, V1, V2, Divider, Search.
			for (int i = vViewCommands.Length-1; i > -1; i--) {
				var aCommand = vViewCommands[i];
				Window.Toolbar.InsertItem(aCommand.ID, 0);
			}

			__AddDivider();

			for (int i = vCommandsTools.Length-1; i > -1; i--) {
				var aCommand = vCommandsTools[i];
				Window.Toolbar.InsertItem(aCommand.ID, 0);
			}

			// The divider after the left group appears only when there are left commands, and the
			// leading divider only when there are tools commands.
			if(vCommandsLeft.Length > 0)
			{
				__AddDivider();
			}

			for (int i = vCommandsLeft.Length-1; i > -1; i--) {
				var aCommand = vCommandsLeft[i];
				Window.Toolbar.InsertItem(aCommand.ID, 0);
			}

			if(vCommandsTools.Length > 0)
			{
				__AddDivider();
			}
		}
		/// <summary>
		/// Allowed and default lists are the same, so customization offers exactly the items shown
		/// by default.
		/// </summary>
		[Export ("toolbarAllowedItemIdentifiers:")]
		public string[] AllowedItemIdentifiers(NSToolbar toolbar)
		{
			return m_vToolbarIds.ToArray();
		}

		[Export ("toolbarDefaultItemIdentifiers:")]
		public string[] DefaultItemIdentifiers (NSToolbar toolbar)
		{
			return m_vToolbarIds.ToArray();
		}

		/// <summary>
		/// AppKit calls this for each identifier to obtain the item. Dividers and the search field
		/// are matched first, then command identifiers; an unknown identifier yields null.
		/// </summary>
		[Export ("toolbar:itemForItemIdentifier:willBeInsertedIntoToolbar:")]
		public NSToolbarItem WillInsertItem (NSToolbar toolbar, string itemIdentifier, bool willBeInserted)
		{
			if(m_vDividers.Contains(itemIdentifier))
			{
				return _CreateToolBarDivider(itemIdentifier);
			}
			else if (itemIdentifier == TOOLBARID_SEARCH)
			{
				// Built once and reused on later requests, so OnSearch and FocusSearch reach the
				// same field.
				if (m_aSearchToolBarItem == null) {
					if (MacVersion.IsBigSurOrHigher()) {
						var toolbarItem = new NSSearchToolbarItem (itemIdentifier);
						toolbarItem.SearchField = new NSSearchField ();
						toolbarItem.SearchField.Activated += OnSearch;
						toolbarItem.SearchField.Cell.SetPlaceHolderColorText (Txt.Get ("BankingMainWindowController_ToolBar_Hint"));
						toolbarItem.Label = Txt.Get ("BankingMainWindowController_ToolBar_Hint");
						toolbarItem.PaletteLabel = Txt.Get ("BankingMainWindowController_ToolBar_Hint");
						m_aSearchToolBarItem = toolbarItem;
					} else {
						m_aSearchToolBarItem = new NSToolbarItem (itemIdentifier);
						m_aSearchToolBarItem.View = new NSSearchField ();
						m_aSearchToolBarItem.View.Frame = new CGRect (0, 0, TOOLBARSEARCHWIDTH, 24);
						// On older systems the field can shrink from 240 to 80 points wide, and a
						// visibility priority of 100, above the standard 0, keeps it visible
						// longer than standard items when space runs out.
						m_aSearchToolBarItem.MaxSize = m_aSearchToolBarItem.View.Frame.Size;
						m_aSearchToolBarItem.MinSize = new CGSize (TOOLBARMINSEARCHWIDTH, 24);
						m_aSearchToolBarItem.VisibilityPriority = 100;
						((NSSearchField)m_aSearchToolBarItem.View).Activated += OnSearch;
						((NSSearchField)m_aSearchToolBarItem.View).Cell.SetPlaceHolderColorText (Txt.Get ("BankingMainWindowController_ToolBar_Hint"));
						m_aSearchToolBarItem.Label = Txt.Get ("BankingMainWindowController_ToolBar_Hint");
						m_aSearchToolBarItem.PaletteLabel = Txt.Get ("BankingMainWindowController_ToolBar_Hint");
					}
				}
				return m_aSearchToolBarItem;
			}
			else if (m_vToolbarCommands.ContainsKey(itemIdentifier))
			{
				NSToolbarItem aBarItem = new NSToolbarItem (itemIdentifier);
				CommandInfo aCommand = m_vToolbarCommands[itemIdentifier];
				CommandMain aItem = aCommand as CommandMain;

				// A command entry may itself be a divider; it gets the same divider view as the
				// generated ones.
				if (aCommand.Type == CommandInfo.CommandType.Divider) {
					return _CreateToolBarDivider (itemIdentifier);
				}

				// CheckAll and sync get ToolBarCommandButton items whose enabled state follows the
				// command; the references are kept so _RefreshToolbarButtons can update them.
				if (aItem.ID == "CommandCheckAll") {
					m_aCheckAllToolBarItem = _CreateCommandButton (itemIdentifier, aItem);
					return m_aCheckAllToolBarItem;
				}

				if (aItem.ID == "CommandRundruf") {
					m_aSyncToolBarItem = _CreateCommandButton (itemIdentifier, aItem);
					return m_aSyncToolBarItem;
				}

				// Commands whose ID starts with View switch the detail view; their buttons get
				// selected-state colors so SetViewSegmentControl can show the current view as On.
				bool fIsView = aItem.ID.StartsWith ("View");

				var aButton = new ShinyButton (new CGRect(0, 0, TOOLBARBUTTONWIDTH, TOOLBARBUTTONHEIGHT));
				aButton.SetButtonType (NSButtonType.MomentaryLightButton);
				if (fIsView) {
					aButton.SetButtonType (NSButtonType.MomentaryLightButton);
					aButton.OnBackgroundColor = AppTheme.Singleton.ShinyColorBackgroundSelected;
					aButton.OnTint = AppTheme.Singleton.ShinyColorTextPrimary;
				} else {
					aButton.Tint = AppTheme.Singleton.ShinyColorTextSecondary;
					aButton.OnTint = AppTheme.Singleton.ShinyColorTextSecondary;
				}
				aButton.Title = aItem.Name;
				aButton.Tint = AppTheme.Singleton.ShinyColorTextSecondary;
				// The tooltip falls back from Description to Name to an empty string.
				aButton.ToolTip = aItem.Description ?? aItem.Name ?? String.Empty;
				aButton.BorderColor = NSColor.Clear;
				aButton.BackgroundColor = NSColor.Clear;
				if (!String.IsNullOrEmpty (aItem.IconName)) {
					aButton.ImagePosition = NSCellImagePosition.ImageOnly;
					aButton.Image = FinModelImages.GetToolImage(FormIconsSourceCollection.Singleton, aItem.IconName, AppTheme.Singleton.ShinyColorTextSecondary);
				}
				m_vToolbarButtons.Add (aCommand.ID, aButton);

				// With autovalidation off, the item stays enabled as set here instead of being
				// validated by AppKit.
				aBarItem.Autovalidates = false;
				aBarItem.View = aButton;
				aBarItem.MinSize = aButton.Frame.Size;
				aBarItem.Label = aItem.Name;
				aBarItem.PaletteLabel = aItem.Name;
				aBarItem.Enabled = true;
				aBarItem.Activated += (sender, e) => {
					aItem.Execute ();
				};

				// The menu form is what AppKit shows when the item overflows; it executes the same
				// command as the button.
				aBarItem.MenuFormRepresentation.Enabled = true;
				if (!String.IsNullOrEmpty (aItem.IconName)) {
					aBarItem.MenuFormRepresentation.Image = FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, aItem.IconName);
				}
				aBarItem.MenuFormRepresentation.Activated += (sender, e) => {
					aItem.Execute ();
				};
				
				return aBarItem;
			}
			return null;
		}

		/// <summary>
		/// Dividers are half a button wide and a full button tall, for example 16 by 32 points on
		/// Big Sur or later; equal min and max sizes stop the toolbar from stretching them.
		/// </summary>
		private NSToolbarItem _CreateToolBarDivider(string sIndentifier)
		{
			var aToolBarItem = new NSToolbarItem(sIndentifier);
			var tBorderColor = AppTheme.Singleton.IsLightTheme ? NSColor.LightGray : NSColor.DarkGray;
			var aDivider = new Divider(new CGRect(0, 0, 
				TOOLBARBUTTONWIDTH / 2, 
				TOOLBARBUTTONHEIGHT))
				{ LineColor = tBorderColor, LineWidth = 1, Padding = 4, Horizontal = false};
			aToolBarItem.View = aDivider;
			aToolBarItem.MaxSize = aDivider.Frame.Size;
			aToolBarItem.MinSize = aDivider.Frame.Size;

			return aToolBarItem;
		}

		#endregion

		/// <summary>
		/// Sets the docket bar to 50 points high and offsets the split view by that height only
		/// while the bar is visible. Example: content 700 high with the bar shown gives the split
		/// view y 50 and height 650; hidden gives y 0 and height 700.
		/// </summary>
		void _Layout ()
		{
			m_aOnlineHiddenDocketViewController.View.Frame = new CGRect(0, 0, m_aContentView.Frame.Width, 50);

			nfloat h = m_aOnlineHiddenDocketViewController.Visible ? m_aOnlineHiddenDocketViewController.View.Frame.Height : 0;

			m_aSplitView.Frame = new CGRect (0, h, m_aContentView.Frame.Width, m_aContentView.Frame.Height - h);
		}

		/// <summary>
		/// Saves the divider position as overview width plus half the divider thickness, truncated:
		/// a 300-point overview and a 9-point divider give 304.5, stored as 304, which AwakeFromNib
		/// reads back on the next launch.
		/// </summary>
		void SplitViewDelegate_PositionDidChange (object sender, EventArgs args)
		{
			App.Singleton.Settings.SetIntValue ("BankingMainWindowDividerLeftWidth", (int)(m_aOverviewContainer.Frame.Width + m_aSplitView.DividerThickness / 2));
		}

		/// <summary>
		/// Created on first use with this controller as host.
		/// </summary>
		internal Payments Payments {
			get {
				if(m_aPayments == null)
				{
					m_aPayments = new Payments(this);
				}
				return m_aPayments;
			}
		}

		/// <summary>
		/// Null until AwakeFromNib creates it.
		/// </summary>
		internal Navigator Navigator {
			get {
				return m_aNavigator; 
			}
		}

		internal Model Model {
			get { return m_aModel; }
		}

		public CommandRundruf CommandRundruf
		{
			get
			{
				if (m_aCommandRundruf == null)
				{
					m_aCommandRundruf = new CommandRundruf(this);
				}

				return m_aCommandRundruf;
			}
		}

		public CommandCheckAll CommandCheckAll
		{
			get
			{
				if (m_aCommandCheckAll == null)
				{
					m_aCommandCheckAll = new CommandCheckAll(this);
				}

				return m_aCommandCheckAll;
			}
		}

		private void OnSelectedAccountChange(Object obj, EventArgs args)
		{	// the overview selection has changed, navigate to the selected page
			m_aNavigator.NavigateTo(ViewID.Account);
		}


		/// <summary>
		/// Shows the account groups editor in a modal panel. RunModalForWindow blocks until
		/// WillClose calls StopModal, which happens when the panel closes; CommandEditAcctList does
		/// the same.
		/// </summary>
		public void ShowAcctsGroupsView()
		{
			var aOverviewAcctsView = new AcctsGroupsView(Model, new CGRect(0,0,600,600));
			var aPanel = new Panel();
			aPanel.Title = aOverviewAcctsView.Title;
			aPanel.MinSize = new CGSize(aOverviewAcctsView.Frame.Size.Width, 400);
			aPanel.StyleMask = aPanel.StyleMask | NSWindowStyle.Closable | NSWindowStyle.Resizable;
			aPanel.SetContentSize(aOverviewAcctsView.Frame.Size);
			aPanel.ContentView.AddSubview(aOverviewAcctsView);
			aPanel.WillClose += (sender, e) => {
				NSApplication.SharedApplication.StopModal();
			};
			NSApplication.SharedApplication.RunModalForWindow(aPanel);
			aPanel.Close();
		}

		#region Internal Actions
		
		public void NewAccount()
		{
			NewAcct.AddNewAcct();
		}

		public void NewEBICSContact()
		{
			NewAcct.AddNewEBICS();
		}
		
		public void ConnectSpoolerFolderWizard()
		{
			NewAcct.NewSpoolerWizard();
		}

		public void NewFinContact(bool fOnboarding = false)
		{
			NewAcct.AddFinContact (fOnboarding);
		}

		public void ImportEbicsWizard(EbicsSecurityMediumType nSecurityMediumType)
		{
			NewAcct.ImportEbicsWizard(nSecurityMediumType);
		}

		/// <summary>
		/// Traces are only shown while this window is the main window.
		/// </summary>
		public void ShowOnlineTraces() {
			if (!Window.IsMainWindow) {
				return;
			}
			OnlineTracesViewer.ShowModal (m_aModel, this);
		}

		/// <summary>
		/// Raises ReloadMainViewEvent; with no subscribers nothing happens.
		/// </summary>
		public void ReloadMainView() {
			if (this.ReloadMainViewEvent != null) {
				this.ReloadMainViewEvent (this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Dispatches a model notification by its Action. ActionContext is cast without checks, and
		/// its type depends on the action: file name, AcctPaymt array, ViewID or URL string.
		/// Unlisted actions fall through to Activate, while Dismiss does nothing.
		/// </summary>
		public void DoModelNotificationAction(ModelNotification aNotification) {

			switch (aNotification.Action) {
			case ModelNotificationAction.Exec:

				string sFileName = (string)aNotification.ActionContext;
				
				// An empty file name does nothing; otherwise the file is deleted and the
				// notification dismissed only if the user confirms, so a No leaves it pending.
				if(!string.IsNullOrEmpty(sFileName))
				{
					if (!MsgBox.ShowQuestion (Txt.Format ("BankingMainWindowController_QuestionDeleteFile", sFileName)))
					{
						break;
					}

					m_aModel.DeleteFile(sFileName);
					aNotification.Dismiss();
				}

				break;

			case ModelNotificationAction.PayLicenseStatusRefresh:
				new PurgeTask (m_aModel, this).Run ();
				break;

			case ModelNotificationAction.Banking:
				// Bundles the payments carried by the notification into outbox orders and sends
				// them online together.
				OutboxOrder[] vnewOrder = BulkOrders.BulkSubmitOrder(ModelSession.Singleton.Model, (AcctPaymt[])aNotification.ActionContext);
				Banking.SendOrders(this, vnewOrder);
				break;
				
			case ModelNotificationAction.InformAppUpdate:
				CommandShowUpdatePanel();
				break;

			case ModelNotificationAction.InformSupaUrl:
				this.Payments.ShowUrlRequest(SupaUrlRequest.TryGetAppSupaUrlRequest());
				break;

			case ModelNotificationAction.Navigate:
				ViewID nViewID = (ViewID)aNotification.ActionContext;

				// ViewID is tested as bit flags: if any of the Overview, Payments or Statements
				// bits is set, all accounts are selected before navigating.
				if( (nViewID & (ViewID.Overview | ViewID.Payments | ViewID.Statements)) != 0)
				{	// Select ALL accts in case a general view is selected
					ModelSession.Singleton.SelectAllAccts();
				}

				Navigator.NavigateTo(nViewID);
				
				break;

			case ModelNotificationAction.ShowOutbox:
				Navigator.NavigateTo(ViewID.Outbox);
				break;

			case ModelNotificationAction.OpenUrl:
				string sUrl = (string)aNotification.ActionContext;
				NSWorkspace.SharedWorkspace.OpenUrl(NSUrl.FromString(sUrl));
				
				break;
				
			case ModelNotificationAction.NewAccount:
				NewAccount();
				break;
				
			case ModelNotificationAction.NewEbicsContact:
				NewEBICSContact();
				break;
				
			case ModelNotificationAction.NewFinContact:
				NewFinContact();
				break;

			case ModelNotificationAction.Command:
				CommandCollection.ExecuteCommand(aNotification.CommandID, aNotification.ActionContext);
				break;

			case ModelNotificationAction.Dismiss:
				// nop
				break;

			default:
				aNotification.Activate();
				break;
			}
		}

		/// <summary>
		/// Starts a new offline payment. The current single account is the suggestion;
		/// ChooseDefaultPaymtAcct picks the account for a debit or credit, and the method returns
		/// false without opening anything when none results.
		/// </summary>
		internal bool OfflineNewPaymt(bool fDebit)
		{
			Acct aAcct = ModelSession.Singleton.SingleAcct;
			aAcct = m_aModel.Accts.ChooseDefaultPaymtAcct (fDebit ? PaymtType.Debit : PaymtType.Credit, aAcct);
			if (aAcct != null) {
				var aNew = new AcctPaymt(aAcct, fDebit ? PaymtSchemeType.DebitScheme : PaymtSchemeType.CreditScheme);
				if (aNew != null) {
					Payments.NewPaymt(aNew);
				}
				return true;
			}
			return false;
		}
		#endregion
		
		/// <summary>
		/// Marks the button of the given view On and every other view button Off by comparing
		/// command IDs with ViewName.GetViewName; view commands without a button are skipped.
		/// </summary>
		internal void SetViewSegmentControl(ViewID nViewID) {

			foreach (CommandInfo view in ((MenuView)GetCommandStrip("MenuView")).GetToolBarCommands()) {
				if (m_vToolbarButtons.ContainsKey(view.ID)) {
					var btn = m_vToolbarButtons [view.ID];
					var viewOn = view.ID == ViewName.GetViewName (nViewID);
					btn.State = viewOn ? NSCellStateValue.On : NSCellStateValue.Off;
				}

			}
		}
		

		/// <summary>
		/// Relayouts whenever the docket bar shows or hides, so the split view gives up or regains
		/// its height.
		/// </summary>
		private void OnlineHiddenDocketViewController_VisibleChanged(object sender, EventArgs e)
		{
			_Layout();
		}
		
		private void OnlineHiddenDocketViewController_ShowTraces(object sender, EventArgs e)
		{
			OnlineTracesViewer.ShowModal(ModelSession.Singleton.Model, this);
		}

		/// <summary>
		/// Reads the text from whichever search item variant WillInsertItem built and navigates to
		/// the results; an empty field is passed on as an empty filter.
		/// </summary>
		private void OnSearch(Object obj, EventArgs args)
		{
			var filter = "";
			if (MacVersion.IsBigSurOrHigher()) {
				filter = ((NSSearchToolbarItem)m_aSearchToolBarItem).SearchField.StringValue;
				this.Navigator.NavigateToSearch (filter);
				return;
			}

			filter = ((NSSearchField)m_aSearchToolBarItem.View).StringValue;
			this.Navigator.NavigateToSearch(filter);
		}

		private void _RefreshNavigationBar()
		{
			_SetUpNavigationBar();
		}

		/// <summary>
		/// Wraps a command in a toolbar button whose enabled state follows the command.
		/// EnabledChanged updates are posted to the main thread, so they run there whichever thread
		/// raises the event.
		/// </summary>
		private ToolBarCommandButton _CreateCommandButton(string sID, CommandMain aCommand, NSColor aEnabledHighlightColor = null)
		{
			var aToolBarCommandButton = new ToolBarCommandButton (sID, 
				aCommand.Name, aCommand.Description, aCommand.IconName, null, aEnabledHighlightColor);
			aToolBarCommandButton.MinSize = new CGSize(TOOLBARBUTTONWIDTH, TOOLBARBUTTONHEIGHT);
			aToolBarCommandButton.Enabled = aCommand.IsEnabled;
			aToolBarCommandButton.Activated += (object e, EventArgs o) => { aCommand.Execute(); };
			aCommand.EnabledChanged += delegate(object e, EventArgs o) {
				BeginInvokeOnMainThread(() => {
					aToolBarCommandButton.Enabled = aCommand.IsEnabled;
				});
			};
			return aToolBarCommandButton;
		}

		/// <summary>
		/// The command getters create their commands on demand, so only the existence of the
		/// toolbar items decides whether anything is updated.
		/// </summary>
		private void _RefreshToolbarButtons()
		{
			if (m_aCheckAllToolBarItem != null && CommandCheckAll != null)
			{
				m_aCheckAllToolBarItem.Enabled = CommandCheckAll.IsEnabled;
			}
			if (m_aSyncToolBarItem != null && CommandRundruf != null)
			{
				m_aSyncToolBarItem.Enabled = CommandRundruf.IsEnabled;
			}
		}


		#region INSToolFormHost

		/// <summary>
		/// Returns a command strip by type, building it once and caching it in the main menu strip.
		/// The first call creates the MainMenuCommandStrip container; an unknown type returns null
		/// and is not cached.
		/// </summary>
		public CommandStrip GetCommandStrip(string nType)
		{
			if(m_aMainMenuCommandStrip == null)
			{
				m_aMainMenuCommandStrip = new CommandStrip("MainMenuCommandStrip", this);
			}
			CommandStrip aCommandStrip = m_aMainMenuCommandStrip.Get(nType) as CommandStrip;
			if(aCommandStrip != null)
			{
				return aCommandStrip;
			}
			switch(nType)
			{
				case "MenuAcct":
				{
					aCommandStrip = new MenuAcct(CommandCollection, this);
					break;
				}
				case "MenuApp":
				{
					aCommandStrip = MenuApp.Build(CommandCollection, this);
					break;
				}


				case "MenuRemittTools":
				{
					aCommandStrip = new MenuRemittTools(CommandCollection, this);
					break;
				}


				case "MenuTools":
				{
					aCommandStrip = new MenuTools(m_vCommands, this);
					break;
				}
				case "MenuExtras":
				{
					aCommandStrip = new MenuExtras(m_vCommands, this);
					break;
				}
				case "MenuHelp":
				{
					aCommandStrip = MenuHelp.Build(CommandCollection, this);
					break;
				}
				case "MenuNewPayments":
				{
					aCommandStrip = new MenuNewPayments(CommandCollection, this);
					break;
				}
				case "MenuNewStandingOrders":
				{
					aCommandStrip = new MenuNewStandingOrders(CommandCollection, this);
					break;
				}
				case MenuAppMac.TYPE:
				{
					aCommandStrip = new MenuAppMac(CommandCollection, this);
					break;
				}

				case MenuView.TYPE:
				{
					aCommandStrip = new MenuView(CommandCollection, this);
					break;
				}
			}

			if(aCommandStrip != null)
			{
				m_aMainMenuCommandStrip.Add(aCommandStrip);
			}

			return aCommandStrip;
		}



		#region INSToolForms Commands

		public void CommandViewNavigate (ViewID nViewID)
		{
			m_aNavigator.NavigateTo (nViewID);
		}
		
		/// <summary>
		/// Sends only when SupportEmail produces an email.
		/// </summary>
		public void CommandSendSupportEMail (string sBodyText)
		{
			var aEmail = SupportEmail.CreateSupportEmail(sBodyText);
			if (aEmail != null) {
				Payments.SendEMail (aEmail);
			}
		}
		
		public void CommandShowYouTube (string sVideoID)
		{
		}
		
		public void CommandShowAbout()
		{
			FormController.ShowModal(FormMode.Done, new StartAboutPanel(), new CGRect(0,0,600,300), null, true);
		}

		public void CommandDebugAddStatementEntries()
		{
		}

		public void CommandDebugAddPayees()
		{
		}

		public void CommandAppExit()
		{
			NSApplication.SharedApplication.Terminate(this);
		}
		
		/// <summary>
		/// Logging out closes the window through PerformClose, which acts like a click on its close
		/// button.
		/// </summary>
		public void CommandAppLogout()
		{
			Window.PerformClose (this);
		}
		
		public void CommandEditAcctList()
		{
			var aOverviewAcctsView = new AcctsGroupsView(Model, new CGRect(0,0,600,600));
			var aPanel = new Panel();
			aPanel.Title =  aOverviewAcctsView.Title;
			aPanel.MinSize = new CGSize(aOverviewAcctsView.Frame.Size.Width, 400);
			aPanel.StyleMask = aPanel.StyleMask | NSWindowStyle.Closable | NSWindowStyle.Resizable;
			aPanel.SetContentSize(aOverviewAcctsView.Frame.Size);
			aPanel.ContentView.AddSubview(aOverviewAcctsView);
			aPanel.WillClose += (sender, e) => {
				NSApplication.SharedApplication.StopModal();
			};
			NSApplication.SharedApplication.RunModalForWindow(aPanel);
			aPanel.Close();
		}

		public void CommandNavigate (ViewID nViewID)
		{
			m_aNavigator.NavigateTo (nViewID);
		}

		public void CommandNavigateHome (ViewID nViewID = ViewID.Overview) {
			m_aNavigator.NavigateTo(nViewID); 
		}

		/// <summary>
		/// With a store present and no banking access, opens the in-app store; otherwise shows the
		/// license panel, whose callback regenerates the model's notifications.
		/// </summary>
		public void CommandShowLicenseWindow() {
			void __OnOn () {
				if (ModelSession.Singleton != null && ModelSession.Singleton.Model != null) {
					ModelSession.Singleton.Model.ProduceNotifications ();
				}
			}
			if (InAppStore.HasStore && !ModelLicense.Singleton.HasBankingAccess) {
				OpenInAppPurchaseStore ();
			} else {
				var aPanel = new StartLicensePanel (__OnOn);
				ShowForm (aPanel, new object (), FormMode.Done);
			}
		}

		/// <summary>
		/// Requests product data first when none has arrived yet, then opens the store; the store
		/// callback refreshes license notifications for the current model.
		/// </summary>
		protected void OpenInAppPurchaseStore () {

			if (!InAppStore.HasStore) {
				return;
			}

			var aStore = InAppStore.Singleton as InAppPurchaseStoreImpl;
			if (!aStore.HasRecievedProductData) {
				aStore.RequestProductData ();
			}
			InAppStore.OpenStore (this, (e, o) => {
				if (m_aModel != null) {
					ModelLicense.Singleton.ProduceNotifications (m_aModel);
				}
			});
		}
		
		/// <summary>
		/// Returns without showing the panel while an online banking job is running.
		/// </summary>
		public void CommandShowUpdatePanel()
		{
			if (Banking.InProgress (this)) {
				return;
			}
			var aPanel = new StartUpdatePanel(this);
			ShowForm(aPanel, App.Singleton, FormMode.Done);
		}

		public void UpdateNow(string sUrl) {
			((App.Singleton.Update as AppUpdateImpl)).Update (Window, sUrl);		
		}
		
		public void CommandNewWizard(NewWizard aWizard)
		{
			NewAcct.ShowNewWizard(aWizard);
		}
		#endregion


		
		public void ShowOrderForm (BankingPanel aForm, ISubmitOrder aOrder, OutboxOrderType nOrderType, OrderFormMode nInitialState)
		{
			OrderFormController.ShowOrderForm(aForm, aOrder, nOrderType, nInitialState, this);
		}

		public IOnlineDocket CreateDocket (String sCaption, bool fModal)
		{
			return OnlineDocketHelper.CreateDocket (sCaption, fModal, Window);
		}
		
		/// <summary>
		/// Rebuilds the toolbar once ShowSettings returns.
		/// </summary>
		public void CommandShowSettings ()
		{
			BankingPanelFactory.ShowSettings(this);
			_RefreshNavigationBar();
		}

		/// <summary>
		/// m_aPromptAlert is passed by reference so the helper can keep the single prompt alert it
		/// shows; HidePrompt works on the same field.
		/// </summary>
		public void ShowPrompt (string sCaption, string sDescription) {
			FormHostHelper.ShowPrompt (Window, ref m_aPromptAlert, sCaption, sDescription);
		}


		public void ShowPrompt (string sCaption, string sDescription, string sCancel, Action aOnCancel) {
			FormHostHelper.ShowPrompt (Window, ref m_aPromptAlert, sCaption, sDescription, sCancel, aOnCancel);
		}

		public void SaveFileAs(Object aObjectToSave, String sCaption, String sFileTypeName, string sDefaultFileName, 
			String sDefaultFileExtension, String sDefaultDestinationDirectory, 
			Action<Stream, object, string> fnSaveFileToStream, Action fnCancel)
		{
			FormHostHelper.SaveFileAs(aObjectToSave, sCaption, sFileTypeName, sDefaultFileName, sDefaultFileExtension, 
				sDefaultDestinationDirectory, fnSaveFileToStream, fnCancel);
		}

		public void HidePrompt () {
			FormHostHelper.HidePrompt (ref m_aPromptAlert);
		}

		public void ShowForm(FormPanel aFormPanel, Object aFormObject, FormMode nFormMode)
		{
			FormHostHelper.ShowForm(aFormPanel, aFormObject, nFormMode);
		}

		public void ShowForm(FormPanel aFormPanel, Object[] vFormObjects, int nStartIndex, FormMode nFormMode)
		{
			FormHostHelper.ShowForm(aFormPanel, vFormObjects, nStartIndex, nFormMode);
		}

		public void ShowWizard(FormWizard aWizard)
		{
			FormHostHelper.ShowWizard(aWizard);
		}

		public void ShowSettings(FormPanel[] vPanels, String sCaption, Object aSettingsObject, FormMode nFormMode)
		{
			FormHostHelper.ShowSettings(vPanels, sCaption, aSettingsObject, nFormMode);
		}

		public void InvokeUI(Action fnAction)
		{
			FormHostHelper.InvokeUI(fnAction);
		}

		public void SelectFile(String sFilePath, String sCaption, string sFileTypeName, string[] vsAllowedFileTypes, string[] vsExcludeFileTypes, Action<String> fnFileSelected, Action fnCancel)
		{
			FormHostHelper.SelectFile(sFilePath, sCaption, sFileTypeName, vsAllowedFileTypes, vsExcludeFileTypes, fnFileSelected, fnCancel);
		}
		
		public void PrintReport (ReportDocument aReport, ReportPageFormat aPageFormat) {
			FormHostHelper.PrintReport (Window, aReport, aPageFormat);
		}

		/// <summary>
		/// Dispatched to the main thread, so callers on any thread can use it; ShowInfo and
		/// ShowConfirm do the same.
		/// </summary>
		public void ShowAlert(String sTitle, String sMessage, Action fnOK = null) {
			Window.InvokeOnMainThread (() => {
				FormHostHelper.ShowAlert (Window, sTitle, sMessage, fnOK);
			});
		}

		public void ShowInfo(String sTitle, String sMessage, Action fnOK = null) {
			Window.InvokeOnMainThread (() => {
				FormHostHelper.ShowInfo (Window, sTitle, sMessage, fnOK);
			});
		}

		public void ShowPDF (string sFileName) {
			FormHostHelper.ShowPDF (sFileName, Window);
		}

		public void ShowConfirm(String sTitle, String sMessage, Action fnOK, Action fnCancel = null) {
			Window.InvokeOnMainThread (() => {
				FormHostHelper.ShowConfirm (Window, sTitle, sMessage, fnOK, fnCancel);
			});
		}

		/// <summary>
		/// Returns false for a null email, otherwise the result of launching the mail app.
		/// </summary>
		public bool SendEMail (AppEmail aEmail) {
			if (aEmail == null) {
				return false;
			}
			return App.Singleton.LaunchEMail (aEmail);
		}

		public bool ShareFile (string sUrl) {
			return FormHostHelper.ShareFile(sUrl);
		}

		public void StartGrabPayeePhoto () {
		}

		/// <summary>
		/// Scans a QR code and, if it parses as a SEPA QR code, fills a grabbed payee with BIC,
		/// name, IBAN, currency, amount, end-to-end ID and purpose before starting a payment;
		/// unparsable codes are dropped silently.
		/// </summary>
		public void StartGrabPayeeQR () {
			PhotoGrabber.Singleton.GrabQR ((string sQR) => {
				var aGrab = new PaymtGrab(PaymtGrabSource.QR);
				var code = SepaQrCode.TryParse(sQR);
				if (code == null) {
					return;
				}
				aGrab.BIC = code.BeneficiaryBIC.BIC;
				aGrab.Name = code.BeneficiaryName;
				aGrab.IBAN = code.BeneficiaryIBAN.IBAN;
				aGrab.CurrencyCode = code.Currency;
				aGrab.Amount = code.Amount;
				aGrab.EndToEndId = code.CreditorReferenceInformation;
				aGrab.PaymtPurpose = new SwiftTextLines (code.RemittanceInformation);
				new Payments (this).NewGrabbedPayee (aGrab);
			});
		}

		public void StartGrabPhoto () {
			if (PhotoGrabber.Singleton == null) {
				return;
			}
		}

		/// <summary>
		/// Returns when no photo grabber exists; otherwise hands the raw QR text to a new
		/// remittance.
		/// </summary>
		public void StartGrabQR () {
			if (PhotoGrabber.Singleton == null) {
				return;
			}
			PhotoGrabber.Singleton.GrabQR ((string sQR) => {
				new Payments (this).NewShinyRemittFromQRCode (sQR);	
			});
		}

		/// <summary>
		/// False without a photo grabber, otherwise whatever the grabber reports.
		/// </summary>
		public bool CanGrabQR { 
			get {
				if (PhotoGrabber.Singleton == null) {
					return false;
				}
				return PhotoGrabber.Singleton.CanGrabQR ();
			} 
		}

		public bool CanGrabPhoto { 
			get {
				return false;
			} 
		}

		#endregion
	}
}
