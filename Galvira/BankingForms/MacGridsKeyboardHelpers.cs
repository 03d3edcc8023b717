namespace Galvira.BankingForms
{
	/// <summary>
	/// The key codes of the digit keys (the row above the letters) that the tables use for colour flags.
	/// </summary>
	public static class MacGridsKeyboardHelpers
	{
		/// <summary>Key 0.</summary>
		public const ushort NUM_0 = 29;
		/// <summary>Key 1.</summary>
		public const ushort NUM_1 = 18;
		/// <summary>Key 2.</summary>
		public const ushort NUM_2 = 19;
		/// <summary>Key 3.</summary>
		public const ushort NUM_3 = 20;
		/// <summary>Key 4.</summary>
		public const ushort NUM_4 = 21;
		/// <summary>Key 5.</summary>
		public const ushort NUM_5 = 23;
		/// <summary>Key 6.</summary>
		public const ushort NUM_6 = 22;
		/// <summary>Key 7.</summary>
		public const ushort NUM_7 = 26;
	}
}
