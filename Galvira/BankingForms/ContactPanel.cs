using System;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a bank contact: its name, its bank and login (read-only), and the PIN kept in the wallet (kept,
	/// changed or forgotten, as the new-contact form asks). Saved to the wallet on OK; read-only when shown.
	/// </summary>
	public class ContactPanel : FormPanelImpl
	{
		private readonly bool m_fEbics;
		private readonly bool m_fReadOnly;
		private FormTextComponent m_aNameComp;
		private FormTextComponent m_aBankCodeComp;
		private FormTextComponent m_aLoginComp;
		private FormPasswordComponent m_aPinComp;
		private FormCheckBoxComponent m_aSavePinComp;

		/// <summary>
		/// Creates the form.
		/// </summary>
		/// <param name="fEbics">True for an EBICS contact</param>
		/// <param name="fReadOnly">True to show the contact without changing it</param>
		public ContactPanel(bool fEbics, bool fReadOnly)
		{
			m_fEbics = fEbics;
			m_fReadOnly = fReadOnly;
			FormTitle = Txt.Get("ContactPanel_FormTitle");
		}

		/// <summary>
		/// Lays out the fields.
		/// </summary>
		protected override void OnFormCreate()
		{
			m_aNameComp = AddTextComponent(Txt.Get("ContactPanel_NameLabel"));
			m_aNameComp.Mandatory = true;
			m_aBankCodeComp = AddTextComponent(Txt.Get(m_fEbics ? "OnlineContactPanel_HostLabel" : "OnlineContactPanel_BankCodeLabel"));
			m_aLoginComp = AddTextComponent(Txt.Get(m_fEbics ? "OnlineContactPanel_UserLabel" : "OnlineContactPanel_LoginLabel"));
			AddSmallText(Txt.Get("ContactPanel_PinText"));
			m_aPinComp = AddPasswordComponent(Txt.Get(m_fEbics ? "OnlineContactPanel_PasswordLabel" : "OnlineContactPanel_PinLabel"));
			m_aSavePinComp = AddCheckBoxComponent(null, Txt.Get("OnlineContactPanel_SavePin"));
			m_aBankCodeComp.Enabled = m_aLoginComp.Enabled = false;
			m_aNameComp.Enabled = m_aPinComp.Enabled = m_aSavePinComp.Enabled = !m_fReadOnly;
		}

		/// <summary>
		/// Shows the contact.
		/// </summary>
		protected override void OnFormFillIn(object aObject)
		{
			OnlineContact aContact = (OnlineContact)aObject;
			m_aNameComp.Text = aContact.Name ?? string.Empty;
			m_aBankCodeComp.Text = (m_fEbics ? aContact.HostID : aContact.BankCode) ?? string.Empty;
			m_aLoginComp.Text = aContact.UserID ?? string.Empty;
			m_aPinComp.Text = string.Empty;
			m_aSavePinComp.Checked = aContact.HasStoredPin;
		}

		/// <summary>
		/// Names the contact and keeps, changes or forgets its PIN (one save).
		/// </summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			if (!m_fReadOnly)
			{
				OnlineContact aContact = (OnlineContact)aObject;
				aContact.BeginUpdate();
				aContact.Name = m_aNameComp.Text.Trim();
				aContact.m_Pin = !m_aSavePinComp.Checked ? null : String.IsNullOrEmpty(m_aPinComp.Text) ? aContact.m_Pin : m_aPinComp.Text;
				aContact.EndUpdate();
			}
			fnCloseForm();
		}

		/// <summary>
		/// Shows the contact through a host: read-only for FormMode.Show, else edited.
		/// </summary>
		public static void ShowContact(IFormHost aHost, OnlineContact aObject, FormMode nMode)
		{
			if (aHost != null && aObject != null)
			{
				aHost.ShowForm(new ContactPanel(aObject.IsEbics, nMode == FormMode.Show), aObject, nMode == FormMode.Show ? FormMode.Show : FormMode.EditOkCancel);
			}
		}
	}
}
