using System;

namespace Galvira.FinModel
{
	/// <summary>The kind of a payee.</summary>
	public enum PayeeTypes
	{
		/// <summary>A person</summary>
		Person = 0,
		/// <summary>A company</summary>
		Company = 1
	}
}
