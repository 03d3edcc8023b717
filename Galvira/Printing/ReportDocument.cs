using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;

namespace Galvira.Printing
	{
	/// <summary>
	/// A report that can be written as a PDF file: a title, lines of text under it, and a table (column titles and rows of cell texts).
	/// </summary>
	public class ReportDocument
		{
		private const double FONTSIZE = 9, TITLESIZE = 14, LINEHEIGHT = 13, MARGIN = 40;

		// Helvetica's glyph widths (1/1000 em) of the characters 32…126 (its AFM file); others count as 556
		private static readonly short[] g_vnWidths =
			{
			278, 278, 355, 556, 556, 889, 667, 191, 333, 333, 389, 584, 278, 333, 278, 278, 556, 556, 556, 556, 556, 556, 556, 556, 556, 556, 278, 278, 584, 584, 584, 556,
			1015, 667, 667, 722, 722, 667, 611, 778, 722, 278, 500, 667, 556, 833, 722, 778, 667, 778, 722, 667, 611, 722, 667, 944, 667, 667, 611, 278, 278, 278, 469, 556,
			333, 556, 556, 500, 556, 556, 278, 556, 556, 222, 222, 500, 222, 833, 556, 556, 556, 556, 333, 500, 278, 556, 500, 722, 500, 500, 500, 334, 260, 334, 584
			};

		/// <summary>
		/// Name of the document (the PDF's title, and the name of its file when printed).
		/// </summary>
		public string DocumentName { get; set; }

		/// <summary>
		/// The heading of the first page (the document's name when empty).
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Lines of text under the title (e.g. a balance).
		/// </summary>
		public List<string> Lines { get; } = new List<string>();

		/// <summary>
		/// The table's column titles.
		/// </summary>
		public string[] ColumnTitles { get; set; } = new string[0];

		/// <summary>
		/// The columns' widths, relative to each other (all equal when missing).
		/// </summary>
		public double[] ColumnWidths { get; set; }

		/// <summary>
		/// The table's rows: one text per column.
		/// </summary>
		public List<string[]> Rows { get; } = new List<string[]>();

		/// <summary>
		/// Writes the report as a PDF file in the page format: the title, the lines and the table, as many pages as it takes.
		/// The text is set in the PDF standard fonts Helvetica and Helvetica-Bold (WinAnsi), which every PDF reader has: no font file is needed.
		/// </summary>
		public void WritePDF(ReportPageFormat aPageFormat, string sPath)
			{
			ReportPageFormat aFormat = aPageFormat ?? ReportPageFormat.DefaultPortraitA4;
			double nWidth = aFormat.WidthMillimeter * 72 / 25.4, nHeight = aFormat.HeightMillimeter * 72 / 25.4;
			using (var aDocument = new PdfDocument())
				{
				aDocument.Info.Title = DocumentName ?? string.Empty;
				aDocument.Options.CompressContentStreams = false;
				PdfDictionary aFonts = new PdfDictionary(aDocument);
				aFonts.Elements.SetValue("/F1", _AddFont(aDocument, "/Helvetica").Reference);
				aFonts.Elements.SetValue("/F2", _AddFont(aDocument, "/Helvetica-Bold").Reference);
				aDocument.Internals.AddObject(aFonts);

				double[] vnX = _ColumnPositions(nWidth - 2 * MARGIN);
				List<string> vPage = null;
				double y = 0;
				void fnNewPage()
					{
					if (vPage != null)
						_AddPage(aDocument, aFonts, vPage, nWidth, nHeight);
					vPage = new List<string>();
					y = nHeight - MARGIN;
					}
				void fnText(string sFont, double nSize, double x, double nMaxWidth, string sText)
					{
					if (string.IsNullOrEmpty(sText))
						return;
					vPage.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "BT /{0} {1} Tf 1 0 0 1 {2:0.##} {3:0.##} Tm ({4}) Tj ET",
						sFont, nSize, MARGIN + x, y, _Fit(sText, nMaxWidth, nSize)));
					}
				void fnRow(string sFont, string[] vsCells)
					{
					if (y < MARGIN + LINEHEIGHT)
						{
						fnNewPage();
						if (ColumnTitles.Length > 0 && vsCells != ColumnTitles)
							fnRow("F2", ColumnTitles);
						}
					for (int i = 0; i < vnX.Length - 1 && i < vsCells.Length; i++)
						fnText(sFont, FONTSIZE, vnX[i], vnX[i + 1] - vnX[i] - 4, vsCells[i]);
					y -= LINEHEIGHT;
					}

				fnNewPage();
				y -= TITLESIZE;
				fnText("F2", TITLESIZE, 0, nWidth - 2 * MARGIN, string.IsNullOrEmpty(Title) ? DocumentName : Title);
				y -= LINEHEIGHT;
				foreach (string sLine in Lines)
					{
					fnText("F1", FONTSIZE, 0, nWidth - 2 * MARGIN, sLine);
					y -= LINEHEIGHT;
					}
				y -= LINEHEIGHT / 2;
				if (ColumnTitles.Length > 0)
					fnRow("F2", ColumnTitles);
				foreach (string[] vsRow in Rows)
					fnRow("F1", vsRow);
				_AddPage(aDocument, aFonts, vPage, nWidth, nHeight);
				aDocument.Save(sPath);
				}
			}

		/// <summary>Where each column starts (and, last, where the table ends), in points from the left margin.</summary>
		private double[] _ColumnPositions(double nTableWidth)
			{
			int nCount = ColumnTitles.Length > 0 ? ColumnTitles.Length : Rows.Select(r => r.Length).DefaultIfEmpty(1).Max();
			double[] vnWidths = Enumerable.Range(0, nCount).Select(i => ColumnWidths != null && i < ColumnWidths.Length && ColumnWidths[i] > 0 ? ColumnWidths[i] : 1).ToArray();
			double nSum = vnWidths.Sum(), x = 0;
			double[] vnX = new double[nCount + 1];
			for (int i = 0; i < nCount; i++)
				{
				vnX[i] = x;
				x += vnWidths[i] * nTableWidth / nSum;
				}
			vnX[nCount] = x;
			return vnX;
			}

		/// <summary>A standard Type 1 font (not embedded) in WinAnsi encoding.</summary>
		private static PdfDictionary _AddFont(PdfDocument aDocument, string sBaseFont)
			{
			var aFont = new PdfDictionary(aDocument);
			aFont.Elements.SetName("/Type", "/Font");
			aFont.Elements.SetName("/Subtype", "/Type1");
			aFont.Elements.SetName("/BaseFont", sBaseFont);
			aFont.Elements.SetName("/Encoding", "/WinAnsiEncoding");
			aDocument.Internals.AddObject(aFont);
			return aFont;
			}

		/// <summary>A page of the format with the text operators as its content.</summary>
		private static void _AddPage(PdfDocument aDocument, PdfDictionary aFonts, List<string> vOperators, double nWidth, double nHeight)
			{
			PdfPage aPage = aDocument.AddPage();
			aPage.Width = PdfSharp.Drawing.XUnit.FromPoint(nWidth);
			aPage.Height = PdfSharp.Drawing.XUnit.FromPoint(nHeight);
			aPage.Resources.Elements.SetValue("/Font", aFonts.Reference);
			aPage.Contents.AppendContent().CreateStream(g_aWinAnsi.GetBytes(string.Join("\n", vOperators)));
			}

		private static readonly Encoding g_aWinAnsi = CodePagesEncodingProvider.Instance.GetEncoding(1252, new EncoderReplacementFallback("?"), DecoderFallback.ReplacementFallback);

		/// <summary>The text cut to the width (with "…"), as the contents of a PDF string.</summary>
		private static string _Fit(string sText, double nMaxWidth, double nSize)
			{
			string s = (sText ?? string.Empty).Replace('\n', ' ').Replace('\u202F', ' ').Replace('\u2009', ' ').Replace("✓", "x");
			double fnWidth(char c) => (c >= 32 && c <= 126 ? g_vnWidths[c - 32] : 556) * nSize / 1000;
			double nWidth = 0;
			for (int i = 0; i < s.Length; i++)
				{
				if (nWidth + fnWidth(s[i]) > nMaxWidth)
					{
					// the ellipsis is 1 em wide
					while (i > 0 && nWidth + nSize > nMaxWidth)
						nWidth -= fnWidth(s[--i]);
					s = s.Substring(0, i) + "…";
					break;
					}
				nWidth += fnWidth(s[i]);
				}
			return s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
			}
		}
	}
