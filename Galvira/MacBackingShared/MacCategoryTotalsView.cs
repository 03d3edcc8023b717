/*
 * Shows category totals as a table under a toolbar, with an optional strip of per-period bar
 * charts that doubles as a date range picker. The constructor builds the header, table, toolbar
 * and chart strip, asks the model view to calculate, then refreshes. Refreshes flow from the model
 * into the controls: charts are rebuilt and the selector's range is set to match the model's
 * current selection. User drags in the selector flow the other way: chart indices become dates
 * passed to SelectRange. Two flags keep these directions from feeding back into each other, and
 * m_vBarCharts must stay index-aligned with the selector's items.
 */
using System;
using System.Drawing;
using CoreGraphics;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.Charting;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Forms.Elements;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	/// <summary>
	/// Owns the chart strip, the toolbar range commands and the hover badge; commands and selector
	/// event handlers are released in OnRemove.
	/// </summary>
	public sealed class ViewTotal : ViewBase
    {
		/// <summary>
		/// Layout sizes in points for the chart strip and its items.
		/// </summary>
		private const float PADDING = 16;
        private const float BUTTONWIDTH = 48;
		private const float MONTHITEMWDITH = 48;
        private const float MONTHITEMHEIGHT = 134;
        private const float RANGESELECTORHEIGHT = 158;
        private const float CHARTWIDTH = 48;
        private const float CHARTHEIGHT = 96;
		/// <summary>
		/// Height of the chart strip; RectForTable also takes it off the table's height when the
		/// chart is enabled, and the divider at y 213 with height 1 ends exactly at it.
		/// </summary>
		private const float MONTHBARCONTAINER = 214;
        
        
        /// <summary>
        /// True while _RefreshDateControl pushes content and a range into the selector, so
        /// RangeDateSelector_SelectionChanged ignores those programmatic changes instead of writing
        /// them back to the model.
        /// </summary>
        private bool m_fSettingMonthRange = false;
        private NSView m_aDateChartContainer = null;
        NSView m_aMonthYAxisContainer = null;
        private RangeDateSelector m_aRangeDateSelector = null;
        /// <summary>
        /// True while a user selection is being handled; any _RefreshDateControl reached in that
        /// window only applies chart visibility and returns before rebuilding charts or
        /// reselecting.
        /// </summary>
        private bool m_fDenyRefreshDateControl = false;
        private ImageTextField m_aSelectedTextField;
        
        private NSPopUpButton m_aTimeRangeTypeButton;
        /// <summary>
        /// Top item of the pull-down menu; because the popup pulls down and uses the menu's item,
        /// its attributed title is what the button shows.
        /// </summary>
        private NSMenuItem m_aDropDownTopMenuItem;
        
		private Command m_aNextCommand;
		private NSButton m_aButtonNext;
		private Command m_aPrevCommand;
		private NSButton m_aButtonPrev;
        private Command m_aChooseAcctsCommand;
        private NSButton m_aButtonSettings;
        
        /// <summary>
        /// Built once by _GetMenuDateRanges and shared by the toolbar popup and the range selector.
        /// </summary>
        private NSMenu m_aMenuDateRanges;
        
        private Command m_aReloadCommand = null;

        BankingCharts m_aCharts;
        Galvira.Mac.BadgeView m_aBadgeView = null;
        /// <summary>
        /// Filled by reference in _RefreshCharts and drawn by GetChartYAxis.
        /// </summary>
        Chart m_aYAxisChart = null;
        /// <summary>
        /// Element i here and in m_vCollectionViews describe the same period; selector and mouse
        /// indices are used to index this array.
        /// </summary>
        Galvira.BankingForms.BankingChartsBarChart[] m_vBarCharts = null;
        HostedChartView[] m_vCollectionViews = null;
        private NSButton m_aChartShowButton = null;
        
        /// <summary>
        /// Order matters: m_aCharts must exist before _CreateMonthBar calls _RefreshCharts, and the
        /// chart strip and its text field must exist before _RefreshView uses them.
        /// </summary>
        public ViewTotal(CategoryTotalsView aCategoryTotalsView, CGRect aFrame):
            base(aFrame, ViewID.Totals, aCategoryTotalsView)
        {
            AddHeaderView(ViewID.Totals);
			m_aCharts = new BankingCharts ();  

            //
            // Create scroll view and list table view to hold category totals
            //
            AddModelTableView(new ModelTotalsTableSource(aCategoryTotalsView));
            AddToolBar();

            //
            // Create bar chart and buttons for time range
            //
            m_aDateChartContainer = _CreateMonthBar(aFrame.Width);
            m_aDateChartContainer.SetFrameOrigin(new CGPoint(0, ShinyToolbar.DEFAULTHEIGHT));
            m_aDateChartContainer.AutoresizingMask = NSViewResizingMask.WidthSizable;
            this.AddSubview(m_aDateChartContainer);

            aCategoryTotalsView.Calculate ();


            _RefreshView ();

            // Created after the first refresh and kept hidden until the mouse moves over a chart
            // item.
            m_aBadgeView = new Galvira.Mac.BadgeView ();
            m_aBadgeView.Padding = new CGSize (4, 2);
            m_aBadgeView.BackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBranding.ColorWithAlphaComponent (0.6f);
            m_aBadgeView.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBrandingText;
            m_aBadgeView.Hidden = true;

            this.AddSubview(m_aBadgeView);
        }

		/// <summary>
		/// Returns a new view each call, so _SetYChartAxis can discard the old axis after every
		/// chart rebuild.
		/// </summary>
		public NSView GetChartYAxis()
		{
		    ChartBarYAxisRenderer aRenderer = new ChartBarYAxisRenderer (m_aYAxisChart);

			ChartView aChartView = new ChartView (new CGRect (0, 0, CHARTWIDTH, CHARTHEIGHT))
            {
                Renderer = aRenderer,
                VPADDING = 4
            };

			return aChartView;
		}

        /// <summary>
        /// Wraps one period's bar chart with its two labels; _RefreshCharts calls this once per
        /// chart, each 48 by 96.
        /// </summary>
        public HostedChartView CreateCollectionView(BankingChartsBarChart aItem, CGSize nSize)
        {
            ChartView aChartView  = new ChartView(new CGRect(0, 0, nSize.Width, nSize.Height));
            aChartView.Renderer = new ChartBarSegmentRenderer(aItem);
            aChartView.HasBadge = false;
            aChartView.VPADDING = 4;

            HostedChartView aHostedView = new HostedChartView();
            aHostedView.AdditionalView = aChartView;
            aHostedView.PrimaryTitle = aItem.LabelPrimary;
            aHostedView.SecondaryTitle = aItem.LabelSecondary;

            return aHostedView;
        }

        /// <summary>
        /// Left buttons are added in display order; the negative spacers pull the previous and next
        /// buttons against the range popup between them. Commands created here are disposed in
        /// OnRemove.
        /// </summary>
        protected override void OnAddToolBar(ShinyToolbar aToolBar)
        {
            AddPrintButton(aToolBar);

            //
            // Left Buttons
            m_aReloadCommand = new CommandCategoryTotalsCalculate(BankingFormHost);
            AddLeftCommandButton (m_aReloadCommand);

            m_aChooseAcctsCommand = BankingViews.CategoryTotalsView.GetChooseAcctsButton (BankingFormHost);
            m_aButtonSettings = AddLeftCommandButton(m_aChooseAcctsCommand);
            aToolBar.AddLeftSpacer(8);

            m_aPrevCommand = CategoryTotalsView.GetPrevRangeButton (BankingFormHost);
            m_aButtonPrev = AddLeftCommandButton(m_aPrevCommand);
            aToolBar.AddLeftSpacer(-8);

            // C# evaluates arguments left to right, so _GetMenuDateRanges builds the menu before
            // its Title is read.
            m_aTimeRangeTypeButton = aToolBar.AddLeftToolBarPopUpButton(_GetMenuDateRanges(), m_aMenuDateRanges.Title, null);
            m_aTimeRangeTypeButton.PullsDown = true;
            m_aTimeRangeTypeButton.Cell.UsesItemFromMenu = true;

            aToolBar.AddLeftSpacer(-8);

            m_aNextCommand = CategoryTotalsView.GetNextRangeButton(BankingFormHost);
            m_aButtonNext = AddLeftCommandButton(m_aNextCommand);

            m_aChartShowButton = aToolBar.AddRightToggleImageButton (
                Txt.Get ("ViewTotal_ChartToggleButtonToolTip"),
                FinModelImages.GetToolImage (FormIconsSourceCollection.Singleton, "ToolChart"),
                ViewSettings.TotalsChartEnabled,
                new EventHandler (ShowChartButton_Click)
            );

            AddContextButton (aToolBar);
        }

        private CategoryTotalsView CategoryTotalsView {
            get { return (CategoryTotalsView) ModelObjectView; }
        }

        /// <summary>
        /// With the chart enabled and toolbar height H, the table starts at y H + 214 and is 214
        /// points shorter; disabled, it starts at H.
        /// </summary>
        protected override CGRect RectForTable ()
        {
            nfloat nHeightReduce = 0;

            if (ViewSettings.TotalsChartEnabled) {
                nHeightReduce += MONTHBARCONTAINER;
            } 

            return new CGRect (ViewMargin.TableLeftRightMargins, ShinyToolbar.DEFAULTHEIGHT + nHeightReduce, Frame.Width - 2 * ViewMargin.TableLeftRightMargins, Frame.Height - ShinyToolbar.DEFAULTHEIGHT - nHeightReduce - TopSectionHeight);
        }
        
        /// <summary>
        /// Each command field is nulled after disposal so a repeated call skips it, and
        /// _RefreshLeftRightButtons then skips the prev and next commands.
        /// </summary>
        protected override void OnRemove()
        {
            base.OnRemove();
            
			if(m_aRangeDateSelector != null && m_aRangeDateSelector.CollectionView != null)
			{
                m_aRangeDateSelector.CollectionView.SelectionChanged -= RangeDateSelector_SelectionChanged;
                m_aRangeDateSelector.CollectionView.MouseMove -= RangeDateSelector_MouseMove;
                m_aRangeDateSelector.CollectionView.MouseExit -= RangeDateSelector_MouseExit;
			}

			if (m_aReloadCommand != null) {
                m_aReloadCommand.Dispose ();
                m_aReloadCommand = null;
			}

            if (m_aPrevCommand != null) {
                m_aPrevCommand.Dispose ();
                m_aPrevCommand = null;
            }

            if (m_aNextCommand != null) {
                m_aNextCommand.Dispose ();
                m_aNextCommand = null;
            }

            if (m_aChooseAcctsCommand != null) {
                m_aChooseAcctsCommand.Dispose ();
                m_aChooseAcctsCommand = null;
            }
        }
        
        
        protected override void OnRefresh()
        {
            base.OnRefresh ();

            // Restores the model's selected item in the table before the chart, labels, status and
            // buttons are refreshed from the model.
            _SelectTableItem(CategoryTotalsView.SelectedItem);
            _RefreshDateControl();
            _SetTimeRangeLabel();
            _RefreshStatus();
            _RefreshLeftRightButtons();

            ToolBar.SetToggleButtonState (m_aChartShowButton, ViewSettings.TotalsChartEnabled, false);
        }
       
        protected override void OnSelectionChange()
        {
            base.OnSelectionChange();
            
            // A selected row that is not a CategoryTotalsItem stores null as the model's
            // selection.
            CategoryTotalsItem aSelectedItem = TableView.GetFirstSelectedObject() as CategoryTotalsItem;
            CategoryTotalsView.SelectedItem = aSelectedItem;
            _SetSelectionLabel();

            _SetTimeRangeLabel();
            _RefreshDateControl();
            _RefreshLeftRightButtons();

        }
        
        /// <summary>
        /// Does nothing until _CreateMonthBar has made the container; otherwise replaces whatever
        /// axis it holds with one built from the current m_aYAxisChart.
        /// </summary>
        private void _SetYChartAxis() {
		    if (m_aMonthYAxisContainer != null) {
				foreach (NSView subview in m_aMonthYAxisContainer.Subviews ?? new NSView[0]) {
				    subview.RemoveFromSuperview ();
		        }
		        NSView m_aChartView = GetChartYAxis ();
			    m_aMonthYAxisContainer.AddSubview (m_aChartView);
            }
        }

        /// <summary>
        /// Returns early with no session or no model, leaving the controls as built.
        /// </summary>
        private void _RefreshView()
        {
            if (ModelSession.Singleton == null)
                return;

            if (ModelSession.Singleton.Model == null)
                return;

            ScrollModelTableView.ModelTableView.ReloadCache();

            _SelectTableItem(CategoryTotalsView.SelectedItem);
            _RefreshDateControl();
            _SetSelectionLabel();

            ToolBar.SetToggleButtonState (m_aChartShowButton, ViewSettings.TotalsChartEnabled, false);
        }
        
        /// <summary>
        /// Matches by CategoryTotalsHelper.FindFirstSimilar rather than by reference, since the
        /// table's items may have been reloaded; with no match (-1) or a null item the table
        /// selection is left unchanged.
        /// </summary>
        private void _SelectTableItem(CategoryTotalsItem aSelectedItem)
        {
            if (aSelectedItem != null)
            {
                int nIndex = CategoryTotalsHelper.FindFirstSimilar(ScrollModelTableView.ModelTableView.GetItems(), aSelectedItem);
            
                if (nIndex > -1)
                {
                    ScrollModelTableView.ModelTableView.SelectRow(nIndex, false);
                }
            }
        }
        
        
        private void _SetTimeRangeLabel()
        {
        	// Sets the button title and the top menu item's attributed title together, the latter
        	// clipping long text instead of wrapping it.
        	Action<string> _SetTitle = sTitle =>
        	{
                m_aTimeRangeTypeButton.Title = sTitle ?? string.Empty;
                m_aTimeRangeTypeButton.SetTitle (sTitle ?? string.Empty);

                NSMutableParagraphStyle aMutableStyle = new NSMutableParagraphStyle();
                aMutableStyle.SetParagraphStyle(NSParagraphStyle.Default);
                aMutableStyle.LineBreakMode = NSLineBreakMode.Clipping;

                NSAttributedString aAttributedString=  new NSAttributedString(sTitle ?? string.Empty, NSDictionary.FromObjectsAndKeys(new NSObject[]{aMutableStyle},
            	new NSObject[]{NSStringAttributeKey.ParagraphStyle}));
            	
                m_aDropDownTopMenuItem.AttributedTitle = aAttributedString;
        	};
        	
			CategoryTotalsSelection aSetting = CategoryTotalsView.CurrentSelection;
			
		
			// With no current selection the titles are cleared and the button keeps its size and
			// alignment.
			if (null == aSetting) {
				_SetTitle (string.Empty);
				return;
			}
			
			m_aTimeRangeTypeButton.Alignment = NSTextAlignment.Center;
			_SetTitle (aSetting.Title);

			// Keeps a minimum width: a title that fits in 150 points is widened to 200, one
			// needing 260 keeps 260.
			m_aTimeRangeTypeButton.SizeToFit();
            if(m_aTimeRangeTypeButton.Frame.Size.Width < 200)
				m_aTimeRangeTypeButton.SetFrameSize(new CGSize(200, m_aTimeRangeTypeButton.Frame.Height));
        }
        
        /// <summary>
        /// Chart visibility is always applied first; the rest runs only when the chart is enabled
        /// and no user selection is being handled.
        /// </summary>
        private void _RefreshDateControl()
        {
            _ShowChart(ViewSettings.TotalsChartEnabled);

            if (m_fDenyRefreshDateControl || !ViewSettings.TotalsChartEnabled)
                return;

            _RefreshLeftRightButtons();
            _RefreshCharts();
            _SetYChartAxis();
        

            _SetTimeRangeLabel();

            m_fSettingMonthRange = true;

            // The guard flag is set before SetContent and SelectRange so the selection events they
            // may raise are not sent back to the model.
            m_aRangeDateSelector.SetContent(m_vCollectionViews);

            CategoryTotalsSelection aSelection = CategoryTotalsView.CurrentSelection;

            if (aSelection == null) {
                m_fSettingMonthRange = false;
                return;
            }

            DateTime nStartDate = aSelection.StartDate;
            DateTime nEndDate = aSelection.EndDate;
            
            // A chart counts only if its whole period lies inside the selection; with monthly
            // charts Jan to Jun and a selection of Mar 1 to Apr 30, indices 2 and 3 match and
            // SelectRange(2, 3) is called.
            bool IsInCurrentSelection(BankingChartsBarChart aChart)
            {
				return nStartDate.CompareTo(aChart.StartDate) <= 0 && nEndDate.CompareTo(aChart.EndDate) >= 0;
            }
            
            // Only the first and last matching index are kept; with no match, SelectRange receives
            // -1 for both.
            int nSelectedStart = -1;
            int nSelectedEnd = -1;
            
			for(int n=0;n<m_vBarCharts.Length;n++)
			{
				if(IsInCurrentSelection(m_vBarCharts[n]))
				{
					if(nSelectedStart == -1)
						nSelectedStart = n;
					
					nSelectedEnd = n;
				}
			}
            
            m_aRangeDateSelector.SelectRange(nSelectedStart, nSelectedEnd);
            m_aRangeDateSelector.ScrollToSelection();

            // Every path that sets the flag clears it again before returning.
            m_fSettingMonthRange = false;
        }

        /// <summary>
        /// When hidden the container is also removed from the view hierarchy, and when shown it is
        /// added back on top if detached.
        /// </summary>
        void _ShowChart(bool fChart) {

            m_aDateChartContainer.Hidden = !fChart;

            if (m_aDateChartContainer.Hidden == false) {
                if(m_aDateChartContainer.Superview == null)
                    AddSubview (m_aDateChartContainer);
            } else {
                if(m_aDateChartContainer.Superview != null)
                    m_aDateChartContainer.RemoveFromSuperview ();
            }

        }

        /// <summary>
        /// Each command recomputes its enabled state from the current totals view, for example at
        /// the ends of the available range.
        /// </summary>
        void _RefreshLeftRightButtons() {
            if (m_aPrevCommand != null)
                m_aPrevCommand.RefreshEnabledState (CategoryTotalsView);

            if (m_aNextCommand != null)
                m_aNextCommand.RefreshEnabledState (CategoryTotalsView);
        }
        
        /// <summary>
        /// Builds the 214-high strip: the header text field near its top-left, the y-axis at (24,
        /// 62), and the range selector to the right of the axis. For nWidth 800 the axis spans x 24
        /// to 72 and the selector is 800 - 48 - 48 = 704 wide.
        /// </summary>
        NSView _CreateMonthBar(nfloat nWidth)
        {
		        NSView aView = new NSView(new CGRect(0, 0, nWidth, MONTHBARCONTAINER));

		        NSFont aFont = NSFont.SystemFontOfSize(14, NSFontWeight.Light);
                    m_aSelectedTextField = new ImageTextField();
                    m_aSelectedTextField.Padding = -2;
	            m_aSelectedTextField.TextField.Font = aFont;
	            m_aSelectedTextField.SetText(string.Empty);
	            m_aSelectedTextField.TextField.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
	            m_aSelectedTextField.TextField.Editable = false;
				m_aSelectedTextField.SetImage(FinModelImages.GetCategory(FormIconsSourceCollection.Singleton, "default", AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary));
				m_aSelectedTextField.SetFrameSize(new CGSize(nWidth / 2, 24f));
				// After the resize the field is 24 high, so its y is 214 - 16 - 0 - 24 = 174.
				m_aSelectedTextField.SetFrameOrigin(new CGPoint(PADDING + 32, aView.Frame.Height - PADDING - (24f - m_aSelectedTextField.Frame.Height) / 2 - m_aSelectedTextField.Frame.Height));
                aView.AddSubview(m_aSelectedTextField);

                //
                // Chart container holds month axis on left and date range picker on right which is aligned right to holding view
                //
                {
					m_aMonthYAxisContainer = new NSView ();
					m_aMonthYAxisContainer.Frame = new CGRect (PADDING + 8, 62, CHARTWIDTH, CHARTHEIGHT);
                    aView.AddSubview(m_aMonthYAxisContainer);
                    
					nfloat nWidthContainer = nWidth - m_aMonthYAxisContainer.Frame.Width - 48;

                    //
                    // Date range picker, aligned left, goes right until container view edge
                    //
                    
                    _RefreshCharts ();
                    _SetYChartAxis ();

					m_aRangeDateSelector = new RangeDateSelector(new CGRect(m_aMonthYAxisContainer.Frame.Right, 0, nWidthContainer, RANGESELECTORHEIGHT), new CGSize(MONTHITEMWDITH, MONTHITEMHEIGHT), _GetMenuDateRanges());
                    m_aRangeDateSelector.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
                    
                    // These three handlers are removed in OnRemove.
                    m_aRangeDateSelector.CollectionView.SelectionChanged += RangeDateSelector_SelectionChanged;
                    m_aRangeDateSelector.CollectionView.MouseMove += RangeDateSelector_MouseMove;
                    m_aRangeDateSelector.CollectionView.MouseExit += RangeDateSelector_MouseExit;
                    aView.AddSubview(m_aRangeDateSelector);
                }
                

		        Divider aDivider = new Divider(new CGRect(0, 213, aView.Frame.Width, 1));
				aDivider.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
				aView.AddSubview(aDivider);

            return aView;
        }

        /// <summary>
        /// Built lazily; if GetTotalsRangeMenu returns null the field stays null and the next call
        /// tries again. The menu and its top item come from the same MacCommandStrip.
        /// </summary>
        NSMenu _GetMenuDateRanges()
        {
            if (m_aMenuDateRanges == null)
            {
                CommandStrip aMenuCommands = CategoryTotalsView.GetTotalsRangeMenu(BankingFormHost);

                if (aMenuCommands != null)
                {
                    MacCommandStrip aCommandStrip = new MacCommandStrip(aMenuCommands, true, GetMenuContext);
                    m_aMenuDateRanges = aCommandStrip.Menu;
                    m_aDropDownTopMenuItem = aCommandStrip.DropDownTopMenuItem;
                }
            }

            return m_aMenuDateRanges;
        }
        
        private void _RefreshStatus()
        {
            // Null label or value text becomes empty; the color is taken from the numeric status
            // value.
            string aStatusLabel = CategoryTotalsView.StatusLabel ?? string.Empty;
            string aStatusText = CategoryTotalsView.StatusValueDisplayString ?? string.Empty;
            NSColor aColor = BankingTheme.GetBalanceColor(CategoryTotalsView.StatusValue, false);

            SetPrimaryStatusText(aStatusLabel, aStatusText, aColor);
        }

		/// <summary>
		/// Replaces both arrays on every call, keeping them the same length and order.
		/// </summary>
		void _RefreshCharts()
        {
            m_vBarCharts = m_aCharts.CreateSegmentedCategoryTotalsCharts(ref m_aYAxisChart, CategoryTotalsView);

            m_vCollectionViews = new HostedChartView[m_vBarCharts.Length];
			
			for (int i = 0; i < m_vBarCharts.Length; i++) {
				m_vCollectionViews [i] = CreateCollectionView (m_vBarCharts [i], new CGSize (CHARTWIDTH, CHARTHEIGHT));
			}
			
			if(m_aDateChartContainer != null)
			{
				// With zero charts the container is hidden even when the chart setting is on.
				m_aDateChartContainer.Hidden = m_vBarCharts != null && m_vBarCharts.Length < 1;
			}
			
			_SetSelectionLabel();
        }
        
		/// <summary>
		/// Always shows the field and takes its icon and text from the model view's chart header.
		/// </summary>
		private void _SetSelectionLabel()
		{
			this.m_aSelectedTextField.Hidden = false;
			string sIconName = CategoryTotalsView.ChartHeaderIconName;
			string sText = CategoryTotalsView.ChartHeaderText;
			NSImage aImage = FormIconsSourceCollection.Singleton.GetImage(sIconName, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary);
            
			this.m_aSelectedTextField.SetText(sText);
			this.m_aSelectedTextField.SetImage(aImage);
		}

        /// <summary>
        /// A user drag from index 1 to 3 selects from the start date of chart 1 to the end date of
        /// chart 3.
        /// </summary>
        private void RangeDateSelector_SelectionChanged(object sender, EventArgs e)
        {
            m_fDenyRefreshDateControl = true;

            if (!m_fSettingMonthRange)
            {
                int nIndexStart = m_aRangeDateSelector.SelectedStart;
                int nIndexEnd = m_aRangeDateSelector.SelectedEnd;

                BankingChartsBarChart aChartStart = m_vBarCharts [nIndexStart];
                BankingChartsBarChart aChartEnd = m_vBarCharts [nIndexEnd];

                CategoryTotalsView.SelectRange (aChartStart.StartDate, aChartEnd.EndDate, null);
       
                _SetTimeRangeLabel();
            }

            _RefreshLeftRightButtons();

            m_fDenyRefreshDateControl = false;
        }

        /// <summary>
        /// Only stores the setting and syncs the button; the strip is shown or hidden the next time
        /// _RefreshDateControl runs.
        /// </summary>
        void ShowChartButton_Click(object sender, EventArgs e) {
            ViewSettings.TotalsChartEnabled = m_aChartShowButton.State == NSCellStateValue.On;
            ToolBar.SetToggleButtonState (m_aChartShowButton, ViewSettings.TotalsChartEnabled, false);


        }

        /// <summary>
        /// Hides the tooltip badge once the pointer leaves the selector's collection view.
        /// </summary>
        void RangeDateSelector_MouseExit (object sender, EventArgs e)
        {
            m_aBadgeView.Hidden = true;
        }

        /// <summary>
        /// Shows the hovered chart's tooltip; the point is converted from the collection view to
        /// the selector and then to this view before placing the badge within the chart container's
        /// frame.
        /// </summary>
        void RangeDateSelector_MouseMove (object sender, MouseMovedArgs e)
        {
            m_aBadgeView.Hidden = false;

            BankingChartsBarChart aChart = m_vBarCharts [e.Index];
            m_aBadgeView.StringValue = aChart.ToolTip;

            var nLocationInside = ConvertPointFromView (m_aRangeDateSelector.ConvertPointFromView (e.Point, m_aRangeDateSelector.CollectionView), m_aRangeDateSelector);

            m_aBadgeView.SetLocation (nLocationInside, m_aDateChartContainer.Frame);
        }

    }

}
