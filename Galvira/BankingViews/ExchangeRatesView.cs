/*
 * Lists the model's exchange rates, ordered by currency; the base view caches these rows, filters
 * them by the quick search and rebuilds them whenever the model changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The exchange rates.</summary>
	public class ExchangeRatesView : ModelObjectView<ExchangeRate>
	{
		/// <summary>
		/// The base quick search only checks these column identifiers, so a rate field left out
		/// here cannot be searched.
		/// </summary>
		private static readonly TableLayout g_aLayout = new TableLayout("CountryIcon:24", "Currency:80", "BaseCurrency:80", "Rate:100*", "Date:100");


		/// <summary>The view of a model.</summary>
		internal ExchangeRatesView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavExchangeRates_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<ExchangeRate> ProduceObjects()
		{
			// Evaluated only when the base cache is empty.
			return Model.Data.ExchangeRates.OrderBy(r => r.Currency);
		}
	}
}
