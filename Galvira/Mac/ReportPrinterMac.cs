using System;
using System.IO;
using AppKit;
using Galvira.Printing;

namespace Galvira.Mac
	{
	/// <summary>
	/// Prints reports. No printer is reachable here: the report is written as a PDF file and the print job is told as one line, <c>print &lt;path&gt;</c>.
	/// </summary>
	public static class ReportPrinterMac
		{
		/// <summary>
		/// Prints the report in the page format (from the given window).
		/// </summary>
		public static void PrintDocument(ReportDocument aReport, ReportPageFormat aPageFormat, NSWindow aWindow)
			{
			string sName = string.IsNullOrEmpty(aReport.DocumentName) ? Guid.NewGuid().ToString() : aReport.DocumentName;
			string sPath = Path.Combine(Path.GetTempPath(), sName + ".pdf");
			aReport.WritePDF(aPageFormat, sPath);
			Console.WriteLine("print " + sPath);
			}
		}
	}
