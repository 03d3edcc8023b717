// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;

namespace Galvira.StandIn.Bank
{
	/// <summary>A paycheck (paychecks.json): the pay slip behind a salary entry.</summary>
	public class BankPayCheck
	{
		/// <summary>The paycheck's id.</summary>
		public string Id { get; set; }

		/// <summary>The IBAN of the account the salary was paid to.</summary>
		public string IBAN { get; set; }

		/// <summary>The pay date.</summary>
		public DateTime Date { get; set; }

		/// <summary>The employer's name.</summary>
		public string Employer { get; set; }

		/// <summary>The gross pay.</summary>
		public decimal Gross { get; set; }

		/// <summary>The net pay (the salary entry's amount).</summary>
		public decimal Net { get; set; }

		/// <summary>The id of the salary entry.</summary>
		public string EntryId { get; set; }


		internal BankPayCheck Clone()
		{
			return (BankPayCheck)MemberwiseClone();
		}
	}
}
