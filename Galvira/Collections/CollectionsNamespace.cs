namespace Galvira.Collections
	{
	/// <summary>Only makes the namespace Galvira.Collections exist: part 003 names it in a using but uses nothing from it.</summary>
	internal static class CollectionsNamespace { }
	}
