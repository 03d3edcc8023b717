using AppKit;
using CoreGraphics;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	/// <summary>The account tab of the portfolio transactions (buys, sells, payouts of the depot).</summary>
	public class ViewPortfolioTxns : ViewBase
	{
		/// <summary>Creates the tab of the transactions of the view.</summary>
		public ViewPortfolioTxns(AcctPortfTxnsView aAcctPortfTxnsView, CGRect aFrame) :
			base(aFrame, ViewID.PortfolioTxns, aAcctPortfTxnsView)
		{
			// Keeps the base from disposing the passed transactions view.
			DenyDisposeModelObjectView = true;
			AddModelTableView(new ModelPortfolioTxnsTableSource(aAcctPortfTxnsView));
			AddToolBar();

			// The status line is filled at construction and again in every OnRefresh.
			_RefreshTotalAmount();
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();
			_RefreshTotalAmount();
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			AddSyncButton(aToolBar);
			AddContextButton(aToolBar);
		}

		private void _RefreshTotalAmount()
		{
			// Reads ModelObjectView directly; the colour follows the sign of StatusValue.
			SetPrimaryStatusText(ModelObjectView.StatusLabel, ModelObjectView.StatusValueDisplayString, BankingTheme.GetBalanceColor(ModelObjectView.StatusValue));
		}
	}
}
