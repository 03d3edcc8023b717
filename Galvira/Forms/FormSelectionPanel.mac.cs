using System;
using System.Collections.Generic;
using CoreGraphics;

namespace Galvira.Forms
{
	/// <summary>
    /// Form panel that gives the possibility to select a existing item from a list
	/// </summary>
	public class FormSelectionPanel : FormPanelImpl
	{
		private string m_sTitle;
		private IFormSelectorItem[] m_vItems;
		private Action<int> m_fnSelectionCallback;
        private FormListBoxComponent m_aSelectionList;

		/// <summary>
		/// Initializes a new instance of the <see cref="Galvira.Forms.FormSelectionPanel"/> class.
		/// </summary>
		public FormSelectionPanel(string sTitle, IFormSelectorItem[] vItems, Action<int> fnSelectionCallback)
		{
			m_sTitle = sTitle;
			m_vItems = vItems;
			m_fnSelectionCallback = fnSelectionCallback;
		}

		protected override void OnFormCreate()
		{
			if (string.IsNullOrEmpty(m_sTitle))
			{
				// Null and empty titles both fall back to the localized default title.
				AddHeader(Txt.Get("FormSelectionPanel_Title"));
			}
			else
			{
				AddHeader(m_sTitle);
			}

			// Configure the listbox cells
			m_aSelectionList = AddListBoxComponent(null);
            m_aSelectionList.Items = m_vItems;
			// Picking an item submits at once, with no separate confirm step.
			m_aSelectionList.ItemSelected += SelectionList_ItemSelected;
        }

		void SelectionList_ItemSelected(object sender, FormSelectorIndexEventArgs e)
		{
			FormSubmit();
		}

		protected override void OnFormFillIn(object aObject)
		{
			// No fill in needed
		}

		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			FormReadOut(fAddObject);

			// Get the selected Index in the List with the possible items
			int nSelectedIndex = m_aSelectionList.SelectedIndex;
			// The callback is skipped when there is no selection (negative index), but the form
			// still closes.
			if (m_fnSelectionCallback != null && nSelectedIndex >= 0)
			{
				m_fnSelectionCallback(nSelectedIndex);
			}

			fnCloseForm();
		}
	}
}
