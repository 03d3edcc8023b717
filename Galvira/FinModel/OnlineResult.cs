using System;
using System.Collections.Generic;

namespace Galvira.FinModel
{
	/// <summary>What an online exchange brought: new entries, sent and refused orders, errors.</summary>
	public class OnlineResult
	{
		/// <summary>The errors (a refused log-in, a refused order …), one line each.</summary>
		public List<string> Errors { get; } = new List<string>();

		/// <summary>New statement entries merged into the wallet.</summary>
		public int NewEntries { get; internal set; }

		/// <summary>Accounts added to the wallet.</summary>
		public int NewAccts { get; internal set; }

		/// <summary>Orders the banks took (they left the outbox).</summary>
		public int SentOrders { get; internal set; }

		/// <summary>Orders the banks refused (they stay in the outbox with their error).</summary>
		public int RefusedOrders { get; internal set; }

		/// <summary>True when nothing failed.</summary>
		public bool Ok
		{
			get { return Errors.Count == 0; }
		}

		/// <summary>The result as one line.</summary>
		public string Summary
		{
			get
			{
				string sText = Txt.Format("OnlineResult_Summary", NewAccts, NewEntries, SentOrders);
				return Ok ? sText : sText + " " + Txt.Format("OnlineResult_Errors", Errors.Count);
			}
		}
	}
}
