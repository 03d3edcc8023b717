/*
 * Builds a purchase form that shows one row per store product, each with a header, description,
 * status line and buy button. The rows are held in parallel arrays whose size and order are fixed
 * in OnFormCreate. Management buttons for restore, subscriptions, promo codes and license codes
 * are added only when the store supports them, and each button forwards to the matching store
 * call. After creation, OnFormFillIn and every store Changed event run _UpdateProducts, which
 * re-reads the products and rewrites each row by Sku. OnFormDestroy detaches from Changed.
 */
using System;

using Galvira.Forms;

namespace Galvira.InAppPurchase
{
	/// <summary>
	/// In-app purchase Form
	/// </summary>
	public sealed class InAppPurchaseForm : FormPanelImpl
	{
		/// <summary>
		/// Required; the constructor rejects null, and every handler calls into it.
		/// </summary>
		private IInAppPurchaseStore					m_aStore;					// Our IStore

		/// <summary>
		/// These five arrays are parallel: index n in each belongs to the product at position n
		/// when the form was created. Their length is fixed at that point.
		/// </summary>
		private string[]							m_vsProductSkus;			// sku's from store
		private FormComponent[]						m_vPurchaseHeaders;			// header for each sku
		private FormComponent[]						m_vPurchaseDescription;		// description for each sku
		private FormStaticComponent[]				m_vPurchaseStatus;			// current status text
		private FormButtonComponent[]				m_vPurchaseButton;			// Buy button for each sku

		private FormButtonComponent					m_aStartRestorePurchasesButton;
		private FormButtonComponent					m_aStartManageSubscriptionsButton;
		private FormButtonComponent					m_aStartRedeemPromoCodeButton;
		private FormButtonComponent					m_aStartLicenseCode;


		// Initialize the Form
		public InAppPurchaseForm(IInAppPurchaseStore aStore)
		{
			if(aStore == null)
			{
				throw new ArgumentNullException(nameof(aStore));
			}

			m_aStore				= aStore;
		}

		/// <summary>
		/// Form was created.
		/// </summary>
		protected override void	OnFormCreate()
		{
			// Get sku's from store
			var		aProducts		= m_aStore.GetProducts();
			// Rows are built only for the products present now. _UpdateProducts can hide rows
			// whose product later disappears, but never adds new rows.
			int		nCount			= aProducts.Length;
			m_vsProductSkus			= new string[nCount];
			m_vPurchaseHeaders		= new FormComponent[nCount];
			m_vPurchaseDescription	= new FormComponent[nCount];
			m_vPurchaseButton		= new FormButtonComponent[nCount];
			m_vPurchaseStatus		= new FormStaticComponent[nCount];

			FormTitle				= Txt.Get(nameof(InAppPurchaseForm) + "_Title");

			// Add the purchase controls
			AddSmallText(Txt.Get(nameof(InAppPurchaseForm) + "_Description"));
			for(int n = 0; n < nCount; n++)
			{
				var		aProduct	= aProducts[n];
				// The Sku is kept so later refreshes match rows to products by Sku rather than by
				// position.
				m_vsProductSkus[n]	= aProduct.Sku;
				m_vPurchaseHeaders[n]		= AddHeader(aProduct.Title);
				m_vPurchaseHeaders[n].Visible = aProduct.Visible;
				m_vPurchaseDescription[n]	= AddSmallText(aProduct.Description);
				m_vPurchaseDescription[n].Visible = aProduct.Visible;
				// The status starts empty and is filled by _UpdateProducts only when a receipt
				// exists.
				m_vPurchaseStatus[n]		= AddStaticComponent(null, string.Empty);
				m_vPurchaseStatus[n].Visible = aProduct.Visible;
				m_vPurchaseButton[n]		= AddButtonComponent(null, aProduct.PurchaseButtonText);
				m_vPurchaseButton[n].Visible = aProduct.Visible;
				// The shared PurchaseButton_Click handler reads the product from Tag to tell which
				// row was pressed.
				m_vPurchaseButton[n].Tag	= aProduct;
				m_vPurchaseButton[n].Click	+= PurchaseButton_Click;
			}

			// Check if there are additional managmement buttons to show
			bool	bRestorePurchases			= m_aStore.CanRestorePurchases;
			bool	bManageSubscriptions		= m_aStore.CanManageSubscriptions;
			bool	bRedeemPromoCode			= m_aStore.CanRedeemPromoCode;
			bool	bLicenseCode				= m_aStore.CanStartLicenseCode;
			// The divider and section header appear only when at least one management action is
			// supported.
			if(bRestorePurchases || bManageSubscriptions || bRedeemPromoCode || bLicenseCode)
			{// Add the additional managment buttons
				AddDivider();

				AddHeader(Txt.Get(nameof(InAppPurchaseForm) + "_ManageSection"));

				if(bRestorePurchases)
				{
					m_aStartRestorePurchasesButton	= AddButtonComponent(null, Txt.Get(nameof(InAppPurchaseForm) + "_StartRestorePurchasesButton"));
					m_aStartRestorePurchasesButton.Click += StartRestorePurchasesButton_Click;
				}

				if(bManageSubscriptions)
				{
					m_aStartManageSubscriptionsButton	= AddButtonComponent(null, Txt.Get(nameof(InAppPurchaseForm) + "_StartManageSubscriptionsButton"));
					m_aStartManageSubscriptionsButton.Click	+= StartManageSubscriptionsButtonButton_Click;
				}

				if(bRedeemPromoCode)
				{
					m_aStartRedeemPromoCodeButton		= AddButtonComponent(string.Empty, Txt.Get(nameof(InAppPurchaseForm) + "_StartRedeemPromoCodeButton"));
					m_aStartRedeemPromoCodeButton.Click	+= StartRedeemPromoCodeButton_Click;
				}

				if(bLicenseCode)
				{
					AddHeader(Txt.Get(nameof(InAppPurchaseForm) + "_StartLicenseFormTitle"));
					AddSmallText(Txt.Get(nameof(InAppPurchaseForm) + "_StartLicenseFormDesc"));
					m_aStartLicenseCode	= AddButtonComponent(string.Empty, Txt.Get(nameof(InAppPurchaseForm) + "_StartLicenseForm"));
					m_aStartLicenseCode.Click	+= StartLicenseCodeButton_Click;
				}
			}

			// Events
			m_aStore.Changed		+= Store_Changed;
			// Whenever the store supports restoring, a restore starts as soon as the form is
			// built, in addition to the Restore button.
			if(m_aStore.CanRestorePurchases)
			{
				m_aStore.StartRestorePurchases(this);
			}
		}

		/// <summary>
		/// Form is destroyed, detach from the store events
		/// </summary>
		protected override void	OnFormDestroy()
		{
			// Events
			m_aStore.Changed		-= Store_Changed;
			// Changed is detached just above, so store updates stop reaching this form once it is
			// destroyed.
			base.OnFormDestroy();
		}

		/// <summary>
		/// After form was created, update IAP control values
		/// </summary>
		/// <param name="aObject">Not Used.</param>
		protected override void	OnFormFillIn(object aObject)
		{
			// Both this method and Store_Changed refresh through _UpdateProducts, which relies on
			// the arrays built in OnFormCreate.
			_UpdateProducts();
		}

		private void	Store_Changed(object sender, EventArgs e)
		{
			_UpdateProducts();
		}

		private void	PurchaseButton_Click(object sender, EventArgs e)
		{
			var		aButton		= (FormButtonComponent)sender;
			var		aProduct	= aButton.Tag as IInAppPurchaseProduct;

			m_aStore.StartPurchase(this, aProduct);
		}

		private void	StartRestorePurchasesButton_Click(object sender, EventArgs e)
		{
			m_aStore.StartRestorePurchases(this);
		}

		private void	StartManageSubscriptionsButtonButton_Click(object sender, EventArgs e)
		{
			m_aStore.StartManageSubscriptions(this);			
		}

		private void	StartRedeemPromoCodeButton_Click(object sender, EventArgs e)
		{
			m_aStore.StartRedeemPromoCode(this);
		}

		private void	StartLicenseCodeButton_Click(object sender, EventArgs e)
		{
			m_aStore.StartLicenseCode(this);
		}

		/// <summary>
		/// Re-fetches the store's products on every call and rewrites every row. Rows are matched
		/// by their stored Sku, so a change in the order that GetProducts returns does not mix rows
		/// up.
		/// </summary>
		private	void	_UpdateProducts()
		{
			var		aProducts		= m_aStore.GetProducts();

			// A linear search that returns the first product with the given Sku, or null.
			IInAppPurchaseProduct		__FindProduct(string sSku)
			{
				foreach(var aItem in aProducts)
				{
					if(aItem.Sku == sSku)
					{
						return aItem;
					}
				}
				return null;
			}

			int		nCount			= m_vsProductSkus.Length;
			for(int n = 0; n < nCount; n++)
			{
				var		aProduct	= __FindProduct(m_vsProductSkus[n]);
				if(aProduct != null) 
				{
					// Update the GUI
					m_vPurchaseHeaders[n].Visible		= aProduct.Visible;
					m_vPurchaseHeaders[n].Label			= aProduct.Title;
					m_vPurchaseDescription[n].Visible	= aProduct.Visible;
					m_vPurchaseDescription[n].Label		= aProduct.Description;
					// Without a receipt the status line is hidden and cleared; with one, it shows
					// the state icon and text.
					var		aReceipt					= m_aStore.GetReceipt(aProduct);
					if(aReceipt != null)
					{
						m_vPurchaseStatus[n].Visible		= aProduct.Visible;
						m_vPurchaseStatus[n].IconName		= _GetIcon(aProduct, aReceipt.SubscriptionState);
						m_vPurchaseStatus[n].Text			= _GetText(aProduct, aReceipt);
					}
					else
					{
						m_vPurchaseStatus[n].Visible		= false;
						m_vPurchaseStatus[n].IconName		= null;
						m_vPurchaseStatus[n].Text			= null;
					}

					// Enabled is set just below. The button is enabled when there is no receipt or
					// the state is ValidCancelled, Unpurchased, Expired or ExpiredGracePeriod;
					// Valid, ValidExpiringSoon, None and any other state disable it.
					m_vPurchaseButton[n].Visible		= aProduct.Visible;
					m_vPurchaseButton[n].Caption		= aProduct.PurchaseButtonText;
					m_vPurchaseButton[n].Tag			= aProduct;
					// Disable the buy button if already purchased
					m_vPurchaseButton[n].Enabled		= aReceipt == null || 
															aReceipt.SubscriptionState == InAppSubscriptionState.ValidCancelled ||
															aReceipt.SubscriptionState == InAppSubscriptionState.Unpurchased ||
															aReceipt.SubscriptionState == InAppSubscriptionState.Expired ||
															aReceipt.SubscriptionState == InAppSubscriptionState.ExpiredGracePeriod;
				}
				else
				{
					// A Sku the store no longer returns hides its whole row; a later refresh that
					// finds it again shows the row once more.
					m_vPurchaseHeaders[n].Visible		= false;
					m_vPurchaseDescription[n].Visible	= false;
					m_vPurchaseStatus[n].Visible		= false;
					m_vPurchaseButton[n].Visible		= false;
				}
			}
		}

		/// <summary>
		/// Single products always show the success icon, whatever the state. For subscriptions,
		/// ExpiredGracePeriod maps to "status_warn", for example, while None, Unpurchased or any
		/// unlisted state give no icon.
		/// </summary>
		private static string		_GetIcon(IInAppPurchaseProduct aProduct, InAppSubscriptionState nState)
		{
			if(aProduct.ProductType == InAppPurchaseProductType.Single)
			{
				return "status_success";
			}

			switch(nState)
			{
				case InAppSubscriptionState.None:
				case InAppSubscriptionState.Unpurchased:
					return null;

				case InAppSubscriptionState.Valid:
				case InAppSubscriptionState.ValidCancelled:
					return "status_success";

				case InAppSubscriptionState.Expired:
					return "status_fail";

				case InAppSubscriptionState.ExpiredGracePeriod:
					return "status_warn";

				case InAppSubscriptionState.ValidExpiringSoon:
					return "status_info";

				default:
					break;
			}
			return null;
		}

		/// <summary>
		/// Single products get a fixed localized text; subscriptions show the receipt's own status
		/// text.
		/// </summary>
		private static string		_GetText(IInAppPurchaseProduct aProduct, IInAppPurchaseReceipt aReceipt)
		{
			if(aProduct.ProductType == InAppPurchaseProductType.Single)
			{
				return Txt.Get(nameof(InAppPurchaseForm) + "_SinglePreviouslyBought");
			}

			return aReceipt.PurchaseStatusText;
		}
	}// class InAppPurchaseForm
}// namespace
