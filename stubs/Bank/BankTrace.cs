// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;
using System.Collections.Generic;

namespace Galvira.StandIn.Bank
{
	/// <summary>The record of one exchange with the bank: what was asked and what was answered, as lines of text.</summary>
	public class BankTrace
	{
		/// <summary>A new record.</summary>
		internal BankTrace(string sTitle)
		{
			Title = sTitle;
			TimeStamp = DateTime.Now;
		}


		/// <summary>What was asked ("Statement DE… since the last call").</summary>
		public string Title { get; }

		/// <summary>When it was asked.</summary>
		public DateTime TimeStamp { get; }

		/// <summary>Whether the bank took the request.</summary>
		public bool Ok { get; internal set; }

		/// <summary>The request, one line each.</summary>
		public List<string> Request { get; } = new List<string>();

		/// <summary>The response, one line each.</summary>
		public List<string> Response { get; } = new List<string>();


		/// <summary>Request and response as one list of lines, marked "&gt;" (asked) and "&lt;" (answered).</summary>
		public List<string> GetLines()
		{
			List<string> vLines = new List<string>();
			vLines.Add(TimeStamp.ToString("yyyy-MM-dd HH:mm:ss") + "  " + Title);
			foreach (string sLine in Request) vLines.Add("> " + sLine);
			foreach (string sLine in Response) vLines.Add("< " + sLine);
			return vLines;
		}


		/// <summary>The lines of GetLines as one text.</summary>
		public override string ToString()
		{
			return string.Join(Environment.NewLine, GetLines());
		}
	}
}
