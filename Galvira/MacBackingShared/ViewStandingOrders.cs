/*
 * Shows an account's standing orders in a model table, with a status line for the total and a
 * toolbar holding print, sync, a make-payments command, search, help and context controls. Each
 * refresh recomputes the status text and re-evaluates whether the make-payments command is
 * enabled. It also implements row selection and scrolling by model object.
 */
using CoreGraphics;
using Foundation;
using AppKit;

using Galvira.Mac;
using Galvira.Forms;
using Galvira.Cloud;
using Galvira.Sepa;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.BankingForms;
using Galvira.AppBase;

namespace Galvira.MacBackingShared
{
	public class ViewStandingOrders : ViewBase, IScrollSelect
	{
		public ViewStandingOrders(AcctStosView aAcctStosView, CGRect aFrame)
			: base(aFrame, ViewID.StandingOrders, aAcctStosView)
		{
			m_aStandingOrderEntrySource = new ModelStandingOrdersTableSource(aAcctStosView);
			this.AddModelTableView(m_aStandingOrderEntrySource);
			this.DenyDisposeModelObjectView = true;

			this.AddToolBar();

			// Fills the status line at construction, so the total shows before the first refresh.
			_RefreshTotalAmount();
		}

		private AcctStosView AcctStosView
		{
			get { return (AcctStosView)base.ModelObjectView; }
		}

		override protected void OnAddToolBar(ShinyToolbar aToolBar)
		{
			this.AddPrintButton(aToolBar);
			this.AddSyncButton(aToolBar);

			// The command is kept in a field so that _UpdateToolBar can update its enabled state
			// against the current view on every refresh.
			this.aMakePaymentsCommand = this.AcctStosView.GetMakePaymentsButton(this.BankingFormHost);
			this.AddLeftCommandButton(this.aMakePaymentsCommand);

			this.AddSearchBox(aToolBar);
			
			Payments.AddHelpButton(this.ModelObjectView.ViewID, this.AcctStosView.GetPossiblePaymtIcons(), aToolBar);

			this.AddContextButton(aToolBar);
		}

		override protected void OnRefresh()
		{
			base.OnRefresh();
			_RefreshTotalAmount();
			_UpdateToolBar();
		}

		public void SelectRows(object[] aObject)
		{
			// The false argument is passed through unchanged to SelectRowsForObjects.
			this.ScrollModelTableView.ModelTableView.SelectRowsForObjects(aObject, false);
		}

		public void ScrollToRow(object aObject)
		{
			this.ScrollModelTableView.ModelTableView.ScrollToRowForObject(aObject);
		}

		private void _UpdateToolBar()
		{
			// The command is only assigned when the toolbar is built, so it can still be null
			// here.
			if (this.aMakePaymentsCommand != null)
			{
				this.aMakePaymentsCommand.RefreshEnabledState(this.ModelObjectView);
			}
		}

		private void _RefreshTotalAmount()
		{
			// The label, display string and colour all come from the model view. The colour is
			// chosen by BankingTheme from the numeric status value.
			SetPrimaryStatusText(this.ModelObjectView.StatusLabel,
					this.ModelObjectView.StatusValueDisplayString,
					BankingTheme.GetBalanceColor(this.ModelObjectView.StatusValue, false));
		}

		private BaseModelTableSource m_aStandingOrderEntrySource;
		private Galvira.Forms.Command aMakePaymentsCommand;

	}
}
