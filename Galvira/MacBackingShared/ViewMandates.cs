/*
 * Shows mandates with three filter toggles: hidden, outdated and single. All three toggles share
 * Filters_Changed, which rereads every button state into the MandatesView and then resyncs the
 * buttons from it. Unlike the views that set DenyDisposeModelObjectView, this class disposes its
 * MandatesView itself in OnRemove.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.Mac;
using System.Runtime.InteropServices;

namespace Galvira.MacBackingShared
{
	public class ViewMandates : ViewBase
	{
		private ModelViewMandateTableSource m_aMandateSource;
		private MandatesView m_aMandatesView;
		private NSButton m_aButtonShowHidden;
		private NSButton m_aButtonShowOutDated;
		private NSButton m_aButtonShowSingle;
		private NFloat g_nWidthExpanded = 160;
		private NFloat g_nShrunk = 100;
		
		public ViewMandates(MandatesView aMandatesView, CGRect aFrame) :
			base(aFrame, ViewID.Mandates, aMandatesView)
		{
			// Stored before AddToolBar, since OnAddToolBar reads the current filter flags from it.
			m_aMandatesView = aMandatesView;
			AddHeaderView(ViewID.Mandates);
			m_aMandateSource = new ModelViewMandateTableSource(m_aMandatesView, MainWindow);
			AddModelTableView(m_aMandateSource);
			AddToolBar();
		}

		protected override void OnRemove()
		{
			// Disposes the MandatesView and nulls the field, so a second call does nothing.
			if (m_aMandatesView != null)
			{
				m_aMandatesView.Dispose();
				m_aMandatesView = null;
			}
		}
		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			
			// Each toggle starts from the view's current filter value, and all three route to the
			// same handler.
			m_aButtonShowHidden = aToolBar.AddLeftToggleTextButton(Txt.Get("ViewMandates_ShowHidden"), m_aMandatesView.ShowHidden, Filters_Changed);
			m_aButtonShowOutDated = aToolBar.AddLeftToggleTextButton(Txt.Get("ViewMandates_ShowOutdated"), m_aMandatesView.ShowOutdated, Filters_Changed);
			m_aButtonShowSingle = aToolBar.AddLeftToggleTextButton(Txt.Get("ViewMandates_ShowSingle"), m_aMandatesView.ShowSingle, Filters_Changed);

			AddContextButton(aToolBar);
		}

		private void Filters_Changed(object sender, EventArgs e)
		{
			// All three flags are reread whichever button fired, so the view always holds every
			// button's current state.
			m_aMandatesView.ShowSingle = (m_aButtonShowSingle.State == NSCellStateValue.On);
			m_aMandatesView.ShowHidden = (m_aButtonShowHidden.State == NSCellStateValue.On);
			m_aMandatesView.ShowOutdated = (m_aButtonShowOutDated.State == NSCellStateValue.On);
			// The buttons are then set from the values the view actually stored.
			ToolBar.SetToggleButtonState(m_aButtonShowSingle, m_aMandatesView.ShowSingle);
			ToolBar.SetToggleButtonState(m_aButtonShowHidden, m_aMandatesView.ShowHidden);
			ToolBar.SetToggleButtonState(m_aButtonShowOutDated, m_aMandatesView.ShowOutdated);
		}
	}
}
