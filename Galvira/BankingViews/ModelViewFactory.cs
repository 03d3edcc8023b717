using System;
using Galvira.FinModel;

namespace Galvira.BankingViews
{
	/// <summary>Makes the model view of a list of the detail area.</summary>
	public static class ModelViewFactory
	{
		/// <summary>The model view of type T for the view id, over the chosen accounts of a model.</summary>
		/// <typeparam name="T">The view type (PayeesView, AcctsView, SearchView, …)</typeparam>
		/// <param name="nViewID">The view id (the view's own id is used)</param>
		/// <param name="aAcctChoice">The sidebar's selection (the per-account lists use its accounts)</param>
		/// <param name="aModel">The model</param>
		/// <exception cref="ArgumentException">T is no model view</exception>
		public static T CreateModelView<T>(ViewID nViewID, AcctChoice aAcctChoice, Model aModel) where T : class
		{
			Type aType = typeof(T);
			object aView = null;
			if (aType == typeof(AcctsView)) aView = new AcctsView(aAcctChoice, aModel);
			else if (aType == typeof(PayeesView)) aView = new PayeesView(aAcctChoice, aModel);
			else if (aType == typeof(PayersView)) aView = new PayersView(aAcctChoice, aModel);
			else if (aType == typeof(InvoicesView)) aView = new InvoicesView(aAcctChoice, aModel);
			else if (aType == typeof(MandatesView)) aView = new MandatesView(aAcctChoice, aModel);
			else if (aType == typeof(OnlineContactsView)) aView = new OnlineContactsView(aAcctChoice, aModel);
			else if (aType == typeof(OutboxView)) aView = new OutboxView(aAcctChoice, aModel);
			else if (aType == typeof(ExchangeRatesView)) aView = new ExchangeRatesView(aAcctChoice, aModel);
			else if (aType == typeof(CategoriesView)) aView = new CategoriesView(aAcctChoice, aModel);
			else if (aType == typeof(CategoryTotalsView)) aView = new CategoryTotalsView(aAcctChoice, aModel);
			else if (aType == typeof(SearchView)) aView = new SearchView(aAcctChoice, aModel);
			else if (aType == typeof(AcctStmtView)) aView = new AcctStmtView(aAcctChoice ?? new AllAccts(aModel));
			else if (aType == typeof(AcctPaymtsView)) aView = new AcctPaymtsView(aAcctChoice ?? new AllAccts(aModel));
			else if (aType == typeof(AcctStosView)) aView = new AcctStosView(aAcctChoice ?? new AllAccts(aModel));
			else if (aType == typeof(AcctPayChecksView)) aView = new AcctPayChecksView(aAcctChoice ?? new AllAccts(aModel));
			else if (aType == typeof(AcctPortfView)) aView = new AcctPortfView(aAcctChoice ?? new AllAccts(aModel));
			else if (aType == typeof(AcctPortfTxnsView)) aView = new AcctPortfTxnsView(aAcctChoice ?? new AllAccts(aModel));
			else if (aType == typeof(AcctAssetsView)) aView = new AcctAssetsView(aAcctChoice ?? new AllAccts(aModel));
			else if (aType == typeof(AcctFilesView)) aView = new AcctFilesView(aAcctChoice ?? new AllAccts(aModel));
			if (aView == null)
			{
				throw new ArgumentException("No model view of type " + aType.Name + ".", nameof(T));
			}
			return (T)aView;
		}
	}
}
