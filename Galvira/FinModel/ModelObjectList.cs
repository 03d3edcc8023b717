using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>A list of model objects (a selection, the objects a command works on).</summary>
	public class ModelObjectList : IEnumerable<ModelObject>
	{
		private readonly List<ModelObject> m_vItems = new List<ModelObject>();


		/// <summary>An empty list.</summary>
		public ModelObjectList()
		{
		}


		/// <summary>How many objects the list holds.</summary>
		public int Count
		{
			get { return m_vItems.Count; }
		}


		/// <summary>The object at an index.</summary>
		public ModelObject this[int nIndex]
		{
			get { return m_vItems[nIndex]; }
		}


		/// <summary>Adds an object.</summary>
		public void Add(ModelObject aObject)
		{
			m_vItems.Add(aObject);
		}


		/// <summary>Removes every object.</summary>
		public void Clear()
		{
			m_vItems.Clear();
		}


		/// <summary>Runs an action on each object.</summary>
		public void ForEach(Action<ModelObject> aAction)
		{
			m_vItems.ForEach(aAction);
		}


		/// <summary>The objects of type T, as an array.</summary>
		public T[] ToTypedArray<T>() where T : ModelObject
		{
			return m_vItems.OfType<T>().ToArray();
		}


		/// <summary>The objects.</summary>
		public IEnumerator<ModelObject> GetEnumerator()
		{
			return m_vItems.GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
