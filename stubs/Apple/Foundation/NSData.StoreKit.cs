// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): the NSData members that the App Store receipt reader calls (extension members: NSData stands in NSMisc.cs).
using System;

namespace Foundation
{
	/// <summary>Options of NSData's Base64 encoding.</summary>
	[Flags]
	public enum NSDataBase64EncodingOptions : ulong
	{
		None = 0,
		SixtyFourCharacterLineLength = 1,
		SeventySixCharacterLineLength = 2,
		EndLineWithCarriageReturn = 16,
		EndLineWithLineFeed = 32,
	}

	public static class NSDataStoreKitExtensions
	{
		extension(NSData)
		{
			/// <summary>The contents of a file URL; null when the file doesn't exist or the URL is no file URL.</summary>
			public static NSData FromUrl(NSUrl url)
			{
				if (url == null || !url.IsFileUrl) {
					return null;
				}
				return NSData.FromFile(url.Path);
			}
		}

		extension(NSData data)
		{
			/// <summary>The bytes in Base64 (line breaks as the options say; none by default).</summary>
			public string GetBase64EncodedString(NSDataBase64EncodingOptions options)
			{
				string sBase64 = Convert.ToBase64String(data.ToArray());
				int nLine = (options & NSDataBase64EncodingOptions.SixtyFourCharacterLineLength) != 0 ? 64
					: (options & NSDataBase64EncodingOptions.SeventySixCharacterLineLength) != 0 ? 76 : 0;
				if (nLine == 0 || sBase64.Length <= nLine) {
					return sBase64;
				}
				bool fCr = (options & NSDataBase64EncodingOptions.EndLineWithCarriageReturn) != 0;
				bool fLf = (options & NSDataBase64EncodingOptions.EndLineWithLineFeed) != 0;
				string sEnd = fCr && !fLf ? "\r" : !fCr && fLf ? "\n" : "\r\n";
				var aText = new System.Text.StringBuilder();
				for (int i = 0; i < sBase64.Length; i += nLine) {
					if (i > 0) {
						aText.Append(sEnd);
					}
					aText.Append(sBase64, i, Math.Min(nLine, sBase64.Length - i));
				}
				return aText.ToString();
			}
		}
	}
}
