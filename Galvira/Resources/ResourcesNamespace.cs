namespace Galvira.Resources
	{
	/// <summary>Only makes the namespace Galvira.Resources exist: part 001 names it in a using but uses nothing from it.</summary>
	internal static class ResourcesNamespace { }
	}
