/*
 * Builds the payer list view from a header, a table fed by ModelPayersTableSource, and a toolbar
 * with print, search and context buttons; it has no filter button and sets no status line.
 */
using CoreGraphics;
using AppKit;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared;

/// <summary>
/// ViewPayer
/// </summary>
public class ViewPayer : ViewBase {

	/// <summary>
	/// Constructor
	/// </summary>
	public ViewPayer(PayersView aPayeesView, CGRect aFrame)
		: base(aFrame, ViewID.PayersView, aPayeesView) {
		// Configure this view
		this.AddHeaderView(ViewID.PayersView);
		this.AddModelTableView(new ModelPayersTableSource(aPayeesView));
		AddToolBar();
	}
	/// <inheritdoc/>
	protected override void OnAddToolBar(ShinyToolbar aToolBar) {
		AddPrintButton(aToolBar);
		this.AddSearchBox(aToolBar);
		this.AddContextButton(aToolBar);
	}
}
