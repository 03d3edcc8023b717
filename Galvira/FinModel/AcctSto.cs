using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A standing order of an account: a payment repeated every few months from its first date until its last.</summary>
	public class AcctSto : Paymt, ISubmitOrder
	{
		[JsonInclude, JsonPropertyName("intervalMonths")] internal int m_IntervalMonths;
		[JsonInclude, JsonPropertyName("lastDate")] internal DateTime? m_LastDate;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctSto()
		{
		}


		/// <summary>Months between two executions.</summary>
		[JsonIgnore]
		public int IntervalMonths
		{
			get { return m_IntervalMonths; }
			set { SetField(ref m_IntervalMonths, value); }
		}


		/// <summary>The last execution (null = no end).</summary>
		[JsonIgnore]
		public DateTime? LastDate
		{
			get { return m_LastDate; }
			set { SetField(ref m_LastDate, value); }
		}


		/// <summary>The next execution from today (null when it has ended).</summary>
		[JsonIgnore]
		public DateTime? NextDate
		{
			// Each date is counted from m_Date, not from the last step, so month ends don't drift:
			// monthly from Jan 31 gives Feb 28 (or 29), then Mar 31. An interval below 1 counts as
			// 1. A first date after today is itself the next date.
			get
			{
				int nMonths = Math.Max(1, m_IntervalMonths);
				DateTime tNext = m_Date;
				for (int i = 1; tNext < DateTime.Today; i++)
				{
					tNext = m_Date.AddMonths(nMonths * i);
				}
				// A date equal to LastDate still counts.
				return (m_LastDate.HasValue && tNext > m_LastDate.Value) ? (DateTime?)null : tNext;
			}
		}


		/// <summary>A new standing order of an account (not yet added): monthly from today.</summary>
		public AcctSto(Acct aAcct)
		{
			m_aModel = aAcct?.Model;
			m_Date = DateTime.Today;
			m_IntervalMonths = 1;
			m_Currency = aAcct?.CurrencyCode;
		}


		/// <summary>True while the standing order waits in the outbox (not yet sent to the bank).</summary>
		[JsonIgnore]
		public bool IsInOutbox
		{
			get { return Model != null && Model.Data.Outbox.Any(o => o.m_OrderType == OutboxOrderType.Sto && o.PaymtOID == OID); }
		}


		/// <summary>Puts a standing order of an account into the outbox (an order of type Sto naming it); it waits there until send and receive.</summary>
		internal static void Submit(AcctSto aSto)
		{
			Model aModel = aSto.Model;
			// Nothing happens without a model or account, or when the order is already queued, so
			// submitting twice adds one order.
			if (aModel == null || aSto.Acct == null || aSto.IsInOutbox)
			{
				return;
			}
			// The order holds the values as they are now; later edits to the standing order don't
			// change it.
			OutboxOrder aOrder = new OutboxOrder
			{
				m_AcctOID = aSto.Acct.OID, m_PaymtOID = aSto.OID, m_OrderType = OutboxOrderType.Sto, m_Date = aSto.m_Date,
				m_Name = aSto.m_Name, m_Purpose = aSto.m_Purpose, m_Amount = aSto.m_Amount, m_Currency = aSto.CurrencyCode
			};
			aModel.Data.Outbox.Add(aOrder);
			aOrder.Attach(aModel, aModel.Accts);
			aModel.OnModified();
			aModel.ProduceNotifications();
		}


		/// <summary>The cells of a row: "FirstDate", "LastDate", "Interval", "NextDate".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "FirstDate": return m_Date;
				case "LastDate": return m_LastDate;
				case "Interval": return m_IntervalMonths;
				case "NextDate": return NextDate;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
