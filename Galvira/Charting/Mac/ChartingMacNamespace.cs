namespace Galvira.Charting.Mac
{
	/// <summary>Only makes the namespace Galvira.Charting.Mac exist: part 003 names it in a using but uses nothing from it.</summary>
	internal static class ChartingMacNamespace { }
}
