namespace Galvira.EBICS.Core
{
	/// <summary>Only makes the namespace Galvira.EBICS.Core exist: part 003 names it in a using but uses nothing from it.</summary>
	internal static class EbicsCoreNamespace { }
}
