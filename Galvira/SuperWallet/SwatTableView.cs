/*
 * Stacks one wallet cell per wallet of Source, top down, in a document view inside a scroll view,
 * and tracks a single selected row. ReloadData reconciles the cells with Source, keeping cells
 * whose wallet file path is still listed. It creates missing cells through CreateView and hands
 * dropped ones to RemoveView. _Layout runs after reloads, selection changes and resizes; it places
 * the cells and sizes the document view to fit them.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using AppKit;
using Galvira.Mac;
using Galvira.Swat;

namespace Galvira.SuperWallet
{
	/// <summary>
	/// Swat table view. Simple stacked list of wallet cells inside a scroll view, used instead of an NSTableView.
	/// Existing cells are reused by the file path of their wallet when the data is reloaded.
	/// </summary>
	internal class SwatTableView : NSView
	{
		SwatWalletCollection m_aSource;
		public NSScrollView m_aScrollView;
		NSView m_aDocView = null;

		/// <summary>
		/// Index into Rows of the selected cell, or -1; at most one row is selected.
		/// </summary>
		int m_nSelectedRow = -1;

		public delegate SwatWalletCell GetViewDelegate(WalletInfo aWallet);
		/// <summary>
		/// Builds the cell for a wallet that has none yet; it must be set before ReloadData meets
		/// such a wallet.
		/// </summary>
		public GetViewDelegate CreateView;

		public delegate void RemoveViewDelegate(SwatWalletCell aWallet);
		/// <summary>
		/// Called for each cell taken out of the document view, after RemoveFromSuperview.
		/// </summary>
		public RemoveViewDelegate RemoveView;

		nfloat nPADDING = 8;	//padding between wallet rows
		nfloat nMARGIN = 16;	//margin above the first wallet row and below the last

		/// <summary>
		/// Cells in Source order; index 0 is placed at the top.
		/// </summary>
		List<SwatWalletCell> Rows = new List<SwatWalletCell>();

		public SwatTableView (CGRect aRect)
			: base(aRect)
		{
			m_aScrollView = new ScrollView (new CGRect (0, 0, aRect.Width, aRect.Height));
			m_aScrollView.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable);
			m_aScrollView.DrawsBackground = false;
			m_aScrollView.HasVerticalScroller = true;
			m_aScrollView.AutohidesScrollers = true;

			if (MacVersion.IsMojaveOrHigher ()) {
				m_aScrollView.WantsLayer = true;
			}
			AddSubview (m_aScrollView);

			// The document view starts at the visible size; _Layout later sets its height to fit
			// the rows.
			m_aDocView = new NSView (new CGRect (0, 0, aRect.Width, aRect.Height));
			m_aScrollView.DocumentView = m_aDocView;
		}
		
		public override void ViewDidEndLiveResize ()
		{
			base.ViewDidEndLiveResize ();
			_Layout ();
		}

		public override void Layout ()
		{
			base.Layout ();
			_Layout ();
		}


		#region Tableview properties and methods

		public SwatWalletCollection Source { get { return m_aSource; } set { m_aSource = value; } }

		public void ReloadData (bool fForceNewCells = false)
		{
			//store selected info before potentially removing all current cells
			WalletInfo aSelectedCurrent = null;
			// The selected wallet is captured first because the cells may be replaced below.
			if ((m_nSelectedRow > -1) && (m_nSelectedRow < Rows.Count))
				aSelectedCurrent = Rows [m_nSelectedRow].WalletInfo;

			if (fForceNewCells)
			{
				// Forcing new cells drops every existing cell, so all rows are rebuilt by
				// CreateView.
				foreach (SwatWalletCell cell in Rows)
				{
					cell.RemoveFromSuperview ();
					RemoveView(cell);
				}
				Rows.Clear ();
			}
		
			List<SwatWalletCell> RowsCurrent = new List<SwatWalletCell> ();
			foreach (WalletInfo wallet in Source.Wallets)
			{
				// Cells are matched by wallet file path; a new cell takes the document view's
				// width and keeps its own height.
				SwatWalletCell viewReused = _GetCachedView (wallet.FilePath);
				if (_GetCachedView (wallet.FilePath) == null) {
					viewReused = CreateView (wallet);
					viewReused.SetFrameSize (new CGSize (m_aDocView.Frame.Width, viewReused.Frame.Height));
					m_aDocView.AddSubview (viewReused);
				}
				// Reused and new cells alike get Update, so changed wallet data is shown.
				viewReused.Update ();

				RowsCurrent.Add (viewReused);
			}

			//which cells no longer apply? existing cells not represented in the source
			List<SwatWalletCell> RowsToRemove = new List<SwatWalletCell> ();
			// A cell is stale when no wallet in Source has its file path.
			foreach (SwatWalletCell cellExisting in Rows)
			{
				bool fInCurrent = false;
				foreach (WalletInfo wallet in Source.Wallets)
				{
					if (cellExisting.WalletInfo.FilePath == wallet.FilePath)
					{
						fInCurrent = true;
					}
				}
				if (!fInCurrent)
				{
					RowsToRemove.Add (cellExisting);
				}
			}
			foreach (SwatWalletCell cellRemove in RowsToRemove)
			{
				cellRemove.RemoveFromSuperview ();
				RemoveView (cellRemove);
			}

			Rows = RowsCurrent;

			// Selection is restored by finding the earlier selected WalletInfo, compared with ==,
			// among the new rows; if it is gone, nothing is selected.
			m_nSelectedRow = -1;
			if (aSelectedCurrent != null) {
				for (int x = 0; x < Rows.Count; x++)
				{
					if (Rows[x].WalletInfo == aSelectedCurrent) {
						m_nSelectedRow = x;
					}
				}
			}
			if (m_nSelectedRow > -1) {
				SelectRow (m_nSelectedRow, true);
			}

			_Layout ();
		}

		private void OnCellTapped (object sender, EventArgs args)
		{
			SwatWalletCell aView = sender as SwatWalletCell;
			if (aView!=null) {
				SelectView (aView);
			}
		}
		
		public int RowCount {
			get { return Rows.Count; }
		}
		
		public int SelectedRow {
			get { return m_nSelectedRow; }
		}
		
		public int SelectedRowCount {
			get { return (m_nSelectedRow == -1) ? 0 : 1; }
		}
		
		public void SelectRow (nint nRow, bool fAnimation)
		{
			// An index at or past the end clears the selection: with 3 rows, SelectRow(5) leaves
			// every cell unselected and SelectedRow at -1.
			if (Rows.Count <= nRow) {
				nRow = -1;
				m_nSelectedRow = -1;			
			}
			for(int x = 0; x < Rows.Count; x++)
			{
				Rows [x].Selected = (nRow == x);
				m_nSelectedRow = (int)nRow;
			}

			_Layout ();
			
			// Out-of-range rows are skipped, so a cleared selection does not scroll.
			ScrollRowToVisible (m_nSelectedRow);
		}
		
		public void SelectView (SwatWalletCell aSwatWalletCell)
		{
			for(int x = 0; x < Rows.Count; x++)
			{
				if (Rows [x] == aSwatWalletCell) {
					SelectRow (x, false);				
				}
			}
		}

		public void SelectView (WalletInfo aInfo)
		{
			for(int x = 0; x < Rows.Count; x++)
			{
				if (Rows [x].WalletInfo == aInfo) {
					SelectRow (x, false);				
				}
			}
		}

		#endregion

		internal SwatWalletCell GetView (WalletInfo aWalletInfo)
		{
			return _GetCachedView (aWalletInfo.FilePath);
		}

		internal WalletInfo GetSelectedWallet ()
		{
			// Returns null when there are no rows or when the index is -1 or past the end.
			if ((Rows.Count < 1) || (Rows.Count <= m_nSelectedRow) || (m_nSelectedRow < 0)) {
				return null;
			}
			return Rows [m_nSelectedRow].WalletInfo;
		}

		public void ScrollRowToVisible (nint nRow)
		{
			if ((nRow < 0) || (nRow >= Rows.Count))
				return;

			SwatWalletCell aView = Rows [(int)nRow];
			if (aView != null) {
				m_aDocView.ScrollPoint (aView.Frame.Location);
			}
		}
		
		internal void MoveSelectionUp ()
		{
			// With no selection this targets row 0; otherwise it goes one row up, stopping at row
			// 0.
			nint nTargetRow = 0;
			if (SelectedRowCount > 0) {
				nTargetRow = SelectedRow;
			}
			if (nTargetRow > 0) {
				nTargetRow--;
			}
			SelectRow (nTargetRow, false);
			Layout ();
		}

		internal void MoveSelectionDown ()
		{
			// Moves one row down, stopping at the last row: with 3 rows, row 2 stays because 2 is
			// not at most 1.
			nint nTargetRow = 0;
			if (SelectedRowCount > 0) {
				nTargetRow = SelectedRow;
			}
			if (nTargetRow <= RowCount - 2) {
				nTargetRow++;
			}
			SelectRow (nTargetRow, false);
		}


		private void _Layout ()
		{
			// The document view first takes the scroll view's content width, which each cell is
			// then stretched to.
			m_aDocView.SetFrameSize (new CGSize (m_aScrollView.ContentSize.Width, m_aDocView.Frame.Height));

			nfloat nTotal = 0;
			// Rows are placed bottom up because the document view's y axis grows upward. The last
			// row gets a 16-point margin below it, each row adds 8 points above it, and the first
			// row adds 16 instead. For example, with heights 50 for row 0 and 60 for row 1, row 1
			// sits at y 16, row 0 at y 84, and the total is 150.
			for (int nRow = RowCount - 1; nRow >= 0; nRow--)
			{
				bool fLast = (nRow == Rows.Count - 1);
				bool fFirst = (nRow == 0);
				
				nTotal += (fLast) ? nMARGIN : 0;
				nfloat nPadding = (fFirst) ? nMARGIN : nPADDING;
					
				SwatWalletCell aView = Rows [nRow];
				aView.SetFrameSize (new CGSize (m_aDocView.Frame.Width, aView.Frame.Height));
				aView.SizeToFit ();
				
				nfloat nNextY = nTotal;
				nTotal = aView.Frame.Height + nTotal + nPadding;
				
				// MinYMargin keeps each cell's distance to the top when the document view resizes.
				aView.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin);
				aView.SetFrameOrigin (new CGPoint (0, nNextY));
			}
		
			// Rows shorter than the visible area are all shifted up by the gap so they hang from
			// the top, and the document view fills the visible height. With a 400-point view and a
			// 150 total, each row moves up 250.
			if (nTotal < m_aScrollView.Bounds.Height) {
				nfloat nDistanceToBottom = m_aScrollView.Bounds.Height - nTotal;
				for (int nRow = RowCount - 1; nRow >= 0; nRow--)
				{
					SwatWalletCell aView = Rows [nRow];
					aView.SetFrameOrigin (new CGPoint (aView.Frame.X, aView.Frame.Y + nDistanceToBottom));
				}

				nTotal = m_aScrollView.Bounds.Height;
			}
			
			m_aDocView.SetFrameSize (new CGSize (m_aDocView.Frame.Width, nTotal));
		}

		private SwatWalletCell _GetCachedView (string sPath) 
		{
			// A null or empty path matches no cell.
			if (string.IsNullOrEmpty (sPath)) {
				return null;
			}
			foreach (SwatWalletCell aView in Rows)
			{
				if (sPath == aView.WalletInfo.FilePath) {
					return aView;
				}
			}
			return null;
		}
	}
}
