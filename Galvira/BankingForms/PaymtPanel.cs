using System;
using System.Globalization;
using System.Linq;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a payment, a standing order or a statement entry: date, counterparty (name, IBAN), purpose, amount,
	/// category (and the interval of a standing order, the colour flag of an entry). A new payment or standing order
	/// (not yet in the model) is added to its account and put into the outbox on submit; a new entry of an offline
	/// account is booked (the balance follows from the entries). Orders show their amount as a positive sum: a transfer
	/// and a standing order take money out, a direct debit brings it in.
	/// </summary>
	public class PaymtPanel : BankingPanel
	{
		private readonly Acct m_aAcct;
		private readonly bool m_fReadOnly;
		private FormTextComponent m_aDateComp, m_aNameComp, m_aIBANComp, m_aPurposeComp, m_aAmountComp, m_aCategoryComp, m_aIntervalComp;
		/// <summary>
		/// The selector's index is used directly as an index into this array, both when filling in
		/// and when submitting. AddStmtEntryFlags must therefore add the flags in exactly this
		/// order.
		/// </summary>
		private static readonly AcctStmtEntryFlag[] g_vFlags = BankingFormsHelper.StmtEntryFlags;
		private FormSelectorComponent m_aFlagComp;
		private Paymt m_aPaymt;

		/// <summary>Creates the form.</summary>
		/// <param name="aAcct">The account a new object goes to (an existing object keeps its own)</param>
		/// <param name="fReadOnly">True to show the object without changing it</param>
		public PaymtPanel(Acct aAcct, bool fReadOnly)
		{
			m_aAcct = aAcct;
			m_fReadOnly = fReadOnly;
		}

		/// <summary>Lays out the fields for the object's kind.</summary>
		protected override void OnFormCreate()
		{
			m_aDateComp = AddTextComponent(Txt.Get("PaymtPanel_Date"));
			m_aNameComp = AddTextComponent(Txt.Get("PaymtPanel_Name"));
			m_aIBANComp = AddTextComponent(Txt.Get("PaymtPanel_IBAN"));
			m_aPurposeComp = AddTextComponent(Txt.Get("PaymtPanel_Purpose"));
			m_aAmountComp = AddTextComponent(Txt.Get("PaymtPanel_Amount"));
			m_aIntervalComp = AddTextComponent(Txt.Get("PaymtPanel_Interval"));
			m_aCategoryComp = AddTextComponent(Txt.Get("PaymtPanel_Category"));
			m_aFlagComp = AddSelectorComponent(Txt.Get("PaymtPanel_Flag"));
			BankingFormsHelper.AddStmtEntryFlags(m_aFlagComp);
			// In read-only mode every field is disabled; a booked entry turns off more fields
			// later, in OnFormFillIn.
			m_aDateComp.Enabled = m_aNameComp.Enabled = m_aIBANComp.Enabled = m_aPurposeComp.Enabled = m_aAmountComp.Enabled = m_aIntervalComp.Enabled = !m_fReadOnly;
			m_aCategoryComp.Enabled = m_aFlagComp.Enabled = !m_fReadOnly;
		}

		/// <summary>Shows the object.</summary>
		protected override void OnFormFillIn(object aObject)
		{
			m_aPaymt = (Paymt)aObject;
			FormTitle = Txt.Get(m_aPaymt is AcctStmtEntry ? "Payments_StmtEntryTitle" : m_aPaymt is AcctSto ? "PaymtPanel_StoTitle" : "Payments_PaymtTitle");
			if (_IsBooked)
			{
				// an online account's entries come from the bank: only their category and flag are the user's
				m_aDateComp.Enabled = m_aNameComp.Enabled = m_aIBANComp.Enabled = m_aPurposeComp.Enabled = m_aAmountComp.Enabled = false;
			}
			m_aIntervalComp.Visible = m_aPaymt is AcctSto;
			m_aFlagComp.Visible = m_aPaymt is AcctStmtEntry;
			m_aDateComp.Text = m_aPaymt.Date == DateTime.MinValue ? string.Empty : m_aPaymt.Date.ToShortDateString();
			m_aNameComp.Text = m_aPaymt.Name ?? string.Empty;
			m_aIBANComp.Text = m_aPaymt.IBAN ?? string.Empty;
			m_aPurposeComp.Text = m_aPaymt.Purpose ?? string.Empty;
			// Orders show the amount without its sign, and a zero amount shows as an empty field.
			m_aAmountComp.Text = m_aPaymt.Amount == 0 ? string.Empty : ModelAmount.FormatAmount(_IsOrder ? Math.Abs(m_aPaymt.Amount) : m_aPaymt.Amount, 2);
			m_aIntervalComp.Text = (m_aPaymt as AcctSto)?.IntervalMonths.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
			m_aCategoryComp.Text = m_aPaymt.UserCategory ?? string.Empty;
			// A flag missing from the list gives an index of -1.
			m_aFlagComp.SelectedIndex = Array.IndexOf(g_vFlags, (m_aPaymt as AcctStmtEntry)?.Flag ?? AcctStmtEntryFlag.None);
		}

		/// <summary>The date, the amount, a name or purpose, and the IBAN of an order must be there.</summary>
		protected override string OnFormValidate(object aObject)
		{
			if (!_TryDate(out _))
			{
				return Txt.Get("PaymtPanel_DateInvalid");
			}
			if (String.IsNullOrWhiteSpace(m_aNameComp.Text) && String.IsNullOrWhiteSpace(m_aPurposeComp.Text))
			{
				return Txt.Get("PaymtPanel_NameMissing");
			}
			// decimal.MinValue from the parser counts as no amount at all.
			if (_Amount == 0 || _Amount == decimal.MinValue)
			{
				return Txt.Get("PaymtPanel_AmountMissing");
			}
			string sIBAN = NewAcctPanel.NormalizeIBAN(m_aIBANComp.Text);
			// An order needs a valid IBAN; on an entry the IBAN is checked only when one is given.
			if ((_IsOrder || sIBAN.Length > 0) && !NewAcctPanel.IsValidIBAN(sIBAN))
			{
				return Txt.Get("NewAcctPanel_IBANInvalid");
			}
			// A standing order's interval must be a whole number from 1 to 12 months.
			if (m_aPaymt is AcctSto && (!int.TryParse(m_aIntervalComp.Text, out int nMonths) || nMonths < 1 || nMonths > 12))
			{
				return Txt.Get("PaymtPanel_IntervalInvalid");
			}
			return null;
		}

		/// <summary>Takes the fields over; a new object is added to its account (an order also to the outbox).</summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			if (!m_fReadOnly)
			{
				Paymt aPaymt = (Paymt)aObject;
				Acct aAcct = aPaymt.Acct ?? m_aAcct;
				bool fNew = aPaymt.Parent == null;
				// The field writes sit between BeginUpdate and EndUpdate; a new object joins its
				// account only after EndUpdate.
				aPaymt.BeginUpdate();
				// Validation has already passed, so the date parses here.
				_TryDate(out DateTime tDate);
				aPaymt.m_Date = tDate;
				aPaymt.m_Name = m_aNameComp.Text?.Trim();
				aPaymt.m_IBAN = NewAcctPanel.NormalizeIBAN(m_aIBANComp.Text);
				aPaymt.m_Purpose = m_aPurposeComp.Text?.Trim();
				decimal dAmount = Math.Abs(_Amount);
				// An order's sign comes from its kind, not from what was typed: a direct debit is
				// stored as positive and any other order as negative. For example, 50 typed for a
				// transfer is stored as -50. An entry keeps the sign that was typed.
				aPaymt.m_Amount = !_IsOrder ? _Amount : ((aPaymt as AcctPaymt)?.Scheme == PaymtSchemeType.DebitScheme ? dAmount : -dAmount);
				aPaymt.m_sUserCategory = String.IsNullOrWhiteSpace(m_aCategoryComp.Text) ? null : m_aCategoryComp.Text.Trim();
				if (aPaymt is AcctSto aSto)
				{
					aSto.m_IntervalMonths = int.Parse(m_aIntervalComp.Text, CultureInfo.CurrentCulture);
				}
				if (aPaymt is AcctStmtEntry aEntry)
				{
					if (!_IsBooked)
					{
						// The value date follows the date only on entries that the bank has not
						// booked.
						aEntry.m_ValueDate = tDate;
					}
					// With no selection (-1), the first flag in the list is used.
					aEntry.m_Flag = g_vFlags[Math.Max(0, m_aFlagComp.SelectedIndex)];
				}
				aPaymt.EndUpdate();
				if (fNew && aAcct != null)
				{
					aAcct.AddNew(aPaymt);
				}
			}
			// The form closes in read-only mode too, with nothing written.
			fnCloseForm();
		}

		private decimal _Amount
		{
			get { return ModelAmount.ParseAmount(m_aAmountComp.Text ?? string.Empty); }
		}

		/// <summary>An online account's entry that the bank booked: only its category and flag are the user's.</summary>
		private bool _IsBooked
		{
			get { return m_aPaymt is AcctStmtEntry && m_aPaymt.Parent != null && (m_aPaymt.Acct?.IsOnlineAccount ?? false); }
		}

		private bool _IsOrder
		{
			get { return m_aPaymt is AcctPaymt || m_aPaymt is AcctSto; }
		}

		private bool _TryDate(out DateTime tDate)
		{
			string sText = m_aDateComp.Text?.Trim();
			return BankingFormsHelper.TryParseDate(sText, out tDate);
		}
	}
}
