/*
 * Provides the shared base for the main content views: a translucent AppKit view that stacks, from
 * the bottom up, a command toolbar, an optional chart, a model-backed table with an empty-state
 * placeholder, an optional info banner, and a header or status-text row at the top. A subclass
 * passes a model object view to the constructor, then calls AddHeaderView, AddToolBar (whose
 * OnAddToolBar callback adds search, filter and command buttons), AddModelTableView and optionally
 * AddChart. Layout recomputes every frame from these pieces. The model view drives the rest: its
 * Changed event triggers OnRefresh, its filter state decides whether a right-side expander hosting
 * an inline filter form is open, and its commands become toolbar buttons and menus that follow
 * enabled, checked, icon and name changes. Remove, also run from Dispose, unhooks events, saves
 * the model view's session state and tears down the table, filter panel and expander.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using AppKit;
using Galvira.FinModel;
using Galvira.BankingViews;
using Galvira.AppBase;
using CoreGraphics;
using Foundation;
using Galvira.BankingForms;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.MacBackingShared {
	/// <summary>
	/// Subclasses must implement OnAddToolBar, which AddToolBar calls after it has added the model
	/// view's new-item button, so the subclass buttons come after that one.
	/// </summary>
	public abstract class ViewBase : NSVisualEffectView {
		/// <summary>
		/// Horizontal inset used for the header, both status texts, the info view and the chart
		/// inside its container.
		/// </summary>
		protected const float MARGIN = 24.0f;

		/// <summary>
		/// Height of the header, and of the top band in which the secondary status text is
		/// vertically centred.
		/// </summary>
		public const float HEIGHTHEADER = 64.0f;

		/// <summary>
		/// Without a header, the top section is STATUSPADDING + STATUSHEIGHT + STATUSPADDING = 16 +
		/// 24 + 16 = 56 points (see TopSectionHeight).
		/// </summary>
		protected const float STATUSHEIGHT = 24.0f;
		protected const float STATUSPADDING = 16.0f;

		/// <summary>
		/// Stays hidden until SetInfoView receives non-empty text; Layout and RectForTable only
		/// reserve space for it while it is visible.
		/// </summary>
		private ViewBaseInfoView			m_aInfoView;

		private NSTextView					m_aStatusText;
		private NSTextView					m_aSecondaryStatusText;

		/// <summary>
		/// Both stay null until AddChart runs; SetChart dereferences them without checks, while
		/// Layout and RectForTable test the container for null.
		/// </summary>
		private Galvira.Charting.ChartView	m_aChartView = null;
		private NSView						m_aChartContainer = null;

		private ShinyToolbar				m_aButtonToolBar;
		private MainViewHeader				m_aHeaderView;
		private ScrollableModelTableView	m_aScrollModelTableView;
		private ViewEmpty					m_aEmptyView;
		private ViewID						m_nViewID;
		private IModelObjectView			m_aModelObjectView = null;
		/// <summary>
		/// When true, Remove leaves the model view undisposed and only drops its reference and its
		/// Changed handler.
		/// </summary>
		private bool						m_fDenyDisposeModelObjectView = false;
		NSSearchField 						m_aSearchTextBox;

		protected abstract void OnAddToolBar(ShinyToolbar aToolBar);

		/// <summary>
		/// Created in the constructor. Its Hidden flag is the open/closed state of the filter
		/// panel: _ToggleFilterPanel, SizeForChart, StatusTextOffsetRight and RectForTable all read
		/// it.
		/// </summary>
		SideExpander                  m_aSideExpander;
		/// <summary>
		/// Every command turned into a toolbar button by the Create/Add command button methods is
		/// added here; Remove clears the list.
		/// </summary>
		List <Galvira.Forms.Command> m_vCommands = new List<Galvira.Forms.Command>();

		/// <summary>
		/// Non-null exactly while a filter form is shown. OpenFilterPanel uses its null-ness to
		/// choose between building the form and only swapping its context object.
		/// </summary>
		private Galvira.Forms.FormController			m_aInlineFormController;
		private Galvira.Forms.FormPanel				m_aFilterPanel;
		/// <summary>
		/// Only assigned by AddRightFilterButton when the model view's filter panel state is not
		/// None; its On/Off state mirrors whether the panel is open.
		/// </summary>
		private NSButton								m_aFilterToggleButton;

		public virtual void OnFilterPanelOpened() {}
		public virtual void OnFilterPanelClosed() {}

		/// <summary>
		/// Needs a model view. It fetches the current filter context object, creates the panel from
		/// the model view only the first time (later calls reuse the cached panel), and hands both
		/// to the overload below.
		/// </summary>
		public void OpenFilterPanel(bool? fCollapsed = null) {
			object aObject = m_aModelObjectView.FilterPanelObject;

			if (m_aFilterPanel == null) {
				// Create form panel.
				m_aFilterPanel = m_aModelObjectView.CreateFilterPanel();
			}

			// Open form panel.
			OpenFilterPanel(m_aFilterPanel, aObject, fCollapsed);
		}

		/// <summary>
		/// On the first call it builds an inline form controller inside the side expander; on later
		/// calls while a form is shown it only pushes the new context object into it. Either way
		/// OnFilterPanelOpened fires at the end.
		/// </summary>
		public void OpenFilterPanel(FormPanel aFilterPanel, object aFilterPanelContextObject, bool? fCollapsed = null) {
			// Open form panel.
			m_aFilterPanel = aFilterPanel;

			// Set expanded state.
			if (fCollapsed.HasValue) {
				// Stored on the model view, so the expand state chosen here is what the expander
				// shows a few lines below and what later opens restore.
				m_aModelObjectView.FilterCollapsed = fCollapsed.Value;
			}

			if (m_aInlineFormController == null) {
				// Paired with the unsubscription in CloseFilterPanel and Remove, so a title change
				// can update the expander caption while the form lives.
				m_aFilterPanel.FormTitleChanged += FilterPanel_FormTitleChanged;

				// The form is sized to the expander's expanded width and height and runs in
				// Immediate mode.
				m_aInlineFormController = FormController.ShowView(Galvira.Forms.FormMode.Immediate, (FormPanelImpl)m_aFilterPanel, new CGRect(CGPoint.Empty, new CGSize(SideExpander.ExpandedWidth, m_aSideExpander.ExpandedViewHeight)),
					aFilterPanelContextObject, false, null);

				// The form's toolbar buttons are created through the expander's AddButton, so they
				// are placed in the expander; ClearButtons removes them on close.
				Func<ShinyButton> aToolbarButtonFactory = m_aSideExpander.AddButton;
				m_aInlineFormController.ToolBarFactory = new FormToolbarDockComponentFactory(aToolbarButtonFactory);

				m_aSideExpander.ExpandedView = m_aInlineFormController;
				m_aSideExpander.Hidden = false;
				// Expanded is the inverse of the model view's collapsed flag;
				// SideExpander_ExpandChange writes the flag back when the user toggles it.
				m_aSideExpander.Expanded = ! m_aModelObjectView.FilterCollapsed;

				if (m_aFilterToggleButton != null) {
					m_aFilterToggleButton.State = NSCellStateValue.On;
				}

				_SetExpanderTitle();

				// Showing the expander narrows the table, chart and status texts (RectForTable,
				// SizeForChart, StatusTextOffsetRight), so a new layout pass is requested.
				NeedsLayout = true;
			}
			else {
				// Update context object.
				m_aInlineFormController.SetObject(aFilterPanelContextObject);
			}

			OnFilterPanelOpened();
		}
		/// <summary>
		/// Undoes OpenFilterPanel step by step: clears the model view's filter, unhooks and
		/// destroys the panel, disposes the form controller, empties and hides the expander, resets
		/// the toggle button, then calls OnFilterPanelClosed. Every step checks for null, so it is
		/// harmless when nothing is open.
		/// </summary>
		public void CloseFilterPanel() {
			// Reset filter.
			if (ModelObjectView != null) {
				// The filter is cleared first, so the table is no longer filtered once its
				// controls disappear.
				ModelObjectView.ClearFilter();
			}

			if (m_aFilterPanel != null) {
				m_aFilterPanel.FormTitleChanged -= FilterPanel_FormTitleChanged;
				// The cached panel is destroyed and nulled, so the next OpenFilterPanel() asks the
				// model view for a fresh one.
				m_aFilterPanel.FormDestroy();
				m_aFilterPanel = null;
			}

			if (m_aInlineFormController != null) {
				m_aInlineFormController.RemoveFromSuperview();
				m_aInlineFormController.Dispose();
				m_aInlineFormController = null;
			}

			if (m_aSideExpander != null) {
				m_aSideExpander.ClearButtons();
				m_aSideExpander.Hidden = true;
				m_aSideExpander.ExpandedView?.RemoveFromSuperview();
				m_aSideExpander.ExpandedView = null;
				// With the expander hidden, the table and chart widen again on the next layout.
				NeedsLayout = true;
			}

			if (m_aFilterToggleButton != null) {
				m_aFilterToggleButton.State = NSCellStateValue.Off;
			}

			OnFilterPanelClosed();
		}

		/// <summary>
		/// Copies the form title into the expander caption; does nothing when no panel exists.
		/// </summary>
		private void _SetExpanderTitle() {
			if (m_aFilterPanel != null) {
				m_aSideExpander.Text = m_aFilterPanel.FormTitle;
			}
		}

		/// <summary>
		/// Uses the expander's visibility as the open/closed state. Both paths go through the
		/// public methods, so the filter is cleared whenever the panel is closed this way.
		/// </summary>
		private void _ToggleFilterPanel() {
			if (m_aSideExpander.Hidden) {
				OpenFilterPanel();
			}
			else {
				CloseFilterPanel();
			}
		}

		/// <summary>
		/// Brings the panel in line with the model view: open only when its filter panel state is
		/// Visible; in every other case, including no model view, it is closed, which also clears
		/// the filter.
		/// </summary>
		private void _RefreshFilterPanel() {
			if ((ModelObjectView != null) && (ModelObjectView.FilterPanelState == ModelObjectFilterPanelState.Visible)) {
				OpenFilterPanel();
			}
			else {
				CloseFilterPanel();
			}
		}

		/// <summary>
		/// Clears the filter explicitly before CloseFilterPanel, which clears it again; it is
		/// reached from the expander's close button.
		/// </summary>
		private void _ClearFilter() {
			ModelObjectView.ClearFilter();
			CloseFilterPanel();
			NeedsLayout = true;
		}

		/// <summary>
		/// Persists the user's collapse choice on the model view and relayouts, because the
		/// expander's width changes with it.
		/// </summary>
		private void SideExpander_ExpandChange(object sender, EventArgs e) {
			NeedsLayout = true;
			if (ModelObjectView != null) {
				ModelObjectView.FilterCollapsed = ! m_aSideExpander.Expanded;
			}
		}

		private void SideExpanded_ClosedClicked(object sender, EventArgs e) {
			_ClearFilter();
		}

		private void FilterPanel_FormTitleChanged(object sender, EventArgs e) {
			_SetExpanderTitle();
		}

		private void FilterButton_Click(object sender, EventArgs e) {
			_ToggleFilterPanel();
		}

		/// <summary>
		/// The model view is attached before any subview exists, so AddModelView's session-state
		/// load runs first. Header, toolbar, table and chart are not created here; the subclass
		/// adds them after the base constructor returns.
		/// </summary>
		public ViewBase(CGRect aFrame, ViewID nViewID, IModelObjectView aModelView): base (aFrame) {
			m_nViewID = nViewID;

			if (aModelView != null) {
				AddModelView(aModelView);
			}

			// On macOS 10.14 and later the system content-background material is used; on 10.13
			// the material follows the app's light or dark theme. Older systems keep the default
			// material.
			if (MacVersion.IsHighSierraOrHigher()) {
				if (MacVersion.IsMojaveOrHigher()) {
					Material = NSVisualEffectMaterial.ContentBackground;
				}
				else {
					Material = AppTheme.Singleton.IsLightTheme ? NSVisualEffectMaterial.Light : NSVisualEffectMaterial.Dark;
				}
				// Inactive keeps the effect looking the same whether or not the window is key.
				State = NSVisualEffectState.Inactive;
			}

			// Position basic views.

			AutoresizesSubviews = true;
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			// Both status texts share this light text-field font, which Layout also uses to
			// measure the primary status text width.
			var fnt = AppThemeImplBase<NSColor>.Singleton.GetFont	(AppThemeFonts.TextField, NSFontWeight.Light);

			m_aStatusText = new NSTextView();
			m_aStatusText.BackgroundColor = NSColor.Clear;
			m_aStatusText.Font = fnt;
			m_aStatusText.TextColor = AppTheme.Singleton.ShinyColorTextSecondary;
			m_aStatusText.Selectable = false;
			m_aStatusText.Editable = false;
			m_aStatusText.Alignment = NSTextAlignment.Right;
			m_aStatusText.VerticallyResizable = false;
			if (MacVersion.IsVersion(12, 0, 0)) {
				// Workaround for macOS Monterey bug where first runtime status text is superimposed over the scrolling table.
				var containers = m_aStatusText.LayoutManager.TextContainers;
			}
			// Min-X and min-Y flexible margins keep the text pinned to the top-right corner while
			// the view resizes; Layout repositions it anyway.
			m_aStatusText.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MinYMargin;
			AddSubview(m_aStatusText);

			m_aSecondaryStatusText = new NSTextView();
			m_aSecondaryStatusText.Font = fnt;
			m_aSecondaryStatusText.Selectable = false;
			m_aSecondaryStatusText.Editable = false;
			m_aSecondaryStatusText.VerticallyResizable = false;
			m_aSecondaryStatusText.TextColor = AppTheme.Singleton.ShinyColorTextSecondary;
			m_aSecondaryStatusText.BackgroundColor = NSColor.Clear;
			m_aSecondaryStatusText.Alignment = NSTextAlignment.Right;
			// Same anchoring as the primary status text; Layout later moves this one to the left
			// margin.
			m_aSecondaryStatusText.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MinYMargin;
			if (MacVersion.IsVersion(12, 0, 0)) {
				// Workaround for macOS Monterey bug where first runtime status text is superimposed over the scrolling table.
				var containers = m_aSecondaryStatusText.LayoutManager.TextContainers;
			}
			AddSubview(m_aSecondaryStatusText);

			m_aInfoView = new ViewBaseInfoView();
			m_aInfoView.Hidden = true;
			AddSubview(m_aInfoView);

			// Create filter pane.
			m_aSideExpander = SideExpander.Create(aFrame.Height - ShinyToolbar.DEFAULTHEIGHT);
			AddSubview(m_aSideExpander);
			m_aSideExpander.SetFrameOrigin(new CGPoint(Frame.Width - m_aSideExpander.Frame.Width - ViewMargin.TableLeftRightMargins, ShinyToolbar.DEFAULTHEIGHT));
			// Grows with the view's height and keeps its distance from the right edge.
			m_aSideExpander.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin;
			m_aSideExpander.ExpandChange += SideExpander_ExpandChange;
			m_aSideExpander.ClosedClicked += SideExpanded_ClosedClicked;
			m_aSideExpander.CloseButton.ToolTip = Txt.Get("ViewBase_FilterCloseButton");
			m_aSideExpander.RightAligned = true;
		}

		/// <summary>
		/// The filter panel needs a parent view to open into, so its visibility is synced with the
		/// model view each time the view is inserted into a superview.
		/// </summary>
		public override void ViewDidMoveToSuperview() {
			base.ViewDidMoveToSuperview();

			// Open filter panel, if required.
			_RefreshFilterPanel();
		}

		/// <summary>
		/// Empty or null text hides the banner. Layout runs at once so the table shrinks or grows
		/// by the banner's fitting height.
		/// </summary>
		public void SetInfoView(string sText, string sButtonTitle = null, ModelNotificationSeverity nSeverty = ModelNotificationSeverity.Info) {
			m_aInfoView.Hidden = String.IsNullOrEmpty(sText);
			m_aInfoView.Title = sText;
			m_aInfoView.ButtonTitle = sButtonTitle;
			Layout();
		}

		/// <summary>
		/// Each block checks and nulls its field, so a second call (for example Dispose after an
		/// explicit Remove) skips what was already released; OnRemove, though, runs again.
		/// </summary>
		public void Remove() {
			// Release table view and data source.
			if (m_aScrollModelTableView != null) {
				// The handler is removed before Teardown and Dispose, so no selection callback
				// reaches this view during teardown.
				m_aScrollModelTableView.ModelTableView.SelectionChanged -= ModelTableView_SelectionDidChange;
				m_aScrollModelTableView.Teardown();
				m_aScrollModelTableView.RemoveFromSuperview();
				m_aScrollModelTableView.Dispose();
				m_aScrollModelTableView = null;
			}

			if (m_aSearchTextBox != null) {
				m_aSearchTextBox.Activated -= Search_TextChanged;
			}

			if (m_aModelObjectView != null) {
				// Save state of table.
				m_aModelObjectView.SaveSessionState();

				// Release model object.
				m_aModelObjectView.Changed -= ModelObjectView_Changed;

				if (! m_fDenyDisposeModelObjectView) {
					(m_aModelObjectView as IDisposable)?.Dispose();
				}

				m_aModelObjectView = null;
			}
			// Drops the references to commands wired to toolbar buttons; their event lambdas are
			// not unsubscribed here.
			m_vCommands.Clear();

			// Release filter view panel.
			if (m_aFilterPanel != null) {
				m_aFilterPanel.FormTitleChanged -= FilterPanel_FormTitleChanged;
				m_aFilterPanel.FormDestroy();
				m_aFilterPanel = null;
			}

			// Release inline side bar view.
			if (m_aInlineFormController != null) {
				m_aInlineFormController.RemoveFromSuperview();
				m_aInlineFormController.Dispose();
				m_aInlineFormController = null;
			}

			// Release form panel side bar view.
			if (m_aSideExpander != null) {
				m_aSideExpander.ClearButtons();
				m_aSideExpander.Hidden = true;
				m_aSideExpander.ExpandedView?.RemoveFromSuperview();
				m_aSideExpander.ExpandedView = null;
			}

			OnRemove();
		}

		/// <summary>
		/// Teardown runs before the base native view is disposed, while the subviews it touches
		/// still exist.
		/// </summary>
		protected override void Dispose(bool disposing) {
			Remove();
			base.Dispose(disposing);
		}

		protected virtual void OnRemove() {}

		public bool DenyDisposeModelObjectView {
			get { return m_fDenyDisposeModelObjectView; }
			set { m_fDenyDisposeModelObjectView = value; }
		}

		/// <summary>
		/// Loads session state and subscribes to Changed; a null argument leaves no model view
		/// attached, and most toolbar helpers then fail because they use it without checks.
		/// </summary>
		protected void AddModelView(IModelObjectView aModelView) {
			// Save model view.
			m_aModelObjectView = aModelView;
			if (m_aModelObjectView != null) {
				m_aModelObjectView.LoadSessionState();
				m_aModelObjectView.Changed += ModelObjectView_Changed;
			}
		}

		/// <summary>
		/// Resolves the icon, tinted in the secondary text colour, and the display name from the
		/// view ID, then delegates to the image-based overload.
		/// </summary>
		protected void AddHeaderView(ViewID nViewID, string sBadge = null) {
			// Get the icon.
			var aImage = FinModelImages.GetViewImage(FormIconsSourceCollection.Singleton, nViewID, AppTheme.Singleton.ShinyColorTextSecondary);

			// Add title.
			AddHeaderView(aImage, Galvira.FinModel.ViewName.GetViewDisplayName(nViewID), sBadge);
		}
		public Galvira.Charting.ChartView Chart { get { return m_aChartView; } }
		public ModelTableView TableView { get { return ScrollModelTableView == null ? null : ScrollModelTableView.ModelTableView; } }
		public NSView ChartContainer { get { return m_aChartContainer; } }
		/// <summary>
		/// The container is sized by SizeForChart and placed at the origin; Layout later lifts it
		/// above the toolbar. The divider lies along its top edge (y = height - 1, AppKit's origin
		/// being bottom-left). The chart is inset by MARGIN on both sides and 8 points shorter: for
		/// an 800 x 140 container it is 752 x 132.
		/// </summary>
		public void AddChart(Galvira.Charting.ChartRenderer aRenderer) {
			CGSize aSize = SizeForChart();
			m_aChartContainer = new NSView();
			m_aChartContainer.WantsLayer = true;
			m_aChartContainer.Layer.BackgroundColor = AppTheme.Singleton.ShinyColorBackground.CGColor;
			m_aChartContainer.Frame = new CGRect(0, 0, aSize.Width, aSize.Height);
			m_aChartContainer.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
			// The container is shown only when the subclass reports HasChart and a renderer is
			// supplied.
			m_aChartContainer.Hidden = ! HasChart || (aRenderer == null);
			AddSubview(m_aChartContainer);

			Divider aDivider = new Divider(new CGRect(0, aSize.Height - 1, aSize.Width, 1));
			aDivider.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
			m_aChartContainer.AddSubview(aDivider);

			m_aChartView = new Galvira.Charting.ChartView(new CGRect(MARGIN, 0, aSize.Width - (2 * MARGIN), aSize.Height - 8));
			m_aChartView.Renderer = aRenderer;
			m_aChartView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
			m_aChartView.VPADDING = 4;
			m_aChartView.AutoresizesSubviews = true;
			m_aChartContainer.AddSubview(m_aChartView);
		}
		/// <summary>
		/// Needs AddChart to have run first; a null renderer hides the container again.
		/// </summary>
		public void SetChart(Galvira.Charting.ChartRenderer aRenderer) {
			m_aChartContainer.Hidden = (aRenderer == null) || ! HasChart;
			m_aChartView.Renderer = aRenderer;
		}
		/// <summary>
		/// False in this base, so charts stay hidden unless a subclass overrides it; Layout,
		/// RectForTable and ModelObjectView_Changed all consult it.
		/// </summary>
		public virtual bool HasChart { get {  return false; } }

		protected void AddHeaderView(NSImage aImage, string sTitle, string sBadgeText) {
			// The header spans the width minus MARGIN on each side and is placed flush with the
			// top edge; Layout repositions it on each pass.
			m_aHeaderView = new MainViewHeader(aImage, sTitle, string.Empty, Frame.Width - MARGIN - MARGIN, HEIGHTHEADER);
			m_aHeaderView.SetFrameOrigin(new CGPoint(MARGIN, Frame.Height - m_aHeaderView.Frame.Height));
			m_aHeaderView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
			m_aHeaderView.SetBadgeText(sBadgeText);
			AddSubview(m_aHeaderView);
		}

		/// <summary>
		/// The toolbar keeps its default origin, so it sits at the bottom; Layout and RectForTable
		/// assume it occupies ShinyToolbar.DEFAULTHEIGHT there.
		/// </summary>
		protected void AddToolBar() {
			// Create empty tool bar at the top.
			m_aButtonToolBar = new ShinyToolbar();
			m_aButtonToolBar.PADDING = 12;
			m_aButtonToolBar.Width = Frame.Width;
			m_aButtonToolBar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			AddSubview(m_aButtonToolBar);

			if (m_aModelObjectView != null) {
				// Only a result that is a Command is added, after its enabled state is refreshed
				// against the model view; any other result adds no button.
				var info = m_aModelObjectView.GetNewButton(BankingFormHost);
				if (info != null) {
					var strip = info as Galvira.Forms.Command;
					if (strip != null) {
						strip.RefreshEnabledState(m_aModelObjectView);
						AddLeftButton(info);
					}
				}
			}

			OnAddToolBar(m_aButtonToolBar);
		}

		/// <summary>
		/// Needs the table view; call it after AddModelTableView.
		/// </summary>
		protected void AddPrintButton(ShinyToolbar aToolBar) {
			ToolbarButtonHelper.AddPrintButton(ScrollModelTableView.ModelTableView, ModelObjectView, aToolBar);
		}

		protected void AddSyncButton(ShinyToolbar aToolBar) {
			Galvira.Forms.Command aCommand = ModelObjectView.GetSendReceiveCommand(BankingFormHost);
			AddLeftButton(aCommand);
		}

		protected void AddCheckAll(ShinyToolbar aToolBar) {
			Galvira.Forms.Command aCommand = ModelObjectView.GetCheckAllCommand(BankingFormHost);
			AddLeftButton(aCommand);
		}

		/// <summary>
		/// With a filter panel available, adds a toggle button that starts On when the panel state
		/// is Visible and opens or closes the panel on click; otherwise the model view's plain
		/// filter command is added as an ordinary right button.
		/// </summary>
		protected void AddRightFilterButton(ShinyToolbar aToolBar) {
			if (m_aModelObjectView.FilterPanelState != ModelObjectFilterPanelState.None) {
				// Add button.
				m_aFilterToggleButton = aToolBar.AddRightToggleImageButton(Txt.Get("ViewBase_FilterButtonToolTip"),
					FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, "ToolFilter"),
					m_aModelObjectView.FilterPanelState == ModelObjectFilterPanelState.Visible, FilterButton_Click);
			}
			else {
				AddRightButton(ModelObjectView.GetFilterCommand(FormHost));
			}
		}

		protected void AddExpandAll(ShinyToolbar aToolBar) {
			Galvira.Forms.Command aCommand = ModelObjectView.GetExpandAllCommand(BankingFormHost);
			AddLeftButton(aCommand);
		}

		/// <summary>
		/// Pops up the table's context menu at the button's frame origin, given in this view's
		/// coordinates. Needs the table view to exist when clicked.
		/// </summary>
		protected void AddContextButton(ShinyToolbar aToolBar) {
			var aButton = aToolBar.AddRightImageToolBarButton (Txt.Get("View_ContextMenu"),
				FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, "ToolContextMenu"), null);
			aButton.Activated += (sender, e) => {
				var aSender = ((NSButton)sender);
				var aMenu = ScrollModelTableView.ModelTableView.MenuForEvent(null);
				aMenu.PopUpMenu(null, aSender.Frame.Location, this);
			};
		}

		protected void AddSearchBox(ShinyToolbar aToolBar) {
			// Add search box at the right side of the tool bar.
			m_aSearchTextBox = new NSSearchField(new CGRect(0, 0, 220, ShinyToolbar.DEFAULITEMHEIGHT));
			// Starts from the model view's saved quick-search text; null becomes an empty string.
			m_aSearchTextBox.StringValue = m_aModelObjectView.QuickSearchText ?? String.Empty;
			m_aSearchTextBox.BezelStyle = NSTextFieldBezelStyle.Square;
			m_aSearchTextBox.AutoresizingMask = NSViewResizingMask.MaxXMargin;
			m_aSearchTextBox.RecentsAutosaveName = "Search";
			m_aSearchTextBox.AccessibilityLabel = Txt.Get ("ViewBase_Search");
			m_aSearchTextBox.WantsLayer = true;
			m_aSearchTextBox.Cell.TextColor = AppTheme.Singleton.ShinyColorTextPrimary;
			m_aSearchTextBox.Layer.CornerRadius = 4;
			m_aSearchTextBox.Layer.BorderColor = AppTheme.Singleton.ShinyColorDivider.CGColor;
			m_aSearchTextBox.Layer.BorderWidth = 1.0f;
			m_aSearchTextBox.Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.Text);
			// With immediate sending, Activated fires as the user types, not only on Return, so
			// the search updates live.
			m_aSearchTextBox.SendsSearchStringImmediately = true;
			m_aSearchTextBox.SizeToFit();
			// SizeToFit supplies the height; the width is then forced back to 220.
			m_aSearchTextBox.SetFrameSize(new CGSize(220, m_aSearchTextBox.Frame.Height));
			m_aSearchTextBox.PreferredMaxLayoutWidth = 100;
			// On macOS 13 and later the width may flex between 140 and 300; earlier systems pin it
			// to 160.
			if (MacVersion.IsVersion(13, 0, 0)) {
				m_aSearchTextBox.AddConstraints(new NSLayoutConstraint[] {
					NSLayoutConstraint.Create(m_aSearchTextBox, NSLayoutAttribute.Width, NSLayoutRelation.GreaterThanOrEqual, 1.0f, 140),
					NSLayoutConstraint.Create(m_aSearchTextBox, NSLayoutAttribute.Width, NSLayoutRelation.LessThanOrEqual, 1.0f, 300),
				});
			}
			else {
				m_aSearchTextBox.AddConstraints (new NSLayoutConstraint[] {
					NSLayoutConstraint.Create (m_aSearchTextBox, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1.0f, 160.0f)
				});
			}

			aToolBar.AddLeftToolBarItem(m_aSearchTextBox);

			// Remove unsubscribes this handler.
			m_aSearchTextBox.Activated += Search_TextChanged;
		}

		/// <summary>
		/// The model view searches with the field's current text; subclasses override this to
		/// handle searches differently.
		/// </summary>
		protected virtual void OnSearch(string sSearchTerm) {
			// Send to model object view for processing.
			ModelObjectView.QuickSearch(m_aSearchTextBox.StringValue, false);
		}

		/// <summary>
		/// Passed as a delegate to every MacCommandStrip, so popup menus are evaluated against the
		/// current model view when they run.
		/// </summary>
		public virtual object GetMenuContext() {
			return m_aModelObjectView;
		}

		/// <summary>
		/// The table fills RectForTable. A same-sized empty-state view is added above it and shown
		/// only while the table has zero rows; OnRefresh keeps that in sync.
		/// </summary>
		internal void AddModelTableView(BaseModelTableSource aTableSource) {
			// Insert centred table view.
			CGRect aFrame = RectForTable();
			m_aScrollModelTableView = new ScrollableModelTableView(aFrame, aTableSource, ModelSession.Singleton.Model);
			m_aScrollModelTableView.ModelTableView.SelectionChanged += ModelTableView_SelectionDidChange;
			AddSubview(m_aScrollModelTableView);

			// Add empty view.
			m_aEmptyView = new ViewEmpty(new CGRect(aFrame.X, aFrame.Y, aFrame.Width, aFrame.Height));
			m_aEmptyView.EmptyText = aTableSource.TableView.EmptyText;
			m_aEmptyView.EmptyImage = Galvira.Mac.Image.TintImage(BankingImages.GetImage (BankingImages.Keys.LargeInfo), AppTheme.Singleton.ShinyColorBrandingAccent);
			m_aEmptyView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			// Row count read once at creation: 0 rows shows the placeholder, 1 or more hides it.
			int nTables = (int)m_aScrollModelTableView.ModelTableView.RowCount;
			m_aEmptyView.Hidden = (nTables >= 1);
			AddSubview(m_aEmptyView);
		}

		/// <summary>
		/// Runs on every model view Changed event. The cache is reloaded before the row count is
		/// read, so the placeholder reflects the fresh data.
		/// </summary>
		protected virtual void OnRefresh() {
			// Switch between table and empty label.
			if (m_aScrollModelTableView != null) {
				m_aScrollModelTableView.ModelTableView.ReloadCache ();
				int nTables = (int)m_aScrollModelTableView.ModelTableView.RowCount;
				m_aEmptyView.Hidden = (nTables >= 1);
			}
		}

		/// <summary>
		/// Virtual so subclasses can report another header height; the base returns the fixed
		/// 64-point constant.
		/// </summary>
		public virtual System.Runtime.InteropServices.NFloat HeaderSize {
			get { return ViewBase.HEIGHTHEADER; }
		}

		/// <summary>
		/// Works from the top down: sizes the two status texts, places the header or the status
		/// row, then the info banner, then chart, expander and table. Called directly by the status
		/// and info setters after they change text.
		/// </summary>
		public override void Layout () {
			base.Layout();

			nfloat nWidth = 0;
			if (! String.IsNullOrEmpty(m_aStatusText.Value))
			{
                // Width is the measured text plus padding on both sides: text measuring 100 points
                // gives 100 + 2 x 16 = 132. Empty text gives 0, which also leaves no room reserved
                // for the secondary text below.
                nWidth = Galvira.Forms.Elements.TextView.WidthOfText(m_aStatusText.Value, m_aStatusText.Font) + (2.0f * STATUSPADDING);
			}
            m_aStatusText.SetFrameSize(new CGSize(nWidth, 0));
			m_aStatusText.SizeToFit();
			m_aStatusText.MaxSize = new CGSize(new CGSize (nWidth, m_aStatusText.Frame.Height));
			// The height is pinned back to STATUSHEIGHT after SizeToFit, which needs the width set
			// first to wrap at.
			m_aStatusText.SetFrameSize (new CGSize (nWidth, STATUSHEIGHT));

			// Compute max width of secondary text.
			nfloat nMaxWidth = 0;
			// Secondary width = width - 2 x MARGIN - (primary width + MARGIN) -
			// StatusTextOffsetRight. With an 800-point view, a 132-point primary and the expander
			// hidden: 800 - 48 - 156 - 0 = 596.
			if (nWidth > 0) {
				nMaxWidth += nWidth + MARGIN;
			}
			m_aSecondaryStatusText.SetFrameSize(new CGSize(Frame.Width - (2 * MARGIN) - nMaxWidth - StatusTextOffsetRight, m_aSecondaryStatusText.Frame.Height));
			m_aSecondaryStatusText.SizeToFit();
			// The width is applied again after SizeToFit so the fitted height is kept but the
			// width stays at the computed value.
			m_aSecondaryStatusText.SetFrameSize(new CGSize(Frame.Width - (2 * MARGIN) - nMaxWidth - StatusTextOffsetRight, m_aSecondaryStatusText.Frame.Height));
			m_aSecondaryStatusText.MaxSize = new CGSize(new CGSize(Frame.Width - (2 * MARGIN) - nMaxWidth - StatusTextOffsetRight, m_aSecondaryStatusText.Frame.Height));

			// Position status text.
			m_aSecondaryStatusText.SetFrameOrigin (new CGPoint (MARGIN, (Frame.Height - HEIGHTHEADER) + ((HEIGHTHEADER - m_aSecondaryStatusText.Frame.Height)/2.0f)));

			// nTop walks downward from the top edge, losing the header height or 16 + 24 + 16 for
			// the status row; the info banner then goes directly below.
			nfloat nTop = Frame.Height;
			if (m_aHeaderView != null) {
				m_aHeaderView.SetFrameOrigin(new CGPoint(MARGIN, nTop - m_aHeaderView.Frame.Height));
				// The primary text is right-aligned, with StatusTextOffsetRight keeping it clear
				// of an open expander, and both texts are centred vertically in the header.
				m_aStatusText.SetFrameOrigin(new CGPoint(Frame.Width - MARGIN - m_aStatusText.Frame.Width - StatusTextOffsetRight, m_aHeaderView.Frame.Y + ((m_aHeaderView.Frame.Height - m_aStatusText.Frame.Height) / 2.0f)));
				m_aSecondaryStatusText.SetFrameOrigin(new CGPoint(MARGIN, m_aHeaderView.Frame.Y + ((m_aHeaderView.Frame.Height - m_aSecondaryStatusText.Frame.Height) / 2.0f)));
				nTop -= m_aHeaderView.Frame.Height;
			}
			else {
				// Padding.
				nTop -= STATUSPADDING;

				// Status text.
				m_aStatusText.SetFrameOrigin(new CGPoint(Frame.Width - MARGIN - m_aStatusText.Frame.Width - StatusTextOffsetRight, nTop - m_aStatusText.Frame.Height));
				m_aSecondaryStatusText.SetFrameOrigin(new CGPoint(MARGIN, nTop - m_aSecondaryStatusText.Frame.Height));
				nTop -= STATUSHEIGHT;

				// Padding.
				nTop -= STATUSPADDING;
			}

			// Position info view, if needed.
			if (m_aInfoView != null && ! m_aInfoView.Hidden) {
				// The banner takes its fitting height at the current width and spans the width
				// minus MARGIN on both sides.
				CGSize aFitSize = m_aInfoView.FittingSize;

				nTop -= aFitSize.Height;
				m_aInfoView.Frame = new CGRect(MARGIN, nTop, Frame.Width - 2 * MARGIN, aFitSize.Height);
			}

			if (m_aSideExpander != null) {
				// Adjust position of pane open button.
				m_aSideExpander.SetFrameOrigin(new CGPoint(Frame.Width - m_aSideExpander.Frame.Width - ViewMargin.TableLeftRightMargins, ShinyToolbar.DEFAULTHEIGHT));
			}

			if (HasChart && m_aChartContainer != null) {
				m_aChartContainer.SetFrameSize(SizeForChart());
				// The chart sits directly above the toolbar; this needs AddToolBar to have run
				// whenever a chart is shown.
				m_aChartContainer.SetFrameOrigin(new CGPoint(0, ToolBar.Frame.Height));
				nTop -= m_aChartContainer.Frame.Height + 0;
			}

			// Set the frame of the table view which is the primary content region.
			// Also adjust the background view.
			if (ScrollModelTableView != null) {
				CGRect aFrame = RectForTable();
				ScrollModelTableView.Frame = aFrame;

                nfloat nHeaderHeight = ScrollModelTableView.ModelTableView.HeaderView.Frame.Height;
                // The placeholder is shorter by the table's column-header height, so it covers
                // only the rows area and the column headers stay visible.
                m_aEmptyView.Frame = new CGRect(aFrame.X, aFrame.Y, aFrame.Width, aFrame.Height - nHeaderHeight);
			}
		}

		/// <summary>
		/// The chart is always 140 points tall; its width shrinks by the expander's width while the
		/// filter panel is shown.
		/// </summary>
		public virtual CGSize SizeForChart() {
			if ((m_aSideExpander != null) && ! m_aSideExpander.Hidden) {
				return new CGSize(Frame.Width - m_aSideExpander.Frame.Width, 140);
			}

			return new CGSize(Frame.Width, 140);
		}

		/// <summary>
		/// Must match what Layout removes from the top: the header height when a header exists,
		/// otherwise 16 + 24 + 16 = 56 points.
		/// </summary>
		public nfloat TopSectionHeight {
			get {
				nfloat nHeight = 0;
				if (m_aHeaderView != null) {
					// Header view.
					nHeight += m_aHeaderView.Frame.Height;
				}
				else {
					// Padding.
					nHeight += STATUSPADDING;

					// Status text.
					nHeight += STATUSHEIGHT;

					// Padding.
					nHeight += STATUSPADDING;
				}

				return nHeight;
			}
		}

		protected MainViewHeader HeaderView { get { return m_aHeaderView; } }
		protected ShinyToolbar ToolBar { get { return m_aButtonToolBar; } }
		internal ScrollableModelTableView ScrollModelTableView { get { return m_aScrollModelTableView; } }

		protected virtual void OnSelectionChange() {}

		protected NSText StatusText {
			get { return m_aStatusText; }
		}

		/// <summary>
		/// The whole string takes the value colour, then the label range is recoloured secondary:
		/// label "Total" and value "12" give "Total 12", with characters 0-4 secondary. A blank
		/// label shows only the value, null becoming empty, and the zero-length range recolours
		/// nothing.
		/// </summary>
		protected void SetPrimaryStatusText(string sLable, string sValue, NSColor aValueColor) {
			StatusText.TextColor = aValueColor;
			if (!String.IsNullOrWhiteSpace(sLable)) {
				StatusText.Value = sLable + " " + sValue;
				StatusText.SetTextColor(AppTheme.Singleton.ShinyColorTextSecondary, new NSRange(0, sLable.Length));
			}
			else {
				StatusText.Value = ((sValue ?? String.Empty));
				StatusText.SetTextColor(AppTheme.Singleton.ShinyColorTextSecondary, new NSRange(0, 0));
			}
			Layout();
		}
		/// <summary>
		/// Same scheme as the primary text, but the label colour is the caller's and a null value
		/// colour falls back to the secondary text colour. With a blank label and a null value the
		/// text is emptied.
		/// </summary>
		protected void SetSecondaryStatusText(string sLable, NSColor aLabelColor, string sValue = null, NSColor aValueColor = null) {
			SecondaryStatusText.TextColor = aValueColor ?? AppTheme.Singleton.ShinyColorTextSecondary;
			if (!String.IsNullOrWhiteSpace(sLable)) {
				SecondaryStatusText.Value = sLable + " " + sValue;
				SecondaryStatusText.SetTextColor(aLabelColor, new NSRange(0, sLable.Length));
			}
			else {
				SecondaryStatusText.Value = sValue ?? String.Empty;
				SecondaryStatusText.SetTextColor(aLabelColor, new NSRange(0, 0));
			}

			Layout();
		}

		/// <summary>
		/// Zero while the expander is hidden; otherwise the expander's width minus the table margin
		/// plus 8 points, the amount the status texts shift left to clear it.
		/// </summary>
		protected virtual nfloat StatusTextOffsetRight {
			get {
				if ((m_aSideExpander == null) || m_aSideExpander.Hidden) {
					return 0;
				}
				return (m_aSideExpander.Frame.Width - ViewMargin.TableLeftRightMargins) + 8;
			}
		}

		protected NSText SecondaryStatusText {
			get { return m_aSecondaryStatusText;}
		}

		public IModelObjectView ModelObjectView {
			get { return m_aModelObjectView; }
		}

#nullable enable
		/// <summary>
		/// These accessors all return the shared main window controller, seen through different
		/// interfaces.
		/// </summary>
		public IFormHost FormHost {
			get { return BankingMainWindowController.Shared; }
		}

		public IMainWindow MainWindow {
			get { return BankingMainWindowController.Shared; }
		}

		public IBankingFormHost BankingFormHost {
			get { return BankingMainWindowController.Shared; }
		}

		public Payments Payments {
			get { return BankingMainWindowController.Shared.Payments; }
		}

		public Galvira.Forms.CommandCollection CommandCollection {
			get { return BankingMainWindowController.Shared.CommandCollection; }
		}
#nullable restore

		public NSSearchField SearchTextBox {
			get { return m_aSearchTextBox; }
			set { m_aSearchTextBox = value; }
		}

		public ViewBaseInfoView InfoView {
			get { return m_aInfoView; }
		}

		/// <summary>
		/// Stacks the table between toolbar plus chart at the bottom and the top section plus info
		/// banner at the top. Height = view height - toolbar height - TopSectionHeight - chart
		/// height - banner height; with a 600-point view, a 64-point header, a 140-point chart and
		/// no banner that is 600 - DEFAULTHEIGHT - 64 - 140. An open expander narrows the width by
		/// its own width.
		/// </summary>
		protected virtual CGRect RectForTable() {
			nfloat nChartHeight = ChartContainer != null && HasChart ? ChartContainer.Frame.Height : 0.0f;
			nfloat nInfoViewHeight = ((m_aInfoView != null) && ! m_aInfoView.Hidden) ? m_aInfoView.Frame.Height : 0;

			if ((m_aSideExpander != null) && ! m_aSideExpander.Hidden) {
				return new CGRect(ViewMargin.TableLeftRightMargins, (1.0f * ShinyToolbar.DEFAULTHEIGHT) + nChartHeight, Frame.Width - 2 * ViewMargin.TableLeftRightMargins - m_aSideExpander.Frame.Width,
					Frame.Height - ShinyToolbar.DEFAULTHEIGHT - TopSectionHeight - nChartHeight - nInfoViewHeight);
			}

			return new CGRect(ViewMargin.TableLeftRightMargins, ShinyToolbar.DEFAULTHEIGHT + nChartHeight, Frame.Width - 2 * ViewMargin.TableLeftRightMargins,
				Frame.Height - ShinyToolbar.DEFAULTHEIGHT - TopSectionHeight - nChartHeight - nInfoViewHeight);
		}

		/// <summary>
		/// Builds a menu whose first item shows the strip's name in the accent colour with tail
		/// truncation. The remaining items come from the strip's entries.
		/// </summary>
		protected Galvira.Mac.Menu CreateMenu(Galvira.Forms.CommandStrip aCommandStrip) {
			var aMenu = new Galvira.Mac.Menu(aCommandStrip.Name);
			var aTitleMenuItem = new NSMenuItem(aCommandStrip.Name);
			aMenu.AddItem(aTitleMenuItem);

			var aParagrapgStyle = new NSMutableParagraphStyle();
			aParagrapgStyle.SetParagraphStyle(NSParagraphStyle.Default);
			aParagrapgStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;
			NSDictionary attr = NSDictionary.FromObjectsAndKeys(
				new NSObject[] { AppTheme.Singleton.ShinyColorBrandingAccent, aParagrapgStyle },
				new NSObject[] { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle });

			var aTitle = new NSAttributedString(aCommandStrip.Name ?? String.Empty, attr);
			aTitleMenuItem.AttributedTitle = aTitle;

			// Separator entries become separator items; every other entry becomes a titled item
			// with tooltip, optional icon and shortcut.
			foreach (Galvira.Forms.CommandInfo aCommandInfo in aCommandStrip) {
				if (aCommandInfo.Type == Galvira.Forms.CommandInfo.CommandType.Separator) {
					// Separator.
					aMenu.AddItem(NSMenuItem.SeparatorItem);
					continue;
				}

				// Standard menu item.
				var aMenuItem = new NSMenuItem();
				aMenuItem.Title = aCommandInfo.Name;
				aMenuItem.ToolTip = aCommandInfo.Description ?? String.Empty;
				if (!String.IsNullOrEmpty(aCommandInfo.IconName))
				{
					aMenuItem.Image = FinModelImages.GetToolImage(FormIconsSourceCollection.Singleton, aCommandInfo.IconName, AppTheme.Singleton.ShinyColorTextPrimary);
					// Always reduce size to menu standard.
					aMenuItem.Image = Galvira.Mac.Image.Resize(aMenuItem.Image, new CGSize(18, 18));
				}

				// A shortcut is applied only when it yields a non-empty key code; the modifier
				// mask comes from the same shortcut.
				var strKeyCode = aCommandInfo.ShortcutKeys.GetKeyCode();
				if (! String.IsNullOrEmpty(strKeyCode)) {
					aMenuItem.KeyEquivalent = strKeyCode;
					aMenuItem.KeyEquivalentModifierMask = aCommandInfo.ShortcutKeys.GetOptionCode();
				}

				// Only CommandMain entries get an enabled state and an action; other entries
				// appear in the menu but do nothing when chosen.
				var cmd = aCommandInfo as Galvira.Forms.CommandMain;
				if (cmd != null) {
					aMenuItem.Enabled = cmd.IsEnabled;
					aMenuItem.Activated += (e, o) => {
						cmd.Execute();
					};
				}
				aMenu.AddItem(aMenuItem);
			}

			return aMenu;
		}

        /// <summary>
        /// A command strip becomes a popup button on the left, with an 18-point template icon when
        /// the strip names one; a plain Command goes through AddLeftCommandButton. Anything else
        /// adds nothing and returns null.
        /// </summary>
        public NSButton AddLeftButton(Galvira.Forms.CommandInfo aCommandInfo) {
            NSButton aButton = null;

            // Wrap a command strip.
            var aStrip = aCommandInfo as Galvira.Forms.CommandStrip;
            if (aStrip != null) {
                // Create proper menu and add to popup button.
                var aCommandStrip = new Galvira.Forms.MacCommandStrip(aStrip, true, GetMenuContext);
                var aMenu = aCommandStrip.Menu;
                // Before the menu is shown, every entry's state is refreshed, so enabled and
                // checked marks reflect the current model view.
                aMenu.Revalidate += () => {
                    aCommandStrip.RefreshAll(true);
                };

                // Add an image if needed.
                NSImage aImage = null;
                if (aStrip.IconName != null) {
                    aImage = FormIconsSourceCollection.Singleton.GetTemplate18px(aStrip.IconName);
                }

                // Create popup button and add menu.
                aButton = m_aButtonToolBar.AddLeftToolBarPopUpButton(aMenu, aCommandInfo.Name, aImage);
                aButton.ToolTip = aCommandInfo.Description;
            }
            else {
                var aCommand = aCommandInfo as Galvira.Forms.Command;
                if (aCommand != null) {
                    aButton = AddLeftCommandButton(aCommand);
                }
            }

            return aButton;
        }

        /// <summary>
        /// Same as AddLeftButton but on the right side; strips get no icon or tooltip, and plain
        /// commands go through AddRightCommandButton.
        /// </summary>
        public NSButton AddRightButton(Galvira.Forms.CommandInfo aCommandInfo) {
            NSButton aButton = null;

            // Wrap a command strip.
            var aStrip = aCommandInfo as Galvira.Forms.CommandStrip;
            if (aStrip != null) {
                // Create proper menu and add to popup button.
                var aCommandStrip = new Galvira.Forms.MacCommandStrip(aStrip, true, GetMenuContext);
                var aMenu = aCommandStrip.Menu;
                aMenu.Revalidate += () => {
                    aCommandStrip.RefreshAll(true);
                };

                // Create popup button and add menu.
                aButton = m_aButtonToolBar.AddRightToolBarPopUpButton(aMenu, aCommandInfo.Name, null);
            }
            else {
                var aCommand = aCommandInfo as Galvira.Forms.Command;
                if (aCommand != null) {
                    aButton = AddRightCommandButton(aCommand);
                }
            }

            return aButton;
        }

		/// <summary>
		/// Strips become right-side popup buttons; plain commands are built by
		/// CreateRightCommandButton.
		/// </summary>
		public NSButton AddRightCommandButton(Galvira.Forms.CommandInfo aCommandInfo) {
			NSButton aButton = null;

			// Wrap a command strip.
			var aStrip = aCommandInfo as Galvira.Forms.CommandStrip;
			if (aStrip != null) {
				// Create proper menu and add to popup button.
				var aCommandStrip = new Galvira.Forms.MacCommandStrip(aStrip, true, GetMenuContext);
				var aMenu = aCommandStrip.Menu;
				aMenu.Revalidate += () => {
					aCommandStrip.RefreshAll(true);
				};

				// Create popup button and add menu.
				aButton = m_aButtonToolBar.AddRightToolBarPopUpButton(aMenu, aCommandInfo.Name, null);
			}
			else {
				var aCommand = aCommandInfo as Galvira.Forms.Command;
				if (aCommand != null) {
                    aButton = CreateRightCommandButton(aCommand);
				}
			}

			return aButton;
		}
		/// <summary>
		/// Chooses one of four buttons: image or text, depending on whether the command names an
		/// icon, and plain or toggle, depending on whether its checked state is None. The button
		/// then tracks the command's enabled, checked, icon and name changes.
		/// </summary>
		public NSButton CreateRightCommandButton(Galvira.Forms.Command aCommand) {
			string s = aCommand.Name;
			// The tooltip prefers the description, falls back to the name, then to an empty
			// string.
			string t = aCommand.Description ?? s ?? String.Empty;
			NSImage aImage = null;
			NSButton aButton = null;
			bool bNotToggle = (aCommand.CheckedState == CommandCheckedState.None);

			if (! String.IsNullOrEmpty(aCommand.IconName)) {
				aImage = FormIconsSourceCollection.Singleton.GetTemplate(aCommand.IconName);
                aImage.Template = true;
			}

			// Registered before the button exists; Remove clears the list.
			m_vCommands.Add(aCommand);
			if (aImage != null) {
				if (bNotToggle) {
					// The click handler reads aButton, which is assigned from this call's return
					// value before any click can happen, since the lambda captures the variable
					// rather than its value.
					aButton = m_aButtonToolBar.AddRightImageToolBarButton(t, aImage, (sender, args) => {
						// Execute the delegate.
						aCommand.Execute(m_aModelObjectView);

						// If Toggle is used (ActiveShinyButton), refresh images.
						if (aCommand.CheckedState != CommandCheckedState.None) {
							var w = _ConvertState(aCommand.CheckedState);
							aButton.State = w;
						}
					});
				}
				else {
					aButton = m_aButtonToolBar.AddRightToggleImageButton(t, aImage, false, (sender, args) => {
						// Execute the delegate.
						aCommand.Execute(m_aModelObjectView);

						// If Toggle is used (ActiveShinyButton), refresh images.
						if (aCommand.CheckedState != CommandCheckedState.None) {
							var w = _ConvertState(aCommand.CheckedState);
							aButton.State = w;
						}
					});
				}
			}
			else {
				if (bNotToggle) {
					aButton = m_aButtonToolBar.AddRightTextToolBarButton(s, (sender, args) => {
						// Execute the delegate.
						aCommand.Execute(m_aModelObjectView);

						// If Toggle is used (ActiveShinyButton), refresh images.
						if (aCommand.CheckedState != CommandCheckedState.None) {
							var w = _ConvertState(aCommand.CheckedState);
							aButton.State = w;
						}
					});
					aButton.ToolTip = t;
				}
				else {
					aButton = m_aButtonToolBar.AddRightToggleTextButton(t, false, (sender, args) => {
						// Execute the delegate.
						aCommand.Execute(m_aModelObjectView);

						// If Toggle is used (ActiveShinyButton), refresh images.
						if (aCommand.CheckedState != CommandCheckedState.None) {
							var w = _ConvertState(aCommand.CheckedState);
							aButton.State = w;
						}
					});
				}
			}
			// Initial state is taken from the command; afterwards the event handlers below keep it
			// in sync.
			aButton.Enabled = aCommand.IsEnabled;
			aButton.State = _ConvertState(aCommand.CheckedState);

			aCommand.EnabledChanged += (e, o) => {
				aButton.Enabled = aCommand.IsEnabled;
			};

			aCommand.CheckedChanged += (e, o) => {
				var w = _ConvertState(aCommand.CheckedState);
				aButton.State = w;
			};

			aCommand.IconChanged += (e, o) => {
				aButton.Image = FormIconsSourceCollection.Singleton.GetTemplate(aCommand.IconName);
			};

			aCommand.NameChanged += (e, o) => {
				// A name change updates only the tooltip, not a text button's title.
				aButton.ToolTip = aCommand.Name;
			};

			return aButton;
		}

		/// <summary>
		/// Maps Checked to On, Indeterminate to Mixed and every other value, including None, to
		/// Off.
		/// </summary>
		NSCellStateValue _ConvertState(Galvira.Forms.CommandCheckedState nState) {
			// Convert state.
			switch (nState) {
			case Galvira.Forms.CommandCheckedState.Checked:
				// Activated.
				return NSCellStateValue.On;
			case Galvira.Forms.CommandCheckedState.Indeterminate:
				// Not applicable (hide in menu).
				return NSCellStateValue.Mixed;
			default:
				// Deactivated.
				return NSCellStateValue.Off;
			}
		}

        /// <summary>
        /// Left-side counterpart of CreateRightCommandButton without toggle support: a command
        /// typed as a strip is routed to AddLeftButton, otherwise an image or text button runs the
        /// command against the model view.
        /// </summary>
        public NSButton AddLeftCommandButton(Galvira.Forms.Command aCommand) {
            if (aCommand.Type == CommandInfo.CommandType.Strip) {
                return AddLeftButton(aCommand);
			}
            string s = aCommand.Name;
            string t = aCommand.Description ?? s ?? String.Empty;
            NSImage aImage = null;
            NSButton aButton = null;

            if (! String.IsNullOrEmpty(aCommand.IconName)) {
                aImage = FormIconsSourceCollection.Singleton.GetTemplate(aCommand.IconName);
            }

            m_vCommands.Add(aCommand);
            if (aImage != null) {
                aButton = m_aButtonToolBar.AddLeftImageToolBarButton(t, aImage, (sender, args) => {
                    // Execute the delegate.
                    aCommand.Execute(m_aModelObjectView);
                });
            }
            else {
                aButton = m_aButtonToolBar.AddLeftTextToolBarButton(s, (sender, args) => {
                    // Execute the delegate.
                    aCommand.Execute(m_aModelObjectView);
                });
                aButton.ToolTip = t;
            }
            aButton.Enabled = aCommand.IsEnabled;

            aCommand.EnabledChanged += (e, o) => {
                aButton.Enabled = aCommand.IsEnabled;
            };

            aCommand.IconChanged += (e, o) => {
                // The icon is replaced through ShinyToolbar.SetImage, unlike the right-side
                // buttons, which assign Image directly.
                ShinyToolbar.SetImage(FormIconsSourceCollection.Singleton.GetTemplate(aCommand.IconName), aButton);
            };

            aCommand.NameChanged += (e, o) => {
                // A name change updates only the tooltip, as on the right side.
                aButton.ToolTip = aCommand.Name;
            };

            return aButton;
        }

		void ModelTableView_SelectionDidChange(object sender, EventArgs e) {
			OnSelectionChange();
		}

		void ModelObjectView_Changed(object sender, EventArgs e) {
			// Model view information has changed and needs to be redisplayed.  Model should be available and valid at this point.
			if (m_aChartContainer != null) {
				// HasChart is rechecked on each change, so a subclass whose answer depends on the
				// model can hide or show the chart.
				m_aChartContainer.Hidden = ! HasChart;
			}
			OnRefresh();
		}

		/// <summary>
		/// Reads the field's current text and hands it to OnSearch, which subclasses may override.
		/// </summary>
		void Search_TextChanged(object sender, EventArgs e) {
			string strSearchTerm = m_aSearchTextBox.StringValue;
			OnSearch(strSearchTerm);
		}
	}
}
