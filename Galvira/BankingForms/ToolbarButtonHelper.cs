using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Mac;
using Galvira.MacBackingShared;
using Galvira.Printing;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Buttons that several views put on their toolbars.
	/// </summary>
	public static class ToolbarButtonHelper
	{
		/// <summary>
		/// A print button that prints the view's table: the report is written as a PDF and shown in the PDF viewer (which prints it).
		/// </summary>
		public static void AddPrintButton(ModelTableView aTableView, IModelObjectView aModelObjectView, ShinyToolbar aToolBar)
		{
			aToolBar.AddRightImageToolBarButton(Txt.Get("ToolbarButtonHelper_Print"), FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, "ToolPrint"),
				(s, e) => FormHostHelper.PrintReport(aTableView.TableSource.FormHost, CreateReport(aTableView, aModelObjectView), ReportPageFormat.DefaultPortraitA4));
		}

		/// <summary>
		/// The report of a view: its title (with the chosen accounts of an account tab), its status line, and its table's column titles and rows
		/// with the texts the table source gives the cells (columns that show only icons are left out).
		/// </summary>
		public static ReportDocument CreateReport(ModelTableView aTableView, IModelObjectView aModelObjectView)
		{
			string sTitle = ViewName.GetViewDisplayName(aModelObjectView.ViewID);
			AcctChoice aChoice = ModelSession.Singleton?.SelectedAcctChoice;
			if ((aModelObjectView.ViewID & ViewID.NavigationLists_V0) != 0 && aChoice != null)
			{
				sTitle += " – " + aChoice.ListPrimaryText;
			}
			var aReport = new ReportDocument { DocumentName = string.Concat(sTitle.Replace(" – ", " - ").Split(System.IO.Path.GetInvalidFileNameChars())), Title = sTitle };
			if (!string.IsNullOrEmpty(aModelObjectView.StatusLabel))
			{
				aReport.Lines.Add(aModelObjectView.StatusLabel + " " + aModelObjectView.StatusValueDisplayString);
			}
			NSTableColumn[] vColumns = aTableView.TableColumns();
			var vvsCells = new List<string[]>();
			for (int nRow = 0; nRow < aTableView.RowCount; nRow++)
			{
				vvsCells.Add(vColumns.Select(c => string.Join(" ", _Texts(aTableView.TableSource.GetViewForItem(aTableView, c, nRow)))).ToArray());
			}
			int[] vnShown = Enumerable.Range(0, vColumns.Length).Where(i => vColumns[i].Title.Length > 0 || vvsCells.Any(r => r[i].Length > 0)).ToArray();
			aReport.ColumnTitles = vnShown.Select(i => vColumns[i].Title).ToArray();
			aReport.ColumnWidths = vnShown.Select(i => (double)vColumns[i].Width).ToArray();
			aReport.Rows.AddRange(vvsCells.Select(r => vnShown.Select(i => r[i]).ToArray()));
			return aReport;
		}

		/// <summary>The texts a cell view shows: labels' and fields' values, buttons' titles, the category that a category cell draws (not images).</summary>
		private static IEnumerable<string> _Texts(NSView aView)
		{
			if (aView == null || aView.Hidden)
			{
				yield break;
			}
			string sText = aView is CategoryTableCellControl aCategory ? (string.IsNullOrEmpty(aCategory.CategoryText) ? Categories.NeedCategoryName : aCategory.CategoryText)
				: aView is NSButton aButton ? aButton.Title : aView is NSTextField aField ? aField.StringValue : aView is NSText aNSText ? aNSText.Value : null;
			if (!string.IsNullOrWhiteSpace(sText))
			{
				yield return sText.Trim();
			}
			foreach (NSView aSub in aView.Subviews ?? new NSView[0])
			{
				foreach (string s in _Texts(aSub))
				{
					yield return s;
				}
			}
		}

		/// <summary>
		/// A help button that explains the icons of the view's payments.
		/// </summary>
		public static void AddHelpButton(Payments aPayments, ViewID nViewID, string[] vsIconNames, ShinyToolbar aToolBar)
		{
			aToolBar.AddRightImageToolBarButton(Txt.Get("ToolbarButtonHelper_Help"), FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, "ToolHelp"),
				(s, e) => aPayments.ShowPaymtIconsHelp(nViewID, vsIconNames));
		}
	}
}
