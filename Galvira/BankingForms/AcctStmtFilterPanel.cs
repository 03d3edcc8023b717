/*
 * Keeps one statement filter object in step with the panel's fields. OnFormFillIn copies the
 * filter into the fields, and every later edit runs _Apply, through OnFormModified or the flag
 * selector's change event. _Apply rewrites all of the filter's fields from the texts and passes
 * that same object to the view's callback. _Save applies first, then adds a clone to the model's
 * filters. Blank or unreadable fields become null.
 */
using System;
using System.Globalization;
using System.Linq;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The statement's filter panel (beside the table): text, date range, amount range, colour flag and category.
	/// Each change applies at once (the view shows the matching entries); "Save filter" keeps it under its name in the
	/// model's filters (the filter menu lists them).
	/// </summary>
	public class AcctStmtFilterPanel : FormPanelImpl
	{
		/// <summary>
		/// The flag selector's index 0 is the "any flag" entry, so index i stands for g_vFlags[i -
		/// 1]. For example, index 3 is g_vFlags[2]. This only holds because AddStmtEntryFlags adds
		/// the names in this same order.
		/// </summary>
		private static readonly AcctStmtEntryFlag[] g_vFlags = BankingFormsHelper.StmtEntryFlags;
		private readonly Action<AcctStmtFilter> m_fnApply;
		private FormTextComponent m_aNameComp, m_aTextComp, m_aFromComp, m_aToComp, m_aMinComp, m_aMaxComp, m_aCategoryComp;
		private FormSelectorComponent m_aFlagComp;
		private AcctStmtFilter m_aFilter;
		private bool m_fFilling;

		/// <summary>Creates the panel; the filter is handed to the view after each change.</summary>
		public AcctStmtFilterPanel(Action<AcctStmtFilter> fnApply)
		{
			m_fnApply = fnApply;
			FormTitle = Txt.Get("AcctStmtFilterPanel_Title");
		}

		/// <summary>Lays out the fields.</summary>
		protected override void OnFormCreate()
		{
			m_aNameComp = AddTextComponent(Txt.Get("AcctStmtFilterPanel_Name"));
			m_aTextComp = AddTextComponent(Txt.Get("AcctStmtFilterPanel_Text"));
			m_aFromComp = AddTextComponent(Txt.Get("AcctStmtFilterPanel_From"));
			m_aToComp = AddTextComponent(Txt.Get("AcctStmtFilterPanel_To"));
			m_aMinComp = AddTextComponent(Txt.Get("AcctStmtFilterPanel_Min"));
			m_aMaxComp = AddTextComponent(Txt.Get("AcctStmtFilterPanel_Max"));
			m_aFlagComp = AddSelectorComponent(Txt.Get("PaymtPanel_Flag"));
			m_aFlagComp.AddString(Txt.Get("AcctStmtFilterPanel_AnyFlag"));
			BankingFormsHelper.AddStmtEntryFlags(m_aFlagComp);
			m_aFlagComp.SelectedIndexChanged += (s, e) => _Apply();
			m_aCategoryComp = AddTextComponent(Txt.Get("PaymtPanel_Category"));
			AddButtonComponent(null, Txt.Get("AcctStmtFilterPanel_Save")).Click += (s, e) => _Save();
		}

		/// <summary>Shows the filter.</summary>
		protected override void OnFormFillIn(object aObject)
		{
			// Stays raised while the fields are set, so any change event these assignments raise
			// does not make _Apply write half-filled fields back into the filter.
			m_fFilling = true;
			m_aFilter = aObject as AcctStmtFilter;
			m_aNameComp.Text = m_aFilter?.FilterName ?? string.Empty;
			m_aTextComp.Text = m_aFilter?.Text ?? string.Empty;
			m_aFromComp.Text = m_aFilter?.FromDate?.ToShortDateString() ?? string.Empty;
			m_aToComp.Text = m_aFilter?.ToDate?.ToShortDateString() ?? string.Empty;
			m_aMinComp.Text = m_aFilter?.MinAmount?.ToString("N2", CultureInfo.CurrentCulture) ?? string.Empty;
			m_aMaxComp.Text = m_aFilter?.MaxAmount?.ToString("N2", CultureInfo.CurrentCulture) ?? string.Empty;
			// A flag that is missing from g_vFlags gives IndexOf -1, so 1 + -1 = 0 selects "any
			// flag".
			m_aFlagComp.SelectedIndex = m_aFilter?.Flag == null ? 0 : 1 + Array.IndexOf(g_vFlags, m_aFilter.Flag.Value);
			m_aCategoryComp.Text = m_aFilter?.Category ?? string.Empty;
			m_fFilling = false;
		}

		/// <summary>A field changed: the filter follows.</summary>
		protected override void OnFormModified(EventArgs e)
		{
			base.OnFormModified(e);
			_Apply();
		}

		private void _Apply()
		{
			// With no filter shown (the object handed to OnFormFillIn was not an AcctStmtFilter),
			// there is nothing to write into.
			if (m_fFilling || m_aFilter == null)
			{
				return;
			}
			m_aFilter.m_FilterName = _Text(m_aNameComp);
			m_aFilter.m_Text = _Text(m_aTextComp);
			m_aFilter.m_FromDate = _Date(m_aFromComp);
			m_aFilter.m_ToDate = _Date(m_aToComp);
			m_aFilter.m_MinAmount = _Amount(m_aMinComp);
			m_aFilter.m_MaxAmount = _Amount(m_aMaxComp);
			m_aFilter.m_Flag = m_aFlagComp.SelectedIndex > 0 ? g_vFlags[m_aFlagComp.SelectedIndex - 1] : (AcctStmtEntryFlag?)null;
			m_aFilter.m_Category = _Text(m_aCategoryComp);
			m_fnApply?.Invoke(m_aFilter);
		}

		private void _Save()
		{
			_Apply();
			if (m_aFilter?.Model == null)
			{
				return;
			}
			AcctStmtFilter aSaved = m_aFilter.Clone();
			// An empty name field has already left m_FilterName null through _Text. Only the clone
			// takes the unnamed text; the panel's filter keeps null.
			aSaved.m_FilterName ??= Txt.Get("AcctStmtFilterPanel_Unnamed");
			m_aFilter.Model.Filters.Add(aSaved);
		}

		private static string _Text(FormTextComponent aComp)
		{
			return String.IsNullOrWhiteSpace(aComp.Text) ? null : aComp.Text.Trim();
		}

		private static DateTime? _Date(FormTextComponent aComp)
		{
			string s = _Text(aComp);
			return s != null && BankingFormsHelper.TryParseDate(s, out DateTime t) ? t : null;
		}

		private static decimal? _Amount(FormTextComponent aComp)
		{
			// ParseAmount signals unreadable text, empty text included, with decimal.MinValue,
			// which becomes null here.
			decimal d = ModelAmount.ParseAmount(aComp.Text ?? string.Empty);
			return d == decimal.MinValue ? null : d;
		}
	}
}
