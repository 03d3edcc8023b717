// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).

namespace Galvira.StandIn.Bank
{
	/// <summary>The bank's answer to a request: taken (with its value) or refused (with an error the program can show), and the trace of the exchange.</summary>
	public class BankAnswer<T>
	{
		internal BankAnswer(BankTrace aTrace, T aValue, BankError nError, string sMessage)
		{
			Trace = aTrace;
			Value = aValue;
			Error = nError;
			Message = sMessage;
			aTrace.Ok = nError == BankError.None;
		}


		/// <summary>Whether the bank took the request.</summary>
		public bool Ok
		{
			get { return Error == BankError.None; }
		}

		/// <summary>Why it was refused; None when taken.</summary>
		public BankError Error { get; }

		/// <summary>The bank's message: why it was refused, or what it did.</summary>
		public string Message { get; }

		/// <summary>The answer's data (default when refused).</summary>
		public T Value { get; }

		/// <summary>What was asked and answered.</summary>
		public BankTrace Trace { get; }
	}
}
