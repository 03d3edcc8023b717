using System;

namespace Galvira.FinModel
{
	/// <summary>The new selection of the sidebar.</summary>
	public class ModelSessionSelectionChangeEventArgs : EventArgs
	{
		/// <summary>A selection change.</summary>
		internal ModelSessionSelectionChangeEventArgs(AcctChoice aChoice)
		{
			AcctChoice = aChoice;
		}


		/// <summary>The choice selected now.</summary>
		public AcctChoice AcctChoice { get; }
	}
}
