using System;
using System.IO;
using AppKit;
using Foundation;

namespace Galvira.Forms
	{
	/// <summary>
	/// The Mac file save field: a path field with a folder button that opens a save panel.
	/// </summary>
	internal class FormFileSaveComponentImpl : FormFileSaveComponent
		{
		private NSTextField m_aPathField;
		private NSButton m_aPickerButton;
		private NSButton m_aMandatoryButton;

		/// <summary>
		/// Creates the field on its panel.
		/// </summary>
		public FormFileSaveComponentImpl(FormPanelImpl aPanel) : base(aPanel)
			{
			m_aPickerButton = CreateAccessoryButton(FormAccessory.Folder);
			m_aPathField = FormComponentFactoryImpl.CreateTextField();
			m_aMandatoryButton = CreateMandatoryButton();
			SetComponentView(m_aPathField, m_aMandatoryButton, m_aPickerButton, null);

			SetUpMandatoryButton(m_aMandatoryButton);
			SetAccessibilty();

			m_aPathField.Changed += PathField_Changed;
			m_aPickerButton.Activated += PickerButton_Activated;

			// Applies the starting enabled state, because OnEnabledChanged only reacts to later
			// changes.
			_RefreshEnabledState();
			}

		/// <summary>
		/// Removes the handlers of the views.
		/// </summary>
		protected override void Dispose(bool fDisposing)
			{
			// The handlers are detached so the views no longer call back into this component after
			// it is disposed.
			if (m_aPickerButton != null)
				{
				m_aPickerButton.Activated -= PickerButton_Activated;
				}
			if (m_aPathField != null)
				{
				m_aPathField.Changed -= PathField_Changed;
				}
			base.Dispose(fDisposing);
			}

		// FormFileSaveComponent EVENTS
		// ---------------------------------------------------------------------------

		/// <summary>
		/// Shows the new path.
		/// </summary>
		protected override void OnFilePathChanged(EventArgs e)
			{
			// The field is written only when its text differs, so a change that came from typing
			// in it does not reset its text; a null path shows as empty.
			if (m_aPathField.StringValue != (FilePath ?? string.Empty))
				{
				m_aPathField.StringValue = FilePath ?? string.Empty;
				}
			base.OnFilePathChanged(e);
			}

		// USER EVENTS
		// ---------------------------------------------------------------------------
		private void PickerButton_Activated(object sender, EventArgs e)
			{
			NSSavePanel aSavePanel = NSSavePanel.SavePanel;
			aSavePanel.CanCreateDirectories = true;

			// DefaultFileName is proposed only while FilePath is empty; a set FilePath supplies
			// both the proposed name and the folder.
			string sFileName = DefaultFileName;
			string sFolder = null;
			if (!string.IsNullOrEmpty(FilePath))
				{
				try
					{
					// A bare file name has an empty folder, which leaves the panel on its own
					// default folder.
					sFolder = Path.GetDirectoryName(FilePath);
					sFileName = Path.GetFileName(FilePath);
					}
				catch (Exception)
					{
					// not a path: keep the defaults
					}
				}
			// The panel is pointed at the folder only when that folder exists.
			if (!string.IsNullOrEmpty(sFolder) && Directory.Exists(sFolder))
				{
				aSavePanel.DirectoryUrl = NSUrl.FromFilename(sFolder);
				}
			if (!string.IsNullOrEmpty(sFileName))
				{
				aSavePanel.NameFieldStringValue = sFileName;
				}

			// RunModal returns 1 for OK; Cancel (0) or anything lower leaves FilePath unchanged.
			if (aSavePanel.RunModal() < 1)
				{
				return;
				}

			string sPath = null;
			try
				{
				sPath = aSavePanel.Url?.Path;
				}
			catch (Exception)
				{
				// no path chosen
				}
			if (!string.IsNullOrEmpty(sPath))
				{
				// Setting FilePath runs OnFilePathChanged, which puts the chosen path into the
				// text field.
				FilePath = sPath;
				}
			}

		private void PathField_Changed(object sender, EventArgs e)
			{
			// This runs on every edit of the field; the FilePath setter ignores values that did
			// not change.
			FilePath = m_aPathField.StringValue;
			}

		// FormComponentImpl IMPLEMENTATION
		// ---------------------------------------------------------------------------

		/// <summary>
		/// The path field.
		/// </summary>
		public override NSView GetControl()
			{
			return m_aPathField;
			}

		/// <summary>
		/// The height of the path field.
		/// </summary>
		public override nfloat GetComponentHeight()
			{
			m_aPathField.SizeToFit();
			return m_aPathField.Frame.Height;
			}

		/// <summary>
		/// Tab goes from the field to the button.
		/// </summary>
		public override void InitKeyView()
			{
			m_aPathField.NextKeyView = m_aPickerButton;
			}

		/// <summary>
		/// The path field takes the focus first.
		/// </summary>
		public override NSView GetKeyView()
			{
			return m_aPathField;
			}

		/// <summary>
		/// The view after the button in the Tab order.
		/// </summary>
		public override void SetNextKeyView(NSView aView)
			{
			m_aPickerButton.NextKeyView = aView;
			}

		/// <summary>
		/// Selects the path field.
		/// </summary>
		public override void Select()
			{
			if (m_aPathField.Window != null)
				{
				m_aPathField.Window.MakeFirstResponder(m_aPathField);
				}
			}

		/// <summary>
		/// Enables or disables the field and the button.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
			{
			_RefreshEnabledState();
			base.OnEnabledChanged(e);
			}

		private void _RefreshEnabledState()
			{
			bool fEnabled = EffectiveEnabled;
			m_aPathField.Editable = fEnabled;
			m_aPathField.Bezeled = fEnabled;
			// Kept selectable even when disabled, so the path can still be selected and copied.
			m_aPathField.Selectable = true;
			m_aPickerButton.Enabled = fEnabled;
			}
		}
	}
