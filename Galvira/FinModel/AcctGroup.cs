using System;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A group of accounts in the sidebar: its name, its position among the groups, collapsed or expanded, and the total of its accounts.</summary>
	public class AcctGroup : AcctChoice
	{
		[JsonInclude, JsonPropertyName("name")] internal string m_sName;
		[JsonInclude, JsonPropertyName("collapsed")] internal bool m_fCollapsed;
		[JsonInclude, JsonPropertyName("showFirstAcctIcon")] internal bool m_fShowFirstAcctIcon;


		/// <summary>For the JSON reader.</summary>
		[JsonConstructor]
		internal AcctGroup()
		{
		}


		/// <summary>A new group of the model, not yet added (the group form adds it: <see cref="AcctGroups.Add"/>).</summary>
		/// <param name="aModel">The model</param>
		public AcctGroup(Model aModel)
		{
			m_aModel = aModel;
		}


		/// <summary>A group.</summary>
		public override AcctChoiceType ChoiceType
		{
			get { return AcctChoiceType.Group; }
		}


		/// <summary>The group's name (the group form sets it).</summary>
		public string GroupName
		{
			get { return m_sName; }
			set
			{
				BeginUpdate();
				m_sName = String.IsNullOrWhiteSpace(value) ? null : value.Trim();
				EndUpdate();
			}
		}


		/// <summary>The group's name.</summary>
		public override string ListPrimaryText
		{
			get { return m_sName ?? Txt.Get("AcctGroup_NoName"); }
		}


		/// <summary>How many accounts the group holds.</summary>
		public override string ListSecondaryText
		{
			get { return Txt.Format("AcctGroup_AcctCount", GetAccts().Length); }
		}


		/// <summary>Index of the group among the groups (-1 while it is not added).</summary>
		public int Position
		{
			get { return (Model == null) ? -1 : Model.Data.Groups.IndexOf(this); }
		}


		/// <summary>True when the sidebar hides the group's accounts.</summary>
		public bool IsCollapsed
		{
			get { return m_fCollapsed; }
		}


		/// <summary>True when the card shows the first account's card icon.</summary>
		public bool ShowFirstAcctIcon
		{
			get { return m_fShowFirstAcctIcon; }
		}


		/// <summary>The card icon: the first account's when the group shows it, else none.</summary>
		public string AcctIconName
		{
			get
			{
				Acct[] vAccts = GetAccts();
				return (m_fShowFirstAcctIcon && vAccts.Length > 0) ? vAccts[0].AcctIconName : null;
			}
		}


		/// <summary>The total of the group's accounts that count towards totals.</summary>
		public decimal DecValue
		{
			get
			{
				string sCurrency;
				return SumBalances(Model, GetAccts(), out sCurrency);
			}
		}


		/// <summary>The currency of <see cref="DecValue"/>.</summary>
		public string CurrencyCode
		{
			get
			{
				string sCurrency;
				SumBalances(Model, GetAccts(), out sCurrency);
				return sCurrency;
			}
		}


		/// <summary>True when none of the group's accounts counts towards totals.</summary>
		public bool ExcludeFromTotals
		{
			get
			{
				Acct[] vAccts = GetAccts();
				return vAccts.Length > 0 && vAccts.All(a => a.ExcludeFromTotals);
			}
		}


		/// <summary>True when the group is expanded and shows accounts below it.</summary>
		public override bool IndentedDivider
		{
			get { return !m_fCollapsed && GetAccts().Length > 0; }
		}


		/// <summary>The group's shown (not hidden) accounts, in their order.</summary>
		public Acct[] GetAccts()
		{
			if (Model == null || m_aParent == null)
			{
				return new Acct[0];
			}
			return Model.Data.Accts.Where(a => a.GroupOID == OID && (a.Flags & AcctFlags.Excluded) == 0).ToArray();
		}


		/// <summary>Shows the group's accounts in the sidebar.</summary>
		public void Expand()
		{
			BeginUpdate();
			m_fCollapsed = false;
			EndUpdate();
		}


		/// <summary>Hides the group's accounts in the sidebar.</summary>
		public void Collapse()
		{
			BeginUpdate();
			m_fCollapsed = true;
			EndUpdate();
		}


		/// <summary>The cells of a group row.</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return ListPrimaryText;
				case "Value": return DecValue;
				case "Currency": return CurrencyCode;
			}
			return base.GetTableValue(sColumn);
		}


		/// <summary>The group's shown accounts.</summary>
		internal override Acct[] GetChosenAccts()
		{
			return GetAccts();
		}
	}
}
