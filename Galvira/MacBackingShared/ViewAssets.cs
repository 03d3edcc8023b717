/*
 * Shows an account's assets in a model table with print, sync and context toolbar buttons. The
 * total balance sits in the primary status line and is recomputed on each refresh.
 */
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public class ViewAssets : ViewBase
	{
		private BaseModelTableSource m_aAssetsSource;

		public ViewAssets(AcctAssetsView aAcctAssetsView, CGRect aFrame) :
			base(aFrame, ViewID.Assets, aAcctAssetsView)
		{
			// Keeps the base class from disposing the AcctAssetsView when this view is removed.
			DenyDisposeModelObjectView = true;
			m_aAssetsSource = new ModelViewAssetTableSource(aAcctAssetsView, MainWindow);
			AddModelTableView(m_aAssetsSource);
			AddToolBar();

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
			// Text comes from the view's status label and display string, and the color from the
			// raw status value.
			SetPrimaryStatusText(ModelObjectView.StatusLabel, ModelObjectView.StatusValueDisplayString, BankingTheme.GetBalanceColor(ModelObjectView.StatusValue));
		}
	}
}
