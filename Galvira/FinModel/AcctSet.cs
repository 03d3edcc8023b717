using System;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>Several accounts selected together in the sidebar.</summary>
	public class AcctSet : AcctChoice
	{
		private readonly Acct[] m_vAccts;


		/// <summary>A set of accounts of the model.</summary>
		/// <param name="aModel">The model</param>
		/// <param name="vAccts">The accounts</param>
		public AcctSet(Model aModel, Acct[] vAccts)
		{
			m_aModel = aModel;
			m_aParent = aModel.Accts;
			m_vAccts = (vAccts ?? new Acct[0]).Distinct().ToArray();
		}


		/// <summary>A set of accounts.</summary>
		public override AcctChoiceType ChoiceType
		{
			get { return AcctChoiceType.Set; }
		}


		/// <summary>The accounts' names.</summary>
		public override string ListPrimaryText
		{
			get { return String.Join(", ", m_vAccts.Select(a => a.AcctName)); }
		}


		/// <summary>How many accounts the set holds.</summary>
		public override string ListSecondaryText
		{
			get { return Txt.Format("AcctGroup_AcctCount", m_vAccts.Length); }
		}


		/// <summary>The set's accounts.</summary>
		internal override Acct[] GetChosenAccts()
		{
			return m_vAccts;
		}
	}
}
