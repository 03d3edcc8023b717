/*
 * Hosts an account's section tabs and the single section view shown beneath them, on a
 * visual-effect background. The flags in ModelSession.Singleton.SupportedViews decide which
 * sections exist. _GetListViewsAvailable creates or disposes one backing model per section, and
 * _PopulateToolBar turns the resulting ordered list into toolbar items whose badges come from
 * those models. Each time a section is chosen, by tab click, Command plus a digit, or
 * Command-Shift with a bracket, ShowView builds a new display view around that section's model and
 * disposes the previous one. The last section picked by click is saved in app settings and
 * restored whenever the toolbar is rebuilt, and model Changed events keep the badges current.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using AppKit;
using CoreGraphics;

using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Globalization;
using Galvira.Mac;

using Galvira.BankingViews;
using Galvira.BankingForms;
using Foundation;
using ObjCRuntime;
using Galvira.AppBase;

namespace Galvira.MacBackingShared
{
  /// <summary>
  /// Owns the section models and the current display view, and releases them in Dispose.
  /// </summary>
  public class AccountTabViewContainer : NSVisualEffectView, IScrollSelect, IDisposable
  {
    /// <summary>
    /// Tab strip pinned to the top of m_aContentView; it is replaced wholesale by _RefreshToolBar
    /// rather than edited in place.
    /// </summary>
    private SelectionToolbar m_aTopToolBar;
    /// <summary>
    /// The one display view below the toolbar; ShowView disposes it and replaces it on every
    /// section switch.
    /// </summary>
    private NSView m_aCurrentView;
    /// <summary>
    /// Root subview that holds both the toolbar and the current view, so section frames are
    /// computed from its size.
    /// </summary>
    private NSView m_aContentView;

    // The views shown in the top section below tabs
    private AcctStmtView m_aAcctStmtView;
    private AcctFilesView m_aAcctFilesView;
    private AcctPaymtsView m_aAcctPaymtsView;
    private AcctStosView m_aAcctStosView;
    private AcctPortfView m_aAcctPortfView;
    private AcctPortfTxnsView m_aAcctPortfTxnsView;
    private AcctAssetsView m_aAcctAssetsView;
    private AcctPayChecksView m_aAcctPayCheckView;

    /// <summary>
    /// Ordered list of available sections, rebuilt on every populate; its order sets the tab order,
    /// the Command-digit mapping and the bracket cycling.
    /// </summary>
    private List<ViewID> m_vSections;

    /// <summary>
    /// Last section passed to ShowView, which can be one that is absent from m_vSections, so
    /// lookups by index must handle -1.
    /// </summary>
    private ViewID m_nCurrentSection;

    /// <summary>
    /// Constructor used when the runtime wraps an existing native object; it builds no subviews, so
    /// the toolbar, content view and section list stay null.
    /// </summary>
    public AccountTabViewContainer(NativeHandle ptr)
        : base(ptr)
    {
    }

    /// <summary>
    /// Builds the toolbar and the initial section before the appearance is set, because CreateViews
    /// already shows the restored section.
    /// </summary>
    public AccountTabViewContainer(CGRect aFrame)
            : base(aFrame)
    {
      AddSubview(this.CreateViews(aFrame));

      this.AutoresizesSubviews = true;
      this.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

      // Mojave and later use the system content material; High Sierra picks Light or Dark from the
      // app theme; older systems keep the default material.
      if (MacVersion.IsHighSierraOrHigher())
      {
        if (MacVersion.IsMojaveOrHigher())
        {
          this.Material = NSVisualEffectMaterial.ContentBackground;
        }
        else
        {
          this.Material = ((AppTheme)AppTheme.Singleton).IsLightTheme == true ? NSVisualEffectMaterial.Light : NSVisualEffectMaterial.Dark;
        }
        this.State = NSVisualEffectState.Inactive;
      }
    }

    /// <summary>
    /// Cmd plus a number-row key selects a section by position, and Cmd-Shift plus a bracket
    /// cycles; any other event goes to the base class. Each case returns true so the keystroke is
    /// not passed on further.
    /// </summary>
    public override bool PerformKeyEquivalent(NSEvent theEvent)
    {
      // HasFlag only checks that Command is present, so extra modifiers such as Shift still reach
      // this digit switch.
      if (theEvent.Type == NSEventType.KeyDown)
      {
        if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask))
        {
          switch (theEvent.KeyCode)
          {
            case 18: // '1'
              ShowView(1);
              return true;
            case 19: // '2'
              ShowView(2);
              return true;
            case 20: // '3'
              ShowView(3);
              return true;
            case 21: // '4'
              ShowView(4);
              return true;
            case 23: // '5'
              ShowView(5);
              return true;
            case 22: // '6'
              ShowView(6);
              return true;
            case 26: // '7'
              ShowView(7);
              return true;
            case 28: // '8'
              ShowView(8);
              return true;
            case 25: // '9'
              ShowView(9);
              return true;
          }
        }
      }

      // Checked after the digit block; because the bracket key codes differ from the digit codes,
      // the two blocks never both match one event.
      if (theEvent.Type == NSEventType.KeyDown)
      {
        if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask))
        {
          if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.ShiftKeyMask))
          {
            switch (theEvent.KeyCode)
            {
              case 30: // ']'
                ShowNextView();
                return true;
              case 33: // '['
                ShowPreviousView();
                return true;
            }
          }
        }
      }

      return base.PerformKeyEquivalent(theEvent);
    }

    /// <summary>
    /// Order matters: the content view and toolbar must exist before SetToolBarLastSavedSelection,
    /// because ShowView sizes the new view from both and adds it to m_aContentView.
    /// </summary>
    private NSView CreateViews(CGRect aFrame)
    {
      this.m_aContentView = new NSView(aFrame);
      this.m_aContentView.AutoresizesSubviews = true;
      this.m_aContentView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

      m_aTopToolBar = this.CreateTopToolBar(aFrame.Width);
      // AppKit's origin is bottom-left, so the toolbar's y is the frame height minus its own; e.g.
      // 600 high and a 40-high toolbar gives y = 560. MinYMargin then keeps it at the top when the
      // view is resized.
      this.m_aTopToolBar.SetFrameOrigin(new CGPoint(0, aFrame.Height - this.m_aTopToolBar.Frame.Height));
      this.m_aTopToolBar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;

      _PopulateToolBar(m_aTopToolBar);
      this.m_aContentView.AddSubview(m_aTopToolBar);

      // Shows the saved section, or the first available one, right away so the area below the tabs
      // is not empty.
      this.SetToolBarLastSavedSelection();

      return this.m_aContentView;
    }

    /// <summary>
    /// Hides the base Dispose; it detaches this container from every model's Changed event before
    /// disposing the model, so no event reaches a torn-down container.
    /// </summary>
    public new void Dispose()
    {
      if (m_aCurrentView != null)
      {
        m_aCurrentView.RemoveFromSuperview();
        m_aCurrentView.Dispose();
        m_aCurrentView = null;
      }

      if (m_aAcctStmtView != null)
      {
        m_aAcctStmtView.Changed -= this.ViewChanged;
        m_aAcctStmtView.Dispose();
      }
      if (m_aAcctFilesView != null)
      {
        m_aAcctFilesView.Changed -= this.ViewChanged;
        m_aAcctFilesView.Dispose();
      }
      if (m_aAcctPaymtsView != null)
      {
        m_aAcctPaymtsView.Changed -= this.ViewChanged;
        m_aAcctPaymtsView.Dispose();
      }
      if (m_aAcctPortfTxnsView != null)
      {
        m_aAcctPortfTxnsView.Changed -= this.ViewChanged;
        m_aAcctPortfTxnsView.Dispose();
      }
      if (m_aAcctStosView != null)
      {
        m_aAcctStosView.Changed -= this.ViewChanged;
        m_aAcctStosView.Dispose();
      }
      if (m_aAcctPortfView != null)
      {
        m_aAcctPortfView.Changed -= this.ViewChanged;
        m_aAcctPortfView.Dispose();
      }
      if(m_aAcctAssetsView != null)
      {
        m_aAcctAssetsView.Changed -= this.ViewChanged;
        m_aAcctAssetsView.Dispose();
      }
      if (m_aAcctPayCheckView != null)
      {
        m_aAcctPayCheckView.Changed -= this.ViewChanged;
        m_aAcctPayCheckView.Dispose();
      }
      base.Dispose();
    }
    /// <summary>
    /// Shared by CreateViews and _RefreshToolBar so both builds look alike; only the bottom border
    /// is drawn, acting as a divider under the tabs.
    /// </summary>
    private SelectionToolbar CreateTopToolBar(NFloat fWidth)
    {
      return new SelectionToolbar()
      {
        BackgroundColor = NSColor.Clear,
        Width = fWidth,
        Border = false,
        DrawBorders = View.BorderSides.Bottom,
        BorderColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider,
        SelectionColor = NSColor.Clear,
        UnSelectionColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBackgroundEmpty
      };
    }
    /// <summary>
    /// Rebuilds the tabs after the set of supported sections may have changed. The width and height
    /// come from this container's current Frame, not the size it was created with.
    /// </summary>
    private void _RefreshToolBar()
    {
      if(this.m_aTopToolBar != null)
      {
        this.m_aTopToolBar.RemoveFromSuperview();
      }

      {
        m_aTopToolBar = CreateTopToolBar(Frame.Width);
        this.m_aTopToolBar.SetFrameOrigin(new CGPoint(0, Frame.Height - this.m_aTopToolBar.Frame.Height));
        this.m_aTopToolBar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
        _PopulateToolBar(m_aTopToolBar);
        m_aContentView.AddSubview(m_aTopToolBar);

        // Reselecting after the rebuild also recreates the current display view, since ShowView
        // always builds a new one.
        this.SetToolBarLastSavedSelection();
      }
    }

    /// <summary>
    /// _GetListViewsAvailable must run first: it creates the models that _GetBadgeString reads and
    /// refreshes m_vSections for the other methods.
    /// </summary>
    private void _PopulateToolBar(SelectionToolbar aToolBar)
    {
      // Compute visible sections based on old model support
      m_vSections = _GetListViewsAvailable();

      for (int i = 0; i < m_vSections.Count; ++i)
      {
        // Only the first tab gets a left border; every other tab's left edge is drawn as the right
        // border of the tab before it.
        bool fFirst = i == 0;

        ViewID eAccountViewSection = m_vSections[i];

        NSImage imgUnselected = GetImageForView(eAccountViewSection, false);
        NSImage imgSelected = GetImageForView(eAccountViewSection, true);
        string strBadgeText = _GetBadgeString(eAccountViewSection);
        // eAccountViewSection is declared inside the loop, so each handler captures its own
        // section. Only clicks save the last-used section; keyboard switching does not.
        var aSelectionHandler = new EventHandler((object sender, EventArgs args) =>
        {
          LastUsedAccountViewSection = eAccountViewSection;
          ShowView(eAccountViewSection);
        });

        // The enum name is the item's key, and SetSelected and SetBadgeText look items up by that
        // same string.
        SelectionToolbar.HSelectionToolBarItem aTbItem = aToolBar.AddLeftToolBarItem(eAccountViewSection.ToString(), _GetLocalizedName(eAccountViewSection), imgUnselected, aSelectionHandler, imgSelected);
        aTbItem.Border = false;
        aTbItem.BorderColor = NSColor.Green;
        aTbItem.UnSelectionBorderSides = View.BorderSides.None | View.BorderSides.Top | View.BorderSides.Right | View.BorderSides.Bottom;
        aTbItem.SelectionBorderSides = View.BorderSides.None | View.BorderSides.Right | View.BorderSides.Bottom;
        aTbItem.SetBadgeText(strBadgeText);

        if (fFirst)
        {
          aTbItem.UnSelectionBorderSides |= View.BorderSides.Left;
          aTbItem.SelectionBorderSides |= View.BorderSides.Left;
        }

        // Items start in the unselected border style; the toolbar's selection handling is left to
        // switch styles.
        aTbItem.DrawBorders = aTbItem.UnSelectionBorderSides;

        aToolBar.NeedsToDraw(aToolBar.Bounds);
      }
    }

    /// <summary>
    /// Falls back to the first available section when the saved one is no longer supported; with no
    /// sections nothing is shown and the old view stays in place.
    /// </summary>
    private void SetToolBarLastSavedSelection()
    {
      if (m_vSections.Contains(LastUsedAccountViewSection))
      {
        this.ShowView(LastUsedAccountViewSection);
        this.m_aTopToolBar.SetSelected(LastUsedAccountViewSection.ToString());
      }
      else
      {
        if (m_vSections.Count > 0)
        {
          this.ShowView(m_vSections[0]);
          this.m_aTopToolBar.SetSelected(m_vSections[0].ToString());
        }
      }
    }

    private string _GetLocalizedName(ViewID eAccountViewSection)
    {
      return ViewName.GetViewDisplayName(eAccountViewSection);
    }

    /// <summary>
    /// Reads the badge from the section's model, which _GetListViewsAvailable has already created
    /// for every section listed.
    /// </summary>
    private string _GetBadgeString(ViewID eAccountViewSection)
    {
      switch (eAccountViewSection)
      {
        case ViewID.Statement:
          return this.m_aAcctStmtView.BadgeText;
        case ViewID.Files:
          return this.m_aAcctFilesView.BadgeText;
        case ViewID.Payments:
          return this.m_aAcctPaymtsView.BadgeText;
        case ViewID.StandingOrders:
          return this.m_aAcctStosView.BadgeText;
        case ViewID.Assets:
          return this.m_aAcctAssetsView.BadgeText;
        case ViewID.Portfolio:
          return this.m_aAcctPortfView.BadgeText;
        case ViewID.Checks:
          return this.m_aAcctPayCheckView.BadgeText;
      }
      // Sections without a case here, such as PortfolioTxns, get no badge.
      return null;
    }

    /// <summary>
    /// Persisted through app settings, so the choice outlives this container; the getter defaults
    /// to Statement when nothing is stored.
    /// </summary>
    private ViewID LastUsedAccountViewSection
    {
      get
      {
        return (ViewID)App.Singleton.Settings.GetIntValue("AccountViewSection", (int)ViewID.Statement);
      }
      set
      {
        // Stored as the enum's integer value in text form, which the getter reads back with
        // GetIntValue.
        App.Singleton.Settings.SetValue("AccountViewSection", ((int)value).ToString());
      }
    }

    private NSImage GetImageForView(ViewID eAccountViewSection, bool fHighlight)
    {
      return FormIconsSourceCollection.Singleton.GetViewImage(eAccountViewSection, AppTheme.Singleton.ShinyColorTextSecondary);
    }

    /// <summary>
    /// Syncs the section models with the supported flags. A model that is still supported is kept
    /// as it is; one that is no longer supported is unsubscribed, disposed and nulled. The order of
    /// the checks fixes the tab order: Statement, Payments, StandingOrders, Checks, Portfolio,
    /// PortfolioTxns, Assets, Files.
    /// </summary>
    private List<ViewID> _GetListViewsAvailable()
    {
      List<ViewID> vResult = new List<ViewID>();
      // ViewID is used as a bit set: each section is tested with a bitwise AND against this
      // combined value.
      ViewID eSupportedViews = ModelSession.Singleton.SupportedViews;

      if ((eSupportedViews & ViewID.Statement) != 0)
      {
        if (m_aAcctStmtView == null)
        {
          // New models are bound to the account selection current at creation; a model that
          // already exists is not rebuilt for a later selection here.
          m_aAcctStmtView = new AcctStmtView(ModelSession.Singleton.SelectedAcctChoice);
          m_aAcctStmtView.Changed += this.ViewChanged;
        }
        vResult.Add(ViewID.Statement);
      }
      else
      {
        if (m_aAcctStmtView != null)
        {
          m_aAcctStmtView.Changed -= this.ViewChanged;
          m_aAcctStmtView.Dispose();
          m_aAcctStmtView = null;
        }
      }

      if ((eSupportedViews & ViewID.Payments) != 0)
      {
        if (m_aAcctPaymtsView == null)
        {
          m_aAcctPaymtsView = new AcctPaymtsView(ModelSession.Singleton.SelectedAcctChoice);
          m_aAcctPaymtsView.Changed += this.ViewChanged;
        }
        vResult.Add(ViewID.Payments);
      }
      else
      {
        if (m_aAcctPaymtsView != null)
        {
          m_aAcctPaymtsView.Changed -= this.ViewChanged;
          m_aAcctPaymtsView.Dispose();
          m_aAcctPaymtsView = null;
        }
      }

      if ((eSupportedViews & ViewID.StandingOrders) != 0)
      {
        if (m_aAcctStosView == null)
        {
          m_aAcctStosView = new AcctStosView(ModelSession.Singleton.SelectedAcctChoice);
          m_aAcctStosView.Changed += this.ViewChanged;
        }
        vResult.Add(ViewID.StandingOrders);
      }
      else
      {
        if (m_aAcctStosView != null)
        {
          m_aAcctStosView.Changed -= this.ViewChanged;
          m_aAcctStosView.Dispose();
          m_aAcctStosView = null;
        }
      }

      if ((eSupportedViews & ViewID.Checks) != 0)
      {
        if (m_aAcctPayCheckView == null)
        {
          m_aAcctPayCheckView = new AcctPayChecksView(ModelSession.Singleton.SelectedAcctChoice);
          m_aAcctPayCheckView.Changed += this.ViewChanged;
        }
        vResult.Add(ViewID.Checks);
      }
      else
      {
        if (m_aAcctPayCheckView != null)
        {
          m_aAcctPayCheckView.Changed -= this.ViewChanged;
          m_aAcctPayCheckView.Dispose();
          m_aAcctPayCheckView = null;
        }
      }

      if ((eSupportedViews & ViewID.Portfolio) != 0)
      {
        if (m_aAcctPortfView == null)
        {
          m_aAcctPortfView = new AcctPortfView(ModelSession.Singleton.SelectedAcctChoice);
          m_aAcctPortfView.Changed += this.ViewChanged;
        }
        vResult.Add(ViewID.Portfolio);
      }
      else
      {
        if (m_aAcctPortfView != null)
        {
          m_aAcctPortfView.Changed -= this.ViewChanged;
          m_aAcctPortfView.Dispose();
          m_aAcctPortfView = null;
        }
      }

      if ((eSupportedViews & ViewID.PortfolioTxns) != 0)
      {
        if (m_aAcctPortfTxnsView == null)
        {
          m_aAcctPortfTxnsView = new AcctPortfTxnsView(ModelSession.Singleton.SelectedAcctChoice);
          m_aAcctPortfTxnsView.Changed += this.ViewChanged;
        }
        vResult.Add(ViewID.PortfolioTxns);
      }
      else
      {
        if (m_aAcctPortfTxnsView != null)
        {
          m_aAcctPortfTxnsView.Changed -= this.ViewChanged;
          m_aAcctPortfTxnsView.Dispose();
          m_aAcctPortfTxnsView = null;
        }
      }

      if ((eSupportedViews & ViewID.Assets) != 0)
      {
        if(m_aAcctAssetsView == null)
        {
          m_aAcctAssetsView = new AcctAssetsView(ModelSession.Singleton.SelectedAcctChoice);
          m_aAcctAssetsView.Changed += this.ViewChanged;
        }
        vResult.Add(ViewID.Assets);
      }
      else
      {
        if (m_aAcctAssetsView != null)
        {
          m_aAcctAssetsView.Changed -= this.ViewChanged;
          m_aAcctAssetsView.Dispose();
          m_aAcctAssetsView = null;
        }
      }

      if ((eSupportedViews & ViewID.Files) != 0)
      {
        if (m_aAcctFilesView == null)
        {
          m_aAcctFilesView = new AcctFilesView(ModelSession.Singleton.SelectedAcctChoice);
          m_aAcctFilesView.Changed += this.ViewChanged;
        }
        vResult.Add(ViewID.Files);
      }
      else
      {
        if (m_aAcctFilesView != null)
        {
          m_aAcctFilesView.Changed -= this.ViewChanged;
          m_aAcctFilesView.Dispose();
          m_aAcctFilesView = null;
        }
      }
      return vResult;
    }

    /// <summary>
    /// Steps one tab left and wraps around. With [Statement, Payments, Files]: current Payments (1)
    /// goes to Statement, current Statement (0) goes to Files.
    /// </summary>
    private void ShowPreviousView()
    {
      if (m_vSections.Count == 0)
      {
        return;
      }
      ViewID eOrderFirst = ViewID.Statement;
      int iCurrentIndex = m_vSections.FindIndex((ViewID nView) => { return nView == m_nCurrentSection; });
      // Also covers -1, when the current section is not in the list, which then jumps to the last
      // tab.
      if (iCurrentIndex <= 0)
      {
        eOrderFirst = m_vSections[m_vSections.Count - 1];
      }
      else
      {
        eOrderFirst = m_vSections[iCurrentIndex - 1];
      }

      this.ShowView(eOrderFirst);
    }

    /// <summary>
    /// Steps one tab right and wraps around. With [Statement, Payments, Files]: current Files (2)
    /// goes to Statement, and a section not in the list (-1) also goes to Statement.
    /// </summary>
    private void ShowNextView()
    {
      if (m_vSections.Count == 0)
      {
        return;
      }
      ViewID eOrderFirst = ViewID.Statement;
      int iCurrentIndex = m_vSections.FindIndex((ViewID nView) => { return nView == m_nCurrentSection; });
      if (iCurrentIndex < 0 || iCurrentIndex == (m_vSections.Count - 1))
      {
        eOrderFirst = m_vSections[0];
      }
      else
      {
        eOrderFirst = m_vSections[iCurrentIndex+1];
      }

      this.ShowView(eOrderFirst);
    }

    /// <summary>
    /// Maps a 1-based digit to a tab. With three sections, Cmd-2 shows the second, Cmd-5 does
    /// nothing, and Cmd-9 always shows the last one whatever the count.
    /// </summary>
    private void ShowView(int nNumber)
    {
      if (m_vSections.Count == 0)
      {
        return;
      }
      if (nNumber != 9) // Special case for last item (exactly 9)
      {
        if (nNumber > m_vSections.Count) // Skip key if not enough items: 1..9
        {
          return;
        }
      }

      ViewID eSection = ViewID.Statement;
      if (nNumber != 9)
      {
        eSection = m_vSections[nNumber - 1];
      }
      else
      {
        eSection = m_vSections[m_vSections.Count - 1];
      }

      this.ShowView(eSection);
    }

    /// <summary>
    /// Public entry point that also keeps the toolbar selection in line with the shown section.
    /// Callers must have built the content view and toolbar first.
    /// </summary>
    public void ShowView(ViewID eSection)
    {
      this.m_nCurrentSection = eSection;

      // Detaches and disposes the old view before the field is overwritten below, so only one
      // display view is in the content view at a time.
      this.RemoveTopView();

      // Fills the content area under the toolbar: a 600-high content view with a 40-high toolbar
      // gives a 560-high view at origin 0,0.
      CGRect aFrame = new CGRect(0, 0, m_aContentView.Frame.Width, m_aContentView.Frame.Height - this.m_aTopToolBar.Frame.Height);

      switch (eSection)
      {
        case ViewID.Statement:
          this.m_aCurrentView = new ViewStatement(m_aAcctStmtView, aFrame);
          break;
        case ViewID.Files:
          this.m_aCurrentView = new ViewFiles(m_aAcctFilesView, aFrame);
          break;
        case ViewID.Payments:
          this.m_aCurrentView = new ViewPayments(m_aAcctPaymtsView, aFrame);
          break;
        case ViewID.StandingOrders:
          this.m_aCurrentView = new ViewStandingOrders(m_aAcctStosView, aFrame);
          break;
        case ViewID.Portfolio:
          this.m_aCurrentView = new ViewPortfolio(m_aAcctPortfView, aFrame);
          break;
        case ViewID.PortfolioTxns:
          this.m_aCurrentView = new ViewPortfolioTxns(m_aAcctPortfTxnsView, aFrame);
          break;
        case ViewID.Assets:
          this.m_aCurrentView = new ViewAssets(m_aAcctAssetsView, aFrame);
          break;
        case ViewID.Checks:
          this.m_aCurrentView = new ViewPayCheck(m_aAcctPayCheckView, aFrame);
          break;
        // A section with no case gets an empty placeholder view, so m_aCurrentView is never null
        // after this switch.
        default:
          this.m_aCurrentView = new NSView(aFrame);
          break;
      }
      this.m_aTopToolBar.SetSelected(eSection.ToString());
      this.m_aContentView.AddSubview(this.m_aCurrentView);
    }

    /// <summary>
    /// Does not clear m_aCurrentView; ShowView assigns a new view straight afterwards.
    /// </summary>
    private void RemoveTopView()
    {
      // move other views state back to normal
      if (m_aCurrentView != null)
      {
        this.m_aCurrentView.RemoveFromSuperview();
        // Display views derived from ViewBase get their Remove call before disposal; other views
        // are only detached and disposed.
        ViewBase aBase = this.m_aCurrentView as ViewBase;
        if (aBase != null)
        {
          aBase.Remove();
        }
        m_aCurrentView.Dispose();
      }
    }

    /// <summary>
    /// Matches the sender by model type and copies its badge to the tab whose key is the matching
    /// enum name. Only Statement, Files, Payments, StandingOrders, Portfolio and Assets senders are
    /// handled.
    /// </summary>
    private void ViewChanged(object sender, EventArgs args)
    {
      if (sender is AcctStmtView)
      {
        var aAcctStmtView = ((AcctStmtView)sender);
        this.m_aTopToolBar.SetBadgeText(ViewID.Statement.ToString(), aAcctStmtView.BadgeText);
      }
      if (sender is AcctFilesView)
      {
        var aAcctFilesView = ((AcctFilesView)sender);
        this.m_aTopToolBar.SetBadgeText(ViewID.Files.ToString(), aAcctFilesView.BadgeText);
      }
      if (sender is AcctPaymtsView)
      {
        var aAcctPaymtsView = ((AcctPaymtsView)sender);
        this.m_aTopToolBar.SetBadgeText(ViewID.Payments.ToString(), aAcctPaymtsView.BadgeText);
      }
      if (sender is AcctStosView)
      {
        var aAcctStosView = ((AcctStosView)sender);
        this.m_aTopToolBar.SetBadgeText(ViewID.StandingOrders.ToString(), aAcctStosView.BadgeText);
      }
      if (sender is AcctPortfView)
      {
        var aAcctPortfView = ((AcctPortfView)sender);
        this.m_aTopToolBar.SetBadgeText(ViewID.Portfolio.ToString(), aAcctPortfView.BadgeText);
      }
      if (sender is AcctAssetsView)
      {
        var aAcctAssetsView = ((AcctAssetsView)sender);
        this.m_aTopToolBar.SetBadgeText(ViewID.Assets.ToString(), aAcctAssetsView.BadgeText);
      }
    }

    #region IScrollSelect
    /// <summary>
    /// Forwards to the current display view when it implements IScrollSelect, and otherwise does
    /// nothing; a null current view also gives null from the cast.
    /// </summary>
    public void SelectRows(object[] vObject)
    {
      IScrollSelect scrollSelect = this.m_aCurrentView as IScrollSelect;

      if (scrollSelect == null)
      {
        return;
      }

      scrollSelect.SelectRows(vObject);
    }

    /// <summary>
    /// Same forwarding rule as SelectRows.
    /// </summary>
    public void ScrollToRow(object aObject)
    {
      IScrollSelect scrollSelect = this.m_aCurrentView as IScrollSelect;

      if (scrollSelect == null)
      {
        return;
      }

      scrollSelect.ScrollToRow(aObject);
    }
    #endregion

    /// <summary>
    /// _RefreshToolBar calls ShowView whenever any section remains, which puts m_nCurrentSection
    /// back in the list. So the removal below only happens when the new list is empty.
    /// </summary>
    private void Singleton_SelectedAcctsChanged(object sender, ModelSessionSelectionChangeEventArgs e)
    {
      // Bounce the screen to update to whatever section is valid
      _RefreshToolBar();

      // Clear currentView if new list does not contain it...
      // NavigateDefault to initial section after user switches to off section
      if (m_vSections.Contains(m_nCurrentSection) == false && m_aCurrentView != null)
      {
        this.m_aCurrentView.RemoveFromSuperview();
        this.m_aCurrentView.Dispose();
        this.m_aCurrentView = null;
      }
      // With no sections left this container has nothing to show, so navigation moves to the
      // default destination.
      if (m_vSections.Count == 0)
      {
        BankingMainWindowController.Shared.Navigator.NavigateDefault();
      }
    }
  }
}
