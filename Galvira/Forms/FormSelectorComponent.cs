using System;
using System.Collections.Generic;

namespace Galvira.Forms
{
    //--------------------
    // This file defines the FormSelectorComponent component.
    // Platform-specific FormPanel implementations must provide implementations of the base members.
    //--------------------

    /// <summary>
    /// The base class for a form component that allows the user to select an input value from a list of choices.
    /// </summary>
    public abstract class FormSelectorComponent : FormComponentImpl
    {
        /// <summary>
        /// Construct the component and assign it to a form.
        /// </summary>
        public FormSelectorComponent(FormPanelImpl aPanel)
            : base(aPanel)
        {
        }

        /// <summary>
        /// Index of the selected item in the array of choices.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return m_nSelectedIndex;
            }
            set
            {
                // Clamps into range. Example with 3 items: 7 becomes 2 and -5 becomes -1. With no
                // items every value becomes -1.
                int nValue = value;
                if (nValue < 0)
                {
                    nValue = -1;
                }
                if (nValue >= ItemCount)
                {
                    nValue = ItemCount - 1;
                }
                // Events fire only on a real change, and in this order: the component event first,
                // then the form is notified.
                if (nValue != m_nSelectedIndex)
                {
                    m_nSelectedIndex = nValue;
                    OnSelectedIndexChanged(EventArgs.Empty);
                    Form.FormComponentValueChanged(this);
                }
            }
        }
        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        private int m_nSelectedIndex = -1;

        /// <summary>
        /// Event raised when the selected lookup item is changed.
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Raise the SelectedIndexChanged event.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }

        /// <summary>
        /// Get or set the selected item.
        /// </summary>
        public IFormSelectorItem SelectedItem
        {
            get
            {
                if (m_vItems == null)
                {
                    return null;
                }
                int nIndex = SelectedIndex;
                // The range is re-checked because Items hands out the live list, which callers can
                // shrink without going through SelectedIndex.
                if (nIndex >= 0 && nIndex < m_vItems.Count)
                {
                    return m_vItems[nIndex];
                }
                return null;
            }
            set
            {
                // An item that is not in the list gives -1, which clears the selection.
                this.SelectedIndex = FindItem(value);
            }
        }

        /// <summary>
        /// Get or set the app object on the selected item.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                // Only FormSelectorItem carries an app object; any other IFormSelectorItem yields
                // null.
                FormSelectorItem aItem = this.SelectedItem as FormSelectorItem;
                if (aItem == null)
                {
                    return null;
                }
                return aItem.Object;
            }
            set
            {
                this.SelectedIndex = FindObject(value);
            }
        }

        /// <summary>
        /// Display text on the selected item.
        /// </summary>
        public sealed override string Text
        {
            get
            {
                if (m_vItems == null)
                {
                    return null;
                }
                int nIndex = SelectedIndex;
                if (nIndex >= 0 && nIndex < m_vItems.Count)
                {
                    return m_vItems[nIndex].PrimaryText;
                }
                return null;
            }
            set
            {
                // An unknown text clears the selection. When several items have the same text, the
                // first one wins.
                this.SelectedIndex = FindText(value);
            }
        }

        /// <summary>
        /// Search for the index of the first item that has the given primary text.
        /// </summary>
        public int FindText(string sText)
        {
            int nIndex = -1;
            if (m_vItems != null)
            {
                for (int i = 0; i < m_vItems.Count; i++)
                {
                    // String == is an ordinal, case-sensitive comparison. A null search text
                    // matches the first item whose primary text is null.
                    if (m_vItems[i].PrimaryText == sText)
                    {
                        nIndex = i;
                        break;
                    }
                }
            }
            return nIndex;
        }

        /// <summary>
        /// Search for the index of the first item that has the given app object.
        /// </summary>
        public int FindObject(object aObject)
        {
            int nIndex = -1;
            if (m_vItems != null)
            {
                for (int i = 0; i < m_vItems.Count; i++)
                {
                    // Every item must be a FormSelectorItem; any other implementation makes this
                    // cast throw.
                    FormSelectorItem aItem = (FormSelectorItem)m_vItems[i];
                    // A null search matches the first item with a null object. Otherwise the
                    // searched object's Equals decides.
                    if (aObject == null)
                    {
                        if (aItem.Object != null)
                        {
                            continue;
                        }
                        nIndex = i;
                        break;
                    }
                    else
                    {
                        if (aObject.Equals(aItem.Object))
                        {
                            nIndex = i;
                            break;
                        }
                    }
                }
            }
            return nIndex;
        }

        /// <summary>
        /// Search for the index of the given item instance.
        /// </summary>
        public int FindItem(IFormSelectorItem aItem)
        {
            int nIndex = -1;
            if (m_vItems != null)
            {
                for (int i = 0; i < m_vItems.Count; i++)
                {
                    // A null entry is matched only by a null search item.
                    if (m_vItems[i] == null)
                    {
                        if (aItem != null)
                        {
                            continue;
                        }
                        nIndex = i;
                        break;
                    }
                    else
                    {
                        // Uses the item's Equals, so this is reference identity unless the item
                        // type overrides it.
                        if (m_vItems[i].Equals(aItem))
                        {
                            nIndex = i;
                            break;
                        }
                    }
                }
            }
            return nIndex;
        }

        /// <summary>
        /// Assign the list of items the user may choose from.
        /// </summary>
        public void SetItems(IList<IFormSelectorItem> vItems)
        {
            // The selection is cleared while the old list is still in place. The new list is then
            // stored as given, not copied, and may be null.
            this.SelectedIndex = -1;
            m_vItems = vItems;
            OnItemsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Set the items from an array of display texts and corresponding app objects.
        /// For each index in the array you get one item, so the arrays must be the same length.
        /// </summary>
        public void SetItems(string[] vsTexts, object[] vObjects)
        {
            // Note the argument order of CreateItems: objects first, then texts. The texts array
            // must be at least as long as the objects array.
            this.SetItems(FormSelectorComponent.CreateItems(vObjects, vsTexts));
        }

        /// <summary>
        /// Remove all items.
        /// </summary>
        public void ClearItems()
        {
            this.SelectedIndex = -1;
            m_vItems = new List<IFormSelectorItem>();
            OnItemsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Assign the given strings to a list as items, and assign a null app object to them.
        /// </summary>
        public void SetStrings(string[] vsTexts)
        {
            this.SetItems(CreateItems(vsTexts));
        }

        /// <summary>
        /// Assign the given objects to the list. The item text is the result of their ToString().
        /// </summary>
        public void SetObjects(object[] vObjects)
        {
            this.SetItems(CreateItems(vObjects));
        }

        /// <summary>
        /// Add a new item to the end of the items list.
        /// </summary>
        /// <param name="aItem">Item to add.</param>
        public void AddItem(IFormSelectorItem aItem)
        {
            if (m_vItems == null)
            {
                // Appending leaves SelectedIndex untouched, so the current selection stays valid.
                m_vItems = new List<IFormSelectorItem>();
            }
            m_vItems.Add(aItem);
            OnItemsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Add a new item to the end of the items list.
        /// </summary>
        /// <param name="sText">The user-readable text description of the app object, or null.</param>
        /// <param name="aObject">An app object that represents the value to return if the user chooses this item. If null, ToString() is called on it for the text.</param>
        public void AddItem(string sText, object aObject)
        {
            AddItem(FormSelectorComponent.CreateItem(aObject, sText));
        }

        /// <summary>
        /// Add zero or more items to the end of the items list.
        /// </summary>
        public void AddItems(IEnumerable<IFormSelectorItem> vItems)
        {
            if (m_vItems == null)
            {
                m_vItems = new List<IFormSelectorItem>();
            }
            // ItemsChanged fires once after all items are added. A null sequence throws.
            foreach (var aItem in vItems)
            {
                m_vItems.Add(aItem);
            }
            OnItemsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Add a text item with a null object.
        /// </summary>
        public void AddString(string sText)
        {
            AddItem(FormSelectorComponent.CreateItem(null, sText));
        }

        /// <summary>
        /// Add array of text items with null objects.
        /// </summary>
        public void AddStrings(string[] vsText)
        {
            AddItems(CreateItems(vsText));
        }

        /// <summary>
        /// Add zero or more text items with null objects.
        /// </summary>
        public void AddStrings(IEnumerable<string> vsText)
        {
            // Unlike the array overload, this raises ItemsChanged once per string.
            foreach (string sText in vsText)
            {
                AddString(sText);
            }
        }

        /// <summary>
        /// Add text that's the result of ToString() on an app object.
        /// </summary>
        public void AddObject(object aObject)
        {
            AddItem(FormSelectorComponent.CreateItem(aObject));
        }

        /// <summary>
        /// Add zero or more objects. Their text comes from ToString().
        /// </summary>
        public void AddObjects(object[] vObjects)
        {
            AddItems(CreateItems(vObjects));
        }

        /// <summary>
        /// Add zero or more objects. Their text comes from ToString().
        /// </summary>
        public void AddObjects(IEnumerable<object> vObjects)
        {
            // Raises ItemsChanged once per object.
            foreach (object aObject in vObjects)
            {
                AddObject(aObject);
            }
        }

        //--------------------

        // Items

        /// <summary>
        /// The list of items the user may choose from.
        /// </summary>
        public IList<IFormSelectorItem> Items
        {
            get
            {
                // This is the live list; changes made through it raise no events.
                return m_vItems;
            }
        }
        private IList<IFormSelectorItem> m_vItems;

        /// <summary>
        /// Event raised when the value of Items changes.
        /// </summary>
        public event EventHandler ItemsChanged;
        /// <summary>
        /// Raise the ItemsChanged event.
        /// </summary>
        protected virtual void OnItemsChanged(EventArgs e)
        {
            if (ItemsChanged != null)
            {
                ItemsChanged(this, e);
            }
        }

        /// <summary>
        /// The number of items in the Items list.
        /// </summary>
        public int ItemCount
        {
            get
            {
                // A null list counts as zero items.
                if (m_vItems == null)
                {
                    return 0;
                }
                return m_vItems.Count;
            }
        }

        /// <summary>
        /// Event raised when the user chooses an item.
        /// </summary>
        public event EventHandler ItemSelected;
        /// <summary>
        /// Raise the ItemSelected event.
        /// </summary>
        protected virtual void OnItemSelected(EventArgs e)
        {
            if (ItemSelected != null)
            {
                ItemSelected(this, e);
            }
        }

        // Item utilities

        /// <summary>
        /// Create a new item object from a display text and an app object.
        /// </summary>
        public static FormSelectorItem CreateItem(object aObject, string sText = null)
        {
            // Icon, secondary and value texts are null and the flags are default.
            return new FormSelectorItem(aObject, sText, null, null, null, FormSelectorItemFlags.Default);
        }

        /// <summary>
        /// Create a list of selector items given an array of objects.
        /// </summary>
        public static IList<IFormSelectorItem> CreateItems(object[] vObjects, string[] vsTexts = null)
        {
            // A null array gives a null list, not an empty one. Extra texts beyond the objects'
            // length are ignored; fewer texts throw IndexOutOfRangeException.
            if (vObjects == null)
            {
                return null;
            }
            var nCount = vObjects.Length;
            
            var vItems = new List<IFormSelectorItem>(nCount);
            for (int i = 0; i < nCount; i++)
            {
                vItems.Add(CreateItem(vObjects[i], (vsTexts != null) ? vsTexts[i] : null));
            }

            return vItems;
        }

        /// <summary>
        /// The formatted primary text to use for an option in the menu that represents an empty selection, or missing value.
        /// </summary>
        public string NullChoiceText
        {
            get
            {
                // A mandatory component with items always shows the "Choose..." prompt, even when
                // custom text is set. With zero items, a mandatory component falls through to the
                // custom text or "None".
                if (this.Mandatory && ItemCount > 0)
                {
                    return Txt.Get("FormSelectorComponent_Choose"); //Choose...
                }
                else if (!string.IsNullOrEmpty(m_sNullChoiceText))
                {
                    return m_sNullChoiceText;
                }
                else
                {
                    return Txt.Get("FormSelectorComponent_NoChoice"); //None
                }
            }
            set
            {
                // The event fires only on change. The getter can still return a different text
                // than the one stored.
                if (value != m_sNullChoiceText)
                {
                    m_sNullChoiceText = value;
                    OnNullChoiceTextChanged(EventArgs.Empty);
                }
            }
        }
        private string m_sNullChoiceText;

        /// <summary>
        /// Event raised when the value of NullChoiceText changes.
        /// </summary>
        public event EventHandler NullChoiceTextChanged;
        /// <summary>
        /// Raise the NullChoiceTextChanged event.
        /// </summary>
        protected virtual void OnNullChoiceTextChanged(EventArgs e)
        {
            if (NullChoiceTextChanged != null)
            {
                NullChoiceTextChanged(this, e);
            }
        }

        /// <summary>
        /// Custom flags and feature bits.
        /// </summary>
        public FormSelectorComponentFlags Flags
        {
            get
            {
                return m_nFlags;
            }
            set
            {
                // FlagsChanged fires only when the value actually changes.
                if (value != m_nFlags)
                {
                    m_nFlags = value;
                    OnFlagsChanged(EventArgs.Empty);
                }
            }
        }
        private FormSelectorComponentFlags m_nFlags;

        /// <summary>
        /// Event raised when the value of Flags changes.
        /// </summary>
        public event EventHandler FlagsChanged;
        /// <summary>
        /// Raise the FlagsChanged event.
        /// </summary>
        protected virtual void OnFlagsChanged(EventArgs e)
        {
            if (FlagsChanged != null)
            {
                FlagsChanged(this, e);
            }
        }
    }
}
