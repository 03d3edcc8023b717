using System;
using System.Collections.Generic;

namespace Galvira.Forms
	{
	/// <summary>
	/// A list of items shown all at once (up to <see cref="MaxVisibleItems"/> rows, then scrolled), from which the user picks one.
	/// With the flags it can also tick items (multi selection), remove items and reorder them.
	/// </summary>
	public abstract class FormListBoxComponent : FormComponentImpl
		{
		/// <summary>
		/// Never null. The Items setter turns null into an empty array, so Length and indexing need
		/// no checks.
		/// </summary>
		private IFormSelectorItem[] m_vItems = new IFormSelectorItem[0];
		private int m_nSelectedIndex = -1;
		private FormSelectorComponentFlags m_nFlags;
		private int m_nMaxVisibleItems;
		private string m_sRemoveItemText;
		/// <summary>
		/// Ticks are kept per item, not per index, so they survive Move. Add and Remove report
		/// whether anything changed.
		/// </summary>
		private readonly HashSet<IFormSelectorItem> m_vCheckedItems = new HashSet<IFormSelectorItem>();

		/// <summary>
		/// Raised when the user picks the selected item (presses Return or Space on it, or double-clicks it).
		/// </summary>
		public event EventHandler<FormSelectorIndexEventArgs> ItemSelected;

		/// <summary>
		/// Raised when the user asks to remove an item (the remove button or the Delete key).
		/// The list does not remove it itself: the handler does so by setting <see cref="Items"/>.
		/// </summary>
		public event EventHandler<FormSelectorIndexEventArgs> ItemRemoved;

		/// <summary>
		/// Creates the component on its panel.
		/// </summary>
		public FormListBoxComponent(FormPanelImpl aPanel) : base(aPanel)
			{
			}

		/// <summary>
		/// The items of the list. Setting them clears the selection and the ticks.
		/// </summary>
		public IFormSelectorItem[] Items
			{
			get { return m_vItems; }
			set
				{
				m_vItems = value ?? new IFormSelectorItem[0];
				// Ticks and selection refer to the old items, so both are reset.
				// OnSelectedIndexChanged is raised even if the selection was already -1.
				m_vCheckedItems.Clear();
				m_nSelectedIndex = -1;
				OnItemsChanged(EventArgs.Empty);
				OnSelectedIndexChanged(EventArgs.Empty);
				Form.FormComponentValueChanged(this);
				}
			}

		/// <summary>
		/// The index of the selected item, -1 for none.
		/// </summary>
		public int SelectedIndex
			{
			get { return m_nSelectedIndex; }
			set
				{
				int nValue = value;
				// Any out-of-range value clears the selection: 5 with 3 items gives -1. Listeners
				// are told only of a real change.
				if (nValue < 0 || nValue >= m_vItems.Length)
					{
					nValue = -1;
					}
				if (nValue != m_nSelectedIndex)
					{
					m_nSelectedIndex = nValue;
					OnSelectedIndexChanged(EventArgs.Empty);
					Form.FormComponentValueChanged(this);
					}
				}
			}

		/// <summary>
		/// The selected item, or null.
		/// </summary>
		public IFormSelectorItem SelectedItem
			{
			get { return m_nSelectedIndex >= 0 ? m_vItems[m_nSelectedIndex] : null; }
			// Array.IndexOf gives -1 for null or an item not in the list, which clears the
			// selection.
			set { SelectedIndex = Array.IndexOf(m_vItems, value); }
			}

		/// <summary>
		/// What the list offers (icons, texts, ticks, removing, sorting).
		/// </summary>
		public FormSelectorComponentFlags Flags
			{
			get { return m_nFlags; }
			set
				{
				if (value != m_nFlags)
					{
					m_nFlags = value;
					OnFlagsChanged(EventArgs.Empty);
					}
				}
			}

		/// <summary>
		/// The most rows shown before the list scrolls; 0 shows all.
		/// </summary>
		public int MaxVisibleItems
			{
			get { return m_nMaxVisibleItems; }
			set
				{
				if (value != m_nMaxVisibleItems)
					{
					m_nMaxVisibleItems = value;
					OnMaxVisibleItemsChanged(EventArgs.Empty);
					}
				}
			}

		/// <summary>
		/// The text of the action that removes an item (tool tip of the remove button).
		/// </summary>
		public string RemoveItemText
			{
			get { return m_sRemoveItemText; }
			set
				{
				if (value != m_sRemoveItemText)
					{
					m_sRemoveItemText = value;
					OnRemoveItemTextChanged(EventArgs.Empty);
					}
				}
			}

		/// <summary>
		/// The primary text of the selected item; setting it selects the first item with that text.
		/// </summary>
		public override string Text
			{
			get { return SelectedItem?.PrimaryText; }
			set
				{
				int nIndex = -1;
				// Null entries are skipped and the first match wins. A null value matches the
				// first item whose text is null. No match clears the selection.
				for (int i = 0; i < m_vItems.Length; i++)
					{
					if (m_vItems[i] != null && m_vItems[i].PrimaryText == value)
						{
						nIndex = i;
						break;
						}
					}
				SelectedIndex = nIndex;
				}
			}

		/// <summary>
		/// True if the item is ticked (multi selection).
		/// </summary>
		public bool HasChecked(IFormSelectorItem aItem)
			{
			return aItem != null && m_vCheckedItems.Contains(aItem);
			}

		/// <summary>
		/// Ticks or unticks the item (multi selection).
		/// </summary>
		public void SetChecked(IFormSelectorItem aItem, bool fChecked)
			{
			if (aItem == null)
				{
				return;
				}
			// Ticking an item twice, or unticking one that is not ticked, does not notify the
			// form.
			bool fChanged = fChecked ? m_vCheckedItems.Add(aItem) : m_vCheckedItems.Remove(aItem);
			if (fChanged)
				{
				Form.FormComponentValueChanged(this);
				}
			}

		/// <summary>
		/// Moves the item at <paramref name="nOldIndex"/> to <paramref name="nNewIndex"/>; a selected item stays selected.
		/// </summary>
		public void Move(int nOldIndex, int nNewIndex)
			{
			int nCount = m_vItems.Length;
			// Out-of-range indexes and moving onto the same place do nothing and raise nothing.
			if (nOldIndex < 0 || nOldIndex >= nCount || nNewIndex < 0 || nNewIndex >= nCount || nOldIndex == nNewIndex)
				{
				return;
				}
			IFormSelectorItem aSelectedItem = SelectedItem;
			var vItems = new List<IFormSelectorItem>(m_vItems);
			IFormSelectorItem aItem = vItems[nOldIndex];
			vItems.RemoveAt(nOldIndex);
			vItems.Insert(nNewIndex, aItem);
			m_vItems = vItems.ToArray();
			// The selection follows its item. With A,B,C and C selected, Move(2,0) gives C,A,B
			// with index 0. If an item appears twice, the first occurrence is selected.
			m_nSelectedIndex = aSelectedItem == null ? -1 : Array.IndexOf(m_vItems, aSelectedItem);

			OnItemsChanged(EventArgs.Empty);
			OnSelectedIndexChanged(EventArgs.Empty);
			Form.FormComponentValueChanged(this);
			}

		/// <summary>
		/// Called when <see cref="Items"/> change.
		/// </summary>
		protected virtual void OnItemsChanged(EventArgs e)
			{
			}

		/// <summary>
		/// Called when <see cref="SelectedIndex"/> changes.
		/// </summary>
		protected virtual void OnSelectedIndexChanged(EventArgs e)
			{
			}

		/// <summary>
		/// Called when <see cref="Flags"/> change.
		/// </summary>
		protected virtual void OnFlagsChanged(EventArgs e)
			{
			}

		/// <summary>
		/// Called when <see cref="MaxVisibleItems"/> changes.
		/// </summary>
		protected virtual void OnMaxVisibleItemsChanged(EventArgs e)
			{
			}

		/// <summary>
		/// Called when <see cref="RemoveItemText"/> changes.
		/// </summary>
		protected virtual void OnRemoveItemTextChanged(EventArgs e)
			{
			}

		/// <summary>
		/// Raises <see cref="ItemSelected"/> for the item at the index.
		/// </summary>
		protected virtual void OnItemSelected(FormSelectorIndexEventArgs e)
			{
			ItemSelected?.Invoke(this, e);
			}

		/// <summary>
		/// Raises <see cref="ItemRemoved"/> for the item at the index.
		/// </summary>
		protected virtual void OnItemRemoved(FormSelectorIndexEventArgs e)
			{
			ItemRemoved?.Invoke(this, e);
			}

		/// <summary>
		/// Removes the event handlers.
		/// </summary>
		protected override void Dispose(bool fDisposing)
			{
			if (fDisposing)
				{
				// Dropping the subscribers lets them be collected along with the component.
				ItemSelected = null;
				ItemRemoved = null;
				}
			base.Dispose(fDisposing);
			}
		}
	}
