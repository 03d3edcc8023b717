namespace Galvira.AppBase
	{
	/// <summary>
	/// A shop where a licence is bought.
	/// </summary>
	public interface IAppLicenseShop
		{
		/// <summary>The caption of the shop's button.</summary>
		string ShopLinkText { get; }

		/// <summary>Starts buying a licence of the policy.</summary>
		void StartPurchase(AppLicensePolicy aPolicy);
		}
	}
