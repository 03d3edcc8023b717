using System;

namespace Galvira.Forms
	{
	/// <summary>
	/// An item of a selector or list box: an app object with the texts and icon that show it.
	/// </summary>
	public class FormSelectorItem : IFormSelectorItem
		{
		private readonly object m_aObject;
		private readonly string m_sPrimaryText;
		private readonly string m_sSecondaryText;
		private readonly string m_sValueText;
		private readonly string m_sIconName;
		/// <summary>
		/// Every field is fixed at construction, so changing an item means creating a new instance.
		/// </summary>
		private readonly FormSelectorItemFlags m_nFlags;

		/// <summary>
		/// Creates an item for an app object. Without a primary text the item shows the object's ToString().
		/// </summary>
		public FormSelectorItem(object aObject, string sPrimaryText, string sSecondaryText = null, string sValueText = null, string sIconName = null, FormSelectorItemFlags flags = FormSelectorItemFlags.Default)
			{
			m_aObject = aObject;
			// A null primary text falls back to the object's ToString(). When both are null the
			// text stays null, and ToString() below then gives an empty string.
			m_sPrimaryText = sPrimaryText ?? aObject?.ToString();
			m_sSecondaryText = sSecondaryText;
			m_sValueText = sValueText;
			m_sIconName = sIconName;
			m_nFlags = flags;
			}

		/// <summary>
		/// The app object the item stands for (null for a text-only item).
		/// </summary>
		public object Object
			{
			get { return m_aObject; }
			}

		/// <summary>
		/// The name of the item's icon, or null.
		/// </summary>
		public string IconName
			{
			get { return m_sIconName; }
			}

		/// <summary>
		/// The main text of the item.
		/// </summary>
		public string PrimaryText
			{
			get { return m_sPrimaryText; }
			}

		/// <summary>
		/// The second line of the item, or null.
		/// </summary>
		public string SecondaryText
			{
			get { return m_sSecondaryText; }
			}

		/// <summary>
		/// The value text shown on the right of the item, or null.
		/// </summary>
		public string ValueText
			{
			get { return m_sValueText; }
			}

		/// <summary>
		/// The item's flags.
		/// </summary>
		public FormSelectorItemFlags Flags
			{
			get { return m_nFlags; }
			}

		/// <summary>
		/// The primary text.
		/// </summary>
		public override string ToString()
			{
			// Never returns null, even when the item has neither a text nor an object.
			return m_sPrimaryText ?? string.Empty;
			}
		}
	}
