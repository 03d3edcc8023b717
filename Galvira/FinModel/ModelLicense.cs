using System;

namespace Galvira.FinModel
{
	/// <summary>What the licence allows the banking model; Main sets <see cref="Singleton"/>.</summary>
	public abstract class ModelLicense
	{
		/// <summary>The licence in force.</summary>
		public static ModelLicense Singleton { get; set; }


		/// <summary>True when online banking (send and receive, sending orders) is allowed.</summary>
		public abstract bool HasBankingAccess { get; }


		/// <summary>Adds the licence's notifications to the model's list (e.g. "not licensed").</summary>
		/// <param name="aModel">The model</param>
		public abstract void ProduceNotifications(Model aModel);
	}
}
