namespace Galvira.AppBase.Forms
	{
	/// <summary>Only makes the namespace Galvira.AppBase.Forms exist: part 002's Main names it in its usings but uses nothing from it.</summary>
	internal static class AppBaseFormsNamespace { }
	}
