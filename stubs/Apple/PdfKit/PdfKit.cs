// Stand-in for Apple's PdfKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;

namespace PdfKit
{
	/// <summary>A PDF file; opening something that is not a PDF file throws.</summary>
	public class PdfDocument : NSObject
	{
		public PdfDocument(NSUrl url)
		{
			string sPath = url?.Path ?? throw new ArgumentNullException(nameof(url));
			if (!File.Exists(sPath))
				throw new FileNotFoundException("PDF file not found", sPath);
			byte[] vHead = new byte[5];
			using (FileStream aStream = File.OpenRead(sPath))
				if (aStream.Read(vHead, 0, 5) < 5 || System.Text.Encoding.ASCII.GetString(vHead) != "%PDF-")
					throw new ArgumentException("Not a PDF file: " + sPath);
			DocumentUrl = url;
			PageCount = CountPages(File.ReadAllText(sPath, System.Text.Encoding.Latin1));
		}

		public NSUrl DocumentUrl { get; }
		public nint PageCount { get; }

		static nint CountPages(string sText)
		{
			int nCount = 0;
			int i = 0;
			while ((i = sText.IndexOf("/Type", i, StringComparison.Ordinal)) >= 0)
			{
				i += 5;
				string sRest = sText.Substring(i, Math.Min(8, sText.Length - i)).TrimStart();
				if (sRest.StartsWith("/Page", StringComparison.Ordinal) && !sRest.StartsWith("/Pages", StringComparison.Ordinal))
					nCount++;
			}
			return Math.Max(nCount, 1);
		}
	}

	public class PdfView : NSView
	{
		public PdfView() { }
		public PdfView(CGRect frameRect) : base(frameRect) { }

		public virtual PdfDocument Document { get; set; }
		/// <summary>Prints the document: the print panel is the host's, printed as one line (`print <file>`).</summary>
		public virtual void Print(NSPrintInfo printInfo, bool autoRotate, PdfPrintScalingMode scale) => ConsoleHost.WriteLine("print " + (Document?.DocumentUrl?.Path ?? GetType().Name));
		/// <summary>The action of the standard print item: prints the document.</summary>
		[Export("printDocument:")]
		public virtual void PrintDocument(NSObject sender) => Print(NSPrintInfo.SharedPrintInfo, true, PdfPrintScalingMode.DownToFit);
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool AutoScales { get; set; }
		public virtual nfloat ScaleFactor { get; set; } = 1;
	}

	public enum PdfPrintScalingMode : long
	{
		None = 0,
		ToFit = 1,
		DownToFit = 2,
	}
}
