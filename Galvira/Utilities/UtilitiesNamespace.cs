namespace Galvira.Utilities
	{
	/// <summary>Only makes the namespace Galvira.Utilities exist: part 007 names it in a using but uses nothing from it.</summary>
	internal static class UtilitiesNamespace { }
	}
