namespace Galvira.TableProcessing
	{
	/// <summary>Only makes the namespace Galvira.TableProcessing exist: part 003 names it in a using but uses nothing from it.</summary>
	internal static class TableProcessingNamespace { }
	}
