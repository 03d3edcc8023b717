namespace Galvira.AppBase.RemoteCalls
	{
	/// <summary>Only makes the namespace Galvira.AppBase.RemoteCalls exist: part 002's Main names it in its usings but uses nothing from it.</summary>
	internal static class AppBaseRemoteCallsNamespace { }
	}
