/*
 * Concrete folder picker made of a text field, a mandatory button and an accessory button that
 * opens an NSOpenPanel restricted to directories. Typing in the field and choosing in the panel
 * both write FolderPath. Changes to FolderPath flow back into the field through
 * OnFolderPathChanged, and the default path appears as the field's placeholder. Enabled changes
 * are mirrored onto the field and the button, and Dispose removes the handlers that the
 * constructor attaches.
 */
using System;
using System.IO;
using AppKit;
using Galvira.Mac;
using Galvira.AppBase;
using Foundation;

namespace Galvira.Forms {
	// FormFolderPickerComponentImpl
	// ---------------------------------------------------------------------------
	internal class FormFolderPickerComponentImpl : FormFolderPickerComponent {

		// CONSTRUCTION
		// ---------------------------------------------------------------------------
		public FormFolderPickerComponentImpl(FormAccessory nAccessory, FormPanelImpl aPanel) : base (aPanel) {
			// The controls must exist before SetComponentView and the handler wiring, and
			// _RefreshEnabledState at the end touches both the field and the picker button.
			m_aPickerButton= CreateAccessoryButton(nAccessory);
			m_aPathField= FormComponentFactoryImpl.CreateTextField(); m_aMandatoryButton= CreateMandatoryButton();
			SetComponentView(m_aPathField,m_aMandatoryButton,m_aPickerButton,null);

			SetUpMandatoryButton(m_aMandatoryButton);
			SetAccessibilty();

			m_aPathField.Changed+= PathField_Changed;
			m_aPickerButton.Activated+= OnPickerButton_Clicked;

			_RefreshEnabledState();
		}
		
		protected override void Dispose(bool fDisposing) {

			// Handlers are detached before base disposal; the null checks cover fields that were
			// never assigned.
			if (m_aPickerButton != null) {
				m_aPickerButton.Activated-= OnPickerButton_Clicked;
			}
			if (m_aPathField != null) {
				m_aPathField.Changed-= PathField_Changed;
			}
			base.Dispose(fDisposing);
		}

		// FormFolderPickerComponent EVENTS
		// ---------------------------------------------------------------------------
		protected override void OnFolderPathChanged(EventArgs e) {
			// A null path is shown as empty text.
			m_aPathField.StringValue= FolderPath ?? string.Empty;
			base.OnFolderPathChanged(e);
		}

		protected override void OnDefaultFolderPathChanged(EventArgs e) {
			// The default path is shown only as placeholder text and never becomes the field's
			// value.
			m_aPathField.Cell.PlaceholderString= DefaultFolderPath ?? string.Empty;
			base.OnDefaultFolderPathChanged(e);
		}
		
		// USER EVENTS
		// ---------------------------------------------------------------------------
		private void OnPickerButton_Clicked(object sender, EventArgs e) {
			NSOpenPanel aOpenPanel= NSOpenPanel.OpenPanel;
			// The fallback happens only when FolderPath is null; an empty FolderPath is kept,
			// fails the check below, and the panel opens without a preset directory.
			var sDirectory= FolderPath ?? DefaultFolderPath;
			if (string.IsNullOrEmpty(sDirectory) == false && Directory.Exists(sDirectory)) {
				aOpenPanel.DirectoryUrl= NSUrl.FromFilename(sDirectory);
			}
			aOpenPanel.CanCreateDirectories= true;
			aOpenPanel.CanChooseFiles= false;
			aOpenPanel.CanChooseDirectories= true;
			var nValue= aOpenPanel.RunModal();
			// A result below 1 is treated as a cancel, and FolderPath is left untouched.
			if (nValue < 1) {
				return;
			}

			// for whatever reason, NSOpenPanel allows users with file manager privilege to select files
			var sFolder= string.Empty;
			try {
				// If reading Url or Path throws, sFolder stays empty and FolderPath is cleared
				// rather than kept.
				sFolder= aOpenPanel.Url.Path ?? string.Empty;
			} catch (Exception) {
				// ignore error
			}
			FolderPath= sFolder;
		}
		
		// FormComponentImpl IMPLEMENTATION
		// ---------------------------------------------------------------------------
		public override NSView GetControl() { return m_aPathField; }
		// set up what is spoken by accessibility technologies like VoiceOver
		protected override void SetAccessibilty() {
			base.SetAccessibilty();
		}
		
		public override nfloat GetComponentHeight() {
			// SizeToFit resizes the field's frame as a side effect before its height is reported.
			m_aPathField.SizeToFit();
			return m_aPathField.Frame.Height;
		}
		
		public override void InitKeyView() {
			// Tab order runs from the field to the picker button, and SetNextKeyView continues the
			// chain from that button.
			m_aPathField.NextKeyView= m_aPickerButton;
		}
		
		public override NSView GetKeyView() { 
			return m_aPathField;
		}
		
		public override void SetNextKeyView(NSView aView) {
			m_aPickerButton.NextKeyView= aView;
		}
		
		// ---------------------------------------------------------------------------
		protected override void OnEnabledChanged(EventArgs e) {
			_RefreshEnabledState();
			base.OnEnabledChanged(e);
		}

		private void _RefreshEnabledState() {
			var fEnabled= EffectiveEnabled;
			m_aPathField.Editable= fEnabled;
			m_aPathField.Bezeled= fEnabled;
			// Stays selectable in both states, so the path can still be selected while editing is
			// off.
			m_aPathField.Selectable= true;
			m_aPickerButton.Enabled= fEnabled;
		}
		
		private void PathField_Changed(object sender, EventArgs e) {
			// Every edit is written to FolderPath, which re-runs validation-relevant notification
			// on the form through the base setter.
			FolderPath= m_aPathField.StringValue;
		}

		// DATA
		// ---------------------------------------------------------------------------
		private NSTextField								m_aPathField;
		private NSButton								m_aPickerButton;
		private NSButton								m_aMandatoryButton;
	
	}

}
