using System;

namespace Galvira.FinModel
{
	/// <summary>The dialogue of an online exchange.</summary>
	public class OnlineTraceData
	{
		internal OnlineTraceData(string sText)
		{
			TraceText = sText;
		}


		/// <summary>What was asked and answered, as text.</summary>
		public string TraceText { get; }
	}
}
