using System;

using Galvira.Forms;

namespace Galvira.InAppPurchase
{
	/// <summary>
	/// InAppPurcase Accessor
	/// </summary>
	public static class InAppStore
	{
		/// <summary>
		/// Get the platform specific store
		/// </summary>
		public static IInAppPurchaseStore	Singleton
		{
			get
			{
				return g_aInAppPurchaseStore;
			}
			set
			{
				g_aInAppPurchaseStore	= value;
			}
		}

		/// <summary>
		/// Returns true, if there are products defined.
		/// </summary>
		public static bool	HasStore
		{
			get
			{
				// False without a store or without products, so OpenStore then shows nothing and
				// fnOnStoreClosed is never raised.
				if(g_aInAppPurchaseStore == null)
				{
					return false;
				}

				var		vProducts		= g_aInAppPurchaseStore.GetProducts();
				return vProducts != null && vProducts.Length > 0;
			}
		}

		/// <summary>
		/// Shows the purchase store
		/// </summary>
		public static void	OpenStore(IFormHost aFormHost, EventHandler fnOnStoreClosed)
		{
			if(HasStore)
			{
				var		aForm				= new InAppPurchaseForm(g_aInAppPurchaseStore);
				if(fnOnStoreClosed != null)
				{
					aForm.FormDestroyed		+= fnOnStoreClosed;
				}

				aFormHost.ShowForm(aForm, null, FormMode.Done);
			}
		}

		private static IInAppPurchaseStore	g_aInAppPurchaseStore;
	}
}
