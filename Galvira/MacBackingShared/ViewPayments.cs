/*
 * Shows an account's payments with toolbar actions for sync, submit, expand-all, search, a
 * show-reconciled toggle and help, and keeps the total in the status line. Through IScrollSelect,
 * other code can select payment objects in the table and scroll to them. The toggle writes
 * ShowReconciled into the AcctPaymtsView, and each refresh redraws the total.
 */
using System;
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
	public class ViewPayments : ViewBase, IScrollSelect
	{
		private BaseModelTableSource m_aPaymentSource;
		private NSButton m_aButtonShowAll;

		public ViewPayments(AcctPaymtsView aAcctPaymtsView, CGRect aFrame) :
			base(aFrame, ViewID.Payments, aAcctPaymtsView)
		{
			DenyDisposeModelObjectView = true;
			
			m_aPaymentSource = new ModelPaymentTableSource(aAcctPaymtsView);
			AddModelTableView(m_aPaymentSource);
			AddToolBar();

			RefreshTotalAmount();
		}

		protected override void OnRemove()
		{
			base.OnRemove();

			// The table source reference is dropped after base removal.
			m_aPaymentSource = null;
		}

		private AcctPaymtsView AcctPaymtsView
		{
			get { return (AcctPaymtsView)ModelObjectView; }
		}
		
		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			// Sync Button
			AddSyncButton(aToolBar);
			// Submit Button
			AddLeftCommandButton(AcctPaymtsView.GetSubmitButton(BankingFormHost));
			AddLeftButton(AcctPaymtsView.GetExpandAllCommand(BankingFormHost));
			AddSearchBox(aToolBar);
			bool bShowReconciled = AcctPaymtsView.ShowReconciled;
			// The toggle starts from the view's current ShowReconciled value.
			m_aButtonShowAll = aToolBar.AddLeftToggleTextButton(Txt.Get("ViewPayments_ShowReconciledButton"), bShowReconciled, ButtonShowAll_Changed);

			// The help button receives the payment icons this view can show.
			ToolbarButtonHelper.AddHelpButton(Payments, AcctPaymtsView.ViewID, AcctPaymtsView.GetPossiblePaymtIcons(), aToolBar);
			AddContextButton(aToolBar);
		}

		private void RefreshTotalAmount()
		{
			SetPrimaryStatusText(AcctPaymtsView.StatusLabel, AcctPaymtsView.StatusValueDisplayString, BankingTheme.GetBalanceColor(AcctPaymtsView.StatusValue));
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();
			RefreshTotalAmount();
		}

		public void SelectRows(object[] aObject)
		{
			// Selects the rows whose model objects are in the given array.
			ScrollModelTableView.ModelTableView.SelectRowsForObjects(aObject, false);
		}

		public void ScrollToRow(object aObject)
		{
			// Brings the row that holds the given object into view.
			ScrollModelTableView.ModelTableView.ScrollToRowForObject(aObject);
		}

		private void ButtonShowAll_Changed(object sender, EventArgs e)
		{
			// The stored value is read back before the button is set, so button and view agree.
			AcctPaymtsView.ShowReconciled = (m_aButtonShowAll.State == NSCellStateValue.On);
			bool bShowReconciled = AcctPaymtsView.ShowReconciled;
			ToolBar.SetToggleButtonState(m_aButtonShowAll, bShowReconciled);
		}
	}
}
