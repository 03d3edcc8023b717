/*
 * Shows the accounts list as a header, a model table fed by ModelViewAcctsTableSource, a toolbar
 * with a show-hidden toggle, and a primary status line with the total balance. The toggle writes
 * its state into the AcctsView, and each refresh recomputes the total through _RefreshTotalAmount.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public sealed class  ViewAccts : ViewBase
	{
		private NSButton m_aButtonShowHidden;

		public ViewAccts(AcctsView aAcctsView, CGRect aFrame) :
			base(aFrame, ViewID.Accts, aAcctsView)
		{
			AddHeaderView(ViewID.Accts);
			AddModelTableView(new ModelViewAcctsTableSource(aAcctsView, MainWindow));
			AddToolBar();

			// Sets the total once at construction; later updates arrive through OnRefresh.
			_RefreshTotalAmount();
		}
		
		private AcctsView AcctsView
		{
			get { return (AcctsView)ModelObjectView; }
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			AddSyncButton(aToolBar);
			m_aButtonShowHidden = aToolBar.AddLeftToggleTextButton(Txt.Get("ViewAccts_ShowHiddenAcctsButton"), AcctsView.ShowHiddenAccts, Filters_Changed );
			AddContextButton(aToolBar);
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();
			_RefreshTotalAmount();
		}

		private void _RefreshTotalAmount()
		{
			// The status value chooses the color through BankingTheme, so positive and negative
			// totals can be colored differently.
			SetPrimaryStatusText(ModelObjectView.StatusLabel, ModelObjectView.StatusValueDisplayString, BankingTheme.GetBalanceColor(ModelObjectView.StatusValue));
		}

		private void Filters_Changed(object sender, EventArgs e)
		{
			// The toggle's On state becomes the filter. The button is then set back from the
			// view's value, so both agree even if the setter adjusts it.
			AcctsView.ShowHiddenAccts = (m_aButtonShowHidden.State == NSCellStateValue.On);
			ToolBar.SetToggleButtonState(m_aButtonShowHidden, AcctsView.ShowHiddenAccts);
		}
	}
}
