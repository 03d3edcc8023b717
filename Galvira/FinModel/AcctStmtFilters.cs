using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>The saved statement filters of the model (Model.Filters) and the preset ones.</summary>
	public class AcctStmtFilters : ModelObject, IEnumerable<AcctStmtFilter>
	{
		internal AcctStmtFilters(Model aModel)
		{
			m_aModel = aModel;
		}


		/// <summary>Raised when a filter is added or removed.</summary>
		public event EventHandler Changed;


		/// <summary>How many saved filters there are.</summary>
		public int Count
		{
			get { return Model.Data.Filters.Count; }
		}


		/// <summary>The preset filters: this month, last month, this year, money in, money out.</summary>
		public AcctStmtFilter[] PresetFilters
		{
			get
			{
				DateTime tToday = DateTime.Today;
				DateTime tMonth = new DateTime(tToday.Year, tToday.Month, 1);
				return new AcctStmtFilter[]
				{
					_Preset("AcctStmtFilters_ThisMonth", f => { f.m_FromDate = tMonth; }),
					_Preset("AcctStmtFilters_LastMonth", f => { f.m_FromDate = tMonth.AddMonths(-1); f.m_ToDate = tMonth.AddDays(-1); }),
					_Preset("AcctStmtFilters_ThisYear", f => { f.m_FromDate = new DateTime(tToday.Year, 1, 1); }),
					_Preset("AcctStmtFilters_MoneyIn", f => { f.m_MinAmount = 0.01m; }),
					_Preset("AcctStmtFilters_MoneyOut", f => { f.m_MaxAmount = -0.01m; })
				};
			}
		}


		/// <summary>Saves a filter under its name.</summary>
		/// <param name="aFilter">The filter</param>
		public void Add(AcctStmtFilter aFilter)
		{
			if (aFilter == null || Model.Data.Filters.Contains(aFilter))
			{
				return;
			}
			Model.Data.Filters.Add(aFilter);
			aFilter.Attach(Model, this);
			Model.OnModified();
			Changed?.Invoke(this, EventArgs.Empty);
		}


		/// <summary>The saved filters.</summary>
		public IEnumerator<AcctStmtFilter> GetEnumerator()
		{
			return Model.Data.Filters.ToList().GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		private AcctStmtFilter _Preset(string sKey, Action<AcctStmtFilter> aSetup)
		{
			AcctStmtFilter aFilter = new AcctStmtFilter(Model);
			aFilter.m_FilterName = Txt.Get(sKey);
			aFilter.m_nOID = -1 - (sKey.GetHashCode() & 0xFFFF);	// the filter menu tells presets apart by OID (saved filters have positive ones)
			aSetup(aFilter);
			return aFilter;
		}


		/// <summary>The list always belongs to the model.</summary>
		internal override bool IsAttached
		{
			get { return true; }
		}
	}
}
