using System;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Mac;
using Galvira.MacBackingShared;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Buttons that several views put on their toolbars.
	/// </summary>
	public static class ToolbarButtonHelper
	{
		/// <summary>
		/// A print button that prints the view's table.
		/// </summary>
		public static void AddPrintButton(ModelTableView aTableView, IModelObjectView aModelObjectView, ShinyToolbar aToolBar)
		{
			aToolBar.AddRightImageToolBarButton(Txt.Get("ToolbarButtonHelper_Print"), FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, "ToolPrint"),
				(s, e) => aTableView.Print(aTableView));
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
