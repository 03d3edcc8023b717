/*
 * Shows exchange rates as a header and a model table fed by ModelViewExchangeRatesTableSource. The
 * toolbar has print, sync, a right-side filter and context buttons.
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
	public sealed class  ViewExchangeRates : ViewBase
	{
		/// <summary>
		/// Holds the exchange rate table source for as long as the view exists.
		/// </summary>
		private BaseModelTableSource m_aStatementEntrySource;

		public ViewExchangeRates(ExchangeRatesView aExchangeRatesView, CGRect aFrame) :
			base(aFrame, ViewID.ExchangeRates, aExchangeRatesView)
		{
			AddHeaderView(ViewID.ExchangeRates);
			
			m_aStatementEntrySource = new ModelViewExchangeRatesTableSource(aExchangeRatesView, MainWindow);
			AddModelTableView(m_aStatementEntrySource);
			AddToolBar();
		}

		private ExchangeRatesView ExchangeRatesView
		{
			// Casts the model view handed to the base constructor back to ExchangeRatesView.
			get { return (ExchangeRatesView)ModelObjectView; }
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			AddSyncButton(aToolBar);
			AddRightFilterButton(aToolBar);
			AddContextButton(aToolBar);
		}
	}
}
