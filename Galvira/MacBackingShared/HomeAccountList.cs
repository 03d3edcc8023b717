/*
 * Shows the home list of accounts and groups as a single-column, headerless table. Its rows come
 * from HomeTableViewDataSource and its cells from HomeTableViewDelegate, and both are built around
 * the same HomeView. Clicks that leave the selection unchanged are reported through
 * SelectedAccountChange and SelectedAccountToogleChange, and Refresh silences both while it
 * reloads and reselects. Right-clicks pass through MenuForEvent to _GetMenuEvent, which fills a
 * list of account choices that the Mac context menu reads back through a callback.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Command = Galvira.Forms.Command;
using Foundation;
using ObjCRuntime;
using System.Collections.Generic;
using Galvira.BankingForms;
using Galvira.Mac;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared {
    public class HomeTableView : NSTableView, IDisposable
    {
        NSTableColumn m_aMainColumn;
        NSMenu m_aMenu;
        ContextMenuHome m_aModelMenu;
        ModelContextMenuMac m_aMacContextMenu;
        HomeView m_aHomeView;

        /// <summary>
        /// While true, OnSelectedAccountChanged and OnSelectedAccountToggle raise nothing; Refresh
        /// sets it so that a programmatic reselection is not reported as a user change.
        /// </summary>
        bool m_fPreventChangedFiring;

        // Notifications
        public event EventHandler SelectedAccountChange;
        public event EventHandler<AcctChoice> SelectedAccountToogleChange;
        public HomeTableView(NativeHandle handle):base(handle) {
        }

        /// <summary>
        /// The dictionary's key order becomes the row order. CreateMenu must run before
        /// MenuForEventProvider is set, because _GetMenuEvent uses the list and the menus that
        /// CreateMenu creates.
        /// </summary>
        public HomeTableView(HomeView aHomeView, Dictionary<string, object> vModelViewObjects) {
            m_aHomeView = aHomeView;

            DataSource = new HomeTableViewDataSource(aHomeView,vModelViewObjects);
            Delegate = new HomeTableViewDelegate(aHomeView);

            m_aMainColumn = new NSTableColumn("Account");
            m_aMainColumn.ResizingMask = NSTableColumnResizing.Autoresizing;
            AddColumn(m_aMainColumn);
            BackgroundColor = NSColor.Clear;
            FocusRingType = NSFocusRingType.None;
            HeaderView.Hidden = true;
            // Hiding the header alone still leaves its space; shrinking it to zero height lets the
            // first row start at the top.
            HeaderView.SetFrameSize(new CGSize(HeaderView.Frame.Width,0));
            AutoresizesSubviews = true;
            AutoresizingMask = NSViewResizingMask.WidthSizable;
            IntercellSpacing = new CGSize(0, 0);
            Menu = CreateMenu();
            MenuForEventProvider = _GetMenuEvent;
            AllowsMultipleSelection = true;

            // PASTEID matches the pasteboard type that HomeTableViewDataSource writes for dragged
            // rows.
            RegisterForDraggedTypes(new string[] { PASTEID });
            if (MacVersion.IsBigSurOrHigher())
                Style = NSTableViewStyle.FullWidth;
        }

        /// <summary>
        /// Clearing the provider first makes a later right-click fall back to the base menu.
        /// Disposing the data source also disposes the HomeView that it holds.
        /// </summary>
        public void Dispose() {
            MenuForEventProvider = null;
            if (DataSource != null) {
                DataSource.Dispose();
                DataSource = null;
            }
            if (Delegate != null) {
                ((IDisposable)Delegate).Dispose();
                Delegate = null;
            }
            m_aMainColumn = null;
            m_aMenu = null;
            m_aHomeView = null;
        }

        // Properties
        public HomeTableViewDataSource DataSource {
            get {
                // The hard cast assumes that only a HomeTableViewDataSource is ever assigned.
                return (HomeTableViewDataSource)base.DataSource;
            }

            set {
                base.DataSource = value;
            }
        }

        /// <summary>
        /// Returns the selected model objects in ascending row order. It returns null when nothing
        /// is selected, or when the dictionary count differs from RowCount (for example after
        /// SetModelViewObjects but before ReloadData), since row indexes would then point at the
        /// wrong objects.
        /// </summary>
        public object[] GetSelectedObjects() {
            if(SelectedRowCount < 1)
                return null;
            if(SelectedRow < 0)
                return null;
            if(DataSource.ModelViewObjects.Count != RowCount)
                return null;
            /*
             * IMPORTANT: fails if the tableview has not been populated.
             */

            nuint[] nIndexes = SelectedRows.ToArray();
            object[] vObjects = new object[nIndexes.Length];
            for(int nIndex = 0; nIndex < nIndexes.Length ; nIndex++) {
                nuint n = nIndexes[nIndex];
                vObjects[nIndex] = DataSource.GetObject((int)n);
            }
            return vObjects;
        }

        /// <summary>
        /// Replaces the whole selection. Objects whose GetRow is -1 are skipped, so an array
        /// holding only unknown objects also ends with nothing selected.
        /// </summary>
        public void SelectObjects(object[] vObjects) {
            if(vObjects == null || vObjects.Length < 1) {
                DeselectAll(this);
                return;
            }
            NSMutableIndexSet aSelectedItems = new NSMutableIndexSet();
            foreach(var aObject in vObjects) {
                int nRow = DataSource.GetRow(aObject);
                if(nRow >= 0)
                    aSelectedItems.Add((nuint)nRow);
            }
            SelectRows(aSelectedItems,false);
        }

        /// <summary>
        /// Uses SelectedRow alone, so with several rows selected only one key is returned.
        /// </summary>
        public string GetSelectedID() {
            if(SelectedRowCount < 1)
                return null;
            if(SelectedRow < 0)
                return null;
            return this.DataSource.GetID((int)SelectedRow);
        }

        public object GetClickedObject() {
            if(ClickedRow < 0)
                return null;
            return this.DataSource.GetObject((int)ClickedRow);
        }

        /// <summary>
        /// With two or more rows selected, the arrow keys move from the edge of the selection. Down
        /// selects the row after the last selected row, and Up selects the row before the first;
        /// Command extends the selection instead of replacing it. For example, with rows 2–4
        /// selected, Down selects row 5 alone, while Command-Down gives rows 2–5. Up is consumed
        /// even at the top row, whereas Down at the last row falls through to the base class.
        /// </summary>
        public override bool PerformKeyEquivalent(NSEvent key) {
            bool multipleRows = SelectedRowCount > 1;
            var isCommand = key.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask);

            if(multipleRows) {
                int firstIndex = (int)SelectedRows.FirstIndex;
                int lastIndex = (int)SelectedRows.LastIndex;

                if(key.Type == NSEventType.KeyDown) {
                    switch(key.KeyCode) {
                        case 125: // Down
                            if(lastIndex < RowCount - 1) {
                                SelectRow(lastIndex + 1, isCommand);
                                return true;
                            }
                            break;

                        case 126:  // Up
                            if(firstIndex > 0)
                                SelectRow(firstIndex - 1, isCommand);
                            return true;

                    }
                }
            }
            return base.PerformKeyEquivalent(key);
        }

        /// <summary>
        /// The selection is sampled before and after base.MouseDown, which runs the click tracking.
        /// Only a click that leaves a non-empty selection unchanged goes on to
        /// _CheckRaiseSameRowSelection.
        /// </summary>
        public override void MouseDown(NSEvent theEvent) {
            var oldRows = SelectedRowCount > 0 ? SelectedRows : null;

            // Let NSTableView do the selection
            base.MouseDown(theEvent);

            var newRows = SelectedRowCount > 0 ? SelectedRows : null;

            // If the selection changed, do nothing
            if(oldRows == null || newRows == null || !newRows.IsEqual(oldRows))
                return;

            // Same selection: check the clicked row
            _CheckRaiseSameRowSelection(theEvent);
        }

        internal MenuForEventDelegate MenuForEventProvider {
            set {
                m_aMenuForEventProvider = value;
            }
        }

        public NSTableColumn MainColumn {
            get {
                return m_aMainColumn;
            }
        }

        ModelObjectList m_aRightClickAcctChoices;
        MenuForEventDelegate m_aMenuForEventProvider;

        /// <summary>
        /// A click outside any row returns the m_aMenu field. A click inside the selection targets
        /// the session's SelectedAcctChoice. A click on an unselected row targets that row's object
        /// only if it is an AcctChoice, and otherwise leaves the list empty. The list then sets
        /// which items are enabled before the shared menu is returned.
        /// </summary>
        NSMenu _GetMenuEvent(NSEvent aEvent) {
            // The context menu reads this same list through the CreateMenu callback, so it must be
            // reset on every right-click, or earlier targets would linger.
            m_aRightClickAcctChoices.Clear();

            var pointEvent = ConvertPointFromView(aEvent.LocationInWindow, null);
            nint row = GetRow(pointEvent);
            if(row < 0)
                return m_aMenu;

            bool rowInSelection = false;
            NSIndexSet selectedObjects = SelectedRows;
            if(selectedObjects != null) {
                foreach(nuint r in selectedObjects) {
                    int n = (int)r;
                    if(RectForRow(n).Contains(pointEvent)) {
                        rowInSelection = true;
                        break;
                    }
                }
            }
            if(rowInSelection) {
                m_aRightClickAcctChoices.Add(ModelSession.Singleton.SelectedAcctChoice);
            }
            else { // new item selected
                var aChoice = DataSource.GetObject((int)row) as AcctChoice;
                if(aChoice != null) {
                    m_aRightClickAcctChoices.Add(aChoice);
                }
            }
            m_aModelMenu.RefreshEnabledState(m_aRightClickAcctChoices);
            return m_aMacContextMenu.Menu;
        }

        public override NSMenu MenuForEvent(NSEvent aEvent) {
            NSMenu aMenu = base.MenuForEvent(aEvent);
            if(m_aMenuForEventProvider != null) {
                aMenu = m_aMenuForEventProvider(aEvent);
            }
            return aMenu;
        }

        /// <summary>
        /// The lambda reads the field each time it is called, so the menu sees the Clear and Add
        /// calls made later in _GetMenuEvent.
        /// </summary>
        NSMenu CreateMenu() {
            m_aRightClickAcctChoices = new ModelObjectList();
            m_aModelMenu = new ContextMenuHome(BankingMainWindowController.Shared);
            m_aMacContextMenu = new ModelContextMenuMac(m_aModelMenu, () => {
                return m_aRightClickAcctChoices;
            });
            m_aModelMenu.Activated += ContextMenu_Activated;
            return m_aMacContextMenu.Menu;
        }

        /// <summary>
        /// Items with any other ID do nothing in this handler.
        /// </summary>
        void ContextMenu_Activated(object sender, ContextMenu.ActivatedArgs e) {
            ContextMenuItem aMenu = e.MenuItem;
            object[] vSelectedObjects = e.SelectedObjects;

            if(aMenu.ID == "ContextMenuItemHomeAccountList") {
                BankingMainWindowController.Shared.ShowAcctsGroupsView();
            }

        }

        internal void OnSelectedAccountChanged() {
            if(SelectedAccountChange != null && !m_fPreventChangedFiring) {
                SelectedAccountChange(this, EventArgs.Empty);
            }
        }

        internal void OnSelectedAccountToggle(AcctChoice aChoice) {
            if(SelectedAccountToogleChange != null && !m_fPreventChangedFiring) {
                SelectedAccountToogleChange(this,aChoice);
            }
        }

        /// <summary>
        /// Reselects every home-view choice that ModelSession marks as highlighted, so the
        /// selection follows the session rather than the table's previous state.
        /// </summary>
        public void Refresh() {
            m_fPreventChangedFiring = true;
            ReloadData();
            var vSelectedChoices = new List<AcctChoice>();
            foreach(var aChoice in m_aHomeView.GetObjects()) {
                if(ModelSession.Singleton.IsHighlight(aChoice))
                    vSelectedChoices.Add(aChoice);
            }
            object[] vSelectedOtherChoice = vSelectedChoices.ToArray();
            SelectObjects(vSelectedOtherChoice);
            m_fPreventChangedFiring = false;
        }

        public const string PASTEID = "Galvira.HomeTableView";

        /// <summary>
        /// The 1×1 rectangle at the click point makes RowsInRect report the row under the mouse as
        /// Location. A Command-click raises the toggle event for that choice whatever the selection
        /// is. Otherwise, the change event fires only when that choice is the single selected
        /// object, compared by reference.
        /// </summary>
        void  _CheckRaiseSameRowSelection(NSEvent theEvent) {
            // If the first selected cell is clicked with command key
            // force a a selection changed event
            // Get the clicked row under the mouse
            //
            // Cell index
            CGPoint eventLocation = theEvent.LocationInWindow;
            CGPoint pointInCell = ConvertPointFromView(eventLocation,null);
            NSRange visibleRows = this.RowsInRect(new CGRect (pointInCell,new CGSize(1,1)));
            if(visibleRows.Location < 0)
                return;
            var aChoice = DataSource.GetObject((int)visibleRows.Location) as AcctChoice;
            if(aChoice ==null)
                return;
            bool fIsCommand = theEvent.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask);
            if(fIsCommand) {
                OnSelectedAccountToggle(aChoice);
                return;
            }

            object[] aSelectedRows = GetSelectedObjects();
            if(aSelectedRows != null && aSelectedRows.Length == 1 && aSelectedRows[0] == aChoice) {
                OnSelectedAccountChanged();
            }
        }

    }
}
