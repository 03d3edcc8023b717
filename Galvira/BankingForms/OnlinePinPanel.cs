using System;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>Asks for the PIN of a bank contact that keeps none in the wallet. Its object is the contact.</summary>
	public class OnlinePinPanel : FormPanelImpl
	{
		private FormPasswordComponent m_aPinComp;

		/// <summary>Creates the form.</summary>
		public OnlinePinPanel(OnlineContact aContact)
		{
			FormTitle = Txt.Format("OnlinePinPanel_Title", aContact.Name);
		}

		/// <summary>The PIN entered (null while the form was not submitted).</summary>
		public string Pin { get; private set; }

		/// <summary>Lays out the field.</summary>
		protected override void OnFormCreate()
		{
			m_aPinComp = AddPasswordComponent(Txt.Get("OnlineContactPanel_PinLabel"));
			m_aPinComp.Mandatory = true;
		}

		/// <summary>Keeps the PIN.</summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			Pin = m_aPinComp.Text;
			fnCloseForm();
		}

		/// <summary>Asks the PIN of a contact through a host; null when the user cancels.</summary>
		public static string AskPin(IFormHost aHost, OnlineContact aContact)
		{
			if (aHost == null)
			{
				return null;
			}
			OnlinePinPanel aPanel = new OnlinePinPanel(aContact);
			aHost.ShowForm(aPanel, aContact, FormMode.New);
			return aPanel.Pin;
		}
	}
}
