using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>The record of one online exchange with a bank: its title, time, docket lines and the dialogue (what was asked and answered).</summary>
	public class OnlineTrace : ModelObject
	{
		[JsonInclude, JsonPropertyName("title")] internal string m_sTitle;
		[JsonInclude, JsonPropertyName("timeStamp")] internal DateTime m_tTimeStamp;
		[JsonInclude, JsonPropertyName("docket")] internal List<OnlineDocketItem> m_vDocket = new List<OnlineDocketItem>();
		[JsonInclude, JsonPropertyName("text")] internal string m_sTraceText;


		/// <summary>For the JSON reader.</summary>
		[JsonConstructor]
		internal OnlineTrace()
		{
		}


		/// <summary>A record of an exchange: its docket lines and the dialogue's lines.</summary>
		internal OnlineTrace(string sTitle, DateTime tTimeStamp, IEnumerable<OnlineDocketItem> vDocket, string sTraceText)
		{
			m_sTitle = sTitle;
			m_tTimeStamp = tTimeStamp;
			m_vDocket = vDocket.ToList();
			m_sTraceText = sTraceText;
		}


		/// <summary>Keeps the record of an online exchange in the model (saved at once).</summary>
		/// <param name="aModel">The model</param>
		/// <param name="sTitle">The exchange's title</param>
		/// <param name="sTraceText">The dialogue: what was asked and answered</param>
		/// <param name="vDocket">The docket lines: text and icon ("Success", "Warning", "Failure", "Info")</param>
		public static OnlineTrace Add(Model aModel, string sTitle, string sTraceText, params (string sText, string sIcon)[] vDocket)
		{
			OnlineTrace aTrace = new OnlineTrace { m_sTitle = sTitle, m_tTimeStamp = DateTime.Now, m_sTraceText = sTraceText };
			aTrace.m_vDocket.AddRange(vDocket.Select(d => new OnlineDocketItem(d.sText, d.sIcon)));
			aModel.Data.Traces.Add(aTrace);
			aTrace.Attach(aModel, aModel.Contacts);
			aModel.OnModified();
			return aTrace;
		}


		/// <summary>The exchange's title.</summary>
		[JsonIgnore]
		public string Title
		{
			get { return m_sTitle; }
		}


		/// <summary>When it ran.</summary>
		[JsonIgnore]
		public DateTime TimeStamp
		{
			get { return m_tTimeStamp; }
		}


		/// <summary>The docket lines.</summary>
		[JsonIgnore]
		public OnlineDocketItems DocketItems
		{
			get { return new OnlineDocketItems(m_vDocket); }
		}


		/// <summary>The dialogue of the exchange.</summary>
		public OnlineTraceData LoadTraceData()
		{
			return new OnlineTraceData(m_sTraceText ?? String.Empty);
		}


		/// <summary>The cells of the traces list.</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_sTitle;
				case "Title": return m_sTitle;
				case "Date": return m_tTimeStamp;
			}
			return base.GetTableValue(sColumn);
		}


		/// <summary>Joins the trace and its lines to the model.</summary>
		internal override void Attach(Model aModel, ModelObject aParent)
		{
			base.Attach(aModel, aParent);
			foreach (OnlineDocketItem aItem in m_vDocket)
			{
				aItem.Attach(aModel, this);
			}
		}
	}
}
