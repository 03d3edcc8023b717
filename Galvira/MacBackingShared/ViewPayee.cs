/*
 * Shows payees with a header, a table fed by ModelViewPayeesTableSource, and print, search and
 * context toolbar buttons.
 */
using AppKit;
using CoreGraphics;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public class ViewPayee : ViewBase
	{
		public ViewPayee(PayeesView aPayeesView, CGRect aFrame) :
			base(aFrame, ViewID.Payees, aPayeesView)
		{
			AddHeaderView(ViewID.Payees);
			AddModelTableView(new ModelViewPayeesTableSource(aPayeesView, MainWindow));
			AddToolBar();
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			AddSearchBox(aToolBar);
			AddContextButton(aToolBar);
		}
	}
}
