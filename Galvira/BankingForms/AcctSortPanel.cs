using System;
using System.Collections.Generic;
using System.Linq;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Resets the grouping of the accounts: no groups (all accounts alone, sorted by name), or one group per currency,
	/// or one group per country of the IBAN.
	/// </summary>
	public class AcctSortPanel : FormPanelImpl
	{
		/// <summary>The ways of grouping, in the order of the choice.</summary>
		public enum Grouping
		{
			/// <summary>No groups.</summary>
			None,
			/// <summary>One group per currency.</summary>
			ByCurrency,
			/// <summary>One group per country of the IBAN (accounts without IBAN stay alone).</summary>
			ByCountry,
		}

		private readonly Model m_aModel;
		private FormSelectorComponent m_aGroupingComp;

		/// <summary>
		/// Creates the form for a model.
		/// </summary>
		/// <param name="aModel">The model whose accounts are grouped</param>
		public AcctSortPanel(Model aModel)
		{
			m_aModel = aModel;
			FormTitle = Txt.Get("AcctSortPanel_FormTitle");
		}

		/// <summary>The text of the button that applies the grouping.</summary>
		public override string FormSubmitButtonText
		{
			get { return Txt.Get("AcctSortPanel_Apply"); }
		}

		/// <summary>
		/// The choice of grouping.
		/// </summary>
		protected override void OnFormCreate()
		{
			AddSmallText(Txt.Get("AcctSortPanel_BodyText"));
			m_aGroupingComp = AddSelectorComponent(Txt.Get("AcctSortPanel_GroupingLabel"));
			foreach (Grouping nGrouping in Enum.GetValues(typeof(Grouping)))
			{
				m_aGroupingComp.AddItem(Txt.Get("AcctSortPanel_" + nGrouping), nGrouping);
			}
			m_aGroupingComp.SelectedIndex = 0;
		}

		/// <summary>
		/// Applies the chosen grouping.
		/// </summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			Apply(m_aModel, m_aGroupingComp.SelectedIndex < 0 ? Grouping.None : (Grouping)m_aGroupingComp.SelectedIndex);
			fnCloseForm();
		}

		/// <summary>
		/// Drops the groups, then (unless None) makes one group per key of the accounts.
		/// </summary>
		public static void Apply(Model aModel, Grouping nGrouping)
		{
			aModel.Groups.ResetGrouping();
			if (nGrouping == Grouping.None)
			{
				return;
			}
			Acct[] vAccts = aModel.Accts.GetAccts(AcctTypes.All, true, true);
			Func<Acct, string> fnKey = nGrouping == Grouping.ByCurrency
				? (a => a.CurrencyCode)
				: (a => string.IsNullOrEmpty(a.IBAN) || a.IBAN.Length < 2 ? null : a.IBAN.Substring(0, 2).ToUpperInvariant());
			aModel.Accts.BeginUpdate();
			foreach (IGrouping<string, Acct> vGroup in vAccts.Where(a => fnKey(a) != null).GroupBy(fnKey).OrderBy(g => g.Key, StringComparer.Ordinal))
			{
				AcctGroup aGroup = new AcctGroup(aModel);
				aGroup.GroupName = vGroup.Key;
				aModel.Groups.Add(aGroup);
				foreach (Acct aAcct in vGroup)
				{
					aAcct.GroupOID = aGroup.OID;
				}
			}
			aModel.Accts.EndUpdate();
		}
	}
}
