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
	/// The common part of the list views: the objects of the model (or of the chosen accounts) that the view shows,
	/// filtered by the quick search, refreshed when the model changes; no filter panel and no commands unless a view adds them.
	/// </summary>
	/// <typeparam name="T">The row type</typeparam>
	public abstract class ModelObjectView<T> : IModelObjectView where T : ModelObject
	{
		private readonly ViewID m_nViewID;
		private readonly Model m_aModel;
		private readonly AcctChoice m_aAcctChoice;
		private T[] m_vCache;
		private string m_sQuickSearchText;
		private bool m_fDisposed;


		/// <summary>A view of a model, for an account choice (may be null for the lists that are not per account).</summary>
		protected ModelObjectView(ViewID nViewID, AcctChoice aAcctChoice, Model aModel)
		{
			m_nViewID = nViewID;
			m_aAcctChoice = aAcctChoice;
			m_aModel = aModel ?? aAcctChoice?.Model;
			if (m_aModel != null)
			{
				m_aModel.Changed += Model_Changed;
			}
		}


		/// <summary>Raised when the view's objects changed.</summary>
		public event EventHandler<EventArgs> Changed;


		/// <summary>The view's id.</summary>
		public ViewID ViewID
		{
			get { return m_nViewID; }
		}


		/// <summary>The model.</summary>
		public Model Model
		{
			get { return m_aModel; }
		}


		/// <summary>The rows: the view's objects that match the quick search.</summary>
		public T[] GetObjects()
		{
			if (m_vCache == null)
			{
				IEnumerable<T> vObjects = ProduceObjects() ?? Enumerable.Empty<T>();
				if (!String.IsNullOrWhiteSpace(m_sQuickSearchText))
				{
					vObjects = vObjects.Where(o => MatchesQuickSearch(o, m_sQuickSearchText.Trim()));
				}
				m_vCache = vObjects.ToArray();
			}
			return m_vCache;
		}


		/// <summary>The columns of the view's table.</summary>
		public abstract TableLayout TableLayout { get; }


		/// <summary>The column the table is sorted by at first (null = the view's order).</summary>
		public virtual string SortColumn
		{
			get { return null; }
		}


		/// <summary>Where the table starts: at the top.</summary>
		public virtual TableScrollPosition DefaultScrollPosition
		{
			get { return TableScrollPosition.Top; }
		}


		/// <summary>The label of the status line (null = none).</summary>
		public virtual string StatusLabel
		{
			get { return null; }
		}


		/// <summary>The value of the status line as text.</summary>
		public virtual string StatusValueDisplayString
		{
			get { return null; }
		}


		/// <summary>The value of the status line.</summary>
		public virtual decimal StatusValue
		{
			get { return 0; }
		}


		/// <summary>The badge: the number of rows (null when there are none).</summary>
		public virtual string BadgeText
		{
			get
			{
				int nCount = GetObjects().Length;
				return (nCount > 0) ? nCount.ToString(CultureInfo.CurrentCulture) : null;
			}
		}


		/// <summary>The quick search text.</summary>
		public string QuickSearchText
		{
			get { return m_sQuickSearchText; }
		}


		/// <summary>Filters the rows by a text (in any cell of the row; an amount also matches by value).</summary>
		public void QuickSearch(string sText, bool fImmediate)
		{
			if (sText == m_sQuickSearchText)
			{
				return;
			}
			m_sQuickSearchText = sText;
			Refresh();
		}


		/// <summary>No filter panel unless a view has one.</summary>
		public virtual ModelObjectFilterPanelState FilterPanelState
		{
			get { return ModelObjectFilterPanelState.None; }
		}


		/// <summary>The object the filter panel edits (none).</summary>
		public virtual object FilterPanelObject
		{
			get { return null; }
		}


		/// <summary>The filter panel (none).</summary>
		public virtual FormPanel CreateFilterPanel()
		{
			return null;
		}


		/// <summary>True while the filter panel is collapsed.</summary>
		public bool FilterCollapsed { get; set; } = true;


		/// <summary>Drops the filter (and the quick search).</summary>
		public virtual void ClearFilter()
		{
			m_sQuickSearchText = null;
			Refresh();
		}


		/// <summary>Restores the view's state of this session (nothing is kept between views here).</summary>
		public virtual void LoadSessionState()
		{
		}


		/// <summary>Keeps the view's state for this session (nothing is kept between views here).</summary>
		public virtual void SaveSessionState()
		{
		}


		/// <summary>The "new" command (none unless a view has one).</summary>
		public virtual CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			return null;
		}


		/// <summary>Send and receive for the view's accounts (the account tabs, accounts and rates lists show it; disabled without a bank contact).</summary>
		public virtual Command GetSendReceiveCommand(IBankingFormHost aHost)
		{
			return new ModelViewCommand("ModelObjectView_SendReceive", "ToolRundruf", aHost, o => Banking.SendReceiveAccts(aHost, AcctChoice?.GetChosenAccts()), () => Model.Contacts.Count > 0);
		}


		/// <summary>The check-all command (none unless a view has one).</summary>
		public virtual Command GetCheckAllCommand(IBankingFormHost aHost)
		{
			return null;
		}


		/// <summary>The expand-all command (none unless a view has one).</summary>
		public virtual Command GetExpandAllCommand(IBankingFormHost aHost)
		{
			return null;
		}


		/// <summary>The filter command (none unless a view has one).</summary>
		public virtual CommandInfo GetFilterCommand(IFormHost aHost)
		{
			return null;
		}


		/// <summary>Stops listening to the model.</summary>
		public virtual void Dispose()
		{
			if (!m_fDisposed && m_aModel != null)
			{
				m_aModel.Changed -= Model_Changed;
			}
			m_fDisposed = true;
		}


		/// <summary>The account choice the view shows (null for the lists not per account).</summary>
		internal AcctChoice AcctChoice
		{
			get { return m_aAcctChoice; }
		}


		/// <summary>The accounts of the view's choice (every shown account when it has none).</summary>
		internal Acct[] ChosenAccts
		{
			get { return (m_aAcctChoice != null) ? m_aAcctChoice.GetChosenAccts() : m_aModel.Accts.GetAccts(AcctTypes.All, false, true); }
		}


		/// <summary>The currency of the view's chosen accounts (the first one's; null when none is chosen).</summary>
		internal string ChosenCurrencyCode
		{
			get { return ChosenAccts.Select(a => a.CurrencyCode).FirstOrDefault(); }
		}


		/// <summary>An amount in the chosen currency, converted as the all-accounts total converts (nothing when no rate converts it).</summary>
		internal decimal ToChosenCurrency(decimal dAmount, string sCurrency)
		{
			return ExchangeRate.Convert(Model, dAmount, sCurrency, ChosenCurrencyCode) ?? 0m;
		}


		/// <summary>The view's objects, before the quick search.</summary>
		protected abstract IEnumerable<T> ProduceObjects();


		/// <summary>True when a cell of the row contains the text, or the text is an amount equal to an amount of the row.</summary>
		protected virtual bool MatchesQuickSearch(T aObject, string sText)
		{
			decimal dAmount = ModelAmount.ParseAmount(sText);
			foreach (TableColumn aColumn in TableLayout.Columns)
			{
				object oValue = aObject.GetTableValue(aColumn.Identifier);
				if (oValue is decimal && dAmount != decimal.MinValue)
				{
					if (Math.Abs((decimal)oValue) == Math.Abs(dAmount))
					{
						return true;
					}
				}
				else if (oValue is string && ((string)oValue).Contains(sText, StringComparison.CurrentCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>Drops the rows' cache and tells the table.</summary>
		protected void Refresh()
		{
			m_vCache = null;
			Changed?.Invoke(this, EventArgs.Empty);
		}


		private void Model_Changed(object sender, EventArgs e)
		{
			Refresh();
		}
	}
}
