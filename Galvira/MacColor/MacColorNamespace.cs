namespace Galvira.MacColor
	{
	/// <summary>Only makes the namespace Galvira.MacColor exist: part 001 names it in a using but uses nothing from it.</summary>
	internal static class MacColorNamespace { }
	}
