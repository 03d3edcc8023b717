using System;

namespace Galvira.Forms
	{
	/// <summary>
	/// Names an item of a list box by its index (for ItemSelected and ItemRemoved).
	/// </summary>
	public class FormSelectorIndexEventArgs : EventArgs
		{
		/// <summary>
		/// Both values are stored as given. Nothing checks that the index is in range or that the
		/// item sits at it.
		/// </summary>
		private readonly int m_nIndex;
		private readonly IFormSelectorItem m_aItem;

		/// <summary>
		/// Creates the arguments for the item at the given index.
		/// </summary>
		public FormSelectorIndexEventArgs(int nIndex, IFormSelectorItem aItem)
			{
			m_nIndex = nIndex;
			m_aItem = aItem;
			}

		/// <summary>
		/// The index of the item in the list.
		/// </summary>
		public int Index
			{
			get { return m_nIndex; }
			}

		/// <summary>
		/// The item.
		/// </summary>
		public IFormSelectorItem Item
			{
			get { return m_aItem; }
			}
		}
	}
