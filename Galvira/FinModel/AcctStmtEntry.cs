using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A booked entry of an account's statement; its balance after booking is computed from the entries before it.</summary>
	public class AcctStmtEntry : Paymt
	{
		[JsonInclude, JsonPropertyName("flag")] internal AcctStmtEntryFlag m_Flag;
		[JsonInclude, JsonPropertyName("readStatus")] internal bool m_ReadStatus;
		[JsonInclude, JsonPropertyName("valueDate")] internal DateTime m_ValueDate;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctStmtEntry()
		{
		}


		/// <summary>The colour flag the user set.</summary>
		[JsonIgnore]
		public AcctStmtEntryFlag Flag
		{
			get { return m_Flag; }
			set { SetField(ref m_Flag, value); }
		}


		/// <summary>True once the user has seen the entry.</summary>
		[JsonIgnore]
		public bool ReadStatus
		{
			get { return m_ReadStatus; }
			set { SetField(ref m_ReadStatus, value); }
		}


		/// <summary>The value date.</summary>
		[JsonIgnore]
		public DateTime ValueDate
		{
			get { return m_ValueDate; }
			set { SetField(ref m_ValueDate, value); }
		}


		/// <summary>A new entry of an account (for its account's Add).</summary>
		internal AcctStmtEntry(DateTime tDate, string sName, string sPurpose, decimal dAmount)
		{
			m_Date = tDate;
			m_ValueDate = tDate;
			m_Name = sName;
			m_Purpose = sPurpose;
			m_Amount = dAmount;
		}


		/// <summary>Part of a split: entries are not split here.</summary>
		[JsonIgnore]
		public AcctStmtEntrySplit Split
		{
			get { return AcctStmtEntrySplit.None; }
		}


		/// <summary>No chevron: entries are not batches here.</summary>
		[JsonIgnore]
		public ModelChevronType ChevronType
		{
			get { return ModelChevronType.None; }
		}


		/// <summary>False: entries are not batches here.</summary>
		[JsonIgnore]
		public bool IsBatchMaster
		{
			get { return false; }
		}


		/// <summary>False: entries are not batches here.</summary>
		[JsonIgnore]
		public bool IsBatchExpanded
		{
			get { return false; }
		}


		/// <summary>Expands or collapses a batch (entries are not batches here: nothing to do).</summary>
		public void Expand(bool fExpand)
		{
		}


		/// <summary>The account's balance after this entry: opening balance plus the entries up to it (in date order).</summary>
		[JsonIgnore]
		public decimal BookBalance
		{
			get
			{
				Acct aAcct = Acct;
				if (aAcct == null)
				{
					return m_Amount;
				}
				decimal dBalance = aAcct.OpeningBalance;
				foreach (AcctStmtEntry aEntry in aAcct.Entries.OrderBy(e => e.m_Date).ThenBy(e => e.OID))
				{
					dBalance += aEntry.m_Amount;
					if (aEntry == this)
					{
						break;
					}
				}
				return dBalance;
			}
		}


		/// <summary>Deletes entries of offline accounts (an online account's entries are the bank's); the balances follow.</summary>
		public static void Delete(AcctStmtEntry[] vEntries)
		{
			foreach (AcctStmtEntry aEntry in vEntries.Where(e => e.Acct != null && !e.Acct.IsOnlineAccount))
			{
				aEntry.BeginUpdate();
				aEntry.Acct.Entries.Remove(aEntry);
				aEntry.EndUpdate();
			}
		}


		/// <summary>The cells of a row: "BookBalanceValue", "Balance", "ValueDate", "Chevron", "SplitIcon", "FlagIcon", "Read".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "BookBalanceValue": return BookBalance;
				case "Balance": return BookBalance;
				case "ValueDate": return m_ValueDate;
				case "Chevron": return ChevronType;
				case "SplitIcon": return null;
				case "FlagIcon": return m_Flag;
				case "Read": return m_ReadStatus;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
