using Galvira.BankingForms;
using Galvira.BankingViews;

namespace Galvira.MacBackingShared
{
	/// <summary>The table source of a model list whose forms open in a given window (not the banking window's default).</summary>
	public abstract class BaseModelViewTableSource : BaseModelTableSource
	{
		/// <summary>
		/// Null means "use the base class's host" (the banking main window).
		/// </summary>
		private IBankingFormHost m_aBankingFormHost;

		/// <summary>Creates the source of the rows of a model view, its forms hosted by the window given.</summary>
		protected BaseModelViewTableSource(IModelObjectView aModelObjectView, IBankingFormHost aBankingFormHost)
			: base(aModelObjectView)
		{
			m_aBankingFormHost = aBankingFormHost;
		}

		/// <summary>The window hosting the forms this source opens.</summary>
		public override IBankingFormHost FormHost
		{
			// A null host given to the constructor falls back to the shared banking main window.
			get { return m_aBankingFormHost ?? base.FormHost; }
		}
	}
}
