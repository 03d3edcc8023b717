namespace Galvira.Globalization
	{
	/// <summary>Only makes the namespace Galvira.Globalization exist: part 003 names it in a using but uses nothing from it.</summary>
	internal static class GlobalizationNamespace { }
	}
