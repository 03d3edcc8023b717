/*
 * Lets a form pick one item from an array of image items, keyed by icon name, with a separate
 * built-in item that stands for no choice. Text maps to and from the selected item's IconName, so
 * a value set as text is resolved by searching the current items. Selection changes are reported
 * to Form as value changes, while replacing the items asks Form to revalidate. The no-choice
 * item's title follows Mandatory unless it is overridden.
 */
using System;

namespace Galvira.Forms
{
	public abstract class FormImageSelectorComponent : FormComponentImpl
	{
		public event EventHandler ImagesChanged;
		public event EventHandler SelectedImageChanged;
		public event EventHandler NullChoiceChanged;
		public event EventHandler ImageHeightChanged;

		/// <summary>
		/// Starts at -1 until a height is assigned.
		/// </summary>
		private int m_nImageHeight = -1;

		protected FormImageSelectorComponent(FormPanelImpl aPanel) : base(aPanel)
		{
			// Both titles are looked up once here, and DefaultNullChoiceTitle picks between them
			// by Mandatory. The no-choice item starts with no icon and the non-mandatory title.
			m_sDefaultNullChoiceTitle = Galvira.Txt.Get("FormImageSelectorComponent_NullChoiceTitle");
			m_sDefaultMandatoryNullChoiceTitle = Galvira.Txt.Get("FormImageSelectorComponent_MandatoryNullChoiceTitle");
			m_aNoChoiceItem = new FormImageSelectorItem(null, m_sDefaultNullChoiceTitle);
		}

		public override string Text
		{
			get
			{
				// Null when nothing is selected.
				return m_aSelectedItem?.IconName;
			}
			set
			{
				FormImageSelectorItem aNewSelectedItem = null;
				// Null, or an icon name that matches no item, clears the selection. If icon names
				// repeat, the first item in array order wins.
				if (value != null)
				{
					// Find item with the new value
					foreach (FormImageSelectorItem aItem in this.ImageItems)
					{
						if (aItem.IconName == value)
						{
							aNewSelectedItem = aItem;
							break;
						}
					}
				}
				
				this.SelectedImageItem = aNewSelectedItem;
			}
		}
		
		public int ImageHeight
		{
			get	{ return m_nImageHeight; }
			set
			{
				if (value != m_nImageHeight)
				{
					m_nImageHeight = value;
					OnImageHeightChanged(EventArgs.Empty);
				}
			}
		}

		public FormImageSelectorItem SelectedImageItem
		{
			get	{ return m_aSelectedItem; }
			set
			{
				if (value != m_aSelectedItem)
				{
					m_aSelectedItem = value;
					OnSelectedImageChanged(EventArgs.Empty);
					Form.FormComponentValueChanged(this);
				}
			}
		}

		public FormImageSelectorItem[] ImageItems
		{
			get
			{
				// Never returns null, so callers such as the Text setter can enumerate it without
				// a check.
				return m_vItems ?? new FormImageSelectorItem[0];
			}
			set
			{
				if (value != m_vItems)
				{
					m_vItems = value;
					OnImagesChanged(EventArgs.Empty);
					Form.FormRevalidateComponents();
				}
			}
		}

		public string NullCaseIconName
		{
			get { return m_aNoChoiceItem.IconName; }
			set
			{
				if (m_aNoChoiceItem.IconName != value)
				{
					m_aNoChoiceItem.IconName = value;
					OnNullChoiceChanged(EventArgs.Empty);
				}
			}
		}
		
		public string NullCaseTitle
		{
			get { return m_aNoChoiceItem.PrimaryText; }
			set
			{
				// The comparison runs before null is replaced. So setting null when the title
				// already equals the default still stores the default again and raises
				// NullChoiceChanged.
				if (m_aNoChoiceItem.PrimaryText != value)
				{
					if (value == null)
						m_aNoChoiceItem.PrimaryText = this.DefaultNullChoiceTitle;
					else
						m_aNoChoiceItem.PrimaryText = value;
					OnNullChoiceChanged(EventArgs.Empty);
				}
			}
		}

		public string DefaultNullChoiceTitle
		{
			get
			{
				if (!this.Mandatory)
					return m_sDefaultNullChoiceTitle;
				else
					return m_sDefaultMandatoryNullChoiceTitle;
			}
		}

		public FormImageSelectorItem NoChoiceItem
		{
			get { return m_aNoChoiceItem; }
		}
	
		/// <summary>
		/// Resets the no-choice title to the default for the new Mandatory value, replacing any
		/// custom NullCaseTitle. It raises NullChoiceChanged before the base handler runs.
		/// </summary>
		protected override void OnMandatoryChanged(EventArgs e)
		{
			m_aNoChoiceItem.PrimaryText = this.DefaultNullChoiceTitle;
			OnNullChoiceChanged(EventArgs.Empty);
		
			base.OnMandatoryChanged(e);
		}
	
		protected virtual void OnImagesChanged(EventArgs e)
		{
			if (this.ImagesChanged != null)
			{
				this.ImagesChanged(this, e);
			}
		}

		protected virtual void OnSelectedImageChanged(EventArgs e)
		{
			if (this.SelectedImageChanged != null)
			{
				this.SelectedImageChanged(this, e);
			}
		}
		
		protected virtual void OnNullChoiceChanged(EventArgs e)
		{
			if (this.NullChoiceChanged != null)
			{
				this.NullChoiceChanged(this, e);
			}
		}

		protected virtual void OnImageHeightChanged(EventArgs e)
		{
			if (this.ImageHeightChanged != null)
			{
				this.ImageHeightChanged(this, e);
			}
		}

		private FormImageSelectorItem[] m_vItems;
		private FormImageSelectorItem m_aSelectedItem;
		private FormImageSelectorItem m_aNoChoiceItem;
		private string m_sDefaultNullChoiceTitle;
		private string m_sDefaultMandatoryNullChoiceTitle;
	}
}
