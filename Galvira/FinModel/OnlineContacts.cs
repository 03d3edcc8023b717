using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>The model's bank contacts (Model.Contacts).</summary>
	public class OnlineContacts : ModelObject, IEnumerable<OnlineContact>
	{
		internal OnlineContacts(Model aModel)
		{
			m_aModel = aModel;
		}


		/// <summary>How many contacts there are.</summary>
		public int Count
		{
			get { return Model.Data.Contacts.Count; }
		}


		/// <summary>The contacts.</summary>
		public IEnumerator<OnlineContact> GetEnumerator()
		{
			return Model.Data.Contacts.ToArray().AsEnumerable().GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		/// <summary>The list always belongs to the model.</summary>
		internal override bool IsAttached
		{
			get { return true; }
		}
	}
}
