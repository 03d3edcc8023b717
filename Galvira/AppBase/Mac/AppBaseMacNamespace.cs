namespace Galvira.AppBase.Mac
	{
	/// <summary>Only makes the namespace Galvira.AppBase.Mac exist: part 001 names it in usings but uses nothing from it.</summary>
	internal static class AppBaseMacNamespace { }
	}
