using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.FinModel;

namespace Galvira.BankingViews
{
	/// <summary>The search over all accounts' entries and payments: by text (name, purpose, IBAN, category) or by amount.</summary>
	public class SearchView : ModelObjectView<Paymt>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Date:80", "Acct:140", "Name:160", "Purpose:240*", "CategoryIcon:24", "Category:120", "Value:100");

		private string m_sSearchText;
		private bool m_fAmount;


		/// <summary>The view of a model.</summary>
		internal SearchView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.Search_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>The amount searched for (decimal.MinValue when the search is by text).</summary>
		public decimal SearchAmount
		{
			get { return m_fAmount ? ModelAmount.ParseAmount(m_sSearchText) : decimal.MinValue; }
		}


		/// <summary>The badge: how many were found.</summary>
		public override string BadgeText
		{
			get { return GetObjects().Length.ToString(CultureInfo.CurrentCulture); }
		}


		/// <summary>Searches again.</summary>
		/// <param name="sText">Text, or an amount</param>
		/// <param name="fAmount">True to search the text as an amount (its absolute value)</param>
		public void UpdateSearch(string sText, bool fAmount)
		{
			m_sSearchText = sText;
			m_fAmount = fAmount && ModelAmount.ParseAmount(sText) != decimal.MinValue;
			Refresh();
		}


		/// <summary>The entries and payments that match, newest first.</summary>
		protected override IEnumerable<Paymt> ProduceObjects()
		{
			if (String.IsNullOrWhiteSpace(m_sSearchText))
			{
				return Enumerable.Empty<Paymt>();
			}
			string sText = m_sSearchText.Trim();
			decimal dAmount = SearchAmount;
			IEnumerable<Paymt> vAll = Model.Data.Accts.SelectMany(a => a.Entries.Cast<Paymt>().Concat(a.m_vPaymts));
			return vAll.Where(p => m_fAmount ? Math.Abs(p.Amount) == Math.Abs(dAmount) : _Matches(p, sText)).OrderByDescending(p => p.Date);
		}


		private static bool _Matches(Paymt aPaymt, string sText)
		{
			return (aPaymt.Name ?? "").Contains(sText, StringComparison.CurrentCultureIgnoreCase)
				|| (aPaymt.Purpose ?? "").Contains(sText, StringComparison.CurrentCultureIgnoreCase)
				|| (aPaymt.IBAN ?? "").Replace(" ", "").Contains(sText.Replace(" ", ""), StringComparison.OrdinalIgnoreCase)
				|| (aPaymt.UserCategory ?? "").Contains(sText, StringComparison.CurrentCultureIgnoreCase);
		}
	}
}
