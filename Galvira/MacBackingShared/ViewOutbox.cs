/*
 * Shows the outbox table under a header, with a toolbar of print, check-all, a send command, a
 * search box and a context button.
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
	public class  ViewOutbox : ViewBase
	{
		private BaseModelTableSource m_aStatementEntrySource;

		public ViewOutbox(OutboxView aOutboxView, CGRect aFrame) :
			base(aFrame, ViewID.Outbox, aOutboxView)
		{
			AddHeaderView(ViewID.Outbox);
			
			m_aStatementEntrySource = new ModelViewOutboxTableSource(aOutboxView, MainWindow);
			AddModelTableView(m_aStatementEntrySource);
			AddToolBar();
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			// Buttons appear in call order. The send command is produced by the OutboxView against
			// the form host.
			AddPrintButton(aToolBar);
			// CheckAll
			AddCheckAll(aToolBar);
			
			// Submit Button
			AddLeftCommandButton(((OutboxView)ModelObjectView).ProduceSendCommand(BankingFormHost));
				
			// Search
			AddSearchBox(aToolBar);
			AddContextButton(aToolBar);
		}
	}
}
