using System;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a new bank contact: FinTS (bank code, login, PIN) or EBICS (host, partner and user id, password), and
	/// whether the PIN is kept in the wallet. Adding it logs in at the bank and brings the contact's accounts; a refused
	/// log-in keeps the form open with the bank's message. Its object is the model.
	/// </summary>
	public class OnlineContactPanel : FormPanelImpl
	{
		private readonly bool m_fEbics;
		private FormTextComponent m_aBankCodeComp;
		private FormTextComponent m_aPartnerComp;
		private FormTextComponent m_aLoginComp;
		private FormPasswordComponent m_aPinComp;
		private FormCheckBoxComponent m_aSavePinComp;

		/// <summary>Creates the form of a FinTS or an EBICS contact.</summary>
		public OnlineContactPanel(bool fEbics)
		{
			m_fEbics = fEbics;
			FormTitle = Txt.Get(fEbics ? "OnlineContactPanel_EbicsTitle" : "OnlineContactPanel_FinTSTitle");
		}

		/// <summary>What the exchange brought (null until the contact was added).</summary>
		public OnlineResult Result { get; private set; }

		/// <summary>The text of the button that adds the contact.</summary>
		public override string FormSubmitButtonText
		{
			get { return Txt.Get("OnlineContactPanel_Add"); }
		}

		/// <summary>Lays out the fields.</summary>
		protected override void OnFormCreate()
		{
			AddSmallText(Txt.Get(m_fEbics ? "OnlineContactPanel_EbicsText" : "OnlineContactPanel_FinTSText"));
			m_aBankCodeComp = AddTextComponent(Txt.Get(m_fEbics ? "OnlineContactPanel_HostLabel" : "OnlineContactPanel_BankCodeLabel"));
			m_aBankCodeComp.Mandatory = true;
			if (m_fEbics)
			{
				m_aPartnerComp = AddTextComponent(Txt.Get("OnlineContactPanel_PartnerLabel"));
				m_aPartnerComp.Mandatory = true;
			}
			m_aLoginComp = AddTextComponent(Txt.Get(m_fEbics ? "OnlineContactPanel_UserLabel" : "OnlineContactPanel_LoginLabel"));
			m_aLoginComp.Mandatory = true;
			m_aPinComp = AddPasswordComponent(Txt.Get(m_fEbics ? "OnlineContactPanel_PasswordLabel" : "OnlineContactPanel_PinLabel"));
			m_aPinComp.Mandatory = true;
			m_aSavePinComp = AddCheckBoxComponent(null, Txt.Get("OnlineContactPanel_SavePin"));
			m_aSavePinComp.Checked = true;
		}

		/// <summary>Logs the contact in and adds it with its accounts; a refused log-in keeps the form open.</summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			Model aModel = (Model)aObject;
			OnlineContact aContact = m_fEbics
				? new OnlineContact(OnlineContact.KIND_EBICS, null, m_aLoginComp.Text, m_aBankCodeComp.Text, m_aPartnerComp.Text)
				: new OnlineContact(OnlineContact.KIND_FINTS, m_aBankCodeComp.Text, m_aLoginComp.Text, null, null);
			OnlineResult aResult = OnlineBanking.AddContact(aModel, aContact, m_aPinComp.Text, m_aSavePinComp.Checked,
				OnlineDocketHelper.CreateDocket(FormTitle, false, BankingFormsHelper.MainWindow));
			if (aContact.Model == null)
			{
				ShowInfo(FormTitle, String.Join(Environment.NewLine, aResult.Errors), null);
				return;
			}
			Result = aResult;
			fnCloseForm();
		}
	}
}
