using System;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// An account's details (name, IBAN, currency, balance; read-only) and its settings: hidden, left out of the
	/// totals, left out of send and receive.
	/// </summary>
	public class AcctSettingsPanel : FormPanelImpl
	{
		private readonly bool m_fReadOnly;
		private FormTextComponent m_aNameComp;
		private FormTextComponent m_aIBANComp;
		private FormTextComponent m_aCurrencyComp;
		private FormTextComponent m_aBalanceComp;
		private FormCheckBoxComponent m_aHiddenComp;
		private FormCheckBoxComponent m_aExcludedFromSumComp;
		private FormCheckBoxComponent m_aOffDutyComp;

		/// <summary>
		/// Creates the form.
		/// </summary>
		/// <param name="fReadOnly">True to show the settings without changing them</param>
		public AcctSettingsPanel(bool fReadOnly)
		{
			m_fReadOnly = fReadOnly;
			FormTitle = Txt.Get("AcctSettingsPanel_FormTitle");
		}

		/// <summary>
		/// Lays out the fields.
		/// </summary>
		protected override void OnFormCreate()
		{
			m_aNameComp = _AddReadOnly("AcctSettingsPanel_NameLabel");
			m_aIBANComp = _AddReadOnly("AcctSettingsPanel_IBANLabel");
			m_aCurrencyComp = _AddReadOnly("AcctSettingsPanel_CurrencyLabel");
			m_aBalanceComp = _AddReadOnly("AcctSettingsPanel_BalanceLabel");
			m_aHiddenComp = AddCheckBoxComponent(null, Txt.Get("AcctSettingsPanel_Hidden"));
			m_aExcludedFromSumComp = AddCheckBoxComponent(null, Txt.Get("AcctSettingsPanel_ExcludedFromSum"));
			m_aOffDutyComp = AddCheckBoxComponent(null, Txt.Get("AcctSettingsPanel_OffDuty"));
			m_aHiddenComp.Enabled = m_aExcludedFromSumComp.Enabled = m_aOffDutyComp.Enabled = !m_fReadOnly;
		}

		/// <summary>
		/// Shows the account.
		/// </summary>
		protected override void OnFormFillIn(object aObject)
		{
			Acct aAcct = (Acct)aObject;
			m_aNameComp.Text = aAcct.AcctName ?? string.Empty;
			m_aIBANComp.Text = aAcct.IBAN ?? string.Empty;
			m_aCurrencyComp.Text = aAcct.CurrencyCode ?? string.Empty;
			m_aBalanceComp.Text = ModelAmount.FormatBalance(aAcct.Balance, aAcct.CurrencyCode);
			m_aHiddenComp.Checked = (aAcct.Flags & AcctFlags.Excluded) != 0;
			m_aExcludedFromSumComp.Checked = (aAcct.Flags & AcctFlags.ExcludedFromSum) != 0;
			m_aOffDutyComp.Checked = (aAcct.Flags & AcctFlags.OffDuty) != 0;
		}

		/// <summary>
		/// Sets the account's flags.
		/// </summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			if (!m_fReadOnly)
			{
				Acct aAcct = (Acct)aObject;
				AcctFlags nFlags = aAcct.Flags & ~(AcctFlags.Excluded | AcctFlags.ExcludedFromSum | AcctFlags.OffDuty);
				if (m_aHiddenComp.Checked) nFlags |= AcctFlags.Excluded;
				if (m_aExcludedFromSumComp.Checked) nFlags |= AcctFlags.ExcludedFromSum;
				if (m_aOffDutyComp.Checked) nFlags |= AcctFlags.OffDuty;
				aAcct.Flags = nFlags;
			}
			fnCloseForm();
		}

		private FormTextComponent _AddReadOnly(string sLabelKey)
		{
			FormTextComponent aComp = AddTextComponent(Txt.Get(sLabelKey));
			aComp.Enabled = false;
			return aComp;
		}
	}
}
