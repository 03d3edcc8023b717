using System;
using System.IO;

namespace Galvira.Forms
	{
	/// <summary>
	/// A field for the path of a file to be written; subclasses let the user choose it in a save panel.
	/// </summary>
	public abstract class FormFileSaveComponent : FormComponentImpl
		{
		private string m_sFilePath;
		private string m_sDefaultFileName;

		/// <summary>
		/// Raised when <see cref="FilePath"/> changes.
		/// </summary>
		public event EventHandler FilePathChanged;

		/// <summary>
		/// Creates the component on its panel.
		/// </summary>
		public FormFileSaveComponent(FormPanelImpl aPanel) : base(aPanel)
			{
			}

		/// <summary>
		/// The full path of the file to write, or null.
		/// </summary>
		public string FilePath
			{
			get { return m_sFilePath; }
			set
				{
				// Only a real change raises FilePathChanged and tells the form, so setting the
				// same path again (as the text field does while echoing it) does not notify twice.
				if (value != m_sFilePath)
					{
					m_sFilePath = value;
					OnFilePathChanged(EventArgs.Empty);
					Form.FormComponentValueChanged(this);
					}
				}
			}

		/// <summary>
		/// The file name that the save panel proposes.
		/// </summary>
		public string DefaultFileName
			{
			get { return m_sDefaultFileName; }
			set { m_sDefaultFileName = value; }
			}

		/// <summary>
		/// The path as text.
		/// </summary>
		public sealed override string Text
			{
			// Text and FilePath are one value; setting Text goes through the FilePath setter and
			// its change events.
			get { return FilePath; }
			set { FilePath = value; }
			}

		/// <summary>
		/// A path is valid when its folder exists.
		/// </summary>
		public override bool Validate()
			{
			if (!base.Validate())
				{
				return false;
				}
			if (!string.IsNullOrEmpty(FilePath))
				{
				string sFolder = null;
				try
					{
					// GetFullPath resolves a relative path first, so a bare file name is checked
					// against the current working folder; a root path yields a null folder and
					// fails.
					sFolder = Path.GetDirectoryName(Path.GetFullPath(FilePath));
					}
				catch (Exception)
					{
					// not a path
					}
				// A null or empty path skips this check and counts as valid here.
				if (string.IsNullOrEmpty(sFolder) || !Directory.Exists(sFolder))
					{
					ErrorText = Txt.Get("FormFileSaveComponent_FolderNotFound");
					return false;
					}
				}
			return true;
			}

		/// <summary>
		/// Raises <see cref="FilePathChanged"/>.
		/// </summary>
		protected virtual void OnFilePathChanged(EventArgs e)
			{
			FilePathChanged?.Invoke(this, e);
			}
		}
	}
