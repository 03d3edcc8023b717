// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
namespace AppKit
{
	/// <summary>The toolbar's delegate protocol; its methods are [Export]ed by the class that implements it and asked through NSToolbar.WeakDelegate.</summary>
	public interface INSToolbarDelegate { }
}

namespace AppKit
{
	public enum NSToolbarSizeMode : ulong { Default = 0, Regular = 1, Small = 2 }
}
