/*
 * Presents a FormListBoxComponentImpl's items in a single-column, headerless NSTableView;
 * FormListBoxTableSource answers the table's data and delegate calls by forwarding them to the
 * Delegate_ methods here. Row heights and views are built from the component's Items and the
 * form's icons. Selection is copied into the component's SelectedIndex and painted with the
 * theme's color instead of the system highlight. In multi-selection mode a checkbox change updates
 * the component, reloads the table and lays out the form again. Drag reordering passes the source
 * row index through the pasteboard and ends in the component's Move.
 */
using System;
using System.Runtime.InteropServices;
using CoreGraphics;
using AppKit;
using Foundation;

using Galvira.Mac;

namespace Galvira.Forms
{
    public class FormListBoxTableView : NSTableView
    {
        /// <summary>
        /// Raised for Space or Return while the table is first responder; these are plain public
        /// delegate fields, not events.
        /// </summary>
        public EventHandler SpaceBarPressed;
        public EventHandler DeleteKeyPressed;

        private FormListBoxComponentImpl m_aFormComponentListBox;

        /// <summary>
        /// Used as the vertical intercell spacing, which CalculateTableHeight also adds between
        /// rows.
        /// </summary>
        private const int PADDING = 8;

        /// <summary>
        /// Floor for each row height; TextFieldImageCell also uses it as its minimum cell height.
        /// </summary>
        public const int MINHEIGHTITEM = 18;
        /// <summary>
        /// Lower bound for the height returned by CalculateTableHeight.
        /// </summary>
        public const int DEFAULTMIN = 44;

        /// <summary>
        /// Pasteboard type under which a dragged row index travels; only a table registered for it
        /// by SetAllowDragging accepts the drop.
        /// </summary>
        public const string PASTEID = "Galvira.FormListBoxTableView";

        public FormListBoxTableView(FormListBoxComponentImpl aFormComponentImpl) 
        {
            m_aFormComponentListBox = aFormComponentImpl;
            
            NSTableColumn aFirstColumn = new NSTableColumn("LISTBOX");
            aFirstColumn.ResizingMask = NSTableColumnResizing.Autoresizing | NSTableColumnResizing.UserResizing;
            this.AddColumn(aFirstColumn);

            this.AllowsMultipleSelection = false;
            this.AllowsEmptySelection = true;
            this.HeaderView = null;
            this.FocusRingType = NSFocusRingType.None;
            this.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.Regular;
            this.GridStyleMask = NSTableViewGridStyle.None;
            this.IntercellSpacing = new CGSize(0, PADDING); 
            this.AutoresizesSubviews = true;
            this.AutoresizingMask = NSViewResizingMask.WidthSizable;

            // The source keeps the component reference and routes row count, height, view,
            // selection and drop calls back here.
            this.Source = new FormListBoxTableSource(aFormComponentImpl);
        }

        public override bool PerformKeyEquivalent(NSEvent theEvent)
        {
            try
            {
                if (theEvent.Type == NSEventType.KeyDown) // Shortcut
                {
                    // Key equivalents reach views even when they lack focus, so the table acts
                    // only when it is the window's first responder.
                    if (this.Window.FirstResponder != this)
                    {
                        return false;
                    }

                    // Space and Return both raise SpaceBarPressed. Returning true consumes the
                    // event, and any other key returns false.
                    switch (theEvent.KeyCode)
                    {
                        case 49:  // space key
                        case 36:  // enter key
                            this.OnSpaceBarPressed();
                            return true;

                        case 117: // delete key
                            this.OnDeleteKeyPressed();
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        public void SetAllowDragging(bool fAllow)
        {
            if(fAllow)
            {
                // Registering the custom type lets drops carrying this table's own pasteboard
                // items reach ValidateDrop and AcceptDrop; an empty list stops the table from
                // accepting drops.
                this.RegisterForDraggedTypes(new string[] { PASTEID });
            }
            else
            {
                this.RegisterForDraggedTypes(new string[0]);
            }
        }

        private void OnSpaceBarPressed()
        {
            if (this.SpaceBarPressed != null)
            {
                this.SpaceBarPressed(this, EventArgs.Empty);
            }
        }

        private void OnDeleteKeyPressed()
        {
            if (this.DeleteKeyPressed != null)
            {
                this.DeleteKeyPressed(this, EventArgs.Empty);
            }
        }

        public NFloat CalculateTableHeight()
        {
            // From High Sierra on, the table measures itself when all rows are visible; earlier
            // systems sum every row by hand.
            if(MacVersion.IsHighSierraOrHigher())
            {
                NFloat fTotal = 0;
                // With null Items this branch falls through to the final return 0.
                if (m_aFormComponentListBox.Items != null)
                {
                    if(m_aFormComponentListBox.MaxVisibleItems == 0)    // takes the height of the table view
                    {
                        // This path returns the measured height without applying the DEFAULTMIN
                        // floor.
                        CGSize aTableSize = this.SizeThatFits(new CGSize(this.Frame.Width, 0));
                        return aTableSize.Height;
                    }

                    // Each counted row adds spacing before it unless it is the first, and after it
                    // unless it is the last item. Example: two items of height 20 with spacing 8
                    // give 20+8, then 8+20, a total of 56. That is above DEFAULTMIN, so 56 is
                    // returned.
                    for (int nRow = 0; nRow < Math.Min(this.RowCount, m_aFormComponentListBox.MaxVisibleItems); nRow++)
                    {
                        if (nRow != 0)
                        {
                            fTotal += this.IntercellSpacing.Height;
                        }

                        NFloat fHeight = this.Delegate_Height(nRow);
                        if (fHeight < MINHEIGHTITEM)
                        {
                            fHeight = MINHEIGHTITEM;
                        }

                        fTotal += fHeight;

                        if (nRow != m_aFormComponentListBox.Items.Length - 1)
                        {
                            fTotal += this.IntercellSpacing.Height;
                        }
                    }

                    if (fTotal > DEFAULTMIN)
                    {
                        return fTotal;
                    }
                    else
                    {
                        return DEFAULTMIN;
                    }
                }
            }
            else
            {
                NFloat fTotal = 0;
                if (m_aFormComponentListBox.Items != null)
                {
                    // Before High Sierra the count comes from Items, limited by MaxVisibleItems
                    // when that is non-zero. Null Items leave the total at 0 and yield DEFAULTMIN.
                    int nRowNums = 0;
                    if (m_aFormComponentListBox.MaxVisibleItems == 0)
                    {
                        nRowNums = m_aFormComponentListBox.Items.Length;
                    }
                    else
                    {
                        nRowNums = Math.Min(m_aFormComponentListBox.Items.Length, m_aFormComponentListBox.MaxVisibleItems);
                    }

                    for (int nRow = 0; nRow < nRowNums; nRow++)
                    {
                        if (nRow != 0)
                        {
                            fTotal += this.IntercellSpacing.Height;
                        }

                        NFloat fHeight = this.Delegate_Height(nRow);
                        if (fHeight < MINHEIGHTITEM)
                        {
                            fHeight = MINHEIGHTITEM;
                        }

                        fTotal += fHeight;

                        if (nRow != this.RowCount - 1)
                        {
                            fTotal += this.IntercellSpacing.Height;
                        }
                    }
                }

                if (fTotal > DEFAULTMIN)
                {
                    return fTotal;
                }
                else
                {
                    return DEFAULTMIN;
                }
            }

            return 0;
        }

        public NFloat Delegate_Height(nint nRow)
        {
            // Assumes nRow is within Items; the table only asks for rows below GetRowCount.
            IFormSelectorItem aItem = m_aFormComponentListBox.Items[nRow];

            NSImage aIcon = m_aFormComponentListBox.Form.GetImage(aItem.IconName);
            string sPrimaryText = aItem.PrimaryText != null ? aItem.PrimaryText : string.Empty;
            string sSecondaryText = aItem.SecondaryText != null ? aItem.SecondaryText : string.Empty;
            string sValueText = aItem.ValueText != null ? aItem.ValueText : string.Empty;

            // Height depends only on the table's current width, the icon and the secondary text.
            // Null secondary text is measured as empty, and the result is floored at
            // MINHEIGHTITEM.
            CGSize aItemSize = FormListBoxComponentItemView.GetSizeForItem(this.Frame.Width, aIcon, sSecondaryText);

            if (aItemSize.Height < MINHEIGHTITEM)
            {
                return MINHEIGHTITEM;
            }

            return aItemSize.Height;
        }

        public NSView Delegate_View(nint nRow)
        {
            IFormSelectorItem aItem = m_aFormComponentListBox.Items[nRow];

            NSImage aIcon = m_aFormComponentListBox.Form.GetImage(aItem.IconName);
            // A fresh item view is built for every request, sized by the same measurement as
            // Delegate_Height so the row and its view agree.
            FormListBoxComponentItemView aTempItemView = new FormListBoxComponentItemView(FormListBoxComponentItemView.GetSizeForItem(this.Frame.Width, aIcon, aItem.SecondaryText));

            aTempItemView.AutoresizingMask = NSViewResizingMask.WidthSizable;   // Auto Layout

            aTempItemView.SetItem(aItem, aIcon);
            // Only in multi-selection mode does the view show a checkbox. Its state is read from
            // the component, and changes are routed to ItemView_CheckedChanged.
            if (m_aFormComponentListBox.Flags.HasFlag(FormSelectorComponentFlags.WithMultiSelection))
            {
                aTempItemView.CheckedChanged += this.ItemView_CheckedChanged;
                aTempItemView.HasMultiSelection = true;
                aTempItemView.Checked = m_aFormComponentListBox.HasChecked(aItem);
            }

            return aTempItemView;
        }

        public void Delegate_DidAddRowView(NSTableRowView rowView)
        {
            // IF the row is selected, change the selection color.
            this._RefreshSelection();
        }

        public void Delegate_SelectionDidChange()
        {
            if (this.SelectedRowCount < 0)
            {
                // Not yet selected the item.
                return;
            }

            // A row whose item lacks the Selectable flag is kept out of SelectedIndex, yet the
            // highlight is still repainted for whatever row the table selected.
            nint nRow = this.SelectedRow;
            if (nRow >= 0 && m_aFormComponentListBox.Items[(int)nRow].Flags.HasFlag(FormSelectorItemFlags.Selectable))
            {
                m_aFormComponentListBox.SelectedIndex = (int)nRow;
            }

            this._RefreshSelection();
        }

        private void _RefreshSelection()
        {          
            // Replaces the system highlight: selected rows get the theme's selected background,
            // others a clear one, and each row's own highlight style is turned off.
            for (int nRow = 0; nRow < this.RowCount; nRow++)
            {     
                // Passing false keeps AppKit from creating row views for rows not on screen; those
                // rows are painted when DidAddRowView fires for them.
                var aRowView = this.GetRowView((nint)nRow, false);

                if (aRowView != null)
                {                           
                    if (aRowView.Selected)
                    {
                        aRowView.BackgroundColor = AppBase.AppThemeImplBase<NSColor>.Singleton.ShinyColorBackgroundSelected;
                    }
                    else
                    {
                        aRowView.BackgroundColor = NSColor.Clear;
                    }

                    aRowView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
                    this.SetNeedsDisplayInRect(aRowView.VisibleRect());
                }
            }
        }

        private void ItemView_CheckedChanged(object sender, EventArgs e)
        {
            FormListBoxComponentItemView aView = (FormListBoxComponentItemView)sender;
            // The component records the check state first, then the table reloads so row heights
            // and the form layout follow it.
            m_aFormComponentListBox.SetChecked(aView.Item, aView.Checked);
            this._RefreshTable();
        }

        private void _RefreshTable()
        {
            // SelectedIndex is captured before ReloadData and reapplied afterwards when it is
            // still a valid row, so the highlighted row survives the reload.
            int nSelectedIndex = m_aFormComponentListBox.SelectedIndex;
            this.InvalidateIntrinsicContentSize();
           
            this.ReloadData();

            nint nRows = this.RowCount;
            if (nSelectedIndex < nRows && nSelectedIndex > -1)
            {
                this.SelectRow(nSelectedIndex, false);
            }

            m_aFormComponentListBox.Form.Layout();
        }       
    }

    /// <summary>
    /// Bridges NSTableView data-source and delegate callbacks to FormListBoxTableView by casting
    /// the table argument, and handles drag reordering.
    /// </summary>
    internal class FormListBoxTableSource : NSTableViewSource
    {
        private FormListBoxComponentImpl m_aFormComponentListBox;

        public FormListBoxTableSource(FormListBoxComponentImpl aFormListBoxComponentImpl)
        {
            m_aFormComponentListBox = aFormListBoxComponentImpl;
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            // Null Items give an empty table rather than an error.
            return m_aFormComponentListBox.Items == null ? 0 : m_aFormComponentListBox.Items.Length;
        }

        public override NFloat GetRowHeight(NSTableView tableView, nint row)
        {
            FormListBoxTableView aFormListBoxTableView = (FormListBoxTableView)tableView;
            return aFormListBoxTableView.Delegate_Height(row);
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            FormListBoxTableView aFormListBoxTableView = (FormListBoxTableView)tableView;
            return aFormListBoxTableView.Delegate_View(row);
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            FormListBoxTableView aFormListBoxTableView = notification.Object as FormListBoxTableView;
            if (aFormListBoxTableView != null)
            {
                aFormListBoxTableView.Delegate_SelectionDidChange();
            }
        }

        public override void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row)
        {
            FormListBoxTableView aFormListBoxTableView = (FormListBoxTableView)tableView;
            aFormListBoxTableView.Delegate_DidAddRowView(rowView);
        }

        private IFormSelectorItem[] Items
        {
            get
            {
                return m_aFormComponentListBox.Items;
            }
        }
        
        public override bool AcceptDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
        {
            // row -> dropped-row index
            int nOldIndex = (int)this.GetPastedItems(info, FormListBoxTableView.PASTEID).FirstIndex;
            nint nNewIndex = row;
            // Dropping below the item's own position counts the slot it vacates, so the target is
            // one less: dragging row 1 above row 4 moves it to index 3.
            if (nOldIndex < row)
            {
                nNewIndex = nNewIndex - 1;
            }

            m_aFormComponentListBox.Move(nOldIndex, (int)nNewIndex);

            return true;
        }

        public override NSDragOperation ValidateDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
        {
            // Drops onto a row are refused; only insertions between rows are allowed.
            if (dropOperation != NSTableViewDropOperation.Above)
            {
                return NSDragOperation.None;
            }

            // Indexes of the copy source items.
            NSIndexSet aNSIndexSetPastedItems = this.GetPastedItems(info, FormListBoxTableView.PASTEID);

            nuint nFirst = aNSIndexSetPastedItems.FirstIndex;
            nint nNewRow = row;
            if ((nint)nFirst < row)  // row -> dropped-row index
            {
                nNewRow = nNewRow - 1;
            }

            // After the same adjustment as AcceptDrop, a drop that would leave the item in place
            // is refused. For row 2, drops above row 2 and above row 3 both map to 2.
            if ((nint)nFirst == nNewRow)
            {
                return NSDragOperation.None;   // dropped-item -> same index
            }

            return NSDragOperation.Move;
        }

        public override INSPasteboardWriting GetPasteboardWriterForRow(NSTableView tableView, nint row)
        {
            NSPasteboardItem aItem = new NSPasteboardItem();

            // Save only the row index of source table.
            aItem.SetStringForType(row.ToString(), FormListBoxTableView.PASTEID);

            return aItem;
        }

        public NSIndexSet GetPastedItems(INSDraggingInfo info, string sName)
        {
            // Each pasteboard item is parsed back to the row index written by
            // GetPasteboardWriterForRow. Items without a parsable string for sName are skipped,
            // and an empty pasteboard gives an empty set.
            NSMutableIndexSet aIndexes = new NSMutableIndexSet();

            NSPasteboardItem[] aPasteboardItem = info.DraggingPasteboard.PasteboardItems;

            if(aPasteboardItem.Length == 0)
            {
                return aIndexes;
            }

            foreach(var item in aPasteboardItem)
            {
                int nOldIndex;
                if (int.TryParse(item.GetStringForType(sName), out nOldIndex))  // get the pasted-table index
                {
                    aIndexes.Add((nuint)(uint)nOldIndex);
                }
            }

            return aIndexes;
        }
    }
}
