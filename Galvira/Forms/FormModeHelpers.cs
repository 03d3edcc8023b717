namespace Galvira.Forms
{
	/// <summary>
	/// Provides helper methods for forms that work on a mode (See <see cref="FormMode"/>).
	/// </summary>
	/// 
	public static class FormModeHelpers
	{
		/// <summary>
		/// Determines whether a form should be enabled after it is created and filled in.
		/// </summary>
		/// 
		public static bool IsFormEnabledOnStartUp(FormMode nMode)
		{
			switch (nMode)
			{
				case FormMode.OkCancel:
				case FormMode.Done:
				case FormMode.EditOkCancel:
				case FormMode.New:
				case FormMode.Immediate:
				case FormMode.WizardPage:
					return true;
			}

			// Every mode not listed above starts with the form disabled.
			return false;
		}
	}
}
