using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>The model's account groups (Model.Groups), in their order.</summary>
	public class AcctGroups : ModelObject
	{
		/// <summary>The groups of the model.</summary>
		internal AcctGroups(Model aModel)
		{
			m_aModel = aModel;
		}


		/// <summary>How many groups there are.</summary>
		public int Count
		{
			get { return Model.Data.Groups.Count; }
		}


		/// <summary>Adds a new group (made with new AcctGroup(model)) after the others.</summary>
		/// <param name="aGroup">The group</param>
		public void Add(AcctGroup aGroup)
		{
			if (aGroup == null || Model.Data.Groups.Contains(aGroup))
			{
				return;
			}
			Model.Data.Groups.Add(aGroup);
			aGroup.Attach(Model, this);
			Model.OnModified();
		}


		/// <summary>Deletes a group; its accounts stay, outside any group.</summary>
		/// <param name="aGroup">The group</param>
		public void Remove(AcctGroup aGroup)
		{
			if (aGroup == null || !Model.Data.Groups.Contains(aGroup))
			{
				return;
			}
			foreach (Acct aAcct in Model.Data.Accts.Where(a => a.m_nGroupOID == aGroup.OID))
			{
				aAcct.m_nGroupOID = 0;
			}
			Model.Data.Groups.Remove(aGroup);
			aGroup.m_aParent = null;
			Model.OnModified();
		}


		/// <summary>Moves a group to a position among the groups.</summary>
		/// <param name="aGroup">The group</param>
		/// <param name="nPosition">The new position (clamped to the list)</param>
		public void MoveGroup(AcctGroup aGroup, int nPosition)
		{
			List<AcctGroup> vGroups = Model.Data.Groups;
			if (aGroup == null || !vGroups.Remove(aGroup))
			{
				return;
			}
			vGroups.Insert(Math.Max(0, Math.Min(nPosition, vGroups.Count)), aGroup);
			Model.OnModified();
		}


		/// <summary>Drops every group: all accounts stand alone, sorted by name.</summary>
		public void ResetGrouping()
		{
			foreach (Acct aAcct in Model.Data.Accts)
			{
				aAcct.m_nGroupOID = 0;
			}
			foreach (AcctGroup aGroup in Model.Data.Groups)
			{
				aGroup.m_aParent = null;
			}
			Model.Data.Groups.Clear();
			Model.Data.Accts.Sort();
			Model.OnModified();
		}


		/// <summary>The group with the id (null if none).</summary>
		internal AcctGroup Find(long nOID)
		{
			return Model.Data.Groups.FirstOrDefault(g => g.OID == nOID);
		}


		/// <summary>The list always belongs to the model.</summary>
		internal override bool IsAttached
		{
			get { return true; }
		}
	}
}
