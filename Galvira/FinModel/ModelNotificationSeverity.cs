using System;

namespace Galvira.FinModel
{
	/// <summary>The weight of a notification.</summary>
	public enum ModelNotificationSeverity
	{
		/// <summary>Information</summary>
		Info = 0,
		/// <summary>A hint</summary>
		Hint = 1,
		/// <summary>A warning</summary>
		Warning = 2,
		/// <summary>An error</summary>
		Error = 3
	}
}
