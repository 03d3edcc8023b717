using System;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of an account group: its name. For a new group (not yet in the model) submitting adds it.
	/// </summary>
	public class GroupPanel : FormPanelImpl
	{
		private FormTextComponent m_aNameComp;
		private readonly bool m_fReadOnly;

		/// <summary>
		/// Creates the form.
		/// </summary>
		/// <param name="fReadOnly">True to show the group without changing it</param>
		public GroupPanel(bool fReadOnly)
		{
			m_fReadOnly = fReadOnly;
			FormTitle = Txt.Get("GroupPanel_FormTitle");
		}

		/// <summary>
		/// The group's name.
		/// </summary>
		protected override void OnFormCreate()
		{
			m_aNameComp = AddTextComponent(Txt.Get("GroupPanel_NameLabel"));
			m_aNameComp.Mandatory = true;
			m_aNameComp.Enabled = !m_fReadOnly;
		}

		/// <summary>
		/// Shows the group's name.
		/// </summary>
		protected override void OnFormFillIn(object aObject)
		{
			m_aNameComp.Text = ((AcctGroup)aObject).GroupName ?? string.Empty;
		}

		/// <summary>
		/// Names the group, and adds it to the model when it is new.
		/// </summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			AcctGroup aGroup = (AcctGroup)aObject;
			if (!m_fReadOnly)
			{
				aGroup.GroupName = m_aNameComp.Text;
				if (aGroup.Parent == null)
				{
					aGroup.Model.Groups.Add(aGroup);
				}
			}
			fnCloseForm();
		}
	}
}
