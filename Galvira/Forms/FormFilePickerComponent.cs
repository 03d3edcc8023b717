/*
 * Holds a file choice for a form as a path string, plus the filters a file dialog would use: a
 * type name and lists of allowed and excluded file types. Each setter ignores an unchanged value.
 * Otherwise it stores the new value, raises its change event and then notifies Form. A path change
 * is reported as a value change, and a type-list change asks Form to revalidate its components.
 * Validate adds a file-existence check to the base validation.
 */
using System;
using System.IO;
using Galvira;

namespace Galvira.Forms
{
	public abstract class FormFilePickerComponent : FormComponentImpl
	{
		public FormFilePickerComponent(FormPanelImpl aPanel) : base(aPanel)
		{
		}
		
		public event EventHandler FileSelected;
		public event EventHandler FileTypeNameChanged;
		public event EventHandler AllowedFileTypesChanged;
		
		public string FilePath
		{
			get { return m_sFilePath; }
			set
			{
				string sNewFilePath = value;
				// Uses string equality, so assigning the same path again raises nothing.
				// FileSelected fires before Form is told.
				if (sNewFilePath != m_sFilePath)
				{
					m_sFilePath = sNewFilePath;
					OnFileSelected(EventArgs.Empty);
					Form.FormComponentValueChanged(this);
				}
			}
		}
		
		/// <summary>
		/// Sealed so the generic text value always passes through FilePath and its change handling.
		/// </summary>
		public override sealed string Text
		{
			get { return FilePath; }
			set { FilePath = value; }
		}
		
		public bool Temporary
		{
			get { return m_fTemporary; }
			set { m_fTemporary = value; }
		}
		
		public string FileTypeName
		{
			get { return m_sFileTypeName; }
			set
			{
				if (value != m_sFileTypeName)
				{
					m_sFileTypeName = value;
					OnFileTypeNameChanged(EventArgs.Empty);
				}
			}
		}
		
		public string[] AllowedFileTypes
		{
			get { return m_vAllowedFileTypes; }
			set
			{
				// Arrays compare by reference, so a new array with identical entries still counts
				// as a change and raises the event.
				if (m_vAllowedFileTypes != value)
				{
					m_vAllowedFileTypes = value;
					OnAllowedFileTypesChanged(EventArgs.Empty);
					Form.FormRevalidateComponents();
				}
			}
		}

		public string[] ExcludeFileTypes
		{
			get { return m_vExcludeFileTypes; }
			set
			{
				if (m_vExcludeFileTypes != value)
				{
					m_vExcludeFileTypes = value;
					// Changing the exclusion list raises the same AllowedFileTypesChanged event as
					// AllowedFileTypes.
					OnAllowedFileTypesChanged(EventArgs.Empty);
					Form.FormRevalidateComponents();
				}
			}
		}
		
		public override bool Validate()
		{
			if (!base.Validate()) return false;
			
			string sFileName = this.Text;
			
			// An empty or null path passes. Only a non-empty path with no existing file fails, and
			// File.Exists also returns false for a directory path.
			if (!string.IsNullOrEmpty(sFileName) && !System.IO.File.Exists(sFileName))
			{
				ErrorText = Txt.Get("FormFilePickerComponent_FileNotFound");
				return false;
			}
			
			return true;
		}
		
		protected virtual void OnFileSelected(EventArgs e)
		{
			if (FileSelected != null)
			{
				FileSelected(this, e);
			}
		}

		protected virtual void OnFileTypeNameChanged(EventArgs e)
		{
			if (FileTypeNameChanged != null)
			{
				FileTypeNameChanged(this, e);
			}
		}

		protected virtual void OnAllowedFileTypesChanged(EventArgs e)
		{
			if (AllowedFileTypesChanged != null)
			{
				AllowedFileTypesChanged(this, e);
			}
		}
	
		
		// Private data
		private string m_sFilePath;
		private bool m_fTemporary;
		private string m_sFileTypeName;
		private string[] m_vAllowedFileTypes;
		private string[] m_vExcludeFileTypes;
	}
}
