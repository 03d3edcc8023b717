namespace Galvira.BankingForms
{
	/// <summary>
	/// A line of an online docket as a list shows it: its text and its status icon.
	/// </summary>
	public class OnlineDocketListItem
	{
		/// <summary>
		/// Creates the line.
		/// </summary>
		/// <param name="sText">The line's text</param>
		/// <param name="sIcon">The status icon's name (status_success, status_fail, status_warn, status_info)</param>
		public OnlineDocketListItem(string sText, string sIcon)
		{
			Text = sText;
			Icon = sIcon;
		}

		/// <summary>The line's text.</summary>
		public string Text { get; private set; }

		/// <summary>The status icon's name.</summary>
		public string Icon { get; private set; }
	}
}
