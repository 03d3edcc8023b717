/*
 * Abstract form component that stores a folder path and a default folder path, and leaves the
 * choosing of a folder to subclasses. Setting FolderPath raises FolderPathChanged and then
 * notifies the owning form through Form.FormComponentValueChanged. DefaultFolderPath raises only
 * its own event. Text maps straight onto FolderPath, and Validate rejects a non-empty path that is
 * not an existing directory.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms {

	// ---------------------------------------------------------------------------
	public abstract class FormFolderPickerComponent : FormComponentImpl {

		// EVENTS
		// ---------------------------------------------------------------------------
		public event EventHandler FolderPathChanged;
		
		public event EventHandler DefaultFolderPathChanged;
		
		// CONSTRUCTION
		// ---------------------------------------------------------------------------
		public FormFolderPickerComponent(FormPanelImpl aPanel) : base (aPanel) {
		}
		
		// ACCESSORS
		// ---------------------------------------------------------------------------
		public string FolderPath {
			get { return m_sFolderPath; }
			set {
				var sValue= value;
				// Strings compare by value, so assigning the same text again neither raises the
				// event nor notifies the form.
				if (sValue != m_sFolderPath) {
					m_sFolderPath= sValue;
					OnFolderPathChanged(EventArgs.Empty);
					// The form is told after OnFolderPathChanged, including any subclass override
					// such as the one that refreshes the text field.
					Form.FormComponentValueChanged(this);
				}
			}
		}
		
		public string DefaultFolderPath {
			get { return m_sDefaultFolderPath; }
			set {
				var sValue= value;
				// Unlike FolderPath, a change here does not notify the form.
				if (sValue != m_sDefaultFolderPath) {
					m_sDefaultFolderPath= sValue;
					OnDefaultFolderPathChanged(EventArgs.Empty);
				}
			}
		}
		
		// FormComponent ACCESSORS
		// ---------------------------------------------------------------------------
		public sealed override string Text {
			// Sealed, so no subclass can make Text diverge from FolderPath.
			get { return FolderPath; }
			set { FolderPath= value; }
		}
		
		// subclasses must implement a way to select the folder
		
		// FormComponent EVENTS
		// ---------------------------------------------------------------------------
		public override bool Validate() { 
			// A base validation failure returns at once, without the folder check running.
			if (base.Validate() == false) {
				return false;
			}
			// A null or empty path passes this check, while a path such as /missing/dir that is
			// not an existing directory sets ErrorText and fails.
			if (string.IsNullOrEmpty(FolderPath)==false && Directory.Exists(FolderPath)==false) {
				ErrorText= Galvira.Txt.Get("FormFolderPickerComponent_FolderNotFound");
				return false;
			}
			return true;
		}
		
		// ---------------------------------------------------------------------------
		protected virtual void OnFolderPathChanged(EventArgs e) {
			if (FolderPathChanged!=null) {
				FolderPathChanged(this,e);
			}
		}
		
		protected virtual void OnDefaultFolderPathChanged(EventArgs e) {
			if (DefaultFolderPathChanged!=null) {
				DefaultFolderPathChanged(this,e);
			}
		}

		// DATA
		// ---------------------------------------------------------------------------
		private string									m_sFolderPath;
		private string									m_sDefaultFolderPath;
	}
}
