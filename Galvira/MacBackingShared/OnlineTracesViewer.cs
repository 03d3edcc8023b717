/*
 * Builds window content that lists stored online traces and shows the selected one. A table on the
 * left lists traces from an OnlineTracesView. Picking a row loads that trace into a heading table
 * and a read-only text view, shown on two tabs to the right. A bottom toolbar offers delete, save
 * and, when a support address is configured, send. Each change reported by the traces view reloads
 * the list, the selection and the button states. ShowModal hosts the view in a panel and runs a
 * modal loop that ends when the panel closes.
 */
using System;
using System.Drawing;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public sealed class OnlineTracesViewer : NSView
	{
		/// <summary>
		/// The view starts at MINWIDTH by MINHEIGHT, and the constructor derives every child frame
		/// from that size.
		/// </summary>
		const float MINWIDTH = 800;
		const float MINHEIGHT = 600;
		const float VMARGIN = 24;
		const float HMARGIN = 24;
		const float PADDING = 8;
		const float LEFTVIEWWIDTH = 230;

		private NSView m_aLeftView;
		private NSScrollView m_aLeftScrollView;
		private OnlineTracesTable m_aOnlineTracesTable;
		private NSScrollView m_aRightScrollView;
		private NSTextView m_aTextView;
		private OnlineTracesView m_aOnlineTracesView;
		private OnlineTracesHeadingTable m_aOnlineTracesHeadingTable;
		private NSButton m_aExportButton;
		private NSButton m_aDeleteButton;
		private NSButton m_aHiddenDebugTest;
		private NSButton m_aSendTraces;
		private IBankingFormHost m_aSuperHost;

		public OnlineTracesViewer(Galvira.FinModel.Model aModel, IBankingFormHost aHost)
			: base(new CGRect(0, 0, MINWIDTH, MINHEIGHT))
		{
			m_aSuperHost = aHost;
			m_aOnlineTracesView = new Galvira.BankingViews.OnlineTracesView(aModel);

			// With the flipped layout and an 800 by 600 frame, the list starts 24 points down. It
			// spans 600 minus 24 minus the toolbar height, ending where the toolbar begins.
			m_aLeftView = _CreateLeftView(new CGRect(0, VMARGIN, LEFTVIEWWIDTH, Frame.Height - VMARGIN - ShinyToolbar.DEFAULTHEIGHT));
			this.AddSubview(m_aLeftView);

			var aShinyToolbar = _CreateBottomToolBar(Frame.Width);
			aShinyToolbar.HMARGIN = 21;
			aShinyToolbar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
			// In flipped coordinates this places the toolbar along the bottom edge. The flexible
			// MinY margin, which is the top in a flipped view, keeps it there as the view grows.
			aShinyToolbar.SetFrameOrigin(new CGPoint(0, Frame.Height - ShinyToolbar.DEFAULTHEIGHT));

			m_aDeleteButton = aShinyToolbar.AddLeftTextToolBarButton(Txt.Get("OnlineTracesWindow_DeleteItem"), _DeleteSelectedTraces_Clicked);
			// Delete starts disabled. _LoadTraces enables it once there is at least one trace.
			m_aDeleteButton.Enabled = false;

			m_aExportButton = aShinyToolbar.AddLeftTextToolBarButton(Txt.Get("OnlineTracesWindow_SaveAsItem"), _SaveSelectedTrace_Clicked);
			m_aExportButton.Enabled = false;

			// The send button exists only when a support e-mail address is set. m_aSendTraces
			// stays null otherwise, which _LoadSelectedTrace checks.
			if (App.Singleton.Manifest.AppSupportEMail != null)
			{
				m_aSendTraces = aShinyToolbar.AddLeftTextToolBarButton(Txt.Get("OnlineTracesWindow_SendMenuItem"), _SendSelectedTrace_Clicked);
				m_aSendTraces.Enabled = false;
			}

			this.AddSubview(aShinyToolbar);

			// Starts at x 230 and spans 800 minus 24 minus 230, which is 546 points, leaving
			// HMARGIN on the right.
			var aTabView = new NSTabView(new CGRect(LEFTVIEWWIDTH, 8, Frame.Width - HMARGIN - LEFTVIEWWIDTH, Frame.Height - ShinyToolbar.DEFAULTHEIGHT + 2));
			aTabView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			aTabView.BorderType = NSTabViewBorderType.None;
			this.AddSubview(aTabView);

			var aHeadingView = new NSTabViewItem();
			aHeadingView.Label = Txt.Get("OnlineTracesViewer_HeadingsTitle");
			aTabView.Add(aHeadingView);
			aHeadingView.View = _CreateHeadingView(aTabView.Frame);

			var aDetailedView = new NSTabViewItem();
			aDetailedView.Label = Txt.Get("OnlineTracesViewer_DetailedTitle");
			aTabView.Add(aDetailedView);
			aDetailedView.View = _CreateDetailedView(aTabView.Frame);

			// Test Debug Button
			m_aHiddenDebugTest = new NSButton(new CGRect(0, 0, 32, 32));
			// The button is fully transparent (alpha 0) but sits in the toolbar and can be
			// clicked. A click closes the window and runs Banking.Test.
			m_aHiddenDebugTest.Activated += _HiddenDebugTest_Clicked;
			m_aHiddenDebugTest.Title = "Test Debug";
			m_aHiddenDebugTest.Bordered = false;
			m_aHiddenDebugTest.WantsLayer = true;
			m_aHiddenDebugTest.Layer.BackgroundColor = NSColor.Green.CGColor;
			m_aHiddenDebugTest.AlphaValue = 0;
			aShinyToolbar.AddRightToolBarItem(m_aHiddenDebugTest);

			// Must run after the table, buttons, text view and heading table exist, because
			// loading sets their state.
			_LoadTraces();

			// Subscribing after the first load means only later changes trigger a reload.
			m_aOnlineTracesView.Changed += _OnlineTracesView_Changed;

			// Starts with the first trace selected when there is any.
			if (m_aOnlineTracesTable.RowCount > 0)
				m_aOnlineTracesTable.SelectRow(0, false);
		}

		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();
			// Column sizing waits until the view is inside a window.
			m_aOnlineTracesTable.SizeLastColumnToFit();
		}

		protected override void Dispose(bool disposing)
		{
			// Unhooks the handler so later changes in the traces view no longer reload into this
			// viewer.
			m_aOnlineTracesView.Changed -= _OnlineTracesView_Changed;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Flipped coordinates put y = 0 at the top, and the frames in the constructor rely on
		/// that.
		/// </summary>
		public override bool IsFlipped
		{
			get { return true; }
		}

		private NSView _CreateLeftView(CGRect rectangleF)
		{
			var aView = new NSView(rectangleF);
			aView.AutoresizingMask = NSViewResizingMask.HeightSizable;
			aView.AutoresizesSubviews = true;

			m_aLeftScrollView = new ScrollView(new CGRect(0, 0, rectangleF.Width, rectangleF.Height));
			m_aLeftScrollView.AutoresizingMask = NSViewResizingMask.HeightSizable;
			m_aLeftScrollView.AutoresizesSubviews = true;
			m_aLeftScrollView.HasHorizontalRuler = false;
			m_aLeftScrollView.HasVerticalRuler = true;
			m_aLeftScrollView.HasHorizontalScroller = false;
			m_aLeftScrollView.HasVerticalScroller = true;
			m_aLeftScrollView.AutohidesScrollers = true;
			m_aLeftScrollView.DrawsBackground = false;
			aView.AddSubview(m_aLeftScrollView);

			// The table fills the left view's frame. Through Change, every selection change
			// reloads the detail panes.
			m_aOnlineTracesTable = new OnlineTracesTable(null);
			m_aOnlineTracesTable.Frame = rectangleF;
			m_aOnlineTracesTable.Change += _OnlineTracesTable_Change;

			m_aLeftScrollView.DocumentView = m_aOnlineTracesTable;
			return aView;
		}

		private NSView _CreateDetailedView(CGRect aFrame)
		{
			m_aRightScrollView = new ScrollView(aFrame);
			m_aRightScrollView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			m_aRightScrollView.AutoresizesSubviews = true;
			m_aRightScrollView.BackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBackground;
			m_aRightScrollView.BorderType = NSBorderType.NoBorder;
			m_aRightScrollView.HasHorizontalScroller = true;
			m_aRightScrollView.HasVerticalScroller = true;
			m_aRightScrollView.AutohidesScrollers = true;
			m_aRightScrollView.DrawsBackground = false;

			// Starts empty. _LoadSelectedTrace replaces this text view on each selection.
			m_aTextView = _CreateTextView(new CGRect(CGPoint.Empty, m_aRightScrollView.Frame.Size), string.Empty);
			m_aRightScrollView.DocumentView = m_aTextView;
			return m_aRightScrollView;
		}

		private NSView _CreateHeadingView(CGRect rectangleF)
		{
			var vScrollView = new ScrollView(rectangleF);
			vScrollView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			vScrollView.AutoresizesSubviews = true;
			vScrollView.BackgroundColor = NSColor.Clear;
			vScrollView.BorderType = NSBorderType.NoBorder;
			vScrollView.HasHorizontalScroller = true;
			vScrollView.HasVerticalScroller = true;
			vScrollView.AutohidesScrollers = true;
			vScrollView.DrawsBackground = false;

			m_aOnlineTracesHeadingTable = new OnlineTracesHeadingTable();
			m_aOnlineTracesHeadingTable.Frame = rectangleF;
			vScrollView.DocumentView = m_aOnlineTracesHeadingTable;
			return vScrollView;
		}

		private static NSTextView _CreateTextView(CGRect rectangleF, string sValue)
		{
			var aTextView = new NSTextView();
			aTextView.Editable = false;
			aTextView.VerticallyResizable = true;
			aTextView.HorizontallyResizable = true;
			aTextView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			aTextView.AutoresizesSubviews = true;
			aTextView.MinSize = rectangleF.Size;
			aTextView.Frame = new CGRect(CGPoint.Empty, rectangleF.Size);
			aTextView.Value = sValue ?? string.Empty;
			aTextView.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary;
			aTextView.BackgroundColor = Forms.FormTheme.BackgroundGray;
			bool bIsNewVersion = MacVersion.IsVersion(12, 0, 0);

			// On macOS 12.0 or later, the layout manager's text containers are read once and the
			// result is discarded.
			if (bIsNewVersion)
			{
				_ = aTextView.LayoutManager.TextContainers;
			}

			return aTextView;
		}

		private static ShinyToolbar _CreateBottomToolBar(nfloat fWidth)
		{
			// Created with zero margin and a clear top border. The constructor then sets the
			// margin to 21 and replaces the resizing mask.
			return new ShinyToolbar { HMARGIN = 0, BorderTopColor = NSColor.Clear, Width = fWidth, AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxYMargin };
		}

		private void _OnlineTracesTable_Change(object obj, EventArgs args)
		{
			_LoadSelectedTrace();
		}

		private void _HiddenDebugTest_Clicked(object obj, EventArgs args)
		{
			Window.PerformClose(this);
			Banking.Test(m_aSuperHost);
		}

		private void _SaveSelectedTrace_Clicked(object obj, EventArgs args)
		{
			_ExportSelectedTrace();
		}

		private void _SendSelectedTrace_Clicked(object obj, EventArgs args)
		{
			_SendSelectedTrace();
		}

		private void _DeleteSelectedTraces_Clicked(object obj, EventArgs args)
		{
			_DeleteSelectedTrace();
		}

		private void _OnlineTracesView_Changed(object obj, EventArgs args)
		{
			_LoadTraces();
		}

		private void _LoadSelectedTrace()
		{
			// Stays empty when nothing is selected or the trace loads no data.
			string sTraceText = string.Empty;
			var aTrace = m_aOnlineTracesTable.GetSelectedTrace();

			if (aTrace != null)
			{
				var aTraceData = aTrace.LoadTraceData();

				if (aTraceData != null)
				{
					sTraceText = aTraceData.TraceText;
				}
			}

			// Save and send need a selected trace. Delete is governed by _LoadTraces instead.
			bool bEnabled = aTrace != null;
			m_aExportButton.Enabled = bEnabled;

			if (m_aSendTraces != null)
				m_aSendTraces.Enabled = bEnabled;

			// A new text view is built for every selection, sized to the scroll view's current
			// frame, instead of reusing the old one.
			m_aTextView = _CreateTextView(new CGRect(CGPoint.Empty, m_aRightScrollView.Frame.Size), sTraceText);
			m_aRightScrollView.DocumentView = m_aTextView;
			m_aOnlineTracesHeadingTable.SetTrace(aTrace);
			m_aOnlineTracesHeadingTable.ReloadData();
		}

		private void _SendSelectedTrace()
		{
			// Closing the panel fires its WillClose, which stops the modal loop started in
			// ShowModal. The e-mail step then runs through a Payments view on the host.
			Window.PerformClose(this);

			var aOnlineTrace = m_aOnlineTracesTable.GetSelectedTrace();
			var aSuperView = new Payments(m_aSuperHost);
			aSuperView.HelpSendTraceByEMail(aOnlineTrace);
		}

		private void _ExportSelectedTrace()
		{
			Window.PerformClose(this);

			var aOnlineTrace = m_aOnlineTracesTable.GetSelectedTrace();

			// Export is skipped when no trace is selected.
			if (aOnlineTrace != null)
			{
				var aPaymentsView = new Payments(m_aSuperHost);
				aPaymentsView.HelpSaveTrace(aOnlineTrace);
			}
		}

		private void _DeleteSelectedTrace()
		{
			var aModelObjectList = m_aOnlineTracesTable.GetSelectedModelObjectList();

			// With no selection, nothing is deleted.
			if (aModelObjectList.Count < 1)
				return;

			// Wraps this window as the form host that Delete uses. The list refreshes only when
			// the traces view raises Changed.
			var onlineTracesView = new Galvira.Forms.FormHost(this.Window);
			m_aOnlineTracesView.Delete(aModelObjectList, onlineTracesView);
		}

		private void _LoadTraces()
		{
			var aOnlineTraces = m_aOnlineTracesView.GetObjects();
			m_aOnlineTracesTable.SetTraces(aOnlineTraces);
			// Delete is enabled only for a non-null, non-empty list: three traces enable it, zero
			// disable it. The selection panes are then reloaded.
			m_aDeleteButton.Enabled = aOnlineTraces != null && aOnlineTraces.Length > 0;
			_LoadSelectedTrace();
		}

		public static void ShowModal(Galvira.FinModel.Model aModel, IBankingFormHost aFormHost)
		{
			var sheet = new OnlineTracesViewer(aModel, aFormHost);
			var panel = new Panel();
			// Adds close and resize to the panel's style.
			panel.StyleMask |= NSWindowStyle.Closable | NSWindowStyle.Resizable;
			panel.SetContentSize(sheet.Frame.Size);
			panel.ContentView = sheet;
			panel.Title = Txt.Get("OnlineTracesWindow_Heading");
			// Any close of the panel, from the title bar or from the send, save or debug actions,
			// stops the modal loop with code 0.
			panel.WillClose += (sender, e) => { NSApplication.SharedApplication.StopModalWithCode(0); };

			// Blocks here until StopModalWithCode runs from WillClose.
			NSApplication.SharedApplication.RunModalForWindow(panel);

			panel.Close();
		}
	}
}
