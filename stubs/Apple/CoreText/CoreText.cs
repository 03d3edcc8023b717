// Stand-in for Apple's CoreText framework (BankingZV runs on Linux): the program names the namespace in a using and calls nothing of it.
namespace CoreText
{
	/// <summary>Only makes the namespace CoreText exist.</summary>
	internal static class CoreTextNamespace { }
}
