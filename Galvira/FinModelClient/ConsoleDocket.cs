using System;
using Galvira.FinModel;

namespace Galvira.FinModelClient
{
	/// <summary>The docket of an exchange in command mode: each line is printed on standard output.</summary>
	public class ConsoleDocket : IOnlineDocket
	{
		/// <summary>Prints the line with its state.</summary>
		public void AddLine(string sText, string sIcon)
		{
			Console.WriteLine((sIcon == "Failure" ? "error: " : sIcon == "Warning" ? "warning: " : "") + sText);
		}

		/// <summary>Prints the summary.</summary>
		public void Close(string sSummary, bool fOk)
		{
			Console.WriteLine(sSummary);
		}
	}
}
