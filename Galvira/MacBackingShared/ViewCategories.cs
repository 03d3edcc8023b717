/*
 * Displays the category table under a header, with a toolbar offering print, expand-all, apply,
 * reset and context buttons. All three commands come from the CategoriesView held in
 * m_aCategoriesView, which OnAddToolBar reads, so the field must be set before AddToolBar runs. It
 * is cleared again on removal.
 */
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public class ViewCategories : ViewBase
	{
		private CategoriesView m_aCategoriesView;
		
		private ModelCategoriesTableSource m_aSource;
		
		public ViewCategories(CategoriesView aCategoriesView, CGRect aFrame)
			: base(aFrame, ViewID.Categories, aCategoriesView)
		{
			// Must be assigned before AddToolBar, because the OnAddToolBar callback dereferences
			// it.
			m_aCategoriesView = aCategoriesView;
			
			m_aSource = new ModelCategoriesTableSource(m_aCategoriesView);
			
			AddModelTableView(m_aSource);
			AddHeaderView(ViewID.Categories);
			AddToolBar();
		}

		protected override void OnRemove()
		{
			// The reference is dropped before base removal runs.
			m_aCategoriesView = null;
			base.OnRemove();
		}
		
		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);

			// Expand all

			Command aCommandExpandAll = m_aCategoriesView.GetExpandAllCommand(BankingFormHost);
			AddLeftCommandButton(aCommandExpandAll);
			
			// Apply
			
			Command aCommandApply = m_aCategoriesView.GetApplyCategoriesButton(BankingFormHost);
			AddLeftCommandButton(aCommandApply);
			
			// Reset
			
			CommandInfo aCommandReset = m_aCategoriesView.GetResetCategoriesButton(BankingFormHost);
			// Reset comes back as a CommandInfo rather than a Command, so it goes through
			// AddLeftButton.
			AddLeftButton(aCommandReset);
			
			AddContextButton(aToolBar);
		}
	}
}
