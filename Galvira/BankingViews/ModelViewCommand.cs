using System;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>A command of a model view: runs an action on the view's data.</summary>
	public class ModelViewCommand : Command
	{
		private readonly Action<object> m_aExecute;
		private readonly Func<bool> m_aCanExecute;


		/// <summary>A command.</summary>
		/// <param name="sID">Command id (its name is the text "<id>")</param>
		/// <param name="sIconName">Icon (null = text button)</param>
		/// <param name="aHost">The form host</param>
		/// <param name="aExecute">What it does</param>
		/// <param name="aCanExecute">When it is enabled (null = always)</param>
		internal ModelViewCommand(string sID, string sIconName, IFormHost aHost, Action<object> aExecute, Func<bool> aCanExecute = null)
			: base(sID, aHost)
		{
			Name = Txt.Get(sID);
			IconName = sIconName;
			m_aExecute = aExecute;
			m_aCanExecute = aCanExecute;
			SetEnabled(aCanExecute == null || aCanExecute());
		}


		/// <summary>Runs the action.</summary>
		public override void Execute(object aContext)
		{
			if (m_aCanExecute == null || m_aCanExecute())
			{
				m_aExecute?.Invoke(aContext);
			}
		}


		/// <summary>Enabled while the action can run.</summary>
		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_aCanExecute == null || m_aCanExecute());
		}
	}
}
