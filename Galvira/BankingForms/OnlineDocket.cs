using Galvira.FinModel;
using Galvira.MacBackingShared;

namespace Galvira.BankingForms
{
	/// <summary>The docket of an exchange in the banking window's docket bar: the bar shows its last line, then its summary (and stays, with its traces button).</summary>
	public class OnlineDocket : IOnlineDocket
	{
		private readonly string m_sCaption;

		/// <summary>A docket with a caption (the exchange's name).</summary>
		public OnlineDocket(string sCaption)
		{
			m_sCaption = sCaption;
			_Show(sCaption + " …");
		}

		/// <summary>Shows the line in the bar.</summary>
		public void AddLine(string sText, string sIcon)
		{
			_Show(m_sCaption + ": " + sText);
		}

		/// <summary>Shows the summary in the bar.</summary>
		public void Close(string sSummary, bool fOk)
		{
			_Show(m_sCaption + ": " + sSummary);
		}

		private static void _Show(string sText)
		{
			(OnlineDocketHelper.BarController as OnlineHiddenDocketViewController)?.Show(sText);
		}
	}
}
