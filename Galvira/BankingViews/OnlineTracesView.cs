using System;
using System.Collections.Generic;
using System.Linq;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The online traces of the model, newest first.</summary>
	public class OnlineTracesView : IDisposable
	{
		private readonly Model m_aModel;


		/// <summary>The traces of a model.</summary>
		/// <param name="aModel">The model</param>
		public OnlineTracesView(Model aModel)
		{
			m_aModel = aModel;
			m_aModel.Changed += Model_Changed;
		}


		/// <summary>Raised when traces were added or deleted.</summary>
		public event EventHandler<EventArgs> Changed;


		/// <summary>The traces, newest first.</summary>
		public OnlineTrace[] GetObjects()
		{
			return m_aModel.Data.Traces.OrderByDescending(t => t.TimeStamp).ToArray();
		}


		/// <summary>Deletes traces.</summary>
		/// <param name="vTraces">The traces</param>
		/// <param name="aHost">The form host (for messages)</param>
		public void Delete(ModelObjectList vTraces, IFormHost aHost)
		{
			m_aModel.BeginChange();
			foreach (OnlineTrace aTrace in vTraces.ToTypedArray<OnlineTrace>())
			{
				if (m_aModel.Data.Traces.Remove(aTrace))
				{
					aTrace.m_aParent = null;
					m_aModel.OnModified();
				}
			}
			m_aModel.EndChange();
		}


		/// <summary>Stops listening to the model.</summary>
		public void Dispose()
		{
			m_aModel.Changed -= Model_Changed;
		}


		private void Model_Changed(object sender, EventArgs e)
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}
}
