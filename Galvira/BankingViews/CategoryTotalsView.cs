using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>
	/// The category totals of a period (a month at first) over the chosen accounts' entries: income and expenses per category,
	/// each bucket with its sum and the budget rating; categories expand to their subcategories and entries.
	/// </summary>
	public class CategoryTotalsView : ModelObjectView<CategoryTotalsItem>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("CategoryTree:300*", "BudgetRating:24", "Value:110");

		private readonly HashSet<string> m_vExpanded = new HashSet<string>();
		private DateTime m_tStart;
		private DateTime m_tEnd;
		private string m_sRangeTitle;
		private Acct[] m_vChosenAccts;


		/// <summary>The view of a model (the accounts of a choice).</summary>
		internal CategoryTotalsView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavCategoryTotals_V0, aAcctChoice, aModel)
		{
			DateTime tToday = DateTime.Today;
			_SetRange(new DateTime(tToday.Year, tToday.Month, 1), new DateTime(tToday.Year, tToday.Month, 1).AddMonths(1).AddDays(-1), null);
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>The row selected in the table (kept across recalculations).</summary>
		public CategoryTotalsItem SelectedItem { get; set; }


		/// <summary>The period shown.</summary>
		public CategoryTotalsSelection CurrentSelection
		{
			get { return new CategoryTotalsSelection(m_sRangeTitle, m_tStart, m_tEnd); }
		}


		/// <summary>The rows of the period (for the charts).</summary>
		public CategoryTotalsItem[] CategoryTotals
		{
			get { return GetObjects(); }
		}


		/// <summary>The chart heading's icon: the selected category's.</summary>
		public string ChartHeaderIconName
		{
			get { return SelectedItem?.Category?.IconName; }
		}


		/// <summary>The chart heading: the selected category, else the period.</summary>
		public string ChartHeaderText
		{
			get { return SelectedItem?.Category?.FullName ?? m_sRangeTitle; }
		}


		/// <summary>"Balance" of the period.</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("CategoryTotalsView_Balance"); }
		}


		/// <summary>The period's balance with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, _TotalsCurrency); }
		}


		/// <summary>Income minus expenses of the period, in the chosen currency.</summary>
		public override decimal StatusValue
		{
			get { return _Sum(_Entries()); }
		}


		/// <summary>Adds up the period again.</summary>
		public void Calculate()
		{
			Refresh();
		}


		/// <summary>Shows another period.</summary>
		/// <param name="tStart">First day</param>
		/// <param name="tEnd">Last day</param>
		/// <param name="sTitle">The period's name (null: made from the dates)</param>
		public void SelectRange(DateTime tStart, DateTime tEnd, string sTitle)
		{
			_SetRange(tStart, tEnd, sTitle);
			Refresh();
		}


		/// <summary>Shows a category's subcategories and entries; false when it was expanded already.</summary>
		public bool Expand(CategoryTotalsBucket nBucket, Category aCategory)
		{
			if (!m_vExpanded.Add(_Key(nBucket, aCategory)))
			{
				return false;
			}
			Refresh();
			return true;
		}


		/// <summary>Hides a category's subcategories and entries; false when it was collapsed already.</summary>
		public bool Collapse(CategoryTotalsBucket nBucket, Category aCategory)
		{
			if (!m_vExpanded.Remove(_Key(nBucket, aCategory)))
			{
				return false;
			}
			Refresh();
			return true;
		}


		/// <summary>Expands or collapses a category.</summary>
		public void ToggleExpanded(CategoryTotalsBucket nBucket, Category aCategory)
		{
			if (!Expand(nBucket, aCategory))
			{
				Collapse(nBucket, aCategory);
			}
		}


		/// <summary>The menu of periods: this month, last month, this quarter, this year, last year.</summary>
		public CommandStrip GetTotalsRangeMenu(IBankingFormHost aHost)
		{
			DateTime tToday = DateTime.Today;
			DateTime tMonth = new DateTime(tToday.Year, tToday.Month, 1);
			DateTime tQuarter = new DateTime(tToday.Year, (tToday.Month - 1) / 3 * 3 + 1, 1);
			DateTime tYear = new DateTime(tToday.Year, 1, 1);
			CommandStrip aStrip = new CommandStrip("CategoryTotalsView_Ranges", aHost);
			aStrip.Add(new ModelViewCommand("CategoryTotalsView_ThisMonth", null, aHost, o => SelectRange(tMonth, tMonth.AddMonths(1).AddDays(-1), null)));
			aStrip.Add(new ModelViewCommand("CategoryTotalsView_LastMonth", null, aHost, o => SelectRange(tMonth.AddMonths(-1), tMonth.AddDays(-1), null)));
			aStrip.Add(new ModelViewCommand("CategoryTotalsView_ThisQuarter", null, aHost, o => SelectRange(tQuarter, tQuarter.AddMonths(3).AddDays(-1), null)));
			aStrip.Add(new ModelViewCommand("CategoryTotalsView_ThisYear", null, aHost, o => SelectRange(tYear, tYear.AddYears(1).AddDays(-1), null)));
			aStrip.Add(new ModelViewCommand("CategoryTotalsView_LastYear", null, aHost, o => SelectRange(tYear.AddYears(-1), tYear.AddDays(-1), null)));
			return aStrip;
		}


		/// <summary>The command that chooses the accounts to add up (a form with a check box per account).</summary>
		public static Command GetChooseAcctsButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("CategoryTotalsView_ChooseAccts", "ToolAccounts", aHost, o =>
			{
				if (o is CategoryTotalsView aView)
				{
					aHost.ShowForm(new ChooseAcctsPanel(aView.Model.Accts.GetAccts(AcctTypes.All, false, true)), aView, FormMode.OkCancel);
				}
			});
		}


		/// <summary>The accounts whose entries are added up: the sidebar's choice until accounts are chosen.</summary>
		public Acct[] TotalsAccts
		{
			get { return m_vChosenAccts ?? ChosenAccts; }
			set { m_vChosenAccts = value; Refresh(); }
		}


		/// <summary>The command that shows the period before (of the same length).</summary>
		public static Command GetPrevRangeButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("CategoryTotalsView_Prev", "ChevronLeft", aHost, o => (o as CategoryTotalsView)?._Shift(-1));
		}


		/// <summary>The command that shows the period after (of the same length).</summary>
		public static Command GetNextRangeButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("CategoryTotalsView_Next", "ChevronRight", aHost, o => (o as CategoryTotalsView)?._Shift(1));
		}


		/// <summary>The rows: per bucket a heading, the categories (expanded ones with their subcategories or entries) and the sum; then the balance.</summary>
		protected override IEnumerable<CategoryTotalsItem> ProduceObjects()
		{
			List<CategoryTotalsItem> vItems = new List<CategoryTotalsItem>();
			AcctStmtEntry[] vEntries = _Entries().ToArray();
			foreach (CategoryTotalsBucket nBucket in new CategoryTotalsBucket[] { CategoryTotalsBucket.Income, CategoryTotalsBucket.Expense })
			{
				CategoryTotalsItemType nType = (nBucket == CategoryTotalsBucket.Income) ? CategoryTotalsItemType.Income : CategoryTotalsItemType.Expense;
				AcctStmtEntry[] vBucket = vEntries.Where(e => (nBucket == CategoryTotalsBucket.Income) == (e.Amount > 0)).ToArray();
				vItems.Add(new CategoryTotalsItem(nType, nBucket, null, null, Txt.Get("CategoryTotalsView_" + nBucket.ToString()), _Sum(vBucket), 0, true, CategoryTotalsBudgetRating.None));
				_AddLevel(vItems, nBucket, nType, vBucket, null, 0);
				if (vBucket.Length == 0)
				{
					vItems.Add(new CategoryTotalsItem(CategoryTotalsItemType.PlaceholderItem, nBucket, null, null, Txt.Get("CategoryTotalsView_Nothing"), 0, 1, false, CategoryTotalsBudgetRating.None));
				}
			}
			vItems.Add(new CategoryTotalsItem(CategoryTotalsItemType.Summary, CategoryTotalsBucket.Income, null, null, Txt.Get("CategoryTotalsView_Balance"), _Sum(vEntries), 0, false, CategoryTotalsBudgetRating.None));
			return vItems;
		}


		private void _AddLevel(List<CategoryTotalsItem> vItems, CategoryTotalsBucket nBucket, CategoryTotalsItemType nType, AcctStmtEntry[] vEntries, string sParent, int nLevel)
		{
			// the entries' categories at this level (the next name part below the parent; "no category" at the top)
			IEnumerable<IGrouping<string, AcctStmtEntry>> vGroups = vEntries.GroupBy(e => _PartAt(e.UserCategory, nLevel)).OrderBy(g => g.Key ?? "\uffff", StringComparer.CurrentCultureIgnoreCase);
			foreach (IGrouping<string, AcctStmtEntry> vGroup in vGroups)
			{
				string sFullName = (vGroup.Key == null) ? null : (sParent == null ? vGroup.Key : sParent + ":" + vGroup.Key);
				Category aCategory = (sFullName == null) ? new Category(Categories.NeedCategoryName) : (Model.Categories.Find(sFullName) ?? new Category(sFullName));
				decimal dTotal = _Sum(vGroup);
				vItems.Add(new CategoryTotalsItem(nType, nBucket, aCategory, null, (sFullName == null) ? Categories.NeedCategoryName : vGroup.Key, dTotal, nLevel + 1, false, _Rating(aCategory, dTotal)));
				if (!m_vExpanded.Contains(_Key(nBucket, aCategory)))
				{
					continue;
				}
				AcctStmtEntry[] vDeeper = vGroup.Where(e => sFullName != null && _PartAt(e.UserCategory, nLevel + 1) != null).ToArray();
				if (vDeeper.Length > 0)
				{
					_AddLevel(vItems, nBucket, nType, vDeeper, sFullName, nLevel + 1);
				}
				foreach (AcctStmtEntry aEntry in vGroup.Except(vDeeper).OrderBy(e => e.Date))
				{
					vItems.Add(new CategoryTotalsItem(nType, nBucket, aCategory, aEntry, aEntry.Caption, aEntry.Amount, nLevel + 2, false, CategoryTotalsBudgetRating.None));
				}
			}
		}


		private CategoryTotalsBudgetRating _Rating(Category aCategory, decimal dTotal)
		{
			if (aCategory == null || !aCategory.Budget.HasValue || aCategory.Budget.Value == 0)
			{
				return CategoryTotalsBudgetRating.None;
			}
			decimal dMonths = Math.Max(1, ((m_tEnd.Year - m_tStart.Year) * 12 + m_tEnd.Month - m_tStart.Month + 1));
			decimal dRatio = Math.Abs(dTotal) / (Math.Abs(aCategory.Budget.Value) * dMonths);
			return (dRatio <= 1) ? CategoryTotalsBudgetRating.UnderBudget : (dRatio <= 1.1m) ? CategoryTotalsBudgetRating.OverBudget : CategoryTotalsBudgetRating.FarOverBudget;
		}


		private static string _PartAt(string sCategory, int nLevel)
		{
			if (String.IsNullOrEmpty(sCategory))
			{
				return null;
			}
			string[] vParts = sCategory.Split(':');
			return (nLevel < vParts.Length) ? vParts[nLevel].Trim() : null;
		}


		private static string _Key(CategoryTotalsBucket nBucket, Category aCategory)
		{
			return nBucket.ToString() + "|" + (aCategory?.FullName ?? String.Empty);
		}


		private IEnumerable<AcctStmtEntry> _Entries()
		{
			Acct[] vAccts = TotalsAccts;
			return vAccts.Where(a => !a.ExcludeFromTotals || vAccts.Length == 1 || m_vChosenAccts != null).SelectMany(a => a.Entries).Where(e => e.Date >= m_tStart && e.Date <= m_tEnd);
		}


		/// <summary>The currency of the totals: the first added-up account's.</summary>
		private string _TotalsCurrency
		{
			get { return TotalsAccts.Select(a => a.CurrencyCode).FirstOrDefault(); }
		}


		/// <summary>The entries' sum in the currency of the totals, converted by the wallet's rates.</summary>
		private decimal _Sum(IEnumerable<AcctStmtEntry> vEntries)
		{
			string sCurrency = _TotalsCurrency;
			return vEntries.Sum(e => ExchangeRate.Convert(Model, e.Amount, e.CurrencyCode, sCurrency) ?? 0m);
		}


		private void _Shift(int nDirection)
		{
			bool fMonths = m_tStart.Day == 1 && m_tEnd.AddDays(1).Day == 1;
			if (fMonths)
			{
				int nMonths = (m_tEnd.Year - m_tStart.Year) * 12 + m_tEnd.Month - m_tStart.Month + 1;
				DateTime tStart = m_tStart.AddMonths(nDirection * nMonths);
				SelectRange(tStart, tStart.AddMonths(nMonths).AddDays(-1), null);
			}
			else
			{
				TimeSpan aLength = m_tEnd - m_tStart + TimeSpan.FromDays(1);
				SelectRange(m_tStart + nDirection * aLength, m_tEnd + nDirection * aLength, null);
			}
		}


		private void _SetRange(DateTime tStart, DateTime tEnd, string sTitle)
		{
			m_tStart = tStart.Date;
			m_tEnd = tEnd.Date;
			if (sTitle == null)
			{
				bool fMonth = m_tStart.Day == 1 && m_tEnd == m_tStart.AddMonths(1).AddDays(-1);
				bool fYear = m_tStart.Day == 1 && m_tStart.Month == 1 && m_tEnd == m_tStart.AddYears(1).AddDays(-1);
				sTitle = fYear ? m_tStart.Year.ToString(CultureInfo.CurrentCulture)
					: fMonth ? m_tStart.ToString("MMMM yyyy", CultureInfo.CurrentCulture)
					: m_tStart.ToString("d", CultureInfo.CurrentCulture) + " – " + m_tEnd.ToString("d", CultureInfo.CurrentCulture);
			}
			m_sRangeTitle = sTitle;
		}
	}
}
