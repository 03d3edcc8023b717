// Stand-in for Apple's QuickLook framework (BankingZV runs on Linux): only the members the program calls.
using Foundation;

namespace QuickLook
{
	/// <summary>A QuickLook preview item (a file URL and a title).</summary>
	public interface IQLPreviewItem
	{
		NSUrl PreviewItemUrl { get; }
		string PreviewItemTitle { get; }
	}
}
