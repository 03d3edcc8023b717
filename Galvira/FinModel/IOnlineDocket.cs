namespace Galvira.FinModel
{
	/// <summary>
	/// The docket of an online exchange: where its progress lines are shown while it runs (the banking window's docket bar).
	/// </summary>
	public interface IOnlineDocket
	{
		/// <summary>A progress line of the exchange.</summary>
		/// <param name="sText">The line's text</param>
		/// <param name="sIcon">"Success", "Warning", "Failure" or "Info"</param>
		void AddLine(string sText, string sIcon);

		/// <summary>The exchange has ended.</summary>
		/// <param name="sSummary">What it brought, as one line</param>
		/// <param name="fOk">False when something failed</param>
		void Close(string sSummary, bool fOk);
	}
}
