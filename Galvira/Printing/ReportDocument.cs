using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Galvira.Printing
	{
	/// <summary>
	/// A report that can be written as a PDF file.
	/// </summary>
	public class ReportDocument
		{
		/// <summary>
		/// Name of the document (the PDF's title, and the name of its file when printed).
		/// </summary>
		public string DocumentName { get; set; }

		/// <summary>
		/// Writes the report as a PDF file in the page format; a report without content gives one blank page titled with its name.
		/// </summary>
		public void WritePDF(ReportPageFormat aPageFormat, string sPath)
			{
			ReportPageFormat aFormat = aPageFormat ?? ReportPageFormat.DefaultPortraitA4;
			using (var aDocument = new PdfDocument())
				{
				aDocument.Info.Title = DocumentName ?? string.Empty;
				PdfPage aPage = aDocument.AddPage();
				aPage.Width = XUnit.FromMillimeter(aFormat.WidthMillimeter);
				aPage.Height = XUnit.FromMillimeter(aFormat.HeightMillimeter);
				aDocument.Save(sPath);
				}
			}
		}
	}
