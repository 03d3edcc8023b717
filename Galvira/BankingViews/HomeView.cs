using System;
using System.Collections.Generic;
using System.Linq;
using Galvira.FinModel;

namespace Galvira.BankingViews
{
	/// <summary>The sidebar's rows: all accounts, then the accounts outside groups, then each group with its accounts (hidden accounts left out, collapsed groups without theirs).</summary>
	public class HomeView : IDisposable
	{
		private readonly Model m_aModel;
		private string m_sQuickSearchText;


		/// <summary>The sidebar of a model.</summary>
		/// <param name="aModel">The model</param>
		public HomeView(Model aModel)
		{
			m_aModel = aModel;
			m_aModel.Changed += Model_Changed;
			m_aModel.Notifications.Changed += Model_Changed;
		}


		/// <summary>Raised when the rows or their balances changed.</summary>
		public event EventHandler<EventArgs> Changed;


		/// <summary>The model.</summary>
		public Model Model
		{
			get { return m_aModel; }
		}


		/// <summary>The rows (the all-accounts row only when there is an account).</summary>
		public AcctChoice[] GetObjects()
		{
			List<AcctChoice> vRows = new List<AcctChoice>();
			if (m_aModel.Data.Accts.Count > 0)
			{
				vRows.Add(new AllAccts(m_aModel));
			}
			IEnumerable<AcctChoice> vChoices = AcctChoices.Build(m_aModel, false);
			if (!String.IsNullOrWhiteSpace(m_sQuickSearchText))
			{
				string sText = m_sQuickSearchText.Trim();
				vChoices = vChoices.Where(c => (c.ListPrimaryText ?? "").Contains(sText, StringComparison.CurrentCultureIgnoreCase) || (c.ListSecondaryText ?? "").Contains(sText, StringComparison.CurrentCultureIgnoreCase));
			}
			vRows.AddRange(vChoices);
			return vRows.ToArray();
		}


		/// <summary>Shows only the accounts and groups whose name or IBAN contains the text.</summary>
		public void QuickSearch(string sText, bool fImmediate)
		{
			m_sQuickSearchText = sText;
			Changed?.Invoke(this, EventArgs.Empty);
		}


		/// <summary>Stops listening to the model.</summary>
		public void Dispose()
		{
			m_aModel.Changed -= Model_Changed;
			m_aModel.Notifications.Changed -= Model_Changed;
		}


		private void Model_Changed(object sender, EventArgs e)
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}
}
