/*
 * Shows pay checks in a model table fed by ModelViewPayCheckTableSource, with print, sync and
 * context toolbar buttons.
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
	public class  ViewPayCheck : ViewBase
	{
		private ModelViewPayCheckTableSource m_aPayCheckSource;

		public ViewPayCheck(AcctPayChecksView aPayChecksView, CGRect aFrame) :
			base(aFrame, ViewID.PayChecks, aPayChecksView)
		{
			m_aPayCheckSource = new ModelViewPayCheckTableSource(aPayChecksView, MainWindow);
			// Tells the base class not to dispose the AcctPayChecksView when this view is removed.
			DenyDisposeModelObjectView = true;
			AddModelTableView(m_aPayCheckSource);
			AddToolBar();
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			AddSyncButton(aToolBar);
			AddContextButton(aToolBar);
		}
	}
}
