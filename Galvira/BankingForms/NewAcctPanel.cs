using System;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a new offline account: name, IBAN, currency and opening balance. Its object is the model that
	/// gets the account.
	/// </summary>
	public class NewAcctPanel : FormPanelImpl
	{
		/// <summary>The currencies offered (the first is the default).</summary>
		public static readonly string[] CURRENCIES = { "EUR", "USD", "GBP", "CHF", "JPY", "SEK", "NOK", "DKK", "PLN", "CZK" };

		private FormTextComponent m_aNameComp;
		private FormTextComponent m_aIBANComp;
		private FormSelectorComponent m_aCurrencyComp;
		private FormDecimalComponent m_aBalanceComp;

		/// <summary>
		/// Creates the form.
		/// </summary>
		public NewAcctPanel()
		{
			FormTitle = Txt.Get("NewAcctPanel_FormTitle");
		}

		/// <summary>The text of the button that adds the account.</summary>
		public override string FormSubmitButtonText
		{
			get { return Txt.Get("NewAcctPanel_Add"); }
		}

		/// <summary>
		/// Lays out the fields.
		/// </summary>
		protected override void OnFormCreate()
		{
			AddSmallText(Txt.Get("NewAcctPanel_BodyText"));

			m_aNameComp = AddTextComponent(Txt.Get("NewAcctPanel_NameLabel"));
			m_aNameComp.Mandatory = true;

			m_aIBANComp = AddTextComponent(Txt.Get("NewAcctPanel_IBANLabel"));

			m_aCurrencyComp = AddSelectorComponent(Txt.Get("NewAcctPanel_CurrencyLabel"));
			m_aCurrencyComp.AddStrings(CURRENCIES);
			m_aCurrencyComp.SelectedIndex = 0;

			m_aBalanceComp = AddDecimalComponent(Txt.Get("NewAcctPanel_BalanceLabel"));
			m_aBalanceComp.Decimals = 2;
		}

		/// <summary>
		/// Checks the IBAN (when given).
		/// </summary>
		protected override string OnFormValidate(object aObject)
		{
			string sIBAN = NormalizeIBAN(m_aIBANComp.Text);
			if (sIBAN.Length > 0 && !IsValidIBAN(sIBAN))
			{
				return Txt.Get("NewAcctPanel_IBANInvalid");
			}
			return null;
		}

		/// <summary>
		/// Adds the account to the model.
		/// </summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			Model aModel = (Model)aObject;
			string sCurrency = m_aCurrencyComp.SelectedIndex >= 0 ? CURRENCIES[m_aCurrencyComp.SelectedIndex] : CURRENCIES[0];
			aModel.AddOfflineAcct(m_aNameComp.Text, NormalizeIBAN(m_aIBANComp.Text), sCurrency, m_aBalanceComp.Amount);
			fnCloseForm();
		}

		/// <summary>
		/// The IBAN without blanks, in capitals.
		/// </summary>
		public static string NormalizeIBAN(string sIBAN)
		{
			return (sIBAN ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant();
		}

		/// <summary>
		/// True when the IBAN (without blanks) has a country code, check digits and a valid ISO 13616 checksum (mod 97).
		/// </summary>
		public static bool IsValidIBAN(string sIBAN)
		{
			if (sIBAN == null || sIBAN.Length < 15 || sIBAN.Length > 34
				|| !char.IsLetter(sIBAN[0]) || !char.IsLetter(sIBAN[1]) || !char.IsDigit(sIBAN[2]) || !char.IsDigit(sIBAN[3]))
			{
				return false;
			}
			string sRearranged = sIBAN.Substring(4) + sIBAN.Substring(0, 4);
			int nRemainder = 0;
			foreach (char ch in sRearranged)
			{
				int nValue;
				if (ch >= '0' && ch <= '9')
				{
					nValue = ch - '0';
					nRemainder = (nRemainder * 10 + nValue) % 97;
				}
				else if (ch >= 'A' && ch <= 'Z')
				{
					nValue = ch - 'A' + 10;
					nRemainder = (nRemainder * 100 + nValue) % 97;
				}
				else
				{
					return false;
				}
			}
			return nRemainder == 1;
		}
	}
}
