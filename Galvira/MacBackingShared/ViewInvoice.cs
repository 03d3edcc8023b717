/*
 * Builds the invoice list view from a header, a table fed by ModelInvoicesTableSource, and a
 * toolbar with print, search, right filter and context buttons. A primary status line shows the
 * invoices view's status label and value, colored by BankingTheme from that value; it is set once
 * in the constructor and again on each refresh.
 */
using CoreGraphics;
using AppKit;
using Foundation;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.BankingForms;
using Galvira.Mac;

namespace Galvira.MacBackingShared;

/// <summary>
/// ViewInvoice
/// </summary>
public class ViewInvoice : ViewBase {

	/// <summary>
	/// The cast holds because the constructor passes an InvoicesView to the base.
	/// </summary>
	public InvoicesView InvoicesView { get { return (InvoicesView)ModelObjectView; } }

	/// <summary>
	/// Constructor
	/// </summary>
	public ViewInvoice(InvoicesView aInvoicesView, CGRect aFrame)
		: base(aFrame, ViewID.InvoicesView, aInvoicesView) {
		// Configure this view
		this.AddHeaderView(ViewID.InvoicesView); // create table header
		this.AddModelTableView(new ModelInvoicesTableSource(aInvoicesView));
		this.AddToolBar();

		_RefreshTotalAmount();
	}

	/// <inheritdoc />
	protected override void OnAddToolBar(ShinyToolbar aToolBar) {
		AddPrintButton(aToolBar);
		AddSearchBox(aToolBar);
		this.AddRightFilterButton(aToolBar);
		this.AddContextButton(aToolBar);
	}
	/// <inheritdoc/>
	protected override	void OnRefresh() {
		base.OnRefresh();

		_RefreshTotalAmount();
	}
	// Update the total amount status
	void _RefreshTotalAmount() {
		SetPrimaryStatusText(this.InvoicesView.StatusLabel, this.InvoicesView.StatusValueDisplayString, BankingTheme.GetBalanceColor(this.InvoicesView.StatusValue, false));
	}
}
