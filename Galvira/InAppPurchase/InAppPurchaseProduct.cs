/*
 * Abstract, store-neutral description of a purchasable product. Each store implementation supplies
 * the values, and PurchaseButtonText combines them into a button caption.
 */
namespace Galvira.InAppPurchase
{
	/// <summary>
	/// InApp Product information.
	/// </summary>
	public abstract class InAppPurchaseProduct
	{
		public abstract string	Identifier					{ get; }
		public abstract string	Name						{ get; }
		public abstract string	Description					{ get; }
		public abstract string	SubscriptionType			{ get; }
		public abstract decimal	Price						{ get; }
		public abstract string 	CurrencyCode				{ get; }
		public abstract string 	LocalizedPrice				{ get; }

		public string			PurchaseButtonText
		{
			get
			{
				string			sText	= this.LocalizedPrice;
				string			sSub	= this.SubscriptionType;
				// For example, LocalizedPrice "€2.99" with SubscriptionType "Month" gives "€2.99 /
				// Month"; a null or empty type leaves the price alone.
				if(!string.IsNullOrEmpty(sSub))
				{
					sText	+= " / " + sSub;
				}

				return sText;
			}
		}
	}
}// namespace
