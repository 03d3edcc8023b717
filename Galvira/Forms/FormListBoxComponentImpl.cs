using System;
using AppKit;
using CoreGraphics;

namespace Galvira.Forms
	{
	/// <summary>
	/// The Mac list box: a <see cref="FormListBoxComponentView"/> with its table (<see cref="FormListBoxTableView"/>),
	/// a remove button and Up/Down buttons, as the flags ask.
	/// </summary>
	public class FormListBoxComponentImpl : FormListBoxComponent
		{
		private const int DEFAULTWIDTH = 300;

		private FormListBoxComponentView m_aListView;
		private NSButton m_aMandatoryButton;
		/// <summary>
		/// True while this code sets the table selection itself. OnSelectedIndexChanged then does
		/// not reselect the row.
		/// </summary>
		private bool m_fSyncingTable;

		/// <summary>
		/// Creates the list box on its panel.
		/// </summary>
		public FormListBoxComponentImpl(FormPanelImpl aPanel) : base(aPanel)
			{
			// DEFAULTMIN is only the starting height. GetComponentHeight sets the real size.
			m_aListView = new FormListBoxComponentView(this, new CGRect(0, 0, DEFAULTWIDTH, FormListBoxTableView.DEFAULTMIN));
			m_aListView.AutoresizingMask = NSViewResizingMask.WidthSizable;
			m_aMandatoryButton = CreateMandatoryButton();

			SetComponentView(m_aListView, m_aMandatoryButton, null, null);
			SetUpMandatoryButton(m_aMandatoryButton);

			m_aListView.TableView.SpaceBarPressed += TableView_ChooseKeyPressed;
			m_aListView.TableView.DeleteKeyPressed += TableView_DeleteKeyPressed;
			m_aListView.TableView.DoubleClick += TableView_DoubleClick;
			m_aListView.RemoveButton.Activated += RemoveButton_Activated;
			m_aListView.UpButton.Activated += UpButton_Activated;
			m_aListView.DownButton.Activated += DownButton_Activated;

			_ApplyFlags();
			SetAccessibilty();
			}

		/// <summary>
		/// The list shows its items also when the form is read-only.
		/// </summary>
		public override bool HasReadOnlyView
			{
			get { return false; }
			}

		/// <summary>
		/// Removes the handlers of the views.
		/// </summary>
		protected override void Dispose(bool fDisposing)
			{
			if (fDisposing && m_aListView != null)
				{
				m_aListView.TableView.SpaceBarPressed -= TableView_ChooseKeyPressed;
				m_aListView.TableView.DeleteKeyPressed -= TableView_DeleteKeyPressed;
				m_aListView.TableView.DoubleClick -= TableView_DoubleClick;
				m_aListView.RemoveButton.Activated -= RemoveButton_Activated;
				m_aListView.UpButton.Activated -= UpButton_Activated;
				m_aListView.DownButton.Activated -= DownButton_Activated;
				}
			base.Dispose(fDisposing);
			}

		// FormListBoxComponent EVENTS
		// ---------------------------------------------------------------------------

		/// <summary>
		/// Shows the new items.
		/// </summary>
		protected override void OnItemsChanged(EventArgs e)
			{
			_ReloadTable();
			base.OnItemsChanged(e);
			Form.Layout();
			}

		/// <summary>
		/// Shows the selection in the table.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
			{
			// During _ReloadTable the row is selected after the reload, so it is not selected here
			// a second time.
			if (!m_fSyncingTable)
				{
				_SelectTableRow(SelectedIndex);
				}
			_RefreshButtons();
			base.OnSelectedIndexChanged(e);
			}

		/// <summary>
		/// Shows or hides the remove and sorting buttons and the ticks.
		/// </summary>
		protected override void OnFlagsChanged(EventArgs e)
			{
			// Flags are applied first, so the reloaded rows use the new setting.
			_ApplyFlags();
			_ReloadTable();
			base.OnFlagsChanged(e);
			Form.Layout();
			}

		/// <summary>
		/// Resizes the list to the new number of visible rows.
		/// </summary>
		protected override void OnMaxVisibleItemsChanged(EventArgs e)
			{
			base.OnMaxVisibleItemsChanged(e);
			Form.Layout();
			}

		/// <summary>
		/// Puts the text on the remove button.
		/// </summary>
		protected override void OnRemoveItemTextChanged(EventArgs e)
			{
			m_aListView.RemoveButton.ToolTip = RemoveItemText ?? string.Empty;
			m_aListView.RemoveButton.AccessibilityLabel = RemoveItemText ?? string.Empty;
			base.OnRemoveItemTextChanged(e);
			}

		/// <summary>
		/// Enables or disables the table and its buttons.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
			{
			m_aListView.TableView.Enabled = EffectiveEnabled;
			_RefreshButtons();
			base.OnEnabledChanged(e);
			}

		// FormComponentImpl IMPLEMENTATION
		// ---------------------------------------------------------------------------

		/// <summary>
		/// The list view.
		/// </summary>
		public override NSView GetControl()
			{
			return m_aListView;
			}

		/// <summary>
		/// The height of the list for its visible rows.
		/// </summary>
		public override nfloat GetComponentHeight()
			{
			nfloat nWidth = m_aListView.Frame.Width;
			if (FormComponentView != null && Form.FormView != null)
				{
				// The width comes from the form's layout when the form view exists. Otherwise it
				// falls back to the current frame, then to 300.
				nWidth = FormComponentView.GetControlWidth(Form.FormView.Frame.Width);
				}
			if (nWidth <= 0)
				{
				nWidth = DEFAULTWIDTH;
				}
			// Order matters: the frame is sized first, then the scroll view is laid out, and base
			// reads the resulting height.
			m_aListView.SetFrameSize(new CGSize(nWidth, m_aListView.CalculateHeight()));
			m_aListView.ScrollLayout();
			return base.GetComponentHeight();
			}

		/// <summary>
		/// Selects the table.
		/// </summary>
		public override void Select()
			{
			if (m_aListView.TableView.Window != null)
				{
				m_aListView.TableView.Window.MakeFirstResponder(m_aListView.TableView);
				}
			}

		/// <summary>
		/// The table takes the keyboard focus.
		/// </summary>
		public override NSView GetKeyView()
			{
			return m_aListView.TableView;
			}

		/// <summary>
		/// The view after the table in the Tab order.
		/// </summary>
		public override void SetNextKeyView(NSView aView)
			{
			m_aListView.TableView.NextKeyView = aView;
			}

		// USER EVENTS
		// ---------------------------------------------------------------------------
		private void TableView_ChooseKeyPressed(object sender, EventArgs e)
			{
			_ChooseSelectedItem();
			}

		private void TableView_DoubleClick(object sender, EventArgs e)
			{
			_ChooseSelectedItem();
			}

		private void TableView_DeleteKeyPressed(object sender, EventArgs e)
			{
			_RemoveSelectedItem();
			}

		private void RemoveButton_Activated(object sender, EventArgs e)
			{
			_RemoveSelectedItem();
			}

		private void UpButton_Activated(object sender, EventArgs e)
			{
			// Move keeps the moved item selected, so pressing Up again keeps moving the same item.
			int nIndex = SelectedIndex;
			if (nIndex > 0)
				{
				Move(nIndex, nIndex - 1);
				}
			}

		private void DownButton_Activated(object sender, EventArgs e)
			{
			int nIndex = SelectedIndex;
			if (nIndex >= 0 && nIndex < Items.Length - 1)
				{
				Move(nIndex, nIndex + 1);
				}
			}

		// INTERNAL
		// ---------------------------------------------------------------------------
		private bool CanRemove
			{
			// Either flag allows removing, by the Delete key or by the button.
			get { return (Flags & (FormSelectorComponentFlags.WithDeletion | FormSelectorComponentFlags.WithDeletionButton)) != 0; }
			}

		private void _ChooseSelectedItem()
			{
			int nIndex = SelectedIndex;
			// Choosing does nothing while disabled or with no selection.
			if (nIndex >= 0 && EffectiveEnabled)
				{
				OnItemSelected(new FormSelectorIndexEventArgs(nIndex, SelectedItem));
				}
			}

		private void _RemoveSelectedItem()
			{
			int nIndex = SelectedIndex;
			IFormSelectorItem aItem = SelectedItem;
			// The item is not removed here. The event is raised only if the list allows removing,
			// is enabled and the item is flagged Removable.
			if (nIndex < 0 || aItem == null || !CanRemove || !EffectiveEnabled)
				{
				return;
				}
			if ((aItem.Flags & FormSelectorItemFlags.Removable) == 0)
				{
				return;
				}
			OnItemRemoved(new FormSelectorIndexEventArgs(nIndex, aItem));
			}

		private void _ApplyFlags()
			{
			m_aListView.RemoveButton.Hidden = !CanRemove;
			m_aListView.AllowSorting = (Flags & FormSelectorComponentFlags.WithSorting) != 0;
			_RefreshButtons();
			m_aListView.NeedsLayout = true;
			}

		private void _RefreshButtons()
			{
			bool fEnabled = EffectiveEnabled;
			int nIndex = SelectedIndex;
			IFormSelectorItem aItem = SelectedItem;
			// With 3 items and index 2 selected, Up is enabled and Down is not. With no selection,
			// all three buttons are off.
			m_aListView.RemoveButton.Enabled = fEnabled && aItem != null && (aItem.Flags & FormSelectorItemFlags.Removable) != 0;
			m_aListView.UpButton.Enabled = fEnabled && nIndex > 0;
			m_aListView.DownButton.Enabled = fEnabled && nIndex >= 0 && nIndex < Items.Length - 1;
			}

		private void _ReloadTable()
			{
			m_fSyncingTable = true;
			try
				{
				m_aListView.TableView.ReloadData();
				_SelectTableRow(SelectedIndex);
				}
			finally
				{
				m_fSyncingTable = false;
				}
			}

		private void _SelectTableRow(int nIndex)
			{
			FormListBoxTableView aTable = m_aListView.TableView;
			// The previous value is restored rather than false, so a call made inside _ReloadTable
			// leaves the flag set until the reload ends.
			bool fWasSyncing = m_fSyncingTable;
			m_fSyncingTable = true;
			try
				{
				// A -1 or stale index clears the table selection. DeselectAll runs only when a row
				// is selected.
				if (nIndex >= 0 && nIndex < (int)aTable.RowCount)
					{
					if ((int)aTable.SelectedRow != nIndex)
						{
						// The selection is replaced, not extended. It is skipped if the row is
						// already selected.
						aTable.SelectRow(nIndex, false);
						}
					aTable.ScrollRowToVisible(nIndex);
					}
				else if (aTable.SelectedRow >= 0)
					{
					aTable.DeselectAll(null);
					}
				}
			finally
				{
				m_fSyncingTable = fWasSyncing;
				}
			}
		}
	}
