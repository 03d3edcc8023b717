using System;
using System.Collections.Generic;
using System.Linq;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>The form that chooses the accounts the category totals add up: one check box per account.</summary>
	public class ChooseAcctsPanel : FormPanelImpl
	{
		private readonly Acct[] m_vAccts;
		private readonly List<FormCheckBoxComponent> m_vBoxes = new List<FormCheckBoxComponent>();

		/// <summary>Creates the form over the accounts offered.</summary>
		public ChooseAcctsPanel(Acct[] vAccts)
		{
			m_vAccts = vAccts;
			FormTitle = Txt.Get("ChooseAcctsPanel_FormTitle");
		}

		/// <summary>One check box per account.</summary>
		protected override void OnFormCreate()
		{
			foreach (Acct aAcct in m_vAccts)
			{
				m_vBoxes.Add(AddCheckBoxComponent(null, aAcct.AcctName));
			}
		}

		/// <summary>Checks the accounts the totals add up now.</summary>
		protected override void OnFormFillIn(object aObject)
		{
			Acct[] vChosen = ((CategoryTotalsView)aObject).TotalsAccts;
			for (int i = 0; i < m_vAccts.Length; i++)
			{
				m_vBoxes[i].Checked = vChosen.Contains(m_vAccts[i]);
			}
		}

		/// <summary>At least one account.</summary>
		protected override string OnFormValidate(object aObject)
		{
			return m_vBoxes.Any(b => b.Checked) ? null : Txt.Get("ChooseAcctsPanel_NoAcct");
		}

		/// <summary>The totals add up the checked accounts.</summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			((CategoryTotalsView)aObject).TotalsAccts = m_vAccts.Where((a, i) => m_vBoxes[i].Checked).ToArray();
			fnCloseForm();
		}
	}
}
